// Stand-in for the Unity engine (UnityEngine.Coroutine, YieldInstruction, WaitForSeconds, WaitUntil, AsyncOperation ...): coroutine scheduling and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    /// <summary>A running coroutine: a stack of enumerators (nested IEnumerators run inside it) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal object m_Wait;
        internal int m_YieldFrame;
        internal long m_YieldTick;
        internal float m_ResumeTime;

        internal Coroutine() { }
    }

    /// <summary>Something that finishes later (resource load, web request, bundle...). Stand-in parts call Complete() from the player loop.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private bool m_IsDone;
        private float m_Progress;
        private bool m_CompletedSent;
        private Action<AsyncOperation> m_Completed;

        public bool isDone => m_IsDone;

        public float progress => m_IsDone ? 1f : m_Progress;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_CompletedSent) value?.Invoke(this);
                else m_Completed += value;
            }
            remove => m_Completed -= value;
        }

        protected internal void SetProgress(float value) => m_Progress = value;

        /// <summary>Marks the operation done and raises <c>completed</c> once.</summary>
        protected internal void Complete()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            m_Progress = 1f;
            m_CompletedSent = true;
            Action<AsyncOperation> handlers = m_Completed;
            m_Completed = null;
            if (handlers == null) return;
            try { handlers(this); }
            catch (Exception e) { PlayerLoopHost.ReportException(e, null); }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_running = new List<Coroutine>();
        private static long s_tick;

        internal static int Count => s_running.Count;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!Object.IsAlive(owner) || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner?.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            c.m_Stack.Push(routine);
            owner.m_Coroutines.Add(c);
            s_running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            if (c.m_Done) return;
            c.m_Done = true;
            c.m_Stack.Clear();
            c.m_Owner?.m_Coroutines.Remove(c);
        }

        /// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
        private static void Step(Coroutine c)
        {
            c.m_Wait = null;
            // After 100000 steps without a yield, Step returns with m_Wait null, so the coroutine
            // resumes in a later Update pass. Unity has no such cap and keeps running it.
            for (int guard = 0; guard < 100000; guard++)
            {
                if (c.m_Done) return;
                if (c.m_Stack.Count == 0) { Stop(c); return; }
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    PlayerLoopHost.ReportException(e, c.m_Owner);
                    moved = false;
                }
                if (c.m_Done) return;
                if (!moved)
                {
                    if (c.m_Stack.Count > 0 && ReferenceEquals(c.m_Stack.Peek(), top)) c.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !ReferenceEquals(nested, top))
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                c.m_Wait = y;
                c.m_YieldFrame = Time.frameCount;
                c.m_YieldTick = s_tick;
                if (y is WaitForSeconds wfs) c.m_ResumeTime = Time.time + wfs.m_Seconds;
                return;
            }
        }

        internal enum Phase { Update, EndOfFrame, FixedUpdate }

        /// <summary>Resumes the coroutines whose wait is over in this phase of the frame.</summary>
        internal static void Run(Phase phase)
        {
            long tick = ++s_tick;
            Coroutine[] snapshot = s_running.ToArray();
            foreach (Coroutine c in snapshot)
            {
                if (c.m_Done) continue;
                if (!Object.IsAlive(c.m_Owner)) { Stop(c); continue; }
                if (!IsReady(c, phase, tick)) continue;
                Step(c);
            }
            s_running.RemoveAll(c => c.m_Done);
        }

        private static bool IsReady(Coroutine c, Phase phase, long tick)
        {
            object w = c.m_Wait;
            switch (phase)
            {
                case Phase.EndOfFrame:
                    return w is WaitForEndOfFrame && c.m_YieldTick < tick;
                case Phase.FixedUpdate:
                    return w is WaitForFixedUpdate && c.m_YieldTick < tick;
            }
            if (w is WaitForEndOfFrame || w is WaitForFixedUpdate) return false;
            if (Time.frameCount <= c.m_YieldFrame) return false;
            switch (w)
            {
                case WaitForSeconds _:
                    return Time.time >= c.m_ResumeTime;
                case AsyncOperation op:
                    return op.isDone;
                case Coroutine other:
                    return other.m_Done;
                default:
                    return true;
            }
        }
    }

    internal static class Invokes
    {
        private sealed class Entry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public bool Cancelled;
        }

        private static readonly List<Entry> s_entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float delay)
        {
            s_entries.Add(new Entry { Owner = owner, Method = method, Time = UnityEngine.Time.time + Math.Max(0f, delay) });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (Entry e in s_entries)
                if (ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method)) e.Cancelled = true;
            s_entries.RemoveAll(e => e.Cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (Entry e in s_entries)
                if (!e.Cancelled && ReferenceEquals(e.Owner, owner) && e.Method == method) return true;
            return false;
        }

        internal static void Run()
        {
            float now = UnityEngine.Time.time;
            foreach (Entry e in s_entries.ToArray())
            {
                if (e.Cancelled) continue;
                if (!Object.IsAlive(e.Owner)) { e.Cancelled = true; continue; }
                if (now < e.Time) continue;
                e.Cancelled = true;
                MethodInfo mi = Behaviours.FindMethod(e.Owner.GetType(), e.Method, 0);
                if (mi == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                    e.Cancelled = true;
                    continue;
                }
                Behaviours.InvokeMethod(e.Owner, mi, null);
            }
            s_entries.RemoveAll(e => e.Cancelled);
        }
    }
}
