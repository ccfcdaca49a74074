using UnityEngine;

/// <summary>
/// Base of the camera views' behaviours (bird view, top view, roaming, VR). CameraControl finds
/// the one under each view object, enables the current one, moves it with the arrow keys
/// (Move), fits it to the house or room (CorrectPosition) and saves and restores where it stands
/// (Parameter). The base behaviour moves the view object itself: Move slides it over the
/// ground, CorrectPosition stands it at the location, Parameter is its position with its yaw
/// and pitch.
/// </summary>
public class CameraBehaviour : MonoBehaviour
{
    public virtual CameraParameter Parameter
    {
        get
        {
            Vector3 angles = transform.eulerAngles;
            return new CameraParameter
            {
                Position = transform.position,
                Angle = new Vector2(angles.y, angles.x)
            };
        }
        set
        {
            transform.position = value.Position;
            transform.rotation = Quaternion.Euler(value.Angle.y, value.Angle.x, 0f);
        }
    }

    /// <summary>
    /// Slides the view over the ground: offset.x to its right, offset.y ahead.
    /// </summary>
    public virtual void Move(Vector2 offset)
    {
        Vector3 forward = transform.forward;
        forward.y = 0f;
        forward = forward.sqrMagnitude > 0f ? forward.normalized : Vector3.forward;
        Vector3 right = transform.right;
        right.y = 0f;
        right = right.sqrMagnitude > 0f ? right.normalized : Vector3.right;
        transform.position += right * offset.x + forward * offset.y;
    }

    /// <summary>
    /// Stands the view at location (keeping its height); size is what it should take in.
    /// </summary>
    public virtual void CorrectPosition(Vector3 location, Vector3 size)
    {
        transform.position = new Vector3(location.x, transform.position.y, location.z);
    }
}
