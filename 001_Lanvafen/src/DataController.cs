using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// 2D editing controller of the plans: makes each plan's node tree under GlobalValue.PlanRoot
/// (vertices, walls, wall faces, rooms, doorways, structural parts, paving, model editor), finds
/// the controller of a clicked object, and carries out the drags of vertices, corners, walls and
/// rooms with their undo steps.
/// </summary>
public class DataController : Singleton<DataController>
{
    /// <summary>
    /// Set while running inside the editor tool rather than the player; meshes are then read as
    /// shared meshes.
    /// </summary>
    public static bool executeEditor;

    /// <summary>
    /// Walls drawn as outer walls in 3D (those with a room on at most one side), gathered when
    /// going to decorate.
    /// </summary>
    public static List<WallController> outWall = new List<WallController>();

    /// <summary>
    /// Snap distance while dragging; 0 while left Control is held.
    /// </summary>
    public float alignRange = 0.3f;

    /// <summary>
    /// Plan whose node tree the parent properties point into.
    /// </summary>
    public string CurPlanId { get; set; }

    // Start positions of the vertices being moved, kept for the undo step and the validity check.
    private readonly Dictionary<string, Vector2> moveStart = new Dictionary<string, Vector2>();
    private readonly List<Vertex> moving = new List<Vertex>();
    private Vertex angleVertex;
    private Vertex angleNeighbourX;
    private Vertex angleNeighbourY;
    private Vector2 edgeNormal;
    private MoveStep lastMove;
    private int historyAfterMove;

    protected override void Init()
    {
        CurPlanId = string.Empty;
    }

    #region node tree

    public Transform VertexsParent { get { return Part(GlobalValue.vertexsParent); } }
    public Transform WallsParent { get { return Part(GlobalValue.wallsParent); } }
    public Transform WallSurfacesParent { get { return Part(GlobalValue.wallsSurfacesParent); } }
    public Transform RoomsParent { get { return Part(GlobalValue.roomsParent); } }
    public Transform DoorwayParent { get { return Part(GlobalValue.doorwaysParent); } }
    public Transform StructuralPartParent { get { return Part(GlobalValue.structuralPartParent); } }
    public Transform AreasParent { get { return Part(GlobalValue.pavingAreasParent + "/" + GlobalValue.areasParent); } }
    public Transform AreaSidesParent { get { return Part(GlobalValue.pavingAreasParent + "/" + GlobalValue.areaEdgesParent); } }
    public Transform AreaVertexsParent { get { return Part(GlobalValue.pavingAreasParent + "/" + GlobalValue.areaVertexsParent); } }
    public Transform ProBuilderParent { get { return Part(GlobalValue.proBuilderParent); } }
    public Transform BuilderAreaParent { get { return Part(GlobalValue.builderAreasParent); } }

    /// <summary>
    /// World-space canvas of the model editor's on-screen widgets.
    /// </summary>
    public Transform BuilderUICanvas
    {
        get
        {
            Transform canvas = Part(GlobalValue.builderUICanvas);
            if (canvas != null && !canvas.GetComponent<Canvas>())
            {
                var c = canvas.gameObject.AddComponent<Canvas>();
                c.renderMode = RenderMode.WorldSpace;
                c.worldCamera = Camera.main;
            }
            return canvas;
        }
    }

    /// <summary>
    /// Makes the node tree and the controller tables of a plan (once) and makes it the current
    /// one. An empty id only prepares the tables.
    /// </summary>
    public void CheckInit(string planId)
    {
        if (string.IsNullOrEmpty(planId))
        {
            return;
        }
        CurPlanId = planId;
        Transform root = GlobalValue.PlanRoot.Find(planId);
        if (root == null)
        {
            root = new GameObject(planId).transform;
            root.SetParent(GlobalValue.PlanRoot, false);
        }
        foreach (string part in new[]
        {
            GlobalValue.vertexsParent, GlobalValue.wallsParent, GlobalValue.wallsSurfacesParent, GlobalValue.roomsParent,
            GlobalValue.doorwaysParent, GlobalValue.doorwayBoxsParent, GlobalValue.structuralPartParent, GlobalValue.pavingAreasParent,
            GlobalValue.pavingAreasParent + "/" + GlobalValue.areasParent, GlobalValue.pavingAreasParent + "/" + GlobalValue.areaEdgesParent,
            GlobalValue.pavingAreasParent + "/" + GlobalValue.areaVertexsParent, GlobalValue.proBuilderParent,
            GlobalValue.builderAreasParent, GlobalValue.builderUICanvas
        })
        {
            Ensure(root, part);
        }
        HousePlanHelper.PlanTable(Singleton<OperationHandler>.Instance.HandleDic, planId);
        HousePlanHelper.PlanTable(Singleton<VertexManager>.Instance.vertexs, planId);
        HousePlanHelper.PlanTable(Singleton<WallManager>.Instance.walls, planId);
        HousePlanHelper.PlanTable(Singleton<WallManager>.Instance.wallSurfaces, planId);
        HousePlanHelper.PlanTable(Singleton<RoomManager>.Instance.rooms, planId);
        HousePlanHelper.PlanTable(Singleton<DoorwayManager>.Instance.doorways, planId);
        HousePlanHelper.PlanTable(Singleton<StructuralPartManager>.Instance.parts, planId);
        HousePlanHelper.PlanTable(Singleton<PavingAreaManager>.Instance.areas, planId);
        HousePlanHelper.PlanTable(Singleton<PavingAreaManager>.Instance.changeAreas, planId);
    }

