/*
 * Drives a car that is idle and braked, steered by AI along a waypoint graph, or handed to the
 * player through the RCCCarControllerV2 it wraps. In AI mode, FixedUpdate steers toward the
 * current waypoint, then picks a target speed from the turn angle, overlapping brake zones and a
 * periodic box cast ahead, and applies torque or brakes. Trigger entries advance the waypoint and
 * deal collision hits. Hit lowers the health inherited from Bot, and at zero a coroutine burns the
 * car, raises the destroyed event, explodes it and later removes the object.
 */
using UnityEngine;
using System.Collections;
using Managers;
using System;

namespace Controllers
{
    public class CarController : Bot, IHitable
    {
        [SerializeField] private GameObject exhaust;
        [SerializeField] private GameObject explodePrefab;
        [SerializeField] private GameObject firePrefab;
        [SerializeField] private Material destroyedMaterial;

        [Header("AI")]
        [SerializeField] private float maxSteerAngle = 30;
        [SerializeField] private float maxSpeed = 15;
        [SerializeField] private float maxBrakeZoneSpeed = 10;
        [SerializeField] private float maxInDangerSpeed = 10;
        [SerializeField] private float inMaxTurnSpeed = 3;
        [SerializeField] private float dangerDistance = 30;
        [SerializeField] private float stopDistance = 10;
        [SerializeField] private float raycastDelay = 1;
        [SerializeField] private int damageOnCollision = 10;

        [SerializeField] private float removeAfterDestroyDelay = 20;
        [SerializeField] private float explodeAfterBurnDelayMin = 2;
        [SerializeField] private float explodeAfterBurnDelayMax = 5;
        [SerializeField] private float damageOnDestroy = 40; // Максимальный наносимый урон, если рядом с центром вз-ва
        [SerializeField] private float damageRadiusOnDestroy = 10;
        [SerializeField] private float impulseOnDestroy = 15;

        public Transform ExitPointTransform;

        /// <summary>
        /// Set only through EnableAi, and Activate always clears it.
        /// </summary>
        private bool isAiControling;
        /// <summary>
        /// Passed on as the damager flag of every hit this car deals, so kills made while the
        /// player drives are reported by Hit.
        /// </summary>
        private bool isPlayerControlling;

        private RCCCarControllerV2 rcc;
        private Rigidbody rigid;
        private AudioSource engineSoundSource;

        private Waypoint currentWaypoint;
        /// <summary>
        /// Brake zones the car is in, counted because they can overlap; each exit decrements it.
        /// </summary>
        private int brakeZoneCount;
        private bool isDangerZone;
        private bool isStopZone;
        /// <summary>
        /// Game time after which the next box cast may run.
        /// </summary>
        private float nextRaycastTime;


        private void Awake()
        {
            rcc = GetComponent<RCCCarControllerV2>();
            rigid = GetComponent<Rigidbody>();

            // The wrapped controller starts off, and only Activate turns it on.
            rcc.enabled = false;
            // Needs a child named "COM", because without one Find returns null and this line
            // throws.
            rigid.centerOfMass = transform.Find("COM").localPosition;
        }


        private void Start()
        {
            health = healthMax;
            exhaust.SetActive(false);
        }

