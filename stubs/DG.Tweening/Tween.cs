// Stand-in for DG.Tweening.Tween (DOTween): a timed animation advanced by DOTween's manager after the components' Updates.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal TweenCallback onPlay;
        internal TweenCallback onUpdate;

        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true;

        private Func<Action<float>> _begin;
        private Action<float> _apply;
        private bool _started;
        private float _elapsed;

        internal Tween(object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            _begin = begin;
        }

        /// <summary>
        /// Takes no complete flag; DOTween's Kill(true) first jumps the tween to its end and fires
        /// onComplete.
        /// </summary>
        public void Kill()
        {
            active = false;
        }

        internal bool TargetDestroyed
        {
            get
            {
                var obj = target as UnityEngine.Object;
                return !ReferenceEquals(obj, null) && obj == null;
            }
        }

        private void Start()
        {
            if (_started)
            {
                return;
            }
            _started = true;
            _apply = _begin();
            Call(onPlay);
        }

        internal void Step(float dt)
        {
            if (TargetDestroyed)
            {
                active = false;
                return;
            }
            if (!_started)
            {
                delay -= dt;
                if (delay > 0f)
                {
                    return;
                }
                dt = -delay;
                Start();
                if (!active)
                {
                    return;
                }
            }
            _elapsed += dt;
            bool done;
            int loop;
            float frac;
            if (duration <= 0f)
            {
                done = loops >= 0;
                loop = loops > 0 ? loops - 1 : 0;
                frac = 1f;
            }
            else
            {
                if (loops < 0)
                {
                    _elapsed %= 2f * duration;
                }
                done = loops >= 0 && _elapsed >= duration * loops;
                if (done)
                {
                    loop = loops - 1;
                    frac = 1f;
                }
                else
                {
                    loop = (int)(_elapsed / duration);
                    frac = _elapsed / duration - loop;
                }
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                frac = 1f - frac;
            }
            _apply(Evaluate(frac));
            Call(onUpdate);
            if (done && active)
            {
                active = false;
                Call(onComplete);
            }
        }

        private float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                default:
                    return t * (2f - t);
            }
        }

        private static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
