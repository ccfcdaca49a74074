using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// Doors and windows of the plans: the doorway data (HousePlanHelper.Plan.Doorways), their 2D
/// widgets and controllers (per plan id), and their openings in the 3D walls.
/// </summary>
public class DoorwayManager : Singleton<DoorwayManager>
{
    /// <summary>
    /// Doorway controllers by plan id, then doorway id.
    /// </summary>
    public Dictionary<string, Dictionary<string, DoorwayController>> doorways;
    /// <summary>
    /// Doorways taken out while their walls are rebuilt, to be put back on the new walls.
    /// </summary>
    public List<Doorway> deleteToCreate;

    protected override void Init()
    {
        doorways = new Dictionary<string, Dictionary<string, DoorwayController>>();
        deleteToCreate = new List<Doorway>();
    }

    /// <summary>
    /// Default size (width, height) and sill of each kind of doorway.
    /// </summary>
    public static Vector3 DefaultSize(DoorwayType type, out float sill)
    {
        switch (type)
        {
            case DoorwayType.双开门: sill = 0f; return new Vector3(1.5f, 2.1f, 0f);
            case DoorwayType.移门: sill = 0f; return new Vector3(1.8f, 2.1f, 0f);
            case DoorwayType.门洞: sill = 0f; return new Vector3(0.9f, 2.1f, 0f);
            case DoorwayType.普通窗: sill = 0.9f; return new Vector3(1.5f, 1.5f, 0f);
            case DoorwayType.落地窗: sill = 0.1f; return new Vector3(1.8f, 2.2f, 0f);
            case DoorwayType.飘窗: sill = 0.5f; return new Vector3(1.8f, 1.6f, 0f);
            case DoorwayType.窗洞: sill = 0.9f; return new Vector3(1.2f, 1.2f, 0f);
            default: sill = 0f; return new Vector3(0.9f, 2.1f, 0f);
        }
    }

    /// <summary>
    /// A new doorway of the given kind on the wall nearest to pos, as one undo step.
    /// </summary>
    public void CreateDoorway(string uid, DoorwayType type, Vector2 pos)
    {
        float sill;
        Vector3 size = DefaultSize(type, out sill);
        Wall wall = NearestWall(pos);
        var doorway = new Doorway
        {
            Id = uid,
            Type = (int)type,
            WallId = wall != null ? wall.Id : string.Empty,
            Position = pos,
            Distance = sill,
            Size = new IVector3(size.x, Mathf.Min(size.y, HousePlanHelper.FloorHeight - 0.1f), wall != null ? wall.Width : DrawHelper.Width),
            Weight = 1000f
        };
        if (wall != null)
        {
            doorway.Position = DoorwayController.OnWall(wall, pos, size.x);
        }
        CreateDoorway(doorway);
        HousePlanHelper.UndoRedo.AddStep(new Step<Doorway>(doorway, CreateDoorway, DeleteDoorway, true));
    }

    /// <summary>
    /// Puts a doorway into the plan (unless there) and makes its widget.
    /// </summary>
    public void CreateDoorway(Doorway doorway)
    {
        if (!HousePlanHelper.Plan.Doorways.Exists(d => d.Id == doorway.Id))
        {
            HousePlanHelper.Plan.Doorways.Add(doorway);
        }
        HousePlanHelper.Plan.Changed = true;
        InstantiateDoorway(doorway);
        if (DeleteDepend.addOperation)
        {
            Singleton<OperationHandler>.Instance.AddHandleDic(doorway.Id, new OperationHandler.Param(doorway, OperationHandler.HouseStruct.Doorway, OperationHandler.Operation.Create));
        }
    }

    /// <summary>
    /// Makes the 2D widget and controller of a doorway of the plan.
    /// </summary>
    public void InstantiateDoorway(Doorway doorway)
    {
        var table = HousePlanHelper.PlanTable(doorways);
        if (table.ContainsKey(doorway.Id))
        {
            table[doorway.Id].UpdateView();
            return;
        }
        var go = new GameObject(doorway.Id, typeof(MeshFilter), typeof(MeshRenderer));
        go.transform.SetParent(Singleton<DataController>.Instance.DoorwayParent, false);
        table.Add(doorway.Id, new DoorwayController(doorway, go));
    }

