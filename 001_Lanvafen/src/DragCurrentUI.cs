/*
 * Lets a UI button be dragged along with the pointer and blocks its click when the press turned
 * into a drag. A press sets ables, any drag clears it, and release copies it into the Button's
 * interactable flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragCurrentUI : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    private RectTransform rect;
    private Vector3 world;
    private bool ables;
    public void OnPointerDown(PointerEventData eventData)
    {
        ables = true;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        transform.GetComponent<Button>().interactable = ables;
    }
    public void OnDrag(PointerEventData eventData)
    {
        ables = false;

        Debug.Log("OnDrag 拖动");
        //当前UI相机
        Vector3 worlds = UIManager.Instance.uiCamera.WorldToScreenPoint(transform.position);
        //当前鼠标位置
        Vector3 m_MousePos = Input.mousePosition;
        // Giving the mouse point the element's own screen depth makes ScreenToWorldPoint land on
        // the plane the element already sits in, and z is then restored exactly.
        m_MousePos.z = worlds.z;
        //UI世界坐标
        world.x = UIManager.Instance.uiCamera.ScreenToWorldPoint(m_MousePos).x;
        world.y = UIManager.Instance.uiCamera.ScreenToWorldPoint(m_MousePos).y;
        world.z = transform.position.z;
        transform.position = world;
    }

    void Start()
    {
        rect = transform as RectTransform;
    }

    void Update()
    {

    }
}
