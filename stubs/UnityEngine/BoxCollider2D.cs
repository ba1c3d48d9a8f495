// Stand-in for UnityEngine.BoxCollider2D (Unity engine): a box of the given size around its object's position.
using System;

namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal bool Contains(Vector2 point)
        {
            Vector3 centre = transform.position;
            Vector3 scale = transform.localScale;
            return Math.Abs(point.x - centre.x) <= Math.Abs(size.x * scale.x) / 2f
                && Math.Abs(point.y - centre.y) <= Math.Abs(size.y * scale.y) / 2f;
        }
    }
}
