// Stand-in for ProBuilder 2 (pb_Object, pb_Face, pb_Edge, RefreshMask, ExtrudeMethod, pbUtil, pb_Math): an editable mesh of faces over a vertex list, written into the GameObject's Mesh by ToMesh/Refresh.
using System;
using System.Collections.Generic;
using System.Linq;
using ProBuilder2.Common;
using UnityEngine;

namespace ProBuilder2.Common
{
    [Flags]
    public enum RefreshMask
    {
        UV = 0x1,
        Colors = 0x2,
        Normals = 0x4,
        Tangents = 0x8,
        Collisions = 0x10,
        All = UV | Colors | Normals | Tangents | Collisions,
    }

    public enum ExtrudeMethod { IndividualFaces = 0, VertexNormal = 1, FaceNormal = 2 }

    /// <summary>An edge between two vertex indices.</summary>
    public class pb_Edge : IEquatable<pb_Edge>
    {
        public int x;
        public int y;

        public pb_Edge(int x, int y) { this.x = x; this.y = y; }

        public bool Equals(pb_Edge other)
        {
            return other != null && ((x == other.x && y == other.y) || (x == other.y && y == other.x));
        }

        public override bool Equals(object obj) { return Equals(obj as pb_Edge); }
        public override int GetHashCode() { return Math.Min(x, y) * 397 ^ Math.Max(x, y); }
        public override string ToString() { return "[" + x + ", " + y + "]"; }
    }

    /// <summary>
    /// A face: triangles (indices into the object's vertices, three per triangle), the distinct
    /// vertices it uses (around its outline for generated faces) and its material.
    /// </summary>
    public class pb_Face
    {
        int[] _indices;
        int[] _distinctIndices;
        pb_Edge[] _edges;
        public Material material;
        public int smoothingGroup;

        public pb_Face(int[] indices)
        {
            SetIndices(indices);
        }

        internal pb_Face(int[] indices, int[] distinctOrder)
        {
            _indices = (int[])indices.Clone();
            _distinctIndices = (int[])distinctOrder.Clone();
            _edges = null;
        }

        public pb_Face(pb_Face other)
        {
            _indices = (int[])other._indices.Clone();
            _distinctIndices = (int[])other._distinctIndices.Clone();
            material = other.material;
            smoothingGroup = other.smoothingGroup;
        }

        public int[] indices { get { return _indices; } }
        public int[] distinctIndices { get { return _distinctIndices; } }

        /// <summary>The outline: edges used by one triangle of the face only, in triangle direction.</summary>
        public pb_Edge[] edges
        {
            get
            {
                if (_edges == null) _edges = pbUtil.PerimeterEdges(_indices);
                return _edges;
            }
        }

        public void SetIndices(int[] indices)
        {
            _indices = (int[])indices.Clone();
            _distinctIndices = _indices.Distinct().ToArray();
            _edges = null;
        }

        /// <summary>Renumbers the face's vertices through map (old index to new).</summary>
        internal void Remap(Func<int, int> map)
        {
            for (int i = 0; i < _indices.Length; i++) _indices[i] = map(_indices[i]);
            for (int i = 0; i < _distinctIndices.Length; i++) _distinctIndices[i] = map(_distinctIndices[i]);
            _edges = null;
        }
    }

    public static class pbUtil
    {
        /// <summary>The values at the given indices, in the order of the indices.</summary>
        public static T[] ValuesWithIndices<T>(T[] arr, int[] indices)
        {
            T[] vals = new T[indices.Length];
            for (int i = 0; i < indices.Length; i++) vals[i] = arr[indices[i]];
            return vals;
        }

