using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// Walls and wall faces of the plans: the data (HousePlanHelper.Plan.Walls, room WallSurfaces)
/// and their 2D objects and controllers, kept per plan id.
/// </summary>
public class WallManager : Singleton<WallManager>
{
    /// <summary>
    /// Wall controllers by plan id, then wall id.
    /// </summary>
    public Dictionary<string, Dictionary<string, WallController>> walls;
    /// <summary>
    /// Wall face controllers by plan id, then wall face id.
    /// </summary>
    public Dictionary<string, Dictionary<string, WallSurfacesController>> wallSurfaces;

    protected override void Init()
    {
        walls = new Dictionary<string, Dictionary<string, WallController>>();
        wallSurfaces = new Dictionary<string, Dictionary<string, WallSurfacesController>>();
    }

    /// <summary>
    /// Adds the wall to the plan (unless it is there) and makes its 2D object.
    /// </summary>
    public void CreateWall(Wall wall)
    {
        if (!HousePlanHelper.Plan.Walls.Exists(w => w.Id == wall.Id))
        {
            HousePlanHelper.Plan.Walls.Add(wall);
        }
        if (wall.StartVertex == null) wall.StartVertex = HousePlanHelper.Plan.GetVertex(wall.StartId);
        if (wall.EndVertex == null) wall.EndVertex = HousePlanHelper.Plan.GetVertex(wall.EndId);
        HousePlanHelper.Plan.Changed = true;
        InstantiateWall(wall);
        Singleton<OperationHandler>.Instance.AddHandleDic(wall.Id, new OperationHandler.Param(wall, OperationHandler.HouseStruct.Wall, OperationHandler.Operation.Create));
    }

    /// <summary>
    /// A wall from v1 to v2 with the drawing width and the storey height.
    /// </summary>
    public void CreateWall(string id, Vertex v1, Vertex v2)
    {
        var wall = new Wall
        {
            Id = id,
            StartId = v1.Id,
            StartVertex = v1,
            EndId = v2.Id,
            EndVertex = v2,
            Width = DrawHelper.Width,
            Height = HousePlanHelper.FloorHeight
        };
        CreateWall(wall);
    }

    /// <summary>
    /// Makes the 2D object and controller of a wall of the plan.
    /// </summary>
    public void InstantiateWall(Wall wall)
    {
        var table = HousePlanHelper.PlanTable(walls);
        if (table.ContainsKey(wall.Id))
        {
            table[wall.Id].VertexUpdate();
            return;
        }
        Transform parent = Singleton<DataController>.Instance.WallsParent;
        var go = new GameObject(wall.Id, typeof(MeshFilter), typeof(MeshRenderer));
        go.transform.SetParent(parent, false);
        go.layer = GlobalValue.layerTo2D;
        table.Add(wall.Id, new WallController(wall, go));
    }

    /// <summary>
    /// Makes the object and controller of a wall face (its 3D faces and 2D outline).
    /// </summary>
    public void InstantiateWallSurfaces(Wall face)
    {
        var table = HousePlanHelper.PlanTable(wallSurfaces);
        if (table.ContainsKey(face.Id))
        {
            table[face.Id].VertexUpdate();
            return;
        }
        Transform parent = Singleton<DataController>.Instance.WallSurfacesParent;
        var go = new GameObject(face.Id, typeof(MeshFilter), typeof(MeshRenderer));
        go.transform.SetParent(parent, false);
        table.Add(face.Id, new WallSurfacesController(face, go));
    }

    /// <summary>
    /// Removes a wall from the plan with its object and the doorways in it.
    /// </summary>
    public void DeleteWall(Wall wall)
    {
        if (wall == null) return;
        foreach (var doorway in HousePlanHelper.Plan.Doorways.FindAll(d => d.WallId == wall.Id))
        {
            Singleton<DoorwayManager>.Instance.DeleteDoorway(doorway);
        }
        DeleteWallOnly(wall);
        Singleton<OperationHandler>.Instance.AddHandleDic(wall.Id, new OperationHandler.Param(wall, OperationHandler.HouseStruct.Wall, OperationHandler.Operation.Delete));
    }

