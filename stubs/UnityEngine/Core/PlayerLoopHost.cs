// Stand-in for the Unity engine (its player loop and UnityEngine.Time): the host drives frames through PlayerLoopHost (stand-in only, not Unity API).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace UnityEngine
{
    public static class Time
    {
        internal static readonly Stopwatch s_clock = Stopwatch.StartNew();

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 1f / 30f;
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; } = 1f / 30f;
        public static float smoothDeltaTime => deltaTime;
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup => (float)s_clock.Elapsed.TotalSeconds;
    }

    /// <summary>
    /// Stand-in only: the host's handle on the engine. Initialize sets the folders, RunFrame runs one frame:
    /// queued actions, BeforeUpdate, Start of new scripts, FixedUpdate, Update, coroutines, Invoke timers,
    /// LateUpdate, WaitForEndOfFrame coroutines, then the end-of-frame destroys.
    /// Time advances by <see cref="FrameStep"/> each frame.
    /// </summary>
    public static class PlayerLoopHost
    {
        private sealed class PendingDestroy
        {
            public Object Target;
            public float Time;
        }

        private static readonly List<PendingDestroy> s_destroyQueue = new List<PendingDestroy>();
        private static readonly ConcurrentQueue<Action> s_posted = new ConcurrentQueue<Action>();
        private static int s_mainThreadId = Thread.CurrentThread.ManagedThreadId;
        private static bool s_inFrame;

        /// <summary>Seconds of game time per frame (default 1/30 s).</summary>
        public static float FrameStep { get; set; } = 1f / 30f;

        /// <summary>Raised at the start of every frame, before Start/Update (web requests, tweens... advance here).</summary>
        public static event Action BeforeUpdate;

        /// <summary>Every exception that a script threw into the loop (also logged with Debug.LogException).</summary>
        public static List<Exception> Exceptions { get; } = new List<Exception>();

        /// <summary>Resources.Load paths that found nothing.</summary>
        public static HashSet<string> MissingResources { get; } = new HashSet<string>();

        /// <summary>Where Debug output goes (default: the console). Null silences it.</summary>
        public static TextWriter LogWriter { get; set; } = Console.Out;

        /// <summary>
        /// Sets the folders: dataPath = working/Data, streamingAssetsPath = working/Data/StreamingAssets,
        /// persistentDataPath = working/persistent, temporaryCachePath = working/temp; Resources reads resourcesRoot.
        /// </summary>
        public static void Initialize(string workingFolder, string resourcesRoot)
        {
            Application.SetFolders(Path.GetFullPath(workingFolder));
            if (!string.IsNullOrEmpty(resourcesRoot)) Resources.Root = Path.GetFullPath(resourcesRoot);
            Directory.CreateDirectory(Application.persistentDataPath);
            Directory.CreateDirectory(Application.temporaryCachePath);
            s_mainThreadId = Thread.CurrentThread.ManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(new LoopSynchronizationContext());
        }

        /// <summary>True while on the thread that runs the loop.</summary>
        public static bool IsMainThread => Thread.CurrentThread.ManagedThreadId == s_mainThreadId;

        /// <summary>Queues an action (from any thread) to run on the loop at the start of the next frame.</summary>
        public static void Post(Action action)
        {
            if (action != null) s_posted.Enqueue(action);
        }

        /// <summary>
        /// Builds a scene: until the returned object is disposed, new scripts do not get Awake/OnEnable, so their
        /// fields can be set first (as the scene file would); on dispose all get Awake then OnEnable in hierarchy order.
        /// </summary>
        public static IDisposable LoadingScene()
        {
            Behaviours.DeferAwake = true;
            return new SceneScope();
        }

        private sealed class SceneScope : IDisposable
        {
            private bool m_Done;
            public void Dispose()
            {
                if (m_Done) return;
                m_Done = true;
                Behaviours.DeferAwake = false;
                Behaviours.AwakeDeferred();
            }
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) RunFrame();
        }

        public static void RunFrame()
        {
            if (s_inFrame) throw new InvalidOperationException("RunFrame called from inside a frame.");
            s_inFrame = true;
            try
            {
                AdvanceTime();
                Input.BeginFrame();

                while (s_posted.TryDequeue(out Action a)) Guard(a);
                Raise(BeforeUpdate);

                RunStarts();
                RunFixedUpdates();

                foreach (MonoBehaviour mb in Behaviours.Snapshot())
                    if (Ready(mb)) Send(mb, "Update");
                Coroutines.Run(Coroutines.Phase.Update);
                Invokes.Run();

                foreach (MonoBehaviour mb in Behaviours.Snapshot())
                    if (Ready(mb)) Send(mb, "LateUpdate");
                Coroutines.Run(Coroutines.Phase.EndOfFrame);

                ProcessDestroys();
                Input.EndFrame();
            }
            finally
            {
                s_inFrame = false;
            }
        }

        private static void AdvanceTime()
        {
            Time.frameCount++;
            float step = Math.Min(FrameStep, Time.maximumDeltaTime);
            Time.unscaledDeltaTime = step;
            Time.deltaTime = step * Time.timeScale;
            if (Time.frameCount > 1)
            {
                Time.unscaledTime += step;
                Time.time += Time.deltaTime;
            }
        }

        private static void RunStarts()
        {
            // Scripts added by a Start get their Start in the same frame, before any Update.
            for (int pass = 0; pass < 16; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in Behaviours.Snapshot())
                {
                    if (mb.m_Started || !mb.m_EnabledState || mb.m_Destroyed) continue;
                    any = true;
                    Behaviours.TryStart(mb);
                }
                if (!any) break;
            }
        }

        private static void RunFixedUpdates()
        {
            if (Time.fixedDeltaTime <= 0f) return;
            int guard = 0;
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f && guard++ < 50)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in Behaviours.Snapshot())
                    if (Ready(mb)) Send(mb, "FixedUpdate");
                Coroutines.Run(Coroutines.Phase.FixedUpdate);
            }
        }

        private static bool Ready(MonoBehaviour mb) => mb.m_Started && mb.m_EnabledState && !mb.m_Destroyed;

        private static void Send(MonoBehaviour mb, string message) => Behaviours.Call(mb, message);

        private static void Raise(Action hook)
        {
            if (hook == null) return;
            foreach (Action a in hook.GetInvocationList()) Guard(a);
        }

        private static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { ReportException(e, null); }
        }

        internal static void ReportException(Exception e, Object context)
        {
            Exceptions.Add(e);
            Debug.LogException(e, context);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            foreach (PendingDestroy p in s_destroyQueue)
                if (ReferenceEquals(p.Target, obj)) return;
            s_destroyQueue.Add(new PendingDestroy { Target = obj, Time = UnityEngine.Time.time + Math.Max(0f, delay) });
        }

        /// <summary>Destroys what is due (OnDestroy may ask for more; those go too if due).</summary>
        private static void ProcessDestroys()
        {
            for (int pass = 0; pass < 16 && s_destroyQueue.Count > 0; pass++)
            {
                float now = UnityEngine.Time.time;
                List<PendingDestroy> due = s_destroyQueue.FindAll(p => p.Time <= now + 1e-6f);
                if (due.Count == 0) break;
                s_destroyQueue.RemoveAll(p => p.Time <= now + 1e-6f);
                foreach (PendingDestroy p in due)
                {
                    try { Object.DestroyNow(p.Target); }
                    catch (Exception e) { ReportException(e, null); }
                }
            }
        }

        /// <summary>Set once Application.Quit went through; the host ends its loop on it.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>Application.Quit: asks wantsToQuit, then sends OnApplicationQuit.</summary>

        internal static void Quit()
        {
            if (!Application.RaiseWantsToQuit()) return;
            QuitRequested = true;
            foreach (MonoBehaviour mb in Behaviours.Snapshot())
                if (!mb.m_Destroyed) Send(mb, "OnApplicationQuit");
        }

        private sealed class LoopSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => PlayerLoopHost.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread) d(state);
                else
                {
                    using (var done = new ManualResetEventSlim())
                    {
                        PlayerLoopHost.Post(() => { try { d(state); } finally { done.Set(); } });
                        done.Wait();
                    }
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
