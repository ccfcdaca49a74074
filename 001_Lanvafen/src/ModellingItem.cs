/*
 * Represents one selectable texture entry in a list of items: FillItem shows a texture and stores
 * a callback, and turning the toggle on reports a texture with the item's name. The item's
 * GameObject name carries the texture name, which is used both for loading from Resources and as
 * the callback argument.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ModellingItem : MonoBehaviour
{
    public Toggle toggle;
    public RawImage rawImage;
    public Action<Texture2D, string> action;
    public Texture2D createImage;
    public void Awake()
    {
        // Caches the child Toggle and RawImage, and subscribes so that any toggle change goes to
        // ToggleChanged.
        toggle = transform.GetComponentInChildren<Toggle>();
        rawImage = transform.GetComponentInChildren<RawImage>();
        toggle.onValueChanged.AddListener(ToggleChanged);
    }

    public void SetSelectToggle()
    {
        // Looks up the toggle again in case this is called before Awake has run.
        if (toggle == null)
        {
            toggle = transform.GetComponentInChildren<Toggle>();

        }
        toggle.isOn = true;
    }
    private void ToggleChanged(bool arg0)
    {
        if (arg0)
        {
            // Loads the same-named texture from the Prbs folder, e.g. a shown texture named "Wood"
            // loads "EditModel/LightTextures/Prbs/Wood". With no texture shown, createImage keeps
            // its previous value.
            if (rawImage.texture != null)
                createImage = Resources.Load<Texture2D>("EditModel/LightTextures/Prbs/" + rawImage.texture.name);
            action(createImage, name);
        }

    }

    public void FillItem(Texture2D texture2d, Action<Texture2D, string> action)
    {
        this.action = action;
        if (rawImage == null)
        {
            rawImage = transform.GetComponentInChildren<RawImage>();
        }
        if (texture2d != null)
        {
            rawImage.texture = texture2d;
            // Renaming the GameObject to the texture name sets the name that ToggleChanged later
            // passes to the callback.
            name = texture2d.name;
        }
        else
        {
            name = string.Empty;
        }

    }
}
