/*
 * Builds the editable geometry for a flat polygon area: a filled floor mesh, one controller per
 * edge and one per corner, all placed just below HousePlanHelper.FloorHeight. BuiderAreaController
 * owns the shared point list and creates the edges and corners from it. Every move goes through
 * VertexMove or MoveVertex, which update the point list, the corner object, the two edges that
 * touch that corner and the manager's AllVertexList. The floor mesh is then rebuilt with AreaMesh.
 * Areas with 20 or more points are built in a reduced mode, with no edge meshes and no corner
 * objects.
 */
using ClipperLib;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ClipperLib
{
    /// <summary>
    /// Carries only a message string on top of Exception.
    /// </summary>
    internal class ClipperException : Exception
    {
        public ClipperException(string description) : base(description)
        {
        }
    }
}

/// <summary>
/// One polygon edge from Model.Start to Model.End, drawn as a six-point flat strip that is visible
/// only while selected.
/// </summary>
public class AreaEdgeController:ISelect
{
    #region Model & View
    public AreaEdge Model;
    public GameObject Obj;
    private Mesh mesh;
    private Material mat;
    private MeshRenderer renderer;    
    #endregion
    #region Vertex information

    public Vector2 MidVert2 { get; private set; }

    public Vector3 MidVert3{ get; private set; }
    //墙体6个顶点  [顶点中点] 左上下 右上下
    public Vector3[] wallVertArray;
    /// <summary>
    /// The four points from MyMesh.LineVertices, rebuilt on every VertexUpdate; ResetPoint reads
    /// all four indices.
    /// </summary>
    public Vector3[] Vert { get; private set; }

    public float Angle_360 { get; private set; } 
    #endregion

    private float height;
    private VertexAndLineView view;

    /// <summary>
    /// When true, no mesh, material, renderer or view is set up, so mesh building, Select and
    /// UnSelect all return early.
    /// </summary>
    private bool m_IsCircle = false;

    public bool selected;

    /// <summary>
    /// The mesh must be created before the VertexUpdate call at the end, because CheckWallVertArray
    /// writes into it.
    /// </summary>
    public AreaEdgeController(AreaEdge wall, GameObject view, float height, bool isCircle = false)
    {
        Model = wall;
        wallVertArray = new Vector3[6];
        this.height = height;
        this.Obj = view;
        m_IsCircle = isCircle;
        if (!m_IsCircle)
        {
            this.view = view.GetComponent<VertexAndLineView>();
            mesh = new Mesh();
            Obj.GetComponent<MeshFilter>().mesh = mesh;
            // Starts hidden; Select and UnSelect switch this renderer on and off.
            view.GetComponent<MeshRenderer>().enabled = false;


            mat = Resources.Load<Material>("Line/Materials/helpline");

            // Each edge gets its own new Material built from the loaded one, rather than sharing
            // the asset.
            view.GetComponent<MeshRenderer>().material = new Material(mat);
            renderer = view.GetComponent<MeshRenderer>();
        }

        VertexUpdate();
    }

    /// <summary>
    /// 每一次墙体俩点坐标改变时调用这个方法更新墙体其他属性
    /// </summary>
    public void VertexUpdate()
    {
        Vector2 start = Model.Start;
        Vector2 end = Model.End;
        // Example: start (0,0) and end (4,2) give MidVert2 (2,1) and MidVert3 (2,height,1).
        MidVert2 = new Vector2((start.x + end.x) * 0.5f, (start.y + end.y) * 0.5f);
        MidVert3 = new Vector3(MidVert2.x, height, MidVert2.y);

        Angle_360 = MyMathf.GetDegree_360(start, end, Vector2.right);
        wallVertArray[0] = Helper.Vec2ToVec3(start, height);
        wallVertArray[3] = Helper.Vec2ToVec3(end, height);
        // Vert must be refreshed before ResetPoint runs, because ResetPoint sorts these points
        // into the corner slots.
        Vert = MyMesh.LineVertices(start, end, height, 0.1f);

        ResetPoint(true, true);
        CheckWallVertArray();
    }

