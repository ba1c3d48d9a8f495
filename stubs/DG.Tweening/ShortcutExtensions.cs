// Stand-in for DG.Tweening.ShortcutExtensions (DOTween, with its UI and TextMeshPro modules): tweens of transforms and UI graphics (images, texts).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, duration, () => target.position, v => target.position = v, endValue);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Axis(target, duration, () => target.position, v => target.position = v, 0, endValue);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Axis(target, duration, () => target.position, v => target.position = v, 1, endValue);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Axis(target, duration, () => target.localPosition, v => target.localPosition = v, 1, endValue);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var start = target.localEulerAngles;
                var delta = new Vector3(Shortest(endValue.x - start.x), Shortest(endValue.y - start.y), Shortest(endValue.z - start.z));
                return k => target.localEulerAngles = start + delta * k;
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return Anchored(target, duration, 0, endValue);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Anchored(target, duration, 1, endValue);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return ColorTween(target, duration, () => target.color, c => target.color = c, endValue, false);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ColorTween(target, duration, () => target.color, c => target.color = c, new Color(0f, 0f, 0f, endValue), true);
        }

        // The game kills without completing (complete is false or left out).
        public static int DOKill(this Component target, bool complete = false)
        {
            // The complete argument is ignored here, unlike DOTween, where true first brings each
            // tween to its end before killing it.
            return DOTween.Kill(target);
        }

        private static Tweener Vector(Component target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            return new Tweener(target, duration, () =>
            {
                var start = get();
                return k => set(start + (end - start) * k);
            });
        }

        private static Tweener Axis(Component target, float duration, Func<Vector3> get, Action<Vector3> set, int axis, float end)
        {
            return new Tweener(target, duration, () =>
            {
                var start = axis == 0 ? get().x : get().y;
                return k =>
                {
                    var v = get();
                    if (axis == 0)
                    {
                        v.x = start + (end - start) * k;
                    }
                    else
                    {
                        v.y = start + (end - start) * k;
                    }
                    set(v);
                };
            });
        }

        private static Tweener Anchored(RectTransform target, float duration, int axis, float end)
        {
            return new Tweener(target, duration, () =>
            {
                var start = axis == 0 ? target.anchoredPosition.x : target.anchoredPosition.y;
                return k =>
                {
                    var v = target.anchoredPosition;
                    if (axis == 0)
                    {
                        v.x = start + (end - start) * k;
                    }
                    else
                    {
                        v.y = start + (end - start) * k;
                    }
                    target.anchoredPosition = v;
                };
            });
        }

        private static Tweener ColorTween(Component target, float duration, Func<Color> get, Action<Color> set, Color end, bool alphaOnly)
        {
            return new Tweener(target, duration, () =>
            {
                var s = get();
                return k =>
                {
                    var c = alphaOnly ? get() : new Color(s.r + (end.r - s.r) * k, s.g + (end.g - s.g) * k, s.b + (end.b - s.b) * k, 0f);
                    c.a = s.a + (end.a - s.a) * k;
                    set(c);
                };
            });
        }

        private static float Shortest(float delta)
        {
            delta %= 360f;
            return delta > 180f ? delta - 360f : delta <= -180f ? delta + 360f : delta;
        }
    }
}
