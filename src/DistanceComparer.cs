using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Orders transforms by squared distance from a fixed point, nearest first, so sorting a list puts
/// the closest one at the start.
/// </summary>
public class DistanceComparer : IComparer<Transform>
{
    private Vector3 position;
    public DistanceComparer(Vector3 pos)
    {
        position = pos;
    }

    public int Compare(Transform x, Transform y)
    {
        float magnitude1 = (x.position - position).sqrMagnitude;
        float magnitude2 = (y.position - position).sqrMagnitude;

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
