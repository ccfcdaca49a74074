/*
 * Keeps vertex controllers grouped first by plan id and then by vertex id, and creates, deletes
 * and bulk-updates the vertex markers in the scene. InstantiateVertex spawns a marker under
 * VertexsParent, names it after the vertex id, turns its collider off and registers a controller
 * under the current plan id. DeleteVertex undoes each of these steps. Init must run before any
 * other call, and the inner dictionary for the current plan must already exist, because every
 * lookup indexes it directly.
 */
using System.Collections.Generic;
using UnityEngine;
using Vertex = Lanvafen.MelvoVio.Models.Vertex;
using DG.Tweening;

public class VertexManager : Singleton<VertexManager>
{
    public Dictionary<string, Dictionary<string, VertexController>> vertexs;
    GameObject pointPrefab;
    protected override void Init()
    {
        pointPrefab = Resources.Load<GameObject>("Line/Prefabs/quad");
        vertexs = new Dictionary<string, Dictionary<string, VertexController>>();
    }

    public void CreateVertex(Vertex vertex)
    {
        // A vertex id already in the plan returns early, so this path adds each vertex to the plan
        // and the scene at most once.
        Vertex v = HousePlanHelper.Plan.Vertexs.Find(v1 => v1.Id == vertex.Id);
        if (v != null)
        {
            return;
        }
        HousePlanHelper.AddVertex(vertex);
        InstantiateVertex(vertex);
    }

    public void InstantiateVertex(Vertex vertex)
    {
        // The quad is rotated 90 degrees about X so that it lies flat on the horizontal plane.
        var tmp = GameObject.Instantiate(pointPrefab,
            Helper.Vec2ToVec3(vertex.Data, 6.05f), Quaternion.Euler(Vector3.right * 90));
        tmp.layer = GlobalValue.layerTo2D;
        tmp.AddComponent<VertexAndLineView>();
        tmp.transform.parent = DataController.Instance.VertexsParent;
        tmp.name = vertex.Id;
        tmp.GetComponent<Collider>().enabled = false;
        // Add throws if this vertex id is already registered, and the indexer throws if no
        // dictionary exists yet for the current plan.
        vertexs[HousePlanHelper.PlanInfo.Id].Add(vertex.Id, new VertexController(vertex, tmp));
    }

    public void DeleteVertex(Vertex vertex)
    {
        HousePlanHelper.RemoveVertex(vertex.Id);
        // The child is found by name, which works because InstantiateVertex names each marker
        // after its vertex id.
        Transform tmp = DataController.Instance.VertexsParent.Find(vertex.Id);
        GameObject.Destroy(tmp.gameObject);
        vertexs[HousePlanHelper.PlanInfo.Id].Remove(vertex.Id);
    }

    //关闭view
    public void CloseView()
    {
        foreach (var item in vertexs[HousePlanHelper.PlanInfo.Id])
        {
            item.Value.UnSelect();
        }
    }

    public void DrawDownVertexSet()
    {
        foreach (var item in vertexs[HousePlanHelper.PlanInfo.Id])
        {
            item.Value.DrawDownVertexSet();
        }
    }

    public void SetCollider(bool isable)
    {
        // Unlike the other bulk methods, this loop covers every child of VertexsParent whatever
        // its plan and skips children that have no collider.
        foreach (Transform trans in DataController.Instance.VertexsParent)
        {
            if (trans.GetComponent<Collider>()) trans.GetComponent<Collider>().enabled = isable;
        }
    }
}
