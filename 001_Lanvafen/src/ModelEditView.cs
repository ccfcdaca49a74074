/*
 * Drives the model-editing panel: on wake it finds its close and adjust-size buttons by child
 * path, and it controls a set of related editing views. Hiding the panel first hides five of those
 * views through UIManager, then runs the base hide. Destroying it destroys six views and resets
 * the shared edit flags and camera roaming mode.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ModelEditView : ViewPresenter
{
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public Button closeBtn;

    /// <summary>
    /// 调整模型方向
    /// </summary>
    public Button adjustSizeBtn;

    protected override void WhenAwake()
    {

        // Both lookups depend on the exact child paths under this transform; renaming either node
        // makes Find return null and GetComponent throw.
        closeBtn = transform.Find("FunctionTag/CloseBtn").GetComponent<Button>();
        adjustSizeBtn = transform.Find("FunctionTag/AdjustSizeBtn").GetComponent<Button>();
      


    }
    public override void Show(Action callback = null)
    {
        base.Show(callback);
    }

    public override void Hide(Action callback = null)
    {
        // The related views are hidden before base.Hide so they close together with this panel;
        // AdjustOrientationView is not in this list, only in OnDestroy.
        UIManager.Instance.HideUI(UIType.MatEditView);
        UIManager.Instance.HideUI(UIType.MatSettingView);
        UIManager.Instance.HideUI(UIType.ModelStyleEditView);
        UIManager.Instance.HideUI(UIType.DynamicElementView);
        UIManager.Instance.HideUI(UIType.MaterialModuleView);
        base.Hide(callback);

    }

    private void OnDestroy()
    {
        UIManager.Instance.DestroyUI(UIType.MatEditView);
        UIManager.Instance.DestroyUI(UIType.MatSettingView);
        UIManager.Instance.DestroyUI(UIType.ModelStyleEditView);
        UIManager.Instance.DestroyUI(UIType.DynamicElementView);
        UIManager.Instance.DestroyUI(UIType.MaterialModuleView);
        UIManager.Instance.DestroyUI(UIType.AdjustOrientationView);

        // After the views are torn down, the shared model state is set back to a non-editing state
        // and camera roaming for model editing is switched off.
        ModelEditModel.Instance.isOpenView = true;
        ModelEditModel.Instance.isEditModel = false;
        CameraControl.Instance.EnableModelEditRoamingView = false;
      
    }


}
