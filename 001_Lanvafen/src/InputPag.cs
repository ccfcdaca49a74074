using UnityEngine;

/// <summary>
/// Button-level pointer input (mouse, or the first finger as button 0) for picking and
/// decorating: where the pointer is, and per button whether it is held still (Station), held
/// and moving this frame (Move), held and dragged past a click's wobble since its press (Hold),
/// released (ClickUp), plus double clicks and the named input axes.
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

    private const int Buttons = 3;
    private int frame = -1;
    private Vector3 lastPosition;
    private bool hasLastPosition;
    private Vector3 delta;
    private readonly float[] travelled = new float[Buttons];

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
        Refresh();
        return Held(button) && delta == Vector3.zero;
    }

    /// <summary>
    /// The button is held and the pointer moved this frame.
    /// </summary>
    public bool InputMove(int button)
    {
        Refresh();
        return Held(button) && delta != Vector3.zero;
    }

    /// <summary>
    /// The button is held and has been dragged further than a click since it went down.
    /// </summary>
    public bool InputHold(int button)
    {
        Refresh();
        return Held(button) && button >= 0 && button < Buttons && travelled[button] > DragThreshold;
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
    /// How far the pointer has travelled since the button went down (0 when it isn't down).
    /// </summary>
    public float Travelled(int button)
    {
        Refresh();
        return button >= 0 && button < Buttons ? travelled[button] : 0f;
    }

    private static bool Held(int button)
    {
        if (button == 0 && Input.touchCount > 0)
        {
            return true;
        }
        return Input.GetMouseButton(button);
    }

    private static bool Down(int button)
    {
        if (button == 0 && Input.touchCount > 0)
        {
            return Input.GetTouch(0).phase == TouchPhase.Began;
        }
        return Input.GetMouseButtonDown(button);
    }

    /// <summary>
    /// Works this frame's move and each button's travel out once.
    /// </summary>
    private void Refresh()
    {
        if (frame == Time.frameCount)
        {
            return;
        }
        frame = Time.frameCount;
        Vector3 position = InputPosition();
        delta = hasLastPosition ? position - lastPosition : Vector3.zero;
        lastPosition = position;
        hasLastPosition = true;
        for (int button = 0; button < Buttons; button++)
        {
            if (Down(button))
            {
                travelled[button] = 0f;
            }
            else if (Held(button))
            {
                travelled[button] += delta.magnitude;
            }
        }
    }
}
