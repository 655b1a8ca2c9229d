/*
 * Checks traffic spawned around the city player: how many cars appear, how far away they stand,
 * the count text, and that spawning resumes for a new Player after the old one and every car are
 * destroyed.
 */
using System.Linq;
using Controllers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TrafficTests
{
    public TrafficTests()
    {
        Engine.Reset();
    }

    [Fact]
    public void CarsAppearInTheBandAndTheCountTextFollowsThem()
    {
        var scene = CityScene.Build();
        Engine.Run(3);

        var cars = Object.FindObjectsOfType<CarController>();
        // Three seconds give six cars, each 40 to 100 units from the player, counted as 3 + 3.
        Assert.Equal(6, cars.Length);
        Assert.All(cars, car =>
        {
            float distance = (car.transform.position - scene.Player.transform.position).magnitude;
            Assert.InRange(distance, 40, 100);
        });
        Assert.Equal("Cars: 3 + 3\n", scene.CarsText.text);
    }

    [Fact]
    public void TrafficWaitsForARespawnedPlayer()
    {
        var scene = CityScene.Build();
        Engine.Run(3);
        var spot = scene.Player.transform.position;
        Object.Destroy(scene.Player);
        foreach (var car in Object.FindObjectsOfType<CarController>())
        {
            Object.Destroy(car.gameObject);
        }
        Engine.Run(4);
        // The replacement player is found only by its Player tag, at the old spot.
        CityScene.Make("Player", null, spot).tag = "Player";
        Engine.Run(2.5f);
        Assert.Equal("Cars: 3 + 3\n", scene.CarsText.text);
    }
}