    /// <summary>
    /// The controller of a 2D object, from its name and its parent's name; null when unknown.
    /// </summary>
    public ISelect GetSelect(string name, string parentName)
    {
        string planId = HousePlanHelper.PlanInfo.Id;
        if (parentName == GlobalValue.vertexsParent)
        {
            return Find(Singleton<VertexManager>.Instance.vertexs, planId, name);
        }
        if (parentName == GlobalValue.wallsParent)
        {
            return Find(Singleton<WallManager>.Instance.walls, planId, name);
        }
        if (parentName == GlobalValue.wallsSurfacesParent)
        {
            return Find(Singleton<WallManager>.Instance.wallSurfaces, planId, name);
        }
        if (parentName == GlobalValue.roomsParent)
        {
            return Find(Singleton<RoomManager>.Instance.rooms, planId, name);
        }
        if (parentName == GlobalValue.doorwaysParent)
        {
            return Find(Singleton<DoorwayManager>.Instance.doorways, planId, name);
        }
        if (parentName == GlobalValue.structuralPartParent)
        {
            return Find(Singleton<StructuralPartManager>.Instance.parts, planId, name);
        }
        return null;
    }

    /// <summary>
    /// Shows the drawing widgets (vertices, walls, rooms, doorways, parts) for drawing, or hides
    /// them for decorating; wall faces stay.
    /// </summary>
    public void SelectView(bool draw)
    {
        foreach (Transform t in new[] { VertexsParent, WallsParent, RoomsParent, DoorwayParent, StructuralPartParent })
        {
            if (t == null) continue;
            foreach (Transform child in t)
            {
                foreach (var r in child.GetComponentsInChildren<Renderer>(true))
                {
                    if (r.gameObject.layer == GlobalValue.layerTo2D)
                    {
                        r.enabled = draw && (t != VertexsParent);
                    }
                }
            }
        }
        if (draw)
        {
            Singleton<VertexManager>.Instance.SetCollider(true);
        }
    }

    /// <summary>
    /// Room name labels are shown for the selected plan only.
    /// </summary>
    public void SelectPlanChangeRoomName(string planId)
    {
        foreach (var plan in Singleton<RoomManager>.Instance.rooms)
        {
            foreach (var room in plan.Value.Values)
            {
                room.ShowName(plan.Key == planId);
            }
        }
    }

    #endregion

    #region refresh

    /// <summary>
    /// Brings every 2D object of the current plan in line with the plan data.
    /// </summary>
    public void UpdateData()
    {
        if (HousePlanHelper.PlanInfo == null) return;
        string planId = HousePlanHelper.PlanInfo.Id;
        HousePlanHelper.FillData();
        Dictionary<string, VertexController> vertexs;
        if (Singleton<VertexManager>.Instance.vertexs.TryGetValue(planId, out vertexs))
        {
            foreach (var v in vertexs.Values) v.UpdatePosition();
        }
        Dictionary<string, WallController> walls;
        if (Singleton<WallManager>.Instance.walls.TryGetValue(planId, out walls))
        {
            foreach (var w in walls.Values) w.VertexUpdate();
        }
        UpdateWallSurfacesData();
        UpdateArea();
        Dictionary<string, DoorwayController> doorways;
        if (Singleton<DoorwayManager>.Instance.doorways.TryGetValue(planId, out doorways))
        {
            foreach (var d in doorways.Values) d.UpdateView();
        }
    }

