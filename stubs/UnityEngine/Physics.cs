// Stand-in for the Unity engine's physics (only what the game calls): box, sphere, capsule and mesh
// colliders as simple volumes, raycasts, overlap spheres, rigidbodies integrated each fixed step, and
// trigger messages. Not PhysX: shapes are oriented boxes and spheres, and bodies do not collide.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public struct Ray
    {
        public Vector3 origin; Vector3 dir;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector3 direction { get => dir; set => dir = value.normalized; }
        public Vector3 GetPoint(float d) => origin + dir * d;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider { get; internal set; }
        /// <summary>
        /// Unity returns the transform of the hit collider's rigidbody when there is one, while
        /// this stub always returns the collider's own transform.
        /// </summary>
        public Transform transform => collider ? collider.transform : null;
        public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int GetMask(params string[] names) => names.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | (1 << l));
        public static int NameToLayer(string n) => Array.IndexOf(Names, n);
        public static string LayerToName(int l) => l >= 0 && l < Names.Length ? Names[l] : "";
        /// <summary>
        /// Only Unity's built-in layers are known, so NameToLayer gives -1 and GetMask leaves out
        /// any user layer a project defines.
        /// </summary>
        static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
    }

    public class Collider : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public PhysicMaterial material, sharedMaterial;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Rigidbody attachedRigidbody => transform.ParentComponent<Rigidbody>();
        internal bool Active => !destroyed && m_Enabled && go != null && go.InScene && go.activeInHierarchy;
        // Local half extents of the oriented box this collider stands for (spheres use Radius).
        internal virtual Vector3 HalfSize => Vector3.one * 0.5f;
        internal virtual bool IsSphere => false;
        internal virtual float Radius => 0;
        internal Vector3 WorldCenter => transform.TransformPoint(center);
        internal float WorldRadius { get { var s = transform.lossyScale; return Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
        internal Vector3 WorldHalf { get { var s = transform.lossyScale; var h = HalfSize; return new Vector3(Mathf.Abs(h.x * s.x), Mathf.Abs(h.y * s.y), Mathf.Abs(h.z * s.z)); } }
        public Bounds bounds
        {
            get
            {
                if (IsSphere) return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2);
                var h = WorldHalf; var r = transform.rotation;
                var ax = r * new Vector3(h.x, 0, 0); var ay = r * new Vector3(0, h.y, 0); var az = r * new Vector3(0, 0, h.z);
                var e = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                return new Bounds(WorldCenter, e * 2);
            }
        }
        public Vector3 ClosestPoint(Vector3 p)
        {
            if (IsSphere) { var d = p - WorldCenter; return d.magnitude <= WorldRadius ? p : WorldCenter + d.normalized * WorldRadius; }
            var rot = transform.rotation; var h = WorldHalf;
            var l = Quaternion.Inverse(rot) * (p - WorldCenter);
            l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
            return WorldCenter + rot * l;
        }
        internal bool Raycast(Ray ray, float max, out RaycastHit hit)
        {
            hit = default;
            if (IsSphere)
            {
                var oc = ray.origin - WorldCenter; float r = WorldRadius;
                float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r;
                if (c <= 0) return false; // as in Unity, a ray that starts inside a collider does not hit it
                if (b > 0) return false;
                float disc = b * b - c; if (disc < 0) return false;
                float t = Math.Max(0, -b - Mathf.Sqrt(disc));
                if (t > max) return false;
                hit.distance = t; hit.point = ray.GetPoint(t); hit.normal = (hit.point - WorldCenter).normalized; hit.collider = this;
                return true;
            }
            var rot = Quaternion.Inverse(transform.rotation); var h = WorldHalf;
            var o = rot * (ray.origin - WorldCenter); var d = rot * ray.direction;
            if (Math.Abs(o.x) <= h.x && Math.Abs(o.y) <= h.y && Math.Abs(o.z) <= h.z) return false; // starts inside: no hit, as in Unity
            float tmin = 0, tmax = max; int axis = -1; float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < -h[i] || o[i] > h[i]) return false; continue; }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                float s = -1;
                if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; s = 1; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            var n = Vector3.zero; if (axis >= 0) n[axis] = sign;
            hit.distance = tmin; hit.point = ray.GetPoint(tmin); hit.normal = transform.rotation * n; hit.collider = this;
            return true;
        }
        internal bool OverlapsSphere(Vector3 p, float r) => (ClosestPoint(p) - p).sqrMagnitude <= r * r;
        internal bool Overlaps(Collider o)
        {
            if (IsSphere) return o.OverlapsSphere(WorldCenter, WorldRadius);
            if (o.IsSphere) return OverlapsSphere(o.WorldCenter, o.WorldRadius);
            Bounds a = bounds, b = o.bounds;
            // Two boxes are tested by their world axis-aligned bounds, so rotated boxes can report
            // an overlap that Unity's exact test would not.
            return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y && a.min.z <= b.max.z && a.max.z >= b.min.z;
        }
    }

    public class PhysicMaterial : Object { }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 HalfSize => size * 0.5f;
    }
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override bool IsSphere => true;
        internal override float Radius => radius;
    }
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2f;
        public int direction = 1;
        /// <summary>
        /// The rounded ends count as the corners of a box, so a point near a capsule's end can
        /// overlap here but not in Unity.
        /// </summary>
        internal override Vector3 HalfSize { get { var h = new Vector3(radius, radius, radius); h[direction] = Mathf.Max(height / 2, radius); return h; } }
    }
    /// <summary>A mesh collider stands in as a box whose size the scene sets.</summary>
    public class MeshCollider : Collider
    {
        public bool convex;
        public Vector3 size = Vector3.one;
        public Mesh sharedMesh;
        internal override Vector3 HalfSize => size * 0.5f;
    }
    public class Mesh : Object { }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1, drag = 0, angularDrag = 0.05f, maxAngularVelocity = 7;
        public bool useGravity = true, isKinematic, detectCollisions = true, freezeRotation;
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyInterpolation interpolation;
        [NonSerialized] internal Vector3 force, torque;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        /// <summary>
        /// Sets the transform at once, unlike Unity, which moves the body during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 p) => transform.position = p;
        public void MoveRotation(Quaternion q) => transform.rotation = q;
        public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z), ForceMode.Force);
        public void AddForce(Vector3 f, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: force += f / mass; break;
                case ForceMode.Acceleration: force += f; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                case ForceMode.VelocityChange: velocity += f; break;
            }
        }
        public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(f), mode);
        public void AddTorque(Vector3 t) => AddTorque(t, ForceMode.Force);
        public void AddTorque(Vector3 t, ForceMode mode)
        {
            if (isKinematic) return;
            // Mass stands in for the inertia tensor that Unity divides torque by, so the same
            // torque turns a body at a different rate here.
            if (mode == ForceMode.Force) torque += t / mass; else if (mode == ForceMode.Acceleration) torque += t;
            else if (mode == ForceMode.Impulse) angularVelocity += t / mass; else angularVelocity += t;
        }
        public void AddExplosionForce(float explosionForce, Vector3 pos, float radius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force)
        {
            var d = transform.position - pos;
            float dist = d.magnitude;
            if (radius > 0 && dist > radius) return;
            var origin = pos - Vector3.up * upwardsModifier;
            var dir = (transform.position - origin).normalized;
            float falloff = radius > 0 ? 1 - dist / radius : 1;
            AddForce(dir * explosionForce * falloff, mode);
        }
        public void Sleep() { velocity = angularVelocity = Vector3.zero; }
        /// <summary>
        /// Bodies have no sleep state here, so this does nothing, while Unity wakes a sleeping
        /// body.
        /// </summary>
        public void WakeUp() { }

        internal void Integrate(float dt)
        {
            if (isKinematic) { force = torque = Vector3.zero; return; }
            var v = velocity + force * dt;
            if (useGravity) v += Physics.gravity * dt;
            v *= Mathf.Clamp01(1 - drag * dt);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            velocity = v;
            transform.position += v * dt;
            var w = (angularVelocity + torque * dt) * Mathf.Clamp01(1 - angularDrag * dt);
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            if (freezeRotation || (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation) w = Vector3.zero;
            angularVelocity = w;
            if (w.sqrMagnitude > 1e-12f) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
            force = torque = Vector3.zero;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = ~4;
        public const int AllLayers = -1;
        public static bool queriesHitTriggers = true;

        static IEnumerable<Collider> Colliders() => Engine.AllColliders().Where(c => c.Active);
        static bool Hits(Collider c, int mask, QueryTriggerInteraction q) =>
            ((1 << c.go.layer) & mask) != 0 && (!c.isTrigger || q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers));

        public static RaycastHit[] RaycastAll(Ray ray, float max = float.PositiveInfinity, int mask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders())
                if (Hits(c, mask, q) && c.Raycast(ray, max, out var h)) hits.Add(h);
            // Sorted nearest first here, while Unity leaves the order of RaycastAll results
            // undefined.
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static bool Raycast(Ray ray, out RaycastHit hit, float max = float.PositiveInfinity, int mask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var all = RaycastAll(ray, max, mask, q);
            hit = all.FirstOrDefault();
            return all.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 dir, out RaycastHit hit, float max = float.PositiveInfinity, int mask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(new Ray(origin, dir), out hit, max, mask, q);
        public static bool Raycast(Vector3 origin, Vector3 dir, float max = float.PositiveInfinity, int mask = DefaultRaycastLayers) => Raycast(new Ray(origin, dir), out _, max, mask);
        public static bool Raycast(Ray ray, float max = float.PositiveInfinity, int mask = DefaultRaycastLayers) => Raycast(ray, out _, max, mask);

        public static Collider[] OverlapSphere(Vector3 p, float r, int mask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Colliders().Where(c => Hits(c, mask, q) && c.OverlapsSphere(p, r)).ToArray();

        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Step(float dt)
        {
            foreach (var rb in Engine.AllBodies()) if (rb.go.activeInHierarchy) rb.Integrate(dt);
            var cols = Colliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            var box = cols.ToDictionary(c => c, c => c.bounds);
            var body = cols.ToDictionary(c => c, c => c.attachedRigidbody);
            var bodies = cols.Where(c => body[c] != null).ToList();
            var triggers = cols.Where(c => c.isTrigger).ToList();
            foreach (var a in bodies)
                foreach (var b in a.isTrigger ? cols : triggers)
                {
                    if (a == b || body[a] == body[b]) continue;
                    Bounds x = box[a], y = box[b];
                    if (x.min.x > y.max.x || x.max.x < y.min.x || x.min.y > y.max.y || x.max.y < y.min.y || x.min.z > y.max.z || x.max.z < y.min.z) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    if (!now.Contains(key) && a.Overlaps(b)) now.Add(key);
                }
            foreach (var p in now)
                Send(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var p in touching)
                if (!now.Contains(p) && p.Item1 && p.Item2) Send(p, "OnTriggerExit");
            touching = now;
        }
        static void Send((Collider a, Collider b) p, string msg)
        {
            Deliver(p.a, p.b, msg);
            if (p.a && p.b) Deliver(p.b, p.a, msg);
        }
        static void Deliver(Collider self, Collider other, string msg)
        {
            if (!self || !other) return;
            var targets = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (var g in targets)
                foreach (var c in g.components.ToList())
                    if (c is MonoBehaviour mb && !c.destroyed && g.activeInHierarchy && Messages.FindMethod(mb.GetType(), msg) != null)
                        Messages.Call(mb, msg, other);
        }
        internal static void Reset() => touching.Clear();
    }
}