    /// <summary>
    /// Takes a doorway out of the plan with its widget and its opening in 3D.
    /// </summary>
    public void DeleteDoorway(Doorway doorway)
    {
        if (doorway == null) return;
        HousePlanHelper.Plan.Doorways.RemoveAll(d => d.Id == doorway.Id);
        HousePlanHelper.Plan.Changed = true;
        var table = HousePlanHelper.PlanTable(doorways);
        DoorwayController controller;
        if (table.TryGetValue(doorway.Id, out controller))
        {
            controller.Destroy();
            table.Remove(doorway.Id);
        }
        Transform root = HousePlanHelper.PlanRoot;
        Transform box = root != null ? root.Find(GlobalValue.doorwayBoxsParent + "/" + doorway.Id) : null;
        if (box != null)
        {
            Object.Destroy(box.gameObject);
        }
        if (DeleteDepend.addOperation)
        {
            Singleton<OperationHandler>.Instance.AddHandleDic(doorway.Id, new OperationHandler.Param(doorway, OperationHandler.HouseStruct.Doorway, OperationHandler.Operation.Delete));
        }
    }

    /// <summary>
    /// Before going to 3D: a doorway whose wall was rebuilt is put on the wall it now lies on.
    /// </summary>
    public void DoorwayDepend(Doorway doorway)
    {
        if (HousePlanHelper.Plan.Walls.Exists(w => w.Id == doorway.WallId))
        {
            return;
        }
        Wall wall = NearestWall(doorway.Position);
        if (wall == null) return;
        DoorwayController controller;
        if (HousePlanHelper.PlanTable(doorways).TryGetValue(doorway.Id, out controller))
        {
            controller.ChangeWallId(wall.Id, true);
        }
        else
        {
            doorway.WallId = wall.Id;
        }
    }

    /// <summary>
    /// Makes the doorway's reveal in 3D (the plan's DoorwayBoxs/&lt;id&gt;/box with its "Buttom"
    /// sill and "Top" head faces across the wall) and opens the doorway in the built 3D house (or
    /// queues it for when the house is built).
    /// </summary>
    public void Instantiate3DDoorway(Doorway doorway)
    {
        BuildBox(doorway);
        CutFaces(doorway);
        var plans = ISingleton<PlansManager>.Instance;
        HomePlan home = plans != null ? plans.curplan : null;
        if (home != null && home.planid == HousePlanHelper.PlanInfo.Id && home.housetype.walls.Count > 0)
        {
            home.housetype.OnUpdateDoorWay(doorway.Id, doorway.WallId, DoorwayGetRoomId(doorway.Id));
        }
        else
        {
            Singleton<OperationHandler>.Instance.AddHandleDic(doorway.Id, new OperationHandler.Param(doorway, OperationHandler.HouseStruct.Doorway, OperationHandler.Operation.Modify));
        }
    }

    /// <summary>
    /// Cuts the opening into both faces of its wall face (the room side and the other side) and
    /// rebuilds them; the face's widget list gets the doorway, so it follows the wall's width.
    /// </summary>
    private void CutFaces(Doorway doorway)
    {
        Wall wall = HousePlanHelper.Plan.Walls.Find(w => w.Id == doorway.WallId);
        if (wall == null || string.IsNullOrEmpty(wall.WallFaceId)) return;
        Dictionary<string, WallSurfacesController> faces;
        WallSurfacesController face;
        if (!Singleton<WallManager>.Instance.wallSurfaces.TryGetValue(HousePlanHelper.PlanInfo.Id, out faces)
            || !faces.TryGetValue(wall.WallFaceId, out face))
        {
            return;
        }
        DoorwayController controller;
        HousePlanHelper.PlanTable(doorways).TryGetValue(doorway.Id, out controller);
        if (controller != null)
        {
            if (controller.HoleBk != null) face.polygon_bk.Remove(controller.HoleBk);
            if (controller.HoleFr != null) face.polygon_fr.Remove(controller.HoleFr);
            if (!face.doorways.Contains(controller)) face.doorways.Add(controller);
        }
        Polygon bk = Hole(doorway, face.wallVertArray[1], face.wallVertArray[2]);
        Polygon fr = Hole(doorway, face.wallVertArray[5], face.wallVertArray[4]);
        face.polygon_bk.Add(bk);
        face.polygon_fr.Add(fr);
        if (controller != null)
        {
            controller.HoleBk = bk;
            controller.HoleFr = fr;
        }
        face.CreateWallFace();
    }

