// Stand-in for Unity's 2D physics: RaycastAll finds the enabled polygon colliders that contain a point.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        internal virtual bool Contains(Vector2 point) => false;
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        internal override bool Contains(Vector2 point)
        {
            Vector3 at = transform.position;
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                Vector2 a = new Vector2(points[i].x + at.x, points[i].y + at.y);
                Vector2 b = new Vector2(points[j].x + at.x, points[j].y + at.y);
                if ((a.y > point.y) != (b.y > point.y) && point.x < (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x)
                    inside = !inside;
            }
            return inside;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Direction and distance are ignored, and only colliders that contain the origin are hit,
        /// unlike Unity, which casts a ray along the direction.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            var hits = new List<RaycastHit2D>();
            foreach (Component c in Engine.Components.ToArray())
            {
                if (c is Collider2D collider && !c.destroyed && collider.isActiveAndEnabled && collider.Contains(origin))
                    hits.Add(new RaycastHit2D { collider = collider });
            }
            return hits.ToArray();
        }
    }
}
