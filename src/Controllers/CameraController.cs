/*
 * Follows the player after movement each frame, easing position toward it and turning only about
 * the vertical axis to match the player's heading.
 */
using UnityEngine;

namespace Controllers
{
    public class CameraController : MonoBehaviour
    {
        [SerializeField] private Transform player;
        private PlayerController playerController;
        [SerializeField] private float lerpMovementFactor = 5.0f;
        [SerializeField] private float lerpRotationFactor = 40.0f;

        private void Start()
        {
            transform.position = player.position;
            playerController = player.GetComponentInParent<PlayerController>();
        }

        private void LateUpdate()
        {
            Vector3 forward = player.forward;
            if (playerController.IsFlying)
            {
                // Rotating forward by -90 degrees about the player's right axis gives the player's
                // up direction, so while flying the camera's yaw follows where the player's up
                // points.
                forward = Quaternion.AngleAxis(-90, player.right) * player.forward;
            }

            // Each frame closes fixedDeltaTime × factor of the remaining gap, which is 10% with a
            // 0.02 s step and factor 5.
            transform.position = Vector3.Lerp(transform.position, player.position, Time.fixedDeltaTime * lerpMovementFactor);
            // Pitch and roll are forced to zero. LerpAngle takes the shorter way around 360°, and
            // with factor 40 and a 0.02 s step t is 0.8.
            transform.rotation = Quaternion.Euler(0, Mathf.LerpAngle(transform.rotation.eulerAngles.y, Quaternion.LookRotation(forward).eulerAngles.y, Time.fixedDeltaTime * lerpRotationFactor), 0);
        }
    }
}
