/*
 * Shows the on-screen feedback for HTTP activity driven by the static HTTPEvents events. It
 * manages three things: a waiting panel with a spinning icon over a dimmed background, a stack of
 * short-lived coloured tip bars, and a bundle progress bar. Start-waiting opens the panel and
 * records when it opened. End-waiting keeps the spinner up for at least half a second, then either
 * closes the panel or shows a result message and hides it after a delay that a mouse click can cut
 * short. Tip bars are copies of a template, stacked downward, and they slide back up as older ones
 * expire.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class InfoTipsView : MonoBehaviour
{
    /// <summary>
    /// These sprites are swapped onto the waiting icon: waitingIcon while a request runs, and
    /// falseIcon or trueIcon for the result message.
    /// </summary>
    public Sprite falseIcon;
    public Sprite trueIcon;
    public Sprite waitingIcon;

    private Image background;
    private RectTransform waitingLabel;
    private RectTransform icon;
    private Image progressBar;

    private Text infoText;
    private Tween iconTween;
    /// <summary>
    /// True only while Hide is sleeping through a positive delay; Update reads it to let a click
    /// close the result message early.
    /// </summary>
    private bool waitingHide;
    /// <summary>
    /// Realtime stamp of when the panel last opened, used to enforce the minimum spinner time.
    /// </summary>
    private float waitingTime;

    private GameObject tipsPrefab;
    /// <summary>
    /// Live tip bars in creation order: a bar's index decides its vertical slot, and the last entry
    /// is the newest, which is checked for duplicates.
    /// </summary>
    private List<RectTransform> tipsLabels;

    private void Awake()
    {
        // These are static events, so OnDestroy must remove the handlers or the events would keep
        // calling into a destroyed view.
        HTTPEvents.OnStartWaitingEvent += OnStartWaitingEvent;
        HTTPEvents.OnEndWaitingEvent += OnEndWaitingEvent;
        HTTPEvents.OnInfoTipsEvent += OnInfoTipsEvent;
        HTTPEvents.OnErrorEvent += OnErrorEvent;
        HTTPEvents.OnWarningTipsEvent += OnWarningEvent;

        background = transform.Find("Background").GetComponent<Image>();
        waitingLabel = transform.Find("Waiting") as RectTransform;
        icon = transform.Find("Waiting/Icon") as RectTransform;

        infoText = transform.Find("Waiting/Text").GetComponent<Text>();

        tipsLabels = new List<RectTransform>();
        // TipBar stays in the scene as a template; each tip is an instantiated copy of it.
        tipsPrefab = transform.Find("TipBar").gameObject;
        progressBar = transform.Find("ProgressBar").GetComponent<Image>();
    }

    private void OnDestroy()
    {
        HTTPEvents.OnStartWaitingEvent -= OnStartWaitingEvent;
        HTTPEvents.OnEndWaitingEvent -= OnEndWaitingEvent;
        HTTPEvents.OnInfoTipsEvent -= OnInfoTipsEvent;
        HTTPEvents.OnErrorEvent -= OnErrorEvent;
        HTTPEvents.OnWarningTipsEvent -= OnWarningEvent;
    }

    private void OnInfoTipsEvent(string tips)
    {
        TipsAnima(TipType.Info, LanguageHelper.GetInfoString(tips));
    }

    private void OnWarningEvent(string tips)
    {
        TipsAnima(TipType.Warning, LanguageHelper.GetInfoString(tips));
    }

    public enum TipType
    {
        Info,
        Warning,
        Error
    }
    /// <summary>
    /// The error code is not used; errors show as red tips carrying the localized message.
    /// </summary>
    private void OnErrorEvent(int code, string error)
    {
        TipsAnima(TipType.Error, LanguageHelper.GetInfoString(error));
    }


    private void TipsAnima(TipType tipType, string tips)
    {
        // Drops a tip whose text equals the newest bar's text, so repeated identical messages do
        // not stack; only the newest bar is compared, and against its already localized text.
        if (tipsLabels.Count > 0 && tipsLabels[tipsLabels.Count - 1].GetComponentInChildren<Text>().text == tips)
        {
            return;
        }
        var tipsLabel = GameObject.Instantiate(tipsPrefab).GetComponent<RectTransform>();
        tipsLabels.Add(tipsLabel);
        // The copy is activated explicitly because the template may be inactive; passing false to
        // SetParent keeps its layout values relative to this view.
        tipsLabel.gameObject.SetActive(true);
        tipsLabel.SetParent(transform, false);
        // Width grows with character count: 10 characters give 90 + 30 × 10 = 390 by 60.
        tipsLabel.sizeDelta = GetTipsWidth(tips.Length);
        // The count already includes the new bar, so the first bar sits at y = -270, the second at
        // -340, and so on downward.
        tipsLabel.anchoredPosition = new Vector2(0, -200 - 70 * tipsLabels.Count);
        tipsLabel.GetComponentInChildren<Text>().text = tips;
        switch (tipType)
        {

            case TipType.Info:
                tipsLabel.GetComponentInChildren<Text>().color = Color.white;
                break;
            case TipType.Warning:
                tipsLabel.GetComponentInChildren<Text>().color = new Color32(255, 60, 10, 255);
                break;
            case TipType.Error:
                tipsLabel.GetComponentInChildren<Text>().color = new Color32(200, 0, 0, 255);
                break;
            default:
                break;
        }
        // Lifecycle: fade in over 0.25 s, hold 3 s, fade out over 0.5 s, then leave the list and
        // be destroyed, while the remaining bars slide to -200 - 70 × (i + 1) for their new index
        // i.
        tipsLabel.GetComponent<CanvasGroup>().DOFade(1.0f, 0.25f).OnComplete(delegate ()
        {
            tipsLabel.GetComponent<CanvasGroup>().DOFade(0.0f, 0.5f).SetDelay(3.0f).OnComplete(delegate ()
            {
                tipsLabels.Remove(tipsLabel);
                Destroy(tipsLabel.gameObject);
                for (int i = 0; i < tipsLabels.Count; i++)
                {
                    tipsLabels[i].DOAnchorPos(new Vector2(0, -200 - 70 * (i + 1)), 0.5f).Play();
                }
            }).Play();
        }).Play();


    }


    private void OnStartWaitingEvent()
    {
        //防止成功tips消失后多次阻塞
        if (waitingLabel.gameObject.activeInHierarchy)
        {
            return;
        }

        // Only reached when the panel is hidden, so the stamp and the spinner belong to the first
        // start of a visible session.
        waitingTime = Time.realtimeSinceStartup;

        infoText.text = "请稍后……";
        icon.GetComponent<Image>().sprite = waitingIcon;

        // The panel starts sized for five characters: 112 + 36 × (5 + 3) = 400 wide.
        waitingLabel.sizeDelta = GetWaitingWidth(5);
        background.gameObject.SetActive(true);
        background.DOFade(0.5f, 0.25f).Play();
        waitingLabel.gameObject.SetActive(true);
        waitingLabel.GetComponent<CanvasGroup>().DOFade(1.0f, 0.5f).Play();

        // An endless 360° turn every 1.8 s; the handle is kept so the end-waiting path can kill
        // it.
        iconTween = DOTween.To(() => icon.localEulerAngles.z, myValue => icon.localEulerAngles = new Vector3(0f, 0f, myValue), icon.localEulerAngles.z + 360f, 1.8f).Play().SetLoops(-1);
    }

    private void OnEndWaitingEvent(bool error, string tips)
    {
        // Runs as a coroutine so the minimum display time can be waited out without blocking.
        StartCoroutine(OnEndWaitingAnima(error, tips));
    }

    private IEnumerator OnEndWaitingAnima(bool error, string tips)
    {
        // Keeps the spinner up for at least 0.5 s: an end arriving 0.2 s after the start waits
        // another 0.3 s.
        if (Time.realtimeSinceStartup - waitingTime < 0.5f)
        {
            yield return new WaitForSeconds(0.5f - (Time.realtimeSinceStartup - waitingTime));
        }

        // Stops the endless spin, then snaps the icon to 270° and turns it to 360° over 0.5 s as a
        // closing quarter turn.
        iconTween.Kill(false);
        icon.localEulerAngles = new Vector3(0f, 0f, 270f);
        DOTween.To(() => icon.localEulerAngles.z, myValue => icon.localEulerAngles = new Vector3(0f, 0f, myValue), 360f, 0.5f).Play();

        // With no message the panel closes at once; otherwise the message replaces the waiting
        // text and the panel widens to fit it.
        if (!string.IsNullOrEmpty(tips))
        {
            tips = LanguageHelper.GetInfoString(tips);
            infoText.text = tips;
            if (error)
            {
                icon.GetComponent<Image>().sprite = falseIcon;
            }
            else
            {
                icon.GetComponent<Image>().sprite = trueIcon;
            }

            DOTween.To(() => waitingLabel.sizeDelta, myValue => waitingLabel.sizeDelta = myValue, GetWaitingWidth(tips.Length), 0.4f).Play();
            // Started by name so that Update can stop it with StopCoroutine; error messages stay
            // for 8 s and success messages for 1 s.
            StartCoroutine("Hide", error ? 8 : 1);
        }
        else
        {
            StartCoroutine("Hide", 0);
        }


    }

    private Vector2 GetWaitingWidth(int wordNum)
    {
        return new Vector2(112 + 36 * (wordNum + 3), 145);
    }

    private Vector2 GetTipsWidth(int wordNum)
    {
        return new Vector2(90 + 30 * wordNum, 60);

    }

    /// <summary>
    /// Fades the background and the panel out over 0.5 s and deactivates them when done; a positive
    /// duration first waits that long with waitingHide raised, so a click can skip the wait.
    /// </summary>
    private IEnumerator Hide(float duration)
    {
        if (duration > 0)
        {
            waitingHide = true;
            yield return new WaitForSeconds(duration);
            waitingHide = false;
        }
        background.DOFade(0f, 0.5f).OnComplete(delegate
        {
            background.gameObject.SetActive(false);
        }).Play();

        waitingLabel.GetComponent<CanvasGroup>().DOFade(0f, 0.5f).OnComplete(delegate
        {
            waitingLabel.gameObject.SetActive(false);
        }).Play();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A click while a result message waits to close stops the delayed Hide and closes the
            // panel right away.
            if (waitingHide && waitingHide)
            {
                StopCoroutine("Hide");
                waitingHide = false;
                StartCoroutine("Hide", 0);
            }
        }
        // The bar shows zero while BundleProgressView.Count is above zero, and also when the
        // progress value is exactly 1 or 3; any other value is used as the fill.
        float progress = AssetBundleManager.Progress();
        if (BundleProgressView.Count > 0)
        {
            progressBar.fillAmount = 0;
        }
        else
        {
            if (progress != 3)
            {
                progressBar.fillAmount = progress == 1 ? 0 : progress;
            }
            else {
                progressBar.fillAmount = 0;
            }
        }
    }
}
