// Stand-in for UnityEngine's physics (box colliders, rigidbodies, raycasts): Unity is the host and is not rebuilt here.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse }

    public enum RigidbodyConstraints { None = 0 }

    public class Collider : Behaviour
    {
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        /// <summary>
        /// A collider that is not a box gives no box in this stub, so it never touches anything or
        /// gets hit by raycasts, unlike Unity's sphere, capsule and mesh colliders.
        /// </summary>
        internal virtual bool Box(out Vector3 min, out Vector3 max)
        {
            min = max = Vector3.zero;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box stays aligned with the world axes, and center is added without rotation or
        /// scale, unlike Unity, which turns and scales both with the transform.
        /// </summary>
        internal override bool Box(out Vector3 min, out Vector3 max)
        {
            var scale = transform.lossyScale;
            var half = new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z)) * 0.5f;
            var middle = transform.position + center;
            min = middle - half;
            max = middle + half;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += Change(transform.rotation * force, mode);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            angularVelocity += Change(transform.rotation * torque, mode);
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force)
        {
            var away = transform.position - explosionPosition;
            float distance = away.magnitude;
            if (distance > explosionRadius)
                return;
            var direction = (away.normalized + Vector3.up * upwardsModifier).normalized;
            velocity += Change(direction * explosionForce * (1 - distance / explosionRadius), mode);
        }

        /// <summary>
        /// No mass is kept, so Force and Impulse act as they would in Unity on a body of mass one.
        /// </summary>
        Vector3 Change(Vector3 force, ForceMode mode)
        {
            return mode == ForceMode.Impulse ? force : force * Time.fixedDeltaTime;
        }

        /// <summary>
        /// Unlike Unity, no gravity or drag is applied, constraints is ignored, and nothing pushes
        /// bodies apart.
        /// </summary>
        internal void Move()
        {
            if (velocity != Vector3.zero)
                transform.position += velocity * Time.fixedDeltaTime;
            var turn = angularVelocity * (Mathf.Rad2Deg * Time.fixedDeltaTime);
            if (turn != Vector3.zero)
                transform.rotation = Quaternion.Euler(turn.x, turn.y, turn.z) * transform.rotation;
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }

    public static class Physics
    {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var pair = layer1 < layer2 ? (layer1, layer2) : (layer2, layer1);
            if (ignore)
                ignored.Add(pair);
            else
                ignored.Remove(pair);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignored.Contains(layer1 < layer2 ? (layer1, layer2) : (layer2, layer1));
        }

        internal static void Clear()
        {
            ignored.Clear();
            touching.Clear();
        }

        struct Body
        {
            public Collider collider;
            public Rigidbody rigidbody;
            public Vector3 min, max;
        }

        static List<Body> Bodies()
        {
            var bodies = new List<Body>();
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                if (collider.enabled && collider.Box(out var min, out var max))
                    bodies.Add(new Body { collider = collider, rigidbody = collider.attachedRigidbody, min = min, max = max });
            }
            return bodies;
        }

        /// <summary>
        /// Overlapping bodies pass through each other, and only enter messages are sent, never the
        /// stay or exit ones Unity sends.
        /// </summary>
        internal static void Step()
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (!body.isKinematic)
                    body.Move();
            }
            var bodies = Bodies().OrderBy(b => b.min.z).ToList();
            var now = new HashSet<(Collider, Collider)>();
            var started = new List<(Collider, Collider)>();
            for (int i = 0; i < bodies.Count; i++)
            {
                var a = bodies[i];
                for (int j = i + 1; j < bodies.Count && bodies[j].min.z <= a.max.z; j++)
                {
                    var b = bodies[j];
                    if (a.max.x < b.min.x || b.max.x < a.min.x || a.max.y < b.min.y || b.max.y < a.min.y)
                        continue;
                    if (GetIgnoreLayerCollision(a.collider.gameObject.layer, b.collider.gameObject.layer))
                        continue;
                    if ((a.rigidbody == null && b.rigidbody == null) || a.rigidbody == b.rigidbody)
                        continue;
                    var pair = (a.collider, b.collider);
                    now.Add(pair);
                    if (!touching.Contains(pair) && !touching.Contains((b.collider, a.collider)))
                        started.Add(pair);
                }
            }
            touching = now;
            foreach (var (a, b) in started)
            {
                bool trigger = a.isTrigger || b.isTrigger;
                Send(a, b, trigger);
                Send(b, a, trigger);
            }
        }

        static void Send(Collider self, Collider other, bool trigger)
        {
            object argument = trigger ? (object)other : new Collision { collider = other };
            self.gameObject.SendMessage(trigger ? "OnTriggerEnter" : "OnCollisionEnter", argument);
        }

        /// <summary>
        /// Every box is tested whatever its layer, while Unity's default mask skips the Ignore
        /// Raycast layer.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            var dir = direction.normalized;
            float best = maxDistance;
            foreach (var body in Bodies())
            {
                if (Enter(origin, dir, body.min, body.max, out float distance) && distance <= best)
                {
                    best = distance;
                    hitInfo = new RaycastHit { collider = body.collider };
                }
            }
            return hitInfo.collider != null;
        }

        static bool Enter(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, out float distance)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                float d = axis == 0 ? dir.x : axis == 1 ? dir.y : dir.z;
                float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (d == 0)
                {
                    if (o < lo || o > hi)
                    {
                        distance = 0;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            distance = near;
            return near > 0 && near <= far;
        }
    }
}
