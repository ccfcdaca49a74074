/*
 * Keeps a set of editable built models made from ProBuilder shapes, each a BuiderModelController
 * in models, and works on one of them at a time through currentModel. CreatModel or UploadPoly
 * chooses that model; CreatePro, AddLofting, Copy and Boolean add shapes to its polys; the Axis
 * methods move, rotate or scale whole objects or selected vertices and then call ToMesh followed
 * by Refresh. Flat areas live in currentModel.areas. Two shared point lists, Outline and
 * AllVertexList, feed snapping and drag checks. DragAction checks each area drag and rolls it back
 * through DragMove when a rule fails. Init must run first, since it creates the dictionary and
 * both lists that the other methods fill.
 */
using Lanvafen.HouseBox.Models;
using System.Collections.Generic;
using UnityEngine;
using ProBuilder2.Common;
using ProBuilder2.MeshOperations;
using System;
using Lanvafen.MelvoVio.Models;
using IVector2 = Lanvafen.HouseBox.Models.IVector2;

/// <summary>
/// Singleton manager. Almost every method reads currentModel without checking it, so one of
/// CreatModel, ReBuildModel or UploadPoly has to set it before any shape, area or drag call.
/// </summary>
public class BuiderModelManager : Singleton<BuiderModelManager>
{
    #region 字段
    /// <summary>
    /// The model being edited. It is set by CreatModel (through ReBuildModel for a reused one) and
    /// by UploadPoly, and is read directly by the shape, area and drag methods.
    /// </summary>
    public BuiderModelController currentModel;
    public ModelController modelController;
    /// <summary>
    /// Keyed by each model root's GameObject name: a fresh GUID in CreatModel, asset.Id in
    /// UploadPoly. The attachId each value carries is the other key, which ReBuildModel and
    /// FindCeiling look up.
    /// </summary>
    public Dictionary<string, BuiderModelController> models;
    public GameObject pointPrefab;//参照柱预制
    
    /// <summary>
    /// Template only; AddArea gives every area its own new Material built from it, so changing one
    /// area's material leaves the others and this template unchanged.
    /// </summary>
    Material areaMat;//区域的材质
    public Material wallMat; //墙的材质
    #endregion

    /// <summary>
    /// Creates the models dictionary and both vertex lists; Outline, AllVertexList and models stay
    /// null until this runs. Resources.Load returns null for a missing path rather than throwing,
    /// so a wrong resource path shows up later as a null material or prefab.
    /// </summary>
    protected override void Init()
    {
        models = new Dictionary<string, BuiderModelController>();

        wallMat = Resources.Load<Material>("Line/Materials/wall");
        areaMat = Resources.Load<Material>("Line/Materials/roommask");
        Outline = new List<Vector2>();
        AllVertexList = new List<Vector2>();
        pointPrefab = Resources.Load<GameObject>("Line/Prefabs/quad");
    }

    #region (创建模型类函数)创建模型
    /// <summary>
    /// Reuses the model already attached to id, or else makes a new empty root. In both cases
    /// currentModel ends up pointing at the returned root. The center argument is only applied when
    /// a new root is made; a reused model keeps its place.
    /// </summary>
    public GameObject CreatModel(string id, Vector3 center)
    {
        GameObject assetsObject;
        if (ReBuildModel(id))
        {
            assetsObject = currentModel.model;
            // GetComponentsInChildren includes the root itself, hence the explicit exclusion of
            // assetsObject below.
            Transform[] ts = assetsObject.GetComponentsInChildren<Transform>();
            foreach (Transform t in ts)
            {
                // Every descendant except the root and those carrying pb_Object goes to the goods
                // layer and gets a MeshCollider if it has none, so running this twice adds no
                // second collider.
                if (t.gameObject != assetsObject && !t.gameObject.GetComponent<pb_Object>())
                {
                    t.gameObject.layer = GlobalValue.layerToGoods;
                    MeshCollider mesh = t.GetComponent<MeshCollider>();
                    if (mesh == null)
                    {
                        mesh = t.gameObject.AddComponent<MeshCollider>();
                    }
                }
            }
            return assetsObject;
        }
        else
        {
            // The root is named by a fresh GUID, and that name is the models key; the id passed in
            // is stored as the attachId that ReBuildModel searches for next time.
            assetsObject = new GameObject(GUIDUtility.GUID);
            assetsObject.AddComponent<BasicItemComponent>();
            models.Add(assetsObject.name, new BuiderModelController(assetsObject, id));
            // Parent is set before localPosition, so center is read in ProBuilderParent's space.
            assetsObject.transform.parent = DataController.Instance.ProBuilderParent;
            assetsObject.transform.localPosition = center;

            currentModel = models[assetsObject.name];
        }
        
        return assetsObject;
    }

    /// <summary>
    /// Clears the shared snap and outline points; OutlineBorder, UpdateAllvertexList, AddArea and
    /// AllVertexAdd build them up again in the next session.
    /// </summary>
    internal void EndEditor()
    {
        AllVertexList.Clear();
        Outline.Clear();
    }

    /// <summary>
    /// 再次修改模型
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private bool ReBuildModel(string id)
    {
        // Linear search by attachId rather than by key. The first match in dictionary enumeration
        // order wins, and the match is made current as a side effect before true is returned.
        foreach (BuiderModelController modelController in models.Values)
        {
            if (modelController.attachId == id)
            {
                currentModel = modelController;
                return true;
            }
        }
        return false;
    }
    #endregion

    #region (设置本体属性类函数)改变类型：中空或实心
    /// <summary>
    /// Looks up the shape by id in currentModel.polys and sets its Type to the enum's zero value
    /// unless it already has it. Only the data changes here; no mesh is rebuilt.
    /// </summary>
    public void ChangeType(string id)
    {
        LowPoly poly = currentModel.polys[id].poly;

        if (poly.Type == 0)
        {
            return;
        }
        else
        {
            poly.Type = 0;
        }
        
    }
    #endregion

    #region (设置生成体类函数)创建：结构体，材料，多边形
    /// <summary>
    /// 添加本体处理统一处理
    /// </summary>
    public void AddPoly(LowPoly poly, pb_Object obj)
    {
        // Registers the shape under poly.Id and renames the GameObject to that id. Copy, Delete
        // and Boolean later find the entry through pb.name, so the name and the key must stay
        // equal.
        currentModel.polys.Add(poly.Id, new LowPolyController(poly, obj, PolygonType.Builder));
        obj.transform.parent = currentModel.model.transform;

        obj.name = poly.Id;
        // Empty "vertex" and "edge" children are attached. Copy and Boolean add the same pair, so
        // every shape made through these paths carries both.
        GameObject vertex = new GameObject("vertex");
        vertex.transform.parent = obj.transform;
        vertex = new GameObject("edge");
        vertex.transform.parent = obj.transform;
        obj.gameObject.layer = GlobalValue.layerToGoods;
    }

    /// <summary>
    /// 根据电镀的guid和输入的载入位置;
    /// 创建对应的代码编辑器
    /// </summary>
    /// <param name="guid"></param>
    /// <param name="_3DWorldPos"></param>
    /// <returns></returns>
    internal pb_Object CreatePro(string guid, Vector3 _3DWorldPos, int id)
    {
        // The id picks the primitive from CodeGeoEnum. The chosen creator returns the pb_Object
        // and fills poly through ref. With an id matching no case, both stay null when they reach
        // AddPoly.
        pb_Object result = null;
        LowPoly poly = null;
        switch (id)
        {
            case (int)CodeGeoEnum.ProCube:
                result = GeometryCreater.CreatCube(guid, _3DWorldPos, id, ref poly);
                break;
            case (int)CodeGeoEnum.ProStair:
                result = GeometryCreater.CreatStair(guid, _3DWorldPos, id, ref poly);
                break;
            case (int)CodeGeoEnum.ProPrism:
                result = GeometryCreater.CreatPrism(guid, _3DWorldPos, id, ref poly);
                break;
            case (int)CodeGeoEnum.ProCylinder:
                result = GeometryCreater.CreatCylinder(guid, _3DWorldPos, id, ref poly);
                break;
            case (int)CodeGeoEnum.ProPipe:
                result = GeometryCreater.CreatPipe(guid, _3DWorldPos, id, ref poly);
                break;
            case (int)CodeGeoEnum.ProCone:
                result = GeometryCreater.CreatCone(guid, _3DWorldPos, id, ref poly);
                break;
            case (int)CodeGeoEnum.ProArch:
                result = GeometryCreater.CreatArch(guid, _3DWorldPos, id, ref poly);
                break;
            case (int)CodeGeoEnum.ProIcosphere:
                result = GeometryCreater.CreatIcosphere(guid, _3DWorldPos, id, ref poly);
                break;
            case (int)CodeGeoEnum.ProTorus:
                result = GeometryCreater.CreatTorus(guid, _3DWorldPos, id, ref poly);
                break;
        }
        AddPoly(poly, result);
        return result;
    }
    #endregion
    #region 代建类控制方法
    /// <summary>
    /// 获取当位置存放的全部轮廓信息
    /// </summary>
    /// <returns></returns>
    public List<GameObject> GetPolyObjs(GameObject obj)
    {
        // Collects the GameObject of every shape in currentModel, then removes obj if it is one of
        // them. A null or foreign obj leaves the full list.
        List<GameObject> results = new List<GameObject>();
        foreach (LowPolyController poly in currentModel.polys.Values)
        {
            results.Add(poly.model.gameObject);
        }
        if (results.Contains(obj))
        {
            results.Remove(obj);
        }
        return results;
    }
    #endregion

