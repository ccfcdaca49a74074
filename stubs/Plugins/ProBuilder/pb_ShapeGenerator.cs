// Stand-in for ProBuilder 2 (ProBuilder2.Common.pb_ShapeGenerator): builds the parametric shapes as new pb_Objects (geometry worked out here from the parameters).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProBuilder2.Common
{
    /// <summary>
    /// Cube, icosahedron and torus are centred on the origin; the other shapes stand on y = 0.
    /// Angles are in degrees.
    /// </summary>
    public static class pb_ShapeGenerator
    {
        static Vector3 V(double x, double y, double z) { return new Vector3((float)x, (float)y, (float)z); }
        static double Rad(double deg) { return deg * Math.PI / 180.0; }

        static void Quad(ShapeBuilder b, Vector3 outward, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, int smooth = 0)
        {
            b.SmoothFace(outward, smooth, b.Corner(p0), b.Corner(p1), b.Corner(p2), b.Corner(p3));
        }

        /// <summary>An axis-aligned box with the given size, six faces.</summary>
        public static pb_Object CubeGenerator(Vector3 size)
        {
            ShapeBuilder b = new ShapeBuilder();
            float x = size.x / 2, y = size.y / 2, z = size.z / 2;
            int[] c = new int[8];
            for (int i = 0; i < 8; i++) c[i] = b.Corner(new Vector3((i & 1) != 0 ? x : -x, (i & 2) != 0 ? y : -y, (i & 4) != 0 ? z : -z));
            b.Face(Vector3.back, c[0], c[2], c[3], c[1]);
            b.Face(Vector3.forward, c[5], c[7], c[6], c[4]);
            b.Face(Vector3.left, c[4], c[6], c[2], c[0]);
            b.Face(Vector3.right, c[1], c[3], c[7], c[5]);
            b.Face(Vector3.up, c[2], c[6], c[7], c[3]);
            b.Face(Vector3.down, c[0], c[1], c[5], c[4]);
            return b.Build("Cube");
        }

        /// <summary>Straight stairs: size.x wide, size.y high, size.z deep, rising along +z.</summary>
        public static pb_Object StairGenerator(Vector3 size, int steps, bool buildSides)
        {
            steps = Math.Max(1, steps);
            ShapeBuilder b = new ShapeBuilder();
            float w = size.x / 2, dh = size.y / steps, dz = size.z / steps;
            for (int i = 0; i < steps; i++)
            {
                float y0 = i * dh, y1 = (i + 1) * dh, z0 = i * dz, z1 = (i + 1) * dz;
                Quad(b, Vector3.back, V(-w, y0, z0), V(-w, y1, z0), V(w, y1, z0), V(w, y0, z0));
                Quad(b, Vector3.up, V(-w, y1, z0), V(-w, y1, z1), V(w, y1, z1), V(w, y1, z0));
                if (buildSides)
                {
                    Quad(b, Vector3.left, V(-w, 0, z0), V(-w, 0, z1), V(-w, y1, z1), V(-w, y1, z0));
                    Quad(b, Vector3.right, V(w, 0, z0), V(w, y1, z0), V(w, y1, z1), V(w, 0, z1));
                }
            }
            Quad(b, Vector3.forward, V(-w, 0, size.z), V(w, 0, size.z), V(w, size.y, size.z), V(-w, size.y, size.z));
            Quad(b, Vector3.down, V(-w, 0, 0), V(w, 0, 0), V(w, 0, size.z), V(-w, 0, size.z));
            return b.Build("Stairs");
        }

        /// <summary>Stairs turning round the y axis through circumference degrees, from innerRadius out by stairWidth.</summary>
        public static pb_Object CurvedStairGenerator(float stairWidth, float height, float innerRadius, float circumference, int steps, bool buildSides)
        {
            steps = Math.Max(1, steps);
            ShapeBuilder b = new ShapeBuilder();
            double r0 = Math.Max(0, innerRadius), r1 = r0 + stairWidth, dh = height / steps, da = Rad(circumference) / steps;
            for (int i = 0; i < steps; i++)
            {
                double a0 = i * da, a1 = (i + 1) * da, y0 = i * dh, y1 = (i + 1) * dh;
                Vector3 i0 = V(Math.Cos(a0) * r0, 0, Math.Sin(a0) * r0), o0 = V(Math.Cos(a0) * r1, 0, Math.Sin(a0) * r1);
                Vector3 i1 = V(Math.Cos(a1) * r0, 0, Math.Sin(a1) * r0), o1 = V(Math.Cos(a1) * r1, 0, Math.Sin(a1) * r1);
                Vector3 up0 = V(0, y0, 0), up1 = V(0, y1, 0);
                Vector3 back = V(Math.Sin(a0), 0, -Math.Cos(a0));
                Quad(b, back, i0 + up0, o0 + up0, o0 + up1, i0 + up1);
                Quad(b, Vector3.up, i0 + up1, o0 + up1, o1 + up1, i1 + up1);
                Quad(b, Vector3.down, i0, i1, o1, o0);
                if (buildSides)
                {
                    Vector3 mid = V(Math.Cos((a0 + a1) / 2), 0, Math.Sin((a0 + a1) / 2));
                    Quad(b, mid, o0, o1, o1 + up1, o0 + up1);
                    if (r0 > 1e-5) Quad(b, -mid, i0, i0 + up1, i1 + up1, i1);
                }
            }
            double ae = Rad(circumference);
            Vector3 ie = V(Math.Cos(ae) * r0, 0, Math.Sin(ae) * r0), oe = V(Math.Cos(ae) * r1, 0, Math.Sin(ae) * r1), top = V(0, height, 0);
            Quad(b, V(-Math.Sin(ae), 0, Math.Cos(ae)), ie, oe, oe + top, ie + top);
            return b.Build("Curved Stairs");
        }

        /// <summary>A triangular prism: triangle of width size.x and height size.y, size.z deep.</summary>
        public static pb_Object PrismGenerator(Vector3 size)
        {
            ShapeBuilder b = new ShapeBuilder();
            float x = size.x / 2, z = size.z / 2;
            Vector3 l0 = V(-x, 0, -z), r0 = V(x, 0, -z), t0 = V(0, size.y, -z);
            Vector3 l1 = V(-x, 0, z), r1 = V(x, 0, z), t1 = V(0, size.y, z);
            b.Face(Vector3.back, b.Corner(l0), b.Corner(t0), b.Corner(r0));
            b.Face(Vector3.forward, b.Corner(r1), b.Corner(t1), b.Corner(l1));
            Quad(b, Vector3.down, l0, r0, r1, l1);
            Quad(b, V(-size.y, size.x / 2, 0), l0, l1, t1, t0);
            Quad(b, V(size.y, size.x / 2, 0), r0, t0, t1, r1);
            return b.Build("Prism");
        }

        /// <summary>A cylinder of axisDivisions sides, height split into heightCuts + 1 rows; smoothing above 0 smooths the sides.</summary>
        public static pb_Object CylinderGenerator(int axisDivisions, float radius, float height, int heightCuts, int smoothing = -1)
        {
            int n = Math.Max(3, axisDivisions), rows = Math.Max(0, heightCuts) + 1;
            ShapeBuilder b = new ShapeBuilder();
            Vector3[] ring = Ring(n, radius);
            for (int r = 0; r < rows; r++)
            {
                Vector3 y0 = V(0, height * r / rows, 0), y1 = V(0, height * (r + 1) / rows, 0);
                for (int i = 0; i < n; i++)
                {
                    Vector3 a = ring[i], c = ring[(i + 1) % n];
                    Quad(b, a + c, a + y0, a + y1, c + y1, c + y0, smoothing > 0 ? smoothing : 0);
                }
            }
            b.Face(Vector3.up, Cap(b, ring, height));
            b.Face(Vector3.down, Cap(b, ring, 0));
            return b.Build("Cylinder");
        }

        /// <summary>A tube: outer radius, wall thickness, subdivAxis sides, subdivHeight extra rows.</summary>
        public static pb_Object PipeGenerator(float radius, float height, float thickness, int subdivAxis, int subdivHeight)
        {
            int n = Math.Max(3, subdivAxis), rows = Math.Max(0, subdivHeight) + 1;
            ShapeBuilder b = new ShapeBuilder();
            Vector3[] outer = Ring(n, radius), inner = Ring(n, Math.Max(0f, radius - thickness));
            Vector3 top = V(0, height, 0);
            for (int i = 0; i < n; i++)
            {
                int j = (i + 1) % n;
                Vector3 dir = outer[i] + outer[j];
                for (int r = 0; r < rows; r++)
                {
                    Vector3 y0 = V(0, height * r / rows, 0), y1 = V(0, height * (r + 1) / rows, 0);
                    Quad(b, dir, outer[i] + y0, outer[i] + y1, outer[j] + y1, outer[j] + y0);
                    Quad(b, -dir, inner[i] + y0, inner[j] + y0, inner[j] + y1, inner[i] + y1);
                }
                Quad(b, Vector3.up, outer[i] + top, inner[i] + top, inner[j] + top, outer[j] + top);
                Quad(b, Vector3.down, outer[i], outer[j], inner[j], inner[i]);
            }
            return b.Build("Pipe");
        }

        /// <summary>A cone standing on its base, subdivAxis sides.</summary>
        public static pb_Object ConeGenerator(float radius, float height, int subdivAxis)
        {
            int n = Math.Max(3, subdivAxis);
            ShapeBuilder b = new ShapeBuilder();
            Vector3[] ring = Ring(n, radius);
            Vector3 apex = V(0, height, 0);
            for (int i = 0; i < n; i++)
            {
                Vector3 a = ring[i], c = ring[(i + 1) % n];
                b.Face(a + c + V(0, radius, 0), b.Corner(a), b.Corner(apex), b.Corner(c));
            }
            b.Face(Vector3.down, Cap(b, ring, 0));
            return b.Build("Cone");
        }

        /// <summary>
        /// An arch in the x-y plane from 0 to angle degrees: outer radius, width of the band,
        /// depth along z, radialCuts segments; each flag adds that set of faces.
        /// </summary>
        public static pb_Object ArchGenerator(float angle, float radius, float width, float depth, int radialCuts,
                                              bool insideFaces, bool outsideFaces, bool frontFaces, bool backFaces, bool endCaps)
        {
            int n = Math.Max(1, radialCuts);
            ShapeBuilder b = new ShapeBuilder();
            double r1 = radius, r0 = Math.Max(0, radius - width), z = depth / 2, total = Rad(angle);
            for (int i = 0; i < n; i++)
            {
                double a0 = total * i / n, a1 = total * (i + 1) / n;
                Vector3 d0 = V(Math.Cos(a0), Math.Sin(a0), 0), d1 = V(Math.Cos(a1), Math.Sin(a1), 0), mid = d0 + d1;
                Vector3 o0 = d0 * (float)r1, o1 = d1 * (float)r1, i0 = d0 * (float)r0, i1 = d1 * (float)r0;
                Vector3 f = V(0, 0, -z), k = V(0, 0, z);
                if (outsideFaces) Quad(b, mid, o0 + f, o1 + f, o1 + k, o0 + k);
                if (insideFaces) Quad(b, -mid, i0 + f, i0 + k, i1 + k, i1 + f);
                if (frontFaces) Quad(b, Vector3.back, i0 + f, i1 + f, o1 + f, o0 + f);
                if (backFaces) Quad(b, Vector3.forward, o0 + k, o1 + k, i1 + k, i0 + k);
            }
            if (endCaps)
            {
                Vector3 s = V(1, 0, 0), e = V(Math.Cos(total), Math.Sin(total), 0);
                Vector3 f = V(0, 0, -z), k = V(0, 0, z);
                Quad(b, V(0, -1, 0), s * (float)r0 + f, s * (float)r1 + f, s * (float)r1 + k, s * (float)r0 + k);
                Quad(b, V(-Math.Sin(total), Math.Cos(total), 0), e * (float)r0 + f, e * (float)r0 + k, e * (float)r1 + k, e * (float)r1 + f);
            }
            return b.Build("Arch");
        }

        /// <summary>An icosahedron whose triangles are split subdivisions times and pushed onto the sphere.</summary>
        public static pb_Object IcosahedronGenerator(float radius, int subdivisions)
        {
            double t = (1 + Math.Sqrt(5)) / 2;
            List<Vector3> p = new List<Vector3>
            {
                V(-1, t, 0), V(1, t, 0), V(-1, -t, 0), V(1, -t, 0),
                V(0, -1, t), V(0, 1, t), V(0, -1, -t), V(0, 1, -t),
                V(t, 0, -1), V(t, 0, 1), V(-t, 0, -1), V(-t, 0, 1),
            };
            int[] f =
            {
                0, 11, 5, 0, 5, 1, 0, 1, 7, 0, 7, 10, 0, 10, 11,
                1, 5, 9, 5, 11, 4, 11, 10, 2, 10, 7, 6, 7, 1, 8,
                3, 9, 4, 3, 4, 2, 3, 2, 6, 3, 6, 8, 3, 8, 9,
                4, 9, 5, 2, 4, 11, 6, 2, 10, 8, 6, 7, 9, 8, 1,
            };
            List<Vector3[]> tris = new List<Vector3[]>();
            for (int i = 0; i < f.Length; i += 3) tris.Add(new[] { p[f[i]].normalized, p[f[i + 1]].normalized, p[f[i + 2]].normalized });
            for (int s = 0; s < Math.Max(0, subdivisions); s++)
            {
                List<Vector3[]> next = new List<Vector3[]>();
                foreach (Vector3[] tr in tris)
                {
                    Vector3 ab = (tr[0] + tr[1]).normalized, bc = (tr[1] + tr[2]).normalized, ca = (tr[2] + tr[0]).normalized;
                    next.Add(new[] { tr[0], ab, ca });
                    next.Add(new[] { tr[1], bc, ab });
                    next.Add(new[] { tr[2], ca, bc });
                    next.Add(new[] { ab, bc, ca });
                }
                tris = next;
            }
            ShapeBuilder b = new ShapeBuilder();
            Dictionary<Vector3, int> corner = new Dictionary<Vector3, int>();
            int C(Vector3 v)
            {
                Vector3 q = v * radius;
                if (!corner.TryGetValue(q, out int i)) { i = b.Corner(q); corner.Add(q, i); }
                return i;
            }
            foreach (Vector3[] tr in tris) b.Face(tr[0] + tr[1] + tr[2], C(tr[0]), C(tr[1]), C(tr[2]));
            return b.Build("Icosphere");
        }

        /// <summary>
        /// A torus round the y axis: rows segments along the ring (through horizontalCircumference
        /// degrees), columns round the tube (through verticalCircumference degrees).
        /// </summary>
        public static pb_Object TorusGenerator(int InRows, int InColumns, float InRadius, float InTubeRadius, bool InSmooth,
                                               float InHorizontalCircumference, float InVerticalCircumference)
        {
            int rows = Math.Max(3, InRows), cols = Math.Max(3, InColumns);
            bool closedRing = Math.Abs(InHorizontalCircumference) >= 360f, closedTube = Math.Abs(InVerticalCircumference) >= 360f;
            double hu = Rad(InHorizontalCircumference), hv = Rad(InVerticalCircumference);
            ShapeBuilder b = new ShapeBuilder();
            int ringCount = closedRing ? rows : rows + 1, tubeCount = closedTube ? cols : cols + 1;
            int[,] c = new int[ringCount, tubeCount];
            Vector3[] centre = new Vector3[ringCount];
            for (int i = 0; i < ringCount; i++)
            {
                double u = hu * i / rows;
                centre[i] = V(Math.Cos(u) * InRadius, 0, Math.Sin(u) * InRadius);
                for (int j = 0; j < tubeCount; j++)
                {
                    double v = hv * j / cols;
                    double rr = InRadius + Math.Cos(v) * InTubeRadius;
                    c[i, j] = b.Corner(V(Math.Cos(u) * rr, Math.Sin(v) * InTubeRadius, Math.Sin(u) * rr));
                }
            }
            ShapeBuilder.Positions(b, out List<Vector3> pos);
            for (int i = 0; i < rows; i++)
            {
                int i1 = (i + 1) % ringCount;
                for (int j = 0; j < cols; j++)
                {
                    int j1 = (j + 1) % tubeCount;
                    Vector3 mid = (pos[c[i, j]] + pos[c[i1, j1]]) / 2;
                    Vector3 axis = (centre[i] + centre[i1]) / 2;
                    b.SmoothFace(mid - axis, InSmooth ? 1 : 0, c[i, j], c[i, j1], c[i1, j1], c[i1, j]);
                }
            }
            return b.Build("Torus");
        }

        static Vector3[] Ring(int n, float radius)
        {
            Vector3[] ring = new Vector3[n];
            for (int i = 0; i < n; i++)
            {
                double a = 2 * Math.PI * i / n;
                ring[i] = V(Math.Cos(a) * radius, 0, Math.Sin(a) * radius);
            }
            return ring;
        }

        static int[] Cap(ShapeBuilder b, Vector3[] ring, float y)
        {
            int[] cap = new int[ring.Length];
            for (int i = 0; i < ring.Length; i++) cap[i] = b.Corner(ring[i] + V(0, y, 0));
            return cap;
        }
    }
}
