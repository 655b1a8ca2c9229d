/*
 * Covers checkpoint placement along switching paths, presents that pay money, spawners culled by
 * race type, and tiles that extend a chain. A racer is simulated by a short-lived tagged object
 * with a collider and rigidbody over a unit trigger at the origin, and money is read from the
 * Currency player preference.
 */
using System.Collections.Generic;
using System.Linq;
using RGSK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static CityScene;
using Type = RGSK.RaceManager.RaceType;

public class RaceTests
{
    /// <summary>
    /// Countdown text of the RaceUI made by the latest Present call.
    /// </summary>
    Text text;

    public RaceTests()
    {
        Engine.Reset();
    }

    static RaceManager Race(Type type) => Make("R").AddComponent<RaceManager>().Set("_raceType", type);

    /// <summary>
    /// A 1 by 1 by 1 trigger box at the origin, with the requested component added.
    /// </summary>
    static T Trigger<T>() where T : Component => MakeBox("T", null, Vector3.zero, new Vector3(1, 1, 1), true).gameObject.AddComponent<T>();

    static void Near(Vector3 a, Vector3 b) => Assert.True((a - b).magnitude < 0.01f);

    static int Money() => PlayerPrefs.GetInt("Currency", 0);

    // A racer touches the trigger.
    static void Pass(string tag)
    {
        // The racer sits inside the trigger at the origin for one frame and is destroyed 0.01 s
        // later.
        Engine.Frame();
        var racer = Make(tag);
        racer.tag = tag;
        racer.AddComponent<Collider>();
        racer.AddComponent<Rigidbody>();
        Engine.Frame();
        Object.Destroy(racer, 0.01f);
    }

    [Fact]
    public void CheckpointsStepOnAndSwitchPathPastTheEnd()
    {
        Race(Type.Checkpoints).checkpointContainer = Make("C").transform;
        var paths = new List<GameObject>();
        // Two paths of different places and lengths: 7 and 11 points.
        foreach (int n in new[] { 7, 11 })
        {
            var path = Make("Path");
            path.SetActive(false);
            path.AddComponent<WaypointCircuit>().waypointList.items = Enumerable.Range(0, n)
                .Select(i => Make("P", path.transform, new Vector3(n, 0, i * n)).transform).ToArray();
            paths.Add(path);
        }
        var switcher = Make("S").AddComponent<PathSwitcher>().Set("pathchoices", paths).Set("instancestep", 3);
        switcher.checkpointPrefab = Engine.MakePrefab(Make("Ch"));
        Engine.Frame();
        Transform Shown() => paths.Single(p => p.activeSelf).transform;
        // The first checkpoint sits on point 0 of the path shown at the start, and it is inactive
        // once the loop ends.
        var first = RaceManager.instance.checkpointContainer.GetChild(0);
        Near(Shown().GetChild(0).position, first.position);
        var ended = new HashSet<Transform>();
        int point = 0;
        // On a 7-point path, the checkpoints land on points 3 and 6; the next step gives 9, which
        // is past the end, so the next path resumes at 3. The loop stops once both paths have
        // ended, or after 99 steps.
        for (int i = 0; i < 99 && ended.Count < 2; i++)
        {
            // Past the shown path's end, a new path starts at point 3.
            point += 3;
            if (point >= Shown().childCount)
            {
                ended.Add(Shown());
                point = 3;
            }
            switcher.InstNewCheckpoint();
            Near(Shown().GetChild(point).position, switcher.lastch.transform.position);
            Assert.Same(Shown(), RaceManager.instance.pathContainer);
        }
        Assert.False(first.gameObject.activeSelf);
        Assert.Equal(2, ended.Count);
    }

    Present Present(params GameObject[] meshes)
    {
        text = Make("UI").AddComponent<RaceUI>().countDown = Make("Text").AddComponent<Text>();
        var present = Trigger<Present>().Set("mesh", meshes).Set("speed", new Vector3(0, 5, 0));
        present.paticle = Engine.MakePrefab(Make("Sparks"));
        Engine.Run(0.1f);
        return present;
    }

