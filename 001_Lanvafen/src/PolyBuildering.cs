using UnityEngine;

/// <summary>
/// Free modelling on a floor or wall surface (the ModelToolView mode; ceilings use PolyLofting).
/// While enabled it answers StartBuilderPro: the surface becomes the attach object (on the goods
/// layer, so picking hits it), a builder model is made on it, and map, a thin plane over the
/// surface, takes the clicks that place new shapes. Disabling saves the shapes, gives the
/// surface (and them) its layer back, leaves the model one collider and stops the ModelEditor.
/// The ModelEditor is handed map, attach and attachLayer when building starts.
/// </summary>
public class PolyBuildering : MonoBehaviour
{
    /// <summary>The surface the shapes are built on.</summary>
    public GameObject attach;
    /// <summary>Layer the surface had before building.</summary>
    public int attachLayer;
    /// <summary>Picking plane over the surface.</summary>
    public GameObject map;

    private void OnEnable()
    {
        EventDispatcher.AddListener<GameObject, string>(MyEventType.StartBuilderPro, StartBuilder);
    }

    private void OnDisable()
    {
        EventDispatcher.RemoveListener<GameObject, string>(MyEventType.StartBuilderPro, StartBuilder);
        // The editor works on this surface; it stops with it (the model tool's basic tab turns it
        // on again), so dropped ceiling templates are not also taken for shapes.
        ModelEditor editor = GetComponent<ModelEditor>();
        if (editor != null)
        {
            editor.enabled = false;
        }
        EndBuilder();
    }

    private void StartBuilder(GameObject obj, string id)
    {
        // Ceilings are built by PolyLofting.
        if (obj == null || obj.layer == GlobalValue.layerToDD)
        {
            return;
        }
        attach = obj;
        attachLayer = obj.layer;
        obj.layer = GlobalValue.layerToGoods;

        Bounds bounds = CombineMeshes.GetBounds(obj);
        MeshFilter filter = obj.GetComponent<MeshFilter>();
        Vector3 normal = Vector3.up;
        Vector3[] normals = filter != null && filter.sharedMesh != null ? filter.sharedMesh.normals : null;
        if (normals != null && normals.Length > 0)
        {
            normal = obj.transform.TransformDirection(normals[0]).normalized;
        }
        BuiderModelManager.Instance.CreatModel(id, bounds.center);
        // Shapes built here before are picked and edited again: on the goods layer, each with its
        // collider (EndBuilder took them off).
        foreach (LowPolyController poly in BuiderModelManager.Instance.currentModel.polys.Values)
        {
            poly.model.gameObject.layer = GlobalValue.layerToGoods;
            if (poly.model.GetComponent<MeshCollider>() == null)
            {
                poly.model.gameObject.AddComponent<MeshCollider>();
            }
        }

        if (map == null)
        {
            map = GameObject.CreatePrimitive(PrimitiveType.Quad);
            map.name = "BuilderMap";
            var renderer = map.GetComponent<MeshRenderer>();
            if (renderer != null)
            {
                renderer.enabled = false;
            }
        }
        map.SetActive(true);
        map.layer = GlobalValue.layerToGoods;
        // The quad faces -z; it is turned to face along the surface's normal and sized to cover it
        // with room to spare.
        map.transform.position = bounds.center + normal * 0.001f;
        map.transform.rotation = Quaternion.LookRotation(-normal, Mathf.Abs(Vector3.Dot(normal, Vector3.up)) > 0.99f ? Vector3.forward : Vector3.up);
        float side = Mathf.Max(bounds.size.x, Mathf.Max(bounds.size.y, bounds.size.z)) * 2f + 1f;
        map.transform.localScale = new Vector3(side, side, 1);

        ModelEditor editor = GetComponent<ModelEditor>();
        if (editor != null)
        {
            editor.SetSurface(this);
        }
    }

    private void EndBuilder()
    {
        if (attach == null)
        {
            return;
        }
        if (BuiderModelManager.Instance.currentModel != null && BuiderModelManager.Instance.currentModel.model)
        {
            BuiderModelManager.Instance.currentModel.Save();
            // As the ceiling tool does, the shapes lose their own colliders, so a click in 3D hits
            // the model's combined one and picks the model.
            foreach (var child in BuiderModelManager.Instance.currentModel.model.GetComponentsInChildren<Transform>())
            {
                child.gameObject.layer = attachLayer;
                DestroyImmediate(child.gameObject.GetComponent<MeshCollider>());
            }
            CombineMeshes.CombineMesh(BuiderModelManager.Instance.currentModel.model);
        }
        attach.layer = attachLayer;
        if (map != null)
        {
            map.SetActive(false);
        }
    }
}
