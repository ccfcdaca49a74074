/*
 * Controller for InfoHandleView on the forward layer: close is bound to the shared page-close
 * handler and back to UIManager.BackUI.
 */
using System;
using UnityEngine;

public class InfoHandleController : UIController
{
    public InfoHandleController() : base(UIType.InfoHandleView, UILayer.Forward, UIDepth.LastDepth)
    {
    }

    /// <summary>
    /// Arguments are read by position, each only if present: ["Title", 2] sets the title and the
    /// operating type and leaves oldGoodID unchanged.
    /// </summary>
    public override void PassValue(object[] args)
    {
        if (args.Length > 0)
        {
            (view as InfoHandleView).viewTitle.text = (string)args[0];
        }
        if (args.Length > 1)
        {
            (view as InfoHandleView).operatingType = (int)args[1];
        }
        if (args.Length > 2)
        {
            (view as InfoHandleView).oldGoodID = (int)args[2];
        }
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as InfoHandleView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as InfoHandleView).back.AddClickListener(Back);
        }
    }

    /// <summary>
    /// With no view, neither the listener removal nor the base teardown runs, so callback is not
    /// invoked.
    /// </summary>
    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as InfoHandleView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            base.DestroyView(callback);
        }
    }

    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI(new object[0]);
    }
}
