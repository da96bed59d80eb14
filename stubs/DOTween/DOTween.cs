// Stand-in for DOTween's entry points and extension methods (DG.Tweening: DOTween, DOVirtual, the settings, control and
// shortcut extensions of the core and its UI and Physics2D modules), building the tweens of Tween.cs.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() { return new Sequence(); }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(getter, setter, (start, e) => start + (endValue - start) * e, duration);
        }

        // Tweens only the alpha of a colour, leaving the rest as it is at each step.
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(() => getter().a, a =>
            {
                Color c = getter();
                c.a = a;
                setter(c);
            }, (start, e) => start + (endValue - start) * e, duration);
        }

        internal static Tweener Vector(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(getter, setter, (start, e) => start + (endValue - start) * e, duration);
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.AddInterval(delay);
            sequence._independentUpdate = ignoreTimeScale;
            sequence._onComplete = callback;
            return sequence;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t._ease = ease;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t._independentUpdate = isIndependentUpdate;
            return t;
        }

        /// <summary>
        /// The update type is ignored: every tween in this stub advances in the engine loop's
        /// Update phase, whereas DOTween runs a tween in LateUpdate, FixedUpdate or only on manual
        /// update as the UpdateType asks.
        /// </summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween
        {
            t._independentUpdate = isIndependentUpdate;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t, s.End);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Add(t, s.LastStart);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AddInterval(interval);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.IsActive) return;
            if (complete) t.Finish();
            t.Kill();
        }

        public static void Complete(this Tween t) { t.Finish(); }

        public static T Play<T>(this T t) where T : Tween
        {
            t._playing = true;
            return t;
        }

        public static void PlayForward(this Tween t) { t._playing = true; }

        public static bool IsPlaying(this Tween t) { return t.IsActive && t._playing && !t._complete; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Vector(() => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = snapping ? Mathf.Round(y) : y;
                target.position = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Quaternion end = Quaternion.Euler(endValue);
            return new ValueTweener<Quaternion>(() => target.rotation, r => target.rotation = r, (start, e) => Quaternion.Slerp(start, end, e), duration);
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return DOTween.ToAlpha(() => target.color, c => target.color = c, endValue, duration);
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(() => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.ToAlpha(() => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new ValueTweener<Color>(() => target.color, c => target.color = c, (start, e) => Color.Lerp(start, endValue, e), duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return new ValueTweener<Vector2>(() => target.sizeDelta, v => target.sizeDelta = v, (start, e) => Vector2.Lerp(start, endValue, e), duration);
        }

        // Writes the end text out from its start, a share of its characters at a time.
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            string end = endValue ?? "";
            return DOTween.To(() => 0f, p => target.text = end.Substring(0, Mathf.RoundToInt(p * end.Length)), 1f, duration).SetEase(Ease.Linear);
        }
    }

    public static class DOTweenModulePhysics2D
    {
        public static Tweener DOMove(this Rigidbody2D target, Vector2 endValue, float duration)
        {
            // The stub writes the body's position directly each step, while DOTween's Physics2D
            // module moves the body through Rigidbody2D.MovePosition.
            return new ValueTweener<Vector2>(() => target.position, v => target.position = v, (start, e) => Vector2.Lerp(start, endValue, e), duration);
        }
    }
}

// The game imports this namespace and takes nothing from it; a namespace exists for another assembly only if it holds a type.
namespace DG.Tweening.Plugins.Options
{
    internal static class NamespaceMarker { }
}
