// Stand-in for Unity's engine: plain physics (rigidbodies, colliders, character controller, overlap events, layer collision matrix, raycasts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public class Collision
    {
        internal Collision(Collider other, Vector3 relative) { collider = other; relativeVelocity = relative; }
        public Collider collider { get; }
        public Vector3 relativeVelocity { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        Vector3 accel, spin;
        Vector3? moveTo;
        Quaternion? turnTo;

        // Mass and inertia are 1, as for a body Unity has not been told otherwise.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) accel += force;
            else velocity += force;
        }
        public void AddRelativeForce(float x, float y, float z, ForceMode mode) => AddForce(transform.rotation * new Vector3(x, y, z), mode);
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode)
        {
            if (isKinematic) return;
            var t = transform.rotation * new Vector3(x, y, z);
            spin += mode == ForceMode.Force || mode == ForceMode.Acceleration ? t * Time.fixedDeltaTime : t;
        }
        public void MovePosition(Vector3 position) => moveTo = position;
        public void MoveRotation(Quaternion rot) => turnTo = rot;

        internal void Integrate(float dt)
        {
            if (moveTo.HasValue) { transform.position = moveTo.Value; moveTo = null; }
            if (turnTo.HasValue) { transform.rotation = turnTo.Value; turnTo = null; }
            if (isKinematic) { accel = spin = Vector3.zero; return; }
            if (spin.sqrMagnitude > 1e-10f) transform.rotation = Quaternion.AngleAxis(spin.magnitude * Mathf.Rad2Deg * dt, spin) * transform.rotation;
            spin *= Mathf.Clamp01(1f - 0.05f * dt);
            // Gravity always acts on a non-kinematic body, as there is no useGravity switch like
            // Unity's.
            velocity += (accel + Physics.gravity) * dt;
            accel = Vector3.zero;
            transform.position += velocity * dt;
        }
    }

    internal struct Shape
    {
        public bool box;
        public Vector3 a, b, half;
        public float r;
        public Quaternion rot;
    }

    // Without a mesh, a MeshCollider (and the base) is a unit box scaled by the transform.
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal virtual Shape GetShape() => Box(Vector3.zero, Vector3.one);
        internal Shape Box(Vector3 center, Vector3 size)
        {
            var s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            return new Shape { box = true, a = transform.TransformPoint(center), half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)), rot = transform.rotation };
        }
        internal Shape Capsule(Vector3 center, float radius, float height)
        {
            var axis = Vector3.up;
            var ls = transform.lossyScale;
            float scale = Math.Max(Math.Abs(ls.x), Math.Max(Math.Abs(ls.y), Math.Abs(ls.z))), h = Math.Max(0f, height / 2f - radius);
            return new Shape { a = transform.TransformPoint(center - axis * h), b = transform.TransformPoint(center + axis * h), r = radius * scale };
        }
    }
    public class MeshCollider : Collider { }
    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Shape GetShape() => Box(center, size);
    }
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Shape GetShape() => Capsule(center, radius, 0f);
    }

    // Moves freely; stands on the highest solid collider below it.
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        public bool isGrounded { get; private set; }
        internal override Shape GetShape() => Capsule(center, radius, height);

        /// <summary>
        /// Walls and ceilings never block the move, and only Below or None is returned, unlike
        /// Unity's controller, which slides along colliders, keeps slope and step limits and can
        /// report Sides and Above.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            var t = transform;
            t.position += motion;
            var s = GetShape();
            float bottom = s.a.y - s.r;
            isGrounded = false;
            if (motion.y <= 0f && Physics.Cast(new Ray(s.b - motion, Vector3.down), s.b.y - bottom - motion.y + 0.1f, Physics.DefaultRaycastLayers,
                c => !c.isTrigger && !(c is CharacterController) && !c.transform.IsUnder(t), out var hit) && bottom <= hit.point.y + 0.01f)
            {
                t.position += new Vector3(0f, hit.point.y - bottom, 0f);
                isGrounded = true;
            }
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    public static class Physics
    {
        internal const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>(); // the project's layer collision matrix

        public static void IgnoreLayerCollision(int layer1, int layer2) { ignoredLayers.Add((layer1, layer2)); ignoredLayers.Add((layer2, layer1)); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(ray, maxDistance, layerMask, null, out hitInfo);

        static List<Collider> Live()
        {
            var list = new List<Collider>();
            foreach (var g in EngineLoop.objects)
                if (g.activeInHierarchy)
                    foreach (var c in g.comps) if (c is Collider col && col.enabled) list.Add(col);
            return list;
        }

        internal static bool Cast(Ray ray, float max, int mask, Func<Collider, bool> filter, out RaycastHit hit)
        {
            hit = default;
            hit.distance = max;
            foreach (var c in Live())
            {
                if ((mask & (1 << c.gameObject.layer)) == 0 || filter != null && !filter(c)) continue;
                if (Hit(c.GetShape(), ray.origin, ray.direction, out float d, out var n) && d <= hit.distance)
                    hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = n };
            }
            return hit.collider != null;
        }

        // Rigidbodies move, then overlapping pairs (of layers the matrix lets meet) get OnTrigger/OnCollision Enter, Stay and Exit (triggers need a body or a controller).
        internal static void Simulate(float dt)
        {
            foreach (var g in EngineLoop.objects.ToArray())
                if (g.activeInHierarchy) foreach (var c in g.comps.ToArray()) (c as Rigidbody)?.Integrate(dt);
            var cols = Live();
            var shapes = cols.ConvertAll(c => c.GetShape());
            var bodies = cols.ConvertAll(c => c.attachedRigidbody);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra != null && ra == rb || ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
                    bool trig = a.isTrigger || b.isTrigger;
                    if (trig ? ra == null && rb == null && !(a is CharacterController) && !(b is CharacterController)
                             : (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    if (!Overlap(shapes[i], shapes[j])) continue;
                    // Overlapping bodies only get messages and nothing pushes them apart, unlike
                    // Unity, which resolves the contact and changes their velocities.
                    now.Add((a, b));
                    Notify(a, b, trig, touching.Contains((a, b)) ? "Stay" : "Enter");
                }
            foreach (var p in touching)
                if (!now.Contains(p) && p.Item1 && p.Item2 && p.Item1.gameObject.activeInHierarchy && p.Item2.gameObject.activeInHierarchy && p.Item1.enabled && p.Item2.enabled)
                    Notify(p.Item1, p.Item2, p.Item1.isTrigger || p.Item2.isTrigger, "Exit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Notify(Collider a, Collider b, bool trigger, string phase)
        {
            Vector3 va = a.attachedRigidbody?.velocity ?? Vector3.zero, vb = b.attachedRigidbody?.velocity ?? Vector3.zero;
            Send(a, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger ? (object)b : new Collision(b, va - vb));
            Send(b, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger ? (object)a : new Collision(a, vb - va));
        }

        static void Send(Collider c, string message, object arg)
        {
            EngineLoop.Deliver(c.gameObject, message, arg);
            var body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject) EngineLoop.Deliver(body.gameObject, message, arg);
        }

        static bool Overlap(Shape s, Shape t)
        {
            if (!s.box && !t.box) return SegSeg(s.a, s.b, t.a, t.b) <= (s.r + t.r) * (s.r + t.r);
            if (s.box && t.box)
            {
                // Each box is widened to the world-axis-aligned bounds of its rotated extent, so
                // rotated boxes can report overlap where Unity's exact box test would not.
                Vector3 es = Extent(s), et = Extent(t), d = s.a - t.a;
                return Math.Abs(d.x) <= es.x + et.x && Math.Abs(d.y) <= es.y + et.y && Math.Abs(d.z) <= es.z + et.z;
            }
            var cap = s.box ? t : s;
            var bx = s.box ? s : t;
            // A capsule or sphere meets a box only if one of at most 17 sample points along its
            // axis lies within its radius of the box, an approximation of Unity's exact test.
            int n = Math.Min(16, 1 + (int)((cap.b - cap.a).magnitude / Math.Max(cap.r, 0.05f)));
            for (int i = 0; i <= n; i++)
            {
                var p = Vector3.Lerp(cap.a, cap.b, (float)i / n);
                if ((p - Closest(bx, p)).sqrMagnitude <= cap.r * cap.r) return true;
            }
            return false;
        }

        static Vector3 Extent(Shape s)
        {
            Vector3 x = s.rot * new Vector3(s.half.x, 0, 0), y = s.rot * new Vector3(0, s.half.y, 0), z = s.rot * new Vector3(0, 0, s.half.z);
            return new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
        }

        static Vector3 Closest(Shape b, Vector3 p)
        {
            var l = Quaternion.Inverse(b.rot) * (p - b.a);
            l = new Vector3(Mathf.Clamp(l.x, -b.half.x, b.half.x), Mathf.Clamp(l.y, -b.half.y, b.half.y), Mathf.Clamp(l.z, -b.half.z, b.half.z));
            return b.a + b.rot * l;
        }

        static float SegSeg(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r), s = 0f, t = 0f;
            if (a > 1e-8f || e > 1e-8f)
            {
                if (a <= 1e-8f) t = Mathf.Clamp01(f / e);
                else
                {
                    float c = Vector3.Dot(d1, r);
                    if (e <= 1e-8f) s = Mathf.Clamp01(-c / a);
                    else
                    {
                        float b = Vector3.Dot(d1, d2), den = a * e - b * b;
                        s = den > 1e-8f ? Mathf.Clamp01((b * f - c * e) / den) : 0f;
                        t = (b * s + f) / e;
                        if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                        else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
                    }
                }
            }
            return (p1 + d1 * s - (p2 + d2 * t)).sqrMagnitude;
        }

        // Ray against a shape from outside it (as Unity, a ray starting inside a collider does not hit it).
        static bool Hit(Shape s, Vector3 o, Vector3 d, out float dist, out Vector3 normal)
        {
            dist = float.MaxValue;
            normal = Vector3.zero;
            if (s.box)
            {
                var inv = Quaternion.Inverse(s.rot);
                Vector3 lo = inv * (o - s.a), ld = inv * d;
                float[] po = { lo.x, lo.y, lo.z }, pd = { ld.x, ld.y, ld.z }, h = { s.half.x, s.half.y, s.half.z };
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                int axis = -1;
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(pd[i]) < 1e-8f) { if (Math.Abs(po[i]) > h[i]) return false; continue; }
                    float t1 = (-h[i] - po[i]) / pd[i], t2 = (h[i] - po[i]) / pd[i];
                    if (t1 > t2) { var x = t1; t1 = t2; t2 = x; }
                    if (t1 > tmin) { tmin = t1; axis = i; }
                    tmax = Math.Min(tmax, t2);
                }
                if (tmin > tmax || tmin < 0f || axis < 0) return false;
                var nl = new Vector3(axis == 0 ? -Math.Sign(pd[0]) : 0, axis == 1 ? -Math.Sign(pd[1]) : 0, axis == 2 ? -Math.Sign(pd[2]) : 0);
                dist = tmin;
                normal = s.rot * nl;
                return true;
            }
            // A capsule is traced as up to 33 spheres along its axis, so its sides are scalloped
            // and a ray grazing them can miss where Unity's exact capsule is hit.
            int n = s.a == s.b ? 0 : Math.Min(32, 1 + (int)((s.b - s.a).magnitude / Math.Max(s.r * 0.5f, 0.01f)));
            for (int i = 0; i <= n; i++)
            {
                var c = n == 0 ? s.a : Vector3.Lerp(s.a, s.b, (float)i / n);
                Vector3 m = o - c;
                float b = Vector3.Dot(m, d), q = Vector3.Dot(m, m) - s.r * s.r, disc = b * b - q;
                if (q <= 0f) return false;
                if (b > 0f || disc < 0f) continue;
                float t = -b - (float)Math.Sqrt(disc);
                if (t < dist) { dist = t; normal = (o + d * t - c).normalized; }
            }
            return dist < float.MaxValue;
        }

        internal static void Reset() => touching.Clear();
    }
}
