/*
 * Moves and turns object a so that its face a_Face lies against face b_Face of object b. For each
 * face it averages the vertices and normals, then converts them to world space. It shifts a by the
 * gap between the two centres and passes b's centre to pbMeshOps.CenterPivot. Last, it rotates a
 * in world space so that the two face normals point at each other.
 */
using UnityEngine;
using ProBuilder2.Common;
using ProBuilder2.MeshOperations;

/// <summary>
/// 墙的对齐功能
/// </summary>
public class FaceSnap
{
    /// <summary>
    /// FaceSnap助手类构造参数
    /// </summary>
    public FaceSnap()
    {

    }
    /// <summary>
    /// 将两面紧贴对齐
    /// </summary>
    /// <param name="a_Obj"></param>
    /// <param name="a_Face"></param>
    /// <param name="b_Obj"></param>
    /// <param name="b_Face"></param>
    public static void Snap(pb_Object a_Obj, pb_Face a_Face, pb_Object b_Obj, pb_Face b_Face)
    {
        int[] distinctIndices = b_Face.distinctIndices;
        Vector3[] vertices = b_Obj.msh.vertices;
        Vector3 mAppVertices = Vector3.zero;
        Vector3[] appVertices = new Vector3[distinctIndices.Length];
        Vector3 normal = Vector3.zero;
        for (int i = 0; i < appVertices.Length; i++)
        {
            int pId = distinctIndices[i];
            appVertices[i] = vertices[pId];
            mAppVertices += appVertices[i];
            normal += b_Obj.msh.normals[pId];
        }
        // The Vector4 built from three values has w = 0, so the matrix applies only rotation and
        // scale, and the position is added afterwards; dividing by the count gives the mean, e.g.
        // four vertices summing to (4,0,0) give (1,0,0).
        mAppVertices = (Vector3)(b_Obj.transform.localToWorldMatrix * new Vector4(mAppVertices.x, mAppVertices.y, mAppVertices.z) / appVertices.Length) + b_Obj.transform.position;
        normal = (Vector3)(b_Obj.transform.localToWorldMatrix * new Vector4(normal.x, normal.y, normal.z) / appVertices.Length);
        distinctIndices = a_Face.distinctIndices;
        vertices = a_Obj.msh.vertices;
        appVertices = new Vector3[distinctIndices.Length];
        Vector3 mAddVertices = Vector3.zero;
        Vector3 addNormal = Vector3.zero;
        for (int i = 0; i < appVertices.Length; i++)
        {
            int pId = distinctIndices[i];
            appVertices[i] = vertices[pId];
            mAddVertices += appVertices[i];
            addNormal += a_Obj.msh.normals[pId];
        }
        mAddVertices = (Vector3)(a_Obj.transform.localToWorldMatrix * new Vector4(mAddVertices.x, mAddVertices.y, mAddVertices.z) / appVertices.Length) + a_Obj.transform.position;
        addNormal = (Vector3)(a_Obj.transform.localToWorldMatrix * new Vector4(addNormal.x, addNormal.y, addNormal.z) / appVertices.Length);
        // Subtracting this offset puts the centre of a's face onto the centre of b's face.
        Vector3 offset = mAddVertices - mAppVertices;
        a_Obj.transform.position -= offset;
        pbMeshOps.CenterPivot(a_Obj, mAppVertices);
        // The summed normals are not normalized, which is fine here because FromToRotation uses
        // only their directions; the target is b's normal reversed, so the faces end up facing
        // each other.
        Quaternion offsetRotation = Quaternion.FromToRotation(addNormal, -normal);
        a_Obj.transform.Rotate(offsetRotation.eulerAngles.x, offsetRotation.eulerAngles.y, offsetRotation.eulerAngles.z, Space.World);
    }
}