        void FixedUpdate()
        {
            if (IsDead)
            {
                return;
            }
            // A car under neither AI nor the player's controller, whose body is not kinematic, is
            // held by 1000 units of rear brake torque.
            if (!isAiControling && !rigid.isKinematic && !rcc.enabled)
            {
                rcc.RearRightWheelCollider.brakeTorque = 1000;
                rcc.RearLeftWheelCollider.brakeTorque = 1000;
                return;
            }

            // Without AI this line is reached only when the body is kinematic or the player's
            // controller is on, and in both cases nothing more is done here.
            if (!isAiControling) return;

            // The cast runs at most once per raycastDelay seconds, and the zone flags it sets hold
            // in between.
            if (nextRaycastTime < Time.time)
            {
                Raycast();
                nextRaycastTime = Time.time + raycastDelay;
            }

            // STEER
            var lookPos = currentWaypoint.transform.position - transform.position;
            // The angle is unsigned and capped at maxSteerAngle, and the sign comes from the side
            // the waypoint lies on, negative to the left. For example, a waypoint 45° to the right
            // with the default cap steers +30.
            var angle = Mathf.Min(Vector3.Angle(transform.forward, lookPos), maxSteerAngle);
            if (Vector3.Dot(transform.right, lookPos) < 0)
            {
                angle *= -1;
            }
            Steer(angle);

            // SPEED
            var speed = maxSpeed * maxSpeed;
            // Speeds are compared squared to avoid a square root, so every limit below is squared
            // to match.
            var currentSpeed = rigid.velocity.sqrMagnitude;

            // Beyond 15° of steer the target drops to inMaxTurnSpeed, 3 by default.
            if (Mathf.Abs(angle) > 15)
            {
                speed = inMaxTurnSpeed * inMaxTurnSpeed;
            }
            // Zone limits only ever lower the target, never raise it.
            if (brakeZoneCount > 0)
            {
                speed = Mathf.Min(speed, maxBrakeZoneSpeed * maxBrakeZoneSpeed);
            }
            if (isDangerZone)
            {
                speed = Mathf.Min(speed, maxInDangerSpeed * maxInDangerSpeed);
            }
            if (isStopZone)
            {
                speed = 0;
            }
            // A ±20% band around the target keeps the car from switching every step. With maxSpeed
            // 15 the target is 225, so the car accelerates below 180 (about 13.4 speed) and brakes
            // above 270 (about 16.4).
            if (currentSpeed < speed * 0.8f)
            {
                Accelerate(rcc.engineTorque);
                // Passing extreme releases the brakes at once instead of easing them off.
                Brake(0, true);
            }
            else if (currentSpeed > speed * 1.2f)
            {
                Accelerate(0);
                // Brakes ease in, except in a stop zone, where the full rcc.brake applies
                // immediately. With a target of 0, a car already at rest falls through to the else
                // branch.
                Brake(rcc.brake, isStopZone);
            }
            else
            {
                Accelerate(0);
                Brake(0, true);
            }
        }

        void Update()
        {
            if (IsDead)
            {
                return;
            }
            ApplyVisual();
        }


        /// <summary>
        /// Each front wheel snaps to the target angle when within 5°, and otherwise moves
        /// fixedDeltaTime×3 of the gap per step, which is 6% at 0.02 s.
        /// </summary>
        private void Steer(float angle)
        {
            rcc.FrontLeftWheelCollider.steerAngle = Mathf.Abs(rcc.FrontLeftWheelCollider.steerAngle - angle) < 5 ? angle : Mathf.Lerp(rcc.FrontLeftWheelCollider.steerAngle, angle, Time.fixedDeltaTime * 3);
            rcc.FrontRightWheelCollider.steerAngle = Mathf.Abs(rcc.FrontRightWheelCollider.steerAngle - angle) < 5 ? angle : Mathf.Lerp(rcc.FrontRightWheelCollider.steerAngle, angle, Time.fixedDeltaTime * 3);
        }

        /// <summary>
        /// Torque goes only to the driven wheels. Any layout other than FWD or RWD gives all four
        /// wheels half the torque each, and each step moves fixedDeltaTime×2 of the way to the
        /// target.
        /// </summary>
        private void Accelerate(float motor)
        {
            if (rcc._wheelTypeChoise == RCCCarControllerV2.WheelType.FWD)
            {
                rcc.FrontLeftWheelCollider.motorTorque = Mathf.Lerp(rcc.FrontLeftWheelCollider.motorTorque, motor, Time.fixedDeltaTime * 2);
                rcc.FrontRightWheelCollider.motorTorque = Mathf.Lerp(rcc.FrontRightWheelCollider.motorTorque, motor, Time.fixedDeltaTime * 2);
            }
            else if (rcc._wheelTypeChoise == RCCCarControllerV2.WheelType.RWD)
            {
                rcc.RearLeftWheelCollider.motorTorque = Mathf.Lerp(rcc.RearLeftWheelCollider.motorTorque, motor, Time.fixedDeltaTime * 2);
                rcc.RearRightWheelCollider.motorTorque = Mathf.Lerp(rcc.RearRightWheelCollider.motorTorque, motor, Time.fixedDeltaTime * 2);
            }
            else
            {
                rcc.RearLeftWheelCollider.motorTorque = Mathf.Lerp(rcc.RearLeftWheelCollider.motorTorque, motor * .5f, Time.fixedDeltaTime * 2);
                rcc.RearRightWheelCollider.motorTorque = Mathf.Lerp(rcc.RearRightWheelCollider.motorTorque, motor * .5f, Time.fixedDeltaTime * 2);
                rcc.FrontLeftWheelCollider.motorTorque = Mathf.Lerp(rcc.FrontLeftWheelCollider.motorTorque, motor * .5f, Time.fixedDeltaTime * 2);
                rcc.FrontRightWheelCollider.motorTorque = Mathf.Lerp(rcc.FrontRightWheelCollider.motorTorque, motor * .5f, Time.fixedDeltaTime * 2);
            }
        }

