// Stand-in for DG.Tweening.Tweener (DOTween): a tween that moves one value from its start (read when it starts) to an end value.
using System;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        internal Tweener(object target, float duration, Func<Action<float>> begin) : base(target, duration, begin)
        {
            DOTween.Add(this);
        }
    }
}
