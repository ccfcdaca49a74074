using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Points and shapes for drawn geometry. This part holds the circles used by the drawing tools
/// (paving arcs, model editor and lofting circles); the model editor's primitives and lofting
/// profiles (CreatCube ... CreateCustonTemplet, LoftingPoly, LoftingVerTrack) belong in another
/// part of this partial class, beside the shape models they build.
/// </summary>
public static partial class GeometryCreater
{
    /// <summary>
    /// Points of a full circle drawn with segments of this many degrees.
    /// </summary>
    public const int CircleSegments = 72;

    /// <summary>
    /// Closed circle on the ground around center through point (both ground points), lifted by
    /// height; the first point is repeated at the end.
    /// </summary>
    public static Vector3[] CirclePoints(Vector3 center, Vector3 point, float height = 0f)
    {
        float radius = Vector2.Distance(new Vector2(center.x, center.z), new Vector2(point.x, point.z));
        float start = Mathf.Atan2(point.z - center.z, point.x - center.x);
        var points = new Vector3[CircleSegments + 1];
        for (int i = 0; i <= CircleSegments; i++)
        {
            float a = start + i * Mathf.PI * 2f / CircleSegments;
            points[i] = new Vector3(center.x + Mathf.Cos(a) * radius, center.y + height, center.z + Mathf.Sin(a) * radius);
        }
        return points;
    }

    /// <summary>
    /// Closed circle around the plan point center through point, as ground points (x, height, y)
    /// so that Vec3ToVec2 gives the plan points back.
    /// </summary>
    public static Vector3[] CirclePoints(Vector2 center, Vector2 point, float height)
    {
        return CirclePoints(new Vector3(center.x, 0f, center.y), new Vector3(point.x, 0f, point.y), height);
    }

    /// <summary>
    /// Open ring of plan points around center through pos (the first point is not repeated), for
    /// circular areas.
    /// </summary>
    public static List<Vector2> CirclePointsV2(Vector2 center, Vector2 pos)
    {
        Vector3[] ring = CirclePoints(center, pos, 0f);
        var points = new List<Vector2>(ring.Length - 1);
        for (int i = 0; i < ring.Length - 1; i++)
        {
            points.Add(new Vector2(ring[i].x, ring[i].z));
        }
        return points;
    }
}
