// Stand-in for DG.Tweening.DOTween (DOTween): creates generic tweens and runs every tween once a frame after the components' Updates.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static bool _hooked;

        /// <summary>
        /// Ignores all three options, which DOTween applies as its recycling, safe mode and logging
        /// settings; here it only hooks the per-frame update.
        /// </summary>
        public static void Init(bool? recycleAllByDefault, bool? useSafeMode, LogBehaviour? logBehaviour)
        {
            Hook();
        }

        // A getter's closure that is a UnityEngine.Object (a component's own field) becomes the target: Kill(this) stops it.
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(getter.Target as UnityEngine.Object, duration, () =>
            {
                var start = getter();
                return k => setter(start + (endValue - start) * k);
            });
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return new Tweener(getter.Target as UnityEngine.Object, duration, () =>
            {
                var start = getter().a;
                return k =>
                {
                    var c = getter();
                    c.a = start + (endValue - start) * k;
                    setter(c);
                };
            });
        }

        /// <summary>
        /// Matches by target reference only and takes no complete flag; DOTween also kills tweens
        /// whose id equals targetOrId.
        /// </summary>
        public static int Kill(object targetOrId)
        {
            int count = 0;
            foreach (var tween in _tweens.ToArray())
            {
                if (tween.active && ReferenceEquals(tween.target, targetOrId) && targetOrId != null)
                {
                    tween.Kill();
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Ignores destroy; in DOTween, true also destroys its own manager object.
        /// </summary>
        public static void Clear(bool destroy)
        {
            foreach (var tween in _tweens)
            {
                tween.active = false;
            }
            _tweens.Clear();
        }

        internal static void Add(Tween tween)
        {
            Hook();
            _tweens.Add(tween);
        }

        private static void Hook()
        {
            if (!_hooked)
            {
                _hooked = true;
                Engine.AfterUpdate += Update;
            }
        }

        private static void Update()
        {
            float dt = Time.deltaTime;
            foreach (var tween in _tweens.ToArray())
            {
                if (!tween.active)
                {
                    continue;
                }
                try
                {
                    tween.Step(dt);
                }
                catch (Exception e)
                {
                    tween.active = false;
                    Debug.LogException(e);
                }
            }
            _tweens.RemoveAll(t => !t.active);
        }
    }
}
