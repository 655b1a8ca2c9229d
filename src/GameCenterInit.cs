/*
 * A component with an empty constructor and an empty Awake, so it does nothing at run time.
 */
using UnityEngine;

    public class GameCenterInit : MonoBehaviour
    {

        public GameCenterInit()
        {
        }

        private void Awake()
        {
        }
    }
