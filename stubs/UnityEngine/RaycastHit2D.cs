// Stand-in for UnityEngine.RaycastHit2D (Unity engine): what a 2D ray hit; a null collider when nothing.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        private readonly Collider2D hitCollider;

        internal RaycastHit2D(Collider2D collider)
        {
            hitCollider = collider;
        }

        public Collider2D collider
        {
            get { return hitCollider; }
        }

        public Transform transform
        {
            get { return hitCollider != null ? hitCollider.transform : null; }
        }
    }
}
