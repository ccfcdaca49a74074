using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer input as the camera views and editors read it, mouse and touch alike, worked out
/// once per frame the first time it is asked:
/// DeltaPosition is how far the pointer moved this frame (pixels); GetDoubleMove is that move
/// while the view is dragged (left or middle button, or two fingers) by a press that did not
/// start on the UI; GetAxisScrollWheel is the wheel (or pinch) turn; AlreadyHitUI tells that the
/// current press started on the UI (with nothing pressed: that the pointer is on the UI);
/// DragOffset is how far the pointer has travelled since the last press and HasDrag whether that
/// is more than a click's wobble; DoubleClick is a second left press soon after the first.
/// </summary>
public static class MJInput
{
    /// <summary>
    /// Travel (pixels) beyond which a press counts as a drag rather than a click.
    /// </summary>
    private const float DragThreshold = 5f;
    /// <summary>
    /// Seconds within which a second press makes a double click.
    /// </summary>
    private const float DoubleClickTime = 0.3f;
    /// <summary>
    /// One notch of the wheel, in the units the views zoom by.
    /// </summary>
    private const float WheelNotch = 100f;

    private static int frame = -1;
    private static Vector2 lastPosition;
    private static bool hasLastPosition;
    private static Vector2 deltaPosition;
    private static float dragOffset;
    private static bool pressStartedOnUI;
    private static bool pressing;
    private static bool doubleClick;
    private static float lastClickTime = -10f;
    private static float lastTwoFingerDistance;
    private static float pinch;

    public static Vector2 DeltaPosition
    {
        get { Refresh(); return deltaPosition; }
    }

    public static float DragOffset
    {
        get { Refresh(); return dragOffset; }
    }

    public static bool HasDrag
    {
        get { Refresh(); return dragOffset > DragThreshold; }
    }

    public static bool AlreadyHitUI
    {
        get
        {
            Refresh();
            return pressing ? pressStartedOnUI : PointerOverUI();
        }
    }

    public static bool DoubleClick
    {
        get { Refresh(); return doubleClick; }
    }

    /// <summary>
    /// True while the left button (or one finger) is down.
    /// </summary>
    public static bool GetMouseButton()
    {
        Refresh();
        return Input.touchCount == 1 || Input.GetMouseButton(0);
    }

    /// <summary>
    /// How far the view is dragged this frame, zero when it isn't.
    /// </summary>
    public static Vector2 GetDoubleMove()
    {
        Refresh();
        if (pressStartedOnUI)
        {
            return Vector2.zero;
        }
        if (Input.touchCount >= 2)
        {
            return (Input.GetTouch(0).deltaPosition + Input.GetTouch(1).deltaPosition) / 2f;
        }
        if (Input.touchCount == 0 && (Input.GetMouseButton(0) || Input.GetMouseButton(2)))
        {
            return deltaPosition;
        }
        return Vector2.zero;
    }

    /// <summary>
    /// The wheel turn this frame (a pinch on a touch screen), zero while the pointer is on the UI.
    /// </summary>
    public static float GetAxisScrollWheel()
    {
        Refresh();
        if (Input.touchCount >= 2)
        {
            return pressStartedOnUI ? 0f : pinch;
        }
        if (PointerOverUI())
        {
            return 0f;
        }
        return Input.mouseScrollDelta.y * WheelNotch;
    }

    private static Vector2 PointerPosition()
    {
        return Input.touchCount > 0 ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;
    }

    private static bool PointerOverUI()
    {
        EventSystem system = EventSystem.current;
        if (system == null)
        {
            return false;
        }
        return Input.touchCount > 0 ? system.IsPointerOverGameObject(Input.GetTouch(0).fingerId) : system.IsPointerOverGameObject();
    }

    /// <summary>
    /// Works this frame's state out once.
    /// </summary>
    private static void Refresh()
    {
        if (frame == Time.frameCount)
        {
            return;
        }
        frame = Time.frameCount;

        Vector2 position = PointerPosition();
        deltaPosition = hasLastPosition ? position - lastPosition : Vector2.zero;
        if (Input.touchCount == 1)
        {
            deltaPosition = Input.GetTouch(0).deltaPosition;
        }
        lastPosition = position;
        hasLastPosition = true;

        bool pressDown = Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2)
            || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began);
        bool held = Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2) || Input.touchCount > 0;

        doubleClick = false;
        if (pressDown)
        {
            pressStartedOnUI = PointerOverUI();
            dragOffset = 0f;
            if (Input.GetMouseButtonDown(0) || Input.touchCount == 1)
            {
                doubleClick = Time.unscaledTime - lastClickTime <= DoubleClickTime;
                lastClickTime = doubleClick ? -10f : Time.unscaledTime;
            }
        }
        else if (held)
        {
            dragOffset += deltaPosition.magnitude;
        }
        else if (!Input.GetMouseButtonUp(0) && !Input.GetMouseButtonUp(1) && !Input.GetMouseButtonUp(2))
        {
            // Nothing pressed or just released: the press is over (DragOffset and HasDrag keep
            // describing it on the release frame).
            pressStartedOnUI = false;
        }
        pressing = held;

        // The pinch is how much the two fingers spread (or closed) since the last frame.
        pinch = 0f;
        if (Input.touchCount >= 2)
        {
            float distance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
            if (Input.GetTouch(1).phase != TouchPhase.Began)
            {
                pinch = distance - lastTwoFingerDistance;
            }
            lastTwoFingerDistance = distance;
        }
    }
}
