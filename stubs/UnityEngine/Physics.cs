// Stand-in for Unity's physics: no forces or gravity; a collider is a box of its transform's world
// scale, and the stand-in reports triggers and answers overlap, box-cast and ray queries on those
// boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool on = true;
        public bool isTrigger;

        public bool enabled { get { return on; } set { on = value; } }

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>
        /// Every collider is a box of lossyScale centred on the transform, with rotation, shape and
        /// centre offset ignored; Unity uses each collider's own shape.
        /// </summary>
        internal Vector3 min { get { return transform.position - Extents(); } }
        internal Vector3 max { get { return transform.position + Extents(); } }

        private Vector3 Extents()
        {
            var s = transform.lossyScale;
            return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
        }

        internal bool Overlaps(Collider other)
        {
            return Overlaps(other.min, other.max);
        }

        internal bool Overlaps(Vector3 lo, Vector3 hi)
        {
            return min.x <= hi.x && max.x >= lo.x && min.y <= hi.y && max.y >= lo.y && min.z <= hi.z && max.z >= lo.z;
        }

        /// <summary>Distance along a ray (box grown by halfExtents) to where it enters, or -1.</summary>
        internal float Enter(Vector3 origin, Vector3 direction, Vector3 halfExtents)
        {
            Vector3 lo = min - halfExtents, hi = max + halfExtents;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            float[] l = { lo.x, lo.y, lo.z }, h = { hi.x, hi.y, hi.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < l[i] || o[i] > h[i]) return -1;
                    continue;
                }
                float t1 = (l[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && near >= 0 ? near : -1;
        }

        internal Vector3 Closest(Vector3 p)
        {
            Vector3 lo = min, hi = max;
            return new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
        }
    }

    public class MeshCollider : Collider
    {
    }

    public class WheelCollider : Collider
    {
        public float brakeTorque { get; set; }
        public float motorTorque { get; set; }
        public float steerAngle { get; set; }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            // Unity's pose also follows suspension travel and wheel spin; here it is only the
            // transform turned by steerAngle.
            pos = transform.position;
            quat = transform.rotation * Quaternion.Euler(0, steerAngle, 0);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public Vector3 centerOfMass { get; set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names are fixed here; Unity reads them from the project's settings.
        /// </summary>
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Ground", "Car", "Human" };

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(n => Array.IndexOf(names, n)).Where(i => i >= 0).Aggregate(0, (mask, i) => mask | 1 << i);
        }
    }

    public static class Physics
    {
        private const int AllLayers = ~0;
        // Pairs of trigger-touching colliders as of the last fixed step.
        private static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        private static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Engine.SceneObjects().Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0)
                .SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled && !c.destroyed);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return Colliders(layerMask).Where(c => (c.Closest(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        /// <summary>Sweeps an axis-aligned box; colliders it already overlaps at the start are skipped.</summary>
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance, int layerMask)
        {
            // orientation is ignored here, so the box stays axis-aligned; Unity turns the box by
            // it.
            var dir = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders(layerMask))
            {
                // Unity returns such colliders with distance and point zero instead of skipping
                // them.
                if (c.Overlaps(center - halfExtents, center + halfExtents)) continue;
                float t = c.Enter(center, dir, halfExtents);
                if (t >= 0 && t <= maxDistance) hits.Add(new RaycastHit { point = c.Closest(center + dir * t), collider = c });
            }
            return hits.ToArray();
        }

        /// <summary>The nearest collider that the ray enters within maxDistance; one it starts inside is skipped.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = AllLayers)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            // Ignore Raycast is removed from every mask here; Unity leaves that layer out only
            // through its default mask, not from a mask passed in.
            foreach (var c in Colliders(layerMask & ~LayerMask.GetMask("Ignore Raycast")))
            {
                float t = c.Enter(ray.origin, ray.direction, Vector3.zero);
                if (t > 0 && t <= maxDistance && t < best)
                {
                    best = t;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, collider = c };
                }
            }
            return best < float.PositiveInfinity;
        }

        /// <summary>After each fixed step: OnTriggerEnter for pairs that newly touch, OnTriggerExit for pairs that part.</summary>
        internal static void CheckTriggers()
        {
            var all = Colliders(AllLayers).ToArray();
            var bodies = all.Select(c => c.attachedRigidbody).ToArray();
            var now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if ((a.isTrigger || b.isTrigger) && (ra != null || rb != null) && ra != rb && a.Overlaps(b)) now.Add(Tuple.Create(a, b));
                }
            }
            // No OnTriggerStay is sent here; Unity sends it every fixed step while a pair touches.
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToArray()) Notify(pair, "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed).ToArray()) Notify(pair, "OnTriggerExit");
            touching = now;
        }

        internal static void Clear()
        {
            touching.Clear();
        }

        private static void Notify(Tuple<Collider, Collider> pair, string message)
        {
            Tell(pair.Item1, pair.Item2, message);
            Tell(pair.Item2, pair.Item1, message);
        }

        private static void Tell(Collider self, Collider other, string message)
        {
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
            {
                foreach (var c in go.components.ToArray())
                {
                    // Disabled behaviours get no message here; Unity sends trigger messages to
                    // disabled MonoBehaviours too.
                    if (c.isEnabled && !c.destroyed && go.activeInHierarchy) Engine.Send(c, message, other);
                }
            }
        }
    }
}
