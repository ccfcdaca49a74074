using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Triangulates a flat polygon with holes: polys[0] is the outline (a wall face, a paving area),
/// the others are openings in it (doors, windows). The polygon is cut into triangles by ear
/// clipping (holes joined to the outline by bridges) and the result is made Delaunay by flipping
/// every inner diagonal whose opposite corner falls inside the other triangle's circumcircle;
/// the outline and hole edges are never flipped. Triangle indices count through the points of all
/// polygons in order (polys[0].vertex3, then polys[1].vertex3, ...), as the callers build their
/// vertex arrays.
/// </summary>
public class Delaunay : ISingleton<Delaunay>
{
    private const double Eps = 1e-12;

    /// <summary>
    /// Triangles of the polygons, three indices each. With a center (not GlobalValue.initVec3) the
    /// triangles face away from it (Unity front faces: Cross(b - a, c - a) is the normal); without
    /// one, a polygon lying flat faces up and a standing one keeps the winding of its outline.
    /// Empty when the outline has less than three points or no area.
    /// </summary>
    public List<int> CreateDelaunary(List<Polygon> polys, Vector3 center)
    {
        var result = new List<int>();
        if (polys == null || polys.Count == 0 || polys[0] == null || polys[0].vertex3.Length < 3)
        {
            return result;
        }
        Vector3 normal = polys[0].Normal;
        if (normal == Vector3.zero)
        {
            return result;
        }

        // Points of every polygon, projected on the outline's plane; (u, v, normal) is
        // right-handed, so a ring running counter-clockwise around the normal stays so in 2D.
        Vector3 u = Mathf.Abs(normal.x) < 0.9f ? Vector3.Cross(Vector3.right, normal) : Vector3.Cross(Vector3.up, normal);
        u = u.normalized;
        Vector3 v = Vector3.Cross(normal, u);
        var pts = new List<double[]>();
        var rings = new List<List<int>>();
        foreach (var poly in polys)
        {
            var ring = new List<int>();
            if (poly != null)
            {
                foreach (var p in poly.vertex3)
                {
                    int index = pts.Count;
                    pts.Add(new double[] { Vector3.Dot(p, u), Vector3.Dot(p, v) });
                    if (ring.Count == 0 || !Same(pts[ring[ring.Count - 1]], pts[index]))
                    {
                        ring.Add(index);
                    }
                }
                while (ring.Count > 1 && Same(pts[ring[0]], pts[ring[ring.Count - 1]]))
                {
                    ring.RemoveAt(ring.Count - 1);
                }
            }
            rings.Add(ring);
        }

        var outer = rings[0];
        if (outer.Count < 3 || System.Math.Abs(SignedArea(pts, outer)) < Eps)
        {
            return result;
        }
        if (SignedArea(pts, outer) < 0)
        {
            outer.Reverse();
        }
        var holes = new List<List<int>>();
        for (int i = 1; i < rings.Count; i++)
        {
            var hole = rings[i];
            if (hole.Count < 3 || System.Math.Abs(SignedArea(pts, hole)) < Eps)
            {
                continue;
            }
            if (SignedArea(pts, hole) > 0)
            {
                hole.Reverse();
            }
            holes.Add(hole);
        }

        // Openings that touch or cross the outline (a door standing on the floor line) are cut
        // out first, so that every piece is a plain outline with holes strictly inside.
        List<List<int>> outers;
        List<List<List<int>>> holesOf;
        if (holes.Count == 0 || !CutOut(pts, outer, holes, out outers, out holesOf))
        {
            outers = new List<List<int>> { outer };
            holesOf = new List<List<List<int>>> { holes };
        }

        // The ring edges are the constraints the Delaunay flips must keep.
        var fixedEdges = new HashSet<long>();
        var tris = new List<int[]>();
        for (int g = 0; g < outers.Count; g++)
        {
            AddRingEdges(fixedEdges, outers[g]);
            foreach (var hole in holesOf[g])
            {
                AddRingEdges(fixedEdges, hole);
            }
            List<int> merged = BridgeHoles(pts, outers[g], holesOf[g]);
            tris.AddRange(EarClip(pts, merged));
        }
        MakeDelaunay(pts, tris, fixedEdges);

        // Triangles run counter-clockwise around the normal now, so Cross(b - a, c - a) points
        // along it; decide which way the faces must look.
        bool flip;
        if (center != GlobalValue.initVec3)
        {
            Vector3 mid = Vector3.zero;
            int count = 0;
            foreach (var poly in polys)
            {
                if (poly == null) continue;
                foreach (var p in poly.vertex3)
                {
                    mid += p;
                    count++;
                }
            }
            mid /= count;
            flip = Vector3.Dot(normal, mid - center) < 0;
        }
        else
        {
            flip = normal.y < -1e-4f;
        }
        foreach (var t in tris)
        {
            result.Add(t[0]);
            if (flip)
            {
                result.Add(t[2]);
                result.Add(t[1]);
            }
            else
            {
                result.Add(t[1]);
                result.Add(t[2]);
            }
        }
        return result;
    }

