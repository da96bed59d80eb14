// Stand-in for UnityEngine's 2D physics in its plainest form: Rigidbody2D moved by velocity and forces each fixed step, turned
// by torque over its rotational inertia (its mass spread over its colliders' areas, each shape's inertia about the body's origin);
// Collider2D shapes (circles, axis-aligned boxes) whose overlaps raise OnTriggerEnter2D/Stay2D/Exit2D and
// OnCollisionEnter2D/Stay2D/Exit2D (no collision response: bodies pass through); Physics2D overlap, ray and circle-cast queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public enum CollisionDetectionMode2D
    {
        Discrete = 0,
        Continuous = 1
    }

    public enum EffectorForceMode2D
    {
        Constant = 0,
        InverseLinear = 1,
        InverseSquared = 2
    }

    /// <summary>
    /// friction and bounciness are read nowhere in this stub, since no contact is resolved; in
    /// Unity they decide how touching bodies slide and rebound.
    /// </summary>
    public class PhysicsMaterial2D : Object
    {
        public float friction { get; set; } = 0.4f;

        public float bounciness { get; set; }
    }

    public sealed class Rigidbody2D : Component
    {
        private Vector2 _force;
        private float _torque;

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        /// <summary>
        /// Stored only: every body moves by the same single step whatever the mode, so Continuous
        /// does not stop a fast body passing through a thin collider as Unity's continuous
        /// detection does.
        /// </summary>
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
        }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (isKinematic) return;
            if (mode == ForceMode2D.Impulse) velocity += force / Mass;
            else _force += force;
        }

        public void AddRelativeForce(Vector2 relativeForce) { AddRelativeForce(relativeForce, ForceMode2D.Force); }

        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode)
        {
            AddForce(transform.rotation * (Vector3)relativeForce, mode);
        }

        public void AddTorque(float torque)
        {
            if (!isKinematic) _torque += torque;
        }

        private float Mass { get { return mass > 0f ? mass : 1f; } }

        // The body's mass spread over its attached colliders by their areas: a disc's ½mr², a box's m(w²+h²)/12, each moved
        // out to its offset from the body's origin. A body without colliders turns as a unit disc of its mass.
        private float Inertia
        {
            get
            {
                Collider2D[] colliders = GetComponentsInChildren<Collider2D>().Where(c => c.attachedRigidbody == this).ToArray();
                float area = colliders.Sum(c => Area(c));
                if (area <= 0f) return Mass * 0.5f;
                float inertia = 0f;
                foreach (Collider2D c in colliders)
                {
                    float m = Mass * Area(c) / area;
                    Vector2 h = c.HalfExtents;
                    float own = c.IsCircle ? 0.5f * m * h.x * h.x : m * (h.x * h.x + h.y * h.y) / 3f;
                    inertia += own + m * (c.Center - position).sqrMagnitude;
                }
                return inertia;
            }
        }

        private static float Area(Collider2D c)
        {
            Vector2 h = c.HalfExtents;
            return c.IsCircle ? Mathf.PI * h.x * h.x : 4f * h.x * h.y;
        }

        internal override void OnHierarchyActivated() { Physics2D.Add(this); }

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                // No gravity is added here, unlike Unity, which also speeds each dynamic body by
                // Physics2D.gravity times its gravityScale every step.
                velocity = (velocity + _force / Mass * dt) * (1f / (1f + dt * drag));
                float turning = _torque != 0f ? _torque / Inertia * Mathf.Rad2Deg * dt : 0f;
                angularVelocity = (angularVelocity + turning) * (1f / (1f + dt * angularDrag));
            }
            _force = Vector2.zero;
            _torque = 0f;
            if (freezeRotation) angularVelocity = 0f;
            position += velocity * dt;
            if (angularVelocity != 0f) rotation += angularVelocity * dt;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Vector2 offset { get; set; }

        public PhysicsMaterial2D sharedMaterial { get; set; }

        public bool usedByEffector { get; set; }

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        internal Vector2 Center { get { return transform.TransformPoint(offset); } }

        // Half size of the shape's axis-aligned box in world units.
        internal virtual Vector2 HalfExtents { get { return Vector2.zero; } }

        internal virtual bool IsCircle { get { return false; } }

        public Bounds bounds
        {
            get { return new Bounds(new Vector3(Center.x, Center.y, transform.position.z), (Vector3)(HalfExtents * 2f)); }
        }

        public bool OverlapPoint(Vector2 point) { return Physics2D.Overlaps(this, point, 0f); }

        public bool IsTouching(Collider2D collider) { return Physics2D.Touching(this, collider); }

        internal override void OnHierarchyActivated() { Physics2D.Add(this); }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override bool IsCircle { get { return true; } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal override Vector2 HalfExtents { get { return new Vector2(WorldRadius, WorldRadius); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        /// <summary>
        /// The box stays axis-aligned whatever the Transform's rotation, so a turned box overlaps,
        /// casts and touches as if unrotated, unlike Unity, whose BoxCollider2D turns with its
        /// Transform.
        /// </summary>
        internal override Vector2 HalfExtents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) * 0.5f;
            }
        }
    }

    // A capsule overlaps as the box around it.
    public class CapsuleCollider2D : BoxCollider2D
    {
    }

    /// <summary>
    /// Effectors here apply no force: PointEffector2D and AreaEffector2D only hold their settings,
    /// where in Unity they push the bodies inside colliders marked usedByEffector.
    /// </summary>
    public class Effector2D : Behaviour
    {
    }

    public class PointEffector2D : Effector2D
    {
        public float forceMagnitude { get; set; }

        public EffectorForceMode2D forceMode { get; set; }
    }

    public class AreaEffector2D : Effector2D
    {
        public float forceAngle { get; set; }

        public float forceMagnitude { get; set; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }

        public Collider2D collider { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }

        public Collider2D otherCollider { get; internal set; }

        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public Vector2 point { get; internal set; }

        public float distance { get; internal set; }

        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        private static readonly List<Collider2D> s_colliders = new List<Collider2D>();
        private static readonly List<Rigidbody2D> s_bodies = new List<Rigidbody2D>();
        private static HashSet<Tuple<Collider2D, Collider2D>> s_touching = new HashSet<Tuple<Collider2D, Collider2D>>();

        public static bool queriesHitTriggers { get; set; } = true;

        internal static void Add(Collider2D c) { if (!s_colliders.Contains(c)) s_colliders.Add(c); }

        internal static void Add(Rigidbody2D b) { if (!s_bodies.Contains(b)) s_bodies.Add(b); }

        internal static void ResetAll()
        {
            s_colliders.Clear();
            s_bodies.Clear();
            s_touching.Clear();
            queriesHitTriggers = true;
        }

        private static IEnumerable<Collider2D> Live
        {
            get
            {
                s_colliders.RemoveAll(c => c._destroyed);
                return s_colliders.Where(c => c.isActiveAndEnabled).ToArray();
            }
        }

        // ---- the fixed step ----

        internal static void Step(float dt)
        {
            s_bodies.RemoveAll(b => b._destroyed);
            foreach (Rigidbody2D body in s_bodies.ToArray())
            {
                if (body.gameObject.activeInHierarchy) body.Step(dt);
            }
            Collider2D[] live = Live.ToArray();
            var now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < live.Length; i++)
            {
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
                    if (Touching(a, b)) now.Add(Tuple.Create(a, b));
                }
            }
            foreach (Tuple<Collider2D, Collider2D> pair in now)
            {
                Send(pair, s_touching.Contains(pair) ? "Stay2D" : "Enter2D");
            }
            foreach (Tuple<Collider2D, Collider2D> pair in s_touching)
            {
                if (!now.Contains(pair)) Send(pair, "Exit2D");
            }
            s_touching = now;
        }

        private static void Send(Tuple<Collider2D, Collider2D> pair, string suffix)
        {
            Collider2D a = pair.Item1, b = pair.Item2;
            // Every overlapping non-trigger pair with a body gets collision messages here,
            // kinematic against kinematic or static included, which Unity by default leaves
            // without collision callbacks unless full kinematic contacts are switched on.
            if (a.isTrigger || b.isTrigger)
            {
                Notify(a, "OnTrigger" + suffix, b);
                Notify(b, "OnTrigger" + suffix, a);
            }
            else
            {
                // The contact point is the midpoint of the two centres and there is always exactly
                // one, unlike Unity, which reports points on the shapes' touching surfaces.
                Vector2 point = (a.Center + b.Center) * 0.5f;
                Notify(a, "OnCollision" + suffix, new Collision2D { collider = b, otherCollider = a, contacts = new[] { new ContactPoint2D { point = point, collider = b } } });
                Notify(b, "OnCollision" + suffix, new Collision2D { collider = a, otherCollider = b, contacts = new[] { new ContactPoint2D { point = point, collider = a } } });
            }
        }

        private static void Notify(Collider2D target, string message, object argument)
        {
            if (target._destroyed) return;
            var receivers = new List<GameObject> { target.gameObject };
            Rigidbody2D body = target.attachedRigidbody;
            if (body != null && body.gameObject != target.gameObject) receivers.Add(body.gameObject);
            foreach (GameObject go in receivers)
            {
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    if (mb._awoken && !mb._destroyed) mb.SendMessageInternal(message, argument);
                }
            }
        }

        // ---- shape tests ----

        internal static bool Touching(Collider2D a, Collider2D b)
        {
            if (a.IsCircle) return Overlaps(b, a.Center, ((CircleCollider2D)a).WorldRadius);
            if (b.IsCircle) return Overlaps(a, b.Center, ((CircleCollider2D)b).WorldRadius);
            Vector2 d = a.Center - b.Center, sum = a.HalfExtents + b.HalfExtents;
            return Math.Abs(d.x) <= sum.x && Math.Abs(d.y) <= sum.y;
        }

        // Whether a collider overlaps a circle (a point when radius is 0).
        internal static bool Overlaps(Collider2D c, Vector2 point, float radius)
        {
            Vector2 center = c.Center;
            if (c.IsCircle)
            {
                float r = ((CircleCollider2D)c).WorldRadius + radius;
                return (center - point).sqrMagnitude <= r * r;
            }
            Vector2 h = c.HalfExtents;
            var nearest = new Vector2(Mathf.Clamp(point.x, center.x - h.x, center.x + h.x), Mathf.Clamp(point.y, center.y - h.y, center.y + h.y));
            return (nearest - point).sqrMagnitude <= radius * radius;
        }

        private static bool Queryable(Collider2D c, int layerMask)
        {
            return (queriesHitTriggers || !c.isTrigger) && ((1 << c.gameObject.layer) & layerMask) != 0;
        }

        // Distance along the ray (direction normalized) at which a circle of the given radius swept along it first touches c; -1 if never.
        private static float Sweep(Collider2D c, Vector2 origin, Vector2 direction, float radius, float maxDistance)
        {
            Vector2 center = c.Center;
            if (c.IsCircle)
            {
                float r = ((CircleCollider2D)c).WorldRadius + radius;
                Vector2 m = origin - center;
                float b = Vector2.Dot(m, direction), cc = m.sqrMagnitude - r * r;
                if (cc <= 0f) return 0f;
                if (b > 0f) return -1f;
                float disc = b * b - cc;
                if (disc < 0f) return -1f;
                float t = -b - (float)Math.Sqrt(disc);
                return t <= maxDistance ? t : -1f;
            }
            Vector2 h = c.HalfExtents + new Vector2(radius, radius);
            float tMin = 0f, tMax = maxDistance;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = origin[axis], d = direction[axis], lo = center[axis] - h[axis], hi = center[axis] + h[axis];
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi) return -1f;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return -1f;
            }
            return tMin;
        }

        private static RaycastHit2D[] Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Live)
            {
                if (!Queryable(c, layerMask)) continue;
                float t = Sweep(c, origin, dir, radius, distance);
                if (t < 0f) continue;
                hits.Add(new RaycastHit2D { collider = c, distance = t, point = origin + dir * t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return Cast(origin, 0f, direction, distance, layerMask).FirstOrDefault();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            return Cast(origin, 0f, direction, distance, DefaultRaycastLayers);
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            return Cast(origin, radius, direction, distance, layerMask).FirstOrDefault();
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance)
        {
            return Cast(origin, radius, direction, distance, DefaultRaycastLayers);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return OverlapCircleAll(point, radius, DefaultRaycastLayers);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Live.Where(c => Queryable(c, layerMask) && Overlaps(c, point, radius)).ToArray();
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results)
        {
            Collider2D[] found = OverlapCircleAll(point, radius);
            int n = Math.Min(found.Length, results.Length);
            Array.Copy(found, results, n);
            return n;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            return OverlapCircleAll(point, 0f);
        }
    }
}
