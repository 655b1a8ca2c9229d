/*
 * Marks its position in the editor with a red 5-unit cube.
 */
using UnityEngine;

public class HumanWaypoint : MonoBehaviour
{

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawCube(transform.position, new Vector3(5,5,5));
	}

}
