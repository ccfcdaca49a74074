/*
 * Shows one prompt box in either of two layouts: text, icon and up to three action buttons, or a
 * compact icon with text. DisPlayHaveBtn and DisPlayNotBtn fill and size their layout, then call
 * DisPlay, which places the box, shows the buttons that have labels and fades the box in. Both
 * return early while the box is active, so they never stack prompts. OnEnable wires every button
 * to Close, which fades out and hides everything. Deactivating the box fires OnDisable, which
 * strips all listeners, so caller callbacks last for one showing.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PromptBoxView : ViewPresenter
{
    /// <summary>
    /// Set in Awake; the display methods reach their fields through it.
    /// </summary>
    public static PromptBoxView Instance;
    // 2个选择按钮，1个不行
    public Button Close2;
    public TextView context2;
    public RawImage Icon2;

    public Button Close1;
    public RawImage Icon1;
    public TextView context1;

    public ButtonView trueAct, cancelAct, nextAct;
    /// <summary>
    /// Added in Awake and faded between 0 and 1 by DisPlay and Close.
    /// </summary>
    CanvasGroup canvas;
    //提示图标
    [HideInInspector] public List<Texture> sortPrompt;
    public RectTransform mask;

    public HorizontalLayoutGroup group;

    /// <summary>
    /// Starts with alpha 0 and both layouts hidden, so the first DisPlay fades in from transparent.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        group = transform.Find("promptBtn/Bg/Action").GetComponent<HorizontalLayoutGroup>();
        canvas = gameObject.AddComponent<CanvasGroup>();
        canvas.alpha = 0f;
        context1.transform.parent.parent.gameObject.SetActive(false);
        context2.transform.parent.parent.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // Added again on each enable, since OnDisable removes every listener, Close included.
        trueAct.button.onClick.AddListener(Close);
        nextAct.button.onClick.AddListener(Close);
        cancelAct.button.onClick.AddListener(Close);

        Close1.onClick.AddListener(Close);
        Close2.onClick.AddListener(Close);
    }


    private void OnDestroy()
    {
        trueAct.button.onClick.RemoveAllListeners();
        nextAct.button.onClick.RemoveAllListeners();
        cancelAct.button.onClick.RemoveAllListeners();

        Close1.onClick.RemoveAllListeners();
        Close2.onClick.RemoveAllListeners();
    }

    private void OnDisable()
    {
        trueAct.button.onClick.RemoveAllListeners();
        nextAct.button.onClick.RemoveAllListeners();
        cancelAct.button.onClick.RemoveAllListeners();

        Close1.onClick.RemoveAllListeners();
        Close2.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 显示提示框
    /// </summary>
    /// <param name="vector">提示框在相机窗口位置</param>
    public void DisPlay(Vector2 vector, string trueStr, string nextStr, string cancelStr, UnityAction trueCallback, UnityAction nextCallback, UnityAction cancelCallback)
    {
        Instance.mask.sizeDelta = UIManager.Instance.uiRoot.sizeDelta;
        transform.GetComponent<RectTransform>().localPosition = vector;

        // Counts the labelled buttons; only the cancel branch reads it, to choose the padding.
        int count = 0;

        // A null or empty label leaves its button hidden and its callback unregistered.
        if (!string.IsNullOrEmpty(trueStr))
        {
            count++;
            Instance.trueAct.TextContent = trueStr;
            Instance.trueAct.transform.parent.gameObject.SetActive(true);
            if (trueCallback != null)
            {
                Instance.trueAct.button.onClick.AddListener(trueCallback);
            }
        }


        if (!string.IsNullOrEmpty(nextStr))
        {
            count++;
            Instance.nextAct.TextContent = nextStr;
            Instance.nextAct.transform.parent.gameObject.SetActive(true);
            if (nextCallback != null)
            {
                Instance.nextAct.button.onClick.AddListener(nextCallback);
            }
        }

        if (!string.IsNullOrEmpty(cancelStr))
        {
            count++;
            // Three buttons get padding 0. One or two buttons that include cancel get 25 on each
            // side. No cancel button gives 52, whatever the count.
            if (count == 3)
            {
                Instance.group.padding = new RectOffset(0, 0, 0, 0);
            }
            else
            {
                Instance.group.padding = new RectOffset(25, 25, 0, 0);
            }
            Instance.cancelAct.TextContent = cancelStr;
            Instance.cancelAct.transform.parent.gameObject.SetActive(true);
            if (cancelCallback != null)
            {
                Instance.cancelAct.button.onClick.AddListener(cancelCallback);
            }
        }
        else
        {
            Instance.group.padding = new RectOffset(52, 52, 0, 0);
        }

        Instance.gameObject.SetActive(true);
        // Fades from the current alpha to 1 in 0.2 seconds; Close acts only once alpha is exactly
        // 1.
        Instance.canvas.DOFade(1f, 0.2f).Play();
    }

    public void DisPlayHaveBtn(PromptType flag, Vector2 vector, string contextStr, string trueStr, string nextStr, string cancelStr, UnityAction trueCallback, UnityAction nextCallback, UnityAction cancelCallback)
    {
        // While a prompt is showing, a new request is dropped, not queued.
        if (Instance.gameObject.activeSelf)
        {
            return;
        }

        context1.transform.parent.parent.gameObject.SetActive(true);

        switch (flag)
        {
            case PromptType.prompt:
                Icon1.texture = sortPrompt[0];
                Icon1.color = new Color(255f / 255, 140f / 255, 20f / 255);  // 地图边线色 FF8C14
                break;
            case PromptType.warn:
                Icon1.texture = sortPrompt[1];
                Icon1.color = Color.yellow;
                break;
            case PromptType.error:
                Icon1.texture = sortPrompt[2];
                Icon1.color = Color.red;
                break;
            default:
                break;
        }

        Instance.context1.TextContent = contextStr;
        // Size follows the byte count in the default encoding, and up to 84 bytes keeps the
        // current size. E.g. 100 bytes gives h = 58/42 + 1 = 2, so the text is 360x140 and the box
        // 610x254.
        int length = System.Text.Encoding.Default.GetBytes(contextStr).Length;
        if (length > 84)
        {
            int h = (length - 42) / 42 + 1;
            context1.GetComponent<RectTransform>().sizeDelta = new Vector2(360, 70 + 35 * h);
            context1.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(610, 190 + 32 * h);
        }
        Instance.context1.gameObject.SetActive(true);
        DisPlay(vector, trueStr, nextStr, cancelStr, trueCallback, nextCallback, cancelCallback);
    }

    public void DisPlayNotBtn(PromptType flag, Vector2 vector, string contextStr)
    {
        if (Instance.gameObject.activeSelf)
        {
            return;
        }

        context2.transform.parent.parent.gameObject.SetActive(true);

        switch (flag)
        {
            case PromptType.prompt:
                Icon2.texture = sortPrompt[0];
                Icon2.transform.parent.GetComponent<Image>().color = new Color(255f / 255, 140f / 255, 20f / 255);  // 地图边线色 FF8C14
                break;
            case PromptType.warn:
                Icon2.texture = sortPrompt[1];
                Icon2.transform.parent.GetComponent<Image>().color = Color.yellow;
                break;
            case PromptType.error:
                Icon2.texture = sortPrompt[2];
                Icon2.transform.parent.GetComponent<Image>().color = Color.red;
                break;
            default:
                break;
        }

        Instance.context2.TextContent = contextStr;
        // Width is 130 plus 12 per unit of GetStringLength, so a length of 10 gives 250; the
        // height stays 90. A zero length leaves the width unchanged.
        int contextLength = StringUtility.GetStringLength(contextStr);
        if (contextLength > 0)
        {
            int length = contextLength;
            context2.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(130 + 24 / 2 * length, 90);
        }
        Instance.context2.gameObject.SetActive(true);
        // All labels are empty, so DisPlay enables no button and sets padding 52.
        DisPlay(vector, string.Empty, string.Empty, string.Empty, null, null, null);
    }

    public void Close()
    {
        // FadeOut 动画
        if (canvas.alpha == 1f)
        {
            canvas.DOFade(0f, 0.2f).OnComplete(() =>
            {
                // Resets both layouts and all buttons only after the fade ends. Deactivating the
                // object then triggers OnDisable, which clears the listeners.
                context1.TextContent = string.Empty;
                context2.TextContent = string.Empty;

                context1.gameObject.SetActive(false);
                context2.gameObject.SetActive(false);
                context1.transform.parent.parent.gameObject.SetActive(false);
                context2.transform.parent.parent.gameObject.SetActive(false);

                // 有两个btn的
                trueAct.transform.parent.gameObject.SetActive(false);
                nextAct.transform.parent.gameObject.SetActive(false);
                cancelAct.transform.parent.gameObject.SetActive(false);

                gameObject.SetActive(false);
            }).Play();
        }
    }
}
