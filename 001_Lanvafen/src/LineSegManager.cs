using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// Edges of the paving areas on the editing canvas, keyed by plan id, then by LineSeg id. Each
/// area's edge objects sit under AreaSidesParent/&lt;area id&gt;, one per LineSeg, named by its id.
/// </summary>
public class LineSegManager : Singleton<LineSegManager>
{
    /// <summary>
    /// The strips lie just above the area they outline.
    /// </summary>
    private const float LiftAboveArea = 0.002f;

    public Dictionary<string, Dictionary<string, LineSegController>> lineSegs;

    protected override void Init()
    {
        lineSegs = new Dictionary<string, Dictionary<string, LineSegController>>();
    }

    /// <summary>
    /// Creates the controllers and objects of an area's edges (areaObj is the area's mesh object,
    /// named by the area id) and hands them to the area's controller, in the order of lines.
    /// </summary>
    public void CreateLineSeg(List<LineSeg> lines, GameObject areaObj)
    {
        if (lines == null || areaObj == null)
        {
            return;
        }
        string planId = HousePlanHelper.PlanInfo.Id;
        Dictionary<string, LineSegController> table = HousePlanHelper.PlanTable(lineSegs, planId);
        string areaId = areaObj.name;
        PavingArea area = HousePlanHelper.Plan.PavingAreas.Find(a => a.Id == areaId)
            ?? HousePlanHelper.Plan.PavingAreas.Find(a => a.Lines == lines);
        PavingAreaController areaController = null;
        Dictionary<string, PavingAreaController> areas;
        if (PavingAreaManager.Instance.areas.TryGetValue(planId, out areas))
        {
            areas.TryGetValue(areaId, out areaController);
        }
        float height = (areaController != null ? areaController.PavingHeight : 0f) + LiftAboveArea;

        Transform parent = DataController.Instance.AreaSidesParent.Find(areaId);
        if (parent == null)
        {
            GameObject p = new GameObject(areaId);
            p.layer = GlobalValue.layerToPH;
            p.transform.SetParent(DataController.Instance.AreaSidesParent, false);
            parent = p.transform;
        }

        var controllers = new LineSegController[lines.Count];
        for (int i = 0; i < lines.Count; i++)
        {
            LineSeg line = lines[i];
            Transform old = parent.Find(line.Id);
            if (old != null)
            {
                Object.DestroyImmediate(old.gameObject);
            }
            GameObject go = new GameObject(line.Id, typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider), typeof(VertexAndLineView));
            go.layer = GlobalValue.layerToPH;
            go.transform.SetParent(parent, false);
            LineSegController controller = new LineSegController(line, area, go, height);
            table[line.Id] = controller;
            controllers[i] = controller;
        }
        if (areaController != null)
        {
            areaController.wallArray = controllers;
        }
    }

    /// <summary>
    /// Forgets an edge and removes its object (if the area's edge folder has not gone already).
    /// </summary>
    public void DeletePavingLine(LineSeg line)
    {
        if (line == null)
        {
            return;
        }
        Dictionary<string, LineSegController> table;
        if (!lineSegs.TryGetValue(HousePlanHelper.PlanInfo.Id, out table))
        {
            return;
        }
        LineSegController controller;
        if (table.TryGetValue(line.Id, out controller))
        {
            if (controller.Obj)
            {
                Object.Destroy(controller.Obj);
            }
            table.Remove(line.Id);
        }
    }

    /// <summary>
    /// Deselects every edge of the current plan.
    /// </summary>
    public void CloseView()
    {
        Dictionary<string, LineSegController> table;
        if (lineSegs.TryGetValue(HousePlanHelper.PlanInfo.Id, out table))
        {
            foreach (var item in table.Values)
            {
                item.OnUnSelect();
            }
        }
    }
}
