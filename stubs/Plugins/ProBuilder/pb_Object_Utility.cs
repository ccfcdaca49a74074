// Stand-in for ProBuilder 2 (pb_Object_Utility, pb_WingedEdge, pb_PolyShape): vertex moves that carry every vertex on the same point, face lookup, edges.
using System.Collections.Generic;
using System.Linq;
using ProBuilder2.Common;
using UnityEngine;

public static class pb_Object_Utility
{
    /// <summary>
    /// Moves the given vertices by offset (local space). Every vertex on the same point as one of
    /// them moves too, each once. The mesh gets the new positions at once.
    /// </summary>
    public static void TranslateVertices(this pb_Object pb, int[] selectedTriangles, Vector3 offset)
    {
        if (selectedTriangles == null || selectedTriangles.Length == 0) return;
        Vector3[] v = pb.vertices;
        int[] group = GroupLookup(pb.sharedIndices, v.Length);
        HashSet<int> moved = new HashSet<int>();
        foreach (int i in selectedTriangles)
        {
            if (i < 0 || i >= v.Length) continue;
            int g = group[i];
            if (g < 0 || g >= pb.sharedIndices.Length) { if (moved.Add(-1 - i)) v[i] += offset; continue; }
            if (!moved.Add(g)) continue;
            foreach (int k in pb.sharedIndices[g]) v[k] += offset;
        }
        Mesh m = pb.msh;
        if (m.vertexCount == v.Length) m.vertices = v;
    }

    /// <summary>As TranslateVertices, with the offset given in world space.</summary>
    public static void TranslateVertices_World(this pb_Object pb, int[] selectedTriangles, Vector3 offset)
    {
        Vector3 local = pb.transform.worldToLocalMatrix.MultiplyVector(offset);
        pb.TranslateVertices(selectedTriangles, local);
    }

    /// <summary>World positions of the vertices at the given indices, in that order.</summary>
    public static Vector3[] VerticesInWorldSpace(this pb_Object pb, int[] indices)
    {
        Vector3[] result = new Vector3[indices.Length];
        for (int i = 0; i < indices.Length; i++) result[i] = pb.transform.TransformPoint(pb.vertices[indices[i]]);
        return result;
    }

    /// <summary>Finds the face that holds the triangle (three vertex indices, any order).</summary>
    public static bool FaceWithTriangle(this pb_Object pb, int[] tri, out pb_Face face)
    {
        face = null;
        if (tri == null || tri.Length < 3) return false;
        foreach (pb_Face f in pb.faces)
        {
            int[] t = f.indices;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                if (SameTriangle(t[i], t[i + 1], t[i + 2], tri[0], tri[1], tri[2]))
                {
                    face = f;
                    return true;
                }
            }
        }
        return false;
    }

    static bool SameTriangle(int a, int b, int c, int x, int y, int z)
    {
        return (a == x || a == y || a == z) && (b == x || b == y || b == z) && (c == x || c == y || c == z);
    }

    /// <summary>Groups the vertices that sit on one point.</summary>
    internal static int[][] GroupByPosition(Vector3[] v)
    {
        Dictionary<Vector3, List<int>> groups = new Dictionary<Vector3, List<int>>();
        List<List<int>> order = new List<List<int>>();
        for (int i = 0; i < v.Length; i++)
        {
            if (!groups.TryGetValue(v[i], out List<int> g))
            {
                g = new List<int>();
                groups.Add(v[i], g);
                order.Add(g);
            }
            g.Add(i);
        }
        return order.Select(g => g.ToArray()).ToArray();
    }

    /// <summary>For each vertex, the number of its group (-1 when in none).</summary>
    internal static int[] GroupLookup(int[][] shared, int vertexCount)
    {
        int[] lookup = Enumerable.Repeat(-1, vertexCount).ToArray();
        for (int g = 0; g < shared.Length; g++)
        {
            foreach (int i in shared[g]) if (i >= 0 && i < vertexCount) lookup[i] = g;
        }
        return lookup;
    }
}

namespace ProBuilder2.Common
{
    /// <summary>An edge by its vertex indices.</summary>
    public class pb_EdgeLookup
    {
        public pb_Edge local;

        public pb_EdgeLookup(pb_Edge local)
        {
            this.local = local;
        }
    }

    /// <summary>One outline edge of one face.</summary>
    public class pb_WingedEdge
    {
        public pb_EdgeLookup edge;
        public pb_Face face;

        /// <summary>
        /// Every outline edge of every face. With oneWingPerFace, only the first edge of each
        /// face is returned.
        /// </summary>
        public static List<pb_WingedEdge> GetWingedEdges(pb_Object pb, bool oneWingPerFace = false)
        {
            List<pb_WingedEdge> wings = new List<pb_WingedEdge>();
            foreach (pb_Face f in pb.faces)
            {
                foreach (pb_Edge e in f.edges)
                {
                    wings.Add(new pb_WingedEdge { edge = new pb_EdgeLookup(new pb_Edge(e.x, e.y)), face = f });
                    if (oneWingPerFace) break;
                }
            }
            return wings;
        }
    }

    /// <summary>A drawn outline to be made into a solid by pb_AppendPolygon.</summary>
    public class pb_PolyShape : MonoBehaviour
    {
        public List<Vector3> points = new List<Vector3>();
        /// <summary>Height of the solid along the outline's normal (0: both caps on the outline).</summary>
        public float extrude = 0f;
        public bool flipNormals = false;
    }
}
