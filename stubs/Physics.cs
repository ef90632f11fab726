// Stand-in for the Unity engine's physics (UnityEngine): axis-aligned box, sphere and character
// controller colliders, raycasts, sphere checks, a Rigidbody with impulses and gravity, and the
// navigation agent (UnityEngine.AI), which walks straight to its destination.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal abstract void Bounds(out Vector3 min, out Vector3 max);

        // Distance along the ray to where it enters the collider, or null. A ray that starts
        // inside does not hit it.
        internal virtual float? Ray(Vector3 origin, Vector3 direction)
        {
            Bounds(out Vector3 min, out Vector3 max);
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return null;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near >= 0 && near <= far ? near : (float?)null;
        }

        internal virtual float Distance(Vector3 point)
        {
            Bounds(out Vector3 min, out Vector3 max);
            Vector3 closest = new Vector3(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y), Mathf.Clamp(point.z, min.z, max.z));
            return Vector3.Distance(point, closest);
        }

        internal bool Overlaps(Collider other)
        {
            Bounds(out Vector3 min, out Vector3 max);
            other.Bounds(out Vector3 otherMin, out Vector3 otherMax);
            return min.x <= otherMax.x && max.x >= otherMin.x && min.y <= otherMax.y && max.y >= otherMin.y && min.z <= otherMax.z && max.z >= otherMin.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>
        /// Only position and center are used here, while Unity's box also turns and scales with its
        /// transform.
        /// </summary>
        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            min = transform.position + center - size / 2;
            max = transform.position + center + size / 2;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 r = new Vector3(radius, radius, radius);
            min = transform.position + center - r;
            max = transform.position + center + r;
        }

        internal override float? Ray(Vector3 origin, Vector3 direction)
        {
            Vector3 m = origin - (transform.position + center);
            float b = m.x * direction.x + m.y * direction.y + m.z * direction.z;
            float c = m.magnitude * m.magnitude - radius * radius;
            if (c <= 0 || b * b - c < 0) return null;
            float t = -b - (float)Math.Sqrt(b * b - c);
            return t >= 0 ? t : (float?)null;
        }

        internal override float Distance(Vector3 point) => Math.Max(0, Vector3.Distance(point, transform.position + center) - radius);
    }

    public class CharacterController : Collider
    {
        public float height = 2;
        public float radius = 0.5f;
        public Vector3 center;

        /// <summary>
        /// The controller is a box here, where Unity uses a capsule, and the transform's rotation
        /// is ignored as it is for the box.
        /// </summary>
        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 half = new Vector3(radius, height / 2, radius);
            min = transform.position + center - half;
            max = transform.position + center + half;
        }

        // Moves freely and stops on the top of a solid collider below.
        public void Move(Vector3 motion)
        {
            // Walls and ceilings never stop the controller and nothing is returned, while Unity's
            // Move is stopped by solid colliders on every side and returns CollisionFlags.
            if (!enabled) return;
            Vector3 from = transform.position, to = from + motion;
            float bottom = center.y - height / 2;
            float? floor = motion.y < 0 ? Physics.Floor(gameObject, to, from.y + bottom, to.y + bottom) : null;
            if (floor != null) to.y = floor.Value - bottom;
            transform.position = to;
        }
    }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePosition = 14, FreezeRotation = 112 }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        // Mass 1: an impulse adds to the velocity.
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;

        void FixedUpdate()
        {
            if ((constraints & RigidbodyConstraints.FreezePosition) == RigidbodyConstraints.FreezePosition) return;
            if (useGravity) velocity += Vector3.up * Physics.gravity * Time.deltaTime;
            Vector3 from = transform.position, to = from + velocity * Time.deltaTime;
            Collider own = GetComponent<Collider>();
            float bottom = 0;
            if (own != null)
            {
                own.Bounds(out Vector3 min, out _);
                bottom = min.y - from.y;
            }
            float? floor = velocity.y < 0 ? Physics.Floor(gameObject, to, from.y + bottom, to.y + bottom) : null;
            if (floor != null)
            {
                to.y = floor.Value - bottom;
                velocity = Vector3.zero;
            }
            transform.position = to;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Vector3 point;
    }

    public static class Physics
    {
        internal const float gravity = -9.81f;

        internal static IEnumerable<Collider> Active() =>
            Engine.Live().SelectMany(o => o.components).OfType<Collider>().Where(c => c.enabled);

        // The nearest enabled, active, non-trigger collider along the ray.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            bool hit = false;
            // Triggers are skipped and there is no layer mask, while Unity's Raycast also hits
            // triggers under the default queriesHitTriggers setting.
            foreach (Collider c in Active().Where(c => !c.isTrigger))
            {
                float? t = c.Ray(origin, dir);
                if (t != null && t.Value <= best)
                {
                    best = t.Value;
                    hitInfo = new RaycastHit { transform = c.transform, point = origin + dir * t.Value };
                    hit = true;
                }
            }
            return hit;
        }

        public static bool CheckSphere(Vector3 position, float radius, LayerMask layerMask) =>
            Active().Any(c => (layerMask.value & 1 << c.gameObject.layer) != 0 && c.Distance(position) <= radius);

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Active().Where(c => c.Distance(position) <= radius).ToArray();

        // The highest top of a solid collider under the point, between the two heights.
        internal static float? Floor(GameObject self, Vector3 at, float fromY, float toY)
        {
            float? floor = null;
            foreach (Collider c in Active().Where(c => !c.isTrigger && c.gameObject != self))
            {
                c.Bounds(out Vector3 min, out Vector3 max);
                if (at.x >= min.x && at.x <= max.x && at.z >= min.z && at.z <= max.z && max.y <= fromY + 0.001f && max.y > toY && (floor == null || max.y > floor))
                    floor = max.y;
            }
            return floor;
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        bool hasDestination;
        Vector3 target;

        public Vector3 destination
        {
            get => hasDestination ? target : transform.position;
            set { target = value; hasDestination = true; }
        }

        // Walks straight toward the destination and halts at stoppingDistance.
        void Update()
        {
            // There is no NavMesh here, so the agent goes through walls, ignores height and never
            // turns, while Unity's agent follows a path around obstacles and rotates toward its
            // heading.
            if (!hasDestination) return;
            Vector3 to = target - transform.position;
            float step = Math.Min(speed * Time.deltaTime, to.magnitude - stoppingDistance);
            if (step > 0) transform.position += to.normalized * step;
        }
    }
}
