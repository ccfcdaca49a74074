using UnityEngine;

/// <summary>
/// Orbit camera: looks at a target point from distance, turned by x (yaw) and y (pitch) in
/// degrees; dragging turns it, the wheel zooms, and changes ease in unless set without damping.
/// </summary>
public class BirdViewBehaviour : CameraBehaviour
{
    /// <summary>
    /// Yaw and pitch the camera is turning towards, in degrees.
    /// </summary>
    public float x;
    public float y = 30f;
    public float distance = 10f;
    public float minDistance = 0.5f;
    public float maxDistance = 200f;
    public float minimumY = -90f;
    public float maximumY = 90f;
    public bool needDamping = true;

    private float currentX;
    private float currentY = 30f;
    private float currentDistance = 10f;
    private Vector3 target;
    private Vector3 currentTarget;
    private Camera myCamera;

    /// <summary>
    /// Parallel projection on or off; with it on, the view size follows the distance.
    /// </summary>
    public bool Orthographic
    {
        get { return Cam != null && Cam.orthographic; }
        set
        {
            if (Cam == null) return;
            Cam.orthographic = value;
            if (value)
            {
                Cam.orthographicSize = Mathf.Max(0.1f, distance * 0.5f);
            }
        }
    }

    private Camera Cam
    {
        get
        {
            if (myCamera == null)
            {
                myCamera = GetComponent<Camera>();
            }
            return myCamera;
        }
    }

    private void Awake()
    {
        currentTarget = target = transform.position + transform.forward * distance;
        Vector3 angles = transform.eulerAngles;
        currentX = x = angles.y;
        currentY = y = ClampPitch(angles.x > 180f ? angles.x - 360f : angles.x);
        currentDistance = distance;
    }

    private void LateUpdate()
    {
        Vector2 drag = MJInput.GetDoubleMove();
        if (drag != Vector2.zero)
        {
            x += drag.x * 0.2f;
            y = ClampPitch(y - drag.y * 0.2f);
        }
        float wheel = MJInput.GetAxisScrollWheel();
        if (wheel != 0f)
        {
            distance = Mathf.Clamp(distance - wheel * 0.02f * distance / 10f, minDistance, maxDistance);
        }
        float t = needDamping ? Mathf.Clamp01(Time.deltaTime * 10f) : 1f;
        currentX = Mathf.LerpAngle(currentX, x, t);
        currentY = Mathf.Lerp(currentY, y, t);
        currentDistance = Mathf.Lerp(currentDistance, distance, t);
        currentTarget = Vector3.Lerp(currentTarget, target, t);
        Place(currentX, currentY, currentDistance, currentTarget);
    }

    /// <summary>
    /// Turns to the angles (yaw, pitch) at once, without easing.
    /// </summary>
    public void EulerAnglesNonDamping(Vector2 angles)
    {
        currentX = x = angles.x;
        currentY = y = ClampPitch(angles.y);
        currentDistance = distance;
        currentTarget = target;
        Place(currentX, currentY, currentDistance, currentTarget);
    }

    /// <summary>
    /// Looks at position, keeping the angles and distance.
    /// </summary>
    public void Focus(Vector3 position)
    {
        target = position;
    }

    public override void Move(Vector2 offset)
    {
        target -= transform.right * offset.x + transform.up * offset.y;
    }

    /// <summary>
    /// Looks at location from far enough to see something of the given size.
    /// </summary>
    public override void CorrectPosition(Vector3 location, Vector3 size)
    {
        currentTarget = target = location;
        float extent = Mathf.Max(size.x, Mathf.Max(size.y, size.z));
        distance = Mathf.Clamp(extent > 0f ? extent * 1.5f : distance, minDistance, maxDistance);
        currentDistance = distance;
        Place(currentX, currentY, currentDistance, currentTarget);
    }

    public override CameraParameter Parameter
    {
        get
        {
            return new CameraParameter
            {
                Position = target,
                Angle = new Vector2(x, y)
            };
        }
        set
        {
            currentTarget = target = value.Position;
            currentX = x = value.Angle.x;
            currentY = y = ClampPitch(value.Angle.y);
            Place(currentX, currentY, currentDistance, currentTarget);
        }
    }

    private void Place(float yaw, float pitch, float dist, Vector3 lookAt)
    {
        Quaternion rotation = Quaternion.Euler(pitch, yaw, 0f);
        transform.rotation = rotation;
        transform.position = lookAt - rotation * Vector3.forward * dist;
        if (Cam != null && Cam.orthographic)
        {
            Cam.orthographicSize = Mathf.Max(0.1f, dist * 0.5f);
        }
    }

    private float ClampPitch(float pitch)
    {
        return Mathf.Clamp(pitch, minimumY, maximumY);
    }
}
