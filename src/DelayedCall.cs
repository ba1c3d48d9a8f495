/*
 * Runs a callback after a delay, as a tween of a dummy value, so the returned tween can be killed.
 */
using DG.Tweening;

public static class DelayedCall
{
    public static Tween To(float delay, TweenCallback callback)
    {
        float tweenValue = 0;
        return DOTween.To(() => tweenValue, x => tweenValue = x, 1f, delay).OnComplete(callback);
    }
}
