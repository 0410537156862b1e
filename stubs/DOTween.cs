// Replaces the DOTween tweening library (DG.Tweening): tweens advanced by the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only three eases exist here, with OutQuad as the default as in DOTween, which offers many
    /// more.
    /// </summary>
    public enum Ease { Linear, OutQuad, InOutQuad }

    public abstract class Tween
    {
        internal float delay, duration, position;
        internal Ease ease = Ease.OutQuad;
        internal bool started, complete, killed, playing = true;
        internal TweenCallback onStart, onComplete;
        internal UnityEngine.Object target;

        internal abstract void Apply(float t);

        // Moves to a time (delay included); returns false once finished.
        internal bool Goto(float time, bool callbacks)
        {
            position = time;
            if (time < delay) return true;
            if (!started && (started = true) && callbacks) onStart?.Invoke();
            float t = duration <= 0 ? 1 : Mathf.Clamp01((time - delay) / duration);
            Apply(ease switch
            {
                Ease.Linear => t,
                Ease.InOutQuad => t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t),
                _ => 1 - (1 - t) * (1 - t)
            });
            if (t < 1) return true;
            complete = true;
            if (callbacks) onComplete?.Invoke();
            return false;
        }

        // Tweens on destroyed objects die, as in DOTween's safe mode.
        internal bool Tick(float dt) => !killed && !complete && !(target is object && !target) && (!playing || Goto(position + dt, true));

        public bool IsPlaying() => playing && !complete && !killed;

        // Jumps to the end; withCallbacks also fires the callbacks of a sequence's tweens.
        public void Complete(bool withCallbacks = false)
        {
            if (killed || complete) return;
            Finish(withCallbacks);
            killed = true;
        }

        internal virtual void Finish(bool withCallbacks) => Goto(delay + duration, true);

        /// <summary>
        /// Takes no complete argument, unlike DOTween's Kill(bool complete = false).
        /// </summary>
        public void Kill() => killed = true;
    }

    public abstract class Tweener : Tween
    {
        internal abstract void Reverse();
    }

    sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        T from, to;
        bool fromSet;

        public TweenerCore(Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            (this.getter, this.setter, this.lerp, to, this.duration) = (getter, setter, lerp, end, duration);
        }

        // From(): the end value becomes the start, the current value the end, and the target jumps to the start.
        internal override void Reverse()
        {
            (from, to, fromSet) = (to, getter(), true);
            setter(from);
        }

        internal override void Apply(float t)
        {
            if (!fromSet && (fromSet = true)) from = getter();
            setter(lerp(from, to, t));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();

        public Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Add((duration, t));
            duration += t.delay + t.duration;
            return this;
        }

        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) => Append(new TweenerCore<float>(() => 0, x => { }, 0, 0, Mathf.Lerp) { onComplete = callback });

        internal override void Apply(float t) { foreach (var (at, tw) in items) if (!tw.complete) tw.Goto(t * duration - at, true); }

        internal override void Finish(bool withCallbacks)
        {
            if (!started && (started = true)) onStart?.Invoke();
            foreach (var (_, tw) in items) if (!tw.complete) tw.Goto(tw.delay + tw.duration, withCallbacks);
            complete = true;
            onComplete?.Invoke();
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            return t;
        }

        /// <summary>
        /// Returns a plain Tweener, where DOTween returns a TweenerCore&lt;float, float,
        /// FloatOptions&gt;.
        /// </summary>
        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            Add(new TweenerCore<float>(getter, setter, endValue, duration, Mathf.Lerp));

        public static Sequence Sequence() => Add(new Sequence());

        internal static void Tick(float dt)
        {
            foreach (var t in tweens.ToArray()) if (!t.Tick(dt)) tweens.Remove(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }

        /// <summary>
        /// Takes no isRelative argument, unlike DOTween's From; as in DOTween by default, the
        /// target jumps to the start value at once.
        /// </summary>
        public static Tweener From(this Tweener t)
        {
            t.Reverse();
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Add<T>(UnityEngine.Object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp) =>
            DOTween.Add(new TweenerCore<T>(getter, setter, end, duration, lerp) { target = target });

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            Add(target, () => target.fillAmount, x => target.fillAmount = x, endValue, duration, Mathf.Lerp);

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            Add(target, () => target.color, x => target.color = x, endValue, duration, Color.Lerp);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            Add(target, () => target.rotation.e, x => target.rotation = Quaternion.Euler(x.x, x.y, x.z), endValue, duration, Vector3.Lerp);
    }
}
