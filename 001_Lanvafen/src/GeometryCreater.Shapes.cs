using System.Collections.Generic;
using Lanvafen.HouseBox.Models;
using ProBuilder2.Common;
using UnityEngine;
using IVector2 = Lanvafen.HouseBox.Models.IVector2;

/// <summary>
/// The model editor's shapes: primitives dropped from the catalogue (a new ProBuilder object with
/// its parameter model at default sizes) and lofted mouldings (a profile swept along a track under
/// the ceiling).
/// </summary>
public static partial class GeometryCreater
{
    #region primitives

    /// <summary>
    /// A 1 m cube standing on pos.
    /// </summary>
    public static pb_Object CreatCube(string guid, Vector3 pos, int id, ref LowPoly poly)
    {
        var pro = new ProCube { Length = 1f, Width = 1f, Height = 1f };
        poly = Prepare(pro, guid, pos, PolygonType.Cube);
        pb_Object pb = pb_ShapeGenerator.CubeGenerator(new Vector3(pro.Length, pro.Height, pro.Width));
        ObjPivot.SetObjPivotOnDownCenter(pb.gameObject);
        return Place(pb, pos);
    }

    /// <summary>
    /// Straight stairs of 10 steps, 1 m wide, 2.5 m high and as deep as high.
    /// </summary>
    public static pb_Object CreatStair(string guid, Vector3 pos, int id, ref LowPoly poly)
    {
        var pro = new ProStair { Width = 1f, Height = 2.5f, Radius = 2.5f, Steps = 10, Angle = 0f, BuildSides = true };
        poly = Prepare(pro, guid, pos, PolygonType.Stair);
        pb_Object pb = pb_ShapeGenerator.StairGenerator(new Vector3(pro.Width, pro.Height, pro.Radius), pro.Steps, pro.BuildSides);
        return Place(pb, pos);
    }

    public static pb_Object CreatPrism(string guid, Vector3 pos, int id, ref LowPoly poly)
    {
        var pro = new ProPrism { Length = 1f, Width = 1f, Height = 1f };
        poly = Prepare(pro, guid, pos, PolygonType.Prism);
        pb_Object pb = pb_ShapeGenerator.PrismGenerator(new Vector3(pro.Length, pro.Width, pro.Height));
        return Place(pb, pos);
    }

    public static pb_Object CreatCylinder(string guid, Vector3 pos, int id, ref LowPoly poly)
    {
        var pro = new ProCylinder { Radius = 0.5f, Height = 1f, Subdiv = 16 };
        poly = Prepare(pro, guid, pos, PolygonType.Cylinder);
        pb_Object pb = pb_ShapeGenerator.CylinderGenerator(pro.Subdiv, pro.Radius, pro.Height, 0, -1);
        return Place(pb, pos);
    }

    public static pb_Object CreatPipe(string guid, Vector3 pos, int id, ref LowPoly poly)
    {
        var pro = new ProPipe { Radius = 0.5f, Height = 1f, Thickness = 0.1f, Subdiv = 16 };
        poly = Prepare(pro, guid, pos, PolygonType.Pipe);
        pb_Object pb = pb_ShapeGenerator.PipeGenerator(pro.Radius, pro.Height, pro.Thickness, pro.Subdiv, 0);
        return Place(pb, pos);
    }

    public static pb_Object CreatCone(string guid, Vector3 pos, int id, ref LowPoly poly)
    {
        var pro = new ProCone { Radius = 0.5f, Height = 1f, Subdiv = 16 };
        poly = Prepare(pro, guid, pos, PolygonType.Cone);
        pb_Object pb = pb_ShapeGenerator.ConeGenerator(pro.Radius, pro.Height, pro.Subdiv);
        return Place(pb, pos);
    }

    /// <summary>
    /// A half-round arch, 1 m radius, 0.2 m band and depth.
    /// </summary>
    public static pb_Object CreatArch(string guid, Vector3 pos, int id, ref LowPoly poly)
    {
        var pro = new ProArch { Angle = 180f, Radius = 1f, Width = 0.2f, Thickness = 0.2f, Subdiv = 12 };
        poly = Prepare(pro, guid, pos, PolygonType.Arch);
        pb_Object pb = pb_ShapeGenerator.ArchGenerator(pro.Angle, pro.Radius, pro.Width, pro.Thickness, pro.Subdiv, true, true, true, true, true);
        return Place(pb, pos);
    }

