/*
 * Wraps one Image and exposes its sprite and color, returning null and white when no Image is
 * assigned. Click handlers and a programmatic click are forwarded to the UIClickListener on this
 * GameObject. RemoveAllListenter clears the click event by subtracting each delegate in a snapshot
 * of its invocation list.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageView : ViewPresenter
{
    public Image image;

    public Sprite ImageSprite
    {
        get
        {
            return image == null ? null : image.sprite;
        }
        set
        {
            if (image == null)
                return;
            image.sprite = value;
        }
    }

    public Color ImageColor
    {
        get
        {
            return image == null ? Color.white : image.color;
        }
        set
        {
            if (image == null)
                return;
            image.color = value;
        }
    }

    public void AddClickListener(System.Action<GameObject> click)
    {
        UIClickListener.Get(gameObject).ClickHandler += click;
    }

    public void RemoveClickListener(System.Action<GameObject> click)
    {
        UIClickListener.Get(gameObject).ClickHandler -= click;
    }

    public void RemoveAllListenter()
    {
        // If no handler was ever added, ClickHandler is null and there is nothing to remove.
        if (UIClickListener.Get(gameObject).ClickHandler == null)
            return;
        // The loop walks a copied array, so it is unaffected as the event shrinks. With three
        // subscribers, each is subtracted once and the event ends with no handlers.
        object[] delay = UIClickListener.Get(gameObject).ClickHandler.GetInvocationList();
        for (int i = 0; i < delay.Length; i++)
        {
            UIClickListener.Get(gameObject).ClickHandler -= delay[i] as System.Action<GameObject>;
        }
    }

    public void OnClick()
    {
        UIClickListener.Get(gameObject).OnClick();
    }
}
