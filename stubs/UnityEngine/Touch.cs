// Stand-in for UnityEngine.Touch and TouchPhase (Unity engine): one finger on the screen.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Ended
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }
}