    /// <summary>
    /// Treats Vert[0] and Vert[2] as one side pair and Vert[1] and Vert[3] as the other. Whichever
    /// pair holds the point left of start→end fills slots 1 and 2; the other pair fills 5 and 4.
    /// updateStart controls slots 1 and 5, and updateEnd controls slots 2 and 4.
    /// </summary>
    public void ResetPoint(bool updateStart, bool updateEnd)
    {
        int num;
        // num is 0 when Vert[0] is on the left of the start→end line, which puts the
        // Vert[0]/Vert[2] pair into the left-hand slots.
        if (MyMathf.PointLeftSideLine(Model.Start, Model.End, Helper.Vec3ToVec2(Vert[0])))
        {
            num = 0;
        }
        else
        {
            num = 1;
        }
        Vector2 start = Model.Start;
        // Distances from Model.Start decide which point of each pair is the start corner. For
        // example, if Vert[0] is 0.1 away and Vert[2] is 4.0 away, Vert[0] goes to slot 1 and
        // Vert[2] to slot 2.
        float num2 = Vector2.Distance(start, Helper.Vec3ToVec2(Vert[0]));
        float num3 = Vector2.Distance(start, Helper.Vec3ToVec2(Vert[2]));
        float num4 = Vector2.Distance(start, Helper.Vec3ToVec2(Vert[1]));
        float num5 = Vector2.Distance(start, Helper.Vec3ToVec2(Vert[3]));
        if (num == 0)
        {
            if (num2 < num3)
            {
                if (updateStart)
                {
                    wallVertArray[1] = Vert[0];
                }
                if (updateEnd)
                {
                    wallVertArray[2] = Vert[2];
                }
            }
            else
            {
                if (updateStart)
                {
                    wallVertArray[1] = Vert[2];
                }
                if (updateEnd)
                {
                    wallVertArray[2] = Vert[0];
                }
            }
            if (num4 < num5)
            {
                if (updateEnd)
                {
                    wallVertArray[4] = Vert[3];
                }
                if (updateStart)
                {
                    wallVertArray[5] = Vert[1];
                }
            }
            else
            {
                if (updateEnd)
                {
                    wallVertArray[4] = Vert[1];
                }
                if (updateStart)
                {
                    wallVertArray[5] = Vert[3];
                }
            }
        }
        else
        {
            if (num4 < num5)
            {
                if (updateStart)
                {
                    wallVertArray[1] = Vert[1];
                }
                if (updateEnd)
                {
                    wallVertArray[2] = Vert[3];
                }
            }
            else
            {
                if (updateStart)
                {
                    wallVertArray[1] = Vert[3];
                }
                if (updateEnd)
                {
                    wallVertArray[2] = Vert[1];
                }
            }
            if (num2 < num3)
            {
                if (updateEnd)
                {
                    wallVertArray[4] = Vert[2];
                }
                if (updateStart)
                {
                    wallVertArray[5] = Vert[0];
                }
            }
            else
            {
                if (updateEnd)
                {
                    wallVertArray[4] = Vert[0];
                }
                if (updateStart)
                {
                    wallVertArray[5] = Vert[2];
                }
            }
        }
    }

