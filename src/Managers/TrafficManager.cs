/*
 * Keeps AI-driven moving cars, parked cars and the scene's pedestrians populated around the
 * player, spawning new ones in a distance ring and destroying those that drift too far. Start
 * collects the park places and waypoints from the children of two container transforms, then
 * starts four endless coroutines: a re-sort of both lists around the player, a spawner that adds
 * at most one moving and one parked car per tick while under the caps, a reset of the
 * recently-used waypoint list, and a cull by distance. The spawn scans stop at the first spot
 * beyond spawnDistanceMax, so they depend on the sorted order. The cars, carsParked and humans
 * lists are shared by these coroutines and are also trimmed by OnObjectDeath and MakeCarParked.
 * While no Player-tagged object exists, every coroutine except the list reset idles frame by
 * frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Controllers;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Managers
{
    public class TrafficManager : MonoBehaviour
    {
        /// <summary>
        /// Cached singleton, filled lazily by Instance.
        /// </summary>
        private static TrafficManager instance;
        [SerializeField] private Transform parkPlacesContainer;
        [SerializeField] private Transform waypointsContainer;

        [SerializeField] private GameObject[] carPrefabs;
        public Transform playerTransform;

        /// <summary>
        /// Caps are checked with a strict less-than before each spawn, and a tick adds at most one
        /// car of each kind, so filling from empty takes at least this many ticks.
        /// </summary>
        [SerializeField] private int maxMovingCars = 20;
        [SerializeField] private int maxParkedCars = 20;

        private Transform carsParentTransform;
        private Transform humansParentTransform;

        /// <summary>
        /// Every child of parkPlacesContainer, reordered around the player by SortCoroutine.
        /// </summary>
        readonly List<Transform> parkPlaces = new List<Transform>();
        /// <summary>
        /// One entry per child of waypointsContainer; a child without a Waypoint component adds a
        /// null entry.
        /// </summary>
        readonly List<Waypoint> waypoints = new List<Waypoint>();

        readonly List<CarController> cars = new List<CarController>();
        readonly List<CarController> carsParked = new List<CarController>();
        private List<HumanController> humans = new List<HumanController>();

        /// <summary>
        /// Waypoints that received a moving car since the last clear; SpawnMovingCar skips them, so
        /// one waypoint gets at most one car per clearRecentlyListDelay seconds.
        /// </summary>
        readonly List<Waypoint> recentlySpawnedWaypoints = new List<Waypoint>();


        /// <summary>
        /// A spot is used only if its distance from the player is greater than spawnDistanceMin and
        /// at most spawnDistanceMax. With min 150 and max 200, a spot 180 away qualifies, one 120
        /// away is skipped, and the first one at 210 ends the scan.
        /// </summary>
        [SerializeField] private float spawnDistanceMin = 200f;
        [SerializeField] private float spawnDistanceMax = 200f;

        /// <summary>
        /// Objects farther than this from the player are destroyed; it is compared squared, so 500
        /// becomes 250000.
        /// </summary>
        [SerializeField] private float destroyDistance = 500f;

#pragma warning disable 0414 // private field assigned but not used.
        /// <summary>
        /// Each delay is the wait, in seconds, between iterations of one coroutine: sorting,
        /// spawning, list reset and distance check.
        /// </summary>
        [Header("Debug")] [SerializeField] private float sortDelay = 3f;
        [SerializeField] private float spawnDelay = 1f;
        [SerializeField] private float clearRecentlyListDelay = 5f;
        [SerializeField] private float checkDistanceDelay = 3f;
#pragma warning restore 414

        /// <summary>
        /// Must be assigned, since Update writes to it every frame while a player exists.
        /// </summary>
        [Header("DEBUG")] public Text carsText;

        /// <summary>
        /// Returns the cached manager, otherwise searches the scene; it stays null if no
        /// TrafficManager exists.
        /// </summary>
        public static TrafficManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<TrafficManager>();
                }

                return instance;
            }
        }

        public void Start()
        {
            // A Player-tagged object must exist when Start runs; the null handling in Update and
            // the coroutines only covers it disappearing later.
            playerTransform = GameObject.FindGameObjectWithTag("Player").transform;

            // Spawned cars are parented under this object, which in turn sits under the manager.
            carsParentTransform = new GameObject("CarsTraffic").transform;
            carsParentTransform.SetParent(transform);

            humansParentTransform = new GameObject("HumansTraffic").transform;
            humansParentTransform.SetParent(transform);

            // Child order does not matter, because SortCoroutine reorders both lists.
            for (int i = 0; i < parkPlacesContainer.childCount; i++)
            {
                parkPlaces.Add(parkPlacesContainer.GetChild(i));
            }

            for (int i = 0; i < waypointsContainer.childCount; i++)
            {
                waypoints.Add(waypointsContainer.GetChild(i).GetComponent<Waypoint>());
            }

            // The scene's pedestrians join the traffic, so far and dead ones leave it too.
            humans.AddRange(FindObjectsOfType<HumanController>());
            foreach (var human in humans)
            {
                human.AddListenerDestroyed(OnObjectDeath);
            }

            // StartCoroutine runs each coroutine up to its first yield right away, so the first
            // sort happens before the spawn coroutine's first tick and the first spawn scan
            // already sees sorted lists.
            StartCoroutine(SortCoroutine());
            StartCoroutine(SpawnCoroutine());
            StartCoroutine(ClearRecentlySpawnWaypointsListCoroutine());
            StartCoroutine(RemoveFarObjectsCoroutine());
        }

        private void Update()
        {
            if (playerTransform == null)
            {
                // No object may be tagged Player for a while, e.g. during a respawn.
                var player = GameObject.FindGameObjectWithTag("Player");
                // This lookup repeats every frame until a Player-tagged object appears again.
                playerTransform = player != null ? player.transform : null;
            }
            else
            {
                // Shows moving and parked counts, e.g. "Cars: 12 + 5".
                carsText.text = "Cars: " + cars.Count + " + " + carsParked.Count + "\n";
            }
        }

        private IEnumerator SortCoroutine()
        {
            while (true)
            {
                // While the player is gone, this waits for the next one.
                while (playerTransform == null)
                {
                    yield return null;
                }

                // The spawn scans stop at the first entry beyond spawnDistanceMax, which finds
                // every spot in range only if these comparers order entries by ascending distance;
                // between sorts, the order reflects the player's position at the last sort.
                waypoints.Sort(new WaypointsDistanceComparer(playerTransform.position));
                parkPlaces.Sort(new DistanceComparer(playerTransform.position));
                yield return new WaitForSeconds(sortDelay);
            }
        }

        private IEnumerator SpawnCoroutine()
        {
            while (true)
            {
                // While the player is gone, this waits for the next one.
                while (playerTransform == null)
                {
                    yield return null;
                }

                // Each kind is checked separately, so a tick can add a moving car, a parked car,
                // both or neither.
                if (cars.Count < maxMovingCars)
                {
                    SpawnMovingCar();
                }

                if (carsParked.Count < maxParkedCars)
                {
                    SpawnParkedCar();
                }

                yield return new WaitForSeconds(spawnDelay);
            }
        }

        private IEnumerator ClearRecentlySpawnWaypointsListCoroutine()
        {
            while (true)
            {
                // Waits before clearing and ignores the player, so the list empties every
                // clearRecentlyListDelay seconds even while no player exists.
                yield return new WaitForSeconds(clearRecentlyListDelay);
                recentlySpawnedWaypoints.Clear();
            }
        }

        private IEnumerator RemoveFarObjectsCoroutine()
        {
            while (true)
            {
                // While the player is gone, this waits for the next one.
                while (playerTransform == null)
                {
                    yield return null;
                }

                // Walking backwards keeps RemoveAt from shifting an unvisited element into the
                // index just checked.
                for (int i = cars.Count - 1; i >= 0; i--)
                {
                    Vector3 r = cars[i].transform.position - playerTransform.position;
                    if (r.sqrMagnitude > destroyDistance * destroyDistance)
                    {
                        // The list entry is dropped here directly; if the destroyed listener later
                        // fires, OnObjectDeath's List.Remove finds nothing and does nothing.
                        Destroy(cars[i].gameObject);
                        cars.RemoveAt(i);
                    }
                }

                for (int i = carsParked.Count - 1; i >= 0; i--)
                {
                    Vector3 r = carsParked[i].transform.position - playerTransform.position;
                    if (r.sqrMagnitude > destroyDistance * destroyDistance)
                    {
                        Destroy(carsParked[i].gameObject);
                        carsParked.RemoveAt(i);
                    }
                }

                // This class spawns no humans, so culled pedestrians are not replaced.
                for (int i = humans.Count - 1; i >= 0; i--)
                {
                    Vector3 r = humans[i].transform.position - playerTransform.position;
                    if (r.sqrMagnitude > destroyDistance * destroyDistance)
                    {
                        Destroy(humans[i].gameObject);
                        humans.RemoveAt(i);
                    }
                }

                yield return new WaitForSeconds(checkDistanceDelay);
            }
        }

        /// <summary>
        /// Scans waypoints in sorted order and spawns one car at the first waypoint that has not
        /// been used recently, lies inside the spawn ring and has no Car or Human collider within
        /// 30 units. The car faces a random neighbour waypoint and gets AI driving toward it. If no
        /// waypoint qualifies, nothing spawns this tick.
        /// </summary>
        private void SpawnMovingCar()
        {
            for (int i = 0; i < waypoints.Count; i++)
            {
                if (recentlySpawnedWaypoints.Contains(waypoints[i]))
                {
                    continue;
                }

                // This is the squared distance, which is why both ring limits are squared below.
                float distance = (waypoints[i].transform.position - playerTransform.position).sqrMagnitude;

                if (distance > spawnDistanceMax * spawnDistanceMax)
                {
                    // Returns rather than continues: in a list sorted by distance, every later
                    // waypoint is farther still.
                    return;
                }

                if (distance > spawnDistanceMin * spawnDistanceMin)
                {
                    // A 30-unit sphere on the Car and Human layers keeps new cars off occupied
                    // spots; an occupied waypoint is skipped, and the scan moves on to the next
                    // one.
                    var colliders =
                        Physics.OverlapSphere(waypoints[i].transform.position, 30f,
                                              LayerMask.GetMask("Car", "Human"));
                    if (colliders.Length > 0)
                    {
                        continue;
                    }

                    // The car is placed one unit above the waypoint.
                    GameObject car = Instantiate(carPrefabs[Random.Range(0, carPrefabs.Length)],
                                                 waypoints[i].transform.position + Vector3.up, Quaternion.identity);

                    car.transform.SetParent(carsParentTransform);

                    // The random neighbour serves both as the initial facing and as the AI's first
                    // target, so the car starts out pointed along its route.
                    Waypoint to = waypoints[i].GetRandomNeighbor();
                    car.transform.LookAt(to.transform);

                    CarController carController = car.GetComponent<CarController>();
                    carController.EnableAi(true, to);

                    // Marking the waypoint keeps the next spawn ticks from stacking cars on it
                    // until the list is cleared.
                    recentlySpawnedWaypoints.Add(waypoints[i]);
                    cars.Add(carController);
                    carController.AddListenerDestroyed(OnObjectDeath);

                    return;
                }
            }
        }

        /// <summary>
        /// Works like SpawnMovingCar over the park places, but it has no recently-used list, uses a
        /// smaller 15-unit clearance check and spawns the car with AI turned off.
        /// </summary>
        private void SpawnParkedCar()
        {
            for (int i = 0; i < parkPlaces.Count; i++)
            {
                float distance = (parkPlaces[i].position - playerTransform.position).sqrMagnitude;

                if (distance > spawnDistanceMax * spawnDistanceMax)
                {
                    return;
                }

                if (distance > spawnDistanceMin * spawnDistanceMin)
                {
                    var colliders =
                        Physics.OverlapSphere(parkPlaces[i].position, 15f,
                                              LayerMask.GetMask("Car", "Human"));
                    if (colliders.Length > 0)
                    {
                        continue;
                    }

                    GameObject car = Instantiate(carPrefabs[Random.Range(0, carPrefabs.Length)],
                                                 parkPlaces[i].position + Vector3.up, Quaternion.identity);

                    car.transform.SetParent(carsParentTransform);

                    CarController carController = car.GetComponent<CarController>();

                    // AI disabled with no target leaves the car standing at its park place.
                    carController.EnableAi(false, null);

                    carsParked.Add(carController);

                    carController.AddListenerDestroyed(OnObjectDeath);
                    return;
                }
            }
        }

        /// <summary>
        /// Moves a car from the moving list to the parked list; this works even if the car was not
        /// in cars, and the Contains check keeps carsParked free of duplicates. Removing the car
        /// frees a moving slot for SpawnCoroutine, and the parked list can grow past maxParkedCars
        /// this way, because that cap only gates spawning.
        /// </summary>
        public void MakeCarParked(CarController car)
        {
            cars.Remove(car);
            if (carsParked.Contains(car))
            {
                return;
            }

            carsParked.Add(car);
        }

        /// <summary>
        /// Cars are removed from both lists because a car sits in one of them but could have moved
        /// between them. Anything that is not a car is cast to HumanController; when the cast
        /// yields null, Remove deletes nothing unless the list holds a null entry.
        /// </summary>
        private void OnObjectDeath(ITargetable targetable)
        {
            var carController = targetable as CarController;
            if (carController != null)
            {
                cars.Remove(carController);
                carsParked.Remove(carController);
            }
            else
            {
                humans.Remove(targetable as HumanController);
            }
        }
    }
}
