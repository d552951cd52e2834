// Stand-in for the Unity engine's 2D physics (colliders, rigidbodies, ray and overlap queries over collider boxes), written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField] private Vector2 m_Offset;
        [SerializeField] private bool m_IsTrigger;

        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        // The local size of the shape before the transform's scale.
        internal virtual Vector2 LocalSize => Vector2.one;

        // World-space box of the collider.
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector2 size = LocalSize;
                return new Bounds(transform.TransformPoint(m_Offset), new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0f));
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        internal override Vector2 LocalSize => m_Size;
    }

    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        internal override Vector2 LocalSize => new Vector2(m_Radius * 2f, m_Radius * 2f);
    }

    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    // Moves by its velocity each frame (no gravity, no collision response).
    public sealed class Rigidbody2D : Component
    {
        [SerializeField] private Vector2 m_Velocity;
        [SerializeField] private RigidbodyType2D m_BodyType;
        [SerializeField] private float m_GravityScale = 1f;
        [SerializeField] private bool m_Simulated = true;

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public RigidbodyType2D bodyType { get { return m_BodyType; } set { m_BodyType = value; } }
        public bool isKinematic { get { return m_BodyType == RigidbodyType2D.Kinematic; } set { m_BodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public bool simulated { get { return m_Simulated; } set { m_Simulated = value; } }
        public float angularVelocity { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { Vector3 p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); }
        }

        public void MovePosition(Vector2 p) => position = p;

        internal static void Simulate(float dt)
        {
            foreach (GameObject go in Registry.LiveSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Rigidbody2D rb in go.components.OfType<Rigidbody2D>())
                {
                    if (!rb.m_Simulated || rb.m_BodyType == RigidbodyType2D.Static || rb.m_Velocity == Vector2.zero) continue;
                    rb.position = rb.position + rb.m_Velocity * dt;
                }
            }
        }
    }

    public struct RaycastHit2D
    {
        internal Collider2D m_Collider;
        internal Vector2 m_Point;
        internal Vector2 m_Normal;
        internal float m_Distance;

        public Collider2D collider => m_Collider;
        public Vector2 point { get { return m_Point; } set { m_Point = value; } }
        public Vector2 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
        public Rigidbody2D rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.m_Collider != null;
    }

    // Queries test the boxes (Collider2D.bounds) of enabled colliders on active objects.
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;

        private static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            foreach (GameObject go in Registry.LiveSceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider2D c in go.components.OfType<Collider2D>())
                {
                    if (c.enabled && !c.isDestroyed && (queriesHitTriggers || !c.isTrigger)) yield return c;
                }
            }
        }

        // Slab test of a ray against a box; a zero direction tests the origin point only.
        private static bool Hit(Collider2D c, Vector2 origin, Vector2 direction, float distance, out RaycastHit2D hit)
        {
            hit = default(RaycastHit2D);
            Bounds b = c.bounds;
            Vector2 lo = b.min, hi = b.max;
            float tMin = 0f, tMax = distance;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = origin[axis], d = direction[axis];
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < lo[axis] || o > hi[axis]) return false;
                    continue;
                }
                float t1 = (lo[axis] - o) / d, t2 = (hi[axis] - o) / d;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            hit.m_Collider = c;
            hit.m_Distance = tMin;
            hit.m_Point = origin + direction * tMin;
            hit.m_Normal = -direction;
            return true;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) => RaycastAll(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders(layerMask))
            {
                if (Hit(c, origin, dir, distance, out RaycastHit2D h)) hits.Add(h);
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D[] all = RaycastAll(origin, direction, distance, layerMask);
            return all.Length > 0 ? all[0] : default(RaycastHit2D);
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results) => RaycastNonAlloc(origin, direction, results, float.PositiveInfinity, DefaultRaycastLayers);
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance) => RaycastNonAlloc(origin, direction, results, distance, DefaultRaycastLayers);
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            RaycastHit2D[] all = RaycastAll(origin, direction, distance, layerMask);
            int n = Math.Min(all.Length, results.Length);
            Array.Copy(all, results, n);
            return n;
        }

        public static Collider2D OverlapPoint(Vector2 point) => OverlapPoint(point, DefaultRaycastLayers);
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) => OverlapPointAll(point, layerMask).FirstOrDefault();
        public static Collider2D[] OverlapPointAll(Vector2 point) => OverlapPointAll(point, DefaultRaycastLayers);
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask) => Colliders(layerMask).Where(c => c.OverlapPoint(point)).ToArray();

        public static Collider2D OverlapCircle(Vector2 point, float radius) => OverlapCircle(point, radius, DefaultRaycastLayers);
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => OverlapCircleAll(point, radius, DefaultRaycastLayers);
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c =>
            {
                Bounds b = c.bounds;
                float cx = Mathf.Clamp(point.x, b.min.x, b.max.x);
                float cy = Mathf.Clamp(point.y, b.min.y, b.max.y);
                float dx = point.x - cx, dy = point.y - cy;
                return dx * dx + dy * dy <= radius * radius;
            }).ToArray();
        }
    }
}
