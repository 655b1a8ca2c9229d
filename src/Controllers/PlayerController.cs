/*
 * Carries out the player's actions when the matching animation events call its methods: a kick
 * that hits what lies just ahead, a bazooka shot and a rope throw aimed along the crosshair ray, a
 * weapon change and the end of an action. Mode, crosshair ray, cooldown and buttons all go through
 * the UiManager.Instance singleton, so that manager must exist when the events fire.
 */
using System.Collections.Generic;
using Managers;
using UnityEngine;

namespace Controllers
{
    /// <summary>
    /// The player's root: carries out the kick, bazooka shot, rope throw and weapon change when the
    /// animation events arrive.
    /// </summary>
    public class PlayerController : MonoBehaviour
    {
        [SerializeField] private GameObject rocketExplosionPrefab;
        [SerializeField] private GameObject[] weapons;

        [Header("Kick")]
        [SerializeField] private int kickDamage = 10;
        [SerializeField] private float kickImpulse = 5;
        [SerializeField] private float kickDistance = 1;
        [SerializeField] private float kickRadius = 1;

        [Header("Bazooka")]
        [SerializeField] private float rocketDamage = 100;
        [SerializeField] private float rocketRadius = 10;
        [SerializeField] private float rocketImpulse = 20;

        /// <summary>
        /// Caps the rope's raycast; the bazooka's raycast has no limit.
        /// </summary>
        [SerializeField] private float ropeLength = 50;

        private int currentWeapon;

        public bool IsFlying
        {
            get { return UiManager.Instance.CurrentMode == UiManager.Mode.Flying; }
        }

        public void OnAnimationKick()
        {
            var hit = new HashSet<IHitable>();
            // A point just ahead of the player; each IHitable is kicked once, through its rigidbody
            // first, as Explosion finds them.
            foreach (var collider in Physics.OverlapSphere(transform.position + transform.forward * kickDistance, kickRadius))
            {
                var hitable = collider.attachedRigidbody != null ? collider.attachedRigidbody.GetComponent<IHitable>() : collider.GetComponent<IHitable>();
                if (hitable != null && hit.Add(hitable))
                {
                    hitable.Hit(kickDamage, transform.forward * kickImpulse, true);
                }
            }
        }

        public void OnAnimationBazookaShot()
        {
            Ray ray;
            RaycastHit hit;
            // The explosion comes only when the crosshair gives a ray and that ray hits something.
            if (UiManager.Instance.CrosshairRay(out ray) && Physics.Raycast(ray, out hit))
            {
                Explosion.Explode(rocketExplosionPrefab, hit.point, rocketRadius, rocketDamage, rocketImpulse);
            }
            // The cooldown starts even when nothing was hit.
            UiManager.Instance.StartAttackCooldown();
        }

        public void OnAnimationThrowRope()
        {
            Ray ray;
            RaycastHit hit;
            // The rope pulls the player to where it caught; a miss changes nothing.
            if (UiManager.Instance.CrosshairRay(out ray) && Physics.Raycast(ray, out hit, ropeLength))
            {
                // The player moves straight to the hit point, with no travel between.
                transform.position = hit.point;
                UiManager.Instance.CurrentMode = UiManager.Mode.Climbing;
            }
        }

        public void OnAnimationChangeWeapon()
        {
            // Without this guard the modulo below would divide by zero.
            if (weapons.Length == 0) return;
            // currentWeapon starts at 0, so the first change shows weapon 1; with 3 weapons, 2
            // wraps to 0.
            currentWeapon = (currentWeapon + 1) % weapons.Length;
            for (int i = 0; i < weapons.Length; i++)
            {
                weapons[i].SetActive(i == currentWeapon);
            }
        }

        public void OnAnimationEnd()
        {
            UiManager.Instance.AttackButton(true);
            UiManager.Instance.RopeButton(true);
        }
    }
}
