// Stand-in for DOTween (DG.Tweening; no DOTween here): the tween and sequence types, written from
// the callers. A tween moves a value over game time, advanced each frame by DOTween's updater.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo }

    public enum PathType { Linear }

    public enum PathMode { Full3D, Sidescroller2D }

    public enum RotateMode { Fast }

    /// <summary>
    /// A running animation. Time positions count from the tween's creation (its delay first).
    /// </summary>
    public abstract class Tween
    {
        const double Eps = 1e-6;

        internal object target;
        internal double delay, duration, elapsed;
        internal int loops = 1, createdFrame;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, active = true, complete, started;
        internal Sequence parent;
        internal TweenCallback onComplete;

        /// <summary>Delay plus all loops; infinite for endless loops.</summary>
        internal double Full
        {
            get { return delay + (loops < 0 ? double.PositiveInfinity : duration * loops); }
        }

        internal bool TargetGone
        {
            get { var o = target as UnityEngine.Object; return !ReferenceEquals(o, null) && o == null; }
        }

        /// <summary>Takes the start values (once, when the delay is over).</summary>
        internal abstract void Startup();

        /// <summary>Shows position p (0..duration) of one loop.</summary>
        internal abstract void Render(double p, int loop, bool backwards);

        /// <summary>Moves the tween to time t after its creation.</summary>
        internal void Goto(double t)
        {
            if (t < delay)
                return;
            if (!started)
            {
                started = true;
                Startup();
            }
            double local = t - delay;
            bool done = duration <= 0 || (loops >= 0 && local >= duration * loops - Eps);
            int loop = done ? Math.Max(loops, 1) - 1 : (int)Math.Floor(local / duration);
            double p = done ? duration : local - loop * duration;
            bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            Render(backwards ? duration - p : p, loop, backwards);
            if (!done)
                complete = false;
            else if (!complete)
            {
                complete = true;
                if (onComplete != null)
                    onComplete();
            }
        }

        internal virtual void Die()
        {
            active = false;
        }
    }

    /// <summary>A tween of one value from its start to an end value.</summary>
    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;

        internal Tweener()
        {
        }

        internal override void Startup()
        {
            startup();
        }

        internal override void Render(double p, int loop, bool backwards)
        {
            apply(duration <= 0 ? 1f : DOTween.Evaluate(ease, (float)(p / duration)));
        }
    }

    /// <summary>Tweens and callbacks placed on a time line, played as one tween.</summary>
    public sealed class Sequence : Tween
    {
        struct Item
        {
            public double at;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        double prev = -1;
        int lastLoop = -1;
        bool lastBackwards;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        Sequence Add(double at, Tween t, TweenCallback callback)
        {
            if (t != null)
            {
                if (t.parent != null || !t.active)
                    return this;
                t.parent = this;
            }
            items.Add(new Item { at = at, tween = t, callback = callback });
            duration = Math.Max(duration, at + (t == null ? 0 : t.Full));
            return this;
        }

        public Sequence Append(Tween t)
        {
            return Add(duration, t, null);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            return Add(atPosition, t, null);
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            return Add(duration, null, callback);
        }

        internal override void Startup()
        {
        }

        internal override void Render(double p, int loop, bool backwards)
        {
            if (loop != lastLoop)
            {
                if (lastLoop >= 0)
                    Play(prev, lastBackwards ? 0 : duration);
                prev = backwards ? duration + 1 : -1;
                lastLoop = loop;
                lastBackwards = backwards;
            }
            Play(prev, p);
            prev = p;
        }

        /// <summary>
        /// Plays the time line from one position to another: callbacks passed going forward fire,
        /// tweens whose span is crossed are moved (those not reached yet stay untouched), in
        /// time-line order, so the tween nearest the position is shown last.
        /// </summary>
        void Play(double from, double to)
        {
            double lo = Math.Min(from, to), hi = Math.Max(from, to);
            for (int k = 0; k < items.Count && active; k++)
            {
                var it = items[to < from ? items.Count - 1 - k : k];
                if (it.callback != null)
                {
                    if (from < it.at && it.at <= to)
                        it.callback();
                }
                else if (it.tween.active && !it.tween.TargetGone && hi >= it.at && lo < it.at + it.tween.Full)
                    it.tween.Goto(Math.Max(0, Math.Min(to - it.at, it.tween.Full)));
            }
        }

        internal override void Die()
        {
            foreach (var it in items)
                if (it.tween != null)
                    it.tween.Die();
            base.Die();
        }
    }
}
