using DG.Tweening;
using System;
using UnityEngine;

/// <summary>
/// Registration panel shown beside the pages; slides in from the left like NormalLoginView.
/// offsetShow false (set when it opens at Forward depth) slides it to x 0 instead of x 180.
/// </summary>
public class NormalRegisterView : RegisterView
{
    public bool offsetShow = true;

    protected override void WhenAwake()
    {
        base.WhenAwake();
        m_transform.anchoredPosition = new Vector2(-760f, 0f);
    }

    public override void Show(Action callback = null)
    {
        ShowTween = m_transform.DOAnchorPos(new Vector2(offsetShow ? 180f : 0f, 0f), 0.5f, false);
        base.Show(callback);
    }

    public override void Hide(Action callback = null)
    {
        HideTween = m_transform.DOAnchorPos(new Vector2(-760f, 0f), 0.5f, false);
        base.Hide(callback);
    }
}
