/// <summary>
/// Global callbacks shared between input handling and the views.
/// </summary>
public static class CallBackEvent
{
    /// <summary>
    /// Raised on a click in the scene; InputManager sets a no-op so it can be raised without a
    /// null check.
    /// </summary>
    public static InputClickEvent InputClickEvent;
}
