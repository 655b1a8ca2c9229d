/*
 * Tests level start-up and small scene behaviours. Init clones prefabs behind a loading screen
 * while time scale and audio volume are held at zero. EnableMeshCollider then switches colliders
 * back on one at a time. Other tests cover TerrainTransformer's day part and weather, Optimizer's
 * tag-based culling, balance lookups and their text, pedestrian setup and the HealthController
 * instance. The Init tests count in fixed 0.04 s frames through Step, and every test begins with
 * Engine.Reset().
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using static CityScene;
using static TerrainTransformer;

public class LevelTests
{
    public LevelTests()
    {
        Engine.Reset();
    }

    /// <summary>
    /// Builds the loading-screen prefab (a filled bar and two texts), a canvas and the Init object.
    /// Init is expected to come with an EnableMeshCollider, which is read right after AddComponent,
    /// and both get the same 0.1 s delay.
    /// </summary>
    private static Init MakeInit(params GameObject[] prefabs)
    {
        var loading = Make("Loading");
        Make("Bar", loading.transform).AddComponent<Image>().type = Image.Type.Filled;
        Make("Title", loading.transform).AddComponent<Text>();
        Make("Counter", loading.transform).AddComponent<Text>();
        var init = Make("Init").AddComponent<Init>();
        init.prefabs = prefabs.ToList();
        init.loadingScreen = Engine.MakePrefab(loading);
        init.canvas = Make("Canvas").AddComponent<Canvas>();
        init.isNeedToDestroyCanvas = true;
        init.timeDelay = init.GetComponent<EnableMeshCollider>().timeDelay = 0.1f;
        return init;
    }

    // true: the child has a disabled mesh collider.
    private static GameObject MakePrefab(string name, params bool[] collider)
    {
        // The prefab sits at z 50 and child k at (k + 1, 0, 50). Child 0 therefore has local
        // position (1, 0, 0), as the first test expects of the clone.
        var prefab = Make(name, null, new Vector3(0, 0, 50));
        for (int k = 0; k < collider.Length; k++)
        {
            var child = Make(name + k, prefab.transform, new Vector3(k + 1, 0, 50));
            if (collider[k]) child.AddComponent<MeshCollider>().enabled = false;
        }
        return Engine.MakePrefab(prefab);
    }

    // 0.04 s frames: the first step on frame 8, then every third.
    private static void Step(int frames)
    {
        // One 0.1 s delay is 2.5 frames of 0.04 s, so each wait ends on the third frame.
        for (int k = 0; k < frames; k++) Engine.Frame(0.04f);
    }

    [Fact]
    public void LevelIsClonedBehindTheLoadingScreen()
    {
        var init = MakeInit(MakePrefab("Houses", false, true));
        var canvas = init.canvas.gameObject;
        // From the first frame, time scale and audio volume are zero and the counter shows none of
        // the one prefab done.
        Step(1);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("(0 / 1)", init.txt2.text);
        var loading = canvas.transform.GetChild(0).gameObject;
        Step(7);
        Assert.Equal(new Vector3(1, 0, 0), GameObject.Find("Houses").transform.GetChild(0).localPosition);
        Assert.Equal(0.5f, loading.GetComponentsInChildren<Image>()[0].fillAmount);
        // After 14 frames the loading screen is hidden, audio is back at 1 and the Init component
        // is destroyed. The collider stays off until the next frame, when the canvas is also
        // destroyed.
        Step(6);
        Assert.False(loading.activeSelf);
        Assert.Equal(1, AudioListener.volume);
        Assert.True(init == null);
        var collider = Object.FindObjectOfType<MeshCollider>();
        Assert.False(collider.enabled);
        Step(1);
        Assert.True(canvas == null && collider.enabled);
        Step(3);
        // The object named Init remains and keeps EnableMeshCollider for three frames after the
        // last collider is on; after that the component is expected to be gone.
        Assert.Null(GameObject.Find("Init").GetComponent<EnableMeshCollider>());
    }

    [Fact]
    public void ParentReusedTimeHeldCollidersOneByOne()
    {
        var roads = Make("Roads");
        var init = MakeInit(MakePrefab("Houses", true), MakePrefab("Roads", true));
        Step(13);
        Assert.Equal("(1 / 2)", init.txt2.text);
        // The existing Roads object is expected to take the single cloned child and the prefab's
        // position (0, 0, 50), instead of a second Roads being made.
        Assert.Equal(1, roads.transform.childCount);
        Assert.Equal(new Vector3(0, 0, 50), roads.transform.position);
        // Time scale stays at 0 after the counter reaches one of two, and returns to 1 three
        // frames later.
        Assert.Equal(0, Time.timeScale);
        Step(3);
        Assert.Equal(1, Time.timeScale);
        var all = Object.FindObjectsOfType<MeshCollider>();
        Step(3);
        // Colliders are expected to come on in scene order, one per delay: the first after 19
        // frames, the second one frame later.
        Assert.Equal(new[] { true, false }, all.Select(c => c.enabled));
        Step(1);
        Assert.True(all[1].enabled);
    }

    [Fact]
    public void DayOrNightThenSunRainOrSnow()
    {
        var seen = new System.Collections.Generic.HashSet<object>();
        var night = new Color(0, 0, 1);
        // Each pass builds a fresh scene and records the day part and weather. It stops once five
        // values (two day parts, three weathers) have been seen, or after 400 passes.
        for (int k = 0; k < 400 && seen.Count < 5; k++)
        {
            Engine.Reset();
            GameObject rain = Make("Rain"), snow = Make("Snow");
            rain.tag = "Rain";
            snow.tag = "Snow";
            var t = Make("Sky").AddComponent<TerrainTransformer>();
            t.terra = t.gameObject.AddComponent<Terrain>();
            var light = t.gameObject.AddComponent<Light>();
            t.DirectLight = t.gameObject;
            t.SkyboxNight = new Material();
            t.Day = new Color[3];
            t.Night = new[] { night, night, night };
            t.DirectLightNight = night;
            Engine.Frame();
            bool isNight = t.currentPartDay == PartDay.Night;
            // Day holds three default colours, so by day the ambient sky and the light are
            // expected at the zero colour, and at night at the blue night colour. A skybox is set
            // only at night.
            var c = isNight ? night : new Color();
            Assert.Equal(isNight, RenderSettings.skybox != null);
            Assert.Equal(c, RenderSettings.ambientSkyColor);
            Assert.Equal(c, light.color);
            Assert.Equal(t.currentWeather == Weather.Rain, rain.activeSelf);
            Assert.Equal(t.currentWeather == Weather.Snow, snow.activeSelf);
            seen.Add(t.currentPartDay);
            seen.Add(t.currentWeather);
        }
        Assert.Equal(5, seen.Count);
    }

    [Fact]
    public void OptimizerCullsTaggedObjectsAFewPerFrame()
    {
        var opt = Make("Player").AddComponent<Optimizer>().Set("tag", "Lamp").Set("dist", 100f).Set("steps", 2);
        var lamps = new[] { new Vector3(3, 50, 4), new Vector3(20, 0, 0), new Vector3(0, 0, -30), new Vector3(9, 0, 5) }
            .Select(p => Make("Lamp", null, p)).ToArray();
        foreach (var lamp in lamps) lamp.tag = "Lamp";
        while (opt.gos.Length == 0 && Time.time < 3) Engine.Frame();
        Assert.InRange(Time.time, 1.9f, 2.1f);
        Engine.Frame();
        // With steps set to 2, at most two lamps change per frame: two are off after one frame,
        // and the fourth goes off a frame later.
        Assert.Equal(new[] { true, false, false, true }, lamps.Select(l => l.activeSelf));
        Engine.Frame();
        Assert.False(lamps[3].activeSelf);
    }

    [Fact]
    public void ShopKeepsFirstOfRepeatedNamesAndBalanceLines()
    {
        var car = new ShopItemBalance { name = "Car", price = 100, value = 2 };
        // Of two items both named Car, only the first is kept, and an unknown name gives null.
        var shop = new ShopBalance(new[] { car, new ShopItemBalance { name = "Car" } });
        Assert.Same(car, shop.GetItem("Car"));
        Assert.Null(shop.GetItem("Gun"));
        Assert.Equal("<color=green>ShopItem</color> Name:<color=yellow>Car</color> Price:<color=yellow>100</color> Value:<color=yellow>2</color>", car.ToString());
        Assert.Equal("<color=green>Level</color> index:<color=yellow>3</color> speed:<color=yellow>5</color> time:<color=yellow>60</color> score:<color=yellow>900</color>",
            new LevelBalance { index = 3, speed = 5, time = 60, score = 900 }.ToString());
    }

    [Fact]
    public void PedestrianWalksAtARandomSpeedWithFullHealth()
    {
        var human = Make("Human").AddComponent<HumanController>().Set("healthMax", 50);
        Make("Body", human.transform, new Vector3(2, 0, 0)).AddComponent<MeshRenderer>();
        Make("Head", human.transform, new Vector3(0, 4, 0)).AddComponent<MeshRenderer>();
        // The pedestrian cannot be targeted until its first frame has run.
        Assert.False(human.CanTarget());
        Engine.Frame();
        Assert.True(human.CanTarget());
        Assert.InRange(human.GetComponent<NavMeshAgent>().speed, 2, 4);
        // The centre of the two renderer boxes, at (2, 0, 0) and (0, 4, 0), is (1, 2, 0).
        Assert.Equal(new Vector3(1, 2, 0), human.GetCenter());
    }

    [Fact]
    public void HealthControllerInstanceFindsTheScenesOne()
    {
        Assert.Same(Make("Health").AddComponent<HealthController>(), HealthController.Instance);
    }
}
