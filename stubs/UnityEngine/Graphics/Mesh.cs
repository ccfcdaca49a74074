// Stand-in for the Unity engine (UnityEngine.Mesh, CombineInstance): vertex arrays and per-submesh triangles kept in memory, with bounds and normals computed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector4[] m_Tangents = new Vector4[0];
        private Vector2[][] m_UVs = { new Vector2[0], new Vector2[0], new Vector2[0], new Vector2[0] };
        private Color[] m_Colors = new Color[0];
        private List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        private Bounds m_Bounds;

        public Mesh()
        {
            name = string.Empty;
        }

        /// <summary>Deep copy of the source mesh's data (what Instantiate and MeshFilter.mesh hand out).</summary>
        internal Mesh(Mesh source)
        {
            name = source.name;
            CopyDataFrom(source);
        }

        internal override Object CloneForInstantiate() => new Mesh(this);

        internal void CopyDataFrom(Mesh source)
        {
            m_Vertices = (Vector3[])source.m_Vertices.Clone();
            m_Normals = (Vector3[])source.m_Normals.Clone();
            m_Tangents = (Vector4[])source.m_Tangents.Clone();
            m_UVs = new Vector2[4][];
            for (int i = 0; i < 4; i++) m_UVs[i] = (Vector2[])source.m_UVs[i].Clone();
            m_Colors = (Color[])source.m_Colors.Clone();
            m_SubMeshes = new List<int[]>();
            foreach (var s in source.m_SubMeshes) m_SubMeshes.Add((int[])s.Clone());
            m_Bounds = source.m_Bounds;
        }

        public bool isReadable { get; private set; } = true;

        // Read-only views for the stand-in's own queries (no copies).
        internal Vector3[] RawVertices => m_Vertices;
        internal List<int[]> RawSubMeshes => m_SubMeshes;
        public int vertexCount => m_Vertices.Length;

        /// <summary>The vertex positions (a copy, as in the engine: change it, then assign it back).</summary>
        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            // Nothing here checks the vertex count. With Unity's default 16-bit index format, a
            // mesh of more than 65535 vertices is rejected.
            set
            {
                var v = value ?? new Vector3[0];
                m_Vertices = (Vector3[])v.Clone();
                // Per-vertex channels of another length no longer fit and are dropped.
                if (m_Normals.Length != m_Vertices.Length) m_Normals = new Vector3[0];
                if (m_Tangents.Length != m_Vertices.Length) m_Tangents = new Vector4[0];
                for (int i = 0; i < 4; i++) if (m_UVs[i].Length != m_Vertices.Length) m_UVs[i] = new Vector2[0];
                if (m_Colors.Length != m_Vertices.Length) m_Colors = new Color[0];
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get => (Vector3[])m_Normals.Clone();
            set => m_Normals = CheckChannel(value, "normals");
        }

        public Vector4[] tangents
        {
            get => (Vector4[])m_Tangents.Clone();
            set => m_Tangents = CheckChannel(value, "tangents");
        }

        public Vector2[] uv { get => (Vector2[])m_UVs[0].Clone(); set => m_UVs[0] = CheckChannel(value, "uv"); }
        public Vector2[] uv2 { get => (Vector2[])m_UVs[1].Clone(); set => m_UVs[1] = CheckChannel(value, "uv2"); }
        public Vector2[] uv3 { get => (Vector2[])m_UVs[2].Clone(); set => m_UVs[2] = CheckChannel(value, "uv3"); }
        public Vector2[] uv4 { get => (Vector2[])m_UVs[3].Clone(); set => m_UVs[3] = CheckChannel(value, "uv4"); }

        public Color[] colors
        {
            get => (Color[])m_Colors.Clone();
            set => m_Colors = CheckChannel(value, "colors");
        }

        public Color32[] colors32
        {
            get
            {
                var r = new Color32[m_Colors.Length];
                for (int i = 0; i < r.Length; i++) r[i] = m_Colors[i];
                return r;
            }
            set
            {
                if (value == null) { m_Colors = new Color[0]; return; }
                var c = new Color[value.Length];
                for (int i = 0; i < c.Length; i++) c[i] = value[i];
                m_Colors = CheckChannel(c, "colors32");
            }
        }

        private T[] CheckChannel<T>(T[] value, string what)
        {
            if (value == null || value.Length == 0) return new T[0];
            if (value.Length != m_Vertices.Length)
            {
                Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
                return new T[0];
            }
            return (T[])value.Clone();
        }

        /// <summary>All submeshes' triangles, one after the other. Setting it makes a single submesh.</summary>
        public int[] triangles
        {
            get
            {
                var all = new List<int>();
                foreach (var s in m_SubMeshes) all.AddRange(s);
                return all.ToArray();
            }
            set
            {
                var t = value ?? new int[0];
                if (!CheckIndices(t, 3)) return;
                m_SubMeshes = new List<int[]> { (int[])t.Clone() };
                RecalculateBounds();
            }
        }

        public int subMeshCount
        {
            get => m_SubMeshes.Count;
            set
            {
                if (value < 0) throw new ArgumentException("subMeshCount can't be negative");
                while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
                if (m_SubMeshes.Count > value) m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value);
            }
        }

        public Bounds bounds
        {
            get => m_Bounds;
            set => m_Bounds = value;
        }

        private bool CheckIndices(int[] t, int multiple)
        {
            if (t.Length % multiple != 0)
            {
                Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                return false;
            }
            foreach (int i in t)
            {
                if (i < 0 || i >= m_Vertices.Length)
                {
                    Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + t.Length + ", VertexCount: " + m_Vertices.Length);
                    return false;
                }
            }
            return true;
        }

        public int[] GetTriangles(int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count) throw new IndexOutOfRangeException("Failed getting triangles. Submesh index is out of bounds.");
            return (int[])m_SubMeshes[submesh].Clone();
        }

        public void SetTriangles(int[] triangles, int submesh) => SetTriangles(triangles, submesh, true);

        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count)
            {
                Debug.LogError("Failed setting triangles. Submesh index is out of bounds.");
                return;
            }
            var t = triangles ?? new int[0];
            if (!CheckIndices(t, 3)) return;
            m_SubMeshes[submesh] = (int[])t.Clone();
            if (calculateBounds) RecalculateBounds();
        }

        public void SetTriangles(List<int> triangles, int submesh) => SetTriangles(triangles?.ToArray(), submesh, true);
        public void SetTriangles(List<int> triangles, int submesh, bool calculateBounds) => SetTriangles(triangles?.ToArray(), submesh, calculateBounds);

        public void SetIndices(int[] indices, MeshTopology topology, int submesh) => SetIndices(indices, topology, submesh, true);

        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count) { Debug.LogError("Failed setting indices. Submesh index is out of bounds."); return; }
            var t = indices ?? new int[0];
            int multiple = topology == MeshTopology.Triangles ? 3 : topology == MeshTopology.Quads ? 4 : topology == MeshTopology.Lines ? 2 : 1;
            if (!CheckIndices(t, multiple)) return;
            m_SubMeshes[submesh] = (int[])t.Clone();
            if (calculateBounds) RecalculateBounds();
        }

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices?.ToArray();
        public void SetVertices(Vector3[] inVertices) => vertices = inVertices;
        public void SetUVs(int channel, List<Vector2> uvs) => SetUVs(channel, uvs?.ToArray());

        public void SetUVs(int channel, Vector2[] uvs)
        {
            if (channel < 0 || channel > 3) throw new ArgumentException("The uv index is invalid. Must be in the range 0 to 3.");
            m_UVs[channel] = CheckChannel(uvs, "uv");
        }

        public void GetVertices(List<Vector3> vertices) { vertices.Clear(); vertices.AddRange(m_Vertices); }
        public void GetTriangles(List<int> triangles, int submesh) { triangles.Clear(); triangles.AddRange(GetTriangles(submesh)); }

        /// <summary>Empties the mesh: vertices, channels and triangles; one empty submesh stays.</summary>
        public void Clear() => Clear(true);

        /// <summary>
        /// The stub ignores keepVertexLayout and empties every channel either way. Unity keeps the
        /// vertex attribute layout when it is true.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Tangents = new Vector4[0];
            for (int i = 0; i < 4; i++) m_UVs[i] = new Vector2[0];
            m_Colors = new Color[0];
            m_SubMeshes = new List<int[]> { new int[0] };
            m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        /// <summary>The axis-aligned box around all vertices (in the mesh's own space).</summary>
        public void RecalculateBounds() => m_Bounds = BoundsUtil.FromPoints(m_Vertices);

        /// <summary>Per-vertex normals: the area-weighted sum of the face normals of the triangles using each vertex.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            foreach (var sub in m_SubMeshes)
            {
                for (int i = 0; i + 2 < sub.Length; i += 3)
                {
                    int a = sub[i], b = sub[i + 1], c = sub[i + 2];
                    Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                    n[a] += face;
                    n[b] += face;
                    n[c] += face;
                }
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        /// <summary>Tangents from positions, normals and the first UV set (xyz along +u, w the handedness).</summary>
        public void RecalculateTangents()
        {
            int vc = m_Vertices.Length;
            if (m_Normals.Length != vc) RecalculateNormals();
            var uv = m_UVs[0];
            var tan1 = new Vector3[vc];
            var tan2 = new Vector3[vc];
            if (uv.Length == vc)
            {
                foreach (var sub in m_SubMeshes)
                {
                    for (int i = 0; i + 2 < sub.Length; i += 3)
                    {
                        int a = sub[i], b = sub[i + 1], c = sub[i + 2];
                        Vector3 e1 = m_Vertices[b] - m_Vertices[a], e2 = m_Vertices[c] - m_Vertices[a];
                        float s1 = uv[b].x - uv[a].x, s2 = uv[c].x - uv[a].x, t1 = uv[b].y - uv[a].y, t2 = uv[c].y - uv[a].y;
                        float d = s1 * t2 - s2 * t1;
                        float r = Math.Abs(d) < 1e-12f ? 0f : 1f / d;
                        Vector3 sdir = (e1 * t2 - e2 * t1) * r;
                        Vector3 tdir = (e2 * s1 - e1 * s2) * r;
                        tan1[a] += sdir; tan1[b] += sdir; tan1[c] += sdir;
                        tan2[a] += tdir; tan2[b] += tdir; tan2[c] += tdir;
                    }
                }
            }
            var t = new Vector4[vc];
            for (int i = 0; i < vc; i++)
            {
                Vector3 nrm = m_Normals[i];
                Vector3 tg = (tan1[i] - nrm * Vector3.Dot(nrm, tan1[i])).normalized;
                float w = Vector3.Dot(Vector3.Cross(nrm, tan1[i]), tan2[i]) < 0f ? -1f : 1f;
                t[i] = new Vector4(tg.x, tg.y, tg.z, w);
            }
            m_Tangents = t;
        }

        /// <summary>
        /// This only clears isReadable, and the arrays stay readable afterwards. Unity frees the
        /// CPU-side copy, and later script reads of the data fail.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable)
        {
            if (markNoLongerReadable) isReadable = false;
        }

        /// <summary>Joins the given meshes (their vertices moved by each instance's matrix) into this one.</summary>
        public void CombineMeshes(CombineInstance[] combine) => CombineMeshes(combine, true, true);
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) => CombineMeshes(combine, mergeSubMeshes, true);

        /// <summary>
        /// Only positions, normals and the first two UV sets are carried over here, so tangents,
        /// colors, uv3 and uv4 of the result end up empty. Unity combines those channels as well.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var verts = new List<Vector3>();
            var norms = new List<Vector3>();
            var uvs = new List<Vector2>[] { new List<Vector2>(), new List<Vector2>() };
            var subs = new List<List<int>>();
            bool allNormals = true, allUv = true, allUv2 = true;
            foreach (var ci in combine)
            {
                if (ci.mesh == null) continue;
                var m = ci.mesh;
                allNormals &= m.m_Normals.Length == m.m_Vertices.Length;
                allUv &= m.m_UVs[0].Length == m.m_Vertices.Length;
                allUv2 &= m.m_UVs[1].Length == m.m_Vertices.Length;
            }
            foreach (var ci in combine)
            {
                var m = ci.mesh;
                if (m == null) continue;
                int baseIndex = verts.Count;
                foreach (var v in m.m_Vertices) verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
                if (allNormals) foreach (var nrm in m.m_Normals) norms.Add(useMatrices ? ci.transform.MultiplyVector(nrm).normalized : nrm);
                if (allUv) uvs[0].AddRange(m.m_UVs[0]);
                if (allUv2) uvs[1].AddRange(m.m_UVs[1]);
                var subIdx = new List<int>();
                if (ci.subMeshIndex >= 0 && ci.subMeshIndex < m.m_SubMeshes.Count) subIdx.Add(ci.subMeshIndex);
                foreach (int s in subIdx)
                {
                    var tri = new List<int>();
                    foreach (int i in m.m_SubMeshes[s]) tri.Add(i + baseIndex);
                    if (mergeSubMeshes)
                    {
                        if (subs.Count == 0) subs.Add(new List<int>());
                        subs[0].AddRange(tri);
                    }
                    else subs.Add(tri);
                }
            }
            Clear();
            m_Vertices = verts.ToArray();
            if (allNormals) m_Normals = norms.ToArray();
            if (allUv) m_UVs[0] = uvs[0].ToArray();
            if (allUv2) m_UVs[1] = uvs[1].ToArray();
            m_SubMeshes = new List<int[]>();
            foreach (var s in subs) m_SubMeshes.Add(s.ToArray());
            if (m_SubMeshes.Count == 0) m_SubMeshes.Add(new int[0]);
            RecalculateBounds();
        }
    }

    public enum MeshTopology
    {
        Triangles = 0,
        Quads = 2,
        Lines = 3,
        LineStrip = 4,
        Points = 5,
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }
}
