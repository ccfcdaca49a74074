/*
 * Entering the object sets a show time; Update waits until that time, then ShowTip builds the
 * shared label on first use, takes it over as owner and sets its text and size. While it is owner,
 * Update moves the label with the pointer each frame. Leaving, disabling or destroying the object
 * hides the label only when this listener is its owner, so a tip that has already been taken over
 * by another object is left alone.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A hover tip for one UI object: once the pointer has rested on the object for the delay, a small
/// label with the text (in the current language) appears beside the pointer on the top UI layer,
/// and it goes away when the pointer leaves. All tips share one label.
/// </summary>
public class UITipListener : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private static RectTransform tipLabel;
    private static Text tipText;
    /// <summary>
    /// The listener whose text the shared label shows, null while it is hidden; only the owner
    /// retexts or hides it.
    /// </summary>
    private static UITipListener owner;

    /// <summary>
    /// With the label's pivot at its top-left, this puts its corner 16 units right of and 24 below
    /// the pointer.
    /// </summary>
    private static readonly Vector2 PointerOffset = new Vector2(16f, -24f);
    private const float Padding = 12f;

    private string text;
    private float delay;
    private bool pointerInside;
    private float showTime;

    public static UITipListener Get(GameObject go)
    {
        UITipListener listener = go.GetComponent<UITipListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UITipListener>();
        }
        return listener;
    }

    /// <param name="info">the tip text</param>
    /// <param name="delay">seconds the pointer rests on the object before the tip shows</param>
    public void SetTextInfo(string info, float delay = 0.5f)
    {
        text = info;
        // A negative delay is clamped to 0, so the tip shows on the next Update.
        this.delay = Mathf.Max(0f, delay);
        if (owner == this && tipText != null)
        {
            tipText.text = LanguageHelper.Lang(text);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        pointerInside = true;
        // Real time ignores Time.timeScale, so the tip still appears while the game is paused.
        showTime = Time.realtimeSinceStartup + delay;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        pointerInside = false;
        HideTip();
    }

    private void Update()
    {
        if (!pointerInside || string.IsNullOrEmpty(text))
        {
            return;
        }
        // A non-owner takes the label over once its delay has passed, even if another tip holds
        // it.
        if (owner != this)
        {
            if (Time.realtimeSinceStartup >= showTime)
            {
                ShowTip();
            }
            return;
        }
        PlaceAtPointer();
    }

    private void OnDisable()
    {
        pointerInside = false;
        HideTip();
    }

    private void OnDestroy()
    {
        HideTip();
    }

    private void ShowTip()
    {
        if (!EnsureLabel())
        {
            return;
        }
        owner = this;
        tipText.text = LanguageHelper.Lang(text);
        // Width is half a font size per unit of GetStringLength plus padding on both sides: 10
        // units at size 18 give 10*18*0.5+24 = 114; height is 18+24 = 42.
        tipLabel.sizeDelta = new Vector2(StringUtility.GetStringLength(tipText.text) * tipText.fontSize * 0.5f + Padding * 2, tipText.fontSize + Padding * 2);
        tipLabel.gameObject.SetActive(true);
        // Drawn above the layer's other children.
        tipLabel.SetAsLastSibling();
        PlaceAtPointer();
    }

    private void HideTip()
    {
        if (owner != this)
        {
            return;
        }
        owner = null;
        if (tipLabel)
        {
            tipLabel.gameObject.SetActive(false);
        }
    }

    private void PlaceAtPointer()
    {
        RectTransform parent = tipLabel ? tipLabel.parent as RectTransform : null;
        Vector2 local;
        // If the pointer cannot be mapped into the parent, the label stays where it was.
        if (parent && RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, Input.mousePosition, Singleton<UIManager>.Instance.uiCamera, out local))
        {
            tipLabel.anchoredPosition = local + PointerOffset;
        }
    }

    private static bool EnsureLabel()
    {
        if (tipLabel)
        {
            return true;
        }
        UIManager manager = Singleton<UIManager>.Instance;
        // Without a top layer or root there is no tip, and ShowTip returns before taking
        // ownership.
        Transform layer = manager.uiTop ? manager.uiTop : manager.uiRoot;
        if (!layer)
        {
            return false;
        }
        GameObject label = new GameObject("UITip", typeof(RectTransform));
        tipLabel = label.GetComponent<RectTransform>();
        tipLabel.SetParent(layer, false);
        tipLabel.anchorMin = new Vector2(0.5f, 0.5f);
        tipLabel.anchorMax = new Vector2(0.5f, 0.5f);
        tipLabel.pivot = new Vector2(0f, 1f);
        Image background = label.AddComponent<Image>();
        background.color = new Color(0.1f, 0.1f, 0.1f, 0.85f);
        // The label takes no raycasts, so it never catches pointer events meant for the UI beneath
        // it.
        background.raycastTarget = false;

        GameObject textObject = new GameObject("Text", typeof(RectTransform));
        RectTransform textRect = textObject.GetComponent<RectTransform>();
        textRect.SetParent(tipLabel, false);
        textRect.anchorMin = Vector2.zero;
        textRect.anchorMax = Vector2.one;
        textRect.offsetMin = new Vector2(Padding, Padding);
        textRect.offsetMax = new Vector2(-Padding, -Padding);
        tipText = textObject.AddComponent<Text>();
        tipText.fontSize = 18;
        tipText.color = Color.white;
        tipText.raycastTarget = false;
        // The label starts hidden; ShowTip switches it on.
        label.SetActive(false);
        return true;
    }
}
