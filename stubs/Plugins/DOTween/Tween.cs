// Stand-in for DOTween (DG.Tweening): Tween, Tweener and Sequence, advanced once a frame by the player loop.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// A timed change. It starts on the first frame after it is made (after its delay), moves its
    /// value from the start to the end over its duration, then runs OnComplete and is killed.
    /// A zero duration completes on its first frame.
    /// </summary>
    public abstract class Tween
    {
        public object target;
        public TweenCallback onComplete;

        internal float duration;
        internal float delay;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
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

        /// <summary>Duration of all loops (-1 loops gives infinity).</summary>
        internal float Duration()
        {
            return loops < 0 ? float.PositiveInfinity : duration * loops;
        }

        internal void Resume() { if (!killed) isPlaying = true; }

        /// <summary>Kills the tween; with complete set it first jumps to its end and runs OnComplete.</summary>
        internal void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete && !completed) Complete();
            killed = true;
            isPlaying = false;
        }

        /// <summary>Jumps to the end value of the last loop and runs OnComplete.</summary>
        void Complete()
        {
            if (killed || completed) return;
            if (loops < 0) return;
            EnsureStarted();
            ApplyAt(1f);
            Finish();
        }

        internal void EnsureStarted()
        {
            if (started) return;
            started = true;
            Startup();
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
                    return;
                }
                // End of a loop.
                ApplyAt(1f);
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    Finish();
                    return;
                }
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
            if (parent == null) Kill();
        }

        bool TargetDestroyed()
        {
            // A tween whose Unity target has been destroyed is dropped, as DOTween's safe mode does.
            return target is UnityEngine.Object uo && uo == null;
        }

        /// <summary>Sets the value for a loop fraction t in [0, 1], easing applied.</summary>
        internal void ApplyAt(float t)
        {
            Apply(EaseManager.Evaluate(ease, t));
        }

        /// <summary>Reads the start value (first frame of the tween).</summary>
        internal abstract void Startup();
        /// <summary>Sets the value for an eased fraction.</summary>
        internal abstract void Apply(float easedT);
    }

    /// <summary>A tween of one value between a start and an end.</summary>
    public abstract class Tweener : Tween
    {
        /// <summary>Uses the given start value instead of the value the target has when the tween starts.</summary>
        public abstract Tweener ChangeStartValue(object newStartValue);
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

        public override Tweener ChangeStartValue(object newStartValue)
        {
            startValue = (T)newStartValue;
            hasStartValue = true;
            if (started) { position = 0; Apply(EaseManager.Evaluate(ease, 0f)); }
            return this;
        }
    }

    /// <summary>
    /// Runs tweens on one time line: Append puts a tween after everything so far, Join starts it
    /// with the last appended one.
    /// </summary>
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at;
            public Tween tween;
        }

        readonly List<Item> items = new List<Item>();
        float lastStart;

        internal Sequence() { ease = Ease.Linear; }

        void Add(float at, Tween t)
        {
            t.parent = this;
            t.isPlaying = false;
            TweenManager.Remove(t);
            items.Add(new Item { at = at, tween = t });
            float end = at + t.delay + t.Duration();
            if (end > duration) duration = end;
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

        internal override void Startup() { }

        internal override void Apply(float easedT)
        {
            double time = easedT * duration;
            foreach (Item i in items)
            {
                Tween t = i.tween;
                if (t.killed) continue;
                double local = time - i.at - t.delay;
                if (local < -TimeEpsilon || t.completed) continue;
                t.EnsureStarted();
                float d = t.Duration();
                if (d > 0 && local < d - TimeEpsilon)
                {
                    float loopDur = t.duration;
                    int loop = loopDur > 0 ? (int)(local / loopDur) : 0;
                    t.ApplyAt((float)((local - loop * loopDur) / loopDur));
                }
                else
                {
                    t.ApplyAt(1f);
                    t.Finish();
                }
            }
        }
    }
}
