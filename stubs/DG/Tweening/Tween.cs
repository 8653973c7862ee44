// Stand-in for the DOTween tween library (DG.Tweening): plain tweens written from their callers here.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuad, OutQuad, OutCubic, InBack, OutBack }

    public enum RotateMode { FastBeyond360, WorldAxisAdd }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool killed;
        internal double lastTime = Time.timeD;   // engine time up to which this tween has run
        private float delayed, elapsed;
        private int loopsDone;
        private bool started;

        internal float FullDuration => delay + duration * Math.Max(loops, 1);

        // Advances by dt; returns true once the tween is done (completed, killed, or its target destroyed).
        internal bool Advance(float dt)
        {
            if (killed) return true;
            if (target is UnityEngine.Object o && o == null) { killed = true; return true; }
            if (delayed < delay)
            {
                delayed += dt;
                if (delayed < delay) return false;
                dt = delayed - delay;
            }
            if (!started) { started = true; Begin(); }
            elapsed += dt;
            while (elapsed >= duration - 1e-4f)
            {
                Apply(1f);
                loopsDone++;
                if (loops >= 0 && loopsDone >= loops)
                {
                    killed = true;
                    onComplete?.Invoke();
                    return true;
                }
                if (duration <= 0f) { elapsed = 0f; break; }
                elapsed -= duration;
            }
            Apply(Eased(ease, elapsed / duration));
            return false;
        }

        internal virtual void Begin() { }
        internal abstract void Apply(float p);
        internal virtual void KillTarget(object t) { if (Equals(target, t)) killed = true; }

        internal static float Eased(Ease e, float p)
        {
            const float c1 = 1.70158f, c3 = c1 + 1f;
            switch (e)
            {
                case Ease.InQuad: return p * p;
                case Ease.OutQuad: return 1f - (1f - p) * (1f - p);
                case Ease.OutCubic: { float q = 1f - p; return 1f - q * q * q; }
                case Ease.InBack: return c3 * p * p * p - c1 * p * p;
                case Ease.OutBack: { float q = p - 1f; return 1f + c3 * q * q * q + c1 * q * q; }
                default: return p;
            }
        }
    }

    // One value driven from its start (read when the tween begins) towards its end.
    public class Tweener : Tween
    {
        private readonly Action begin;
        private readonly Action<float> apply;
        internal Tweener(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target; this.duration = duration; this.begin = begin; this.apply = apply;
            DOTween.Add(this);
        }
        internal override void Begin() => begin?.Invoke();
        internal override void Apply(float p) => apply(p);
    }

    public class Sequence : Tween
    {
        private readonly List<(Tween tween, float start)> items = new List<(Tween, float)>();
        private float lastStart;
        private float time;

        internal Sequence() { ease = Ease.Linear; DOTween.Add(this); }

        public Sequence Append(Tween t)
        {
            lastStart = duration;
            return Insert(t, lastStart);
        }

        public Sequence Join(Tween t) => Insert(t, lastStart);

        private Sequence Insert(Tween t, float start)
        {
            DOTween.Remove(t);
            items.Add((t, start));
            duration = Math.Max(duration, start + t.FullDuration);
            return this;
        }

        // Each nested tween gets the share of this step's time that falls after its start.
        internal override void Apply(float p)
        {
            float now = p * duration;
            float dt = now - time;
            time = now;
            foreach (var (t, start) in items)
            {
                if (t.killed || now < start) continue;
                float into = Math.Min(dt, now - start);
                t.Advance(into);
            }
        }

        /// <summary>
        /// Only this Begin resets the clock, and it runs once. When a Sequence loops, its nested
        /// tweens were already killed on the first pass and stay still. DOTween replays a looping
        /// Sequence's contents on every loop.
        /// </summary>
        internal override void Begin() { time = 0f; }
        internal override void KillTarget(object t) { foreach (var (tw, _) in items) tw.KillTarget(t); }
    }

    public static class DOTween
    {
        private static readonly List<Tween> active = new List<Tween>();
        private static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.AfterUpdate += Update;
                Engine.SceneUnloaded += active.Clear;
            }
            active.Add(t);
        }

        internal static void Remove(Tween t) => active.Remove(t);

        public static Sequence Sequence() => new Sequence();

        public static int Kill(object targetOrId)
        {
            int n = 0;
            foreach (var t in active.ToArray())
            {
                if (t.killed) continue;
                t.KillTarget(targetOrId);
                if (t.killed) { n++; active.Remove(t); }
            }
            return n;
        }

        private static void Update()
        {
            // A tween runs from the engine time it was made at, so one made during this frame's Update gets no time yet.
            double now = Time.timeD;
            foreach (var t in active.ToArray())
            {
                float dt = (float)(now - t.lastTime);
                t.lastTime = now;
                if (dt > 0f && t.Advance(dt)) active.Remove(t);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
