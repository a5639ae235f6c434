// Plain stand-in for the Unity engine's physics and navigation: bodies move by their velocity, queries test axis-aligned collider boxes, agents walk straight.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Rigidbody : Component, ISimulated
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float drag;
        public float angularDrag = 0.05f;
        public float mass = 1;

        Vector3 Change(Vector3 f, ForceMode mode) =>
            mode == ForceMode.Force ? f / mass * Time.fixedDeltaTime :
            mode == ForceMode.Acceleration ? f * Time.fixedDeltaTime :
            mode == ForceMode.Impulse ? f / mass : f;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) velocity += Change(force, mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) angularVelocity += Change(torque, mode);
        }

        /// <summary>Pushes the body away from the point, weaker with distance, nothing beyond the radius.</summary>
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier, ForceMode mode = ForceMode.Force)
        {
            float distance = Vector3.Distance(transform.position, position);
            if (distance > radius) return;
            Vector3 direction = (transform.position - (position + Vector3.down * upwardsModifier)).normalized;
            AddForce(direction * force * (1 - distance / radius), mode);
        }

        public bool IsSleeping() => velocity.sqrMagnitude < 0.005f && angularVelocity.sqrMagnitude < 0.005f;

        public Vector3 ClosestPointOnBounds(Vector3 point)
        {
            Collider c = GetComponentsInChildren<Collider>().FirstOrDefault(x => x.attachedRigidbody == this);
            return c == null ? transform.position : c.ClosestPoint(point);
        }

        void ISimulated.Simulate(float dt)
        {
            // This step adds no gravity even when useGravity is set, and angularVelocity never
            // turns the transform, unlike Unity's simulation.
            if (isKinematic) return;
            transform.position += velocity * dt;
            velocity *= Mathf.Max(0, 1 - drag * dt);
            angularVelocity *= Mathf.Max(0, 1 - angularDrag * dt);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal Vector3 Center => transform.position;
        /// <summary>
        /// Rotation and scale are ignored, unlike Unity: each collider is an axis-aligned box, one
        /// unit wide unless it is a BoxCollider, centred on its transform.
        /// </summary>
        internal virtual Vector3 Extents => Vector3.one * 0.5f;
        internal Vector3 Min => Center - Extents;
        internal Vector3 Max => Center + Extents;

        internal Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 lo = Min, hi = Max;
            return new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 Extents => size / 2;
    }

    public struct Ray
    {
        public Vector3 origin { get; }
        public Vector3 direction { get; }

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider.transform;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
    }

    /// <summary>A contact the host delivers with SendMessage("OnCollisionEnter", collision).</summary>
    public class Collision
    {
        public Collision(Collider other, Vector3 relativeVelocity, Vector3 point)
        {
            collider = other;
            rigidbody = other.attachedRigidbody;
            gameObject = rigidbody != null ? rigidbody.gameObject : other.gameObject;
            this.relativeVelocity = relativeVelocity;
            contacts = new[] { new ContactPoint { point = point } };
        }

        public Collider collider { get; }
        public Rigidbody rigidbody { get; }
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        /// <summary>
        /// Only "Ignore Raycast" maps to a layer (2) here; every other name gives -1, unlike Unity,
        /// which also finds built-in layers such as "Default" (0) and named user layers.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == "Ignore Raycast" ? 2 : -1;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;

        static IEnumerable<Collider> Colliders(int mask, QueryTriggerInteraction triggers) =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0
                && !(c.isTrigger && triggers == QueryTriggerInteraction.Ignore));

        static IEnumerable<RaycastHit> Hits(Ray ray, float maxDistance, int mask)
        {
            foreach (Collider c in Colliders(mask, QueryTriggerInteraction.UseGlobal))
            {
                // A ray that starts inside a collider does not hit it.
                if (c.ClosestPoint(ray.origin) == ray.origin) continue;
                Vector3 min = c.Min, max = c.Max;
                float near = 0, far = maxDistance;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = ray.origin[axis], d = ray.direction[axis], lo = min[axis], hi = max[axis];
                    if (Mathf.Abs(d) < 1e-8f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                    miss = near > far;
                }
                if (!miss) yield return new RaycastHit { point = ray.GetPoint(near), distance = near, collider = c };
            }
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Hits(new Ray(origin, direction), maxDistance, layerMask).Any();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = Hits(ray, maxDistance, layerMask).OrderBy(h => h.distance).FirstOrDefault();
            return hitInfo.collider != null;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Hits(ray, maxDistance, layerMask).ToArray();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction triggers = QueryTriggerInteraction.UseGlobal) =>
            Colliders(layerMask, triggers).Where(c => Vector3.Distance(c.ClosestPoint(position), position) <= radius).ToArray();

        /// <summary>
        /// Empty body, unlike Unity, where the two colliders stop colliding with each other.
        /// </summary>
        public static void IgnoreCollision(Collider a, Collider b) { }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Walks its object straight toward the destination at its speed while enabled and not stopped.</summary>
    public class NavMeshAgent : Behaviour, ISimulated
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool updateRotation = true;
        public bool isStopped { get; set; }
        public bool pathPending => false;
        public bool isOnNavMesh => enabled;
        public Vector3 destination { get; private set; }
        bool hasPath;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            // Always succeeds here, unlike Unity, which returns false when no path can be
            // requested.
            return hasPath = true;
        }

        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0;

        void ISimulated.Simulate(float dt)
        {
            if (!enabled || isStopped || !hasPath) return;
            Vector3 position = transform.position;
            Vector3 flat = destination - position;
            flat.y = 0;
            // Moves straight at full speed until it reaches the destination, with stoppingDistance
            // unused, unlike Unity, which follows a navmesh path and stops within that distance.
            transform.position = Vector3.MoveTowards(position, destination, speed * dt);
            if (updateRotation && flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
