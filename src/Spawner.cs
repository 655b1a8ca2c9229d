/*
 * With a RaceManager present, it destroys its own object unless the race type is Checkpoints, and
 * even then it survives only if the roll is 60 or more, so 40 of the 100 rolls.
 */
using System;
using RGSK;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public GameObject current;

    // Use this for initialization
    void Start()
    {
        current = gameObject;

        if (RaceManager.instance)
        {
            if (UnityEngine.Random.RandomRange(0, 100) < 60 || RaceManager.instance._raceType != RaceManager.RaceType.Checkpoints)
                Destroy(gameObject);
        }
    }

    void Update()
    {
    }
}
