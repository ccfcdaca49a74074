/*
 * Lets the user drag a UI panel by pressing on a zone inside it. A press on the zone stores the
 * gap between the panel's position and the pointer's world point. While the left button stays
 * down, Update moves the panel so that gap is kept. Releasing clears the press. Start defaults the
 * target to this object and the zone to its child "Bg".
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;


public class AcceptDrag : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private RectTransform lastPress;

    public RectTransform dragZone;  //归属的ui区域
    public RectTransform dragTarget;//拖拽的目标

    private Vector3 offset;
    private Camera eventCamera;
    void Start()
    {

        if (!dragTarget)
        {
            dragTarget = transform as RectTransform;
        }
        if (!dragZone)
        {
            dragZone = transform.Find("Bg") as RectTransform;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.pointerEnter)
        {
            eventCamera = eventData.enterEventCamera;
            lastPress = eventData.pointerEnter.GetComponent<RectTransform>();
            // This compares only the exact object under the pointer, so pressing on a child of the
            // zone starts no drag.
            if (lastPress == dragZone)
            {
                Vector3 offsetPosition;
                RectTransformUtility.ScreenPointToWorldPointInRectangle(
                    dragTarget,
                    Input.mousePosition,
                    eventData.enterEventCamera,
                    out offsetPosition
                    );

                // Example: panel at (100,50,0) and pointer at (120,60,0) give an offset of
                // (-20,-10,0), so the panel does not jump under the cursor.
                offset = dragTarget.position - offsetPosition;

            }
        }

    }

    void Update()
    {
        if (Input.GetMouseButton(0) && lastPress == dragZone)
        {
            Vector3 newpos;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(dragTarget, Input.mousePosition, eventCamera, out newpos);

            dragTarget.position = offset + newpos;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        lastPress = null;
    }
}
