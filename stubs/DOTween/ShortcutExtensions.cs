// Stand-in for DOTween's shortcut extensions (DG.Tweening): tweens on transforms, audio volume and UI colour alpha.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// The real DOMove, DOMoveY and DOLocalMoveY take an optional snapping argument that rounds
        /// values to whole numbers. These stubs take no such argument, so a call that passes one
        /// does not compile here.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Create(() => target.position, x => target.position = x, endValue, duration, target);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Create(() => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration, target);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Create(() => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration, target);
        }

        // Fast: each euler angle turns the short way (at most 180 degrees) from the start rotation to endValue.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            ValueTweener<Vector3> tween = DOTween.Create(() => target.eulerAngles, x => target.rotation = Quaternion.Euler(x),
                endValue, duration, target);
            tween.endFromStart = start => new Vector3(
                start.x + ShortAngle(endValue.x - start.x),
                start.y + ShortAngle(endValue.y - start.y),
                start.z + ShortAngle(endValue.z - start.z));
            return tween;
        }

        private static float ShortAngle(float delta)
        {
            delta %= 360f;
            if (delta > 180f) delta -= 360f;
            else if (delta < -180f) delta += 360f;
            return delta;
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Create(() => target.localScale, x => target.localScale = x, endValue, duration, target);
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return DOTween.Create(() => target.volume, x => target.volume = x, endValue, duration, target);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Create(() => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, target);
        }

        // Kills the tweens whose target is this component; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }
    }
}
