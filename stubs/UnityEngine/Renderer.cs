// Stand-in for UnityEngine.Renderer (Unity engine): a drawn component with a sorting order.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }
}
