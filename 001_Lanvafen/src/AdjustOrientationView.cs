/*
 * Drives the model orientation screen: on wake it takes the model editor camera and the uploaded
 * model, then builds a flat assist plane sized from the model's largest side and placed against
 * it. On enable it limits the camera to the Goods layer for model renders, makes sure the model
 * has a BoxCollider, and rebuilds the plane only when the mould type differs from the one used at
 * the last build. Each frame it rescales the shared positive marker from the camera distance.
 * Attach point moves step half the model's size along one axis until the point reaches that face
 * of the model's box. The close button asks for confirmation before tearing the editor down.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class AdjustOrientationView : ViewPresenter
{
    /// <summary>
    /// 模型移动方向
    /// </summary>
    public enum MoveDirection
    {
        /// <summary>
        /// None and Center reach the default branch of OnAttachPointMove, so they move nothing.
        /// </summary>
        None,
        Forward,
        Back,
        Left,
        Right,
        Up,
        Down,
        Center,
    }

    //模型方向调整
    GameObject forward;
    GameObject back;
    GameObject left;
    GameObject right;
    GameObject up;
    GameObject down;
    private GameObject modelPanel;
    private GameObject mapPanel;
    private GameObject model;
    private GameObject attachPlane;
    private GameObject attachPoint;
    Button closeBtn;
    InputField lengthInput;
    InputField widthInput;

    private Camera goodsCamera;


    /// <summary>
    /// Last scale pushed to the positive marker; starting at 0 means the first frame with a nonzero
    /// camera distance applies a scale.
    /// </summary>
    private float oldSale = 0;
    private float scale = 0;
    /// <summary>
    /// Mould type recorded at the end of each PlaneUpdata; stays empty until the first build.
    /// </summary>
    private string type = string.Empty;

    protected override void WhenAwake()
    {
        goodsCamera = CameraControl.Instance.GetCamera(CameraView.ModelEditorView);

        model = Singleton<UploadModelManager>.Instance.model;

        modelPanel = transform.Find("AdjustSizePanel").gameObject;
        mapPanel = transform.Find("MapPanel").gameObject;

        // The plane is built from the singleton's model, so that model must already be set when
        // this view wakes.
        CreateAttachPlane();

        modelPanel.SetActive(true);
        mapPanel.SetActive(false);

        closeBtn = transform.Find("FunctionTag/CloseBtn").GetComponent<Button>();
        closeBtn.onClick.AddListener(CloseBtnClick);
    }

    private void CloseBtnClick()
    {
        // The supplied callback returns to the personal view's model toggle or to MyGoodView
        // depending on isOpenView, turns off the editor camera view, destroys the environment,
        // then destroys both this view and ModelEditView.
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Model_Not_Saved, MessageInfoStr.Cancel, MessageInfoStr.Sign_Out, string.Empty, null, () =>
         {
             if (!Singleton<ModelEditModel>.Instance.isOpenView)
             {
                 (UIManager.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).CloseModelToggle();
             }
             else
             {
                 UIManager.Instance.ShowUI(UIType.MyGoodView, null, false);
             }
             CameraControl.Instance.EnableModelEditorView = false;
             Destroy(MaterialControl.Environment);
             UIManager.Instance.DestroyUI(UIType.AdjustOrientationView, null);
             UIManager.Instance.DestroyUI(UIType.ModelEditView, null);
         }, null);
    }

    void OnDisable()
    {
        // Leaves the camera rendering only the Goods layer after disable, the same mask SetLayer
        // applies, whatever the render type.
        int layer = LayerMask.NameToLayer("Goods");
        // One bit per layer: if Goods were layer 8 the mask would be 256, so only that layer is
        // drawn.
        goodsCamera.cullingMask = 1 << layer;
    }

    void OnEnable()
    {
        if (Singleton<UploadModelManager>.Instance.renderType.Equals(RenderType.Model))
        {
            SetLayer();
        }
        EditModelManager.instance.OnOrientationViewOpen();
        Singleton<UploadModelManager>.Instance.ClearChildCollider(model);
        BoxCollider goodsCollider = Singleton<UploadModelManager>.Instance.model.GetComponent<BoxCollider>();
        // Guarantees a BoxCollider on the model, adding one when none is found.
        if (goodsCollider == null)
            goodsCollider = Singleton<UploadModelManager>.Instance.model.AddComponent<BoxCollider>();


        // Rebuild is skipped when no build has happened yet or the mould type is unchanged since
        // the last build.
        if (type.Equals(string.Empty) || type.Equals(Singleton<UploadModelManager>.Instance.mouldType))
        {
            return;
        }
        PlaneUpdata();
    }

    void Update()
    {
        // Scale grows with camera distance: a distance of 770 gives 2, doubling the marker.
        scale = (CameraControl.Instance.GetCameraBehaviour(CameraView.ModelEditorView) as BirdViewBehaviour).distance / 385;
        // Exact comparison, so the marker is rescaled and repositioned only on frames where the
        // distance changed.
        if (scale != oldSale)
        {
            EditModelManager.instance.positiveObj.transform.localScale = new Vector3(scale, scale, scale);
            oldSale = scale;

            EditModelManager.instance.positiveObj.transform.position = EditModelManager.instance.GetPositivePos();
        }
    }
    private void SetLayer()
    {

        int layer = LayerMask.NameToLayer("Goods");
        goodsCamera.cullingMask = 1 << layer;
    }

    /// <summary>
    /// Each step is half the model's size on that axis, and a step is refused with an error message
    /// when the point already sits within 0.005 of the target face. Example: model at z 0 with
    /// depth 2 and point at 0; Forward moves it to 1; a second Forward finds boundary 1 and point
    /// 1, so it reports the boundary. Left targets the +x face and Right the -x face.
    /// </summary>
    void OnAttachPointMove(MoveDirection direction)
    {
        Vector3 modelSize = EditModelManager.instance.GetSize(model);
        Vector3 modelPos = model.transform.position;
        Vector3 attachPointPos = attachPoint.transform.position;

        switch (direction)
        {
            case MoveDirection.Back:
                if (!IsAlreadyArriveBoundary(modelPos.z - modelSize.z / 2, attachPointPos.z))
                {
                    attachPoint.transform.position -= new Vector3(0, 0, modelSize.z / 2);
                }
                else
                {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Reached_The_Model_Boundary);
                }
                break;
            case MoveDirection.Forward:
                if (!IsAlreadyArriveBoundary(modelPos.z + modelSize.z / 2, attachPointPos.z))
                {
                    attachPoint.transform.position += new Vector3(0, 0, modelSize.z / 2);
                }
                else
                {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Reached_The_Model_Boundary);
                }
                break;
            case MoveDirection.Up:
                if (!IsAlreadyArriveBoundary(modelPos.y + modelSize.y / 2, attachPointPos.y))
                {
                    attachPoint.transform.position += new Vector3(0, modelSize.y / 2, 0);
                }
                else
                {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Reached_The_Model_Boundary);
                }
                break;
            case MoveDirection.Down:
                if (!IsAlreadyArriveBoundary(modelPos.y - modelSize.y / 2, attachPointPos.y))
                {
                    attachPoint.transform.position -= new Vector3(0, modelSize.y / 2, 0);
                }
                else
                {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Reached_The_Model_Boundary);
                }
                break;
            case MoveDirection.Left:
                if (!IsAlreadyArriveBoundary(modelPos.x + modelSize.x / 2, attachPointPos.x))
                {
                    attachPoint.transform.position += new Vector3(modelSize.x / 2, 0, 0);
                }
                else
                {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Reached_The_Model_Boundary);
                }
                break;
            case MoveDirection.Right:
                if (!IsAlreadyArriveBoundary(modelPos.x - modelSize.x / 2, attachPointPos.x))
                {
                    attachPoint.transform.position -= new Vector3(modelSize.x / 2, 0, 0);
                }
                else
                {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Reached_The_Model_Boundary);
                }
                break;
            default:
                break;
        }
    }

    bool IsAlreadyArriveBoundary(float boundaryPos, float attachPointPos)
    {
        float threshold = 0.005f;

        // Open interval around the face: for a boundary of 1.0 only positions strictly between
        // 0.995 and 1.005 count as arrived.
        return (boundaryPos - threshold) < attachPointPos && attachPointPos < (boundaryPos + threshold);
    }

    void CreateAttachPlane()
    {
        attachPlane = Instantiate(EditModelManager.instance.attachPlanePrefab);
        // Created hidden and registered with both managers before PlaneUpdata positions it.
        attachPlane.SetActive(false);
        Singleton<UploadModelManager>.Instance.attachPlane = attachPlane;
        EditModelManager.instance.attachPlane = attachPlane;
        PlaneUpdata();
    }

    private void PlaneUpdata()
    {
        Vector3 attachPlaneScale = GetPlaneScale();
        Vector3 combineModelSize = EditModelManager.instance.GetSize(Singleton<UploadModelManager>.Instance.model);

        // Parented to the model so localPosition zero puts it at the model's origin and the scale
        // is applied in the model's space.
        attachPlane.transform.SetParent(Singleton<UploadModelManager>.Instance.model.transform, true);
        attachPlane.transform.localPosition = Vector3.zero;
        attachPlane.transform.localScale = attachPlaneScale;

        Singleton<UploadModelManager>.Instance.SetAsGoodLayer(attachPlane);

        float planePos = combineModelSize.y / 2;
        switch (Singleton<UploadModelManager>.Instance.assistPlaneType)
        {
            // Ceiling plane sits half the model height above the origin, offset by PanelCenter.
            case AssistPlaneType.Celling:
                attachPlane.transform.rotation = Quaternion.identity;
                attachPlane.transform.position += new Vector3(0, planePos, 0) + EditModelManager.instance.PanelCenter;
                break;
            case AssistPlaneType.Wall:
                // Wall plane is only stood upright by 90 degrees about x and stays at the model's
                // origin.
                attachPlane.transform.rotation = Quaternion.Euler(90, 0, 0);
                break;
            default:
                attachPlane.transform.rotation = Quaternion.identity;
                // Floor and any other type: plane sits half the model height below the origin,
                // offset by PanelCenter.
                attachPlane.transform.position += new Vector3(0, -planePos, 0) + EditModelManager.instance.PanelCenter;
                break;
        }

        // Moved under AiderRoot keeping its world pose, so later changes to the model's transform
        // no longer carry the plane.
        attachPlane.transform.SetParent(EditModelManager.instance.AiderRoot, true);
        type = Singleton<UploadModelManager>.Instance.mouldType;
    }

    /// <summary>
    /// Same placement scheme as the plane: Wall offsets half the width along +x, Celling and Floor
    /// offset half the height up or down, other attach types leave the point at the model's origin.
    /// </summary>
    void CreateAttachPoint()
    {
        attachPoint = Instantiate(EditModelManager.instance.attachPointPrefab);
        EditModelManager.instance.attachPoint = attachPoint;
        Vector3 attachPointScale = GetPointScale();
        Vector3 combineModelSize = EditModelManager.instance.GetSize(Singleton<UploadModelManager>.Instance.model);

        attachPoint.transform.SetParent(Singleton<UploadModelManager>.Instance.model.transform, true);

        attachPoint.transform.localPosition = Vector3.zero;
        attachPoint.transform.localScale = attachPointScale;

        Singleton<UploadModelManager>.Instance.SetAsGoodLayer(attachPoint);

        float pointPosWidth = combineModelSize.x / 2;
        float pointPosHeight = combineModelSize.y / 2;
        switch (EditModelManager.instance.modelAttachType)
        {
            case ModelAttachType.Wall:
                attachPoint.transform.position += new Vector3(pointPosWidth, 0, 0);
                break;
            case ModelAttachType.Celling:
                attachPoint.transform.position += new Vector3(0, pointPosHeight, 0);
                break;
            case ModelAttachType.Floor:
                attachPoint.transform.position += new Vector3(0, -pointPosHeight, 0);
                break;
            default:
                break;
        }
        attachPoint.transform.SetParent(EditModelManager.instance.AiderRoot, true);
    }

    Vector3 GetPlaneScale()
    {
        float maxSide = EditModelManager.instance.GetModelMaxSide();

        // 20 percent wider than the largest side on x and z and nearly zero thick: a largest side
        // of 10 gives 12 by 12.
        return new Vector3(1.2f * maxSide, 0.00001f, 1.2f * maxSide);
    }

    Vector3 GetPointScale()
    {
        float maxSide = EditModelManager.instance.GetModelMaxSide();

        // Uniform cube at 5 percent of the largest side: 10 gives 0.5.
        return new Vector3(0.05f * maxSide, 0.05f * maxSide, 0.05f * maxSide);
    }
}