    /// <summary>
    /// Removes a wall from the plan with its object, leaving its doorways.
    /// </summary>
    public void DeleteWallOnly(Wall wall)
    {
        if (wall == null) return;
        HousePlanHelper.Plan.Walls.RemoveAll(w => w.Id == wall.Id);
        HousePlanHelper.Plan.Changed = true;
        var table = HousePlanHelper.PlanTable(walls);
        WallController controller;
        if (table.TryGetValue(wall.Id, out controller))
        {
            controller.Destroy();
            table.Remove(wall.Id);
        }
        if (!string.IsNullOrEmpty(wall.WallFaceId) && !HousePlanHelper.AllWallSurfaces().Exists(f => f.Id == wall.WallFaceId))
        {
            DeleteWallSurface(wall.WallFaceId);
        }
    }

    /// <summary>
    /// Removes the object of a wall face that no room has any more.
    /// </summary>
    public void DeleteWallSurface(string faceId)
    {
        var table = HousePlanHelper.PlanTable(wallSurfaces);
        WallSurfacesController controller;
        if (table.TryGetValue(faceId, out controller))
        {
            if (controller.Obj) Object.Destroy(controller.Obj);
            table.Remove(faceId);
        }
    }

    /// <summary>
    /// A wall face gets new end vertices (its wall was rebuilt) and is drawn again.
    /// </summary>
    public void ChangeWallSurfaceV(Wall face, Vertex start, Vertex end)
    {
        face.StartId = start.Id;
        face.StartVertex = start;
        face.EndId = end.Id;
        face.EndVertex = end;
        WallSurfacesController controller;
        if (HousePlanHelper.PlanTable(wallSurfaces).TryGetValue(face.Id, out controller))
        {
            controller.VertexUpdate();
        }
        HousePlanHelper.Plan.Changed = true;
    }