        /// <summary>
        /// With extreme the torque is set at once; otherwise each wheel eases toward it by
        /// fixedDeltaTime×5 per step.
        /// </summary>
        private void Brake(float brake, bool extreme)
        {
            rcc.FrontLeftWheelCollider.brakeTorque = extreme ? brake : Mathf.Lerp(rcc.FrontLeftWheelCollider.brakeTorque, brake, Time.fixedDeltaTime * 5);
            rcc.FrontRightWheelCollider.brakeTorque = extreme ? brake : Mathf.Lerp(rcc.FrontRightWheelCollider.brakeTorque, brake, Time.fixedDeltaTime * 5);
            rcc.RearLeftWheelCollider.brakeTorque = extreme ? brake : Mathf.Lerp(rcc.RearLeftWheelCollider.brakeTorque, brake, Time.fixedDeltaTime * 5);
            rcc.RearRightWheelCollider.brakeTorque = extreme ? brake : Mathf.Lerp(rcc.RearRightWheelCollider.brakeTorque, brake, Time.fixedDeltaTime * 5);
        }

        /// <summary>
        /// Copies each wheel collider's simulated pose onto its visible wheel transform, and runs
        /// from Update while the car is alive.
        /// </summary>
        private void ApplyVisual()
        {
            Vector3 position;
            Quaternion rotation;

            rcc.FrontLeftWheelCollider.GetWorldPose(out position, out rotation);
            rcc.FrontLeftWheelTransform.position = position;
            rcc.FrontLeftWheelTransform.rotation = rotation;

            rcc.FrontRightWheelCollider.GetWorldPose(out position, out rotation);
            rcc.FrontRightWheelTransform.position = position;
            rcc.FrontRightWheelTransform.rotation = rotation;

            rcc.RearLeftWheelCollider.GetWorldPose(out position, out rotation);
            rcc.RearLeftWheelTransform.position = position;
            rcc.RearLeftWheelTransform.rotation = rotation;

            rcc.RearRightWheelCollider.GetWorldPose(out position, out rotation);
            rcc.RearRightWheelTransform.position = position;
            rcc.RearRightWheelTransform.rotation = rotation;
        }

