// Stand-in for the DG.Tweening enums and delegates (DOTween): Ease, LoopType, LogBehaviour, TweenCallback, DOGetter, DOSetter.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InOutQuad,
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    public enum LogBehaviour
    {
        ErrorsOnly,
    }

    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
