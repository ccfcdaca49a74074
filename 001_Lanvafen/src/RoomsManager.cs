/*
 * Keeps the scene-side Room objects of one house in step with the room records of the current plan
 * held by DataManager. CreateRooms builds one Room per plan record, plus an outdoor room made from
 * the plan's outdoor record or, when there is none, with an empty id. For each room it rebuilds
 * the wall sides from housetype.mapsides, then refreshes area and reflection probes through
 * UpdateDecoratePlan. UpdateRoom repeats that for one id and then relinks the sides of every other
 * room. Unqualified Room is the scene-side type, while Lanvafen.MelvoVio.Models.Room is the plan's
 * data record; the two are matched by comparing Room.roomname with the record Id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;
using Lanvafen.MelvoVio.Models;
using Newtonsoft.Json.Linq;

public class RoomsManager 
{//室内空间块

    /// <summary>
    /// The outdoor room sits in this list too. Lookups, deletes and probe calls all find an entry
    /// by comparing its roomname with a plan room Id.
    /// </summary>
    public List<Room> Rooms;

    public HouseType housetype;
    public GameObject HouseFlag;

    public string curroom;

    public ReflectionProbeManager probesmanager;

    /// <summary>
    /// Floor of the outdoor room, set by CreateOutdoorRoom; each call overwrites it, so with two
    /// outdoor records the last one built wins.
    /// </summary>
    public GameObject defaultspacefloor;
    

    /// <summary>
    /// Leaves Rooms and probesmanager null, so the methods here that walk Rooms or touch probes
    /// need the HouseType constructor.
    /// </summary>
    public RoomsManager() { }
    public RoomsManager(HouseType _housetype)
    {
        housetype = _housetype;
        Rooms = new List<Room>();
        // The probe manager is handed this manager; every CreadeProbe and DeleteProbe call below
        // goes through it.
        probesmanager = new ReflectionProbeManager(this);
    }


    /// <summary>
    /// 保存所有房间
    /// </summary>
    public void SaveAs(string name)
    {
        // Only renames: each room's decorateplan gets the same planname, outdoor room included,
        // and nothing else is written here.
        foreach (var item in Rooms)
        {
            item.decorateplan.planname = name;

        }
    }
    /// <summary>
    /// 创建房型
    /// </summary>
    public void InitHouseRooms()
    {
        CreateRooms();
    }

    public void CreateRooms()
    {
        // Records whether the plan already had an outdoor record, so the fallback below adds an
        // outdoor room only when none was found.
        bool isoutdoor = false;
        // The outdoor entry is built by CreateOutdoorRoom, and UpdateRoomData then skips it by
        // name, so each saved room yields exactly one Room. CreateOutdoorRoom puts that entry back
        // into the plan's rooms, so the loop walks a copy of them.
        foreach (Lanvafen.MelvoVio.Models.Room r in DataManager.CurPlan.Rooms.ToArray())
        {
            if (r.Name == "室外空间")
            {
                CreateOutdoorRoom(r.Id);
                isoutdoor = true;
            }
            UpdateRoomData(r);
        }
        if (!isoutdoor)
        {
            // No outdoor record in the plan: the outdoor room is built with an empty id.
            CreateOutdoorRoom(string.Empty);
        }

        // Runs after the loop so every room exists and has its sides; the empty id selects the
        // all-rooms branch of UpdateDecoratePlan.
        UpdateDecoratePlan(string.Empty);
    }

    public void CreateRoom(string roomid)
    {
        // Adds without checking for an existing entry; UpdateRoomData calls it only after FindRoom
        // came back null.
        Vector3[] vectors = DataManager.GetRoomVectors(roomid);
        Rooms.Add(new Room(vectors, roomid, this));
    }
    public void CreateOutdoorRoom(string id)
    {
        // UnityEngine.Object's bool conversion is false for a destroyed object as well as for
        // null, so only a live floor is destroyed; the field is cleared so later checks see null.
        if (housetype.vfloor)
        {
            GameObject.DestroyImmediate(housetype.vfloor);
            housetype.vfloor = null;
        }

        // InitOutdoorRoom receives the plan's outdoor record id, or String.Empty when the plan has
        // none.
        Room room = new Room();
        room.InitOutdoorRoom(id, this);
        Rooms.Add(room);
        defaultspacefloor = room.mfloor.mfloor;
    }

   
 


    /// <summary>
    /// The room's own data, sides, area and probe are refreshed first; then UpdateSidesofRooms
    /// relinks every other room to the current housetype.mapsides.
    /// </summary>
    public void UpdateRoom(string roomid,int t)
    {
        UpdateRoom(roomid);
        UpdateSidesofRooms(roomid);
    }

    /// <summary>
    /// The record comes from DataManager.GetData("FindRoom"). A null record makes UpdateRoomData
    /// return, but UpdateDecoratePlan still runs and acts only if a Room with that id already
    /// exists.
    /// </summary>
    void UpdateRoom(string roomid)
    {
        UpdateRoomData((Lanvafen.MelvoVio.Models.Room)DataManager.GetData("FindRoom", roomid));
        UpdateDecoratePlan(roomid);
    }

  

    void UpdateRoomData(Lanvafen.MelvoVio.Models.Room mroom)
    {
        // Outdoor records never become ordinary rooms here; CreateOutdoorRoom handles them.
        if (mroom == null || mroom.Name == "室外空间") return;

        Room room = FindRoom(mroom.Id);

        // A record seen for the first time gets a Room. FindRoom then finds it only if the Room
        // that CreateRoom builds answers to that id through roomname.
        if (room == null )
        {
            CreateRoom(mroom.Id);
            room = FindRoom(mroom.Id);
        }

        // Isfirst is true when DataManager lists no items for the room (a count of 0) and false
        // once it has any. It is set before room.UpdateRoomData runs.
        if (DataManager.GetRoomItems(mroom.Id).Count==0)
        {
            room.Isfirst = true;
        }
        else
        {
            room.Isfirst = false;
        }

        room.UpdateRoomData(room.roomname);

        // Sides are rebuilt last, after the room's own data is refreshed.
        UpdateSidesofRoom(mroom, room);

    }

    /// <summary>
    /// Skips roomid because UpdateRoom has just rebuilt that room's sides through UpdateRoomData;
    /// every other room's record is fetched again by its roomname.
    /// </summary>
    void UpdateSidesofRooms(string roomid)
    {
        foreach (var room in Rooms)
        {
            if (room.roomname != roomid)
            {
                UpdateSidesofRoom((Lanvafen.MelvoVio.Models.Room)DataManager.GetData("FindRoom", room.roomname), room);
            }
        }
    }
    void UpdateSidesofRoom(Lanvafen.MelvoVio.Models.Room mroom, Room room)
    {
        room.ClearList();

      

        // Each wall surface is checked against every map side by wpm.id, so the cost grows as
        // walls × sides. Every side whose wpm.id equals a wall Id goes to RoomSides, and a wall Id
        // listed twice hands its side over twice.
        foreach (var wall in mroom.WallSurfaces)
        {
            foreach (var s in housetype.mapsides)
            {
                if (s.wpm.id == wall.Id)
                {
                    room.RoomSides(s);
                }
            }

        }

    }


    /// <summary>
    /// A non-empty id selects one room: PreRenew runs, then area and probe, with no roomtype check;
    /// an unknown id does nothing. String.Empty selects all rooms: DefaultSpace rooms are skipped,
    /// PreRenew is not called, and UpdateVersionData runs when DataManager.Version equals 1.
    /// </summary>
    public void UpdateDecoratePlan(string roomid)
    {
        if (roomid != string.Empty)
        {
            Room r = FindRoom(roomid);
            if (r != null)
            {
                r.PreRenew();
                r.GetRoomMaxArea(true);
                probesmanager.CreadeProbe(r);
            }
        }
        else
        {
            foreach (Room r in Rooms)
            {
                if (r.roomtype == RoomsType.DefaultSpace) continue;
                r.GetRoomMaxArea(true);
                probesmanager.CreadeProbe(r);
                if (DataManager.Version == 1)
                {
                    r.decorateplan.UpdateVersionData();
                }
            }
        }
    }

    public void RemoveRooms()
    {
        // Walks from the end so indices stay valid while DeleteRoom removes entries from Rooms.
        for (int i = Rooms.Count - 1; i >= 0; i--)
        {
            DeleteRoom(Rooms[i]);
        }

        // Destroys whatever the first pass left in the list, then empties it.
        for (int i = 0; i < Rooms.Count; i++)
        {
            Rooms[i].Destroy();
        }
        Rooms.Clear ();
        
    }
    /// <summary>
    /// Does nothing when no Room has that roomname. Otherwise the probe is deleted first, then the
    /// entry is removed from Rooms and destroyed.
    /// </summary>
    public void DeleteRoom(string roomid)
    {
        Room room = FindRoom(roomid);
        if (room != null)
        {
            probesmanager.DeleteProbe(roomid);

            Rooms.Remove(room);
            room.Destroy();
            room = null;
        }
    }
    public void DeleteRoom(Room room)
    {
        room.isdeleteroom = true;
        room.ClearDecorate();
        DeleteRoom(room.roomname);
        // Runs even when FindRoom found nothing under roomname, so the probe keyed by that name is
        // dropped either way.
        probesmanager.DeleteProbe(room.roomname);

    }

  
    /// <summary>
    /// Destroys and drops every room without the probe deletion and ClearDecorate that DeleteRoom
    /// performs.
    /// </summary>
    void ClearRooms()
    {
        foreach (var room in Rooms)
        {
            room.Destroy();
        }

        Rooms.Clear();
    }

    public void ChoiceRoom(string lassid, string curid)
    {
        // An empty curid leaves curroom as it was.
        if (curid != string.Empty)
        {
            curroom = curid;
        }
    }

    /// <summary>
    /// Returns the first Room whose roomname equals roomid, or null. String == compares exactly and
    /// is case-sensitive.
    /// </summary>
    public Room FindRoom(string roomid)
    {
        return Rooms.Find(room =>
        {
            return room.roomname == roomid;
        });
    }

    /// <summary>
    /// Returns the first room in list order whose roomvectors polygon contains the point, per
    /// Common.IsInsidePolygon. Where outlines overlap, the earlier-added room wins; returns null
    /// when none matches.
    /// </summary>
    public Room FindRoomByPoint(Vector3 point)
    {
        foreach (var room in Rooms)
        {
            if (Common.IsInsidePolygon(point, room.roomvectors))
            {
                return room;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first room, in list order, that reports owning the wall, or null.
    /// </summary>
    public Room FindRoomOfWall(string wallid)
    {
        foreach (var room in Rooms)
        {
            if (room.IsWallofRoom(wallid))
            {
                return room;
            }
        }
        return null;
    }



    /// <summary>
    /// Searches rooms in list order and returns the first face found under that name, or null.
    /// </summary>
    internal WallFace FindFace(string name)
    {
        foreach (var room in Rooms)
        {
            var wallface = room.FindFace(name);
            if (wallface != null)
                return wallface;

        }
        return null;
    }
    /// <summary>
    /// Depth-first search from map_Node back to orinode that never steps straight back over the
    /// side it arrived on (nside) nor into a node it has already entered (visited), so a cycle
    /// that never reaches orinode ends the branch. The side ids come out in reverse order, the
    /// last side taken first.
    /// </summary>
    List<int> GetMinPath(Map_Node map_Node, Map_Node orinode, int nside, HashSet<Map_Node> visited = null)
    {
        // The same set is passed down every branch, so a node entered in a failed branch is not
        // entered again from a sibling; callers leave it null to start fresh.
        visited = visited ?? new HashSet<Map_Node>();
        if (!visited.Add(map_Node)) { return null; }
        Map_Side[] sides = map_Node.belongtos.ToArray();
        for (int i = 0; i < sides.Length; i++)
        {
            // A side that closes the loop at once wins before any recursion. With sides 5, 7 and 9
            // here, nside 5, and side 7 ending at orinode, the result is [7] and side 9 is never
            // explored.
            if (sides[i].sideid != nside && sides[i].GetNextNode(map_Node) == orinode)
            {
                List<int> sideslist = new List<int>();
                sideslist.Add(sides[i].sideid);
                return sideslist;
            }
        }


        for (int i = 0; i < sides.Length; i++)
        {
            if (sides[i].sideid != nside)
            {
                List<int> sideslist = GetMinPath(sides[i].GetNextNode(map_Node), orinode, sides[i].sideid, visited);
                if (sideslist != null)
                {
                    // The side taken here is appended after the deeper ones: if this node took
                    // side 3 to a node that returned [7], the result is [7, 3].
                    sideslist.Add(sides[i].sideid);

                    return sideslist;
                }
            }
        }
        // Null when no side leads back, which includes a node whose only side is nside.
        return null;
    }

    /// <summary>
    /// Collects each wall's wallposition and hands the array to Common.GetCenter; the result, empty
    /// input included, is whatever that helper returns.
    /// </summary>
    Vector3 GetCenter(WALL[] _walls)
    {
        Vector3[] wallpos = new Vector3[_walls.Length];
        for (int i = 0; i < _walls.Length; i++)
        {
            wallpos[i] = _walls[i].wallposition;
        }

        return Common.GetCenter(wallpos);
    }

    List<Map_Node> GetMinPathBFS(Graph<Map_Node> graph, Map_Node orinode, Map_Node decnode, int nside)
    {
        // Visited flags live on the nodes and persist between searches, so they are cleared for
        // every node in graph.items first. orinode is searched only if this clears its flag, which
        // holds when it belongs to the graph.
        foreach (var item in graph.items)
        {
            item.data.visited = false;
        }

        List<Map_Node> sideslist = new List<Map_Node>();
        // A List used as a FIFO queue: each removal from index 0 shifts the remaining entries.
        List<Map_Node> Queue = new List<Map_Node>();

        if (!orinode.visited)
        {
            Queue.Add(orinode);

            while (Queue.Count != 0)
            {
                Map_Node curnode = Queue[0];
                Queue.Remove(curnode);
                // Nodes are marked when taken off the queue, not when added, so one node can be
                // queued more than once before it is reached; its front then holds the last node
                // that queued it.
                curnode.visited = true;

                // On reaching decnode, the front links are walked back to orinode, listing the
                // target first: for the path O–A–D the result is [D, A, O].
                if (curnode == decnode)
                {
                    while (curnode != orinode)
                    {
                        sideslist.Add(curnode);
                        curnode = curnode.front;
                    }

                    sideslist.Add(orinode);
                    return sideslist;
                }

                Map_Side[] sides = curnode.belongtos.ToArray();
                for (int j = 0; j < sides.Length; j++)
                {
                    // Any side with id nside is skipped at every node, not only at orinode.
                    if (sides[j].sideid != nside)
                    {
                        Map_Node node = sides[j].GetNextNode(curnode);
                        if (!node.visited)
                        {
                            node.front = curnode;
                            Queue.Add(node);
                        }
                    }
                }
            }

        }

        // Empty when decnode is never reached.
        return sideslist;
    }


    /// <summary>
    /// True when some room has the same node count and contains every node of _newroom. Node order
    /// and starting point are ignored, so [a, b, c] matches a room stored as [c, a, b].
    /// </summary>
    bool IsContain(Map_Node[] _newroom)
    {
        bool isgetroom = false;

        foreach (var room in Rooms)
        {
            Map_Node[] nodearray = room.roomnodes;
            if (nodearray.Length == _newroom.Length)
            {
                List<Map_Node> currrom = new List<Map_Node>();
                currrom.AddRange(nodearray);

                List<Map_Node> newrom = new List<Map_Node>();
                newrom.AddRange(_newroom);

                if (IsContain(currrom, newrom))
                {
                    return true;
                }
            }
        }

        return isgetroom;
    }

    /// <summary>
    /// One-way containment: every node of newroom must be in curroom. An empty newroom gives true,
    /// and repeats are not counted, so [a, a, b] passes against [a, b, c].
    /// </summary>
    bool IsContain(List<Map_Node> curroom, List<Map_Node> newroom)
    {
        foreach (var node in newroom)
        {
            if (!curroom.Contains(node))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Remembers the room whose added lights were last switched on; it starts null, so the first
    /// CloseAddlights call always acts.
    /// </summary>
    Room curroom1;
    internal void CloseAddlights(Room room)
    {
        // Repeated calls with the same room do nothing, so rooms added after the last switch are
        // left as they are until a different room is passed.
        if (curroom1 != room)
        {
            room.EnableAddlight(true);
            curroom1 = room;
            foreach (var r in Rooms)
            {
                if (r != room)
                {
                    r.EnableAddlight(false);
                }
            }
        }
    }
}

/// <summary>
/// Three delegates share the name AProc and differ only in type-parameter count, which C# allows.
/// </summary>
public delegate void AProc();
public delegate void AProc<T>(T t);
public delegate void AProc<U, V>(U u, V v);
public enum AccessLevel
{
    None,
    General,
    Designer,
    Enterprise,
}
public enum AlignType
{
    AlignLeft,
    AlignCenter,
    AlignRight,
    AlignTop,
    AlignMiddle,
    AlignBottom,
    DistributeHorizontally,
    DistributeVertically
}
public enum AreaState
{
    floor,
    ceiling,
    wall,
}
public enum AssetAccessLevel
{
    /// <summary>
    /// Explicit values keep the stored numbers fixed even if members are reordered.
    /// </summary>
    Private = 0,
    Public = 1,
    Copyable = 2,
}
public enum AssetStatus
{
    None,
    Syncing,
    Synced,
    StartDownload,
    Downloading,
    Loading,
    Failed,
    Ready,
    Dirty
}
public enum AssetType
{
    None,
    Model,
    Texture,
    Paving,
    Group,
    Combine,
    Polygon,
    Material,
    RawAsset,
}
public enum AssistPlaneType
{
    Floor,
    Wall,
    Celling,
}
public enum AttachFace
{
    None,
    Forward,
    Back,
    Left,
    Right,
    Up,
    Down
}
public enum AttachLayer
{
    /// <summary>
    /// Values follow declared order from DM = 0 to Other = 12, so inserting a member shifts every
    /// later number.
    /// </summary>
    DM = 0,//地面 
    QM,//墙面
    MD,//门洞
    CK,//窗口
    DD,//顶壁
    TJ,//踢脚
    DJ,//吊顶
    CL,//层类
    YT,//阳台
    CT,//厨灶
    PJ,//平顶
    PT,//派件类
    Other, //其他系统
}
public enum Axis
{
    None,
    X,
    Y,
    Z,
    Any,
}

/// <summary>
/// Each member is a distinct power of two, so behaviours combine with |: Remove | Rotate is 3, and
/// HasFlag(Behaviour.Rotate) on that value is true.
/// </summary>
[Flags]
public enum Behaviour
{
    None = 0,
    Remove = 1,//删除
    Rotate = 2,//旋转
    Face = 4,//重铺
    Mirroring = 8,//镜像
    Replace = 16,//替换
    Copy = 32,//复制
    Switch = 64,//切换
    Panoramic = 128,//全景
    Buy = 256,//购买
    More = 512,//更多
    Scale = 1024,//缩放
    Light = 2048,//光照
    Trans = 4096,//透明
    Paving = 8192,//铺贴
    Group = 16384,//组合
    UnGroup = 32768,//拆分
    ChangeStyle = 65536,//更换材质
    AddOns = 131072,//附件
    ChangeAddOnsStyle = 262144,//更换附件材质
    Cancel = 524288,//取消选择
    Favorite = 1048576,//收藏
    Modeling = 2097152,//造型工具
    SizeLine = 4194304,//尺寸线
    CoordinateXYZ = 8388608,//FBX中心点XYZ坐标
}

public enum BehaviourTarget
{
    None,
    Object,
    DoorWindow,
    Texture,
    Light,
    Skirting,
    DrawHouse,
    Decerate,
    Group,
    MultipleChoice,
    Modeling
}



public enum BlendMode
{
    Opaque = 0,
    Cutout = 1,
    Fade = 2,
    Transparent = 3,
}
public enum BooleanType
{
    Union, Subtract, Intersection
}
public enum CameraView
{
    None,
    LayoutView,
    BirdView,
    RoamingView,
    TopView,
    BottomView,
    FrontView,
    BackView,
    LeftView,
    RightView,
    GoodsView,
    PavingView,
    VRView,
    ModelEditorView,
    SampleRoomView,
    SampleRoomVRView,
    RecordView,
    PanoramaView,
    ModelEditRoamingView,
    BlankView,
    ScreenShotView,
}
public enum ConstraintState
{
    UnCheck,
    Check,
    NotAll
}
enum DataLoadState
{
    None,
    Start,
    Loading,
    fail,
    readed,
}
public enum DetachType
{
    ToObject,
    ToSubmesh,
}
public enum Direction
{
    Honrizontal,
    Vertical
}
public enum DoorwayType
{
    /// <summary>
    /// Door kinds take 0–3 and window kinds 10–13, so every value below 10 is a door kind and every
    /// value from 10 up is a window kind.
    /// </summary>
    单开门 = 0,
    双开门 = 1,
    移门 = 2,
    门洞 = 3,
    普通窗 = 10,
    落地窗 = 11,
    飘窗 = 12,
    窗洞 = 13
}
public enum DrawAreaState
{
    none,
    drawline,
    drawrect,
    drawcircle,
    dragpoint,
    dragline,
    dragrect,
    dragTile
}

public enum DrawState
{
    none,
    drawline,
    drawrect,
    dragpoint,
    dragline,
    dragwidget,
    dragRect,
    dragStructuralPart
}

public enum EditType
{
    Edit,
    EditCopy,
    EditCopySave,
}
public enum EditorState
{
    none,
    drawing,
    drawExtrude,
    drawRect,
    drawCircle,
    objEditor,
    pointEditor,
    edgeEditor,
    faceEditor,
    draging,
    extrude,
    shrink,
    boolean_Intersection,
    boolean_Subtract,
    boolean_Union,
    multiple,
    drawArea,
    drawAreaRect,
    drawAreaCircle
}
public enum ElementType
{
    None, TV, Lighting, Other
}

public delegate void EndInputFieldEditHandler(string name, Vector3 scale);
public enum EnumSlideDirection
{
    Left,
    Right
}
public enum ExplainTypeEnum
{
    None,
    MainTex,//基贴图
    MetallicGlossMap,//金属度
    SpecGlossMap,//光泽
    BumpMap,//法线贴图
    OcclusionMap,//遮挡贴图
    EmissionMap,//自发光
    DetailAlbedoMap,
    DetailNormalMap,//细节法线
    ParallaxMap,//视差贴图
}
public enum FaceDirection
{
    None,
    Forward,
    Left,
    Back,
    Right,
    Up,
    Down,
}
public delegate void FinishedCallback(string path);
public enum Foundmode
{
    drag,
    default1,
    copy,
    replace,
    read,
    redoundo
}
public delegate void GlobleCallBack();
public enum HTTPStatus
{
    /// <summary>
    /// Success is another name for OK, both 0, so a switch cannot list both as case labels.
    /// </summary>
    OK, Error, Abort, Success = OK
}
public delegate void HighlightingEventHandler(bool state, bool zWrite);
public enum HotKeyType
{
    Undo,
    Redo,
    BatchWall,
    Copy,
    RightClick,

}
public enum HydropowerAssetType
{
    None,
    StrongElectricBox,
    WeakElectricBox,
    WeakElectricSocket,
    SmallPowerSocket,
    HighPowerSocket,
    SwitchPanel,
    ColdWaterPort,
    HotWaterPort,
    WaterIntake,
    Heater,
    Lamp
}
public interface IAnimationbility
{
    GameObject animob { get; set; }
    void PlayEnd();
}

public interface IBoundsArea
{
    Area area { get; set; }
    void InitBounds(Vector3 pos);
}
public interface ICommand
{
    void ExecuteCommand();
}
interface IConfigManager 
{
    Dictionary<string, string> AppSetting { get; }

    int GetAppSettingMaxNumber();
}

public interface IControlView
{
    void Open(params object[] args);
    void Close();
    void Refresh();
}
public interface IDoorBelongto
{
    string doorwayid { get; set; }

}
public interface IEnableHidden
{
    void Show();
    void Hide();
}
public interface IGUIControl
{
    void PassValue(params object[] args);
}
public interface IItemCreator
{
    void Begin();
}


public interface IReplaceable
{
    void Replace(DecorateItem olditem);
    DecorateItem GetOldItem(DecorateItem dite);
}

public interface IResizeObject
{
    GameObject gameObject { get; }
    void SetWidth();
    void ToMin();
    void ToMax();
    void HideOrShow();
}

public interface IScrollView
{
    int GetFirstLoadCount();
    int GetBottomLoadCount();
    int GetTopLoadCount();
    int GetFirstTotalCount();
}
public interface ISelect
{
    void UnSelect();
    void Select();
}
public interface IStep
{

    bool Keyframe();
    void Rollback();
    void Forward();
}
public interface ITransenable
{
    /// <summary>
    /// 切换视角触发
    /// </summary>
    void TransProc();



    WELDAREX.Extand.GameobjectKeepoutBehavious Objout { get;set; }

}
public interface IUIBehaviour
{
    void Show(Action callback = null);

    void Animation(Action callback = null);

    void Hide(Action callback = null);

    void Active(bool active);
}
public interface IUndoRedoCommand
{


    void UnExecuteCommand();
    void ReExecuteCommand();
}
public enum ImageSizeType
{
    HD,
    /// <summary>
    /// The leading underscore is needed because a C# identifier cannot begin with a digit.
    /// </summary>
    _2K,
    _4K,
    _8K,
    _512,
}

public delegate void InputClickEvent();

enum InputState
{
    Click,
    Click2,
    RightClick,
    DoubleClick,
    Hold,
    ClickUpLeft,
    ClickUpRight,
    Station,
    None

}
public enum ItemType
{
    it_floortile, it_hungceiling, it_wallpaper,

    //饰品
    im_jiaju, im_door, im_window, im_ceiling, im_walldecor, im_skirting, im_shadehorn,
    //地砖/石材
    it_pinghua,

    //硬装配件
    im_fittings,
    //水电产品
    im_surface,
    //no item is created with these two; the checks that name them never match
    im_model, im_normal

}
public enum LauguageType
{
    Chinese,
    English,
    ChineseTraditional,
    Cantonese,
    Japanese,
    Korean,
    Spanish,
    French,
    Thai,
    Arabic,
    Russian,
    Portuguese,
    German,
    Italian,
    Greek,
    Dutch,
    Polish,
    Bulgarian,
    Estonia,
    Danish,
    Finnish,
    Czech,
    Romanian,
    Slovenia,
    Swedish,
    Hungarian,
    Vietnamese
}
public enum LibraryType
{
    Goods, Material, Paving, Shape, General, PlanAsset
}

struct Line
{
    public int lineStartIndex;
    public int lineEndIndex;
    public string strackIndex;
}
public enum LineClassification
{
    COLLINEAR,
    LINES_INTERSECT,
    SEGMENTS_INTERSECT,
    A_BISECTS_B,
    B_BISECTS_A,
    PARALELL
}
public enum LineState
{
    Mid, Inner, Outer
}
public enum LoftingState
{
    none,
    drawArea,
    drawAreaRect,
    drawAreaCircle,
    dragArea,
    dragline,
    dragpoint
}



public enum ModelAttachType
{
    None,
    Celling,
    Floor,
    Wall
}
public enum ObjBehaviour
{
    /// <summary>
    /// Plain sequential numbers, not flags: Remove is 1 and ChangeStyle 17, Modelling jumps to 22,
    /// and the members after it run 23 through 28. These numbers therefore differ from the
    /// Behaviour flag values.
    /// </summary>
    None, Remove, Rotate, Face, Mirror, Replace, Copy, Switch, Closeup, Buy, More, Scale, Light, Trans, Paving, Group, UnGroup, ChangeStyle, Addon, ChangeAddOnsStyle, Modelling = 22, SizeLine, CoordinateXYZ, Create, Save, Undo, ChangeRoom
}

public delegate void ObjectBehaviour<T>(Behaviour behaviour, T result);
public delegate void OneCallBack(GameObject o);
public enum PanoramaLayoutType
{
    Equirectangular,
    HorizontalCross,
    SixSided,
    Compact
}

public enum PanoramaSizeType
{
    _3K,
    _6K,
    _12K
}
public enum PlaceHolderType
{
    X1x1, X4x3, X16x9
}
[Flags]
public enum PlanBehaviour
{
    /// <summary>
    /// Distinct powers of two like Behaviour, so Save | Undo is 3.
    /// </summary>
    None = 0,
    Save = 1,//存
    Undo = 2,//撤销
    Redo = 4, //重做
    Drawfrom = 8,//绘制户型
    Visible = 16,//显示/隐藏
    Clear = 32,//清空
    Fullscreen = 64,//全屏
}
/// <summary>
/// Shares its name with the flags enum above; generic arity keeps them apart, so
/// PlanBehaviour&lt;T&gt; is this delegate and plain PlanBehaviour is the enum.
/// </summary>
public delegate void PlanBehaviour<T>(PlanBehaviour behaviour, T result);
public enum PointClassification
{
    ON_LINE,
    LEFT_SIDE,
    RIGHT_SIDE,
}
public enum PolyModelEventType
{
    boolean_Union,
    boolean_Intersection,
    boolean_Subtract,
    Ruler,
    AllShow,
    Shrink,
    Copy,
    Hide,
    Lock,
    Delete
}
public enum PolygonType
{
    /// <summary>
    /// Builder and Lofting take 0 and 1, the same values as Custom and Cube, so the numbers alone
    /// do not tell these names apart.
    /// </summary>
    Builder, Lofting,
    // Shape codes kept in LowPoly.Type (see LowPoly.LowPolyType): primitives below 100, 0 being a
    // saved custom mesh; lofts from 100 on, as BuiderModelController's numeric cases read them.
    Custom = 0, Cube, Stair, Prism, Cylinder, Pipe, Cone, Arch, Icosphere, Torus, Plylinder = Cylinder, Sphere = Icosphere,
    /// <summary>
    /// The loft base is 100 and the rectangle 101; templates one to five take 201 through 601 in
    /// steps of 100, and the custom template takes 999.
    /// </summary>
    LoftBase8000 = 100, LoftingRect = 101, LoftingTemplet1 = 201, LoftingTemplet2 = 301, LoftingTemplet3 = 401,
    LoftingTemplet4 = 501, LoftingTemplet5 = 601, LoftingTempletCuston = 999
}
[Serializable]
public enum PostionType
{
    Up, Down, Left, Right
}
public enum Priority
{
    Normal,
    High,
    Aborted
}
public enum PromptType
{
    prompt,
    warn,
    error
}

public enum Quality
{
    None,
    Low,
    Medium,
    High,
    VeryHigh
}
public enum RawImageFlag
{
    None, Goods, Plan, Avatar, banner, lacunch, HomeLogo, Picture, CopyPic, Paving,
    //插座图标
    ModelBase
}
public enum RecordModel
{
    GPU, CPU
}
public enum RecordStation
{
    None,
    Editting,
    Preview,
    Record
}
public enum RedoState
{
    None, // the revoke or recovery is revoke pump.

    Revoke, // the revoke or recovery is revoke.

    Recovery, // the revoke or recovery is recovery.
}
public enum RenderType
{
    Map, Model
}
public enum ResType
{
    None,
    Texture,
    /// <summary>
    /// None is 0, Texture 1, and Model is pinned to 11, leaving 2–10 without a member.
    /// </summary>
    Model = 11
}
public struct RoomParameter
{
    public string RoomType;//roomtype
    public float RoomArea;//sectionArea
    public Vector3 RoomCenter;//roomposition
    public float Roomlenth;//lenth
    public float Roomwidth;//width
    public float RoomToward;//toward
}

public enum RoomsType
{
    KeTing,
    ChanTing,
    ZhuWo,
    CiWo,
    ShuFang,
    ChuFang,
    WeiShenJian,
    YanTai,
    KongDi,
    /// <summary>
    /// The all-rooms branch of RoomsManager.UpdateDecoratePlan skips rooms of this type.
    /// </summary>
    DefaultSpace,
}

public enum SelectType
{
    move,
    rotate,
    scale,
    none
}
[Serializable]
public enum ShowType
{
    /// <summary>
    /// OnClick is another name for Click, both 0.
    /// </summary>
    Click, Auto, Invok, InOut, None, OnClick = Click
}
public enum SizeLineType
{
    None, CenterLine, OutsideLine
}

public delegate void SwitchCameraView(CameraView lastView, CameraView currentView);

public enum Tabpage
{
    None,
    Home,//首页
    PlanDesign,//方案设计
    PlanList,//展厅
    ModelLibrary,//模型库
    Gallery,//灵感
    SampleRoom,//全屋配装
    Web//社区
}

enum TextHorizontalAlign
{
    left,
    center,
    right = 1
}
enum TextVerticalAlign
{
    baseline,
    bottom,
    center,
    top
}

public enum TextureType
{
    None,
    MainTex,//基贴图
    MetallicGlossMap,//金属度
    SpecGlossMap,//光泽
    BumpMap,//法线贴图
    OcclusionMap,//遮挡贴图
    EmissionMap,//自发光
    DetailAlbedoMap,
    DetailNormalMap,//细节法线
    ParallaxMap,//视差贴图

}
[Serializable]
public enum TipsType
{
    Tips, Warning, Error
}


public enum TransformSpace
{
    Global, Local
}
public enum TransformType
{
    Move, Rotate, Scale
}
public enum UIAnchor
{
    /// <summary>
    /// Values 0–8 form a three-by-three grid read row by row, top to bottom and left to right;
    /// values 9–15 are stretch anchors.
    /// </summary>
    Top_Left = 0,
    Top_Up = 1,
    Top_Right = 2,
    Mid_Lef = 3,
    Mid_Mid = 4,
    Mid_Right = 5,
    Buttom_Left = 6,
    Button_Mid = 7,
    Button_Right = 8,
    Stretch_Left = 9,

    Streach_Verticel = 10,


    Streach_Right = 11,


    Streach_Top = 12,


    Streach_Honrizontal = 13,


    Streach_Button = 14,

    Streach = 15,
}
public enum UIDepth
{
    None,
    Back,
    Middle,
    Forward,
    Insert,
    LastDepth
}
public enum UILayer
{
    Back,
    Middle,
    Forward,
    Top
}
public enum UIType
{
    None,


    BgView,
    FileBrowserView, //文件浏览器界面
    PhotoEditorView, //编辑图片菜单界面
    CaptureEditorView, //编辑图片界面
    HomeView,       //首页界面
    RichHomeView,      //富头像首页界面
    HomeLoginView,   //登录界面
    NormalLoginView,  //非登录状态首页界面
    HomeRegisterView, //注册界面
    NormalRegisterView,//非登录状态注册界面
    SearchView,     //搜索界面
    MainView,       //方案广场
    DrawView,       //绘制户型菜单
    DecorateSortView,   //装修产品分类列表
    DecorateGoodsView,  //装修产品列表界面
    MiniView,       //迷你模式
    PurePersonalView, //个人主页
    MyDesignView,   //我的方案
    DesignEditorView,//编辑方案界
    MyInfoView,     //个人信息界面
    SetAvatarView,  //设置头像
    SetNameView,    //设置名字
    SetPhoneView,   //设置手机号
    SetEmailView,   //设置邮箱
    SetVerifyView,  //设置个性签名
    EditPersonalView,//修改个人信息
    CompanyView,    //企业信息界面
    AddProductionView,//添加产品界面
    LaunchView,     //启动界面
    FurnitureEditView,//家具商品编辑界面
    LightingControlView,//灯光界面
    GoodsControlView,   //商品选中时操作界面
    TextureControlView,   //商品选中时操作界面
    BuyControlView,   //商品选中时操作界面
    MenuDecorateView, //设计菜单界面
    VRDecorateView, //VR模式菜单界面
    SetPasswordView,  //设置密码
    AuthenticationView,//设置实名认证界面
    PictureGallerysView,//图集界面
    PictureGallerysItemView,//图集内物件界面
    MyGoodView, //我的收藏界面
    MoneyView,  //余额界面
    SettingView,//设置界面
    FeedbackView,//意见反馈界面
    FindDesignView, //户型设计
    PlottingScaleView,//作图比例寸尺界面
    PlottingTableScaleView,//作图比例对照表界面
    DesignInfoView,//方案信息界面
    ServerContentView,//服务条款界面
    EstatesView,//楼盘界面
    SetSunView,//设置楼层
    SetFloorHeightView,//设置楼高
    GuideView,//方案设计新手引导界面
    BrandManagerView,//从业认证界面
    BrandApplyView,//认证申请界面
    CreateBrandView,//创建品牌界面
    PanoramaTipsView,//全景图提示界面
    ThreeDHouseTypeImage,//户型图或VR图
    InfoHandleView,//资料处理界面
    TagManagerView,//标签管理界面
    DecorationListView,//装修清单
    RoomDecoDetailView,//单个户型装修详情界面
    EditPlanView,
    PersonalHomeView, //个人主页
    NewMyDesignView,   //我的设计
    NewRecycleBinView,//回收站
    FilterView,//筛选界面
    FilterIIView,//筛选界面(4112类型是户型平铺）
    ThumbSortingView,//缩略图分类界面
    UploadModelView,
    UploadResourceView,
    EditModelView,  //模型编辑界面
    CropToolView,   //图片裁剪工具
    NewRichHomeView,    //新富头像首页界面
    HomeModifyView,     //首页信息修改界面
    NewPurePersonalView,//新个人主页面
    Web,//社区
    NewBottomView,//新底部菜单栏
    NewEstatesView,
    NewLayoutWorksView,   //新的作品界面,
    NewFindDesignView,
    NewTagView,
    NewMainView, //新的方案库界面
    NewMiniView, //新迷你模式
    NewDecorateSortView,
    JoinToolView,//组装编辑界面
    JoinGoodsView,//组装界面
    MaterialEditorView,//材质面板
    ToolsView,//工具
    ModelDisplayView,//模型展示
    CameraNavView,//相机导航
    SampleRoomView,//样板房
    ReplaceGoodsView,//替换商品
    SelectTypeView,//设计平台（真实／绘制 ）
    LightingShowView,//灯管预览
    EnvironmentSettingView,//环境编辑
    CameraSettingView,//相机编辑
    LightManageView,//灯光管理界面
    LightingInfoView,//灯光信息
    PictureAdjustView, // 图片调整
    ShortcutKeyView, // 快捷键说明
    ReleaseNotesView, // 更新说明
    CheckForUpdateView, // 版本更新
    RecordVideoView, // 录制视频
    LanguageEntryView, // 语言版权切换入口界面
    MultiLanguageView, // 语言切换
    CommentView, // 评论界面1
    PlanEffectView, // 商品效果界面
    UploadPnaPictureView, // 图片上传的控制界面
    PmaBrowserView, // 文件浏览器界面
    ModelToolView, //  模型场景工具栏
    ModelOperationView, // 模型操作面板
    MaterialLibraryView, // 材质库面板
    RenderOutputView, // 渲染输出面板
    ModelEditView, //模型编辑面板
    ModelStyleEditView,//模型样式面板
    MatSettingView, // 材质参数设置界面
    MatEditView, // 材质参数编辑界面
    DynamicElementView, // 动态元素操作
    AdjustOrientationView, // 调整朝向界面
    MaterialModuleView, // 材质包模块列表界面
    CeilingOperationView, // 天花操控界面
    CeilingProfileParamView, // 吊顶长度界面
    HollowOutMaskView,// 镂空遮罩的编辑界面
    HouseBoxView,//问题按钮
    CustonDrawLineView,//定制墙界面
    DynamicShowView,//动态展示display界面
    WallInfoView,//墙信息界面
    DecorateView,//装修
    WaterAndElectricityView,//水电按钮
    WaterElectricityLibraryView,//水电库界面
    SignInView,//签到
    MyBagView,//我的背包
    PlanLoadingView,//方案加载界面
    MessageShareView,//消息分享界面
    CADPreview,//CAD图预览
    SpaceCapacityView, //空间容量提示界面
    QrCodeView, //二维码界面
    ScreenShotView, //截图界面
    DecorateControlView, //装修商品界面
    DisplayView//宣传界面
}
public enum ViewState
{
    None,
    VLayoutView,
    VOverlook,
    VFspView,
    VTopView,
    VBottomView,
    /// <summary>
    /// Pinned to 10; the members after it take 11–14, VRecordView is pinned to 16, and 5–9 and 15
    /// have no member.
    /// </summary>
    VCloseUpView = 10,
    VPavingView,
    VVrView,
    VMobileView,
    VFirInterface,
    VRecordView = 16

}
public enum WallFaceType
{
    FR,
    BK
}
public struct WallParameter
{
    public string id;
    public WallType type;
    public Vector3 position;
    public float angle;
    public float length;
    public float width;
    public float height;
    public string closewallid;
    /// <summary>
    /// A reference held in a struct: copies of a WallParameter share one list, and
    /// default(WallParameter) leaves it null.
    /// </summary>
    public List<House.Wall.DoorFrame> doorways;
}
public enum WallType
{
    Wall,
    WallMain,
    WallShort,
}
public enum animcalltype
{
    auto, entrigger, call
}

public enum animmode
{
    once = 0,
    loop = 1,
    pingpang = 2

}