    #region (代建类控制方法)移动，缩放
    /// <summary>
    /// Adds pos to the world position, so pos is a delta and not a target; AxisMoveObjs applies the
    /// same delta to each object in a list.
    /// </summary>
    public void AxisMoveObj(pb_Object pb,Vector3 pos)
    {
        pb.transform.position += pos;
    }
    public void AxisMoveObjs(List<GameObject> objs, Vector3 pos)
    {
        foreach (GameObject obj in objs)
        {
            obj.transform.position += pos;
        }
    }
    #endregion
    #region (代建类控制方法)旋转，中心，偏移
    /// <summary>
    /// Only one axis is used per call, checked in the order x, y, z. Offset (10, 5, 0) turns 10
    /// degrees about world X through center and ignores y. An all-zero offset falls through to a
    /// 0-degree turn about Z.
    /// </summary>
    public void AxisRotateObj(pb_Object target, Vector3 center, Vector3 offset)
    {
        if (offset.x != 0)
        {
            target.transform.RotateAround(center, Vector3.right, offset.x);
        }
        else if (offset.y != 0)
        {
            target.transform.RotateAround(center, Vector3.up, offset.y);
        }
        else
        {
            target.transform.RotateAround(center, Vector3.forward, offset.z);
        }        
    }
    public void AxisRotateObjs(List<GameObject> targets, Vector3 center, Vector3 offset)
    {
        // GetComponent<pb_Object> is read for each GameObject and passed on as it is, so every
        // target is expected to carry one.
        pb_Object target;
        foreach (GameObject obj in targets)
        {
            target = obj.GetComponent<pb_Object>();
            AxisRotateObj(target, center, offset);
        }
    }
    #endregion
    #region (代建类控制方法)缩放，中心，偏移
    /// <summary>
    /// 物体自心缩放法
    /// </summary>
    /// <param name="pb"></param>
    /// <param name="offset"></param>
    public void AxisScaleObj(pb_Object pb, Vector3 offset)
    {
        // The offset is a factor per axis and not a delta: (1,1,1) leaves the scale unchanged, and
        // (2,1,1) doubles x. The position is untouched, so the object grows about its own pivot.
        pb.transform.localScale = new Vector3(
               pb.transform.localScale.x * offset.x,
               pb.transform.localScale.y * offset.y,
               pb.transform.localScale.z * offset.z);
    }
    /// <summary>
    /// Scales each object about the shared center: its scale is multiplied, and its offset from
    /// center is multiplied the same way. With center (0,0,0), an object at (2,1,0) and offset
    /// (2,1,1), it ends at (4,1,0) with its x scale doubled.
    /// </summary>
    public void AxisScaleObjs(List<GameObject> objs, Vector3 center, Vector3 offset)
    {
        foreach (GameObject obj in objs)
        {
            obj.transform.localScale = new Vector3(
                obj.transform.localScale.x * offset.x,
                obj.transform.localScale.y * offset.y,
                obj.transform.localScale.z * offset.z);
            obj.transform.position = ScalePos(obj.transform.position - center, offset) + center;
        }
    }
    /// <summary>
    /// Component-wise product, the same result as Vector3.Scale.
    /// </summary>
    private Vector3 ScalePos(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }
    #endregion
    #region (代建类控制方法)挤出缩放
    //平移
    public void AxisMoveFace(pb_Object pb, Vector3 offset)
    {
        // Divides the offset by the object's local scale before translating vertices, which are
        // stored unscaled. With localScale.x = 2 and offset.x = 1, the vertices move 0.5 local
        // units, which is 1 scaled unit. Rotation is not taken into account.
        offset = new Vector3(
            1.0f / pb.transform.localScale.x * offset.x,
            1.0f / pb.transform.localScale.y * offset.y,
            1.0f / pb.transform.localScale.z * offset.z);
        // Moves every vertex index listed in SelectedTriangles. ToMesh then
        // Refresh(RefreshMask.All) must follow, in that order, for the edit to appear in the Unity
        // mesh and its normals and UVs.
        pb_Object_Utility.TranslateVertices(pb, pb.SelectedTriangles, offset);
        pb.ToMesh();
        pb.Refresh(RefreshMask.All);
    }

    // 伸缩
    public void AxisScaleFace(UnitySelection currentSelection, List<Vector3> dirs, Vector3 offset)
    {
        // dirs holds one direction per face vertex, matched by position to face.distinctIndices.
        // It needs at least as many entries as there are distinct indices. ScaleOffset turns each
        // entry into a world shift.
        List<Vector3> ss = new List<Vector3>();
        for (int i = 0, n = dirs.Count; i < n; ++i)
        {
            ss.Add(ScaleOffset(dirs[i], offset));
        }
        for (int i = 0, n = currentSelection.face.distinctIndices.Length; i < n; ++i)
        {
            // Each vertex is moved on its own call because each one gets a different shift; the
            // world variant applies ss[i] in world units.
            pb_Object_Utility.TranslateVertices_World(currentSelection.pb, new int[] { currentSelection.face.distinctIndices[i] }, ss[i]);
        }
        currentSelection.pb.ToMesh();
        currentSelection.pb.Refresh(RefreshMask.All);
    }

    // 旋转
    public void AxisRotateFace(UnitySelection currentSelection, Vector3 center, Vector3 offset)
    {
        // Collects the face's vertices relative to center, rotates them with a single-axis matrix
        // from MyMathf, and moves each vertex by the difference between its new and old positions.
        List<Vector3> positions = new List<Vector3>();
        for (int i = 0, n = currentSelection.face.distinctIndices.Length; i < n; ++i)
        {
            positions.Add(currentSelection.pb.vertices[currentSelection.face.distinctIndices[i]] - center);
        }
        if (offset.x != 0)
        {
            for (int i = 0, n = positions.Count; i < n; ++i)
            {
                // Degrees become radians with the sign flipped: an offset of 90 becomes -π/2
                // before it is handed to MyMathf.
                positions[i] = MyMathf.RotateRoundX(-offset.x * Mathf.PI / 180f) * positions[i];
            }
        }
        else if (offset.y != 0)
        {
            for (int i = 0, n = positions.Count; i < n; ++i)
            {
                positions[i] = MyMathf.RotateRoundY(-offset.y * Mathf.PI / 180f) * positions[i];
            }
        }
        else
        {
            for (int i = 0, n = positions.Count; i < n; ++i)
            {
                positions[i] = MyMathf.RotateRoundZ(-offset.z * Mathf.PI / 180f) * positions[i];
            }
        }
        // The shift is the target minus the vertex's current position. Each call moves only index
        // i, so the other entries in pb.vertices still hold the values the positions list was
        // built from.
        for (int i = 0, n = currentSelection.face.distinctIndices.Length; i < n; ++i)
        {
            pb_Object_Utility.TranslateVertices_World(currentSelection.pb, new int[] { currentSelection.face.distinctIndices[i] }, positions[i] + center - currentSelection.pb.vertices[currentSelection.face.distinctIndices[i]]);
        }
        currentSelection.pb.ToMesh();
        currentSelection.pb.Refresh(RefreshMask.All);
    }

    /// <summary>
    /// 响应缩放操作之后点的偏移量和旋转操作刚好不同。请只传1，1，1 或者变化的量
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    private Vector3 ScaleOffset(Vector3 a, Vector3 b)
    {
        // Subtracting one turns a scale factor into a shift: b = (1,1,1) gives no movement. With a
        // = (2,0,-1) and b = (1.5,1,2) the result is (1,0,-1).
        return new Vector3(a.x * (b.x - 1), a.y * (b.y - 1), a.z * (b.z - 1));
    }

