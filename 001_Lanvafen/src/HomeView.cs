/*
 * Fades the home screen's CanvasGroup: it starts fully transparent, Show tweens alpha to 1 and
 * Hide tweens it to 0, each over 0.5 seconds. The tween is handed to the base class before its
 * Show or Hide runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using System;
public class HomeView : ViewPresenter
{
	public ButtonView login;
	public ButtonView register;
	public ButtonView appreciate;
	public ButtonView direction;
	public ButtonView goAhead;
	protected override void WhenAwake()
	{
		ViewGroup.alpha = 0;
	}
    public override void Show(Action callback = null)
    {
		ShowTween = ShortcutExtensions46.DOFade(ViewGroup, 1, 0.5f);
        base.Show(callback);
    }
	public override void Hide(Action callback = null)
	{
		state = UIState.Show;
		HideTween = ShortcutExtensions46.DOFade(ViewGroup, 0, 0.5f);
		base.Hide(callback);
	}
}