    /// <summary>
    /// The opening as a rectangle on the face running from a to b (top corners of the face):
    /// centred on the doorway's place, from its sill up by its height.
    /// </summary>
    public static Polygon Hole(Doorway doorway, Vector3 a, Vector3 b)
    {
        Vector2 start = new Vector2(a.x, a.z);
        Vector2 end = new Vector2(b.x, b.z);
        Vector2 dir = (end - start).normalized;
        Vector2 pos = doorway.Position;
        Vector2 center = start + dir * Vector2.Dot(pos - start, dir);
        float half = (doorway.Size != null ? doorway.Size.X : 0.9f) * 0.5f;
        float bottom = doorway.Distance;
        float top = bottom + (doorway.Size != null ? doorway.Size.Y : 2.1f);
        Vector2 l = center - dir * half;
        Vector2 r = center + dir * half;
        return new Polygon(new[]
        {
            new Vector3(l.x, top, l.y), new Vector3(r.x, top, r.y), new Vector3(r.x, bottom, r.y), new Vector3(l.x, bottom, l.y)
        });
    }

    /// <summary>
    /// The reveal of the opening: a box node with a sill face at the doorway's bottom and a head
    /// face at its top, each spanning the wall's thickness.
    /// </summary>
    private static void BuildBox(Doorway doorway)
    {
        Transform root = HousePlanHelper.PlanRoot;
        if (root == null) return;
        Transform box = DataController.Ensure(root, GlobalValue.doorwayBoxsParent + "/" + doorway.Id + "/box");
        Wall wall = HousePlanHelper.Plan.Walls.Find(w => w.Id == doorway.WallId);
        Vector2 dir = Vector2.right;
        float thickness = doorway.Size != null && doorway.Size.Z > 0f ? doorway.Size.Z : DrawHelper.Width;
        if (wall != null)
        {
            Vector2 a = HousePlanHelper.Plan.GetVertexData(wall.StartId);
            Vector2 b = HousePlanHelper.Plan.GetVertexData(wall.EndId);
            if (Vector2.Distance(a, b) > 0.0001f) dir = (b - a).normalized;
            thickness = wall.Width;
        }
        float width = doorway.Size != null ? doorway.Size.X : 0.9f;
        float height = doorway.Size != null ? doorway.Size.Y : 2.1f;
        Vector2 pos = doorway.Position;
        box.position = new Vector3(pos.x, 0f, pos.y);
        box.rotation = Quaternion.LookRotation(new Vector3(-dir.y, 0f, dir.x), Vector3.up);
        FaceQuad(box, "Buttom", width, thickness, doorway.Distance, true);
        FaceQuad(box, "Top", width, thickness, doorway.Distance + height, false);
    }

    private static void FaceQuad(Transform box, string name, float width, float depth, float y, bool up)
    {
        Transform face = box.Find(name);
        if (face == null)
        {
            face = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer)).transform;
            face.SetParent(box, false);
            face.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
        }
        face.gameObject.layer = GlobalValue.layerToDM;
        float w = width * 0.5f, d = depth * 0.5f;
        var mesh = new Mesh { name = name };
        mesh.vertices = new[] { new Vector3(-w, y, -d), new Vector3(-w, y, d), new Vector3(w, y, d), new Vector3(w, y, -d) };
        mesh.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
        mesh.triangles = up ? new[] { 0, 1, 2, 0, 2, 3 } : new[] { 0, 2, 1, 0, 3, 2 };
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        face.GetComponent<MeshFilter>().mesh = mesh;
        var collider = face.GetComponent<MeshCollider>();
        if (collider == null) collider = face.gameObject.AddComponent<MeshCollider>();
        collider.sharedMesh = mesh;
    }

    /// <summary>
    /// Id of a room the doorway's wall belongs to; empty when none.
    /// </summary>
    public string DoorwayGetRoomId(string doorid)
    {
        var doorway = HousePlanHelper.Plan.Doorways.Find(d => d.Id == doorid);
        if (doorway == null) return string.Empty;
        var room = HousePlanHelper.Plan.Rooms.Find(r => r.Walls != null && r.Walls.Exists(w => w.Id == doorway.WallId));
        return room != null ? room.Id : string.Empty;
    }

    /// <summary>
    /// The plan wall whose centre line is nearest to the point.
    /// </summary>
    public static Wall NearestWall(Vector2 point)
    {
        Wall best = null;
        float bestDistance = float.MaxValue;
        foreach (var wall in HousePlanHelper.Plan.Walls)
        {
            Vector2 a = HousePlanHelper.Plan.GetVertexData(wall.StartId);
            Vector2 b = HousePlanHelper.Plan.GetVertexData(wall.EndId);
            float d = MyMathf.PointToLineSegment(a, b, point);
            if (d < bestDistance)
            {
                bestDistance = d;
                best = wall;
            }
        }
        return best;
    }
}