    /// <summary>
    /// Makes sure slots 1 and 2 lie left of start→end by swapping them with 5 and 4 when needed. It
    /// then recomputes both midpoints and, outside reduced mode, rebuilds the mesh and collider.
    /// </summary>
    private void CheckWallVertArray()
    {
        if (!MyMathf.PointLeftSideLine(Model.Start, Model.End, Helper.Vec3ToVec2(wallVertArray[1])))
        {
            Vector3 value = wallVertArray[1];
            wallVertArray[1] = wallVertArray[5];
            wallVertArray[5] = value;
        }
        if (!MyMathf.PointLeftSideLine(Model.Start, Model.End, Helper.Vec3ToVec2(wallVertArray[2])))
        {
            Vector3 value = wallVertArray[2];
            wallVertArray[2] = wallVertArray[4];
            wallVertArray[4] = value;
        }

        //设置中点  唯一控制俩点的方式
        wallVertArray[0] = (wallVertArray[1] + wallVertArray[5]) / 2f;
        // Example: slot 2 at (4,h,0.1) and slot 4 at (4,h,-0.1) give slot 3 at (4,h,0).
        wallVertArray[3] = (wallVertArray[2] + wallVertArray[4]) / 2f;

        // In reduced mode only the vertex data is kept; there is no mesh and no collider.
        if (m_IsCircle) { return; }

        if (wallVertArray.Length == 6)
        {
            // The fan (0,2,1), (0,3,2), (0,4,3), (0,5,4) goes around the outline from slot 0, so
            // the slot order fixed above sets the face winding.
            mesh.vertices = wallVertArray;
            mesh.uv = MyMesh.PloygonUV(wallVertArray);
            mesh.uv2 = mesh.uv;

            //数据源没有变所以顶点和法线的拓扑关系是一样的
            mesh.triangles = new int[]
            {
             0, 2, 1, //face front
			 0, 3, 2,
			 0, 4, 3,
			 0, 5, 4
            };
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
        }
        // Runs after every geometry change, so the collider is recreated against the new mesh.
        UpdateCollider(this.Obj.transform);
    }
    private void UpdateCollider(Transform trf)
    {
        // Removes the old MeshCollider at once and adds a fresh one on the same object.
        GameObject.DestroyImmediate(trf.GetComponent<MeshCollider>());
        if (trf != null)
        {
            trf.gameObject.AddComponent<MeshCollider>();
        }
    }

    /// <summary>
    /// Shows the strip and passes the flag to the VertexAndLineView; does nothing in reduced mode.
    /// </summary>
    public void Select() {
        if (m_IsCircle) { return; }
        selected = true;
        renderer.enabled = selected;
        view.selected = selected;
    }
    public void UnSelect() {
        if (m_IsCircle) { return; }
        selected = false;
        renderer.enabled = selected;
        view.selected = selected;
    }
}
/// <summary>
/// Links one AreaVertex to its marker object; in reduced mode Obj is null and only the model is
/// updated.
/// </summary>
public class AreaVertexController
{
    #region Model
    public AreaVertex Model;
    #endregion

    #region  
    public GameObject Obj;
    #endregion

    private bool m_IsCricle;

    public AreaVertexController(AreaVertex ver, GameObject view, bool isCricle = false)
    {
        m_IsCricle = isCricle;
        Model = ver;
        Obj = view;
    }

    /// <summary>
    /// Stores the new position and, when a marker exists, moves it in X and Z while keeping its
    /// current height.
    /// </summary>
    public void MoveVertex(int index, Vector2 pos)
    {
        Model.Pos = pos;
        if (m_IsCricle) { return; }
        Obj.transform.position = Helper.Vec2ToVec3(pos, Obj.transform.position.y);
    }
}

/// <summary>
/// Owns one polygon area. The object's MeshFilter holds the floor mesh, and areaVerts, wallArray
/// and vertexArray share one index order.
/// </summary>
public class BuiderAreaController:ISelect
{
    public GameObject obj;

    /// <summary>
    /// The same list passed to the constructor, edited in place. Point i is corner i, and edge i
    /// runs from point i to point i+1.
    /// </summary>
    public List<Vector2> areaVerts;

    public AreaEdgeController[] wallArray;

    public AreaVertexController[] vertexArray;

    private float heightOffsetValue = 0;

    /// <summary>
    /// The setter only stores the value. AreaMesh reads it on each rebuild, but edge and corner
    /// heights are fixed when they are created.
    /// </summary>
    public float HeightOffseValue
    {
        get
        {
            return heightOffsetValue;
        }
        set
        {
            heightOffsetValue = value;
        }
    }

