/*
 * Reads a Wavefront OBJ file line by line into shared lists of positions, uvs and normals, and
 * files each triangulated face under its current part and material. A root named after the file is
 * then built, with one child per part, one sub-mesh per material and Standard materials coloured
 * from any .mtl files the OBJ names. GetModel checks the path and extension before reading and
 * touches UploadModelManager only once a model exists. Face corners are stored as indexes, so
 * vertices are copied out of the shared lists only when each part's mesh is built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Loads a model file the user picked for upload into the scene (UploadModelView). Wavefront OBJ
/// files are read here: each object or group becomes a child with its own mesh, one sub-mesh and
/// one material per "usemtl" name (colours and opacity from the .mtl next to it), converted to
/// Unity's left-handed axes. Other formats are refused (FBX is uploaded without being shown).
/// The chosen path is kept as UploadModelManager.ModelPath.
/// </summary>
public static class LoadModel
{
    /// <summary>Extensions that can be loaded into the scene.</summary>
    public static readonly string[] Supported = { ".obj" };

    /// <summary>
    /// A null path counts as empty, which gives no extension and so is refused; the check ignores
    /// case, so "Chair.OBJ" passes.
    /// </summary>
    public static bool IsSupported(string path)
    {
        string ext = Path.GetExtension(path ?? string.Empty).ToLowerInvariant();
        return Array.IndexOf(Supported, ext) >= 0;
    }

    /// <summary>
    /// The model in the file as a new object named after the file, or null (with an error shown)
    /// when the file is missing, of a kind the tool doesn't take, or holds no faces.
    /// </summary>
    public static GameObject GetModel(string path)
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
        {
            HTTPEvents.ErrorHandle(-1, "文件不存在: " + path);
            return null;
        }
        if (!IsSupported(path))
        {
            HTTPEvents.ErrorHandle(-1, "不支持的模型格式: " + Path.GetExtension(path));
            return null;
        }
        GameObject model = ReadObj(path);
        if (model == null)
        {
            HTTPEvents.ErrorHandle(-1, "模型文件没有可用的面: " + Path.GetFileName(path));
            return null;
        }
        // Recorded only after a model was built, so a failed load leaves the manager's previous
        // path untouched.
        Singleton<UploadModelManager>.Instance.ModelPath = path;
        Singleton<UploadModelManager>.Instance.FbxInfo.isObj = true;
        return model;
    }

    private class Part
    {
        public string name;
        /// <summary>
        /// First-seen order of material names, so that sub-mesh i and material i line up when the
        /// mesh is built.
        /// </summary>
        public readonly List<string> materialOrder = new List<string>();
        /// <summary>
        /// Material name to triangles; each triangle is nine ints: position, uv and normal index of
        /// its three corners.
        /// </summary>
        public readonly Dictionary<string, List<int[]>> faces = new Dictionary<string, List<int[]>>();
    }

    private static GameObject ReadObj(string path)
    {
        var positions = new List<Vector3>();
        var uvs = new List<Vector2>();
        var normals = new List<Vector3>();
        var parts = new List<Part>();
        Dictionary<string, Color> mtlColors = new Dictionary<string, Color>();
        string folder = Path.GetDirectoryName(path);
        Part part = null;
        // Faces met before any "usemtl" go under "Default", which gets a white material unless an
        // .mtl defines that name.
        string material = "Default";

        foreach (string raw in File.ReadAllLines(path))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line[0] == '#')
            {
                continue;
            }
            // A null separator splits on any whitespace, and dropping empty entries leaves the
            // keyword in t[0]; the trimmed line is not empty, so t has at least one entry.
            string[] t = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            switch (t[0])
            {
                case "v":
                    // Unity's x runs the other way.
                    positions.Add(new Vector3(-F(t, 1), F(t, 2), F(t, 3)));
                    break;
                case "vt":
                    uvs.Add(new Vector2(F(t, 1), F(t, 2)));
                    break;
                case "vn":
                    normals.Add(new Vector3(-F(t, 1), F(t, 2), F(t, 3)));
                    break;
                case "o":
                case "g":
                    // Every "o" or "g" line starts a new part, even one repeating an earlier name;
                    // without a name it becomes e.g. "Part2" when two parts exist.
                    part = new Part { name = t.Length > 1 ? string.Join(" ", t, 1, t.Length - 1) : "Part" + parts.Count };
                    parts.Add(part);
                    break;
                case "usemtl":
                    material = t.Length > 1 ? t[1] : "Default";
                    break;
                case "mtllib":
                    if (t.Length > 1)
                    {
                        // The .mtl path is relative to the OBJ's folder and may hold spaces, so
                        // the rest of the line is joined back together.
                        ReadMtl(Path.Combine(folder ?? string.Empty, string.Join(" ", t, 1, t.Length - 1)), mtlColors);
                    }
                    break;
                case "f":
                    if (part == null)
                    {
                        // Faces before any "o" or "g" line fall into a part named after the file.
                        part = new Part { name = Path.GetFileNameWithoutExtension(path) };
                        parts.Add(part);
                    }
                    if (!part.faces.ContainsKey(material))
                    {
                        part.faces.Add(material, new List<int[]>());
                        part.materialOrder.Add(material);
                    }
                    var corners = new List<int[]>();
                    for (int i = 1; i < t.Length; i++)
                    {
                        // The counts so far let negative indexes point back from the latest
                        // element read.
                        corners.Add(Corner(t[i], positions.Count, uvs.Count, normals.Count));
                    }
                    // A polygon is split into a fan of triangles.
                    for (int i = 1; i + 1 < corners.Count; i++)
                    {
                        part.faces[material].Add(Concat(corners[0], corners[i], corners[i + 1]));
                    }
                    break;
            }
        }

        // Parts that received no face (for example a "g" line directly followed by an "o" line)
        // leave no empty child behind.
        parts.RemoveAll(p => p.faces.Count == 0);
        if (parts.Count == 0)
        {
            return null;
        }

        var root = new GameObject(Path.GetFileNameWithoutExtension(path));
        // Shared by all parts, so a material name used in several parts gets a single Material
        // instance.
        var materials = new Dictionary<string, Material>();
        foreach (Part p in parts)
        {
            var go = new GameObject(p.name, typeof(MeshFilter), typeof(MeshRenderer));
            go.transform.SetParent(root.transform, false);
            var verts = new List<Vector3>();
            var uv = new List<Vector2>();
            var nor = new List<Vector3>();
            var mesh = new Mesh { name = p.name };
            var subMeshes = new List<List<int>>();
            var mats = new List<Material>();
            // One corner without a usable normal index makes the whole part fall back to
            // RecalculateNormals.
            bool hasNormals = true;
            foreach (string matName in p.materialOrder)
            {
                var tris = new List<int>();
                foreach (int[] tri in p.faces[matName])
                {
                    // Winding is reversed with the x flip so faces keep facing out.
                    for (int c = 2; c >= 0; c--)
                    {
                        // Each triangle corner becomes its own vertex with no sharing, so a part
                        // with 100 triangles gets 300 vertices.
                        int vi = tri[c * 3], ti = tri[c * 3 + 1], ni = tri[c * 3 + 2];
                        verts.Add(positions[vi]);
                        // A corner with no uv, or an index outside the list, gets uv (0, 0).
                        uv.Add(ti >= 0 && ti < uvs.Count ? uvs[ti] : Vector2.zero);
                        if (ni >= 0 && ni < normals.Count) nor.Add(normals[ni]);
                        else hasNormals = false;
                        tris.Add(verts.Count - 1);
                    }
                }
                subMeshes.Add(tris);
                if (!materials.ContainsKey(matName))
                {
                    var mat = new Material(Shader.Find("Standard")) { name = matName };
                    if (mtlColors.ContainsKey(matName))
                    {
                        mat.color = mtlColors[matName];
                    }
                    materials.Add(matName, mat);
                }
                mats.Add(materials[matName]);
            }
            mesh.vertices = verts.ToArray();
            mesh.uv = uv.ToArray();
            mesh.subMeshCount = subMeshes.Count;
            for (int i = 0; i < subMeshes.Count; i++)
            {
                // Sub-mesh i holds the triangles of materialOrder[i], the same order in which mats
                // was filled.
                mesh.SetTriangles(subMeshes[i], i);
            }
            if (hasNormals && nor.Count == verts.Count)
            {
                mesh.normals = nor.ToArray();
            }
            else
            {
                mesh.RecalculateNormals();
            }
            mesh.RecalculateBounds();
            go.GetComponent<MeshFilter>().mesh = mesh;
            go.GetComponent<MeshRenderer>().sharedMaterials = mats.ToArray();
        }
        return root;
    }

    /// <summary>
    /// Diffuse colour (Kd) and opacity (d, or 1 - Tr) of each material of a .mtl file.
    /// </summary>
    private static void ReadMtl(string mtlPath, Dictionary<string, Color> colors)
    {
        if (!File.Exists(mtlPath))
        {
            return;
        }
        string current = null;
        foreach (string raw in File.ReadAllLines(mtlPath))
        {
            string[] t = raw.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (t.Length == 0 || t[0].StartsWith("#"))
            {
                continue;
            }
            switch (t[0])
            {
                case "newmtl":
                    // Only the first word after "newmtl" is the name, just as "usemtl" takes only
                    // t[1].
                    current = t.Length > 1 ? t[1] : null;
                    if (current != null && !colors.ContainsKey(current))
                    {
                        // A new material starts opaque white, so one with only a "d" line keeps a
                        // white colour.
                        colors.Add(current, Color.white);
                    }
                    break;
                case "Kd":
                    if (current != null)
                    {
                        Color c = colors[current];
                        // Alpha is kept, so a "d" or "Tr" line read before "Kd" still applies.
                        colors[current] = new Color(F(t, 1), F(t, 2), F(t, 3), c.a);
                    }
                    break;
                case "d":
                    if (current != null)
                    {
                        Color c = colors[current];
                        c.a = F(t, 1);
                        colors[current] = c;
                    }
                    break;
                case "Tr":
                    if (current != null)
                    {
                        Color c = colors[current];
                        // Tr is transparency: "Tr 0.25" gives alpha 0.75; of "d" and "Tr", the
                        // later line wins.
                        c.a = 1 - F(t, 1);
                        colors[current] = c;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Position, uv and normal index (0-based, -1 when absent) of a face corner "v/vt/vn";
    /// negative OBJ indexes count back from the end.
    /// </summary>
    private static int[] Corner(string token, int vCount, int tCount, int nCount)
    {
        // "3//5" splits into "3", "" and "5", giving a uv index of -1; a bare "3" gives only a
        // position.
        string[] s = token.Split('/');
        return new[]
        {
            Index(s, 0, vCount),
            Index(s, 1, tCount),
            Index(s, 2, nCount),
        };
    }

    private static int Index(string[] s, int i, int count)
    {
        if (i >= s.Length || s[i].Length == 0)
        {
            return -1;
        }
        int n = int.Parse(s[i], CultureInfo.InvariantCulture);
        // Positive OBJ indexes start at 1, so "3" becomes 2; a negative one counts back from the
        // end, so with 10 elements read "-2" becomes 8.
        return n < 0 ? count + n : n - 1;
    }

    private static int[] Concat(int[] a, int[] b, int[] c)
    {
        // The flat order matches tri[c * 3 + k] when the mesh is built.
        return new[] { a[0], a[1], a[2], b[0], b[1], b[2], c[0], c[1], c[2] };
    }

    private static float F(string[] t, int i)
    {
        if (i >= t.Length)
        {
            // Missing components read as 0, so "vt 0.5" gives (0.5, 0).
            return 0;
        }
        // The invariant culture makes "0.5" parse with a dot whatever the machine's locale is.
        return float.Parse(t[i], NumberStyles.Float, CultureInfo.InvariantCulture);
    }
}
