using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Press and drag events of one UI object as plain delegates taking the event data, so a list item
/// can hand its drags to a DragPanel or a ScrollRect. Get adds the listener on first use.
/// </summary>
public class UIDragListener : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Action<PointerEventData> PointerDownHandler;
    public Action<PointerEventData> BeginDragHandler;
    public Action<PointerEventData> DragHandler;
    public Action<PointerEventData> EndDragHandler;

    public static UIDragListener Get(GameObject go)
    {
        UIDragListener listener = go.GetComponent<UIDragListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIDragListener>();
        }
        return listener;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (PointerDownHandler != null)
        {
            PointerDownHandler(eventData);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (BeginDragHandler != null)
        {
            BeginDragHandler(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (DragHandler != null)
        {
            DragHandler(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (EndDragHandler != null)
        {
            EndDragHandler(eventData);
        }
    }
}
