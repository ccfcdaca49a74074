// Stand-in for the Clipper library (ClipperLib, version 6 names) beside the project's src/ClipperLib: the clipping is done by Clipper2.
using System;
using System.Collections.Generic;
using Clipper2Lib;

namespace ClipperLib
{
    public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor }
    public enum PolyType { ptSubject, ptClip }
    public enum PolyFillType { pftEvenOdd, pftNonZero, pftPositive, pftNegative }

    /// <summary>An integer point; coordinates given as doubles are truncated towards zero.</summary>
    public struct IntPoint : IEquatable<IntPoint>
    {
        public long X;
        public long Y;

        public IntPoint(long x, long y) { X = x; Y = y; }
        public IntPoint(double x, double y) { X = (long)x; Y = (long)y; }

        public static bool operator ==(IntPoint a, IntPoint b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(IntPoint a, IntPoint b) { return !(a == b); }
        public bool Equals(IntPoint other) { return this == other; }
        public override bool Equals(object obj) { return obj is IntPoint p && this == p; }
        public override int GetHashCode() { return System.HashCode.Combine(X, Y); }
    }

    /// <summary>An edge of an input polygon (the project's IntersectNode and LocalMinima refer to it; Clipper2 keeps its own).</summary>
    public class TEdge
    {
    }

    /// <summary>A polygon of a tree result (the project's PolyTree derives from it): its children.</summary>
    public class PolyNode
    {
        protected internal List<PolyNode> m_Childs = new List<PolyNode>();
    }

    /// <summary>
    /// Collects subject and clip polygons and runs a boolean operation on them (Clipper2's
    /// Clipper64). As in Clipper 6, collinear points are removed from the result.
    /// </summary>
    public class Clipper
    {
        readonly Paths64 subjects = new Paths64();
        readonly Paths64 clips = new Paths64();

        /// <summary>
        /// Adds one closed path; false when it has too few points to bound anything. Open paths
        /// are not taken (Execute returns closed polygons only, and the program adds closed ones).
        /// </summary>
        public bool AddPath(List<IntPoint> pg, PolyType polyType, bool Closed)
        {
            if (pg == null || !Closed || pg.Count < 3) return false;
            Path64 path = new Path64(pg.Count);
            foreach (IntPoint p in pg) path.Add(new Point64(p.X, p.Y));
            if (polyType == PolyType.ptSubject) subjects.Add(path);
            else clips.Add(path);
            return true;
        }

        public bool AddPaths(List<List<IntPoint>> ppg, PolyType polyType, bool closed)
        {
            bool result = false;
            foreach (List<IntPoint> pg in ppg)
            {
                if (AddPath(pg, polyType, closed)) result = true;
            }
            return result;
        }

        /// <summary>Runs the operation; solution receives the closed result polygons.</summary>
        public bool Execute(ClipType clipType, List<List<IntPoint>> solution,
                            PolyFillType subjFillType = PolyFillType.pftEvenOdd, PolyFillType clipFillType = PolyFillType.pftEvenOdd)
        {
            solution.Clear();
            Clipper64 c = new Clipper64();
            if (subjects.Count > 0) c.AddSubject(subjects);
            if (clips.Count > 0) c.AddClip(clips);
            Paths64 closed = new Paths64();
            // Clipper2 takes one fill rule for subjects and clips alike; the subject's is used.
            bool ok = c.Execute(ToClipper2(clipType), ToClipper2(subjFillType), closed);
            if (!ok) return false;
            foreach (Path64 p in closed) solution.Add(FromClipper2(p));
            return true;
        }

        static List<IntPoint> FromClipper2(Path64 p)
        {
            List<IntPoint> r = new List<IntPoint>(p.Count);
            foreach (Point64 pt in p) r.Add(new IntPoint(pt.X, pt.Y));
            return r;
        }

        static Clipper2Lib.ClipType ToClipper2(ClipType t)
        {
            switch (t)
            {
                case ClipType.ctIntersection: return Clipper2Lib.ClipType.Intersection;
                case ClipType.ctUnion: return Clipper2Lib.ClipType.Union;
                case ClipType.ctDifference: return Clipper2Lib.ClipType.Difference;
                default: return Clipper2Lib.ClipType.Xor;
            }
        }

        static FillRule ToClipper2(PolyFillType f)
        {
            switch (f)
            {
                case PolyFillType.pftNonZero: return FillRule.NonZero;
                case PolyFillType.pftPositive: return FillRule.Positive;
                case PolyFillType.pftNegative: return FillRule.Negative;
                default: return FillRule.EvenOdd;
            }
        }
    }
}
