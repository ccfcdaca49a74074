/*
 * Fades a detail popup in and out over 0.4 s. A mouse press while it is the current UI is passed
 * to UIUtility.IsHitUI with a callback that destroys this view.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class PictureGallerysItemView : ViewPresenter
{
    public RawImageView picture;
    public ButtonView share;
    public ButtonView download;
    public ButtonView close;
    public TextView descript;
    protected override void WhenAwake()
    {
        // Starts fully transparent so the Show fade goes from 0 to 1.
        ViewGroup.alpha = 0;
    }
    public override void Show(System.Action callback = null)
    {
        ShowTween = ViewGroup.DOFade(1, 0.4f);
        base.Show(callback);
    }

    public void Update()
    {
        // Checks clicks only while this view is the UI manager's current UI.
        if (Input.GetMouseButtonDown(0)  && Singleton<UIManager>.Instance.currentUI == UIType.PictureGallerysItemView)
        {
            UIUtility.IsHitUI(MyTransform, null, () => 
            {
                Singleton<UIManager>.Instance.DestroyUI(UIType.PictureGallerysItemView);
            });
        }
    }
    public override void Hide(System.Action callback = null)
    {
        HideTween = ViewGroup.DOFade(0, 0.4f);
        base.Hide(callback); 
    }
}