    [Fact]
    public void PresentsPayThePlayerNotOpponents()
    {
        var meshes = new[] { Make("A"), Make("B") };
        var present = Present(meshes);
        Assert.Single(meshes, m => m.activeSelf);
        Assert.InRange(present.transform.forward.x, 0.3f, 0.6f);
        int before = Money();
        Pass("Player");
        int gain = Money() - before;
        // A player touch pays 20, 30 or 40 and shows that amount.
        Assert.Contains(gain, new[] { 20, 30, 40 });
        Assert.Equal("+" + gain + " Money", text.text);
        // A second touch before it goes pays nothing more.
        Pass("Player");
        Assert.Equal(before + gain, Money());
        Assert.NotNull(present.transform.Find("Sparks(Clone)"));
        // The message clears by 1.5 s, and the present is gone a second later. An opponent's touch
        // removes it within 0.2 s and pays nothing.
        Engine.Run(1.5f);
        Assert.Equal("", text.text);
        Engine.Run(1);
        Assert.True(present == null);
        present = Present(Make("C"));
        gain = Money();
        Pass("Opponent");
        Engine.Run(0.2f);
        Assert.True(present == null);
        Assert.Equal(gain, Money());
    }

    static int Kept()
    {
        // Makes 200 spawners and counts those still alive after one frame; destroyed ones compare
        // equal to null.
        var spawned = Enumerable.Range(0, 200).Select(i => Make("S").AddComponent<Spawner>()).ToArray();
        Engine.Frame();
        return spawned.Count(o => o != null);
    }

    [Fact]
    public void SpawnedStayWithoutRaceFortyPercentInCheckpointsNoneElse()
    {
        Assert.Equal(200, Kept());
        var race = Race(Type.Checkpoints);
        // In a checkpoint race, the surviving share is accepted between 50 and 110 of 200; in a
        // circuit race, none survive.
        Assert.InRange(Kept(), 50, 110);
        race._raceType = Type.Circuit;
        Assert.Equal(0, Kept());
    }

    static Transform Tiles()
    {
        var tile = Make("Tile").AddComponent<Tile>();
        // The start dummy is offset from the tile origin and the end dummy is turned 30 degrees,
        // while the generator sits 5 up, turned 20. Placement must therefore honour both offsets
        // and both turns.
        tile.StartDummy = Make("S", tile.transform, new Vector3(1, 0, -2));
        tile.EndDummy = Make("E", tile.transform, new Vector3(2, 0, 9));
        tile.EndDummy.transform.rotation = Quaternion.Euler(0, 30, 0);
        var generator = Make("G", null, Vector3.up * 5);
        generator.transform.rotation = Quaternion.Euler(0, 20, 0);
        generator.AddComponent<TileGenerator>().tilePrefabs = new[] { Engine.MakePrefab(tile.gameObject) };
        return generator.transform;
    }

    [Fact]
    public void RacersAddATileAndDropTheOldestInCheckpointRaces()
    {
        var race = Race(Type.Circuit);
        var chain = Tiles();
        var first = Object.Instantiate(chain.GetComponent<TileGenerator>().tilePrefabs[0], chain);
        var last = Object.Instantiate(first, chain);
        var creator = Trigger<TileCreator>();
        Pass("Player");
        // In a circuit race the player's pass keeps the first tile and the trigger. In a
        // checkpoint race an opponent's pass destroys both, leaving last plus one new tile.
        Assert.True(first && creator);
        race._raceType = Type.Checkpoints;
        Pass("Opponent");
        Assert.True(first == null && creator == null);
        Assert.Equal(2, chain.childCount);
        Assert.Same(last.transform, chain.GetChild(0));
    }

    [Fact]
    public void EachTileStartsOnTheLastEnd()
    {
        var end = Tiles();
        end.GetComponent<TileGenerator>().Generate(3);
        // foreach evaluated the generator's children once, so reassigning end only moves the point
        // where each tile must start and the direction it must face.
        foreach (Transform t in end)
        {
            var tile = t.GetComponent<Tile>();
            Near(end.position, tile.StartDummy.transform.position);
            Near(end.forward, t.forward);
            end = tile.EndDummy.transform;
        }
    }
}
