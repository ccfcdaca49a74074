/*
 * Holds the content page's widgets, fades it in and out over 0.3 seconds, and nudges its scrollbar
 * by 0.01 per MoveRoller call.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ServerContentView : ViewPresenter
{
    public TextView textContent;
    public TextView title;
    public ButtonView upBtn;
    public ButtonView downBtn;
    private Scrollbar scrollbar;
    public ImageView readView;

    public void MoveRoller(bool up)
    {
        if (up)
        {
            // Scrollbar.value is clamped by Unity to 0–1, so repeated presses stop at either end.
            scrollbar.value += 0.01f;
        }
        else
        {
            scrollbar.value -= 0.01f;
        }
    }

    protected override void WhenAwake()
    {
        ViewGroup.alpha = 0;
    }

    public override void Show(Action callback = null)
    {
        ShowTween = ViewGroup.DOFade(1, 0.3f);
        base.Show(callback);
    }
    public override void Hide(Action callback = null)
    {
        HideTween = ViewGroup.DOFade(0, 0.3f);
        base.Hide(callback);
    }

    protected override void WhenStart()
    {
        // The scrollbar is found in WhenStart, so MoveRoller works only after Start has run.
        scrollbar = m_transform.Find("Mask/Scrollbar").GetComponent<Scrollbar>();
        base.WhenStart();
    }
}
