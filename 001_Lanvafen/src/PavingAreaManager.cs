/*
 * Keeps the paving areas of the current house plan in step with their scene objects. It builds a
 * MeshFilter/MeshRenderer GameObject and a PavingAreaController for each PavingArea model,
 * registers both in the per-plan areas dictionary, and removes them again through DeletePaving.
 * Areas are grouped by AttachId: the earliest area in the plan list for a surface serves as its
 * base, later areas copy its AngleToAttach, and wave areas are listed on their parent's
 * controller. Room moves are queued by MoveChange and applied in one pass by PavingUpdate, which
 * sets the static PavingGenerator.State before each floor, ceiling or wall group because the
 * helpers it calls branch on that state. Saved areas are restored by InstantiatePaving, which
 * loads brick materials asynchronously and paves once every one has arrived.
 */
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PavingAreaManager : Singleton<PavingAreaManager>
{
    /// <summary>
    /// Outer key is the plan id and inner key is the paving area Id, giving that area's controller.
    /// Wave areas get their own entry here and are also listed in their parent controller's waves
    /// list.
    /// </summary>
    public Dictionary<string, Dictionary<string, PavingAreaController>> areas;
    /// <summary>
    /// Outer key is the plan id and inner key is a room id, giving the move offsets queued by
    /// MoveChange. PavingUpdate sums each list and then clears the plan's entry.
    /// </summary>
    public Dictionary<string, Dictionary<string, List<Vector2>>> changeAreas;
    public List<LineSeg> newLine;
    /// <summary>
    /// Template material for every area after the first on a surface. Each area receives its own
    /// new Material copy of it, so later changes to one area's material do not reach the template
    /// or the other areas.
    /// </summary>
    Material areaMat;//所有拼花区域都引用
    /// <summary>
    /// Default brick built in Init from the default goods entry; it stays null when no entry
    /// matches. CreateArea uses it for CellSize and appends it to the Bricks of every area after
    /// the first.
    /// </summary>
    public Brick brick;
    /// <summary>
    /// Public and not assigned in this class. CreateArea copies it for the first area on a surface,
    /// and it is the fallback whenever areaMat is null.
    /// </summary>
    public Material matFirst;
    MJTextureLoader textureLoader;
    /// <summary>
    /// 第一个区域，用于腰线计算
    /// </summary>
    public PavingArea firstArea;
    public PavingAreaManager() { }

    /// <summary>
    /// Runs once through the Singleton base. The template material exists at once, but its brick
    /// texture arrives only when the asynchronous load below calls back. Until then, areas copied
    /// from areaMat keep the texture of the StackBond resource.
    /// </summary>
    protected override void Init()
    {
        // The loaded resource is copied, so the texture and float changes below alter only this
        // runtime material and leave the asset untouched.
        areaMat = new Material(Resources.Load<Material>("Paving/Materials/StackBond"));
        // List.Find returns the first goods item whose Name matches, or null. With null, brick
        // stays null and the texture load is skipped.
        GoodsItem heziPaving = ConfigHelper.Category.DefaultGoods.Find(g => g.Name == "拼花");
        if (heziPaving != null)
        {
            brick = new Brick()
            {
                Id = heziPaving.Id,
                Size = heziPaving.Size,
                StyleId = heziPaving.StyleId,
                Bundle = heziPaving.Bundle
            };
            // The callback can run after Init has returned. It writes the loaded main texture into
            // the main slot and the three extra diffuse slots, so all four slots show the same
            // brick.
            AssetHelper.Load(HousePlanHelper.Plan.Id, heziPaving.StyleId,
            (status, progress) => { },
            (assetObject) =>
            {
                areaMat.mainTexture = (assetObject as Material).mainTexture;
                areaMat.SetTexture("_Diffuse2", areaMat.mainTexture);
                areaMat.SetTexture("_Diffuse3", areaMat.mainTexture);
                areaMat.SetTexture("_Diffuse4", areaMat.mainTexture);
                // The shader tiling factors are 100 divided by the brick size. For an 80 x 60
                // brick, _Long is 1.25 and _Wide is about 1.667.
                areaMat.SetFloat("_Long", 100f / brick.Size.X);
                areaMat.SetFloat("_Wide", 100f / brick.Size.Y);
            });
        }
        // Only the outer dictionaries are created here. Every method below indexes them by the
        // current plan id first, and the indexer throws KeyNotFoundException if no entry exists
        // for that id.
        areas = new Dictionary<string, Dictionary<string, PavingAreaController>>();
        changeAreas = new Dictionary<string, Dictionary<string, List<Vector2>>>();
        newLine = new List<LineSeg>();

        textureLoader = new MJTextureLoader();
    }

    /// <summary>
    /// Returns the two end points of a line segment as a pair. It finds the plan area whose Lines
    /// contain the segment, then looks up the start and end vertex ids in that area's vertex list.
    /// </summary>
    public MyVector2<Vector2> GetLineVertexData(LineSeg line)
    {
        // The line has to belong to an area of the current plan. Otherwise Find yields null and
        // the vertex lookups on the next lines throw.
        PavingArea pavingArea=HousePlanHelper.Plan.PavingAreas.Find(a => a.Lines.Contains(line));
        Vector2 startPos=(Vector2)pavingArea.Vertexs.Find(a=>a.Id==line.Start).Data;
        Vector2 endPos = (Vector2)pavingArea.Vertexs.Find(a => a.Id == line.End).Data;
        return new MyVector2<Vector2>(startPos, endPos);
    }

    /// <summary>
    /// 创建铺设区域
    /// </summary>
    /// <param name="pavingArea"></param>
    internal void CreateArea(PavingArea pavingArea)
    {
        // This local shadows the field of the same name. It is searched with the new area
        // excluded, so null means no other area shares this AttachId and the new area becomes the
        // surface's base area.
        PavingArea firstArea=HousePlanHelper.Plan.PavingAreas.Find(a => a.AttachId == pavingArea.AttachId &&  a!= pavingArea);
        // The model is added to the plan before its scene object and controller are built.
        HousePlanHelper.AddPavingArea(pavingArea);

        // The GameObject is named after the area Id. DeletePaving, InstantiatePaving and the
        // handle hiding below find it by that name under the parent transforms.
        GameObject areaObj = new GameObject(pavingArea.Id,typeof(MeshFilter),typeof(MeshRenderer));
        areaObj.transform.parent = DataController.Instance.AreasParent;

        // A base area gets a copy of matFirst, an empty PavingWay and no brick. Any later area
        // gets a copy of areaMat, the base's AngleToAttach, StackBond as its paving way and the
        // default brick.
        if (firstArea == null)  //第一个铺设区域
        {
            this.firstArea = pavingArea;//----------------将第一个区域保存
            areaObj.GetComponent<MeshRenderer>().material = new Material(matFirst);
            pavingArea.PavingWay = string.Empty;//第一个区域没有铺设方式
            if (brick != null)
            {//默认砖规
                pavingArea.CellSize = new IVector2(brick.Size.X, brick.Size.Y);
            }
            else
            {
                // Without a default brick, the cell size falls back to 60 x 60.
                pavingArea.CellSize = new IVector2(60.0f, 60.0f);//还未指定拼花砖时，默认用(60,60)的规格
            }
        }
        else
        {
            // When areaMat is null, the null-coalescing operator makes matFirst the template
            // instead.
            areaObj.GetComponent<MeshRenderer>().material = new Material(areaMat ?? matFirst);
            // The new area copies the base's orientation, so every area on one surface is rotated
            // the same way.
            pavingArea.AngleToAttach = firstArea.AngleToAttach;
            if (brick != null)
            {
                pavingArea.CellSize = new IVector2(brick.Size.X, brick.Size.Y);
            }
            else
            {
                pavingArea.CellSize = new IVector2(60.0f, 60.0f);//还未指定拼花砖时，默认用(60,60)的规格
            }
            pavingArea.PavingWay = "StackBond";
            pavingArea.Bricks.Add(brick);
        }
        // Dictionary.Add throws ArgumentException if an area with the same Id is already
        // registered for this plan.
        areas[HousePlanHelper.PlanInfo.Id].Add(pavingArea.Id, new PavingAreaController(pavingArea, areaObj));

        // Vertex handles and line segments are parented under areaObj, and the vertices are also
        // registered with the generator. The base-area branch below relies on these child objects
        // existing so it can find them by Id.
        PavingVertexManager.Instance.CreateVertex(pavingArea.Vertexs, areaObj);
        PavingGenerator.Instance.AddVertexList(pavingArea);
        LineSegManager.Instance.CreateLineSeg(pavingArea.Lines, areaObj);

        // The base area's vertex and side objects are looked up by area Id and deactivated. A
        // later area gets a 2D outline through AddStruck, unless its first line has Rad 360.
        if (firstArea == null)      //第一个铺设区域
        {
            DataController.Instance.AreaVertexsParent.Find(pavingArea.Id).gameObject.SetActive(false);
            DataController.Instance.AreaSidesParent.Find(pavingArea.Id).gameObject.SetActive(false);
        }
        else if (pavingArea.Lines.Count > 0 && pavingArea.Lines[0].Rad != 360)
        {
            Draw2DManager.Instance.AddStruck(pavingArea.Id, PavingGenerator.Instance.PavingareaVectors(pavingArea));
        }
    }
    /// <summary>
    /// 创建波打线铺设区域
    /// </summary>
    /// <param name="pavingArea"></param>
    public void CreateWaveArea(PavingArea pavingArea, PavingArea add = null)
    {//不能被两个区域分割
        // Unlike CreateArea, a wave area gets no vertex or line handles here. Its AttachId must be
        // the Id of a registered area, because that area's controller holds the waves list.
        HousePlanHelper.AddPavingArea(pavingArea);
        GameObject areaObj = new GameObject(pavingArea.Id, typeof(MeshFilter), typeof(MeshRenderer));
        areaObj.transform.parent = DataController.Instance.AreasParent;
        // WaveCrossBorder runs on the model before the controller is constructed below.
        PavingGenerator.Instance.WaveCrossBorder(pavingArea);
        if (add != null)
        {
            // The new wave is inserted directly after add. If add is not in the list, IndexOf
            // returns -1 and the new wave goes to the front.
            int index = areas[HousePlanHelper.PlanInfo.Id][pavingArea.AttachId].waves.IndexOf(add);
            areas[HousePlanHelper.PlanInfo.Id][pavingArea.AttachId].waves.Insert(index + 1, pavingArea);
            areas[HousePlanHelper.PlanInfo.Id].Add(pavingArea.Id, new PavingAreaController(pavingArea, areaObj));
            // Each wave after the inserted one has its mesh rebuilt. With waves [A, B, C] and add
            // = A, index is 0, the list becomes [A, N, B, C], and the loop runs i = 2 to 3,
            // resetting B and C.
            for (int i = index + 2, length = areas[HousePlanHelper.PlanInfo.Id][pavingArea.AttachId].waves.Count; i < length; i++)
            {
                areas[HousePlanHelper.PlanInfo.Id][areas[HousePlanHelper.PlanInfo.Id][pavingArea.AttachId].waves[i].Id].ResetMesh();
            }
        }
        else
        {
            // Without add, the wave is appended at the end and no other wave is rebuilt.
            areas[HousePlanHelper.PlanInfo.Id][pavingArea.AttachId].waves.Add(pavingArea);
            areas[HousePlanHelper.PlanInfo.Id].Add(pavingArea.Id, new PavingAreaController(pavingArea, areaObj));
        }
    }
    /// <summary>
    /// 创建偏移腰线铺设区域
    /// </summary>
    /// <param name="baseArea"></param>
    public void CreateWaistArea(PavingArea pavingArea, PavingArea baseArea)
    {//不能被两个区域分割
     //由于move后附件id也会改变，因此需要保存原来的附件id
        pavingArea.AttachId = PavingGenerator.Instance.AttachId;
        // The AttachId has already been replaced by the generator's value at this point, so the
        // plan stores the area under that surface id.
        HousePlanHelper.AddPavingArea(pavingArea);

        GameObject areaObj = new GameObject(pavingArea.Id, typeof(MeshFilter), typeof(MeshRenderer));
        areaObj.transform.parent = DataController.Instance.AreasParent;

        // The area is adjusted against baseArea before its controller, handles and outline are
        // created.
        PavingGenerator.Instance.WaistAreaAdjust(pavingArea, baseArea);

        areas[HousePlanHelper.PlanInfo.Id].Add(pavingArea.Id, new PavingAreaController(pavingArea, areaObj));

        PavingVertexManager.Instance.CreateVertex(pavingArea.Vertexs, areaObj);
        PavingGenerator.Instance.AddVertexList(pavingArea);
        LineSegManager.Instance.CreateLineSeg(pavingArea.Lines, areaObj);
        // DrawDone runs after the handles and vertex list are registered.
        PavingGenerator.Instance.DrawDone();

        // Unlike CreateArea, a waist area gets its 2D outline without any check on its first line.
        Draw2DManager.Instance.AddStruck(pavingArea.Id, PavingGenerator.Instance.PavingareaVectors(pavingArea));
    }

    /// <summary>
    /// 创建水刀拼花
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="size"></param>
    /// <param name="hit">表示在区域字典中默认是第一创建的区域，表示放置在墙上</param>
    public string CreateWaterKnife(Vector2 pos, Vector2 size, PavingArea hit)
    {//hit==null，get到的就是放地上（其全局坐标系是世界坐标）
        // The pos argument is overwritten here. The square is centred on the midpoint of hit's
        // polygon, and cellSize is half that polygon's smaller extent.
        float cellSize = WaterKnifeSize(hit, out pos);

        // The half-width starts at 0.5 % of the smaller dimension of size. It is capped at
        // cellSize and doubled when cellSize exceeds twice it. For size (400, 300) the start is
        // 1.5: a cellSize of 10 gives 3, a cellSize of 1 gives 1, and a cellSize of 2 keeps 1.5.
        float offset = size.x < size.y ? size.x * 0.005f : size.y * 0.005f;
        if (cellSize < offset) {
            offset = cellSize;
        } else if (cellSize > 2 * offset) {
            offset = 2 * offset;
        }
        // Corners run top-left, bottom-left, bottom-right, top-right around pos, giving a square
        // of side 2 * offset.
        List<Vector2> vertexs=new List<Vector2> {
            new Vector2(-offset,  offset) + pos,
            new Vector2(-offset, -offset) + pos,
            new Vector2( offset, -offset) + pos,
            new Vector2( offset,  offset) + pos,
        };
        for (int i = 0; i < 4; i++)//里面包含AddVertexList
        {
            // The modulo closes the outline: the last side runs from the fourth corner back to the
            // first.
            PavingGenerator.Instance.AddSide(new MyVector2<Vector2>(vertexs[i], vertexs[(i + 1) % 4]));
        }
        PavingGenerator.Instance.GenerateRectArea();
        // The Id is read from the last plan entry, so GenerateRectArea must append the new area to
        // the end of PavingAreas.
        return HousePlanHelper.Plan.PavingAreas[HousePlanHelper.Plan.PavingAreas.Count - 1].Id;//返回新添加的区域
    }
    /// <summary>
    /// Returns half the smaller extent of the area's polygon and hands its midpoint back through
    /// pos. A polygon 80 wide and 120 tall gives 40.
    /// </summary>
    float WaterKnifeSize(PavingArea pavingArea, out Vector2 pos)
    {
        Vector2[] vector2s = PavingGenerator.Instance.PavingAreaPoins(pavingArea);
        pos = MyMathf.CalMidVert(vector2s, out Vector2 size);
        return size.x < size.y ? size.x * 0.5f : size.y * 0.5f;
    }
    /// <summary>
    /// 获取与圆弧相交的顶点
    /// </summary>
    /// <param name="vertexs"></param>
    /// <returns></returns>
    public static List<Vector2> RadVertexs(PavingArea model,LineSeg line)
    {
        // Builds a ring of points on the circle centred at line.Center that passes through the
        // start vertex. The ring is then trimmed to the part between the two points where the
        // chord from start to end crosses it.
        List<Vector2> vertexs = new List<Vector2>();
        Vector2 lineStart=(Vector2)model.Vertexs.Find(v => v.Id == line.Start).Data;
        Vector2 lineEnd = (Vector2)model.Vertexs.Find(v => v.Id == line.End).Data;

        Vector3[] points = GeometryCreater.CirclePoints((Vector2)line.Center, lineStart, 0);

        foreach (Vector3 vector in points)
        {
            vertexs.Add(Helper.Vec3ToVec2(vector));
        }
        // With Rad 360 the whole ring is returned untrimmed.
        if (line.Rad == 360) return vertexs;

        List<int> crossIndex = new List<int>();
        List<Vector2> crossPoint = new List<Vector2>();

        // LineSegmentCrossPoint returns GlobalValue.initVec2, (-1000,-1000), when the segments do
        // not meet; any other value is a crossing.
        int vertexCount = vertexs.Count;
        // Each ring edge is tested against the chord, from point i to point i + 1, and the last
        // point wraps to point 0. Only the first two crossings are used.
        for (int i = 1; i < vertexCount; i++)
        {
            Vector2 cross = MyMathf.LineSegmentCrossPoint(lineStart, lineEnd, vertexs[i],vertexs[(i + 1) % vertexCount]);
            if (cross != GlobalValue.initVec2)
            {
                crossPoint.Add(cross);
                crossIndex.Add(i);

                // crossIndex[1] - crossIndex[0] counts the ring edges between the crossings on one
                // side, and crossIndex[0] + vertexCount - crossIndex[1] counts them on the other.
                // With 36 points and crossings at 5 and 12, the counts are 7 and 29.
                if (crossIndex.Count == 2)
                {
                    if (line.Rad==180.1f || line.Rad == 180.2f)
                    {
                        // This branch keeps the outer run. The points strictly between the
                        // crossings are removed, and the two crossing points are left side by side
                        // in their place.
                        if (line.Rad == 180.1f)
                        {
                            vertexs[crossIndex[1]] = crossPoint[1];
                            vertexs[crossIndex[0] + 1] = crossPoint[0];
                            for (int j = crossIndex[1] - 1; j > crossIndex[0] + 1; j--) vertexs.RemoveAt(j);
                        }
                        else
                        {
                            // This branch keeps the inner run. The second crossing goes after
                            // crossIndex[1], or is appended when that would pass the end. The
                            // first crossing replaces point crossIndex[0], and everything outside
                            // the run is removed.
                            if (crossIndex[1] + 1 == vertexCount) vertexs.Add(crossPoint[1]);
                            else vertexs[crossIndex[1] + 1] = crossPoint[1];
                            vertexs[crossIndex[0]] = crossPoint[0];
                            // Removal starts at the tail and runs from high to low index, so
                            // indices still waiting to be removed do not shift.
                            for (int j = vertexs.Count - 1; j > crossIndex[1] + 1; j--) vertexs.RemoveAt(j);
                            for (int j = crossIndex[0] - 1; j >= 0; j--) vertexs.RemoveAt(j);
                        }
                    }
                    else if (line.Rad < 180)
                    {
                        // For Rad below 180 the side with fewer edges is kept. In the 36-point
                        // example, 7 < 29, so indices 5 to 13 remain (9 points), with point 13
                        // replaced by the second crossing.
                        if (crossIndex[1] - crossIndex[0] < crossIndex[0] + vertexCount - crossIndex[1])
                        {
                            if (crossIndex[1] + 1 == vertexCount) vertexs.Add(crossPoint[1]);
                            else vertexs[crossIndex[1] + 1] = crossPoint[1];
                            for (int j = vertexs.Count - 1; j > crossIndex[1] + 1; j--) vertexs.RemoveAt(j);
                            for (int j = crossIndex[0] - 1; j >= 0; j--) vertexs.RemoveAt(j);
                        }
                        else
                        {
                            // Otherwise the points strictly between the two crossings are removed,
                            // with the crossing points written into the slots on either side.
                            vertexs[crossIndex[1]] = crossPoint[1];
                            vertexs[crossIndex[0] + 1] = crossPoint[0];
                            for (int j = crossIndex[1] - 1; j > crossIndex[0] + 1; j--) vertexs.RemoveAt(j);
                        }
                    }
                    else
                    {//大于180度
                        // For Rad above 180 the test is reversed, so the side with more edges is
                        // kept.
                        if (crossIndex[1] - crossIndex[0] > crossIndex[0] + vertexCount - crossIndex[1])
                        {
                            if (crossIndex[1] + 1 == vertexCount) vertexs.Add(crossPoint[1]);
                            else vertexs[crossIndex[1] + 1] = crossPoint[1];
                            for (int j = vertexs.Count - 1; j > crossIndex[1] + 1; j--) vertexs.RemoveAt(j);
                            for (int j = crossIndex[0] - 1; j >= 0; j--) vertexs.RemoveAt(j);
                        }
                        else
                        {
                            vertexs[crossIndex[1]] = crossPoint[1];
                            vertexs[crossIndex[0] + 1] = crossPoint[0];
                            for (int j = crossIndex[1] - 1; j > crossIndex[0] + 1; j--)
                                vertexs.RemoveAt(j);
                        }
                    }

                    // The list is reversed when the first crossing lies nearer the end vertex than
                    // the start vertex, so the returned points run from the start side.
                    if (Vector2.Distance(lineStart, crossPoint[0]) > Vector2.Distance(lineEnd, crossPoint[0]))//与开始点距离比较近，应該反序
                    {
                        vertexs.Reverse();
                    }
                    return vertexs;
                }
            }
        }

        // When fewer than two crossings are found, the ring is returned unchanged.
        return vertexs;
    }

    /// <summary>
    /// 移动更改
    /// </summary>
    /// <param name="roomId">需要刷新的房间</param>
    /// <param name="offset">移动偏移</param>
    public void MoveChange(string roomId, Vector2 offset)
    {
        // Offsets queue up per room; for example, moves of (10, 0) and then (0, 5) are later
        // summed by PavingUpdate to (10, 5). The plan's entry in changeAreas must already exist.
        if (!changeAreas[HousePlanHelper.PlanInfo.Id].ContainsKey(roomId))
        {
            changeAreas[HousePlanHelper.PlanInfo.Id].Add(roomId, new List<Vector2>() { offset });
        }
        else
            changeAreas[HousePlanHelper.PlanInfo.Id][roomId].Add(offset);
    }

    /// <summary>
    /// 铺设区域刷新
    /// </summary>
    public void PavingUpdate()
    {
        // No paving on this plan, so pending offsets are discarded.
        if (Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id].Count == 0) {
            // Clearing here drops the queued offsets, so they are not applied to areas created
            // later.
            changeAreas[HousePlanHelper.PlanInfo.Id].Clear();
            return;
        }
        List<PavingArea> pavingAreas = new List<PavingArea>();
        string attachId;
        foreach (var item in changeAreas[HousePlanHelper.PlanInfo.Id])
        {
            // The queued offsets are summed, so several moves are applied to the vertices as a
            // single translation.
            Vector2 offset = new Vector2();
            foreach (Vector2 vector in item.Value)
            {
                offset += vector;
            }
            // Find returns null for an id that is not a room of the plan. The wall loop below then
            // throws on room.WallSurfaces.
            Lanvafen.MelvoVio.Models.Room room = HousePlanHelper.Plan.Rooms.Find(r => r.Id == item.Key);

            // Floor and ceiling areas are attached through these prefixed ids and wall areas
            // through the wall surface Id. State is set before each group because UpdateMesh and
            // VertexDragUpdate branch on it.
            attachId = "floor_" + item.Key;//有拼花则更改
            PavingGenerator.State = AreaState.floor;
            // FindAll returns an empty list rather than null when nothing matches.
            pavingAreas = HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == attachId);
            if (pavingAreas.Count > 0)
            {
                // Order matters: vertices are first translated, then snapped back to the moved
                // walls and filtered, and only then are the line dimensions refreshed.
                VertexMoveUpdate(pavingAreas, offset);
                VertexDragUpdate(room, attachId);
                UpdateChiCun(pavingAreas);
            }

            attachId = "ceiling_" + item.Key;//有拼花则更改
            PavingGenerator.State = AreaState.ceiling;
            pavingAreas = HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == attachId);
            if (pavingAreas.Count > 0)
            {
                VertexMoveUpdate(pavingAreas, offset);
                VertexDragUpdate(room, attachId);
                UpdateChiCun(pavingAreas);
            }

            PavingGenerator.State = AreaState.wall;
            foreach (Wall wall in room.WallSurfaces)
            {
                pavingAreas = HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == wall.Id);
                if (pavingAreas.Count > 0)
                {
                    VertexMoveUpdate(pavingAreas, offset);
                    VertexDragUpdate(room, wall.Id);
                    UpdateChiCun(pavingAreas);
                }
            }
        }

        // This second pass covers every wall surface of the plan, not only the walls of queued
        // rooms. It rebuilds the first area's mesh and checks for cut-outs.
        PavingGenerator.State = AreaState.wall;
        foreach (var item in WallManager.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id])
        {
            pavingAreas = HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == item.Value.Model.Id);
            if (pavingAreas.Count > 0)
            {
                if (Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id].ContainsKey(pavingAreas[0].Id))
                {
                    Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][pavingAreas[0].Id].ResetMesh();
                }
                if (item.Value.polygon_bk.Count > 0 && pavingAreas.Count > 0)
                {
                    CheckWallArea(pavingAreas);
                }
            }
        }

        // Clearing the queue keeps the same offsets from being applied again on the next update.
        changeAreas[HousePlanHelper.PlanInfo.Id].Clear();
    }

    void VertexMoveUpdate(List<PavingArea> areas, Vector2 offset)
    {
        // A zero offset returns at once.
        if (offset == Vector2.zero) return;
        for (int i = 0; i < areas.Count; i++)
        {
            for (int j = 0, length = areas[i].Vertexs.Count; j < length; j++)
            {
                // Vertex data is stored as IVector2. It is cast to Vector2 to add the offset and
                // then cast back.
                areas[i].Vertexs[j].Data = (IVector2)((Vector2)areas[i].Vertexs[j].Data + offset);
            }
            // For an area whose first line has Rad 360, the centre is moved too, so the circle
            // stays with the translated vertices.
            if (areas[i].Lines.Count>0 && areas[i].Lines[0].Rad == 360)
            {
                areas[i].Lines[0].Center = (IVector2)((Vector2)areas[i].Lines[0].Center + offset);
            }
        }
    }

    void VertexDragUpdate(Lanvafen.MelvoVio.Models.Room room, string attachId)
    {
        // areasInFace[0] is the earliest plan entry for this surface and serves as the base that
        // the other areas are checked against.
        List<PavingArea> areasInFace = HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == attachId);
        List<PavingArea> addAreas = new List<PavingArea>();     //处理波打线

        if (areasInFace.Count > 0)
        {
            PavingArea waveArea = UpdateMesh(areasInFace[0], room);     //更改墙面铺贴中的波打线
            if (waveArea != null)
            {
                addAreas.Add(waveArea);
            }

            // An area with any point outside the base polygon is deleted. Its removal is handled
            // by decrementing both length and i: with [base, X, Y] and X deleted, length goes from
            // 3 to 2, i returns to 0, and the next pass at i = 1 reaches Y.
            for (int i = 1, length = areasInFace.Count; i < length; i++)
            {
                if (OffSide(areasInFace[i], areasInFace[0]))
                {
                    DeletePaving(areasInFace[i]);
                    // DeletePaving also deletes the waves attached to a non-wave area. Only the
                    // area itself is removed from this local list.
                    areasInFace.RemoveAt(i);

                    length--;
                    i--;
                }
                else
                {
                    var areaController = areas[HousePlanHelper.PlanInfo.Id][areasInFace[i].Id];
                    areaController.ResetMesh();
                    // Each remaining area and its wave are reset to the origin with no rotation.
                    // The rotation step below then sets their pose again.
                    areaController.Obj.transform.position = Vector3.zero;
                    areaController.Obj.transform.rotation = Quaternion.Euler(Vector3.zero);
                    //更新里面的波打线
                    waveArea = HousePlanHelper.Plan.PavingAreas.Find(a => a.AttachId == areasInFace[i].Id);
                    if (waveArea != null)
                    {
                        areaController = areas[HousePlanHelper.PlanInfo.Id][waveArea.Id];
                        areaController.ResetMesh();
                        areaController.Obj.transform.position = Vector3.zero;
                        areaController.Obj.transform.rotation = Quaternion.Euler(Vector3.zero);
                        addAreas.Add(waveArea);
                    }
                }
            }
            //调整墙面铺贴的角度
            if (PavingGenerator.State != AreaState.floor)
            {
                // For walls and ceilings, the base object is reset to identity before its
                // world-space renderer bounds are read. That way the pivot passed to
                // RotateWallArea is taken from the unrotated mesh.
                var areaController = areas[HousePlanHelper.PlanInfo.Id][areasInFace[0].Id];
                areaController.Obj.transform.position = Vector3.zero;
                areaController.Obj.transform.rotation = Quaternion.Euler(Vector3.zero);
                Vector3 pos = areaController.Obj.transform.GetComponent<MeshRenderer>().bounds.center;
                // The collected waves are added to the list, so RotateWallArea turns them together
                // with their areas.
                areasInFace.AddRange(addAreas);
                PavingGenerator.Instance.RotateWallArea(areasInFace, false, pos);
            }
        }
    }
    /// <summary>
    /// 根据不同的区域刷新出不同的mesh
    /// </summary>
    /// <param name="area"></param>
    /// <param name="room"></param>
    /// <returns></returns>
    PavingArea UpdateMesh(PavingArea area,Lanvafen.MelvoVio.Models.Room room)
    {
        // Vertex positions are written through the generator, which is why its vertex list is
        // refreshed first.
        PavingGenerator.Instance.UpdateAllVertexList(true);
        if (PavingGenerator.State == AreaState.wall)
        {
            // Wall areas take the four corners from NewWallMesh in order, so area vertex i becomes
            // corner i. When NewWallMesh returns an empty list, no vertex is moved.
            WallSurfacesController wall = WallManager.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][area.AttachId];
            List<Vector2> vector2s = NewWallMesh(wall);
            for (int i = 0, length = vector2s.Count; i < length; i++)
            {
                PavingGenerator.Instance.UpdateVertex(area.Vertexs[i].Id, vector2s[i]);
            }
        }
        else
        {
            // Floor and ceiling areas take vertex i from the wallVertArray[1] point of the room's
            // wall surface i. The area needs at least as many vertices as the room has wall
            // surfaces.
            for (int i = 0, length = room.WallSurfaces.Count; i < length; i++)
            {
                var v2 = Helper.Vec3ToVec2(WallManager.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][room.WallSurfaces[i].Id].wallVertArray[1]);
                PavingGenerator.Instance.UpdateVertex(area.Vertexs[i].Id, v2);
            }
        }
        areas[HousePlanHelper.PlanInfo.Id][area.Id].ResetMesh();
        // Only the first area attached to this area is rebuilt and returned; null means it has
        // none.
        PavingArea waveModel = HousePlanHelper.Plan.PavingAreas.Find(a => a.AttachId == area.Id);
        if (waveModel != null)
        {
            var waveAreaController = areas[HousePlanHelper.PlanInfo.Id][waveModel.Id];
            waveAreaController.ResetMesh();
            waveAreaController.Obj.transform.position = Vector3.zero;
            waveAreaController.Obj.transform.rotation = Quaternion.Euler(Vector3.zero);
        }
        return waveModel;
    }
    /// <summary>
    /// 另一个区域比第一个区域要在外面，需删除
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    bool OffSide(PavingArea a , PavingArea b)
    {
        // Returns true as soon as one point of a lies outside b's polygon. It returns false when
        // every point is inside, including when a yields no points.
        Vector2[] areaPoints = PavingGenerator.Instance.PavingAreaPoins(a);
        Vector2[] modelPoints = PavingGenerator.Instance.PavingAreaPoins(b);

        foreach (Vector2 v in areaPoints)
        {
            if (!MyMathf.PointInPolygon(v, modelPoints))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Refreshes the display of every line of each area that is still in the plan.
    /// </summary>
    void UpdateChiCun(List<PavingArea> areas)
    {
        foreach (PavingArea a in areas)
        {
            // The list may still hold areas that VertexDragUpdate has deleted from the plan, so
            // those are skipped here.
            if (HousePlanHelper.Plan.PavingAreas.Contains(a))
            {
                foreach (LineSeg line in a.Lines)
                {
                    LineSegManager.Instance.lineSegs[HousePlanHelper.PlanInfo.Id][line.Id].VertexUpdate();
                }
            }
        }
    }

    /// <summary>
    /// 刷新墙面拼花，切割异形区域
    /// </summary>
    /// <param name="pavingAreas"></param>
    public void CheckWallArea(List<PavingArea> pavingAreas)
    {
        // Each polygon_bk entry of the first area's controller is turned into a 2D quad from its
        // first four vertices, converted with TileToV and that controller's tileValue. Every other
        // area that touches a quad is then deleted.
        List<Vector2[]> doorAreaV = new List<Vector2[]>();
        Vector2[] vector2s;
        var areaController = areas[HousePlanHelper.PlanInfo.Id][pavingAreas[0].Id];
        foreach (Polygon polygon in areaController.polygon_bk)
        {
            vector2s = new Vector2[] {
            PavingGenerator.TileToV(polygon.vertexV[0], areaController.tileValue),
            PavingGenerator.TileToV(polygon.vertexV[1], areaController.tileValue),
            PavingGenerator.TileToV(polygon.vertexV[2], areaController.tileValue),
            PavingGenerator.TileToV(polygon.vertexV[3], areaController.tileValue)};
            doorAreaV.Add(vector2s);
        }
        // The loop starts at 1, so the first area is never deleted here. DeletePaving does not
        // change this list, so no index adjustment is needed.
        for (int i = 1, length = pavingAreas.Count; i < length; i++)
        {
            if (AreaInDoorway(pavingAreas[i], doorAreaV))
            {
                DeletePaving(pavingAreas[i]);
            }
        }
    }

    /// <summary>
    /// Three tests, each returning on the first hit: an area vertex inside a quad, a quad corner
    /// inside the area polygon, or an area edge crossing a quad edge.
    /// </summary>
    bool AreaInDoorway(PavingArea area, List<Vector2[]> doorAreaV)
    {
        foreach (Vertex vertex in area.Vertexs)
        {
            foreach (Vector2[] areaV in doorAreaV)
            {
                if (MyMathf.PointInPolygon((Vector2)vertex.Data, areaV))
                {
                    return true;
                }
            }
        }

        Vector2[] areaV_ = PavingGenerator.Instance.PavingAreaPoins(area);

        foreach (Vector2[] areaV2 in doorAreaV)
        {
            foreach (Vector2 v in areaV2)
            {
                if (MyMathf.PointInPolygon(v, areaV_))
                {
                    return true;
                }
            }
        }

        // The edge test catches overlaps where no corner lies inside the other shape, as when a
        // narrow strip crosses a quad without either containing a corner of the other.
        for (int i = 0, length1 = area.Vertexs.Count; i < length1; i++)
        {
            foreach (Vector2[] areaV_2 in doorAreaV)
            {
                for (int j = 0, length2 = areaV_2.Length; j < length2; j++)
                {
                    Vector2 p = MyMathf.LineSegmentCrossPoint((Vector2)area.Vertexs[i].Data, (Vector2)area.Vertexs[(i + 1) % length1].Data, areaV_2[j], areaV_2[(j + 1) % length2]);
                    if (p != GlobalValue.initVec2)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    List<Vector2> NewWallMesh(WallSurfacesController wall)
    {
        // h is half the floor height. The small shift z moves the whole rectangle a little across
        // the wall line, toward a side chosen by the branch.
        float h = HousePlanHelper.FloorHeight * 0.5f, z = 0.001f;
        List<Vector2> vector2s = new List<Vector2>();

        Vector2 v2_1 = Helper.Vec3ToVec2(wall.wallVertArray[1]);
        Vector2 v2_2 = Helper.Vec3ToVec2(wall.wallVertArray[2]);
        // Walls with Angle 90 get a rectangle that runs along y between the two points, with x
        // spanning ±h around them. Walls with Angle 0 get one that runs along x, with y spanning
        // ±h. Any other angle returns an empty list.
        if (wall.Model.Angle == 90)
        {
            if (v2_1.y > v2_2.y)
            {
                vector2s.Add(new Vector2(v2_1.x - h + z, v2_1.y));
                vector2s.Add(new Vector2(v2_2.x - h + z, v2_2.y));
                vector2s.Add(new Vector2(v2_2.x + h + z, v2_2.y));
                vector2s.Add(new Vector2(v2_1.x + h + z, v2_1.y));
            }
            else
            {
                vector2s.Add(new Vector2(v2_2.x - h - z, v2_2.y));
                vector2s.Add(new Vector2(v2_1.x - h - z, v2_1.y));
                vector2s.Add(new Vector2(v2_1.x + h - z, v2_1.y));
                vector2s.Add(new Vector2(v2_2.x + h - z, v2_2.y));
            }
        }
        else if (wall.Model.Angle == 0)
        {
            // Example with Angle 0, v2_1 = (0, 0), v2_2 = (300, 0) and floor height 280 (h = 140):
            // the else branch yields (0, 140.001), (0, -139.999), (300, -139.999), (300, 140.001).
            if (v2_1.x > v2_2.x)
            {
                vector2s.Add(new Vector2(v2_2.x, v2_2.y + h - z));
                vector2s.Add(new Vector2(v2_2.x, v2_2.y - h - z));
                vector2s.Add(new Vector2(v2_1.x, v2_1.y - h - z));
                vector2s.Add(new Vector2(v2_1.x, v2_1.y + h - z));
            }
            else
            {
                vector2s.Add(new Vector2(v2_1.x, v2_1.y + h + z));
                vector2s.Add(new Vector2(v2_1.x, v2_1.y - h + z));
                vector2s.Add(new Vector2(v2_2.x, v2_2.y - h + z));
                vector2s.Add(new Vector2(v2_2.x, v2_2.y + h + z));
            }
        }
        return vector2s;
    }

    /// <summary>
    /// 当拖动铺设区域内部包含的铺设区域的顶点，调用(比如波打线)
    /// </summary>
    /// <param name="id">当前区域的id</param>
    /// <param name="index">当前区域的顶点索引</param>
    /// <param name="offset">移动偏移</param>
    public void MoveUI(string id, Vector2 offset, int index = -1)
    {
        // An index of -1 moves the whole area, and any other index moves only that edge. Ids with
        // no controller are ignored.
        if (index != -1)
        {
            if (areas[HousePlanHelper.Plan.Id].ContainsKey(id))
                areas[HousePlanHelper.Plan.Id][id].EdgeMove(index, offset);
        }
        else
        {
            if (areas[HousePlanHelper.Plan.Id].ContainsKey(id))
                areas[HousePlanHelper.Plan.Id][id].AreaMove(offset);
        }
    }

    /// <summary>
    /// 执行红色删除按钮删除
    /// </summary>
    /// <param name="area"></param>
    public void ExecuteDelete(PavingArea area)
    {
        // A wave is deleted and then removed from its parent's waves list. If the parent is the
        // base area, the parent's mesh is rebuilt from WaveOutSide; otherwise every remaining wave
        // is updated again.
        if (PavingGenerator.IfWave(area.PavingWay))
        {
            DeletePaving(area);

            // The wave's AttachId must still name a registered controller, or this indexer throws.
            PavingAreaController areaController = areas[HousePlanHelper.Plan.Id][area.AttachId];
            areaController.waves.Remove(area);

            if (areaController.Model == firstArea)
            {
                List<Vector3> vector3s = new List<Vector3>();
                vector3s = PavingGenerator.Instance.WaveOutSide(areaController, area.Angle);//删除后面的波打线重新计算
                areaController.UpdateMesh(vector3s);
            }
            else
            {
                foreach (PavingArea wave in areaController.waves)
                {
                    areas[HousePlanHelper.Plan.Id][wave.Id].ManualUpdateWave();
                }
            }
        }
        else if (PavingGenerator.IfWaist(area.PavingWay))
        {
            // Waist areas have their change undone through the generator before the area is
            // deleted.
            PavingGenerator.Instance.DeleteWaistChange(area, Vector2.zero);
            DeletePaving(area);
        }
        else
        {
            // For other areas, the earliest area with the same AttachId is the base, and it is not
            // deleted by this path.
            PavingArea waveModel = HousePlanHelper.Plan.PavingAreas.Find(a => a.AttachId == area.AttachId);
            if (waveModel != area) DeletePaving(area);
        }
        PavingGenerator.Instance.DrawDone();
        // Clears the info object shown on the 2D parent's AreaDraw.
        GlobalValue._2DParent.GetComponent<AreaDraw>().showInfoObj = null;
    }

    public void DeletePaving(PavingArea area)
    {
        // A null area is ignored, but an area with no controller in this plan makes the lookup
        // below throw.
        if (area == null) return;

        PavingAreaController areaController = areas[HousePlanHelper.PlanInfo.Id][area.Id];

        foreach (PavingAreaController controller in areas[HousePlanHelper.PlanInfo.Id].Values)
        {
            // Every other area on the same surface with a greater PavingHeight drops this one from
            // its includes.
            if (controller.Model != area && areaController.PavingHeight < controller.PavingHeight && areaController.Model.AttachId == controller.Model.AttachId)
            {
                controller.DeleteInclude(areaController);
            }
        }

        // Destroy is deferred by Unity until the end of the frame, so these objects can still be
        // found by name later in the same frame.
        if (DataController.Instance.AreasParent.Find(area.Id) != null)
        {
            GameObject obj = DataController.Instance.AreasParent.Find(area.Id).gameObject;
            if (obj != null) UnityEngine.Object.Destroy(obj);
        }

        if (DataController.Instance.AreaSidesParent.Find(area.Id) != null)
        {
            GameObject obj = DataController.Instance.AreaSidesParent.Find(area.Id).gameObject;
            if (obj != null) UnityEngine.Object.Destroy(obj);
        }

        if (DataController.Instance.AreaVertexsParent.Find(area.Id) != null)
        {
            GameObject obj = DataController.Instance.AreaVertexsParent.Find(area.Id).gameObject;
            if (obj != null) UnityEngine.Object.Destroy(obj);
        }

        foreach (LineSeg line in area.Lines)
        {
            LineSegManager.Instance.DeletePavingLine(line);
        }

        foreach (Vertex vertex in area.Vertexs)
        {
            PavingVertexManager.Instance.DeletePavingVertex(vertex);
        }

        HousePlanHelper.RemovePavingArea(area);

        areas[HousePlanHelper.PlanInfo.Id].Remove(area.Id);

        // A non-wave area takes the areas attached to it with it through recursion. A wave does
        // not cascade.
        if (!PavingGenerator.IfWave(area.PavingWay))
        {
            List<PavingArea> waves = HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == area.Id);
            foreach (PavingArea w in waves)
            {
                DeletePaving(w);
            }
        }

        // The 2D outline is removed last, after the model and controller are gone.
        Draw2DManager.Instance.RemoveStruck(area.Id);
    }

    /// <summary>
    /// 促使在铺贴列表中铺贴(几乎是创建一个铺贴)
    /// </summary>
    /// <param name="pavingArea"></param>
    public void InstantiatePaving(PavingArea pavingArea)
    {
        PavingArea firstArea;
        if (PavingGenerator.IfWave(pavingArea.PavingWay))
        {
            // A wave's AttachId names its parent area, so its surface's base is found through the
            // parent's AttachId. The parent's controller must already be registered so the wave
            // can be listed on it.
            firstArea = HousePlanHelper.Plan.PavingAreas.Find(a => a.Id == pavingArea.AttachId);
            firstArea = HousePlanHelper.Plan.PavingAreas.Find(a => a.AttachId == firstArea.AttachId);
            if (!areas[HousePlanHelper.PlanInfo.Id][pavingArea.AttachId].waves.Contains(pavingArea))
                areas[HousePlanHelper.PlanInfo.Id][pavingArea.AttachId].waves.Add(pavingArea);
        }
        else
        {
            // For other areas the base is the earliest area with the same AttachId, which can be
            // this area itself.
            firstArea = HousePlanHelper.Plan.PavingAreas.Find(a => a.AttachId == pavingArea.AttachId);
        }
        PavingAreaManager.Instance.firstArea = firstArea;
        // State follows the base's AngleToAttach: a Z of -180 gives ceiling, any other non-zero Y
        // or Z gives wall, and both zero gives floor. For example, (0, 0, -180) gives ceiling, (0,
        // 90, 0) gives wall and (0, 0, 0) gives floor.
        if (firstArea.AngleToAttach.Y != 0 || firstArea.AngleToAttach.Z != 0)
        {
            if (firstArea.AngleToAttach.Z == -180)
            {
                PavingGenerator.State = AreaState.ceiling;
            }
            else
            {
                PavingGenerator.State = AreaState.wall;
            }
        }
        else
        {
            PavingGenerator.State = AreaState.floor;
        }

        // An existing object of this name stops the rebuild, but firstArea and State have already
        // been set by then.
        if (DataController.Instance.AreasParent.Find(pavingArea.Id) != null) return;

        GameObject areaObj = new GameObject(pavingArea.Id, typeof(MeshFilter), typeof(MeshRenderer));
        areaObj.transform.parent = DataController.Instance.AreasParent;

        if (pavingArea.Bricks.Count > 0)//已加载砖，为确保不太快显示墙或顶面的暗色铺贴，先设置SetActive(false)
        { 
            areaObj.SetActive(false);
        }
        // The controller scales the material as it builds the mesh, before the bricks load.
        areaObj.GetComponent<MeshRenderer>().material = new Material(areaMat);

        // Dictionary.Add throws if this area Id is already registered for the plan.
        areas[HousePlanHelper.PlanInfo.Id].Add(pavingArea.Id, new PavingAreaController(pavingArea, areaObj));

        // Waves get no vertex or line handles, as in CreateWaveArea.
        if (!PavingGenerator.IfWave(pavingArea.PavingWay))
        {
            PavingVertexManager.Instance.CreateVertex(pavingArea.Vertexs, areaObj);
            PavingGenerator.Instance.AddVertexList(pavingArea);
            LineSegManager.Instance.CreateLineSeg(pavingArea.Lines, areaObj);
        }
        // The arrays are filled by brick position, so results land in list order whatever order
        // the loads finish in. index counts finished loads and is shared by every callback through
        // the closure.
        Texture[] tex = new Texture[pavingArea.Bricks.Count];
        Texture[] mapTex = new Texture[pavingArea.Bricks.Count];
        Vector2[] effect = new Vector2[pavingArea.Bricks.Count];
        int index = 0;
        // An area with no bricks has its renderer disabled and loads nothing.
        if (pavingArea.Bricks.Count == 0)
        {
            //内嵌区域,去掉铺贴砖的渲染器
            areaObj.GetComponent<MeshRenderer>().enabled = false;
        } else if (PavingWayType.WaterKnifes.Contains(pavingArea.PavingWay))
        {
            foreach (Brick brick in pavingArea.Bricks)
            {//加载铺贴砖
                AssetHelper.Load(HousePlanHelper.Plan.Id, brick.StyleId,
                 (status, progress) => { },
                 (assetObject) =>
                 {
                     Material mat = (Material)assetObject;
                     if (mat != null && mat.mainTexture != null)
                     {
                         // IndexOf returns the first match, so if the same Brick instance is
                         // listed twice, both callbacks fill the first slot.
                         int indexOf = pavingArea.Bricks.IndexOf(brick);
                         tex[indexOf] = mat.mainTexture;
                         mapTex[indexOf] = mat.GetTexture("_BumpMap");
                         if (mat.shader.name == "Standard (Specular setup)")
                         {
                             // The effect pair holds (metallic, glossiness). For the specular
                             // shader the metallic value is set to 0.5.
                             effect[indexOf] = new Vector2(0.5f, mat.GetFloat("_Glossiness"));
                         }
                         else
                         {
                             effect[indexOf] = new Vector2(mat.GetFloat("_Metallic"), mat.GetFloat("_Glossiness"));
                         }
                         index++;
                     }
                     // Paving starts only when the counter reaches the brick count. A load whose
                     // material or main texture is missing leaves the counter short, so Paving is
                     // not called.
                     if (index == pavingArea.Bricks.Count)
                     {//必须在循环完以后才能铺贴

                         // Water-knife areas also load BaseMap and pass it to Paving as the base
                         // texture once all bricks are ready.
                         AssetHelper.Load(HousePlanHelper.Plan.Id, pavingArea.BaseMap,
                                (status, progress) => { },
                                (tex1) =>
                                {
                                    Texture baseTex = tex1 as Texture;
                                    areas[HousePlanHelper.PlanInfo.Id][pavingArea.Id].Paving(pavingArea.PavingWay, new List<Texture>(tex), new List<Vector2>(effect), new List<Texture>(mapTex), baseTex);
                                });
                     }
                 });
            }
        } else
        {
            foreach (Brick brick in pavingArea.Bricks)
            {//加载铺贴砖
                AssetHelper.Load(HousePlanHelper.Plan.Id, brick.StyleId,
                 (status, progress) => { },
                 (assetObject) =>
                 {
                     Material mat = (Material)assetObject;
                     if (mat != null && mat.mainTexture != null)
                     {
                         int indexOf = pavingArea.Bricks.IndexOf(brick);
                         tex[indexOf] = mat.mainTexture;
                         mapTex[indexOf] = mat.GetTexture("_BumpMap");
                         if (mat.shader.name == "Standard (Specular setup)")
                         {
                             effect[indexOf] = new Vector2(0.5f, mat.GetFloat("_Glossiness"));
                         }
                         else
                         {
                             effect[indexOf] = new Vector2(mat.GetFloat("_Metallic"), mat.GetFloat("_Glossiness"));
                         }
                         index++;
                     }
                     if (index == pavingArea.Bricks.Count)
                     {//必须在循环完以后才能铺贴
                         areas[HousePlanHelper.PlanInfo.Id][pavingArea.Id].Paving(pavingArea.PavingWay, new List<Texture>(tex), new List<Vector2>(effect), new List<Texture>(mapTex));
                     }
                 });
            }
        }

        // The pivot is the renderer bounds centre of the base area's object, found by name. The
        // base must therefore be instantiated before the areas on its surface; when this area is
        // the base, its own new object is used.
        Transform area=DataController.Instance.AreasParent.Find(firstArea.Id);
        List<PavingArea> pavingAreas = new List<PavingArea>();
        pavingAreas.Add(pavingArea);
        Vector3 pos = area.GetComponent<MeshRenderer>().bounds.center;

        PavingGenerator.Instance.RotateWallArea(pavingAreas, false, pos);

        // Waves have all their child box colliders disabled, and other areas have their mesh
        // collider disabled.
        if (PavingGenerator.IfWave(pavingArea.PavingWay))
        {
            BoxCollider[] boxColliders = areaObj.GetComponentsInChildren<BoxCollider>();
            foreach (BoxCollider box in boxColliders)
            {
                box.enabled = false;
            }
        }
        else
        {
            areaObj.GetComponent<MeshCollider>().enabled = false;
        }
    }

    

    /// <summary>
    /// Maps a paving-way code to its display label, with several code variants sharing one label.
    /// An unknown code is returned unchanged, and a null code also reaches the default case and
    /// returns null.
    /// </summary>
    public string GetPavingWay(string pavingWay)
    {
        switch (pavingWay)
        {
            case "StackBond":
                return "连续直铺";
            case "StretcherBond":
                return "工字铺";
            case "IncreaseBond":
                return "三六九铺";
            case "CycloneBond":
                return "旋风铺";
            case "WindmillBond":
                return "风车铺";
            case "TriangularBond":
            case "TriangularBond2":
                return "三角型铺";
            case "IntervalBond":
                return "间隔铺";
            case "InterlaceBond":
                return "交错铺";
            case "JunctionBond":
                return "错位铺";
            case "InlayBond":
            case "InlayBond21":
            case "InlayBond22":
            case "InlayBond31":
            case "InlayBond32":
            case "InlayBond33":
            case "InlayBond34":
                return "大砖嵌小砖";
            case "StarlitBond":
                return "星光璀璨";
            case "WellBond21":
            case "WellBond31":
                return "井字铺";
            case "KnitBond":
                return "编织铺";
            case "DoubleStretcherBond1":
            case "DoubleStretcherBond2":
                return "双拼工字铺";
            case "AnywayBond3":
            case "AnywayBond4":
                return "横竖铺";
            case "InlayTriangle":
                return "三小三角砖";
            case "WaterKnifePattern1":
            case "WaterKnifePattern2":
            case "WaterKnifePattern3":
            case "WaterKnifePattern4":
            case "WaterKnifePattern5":
                return "水刀拼花";
            case "Wave":
            case "Wave2":
                return "波打线";
            case "Waist":
                return "腰线";
            default:
                return pavingWay;
        }
        

    }
}
