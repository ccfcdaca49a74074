using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bounds of whole models and merging of a model's meshes into one (for drawing, picking and
/// measuring).
/// </summary>
public static class CombineMeshes
{
    /// <summary>
    /// World bounds of everything drawn under go (renderers, or colliders when nothing is drawn);
    /// an empty box at go's position when it has neither.
    /// </summary>
    public static Bounds GetBounds(GameObject go)
    {
        bool found = false;
        Bounds bounds = new Bounds(go.transform.position, Vector3.zero);
        foreach (var renderer in go.GetComponentsInChildren<Renderer>())
        {
            if (!renderer.enabled) continue;
            if (found) bounds.Encapsulate(renderer.bounds);
            else
            {
                bounds = renderer.bounds;
                found = true;
            }
        }
        if (found) return bounds;
        foreach (var collider in go.GetComponentsInChildren<Collider>())
        {
            if (found) bounds.Encapsulate(collider.bounds);
            else
            {
                bounds = collider.bounds;
                found = true;
            }
        }
        return bounds;
    }

    /// <summary>
    /// Merges the meshes under root into one mesh on root itself (in root's space), one sub-mesh
    /// per material, or a single one with mergeSubMeshes. The merged parts stop drawing; a root
    /// without a collider is picked and measured by the merged mesh.
    /// </summary>
    public static void Combine(GameObject root, bool mergeSubMeshes)
    {
        var filters = new List<MeshFilter>();
        foreach (var filter in root.GetComponentsInChildren<MeshFilter>())
        {
            if (filter.gameObject != root && filter.sharedMesh != null) filters.Add(filter);
        }
        if (filters.Count == 0) return;
        var materials = new List<Material>();
        Mesh mesh = Merge(filters, root.transform, mergeSubMeshes, materials);
        var own = root.GetComponent<MeshFilter>();
        if (own == null) own = root.AddComponent<MeshFilter>();
        own.mesh = mesh;
        var renderer = root.GetComponent<MeshRenderer>();
        if (renderer == null) renderer = root.AddComponent<MeshRenderer>();
        renderer.sharedMaterials = materials.ToArray();
        if (root.GetComponent<Collider>() == null) root.AddComponent<MeshCollider>().sharedMesh = mesh;
        foreach (var filter in filters)
        {
            var r = filter.GetComponent<Renderer>();
            if (r) r.enabled = false;
        }
    }

    /// <summary>
    /// Gives a built shape one collider: a MeshCollider on the model root with all its meshes
    /// merged, so the shape is picked as a whole.
    /// </summary>
    public static void CombineMesh(GameObject model)
    {
        var filters = new List<MeshFilter>();
        foreach (var filter in model.GetComponentsInChildren<MeshFilter>())
        {
            if (filter.sharedMesh != null) filters.Add(filter);
        }
        if (filters.Count == 0) return;
        Mesh mesh = Merge(filters, model.transform, true, new List<Material>());
        var collider = model.GetComponent<MeshCollider>();
        if (collider == null) collider = model.AddComponent<MeshCollider>();
        collider.sharedMesh = mesh;
    }

    /// <summary>
    /// Merges the given meshes into a new child "Combine" of go (in go's space) and returns it.
    /// </summary>
    public static GameObject CombineSpecialMesh(List<MeshFilter> filters, GameObject go, bool mergeSubMeshes)
    {
        var combined = new GameObject("Combine", typeof(MeshFilter), typeof(MeshRenderer));
        combined.transform.SetParent(go.transform, false);
        var materials = new List<Material>();
        combined.GetComponent<MeshFilter>().mesh = Merge(filters, go.transform, mergeSubMeshes, materials);
        combined.GetComponent<MeshRenderer>().sharedMaterials = materials.ToArray();
        return combined;
    }

    private static Mesh Merge(List<MeshFilter> filters, Transform space, bool mergeSubMeshes, List<Material> materials)
    {
        Matrix4x4 toSpace = space.worldToLocalMatrix;
        var byMaterial = new Dictionary<Material, List<CombineInstance>>();
        var order = new List<Material>();
        var all = new List<CombineInstance>();
        foreach (var filter in filters)
        {
            Mesh source = filter.sharedMesh;
            if (source == null) continue;
            var renderer = filter.GetComponent<Renderer>();
            Material[] mats = renderer ? renderer.sharedMaterials : new Material[0];
            for (int sub = 0; sub < Mathf.Max(1, source.subMeshCount); sub++)
            {
                var instance = new CombineInstance
                {
                    mesh = source,
                    subMeshIndex = sub,
                    transform = toSpace * filter.transform.localToWorldMatrix
                };
                all.Add(instance);
                Material mat = mats.Length > 0 ? mats[Mathf.Min(sub, mats.Length - 1)] : null;
                var key = mat ?? NoMaterial;
                if (!byMaterial.ContainsKey(key))
                {
                    byMaterial.Add(key, new List<CombineInstance>());
                    order.Add(key);
                }
                byMaterial[key].Add(instance);
            }
        }
        var mesh = new Mesh { name = "Combined" };
        if (mergeSubMeshes || order.Count <= 1)
        {
            mesh.CombineMeshes(all.ToArray(), true, true);
            if (order.Count > 0 && order[0] != NoMaterial) materials.Add(order[0]);
        }
        else
        {
            var parts = new List<CombineInstance>();
            foreach (var mat in order)
            {
                var part = new Mesh();
                part.CombineMeshes(byMaterial[mat].ToArray(), true, true);
                parts.Add(new CombineInstance { mesh = part, transform = Matrix4x4.identity });
                materials.Add(mat == NoMaterial ? null : mat);
            }
            mesh.CombineMeshes(parts.ToArray(), false, false);
        }
        mesh.RecalculateBounds();
        return mesh;
    }

    private static Material noMaterial;

    /// <summary>
    /// Stands for "no material" as a dictionary key.
    /// </summary>
    private static Material NoMaterial
    {
        get
        {
            if (noMaterial == null) noMaterial = new Material(Shader.Find("Standard")) { name = "none" };
            return noMaterial;
        }
    }
}
