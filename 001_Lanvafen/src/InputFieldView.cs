/*
 * Wraps an InputField with its background Image and its placeholder and text Text components. Only
 * BackgroundSprite handles a missing reference. The interactable, placeholder and text-color
 * properties dereference their fields directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputFieldView : ViewPresenter
{
    public InputField inputField;
    public Image background;
    /// <summary>
    /// Placeholder and text properties below read these fields directly, so they must be assigned
    /// before those properties are used.
    /// </summary>
    public Text placeholder;        //与输入框的 PlaceholderText 属性是同一个对象
    public Text text;               //与输入框的 TextText 属性是同一个对象

    public bool Interactable
    {
        get
        {
            return inputField.interactable;
        }
        set
        {
            inputField.interactable = value;
        }
    }

    public Sprite BackgroundSprite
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

    public string PlaceholderContent
    {
        get
        {
            return placeholder.text;
        }
        set
        {
            placeholder.text = value;
        }
    }

    public Color PlaceholderColor
    {
        get
        {
            return placeholder.color;
        }
        set
        {
            placeholder.color = value;
        }
    }

    public string TextContent
    {
        get
        {
            return inputField.text;
        }
        set
        {
            // Content is written through the InputField, not the Text child, so the field's stored
            // value changes and not just the label it renders into.
            inputField.text = value;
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
            // Only the color goes to the Text child, because the InputField has no text color of
            // its own here.
            text.color = value;
        }
    }
}
