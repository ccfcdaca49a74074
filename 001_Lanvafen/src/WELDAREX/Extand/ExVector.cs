using System.Collections.Generic;
using UnityEngine;

namespace WELDAREX.Extand
{
    /// <summary>
    /// Vector conversions and component-wise maths (called as ExVector.X(...)).
    /// </summary>
    public static class ExVector
    {
        /// <summary>
        /// Component swap; see ExtVector3.XYZ (1 and 2 swap y and z).
        /// </summary>
        public static Vector3 XYZ(Vector3 v, int mode)
        {
            return v.XYZ(mode);
        }

        public static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return a.Mul(b);
        }

        public static Vector3 Abs(Vector3 v)
        {
            return v.Abs();
        }

        /// <summary>
        /// Ground point (x, y, z) to plan point (x, z).
        /// </summary>
        public static Vector2 V3TV2(Vector3 v)
        {
            return new Vector2(v.x, v.z);
        }

        /// <summary>
        /// Writes a 2D value into a vector: mode 1 into x and y (z kept), mode 2 into x and z
        /// (y kept), otherwise into y and z (x kept).
        /// </summary>
        public static Vector3 V2TV3(Vector3 v, Vector2 value, int mode)
        {
            switch (mode)
            {
                case 1:
                    return new Vector3(value.x, value.y, v.z);
                case 2:
                    return new Vector3(value.x, v.y, value.y);
                default:
                    return new Vector3(v.x, value.x, value.y);
            }
        }

