// Plain stand-in for the Unity engine API (UnityEngine): colliders, rigidbodies and physics queries. There is no
// simulation; Raycast and CheckCapsule answer from the colliders present.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public class Collider : Component
    {
        /// <summary>Every collider made, for the physics queries (destroyed ones are dropped as they are met).</summary>
        internal static readonly List<Collider> Made = new List<Collider>();

        private bool _enabled = true;

        /// <summary>Counts the colliders made, so that the physics queries see a new one at once.</summary>
        internal static int MadeCount;

        public Collider() { Made.Add(this); MadeCount++; }

        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>World-space axis-aligned bounds.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        /// <summary>First hit along the ray within maxDistance.</summary>

        internal virtual bool RaycastShape(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float d;
            if (!bounds.IntersectRay(ray, out d) || d > maxDistance) return false;
            hit.point = ray.GetPoint(d);
            hit.distance = d;
            // The normal is just the reversed ray direction, not the surface normal that Unity
            // reports.
            hit.normal = -ray.direction;
            hit.collider = this;
            return true;
        }

    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds { get { return Physics.WorldBounds(transform, center, size); } }

        /// <summary>Ray against the oriented box, worked out in the box's local space.</summary>
        internal override bool RaycastShape(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Transform t = transform;
            Vector3 localOrigin = t.InverseTransformPoint(ray.origin);
            Vector3 localFar = t.InverseTransformPoint(ray.GetPoint(1f));
            Vector3 localDir = localFar - localOrigin;
            Bounds local = new Bounds(center, size);
            float tHit;
            if (!local.IntersectLine(localOrigin, localDir, out tHit)) return false;
            Vector3 world = ray.GetPoint(tHit);
            float dist = Vector3.Distance(ray.origin, world);
            if (dist > maxDistance) return false;
            hit.point = world;
            hit.distance = dist;
            hit.collider = this;
            Vector3 lp = localOrigin + localDir * tHit - center;
            Vector3 half = size * 0.5f;
            Vector3 n = Vector3.zero;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float gap = Mathf.Abs(Mathf.Abs(lp[i]) - Mathf.Abs(half[i]));
                if (gap < best)
                {
                    best = gap;
                    n = Vector3.zero;
                    n[i] = lp[i] >= 0f ? 1f : -1f;
                }
            }
            hit.normal = t.TransformDirection(n).normalized;
            return true;
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            }
        }

        public override Bounds bounds
        {
            get { float r = WorldRadius; return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f); }
        }

        internal override bool RaycastShape(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 c = transform.TransformPoint(center);
            float r = WorldRadius;
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float cc = oc.sqrMagnitude - r * r;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            float s = Mathf.Sqrt(disc);
            float d = -b - s;
            if (d < 0f) d = -b + s;
            if (d < 0f || d > maxDistance) return false;
            // A ray that starts inside the sphere gets a hit at its own origin with distance 0.
            // Unity's Raycast does not report a collider the ray starts inside.
            if (cc <= 0f) d = 0f;
            hit.point = ray.GetPoint(d);
            hit.distance = d;
            hit.normal = (hit.point - c).normalized;
            hit.collider = this;
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        /// <summary>
        /// Capsules override no shape test, so rays hit these axis-aligned bounds rather than the
        /// rounded capsule that Unity tests. Their normal is the reversed ray, as for the base
        /// Collider.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
                size[direction] = Mathf.Max(height, radius * 2f);
                return Physics.WorldBounds(transform, center, size);
            }
        }
    }

    public sealed class CharacterController : CapsuleCollider
    {

        /// <summary>Moves by the given motion (no collision response).</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            return CollisionFlags.None;
        }

    }


    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;


        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += VelocityChange(force, mode);
        }
        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity += VelocityChange(torque, mode);
        }

        private Vector3 VelocityChange(Vector3 v, ForceMode mode)
        {
            float m = mass > 0f ? mass : 1f;
            // Only Impulse is told apart. Acceleration and VelocityChange are handled like Force:
            // divided by mass and scaled by fixedDeltaTime. Unity ignores mass for both and the
            // time step for VelocityChange. For example, Force (0,10,0) on mass 2 with a 0.02 step
            // adds 0.1 to velocity.y. The change also lands at once rather than at the next
            // physics step.
            return mode == ForceMode.Impulse ? v / m : v * Time.fixedDeltaTime / m;
        }


        public void Sleep()
        {
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
        }

    }


    public class Collision
    {
        public Collider collider { get; set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        internal static Bounds WorldBounds(Transform t, Vector3 center, Vector3 size)
        {
            // The box's three half axes turned into the world; the bounds hold their sum on each axis.
            Vector3 half = Vector3.Scale(size * 0.5f, t.lossyScale);
            Quaternion r = t.rotation;
            Vector3 x = r * new Vector3(half.x, 0f, 0f), y = r * new Vector3(0f, half.y, 0f), z = r * new Vector3(0f, 0f, half.z);
            Vector3 extents = new Vector3(Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x), Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y),
                Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
            return new Bounds(t.TransformPoint(center), extents * 2f);
        }

        // The scene's active colliders, looked up once a frame (a frame casts many rays), with their bounds then,
        // grown by what a collider may move within the frame: a ray that misses those misses the collider.
        private static readonly List<Collider> _frameColliders = new List<Collider>();
        private static readonly Dictionary<Collider, Bounds> _frameBounds = new Dictionary<Collider, Bounds>();
        private static int _collidersFrame = -1, _collidersMade = -1;
        private const float FrameMove = 1f;

        private static List<Collider> Colliders(int layerMask)
        {
            if (_collidersFrame != Time.frameCount || _collidersMade != Collider.MadeCount)
            {
                _collidersMade = Collider.MadeCount;
                Collider.Made.RemoveAll(c => c == null);
                _frameColliders.Clear();
                _frameColliders.AddRange(Collider.Made.FindAll(c => c.gameObject.activeInHierarchy));
                _frameBounds.Clear();
                foreach (Collider c in _frameColliders)
                {
                    Bounds b = c.bounds;
                    b.extents += Vector3.one * FrameMove;
                    _frameBounds[c] = b;
                }
                _collidersFrame = Time.frameCount;
            }
            List<Collider> list = new List<Collider>();
            foreach (Collider c in _frameColliders)
            {
                // Trigger colliders are always left out here, whereas Unity's queries hit triggers
                // by default.
                if (c != null && c.enabled && !c.isTrigger && (layerMask & (1 << c.gameObject.layer)) != 0) list.Add(c);
            }
            return list;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Colliders(layerMask))
            {
                RaycastHit h;
                float near;
                if (!_frameBounds[c].IntersectRay(ray, out near) || near > maxDistance) continue;
                if (c.RaycastShape(ray, maxDistance, out h) && (!found || h.distance < hitInfo.distance))
                {
                    hitInfo = h;
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray) { RaycastHit h; return Raycast(ray, out h, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, float maxDistance) { RaycastHit h; return Raycast(ray, out h, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) { RaycastHit h; return Raycast(ray, out h, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }


        /// <summary>True when a collider's bounds come within radius of the segment start-end.</summary>
        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layermask)
        {
            foreach (Collider c in Colliders(layermask))
            {
                // The test uses axis-aligned bounds, which for spheres, capsules and rotated boxes
                // are larger than the shape. So it can report overlaps that Unity's exact capsule
                // test would not.
                if (SegmentToBoundsDistance(start, end, c.bounds) <= radius) return true;
            }
            return false;
        }
        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius) { return CheckCapsule(start, end, radius, DefaultRaycastLayers); }


        private static float SegmentToBoundsDistance(Vector3 a, Vector3 b, Bounds bounds)
        {
            // Distance from a point to the box is convex along the segment: ternary search for the minimum.
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (PointToBounds(Vector3.Lerp(a, b, m1), bounds) < PointToBounds(Vector3.Lerp(a, b, m2), bounds)) hi = m2;
                else lo = m1;
            }
            return PointToBounds(Vector3.Lerp(a, b, (lo + hi) * 0.5f), bounds);
        }

        private static float PointToBounds(Vector3 p, Bounds b)
        {
            Vector3 lo = b.min, hi = b.max;
            Vector3 q = new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
            return Vector3.Distance(p, q);
        }

    }
}
