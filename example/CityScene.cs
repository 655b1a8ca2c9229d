/*
 * Builds the whole city scene in code: a player with an animator and a camera, a HUD canvas whose
 * panels and buttons are handed to a UiManager, a GameManager, a traffic manager with a ring of
 * waypoints, park places and a car prefab, and two destructible barrels with an ObjectsManager.
 * Serialized fields are filled by name through Engine.Set, which throws MissingFieldException when
 * no field of that name exists on the component or its base types. Prefabs are pulled out of the
 * scene with Engine.MakePrefab, so they get no messages and serve only as templates. Build must
 * run its steps in order, because BuildTraffic reads CarsText, which BuildHud creates.
 */
using Controllers;
using Managers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part for the city scene: the objects and serialized fields that the scene file would
/// hold, made through the engine stand-in. The tests build on it too.
/// </summary>
public class CityScene
{
    /// <summary>
    /// Layer 9 holds the car root and its body box.
    /// </summary>
    public const int CarLayer = 9;
    /// <summary>
    /// 2 is Unity's built-in Ignore Raycast layer.
    /// </summary>
    public const int IgnoreRaycastLayer = 2;

    public GameObject Player;
    public AnimatorEventHandler Animator;
    public CameraController Camera;
    public UiManager Ui;
    public Text CarsText;
    public GameObject AttackButton, UseCarButton, RopeButton, Crosshair, DefaultCrosshair;
    public GameObject WalkingPanel, FlyingPanel, DrivingPanel, DrivingCanvas, ClimbingPanel;
    public TrafficManager Traffic;
    public Transform Waypoints, ParkPlaces;
    public GameObject CarPrefab;
    public ObjectsManager Objects;
    public DestructableObject[] Destructables;

