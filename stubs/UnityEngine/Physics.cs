// Stand-in for the game engine's physics (UnityEngine): colliders as boxes aligned to the world axes,
// rigid bodies moved by their velocity each fixed step, ray and overlap queries, and the trigger and
// collision messages. No rotation, friction or bounce is simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public class Collider : Component
    {
        [SerializeField] bool isEnabled = true;
        public bool enabled { get => isEnabled; set => isEnabled = value; }
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        internal bool live => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    var corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1));
                    var p = transform.TransformPoint(corner);
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
                // This stub always lays the capsule along the local Y axis and ignores rotation;
                // Unity's CapsuleCollider has a direction setting that picks the axis.
                return new Bounds(transform.TransformPoint(center), 2 * new Vector3(r, Math.Max(height / 2, radius) * Math.Abs(s.y), r));
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2);
            }
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        [NonSerialized] internal Vector3 pendingForce, pendingChange;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: pendingForce += force / mass; break;
                case ForceMode.Acceleration: pendingForce += force; break;
                case ForceMode.Impulse: pendingChange += force / mass; break;
                default: pendingChange += force; break;
            }
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * force, mode);
        /// <summary>
        /// The position is ignored here, so no torque results; Unity also spins the body when the
        /// force acts off its centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);
        /// <summary>Pushes away from the explosion, fading to nothing at its radius.</summary>
        public void AddExplosionForce(float force, Vector3 explosionPosition, float radius, float upwardsModifier, ForceMode mode)
        {
            // upwardsModifier is ignored in this stub; Unity uses it to shift the explosion point
            // down and give the push an upward lift.
            Vector3 d = transform.position - explosionPosition;
            float distance = d.magnitude;
            if (distance > radius) return;
            AddForce(d.normalized * force * (radius > 0 ? 1 - distance / radius : 1), mode);
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider ? collider.transform : null;
        public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2), AllLayers = -1;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> contactPairs = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders(int layerMask) =>
            Engine.Objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.live).ToList();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        /// <summary>The nearest collider the ray meets within maxDistance (with a contact tolerance of 1 mm);
        /// one that holds the origin is not met.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var ray = new Ray(origin, direction);
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (var c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                if (!b.Contains(origin) && b.IntersectRay(ray, out float d, out Vector3 n) && d <= maxDistance + 1e-3f && d < hitInfo.distance)
                    hitInfo = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = c };
            }
            return hitInfo.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) =>
            Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);

        static float SqrDistance(Bounds b, Vector3 p)
        {
            Vector3 q = Vector3.Max(b.min, Vector3.Min(p, b.max));
            return (q - p).sqrMagnitude;
        }

        /// <summary>
        /// Tests against the collider's axis-aligned box, not its real shape as Unity does, so a
        /// sphere reaching a box corner can report a sphere collider it does not touch.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
            Colliders(layerMask).Where(c => SqrDistance(c.bounds, position) <= radius * radius).ToArray();

        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask = DefaultRaycastLayers)
        {
            var colliders = Colliders(layerMask);
            // Only nine points along the segment are tested, unlike Unity's continuous capsule
            // check, so a collider thin enough to fit between two samples is missed.
            for (int i = 0; i <= 8; i++)
            {
                Vector3 p = Vector3.Lerp(start, end, i / 8f);
                if (colliders.Any(c => SqrDistance(c.bounds, p) <= radius * radius)) return true;
            }
            return false;
        }

        internal static void Simulate(float dt)
        {
            var all = Colliders(AllLayers);
            var solids = all.Where(c => !c.isTrigger).ToList();
            var bodies = Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody>()).Where(r => r != null).ToList();
            foreach (var body in bodies.Where(b => !b.isKinematic))
            {
                Vector3 v = body.velocity + body.pendingForce * dt + body.pendingChange;
                if (body.useGravity) v += gravity * dt;
                body.velocity = v * Math.Max(0, 1 - body.drag * dt);
                body.pendingForce = body.pendingChange = Vector3.zero;
                body.transform.position += body.velocity * dt;
                foreach (var own in solids.Where(c => c.attachedRigidbody == body))
                    foreach (var other in solids.Where(c => c.attachedRigidbody != body))
                        PushOut(body, own, other);
            }
            // No exit message is passed for collisions, and no stay messages are ever sent; Unity
            // also sends OnCollisionExit, OnCollisionStay and OnTriggerStay.
            contactPairs = Pairs(solids, (a, b) => (a.attachedRigidbody is Rigidbody ra && !ra.isKinematic || b.attachedRigidbody is Rigidbody rb && !rb.isKinematic)
                && Touching(a.bounds, b.bounds), contactPairs, "OnCollisionEnter", null);
            triggerPairs = Pairs(all, (a, b) => (a.isTrigger || b.isTrigger) && (a.attachedRigidbody != null || b.attachedRigidbody != null)
                && a.bounds.Intersects(b.bounds), triggerPairs, "OnTriggerEnter", "OnTriggerExit");
        }

        static bool Touching(Bounds a, Bounds b)
        {
            a.extents += new Vector3(0.01f, 0.01f, 0.01f);
            return a.Intersects(b);
        }

        /// <summary>Moves the body out of the other collider along the axis of least overlap.</summary>
        static void PushOut(Rigidbody body, Collider own, Collider other)
        {
            Bounds a = own.bounds, b = other.bounds;
            if (!a.Intersects(b)) return;
            int axis = 0;
            float best = float.MaxValue, push = 0;
            for (int i = 0; i < 3; i++)
            {
                float up = b.max[i] - a.min[i], down = a.max[i] - b.min[i];
                float amount = up < down ? up : -down;
                if (Math.Abs(amount) < best) { best = Math.Abs(amount); axis = i; push = amount; }
            }
            Vector3 move = Vector3.zero;
            move[axis] = push;
            body.transform.position += move;
            Vector3 v = body.velocity;
            if (v[axis] * push < 0) { v[axis] = 0; body.velocity = v; }
        }

        static HashSet<(Collider, Collider)> Pairs(List<Collider> colliders, Func<Collider, Collider, bool> test,
            HashSet<(Collider, Collider)> before, string enter, string exit)
        {
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) || !test(a, b)) continue;
                    now.Add((a, b));
                    if (!before.Contains((a, b))) { Notify(a, b, enter); Notify(b, a, enter); }
                }
            if (exit != null)
                foreach (var (a, b) in before.Where(p => !now.Contains(p) && p.Item1.live && p.Item2.live))
                { Notify(a, b, exit); Notify(b, a, exit); }
            return now;
        }

        /// <summary>Sends the message to the collider's object and, when they differ, its body's object; not
        /// to a collider that an earlier message of this step has turned off.</summary>
        static void Notify(Collider self, Collider other, string message)
        {
            if (!self.live) return;
            object arg = message == "OnCollisionEnter" ? new Collision { collider = other } : (object)other;
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var g in targets)
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                    Engine.Send(b, message, arg);
        }
    }
}
