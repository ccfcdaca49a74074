/*
 * Builds and maintains the 3D geometry of one wall from a plan segment. The two endpoints are read
 * from the current plan, widened into four footprint corners and sorted into a six-point top
 * outline, which becomes a top-cap mesh on Obj. CreateWallFace then builds four side-face meshes
 * on child objects from that outline. VertexUpdate recomputes the corners, slot sorting, side
 * check and top cap in that order, because each step reads what the one before it wrote. Faces 1
 * and 3 can carry extra polygons triangulated with their outline, and each rebuild replaces their
 * mesh colliders. Selecting a wall opens a view for it and deselects the other walls of the same
 * plan.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;

public class WallSurfacesController : ISelect
{
    public Wall Model;

    /// 墙面
    public GameObject Obj;
    /// <summary>
    /// Both endpoints are looked up in the current plan on every read, so they follow vertex edits
    /// without being stored here.
    /// </summary>
    public Vector2 StartData { get { return HousePlanHelper.Plan.GetVertexData(Model.StartId); } }
    public Vector2 EndData { get { return HousePlanHelper.Plan.GetVertexData(Model.EndId); } }

    public float WallWidth
    {
        get
        {
            return Model.Width;
        }
        set
        {
            Model.Width = value;
            // Clamping runs after the raw assignment, so the model never keeps a width outside
            // 0.01–0.4; setting 0.5 stores 0.4, and that is what the doorways receive.
            Model.Width = Mathf.Clamp(Model.Width, 0.01f, 0.4f);
            for (int i = 0; i < doorways.Count; i++)
            {
                doorways[i].SetWidgetWidth(Model.Width);
            }
            // Only Vert is recomputed here; wallVertArray and the meshes keep their previous shape
            // until VertexUpdate and CreateWallFace run.
            if (mesh != null)
            {
                Vert = MyMesh.LineVertices(StartData, EndData, Model.Height, Model.Width);
            }
        }
    }
    /// <summary>
    /// Four footprint corners from MyMesh.LineVertices; the code pairs Vert[0] with Vert[2] as one
    /// long edge and Vert[1] with Vert[3] as the other.
    /// </summary>
    public Vector3[] Vert { get; private set; }
    /// <summary>
    /// Extra polygons triangulated together with the face 3 outline in CreateWallFace;
    /// WallFaceReset empties them.
    /// </summary>
    public List<Polygon> polygon_fr;
    /// <summary>
    /// Extra polygons triangulated together with the face 1 outline in CreateWallFace;
    /// WallFaceReset empties them.
    /// </summary>
    public List<Polygon> polygon_bk;
    /// <summary>
    /// Direction of start→end against +X in degrees, as given by GetDegree_360; wallOffset is
    /// derived from it.
    /// </summary>
    public float Angle_360 { get; private set; }

    //方向向量
    public Vector3 normal;
    public Vector2 MidVert2 { get; private set; }
    public Vector3 MidVert3 { get; private set; }

    /// <summary>
    /// Each receives the clamped width whenever WallWidth is set.
    /// </summary>
    public List<DoorwayController> doorways { get; private set; }
    /// <summary>
    /// Changes the wall's face direction in the plan data, then re-runs VertexUpdate so the outline
    /// is sorted again from the plan's current endpoints.
    /// </summary>
    public void Reverse()
    {
        HousePlanHelper.ReverseWallFace(Model.Id);
        VertexUpdate();
    }
    public void VertexUpdate()
    {
        Vector2 start = StartData;
        Vector2 end = EndData;
        // Slots 0 and 3 start at the raw endpoints; CheckWallVertArray later replaces them with
        // edge midpoints unless the wall is shorter than 0.05.
        wallVertArray[0] = start.Vec2ToVec3(Model.Height);
        wallVertArray[3] = end.Vec2ToVec3(Model.Height);

        // Vert must be ready before ResetPoint, which reads it to fill slots 1, 2, 4 and 5.
        Vert = MyMesh.LineVertices(start, end, Model.Height, Model.Width);
        MidVert2 = new Vector2((start.x + end.x) * 0.5f, (start.y + end.y) * 0.5f);
        MidVert3 = new Vector3(MidVert2.x, Model.Height, MidVert2.y);
        Model.Angle = MyMathf.GetDegree(start, end, Vector2.right);
        Angle_360 = MyMathf.GetDegree_360(start, end, Vector2.right);
        // Perpendicular to the wall direction, with length 0.005: at 0° it is (0,0,0.005) and at
        // 90° it is (-0.005,0,0); CheckWallOffset uses it to shift face 3 in OldWall mode.
        wallOffset = new Vector3(-0.005f * Mathf.Sin(Angle_360 * Mathf.Deg2Rad), 0, 0.005f * Mathf.Cos(Angle_360 * Mathf.Deg2Rad));
        // Both ends are refreshed so every slot and its vertDic entry match the current corners
        // before the side check.
        ResetPoint(true, true);
        CheckWallVertArray();
    }

    /// <summary>
    /// Stores a dragged point p in the outline slot that came from the corner nearest p on p's side
    /// of the edge line; vertDic maps that corner back to its slot.
    /// </summary>
    public void UpdateWallVertArray(Vector3 p)
    {
        // 调整高度，让墙面不动
        if (Model.Type == (int)AdjustType.End)
        {
            p.y = Model.Height;
        }

        // The long edge through Vert[0] and Vert[2] splits the plane: points classified LEFT can
        // move only one of those two corners, and all other points move Vert[1] or Vert[3].
        Line2D line = new Line2D(Vert[0].Vec3ToVec2(), Vert[2].Vec3ToVec2());
        int side = (int)line.ClassifyPoint(p.Vec3ToVec2());
        int index = -1;
        float d0 = 0;
        float d1 = 0;
        if (side == (int)Line2D.PointToLineClass.LEFT)
        {
            d0 = Vector3.Distance(p, Vert[0]);
            d1 = Vector3.Distance(p, Vert[2]);
            if (d0 < d1)
            {
                index = 0;
            }
            else
            {
                index = 2;
            }
            // Only the first slot found for that corner is moved; if no slot maps to it, p is not
            // stored.
            foreach (KeyValuePair<int, int> item in vertDic)
            {
                if (item.Value == index)
                {
                    wallVertArray[item.Key] = p;
                    break;
                }
            }
        }
        else
        {
            d0 = Vector3.Distance(p, Vert[1]);
            d1 = Vector3.Distance(p, Vert[3]);
            if (d0 < d1)
            {
                index = 1;
            }
            else
            {
                index = 3;
            }
            foreach (KeyValuePair<int, int> item in vertDic)
            {
                if (item.Value == index)
                {
                    wallVertArray[item.Key] = p;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sorts the corners into outline slots: 1 and 2 are the left-pair corners nearest to and
    /// farthest from the start, and 5 and 4 are the right-pair corners. updateStart writes only
    /// slots 1 and 5, updateEnd only slots 2 and 4, and vertDic records the Vert index each slot
    /// took.
    /// </summary>
    public void ResetPoint(bool updateStart, bool updateEnd)
    {
        leftIndex = 0;
        // leftIndex is 0 when Vert[0] lies left of start→end, making Vert[0]/Vert[2] the left
        // pair; otherwise Vert[1]/Vert[3] are.
        if (MyMathf.PointLeftSideLine(StartData, EndData, Vert[0].Vec3ToVec2()))
        {
            leftIndex = 0;
        }
        else
        {
            leftIndex = 1;
        }

        Vector2 start = StartData;
        float d00 = Vector2.Distance(start, Vert[0].Vec3ToVec2());
        float d02 = Vector2.Distance(start, Vert[2].Vec3ToVec2());

        float d01 = Vector2.Distance(start, Vert[1].Vec3ToVec2());
        float d03 = Vector2.Distance(start, Vert[3].Vec3ToVec2());

        if (leftIndex == 0)
        {
            // For a wall from (0,0) to (4,0) with Vert[0] at (0,0.1) and Vert[2] at (4,0.1), d00
            // is 0.1 and d02 is about 4, so slot 1 gets Vert[0] and slot 2 gets Vert[2].
            if (d00 < d02)
            {
                if (updateStart)
                {
                    wallVertArray[1] = Vert[0];
                    vertDic[1] = 0;
                }

                if (updateEnd)
                {
                    wallVertArray[2] = Vert[2];
                    vertDic[2] = 2;
                }
            }
            else
            {
                if (updateStart)
                {
                    wallVertArray[1] = Vert[2];
                    vertDic[1] = 2;
                }

                if (updateEnd)
                {
                    wallVertArray[2] = Vert[0];
                    vertDic[2] = 0;
                }
            }
            if (d01 < d03)
            {
                if (updateEnd)
                {
                    wallVertArray[4] = Vert[3];
                    vertDic[4] = 3;
                }

                if (updateStart)
                {
                    wallVertArray[5] = Vert[1];
                    vertDic[5] = 1;
                }
            }
            else
            {
                if (updateEnd)
                {
                    wallVertArray[4] = Vert[1];
                    vertDic[4] = 1;
                }

                if (updateStart)
                {
                    wallVertArray[5] = Vert[3];
                    vertDic[5] = 3;
                }
            }
        }
        else
        {
            // Mirror of the branch above, with Vert[1]/Vert[3] as the left pair and
            // Vert[0]/Vert[2] filling slots 5 and 4.
            if (d01 < d03)
            {
                if (updateStart)
                {
                    wallVertArray[1] = Vert[1];
                    vertDic[1] = 1;
                }

                if (updateEnd)
                {
                    wallVertArray[2] = Vert[3];
                    vertDic[2] = 3;
                }
            }
            else
            {
                if (updateStart)
                {
                    wallVertArray[1] = Vert[3];
                    vertDic[1] = 3;
                }

                if (updateEnd)
                {
                    wallVertArray[2] = Vert[1];
                    vertDic[2] = 1;
                }
            }

            if (d00 < d02)
            {
                if (updateEnd)
                {
                    wallVertArray[4] = Vert[2];
                    vertDic[4] = 2;
                }

                if (updateStart)
                {
                    wallVertArray[5] = Vert[0];
                    vertDic[5] = 0;
                }
            }
            else
            {
                if (updateEnd)
                {
                    wallVertArray[4] = Vert[0];
                    vertDic[4] = 0;
                }

                if (updateStart)
                {
                    wallVertArray[5] = Vert[2];
                    vertDic[5] = 2;
                }
            }
        }
    }

    /// <summary>
    /// Puts slots 1 and 2 on the left of start→end, swapping them with 5 and 4 when they are not,
    /// and then rebuilds the top cap from the six slots.
    /// </summary>
    public void CheckWallVertArray()
    {
        Vector2 start = StartData;
        Vector2 end = EndData;
        // A wall shorter than 0.05 keeps its previous slots and top mesh unchanged.
        if (Vector2.Distance(start, end) < 0.05f)
        {
            return;
        }

        if (!MyMathf.PointLeftSideLine(start, end, wallVertArray[1].Vec3ToVec2()))
        {
            Vector3 temp = wallVertArray[1];
            wallVertArray[1] = wallVertArray[5];
            wallVertArray[5] = temp;
        }

        if (!MyMathf.PointLeftSideLine(start, end, wallVertArray[2].Vec3ToVec2()))
        {
            Vector3 temp = wallVertArray[2];
            wallVertArray[2] = wallVertArray[4];
            wallVertArray[4] = temp;
        }
        // Slots 0 and 3 become the centres of the start and end edges; slot 1 at (0,3,0.1) and
        // slot 5 at (0,3,-0.1) give slot 0 at (0,3,0).
        wallVertArray[0] = (wallVertArray[1] + wallVertArray[5]) / 2f;
        wallVertArray[3] = (wallVertArray[2] + wallVertArray[4]) / 2f;

        //墙体
        if (wallVertArray.Length == 6)
        {
            for (int i = 0; i < 6; i++)
            {
                downSideVertArray[i] = new Vector3(wallVertArray[i].x, 0, wallVertArray[i].z);
            }
            mesh.vertices = wallVertArray;
            mesh.uv = MyMesh.PloygonUV(wallVertArray);
            mesh.uv2 = mesh.uv;
            // Fans out from slot 0 over the hexagon 0-1-2-3-4-5 in four triangles, which covers
            // the outline while it stays convex as seen from slot 0.
            mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 5 };
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
        }
    }

    /// <summary>
    /// Builds face 3's base quad from the slot 4/5 side, top points first; in OldWall mode each
    /// point is shifted by wallOffset, 0.005 along the wall's perpendicular.
    /// </summary>
    private void CheckWallOffset(out Vector3[] v)
    {
        if (HousePlanHelper.OldWall)
        {
            v = new Vector3[]
            {
                wallVertArray[4] + wallOffset,
                wallVertArray[5] + wallOffset,
                downSideVertArray[5] + wallOffset,
                downSideVertArray[4] + wallOffset,
            };
        }
        else
        {
            v = new Vector3[]
            {
                wallVertArray[4] ,
                wallVertArray[5] ,
                downSideVertArray[5],
                downSideVertArray[4] ,
            };
        }
    }

    bool isMainWall;
    bool isLowWall;
    Color curColor;
    /// <summary>
    /// Drops the extra polygons on both long faces, so the rebuilt faces 1 and 3 are plain quads.
    /// </summary>
    public void WallFaceReset()
    {
        polygon_bk.Clear();
        polygon_fr.Clear();
        CreateWallFace();
    }
    /// <summary>
    /// Empties the four side meshes and leaves the top cap alone; CreateWallFace fills them again.
    /// </summary>
    public void WallFaceClear()
    {
        Mesh m = wallBoundMesh[0].mesh;
        m.Clear();
        m = wallBoundMesh[1].mesh;
        m.Clear();
        m = wallBoundMesh[2].mesh;
        m.Clear();
        m = wallBoundMesh[3].mesh;
        m.Clear();
    }

    ChiCunController chicun;
    /// <summary>
    /// Rebuilds the side faces from the sorted slots: face 0 joins slots 5 and 1 at the start, face
    /// 1 spans the slot 1–2 side, face 2 joins slots 2 and 4 at the end, and face 3 spans the slot
    /// 4–5 side; the slots must already be sorted by VertexUpdate.
    /// </summary>
    public void CreateWallFace()
    {
        for (int i = 0; i < 6; i++)
        {
            // Every top point is reset to the model height, so height edits reach the faces
            // without sorting the corners again.
            wallVertArray[i].y = Model.Height;
            downSideVertArray[i] = new Vector3(wallVertArray[i].x, 0, wallVertArray[i].z);
        }

        Mesh m = wallBoundMesh[0].sharedMesh;
        m.Clear();
        m.vertices = new Vector3[]
        {
            wallVertArray[5 ],
            wallVertArray[1 ],
            downSideVertArray[1 ],
            downSideVertArray[5 ],
        };
        m.uv = m.vertices.PolygonUV(MidVert3);
        m.uv2 = m.uv;
        // The quad is ordered top, top, bottom, bottom and split into (0,2,1) and (0,3,2).
        m.triangles = new int[] { 0, 2, 1, 0, 3, 2 };
        m.RecalculateNormals();
        m.RecalculateBounds();
        m.UploadMeshData(false);

        m = wallBoundMesh[1].sharedMesh;
        m.Clear();
        List<Polygon> polys = new List<Polygon>();

        Vector3[] v = new Vector3[]
        {
            wallVertArray[1],
            wallVertArray[2],
            downSideVertArray[2],
            downSideVertArray[1]
        };
        Polygon poly = new Polygon(v);
        polys.Add(poly);
        if (polygon_bk != null && polygon_bk.Count > 0)
        {
            polys.AddRange(polygon_bk);
        }
        // The triangle indices refer to the vertices of all polygons in list order, so the vertex
        // list below is concatenated from polys in that same order.
        int[] tris = Delaunay.Instance.CreateDelaunary(polys, MidVert3).ToArray();
        // With no triangles the face stays empty after Clear, but its collider is still rebuilt
        // below.
        if (tris != null && tris.Length > 0)
        {
            List<Vector3> vs = new List<Vector3>();
            foreach (var item in polys)
            {
                vs.AddRange(item.vertex3);
            }
            m.vertices = vs.ToArray();
            m.uv = m.vertices.PolygonUV(MidVert3);
            m.uv2 = m.uv;
            m.triangles = tris;
            m.RecalculateNormals();
            m.RecalculateBounds();
            m.UploadMeshData(false);
        }
        this.UpdateCollider(wallBoundMesh[1].transform);
        m = wallBoundMesh[2].sharedMesh;
        m.Clear();
        m.vertices = new Vector3[]
        {
            wallVertArray[2],
            wallVertArray[4 ],
            downSideVertArray[4],
            downSideVertArray[2 ],
        };
        m.uv = m.vertices.PolygonUV(MidVert3);
        m.uv2 = m.uv;
        m.triangles = new int[] { 0, 2, 1, 0, 3, 2 };
        m.RecalculateNormals();
        m.RecalculateBounds();
        m.UploadMeshData(false);

        m = wallBoundMesh[3].sharedMesh;
        m.Clear();
        List<Polygon> polys2 = new List<Polygon>();
        CheckWallOffset(out Vector3[] v2);
        Polygon poly2 = new Polygon(v2);
        polys2.Add(poly2);
        if (polygon_fr != null && polygon_fr.Count > 0)
        {
            polys2.AddRange(polygon_fr);
        }
        int[] tris2 = Delaunay.Instance.CreateDelaunary(polys2, MidVert3).ToArray();
        if (tris2 != null && tris2.Length > 0)
        {
            List<Vector3> vs = new List<Vector3>();
            foreach (var item in polys2)
            {
                vs.AddRange(item.vertex3);
            }
            m.vertices = vs.ToArray();
            m.uv = m.vertices.PolygonUV(MidVert3);
            m.uv2 = m.uv;
            m.triangles = tris2;
            m.RecalculateNormals();
            m.RecalculateBounds();
            // The plane is defined by the first triangle's three points, so its normal follows
            // that triangle's winding.
            wallBoundMesh[3].GetComponent<MyPlane>().SetPlane(m.vertices[m.triangles[0]], m.vertices[m.triangles[1]], m.vertices[m.triangles[2]]);
            m.UploadMeshData(false);
        }
        this.UpdateCollider(wallBoundMesh[3].transform);
        // Read even when no triangles were produced; in that case it is whatever the plane last
        // held.
        normal = wallBoundMesh[3].GetComponent<MyPlane>().normal;
    }

    /// <summary>
    /// Shows or hides one side face and gives it a fresh BoxCollider when shown; face 3's collider
    /// is destroyed at the end of the frame on every call, whatever index is passed.
    /// </summary>
    public void UnVisibleWallEnabled(bool isActive, int index)
    {
        wallBoundMesh[index].gameObject.SetActive(isActive);
        if (isActive)
        {
            if (wallBoundMesh[index].gameObject.GetComponent<BoxCollider>() != null)
            {
                GameObject.DestroyImmediate(wallBoundMesh[index].gameObject.GetComponent<Collider>());
            }
            wallBoundMesh[index].gameObject.AddComponent<BoxCollider>();
        }
        GameObject.Destroy(wallBoundMesh[3].gameObject.GetComponent<Collider>());
    }

    /// <summary>
    /// The corners are ordered 0, 2, 3, 1 so the polygon runs around the footprint without crossing
    /// itself.
    /// </summary>
    public bool PointInWall(Vector2 position)
    {
        Vector2[] vs = new Vector2[]
        {
            Vert[0].Vec3ToVec2(),
            Vert[2].Vec3ToVec2(),
            Vert[3].Vec3ToVec2(),
            Vert[1].Vec3ToVec2(),
        };
        return MyMathf.PointInPolygon(position, vs);
    }
    /// <summary>
    /// Top-edge length of the slot 1–2 side, which CheckWallVertArray keeps on the left of
    /// start→end.
    /// </summary>
    public float GetLengthInner()
    {
        return Vector3.Distance(wallVertArray[1], wallVertArray[2]);
    }
    /// <summary>
    /// Removes the old MeshCollider at once and adds a new one, so the collider is built from the
    /// mesh just assigned.
    /// </summary>
    private void UpdateCollider(Transform trf)
    {
        GameObject.DestroyImmediate(trf.GetComponent<MeshCollider>());
        if (trf != null)
        {
            trf.gameObject.AddComponent<MeshCollider>();
        }
    }
    /// <summary>
    /// Calls OnUnSelect on each wall of the current plan whose key differs from id; the wall with
    /// that id is left as it is.
    /// </summary>
    public static void SelectCheck(string id)
    {
        foreach (var item in Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id])
        {
            if (item.Key != id)
            {
                item.Value.OnUnSelect();
            }
        }
    }

    /// <summary>
    /// Written only by ResetPoint.
    /// </summary>
    int leftIndex;
    /// <summary>
    /// Template material; each side face renders with its own copy.
    /// </summary>
    private Material wallFaceMat;
    public WallSurfacesController(Wall wall, GameObject view)
    {
        Model = wall;
        Obj = view;
        Obj.layer = GlobalValue.layerTo2D;
        wallFaceMat = Resources.Load<Material>("Line/Materials/wall");
        // Without the material asset the faces start from a plain Standard material.
        if (wallFaceMat == null) wallFaceMat = new Material(Shader.Find("Standard"));
        // The same new Mesh goes to Obj's filter and to this.mesh, so CheckWallVertArray edits the
        // mesh that Obj shows.
        this.mesh = Obj.GetComponent<MeshFilter>().mesh = new Mesh();
        mesh.name = "wall";
        doorways = new List<DoorwayController>();
        // ResetPoint, run from VertexUpdate below, overwrites all four entries.
        vertDic = new Dictionary<int, int>()
        {
            { 1,-1},
            { 2,-1},
            { 4,-1},
            { 5,-1},
        };
        wallVertArray = new Vector3[6];
        downSideVertArray = new Vector3[6];
        wallBoundMesh = new MeshFilter[4];
        string[] ss = new string[] { "lf", "bk", "rt", "fr" };
        for (int i = 0, count = wallBoundMesh.Length; i < count; i++)
        {
            var go = new GameObject(ss[i],
                  typeof(MeshRenderer),
                  typeof(MeshFilter));
            go.layer = GlobalValue.layerToQM;
            go.transform.parent = Obj.transform;
            go.GetComponent<MeshRenderer>().material = new Material(wallFaceMat);
            wallBoundMesh[i] = go.GetComponent<MeshFilter>();
            wallBoundMesh[i].mesh = new Mesh();
            // Face 1 casts two-sided shadows in both modes; face 3 gets the MyPlane that
            // CreateWallFace reads, and outside OldWall mode it starts hidden.
            if (!HousePlanHelper.OldWall)
            {
                if (i == 1)
                {
                    go.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
                }
                else if (i == 3)
                {
                    go.AddComponent<MyPlane>();
                    go.SetActive(false);
                }
            }
            else
            {
                if (i == 1)
                {
                    go.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
                }
                else if (i == 3)
                {
                    go.AddComponent<MyPlane>();
                }
            }
        }
        polygon_fr = new List<Polygon>();
        polygon_bk = new List<Polygon>();
        // Must come after the mesh, vertDic and arrays exist, since it writes to all of them.
        VertexUpdate();
        // Fetches the top mesh again from Obj's filter, taking the shared mesh in editor mode.
        if (DataController.executeEditor)
        {
            mesh = Obj.GetComponent<MeshFilter>().sharedMesh;
        }
        else
        {
            mesh = Obj.GetComponent<MeshFilter>().mesh;
        }
    }

    private Mesh mesh;

    //可修改
    //此数据表示A-B-C-D中的
    //A对应最先绘制的  1
    //B对应最先绘制的 对面 2
    //C对应最后绘制的 对面 4
    //D对应最后绘制的  5
    //         */D------4/      /2------C*       
    //         *|       *      *|       |*           
    //         * |      *     * |       | *          
    //         *  |     *    *  |       |  *         
    //         *  |     *    *  |       |  *         
    //         * 1|-----*0  0* 2|-------|3 *       
    //         */ A------B/                         
    //底面墙面区域作为一个整体，如果墙体坐标发生偏移,
    //对应的A,B两点不变，而C,D会按照向量放方向改变
    //也就相当于D-A一侧产生顺时针偏移,如果非零区域则逆时针偏移 
    //itemValue = -1表示正在更改中
    private Dictionary<int, int> vertDic;
    /// <summary>
    /// Top outline at wall height: slots 1/2 are the left corners from start to end, 5/4 the right
    /// ones, and 0/3 the edge centres once CheckWallVertArray has run.
    /// </summary>
    public Vector3[] wallVertArray;
    /// <summary>
    /// The same six points at y = 0, refreshed by CheckWallVertArray and CreateWallFace.
    /// </summary>
    private Vector3[] downSideVertArray;
    private Vector3 wallOffset;
    /// <summary>
    /// Side faces on child objects, indexed 0–3 in the order of the names set in the constructor.
    /// </summary>
    private MeshFilter[] wallBoundMesh;

    public bool selected;
    /// <summary>
    /// A selected wall closes the view; otherwise, unless copy mode is on, the view opens for this
    /// wall and every other wall in the plan is deselected.
    /// </summary>
    public void Select()
    {
        if (selected)
        {
            ViewHelper.Close();
        }
        else
        {
            if (GlobalValue.copySetting)
            {
                return;
            }
            vertexMoves = null;
            ViewHelper.Open(this, Model);

            SelectCheck(Model.Id);
        }
    }

    public void UnSelect()
    {
    }

    List<Vertex> vertexMoves;

    /// <summary>
    /// The slot 1–2 quad that forms face 1's outer boundary, top corners first.
    /// </summary>
    public List<Vector3> WallAreaData()
    {
        List<Vector3> points = new List<Vector3>();
        points.Add(wallVertArray[1]);
        points.Add(wallVertArray[2]);
        points.Add(downSideVertArray[2]);
        points.Add(downSideVertArray[1]);
        return points;
    }

    /// <summary>
    /// Model.Type holds one of these as an int; UpdateWallVertArray pins a dragged point to the
    /// wall height only for End.
    /// </summary>
    public enum AdjustType
    {
        /// <summary>
        /// 两头都调整
        /// </summary>
        Both,

        /// <summary>
        /// 只有开始端点调
        /// </summary>
        Start,

        /// <summary>
        /// 只有结束端点调
        /// </summary>
        End,
    }
}