        internal static pb_Edge[] PerimeterEdges(int[] tris)
        {
            Dictionary<pb_Edge, int> count = new Dictionary<pb_Edge, int>();
            List<pb_Edge> ordered = new List<pb_Edge>();
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                for (int k = 0; k < 3; k++)
                {
                    pb_Edge e = new pb_Edge(tris[i + k], tris[i + (k + 1) % 3]);
                    count.TryGetValue(e, out int n);
                    count[e] = n + 1;
                    ordered.Add(e);
                }
            }
            return ordered.Where(e => count[e] == 1).ToArray();
        }
    }

    public static class pb_Math
    {
        /// <summary>
        /// Mean of the points the selector picks from the list (the origin for an empty list).
        /// </summary>
        public static Vector3 Average<T>(this IList<T> list, Func<T, Vector3> selector)
        {
            if (list == null || list.Count == 0) return Vector3.zero;
            double x = 0, y = 0, z = 0;
            for (int i = 0; i < list.Count; i++)
            {
                Vector3 v = selector(list[i]);
                x += v.x; y += v.y; z += v.z;
            }
            return new Vector3((float)(x / list.Count), (float)(y / list.Count), (float)(z / list.Count));
        }

        /// <summary>
        /// Unit normal of a planar set of points. A triangle list (points repeated, as a face's
        /// indices give) sums its triangles; an outline in order uses Newell's method. The normal
        /// follows Unity's winding: for a triangle a, b, c it points along (b - a) x (c - a).
        /// </summary>
        public static Vector3 Normal(this IList<Vector3> p)
        {
            if (p == null || p.Count < 3) return Vector3.up;
            double nx = 0, ny = 0, nz = 0;
            bool triangleList = p.Count % 3 == 0 && HasRepeats(p);
            if (triangleList)
            {
                for (int i = 0; i + 2 < p.Count; i += 3)
                {
                    Vector3 a = p[i], b = p[i + 1], c = p[i + 2];
                    Cross(b.x - a.x, b.y - a.y, b.z - a.z, c.x - a.x, c.y - a.y, c.z - a.z, ref nx, ref ny, ref nz);
                }
            }
            else
            {
                for (int i = 0; i < p.Count; i++)
                {
                    Vector3 a = p[i], b = p[(i + 1) % p.Count];
                    Cross(a.x, a.y, a.z, b.x, b.y, b.z, ref nx, ref ny, ref nz);
                }
            }
            double len = Math.Sqrt(nx * nx + ny * ny + nz * nz);
            if (len < 1e-12) return Vector3.zero;
            return new Vector3((float)(nx / len), (float)(ny / len), (float)(nz / len));
        }

        static void Cross(double ax, double ay, double az, double bx, double by, double bz, ref double nx, ref double ny, ref double nz)
        {
            nx += ay * bz - az * by;
            ny += az * bx - ax * bz;
            nz += ax * by - ay * bx;
        }

        static bool HasRepeats(IList<Vector3> p)
        {
            HashSet<Vector3> seen = new HashSet<Vector3>();
            foreach (Vector3 v in p) if (!seen.Add(v)) return true;
            return false;
        }
    }
}

/// <summary>
/// A ProBuilder object: vertices, faces and the groups of vertices that sit on one point
/// (sharedIndices, moved together). ToMesh writes them into the MeshFilter's mesh, one sub-mesh
/// per material; Refresh adds UVs, normals and the collider.
/// </summary>
public class pb_Object : MonoBehaviour
{
    Vector3[] _vertices = new Vector3[0];
    pb_Face[] _faces = new pb_Face[0];
    int[][] _sharedIndices = new int[0][];
    int[] _selectedTriangles = new int[0];
    pb_Face[] _selectedFaces = new pb_Face[0];

    void Awake()
    {
        EnsureComponents();
    }

    internal void EnsureComponents()
    {
        if (gameObject.GetComponent<MeshFilter>() == null) gameObject.AddComponent<MeshFilter>();
        if (gameObject.GetComponent<MeshRenderer>() == null) gameObject.AddComponent<MeshRenderer>();
    }

    public Vector3[] vertices { get { return _vertices; } }
    public int vertexCount { get { return _vertices.Length; } }
    public pb_Face[] faces { get { return _faces; } }
    public int[][] sharedIndices { get { return _sharedIndices; } }

