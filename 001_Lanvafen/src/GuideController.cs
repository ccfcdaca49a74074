using System;

/// <summary>
/// Beginner's guide of plan design (方案设计新手引导界面). While it runs, guide is true: the home
/// pages don't open it a second time and LineDraw lets clicks on the guide's UI through.
/// </summary>
public class GuideController : UIController
{
    /// <summary>
    /// True from the moment the guide is shown until it is hidden or closed.
    /// </summary>
    public static bool guide;

    public GuideController() : base(UIType.GuideView, UILayer.Top, UIDepth.LastDepth) { }

    /// <summary>
    /// args[0] is the step to start at (the callers start at 0).
    /// </summary>
    public override void PassValue(params object[] args)
    {
        guide = true;
        if (args != null && args.Length > 0 && args[0] is int)
        {
            (view as GuideView).step = (int)args[0];
        }
    }

    public override void HideView(Action callback = null)
    {
        guide = false;
        base.HideView(callback);
    }

    public override void DestroyView(Action callback = null)
    {
        guide = false;
        base.DestroyView(callback);
    }
}
