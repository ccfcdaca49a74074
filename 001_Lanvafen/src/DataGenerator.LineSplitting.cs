using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Splitting of newly drawn lines against the lines already there.
/// </summary>
public partial class DataGenerator
{
    /// <summary>
    /// Points closer than this count as the same point.
    /// </summary>
    private const float SamePoint = 0.001f;

    /// <summary>
    /// Inner drawing: the line drawn is the inner face of the wall, so the wall's centre line lies
    /// half a wall width to the right of the drawing direction.
    /// </summary>
    private void InnerLineWall(ref MyVector2<Vector2> wall)
    {
        Vector2 dir = wall.y - wall.x;
        if (dir.sqrMagnitude < SamePoint * SamePoint)
        {
            return;
        }
        dir.Normalize();
        Vector2 right = new Vector2(dir.y, -dir.x) * (DrawHelper.Width * 0.5f);
        wall = new MyVector2<Vector2>(wall.x + right, wall.y + right);
    }

    /// <summary>
    /// Adds a new line to the working lines. Lines it crosses, or whose inside one of its ends
    /// touches, are split at that point; the points where it has to be split itself (crossings,
    /// ends of other lines on it) are returned. An end close to an existing point is moved onto it.
    /// All new points join vertexList.
    /// </summary>
    private List<Vector2> LineManage(ref MyVector2<Vector2> wall, ref List<Vector2> vertexList)
    {
        var cross = new List<Vector2>();
        wall = new MyVector2<Vector2>(Snap(wall.x, vertexList), Snap(wall.y, vertexList));
        int count = wallList.Count;
        for (int i = 0; i < count; i++)
        {
            MyVector2<Vector2> other = wallList[i];
            Vector2 a = other.x;
            Vector2 b = other.y;
            Vector2 point;
            if (SegmentCross(wall.x, wall.y, a, b, out point))
            {
                // A proper crossing: both lines are cut there.
                SplitAt(i, point);
                cross.Add(point);
                continue;
            }
            // An end of the new line on the inside of the old one: the old one is cut there.
            if (InsideSegment(a, b, wall.x))
            {
                SplitAt(i, wall.x);
            }
            else if (InsideSegment(a, b, wall.y))
            {
                SplitAt(i, wall.y);
            }
            // An end of the old line on the inside of the new one: the new one is cut there.
            if (InsideSegment(wall.x, wall.y, a) && !Contains(cross, a))
            {
                cross.Add(a);
            }
            if (InsideSegment(wall.x, wall.y, b) && !Contains(cross, b))
            {
                cross.Add(b);
            }
        }
        WallListChange(wall, true);
        foreach (Vector2 p in new[] { wall.x, wall.y })
        {
            if (!Contains(vertexList, p)) vertexList.Add(p);
        }
        foreach (Vector2 p in cross)
        {
            if (!Contains(vertexList, p)) vertexList.Add(p);
        }
        return cross;
    }

    /// <summary>
    /// Cuts working line index at point: the line keeps its first part, the second part is added.
    /// </summary>
    private void SplitAt(int index, Vector2 point)
    {
        MyVector2<Vector2> old = wallList[index];
        float width = index < wallWidths.Count ? wallWidths[index] : DrawHelper.Width;
        WallListChange(new MyVector2<Vector2>(old.x, point), index);
        wallList.Add(new MyVector2<Vector2>(point, old.y));
        wallWidths.Add(width);
    }

    private static Vector2 Snap(Vector2 p, List<Vector2> points)
    {
        foreach (var q in points)
        {
            if (Vector2.Distance(p, q) < 0.01f)
            {
                return q;
            }
        }
        return p;
    }

    private static bool Contains(List<Vector2> points, Vector2 p)
    {
        foreach (var q in points)
        {
            if (Vector2.Distance(p, q) < SamePoint) return true;
        }
        return false;
    }

    /// <summary>
    /// True when p lies on segment a-b but not at its ends.
    /// </summary>
    private static bool InsideSegment(Vector2 a, Vector2 b, Vector2 p)
    {
        if (Vector2.Distance(p, a) < SamePoint || Vector2.Distance(p, b) < SamePoint)
        {
            return false;
        }
        Vector2 ab = b - a;
        float len2 = ab.sqrMagnitude;
        if (len2 < SamePoint * SamePoint) return false;
        float t = Vector2.Dot(p - a, ab) / len2;
        if (t <= 0f || t >= 1f) return false;
        Vector2 closest = a + ab * t;
        return Vector2.Distance(closest, p) < SamePoint;
    }

    /// <summary>
    /// True when the segments cross at a point inside both (not at an end of either).
    /// </summary>
    private static bool SegmentCross(Vector2 p1, Vector2 p2, Vector2 q1, Vector2 q2, out Vector2 point)
    {
        point = Vector2.zero;
        Vector2 r = p2 - p1;
        Vector2 s = q2 - q1;
        float denom = r.x * s.y - r.y * s.x;
        if (Mathf.Abs(denom) < 1e-9f)
        {
            return false;
        }
        Vector2 qp = q1 - p1;
        float t = (qp.x * s.y - qp.y * s.x) / denom;
        float u = (qp.x * r.y - qp.y * r.x) / denom;
        if (t <= 0f || t >= 1f || u <= 0f || u >= 1f)
        {
            return false;
        }
        point = p1 + r * t;
        if (Vector2.Distance(point, p1) < SamePoint || Vector2.Distance(point, p2) < SamePoint
            || Vector2.Distance(point, q1) < SamePoint || Vector2.Distance(point, q2) < SamePoint)
        {
            return false;
        }
        return true;
    }
}
