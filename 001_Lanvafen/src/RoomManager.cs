using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using PlanRoom = Lanvafen.MelvoVio.Models.Room;

/// <summary>
/// Rooms of the plans on the 2D drawing: the room data (HousePlanHelper.Plan.Rooms) and a
/// controller per room (floor, outline, name label), kept per plan id.
/// </summary>
public class RoomManager : Singleton<RoomManager>
{
    /// <summary>
    /// Name of the plan's outdoor space, which has no outline and no 2D object.
    /// </summary>
    public const string OutdoorName = "室外空间";

    /// <summary>
    /// Rooms placed from the catalogue (ids 101 up, in this order) and their default size.
    /// </summary>
    private static readonly string[] presetNames = { "客厅", "餐厅", "主卧", "次卧", "书房", "厨房", "卫生间", "阳台" };
    private static readonly Vector2[] presetSizes =
    {
        new Vector2(4.2f, 3.6f), new Vector2(3f, 3f), new Vector2(3.6f, 3.3f), new Vector2(3f, 3f),
        new Vector2(3f, 2.7f), new Vector2(2.4f, 2f), new Vector2(2.2f, 1.8f), new Vector2(3f, 1.5f)
    };

    /// <summary>
    /// Room controllers by plan id, then room id.
    /// </summary>
    public Dictionary<string, Dictionary<string, RoomController>> rooms;

    protected override void Init()
    {
        rooms = new Dictionary<string, Dictionary<string, RoomController>>();
    }

    /// <summary>
    /// Adds a room to the plan and makes its 2D object.
    /// </summary>
    public void CreateRoom(PlanRoom room)
    {
        HousePlanHelper.AddRoom(room);
        InstantiateRoom(room);
        Singleton<OperationHandler>.Instance.AddHandleDic(room.Id, new OperationHandler.Param(room, OperationHandler.HouseStruct.Room, OperationHandler.Operation.Create));
    }

    /// <summary>
    /// A catalogue room (type id 101 up) with its four walls, centred at pos, as one undo step.
    /// </summary>
    public void CreateRoom(string uid, Vector2 pos, int typeId)
    {
        int index = Mathf.Clamp(typeId - 101, 0, presetNames.Length - 1);
        Vector2 half = presetSizes[index] * 0.5f;
        Vector2[] corners =
        {
            new Vector2(pos.x - half.x, pos.y - half.y), new Vector2(pos.x + half.x, pos.y - half.y),
            new Vector2(pos.x + half.x, pos.y + half.y), new Vector2(pos.x - half.x, pos.y + half.y)
        };
        var plan = new HousePlan
        {
            Vertexs = new List<Vertex>(),
            Walls = new List<Wall>(),
            Rooms = new List<PlanRoom>(),
            Doorways = new List<Doorway>()
        };
        foreach (var corner in corners)
        {
            plan.Vertexs.Add(new Vertex(GUIDUtility.GUID, corner));
        }
        var faces = new List<Wall>();
        for (int i = 0; i < 4; i++)
        {
            Vertex a = plan.Vertexs[i];
            Vertex b = plan.Vertexs[(i + 1) % 4];
            var face = new Wall { Id = GUIDUtility.GUID, StartId = a.Id, StartVertex = a, EndId = b.Id, EndVertex = b, Width = DrawHelper.Width, Height = HousePlanHelper.FloorHeight };
            var wall = new Wall { Id = GUIDUtility.GUID, StartId = a.Id, StartVertex = a, EndId = b.Id, EndVertex = b, Width = DrawHelper.Width, Height = HousePlanHelper.FloorHeight, WallFaceId = face.Id };
            plan.Walls.Add(wall);
            faces.Add(face);
        }
        var ids = new List<string>();
        foreach (var v in plan.Vertexs) ids.Add(v.Id);
        plan.Rooms.Add(new PlanRoom
        {
            Id = uid,
            Name = presetNames[index],
            VertexIds = ids,
            Walls = new List<Wall>(plan.Walls),
            WallSurfaces = faces,
            MidVert = Vector2.zero
        });
        var generator = Singleton<DataGenerator>.Instance;
        generator.CreateFormPlan(plan);
        HousePlanHelper.UndoRedo.AddStep(new Step<HousePlan>(plan, generator.CreateFormPlan, generator.DeleteFormPlan, true));
    }