/// <summary>
/// 2D widget of one door or window: a bar across its wall at its place, turned along the wall.
/// It is dragged along the walls, stays on its wall when the wall moves, and keeps the doorway
/// data (wall, place, size, sill, turn, mirror) up to date.
/// </summary>
public class DoorwayController : ISelect
{
    public Doorway Model;
    public GameObject Obj;
    public bool selected;
    /// <summary>
    /// The opening as cut into the room side and the other side of its wall face.
    /// </summary>
    public Polygon HoleBk;
    public Polygon HoleFr;

    private readonly Mesh mesh;
    private readonly MeshRenderer renderer;
    private Vector2 dragStart;
    private string dragWall;

    public DoorwayController(Doorway doorway, GameObject view)
    {
        Model = doorway;
        Obj = view;
        Obj.layer = GlobalValue.layerTo2D;
        mesh = new Mesh { name = "doorway" };
        Obj.GetComponent<MeshFilter>().mesh = mesh;
        renderer = Obj.GetComponent<MeshRenderer>();
        renderer.material = new Material(Shader.Find("Unlit/Color"));
        renderer.material.color = Color.white;
        UpdateView();
    }

    /// <summary>
    /// The wall the doorway stands in; null when it has none.
    /// </summary>
    public Wall Wall
    {
        get { return HousePlanHelper.Plan.Walls.Find(w => w.Id == Model.WallId); }
    }

    /// <summary>
    /// Redraws the widget at the doorway's place, along its wall.
    /// </summary>
    public void UpdateView()
    {
        Wall wall = Wall;
        Vector2 pos = Model.Position;
        Vector2 dir = Vector2.right;
        float thickness = Model.Size != null && Model.Size.Z > 0f ? Model.Size.Z : DrawHelper.Width;
        if (wall != null)
        {
            Vector2 a = HousePlanHelper.Plan.GetVertexData(wall.StartId);
            Vector2 b = HousePlanHelper.Plan.GetVertexData(wall.EndId);
            if (Vector2.Distance(a, b) > 0.0001f) dir = (b - a).normalized;
            thickness = wall.Width;
        }
        float width = Model.Size != null ? Model.Size.X : 0.9f;
        Vector2 across = new Vector2(-dir.y, dir.x) * (thickness * 0.5f + 0.01f);
        Vector2 along = dir * (width * 0.5f);
        var v = new[]
        {
            pos - along - across, pos + along - across, pos + along + across, pos - along + across
        };
        var vertices = new Vector3[4];
        for (int i = 0; i < 4; i++) vertices[i] = new Vector3(v[i].x, 6.02f, v[i].y);
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
        mesh.triangles = new[] { 0, 2, 1, 0, 3, 2, 0, 1, 2, 0, 2, 3 };
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        var collider = Obj.GetComponent<MeshCollider>();
        if (collider == null) collider = Obj.AddComponent<MeshCollider>();
        collider.sharedMesh = mesh;
    }

    /// <summary>
    /// After its wall moved: the doorway is put back onto the wall, nearest to where it was.
    /// </summary>
    public void FollowWall()
    {
        Wall wall = Wall;
        if (wall == null) return;
        Model.Position = OnWall(wall, Model.Position, Model.Size != null ? Model.Size.X : 0f);
        UpdateView();
        HousePlanHelper.Plan.Changed = true;
    }

    /// <summary>
    /// Moves the doorway into another wall; with dock it is put onto that wall's line.
    /// </summary>
    public void ChangeWallId(string wallId, bool dock)
    {
        Model.WallId = wallId;
        if (dock)
        {
            FollowWall();
        }
        else
        {
            UpdateView();
        }
        Modified();
    }

    /// <summary>
    /// Sill height (distance of the bottom from the floor).
    /// </summary>
    public void Distance(float value)
    {
        Model.Distance = Mathf.Max(0f, value);
        Modified();
    }

    /// <summary>
    /// Fits the doorway under a new wall height (its top at most 0.1 below) and back onto its
    /// wall.
    /// </summary>
    public void SetDockPosition(float wallHeight)
    {
        if (Model.Size != null && Model.Size.Y > wallHeight - 0.1f && Model.Size.Y - (wallHeight - 0.1f) <= 0.05f)
        {
            Model.Size.Y = wallHeight - 0.1f;
        }
        FollowWall();
        Modified();
    }

    /// <summary>
    /// Wall thickness of the doorway's wall changed.
    /// </summary>
    public void SetWidgetWidth(float width)
    {
        if (Model.Size != null) Model.Size.Z = width;
        UpdateView();
    }

    /// <summary>
    /// A quarter turn further (four make a full turn).
    /// </summary>
    public void Rotate()
    {
        Model.AngleRotate = (Model.AngleRotate + 1) % 4;
        UpdateView();
        Modified();
    }