    #region cutting openings out

    private static void AddRingEdges(HashSet<long> edges, List<int> ring)
    {
        for (int i = 0; i < ring.Count && ring.Count >= 3; i++)
        {
            edges.Add(EdgeKey(ring[i], ring[(i + 1) % ring.Count]));
        }
    }

    /// <summary>
    /// Outline minus openings (Clipper), as counter-clockwise outlines each with its clockwise
    /// holes, in indices of the given points. False when the cut makes a point that is none of
    /// the given ones (openings crossing each other or the outline between its corners).
    /// </summary>
    private static bool CutOut(List<double[]> pts, List<int> outer, List<List<int>> holes,
        out List<List<int>> outers, out List<List<List<int>>> holesOf)
    {
        outers = new List<List<int>>();
        holesOf = new List<List<List<int>>>();
        double maxAbs = 1e-9;
        foreach (var p in pts)
        {
            maxAbs = System.Math.Max(maxAbs, System.Math.Max(System.Math.Abs(p[0]), System.Math.Abs(p[1])));
        }
        double scale = 1e8 / maxAbs;
        var lookup = new Dictionary<long, int>();
        var keys = new List<ClipperLib.IntPoint>();
        for (int i = 0; i < pts.Count; i++)
        {
            var ip = new ClipperLib.IntPoint(System.Math.Round(pts[i][0] * scale), System.Math.Round(pts[i][1] * scale));
            keys.Add(ip);
            long key = ip.X * 1000000007L + ip.Y;
            if (!lookup.ContainsKey(key))
            {
                lookup.Add(key, i);
            }
        }
        var clipper = new ClipperLib.Clipper();
        clipper.AddPath(RingPath(keys, outer), ClipperLib.PolyType.ptSubject, true);
        foreach (var hole in holes)
        {
            clipper.AddPath(RingPath(keys, hole), ClipperLib.PolyType.ptClip, true);
        }
        var solution = new List<List<ClipperLib.IntPoint>>();
        if (!clipper.Execute(ClipperLib.ClipType.ctDifference, solution, ClipperLib.PolyFillType.pftNonZero, ClipperLib.PolyFillType.pftNonZero))
        {
            return false;
        }
        var rings = new List<List<int>>();
        foreach (var path in solution)
        {
            var ring = new List<int>();
            foreach (var ip in path)
            {
                int index;
                if (!lookup.TryGetValue(ip.X * 1000000007L + ip.Y, out index))
                {
                    index = -1;
                    for (int i = 0; i < keys.Count; i++)
                    {
                        if (System.Math.Abs(keys[i].X - ip.X) <= 2 && System.Math.Abs(keys[i].Y - ip.Y) <= 2)
                        {
                            index = i;
                            break;
                        }
                    }
                    if (index < 0)
                    {
                        return false;
                    }
                }
                if (ring.Count == 0 || ring[ring.Count - 1] != index)
                {
                    ring.Add(index);
                }
            }
            while (ring.Count > 1 && ring[0] == ring[ring.Count - 1])
            {
                ring.RemoveAt(ring.Count - 1);
            }
            if (ring.Count >= 3 && System.Math.Abs(SignedArea(pts, ring)) >= Eps)
            {
                rings.Add(ring);
            }
        }
        var cutHoles = new List<List<int>>();
        foreach (var ring in rings)
        {
            if (SignedArea(pts, ring) > 0)
            {
                outers.Add(ring);
                holesOf.Add(new List<List<int>>());
            }
            else
            {
                cutHoles.Add(ring);
            }
        }
        if (outers.Count == 0)
        {
            // Openings cover the whole outline: nothing is left to fill.
            return cutHoles.Count == 0;
        }
        foreach (var hole in cutHoles)
        {
            int best = -1;
            int bestCount = -1;
            double bestArea = double.MaxValue;
            for (int g = 0; g < outers.Count; g++)
            {
                int count = 0;
                foreach (int i in hole)
                {
                    if (Inside(pts, outers[g], pts[i])) count++;
                }
                double area = SignedArea(pts, outers[g]);
                if (count > bestCount || (count == bestCount && area < bestArea))
                {
                    best = g;
                    bestCount = count;
                    bestArea = area;
                }
            }
            holesOf[best].Add(hole);
        }
        return true;
    }

