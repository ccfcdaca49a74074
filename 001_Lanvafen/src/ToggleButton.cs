/*
 * Turns a UI element into a toggle: each accepted click flips isActive through IsOn and then calls
 * ClickAction with this object. Depending on the flags, IsOn swaps the sprite, fades the child
 * Text's color over 0.2 seconds with DOTween, or sets the Image color. clickAnim adds a short
 * press bounce.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour
{
    public int index;
    public Sprite normal;
    public Sprite highting;
    public Color normalColor = Color.white;
    public Color hightingColor = Color.white;
    public bool faderTexture;
    public bool faderText;
    public bool isActive;
    public bool clickAnim;
    public bool faderTextureColor;
    public bool canSamePress;
    public Action<GameObject> ClickAction;

    public RectTransform rectTransform;
    public Image image;
    public Text text;
    private float yPos;

    private void Awake()
    {
        if (!(bool) image)
        {
            image = transform.GetComponent<Image>();
        }

        UIClickListener.Get(gameObject).ClickHandler += ClickEvent;
        if (clickAnim)
        {
            UIClickListener.Get(gameObject).ClickHandler += ClickAnim;
        }

        if (faderText)
        {
            text = transform.GetComponentInChildren<Text>();
            text.color = isActive ? hightingColor : normalColor;
        }

        if (faderTextureColor)
        {
            // This replaces any Image found earlier, so with faderTextureColor the color changes
            // go to the first Image on this object or its children.
            image = transform.GetComponentInChildren<Image>();
            image.color = normalColor;
        }

        rectTransform = transform as RectTransform;
        // The resting y is captured once. Each press snaps to 10 below it, then tweens back to it.
        yPos = rectTransform.localPosition.y;
    }

    public void OnClick()
    {
        UIClickListener.Get(gameObject).OnClick();
    }

    public void ClickEvent(GameObject go)
    {
        // Without canSamePress, an active button ignores further clicks and does not raise
        // ClickAction. It can then only be turned off by calling IsOn(false).
        if (!canSamePress && isActive)
        {
            return;
        }

        IsOn(!isActive);
        if (ClickAction != null)
        {
            ClickAction(gameObject);
        }
    }

    private void ClickAnim(GameObject go)
    {
        // Killing running tweens first keeps rapid clicks from stacking moves, so the button
        // returns to its captured resting y.
        go.transform.DOKill();
        var locationV = yPos;
        go.transform.localPosition = new Vector3(go.transform.localPosition.x, yPos - 10f,
            go.transform.localPosition.z);
        go.transform.DOLocalMoveY(locationV, 0.2f).Play();
    }

    public void IsOn(bool isOn)
    {
        isActive = isOn;
        if (faderTexture)
        {
            image.sprite = isActive ? highting : normal;
        }

        if (faderText)
        {
            text.DOColor(isActive ? hightingColor : normalColor, 0.2f).Play();
        }

        // Tinting here applies only when neither sprite nor text fading is on, while
        // faderTextureColor tints regardless.
        if (!faderTexture && !faderText && image != null)
        {
            image.color = isActive ? hightingColor : normalColor;
        }

        if (faderTextureColor && image != null)
        {
            image.color = isActive ? hightingColor : normalColor;
        }
    }
}