    /// <summary>
    /// True when a wall of the plan runs between the two points (either way round).
    /// </summary>
    public bool IsWall(Vector2 a, Vector2 b)
    {
        foreach (var wall in HousePlanHelper.Plan.Walls)
        {
            Vector2 s = HousePlanHelper.Plan.GetVertexData(wall.StartId);
            Vector2 e = HousePlanHelper.Plan.GetVertexData(wall.EndId);
            if ((Vector2.Distance(s, a) < 0.01f && Vector2.Distance(e, b) < 0.01f) || (Vector2.Distance(s, b) < 0.01f && Vector2.Distance(e, a) < 0.01f))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Hides the end markers and dimensions of every wall of the current plan.
    /// </summary>
    public void CloseAB()
    {
        foreach (var controller in HousePlanHelper.PlanTable(walls).Values)
        {
            controller.OnUnSelect();
        }
    }
}

/// <summary>
/// 2D object of one wall: the top outline (wallVertArray, six points: 0 start middle, 1 and 2 one
/// side, 3 end middle, 4 and 5 the other side), its colour, end markers and dimension, and the
/// outer face drawn in 3D for an outer wall.
/// </summary>
public class WallController : ISelect
{
    public Wall Model;
    public GameObject Obj;
    public Vector3[] wallVertArray = new Vector3[6];
    /// <summary>
    /// Outer face corners (top start, top end, bottom end, bottom start) while the wall is drawn
    /// as an outer wall; all zero when they are to be worked out again.
    /// </summary>
    public Vector3[] outWallArray = new Vector3[4];
    public bool selected;

    private Mesh mesh;
    private Color curColor = GlobalValue.normal2DWallColor;
    private GameObject outFace;
    private Transform markA;
    private Transform markB;
    private ChiCunController chicun;

    public Vector2 StartData
    {
        get { return Model.StartVertex != null ? (Vector2)Model.StartVertex.Data : HousePlanHelper.Plan.GetVertexData(Model.StartId); }
    }

    public Vector2 EndData
    {
        get { return Model.EndVertex != null ? (Vector2)Model.EndVertex.Data : HousePlanHelper.Plan.GetVertexData(Model.EndId); }
    }

    /// <summary>
    /// Wall colour on the plan; setting it keeps it until the wall is selected.
    /// </summary>
    public Color CurColor
    {
        get { return curColor; }
        set
        {
            curColor = value;
            if (!selected) SetColor(value);
        }
    }

    /// <summary>
    /// Shows or hides the wall's dimension.
    /// </summary>
    public bool ShowChicun
    {
        set
        {
            if (chicun == null) return;
            // The tools bar's size line set to none shows no dimension.
            chicun.gameObject.SetActive(value && ConfigHelper.SizeLineType != SizeLineType.None);
            if (chicun.gameObject.activeSelf)
            {
                UpdateChicun();
            }
        }
    }

    public WallController(Wall wall, GameObject view)
    {
        Model = wall;
        Obj = view;
        Obj.layer = GlobalValue.layerTo2D;
        mesh = new Mesh { name = "wall2d" };
        Obj.GetComponent<MeshFilter>().mesh = mesh;
        var renderer = Obj.GetComponent<MeshRenderer>();
        Material material = Resources.Load<Material>("Line/Materials/wall");
        renderer.material = material != null ? new Material(material) : new Material(Shader.Find("Unlit/Color"));

        chicun = MakeChicun(Obj.transform);
        markA = MakeMark("A");
        markB = MakeMark("B");
        VertexUpdate();
        SetColor(curColor);
        ShowChicun = false;
        markA.gameObject.SetActive(false);
        markB.gameObject.SetActive(false);
    }

    /// <summary>
    /// Works the outline out again from the end points, width and height, and rebuilds the mesh
    /// and collider.
    /// </summary>
    public void VertexUpdate()
    {
        Vector2 start = StartData;
        Vector2 end = EndData;
        float height = Model.Height;
        if (Vector2.Distance(start, end) > 0.0001f)
        {
            Model.Angle = MyMathf.GetDegree(start, end, Vector2.right);
        }
        Vector2 dir = (end - start).normalized;
        Vector2 left = new Vector2(-dir.y, dir.x) * (Model.Width * 0.5f);
        wallVertArray[0] = new Vector3(start.x, height, start.y);
        wallVertArray[1] = new Vector3(start.x + left.x, height, start.y + left.y);
        wallVertArray[2] = new Vector3(end.x + left.x, height, end.y + left.y);
        wallVertArray[3] = new Vector3(end.x, height, end.y);
        wallVertArray[4] = new Vector3(end.x - left.x, height, end.y - left.y);
        wallVertArray[5] = new Vector3(start.x - left.x, height, start.y - left.y);

        mesh.Clear();
        mesh.vertices = wallVertArray;
        mesh.uv = MyMesh.PloygonUV(wallVertArray);
        mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 5 };
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        var collider = Obj.GetComponent<MeshCollider>();
        if (collider == null) collider = Obj.AddComponent<MeshCollider>();
        collider.sharedMesh = mesh;

        markA.position = new Vector3(start.x, 6.1f, start.y);
        markB.position = new Vector3(end.x, 6.1f, end.y);
        if (chicun != null && chicun.gameObject.activeSelf)
        {
            UpdateChicun();
        }
    }

    /// <summary>
    /// The dimension along the centre line or, when the tools bar's size line is the outside
    /// line, along the outer face to its corners.
    /// </summary>
    private void UpdateChicun()
    {
        Vector2 start = StartData, end = EndData;
        var type = ChiCunController.ChiCunType.Mid;
        if (ConfigHelper.SizeLineType == SizeLineType.OutsideLine)
        {
            OuterCorners(out start, out end);
            type = ChiCunController.ChiCunType.Outer;
        }
        chicun.wallVertArray = wallVertArray;
        chicun.UpdateInfo(Vector2.Distance(start, end), (start + end) * 0.5f, Model.Angle, type);
    }

    /// <summary>
    /// The outer face line carried at each end to where it meets the outer face of a wall joined
    /// there, as the outer faces are cut in 3D (DataController.CheckOutWall).
    /// </summary>
    public void OuterCorners(out Vector2 start, out Vector2 end)
    {
        OuterLine(out start, out end);
        Vector2 s = start, e = end;
        foreach (var other in HousePlanHelper.PlanTable(Singleton<WallManager>.Instance.walls).Values)
        {
            string shared = other == this ? null
                : other.Model.StartId == Model.StartId || other.Model.EndId == Model.StartId ? Model.StartId
                : other.Model.StartId == Model.EndId || other.Model.EndId == Model.EndId ? Model.EndId : null;
            if (shared == null) continue;
            Vector2 p, q;
            other.OuterLine(out p, out q);
            Vector2 cross = MyMathf.LineCrossPoint(s, e, p, q);
            if (cross == GlobalValue.initVec2 || Vector2.Distance(cross, HousePlanHelper.Plan.GetVertexData(shared)) > Mathf.Max(Model.Width, other.Model.Width) * 2f) continue;
            if (shared == Model.StartId) start = cross;
            else end = cross;
        }
    }

    public float GetWallLength()
    {
        return Vector2.Distance(StartData, EndData);
    }

    /// <summary>
    /// New wall height; walls of the old storey height follow the storey.
    /// </summary>
    public void UpdateHeight(float height)
    {
        Model.Height = height;
        VertexUpdate();
        HousePlanHelper.Plan.Changed = true;
        Singleton<OperationHandler>.Instance.AddHandleDic(Model.Id, new OperationHandler.Param(Model, OperationHandler.HouseStruct.Wall, OperationHandler.Operation.Modify));
    }

    /// <summary>
    /// Sets the wall thickness (kept between 0.01 and 0.4) and the faces that belong to it.
    /// </summary>
    public void Thickness(float width)
    {
        Model.Width = Mathf.Clamp(width, 0.01f, 0.4f);
        VertexUpdate();
        WallSurfacesController face;
        if (!string.IsNullOrEmpty(Model.WallFaceId)
            && Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id].TryGetValue(Model.WallFaceId, out face))
        {
            face.WallWidth = Model.Width;
            face.VertexUpdate();
        }
        HousePlanHelper.Plan.Changed = true;
    }

