using UnityEngine;

/// <summary>
/// A closed ring of points in space (a wall face, a door opening, a paving outline). vertex3 holds
/// the points as given; vertexV is the same ring seen from above, on the plan (x, z).
/// </summary>
public class Polygon
{
    public Vector3[] vertex3;
    public Vector2[] vertexV;

    public Polygon(Vector3[] vertex)
    {
        vertex3 = vertex ?? new Vector3[0];
        vertexV = new Vector2[vertex3.Length];
        for (int i = 0; i < vertex3.Length; i++)
        {
            vertexV[i] = new Vector2(vertex3[i].x, vertex3[i].z);
        }
    }

    /// <summary>
    /// A ring on the plan, laid at height 0 (plan y becomes world z).
    /// </summary>
    public Polygon(Vector2[] vertex)
    {
        vertexV = vertex ?? new Vector2[0];
        vertex3 = new Vector3[vertexV.Length];
        for (int i = 0; i < vertexV.Length; i++)
        {
            vertex3[i] = new Vector3(vertexV[i].x, 0f, vertexV[i].y);
        }
    }

    /// <summary>
    /// Normal of the ring's plane (Newell's method), pointing to the side from which the ring runs
    /// counter-clockwise; zero for a degenerate ring.
    /// </summary>
    public Vector3 Normal
    {
        get
        {
            Vector3 n = Vector3.zero;
            for (int i = 0; i < vertex3.Length; i++)
            {
                Vector3 a = vertex3[i];
                Vector3 b = vertex3[(i + 1) % vertex3.Length];
                n.x += (a.y - b.y) * (a.z + b.z);
                n.y += (a.z - b.z) * (a.x + b.x);
                n.z += (a.x - b.x) * (a.y + b.y);
            }
            return n.magnitude > 1e-12f ? n.normalized : Vector3.zero;
        }
    }
}
