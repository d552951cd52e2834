// Stand-in for the Unity engine's 2D physics (colliders, rigidbodies, ray and point queries over collider boxes), written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        private Vector2 offset;

        // The local size of the shape before the transform's scale.
        internal virtual Vector2 LocalSize => Vector2.one;

        // World-space box of the collider.
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector2 size = LocalSize;
                // The box is moved and scaled by the transform but never rotated, so a rotated
                // collider's box does not grow; in Unity, Collider2D.bounds is the axis-aligned
                // box around the rotated shape.
                return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0f));
            }
        }

        internal bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            // This tests the box for every collider type, where Unity tests the collider's actual
            // shape, such as a circle or a rotated box.
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        private Vector2 size = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    // Moves by its velocity each frame (no gravity, no collision response).
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;

        private Vector2 position
        {
            get { return transform.position; }
            set { Vector3 p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); }
        }

        internal static void Simulate(float dt)
        {
            foreach (GameObject go in Registry.LiveSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Rigidbody2D rb in go.components.OfType<Rigidbody2D>())
                {
                    if (rb.velocity == Vector2.zero) continue;
                    rb.position = rb.position + rb.velocity * dt;
                }
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    // Queries test the boxes (Collider2D.bounds) of enabled colliders on active objects.
    public static class Physics2D
    {
        // Every layer but "Ignore Raycast".
        private const int DefaultRaycastLayers = ~(1 << 2);

        private static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            foreach (GameObject go in Registry.LiveSceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider2D c in go.components.OfType<Collider2D>())
                {
                    if (c.enabled && !c.isDestroyed) yield return c;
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
            hit.collider = c;
            hit.distance = tMin;
            return true;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);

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

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results)
        {
            RaycastHit2D[] all = RaycastAll(origin, direction);
            int n = Math.Min(all.Length, results.Length);
            Array.Copy(all, results, n);
            return n;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point) => Colliders(DefaultRaycastLayers).Where(c => c.OverlapPoint(point)).ToArray();
    }
}
