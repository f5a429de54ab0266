// Stand-in for DOTween (DG.Tweening; no DOTween here): the DOTween entry class, the ease curves
// and the hidden updater that advances every tween each frame by scaled (or unscaled) delta time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        /// <summary>
        /// Only these seven eases exist here, and their numeric values differ from DOTween's Ease,
        /// which starts with Unset before Linear and has many more curves.
        /// </summary>
        Linear, OutSine, InOutSine, OutQuad, OutCubic, InBack, OutBack
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenUpdater updater;

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e);
        }

        public static Tweener To(Func<Vector2> getter, Action<Vector2> setter, Vector2 endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e);
        }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e);
        }

        /// <summary>Kills every tween.</summary>
        public static int KillAll()
        {
            // Takes no complete flag, unlike DOTween's KillAll(bool complete = false), so this
            // stub can't jump tweens to their end before killing them.
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && t.parent == null)
                {
                    t.Kill();
                    n++;
                }
            tweens.RemoveAll(t => !t.active);
            return n;
        }

        /// <summary>Kills the top-level tweens whose target is the given object.</summary>
        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && t.parent == null && ReferenceEquals(t.target, target))
                {
                    t.Kill(complete);
                    n++;
                }
            return n;
        }

        internal static Tweener Make<T>(object target, Func<T> getter, Action<T> setter, T endValue,
            float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T);
            return Add(new Tweener
            {
                target = target, duration = duration,
                startup = () => start = getter(), apply = e => setter(lerp(start, endValue, e))
            });
        }

        /// <summary>Registers a new tween; it first moves on the frame after this one.</summary>
        internal static T Add<T>(T t) where T : Tween
        {
            if (updater == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<TweenUpdater>();
            }
            t.createdFrame = Time.frameCount;
            tweens.Add(t);
            return t;
        }

        internal static void Step()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.parent != null || t.createdFrame == Time.frameCount)
                    continue;
                if (t.TargetGone)
                {
                    t.active = false;
                    continue;
                }
                t.elapsed += t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                t.Goto(t.elapsed);
                if (t.complete)
                    t.Kill();
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        internal static void Clear(TweenUpdater from)
        {
            if (ReferenceEquals(from, updater))
                tweens.Clear();
        }

        /// <summary>The ease curve: maps the time fraction 0..1 to the value fraction.</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1f;
            float u = 1f - t;
            switch (ease)
            {
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
                case Ease.InOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
                case Ease.OutQuad: return 1f - u * u;
                case Ease.OutCubic: return 1f - u * u * u;
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1f - c3 * u * u * u + c1 * u * u;
                default: return t;
            }
        }
    }

    /// <summary>The hidden behaviour whose Update advances the tweens.</summary>
    internal class TweenUpdater : MonoBehaviour
    {
        void Update()
        {
            DOTween.Step();
        }

        void OnDestroy()
        {
            DOTween.Clear(this);
        }
    }
}
