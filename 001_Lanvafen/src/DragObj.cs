/*
 * Lets the mouse drag this object across a surface. Each frame, Update casts a ray from the cursor
 * and starts a drag on a left press whose first hit is this object, then ends it on release. While
 * the button is held, OnMouseDrags moves the object in x and z and reports the new position to
 * DrawNodes. Camera control is switched off for the length of the drag.
 */
using UnityEngine;

public class DragObj : MonoBehaviour
{
    private Ray clickRay;
    private RaycastHit clickPoint;
    private RaycastHit posPoint;
    /// <summary>
    /// Bit 10 set, so the position raycast only sees colliders on layer 10.
    /// </summary>
    private LayerMask mask = 1 << 10;
    private bool isMove;

    void Start()
    {
    }

    void Update()
    {
        if (Camera.main == null)
        {
            return;
        }
        clickRay = Camera.main.ScreenPointToRay(Input.mousePosition);

        // The drag starts only if this object is the first thing under the cursor; anything in
        // front of it blocks the drag.
        if (Input.GetMouseButtonDown(0) && Physics.Raycast(clickRay, out clickPoint))
        {
            if (clickPoint.collider.gameObject == transform.gameObject)
            {
                CameraControl.Instance.EnableBehaviour = false;
                isMove = true;
            }
        }

        if (Input.GetMouseButton(0) && isMove)
        {
            if (Physics.Raycast(clickRay, out clickPoint))
            {
                OnMouseDrags(gameObject);
            }
        }

        if (Input.GetMouseButtonUp(0) && isMove)
        {
            CameraControl.Instance.EnableBehaviour = true;
            isMove = false;
        }
    }

    private void OnMouseDrags(GameObject obj)
    {
        // If nothing on layer 10 is hit, the object is not moved, so it stays at the
        // last floor point.
        if (!Physics.Raycast(clickRay, out posPoint, Mathf.Infinity, mask.value))
        {
            return;
        }
        var posVec3 = posPoint.point;
        // Keeps the object's own height, so only the hit's x and z move it.
        posVec3 = new Vector3(posVec3.x, transform.position.y, posVec3.z);
        transform.position = posVec3;
        DrawNodes.Instance.UpdatePositon(gameObject);
    }
}