    private static List<ClipperLib.IntPoint> RingPath(List<ClipperLib.IntPoint> keys, List<int> ring)
    {
        var path = new List<ClipperLib.IntPoint>();
        foreach (int i in ring)
        {
            path.Add(keys[i]);
        }
        return path;
    }

    private static bool Inside(List<double[]> pts, List<int> ring, double[] p)
    {
        bool inside = false;
        for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
        {
            double[] a = pts[ring[i]];
            double[] b = pts[ring[j]];
            if ((a[1] > p[1]) != (b[1] > p[1]) && p[0] < (b[0] - a[0]) * (p[1] - a[1]) / (b[1] - a[1]) + a[0])
            {
                inside = !inside;
            }
        }
        return inside;
    }

    #endregion

    #region holes

    /// <summary>
    /// Joins each hole to the outline through a bridge from its rightmost point to a point of the
    /// outline that it sees, giving one ring that goes round the outline and into every hole.
    /// </summary>
    private static List<int> BridgeHoles(List<double[]> pts, List<int> outer, List<List<int>> holes)
    {
        var ring = new List<int>(outer);
        holes.Sort((a, b) => MaxX(pts, b).CompareTo(MaxX(pts, a)));
        foreach (var hole in holes)
        {
            int mi = 0;
            for (int i = 1; i < hole.Count; i++)
            {
                double[] p = pts[hole[i]];
                double[] q = pts[hole[mi]];
                if (p[0] > q[0] || (p[0] == q[0] && p[1] < q[1]))
                {
                    mi = i;
                }
            }
            int at = FindBridge(pts, ring, pts[hole[mi]]);
            if (at < 0)
            {
                continue;
            }
            var insert = new List<int>();
            for (int i = 0; i <= hole.Count; i++)
            {
                insert.Add(hole[(mi + i) % hole.Count]);
            }
            insert.Add(ring[at]);
            ring.InsertRange(at + 1, insert);
        }
        return ring;
    }

    /// <summary>
    /// Position in ring of a point that m sees: the nearest crossing of the ray from m towards +x,
    /// moved to the edge's end furthest right, or a reflex point inside the triangle so formed
    /// with the smallest angle to the ray.
    /// </summary>
    private static int FindBridge(List<double[]> pts, List<int> ring, double[] m)
    {
        double bestX = double.MaxValue;
        int edge = -1;
        double[] hit = null;
        for (int i = 0; i < ring.Count; i++)
        {
            double[] a = pts[ring[i]];
            double[] b = pts[ring[(i + 1) % ring.Count]];
            if (Same(a, m))
            {
                return i;
            }
            if ((a[1] > m[1]) == (b[1] > m[1]) && !(a[1] == m[1] && b[1] == m[1]))
            {
                if (a[1] != m[1] && b[1] != m[1])
                {
                    continue;
                }
            }
            double x;
            if (a[1] == b[1])
            {
                if (a[1] != m[1]) continue;
                x = System.Math.Max(System.Math.Min(a[0], b[0]), m[0]);
                if (System.Math.Max(a[0], b[0]) < m[0]) continue;
            }
            else
            {
                double t = (m[1] - a[1]) / (b[1] - a[1]);
                if (t < 0 || t > 1) continue;
                x = a[0] + t * (b[0] - a[0]);
            }
            if (x >= m[0] - 1e-9 && x < bestX)
            {
                bestX = x;
                edge = i;
                hit = new double[] { x, m[1] };
            }
        }
        if (edge < 0)
        {
            return -1;
        }
        int ia = edge;
        int ib = (edge + 1) % ring.Count;
        int candidate = pts[ring[ia]][0] > pts[ring[ib]][0] ? ia : ib;
        if (Same(pts[ring[ia]], hit)) return ia;
        if (Same(pts[ring[ib]], hit)) return ib;

        // A point of the ring inside the triangle (m, hit, candidate) would block the bridge; take
        // the one closest in angle to the ray instead.
        double[] c = pts[ring[candidate]];
        double bestAngle = double.MaxValue;
        double bestDist = double.MaxValue;
        for (int i = 0; i < ring.Count; i++)
        {
            if (i == candidate) continue;
            double[] p = pts[ring[i]];
            if (p[0] < m[0]) continue;
            if (!InTriangle(m, hit, c, p, true)) continue;
            if (!IsReflex(pts, ring, i)) continue;
            double angle = System.Math.Abs(System.Math.Atan2(p[1] - m[1], p[0] - m[0]));
            double dist = (p[0] - m[0]) * (p[0] - m[0]) + (p[1] - m[1]) * (p[1] - m[1]);
            if (angle < bestAngle - 1e-12 || (System.Math.Abs(angle - bestAngle) <= 1e-12 && dist < bestDist))
            {
                bestAngle = angle;
                bestDist = dist;
                candidate = i;
            }
        }
        // A bridge point met twice (a bridge made before) must be taken where the bridge runs
        // into the polygon's inside.
        for (int i = 0; i < ring.Count; i++)
        {
            if (ring[i] == ring[candidate] && i != candidate && !LocallyInside(pts, ring, candidate, m) && LocallyInside(pts, ring, i, m))
            {
                return i;
            }
        }
        return candidate;
    }

