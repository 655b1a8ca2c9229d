/*
 * Picks a random path from pathchoices, hands it to RaceManager as the active path, and keeps one
 * checkpoint at a time on its waypoints. Each InstNewCheckpoint call hides the previous checkpoint
 * and places a new one instancestep waypoints further on. When that would run past the end, it
 * switches to another random path, which may be the same one.
 */
using System;
using System.Collections.Generic;
using RGSK;
using UnityEngine;

public class PathSwitcher : MonoBehaviour
{
    public static PathSwitcher instance;
    public GameObject player;
    public List<GameObject> pathchoices;
    public GameObject checkpointPrefab;
    public int instancestep;
    public GameObject currentpathchoice;
    public GameObject lastch;
    public int point;

    void Start()
    {
        instance = this;
        point = 0;
        // The upper bound is exclusive, so any index of pathchoices can be drawn.
        int p = UnityEngine.Random.RandomRange(0, pathchoices.Count);
        currentpathchoice = pathchoices[p];
        currentpathchoice.SetActive(true);
        RaceManager.instance.pathContainer = currentpathchoice.transform;
        GameObject ch = Instantiate(checkpointPrefab,
                                    currentpathchoice.GetComponent<WaypointCircuit>().waypointList.items[0].position,
                                    currentpathchoice.GetComponent<WaypointCircuit>().waypointList.items[0].rotation,
                                    currentpathchoice.GetComponent<WaypointCircuit>().waypointList.items[0]);
        // The checkpoint is created under the waypoint to get its pose, then moved under the
        // race's checkpoint container, keeping its world position.
        ch.transform.parent = RaceManager.instance.checkpointContainer;
        lastch = ch;
    }

    void Update()
    {
        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player");
        }
    }

    public void InstNewCheckpoint()
    {
        // Old checkpoints are only deactivated, not destroyed.
        lastch.SetActive(false);
        int pathCount = currentpathchoice.GetComponent<WaypointCircuit>().waypointList.items.Length;
        // With 10 waypoints and a step of 3, checkpoints land on indices 3, 6 and 9; then 9 + 3
        // reaches 10, so a new path is picked and point resets.
        if (point + instancestep >= pathCount)
        {
            currentpathchoice.SetActive(false);
            int p = UnityEngine.Random.RandomRange(0, pathchoices.Count);
            currentpathchoice = pathchoices[p];
            currentpathchoice.SetActive(true);
            RaceManager.instance.pathContainer = currentpathchoice.transform;
            point = 0;
        }
        // After a path switch point is 0, so the first checkpoint on the new path sits at index
        // instancestep, not at 0.
        Transform forwardCheckpoint = currentpathchoice.GetComponent<WaypointCircuit>().waypointList.items[point + instancestep];
        GameObject ch = Instantiate(checkpointPrefab, forwardCheckpoint.position, forwardCheckpoint.rotation,
                                    forwardCheckpoint);
        ch.transform.parent = RaceManager.instance.checkpointContainer;
        lastch = ch;
        point = point + instancestep;
    }
}
