/*
 * Holds a count, a Car_Controller and a prefab set in the inspector. They are reached through a
 * singleton that is found in the scene on first access, and its Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using RGSK;

public class HealthController : MonoBehaviour {
    public int numberOuts;
    public Car_Controller target;
    public GameObject boom;

    private static HealthController instance;
    public static HealthController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<HealthController>();
            }

            return instance;
        }
    }

    void Start()
    {
    }
    void Update()
    {
    }
}
