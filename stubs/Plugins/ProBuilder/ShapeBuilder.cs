// Stand-in for ProBuilder 2: internal helper that turns outlines over shared corner points into a pb_Object (own vertices per face, corners grouped).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ProBuilder2.Common
{
    internal sealed class ShapeBuilder
    {
        readonly List<Vector3> corners = new List<Vector3>();
        readonly List<int[]> outlines = new List<int[]>();
        readonly List<int> smoothing = new List<int>();

        internal int Corner(Vector3 p)
        {
            corners.Add(p);
            return corners.Count - 1;
        }

        /// <summary>
        /// Adds a face over corner numbers in outline order. When outward is not zero the outline
        /// is turned round if its normal points against it.
        /// </summary>
        internal void SmoothFace(Vector3 outward, int smoothingGroup, params int[] outline)
        {
            if (outline.Length < 3) return;
            if (outward != Vector3.zero)
            {
                Vector3 n = outline.Select(i => corners[i]).ToArray().Normal();
                if (Vector3.Dot(n, outward) < 0) outline = outline.Reverse().ToArray();
            }
            outlines.Add(outline);
            smoothing.Add(smoothingGroup);
        }

        internal void Face(Vector3 outward, params int[] outline)
        {
            SmoothFace(outward, 0, outline);
        }

        internal static void Positions(ShapeBuilder b, out List<Vector3> positions)
        {
            positions = b.corners;
        }

        /// <summary>Writes the faces into pb (each face its own vertices, corners shared) and builds its mesh.</summary>
        internal pb_Object Build(pb_Object pb, bool flip = false)
        {
            List<Vector3> verts = new List<Vector3>();
            List<pb_Face> faces = new List<pb_Face>();
            List<int>[] groups = new List<int>[corners.Count];
            for (int f = 0; f < outlines.Count; f++)
            {
                int[] outline = flip ? outlines[f].Reverse().ToArray() : outlines[f];
                int start = verts.Count;
                int[] order = new int[outline.Length];
                for (int k = 0; k < outline.Length; k++)
                {
                    order[k] = start + k;
                    verts.Add(corners[outline[k]]);
                    (groups[outline[k]] ?? (groups[outline[k]] = new List<int>())).Add(start + k);
                }
                int[] tris = Triangulate(outline.Select(i => corners[i]).ToList());
                int[] indices = tris.Select(t => start + t).ToArray();
                faces.Add(new pb_Face(indices, order) { smoothingGroup = smoothing[f] });
            }
            int[][] shared = groups.Where(g => g != null).Select(g => g.ToArray()).ToArray();
            pb.Rebuild(verts.ToArray(), faces.ToArray(), shared);
            pb.ToMesh();
            pb.Refresh(RefreshMask.All);
            return pb;
        }

        internal pb_Object Build(string name)
        {
            return Build(pb_Object.CreateNew(name));
        }

        /// <summary>
        /// Triangles (outline positions, three a triangle) keeping the outline's winding: a fan for
        /// convex outlines, ear clipping for others.
        /// </summary>
        internal static int[] Triangulate(IList<Vector3> pts)
        {
            int n = pts.Count;
            Vector3 normal = pts.Normal();
            List<int> result = new List<int>();
            if (n == 3 || IsConvex(pts, normal))
            {
                for (int i = 1; i + 1 < n; i++) { result.Add(0); result.Add(i); result.Add(i + 1); }
                return result.ToArray();
            }
            List<int> remaining = Enumerable.Range(0, n).ToList();
            int guard = n * n;
            while (remaining.Count > 3 && guard-- > 0)
            {
                bool clipped = false;
                for (int k = 0; k < remaining.Count; k++)
                {
                    int a = remaining[(k + remaining.Count - 1) % remaining.Count], b = remaining[k], c = remaining[(k + 1) % remaining.Count];
                    if (!IsEar(pts, remaining, a, b, c, normal)) continue;
                    result.Add(a); result.Add(b); result.Add(c);
                    remaining.RemoveAt(k);
                    clipped = true;
                    break;
                }
                if (!clipped) break;
            }
            // What is left (a triangle, or an outline that could not be clipped) is fanned.
            for (int i = 1; i + 1 < remaining.Count; i++) { result.Add(remaining[0]); result.Add(remaining[i]); result.Add(remaining[i + 1]); }
            return result.ToArray();
        }

        static bool IsConvex(IList<Vector3> pts, Vector3 normal)
        {
            int n = pts.Count;
            for (int i = 0; i < n; i++)
            {
                Vector3 a = pts[i], b = pts[(i + 1) % n], c = pts[(i + 2) % n];
                if (Vector3.Dot(Vector3.Cross(b - a, c - a), normal) < -1e-6f) return false;
            }
            return true;
        }

        static bool IsEar(IList<Vector3> pts, List<int> remaining, int a, int b, int c, Vector3 normal)
        {
            Vector3 pa = pts[a], pb = pts[b], pc = pts[c];
            if (Vector3.Dot(Vector3.Cross(pb - pa, pc - pa), normal) <= 1e-9f) return false;
            foreach (int i in remaining)
            {
                if (i == a || i == b || i == c) continue;
                if (Inside(pts[i], pa, pb, pc, normal)) return false;
            }
            return true;
        }

        static bool Inside(Vector3 p, Vector3 a, Vector3 b, Vector3 c, Vector3 n)
        {
            return Vector3.Dot(Vector3.Cross(b - a, p - a), n) >= 0
                && Vector3.Dot(Vector3.Cross(c - b, p - b), n) >= 0
                && Vector3.Dot(Vector3.Cross(a - c, p - c), n) >= 0;
        }
    }
}
