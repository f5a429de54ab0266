// Stand-in for DOTween (DG.Tweening; no DOTween here): the settings and control extension methods
// on tweens and the shortcut tweens on components that the game calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        /// <summary>Waits this long before the tween starts (takes its start values).</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.delay = delay;
            return t;
        }

        /// <summary>Plays the tween this many times (-1: forever).</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t != null)
            {
                t.loops = loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        /// <summary>isIndependentUpdate: the tween runs on unscaled time (ignores timeScale).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.unscaled = isIndependentUpdate;
            return t;
        }
    }

    /// <summary>Control of a tween; each does nothing on a null or killed tween.</summary>
    public static class TweenExtensions
    {
        /// <summary>Stops the tween for good (complete: jumps it to its end first).</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.IsActive())
                return;
            if (complete && !t.complete && t.loops >= 0)
                t.Goto(t.elapsed = t.Full);
            t.Die();
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }
    }

    /// <summary>Tweens of component values; each takes its start value when it starts.</summary>
    public static class ShortcutExtensions
    {
        static readonly System.Random shakeRandom = new System.Random(1);

        static Tweener Custom(object target, float duration, Action startup, Action<float> apply)
        {
            return DOTween.Add(new Tweener { target = target, duration = duration, startup = startup, apply = apply });
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float e)
        {
            return a + (b - a) * e;
        }

        static float Lerp(float a, float b, float e)
        {
            return a + (b - a) * e;
        }

        /// <summary>Kills every tween whose target is this component.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.position, v => target.position = v, endValue, duration, Lerp);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.position.x, x =>
            {
                var p = target.position;
                p.x = x;
                target.position = p;
            }, endValue, duration, Lerp);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.localScale.y, y =>
            {
                var s = target.localScale;
                s.y = y;
                target.localScale = s;
            }, endValue, duration, Lerp);
        }

        /// <summary>Turns to the end angles the shorter way round on each axis (RotateMode.Fast).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration,
            RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero, delta = Vector3.zero;
            return Custom(target, duration, () =>
            {
                start = target.eulerAngles;
                var d = endValue - start;
                delta = new Vector3(Wrap(d.x), Wrap(d.y), Wrap(d.z));
            }, e => target.eulerAngles = start + delta * e);
        }

        static float Wrap(float degrees)
        {
            return (degrees % 360f + 540f) % 360f - 180f;
        }

        /// <summary>
        /// Moves along straight lines from the current position through the way points at an even
        /// speed (the path mode and resolution only matter to curved paths and look-ahead).
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            var points = new Vector3[path.Length + 1];
            var lengths = new float[points.Length];
            return Custom(target, duration, () =>
            {
                points[0] = target.position;
                path.CopyTo(points, 1);
                for (int i = 1; i < points.Length; i++)
                    lengths[i] = lengths[i - 1] + (points[i] - points[i - 1]).magnitude;
            }, e =>
            {
                float d = e * lengths[lengths.Length - 1];
                int i = 1;
                while (i < points.Length - 1 && d > lengths[i])
                    i++;
                float span = lengths[i] - lengths[i - 1];
                target.position = Lerp(points[i - 1], points[i], span > 0f ? (d - lengths[i - 1]) / span : 1f);
            });
        }

        /// <summary>
        /// Shakes the camera's local position by up to strength around where it was, weaker over
        /// time when fadeOut, and puts it back at the end.
        /// </summary>
        public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3f,
            int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            var tr = target.transform;
            Vector3 start = Vector3.zero;
            return Custom(target, duration, () => start = tr.localPosition, e =>
            {
                float k = e >= 1f ? 0f : strength * (fadeOut ? 1f - e : 1f);
                tr.localPosition = start + new Vector3(Next() * k, Next() * k, 0f);
            }).SetEase(Ease.Linear);
        }

        static float Next()
        {
            return (float)(shakeRandom.NextDouble() * 2.0 - 1.0);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.Make(target, () => target.color, c => target.color = c, endValue, duration,
                (a, b, e) => a + (b - a) * e);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.color.a, a =>
            {
                var c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, Lerp);
        }

        /// <summary>Tweens fillAmount toward the end value as given (the Image clamps it).</summary>
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.fillAmount, f => target.fillAmount = f, endValue, duration, Lerp);
        }
    }
}