    /// <summary>
    /// Wall face objects follow the rooms' faces (new ones made, gone ones removed), take the
    /// height, width and type (a low wall gets no cornice in 3D) of their walls again and are
    /// rebuilt.
    /// </summary>
    public void UpdateWallSurfacesData()
    {
        if (HousePlanHelper.PlanInfo == null) return;
        var wallManager = Singleton<WallManager>.Instance;
        Dictionary<string, WallSurfacesController> faces;
        if (!wallManager.wallSurfaces.TryGetValue(HousePlanHelper.PlanInfo.Id, out faces)) return;
        List<Wall> current = HousePlanHelper.AllWallSurfaces();
        var ids = new HashSet<string>();
        foreach (var face in current)
        {
            ids.Add(face.Id);
            if (!faces.ContainsKey(face.Id) && WallSurfacesParent != null)
            {
                wallManager.InstantiateWallSurfaces(face);
            }
        }
        foreach (var id in new List<string>(faces.Keys))
        {
            if (!ids.Contains(id))
            {
                wallManager.DeleteWallSurface(id);
            }
        }
        foreach (var wall in HousePlanHelper.Plan.Walls)
        {
            WallSurfacesController face;
            if (!string.IsNullOrEmpty(wall.WallFaceId) && faces.TryGetValue(wall.WallFaceId, out face))
            {
                face.Model.Height = wall.Height;
                face.Model.Width = wall.Width;
                face.Model.Type = wall.Type;
            }
        }
        foreach (var face in faces.Values)
        {
            face.VertexUpdate();
        }
    }

    /// <summary>
    /// Room floors, outlines and labels follow the moved walls.
    /// </summary>
    public void UpdateArea()
    {
        if (HousePlanHelper.PlanInfo == null) return;
        Dictionary<string, RoomController> rooms;
        if (!Singleton<RoomManager>.Instance.rooms.TryGetValue(HousePlanHelper.PlanInfo.Id, out rooms)) return;
        foreach (var room in rooms.Values)
        {
            room.UpdateView();
        }
    }

