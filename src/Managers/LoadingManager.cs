/*
 * Starts loading a scene by name asynchronously and shows the loading panel, if one is set, while
 * it loads. It is reached through a singleton found in the scene on first access.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using RGSK;

namespace Managers
{
    public class LoadingManager : MonoBehaviour
    {
        private static LoadingManager instance;
        public static LoadingManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<LoadingManager>();
                }

                return instance;
            }
        }
        
        [SerializeField]
        private GameObject loadingPanel;

        void OnDestroy()
        {
            // Clearing the cached reference makes the next access search the scene again.
            instance = null;
        }

        public void LoadSceneAsync(string name)
        {
            SceneManager.LoadSceneAsync(name);
            if (loadingPanel != null)
            {
                loadingPanel.SetActive(true);
            }
        }
    }
}
