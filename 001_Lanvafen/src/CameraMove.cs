/*
 * Orbits a view by mouse drag. While the left button is held, each LateUpdate turns the pointer
 * delta into degrees and passes them to Rotate, which keeps yaw in rotationX on this transform and
 * pitch in rotationY on myCamera. SetStartingPoint and CorrectPosition place the rig on the XZ
 * plane, keep its current height and set the angles directly, so later drags continue from the
 * values they leave.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour
{
    public float rotationX;
    public float rotationY;
    public Camera myCamera;

    private Vector3 desiredMove;
    private Vector3 targetMove;
    private Vector3 lastPosition;

    public float minimumX = -360F;
    public float maximumX = 360F;
    public float minimumY = -360F;
    public float maximumY = 360F;

    private void LateUpdate()
    {
        desiredMove = Vector3.zero;
        if (Input.GetMouseButton(0))
        {
            // A drag across the full screen width or height counts as 180 degrees; for example,
            // 960 pixels on a 1920-wide screen gives 90.
            float offsetX = MJInput.DeltaPosition.x / Screen.width * 180f;
            float offsetY = MJInput.DeltaPosition.y / Screen.height * 180f;

            Rotate(offsetX, offsetY);
        }
    }

    /// <summary>
    /// Takes its arguments crosswise: rotationX gets y and rotationY gets x minus 360. Nothing is
    /// applied to the transforms until the next Rotate.
    /// </summary>
    public void SetStartRotationXY(float x, float y)
    {
        rotationX = y;
        rotationY = x - 360;
    }

    public void CorrectPosition(Vector3 location, Vector3 size)
    {
        transform.position = new Vector3(location.x, transform.position.y, location.z);
        var localPlayerPos = size - location;

        // Yaw that faces from location toward size, measured from +Z toward +X; a difference of
        // (1, 0, 1) gives 45 degrees. The result is not passed through ClampAngle, and pitch is
        // left unchanged.
        rotationX = Mathf.Atan2(localPlayerPos.x, localPlayerPos.z) * Mathf.Rad2Deg;

        Quaternion newQuaternionX = Quaternion.AngleAxis(rotationX, Vector3.up);
        transform.localRotation = newQuaternionX;
    }

    /// <summary>
    /// 该方法是自由视野中左右上下转动所用的方法：旋转幅度
    /// </summary>
    public void Rotate(float offsetX, float offsetY)
    {
        // Offsets of 0.1 degrees or less leave that axis unchanged.
        if (Mathf.Abs(offsetX) > 0.1f)
        {
            rotationX += offsetX;
        }
        if (Mathf.Abs(offsetY) > 0.1f)
        {
            rotationY += offsetY;
        }

        rotationX = ClampAngle(rotationX, minimumX, maximumX);
        rotationY = ClampAngle(rotationY, minimumY, maximumY);

        // Yaw goes on this transform and pitch on the camera, as in SetStartingPoint and
        // CorrectPosition.
        Quaternion newQuaternionX = Quaternion.AngleAxis(rotationX, Vector3.up);
        Quaternion localQuaternionY = Quaternion.AngleAxis(rotationY, Vector3.left);
        transform.localRotation = newQuaternionX;
        myCamera.transform.localRotation = localQuaternionY;
    }

    public void SetStartingPoint(Vector3 location, Vector2 angle)
    {
        transform.position = new Vector3(location.x, transform.position.y, location.z);
        rotationX = ClampAngle(angle.y, minimumX, maximumX);
        rotationY = ClampAngle(angle.x, minimumY, maximumY);
        Quaternion newQuaternionX = Quaternion.AngleAxis(rotationX, Vector3.up);
        Quaternion localQuaternionY = Quaternion.AngleAxis(rotationY, Vector3.left);
        transform.localRotation = newQuaternionX;
        myCamera.transform.localRotation = localQuaternionY;
    }

    public static float ClampAngle(float angle, float min, float max)
    {
        // Wraps by 360 only once, and only outside ±360, then clamps; 370 becomes 10, but 800
        // becomes 440 and is left to Mathf.Clamp.
        if (angle < -360F)
        {
            angle += 360F;
        }

        if (angle > 360F)
        {
            angle -= 360F;
        }

        return Mathf.Clamp(angle, min, max);
    }
}
