using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The largest axis-aligned rectangle inside a room outline (its sides). Init takes the sides,
/// GetMaxRect works the rectangle out into A: an Area on the ground, centre (x, 0, z) and size
/// (width, 0, depth); the callers set the height themselves. The state is replaced on every Init.
/// </summary>
public class PolygonWithRect : ISingleton<PolygonWithRect>
{
    /// <summary>
    /// Extra grid lines between the outline's own coordinates, for outlines with slanted sides.
    /// </summary>
    private const int Subdivisions = 24;

    /// <summary>
    /// The rectangle found by the last GetMaxRect.
    /// </summary>
    public Area A;

    private List<Vector2> outline = new List<Vector2>();

    /// <summary>
    /// Takes the outline from the sides, joined end to end (or, if they do not close up, their first
    /// points in order). The sides keep plan points either in x, y (z = 0, as Map_Side does) or on
    /// the ground in x, z (y = 0).
    /// </summary>
    public void Init(IEnumerable<BaseSide> sides)
    {
        outline = new List<Vector2>();
        A = new Area(Vector3.zero, 0, 0);
        if (sides == null)
        {
            return;
        }
        var list = new List<BaseSide>(sides);
        bool ground = true;
        foreach (var s in list)
        {
            if (Mathf.Abs(s.vertex1.y) > 1e-5f || Mathf.Abs(s.vertex2.y) > 1e-5f)
            {
                ground = false;
                break;
            }
        }
        var ends = new List<Vector2[]>();
        foreach (var s in list)
        {
            ends.Add(new[]
            {
                ground ? new Vector2(s.vertex1.x, s.vertex1.z) : new Vector2(s.vertex1.x, s.vertex1.y),
                ground ? new Vector2(s.vertex2.x, s.vertex2.z) : new Vector2(s.vertex2.x, s.vertex2.y)
            });
        }
        outline = Chain(ends);
        if (outline == null)
        {
            // The sides do not join end to end: take their first points in the given order.
            outline = new List<Vector2>();
            foreach (var e in ends)
            {
                if (outline.Count == 0 || outline[outline.Count - 1] != e[0])
                {
                    outline.Add(e[0]);
                }
            }
        }
        if (outline.Count > 1 && outline[0] == outline[outline.Count - 1])
        {
            outline.RemoveAt(outline.Count - 1);
        }
    }

    /// <summary>
    /// Joins the sides end to end into one ring, whatever their order and direction (walls of a
    /// room come in any order); null when they do not close up.
    /// </summary>
    private static List<Vector2> Chain(List<Vector2[]> sides)
    {
        if (sides.Count < 3)
        {
            return null;
        }
        var left = new List<Vector2[]>(sides);
        var ring = new List<Vector2> { left[0][0] };
        Vector2 current = left[0][1];
        left.RemoveAt(0);
        while (left.Count > 0)
        {
            int found = -1;
            bool reversed = false;
            for (int i = 0; i < left.Count; i++)
            {
                if (Vector2.Distance(left[i][0], current) < 1e-3f) { found = i; break; }
                if (Vector2.Distance(left[i][1], current) < 1e-3f) { found = i; reversed = true; break; }
            }
            if (found < 0)
            {
                return null;
            }
            ring.Add(current);
            current = reversed ? left[found][0] : left[found][1];
            left.RemoveAt(found);
        }
        return Vector2.Distance(current, ring[0]) < 1e-3f ? ring : null;
    }

    /// <summary>
    /// Finds the largest axis-aligned rectangle inside the outline and keeps it in A. The grid is
    /// made of the outline's own x and y values (exact for rooms with square corners) plus even
    /// steps between them; a cell counts when its corners and centre lie inside the outline and
    /// no side crosses it. An outline of fewer than three points gives an empty A at the origin.
    /// </summary>
    public Area GetMaxRect()
    {
        if (outline.Count < 3)
        {
            A = new Area(Vector3.zero, 0, 0);
            return A;
        }
        List<float> xs = GridLines(outline, true);
        List<float> ys = GridLines(outline, false);
        Vector2[] poly = outline.ToArray();
        int nx = xs.Count - 1;
        int ny = ys.Count - 1;
        var inside = new bool[nx, ny];
        for (int i = 0; i < nx; i++)
        {
            for (int j = 0; j < ny; j++)
            {
                inside[i, j] = CellInside(poly, xs[i], xs[i + 1], ys[j], ys[j + 1]);
            }
        }

        // For every band of rows j0..j1, the columns free all the way up give runs; the widest
        // run times the band height is a candidate.
        float bestArea = 0;
        float bx0 = 0, bx1 = 0, by0 = 0, by1 = 0;
        var free = new bool[nx];
        for (int j0 = 0; j0 < ny; j0++)
        {
            for (int i = 0; i < nx; i++) free[i] = true;
            for (int j1 = j0; j1 < ny; j1++)
            {
                float h = ys[j1 + 1] - ys[j0];
                int start = -1;
                for (int i = 0; i <= nx; i++)
                {
                    if (i < nx)
                    {
                        free[i] = free[i] && inside[i, j1];
                    }
                    if (i < nx && free[i])
                    {
                        if (start < 0) start = i;
                        continue;
                    }
                    if (start >= 0)
                    {
                        float w = xs[i] - xs[start];
                        if (w * h > bestArea)
                        {
                            bestArea = w * h;
                            bx0 = xs[start];
                            bx1 = xs[i];
                            by0 = ys[j0];
                            by1 = ys[j1 + 1];
                        }
                        start = -1;
                    }
                }
            }
        }
        // Area(center, w, h) puts center.y on the ground's z.
        A = new Area(new Vector3((bx0 + bx1) * 0.5f, (by0 + by1) * 0.5f, 0), bx1 - bx0, by1 - by0);
        return A;
    }

