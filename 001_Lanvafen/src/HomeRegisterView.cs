using DG.Tweening;
using System;

/// <summary>
/// Registration panel of the home screen; fades in like HomeLoginView.
/// </summary>
public class HomeRegisterView : RegisterView
{
    protected override void WhenAwake()
    {
        base.WhenAwake();
        ViewGroup.alpha = 0f;
    }

    public override void Show(Action callback = null)
    {
        ShowTween = ViewGroup.DOFade(1f, 0.5f);
        base.Show(callback);
    }
}