    /// <summary>The mesh in the MeshFilter, made when there is none.</summary>
    public Mesh msh
    {
        get
        {
            EnsureComponents();
            MeshFilter mf = gameObject.GetComponent<MeshFilter>();
            if (mf.sharedMesh == null) mf.sharedMesh = new Mesh { name = "pb_Mesh" };
            return mf.sharedMesh;
        }
    }

    /// <summary>Selected vertex indices (the vertices of the selected faces, or as set).</summary>
    public int[] SelectedTriangles { get { return _selectedTriangles; } }
    public pb_Face[] SelectedFaces { get { return _selectedFaces; } }

    public void SetSelectedTriangles(int[] tris)
    {
        _selectedTriangles = tris == null ? new int[0] : tris.Distinct().ToArray();
        _selectedFaces = new pb_Face[0];
    }

    public void SetSelectedFaces(IEnumerable<pb_Face> selected)
    {
        _selectedFaces = selected == null ? new pb_Face[0] : selected.ToArray();
        _selectedTriangles = _selectedFaces.SelectMany(f => f.distinctIndices).Distinct().ToArray();
    }

    public void ClearSelection()
    {
        _selectedFaces = new pb_Face[0];
        _selectedTriangles = new int[0];
    }

    /// <summary>Replaces the vertex positions; the count should stay the same, faces keep their indices.</summary>
    public void SetVertices(Vector3[] v)
    {
        _vertices = (Vector3[])v.Clone();
        if (_sharedIndices.Sum(g => g.Length) != _vertices.Length) _sharedIndices = pb_Object_Utility.GroupByPosition(_vertices);
    }

    public void SetSharedIndices(int[][] groups)
    {
        _sharedIndices = groups.Select(g => (int[])g.Clone()).ToArray();
    }

    /// <summary>Sets the material of the given faces; ToMesh gives the renderer one material per sub-mesh.</summary>
    public void SetFaceMaterial(pb_Face[] quad, Material mat)
    {
        foreach (pb_Face f in quad) f.material = mat;
    }

    internal void Rebuild(Vector3[] v, pb_Face[] f, int[][] shared)
    {
        _vertices = v;
        _faces = f;
        _sharedIndices = shared ?? pb_Object_Utility.GroupByPosition(v);
        ClearSelection();
    }

    /// <summary>Writes vertices and triangles into the mesh: one sub-mesh per face material.</summary>
    public void ToMesh()
    {
        Mesh m = msh;
        m.Clear();
        m.vertices = _vertices;
        MeshRenderer mr = gameObject.GetComponent<MeshRenderer>();
        Material fallback = mr != null ? mr.sharedMaterial : null;
        List<Material> mats = new List<Material>();
        List<List<int>> subs = new List<List<int>>();
        foreach (pb_Face f in _faces)
        {
            Material mat = f.material ?? fallback;
            int k = mats.IndexOf(mat);
            if (k < 0) { mats.Add(mat); subs.Add(new List<int>()); k = mats.Count - 1; }
            subs[k].AddRange(f.indices);
        }
        m.subMeshCount = Math.Max(1, subs.Count);
        for (int i = 0; i < subs.Count; i++) m.SetTriangles(subs[i].ToArray(), i);
        if (mr != null && mats.Count > 0 && mats.Any(x => x != null)) mr.sharedMaterials = mats.ToArray();
        m.RecalculateBounds();
    }

    public void Refresh()
    {
        Refresh(RefreshMask.All);
    }

    /// <summary>Updates UVs (planar per face), normals (flat, smoothed within a smoothing group), tangents and the MeshCollider.</summary>
    public void Refresh(RefreshMask mask)
    {
        Mesh m = msh;
        if (m.vertexCount != _vertices.Length) ToMesh();
        else m.vertices = _vertices;
        if ((mask & RefreshMask.UV) != 0) m.uv = PlanarUVs();
        if ((mask & RefreshMask.Normals) != 0) m.normals = Normals();
        if ((mask & RefreshMask.Tangents) != 0 && _vertices.Length > 0) m.RecalculateTangents();
        m.RecalculateBounds();
        if ((mask & RefreshMask.Collisions) != 0)
        {
            MeshCollider mc = gameObject.GetComponent<MeshCollider>();
            if (mc != null)
            {
                mc.sharedMesh = null;
                mc.sharedMesh = m;
            }
        }
    }

