/*
 * Makes the modify view fade in: the view group is fully transparent after awake, and Show sets up
 * a half-second fade to opaque before the base show runs.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;
using System;

/// <summary>
/// 定制修改器面板
/// </summary>
public class HomeModifyView : ModifyView
{
    public HomeModifyView()
    {

    }

    protected override void WhenAwake()
    {
        base.WhenAwake();

        // Starting at alpha 0 is what makes the fade set up in Show visible.
        this.ViewGroup.alpha = 0;
    }

    protected override void WhenStart()
    {
        base.WhenStart();
    }

    public override void Show(Action callback = null)
    {
        // The fade tween is stored in ShowTween before base.Show is called.
        ShowTween = ViewGroup.DOFade(1, 0.5f);

        base.Show(callback);
    }

    public override void Hide(Action callback = null)
    {
        base.Hide(callback);
    }
}
