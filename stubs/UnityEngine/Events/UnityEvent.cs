// Stand-in for the Unity engine (UnityEngine.Events): UnityAction delegates and UnityEvent, which really call their listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Holds the runtime listeners; Invoke calls a snapshot, so listeners may add or remove others while it runs.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        protected void AddDelegate(Delegate d)
        {
            if (d != null) listeners.Add(d);
        }

        protected void RemoveDelegate(Delegate d)
        {
            if (d == null) return;
            // Removes every registration of an equal delegate, as Unity does.
            listeners.RemoveAll(x => x.Equals(d));
        }

        protected Delegate[] Snapshot()
        {
            return listeners.ToArray();
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);
        public void RemoveListener(UnityAction call) => RemoveDelegate(call);

        public void Invoke()
        {
            foreach (var d in Snapshot()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveDelegate(call);

        public void Invoke(T0 arg0)
        {
            foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
