using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Orders Waypoint components by the squared distance of their transforms from a fixed point,
/// nearest first, so sorting puts the closest waypoint at the start.
/// </summary>
public class WaypointsDistanceComparer : IComparer<Waypoint>
{
    private Vector3 position;
    public WaypointsDistanceComparer(Vector3 pos)
    {
        position = pos;
    }

    public int Compare(Waypoint x, Waypoint y)
    {
        float magnitude1 = (x.transform.position - position).sqrMagnitude;
        float magnitude2 = (y.transform.position - position).sqrMagnitude;

        // Squared distances that differ by less than Mathf.Epsilon count as a tie.
        if (Mathf.Abs(magnitude1 - magnitude2) < Mathf.Epsilon)
        {
            return 0;
        }
        else
        {
            return magnitude1 < magnitude2 ? -1 : 1;
        }
    }
}
