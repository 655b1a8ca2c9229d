/*
 * Every checkDistanceDelay seconds, activates the destructible objects within activateDistance of
 * the object tagged Player and deactivates the rest. The list is gathered once at Start, and each
 * object leaves it through its destroyed event.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Managers
{
	public class ObjectsManager : MonoBehaviour
	{
        [SerializeField]
        private float activateDistance = 100f;

        [SerializeField]
        private float checkDistanceDelay = 2f;

        private Transform playerTransform;
        private float nextCheckTime;

        private List<DestructableObject> objects;

		private void Start()
        {
            playerTransform = GameObject.FindGameObjectWithTag("Player").transform;

            objects = FindObjectsOfType<DestructableObject>().ToList();
            foreach (var obj in objects)
            {
                obj.AddDestroyedListener(OnObjectDestroyed);
            }
		}

		private void Update()
        {
            if (nextCheckTime < Time.time)
            {
                nextCheckTime = Time.time + checkDistanceDelay;

                foreach (var obj in objects)
                {
                    if (obj.IsDead) continue;

                    // Comparing squared values avoids a square root, so with the default 100,
                    // objects closer than 10000 squared units stay active.
                    obj.gameObject.SetActive((playerTransform.position - obj.transform.position).sqrMagnitude < activateDistance * activateDistance);
                }
            }
		}

        private void OnObjectDestroyed(DestructableObject obj)
        {
            objects.Remove(obj);
        }
	}
}
