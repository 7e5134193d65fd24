// Stand-in for UnityEngine's physics queries (the engine is not rebuilt): box colliders and a ray test against them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal static readonly List<Collider> Live = new List<Collider>();

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        internal override void RunAwake()
        {
            if (!Live.Contains(this))
            {
                Live.Add(this);
            }
        }

        internal override void MarkDestroyed()
        {
            base.MarkDestroyed();
            Live.Remove(this);
        }
    }

    public sealed class BoxCollider : Collider
    {
        /// <summary>
        /// Unlike Unity, center and size cannot be set here, so every box is a unit cube scaled by
        /// the transform.
        /// </summary>
        public Vector3 center { get; } = Vector3.zero;

        public Vector3 size { get; } = Vector3.one;

        // World-space box (rotation ignored: an axis-aligned stand-in).
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
    }

    public struct Bounds
    {
        public Bounds(Vector3 p_center, Vector3 p_size)
        {
            center = p_center;
            size = p_size;
        }

        public Vector3 center { get; set; }

        public Vector3 size { get; set; }

        public Vector3 min => center - size * 0.5f;

        public Vector3 max => center + size * 0.5f;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public float distance { get; set; }
    }

    public static class Physics
    {
        // Nearest hit of the ray against the active colliders whose layer is in p_layerMask.
        public static bool Raycast(Vector3 p_origin, Vector3 p_direction, out RaycastHit p_hit, float p_maxDistance, int p_layerMask)
        {
            p_hit = default;
            Vector3 direction = p_direction / p_direction.magnitude;
            bool found = false;
            foreach (Collider collider in Collider.Live)
            {
                if (!collider.gameObject.activeInHierarchy || (p_layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                if (IntersectBox(collider.bounds, p_origin, direction, out float distance) && distance <= p_maxDistance && (!found || distance < p_hit.distance))
                {
                    found = true;
                    p_hit = new RaycastHit { point = p_origin + direction * distance, distance = distance };
                }
            }
            return found;
        }

        // Slab test of a ray against an axis-aligned box.
        private static bool IntersectBox(Bounds p_bounds, Vector3 p_origin, Vector3 p_direction, out float p_distance)
        {
            // With near starting at 0, a ray whose origin is inside a box hits it at distance 0,
            // whereas Unity reports no hit for a collider containing the origin.
            float near = 0f;
            float far = float.MaxValue;
            float[] origin = { p_origin.x, p_origin.y, p_origin.z };
            float[] direction = { p_direction.x, p_direction.y, p_direction.z };
            float[] min = { p_bounds.min.x, p_bounds.min.y, p_bounds.min.z };
            float[] max = { p_bounds.max.x, p_bounds.max.y, p_bounds.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(direction[i]) < 1e-8f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i])
                    {
                        p_distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - origin[i]) / direction[i];
                float t2 = (max[i] - origin[i]) / direction[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            p_distance = near;
            return near <= far;
        }
    }
}
