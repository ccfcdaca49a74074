using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using PlanRoom = Lanvafen.MelvoVio.Models.Room;
using Wall = Lanvafen.MelvoVio.Models.Wall;

/// <summary>
/// The plan's rooms as the water-and-electricity tool routes through them, built from the current
/// plan (HousePlanHelper.Plan) by RefreshRooms: each room's inner wall faces in ring order, the door
/// holes in them (doors only; windows are no way through), and the water and electricity fittings
/// of the plan's goods, sorted onto the ceiling or onto the nearest wall face of their room. Also
/// holds the plan's wiring settings (HydropowerConfig).
/// </summary>
public static class HydropowerHelper
{
    /// <summary>
    /// Wall thickness used when a plan wall has none.
    /// </summary>
    public const float DefaultWallThickness = 0.24f;

    /// <summary>
    /// Openings whose sill is higher than this are windows, not doors.
    /// </summary>
    public const float MaxDoorSill = 0.05f;

    /// <summary>
    /// Parent of the stand-in objects made for fittings whose 3D model is not in the scene.
    /// </summary>
    public const string StandInRootName = "HydropowerAssets";

    private static List<HydropowerRoom> rooms;
    private static Dictionary<string, HydropowerRoom> roomDict;
    private static HousePlan builtFrom;
    private static int builtSignature;
    private static HydropowerConfig noPlanConfig;
    private static readonly Dictionary<string, GameObject> standIns = new Dictionary<string, GameObject>();

    /// <summary>
    /// The plan's wiring settings; a plan without them gets new empty settings. Without a plan a
    /// config of its own is kept, so the tool never reads null.
    /// </summary>
    public static HydropowerConfig HydropowerConfig
    {
        get
        {
            HousePlan plan = HousePlanHelper.Plan;
            if (plan == null)
            {
                if (noPlanConfig == null)
                {
                    noPlanConfig = new HydropowerConfig();
                }
                return noPlanConfig;
            }
            if (plan.HydropowerConfig == null)
            {
                plan.HydropowerConfig = new HydropowerConfig();
            }
            // Older plans may hold the config with some lists missing.
            if (plan.HydropowerConfig.LampIdSwithsId == null) plan.HydropowerConfig.LampIdSwithsId = new List<LampSwiths>();
            if (plan.HydropowerConfig.ModelVectors == null) plan.HydropowerConfig.ModelVectors = new List<ModelWireVectors>();
            if (plan.HydropowerConfig.AllModelVectors == null) plan.HydropowerConfig.AllModelVectors = new List<WireIVector2>();
            return plan.HydropowerConfig;
        }
    }

    /// <summary>
    /// The rooms in plan order. Built on first use, and again by RefreshRooms, when another plan
    /// has become current or when the plan has changed.
    /// </summary>
    public static List<HydropowerRoom> Rooms
    {
        get
        {
            EnsureRooms();
            return rooms;
        }
    }

    /// <summary>
    /// The rooms by plan room id.
    /// </summary>
    public static Dictionary<string, HydropowerRoom> idRoomDict
    {
        get
        {
            EnsureRooms();
            return roomDict;
        }
    }

    /// <summary>
    /// The fittings mounted on the wall face with this id; an empty list for an unknown id.
    /// </summary>
    public static List<HydropowerAsset> GetHydropowerAssets(string wallId)
    {
        List<HydropowerAsset> result = new List<HydropowerAsset>();
        if (string.IsNullOrEmpty(wallId))
        {
            return result;
        }
        foreach (HydropowerRoom room in Rooms)
        {
            List<HydropowerAsset> onWall;
            if (room.WallAssets.TryGetValue(wallId, out onWall))
            {
                result.AddRange(onWall);
            }
        }
        return result;
    }

    /// <summary>
    /// Rebuilds the rooms, walls, door holes and fittings from the current plan.
    /// </summary>
    public static void RefreshRooms()
    {
        rooms = new List<HydropowerRoom>();
        roomDict = new Dictionary<string, HydropowerRoom>();
        HousePlan plan = HousePlanHelper.Plan;
        builtFrom = plan;
        builtSignature = Signature(plan);
        if (plan == null || plan.Rooms == null)
        {
            return;
        }

        foreach (PlanRoom planRoom in plan.Rooms)
        {
            if (planRoom == null || string.IsNullOrEmpty(planRoom.Id) || planRoom.Name == RoomManager.OutdoorName)
            {
                continue;
            }
            HydropowerRoom room = BuildRoom(plan, planRoom);
            if (room.Walls.Count < 3 || roomDict.ContainsKey(room.Id))
            {
                continue;
            }
            rooms.Add(room);
            roomDict.Add(room.Id, room);
        }

        AddDoorHoles(plan);
        AddAssets(plan);
    }

