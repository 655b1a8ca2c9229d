/*
 * Shows the control panels that match the player's current mode and exposes small setters for the
 * action buttons and the crosshair. Assigning CurrentMode stores the mode and rebuilds panel
 * visibility in UpdateGui. CrosshairPos moves the crosshair and swaps it with the default
 * crosshair, and CrosshairRay turns the crosshair's position into a ray from the main camera. The
 * attack cooldown calls forward to a ButtonCooldown component on the attack button.
 */
using RGSK;
using UnityEngine;
using UnityEngine.UI;

namespace Managers
{
    public class UiManager : MonoBehaviour
    {
        private static UiManager instance;

        [Header("GUI")] [SerializeField] private GameObject walkingControlPanel;
        [SerializeField] private GameObject flyingControlPanel;
        [SerializeField] private GameObject drivingControlPanel;
        [SerializeField] private GameObject drivingCanvas;
        [SerializeField] private GameObject climbingControlPanel;
        [SerializeField] private GameObject attackButton;
        [SerializeField] private GameObject useCarButton;
        [SerializeField] private GameObject ropeButton;

        [SerializeField] private GameObject crosshair;
        [SerializeField] private GameObject defaultCrosshair;

        [SerializeField] private Canvas canvas;

        private Mode mode;

        public static UiManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<UiManager>();
                }

                return instance;
            }
        }

        /// <summary>
        /// The setter refreshes the panels on every assignment, even when the mode does not change.
        /// </summary>
        public Mode CurrentMode
        {
            get { return mode; }
            set
            {
                mode = value;
                UpdateGui();
            }
        }

        /// <summary>
        /// Every panel is set on each call, so only the panels of the current mode stay active;
        /// driving turns on both its control panel and its separate canvas.
        /// </summary>
        private void UpdateGui()
        {
            walkingControlPanel.SetActive(mode == Mode.Walking);
            flyingControlPanel.SetActive(mode == Mode.Flying);
            drivingControlPanel.SetActive(mode == Mode.Driving);
            drivingCanvas.SetActive(mode == Mode.Driving);
            climbingControlPanel.SetActive(mode == Mode.Climbing);
            // This overrides whatever CrosshairPos last set for the crosshair, but leaves
            // defaultCrosshair as it was.
            crosshair.SetActive(mode == Mode.Walking);
        }

        /// <summary>
        /// Only blocks input; the button stays visible, whereas UseCarButton hides its button
        /// entirely.
        /// </summary>
        public void AttackButton( bool active )
        {
            attackButton.GetComponent<Button>().interactable = active;
        }

        public void UseCarButton( bool active )
        {
            useCarButton.SetActive( active );
        }

        public void RopeButton( bool active )
        {
            ropeButton.GetComponent<Button>().interactable = active;
        }

        /// <summary>
        /// With enable true, the crosshair shows at pos and the default one hides; with false they
        /// swap, and pos is still applied.
        /// </summary>
        public void CrosshairPos( Vector3 pos, bool enable = true )
        {
            crosshair.SetActive(enable );
            crosshair.transform.position = pos;
            defaultCrosshair.SetActive(!enable);
        }

        /// <summary>
        /// Yields a default Ray and false when the crosshair is inactive, including through an
        /// inactive parent; otherwise its transform position is used as a screen point for the main
        /// camera.
        /// </summary>
        public bool CrosshairRay( out Ray ray )
        {
            ray = new Ray();
            if( !crosshair.activeInHierarchy )
            {
                return false;
            }

            ray = Camera.main.ScreenPointToRay( crosshair.transform.position );
            return true;
        }

        public enum Mode
        {
            Walking,
            Flying,
            Driving,
            Climbing
        }

        public void SetAttackCooldownTime(float cooldownTime)
        {
            attackButton.GetComponent<ButtonCooldown>().Cooldown=cooldownTime;
        }
        public void StartAttackCooldown()
        {
            attackButton.GetComponent<ButtonCooldown>().StartCooldown();
        }
    }
}
