using UnityEngine;

/// <summary>
/// Helpers of the orientation tool for an uploaded model (AdjustOrientationView,
/// SetOrientationPanel, NewSetSize): the attach plane and attach point it places around the
/// model, the gizmo that marks the model's front, and the model's measures they are placed by.
/// Aids live under AiderRoot; they show while the orientation view is open and hide when the edit
/// view takes over.
/// </summary>
public class EditModelManager : MonoBehaviour
{
    private static EditModelManager _instance;

    /// <summary>
    /// The scene's manager; one is made when the scene has none.
    /// </summary>
    public static EditModelManager instance
    {
        get
        {
            if (_instance == null)
            {
                new GameObject("EditModelManager").AddComponent<EditModelManager>();
            }
            return _instance;
        }
    }

    /// <summary>Template of the plane the model stands on / hangs from.</summary>
    public GameObject attachPlanePrefab;
    /// <summary>Template of the point the model is attached by.</summary>
    public GameObject attachPointPrefab;
    /// <summary>Gizmo marking the model's front.</summary>
    public GameObject positiveObj;
    /// <summary>Parent of the aids once they are placed.</summary>
    public Transform AiderRoot;
    public GameObject attachPlane;
    public GameObject attachPoint;
    /// <summary>How the model attaches (floor, wall, ceiling), from the category's layer.</summary>
    public ModelAttachType modelAttachType = ModelAttachType.Floor;
    /// <summary>Offset of the model's bounds centre from the model's position (world).</summary>
    public Vector3 PanelCenter;

    /// <summary>Gap between the model's front face and the front gizmo, in metres at scale 1.</summary>
    public float positiveGap = 0.1f;

    void Awake()
    {
        _instance = this;
        if (AiderRoot == null)
        {
            AiderRoot = new GameObject("AiderRoot").transform;
            AiderRoot.SetParent(transform, false);
        }
        if (attachPlanePrefab == null)
        {
            attachPlanePrefab = Template("AttachPlane", PrimitiveType.Cube);
        }
        if (attachPointPrefab == null)
        {
            attachPointPrefab = Template("AttachPoint", PrimitiveType.Sphere);
        }
        if (positiveObj == null)
        {
            positiveObj = Template("PositiveObj", PrimitiveType.Cylinder);
            positiveObj.transform.SetParent(AiderRoot, false);
        }
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// A hidden template under this manager (Resources "Moddle Display/name" when present, else a
    /// built-in shape).
    /// </summary>
    private GameObject Template(string name, PrimitiveType shape)
    {
        GameObject prefab = Resources.Load<GameObject>("Moddle Display/" + name);
        GameObject go = prefab != null ? Object.Instantiate(prefab) : GameObject.CreatePrimitive(shape);
        go.name = name;
        go.transform.SetParent(transform, false);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Size of the model along its own axes (its box collider when it has one, else its bounds).
    /// </summary>
    public Vector3 GetSize(GameObject model)
    {
        if (model == null)
        {
            return Vector3.zero;
        }
        var box = model.GetComponent<BoxCollider>();
        if (box != null)
        {
            Vector3 scale = model.transform.lossyScale;
            return new Vector3(Mathf.Abs(box.size.x * scale.x), Mathf.Abs(box.size.y * scale.y), Mathf.Abs(box.size.z * scale.z));
        }
        return CombineMeshes.GetBounds(model).size;
    }

    /// <summary>
    /// Largest side of the model being uploaded (aids are sized by it).
    /// </summary>
    public float GetModelMaxSide()
    {
        Vector3 size = GetSize(Singleton<UploadModelManager>.Instance.model);
        return Mathf.Max(size.x, Mathf.Max(size.y, size.z));
    }

    /// <summary>
    /// Where the front gizmo goes: in front of the model's front face (-z), at the centre of its
    /// bounds, a gap away that grows with the gizmo's scale.
    /// </summary>
    public Vector3 GetPositivePos()
    {
        GameObject model = Singleton<UploadModelManager>.Instance.model;
        if (model == null)
        {
            return Vector3.zero;
        }
        Bounds bounds = CombineMeshes.GetBounds(model);
        float scale = positiveObj != null ? positiveObj.transform.localScale.z : 1f;
        return bounds.center + Vector3.back * (bounds.extents.z + positiveGap * scale);
    }

    /// <summary>
    /// The orientation view opened: the model's centre offset is taken again and the front gizmo
    /// shows in front of it.
    /// </summary>
    public void OnOrientationViewOpen()
    {
        GameObject model = Singleton<UploadModelManager>.Instance.model;
        if (model == null)
        {
            return;
        }
        PanelCenter = CombineMeshes.GetBounds(model).center - model.transform.position;
        AiderRoot.gameObject.SetActive(true);
        if (positiveObj != null)
        {
            positiveObj.SetActive(true);
            positiveObj.transform.position = GetPositivePos();
        }
        if (attachPlane != null) attachPlane.SetActive(true);
        if (attachPoint != null) attachPoint.SetActive(true);
    }

    /// <summary>
    /// The edit (type) view opened: the orientation aids hide.
    /// </summary>
    public void OnTypeViewOpen()
    {
        if (positiveObj != null) positiveObj.SetActive(false);
        if (attachPlane != null) attachPlane.SetActive(false);
        if (attachPoint != null) attachPoint.SetActive(false);
    }
}
