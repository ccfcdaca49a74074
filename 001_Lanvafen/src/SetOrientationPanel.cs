/*
 * Controls an editing panel that places a flat helper plane and a marker point around the model
 * held by UploadModelManager. Awake caches the editor camera and the model, shows the size
 * sub-panel and builds the plane once. Each OnEnable restricts the camera to the Goods layer when
 * rendering a model and ensures the model has a BoxCollider. It re-places the plane only when
 * mouldType has changed since the last placement. The plane and the point are sized from the
 * model's longest side, positioned from the model's pivot through a temporary parent, then moved
 * under AiderRoot.
 */
using UnityEngine;
using UnityEngine.UI;
public class SetOrientationPanel : MonoBehaviour
{
    GameObject forward, back, left, right, up, down;

    GameObject modelPanel, mapPanel;
    GameObject model;
    GameObject attachPlane, attachPoint;


    Camera goodsCamera;
    /// <summary>
    /// The mouldType at the last plane placement. OnEnable compares against it to skip rebuilding
    /// an unchanged plane.
    /// </summary>
    string type = string.Empty;
    private void OnDisable()
    {
        // 1 << layer turns a layer index into a one-bit culling mask, so layer 8 gives 256 and the
        // camera draws only that layer.
        int goodsMask = LayerMask.NameToLayer("Goods");
        goodsCamera.cullingMask = 1 << goodsMask;
    }
    void OnEnable()
    {
        if (Singleton<UploadModelManager>.Instance.renderType.Equals(RenderType.Model))
        {
            SetLayer();
        }
        EditModelManager.instance.OnOrientationViewOpen();
        Singleton<UploadModelManager>.Instance.ClearChildCollider(model);
        BoxCollider collider = Singleton<UploadModelManager>.Instance.model.GetComponent<BoxCollider>();

        // The BoxCollider is added only when the model has none, so repeated enables do not stack
        // colliders.
        if (collider == null)
        {
            collider = Singleton<UploadModelManager>.Instance.model.AddComponent<BoxCollider>();
        }


        // An empty type or an unchanged mouldType skips PlaneUpdata, so the plane is rebuilt only
        // after the mould type changes.
        if (type.Equals(string.Empty) || type.Equals(Singleton<UploadModelManager>.Instance.mouldType))
        {
            return;
        }
        PlaneUpdata();
    }
    void SetLayer()
    {
        int goodsMask = LayerMask.NameToLayer("Goods");
        goodsCamera.cullingMask = 1 << goodsMask;
    }
    void Awake()
    {
        goodsCamera = CameraControl.Instance.GetCamera(CameraView.ModelEditorView);
        model = Singleton<UploadModelManager>.Instance.model;
        modelPanel = transform.Find("AdjustSizePanel").gameObject;
        mapPanel = transform.Find("MapPanel").gameObject;


        CreateAttachPlane();
        modelPanel.SetActive(true);
        mapPanel.SetActive(false);
    }
    void OnAttachPointMove(MoveDirection direction)
    {
        // Steps the point by half the model's extent along one axis; Left goes toward +x and Right
        // toward -x. From the centre one step lands on a face, and a further step that way is
        // refused with an error. With size.z 2 at z 0, Forward moves to 1 and the next Forward is
        // refused. None and Center change nothing.
        Vector3 size = EditModelManager.instance.GetSize(model);
        Vector3 modelPos = model.transform.position;
        Vector3 attachPointPos = attachPoint.transform.position;

        switch (direction)
        {
            case MoveDirection.Back:
                if (!IsAlreadyArriveBoundary(modelPos.z - size.z / 2, attachPointPos.z))
                {
                    attachPoint.transform.position -= new Vector3(0, 0, size.z / 2);
                }
                else
                {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Reached_The_Model_Boundary);
                }
                break;
            case MoveDirection.Forward:
                if (!IsAlreadyArriveBoundary(modelPos.z + size.z / 2, attachPointPos.z))
                {
                    attachPoint.transform.position += new Vector3(0, 0, size.z / 2);
                }
                else
                {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Reached_The_Model_Boundary);
                }
                break;
            case MoveDirection.Up:
                if (!IsAlreadyArriveBoundary(modelPos.y + size.y / 2, attachPointPos.y))
                {
                    attachPoint.transform.position += new Vector3(0, size.y / 2, 0);
                }
                else
                {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Reached_The_Model_Boundary);
                }
                break;
            case MoveDirection.Down:
                if (!IsAlreadyArriveBoundary(modelPos.y - size.y / 2, attachPointPos.y))
                {
                    attachPoint.transform.position -= new Vector3(0, size.y / 2, 0);
                }
                else
                {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Reached_The_Model_Boundary);
                }
                break;
            case MoveDirection.Left:
                if (!IsAlreadyArriveBoundary(modelPos.x + size.x / 2, attachPointPos.x))
                {
                    attachPoint.transform.position += new Vector3(size.x / 2, 0, 0);
                }
                else
                {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Reached_The_Model_Boundary);
                }
                break;
            case MoveDirection.Right:
                if (!IsAlreadyArriveBoundary(modelPos.x - size.x / 2, attachPointPos.x))
                {
                    attachPoint.transform.position -= new Vector3(size.x / 2, 0, 0);
                }
                else
                {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Reached_The_Model_Boundary);
                }
                break;
        }
    }
    bool IsAlreadyArriveBoundary(float boundaryPos, float attachPointPos)
    {
        // The point counts as on the face when it lies strictly within 0.005 units of it, which
        // absorbs float error from repeated half-size steps.
        float wrapAround = 0.005f;
        return boundaryPos - wrapAround < attachPointPos && attachPointPos < boundaryPos + wrapAround;
    }
    void CreateAttachPlane()
    {
        // The plane is created hidden and registered with both managers before its first
        // placement.
        attachPlane = GameObject.Instantiate(EditModelManager.instance.attachPlanePrefab);
        attachPlane.SetActive(false);
        Singleton<UploadModelManager>.Instance.attachPlane = attachPlane;
        EditModelManager.instance.attachPlane = attachPlane;
        PlaneUpdata();
    }

    void PlaneUpdata()
    {
        Vector3 scale = GetPlaneScale();
        Vector3 size = EditModelManager.instance.GetSize(Singleton<UploadModelManager>.Instance.model);

        // Parenting to the model with zero local position centres the plane on the model's pivot
        // and makes the scale relative to the model. Reparenting to AiderRoot with
        // worldPositionStays true keeps that world pose, so the plane does not follow the model
        // afterwards.
        attachPlane.transform.SetParent(Singleton<UploadModelManager>.Instance.model.transform, true);
        attachPlane.transform.localPosition = Vector3.zero;
        attachPlane.transform.localScale = scale;
        Singleton<UploadModelManager>.Instance.SetAsGoodLayer(attachPlane);

        // Half the model's height puts the plane on the top face for a ceiling and on the bottom
        // face otherwise, each shifted by PanelCenter.
        float yValue = size.y / 2;

        switch (Singleton<UploadModelManager>.Instance.assistPlaneType)
        {
            case AssistPlaneType.Celling:
                attachPlane.transform.rotation = Quaternion.identity;
                attachPlane.transform.position += new Vector3(0, yValue, 0) + EditModelManager.instance.PanelCenter;
                break;
            case AssistPlaneType.Wall:
                // Wall only rotates; it adds no offset and turns 90 degrees about x.
                attachPlane.transform.rotation = Quaternion.Euler(90, 0, 0);
                break;
            default:
                attachPlane.transform.rotation = Quaternion.identity;
                attachPlane.transform.position += new Vector3(0, -yValue, 0) + EditModelManager.instance.PanelCenter;
                break;
        }
        attachPlane.transform.SetParent(EditModelManager.instance.AiderRoot, true);

        // Recording mouldType here is what lets OnEnable skip later rebuilds.
        type = Singleton<UploadModelManager>.Instance.mouldType;
    }
    /// <summary>
    /// Creates the marker point, scales it to the model and offsets it from the model's pivot by
    /// half a dimension before moving it under AiderRoot. Wall offsets +x, Celling the top, Floor
    /// the bottom, and any other type none, with no PanelCenter shift.
    /// </summary>
    void CreateAttachPoint()
    {

        attachPoint = GameObject.Instantiate(EditModelManager.instance.attachPointPrefab);
        EditModelManager.instance.attachPoint = attachPoint;

        Vector3 scale = GetPointScale();
        Vector3 size = EditModelManager.instance.GetSize(Singleton<UploadModelManager>.Instance.model);
        attachPoint.transform.SetParent(Singleton<UploadModelManager>.Instance.model.transform, true);
        attachPoint.transform.localPosition = Vector3.zero;
        attachPoint.transform.localScale = scale;

        Singleton<UploadModelManager>.Instance.SetAsGoodLayer(attachPoint);

        float xValue = size.x / 2;
        float yValue = size.y / 2;

        switch (EditModelManager.instance.modelAttachType)
        {
            case ModelAttachType.Wall:
                attachPoint.transform.position += new Vector3(xValue, 0, 0);
                break;
            case ModelAttachType.Celling:
                attachPoint.transform.position += new Vector3(0, yValue, 0);
                break;
            case ModelAttachType.Floor:
                attachPoint.transform.position += new Vector3(0, -yValue, 0);
                break;
            default:
                break;
        }
        attachPoint.transform.SetParent(EditModelManager.instance.AiderRoot, true);
    }
    Vector3 GetPlaneScale()
    {
        float maxLength = EditModelManager.instance.GetModelMaxSide();

        // The plane spans 1.2 times the longest side in x and z and is almost zero thick in y, so
        // a longest side of 2 gives 2.4 by 0.00001 by 2.4.
        return new Vector3(1.2f * maxLength, 0.00001f, 1.2f * maxLength);
    }
    Vector3 GetPointScale()
    {
        float maxLength = EditModelManager.instance.GetModelMaxSide();

        // The point is a cube 5 percent of the longest side, 0.1 for a side of 2.
        return new Vector3(0.05f * maxLength, 0.05f * maxLength, 0.05f * maxLength);
    }
    public enum MoveDirection
    {
        None,
        Forward,
        Back,
        Left,
        Right,
        Up,
        Down,
        Center
    }
}
