// Replacement for DOTween: Tween, Tweener and Sequence, and how they move through time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public abstract class Tween
    {
        internal const double Epsilon = 1e-6;

        internal object target;
        internal Ease ease = Ease.Unset;
        internal float delay;
        internal int loops = 1;
        internal bool isIndependentUpdate;
        internal TweenCallback onComplete;
        internal Sequence owner;
        internal bool killed, paused, started, completed;
        internal readonly int createdAt;
        internal double sequencedStart;
        bool finishing;
        double delayLeft = -1, position;
        int loopsDone;

        internal Tween()
        {
            createdAt = Time.frameCount;
            DOTween.Register(this);
        }

        // Length of one loop, without the delay.
        internal abstract double Duration { get; }
        internal virtual void Startup() { }
        // Puts the tween at time t (0..Duration) of its current loop.
        internal abstract void Goto(double t);
        internal virtual void Rewind() { }

        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        internal void EnsureStarted()
        {
            if (started || killed) return;
            if (TargetDestroyed)
            {
                killed = true;
                return;
            }
            started = true;
            Startup();
        }

        // Advances a top-level tween by dt seconds: delay first, then loops.
        internal void Advance(double dt)
        {
            if (delayLeft < 0) delayLeft = delay;
            if (delayLeft > 0)
            {
                delayLeft -= dt;
                if (delayLeft > 0) return;
                dt = -delayLeft;
                delayLeft = 0;
            }
            EnsureStarted();
            if (killed) return;
            position += dt;
            double d = Duration;
            while (position >= d - Epsilon)
            {
                if (loops >= 0 && loopsDone + 1 >= loops)
                {
                    Finish();
                    return;
                }
                Goto(d);
                if (killed) return;
                loopsDone++;
                position = Math.Max(0, position - d);
                Rewind();
                if (d <= Epsilon) break;
            }
            Goto(position);
        }

        // Brings the tween to its end values, then runs OnComplete; the tween is dead afterwards.
        internal void Finish()
        {
            if (killed || finishing) return;
            finishing = true;
            EnsureStarted();
            if (killed) return;
            Goto(Duration);
            if (killed) return;
            killed = true;
            completed = true;
            onComplete?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        readonly double duration;
        readonly Action start;
        readonly Action<float> set;
        internal Ease defaultEase = Ease.OutQuad;

        // start captures the start value when the tween starts; set applies an eased fraction (0 = start, 1 = end).
        internal Tweener(object target, float duration, Action start, Action<float> set)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            this.start = start;
            this.set = set;
        }

        internal override double Duration => duration;

        internal override void Startup() => start?.Invoke();

        internal override void Goto(double t)
        {
            if (TargetDestroyed)
            {
                killed = true;
                return;
            }
            double f = duration > 0 ? t / duration : 1;
            set?.Invoke((float)EaseCurve.Evaluate(ease == Ease.Unset ? defaultEase : ease, f));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();
        internal double lastInsert;
        double duration;

        internal override double Duration => duration;

        // Places t at 'at' (plus its own delay) on this sequence's timeline; t is driven by the sequence from now on.
        internal void Insert(double at, Tween t)
        {
            if (t == null || t.owner != null) return;
            DOTween.Unregister(t);
            t.owner = this;
            lastInsert = at;
            t.sequencedStart = at + t.delay;
            children.Add(t);
            // Only one loop of t counts here, and the children are driven by Goto alone, so t's
            // loops setting is never applied inside a sequence; DOTween plays a nested tween's
            // finite loops and turns infinite ones into one.
            duration = Math.Max(duration, t.sequencedStart + t.Duration);
        }

        internal override void Goto(double t)
        {
            Ease e = ease == Ease.Unset ? Ease.Linear : ease;
            double time = duration > 0 ? EaseCurve.Evaluate(e, t / duration) * duration : t;
            foreach (Tween c in children)
            {
                if (c.killed || c.completed) continue;
                double local = time - c.sequencedStart;
                if (local < -Epsilon) continue;
                c.EnsureStarted();
                if (c.killed) continue;
                if (local >= c.Duration - Epsilon)
                {
                    c.Goto(c.Duration);
                    if (c.killed) continue;
                    c.completed = true;
                    c.onComplete?.Invoke();
                }
                else
                {
                    c.Goto(Math.Max(0, local));
                }
                if (killed) return;
            }
        }

        internal override void Rewind()
        {
            foreach (Tween c in children) c.completed = false;
        }
    }
}
