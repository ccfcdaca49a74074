/*
 * Drives a free-roaming camera rig: this transform carries yaw and walks through a
 * CharacterController, while the child camera carries pitch and height. Each LateUpdate gathers
 * mouse, keyboard and scroll input into desiredMove, then the private Move applies it with a
 * downward push and keeps the rig from dropping below y 0. rotationX and rotationY hold the yaw
 * and pitch that Rotate, SetStartingPoint, CorrectPosition and Parameter rewrite before rebuilding
 * both rotations.
 */
using UnityEngine;

public class RoamingViewBehaviour : CameraBehaviour
{
    /// <summary>
    /// Yaw in degrees, applied around world up to this transform.
    /// </summary>
    public float rotationX;
    /// <summary>
    /// Pitch in degrees, applied to myCamera only, kept within minimumY..maximumY.
    /// </summary>
    public float rotationY;
    public Camera myCamera;
    public CharacterController controller;

    Vector3 desiredMove;
    Vector3 targetMove;
    /// <summary>
    /// Last position with y at or above 0, restored when a move ends below ground.
    /// </summary>
    Vector3 lastPosition;

    public float minimumX = -360f;
    public float maximumX = 360f;

    public float minimumY = -60F;
    public float maximumY = 60F;

    private void LateUpdate()
    {
        desiredMove = Vector3.zero;

        Vector2 offset = Vector2.zero;
        if (Input.GetMouseButton(1))
        {
            // Screen-relative drag: a 192 px horizontal drag on a 1920 px wide screen gives 18
            // degrees of yaw.
            float newx = MJInput.DeltaPosition.x / Screen.width * 180;
            float newy = MJInput.DeltaPosition.y / Screen.height * 180;

            Rotate(newx, newy);
        }
        else
        {
            // Two-finger or double input pans only when the right button is not held.
            offset = MJInput.GetDoubleMove();
        }

        if (Input.anyKey && !Input.GetKey(KeyCode.LeftControl))
        {
            // Each Walk call replaces desiredMove, so a side key handled below overrides forward
            // or back in the same frame.
            if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
            {
                Walk(new Vector3(0, 0, -1));
            }
            else if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
            {
                Walk(new Vector3(0, 0, 1));
            }
            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
            {
                Walk(new Vector3(-1, 0, 0));
            }
            else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
            {
                Walk(new Vector3(1, 0, 0));
            }
            if (Input.GetKey(KeyCode.Q))
            {
                Height(Time.deltaTime);
            }
            if (Input.GetKey(KeyCode.E))
            {
                Height(-Time.deltaTime);
            }
            if (Input.GetKey(KeyCode.Z))
            {
                // At 60 fps this is 0.4 degrees per frame, above Rotate's 0.1 threshold; above 240
                // fps the step falls under it and is ignored.
                float offsetx = -24f * Time.deltaTime;
                Rotate(offsetx, 0);

            }
            if (Input.GetKey(KeyCode.C))
            {
                float offsetx = 24f * Time.deltaTime;
                Rotate(offsetx, 0);
            }
        }

        float offsetScrollWheel = MJInput.GetAxisScrollWheel();
        if (offsetScrollWheel != 0)
        {
            // Scroll replaces the forward component, so it takes precedence over double-move
            // forward input.
            offset.y = offsetScrollWheel;
        }
        if (offset != Vector2.zero)
        {
            // Any pan or scroll overwrites a keyboard walk set above.
            desiredMove = transform.forward * offset.y + transform.right * offset.x;
        }

        Move();
    }

    public void Walk(Vector3 direction)
    {

        Vector3 rotatedDirection = transform.TransformDirection(direction);
        // At 60 fps this is about 5 units, which Move scales by 0.01 to roughly 0.05 world units
        // per frame.
        desiredMove = rotatedDirection * 300.0f * Time.smoothDeltaTime;
    }

    public override void Move(Vector2 offset)
    {
        // The factor 15 combined with Move's 0.01 gives 0.15 world units per unit of offset.
        desiredMove = (transform.right * offset.x + transform.forward * offset.y) * 15.0f;
        Move();
    }

    private void Move()
    {
        targetMove = desiredMove * 0.01f;
        if (controller.isGrounded)
        {
            // Fixed downward push keeps the controller pressed to the ground so isGrounded stays
            // true.
            targetMove.y = -10;
        }
        else
        {
            targetMove += Physics.gravity * 2;
        }
        controller.Move(targetMove);

        //行走有可能会走到地下
        if (controller.transform.position.y < 0)
        {
            lastPosition.y = 0;
            // Snaps back to the last horizontal position at height 0.
            controller.transform.position = lastPosition;
        }
        else
            lastPosition = controller.transform.position;
    }

    public override void CorrectPosition(Vector3 location, Vector3 size)
    {
        // Keeps the current height and pitch; only position on the ground plane and yaw change.
        transform.position = new Vector3(location.x, transform.position.y, location.z);
        Vector3 directionupdown = size - location;
        // Yaw that faces from location toward size, e.g. a difference of (1, y, 1) gives 45
        // degrees.
        rotationX = Mathf.Atan2(directionupdown.x, directionupdown.z) * Mathf.Rad2Deg;
        Quaternion xQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
        transform.localRotation = xQuaternion;
    }

    public void Rotate(float offsetX, float offsetY)
    {
        // Offsets of 0.1 degrees or less are dropped as jitter.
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

        Quaternion xQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
        Quaternion yQuaternion = Quaternion.AngleAxis(rotationY, Vector3.left);

        transform.localRotation = xQuaternion;
        myCamera.transform.localRotation = yQuaternion;
    }

    public void Height(float offset)
    {
        float height = Mathf.Clamp(myCamera.transform.localPosition.y + offset, 0.2f, 50);
        // Also resets the camera's local x and z to 0.
        myCamera.transform.localPosition = new Vector3(0, height, 0);
    }

    public void SetStartingPoint(Vector3 location, Vector2 angle)
    {
        transform.position = new Vector3(location.x, transform.position.y, location.z);
        // Yaw is taken from angle.y and pitch from angle.x here.
        rotationX = ClampAngle(angle.y, minimumX, maximumX); ;
        rotationY = ClampAngle(angle.x, minimumY, maximumY);;
        Quaternion xQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
        Quaternion yQuaternion = Quaternion.AngleAxis(rotationY, Vector3.left);

        transform.localRotation = xQuaternion;
        myCamera.transform.localRotation = yQuaternion;
    }

    public static float ClampAngle(float angle, float min, float max)
    {
        // Wraps only once, so -400 becomes -40 but -800 becomes -440 and is then clamped to min.
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }

    public override CameraParameter Parameter
    {
        get
        {
            // Angle is returned as (yaw, pitch), the same order the setter reads.
            return new CameraParameter()
            {
                Position = transform.position,
                Angle = new Vector2(rotationX, rotationY)
            };
        }

        set
        {
            transform.position = value.Position;
            rotationX = ClampAngle(value.Angle.x, minimumX, maximumX);
            rotationY = ClampAngle(value.Angle.y, minimumY, maximumY);
            Quaternion xQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
            Quaternion yQuaternion = Quaternion.AngleAxis(rotationY, Vector3.left);

            transform.localRotation = xQuaternion;
            myCamera.transform.localRotation = yQuaternion;
        }
    }

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        return;
    }
}
