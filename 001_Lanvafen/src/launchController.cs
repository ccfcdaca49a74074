using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Preview of the launch screen (启动界面): the splash logo in the middle while the decorations
/// under ParItem fly out to their fixed places; it closes by itself after the animation or on
/// back/close.
/// </summary>
public class launchController : UIController
{
    /// <summary>
    /// Seconds the launch screen stays after its animation started.
    /// </summary>
    private const float showTime = 3f;

    public launchController() : base(UIType.LaunchView, UILayer.Top, UIDepth.LastDepth) { }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as launchView).back.AddClickListener(Close);
            (view as launchView).close.AddClickListener(Close);
            base.SetView();
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as launchView).back.RemoveClickListener(Close);
            (view as launchView).close.RemoveClickListener(Close);
        }
        base.DestroyView(callback);
    }

    /// <summary>
    /// args[0], when given, is the splash logo texture to preview.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        launchView launch = view as launchView;
        if (args != null && args.Length > 0 && args[0] is Texture)
        {
            launch.Housebox.texture = (Texture)args[0];
        }
        // Each decoration starts in the centre and moves to the place of the same index.
        for (int i = 0; i < launch.ParItem.childCount && i < launch.objPostions.Count; i++)
        {
            RectTransform item = launch.ParItem.GetChild(i) as RectTransform;
            item.anchoredPosition = Vector2.zero;
            item.DOAnchorPos(launch.objPostions[i], 0.8f).SetEase(Ease.OutBack).Play();
        }
        launch.StartCoroutine(DelayToInvoke.DelayToInvokeDo(() =>
        {
            if (view != null)
            {
                Close(null);
            }
        }, showTime));
    }

    private void Close(GameObject go)
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.LaunchView);
    }
}