    /// <summary>
    /// The room whose outline holds the floor point; null when none does.
    /// </summary>
    public static HydropowerRoom FindRoomAt(Vector3 point)
    {
        foreach (HydropowerRoom room in Rooms)
        {
            if (Common.IsInsidePolygon(point, room.Walls.ConvertAll(wall => wall.Start).ToArray()))
            {
                return room;
            }
        }
        return null;
    }

    /// <summary>
    /// The kind of water or electricity fitting the goods is; None for any other goods. Read from
    /// the asset's category alias (an enum name), then the goods' own configuration (an enum name),
    /// then the words of the asset's name and category (强电箱, 弱电箱, 插座, 开关, 冷水, 热水, 灯 ...).
    /// </summary>
    public static HydropowerAssetType GetAssetType(Goods goods)
    {
        if (goods == null)
        {
            return HydropowerAssetType.None;
        }
        HydropowerAssetType type;
        AssetAttribute attribute = AssetHelper.GetAssetAttribute(goods.StyleId);
        if (attribute != null && TryParseType(attribute.CategoryAlias, out type))
        {
            return type;
        }
        if (TryParseType(goods.ModelConfig, out type))
        {
            return type;
        }
        if (attribute != null)
        {
            bool hydropower = AssetHelper.IsHydropowerAsset(goods.StyleId);
            type = TypeFromWords(attribute.Name, hydropower);
            if (type != HydropowerAssetType.None)
            {
                return type;
            }
            return TypeFromWords(attribute.CategoryAlias, hydropower);
        }
        return HydropowerAssetType.None;
    }

