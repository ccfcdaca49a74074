using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Drags a picture of an item out of a panel (a library list, a tool bar) into the scene. The
/// picture, m_DraggingIcon, is named after the item it shows and follows the pointer over the top
/// UI layer. It is made either by a drag that leaves the list along the pull-out direction (or any
/// drag when dragAnyDirection is set), or by CreateImage after a click; a clicked picture follows the
/// pointer until the next click drops it. OnBeginDrag gets the picture when it is made,
/// OnOutPanel once when it first leaves the panel, OnEndDrag when it is dropped.
/// Update must be called every frame by the owner.
/// </summary>
public class DragPanel
{
    /// <summary>
    /// Leaving this rectangle raises OnOutPanel.
    /// </summary>
    public RectTransform panel;
    public GameObject m_DraggingIcon;
    public Action<GameObject> OnBeginDrag;
    public Action<GameObject> OnEndDrag;
    public Action<GameObject> OnOutPanel;

    /// <summary>
    /// The pull-out direction: a drag mostly along it makes the picture, a drag across it is left
    /// to the list (scrolling).
    /// </summary>
    private readonly Direction direction;
    private readonly bool dragAnyDirection;

    private GameObject pressed;
    private bool dragging;
    private bool following;
    private bool outOfPanel;
    private int createdFrame = -1;
    private bool creatingFromDrag;
    /// <summary>
    /// A picture was made in this drag: one that the owner took away (the scene took the item
    /// over) is not made again while the drag goes on.
    /// </summary>
    private bool madeInDrag;

    public DragPanel(RectTransform panel, Direction direction, bool dragAnyDirection = false)
    {
        this.panel = panel;
        this.direction = direction;
        this.dragAnyDirection = dragAnyDirection;
    }

    /// <summary>
    /// Starts a drag from the pressed item. With dragAnyDirection the picture is made at once.
    /// </summary>
    public void BeginDrag(PointerEventData eventData)
    {
        pressed = PressedObject(eventData);
        dragging = true;
        madeInDrag = false;
        if (dragAnyDirection && !m_DraggingIcon)
        {
            CreateFromPressed();
        }
    }

    /// <summary>
    /// Follows the pointer; without a picture yet in this drag, a move along the pull-out direction
    /// makes one.
    /// </summary>
    public void Drag(PointerEventData eventData)
    {
        if (!dragging)
        {
            BeginDrag(eventData);
        }
        if (!m_DraggingIcon && !madeInDrag && eventData != null)
        {
            Vector2 delta = eventData.delta;
            bool along = direction == Direction.Honrizontal
                ? Mathf.Abs(delta.x) > Mathf.Abs(delta.y)
                : Mathf.Abs(delta.y) > Mathf.Abs(delta.x);
            if (dragAnyDirection || along)
            {
                if (!pressed)
                {
                    pressed = PressedObject(eventData);
                }
                CreateFromPressed();
            }
        }
        FollowPointer();
    }

    /// <summary>
    /// Drops the picture made by the drag: OnEndDrag gets it, then it is removed.
    /// </summary>
    public void EndDrag(PointerEventData eventData)
    {
        dragging = false;
        pressed = null;
        if (m_DraggingIcon && !following)
        {
            FollowPointer();
            Drop();
        }
    }

    /// <summary>
    /// Makes the picture of an item from its texture; the item's name is the picture's name. A
    /// picture made outside a drag follows the pointer until the next click.
    /// </summary>
    /// <param name="size">the picture's largest side at most, in UI units</param>
    public GameObject CreateImage(RectTransform source, Texture texture, int size)
    {
        GameObject icon = NewIcon(source, size);
        RawImage image = icon.AddComponent<RawImage>();
        image.texture = texture;
        image.raycastTarget = false;
        return Begin(icon);
    }

    /// <summary>
    /// Makes the picture of an item from its sprite, at the item's size.
    /// </summary>
    public GameObject CreateImage(RectTransform source, Sprite sprite)
    {
        GameObject icon = NewIcon(source, 0);
        Image image = icon.AddComponent<Image>();
        image.sprite = sprite;
        image.raycastTarget = false;
        return Begin(icon);
    }

