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
        public IntPoint(IntPoint pt) { X = pt.X; Y = pt.Y; }

        public static bool operator ==(IntPoint a, IntPoint b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(IntPoint a, IntPoint b) { return !(a == b); }
        public bool Equals(IntPoint other) { return this == other; }
        public override bool Equals(object obj) { return obj is IntPoint p && this == p; }
        public override int GetHashCode() { return System.HashCode.Combine(X, Y); }
        public override string ToString() { return "(" + X + "," + Y + ")"; }
    }

    /// <summary>An edge of an input polygon, from Bot to Top.</summary>
    public class TEdge
    {
        public IntPoint Bot;
        public IntPoint Curr;
        public IntPoint Top;
        public PolyType PolyTyp;
        public TEdge Next;
        public TEdge Prev;
    }

    /// <summary>A polygon of a tree result (the project's PolyTree derives from it): its contour and its children.</summary>
    public class PolyNode
    {
        protected internal PolyNode m_Parent;
        protected internal List<IntPoint> m_polygon = new List<IntPoint>();
        protected internal List<PolyNode> m_Childs = new List<PolyNode>();

        public int ChildCount { get { return m_Childs.Count; } }
        public List<IntPoint> Contour { get { return m_polygon; } }
        public List<PolyNode> Childs { get { return m_Childs; } }
        public PolyNode Parent { get { return m_Parent; } }
    }

    /// <summary>
    /// Collects subject and clip polygons and runs a boolean operation on them (Clipper2's
    /// Clipper64). As in Clipper 6, collinear points are removed from the result.
    /// </summary>
    public class Clipper
    {
        readonly Paths64 subjects = new Paths64();
        readonly Paths64 openSubjects = new Paths64();
        readonly Paths64 clips = new Paths64();

        public bool ReverseSolution { get; set; }
        public bool StrictlySimple { get; set; }
        public bool PreserveCollinear { get; set; }

        public Clipper(int InitOptions = 0)
        {
            ReverseSolution = (InitOptions & 1) != 0;
            StrictlySimple = (InitOptions & 2) != 0;
            PreserveCollinear = (InitOptions & 4) != 0;
        }

        public void Clear()
        {
            subjects.Clear();
            openSubjects.Clear();
            clips.Clear();
        }

        /// <summary>Adds one path; false when it has too few points to bound anything.</summary>
        public bool AddPath(List<IntPoint> pg, PolyType polyType, bool Closed)
        {
            if (pg == null || pg.Count < (Closed ? 3 : 2)) return false;
            Path64 path = new Path64(pg.Count);
            foreach (IntPoint p in pg) path.Add(new Point64(p.X, p.Y));
            if (!Closed) openSubjects.Add(path);
            else if (polyType == PolyType.ptSubject) subjects.Add(path);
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
            Clipper64 c = MakeClipper();
            Paths64 closed = new Paths64();
            Paths64 open = new Paths64();
            // Clipper2 takes one fill rule for subjects and clips alike; the subject's is used.
            bool ok = c.Execute(ToClipper2(clipType), ToClipper2(subjFillType), closed, open);
            if (!ok) return false;
            foreach (Path64 p in closed) solution.Add(FromClipper2(p));
            return true;
        }

        Clipper64 MakeClipper()
        {
            Clipper64 c = new Clipper64();
            c.PreserveCollinear = PreserveCollinear;
            c.ReverseSolution = ReverseSolution;
            if (subjects.Count > 0) c.AddSubject(subjects);
            if (openSubjects.Count > 0) c.AddOpenSubject(openSubjects);
            if (clips.Count > 0) c.AddClip(clips);
            return c;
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