    public bool selected = false;

    /// <summary>
    /// areaV 逆时针顺序
    /// </summary>
    public BuiderAreaController(GameObject obj, List<Vector2> areaV) {
        // Both arrays hold one entry per point. AreaMesh runs first and reads areaVerts and
        // heightOffsetValue, which are set just above.
        this.obj = obj;
        areaVerts = areaV;
        heightOffsetValue = 0;
        wallArray = new AreaEdgeController[areaV.Count];
        vertexArray = new AreaVertexController[areaV.Count];
        AreaMesh();
        CreateLineSeg(areaV,obj);
        CreateVertex(areaV,obj);
    }

    private void CreateVertex(List<Vector2> areaV, GameObject obj) {
        GameObject parent = new GameObject("Vertexs");
        parent.layer = GlobalValue.layerToGoods;
        parent.transform.parent = obj.transform;
        GameObject pointPrefab = Singleton<BuiderModelManager>.Instance.pointPrefab;
        for (int i = 0, len = areaV.Count; i < len; i++) {
            AreaVertex ver = new AreaVertex() { AttachId = obj.name, Id = i, Pos = areaV[i] };
            // Below 20 points each corner gets a hidden marker object; from 20 points on, corners
            // carry only model data.
            if (areaV.Count < 20) {

            // Markers sit 0.02 below floor height, minus the offset, and are rotated -90 degrees
            // about X.
            GameObject g = GameObject.Instantiate(pointPrefab, Helper.Vec2ToVec3(areaV[i],HousePlanHelper.FloorHeight-0.02f-heightOffsetValue), Quaternion.Euler(new Vector3(-90, 0, 0)));
                g.AddComponent<VertexAndLineView>();
                g.GetComponent<MeshRenderer>().enabled = false;
                g.name = i.ToString();
                g.layer = GlobalValue.layerToGoods;
                g.transform.parent = parent.transform;
                vertexArray[i] = new AreaVertexController(ver, g);
            }
            else {
                vertexArray[i] = new AreaVertexController(ver, null,true);
            }
        }
    }

    /// <summary>
    /// Creates one child object per edge under an "Edges" parent. Each edge has a MeshFilter,
    /// MeshRenderer and VertexAndLineView, even in reduced mode.
    /// </summary>
    private void CreateLineSeg(List<Vector2> areaV,GameObject obj) {
        GameObject parent = new GameObject("Edges");
        parent.layer = GlobalValue.layerToGoods;
        parent.transform.parent = obj.transform;
        for (int i = 0, len = areaV.Count; i < len; i++) {
            GameObject go = new GameObject(i.ToString(), new Type[] { typeof(MeshFilter), typeof(MeshRenderer), typeof(VertexAndLineView)});
            AreaEdge aw = new AreaEdge();
            aw.Id = i;
            aw.Start = areaV[i];
            // The modulo closes the loop; with 4 points, edge 3 runs from point 3 back to point 0.
            aw.End = areaV[(i + 1) % len];
            go.layer = GlobalValue.layerToGoods;
            go.transform.parent = parent.transform;
            if (areaV.Count < 20) {
                wallArray[i] = new AreaEdgeController(aw, go,HousePlanHelper.FloorHeight - 0.02f - heightOffsetValue,false);
            }
            else {
                wallArray[i] = new AreaEdgeController(aw, go, HousePlanHelper.FloorHeight - 0.02f - heightOffsetValue,true);
            }
        }
    }