    /// <summary>
    /// The parent is set before the position, so position is a world position; the default is the
    /// origin.
    /// </summary>
    public static GameObject Make(string name, Transform parent = null, Vector3 position = new Vector3())
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// The box has no size of its own: its extent comes from localScale, so size (4, 4, 4) makes a
    /// 4-unit cube.
    /// </summary>
    public static Collider MakeBox(string name, Transform parent, Vector3 position, Vector3 size, bool trigger = false)
    {
        var go = Make(name, parent, position);
        go.transform.localScale = size;
        var box = go.AddComponent<Collider>();
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// HUD before traffic, because BuildTraffic hands CarsText to the TrafficManager; the prefabs
    /// made inside these steps are out of the scene before the first frame runs.
    /// </summary>
    public static CityScene Build()
    {
        var scene = new CityScene();
        scene.BuildPlayer();
        scene.BuildHud();
        Make("GameManager").AddComponent<GameManager>();
        scene.BuildTraffic();
        scene.BuildObjects();
        return scene;
    }

    private void BuildPlayer()
    {
        Player = Make("Player");
        Player.tag = "Player";
        // The rocket explosion object becomes a prefab, so only its clones from an explosion take
        // part in the scene.
        Player.AddComponent<PlayerController>().Set("rocketExplosionPrefab", Engine.MakePrefab(Make("RocketExplosion")));
        var animatorObject = Make("Animator", Player.transform);
        animatorObject.AddComponent<UnityEngine.Animator>();
        Animator = animatorObject.AddComponent<AnimatorEventHandler>();

        // The camera starts 3 units up and 6 behind the origin, where the player stands.
        var cameraObject = Make("Main Camera", null, new Vector3(0, 3, -6));
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<UnityEngine.Camera>();
        // Set returns the component it was given, so the chained call still yields the
        // CameraController.
        Camera = cameraObject.AddComponent<CameraController>().Set("player", Player.transform);
    }

    private void BuildHud()
    {
        var canvasObject = Make("Canvas");
        var canvas = canvasObject.AddComponent<Canvas>();
        WalkingPanel = Make("WalkingControlPanel", canvasObject.transform);
        FlyingPanel = Make("FlyingControlPanel", canvasObject.transform);
        DrivingPanel = Make("DrivingControlPanel", canvasObject.transform);
        DrivingCanvas = Make("DrivingCanvas", canvasObject.transform);
        ClimbingPanel = Make("ClimbingControlPanel", canvasObject.transform);
        // As the Walking mode shows the HUD: only its panel and the crosshair are active.
        foreach (var hidden in new[] { FlyingPanel, DrivingPanel, DrivingCanvas, ClimbingPanel }) hidden.SetActive(false);

        AttackButton = Make("AttackButton", WalkingPanel.transform);
        var attack = AttackButton.AddComponent<Button>();
        var fill = Make("Fill", AttackButton.transform).AddComponent<Image>();
        fill.type = Image.Type.Filled;
        // The cooldown gets the button and the filled image, which is a child of that button.
        AttackButton.AddComponent<ButtonCooldown>().Set("button", attack).Set("image", fill);
        UseCarButton = Make("UseCarButton", WalkingPanel.transform);
        UseCarButton.AddComponent<Button>();
        RopeButton = Make("RopeButton", WalkingPanel.transform);
        RopeButton.AddComponent<Button>();
        // The crosshair is placed at the screen's centre.
        Crosshair = Make("Crosshair", canvasObject.transform, new Vector3(Screen.width / 2, Screen.height / 2, 0));
        DefaultCrosshair = Make("DefaultCrosshair", canvasObject.transform);
        DefaultCrosshair.SetActive(false);

        CarsText = Make("CarsText", canvasObject.transform).AddComponent<Text>();
        // Program prints this text, trimmed, as the 0 s line before any frame runs.
        CarsText.text = "Cars: 0 + 0";

        // Each name must match a field of UiManager, or Set throws MissingFieldException.
        Ui = canvasObject.AddComponent<UiManager>()
            .Set("walkingControlPanel", WalkingPanel).Set("flyingControlPanel", FlyingPanel)
            .Set("drivingControlPanel", DrivingPanel).Set("drivingCanvas", DrivingCanvas)
            .Set("climbingControlPanel", ClimbingPanel).Set("attackButton", AttackButton)
            .Set("useCarButton", UseCarButton).Set("ropeButton", RopeButton)
            .Set("crosshair", Crosshair).Set("defaultCrosshair", DefaultCrosshair).Set("canvas", canvas);
    }

    private void BuildTraffic()
    {
        var trafficObject = Make("TrafficManager");
        // A ring of waypoints around the player, each linked to the next one on the ring.
        Waypoints = Make("Waypoints", trafficObject.transform).transform;
        const int count = 8;
        var ring = new Waypoint[count];
        for (int i = 0; i < count; i++)
        {
            // Steps of 2π/8, or 45 degrees: waypoint 2 has angle π/2 and sits at (80, 0, 0).
            float angle = i * (float)System.Math.PI * 2 / count;
            var box = MakeBox("Waypoint" + i, Waypoints, new Vector3(80 * Sin(angle), 0, 80 * Cos(angle)), new Vector3(4, 4, 4), true);
            // Putting these trigger boxes on the Ignore Raycast layer keeps them out of raycasts.
            box.gameObject.layer = IgnoreRaycastLayer;
            ring[i] = box.gameObject.AddComponent<Waypoint>();
        }
        for (int i = 0; i < count; i++)
        {
            // Each waypoint has one neighbour; (i + 1) % count closes the ring, so waypoint 7
            // leads back to 0.
            ring[i].neighbours = new[] { ring[(i + 1) % count] };
        }
        ParkPlaces = Make("ParkPlaces", trafficObject.transform).transform;
        for (int i = 0; i < 4; i++)
        {
            // Odd multiples of π/8 (22.5, 67.5, 112.5 and 157.5 degrees) at radius 50: each place
            // sits between two waypoint angles, inside the ring, and as all four sines are
            // positive, all lie on the +x side.
            float angle = (i * 2 + 1) * (float)System.Math.PI / count;
            Make("ParkPlace" + i, ParkPlaces, new Vector3(50 * Sin(angle), 0, 50 * Cos(angle)));
        }

        // BuildCar makes the car in the scene; MakePrefab then takes it out, leaving it as the
        // only car template.
        CarPrefab = Engine.MakePrefab(BuildCar());
        Traffic = trafficObject.AddComponent<TrafficManager>()
            .Set("waypointsContainer", Waypoints).Set("parkPlacesContainer", ParkPlaces)
            .Set("carPrefabs", new[] { CarPrefab }).Set("spawnDistanceMin", 40f).Set("spawnDistanceMax", 100f);
        // carsText is set directly rather than through Set, as it is a public field.
        Traffic.carsText = CarsText;
    }

    /// <summary>
    /// A car as its prefab holds it: body box, the four wheel colliders under one child and the four
    /// wheel models under another, the RCC kit, a COM child, exhaust, fire and explosion prefabs
    /// and a wreck material.
    /// </summary>
    public static GameObject BuildCar()
    {
        var car = Make("Car");
        car.layer = CarLayer;
        car.tag = "Vehicle";
        // The body is 2 wide, 1.5 high and 4 long along z, so the car's forward is +z.
        var body = MakeBox("Body", car.transform, Vector3.zero, new Vector3(2, 1.5f, 4));
        body.gameObject.layer = CarLayer;
        body.gameObject.AddComponent<MeshRenderer>();
        var rcc = car.AddComponent<RCCCarControllerV2>();
        string[] names = { "FrontLeft", "FrontRight", "RearLeft", "RearRight" };
        var colliders = new WheelCollider[4];
        var meshes = new Transform[4];
        var wheelColliders = Make("WheelColliders", car.transform).transform;
        var wheelModels = Make("WheelModels", car.transform).transform;
        for (int i = 0; i < 4; i++)
        {
            // Even i is the left side (x -0.9), i below 2 the front (z 1.4): RearRight, i = 3,
            // sits at (0.9, -0.5, -1.4), matching the order of names.
            var position = new Vector3(i % 2 == 0 ? -0.9f : 0.9f, -0.5f, i < 2 ? 1.4f : -1.4f);
            colliders[i] = Make(names[i], wheelColliders, position).AddComponent<WheelCollider>();
            // Ignore Raycast, so that the car's forward box cast does not find its own front wheels.
            colliders[i].gameObject.layer = IgnoreRaycastLayer;
            colliders[i].transform.localScale = new Vector3(0.3f, 0.6f, 0.6f);
            // Each wheel model takes the same local position as its collider, under the
            // WheelModels child.
            meshes[i] = Make(names[i], wheelModels, position).transform;
        }
        // The indices follow the names array, so collider and model for one wheel share the same
        // index.
        rcc.FrontLeftWheelCollider = colliders[0];
        rcc.FrontRightWheelCollider = colliders[1];
        rcc.RearLeftWheelCollider = colliders[2];
        rcc.RearRightWheelCollider = colliders[3];
        rcc.FrontLeftWheelTransform = meshes[0];
        rcc.FrontRightWheelTransform = meshes[1];
        rcc.RearLeftWheelTransform = meshes[2];
        rcc.RearRightWheelTransform = meshes[3];
        // The centre of mass is 0.3 below the car's origin.
        rcc.COM = Make("COM", car.transform, new Vector3(0, -0.3f, 0)).transform;

        var explosion = Make("Explosion");
        explosion.AddComponent<Explode>();
        // The explosion object carries Explode before it becomes a prefab, so each clone carries
        // one too.
        car.AddComponent<CarController>()
            .Set("exhaust", Make("Exhaust", car.transform))
            .Set("explodePrefab", Engine.MakePrefab(explosion))
            .Set("firePrefab", Engine.MakePrefab(Make("Fire")))
            .Set("destroyedMaterial", new Material())
            .Set("healthMax", 100);
        return car;
    }

    private void BuildObjects()
    {
        Destructables = new DestructableObject[2];
        for (int i = 0; i < 2; i++)
        {
            // Barrels stand at x 5 and x 205, each a kinematic unit box.
            var box = MakeBox("Barrel" + i, null, new Vector3(5 + i * 200, 0, 5), new Vector3(1, 1, 1));
            box.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            // destructSound is given as a name string.
            Destructables[i] = box.gameObject.AddComponent<DestructableObject>()
                .Set("destructionPrefab", Engine.MakePrefab(Make("Debris")))
                .Set("destructSound", "Explosion");
        }
        Objects = Make("ObjectsManager").AddComponent<ObjectsManager>();
    }

    /// <summary>
    /// System.Math works in double; the result is cast back to float for Vector3.
    /// </summary>
    private static float Sin(float a)
    {
        return (float)System.Math.Sin(a);
    }

    private static float Cos(float a)
    {
        return (float)System.Math.Cos(a);
    }
}
