// Stand-in for UnityEngine's 2D colliders (Collider2D, BoxCollider2D, CircleCollider2D) and the Physics2D queries src uses.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal abstract bool OverlapsCircle(Vector2 c, float r);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        // Closest point of the box to the circle's centre, found in local space (exact for rotation).
        internal override bool OverlapsCircle(Vector2 c, float r)
        {
            var t = transform;
            Vector3 p = t.InverseTransformPoint(new Vector3(c.x, c.y, t.position.z));
            Vector2 h = size * 0.5f;
            var q = new Vector3(Mathf.Clamp(p.x, offset.x - h.x, offset.x + h.x), Mathf.Clamp(p.y, offset.y - h.y, offset.y + h.y), p.z);
            return ((Vector2)t.TransformPoint(q) - c).sqrMagnitude <= r * r;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override bool OverlapsCircle(Vector2 c, float r)
        {
            var s = transform.lossyScale;
            float rr = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)) + r;
            return ((Vector2)transform.TransformPoint(offset) - c).sqrMagnitude <= rr * rr;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;

        static List<Collider2D> Overlap(Vector2 point, float radius, int layerMask)
        {
            var list = new List<Collider2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger) && c.OverlapsCircle(point, radius))
                    list.Add(c);
            return list;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Overlap(point, radius, layerMask).ToArray();
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            var list = Overlap(point, radius, layerMask);
            int n = Math.Min(list.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = list[i];
            return n;
        }
    }
}