    private static bool TryParseType(string text, out HydropowerAssetType type)
    {
        type = HydropowerAssetType.None;
        if (string.IsNullOrWhiteSpace(text))
        {
            return false;
        }
        // Only names count: a number (ModelConfig holds "0"/"1" for door sides) is no kind.
        if (!char.IsLetter(text.Trim()[0]))
        {
            return false;
        }
        HydropowerAssetType parsed;
        if (Enum.TryParse(text.Trim(), true, out parsed) && parsed != HydropowerAssetType.None && Enum.IsDefined(typeof(HydropowerAssetType), parsed))
        {
            type = parsed;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Names of fittings, most specific words first. Outside the water-and-electricity categories
    /// only lamps count.
    /// </summary>
    private static HydropowerAssetType TypeFromWords(string name, bool hydropowerCategory)
    {
        if (string.IsNullOrEmpty(name))
        {
            return HydropowerAssetType.None;
        }
        if (hydropowerCategory)
        {
            if (name.Contains("强电箱") || name.Contains("配电箱")) return HydropowerAssetType.StrongElectricBox;
            if (name.Contains("弱电箱") || name.Contains("信息箱")) return HydropowerAssetType.WeakElectricBox;
            if (name.Contains("弱电") || name.Contains("网络") || name.Contains("电视") || name.Contains("电话")) return HydropowerAssetType.WeakElectricSocket;
            if (name.Contains("大功率") || name.Contains("16A") || name.Contains("空调插座")) return HydropowerAssetType.HighPowerSocket;
            if (name.Contains("插座")) return HydropowerAssetType.SmallPowerSocket;
            if (name.Contains("开关")) return HydropowerAssetType.SwitchPanel;
            if (name.Contains("热水器") || name.Contains("加热器")) return HydropowerAssetType.Heater;
            if (name.Contains("热水")) return HydropowerAssetType.HotWaterPort;
            if (name.Contains("冷水")) return HydropowerAssetType.ColdWaterPort;
            if (name.Contains("进水") || name.Contains("总阀")) return HydropowerAssetType.WaterIntake;
        }
        if (name.Contains("灯"))
        {
            return HydropowerAssetType.Lamp;
        }
        return HydropowerAssetType.None;
    }

    /// <summary>
    /// Rebuilds when another plan is current or the plan's rooms, walls, doorways or goods have
    /// changed since the last build (a fitting added, moved or deleted), so the tool never routes
    /// to a fitting that is gone, or the 3D house has loaded more models.
    /// </summary>
    private static void EnsureRooms()
    {
        if (rooms == null || builtFrom != HousePlanHelper.Plan || builtSignature != Signature(HousePlanHelper.Plan))
        {
            RefreshRooms();
        }
    }

    /// <summary>
    /// A hash of everything the rooms are built from.
    /// </summary>
    private static int Signature(HousePlan plan)
    {
        if (plan == null)
        {
            return 0;
        }
        HashCode hash = new HashCode();
        if (plan.Vertexs != null)
        {
            foreach (Vertex vertex in plan.Vertexs)
            {
                hash.Add(vertex.Id);
                if (vertex.Data != null) { hash.Add(vertex.Data.X); hash.Add(vertex.Data.Y); }
            }
        }
        if (plan.Walls != null)
        {
            foreach (Wall wall in plan.Walls)
            {
                hash.Add(wall.Id); hash.Add(wall.StartId); hash.Add(wall.EndId); hash.Add(wall.Width); hash.Add(wall.Height);
            }
        }
        if (plan.Rooms != null)
        {
            foreach (PlanRoom room in plan.Rooms)
            {
                hash.Add(room.Id); hash.Add(room.Name);
                if (room.VertexIds != null) foreach (string id in room.VertexIds) hash.Add(id);
            }
        }
        if (plan.Doorways != null)
        {
            foreach (Doorway doorway in plan.Doorways)
            {
                hash.Add(doorway.Id); hash.Add(doorway.WallId); hash.Add(doorway.Type); hash.Add(doorway.Distance);
                if (doorway.Position != null) { hash.Add(doorway.Position.X); hash.Add(doorway.Position.Y); }
                if (doorway.Size != null) { hash.Add(doorway.Size.X); hash.Add(doorway.Size.Y); }
            }
        }
        if (plan.DecorateList != null)
        {
            foreach (Goods goods in plan.DecorateList)
            {
                hash.Add(goods.Id); hash.Add(goods.RoomId); hash.Add(goods.StyleId); hash.Add(goods.ModelConfig);
                if (goods.Position != null) { hash.Add(goods.Position.X); hash.Add(goods.Position.Y); hash.Add(goods.Position.Z); }
            }
        }
        hash.Add(HousePlanHelper.FloorHeight);
        if (Common.DM != null && Common.DM.roomsmanager != null && Common.DM.roomsmanager.Rooms != null)
        {
            foreach (var room in Common.DM.roomsmanager.Rooms) hash.Add(room.decorateplan.decorateitems.Count);
        }
        return hash.ToHashCode();
    }

    /// <summary>
    /// The inner faces of the room's outline: each plan wall's centre line moved into the room by
    /// half its thickness, cut at the neighbouring faces.
    /// </summary>
    private static HydropowerRoom BuildRoom(HousePlan plan, PlanRoom planRoom)
    {
        HydropowerRoom room = new HydropowerRoom(planRoom.Id, planRoom.Name);
        List<string> ids = planRoom.VertexIds;
        if (ids == null || ids.Count < 3 || plan.Vertexs == null)
        {
            return room;
        }
        int n = ids.Count;
        Vector2[] points = new Vector2[n];
        for (int i = 0; i < n; i++)
        {
            Vertex vertex = plan.GetVertex(ids[i]);
            if (vertex == null || vertex.Data == null)
            {
                return room;
            }
            points[i] = vertex.Data;
        }
        // The room is inside on the left of each edge for a counter-clockwise outline, on the right
        // for a clockwise one.
        bool counterClockwise = GraphHelper.SignedArea(points) > 0f;

        Wall[] planWalls = new Wall[n];
        Vector2[] normals = new Vector2[n];
        Vector2[] linePoints = new Vector2[n];
        Vector2[] directions = new Vector2[n];
        float[] heights = new float[n];
        float[] thicknesses = new float[n];
        for (int i = 0; i < n; i++)
        {
            Vector2 a = points[i];
            Vector2 b = points[(i + 1) % n];
            Wall wall = plan.Walls == null ? null : plan.GetWall(ids[i], ids[(i + 1) % n]);
            if (wall == null && planRoom.Walls != null && planRoom.Walls.Count == n)
            {
                wall = planRoom.Walls[i];
            }
            planWalls[i] = wall;
            Vector2 dir = (b - a).sqrMagnitude > 0f ? (b - a).normalized : Vector2.right;
            directions[i] = dir;
            normals[i] = counterClockwise ? new Vector2(-dir.y, dir.x) : new Vector2(dir.y, -dir.x);
            thicknesses[i] = wall != null && wall.Width > 0f ? wall.Width : DefaultWallThickness;
            heights[i] = wall != null && wall.Height > 0f ? wall.Height : HousePlanHelper.FloorHeight;
            linePoints[i] = a + normals[i] * (thicknesses[i] * 0.5f);
        }
        for (int i = 0; i < n; i++)
        {
            int prev = (i - 1 + n) % n;
            int next = (i + 1) % n;
            Vector2 start = Intersect(linePoints[prev], directions[prev], linePoints[i], directions[i], linePoints[i]);
            Vector2 end = Intersect(linePoints[i], directions[i], linePoints[next], directions[next], linePoints[i] + directions[i] * Vector2.Distance(points[i], points[next]));
            string planWallId = planWalls[i] != null ? planWalls[i].Id : ids[i] + "-" + ids[next];
            room.Walls.Add(new HydropowerWall(planRoom.Id + "/" + planWallId, planRoom.Id, planWallId,
                Helper.Vec2ToVec3(start, 0f), Helper.Vec2ToVec3(end, 0f),
                new Vector3(normals[i].x, 0f, normals[i].y), heights[i], thicknesses[i]));
        }
        return room;
    }

    /// <summary>
    /// A door hole on each room face that holds a plan door, linked to the room on the other side
    /// of the same plan wall.
    /// </summary>
    private static void AddDoorHoles(HousePlan plan)
    {
        if (plan.Doorways == null)
        {
            return;
        }
        foreach (Doorway doorway in plan.Doorways)
        {
            if (doorway == null || string.IsNullOrEmpty(doorway.WallId) || doorway.Position == null)
            {
                continue;
            }
            if (doorway.Type >= (int)DoorwayType.普通窗 || doorway.Distance > MaxDoorSill)
            {
                continue;
            }
            List<HydropowerWall> faces = new List<HydropowerWall>();
            foreach (HydropowerRoom room in rooms)
            {
                HydropowerWall face = room.Walls.Find(w => w.PlanWallId == doorway.WallId);
                // Each room keeps its own plan wall on a shared wall line (DataGenerator makes one per
                // room), so in the other rooms the face is the one whose wall holds the door centre.
                if (face == null)
                {
                    Vector3 doorCentre = Helper.Vec2ToVec3(doorway.Position, 0f);
                    face = room.Walls.Find(w => w.DistanceTo(doorCentre) <= w.Size.z * 0.5f + 0.01f);
                }
                if (face != null)
                {
                    faces.Add(face);
                }
            }
            float width = doorway.Size != null ? doorway.Size.X : 0.9f;
            float height = doorway.Size != null && doorway.Size.Y > 0f ? doorway.Size.Y : 2.1f;
            Vector2 centre = doorway.Position;
            foreach (HydropowerWall face in faces)
            {
                HydropowerWall other = faces.Find(f => f != face && f.RoomId != face.RoomId);
                Vector2 onFace = FindPathForWaterAndElectric.GetNormalPoint(Helper.Vec2ToVec3(centre, 0f), face, 0f);
                face.DoorHoles.Add(new HydropowerDoorHole(doorway.Id, face, Helper.Vec2ToVec3(onFace, 0f), width, height,
                    other != null ? other.RoomId : null));
            }
        }
    }

    /// <summary>
    /// Sorts the plan's water and electricity goods into their rooms: lamps and ceiling goods onto
    /// the ceiling, the others onto the nearest wall face.
    /// </summary>
    private static void AddAssets(HousePlan plan)
    {
        HashSet<string> used = new HashSet<string>();
        if (plan.DecorateList != null)
        {
            foreach (Goods goods in plan.DecorateList)
            {
                if (goods == null || string.IsNullOrEmpty(goods.Id))
                {
                    continue;
                }
                HydropowerAssetType type = GetAssetType(goods);
                if (type == HydropowerAssetType.None)
                {
                    continue;
                }
                GameObject target = FindTarget(goods);
                if (target == null)
                {
                    continue;
                }
                HydropowerRoom room = null;
                if (string.IsNullOrEmpty(goods.RoomId) || !roomDict.TryGetValue(goods.RoomId, out room))
                {
                    room = FindRoomAt(target.transform.position);
                }
                if (room == null)
                {
                    continue;
                }
                HydropowerAsset asset = new HydropowerAsset(goods, type, target);
                asset.RoomId = room.Id;
                AttachLayer layer = AttachLayer.QM;
                AssetAttribute attribute = AssetHelper.GetAssetAttribute(goods.StyleId);
                if (attribute != null)
                {
                    layer = attribute.Layer;
                }
                if (type == HydropowerAssetType.Lamp || layer == AttachLayer.DD || layer == AttachLayer.DJ || layer == AttachLayer.PJ)
                {
                    asset.AttachedWallId = string.Empty;
                    room.CeilingAssets.Add(asset);
                }
                else
                {
                    HydropowerWall wall = NearestWall(room.Walls, target.transform.position);
                    asset.AttachedWallId = wall.Id;
                    List<HydropowerAsset> onWall;
                    if (!room.WallAssets.TryGetValue(wall.Id, out onWall))
                    {
                        onWall = new List<HydropowerAsset>();
                        room.WallAssets.Add(wall.Id, onWall);
                    }
                    onWall.Add(asset);
                }
                used.Add(goods.Id);
            }
        }
        // Stand-ins of goods that are gone are removed.
        List<string> stale = new List<string>();
        foreach (var item in standIns)
        {
            if (!used.Contains(item.Key) || item.Value == null)
            {
                stale.Add(item.Key);
            }
        }
        foreach (string id in stale)
        {
            if (standIns[id] != null)
            {
                UnityEngine.Object.Destroy(standIns[id]);
            }
            standIns.Remove(id);
        }
    }

    /// <summary>
    /// The scene object of the goods: the decorate item's model when the 3D house holds it; null
    /// while the plan's own house is still loading it; for a plan not shown in 3D a stand-in at the
    /// goods' position with a box of the goods' size, so routing works without the models. Null
    /// for goods without a position.
    /// </summary>
    private static GameObject FindTarget(Goods goods)
    {
        DecorateManager manager = PlansManager.Instance.curplan != null ? PlansManager.Instance.curplan.decoratemanager : null;
        if (manager != null && manager.roomsmanager != null && manager.roomsmanager.Rooms != null)
        {
            DecorateItem item = manager.FindAItem(goods.Id);
            if (item != null && item.itemgameobj != null)
            {
                return item.itemgameobj;
            }
            // In the plan's own 3D house the fitting is its model: one still loading is left out
            // until it comes (Signature counts the house's items), as a box at the goods' data
            // does not end where the model does.
            if (PlansManager.Instance.curplan.planid == HousePlanHelper.PlanInfo.Id)
            {
                return null;
            }
        }
        if (goods.Position == null)
        {
            return null;
        }
        GameObject standIn;
        if (!standIns.TryGetValue(goods.Id, out standIn) || standIn == null)
        {
            GameObject root = GameObject.Find(StandInRootName);
            if (root == null)
            {
                root = new GameObject(StandInRootName);
            }
            standIn = new GameObject(goods.Id);
            standIn.transform.SetParent(root.transform);
            standIn.AddComponent<BoxCollider>();
            standIns[goods.Id] = standIn;
        }
        standIn.transform.position = goods.Position;
        Vector3 size = goods.Size != null ? (Vector3)goods.Size : Vector3.zero;
        if (goods.Scale != null && goods.Scale.X > 0f && goods.Scale.Y > 0f && goods.Scale.Z > 0f)
        {
            size = Vector3.Scale(size, goods.Scale);
        }
        standIn.GetComponent<BoxCollider>().size = size;
        return standIn;
    }

    /// <summary>
    /// The wall nearest to point on the floor plane; null for no walls.
    /// </summary>
    public static HydropowerWall NearestWall(List<HydropowerWall> walls, Vector3 point)
    {
        HydropowerWall nearest = null;
        float best = float.MaxValue;
        foreach (HydropowerWall wall in walls)
        {
            float distance = wall.DistanceTo(point);
            if (distance < best)
            {
                best = distance;
                nearest = wall;
            }
        }
        return nearest;
    }

    /// <summary>
    /// Crossing of two lines given by a point and a direction; fallback when they are parallel.
    /// </summary>
    private static Vector2 Intersect(Vector2 p1, Vector2 d1, Vector2 p2, Vector2 d2, Vector2 fallback)
    {
        Vector2 crossing = fallback;
        new Line2D(p1, p1 + d1).Intersection(new Line2D(p2, p2 + d2), ref crossing);
        return crossing;
    }
}
