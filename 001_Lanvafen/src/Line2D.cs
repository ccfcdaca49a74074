using UnityEngine;

/// <summary>
/// A straight line in the plan through two points, A and B. The direction runs from A to B; the
/// tests below treat it as an infinite line, not a segment.
/// </summary>
public class Line2D
{
    /// <summary>
    /// Where a point lies seen from A looking towards B.
    /// </summary>
    public enum PointToLineClass
    {
        ON_LINE,
        LEFT,
        RIGHT
    }

    /// <summary>
    /// Cross products and distances under this count as zero (plan units are metres).
    /// </summary>
    private const float Epsilon = 1e-5f;

    public Vector2 A { get; private set; }
    public Vector2 B { get; private set; }

    public Line2D(Vector2 a, Vector2 b)
    {
        A = a;
        B = b;
    }

    /// <summary>
    /// Unit vector from A to B. A line whose two points coincide has no direction and gives zero.
    /// </summary>
    public Vector2 GetDirection()
    {
        return (B - A).normalized;
    }

    /// <summary>
    /// The line through point that crosses this one at a right angle. Its direction is this
    /// direction turned 90° counter-clockwise.
    /// </summary>
    public Line2D VerticalLine2D(Vector2 point)
    {
        Vector2 dir = GetDirection();
        return new Line2D(point, point + new Vector2(-dir.y, dir.x));
    }

    /// <summary>
    /// Where this line meets other, both taken as infinite lines. Parallel (or coincident) lines
    /// have no single crossing: false is returned and point is left as it was.
    /// </summary>
    public bool Intersection(Line2D other, ref Vector2 point)
    {
        Vector2 d1 = B - A;
        Vector2 d2 = other.B - other.A;
        float denominator = Cross(d1, d2);
        if (Mathf.Abs(denominator) <= Epsilon * d1.magnitude * d2.magnitude)
        {
            return false;
        }
        float t = Cross(other.A - A, d2) / denominator;
        point = A + d1 * t;
        return true;
    }

    /// <summary>
    /// Left or right of the direction A→B (x to the right, y up), or on the line itself.
    /// </summary>
    public PointToLineClass ClassifyPoint(Vector2 point)
    {
        Vector2 dir = B - A;
        float side = Cross(dir, point - A);
        if (Mathf.Abs(side) <= Epsilon * dir.magnitude)
        {
            return PointToLineClass.ON_LINE;
        }
        return side > 0 ? PointToLineClass.LEFT : PointToLineClass.RIGHT;
    }

    /// <summary>
    /// True when both lines run the same or the opposite way.
    /// </summary>
    public bool IsParalell(Line2D other)
    {
        return Mathf.Abs(Cross(GetDirection(), other.GetDirection())) < Epsilon;
    }

    /// <summary>
    /// Perpendicular gap between this line and a parallel one, measured from other's point A.
    /// </summary>
    public float ParalellDistance(Line2D other)
    {
        return DistanceToPoint(other.A);
    }

    /// <summary>
    /// Perpendicular distance from point to this line.
    /// </summary>
    private float DistanceToPoint(Vector2 point)
    {
        Vector2 dir = B - A;
        float length = dir.magnitude;
        if (length == 0)
        {
            return Vector2.Distance(A, point);
        }
        return Mathf.Abs(Cross(dir, point - A)) / length;
    }

    private static float Cross(Vector2 a, Vector2 b)
    {
        return a.x * b.y - a.y * b.x;
    }
}
