/*
 * Drives traffic, AI cars, braking zones, explosions and destructible objects through the engine
 * host. The helpers build waypoint boxes and AI cars aimed at a waypoint with a set forward speed.
 * Another helper runs time and returns whichever CarController is left. The tests then read wheel
 * colliders, rigidbody velocities, PlayerPrefs money and the traffic manager's private lists. Each
 * test begins with Engine.Reset() in the constructor, and car == null relies on Unity's overloaded
 * equality, which is true once the object is destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Controllers;
using Managers;
using UnityEngine;
using Xunit;

public class CarsTests
{
    public CarsTests()
    {
        Engine.Reset();
    }

    /// <summary>
    /// Ground coordinates come first and height last, defaulting to 0, so V(0, 50, 1) is (0, 1,
    /// 50).
    /// </summary>
    static Vector3 V(float x, float z, float y = 0)
    {
        return new Vector3(x, y, z);
    }

    static Waypoint Wp(float x, float z)
    {
        // A 4 m box at (x, 0, z) that carries a Waypoint.
        return CityScene.MakeBox("Wp", null, V(x, z), V(4, 4, 4), true).gameObject.AddComponent<Waypoint>();
    }

    static RCCCarControllerV2 AiCar(Waypoint to, float speed)
    {
        var car = CityScene.BuildCar();
        car.GetComponent<CarController>().EnableAi(true, to);
        // The speed is set along +z after the AI is switched on toward the waypoint.
        car.GetComponent<Rigidbody>().velocity = V(0, speed);
        return car.GetComponent<RCCCarControllerV2>();
    }

    /// <summary>
    /// Returns null when no CarController is left, which is how the tests detect removals and
    /// missing spawns.
    /// </summary>
    static CarController Run(float t)
    {
        Engine.Run(t);
        return Object.FindObjectOfType<CarController>();
    }

    [Fact]
    public void BandRecentAndBusyWaypointsAndFarCars()
    {
        var scene = CityScene.Build();
        // With no parked cars, only traffic cars are counted. A destroyDistance of 150 is why
        // moving the player 1000 m away later removes the car.
        scene.Traffic.Set("maxParkedCars", 0).Set("destroyDistance", 150f);
        var far = CityScene.Make("Far", null, V(388, 0)).AddComponent<HumanController>();
        var near = CityScene.Make("Near", null, V(-30, 0)).AddComponent<HumanController>();
        var w = scene.Waypoints.Cast<Transform>().ToArray();
        // Every waypoint is first sent far away, so only the three placed below are in play.
        foreach (var t in w) t.position = V(500, 0);
        w[0].position = V(0, 50);
        w[1].position = V(0, -70);
        w[2].position = V(20, 0);
        // The layer-10 box at z 60 sits beside the waypoint at z 50. The first car is expected at
        // z -70 instead, and at z 50 only once the box is gone. A height of 1 in the asserts puts
        // the car one metre above the waypoint.
        var human = CityScene.MakeBox("Human", null, V(0, 60), V(1, 1, 1)).gameObject;
        human.layer = 10;
        var car = Run(0.02f);
        // Reads the manager's private humans list by reflection; the asserts expect Far destroyed
        // and only Near kept.
        var humans = typeof(TrafficManager).GetField("humans", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene.Traffic);
        Assert.True(far == null && near);
        Assert.Equal(new[] { near }, (List<HumanController>)humans);
        Assert.Equal(V(0, -70, 1), car.transform.position);
        // 20 / √(20² + 70²) ≈ 0.275, so the new car at z -70 is expected to face the waypoint at
        // (20, 0).
        Assert.InRange(car.transform.forward.x, 0.27f, 0.28f);
        Object.Destroy(human);
        Object.Destroy(car.gameObject);
        car = Run(1.1f);
        Assert.Equal(V(0, 50, 1), car.transform.position);
        Object.Destroy(car.gameObject);
        // After the car at z 50 is removed, no car comes within 3.8 s, and one is back at z 50
        // within the next 1.6 s.
        Assert.Null(Run(3.8f));
        car = Run(1.6f);
        Assert.Equal(V(0, 50, 1), car.transform.position);
        scene.Player.transform.position = V(0, 1000);
        Assert.Null(Run(3));
        // The counter text is expected to read zero for both counts once the last car is removed.
        Assert.Equal("Cars: 0 + 0\n", scene.CarsText.text);
    }

    [Fact]
    public void AiSteersAndParkedCarsBrake()
    {
        // The waypoint lies 45° to the left, yet the steer is expected at -30°. Since sin 30° =
        // 0.5, the front-right wheel mesh's forward x is -0.5. The speed of 0 is why motor torque
        // must be positive.
        var rcc = AiCar(Wp(-50, 50), 0);
        var parked = CityScene.BuildCar().GetComponent<RCCCarControllerV2>();
        Engine.Run(1);
        Assert.Equal(-30, rcc.FrontRightWheelCollider.steerAngle);
        Assert.InRange(rcc.FrontRightWheelTransform.forward.x, -0.51f, -0.49f);
        Assert.True(rcc.RearLeftWheelCollider.motorTorque > 0);
        Assert.Equal(1000, parked.RearLeftWheelCollider.brakeTorque);
    }

    [Fact]
    public void BrakeZonesCountDownToZero()
    {
        // 13 is under 0.8 of 15 and over 1.2 of 10.
        var rcc = AiCar(Wp(0, 100), 13);
        var car = rcc.GetComponent<CarController>();
        Transform a = Wp(0, 0).transform, b = Wp(0, 0).transform;
        a.gameObject.tag = b.gameObject.tag = "BrakeZone";
        // Each check runs 0.04 s and reports whether the rear-left wheel brakes. Both zones start
        // on top of the car, so braking lasts until the second zone is moved off.
        System.Func<bool> braking = () =>
        {
            Engine.Run(0.04f);
            return rcc.RearLeftWheelCollider.brakeTorque > 0;
        };
        Assert.True(braking());
        a.position = V(0, -50);
        Assert.True(braking());
        b.position = V(0, -50);
        Assert.False(braking());
        // Zone a is moved onto the car while the AI is off. After the AI is back on, a's exit must
        // leave the car not braking, and b's new entry alone must start braking again.
        car.EnableAi(false, null);
        a.position = V(0, 0);
        Engine.Run(0.04f);
        car.EnableAi(true, Wp(0, 100));
        a.position = V(0, -50);
        Assert.False(braking());
        b.position = V(0, 0);
        Assert.True(braking());
    }

    [Fact]
    public void StopAndDangerZones()
    {
        var wheel = AiCar(Wp(0, 100), 13).RearLeftWheelCollider;
        var box = CityScene.MakeBox("Box", null, V(0, 20), V(2, 2, 2)).transform;
        Engine.Frame();
        // A box 20 m ahead is expected to give only partial braking; at 6 m ahead the brake
        // reaches 2500.
        Assert.InRange(wheel.brakeTorque, 1, 2000);
        box.position = V(0, 6);
        Engine.Run(1.1f);
        Assert.Equal(2500, wheel.brakeTorque);
    }

    [Fact]
    public void OnlyTheCurrentWaypointAdvances()
    {
        Waypoint right = Wp(50, 50), other = Wp(0, -50);
        right.neighbours = new[] { Wp(-50, 50) };
        var wheel = AiCar(right, 0).FrontLeftWheelCollider;
        // Puts the waypoint on the car at the origin for one frame, moves it back, then runs 1 s
        // before the steer is read.
        System.Action<Waypoint> touch = wp =>
        {
            var at = wp.transform.position;
            wp.transform.position = V(0, 0);
            Engine.Frame();
            wp.transform.position = at;
            Engine.Run(1);
        };
        touch(other);
        // A steer of 30 still points toward the target at (50, 50); touching a waypoint that is
        // not the current one changes nothing. After the target is touched, its neighbour at (-50,
        // 50) gives -30.
        Assert.Equal(30, wheel.steerAngle);
        touch(right);
        Assert.Equal(-30, wheel.steerAngle);
    }

    [Fact]
    public void PlayerKillBurnsExplodesAndPays()
    {
        var scene = CityScene.Build();
        var car = CityScene.BuildCar().GetComponent<CarController>().Set("removeAfterDestroyDelay", 4f);
        Engine.Frame();
        int money = PlayerPrefs.GetInt("Money", 0), heard = 0;
        car.AddListenerDestroyed(t => heard++);
        car.Hit(100, V(0, 3), true);
        // The second hit lands on a car that is already dead. Money rises by 10 only once and the
        // listener fires once, while the velocity z is expected at 6.
        car.Hit(100, V(0, 3), true);
        Assert.Equal(6, car.GetComponent<Rigidbody>().velocity.z);
        Assert.Equal(money + 10, PlayerPrefs.GetInt("Money", 0));
        Assert.Equal(1, heard);
        Assert.NotNull(GameObject.Find("Fire(Clone)"));
        Engine.Run(5.1f);
        var rcc = car.GetComponent<RCCCarControllerV2>();
        var wheels = new Component[] { rcc.FrontLeftWheelCollider, rcc.FrontRightWheelCollider, rcc.RearLeftWheelCollider, rcc.RearRightWheelCollider,
            rcc.FrontLeftWheelTransform, rcc.FrontRightWheelTransform, rcc.RearLeftWheelTransform, rcc.RearRightWheelTransform };
        // After 5.1 s all four wheel colliders and all four wheel meshes are expected to be
        // inactive.
        Assert.DoesNotContain(wheels, w => w.gameObject.activeInHierarchy);
        Assert.Equal(7.5f, scene.Destructables[0].GetComponent<Rigidbody>().velocity.magnitude, 3);
        Engine.Run(4);
        Assert.True(car == null);
    }

    [Fact]
    public void ExplosionFallOff()
    {
        var a = CityScene.Build().Destructables[0].Set("healthMax", 20);
        // As far as a, its two colliders on children of its body: it is hit once.
        var b = CityScene.Make("B", null, V(-5, -5));
        CityScene.MakeBox("Box", b.transform, V(-5, -5), V(1, 1, 1));
        CityScene.MakeBox("Box", b.transform, V(-5, -5), V(1, 1, 1));
        b.AddComponent<DestructableObject>().Set("healthMax", 21);
        var body = b.AddComponent<Rigidbody>();
        Engine.Frame();
        Explosion.Explode(new GameObject("Boom"), V(0, 0), 10, 40, 10);
        Engine.Frame();
        Assert.True(a == null && b);
        Assert.Equal(5, body.velocity.magnitude, 3);
    }

    [Fact]
    public void DestructibleDiesOnceNearOnesStayOn()
    {
        var scene = CityScene.Build();
        DestructableObject near = scene.Destructables[0], far = scene.Destructables[1];
        Engine.Frame();
        // The far destructible is switched off on the first frame; the near one stays on.
        Assert.False(far.gameObject.activeSelf);
        int heard = 0;
        near.AddDestroyedListener(o => heard++);
        var body = near.GetComponent<Rigidbody>();
        // The first hit makes the body non-kinematic. Three hits of 30 must still fire the
        // destroyed listener only once.
        near.Hit(30, V(0, 1), true);
        Assert.False(body.isKinematic);
        near.Hit(30, V(0, 1), true);
        near.Hit(30, V(0, 1), true);
        Assert.Equal(2, body.velocity.z);
        Assert.Equal(1, heard);
        // V(5, 5) is (5, 0, 5), the near object's place, where its one-shot sound is expected.
        Assert.Equal(V(5, 5), GameObject.Find("One shot audio").transform.position);
        Engine.Frame();
        var debris = GameObject.Find("Debris(Clone)");
        Assert.True(near == null && debris);
        // With the player moved, far is expected back on within 4.9 s. The debris outlasts 4.9 s
        // and is gone by 5.1 s.
        scene.Player.transform.position = V(205, 5);
        Engine.Run(4.9f);
        Assert.True(far.gameObject.activeSelf && debris);
        Engine.Run(0.2f);
        Assert.True(debris == null);
    }
}
