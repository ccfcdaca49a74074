// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): script base with coroutines and Invoke, driven by PlayerLoopHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Life-cycle state kept by Behaviours / PlayerLoopHost.
        internal bool m_Awoken;
        internal bool m_EnabledState;   // OnEnable has been sent and OnDisable not since
        internal bool m_Started;
        internal bool m_DestroySent;
        internal bool m_Registered;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        // ---------------------------------------------------------------- coroutines

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo mi = Behaviours.FindMethod(GetType(), methodName, value != null ? 1 : 0)
                            ?? Behaviours.FindMethod(GetType(), methodName, value != null ? 0 : 1);
            if (mi == null || !typeof(IEnumerator).IsAssignableFrom(mi.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = mi.GetParameters().Length == 1 ? new[] { value } : null;
            var routine = (IEnumerator)Behaviours.InvokeMethod(this, mi, args);
            if (routine == null) return null;
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null) return;
            foreach (Coroutine c in m_Coroutines.ToArray())
                if (ReferenceEquals(c.m_Root, routine)) Coroutines.Stop(c);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            if (ReferenceEquals(routine.m_Owner, this)) Coroutines.Stop(routine);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
                if (c.m_MethodName == methodName) Coroutines.Stop(c);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray()) Coroutines.Stop(c);
        }

        // ---------------------------------------------------------------- Invoke

        public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time);

        public void CancelInvoke(string methodName) => Invokes.Cancel(this, methodName);

        public bool IsInvoking(string methodName) => Invokes.IsInvoking(this, methodName);
    }

    /// <summary>Life-cycle messages of scripts (Awake, OnEnable, Start, Update, ...), sent by reflection as Unity does.</summary>
    internal static class Behaviours
    {
        private static readonly List<MonoBehaviour> s_list = new List<MonoBehaviour>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static bool s_dirty;

        /// <summary>While true (the host is building a scene), Awake/OnEnable wait until the scene is complete.</summary>
        internal static bool DeferAwake;

        internal static void Register(MonoBehaviour mb)
        {
            if (mb.m_Registered) return;
            mb.m_Registered = true;
            s_list.Add(mb);
        }

        internal static void Unregister(MonoBehaviour mb)
        {
            mb.m_Registered = false;
            s_dirty = true;
            foreach (Coroutine c in mb.m_Coroutines.ToArray()) Coroutines.Stop(c);
            Invokes.Cancel(mb, null);
        }

        internal static MonoBehaviour[] Snapshot()
        {
            if (s_dirty)
            {
                s_list.RemoveAll(m => !m.m_Registered);
                s_dirty = false;
            }
            return s_list.ToArray();
        }

        /// <summary>Sends Awake (once, when the object is first active) and OnEnable/OnDisable as the state asks.</summary>
        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_Destroyed) return;
            GameObject go = mb.m_GameObject;
            bool active = go != null && go.activeInHierarchy;
            if (!mb.m_Awoken && active && !DeferAwake)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
                if (mb.m_Destroyed) return;
            }
            UpdateEnableState(mb);
            if (!active && !mb.m_Destroyed && mb.m_Coroutines.Count > 0)
                mb.StopAllCoroutines();
        }

        internal static void RefreshSubtree(Transform root)
        {
            var objects = new List<GameObject>(root.SelfAndDescendants(true));
            foreach (GameObject go in objects)
                foreach (Component c in go.ComponentsSnapshot())
                    Refresh(c);
        }

        internal static void UpdateEnableState(MonoBehaviour mb)
        {
            bool desired = !mb.m_Destroyed && mb.m_Awoken && mb.m_Enabled && mb.m_GameObject != null && mb.m_GameObject.activeInHierarchy;
            if (desired == mb.m_EnabledState) return;
            mb.m_EnabledState = desired;
            Call(mb, desired ? "OnEnable" : "OnDisable");
        }

        internal static void SendDisableForDestroy(MonoBehaviour mb)
        {
            if (!mb.m_EnabledState) return;
            mb.m_EnabledState = false;
            Call(mb, "OnDisable");
        }

        internal static void SendDestroy(MonoBehaviour mb)
        {
            SendDisableForDestroy(mb);
            if (mb.m_Awoken && !mb.m_DestroySent)
            {
                mb.m_DestroySent = true;
                mb.StopAllCoroutines();
                Call(mb, "OnDestroy");
            }
        }

        /// <summary>Runs Awake/OnEnable for every object that became ready while awakening was deferred (scene load).</summary>
        internal static void AwakeDeferred()
        {
            foreach (GameObject go in GameObject.AllInHierarchyOrder().ToList())
                foreach (Component c in go.ComponentsSnapshot())
                    Refresh(c);
        }

        internal static void TryStart(MonoBehaviour mb)
        {
            if (mb.m_Started || !mb.m_EnabledState || mb.m_Destroyed) return;
            mb.m_Started = true;
            Call(mb, "Start");
        }

        /// <summary>Sends a parameterless message; a Start that returns IEnumerator runs as a coroutine.</summary>
        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo mi = FindMethod(mb.GetType(), name, 0);
            if (mi == null) return;
            object result = InvokeMethod(mb, mi, null);
            // Any parameterless message that returns IEnumerator runs as a coroutine in this stub.
            // Unity lets Start be a coroutine but rejects Awake and Update as coroutines.
            if (result is IEnumerator routine && IsAlive(mb) && mb.m_GameObject.activeInHierarchy)
                Coroutines.Start(mb, routine, null);
        }

        internal static bool SendMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo mi = FindMethod(mb.GetType(), name, 1) ?? FindMethod(mb.GetType(), name, 0);
            if (mi == null) return false;
            object[] args = mi.GetParameters().Length == 1 ? new[] { value } : null;
            object result = InvokeMethod(mb, mi, args);
            if (result is IEnumerator routine && IsAlive(mb)) Coroutines.Start(mb, routine, null);
            return true;
        }

        private static bool IsAlive(Object o) => Object.IsAlive(o);

        /// <summary>Invokes a script method; an exception is logged (as Unity does) and null returned.</summary>
        internal static object InvokeMethod(object target, MethodInfo mi, object[] args)
        {
            try
            {
                return mi.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                PlayerLoopHost.ReportException(e, target as Object);
                return null;
            }
        }

        /// <summary>The most derived method with that name and parameter count, of any visibility, below MonoBehaviour (also used for ScriptableObject messages).</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition || mi.GetParameters().Length != parameterCount) continue;
                    found = mi;
                    break;
                }
                if (found != null) break;
            }
            s_methods[key] = found;
            return found;
        }
    }
}