    public static pb_Object CreatIcosphere(string guid, Vector3 pos, int id, ref LowPoly poly)
    {
        var pro = new ProIcosphere { Radius = 0.5f, Subdiv = 2 };
        poly = Prepare(pro, guid, pos, PolygonType.Icosphere);
        pb_Object pb = pb_ShapeGenerator.IcosahedronGenerator(pro.Radius, pro.Subdiv);
        ObjPivot.SetObjPivotOnDownCenter(pb.gameObject);
        return Place(pb, pos);
    }

    public static pb_Object CreatTorus(string guid, Vector3 pos, int id, ref LowPoly poly)
    {
        var pro = new ProTorus
        {
            InRows = 16,
            InColumns = 12,
            Radius = 0.5f,
            Thickness = 0.1f,
            InSmooth = true,
            InHorizontalCircumference = 360f,
            InVerticalCircumference = 360f
        };
        poly = Prepare(pro, guid, pos, PolygonType.Torus);
        pb_Object pb = pb_ShapeGenerator.TorusGenerator(pro.InRows, pro.InColumns, pro.Radius, pro.Thickness, pro.InSmooth, pro.InHorizontalCircumference, pro.InVerticalCircumference);
        ObjPivot.SetObjPivotOnDownCenter(pb.gameObject);
        return Place(pb, pos);
    }

    #endregion

    #region lofting profiles

    // Profiles are drawn across the track: x away from the track line, y down from the ceiling.

    /// <summary>
    /// Rectangle OnceLength by OnceHeight.
    /// </summary>
    public static List<Vector2> CreatRect(LoftingRect rect)
    {
        return Steps(false, new[] { rect.OnceLength }, new[] { rect.OnceHeight });
    }

    /// <summary>
    /// A first block with a second block under it, both from the track line.
    /// </summary>
    public static List<Vector2> CreatTemplet1(LoftingTemplet1 templet)
    {
        return Steps(false, new[] { templet.OnceLength, templet.SecondLength }, new[] { templet.OnceHeight, templet.SecondHeight });
    }

    /// <summary>
    /// As template 1, with the second block at the far side of the first.
    /// </summary>
    public static List<Vector2> CreatTemplet2(LoftingTemplet2 templet)
    {
        return Steps(true, new[] { templet.OnceLength, templet.SecondLength }, new[] { templet.OnceHeight, templet.SecondHeight });
    }

    /// <summary>
    /// Three blocks stepping down along the track line.
    /// </summary>
    public static List<Vector2> CreatTemplet3(LoftingTemplet3 templet)
    {
        return Steps(false, new[] { templet.OnceLength, templet.SecondLength, templet.ThirdLength },
            new[] { templet.OnceHeight, templet.SecondHeight, templet.ThirdHeight });
    }

    /// <summary>
    /// Three blocks stepping down on the far side.
    /// </summary>
    public static List<Vector2> CreatTemplet4(LoftingTemplet4 templet)
    {
        return Steps(true, new[] { templet.OnceLength, templet.SecondLength, templet.ThirdLength },
            new[] { templet.OnceHeight, templet.SecondHeight, templet.ThirdHeight });
    }

    /// <summary>
    /// Four blocks stepping down along the track line.
    /// </summary>
    public static List<Vector2> CreatTemplet5(LoftingTemplet5 templet)
    {
        return Steps(false, new[] { templet.OnceLength, templet.SecondLength, templet.ThirdLength, templet.FourthLength },
            new[] { templet.OnceHeight, templet.SecondHeight, templet.ThirdHeight, templet.FourthHeight });
    }

    /// <summary>
    /// The drawn profile of a custom moulding.
    /// </summary>
    public static List<Vector2> CreateCustonTemplet(LoftingTempletCuston templet)
    {
        return templet.Profile();
    }

    #endregion

    #region lofting

