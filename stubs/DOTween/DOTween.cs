// Stand-in for DOTween (DG.Tweening): a small working tween engine; tweens advance in the Update of a kept object.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // The kept component whose Update advances every tween.
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }

        private void OnDestroy()
        {
            DOTween.Clear(this);
        }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This stub has only these eases, and Linear is its first value. DOTween's Ease starts with
    /// Unset and also has more curves, such as the Quart, Expo, Circ, Elastic and Bounce ones, plus
    /// InBack and InOutBack.
    /// </summary>
    public enum Ease
    {
        Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuint, OutQuint, InOutQuint, OutBack
    }

    /// <summary>
    /// Fast is the only mode in this stub. DOTween also has FastBeyond360, WorldAxisAdd and
    /// LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast }

    public static class DOTween
    {
        // New tweens run on unscaled time when this is true (SetUpdate changes it per tween).
        public static bool defaultTimeScaleIndependent;

        private static DOTweenComponent component;
        private static readonly List<Tween> tweens = new List<Tween>();

        public static void Init()
        {
            if (component != null) return;
            GameObject go = new GameObject("[DOTween]");
            component = go.AddComponent<DOTweenComponent>();
            UnityEngine.Object.DontDestroyOnLoad(go);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Create(getter, setter, endValue, duration, null);
        }

        internal static ValueTweener<float> Create(DOGetter<float> getter, DOSetter<float> setter, float endValue,
            float duration, UnityEngine.Object target)
        {
            return Add(new ValueTweener<float>(getter, setter, endValue, (a, b, t) => a + (b - a) * t), duration, target);
        }

        internal static ValueTweener<Vector3> Create(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue,
            float duration, UnityEngine.Object target)
        {
            return Add(new ValueTweener<Vector3>(getter, setter, endValue, (a, b, t) => a + (b - a) * t), duration, target);
        }

        private static T Add<T>(T tween, float duration, UnityEngine.Object target) where T : Tween
        {
            Init();
            tween.duration = duration;
            tween.target = target;
            tween.hasTarget = (object)target != null;
            tween.isIndependentUpdate = defaultTimeScaleIndependent;
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed) continue;
                try
                {
                    tween.Advance(tween.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
                }
                catch (Exception e)
                {
                    tween.killed = true;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static int KillTarget(object target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.killed && ReferenceEquals(tween.target, target))
                {
                    tween.KillTween(complete);
                    count++;
                }
            }
            return count;
        }

        // The kept component went away (e.g. a host reset): its tweens go with it.
        internal static void Clear(DOTweenComponent destroyed)
        {
            if (!ReferenceEquals(component, destroyed)) return;
            foreach (Tween tween in tweens) tween.killed = true;
            tweens.Clear();
            component = null;
        }
    }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal bool hasTarget;
        internal bool isIndependentUpdate;
        internal float duration;
        internal float delay;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool killed;
        private bool started;
        private float elapsed;

        // Reads the start value (first update after the delay) and applies the eased position (1 = the end value).
        internal abstract void Startup();
        internal abstract void Apply(float easedPosition, bool atEnd);

        internal void Advance(float dt)
        {
            if (hasTarget && target == null)
            {
                killed = true;
                return;
            }
            elapsed += dt;
            if (elapsed < delay) return;
            if (!started)
            {
                started = true;
                Startup();
            }
            float time = elapsed - delay;
            bool done = time >= duration;
            Apply(done ? 1f : Evaluate(ease, time / duration), done);
            if (done)
            {
                killed = true;
                if (onComplete != null) onComplete();
            }
        }

        internal void KillTween(bool complete)
        {
            if (killed) return;
            killed = true;
            if (complete)
            {
                if (!started)
                {
                    started = true;
                    Startup();
                }
                Apply(1f, true);
                if (onComplete != null) onComplete();
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float halfPi = Mathf.PI * 0.5f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Mathf.Cos(t * halfPi);
                case Ease.OutSine: return Mathf.Sin(t * halfPi);
                case Ease.InOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -0.5f * ((2f * t - 1f) * (2f * t - 3f) - 1f);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
                case Ease.InOutCubic:
                    if (t < 0.5f) return 4f * t * t * t;
                    t = 2f * t - 2f;
                    return 0.5f * (t * t * t + 2f);
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: t -= 1f; return t * t * t * t * t + 1f;
                case Ease.InOutQuint:
                    if (t < 0.5f) return 16f * t * t * t * t * t;
                    t = 2f * t - 2f;
                    return 0.5f * (t * t * t * t * t + 2f);
                case Ease.OutBack:
                    const float s = 1.70158f;
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
            }
            return t;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    // A tween of one value from the getter's value at startup to the end value.
    internal class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private T startValue;
        private T endValue;
        // Optional: turns the start value into the end value to reach (rotation's shortest way).
        internal Func<T, T> endFromStart;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
        }

        internal override void Startup()
        {
            startValue = getter();
            if (endFromStart != null) endValue = endFromStart(startValue);
        }

        internal override void Apply(float easedPosition, bool atEnd)
        {
            setter(atEnd ? endValue : lerp(startValue, endValue, easedPosition));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        // true: the tween runs on unscaled time.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t)
        {
            return !t.killed;
        }

        /// <summary>
        /// This stub has no pause, so any tween that has not been killed counts as playing, the
        /// same as IsActive. In DOTween, a paused tween is active but not playing.
        /// </summary>
        public static bool IsPlaying(this Tween t)
        {
            return !t.killed;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            t.KillTween(complete);
        }
    }
}
