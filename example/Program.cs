using System;
using UnityEngine;

/// <summary>
/// Starts the city scene on the engine stand-in and runs it for about 10 s, printing the HUD's car
/// count once a second.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var scene = CityScene.Build();
        Console.WriteLine("0 s: " + scene.CarsText.text.Trim());
        for (int second = 1; second <= 10; second++)
        {
            Engine.Run(1);
            Console.WriteLine(second + " s: " + scene.CarsText.text.Trim());
        }
    }
}