    /// <summary>
    /// Makes the 2D object and controller of a room of the plan.
    /// </summary>
    public void InstantiateRoom(PlanRoom room)
    {
        if (room.Name == OutdoorName) return;
        var table = HousePlanHelper.PlanTable(rooms);
        if (table.ContainsKey(room.Id))
        {
            table[room.Id].UpdateView();
            return;
        }
        var go = new GameObject(room.Id, typeof(MeshFilter), typeof(MeshRenderer));
        go.transform.SetParent(Singleton<DataController>.Instance.RoomsParent, false);
        table.Add(room.Id, new RoomController(room, go));
    }

    /// <summary>
    /// Takes the room out of the plan with its 2D object; its walls stay.
    /// </summary>
    public void DeleteRoom(PlanRoom room)
    {
        if (room == null) return;
        HousePlanHelper.Plan.Rooms.Remove(room);
        HousePlanHelper.Plan.Changed = true;
        var table = HousePlanHelper.PlanTable(rooms);
        RoomController controller;
        if (table.TryGetValue(room.Id, out controller))
        {
            controller.Destroy();
            table.Remove(room.Id);
        }
        if (DecorateMenuModel.curSelectRoomId == room.Id)
        {
            DecorateMenuModel.curSelectRoomId = null;
        }
        Singleton<OperationHandler>.Instance.AddHandleDic(room.Id, new OperationHandler.Param(room, OperationHandler.HouseStruct.Room, OperationHandler.Operation.Delete));
    }

    /// <summary>
    /// Deletes a room with the walls no other room uses, their doorways and the vertices left
    /// without walls, as one undo step.
    /// </summary>
    public void ExecuteDelete(PlanRoom room)
    {
        if (room == null) return;
        var plan = HousePlanHelper.Plan;
        var removed = new HousePlan
        {
            Rooms = new List<PlanRoom> { room },
            Walls = new List<Wall>(),
            Doorways = new List<Doorway>(),
            Vertexs = new List<Vertex>()
        };
        foreach (var wall in room.Walls)
        {
            if (!plan.Rooms.Exists(r => r != room && r.Walls != null && r.Walls.Contains(wall)))
            {
                removed.Walls.Add(wall);
                removed.Doorways.AddRange(plan.Doorways.FindAll(d => d.WallId == wall.Id));
            }
        }
        foreach (var id in room.VertexIds)
        {
            if (!plan.Walls.Exists(w => !removed.Walls.Contains(w) && (w.StartId == id || w.EndId == id)))
            {
                var v = plan.GetVertex(id);
                if (v != null) removed.Vertexs.Add(v);
            }
        }
        Singleton<DataGenerator>.Instance.ExecuteDelete(removed);
    }

    /// <summary>
    /// The floor inside the room's walls: each wall line moved inwards by half its width, the
    /// corners where the moved lines meet.
    /// </summary>
    public List<Vector2> GetRoomInner(PlanRoom room)
    {
        var result = new List<Vector2>();
        if (room == null || room.VertexIds == null || room.VertexIds.Count < 3) return result;
        int n = room.VertexIds.Count;
        Vector2[] points = Singleton<DataGenerator>.Instance.RoomPoints(room).ToArray();
        bool ccw = GraphHelper.SignedArea(points) > 0f;
        var starts = new Vector2[n];
        var ends = new Vector2[n];
        for (int i = 0; i < n; i++)
        {
            Vector2 a = points[i];
            Vector2 b = points[(i + 1) % n];
            float width = WallWidth(room, room.VertexIds[i], room.VertexIds[(i + 1) % n]);
            Vector2 dir = (b - a).normalized;
            Vector2 inward = ccw ? new Vector2(-dir.y, dir.x) : new Vector2(dir.y, -dir.x);
            starts[i] = a + inward * (width * 0.5f);
            ends[i] = b + inward * (width * 0.5f);
        }
        for (int i = 0; i < n; i++)
        {
            int prev = (i - 1 + n) % n;
            Vector2 cross = MyMathf.LineCrossPoint(starts[prev], ends[prev], starts[i], ends[i]);
            result.Add(cross == GlobalValue.initVec2 ? starts[i] : cross);
        }
        return result;
    }

    /// <summary>
    /// Shows or hides the room floors of the current plan on the drawing.
    /// </summary>
    public void RenderEnable(bool enable)
    {
        foreach (var room in HousePlanHelper.PlanTable(rooms).Values)
        {
            room.SetRender(enable);
        }
    }

