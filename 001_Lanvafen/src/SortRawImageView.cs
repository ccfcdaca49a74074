/*
 * Forwards pointer and drag events on an image to a DragPanel, and treats a press released without
 * any drag as a click by invoking clickUpAction. FillItem must supply the panel and the callback
 * before these events arrive.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SortRawImageView : ViewPresenter, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    private RawImage goodImage;
    public DragPanel dragItem;
    private bool isDraging;
    public Action clickUpAction;

    private void Update()
    {
    }

    private void Awake()
    {
    }

    public void FillItem(DragPanel dragItem, RawImage goodImage, Action clickUpAction)
    {
        this.goodImage = goodImage;
        this.dragItem = dragItem;
        this.clickUpAction = clickUpAction;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDraging = false;
        if (dragItem != null)
        {
            dragItem.EndDrag(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        isDraging = true;
        if (dragItem != null)
        {
            dragItem.Drag(eventData);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Dragging on the panel starts at pointer-down, not at Unity's begin-drag event.
        if (dragItem != null)
        {
            dragItem.BeginDrag(eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Unity's input module sends pointer-up before end-drag, so after a drag isDraging is
        // still true here and the click is suppressed.
        if (dragItem != null && !isDraging)
        {
            clickUpAction.Invoke();
        }
    }
}
