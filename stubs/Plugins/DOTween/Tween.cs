// Stand-in for DOTween (DG.Tweening): Tween, Tweener and Sequence, advanced once a frame by the player loop.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum LoopType { Restart, Yoyo, Incremental }

    /// <summary>
    /// A timed change. It starts on the first frame after it is made (after its delay), moves its
    /// value from the start to the end over its duration, then runs OnComplete and is killed.
    /// A zero duration completes on its first frame.
    /// </summary>
    public abstract class Tween
    {
        public object target;
        public object id;
        public TweenCallback onComplete;
        public TweenCallback onUpdate;
        public TweenCallback onStart;
        public TweenCallback onKill;
        public TweenCallback onStepComplete;

        internal float duration;
        internal float delay;
        internal Ease ease = DOTween.defaultEaseType;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool autoKill = true;
        internal bool isPlaying = true;
        internal Sequence parent;

        // Time into the current loop, and how much of the delay has passed.
        internal double position;
        internal double delayElapsed;
        internal int completedLoops;
        internal bool started;
        internal bool completed;
        internal bool killed;

        protected Tween()
        {
            TweenManager.Add(this);
        }

        /// <summary>Duration of one loop, or of all loops (-1 loops gives infinity).</summary>
        public float Duration(bool includeLoops = true)
        {
            if (!includeLoops) return duration;
            return loops < 0 ? float.PositiveInfinity : duration * loops;
        }

        public float Delay() { return delay; }
        public bool IsActive() { return !killed; }
        public bool IsPlaying() { return !killed && isPlaying && !completed; }
        public bool IsComplete() { return completed; }
        public int CompletedLoops() { return completedLoops; }

        internal void Resume() { if (!killed) isPlaying = true; }
        internal void Hold() { isPlaying = false; }

        /// <summary>Kills the tween; with complete set it first jumps to its end and runs OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete && !completed) Complete();
            killed = true;
            isPlaying = false;
            onKill?.Invoke();
        }

        /// <summary>Jumps to the end value of the last loop and runs OnComplete.</summary>
        public void Complete()
        {
            if (killed || completed) return;
            if (loops < 0) return;
            EnsureStarted();
            completedLoops = Math.Max(0, loops - 1);
            ApplyAt(1f);
            completedLoops = loops;
            Finish();
        }

        /// <summary>Goes back to the start and plays from there.</summary>
        public void Restart(bool includeDelay = true)
        {
            if (killed) return;
            position = 0;
            completedLoops = 0;
            completed = false;
            if (includeDelay) delayElapsed = 0;
            if (started) ApplyAt(0f);
            isPlaying = true;
        }

        internal void EnsureStarted()
        {
            if (started) return;
            started = true;
            Startup();
            onStart?.Invoke();
        }

        /// <summary>Advances by dt seconds (frame time); used for tweens not inside a sequence.</summary>
        internal void Step(float dt)
        {
            if (killed || completed || !isPlaying) return;
            if (TargetDestroyed()) { Kill(); return; }
            double left = dt;
            if (delayElapsed < delay)
            {
                delayElapsed += left;
                if (delayElapsed < delay - TimeEpsilon) return;
                left = Math.Max(0, delayElapsed - delay);
                delayElapsed = delay;
            }
            EnsureStarted();
            position += left;
            while (true)
            {
                if (duration > 0 && position < duration - TimeEpsilon)
                {
                    ApplyAt((float)(position / duration));
                    onUpdate?.Invoke();
                    return;
                }
                // End of a loop.
                ApplyAt(1f);
                onUpdate?.Invoke();
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    Finish();
                    return;
                }
                onStepComplete?.Invoke();
                NextLoop();
                // A zero-length loop runs once a frame; otherwise what is left of the frame goes on.
                if (duration <= 0) { position = 0; return; }
                position -= duration;
                if (position <= TimeEpsilon) { position = 0; return; }
            }
        }

        internal const double TimeEpsilon = 1e-5;

        internal void Finish()
        {
            completed = true;
            isPlaying = false;
            onComplete?.Invoke();
            if (autoKill && parent == null) Kill();
        }

        bool TargetDestroyed()
        {
            // A tween whose Unity target has been destroyed is dropped, as DOTween's safe mode does.
            return target is UnityEngine.Object uo && uo == null;
        }

        /// <summary>Sets the value for a loop fraction t in [0, 1], easing applied.</summary>
        internal void ApplyAt(float t)
        {
            // Odd loops of a yoyo run backwards.
            bool backwards = loopType == LoopType.Yoyo && completedLoops % 2 == 1;
            float e = EaseManager.Evaluate(ease, backwards ? 1f - t : t);
            Apply(e);
        }

        /// <summary>Reads the start value (first frame of the tween).</summary>
        internal abstract void Startup();
        /// <summary>Sets the value for an eased fraction.</summary>
        internal abstract void Apply(float easedT);
        /// <summary>Prepares the next loop (incremental loops shift start and end).</summary>
        internal virtual void NextLoop() { }
    }

    /// <summary>A tween of one value between a start and an end.</summary>
    public abstract class Tweener : Tween
    {
        /// <summary>Uses the given start value instead of the value the target has when the tween starts.</summary>
        public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1);
        /// <summary>Changes the end value (and the duration, when given).</summary>
        public abstract Tweener ChangeEndValue(object newEndValue, float newDuration = -1, bool snapStartValue = false);
        /// <summary>Changes both values (and the duration, when given).</summary>
        public abstract Tweener ChangeValues(object newStartValue, object newEndValue, float newDuration = -1);
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        internal T startValue;
        internal T endValue;
        bool hasStartValue;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
                             Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = Math.Max(0f, duration);
            this.lerp = lerp;
        }

        internal TweenerCore<T> WithStart(T start)
        {
            startValue = start;
            hasStartValue = true;
            return this;
        }

        internal override void Startup()
        {
            if (!hasStartValue && getter != null) startValue = getter();
            hasStartValue = true;
        }

        internal override void Apply(float easedT)
        {
            setter?.Invoke(lerp(startValue, endValue, easedT));
        }

        internal override void NextLoop()
        {
            // An incremental loop goes on from the end by the same change: end + (end - start).
            if (loopType == LoopType.Incremental)
            {
                T next = lerp(startValue, endValue, 2f);
                startValue = endValue;
                endValue = next;
            }
        }

        public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1)
        {
            startValue = (T)newStartValue;
            hasStartValue = true;
            if (newDuration >= 0) duration = newDuration;
            if (started) { position = 0; Apply(EaseManager.Evaluate(ease, 0f)); }
            return this;
        }

        public override Tweener ChangeEndValue(object newEndValue, float newDuration = -1, bool snapStartValue = false)
        {
            endValue = (T)newEndValue;
            if (newDuration >= 0) duration = newDuration;
            if (snapStartValue && getter != null) { startValue = getter(); hasStartValue = true; }
            return this;
        }

        public override Tweener ChangeValues(object newStartValue, object newEndValue, float newDuration = -1)
        {
            startValue = (T)newStartValue;
            hasStartValue = true;
            endValue = (T)newEndValue;
            if (newDuration >= 0) duration = newDuration;
            return this;
        }
    }

    /// <summary>
    /// Runs tweens on one time line: Append puts a tween after everything so far, Join starts it
    /// with the last appended one, Insert at a given time.
    /// </summary>
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        readonly List<Item> items = new List<Item>();
        float lastStart;

        internal Sequence() { ease = Ease.Linear; }

        Item Add(float at, Tween t)
        {
            if (t != null)
            {
                t.parent = this;
                t.isPlaying = false;
                TweenManager.Remove(t);
            }
            Item item = new Item { at = at, tween = t };
            items.Add(item);
            if (t != null)
            {
                float end = at + t.delay + t.Duration();
                if (end > duration) duration = end;
            }
            return item;
        }

        public Sequence Append(Tween t)
        {
            lastStart = duration;
            Add(duration, t);
            return this;
        }

        public Sequence Join(Tween t)
        {
            Add(lastStart, t);
            return this;
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            Add(atPosition, t);
            return this;
        }

        public Sequence Prepend(Tween t)
        {
            float shift = t == null ? 0 : t.delay + t.Duration();
            foreach (Item i in items) i.at += shift;
            duration += shift;
            lastStart = 0;
            Add(0, t);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            lastStart = duration;
            items.Add(new Item { at = duration, callback = callback });
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            items.Add(new Item { at = atPosition, callback = callback });
            if (atPosition > duration) duration = atPosition;
            return this;
        }

        internal override void Startup() { }

        internal override void Apply(float easedT)
        {
            double time = easedT * duration;
            foreach (Item i in items)
            {
                double local = time - i.at;
                if (i.callback != null)
                {
                    if (!i.fired && local >= -TimeEpsilon) { i.fired = true; i.callback(); }
                    continue;
                }
                Tween t = i.tween;
                if (t.killed) continue;
                local -= t.delay;
                if (local < -TimeEpsilon || t.completed) continue;
                t.EnsureStarted();
                float d = t.Duration();
                if (d > 0 && local < d - TimeEpsilon)
                {
                    float loopDur = t.duration;
                    int loop = loopDur > 0 ? (int)(local / loopDur) : 0;
                    t.completedLoops = loop;
                    t.ApplyAt((float)((local - loop * loopDur) / loopDur));
                    t.onUpdate?.Invoke();
                }
                else
                {
                    t.completedLoops = Math.Max(0, t.loops - 1);
                    t.ApplyAt(1f);
                    t.completedLoops = Math.Max(0, t.loops);
                    t.onUpdate?.Invoke();
                    t.Finish();
                }
            }
        }

        internal override void NextLoop()
        {
            foreach (Item i in items)
            {
                i.fired = false;
                if (i.tween != null) { i.tween.completed = false; i.tween.completedLoops = 0; }
            }
        }
    }
}