    /// <summary>
    /// Shows or hides the wall faces of a room in 3D (while a shape is edited on it). PolyLofting
    /// passes its ceiling's name (ceiling_&lt;room id&gt;), true at start and false at end, which
    /// matches no room; matched, the end would leave the room's faces hidden.
    /// </summary>
    public void RoomWallActive(string roomId, bool active)
    {
        var room = HousePlanHelper.Plan.Rooms.Find(r => r.Id == roomId);
        if (room == null || room.WallSurfaces == null) return;
        Dictionary<string, WallSurfacesController> faces;
        if (!Singleton<WallManager>.Instance.wallSurfaces.TryGetValue(HousePlanHelper.PlanInfo.Id, out faces)) return;
        foreach (var face in room.WallSurfaces)
        {
            WallSurfacesController controller;
            if (faces.TryGetValue(face.Id, out controller) && controller.Obj)
            {
                controller.Obj.SetActive(active);
            }
        }
    }

    private static float WallWidth(PlanRoom room, string a, string b)
    {
        if (room.Walls != null)
        {
            foreach (var wall in room.Walls)
            {
                if ((wall.StartId == a && wall.EndId == b) || (wall.StartId == b && wall.EndId == a))
                {
                    return wall.Width;
                }
            }
        }
        var planWall = HousePlanHelper.Plan.GetWall(a, b);
        return planWall != null ? planWall.Width : DrawHelper.Width;
    }
}

/// <summary>
/// 2D object of one room: its floor inside the walls (for picking and dragging) and its name
/// and area label.
/// </summary>
public class RoomController : ISelect
{
    public PlanRoom Model;
    public GameObject Obj;
    public bool selected;

    private readonly Mesh mesh;
    private readonly MeshRenderer renderer;
    private readonly TextMesh label;
    private bool labelShown = true;

    public string RoomName { get { return Model.Name; } }

    /// <summary>
    /// Area inside the walls, in square metres.
    /// </summary>
    public float Area
    {
        get { return MyMathf.Ploygon_Area(Singleton<RoomManager>.Instance.GetRoomInner(Model).ToArray()); }
    }

    public RoomController(PlanRoom room, GameObject view)
    {
        Model = room;
        Obj = view;
        Obj.layer = GlobalValue.layerTo2D;
        mesh = new Mesh { name = "room" };
        Obj.GetComponent<MeshFilter>().mesh = mesh;
        renderer = Obj.GetComponent<MeshRenderer>();
        renderer.material = new Material(Resources.Load<Material>("Line/Materials/room"));
        renderer.material.color = GlobalValue.roomNameColor;
        var text = new GameObject(GlobalValue.roomName, typeof(TextMesh));
        text.transform.SetParent(Obj.transform, false);
        text.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        text.layer = GlobalValue.layerTo2D;
        label = text.GetComponent<TextMesh>();
        label.anchor = TextAnchor.MiddleCenter;
        UpdateView();
    }

    /// <summary>
    /// Rebuilds the floor and the label from the plan.
    /// </summary>
    public void UpdateView()
    {
        Vector2[] inner = Singleton<RoomManager>.Instance.GetRoomInner(Model).ToArray();
        var vertices = new Vector3[inner.Length];
        for (int i = 0; i < inner.Length; i++)
        {
            vertices[i] = new Vector3(inner[i].x, 6f, inner[i].y);
        }
        mesh.Clear();
        if (vertices.Length >= 3)
        {
            mesh.vertices = vertices;
            // Faces up whichever way the outline runs; an L-shaped room is filled right too.
            mesh.triangles = WELDAREX.Extand.MeshTriangles.Instance.AntiTrianglesList(inner);
            mesh.uv = MyMesh.PloygonUV(vertices);
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
        }
        var collider = Obj.GetComponent<MeshCollider>();
        if (collider == null) collider = Obj.AddComponent<MeshCollider>();
        collider.sharedMesh = mesh;

        Vector2 center = Center(inner);
        Vector2 offset = Model.MidVert != null ? (Vector2)Model.MidVert : Vector2.zero;
        label.transform.position = new Vector3(center.x + offset.x, 6.1f, center.y + offset.y);
        label.text = Model.Name + "\n" + MyMathf.Ploygon_Area(inner).ToString("0.00") + "㎡";
        Model.Size = Size(inner);
    }

    /// <summary>
    /// True when the plan point lies in the room's outline.
    /// </summary>
    public bool PointInRoom(Vector2 point)
    {
        List<Vector2> outline = Singleton<DataGenerator>.Instance.RoomPoints(Model);
        return outline.Count >= 3 && MyMathf.PointInPolygon(point, outline.ToArray());
    }

