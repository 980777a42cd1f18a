// Part of the stand-in for the Unity engine: 2D colliders and ray casts against axis-aligned boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        public Vector2 offset;
    }

    // Collides as the box its size and offset give, like a BoxCollider2D.
    public class PolygonCollider2D : BoxCollider2D { }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Reads and writes the transform at once; in Unity the transform follows a set position
        /// only after the next physics step.
        /// </summary>
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Vector2 normal;
        public Collider2D collider;
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        // Nearest enabled BoxCollider2D (a PolygonCollider2D among them) on an active object whose
        // layer is in the mask.
        // A ray starting inside a box hits it at its origin with the normal against the direction.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            if (len < 1e-9f) return best;
            var d = new Vector2(direction.x / len, direction.y / len);
            foreach (var g in Host.objects.ToArray())
            {
                if (g.destroyed || (layerMask & (1 << g.layer)) == 0 || !g.activeInHierarchy) continue;
                foreach (var c in g.components.ToArray())
                {
                    if (!(c is BoxCollider2D box) || c.destroyed || !box.enabled) continue;
                    // The box stays axis-aligned whatever the transform's rotation, while Unity's
                    // box collider turns with it.
                    Vector3 p = box.transform.position, s = box.transform.lossyScale;
                    float cx = p.x + box.offset.x * s.x, cy = p.y + box.offset.y * s.y;
                    float hx = Math.Abs(box.size.x * s.x) / 2f, hy = Math.Abs(box.size.y * s.y) / 2f;
                    if (!Slab(origin.x, d.x, cx - hx, cx + hx, out float inX, out float outX)) continue;
                    if (!Slab(origin.y, d.y, cy - hy, cy + hy, out float inY, out float outY)) continue;
                    float tIn = Math.Max(inX, inY), tOut = Math.Min(outX, outY);
                    if (tOut < tIn || tOut < 0f || tIn > distance) continue;
                    Vector2 normal;
                    if (tIn <= 0f) { tIn = 0f; normal = -d; }
                    else if (inX >= inY) normal = new Vector2(d.x > 0 ? -1f : 1f, 0f);
                    else normal = new Vector2(0f, d.y > 0 ? -1f : 1f);
                    if (tIn >= bestT) continue;
                    bestT = tIn;
                    best = new RaycastHit2D { point = origin + d * tIn, normal = normal, collider = box };
                }
            }
            return best;
        }

        static bool Slab(float o, float d, float min, float max, out float tIn, out float tOut)
        {
            if (Math.Abs(d) < 1e-9f)
            {
                tIn = float.NegativeInfinity; tOut = float.PositiveInfinity;
                return o >= min && o <= max;
            }
            float a = (min - o) / d, b = (max - o) / d;
            tIn = Math.Min(a, b); tOut = Math.Max(a, b);
            return true;
        }
    }
}