    /// <summary>
    /// Extrudes each selected face on its own, by a distance of 0. The new faces sit exactly on the
    /// old ones until a later move pulls them out.
    /// </summary>
    public void ShiftExtrude(pb_Object selection)
    {
        pb_Extrude.Extrude(selection, selection.SelectedFaces, ExtrudeMethod.IndividualFaces, 0);

        selection.ToMesh();
        selection.Refresh(RefreshMask.All);
    }
    #endregion
    #region (代建类控制方法)挤出平移
    public void AxisMoveEdge(pb_Object pb, Vector3 offset)
    {
        // Unlike AxisMoveFace, the offset is passed without dividing by local scale, so it acts in
        // the mesh's unscaled units.
        pb_Object_Utility.TranslateVertices(pb, pb.SelectedTriangles, offset);
        pb.ToMesh();
        pb.Refresh(RefreshMask.All);
    }

    public void AxisScaleEdge(UnitySelection currentSelection, List<Vector3> dirs, Vector3 offset)
    {
        // Same scheme as AxisScaleFace, but the vertices come from pb.SelectedTriangles, and dirs
        // must line up with that array by position.
        List<Vector3> ss = new List<Vector3>();
        for (int i = 0, n = dirs.Count; i < n; ++i)
        {
            ss.Add(ScaleOffset(dirs[i], offset));
        }
        for (int i = 0, n = currentSelection.pb.SelectedTriangles.Length; i < n; ++i)
        {
            pb_Object_Utility.TranslateVertices_World(currentSelection.pb, new int[] { currentSelection.pb.SelectedTriangles[i] }, ss[i]);
        }
        currentSelection.pb.ToMesh();
        currentSelection.pb.Refresh(RefreshMask.All);
    }
    #endregion
    #region (代建类控制方法)顶点
    public void AxisMoveVertex(pb_Object pb, Vector3 offset)
    {
        // Same steps as AxisMoveEdge, with no scale compensation.
        pb_Object_Utility.TranslateVertices(pb, pb.SelectedTriangles, offset);
        pb.ToMesh();
        pb.Refresh(RefreshMask.All);
    }
    #endregion

    #region (代建类控制方法=模型操作)
    public void PolyModelEvent(PolyModelEventType type,List<pb_Object> objs)
    {
        // AllShow ignores objs and reveals every shape of currentModel. The three boolean types
        // share one path and differ only in the type passed on; the object Boolean returns is
        // dropped here.
        switch (type)
        {
            case PolyModelEventType.AllShow:
                Show();
                break;
            case PolyModelEventType.boolean_Union:
            case PolyModelEventType.boolean_Intersection:
            case PolyModelEventType.boolean_Subtract:
                Boolean(objs, type);
                break;
            case PolyModelEventType.Copy:
                Copy(objs);
                break;
            case PolyModelEventType.Delete:
                Delete(objs);
                break;
            case PolyModelEventType.Hide:
                Hide(objs);
                break;
            case PolyModelEventType.Lock:
                break;
            case PolyModelEventType.Ruler:
                break;
            case PolyModelEventType.Shrink:
                break;
        }
    }

    /// <summary>
    /// 复制
    /// </summary>
    /// <param name="objs"></param>
    public void Copy(List<pb_Object> objs)
    {
        foreach (pb_Object pb in objs)
        {
            // Each entry is copied through Copy(pb_Object), so each one gets its own new id and
            // registry entry.
            Copy(pb);
        }
    }
    public void Copy(pb_Object pb)
    {
        // Clones the mesh, then builds new shape data under a fresh GUID. The source entry is
        // found by pb.name, which AddPoly set to the id. The world pose is copied after parenting,
        // so the copy lands where the source stands.
        pb_Object result = pb_Object.InitWithObject(pb);
        LowPoly poly = currentModel.polys[pb.name].poly;
        LowPoly poly2 = Copy(poly);
        result.name = poly2.Id;
        result.gameObject.layer = GlobalValue.layerToGoods;
        result.gameObject.AddComponent<MeshCollider>();
        currentModel.polys.Add(result.name, new LowPolyController(poly2, result, PolygonType.Builder));
        result.transform.parent = currentModel.model.transform;
        result.transform.position = pb.transform.position;
        result.transform.rotation = pb.transform.rotation;
        result.transform.localScale = pb.transform.localScale;
        GameObject child = new GameObject("vertex");
        child.transform.parent = result.transform;
        child = new GameObject("edge");
        child.transform.parent = result.transform;
        
    }

