/*
 * Forwards each public callback to the PlayerController found on a parent object, except the
 * reload callback, which only plays the "Reload" sound through AudioManager.
 */
using Managers;
using Controllers;
using UnityEngine;

public class AnimatorEventHandler : MonoBehaviour
{
    private PlayerController playerController;

    void Start()
    {
        // Cached once in Start, and every forwarding method below depends on it being set by then.
        playerController = GetComponentInParent<PlayerController>();
    }

    public void OnAnimationEnd()
    {
        playerController.OnAnimationEnd();
    }

    public void OnAnimationKick()
    {
        playerController.OnAnimationKick();
    }

    public void OnThrowRope()
    {
        playerController.OnAnimationThrowRope();
    }

    public void OnAnimationChangeWeapon()
    {
        playerController.OnAnimationChangeWeapon();
    }

    public void OnAnimationReload()
    {
        AudioManager.PlaySound("Reload");
    }

    public void OnAnimationBazookaShot()
    {
        playerController.OnAnimationBazookaShot();
    }
}
