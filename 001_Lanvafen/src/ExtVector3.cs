using UnityEngine;

/// <summary>
/// Vector helpers used all over the project as extension methods: plan (x, y) and ground
/// (x, z) conversions, component-wise maths, turning on the ground and polygon tests and UVs.
/// </summary>
public static class ExtVector3
{
    /// <summary>
    /// Component-wise absolute value.
    /// </summary>
    public static Vector3 Abs(this Vector3 v)
    {
        return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
    }

    /// <summary>
    /// Component-wise product.
    /// </summary>
    public static Vector3 Mul(this Vector3 a, Vector3 b)
    {
        return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }

    /// <summary>
    /// Turns the vector on the ground (x, z) by rad radians, counter-clockwise as seen on the plan.
    /// </summary>
    public static Vector3 Rotate(this Vector3 v, float rad)
    {
        float cos = Mathf.Cos(rad);
        float sin = Mathf.Sin(rad);
        return new Vector3(v.x * cos - v.z * sin, v.y, v.x * sin + v.z * cos);
    }

    /// <summary>
    /// Swaps components: modes 1 and 2 swap y and z (plan point (x, y, 0) to ground point
    /// (x, 0, y) and back), 3 swaps x and y, 4 swaps x and z; other modes keep the vector.
    /// </summary>
    public static Vector3 XYZ(this Vector3 v, int mode)
    {
        switch (mode)
        {
            case 1:
            case 2:
                return new Vector3(v.x, v.z, v.y);
            case 3:
                return new Vector3(v.y, v.x, v.z);
            case 4:
                return new Vector3(v.z, v.y, v.x);
            default:
                return v;
        }
    }

    /// <summary>
    /// Angle on the ground from a to b in degrees, 0 to 360, counter-clockwise on the plan: from
    /// +x, +x gives 0 and +z gives 90.
    /// </summary>
    public static float Angle(this Vector3 a, Vector3 b)
    {
        float angle = (Mathf.Atan2(b.z, b.x) - Mathf.Atan2(a.z, a.x)) * Mathf.Rad2Deg;
        if (angle < 0f) angle += 360f;
        if (angle >= 360f) angle -= 360f;
        return angle;
    }

    /// <summary>
    /// Signed turn on the ground from a to b in degrees (-180 to 180), positive clockwise seen
    /// from above, as Unity turns about +y.
    /// </summary>
    public static float VectorsAngle1(this Vector3 a, Vector3 b)
    {
        float cross = a.z * b.x - a.x * b.z;
        float dot = a.x * b.x + a.z * b.z;
        return Mathf.Atan2(cross, dot) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// True when the point lies in the polygon, both taken on the ground (x, z).
    /// </summary>
    public static bool IsInsidePolygon(this Vector3 p, Vector3[] polygon)
    {
        bool inside = false;
        for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
        {
            Vector3 a = polygon[i];
            Vector3 b = polygon[j];
            if ((a.z > p.z) != (b.z > p.z) && p.x < (b.x - a.x) * (p.z - a.z) / (b.z - a.z) + a.x)
            {
                inside = !inside;
            }
        }
        return inside;
    }

    /// <summary>
    /// Plan point (x, y) to a ground point (x, height, y).
    /// </summary>
    public static Vector3 Vec2ToVec3(this Vector2 v, float height)
    {
        return new Vector3(v.x, height, v.y);
    }

    /// <summary>
    /// Ground point to plan point (x, z); the height is dropped.
    /// </summary>
    public static Vector2 Vec3ToVec2(this Vector3 v)
    {
        return new Vector2(v.x, v.z);
    }

    /// <summary>
    /// UVs of a flat polygon in metres on its own plane, measured from center, so textures keep
    /// their real size on any face.
    /// </summary>
    public static Vector2[] PolygonUV(this Vector3[] vertices, Vector3 center)
    {
        var uv = new Vector2[vertices.Length];
        if (vertices.Length < 3)
        {
            return uv;
        }
        Vector3 normal = new Polygon(vertices).Normal;
        if (normal == Vector3.zero)
        {
            normal = Vector3.up;
        }
        Vector3 up = Mathf.Abs(normal.y) > 0.9f ? Vector3.forward : Vector3.up;
        Vector3 u = Vector3.Cross(up, normal).normalized;
        Vector3 v = Vector3.Cross(normal, u).normalized;
        for (int i = 0; i < vertices.Length; i++)
        {
            Vector3 d = vertices[i] - center;
            uv[i] = new Vector2(Vector3.Dot(d, u), Vector3.Dot(d, v));
        }
        return uv;
    }
}