    internal Vector3 FaceNormal(pb_Face f)
    {
        return pbUtil.ValuesWithIndices(_vertices, f.indices).Normal();
    }

    Vector2[] PlanarUVs()
    {
        Vector2[] uv = new Vector2[_vertices.Length];
        foreach (pb_Face f in _faces)
        {
            Vector3 n = FaceNormal(f);
            // Project on the plane of the two axes least aligned with the normal.
            float ax = Math.Abs(n.x), ay = Math.Abs(n.y), az = Math.Abs(n.z);
            foreach (int i in f.distinctIndices)
            {
                Vector3 v = _vertices[i];
                if (ay >= ax && ay >= az) uv[i] = new Vector2(v.x, v.z);
                else if (ax >= az) uv[i] = new Vector2(v.z, v.y);
                else uv[i] = new Vector2(v.x, v.y);
            }
        }
        return uv;
    }

    Vector3[] Normals()
    {
        Vector3[] normals = new Vector3[_vertices.Length];
        int[] group = pb_Object_Utility.GroupLookup(_sharedIndices, _vertices.Length);
        Dictionary<long, Vector3> smooth = new Dictionary<long, Vector3>();
        foreach (pb_Face f in _faces)
        {
            Vector3 n = FaceNormal(f);
            foreach (int i in f.distinctIndices)
            {
                normals[i] += n;
                if (f.smoothingGroup > 0)
                {
                    long key = ((long)f.smoothingGroup << 32) | (uint)group[i];
                    smooth.TryGetValue(key, out Vector3 s);
                    smooth[key] = s + n;
                }
            }
        }
        foreach (pb_Face f in _faces)
        {
            if (f.smoothingGroup <= 0) continue;
            foreach (int i in f.distinctIndices)
            {
                normals[i] = smooth[((long)f.smoothingGroup << 32) | (uint)group[i]];
            }
        }
        for (int i = 0; i < normals.Length; i++) normals[i] = normals[i].normalized;
        return normals;
    }

    /// <summary>A new object named "pb_Object" with a MeshFilter, a MeshRenderer and this component.</summary>
    internal static pb_Object CreateNew(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<MeshFilter>();
        go.AddComponent<MeshRenderer>();
        return go.AddComponent<pb_Object>();
    }

    /// <summary>A new object from vertices and faces; vertices on one point are grouped.</summary>
    public static pb_Object CreateInstanceWithVerticesFaces(Vector3[] v, pb_Face[] f)
    {
        pb_Object pb = CreateNew("Object");
        pb.Rebuild((Vector3[])v.Clone(), f.ToArray(), null);
        return pb;
    }

    /// <summary>A copy of pb (geometry, materials, transform) as a new object.</summary>
    public static pb_Object InitWithObject(pb_Object pb)
    {
        pb_Object copy = CreateNew(pb.gameObject.name);
        copy.Rebuild((Vector3[])pb._vertices.Clone(), pb._faces.Select(f => new pb_Face(f)).ToArray(), pb._sharedIndices);
        copy.SetSharedIndices(pb._sharedIndices);
        copy.transform.position = pb.transform.position;
        copy.transform.rotation = pb.transform.rotation;
        copy.transform.localScale = pb.transform.localScale;
        MeshRenderer src = pb.gameObject.GetComponent<MeshRenderer>();
        if (src != null) copy.gameObject.GetComponent<MeshRenderer>().sharedMaterials = src.sharedMaterials;
        copy.ToMesh();
        copy.Refresh();
        return copy;
    }
}
