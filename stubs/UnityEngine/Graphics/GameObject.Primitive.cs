// Stand-in for the Unity engine (UnityEngine.GameObject.CreatePrimitive): builds the built-in shapes with real vertices at the engine's sizes, with MeshFilter, MeshRenderer and the matching collider.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class GameObject
    {
        private static readonly Dictionary<PrimitiveType, Mesh> s_PrimitiveMeshes = new Dictionary<PrimitiveType, Mesh>();
        private static Material s_DefaultMaterial;

        /// <summary>
        /// A new object named after the shape: cube 1×1×1, sphere of diameter 1, capsule and
        /// cylinder 2 high and 1 wide (along y), plane 10×10 facing up, quad 1×1 facing -z; all
        /// centred on the origin, with the default material and the collider the engine uses.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            Mesh mesh = PrimitiveMesh(type);
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            if (!IsAlive(s_DefaultMaterial))
                s_DefaultMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
            go.AddComponent<MeshRenderer>().sharedMaterial = s_DefaultMaterial;
            switch (type)
            {
                case PrimitiveType.Cube:
                {
                    var c = go.AddComponent<BoxCollider>();
                    c.center = Vector3.zero;
                    c.size = Vector3.one;
                    break;
                }
                case PrimitiveType.Sphere:
                {
                    var c = go.AddComponent<SphereCollider>();
                    c.center = Vector3.zero;
                    c.radius = 0.5f;
                    break;
                }
                case PrimitiveType.Capsule:
                case PrimitiveType.Cylinder:
                {
                    var c = go.AddComponent<CapsuleCollider>();
                    c.center = Vector3.zero;
                    c.radius = 0.5f;
                    c.height = 2f;
                    c.direction = 1;
                    break;
                }
                default:
                    go.AddComponent<MeshCollider>().sharedMesh = mesh;
                    break;
            }
            return go;
        }

        private static Mesh PrimitiveMesh(PrimitiveType type)
        {
            if (s_PrimitiveMeshes.TryGetValue(type, out Mesh m) && IsAlive(m)) return m;
            var b = new PrimitiveBuilder();
            switch (type)
            {
                case PrimitiveType.Cube: b.Cube(); break;
                case PrimitiveType.Sphere: b.Sphere(0.5f, 24, 16); break;
                case PrimitiveType.Capsule: b.Capsule(0.5f, 2f, 24, 8); break;
                case PrimitiveType.Cylinder: b.Cylinder(0.5f, 2f, 20); break;
                case PrimitiveType.Plane: b.Plane(10f, 10); break;
                case PrimitiveType.Quad: b.Quad(); break;
            }
            m = b.ToMesh(type.ToString());
            s_PrimitiveMeshes[type] = m;
            return m;
        }

        /// <summary>Collects vertices and triangles; each triangle is wound so its face normal points outward (Unity's clockwise front faces).</summary>
        private sealed class PrimitiveBuilder
        {
            private readonly List<Vector3> m_V = new List<Vector3>();
            private readonly List<Vector3> m_N = new List<Vector3>();
            private readonly List<Vector2> m_UV = new List<Vector2>();
            private readonly List<int> m_T = new List<int>();

            private int Vert(Vector3 p, Vector3 n, Vector2 uv)
            {
                m_V.Add(p);
                m_N.Add(n);
                m_UV.Add(uv);
                return m_V.Count - 1;
            }

            private void Tri(int a, int b, int c, Vector3 outward)
            {
                Vector3 face = Vector3.Cross(m_V[b] - m_V[a], m_V[c] - m_V[a]);
                if (face.sqrMagnitude < 1e-20f) return; // degenerate (a pole)
                if (Vector3.Dot(face, outward) < 0f) { int t = b; b = c; c = t; }
                m_T.Add(a); m_T.Add(b); m_T.Add(c);
            }

            /// <summary>A quad a-b-c-d (around its edge) facing n.</summary>
            private void Quad(int a, int b, int c, int d, Vector3 n)
            {
                Tri(a, b, c, n);
                Tri(a, c, d, n);
            }

            public void Cube()
            {
                Vector3[] normals = { Vector3.forward, Vector3.back, Vector3.up, Vector3.down, Vector3.right, Vector3.left };
                foreach (Vector3 n in normals)
                {
                    // Two axes spanning the face.
                    Vector3 u = Math.Abs(n.y) > 0.5f ? Vector3.right : Vector3.up;
                    Vector3 v = Vector3.Cross(n, u);
                    Vector3 c = n * 0.5f;
                    int i0 = Vert(c - u * 0.5f - v * 0.5f, n, new Vector2(0f, 0f));
                    int i1 = Vert(c + u * 0.5f - v * 0.5f, n, new Vector2(1f, 0f));
                    int i2 = Vert(c + u * 0.5f + v * 0.5f, n, new Vector2(1f, 1f));
                    int i3 = Vert(c - u * 0.5f + v * 0.5f, n, new Vector2(0f, 1f));
                    Quad(i0, i1, i2, i3, n);
                }
            }

            public void Quad()
            {
                Vector3 n = Vector3.back;
                int i0 = Vert(new Vector3(-0.5f, -0.5f, 0f), n, new Vector2(0f, 0f));
                int i1 = Vert(new Vector3(0.5f, -0.5f, 0f), n, new Vector2(1f, 0f));
                int i2 = Vert(new Vector3(0.5f, 0.5f, 0f), n, new Vector2(1f, 1f));
                int i3 = Vert(new Vector3(-0.5f, 0.5f, 0f), n, new Vector2(0f, 1f));
                Quad(i0, i1, i2, i3, n);
            }

            public void Plane(float size, int cells)
            {
                float half = size * 0.5f, step = size / cells;
                int row = cells + 1;
                for (int j = 0; j <= cells; j++)
                    for (int i = 0; i <= cells; i++)
                        Vert(new Vector3(-half + i * step, 0f, -half + j * step), Vector3.up, new Vector2((float)i / cells, (float)j / cells));
                for (int j = 0; j < cells; j++)
                    for (int i = 0; i < cells; i++)
                    {
                        int a = j * row + i;
                        Quad(a, a + 1, a + row + 1, a + row, Vector3.up);
                    }
            }

            public void Sphere(float r, int lon, int lat)
            {
                int start = m_V.Count;
                for (int j = 0; j <= lat; j++)
                {
                    float theta = (float)Math.PI * j / lat; // 0 at the top
                    for (int i = 0; i <= lon; i++)
                    {
                        float phi = 2f * (float)Math.PI * i / lon;
                        var n = new Vector3((float)(Math.Sin(theta) * Math.Cos(phi)), (float)Math.Cos(theta), (float)(Math.Sin(theta) * Math.Sin(phi)));
                        Vert(n * r, n, new Vector2((float)i / lon, 1f - (float)j / lat));
                    }
                }
                int rowLen = lon + 1;
                for (int j = 0; j < lat; j++)
                    for (int i = 0; i < lon; i++)
                    {
                        int a = start + j * rowLen + i, b = a + 1, c = a + rowLen + 1, d = a + rowLen;
                        Vector3 outward = (m_V[a] + m_V[b] + m_V[c] + m_V[d]) * 0.25f;
                        Tri(a, b, c, outward);
                        Tri(a, c, d, outward);
                    }
            }

            public void Capsule(float r, float height, int lon, int capRings)
            {
                float halfSeg = height * 0.5f - r;
                int start = m_V.Count;
                int rows = 0;
                // Rings from the top pole down: the top cap, then the bottom cap (the straight part joins them).
                for (int hemi = 0; hemi < 2; hemi++)
                {
                    for (int j = 0; j <= capRings; j++)
                    {
                        float theta = (float)Math.PI * 0.5f * (hemi == 0 ? (float)j / capRings : 1f + (float)j / capRings);
                        float yOff = hemi == 0 ? halfSeg : -halfSeg;
                        for (int i = 0; i <= lon; i++)
                        {
                            float phi = 2f * (float)Math.PI * i / lon;
                            var n = new Vector3((float)(Math.Sin(theta) * Math.Cos(phi)), (float)Math.Cos(theta), (float)(Math.Sin(theta) * Math.Sin(phi)));
                            var p = n * r + new Vector3(0f, yOff, 0f);
                            Vert(p, n, new Vector2((float)i / lon, (p.y + height * 0.5f) / height));
                        }
                        rows++;
                    }
                }
                int rowLen = lon + 1;
                for (int j = 0; j < rows - 1; j++)
                    for (int i = 0; i < lon; i++)
                    {
                        int a = start + j * rowLen + i, b = a + 1, c = a + rowLen + 1, d = a + rowLen;
                        Vector3 mid = (m_V[a] + m_V[b] + m_V[c] + m_V[d]) * 0.25f;
                        Vector3 axisPoint = new Vector3(0f, Mathf.Clamp(mid.y, -halfSeg, halfSeg), 0f);
                        Vector3 outward = mid - axisPoint;
                        Tri(a, b, c, outward);
                        Tri(a, c, d, outward);
                    }
            }

            public void Cylinder(float r, float height, int segments)
            {
                float h = height * 0.5f;
                // Side.
                int side = m_V.Count;
                for (int i = 0; i <= segments; i++)
                {
                    float phi = 2f * (float)Math.PI * i / segments;
                    var n = new Vector3((float)Math.Cos(phi), 0f, (float)Math.Sin(phi));
                    Vert(n * r + new Vector3(0f, -h, 0f), n, new Vector2((float)i / segments, 0f));
                    Vert(n * r + new Vector3(0f, h, 0f), n, new Vector2((float)i / segments, 1f));
                }
                for (int i = 0; i < segments; i++)
                {
                    int a = side + i * 2, b = a + 2, c = a + 3, d = a + 1;
                    Vector3 outward = (m_V[a] + m_V[b]) * 0.5f;
                    outward.y = 0f;
                    Quad(a, b, c, d, outward);
                }
                // Caps.
                foreach (float y in new[] { h, -h })
                {
                    Vector3 n = y > 0 ? Vector3.up : Vector3.down;
                    int centre = Vert(new Vector3(0f, y, 0f), n, new Vector2(0.5f, 0.5f));
                    int ring = m_V.Count;
                    for (int i = 0; i <= segments; i++)
                    {
                        float phi = 2f * (float)Math.PI * i / segments;
                        float cx = (float)Math.Cos(phi), cz = (float)Math.Sin(phi);
                        Vert(new Vector3(cx * r, y, cz * r), n, new Vector2(0.5f + cx * 0.5f, 0.5f + cz * 0.5f));
                    }
                    for (int i = 0; i < segments; i++) Tri(centre, ring + i, ring + i + 1, n);
                }
            }

            public Mesh ToMesh(string name)
            {
                var mesh = new Mesh { name = name };
                mesh.vertices = m_V.ToArray();
                mesh.normals = m_N.ToArray();
                mesh.uv = m_UV.ToArray();
                mesh.triangles = m_T.ToArray();
                mesh.RecalculateBounds();
                mesh.RecalculateTangents();
                return mesh;
            }
        }
    }
}
