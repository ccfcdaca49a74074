/*
 * Stateless geometry helpers on Unity vectors: distances, segment and line intersections, overlap
 * classification of two segments, point-in-segment, triangle and polygon tests, areas and winding,
 * angles, rotation matrices, Bézier sampling, snapping, and building a Mesh from an ordered
 * outline. The tolerance ERRORVALUE feeds LineSegmentIsCross and PointInLineSegment.
 * PointInLineSegment in turn decides both CollinearLineSegment overloads, LineToLine and
 * PointCollineation, so changing the tolerance moves all of them. Intersection routines signal a
 * miss by returning GlobalValue.initVec2 or GlobalValue.initVec3, which callers compare against.
 * VertexToMesh is the one multi-step path: it sets vertices and UVs, triangulates a 2D copy, then
 * runs TrianglesOri to fix the winding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class MyMathf {
    /// <summary>
    /// Result of CollinearLineSegment: none when no endpoint lies on the other segment, when the
    /// segments only share an endpoint, or for a wrong-sized array; same for equal segments;
    /// contain when one segment lies wholly on the other; corss when an endpoint touches the other
    /// segment without containment.
    /// </summary>
    public enum LineSegmentState { none, same, contain, corss }

    ///<summary>
    ///两线段是否相交偏移量
    ///线段相邻的顶点不视为相交
    ///</summary>
    public const float ERRORVALUE = 0.0015f;


    public static float PointToLineSegment(Vector2 p1, Vector2 p2, Vector2 p) {

        float x1 = p1.x;
        float y1 = p1.y;
        float x2 = p2.x;
        float y2 = p2.y;

        float x = p.x;
        float y = p.y;


        float d = PointToSegDist(x, y, x1, y1, x2, y2);
        return d;
    }


    /// <summary>
    /// Clamps the point's projection onto the segment. cross is the dot product of the segment
    /// vector with the vector from (x1,y1) to the point, and d2 is the squared length, so r =
    /// cross/d2 places the foot between 0 and 1. A zero-length segment returns the distance to its
    /// end. Example: (0,0)-(4,0) and point (1,3) give cross 4, d2 16, r 0.25, foot (1,0) and
    /// distance 3.
    /// </summary>
    public static float PointToSegDist(float x, float y, float x1, float y1, float x2, float y2) {
        float cross = (x2 - x1) * (x - x1) + (y2 - y1) * (y - y1);
        if (cross <= 0)
            return (float)Mathf.Sqrt((x - x1) * (x - x1) + (y - y1) * (y - y1));

        float d2 = (x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1);
        if (cross >= d2)
            return (float)Mathf.Sqrt((x - x2) * (x - x2) + (y - y2) * (y - y2));

        float r = cross / d2;
        float px = x1 + (x2 - x1) * r;
        float py = y1 + (y2 - y1) * r;
        return (float)Mathf.Sqrt((x - px) * (x - px) + (py - y) * (py - y));
    }

    /// <summary>
    /// True only when each segment's ends lie strictly on opposite sides of the other segment's
    /// line; parallel pairs and pairs that merely touch at an endpoint return false.
    /// </summary>
    public static bool LineSegmentIsCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d) {
        //在误差范围内，为了防止角点处线段被判定为交点
        float ErrorValue = ERRORVALUE;

        // product is the 2D cross product of b-a and c-d, and it is zero for parallel segments.
        // The ±ERRORVALUE band applies to this raw value, which grows with both lengths, so long
        // segments must be closer to parallel to be rejected here.
        float product = (b.x - a.x) * (c.y - d.y) - (c.x - d.x) * (b.y - a.y);
        if (product <= ErrorValue && product >= -ErrorValue) {
            return false;
        }

        float u, v, w, z;
        // u and v are the signed areas of (a,b,c) and (a,b,d), and w is that of (a,c,d). z = w + u
        // - v equals the area of (c,d,b), which saves a cross product. u·v < 0 puts c and d on
        // opposite sides of ab, and w·z < 0 does the same for a and b against cd.
        u = (a.x - c.x) * (b.y - c.y) - (a.y - c.y) * (b.x - c.x);
        v = (a.x - d.x) * (b.y - d.y) - (a.y - d.y) * (b.x - d.x);
        w = (c.x - a.x) * (d.y - a.y) - (c.y - a.y) * (d.x - a.x);
        z = w + u - v;

        if (u * v >= 0)
            return false;

        if (w * z >= 0)
            return false;
        return true;
    }

    /// <summary>
    /// Uses the same side tests as LineSegmentIsCross but without the parallel band. Parallel and
    /// collinear pairs still drop out, because u and v then share a sign or are zero. A zero-length
    /// segment is rejected first.
    /// </summary>
    public static Vector2 LineSegmentCrossPoint(Vector2 a, Vector2 b, Vector2 c, Vector2 d) {

        if (a == b || c == d) {
            return GlobalValue.initVec2;
        }
        float u, v, w;
        u = (a.x - c.x) * (b.y - c.y) - (a.y - c.y) * (b.x - c.x);
        v = (a.x - d.x) * (b.y - d.y) - (a.y - d.y) * (b.x - d.x);
        w = (c.x - a.x) * (d.y - a.y) - (c.y - a.y) * (d.x - a.x);

        // Every way to miss returns GlobalValue.initVec2, (-1000,-1000).
        if (u * v >= 0) {
            return GlobalValue.initVec2;
        }

        float LastVal = w + u - v;

        if (w * LastVal >= 0) {
            return GlobalValue.initVec2;
        }

        // xx = w/(v-u) is the fraction along ab where the crossing lies. Example: a(0,0), b(2,0),
        // c(1,-1), d(1,1) give u=-2, v=2, w=2, so xx=0.5 and the point is (1,0).
        float xx = w / (v - u);

        float x3 = xx * (b.x - a.x);
        float y3 = xx * (b.y - a.y);

        return new Vector2(a.x + x3, a.y + y3);
    }

    /// <summary>
    /// Intersects the infinite lines, so the point may lie outside both segments. A is the cross
    /// product of b-a and d-c, and s is the parameter along ab. Only an exactly zero A is treated
    /// as parallel. Example: a(0,0), b(2,0), c(1,-1), d(1,1) give A=4 and s=2/4, so the result is
    /// (1,0).
    /// </summary>
    public static Vector2 LineCrossPoint(Vector2 a, Vector2 b, Vector2 c, Vector2 d) {

        float A = (d.y - c.y) * (b.x - a.x) - (d.x - c.x) * (b.y - a.y);
        if (A.Equals(0)) {
            return GlobalValue.initVec2;
        }

        float s = (d.x - c.x) * (a.y - c.y) - (d.y - c.y) * (a.x - c.x);
        float t = (c.x - a.x) * (b.y - a.y) - (c.y - a.y) * (b.x - a.x);

        s = s / A;
        t = t / A;
        float lx = a.x + s * (b.x - a.x);
        float ly = a.y + s * (b.y - a.y);
        return new Vector2(lx, ly);
    }


    /// <summary>
    /// 获取两条线段的位置信息
    /// </summary>
    /// <param name="array"></param>
    /// <returns></returns>
    public static LineSegmentState CollinearLineSegment(ref Vector2[] array) {
        //不合法的数据
        if (array.Length != 4) {
            // Segment one is array[0]-array[1] and segment two is array[2]-array[3]; any other
            // length is rejected.
            return LineSegmentState.none;
        }
        //如果两两不在同一线段中
        if (!PointInLineSegment(array[0], array[1], array[2]) && !PointInLineSegment(array[0], array[1], array[3]) &&
            !PointInLineSegment(array[2], array[3], array[0]) && !PointInLineSegment(array[2], array[3], array[1])) {
            return LineSegmentState.none;
        }
        // 如果点重合
        if ((array[0] == array[2] && array[1] == array[3]) || (array[0] == array[3] && array[1] == array[2])) {
            return LineSegmentState.same;
        }
        //存在两个共线的点
        for (int i = 0; i < array.Length; i++) {
            for (int j = i + 1; j < array.Length; j++) {
                if (array[i] == array[j]) {
                    //如果不在同一线段内
                    if ((PointInLineSegment(array[0], array[1], array[2])
                        && PointInLineSegment(array[0], array[1], array[3]))
                        || (PointInLineSegment(array[2], array[3], array[0])
                        && PointInLineSegment(array[2], array[3], array[1]))) {
                        // Keeps the three points other than index i. Example: (0,0)-(2,0) and
                        // (0,0)-(1,0) match at indices 0 and 2, which leaves (2,0),(0,0),(1,0) to
                        // be sorted.
                        List<Vector2> now = new List<Vector2>();
                        for (int q = 0; q < array.Length; q++) {
                            if (q != i) {
                                now.Add(array[q]);
                            }
                        }
                        // array is a ref parameter, so the caller's variable now holds this
                        // three-element array. After a contain result it may therefore hold three
                        // or four entries.
                        array = now.ToArray();
                        Sort(array);
                        return LineSegmentState.contain;
                    }
                    return LineSegmentState.none;
                }
            }
        }

        //如果在同一线段内
        if ((PointInLineSegment(array[0], array[1], array[2])
            && PointInLineSegment(array[0], array[1], array[3]))
            || (PointInLineSegment(array[2], array[3], array[0])
            && PointInLineSegment(array[2], array[3], array[1]))) {
            Sort(array);
            return LineSegmentState.contain;
        }
        // Reached when an endpoint lies on the other segment without containment. Examples are a
        // partial overlap such as (0,0)-(2,0) with (1,0)-(3,0), or a T-shaped touch such as
        // (0,0)-(2,0) with (1,0)-(1,1).
        return LineSegmentState.corss;
    }

    /// <summary>
    /// 获取两条线段的位置信息
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <param name="c"></param>
    /// <param name="d"></param>
    /// <returns></returns>
    public static LineSegmentState CollinearLineSegment(Vector2 a, Vector2 b, Vector2 c, Vector2 d) {
        //如果两两不在同一线段中
        if (!PointInLineSegment(a, b, c) && !PointInLineSegment(a, b, d) &&
            !PointInLineSegment(c, d, a) && !PointInLineSegment(c, d, b)) {
            return LineSegmentState.none;
        }
        // 如果点重合
        if ((a == c && b == d) || (a == d && b == c)) {
            return LineSegmentState.same;
        }

        // Makes the same decisions as the ref overload, but the points go into a local array, so
        // the caller gets no reduced or sorted points back.
        Vector2[] array = new Vector2[4] { a, b, c, d };

        //存在两个共线的点
        for (int i = 0; i < array.Length; i++) {
            for (int j = i + 1; j < array.Length; j++) {
                if (array[i] == array[j]) {
                    //如果不在同一线段内
                    if ((PointInLineSegment(array[0], array[1], array[2])
                        && PointInLineSegment(array[0], array[1], array[3]))
                        || (PointInLineSegment(array[2], array[3], array[0])
                        && PointInLineSegment(array[2], array[3], array[1]))) {
                        return LineSegmentState.contain;
                    }
                    return LineSegmentState.none;
                }
            }
        }

        //如果在同一线段内
        if ((PointInLineSegment(array[0], array[1], array[2])
            && PointInLineSegment(array[0], array[1], array[3]))
            || (PointInLineSegment(array[2], array[3], array[0])
            && PointInLineSegment(array[2], array[3], array[1]))) {
            return LineSegmentState.contain;
        }
        return LineSegmentState.corss;
    }


    ///<summary>
    ///冒泡排序
    ///</summary>
    public static void Sort(Vector2[] array) {

        // Orders the points in place by squared distance from the point -GlobalValue.initVec2.
        // LengthArray holds each point plus initVec2 and is swapped together with array, so keys
        // and points stay paired. Each outer pass leaves the smallest remaining key at index i,
        // and the List overload below works the same way.
        Vector2[] LengthArray = new Vector2[array.Length];
        for (int i = 0; i < LengthArray.Length; i++) {
            LengthArray[i] = array[i] + GlobalValue.initVec2;
        }

        Vector2 l;
        for (int i = 0; i < LengthArray.Length; i++) {
            for (int j = i + 1; j < LengthArray.Length; j++) {
                if (LengthArray[i].x * LengthArray[i].x + LengthArray[i].y * LengthArray[i].y
                     > LengthArray[j].x * LengthArray[j].x + LengthArray[j].y * LengthArray[j].y) {
                    l = LengthArray[i];
                    LengthArray[i] = LengthArray[j];
                    LengthArray[j] = l;
                    l = array[i];
                    array[i] = array[j];
                    array[j] = l;

                }
            }
        }
    }

    ///<summary>
    ///冒泡排序
    ///</summary>
    public static void Sort(List<Vector2> array) {

        Vector2[] LengthArray = new Vector2[array.Count];
        for (int i = 0; i < LengthArray.Length; i++) {
            LengthArray[i] = array[i] + GlobalValue.initVec2;
        }

        Vector2 l;
        for (int i = 0; i < LengthArray.Length; i++) {
            for (int j = i + 1; j < LengthArray.Length; j++) {
                if (LengthArray[i].x * LengthArray[i].x + LengthArray[i].y * LengthArray[i].y
                     > LengthArray[j].x * LengthArray[j].x + LengthArray[j].y * LengthArray[j].y) {
                    l = LengthArray[i];
                    LengthArray[i] = LengthArray[j];
                    LengthArray[j] = l;
                    l = array[i];
                    array[i] = array[j];
                    array[j] = l;

                }
            }
        }
    }

    ///<summary>
    ///求斜率
    ///</summary>
    public static float Slope(MyVector2<Vector2> wall) {

        // Near-horizontal is checked first, so a very short wall returns 0. The sign does not
        // depend on endpoint order: (0,0)-(2,1) gives 0.5.
        if (Mathf.Abs(wall.x.y - wall.y.y) < 0.01) {
            return 0;
        } else if (Mathf.Abs(wall.x.x - wall.y.x) < 0.01) {
            return 999;
        } else {
            return (wall.x.y - wall.y.y) / (wall.x.x - wall.y.x);
        }
    }

    /// <summary>
    /// 点是否在线段内
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    /// <param name="p"></param>
    /// <returns></returns>
    public static bool PointInLineSegment(Vector2 p1, Vector2 p2, Vector2 p) {

        // Applies the triangle inequality: p is on the segment when AP + BP equals AB, with
        // ERRORVALUE as slack. The sideways offset this allows is widest at mid-segment and grows
        // with the segment's length.
        float AB = Vector2.Distance(p1, p2);
        float AP = Vector2.Distance(p1, p);
        float BP = Vector2.Distance(p2, p);

        // Example with p1(0,0) and p2(4,0): p(2,0.05) leaves a slack of about 0.00125 and passes,
        // while p(2,0.1) leaves about 0.005 and fails. A point past an end exceeds AB by twice its
        // overshoot.
        return (BP + AP - AB < (ERRORVALUE)) ? true : false;
    }

    /// <summary>
    /// True when both ends of b1-b2 lie on a1-a2, meaning the second segment lies within the first;
    /// the reverse case is not tested.
    /// </summary>
    public static bool LineToLine(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2) {
        if (PointInLineSegment(a1, a2, b1) && PointInLineSegment(a1, a2, b2)) {
            return true;
        }
        return false;
    }

    ///<summary>
    ///三点共线
    ///</summary>
    public static bool PointCollineation(Vector3 _p1, Vector3 _p2, Vector3 _p) {

        Vector2 a = Helper.Vec3ToVec2(_p1);
        Vector2 b = Helper.Vec3ToVec2(_p2);
        Vector2 c = Helper.Vec3ToVec2(_p);

        // Of three collinear points, one always lies between the other two, so trying each point
        // as the middle covers every order. The vectors are first reduced with Helper.Vec3ToVec2.
        if (PointInLineSegment(a, b, c)) {
            return true;
        } else if (PointInLineSegment(a, c, b)) {
            return true;
        } else if (PointInLineSegment(c, b, a)) {
            return true;
        }
        return false;
    }

    ///<summary>
    ///判断点是否在三角形中
    ///</summary>	
    public static bool PointinTriangle(Vector3 A, Vector3 B, Vector3 C, Vector3 P) {
        // P is inside when it lies on the same side of every edge as the opposite corner. SameSide
        // accepts a zero dot product, so points on an edge pass. Any P also passes for a
        // degenerate triangle, because its zero normal makes every dot product 0.
        return SameSide(A, B, C, P) && SameSide(B, C, A, P) && SameSide(C, A, B, P);
    }

    private static bool SameSide(Vector3 A, Vector3 B, Vector3 C, Vector3 P) {
        Vector3 AB = B - A;
        Vector3 AC = C - A;
        Vector3 AP = P - A;
        Vector3 v1 = Vector3.Cross(AB, AC);
        Vector3 v2 = Vector3.Cross(AB, AP);
        // v1 and v2 should point to the same direction

        return Vector3.Dot(v1, v2) >= 0;
    }

    ///<summary>
    ///判断一个点是否在线段左侧
    ///</summary>
    public static bool PointLeftSideLine(Vector2 p1, Vector2 p2, Vector2 p) {

        // The Vector2 values widen to Vector3 with z 0, so only the z of the cross product is
        // non-zero. Example: p1(0,0), p2(0,1) and p(-1,0.5) give (-1,0.5)×(1,0.5) with z = -1. So
        // a point left of p1→p2 with y up returns true, and points on the line give 0 and return
        // false.
        if (Vector3.Cross(p - p1, p2 - p).z < 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the centre of the bounding box; ExtremePoint's out values are its min and max
    /// corners, not vertices.
    /// </summary>
    public static Vector2 CalMidVert(Vector2[] vertex) {
        Vector2 left;
        Vector2 right;


        ExtremePoint(vertex, out left, out right);
        return new Vector2((left.x + right.x) * .5f, (left.y + right.y) * .5f);
    }

    /// <summary>
    /// Centre of the bounding box of vertex, with size set to the box's width and height.
    /// </summary>
    public static Vector2 CalMidVert(Vector2[] vertex, out Vector2 size) {
        Vector2 min;
        Vector2 max;
        ExtremePoint(vertex, out min, out max);
        size = new Vector2(max.x - min.x, max.y - min.y);
        return new Vector2((min.x + max.x) * .5f, (min.y + max.y) * .5f);
    }

    /// <summary>
    /// Corners of the axis-aligned bounding box of vertex: min holds the smallest x and y, max the
    /// largest. vertex[0] is read first, so the array must not be empty.
    /// </summary>
    public static void ExtremePoint(Vector2[] vertex, out Vector2 min, out Vector2 max) {
        min = vertex[0];
        max = vertex[0];
        for (int i = 1; i < vertex.Length; i++) {
            min = new Vector2(Mathf.Min(min.x, vertex[i].x), Mathf.Min(min.y, vertex[i].y));
            max = new Vector2(Mathf.Max(max.x, vertex[i].x), Mathf.Max(max.y, vertex[i].y));
        }
    }

    /// <summary>
    /// Rectangle of an area light whose diagonal is line (from line.x to line.y): position is its
    /// middle; size.x and size.y are its extent along world x and z, the light being turned -90°
    /// about x to face up; size.z is the height between the two ends.
    /// </summary>
    public static void AreaLight(MyVector2<Vector3> line, ref Vector3 size, ref Vector3 position) {
        position = (line.x + line.y) * 0.5f;
        Vector3 diagonal = line.y - line.x;
        // Example: (0,0,0) to (2,1,4) gives position (1,0.5,2) and size (2,4,1).
        size = new Vector3(Mathf.Abs(diagonal.x), Mathf.Abs(diagonal.z), Mathf.Abs(diagonal.y));
    }



    /// <summary>
    /// Starts from vertex[0], which is also the result for any direction outside 1–9, so vertex
    /// must not be empty. Corner cases 1, 3, 7 and 9 return a vertex. Cases 2, 4, 6 and 8 search
    /// one coordinate and set the other to 0. Case 5 returns the bounding-box centre.
    /// </summary>
    public static Vector2 ExtremePoint(Vector2[] vertex, int direction) {
        Vector2 vec2 = vertex[0];
        switch (direction) {
            // A vertex wins if its x is smaller, or if its x is within 0.1 and its y is smaller.
            // Case 7 uses the same rule but prefers larger y, and cases 3 and 9 mirror both rules
            // with larger x.
            case 1:
                //左上
                for (int i = 1, T = vertex.Length; i < T; i++) {
                    if (Mathf.Abs(vertex[i].x - vec2.x) < 0.1f && vertex[i].y < vec2.y) {
                        vec2 = vertex[i];
                    } else if (vertex[i].x - vec2.x < 0) {
                        vec2 = vertex[i];
                    }
                }
                break;
            // Keeps the smallest y, and case 8 keeps the largest. Case 4 keeps the smallest x and
            // case 6 the largest, with y set to 0.
            case 2:
                //上
                vec2.x = 0;
                for (int i = 1, T = vertex.Length; i < T; i++) {
                    if (vertex[i].y - vec2.y < 0) {
                        vec2.y = vertex[i].y;
                    }
                }
                break;
            case 3:
                //右上
                for (int i = 1, T = vertex.Length; i < T; i++) {
                    if (Mathf.Abs(vertex[i].x - vec2.x) < 0.1f && vertex[i].y < vec2.y) {
                        vec2 = vertex[i];
                    } else if (vertex[i].x - vec2.x > 0) {
                        vec2 = vertex[i];
                    }
                }
                break;
            case 4:
                //右
                vec2.y = 0;
                for (int i = 1; i < vertex.Length; i++) {
                    if (vertex[i].x - vec2.x < 0) {
                        vec2.x = vertex[i].x;
                    }
                }
                break;
            case 5:
                //中心
                vec2 = CalMidVert(vertex);
                break;
            case 6:
                //左
                vec2.y = 0;
                for (int i = 1, T = vertex.Length; i < T; i++) {
                    if (vertex[i].x - vec2.x > 0) {
                        vec2.x = vertex[i].x;
                    }
                }
                break;
            case 7:
                //左下
                for (int i = 1, T = vertex.Length; i < T; i++) {
                    if (Mathf.Abs(vertex[i].x - vec2.x) < 0.1f && vertex[i].y > vec2.y) {
                        vec2 = vertex[i];
                    } else if (vertex[i].x - vec2.x < 0) {
                        vec2 = vertex[i];
                    }
                }
                break;
            case 8:
                //下
                vec2.x = 0;
                for (int i = 1, T = vertex.Length; i < T; i++) {
                    if (vertex[i].y - vec2.y > 0) {
                        vec2.y = vertex[i].y;
                    }
                }
                break;
            case 9:
                //右下
                for (int i = 1, T = vertex.Length; i < T; i++) {
                    if (Mathf.Abs(vertex[i].x - vec2.x) < 0.1f && vertex[i].y > vec2.y) {
                        vec2 = vertex[i];
                    } else if (vertex[i].x - vec2.x > 0) {
                        vec2 = vertex[i];
                    }
                }

                break;
            default:
                break;
        }
        return vec2;
    }

    /// <summary>
    /// 任意多边形面积计算
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public static float Ploygon_Area(Vector2[] p) {
        // Fans triangles out from p[0] and sums their cross products, which is the shoelace
        // formula with the closing edge implied. Fewer than three points return 0. Example:
        // (0,0),(1,0),(1,1),(0,1) sum to 1 + 1 = 2, giving area 1.
        float sum = 0;
        for (int i = 1; i < p.Length - 1; i++) {
            sum += (p[i].x - p[0].x) * (p[i + 1].y - p[0].y) - (p[i].y - p[0].y) * (p[i + 1].x - p[0].x);
        }

        return 0.5f * Mathf.Abs(sum);
    }

    public static float Triangle_Area(Vector2 p1, Vector2 p2, Vector2 p3) {
        float s = 0.5f * (p1.x * p2.y - p1.y * p2.x + p2.x * p3.y - p2.y * p3.x + p3.x * p1.y - p3.y * p1.x);
        return s < 0 ? -s : s;
    }


    ///<summary>
    ///判断点是否在多边形内部
    ///</summary>
    public static bool PointInPolygon(Vector2 p, Vector2[] ptPolygon) {
        // Casts a ray from p toward +x and counts the edges it crosses; an odd count means inside.
        // Edges wrap from the last vertex back to the first. A repeated closing vertex only adds a
        // zero-length edge, which is skipped as horizontal. Empty input returns false.
        int nCross = 0;
        for (int i = 0; i < ptPolygon.Length; i++) {

            Vector2 p1 = ptPolygon[i];
            Vector2 p2 = ptPolygon[(i + 1) % ptPolygon.Length];

            // 求解 y=p.y 与 p1p2 的交点   

            if (p1.y == p2.y)           // p1p2 与 y=p0.y平行   
                continue;

            if (p.y < Mathf.Min(p1.y, p2.y))   // 交点在p1p2延长线上   
                continue;

            // The y range is half-open. Where the outline passes through a vertex lying on the
            // ray, that vertex is counted once; where the outline only touches the ray there, it
            // counts zero or two times.
            if (p.y >= Mathf.Max(p1.y, p2.y))  // 交点在p1p2延长线上   
                continue;

            // 求交点的 X 坐标 --------------------------------------------------------------   
            float x = (p.y - p1.y) * (p2.x - p1.x) / (p2.y - p1.y) + p1.x;

            // x is where the edge meets the line y = p.y, and only crossings right of p count.
            // Example: square (0,0),(2,0),(2,2),(0,2) with p(1,1): only the right edge gives x = 2
            // > 1, so there is one crossing and p is inside.
            if (x > p.x)
                nCross++; // 只统计单边交点   
        }

        // 单边交点为偶数，点在多边形之外 ---   
        return (nCross % 2 == 1);
    }

    /// <summary>
    /// Same ray test as above, but each edge is first checked for p lying on it. Such a point
    /// returns true at once and adds 1 to edgePoint, a counter the caller keeps across calls.
    /// Mathf.Approximately against 0 accepts only distances extremely near 0, so points merely
    /// close to an edge still go through the ray test.
    /// </summary>
    public static bool PointInPolygon(Vector2 p, List<Vector2> ptPolygon, ref int edgePoint) {
        int nCross = 0;
        for (int i = 0; i < ptPolygon.Count; i++) {

            Vector2 p1 = ptPolygon[i];
            Vector2 p2 = ptPolygon[(i + 1) % ptPolygon.Count];

            if (Mathf.Approximately(PointToLineSegment(p1, p2, p), 0)) {
                edgePoint += 1;
                return true;
            }
            // 求解 y=p.y 与 p1p2 的交点   

            if (p1.y == p2.y)           // p1p2 与 y=p0.y平行   
                continue;

            if (p.y < Mathf.Min(p1.y, p2.y))   // 交点在p1p2延长线上   
                continue;

            if (p.y >= Mathf.Max(p1.y, p2.y))  // 交点在p1p2延长线上   
                continue;

            // 求交点的 X 坐标 --------------------------------------------------------------   
            float x = (p.y - p1.y) * (p2.x - p1.x) / (p2.y - p1.y) + p1.x;

            if (x > p.x)
                nCross++; // 只统计单边交点   
        }

        // 单边交点为偶数，点在多边形之外 ---   
        return (nCross % 2 == 1);
    }


    /// <summary>
    /// 顺时针转向计算
    /// </summary>
    /// <param name="vec"></param>
    /// <returns></returns>
    public static bool ClockWise(List<Vector3> vec) {
        // Sums trapezoids over x and y for consecutive pairs; the last-to-first edge counts only
        // if the list repeats its first point. With y up, a clockwise outline gives a positive
        // sum. A zero sum, including lists of fewer than two points, returns true. Example:
        // (0,0),(0,1),(1,1),(1,0),(0,0) give (0+2+0+0)·0.5 = 1.
        float dfVS = 0;
        for (int i = 0; i < vec.Count - 1; ++i) {
            dfVS = dfVS + (vec[i + 1].x - vec[i].x) * (vec[i + 1].y + vec[i].y) * 0.5f;  // 梯形法求有向面积
        }
        return dfVS >= 0;//值为正则为正向反之为反向.
    }

    ///<summary>
    ///两向量求弧度
    ///</summary>
    public static float GetCosRadian(Vector2 v1, Vector2 v2, Vector2 direction) {
        // Unsigned angle in radians, 0 to π, between v1→v2 and direction, so equal left and right
        // turns give the same value. Equal points give 0 rather than normalising a zero vector.
        Vector2 v3 = v2 - v1;
        if (v3 == Vector2.zero) {
            return 0;
        }
        v3 = v3.normalized;
        direction = direction.normalized;
        return Mathf.Acos(Vector3.Dot(v3, direction));
    }

    ///<summary>
    ///两向量求度数
    ///</summary>
    public static float GetDegree(Vector2 v1, Vector2 v2, Vector2 direction) {
        // Folds the angle into [0,180), turning 180 into 0, so a line reads the same whichever end
        // is v1. With direction (1,0) and v1 (0,0): v2 (1,1) gives 45, v2 (1,-1) gives 135, and v2
        // (-1,-1) gives 180-135 = 45.
        float degree = 0;
        float r = GetCosRadian(v1, v2, direction) * Mathf.Rad2Deg;

        if (v2.y >= v1.y) {
            degree = r;
        } else {
            degree = 180 - r;
        }
        if (degree == 180) {
            degree = 0;
        }
        return degree;
    }

    ///<summary>
    ///两向量求度数
    ///</summary>
    public static float GetDegree_360(Vector2 v1, Vector2 v2, Vector2 direction) {
        // Unfolds the angle instead. With direction (1,0), v1 (0,0) and v2 (-1,-1) give 360-135 =
        // 225, the counterclockwise angle from +x. The up/down test uses world y whatever
        // direction is, so only direction (1,0) reads this way.
        float degree = 0;
        float r = GetCosRadian(v1, v2, direction) * Mathf.Rad2Deg;

        if (v2.y >= v1.y) {
            degree = r;
        } else {
            degree = 360 - r;
        }
        if (degree == 360) {
            degree = 0;
        }
        return degree;
    }


    //求三角形三顶点所确定的圆
    //点参数为(x1,y1),(x2,y2),(x3,y3)
    //返回值为圆心坐标
    public static Vector2 CircumCircle(Vector2 p1, Vector2 p2, Vector2 p3) {
        // Finds the circumcentre by the determinant formula. D is zero for collinear points, and
        // float division then yields infinity or NaN rather than throwing. Example:
        // (0,0),(2,0),(0,2) give D = -4 and centre (1,1).
        float x1 = p1.x;
        float y1 = p1.y;
        float x2 = p2.x;
        float y2 = p2.y;
        float x3 = p3.x;
        float y3 = p3.y;
        float x1p2 = x1 * x1 + y1 * y1;
        float x2p2 = x2 * x2 + y2 * y2;
        float x3p2 = x3 * x3 + y3 * y3;
        //求出圆心
        float D = (y3 - y2) * x1 + (y1 - y3) * x2 + (y2 - y1) * x3;
        return new Vector2(((x2p2 - x3p2) * y1 + (x3p2 - x1p2) * y2 + (x1p2 - x2p2) * y3) / (2 * D)
            , ((x3p2 - x2p2) * x1 + (x1p2 - x3p2) * x2 + (x2p2 - x1p2) * x3) / (2 * D));
    }

    /// <summary>
    /// 固定线条的长度
    /// </summary>
    /// <param name="value"></param>
    /// <param name="tempStart"></param>
    /// <param name="tempEnd"></param>
    /// <returns></returns>
    public static Vector2 SetLength(float value, Vector2 tempStart, Vector2 tempEnd) {

        // Slides tempEnd along start→end so the segment becomes value long, with value first
        // limited to [0.3,100]. tempStart is unchanged, and length is the signed distance to move.
        value = Mathf.Clamp(value, 0.3f, 100);

        float length = (float)(value) - Vector2.Distance(tempStart, tempEnd);

        float x = tempEnd.x - tempStart.x;
        float y = tempEnd.y - tempStart.y;

        float RadianAngle = 0;
        if (x == 0) {
            RadianAngle = Mathf.PI / 2;
        } else {
            RadianAngle = Mathf.Atan(y / x);
        }

        // Atan returns angles in (-π/2, π/2), so (cos, sin) points right or straight up. bb says
        // whether the segment points that way; otherwise the offset is subtracted. Example:
        // (0,0)-(3,4) with value 10 gives length 5, cos 0.6 and sin 0.8, so the end moves by (3,4)
        // to (6,8).
        bool bb = false;
        if (x > 0) {
            bb = true;
        } else if (x == 0) {
            if (y > 0) {
                bb = true;
            } else {
                bb = false;
            }
        } else {
            bb = false;
        }

        if (bb) {
            tempEnd += new Vector2(length * Mathf.Cos(RadianAngle), length * Mathf.Sin(RadianAngle));
        } else {
            tempEnd -= new Vector2(length * Mathf.Cos(RadianAngle), length * Mathf.Sin(RadianAngle));
        }
        return tempEnd;
    }


    //绕原点Z轴旋转的矩阵变换 
    public static Matrix4x4 RotateRoundZ(float radian) {
        // new Matrix4x4() is all zero, so m22 and m33 must be set or z and w would collapse. On a
        // column vector this gives (x cos + y sin, -x sin + y cos), so π/2 sends (1,0) to (0,-1),
        // a clockwise turn with y up.
        Matrix4x4 m = new Matrix4x4();
        m.m00 = Mathf.Cos(radian);
        m.m01 = Mathf.Sin(radian);
        m.m10 = -m.m01;
        m.m11 = m.m00;
        m.m22 = m.m33 = 1;
        return m;
    }

    //绕原点X轴旋转的矩阵变换 
    public static Matrix4x4 RotateRoundX(float radian) {
        // Same pattern about x: π/2 sends (0,1,0) to (0,0,-1).
        Matrix4x4 m = new Matrix4x4();
        m.m11 = Mathf.Cos(radian);
        m.m12 = Mathf.Sin(radian);
        m.m21 = -m.m12;
        m.m22 = m.m11;
        m.m00 = m.m33 = 1;
        return m;
    }

    //绕原点Y轴旋转的矩阵变换 
    public static Matrix4x4 RotateRoundY(float radian) {
        // About y: x' = x cos - z sin and z' = x sin + z cos, so π/2 sends (1,0,0) to (0,0,1).
        Matrix4x4 m = new Matrix4x4();
        m.m00 = Mathf.Cos(radian);
        m.m02 = -Mathf.Sin(radian);
        m.m20 = -m.m02;
        m.m22 = m.m00;
        m.m11 = m.m33 = 1;
        return m;
    }

    #region 三维线段与线段相交与否
    ///<summary>
    ///三维线段与线段相交与否
    ///</summary>
    public static Vector3 LineCrossPoint3D(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4) {
        // Solves on one axis or one coordinate plane and takes the rest of the point from a line.
        // Nothing is clamped, so the result may lie beyond the given points. Axes are tried in the
        // order x, y, z: the first axis where exactly one line is constant sets k from that
        // coordinate alone.
        Vector3 vec = GlobalValue.initVec3;
        float lx = 0, ly = 0, lz = 0;
        float d = 0;
        float x1x2 = p2.x - p1.x;
        float y1y2 = p2.y - p1.y;
        float z1z2 = p2.z - p1.z;
        float x3x4 = p4.x - p3.x;
        float y3y4 = p4.y - p3.y;
        float z3z4 = p4.z - p3.z;
        float k = 1;

        // Example: p3-p4 at constant x = 1 with p1(0,0,0) and p2(2,2,2) gives k = 0.5 and the
        // point (1,1,1). The other coordinates of p3-p4 are not compared.
        if ((x1x2 != 0 && x3x4 == 0) || (x1x2 == 0 && x3x4 != 0)) {
            if (x3x4 == 0) {
                k = (p3.x - p1.x) / (x1x2);
                lx = p1.x + k * x1x2;
                ly = p1.y + k * y1y2;
                lz = p1.z + k * z1z2;
                vec = new Vector3(lx, ly, lz);
                return vec;
            } else {
                k = (p1.x - p3.x) / (x3x4);
                lx = p3.x + k * x3x4;
                ly = p3.y + k * y3y4;
                lz = p3.z + k * z3z4;
                vec = new Vector3(lx, ly, lz);
                return vec;
            }
        } else if ((y1y2 != 0 && y3y4 == 0) || (y1y2 == 0 && y3y4 != 0)) {
            if (y3y4 == 0) {
                k = (p3.y - p1.y) / (y1y2);
                lx = p1.x + k * x1x2;
                ly = p1.y + k * y1y2;
                lz = p1.z + k * z1z2;
                vec = new Vector3(lx, ly, lz);
                return vec;
            } else {
                k = (p1.y - p3.y) / (y3y4);
                lx = p3.x + k * x3x4;
                ly = p3.y + k * y3y4;
                lz = p3.z + k * z3z4;
                vec = new Vector3(lx, ly, lz);
                return vec;
            }
        } else if ((z1z2 != 0 && z3z4 == 0) || (z1z2 == 0 && z3z4 != 0)) {
            if (z3z4 == 0) {
                k = (p3.z - p1.z) / (z1z2);
                lx = p1.x + k * x1x2;
                ly = p1.y + k * y1y2;
                lz = p1.z + k * z1z2;
                vec = new Vector3(lx, ly, lz);
                return vec;
            } else {
                k = (p1.z - p3.z) / (z3z4);
                lx = p3.x + k * x3x4;
                ly = p3.y + k * y3y4;
                lz = p3.z + k * z3z4;

                vec = new Vector3(lx, ly, lz);
                return vec;
            }
        } else if (x1x2 != 0 && x3x4 != 0 && y1y2 != 0 && y3y4 != 0) {
            d = (p3.x * y3y4 - p3.y * x3x4 - y3y4 * p1.x + x3x4 * p1.y) / (x1x2 * y3y4 - y1y2 * x3x4);
            k = d;
            lx = p1.x + k * x1x2;
            ly = p1.y + k * y1y2;
            lz = p1.z + k * z1z2;
            vec = new Vector3(lx, ly, lz);
            return vec;
        } else if (x1x2 != 0 && x3x4 != 0 && z1z2 != 0 && z3z4 != 0) {
            d = (p3.x * z3z4 - p3.z * x3x4 - z3z4 * p1.x + x3x4 * p1.z) / (x1x2 * z3z4 - z1z2 * x3x4);
            k = d;
            lx = p1.x + k * x1x2;
            ly = p1.y + k * y1y2;
            lz = p1.z + k * z1z2;
            vec = new Vector3(lx, ly, lz);
            return vec;
        } else if (y1y2 != 0 && y3y4 != 0 && z1z2 != 0 && z3z4 != 0) {
            d = (p3.y * z3z4 - p3.z * y3y4 - z3z4 * p1.y + y3y4 * p1.z) / (y1y2 * z3z4 - z1z2 * y3y4);
            k = d;
            lx = p1.x + k * x1x2;
            ly = p1.y + k * y1y2;
            lz = p1.z + k * z1z2;
            vec = new Vector3(lx, ly, lz);
            return vec;
        } else {
            // Reached, for instance, when both lines run along the same axis.
            return GlobalValue.initVec3;
        }
    }
    #endregion

    #region 缩放线段
    /// <summary>
    /// 缩放线段
    /// </summary>
    /// <param name="scale"></param>
    /// <param name="startPos"></param>
    /// <param name="endPos"></param>
    public static void ScaleLine(float scale, ref Vector2 startPos, ref Vector2 endPos) {
        // endPos steps toward startPos by scale, then startPos steps toward the moved endPos. A
        // positive scale below half the length therefore shortens the segment by 2·scale, and a
        // negative scale lengthens it. Example: (0,0)-(10,0) with scale 1 becomes (1,0)-(9,0).
        endPos += (startPos - endPos).normalized * (scale);
        startPos += (endPos - startPos).normalized * (scale);
    }
    #endregion


    /// <summary>
    /// Reads the winding at the lowest vertex (smallest y, then smallest x), a corner of the convex
    /// hull, from the cross product of its neighbours. Null or empty input returns false. Example:
    /// (0,0),(1,0),(1,1),(0,1) picks (0,0) with neighbours (0,1) and (1,0), giving -1 and true;
    /// that order is counterclockwise with y up and clockwise with y down.
    /// </summary>
    public static bool IsCW(Vector2[] vertexV) {
        int N = vertexV == null ? 0 : vertexV.Length;
        if (vertexV == null || N <= 0) {
            return false;
        }

        Vector2 PL = vertexV[0];
        int id = 0;
        for (int i = 1; i < N; ++i) {
            if (PL.y > vertexV[i].y) {
                PL = vertexV[i];
                id = i;
            } else if (PL.y == vertexV[i].y && PL.x > vertexV[i].x) {
                PL = vertexV[i];
                id = i;
            }
        }

        // Neighbours wrap, so no repeated closing point is needed. If there is one, a neighbour
        // may equal the corner, which gives 0 and false.
        int prev = id - 1 >= 0 ? id - 1 : N - 1;
        int next = id + 1 >= N ? 0 : id + 1;

        Vector2 vp = vertexV[prev];
        Vector2 vn = vertexV[next];
        float z = Multiply(vp, vn, PL);
        if (z < 0) {
            return true;
        }

        return false;
    }

    private static float Multiply(Vector2 sp, Vector2 ep, Vector2 op) {
        return ((sp.x - op.x) * (ep.y - op.y) - (ep.x - op.x) * (sp.y - op.y));
    }

    ///<summary>
    ///求线段的长度
    ///</summary>
    public static float LineLength(MyVector2<Vector2> line) {

        return Vector2.Distance(line.x, line.y);
    }

    ///<summary>
    ///求线段的中点坐标
    ///</summary>
    public static Vector2 LineMid(MyVector2<Vector2> line) {
        return (line.x + line.y) * 0.5f;
    }


    /// <summary>
    /// 创建贝塞尔曲线
    /// </summary>
    /// <param name="startPos"></param>
    /// <param name="endPos"></param>
    /// <param name="controllerPos"></param>
    /// <param name="Sides"></param>
    /// <returns></returns>
    public static List<Vector2> CreateBezierCurve(Vector2 startPos, Vector2 endPos, Vector2 controllerPos, int Sides = 10) {
        // Samples the quadratic Bézier (1-t)²·start + 2t(1-t)·control + t²·end at Sides+1 values
        // of t. t is built up by adding each, so rounding may leave the last sample slightly off
        // endPos. Sides 0 gives only startPos and a negative Sides gives an empty list; the
        // Vector3 overload behaves the same.
        List<Vector2> list = new List<Vector2>();
        float each = 1f / Sides;
        float t = 0;
        for (int i = 0; i <= Sides; i++) {
            Vector2 vec = startPos * Mathf.Pow(1 - t, 2) + 2 * t * (1 - t) * controllerPos + Mathf.Pow(t, 2) * endPos;
            list.Add(vec);
            t += each;
        }
        return list;
    }


    /// <summary>
    /// 创建贝塞尔曲线
    /// </summary>
    /// <param name="startPos"></param>
    /// <param name="endPos"></param>
    /// <param name="controllerPos"></param>
    /// <param name="Sides"></param>
    /// <returns></returns>
    public static List<Vector3> CreateBezierCurve(Vector3 startPos, Vector3 endPos, Vector3 controllerPos, int Sides = 10) {
        List<Vector3> list = new List<Vector3>();
        float each = 1f / Sides;
        float t = 0;
        // This returns Sides+1 points from startPos to endPos.
        for (int i = 0; i <= Sides; i++) {
            Vector3 vec = startPos * Mathf.Pow(1 - t, 2) + 2 * t * (1 - t) * controllerPos + Mathf.Pow(t, 2) * endPos;
            list.Add(vec);
            t += each;
        }
        return list;
    }

    ///<summary>
    ///优化带吸附
    ///</summary>	
    public static Vector2 Adsorb(Vector2 pos, List<Vector2> listPos, float length, bool isEdgeAdsorb) {
        // Returns pos minus a snap target, or zero if no target is within length. Edge mode snaps
        // each axis separately, possibly to different points; point mode takes both offsets from
        // the single nearest point.
        float x = length, y = length, tmp = length;
        for (int i = 0, T = listPos.Count; i < T; i++) {
            if (isEdgeAdsorb) {
                if (Mathf.Abs(listPos[i].x - pos.x) < Mathf.Abs(x)) {
                    x = pos.x - listPos[i].x;
                }

                if (Mathf.Abs(listPos[i].y - pos.y) < Mathf.Abs(y)) {
                    y = pos.y - listPos[i].y;
                }
            } else {
                if (Vector2.Distance(listPos[i], pos) < tmp) {
                    tmp = Vector2.Distance(listPos[i], pos);
                    x = pos.x - listPos[i].x;
                    y = pos.y - listPos[i].y;
                }
            }
        }
        // An offset still equal to length was never replaced, since every replacement is smaller.
        // Example in edge mode: pos (5,5), point (5.2,9) and length 0.5 give x = -0.2 with y
        // unchanged, so (-0.2,0) is returned and pos minus it is (5.2,5).
        if (x == length && y == length) {
            return Vector2.zero;
        }
        if (isEdgeAdsorb) {
            if (length == y) {
                return new Vector2(x, 0);
            } else if (length == x) {
                return new Vector2(0, y);
            } else {
                return new Vector2(x, y);
            }
        } else {
            return new Vector2(x, y);
        }

    }

    ///<summary>
    ///两线段水平垂直
    ///</summary>	
    public static Vector2 Orthogonality(Vector2 currentPos, Vector2 lastPointPos) {

        // dir is the angle from +x to lastPointPos - currentPos. Vector2.Angle gives 0–180, and
        // flipping it when currentPos is lower makes it a 0–360 clockwise angle with y up. Sectors
        // span ±22.5° around each axis and diagonal.
        float distance = Vector2.Distance(currentPos, lastPointPos);
        float dir = Vector2.Angle(new Vector2(1, 0), lastPointPos - currentPos);

        if (currentPos.y < lastPointPos.y) {
            dir = 360 - dir;
        }
        // Axis sectors keep currentPos's free coordinate and take the other from lastPointPos.
        // Diagonal sectors keep the distance and put the point on the 45° line.
        if (dir == 90 || dir == 270) {
            return new Vector2(lastPointPos.x, currentPos.y);
        } else if (dir == 180 || dir == 0) {
            return new Vector2(currentPos.x, lastPointPos.y);
        } else if (dir >= 337.5 || dir < 22.5) {
            return new Vector2(currentPos.x, lastPointPos.y);
        } else if (dir >= 22.5 && dir < 67.5) {
            // Example: currentPos (0,1) and lastPointPos (1,0) give dir 45 and distance √2, so
            // both offsets are 1 and (0,1) is returned unchanged.
            dir = 45 * Mathf.Deg2Rad;
            float x = distance * Mathf.Sin(dir);
            float y = Mathf.Abs(distance * Mathf.Cos(dir));
            return new Vector2(lastPointPos.x - y, lastPointPos.y + x);
        } else if (dir >= 67.5 && dir < 112.5) {
            return new Vector2(lastPointPos.x, currentPos.y);
        } else if (dir >= 112.5 && dir < 157.5) {
            dir = 45 * Mathf.Deg2Rad;
            float x = distance * Mathf.Sin(dir);
            float y = distance * Mathf.Cos(dir);
            return new Vector2(lastPointPos.x + y, lastPointPos.y + x);
        } else if (dir >= 157.5 && dir < 202.5) {
            return new Vector2(currentPos.x, lastPointPos.y);
        } else if (dir >= 202.5 && dir < 247.5) {
            dir = 45 * Mathf.Deg2Rad;
            float x = distance * Mathf.Sin(dir);
            float y = Mathf.Abs(distance * Mathf.Cos(dir));
            return new Vector2(lastPointPos.x + y, lastPointPos.y - x);
        } else if (dir >= 247.5 && dir < 292.5) {
            return new Vector2(lastPointPos.x, currentPos.y);
        } else {
            dir = 45 * Mathf.Deg2Rad;
            float x = distance * Mathf.Sin(dir);
            float y = Mathf.Abs(distance * Mathf.Cos(dir));
            return new Vector2(lastPointPos.x - y, lastPointPos.y - x);
        }
    }

    /// <summary>
    /// 判断点是否在矩形内
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="rectTransform"></param>
    /// <param name="canvas"></param>
    /// <returns></returns>
    public static bool IsRectangleContainsThePoint(Vector2 pos, RectTransform rectTransform, Canvas canvas) {
        // pos must be in the coordinate space of the rectangle returned by
        // RectTransformUtility.PixelAdjustRect; points on the border count as inside.
        Rect myRect = RectTransformUtility.PixelAdjustRect(rectTransform, canvas);
        if (pos.x < myRect.x
            || pos.y < myRect.y
            || pos.x > (myRect.x + myRect.width)
            || pos.y > (myRect.y + myRect.height)) {

            return false;
        }
        return true;
    }

    /// <summary>
    /// 已知x求y
    /// </summary>
    /// <param name="startPos"></param>
    /// <param name="endPos"></param>
    /// <param name="x"></param>
    /// <returns></returns>
    public static float GetPointYValueFromTheLine(Vector2 startPos, Vector2 endPos, float x) {
        // Works on the infinite line with no range check. Example: (0,0),(2,4) and x = 1 give
        // slope 2 and y = 2. Equal x values give infinity or NaN, not an exception.
        float ak = (endPos.y - startPos.y) / (endPos.x - startPos.x);
        return startPos.y + ak * (x - startPos.x);
    }

    /// <summary>
    /// 已知y求x
    /// </summary>
    /// <param name="startPos"></param>
    /// <param name="endPos"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public static float GetPointXValueFromTheLine(Vector2 startPos, Vector2 endPos, float y) {
        // Example: (0,0),(2,4) and y = 2 give x = 1. A vertical line's infinite slope returns
        // startPos.x, while a horizontal line divides by zero.
        float ak = (endPos.y - startPos.y) / (endPos.x - startPos.x);
        return startPos.x + (y - startPos.y) / ak;
    }

    /// <summary>
    /// 计算多边形的面积
    /// </summary>
    /// <param name="points"></param>
    /// <returns></returns>
    public static float GetPolygonArea(Vector2[] points) {
        // Unlike Ploygon_Area, the closing edge counts only if the last point repeats the first.
        // Example: (0,0),(2,0),(2,2) sums to 0; appending (0,0) adds (0-2)·(0+2) = -4, giving area
        // 2.
        float result = 0;
        for (int i = 0, T = points.Length; i < T - 1; i++) {
            result += (points[i + 1].x - points[i].x) * (points[i + 1].y + points[i].y);
        }
        result = System.Math.Abs(result / 2);
        return result;
    }


    /// <summary>
    /// 顶点和索引信息已排序好
    /// </summary>
    /// <param name="meshVertices"></param>
    /// <returns></returns>
    public static Mesh VertexToMesh(Vector3[] meshVertices) {
        // Returns null for fewer than three vertices. Vertices are set before triangles because
        // Unity checks indices against the vertex count, and uv2 reuses the UVs.
        Mesh mesh = new Mesh();
        if (meshVertices.Length < 3) {
            return null;
        }
        mesh.vertices = meshVertices;
        mesh.uv = MyMesh.PloygonUV(meshVertices);
        mesh.uv2 = mesh.uv;

        Vector2[] vec2 = new Vector2[meshVertices.Length];
        for (int i = 0; i < vec2.Length; i++) {
            vec2[i] = Helper.Vec3ToVec2(meshVertices[i]);
        }
        // Triangulates a Vector2 copy of the outline; TrianglesOri then reorients the indices
        // against the 3D vertices before normals and bounds are rebuilt.
        mesh.triangles = WELDAREX.Extand.MeshTriangles.Instance.AntiTrianglesList(vec2);
        mesh.triangles = TrianglesOri(meshVertices, mesh.triangles);

        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        return mesh;
    }

    /// <summary>
    /// Picks one sample triangle and reverses the whole list if its turn is negative, which assumes
    /// all triangles share one winding. At least three indices are required. Triangles whose
    /// corners share an x value or share a y value are skipped, and if all are skipped the last one
    /// is used. The test uses the y of the cross product, which is the turn in the x-z plane.
    /// </summary>
    private static int[] TrianglesOri(Vector3[] vectors, int[] triangles) {
        Vector3 start = vectors[triangles[0]];
        Vector3 mid = vectors[triangles[1]];
        Vector3 end = vectors[triangles[2]];

        // 数组循环，调整index
        for (int i = 0; i < triangles.Length / 3; i++) {
            start = vectors[triangles[i * 3]];
            mid = vectors[triangles[i * 3 + 1]];
            end = vectors[triangles[i * 3 + 2]];
            if (start.x == mid.x && start.x == end.x) {
                continue;
            }

            if (start.y == mid.y && start.y == end.y) {
                continue;
            }
            break;
        }

        Vector3 AB = start - mid;
        Vector3 BC = end - mid;
        if (-Vector3.Cross(AB, BC).y < 0)//为正表示顺时针,为负表示逆时针
        {
            // Reversing the array flips each triangle and also the triangle order: [0,1,2, 2,3,0]
            // becomes [0,3,2, 2,1,0].
            int[] m = new int[triangles.Length];
            for (int i = 0; i < triangles.Length; i++) {
                m[i] = triangles[triangles.Length - i - 1];
            }
            return m;
        }
        return triangles;
    }

    /// <summary>
    /// 将点投射到线上
    /// </summary>
    /// <param name="point"></param>
    /// <param name="lineA"></param>
    /// <param name="lineB"></param>
    /// <returns></returns>
    public static Vector2 PointToLine(Vector2 point, Vector2 lineA, Vector2 lineB) {
        // Moves point onto the line along one axis, not perpendicularly. Vertical and horizontal
        // lines copy the fixed coordinate, steep lines keep y and solve for x, and shallow lines
        // keep x and solve for y.
        float x = point.x;
        float y = point.y;
        float ax = lineA.x;
        float ay = lineA.y;
        float bx = lineB.x;
        float by = lineB.y;
        if (bx - ax == 0) {
            point.x = ax;
            return point;
        }
        if (by - ay == 0) {
            point.y = ay;
            return point;
        }
        // Example: (0,0)-(1,2) has slope 2, so (3,4) keeps y and gets x = 2, giving (2,4); the
        // second test then fails because the slope is unchanged.
        if (Mathf.Abs((by - ay) / (bx - ax)) > 1.0) {
            x = ((y - ay) * (bx - ax)) / (by - ay) + ax;
            point.x = x;
        }
        if (Mathf.Abs((by - ay) / (bx - ax)) <= 1.0) {
            y = ((x - ax) * (by - ay)) / (bx - ax) + ay;
            point.y = y;
        }
        return point;
    }
}