    public LowPoly Copy(LowPoly poly)
    {
        LowPoly result = null;
        // Builds a new instance of the same concrete type under a fresh GUID, copying Position,
        // Rotation, Scale and that type's own parameters. Types not listed, such as the lofting
        // ones that LoftingTrack handles, give null.
        switch (poly.Type)
        {
            case LowPoly.LowPolyType.NONE:
                result = new LowPoly()
                {
                    Id = GUIDUtility.GUID,
                    Type = LowPoly.LowPolyType.NONE,
                    Position = poly.Position,
                    Rotation = poly.Rotation,
                    Scale = poly.Scale
                };
                break;
            case LowPoly.LowPolyType.CUBE:
                result = new ProCube()
                {
                    Id = GUIDUtility.GUID,
                    Type = LowPoly.LowPolyType.CUBE,
                    Position = poly.Position,
                    Rotation = poly.Rotation,
                    Scale = poly.Scale,
                    Length = (poly as ProCube).Length,
                    Width = (poly as ProCube).Width,
                    Height = (poly as ProCube).Height
                };
                break;
            case LowPoly.LowPolyType.STAIR:
                result = new ProStair()
                {
                    Id = GUIDUtility.GUID,
                    Type = LowPoly.LowPolyType.STAIR,
                    Position = poly.Position,
                    Rotation = poly.Rotation,
                    Scale = poly.Scale,
                    Width = (poly as ProStair).Width,
                    Steps = (poly as ProStair).Steps,
                    Height = (poly as ProStair).Height,
                    Angle = (poly as ProStair).Angle,
                    Radius = (poly as ProStair).Radius,
                    BuildSides = (poly as ProStair).BuildSides
                };
                break;
            case LowPoly.LowPolyType.PRISM:
                result = new ProPrism()
                {
                    Id = GUIDUtility.GUID,
                    Type = LowPoly.LowPolyType.PRISM,
                    Position = poly.Position,
                    Rotation = poly.Rotation,
                    Scale = poly.Scale,
                    Width = (poly as ProPrism).Width,
                    Length = (poly as ProPrism).Length,
                    Height = (poly as ProPrism).Height
                };
                break;
            case LowPoly.LowPolyType.CYLINDER:
                result = new ProCylinder()
                {
                    Id = GUIDUtility.GUID,
                    Type = LowPoly.LowPolyType.CYLINDER,
                    Position = poly.Position,
                    Rotation = poly.Rotation,
                    Scale = poly.Scale,
                    Radius = (poly as ProCylinder).Radius,
                    Height = (poly as ProCylinder).Height,
                    Subdiv = (poly as ProCylinder).Subdiv,
                };
                break;
            case LowPoly.LowPolyType.PIPE:
                result = new ProPipe()
                {
                    Id = GUIDUtility.GUID,
                    Type = LowPoly.LowPolyType.PIPE,
                    Position = poly.Position,
                    Rotation = poly.Rotation,
                    Scale = poly.Scale,
                    Radius = (poly as ProPipe).Radius,
                    Height = (poly as ProPipe).Height,
                    Thickness = (poly as ProPipe).Thickness,
                    Subdiv = (poly as ProPipe).Subdiv,
                };
                break;
            case LowPoly.LowPolyType.CONE:
                result = new ProCone()
                {
                    Id = GUIDUtility.GUID,
                    Type = LowPoly.LowPolyType.CONE,
                    Position = poly.Position,
                    Rotation = poly.Rotation,
                    Scale = poly.Scale,
                    Radius = (poly as ProCone).Radius,
                    Height = (poly as ProCone).Height,
                    Subdiv = (poly as ProCone).Subdiv,
                };
                break;
            case LowPoly.LowPolyType.ARCH:
                result = new ProArch()
                {
                    Id = GUIDUtility.GUID,
                    Type = LowPoly.LowPolyType.ARCH,
                    Position = poly.Position,
                    Rotation = poly.Rotation,
                    Scale = poly.Scale,
                    Radius = (poly as ProArch).Radius,
                    Width = (poly as ProArch).Width,
                    Thickness = (poly as ProArch).Thickness,
                    Angle = (poly as ProArch).Angle,
                    Subdiv = (poly as ProArch).Subdiv,
                };
                break;
            case LowPoly.LowPolyType.ICOSPHERE:
                result = new ProIcosphere()
                {
                    Id = GUIDUtility.GUID,
                    Type = LowPoly.LowPolyType.ICOSPHERE,
                    Position = poly.Position,
                    Rotation = poly.Rotation,
                    Scale = poly.Scale,
                    Radius = (poly as ProIcosphere).Radius,
                    Subdiv = (poly as ProIcosphere).Subdiv,
                };
                break;
            case LowPoly.LowPolyType.TORUS:
                result = new ProTorus()
                {
                    Id = GUIDUtility.GUID,
                    Type = LowPoly.LowPolyType.TORUS,
                    Position = poly.Position,
                    Rotation = poly.Rotation,
                    Scale = poly.Scale,
                    InColumns = (poly as ProTorus).InColumns,
                    InRows = (poly as ProTorus).InRows,
                    Radius = (poly as ProTorus).Radius,
                    Thickness = (poly as ProTorus).Thickness,
                    InHorizontalCircumference = (poly as ProTorus).InHorizontalCircumference,
                    InVerticalCircumference = (poly as ProTorus).InVerticalCircumference,
                    InSmooth = (poly as ProTorus).InSmooth
                };
                break;
        }
        return result;
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="objs"></param>
    public void Delete(List<pb_Object> objs)
    {
        // Each object goes through Delete(pb_Object), which drops its registry entry by name
        // before destroying it.
        foreach (pb_Object pb in objs)
        {
            Delete(pb);
        }
    }
    public void Delete(pb_Object pb)
    {
        // The entry is removed by the GameObject's name, which has to match the key AddPoly used.
        // Destroy is deferred by Unity to the end of the frame, so the object can still be read
        // until then.
        currentModel.polys.Remove(pb.name);
        GameObject.Destroy(pb.gameObject);
    }
    public void Delete(GameObject pb)
    {
        // Same removal for a plain GameObject; Boolean uses this overload for its inputs.
        currentModel.polys.Remove(pb.name);
        GameObject.Destroy(pb.gameObject);
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    /// <param name="objs"></param>
    public void Hide(List<pb_Object> objs)
    {
        foreach (pb_Object pb in objs)
        {
            // Hiding only deactivates the GameObject. The shape stays in currentModel.polys, which
            // is how Show can bring it back.
            Hide(pb.gameObject);
        }
    }
    public void Hide(GameObject obj)
    {
        obj.SetActive(false);
    }

    /// <summary>
    /// 显示
    /// </summary>
    public void Show()
    {
        // Reactivates every shape registered in currentModel, not only those hidden through Hide.
        foreach (LowPolyController pb in currentModel.polys.Values)
        {
            pb.model.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 布尔运算
    /// </summary>
    /// <param name="objs"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public pb_Object Boolean(List<pb_Object> objs, PolyModelEventType type)
    {
        // A union merges any number of shapes through CombineObjects. Intersection and subtraction
        // need exactly two inputs; any other count returns null and changes nothing. The result
        // replaces the inputs and takes the first one's name and position.
        pb_Object result;
        if (type == PolyModelEventType.boolean_Union)
        {
            pbMeshOps.CombineObjects(objs.ToArray(), out result);
        }
        else
        {
            if (objs.Count != 2)
            {
                return null;
            }
            if (type == PolyModelEventType.boolean_Intersection)
            {
                result = ObjBoolean.BooleanOperation(objs[0].gameObject, objs[1].gameObject, EditorState.boolean_Intersection);
            }
            else
            {
                result = ObjBoolean.BooleanOperation(objs[0].gameObject, objs[1].gameObject, EditorState.boolean_Subtract);
            }

        }
        // The pivot is moved to the bottom center first, then the mesh is rebuilt, and only after
        // that is the result placed at the first input's position.
        ObjPivot.SetObjPivotOnDownCenter(result.gameObject);
        result.ToMesh();
        result.Refresh(RefreshMask.All);

        result.transform.position = objs[0].transform.position;
        result.gameObject.name = objs[0].name;

        // The inputs are deleted before the result is registered. The result carries objs[0]'s
        // name, so its old entry must be gone before polys.Add reuses that key.
        for (int i = 0; i < objs.Count; i++)
        {
            Delete(objs[i].gameObject);
        }
        GameObject child = new GameObject("vertex");
        child.transform.parent = result.transform;
        child = new GameObject("edge");
        child.transform.parent = result.transform;
        result.gameObject.layer = GlobalValue.layerToGoods;
        result.transform.parent = currentModel.model.transform;
        result.gameObject.AddComponent<MeshCollider>();
        // The result is registered with a plain LowPoly that carries no shape parameters.
        currentModel.polys.Add(result.name, new LowPolyController(new LowPoly(), result,PolygonType.Builder));
        return result;
    }

    /// <summary>
    /// 布尔运算
    /// </summary>
    /// <param name="objs"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public pb_Object Boolean(GameObject A,GameObject B,EditorState type)
    {
        // Two-object version: no count check, and type goes straight to ObjBoolean. A keeps its
        // name and position for the result, and both inputs are removed by name before the result
        // is registered under A's name.
        pb_Object result;
        result = ObjBoolean.BooleanOperation(A, B,type);
        ObjPivot.SetObjPivotOnDownCenter(result.gameObject);
        result.ToMesh();
        result.Refresh(RefreshMask.All);

        result.transform.position = A.transform.position;
        result.gameObject.name = A.name;

        Delete(A);
        Delete(B);
        GameObject child = new GameObject("vertex");
        child.transform.parent = result.transform;
        child = new GameObject("edge");
        child.transform.parent = result.transform;
        result.gameObject.layer = GlobalValue.layerToGoods;
        result.transform.parent = currentModel.model.transform;
        result.gameObject.AddComponent<MeshCollider>();
        currentModel.polys.Add(result.name, new LowPolyController(new LowPoly(), result,PolygonType.Builder));
        return result;
    }
    #endregion
    #region 应该在BDC管理里。

    public void UploadPoly(DecorAsset asset, PolygonConfig polyConfig,int layer)
    {
        // Builds a stored model: the root is named asset.Id under ProBuilderParent at
        // polyConfig.Center, the shapes are loaded onto it, and it becomes currentModel.
        GameObject assetsObject = new GameObject(asset.Id);
        assetsObject.transform.parent = DataController.Instance.ProBuilderParent;
        assetsObject.transform.localPosition = polyConfig.Center;
        assetsObject.AddComponent<BasicItemComponent>();
        // Any entry already under this id is dropped from models first, so the Add that follows
        // does not meet a duplicate key.
        if (models.ContainsKey(assetsObject.name))
        {
            models.Remove(assetsObject.name);
        }
        models.Add(assetsObject.name, new BuiderModelController(assetsObject, asset.AttachId));
        currentModel = models[assetsObject.name];
        currentModel.LoadModel(polyConfig.LowPolys, polyConfig.StyleConfig, layer);
        // As the tools leave a model they built, its one collider is the combined one, so a click
        // picks the model, not a shape of it.
        foreach (MeshCollider collider in currentModel.model.GetComponentsInChildren<MeshCollider>())
        {
            // DestroyImmediate rather than Destroy: a deferred destroy would leave the colliders
            // in place while CombineMesh runs in this same frame.
            UnityEngine.Object.DestroyImmediate(collider);
        }
        CombineMeshes.CombineMesh(currentModel.model);
        // The layer is set on the root only, after combining.
        currentModel.model.layer = layer;
    }
    #endregion
    #region (立面拉伸方法类)绘制直线 注意高差属性
    //绘制区域边界描边用于平面拉伸

    /// <summary>
    /// 描边点集合
    /// </summary>
    public List<Vector2> Outline { get; set; }

    /// <summary>
    /// 边界描边纸片
    /// </summary>
    /// <param name="pb"></param>
    public void OutlineBorder(GameObject obj)
    {
        // The object's name must split into exactly two parts with "ceiling" first. "ceiling_A"
        // fills the outline with room A's points, while "ceiling_A_B" has three parts and leaves
        // it empty.
        string[] idstr = obj.name.Split('_');
        // Outline is cleared on every call, but AllVertexList is only appended to, so calling this
        // again adds the same points again until EndEditor clears them.
        Outline.Clear();
        if (idstr.Length == 2 && idstr[0] == "ceiling")
        {
            // The room's inner outline, as its floor and ceiling are made (a wall surface's
            // wallVertArray[1] is its start point moved half its width across, not the corner
            // where its face meets the next one).
            foreach (Vector2 _temp in HousePlanHelper.GetRoomMeshV(idstr[1]))
            {
                Outline.Add(_temp);
                AllVertexList.Add(_temp);
            }
        }
        // Forced to clockwise seen from above (IsCW is true for a counter-clockwise ring); only
        // ceiling objects named "ceiling_<roomId>" fill the outline, any other name leaves it empty.
        if (MyMathf.IsCW(Outline.ToArray()))
        {
            Outline.Reverse();
        }
    }
    #endregion

    #region (立面拉伸方法类)拖拽检测碰撞
    /// <summary>
    /// Points in the room's frame, with the model's position added back. AddArea,
    /// UpdateAllvertexList, AllVertexAdd and OutlineBorder add to it. DeletArea and AllVertexRemove
    /// take points out by value, one matching entry per point.
    /// </summary>
    public List<Vector2> AllVertexList { get; set; }

    /// <summary>
    /// 更新全部顶点集合
    /// </summary>
    public void UpdateAllvertexList()
    {
        // Adds every area's points and gives each area a 2D stroke, then adds every shape's track.
        // Nothing is cleared first, so this expects an emptied list from EndEditor.
        foreach (BuiderAreaController area in currentModel.areas.Values)
        {
            AllVertexList.AddRange(area.areaVerts);
            Draw2DManager.Instance.AddStruck(area.obj.name, area.areaVerts);
        }
        foreach (LowPolyController poly in currentModel.polys.Values)
        {
            AllVertexAdd(poly.poly);
        }
    }

    /// <summary>
    /// 建造方法类：准备生成描边
    /// 控制功能：检测碰撞3，生成区域4
    /// </summary>
    /// <param name="pb"></param>
    internal void ClickPosCheck(ref Vector2 Pos)
    {
        List<Vector2> _temp;
        // Track points are relative to the model, so the click is compared in that frame and
        // handed back in the room's.
        Vector2 _t = Helper.Vec3ToVec2(currentModel.model.transform.position);
        Pos -= _t;
        // A snap only moves the coordinate that the edge's steepness favours. Moving along one
        // axis keeps a click beside a near-vertical edge from being pushed up or down it.
        float _x = Pos.x;
        float _y = Pos.y;
        float _ax, _ay, _bx, _by;
        foreach (LowPolyController poly in currentModel.polys.Values)
        {
            // Each shape's lofting track is tested edge by edge. Non-lofting shapes give an empty
            // track from LoftingTrack and add no edges.
            _temp = IVector2ToVector2(LoftingTrack(poly.poly));
            for (int i = 0, n = _temp.Count; i < n; ++i)
            {
                _ax = _temp[i].x;
                _ay = _temp[i].y;
                // (i + 1) % n joins the last track point back to the first, so the ring is closed.
                _bx = _temp[(i + 1) % n].x;
                _by = _temp[(i + 1) % n].y;
                // A click within 0.3 of an edge snaps onto that edge's line. On a track edge from
                // (0,0) to (1,2) the slope is 2, which is steeper than 1, so a click at (0.6,1)
                // gets x = (1 - 0) * 1 / 2 + 0 = 0.5 and ends at (0.5,1).
                if (MyMathf.PointToSegDist(_x, _y, _ax, _ay, _bx, _by) < 0.3f)
                {
                    // A vertical edge only sets x and a horizontal one only sets y; checking these
                    // first also avoids dividing by a zero run in the slope test below.
                    if (_bx - _ax == 0)
                    {
                        Pos.x = _ax;
                    }
                    else if (_by - _ay == 0)
                    {
                        Pos.y = _ay;
                    }
                    else if (Mathf.Abs((_by - _ay) / (_bx - _ax)) > 1)
                    {
                        _x = (_y - _ay) * (_bx - _ax) / (_by - _ay) + _ax;
                        Pos.x = _x;
                    }
                    else if (Mathf.Abs((_by - _ay) / (_bx - _ax)) <= 1)
                    {
                        _y = (_x - _ax) * (_by - _ay) / (_bx - _ax) + _ay;
                        Pos.y = _y;
                    }
                }
            }
        }
        Pos += _t;
    }
    #endregion

    #region (立面拉伸方法类)区域创建，从3D
    /// <summary>
    /// 新建区域，传入区域顶点集合
    /// 控制功能：平面切割4
    /// </summary>
    /// <param name="vértexs"></param>
    public void CreateArea(Vector2[] vertexs)
    {
        // The vertices are copied into a new list, so the caller's array is never reversed. The
        // new area gets a fresh GUID id and a GameObject with a MeshFilter and MeshRenderer for
        // AddArea to set up.
        List<Vector2> _temp = new List<Vector2>(vertexs);
        string newIno = GUIDUtility.GUID;
        // Areas are kept clockwise seen from above (IsCW is true for a counter-clockwise ring)
        // so later tests see one winding.
        if (MyMathf.IsCW(vertexs))
        {
            _temp.Reverse();
        }
        GameObject assetsObject = new GameObject(newIno, typeof(MeshFilter), typeof(MeshRenderer));
        AddArea(newIno, assetsObject, _temp);
    }
    #endregion

    #region (立面拉伸方法类)区域创建，区域增删改查
    /// <summary>
    /// 新建圆区域，传入区域顶点集合
    /// 控制功能：平面切割4
    /// </summary>
    /// <param name="vértexs"></param>
    public void CreateCircleArea(Vector2 center , Vector2 pos)
    {
        // The ring is built from a center and a point on the circle. add is false, so unlike
        // CreateArea the circle's points do not go into AllVertexList and cannot be snapped to.
        List<Vector2> _temp = GeometryCreater.CirclePointsV2(center, pos);
        // The ring comes counter-clockwise seen from above; areas are kept clockwise, as CreateArea does.
        _temp.Reverse();
        string newIno = GUIDUtility.GUID;
        GameObject assetsObject = new GameObject(newIno, typeof(MeshFilter), typeof(MeshRenderer));
        AddArea(newIno, assetsObject, _temp,false);
    }
    public void AddArea(string id, GameObject obj, List<Vector2> areaV,bool add= true)
    {
        //此处新建
        currentModel.areas.Add(id, new BuiderAreaController(obj, areaV));

        obj.layer = GlobalValue.layerToGoods;
        obj.transform.parent = DataController.Instance.BuilderAreaParent;

        obj.GetComponent<MeshRenderer>().material = new Material(areaMat);
        if (add)
        {
            AllVertexList.AddRange(areaV);
        }
        // Only rings with fewer than 20 points get a 2D stroke. A densely sampled circle is
        // registered and drawn in 3D but gets no stroke.
        if (areaV.Count < 20)
        {
            Draw2DManager.Instance.AddStruck(id, areaV);
        }
    }

    /// <summary>
    /// 删除区域
    /// 控制功能：从3D同步2
    /// 控制功能：更新缓冲5
    /// 控制功能：移除全部顶点集合6
    /// </summary>
    /// <param name="key"></param>
    public void DeletArea(string key)
    {
        // Each area point removes one equal entry from AllVertexList, which undoes AddArea's
        // AddRange. The object is destroyed and the entry removed after the list work, since both
        // are read from the entry.
        foreach (Vector2 value in currentModel.areas[key].areaVerts)
        {
            Draw2DManager.Instance.RemoveStruck(key);
            AllVertexList.Remove(value);
        }
        //此处同步移除
        GameObject.Destroy(currentModel.areas[key].obj);
        //此处移除绘制集合
        currentModel.areas.Remove(key);
    }

    /// <summary>
    /// 删除本体的方法类
    /// 控制功能：从3D同步2
    /// 控制功能：更新缓冲5
    /// 控制功能：移除全部顶点集合6
    /// </summary>
    /// <param name="key"></param>
    public void DeleteLofting(string key)
    {
        // An unknown key does nothing. The track's points are removed from AllVertexList while the
        // entry still exists, then the shape's object is destroyed and its entry removed.
        if (currentModel.polys.ContainsKey(key))
        {
            AllVertexRemove(currentModel.polys[key].poly);
            GameObject.Destroy(currentModel.polys[key].model.gameObject);
            currentModel.polys.Remove(key);
        }
    }
    public void DeleteLofting(BuiderModelController model,string key)
    {

    }

    /// <summary>
    /// 删除一个硬包
    /// </summary>
    /// <param name="key"></param>
    public void DeleteModel(string key)
    {
        // Works on models[key], not on currentModel. The shapes are destroyed at once with
        // DestroyImmediate, while the root's MeshCollider and HighlightableObject go with Destroy
        // at the end of the frame. Save runs after polys is cleared.
        foreach (KeyValuePair<string, LowPolyController> pair in models[key].polys)
        {
            AllVertexRemove(pair.Value.poly);
            GameObject.DestroyImmediate(pair.Value.model.gameObject);
        }
        GameObject.Destroy(models[key].model.GetComponent<MeshCollider>());
        GameObject.Destroy(models[key].model.GetComponent<HighlightableObject>());
        models[key].polys.Clear();
        models[key].Save();
    }
    #endregion

    #region (立面拉伸方法类)本体创建
    /// <summary>
    /// 从区域生成本体，添加对应的本体编辑器，
    /// 控制功能：产生结构体8
    /// </summary>
    /// <param name="id"></param>
    /// <param name="area"></param>
    internal void CreateLofting(int id,string area =null)
    {
        // Without an area, the shared Outline is the track, and a Null id returns early. With an
        // area, its points are taken and the area is deleted first. _temp still refers to that
        // point list, so the loop below can read it.
        List<Vector2> _temp;
        if (string.IsNullOrEmpty(area))
        {
            if (id == (int)PolyGeoEnum.Null)
            {
                return;
            }
            else
            {
                _temp = Outline;
            }
        }
        else
        {
            _temp = currentModel.areas[area].areaVerts;
            DeletArea(area);
        }

        List<IVector2> _temp_Ivec2 = new List<IVector2>();
        // The track is stored relative to the model: if the model sits at 2D position (2,1), an
        // outline point (5,4) becomes (3,3).
        Vector2 _test = Helper.Vec3ToVec2(currentModel.model.transform.position);
        foreach (Vector2 vec in _temp)
        {
            _temp_Ivec2.Add(vec - _test);
        }
        LowPoly poly = null;
        // LoftingPoly fills poly through ref. It then gets a fresh GUID, which AddLofting uses as
        // both the GameObject name and the registry key.
        GeometryCreater.LoftingPoly(id, _temp_Ivec2, ref poly);
        poly.Id = GUIDUtility.GUID;
        AddLofting(poly);
    }

    /// <summary>
    /// 从面生成模型类
    /// </summary>
    /// <param name="id"></param>
    /// <param name="rayPos"></param>
    /// <returns></returns>
    public bool ReplaceAreaLofting(int id,Vector2 rayPos)
    {
        
        // A Null id reports true and changes nothing.
        if (id == (int)PolyGeoEnum.Null)
        {
            return true;
        }
        List<IVector2> trackPos = new List<IVector2>();
        List<IVector2> _trackPos = new List<IVector2>();
        List<Vector2> _temp = new List<Vector2>();
        string oldIndex = null;
        // Starting at float.MaxValue means the first track that contains the point always becomes
        // the choice.
        float area = float.MaxValue;
        float _area;
        bool overlap = false;
        bool inPolygon = false;
        // Tracks are kept relative to the model, so the drop point is too.
        rayPos -= Helper.Vec3ToVec2(currentModel.model.transform.position);
        foreach (LowPolyController poly in currentModel.polys.Values)
        {
            overlap = false;
            _temp.Clear();
            // Only types ordered after BASE in LowPolyType are tested; BASE itself and the types
            // before it are skipped.
            if (poly.poly.Type > LowPoly.LowPolyType.BASE)
            {
                overlap = true;
                trackPos = LoftingTrack(poly.poly);
            }
            if (overlap)
            {
                foreach (IVector2 temp in trackPos)
                {
                    _temp.Add(temp);
                }
                // Among all the tracks that contain the drop point, the smallest one wins. With
                // nested tracks of area 20 and 6, the one of area 6 is replaced.
                if(MyMathf.PointInPolygon(rayPos, _temp.ToArray()))
                {
                    inPolygon = true;
                    _area = MyMathf.Ploygon_Area(_temp.ToArray());
                    if (_area < area)
                    {
                        area = _area;
                        oldIndex = poly.poly.Id;
                        _trackPos = trackPos;
                    }
                }
            }
            
        }
        if(oldIndex!=null)
        {
            // The new shape is added before the old one is deleted. Both share the same track, so
            // removing the old points by value still leaves one full set in AllVertexList.
            ReplaceLofting(id, _trackPos);
            DeleteLofting(oldIndex);
        }
        // The result reports whether any track contained the point. The replacement only happens
        // when such a track was found.
        return inPolygon;
    }

    /// <summary>
    /// 本来存在本体模型类
    /// 控制功能：产生结构体8
    /// 控制功能：释放结构体9
    /// </summary>
    /// <param name="id"></param>
    /// <param name="polyId"></param>
    public void ReplaceLofting(int id, string polyId)
    {
        ///上一建造的本体模型
        if (id == (int)PolyGeoEnum.Null)
        {
            return;
        }

        //得到范围顶点集合
        LowPoly oldPoly = currentModel.polys[polyId].poly;
        // The old shape's track is reused as the new one's path, and oldPoly is passed by ref, so
        // LoftingPoly may hand back a different object in it.
        List<IVector2> _ivec2 = LoftingTrack(oldPoly);
        //创建本体
        GeometryCreater.LoftingPoly(id, _ivec2, ref oldPoly);
        // The new shape is registered under a fresh GUID before the old entry is removed by its
        // original key, so the two keys never clash in polys.
        oldPoly.Id = GUIDUtility.GUID;
        AddLofting(oldPoly);
        DeleteLofting(polyId);
    }
    private void ReplaceLofting(int id, List<IVector2> trackIVec)
    {
        //创建本体
        LowPoly poly = null;
        // Builds a new shape on the given track and registers it; removing any old shape is left
        // to the caller, as ReplaceAreaLofting does.
        GeometryCreater.LoftingPoly(id, trackIVec, ref poly);
        poly.Id = GUIDUtility.GUID;
        AddLofting(poly);
    }
    /// <summary>
    /// 可控制本体的挤出
    /// （1）新建本体游戏物体和本体文件
    ///  控制功能：加倍结构体8
    /// 更新缓冲5
    /// </summary>
    /// <param name="poly"></param>
    public void AddLofting(LowPoly poly)
    {
        // The root is named poly.Id, parented to the model and given an empty pb_Object. The
        // controller has to be in polys before UpdateLoft is reached through it.
        GameObject assetsObject = new GameObject(poly.Id);
        assetsObject.transform.parent = currentModel.model.transform;
        pb_Object pb_Obj = assetsObject.AddComponent<pb_Object>();

        //添加本体
        currentModel.polys.Add(poly.Id, new LowPolyController(poly, pb_Obj, PolygonType.Lofting));

        //更新本体
        currentModel.polys[poly.Id].UpdateLoft();

        // Iterating a Transform visits only its direct children, so the root object itself keeps
        // its default layer.
        foreach (Transform transform in assetsObject.transform)
        {
            transform.gameObject.layer = GlobalValue.layerToGoods;
        }

        //更新缓冲更新直接移值
        AllVertexAdd(poly);
    }

    /// <summary>
    /// 生成轨迹集合接口
    /// </summary>
    /// <param name="poly"></param>
    /// <returns></returns>
    public List<IVector2> LoftingTrack(LowPoly poly)
    {
        // Returns the Track of the lofting types listed. Every other type yields a new empty list,
        // which is why ClickPosCheck, AllVertexAdd and AllVertexRemove pass over primitive shapes.
        List<IVector2> trackIVec = new List<IVector2>();
        switch (poly.Type)
        {
            case LowPoly.LowPolyType.BASE:
                trackIVec = (poly as LoftingBase).Track;
                break;
            case LowPoly.LowPolyType.RECT:
                trackIVec = (poly as LoftingRect).Track;
                break;
            case LowPoly.LowPolyType.TEMPLET1:
                trackIVec = (poly as LoftingTemplet1).Track;
                break;
            case LowPoly.LowPolyType.TEMPLET2:
                trackIVec = (poly as LoftingTemplet2).Track;
                break;
            case LowPoly.LowPolyType.TEMPLET3:
                trackIVec = (poly as LoftingTemplet3).Track;
                break;
            case LowPoly.LowPolyType.TEMPLET4:
                trackIVec = (poly as LoftingTemplet4).Track;
                break;
            case LowPoly.LowPolyType.TEMPLET5:
                trackIVec = (poly as LoftingTemplet5).Track;
                break;
            case LowPoly.LowPolyType.CUSTON:
                trackIVec = (poly as LoftingTempletCuston).Track;
                break;
        }
        return trackIVec;
    }

    /// <summary>
    /// 添加
    /// </summary>
    /// <param name="poly"></param>
    public void AllVertexAdd(LowPoly poly)
    {
        // Adds the model's 2D position to each track point: a track point (1,2) on a model at
        // (3,0) is stored as (4,2).
        Vector2 _t = Helper.Vec3ToVec2(currentModel.model.transform.position);
        List<Vector2> _temp = IVector2ToVector2(LoftingTrack(poly));
        for (int i = 0, n = _temp.Count; i < n; ++i)
        {
            _temp[i] = _temp[i] + _t;
        }
        AllVertexList.AddRange(_temp);
    }

    /// <summary>
    /// Mirrors AllVertexAdd: each point is shifted by the model's current position and one equal
    /// entry is removed, so a point not found is simply skipped.
    /// </summary>
    public void AllVertexRemove(LowPoly poly)
    {
        Vector2 _t = Helper.Vec3ToVec2(currentModel.model.transform.position);
        List<Vector2> _temp = IVector2ToVector2(LoftingTrack(poly));
        foreach (Vector2 temp in _temp)
        {
            AllVertexList.Remove(temp+ _t);
        }
    }
    #endregion

    public void EdgeSelectCheck()
    {
        // Unselects every selected wall of every area in currentModel; walls already unselected
        // are left alone.
        foreach (BuiderAreaController area in currentModel.areas.Values)
        {
            foreach (AreaEdgeController wall in area.wallArray)
            {
                if (wall.selected)
                {
                    wall.UnSelect();
                }
            }
        }
    }
    public void AreaSelectCheck()
    {
        // Unselects every selected area in currentModel.
        foreach (BuiderAreaController area in currentModel.areas.Values)
        {
            if (area.selected)
            {
                area.UnSelect();
            }
        }
    }
    public bool SelectCheck(string areaId)
    {
        // An unknown area id reports false rather than throwing.
        if (currentModel.areas.ContainsKey(areaId))
        {
            return currentModel.areas[areaId].selected;
        }
        else
        {
            return false;
        }
    }
    public bool SelectCheck(string areaId,int index)
    {
        // Reports true when any wall of the area is selected; an unknown area id gives false.
        if (currentModel.areas.ContainsKey(areaId))
        {
            for (int i = 0, n = currentModel.areas[areaId].wallArray.Length; i < n; ++i)
            {
                if (currentModel.areas[areaId].wallArray[i].selected)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 移动区域
    /// 
    /// </summary>
    /// <param name="id"></param>
    /// <param name="index"></param>
    /// <param name="pos"></param>
    public void AreaMove(string id, Vector2 offset, int index = - 1)
    {
        // index -1 moves the whole area, and any other value moves that edge. Either way an
        // unknown id does nothing.
        if (index != -1)
        {
            if (currentModel.areas.ContainsKey(id))
            {
                currentModel.areas[id].EdgeMove(index, offset);
            }
        }
        else
        {
            if (currentModel.areas.ContainsKey(id))
            {
                currentModel.areas[id].AreaMove(offset);
            }
        }
    }
    public void EdgeMove(Vector2 offset, List<AreaVertex> move)
    {
        // Only a two-vertex edge is handled. An exactly vertical edge keeps only the x of the
        // offset, and an exactly horizontal one only the y, so an axis-aligned edge slides across
        // itself. Vertices (0,0) and (0,3) give direction (0,-1), and offset (2,5) becomes (2,0).
        if (move.Count == 2)
        {
            Vector2 linkDir = (move[0].Pos - move[1].Pos).normalized;
            if (linkDir == new Vector2(0, 1) || linkDir == new Vector2(0, -1))
            {
                offset = new Vector2(offset.x, 0);
            }
            else if (linkDir == new Vector2(1, 0) || linkDir == new Vector2(-1, 0))
            {
                offset = new Vector2(0, offset.y);
            }
            foreach (AreaVertex vertex in move)
            {
                // Targets are snapshot position plus offset, so the offset is the total drag since
                // PrepareEdgeMove and not a step since the last frame.
                currentModel.areas[vertex.AttachId].MoveVertex(vertex.Id, vertex.Pos + offset);
            }
            // The stroke of the first vertex's area is redrawn.
            Draw2DManager.Instance.LineBtnDrag(move[0].AttachId);
        }
    }
    public void AreaMove(Vector2 offset, List<AreaVertex> move)
    {
        foreach (AreaVertex vertex in move)
        {
            // Every snapshot vertex moves by the same total offset from its captured position;
            // move must not be empty, since move[0] names the stroke to redraw.
            currentModel.areas[vertex.AttachId].MoveVertex(vertex.Id, vertex.Pos + offset);
        }
        Draw2DManager.Instance.StruckDrag(move[0].AttachId);
    }

    public void DragAction(List<AreaVertex> form,string struckIndex,LoftingState state)
    {
        //拖拽示例
        List<AreaVertex> move = new List<AreaVertex>();
        foreach (AreaVertex vertex in form)
        {
            // form keeps the positions from before the drag; move pairs the same vertices with
            // their current positions read from the area, so a failed check can put them back from
            // form.
            move.Add(new AreaVertex()
            {
                AttachId = vertex.AttachId,
                Id = vertex.Id,
                Pos = currentModel.areas[vertex.AttachId].areaVerts[vertex.Id]
            });
        }

        //移动碰撞检测
        List<Vector2> movePos = new List<Vector2>();
        for (int i = 0, n = move.Count; i < n; ++i)
        {
            movePos.Add(move[i].Pos);
        }
        for (int i = 0, n = movePos.Count; i < n; ++i)
        {
            // Every moved point has to stay inside the Outline ring; the first point outside
            // restores the whole drag, redraws the stroke, shows a tip and stops.
            if (!MyMathf.PointInPolygon(movePos[i], Outline.ToArray()))
            {
                DragMove(form);
                Draw2DManager.Instance.StruckDrag(struckIndex);
                HTTPEvents.InfoTipsHandle(InfoStr.The_Ceiling_Area_Is_Beyond_The_Effective_Area);
                return;
            }
            //点是否存在于其他的顶棚中
            Dictionary<string, BuiderAreaController>.Enumerator going = currentModel.areas.GetEnumerator();
            bool inArea = false;

            //边是否存在交集顶棚中
            while (going.MoveNext())
            {
                // Every other area except the special "outStruck" entry is tested.
                if (going.Current.Key != struckIndex && going.Current.Key != "outStruck")
                {
                    int moveStartIndex = i;
                    // The moved points form a closed ring through (i + 1) % n, and each of its
                    // edges is tested against every edge of the other area; any crossing restores
                    // the drag.
                    int moveEndIndex = (i + 1) % n;
                    int nowVertexCount = currentModel.areas[going.Current.Key].areaVerts.Count;
                    for (int j = 0; j < nowVertexCount; j++)
                    {
                        int currentStartIndex = j;
                        int currentEndIndex = (j + 1) % nowVertexCount;
                        if (MyMathf.LineSegmentIsCross(movePos[moveStartIndex], movePos[moveEndIndex],
                            currentModel.areas[going.Current.Key].areaVerts[currentStartIndex], currentModel.areas[going.Current.Key].areaVerts[currentEndIndex]))
                        {
                            DragMove(form);
                            Draw2DManager.Instance.StruckDrag(struckIndex);
                            HTTPEvents.InfoTipsHandle(InfoStr.No_Cross_Section_Of_The_Ceiling);
                            return;
                        }
                    }
                    //层级移动
                    if (i == 0)
                    {
                        // Only on the first moved point: if it falls inside the other area, this
                        // area is lifted just above it. With the other at 0.02, this one becomes
                        // 0.03.
                        if (MyMathf.PointInPolygon(movePos[i], currentModel.areas[going.Current.Key].areaVerts.ToArray()))
                        {
                            if (currentModel.areas[struckIndex].HeightOffseValue <= currentModel.areas[going.Current.Key].HeightOffseValue)
                            {
                                currentModel.areas[struckIndex].HeightOffseValue = currentModel.areas[going.Current.Key].HeightOffseValue + 0.01f;
                                currentModel.areas[struckIndex].AreaMove(Vector2.zero); // 刷新切割
                            }
                            inArea = true;
                        }
                        // If the other area's first vertex lies inside the moved ring, the other
                        // is lifted above this one; otherwise its height offset goes back to 0.
                        if (MyMathf.PointInPolygon(currentModel.areas[going.Current.Key].areaVerts[0], movePos.ToArray()))
                        {
                            if (currentModel.areas[going.Current.Key].HeightOffseValue <= currentModel.areas[struckIndex].HeightOffseValue)
                            {
                                currentModel.areas[going.Current.Key].HeightOffseValue = currentModel.areas[struckIndex].HeightOffseValue + 0.01f;
                                currentModel.areas[going.Current.Key].AreaMove(Vector2.zero); // 刷新切割
                            }
                        }
                        else
                        {
                            currentModel.areas[going.Current.Key].HeightOffseValue = 0;
                        }
                    }
                    if (i == 1)
                    {
                        if (inArea)
                        {
                            currentModel.areas[struckIndex].HeightOffseValue = 0;
                        }
                    }
                }
            }
        }
        // Edge drags get two more checks on the full ring of the dragged area: no edge may cross
        // another, and no edge may flip direction.
        if (state == LoftingState.dragline)
        {
            //#### 新增交集检测
            List<Line> lines = new List<Line>();
            // One Line per edge of the full ring, the last joining back to vertex 0.
            List<Vector2> _temp = currentModel.areas[struckIndex].areaVerts;
            for (int i = 0, n = _temp.Count; i < n; ++i)
            {
                Line temp;
                int j = (i + 1) % n;
                temp.lineStartIndex = i;
                temp.lineEndIndex = j;
                temp.strackIndex = struckIndex;
                lines.Add(temp);
            }
            // 1、同区域内的线的交集检测
            if (IsLinesInAreaCross(lines, _temp))
            {
                DragMove(form);
                Draw2DManager.Instance.StruckDrag(struckIndex);
                HTTPEvents.InfoTipsHandle(InfoStr.Cross_Section_Cross_Section_Of_Ceiling);
                return;
            }
            // 2、移动线前后的顶点旋转方向比较
            AreaVertexController[] _areaVertex = currentModel.areas[struckIndex].vertexArray;
            List<Vector2> _pos = new List<Vector2>();
            List<Vector2> _fromPos = new List<Vector2>();
            for (int i = 0, n= _areaVertex.Length; i < n; ++i)
            {
                _fromPos.Add(_areaVertex[i].Model.Pos);
                if (form[0].Id == _areaVertex[i].Model.Id)
                {
                    _pos.Add(form[0].Pos);
                }else if(form[1].Id == _areaVertex[i].Model.Id)
                {
                    _pos.Add(form[1].Pos);
                }
                else {
                    _pos.Add(_areaVertex[i].Model.Pos);
                }
            }
            if (IsAreaInversion(lines, _fromPos, _pos))
            {
                DragMove(form);
                Draw2DManager.Instance.StruckDrag(struckIndex);
                HTTPEvents.InfoTipsHandle(InfoStr.Regional_Direction_Reversal_Of_The_Ceiling);
                return;
            }
        }
    }

    //区域内线的交集检测
    private bool IsLinesInAreaCross(List<Line> lines,List<Vector2> areaVerts)
    {
        // Every ordered pair of edges that share no vertex is tested, so each pair is checked
        // twice. In a square, edge 0 is tested only against edge 2; in a triangle no pair is
        // tested and the result is false.
        for (int i = 0,n = lines.Count; i < n; ++i)
        {
            for (int j = 0, m = lines.Count; j < m; ++j)
            {
                if (i != j && j != (i + 1) % n && i != (j + 1) % m)
                {
                    bool _temp =  MyMathf.LineSegmentIsCross(
                        areaVerts[lines[i].lineStartIndex],
                        areaVerts[lines[i].lineEndIndex], 
                        areaVerts[lines[j].lineStartIndex],
                        areaVerts[lines[j].lineEndIndex]
                        );
                    // Edges sharing a vertex are skipped; any other crossing pair rejects the
                    // area.
                    if (_temp)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    private bool IsAreaInversion(List<Line> lines, List<Vector2> areaVerts,List<Vector2> fromAreaVerts)
    {
        // For each edge, compares the signs of dx and dy in the two rings, with zero counted as
        // positive. An edge from (0,0) to (2,0) has dx = -2; if its end is dragged to (-1,0), dx
        // becomes 1 and the area counts as flipped.
        for (int i = 0, n = lines.Count; i < n; ++i)
        {
            int _start = lines[i].lineStartIndex;
            int _end = lines[i].lineEndIndex;

            bool fromX = (areaVerts[_start].x - areaVerts[_end].x) >= 0;
            bool fromY = (areaVerts[_start].y - areaVerts[_end].y) >= 0;

            bool toX = (fromAreaVerts[_start].x - fromAreaVerts[_end].x) >= 0;
            bool toY = (fromAreaVerts[_start].y - fromAreaVerts[_end].y) >= 0;

            if (fromX != toX || fromY != toY)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Rollback: puts each vertex back at the position held in its snapshot.
    /// </summary>
    private void DragMove(List<AreaVertex> move)
    {
        foreach (AreaVertex vertex in move)
        {
            currentModel.areas[vertex.AttachId].MoveVertex(vertex.Id, vertex.Pos);
        }
    }

    /// <summary>
    /// 储存写作
    /// </summary>
    /// <param name="moveEdge"></param>
    /// <returns></returns>
    public List<AreaVertex> PrepareEdgeMove(Transform moveEdge)
    {
        List<AreaVertex> result = new List<AreaVertex>();
        // The edge's GameObject name is its index, and int.Parse throws on a non-numeric name. Its
        // grandparent's name is the area key.
        int _index = int.Parse(moveEdge.name);
        if (currentModel.areas.ContainsKey(moveEdge.parent.parent.name))
        {
            BuiderAreaController _temp = currentModel.areas[moveEdge.parent.parent.name];
            result.Add(CopyAreaVertex(_temp.vertexArray[_index].Model));
            // The edge joins vertex index and the next one, with a wrap: in a 4-vertex area, edge
            // "3" joins vertices 3 and 0. An unknown area gives an empty list, which EdgeMove
            // ignores.
            result.Add(CopyAreaVertex(_temp.vertexArray[(_index + 1) % _temp.vertexArray.Length].Model));
        }
        return result;
    }
    public List<AreaVertex> PrepareAreaMove(Transform moveArea)
    {
        List<AreaVertex> result = new List<AreaVertex>();
        // Snapshots every vertex of the area named by the transform; an unknown name gives an
        // empty list.
        if (currentModel.areas.ContainsKey(moveArea.name))
        {
            BuiderAreaController _temp = currentModel.areas[moveArea.name];
            foreach (AreaVertexController vertex in _temp.vertexArray)
            {
                result.Add(CopyAreaVertex(vertex.Model));
            }
        }
        return result;
    }
    private AreaVertex CopyAreaVertex(AreaVertex vertex)
    {
        // The snapshot keeps the three values as captured, so the move methods add offsets to
        // positions from drag start and DragMove restores those same positions.
        return new AreaVertex()
        {
            AttachId = vertex.AttachId,
            Id = vertex.Id,
            Pos = vertex.Pos
        };
    }

    #region 格式转换
    public static List<Vector2> IVector2ToVector2(List<IVector2> iVector2)
    {
        // Each element goes through the implicit IVector2-to-Vector2 conversion into a new list;
        // an empty list gives an empty list.
        List<Vector2> result = new List<Vector2>();
        foreach (var vector2 in iVector2)
        {
            result.Add(vector2);
        }
        return result;
    }
    /// <summary>
    /// The surface the built model id stands on: the ceiling or floor named by its attach id, or
    /// the wall face at that path under the wall surfaces.
    /// </summary>
    public GameObject FindCeiling(string id)
    {
        // An unknown model id gives null. Otherwise the Ceiling path is tried first, then Floor,
        // then the wall face. GameObject.Find only returns active objects.
        if (models.ContainsKey(id))
        {
            string home = "Homes/" + HousePlanHelper.PlanInfo.Id;
            Transform face = DataController.Instance.WallSurfacesParent.Find(models[id].attachId);
            // face is tested through Unity's bool conversion before its gameObject is read.
            return GameObject.Find(home + "/Ceiling/" + models[id].attachId) ?? GameObject.Find(home + "/Floor/" + models[id].attachId) ?? (face ? face.gameObject : null);
        }
        return null;
    }
    public static List<IVector2> Vector2ToIVector2(List<Vector2> vector2)
    {
        // The reverse conversion, into a new list, through the implicit Vector2-to-IVector2
        // conversion.
        List<IVector2> result = new List<IVector2>();
        foreach (var vec2 in vector2)
        {
            result.Add(vec2);
        }
        return result;
    }
    #endregion
}
