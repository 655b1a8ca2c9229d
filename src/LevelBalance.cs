/*
 * A serializable record of a level's index, speed, time and score, and ToString formats the values
 * with rich-text color tags.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelBalance
{
    public int index;
    public float speed;
    public int time;
    public int score;

    public override string ToString()
    {
        return string.Format("<color=green>Level</color> index:<color=yellow>{0}</color> speed:<color=yellow>{1}</color> time:<color=yellow>{2}</color> score:<color=yellow>{3}</color>",
            index, speed, time, score
        );
    }
}
