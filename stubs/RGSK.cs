// Stand-in for the racing kit (namespace RGSK): the race settings, paths, currency and
// race UI that the game reads and calls; no race logic of its own.
using UnityEngine;
using UnityEngine.UI;

namespace RGSK
{
    public class RaceManager : MonoBehaviour
    {
        public enum RaceType
        {
            Circuit,
            Checkpoints
        }

        public static RaceManager instance;
        public RaceType _raceType;
        public Transform pathContainer;
        public Transform checkpointContainer;

        void Awake()
        {
            instance = this;
        }
    }

    public class WaypointCircuit : MonoBehaviour
    {
        public class WaypointList
        {
            public Transform[] items = new Transform[0];
        }

        public WaypointList waypointList = new WaypointList();
    }

    public class PlayerData : MonoBehaviour
    {
        // The total is saved, so it persists between sessions.
        public static void AddCurrency(int amount)
        {
            PlayerPrefs.SetInt("Currency", PlayerPrefs.GetInt("Currency", 0) + amount);
        }
    }

    public class RaceUI : MonoBehaviour
    {
        public static RaceUI instance;
        public Text countDown;

        void Awake()
        {
            instance = this;
        }

        public void SetCountDownText(string value)
        {
            countDown.text = value;
        }
    }

    public class Car_Controller : MonoBehaviour
    {
    }
}