    /// <summary>
    /// Start of a drag of the widget.
    /// </summary>
    public void ParpaerMove()
    {
        dragStart = Model.Position;
        dragWall = Model.WallId;
    }

    /// <summary>
    /// During a drag: the doorway goes to the wall point under the mouse.
    /// </summary>
    public void UpdatePosition()
    {
        Camera camera = CameraControl.Instance.GetCamera(CameraView.LayoutView);
        if (camera == null) return;
        Vector3 world = camera.ScreenToWorldPoint(Input.mousePosition);
        MoveTo(new Vector2(world.x, world.z));
    }

    /// <summary>
    /// Puts the doorway on the wall nearest to point, at the wall point nearest to it.
    /// </summary>
    public void MoveTo(Vector2 point)
    {
        Wall wall = DoorwayManager.NearestWall(point);
        if (wall == null) return;
        Model.WallId = wall.Id;
        Model.Position = OnWall(wall, point, Model.Size != null ? Model.Size.X : 0f);
        UpdateView();
    }

    /// <summary>
    /// End of a drag: the move becomes an undo step and the 3D door follows.
    /// </summary>
    public void MoveEndAction()
    {
        Vector2 from = dragStart;
        string fromWall = dragWall;
        Vector2 to = Model.Position;
        string toWall = Model.WallId;
        Doorway doorway = Model;
        if (!string.IsNullOrEmpty(fromWall) && (from != to || fromWall != toWall))
        {
            HousePlanHelper.UndoRedo.AddStep(new Step<Doorway>(doorway, d => Place(d, to, toWall), d => Place(d, from, fromWall), true));
        }
        Modified();
        EventDispatcher.TriggerEvent(MyEventType.DooywayMove, Model.Id, Model.WallId, Singleton<DoorwayManager>.Instance.DoorwayGetRoomId(Model.Id));
    }

    /// <summary>
    /// Deletes the doorway, as one undo step.
    /// </summary>
    public void Delete()
    {
        Doorway doorway = Model;
        var manager = Singleton<DoorwayManager>.Instance;
        manager.DeleteDoorway(doorway);
        HousePlanHelper.UndoRedo.AddStep(new Step<Doorway>(doorway, manager.DeleteDoorway, manager.CreateDoorway, true));
    }

    public void Select()
    {
        if (selected)
        {
            UnSelect();
            return;
        }
        selected = true;
        renderer.material.color = GlobalValue.selectWallColor;
    }

    public void UnSelect()
    {
        selected = false;
        renderer.material.color = Color.white;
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

    [ActionName("Rotate")]
    public void RotateAction()
    {
        Rotate();
    }

    [ActionName("Mirror")]
    public void Mirror()
    {
        Model.Mirror = !Model.Mirror;
        Modified();
    }

    [ActionName("Width")]
    public void Width(float value)
    {
        Model.Size.X = value;
        FollowWall();
        Modified();
    }

    [ActionName("Height")]
    public void Height(float value)
    {
        Model.Size.Y = Mathf.Min(value, HousePlanHelper.FloorHeight - 0.1f - Model.Distance);
        Modified();
    }

    [ActionName("Distance")]
    public void DistanceAction(float value)
    {
        Distance(value);
    }

    /// <summary>
    /// The point of the wall's centre line nearest to point, kept far enough from the ends for a
    /// doorway of the given width.
    /// </summary>
    public static Vector2 OnWall(Wall wall, Vector2 point, float width)
    {
        Vector2 a = HousePlanHelper.Plan.GetVertexData(wall.StartId);
        Vector2 b = HousePlanHelper.Plan.GetVertexData(wall.EndId);
        float length = Vector2.Distance(a, b);
        if (length < 0.0001f) return a;
        Vector2 dir = (b - a) / length;
        float t = Vector2.Dot(point - a, dir);
        float margin = Mathf.Min(width * 0.5f, length * 0.5f);
        t = Mathf.Clamp(t, margin, length - margin);
        return a + dir * t;
    }

    private static void Place(Doorway doorway, Vector2 position, string wallId)
    {
        DoorwayController controller;
        var table = Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id];
        doorway.Position = position;
        doorway.WallId = wallId;
        if (table.TryGetValue(doorway.Id, out controller))
        {
            controller.UpdateView();
            controller.Modified();
        }
    }

    private void Modified()
    {
        HousePlanHelper.Plan.Changed = true;
        Singleton<OperationHandler>.Instance.AddHandleDic(Model.Id, new OperationHandler.Param(Model, OperationHandler.HouseStruct.Doorway, OperationHandler.Operation.Modify));
    }
}
