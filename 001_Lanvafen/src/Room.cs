/*
 * Holds one room's outline, size, centre, floor and ceiling objects, wall lists and decoration
 * plan. InitRoom sets the name and type, derives geometry, creates a GameObject under House/Rooms,
 * and creates a Floor when one is missing. InitOutdoorRoom builds a large square DefaultSpace room
 * and registers a model room for it. RoomSides fills the wall lists once for each bounding wall,
 * and each inner side is made by shifting walls inward by half their width and intersecting them.
 * Area is an axis-aligned rectangle with four corners, used for the room's largest inner
 * rectangle.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using WELDAREX;
using Object = UnityEngine.Object;
using WELDAREX.Extand;

/// <summary>
/// 房间
/// </summary>
[Serializable]
public class Room
{
    public Map_Node[] roomnodes;//房间组成节点
    public Vector3[] roomvectors;//房间组成Vector3组
    /// <summary>
    /// GetRoomType casts the index of the matching name straight to RoomsType, so this order
    /// decides the enum value.
    /// </summary>
    string[] roomtypes = new string[] { "客厅", "餐厅", "主卧", "次卧", "书房", "厨房", "卫生间", "阳台", "空地" };
    public string roomname;//ID
    public string roomfilllights;
    public float roomarea;//面积
    public Vector3 roomsize;//房间大小
    public Vector3 roomcenter;//中心点
    public Vector3 samplesize;//房间大小
    public Floor mfloor;
    public Ceiling mceiling;
    public RoomsType roomtype;
    public GameObject room;
    public bool Isfirst;
    public bool isrenew;
    public bool isdeleteroom;
    public DrawBoundBox db;

    public List<string> WallIds = new List<string>();//房间墙体组

    public List<Map_Side> Sides = new List<Map_Side>();

    public List<Map_Side> InSides = new List<Map_Side>();

    public List<WallFace> WallFaces = new List<WallFace>();

    /// <summary>
    /// The largest rectangle fitted inside InSides, cached by GetRoomMaxArea. PreRenew keeps the
    /// previous one in oldmaxrectarea.
    /// </summary>
    public Area maxrectarea;//最大矩形
    public Area oldmaxrectarea;

    public List<GameObject> Filllights = new List<GameObject>();

    public Action<string> RefreshProbe;

    public static List<int> Filter = new List<int>(); 

    public DecoratePlan decorateplan;
    public RoomsManager roommanager;

    public Room()
    {

    }



    public Room(Vector3[] vectors, string _id, RoomsManager _roommanager)
    {

        roommanager = _roommanager;

        InitRoom(vectors, _id);
    }

    void InitRoom(Vector3[] vectors, string _id)
    {
        roomname = _id;
        // roomname is assigned first because GetRoomType looks the room up by that name.
        roomtype = GetRoomType();
        roomnodes = new Map_Node[vectors.Length];

        // roomvectors, size and centre must be set before the Floor below is built from
        // roomvectors.
        RenewRoomData(vectors);

        room = new GameObject(roomname);

        room.Parent(HouseType.House + "/Rooms");

        room.transform.position = Vector3.zero;
        room.transform.localPosition = Vector3.zero;

        // A Floor is created only when none exists or its GameObject is gone, so calling InitRoom
        // again keeps a live floor.
        if (mfloor == null || !mfloor.mfloor)
        {
            mfloor = new Floor(roomvectors, roomname);
        }

        Isfirst = true;
    }

    public void InitOutdoorRoom(string id, RoomsManager _roommanager)
    {

        roomname = id;


        float _width = 5000;

        var _roomvectors = new Vector3[] { new Vector3(-1, 0, -1) * _width, new Vector3(-1, 0, 1) * _width, new Vector3(1, 0, 1) * _width, new Vector3(1, 0, -1) * _width };

        // The four-argument Area constructor keeps the centre as given, so the corners lie at
        // ±2500 on x and z around the origin. Those corners become roomvectors.
        maxrectarea = new Area(Vector3.zero, _width, _width, 0);

        // Setting DefaultSpace before InitRoom makes GetRoomType return it unchanged instead of
        // looking the name up.
        roomtype = RoomsType.DefaultSpace;

        // An empty id gets a fresh one from Common.SetID.
        InitRoom(maxrectarea.V3A, id == string.Empty ? Common.SetID() : id);

        mfloor.mfloor.transform.position = HouseType.housetypecenter + new Vector3(0, -0.1f, 0);

        mfloor.mfloor.tag = "OutdoorFloor";

        maxrectarea._center = mfloor.mfloor.transform.position;

        RefreshProbe = (s) => { };

        roommanager = _roommanager;

        decorateplan = new DecoratePlan(this);

        // InitRoom has set Isfirst to true; a supplied id marks the room as already existing.
        if (id != string.Empty)
        {
            Isfirst = false;
        }

        // The model room is registered with a fixed 100 by 100 size and empty wall and vertex
        // lists.
        var room = new global::Lanvafen.MelvoVio.Models.Room
        {
            Id = roomname,
            Name = "室外空间",
            Size = (global::Lanvafen.MelvoVio.Models.IVector2)new Vector2(100, 100),
            WallSurfaces = new List<global::Lanvafen.MelvoVio.Models.Wall>(),
            Walls = new List<global::Lanvafen.MelvoVio.Models.Wall>(),
            VertexIds = new List<string>()
        };

        HousePlanHelper.AddRoom(room);
    }

    public RoomsType GetRoomType()
    {
        if (roomtype == RoomsType.DefaultSpace)
        {
            return roomtype;
        }

        // When no name matches, t stays 0 and the first room type is used. For example, a name
        // equal to the third entry yields (RoomsType)2.
        int t = 0;
        for (int i = 0; i < roomtypes.Length; i++)
        {
            if (roomtypes[i] == DataManager.FindRoom(roomname).Name)
            {
                t = i;
                break;
            }
        }

        roomtype = (RoomsType)t;

        return roomtype;
    }

    /// <summary>
    /// For each wall of the room, the side and wall id are recorded, and the wall is tagged with
    /// this room's id. Its inner side is stored on the wall and in InSides, and the wall's face and
    /// any door fill lights are collected.
    /// </summary>
    internal void RoomSides(Map_Side side)
    {
        Sides.Add(side);
        WallIds.Add(side.wpm.id);
        WALL wp = ISingleton<PlansManager>.Instance.curplan.housetype.FindWall(side.wpm.id);
        (wp as House.Wall.WinDoorWall).SetRoomid(roomname);

        wp.inside = GetInnerSide4(side);
        InSides.Add(wp.inside);

        var temp = (wp as House.Wall.WinDoorWall).b_face;
        if (temp != null)
        {
            WallFaces.Add(temp);
        }

        foreach (var door in (wp as House.Wall.WinDoorWall).doors)
        {
            if (door.addslight)
            {
                Filllights.Add(door.addslight);
            }
        }

    }

    /// <summary>
    /// Each end of the inner side is where this wall's inward-shifted line meets the shifted line
    /// of the neighbouring room wall at that end. Position is the midpoint of the two ends, and
    /// length is the distance between them.
    /// </summary>
    Map_Side GetInnerSide4(Map_Side _side)
    {
        Map_Side inSide = new Map_Side(_side.wpm);

        // The neighbour lists are copied over so GetNextSide can search inSide's nodes for the
        // adjoining walls.
        inSide.mapnode1.belongtos = _side.mapnode1.belongtos;
        inSide.mapnode2.belongtos = _side.mapnode2.belongtos;



        #region
        var ms = GetNextSide(_side, inSide, 1);

        var v1 = GetInsideNode(_side, _side.mapnode1, ms);


        ms = GetNextSide(_side, inSide, 2);
        var v2 = GetInsideNode(_side, _side.mapnode2, ms);





        inSide.wpm.position = (v1 + v2) * 0.5f;
        #endregion


        inSide.vertex1 = v1.XYZ(2);
        inSide.vertex2 = v2.XYZ(2);
        inSide.mapnode1.vertex = inSide.vertex1;
        inSide.mapnode2.vertex = inSide.vertex2;

        inSide.wpm.length = Vector3.Distance(inSide.vertex1, inSide.vertex2);

        inSide.sidelength = inSide.wpm.length;

        if (roomname == "68q7ii9e")
        {
            inSide.DrawSide();
        }
        return inSide;
    }

    /// <summary>
    /// Both the neighbouring wall, from node to its far end, and this wall are shifted inward by
    /// half their widths, and the corner is where the two lines cross. Example: a wall from (0,0)
    /// to (4,0) and a neighbour from (0,0) to (0,3), both 0.2 wide with the room at positive x and
    /// z, shift to z = 0.1 and x = 0.1 and meet at (0.1, 0.1).
    /// </summary>
    Vector3 GetInsideNode(Map_Side _side, Map_Node node, Map_Side ms)
    {
        var v1 = node.vertex.XYZ(1);
        var v2 = ms.GetNextNode(node).vertex.XYZ(1);
        var w1 = ms.wpm.width * 0.5f;

        var dv1 = _side.vertex1.XYZ(1);
        var dv2 = _side.vertex2.XYZ(1);
        var dw2 = _side.wpm.width * 0.5f;

        VectorTranslation(ref v1, ref v2, w1);
        VectorTranslation(ref dv1, ref dv2, dw2);

        Vector3 v = Vector3.zero;

        int res = WELDAREX.Extand.ExMath.GetIntersection(v1, v2, dv1, dv2, ref v);

        // When GetIntersection reports no crossing (0), the shifted node position is used.
        if (res == 0)
        {
            v = v1;
        }
        return v;
    }

    /// <summary>
    /// Moves segment v1–v2 sideways by w toward the room interior. The +90° normal is tried first:
    /// if the midpoint pushed along it falls outside roomvectors, -90° is used. Example: a wall
    /// from (0,0,0) to (4,0,0) with w 0.1 moves to z = ±0.1, whichever side is inside. The point
    /// tried lies 2w off, past the wall's inner face: at w it lies on the room's inner outline
    /// (roomvectors), where the rounding of the drawn points picked the side.
    /// </summary>
    private void VectorTranslation(ref Vector3 v1, ref Vector3 v2, float w)
    {
        var discideposition = (v2 + v1) * 0.5f;
        var a = 90 * Mathf.Deg2Rad;
        var dir = (v2 - v1).normalized;
        var temp = dir.Rotate(a).normalized;

        if (!Common.IsInsidePolygon(temp * w * 2f + discideposition, roomvectors))
        {
            temp = dir.Rotate(-a).normalized;
        }

        ExMath.VectorTranslation(ref v1, ref v2, temp, w);

    }

    /// <summary>
    /// Returns the inward offset vector of length w1, perpendicular to v1→v2, rather than a point.
    /// The side is chosen by testing the midpoint plus the +90° offset.
    /// </summary>
    private Vector3 GetInsideNode(Vector3 v1, Vector3 v2, float w1)
    {
        var a = 90 * Mathf.Deg2Rad;
        var dir = (v2 - v1).normalized;
        var temp = dir.Rotate(a).normalized * w1;

        var discideposition = (v2 + v1) * 0.5f;

        if (!(temp + discideposition).IsInsidePolygon(roomvectors))
        {
            temp = dir.Rotate(-a).normalized * w1;
        }

        return temp;
    }

    /// <summary>
    /// Moves the side by v1 or -v1. The choice depends on whether its midpoint, nudged 0.1 along x
    /// (sideangle between 0.1 and 180) or else along z, lies inside the room.
    /// </summary>
    void SetSidePos(Map_Side ms, Vector3 v1)
    {

        var dis = (ms.vertex1 + ms.vertex2) / 2f;
        var pos = dis.XYZ(1);
        if (ms.sideangle > 0.1f && ms.sideangle < 180f)
        {
            pos.x += 0.1f;
        }
        else
        {
            pos.z += 0.1f;
        }


        if (pos.IsInsidePolygon(roomvectors))
        {
            v1 *= 1f;
        }
        else
        {
            v1 *= -1f;

        }

        ms.wpm.position += v1.XYZ(1);
        ms.vertex1 += v1;
        ms.vertex2 += v1;
    }



    /// <summary>
    /// Returns the first other side at the chosen end (1 or 2) that DataManager lists as a wall of
    /// this room. It returns null when none qualifies or end is neither 1 nor 2.
    /// </summary>
    Map_Side GetNextSide(Map_Side side, Map_Side ms, int end)
    {
        if (end == 1)
        {
            foreach (Map_Side ns in ms.mapnode1.belongtos)
            {
                if (ns != side)
                {
                    if (DataManager.FindRoomWall(roomname, ns.wpm.id) != null)
                    {
                        return ns;
                    }
                }
            }
        }
        else if (end == 2)
        {
            foreach (Map_Side item2 in ms.mapnode2.belongtos)
            {
                if (item2 != side)
                {
                    if (DataManager.FindRoomWall(roomname, item2.wpm.id) != null)
                    {
                        return item2;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 能否得到平行的延长线
    /// </summary>
    /// <param name="v1"></param>
    /// <param name="v2"></param>
    /// <param name="other"></param>
    /// <returns></returns>
    bool IsCorner(Vector3 v1, Vector3 v2, Vector3 other)
    {
        other = other.XYZ(1);
        v1 = v1.XYZ(1);
        v2 = v2.XYZ(1);
        Vector3 vector = other;
        vector -= v1;
        vector = vector.normalized;
        // Adding the two unit directions gives the bisector of the angle at v1. A point 0.2 along
        // it falls inside the room when that angle opens into the room.
        vector = vector + (v2 - v1).normalized;

        return (vector * 0.2f + v1).IsInsidePolygon(roomvectors);
    }





    #region 变量，方法


    public void UpdateRoomData(string roomname)
    {
        GetRoomType();
        // The roomname parameter, not the field, picks the outline that is loaded.
        RenewRoomData(DataManager.GetRoomVectors(roomname));

        // Ceilings are rebuilt only for rooms that are neither KongDi nor DefaultSpace.
        if (roomtype != RoomsType.KongDi && roomtype != RoomsType.DefaultSpace)
        {
            RenewCeiling(roomvectors);
        }

        // The plan is created once and kept. Each update only renames it to the current house id.
        if(decorateplan == null)
        {
            decorateplan = new DecoratePlan(this);
        }
        

        decorateplan.planname = roommanager.housetype.houseid;
    }

    public void RenewRoomData(Vector3[] vectors)
    {
        roomvectors = vectors;

        roomsize = Common.GetSize(roomvectors);
        // The height always comes from HouseType.Height, replacing whatever GetSize gave for y.
        roomsize.y = HouseType.Height;
        roomcenter = Common.GetCenter(roomvectors);
    }

    internal void RenewCeiling(Vector3[] vectors)
    {
        // DecoratePlan.changplan is held false while the ceiling is built or re-initialised, and
        // set true afterwards.
        DecoratePlan.changplan = false;

        if (mceiling == null || mceiling.mceiling == null)
        {
            mceiling = new Ceiling(vectors, roomname);
        }
        else
        {
            mceiling.CeilingInit(vectors, roomname);
        }
        DecoratePlan.changplan = true;
    }

    internal void RenewFloor(Vector3[] vectors)
    {
        mfloor.FloorInit(vectors, roomname);
    }

    /// <summary>
    /// Floor, ceiling, room GameObject, the walls owning each wall face, and the fill lights are
    /// all destroyed. The lists themselves are emptied only by ClearList.
    /// </summary>
    public void Destroy()
    {
        if (mfloor != null)
        {
            mfloor.Destroy();
            mfloor = null;
        }

        if (mceiling != null)
        {
            mceiling.Destroy();
            mceiling = null;
        }
        GameObject.Destroy(room);

        foreach (var face in WallFaces)
        {
            face.ownwall.Destroy();
        }

        foreach (var light in Filllights)
        {
            GameObject.Destroy(light);
        }
        decorateplan = null;
    }

    /// <summary>
    /// 装修房间，包括地面，天花板，墙面
    /// </summary>
    /// <param name="roomid">房间ID</param>
    public void RoomDecorate(string roomid)
    {
        decorateplan.decorateangle = 0;
    }

    /// <summary>
    /// 一键装修
    /// </summary>
    public void OneKeyDecorate(string roomid, Vector2 roomsize)
    {
        isrenew = false;

        // AKeyDecorate is set before ClearDecorate; the floor tile and ceiling items read this
        // flag in DeleteItem.
        decorateplan.AKeyDecorate = true;
        ClearDecorate();
        // The 2D size maps to x and z, with the house height as y.
        samplesize = new Vector3(roomsize.x, HouseType.Height, roomsize.y);


    }

    public void DecorateRotate()
    {
        if (decorateplan.AKeyDecorate)
        {
            decorateplan.AKeyDecorate = false;
        }

        decorateplan.ChangedPlan (() => 
        {
            decorateplan.DecorateRotate();
        });

    }

    /// <summary>
    /// 清空饰品
    /// </summary>
    public void ClearDecorate()
    {
        // Room lights are cleared even when there is no plan yet.
        ISingleton<LightManager>.Instance.ClearRoomLight(roomname);

        if (decorateplan != null)
        {
            decorateplan.DeleteItems();
        }
    }

    // 清除列表数据
    internal void ClearList()
    {
        Sides.Clear();
        InSides.Clear();
        WallIds.Clear();
        WallFaces.Clear();
    }

    internal Transform FindChild(string name)
    {
        return room.transform.Find(name);
    }

    internal bool IsOutSide(Vector3 hitpoint)
    {
        return !Common.IsInsidePolygon(hitpoint, roomvectors);
    }

    /// <summary>
    /// 是否为本房间的墙体
    /// </summary>
    internal bool IsWallofRoom(string wallid)
    {
        foreach (var _wallid in WallIds)
        {
            if (_wallid == wallid)
            {
                return true;
            }
        }
        return false;
    }

    internal Area GetRoomMaxArea(bool renew)
    {
        // The rectangle is recomputed only when missing or when renew is true. Otherwise the
        // cached one is returned.
        if(maxrectarea == null || renew)
        {
            // The shared PolygonWithRect singleton must be given InSides before GetMaxRect, and
            // its result A then gets the room height.
            ISingleton<PolygonWithRect>.Instance.Init(InSides);
            ISingleton<PolygonWithRect>.Instance.GetMaxRect();
            ISingleton<PolygonWithRect>.Instance.A._size.y = HouseType.Height;

            if(maxrectarea == null)
            {
                maxrectarea = new Area();
            }

            // MemberwiseClone is shallow, so the cloned Area shares the V3A array of the
            // singleton's A.
            maxrectarea = ISingleton<PolygonWithRect>.Instance.A.Clone();
        }

        return maxrectarea;
    }

    internal void PreRenew()
    {
        isrenew = true;


        if(maxrectarea == null)
        {
            // Without a previous rectangle, a 3 by 3 area at the origin stands in as the old one.
            oldmaxrectarea = new Area(Vector3.zero, 3, 3);
        }
        else
        {
            oldmaxrectarea = maxrectarea;
        }
    }

    internal Vector3 GetRoomCenter(string name)
    {
        if (roomname == name)
        {
            return roomcenter;
        }

        return Vector3.zero;
    }

    internal WallFace FindFace(string wallid)
    {
        foreach (var face in WallFaces)
        {
            if (face.wallid == wallid)
            {
                return face;
            }
        }

        return null;
    }

    internal WallFace GetCloseWall(Vector3 v3)
    {
        // The query point is flattened to y = 0. Face centres keep their own y, so their height
        // still counts in the distance.
        v3 = new Vector3(v3.x, 0, v3.z);
        float minchange = 10000;
        float frontchange = 0;
        WallFace face = null;
        foreach (var item in WallFaces)
        {
            frontchange = Vector3.Distance(item.facecenter, v3);

            // Faces farther than 10000 are never picked, and with no faces the result is null.
            if (frontchange < minchange)
            {
                minchange = frontchange;
                face = item;
            }
        }

        return face;
    }

    internal void DrawRoomArea()
    {
        if(maxrectarea == null)
        {
            GetRoomMaxArea(false);
        }

        if (maxrectarea.V3A != null)
        {
            // Lines are drawn 3 units above the rectangle, on the room's GameObject.
            DrawLines.offset = new Vector3(0, 3, 0);
            maxrectarea.DrawRect(room.transform.gameObject);
        }
    }

    internal void DrawLine()
    {
        foreach (var side in InSides)
        {
            side.DrawSide();
        }
    }


    internal void Printfwallid()
    {
        foreach (var wallid in WallIds)
        {
            Debug.Log(wallid + ",");
        }
    }

    internal void EnableAddlight(bool enable)
    {
        foreach (var light in Filllights)
        {
            light.SetActive(enable);
        }
    }
    #endregion
}
[Serializable]
public class Area
{
    public Vector3 _center;
    public Vector3 _size;
    public Vector3[] V3A;
    public float _width = 0f;
    public float _height = 0f;
    public float _area;
    public Vector3 center { get { return _center; } }
    public Vector3 Size { get { return _size; } }

    public Area()
    {
    }

    /// <summary>
    /// The centre is read as plan coordinates, with its y moved into z and y zeroed. For example,
    /// (2, 5, 0) becomes (2, 0, 5).
    /// </summary>
    public Area(Vector3 center, float width, float height)
    {
        _center = center;
        _center.z = center.y;
        _center.y = 0;

        _size = new Vector3(width, 0, height);
        _width = width;
        _height = height;
        _area = width * height;
        GetVectors();
    }

    /// <summary>
    /// Keeps the centre unchanged; t only selects this overload.
    /// </summary>
    public Area(Vector3 center, float width, float height, int t)
    {
        _center = center;
        _size = new Vector3(width, 0, height);
        _width = width;
        _height = height;
        _area = width * height;
        GetVectors();
    }

    public Area Clone()
    {
        return (Area)MemberwiseClone();
    }

    void GetVectors()
    {

        V3A = new Vector3[4];

        // Corners go (-x,-z), (+x,-z), (+x,+z), (-x,+z) around the centre. For example, width 4
        // and height 2 at the origin give (-2,0,-1), (2,0,-1), (2,0,1), (-2,0,1).
        var temp = _size / 2;
        V3A[0] = new Vector3(-temp.x, temp.y, -temp.z) + _center;
        V3A[1] = new Vector3(temp.x, temp.y, -temp.z) + _center;
        V3A[2] = new Vector3(temp.x, temp.y, temp.z) + _center;
        V3A[3] = new Vector3(-temp.x, temp.y, temp.z) + _center;

    }

    public void DrawRect(GameObject attch)
    {
        if (attch != null)
        {
            if (attch.GetComponent<DrawLines>())
            {
                // Any existing DrawLines is removed right away, so the overload below adds a fresh
                // one with type 0.
                GameObject.DestroyImmediate(attch.GetComponent<DrawLines>());

            }
            DrawRect(V3A, attch);
        }
    }


    public void DrawRect(GameObject attch, int i)
    {
        // Reuses an existing DrawLines component, or adds one; i only selects this overload.
        DrawLines drawLines = attch.GetComponent<DrawLines>();
        if (drawLines == null)
            drawLines = attch.AddComponent<DrawLines>();

        drawLines.RectPoints(V3A);

    }

    void DrawRect(Vector3[] v3s, GameObject attch)
    {
        DrawLines _drawLines = attch.AddComponent<DrawLines>();
        _drawLines.type = 0;
        _drawLines.RectPoints(v3s);
    }
}
