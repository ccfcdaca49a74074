/*
 * Shows a single reusable modal box with a title, either a text body or an input field, and up to
 * three buttons, fading it in and out through a CanvasGroup. The static Instance is set in Awake,
 * and DisplayWithContent or DisplayWithInput fill the box before the shared Display adds buttons
 * and caller callbacks. Every button closes the box, and the close hook is attached on enable
 * before Display adds callbacks, so Close runs first. Close resets and deactivates everything only
 * after the fade-out, which also removes the callbacks through OnDisable.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxView : ViewPresenter
{
    public static MessageBoxView Instance;
    public TextView title;
    public TextView context;
    public InputFieldView input;
    public ButtonView trueAct;
    public ButtonView falseAct;
    public ButtonView cancelAct;
    public Button close;

    public RectTransform mask;
    public HorizontalLayoutGroup group;
    CanvasGroup canvas;
    /// <summary>
    /// Starts hidden and transparent with the body, input and all three buttons switched off, so
    /// each display turns on only the parts it needs.
    /// </summary>
    void Awake()
    {
        Instance = this;
        group = transform.Find("Action").GetComponent<HorizontalLayoutGroup>();
        canvas = gameObject.AddComponent<CanvasGroup>();
        canvas.alpha = 0;
        context.gameObject.SetActive(false);
        input.gameObject.SetActive(false);
        trueAct.transform.parent.gameObject.SetActive(false);
        falseAct.transform.parent.gameObject.SetActive(false);
        cancelAct.transform.parent.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // Added on every enable, ahead of Display's callbacks, so a click starts closing before
        // the caller's action runs.
        trueAct.button.onClick.AddListener(Close);
        falseAct.button.onClick.AddListener(Close);
        cancelAct.button.onClick.AddListener(Close);
        close.onClick.AddListener(Close);
    }

    void OnDisable()
    {
        // Removes the caller callbacks, so actions from one display do not fire on the next.
        trueAct.button.onClick.RemoveAllListeners();
        falseAct.button.onClick.RemoveAllListeners();
        cancelAct.button.onClick.RemoveAllListeners();
    }

    void OnDestroy()
    {
        trueAct.button.onClick.RemoveAllListeners();
        falseAct.button.onClick.RemoveAllListeners();
        cancelAct.button.onClick.RemoveAllListeners();
    }

    static void Display(string titleStr, string trueStr, string falseStr, string cancelStr, UnityEngine.Events.UnityAction trueCallback, UnityEngine.Events.UnityAction falseCallback, UnityEngine.Events.UnityAction cancelCallback)
    {
        // A box that is already showing ignores the new request; the request is dropped, not
        // queued.
        if (Instance.gameObject.activeSelf) return;

        Instance.mask.sizeDelta = UIManager.Instance.uiRoot.sizeDelta;

        Instance.title.TextContent = titleStr;
        int i = 0;
        // Counts visible buttons: an empty or null label hides that button and ignores its
        // callback.
        if (!string.IsNullOrEmpty(trueStr))
        {
            i++;
            Instance.trueAct.TextContent = trueStr;
            Instance.trueAct.transform.parent.gameObject.SetActive(true);
            if (trueCallback != null) Instance.trueAct.button.onClick.AddListener(trueCallback);
        }
        if (!string.IsNullOrEmpty(falseStr))
        {
            i++;
            Instance.falseAct.TextContent = falseStr;
            Instance.falseAct.transform.parent.gameObject.SetActive(true);
            if (falseCallback != null) Instance.falseAct.button.onClick.AddListener(falseCallback);
        }
        if (!string.IsNullOrEmpty(cancelStr))
        {
            i++;
            // Padding depends on the buttons: three buttons get none, a cancel button with fewer
            // gets 25 each side, and no cancel button gets 52.
            if (i == 3)
            {
                Instance.group.padding = new RectOffset(0, 0, 0, 0);
            }
            else
            {
                Instance.group.padding = new RectOffset(25, 25, 0, 0);
            }
            Instance.cancelAct.TextContent = cancelStr;
            Instance.cancelAct.transform.parent.gameObject.SetActive(true);
            if (cancelCallback != null) Instance.cancelAct.button.onClick.AddListener(cancelCallback);
        }
        else
        {
            Instance.group.padding = new RectOffset(52, 52, 0, 0);
        }

        Instance.gameObject.SetActive(true);
        Instance.canvas.DOFade(1, 0.2f).Play();
    }

    public static void DisplayWithContent(string titleStr, string contextStr, string trueStr, string falseStr = null, string cancelStr = null, UnityEngine.Events.UnityAction trueCallback = null, UnityEngine.Events.UnityAction falseCallback = null, UnityEngine.Events.UnityAction cancelCallback = null)
    {
        // Checked before localizing and filling the body, so an open box keeps its text.
        if (Instance.gameObject.activeSelf) return;
        LanguageHelper.GetMessageInfo(ref titleStr, ref contextStr, ref trueStr, ref falseStr, ref cancelStr);

        Instance.context.TextContent = contextStr;
        Instance.context.gameObject.SetActive(true);
        Display(titleStr, trueStr, falseStr, cancelStr, trueCallback, falseCallback, cancelCallback);
    }

    public static void DisplayWithInput(string titleStr, string inputStr, string trueStr, string falseStr = null, string cancelStr = null, UnityEngine.Events.UnityAction trueCallback = null, UnityEngine.Events.UnityAction falseCallback = null, UnityEngine.Events.UnityAction cancelCallback = null)
    {
        if (Instance.gameObject.activeSelf) return;
        LanguageHelper.GetMessageInfo(ref titleStr, ref trueStr, ref falseStr, ref cancelStr);

        // The given text pre-fills the input; callers read the user's value from Instance.input in
        // their confirm callback.
        Instance.input.TextContent = inputStr;
        Instance.input.gameObject.SetActive(true);
        Display(titleStr, trueStr, falseStr, cancelStr, trueCallback, falseCallback, cancelCallback);
    }

    void Close()
    {
        // Closing works only once the fade-in has reached full opacity; a click during the 0.2 s
        // fade-in is ignored.
        if (canvas.alpha == 1)
        {
            canvas.DOFade(0, 0.2f).OnComplete(
                () =>
                {
                    // Text is cleared only when the fade-out finishes, so callbacks run from the
                    // same click can still read the input.
                    context.TextContent = string.Empty;
                    input.TextContent = string.Empty;
                    context.gameObject.SetActive(false);
                    input.gameObject.SetActive(false);
                    trueAct.transform.parent.gameObject.SetActive(false);
                    falseAct.transform.parent.gameObject.SetActive(false);
                    cancelAct.transform.parent.gameObject.SetActive(false);
                    gameObject.SetActive(false);
                }).Play();
        }
    }
}
