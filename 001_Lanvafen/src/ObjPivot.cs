using UnityEngine;
using ProBuilder2.Common;

/// <summary>
/// 物体轴心点设置
/// </summary>
public static class ObjPivot
{
    /// <summary>
    /// 获取设置前的轴心，方便后续设置
    /// </summary>
    /// <param name="obj">物体</param>
    /// <returns>轴心位置</returns>
    public static Vector3 GetObjPivot(GameObject obj)
    {
        // The centre of the mesh's bounds, whose size the pivot methods measure from (a vertex
        // average leans towards where the vertices crowd).
        Vector3 vertices_Obj = obj.GetComponent<MeshFilter>().mesh.bounds.center;

        return vertices_Obj;
    }

    /// <summary>
    /// 设置物体轴心
    /// </summary>
    /// <param name="pivot">原转心对应轴心点位置</param>
    private static void SetObjPivot(GameObject obj, Vector3 pivot)
    {
        Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
        Vector3[] mv = mesh.vertices;
        for (int i = 0; i < mv.Length; i++)
        {
            // Shifts every local vertex by the offset, so the mesh moves relative to its
            // transform, which stays where it is.
            mv[i] = mv[i] + pivot;
        }
        Bounds bounds = mesh.bounds;
        bounds.center += pivot;
        mesh.bounds = bounds;
        mesh.vertices = mv;

        // A ProBuilder object keeps its own vertex list; it gets the same shift and is rebuilt so
        // later ProBuilder edits do not bring the old geometry back.
        pb_Object pb = obj.GetComponent<pb_Object>();
        if (pb != null)
        {
            Vector3[] pv = pb.vertices;
            for (int i = 0; i < pv.Length; i++)
            {
                pv[i] = pv[i] + pivot;
            }
            pb.SetVertices(pv);
            pb.ToMesh();
            pb.Refresh();
        }
    }
    /// <summary>
    /// 设置下方中心轴心
    /// </summary>
    public static void SetObjPivotOnDownCenter(GameObject obj)
    {
        Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
        Vector3 size = mesh.bounds.size;
        // The target is expressed as an offset from the bounds centre. Example: height 2 with the
        // centre at the origin gives a shift of (0, 1, 0), so the bottom ends up at y = 0.
        Vector3 newPivot = new Vector3(0, size.y / 2, 0);

        Vector3 vertices_Obj = GetObjPivot(obj);

        Vector3 dis = newPivot - vertices_Obj;
        SetObjPivot(obj, dis);
    }
    /// <summary>
    /// 设置上方中心轴心
    /// </summary>
    /// <param name="obj"></param>
    public static void SetObjPivotOnUpCenter(GameObject obj)
    {
        Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
        Vector3 size = mesh.bounds.size;
        Vector3 newPivot = new Vector3(0, -size.y / 2, 0);

        Vector3 vertices_Obj = GetObjPivot(obj);

        Vector3 dis = newPivot - vertices_Obj;
        SetObjPivot(obj, dis);
    }
    /// <summary>
    /// 设置左侧中心轴心
    /// </summary>
    /// <param name="obj"></param>
    public static void SetObjPivotOnLeftCenter(GameObject obj)
    {
        Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
        Vector3 size = mesh.bounds.size;
        Vector3 newPivot = new Vector3(size.x / 2, 0, 0);

        Vector3 vertices_Obj = GetObjPivot(obj);

        Vector3 dis = newPivot - vertices_Obj;

        SetObjPivot(obj, dis);
    }
    /// <summary>
    /// 设置右侧中心轴心
    /// </summary>
    /// <param name="obj"></param>
    public static void SetObjPivotOnRightCenter(GameObject obj)
    {
        Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
        Vector3 size = mesh.bounds.size;
        Vector3 newPivot = new Vector3(-size.x / 2, 0, 0);

        Vector3 vertices_Obj = GetObjPivot(obj);

        Vector3 dis = newPivot - vertices_Obj;
        SetObjPivot(obj, dis);
    }
    /// <summary>
    /// 设置后侧中心轴心
    /// </summary>
    /// <param name="obj"></param>
    public static void SetObjPivotOnBackCenter(GameObject obj)
    {
        Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
        Vector3 size = mesh.bounds.size;
        Vector3 newPivot = new Vector3(0, 0, size.z / 2);

        Vector3 vertices_Obj = GetObjPivot(obj);

        Vector3 dis = newPivot - vertices_Obj;
        SetObjPivot(obj, dis);
    }

    /// <summary>
    /// 设置前侧中心轴心
    /// </summary>
    /// <param name="obj"></param>
    public static void SetObjPivotOnFrontCenter(GameObject obj)
    {
        Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
        Vector3 size = mesh.bounds.size;

        Vector3 vertices_Obj = GetObjPivot(obj);

        Vector3 newPivot = new Vector3(0, 0, -size.z / 2);

        Vector3 dis = newPivot - vertices_Obj;
        SetObjPivot(obj, dis);
    }
    /// <summary>
    /// 设置中间轴心
    /// </summary>
    /// <param name="obj"></param>
    public static void SetObjPivotOnCenter(GameObject obj)
    {
        Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
        Vector3 size = mesh.bounds.size;
        // A zero target moves the bounds centre onto the transform origin.
        Vector3 newPivot = new Vector3(0, 0, 0);

        Vector3 vertices_Obj = GetObjPivot(obj);

        Vector3 dis = newPivot - vertices_Obj;
        SetObjPivot(obj, dis);
    }
    /// <summary>
    /// 设置自定义位置轴心
    /// </summary>
    /// <param name="obj"></param>
    public static void SetObjPivotOnCustomPos(GameObject obj,Vector3 pos)
    {
        Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
        Vector3 size = mesh.bounds.size;
        // pos is in the mesh's local space and is where the bounds centre ends up, not a world
        // position.
        Vector3 newPivot = pos;

        Vector3 vertices_Obj = GetObjPivot(obj);

        Vector3 dis = newPivot - vertices_Obj;
        SetObjPivot(obj, dis);
    }
}
