/*
 * Wraps a Toggle with its background and checkmark Images and its label Text. It exposes the
 * toggle's interactable state, both sprites, and the label's content and color. The sprite
 * properties tolerate a missing Image and return null. The toggle and label properties read their
 * fields directly, so those must be assigned. The on/off state itself is not exposed here.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleView : ViewPresenter
{
    public Toggle toggle;
    public Image background;
    public Image checkmark;
    public Text label;

    public bool Interactable
    {
        get
        {
            return toggle.interactable;
        }
        set
        {
            toggle.interactable = value;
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

    public Sprite CheckmarkSprite
    {
        get
        {
            return checkmark == null ? null : checkmark.sprite;
        }
        set
        {
            if (checkmark == null)
                return;
            checkmark.sprite = value;
        }
    }

    public string LabelContent
    {
        get
        {
            return label.text;
        }
        set
        {
            label.text = value;
        }
    }

    public Color LabelColor
    {
        get
        {
            return label.color;
        }
        set
        {
            label.color = value;
        }
    }
}
