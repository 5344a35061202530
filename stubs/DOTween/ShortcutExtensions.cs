// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions) on Transform: DOScale, DOLocalMove,
// DOLocalMoveX and DOLocalRotate, each a Tweener that moves the value from where it is when the tween starts.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () =>
            {
                var from = target.localScale;
                return t => target.localScale = from + (endValue - from) * t;
            }));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// DOTween's DOLocalMove also takes an optional snapping argument; this stub has none and
        /// never rounds the value.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () =>
            {
                var from = target.localPosition;
                return t => target.localPosition = from + (endValue - from) * t;
            }));
        }

        /// <summary>
        /// Likewise no snapping argument, unlike DOTween's DOLocalMoveX.
        /// </summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () =>
            {
                float from = target.localPosition.x;
                return t =>
                {
                    var p = target.localPosition;
                    p.x = from + (endValue - from) * t;
                    target.localPosition = p;
                };
            }));
        }

        // Each angle turns the short way round, as DOTween's default RotateMode.Fast does.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () =>
            {
                var from = target.localEulerAngles;
                var by = new Vector3(Turn(from.x, endValue.x), Turn(from.y, endValue.y), Turn(from.z, endValue.z));
                return t => target.localEulerAngles = t >= 1f ? endValue : from + by * t;
            }));
        }

        private static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }
    }
}