        /// <summary>
        /// Angle on the ground from a to b, 0 to 360 degrees counter-clockwise on the plan.
        /// </summary>
        public static float Angle(Vector3 a, Vector3 b)
        {
            return a.Angle(b);
        }
    }

    /// <summary>
    /// Small geometry helpers on the ground plane (called as ExMath.X(...)).
    /// </summary>
    public static class ExMath
    {
        /// <summary>
        /// Turns the vector on the ground by rad radians (counter-clockwise on the plan).
        /// </summary>
        public static Vector3 VectorRotate(Vector3 v, float rad)
        {
            return v.Rotate(rad);
        }

        /// <summary>
        /// Rounds away float noise (to thousandths), so 0.99999994 compares equal to 1.
        /// </summary>
        public static float NumCorrection(this float value)
        {
            return Mathf.Round(value * 1000f) / 1000f;
        }

        /// <summary>
        /// Signed turn on the ground from a to b in degrees (-180 to 180).
        /// </summary>
        public static float VectorsAngle1(Vector3 a, Vector3 b)
        {
            return a.VectorsAngle1(b);
        }

        /// <summary>
        /// Crossing of the lines a1-a2 and b1-b2 on the ground (y from a1). Returns 1 and sets
        /// point when they cross, 0 when they are parallel.
        /// </summary>
        public static int GetIntersection(Vector3 a1, Vector3 a2, Vector3 b1, Vector3 b2, ref Vector3 point)
        {
            float rx = a2.x - a1.x, rz = a2.z - a1.z;
            float sx = b2.x - b1.x, sz = b2.z - b1.z;
            float denom = rx * sz - rz * sx;
            if (Mathf.Abs(denom) < 1e-8f)
            {
                return 0;
            }
            float t = ((b1.x - a1.x) * sz - (b1.z - a1.z) * sx) / denom;
            point = new Vector3(a1.x + rx * t, a1.y, a1.z + rz * t);
            return 1;
        }

        /// <summary>
        /// Moves the segment v1-v2 by distance along dir.
        /// </summary>
        public static void VectorTranslation(ref Vector3 v1, ref Vector3 v2, Vector3 dir, float distance)
        {
            Vector3 step = dir.normalized * distance;
            v1 += step;
            v2 += step;
        }
    }

    /// <summary>
    /// Finding, making and re-parenting of objects by name, and component helpers.
    /// </summary>
    public static class ExGameObject
    {
        /// <summary>
        /// The object at the child path (as Transform.Find); null when there is none.
        /// </summary>
        public static GameObject FindChild(this GameObject go, string path)
        {
            if (!go) return null;
            Transform t = go.transform.Find(path);
            return t ? t.gameObject : null;
        }

        /// <summary>
        /// The first object with the name anywhere below go (go itself excluded).
        /// </summary>
        public static GameObject FindInChildren(this GameObject go, string name)
        {
            if (!go) return null;
            foreach (Transform child in go.transform)
            {
                if (child.name == name) return child.gameObject;
            }
            foreach (Transform child in go.transform)
            {
                GameObject found = child.gameObject.FindInChildren(name);
                if (found) return found;
            }
            return null;
        }

        /// <summary>
        /// Every object below go (go excluded), or only those with the name when one is given.
        /// </summary>
        public static List<Transform> FindAllChildren(this GameObject go, string name = "")
        {
            var list = new List<Transform>();
            if (!go) return list;
            foreach (Transform child in go.transform)
            {
                if (string.IsNullOrEmpty(name) || child.name == name) list.Add(child);
                list.AddRange(child.gameObject.FindAllChildren(name));
            }
            return list;
        }

        /// <summary>
        /// A new empty child with the name.
        /// </summary>
        public static GameObject NewChild(this GameObject go, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(go.transform, false);
            return child;
        }

        /// <summary>
        /// The direct child with the name, made when missing.
        /// </summary>
        public static GameObject Child(this GameObject go, string name)
        {
            Transform t = go.transform.Find(name);
            return t ? t.gameObject : go.NewChild(name);
        }

        public static Vector3 Pos(this GameObject go)
        {
            return go.transform.position;
        }

        /// <summary>
        /// Puts go under the object at the scene path, which is made when missing.
        /// </summary>
        public static void Parent(this GameObject go, string path)
        {
            GameObject parent = GameObject.Find(path);
            if (!parent)
            {
                Transform current = null;
                foreach (string part in path.Split('/'))
                {
                    if (string.IsNullOrEmpty(part)) continue;
                    Transform next = current == null ? (GameObject.Find(part) ? GameObject.Find(part).transform : null) : current.Find(part);
                    if (next == null)
                    {
                        next = new GameObject(part).transform;
                        next.SetParent(current, false);
                    }
                    current = next;
                }
                parent = current ? current.gameObject : null;
            }
            go.transform.SetParent(parent ? parent.transform : null, true);
        }

        /// <summary>
        /// The component T of go, added when missing.
        /// </summary>
        public static T EXCreateComponent<T>(this GameObject go) where T : Component
        {
            T c = go.GetComponent<T>();
            return c ? c : go.AddComponent<T>();
        }

        /// <summary>
        /// Replaces the component T of go by a fresh one (for a collider: fitted to the new mesh).
        /// </summary>
        public static T ExRenewComponent<T>(this GameObject go) where T : Component
        {
            T old = go.GetComponent<T>();
            if (old) Object.DestroyImmediate(old);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// The component T of go or of its nearest parent that has one.
        /// </summary>
        public static T ExGetComponent<T>(this GameObject go) where T : Component
        {
            return go ? go.GetComponentInParent<T>() : null;
        }

        /// <summary>
        /// Removes the components T of go, and of all objects below it when children is set, at
        /// once: a click that clears the picked item and picks another in the same frame finds none.
        /// </summary>
        public static void ExDestroyComponent<T>(this GameObject go, bool children) where T : Component
        {
            if (!go) return;
            T[] components = children ? go.GetComponentsInChildren<T>(true) : go.GetComponents<T>();
            foreach (var c in components)
            {
                Object.DestroyImmediate(c);
            }
        }

        /// <summary>
        /// go or its nearest parent on the layer; go itself when none is (an item that is in no group
        /// is picked and grouped as itself).
        /// </summary>
        public static GameObject GetParentWithLayer(this GameObject go, int layer)
        {
            for (Transform t = go ? go.transform : null; t != null; t = t.parent)
            {
                if (t.gameObject.layer == layer) return t.gameObject;
            }
            return go;
        }

        /// <summary>
        /// The nearest parent of go with the name (go itself included); null when none has it.
        /// </summary>
        public static GameObject GetParentWithName(this GameObject go, string name)
        {
            for (Transform t = go ? go.transform : null; t != null; t = t.parent)
            {
                if (t.name == name) return t.gameObject;
            }
            return null;
        }

        /// <summary>
        /// Moves every child of go under another parent, keeping where they are.
        /// </summary>
        public static void ChangeChildrenParent(this GameObject go, Transform parent)
        {
            var children = new List<Transform>();
            foreach (Transform child in go.transform) children.Add(child);
            foreach (var child in children) child.SetParent(parent, true);
        }
    }

    /// <summary>
    /// Triangulation of simple polygons (ear clipping).
    /// </summary>
    public class MeshTriangles
    {
        private static MeshTriangles instance;

        public static MeshTriangles Instance
        {
            get
            {
                if (instance == null) instance = new MeshTriangles();
                return instance;
            }
        }

        /// <summary>
        /// Triangles (indices into points) covering the polygon, each wound clockwise on the plan
        /// so that, with the plan on the ground (x, z), the faces look up.
        /// </summary>
        public int[] AntiTrianglesList(Vector2[] points)
        {
            var result = new List<int>();
            int n = points.Length;
            if (n < 3) return result.ToArray();
            var index = new List<int>();
            for (int i = 0; i < n; i++) index.Add(i);
            bool ccw = GraphHelper.SignedArea(points) > 0f;
            int guard = 0;
            while (index.Count > 3 && guard++ < n * n)
            {
                bool clipped = false;
                for (int i = 0; i < index.Count; i++)
                {
                    int a = index[(i - 1 + index.Count) % index.Count];
                    int b = index[i];
                    int c = index[(i + 1) % index.Count];
                    if (!IsEar(points, index, a, b, c, ccw)) continue;
                    AddTriangle(result, a, b, c, ccw);
                    index.RemoveAt(i);
                    clipped = true;
                    break;
                }
                if (!clipped)
                {
                    // Degenerate outline: close it as a fan.
                    for (int i = 1; i < index.Count - 1; i++) AddTriangle(result, index[0], index[i], index[i + 1], ccw);
                    return result.ToArray();
                }
            }
            if (index.Count == 3) AddTriangle(result, index[0], index[1], index[2], ccw);
            return result.ToArray();
        }

        public int[] AntiTrianglesList(Lanvafen.HouseBox.Models.IVector2[] points)
        {
            var list = new Vector2[points.Length];
            for (int i = 0; i < points.Length; i++) list[i] = points[i];
            return AntiTrianglesList(list);
        }

        public int[] AntiTrianglesList(Lanvafen.MelvoVio.Models.IVector2[] points)
        {
            var list = new Vector2[points.Length];
            for (int i = 0; i < points.Length; i++) list[i] = points[i];
            return AntiTrianglesList(list);
        }

        private static void AddTriangle(List<int> result, int a, int b, int c, bool ccw)
        {
            if (ccw)
            {
                result.Add(a); result.Add(c); result.Add(b);
            }
            else
            {
                result.Add(a); result.Add(b); result.Add(c);
            }
        }

        private static bool IsEar(Vector2[] p, List<int> index, int a, int b, int c, bool ccw)
        {
            float cross = (p[b].x - p[a].x) * (p[c].y - p[a].y) - (p[b].y - p[a].y) * (p[c].x - p[a].x);
            if (ccw ? cross <= 1e-9f : cross >= -1e-9f) return false;
            foreach (int i in index)
            {
                if (i == a || i == b || i == c) continue;
                if (InTriangle(p[i], p[a], p[b], p[c])) return false;
            }
            return true;
        }

        private static bool InTriangle(Vector2 p, Vector2 a, Vector2 b, Vector2 c)
        {
            float d1 = (p.x - b.x) * (a.y - b.y) - (a.x - b.x) * (p.y - b.y);
            float d2 = (p.x - c.x) * (b.y - c.y) - (b.x - c.x) * (p.y - c.y);
            float d3 = (p.x - a.x) * (c.y - a.y) - (c.x - a.x) * (p.y - a.y);
            bool neg = d1 < 0 || d2 < 0 || d3 < 0;
            bool pos = d1 > 0 || d2 > 0 || d3 > 0;
            return !(neg && pos);
        }
    }
}
