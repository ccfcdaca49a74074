/*
 * Pans and zooms the object it is attached to. The scroll wheel adds the same amount to every
 * scale axis, and holding the right mouse button moves the object along its own right and up axes
 * by the mouse movement.
 */
using UnityEngine;

public class MoveAndScale : MonoBehaviour
{
    float minScale = 0;

    private void Update()
    {
        float axisRaw = Input.GetAxisRaw("Mouse ScrollWheel");
        if (axisRaw != 0)
        {
            // A step is skipped whole rather than clamped: scale 0.05 with a scroll of -0.1 would
            // give -0.05, so nothing changes.
            if(!(transform.localScale.x+axisRaw<minScale||
                transform.localScale.y + axisRaw < minScale|| 
                transform.localScale.z + axisRaw < minScale))
            {
                transform.localScale += new Vector3(axisRaw, axisRaw, axisRaw);
            }
        }

        if (Input.GetMouseButton(1))
        {
            transform.Translate(transform.right * Input.GetAxis("Mouse X"), Space.World);
            transform.Translate(transform.up * Input.GetAxis("Mouse Y"), Space.World);
        }
    }
}
