/*
 * Builds and edits flat paving outlines for one floor, ceiling or wall surface, which
 * GenerateFirstArea picks from the clicked object's name and keeps in State and AttachId; the
 * first area found for that surface acts as the base. Builders fill the scratch plan,
 * PavingAreaManager receives its areas, and DrawDone rebuilds the AllVertexs lookup and the
 * AllLine collision set. Edits run as prepare, move, record: Prepare methods fill moveParms,
 * oriPos, moveWalls and moveAreas, move methods check positions and apply them through VertexMove,
 * and Drag*Action methods store undo steps that MoveVertexAction replays. Wave and waist methods
 * offset the base outline and push neighbouring edges.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class PavingGenerator : Singleton<PavingGenerator>
{
	#region 属性
	//地面区分类型
	public static AreaState State { get; set; }
	//墙面区分
	public string AttachId { get; set; }
	//当前铺贴区域的所有点+追加点集合
	public List<MyVector2<Vector2>> sideList;
	//所有铺贴区域的所有线的集合
	public List<MyVector2<Vector2>> AllLine { get; private set; }

	/// <summary>
	/// Reassigned by ClickPosCheck on every call, so it holds the segments of the last surface it
	/// snapped against.
	/// </summary>
	List<LineSeg> lines;
	/// <summary>
	/// Built by CreateGraph from sideList and read by GraphToPlan.
	/// </summary>
	Graph graph;
	/// <summary>
	/// Scratch plan, not the house plan. Each builder replaces it with a new HousePlan holding the
	/// areas it made, and CreateAreas, CreateWave or GenerateWaistArea then hand those areas on.
	/// </summary>
	HousePlan plan;
	//所有铺贴区域的所有点集合
	public List<Vertex> AllVertexs { get; private set; }
	/// <summary>
	/// Set by CheckVertexOrAngleMove. Index 0 is the dragged corner, 1 is the neighbour whose x
	/// differs from the corner's, and 2 is the neighbour that shares its x. It is cleared when the
	/// vertex is not such a corner.
	/// </summary>
	List<Vertex> angleMove;
	/// <summary>
	/// Runs parallel to oriPos: PrepareVertexMove appends one entry to each, so index i in both
	/// lists is the same vertex. Each movePosition starts at Vector2.zero, which AreaMove uses to
	/// detect its first call.
	/// </summary>
	List<MoveParm> moveParms;
	/// <summary>
	/// Line controllers that touch any prepared vertex, each added once; they are refreshed with
	/// VertexUpdate after every move.
	/// </summary>
	List<LineSegController> moveWalls;
	/// <summary>
	/// Area controllers that own the prepared vertices. Index 0 is the area being edited, and
	/// AreaRelationship, UpdateVertexSafe, AngleMove and DragAreaAlignCheck read that entry.
	/// </summary>
	List<PavingAreaController> moveAreas;
	public Dictionary<string, Dictionary<LineSeg, bool>> vertex2wall;
	/// <summary>
	/// Positions of the prepared vertices at preparation time. AreaMove adds its offset to these
	/// rather than to the last frame's positions, so the offsets it receives are totals since the
	/// drag began.
	/// </summary>
	List<Vector2> oriPos;
	/// <summary>
	/// 探针位置
	/// </summary>
	public Transform ProbeAnchor { get; private set; }
	#endregion
	#region 事件处理
	/// <summary>
	/// Returns null when no area is attached to AttachId yet.
	/// </summary>
	public PavingArea GetFirstArea()
	{
		return HousePlanHelper.Plan.PavingAreas.Find(a => a.AttachId == AttachId);
	}
	/// <summary>
	/// 绘制完成进行的处理
	/// </summary>
	public void DrawDone()
	{
		PavingVertexManager.Instance.DrawDownVertexSet();
		UpdateData();
	}
	/// <summary>
	/// 更新点线集合信息
	/// </summary>
	public void UpdateData()
	{
		// Vertices must come first: UpdateAllLine resolves each line's endpoints by id through
		// AllVertexs, so swapping these calls would read stale or missing vertices.
		UpdateAllVertexList();
		UpdateAllLine();
	}
	/// <summary>
	/// 更新画布中所有线的集合
	/// </summary>
	void UpdateAllLine()
    {
        // Collision set for drawing: every line of every area on the surface except the base, with
        // circles broken into chords, plus door openings on walls.
        AllLine = new List<MyVector2<Vector2>>();
        List<Vector2> vers = new List<Vector2>();
        Vector2 start, end;
        List<PavingArea> areas = HousePlanHelper.Plan.PavingAreas.FindAll(p => p.AttachId == AttachId);
		// areas[0] is the base area. It is removed so that its outline, which the other areas sit
		// inside, is not a line to avoid. The surface needs at least one area, or this indexing
		// throws.
		PavingArea first = areas[0];
		areas.Remove(first);
        foreach (PavingArea p in areas)
        {
            foreach (LineSeg l in p.Lines)
            {
                // Each endpoint id must be present in AllVertexs; otherwise Find returns null and
                // the cast throws.
                start = (Vector2)AllVertexs.Find(v => v.Id == l.Start).Data;
                end = (Vector2)AllVertexs.Find(v => v.Id == l.End).Data;
                // A non-zero Rad marks a circle. Its endpoint pair is replaced by points sampled
                // around Center starting from start.
                if (l.Rad != 0)
                {
                    vers.Clear();
                    Vector3[] bools = GeometryCreater.CirclePoints((Vector2)l.Center, start, 0);
                    foreach (Vector3 v in bools)
                    {
                        vers.Add(v.Vec3ToVec2());
                    }
                    // Joins the sampled points in order and closes the loop with (i + 1) % j, so n
                    // points give n chords; four points give 0-1, 1-2, 2-3 and 3-0.
                    for (int i = 0, j = vers.Count; i < j; i++)
                    {
                        AllLine.Add(new MyVector2<Vector2>(vers[i], vers[(i + 1) % j]));
                    }
                }
                else
                {
                    AllLine.Add(new MyVector2<Vector2>(start, end));
                }
            }

        }
		// Door openings are stored in tile units, so TileToV scales them into surface coordinates;
		// (0.5, 0.25) with tileValue (4, 2) becomes (2, 0.5).
		if (State == AreaState.wall)
		{
			var firstCon = PavingAreaManager.Instance.areas[HousePlanHelper.PlanInfo.Id][first.Id];
            Vector2 tile = firstCon.tileValue;
			foreach (var v in firstCon.polygon_bk)
			{
				for (int i = 0, j = v.vertexV.Length; i < j; i++)
				{
					AllLine.Add(new MyVector2<Vector2>(TileToV(v.vertexV[i], tile), TileToV(v.vertexV[(i + 1) % j], tile)));
				}
			}
        }
    }
    /// <summary>
    /// Same collision set, except that every area on the surface other than move is included, the
    /// base too. AreaRelationship uses it so that an area's own edges do not count as crossings
    /// against itself.
    /// </summary>
    void UpdateAllLine(PavingArea move)
    {
        AllLine = new List<MyVector2<Vector2>>();
        List<Vector2> vers = new List<Vector2>();
        Vector2 start, end;
        foreach (PavingArea p in HousePlanHelper.Plan.PavingAreas)
        {
            if (p.AttachId != AttachId || p.Id == move.Id)
            {
                continue;
            }
            foreach (LineSeg l in p.Lines)
            {
                start = (Vector2)AllVertexs.Find(v => v.Id == l.Start).Data;
                end = (Vector2)AllVertexs.Find(v => v.Id == l.End).Data;
                if (l.Rad != 0)
                {
                    vers.Clear();
                    Vector3[] bools = GeometryCreater.CirclePoints((Vector2)l.Center, start, 0);
                    foreach (Vector3 v in bools)
                    {
                        vers.Add(v.Vec3ToVec2());
                    }
                    for (int i = 0, j = vers.Count; i < j; i++)
                    {
                        AllLine.Add(new MyVector2<Vector2>(vers[i], vers[(i + 1) % j]));
                    }
                }
                else
                {
                    AllLine.Add(new MyVector2<Vector2>(start, end));
                }
            }
        }
		if (State == AreaState.wall)
		{
			// The loop above did not single out the base area, so it is looked up again here to
			// reach its door openings.
			var first = HousePlanHelper.Plan.PavingAreas.Find(a => a.AttachId == AttachId);
			var firstCon = PavingAreaManager.Instance.areas[HousePlanHelper.PlanInfo.Id][first.Id];
			Vector2 tile = firstCon.tileValue;
			foreach (var v in firstCon.polygon_bk)
			{
				for (int i = 0, j = v.vertexV.Length; i < j; i++)
				{
					AllLine.Add(new MyVector2<Vector2>(TileToV(v.vertexV[i], tile), TileToV(v.vertexV[(i + 1) % j], tile)));
				}
			}
         }
    }
    /// <summary>
    /// 铺贴区域集合
    /// </summary>
    /// <param name="area"></param>
    public void AddVertexList(PavingArea area)
    {
        // Appends without checking for duplicates. Calling it twice for one area lists its
        // vertices twice, and Find-based lookups then return the first copy.
        foreach (Vertex v in area.Vertexs)
        {
            AllVertexs.Add(v);
        }
    }
	/// <summary>
	/// 铺贴区域集合
	/// </summary>
	public void UpdateAllVertexList(bool all = false)
	{
		// With all false only the current surface is loaded, which is what the id lookups during
		// editing use; all true loads every area in the plan.
		AllVertexs.Clear();
		List<PavingArea> areaList;
        if (all)
        {
			areaList = HousePlanHelper.Plan.PavingAreas;
		}
		else
        {
			areaList = HousePlanHelper.Plan.PavingAreas.FindAll(p => p.AttachId == AttachId);
		}
		for (int i = 0, j = areaList.Count; i < j; i++)
		{
			// A circle area adds its vertices and its centre, as a Vertex with no id. Other areas add their
			// vertices plus those of their waves.
			if (areaList[i].Lines.Count > 0 && areaList[i].Lines[0].Rad != 0)
			{
				// The centre entry cannot be found by id, but DragAreaAlignCheck compares
				// coordinates and can still snap to it.
				AllVertexs.AddRange(areaList[i].Vertexs);
				AllVertexs.Add(new Vertex(areaList[i].Lines[0].Center));
			}
			else
			{
				AllVertexs.AddRange(areaList[i].Vertexs);
				// Wave outlines belong to the area's controller, so every non-circle area needs a
				// controller registered under Plan.Id.
				var area = PavingAreaManager.Instance.areas[HousePlanHelper.Plan.Id][areaList[i].Id];
				foreach (var wave in area.waves)
				{
					AllVertexs.AddRange(wave.Vertexs);
				}
			}
		}
	}
	#endregion
	#region 公开方法
	/// <summary>
	/// Every editing list starts empty, so the Prepare methods can append straight away; nothing
	/// here touches the house plan.
	/// </summary>
	protected override void Init()
	{
		sideList = new List<MyVector2<Vector2>>();
		AllLine = new List<MyVector2<Vector2>>();
		lines = new List<LineSeg>();
		AllVertexs = new List<Vertex>();
		angleMove = new List<Vertex>();
		moveParms = new List<MoveParm>();
        moveWalls = new List<LineSegController>();
        moveAreas = new List<PavingAreaController>();
        oriPos = new List<Vector2>();
    }
	/// <summary>
	/// 描点画线
	/// </summary>
	/// <param name="myVector2"></param>
	public void AddSide(MyVector2<Vector2> myVector2)
	{
		// Appends as given. Equal endpoints are merged later by CreateGraph or by the area
		// builders, and order matters because RectAreaData and CeilingAreaData create lines in
		// this order.
		sideList.Add(myVector2);
	}
	/// <summary>
	/// The name decides the surface. "floor_X" or "ceiling_X" sets State and takes X as the room
	/// id, while a name with no underscore marks a wall, and the parent object's name becomes
	/// AttachId. A name with three or more parts changes neither State nor AttachId.
	/// </summary>
	public void GenerateFirstArea(GameObject obj)
	{
		string[] strs = obj.name.Split('_');
		// The clicked surface's material is kept first, so that a base area without bricks can
		// later be shown with a copy of it.
		PavingAreaManager.Instance.matFirst = obj.GetComponent<MeshRenderer>().material;
		if (strs.Length == 2)
		{
			if (strs[0] == "floor")
			{
				State = AreaState.floor;
			}
			else if (strs[0] == "ceiling")
			{
				State = AreaState.ceiling;
			}
			AttachId = obj.name;
			RecordProbeAnchor(strs[1]);
		}
		else if (strs.Length == 1)
		{
			// The parent's name is then used as the wall surface key in WallManager below.
			AttachId = obj.transform.parent.name;
			RecordProbeAnchor(AttachId, false);
			State = AreaState.wall;
		}
		Vector2 v;
		List<Vector2> vs = new List<Vector2>();
		var first = HousePlanHelper.Plan.PavingAreas.Find(a => a.AttachId == AttachId);
		if (first != null) //如果铺贴图形已经存在，不再进行绘制
        {
			// When a base area already exists, no outline is built; only the first-area caches are
			// refreshed.
			AreaDraw.firstPaving = false;
			RecordFirst(first);
            //如果只是没有平铺,进行铺贴文件的回复
            if (first.Bricks.Count == 0)
            {
				// Finds the mesh object named by the area id under AreasParent. Assigning a new
				// Material instance means later changes to this mesh's material leave matFirst
				// untouched.
				var meshRenderer = DataController.Instance.AreasParent.Find(first.Id).GetComponent<MeshRenderer>();
				meshRenderer.enabled = true;
				meshRenderer.material = new Material(PavingAreaManager.Instance.matFirst);
            }
			return;
        }
		AreaDraw.firstPaving = true;
		if (State == AreaState.floor || State == AreaState.ceiling)
		{
			// The room is found by the id part of the name. An unknown id leaves vs empty, and the
			// base area below is then built with no vertices.
			Lanvafen.MelvoVio.Models.Room r = HousePlanHelper.Plan.Rooms.Find(room => room.Id == strs[1]);
			if (r != null)
			{
				foreach (var region in r.WallSurfaces)
				{
					// Each wall surface gives its wallVertArray[1] as one corner, in the order the
					// room lists its surfaces.
					v = WallManager.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][region.Id].wallVertArray[1].Vec3ToVec2();
					vs.Add(v);
				}
			}
			// Closes the ring: corners A, B, C, D give sides AB, BC, CD and DA.
			for (int i = 0, j = vs.Count; i < j; i++)
			{
				AddSide(new MyVector2<Vector2>(vs[i], vs[(i + 1) % j]));
			}
			if (State == AreaState.floor)
			{
				RectAreaData();
			}
			else
			{
				CeilingAreaData();
			}
		}
        else if(State == AreaState.wall)
        {
            Debug.Log(HousePlanHelper.PlanInfo.Id);
            Debug.Log(AttachId);
			var wall = WallManager.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][AttachId];
			WallAreaData(wall);
		}
		CreateAreas(plan);
		first = GetFirstArea();
		RecordFirst(first);
		DrawDone();
	}
	/// <summary>
	/// Caches the base outline for later checks. firstAreaV is the start vertex of each line in
	/// line order, which traces the outline when each line ends where the next begins, as the
	/// builders here create them. doorAreaV holds the first four corners of each wall door opening
	/// in surface units. AreaRelationship, CutOffArea and WaistThicknewwChangeOther read these
	/// caches.
	/// </summary>
	void RecordFirst(PavingArea areaIdex)
	{
		PavingAreaManager.Instance.firstArea = areaIdex;
		List<Vector2> lineV = new List<Vector2>();
		// Reset on every call, so door openings from a previous surface are not kept.
		AreaDraw.doorAreaV = new List<Vector2[]>();
		Vector2 start;
		foreach (LineSeg line in areaIdex.Lines)
		{
			start = (Vector2)areaIdex.Vertexs.Find(v => v.Id == line.Start).Data;
			lineV.Add(start);
		}
		AreaDraw.firstAreaV = lineV.ToArray();
		if (State == AreaState.wall)
		{
			var areaCon = PavingAreaManager.Instance.areas[HousePlanHelper.PlanInfo.Id][areaIdex.Id];
			Vector2 tile = areaCon.tileValue;
			foreach (var v in areaCon.polygon_bk)
			{
				Vector2[] bkArea =
				{
					TileToV(v.vertexV[0],tile),
					TileToV(v.vertexV[1],tile),
					TileToV(v.vertexV[2],tile),
					TileToV(v.vertexV[3],tile)
				};
				AreaDraw.doorAreaV.Add(bkArea);
			}
        }
	}
	/// <summary>
	/// For walls, the id is replaced by the id of the first room whose WallSurfaces contain it, and
	/// the probe is looked up under that room id; if no room matches, the wall id is used as it is.
	/// </summary>
	void RecordProbeAnchor(string id, bool isRoomName = true)
	{
		if (!isRoomName)
		{
			foreach (var r in HousePlanHelper.Plan.Rooms)
			{
				if (r.WallSurfaces.Find(w => w.Id == id) != null)
				{
					id = r.Id;
					break;
				}
			}
		}
		Transform target = GlobalValue.JZ.Find("Probes/" + id);
		// Unity's object truth test, which is false when Find returned nothing.
		if (target)
		{
			ProbeAnchor = target;
		}
	}
	/// <summary>
	/// Component-wise scaling, the inverse of the division in Vec2ToVec3: (0.5, 0.25) with tile (4,
	/// 2) gives (2, 0.5).
	/// </summary>
	public static Vector2 TileToV(Vector2 v,Vector2 tile)
	{
		return new Vector2(v.x * tile.x, v.y * tile.y);
	}
	/// <summary>
	/// 生成矩形区域
	/// </summary>
	public void GenerateRectArea()
	{
		// Order matters. CreateGraph consumes sideList into graph, GraphToPlan turns the graph's
		// rings into areas in plan, CreateAreas registers them, and DrawDone refreshes the
		// lookups.
		CreateGraph();
		GraphToPlan(graph);
		CreateAreas(plan);
		DrawDone();
	}
	/// <summary>
	/// 生成圆形区域
	/// </summary>
	/// <param name="center">圆心</param>
	/// <param name="point">圆周上的点</param>
	public void GenerateCircleArea(Vector2 center, Vector2 point)
	{
		CircleAreaData(center, point);
		CreateAreas(plan);
		DrawDone();
	}
	/// <summary>
	/// 生成波打区域
	/// </summary>
	/// <param name="area"></param>
	/// <param name="pavingWay"></param>
	/// <param name="width"></param>
	/// <returns></returns>
	public string GenerateWaveArea(PavingArea area, string pavingWay, float width)
	{
		// The wave area starts with no geometry. Its width travels in the Angle field, and the new
		// id is returned so the caller can find the area.
		string rstr = LinearAreaData(area, pavingWay, width);
		CreateWave(plan);
		return rstr;
	}
	/// <summary>
	/// 后添加波打区域
	/// </summary>
	/// <param name="areaAdd"></param>
	/// <param name="pavingWay"></param>
	/// <returns></returns>
	public string AddWaveArea(string areaAdd,string pavingWay)
	{
		// areaAdd must exist, or add is null and reading its AttachId throws. Unlike
		// LinearAreaData, this attaches the new area to the same surface as add rather than to add
		// itself, and Angle, which LinearAreaData uses for width, is fixed at 0.15.
		PavingArea add = HousePlanHelper.Plan.PavingAreas.Find(a => a.Id == areaAdd);
		PavingArea pavingArea = new PavingArea
		{
			Id = GUIDUtility.GUID,
			PavingWay = pavingWay,
			Vertexs = new List<Vertex>(),
			Lines = new List<LineSeg>(),
			Panner = new IVector2(),
			CellSize = new IVector2(80, 15),
			SeamColor = Color.white,
			SeamSize = 0,
			Angle = 0.15f,
			AttachId = add.AttachId,
			AngleToAttach = add.AngleToAttach,
			Bricks = new List<Brick>()
		};
		PavingAreaManager.Instance.CreateWaveArea(pavingArea, add);
		return pavingArea.Id;
	}
	/// <summary>
	/// 生成腰线
	/// </summary>
	/// <param name="baseArea">基于哪个区域</param>
	/// <param name="pavingWay"></param>
	/// <param name="width"></param>
	public string GenerateWaistArea(PavingArea baseArea, string pavingWay, float width)
	{
		// plan holds only the area LinearAreaData just made, so the loop passes that one area
		// together with its base.
		string rstr = LinearAreaData(baseArea, pavingWay, width);
		for (int i = 0, j = plan.PavingAreas.Count; i < j; i++)
		{
			PavingAreaManager.Instance.CreateWaistArea(plan.PavingAreas[i], baseArea);
		}
		return rstr;
	}
	/// <summary>
	/// 生成图
	/// </summary>
	public void CreateGraph()
	{
		List<Vertex> vs = new List<Vertex>();
		List<Edge> es = new List<Edge>();
		List<Vector2> points = new List<Vector2>();
		// The first pass collects distinct endpoints with List.Contains, which matches Vector2
		// values by Equals.
		foreach (var side in sideList)
		{
			if (!points.Contains(side.x))
			{
				points.Add(side.x);
			}
			if (!points.Contains(side.y))
			{
				points.Add(side.y);
			}
		}
		for (int i = 0; i < points.Count; i++)
		{
			Vertex isHave;
			// A second match is made on the IVector2 form stored in Vertex.Data, so points that
			// convert to the same IVector2 share one vertex.
			if ((isHave = vs.Find(v => v.Data.Equals((IVector2)points[i]))) == null)
			{
				vs.Add(new Vertex(GUIDUtility.GUID, points[i]));
			}
		}
		for (int i = 0; i < sideList.Count; i++)
		{
			Vertex us = vs.Find(v => v.Data.Equals((IVector2)sideList[i].x));
			Vertex vs1 = vs.Find(v => v.Data.Equals((IVector2)sideList[i].y));
			// Each side becomes one edge between the vertices found by value; duplicate sides give
			// duplicate edges.
			es.Add(new Edge(GUIDUtility.GUID, us, vs1));
		}
		// sideList is consumed here.
		sideList.Clear();
		// Keeps only the vertices that some edge uses, one per distinct Data value.
		vs = new List<Vertex>();
		for (int i = 0; i < es.Count; i++)
		{
			Vertex isHave;
			if ((isHave = vs.Find(v => v.Data.Equals(es[i].start.Data))) == null)
			{
				vs.Add(es[i].start);
			}
			if ((isHave = vs.Find(v => v.Data.Equals(es[i].end.Data))) == null)
			{
				vs.Add(es[i].end);
			}
		}

		graph = new Graph();
		for (int i = 0; i < vs.Count; i++)
		{
			graph.AddVertex(vs[i]);
		}
		// Gives each edge endpoint the Id of the kept vertex with equal Data, so corners shared by
		// several sides become one graph node; every edge then gets weight 1.
		for (int i = 0; i < es.Count; i++)
		{
			for (int j = 0; j < vs.Count; j++)
			{
				if (es[i].start.Data.Equals(vs[j].Data))
				{
					es[i].start.Id = vs[j].Id;
				}
				if (es[i].end.Data.Equals(vs[j].Data))
				{
					es[i].end.Id = vs[j].Id;
				}
			}
		}
		for (int i = 0; i < es.Count; i++)
		{
			graph.AddEdge(es[i].start, es[i].end, 1);
		}
	}
	#endregion
	#region 私有方法
	/// <summary>
	/// Turns each closed ring of the graph into a new area. The ring's id from GetRings becomes the
	/// area id, so ringCback.ids and houseDic must stay index-aligned.
	/// </summary>
	void GraphToPlan(Graph graph)
	{
		if (graph == null)
		{
			// A null graph leaves plan null rather than empty.
			plan = null;
			return;
		}
		plan = new HousePlan();
		plan.Walls = new List<Wall>();
		plan.PavingAreas = new List<PavingArea>();

		var ringCback = GraphHelper.GetRings(graph, true);
		// With no rings, plan stays empty and CreateAreas creates nothing.
		if (ringCback == null || ringCback.houseDic == null || ringCback.houseDic.Count <= 0)
		{
			return;
		}

		for (int i = 0, j = ringCback.houseDic.Count; i < j; i++)
		{
			// Fewer than three points cannot enclose an area.
			if(ringCback.houseDic[i].Length < 3)
			{
				continue;
			}
			List<string> vIds = new List<string>();
			//塞边
			List<Vertex> listFinal = new List<Vertex>();
			List<Vertex> newEdges = new List<Vertex>();
			for (int k = 0, l = ringCback.houseDic[i].Length; k < l; k++)
			{
				Vector2 v = ringCback.houseDic[i][k];
				Vertex isHave = HousePlanHelper.Plan.Vertexs.Find(ver => ver.Data.Equals((IVector2)v));

				Vertex newV;
				string vid = "";
				if(isHave == null|| HousePlanHelper.IsPavingVertex(isHave))
				{
					vid = GUIDUtility.GUID;
					newV = new Vertex(vid, (IVector2)v);
					newEdges.Add(newV);
				}
                else if (isHave != null && !HousePlanHelper.IsPavingVertex(isHave))
                {
					vid = GUIDUtility.GUID;
					newV = new Vertex(vid, (IVector2)v);
					newEdges.Add(newV);
				}
				else
				{
					vid = isHave.Id;
					newV = isHave;
				}
				listFinal.Add(newV);
				vIds.Add(vid);
			}

			List<LineSeg> newLineSegs = new List<LineSeg>();
			for (int k = 0, l = ringCback.houseDic[i].Length; k < l; k++)
			{
				int k1 = (k + 1) % l;
				newLineSegs.Add(new LineSeg()
				{
					Id = GUIDUtility.GUID,
					Start = vIds[k],
					End = vIds[k1]
				});
			}

			PavingArea newArea = new PavingArea()
			{
				Id = ringCback.ids[i],
				Vertexs = listFinal,
				Lines = newLineSegs,
				Panner = Vector2.zero,
				Angle = 0f,
				SeamColor = Color.white,
				SeamSize = 0.5f,
				AttachId = AttachId,
				AngleBrickSize = new IVector2(15, 15),
				AngleToAttach = new IVector3(),
				Bricks = new List<Brick>()
			};


			plan.PavingAreas.Add(newArea);
		}
	}
	/// <summary>
	/// 铺贴线集合检测
	/// </summary>
	/// <param name="side"></param>
	/// <returns></returns>
	public bool LineManage(MyVector2<Vector2> side)
	{
        List<MyVector2<Vector2>> lines = new List<MyVector2<Vector2>>();
		// Works on a copy, so adding sideList below does not change AllLine.
		lines.AddRange(AllLine);
		if (AreaDraw.State == DrawAreaState.drawline)
		{
			lines.AddRange(sideList);
		}
		//而这在进行线段集合比较
		int count = lines.Count;
		for (int i = 0; i < count; i++)
		{
			Vector2 cross = MyMathf.LineSegmentCrossPoint(side.x, side.y, lines[i].x, lines[i].y);
			if (cross != GlobalValue.initVec2)
			{
				// A crossing within 0.03 of an endpoint counts as a join, not a crossing; a side
				// ending at (1, 0) that meets a line at (1.02, 0) is accepted.
				if (Vector2.Distance(cross, side.x) < 0.03f || Vector2.Distance(cross, side.y) < 0.03f)
				{
					return false;
				}
				if (Vector2.Distance(cross, lines[i].x) < 0.03f || Vector2.Distance(cross, lines[i].y) < 0.03f)
				{
					return false;
				}
				return true;
			}
			else
			{
				Vector2[] check = { side.x, side.y, lines[i].x, lines[i].y };
				MyMathf.LineSegmentState rstate = MyMathf.CollinearLineSegment(ref check);
				if (rstate == MyMathf.LineSegmentState.same)
				{
					return false;
				}
				else if (rstate == MyMathf.LineSegmentState.contain)
				{
					if(check.Length == 3)
					{
						return false;
					}
                    else if(check.Length == 4)
                    {
						return false;
                    }
				}
				else if (rstate == MyMathf.LineSegmentState.corss)
				{
					// For corss, segments with no shared endpoint and different slopes give false,
					// equal slopes move on to the next line, and a shared endpoint gives true.
					if (side.x != lines[i].x && side.x != lines[i].y && side.y != lines[i].x && side.y != lines[i].y)
					{
						if (MyMathf.Slope(side) != MyMathf.Slope(lines[i]))
						{
							return false;
						}
						continue;
					}
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// 检查一条铺贴线是否穿过点
	/// </summary>
	/// <param name="pos1"></param>
	/// <param name="pos2"></param>
	/// <returns></returns>
	public bool PassByPoint(Vector2 pos1, Vector2 pos2)
    {
		// Only each side's start point is tested against the segment pos1-pos2.
		foreach(var line in sideList)
        {
			if(MyMathf.PointInLineSegment(pos1,pos2,line.x))
            {
				return true;
            }
        }
		return false;
	}
	/// <summary>
	/// 墙内向切线求法
	/// </summary>
	/// <param name="pos1"></param>
	/// <param name="pos2"></param>
	/// <param name="width"></param>
	/// <returns>返回左右切线起始点和终止点的式子</returns>
	public Vector2[] InnerPoint(Vector2 pos1, Vector2 pos2, float width)
	{
		float theta;
		float x1, x2, y1, y2;
		float x3, x4, y3, y4;
		x1 = pos2.x - pos1.x;
		y1 = pos2.y - pos1.y;

		// A vertical segment has no finite slope, so θ is set to π/2 and the up or down test below
		// picks the side.
		if (x1 == 0)
		{
			theta = Mathf.PI / 2;
		}
		else
		{
			theta = Mathf.Atan(y1 / x1);
		}
		x2 = Mathf.Sin(theta);
		y2 = Mathf.Cos(theta);

		x3 = pos1.x - width * x2;
		y3 = pos1.y + width * y2;

		x4 = pos1.x + width * x2;
		y4 = pos1.y - width * y2;

		float x5 = pos2.x - width * x2;
		float y5 = pos2.y + width * y2;

		float x6 = pos2.x + width * x2;
		float y6 = pos2.y - width * y2;
		Vector2[] corner1 = new Vector2[2];

		if (x1 > 0) //向右
		{
			corner1[0] = new Vector2(x4, y4);
			corner1[1] = new Vector2(x6, y6);
		}
		else if (x1 == 0)
		{
			if (y1 > 0)//向上
			{
				corner1[0] = new Vector2(x4, y4);
				corner1[1] = new Vector2(x6, y6);
			}
			else
			{
				corner1[0] = new Vector2(x3, y3); //起始点判断
				corner1[1] = new Vector2(x5, y5);//终点判断
			}
		}
		else
		{
			corner1[0] = new Vector2(x3, y3); //起始点判断
			corner1[1] = new Vector2(x5, y5);//终点判断
		}
		return corner1;
	}

	/// <summary>
	/// 内向转化
	/// </summary>
	/// <param name="innerPoint"></param>
	public void InsideWall(ref List<Vector2[]> innerPoint)
	{
		// Each entry is one offset edge [start, end] in outline order. Each end is moved to where
		// its line meets the next edge's line, so the separate offset edges become a joined
		// outline whose corner i is innerPoint[i][0]. A single edge has no neighbours and is
		// returned unchanged.
		if (innerPoint.Count == 1)
		{
			return;
		}
		// Compares which endpoint of edge 1 is nearer to edge 0's end, to learn whether the pairs
		// run start-to-end or end-to-start; the second loop handles the reversed case.
		if (Vector2.Distance(innerPoint[0][1], innerPoint[1][0]) < Vector2.Distance(innerPoint[0][1], innerPoint[1][1]))
		{
			// Only even entries are solved. Each writes its new corners into both neighbours, so
			// odd entries get both ends from the entries beside them, and with an odd count the
			// last even entry wraps round to entry 0.
			for (int i = 0, j = innerPoint.Count; i < j; i += 2)
			{
				innerPoint[i][0] = MyMathf.LineCrossPoint(innerPoint[i][0], innerPoint[i][1], innerPoint[(i - 1 + j) % j][0], innerPoint[(i - 1 + j) % j][1]);
				// Reusing the start just computed is harmless: it lies on the same line, so the
				// line through it does not change.
				innerPoint[i][1] = MyMathf.LineCrossPoint(innerPoint[i][0], innerPoint[i][1], innerPoint[(i + 1) % j][0], innerPoint[(i + 1) % j][1]);
				innerPoint[(i - 1 + j) % j][1] = innerPoint[i][0];
				innerPoint[(i + 1) % j][0] = innerPoint[i][1];
			}
		}
		else
		{
			for (int i = 0, j = innerPoint.Count; i < j; i += 2)
			{
				innerPoint[i][1] = MyMathf.LineCrossPoint(innerPoint[i][0], innerPoint[i][1], innerPoint[(i - 1 + j) % j][0], innerPoint[(i - 1 + j) % j][1]);
				innerPoint[i][0] = MyMathf.LineCrossPoint(innerPoint[i][0], innerPoint[i][1], innerPoint[(i + 1) % j][0], innerPoint[(i + 1) % j][1]);
				innerPoint[(i - 1 + j) % j][0] = innerPoint[i][1];
				innerPoint[(i + 1) % j][1] = innerPoint[i][0];
			}
		}

	}
	/// <summary>
	/// 矩形铺贴区域数据准备
	/// </summary>
	private void RectAreaData()
	{
		// Builds one area straight from sideList with no ring search, because the room corners
		// already arrive in ring order. Vertices are the distinct endpoints in order of first
		// appearance, and lines follow sideList order.
		List<LineSeg> lines = new List<LineSeg>();
		List<IVector2> points = new List<IVector2>();
		List<Vertex> points1 = new List<Vertex>();
		foreach (var side in sideList)
		{
			if (!points.Contains(side.x))
			{
				points.Add(side.x);
			}
			if (!points.Contains(side.y))
			{
				points.Add(side.y);
			}
		}

		for (int i = 0; i < points.Count; i++)
		{
			Vertex isHave;
			if ((isHave = points1.Find(v => v.Data.Equals(points[i]) )) == null)
			{
				points1.Add(new Vertex(GUIDUtility.GUID, points[i]));
			}
		}
		for (int i = 0; i < sideList.Count; i++)
		{
			Vertex us = points1.Find(v => v.Data.Equals((IVector2)sideList[i].x));
			Vertex vs1 = points1.Find(v => v.Data.Equals((IVector2)sideList[i].y));
			lines.Add(new LineSeg()
			{
				Id = GUIDUtility.GUID,
				Start = us.Id,
				End = vs1.Id
			});
		}
		PavingArea area = new PavingArea()
		{
			Id = GUIDUtility.GUID,
			Vertexs = points1,
			Lines = lines,
			Panner = Vector2.zero,
			Angle = 0f,
			SeamColor = Color.white,
			SeamSize = 0.5f,
			AngleBrickSize = new IVector2(15, 15),
			AttachId = AttachId,
			AngleToAttach = new IVector3(),
			Bricks = new List<Brick>()
		};
		plan = new HousePlan();
		plan.PavingAreas = new List<PavingArea>();
		plan.PavingAreas.Add(area);
		sideList.Clear();
	}

	/// <summary>
	/// 圆形铺贴区域数据准备
	/// </summary>
	/// <param name="center"></param>
	/// <param name="point"></param>
	private void CircleAreaData(Vector2 center, Vector2 point)
	{
		// The circle is stored as two vertices at opposite ends of a diameter: point and its
		// mirror 2·center − point, so center (1, 1) with point (3, 1) gives (-1, 1). The single
		// LineSeg carries Rad 360 and Center, which CheckVertexOrCircleMove, PrepareEdgeMove and
		// PavingAreaPoins test for.
		Vector2 tmp = 2 * center - point;
		List<Vertex> points = new List<Vertex>();
		List<LineSeg> lines = new List<LineSeg>();
		points.Add(new Vertex(GUIDUtility.GUID, point));
		points.Add(new Vertex(GUIDUtility.GUID, tmp));
		lines.Add(new LineSeg()
		{
			Id = GUIDUtility.GUID,
			Start = points[0].Id,
			End = points[1].Id,
			Rad = 360f,
			Center = center
		});
		PavingArea pavingArea = new PavingArea()
		{
			Id = GUIDUtility.GUID,
			Vertexs = points,
			Lines = lines,
			Panner = Vector2.zero,
			Angle = 0f,
			SeamColor = Color.white,
			SeamSize = 0.5f,
			AngleBrickSize = new IVector2(15, 15),
			AttachId = AttachId,
			Bricks = new List<Brick>()
		};
		plan = new HousePlan();
		plan.PavingAreas = new List<PavingArea>();
		plan.PavingAreas.Add(pavingArea);
		sideList.Clear();
	}

	/// <summary>
	/// Makes an empty area for a wave or waist band. Geometry is added later and the width is
	/// carried in Angle. AttachId is the parent area's id, not the surface id, which is how child
	/// areas are found elsewhere with FindAll on AttachId equal to the parent's id.
	/// </summary>
	string LinearAreaData(PavingArea area, string pavingWay,float width)
	{
		PavingArea pavingArea = new PavingArea
		{
			Id = GUIDUtility.GUID,
			PavingWay = pavingWay,
			Vertexs = new List<Vertex>(),
			Lines = new List<LineSeg>(),
			Panner = new IVector2(),
			CellSize = new IVector2(80, 15),
			SeamColor = Color.white,
			SeamSize = 0,
			Angle = width,
			AttachId = area.Id,
			AngleToAttach = area.AngleToAttach,
			Bricks = new List<Brick>()
		};
		plan = new HousePlan();
		plan.PavingAreas = new List<PavingArea>();
		plan.PavingAreas.Add(pavingArea);
		return pavingArea.Id;
	}

	/// <summary>
	/// Builds a rectangle around the wall's base segment from wallVertArray[1] to [2], stretched
	/// half the floor height to each side, with a 0.0003 shift whose sign follows the wall's
	/// direction. Only wall angles 90 and 0 are handled; any other angle leaves fourP empty. For
	/// angle 90 with vps (2, 0), vpe (2, 3) and floor height 2.8, the corners are (0.5997, 3),
	/// (0.5997, 0), (3.3997, 0), (3.3997, 3) and AngleToAttach is (90, 0, 90).
	/// </summary>
	void WallAreaData(WallSurfacesController wall)
	{
		Vector3 angleToAttach;
		angleToAttach = new Vector3();
		float height = HousePlanHelper.FloorHeight * 0.5f;
		float zFix = 0.0003f;
		List<Vector2> fourP = new List<Vector2>();
		Vector2 vps = wall.wallVertArray[1].Vec3ToVec2();
		Vector2 vpe = wall.wallVertArray[2].Vec3ToVec2();
		if (wall.Model.Angle == 90)
		{
			if (vps.y > vpe.y)
			{
				fourP.Add(new Vector2(vps.x - height + zFix, vps.y));
				fourP.Add(new Vector2(vpe.x - height + zFix, vpe.y));
				fourP.Add(new Vector2(vpe.x + height + zFix, vpe.y));
				fourP.Add(new Vector2(vps.x + height + zFix, vps.y));
				angleToAttach = new Vector3(-90, 0, -90);
			}
			else
			{
				fourP.Add(new Vector2(vpe.x - height - zFix, vpe.y));
				fourP.Add(new Vector2(vps.x - height - zFix, vps.y));
				fourP.Add(new Vector2(vps.x + height - zFix, vps.y));
				fourP.Add(new Vector2(vpe.x + height - zFix, vpe.y));
				angleToAttach = new Vector3(90, 0, 90);
			}
		}
		else if (wall.Model.Angle == 0)
		{
			if (vps.x > vpe.x)
			{
				fourP.Add(new Vector2(vpe.x, vpe.y + height - zFix));
				fourP.Add(new Vector2(vpe.x, vpe.y - height - zFix));
				fourP.Add(new Vector2(vps.x, vps.y - height - zFix));
				fourP.Add(new Vector2(vps.x, vps.y + height - zFix));
				angleToAttach = new Vector3(0, -90, 0);
			}
			else
			{
				fourP.Add(new Vector2(vps.x, vps.y + height + zFix));
				fourP.Add(new Vector2(vps.x, vps.y - height + zFix));
				fourP.Add(new Vector2(vpe.x, vpe.y - height + zFix));
				fourP.Add(new Vector2(vpe.x, vpe.y + height + zFix));
				angleToAttach = new Vector3(-180, 90, 0);
			}
		}

		//点集合
		List<LineSeg> lineSegs = new List<LineSeg>();
		List<Vertex> points = new List<Vertex>();
		for (int i = 0; i < fourP.Count; i++)
		{
			points.Add(new Vertex(GUIDUtility.GUID, fourP[i]));
		}
		for (int i = 0, j = points.Count; i < j; i++)
		{
			lineSegs.Add(new LineSeg()
			{
				Id = GUIDUtility.GUID,
				Start = points[i].Id,
				End = points[(i + 1) % j].Id
			});
		}
		PavingArea pavingArea = new PavingArea()
		{
			Id = GUIDUtility.GUID,
			Vertexs = points,
			Lines = lineSegs,
			Panner = Vector2.zero,
			Angle = 0f,
			SeamColor = Color.white,
			SeamSize = 0.5f,
			AngleBrickSize = new IVector2(15, 15),
			AttachId = AttachId,
			AngleToAttach = (IVector3)angleToAttach,
			Bricks = new List<Brick>()
		};
		//终极处理 墙面铺贴批量旋转数据量没有保存好 所以角度判断靠着墙角
		if (Mathf.Abs(angleToAttach.z) == 90)
		{
			// Only the angle 90 branches set z to ±90, so those walls get paving Angle 90 and the
			// others keep 0.
			pavingArea.Angle = 90;
		}
		plan = new HousePlan();
		plan.PavingAreas = new List<PavingArea>();
		plan.PavingAreas.Add(pavingArea);
	}

	/// <summary>
	/// Maps the first four corners of a 3D door polygon into the paving's tile-space form. The
	/// height y is folded into the axis that WallAreaData stretches across, Vec2ToVec3 then divides
	/// by tileValue and puts the paving height in y. Wall angles other than 90 and 0 return null.
	/// </summary>
	public Vector3[] WallAreaBK(WallSurfacesController wall, Polygon pol,Vector2 tileValue)
	{
		float height = HousePlanHelper.FloorHeight * 0.5f;
		float zFix = 0.001f;
		Vector2 vps = wall.wallVertArray[1].Vec3ToVec2();
		Vector2 vpe = wall.wallVertArray[2].Vec3ToVec2();
		if (wall.Model.Angle == 90)
		{
			if (vps.y > vpe.y)
			{
                return new Vector3[]
                {
					Vec2ToVec3(new Vector2(pol.vertex3[0].x - pol.vertex3[0].y + height + zFix,pol.vertex3[0].z),height, tileValue),
					Vec2ToVec3(new Vector2(pol.vertex3[1].x - pol.vertex3[1].y + height + zFix ,pol.vertex3[1].z),height, tileValue),
					Vec2ToVec3(new Vector2(pol.vertex3[2].x - pol.vertex3[2].y + height + zFix ,pol.vertex3[2].z),height, tileValue),
					Vec2ToVec3(new Vector2(pol.vertex3[3].x - pol.vertex3[3].y + height + zFix ,pol.vertex3[3].z),height, tileValue)
				};
			}
			else
			{
				return new Vector3[]
				{
					Vec2ToVec3(new Vector2(pol.vertex3[0].x + pol.vertex3[0].y - height - zFix,pol.vertex3[0].z),height, tileValue),
					Vec2ToVec3(new Vector2(pol.vertex3[1].x + pol.vertex3[1].y - height - zFix ,pol.vertex3[1].z),height, tileValue),
					Vec2ToVec3(new Vector2(pol.vertex3[2].x + pol.vertex3[2].y - height - zFix ,pol.vertex3[2].z),height, tileValue),
					Vec2ToVec3(new Vector2(pol.vertex3[3].x + pol.vertex3[3].y - height - zFix ,pol.vertex3[3].z),height, tileValue)
				};
			}
		}
		else if (wall.Model.Angle == 0)
		{
			if (vps.x > vpe.x)
			{
				return new Vector3[]
				{
					Vec2ToVec3(new Vector2(pol.vertex3[0].x,pol.vertex3[0].z + pol.vertex3[0].y - height - zFix),height, tileValue),
					Vec2ToVec3(new Vector2(pol.vertex3[1].x,pol.vertex3[1].z + pol.vertex3[1].y - height - zFix),height, tileValue),
					Vec2ToVec3(new Vector2(pol.vertex3[2].x,pol.vertex3[2].z + pol.vertex3[2].y - height - zFix),height, tileValue),
					Vec2ToVec3(new Vector2(pol.vertex3[3].x,pol.vertex3[3].z + pol.vertex3[3].y - height - zFix),height, tileValue)
				};
			}
			else
			{
                return new Vector3[]
                {
					Vec2ToVec3(new Vector2(pol.vertex3[0].x,pol.vertex3[0].z - pol.vertex3[0].y + height + zFix),height, tileValue),
					Vec2ToVec3(new Vector2(pol.vertex3[1].x,pol.vertex3[1].z - pol.vertex3[1].y + height + zFix),height, tileValue),
					Vec2ToVec3(new Vector2(pol.vertex3[2].x,pol.vertex3[2].z - pol.vertex3[2].y + height + zFix),height, tileValue),
					Vec2ToVec3(new Vector2(pol.vertex3[3].x,pol.vertex3[3].z - pol.vertex3[3].y + height + zFix),height, tileValue)
				};
			}
		}
        else
        {
			return null;
        }
	}

	void CeilingAreaData()
	{
		List<LineSeg> lines = new List<LineSeg>();
		List<IVector2> points = new List<IVector2>();
		List<Vertex> points1 = new List<Vertex>();
		foreach (var side in sideList)
		{
			if (!points.Contains(side.x))
			{
				points.Add(side.x);
			}
			if (!points.Contains(side.y))
			{
				points.Add(side.y);
			}
		}

		for (int i = 0; i < points.Count; i++)
		{
			Vertex isHave;
			if ((isHave = points1.Find(v => v.Data.Equals(points[i]))) == null)
			{
				points1.Add(new Vertex(GUIDUtility.GUID, points[i]));
			}
		}
		for (int i = 0; i < sideList.Count; i++)
		{
			Vertex us = points1.Find(v => v.Data.Equals((IVector2)sideList[i].x));
			Vertex vs1 = points1.Find(v => v.Data.Equals((IVector2)sideList[i].y));
			lines.Add(new LineSeg()
			{
				Id = GUIDUtility.GUID,
				Start = us.Id,
				End = vs1.Id
			});
		}
		// Same outline as RectAreaData; only AngleToAttach differs, set to (-180, 0, -180).
		PavingArea area = new PavingArea()
		{
			Id = GUIDUtility.GUID,
			Vertexs = points1,
			Lines = lines,
			Panner = Vector2.zero,
			Angle = 0f,
			SeamColor = Color.white,
			SeamSize = 0.5f,
			AngleBrickSize = new IVector2(15, 15),
			AttachId = AttachId,
			AngleToAttach = (IVector3)new Vector3(-180, 0, -180),
			Bricks = new List<Brick>()
		};
		plan = new HousePlan();
		plan.PavingAreas = new List<PavingArea>();
		plan.PavingAreas.Add(area);
		sideList.Clear();
	}

	/// <summary>
	/// 裁切图形
	/// </summary>
	public void CutArea(MyVector2<Vector2> cutLine)
	{
		// Splits each area on the surface that the cut line meets at two points into two new
		// areas; areas that have waves are skipped.
		List<PavingArea> pas = HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == AttachId);
		PavingAreaController pc;
		Vector2 c;

		List<PavingArea> areaCuts = new List<PavingArea>();
		List<Vector2> crossPoints = new List<Vector2>();
		List<int> aIndexs = new List<int>();
		List<bool> aBools = new List<bool>();

		List<PavingArea> newPas = new List<PavingArea>();
		foreach (var pa in pas)
		{
			pc = PavingAreaManager.Instance.areas[HousePlanHelper.Plan.Id][pa.Id];
            if (pc.waves.Count>0)
            {
				continue;
            }
			crossPoints.Clear();
			aIndexs.Clear();
			aBools.Clear();
			// Walks each edge i→i+1 and collects up to two cut points. A vertex within 0.1 of a
			// cut end, or a crossing within 0.1 of a vertex, is stored as that vertex with aBools
			// false. A crossing inside the edge, or a cut end lying on the edge, is stored after
			// vertex i with aBools true. crossPoints skips exact repeats.
			for (int i = 0, j = pa.Vertexs.Count; i < j; i++)
			{
				if (CutAreaHelper(pa.Vertexs[i].Data, cutLine.x)|| CutAreaHelper(pa.Vertexs[i].Data, cutLine.y))
				{
					if (!crossPoints.Contains(pa.Vertexs[i].Data))
					{
						crossPoints.Add(pa.Vertexs[i].Data);
						aIndexs.Add(i);
						aBools.Add(false);
					}
				}
				else if (CutAreaHelper(pa.Vertexs[(i + 1) % j].Data, cutLine.x) || CutAreaHelper(pa.Vertexs[(i + 1) % j].Data, cutLine.y))
				{
					if (!crossPoints.Contains(pa.Vertexs[(i + 1) % j].Data))
					{
						crossPoints.Add(pa.Vertexs[(i + 1) % j].Data);
						aIndexs.Add((i + 1) % j);
						aBools.Add(false);
					}
				}
				else
				{

					c = MyMathf.LineSegmentCrossPoint(cutLine.x, cutLine.y, pa.Vertexs[i].Data, pa.Vertexs[(i + 1) % j].Data);

					if (c != GlobalValue.initVec2)
					{
						if (!crossPoints.Contains(c))
						{
							if (CutAreaHelper(pa.Vertexs[i].Data,c))
							{
								crossPoints.Add(c);
								aIndexs.Add(i);
								aBools.Add(false);
							}
							else if (CutAreaHelper(pa.Vertexs[(i + 1) % j].Data,c))
							{
								crossPoints.Add(c);
								aIndexs.Add((i + 1) % j);
								aBools.Add(false);
							}
							else
							{
								crossPoints.Add(c);
								aIndexs.Add(i);
								aBools.Add(true);
							}
						}
					}
					else
					{
						if (MyMathf.PointInLineSegment(pa.Vertexs[i].Data, pa.Vertexs[(i + 1) % j].Data, cutLine.x))
						{
							if (!crossPoints.Contains(cutLine.x))
							{
								crossPoints.Add(cutLine.x);
								aIndexs.Add(i);
								aBools.Add(true);
							}
						}
						else if (MyMathf.PointInLineSegment(pa.Vertexs[i].Data, pa.Vertexs[(i + 1) % j].Data, cutLine.y))
						{
							if (!crossPoints.Contains(cutLine.y))
							{
								crossPoints.Add(cutLine.y);

								aIndexs.Add(i);
								aBools.Add(true);
							}
						}
					}
				}
				if (crossPoints.Count == 2)
				{
					// Two existing vertices one index apart mean the cut runs along an edge, so
					// that area is not split.
					if (!aBools[0] && !aBools[1] && Mathf.Abs(aIndexs[0] - aIndexs[1]) == 1)
					{
						break;
					}
					//裁切区域集合
					areaCuts.Add(pa);
					//裁切后新区域
					newPas.AddRange(Regroup(pa, crossPoints, aIndexs, aBools));
					break;
				}
			}
		}
		// When the base area is cut along with others, its two pieces come first in newPas because
		// the base leads pas. They are dropped, so the base stays whole.
		if (newPas.Count > 2&& areaCuts.Contains( PavingAreaManager.Instance.firstArea))
		{
			newPas.RemoveAt(0);
			newPas.RemoveAt(0);
        }
		foreach (var p in newPas)
		{
			PavingAreaManager.Instance.CreateArea(p);
		}

		if(areaCuts.Contains(PavingAreaManager.Instance.firstArea))
        {
			// The base leaves the delete list, so it stays in the plan; it sits at index 0 for the
			// same reason.
			areaCuts.RemoveAt(0);
        }
		for (int i = 0, j = areaCuts.Count; i < j; i++)
		{
			Material mat = PavingAreaManager.Instance.areas[HousePlanHelper.Plan.Id][areaCuts[i].Id].Obj.GetComponent<MeshRenderer>().material;
			// Cut area i's pieces are at newPas[2i] and [2i + 1], since Regroup returns two per
			// cut. Each piece gets its own copy of the cut area's material before the original is
			// deleted.
			PavingAreaManager.Instance.areas[HousePlanHelper.Plan.Id][newPas[i * 2].Id].Obj.GetComponent<MeshRenderer>().material = new Material(mat);
			PavingAreaManager.Instance.areas[HousePlanHelper.Plan.Id][newPas[i * 2 + 1].Id].Obj.GetComponent<MeshRenderer>().material = new Material(mat);
			PavingAreaManager.Instance.DeletePaving(areaCuts[i]);
		}

		DrawDone();
	}
	/// <summary>
	/// Proximity test with the fixed 0.1 tolerance that CutArea uses for every vertex match.
	/// </summary>
	public bool CutAreaHelper(Vector2 point,Vector2 cross)
	{
		if (Vector2.Distance(point, cross) < 0.1f)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Inserts the cut points into the vertex loop and splits the loop into two areas, each running
	/// from one cut point to the other. A square v0..v3 cut through edges 0 and 2 becomes v0, c0,
	/// v1, v2, c1, v3 with indexs 1 and 4, giving pieces c0, v1, v2, c1 and c1, v3, v0, c0.
	/// </summary>
	private List<PavingArea> Regroup(PavingArea area, List<Vector2> crossPoints, List<int> indexs, List<bool> addBool)
	{
		List<IVector2> vIVector2s = new List<IVector2>();
		List<PavingArea> pavingAreas = new List<PavingArea>();
        foreach (var v in area.Vertexs)
        {
			vIVector2s.Add(v.Data);
        }
		for (int i = 0; i < 2; i++)
		{
			if (addBool[i])
			{
				if (indexs[i] + 1 == vIVector2s.Count)
                {
					vIVector2s.Add(crossPoints[i]);
				}
				else
				{
					vIVector2s.Insert(indexs[i] + 1, crossPoints[i]);
				}

				// The insertion shifts this index and every later one up by one, so indexs[i] now
				// points at the inserted point itself.
				for (int j = i; j < 2; j++)
				{
					indexs[j] = indexs[j] + 1;
				}
			}
		}

		for (int j = 0; j < 2; j++)
		{
			List<LineSeg> lines = new List<LineSeg>();
			List<Vertex> ls = new List<Vertex>();
			// The wrap-around branch collects from indexs[j] to the end and then from 0, so both
			// pieces include both cut points.
			if (indexs[j] < indexs[(j + 1) % 2])
			{
				for (int k = indexs[j]; k < indexs[(j + 1) % 2] + 1; k++)
				{
					ls.Add(new Vertex(GUIDUtility.GUID, vIVector2s[k]));
				}
				// Each piece keeps the source area's Angle, seam and AngleToAttach, gets fresh
				// vertex ids, and has Panner reset.
				RegroupHelper(ref ls);
				for (int i = 0, k = ls.Count; i < k; i++)
				{
					lines.Add(new LineSeg()
					{
						Id = GUIDUtility.GUID,
						Start = ls[i].Id,
						End = ls[(i + 1) % k].Id
					});
				}

				PavingArea pavingArea = new PavingArea()
				{
					Id = GUIDUtility.GUID,
					Vertexs = ls,
					Lines = lines,
					Panner = Vector2.zero,
					Angle = area.Angle,
					SeamColor = area.SeamColor,
					SeamSize = area.SeamSize,
					AngleBrickSize = area.AngleBrickSize,
					AttachId = AttachId,
					AngleToAttach = area.AngleToAttach,
					Bricks = area.Bricks
				};
				pavingAreas.Add(pavingArea);
			}
			else
			{
				for (int k = indexs[j]; k < vIVector2s.Count; k++)
				{
					ls.Add(new Vertex(GUIDUtility.GUID, vIVector2s[k]));
				}
				for (int k = 0; k < indexs[(j + 1) % 2] + 1; k++)
				{
					ls.Add(new Vertex(GUIDUtility.GUID, vIVector2s[k]));
				}
				RegroupHelper(ref ls);
				for (int i = 0, k = ls.Count; i < k; i++)
				{
					lines.Add(new LineSeg()
					{
						Id = GUIDUtility.GUID,
						Start = ls[i].Id,
						End = ls[(i + 1) % k].Id
					});
				}

				PavingArea pavingArea = new PavingArea()
				{
					Id = GUIDUtility.GUID,
					Vertexs = ls,
					Lines = lines,
					Panner = Vector2.zero,
					Angle = area.Angle,
					SeamColor = area.SeamColor,
					SeamSize = area.SeamSize,
					AngleBrickSize = area.AngleBrickSize,
					AttachId = AttachId,
					AngleToAttach = area.AngleToAttach,
					Bricks = area.Bricks
				};
				pavingAreas.Add(pavingArea);
			}
		}
		return pavingAreas;
	}
	/// <summary>
	/// Drops each vertex whose two neighbours line up within 0.1 in x or in y, which removes points
	/// left in the middle of an axis-aligned side. (0,0), (1,0), (2,0), (2,1) loses (1,0) because
	/// its neighbours share y = 0. Every removal is decided from the list as it was before any
	/// vertex is taken out.
	/// </summary>
	private void RegroupHelper(ref List<Vertex> vList)
	{
		List<Vertex> temp = new List<Vertex>();
		for (int i = 0, j = vList.Count; i < j; i++)
		{
			if (Mathf.Abs(vList[(i + j - 1) % j].Data.X - vList[(i + 1) % j].Data.X) < 0.1f
					|| Mathf.Abs(vList[(i + j - 1) % j].Data.Y - vList[(i + 1) % j].Data.Y) < 0.1f)
			{
				temp.Add(vList[i]);
			}
		}
		foreach (var t in temp)
		{
			vList.Remove(t);
		}

	}
	/// <summary>
	/// Rotates each given area's object about center using the first area's AngleToAttach: Y about
	/// the x axis, then Z about the z axis. The angles are negated when paving is true and applied
	/// as stored when it is false.
	/// </summary>
	public void RotateWallArea(List<PavingArea> area, bool paving, Vector3 center)
	{
		var para = area[0];
		Transform parent;
		PavingAreaController pc;
		foreach (var a in area)
		{
			pc = PavingAreaManager.Instance.areas[HousePlanHelper.PlanInfo.Id][a.Id];
			parent = pc.Obj.transform;
			if (paving)
			{
				parent.RotateAround(center, Vector3.right, -para.AngleToAttach.Y);
				parent.RotateAround(center, Vector3.forward, -para.AngleToAttach.Z);
			}
			else
			{
				parent.RotateAround(center, Vector3.right, para.AngleToAttach.Y);
				parent.RotateAround(center, Vector3.forward, para.AngleToAttach.Z);
			}
		}
	}
	/// <summary>
	/// Registers each scratch-plan area with PavingAreaManager unless CreateCheck finds an existing
	/// area with the same corners.
	/// </summary>
	private void CreateAreas(HousePlan plan)
	{
		for (int i = 0, j = plan.PavingAreas.Count; i < j; i++)
		{
			if (CreateCheck(plan.PavingAreas[i]))
			{
				continue;
			}
			PavingAreaManager.Instance.CreateArea(plan.PavingAreas[i]);
		}
	}
	/// <summary>
	/// 新画的铺贴是否在之前的铺贴
	/// </summary>
	/// <param name="plan"></param>
	/// <returns></returns>
	bool CreateCheck(PavingArea plan)
	{
		// Compares against the surface's areas except the first one listed, the base. A new area
		// may therefore match the base's corners but not those of another area. With no areas at
		// all, nothing is skipped.
		List<PavingArea> ps = HousePlanHelper.Plan.PavingAreas.FindAll(p => p.AttachId == plan.AttachId);
		if (ps.Count > 0)
		{
			ps.RemoveAt(0);
		}
		else
		{
			return false;
		}
		Vector2[] points = PavingAreaPoins(plan);
		Vector2[] points1;
        foreach (var p in ps)
        {
			points1 = PavingAreaPoins(p);
			if (SameArea(points, points1))//如果点到点的距离足够近算在一个图块内
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 创建波打线
	/// </summary>
	/// <param name="plan"></param>
	private void CreateWave(HousePlan plan)
	{
		for (int i = 0, j = plan.PavingAreas.Count; i < j; i++)
		{
			PavingAreaManager.Instance.CreateWaveArea(plan.PavingAreas[i], null);
		}
	}
	#endregion
	#region 铺贴工具方法
	/// <summary>
	/// 图块是否顺时针
	/// </summary>
	/// <returns></returns>
	public bool IsCW(Vector2[] vertexV)
	{
		// Picks the lowest vertex, leftmost on ties, and returns true when the cross product of
		// (previous − lowest) and (next − lowest) is negative. (0,0), (1,0), (1,1), (0,1) gives
		// previous (0,1) and next (1,0), a product of −1, so true; the reversed order gives false.
		// Callers reverse lists until this is true, so InnerPoint's right-hand offset points the
		// same way all round.
		int nCount = vertexV.Length;
		if (vertexV == null || nCount <= 0)
		{
			return false;
		}

		Vector2 ptLeftmost = vertexV[0];
		int nLeftmostIndex = 0;
		for (int i = 1; i < nCount; i++)
		{
			if (ptLeftmost.y > vertexV[i].y)
			{
				ptLeftmost = vertexV[i];
				nLeftmostIndex = i;
			}
			else if (ptLeftmost.y == vertexV[i].y && ptLeftmost.x > vertexV[i].x)
			{
				ptLeftmost = vertexV[i];
				nLeftmostIndex = i;
			}
		}
		int nLeftmostBeforeIndex = nLeftmostIndex - 1 < 0 ? nLeftmostIndex - 1 + nCount : nLeftmostIndex - 1;
		int nLeftmostAfterIndex = nLeftmostIndex + 1 >= nCount ? nLeftmostIndex + 1 - nCount : nLeftmostIndex + 1;

		Vector2 ptPreLeftmost = vertexV[nLeftmostBeforeIndex];
		Vector2 ptAfterLeftmost = vertexV[nLeftmostAfterIndex];
		//面积计算，判断(p2-p1)X(p3-p2)大于0则逆时针
		float fRes = Multiply(ptPreLeftmost, ptAfterLeftmost, ptLeftmost);

		return (fRes < 0);
	}
	/// <summary>
	/// 图块的极值点
	/// </summary>
	/// <param name="vers"></param>
	/// <param name="min"></param>
	/// <param name="max"></param>
	public void AreaExtremum(Vector3[] vers, out Vector2 min, out Vector2 max)
	{
		Vector2[] vs = Helper.Vec3ToVec2(vers);
		MyMathf.ExtremePoint(vs, out min, out max);
	}
	/// <summary>
	/// 二维变三维
	/// </summary>
	/// <param name="point"></param>
	/// <param name="pavingHeight"></param>
	/// <returns></returns>
	Vector3 Vec2ToVec3(Vector2 point, float pavingHeight, Vector2 tileValue)
    {
		// (2, 0.5) with tile (4, 2) and height h gives (0.5, h, 0.25).
		return new Vector3(point.x / tileValue.x, pavingHeight, point.y / tileValue.y);
    }
	/// <summary>
	/// 叉乘
	/// </summary>
	/// <param name="sp"></param>
	/// <param name="ep"></param>
	/// <param name="op"></param>
	/// <returns></returns>
	float Multiply(Vector2 sp, Vector2 ep, Vector2 op)
	{
		// The z component of the cross product of (sp − op) and (ep − op).
		return ((sp.x - op.x) * (ep.y - op.y) - (ep.x - op.x) * (sp.y - op.y));
	}
	#endregion
	#region 编辑方法
	/// <summary>
	/// 顶点移动
	/// </summary>
	/// <param name="movePara"></param>
	void VertexMove(MoveParm movePara)
	{
		// Unity's null test: a missing or destroyed handle skips the whole move, vertex data
		// included.
		if (!movePara.obj)
		{
			return;
		}
		// Data is written first, then the handle object moves, keeping its current height.
		UpdateVertex(movePara.id, movePara.movePosition);
		movePara.obj.transform.position = movePara.movePosition.Vec2ToVec3(movePara.obj.transform.position.y);
	}
	/// <summary>
	/// 顶点移动行为
	/// </summary>
	public void MoveVertexAction(List<Vertex> vertexMoves)
    {
        // Replay target for undo and redo. Writes each recorded position back into AllVertexs by
        // id, then refreshes the handles, line controllers and meshes of every area on the surface
        // except the first listed, plus the meshes of those areas' child areas.
        for (int i = 0, j = AllVertexs.Count; i < j; i++)
        {
            for (int ii = 0, jj = vertexMoves.Count; ii < jj; ii++)
            {
                if (vertexMoves[ii].Id == AllVertexs[i].Id)
                {
                    AllVertexs[i].Data = vertexMoves[ii].Data;
                }
            }
        }
		// The surface must have at least one area, or RemoveAt(0) throws.
		var areas = HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == AttachId);
		areas.RemoveAt(0);
		List<PavingArea> childOlds = new List<PavingArea>();
        foreach (var childOld in areas)
        {
			childOlds.AddRange(HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == childOld.Id));
        }
		foreach (var pav in areas)
		{
			foreach (var ver in pav.Vertexs)
			{
				PavingVertexManager.Instance.pavingVertexs[HousePlanHelper.PlanInfo.Id][ver.Id].UpdatePosition();
			}
			foreach (var seg in pav.Lines)
			{
				LineSegManager.Instance.lineSegs[HousePlanHelper.PlanInfo.Id][seg.Id].VertexUpdate();
			}
			PavingAreaManager.Instance.areas[HousePlanHelper.PlanInfo.Id][pav.Id].ResetMesh();
		}
		foreach (var olds in childOlds)
		{
			PavingAreaManager.Instance.areas[HousePlanHelper.PlanInfo.Id][olds.Id].ResetMesh();
		}
	}
	/// <summary>
	/// 区域整体拖动行为
	/// </summary>
	public void DragAreaAction(List<Vertex> form, Vector2 offset)
    {
		// Snaps before moving, so the stored end positions are the snapped ones; form holds the
		// positions from PrepareAreaMove and becomes the undo state.
		DragAreaAlignCheck(ref offset);
		AreaMove(offset);
        List<Vertex> to = new List<Vertex>();
        foreach (var vm in form)
        {
			to.Add(new Vertex
			{
				Id = vm.Id,
				Data = AllVertexs.Find(v => v.Id == vm.Id).Data
			}); ;
        }
		Step<List<Vertex>> step = new Step<List<Vertex>>(form, to, MoveVertexAction);
		HousePlanHelper.UndoRedo.AddStep(step);
	}
	/// <summary>
	/// 顶点拖动行为
	/// </summary>
	public void DragVertexAction(List<Vertex> form)
    {
		// The vertices were already moved during the drag, so this only records their current
		// positions as the redo state against form.
		List<Vertex> to = new List<Vertex>();
		foreach (var v in form)
		{
			to.Add(new Vertex
			{
				Id = v.Id,
				Data = GetVertexData(v.Id)
			});
		}
		Step<List<Vertex>> step = new Step<List<Vertex>>(form, to, MoveVertexAction);
		HousePlanHelper.UndoRedo.AddStep(step);
	}
	/// <summary>
	/// 边拖拽行为
	/// </summary>
	/// <param name="form"></param>
	public void DragWallAction(List<Vertex> form, Vector2 movePos, Vector2 offset)
    {
        // Snapping to a nearby parallel edge comes before the move, so the recorded end state
        // matches what is on screen.
        offset = LineMoveAlignCheck(offset);
        EdgeMove(movePos, offset, form);
		List<Vertex> to = new List<Vertex>();
        foreach (var vm in form)
        {
			to.Add(new Vertex
            {
				Id = vm.Id,
				Data = AllVertexs.Find(v => v.Id == vm.Id).Data
			});
		}
		Step<List<Vertex>> step = new Step<List<Vertex>>(form, to, MoveVertexAction);
		HousePlanHelper.UndoRedo.AddStep(step);
	}
	/// <summary>
	/// 整个区域的移动
	/// </summary>
	/// <param name="offsetPosition"></param>
	public void AreaMove(Vector2 offsetPosition)
    {
		// Each prepared vertex goes to its original position plus the total offset, so repeated
		// calls within one drag do not accumulate.
		if (moveAreas.Count > 0)
		{
			// Child areas move by the change since the last call: offsets 0.2 then 0.5 give steps
			// of 0.2 then 0.3. On the first call movePosition is still zero from
			// PrepareVertexMove, so oriPos[0] is removed again and the full offset is used.
			Vector2 offsetValue = oriPos[0] + offsetPosition - moveParms[0].movePosition;
			if (moveParms[0].movePosition == Vector2.zero)
			{
				offsetValue -= oriPos[0];
			}
			for (int i = 0; i < oriPos.Count; i++)
			{
				moveParms[i].movePosition = oriPos[i] + offsetPosition;
				VertexMove(moveParms[i]);
			}
			if (moveWalls != null && moveWalls.Count > 0)
			{
				for (int i = 0; i < moveWalls.Count; i++)
				{
					moveWalls[i].VertexUpdate();
				}
			}
			//移动子区域
			foreach (var c in moveAreas)
			{
				c.ResetMesh();
				c.AreaOffset(offsetValue);
			}
		}
	}

	/// <summary>
	/// Snaps the drag offset so that some original vertex lands exactly on another vertex's x, then
	/// its y, when it comes within 0.075; the nearest match wins. A vertex at x 1.00 dragged by
	/// 0.48 ends 0.02 from a vertex at x 1.50, so offset.x becomes 0.50. The dragged area's own
	/// vertices, matched by reference, are ignored.
	/// </summary>
	public void DragAreaAlignCheck(ref Vector2 offsetPosition)
    {
		PavingArea area = moveAreas[0].Model;
		float dis = float.MaxValue;
		Vertex ver;
		float xy;
		Vector2 rPos = GlobalValue.initVec2;
		Vector2 oPos = Vector2.zero;
		foreach (var m in oriPos)
		{
			for (int i = 0; i < AllVertexs.Count; i++)
			{
				ver = AllVertexs[i];
                if (area.Vertexs.Contains(ver))
                {
					continue;
                }
				xy = Mathf.Abs(m.x + offsetPosition.x - ver.Data.X);
				if (xy < 0.075f && xy < dis)
				{
					rPos.x = ver.Data.X - m.x;
					dis = xy;
				}
			}
        }
		if (rPos.x != GlobalValue.initVec2.x)
		{
			offsetPosition.x = rPos.x;
			dis = float.MaxValue;
		}
		foreach (var m in oriPos)
		{
			for (int i = 0; i < AllVertexs.Count; i++)
			{
				ver = AllVertexs[i];
				if(area.Vertexs.Contains(ver))
                {
					continue;
                }
				xy = Mathf.Abs(m.y + offsetPosition.y - ver.Data.Y);
				if (xy < 0.075f && xy < dis)
				{
					rPos.y = ver.Data.Y - m.y;
					dis = xy;
				}
			}
		}
		if (rPos.y != GlobalValue.initVec2.x)
		{
			offsetPosition.y = rPos.y;
		}
	}
	/// <summary>
	/// 圆形整体移动
	/// </summary>
	/// <param name="position"></param>
	public void CircleMove(Vector2 position)
	{
		// The dragged point goes to position and its partner to the mirror through the fixed
		// centre, so the circle keeps its centre and takes the new radius. Indices 0 and 1 follow
		// the order set by PrepareCircleMove.
		moveParms[0].movePosition = position;
		VertexMove(moveParms[0]);
		Vector2 center = moveWalls[0].Model.Center;
		moveParms[1].movePosition = 2 * center - position;
		VertexMove(moveParms[1]);
		if (moveWalls != null && moveWalls.Count > 0)
		{
			for (int i = 0; i < moveWalls.Count; i++)
			{
				moveWalls[i].VertexUpdate();
			}
		}
		if (moveAreas != null && moveAreas.Count > 0)
		{
			for (int i = 0; i < moveAreas.Count; i++)
			{
				moveAreas[i].ResetMesh();
			}
		}
	}
	/// <summary>
	/// 矩形拐角移动
	/// </summary>
	/// <param name="position"></param>
	public void AngleMove(Vector2 position)
	{
		// Drags a right-angle corner while keeping its two sides axis-aligned: the neighbour in
		// angleMove[1] follows the new y and the one in [2] the new x. The limits come from the x
		// and y values of the corner and the two vertices on each side of it, kept 0.36 away so a
		// side cannot collapse.
		bool angleXMove = false;
		bool angleYMove = false;

		PavingArea final = HousePlanHelper.Plan.PavingAreas.Find(m => m.Id == moveAreas[0].Model.Id);
		List<string> vs = new List<string>();
		foreach (var v in final.Vertexs)
		{
			vs.Add(v.Id);
		}
		string vertexID = moveParms[0].id;
		Vector2 old = Vector2.zero;
		for (int i = 0, j = vs.Count; i < j; i++)
		{
			if (vs[i] == vertexID)
			{
				// Five consecutive vertices around the corner, wrapping past either end of the
				// list.
				int c = (i - 2 + j) % j;
				Vector2 pc = GetVertexData(vs[c]);
				int a = (i - 1 + j) % j;
				Vector2 pa1 = GetVertexData(vs[a]);
				old = GetVertexData(vs[i]);
				int d = (i + 1) % j;
				Vector2 pd1 = GetVertexData(vs[d]);
				int d1 = (i + 2) % j;
				Vector2 pd = GetVertexData(vs[d1]);
				Vector2[] vec2s = { pc, pa1, old, pd1, pd };
				List<float> xs = new List<float>();
				for (int k = 0; k < vec2s.Length; k++)
				{
					if (!xs.Contains(vec2s[k].x))
					{
						xs.Add(vec2s[k].x);
					}
				}
				xs.Sort();
				List<float> ys = new List<float>();
				for (int k = 0; k < vec2s.Length; k++)
				{
					if (!ys.Contains(vec2s[k].y))
					{
						ys.Add(vec2s[k].y);
					}
				}
				ys.Sort();
				Vector2 min = new Vector2(xs[0], ys[0]);
				Vector2 max = new Vector2(xs[xs.Count - 1], ys[ys.Count - 1]);
				// A corner strictly inside the box of those five is an inward corner, held inside
				// the box shrunk by 0.36. Otherwise each axis is bounded by the neighbouring
				// distinct values ±0.36, open (±10000) where the corner holds the extreme value.
				// With xs {0, 2, 4} and the corner at x 4, the x limits are 2.36 to 10000.
				if (old.x > min.x && old.x < max.x && old.y > min.y && old.y < max.y)
				{
					min += new Vector2(0.36f, 0.36f);
					max -= new Vector2(0.36f, 0.36f);
				}
				else
				{
					int iii = xs.IndexOf(old.x);
					if (iii - 1 < 0)
					{
						min.x = -10000;
					}
					else
					{
						min.x = xs[iii - 1] + 0.36f;
					}
					if (iii + 1 >= xs.Count)
					{
						max.x = 10000;
					}
					else
					{
						max.x = xs[iii + 1] - 0.36f;
					}

					int jjj = ys.IndexOf(old.y);
					if (jjj - 1 < 0)
					{
						min.y = -10000;
					}
					else
					{
						min.y = ys[jjj - 1] + 0.36f;
					}
					if (jjj + 1 >= ys.Count)
					{
						max.y = 10000;
					}
					else
					{
						max.y = ys[jjj + 1] - 0.36f;
					}
				}

				if (position.x < min.x || position.x > max.x)
				{
					angleXMove = true;
				}
				if (position.y < min.y || position.y > max.y)
				{
					angleYMove = true;
				}
				break;
			}
		}
		// Leaving both ranges rejects the move; leaving one range locks that axis at its old
		// value.
		if (angleXMove && angleYMove)
		{
			return;
		}
		if (angleXMove)
		{
			position = new Vector2(old.x, position.y);
		}
		else if (angleYMove)
		{
			position = new Vector2(position.x, old.y);
		}
		moveParms[0].movePosition = position;
		moveParms[1].movePosition = new Vector2(angleMove[1].Data.X, position.y);
		moveParms[2].movePosition = new Vector2(position.x, angleMove[2].Data.Y);
		// With one axis locked, only the neighbour that follows the other axis changes, so only
		// that neighbour and the corner are moved.
		if (angleXMove)
		{
			VertexMove(moveParms[1]);
			VertexMove(moveParms[0]);
		}
		else if (angleYMove)
		{
			VertexMove(moveParms[2]);
			VertexMove(moveParms[0]);
		}
		else
		{
			VertexMove(moveParms[2]);
			VertexMove(moveParms[1]);
			VertexMove(moveParms[0]);
		}

		if (moveWalls != null && moveWalls.Count > 0)
		{
			for (int i = 0; i < moveWalls.Count; i++)
			{
				moveWalls[i].VertexUpdate();
			}
		} if (moveAreas != null && moveAreas.Count > 0)
		{
			for (int i = 0; i < moveAreas.Count; i++)
			{
				moveAreas[i].ResetMesh();
			}
		}
	}
	/// <summary>
	/// 顶点移动 - 自由状态
	/// </summary>
	/// <param name="position"></param>
	public void VertexMoveSelf(string id, Vector2 position)
    {
		// Free vertex drag, checked against every prepared area; any failed check returns without
		// moving anything.
		for (int i = 0; i < moveAreas.Count; i++)
		{
			Vector2[] vs = new Vector2[moveAreas[i].Model.Vertexs.Count];
			int index = 0;
			for (int j = 0; j < vs.Length; j++)
			{
				var vid = moveAreas[i].Model.Vertexs[j].Id;
				if(vid != id)
                {
					vs[j] = GetVertexData(vid);
				}
				else
                {
					vs[j] = position;
					index = j;
				}
			}
			for (int j = 0; j < vs.Length; j++)
            {
                if (j==index)
                {
					continue;
                }
                // Landing exactly on another vertex of the area is rejected.
                if (vs[index] == vs[j]) //到达其他顶点禁止拖动
                {
					return;
                }
            }
			// Five vertices centred on the dragged one. The angles at its previous neighbour, at
			// itself and at its next neighbour must stay between 15 and 345 degrees, sign ignored.
			Vector2[] con = { vs[(index - 2 + vs.Length) % vs.Length], vs[(index - 1 + vs.Length) % vs.Length], 
				vs[index], vs[(index + 1) % vs.Length], vs[(index + 2) % vs.Length] };
			for (int j = 0; j < 3; j++)
			{
				float f = MyMathf.GetDegree_360(con[j + 1], con[j], con[j + 2] - con[j + 1]);
				if(f < 0)
                {
					f = -f;
                }
				if(f<15f||f>345f)
                {
					return;
                }
			}
			//检测是不是有线段相交
			for(int j = 0;j< vs.Length;j++)
            {
				int l = (j + 1) % vs.Length;
				// The new position must stay 0.5 from every edge it does not end, and no two edges
				// may cross.
				if (vs[j] != position && vs[l] != position)
				{
					if (MyMathf.PointToLineSegment(vs[j], vs[l], position) < 0.5f)
					{
						return;
					}
				}
				for (int k = l; k < vs.Length; k++)
				{
					if (MyMathf.LineSegmentIsCross(vs[j], vs[(j + 1) % vs.Length], vs[k], vs[(k + 1) % vs.Length]))
					{
						return;
					}
				}
			}

		}
		moveParms[0].movePosition = position;
        VertexMove(moveParms[0]);

        if (moveWalls != null && moveWalls.Count > 0)
        {
            for (int i = 0; i < moveWalls.Count; i++)
            {
                moveWalls[i].VertexUpdate();
            }
        }
        if (moveAreas != null && moveAreas.Count > 0)
        {
            for (int i = 0; i < moveAreas.Count; i++)
            {
                moveAreas[i].ResetMesh();
            }
        }
    }
	/// <summary>
	/// 移动边
	/// </summary>
	/// <param name="position"></param>
	public void EdgeMove(Vector2 position, Vector2 offsetPosition, List<Vertex> vertexs)
	{
		// A circle has a single line touching both prepared vertices, so one moving wall means the
		// circle case, handled by mirroring through the centre as CircleMove does.
		if (moveWalls.Count == 1)//圆形边
		{
			moveParms[0].movePosition = position;
			VertexMove(moveParms[0]);
			Vector2 center = moveWalls[0].Model.Center;
			moveParms[1].movePosition = 2 * center - position;
			VertexMove(moveParms[1]);
		}
		else//直线边
		{
			// Straight edge: lines perpendicular to the edge are raised at both ends, and the edge
			// shifted by the offset is cut with them, so the edge moves only sideways and keeps
			// its length. An exactly vertical or horizontal edge also drops the offset component
			// along itself.
			Line2D[] vls = new Line2D[2];
			Vector2[] cps = new Vector2[2];
			Line2D touchLine = new Line2D(vertexs[0].Data, vertexs[1].Data);
			vls[0] = touchLine.VerticalLine2D(vertexs[0].Data);
			vls[1] = touchLine.VerticalLine2D(vertexs[1].Data);
			Vector2 moveDirection = touchLine.GetDirection();
			bool lockY = false;
			bool lockX = false;
			if (moveDirection == new Vector2(0, 1) || moveDirection == new Vector2(0, -1))
			{
				lockY = true;
				offsetPosition = new Vector2(offsetPosition.x, 0);
			}
			else if (moveDirection == new Vector2(1, 0) || moveDirection == new Vector2(-1, 0))
			{
				lockX = true;
				offsetPosition = new Vector2(0, offsetPosition.y);
			}
			Line2D moveLine = new Line2D(touchLine.A + offsetPosition, touchLine.B + offsetPosition);

			moveLine.Intersection(vls[0], ref cps[0]);
			moveLine.Intersection(vls[1], ref cps[1]);
			if (moveAreas != null && moveAreas.Count > 0)
			{
				// lockY goes in as the x flag: a vertical edge moves along x, so its x is what
				// snaps to the tile grid, and a horizontal edge snaps its y in the same way.
				MoveCheck(moveAreas[0], lockY, lockX, ref cps[0]);
				MoveCheck(moveAreas[0], lockY, lockX, ref cps[1]);
			}
			for (int i = 0; i < oriPos.Count; i++)
			{
				// cps[i] pairs with moveParms[i] because PrepareEdgeMove and the vertexs list give
				// the two vertices in the same order.
				moveParms[i].movePosition = cps[i];
				if (moveAreas != null && moveAreas.Count > 0)
				{
					for (int j = 0; j < moveAreas.Count; j++)
					{
						Vector2[] areaVertexs = new Vector2[moveAreas[j].Model.Vertexs.Count];
						for (int k = 0; k < areaVertexs.Length; k++)
						{
							string id = moveAreas[j].Model.Vertexs[k].Id;
							if (id != moveParms[i].id)
							{
								areaVertexs[k] = GetVertexData(id);
							}
                            else
                            {
								areaVertexs[k] = moveParms[i].movePosition;
                            }
						}
						for (int k = 0; k < areaVertexs.Length; k++)
						{
							int l = (k + 1) % areaVertexs.Length;
							if (areaVertexs[k] != moveParms[i].movePosition && areaVertexs[l] != moveParms[i].movePosition)
							{
								// Vertex2Line chooses the test: 1 checks the moved vertex against
								// this edge, 2 checks this edge's vertex against the moved edge,
								// each needing a 0.3 gap, and 0 skips. Any failure, or any
								// crossing of edges, returns before anything moves.
								var v2l = Vertex2Line(areaVertexs[k], areaVertexs[l]);
								if (v2l != 0)
								{
                                    if (v2l == 1)
                                    {
										if (MyMathf.PointToLineSegment(areaVertexs[k], areaVertexs[l], moveParms[i].movePosition) < 0.3f)
										{
											return;
										}
                                    }
                                    else
                                    {
                                        if (MyMathf.PointToLineSegment(cps[0], cps[1], areaVertexs[k]) < 0.3f)
                                        {
											return;
										}
									}
								}
							}
							for (int m = l; m < areaVertexs.Length; m++)
							{
								if (MyMathf.LineSegmentIsCross(areaVertexs[k], areaVertexs[(k + 1) % areaVertexs.Length], areaVertexs[m], areaVertexs[(m + 1) % areaVertexs.Length]))
								{
									return;
								}
							}
						}
					}
				}
			}
			// Coincident edges of sibling areas move with this one; FollowMove is called before
			// the vertices are updated, so it can measure the step from their current positions.
			FollowMove(vertexs, cps[0]);
			for (int i = 0; i < oriPos.Count; i++)
			{
				VertexMove(moveParms[i]);
			}
		}
		if (moveWalls != null && moveWalls.Count > 0)
		{
			for (int i = 0; i < moveWalls.Count; i++)
			{
				moveWalls[i].VertexUpdate();
			}
		}
		if (moveAreas != null && moveAreas.Count > 0)
		{
			for (int i = 0; i < moveAreas.Count; i++)
			{
				moveAreas[i].ResetMesh();
			}
		}
	}

	/// <summary>
	/// 检测编辑后边的节点能否对齐
	/// </summary>
	/// <param name="pos"></param>
	private Vector2 LineMoveAlignCheck(Vector2 pos)
    {
        // Pulls the edge offset onto a nearby parallel edge of another area on the surface, or of
        // that area's children, when the gap is between 0.005 and 0.075 and thin 0.2-wide strips
        // around both edges overlap. The nearest such edge wins, and the first moving edge that
        // finds one decides. A vertical edge at x 1.00 beside a parallel edge at x 1.05 turns
        // pos.x into pos.x + 0.05.
        if (moveWalls!=null&& moveWalls.Count>0)
        {
			List<MyVector2<Vector2>> otherPavingVectors = new List<MyVector2<Vector2>>();
			//本区域的边集合
			List<PavingArea> areas = HousePlanHelper.Plan.PavingAreas.FindAll(p => p.AttachId == AttachId);
            foreach (var pa in areas)
            {
				PavingAreaController pavC = PavingAreaManager.Instance.areas[HousePlanHelper.PlanInfo.Id][pa.Id];
                if (moveAreas.Contains(pavC))
                {
					continue;
                }
                foreach (var line in pavC.wallArray)
                {
					otherPavingVectors.Add(new MyVector2<Vector2>(line.StartData, line.EndData));
				}
				var pars = HousePlanHelper.Plan.PavingAreas.FindAll(p => p.AttachId == pa.Id);
                foreach (var par in pars)
                {
                    for (int i = 0, j = par.Vertexs.Count; i < j; i++)
                    {
						otherPavingVectors.Add(new MyVector2<Vector2>((Vector2)par.Vertexs[i].Data, (Vector2)par.Vertexs[(i+1)%j].Data));
					}
				}
			}
            //当前移动边和其向量集合
            //对其数值
            Line2D currLine = null;
			Line2D otherLine = null;
			Line2D minLine = null;
			float minAlignDis = float.MaxValue;
			for (int i = 0; i < moveWalls.Count; i++)
			{
				currLine =  new Line2D(moveWalls[i].StartData, moveWalls[i].EndData);
				Vector2 currDirt = currLine.GetDirection();
				minLine = null;
				for (int j = 0; j < otherPavingVectors.Count; j++)
				{
					//额外的向量集合对比
					if (otherPavingVectors[j].x == moveWalls[i].StartData&& otherPavingVectors[j].y == moveWalls[i].EndData)
                    {
						continue;
                    }
					otherLine = new Line2D(otherPavingVectors[j].x, otherPavingVectors[j].y);
					if (currLine.IsParalell(otherLine))
					{
						float disSJ = currLine.ParalellDistance(otherLine);
                        if (disSJ> minAlignDis)
                        {
							continue;
                        }
						if(disSJ >0.005&& disSJ < 0.075f)
                        {
							Rectangle rectCurr;
							Rectangle rectOther;
							if (currDirt== new Vector2(0, 1) || currDirt == new Vector2(0, -1))
							{
								rectCurr = new Rectangle(0.2f, moveWalls[i].GetLineLength(), moveWalls[i].MidVert2);
								rectOther = new Rectangle(0.2f, MyMathf.LineLength(otherPavingVectors[j]), MyMathf.LineMid(otherPavingVectors[j]));
							}
							else
							{
								rectCurr = new Rectangle(moveWalls[i].GetLineLength(), 0.2f, moveWalls[i].MidVert2);
								rectOther = new Rectangle(0.2f, MyMathf.LineLength(otherPavingVectors[j]), MyMathf.LineMid(otherPavingVectors[j]));
							}
							if (rectCurr.intersection(rectOther))
							{
								minAlignDis = disSJ;
								minLine = otherLine;
							}
						}
					}
				}
				if (minLine!=null)
                {
					if (currDirt == new Vector2(0, 1) || currDirt == new Vector2(0, -1))
					{
						if(currLine.A.x > minLine.A.x)
                        {
							return new Vector2(pos.x - minAlignDis, pos.y);
                        }
                        else
                        {
							return new Vector2(pos.x + minAlignDis, pos.y);
						}
					}
					else 
					{
						if (currLine.A.y > minLine.A.y)
						{
							return new Vector2(pos.x, pos.y - minAlignDis);
						}
						else
						{
							return new Vector2(pos.x, pos.y + minAlignDis);
						}
					}
				}
			}
		}
		return pos;
	}
	/// <summary>
	/// 重合边跟随
	/// </summary>
	/// <param name="vertexs"></param>
	/// <param name="offsetValue"></param>
	private void FollowMove(List<Vertex> vertexs, Vector2 offsetValue)
    {
		// Runs only for a single area and a two-vertex edge. offsetValue becomes the step of the
		// first endpoint from its current position. Each area on the same surface with a different
		// PavingWay that has an edge lying on the moving edge has that edge moved by the same
		// step.
		if (moveAreas == null || moveAreas.Count != 1)
		{
			return;
		}
		if (vertexs.Count != 2)
		{
			return;
		}
		Vector2 vs = (Vector2)AllVertexs.Find(v => v.Id == vertexs[0].Id).Data;
		Vector2 ve = (Vector2)AllVertexs.Find(v => v.Id == vertexs[1].Id).Data;
		offsetValue -= vs;
		var finalPaving = HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == moveAreas[0].Model.AttachId && a.PavingWay != moveAreas[0].Model.PavingWay);
        foreach (var fp in finalPaving)
        {
			Vector2 ps, pe;
			for (int i = 0, j = fp.Lines.Count; i < j; i++)
			{
				ps = (Vector2)fp.Vertexs.Find(v => v.Id == fp.Lines[i].Start).Data;
				pe = (Vector2)fp.Vertexs.Find(v => v.Id == fp.Lines[i].End).Data;
				if (MyMathf.LineToLine(vs, ve, ps, pe))
				{
					Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.Plan.Id][fp.Id].EdgeMove(i, offsetValue);
				}
			}
        }
	}
	/// <summary>
	/// 移动检测
	/// </summary>
	/// <param name="area"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="pos"></param>
	/// <returns></returns>
	public void MoveCheck(PavingAreaController area, bool x, bool y, ref Vector2 pos)
	{
		// Snaps pos to the tile grid when it is within 0.05 of a grid line. The spacing is
		// CellSize·0.01 for angles that are multiples of 90 and √2·CellSize·0.005 near multiples
		// of 45; other angles are left alone, and Panner shifts the grid. With CellSize.X 80 at
		// angle 0 the spacing is 0.8: x 1.63 leaves 0.03 and snaps to 1.60, and x 1.58 leaves 0.78
		// and snaps up to 1.60.
		float angleLength = 0.05f;//角锁定范围
		float cellx;
		float celly;
		float px = area.Model.Panner.X;
		float py = area.Model.Panner.Y;
		if (area.Model.Angle % 90 == 0)
		{
			cellx = area.Model.CellSize.X * 0.01f;
			celly = area.Model.CellSize.Y * 0.01f;
		}
		else if (Mathf.Abs(area.Model.Angle % 45) < 1f)
		{
			cellx = Mathf.Sqrt(2) * area.Model.CellSize.X * 0.005f;
			celly = Mathf.Sqrt(2) * area.Model.CellSize.Y * 0.005f;
		}
		else
		{
			return;
		}

		if (x)
		{
			//下线段上点不满足斜率
			if (Mathf.Abs((pos.x + px) % cellx) < angleLength)
			{
				pos.x = pos.x - (pos.x + px) % cellx;
			}
			else if (Mathf.Abs((pos.x + px) % cellx) > cellx - angleLength)
			{
				// C# % keeps the sign of the dividend, so a negative position gives a negative
				// remainder: x −0.78 leaves −0.78 and moves to −0.80.
				if (pos.x + px < 0)
				{
					pos.x = pos.x - (cellx + ((pos.x + px) % cellx));
				}
				else
				{
					pos.x = pos.x + (cellx - ((pos.x + px) % cellx));
				}
			}
		}
		if (y)
		{
			if (Mathf.Abs((pos.y + py) % celly) < angleLength)
			{
				pos.y = pos.y - (pos.y + py) % celly;
			}
			else if (Mathf.Abs((pos.y + py) % celly) > celly - angleLength)
			{
				if (pos.y + py < 0)
				{
					pos.y = pos.y - (celly + ((pos.y + py) % celly));
				}
				else
				{
					pos.y = pos.y + (celly - ((pos.y + py) % celly));
				}
			}
		}
	}
	/// <summary>
	/// 检测是否进入插切
	/// </summary>
	/// <param name="area"></param>
	/// <param name="value"></param>
	/// <param name="angleLength"></param>
	/// <param name="x"></param>
	/// <returns></returns>
	public bool ClipCheck(PavingAreaController area, float value, float angleLength, bool x)
	{
		// Same grid test as MoveCheck with the caller's tolerance, reporting instead of snapping;
		// x picks the axis, and other angles give false.
		float cellx;
		float celly;
		float px = area.Model.Panner.X;
		float py = area.Model.Panner.Y;
		if (area.Model.Angle % 90 == 0)
		{
			cellx = area.Model.CellSize.X * 0.01f;
			celly = area.Model.CellSize.Y * 0.01f;
		}
		else if (Mathf.Abs(area.Model.Angle % 45) < 1f)
		{
			cellx = Mathf.Sqrt(2) * area.Model.CellSize.X * 0.005f;
			celly = Mathf.Sqrt(2) * area.Model.CellSize.Y * 0.005f;
		}
		else
		{
			return false;
		}
		if (x)
		{
			//下线段上点不满足斜率
			if (Mathf.Abs((value + px) % cellx) < angleLength
				|| Mathf.Abs((value + px) % cellx) > cellx - angleLength)
			{
				return true;
			}
		}
		else
		{
			if (Mathf.Abs((value + py) % celly) < angleLength
				|| Mathf.Abs((value + py) % celly) > celly - angleLength)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 加载参数
	/// </summary>
	/// <param name="id"></param>
	/// <param name="parent"></param>
	public void PrepareVertexMove(string id, string parent)
    {
		// Appends and does not clear. It adds one MoveParm at Vector2.zero with the handle found
		// at AreaVertexsParent/parent/id, every line of the area that ends at the vertex, the area
		// controller, and the vertex's current position. Transform.Find returns null for a missing
		// path, so a missing handle makes this throw.
		moveParms.Add(new MoveParm(id, Vector2.zero, DataController.Instance.AreaVertexsParent.Find(parent).Find(id).gameObject));
		//区域所有的线
		List<LineSeg> walls = HousePlanHelper.Plan.PavingAreas.Find(a => a.Id == parent).Lines;
		if (walls != null && walls.Count > 0)
		{
			for (int i = 0, j = walls.Count; i < j; i++)
			{
				LineSegController wall = LineSegManager.Instance.lineSegs[HousePlanHelper.PlanInfo.Id][walls[i].Id];
				if (walls[i].Start == id || walls[i].End == id)
				{
					if (!moveWalls.Contains(wall))
					{
						moveWalls.Add(wall);
					}
				}
			}
		}
		PavingAreaController area = PavingAreaManager.Instance.areas[HousePlanHelper.PlanInfo.Id][parent];
		if (!moveAreas.Contains(area))
		{
			moveAreas.Add(area);
		}
		this.oriPos.Add((Vector2)AllVertexs.Find(v => v.Id == id).Data);
	}
	/// <summary>
	/// 顶点自由形式
	/// </summary>
	/// <param name="id"></param>
	/// <param name="areaId"></param>
	/// <returns></returns>
	public List<Vertex> PrepareVertexMoveSelf(string id, string areaId)
    {
		List<Vertex> backVMs = new List<Vertex>();
		// Only moveParms and oriPos are cleared here; moveWalls and moveAreas keep their entries
		// until MoveInfoClear runs.
		moveParms.Clear();
		oriPos.Clear();
		PrepareVertexMove(id, areaId);
		backVMs.Add(new Vertex {Id = id, Data = GetVertexData(id) });

		return backVMs;
	}
	/// <summary>
	/// 拐点锁定模式特殊加载
	/// </summary>
	public List<Vertex> PrepareAngleMove()
	{
		List<Vertex> backVMs = new List<Vertex>();
		// The area is the one whose vertex list holds the corner object itself. Entries are
		// prepared in angleMove order, which AngleMove relies on: 0 is the corner, 1 and 2 are the
		// neighbours.
		PavingArea area = HousePlanHelper.Plan.PavingAreas.Find(a => a.Vertexs.Contains(angleMove[0]));
		moveParms.Clear();
		oriPos.Clear();

		for (int i = 0; i < angleMove.Count; i++)
		{
			PrepareVertexMove(angleMove[i].Id, area.Id);
			backVMs.Add(new Vertex { Id = angleMove[i].Id, Data = AllVertexs.Find(v => v.Id == angleMove[i].Id).Data });
		}

		return backVMs;
	}
	/// <summary>
	/// 圆形区域移动特殊加载
	/// </summary>
	/// <param name="vertexid"></param>
	/// <param name="areaId"></param>
	public List<Vertex> PrepareCircleMove(string vertexid, string areaId)
	{
		List<Vertex> backVMs = new List<Vertex>();
		moveParms.Clear();
		oriPos.Clear();
		PrepareVertexMove(vertexid, areaId);
		backVMs.Add(new Vertex { Id = vertexid, Data = AllVertexs.Find(v => v.Id == vertexid).Data });
		//出了枢轴的另一个点
		PavingArea moveArea = HousePlanHelper.Plan.PavingAreas.Find(a => a.Id == areaId);
		// The partner is the area's other vertex. The dragged vertex is prepared first to match
		// index 0 in CircleMove and EdgeMove.
		string otherPoint = moveArea.Vertexs.Find(v => v.Id != vertexid).Id;
		PrepareVertexMove(otherPoint, areaId);
		backVMs.Add(new Vertex { Id = otherPoint, Data = AllVertexs.Find(v => v.Id == otherPoint).Data });
		return backVMs;

	}
	/// <summary>
	/// 边移动特殊加载
	/// </summary>
	/// <param name="edgeId"></param>
	/// <param name="areaId"></param>
	public List<Vertex> PrepareEdgeMove(string edgeId, string areaId)
	{
		List<Vertex> backVMs = new List<Vertex>();
		//显示要移动的点
		PavingArea area = HousePlanHelper.Plan.PavingAreas.Find(a => a.Id == areaId);
		LineSeg edge = area.Lines.Find(e => e.Id == edgeId);
		moveParms.Clear();
		oriPos.Clear();
		//圆
		if (edge.Rad == 360)
		{
			// Rad 360 marks a circle, and both of its vertices are prepared. Straight edges
			// prepare their ends in the area's vertex order, not in the line's direction.
			PrepareVertexMove(edge.Start, areaId);
			backVMs.Add(new Vertex { Id = edge.Start, Data = AllVertexs.Find(v => v.Id == edge.Start).Data });
			PrepareVertexMove(edge.End, areaId);
			backVMs.Add(new Vertex { Id = edge.End, Data = AllVertexs.Find(v => v.Id == edge.End).Data });
		}
		else
		{
			for (int i = 0, j = area.Vertexs.Count; i < j; i++)
			{
				if (area.Vertexs[i].Id == edge.Start || area.Vertexs[i].Id == edge.End)
				{
					PrepareVertexMove(area.Vertexs[i].Id, area.Id);
					backVMs.Add(new Vertex { Id = area.Vertexs[i].Id, Data = area.Vertexs[i].Data });
				}
			}
		}
		return backVMs;
	}
	/// <summary>
	/// 整个区域移动加载
	/// </summary>
	/// <param name="area"></param>
	public List<Vertex> PrepareAreaMove(PavingArea area)
    {
		// Prepares every vertex without clearing first; the returned list is the undo state for
		// DragAreaAction.
		List<Vertex> backVMs = new List<Vertex>();
		for (int i = 0; i < area.Vertexs.Count; i++)
		{
			PrepareVertexMove(area.Vertexs[i].Id, area.Id);
			backVMs.Add(new Vertex { Id = area.Vertexs[i].Id, Data = area.Vertexs[i].Data });
		}
		return backVMs;
	}
	/// <summary>
	/// 检查点还是角拐点
	/// </summary>
	/// <param name="vertexid"></param>
	/// <param name="areaId"></param>
	/// <returns></returns>
	public bool CheckVertexOrAngleMove(string vertexid, string areaId)
	{
		// Decides whether the vertex is a right-angle corner between axis-aligned sides. For each
		// side at the vertex, the other sides touching its two ends are classed as horizontal (y
		// within 0.1), vertical (x within 0.1) or neither. A horizontal side ending on two
		// vertical sides sets vv, and a vertical side ending on two horizontal ones sets hh. Both
		// flags mean a corner, and angleMove is kept for PrepareAngleMove; otherwise it is
		// cleared.
		PavingArea area = HousePlanHelper.Plan.PavingAreas.Find(a => a.Id == areaId);

		angleMove.Clear();
		angleMove.Add(area.Vertexs.Find(v => v.Id == vertexid));
		List<LineSeg> lineSegs = new List<LineSeg>();
		for (int i = 0, j = area.Lines.Count; i < j; i++)
		{
			if (area.Lines[i].Start == vertexid)
			{
				angleMove.Add(area.Vertexs.Find(v => v.Id == area.Lines[i].End));
				lineSegs.Add(area.Lines[i]);

			}
            else if (area.Lines[i].End == vertexid)
            {
				angleMove.Add(area.Vertexs.Find(v => v.Id ==area.Lines[i].Start));
				lineSegs.Add(area.Lines[i]);
			}
        }
		bool hh = false;
		bool vv = false;
		for (int k=0;k< lineSegs.Count;k++)
		{
			LineSeg startLine = null;
			LineSeg endLine = null;
			for (int i = 0, j = area.Lines.Count; i < j; i++)
			{
				if (!ReferenceEquals(area.Lines[i], lineSegs[k]))
				{
					if (area.Lines[i].Start == lineSegs[k].Start ||
						area.Lines[i].End == lineSegs[k].Start)
					{
						startLine = area.Lines[i];
					}
					if (area.Lines[i].Start == lineSegs[k].End ||
						area.Lines[i].End == lineSegs[k].End)
					{
						endLine = area.Lines[i];
					}
				}
			}
			// A side without a neighbouring side at either end cannot be judged, so the vertex is
			// treated as free.
			if (startLine == null || endLine == null)
			{
				return false;
			}

			Vector2 vt;
			float v1;
			float v2;
			vt = (Vector2)area.Vertexs.Find(v => v.Id == startLine.Start).Data;
			Vector2 vt1 = (Vector2)area.Vertexs.Find(v => v.Id == startLine.End).Data;
			if (Mathf.Abs(vt.y - vt1.y) < 0.1f)
			{
				v1 = 0;
			}
			else if (Mathf.Abs(vt.x - vt1.x) < 0.1f)
			{
				v1 = 90;
			}
			else
			{
				v1 = 180;
			}

			vt = (Vector2)area.Vertexs.Find(v => v.Id == endLine.Start).Data;
			vt1 = (Vector2)area.Vertexs.Find(v => v.Id == endLine.End).Data;
			if (Mathf.Abs(vt.y - vt1.y) < 0.1f)
			{
				v2 = 0;
			}
			else if (Mathf.Abs(vt.x - vt1.x) < 0.1f)
			{
				v2 = 90;
			}
			else
			{
				v2 = 180;
			}
			if (v1 == v2)
			{
				if (v1 == 0)
				{
					hh = true;
				}
				if (v1 == 90)
				{
					vv = true;
				}
			}
		}
		if (hh && vv)
		{
            Vector2 vec = (Vector2)angleMove[0].Data;
            // Puts the neighbour whose x differs from the corner's at [1] and the one sharing its
            // x at [2], the order AngleMove uses.
            if (((Vector2)angleMove[1].Data).x == vec.x)
            {
				Vertex temp = angleMove[1];
				angleMove[1] = angleMove[2];
				angleMove[2] = temp;
			}

				return true;
        }
        angleMove.Clear();
        return false;
	}
	/// <summary>
	/// 检查是不是点还是圆的圆心（枢轴）
	/// </summary>
	/// <param name="vertexid"></param>
	/// <param name="areaId"></param>
	/// <returns></returns>
	public bool CheckVertexOrCircleMove(string vertexid, string areaId)
	{
		PavingArea area = HousePlanHelper.Plan.PavingAreas.Find(a => a.Id == areaId);
		// A circle is recognised only by Rad 360 on its first line; the vertex itself is not
		// examined.
		if (area.Lines.Count > 0 && area.Lines[0].Rad == 360)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// 获取点数据
	/// </summary>
	/// <param name="vertexId"></param>
	/// <returns></returns>
	public Vector2 GetVertexData(string vertexId)
    {
		// An unknown id makes Find return null, and the cast throws.
		return (Vector2)AllVertexs.Find(v => v.Id == vertexId).Data;
	}
	/// <summary>
	/// 移动信息清理
	/// </summary>
	public void  MoveInfoClear()
    {
		// Resets all drag state, including moveWalls and moveAreas, which the Prepare methods do
		// not clear.
		angleMove.Clear();
		moveParms.Clear();
		moveWalls.Clear();
		moveAreas.Clear();
		oriPos.Clear();
	}
	/// <summary>
	/// 更新顶点数据
	/// </summary>
	/// <param name="id"></param>
	/// <param name="data"></param>
	public void UpdateVertex(string id, Vector2 data)
	{
		// Unknown ids are ignored.
		Vertex v = AllVertexs.Find(vertex => vertex.Id == id);
		if (v != null)
		{
			v.Data = data;
		}
	}
	/// <summary>
	/// 更新顶点数据
	/// </summary>
	/// <param name="id"></param>
	/// <param name="data"></param>
	public bool UpdateVertexSafe(string id, IVector2 data)
	{
		// Tests without writing. Returns false when, for a line of the edited area that ends at
		// id, the proposed point comes within 0.3 of the line's other end or passes beyond it.
		// With the kept end at (0, 0) and the other end at (2, 0), (1.8, 0) is 0.2 away, and (2.2,
		// 0) gives dot((−2, 0), (0.2, 0)) = −0.4, so both give false.
		bool r = true;
		for (int d = 0, c = AllVertexs.Count; d < c; d++)
		{
			if (id == AllVertexs[d].Id)
			{
				foreach(var l in moveAreas[0].Model.Lines)
                {
					Vector2 temp = GlobalValue.initVec2;
					Vector2 keep = Vector2.zero;
                    if (l.Start == id)
					{
						keep = GetVertexData(l.Start);
						temp = GetVertexData(l.End);
					}
                    else if (l.End == id)
                    {
						keep = GetVertexData(l.End);
						temp = GetVertexData(l.Start);
                    }
                    else
                    {
						continue;
                    }
					if(temp != GlobalValue.initVec2)
                    {
						if ((temp - (Vector2)data).sqrMagnitude < 0.09f || Vector2.Dot(keep - temp, (Vector2)data - temp) < 0)
						{
							r = false;
							break;
						}
					}
                }
				
				
			}
		}
		return r;
	}

	#endregion
	#region 数据运算
	//判断平面闭合多边形是否包含某点:射线法
	public static bool PointInPolygon(Vector2 p, Vector2[] ptPolygon, ref int index)
	{
		// Ray casting to the right: an edge counts when its half-open y range holds p.y and its
		// crossing lies right of p, and an odd count means inside. A point within 0.015 of an edge
		// increments index and returns false, so callers tell "on the edge" from "outside" by
		// index. For the square (0,0), (2,0), (2,2), (0,2) and p (1, 1), only the edge at x 2
		// counts, giving 1, so p is inside.
		int nCross = 0;
		for (int i = 0; i < ptPolygon.Length; i++)
		{
			Vector2 p1 = ptPolygon[i];
			Vector2 p2 = ptPolygon[(i + 1) % ptPolygon.Length];
			if (MyMathf.PointToLineSegment(p1, p2, p) < 0.015f)
			{
				index++;
				return false;
			}
			// 求解 y=p.y 与 p1 p2 的交点

			// p1p2 与 y=p0.y平行 
			if (p1.y == p2.y)
				continue;

			// 交点在p1p2延长线上 
			if (p.y < Mathf.Min(p1.y, p2.y))
				continue;

			// 交点在p1p2延长线上 
			if (p.y >= Mathf.Max(p1.y, p2.y))
				continue;

			// 求交点的 X 坐标 -------------------------------------------------------------- 
			float x = (p.y - p1.y) * (p2.x - p1.x) / (p2.y - p1.y) + p1.x;

			// 只统计p1p2与p向右射线的交点 
			if (x > p.x)
				nCross++;
		}
		return (nCross % 2 == 1);
	}
	/// <summary>
	/// 当前拖拽区域是否在墙内
	/// </summary>
	/// <returns></returns>
	public bool AreaRelationship(PavingArea area = null, List<Vector2> points = null)
	{
		// Returns true when the outline is not acceptable: it repeats the base, has a corner
		// outside the base (corners on its edge are allowed), repeats another area, crosses
		// another area's line, or contains a corner of a door opening. When points is given, it
		// replaces the area's own corners.
		if (area == null)
        {
			area = moveAreas[0].Model;
		}
		List<PavingArea> ps = HousePlanHelper.Plan.PavingAreas.FindAll(w => w.AttachId == area.AttachId);
		// ps[0] is the base area.
		Vector2[] points1 = PavingAreaPoins(ps[0]);
		Vector2[] points2;
		if(points == null)
        {
			points2 = PavingAreaPoins(area);
		}
        else
        {
			points2 = points.ToArray();
        }
		if (SameArea(points1, points2))
		{
			return true;
		}
		//内部检测 
		int index;
		foreach (var p in points2)
		{
			index = 0;

			if (PointInPolygon(p, points1, ref index))
			{
				continue;
			}
			else
			{
				if (index != 0)
					continue;
				else
				{
					return true;
				}
			}
		}

		//墙体特征检测
		ps.RemoveAt(0);
		// Removal by reference, so only this exact area object is left out.
		ps.Remove(area);

		foreach (var p in ps)
		{
			points1 = PavingAreaPoins(p);
			if (SameArea(points1, points2))
			{
				return true;
			}
		}
		//交叉检测
		for(int i=0,j= points2.Length;i<j;i++)
        {
			// Rebuilds AllLine without area for the crossing test. After this call AllLine holds
			// that reduced set until UpdateData runs again.
			UpdateAllLine(area);
			if (LineManage(new MyVector2<Vector2>(points2[i], points2[(i + 1) % j])))
			{
				return true;
			}
		}
		//门洞检测
		foreach(var area1 in AreaDraw.doorAreaV)
        {
            foreach (var p in area1)
            {
				if (MyMathf.PointInPolygon(p, points2))
				{
					return true;
				}
            }
        }
		return false;
	}
	/// <summary>
	/// 波打线生长情况
	/// </summary>
	/// <param name="area"></param>
	/// <returns></returns>
	public bool WaveCrossBorder(PavingArea area)
	{
		// area is a wave whose AttachId is its base area, and angle sums its width with the widths
		// of the waves already on that base. The base outline, put in IsCW order, is offset by
		// that total and tested with AreaRelationship. When a conflict is reported, the base mesh
		// is rebuilt from the outline offset by −area.Angle and true is returned; otherwise false
		// is returned with nothing changed.
		PavingAreaController firstArea = PavingAreaManager.Instance.areas[HousePlanHelper.PlanInfo.Id][area.AttachId];


		List<Vector2> vers = new List<Vector2>();

		List<Vector2> waveV = new List<Vector2>();
		List<Vector2[]> keepV = new List<Vector2[]>();
		List<Vector2[]> waveV1 = new List<Vector2[]>();
		List<Vector3> v3s = new List<Vector3>();
		float angle = area.Angle;
		foreach (var w in firstArea.waves)
		{
			angle += w.Angle;
		}
        foreach (var v in firstArea.Model.Vertexs)
        {
			vers.Add((Vector2)v.Data);
		}
		//判断是否是顺时针
		bool isHave = false;
		if (!IsCW(vers.ToArray()))
		{
			vers.Reverse();
			isHave = true;
		}
		for (int i = 0, j = vers.Count; i < j; i++)
		{
			keepV.Add(InnerPoint(vers[i], vers[(i + 1) % j], -area.Angle));
			waveV1.Add(InnerPoint(vers[i], vers[(i + 1) % j], angle));
		}
		InsideWall(ref waveV1);
		for (int i = 0, j = waveV1.Count; i < j; i++)
		{
			waveV.Add(waveV1[i][0]);
		}

		if (AreaRelationship(firstArea.Model, waveV))
		{
			InsideWall(ref keepV);
			for (int i = 0, j = keepV.Count; i < j; i++)
			{
				v3s.Add(keepV[i][0].Vec2ToVec3(firstArea.PavingHeight + 0.0003f));
			}
			// Restores the model's vertex order so the mesh matches it.
			if (isHave)
			{
				v3s.Reverse();
			}
			firstArea.UpdateMesh(v3s);
			return true;
		}
		return false;
	}
	/// <summary>
	/// 腰线长检测
	/// </summary>
	/// <param name="area"></param>
	/// <param name="baseArea"></param>
	public void WaistAreaAdjust(PavingArea area, PavingArea baseArea)
	{
		// Places a new waist band. It goes against another waist (wAdd flips the side), against a
		// non-waist base, or, when the base is the first area, either shifts past the waists
		// already there or, for the first waist, cuts the base into pieces around the band.
		if (baseArea != PavingAreaManager.Instance.firstArea)
		{
			if (baseArea.PavingWay == PavingWayType.Waist)
			{
				var renderVertexs = WaistAreaData(area, baseArea, true);
				List<PavingArea> waistBases = new List<PavingArea>();
				waistBases.Add(area);
				waistBases.Add(baseArea);
				AddWaistChange(renderVertexs, waistBases);
			}
			else
			{
				List<MyVector2<Vector2>> linesV = WaistAreaData(area, baseArea);
				List<PavingArea> waistBases = new List<PavingArea>();
				waistBases.Add(area);
				AddWaistChange(linesV, waistBases);
			}
		}
		else
		{
			//如果有腰线：改变腰线长度
			var others = HousePlanHelper.Plan.PavingAreas.FindAll(m => m.PavingWay == "Waist" && m.AttachId == AttachId);
			if (others.Count > 1)
			{
				List<MyVector2<Vector2>> linesV = WaistAreaData(area, baseArea);
				List<PavingArea> waistBases = new List<PavingArea>();
				waistBases.Add(area);
				AddWaistChange(linesV, waistBases);
			}
			//如果没有：裁切图形
			else
			{
				CutOffArea(WaistAreaData(area), area);
			}
		}
	}
	/// <summary>
	/// 腰线数据计算
	/// </summary>
	/// <param name="area"></param>
	/// <param name="waists"></param>
	List<MyVector2<Vector2>> WaistAreaData(PavingArea area, List<PavingArea> waists = null)
	{
		// Lays a band across the base's full extent, set in from one side by z and area.Angle
		// thick, then links its four corners and returns its two long sides. AngleToAttach picks
		// the side: Y 90 uses the top (largest y), Y −90 the bottom, X 90 the smallest x, and
		// otherwise the largest x. Y 90 with x from 0 to 3, top 2.8, z 0.45 and Angle 0.1 gives
		// (0, 2.35), (3, 2.35), (3, 2.25), (0, 2.25).
		float min = float.MaxValue;
		float max = float.MinValue;
		float sp;
		float z = 0;
		List<MyVector2<Vector2>> lines = new List<MyVector2<Vector2>>();
		if (waists != null)
		{
			// Removes area from the caller's list and sums the widths left as the inset.
			waists.Remove(area);
			foreach (var w in waists)
			{
				z += w.Angle;
			}
		}
		else
		{
			//通过比例确定起始宽度
			z = PavingAreaManager.Instance.firstArea.CellSize.Y * 0.03f;
			// Without waists, z is the base's CellSize.Y·0.03, replaced by 0.9 when it exceeds
			// half the floor height.
			if (z > HousePlanHelper.FloorHeight * 0.5f)
			{
				z = 0.9f;
			}
		}
		if (area.AngleToAttach.Y == 90)
		{
			sp = float.MinValue;
			foreach (var v in PavingAreaManager.Instance.firstArea.Vertexs)
			{
				if (v.Data.X < min)
				{
					min = v.Data.X;
				}
				if (v.Data.X > max)
				{
					max = v.Data.X;
				}
				if (v.Data.Y > sp)
				{
					sp = v.Data.Y;
				}
			}
			if (waists != null)
			{
				sp = waists[0].Vertexs[0].Data.Y;
			}
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(min, sp - z)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(max, sp - z)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(max, sp - z - area.Angle)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(min, sp - z - area.Angle)));
		}
		else if (area.AngleToAttach.Y == -90)
		{
			sp = float.MaxValue;
			foreach (var v in PavingAreaManager.Instance.firstArea.Vertexs)
			{
				if (v.Data.X < min)
				{
					min = v.Data.X;
				}
				if (v.Data.X > max)
				{
					max = v.Data.X;
				}
				if (v.Data.Y < sp)
				{
					sp = v.Data.Y;
				}
			}
			if (waists != null)
			{
				sp = waists[0].Vertexs[0].Data.Y;
			}
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(min, sp + z)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(max, sp + z)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(max, sp + z + area.Angle)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(min, sp + z + area.Angle)));
		}
		else if (area.AngleToAttach.X == 90)
		{
			sp = float.MaxValue;
			foreach (var v in PavingAreaManager.Instance.firstArea.Vertexs)
			{
				if (v.Data.Y < min)
				{
					min = v.Data.Y;
				}
				if (v.Data.Y > max)
				{
					max = v.Data.Y;
				}
				if (v.Data.X < sp)
				{
					sp = v.Data.X;
				}
			}
			if (waists != null)
			{
				sp = waists[0].Vertexs[0].Data.X;
			}
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(sp + z, min)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(sp + z, max)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(sp + z + area.Angle, max)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(sp + z + area.Angle, min)));
		}
		else
		{
			sp = float.MinValue;
			foreach (var v in PavingAreaManager.Instance.firstArea.Vertexs)
			{
				if (v.Data.Y < min)
				{
					min = v.Data.Y;
				}
				if (v.Data.Y > max)
				{
					max = v.Data.Y;
				}
				if (v.Data.X > sp)
				{
					sp = v.Data.X;
				}
			}
			if (waists != null)
			{
				sp = waists[0].Vertexs[0].Data.X;
			}
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(sp - z, min)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(sp - z, max)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(sp - z - area.Angle, max)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(sp - z - area.Angle, min)));
		}
		// Appends to the area, so running this twice for one area doubles its corners and lines.
		for (int i = 0, j = area.Vertexs.Count; i < j; i++)
		{
			area.Lines.Add(new LineSeg()
			{
				Id = GUIDUtility.GUID,
				Start = area.Vertexs[i].Id,
				End = area.Vertexs[(i + 1) % j].Id
			});
		}
		lines.Add(new MyVector2<Vector2>((Vector2)area.Vertexs[0].Data, (Vector2)area.Vertexs[1].Data));
		lines.Add(new MyVector2<Vector2>((Vector2)area.Vertexs[2].Data, (Vector2)area.Vertexs[3].Data));
		return lines;
	}
	/// <summary>
	/// 腰线数据
	/// </summary>
	/// <param name="area"></param>
	/// <param name="baseArea"></param>
	/// <returns></returns>
	List<MyVector2<Vector2>> WaistAreaData(PavingArea area, PavingArea baseArea, bool wAdd = false)
	{
		// Lays a band across the base area's full extent, flush against baseArea's edge on the
		// attach side and Angle thick; wAdd sets pm to −1 so the band grows the other way. For Y
		// 90 with baseArea's lowest y 1.0 and Angle 0.1, the corners sit at y 1.0 and 1.1, or at
		// 1.0 and 0.9 with wAdd.
		float min = float.MaxValue;
		float max = float.MinValue;
		float bs;
		int pm = 1;
		List<MyVector2<Vector2>> lines = new List<MyVector2<Vector2>>();
		if (area.AngleToAttach.Y == 90)
		{
			if (wAdd)
			{
				pm = -1;
			}
			bs = float.MaxValue;
			foreach (var v in PavingAreaManager.Instance.firstArea.Vertexs)
			{
				if (v.Data.X < min)
				{
					min = v.Data.X;
				}
				if (v.Data.X > max)
				{
					max = v.Data.X;
				}
			}
			foreach (var v in baseArea.Vertexs)
			{
				if (v.Data.Y < bs)
				{
					bs = v.Data.Y;
				}
			}
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(min, bs)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(max, bs)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(max, bs + pm * area.Angle)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(min, bs + pm * area.Angle)));
		}
		else if (area.AngleToAttach.Y == -90)
		{
			if (wAdd)
			{
				pm = -1;
			}
			bs = float.MinValue;
			foreach (var v in PavingAreaManager.Instance.firstArea.Vertexs)
			{
				if (v.Data.X < min)
				{
					min = v.Data.X;
				}
				if (v.Data.X > max)
				{
					max = v.Data.X;
				}
			}
			foreach (var v in baseArea.Vertexs)
			{
				if (v.Data.Y > bs)
				{
					bs = v.Data.Y;
				}
			}
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(min, bs)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(max, bs)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(max, bs - pm * area.Angle)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(min, bs - pm * area.Angle)));
		}
		else if (area.AngleToAttach.X == 90)
		{
			if (wAdd)
			{
				pm = -1;
			}
			bs = float.MinValue;
			foreach (var v in PavingAreaManager.Instance.firstArea.Vertexs)
			{
				if (v.Data.Y < min)
				{
					min = v.Data.Y;
				}
				if (v.Data.Y > max)
				{
					max = v.Data.Y;
				}
			}
			foreach (var v in baseArea.Vertexs)
			{
				if (v.Data.X > bs)
				{
					bs = v.Data.X;
				}
			}
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(bs, min)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(bs, max)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(bs - pm * area.Angle, max)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(bs - pm * area.Angle, min)));
		}
		else
		{
			if (wAdd)
			{
				pm = -1;
			}
			bs = float.MaxValue;
			foreach (var v in PavingAreaManager.Instance.firstArea.Vertexs)
			{
				if (v.Data.Y < min)
				{
					min = v.Data.Y;
				}
				if (v.Data.Y > max)
				{
					max = v.Data.Y;
				}
			}
			foreach (var v in baseArea.Vertexs)
			{
				if (v.Data.X < bs)
				{
					bs = v.Data.X;
				}
			}
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(bs, min)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(bs, max)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(bs + pm * area.Angle, max)));
			area.Vertexs.Add(new Vertex(GUIDUtility.GUID, new IVector2(bs + pm * area.Angle, min)));
		}
		for (int i = 0, j = area.Vertexs.Count; i < j; i++)
		{
			area.Lines.Add(new LineSeg()
			{
				Id = GUIDUtility.GUID,
				Start = area.Vertexs[i].Id,
				End = area.Vertexs[(i + 1) % j].Id
			});
		}
		lines.Add(new MyVector2<Vector2>((Vector2)area.Vertexs[0].Data, (Vector2)area.Vertexs[1].Data));
		lines.Add(new MyVector2<Vector2>((Vector2)area.Vertexs[2].Data, (Vector2)area.Vertexs[3].Data));
		return lines;
	}
	/// <summary>
	/// 腰线裁切
	/// </summary>
	/// <param name="line"></param>
	/// <param name="area"></param>
	void CutOffArea(List<MyVector2<Vector2>> line, PavingArea area)
	{
		// Cuts the base into two pieces, one on each side of the first waist. The two base edges
		// whose length matches the band's within 0.05 are paired with the band's long sides, each
		// pair becomes a quad area copying the base paving, and the base paving is then cleared.
		// Walls with door openings, fewer or more than two band lines, or anything other than
		// exactly two matching edges leave the cut undone.
		WallSurfacesController wall = WallManager.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][area.AttachId];
		if (wall.polygon_bk.Count > 0)
        {
			return;
		}
		if (line.Count != 2)
		{
			return;
		}

		//检测条件		
		List<MyVector2<Vector2>> vertexs = new List<MyVector2<Vector2>>();
		//铺贴向量和墙面向量等距离转移逻辑
		float distance = Vector2.Distance(line[0].x, line[0].y);
		List<PavingArea> pas = HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == AttachId);
		pas.RemoveAt(0);
        foreach (var p in pas)
        {
			if(p.PavingWay != PavingWayType.Waist)
            {
				PavingAreaController pc = PavingAreaManager.Instance.areas[HousePlanHelper.Plan.Id][p.Id];
				// Areas other than waists are raised by 0.0003.
				pc.Rise(0.0003f);
			}
		}

		for (int i = 0, j = AreaDraw.firstAreaV.Length; i < j; i++)
		{
			if (Mathf.Abs(distance - Vector2.Distance(AreaDraw.firstAreaV[i], AreaDraw.firstAreaV[(i + 1) % j])) < 0.05f)
			{
				vertexs.Add(new MyVector2<Vector2>(AreaDraw.firstAreaV[i], AreaDraw.firstAreaV[(i + 1) % j]));
			}
		}
		if (vertexs.Count != 2)
		{
			return;
		}
		float dis = float.MaxValue;
		bool v = true;
		int j1 = 0;
		// Finds which band end lies nearest the end of the first base edge; that band side pairs
		// with the first edge and the other side with the second, and v sets the corner order so
		// the quad does not twist. With base edge (0, 0)→(3, 0) and band sides at y 2.35 and 2.25,
		// the nearest end is (3, 2.25), giving the quad (0, 0), (3, 0), (3, 2.25), (0, 2.25).
		for (int k = 0; k < 2; k++)
		{
			distance = Vector2.Distance(vertexs[0].y, line[k].x);
			if (distance < dis)
			{
				dis = distance;
				v = true;
				j1 = k;
			}
			distance = Vector2.Distance(vertexs[0].y, line[k].y);
			if (distance < dis)
			{
				dis = distance;
				v = false;
				j1 = k;
			}
		}
		//生成裁切图形
		CreatWaistCutArea(vertexs[0], line[j1], v, j1);
		CreatWaistCutArea(vertexs[1], line[(j1 + 1) % 2], v, (j1 + 1) % 2);
		//进行裁切处理		
		PavingAreaManager.Instance.areas[HousePlanHelper.Plan.Id][PavingAreaManager.Instance.firstArea.Id].ClearPaving();

	}
	void AddWaistChange(List<MyVector2<Vector2>> lines, List<PavingArea> waistBases)
	{
		Vector2 changeVector2;
		// changeVector2 is the step across the band from the first line to the second: the x gap
		// for a vertical band, the y gap otherwise.
		if (Mathf.Abs(lines[0].x.x - lines[0].y.x) < 0.01f)
		{
			changeVector2 = new Vector2(lines[1].x.x - lines[0].y.x, 0);
		}
		else
		{
			changeVector2 = new Vector2(0, lines[1].x.y - lines[0].y.y);
		}
		// Each other area on the surface with an edge on lines[0] has that edge moved by the step.
		// A waist found there is moved whole instead, and the walk continues from its far side, so
		// a stack of waists shifts together.
		List<PavingArea> areas = HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == AttachId);
		areas.Remove(PavingAreaManager.Instance.firstArea);
		//遍历所有的铺贴区域，去除腰线
		foreach (var p in areas)
		{
			//如果与参考腰线相重合，进行剪切处理
			Vector2 pvc;
			Vector2 pvc1;
			if (waistBases.Contains(p))
			{
				continue;
			}
			for (int i = 0, j = p.Lines.Count; i < j; i++)
			{
				//保证跟踪图块边
				pvc = (Vector2)p.Vertexs.Find(v => v.Id == p.Lines[i].Start).Data;
				pvc1 = (Vector2)p.Vertexs.Find(v => v.Id == p.Lines[i].End).Data;
				if (MyMathf.LineToLine(lines[0].x, lines[0].y, pvc, pvc1))
				{
					//保证基于的参考线不会被误判为腰底线
					if (p.PavingWay == PavingWayType.Waist)
					{
						// With a single base, the touching waist is the reference band itself and
						// is skipped.
						if (waistBases.Count == 1)
						{
							continue;
						}
						//对于基于其他腰线 的腰底边 要添加子基于底边
						lines.Clear();
						// The far side of a four-sided band is the line two places along from the
						// touching one.
						pvc = (Vector2)p.Vertexs.Find(v => v.Id == p.Lines[(i + 2) % p.Lines.Count].Start).Data;
						pvc1 = (Vector2)p.Vertexs.Find(v => v.Id == p.Lines[(i + 2) % p.Lines.Count].End).Data;
						lines.Add(new MyVector2<Vector2>(pvc, pvc1));
						lines.Add(new MyVector2<Vector2>(pvc + changeVector2, pvc1 + changeVector2));
						waistBases.Add(p);
						AddWaistChange(lines, waistBases);
						//同时移动非组区域的腰底区域
						Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.Plan.Id][p.Id].AreaMove(changeVector2);
						return;
                    }
					else
                    {
						Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.Plan.Id][p.Id].EdgeMove(i, changeVector2);
						//如果是第一铺贴的向外拉伸的腰底边，让他们的里边对其
						if (waistBases.Count > 1)
                        {
							Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.Plan.Id][p.Id].Alignment(2);
                        }
						else
                        {
							Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.Plan.Id][p.Id].Alignment(8);
						}
						break;

					}

				}
			}
		}

	}
	/// <summary>
	/// 删除腰线；铺贴往外扩；每个铺贴都应该是4个腰线包裹
	/// </summary>
	/// <param name="area"></param>
	/// <param name="offset"></param>
	/// <param name="lastarea"></param>
	public void DeleteWaistChange(PavingArea area, Vector2 offset, PavingArea lastarea = null)
	{
		// Closes the gap left by a removed waist. Areas touching its v2-v3 side move by offset; if
		// none do, areas touching its v0-v1 side move by −offset. A waist found there is moved
		// whole and handled in turn, with lastarea stopping the walk from coming back. Only
		// four-cornered bands are handled.
		if (area.Vertexs.Count != 4)
		{
			return;
		}
		if (offset == Vector2.zero)
		{
			// With no offset given, the band's own thickness is used: the x gap from v1 to v2 when
			// v0-v1 is vertical, the y gap otherwise, so v1 (3, 2.35) and v2 (3, 2.25) give (0,
			// 0.1).
			if (Mathf.Abs(area.Vertexs[0].Data.X - area.Vertexs[1].Data.X) < 0.01f)
			{
				offset = new Vector2(area.Vertexs[1].Data.X - area.Vertexs[2].Data.X, 0);
			}
			else
			{
				offset = new Vector2(0, area.Vertexs[1].Data.Y - area.Vertexs[2].Data.Y);
			}
		}
		Vector2 pvc;
		Vector2 pvc1;

		List<PavingArea> areas = HousePlanHelper.Plan.PavingAreas.FindAll(m => m.AttachId == area.AttachId);
		areas.Remove(Singleton<PavingAreaManager>.Instance.firstArea);
		areas.Remove(area);
		//收回到另一个腰线
		foreach (var p in areas)
		{
			if (PavingWayType.Wave.Contains(p.PavingWay)||p == lastarea)
			{
				continue;
			}
			bool gg = false;
			for (int i = 0, j = p.Lines.Count; i < j; i++)
			{
				pvc = (Vector2)p.Vertexs.Find(v => v.Id == p.Lines[i].Start).Data;
				pvc1 = (Vector2)p.Vertexs.Find(v => v.Id == p.Lines[i].End).Data;
				//保证跟踪图块边
				if (MyMathf.LineToLine((Vector2)area.Vertexs[2].Data, (Vector2)area.Vertexs[3].Data, pvc, pvc1))
				{
					if (p.PavingWay == PavingWayType.Waist)
					{
						DeleteWaistChange(p, offset, area);
						//同时移动非组区域的腰底区域
						Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.Plan.Id][p.Id].AreaMove(offset);
						return;
					}
					Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.Plan.Id][p.Id].EdgeMove(i, offset);
					//第一次铺贴向外拉伸的腰底边，对齐
					Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.Plan.Id][p.Id].Alignment(2);
					gg = true;
					break;
				}

			}
			if (gg)
				return;
		}
		foreach (var p in areas)
		{
			if (PavingWayType.Wave.Contains(p.PavingWay) ||p == lastarea)
			{
				continue;
			}
			for (int i = 0, j = p.Lines.Count; i < j; i++)
			{
				pvc = (Vector2)p.Vertexs.Find(v => v.Id == p.Lines[i].Start).Data;
				pvc1 = (Vector2)p.Vertexs.Find(v => v.Id == p.Lines[i].End).Data;
				//保证跟踪图块边
				if (MyMathf.LineToLine((Vector2)area.Vertexs[0].Data, (Vector2)area.Vertexs[1].Data, pvc, pvc1))
				{
					if (p.PavingWay == PavingWayType.Waist)
					{
						DeleteWaistChange(p, -offset, area);
						//同时移动非组区域的腰底区域
						Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.Plan.Id][p.Id].AreaMove(-offset);
						return;
					}
					Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.Plan.Id][p.Id].EdgeMove(i, -offset);
					//第一次铺贴向外拉伸的腰底边，对齐
					Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.Plan.Id][p.Id].Alignment(8);
					break;
				}
			}

		}
	}
	/// <summary>
	/// 生成裁切图形
	/// </summary>
	/// <returns></returns>
	void CreatWaistCutArea(MyVector2<Vector2> lineA, MyVector2<Vector2> lineB, bool start, int index)
	{
		//生成裁切图形
		List<Vector2> vers = new List<Vector2>();
		// Quad made of lineA in its own direction followed by lineB forwards or backwards; index
		// is passed on to CopyPaving together with the base area.
		vers.Add(lineA.x);
		vers.Add(lineA.y);

		if (start)
		{
			vers.Add(lineB.x);
			vers.Add(lineB.y);
		}
		else
		{
			vers.Add(lineB.y);
			vers.Add(lineB.x);
		}

		List<Vertex> points = new List<Vertex>();
		List<LineSeg> lineSegs = new List<LineSeg>();
		for (int i = 0, j = vers.Count; i < j; i++)
		{
			points.Add(new Vertex(GUIDUtility.GUID, vers[i]));
		}
		for (int i = 0, j = points.Count; i < j; i++)
		{
			int h = (i + 1) % j;
			lineSegs.Add(new LineSeg()
			{
				Id = GUIDUtility.GUID,
				Start = points[i].Id,
				End = points[h].Id
			});
		}
		PavingArea pavingArea = new PavingArea()
		{
			Id = GUIDUtility.GUID,
			Vertexs = points,
			Lines = lineSegs,
			Panner = Vector2.zero,
			Angle = 0f,
			SeamColor = Color.white,
			SeamSize = 0.5f,
			AttachId = AttachId,
			AngleBrickSize = new IVector2(15, 15),
			AngleToAttach = new IVector3(),
			Bricks = new List<Brick>()
		};
		PavingAreaManager.Instance.CreateArea(pavingArea);

		//基于铺贴 按照向外偏移赋予材质;最好索引+颜色
		PavingAreaManager.Instance.areas[HousePlanHelper.Plan.Id][pavingArea.Id].CopyPaving(PavingAreaManager.Instance.firstArea,index);
	}
	#endregion
	#region 特殊波打处理
	/// <summary>
	/// 相对墙面向内
	/// </summary>
	/// <param name="baseArea"></param>
	/// <param name="offset"></param>
	/// <returns></returns>
	public List<Vector3> WaveOutSide(PavingAreaController baseArea,float offset)
	{
		// Returns the base outline offset by offset through InnerPoint and InsideWall, raised
		// 0.0003 above the paving height and in the model's vertex order.
		List<Vector2> vers = new List<Vector2>();
		List<Vector3> vector3s = new List<Vector3>();
		List<Vector2[]> waveV1 = new List<Vector2[]>();
		foreach (var v in baseArea.Model.Vertexs)
		{
			vers.Add((Vector2)v.Data);
		}
		//判断是否是顺时针
		bool isHave = false;
		if (!IsCW(vers.ToArray()))
		{
			vers.Reverse();
			isHave = true;
		}
		for (int i = 0, j = vers.Count; i < j; i++)
		{
			waveV1.Add(InnerPoint(vers[i], vers[(i + 1) % j], offset));
		}
		InsideWall(ref waveV1);
		foreach (var v1 in waveV1)
		{
			vector3s.Add(v1[0].Vec2ToVec3(baseArea.PavingHeight + 0.0003f));
		}
		if (isHave)
		{
			vector3s.Reverse();
		}
		return vector3s;
	}
	public bool WaveThicknessCheck(PavingAreaController areaCon ,float offset)
	{
		List<Vector2> vers = new List<Vector2>();
		List<Vector2[]> keepV = new List<Vector2[]>();
		List<Vector3> v3s = new List<Vector3>();
		bool isHave = false;
		// A negative offset applies only to the base area: its mesh is rebuilt from the outline
		// offset by −offset and true is returned, while other areas return false. A positive
		// offset follows the WaveCrossBorder path, with offset as the new width.
		if (offset<0)
		{
			if (areaCon.Model == PavingAreaManager.Instance.firstArea)
			{
				foreach (var v in areaCon.Model.Vertexs)
				{
					vers.Add((Vector2)v.Data);
				}
				//判断是否是顺时针
				if (!IsCW(vers.ToArray()))
				{
					vers.Reverse();
					isHave = true;
				}
				for (int i = 0, j = vers.Count; i < j; i++)
				{
					keepV.Add(InnerPoint(vers[i], vers[(i + 1) % j], -offset));
				}
				InsideWall(ref keepV);
				for (int i = 0, j = keepV.Count; i < j; i++)
				{
					v3s.Add(keepV[i][0].Vec2ToVec3(areaCon.PavingHeight + 0.0003f));
				}
				if (isHave)
				{
					v3s.Reverse();
				}
				areaCon.UpdateMesh(v3s);
				return true;
			}
			return false;
		}
		List<Vector2> waveV = new List<Vector2>();
		List<Vector2[]> waveV1 = new List<Vector2[]>();
		float angle = offset;
		foreach (var w in areaCon.waves)
		{
			angle += w.Angle;
		}
		foreach (var v in areaCon.Model.Vertexs)
		{
			vers.Add((Vector2)v.Data);
		}
		//判断是否是顺时针
		if (!IsCW(vers.ToArray()))
		{
			vers.Reverse();
			isHave = true;
		}
		for (int i = 0, j = vers.Count; i < j; i++)
		{
			keepV.Add(InnerPoint(vers[i], vers[(i + 1) % j], -offset));
			waveV1.Add(InnerPoint(vers[i], vers[(i + 1) % j], angle));
		}
		InsideWall(ref waveV1);
		for (int i = 0, j = waveV1.Count; i < j; i++)
		{
			waveV.Add(waveV1[i][0]);
		}

		if (AreaRelationship(areaCon.Model, waveV))
		{
			InsideWall(ref keepV);
			for (int i = 0, j = keepV.Count; i < j; i++)
			{
				v3s.Add(keepV[i][0].Vec2ToVec3(areaCon.PavingHeight + 0.0003f));
			}
			if (isHave)
			{
				v3s.Reverse();
			}
			
			areaCon.UpdateMesh(v3s);
			return true;
		}
		return false;
	}
	/// <summary>
	/// 腰线宽度调节
	/// </summary>
	/// <param name="areaCon"></param>
	/// <param name="offset"></param>
	public void WaistThicknessChange(PavingAreaController areaCon, float offset)
	{
		List<Vector2> vers = new List<Vector2>();
		foreach (var v in areaCon.Model.Vertexs)
		{
			vers.Add((Vector2)v.Data);
		}
		//判断是否是顺时针
		int index = 0;
		Vector2 moveV1;
		if (areaCon.Model.AngleToAttach.Y == 90)
		{

			//如果是逆时针；index等于2；其他等于0
			if (!IsCW(vers.ToArray()))
			{
				index = 2;
			}
			//如果y轴总和小；那么offset取反
			if (vers[index].y < vers[(index + 2) % 4].y)
			{
				offset = -offset;
			}
			moveV1 = new Vector2(0, offset);
		}
		else if (areaCon.Model.AngleToAttach.Y == -90)
		{
			//如果是顺时针；index等于2；其他等于0
			if (IsCW(vers.ToArray()))
			{
				index = 2;
			}
			//如果y轴总和小；那么offset取反
			if (vers[index].y < vers[(index + 2) % 4].y)
			{
				offset = -offset;
			}
			moveV1 = new Vector2(0, offset);
		}
		else if (areaCon.Model.AngleToAttach.X == 90)
		{
			//如果是逆时针；index等于2；其他等于0
			if (!IsCW(vers.ToArray()))
			{
				index = 2;
			}
			//如果y轴总和小；那么offset取反
			if (vers[index].x < vers[(index + 2) % 4].x)
			{
				offset = -offset;
			}
			moveV1 = new Vector2(offset, 0);
		}
		else
		{
			//如果是顺时针；index等于2；其他等于0
			if (IsCW(vers.ToArray()))
			{
				index = 2;
			}
			//如果y轴总和小；那么offset取反
			if (vers[index].x < vers[(index + 2) % 4].x)
			{
				offset = -offset;
			}
			moveV1 = new Vector2(offset, 0);
		}
		// Both attempts share this list, and WaistThicknewwChangeOther removes entries from it as
		// it goes.
		List<PavingArea> areas = HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == AttachId);
		areas.Remove(PavingAreaManager.Instance.firstArea);
        //保证一边移动成功；另一边移动成功；变化数量和墙相反
        if (WaistThicknewwChangeOther(areas, areaCon.Model,
            (Vector2)areaCon.Model.Vertexs.Find(v => v.Id == areaCon.Model.Lines[index].Start).Data,
            (Vector2)areaCon.Model.Vertexs.Find(v => v.Id == areaCon.Model.Lines[index].End).Data, moveV1))
        {
            areaCon.EdgeMove(index, moveV1);
        }
        else
        {
            if (WaistThicknewwChangeOther(areas, areaCon.Model,
			(Vector2)areaCon.Model.Vertexs.Find(v => v.Id == areaCon.Model.Lines[(index + 2) % 4].Start).Data,
			(Vector2)areaCon.Model.Vertexs.Find(v => v.Id == areaCon.Model.Lines[(index + 2) % 4].End).Data, -moveV1))
            {
                areaCon.EdgeMove((index + 2) % 4, -moveV1);
            }
		}
	}
	/// <summary>
	/// Pushes each area with an edge on A-B by offset, after removing last from pavings. A waist
	/// found there is moved whole once the walk from its far side succeeds, and the push is refused
	/// when both far corners would leave the base outline. Other areas only have the touching edge
	/// moved and aligned.
	/// </summary>
	private bool WaistThicknewwChangeOther(List<PavingArea> pavings, PavingArea last, Vector2 A, Vector2 B, Vector2 offset)
	{
		pavings.Remove(last);
		foreach (var p in pavings)
		{
			for (int i = 0, j = p.Lines.Count; i < j; i++)
			{
				Vector2 one = (Vector2)p.Vertexs.Find(v => v.Id == p.Lines[i].Start).Data;
				Vector2 two = (Vector2)p.Vertexs.Find(v => v.Id == p.Lines[i].End).Data;
				if (MyMathf.LineToLine(A, B, one, two))
				{
					//保证跟踪是铺贴线的子铺贴
					if (p.PavingWay == PavingWayType.Waist)
					{
						one = (Vector2)p.Vertexs.Find(v => v.Id == p.Lines[(i + 2) % p.Lines.Count].Start).Data;
						two = (Vector2)p.Vertexs.Find(v => v.Id == p.Lines[(i + 2) % p.Lines.Count].End).Data;
						if(!MyMathf.PointInPolygon(one + offset, AreaDraw.firstAreaV) && 
							!MyMathf.PointInPolygon(two + offset, AreaDraw.firstAreaV))
                        {
							return false;
                        }
						if (WaistThicknewwChangeOther(pavings, p, one, two, offset))
						{
							//同时移动组内区域的腰底区域
							Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.Plan.Id][p.Id].AreaMove(offset);
							return true;
						}
						else
						{
							return false;
						}
                    }
					else
                    {
						//同时移动另一个的铺贴线
						Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.Plan.Id][p.Id].EdgeMove(i, offset);
						//第一次铺贴向外拉伸的腰底边，对齐
						Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.Plan.Id][p.Id].Alignment(2);
					}
					break;

				}
			}
		}
		return true;
	}
	#endregion
	#region 编辑使用
	/// <summary>
	/// 相同图块判断
	/// </summary>
	/// <param name="v1"></param>
	/// <param name="v2"></param>
	/// <returns></returns>
	bool SameArea(Vector2[] v1, Vector2[] v2)
	{
		// One-way test: true when every point of v1 has a point of v2 within 0.03. v2 may have
		// extra points, and an empty v1 gives true.
		bool b;
		foreach (var vec1 in v1)
		{
			b = false;
			foreach (var vec2 in v2)
			{
				if (Vector2.Distance(vec1, vec2) < 0.03f)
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
	/// 拖拽刷新
	/// </summary>
	public void UpdataDrag()
	{
		// Only the first two moving areas are refreshed.
		if (moveAreas.Count > 0)
		{
			moveAreas[0].SpecialHeight();
			moveAreas[0].ResetMesh();
			if (moveAreas.Count > 1)
			{
				moveAreas[1].ResetMesh();
			}
		}
	}
	/// <summary>
	/// 铺贴内点
	/// </summary>
	/// <param name="area"></param>
	/// <returns></returns>
	public Vector2[] PavingAreaPoins(PavingArea area)
	{
		// Circles are replaced by the points from RadVertexs, so comparisons and crossing tests
		// see a polygon rather than the two diameter ends.
		List<Vector2> vs = new List<Vector2>();
		if (area.Lines.Count > 0 && area.Lines[0].Rad == 360)
		{
			vs = PavingAreaManager.RadVertexs(area, area.Lines[0]);
		}
		else
		{
			foreach (var v in area.Vertexs)
			{
				vs.Add((Vector2)v.Data);
			}
		}
		return vs.ToArray();
	}
	/// <summary>
	/// 区分波打线腰线创建方式
	/// </summary>
	/// <param name="pavingWay"></param>
	/// <returns></returns>
	public static bool IfWave(string pavingWay)
	{
		if (PavingWayType.Wave.Contains(pavingWay))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	/// <summary>
	/// 区分波打线腰线创建方式
	/// </summary>
	/// <param name="pavingWay"></param>
	/// <returns></returns>
	public static bool IfWaist(string pavingWay)
	{
		if (pavingWay == PavingWayType.Waist)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	/// <summary>
	/// 点和线的关系
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	int Vertex2Line(Vector2 a, Vector2 b)
	{
		//平行两线段比较
		if (Mathf.Abs(MyMathf.Slope(new MyVector2<Vector2>(a, b)) -
					MyMathf.Slope(new MyVector2<Vector2>(oriPos[0], oriPos[1]))) < 0.05f)
		{
			// Parallel case, with slopes within 0.05 of the moving edge oriPos[0]-oriPos[1]. For a
			// vertical or horizontal a-b, the result is 1 when both moved ends sit at a-b's ends
			// or either lies strictly inside its span, 2 when the moved ends straddle an end of
			// a-b, and 0 otherwise, all with a 0.1 margin. EdgeMove reads 1 as "test the moved
			// vertex" and 2 as "test a-b's vertex".
			float minX;
			float maxX;
			if (a.x - b.x > 0)
			{
				minX = b.x;
				maxX = a.x;
			}
			else
			{
				minX = a.x;
				maxX = b.x;
			}
			float minY;
			float maxY;
			if (a.y - b.y > 0)
			{
				minY = b.y;
				maxY = a.y;
			}
			else
			{
				minY = a.y;
				maxY = b.y;
			}
			float p1x = moveParms[0].movePosition.x;
			float p1y = moveParms[0].movePosition.y;
			float p2x = moveParms[1].movePosition.x;
			float p2y = moveParms[1].movePosition.y;
			float keep = 0.1f;

			if (minX == maxX)
			{
				if ((Mathf.Abs(minY - p1y) < keep || Mathf.Abs(maxY - p1y) < keep) &&
					(Mathf.Abs(minY - p2y) < keep || Mathf.Abs(maxY - p2y) < keep))
				{
					return 1;
				}
				else if (p1y - minY > keep && maxY - p1y > keep ||
					p2y - minY > keep && maxY - p2y > keep)
				{
					return 1;
				}
				else if (minY - p1y > keep && p2y - minY > keep ||
					maxY - p1y > keep && p2y - maxY > keep ||
					minY - p2y > keep && p1y - minY > keep ||
					maxY - p2y > keep && p1y - maxY > keep)
				{
					return 2;
				}
				else
				{
					return 0;
				}
			}
			else if (minY == maxY)
			{
				if ((Mathf.Abs(minX - p1x) < keep || Mathf.Abs(maxX - p1x) < keep) &&
					(Mathf.Abs(minX - p2x) < keep || Mathf.Abs(maxX - p2x) < keep))
				{
					return 1;
				}
				else if (p1x - minX > keep && p1x - maxX < -keep ||
					p2x - minX > keep && p2x - maxX < -keep)
				{
					return 1;
				}
				else if (minX - p1x > keep && p2x - minX > keep ||
					maxX - p1x > keep && p2x - maxX > keep ||
					minX - p2x > keep && p1x - minX > keep ||
					maxX - p2x > keep && p1x - maxX > keep)
				{
					return 2;
				}
				else
				{
					return 0;
				}
			}
		}
        else
        {
			// Non-parallel edge: 0 when exactly one moved end lies on a-b, otherwise 1 from the
			// final return. Both cases need two prepared vertices in moveParms and oriPos.
			if (MyMathf.PointInLineSegment(a, b, moveParms[0].movePosition) !=
				MyMathf.PointInLineSegment(a, b, moveParms[1].movePosition))
			{
				return 0;
			}
		}
		return 1;
	}
	public void ClickPosCheck(ref Vector2 Pos, string attachId)
	{
		// Snaps a click onto any line of attachId within 0.1. A vertical line fixes x, a
		// horizontal one fixes y, a steep one (|slope| > 1) solves x from y, and a shallow one
		// solves y from x; later lines can shift the point again. For line (0, 0)-(2, 1), the
		// click (1, 0.55) is about 0.045 away with slope 0.5, so it becomes (1, 0.5).
		float tmpX = Pos.x;
		float tmpY = Pos.y;
		lines = HousePlanHelper.AllLineSeg(attachId);
		for (int i = 0; i < lines.Count; i++)
		{
			MyVector2<Vector2> vertex = PavingAreaManager.Instance.GetLineVertexData(lines[i]);
			float x1 = vertex.x.x;
			float y1 = vertex.x.y;
			float x2 = vertex.y.x;
			float y2 = vertex.y.y;
			if (MyMathf.PointToSegDist(tmpX, tmpY, x1, y1, x2, y2) < 0.1f)
			{
				if (x2 - x1 == 0)
				{
					Pos.x = x1;
				}
				else if (y2 - y1 == 0)
				{
					Pos.y = y1;
				}
				else if (Mathf.Abs((y2 - y1) / (x2 - x1)) > 1)
				{
					tmpX = (tmpY - y1) * (x2 - x1) / (y2 - y1) + x1;
					Pos.x = tmpX;
				}
				else if (Mathf.Abs((y2 - y1) / (x2 - x1)) <= 1)
				{
					tmpY = (tmpX - x1) * (y2 - y1) / (x2 - x1) + y1;
					Pos.y = tmpY;
				}
			}
		}
	}
	/// <summary>
	/// An area without a controller gives false rather than failing.
	/// </summary>
	public bool SelectCheck(string areaId)
	{
		if (PavingAreaManager.Instance.areas[HousePlanHelper.Plan.Id].ContainsKey(areaId))
			return PavingAreaManager.Instance.areas[HousePlanHelper.Plan.Id][areaId].selected;
		else return false;
	}
	/// <summary>
	/// index must be within the area's wallArray.
	/// </summary>
	public bool SelectCheck(string areaId, int index)
	{
		if (PavingAreaManager.Instance.areas[HousePlanHelper.Plan.Id].ContainsKey(areaId))
			return PavingAreaManager.Instance.areas[HousePlanHelper.Plan.Id][areaId].wallArray[index].selected;
		else return false;
	}
	/// <summary>
	/// 铺贴向量
	/// </summary>
	/// <param name="area"></param>
	/// <returns></returns>
	public List<Vector2> PavingareaVectors(PavingArea area)
	{
		// Returns a new list in model order; the model is not changed.
		List<Vector2> vs = new List<Vector2>();
		foreach (var v in area.Vertexs)
		{
			vs.Add((Vector2)v.Data);
		}
		return vs;
	}
	#endregion
}
