// Stand-in for the Unity engine: plain physics (a Rigidbody moves by its velocity, gravity and drag at each fixed step; casts, contacts and triggers test the colliders' bounds).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
    public enum PhysicMaterialCombine { Average, Minimum, Multiply, Maximum }

    public class PhysicMaterial : Object
    {
        public float bounciness { get; set; }
        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
        public PhysicMaterialCombine bounceCombine { get; set; }
        public PhysicMaterialCombine frictionCombine { get; set; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public float maxAngularVelocity { get; set; } = 7f;
        public float sleepThreshold { get; set; } = 0.005f;
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public Vector3 centerOfMass { get; set; }
        bool sleeping;
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
        public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? torque : torque * Time.fixedDeltaTime; }
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion r) { transform.rotation = r; }
        public void Sleep() { sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }

        internal void Step(float dt)
        {
            if (isKinematic || sleeping) return;
            var v = velocity;
            if (useGravity) v += Physics.gravity * dt;
            v *= Mathf.Clamp01(1f - drag * dt);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            velocity = v;
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            transform.position += v * dt;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
        public PhysicMaterial sharedMaterial { get { return material; } set { material = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        public Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }
        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!Physics.RayBounds(ray, bounds, out var d, out var n) || d > maxDistance) return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = this };
            return true;
        }
        internal bool Live { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { var s = transform.lossyScale; return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z))); } }
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds { get { var s = transform.lossyScale; float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); return new Bounds(transform.TransformPoint(center), Vector3.one * 2f * r); } }
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), new Vector3(radius * 2f, height, radius * 2f)); } }
    }
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider thisCollider { get; set; }
        public Collider otherCollider { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider?.gameObject; } }
        public Transform transform { get { return collider?.transform; } }
        public Rigidbody rigidbody { get { return collider?.attachedRigidbody; } }
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
        public Vector3 relativeVelocity { get; internal set; }
        public Vector3 impulse { get; internal set; }
        public int contactCount { get { return contacts.Length; } }
        public ContactPoint GetContact(int index) { return contacts[index]; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider?.transform; } }
        public Rigidbody rigidbody { get { return collider?.attachedRigidbody; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 4;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool autoSimulation { get; set; } = true;
        public static float bounceThreshold { get; set; } = 2f;
        public static QueryTriggerInteraction queriesHitTriggers { get; set; } = QueryTriggerInteraction.Collide;

        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() { touching.Clear(); autoSimulation = true; gravity = new Vector3(0f, -9.81f, 0f); }

        static IEnumerable<Collider> Colliders(int layerMask, QueryTriggerInteraction q)
        {
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.Live || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
                if (c.isTrigger && (q == QueryTriggerInteraction.Ignore || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers == QueryTriggerInteraction.Ignore))) continue;
                yield return c;
            }
        }

        internal static bool RayBounds(Ray ray, Bounds b, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.up;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction, mn = b.min, mx = b.max;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f) { if (o[i] < mn[i] || o[i] > mx[i]) return false; continue; }
                float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
                var n = Vector3.zero; n[i] = -Mathf.Sign(d[i]);
                if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
                if (t1 > tmin) { tmin = t1; normal = n; }
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmax < 0f) return false;
            distance = Mathf.Max(0f, tmin);
            return true;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders(layerMask, q))
                if (c.Raycast(ray, out var hit, maxDistance)) hits.Add(hit);
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return RaycastAll(new Ray(origin, direction), maxDistance, layerMask, q); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask, q);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return Raycast(ray, out _, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, q); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return Raycast(new Ray(origin, direction), out _, maxDistance, layerMask, q); }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default(RaycastHit);
            var ray = new Ray(origin, direction);
            bool any = false;
            foreach (var c in Colliders(layerMask, q))
            {
                var b = new Bounds(c.bounds.center, c.bounds.size + Vector3.one * radius * 2f);
                if (!RayBounds(ray, b, out var d, out var n) || d > maxDistance) continue;
                if (!any || d < hitInfo.distance) hitInfo = new RaycastHit { point = ray.GetPoint(d) - n * radius, normal = n, distance = d, collider = c };
                any = true;
            }
            return any;
        }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask); }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction q) { return SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask, q); }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            return Colliders(layerMask, q).Where(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        /// <summary>One step: bodies move, then rest on or bounce off the solid colliders they reach, and triggers report enter and exit.</summary>
        public static void Simulate(float step)
        {
            var bodies = Object.FindObjectsOfType<Rigidbody>();
            foreach (var rb in bodies) rb.Step(step);
            var all = Colliders(AllLayers, QueryTriggerInteraction.Collide).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var rb in bodies)
            {
                foreach (var own in rb.GetComponentsInChildren<Collider>())
                {
                    if (!own.Live) continue;
                    foreach (var other in all)
                    {
                        if (other.attachedRigidbody == rb || !own.bounds.Intersects(other.bounds)) continue;
                        var pair = (own, other);
                        now.Add(pair);
                        bool trigger = own.isTrigger || other.isTrigger;
                        bool entered = !touching.Contains(pair);
                        if (trigger)
                        {
                            if (entered) { Send(own, other, "OnTriggerEnter", other); Send(other, own, "OnTriggerEnter", own); }
                            else { Send(own, other, "OnTriggerStay", other); Send(other, own, "OnTriggerStay", own); }
                            continue;
                        }
                        var contact = Resolve(rb, own, other);
                        if (entered) { Send(own, other, "OnCollisionEnter", contact); Send(other, own, "OnCollisionEnter", new Collision { collider = own, relativeVelocity = contact.relativeVelocity, impulse = contact.impulse, contacts = contact.contacts }); }
                        else Send(own, other, "OnCollisionStay", contact);
                    }
                }
            }
            foreach (var pair in touching)
            {
                if (now.Contains(pair) || pair.Item1.destroyed || pair.Item2.destroyed) continue;
                bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
                string msg = trigger ? "OnTriggerExit" : "OnCollisionExit";
                object a = trigger ? (object)pair.Item2 : new Collision { collider = pair.Item2 };
                object b = trigger ? (object)pair.Item1 : new Collision { collider = pair.Item1 };
                Send(pair.Item1, pair.Item2, msg, a);
                Send(pair.Item2, pair.Item1, msg, b);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send(Collider to, Collider other, string message, object arg)
        {
            void Deliver(GameObject go) { foreach (var c in go.GetComponents<MonoBehaviour>()) if (c.isActiveAndEnabled && Engine.Started(c)) Engine.Call(c, message, arg); }
            Deliver(to.gameObject);
            var rb = to.attachedRigidbody;
            if (rb != null && rb.gameObject != to.gameObject) Deliver(rb.gameObject);
        }

        static Collision Resolve(Rigidbody rb, Collider own, Collider other)
        {
            Bounds a = own.bounds, b = other.bounds;
            var pen = Vector3.zero; float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float up = b.max[i] - a.min[i], down = a.max[i] - b.min[i];
                if (up < best) { best = up; pen = Vector3.zero; pen[i] = up; }
                if (down < best) { best = down; pen = Vector3.zero; pen[i] = -down; }
            }
            var normal = pen.normalized;
            var v = rb.velocity;
            float vn = Vector3.Dot(v, normal);
            var rel = v;
            if (!rb.isKinematic)
            {
                rb.transform.position += pen;
                if (vn < 0f)
                {
                    float bounce = Mathf.Max(own.material?.bounciness ?? 0f, other.material?.bounciness ?? 0f);
                    var tangent = v - normal * vn;
                    float friction = Mathf.Clamp01(((own.material?.dynamicFriction ?? 0.6f) + (other.material?.dynamicFriction ?? 0.6f)) * 0.5f * Time.fixedDeltaTime);
                    rb.velocity = tangent * (1f - friction) - normal * (-vn > bounceThreshold ? vn * bounce : 0f);
                }
            }
            var point = a.ClosestPoint(b.center);
            return new Collision
            {
                collider = other,
                relativeVelocity = rel,
                impulse = normal * Mathf.Max(0f, -vn) * rb.mass,
                contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = own, otherCollider = other } }
            };
        }
    }
}
