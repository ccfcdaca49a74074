/*
 * Turns the wall segments in wallList into a house plan and reconciles it with the plan already in
 * HousePlanHelper.Plan. Generate runs the fixed sequence: merge collinear segments, build a Graph,
 * turn its rings into rooms with wall surfaces, then diff against a snapshot (planUp) so unchanged
 * rooms are kept and changed ones keep their doorways and decorated surfaces. The fields graph,
 * plan and planUp carry data from one step to the next, so these calls depend on that order. Each
 * applied change is recorded as an undo step, with DeleteFormPlan and CreateFormPlan as the two
 * opposite actions. The rest of the class is geometry support: snapping points to walls, splitting
 * new segments at crossings, testing whether points lie inside polygons, and a Clipper union that
 * builds outer bounds.
 */
using ClipperLib;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;

public partial class DataGenerator : Singleton<DataGenerator>
{
    /// <summary>
    /// Each entry is a segment whose x and y are its two endpoints. WallListChange and
    /// WallListRemove keep wallWidths aligned index by index with this list.
    /// </summary>
    public List<MyVector2<Vector2> > wallList; //所有来自墙壁的点
    /// <summary>
    /// Holds the same segment values as wallList. When WallListChange or ChangeInnerWallHelper
    /// replaces an entry in wallList, they also replace the matching entry here.
    /// </summary>
    public List<MyVector2<Vector2> > newWallList;  //isGenered==-1的wall;
    public List<float> wallWidths; //墙的厚度序列
    /// <summary>
    /// UpdateAllVertexList fills this list from the plan's vertex coordinates. AddWall appends
    /// crossing points to it when DrawHelper.Type is 0.
    /// </summary>
    private List<Vector2> allVertexList;   //所有的顶点,用来连接一条线上的其他vertex
    /// <summary>
    /// UpdateAllVertexList fills this list with four corners (array indices 1, 2, 4 and 5) of every
    /// wall controller's wallVertArray. AddWall appends crossings to it when DrawHelper.Type is not
    /// 0.
    /// </summary>
    private List<Vector2> innerVertexList;   //特别的
    /// <summary>
    /// MoveUpdate stores here the segments returned by DataController.AfterMove, then adds them
    /// back through AddWall.
    /// </summary>
    private List<MyVector2<Vector2> > moveWallList;

    /// <summary>
    /// Stores the X and Z of each structural part position as a 2D point. UpdateStructuralPartMid
    /// fills it.
    /// </summary>
    public List<Vector2> AllStructuralMid { get; private set; }  //结构构件中点
    /// <summary>
    /// Read-only view of allVertexList. Callers get the live list, which UpdateAllVertexList clears
    /// and refills.
    /// </summary>
    public List<Vector2> AllVertexList{ get
        {
            return allVertexList;
        }
    }

    /// <summary>
    /// Read-only view of innerVertexList. It is rebuilt from wall controller corners after every
    /// DrawDone.
    /// </summary>
    public List<Vector2> InnerVertexList
    {
        get
        {
            return innerVertexList;
        }
    }
    /// <summary>
    /// BuildBound creates a fresh Clipper on every call, so no state carries over between calls.
    /// </summary>
    private ClipperLib.Clipper clipper;
    /// <summary>
    /// CreateGraph sets this, and sets it to null when there is nothing new to build. GraphToPlan
    /// treats null as "no plan".
    /// </summary>
    private Graph graph;//记录所有墙壁——除装修外（即多余的线条都合并）
    /// <summary>
    /// Output of GraphToPlan. It is null when graph is null, and ExecuteAdd then returns without
    /// changing anything.
    /// </summary>
    private HousePlan plan;
    /// <summary>
    /// BuildPlanUp fills this with a list-level copy of the current plan. CheckFormPlan removes
    /// matched rooms, walls, vertices and doorways from it, so whatever is left gets deleted.
    /// ExecuteDelete sets it back to null.
    /// </summary>
    private HousePlan planUp;

    //室内操作记录
    public List<string> changeRoom;   //把室内拓扑结构改变了的
    /// <summary>
    /// changeRoom holds ids of old rooms whose outline changed while they had decorations. This
    /// list holds doorways that CheckFormPlan moved to a new wall id. ChangeUpdate processes both
    /// lists and then clears them.
    /// </summary>
    public List<Doorway> changeDoorway; //门受墙体属性变化影响
    /// <summary>
    /// LoadFormPlan sets this to true when the loaded plan has at least one vertex. Nothing in this
    /// class sets it back to false.
    /// </summary>
    public bool loadBool;

    /// <summary>
    /// CheckFormPlan sets this to the id of the new room that replaced an undecorated room whose
    /// outline changed.
    /// </summary>
    public static string moveChangeRoom;

    /// <summary>
    /// Allocates every list, so the other methods can use them without null checks. graph, plan and
    /// planUp stay null until Generate or ExecuteDelete sets them.
    /// </summary>
    protected override void Init()
    {
        wallList = new List<MyVector2<Vector2> >();
        newWallList = new List<MyVector2<Vector2> >();
        wallWidths = new List<float>();
        allVertexList = new List<Vector2>();
        innerVertexList = new List<Vector2>();
        changeRoom = new List<string>();
        changeDoorway = new List<Doorway>();
        moveWallList = new List<MyVector2<Vector2> >();
        AllStructuralMid = new List<Vector2>();
    }

    /// <summary>
    /// Empties the drawing segment lists and allVertexList only. innerVertexList, changeRoom and
    /// changeDoorway keep their contents.
    /// </summary>
    public void Clear()
    {
        wallList.Clear();
        newWallList.Clear();
        wallWidths.Clear();
        allVertexList.Clear();
    }

    //流程的切入点
    public void Generate()
    {
        // With no pending segments there is nothing to rebuild, and the current plan is left
        // alone. Order matters below: DeleteSameVertex merges collinear pieces before CreateGraph
        // consumes wallList, and ExecuteAdd must apply the plan before the vertex lists and camera
        // are refreshed from HousePlanHelper.Plan.
        if (wallList.Count == 0) return;
        DeleteSameVertex();
        CreateGraph();
        GraphToPlan(graph);
        ExecuteAdd(plan);
        UpdateAllVertexList();
        SetPlanCenter();
        // After the plan changes, structural parts are redrawn and the plan is flagged as changed
        // and modified.
        Singleton<StructuralPartManager>.Instance.DrawUpdate();
        HousePlanHelper.Plan.Changed = true;
        HousePlanHelper.PlanInfo.Modified = true;
    }

    //生成plan计算好的数据数据，用于修改集合数据，然后调用
    public void CreateGraph()
    {

        //删除掉墙
        if (wallList.Count == 0)
        {
            // No segments means no graph. GraphToPlan then produces a null plan, and ExecuteAdd
            // does nothing.
            graph = null;
            GlobalValue._2DParent.GetComponent<LineDraw>().DrawDone();
            return;
        }
        // A single segment that WallManager already reports as a wall adds nothing new, so graph
        // building stops here.
        if(wallList.Count == 1)
        {
            if(Singleton<WallManager>.Instance.IsWall(wallList[0].x, wallList[0].y))
            {
                graph = null;
                GlobalValue._2DParent.GetComponent<LineDraw>().DrawDone();
                return;
            }
        }
        // Builds the graph in three passes: unique endpoints become vertices, each segment becomes
        // an edge between the vertices at its endpoints, and vertices that no edge uses are
        // dropped.
        List<Vertex> vertexList = new List<Vertex>();
        List<Edge> eList = new List<Edge>();

        // Collects endpoints by exact equality first. DeleteSameVertex(points) then merges points
        // closer than 0.01 and rewrites wallList endpoints to the surviving point, so the
        // exact-match Find calls below still locate a vertex for every segment end.
        List<Vector2> points = new List<Vector2>();//顶点List<Vector2>点集合，插入的是中点
        //顶点赋值 用相加方式点集合合并（和上边的deletesamevertex重复使用）
        for (int i = 0, max = wallList.Count; i < max; i++)
        {
            if (!points.Contains(wallList[i].x))
                points.Add(wallList[i].x);
            if (!points.Contains(wallList[i].y))
                points.Add(wallList[i].y);
        }

        DeleteSameVertex(points);
        for (int i = 0, max = points.Count; i < max; i++)
        {
            Vertex s = vertexList.Find(v => v.Data.Equals(points[i]));
            if (s == null)
                vertexList.Add(new Vertex(GUIDUtility.GUID, points[i]));
        }


        //边赋值  边合并以上有效顶点里
        for (int i = 0, max = wallList.Count; i < max; i++)
        {
            // Edges point at the same Vertex objects that were created above. They are looked up
            // by exact coordinate match against the snapped wallList endpoints.
            Vertex s = vertexList.Find(v => v.Data.Equals(wallList[i].x));
            Vertex e = vertexList.Find(v => v.Data.Equals(wallList[i].y));
            eList.Add(new Edge(GUIDUtility.GUID, s, e));
        }

        // The pending segments are consumed here. From this point the data lives only in graph and
        // the lists start empty for the next edit.
        wallList.Clear();
        wallWidths.Clear();
        newWallList.Clear();
        //去除无用顶点 
        vertexList = new List<Vertex>();
        // The vertex list is rebuilt only from edge endpoints, so a point left with no segment
        // does not enter the graph.
        for (int i = 0, max = eList.Count; i < max; i++)
        {
            Vertex s = vertexList.Find(v => v.Data.Equals(eList[i].start.Data));
            if (s == null)
                vertexList.Add(eList[i].start);
            s = vertexList.Find(v => v.Data.Equals(eList[i].end.Data));
            if (s == null)
                vertexList.Add(eList[i].end);
        }


        //构图
        graph = new Graph();
        for (int i = 0; i < vertexList.Count; i++)
        {
            graph.AddVertex(vertexList[i]);
        }
        // Makes each edge endpoint carry the Id of the graph vertex at the same coordinates, so
        // edges and vertices agree on identity before AddEdge.
        for (int i = 0; i < eList.Count; i++)
        {
            for (int j = 0; j < vertexList.Count; j++)
            {
                if (eList[i].start.Data.Equals(vertexList[j].Data))
                {
                    eList[i].start.Id = vertexList[j].Id;
                }
                if (eList[i].end.Data.Equals(vertexList[j].Data))
                {
                    eList[i].end.Id = vertexList[j].Id;
                }
            }
        }
        for (int i = 0; i < eList.Count; i++)//加边
        {
            // Every edge is added with weight 1.
            graph.AddEdge(eList[i].start, eList[i].end, 1);//我的数据合并算法让墙壁没有重复顶点
        }
        //图构造完毕
    }

