/*
 * When spawned, plays a 3D sound on its own object and destroys that object after destroyDelay
 * seconds.
 */
using Managers;
using UnityEngine;

public class Explode : MonoBehaviour
{
    [SerializeField]
    private string soundName = "Explosion";

    [SerializeField]
    private float soundRange = 100f;

    [SerializeField]
    private float destroyDelay = 1.0f;

    private void Start()
    {
        Destroy(gameObject, destroyDelay);
        AudioManager.PlaySound(soundName, gameObject, 0f, 1f, 20f, soundRange);
    }
}
