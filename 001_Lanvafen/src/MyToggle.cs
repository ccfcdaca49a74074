using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MyToggle : MonoBehaviour
{
    /// <summary>
    /// Caches the image and text, subscribes the click handlers and records the rest height that
    /// ClickAnim returns to.
    /// </summary>
    private void Awake()
    {
        if (!image)
        {
            image = transform.GetComponent<Image>();
        }

        // ClickEvent is subscribed before ClickAnim, so the toggle state flips before the press
        // animation starts.
        UIClickListener.Get(gameObject).ClickHandler += ClickEvent;
        if (clickAnim)
            UIClickListener.Get(gameObject).ClickHandler += this.ClickAnim;

        if (faderText)
        {
            text = transform.GetComponentInChildren<Text>();
            text.color = textNormalColor;
        }

        if (faderTextureColor)
        {
            // This replaces any image found above with the first Image on this object or its
            // children, so that one receives the colour tint.
            image = transform.GetComponentInChildren<Image>();
            image.color = imageNormalColor;
        }

        rectTransform = transform as RectTransform;
        // The height is read once here, so every bounce returns to the same spot even if a click
        // lands mid-tween; for example, a rest y of 50 drops to 40 and tweens back to 50 over 0.2
        // seconds.
        yPos = rectTransform.localPosition.y;
    }

    public Action<GameObject> ClickAction;
    public int index;
    public Sprite normal;
    public Sprite highting;
    public bool faderTexture;
    public bool faderText;
    public bool isActive = false;
    public bool clickAnim = false;
    public bool faderTextureColor = false;
    public bool canSamePress = false;
    public Color imageNormalColor = Color.white;
    public Color imageHightingColor = Color.white;
    public Color textNormalColor = Color.white;
    public Color textHightingColor = Color.white;
    public RectTransform rectTransform;
    public Image image;
    public Text text;
    private float yPos;

    public void OnClick()
    {
        UIClickListener.Get(gameObject).OnClick();
    }

    public void ClickEvent(GameObject go)
    {
        IsOn(!isActive);
        ClickAction?.Invoke(gameObject);
    }

    private void ClickAnim(GameObject go)
    {
        // Killing the running tween first keeps repeated clicks from stacking moves.
        go.transform.DOKill();
        var curPosY = yPos;
        go.transform.localPosition = new Vector3(go.transform.localPosition.x, yPos - 10,
            go.transform.localPosition.z);
        // Tweens back to the rest height yPos.
        go.transform.DOLocalMoveY(curPosY, 0.2f).Play();
    }


    /// <summary>
    /// Sets the state and visuals without invoking ClickAction, so callers can sync the toggle
    /// silently.
    /// </summary>
    public void IsOn(bool isOn)
    {
        isActive = isOn;
        if (faderTexture)
            image.sprite = isActive ? highting : normal;
        if (faderText)
            text.DOColor(isActive ? textHightingColor : textNormalColor, 0.2f).Play();
        // Enabling both faderTexture and faderText also tints the image.
        if (faderTexture && faderText && image != null)
            image.color = isActive ? imageHightingColor : imageNormalColor;
        if (faderTextureColor && image != null)
            image.color = isActive ? imageHightingColor : imageNormalColor;
    }
}
