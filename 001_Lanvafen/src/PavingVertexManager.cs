using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// Corner handles of the paving areas on the editing canvas, keyed by plan id, then by vertex id.
/// Each area's handles sit under AreaVertexsParent/&lt;area id&gt;, named by the vertex id, at the
/// vertex's plan point (x, y) on the ground's (x, z), just above the area.
/// </summary>
public class PavingVertexManager : Singleton<PavingVertexManager>
{
    /// <summary>
    /// The handles lie just above the area and its edge strips.
    /// </summary>
    private const float LiftAboveArea = 0.004f;

    public Dictionary<string, Dictionary<string, PavingVertexController>> pavingVertexs;
    GameObject pointPrefab;

    protected override void Init()
    {
        pointPrefab = Resources.Load<GameObject>("Line/Prefabs/quad");
        pavingVertexs = new Dictionary<string, Dictionary<string, PavingVertexController>>();
    }

    /// <summary>
    /// Creates the handles of an area's vertices (areaObj is the area's mesh object, named by the
    /// area id). The handles are not clickable until DrawDownVertexSet.
    /// </summary>
    public void CreateVertex(List<Vertex> vertexs, GameObject areaObj)
    {
        if (vertexs == null || areaObj == null)
        {
            return;
        }
        string planId = HousePlanHelper.PlanInfo.Id;
        Dictionary<string, PavingVertexController> table = HousePlanHelper.PlanTable(pavingVertexs, planId);
        string areaId = areaObj.name;
        PavingAreaController areaController = null;
        Dictionary<string, PavingAreaController> areas;
        if (PavingAreaManager.Instance.areas.TryGetValue(planId, out areas))
        {
            areas.TryGetValue(areaId, out areaController);
        }
        float height = (areaController != null ? areaController.PavingHeight : 0f) + LiftAboveArea;

        Transform parent = DataController.Instance.AreaVertexsParent.Find(areaId);
        if (parent == null)
        {
            GameObject p = new GameObject(areaId);
            p.layer = GlobalValue.layerToPH;
            p.transform.SetParent(DataController.Instance.AreaVertexsParent, false);
            parent = p.transform;
        }

        foreach (Vertex vertex in vertexs)
        {
            Transform old = parent.Find(vertex.Id);
            if (old != null)
            {
                Object.DestroyImmediate(old.gameObject);
            }
            GameObject handle;
            if (pointPrefab)
            {
                handle = Object.Instantiate(pointPrefab, Helper.Vec2ToVec3(vertex.Data, height), Quaternion.Euler(Vector3.right * 90));
            }
            else
            {
                handle = GameObject.CreatePrimitive(PrimitiveType.Quad);
                handle.transform.position = Helper.Vec2ToVec3(vertex.Data, height);
                handle.transform.rotation = Quaternion.Euler(Vector3.right * 90);
                handle.transform.localScale = new Vector3(0.15f, 0.15f, 1f);
            }
            handle.name = vertex.Id;
            handle.layer = GlobalValue.layerToPH;
            if (!handle.GetComponent<VertexAndLineView>())
            {
                handle.AddComponent<VertexAndLineView>();
            }
            handle.transform.SetParent(parent, true);
            Collider collider = handle.GetComponent<Collider>();
            if (collider)
            {
                collider.enabled = false;
            }
            MeshRenderer mr = handle.GetComponent<MeshRenderer>();
            if (mr)
            {
                mr.enabled = false;
            }
            table[vertex.Id] = new PavingVertexController(vertex, handle);
        }
    }

    /// <summary>
    /// Forgets a vertex handle and removes its object (if the area's folder has not gone already).
    /// </summary>
    public void DeletePavingVertex(Vertex vertex)
    {
        if (vertex == null)
        {
            return;
        }
        Dictionary<string, PavingVertexController> table;
        if (!pavingVertexs.TryGetValue(HousePlanHelper.PlanInfo.Id, out table))
        {
            return;
        }
        PavingVertexController controller;
        if (table.TryGetValue(vertex.Id, out controller))
        {
            if (controller.view)
            {
                Object.Destroy(controller.view);
            }
            table.Remove(vertex.Id);
        }
    }

    /// <summary>
    /// Drawing is over: every handle of the current plan becomes clickable, and shows only while
    /// selected.
    /// </summary>
    public void DrawDownVertexSet()
    {
        Dictionary<string, PavingVertexController> table;
        if (pavingVertexs.TryGetValue(HousePlanHelper.PlanInfo.Id, out table))
        {
            foreach (var item in table.Values)
            {
                item.DrawDownVertexSet();
            }
        }
    }

    /// <summary>
    /// Deselects every handle of the current plan.
    /// </summary>
    public void CloseView()
    {
        Dictionary<string, PavingVertexController> table;
        if (pavingVertexs.TryGetValue(HousePlanHelper.PlanInfo.Id, out table))
        {
            foreach (var item in table.Values)
            {
                item.UnSelect();
            }
        }
    }
}

/// <summary>
/// A paving vertex and its handle object; the handle's renderer shows only while selected.
/// </summary>
public class PavingVertexController : ISelect
{
    public Vertex model;
    public GameObject view;
    public bool selected;

    public PavingVertexController(Vertex vertex, GameObject view)
    {
        model = vertex;
        this.view = view;
    }

    /// <summary>
    /// Moves the handle to the vertex's point, keeping its height.
    /// </summary>
    public void UpdatePosition()
    {
        if (!view || model.Data == null)
        {
            return;
        }
        view.transform.position = new Vector3(model.Data.X, view.transform.position.y, model.Data.Y);
    }

    public void DrawDownVertexSet()
    {
        if (!view)
        {
            return;
        }
        Collider collider = view.GetComponent<Collider>();
        if (collider)
        {
            collider.enabled = true;
        }
        MeshRenderer mr = view.GetComponent<MeshRenderer>();
        if (mr && !selected)
        {
            mr.enabled = false;
        }
    }

    public void Select()
    {
        SetSelected(!selected);
    }

    public void UnSelect()
    {
        SetSelected(false);
    }

    private void SetSelected(bool value)
    {
        selected = value;
        if (!view)
        {
            return;
        }
        VertexAndLineView v = view.GetComponent<VertexAndLineView>();
        if (v)
        {
            v.selected = value;
        }
        MeshRenderer mr = view.GetComponent<MeshRenderer>();
        if (mr)
        {
            mr.enabled = value;
        }
    }
}
