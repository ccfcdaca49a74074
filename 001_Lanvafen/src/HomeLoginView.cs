/*
 * Login view that fades its canvas group from transparent to opaque over 0.5 s when shown, while
 * hiding is left to the base view.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class HomeLoginView : LoginView
{
    public HomeLoginView()
    {
    }

    protected override void WhenAwake()
    {
        base.WhenAwake();
        // Starts fully transparent so the fade set up in Show begins from zero.
        this.ViewGroup.alpha = 0f;
    }

    protected override void WhenStart()
    {
        base.WhenStart();
    }

    public override void Show(Action callback = null)
    {
        this.ShowTween = this.ViewGroup.DOFade(1f, 0.5f);
        base.Show(callback);
    }

    public override void Hide(Action callback = null)
    {
        base.Hide(callback);
    }
}
