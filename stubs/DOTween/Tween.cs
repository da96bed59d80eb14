// Stand-in for DOTween (namespace DG.Tweening): tweens and sequences that move their values over the engine's frame loop
// (EngineLoop's Update phase, scaled or unscaled time), ease, complete and are killed as DOTween does by default
// (play at once, ease OutQuad, kill on completion).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public delegate void TweenCallback();

    public enum UpdateType { Normal, Late, Fixed, Manual }

    /// <summary>
    /// Only part of DOTween's ease set is here; DOTween also has Quart, Quint, Expo, Circ, Elastic,
    /// Back, Bounce and Flash eases, among others.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic }

    public abstract class Tween
    {
        private static readonly List<Tween> s_active = new List<Tween>();
        private static bool s_hooked;

        private float _elapsed;
        internal Ease _ease = Ease.OutQuad;
        internal bool _independentUpdate;
        internal bool _playing = true;
        internal bool _complete;
        internal bool _killed;
        internal TweenCallback _onComplete;

        /// <summary>
        /// Nothing in this stub reads this value; in DOTween it sets the period of the Elastic and
        /// Flash eases.
        /// </summary>
        public float easePeriod;

        internal Tween()
        {
            if (!s_hooked)
            {
                s_hooked = true;
                EngineLoop.Register(EngineLoop.Phase.Update, UpdateAll);
                EngineLoop.Resetting += () => s_active.Clear();
            }
            s_active.Add(this);
        }

        internal abstract float Duration { get; }

        // Puts the tweened values where they are at this time of the tween (0..Duration).
        internal abstract void Render(float time);

        internal bool IsActive { get { return !_killed; } }

        internal float Eased(float time)
        {
            float duration = Duration;
            if (duration <= 0f) return 1f;
            return EaseCurve.Evaluate(_ease, Mathf.Clamp01(time / duration));
        }

        // Taken over by a sequence: it no longer updates on its own.
        internal void Nest() { s_active.Remove(this); }

        internal void Advance(float delta)
        {
            if (_killed || !_playing || _complete) return;
            _elapsed += delta;
            if (_elapsed < Duration)
            {
                Render(_elapsed);
                return;
            }
            Finish();
        }

        internal void Finish()
        {
            if (_killed || _complete) return;
            _elapsed = Duration;
            Render(Duration);
            _complete = true;
            _onComplete?.Invoke();
            Kill();
        }

        internal virtual void Kill()
        {
            _killed = true;
            s_active.Remove(this);
        }

        private static void UpdateAll()
        {
            foreach (Tween tween in s_active.ToArray())
            {
                tween.Advance(tween._independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() { }
    }

    // A tween of one value from where it is when the tween starts to an end value.
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        private readonly Func<T, float, T> _lerp;
        private readonly float _duration;
        private bool _started;
        private T _start;

        public ValueTweener(DOGetter<T> getter, DOSetter<T> setter, Func<T, float, T> lerpFromStart, float duration)
        {
            _getter = getter;
            _setter = setter;
            _lerp = lerpFromStart;
            _duration = duration;
        }

        internal override float Duration { get { return _duration; } }

        internal override void Render(float time)
        {
            if (!_started)
            {
                _started = true;
                _start = _getter();
            }
            _setter(_lerp(_start, Eased(time)));
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> _items = new List<KeyValuePair<float, Tween>>();
        private float _end;
        private float _lastStart;

        internal Sequence() { _ease = Ease.Linear; }

        internal override float Duration { get { return _end; } }

        internal void Add(Tween tween, float at)
        {
            tween.Nest();
            _items.Add(new KeyValuePair<float, Tween>(at, tween));
            _lastStart = at;
            _end = Math.Max(_end, at + tween.Duration);
        }

        internal void AddInterval(float interval) { _end += interval; }

        internal float End { get { return _end; } }

        internal override void Kill()
        {
            base.Kill();
            foreach (KeyValuePair<float, Tween> item in _items)
            {
                item.Value.Kill();
            }
        }

        internal float LastStart { get { return _lastStart; } }

        internal override void Render(float time)
        {
            float t = Duration <= 0f ? time : Eased(time) * Duration;
            foreach (KeyValuePair<float, Tween> item in _items)
            {
                Tween tween = item.Value;
                if (tween._killed || tween._complete || t < item.Key) continue;
                float local = t - item.Key;
                if (local >= tween.Duration) tween.Finish();
                else tween.Render(local);
            }
        }
    }

    internal static class EaseCurve
    {
        public static float Evaluate(Ease ease, float p)
        {
            if (p >= 1f) return 1f;
            if (p <= 0f) return 0f;
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InSine: return 1f - Mathf.Cos(p * Mathf.PI / 2f);
                case Ease.OutSine: return Mathf.Sin(p * Mathf.PI / 2f);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * p) - 1f) / 2f;
                case Ease.InQuad: return p * p;
                case Ease.InOutQuad: return p < 0.5f ? 2f * p * p : 1f - (-2f * p + 2f) * (-2f * p + 2f) / 2f;
                case Ease.InCubic: return p * p * p;
                case Ease.OutCubic: return 1f - (1f - p) * (1f - p) * (1f - p);
                case Ease.InOutCubic: return p < 0.5f ? 4f * p * p * p : 1f - (-2f * p + 2f) * (-2f * p + 2f) * (-2f * p + 2f) / 2f;
                default: return 1f - (1f - p) * (1f - p);
            }
        }
    }
}
