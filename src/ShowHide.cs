/*
 * Each frame, all btns are shown if any non-null menu object is active, and hidden otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShowHide : MonoBehaviour
{

	public GameObject[] menu;

	public GameObject[] btns;

	bool b;

	int i;

	void Update()
	{
		
		b = false;

		foreach (GameObject go in menu)
			
			if (go != null)
			if (go.activeSelf) b = true;

		foreach (GameObject go in btns)

			go.SetActive(b);

	}
}
