/*
 * Turns on the mesh colliders in its list one at a time, waiting timeDelay seconds between each,
 * and removes itself once all of them are on.
 */
using Managers;
using System.Collections.Generic;
using UnityEngine;

public class EnableMeshCollider : MonoBehaviour
{
    public List<MeshCollider> meshCollider;

    private int i;

    private float timer;
    public float timeDelay = 1;

    public void Start()
    {
    }

    private void Update()
    {

        if (meshCollider != null && meshCollider.Count > 0)
        {
            // Unscaled time keeps the countdown running while Time.timeScale is zero; the timer
            // starts at zero, so the first collider comes on at once.
            timer -= Time.unscaledDeltaTime;

            if (timer < 0)
            {
                if (i < meshCollider.Count)
                {
                    meshCollider[i].enabled = true;

                    i += 1;

                    timer = timeDelay;
                }
                else
                {
                    Destroy(this);
                }
            }
        }
    }
}