        private void Raycast()
        {
            var ray = new Ray(transform.position, transform.forward);
            // Sweeps a 1.5×2×1.5 box forward up to dangerDistance, skipping the Ground and Ignore
            // Raycast layers.
            var hits = Physics.BoxCastAll(transform.position, new Vector3(0.75f, 1, 0.75f), transform.forward, transform.rotation, dangerDistance, ~LayerMask.GetMask("Ground", "Ignore Raycast"));

            // Both flags are rebuilt from scratch on each cast, so a cleared path releases them on
            // the next one.
            isDangerZone = false;
            isStopZone = false;
            foreach (var hit in hits)
            {
                float dist = Vector3.SqrMagnitude(hit.point - transform.position);
                if (dist < dangerDistance * dangerDistance)
                {
                    isDangerZone = true;
                }
                // A hit within stopDistance sets both flags, since it is also inside
                // dangerDistance.
                if (dist < stopDistance * stopDistance)
                {
                    isStopZone = true;
                }
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (isAiControling)
            {
                var waypoint = other.GetComponent<Waypoint>();
                // Only the waypoint currently driven to advances the route, so passing through
                // others changes nothing. A waypoint without neighbours yields null.
                if (waypoint != null && currentWaypoint == waypoint)
                {
                    currentWaypoint = waypoint.GetRandomNeighbor();
                }
                if (other.CompareTag("BrakeZone"))
                {
                    brakeZoneCount++;
                }
            }

            var velocity = rigid.velocity;
            // Below a speed of 2 no hit is dealt, whoever or whatever drives the car.
            if (velocity.magnitude < 2)
            {
                return;
            }

            // The IHitable is looked up on the attached rigidbody's object when one exists, so a
            // touch on a child collider reaches the body's component.
            IHitable hitable = other.attachedRigidbody != null
                ? other.attachedRigidbody.GetComponent<IHitable>()
                : other.GetComponent<IHitable>();

            if (hitable != null)
            {

                // Each IHitable is cast to MonoBehaviour to read its tag. Vehicles take 0 damage
                // but still receive Hit, and only objects tagged Human get this car's velocity as
                // a push.
                hitable.Hit((hitable as MonoBehaviour).CompareTag("Vehicle") ? 0 : damageOnCollision, (hitable as MonoBehaviour).CompareTag("Human") ? rigid.velocity : Vector3.zero, isPlayerControlling);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (isAiControling && other.CompareTag("BrakeZone"))
            {
                // Clamped at zero, so an exit without a counted entry, such as one whose entry
                // came before AI was enabled, cannot push the count negative.
                if (--brakeZoneCount < 0)
                {
                    brakeZoneCount = 0;
                }
            }
        }

        /// <summary>
        /// Uses the controller's centre-of-mass transform instead of Bot's renderer average.
        /// </summary>
        public override Vector3 GetCenter()
        {
            return rcc.COM.position;
        }


        /// <summary>
        /// Hands the car to or from the player, always ending AI control and its engine sound, and
        /// matching the engine to the new state.
        /// </summary>
        public void Activate(bool activate)
        {
            EnableAi(false, currentWaypoint);
            rcc.enabled = activate;
            isPlayerControlling = activate;

            // KillOrStartEngine is called only when the engine's running state differs from
            // activate.
            if (rcc.engineRunning != activate)
            {
                rcc.KillOrStartEngine();
            }
        }

        public void EnableAi(bool enable, Waypoint nextWp)
        {
            isAiControling = enable;
            currentWaypoint = nextWp;

            // The previous engine sound source is always dropped first, so at most one is held.
            if (engineSoundSource != null)
            {
                Destroy(engineSoundSource);
            }

            if (enable)
            {
                engineSoundSource = AudioManager.PlaySound("EngineSound", gameObject, 100000000, 1, 5, 20);
            }
        }

        public void Hit(int damage, Vector3 velocity, bool isPlayerDamager)
        {
            // The push and the sound apply even to a dead car; only the damage is skipped.
            rigid.velocity += velocity;
            AudioManager.PlaySound("KickCar", transform.position);
            if (IsDead)
            {
                return;
            }

            health -= damage;
            // Checked again after subtracting, so only the hit that crosses zero starts
            // destruction and reports a player kill. With health 15 and two hits of 10, that
            // happens once.
            if (IsDead)
            {
                // аааа...
                StartCoroutine(DestroyCoroutine());
                if (isPlayerDamager)
                {
                    GameManager.Instance.OnCarKill();
                }
            }
        }

        IEnumerator DestroyCoroutine()
        {
            // AI and its sound stop before the event fires, so listeners see a car that no longer
            // drives.
            EnableAi(false, null);
            InvokeDestroyedEvent();

            // запуск сгорания и взрыв
            var explodeDelay = UnityEngine.Random.Range(explodeAfterBurnDelayMin, explodeAfterBurnDelayMax);
            var fire = Instantiate(firePrefab, transform.position, Quaternion.identity, transform);
            Destroy(fire, removeAfterDestroyDelay + explodeDelay);
            // Given the same total delay as the fire object's lifetime.
            AudioManager.PlaySound("Fire", gameObject, removeAfterDestroyDelay + explodeDelay, 1, 5, 50);

            // With default settings the wait is 2 to 5 s, and the fire then lasts
            // removeAfterDestroyDelay more, the same time the wreck is kept.
            yield return new WaitForSeconds(explodeDelay);

            // Hides the parent objects of the front-right wheel collider and of its visible wheel.
            rcc.FrontRightWheelCollider.transform.parent.gameObject.SetActive(false);
            rcc.FrontRightWheelTransform.parent.gameObject.SetActive(false);
            // Only the first MeshRenderer found among the children gets the destroyed material.
            GetComponentInChildren<MeshRenderer>().sharedMaterial = destroyedMaterial;

            Destroy(gameObject, removeAfterDestroyDelay);

            Explosion.Explode(explodePrefab, transform.position, damageRadiusOnDestroy, damageOnDestroy, impulseOnDestroy);
        }

        /// <summary>
        /// The destroyed event fires here only for a car that did not burn out; one that did has
        /// raised it already.
        /// </summary>
        private void OnDestroy()
        {
            // A car removed while still alive, for example when its scene unloads, still notifies
            // listeners here.
            if (!IsDead)
            {
                InvokeDestroyedEvent();
            }
        }
    }
}
