/*
 * Opens the settings page and wires its close button to the global page-close handler before the
 * base view setup.
 */
using UnityEngine;

/// <summary>
/// 设置
/// </summary>
public class SettingController : UIController
{
    public SettingController() : base(UIType.SettingView, UILayer.Forward, UIDepth.LastDepth)
    {

    }

    protected override void SetView()
    {
        if (this.view != null)
        {
            (view as SettingView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            base.SetView();
        }
    }
}
