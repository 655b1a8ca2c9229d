/*
 * Logs the id and the name of each car whose collider enters this trigger. GetComponentInParent
 * means that hits on a car's child colliders count too.
 */
using UnityEngine;
using Controllers;

public class CarTrigger : MonoBehaviour
{
    public int id;
    private PlayerController player;

	// Use this for initialization
	void Start ()
    {
        player = GetComponentInParent<PlayerController>();
	}

    private void OnTriggerEnter(Collider other)
    {
        CarController carController = other.GetComponentInParent<CarController>();
        if (carController != null)
        {
            Debug.Log("[" + id + "] Car in sight " + carController.name);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        
    }
}
