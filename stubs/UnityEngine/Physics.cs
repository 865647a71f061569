// Stand-in for Unity's physics: colliders, queries against them, rigidbodies and joints as numbers (nothing moves).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t is not null; t = t.m_Parent)
                {
                    Rigidbody rb = t.m_GameObject.GetComponent<Rigidbody>();
                    if (rb is not null) return rb;
                }
                return null;
            }
        }

        internal Vector3 AbsScale
        {
            get { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }
        }

        internal virtual void Sphere(out Vector3 center, out float radius)
        {
            Vector3 s = AbsScale;
            center = transform.position;
            radius = 0.5f * Math.Max(s.x, Math.Max(s.y, s.z));
        }

        internal virtual bool Overlaps(Vector3 p, float r)
        {
            Sphere(out Vector3 c, out float radius);
            return (p - c).sqrMagnitude <= (r + radius) * (r + radius);
        }

        internal virtual bool Cast(Vector3 origin, Vector3 dir, out float distance)
        {
            distance = 0f;
            Sphere(out Vector3 c, out float r);
            Vector3 oc = origin - c;
            float cc = oc.sqrMagnitude - r * r;
            if (cc <= 0f) return false;
            float b = Vector3.Dot(oc, dir), disc = b * b - cc;
            if (disc < 0f) return false;
            distance = -b - (float)Math.Sqrt(disc);
            return distance >= 0f;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override void Sphere(out Vector3 c, out float r)
        {
            Vector3 s = AbsScale;
            // The center offset is scaled but not rotated with the object, unlike Unity, where the
            // center is a local point that turns with the transform.
            c = transform.position + Vector3.Scale(center, s);
            r = radius * Math.Max(s.x, Math.Max(s.y, s.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box stays aligned to the world axes whatever the object's rotation, unlike Unity,
        /// whose box collider rotates with its transform.
        /// </summary>
        void Box(out Vector3 min, out Vector3 max)
        {
            Vector3 s = AbsScale, c = transform.position + Vector3.Scale(center, s), h = Vector3.Scale(size, s) * 0.5f;
            h = new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z));
            min = c - h;
            max = c + h;
        }

        internal override bool Overlaps(Vector3 p, float r)
        {
            Box(out Vector3 min, out Vector3 max);
            Vector3 q = new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
            return (p - q).sqrMagnitude <= r * r;
        }

        internal override bool Cast(Vector3 origin, Vector3 dir, out float distance)
        {
            distance = 0f;
            Box(out Vector3 min, out Vector3 max);
            float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            bool inside = true;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (o[i] < lo[i] || o[i] > hi[i]) inside = false;
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            if (inside || enter > exit || enter < 0f) return false;
            distance = enter;
            return true;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> s_Ignored = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 is null || collider2 is null) return;
            if (ignore)
            {
                s_Ignored.Add((collider1, collider2));
                s_Ignored.Add((collider2, collider1));
            }
            else
            {
                s_Ignored.Remove((collider1, collider2));
                s_Ignored.Remove((collider2, collider1));
            }
        }

        internal static bool IsIgnored(Collider a, Collider b) => s_Ignored.Contains((a, b));

        static List<Collider> Colliders(int layerMask)
        {
            var found = new List<Collider>();
            foreach (Component c in EngineLoop.components)
                if (c is Collider col && !col.m_Destroyed && col.enabled && col.m_GameObject.activeInHierarchy
                    && ((1 << col.m_GameObject.layer) & layerMask) != 0)
                    found.Add(col);
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) =>
            Colliders(layerMask).FindAll(c => c.Overlaps(position, radius)).ToArray();

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = -1) =>
            Colliders(layerMask).Exists(c => c.Overlaps(position, radius));

        /// <summary>
        /// A mask of -1 also takes in the Ignore Raycast layer, unlike Unity, whose default mask
        /// leaves it out. The hits are also sorted nearest first here, while Unity gives RaycastAll
        /// results in no set order.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = -1)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = ray.direction.normalized;
            if (dir == Vector3.zero) return hits.ToArray();
            foreach (Collider c in Colliders(layerMask))
                if (c.Cast(ray.origin, dir, out float d) && d <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = d, point = ray.origin + dir * d });
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = -1) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = -1) =>
            Raycast(start, end - start, (end - start).magnitude, layerMask);
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float maxAngularVelocity { get; set; } = 7f;

        static Vector3 Change(Vector3 f, ForceMode mode, float mass)
        {
            float m = mass > 0f ? mass : 1f, dt = Time.fixedDeltaTime;
            switch (mode)
            {
                case ForceMode.Force: return f * (dt / m);
                case ForceMode.Acceleration: return f * dt;
                case ForceMode.Impulse: return f / m;
                default: return f;
            }
        }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        public void AddForce(Vector3 force, ForceMode mode)
        {
            // The velocity changes the moment this is called, unlike Unity, which applies added
            // forces during the next physics step.
            if (!isKinematic) velocity += Change(force, mode, mass);
        }

        public void AddTorque(Vector3 torque)
        {
            // The torque is divided by the mass here, unlike Unity, which uses the body's inertia
            // tensor to turn torque into angular velocity.
            if (!isKinematic) angularVelocity += Change(torque, ForceMode.Force, mass);
        }
    }

    public struct JointSpring
    {
        public float spring, damper, targetPosition;
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 anchor { get; set; }
        public Vector3 axis { get; set; } = Vector3.right;
        public Vector3 connectedAnchor { get; set; }
        public bool enablePreprocessing { get; set; } = true;
    }

    public class HingeJoint : Joint
    {
        public JointSpring spring { get; set; }
        public bool useSpring { get; set; }
    }
}
