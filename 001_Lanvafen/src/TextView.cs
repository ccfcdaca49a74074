/*
 * Wraps a single Text component, exposing its content and color, and routes click subscriptions
 * and a programmatic click through the UIClickListener on this GameObject. Unlike the image views,
 * these properties dereference text without a null check, so it must be assigned before use.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextView : ViewPresenter
{
    public Text text;

    public string TextContent
    {
        get
        {
            return text.text;
        }
        set
        {
            text.text = value;
        }
    }

    public Color TextColor
    {
        get
        {
            return text.color;
        }
        set
        {
            text.color = value;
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
        // An empty event is null here, so before any AddClickListener there is nothing to remove.
        if (UIClickListener.Get(gameObject).ClickHandler == null)
            return;
        // Subscribers are copied before the loop, so removing them one by one does not disturb the
        // iteration. Afterwards the event is back in the empty state checked above.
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
