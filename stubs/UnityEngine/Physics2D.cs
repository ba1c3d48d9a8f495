// Stand-in for UnityEngine.Physics2D (Unity engine): a point query over the enabled box colliders of active objects.
namespace UnityEngine
{
    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            BoxCollider2D best = null;
            foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>())
            {
                if (box.enabled && box.Contains(origin) && (best == null || box.transform.position.z < best.transform.position.z))
                {
                    best = box;
                }
            }
            return new RaycastHit2D(best);
        }
    }
}