    /// <summary>
    /// Colours the wall whatever its selection.
    /// </summary>
    public void ForceSetColor(Color color)
    {
        curColor = color;
        SetColor(color);
    }

    /// <summary>
    /// Shows the end markers and the dimension.
    /// </summary>
    public void ShowAB()
    {
        markA.gameObject.SetActive(true);
        markB.gameObject.SetActive(true);
        ShowChicun = true;
    }

    public void Select()
    {
        if (selected)
        {
            OnUnSelect();
            ViewHelper.Close();
            return;
        }
        foreach (var other in Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].Values)
        {
            if (other != this) other.OnUnSelect();
        }
        selected = true;
        SetColor(GlobalValue.selectWallColor);
        ViewHelper.Open(this, Model);
    }

    public void UnSelect()
    {
        OnUnSelect();
    }

    /// <summary>
    /// Back to the unselected look: own colour, no markers, no dimension.
    /// </summary>
    public void OnUnSelect()
    {
        selected = false;
        SetColor(curColor);
        markA.gameObject.SetActive(false);
        markB.gameObject.SetActive(false);
        ShowChicun = false;
    }

    /// <summary>
    /// The outer face line of the wall on the plan: the side that faces no room.
    /// </summary>
    public void OuterLine(out Vector2 start, out Vector2 end)
    {
        Vector2 s = StartData;
        Vector2 e = EndData;
        Vector2 dir = (e - s).normalized;
        Vector2 left = new Vector2(-dir.y, dir.x) * (Model.Width * 0.5f);
        Vector2 probe = (s + e) * 0.5f + left.normalized * (Model.Width * 0.5f + 0.05f);
        bool leftInRoom = false;
        foreach (var room in HousePlanHelper.Plan.Rooms)
        {
            if (room.VertexIds == null || room.VertexIds.Count < 3) continue;
            if (MyMathf.PointInPolygon(probe, Singleton<DataGenerator>.Instance.RoomPoints(room).ToArray()))
            {
                leftInRoom = true;
                break;
            }
        }
        Vector2 side = leftInRoom ? -left : left;
        start = s + side;
        end = e + side;
    }

    /// <summary>
    /// Moves the outer face end at the vertex to point (the mitre with the next outer wall).
    /// </summary>
    public void SetOuterEnd(string vertexId, Vector2 point)
    {
        EnsureOuter();
        Vector3 top = new Vector3(point.x, Model.Height, point.y);
        Vector3 bottom = new Vector3(point.x, 0f, point.y);
        if (vertexId == Model.StartId)
        {
            outWallArray[0] = top;
            outWallArray[3] = bottom;
        }
        else if (vertexId == Model.EndId)
        {
            outWallArray[1] = top;
            outWallArray[2] = bottom;
        }
    }

    /// <summary>
    /// Builds the outer face in 3D from outWallArray (worked out from the wall when empty).
    /// </summary>
    public void CreateWallFace()
    {
        EnsureOuter();
        if (outFace == null)
        {
            outFace = new GameObject(GlobalValue.FR, typeof(MeshFilter), typeof(MeshRenderer));
            outFace.transform.SetParent(Obj.transform, false);
            outFace.layer = GlobalValue.layerToQM;
            outFace.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
        }
        // Doors and windows of the wall are cut out of the face.
        var polys = new List<Polygon> { new Polygon((Vector3[])outWallArray.Clone()) };
        foreach (var doorway in HousePlanHelper.Plan.Doorways)
        {
            if (doorway.WallId == Model.Id)
            {
                polys.Add(DoorwayManager.Hole(doorway, outWallArray[0], outWallArray[1]));
            }
        }
        Vector2 mid = (StartData + EndData) * 0.5f;
        List<int> triangles = ISingleton<Delaunay>.Instance.CreateDelaunary(polys, new Vector3(mid.x, Model.Height * 0.5f, mid.y));
        var vertices = new List<Vector3>();
        foreach (var poly in polys) vertices.AddRange(poly.vertex3);
        var m = new Mesh { name = "outwall" };
        m.vertices = vertices.ToArray();
        m.uv = m.vertices.PolygonUV(new Vector3(mid.x, Model.Height * 0.5f, mid.y));
        m.triangles = triangles.ToArray();
        m.RecalculateNormals();
        m.RecalculateBounds();
        outFace.GetComponent<MeshFilter>().mesh = m;
        outFace.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the outer face from the wall as it is now.
    /// </summary>
    public void WallFaceReset()
    {
        outWallArray = new Vector3[4];
        if (outFace != null)
        {
            CreateWallFace();
        }
    }

    /// <summary>
    /// Removes the 3D outer face (back to the plan view).
    /// </summary>
    public void WallFaceClear()
    {
        if (outFace != null)
        {
            outFace.GetComponent<MeshFilter>().mesh.Clear();
            outFace.SetActive(false);
        }
    }

    /// <summary>
    /// The wall's side outline on one face, for area measures.
    /// </summary>
    public List<Vector3> WallAreaData()
    {
        return new List<Vector3>
        {
            wallVertArray[1],
            wallVertArray[2],
            new Vector3(wallVertArray[2].x, 0, wallVertArray[2].z),
            new Vector3(wallVertArray[1].x, 0, wallVertArray[1].z)
        };
    }

    public void Destroy()
    {
        if (Obj) Object.Destroy(Obj);
    }

    #region wall panel actions

    [ActionName("Close")]
    public void CloseView()
    {
        OnUnSelect();
    }

    [ActionName("Thickness")]
    public void SetThickness(float value)
    {
        Thickness(value);
        Singleton<DataController>.Instance.UpdateData();
    }

    [ActionName("Height")]
    public void SetHeight(float value)
    {
        UpdateHeight(Mathf.Min(value, HousePlanHelper.FloorHeight));
        Singleton<DataController>.Instance.UpdateWallSurfacesData();
    }

    /// <summary>
    /// New length: pointType 1 keeps the start, 2 keeps the end, anything else keeps the middle.
    /// The walls around are worked out again.
    /// </summary>
    [ActionName("Length")]
    public void SetLength(float value, int pointType)
    {
        Vertex start = Model.StartVertex ?? HousePlanHelper.Plan.GetVertex(Model.StartId);
        Vertex end = Model.EndVertex ?? HousePlanHelper.Plan.GetVertex(Model.EndId);
        if (start == null || end == null || value <= 0f) return;
        Vector2 s = start.Data;
        Vector2 e = end.Data;
        Vector2 dir = (e - s).normalized;
        Vector2 ns, ne;
        if (pointType == 1)
        {
            ns = s;
            ne = s + dir * value;
        }
        else if (pointType == 2)
        {
            ne = e;
            ns = e - dir * value;
        }
        else
        {
            Vector2 mid = (s + e) * 0.5f;
            ns = mid - dir * (value * 0.5f);
            ne = mid + dir * (value * 0.5f);
        }
        var controller = Singleton<DataController>.Instance;
        controller.PrepareMove(new List<Vertex> { start, end });
        controller.VertexMove(start.Id, ns);
        controller.VertexMove(end.Id, ne);
        controller.DragVertexAction(new List<Vertex> { start, end });
        Singleton<DataGenerator>.Instance.MoveUpdate();
        controller.MoveInfoClear();
    }

    [ActionName("Type")]
    public void SetType(int type)
    {
        Model.Type = type;
        if (type != (int)WallType.WallShort)
        {
            UpdateHeight(HousePlanHelper.FloorHeight);
        }
        HousePlanHelper.Plan.Changed = true;
    }

    [ActionName("LineType")]
    public void SetLineType(int type)
    {
        Model.LineType = type;
        HousePlanHelper.Plan.Changed = true;
    }

    /// <summary>
    /// Cuts the wall in two at its middle.
    /// </summary>
    [ActionName("CutOff")]
    public void CutOff()
    {
        Vector2 s = StartData;
        Vector2 e = EndData;
        Vector2 mid = (s + e) * 0.5f;
        ViewHelper.Close();
        var generator = Singleton<DataGenerator>.Instance;
        generator.AddWall(new MyVector2<Vector2>(s, mid));
        generator.AddWall(new MyVector2<Vector2>(mid, e));
        generator.Generate();
    }

    /// <summary>
    /// Deletes the wall, the rooms it closed, its doorways and the vertices only it used, as one
    /// undo step.
    /// </summary>
    [ActionName("Delete")]
    public void Delete()
    {
        ViewHelper.Close();
        var plan = HousePlanHelper.Plan;
        var removed = new HousePlan
        {
            Walls = new List<Wall> { Model },
            Rooms = plan.Rooms.FindAll(r => r.Walls != null && r.Walls.Contains(Model)),
            Doorways = plan.Doorways.FindAll(d => d.WallId == Model.Id),
            Vertexs = new List<Vertex>()
        };
        foreach (string id in new[] { Model.StartId, Model.EndId })
        {
            if (!plan.Walls.Exists(w => w != Model && (w.StartId == id || w.EndId == id)))
            {
                var v = plan.GetVertex(id);
                if (v != null) removed.Vertexs.Add(v);
            }
        }
        Singleton<DataGenerator>.Instance.ExecuteDelete(removed);
        plan.Changed = true;
    }

    #endregion

    private void EnsureOuter()
    {
        if (outWallArray == null || outWallArray.Length != 4)
        {
            outWallArray = new Vector3[4];
        }
        if (outWallArray[0] == Vector3.zero && outWallArray[1] == Vector3.zero)
        {
            Vector2 s, e;
            OuterLine(out s, out e);
            outWallArray[0] = new Vector3(s.x, Model.Height, s.y);
            outWallArray[1] = new Vector3(e.x, Model.Height, e.y);
            outWallArray[2] = new Vector3(e.x, 0f, e.y);
            outWallArray[3] = new Vector3(s.x, 0f, s.y);
        }
    }

    private void SetColor(Color color)
    {
        var renderer = Obj ? Obj.GetComponent<MeshRenderer>() : null;
        if (renderer != null && renderer.material != null)
        {
            renderer.material.color = color;
        }
    }

    private Transform MakeMark(string name)
    {
        var mark = new GameObject(name).transform;
        mark.SetParent(Obj.transform, false);
        mark.gameObject.layer = GlobalValue.layerTo2D;
        return mark;
    }

    private static ChiCunController MakeChicun(Transform parent)
    {
        GameObject go = Object.Instantiate(Resources.Load<GameObject>("Line/Prefabs/chicun"));
        go.name = GlobalValue.chicun;
        go.transform.SetParent(parent, false);
        go.transform.SetAsFirstSibling();
        return go.GetComponent<ChiCunController>();
    }
}