    /// <summary>
    /// Moves the picture with the pointer and raises OnOutPanel when it first leaves the panel. A
    /// clicked picture is dropped by the next left click, a dragged one when the button is released
    /// (also after a press that never became a drag); the right button or Escape removes the
    /// picture without dropping it.
    /// </summary>
    public void Update()
    {
        if (!m_DraggingIcon)
        {
            // The owner may have destroyed the picture because the scene took the item over.
            if (createdFrame >= 0)
            {
                Reset();
            }
            return;
        }
        FollowPointer();
        if (!m_DraggingIcon)
        {
            return;
        }
        if (Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.Escape))
        {
            Object.Destroy(m_DraggingIcon);
            dragging = false;
            Reset();
            return;
        }
        if (Time.frameCount <= createdFrame)
        {
            return;
        }
        if (following ? Input.GetMouseButtonDown(0) : Input.GetMouseButtonUp(0))
        {
            dragging = false;
            Drop();
        }
    }

    private GameObject Begin(GameObject icon)
    {
        if (m_DraggingIcon)
        {
            Object.Destroy(m_DraggingIcon);
        }
        m_DraggingIcon = icon;
        following = !creatingFromDrag;
        outOfPanel = false;
        createdFrame = Time.frameCount;
        FollowPointer();
        if (OnBeginDrag != null)
        {
            OnBeginDrag(icon);
        }
        return icon;
    }

    private void Drop()
    {
        GameObject icon = m_DraggingIcon;
        if (icon && OnEndDrag != null)
        {
            OnEndDrag(icon);
        }
        if (icon)
        {
            Object.Destroy(icon);
        }
        Reset();
    }

    private void Reset()
    {
        m_DraggingIcon = null;
        following = false;
        outOfPanel = false;
        createdFrame = -1;
    }

    private void FollowPointer()
    {
        if (!m_DraggingIcon)
        {
            return;
        }
        RectTransform iconRect = m_DraggingIcon.transform as RectTransform;
        RectTransform parent = iconRect.parent as RectTransform;
        Camera cam = Singleton<UIManager>.Instance.uiCamera;
        Vector2 local;
        if (parent && RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, Input.mousePosition, cam, out local))
        {
            iconRect.anchoredPosition = local;
        }
        if (!outOfPanel && panel && !RectTransformUtility.RectangleContainsScreenPoint(panel, Input.mousePosition, cam))
        {
            outOfPanel = true;
            if (OnOutPanel != null)
            {
                OnOutPanel(m_DraggingIcon);
            }
        }
    }

    private void CreateFromPressed()
    {
        if (!pressed)
        {
            return;
        }
        // A picture made by a drag is dropped when the drag ends, not by a later click.
        creatingFromDrag = true;
        madeInDrag = true;
        try
        {
            RawImage rawImage = pressed.GetComponentInChildren<RawImage>();
            if (rawImage)
            {
                CreateImage(pressed.transform as RectTransform, rawImage.texture, 0);
                return;
            }
            Image image = pressed.GetComponentInChildren<Image>();
            CreateImage(pressed.transform as RectTransform, image ? image.sprite : null);
        }
        finally
        {
            creatingFromDrag = false;
        }
    }

    private static GameObject PressedObject(PointerEventData eventData)
    {
        if (eventData == null)
        {
            return null;
        }
        if (eventData.pointerDrag)
        {
            return eventData.pointerDrag;
        }
        return eventData.pointerPress;
    }

    private static GameObject NewIcon(RectTransform source, int size)
    {
        GameObject icon = new GameObject(source ? source.name : "DragIcon", typeof(RectTransform));
        RectTransform iconRect = icon.GetComponent<RectTransform>();
        UIManager manager = Singleton<UIManager>.Instance;
        iconRect.SetParent(manager.uiTop ? manager.uiTop : manager.uiRoot, false);
        iconRect.SetAsLastSibling();
        iconRect.anchorMin = new Vector2(0.5f, 0.5f);
        iconRect.anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 itemSize = source ? source.rect.size : new Vector2(size, size);
        if (size > 0 && (itemSize.x > size || itemSize.y > size))
        {
            itemSize *= size / Mathf.Max(itemSize.x, itemSize.y);
        }
        iconRect.sizeDelta = itemSize;
        CanvasGroup group = icon.AddComponent<CanvasGroup>();
        group.blocksRaycasts = false;
        group.interactable = false;
        return icon;
    }
}
