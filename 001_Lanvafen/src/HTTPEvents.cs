/*
 * Static event hub through which request code reports errors, tips, waiting-state changes and
 * authorisation failures to any subscribers. Each Handle method raises its event only when at
 * least one handler is attached, so calling it with no subscribers does nothing.
 */
using System;

public class HTTPEvents
{
    public static event Action<int, string> OnErrorEvent;
    public static void ErrorHandle(int code, string error)
    {
        if (OnErrorEvent != null)
        {
            OnErrorEvent(code, error);
        }
    }

    public static event Action<string> OnInfoTipsEvent;
    public static void InfoTipsHandle(string info)
    {
        if (OnInfoTipsEvent != null)
        {
            OnInfoTipsEvent(info);
        }
    }

    public static event Action<string> OnWarningTipsEvent;
    public static void WarningTipsHandle(string info)
    {
        if (OnWarningTipsEvent != null)
        {
            OnWarningTipsEvent(info);
        }
    }

    public static event Action OnStartWaitingEvent;
    public static void StartWaitingHandle()
    {
        if (OnStartWaitingEvent != null)
        {
            OnStartWaitingEvent();
        }
    }

    public static event Action<bool, string> OnEndWaitingEvent;
    /// <summary>
    /// tips defaults to null and is passed to subscribers unchanged, so handlers must accept a null
    /// message.
    /// </summary>
    public static void EndWaitingHandle(bool error, string tips = null)
    {
        if (OnEndWaitingEvent != null)
        {
            OnEndWaitingEvent(error, tips);
        }
    }

    public static event Action<int, string> OnUnAuthEvent;
    /// <summary>
    /// Has the same signature as ErrorHandle but raises a separate event, so subscribers can handle
    /// authorisation failures apart from other errors.
    /// </summary>
    public static void UnAuthHandle(int code, string error)
    {
        if (OnUnAuthEvent != null)
        {
            OnUnAuthEvent(code, error);
        }
    }
}
