/*
 * Combines two GameObjects' meshes with a CSG union, subtraction or intersection chosen by
 * EditorState, and returns the result as a ProBuilder pb_Object.
 */
using UnityEngine;
using Parabox.CSG;
using ProBuilder2.MeshOperations;
using ProBuilder2.Common;
/// <summary>
/// 创建boolean_union时使用并集运算 创建boolean_subtraction时使用差集运算 创建boolean_intersection时使用交集运算
/// </summary>
public static class ObjBoolean {
    public static pb_Object BooleanOperation(GameObject lhs, GameObject rhs, EditorState type) {
        // Any other state leaves lhs's shared mesh as the result.
        Mesh tmp = lhs.GetComponent<MeshFilter>().sharedMesh;
        switch (type) {
            case EditorState.boolean_Union:
                tmp = CSG.Union(lhs, rhs);
                break;
            case EditorState.boolean_Subtract:
                tmp = CSG.Subtract(lhs, rhs);
                break;
            case EditorState.boolean_Intersection:
                tmp = CSG.Intersect(lhs, rhs);
                break;
        }
        // A throwaway GameObject with a Standard material carries the mesh into the conversion and
        // is destroyed right after.
        GameObject go = new GameObject();
        Material material = new Material(Shader.Find("Standard"));
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
        go.AddComponent<MeshFilter>().sharedMesh = tmp;
        pb_Object pb = pbMeshOps.CreatePbObjectWithTransform(go.transform, false);
        Object.DestroyImmediate(go);
        return pb;
    }
}
