/*
 * Wraps a Scrollbar and the Images for its track and handle, and exposes their interactable state
 * and sprites. The sprite properties read back null and ignore writes when their Image is missing.
 * Interactable reads scrollbar directly, so that field must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollBarView : ViewPresenter
{
    public Scrollbar scrollbar;
    public Image background;
    public Image handle;

    public bool Interactable
    {
        get
        {
            return scrollbar.interactable;
        }
        set
        {
            scrollbar.interactable = value;
        }
    }

    public Sprite BackgrounSprite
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

    public Sprite HandleSprite
    {
        get
        {
            return handle == null ? null : handle.sprite;
        }
        set
        {
            if (handle == null)
                return;
            handle.sprite = value;
        }
    }
}
