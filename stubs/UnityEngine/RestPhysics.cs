// Stand-in for UnityEngine.Physics2D, Collider2D, BoxCollider2D, CircleCollider2D and RaycastHit2D (Unity 2D physics): a raycast tests the enabled colliders of active objects, with shapes taken from their transforms; nothing is simulated.
namespace UnityEngine
{
    /// <summary>
    /// A 2D shape on its GameObject. The base shape is empty; the subclasses give it an area.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        /// <summary>
        /// The shape's centre in world space: the transform's position plus the scaled offset.
        /// </summary>
        protected Vector2 WorldCenter
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Vector2(transform.position.x + offset.x * scale.x, transform.position.y + offset.y * scale.y);
            }
        }

        /// <summary>
        /// Whether the ray from origin along direction (unit length or zero) meets the shape within
        /// maxDistance, and at what distance; 0 when origin is inside.
        /// </summary>
        internal virtual bool Cast(Vector2 origin, Vector2 direction, float maxDistance, out float distance)
        {
            distance = 0f;
            return false;
        }
    }

    /// <summary>
    /// An axis-aligned box of size around the centre, scaled by the transform (rotation ignored).
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal override bool Cast(Vector2 origin, Vector2 direction, float maxDistance, out float distance)
        {
            Vector3 scale = transform.lossyScale;
            Vector2 center = WorldCenter;
            float[] min = { center.x - System.Math.Abs(size.x * scale.x) / 2f, center.y - System.Math.Abs(size.y * scale.y) / 2f };
            float[] max = { center.x + System.Math.Abs(size.x * scale.x) / 2f, center.y + System.Math.Abs(size.y * scale.y) / 2f };
            float[] from = { origin.x, origin.y };
            float[] step = { direction.x, direction.y };
            float enter = 0f;
            float exit = maxDistance;
            distance = 0f;
            for (int axis = 0; axis < 2; axis++)
            {
                if (step[axis] == 0f)
                {
                    if (from[axis] < min[axis] || from[axis] > max[axis])
                    {
                        return false;
                    }
                    continue;
                }

                float near = (min[axis] - from[axis]) / step[axis];
                float far = (max[axis] - from[axis]) / step[axis];
                enter = System.Math.Max(enter, System.Math.Min(near, far));
                exit = System.Math.Min(exit, System.Math.Max(near, far));
            }

            distance = enter;
            return enter <= exit;
        }
    }

    /// <summary>
    /// A circle of radius around the centre, scaled by the larger of the transform's x and y scale.
    /// </summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override bool Cast(Vector2 origin, Vector2 direction, float maxDistance, out float distance)
        {
            Vector3 scale = transform.lossyScale;
            float r = radius * System.Math.Max(System.Math.Abs(scale.x), System.Math.Abs(scale.y));
            Vector2 center = WorldCenter;
            float dx = origin.x - center.x;
            float dy = origin.y - center.y;
            float c = dx * dx + dy * dy - r * r;
            distance = 0f;
            if (c <= 0f)
            {
                return true;
            }

            // Solves |origin + t * direction - center| = r for the nearest t >= 0.
            float b = dx * direction.x + dy * direction.y;
            float disc = b * b - c;
            if (b >= 0f || disc < 0f)
            {
                return false;
            }

            distance = -b - (float)System.Math.Sqrt(disc);
            return distance <= maxDistance;
        }
    }

    public struct RaycastHit2D
    {
        /// <summary>
        /// Null when nothing was hit.
        /// </summary>
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return Raycast(origin, direction, float.PositiveInfinity);
        }

        /// <summary>
        /// The nearest enabled collider of an active object that the ray meets; one containing
        /// origin is hit at distance 0, the only kind a zero direction can hit.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            float length = (float)System.Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            Vector2 unit = length > 0f ? new Vector2(direction.x / length, direction.y / length) : Vector2.zero;
            RaycastHit2D best = new RaycastHit2D();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                float hitDistance;
                if (collider.isActiveAndEnabled && collider.Cast(origin, unit, distance, out hitDistance) && (best.collider == null || hitDistance < best.distance))
                {
                    best = new RaycastHit2D { collider = collider, distance = hitDistance, point = origin + unit * hitDistance };
                }
            }

            return best;
        }
    }
}
