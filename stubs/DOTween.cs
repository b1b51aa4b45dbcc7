// Working replacement for DOTween (DG.Tweening): tweens and sequences that move their values
// frame by frame in scaled or unscaled time, with ease, delay, loops, completion callbacks and
// the shortcuts the game uses. Punches and shakes end where they began.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>
    /// Only part of DOTween's Ease list exists in this stub, and Evaluate sends Unset and every
    /// value it does not list to the out-quad curve.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InBack, OutBack }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, started;
        internal int loops = 1;
        internal TweenCallback onComplete;
        public bool active { get; internal set; } = true;

        internal float fullDuration => delay + duration;
        internal abstract void Begin();
        internal abstract void Apply(float time);

        // Advances by dt; false once the tween is over.
        internal bool Tick(float dt)
        {
            if (!active) return false;
            if (target is Object o && !o) return active = false;
            elapsed += dt;
            if (elapsed < delay) return true;
            if (!started) { started = true; Begin(); }
            var time = elapsed - delay;
            if (loops < 0 || time < duration * loops)
            {
                Apply(duration <= 0 ? duration : time % duration);
                return true;
            }
            Complete();
            return false;
        }

        internal void Complete()
        {
            if (!active) return;
            if (!started) { started = true; Begin(); }
            Apply(duration);
            active = false;
            onComplete?.Invoke();
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - (-2 * t + 2) * (-2 * t + 2) / 2;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1 + c3 * (t - 1) * (t - 1) * (t - 1) + c1 * (t - 1) * (t - 1);
                default: return t * (2 - t);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Action _begin;
        readonly Action<float> _apply;

        internal Tweener(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            _begin = begin;
            _apply = apply;
        }

        internal override void Begin() => _begin();
        internal override void Apply(float time) => _apply(duration <= 0 ? 1 : Evaluate(ease, time / duration));
    }

    public class Sequence : Tween
    {
        readonly List<Tween> _tweens = new List<Tween>();

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween tween)
        {
            DOTween.tweens.Remove(tween);
            _tweens.Add(tween);
            duration += tween.fullDuration;
            return this;
        }

        internal override void Begin() { }

        internal override void Apply(float time)
        {
            var offset = 0f;
            foreach (var t in _tweens)
            {
                if (time < offset + t.delay) break;
                if (!t.started) { t.started = true; t.Begin(); }
                t.Apply(Mathf.Min(time - offset - t.delay, t.duration));
                offset += t.fullDuration;
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }

        internal static Tweener To(object target, float duration, Action begin, Action<float> apply) =>
            Add(new Tweener(target, duration, begin, apply));

        internal static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in tweens.ToList())
                if (!t.Tick(t.unscaled ? unscaledDeltaTime : deltaTime)) tweens.Remove(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T Play<T>(this T t) where T : Tween => t;
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitForTween(t);

        class WaitForTween : CustomYieldInstruction
        {
            readonly Tween _tween;
            public WaitForTween(Tween tween) { _tween = tween; }
            public override bool keepWaiting => _tween.active;
        }
    }

    public static class TweenExtensions
    {
        // Stops the tween where it is, as DOTween's Kill does; the next tick drops it.
        public static void Kill(this Tween t) => t.active = false;
    }

    public static class ShortcutExtensions
    {
        static Tweener Vector(object target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, float, Vector3> at)
        {
            var start = Vector3.zero;
            return DOTween.To(target, duration, () => start = get(), p => set(at(start, p)));
        }

        static Tweener To(object target, Vector3 end, float duration, Func<Vector3> get, Action<Vector3> set) =>
            Vector(target, duration, get, set, (start, p) => Vector3.LerpUnclamped(start, end, p));

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            To(t, endValue, duration, () => t.localScale, v => t.localScale = v);

        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);

        /// <summary>
        /// snapping is ignored in this stub, whereas DOTween rounds the tweened values to whole
        /// numbers when it is true.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            To(t, endValue, duration, () => t.anchoredPosition, v => t.anchoredPosition = v);

        /// <summary>
        /// snapping is ignored here too, unlike DOTween, which rounds to whole numbers when it is
        /// set.
        /// </summary>
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false) =>
            Vector(t, duration, () => t.anchoredPosition, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v.y),
                (start, p) => new Vector3(0, start.y + (endValue - start.y) * p));

        /// <summary>
        /// snapping is ignored here as well, unlike DOTween, which rounds to whole numbers when it
        /// is set.
        /// </summary>
        public static Tweener DOAnchorMin(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            To(t, endValue, duration, () => t.anchorMin, v => t.anchorMin = v);

        // Out to start + punch and back, vibrato times, dying away to the start.
        static Vector3 Punch(Vector3 start, Vector3 punch, int vibrato, float p) =>
            start + punch * ((1 - p) * Mathf.Sin(p * Mathf.PI * (vibrato + 0.5f)));

        /// <summary>
        /// elasticity is ignored in this stub: the punch always swings as far past the start as
        /// toward the punch, which DOTween does only at elasticity 1, while lower values in DOTween
        /// shorten that swing back past the start.
        /// </summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Vector(t, duration, () => t.localScale, v => t.localScale = v, (start, p) => Punch(start, punch, vibrato, p)).SetEase(Ease.Linear);

        /// <summary>
        /// elasticity is ignored here as in DOPunchScale, so the rotation always swings fully to
        /// both sides, as DOTween does only at elasticity 1.
        /// </summary>
        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            var start = Quaternion.identity;
            return DOTween.To(t, duration, () => start = t.localRotation, p =>
            {
                var angles = Punch(Vector3.zero, punch, vibrato, p);
                t.localRotation = start * Quaternion.Euler(angles.x, angles.y, angles.z);
            }).SetEase(Ease.Linear);
        }

        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10)
        {
            var angle = UnityEngine.Random.value * 360;
            return Vector(t, duration, () => t.position, v => t.position = v, (start, p) =>
            {
                var a = (angle + Mathf.FloorToInt(p * vibrato) * 137) * Mathf.Deg2Rad;
                return start + new Vector3(Mathf.Cos(a), Mathf.Sin(a)) * (strength * (1 - p));
            }).SetEase(Ease.Linear);
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            var start = 0f;
            return DOTween.To(g, duration, () => start = g.color.a, p =>
            {
                var c = g.color;
                c.a = start + (endValue - start) * p;
                g.color = c;
            });
        }

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            var start = 0f;
            return DOTween.To(g, duration, () => start = g.alpha, p => g.alpha = start + (endValue - start) * p);
        }

        // Completes every tween on this target at once, as DOTween's DOComplete does; returns how many.
        public static int DOComplete(this Component target)
        {
            var ours = DOTween.tweens.Where(t => ReferenceEquals(t.target, target) && t.loops >= 0).ToList();
            foreach (var t in ours)
            {
                t.Complete();
                DOTween.tweens.Remove(t);
            }
            return ours.Count;
        }
    }
}