    /// <summary>
    /// Rooms come first: every ring returned by GraphHelper.GetRings with at least three points and
    /// enough area becomes a Room with its own vertices, walls and merged wall surfaces. After
    /// that, every graph edge not already covered by a plan wall becomes a standalone wall, so open
    /// lines also survive into the plan.
    /// </summary>
    private void GraphToPlan(Graph graph)
    {
        //图结构转为plan结构
        if (graph == null)
        {
            plan = null;
            return;
        }
        // The plan starts empty. Rooms, walls and vertices are only added below.
        plan = new HousePlan();

        //基础虚线处理
        plan.Vertexs = new List<Vertex>();
        plan.Walls = new List<Wall>();
        plan.Rooms = new List<Lanvafen.MelvoVio.Models.Room>();
        plan.Doorways = new List<Doorway>();
        wallList.Clear();

        //房间分界计算
        GraphHelper.RingCallBack callBack = GraphHelper.GetRings(graph);
        //开始生成空间
        //在连线加绘时不生成room，重新添加一个场景
        if (callBack != null && callBack.houseDic != null && callBack.houseDic.Count > 0)
        {
            // houseDic and callBack.ids are indexed together, so room i receives ring id i.
            for (int i = 0, max = callBack.houseDic.Count; i < max; i++)
            {
                // Fewer than three points cannot enclose an area.
                if (callBack.houseDic[i].Length < 3)
                    continue;
                List<string> newPointId = new List<string>();
                //横坐标统一了
                var realVertexs = new List<Vertex>();      //没被已有点覆盖的点集合
                // nVertexs holds the new vertices of this ring. They are added to the plan only if
                // the ring passes the area check.
                var nVertexs = new List<Vertex>();

                // 这些重合的点应该是作房间的时候覆盖的
                for (int vertexIndex = 0, vertexMax = callBack.houseDic[i].Length; vertexIndex < vertexMax; vertexIndex++)
                {
                    Vector2 v = callBack.houseDic[i][vertexIndex];
                    // As the two branches below are written, every ring point gets a fresh Vertex
                    // with a new GUID, whether or not HousePlanHelper.Plan already has a vertex at
                    // those coordinates.
                    Vertex targetVertex;
                    //不需要判断是否存在墙的中线
                    Vertex possibleVertex = HousePlanHelper.Plan.Vertexs.Find(
                        // 也是重合点
                        ver => ver.Data.Equals(v));

                    //有墙顶点同坐标
                    string newId = string.Empty;
                    //并不存在
                    if (possibleVertex == null || HousePlanHelper.IsRoomVertex(possibleVertex))
                    {
                        //把有重合点的新房间点变成方的和墙一样
                        //此时房间点与其他房间重合
                        newId = GUIDUtility.GUID;
                        targetVertex = new Vertex(newId, v);
                        nVertexs.Add(targetVertex);
                    }
                    else if (possibleVertex != null && !HousePlanHelper.IsRoomVertex(possibleVertex))
                    {
                        //新创建的点替换原来的点
                        newId = GUIDUtility.GUID;
                        targetVertex = new Vertex(newId, v);
                        nVertexs.Add(targetVertex);
                        //此时把已经创建的房间内的坐标提前离开
                    }
                    else
                    {
                        //直接覆盖
                        newId = possibleVertex.Id;
                        targetVertex = possibleVertex;
                    }
                    realVertexs.Add(targetVertex);
                    newPointId.Add(newId);
                }

                // Rings with area under 0.05 are skipped together with their vertices. For
                // example, a 0.2 by 0.2 square has area 0.04 and produces no room.
                List<Vector2> v2s = new List<Vector2>();
                foreach (var nv in nVertexs)
                    v2s.Add(nv.Data);
                //记录所有房间的点
                if (MyMathf.Ploygon_Area(v2s.ToArray()) < 0.05f)
                {
                    continue;
                }

                //使用新点
                plan.Vertexs.AddRange(nVertexs);


                //边创建(创建的是里墙面)
                var walls = new List<Wall>();
                // Walks the ring edges in order, so room.Walls follows the same order as
                // VertexIds.
                for (int vertexIndex = 0, vertexMax = callBack.houseDic[i].Length; vertexIndex < vertexMax; vertexIndex++)
                {
                    // Wraps to close the ring. With 4 points, index 3 pairs with index 0.
                    int next = (vertexIndex + 1) % vertexMax;
                    Wall wall;
                    //唯一的修改处： 墙的位置放置已有的墙壁
                    Wall existWall = HousePlanHelper.Plan.Walls.Find
                        // 已经有墙壁，墙的点生成后和Vertexs方法一样
                        // 和::墙::重合
                        (w => (w.StartId == newPointId[vertexIndex] && w.EndId == newPointId[next])
                    || (w.StartId == newPointId[next] && w.EndId == newPointId[vertexIndex]));
                    // Wall ids match in either direction. A missing match, or a match that is a
                    // room wall, produces a new wall with default width and floor height.
                    if (existWall == null || HousePlanHelper.IsRoomWall(existWall))
                    {
                        //墙面创建前直接赋值为标准参数，然后创建墙面时进行获取生成
                        wall = new Wall
                        {
                            Id = GUIDUtility.GUID,
                            StartId = newPointId[vertexIndex],
                            StartVertex = realVertexs[vertexIndex],
                            EndId = newPointId[next],
                            EndVertex = realVertexs[next],
                            Width = DrawHelper.Width,
                            Height = HousePlanHelper.FloorHeight
                        };
                        Wall loadWall;
                        // A current wall whose two ends lie within 0.1 of the new wall's ends, in
                        // either orientation, passes on its width and height. Example: an old wall
                        // from (0,0) to (4,0) with width 0.24 gives that width to a new wall from
                        // (4,0.05) to (0,0).
                        loadWall = HousePlanHelper.Plan.Walls.Find(w =>
                        Vector2.Distance(w.StartVertex.Data, wall.StartVertex.Data) < 0.1f
                        && Vector2.Distance(w.EndVertex.Data, wall.EndVertex.Data) < 0.1f
                        || Vector2.Distance(w.StartVertex.Data, wall.EndVertex.Data) < 0.1f
                        && Vector2.Distance(w.EndVertex.Data, wall.StartVertex.Data) < 0.1f);
                        if (loadWall != null)
                        {
                            wall.Width = loadWall.Width;
                            wall.Height = loadWall.Height;
                        }
                        //避免重复创建
                        plan.Walls.Add(wall);
                    }
                    else
                    {
                        wall = existWall;
                    }
                    if(wall != null)
                    {
                        walls.Add(wall);
                    }
                    //好像只用创建的墙生成墙面,记得处理插入顺序关系
                    //WallSurface用房间内及合并的顶点列表，不加入到总顶点集合里，不会影响最后的显示，所以放外外面进行处理
                    //单独给房间创建一个墙面，后续的禁止创建墙面，在碰撞时创建墙面与墙的关系
                }
                // Builds one surface per wall, merges collinear neighbours with equal width and
                // height, and sets each wall's WallFaceId to its surface.
                List<Wall> wallSurfaces = WallSurfaces(ref walls, newPointId);
                // The room keeps the ring id from GetRings and starts with the default name and a
                // zero MidVert.
                Lanvafen.MelvoVio.Models.Room room = new Lanvafen.MelvoVio.Models.Room
                {
                    Id = callBack.ids[i],
                    VertexIds = newPointId,
                    Walls = walls,
                    WallSurfaces = wallSurfaces,
                    Name = "未命名",
                    MidVert = Vector2.zero
                };
                // Sorts the walls and wall surfaces together after the room is assembled.
                DataManager.SortSides(room.Walls, room.WallSurfaces);
                plan.Rooms.Add(room);
            }
        }

        //桥接剩余的边　空间已经在之前处理完了，即这里包含原来的老空间
        for (int i = 0, max = graph.GetNumOfVertex(); i < max; i++)
        {
            // Visits every unordered vertex pair once (j starts at i + 1) and turns each graph
            // edge into a wall unless one already joins those coordinates.
            for (int j = i + 1; j < max; j++)
            {
                Vertex v = graph.GetVertex(i);
                Vertex w = graph.GetVertex(j);
                if (graph.IsEdge(v, w))
                {
                    //确保原来没有几何
                    bool exists = true;
                    // The exists flag stays true only when no wall in plan joins the same two
                    // coordinates. Each endpoint is looked up in plan first, then in
                    // HousePlanHelper.Plan when plan returns GlobalValue.initVec2.
                    foreach (var e in plan.Walls)
                    {
                        IVector2 startData = plan.GetVertexData(e.StartId);
                        if (startData.Equals(GlobalValue.initVec2))
                        {
                            startData = HousePlanHelper.Plan.GetVertexData(e.StartId);
                        }
                        IVector2 endData = plan.GetVertexData(e.EndId);
                        if (endData.Equals(GlobalValue.initVec2))
                        {
                            endData = HousePlanHelper.Plan.GetVertexData(e.EndId);
                        }
                        if ((startData.Equals(v.Data) && endData.Equals(w.Data)) || (startData.Equals(w.Data) && endData.Equals(v.Data)))
                        {
                            exists = false;
                            break;
                        }
                    }
                    // The bridge wall reuses the graph's own Vertex objects, and Contains prevents
                    // adding a vertex to plan twice.
                    if (exists)   //重新创建的连线不添加，已有的线不创建
                    {
                        if (!plan.Vertexs.Contains(v))
                            plan.Vertexs.Add(v);
                        if (!plan.Vertexs.Contains(w))
                            plan.Vertexs.Add(w);
                        Wall wall = new Wall
                        {
                            Id = GUIDUtility.GUID,
                            StartId = v.Id,
                            StartVertex = v,
                            EndId = w.Id,
                            EndVertex = w,
                            Width = DrawHelper.Width,
                            Height = HousePlanHelper.FloorHeight
                        };
                        Wall loadWall;
                        loadWall = HousePlanHelper.Plan.Walls.Find(wa =>
                        Vector2.Distance(wa.StartVertex.Data, wall.StartVertex.Data) < 0.1f
                        && Vector2.Distance(wa.EndVertex.Data, wall.EndVertex.Data) < 0.1f
                        || Vector2.Distance(wa.StartVertex.Data, wall.EndVertex.Data) < 0.1f
                        && Vector2.Distance(wa.EndVertex.Data, wall.StartVertex.Data) < 0.1f);
                        if (loadWall != null)
                        {
                            wall.Width = loadWall.Width;
                            wall.Height = loadWall.Height;
                        }
                        plan.Walls.Add(wall);
                    }
                }
            }
        }
    }

    //流程单元2 修改外围墙面位置
    private void Proofread(Vertex point, float proofreadValue)
    {
        // Snaps only one axis: X when it is within 0.3 of the value, otherwise Y. Example: X 2.8
        // with value 3 becomes 3 and Y is not checked.
        if (Mathf.Abs(point.Data.X - proofreadValue) < 0.3f)
        {
            point.Data.X = proofreadValue;
            return;
        }
        if (Mathf.Abs(point.Data.Y - proofreadValue) < 0.3f)
        {
            point.Data.Y = proofreadValue;
            return;
        }
    }

    //流程的切出点/加载室内
    //针对二维图生成相应的三维模型
    public void LoadFormPlan(HousePlan housePlan)
    {
        // Builds scene objects in dependency order: vertices, walls, wall surfaces, doorways,
        // rooms, then structural parts. The doorway step looks up walls that WallManager has just
        // registered.
        if (housePlan == null)
            return;

        //清空设计师使用的列表
        HousePlanHelper.FillData();

        //平面图生成
        for (int i = 0, viecount = housePlan.Vertexs.Count; i < viecount; i++)
        {
            // Every plan vertex is instantiated before any wall that refers to it.
            Singleton<VertexManager>.Instance.InstantiateVertex(housePlan.Vertexs[i]);
        }

        //系统编号
        for (int i = 0, wallcount = housePlan.Walls.Count; i < wallcount; i++)
        {
            Singleton<WallManager>.Instance.InstantiateWall(housePlan.Walls[i]);
        }
        //墙面SN
        List<Wall> ws = HousePlanHelper.AllWallSurfaces();
        for (int i = 0, count = ws.Count; i < count; i++)
        {
            Singleton<WallManager>.Instance.InstantiateWallSurfaces(ws[i]);
        }
        if (housePlan.Vertexs.Count > 0)
        {
            loadBool = true;
        }
        for (int i = 0, count = housePlan.Doorways.Count; i < count; i++)
        {
            // For plans saved before version 1.3, doorways of type 10 or above (except 11) whose
            // Distance is 0 are given a Distance of 0.9.
            if (HousePlanHelper.Version < 1.3f && housePlan.Doorways[i].Type >= 10 && housePlan.Doorways[i].Type != 11 && housePlan.Doorways[i].Distance == 0f)
            {
                //将之前的窗进行升级的话， 这里距离地面高度是1.5
                housePlan.Doorways[i].Distance = 0.9f;
            }
            //加载房间之前判断是否存在门所处的墙，不存在就删除门
            if (Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].ContainsKey(housePlan.Doorways[i].WallId))
            {
                // A doorway is created only if its WallId is registered under the current plan id
                // in WallManager.
                Singleton<DoorwayManager>.Instance.InstantiateDoorway(housePlan.Doorways[i]);
            }
            else
            {
                // Orphaned doorways are removed from housePlan. Stepping i and count back keeps
                // the next doorway from being skipped.
                housePlan.Doorways.RemoveAt(i);
                i--;
                count--;
            }
        }

        //房间
        for (int i = 0, count = housePlan.Rooms.Count; i < count; i++)
        {
            // Rooms named "室外空间" are never instantiated here.
            if (housePlan.Rooms[i].Name == "室外空间")
                continue;
            // A room is created only when its vertex count equals its wall count. Otherwise it is
            // deleted, and i and count step back as they would after a removal from
            // housePlan.Rooms.
            if (housePlan.Rooms[i].VertexIds.Count == housePlan.Rooms[i].Walls.Count)
                Singleton<RoomManager>.Instance.InstantiateRoom(housePlan.Rooms[i]);
            else
            {
                Singleton<RoomManager>.Instance.DeleteRoom(housePlan.Rooms[i]);
                i--;
                count--;
            }
        }

