/*
 * Wraps a RawImage and exposes its texture and color, returning null and white when no RawImage is
 * assigned. Click subscriptions and a programmatic click go through the UIClickListener on the
 * same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class RawImageView : ViewPresenter
{
    public RawImage rawImage;

    public Texture RawImageTexture
    {
        get
        {
            return rawImage == null ? null : rawImage.texture;
        }
        set
        {
            if (rawImage == null)
                return;
            rawImage.texture = value;
        }
    }

    public Color RawImageColor
    {
        get
        {
            return rawImage == null ? Color.white : rawImage.color;
        }
        set
        {
            if (rawImage == null)
                return;
            rawImage.color = value;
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
        // Does nothing when no click handler is subscribed, because the event is then null.
        var handler = UIClickListener.Get(gameObject).ClickHandler;
        if (handler == null)
            return;
        // GetInvocationList returns a separate array, so subtracting from the event inside the
        // loop does not change what is iterated. A handler subscribed twice appears twice and is
        // removed on each pass.
        object[] delay = handler.GetInvocationList();
        for (int i = 0; i < delay.Length; i++)
        {
            UIClickListener.Get(gameObject).ClickHandler -= delay[i] as System.Action<GameObject>;
        }
    }

    public void OnClick()
    {
        // Hands the click to the listener's own OnClick instead of raising ClickHandler from here.
        UIClickListener.Get(gameObject).OnClick();
    }
}
