// Stand-in for pb_CSG (Parabox.CSG.CSG): no solid boolean engine here; Union joins both meshes, Subtract keeps the first, Intersect keeps the first mesh's triangles inside the second's bounds.
using System.Collections.Generic;
using UnityEngine;

namespace Parabox.CSG
{
    public static class CSG
    {
        /// <summary>Both meshes in lhs's local space, as one mesh (overlapping parts are not removed).</summary>
        public static Mesh Union(GameObject lhs, GameObject rhs)
        {
            return Build(lhs, rhs, (a, b, c) => true, true);
        }

        /// <summary>lhs's mesh; rhs is not cut out.</summary>
        public static Mesh Subtract(GameObject lhs, GameObject rhs)
        {
            return Build(lhs, rhs, (a, b, c) => true, false);
        }

        /// <summary>The triangles of lhs whose corners all lie inside rhs's world bounds.</summary>
        public static Mesh Intersect(GameObject lhs, GameObject rhs)
        {
            Bounds bounds = WorldBounds(rhs);
            return Build(lhs, rhs, (a, b, c) => bounds.Contains(a) && bounds.Contains(b) && bounds.Contains(c), false);
        }

        delegate bool Keep(Vector3 a, Vector3 b, Vector3 c);

        static Mesh Build(GameObject lhs, GameObject rhs, Keep keep, bool addRhs)
        {
            List<Vector3> verts = new List<Vector3>();
            List<int> tris = new List<int>();
            Add(lhs, lhs.transform, keep, verts, tris);
            if (addRhs) Add(rhs, lhs.transform, (a, b, c) => true, verts, tris);
            Mesh m = new Mesh();
            m.vertices = verts.ToArray();
            m.triangles = tris.ToArray();
            m.RecalculateNormals();
            m.RecalculateBounds();
            return m;
        }

        static void Add(GameObject go, Transform space, Keep keep, List<Vector3> verts, List<int> tris)
        {
            MeshFilter mf = go.GetComponent<MeshFilter>();
            Mesh mesh = mf != null ? mf.sharedMesh : null;
            if (mesh == null) return;
            Vector3[] v = mesh.vertices;
            int[] t = mesh.triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 a = go.transform.TransformPoint(v[t[i]]), b = go.transform.TransformPoint(v[t[i + 1]]), c = go.transform.TransformPoint(v[t[i + 2]]);
                if (!keep(a, b, c)) continue;
                foreach (Vector3 w in new[] { a, b, c })
                {
                    tris.Add(verts.Count);
                    verts.Add(space.InverseTransformPoint(w));
                }
            }
        }

        static Bounds WorldBounds(GameObject go)
        {
            MeshFilter mf = go.GetComponent<MeshFilter>();
            Mesh mesh = mf != null ? mf.sharedMesh : null;
            Bounds b = new Bounds(go.transform.position, Vector3.zero);
            if (mesh == null) return b;
            bool first = true;
            foreach (Vector3 v in mesh.vertices)
            {
                Vector3 w = go.transform.TransformPoint(v);
                if (first) { b = new Bounds(w, Vector3.zero); first = false; }
                else b.Encapsulate(w);
            }
            return b;
        }
    }
}