    /// <summary>
    /// The room's walls were replaced (it was redrawn): its view follows and the 3D house is told.
    /// </summary>
    public void RoomControllerChange()
    {
        UpdateView();
        Singleton<OperationHandler>.Instance.AddHandleDic(Model.Id, new OperationHandler.Param(Model, OperationHandler.HouseStruct.Room, OperationHandler.Operation.Modify));
    }

    /// <summary>
    /// The room's vertices, ready to be dragged together.
    /// </summary>
    public List<Vertex> ParpaerMove()
    {
        var list = new List<Vertex>();
        foreach (var id in Model.VertexIds)
        {
            var vertex = HousePlanHelper.Plan.GetVertex(id);
            if (vertex != null) list.Add(vertex);
        }
        Singleton<DataController>.Instance.PrepareMove(list);
        return list;
    }

    public void Select()
    {
        if (selected)
        {
            UnSelect();
            return;
        }
        SelectCheck(Model.Id);
        selected = true;
        renderer.material.color = GlobalValue.selectAreaColor;
        DecorateMenuModel.curSelectRoomId = Model.Id;
    }

    public void UnSelect()
    {
        selected = false;
        renderer.material.color = GlobalValue.roomNameColor;
        if (DecorateMenuModel.curSelectRoomId == Model.Id)
        {
            DecorateMenuModel.curSelectRoomId = null;
        }
    }

    /// <summary>
    /// Unselects every room of the current plan but the one with id.
    /// </summary>
    public static void SelectCheck(string id)
    {
        Dictionary<string, RoomController> table;
        if (!Singleton<RoomManager>.Instance.rooms.TryGetValue(HousePlanHelper.PlanInfo.Id, out table)) return;
        foreach (var room in table.Values)
        {
            if (room.Model.Id != id && room.selected)
            {
                room.UnSelect();
            }
        }
    }

    /// <summary>
    /// Deletes the room with the walls only it had.
    /// </summary>
    public void Delete()
    {
        Singleton<RoomManager>.Instance.ExecuteDelete(Model);
    }

    /// <summary>
    /// In 3D the floor of the drawing is not drawn; only the house's own floors show.
    /// </summary>
    public void HideSideFace()
    {
        renderer.enabled = false;
    }

    /// <summary>
    /// Decorating: the floor of the drawing is not drawn and, on the 2D layer, is passed over by
    /// the 3D picks, which reach the house's own floors; drawing: it shows the room colour.
    /// </summary>
    public void ChangeFloorShader(bool decorate)
    {
        renderer.enabled = !decorate;
    }

    public void SetRender(bool enable)
    {
        renderer.enabled = enable;
    }

    /// <summary>
    /// Name label shown for the plan drawing (lying flat).
    /// </summary>
    public void Set2DCamera()
    {
        label.gameObject.SetActive(labelShown);
        label.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
    }

    /// <summary>
    /// Name label shown in the bird view (facing the camera).
    /// </summary>
    public void Set3DCamera()
    {
        label.gameObject.SetActive(labelShown);
        if (Camera.main != null)
        {
            label.transform.rotation = Camera.main.transform.rotation;
        }
    }

    /// <summary>
    /// Name label hidden (views without labels).
    /// </summary>
    public void SetNullCamera()
    {
        label.gameObject.SetActive(false);
    }

    public void ShowName(bool show)
    {
        labelShown = show;
        label.gameObject.SetActive(show);
    }

    public void Destroy()
    {
        if (Obj) Object.Destroy(Obj);
    }

    [ActionName("Close")]
    public void CloseView()
    {
        UnSelect();
    }

    [ActionName("Delete")]
    public void DeleteAction()
    {
        ViewHelper.Close();
        Delete();
    }

    /// <summary>
    /// Renames the room (its label and, in 3D, its type).
    /// </summary>
    [ActionName("Name")]
    public void Rename(string name)
    {
        Model.Name = name;
        UpdateView();
        HousePlanHelper.Plan.Changed = true;
        Singleton<OperationHandler>.Instance.AddHandleDic(Model.Id, new OperationHandler.Param(Model, OperationHandler.HouseStruct.Room, OperationHandler.Operation.Modify));
    }

    private static Vector2 Center(Vector2[] inner)
    {
        if (inner.Length == 0) return Vector2.zero;
        Vector2 sum = Vector2.zero;
        foreach (var p in inner) sum += p;
        return sum / inner.Length;
    }

    private static Vector2 Size(Vector2[] inner)
    {
        if (inner.Length == 0) return Vector2.zero;
        Vector2 min, max;
        MyMathf.ExtremePoint(inner, out min, out max);
        return max - min;
    }
}
