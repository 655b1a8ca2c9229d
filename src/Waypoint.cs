/*
 * A node in a waypoint graph. Each node lists its neighbours, from which cars pick their next
 * target at random, and draws its links in the editor.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour
{
    public Waypoint[] neighbours;

    public Waypoint GetRandomNeighbor()
    {
        // An empty list returns null instead of indexing.
        if (neighbours.Length <= 0) { return null; }

        // The integer Range excludes its upper bound, so every neighbour is equally likely.
        int randomIndex = Random.Range(0, neighbours.Length);
        return neighbours[randomIndex];
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, 2.0f);
        foreach (var wp in neighbours)
		{
			Debug.DrawLine(transform.position, wp.transform.position, Color.green);
		}
	}
}
