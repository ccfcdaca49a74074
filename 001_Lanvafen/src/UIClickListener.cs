using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer events of one UI object as plain delegates that receive the object. Get adds the
/// listener on first use and returns the same one afterwards, so handlers can be set, combined or
/// cleared from anywhere.
/// </summary>
public class UIClickListener : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler,
    IDragHandler, IEndDragHandler, IDeselectHandler
{
    public Action<GameObject> ClickHandler;
    public Action<GameObject> MouseEnterHandler;
    public Action<GameObject> MouseExitHandler;
    /// <summary>
    /// Raised at each step of a drag on the object.
    /// </summary>
    public Action<GameObject> OnDragHandler;
    public Action<GameObject> OnEndDragDragHandler;
    public Action<GameObject> OnDeselectHandler;

    public static UIClickListener Get(GameObject go)
    {
        UIClickListener listener = go.GetComponent<UIClickListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIClickListener>();
        }
        return listener;
    }

    /// <summary>
    /// Runs the click handlers as if the object had been clicked.
    /// </summary>
    public void OnClick()
    {
        if (ClickHandler != null)
        {
            ClickHandler(gameObject);
        }
    }

    public void RemoveAllListenter()
    {
        ClickHandler = null;
        MouseEnterHandler = null;
        MouseExitHandler = null;
        OnDragHandler = null;
        OnEndDragDragHandler = null;
        OnDeselectHandler = null;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only the left button clicks, as with Unity's own buttons.
        if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }
        OnClick();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // As Unity's event system, which sends no pointer event to an inactive object: a tile of a
        // hidden screen takes no hover (nor its end, below).
        if (MouseEnterHandler != null && isActiveAndEnabled)
        {
            MouseEnterHandler(gameObject);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (MouseExitHandler != null && isActiveAndEnabled)
        {
            MouseExitHandler(gameObject);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (OnDragHandler != null)
        {
            OnDragHandler(gameObject);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (OnEndDragDragHandler != null)
        {
            OnEndDragDragHandler(gameObject);
        }
    }

    public void OnDeselect(BaseEventData eventData)
    {
        if (OnDeselectHandler != null)
        {
            OnDeselectHandler(gameObject);
        }
    }
}
