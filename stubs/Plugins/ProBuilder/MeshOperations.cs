// Stand-in for ProBuilder 2 (ProBuilder2.MeshOperations: pbMeshOps, pb_Extrude, pb_AppendPolygon, pb_MeshImporter): combine, pivot, extrude, polygon solids and mesh import on pb_Object.
using System.Collections.Generic;
using System.Linq;
using ProBuilder2.Common;
using UnityEngine;

namespace ProBuilder2.MeshOperations
{
    public static class pbMeshOps
    {
        /// <summary>
        /// One new object (at the origin) holding the faces of all pbs in world space, materials
        /// kept. False when there is nothing to combine.
        /// </summary>
        public static bool CombineObjects(pb_Object[] pbs, out pb_Object combined)
        {
            combined = null;
            if (pbs == null || pbs.Length == 0) return false;
            List<Vector3> verts = new List<Vector3>();
            List<pb_Face> faces = new List<pb_Face>();
            List<int[]> shared = new List<int[]>();
            foreach (pb_Object pb in pbs)
            {
                if (pb == null) continue;
                int offset = verts.Count;
                Material fallback = pb.gameObject.GetComponent<MeshRenderer>()?.sharedMaterial;
                foreach (Vector3 v in pb.vertices) verts.Add(pb.transform.TransformPoint(v));
                foreach (pb_Face f in pb.faces)
                {
                    pb_Face copy = new pb_Face(f);
                    copy.Remap(i => i + offset);
                    if (copy.material == null) copy.material = fallback;
                    faces.Add(copy);
                }
                foreach (int[] g in pb.sharedIndices) shared.Add(g.Select(i => i + offset).ToArray());
            }
            combined = pb_Object.CreateNew(pbs[0].gameObject.name);
            combined.Rebuild(verts.ToArray(), faces.ToArray(), shared.ToArray());
            combined.ToMesh();
            combined.Refresh();
            return true;
        }

        /// <summary>A new pb_Object from a transform's mesh and material, placed as the transform.</summary>
        public static pb_Object CreatePbObjectWithTransform(Transform t, bool preserveFaces)
        {
            pb_Object pb = pb_Object.CreateNew(t.name);
            pb.transform.position = t.position;
            pb.transform.rotation = t.rotation;
            pb.transform.localScale = t.lossyScale;
            MeshRenderer source = t.GetComponent<MeshRenderer>();
            if (source != null) pb.gameObject.GetComponent<MeshRenderer>().sharedMaterials = source.sharedMaterials;
            new pb_MeshImporter(pb).Import(t.gameObject);
            pb.ToMesh();
            pb.Refresh();
            return pb;
        }

        /// <summary>Moves the pivot to a world point; the geometry stays where it is in the world.</summary>
        public static void CenterPivot(this pb_Object pb, Vector3 worldPosition)
        {
            Vector3 localDelta = pb.transform.worldToLocalMatrix.MultiplyVector(worldPosition - pb.transform.position);
            Vector3[] v = pb.vertices;
            for (int i = 0; i < v.Length; i++) v[i] -= localDelta;
            pb.transform.position = worldPosition;
            pb.ToMesh();
            pb.Refresh();
        }

        /// <summary>Moves the pivot to the centre of the given vertices.</summary>
        public static void CenterPivot(this pb_Object pb, int[] indices)
        {
            Vector3[] v = pb.vertices;
            if (v.Length == 0) return;
            IEnumerable<int> use = indices != null && indices.Length > 0 ? indices : Enumerable.Range(0, v.Length);
            Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
            foreach (int i in use) { min = Vector3.Min(min, v[i]); max = Vector3.Max(max, v[i]); }
            pb.CenterPivot(pb.transform.TransformPoint((min + max) / 2));
        }
    }

