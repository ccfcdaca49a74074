/*
 * Drives one paving area of the current plan. It owns the PavingArea model, the area's GameObject
 * and its mesh, and turns model values into mesh geometry and tile-pattern material parameters.
 * The constructor settles PavingHeight, stacking overlapping areas in 0.0003 steps, and then calls
 * ResetMesh. ResetMesh recomputes tileValue from the vertex bounds and builds a flat polygon, a
 * circle fan or a wave band; polygon vertices are stored in tile-normalized space and scaled back
 * by localScale. Edit calls such as EdgeMove, AreaMove, TileMove, Alignment and Tuning read
 * meshVertex, and ActionName setters write to the model, to renderer.material and to uiMat once
 * selection has created it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox.Models;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;
using WELDAREX;
using WELDAREX.Extand;
using Color = UnityEngine.Color;
using Math = System.Math;
using Object = UnityEngine.Object;
using IVector2 = Lanvafen.MelvoVio.Models.IVector2;

/// <summary>
/// 铺装区域控制器
/// </summary>
public class PavingAreaController : ISelect
{
    /// <summary>
    /// 铺装区域模型
    /// </summary>
    public PavingArea Model;

    /// <summary>
    /// 铺装区域显示对象
    /// </summary>
    public GameObject Obj;

    /// <summary>
    /// 铺装区域包含对象
    /// </summary>
    private GameObject brickObj;

    /// <summary>
    /// 铺装区域网格
    /// </summary>
    private Mesh mesh;

    /// <summary>
    /// 铺装网格
    /// </summary>
    private Mesh brickMesh;

    /// <summary>
    /// 选择标记
    /// </summary>
    public bool selected;

    /// <summary>
    /// UI要使用的材质
    /// </summary>
    private Material uiMat;

    /// <summary>
    /// 铺装区域边线数组
    /// </summary>
    public LineSegController[] wallArray;

    /// <summary>
    /// Vertices of the last polygon build in tile-normalized space, where x and z are divided by
    /// tileValue and y is PavingHeight. UpdateMesh and UpdateWallArea fill it. TileMove, Alignment,
    /// AngleClip and PavingWaistUV read it, so those calls only see the latest outline after a
    /// polygon rebuild.
    /// </summary>
    private Vector3[] meshVertex;

    /// <summary>
    /// Renderer of Obj, cached once in the constructor. Most setters go through renderer.material
    /// and some through sharedMaterial; both target the renderer that shows the polygon or circle
    /// mesh.
    /// </summary>
    private Renderer renderer;

    /// <summary>
    /// 平铺大小值
    /// </summary>
    public Vector2 tileValue;

    /// <summary>
    /// Wall holes converted into this area's tile space by UpdateWallArea, which clears and refills
    /// the list. PavingWave refuses to create a wave band while the list is non-empty.
    /// </summary>
    public List<Polygon> polygon_bk;

    /// <summary>
    /// Wave areas attached to this area, in order. UpdateWaveMesh sums the Angle of the entries up
    /// to and including a wave to get that wave's inset, so the list order decides where each band
    /// sits.
    /// </summary>
    public List<PavingArea> waves;

    /// <summary>
    /// 高度
    /// </summary>
    public float PavingHeight { get; set; }

    /// <summary>
    /// Caches the mesh and renderer from obj and sizes wallArray to the number of lines. The
    /// wallArray entries start as null and must be assigned before OnUnSelect, EdgeMove, AreaMove
    /// or UpdateMesh(points) loop over them.
    /// </summary>
    public PavingAreaController(PavingArea area, GameObject obj)
    {
        Model = area;
        Obj = obj;
        // Uses the same layer that MakeWave and BuildBrick later give to the wave tiles and the
        // brick child.
        obj.layer = GlobalValue.layerToPH;
        polygon_bk = new List<Polygon>();
        waves = new List<PavingArea>();
        wallArray = new LineSegController[Model.Lines.Count];
        // MeshFilter.mesh returns the renderer's own mesh instance, so every later Clear and
        // assignment changes only this area's geometry.
        mesh = Obj.GetComponent<MeshFilter>().mesh;
        renderer = Obj.GetComponent<Renderer>();

        // Wave areas skip the height setup here because UpdateWaveMesh sets their height to one
        // step above the attached area on every rebuild.
        if (!PavingWayType.Wave.Contains(Model.PavingWay))
        {
            SpecialHeight();
        }

        // Runs only after PavingHeight is settled, because Vec2ToVec3 bakes the height into each
        // vertex.
        ResetMesh();
    }

    public void UnSelect()
    {
        OnUnSelect();
    }

    /// <summary>
    /// The early return keeps a second HighlightableObject from being added while the area is
    /// already selected.
    /// </summary>
    public void Select()
    {
        if (selected) return;

        // Unselects the other areas and rebuilds uiMat before ViewHelper.Open receives it, so the
        // panel always gets a fresh copy of the current material.
        SelectCheck(Model.Id);
        ViewHelper.Open(this, Model, uiMat);
        OnSelect();
    }

    /// <summary>
    /// 选择状态检查
    /// </summary>
    /// <param name="id"></param>
    private void SelectCheck(string id)
    {
        // Walks every controller of the current plan and skips wave areas. An empty id, as passed
        // by Close, matches no key, so every non-wave area is unselected, this one included.
        foreach (var area in Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id])
        {
            if (PavingWayType.Wave.Contains(area.Value.Model.PavingWay))
                continue;
            if (area.Key != id)
            {
                area.Value.OnUnSelect();
            }
        }
        // A new uiMat is made on each selection check, so edits made through the old copy are
        // dropped.
        UiMat();
    }

    /// <summary>
    /// ui材质初始化
    /// </summary>
    private void UiMat()
    {
        // Copies the current material for the UI and the capture in PavingCapture. The copy starts
        // with tiling, angle and pan reset to 0, independent of where the area sits.
        uiMat = new Material(renderer.material);
        uiMat.SetFloat("_Long", 0);
        uiMat.SetFloat("_Wide", 0);
        uiMat.SetFloat("_Angle", 0);
        uiMat.SetFloat("_XPanner", 0);
        uiMat.SetFloat("_YPanner", 0);
        // Sets _ChangeUV, _Dack1 and _Dack2 to 1 on the copy only; the renderer's own material
        // keeps its values.
        uiMat.SetFloat("_ChangeUV", 1);
        uiMat.SetFloat("_Dack1", 1);
        uiMat.SetFloat("_Dack2", 1);
    }

    /// <summary>
    /// 反选状态
    /// </summary>
    public void OnUnSelect()
    {
        // Nothing to undo when the area is not selected, so the GetComponent calls below always
        // find the component that OnSelect added.
        if (!selected) return;
        // Turns the highlight off and then removes the component, so the component exists only
        // while the area is selected.
        Obj.GetComponent<HighlightableObject>().Off();
        //高亮撤销
        Object.DestroyImmediate(Obj.GetComponent<HighlightableObject>());
        // Edge controllers are unselected only for polygonal, non-wave areas with at least one
        // line. Circles, whose first line has Rad 360, and wave bands skip the loop.
        if (Model.Lines.Count > 0 && Model.Lines[0].Rad != 360 && !PavingWayType.Wave.Contains(Model.PavingWay))
        {
            for (int i = 0; i < wallArray.Length; i++)
            {
                wallArray[i].OnUnSelect();
            }
        }

        selected = false;
    }

    /// <summary>
    /// 设置选择状态
    /// </summary>
    private void OnSelect()
    {
        //让选中物体使用 HighlightableObject 让物体显示色彩
        Obj.AddComponent<HighlightableObject>().ConstantOn( GlobalValue.selectAreaColor);
        // Select checks this flag to avoid stacking highlight components, and OnUnSelect checks it
        // to avoid destroying a missing one.
        selected = true;
    }

    /// <summary>
    /// 更新网格
    /// </summary>
    public void ResetMesh()
    {
        // tileValue must be current before any builder runs, because vertices are divided by it
        // and localScale multiplies it back.
        ModelData(); //根据点修正传入的Tile 尺寸
        // The wave check comes before reading Lines[0], because wave areas may have no lines until
        // UpdateWaveMesh adds one for circles.
        if (PavingGenerator.IfWave(Model.PavingWay))
        {
            UpdateWaveMesh();
        }
        else if (Model.Lines[0].Rad == 360)
        {
            // A first line with Rad 360 marks a full circle, which is built as a fan around
            // Lines[0].Center.
            UpdateCircleMesh();
        }
        else
        {
            // Ordinary polygon path; it also handles the first wall area, whose mesh
            // UpdateWallArea builds with holes.
            UpdateMesh();
            // AngleClip reads meshVertex, so it can only run after UpdateMesh has refreshed the
            // outline.
            if (PavingWayType.angleBrick.Contains(Model.PavingWay)) AngleClip();
            // Attached wave bands are rebuilt after this area because their vertices and height
            // are derived from this area's outline and PavingHeight.
            foreach (PavingArea wave in waves)
            {
                Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.Plan.Id][wave.Id].ResetMesh();
            }

            //更新拖拽框
            Singleton<Draw2DManager>.Instance.DragUpdeta(Model.Id, Singleton<PavingGenerator>.Instance.PavingareaVectors(Model));
        }
    }

    /// <summary>
    /// 特殊铺装区域验证
    /// </summary>
    public void SpecialHeight()
    {
        // Base height depends on the generator's current surface. For a FloorHeight of 2.8, the
        // wall height is 1.4003, the ceiling height is 2.7997 and the floor height is always
        // 0.001.
        if (PavingGenerator.State == AreaState.wall)
        {
            PavingHeight = HousePlanHelper.FloorHeight * 0.5f + 0.0003f;
        }
        else if (PavingGenerator.State == AreaState.ceiling)
        {
            PavingHeight = HousePlanHelper.FloorHeight - 0.0003f;
        }
        else
        {
            PavingHeight = 0.001f;
        }

        // A Waist strip only gets one extra step and never takes part in overlap stacking. Every
        // other way goes through Include, which may lift this or other areas further.
        if (Model.PavingWay == PavingWayType.Waist)
        {
            PavingHeight += 0.0003f;
        }
        else
        {
            Include();
        }
    }

    /// <summary>
    /// 包含重叠处理
    /// </summary>
    public void Include()
    {
        // Collects every area on the same surface, this one included, so a count of 1 means there
        // is nothing to stack against.
        List<PavingArea> inclueds = HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == Model.AttachId);
        if (inclueds.Count == 1) return;
        // Outline of this area in plan coordinates; it is compared with each other area's outline
        // below.
        Vector2[] modelPoints = Singleton<PavingGenerator>.Instance.PavingAreaPoins(Model);
        // Removes this area from the list so the loop only tests it against other areas.
        inclueds.Remove(Model);
        foreach (PavingArea area in inclueds)
        {
            // Areas without a controller in the current plan are skipped, since their outlines
            // cannot be lifted or rebuilt.
            if (!Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id].ContainsKey(area.Id))
                continue;
            Vector2[] polyPoints = Singleton<PavingGenerator>.Instance.PavingAreaPoins(area);
            int count = 0;

            //瓷砖外环点是否都包含被判定瓷砖的点
            for (int i = 0; i < modelPoints.Length; i++)
            {
                // The first point of this area found inside the other outline lifts this area by
                // the other's Height plus one 0.0003 step and ends the scan. PointInPolygon also
                // updates count through the ref argument.
                if (PavingGenerator.PointInPolygon(modelPoints[i], polyPoints, ref count))
                {
                    PavingHeight += area.Height + 0.0003f;
                    break;
                }
            }

            // When the count from the scan equals the number of points, this area is lifted again
            // by the same amount.
            if (count == modelPoints.Length)
            {
                PavingHeight += area.Height + 0.0003f;
            }

            // The reverse test below is skipped for the first area in the list.
            if (inclueds.IndexOf(area) == 0) continue;
            //被包含瓷砖的点是否在左右两侧点上
            count = 0;
            // Reverse test: if a point of the other area lies inside this one, the other area is
            // lifted one step and rebuilt, so an enclosed area ends above the area around it.
            for (int i = 0; i < polyPoints.Length; i++)
            {
                if (PavingGenerator.PointInPolygon(polyPoints[i], modelPoints, ref count))
                {
                    if (Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id].ContainsKey(area.Id))
                    {
                        PavingAreaController AREA = Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][area.Id];
                        AREA.PavingHeight += 0.0003f;
                        AREA.ResetMesh();
                        break;
                    }
                    else
                    {
                        // Leaves Include entirely, so the remaining areas in the list are not
                        // tested.
                        return;
                    }
                }
            }

            // A second lift of the other area when the count from the reverse scan equals its
            // point count.
            if (count == polyPoints.Length)
            {
                PavingAreaController AREA = Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][area.Id];
                AREA.PavingHeight += 0.0003f;
                AREA.ResetMesh();
            }
        }
    }

    /// <summary>
    /// 删除包含处理
    /// </summary>
    /// <param name="areaC"></param>
    public void DeleteInclude(PavingAreaController areaC)
    {
        // Undoes one stacking step when an area is deleted. If any vertex of this area lies inside
        // the deleted area's outline, this area drops by 0.0003 and is rebuilt.
        Vector2[] insideArea = Singleton<PavingGenerator>.Instance.PavingAreaPoins(areaC.Model);
        Vector2[] plygon = Singleton<PavingGenerator>.Instance.PavingAreaPoins(Model);
        for (int i = 0; i < plygon.Length; i++)
        {
            // The return after the first hit makes each call lower the area at most once, however
            // many vertices are inside.
            if (MyMathf.PointInPolygon(plygon[i], insideArea))
            {
                PavingHeight -= 0.0003f;
                ResetMesh();
                return;
            }
        }
    }

    /// <summary>
    /// 根据点修正传入的Tile 尺寸
    /// </summary>
    public void ModelData()
    {
        // Polygon and wave areas take tileValue from the vertex bounding box. For example,
        // vertices (0,0), (3,0), (3,2) and (0,2) give a tileValue of (3,2). The wave test comes
        // first so Lines[0] is not read for line-less waves.
        if (PavingWayType.Wave.Contains(Model.PavingWay) || Model.Lines[0].Rad != 360)
        {
            float x, y;
            x = y = float.MaxValue;
            float xM, yM;
            xM = yM = float.MinValue;

            // The min and max start at the opposite float extremes, so the first vertex sets all
            // four bounds.
            foreach (var vertex in Model.Vertexs)
            {
                if (vertex.Data.X < x) x = vertex.Data.X;
                if (vertex.Data.X > xM) xM = vertex.Data.X;

                if (vertex.Data.Y < y) y = vertex.Data.Y;
                if (vertex.Data.Y > yM) yM = vertex.Data.Y;
            }
            tileValue = new IVector2(xM - x, yM - y);
        }
        else
        {
            // A circle uses its diameter on both axes. A first vertex 1.5 from the center gives a
            // tileValue of (3,3).
            var radius = Vector2.Distance(Model.Vertexs[0].Data, Model.Lines[0].Center);
            tileValue = new Vector2(radius * 2, radius * 2);
        }
    }

    /// <summary>
    /// 根据点修正传入的Tile 尺寸
    /// </summary>
    private void ModelData(List<Vector3> points)
    {
        // Same bounds rule as ModelData(), but read from 3D points, with z as the plan's second
        // axis.
        if (PavingWayType.Wave.Contains(Model.PavingWay) || Model.Lines[0].Rad != 360)
        {
            float x, y;
            x = y = float.MaxValue;
            float xM, yM;
            xM = yM = float.MinValue;

            foreach (var vertex in points)
            {
                if (vertex.x < x) x = vertex.x;
                if (vertex.x > xM) xM = vertex.x;

                if (vertex.z < y) y = vertex.z;
                if (vertex.z > yM) yM = vertex.z;
            }
            tileValue = new IVector2(xM - x, yM - y);
        }
        else
        {
            var radius = Vector2.Distance(Model.Vertexs[0].Data, Model.Lines[0].Center);
            tileValue = new Vector2(radius * 2, radius * 2);
        }
    }

    /// <summary>
    /// 平面点按平铺尺寸转换为网格顶点
    /// </summary>
    private Vector3 Vec2ToVec3(Vector2 point)
    {
        // Divides by tileValue so a polygon spans about one unit in each direction; UpdateMesh
        // then sets localScale to tileValue to restore real size. With a tileValue of (3,2), the
        // point (3,2) becomes (1, PavingHeight, 1).
        return new Vector3(point.x / tileValue.x, PavingHeight, point.y / tileValue.y);
    }

    /// <summary>
    /// 上浮
    /// </summary>
    public void Rise(float offset = 0.0003f)
    {
        // Raises the area by offset (0.0003 by default) and rebuilds, so the new height is baked
        // into the vertices.
        PavingHeight += offset;
        ResetMesh();
    }

    /// <summary>
    /// 更新非单独百叶在地面上的Mesh
    /// </summary>
    public void UpdateMesh()
    {
        // Scales the unit-sized mesh back to real size on x and z; y stays 1, so PavingHeight is
        // not scaled.
        Obj.transform.localScale = new Vector3(tileValue.x,
            1, tileValue.y);
        // Passes the real size to the shader as _ScaleX and _ScaleY so the pattern tiles in real
        // units.
        MatScale(tileValue);
        // The first area in wall mode is built by UpdateWallArea so the wall's holes are cut out;
        // it returns early and skips the UV and triangle steps below.
        if (Singleton<PavingAreaManager>.Instance.firstArea == Model &&
            PavingGenerator.State == AreaState.wall)
        {
            UpdateWallArea();
            UpdateCollider();
            return;
        }

        // Outline in plan coordinates, with arcs already expanded into sample points.
        Vector2[] vertices = MeshVertexs();
        meshVertex = new Vector3[vertices.Length];

        // A clockwise outline is copied in reverse, so meshVertex is in the opposite order from
        // the one IsCW reports as clockwise.
        if (Singleton<PavingGenerator>.Instance.IsCW(vertices))
        {
            for (int idx = vertices.Length - 1, innerIdx = 0; idx >= 0; idx--, innerIdx++)
            {
                meshVertex[innerIdx] = Vec2ToVec3(vertices[idx]);
            }
        }
        else
        {
            for (int i = 0, count = vertices.Length; i < count; i++)
            {
                meshVertex[i] = Vec2ToVec3(vertices[i]);
            }
        }

        // Clears first so the old triangle indices cannot point past a shorter vertex array.
        mesh.Clear();
        mesh.vertices = meshVertex;
        // Waist strips get their own UV layout, and the clip ranges are set after the UVs exist.
        if (Model.PavingWay == "Waist")
        {
            PavingWaistUV();
            // Stores the length of the second edge in Model.Angle; Thickness and SpecialSize later
            // treat Model.Angle as the strip's current thickness.
            Model.Angle = Vector2.Distance(vertices[1], vertices[2]);
            WaistClip();
        }
        else if (PavingWayType.WaterKnifes.Contains(Model.PavingWay))
        {
            // Water-knife patterns use polygon-based UVs; WaterKnifePaving sets the same UVs when
            // switching into a water-knife pattern.
            mesh.uv = MyMesh.PloygonUV(meshVertex);
        }
        else
        {
            // Other patterns project UVs along the up axis.
            mesh.uv = MyMesh.PavingUV(meshVertex, Vector3.up);
        }

        // The second UV channel repeats the first.
        mesh.uv2 = mesh.uv;
        // Drops the height so the triangulator works on the flat outline.
        Vector2[] mvv = new Vector2[meshVertex.Length];
        for (int i = 0; i < mvv.Length; i++)
        {
            mvv[i] = Helper.Vec3ToVec2(meshVertex[i]);
        }

        // Reading mesh.triangles returns a copy, so it is reassigned after the winding check
        // below.
        mesh.triangles = MeshTriangles.Instance.AntiTrianglesList(mvv);
        // The winding check runs only when there is more than one triangle (more than 3 indices).
        if (mesh.triangles.Length > 3)
        {
            mesh.triangles = TrianglesOri(meshVertex, mesh.triangles);
        }
        // Normals are recalculated after the possible winding flip so they follow the final
        // triangle order.
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        // Applies the generator's probe anchor only when one is set.
        if (Singleton<PavingGenerator>.Instance.ProbeAnchor)
        {
            Obj.GetComponent<MeshRenderer>().probeAnchor = Singleton<PavingGenerator>.Instance.ProbeAnchor;
        }
        // The collider gets the rebuilt mesh so picking matches the new outline.
        UpdateCollider();
    }

    /// <summary>
    /// 更新非单独百叶在地面上的Mesh
    /// </summary>
    public void UpdateMesh(List<Vector3> points)
    {
        // Writes each point back to the matching model vertex by index, so points must not have
        // more entries than Model.Vertexs. Each vertex handle found under AreaVertexsParent is
        // moved on x and z and keeps its own y.
        for (int i = 0, count = points.Count; i < count; i++)
        {
            Model.Vertexs[i].Data = (IVector2)Helper.Vec3ToVec2(points[i]);
            //获得顶点 对象
            Transform v = Singleton<DataController>.Instance.AreaVertexsParent.Find(Model.Id).Find(Model.Vertexs[i].Id);
            //坐标交换
            if (v)
                v.position = new Vector3(points[i].x, v.position.y, points[i].z);
        }

        // Every edge controller re-reads the moved vertices; all wallArray entries must be
        // assigned.
        foreach (LineSegController wall in wallArray)
        {
            wall.VertexUpdate();
        }

        // ResetMesh calls ModelData() again from the updated model vertices, so the tileValue set
        // here is recomputed before the mesh is built.
        ModelData(points);
        ResetMesh();
    }

    /// <summary>
    /// 岩板修改后重构
    /// </summary>
    public void ManualUpdateWave()
    {
        // Rebuilds this wave band after a thickness change and then refreshes the brick tiling on
        // its renderers.
        ModelData(); //根据点修正传入的Tile 尺寸

        UpdateWaveMesh();
        // GetComponentsInChildren includes Obj's own renderer as well as each tile and the brick
        // child.
        Renderer[] renderers = Obj.GetComponentsInChildren<Renderer>();
        foreach (var render in renderers)
        {
            // Account gets CellSize.X over the first brick's X size, and thickness times 100 over
            // its Y size. For example, an Angle of 0.15 with a brick Size.Y of 15 gives 1.
            Account(render.material, Model.CellSize.X / Model.Bricks[0].Size.X, Model.Angle * 100 / Model.Bricks[0].Size.Y);
        }
    }


    /// <summary>
    /// 更新墙面上贴砖区域Mesh
    /// </summary>
    private void UpdateWallArea()
    {
        // Clears the mesh and the old holes before rebuilding, so removed wall openings do not
        // linger.
        mesh.Clear();
        polygon_bk.Clear();
        Vector2[] vertices = MeshVertexs();
        // Looks up the wall surface this area is attached to; its polygon_bk holds the wall's
        // openings.
        WallSurfacesController wsc = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][Model.AttachId];
        foreach (var VARIABLE in wsc.polygon_bk)
        {
            // Each wall opening is converted into this area's tile space via WallAreaBK with
            // tileValue, so the holes line up with meshVertex.
            polygon_bk.Add(new Polygon(Singleton<PavingGenerator>.Instance.WallAreaBK(wsc, VARIABLE, tileValue)));
        }

        // The outer outline goes through the same orientation rule as UpdateMesh.
        meshVertex = new Vector3[vertices.Length];

        if (Singleton<PavingGenerator>.Instance.IsCW(vertices))
        {
            for (int idx = vertices.Length - 1, innerIdx = 0; idx >= 0; idx--, innerIdx++)
            {
                meshVertex[innerIdx] = Vec2ToVec3(vertices[idx]);
            }
        }
        else
        {
            for (int i = 0, count = vertices.Length; i < count; i++)
            {
                meshVertex[i] = Vec2ToVec3(vertices[i]);
            }
        }

        List<Polygon> tempPoly = new List<Polygon>();
        // Only the first four outline vertices form the outer polygon, so this path needs at least
        // four.
        Vector3[] v = new Vector3[] { meshVertex[0], meshVertex[1], meshVertex[2], meshVertex[3] };
        Polygon p = new Polygon(v);
        tempPoly.Add(p);
        // The outer polygon comes first and the holes after it; the triangle indices refer to
        // vertices in that order.
        if (polygon_bk != null && polygon_bk.Count > 0) tempPoly.AddRange(polygon_bk);

        // Triangulates the outer polygon with its holes; GlobalValue.initVec3 is passed through
        // unchanged.
        int[] triangles = Delaunay.Instance.CreateDelaunary(tempPoly, GlobalValue.initVec3).ToArray();
        // When triangulation gives nothing, the mesh stays cleared from the top of the method.
        if (triangles != null && triangles.Length > 0)
        {
            List<Vector3> meshVec = new List<Vector3>();
            // Concatenates the vertices in the same polygon order as passed to Delaunay, so the
            // returned indices line up.
            foreach (var item in tempPoly)
            {
                meshVec.AddRange(item.vertex3);
            }

            mesh.vertices = meshVec.ToArray();
            // Face UVs are projected along the up axis, as in UpdateMesh.
            mesh.uv = MyMesh.PavingUV(mesh.vertices, Vector3.up);
            mesh.uv2 = mesh.uv;
            mesh.triangles = triangles;

            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
        }
    }

    /// <summary>
    /// 生成圆形区域
    /// </summary>
    private void UpdateCircleMesh()
    {
        // The circle mesh is also built unit-sized and scaled back. With tileValue as the
        // diameter, the rim sits at 0.5 local units.
        Obj.transform.localScale = new Vector3(tileValue.x, 1, tileValue.y);
        MatScale(tileValue);

        List<Vector3> vec3 = new List<Vector3>();
        // The radius is measured from the first vertex to the first line's center, the same way
        // ModelData measures it.
        float r = Vector2.Distance(Model.Vertexs[0].Data, Model.Lines[0].Center);
        // 51 vertices: the center plus 50 rim points.
        int pointNum = 51;
        Vector3[] vectors = new Vector3[pointNum];
        vectors[0] = Vec2ToVec3(Model.Lines[0].Center);
        vec3.Add(vectors[0]);
        // The sweep starts at 2π and steps back by 2π/50, so the rim runs clockwise from the +x
        // direction.
        float degree = 360;
        float angle = Mathf.PI / 180 * degree;
        float startAngle = angle;
        float offsetAngle = angle / (pointNum - 1);
        // Each rim point is offset from the center vertex, so it inherits PavingHeight from
        // vectors[0].
        for (int i = 1; i < pointNum; i++)
        {
            float cos = Mathf.Cos(startAngle); //余弦
            float sin = Mathf.Sin(startAngle); //正弦
            // Dividing by tileValue puts the rim in the same normalized space as the center. For r
            // = 1.5 and tileValue (3,3), the rim radius is 0.5.
            vectors[i] = new Vector3(r * cos / tileValue.x, 0, r * sin / tileValue.y) + vectors[0]; //利用余弦与正弦等到圆上点的坐标
            vec3.Add(vectors[i]);
            startAngle -= offsetAngle;
        }

        //绘制圆周三角形时由于三角形第一个点取始终为圆心所以三角形内角和要求是2Π
        //闭合圆心到开始点与圆心到结束点组成的三角形取点具有工作性且第一个点取应该保证为圆心
        //生成顶点数组内容是 圆心+圆周点 triangles生成应该是 2×(pointNum-1) 再×3
        int[] triangles = new int[(vec3.Count - 1) * 3];
        // j steps through the triangle slots and z through the rim vertices; each fan triangle is
        // (center, z, z+1).
        int j = 0;
        int z = 1;
        // 150 slots give 50 triangles. The last pass writes index 51, one past the final vertex,
        // which the next lines overwrite.
        while (j <= triangles.Length - 1)
        {
            triangles[j] = 0;
            triangles[j + 1] = z;
            triangles[j + 2] = z + 1;
            j += 3;
            z++;
        }

        // Replaces the last triangle with (center, last rim point, first rim point), which closes
        // the fan without a duplicate vertex.
        triangles[triangles.Length - 3] = 0;
        triangles[triangles.Length - 2] = vec3.Count - 1;
        triangles[triangles.Length - 1] = 1;

        // Clears before assigning so the old triangle indices cannot exceed the new 51 vertices.
        mesh.Clear();
        mesh.vertices = vec3.ToArray();
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        // Polygon UVs are computed from the final vertex positions.
        mesh.uv = MyMesh.PloygonUV(mesh.vertices);
        UpdateCollider();
    }

    /// <summary>
    /// 更新岩板铺装区域网格
    /// </summary>
    private void UpdateWaveMesh()
    {
        // The area this band belongs to; its outline and height are the base of the band.
        PavingAreaController attachC = Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][Model.AttachId];
        // A band always sits one 0.0003 step above its attached area.
        PavingHeight = attachC.PavingHeight + 0.0003f;
        // pr is the running total of Angle (thickness) over the bands up to and including this
        // one. With bands of 0.15 and 0.1, the second band gets pr = 0.25 and spans offsets 0.15
        // to 0.25.
        float pr = 0;
        // The break after reaching this model makes later bands leave pr unchanged.
        foreach (PavingArea w in attachC.waves)
        {
            pr += w.Angle;
            if (w == Model) break;
        }

        //非圆形岩板处理
        if (attachC.Model.Lines[0].Rad != 360)
        {
            // Polygon bands are built from the attached outline offset twice along each edge.
            List<Vector2> innerPoints = new List<Vector2>();
            List<Vector2> outPoints = new List<Vector2>();
            List<Vector3> inner3 = new List<Vector3>();
            List<Vector3> out3 = new List<Vector3>();
            List<Vector2[]> wInner = new List<Vector2[]>();
            List<Vector2[]> wOut = new List<Vector2[]>();

            // Starts from the attached area's vertices in model order.
            foreach (var vertex in attachC.Model.Vertexs)
            {
                innerPoints.Add(vertex.Data);
            }

            // The outline is put into the orientation IsCW reports as clockwise, so every edge
            // offset goes to the same side.
            if (!Singleton<PavingGenerator>.Instance.IsCW(innerPoints.ToArray()))
                innerPoints.Reverse();
            // count is both the number of edges and the number of points on each ring.
            int count = innerPoints.Count;
            for (int i = 0; i < count; i++)
            {
                // For each edge (wrapping the last one back to vertex 0), one segment is offset by
                // pr − Angle and another by pr; these are the two borders of the band.
                wInner.Add(Singleton<PavingGenerator>.Instance.InnerPoint(innerPoints[i], innerPoints[(i + 1) % count], pr - Model.Angle));
                wOut.Add(Singleton<PavingGenerator>.Instance.InnerPoint(innerPoints[i], innerPoints[(i + 1) % count], pr));
                outPoints.Add(wOut[i][0]);
            }

            // InsideWall adjusts both segment lists in place; only the first point of each
            // adjusted segment is used below.
            Singleton<PavingGenerator>.Instance.InsideWall(ref wInner);
            Singleton<PavingGenerator>.Instance.InsideWall(ref wOut);

            // Ring points are made in plan units at PavingHeight, not in tile-normalized space,
            // because these bands do not use the localScale trick.
            for (int i = 0, c = wOut.Count; i < c; i++)
            {
                out3.Add(Helper.Vec2ToVec3(wOut[i][0], PavingHeight));
                inner3.Add(Helper.Vec2ToVec3(wInner[i][0], PavingHeight));
            }

            mesh.Clear();
            // Outer ring first and inner ring second, so index i and i + count are the two ends of
            // one band corner. WaveTriangles and MakeWave rely on this layout.
            List<Vector3> m = new List<Vector3>();
            m.AddRange(out3);
            m.AddRange(inner3);
            // The first build creates model vertices with new GUIDs; later builds overwrite the
            // Data of the existing vertices by index and keep their ids.
            if (Model.Vertexs.Count == 0)
            {
                for (int i = 0; i < count; i++)
                {
                    Model.Vertexs.Add(new Vertex(GUIDUtility.GUID, wOut[i][0]));
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    Model.Vertexs[i].Data = wOut[i][0];
                }
            }


            // The ring vertices also go into the parent mesh so its bounds cover the whole band.
            mesh.vertices = m.ToArray();
            // Indices are computed from the two-ring layout above.
            mesh.triangles = WaveTriangles(mesh.vertices);
            // The parent mesh renderer is hidden; the visible band is the per-edge tiles that
            // MakeWave builds.
            Obj.GetComponent<MeshRenderer>().enabled = false;
            // One child quad per edge, each with its own material scale and box collider.
            MakeWave(mesh.vertices);
            // Wave2 also gets a brick block between the rings, with the argument order chosen by
            // the sign of Angle.
            if (Model.PavingWay == "Wave2")
            {
                if (Model.Angle < 0)
                    BuildBrick(wInner, wOut);
                else
                    BuildBrick(wOut, wInner);
            }
        }
        else //圆形岩板处理
        {
            // A circular band grows outward from the attached circle. For a radius of 2, pr = 0.25
            // and Angle = 0.1, the outer radius is 2.25 and the inner radius is 2.15.
            var attachR = Vector2.Distance(attachC.Model.Lines[0].Center, attachC.Model.Vertexs[0].Data) + pr;
            var R = attachR - Model.Angle;
            // Gives a circular band its own full-circle line at the attached center the first time
            // it is built.
            if (Model.Lines.Count == 0)
            {
                Model.Lines.Add(new LineSeg()
                {
                    Id = GUIDUtility.GUID,
                    Rad = 360,
                    Center = attachC.Model.Lines[0].Center
                });
            }

            // The center is made at height 0; the ring points add PavingHeight in y themselves.
            Vector3 startV3 = Helper.Vec2ToVec3(Model.Lines[0].Center, 0);
            List<Vector3> outV3 = new List<Vector3>();
            List<Vector3> innerV3 = new List<Vector3>();
            // Starts at π and steps by 2π/50.
            float angle = Mathf.PI;
            float startAngle = angle;
            // 102 vertices are 51 inner/outer pairs. The 51st pair repeats the first angle, so the
            // strip closes without wrapping any index.
            int outCount = 102;
            float offsetAngle = 2 * angle / 50;
            Vector3[] vectors = new Vector3[outCount];
            // Even slots hold the inner radius R and odd slots the outer radius attachR, for the
            // same angle.
            for (int i = 0; i < outCount; i += 2)
            {
                float cos = Mathf.Cos(startAngle); //余弦
                float sin = Mathf.Sin(startAngle); //正弦
                vectors[i] = new Vector3(cos * R, PavingHeight, sin * R) +
                             startV3; //利用余弦与正弦等到圆上点的坐标
                innerV3.Add(vectors[i]);

                vectors[i + 1] = new Vector3(cos * attachR, PavingHeight, sin * attachR) +
                                 startV3; //利用余弦与正弦等到圆上点的坐标
                outV3.Add(vectors[i + 1]);
                startAngle -= offsetAngle;
            }

            // 300 indices are 50 quads of two triangles, one quad per pair of neighbouring angle
            // pairs. The highest index used is z + 3 = 101.
            int[] triangles = new int[(outCount - 2) * 3];
            int j = 0, z = 0;
            while (j < triangles.Length)
            {
                triangles[j] = z + 1;
                triangles[j + 1] = z + 2;
                triangles[j + 2] = z;
                triangles[j + 3] = z + 1;
                triangles[j + 4] = z + 3;
                triangles[j + 5] = z + 2;
                j += 6;
                z += 2;
            }

            // u advances 0.2 per pair on each ring, running from 0 to 10, with v = 0 on the inner
            // ring and v = 1 on the outer ring, so the texture repeats ten times around the
            // circle.
            Vector2[] uvPoint = new Vector2[outCount];
            float count1 = 0;
            float count2 = 0;
            float groupV = .2f;
            for (int i = 0; i < outCount; i++)
            {
                if (i % 2 == 0)
                {
                    uvPoint[i] = new Vector2(count1, 0);
                    count1 += groupV;
                }
                else
                {
                    uvPoint[i] = new Vector2(count2, 1);
                    count2 += groupV;
                }
            }

            mesh.Clear();
            mesh.vertices = vectors;
            mesh.triangles = triangles;
            mesh.uv = uvPoint;
            mesh.uv2 = mesh.uv;
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            // Only the circular band keeps its collider on the parent mesh; polygon bands get box
            // colliders per tile in MakeWave.
            UpdateCollider();
        }
    }

    /// <summary>
    /// 单独腰线网格更新
    /// </summary>
    public void UpdateWaistMesh(float angle)
    {
        // Moves a waist strip by angle along an axis chosen from AngleToAttach: Y = 90 gives +y, Y
        // = −90 gives −y, X = 90 gives −x, and any other value gives +x.
        if (Model.AngleToAttach.Y == 90)
        {
            AreaMove(new Vector2(0, angle));
        }

        else if (Model.AngleToAttach.Y == -90)
        {
            AreaMove(new Vector2(0, -angle));
        }

        else if (Model.AngleToAttach.X == 90)
        {
            AreaMove(new Vector2(-angle, 0));
        }

        else
        {
            AreaMove(new Vector2(angle, 0));
        }
    }

    /// <summary>
    /// 更新碰撞体
    /// </summary>
    private void UpdateCollider()
    {
        // The MeshCollider is reused when present and added once otherwise.
        MeshCollider collider = Obj.GetComponent<MeshCollider>();
        if (!collider)
        {
            collider = Obj.gameObject.AddComponent<MeshCollider>();
        }

        // Reassigned on every rebuild so picking follows the current geometry.
        collider.sharedMesh = mesh;
    }

    /// <summary>
    /// 更新摆设碰撞体
    /// </summary>
    /// <param name="obj"></param>
    private void UpdateBoxCollider(GameObject obj)
    {
        // The old box collider is destroyed and a new one added, so the new collider is sized to
        // the rebuilt tile mesh.
        Object.DestroyImmediate(obj.GetComponent<BoxCollider>());
        if (obj != null)
        {
            obj.gameObject.AddComponent<BoxCollider>();
        }
    }

    /// <summary>
    /// 获取网格顶点
    /// </summary>
    /// <returns></returns>
    private Vector2[] MeshVertexs()
    {
        // Builds the outline in line order. Each straight line adds its start vertex, and each arc
        // adds the sample points from RadVertexs.
        List<Vector2> vectors = new List<Vector2>();

        foreach (LineSeg l in Model.Lines)
        {
            // Every line's Start must match a vertex id; otherwise Find returns null and reading
            // Data throws.
            Vector2 start = Model.Vertexs.Find(v => v.Id == l.Start).Data;
            // A non-zero Rad marks an arc, so the start vertex is not added on its own; the arc
            // samples replace it.
            if (l.Rad != 0)
            {
                List<Vector2> VERTEXS = PavingAreaManager.RadVertexs(Model, l);
                foreach (var vertex in VERTEXS)
                {
                    vectors.Add(vertex);
                }
            }
            else
            {
                vectors.Add(start);
            }
        }

        return vectors.ToArray();
    }

    /// <summary>
    /// Projects 3D points to plan points one by one and keeps their order.
    /// </summary>
    private Vector2[] MeshVertexs(List<Vector3> points)
    {
        List<Vector2> vectors = new List<Vector2>();

        foreach (var vertex in points)
        {
            vectors.Add(Helper.Vec3ToVec2(vertex));
        }

        return vectors.ToArray();
    }

    /// <summary>
    /// 三角坐标系调整
    /// </summary>
    /// <param name="vectors"></param>
    /// <param name="triangles"></param>
    /// <returns></returns>
    private int[] TrianglesOri(Vector3[] vectors, int[] triangles)
    {
        // Picks a reference triangle to read the winding of the whole mesh.
        Vector3 a = vectors[triangles[0]];
        Vector3 b = vectors[triangles[1]];
        Vector3 c = vectors[triangles[2]];

        // Skips triangles whose three x values or three y values are equal and stops at the first
        // other one; if every triangle is skipped, the last one examined is used.
        for (int i = 0; i < triangles.Length / 3; i++)
        {
            a = vectors[triangles[i * 3]];
            b = vectors[triangles[i * 3 + 1]];
            c = vectors[triangles[i * 3 + 2]];

            if (a.x == b.x && a.x == c.x || a.y == b.y && a.y == c.y)
            {
                continue;
            }
            break;
        }

        // Edge vectors from b to a and from b to c; the negated cross product gives the triangle's
        // facing.
        Vector3 left = a - b;
        Vector3 right = c - b;
        Vector3 z = -Vector3.Cross(left, right);
        // A facing with negative y means the triangles wind the other way, so the whole index
        // array is reversed. That flips each triangle and reverses the triangle order.
        if (z.y < 0)
        {
            int[] backArray = new int[triangles.Length];
            for (int i = 0; i < triangles.Length; i++)
            {
                backArray[i] = triangles[triangles.Length - i - 1];
            }

            return backArray;
        }
        else
        {
            return triangles;
        }
    }

    /// <summary>
    /// 岩板三角坐标系
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    private int[] WaveTriangles(Vector3[] v)
    {
        // Indices for the parent band mesh, from the outer ring at 0..count−1 and the inner ring
        // at count..2·count−1.
        List<int> triangles = new List<int>();

        // Two triangles per band corner, with the indices computed as written. The parent renderer
        // is hidden right after, so this mesh only supplies bounds.
        for (int i = 0, count = v.Length / 2; i < count; i++)
        {
            triangles.Add(i);
            triangles.Add(i + count);
            triangles.Add(i + 1);
            triangles.Add(i + 1);
            triangles.Add(i + count);
            triangles.Add((i + 1 + count) % count);
        }

        return triangles.ToArray();
    }

    /// <summary>
    /// 生成多块瓦片
    /// </summary>
    /// <param name="vertex"></param>
    private void MakeWave(Vector3[] vertex)
    {
        // Builds or refreshes one child quad per band edge. Child i is named i.ToString().
        Mesh mesh;
        // Two triangles per quad from the four corners listed below.
        int[] triangles = new[] { 0, 1, 2, 2, 1, 3 };
        // Half of the vertices belong to each ring, as laid out in UpdateWaveMesh.
        int count = vertex.Length / 2;
        for (int i = 0; i < count; i++)
        {
            //初始化
            //顺序添加瓦片
            GameObject waveObj;
            // A new child is created only when exactly i children exist; otherwise the existing
            // child named i is reused and cleared. Children must therefore be created in order
            // 0..n−1.
            if (Obj.transform.childCount == i)
            {
                waveObj = new GameObject(i.ToString(), typeof(MeshFilter), typeof(MeshRenderer));
                waveObj.transform.parent = Obj.transform;
                waveObj.layer = GlobalValue.layerToPH;
                Mesh m = new Mesh();
                waveObj.GetComponent<MeshFilter>().mesh = m;
                mesh = m;
            }
            else
            {
                // Find returns null when no child has that name, so reusing a child relies on the
                // earlier naming.
                waveObj = Obj.transform.Find(i.ToString()).gameObject;
                mesh = waveObj.GetComponent<MeshFilter>().mesh;
                mesh.Clear();
            }

            // Corner order: outer i, inner i, outer next, inner next. The next index wraps, so the
            // last edge joins back to the first corner.
            List<Vector3> MeshVS = new List<Vector3>
            {
                //岩板第一块点
                vertex[i],
                vertex[i + count],
                vertex[(i + 1) % count],
                vertex[(i + 1) % count + count]
            };
            mesh.vertices = MeshVS.ToArray();
            mesh.uv = MakeWaveUV(mesh.vertices);
            // The two triangles (0,1,2) and (2,1,3) cover the quad.
            mesh.triangles = triangles;
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            // The box collider is replaced after the mesh is set so it fits the new quad.
            UpdateBoxCollider(waveObj);
            // Stores the outer edge length in mainTextureScale.x. ExecutePavingWave, SpecialSize
            // and Paving read it back as the segment length when they set _TillingX.
            float scale_X = Vector3.Distance(vertex[i], vertex[(i + 1) % count]);
            // Accessing .material gives each child its own material, so each tile keeps its own
            // length.
            waveObj.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(scale_X, 1);
        }
    }

    /// <summary>
    /// 瓷砖UV
    /// </summary>
    /// <param name="vertices"></param>
    /// <returns></returns>
    private Vector2[] MakeWaveUV(Vector3[] vertices)
    {
        // UVs for one band quad, cut as a trapezoid according to which edge is longer.
        Vector2[] uv = new Vector2[4];
        // length is the outer edge (corner 0 to 2) and widht is the inner edge (corner 1 to 3).
        float length = Vector3.Distance(vertices[0], vertices[2]);
        float widht = Vector3.Distance(vertices[1], vertices[3]);
        // These projected positions are replaced in every branch below.
        for (int i = 0, count = uv.Length; i < count; i++)
        {
            uv[i] = Helper.Vec3ToVec2(vertices[i]);
        }

        // When the outer edge is longer by more than 0.015, the inner edge's u range is pulled in
        // by ratio at both ends. For a length of 2 and an Angle of 0.15, ratio is 0.075 and the
        // inner edge spans u 0.075 to 0.925.
        if (length - widht > 0.015f)
        {
            float ratio = Mathf.Abs(Model.Angle) / length;

            // Corners 0 and 2 keep the full top edge (u 1 to 0, v 1); corners 1 and 3 get the
            // shortened bottom edge.
            uv = new[]
            {
                new Vector2(1, 1),
                new Vector2(1 - ratio, 0),
                new Vector2(0, 1),
                new Vector2(ratio, 0)
            };
        }
        else if (Mathf.Abs(length - widht) < 0.015f)
        {
            // Nearly equal edges (within 0.015) are sheared by ratio instead of shortened; the
            // direction depends on where corner 0 lies.
            float ratio = Mathf.Abs(Model.Angle) / length;
            // Equal x on corners 0 and 2 means the outer edge runs along z, so the z comparisons
            // decide the shear direction.
            if (vertices[0].x == vertices[2].x)
            {
                // Corner 0 lying beyond both corner 2 and corner 1 in z shears the bottom edge
                // toward negative u; otherwise it shears toward positive u.
                if ((vertices[0].z < vertices[2].z && vertices[0].z < vertices[1].z) ||
                    (vertices[0].z > vertices[2].z && vertices[0].z > vertices[1].z))
                {
                    uv = new[]
                    {
                        new Vector2(1, 1),
                        new Vector2(1 - ratio, 0),
                        new Vector2(0, 1),
                        new Vector2(-ratio, 0)
                    };
                }
                else
                {
                    uv = new[]
                    {
                        new Vector2(1, 1),
                        new Vector2(1 + ratio, 0),
                        new Vector2(0, 1),
                        new Vector2(ratio, 0)
                    };
                }
            }
            else
            {
                // For edges not along z, the x positions of corners 0, 2 and 1 decide the shear
                // direction the same way.
                if ((vertices[0].x < vertices[2].x && vertices[0].x > vertices[1].x) ||
                    (vertices[0].x > vertices[2].x && vertices[0].x < vertices[1].x))
                {
                    uv = new[]
                    {
                        new Vector2(1, 1),
                        new Vector2(1 + ratio, 0),
                        new Vector2(0, 1),
                        new Vector2(ratio, 0)
                    };
                }
                else
                {
                    uv = new[]
                    {
                        new Vector2(1, 1),
                        new Vector2(1 - ratio, 0),
                        new Vector2(0, 1),
                        new Vector2(-ratio, 0)
                    };
                }
            }
        }
        else
        {
            // When the inner edge is longer, the bottom u range widens by ratio on both sides,
            // with the ratio taken against the inner length.
            float ratio = Mathf.Abs(Model.Angle) / widht;
            uv = new[]
            {
                new Vector2(1, 1),
                new Vector2(1 + ratio, 0),
                new Vector2(0, 1),
                new Vector2(-ratio, 0)
            };
        }

        return uv;
    }

    /// <summary>
    /// 铺装选取一般铺装
    /// </summary>
    /// <param name="name"></param>
    /// <param name="tex"></param>
    /// <param name="effect"></param>
    public void Paving(string name, List<Texture> tex, List<BrickItem> brick, Vector2 cellSize, List<Vector2> effect, List<Texture> mapTex)
    {
        // Highlight materials are rebuilt before the material is swapped, so the highlight keeps
        // working while selected.
        if (selected) Obj.GetComponent<HighlightableObject>().ReinitMaterials();

        // Wave names do not restyle this area; they create or restyle a band, and the panel is
        // closed first.
        if (PavingGenerator.IfWave(name)) //整体铺装名称为Wave系列
        {
            ViewHelper.Close();

            // Water-knife and waist areas never get bands.
            if (PavingWayType.WaterKnifes.Contains(Model.PavingWay) || PavingWayType.Waist == Model.PavingWay)
                return;
            PavingWave(name, tex, brick, effect); //执行
        }
        else
        {
            // A wave area ignores ordinary patterns.
            if (PavingGenerator.IfWave(Model.PavingWay)) return;
            // Waist strips can only be created while editing walls; anywhere else an error is
            // reported and nothing changes.
            if (name == "Waist") //腰线
            {
                if (PavingGenerator.State != AreaState.wall)
                {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Waist_Error);
                    return;
                }

                ViewHelper.Close();
                PavingWaist(name, tex, brick, effect);
            }
            else
            {
                // Loads the pattern material named like the way and assigns a copy, so later
                // SetFloat calls do not touch the loaded asset.
                Material mat = Resources.Load<Material>("Paving/Materials/" + name);
                renderer.material = new Material(mat);
                // Looks the shader up again by name and assigns it to the copy.
                renderer.material.shader = Shader.Find(mat.shader.name);
                MatScale(tileValue);

                // Model.Bricks is replaced with the chosen items in order, so brick index i
                // matches texture slot i.
                ReadInBrick(brick);
                // Single-brick patterns always fill four slots by cycling the textures. With 2
                // textures the slots get 0,1,0,1. Bricks, effect and mapTex need at least
                // tex.Count entries.
                if (PavingWayType.singleBrick.Contains(name))
                {
                    // The cell size comes from the first brick when one is given, and from
                    // cellSize otherwise.
                    if (brick.Count > 0)
                    {
                        Model.CellSize = new IVector2(brick[0].Size.X, brick[0].Size.Y);

                    }
                    else
                    {
                        Model.CellSize = (IVector2)cellSize;
                    }
                    // loop is the fixed slot count and index the number of textures to cycle
                    // through.
                    int loop = 4;
                    int index = tex.Count;
                    for (int i = 0; i < loop; i++)
                    {
                        Diffuse(i, tex[i % index]);
                        Effect(i, effect[i % index]);
                        MapTex(i, mapTex[i % index]);
                        Model.Bricks[i % index].Metallic = effect[i % index].x;
                        Model.Bricks[i % index].Gloss = effect[i % index].y;
                    }
                }
                else
                {
                    // Other patterns fill one slot per texture.
                    for (int i = 0, count = tex.Count; i < count; i++)
                    {
                        Diffuse(i, tex[i]);
                        Effect(i, effect[i]);
                        MapTex(i, mapTex[i]);
                        Model.Bricks[i].Metallic = effect[i].x;
                        Model.Bricks[i].Gloss = effect[i].y;
                    }
                    // Corner clipping for angled-brick patterns runs here, before CellSize is
                    // stored.
                    if (PavingWayType.angleBrick.Contains(name)) AngleClip();
                    Model.CellSize = (IVector2)cellSize;
                }

                // PavingWay must be set before PavingEnd, because BrickSize inside it branches on
                // Model.PavingWay.
                Model.PavingWay = name;

                // Pushes every model value, such as size, angle, pan and seam, into the new
                // material.
                PavingEnd();
            }
        }

        // Close unselects every area and Select reopens the panel with a uiMat copied from the new
        // material.
        if (selected)
        {
            Close();
            Select();
        }
    }

    /// <summary>
    /// 铺装配置文件
    /// </summary>
    /// <param name="config"></param>
    public void PavingConfig(PavingConfig config)
    {
        // BrickSize runs first because AngleBrickSize divides by the Model.CellSize it sets.
        BrickSize((Vector2)config.CellSize);
        // A saved angle-brick size is applied only when the config has one.
        if (config.AngleBrickSize != null) AngleBrickSize((Vector2)config.AngleBrickSize);
        Angle(config.Angle);
        SeamSize(config.SeamSize);
        SeamColor((Color)config.SeamColor);
    }

    /// <summary>
    /// 铺装选取一般铺装
    /// </summary>
    /// <param name="name"></param>
    /// <param name="tex"></param>
    public void Paving(string name, List<Texture> tex, List<Vector2> effect, List<Texture> mapTex, Texture baseTex = null)
    {
        // An empty name logs an exception, shows the object unchanged and stops.
        if (name == string.Empty)
        {
            Debug.LogException(new Exception("Lq:LoadPaving-001"));
            Obj.SetActive(true);
            return;
        }

        // Loading a band: a circular band styles its own renderer; a polygon band styles each
        // tile.
        if (PavingGenerator.IfWave(name)) //整体铺装名称为Wave系列
        {
            // A circular band's first line has Rad 360 (UpdateWaveMesh adds it); it keeps its
            // current material and only textures and gloss change.
            if (Model.Lines.Count > 0 && Model.Lines[0].Rad == 360)
            {
                Renderer renderer = Obj.transform.GetComponent<Renderer>();
                renderer.material.SetTexture("_MainTex", tex[0]);
                renderer.material.SetFloat("_Metallic", effect[0].x);
                renderer.material.SetFloat("_Glossiness", effect[0].y);
            }
            else
            {
                // The list includes Obj's own renderer and the brick child as well as the tiles.
                Renderer[] renderers = Obj.transform.GetComponentsInChildren<Renderer>();
                Material mat = Resources.Load<Material>("Paving/Materials/Wave");
                float scale_x = 10;
                foreach (Renderer renderer in renderers)
                {
                    // The segment length is read from the old material before it is replaced,
                    // since the new copy has the asset's scale.
                    scale_x = renderer.gameObject.GetComponent<MeshRenderer>().material.mainTextureScale.x;
                    renderer.material = new Material(mat);
                    Diffuse(0, tex[0]);
                    Effect(0, effect[0]);
                    // Tiling is applied only when a cell size is known. For a segment of 3 and a
                    // CellSize.X of 60, _TillingX is 5.
                    if (Model.CellSize != null)
                    {
                        // The loop variable renderer is the child; Diffuse and Effect above act on
                        // the field renderer.
                        renderer.material.SetFloat("_TillingX", scale_x / Model.CellSize.X * 100);
                        Account(renderer.material, Model.CellSize.X / Model.Bricks[0].Size.X,
                            Model.Angle * 100 / Model.Bricks[0].Size.Y);
                    }
                }

                // Wave2 styles the brick block with the second texture and effect, so brickObj
                // must already exist from UpdateWaveMesh.
                if (name == "Wave2")
                {
                    Material mat2 = brickObj
                        .GetComponent<Renderer>().material;
                    mat2.SetTexture("_MainTex", tex[1]);
                    mat2.SetFloat("_Metallic", effect[1].x);
                    mat2.SetFloat("_Glossiness", effect[1].y);
                }
            }
        }
        else if (name == "Waist")
        {
            // A waist strip gets a copy of the Waist material, fresh UVs and the real-size scale.
            Renderer renderer = Obj.transform.GetComponent<Renderer>();

            Material mat = Resources.Load<Material>("Paving/Materials/Waist");
            renderer.material = new Material(mat);
            PavingWaistUV();
            MatScale(tileValue);
            // A strip turned 90° runs along y, so its tiling uses tileValue.y; otherwise it uses
            // tileValue.x.
            if (Mathf.Abs(Model.AngleToAttach.X) == 90)
            {
                renderer.material.SetFloat("_TillingX", tileValue.y / Model.CellSize.X * 100);
            }
            else
            {
                renderer.material.SetFloat("_TillingX", tileValue.x / Model.CellSize.X * 100);
            }

            renderer.material.SetTexture("_MainTex", tex[0]);
            renderer.material.SetFloat("_Metallic", effect[0].x);
            renderer.material.SetFloat("_Glossiness", effect[0].y);
            // Account gets the cell size over the first brick's size on each axis.
            Account(renderer.material, Model.CellSize.X / Model.Bricks[0].Size.X,
                Model.CellSize.Y / Model.Bricks[0].Size.Y);
        }
        else
        {
            // Ordinary patterns follow the same slot rules as the other Paving overload, without
            // rewriting Model.Bricks.
            Material mat = Resources.Load<Material>("Paving/Materials/" + name);
            renderer.material = new Material(mat);
            renderer.material.mainTexture = tex[0];
            MatScale(tileValue);
            // Single-brick patterns fill four slots by cycling the textures.
            if (PavingWayType.singleBrick.Contains(name))
            {
                int loop = 4;
                int index = tex.Count;
                for (int i = 0; i < loop; i++)
                {
                    Diffuse(i, tex[i % index]);
                    Effect(i, effect[i % index]);
                    MapTex(i, mapTex[i % index]);
                }
            }
            else
            {
                for (int i = 0, count = tex.Count; i < count; i++)
                {
                    Diffuse(i, tex[i]);
                    MapTex(i, mapTex[i]);
                    Effect(i, effect[i]);
                }

                if (PavingWayType.angleBrick.Contains(name)) AngleClip();
            }
            // The template texture is only set when one is given.
            if (baseTex) renderer.material.SetTexture("_Template", baseTex);
            // The groove shader is applied before PavingEnd, so the size, angle, pan and seam
            // values land on the material that is finally shown.
            GroovePaving();
            PavingEnd();
        }
        // Obj is activated on every path except the empty-name case, which activates it itself.
        Obj.SetActive(true);
    }

    /// <summary>
    /// 设置开洞
    /// </summary>
    private void GroovePaving()
    {
        // A null Groove means the area has no groove, and the material is left alone.
        if (Model.Groove == null) return;

        // The groove shader is set before the groove values are applied to it.
        GrooveActive(true);
        GrooveHorizontalSubsection(Model.Groove.Horizontal);
        GrooveVerticalSubsection(Model.Groove.Vertical);
        GrooveWidth(Model.Groove.Interval);
    }

    /// <summary>
    /// 效果复制
    /// </summary>
    /// <param name="source"></param>
    public void CopyPaving(PavingArea source, int index)
    {
        // Looks up the source area's controller in the current plan so its live material can be
        // copied.
        PavingAreaController sourceC = Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.Plan.Id][source.Id];
        Material sourceM = sourceC.Obj.GetComponent<MeshRenderer>().material;
        // Copies the material so later edits to either area stay separate.
        Obj.GetComponent<MeshRenderer>().material = new Material(sourceM);
        Model.PavingWay = source.PavingWay;
        Model.Angle = source.Angle;
        Model.AngleBrickSize = source.AngleBrickSize;
        Model.AngleToAttach = source.AngleToAttach;
        Model.SeamColor = source.SeamColor;
        Model.SeamSize = source.SeamSize;
        // Model fields are copied field by field; Id, vertices and lines stay this area's own.
        Model.CellSize = source.CellSize;
        // The brick list is rebuilt from the source's entries in the same order.
        Model.Bricks.Clear();
        // The copied material carries the source's real size, so this area's tileValue is written
        // back.
        MatScale(tileValue);
        foreach (var brick in source.Bricks)
        {
            Model.Bricks.Add(brick);
        }

        // Re-applies the copied model values to the copied material.
        PavingEnd();
        // The first copy is aligned with position 8 and the others with position 2, both through
        // Alignment.
        if (index == 0) Alignment(8);
        else Alignment(2);
    }

    public void ClearPaving()
    {
        // Resets the area to the manager's default material and clears the pattern fields in the
        // model.
        Obj.GetComponent<MeshRenderer>().material = Singleton<PavingAreaManager>.Instance.matFirst;
        Model.PavingWay = string.Empty;
        Model.Angle = 0;
        Model.AngleBrickSize = new IVector2(0, 0);
        Model.Bricks.Clear();
    }

    #region 水刀铺装

    public void WaterKnifePaving(List<Texture> tex, List<BrickItem> brick, Vector2 cellSize, List<Vector2> effect,
        List<Texture> mapTex, Texture baseTex)
    {
        if (selected) Obj.GetComponent<HighlightableObject>().ReinitMaterials();
        // The material is chosen by texture count; three textures load WaterKnifePattern3.
        string pavingWay = "WaterKnifePattern" + tex.Count;
        Material mat = Resources.Load<Material>("Paving/Materials/" + pavingWay);
        renderer.material = new Material(mat);
        renderer.material.shader = Shader.Find(mat.shader.name);
        ReadInBrick(brick);
        for (int i = 0, count = tex.Count; i < count; i++)
        {
            Diffuse(i, tex[i]);
            Effect(i, effect[i]);
            MapTex(i, mapTex[i]);
            Model.Bricks[i].Metallic = effect[i].x;
            Model.Bricks[i].Gloss = effect[i].y;
        }

        // Polygon UVs are applied only when the area was not already a water-knife pattern, since
        // UpdateMesh gives water-knife areas those UVs.
        if (!PavingWayType.WaterKnifes.Contains(Model.PavingWay)) mesh.uv = MyMesh.PloygonUV(mesh.vertices);
        Model.PavingWay = pavingWay;
        Model.CellSize = (IVector2)cellSize;
        // The template is assigned even when baseTex is null; BaseMap is recorded only when a
        // texture is given, and Save checks that field.
        renderer.material.SetTexture("_Template", baseTex);
        if (baseTex)
        {
            Model.BaseMap = baseTex.name;
        }


        // Reopens the panel so it shows the new material.
        if (selected)
        {
            Close();
            Select();
        }
    }

    #endregion

    /// <summary>
    /// 岩板铺装
    /// </summary>
    /// <param name="name"></param>
    /// <param name="tex"></param>
    /// <param name="brick"></param>
    /// <param name="effect"></param>
    public void WaveChange(string name, List<Texture> tex, List<BrickItem> brick, Vector2 cellSize, List<Vector2> effect)
    {
        // Restyles this band; cellSize is not used.
        ExecutePavingWave(name, tex, brick, effect);
    }

    /// <summary>
    /// 铺装通用数据
    /// </summary>
    public void PavingEnd()
    {
        // Each setter writes both the model and the material. BrickSize comes first because later
        // setters and BrickSize itself read Model.PavingWay and CellSize.
        BrickSize((Vector2)Model.CellSize);
        AngleBrickSize((Vector2)Model.AngleBrickSize);
        Angle(Model.Angle);
        XPanner(Model.Panner.X);
        YPanner(Model.Panner.Y);
        SeamSize(Model.SeamSize);
        SeamColor((Color)Model.SeamColor);
    }

    /// <summary>
    /// 铺装纹理加入模型中
    /// </summary>
    /// <param name="brick"></param>
    private void ReadInBrick(List<BrickItem> brick)
    {
        // Replaces the list rather than appending, so the brick count always matches the last
        // chosen set.
        Model.Bricks.Clear();
        for (int i = 0, count = brick.Count; i < count; i++)
        {
            Model.Bricks.Add(new Brick()
            { Id = brick[i].Id, Size = brick[i].Size, StyleId = brick[i].StyleId, Name = brick[i].Name, Bundle = brick[i].Bundle });
        }
    }

    /// <summary>
    /// 岩板铺装
    /// </summary>
    /// <param name="name"></param>
    /// <param name="tex"></param>
    /// <param name="effect"></param>
    public void PavingWave(string name, List<Texture> tex, List<BrickItem> brick, List<Vector2> effect)
    {
        // An existing band is restyled in place.
        if (PavingGenerator.IfWave(Model.PavingWay)) //只有当前区域是岩板才可以修改
        {
            ExecutePavingWave(name, tex, brick, effect);
        }
        else if (polygon_bk.Count > 0)
        {
            // Surfaces with wall holes get no band.
            return;
        }
        else
        {
            // Otherwise a new band 0.15 wide is generated around this area and the style goes to
            // its controller, which is found by the returned id.
            float width = 0.15f;
            string areaId = Singleton<PavingGenerator>.Instance
                .GenerateWaveArea(Model, name, width); //如果当前区域不是岩板生成岩板区域
            Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][areaId].ExecutePavingWave(name, tex, brick, effect);
            // Refreshes the generator's vertex list after the new band has been added.
            Singleton<PavingGenerator>.Instance.UpdateAllVertexList(false);
        }
    }

    /// <summary>
    /// 腰线UV
    /// </summary>
    private void PavingWaistUV()
    {
        // Waist UVs and texture scale come from the strip's bounding box.
        List<Vector2> vectors = new List<Vector2>();
        foreach (var vertex in Model.Vertexs)
        {
            vectors.Add((Vector2)vertex.Data);
        }

        // min and max are the corners of the strip's bounding box.
        MyMathf.ExtremePoint(vectors.ToArray(), out Vector2 min, out Vector2 max);
        // A wider than tall strip is laid out along x; the texture repeats once per 2 units of
        // length, so a 4-unit strip gets a scale of 2.
        if (max.x - min.x > max.y - min.y)
        {
            // mainTextureScale is written on the current material of Obj.
            Obj.GetComponent<MeshRenderer>().material.mainTextureScale =
                new Vector2((max.x - min.x) * 0.5f, 1);
            vectors = new List<Vector2>(MyMesh.PloygonUV(meshVertex));
            mesh.uv = vectors.ToArray();
        }
        else
        {
            Obj.GetComponent<MeshRenderer>().material.mainTextureScale =
                new Vector2((max.y - min.y) * 0.5f, 1);
            // A vertical strip uses the same polygon UVs with their order shifted.
            vectors = new List<Vector2>(MyMesh.PloygonUV(meshVertex));

            //UV 顺序调整
            vectors.Insert(0, vectors[vectors.Count - 1]);
            // Together with the insert before it, this moves the last UV to the front, so each
            // vertex takes its predecessor's UV.
            vectors.RemoveAt(vectors.Count - 1);

            mesh.uv = vectors.ToArray();
        }
    }

    /// <summary>
    /// 按照墙体最高边修剪UV
    /// </summary>
    private void WaistClip()
    {
        // Without a brick size the UV length cannot be computed, so no clipping is set.
        if (Model.Bricks.Count < 1) return;
        WallSurfacesController wallsC = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][
            Model.AttachId];

        // A wall without openings leaves the clip values as they are.
        if (wallsC.polygon_bk.Count < 1) return;

        // Converts each wall opening with a scale of one, so its coordinates stay in plan units
        // like the strip's vertices.
        List<List<Vector2>> BK = new List<List<Vector2>>();
        foreach (var VARIABLE in wallsC.polygon_bk)
        {
            BK.Add(Helper.ArraryToList(Helper.Vec3ToVec2(Singleton<PavingGenerator>.Instance.WallAreaBK(wallsC,
                VARIABLE, Vector2.one))));
        }

        List<Vector2> polygon = new List<Vector2>();
        foreach (var vertex in Model.Vertexs)
        {
            polygon.Add((Vector2)vertex.Data);
        }

        //初始化
        for (int j = 0; j < 3; j++)
        {
            // All three clip pairs are zeroed first, so openings that no longer overlap stop
            // clipping.
            renderer.material.SetFloat(PavingWayType.ClipL[j], 0);
            renderer.material.SetFloat(PavingWayType.ClipR[j], 0);
        }

        // Bounding box of the strip, used to map opening positions onto the strip's u range.
        MyMathf.ExtremePoint(polygon.ToArray(), out Vector2 min1, out Vector2 max1);

        // A horizontal strip clips along x and a vertical strip along y.
        if (max1.x - min1.x > max1.y - min1.y)
        {
            float length = max1.x - min1.x;
            // WidthUVLength is the u range of the strip: its real length over the brick length,
            // times 100.
            float WidthUVLength = tileValue.x / Model.Bricks[0].Size.X * 100;

            int i = 0;
            foreach (var bk in BK)
            {
                // a and b are the opening's bounding corners.
                MyMathf.ExtremePoint(bk.ToArray(), out Vector2 a, out Vector2 b);
                // An opening counts when its lower or upper edge falls inside the strip's y range,
                // or when it spans the whole range.
                if ((min1.y < a.y && a.y < max1.y) || (min1.y < b.y && b.y < max1.y)||(a.y<min1.y&&max1.y<b.y))
                {
                    // Maps the opening's x range into u. With a length of 4, a WidthUVLength of
                    // 6.67 and an opening from 1 to 2, ClipL is 1.67 and ClipR 3.33, plus
                    // Panner.X.
                    renderer.material.SetFloat(PavingWayType.ClipL[i], (a.x - min1.x) / length * WidthUVLength + Model.Panner.X);
                    renderer.material.SetFloat(PavingWayType.ClipR[i], (b.x - min1.x) / length * WidthUVLength + Model.Panner.X);
                    i++;
                }

                // The shader has three clip pairs, so at most three openings are used.
                if (i == 3)
                    break;
            }
        }
        else
        {
            float height = max1.y - min1.y;
            // A vertical strip uses tileValue.y for its length in u.
            float WidthUVLength = tileValue.y / Model.Bricks[0].Size.X * 100;

            int i = 0;
            foreach (var bk in BK)
            {
                MyMathf.ExtremePoint(bk.ToArray(), out Vector2 a, out Vector2 b);
                // The same overlap rule, tested along x.
                if ((min1.x < a.x && a.x < max1.x) || (min1.x < b.x && b.x < max1.x) || (a.x < min1.x && max1.x < b.x))
                {
                    // u runs opposite to y here, so the opening's top edge b sets ClipL and its
                    // bottom edge a sets ClipR.
                    renderer.material.SetFloat(PavingWayType.ClipL[i],
                        WidthUVLength - (b.y - min1.y) / height * WidthUVLength + Model.Panner.X);
                    renderer.material.SetFloat(PavingWayType.ClipR[i],
                        WidthUVLength - (a.y - min1.y) / height * WidthUVLength + Model.Panner.X);
                    i++;
                }

                if (i == 3)
                    break;
            }
        }
    }

    /// <summary>
    /// 单独铺装腰线
    /// </summary>
    public void PavingWaist(string name, List<Texture> tex, List<BrickItem> brick, List<Vector2> effect)
    {
        // Creates a separate waist strip 0.15 wide on this area's surface and styles that strip;
        // this area's own material stays unchanged.
        string areaId = Singleton<PavingGenerator>.Instance
            .GenerateWaistArea(Model, name, 0.15f);
        Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][areaId].ExecutePavingWaist(name, tex, brick, effect);
    }

    /// <summary>
    /// 单独百叶生成
    /// </summary>
    private void ExecutePavingWaist(string name, List<Texture> tex, List<BrickItem> brick, List<Vector2> effect)
    {
        // The way and bricks are stored first, because WaistClip at the end needs Model.Bricks.
        Model.PavingWay = name;
        ReadInBrick(brick);
        Material mat = Resources.Load<Material>("Paving/Materials/Waist");
        renderer.material = new Material(mat);

        // The tiling follows the strip's long axis, so brick must contain at least one item.
        if (Mathf.Abs(Model.AngleToAttach.X) == 90)
        {
            renderer.material.SetFloat("_TillingX", tileValue.y / brick[0].Size.X * 100);
        }
        else
        {
            renderer.material.SetFloat("_TillingX", tileValue.x / brick[0].Size.X * 100);
        }

        // Only slot 0 is used for a waist strip.
        Diffuse(0, tex[0]);
        Effect(0, effect[0]);

        // Clipping runs last, after the material and bricks are in place.
        WaistClip();
    }

    /// <summary>
    /// 修改选中的岩板纹理
    /// </summary>
    private void ExecutePavingWave(string name, List<Texture> tex, List<BrickItem> brick, List<Vector2> effect)
    {
        // Restyles every renderer under the band, including Obj's own renderer and the brick
        // child.
        Renderer[] renderers = Obj.transform.GetComponentsInChildren<Renderer>();
        Material mat = Resources.Load<Material>("Paving/Materials/Wave");

        foreach (Renderer renderer in renderers)
        {
            // The segment length stored by MakeWave is read before the material is replaced.
            float scale_x = renderer.gameObject.GetComponent<MeshRenderer>().material.mainTextureScale.x;
            // Each renderer gets its own copy of the Wave material.
            renderer.material = new Material(mat);
            renderer.material.SetFloat("_TillingX", scale_x / brick[0].Size.X * 100);
            renderer.material.mainTextureScale = new Vector2(scale_x, 1);
            // The length is written back to the new material, so later tiling changes can read it
            // again.
            Account(renderer.material, Model.CellSize.X / brick[0].Size.X, Model.CellSize.Y / brick[0].Size.Y);
            // Diffuse and Effect act on the field renderer; Diffuse also copies the texture to
            // every child when the model's way is a wave type.
            Diffuse(0, tex[0]);
            Effect(0, effect[0]);
        }

        // Bricks are replaced after the loop, so the tiling above uses the incoming brick sizes.
        ReadInBrick(brick);
        // Only polygon bands have no lines, so only they get a brick material for Wave2; brickObj
        // must exist from UpdateWaveMesh.
        if (name == "Wave2" && Model.Lines.Count == 0)
        {
            // The brick material starts from the manager's default material, with its scale reset
            // and the second texture applied.
            Material m = new Material(Singleton<PavingAreaManager>.Instance.matFirst);
            brickObj.GetComponent<Renderer>().material = m;
            m.mainTextureScale = Vector2.one;
            m.SetTexture("_MainTex", tex[1]);
            m.SetFloat("_Metallic", effect[1].x);
            m.SetFloat("_Glossiness", effect[1].y);
        }
        else if (brickObj != null)
        {
            // For other ways the brick block is destroyed. Unity treats the destroyed object as
            // null afterward, so BuildBrick would create a new one.
            Object.Destroy(brickObj);
        }
    }

    /// <summary>
    /// 造型块
    /// </summary>
    private void BuildBrick(List<Vector2[]> outPoint, List<Vector2[]> innerPoint)
    {
        // The brick child is created once and reused. It sits at Obj's origin and its mesh
        // instance is kept in brickMesh.
        if (brickObj == null)
        {
            brickObj = new GameObject("Brick", typeof(MeshFilter), typeof(MeshRenderer));
            brickObj.layer = GlobalValue.layerToPH;
            brickObj.transform.parent = Obj.transform;
            brickObj.transform.localPosition = Vector3.zero;
            brickMesh = brickObj.GetComponent<MeshFilter>().mesh;
        }

        // The brick mesh is rebuilt on every band rebuild.
        CreateBrickMesh(outPoint, innerPoint);
    }

    private void CreateBrickMesh(List<Vector2[]> outPoint, List<Vector2[]> innerPoint)
    {
        PavingArea attachArea = HousePlanHelper.Plan.PavingAreas.Find(a => a.Id == Model.AttachId);
        // innerPoint is adjusted in place again before the blocks are built.
        Singleton<PavingGenerator>.Instance.InsideWall(ref innerPoint);
        List<Vector2> innerPoints = new List<Vector2>();
        // One four-point block per edge: the outer point, the inner point, and the two corners of
        // the axis-aligned rectangle they span.
        for (int i = 0, count = outPoint.Count; i < count; i++)
        {
            // The corner order depends on which point is higher and further right. For an outer
            // point (2,3) and an inner point (1,1), the block is (2,3), (1,1), (1,3), (2,1).
            if (outPoint[i][0].y > innerPoint[i][0].y)
            {
                if (outPoint[i][0].x > innerPoint[i][0].x)
                {
                    innerPoints.Add(outPoint[i][0]);
                    innerPoints.Add(innerPoint[i][0]);
                    innerPoints.Add(new Vector2(innerPoint[i][0].x, outPoint[i][0].y));
                    innerPoints.Add(new Vector2(outPoint[i][0].x, innerPoint[i][0].y));
                }
                else
                {
                    innerPoints.Add(outPoint[i][0]);
                    innerPoints.Add(innerPoint[i][0]);
                    innerPoints.Add(new Vector2(outPoint[i][0].x, innerPoint[i][0].y));
                    innerPoints.Add(new Vector2(innerPoint[i][0].x, outPoint[i][0].y));
                }
            }
            else
            {
                if (outPoint[i][0].x < innerPoint[i][0].x)
                {
                    innerPoints.Add(outPoint[i][0]);
                    innerPoints.Add(innerPoint[i][0]);
                    innerPoints.Add(new Vector2(innerPoint[i][0].x, outPoint[i][0].y));
                    innerPoints.Add(new Vector2(outPoint[i][0].x, innerPoint[i][0].y));
                }
                else
                {
                    innerPoints.Add(outPoint[i][0]);
                    innerPoints.Add(innerPoint[i][0]);
                    innerPoints.Add(new Vector2(outPoint[i][0].x, innerPoint[i][0].y));
                    innerPoints.Add(new Vector2(innerPoint[i][0].x, outPoint[i][0].y));
                }
            }
        }

        // Every block contributes exactly four points, which BrickMesh relies on.
        BrickMesh(innerPoints);
    }

    /// <summary>
    /// 生成四边形造型块
    /// </summary>
    /// <param name="brickPoins"></param>
    private void BrickMesh(List<Vector2> brickPoins)
    {
        // Builds quads from groups of four points; any other count breaks the index math.
        brickMesh.Clear();
        List<Vector3> meshVS = new List<Vector3>();
        // Six indices per four points: 3 edges give 12 points and 18 indices.
        int triC = brickPoins.Count * 3 / 2;
        foreach (var v in brickPoins)
        {
            // The blocks sit one more step above the band so they draw on top.
            meshVS.Add(Helper.Vec2ToVec3(v, PavingHeight + 0.0003f));
        }

        brickMesh.vertices = meshVS.ToArray();
        Vector2[] uvs = new Vector2[meshVS.Count];
        // Fixed corner UVs per quad, matching the insertion order in CreateBrickMesh.
        for (int i = 0; i < meshVS.Count; i += 4)
        {
            uvs[i] = new Vector2(0, 1);
            uvs[i + 1] = new Vector2(1, 0);
            uvs[i + 2] = new Vector2(1, 1);
            uvs[i + 3] = new Vector2(0, 0);
        }

        // Two triangles per block: (0,1,2) and (0,3,1) relative to the block start.
        int[] triangles = new int[triC];
        int j = 0, z = 0;
        while (j < triC)
        {
            triangles[j] = z;
            triangles[j + 1] = z + 1;
            triangles[j + 2] = z + 2;
            triangles[j + 3] = z;
            triangles[j + 4] = z + 3;
            triangles[j + 5] = z + 1;
            z += 4;
            j += 6;
        }

        brickMesh.uv = uvs;
        brickMesh.triangles = triangles;
        brickMesh.RecalculateNormals();
        brickMesh.RecalculateBounds();
    }

    #region 编辑器区域

    /// <summary>
    /// 准备修改铺装区域
    /// </summary>
    public List<Vertex> ParpaerMove()
    {
        // Refreshes the mesh reference before an edit.
        mesh = Obj.GetComponent<MeshFilter>().mesh;
        // The generator prepares the move and returns the vertices to edit.
        return Singleton<PavingGenerator>.Instance.PrepareAreaMove(Model);
    }


    /// <summary>
    /// 单边修改
    /// </summary>
    /// <param name="index"></param>
    /// <param name="offset"></param>
    public void EdgeMove(int index, Vector2 offset)
    {
        // wallArray[index] gives the edge; moving both its endpoint vertices moves the edge, and
        // neighbouring edges follow through the shared vertices.
        LineSegController line = wallArray[index];
        var start = Model.Vertexs.Find(v => v.Id == line.Model.Start); //区域边线开始顶点
        // Model vertices are stored as IVector2, so the offset is added in Vector2 and converted
        // back.
        start.Data = (IVector2)((Vector2)start.Data + offset); //开始点加基础方向轴
        var end = Model.Vertexs.Find(v => v.Id == line.Model.End); //区域边线结尾顶点
        end.Data = (IVector2)((Vector2)end.Data + offset); //结束点加基础方向轴

        //重绘边线
        foreach (LineSegController l in wallArray)
        {
            // Every edge controller refreshes, since the two neighbouring edges changed too.
            l.VertexUpdate();
        }

        // The rebuild recomputes tileValue and the mesh from the moved vertices.
        ResetMesh();
    }

    /// <summary>
    /// 整体移动
    /// </summary>
    /// <param name="offset"></param>
    public void AreaMove(Vector2 offset)
    {
        // The pan is shifted before the vertices move; see AreaOffset for the wrap.
        AreaOffset(offset);
        // All vertices get the same offset, so the shape moves without changing.
        foreach (Vertex p in Model.Vertexs)
        {
            p.Data = (IVector2)((Vector2)p.Data + offset);
        }

        foreach (LineSegController l in wallArray)
        {
            l.VertexUpdate();
        }

        ResetMesh();
    }

    /// <summary>
    /// 区域移动偏差
    /// </summary>
    /// <param name="offset"></param>
    public void AreaOffset(Vector2 offset)
    {
        // The pattern period is 2% of the cell size, so a CellSize of 60 gives 1.2.
        float x = Model.CellSize.X * 0.02f;
        float y = Model.CellSize.Y * 0.02f;
        // The pan moves against the offset and wraps by the period; C# % keeps the sign, so a
        // Panner.X of 0.1 with an offset of 0.5 gives −0.4.
        XPanner((Model.Panner.X - offset.x) % x);
        YPanner((Model.Panner.Y - offset.y) % y);
    }

    /// <summary>
    /// 区域铺装对齐
    /// </summary>
    /// <param name="point"></param>
    private void AreaAlignment(Vector2 point)
    {
        // Sets the pan so the pattern's grid lines pass through point, which is in tile-normalized
        // units.
        float x = Model.CellSize.X * 0.02f;
        float y = Model.CellSize.Y * 0.02f;
        // Angles of ±45° and their multiples (within 1°, excluding near 0) stretch the period by
        // √2, so 1.2 becomes about 1.697.
        if (Mathf.Abs(Model.Angle) > 1 && Mathf.Abs(Model.Angle % 45) < 1)
        {
            x = Mathf.Sqrt(2) * x;
            y = Mathf.Sqrt(2) * y;
        }

        // A zero coordinate leaves that axis's pan unchanged.
        if (point.x != 0)
        {
            // point.x × tileValue.x converts back to plan units. With a period of 1.2, x = 0.5 and
            // tileValue.x = 3, 1.5 % 1.2 = 0.3, so the pan becomes 0.9.
            XPanner(x - (point.x) * tileValue.x % x);
        }

        if (point.y != 0)
        {
            YPanner(y - (point.y) * tileValue.y % y);
        }
    }


    #endregion

    /// <summary>
    /// 统一改变ui材质球属性
    /// </summary>
    /// <param name="action"></param>
    /// <param name="value"></param>
    private void ChangeUiMat(string action, int i, object value)
    {
        // Does nothing until selection has created uiMat.
        if (uiMat == null) return;
        // value is unboxed with a cast per action, so it must carry exactly that type; a double
        // passed as "SeamSize" would throw.
        switch (action)
        {
            //缝隙宽
            case "SeamSize":
                // Both seam properties get the same width, as in SeamSize.
                uiMat.SetFloat("_SeamSize", (float)value);
                uiMat.SetFloat("_AngleBrickSeamSize", (float)value);
                break;
            //缝隙色
            case "SeamColor":
                uiMat.SetColor("_SeamColor", (Color)value);
                break;
            //漫反射
            case "Diffuse":
                uiMat.SetTexture(PavingWayType.diffuse[i], (Texture)value);
                break;
            //金属细节
            case "Effect":
                uiMat.SetFloat(PavingWayType.metallic[i], ((Vector2)value).x);
                uiMat.SetFloat(PavingWayType.gloss[i], ((Vector2)value).y);
                break;
            case "Metallic":
                uiMat.SetFloat(PavingWayType.metallic[i], (float)value);
                break;
            case "Gloss":
                uiMat.SetFloat(PavingWayType.gloss[i], (float)value);
                break;
            //铺装方式
            case "PavingWay":
                // The UI copy switches shader together with the renderer.
                uiMat.shader = (Shader)value;
                break;
            //模板修改
            case "BaseMap":
                uiMat.SetTexture(PavingWayType.baseMap[i], (Texture)value);
                break;
        }
    }

    /// <summary>
    /// 切换铺装方式修改
    /// </summary>
    private void ChangeWay(string value)
    {
        // Only these two ways load template textures; any other way keeps the current templates.
        switch (value)
        {
            // Loads Template1 to Template4 into base-map slots 0 to 3 of both the material and
            // uiMat.
            case "CycloneBond":
            {
                for (int i = 0; i < 4; i++)
                {
                    Texture temp = Resources.Load<Texture>("Paving/Texture/Template" + (i + 1));
                    renderer.material.SetTexture(PavingWayType.baseMap[i], temp);
                    ChangeUiMat("BaseMap", i, temp);
                }
            }
                break;
            // Loads Template6 and Template7 into slots 0 and 1.
            case "HerringBone":
            {
                for (int i = 0; i < 2; i++)
                {
                    Texture temp = Resources.Load<Texture>("Paving/Texture/Template" + (i + 6));
                    //_Template _Template2
                    renderer.material.SetTexture(PavingWayType.baseMap[i], temp);
                    ChangeUiMat("BaseMap", i, temp);
                }
            }
                break;
        }
    }

    /// <summary>
    /// Sets metallic and gloss on the material and uiMat only; callers write the Brick values
    /// themselves.
    /// </summary>
    private void Effect(int i, Vector2 value)
    {
        renderer.material.SetFloat(PavingWayType.metallic[i], value.x);
        renderer.material.SetFloat(PavingWayType.gloss[i], value.y);
        ChangeUiMat("Effect", i, value);
    }

    /// <summary>
    /// The real size of the area in plan units, as stored in tileValue.
    /// </summary>
    private void MatScale(Vector2 value)
    {
        renderer.material.SetFloat("_ScaleX", value.x);
        renderer.material.SetFloat("_ScaleY", value.y);
    }

    /// <summary>
    /// Slot i gets its brick repeat counts, usually the cell size over the brick size.
    /// </summary>
    private void Account(int i, float x, float y)
    {
        renderer.material.SetFloat(PavingWayType.AccountX[i], x);
        renderer.material.SetFloat(PavingWayType.AccountY[i], y);
    }

    /// <summary>
    /// The same for slot 0 on a given material, used for wave tiles and waist strips.
    /// </summary>
    private void Account(Material mat, float x, float y)
    {
        mat.SetFloat(PavingWayType.AccountX[0], x);
        mat.SetFloat(PavingWayType.AccountY[0], y);
    }

    /// <summary>
    /// 斜铺裁剪
    /// </summary>
    private void AngleClip()
    {
        // Clip bounds for angled-brick patterns come from the current mesh outline.
        Vector2 p1, p2;
        // The extremes of meshVertex are in tile space; multiplying by tileValue below converts
        // them back to plan units.
        Singleton<PavingGenerator>.Instance.AreaExtremum(meshVertex, out p1, out p2);
        // ClipCheck decides per side whether the edge clips, with a tolerance of 0.3% of the
        // angle-brick size.
        if (Singleton<PavingGenerator>.Instance.ClipCheck(this, tileValue.x * p1.x, Model.AngleBrickSize.X * 0.003f, true))
        {
            renderer.material.SetFloat("_Xmin", tileValue.x * p1.x);
        }
        else
        {
            // A side that does not clip gets the float extreme, which leaves that side unclipped.
            renderer.material.SetFloat("_Xmin", float.MinValue);
        }

        if (Singleton<PavingGenerator>.Instance.ClipCheck(this, tileValue.x * p2.x, Model.AngleBrickSize.X * 0.003f, true))
        {
            renderer.material.SetFloat("_Xmax", tileValue.x * p2.x);
        }
        else
        {
            renderer.material.SetFloat("_Xmax", float.MaxValue);
        }

        if (Singleton<PavingGenerator>.Instance.ClipCheck(this, tileValue.y * p1.y, Model.AngleBrickSize.Y * 0.003f, false))
        {
            renderer.material.SetFloat("_Ymin", tileValue.y * p1.y);
        }
        else
        {
            renderer.material.SetFloat("_Ymin", float.MinValue);
        }

        if (Singleton<PavingGenerator>.Instance.ClipCheck(this, tileValue.y * p2.y, Model.AngleBrickSize.Y * 0.003f, false))
        {
            renderer.material.SetFloat("_Ymax", tileValue.y * p2.y);
        }
        else
        {
            renderer.material.SetFloat("_Ymax", float.MaxValue);
        }
    }

    /// <summary>
    /// 移动区域时同时移动瓷砖
    /// </summary>
    /// <param name="offset"></param>
    /// <returns></returns>
    public bool TileMove(Vector2 offset, int index = 0)
    {
        // Moves the pattern with the area and snaps to the outline; it returns false when it
        // snapped and true otherwise. Reads meshVertex, so a polygon must have been built.
        Vector2[] points = Helper.Vec3ToVec2(new List<Vector3>(meshVertex)).ToArray();

        // The period is 2% of the cell size, so a cell of 60 gives 1.2.
        float x = Model.CellSize.X * 0.02f; //拣砖宽
        float y = Model.CellSize.Y * 0.02f; //拣砖高

        // Single-brick patterns snap at half the period, 0.6 in the same example.
        if (PavingWayType.singleBrick.Contains(Model.PavingWay))
        {
            x *= 0.5f;
            y *= 0.5f;
        }

        // Unrotated patterns move and snap along the axis with the larger offset only.
        if (Model.Angle == 0)
        {
            int dir = 0;
            // dir 1 means vertical.
            if (Mathf.Abs(offset.y) > Mathf.Abs(offset.x)) dir = 1;
            if (dir == 0)
            {
                for (int i = 0, count = points.Length; i < count; i++)
                {
                    // Compares the pan that puts a grid line on this vertex with the pan the move
                    // would produce, both wrapped into one period; within 5% of the period they
                    // count as a match.
                    if (Mathf.Abs((x - (points[i].x * tileValue.x + x) % x) % x - (Model.Panner.X - offset.x + x) % x) <
                        (x * 0.05f))
                    {
                        // On a match the pan is set exactly to the aligning value and clipping
                        // refreshes.
                        XPanner(x - (points[i].x) * tileValue.x % x);
                        AngleClip();
                        return false;
                    }
                }

                // No vertex matched, so the pan simply follows the move.
                XPanner((Model.Panner.X - offset.x) % x);
            }
            else
            {
                // The same snap test along y.
                foreach (Vector2 point in points)
                {
                    if (Mathf.Abs((y - (point.y * tileValue.y + y) % y) % y - (Model.Panner.Y - offset.y + y) % y) <
                        (y * 0.05f))
                    {
                        YPanner(y - (point.y) * tileValue.y % y);
                        AngleClip();
                        return false;
                    }
                }

                // The same plain move along y.
                YPanner((Model.Panner.Y - offset.y) % y);
            }
        }
        else
        {
            // Rotated patterns move on both axes without snapping.
            XPanner((Model.Panner.X - offset.x) % x);
            YPanner((Model.Panner.Y - offset.y) % y);
        }

        // Clipping is refreshed after every pan change.
        AngleClip();
        return true;
    }

    /// <summary>
    /// 岩板区域数据修改
    /// </summary>
    /// <param name="value"></param>
    private void SpecialSize(Vector2 value)
    {
        // Size changes for waist strips and wave bands, where Model.CellSize.Y is the thickness
        // input.
        if (Model.PavingWay == PavingWayType.Waist)
        {
            // Thickness only runs when the incoming Y differs, because it rebuilds geometry.
            if (value.y != Model.CellSize.Y)
            {
                Thickness(value.y);
            }

            // The stored size is updated after the thickness change.
            Model.CellSize = (IVector2)value;
            // A strip turned 90° tiles along tileValue.y.
            if (Mathf.Abs(Model.AngleToAttach.X) == 90)
            {
                renderer.material.SetFloat("_TillingX", tileValue.y / Model.CellSize.X * 100);
            }
            else
            {
                renderer.material.SetFloat("_TillingX", tileValue.x / Model.CellSize.X * 100);
            }

            Account(renderer.material, Model.CellSize.X / Model.Bricks[0].Size.X,
                Model.CellSize.Y / Model.Bricks[0].Size.Y);
        }
        else
        {
            // For bands, every tile renderer gets new tiling from its stored segment length.
            Renderer[] renderers = Obj.transform.GetComponentsInChildren<Renderer>();
            if (value.y != Model.CellSize.Y)
            {
                Thickness(value.y);
            }

            Model.CellSize = (IVector2)value;
            // The loop variable renderer is the tile, not the field.
            foreach (Renderer renderer in renderers)
            {
                // The segment length is read from the tile's material before the tiling is
                // written.
                float scale_x = renderer.gameObject.GetComponent<MeshRenderer>().material.mainTextureScale.x;
                renderer.material.SetFloat("_TillingX", scale_x / Model.CellSize.X * 100);
                renderer.material.mainTextureScale = new Vector2(scale_x, 1);
                Account(renderer.material, Model.CellSize.X / Model.Bricks[0].Size.X,
                    Model.CellSize.Y / Model.Bricks[0].Size.Y);
            }
        }
    }

    /// <summary>
    /// 成品截图
    /// </summary>
    /// <returns></returns>
    private Texture2D PavingCapture()
    {
        // Renders uiMat on a capture prefab and returns the image; when the prefab is missing,
        // Unity's white texture is returned.
        GameObject o = Object.Instantiate(Resources.Load<GameObject>("Line/Prefabs/PavingCapture"));
        // The fallback value in case the prefab does not load.
        Texture2D t = Texture2D.whiteTexture;
        if (o)
        {
            o.GetComponentInChildren<MeshRenderer>().material = new Material(uiMat);
            Camera camera = o.GetComponent<Camera>();
            // Captures a 512 image from the prefab's own camera.
            t = TextureHelper.ScreenCapture(ImageSizeType._512, camera);
        }

        // The temporary instance is destroyed after the capture.
        Object.Destroy(o);
        return t;
    }

    #region 铺装相关操作

    /// <summary>
    /// Sets the cell size and derives the pattern repeats (_Long, _Wide), the per-slot brick
    /// repeats and the angle-brick ratio. Waist and wave ways are handed to SpecialSize.
    /// </summary>
    [ActionName("BrickSize")]
    public void BrickSize(Vector2 value)
    {
        // A missing angle-brick size defaults to 20×20 before it is read below.
        if (Model.AngleBrickSize == null)
        {
            Model.AngleBrickSize = new IVector2(20, 20);
        }
        // x1 and y1 are the numerators of the repeat values. A StretcherBond cell of 60×30 gets y1
        // = 50, so _Long is 100/60 and _Wide 50/30, about 1.67 each.
        float x1 = 100, y1 = 100;
        string vstr = Model.PavingWay;

        // Waist and wave ways keep their own size handling.
        if (PavingWayType.Wave.Contains(vstr) || PavingWayType.Waist == vstr)
        {
            SpecialSize(value);
            return;
        }


        // Stored first, so the Account calls below use the new size.
        Model.CellSize = (IVector2)value;
        // Combined patterns base both repeats on the cell plus the angle brick, capped at 1.5
        // cells. For a cell of 60 and an angle brick of 20, the divisor is 80 and _Long is 50/80 =
        // 0.625.
        if (PavingWayType.combineSize.Contains(vstr))
        {
            if (vstr != "StarlitBond") x1 = y1 = 50;
            // angleX is the smaller of cell plus angle brick and 1.5 × cell.
            float angleX = Model.AngleBrickSize.X + value.x < value.x * 1.5f
                ? Model.AngleBrickSize.X + value.x
                : value.x * 1.5f;
            renderer.sharedMaterial.SetFloat("_Long", x1 / angleX);
            renderer.sharedMaterial.SetFloat("_Wide", y1 / angleX);
            // The angle-brick ratio is twice the angle brick over the cell, capped at 1: 20/60
            // gives 0.667, and 40/60 gives 1.
            angleX = (Model.AngleBrickSize.X / value.x) * 2 <= 1 ? (Model.AngleBrickSize.X / value.x) * 2 : 1;
            // At the cap the angle brick is reset to half the cell on each axis.
            if (angleX == 1)
            {
                Model.AngleBrickSize = new IVector2(Model.CellSize.X * 0.5f, Model.CellSize.Y * 0.5f);
            }

            renderer.sharedMaterial.SetFloat("_AngleBrickSize", angleX);
            return;
        }

        // Shared-size patterns use 50 for both numerators.
        if (PavingWayType.sharedSize.Contains(vstr))
        {
            x1 = y1 = 50;
        }
        else
        {
            // Per-pattern numerators; names not listed keep 100 and 100.
            switch (vstr)
            {
                case "StackBond":
                case "StackBondFloor":
                case "StarlitBond":
                case "KnitBond":
                case "InlayBond22":
                    break;
                case "StretcherBond":
                case "StretcherBondFloor":
                    y1 = 50;
                    break;
                case "WellBond21":
                    x1 = 33;
                    y1 = 33;
                    break;
                case "IncreaseBond":
                case "IncreaseBondFloor":
                    x1 = 100;
                    y1 = 33;
                    break;
                case "DoubleStretcherBond1":
                case "HerringBoneFloor":
                    x1 = 50;
                    y1 = 25;
                    break;
                case "DoubleStretcherBond2":
                case "AnywayBond1":
                case "AnywayBond2":
                case "AnywayBond3":
                case "AnywayBond4":
                    x1 = 50;
                    y1 = 12.5f;
                    break;
                case "FacadeBond":
                    x1 = 60;
                    y1 = 60;
                    break;
            }
        }

        // A repeat value is the numerator over the real cell size on each axis.
        renderer.sharedMaterial.SetFloat("_Long", x1 / value.x);
        renderer.sharedMaterial.SetFloat("_Wide", y1 / value.y);
        // Water-knife patterns get no per-slot brick repeats.
        if (!PavingWayType.WaterKnifes.Contains(Model.PavingWay))
        {
            // Single-brick patterns fill four slots by cycling the bricks; a cell of 60 with a
            // brick of 30 gives a repeat of 2.
            if (PavingWayType.singleBrick.Contains(Model.PavingWay))
            {
                int loop = 4;
                int index = Model.Bricks.Count;
                for (int i = 0; i < loop; i++)
                {
                    Account(i, Model.CellSize.X / Model.Bricks[i % index].Size.X, Model.CellSize.Y / Model.Bricks[i % index].Size.Y);
                }
            }
            else
            {
                for (int i = 0, count = Model.Bricks.Count; i < count; i++)
                {
                    Account(i, Model.CellSize.X / Model.Bricks[i].Size.X, Model.CellSize.Y / Model.Bricks[i].Size.Y);
                }
            }
        }

        // Angled-brick patterns cap the angle brick at half the cell width and set the ratio.
        if (PavingWayType.angleBrick.Contains(vstr))
        {
            // Above half the cell the angle brick is reduced and the ratio set to 1.
            if (Model.AngleBrickSize.X > value.x * 0.5f)
            {
                Model.AngleBrickSize = new IVector2(value.x * 0.5f, value.x * 0.5f);
                renderer.sharedMaterial.SetFloat("_AngleBrickSize", 1);
            }
            else
            {
                renderer.sharedMaterial.SetFloat("_AngleBrickSize", (Model.AngleBrickSize.X / value.x) * 2);
            }

            // The last brick in the list is the angle brick, so it takes the last slot; Bricks
            // must not be empty.
            int count = Model.Bricks.Count - 1;
            Account(count, Model.AngleBrickSize.X / Model.Bricks[count].Size.X, Model.AngleBrickSize.Y / Model.Bricks[count].Size.Y);
        }
    }

    /// <summary>
    /// Sets the angle brick and its ratio, twice the angle brick over the cell, without the cap
    /// that BrickSize applies.
    /// </summary>
    [ActionName("AngleBrickSize")]
    public void AngleBrickSize(Vector2 value)
    {
        Model.AngleBrickSize = (IVector2)value;
        string vstr = Model.PavingWay;
        // With a cell of 60 and a value of 20, x1 is 0.667.
        float x1 = value.x / Model.CellSize.X * 2;
        renderer.sharedMaterial.SetFloat("_AngleBrickSize", x1);
        // Combined patterns recompute the repeats over cell plus angle brick, with the same
        // numbers as BrickSize: 100 for StarlitBond and 50 otherwise.
        if (PavingWayType.combineSize.Contains(vstr))
        {
            // For 60 + 20, the divisor is 80.
            x1 = Model.CellSize.X + value.x;
            if (vstr == "StarlitBond")
            {
                renderer.sharedMaterial.SetFloat("_Long", 100 / x1);
                renderer.sharedMaterial.SetFloat("_Wide", 100 / x1);
            }
            else
            {
                renderer.sharedMaterial.SetFloat("_Long", 50 / x1);
                renderer.sharedMaterial.SetFloat("_Wide", 50 / x1);
            }

            // _Account is set from the first brick on renderer.material.
            renderer.material.SetFloat("_Account", Model.CellSize.X / Model.Bricks[0].Size.X);
        }
    }

    /// <summary>
    /// Sets diffuse texture slot i on the material and mirrors it to uiMat.
    /// </summary>
    [ActionName("Diffuse")]
    public void Diffuse(int i, Texture value)
    {
        renderer.material.SetTexture(PavingWayType.diffuse[i], value);
        // Wave bands also copy the texture to every renderer under Obj.
        if (PavingGenerator.IfWave(Model.PavingWay))
        {
            Renderer[] renderers = Obj.GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in renderers)
            {
                renderer.material.SetTexture(PavingWayType.diffuse[i], value);
            }
        }

        ChangeUiMat("Diffuse", i, value);
    }

    /// <summary>
    /// Normal maps are not mirrored to uiMat.
    /// </summary>
    public void MapTex(int i, Texture value)
    {
        renderer.material.SetTexture(PavingWayType.normalMaps[i], value);
    }

    /// <summary>
    /// Model.Bricks must contain index i.
    /// </summary>
    [ActionName("Metallic")]
    public void Metallic(int i, float value)
    {
        // The value goes into the model first, so saves and copies keep it.
        Model.Bricks[i].Metallic = value;
        renderer.material.SetFloat(PavingWayType.metallic[i], value);
        ChangeUiMat("Metallic", i, value);
    }

    [ActionName("Gloss")]
    public void Gloss(int i, float value)
    {
        Model.Bricks[i].Gloss = value;
        renderer.material.SetFloat(PavingWayType.gloss[i], value);
        ChangeUiMat("Gloss", i, value);
    }

    /// <summary>
    /// Updates both the seam and the angle-brick seam in the model, the material and uiMat.
    /// </summary>
    [ActionName("SeamSize")]
    public void SeamSize(float value)
    {
        Model.SeamSize = value;
        renderer.sharedMaterial.SetFloat("_SeamSize", value);
        renderer.sharedMaterial.SetFloat("_AngleBrickSeamSize", value);
        // Wave bands also update every renderer under Obj.
        if (PavingGenerator.IfWave(Model.PavingWay))
        {
            Renderer[] renderers = Obj.GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in renderers)
            {
                renderer.material.SetFloat("_SeamSize", value);
                renderer.material.SetFloat("_AngleBrickSeamSize", value);
            }
        }

        ChangeUiMat("SeamSize", 0, value);
    }

    /// <summary>
    /// Changes the pattern while keeping the variant position within singleBrick.
    /// </summary>
    [ActionName("PavingWay")]
    public void PavingWay(string value)
    {
        // IndexOf returns −1 for ways not in singleBrick, and −1 % 2 is −1 in C#, so those ways
        // take the plain branch.
        int index = PavingWayType.singleBrick.IndexOf(Model.PavingWay);
        // When the current way sits at an odd position, the new way becomes the entry right after
        // value. For example, a current way at position 1 and a value at position 2 store the
        // entry at position 3.
        if (index % 2 == 1)
        {
            // value must be in singleBrick; otherwise IndexOf gives −1 and entry 0 is used.
            index = PavingWayType.singleBrick.IndexOf(value) + 1;
            Model.PavingWay = PavingWayType.singleBrick[index];
        }
        else
        {
            Model.PavingWay = value;
        }
        // The shader is looked up from value itself, not from the stored way.
        renderer.material.shader = Shader.Find("Paving/" + value);
        // Loads any templates the new pattern needs before the UI copy takes the shader.
        ChangeWay(value);
        ChangeUiMat("PavingWay", 0, renderer.material.shader);
        // The repeat values are recomputed for the new pattern.
        BrickSize((Vector2)Model.CellSize);
    }

    /// <summary>
    /// Stores the seam color and applies it to the material, to band renderers and to uiMat.
    /// </summary>
    [ActionName("SeamColor")]
    public void SeamColor(Color value)
    {
        // The model stores its own color type.
        Model.SeamColor = (IColor)value;
        renderer.material.SetColor("_SeamColor", value);
        if (PavingGenerator.IfWave(Model.PavingWay))
        {
            Renderer[] renderers = Obj.GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in renderers)
            {
                renderer.material.SetColor("_SeamColor", value);
            }
        }

        ChangeUiMat("SeamColor", 0, value);
    }

    /// <summary>
    /// Sets the pattern rotation in degrees.
    /// </summary>
    [ActionName("Angle")]
    public void Angle(float value)
    {
        // Waist and wave areas keep thickness in Model.Angle, so rotation is ignored for them.
        if (Model.PavingWay == PavingWayType.Waist || PavingWayType.Wave.Contains(Model.PavingWay)) return;
        Model.Angle = value;
        renderer.material.SetFloat("_Angle", value);
    }

    /// <summary>
    /// Sets the horizontal pan in the model and the material.
    /// </summary>
    [ActionName("XPanner")]
    public void XPanner(float value)
    {
        // The vertical pan is kept.
        Model.Panner = (IVector2)new Vector2(value, Model.Panner.Y);
        renderer.material.SetFloat("_XPanner", value);
    }

    [ActionName("YPanner")]
    public void YPanner(float value)
    {
        Model.Panner = (IVector2)new Vector2(Model.Panner.X, value);
        renderer.material.SetFloat("_YPanner", value);
    }

    /// <summary>
    /// Sets _select on uiMat only; the renderer's material is not touched.
    /// </summary>
    [ActionName("SelectBrick")]
    public void SelectBrick(int index)
    {
        // No effect before selection has created uiMat.
        if (uiMat == null)
        {
            return;
        }

        uiMat.SetFloat("_select", index);
    }

    /// <summary>
    /// 替换瓷砖
    /// </summary>
    /// <param name="value"></param>
    [ActionName("ChangeBrick")]
    public void ChangeBrick(int index, GoodsItem value)
    {
        // Loads the chosen brick's material by StyleId and applies it in the completion callback;
        // progress reports are ignored.
        AssetHelper.Load(HousePlanHelper.Plan.Id, value.StyleId,
            delegate (AssetStatus status, float progress) { },
            delegate (UnityEngine.Object assetObject)
            {
                Material mat = (Material)assetObject;
                // Only a loaded material with a main texture is applied.
                if (mat != null && mat.mainTexture != null)
                {
                    Vector2 vector;
                    // Metallic comes from _Metallic when that keyword is enabled and is 0
                    // otherwise; gloss always comes from _Glossiness.
                    if (mat.IsKeywordEnabled("_Metallic"))
                    {
                        vector = new Vector2(mat.GetFloat("_Metallic"), mat.GetFloat("_Glossiness"));
                    }
                    else
                    {
                        vector = new Vector2(0, mat.GetFloat("_Glossiness"));
                    }

                    // Single-brick patterns put the new brick in all four slots and reduce the
                    // model to that one brick.
                    if (PavingWayType.singleBrick.Contains(Model.PavingWay))
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            Diffuse(i, mat.mainTexture);
                            MapTex(i, mat.GetTexture("_BumpMap"));
                            Effect(i, vector);
                            Account(i, Model.CellSize.X / value.Size.X, Model.CellSize.Y / value.Size.Y);
                        }

                        // Bricks is cleared and refilled after the slot loop, so the list ends
                        // with a single entry.
                        Model.Bricks.Clear();
                        Model.Bricks.Add(new Brick()
                        {
                            Id = value.Id,
                            Size = value.Size,
                            StyleId = value.StyleId,
                            Name = value.Name,
                            Bundle = value.Bundle
                        });
                    }
                    else
                    {
                        Diffuse(index, mat.mainTexture);
                        MapTex(index, mat.GetTexture("_BumpMap"));
                        Effect(index, vector);
                        // Wave bands set the repeats on every renderer, with thickness × 100 as
                        // the Y input.
                        if (PavingWayType.Wave.Contains(Model.PavingWay))
                        {
                            Renderer[] renderers = Obj.GetComponentsInChildren<Renderer>();
                            foreach (Renderer renderer in renderers)
                            {
                                Account(renderer.material, Model.CellSize.X / value.Size.X,
                                    Model.Angle * 100 / value.Size.Y);
                            }
                        }
                        else
                        {
                            Account(index, Model.CellSize.X / value.Size.X, Model.CellSize.Y / value.Size.Y);
                        }

                        // The brick at index is replaced in the model; the index must already
                        // exist.
                        Model.Bricks[index] = new Brick()
                        {
                            Id = value.Id,
                            Size = value.Size,
                            StyleId = value.StyleId,
                            Name = value.Name,
                            Bundle = value.Bundle
                        };
                    }
                }
            });
    }


    /// <summary>
    /// 抬高
    /// </summary>
    [ActionName("Raise")]
    public void Raise(float value)
    {
    }

    /// <summary>
    /// Turns the pattern by 45°, wrapping at 360, so 315 becomes 0. Angle ignores this for waist
    /// and wave areas.
    /// </summary>
    [ActionName("Rotate")]
    public void Rotate()
    {
        float angle = (Model.Angle + 45) % 360;
        Angle(angle);
    }

    /// <summary>
    /// Deletes through the manager after closing the panel.
    /// </summary>
    [ActionName("Delete")]
    public void Delete()
    {
        // Ignored while an area is being dragged.
        if (AreaDraw.draging) return;
        ViewHelper.Close();
        Singleton<PavingAreaManager>.Instance.ExecuteDelete(Model);
    }

    /// <summary>
    /// Unselects every non-wave area, this one included, and rebuilds uiMat.
    /// </summary>
    [ActionName("Close")]
    public void Close()
    {
        // An empty id matches no area.
        SelectCheck(string.Empty);
    }

    /// <summary>
    /// 厚度设置
    /// </summary>
    public void Thickness(float value)
    {
        // Input is scaled by 0.01, so 15 becomes 0.15. A negative stored thickness keeps the sign.
        value = 0.01f * value;
        if (Model.Angle < 0) value = -value;
        // Waist strips are resized by the generator by the difference from the old thickness.
        if (PavingWayType.Waist == Model.PavingWay)
        {
            Singleton<PavingGenerator>.Instance.WaistThicknessChange(this, value - Model.Angle);
            Model.Angle = value;
        }
        else
        {
            // For bands, the parent's list decides which bands must move.
            PavingAreaController attachC = Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][Model.AttachId];
            // Bands after this one are offset by its thickness, so the rebuild starts here.
            int index = attachC.waves.IndexOf(Model);
            // When the check returns true, the rebuild starts from the first band.
            if (Singleton<PavingGenerator>.Instance.WaveThicknessCheck(attachC, value - Model.Angle))
            {
                index = 0;
            }

            Model.Angle = value;
            // Rebuilds this band and every later one in order. With three bands, changing the
            // second rebuilds the second and third.
            for (; index < attachC.waves.Count; index++)
            {
                PavingAreaController pavingAreaC =
                    Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][attachC.waves[index].Id];

                pavingAreaC.ManualUpdateWave();
            }
        }
    }

    /// <summary>
    /// 按制定对齐
    /// </summary>
    [ActionName("Alignment")]
    public void Alignment(int i)
    {
        // Positions 1 to 9 form a 3×3 grid; on walls they are remapped by the paving camera's yaw,
        // and 5 is never remapped.
        if (PavingGenerator.State == AreaState.wall)
        {
            // At 90° the grid turns a quarter: the top row 1, 2, 3 maps to 7, 4, 1.
            if (CameraControl.Instance.GetCamera(CameraView.PavingView).transform.localEulerAngles.y == 90)
            {
                switch (i)
                {
                    case 1:
                        i = 7;
                        break;
                    case 2:
                        i = 4;
                        break;
                    case 3:
                        i = 1;
                        break;
                    case 4:
                        i = 8;
                        break;
                    case 6:
                        i = 2;
                        break;
                    case 7:
                        i = 9;
                        break;
                    case 8:
                        i = 6;
                        break;
                    case 9:
                        i = 3;
                        break;
                }
            }
            else if (CameraControl.Instance.GetCamera(CameraView.PavingView).transform.localEulerAngles.y == 180)
            {
                // At 180° each position swaps with its opposite through 5: 1 with 9, 2 with 8, 3
                // with 7, 4 with 6.
                switch (i)
                {
                    case 1:
                        i = 9;
                        break;
                    case 2:
                        i = 8;
                        break;
                    case 3:
                        i = 7;
                        break;
                    case 4:
                        i = 6;
                        break;
                    case 6:
                        i = 4;
                        break;
                    case 7:
                        i = 3;
                        break;
                    case 8:
                        i = 2;
                        break;
                    case 9:
                        i = 1;
                        break;
                }
            }
            else if (CameraControl.Instance.GetCamera(CameraView.PavingView).transform.localEulerAngles.y == 270)
            {
                // At 270° the grid turns a quarter the other way: 1 maps to 3, 3 to 9, 9 to 7 and
                // 7 to 1.
                switch (i)
                {
                    case 1:
                        i = 3;
                        break;
                    case 2:
                        i = 6;
                        break;
                    case 3:
                        i = 9;
                        break;
                    case 4:
                        i = 2;
                        break;
                    case 6:
                        i = 8;
                        break;
                    case 7:
                        i = 1;
                        break;
                    case 8:
                        i = 4;
                        break;
                    case 9:
                        i = 7;
                        break;
                }
            }
        }

        // Position 5 clears the pan on both axes.
        if (i == 5) //默认对齐
        {
            XPanner(0);
            YPanner(0);
        }
        else
        {
            // Other positions take the matching extreme point of the outline in tile-normalized
            // units and align the pattern to it.
            Vector2[] points = Helper.Vec3ToVec2(new List<Vector3>(meshVertex)).ToArray();
            Vector2 max = MyMathf.ExtremePoint(points, i);
            // AreaAlignment converts the point back to plan units with tileValue.
            AreaAlignment(max);
        }

        // Clipping follows the new pan.
        AngleClip();
    }

    /// <summary>
    /// 铺装方向手动设置
    /// </summary>
    /// <param name="offset"></param>
    /// <param name="align"></param>
    [ActionName("Tuning")]
    public void Tuning(Vector2 offset, bool align)
    {
        // Nudges the pan or moves the area by offset × 0.001; on walls the offset is first turned
        // to match the area's orientation.
        if (PavingGenerator.State == AreaState.wall)
        {
            // Y = 90 flips both components; X = 90 and X = −90 swap the axes with opposite signs.
            if (Model.AngleToAttach.Y == 90)
            {
                offset = -offset;
            }
            else if (Model.AngleToAttach.X == 90)
            {
                // (x, y) becomes (y, −x).
                offset = new Vector2(offset.y, -offset.x);
            }
            else if (Model.AngleToAttach.X == -90)
            {
                offset = new Vector2(-offset.y, offset.x);
            }
        }

        // In pan mode only one axis moves; a zero x means the nudge is vertical. An offset of
        // (0,5) lowers Panner.Y by 0.005.
        if (align) //默认对齐
        {
            // Any non-zero x moves x only, even when y is also non-zero.
            if (offset.x == 0)
            {
                YPanner(Model.Panner.Y - offset.y * 0.001f);
            }
            else
            {
                XPanner(Model.Panner.X - offset.x * 0.001f);
            }
        }
        else
        {
            // The first area is not moved.
            if (Model == Singleton<PavingAreaManager>.Instance.firstArea) return;
            // AreaMove also shifts the pan and rebuilds the mesh.
            AreaMove(offset * 0.001f);
        }
    }

    /// <summary>
    /// 个人保存
    /// </summary>
    [ActionName("Save")]
    public void Save()
    {
        // Saves the current pattern as a personal asset, with its config and a preview image.
        PavingConfig pavingConfig = new PavingConfig(Model);
        // Each brick is listed as its StyleId followed by ",1", in brick order.
        string[] members = new string[Model.Bricks.Count];
        for (int i = 0, count = Model.Bricks.Count; i < count; i++)
        {
            members[i] = Model.Bricks[i].StyleId + ",1";
        }

        // The preview is captured before the dialog opens, from uiMat.
        Texture2D tex = PavingCapture();
        // Runs only when the dialog's save button is pressed.
        UnityAction action = () =>
        {
            // An empty name falls back to the pattern's display name.
            if (string.IsNullOrEmpty(MessageBoxView.Instance.input.TextContent))
            {
                MessageBoxView.Instance.input.TextContent = Singleton<PavingAreaManager>.Instance.GetPavingWay(Model.PavingWay);
            }

            string vstr = Model.PavingWay;
            // Water-knife patterns are saved as WaterKnife2 when a base map is set and as
            // WaterKnife otherwise.
            if (PavingWayType.WaterKnifes.Contains(vstr))
            {
                if (Model.BaseMap != null)
                {
                    vstr = "WaterKnife2";
                }
                else
                {
                    vstr = "WaterKnife";
                }
            }
            // The cell size goes in x and y, with z fixed at 1.
            AssetHelper.SubmitPavingAsset(MessageBoxView.Instance.input.TextContent, tex, Model.BaseMap,
                "CZPH", vstr,
                new Vector3(Model.CellSize.X, Model.CellSize.Y, 1), members, pavingConfig);
        };
        // The dialog is pre-filled with the pattern's display name.
        MessageBoxView.DisplayWithInput(MessageInfoStr.Paving_Save,
            Singleton<PavingAreaManager>.Instance.GetPavingWay(Model.PavingWay),
            MessageInfoStr.Save, MessageInfoStr.Cancel, string.Empty, action);
    }

    /// <summary>
    /// Switches the groove shader on or off; turning it off reloads the pattern's own material.
    /// </summary>
    [ActionName("GrooveActive")]
    public void GrooveActive(bool active)
    {
        if (active)
        {
            // Highlight materials are rebuilt before the shader changes.
            if(selected) Obj.GetComponent<HighlightableObject>().ReinitMaterials();
            // The groove shader uses the H and V normal textures and a white groove color.
            renderer.material.shader = Shader.Find("Paving/MultiStackBondDap");
            Texture2D tex = Resources.Load<Texture2D>("Paving/Texture/H");
            renderer.material.SetTexture("_DapNormalMap1", tex);
            tex = Resources.Load<Texture2D>("Paving/Texture/V");
            renderer.material.SetTexture("_DapNormalMap2", tex);
            renderer.material.SetColor("_DapColor", Color.white);
            // A default groove is created when none exists, and only then is its width set, since
            // GrooveWidth writes Model.Groove.
            if (Model.Groove == null)
            {
                Model.Groove = new Groove() { Type = 0, Horizontal = 0, Vertical = 0, Interval = 0 };
                GrooveWidth(0);
            }
        }
        else if(Model.Groove!=null&&!active)
        {
            // Clearing the groove reloads the material named by the current way, as a fresh copy
            // with its shader looked up by name.
            Model.Groove = null;
            Material mat= Resources.Load<Material>("Paving/Materials/" + Model.PavingWay);
            renderer.material= new Material(mat);
            renderer.material.shader=Shader.Find(mat.shader.name);
        }
    }

    /// <summary>
    /// Model.Groove must exist, so GrooveActive(true) has to run first; GroovePaving does this.
    /// </summary>
    [ActionName("GrooveHorizontalSubsection")]
    public void GrooveHorizontalSubsection(int value)
    {
        renderer.material.SetFloat("_RatioX", value);
        // The material is updated before the model.
        Model.Groove.Horizontal = value;
    }

    [ActionName("GrooveVerticalSubsection")]
    public void GrooveVerticalSubsection(int value)
    {
        renderer.material.SetFloat("_RatioY", value);
        Model.Groove.Vertical = value;
    }

    /// <summary>
    /// Sets the groove width in the material and the model; Model.Groove must not be null.
    /// </summary>
    [ActionName("GrooveWidth")]
    public void GrooveWidth(float value)
    {
        renderer.material.SetFloat("_DapSeam", value);
        Model.Groove.Interval = value;
    }

    [ActionName("GrooveType")]
    public void GrooveType(int type)
    {
    }
    #endregion
}
