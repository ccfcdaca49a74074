/// <summary>
/// A pointer gesture that is tested once a frame: ExecuteBehavious tells whether it happened
/// (as the type the caller asks for; a gesture answers bool).
/// </summary>
public abstract class InputBehavice
{
    public T ExecuteBehavious<T>()
    {
        object result = Execute();
        return result is T ? (T)result : default(T);
    }

    protected abstract object Execute();
}

/// <summary>
/// The left button (or a finger) went down this frame.
/// </summary>
public class InputClickBehavice : InputBehavice
{
    protected override object Execute()
    {
        return UnityEngine.Input.GetMouseButtonDown(0)
            || (UnityEngine.Input.touchCount > 0 && UnityEngine.Input.GetTouch(0).phase == UnityEngine.TouchPhase.Began);
    }
}

/// <summary>
/// A whole left click: the button came up this frame without having been dragged.
/// </summary>
public class InputClick2Behavice : InputBehavice
{
    protected override object Execute()
    {
        return InputPag.Instance.InputClickUp(0) && InputPag.Instance.Travelled(0) <= InputPag.DragThreshold;
    }
}

/// <summary>
/// The left button is held and the pointer moves: a drag in progress.
/// </summary>
public class InputDragBehavice : InputBehavice
{
    protected override object Execute()
    {
        return InputPag.Instance.InputMove(0);
    }
}
