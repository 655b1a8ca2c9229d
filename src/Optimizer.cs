/*
 * After a 2-second delay, collects the objects that carry the given tag, then checks `steps` of
 * them per frame in round-robin order, activating those within range on the XZ plane and
 * deactivating the rest. The timer is then pushed far out, so the tag lookup runs once.
 */
using UnityEngine;

public class Optimizer : MonoBehaviour {

	public float dist;
	public int steps;

	public string tag;

	int x;
	float d,dx,dy;

	public GameObject[] gos;

	float timer = 2;

	void Start () {

	}

	void Update () {
		
		timer -= Time.deltaTime;if(timer < 0) { gos = GameObject.FindGameObjectsWithTag(tag); timer = 3000000000000; }
		else if (gos != null && gos.Length > 0) {

		for(int i = 0; i < steps; i++){

			x++; if (x >= gos.Length) x = 0;

			if (gos[x]!=null) {

				dx = transform.position.x - gos[x].transform.position.x;
				dy = transform.position.z - gos[x].transform.position.z;

				// d is a squared distance, so dist acts as a squared radius: 100 means 10 units.
				d = dx * dx + dy * dy;

				if (d < dist) {
					if (!gos [x].activeSelf)
						gos [x].SetActive (true);
				} else
				if (gos [x].activeSelf)
				gos [x].SetActive (false);

			}

		}
		}
	}
}