    /// <summary>
    /// A new moulding of type id along track (a rectangle for an unknown id); a moulding of the
    /// same type given in poly keeps its sizes and only takes the new track.
    /// </summary>
    public static void LoftingPoly(int id, List<IVector2> track, ref LowPoly poly)
    {
        if (poly is LoftingBase same && poly.Type == id)
        {
            same.Track = track;
            return;
        }
        LoftingBase lofting;
        switch (id)
        {
            case (int)PolygonType.LoftBase8000: lofting = new LoftingBase(); break;
            case (int)PolygonType.LoftingTemplet1: lofting = new LoftingTemplet1(); break;
            case (int)PolygonType.LoftingTemplet2: lofting = new LoftingTemplet2(); break;
            case (int)PolygonType.LoftingTemplet3: lofting = new LoftingTemplet3(); break;
            case (int)PolygonType.LoftingTemplet4: lofting = new LoftingTemplet4(); break;
            case (int)PolygonType.LoftingTemplet5: lofting = new LoftingTemplet5(); break;
            case (int)PolygonType.LoftingTempletCuston: lofting = new LoftingTempletCuston(); break;
            default: lofting = new LoftingRect(); break;
        }
        lofting.Track = track;
        lofting.Position = poly != null && poly.Position != null ? poly.Position : (Lanvafen.HouseBox.Models.IVector3)Vector3.zero;
        lofting.Rotation = poly != null && poly.Rotation != null ? poly.Rotation : (Lanvafen.HouseBox.Models.IVector3)Vector3.zero;
        lofting.Scale = poly != null && poly.Scale != null ? poly.Scale : (Lanvafen.HouseBox.Models.IVector3)Vector3.one;
        poly = lofting;
    }

    /// <summary>
    /// Where one profile point runs along the track: at each track point, moved across the track
    /// by the profile's x to its right (mitred at corners) and down from height by its y. Tracks
    /// are kept clockwise seen from above (the IsCW reversals of areas, room outlines and CAD
    /// outlines), so the right is the inside, where a moulding is tied to its track.
    /// </summary>
    public static List<Vector3> LoftingVerTrack(Vector2 profilePoint, List<Vector2> track, float height)
    {
        var result = new List<Vector3>();
        if (track == null || track.Count == 0)
        {
            return result;
        }
        int n = track.Count;
        for (int i = 0; i < n; i++)
        {
            Vector2 p = track[i];
            Vector2 across;
            if (n == 1)
            {
                across = Vector2.zero;
            }
            else
            {
                // The track is a closed ring (the loft joins its last point to its first), so the
                // first and last points are mitred too.
                Vector2 a = Right(p - track[(i + n - 1) % n]);
                Vector2 b = Right(track[(i + 1) % n] - p);
                Vector2 mid = (a + b).normalized;
                float cos = Vector2.Dot(mid, a);
                across = cos > 0.1f ? mid / cos : a;
            }
            Vector2 q = p + across * profilePoint.x;
            result.Add(new Vector3(q.x, height - profilePoint.y, q.y));
        }
        return result;
    }

    #endregion

    private static LowPoly Prepare(LowPoly poly, string guid, Vector3 pos, PolygonType type)
    {
        poly.Id = guid;
        poly.Type = (int)type;
        poly.Position = pos;
        poly.Rotation = Vector3.zero;
        poly.Scale = Vector3.one;
        return poly;
    }

    private static pb_Object Place(pb_Object pb, Vector3 pos)
    {
        pb.transform.position = pos;
        // Picking and dragging read the shape's MeshCollider, as on rebuilt and copied shapes.
        pb.gameObject.AddComponent<MeshCollider>();
        return pb;
    }

    /// <summary>
    /// Unit normal on the right of a direction (x right, y up).
    /// </summary>
    private static Vector2 Right(Vector2 d)
    {
        d.Normalize();
        return new Vector2(d.y, -d.x);
    }

    /// <summary>
    /// Stepped outline: block i is widths[i] across and heights[i] down, each under the one
    /// before, measured from the track line; farSide mirrors it so the blocks hang from the far
    /// edge of the first block.
    /// </summary>
    private static List<Vector2> Steps(bool farSide, float[] widths, float[] heights)
    {
        var points = new List<Vector2> { new Vector2(0f, 0f) };
        float y = 0f;
        for (int i = 0; i < widths.Length; i++)
        {
            points.Add(new Vector2(widths[i], y));
            y += heights[i];
            points.Add(new Vector2(widths[i], y));
        }
        points.Add(new Vector2(0f, y));
        if (farSide)
        {
            float full = widths[0];
            for (int i = 0; i < points.Count; i++)
            {
                points[i] = new Vector2(full - points[i].x, points[i].y);
            }
            points.Reverse();
        }
        return Clean(points);
    }

    /// <summary>
    /// Drops points repeating the one before.
    /// </summary>
    private static List<Vector2> Clean(List<Vector2> points)
    {
        var result = new List<Vector2>();
        foreach (var p in points)
        {
            if (result.Count == 0 || Vector2.Distance(result[result.Count - 1], p) > 1e-5f)
            {
                result.Add(p);
            }
        }
        if (result.Count > 1 && Vector2.Distance(result[0], result[result.Count - 1]) < 1e-5f)
        {
            result.RemoveAt(result.Count - 1);
        }
        return result;
    }
}
