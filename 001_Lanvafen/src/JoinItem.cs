/*
 * Passes begin-drag, drag and end-drag events from a list item to the nearest ScrollRect at or
 * above it, so a drag that starts on an item still scrolls its list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Lanvafen.HouseBox.Models;

public class JoinItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private ScrollRect scrollRect;

    public void Awake()
    {
        scrollRect = transform.GetComponentInParent<ScrollRect>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        scrollRect.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        scrollRect.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        scrollRect.OnEndDrag(eventData);
    }
}
