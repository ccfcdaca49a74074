/*
 * Wraps a Unity Button with its background Image and label Text, and exposes their interactable
 * state, text, colors and sprite as properties. Mouse enter and exit handlers go through the
 * UIClickListener fetched for this GameObject. The text and image properties work without an
 * assigned component: getters return an empty string, white or null, and setters do nothing.
 * Interactable has no such fallback, so button must be assigned before it is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonView : ViewPresenter
{
    public Button button;
    public Image background;
    public Text text;

    public bool Interactable
    {
        get
        {
            return button.interactable;
        }
        set
        {
            button.interactable = value;
        }
    }

    public string TextContent
    {
        get
        {
            // Returns an empty string, not null, when no label is wired, so callers can use the
            // result without a check.
            return text == null ? string.Empty : text.text;
        }
        set
        {
            if (text == null)
                return;
            text.text = value;
        }
    }
    
    public Color TextColor
    {
        get
        {
            return text == null ? Color.white : text.color;
        }
        set
        {
            if (text == null)
                return;
            text.color = value;
        }
    }

    public Sprite ImageSprite
    {
        get
        {
            return background == null ? null : background.sprite;
        }
        set
        {
            if (background == null)
                return;
            background.sprite = value;
        }
    }
    
    public Color ImageColor
    {
        get
        {
            return background == null ? Color.white : background.color;
        }
        set
        {
            if (background == null)
                return;
            background.color = value;
        }
    }

    public void AddMouseEnterListener(System.Action<GameObject> mouseEnter)
    {
        // The listener is looked up on every call rather than cached, so add and remove both act
        // on whatever UIClickListener.Get returns for this GameObject.
        UIClickListener.Get(gameObject).MouseEnterHandler += mouseEnter;
    }

    public void RemoveMouseEnterListener(System.Action<GameObject> mouseEnter)
    {
        // Uses ordinary delegate removal, so passing a handler that is not subscribed leaves the
        // event unchanged.
        UIClickListener.Get(gameObject).MouseEnterHandler -= mouseEnter;
    }

    public void AddMouseExitListener(System.Action<GameObject> mouseExit)
    {
        UIClickListener.Get(gameObject).MouseExitHandler += mouseExit;
    }

    public void RemoveMouseExitListener(System.Action<GameObject> mouseExit)
    {
        UIClickListener.Get(gameObject).MouseExitHandler -= mouseExit;
    }
}