    /// <summary>
    /// Whether the direction from ring point i towards m starts inside the polygon's corner there.
    /// </summary>
    private static bool LocallyInside(List<double[]> pts, List<int> ring, int i, double[] m)
    {
        double[] a = pts[ring[(i - 1 + ring.Count) % ring.Count]];
        double[] b = pts[ring[i]];
        double[] c = pts[ring[(i + 1) % ring.Count]];
        if (Cross(a, b, c) >= 0)
        {
            // Convex corner: between the way out (to c) and the way back (to a).
            return Cross(b, c, m) >= 0 && Cross(b, m, a) >= 0;
        }
        // Reflex corner: anywhere but the outside wedge between a and c.
        return !(Cross(b, a, m) > 0 && Cross(b, m, c) > 0);
    }

    private static double MaxX(List<double[]> pts, List<int> ring)
    {
        double max = double.MinValue;
        foreach (int i in ring)
        {
            max = System.Math.Max(max, pts[i][0]);
        }
        return max;
    }

    private static bool IsReflex(List<double[]> pts, List<int> ring, int i)
    {
        double[] a = pts[ring[(i - 1 + ring.Count) % ring.Count]];
        double[] b = pts[ring[i]];
        double[] c = pts[ring[(i + 1) % ring.Count]];
        return Cross(a, b, c) <= 0;
    }

    #endregion

    #region ear clipping

    /// <summary>
    /// Cuts a counter-clockwise ring (that may pass twice through a bridge point) into
    /// counter-clockwise triangles.
    /// </summary>
    private static List<int[]> EarClip(List<double[]> pts, List<int> ring)
    {
        var tris = new List<int[]>();
        var poly = new List<int>(ring);
        int guard = 0;
        while (poly.Count > 3 && guard++ < 100000)
        {
            int n = poly.Count;
            int ear = -1;
            for (int i = 0; i < n; i++)
            {
                if (IsEar(pts, poly, i))
                {
                    ear = i;
                    break;
                }
            }
            if (ear < 0)
            {
                // No clean ear (rounding, touching holes): drop the flattest convex corner, or
                // failing that the flattest corner of all, so that the loop always ends.
                double best = double.MaxValue;
                for (int i = 0; i < n; i++)
                {
                    double cr = Cross(pts[poly[(i - 1 + n) % n]], pts[poly[i]], pts[poly[(i + 1) % n]]);
                    double score = cr > 0 ? cr : double.MaxValue / 2 - cr;
                    if (score < best)
                    {
                        best = score;
                        ear = i;
                    }
                }
            }
            int prev = poly[(ear - 1 + n) % n];
            int cur = poly[ear];
            int next = poly[(ear + 1) % n];
            if (Cross(pts[prev], pts[cur], pts[next]) > Eps)
            {
                tris.Add(new[] { prev, cur, next });
            }
            poly.RemoveAt(ear);
        }
        if (poly.Count == 3 && Cross(pts[poly[0]], pts[poly[1]], pts[poly[2]]) > Eps)
        {
            tris.Add(new[] { poly[0], poly[1], poly[2] });
        }
        return tris;
    }

    private static bool IsEar(List<double[]> pts, List<int> poly, int i)
    {
        int n = poly.Count;
        double[] a = pts[poly[(i - 1 + n) % n]];
        double[] b = pts[poly[i]];
        double[] c = pts[poly[(i + 1) % n]];
        if (Cross(a, b, c) <= Eps)
        {
            return false;
        }
        for (int j = 0; j < n; j++)
        {
            double[] p = pts[poly[j]];
            if (Same(p, a) || Same(p, b) || Same(p, c))
            {
                continue;
            }
            if (InTriangle(a, b, c, p, true))
            {
                return false;
            }
        }
        return true;
    }

