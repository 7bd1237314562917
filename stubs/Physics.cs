// Stand-in for the game engine's physics (UnityEngine.Physics, colliders, CharacterController,
// Rigidbody): axis-aligned boxes with rotation ignored, no solver; rays, floors, forces and
// trigger / collision messages from box overlaps.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Bounds here is the box moved and scaled with rotation ignored, while Unity encloses the
        /// rotated box, so a turned collider gets a smaller, unturned box in this stub.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                var s = Vector3.Scale(transform.lossyScale, size);
                return new Bounds(transform.position + Vector3.Scale(transform.lossyScale, center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float height = 2;
        public float radius = 0.5f;
        public bool isGrounded { get; private set; }

        public override Bounds bounds
        {
            get { return new Bounds(transform.position + center, new Vector3(radius * 2, height, radius * 2)); }
        }

        /// <summary>
        /// Moves by motion; downward motion stops on the top of the first solid collider below.
        /// </summary>
        public void Move(Vector3 motion)
        {
            var b = bounds;
            float floor = float.NegativeInfinity;
            foreach (var c in Physics.Colliders())
            {
                if (c == this || c.isTrigger) continue;
                var o = c.bounds;
                if (o.min.x < b.max.x && o.max.x > b.min.x && o.min.z < b.max.z && o.max.z > b.min.z && o.max.y <= b.min.y + 0.01f)
                {
                    floor = Mathf.Max(floor, o.max.y);
                }
            }
            // Horizontal and upward motion pass through every collider in this stub; only the snap
            // onto a floor below stops anything, while Unity's Move collides and slides along
            // walls and ceilings too.
            var position = transform.position + motion;
            var bottom = b.min.y + motion.y;
            isGrounded = bottom <= floor + 0.01f;
            if (motion.y <= 0 && bottom < floor)
            {
                position.y += floor - bottom;
            }
            transform.position = position;
        }
    }

    /// <summary>
    /// The torques and steer angle are only stored; nothing in this stub reads them, while Unity
    /// drives, brakes and steers the wheel from them.
    /// </summary>
    public class WheelCollider : Collider
    {
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        Vector3 force;

        /// <summary>
        /// The force is kept and later used as a plain acceleration, since this stub's Rigidbody
        /// has no mass, while Unity's default force mode divides by Rigidbody.mass.
        /// </summary>
        public void AddForce(Vector3 f) { force += f; }

        internal void Integrate(float dt)
        {
            velocity += (force + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            force = Vector3.zero;
            transform.position += velocity * dt;
        }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>();

        internal static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (var go in Engine.objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components)
                {
                    if (c is Collider col && col.enabled) list.Add(col);
                }
            }
            return list;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            var dir = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var b = c.bounds;
                if (b.Contains(origin)) continue;
                float near = 0, far = float.PositiveInfinity;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z;
                    float d = i == 0 ? dir.x : i == 1 ? dir.y : dir.z;
                    float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z;
                    float hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
                    if (Mathf.Abs(d) < 1e-8f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
                    if (t1 > near) { near = t1; axis = i; }
                    far = Mathf.Min(far, t2);
                    miss = near > far;
                }
                if (miss || axis < 0 || near > best) continue;
                best = near;
                found = true;
                var normal = Vector3.zero;
                float sign = -Mathf.Sign(axis == 0 ? dir.x : axis == 1 ? dir.y : dir.z);
                if (axis == 0) normal.x = sign; else if (axis == 1) normal.y = sign; else normal.z = sign;
                hitInfo = new RaycastHit { point = origin + dir * near, normal = normal, distance = near, collider = c };
            }
            return found;
        }

        /// <summary>
        /// One physics step: bodies move, then overlaps that began or ended send their messages.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (var go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var rb in go.GetComponents<Rigidbody>()) rb.Integrate(dt);
            }
            var colliders = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (a.gameObject == b.gameObject || !Moving(a) && !Moving(b)) continue;
                    if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
                }
            }
            foreach (var p in now.Where(p => !pairs.Contains(p)).ToList()) Notify(p, "Enter");
            foreach (var p in pairs.Where(p => !now.Contains(p)).ToList())
            {
                if (p.Item1.Live && p.Item2.Live) Notify(p, "Exit");
            }
            pairs = now;
        }

        static bool Moving(Collider c)
        {
            return c.GetComponent<Rigidbody>() != null || c.GetComponent<CharacterController>() != null;
        }

        static void Notify((Collider, Collider) p, string phase)
        {
            bool trigger = p.Item1.isTrigger || p.Item2.isTrigger;
            Send(p.Item1, p.Item2, trigger, phase);
            Send(p.Item2, p.Item1, trigger, phase);
        }

        static void Send(Collider self, Collider other, bool trigger, string phase)
        {
            if (!self.gameObject.activeInHierarchy) return;
            object arg = trigger ? (object)other : new Collision { collider = other };
            foreach (var c in self.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour) Engine.Send(c, (trigger ? "OnTrigger" : "OnCollision") + phase, arg);
            }
        }
    }
}
