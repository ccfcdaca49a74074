/*
 * Wraps a Slider with its background, fill and handle Images, and exposes the slider's
 * interactable state and each image's sprite. Each sprite property returns null and ignores writes
 * when its Image is unassigned. Interactable has no such check and needs slider assigned. No
 * property here touches the slider's value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderView : ViewPresenter
{
    public Slider slider;
    public Image background;
    public Image fill;
    public Image handle;

    public bool Interactable
    {
        get
        {
            return slider.interactable;
        }
        set
        {
            slider.interactable = value;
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

    public Sprite FillSprite
    {
        get
        {
            return fill == null ? null : fill.sprite;
        }
        set
        {
            if (fill == null)
                return;
            fill.sprite = value;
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
