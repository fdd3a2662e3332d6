// Replacement for DOTween (DG.Tweening): the tween manager, tweens and sequences, stepped by the engine loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo, Incremental }

    /// <summary>
    /// Only two rotate modes exist here, so LocalAxisAdd has the value 1 in this stub. DOTween's
    /// RotateMode also has FastBeyond360 and WorldAxisAdd and puts LocalAxisAdd at 3, so casts to
    /// or from int differ.
    /// </summary>
    public enum RotateMode { Fast, LocalAxisAdd }

    /// <summary>
    /// Only Sequence and KillAll are public in this stub. DOTween's class also offers Init, To,
    /// Kill by target, PauseAll and Play, among others.
    /// </summary>
    public static class DOTween
    {
        public static float defaultEaseOvershootOrAmplitude = 1.70158f;
        public static bool useSafeMode = true;
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween() { EngineHost.OnReset += Reset; }

        public static Sequence Sequence() { return Add(new DG.Tweening.Sequence()); }

        public static int KillAll(bool complete = false)
        {
            int n = 0;
            if (complete)
                foreach (Tween t in Live(null)) { t.Complete(); if (!t.active) n++; }
            foreach (Tween t in Live(null)) { t.KillNow(); n++; }
            return n;
        }

        // DOTween's Kill(target, complete): complete the target's tweens, then kill what is left (also tweens the callbacks made)
        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            if (complete)
                foreach (Tween t in Live(target)) { t.Complete(); if (!t.active) n++; }
            foreach (Tween t in Live(target)) { t.KillNow(); n++; }
            return n;
        }

        // top-level live tweens, newest first (DOTween walks its active list backwards)
        static List<Tween> Live(object target)
        {
            var list = new List<Tween>();
            for (int i = tweens.Count - 1; i >= 0; i--)
            {
                Tween t = tweens[i];
                if (t.active && t.parent == null && (target == null || ReferenceEquals(t.target, target))) list.Add(t);
            }
            return list;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            EngineHost.TweenUpdate ??= Step;
            tweens.Add(t);
            return t;
        }

        // one update in scaled time; tweens made during it start with the next one
        internal static void Step(float deltaTime)
        {
            tweens.RemoveAll(t => !t.active || t.parent != null);
            if (deltaTime < 0.000001f && deltaTime > -0.000001f) return;
            int n = tweens.Count;
            for (int i = 0; i < n; i++)
            {
                Tween t = tweens[i];
                if (t.active && t.parent == null) t.Update(deltaTime);
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        static void Reset()
        {
            foreach (Tween t in tweens) t.KillNow();
            tweens.Clear();
            defaultEaseOvershootOrAmplitude = 1.70158f;
            useSafeMode = true;
        }
    }

    public abstract class Tween
    {
        internal object target;
        internal bool active = true, locked, started, completed, delayDone = true;
        internal Sequence parent;
        internal float at, duration, delay, elapsedDelay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal float overshoot = DOTween.defaultEaseOvershootOrAmplitude;
        internal TweenCallback onComplete;

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        internal float E(float position) { return Eases.Evaluate(ease, position, duration, overshoot); }

        internal abstract bool Startup();
        internal abstract void Render(float position, int loopIndex);

        internal void Update(float dt)
        {
            locked = true;
            if (!delayDone)
            {
                elapsedDelay += dt;
                if (elapsedDelay <= delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
                delayDone = true;
            }
            Goto(elapsed + dt);
        }

        // goes to a time since the start (delay excluded), applies the value, fires OnComplete at the end
        internal void Goto(float to)
        {
            if (!active || TargetGone()) return;
            locked = true;
            if (!started)
            {
                started = true;
                if (!Startup()) { KillNow(); return; }
            }
            elapsed = to;
            bool done = loops >= 0 && to >= FullDuration;
            int li; float p;
            if (duration <= 0) { li = 0; p = 0; }
            else if (done) { li = loops - 1; p = duration; }
            else
            {
                li = (int)(to / duration);
                p = to - li * duration;
                if (p <= 0 && li > 0) { li--; p = duration; }
            }
            if (loopType == LoopType.Yoyo && li % 2 == 1) p = duration - p;
            Render(p, li);
            if (!active || !done || completed) return;
            completed = true;
            if (onComplete != null) onComplete();
            if (parent == null) KillNow();
        }

        internal void Complete()
        {
            if (!active || loops < 0 || completed) return;
            delayDone = true;
            Goto(FullDuration);
        }

        internal virtual void KillNow() { active = false; }

        // safe mode: a destroyed target ends the tween (and the sequence holding it) without callbacks
        bool TargetGone()
        {
            if (!(target is UnityEngine.Object o) || o != null) return false;
            if (!DOTween.useSafeMode) Debug.LogWarning("DOTween: the target of a tween was destroyed; the tween is killed");
            Tween root = this;
            while (root.parent != null) root = root.parent;
            root.KillNow();
            KillNow();
            return true;
        }
    }

    /// <summary>
    /// Empty in this stub. DOTween's Tweener carries ChangeStartValue, ChangeEndValue and
    /// ChangeValues, which cannot be called here.
    /// </summary>
    public abstract class Tweener : Tween
    {
    }

    // a tweener over one value: start captures the start value, apply(tween, position, loop index) sets it
    internal sealed class ValueTweener : Tweener
    {
        readonly Action start;
        readonly Action<ValueTweener, float, int> apply;

        internal ValueTweener(object target, float duration, Action start, Action<ValueTweener, float, int> apply)
        {
            this.target = target;
            this.duration = duration;
            this.start = start;
            this.apply = apply;
        }

        internal bool Incremental(int loopIndex) { return loopType == LoopType.Incremental && loopIndex > 0; }

        internal override bool Startup() { start(); return true; }
        internal override void Render(float position, int loopIndex) { apply(this, position, loopIndex); }
    }

    /// <summary>
    /// Only Append and Insert build a sequence in this stub. DOTween's Join, Prepend,
    /// AppendInterval and AppendCallback are not available.
    /// </summary>
    public sealed class Sequence : Tween
    {
        List<Tween> items = new List<Tween>();

        internal Sequence() { ease = Ease.Linear; }

        internal void Insert(float atPosition, Tween t)
        {
            if (!active || locked || t == null || !t.active || t.parent != null) return;
            t.parent = this;
            t.at = atPosition;
            if (t.loops < 0) t.loops = 1;
            t.delay = t.elapsedDelay = 0;
            t.delayDone = true;
            items.Add(t);
            duration = Math.Max(duration, atPosition + t.FullDuration);
        }

        internal override bool Startup()
        {
            if (items.Count == 0 && onComplete == null) return false;
            items = items.OrderBy(t => t.at).ToList();
            return true;
        }

        internal override void Render(float position, int loopIndex)
        {
            if (ease != Ease.Linear) position = duration * E(position);
            for (int i = 0; i < items.Count; i++)
            {
                Tween t = items[i];
                if (t.at > position || t.completed) continue;
                t.Goto(Math.Min(position - t.at, t.FullDuration));
                if (!active) return;
            }
        }

        internal override void KillNow()
        {
            base.KillNow();
            foreach (Tween t in items) t.KillNow();
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.parent != null) return;
            if (complete) t.Complete();
            t.KillNow();
        }

        // tweens play from creation; Play only has to hand the tween back
        public static T Play<T>(this T t) where T : Tween { return t; }
    }

    /// <summary>
    /// Only SetEase, SetDelay, SetLoops and OnComplete are offered among the settings in this stub.
    /// DOTween also has SetRelative, SetUpdate, SetId, OnStart and OnKill, among others.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active) t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null || !t.active || t.locked || t.parent != null) return t;
            t.delay = delay;
            t.delayDone = delay <= 0;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || !t.active || t.locked || t.parent != null) return t;
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null) s.Insert(s.duration, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null) s.Insert(atPosition, t);
            return s;
        }
    }
}
