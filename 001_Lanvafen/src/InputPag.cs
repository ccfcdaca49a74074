using UnityEngine;

/// <summary>
/// Button-level pointer input (mouse, or the first finger as button 0) for picking and
/// decorating: where the pointer is, and per button whether it is held still (Station), held
/// and moving this frame (Move), held and dragged past a click's wobble since its press (Hold),
/// released (ClickUp), plus double clicks and the named input axes. The per-frame move and the
/// travel since the press come from MJInput.
/// </summary>
public class InputPag
{
    /// <summary>
    /// Travel (pixels) beyond which a press counts as a drag.
    /// </summary>
    public const float DragThreshold = 5f;

    private static InputPag instance;

    public static InputPag Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new InputPag();
            }
            return instance;
        }
    }

    /// <summary>
    /// The pointer's screen position.
    /// </summary>
    public Vector3 InputPosition()
    {
        return Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
    }

    /// <summary>
    /// The button is held and the pointer stayed where it was this frame.
    /// </summary>
    public bool InputStation(int button)
    {
        return Held(button) && MJInput.DeltaPosition == Vector2.zero;
    }

    /// <summary>
    /// The button is held and the pointer moved this frame.
    /// </summary>
    public bool InputMove(int button)
    {
        return Held(button) && MJInput.DeltaPosition != Vector2.zero;
    }

    /// <summary>
    /// The button is held and has been dragged further than a click since it went down.
    /// </summary>
    public bool InputHold(int button)
    {
        return Held(button) && Travelled(button) > DragThreshold;
    }

    /// <summary>
    /// The button was released this frame.
    /// </summary>
    public bool InputClickUp(int button)
    {
        if (button == 0 && Input.touchCount > 0)
        {
            TouchPhase phase = Input.GetTouch(0).phase;
            return phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
        }
        return Input.GetMouseButtonUp(button);
    }

    /// <summary>
    /// A second left press soon after the first.
    /// </summary>
    public bool InputDoubleClick()
    {
        return MJInput.DoubleClick;
    }

    public float InputGetAxis(string axisName)
    {
        return Input.GetAxis(axisName);
    }

    /// <summary>
    /// How far the pointer has travelled since the last press (MJInput tracks one press at a time,
    /// whichever button made it); on the release frame it still describes that press.
    /// </summary>
    public float Travelled(int button)
    {
        return MJInput.DragOffset;
    }

    private static bool Held(int button)
    {
        if (button == 0 && Input.touchCount > 0)
        {
            return true;
        }
        return Input.GetMouseButton(button);
    }
}
