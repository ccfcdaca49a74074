/*
 * Drags a UI element with the mouse: a press stores the element-to-pointer offset, and once the
 * press has lasted past delay each Update keeps that offset; releasing the button or leaving the
 * element ends it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// 按住拖拽事件
/// </summary>
public class OnButtonPressed : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    private float delay = 0.2f; //鼠标按下0.2秒后开始拖动关联对象
    private float lastIsDownTime; //上次按下时间，用于和当前是时间比较
    private bool isDown; //是否按住
    private Vector3 oldPosition; //初始位置

    void Update()
    {
        if (isDown && ((Time.time - lastIsDownTime) > delay))
        {
            transform.localPosition = Input.mousePosition + oldPosition;
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        isDown = true;
        lastIsDownTime = Time.time;
        // Example: the element at (100,50) and the pointer at (300,200) give (-200,-150), so a
        // pointer later at (320,200) puts the element at (120,50).
        oldPosition = transform.localPosition - Input.mousePosition;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        isDown = false;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        isDown = false;
    }
}