    #endregion

    #region Delaunay flips

    /// <summary>
    /// Lawson flips: while an inner, unconstrained diagonal has the opposite corner of its other
    /// triangle inside its circumcircle, and the two triangles form a convex quad, swap it.
    /// </summary>
    private static void MakeDelaunay(List<double[]> pts, List<int[]> tris, HashSet<long> fixedEdges)
    {
        int limit = tris.Count * tris.Count + 16;
        bool flipped = true;
        while (flipped && limit-- > 0)
        {
            flipped = false;
            var owner = new Dictionary<long, int>();
            for (int t = 0; t < tris.Count; t++)
            {
                for (int k = 0; k < 3; k++)
                {
                    owner[DirKey(tris[t][k], tris[t][(k + 1) % 3])] = t;
                }
            }
            for (int t = 0; t < tris.Count && !flipped; t++)
            {
                for (int k = 0; k < 3; k++)
                {
                    int a = tris[t][k];
                    int b = tris[t][(k + 1) % 3];
                    int c = tris[t][(k + 2) % 3];
                    if (fixedEdges.Contains(EdgeKey(a, b)))
                    {
                        continue;
                    }
                    int o;
                    if (!owner.TryGetValue(DirKey(b, a), out o) || o == t)
                    {
                        continue;
                    }
                    int d = -1;
                    for (int m = 0; m < 3; m++)
                    {
                        int x = tris[o][m];
                        if (x != a && x != b) d = x;
                    }
                    if (d < 0 || d == c)
                    {
                        continue;
                    }
                    // Quad a, d, b, c must be strictly convex for the diagonal c-d to lie inside.
                    if (Cross(pts[a], pts[d], pts[c]) <= Eps || Cross(pts[d], pts[b], pts[c]) <= Eps)
                    {
                        continue;
                    }
                    if (InCircle(pts[a], pts[b], pts[c], pts[d]) > 1e-10)
                    {
                        tris[t] = new[] { a, d, c };
                        tris[o] = new[] { d, b, c };
                        flipped = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Positive when d lies inside the circumcircle of the counter-clockwise triangle a, b, c.
    /// </summary>
    private static double InCircle(double[] a, double[] b, double[] c, double[] d)
    {
        double adx = a[0] - d[0], ady = a[1] - d[1];
        double bdx = b[0] - d[0], bdy = b[1] - d[1];
        double cdx = c[0] - d[0], cdy = c[1] - d[1];
        double ad = adx * adx + ady * ady;
        double bd = bdx * bdx + bdy * bdy;
        double cd = cdx * cdx + cdy * cdy;
        return adx * (bdy * cd - bd * cdy) - ady * (bdx * cd - bd * cdx) + ad * (bdx * cdy - bdy * cdx);
    }

    #endregion

    #region helpers

    private static double Cross(double[] a, double[] b, double[] c)
    {
        return (b[0] - a[0]) * (c[1] - a[1]) - (b[1] - a[1]) * (c[0] - a[0]);
    }

    private static bool Same(double[] a, double[] b)
    {
        return System.Math.Abs(a[0] - b[0]) < 1e-7 && System.Math.Abs(a[1] - b[1]) < 1e-7;
    }

    /// <summary>
    /// Point p inside the counter-clockwise triangle a, b, c (on its border too when border).
    /// </summary>
    private static bool InTriangle(double[] a, double[] b, double[] c, double[] p, bool border)
    {
        double area = Cross(a, b, c);
        if (area < 0)
        {
            double[] t = b; b = c; c = t;
        }
        double e = border ? -1e-12 : 1e-12;
        return Cross(a, b, p) > e && Cross(b, c, p) > e && Cross(c, a, p) > e;
    }

    private static double SignedArea(List<double[]> pts, List<int> ring)
    {
        double sum = 0;
        for (int i = 0; i < ring.Count; i++)
        {
            double[] p = pts[ring[i]];
            double[] q = pts[ring[(i + 1) % ring.Count]];
            sum += p[0] * q[1] - q[0] * p[1];
        }
        return sum * 0.5;
    }

    private static long EdgeKey(int a, int b)
    {
        return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
    }

    private static long DirKey(int a, int b)
    {
        return ((long)a << 32) | (uint)b;
    }

    #endregion
}
