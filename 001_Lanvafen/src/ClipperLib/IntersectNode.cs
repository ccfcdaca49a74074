/*
 * Data holders for polygon clipping: intersections of two edges with their point and a comparer
 * for them, linked lists of local minima and scanbeam heights, doubly linked output points, and
 * joins of two output points.
 */
using System;
using System.Collections.Generic;
using cInt = System.Int64;

namespace ClipperLib
{
  public class IntersectNode
  {
    internal TEdge Edge1;
    internal TEdge Edge2;
    internal IntPoint Pt;
  }

  public class MyIntersectNodeSort : IComparer<IntersectNode>
  {
    /// <summary>
    /// Orders by descending Y: node1.Y=5 and node2.Y=8 give 1, so node2 sorts first; returning only
    /// the sign keeps the Int64 difference from being narrowed to int.
    /// </summary>
    public int Compare(IntersectNode node1, IntersectNode node2)
    {
      cInt i = node2.Pt.Y - node1.Pt.Y;
      if (i > 0) return 1;
      else if (i < 0) return -1;
      else return 0;
    }
  }

  internal class LocalMinima
  {
    internal cInt Y;
    internal TEdge LeftBound;
    internal TEdge RightBound;
    internal LocalMinima Next;
  }

  internal class Scanbeam
  {
    internal cInt Y;
    internal Scanbeam Next;
  }

  internal class OutPt
  {
    internal int Idx;
    internal IntPoint Pt;
    internal OutPt Next;
    internal OutPt Prev;
  }

  internal class Join
  {
    internal OutPt OutPt1;
    internal OutPt OutPt2;
    internal IntPoint OffPt;
  }
}
