using UnityEngine;

/// <summary>
/// Builds a flat mesh (a room floor or ceiling) from an outline of ground points.
/// </summary>
public class VertexToMesh
{
    private readonly Vector3[] vertices;

    public VertexToMesh(Vector3[] vertices)
    {
        this.vertices = vertices ?? new Vector3[0];
    }

    /// <summary>
    /// The outline filled with triangles, facing up (faceUp) or down, with UVs in metres on the
    /// ground.
    /// </summary>
    public Mesh ManualCreadMesh(string name, bool faceUp)
    {
        var mesh = new Mesh { name = name };
        if (vertices.Length < 3)
        {
            return mesh;
        }
        var plan = new Vector2[vertices.Length];
        var uv = new Vector2[vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            plan[i] = new Vector2(vertices[i].x, vertices[i].z);
            uv[i] = plan[i];
        }
        // Clockwise on the plan (x, z) looks up; the ceiling takes the other winding.
        int[] triangles = WELDAREX.Extand.MeshTriangles.Instance.AntiTrianglesList(plan);
        if (!faceUp)
        {
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int t = triangles[i + 1];
                triangles[i + 1] = triangles[i + 2];
                triangles[i + 2] = t;
            }
        }
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.uv2 = uv;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        return mesh;
    }

    /// <summary>
    /// A new object showing the mesh (with a Standard material).
    /// </summary>
    public GameObject ManualCreadGameObject(string name, bool faceUp)
    {
        var go = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
        go.GetComponent<MeshFilter>().mesh = ManualCreadMesh(name, faceUp);
        go.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
        return go;
    }
}