        // Missing lists are created on HousePlanHelper.Plan.
        if (housePlan.PavingAreas == null)
            HousePlanHelper.Plan.PavingAreas = new List<PavingArea>();
        if (housePlan.StructuralParts == null)
            HousePlanHelper.Plan.StructuralParts = new List<StructuralPart>();

        for (int i = 0, count = housePlan.StructuralParts.Count; i < count; i++)
        {
            Singleton<StructuralPartManager>.Instance.InstantiateStructuralPart(housePlan.StructuralParts[i]);
        }
        //重新计算
        DrawDone();
        // After DrawDone refreshes the data and vertex lists, polygon assets are loaded.
        HousePlanHelper.LoadPolygonAssets();
    }

    //开始绘制
    //Changed形式
    //不能处理内墙的创建与剔除
    public void CreateFormPlan(HousePlan plan)
    {
        // Serves both as the forward action for a new plan and as the undo of a deletion.
        // changeWall and oldWidth are parallel lists: entry i is a created wall and the width its
        // predecessor had.
        List<Wall> changeWall = new List<Wall>();
        List<float> oldWidth = new List<float>();
        //管理系统ID

        for (int i = 0, count = plan.Vertexs.Count; i < count; i++)
        {
            // Vertices are created before walls, and walls before rooms.
            Singleton<VertexManager>.Instance.CreateVertex(plan.Vertexs[i]);
        }

        for (int i = 0, count = plan.Walls.Count; i < count; i++)
        {
            // Right after each wall is created, CheckWallWidth compares it with the current wall
            // at the same coordinates.
            Singleton<WallManager>.Instance.CreateWall(plan.Walls[i]);

            //比较墙的厚度
            CheckWallWidth(plan.Walls[i], ref changeWall, ref oldWidth);
        }

        //同一个房间有相同的默认装修、，天花板，灯槽
        for (int i = 0, count = plan.Rooms.Count; i < count; i++)
        {
            // Each new room gets five default decoration entries, all keyed by the room id, with
            // the name and code strings shown.
            Singleton<RoomManager>.Instance.CreateRoom(plan.Rooms[i]);
            Singleton<DefaultDecorateManager>.Instance.AddDefaultRoomDecorate(plan.Rooms[i].Id, plan.Rooms[i].Id, plan.Rooms[i].Name, "DM");
            Singleton<DefaultDecorateManager>.Instance.AddDefaultRoomDecorate(plan.Rooms[i].Id, plan.Rooms[i].Id, "天花板", "DD");
            Singleton<DefaultDecorateManager>.Instance.AddDefaultRoomDecorate(plan.Rooms[i].Id, plan.Rooms[i].Id, "灯饰", "DD");
            Singleton<DefaultDecorateManager>.Instance.AddDefaultRoomDecorate(plan.Rooms[i].Id, plan.Rooms[i].Id, "踢脚线", "TJ");
            Singleton<DefaultDecorateManager>.Instance.AddDefaultRoomDecorate(plan.Rooms[i].Id, plan.Rooms[i].Id, "顶角线", "DJ");
        }

        // Width changes are applied only after all rooms exist, by passing the recorded old width
        // to the wall controller's Thickness.
        for (int i = 0, count = changeWall.Count; i < count; i++)
        {
            //宽度变化
            Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][changeWall[i].Id].Thickness(oldWidth[i]);
        }
        //墙面翻倍
        DrawDone();
    }

    //给添加的墙体做对比 装修要调整
    public void CheckFormPlan(HousePlan plan)
    {
        // Pairs each old room in planUp with at most one new room in plan whose wall surfaces line
        // up within 0.1. If the vertex outlines also match, both sides' vertices, walls and
        // doorways are taken out of the lists so the room is neither deleted nor recreated.
        // Otherwise the old room's doorways move to matching new walls, and either the new room
        // inherits the name or the old decorated room takes over the new walls.
        LineDraw.draging = false;
        //确保有值
        if (planUp.Rooms.Count > 0)
        {
            // count and i are adjusted by hand because rooms are removed from planUp.Rooms during
            // the loop.
            for (int i = 0, count = planUp.Rooms.Count; i < count; i++)
            {
                //跳过室外空间，删除没有顶点的空间
                if (planUp.Rooms[i].Name == "室外空间")
                {
                    // Outdoor rooms leave planUp, so they are neither compared nor deleted later
                    // by DeleteFormPlan.
                    planUp.Rooms.RemoveAt(i);
                    i--;
                    count--;
                }
                else
                {

                    // Only the first matching new room is used for each old room, because the
                    // match ends with break.
                    for (int j = 0, tieCount = plan.Rooms.Count; j < tieCount; j++)
                    {
                        // The surface maps are rebuilt for every candidate pair. ComparisonRoom
                        // clears them before filling.
                        Dictionary<Wall, Wall> oldToNew = new Dictionary<Wall, Wall>();
                        Dictionary<Wall, Wall> newToOld = new Dictionary<Wall, Wall>();
                        //判断两个房间数量相等，比较每次获取的方法
                        if (ComparisonRoom(planUp.Rooms[i], plan.Rooms[j], ref oldToNew, ref newToOld))
                        {
                            // The second overload compares vertex positions. Only when they also
                            // match is the room treated as unchanged.
                            if (ComparisonRoom(planUp.Rooms[i], plan.Rooms[j]))
                            {//如果轮廓相同则进行内容转换
                             //删除点和墙
                                foreach (string v in planUp.Rooms[i].VertexIds)
                                {
                                    // Removing inside the loop is safe only because break follows
                                    // immediately.
                                    for (int k = 0, vCount = planUp.Vertexs.Count; k < vCount; k++)
                                    {
                                        //判断是否对顶点集合中被标记的顶点符合
                                        if (v == planUp.Vertexs[k].Id)
                                        {
                                            //删除planUp中顶点集合中的当前值
                                            planUp.Vertexs.Remove(planUp.Vertexs[k]);
                                            //当找到对应的顶点对象删除之后，检测剩下的顶点对象已经没有必要对比了
                                            break;
                                        }
                                    }
                                }
                                // Removing the new room's vertices from plan keeps CreateFormPlan
                                // from duplicating points the old room already owns.
                                foreach (string v in plan.Rooms[j].VertexIds)
                                {
                                    for (int k = 0, vCount = plan.Vertexs.Count; k < vCount; k++)
                                    {
                                        //根据目标顶点对象开始遍历，如果顶点ID发生修改后了
                                        if (v == plan.Vertexs[k].Id)
                                        {
                                            //如果修改后新的和就的顶点一样了，那么就直接删除，避免重复
                                            plan.Vertexs.Remove(plan.Vertexs[k]);
                                            break;
                                        }
                                    }
                                }

                                //删除新的墙壁集合（如果墙壁已经存在）
                                foreach (Wall wall in planUp.Rooms[i].Walls)
                                {
                                    //从记录的墙壁顶点对象集合里面开始依次进行删除
                                    planUp.Walls.Remove(wall);

                                    //删除墙壁上面的门
                                    for (int k = 0, wallCount = planUp.Doorways.Count; k < wallCount; k++)
                                    {
                                        // Doorways on an unchanged wall leave planUp, so
                                        // DeleteFormPlan will not delete them. k and wallCount
                                        // step back after each removal.
                                        if (planUp.Doorways[k].WallId == wall.Id)
                                        {
                                            planUp.Doorways.RemoveAt(k);
                                            k--;
                                            wallCount--;
                                        }
                                    }
                                }
                                // The new room's walls leave plan, so CreateFormPlan will not
                                // build a second copy.
                                foreach (Wall wall in plan.Rooms[j].Walls)
                                {
                                    plan.Walls.Remove(wall);
                                }
                            }
                            else
                            {//如果厘米轮廓都不一样了
                             //去除结构件
                                Singleton<StructuralPartManager>.Instance.ExecuteDeleteStructuralParts(planUp.Rooms[i].Id);
                                //判断装修不为空
                                bool addSurfaceBool = HousePlanHelper.DecorateList(planUp.Rooms[i].Id).Count == 0;
                                // addSurfaceBool, set just above, is true when the old room has no
                                // decorations. Its structural parts were deleted just before that.
                                foreach (Wall wall in planUp.Rooms[i].Walls)
                                {
                                    List<Doorway> doorways = new List<Doorway>();
                                    //比Doorway Select
                                    doorways = HousePlanHelper.Plan.Doorways.FindAll(d => d.WallId == wall.Id);
                                    // newWall stays null unless some new wall has both ends within
                                    // 0.1 of this old wall's ends, in either orientation.
                                    Wall newWall = null; ;
                                    foreach (var w in plan.Rooms[j].Walls)
                                    {
                                        //如果两个轮廓一样
                                        if ((Vector2.Distance(w.StartVertex.Data, wall.StartVertex.Data) < 0.1f
                                        && Vector2.Distance(w.EndVertex.Data, wall.EndVertex.Data) < 0.1f)
                                        || (Vector2.Distance(w.StartVertex.Data, wall.EndVertex.Data) < 0.1f
                                        && Vector2.Distance(w.EndVertex.Data, wall.StartVertex.Data) < 0.1f))
                                        {
                                            newWall = w;
                                            // The new surface that this wall points to takes the
                                            // new wall's width.
                                            plan.Rooms[j].WallSurfaces.Find(f => f.Id == w.WallFaceId).Width = w.Width;
                                            break;
                                        }
                                    }
                                    // Doorways follow their wall: they are moved when a matching
                                    // new wall exists and deleted when none does.
                                    if (doorways.Count > 0)
                                    {
                                        if (newWall != null)
                                        {
                                            //转移之前的门到新墙
                                            string newWallId = newWall.Id;
                                            foreach (var doorway in doorways)
                                            {
                                                string oldWallId = doorway.WallId;
                                                // An undo step is recorded only for undecorated
                                                // rooms. Its forward action moves the doorway to
                                                // newWallId and its undo action moves it back to
                                                // oldWallId, in both cases only if the controller
                                                // still exists.
                                                if (addSurfaceBool)
                                                {
                                                    //添加undo redo
                                                    Step<Doorway> changed = new Step<Doorway>(doorway, r =>
                                                    {
                                                        if (!Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id].ContainsKey(r.Id))
                                                            return;
                                                        Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][r.Id].ChangeWallId(newWallId, true);
                                                        Singleton<OperationHandler>.Instance.AddHandleDic(r.Id, new OperationHandler.Param(r, OperationHandler.HouseStruct.Doorway, OperationHandler.Operation.Modify));
                                                    },
                                                    r =>
                                                    {
                                                        if (!Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id].ContainsKey(r.Id))
                                                            return;
                                                        Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][r.Id].ChangeWallId(oldWallId, true);
                                                        Singleton<OperationHandler>.Instance.AddHandleDic(r.Id, new OperationHandler.Param(r, OperationHandler.HouseStruct.Doorway, OperationHandler.Operation.Modify));
                                                    },
                                                    false
                                                    );
                                                    HousePlanHelper.UndoRedo.AddStep(changed);
                                                }
                                                //修改数值
                                                doorway.WallId = newWall.Id;
                                                // Taking the doorway out of planUp keeps it alive
                                                // through DeleteFormPlan. ChangeUpdate later
                                                // reapplies its new wall id.
                                                planUp.Doorways.Remove(doorway);
                                                //要重新刷新门的位置//在创建一次门就可以了
                                                changeDoorway.Add(doorway);
                                            }
                                        }
                                        else
                                        {
                                            //如果没有可用的墙壁面可以替换
                                            //剔除门
                                            foreach (var doorway in doorways)
                                            {

                                                // With no matching wall left, the old wall's
                                                // doorways are deleted.
                                                Singleton<DoorwayManager>.Instance.DeleteDoorway(doorway);
                                            }
                                        }
                                    }
                                }
                                //非装潢墙面处理
                                if (addSurfaceBool)
                                {
                                    // An undecorated room is simply replaced: the new room takes
                                    // the old name and the j loop ends. The removal at the end of
                                    // this branch is skipped, so the old room stays in planUp and
                                    // is deleted, and the new room stays in plan and is created.
                                    moveChangeRoom = plan.Rooms[j].Id;
                                    plan.Rooms[j].Name = planUp.Rooms[i].Name;
                                    break;
                                }
                                //装潢墙面部分
                                changeRoom.Add(planUp.Rooms[i].Id);
                                //删除重复点点
                                foreach (string id in planUp.Rooms[i].VertexIds)
                                {
                                    // A decorated room is kept as is. Its old vertices leave
                                    // planUp, and its id in changeRoom tells ChangeUpdate to
                                    // refresh it.
                                    planUp.Vertexs.Remove(
                                        planUp.Vertexs.Find(v => v.Id == id));
                                }
                                // The old room's vertex ids and walls are emptied so the new
                                // geometry can be copied in below.
                                planUp.Rooms[i].VertexIds.Clear();
                                //替换新墙
                                for (int k = 0, wallCount = planUp.Rooms[i].Walls.Count; k < wallCount; k++)
                                {
                                    // Old walls are deleted with DeleteWallOnly and leave planUp,
                                    // so DeleteFormPlan does not process them again.
                                    Singleton<WallManager>.Instance.DeleteWallOnly(planUp.Rooms[i].Walls[k]);
                                    planUp.Walls.Remove(planUp.Rooms[i].Walls[k]);
                                }
                                planUp.Rooms[i].Walls.Clear();

                                // New walls are created here directly and leave plan, so
                                // CreateFormPlan does not create them a second time.
                                for (int k = 0, wallCount = plan.Rooms[j].Walls.Count; k < wallCount; k++)
                                {
                                    Singleton<WallManager>.Instance.CreateWall(plan.Rooms[j].Walls[k]);
                                    plan.Walls.Remove(plan.Rooms[j].Walls[k]);
                                }
                                // The old room now holds the new room's vertex ids and walls, in
                                // the new room's order.
                                foreach (string hv in plan.Rooms[j].VertexIds)
                                {
                                    planUp.Rooms[i].VertexIds.Add(hv);
                                }
                                foreach (Wall wa in plan.Rooms[j].Walls)
                                {
                                    planUp.Rooms[i].Walls.Add(wa);
                                }
                                //修改墙面位置
                                for (int k = 0, wsCount = planUp.Rooms[i].WallSurfaces.Count; k < wsCount; k++)
                                {
                                    // Each old surface moves onto its matched new surface. If the
                                    // old start is within 0.2 of the new start the order is kept,
                                    // otherwise start and end are swapped.
                                    if (Vector2.Distance(planUp.Rooms[i].WallSurfaces[k].StartVertex.Data, oldToNew[planUp.Rooms[i].WallSurfaces[k]].StartVertex.Data) < 0.2f)
                                    {
                                        //赋值顶点
                                        Singleton<WallManager>.Instance.ChangeWallSurfaceV(planUp.Rooms[i].WallSurfaces[k],
                                        oldToNew[planUp.Rooms[i].WallSurfaces[k]].StartVertex, oldToNew[planUp.Rooms[i].WallSurfaces[k]].EndVertex);
                                    }
                                    else
                                    {
                                        Singleton<WallManager>.Instance.ChangeWallSurfaceV(planUp.Rooms[i].WallSurfaces[k],
                                        oldToNew[planUp.Rooms[i].WallSurfaces[k]].EndVertex, oldToNew[planUp.Rooms[i].WallSurfaces[k]].StartVertex);
                                    }
                                    //连带新墙一起修改高度和ID属性
                                    foreach (Wall ws in planUp.Rooms[i].Walls)
                                    {
                                        // New walls that point to the matched new surface are
                                        // repointed to the kept old surface and take its height.
                                        if (ws.WallFaceId == oldToNew[planUp.Rooms[i].WallSurfaces[k]].Id)
                                        {
                                            //等到DrawDone再创建对象
                                            ws.WallFaceId = planUp.Rooms[i].WallSurfaces[k].Id;
                                            ws.Height = planUp.Rooms[i].WallSurfaces[k].Height;
                                        }
                                    }
                                }
                            }
                            //去掉房间
                            planUp.Rooms.RemoveAt(i);
                            // The matched pair leaves both lists. i, j and both counts step back,
                            // and break returns to the outer loop, which then re-reads index i
                            // with the next old room.
                            plan.Rooms.RemoveAt(j);

                            //list中删去空间 count数量-1
                            tieCount--;
                            count--;

                            j--;
                            i--;
                            break;
                        }
                    }
                }
            }
        }
    }

    private void CheckWallWidth(Wall wall, ref List<Wall> changeWall, ref List<float> oldWidth)
    {
        // Finds the current wall whose ends are within 0.1 of this wall's ends, in either
        // orientation.
        Wall newWall = HousePlanHelper.Plan.Walls.Find(w =>
        (Vector2.Distance(w.StartVertex.Data, wall.StartVertex.Data) < 0.1f
        && Vector2.Distance(w.EndVertex.Data, wall.EndVertex.Data) < 0.1f)
        || (Vector2.Distance(w.StartVertex.Data, wall.EndVertex.Data) < 0.1f
        && Vector2.Distance(w.EndVertex.Data, wall.StartVertex.Data) < 0.1f));
        // Records only a real width difference. Example: old width 0.24 and new width 0.12 adds
        // the new wall and 0.24.
        if (newWall != null && newWall.Width != wall.Width)
        {
            //将改编后的墙放入List
            changeWall.Add(wall);
            oldWidth.Add(newWall.Width);
        }
    }

    //比较两房间
    public bool ComparisonRoom(Lanvafen.MelvoVio.Models.Room oldRoom, Lanvafen.MelvoVio.Models.Room newRoom, ref Dictionary<Wall, Wall> oldToNew, ref Dictionary<Wall, Wall> newToOld)
    {
        // Returns true when both rooms have the same number of wall surfaces and every old surface
        // finds a new surface near both of its ends. Along the way it fills oldToNew and newToOld
        // with the first match found for each surface.
        oldToNew.Clear();
        newToOld.Clear();
        List<Wall> oldWallSur = oldRoom.WallSurfaces;
        List<Wall> newWallSur = newRoom.WallSurfaces;
        // Different surface counts end the comparison at once, and both maps are left empty.
        if (oldWallSur.Count != newWallSur.Count)
        {
            return false;
        }

        // An old surface matches when its start lies within 0.1 of either end of a new surface and
        // its end does too. Reversed surfaces therefore match.
        foreach (Wall os in oldWallSur)
        {
            //检查墙面洗墙数据是否修改
            bool b = false;
            foreach (Wall ns in newWallSur)
            {
                //合并相同位置的墙面
                if (Vector2.Distance(os.StartVertex.Data, ns.StartVertex.Data) < 0.1f
                || Vector2.Distance(os.StartVertex.Data, ns.EndVertex.Data) < 0.1f)
                {
                    if (Vector2.Distance(os.EndVertex.Data, ns.StartVertex.Data) < 0.1f
                    || Vector2.Distance(os.EndVertex.Data, ns.EndVertex.Data) < 0.1f)
                    {
                        // The guards keep the first match. Later matches for the same key are
                        // ignored and do not throw.
                        if (!oldToNew.ContainsKey(os))
                        {
                            oldToNew.Add(os, ns);
                        }
                        if (!newToOld.ContainsKey(ns))
                        {
                            newToOld.Add(ns, os);
                        }
                        b = true;
                        // continue only moves on to the next new surface. It does not stop the
                        // search once a match is found.
                        continue;
                    }
                }
            }
            if (!b)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Checks outlines by vertex position. Vertex counts must be equal, and each old vertex must
    /// have some new vertex within 0.1. The check runs in one direction only, and one new vertex
    /// can serve several old ones.
    /// </summary>
    public bool ComparisonRoom(Lanvafen.MelvoVio.Models.Room oldRoom, Lanvafen.MelvoVio.Models.Room newRoom)
    {
        int oldVcount = oldRoom.VertexIds.Count;
        int newVcount = newRoom.VertexIds.Count;
        if (oldVcount != newVcount)
        {
            return false;
        }
        Vector2 oldv;
        Vector2 newv;
        bool b;
        for (int i = 0; i < oldVcount; i++)
        {
            // Old vertices resolve through HousePlanHelper.Plan. New vertices resolve through the
            // new room's walls, because they are not yet in the current plan.
            oldv = HousePlanHelper.Plan.GetVertexData(oldRoom.VertexIds[i]);
            b = false;
            for (int j = 0; j < newVcount; j++)
            {
                newv = GetVertexData(newRoom, newRoom.VertexIds[j]);
                if (Vector2.Distance(oldv, newv) < 0.1f)
                {
                    b = true;
                    break;
                }
            }
            if (!b)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Searches the room's walls for an endpoint with this id and returns its coordinates. It
    /// returns (0,0) when no wall uses the id.
    /// </summary>
    private Vector2 GetVertexData(Lanvafen.MelvoVio.Models.Room Room, string id)
    {
        foreach (var wall in Room.Walls)
        {
            if (wall.StartId == id)
            {
                return wall.StartVertex.Data;
            }
            if (wall.EndId == id)
            {
                return wall.EndVertex.Data;
            }
        }
        // The (0,0) fallback can sit within 0.1 of a real vertex at the origin.
        return new Vector2(0, 0);
    }

    //装修时执行增删流程 添加以前墙壁不为0
    public void ExecuteAdd(HousePlan plan)
    {
        // Diffs the new plan against a snapshot of the current one. Whatever CheckFormPlan leaves
        // in planUp is deleted, with an undo step that recreates it. The new plan is created, with
        // an undo step that deletes it. ChangeUpdate then refreshes the doorways and rooms that
        // were moved.
        if (plan == null)
            return;

        //之前程序生成的墙面
        planUp = BuildPlanUp();

        //需要获取上一个信息，一般用于墙壁
        if (planUp.Walls != null)
        {
            // BuildPlanUp always assigns a new Walls list, so this check always passes.
            CheckFormPlan(plan);
        }

        //默认之前的数据改变了
        if (planUp != null && planUp.Walls.Count > 0)
        {
            // The room selection is cleared because the old objects are about to be destroyed.
            DecorateMenuModel.curSelectRoomId = null;
            //删除上一次划线
            DeleteFormPlan(planUp);

            // Unless the user is drawing lines or rectangles, the drawing state returns to none
            // once anything is left to delete.
            if (planUp.Rooms.Count > 0 || planUp.Doorways.Count > 0 || planUp.Vertexs.Count > 0)
            {
                if (LineDraw.State != DrawState.drawline && LineDraw.State != DrawState.drawrect)
                    LineDraw.State = DrawState.none;
            }
            //加入动作 加入暂时删除的墙
            //原核心做法： 每次划线图形管理器都会保存之前的制图，如果开始进行新的划线的话就是销毁之前的
            Step<HousePlan> step = new Step<HousePlan>(planUp,
                DeleteFormPlan,
                CreateFormPlan,
                false);
            // The deleted remainder becomes an undo step whose actions are DeleteFormPlan and
            // CreateFormPlan.
            HousePlanHelper.UndoRedo.AddStep(step);
        }
        //之前数据变了所以进行重新生成
        if (plan != null)
        {
            // Nothing is created or recorded when the new plan has no walls.
            if (plan.Walls.Count > 0)
            {
                // The step's two actions are the reverse of the step above: CreateFormPlan, then
                // DeleteFormPlan.
                Step<HousePlan> step = new Step<HousePlan>(plan,
                    CreateFormPlan,
                    DeleteFormPlan,
                    true);
                HousePlanHelper.UndoRedo.AddStep(step);
                CreateFormPlan(plan);
            }
        }

        // This runs after CreateFormPlan, so the new walls and rooms already have controllers.
        ChangeUpdate();
    }

    /// <summary>
    /// Applies the deferred doorway and room updates that CheckFormPlan queued, then clears the
    /// queues.
    /// </summary>
    private void ChangeUpdate()
    {
        //门的刷新
        for (int i = 0; i < changeDoorway.Count; i++)
        {
            // A doorway whose controller no longer exists is skipped.
            if (Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id].ContainsKey(changeDoorway[i].Id))
            {
                DoorwayController dc = Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][changeDoorway[i].Id];
                // index is 1 for an odd AngleRotate. Example: AngleRotate 3 gives 1, so the
                // doorway is rotated once more after ChangeWallId.
                int index = dc.Model.AngleRotate % 2;
                dc.ChangeWallId(changeDoorway[i].WallId, true);
                // 旋转90 再转回去
                if (index == 1)
                {
                    dc.Rotate();
                }
                Singleton<OperationHandler>.Instance.AddHandleDic(changeDoorway[i].Id, new OperationHandler.Param(changeDoorway[i], OperationHandler.HouseStruct.Doorway, OperationHandler.Operation.Modify));
            }
        }
        // The queue is cleared even for doorways that were skipped.
        changeDoorway.Clear();
        //操作装修的内容
        if (changeRoom.Count > 0)
            HousePlanHelper.UndoRedo.Clear();
        // When any decorated room was rebuilt, the whole undo history was cleared just before this
        // loop.
        for (int i = 0, count = changeRoom.Count; i < count; i++)
        {
            if (Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id].ContainsKey(changeRoom[i]))
            {
                RoomController roomController = Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][changeRoom[i]];
                // Only rooms that still have a controller are refreshed.
                roomController.RoomControllerChange();
            }
        }
        // DrawDone runs only when at least one room was refreshed.
        if (changeRoom.Count > 0)
        {
            changeRoom.Clear();
            DrawDone();
        }
    }

    //微调之前的二维图数据
    private HousePlan BuildPlanUp()
    {
        // Copies the lists but not the objects. Removing entries from planUp leaves
        // HousePlanHelper.Plan's lists untouched, while edits to a Room, Wall, Vertex or Doorway
        // show up in both. The planUp field is assigned here as well as returned.
        planUp = new HousePlan();
        planUp.Rooms = new List<Lanvafen.MelvoVio.Models.Room>();
        planUp.Walls = new List<Wall>();
        planUp.Vertexs = new List<Vertex>();
        planUp.Doorways = new List<Doorway>();

        // Rooms, walls, vertices and doorways are copied in the current plan order.
        foreach (var r in HousePlanHelper.Plan.Rooms)
        {
            planUp.Rooms.Add(r);
        }
        foreach (var w in HousePlanHelper.Plan.Walls)
        {
            planUp.Walls.Add(w);
        }
        foreach (var v in HousePlanHelper.Plan.Vertexs)
        {
            planUp.Vertexs.Add(v);
        }
        foreach (var d in HousePlanHelper.Plan.Doorways)
        {
            planUp.Doorways.Add(d);
        }
        return planUp;
    }

    /// <summary>
    /// Builds one surface per wall, then merges pairs of surfaces meeting at a ring vertex. walls
    /// is changed in place through WallFaceId, even though it is passed by ref.
    /// </summary>
    private static List<Wall> WallSurfaces(ref List<Wall> walls, List<string> vertexIds)//处理出对外的和对内的墙
    {
        //墙面生成
        List<Wall> w = new List<Wall>();
        // Each surface copies its wall's endpoints, width and height. The wall's WallFaceId points
        // to the copy.
        foreach (Wall wall in walls)
        {
            Wall fWall = new Wall
            {
                Id = GUIDUtility.GUID,
                StartId = wall.StartId,
                StartVertex = wall.StartVertex,
                EndId = wall.EndId,
                EndVertex = wall.EndVertex,
                Width = wall.Width,
                Height = wall.Height
            };
            // Surfaces for other walls are linked in the same order as walls.
            wall.WallFaceId = fWall.Id;
            w.Add(fWall);
        }

        // v_a, v_b and center are declared outside the loop, so a vertex that only starts or only
        // ends surfaces keeps the value from an earlier vertex.
        Vertex v_a = new Vertex();
        Vertex v_b = new Vertex();
        Vertex center = new Vertex();
        List<Wall> verWall = new List<Wall>();
        // For each ring vertex: v_a is the start of the surface ending there, v_b is the end of
        // the surface starting there, and verWall collects both surfaces.
        foreach (string v_id in vertexIds)
        {
            verWall.Clear();
            // Merges only when exactly two surfaces touch the vertex, the vertex lies on the
            // segment from v_a to v_b, and width and height are equal. Example: surfaces A→B and
            // B→C along one line become a single surface A→C.
            for (int i = 0, max = w.Count; i < max; i++)
            {
                if (w[i].StartId == v_id)
                {
                    center = w[i].StartVertex;
                    verWall.Add(w[i]);
                    v_b = w[i].EndVertex;
                }
                else if (w[i].EndId == v_id)
                {
                    center = w[i].EndVertex;
                    verWall.Add(w[i]);
                    v_a = w[i].StartVertex;
                }

            }

            // All three conditions must hold, so a corner between unequal walls always keeps two
            // surfaces.
            if (verWall.Count == 2 && MyMathf.PointInLineSegment(v_a.Data, v_b.Data, center.Data)
                && verWall[0].Width == verWall[1].Width && verWall[0].Height == verWall[1].Height)
            {
                //获取两条墙要合并的顶点
                Wall s = new Wall
                {
                    Id = GUIDUtility.GUID,
                    StartId = v_a.Id,
                    StartVertex = v_a,
                    EndId = v_b.Id,
                    EndVertex = v_b,
                    Width = verWall[0].Width,
                    Height = verWall[0].Height
                };
                //转换墙面记录关系
                List<Wall> walltemp = walls.FindAll(wa => wa.WallFaceId == verWall[0].Id);
                // Walls that pointed to either merged surface now point to the combined one.
                walltemp.AddRange(walls.FindAll(wa => wa.WallFaceId == verWall[1].Id));
                for (int i = 0, max = walltemp.Count; i < max; i++)
                {
                    walltemp[i].WallFaceId = s.Id;
                }
                // The combined surface takes the first surface's slot and the second is removed,
                // so the order of w is kept.
                w[w.IndexOf(verWall[0])] = s;
                w.Remove(verWall[1]);
            }
        }

        return w;
    }

    //删除上层墙
    public void DeleteFormPlan(HousePlan plan)
    {

        //删除空间 刷新时通过黑板对象寻找对应的模型
        //并销毁重新创建
        for (int i = plan.Rooms.Count - 1; i >= 0; i--)
        {
            // Deletes rooms, then walls, then vertices, then doorways, each from the last index
            // down. Going backwards keeps the loops valid if the managers remove entries from
            // these same lists.
            Singleton<RoomManager>.Instance.DeleteRoom(plan.Rooms[i]);
        }

        //删除墙壁
        for (int i = plan.Walls.Count - 1; i >= 0; i--)
        {
            // Walls are deleted after the rooms that use them.
            Singleton<WallManager>.Instance.DeleteWall(plan.Walls[i]);
        }

        //删除顶点
        for (int i = plan.Vertexs.Count - 1; i >= 0; i--)
        {
            Singleton<VertexManager>.Instance.DeleteVertex(plan.Vertexs[i]);
        }

        // addOperation is false only while doorways are deleted. It is set back to true before
        // DrawDone.
        DeleteDepend.addOperation = false;
        for (int i = plan.Doorways.Count - 1; i >= 0; i--)
        {
            Singleton<DoorwayManager>.Instance.DeleteDoorway(plan.Doorways[i]);
        }

        DeleteDepend.addOperation = true;
        // DrawDone refreshes vertex sets, controller data and the vertex lists after the deletion.
        DrawDone();
    }

    /// <summary>
    /// Deletes the plan, resets the pending segments, drops the snapshot, and records an undo step
    /// that recreates the plan.
    /// </summary>
    public void ExecuteDelete(HousePlan plan)
    {
        //删除上一图层
        DeleteFormPlan(plan);
        //重置虚线图层
        wallList.Clear();
        newWallList.Clear();
        wallWidths.Clear();
        // Without a snapshot, planUp must be rebuilt by BuildPlanUp before it is used again.
        planUp = null;

        //建立动作记录
        Step<HousePlan> step = new Step<HousePlan>(plan,
            DeleteFormPlan,
            CreateFormPlan,
            false);
        // Undoing this step runs CreateFormPlan on the same plan object.
        HousePlanHelper.UndoRedo.AddStep(step);
    }

    //封装的增删查改
    private void WallListChange(MyVector2<Vector2> wall, bool add = true)
    {
        // Adding appends the segment to both segment lists and a default width to wallWidths,
        // keeping wallWidths aligned with wallList.
        if (add)
        {
            wallList.Add(wall);
            newWallList.Add(wall);
            wallWidths.Add(DrawHelper.Width);
        }
        else
        {
            // The width is removed at the segment's index in wallList before the segment itself is
            // removed, so the alignment holds. Remove drops only the first equal entry.
            wallWidths.RemoveAt(wallList.IndexOf(wall));
            wallList.Remove(wall);
            newWallList.Remove(wall);
        }
    }

    private void WallListChange(MyVector2<Vector2> wall, int index)
    {
        // Replaces the segment at index and mirrors it into newWallList at the old value's
        // position, if it is there. The width at that index stays with the new segment.
        int j = newWallList.IndexOf(wallList[index]);
        wallList[index] = wall;
        if (j != -1)
        {
            newWallList[j] = wallList[index];
        }
    }

    private void WallListRemove(int index)
    {
        // Removes the segment and its width by index only. newWallList keeps its copy.
        wallWidths.RemoveAt(index);
        wallList.RemoveAt(index);
    }

    //墙壁更新时处理虚线图层更新
    private void ChangeInnerWallHelper(ref MyVector2<Vector2> wall, int index, bool isX, bool listX)
    {
        //带墙体归属的虚线更新
        if (newWallList.Contains(wallList[index]))
        {
            //中点更新 新集合坐标改变统一
            int j = newWallList.IndexOf(wallList[index]);
            // When the list segment is also in newWallList, the endpoint of wall picked by isX is
            // averaged with the list endpoint picked by listX, and the result goes into both.
            // Example: wall.x (0,0) and list x (0,0.1) both become (0,0.05).
            if (isX)
            {
                //原先虚线为线,基础线为点余墙数据
                if (listX)
                {
                    // The averaged point replaces only one end of the list segment. The other end
                    // is kept.
                    wall.x = (wall.x + wallList[index].x) * 0.5f;
                    wallList[index] = new MyVector2<Vector2>(wall.x, wallList[index].y);
                }
                else
                {
                    wall.x = (wall.x + wallList[index].y) * 0.5f;
                    wallList[index] = new MyVector2<Vector2>(wallList[index].x, wall.x);
                }
            }
            else
            {
                if (listX)//调整下方
                {
                    wall.y = (wall.y + wallList[index].x) * 0.5f;
                    wallList[index] = new MyVector2<Vector2>(wall.y, wallList[index].y);
                }
                else
                {
                    wall.y = (wall.y + wallList[index].y) * 0.5f;
                    wallList[index] = new MyVector2<Vector2>(wallList[index].x, wall.y);
                }
                //预览虚线都要改过来
            }
            // newWallList receives the updated segment at the position it held before the change.
            newWallList[j] = wallList[index];
        }
        else if (isX)
        {
            // Otherwise the list is left unchanged, and the chosen endpoint of wall snaps onto the
            // list endpoint.
            if (listX)
            {
                wall.x = wallList[index].x;
            }
            else
            {
                wall.x = wallList[index].y;
            }
        }
        else
        {
            if (listX)
            {
                wall.y = wallList[index].x;
            }
            else
            {
                wall.y = wallList[index].y;
            }
        }
    }

    //直墙合并相关vec是点,横轴取垂直墙到中点,纵轴为横轴的垂线交点
    private void ChangeInnerWallHelper(ref MyVector2<Vector2> wall, Vector2 crossPoint, int index, bool isX)
    {
        // The endpoint of wall picked by isX moves to the crossing point.
        if (isX)
        {
            wall.x = crossPoint;
        }
        else
        {
            wall.y = crossPoint;
        }
        // Only segments also in newWallList are adjusted. The end within DrawHelper.Width of the
        // crossing moves onto it, and x is checked before y.
        if (newWallList.Contains(wallList[index]))
        {
            if (Vector2.Distance(wallList[index].x, crossPoint) < DrawHelper.Width)
            {
                int j = newWallList.IndexOf(wallList[index]);
                wallList[index] = new MyVector2<Vector2>(crossPoint, wallList[index].y);
                newWallList[j] = wallList[index];
            }
            else if (Vector2.Distance(wallList[index].y, crossPoint) < DrawHelper.Width)
            {
                int j = newWallList.IndexOf(wallList[index]);
                wallList[index] = new MyVector2<Vector2>(wallList[index].x, crossPoint);
                newWallList[j] = wallList[index];
            }
        }
    }

    /// <summary>
    /// Appends every current plan wall as a segment with its width, then removes duplicates. The
    /// lists are not cleared first, so callers invoke this when wallList is empty.
    /// </summary>
    public void WallListUpdate()//少一步 吸附墙体后 墙体变了重新赋值  新执行add后
    {
        if (HousePlanHelper.Plan == null)
            return;
        // Endpoints come from GetVertexData by id, so segments reflect the stored vertex
        // coordinates.
        for (int i = 0, max = HousePlanHelper.Plan.Walls.Count; i < max; i++)
        {
            Wall wall = HousePlanHelper.Plan.Walls[i];
            MyVector2<Vector2> mWall = new MyVector2<Vector2>(HousePlanHelper.Plan.GetVertexData(wall.StartId), HousePlanHelper.Plan.GetVertexData(wall.EndId));
            wallList.Add(mWall);
            wallWidths.Add(wall.Width);
        }
        // Each returned index refers to the list as it stood at that removal. Removing widths in
        // the same order keeps wallWidths aligned.
        List<int> index = DeleteSameWall(ref wallList);
        foreach (int item in index)
        {
            wallWidths.RemoveAt(item);
        }
    }

    /// <summary>
    /// Merges rooms by redrawing their walls without the shared ones. Walls of the given rooms that
    /// are not in walls are kept as segments, the rooms are deleted, and the kept segments are
    /// added again before Generate builds the combined room.
    /// </summary>
    public void MergeRooms(List<Lanvafen.MelvoVio.Models.Room> rooms, List<Wall> walls)
    {

        // The segment lists are emptied first, so only the kept walls (plus whatever AddWall
        // reloads) feed Generate.
        wallList.Clear();//新wallList要通过添加vertex创建
        newWallList.Clear();
        wallWidths.Clear();
        // Coordinates are captured before the rooms are deleted, because deletion removes their
        // walls.
        List<MyVector2<Vector2> > touchVec = new List<MyVector2<Vector2> >();
        //添加新墙
        foreach (Lanvafen.MelvoVio.Models.Room item in rooms)
        {
            //旧房间墙的对比
            foreach (Wall wall in item.Walls)
            {
                //找没重叠的墙
                if (!walls.Contains(wall))
                {
                    touchVec.Add(new MyVector2<Vector2>(wall.StartVertex.Data, wall.EndVertex.Data));
                }
            }
        }

        //删除旧墙，作废某些旧墙的顶点，会带来vertex删除警报
        //删除专用函数而不是DeleteFormPlan
        foreach (Lanvafen.MelvoVio.Models.Room item in rooms)
        {
            // Each room is deleted through RoomManager.ExecuteDelete, not through DeleteFormPlan.
            Singleton<RoomManager>.Instance.ExecuteDelete(item);
        }
        //创建新墙
        foreach (MyVector2<Vector2> item in touchVec)
        {
            // AddWall splits each kept wall at any crossings with other walls.
            AddWall(item);
        }

        //添加新房间
        DataGenerator.Instance.Generate();
        // Generate rebuilds the rooms, then LineDraw is told drawing is done.
        GlobalValue._2DParent.GetComponent<LineDraw>().DrawDone();
    }

    /// <summary>
    /// Each wall whose segment lies within offset of Pos moves Pos onto that wall's line along one
    /// axis. A later wall can override an earlier correction.
    /// </summary>
    public void ClickPosCheck(ref UnityEngine.Vector2 Pos, float offset = 0.01f)
    {
        float x = Pos.x;
        float y = Pos.y;
        // Example: Pos (0.499,1) near the wall (0,0)-(1,2) has slope 2, so x is solved from y:
        // (1-0)*(1-0)/(2-0)+0 = 0.5.
        for (int i = 0, max = HousePlanHelper.Plan.Walls.Count; i < max; i++)
        {
            float i_x = HousePlanHelper.Plan.Walls[i].StartVertex.Data.X;
            float i_y = HousePlanHelper.Plan.Walls[i].StartVertex.Data.Y;
            float j_x = HousePlanHelper.Plan.Walls[i].EndVertex.Data.X;
            float j_y = HousePlanHelper.Plan.Walls[i].EndVertex.Data.Y;
            if (MyMathf.PointToSegDist(x, y, i_x, i_y, j_x, j_y) < offset)//碰撞阈值
            {
                // A vertical wall fixes x and a horizontal wall fixes y, which avoids dividing by
                // zero in the slope tests.
                if (j_x - i_x == 0)
                {
                    Pos.x = i_x;
                }
                else if (j_y - i_y == 0)
                {
                    Pos.y = i_y;
                }
                else if (Mathf.Abs((j_y - i_y) / (j_x - i_x)) > 1)//纵坐标修正
                {
                    // For steep walls (|slope| > 1) x is solved from y, so a small change in y
                    // does not produce a large jump in x.
                    x = (y - i_y) * (j_x - i_x) / (j_y - i_y) + i_x;
                    Pos.x = x;
                }
                else if (Mathf.Abs((j_y - i_y) / (j_x - i_x)) <= 1)//横坐标修正
                {
                    // For shallow walls (|slope| ≤ 1) y is solved from x.
                    y = (x - i_x) * (j_y - i_y) / (j_x - i_x) + i_y;
                    Pos.y = y;
                }
            }
        }
    }

    /// <summary>
    /// Replaces pos with the nearest plan vertex that lies strictly within offset. pos is left
    /// unchanged when no vertex is that close.
    /// </summary>
    public void PointCheck(ref Vector2 pos, float offset)
    {
        Vector2 target;
        Vector2 latestPoint = pos;
        float distance;
        float latestDistance = float.MaxValue;

        //遍历所有顶点
        for (int i = 0, max = HousePlanHelper.Plan.Vertexs.Count; i < max; i++)
        {
            target = HousePlanHelper.Plan.Vertexs[i].Data;
            distance = Vector2.Distance(pos, target);
            // latestDistance starts at float.MaxValue, so only a vertex under offset can replace
            // it.
            if (distance < latestDistance && distance < offset)
            {
                latestPoint = target;
                latestDistance = distance;
            }
        }
        //如果成立则修正点
        if (latestDistance != float.MaxValue)
            pos = latestPoint;
    }

    //更新数据
    public void MoveUpdate()
    {
        // AfterMove provides the segments changed by the move.
        moveWallList = Singleton<DataController>.Instance.AfterMove();
        // wallList is reloaded from the plan when it was emptied, for example after drawing on
        // another layer.
        if (wallList.Count == 0)
        {
            WallListUpdate();//绘制转移到别的图层时虚线数据没有变化，回到该图层时需要更新虚线数据
        }
        //直接生成固然是好，生成和检查间分工并不明确，不然优化的时候会很麻烦
        foreach (MyVector2<Vector2> wall in moveWallList)
        {
            // Moved segments are removed from wallList, then added back through AddWall so they
            // are split at new crossings.
            this.wallList.Remove(wall);
        }
        // Generate runs only when something actually moved.
        if (moveWallList.Count > 0)
        {
            foreach (MyVector2<Vector2> wall in moveWallList)
            {
                AddWall(wall);
            }
            //重新生成
            Generate();
        }
    }

    //---------------------------下面是基本方法--------------------------------

    //iu增加房间需求挂载的方法
    //list下标顺序删除
    public static List<int> DeleteSameWall(ref List<MyVector2<Vector2> > wallList)
    {
        // Removes zero-length segments (endpoints approximately equal) and, for each segment, the
        // first later segment with the same endpoints in either order. Indices are recorded in
        // removal order.
        List<int> sameIndex = new List<int>();
        for (int i = 0; i < wallList.Count; i++)
        {
            // A zero-length segment is removed and the next segment moves into index i.
            if (Mathf.Approximately(wallList[i].x.x, wallList[i].y.x) && Mathf.Approximately(wallList[i].x.y, wallList[i].y.y))
            {
                wallList.RemoveAt(i);
                sameIndex.Add(i);
                continue;//避免一条线既满足左右又满足在左上角
            }
            for (int j = i + 1; j < wallList.Count; j++)
            {
                // Duplicate checks use exact Vector2 equality, and break stops after one duplicate
                // per segment.
                if (wallList[i].x == wallList[j].x && wallList[i].y == wallList[j].y)
                {
                    wallList.RemoveAt(j);
                    sameIndex.Add(j);
                    break;
                }
                if (wallList[i].x == wallList[j].y && wallList[i].y == wallList[j].x)
                {
                    wallList.RemoveAt(j);
                    sameIndex.Add(j);
                    break;
                }
            }
        }
        // Callers replay these indices with RemoveAt on wallWidths to keep it aligned with the
        // list.
        return sameIndex;
    }

    //去除相同点
    public void DeleteSameVertex(List<Vector2> points)
    {
        // Merges points closer than 0.01 in both x and y. The later point is dropped, and every
        // wallList endpoint exactly equal to it is rewritten to the kept point. Example: (1,1) and
        // (1.005,1) merge, and a segment ending at (1.005,1) now ends at (1,1).
        for (int i = 0; i < points.Count - 1; i++)
        {
            int t = i + 1;
            while (t < points.Count)
            {

                // Both axis tests must pass, so the merge area is a 0.01 square, not a circle.
                if (Mathf.Abs(points[i].x - points[t].x) < 0.01)
                {
                    if (Mathf.Abs(points[i].y - points[t].y) < 0.01)
                    {
                        // All segments are rewritten before the point is dropped, so the endpoints
                        // still match the remaining points.
                        for (int j = 0; j < wallList.Count; j++)
                        {
                            if (wallList[j].x == points[t])
                            {
                                wallList[j] = new MyVector2<Vector2>(points[i], wallList[j].y);
                            }
                            if (wallList[j].y == points[t])
                            {
                                wallList[j] = new MyVector2<Vector2>(wallList[j].x, points[i]);
                            }
                        }
                        // t is not advanced after a removal, because the next point has moved into
                        // slot t.
                        points.RemoveAt(t);
                        continue;
                    }
                }
                t++;
            }
        }

    }

    //清除与新墙一条线上的一边多余的线
    private void DeleteSameVertex()
    {
        // Joins collinear segments at ends where exactly one other segment meets. The first pass
        // extends across each segment's x end, the second across its y end. Example: (0,0)-(1,0)
        // and (1,0)-(2,0) become (0,0)-(2,0), and the second segment is removed with its width.
        List<MyVector2<Vector2> > temp = new List<MyVector2<Vector2> >();
        for (int i = 0; i < wallList.Count; i++)
        {
            for (int j = 0; j < wallList.Count; j++)
            {
                if (i != j)
                {
                    if (wallList[i].x == wallList[j].x || wallList[i].x == wallList[j].y)
                    {
                        temp.Add(wallList[j]);
                    }
                }
            }
            // Exactly one neighbour with an equal MyMathf.Slope is required, so a T-junction or a
            // corner is left as it is.
            if (temp.Count == 1 && MyMathf.Slope(wallList[i]) == MyMathf.Slope(temp[0]))
            {
                if (temp[0].x == wallList[i].x)
                {
                    wallList[i] = new MyVector2<Vector2>(temp[0].y, wallList[i].y);
                }
                else if (temp[0].y == wallList[i].x)
                {
                    wallList[i] = new MyVector2<Vector2>(temp[0].x, wallList[i].y);
                }
                // WallListChange removes the absorbed segment together with its width and its
                // newWallList copy.
                WallListChange(temp[0], false);
            }
            temp.Clear();
        }
        // The second pass repeats the join for the y end, after the first pass has already changed
        // the list.
        for (int i = 0; i < wallList.Count; i++)
        {
            for (int j = 0; j < wallList.Count; j++)
            {
                if (i != j)
                {
                    if (wallList[i].y == wallList[j].x || wallList[i].y == wallList[j].y)
                    {
                        temp.Add(wallList[j]);
                    }
                }
            }
            // Endpoint matching uses exact equality, so ends that differ slightly are not joined.
            if (temp.Count == 1 && MyMathf.Slope(wallList[i]) == MyMathf.Slope(temp[0]))
            {
                if (temp[0].x == wallList[i].y)
                {
                    wallList[i] = new MyVector2<Vector2>(wallList[i].x, temp[0].y);
                }
                else if (temp[0].y == wallList[i].y)
                {
                    wallList[i] = new MyVector2<Vector2>(wallList[i].x, temp[0].x);
                }
                WallListChange(temp[0], false);
            }
            temp.Clear();
        }
    }

    //绘制后更新所有有效点 涉及查重
    public void UpdateAllVertexList()
    {
        // Empties the pending segment lists, then rebuilds both vertex lists from the current plan
        // and the wall controllers.
        wallList.Clear();
        newWallList.Clear();
        wallWidths.Clear();
        allVertexList.Clear();
        innerVertexList.Clear();
        // The vertices are listed in plan order. This method does not remove duplicates.
        for (int i = 0, max = HousePlanHelper.Plan.Vertexs.Count; i < max; i++)
        {
            allVertexList.Add(HousePlanHelper.Plan.Vertexs[i].Data);
        }
        // Uses the controllers registered under the current plan id.
        foreach (WallController wc in Singleton<WallManager>.Instance.walls[HousePlanHelper.Plan.Id].Values)
        {
            // Corners 1, 2, 4 and 5 of each wall's vertex array are converted with
            // Helper.Vec3ToVec2.
            innerVertexList.Add(Helper.Vec3ToVec2(wc.wallVertArray[1]));
            innerVertexList.Add(Helper.Vec3ToVec2(wc.wallVertArray[2]));
            innerVertexList.Add(Helper.Vec3ToVec2(wc.wallVertArray[4]));
            innerVertexList.Add(Helper.Vec3ToVec2(wc.wallVertArray[5]));
        }
    }

    //给所有墙面重置位置中心相机对准
    public void SetPlanCenter()
    {
        // Points the layout camera at the plan's bounding box. An empty plan leaves the camera
        // unchanged.
        Vector2[] vs = new Vector2[HousePlanHelper.Plan.Vertexs.Count];
        if (vs.Length > 0)
        {
            for (int i = 0; i < vs.Length; i++)
            {
                vs[i] = HousePlanHelper.Plan.Vertexs[i].Data;
            }
            Vector2 min, max;
            // Example: vertices spanning (0,0) to (8,6) give a size of (8,6) and a centre of
            // (4,3), which becomes (4, FloorHeight/2, 3) in 3D.
            MyMathf.ExtremePoint(vs, out min, out max);
            Vector2 v = new Vector2(max.x - min.x, max.y - min.y);
            Vector2 pos = new Vector2((max.x + min.x) * 0.5f, (max.y + min.y) * 0.5f);
            // The plan's 2D y maps to the 3D z axis, and the camera target sits at half the floor
            // height.
            Vector3 pos3 = new Vector3(pos.x, HousePlanHelper.FloorHeight / 2, pos.y);
            (CameraControl.Instance.GetCameraBehaviour(CameraView.LayoutView) as TopViewBehaviour).FixPosition(pos3, v);
        }
    }

    //第一次保存时更新结构件init
    public void UpdateStructuralPartMid()
    {
        // Rebuilt from scratch, one entry per structural part, in plan order.
        AllStructuralMid.Clear();
        for (int i = 0, max = HousePlanHelper.Plan.StructuralParts.Count; i < max; i++)
        {
            AllStructuralMid.Add(new Vector2(HousePlanHelper.Plan.StructuralParts[i].Position.X, HousePlanHelper.Plan.StructuralParts[i].Position.Z));
        }
    }

    #region 基本方法
    /// <summary>
    /// Refreshes the vertex set, then controller data, then the vertex lists. UpdateAllVertexList
    /// reads the walls that UpdateData refreshed.
    /// </summary>
    public void DrawDone()
    {
        Singleton<VertexManager>.Instance.DrawDownVertexSet();
        Singleton<DataController>.Instance.UpdateData();
        UpdateAllVertexList();
    }

    //构建空间外沿 先找外墙 后找死路
    public List<List<Vector2> > BuildBound(Vector2 start, Vector2 end)
    {
        // Clipper works in integers, so coordinates are multiplied by 10 before conversion.
        // MapData maps each integer point back to the first float point that produced it.
        clipper = new Clipper();//被减多边型（墙）扩大10倍处理
        Dictionary<IntPoint, Vector2> MapData = new Dictionary<IntPoint, Vector2>();
        List<List<IntPoint> > areaPoly = new List<List<IntPoint> >();
        foreach (var room in HousePlanHelper.Plan.Rooms)
        {
            List<IntPoint> vers = new List<IntPoint>();
            foreach (var id in room.VertexIds)
            {
                Vector2 point = HousePlanHelper.Plan.GetVertexData(id);
                // Example: (2.5,3) becomes IntPoint(25,30), and MapData maps (25,30) back to
                // (2.5,3).
                IntPoint itemp = new IntPoint(point.x * 10, point.y * 10);
                vers.Add(itemp);
                // When two rooms share a corner, the first room's float value is kept.
                if (!MapData.ContainsKey(itemp))
                {
                    MapData.Add(itemp, point);
                }
            }
            areaPoly.Add(vers);
        }
        List<List<IntPoint> > solution = new List<List<IntPoint> >();
        clipper.AddPaths(areaPoly, PolyType.ptSubject, true);
        // The union uses the NonZero fill rule for both subject and clip.
        clipper.Execute(ClipType.ctUnion, solution, PolyFillType.pftNonZero, PolyFillType.pftNonZero);
        // Polygons that touch only at a shared vertex are merged so that each connected group
        // forms one outline.
        solution = CombinePolygon(solution);

        List<List<Vector2> > outBound = new List<List<Vector2> >();
        List<Vector2> o;
        foreach (List<IntPoint> bound in solution)
        {
            o = new List<Vector2>();
            foreach (IntPoint point in bound)
            {
                // Integer points with no float source, such as new crossing points made by the
                // union, are dropped.
                if (MapData.ContainsKey(point))
                {
                    o.Add(MapData[point]);
                }
            }
            for (int j = 0; j < o.Count; j++)
            {
                int i = (j + 1) % o.Count;
                // start is inserted only into an edge it lies on, and only when it is more than
                // sqrt(0.1) ≈ 0.32 from both ends of that edge. Only the first such edge is used.
                if (MyMathf.PointInLineSegment(o[j], o[i], start)
                    && Vector2.SqrMagnitude(o[j] - start) > 0.1f
                    && Vector2.SqrMagnitude(o[i] - start) > 0.1f)
                {
                    //插入点
                    o.Insert(i, start);
                    break;
                }
            }
            // end is inserted by the same rule, after start, so the indices shifted by inserting
            // start are taken into account.
            for (int j = 0; j < o.Count; j++)
            {
                int i = (j + 1) % o.Count;
                if (MyMathf.PointInLineSegment(o[j], o[i], end)
                    && Vector2.SqrMagnitude(o[j] - end) > 0.1f
                    && Vector2.SqrMagnitude(o[i] - end) > 0.1f)
                {
                    //插入点
                    o.Insert(i, end);
                    break;
                }
            }

            outBound.Add(o);
        }
        return outBound;
    }

    //合并相连的点 创建几个空间算几个solution（旧空间和现有点仍是分离的 合并数据是为了构建外墙）
    //不能处理内墙
    private List<List<IntPoint> > CombinePolygon(List<List<IntPoint> > solution)
    {
        // Merges polygons that share a vertex. Points seen more than once across the polygons are
        // collected, and for each, the first two polygons containing it are spliced into one.
        if (solution.Count == 1)
        {
            return solution;
        }
        //遍历所有顶点集 把不在同一集合的点得到
        List<IntPoint> list = new List<IntPoint>();
        //准备要合并的点
        List<IntPoint> mergeList = new List<IntPoint>();
        // A point repeated inside a single polygon is also queued. It only has an effect when a
        // second polygon contains it.
        for (int i = 0; i < solution.Count; i++)
        {
            for (int j = 0; j < solution[i].Count; j++)
            {
                IntPoint test = solution[i][j];
                // Contains uses IntPoint equality, so only exactly equal integer points count as
                // shared.
                if (list.Contains(test))
                {
                    mergeList.Add(test);
                }
                else
                {
                    list.Add(test);
                }
            }
        }
        //合并重复点 合并数据为了便于构建外墙 同一个List没有重复点
        while (mergeList.Count > 0)
        {
            //取第一个点
            IntPoint mergie = mergeList[0];
            // merLoc is the first polygon containing the point and overLoc the second. When either
            // is missing, nothing is merged.
            int merLoc = -1;
            int overLoc = -1;
            for (int i = 0; i < solution.Count; i++)
            {
                //遍历顶点集 如果有点就准备增加List
                if (solution[i].Contains(mergie))
                {
                    //如果还没merlocarion == -1
                    if (merLoc == -1)
                    {
                        merLoc = i;
                    }
                    else//overLocation替换
                    {
                        overLoc = i;
                        break;
                    }
                }
            }

            //进行融合 重叠的两个集合要得到相邻的点集合
            if (merLoc != -1 && overLoc != -1)
            {
                //重合点相邻的索引
                int merIndex = solution[merLoc].IndexOf(mergie);
                // Example: A=[a0,P,a2] and B=[b0,b1,P] give a0, then B from P (P,b0,b1), then A
                // from P (P,a2): a0,P,b0,b1,P,a2.
                int overIndex = solution[overLoc].IndexOf(mergie);

                List<IntPoint> tempList = new List<IntPoint>();

                //前沿没有融合的点
                for (int i = 0; i < merIndex; i++)
                {
                    tempList.Add(solution[merLoc][i]);
                }

                // The second polygon is walked in full, starting at the shared point and wrapping
                // around.
                for (int i = 0; i < solution[overLoc].Count; i++)
                {
                    int temp = (overIndex + i) % solution[overLoc].Count;
                    tempList.Add(solution[overLoc][temp]);
                }

                // The rest of the first polygon resumes at the shared point, so P appears twice
                // and joins both loops.
                for (int i = merIndex; i < solution[merLoc].Count; i++)
                {
                    tempList.Add(solution[merLoc][i]);
                }

                // overLoc is always greater than merLoc, so after the first removal its index has
                // dropped by one.
                solution.RemoveAt(merLoc);
                // The merged polygon goes to the end, where later shared points can merge it
                // again.
                solution.RemoveAt(overLoc - 1);
                solution.Add(tempList);

            }
            mergeList.RemoveAt(0);
        }
        return solution;
    }

    //获取外部楼块集合重新构建房间 处理进来的数据后进行对比
    //多个solution时哪个是外墙
    public GraphHelper.RingCallBack BuildHouse(Graph graph, List<List<Vector2> > bounds)
    {
        // The chain's start and end points are the first and last vertices in graph order.
        Vector2 start = (Vector2)graph.GetVertex(0).Data;
        Vector2 target = (Vector2)graph.GetVertex(graph.GetNumOfVertex() - 1).Data;

        Vector2 sPoint;
        Vector2 tPoint;
        foreach (List<Vector2> o in bounds)
        {
            sPoint = Vector2.zero;
            tPoint = Vector2.zero;
            foreach (Vector2 c in o)
            {
                // A bound point counts as matching when its squared distance is under 0.1, that is
                // within about 0.32.
                if (Vector2.SqrMagnitude(c - start) < 0.1f)
                {
                    sPoint = c;
                }
                else if (Vector2.SqrMagnitude(c - target) < 0.1f)
                {
                    tPoint = c;
                }
            }
            //外壳轮廓线
            if (sPoint != Vector2.zero && tPoint != Vector2.zero)
            {
                List<Vector2> locs = new List<Vector2>();//用于构建新空间每插入一个点local++

                for (int i = 0, max = graph.GetNumOfVertex(); i < max; i++)
                {
                    locs.Add((Vector2)(graph.GetVertex(i).Data));
                }

                int start_IndexInBound = o.IndexOf(sPoint);
                int target_IndexInBound = o.IndexOf(tPoint);
                // The bound becomes a ring graph, with each point joined to the next and the last
                // joined to the first.
                Graph house = new Graph();
                //构建临时想问外墙
                foreach (Vector2 point in o)
                {
                    house.AddVertex(new Vertex(GUIDUtility.GUID, point));
                }
                for (int i = 0, max = o.Count; i < max; i++)
                {
                    int next = (i + 1) % max;
                    house.AddEdge(house.GetVertex(i), house.GetVertex(next), 1);
                }


                //获取轮廓外最短环
                List<List<int> > path = GraphHelper.GetAllPath(house, start_IndexInBound, target_IndexInBound);

                //扩充点

                List<List<Vector2> > locs_List = new List<List<Vector2> >();
                // Each path gets its own copy of the chain coordinates as a candidate polygon.
                for (int i = 0; i < path.Count; i++)
                {
                    locs_List.Add(new List<Vector2>(locs));
                }

                //根据短环把路径补齐
                if (path != null && path.Count > 0)
                {
                    for (int i = 0; i < path.Count; i++)
                    {
                        // A path's intermediate points (its ends excluded) are inserted at the
                        // front one at a time, so they appear in reverse path order.
                        List<int> curPath = path[i];
                        if (curPath.Count > 2)
                        {
                            //增加中间点
                            for (int j = 1, pathMax = curPath.Count - 1; j < pathMax; j++)
                            {
                                //start那一个点不要放进去了，要不之前的空间会出问题
                                //对North和South的墙进行插入操作
                                locs_List[i].Insert(0, o[curPath[j]]);
                            }
                        }
                    }
                }
                // maxArea starts at float.MaxValue and keeps the smallest area found. reaLocal
                // records which path produced it.
                float maxArea = float.MaxValue;
                int reaLocal = 0;
                //最小面积法
                for (int i = 0; i < locs_List.Count; i++)
                {
                    float temparea = MyMathf.Ploygon_Area(locs_List[i].ToArray());
                    if (maxArea > temparea)
                    {
                        maxArea = temparea;
                        reaLocal = i;
                    }
                }
                // The winning path's points are inserted into locs in the same way as for the
                // candidates.
                for (int j = 1, pathMax = path[reaLocal].Count - 1; j < pathMax; j++)
                {
                    locs.Insert(0, o[path[reaLocal][j]]);
                }
                //需要注意哪些墙壁是构建房间的启示墙 内部墙是不会被构建成功的

                string[] strID = new string[]
                {
                        GUIDUtility.GUID
                };
                // The result holds a single ring with a fresh GUID under key 0.
                Dictionary<int, Vector2[] > strVector = new Dictionary<int, Vector2[] >();
                strVector.Add(0, locs.ToArray());
                return new GraphHelper.RingCallBack(strID, strVector);
            }
        }
        // No bound contained both chain ends.
        return null;
    }

    //多个房间区域比对
    public bool PolygonInPolygon()
    {
        //实时遍历
        for (int i = 0; i < HousePlanHelper.Plan.Rooms.Count; i++)
        {
            //遍历顶点成list向量
            List<Vector2> ptPolygon = RoomPoints(HousePlanHelper.Plan.Rooms[i]);
            //不算室外空间
            if (HousePlanHelper.Plan.Rooms[i].Name == "室外空间")
            {
                continue;
            }

            //没有顶点的空间删除
            if (ptPolygon.Count == 0)
            {
                // A room with no vertices is deleted and i steps back.
                Singleton<RoomManager>.Instance.DeleteRoom(HousePlanHelper.Plan.Rooms[i]);
                i--;
            }

            // Checks whether any vertex of room i lies strictly inside another room. On the first
            // hit the view closes, room i is selected and the method returns true. Outdoor rooms
            // are skipped on both sides.
            for (int j = 0; j < HousePlanHelper.Plan.Rooms.Count; j++)
            {
                //对比房间之间
                if (j != i)
                {
                    List<Vector2> tempList = RoomPoints(HousePlanHelper.Plan.Rooms[j]);
                    //跳过室外空间
                    if (HousePlanHelper.Plan.Rooms[j].Name == "室外空间")
                    {
                        continue;
                    }
                    //有一个空间没有顶点就删除
                    if (tempList.Count == 0)
                    {
                        // An empty other room is deleted and j steps back.
                        Singleton<RoomManager>.Instance.DeleteRoom(HousePlanHelper.Plan.Rooms[j]);
                        j--;
                    }
                    else
                    {
                        //判断房间是否被包含
                        for (int vertexIndex = 0; vertexIndex < ptPolygon.Count; vertexIndex++)
                        {
                            // PtInPolygon treats points on an edge as outside, so rooms that only
                            // share walls are not reported.
                            if (PtInPolygon(ptPolygon[vertexIndex], tempList))
                            {
                                ViewHelper.Close();
                                Singleton<DataController>.Instance.GetSelect(HousePlanHelper.Plan.Rooms[i].Id, "Rooms").Select();
                                return true;
                            }
                        }
                    }

                }
            }
        }
        return false;
    }

    //单个房间区域比对
    public bool PolygonInPolygon(Lanvafen.MelvoVio.Models.Room room)
    {
        // Reports overlap with any other room in three ways: one of this room's corners lies
        // strictly inside the other room, one of this room's wall midpoints does, or one of the
        // other room's corners lies inside this room.
        List<Vector2> ptPolygon = RoomPoints(room);
        // Midpoints add test points for overlaps where every corner lies on or outside the other
        // room.
        List<Vector2> ppList = WallMidPoints(room);
        for (int i = 0; i < HousePlanHelper.Plan.Rooms.Count; i++)
        {
            if (HousePlanHelper.Plan.Rooms[i].Id != room.Id)
            {
                List<Vector2> tempList = RoomPoints(HousePlanHelper.Plan.Rooms[i]);
                for (int j = 0; j < ptPolygon.Count; j++)
                {
                    if (PtInPolygon(ptPolygon[j], tempList))
                    {
                        return true;
                    }
                }
                //参考开始的中点
                for (int j = 0; j < ppList.Count; j++)
                {
                    // Returns on the first hit. The order of the three tests affects only how fast
                    // it returns.
                    if (PtInPolygon(ppList[j], tempList))
                    {
                        return true;
                    }
                }
                //判断是否另外区域被包含
                for (int j = 0; j < tempList.Count; j++)
                {
                    if (PtInPolygon(tempList[j], ptPolygon))
                    {
                        return true;
                    }
                }
            }

        }
        return false;
    }

    //获得多边形区域所有的顶点
    public List<Vector2> RoomPoints(Lanvafen.MelvoVio.Models.Room room)
    {
        List<Vector2> ptPolygon = new List<Vector2>();
        // A null room or null id list gives an empty polygon, which the callers above treat as "no
        // vertices".
        if (room == null || room.VertexIds == null)
        {
            return ptPolygon;
        }
        foreach (string id in room.VertexIds)
        {
            ptPolygon.Add(HousePlanHelper.Plan.GetVertexData(id));
        }
        return ptPolygon;
    }

    //获得多边形所有的中点
    private List<Vector2> WallMidPoints(Lanvafen.MelvoVio.Models.Room room)
    {
        List<Vector2> ptPolygon = new List<Vector2>();
        if (room == null)
        {
            return ptPolygon;
        }
        foreach (Wall wall in room.Walls)
        {
            ptPolygon.Add(new Vector2((wall.StartVertex.Data.X + wall.EndVertex.Data.X) * 0.5f, (wall.StartVertex.Data.Y + wall.EndVertex.Data.Y) * 0.5f));
        }
        return ptPolygon;
    }

    //判断x0轴方向上的直线和多边形的交点有几个
    public bool PtInPolygon(Vector2 p, List<Vector2> ptPolygon)//横坐标射线法 以点为原点画横坐标射线，通过和线段的交点数来判断点在多边形内外
    {
        int nCross = 0;
        for (int i = 0, max = ptPolygon.Count; i < max; i++)
        {
            Vector2 p1 = ptPolygon[i];
            Vector2 p2 = ptPolygon[(i + 1) % max];
            // A point within 0.01 of any edge returns false at once, even if other edges would
            // count it inside.
            if (MyMathf.PointToLineSegment(p1, p2, p) < 0.01f)
            {
                return false;
            }
            // Horizontal edges are parallel to the ray and cannot cross it.
            if (p1.y == p2.y)//边缘取舍
            {
                continue;
            }
            // The half-open y range [min, max) counts a vertex shared by two edges once, not
            // twice.
            if (p.y < Mathf.Min(p1.y, p2.y))
            {
                continue;
            }
            if (p.y >= Mathf.Max(p1.y, p2.y))
            {
                continue;
            }
            //求交点的x坐标（由直线两点式得到）
            double x = (double)(p.y - p1.y) * (double)(p2.x - p1.x) / (p2.y - p1.y) + p1.x;//射线及直线交点
            // Only crossings strictly to the right of p count.
            if (x > p.x)
            {
                nCross++;
            }
        }
        // 单向射线有奇数个交点在内部
        return (nCross % 2 == 1);
    }
    #endregion

    //添加墙壁
    public List<Vector2> AddWall(MyVector2<Vector2> wall)
    {
        // An empty list is first reloaded from the plan's walls, so crossings are tested against
        // the existing geometry.
        if (wallList.Count == 0)
        {
            WallListUpdate();
        }
        //内部画线修正
        if (DrawHelper.Type == 1 && LineDraw.State == DrawState.drawline)//要求时画组合柜 双扇门 柱子
        {
            // The inner line correction runs only when DrawHelper.Type is 1 and lines are being
            // drawn.
            InnerLineWall(ref wall);
        }


        //在各邻近区域查找上面碰撞的位置
        List<Vector2> cross = new List<Vector2>();
        // LineManage takes wall and allVertexList by ref, so either may change before the
        // crossings are used.
        cross = LineManage(ref wall, ref allVertexList);
        // Crossings equal to the segment's own endpoints are not split points. Only one copy of
        // each is removed.
        if (cross.Count > 0)
        {
            //去除碰撞点和起始点里的重复点
            if (cross.Contains(wall.x))
                cross.Remove(wall.x);
            if (cross.Contains(wall.y))
                cross.Remove(wall.y);
            //去除多个重复坐标的点 为了不产生内部线条
            for (int i = 0, max = cross.Count; i < max; i++)
            {
                // Crossings closer than 0.1 to an earlier one are dropped, and max and j step back
                // after each removal.
                for (int j = i + 1; j < max; j++)
                {
                    if (Vector2.Distance(cross[i], cross[j]) < 0.1f)
                    {
                        cross.RemoveAt(j);
                        max--;
                        j--;
                    }
                }
            }
            //对cross和线起始点的集合线条升序排列并进行生成
            if (cross.Count > 0)
            {
                // Example, once the crossings are sorted as (4,0),(7,0) for the wall (0,0)-(10,0):
                // pieces (0,0)-(4,0), (7,0)-(10,0) and (4,0)-(7,0) are added.
                MyMathf.Sort(cross);
                // The end nearest the first sorted crossing starts the first piece, so the pieces
                // do not cross over one another.
                float dis1 = Vector2.Distance(wall.x, cross[0]);
                float dis2 = Vector2.Distance(wall.x, cross[cross.Count - 1]);
                //生成排序后的首尾墙
                if (dis1 <= dis2)
                {
                    // WallListChange adds each piece with the default width, keeping wallWidths
                    // aligned.
                    WallListChange(new MyVector2<Vector2>(wall.x, cross[0]), true);
                    WallListChange(new MyVector2<Vector2>(cross[cross.Count - 1], wall.y), true);
                }
                else
                {
                    WallListChange(new MyVector2<Vector2>(wall.y, cross[0]), true);
                    WallListChange(new MyVector2<Vector2>(cross[cross.Count - 1], wall.x), true);
                }

                //生成排序后的中间墙
                for (int i = 0, max = cross.Count; i < max; i++)
                {
                    // Consecutive crossings form the middle pieces. Each crossing is registered as
                    // a vertex in the list matching DrawHelper.Type.
                    int j = i + 1;
                    if (j < max)
                    {
                        WallListChange(new MyVector2<Vector2>(cross[i], cross[j]), true);
                    }
                    // Type 0 registers crossings in allVertexList. Any other type uses
                    // innerVertexList.
                    if (DrawHelper.Type == 0)
                    {
                        if (!allVertexList.Contains(cross[i]))
                            allVertexList.Add(cross[i]);
                    }
                    else
                    {
                        if (!innerVertexList.Contains(cross[i]))
                            innerVertexList.Add(cross[i]);
                    }
                }
                // The unsplit segment is removed, in its reversed form if the given orientation is
                // not in wallList.
                if (wallList.Contains(wall))
                    WallListChange(wall, false);
                else
                    WallListChange(new MyVector2<Vector2>(wall.y, wall.x), false);
            }
        }
        //同理
        List<int> index = DeleteSameWall(ref wallList);
        // Duplicate removal runs whether or not a split happened, and widths are removed at the
        // same recorded indices.
        foreach (int item in index)
        {
            wallWidths.RemoveAt(item);
        }
        // The caller receives the crossings after endpoint and near-duplicate removal. The list is
        // empty when nothing was crossed.
        return cross;
    }

}
