/*
 * When enabled, shows the loading panel and starts the menu music, and hides the panel once
 * GBNHZinit calls back, whatever the result. The listener is removed on disable.
 */
using UnityEngine;

namespace Managers
{
    public class MenuManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject loadingPanel;

        void OnEnable()
        {
            loadingPanel.SetActive(true);

            GBNHZinit.AddOnLoadListener(OnAdsLoaded);

            AudioManager.PlayMusic("Menu", 1f);
        }

        void OnDisable()
        {
            GBNHZinit.RemoveOnLoadListener(OnAdsLoaded);
        }

        private void OnAdsLoaded(bool ok)
        {
            loadingPanel.SetActive(false);
        }
    }
}
