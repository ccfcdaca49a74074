/*
 * Controller for TagManagerView on the forward layer, wiring close to the shared page-close
 * handler and back to UIManager.BackUI.
 */
using System;
using UnityEngine;

public class TagManagerController : UIController
{
    public TagManagerController() : base(UIType.TagManagerView, UILayer.Forward, UIDepth.LastDepth)
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as TagManagerView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as TagManagerView).back.AddClickListener(Back);
        }
    }

    /// <summary>
    /// Only the close listener is removed before the base teardown; with no view nothing runs,
    /// callback included.
    /// </summary>
    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as TagManagerView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            base.DestroyView(callback);
        }
    }

    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI(new object[0]);
    }
}
