/*
 * Login view that slides in from off-screen: it starts at x = -760, moves to x = 180 (or 0 when
 * offsetShow is false) over 0.5 s on Show, and slides back to -760 on Hide.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class NormalLoginView : LoginView
{
    public bool offsetShow = true;

    public NormalLoginView()
    {
    }

    protected override void WhenAwake()
    {
        base.WhenAwake();
        base.m_transform.anchoredPosition = new Vector2(-760f, 0f);
    }

    public override void Show(Action callback = null)
    {
        this.ShowTween = base.m_transform.DOAnchorPos(new Vector2((float)(this.offsetShow ? 180 : 0), 0f), 0.5f, false);
        base.Show(callback);
    }

    public override void Hide(Action callback = null)
    {
        this.HideTween = base.m_transform.DOAnchorPos(new Vector2(-760f, 0f), 0.5f, false);
        base.Hide(callback);
    }
}