    /// <summary>
    /// New storey height: walls at the old height follow it, doorways are fitted under it.
    /// </summary>
    public void UpdateFloorHeight(float height)
    {
        float old = HousePlanHelper.FloorHeight;
        foreach (var wall in HousePlanHelper.Plan.Walls)
        {
            if (wall.Height == old || wall.Height > height)
            {
                WallController controller;
                if (Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].TryGetValue(wall.Id, out controller))
                {
                    controller.UpdateHeight(height);
                }
                else
                {
                    wall.Height = height;
                }
            }
        }
        HousePlanHelper.FloorHeight = height;
        UpdateWallSurfacesData();
        foreach (var doorway in HousePlanHelper.Plan.Doorways.ToArray())
        {
            DoorwayController controller;
            if (!Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id].TryGetValue(doorway.Id, out controller)) continue;
            controller.SetDockPosition(height);
            if (doorway.Size.Y - (height - 0.1f) > 0.05f)
            {
                controller.Delete();
            }
            else if (doorway.Size.Y + doorway.Distance > height - 0.1f)
            {
                controller.Distance(height - 0.1f - doorway.Size.Y);
            }
        }
    }

    /// <summary>
    /// Collects the walls drawn as outer walls in 3D: those not between two rooms. Walls in no
    /// room at all get the storey height.
    /// </summary>
    public void CheckAloneWall()
    {
        outWall = new List<WallController>();
        foreach (var wall in HousePlanHelper.Plan.Walls)
        {
            int rooms = HousePlanHelper.Plan.Rooms.FindAll(r => r.Walls != null && r.Walls.Contains(wall)).Count;
            WallController controller;
            if (!Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].TryGetValue(wall.Id, out controller)) continue;
            if (rooms == 0 && wall.Height <= 0f)
            {
                controller.UpdateHeight(HousePlanHelper.FloorHeight);
            }
            if (rooms < 2)
            {
                controller.outWallArray = new Vector3[4];
                outWall.Add(controller);
            }
        }
    }

    /// <summary>
    /// Two outer walls meeting at a vertex: their outer faces are cut to meet in one corner.
    /// </summary>
    public void CheckOutWall(int i, int j)
    {
        if (i < 0 || j < 0 || i >= outWall.Count || j >= outWall.Count) return;
        WallController a = outWall[i];
        WallController b = outWall[j];
        string shared = null;
        if (a.Model.StartId == b.Model.StartId || a.Model.StartId == b.Model.EndId) shared = a.Model.StartId;
        else if (a.Model.EndId == b.Model.StartId || a.Model.EndId == b.Model.EndId) shared = a.Model.EndId;
        if (shared == null) return;
        Vector2 corner = HousePlanHelper.Plan.GetVertexData(shared);
        Vector2 pa, qa, pb, qb;
        a.OuterLine(out pa, out qa);
        b.OuterLine(out pb, out qb);
        Vector2 cross = MyMathf.LineCrossPoint(pa, qa, pb, qb);
        if (cross == GlobalValue.initVec2 || Vector2.Distance(cross, corner) > Mathf.Max(a.Model.Width, b.Model.Width) * 2f)
        {
            return;
        }
        a.SetOuterEnd(shared, cross);
        b.SetOuterEnd(shared, cross);
    }

    #endregion

    #region drags

    /// <summary>
    /// True when the vertex is the corner of two square walls (one along x, one along y): it is
    /// then dragged as a corner, its neighbours sliding so both walls stay square.
    /// </summary>
    public bool CheckVertexOrAngleMove(string vertexId)
    {
        angleVertex = HousePlanHelper.Plan.GetVertex(vertexId);
        angleNeighbourX = angleNeighbourY = null;
        if (angleVertex == null) return false;
        var walls = HousePlanHelper.Plan.Walls.FindAll(w => w.StartId == vertexId || w.EndId == vertexId);
        if (walls.Count != 2) return false;
        foreach (var wall in walls)
        {
            var other = HousePlanHelper.Plan.GetVertex(wall.StartId == vertexId ? wall.EndId : wall.StartId);
            if (other == null) return false;
            if (Mathf.Abs(other.Data.Y - angleVertex.Data.Y) < 0.001f) angleNeighbourX = other;
            else if (Mathf.Abs(other.Data.X - angleVertex.Data.X) < 0.001f) angleNeighbourY = other;
        }
        return angleNeighbourX != null && angleNeighbourY != null;
    }

    public List<Vertex> PrepareAngleMove()
    {
        var list = new List<Vertex>();
        if (angleVertex == null || angleNeighbourX == null || angleNeighbourY == null) return list;
        list.Add(angleVertex);
        list.Add(angleNeighbourX);
        list.Add(angleNeighbourY);
        Remember(list);
        return list;
    }

    /// <summary>
    /// Starts a move of the given vertices (a room drag or a change from a panel).
    /// </summary>
    public void PrepareMove(List<Vertex> vertexs)
    {
        Remember(vertexs);
    }

    public List<Vertex> PrepareVertexMoveSelf(string vertexId)
    {
        var list = new List<Vertex>();
        var vertex = HousePlanHelper.Plan.GetVertex(vertexId);
        if (vertex != null) list.Add(vertex);
        Remember(list);
        return list;
    }

    /// <summary>
    /// The two ends of the dragged wall; the wall then moves across itself only.
    /// </summary>
    public List<Vertex> PrepareEdgeMove(GameObject wallObject)
    {
        var list = new List<Vertex>();
        var wall = HousePlanHelper.Plan.Walls.Find(w => w.Id == wallObject.name);
        if (wall == null)
        {
            Remember(list);
            return list;
        }
        var start = HousePlanHelper.Plan.GetVertex(wall.StartId);
        var end = HousePlanHelper.Plan.GetVertex(wall.EndId);
        if (start != null) list.Add(start);
        if (end != null) list.Add(end);
        Vector2 dir = ((Vector2)end.Data - (Vector2)start.Data).normalized;
        edgeNormal = new Vector2(-dir.y, dir.x);
        Remember(list);
        return list;
    }

    /// <summary>
    /// Puts the dragged vertex at pos.
    /// </summary>
    public void VertexMove(string vertexId, Vector2 pos)
    {
        var vertex = HousePlanHelper.Plan.GetVertex(vertexId);
        if (vertex == null) return;
        SetVertex(vertex, pos);
        RefreshMoved();
    }

    /// <summary>
    /// Puts the dragged corner at pos; its neighbours slide along so the two walls stay square.
    /// </summary>
    public void AngleMove(Vector2 pos)
    {
        if (angleVertex == null) return;
        SetVertex(angleVertex, pos);
        SetVertex(angleNeighbourX, new Vector2(angleNeighbourX.Data.X, pos.y));
        SetVertex(angleNeighbourY, new Vector2(pos.x, angleNeighbourY.Data.Y));
        RefreshMoved();
    }

    /// <summary>
    /// Moves the dragged wall across itself by the part of offset along its normal.
    /// </summary>
    public void EdgeMove(Vector2 offset)
    {
        Vector2 step = edgeNormal * Vector2.Dot(offset, edgeNormal);
        foreach (var vertex in moving)
        {
            Vector2 start;
            if (!moveStart.TryGetValue(vertex.Id, out start)) continue;
            SetVertex(vertex, start + step);
        }
        RefreshMoved();
    }

    /// <summary>
    /// Moves the dragged room (its vertices) by offset from where the drag began.
    /// </summary>
    public void HouseMove(Vector2 offset)
    {
        foreach (var vertex in moving)
        {
            Vector2 start;
            if (!moveStart.TryGetValue(vertex.Id, out start)) continue;
            SetVertex(vertex, start + offset);
        }
        Singleton<StructuralPartManager>.Instance.RoomMove(offset);
        RefreshMoved();
    }

    /// <summary>
    /// Doorways on the walls being moved stay on their walls.
    /// </summary>
    public void EdgeMoveChangeDoorway()
    {
        Dictionary<string, DoorwayController> doorways;
        if (!Singleton<DoorwayManager>.Instance.doorways.TryGetValue(HousePlanHelper.PlanInfo.Id, out doorways)) return;
        foreach (var doorway in HousePlanHelper.Plan.Doorways)
        {
            var wall = HousePlanHelper.Plan.Walls.Find(w => w.Id == doorway.WallId);
            if (wall == null || !MovesWall(wall)) continue;
            DoorwayController controller;
            if (doorways.TryGetValue(doorway.Id, out controller))
            {
                controller.FollowWall();
            }
        }
    }

    /// <summary>
    /// True when the drag left the drawing invalid (a wall too short, or walls crossing), so the
    /// caller takes it back.
    /// </summary>
    public bool InvalidDrag()
    {
        var walls = HousePlanHelper.Plan.Walls;
        foreach (var wall in walls)
        {
            if (Vector2.Distance(HousePlanHelper.Plan.GetVertexData(wall.StartId), HousePlanHelper.Plan.GetVertexData(wall.EndId)) < 0.05f)
            {
                return true;
            }
        }
        for (int i = 0; i < walls.Count; i++)
        {
            if (!MovesWall(walls[i])) continue;
            for (int j = 0; j < walls.Count; j++)
            {
                if (i == j) continue;
                var a = walls[i];
                var b = walls[j];
                if (a.StartId == b.StartId || a.StartId == b.EndId || a.EndId == b.StartId || a.EndId == b.EndId) continue;
                if (MyMathf.LineSegmentIsCross(HousePlanHelper.Plan.GetVertexData(a.StartId), HousePlanHelper.Plan.GetVertexData(a.EndId),
                    HousePlanHelper.Plan.GetVertexData(b.StartId), HousePlanHelper.Plan.GetVertexData(b.EndId)))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// End of a vertex drag: the move becomes one undo step.
    /// </summary>
    public void DragVertexAction(List<Vertex> vertexs)
    {
        AddMoveStep(vertexs);
    }

    /// <summary>
    /// End of a wall drag: the move becomes one undo step.
    /// </summary>
    public void DragWallAction(List<Vertex> vertexs, Vector2 offset)
    {
        AddMoveStep(vertexs);
    }

    /// <summary>
    /// End of a room drag: the move becomes one undo step.
    /// </summary>
    public void DragRoomAction(List<Vertex> vertexs, Vector2 offset)
    {
        AddMoveStep(vertexs);
    }

    /// <summary>
    /// The walls touching the moved vertices, as segments, so the drawing can be worked out again
    /// with them.
    /// </summary>
    public List<MyVector2<Vector2>> AfterMove()
    {
        var result = new List<MyVector2<Vector2>>();
        foreach (var wall in HousePlanHelper.Plan.Walls)
        {
            if (MovesWall(wall))
            {
                result.Add(new MyVector2<Vector2>(HousePlanHelper.Plan.GetVertexData(wall.StartId), HousePlanHelper.Plan.GetVertexData(wall.EndId)));
            }
        }
        return result;
    }

    public void MoveInfoClear()
    {
        // Steps recorded after the drag (the drawing worked out again) take the drag with them.
        if (lastMove != null && HousePlanHelper.UndoRedo.HistoryCount() > historyAfterMove)
        {
            lastMove.keyframe = false;
        }
        lastMove = null;
        moving.Clear();
        moveStart.Clear();
        angleVertex = angleNeighbourX = angleNeighbourY = null;
        edgeNormal = Vector2.zero;
    }

    #endregion

    #region helpers

    private Transform Part(string path)
    {
        string planId = string.IsNullOrEmpty(CurPlanId) && HousePlanHelper.PlanInfo != null ? HousePlanHelper.PlanInfo.Id : CurPlanId;
        if (string.IsNullOrEmpty(planId)) return null;
        Transform root = GlobalValue.PlanRoot.Find(planId);
        return root == null ? null : root.Find(path);
    }

    /// <summary>
    /// The node at path ("a/b/c") under root, made (with the nodes on the way) when missing.
    /// </summary>
    public static Transform Ensure(Transform root, string path)
    {
        Transform current = root;
        foreach (string name in path.Split('/'))
        {
            Transform next = current.Find(name);
            if (next == null)
            {
                next = new GameObject(name).transform;
                next.SetParent(current, false);
            }
            current = next;
        }
        return current;
    }

    private static ISelect Find<T>(Dictionary<string, Dictionary<string, T>> tables, string planId, string name) where T : ISelect
    {
        Dictionary<string, T> table;
        T value;
        if (tables != null && tables.TryGetValue(planId, out table) && table.TryGetValue(name, out value))
        {
            return value;
        }
        return null;
    }

    /// <summary>
    /// True when one end of the wall is among the vertices being moved.
    /// </summary>
    private bool MovesWall(Wall wall)
    {
        return moveStart.ContainsKey(wall.StartId) || moveStart.ContainsKey(wall.EndId);
    }

    private void Remember(List<Vertex> vertexs)
    {
        moving.Clear();
        moveStart.Clear();
        foreach (var v in vertexs)
        {
            moving.Add(v);
            moveStart[v.Id] = v.Data;
        }
    }

    private static void SetVertex(Vertex vertex, Vector2 pos)
    {
        vertex.Data.X = pos.x;
        vertex.Data.Y = pos.y;
        Dictionary<string, VertexController> vertexs;
        VertexController controller;
        if (Singleton<VertexManager>.Instance.vertexs.TryGetValue(HousePlanHelper.PlanInfo.Id, out vertexs) && vertexs.TryGetValue(vertex.Id, out controller))
        {
            controller.UpdatePosition();
        }
    }

    private void RefreshMoved()
    {
        foreach (var wall in HousePlanHelper.Plan.Walls)
        {
            if (!MovesWall(wall)) continue;
            WallController controller;
            if (Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].TryGetValue(wall.Id, out controller))
            {
                controller.VertexUpdate();
            }
        }
        EdgeMoveChangeDoorway();
        HousePlanHelper.Plan.Changed = true;
    }

    private void AddMoveStep(List<Vertex> vertexs)
    {
        var from = new Dictionary<string, Vector2>();
        var to = new Dictionary<string, Vector2>();
        foreach (var v in vertexs)
        {
            Vector2 start;
            if (!moveStart.TryGetValue(v.Id, out start)) continue;
            from[v.Id] = start;
            to[v.Id] = v.Data;
        }
        if (from.Count == 0) return;
        lastMove = new MoveStep(from, to);
        HousePlanHelper.UndoRedo.AddStep(lastMove);
        historyAfterMove = HousePlanHelper.UndoRedo.HistoryCount();
    }

    /// <summary>
    /// Undo step of a drag: the moved vertices go back to where they were (or again to where
    /// they were put). It undoes on its own, unless the drawing was worked out again after it;
    /// then it is undone together with that.
    /// </summary>
    private class MoveStep : IStep
    {
        private readonly Dictionary<string, Vector2> from;
        private readonly Dictionary<string, Vector2> to;
        public bool keyframe = true;

        public MoveStep(Dictionary<string, Vector2> from, Dictionary<string, Vector2> to)
        {
            this.from = from;
            this.to = to;
        }

        public bool Keyframe()
        {
            return keyframe;
        }

        public void Rollback()
        {
            Apply(from);
        }

        public void Forward()
        {
            Apply(to);
        }

        private static void Apply(Dictionary<string, Vector2> positions)
        {
            foreach (var p in positions)
            {
                var vertex = HousePlanHelper.Plan.GetVertex(p.Key);
                if (vertex != null) SetVertex(vertex, p.Value);
            }
            Singleton<DataController>.Instance.UpdateData();
        }
    }

    #endregion
}
