/*
 * Opens the model edit screen. PassValue sets the edit flags in ModelEditModel and, based on the
 * option number in args[0], shows either the style and material panels or the orientation view.
 * SetView wires the close and resize buttons, records the model sizes, notifies EditModelManager,
 * frames the camera and switches off the model's own lights. Closing asks for confirmation first.
 * The confirm action returns to the personal or goods view, then destroys this UI and the
 * environment object.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;

public class ModelEditController : UIController
{
    public ModelEditController() : base(UIType.ModelEditView, UILayer.Middle, UIDepth.Forward)
    {
    }

    public override void PassValue(object[] args)
    {
        Singleton<ModelEditModel>.Instance.isEditModel = true;
        Singleton<ModelEditModel>.Instance.isUpdateInfo = false;

        // args[0] is parsed from its string form, so a boxed int or a numeric string both work.
        // Non-numeric text throws FormatException, and an unmatched number only sets the flags.
        switch (int.Parse(args[0].ToString()))
        {
            case (int)Enums.OptionType.ModelStyleEdit:
                Singleton<UploadModelManager>.Instance.ShowMergeMeshRenderObj(true);
                UIManager.Instance.ShowUI(UIType.ModelStyleEditView);
                UIManager.Instance.ShowUI(UIType.MatSettingView);
                break;
            // Turns merged-mesh rendering off and opens the orientation view with an extra -1
            // argument.
            case (int)Enums.OptionType.AdjustOrientation:
                Singleton<UploadModelManager>.Instance.ShowMergeMeshRenderObj(false);
                UIManager.Instance.ShowUI(UIType.AdjustOrientationView, null, -1);
                break;
            // Opens the same two panels as style editing but leaves merged-mesh rendering
            // unchanged.
            case (int)Enums.OptionType.ModelInfoEdit:
                UIManager.Instance.ShowUI(UIType.ModelStyleEditView);
                UIManager.Instance.ShowUI(UIType.MatSettingView);
                break;
        }
    }
    protected override void SetView()
    {
        (view as ModelEditView).closeBtn.onClick.AddListener(CloseBtnClick);
        (view as ModelEditView).adjustSizeBtn.onClick.AddListener(AdjustSizeBtnClick);
        ModelEditHelper.SetModelOriginalSize();
        ModelEditHelper.SetModelPropSize();
        EditModelManager.instance.OnTypeViewOpen();
        SetCamera();
        InitLightIntensity();
    }

    private void InitLightIntensity()
    {
        // Disables every Light component under the uploaded model.
        Light[] lights = Singleton<UploadModelManager>.Instance.model.GetComponentsInChildren<Light>();
        foreach (var item in lights)
        {
            item.enabled = false;
        }
    }

    /// <summary>
    /// Switches to orientation editing. It hides this view, enables a TransformGizmo on the main
    /// camera if one is present, and moves camera control from the roaming view to the editor view.
    /// </summary>
    private void AdjustSizeBtnClick()
    {
        Singleton<UploadModelManager>.Instance.ShowMergeMeshRenderObj(false);
        UIManager.Instance.ShowUI(UIType.AdjustOrientationView);
        UIManager.Instance.HideUI(UIType.ModelEditView);
        TransformGizmo gizmo = Camera.main.gameObject.GetComponent<TransformGizmo>();
        if (gizmo != null)
        {
            gizmo.enabled = true;
        }
        CameraControl.Instance.EnableModelEditorView = true;
        CameraControl.Instance.EnableModelEditRoamingView = false;
    }

    private void CloseBtnClick()
    {
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Model_Not_Saved,
            MessageInfoStr.Cancel, MessageInfoStr.Sign_Out, string.Empty, null, () =>
            {
                // isOpenView decides where to return. False closes the model toggle in the
                // personal view; true reopens MyGoodView with isUpdateInfo, which PassValue reset
                // to false.
                if (!Singleton<ModelEditModel>.Instance.isOpenView)
                    (UIManager.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).CloseModelToggle();
                else
                    UIManager.Instance.ShowUI(UIType.MyGoodView, null, Singleton<ModelEditModel>.Instance.isUpdateInfo);
                UIManager.Instance.DestroyUI(UIType.ModelEditView);
                CameraControl.Instance.EnableModelEditorView = false;
                // Also destroys the environment that ShowInfoMatsList takes its reflection probe
                // from.
                GameObject.Destroy(MaterialControl.Environment);
            } , null);
    }

    /// <summary>
    /// Lifts the model so its bounds sit above the origin with a small gap: 0.5 for Map, 0.35
    /// otherwise. It then sets the bird-view angles without damping and fits the camera to that
    /// position and bounds size. Example: a Map model 2 tall is placed at y 1.5.
    /// </summary>
    private void SetCamera()
    {
        UnityEngine.Transform transform = Singleton<UploadModelManager>.Instance.model.transform;
        Bounds bounds = CombineMeshes.GetBounds(transform.gameObject);
        BirdViewBehaviour birdViewBehaviour = CameraControl.Instance.GetCameraBehaviour(CameraView.ModelEditorView) as BirdViewBehaviour;
        if (Singleton<UploadModelManager>.Instance.renderType.Equals(RenderType.Map))
        {
            transform.position = new Vector3(0, bounds.size.y / 2 + 0.5f, 0);
            birdViewBehaviour.EulerAnglesNonDamping(new Vector2(50, 50));
        }
        else
        {
            transform.position = new Vector3(0, bounds.size.y / 2 + 0.35f, 0);
            birdViewBehaviour.EulerAnglesNonDamping(new Vector2(220, 26));
        }
        birdViewBehaviour.CorrectPosition(transform.transform.position, bounds.size);
    }

    //模型大小自动调整
    private void SetModelSize()
    {
        Bounds bounds = CombineMeshes.GetBounds(Singleton<UploadModelManager>.Instance.model.gameObject);
        // Picks a scale from the largest extent. Above 100 on any axis scales by 1/1000, above 10
        // by 1/100, otherwise 1. Example: a model 250 tall gets 0.001 and ends up 0.25 tall.
        if (bounds.size.x > 100 || bounds.size.y > 100 || bounds.size.z > 100) //cm
            Singleton<UploadModelManager>.Instance.IntSize = 1f / 1000;
        else if (bounds.size.x > 10 || bounds.size.y > 10 || bounds.size.z > 10) //dm
            Singleton<UploadModelManager>.Instance.IntSize = 1f / 100;
        else
            Singleton<UploadModelManager>.Instance.IntSize = 1;
        SetSize(Singleton<UploadModelManager>.Instance.IntSize);
    }

    private void SetSize(float v)
    {
        // Scales first, then re-measures the bounds, so the lift of half the height plus 0.35 uses
        // the scaled size.
        Singleton<UploadModelManager>.Instance.model.transform.localScale = Vector3.one * v;
        Bounds bounds = CombineMeshes.GetBounds(Singleton<UploadModelManager>.Instance.model.gameObject);
        Singleton<UploadModelManager>.Instance.model.transform.position = new Vector3(0, bounds.size.y / 2 + 0.35f, 0);
    }
}