    /// <summary>
    /// Rebuilds the floor mesh from areaVerts on each call: points go into XZ at one height, UVs
    /// come from MyMesh.PloygonUV and triangles from MeshTriangles, then normals, bounds and the
    /// box collider are refreshed.
    /// </summary>
    private void AreaMesh() 
    {
        Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
        mesh.Clear();
        List<Vector3> verts_mesh = new List<Vector3>();
        foreach (Vector2 v in areaVerts) 
        {
            verts_mesh.Add(Helper.Vec2ToVec3(v, HousePlanHelper.FloorHeight - 0.02f - heightOffsetValue));
        }
        mesh.vertices = verts_mesh.ToArray();
        mesh.uv = MyMesh.PloygonUV( mesh.vertices);

        // The 2D copy lists the points in reverse, so vert2[0] is the last mesh vertex; this
        // reversed list is what the triangulator receives.
        Vector2[] vert2 = new Vector2[(mesh.vertices.Length)];
        
        for (int i = 0, len = vert2.Length; i < len; i++) 
        {
            vert2[i] = Helper.Vec3ToVec2(mesh.vertices[mesh.vertices.Length-i-1]);
        }
        
        mesh.triangles = WELDAREX.Extand.MeshTriangles.Instance.AntiTrianglesList(vert2);

        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        // The BoxCollider is recreated after every rebuild so it matches the current mesh.
        UpdateCollider();
    }

    /// <summary>
    /// Shifts every corner by the same offset. A zero offset skips the moves but still rebuilds the
    /// floor mesh.
    /// </summary>
    public void AreaMove(Vector2 offset)
    {
        if (offset != Vector2.zero)
        {
            for (int i = 0, len = areaVerts.Count; i < len; i++) {

                VertexMove(i, offset);
            }
        }
        AreaMesh();
    }

    /// <summary>
    /// Moves both ends of edge index; with 4 points, EdgeMove(3, d) moves points 3 and 0.
    /// </summary>
    public void EdgeMove(int index, Vector2 offset) {
        int num = areaVerts.Count;
        VertexMove(index, offset);
        VertexMove((index + 1) % num, offset);
        AreaMesh();
    }

    /// <summary>
    /// Does not rebuild the floor mesh; AreaMove and EdgeMove call AreaMesh once all their moves
    /// are done.
    /// </summary>
    public void VertexMove(int index, Vector2 offset) {
        int num = areaVerts.Count;
        // The old position is taken out of the manager's list before the change and the new one
        // added after, so the list follows the point.
        Singleton<BuiderModelManager>.Instance.AllVertexList.Remove(areaVerts[index]);
        areaVerts[index] += offset;
        vertexArray[index].MoveVertex(index, areaVerts[index]);
        Singleton<BuiderModelManager>.Instance.AllVertexList.Add(areaVerts[index]);
        // The previous edge wraps around; with 5 points, moving point 0 changes the End of edge 4
        // and the Start of edge 0.
        wallArray[(index + num - 1) % num].Model.End = areaVerts[index];
        wallArray[index].Model.Start = areaVerts[index];
        wallArray[index].VertexUpdate();
        wallArray[(index + num - 1) % num].VertexUpdate();
    }
    /// <summary>
    /// Same steps as VertexMove but with an absolute position, and it rebuilds the floor mesh
    /// itself.
    /// </summary>
    public void MoveVertex(int index,Vector2 pos) {
        int num = areaVerts.Count;
        Singleton<BuiderModelManager>.Instance.AllVertexList.Remove(areaVerts[index]);
        areaVerts[index] = pos;
        vertexArray[index].MoveVertex(index, areaVerts[index]);
        Singleton<BuiderModelManager>.Instance.AllVertexList.Add(areaVerts[index]);
        wallArray[(index + num - 1) % num].Model.End = areaVerts[index];
        wallArray[index].Model.Start = areaVerts[index];
        wallArray[index].VertexUpdate();
        wallArray[(index + num - 1) % num].VertexUpdate();
        AreaMesh();
    }
    private void UpdateCollider()
    {
        GameObject.DestroyImmediate(obj.GetComponent<BoxCollider>());
        if (obj != null)
        {
            obj.gameObject.AddComponent<BoxCollider>();
        }
    }

    /// <summary>
    /// Only sets the flag; unlike an edge, the area shows no visual change.
    /// </summary>
    public void UnSelect()
    {
        this.selected = false;
    }

    public void Select()
    {
        this.selected = true;
    }
    
}
