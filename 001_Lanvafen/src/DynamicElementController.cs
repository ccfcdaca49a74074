/*
 * Controller for the dynamic element view on the middle UI layer, passing camera type changes and
 * save requests through to that view.
 */
using UnityEngine;
using DG.Tweening;

public class DynamicElementController : UIController
{
    public DynamicElementController()
        : base(UIType.DynamicElementView,
        UILayer.Middle,
        UIDepth.Forward)
    { }

    protected override void SetView()
    {

    }
    /// <summary>
    /// 改变摄像机的类型
    /// </summary>
    public void ChangeCameraType()
    {
        (view as DynamicElementView).ChangeCameraType(Singleton<ModelEditModel>.Instance.cameraType);
    }


    public void SaveElementObjInfo()
    {
        // Saving does nothing when no view exists.
        if (view == null)
            return;

        (view as DynamicElementView).SaveElementInfo();
    }
}
