// Stand-in for UnityEngine.Sprite (Unity engine): a named image resource with its pixel size.
namespace UnityEngine
{
    public class Sprite : Object
    {
        internal float Width;
        internal float Height;
    }
}