    public static class pb_Extrude
    {
        /// <summary>
        /// Lifts each face off the object by distance along its normal: the face gets its own
        /// vertices and a wall joins each outline edge to the old position. The faces stay
        /// selected (now on their new vertices). Only IndividualFaces is done face by face; the
        /// other methods are treated the same.
        /// </summary>
        public static bool Extrude(pb_Object pb, pb_Face[] faces, ExtrudeMethod method, float distance)
        {
            if (faces == null || faces.Length == 0) return false;
            List<Vector3> verts = pb.vertices.ToList();
            List<pb_Face> all = pb.faces.ToList();
            int[] lookup = pb_Object_Utility.GroupLookup(pb.sharedIndices, verts.Count);
            List<List<int>> groups = pb.sharedIndices.Select(g => g.ToList()).ToList();
            void Join(int groupOf, int vertex)
            {
                if (groupOf >= 0 && groupOf < groups.Count) groups[groupOf].Add(vertex);
                else groups.Add(new List<int> { vertex });
            }
            foreach (pb_Face face in faces)
            {
                if (!all.Contains(face)) continue;
                Vector3 n = pbUtil.ValuesWithIndices(verts.ToArray(), face.indices).Normal();
                pb_Edge[] outline = face.edges;
                // New vertices for the face, each in a new group.
                Dictionary<int, int> lifted = new Dictionary<int, int>();
                Dictionary<int, int> liftedGroup = new Dictionary<int, int>();
                foreach (int i in face.distinctIndices)
                {
                    lifted[i] = verts.Count;
                    verts.Add(verts[i] + n * distance);
                    groups.Add(new List<int> { lifted[i] });
                    liftedGroup[i] = groups.Count - 1;
                }
                // A wall for each outline edge a->b: a, b, b', a'.
                foreach (pb_Edge e in outline)
                {
                    int start = verts.Count;
                    verts.Add(verts[e.x]); Join(lookup[e.x], start);
                    verts.Add(verts[e.y]); Join(lookup[e.y], start + 1);
                    verts.Add(verts[lifted[e.y]]); Join(liftedGroup[e.y], start + 2);
                    verts.Add(verts[lifted[e.x]]); Join(liftedGroup[e.x], start + 3);
                    all.Add(new pb_Face(new[] { start, start + 1, start + 2, start, start + 2, start + 3 },
                                        new[] { start, start + 1, start + 2, start + 3 }) { material = face.material });
                }
                face.Remap(i => lifted.TryGetValue(i, out int k) ? k : i);
            }
            Compact(pb, verts, all, groups);
            pb.SetSelectedFaces(faces);
            return true;
        }

        /// <summary>Drops the vertices no face uses and renumbers the rest.</summary>
        internal static void Compact(pb_Object pb, List<Vector3> verts, List<pb_Face> faces, List<List<int>> groups)
        {
            bool[] used = new bool[verts.Count];
            foreach (pb_Face f in faces) foreach (int i in f.indices) used[i] = true;
            int[] map = new int[verts.Count];
            List<Vector3> kept = new List<Vector3>();
            for (int i = 0; i < verts.Count; i++)
            {
                map[i] = used[i] ? kept.Count : -1;
                if (used[i]) kept.Add(verts[i]);
            }
            foreach (pb_Face f in faces) f.Remap(i => map[i]);
            int[][] shared = groups.Select(g => g.Where(i => map[i] >= 0).Select(i => map[i]).ToArray()).Where(g => g.Length > 0).ToArray();
            pb.Rebuild(kept.ToArray(), faces.ToArray(), shared);
        }
    }

    public static class pb_AppendPolygon
    {
        /// <summary>
        /// Makes pb a solid from an outline (local points on one plane): faces[0] is the outline
        /// facing away from the extrusion, faces[1] the outline moved extrude along the plane
        /// normal, then a wall per outline edge. The two caps never share vertices, so either can
        /// be moved on its own even at zero height.
        /// </summary>
        public static bool CreateShapeFromPolygon(pb_Object pb, IList<Vector3> points, float extrude, bool flipNormals)
        {
            if (points == null || points.Count < 3) return false;
            Vector3 n = points.Normal();
            if (n == Vector3.zero) return false;
            ShapeBuilder b = new ShapeBuilder();
            int count = points.Count;
            int[] bottom = new int[count], top = new int[count];
            for (int i = 0; i < count; i++) bottom[i] = b.Corner(points[i]);
            for (int i = 0; i < count; i++) top[i] = b.Corner(points[i] + n * extrude);
            b.Face(-n, bottom);
            b.Face(n, top);
            for (int i = 0; i < count; i++)
            {
                int j = (i + 1) % count;
                Vector3 edge = points[j] - points[i];
                // The outline runs so that n = edge x inward; the wall faces the other way.
                Vector3 outward = Vector3.Cross(edge, n);
                b.Face(outward, bottom[i], bottom[j], top[j], top[i]);
            }
            b.Build(pb, flipNormals);
            return true;
        }
    }

    /// <summary>Reads a GameObject's mesh into a pb_Object: one face per triangle, materials by sub-mesh.</summary>
    public class pb_MeshImporter
    {
        readonly pb_Object pb;

        public pb_MeshImporter(pb_Object target)
        {
            pb = target;
        }

        public bool Import(GameObject go)
        {
            MeshFilter mf = go.GetComponent<MeshFilter>();
            Mesh mesh = mf != null ? mf.sharedMesh : null;
            if (mesh == null) return false;
            Vector3[] v = mesh.vertices;
            MeshRenderer mr = go.GetComponent<MeshRenderer>();
            Material[] mats = mr != null ? mr.sharedMaterials : new Material[0];
            List<pb_Face> faces = new List<pb_Face>();
            for (int s = 0; s < mesh.subMeshCount; s++)
            {
                int[] tris = mesh.GetTriangles(s);
                Material mat = mats.Length > 0 ? mats[System.Math.Min(s, mats.Length - 1)] : null;
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    faces.Add(new pb_Face(new[] { tris[i], tris[i + 1], tris[i + 2] }) { material = mat });
                }
            }
            pb.Rebuild(v, faces.ToArray(), null);
            return true;
        }
    }
}