    private static List<float> GridLines(List<Vector2> pts, bool x)
    {
        var values = new SortedSet<float>();
        float min = float.MaxValue, max = float.MinValue;
        foreach (var p in pts)
        {
            float value = x ? p.x : p.y;
            values.Add(value);
            min = Mathf.Min(min, value);
            max = Mathf.Max(max, value);
        }
        bool slanted = false;
        for (int i = 0; i < pts.Count; i++)
        {
            Vector2 a = pts[i];
            Vector2 b = pts[(i + 1) % pts.Count];
            if (Mathf.Abs(a.x - b.x) > 1e-5f && Mathf.Abs(a.y - b.y) > 1e-5f)
            {
                slanted = true;
                break;
            }
        }
        if (slanted && max > min)
        {
            for (int i = 1; i < Subdivisions; i++)
            {
                values.Add(min + (max - min) * i / Subdivisions);
            }
        }
        var list = new List<float>();
        foreach (float v in values)
        {
            if (list.Count == 0 || v - list[list.Count - 1] > 1e-5f)
            {
                list.Add(v);
            }
        }
        return list;
    }

    private static bool CellInside(Vector2[] poly, float x0, float x1, float y0, float y1)
    {
        // Points are pulled in a little so that cells lying along the outline count as inside.
        float ex = (x1 - x0) * 1e-3f;
        float ey = (y1 - y0) * 1e-3f;
        var probes = new[]
        {
            new Vector2((x0 + x1) * 0.5f, (y0 + y1) * 0.5f),
            new Vector2(x0 + ex, y0 + ey), new Vector2(x1 - ex, y0 + ey),
            new Vector2(x1 - ex, y1 - ey), new Vector2(x0 + ex, y1 - ey)
        };
        foreach (var p in probes)
        {
            if (!Inside(poly, p))
            {
                return false;
            }
        }
        // A side passing through the cell would cut it.
        for (int i = 0; i < poly.Length; i++)
        {
            Vector2 a = poly[i];
            Vector2 b = poly[(i + 1) % poly.Length];
            if (SegmentCrossesBox(a, b, x0 + ex, x1 - ex, y0 + ey, y1 - ey))
            {
                return false;
            }
        }
        return true;
    }

    private static bool Inside(Vector2[] poly, Vector2 p)
    {
        bool inside = false;
        for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
        {
            if ((poly[i].y > p.y) != (poly[j].y > p.y) &&
                p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
            {
                inside = !inside;
            }
        }
        return inside;
    }

    /// <summary>
    /// Whether the segment a-b passes through the open box (Liang-Barsky clipping).
    /// </summary>
    private static bool SegmentCrossesBox(Vector2 a, Vector2 b, float x0, float x1, float y0, float y1)
    {
        float t0 = 0, t1 = 1;
        float dx = b.x - a.x, dy = b.y - a.y;
        float[] p = { -dx, dx, -dy, dy };
        float[] q = { a.x - x0, x1 - a.x, a.y - y0, y1 - a.y };
        for (int i = 0; i < 4; i++)
        {
            if (Mathf.Abs(p[i]) < 1e-12f)
            {
                if (q[i] <= 0) return false;
                continue;
            }
            float r = q[i] / p[i];
            if (p[i] < 0)
            {
                if (r > t1) return false;
                if (r > t0) t0 = r;
            }
            else
            {
                if (r < t0) return false;
                if (r < t1) t1 = r;
            }
        }
        return t1 - t0 > 1e-6f;
    }
}
