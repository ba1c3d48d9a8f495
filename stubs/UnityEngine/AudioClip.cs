// Stand-in for UnityEngine.AudioClip (Unity engine): a named sound resource with its length in seconds.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float length = 1f;
    }
}
