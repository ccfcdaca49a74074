/*
 * Keeps one list of handler delegates per event name for every overload: AddListener and
 * RemoveListener only fix the signature and pass a plain Delegate to Add and Remove. Each
 * TriggerEvent walks the array Snapshot returns, calls a listener directly when it casts to the
 * matching Action type, and otherwise hands it to Invoke, which matches the arguments to its
 * parameters by reflection and reports a misfit through Mismatch. Listeners of different
 * signatures may share a name; a trigger reaches only those that fit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Global events by name (MyEventType, ModelEventType): listeners with 0 to 4 typed arguments are
/// added and removed per event, and TriggerEvent calls every listener of that event in the order
/// they were added. A listener added or removed while an event runs takes effect from the next
/// trigger.
/// </summary>
public static class EventDispatcher
{
    /// <summary>
    /// Lists keep add order and may hold one delegate several times, and it is then called once per
    /// registration; a name's entry is dropped when its list empties.
    /// </summary>
    private static readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

    public static void AddListener(string eventType, Action handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T>(string eventType, Action<T> handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T1, T2>(string eventType, Action<T1, T2> handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T1, T2, T3>(string eventType, Action<T1, T2, T3> handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T1, T2, T3, T4>(string eventType, Action<T1, T2, T3, T4> handler)
    {
        Add(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T>(string eventType, Action<T> handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T1, T2>(string eventType, Action<T1, T2> handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T1, T2, T3>(string eventType, Action<T1, T2, T3> handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T1, T2, T3, T4>(string eventType, Action<T1, T2, T3, T4> handler)
    {
        Remove(eventType, handler);
    }

    public static void TriggerEvent(string eventType)
    {
        foreach (Delegate d in Snapshot(eventType))
        {
            // With no arguments there is nothing to match by reflection, so any other delegate
            // type is reported at once.
            Action action = d as Action;
            if (action != null)
            {
                // An exception from a listener leaves the loop, so the later listeners of this
                // trigger are not called.
                action();
            }
            else
            {
                Mismatch(eventType, d);
            }
        }
    }

    public static void TriggerEvent<T>(string eventType, T arg)
    {
        foreach (Delegate d in Snapshot(eventType))
        {
            Action<T> action = d as Action<T>;
            if (action != null)
            {
                action(arg);
            }
            else
            {
                // Covers a trigger whose static type is wider than the listener's:
                // TriggerEvent<object> carrying a string fails the cast to Action<object> for an
                // Action<string> listener, but the string fits its parameter.
                Invoke(eventType, d, arg);
            }
        }
    }

    public static void TriggerEvent<T1, T2>(string eventType, T1 arg1, T2 arg2)
    {
        foreach (Delegate d in Snapshot(eventType))
        {
            Action<T1, T2> action = d as Action<T1, T2>;
            if (action != null)
            {
                action(arg1, arg2);
            }
            else
            {
                Invoke(eventType, d, arg1, arg2);
            }
        }
    }

    public static void TriggerEvent<T1, T2, T3>(string eventType, T1 arg1, T2 arg2, T3 arg3)
    {
        foreach (Delegate d in Snapshot(eventType))
        {
            Action<T1, T2, T3> action = d as Action<T1, T2, T3>;
            if (action != null)
            {
                action(arg1, arg2, arg3);
            }
            else
            {
                Invoke(eventType, d, arg1, arg2, arg3);
            }
        }
    }

    public static void TriggerEvent<T1, T2, T3, T4>(string eventType, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
    {
        foreach (Delegate d in Snapshot(eventType))
        {
            Action<T1, T2, T3, T4> action = d as Action<T1, T2, T3, T4>;
            if (action != null)
            {
                action(arg1, arg2, arg3, arg4);
            }
            else
            {
                Invoke(eventType, d, arg1, arg2, arg3, arg4);
            }
        }
    }

    private static void Add(string eventType, Delegate handler)
    {
        if (eventType == null || handler == null)
        {
            // Null names and null handlers are dropped silently.
            return;
        }
        List<Delegate> list;
        if (!listeners.TryGetValue(eventType, out list))
        {
            list = new List<Delegate>();
            listeners.Add(eventType, list);
        }
        list.Add(handler);
    }

    private static void Remove(string eventType, Delegate handler)
    {
        List<Delegate> list;
        if (eventType == null || handler == null || !listeners.TryGetValue(eventType, out list))
        {
            return;
        }
        // The most recent registration of an equal delegate goes first, as with '-=' on a delegate.
        int index = list.LastIndexOf(handler);
        if (index >= 0)
        {
            list.RemoveAt(index);
        }
        if (list.Count == 0)
        {
            listeners.Remove(eventType);
        }
    }

    private static Delegate[] Snapshot(string eventType)
    {
        List<Delegate> list;
        if (eventType == null || !listeners.TryGetValue(eventType, out list))
        {
            // An event nobody listens to gives the shared empty array, so nothing is allocated.
            return Array.Empty<Delegate>();
        }
        return list.ToArray();
    }

    /// <summary>
    /// A listener whose parameter types differ from the trigger's static types (a listener taking
    /// a base type, say) is called when the arguments fit its parameters.
    /// </summary>
    private static void Invoke(string eventType, Delegate d, params object[] args)
    {
        var parameters = d.Method.GetParameters();
        // args holds one entry per trigger argument, so a listener with another parameter count,
        // such as an Action<int> on a two-argument trigger, is never called.
        if (parameters.Length != args.Length)
        {
            Mismatch(eventType, d);
            return;
        }
        for (int i = 0; i < args.Length; i++)
        {
            Type type = parameters[i].ParameterType;
            // A null argument fits a reference type or a Nullable<T> parameter but not a plain
            // value type such as int; otherwise the value, boxed ones included, must be an
            // instance of the parameter type.
            bool fits = args[i] == null ? !type.IsValueType || Nullable.GetUnderlyingType(type) != null : type.IsInstanceOfType(args[i]);
            if (!fits)
            {
                Mismatch(eventType, d);
                return;
            }
        }
        try
        {
            d.DynamicInvoke(args);
        }
        catch (System.Reflection.TargetInvocationException e)
        {
            // DynamicInvoke wraps a listener's exception in TargetInvocationException; rethrowing
            // the inner one through ExceptionDispatchInfo keeps its stack trace, so callers see
            // the same exception as on the direct path.
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
        }
    }

    private static void Mismatch(string eventType, Delegate d)
    {
        // Only logs, so the trigger goes on to the next listener.
        Debug.LogError(string.Format("EventDispatcher: listener {0} of event {1} does not take these arguments", d.Method.Name, eventType));
    }
}
