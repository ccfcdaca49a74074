using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Route finding for the water-and-electricity tool. Wires run along the room's wall faces at a
/// routing height (floor or ceiling) a set distance off the wall; pipes run on the wall faces. A
/// route turns at the wall corners, and between rooms it goes through a door hole: in front of
/// the door, (for a ceiling route) down to the top of the opening, through the wall, back up, and
/// on along the next room's walls.
///
/// Directions: the walls of a room are in ring order, each wall's End being the next wall's Start.
/// "Left" walks toward the lower wall index (toward a wall's Start), "right" toward the higher.
///
/// Shape of a route from fitting A to fitting B: A's exit point (top or bottom middle), the same
/// point at routing height, the point in front of A off its wall, the corners, the point in front of
/// B, B at routing height, B's entry point. Callers rely on that: three points at each end.
/// </summary>
public static class FindPathForWaterAndElectric
{
    /// <summary>
    /// How far hot-water pipes run off the wall face, beside the cold ones on the face.
    /// </summary>
    public const float HotPipeDistanceToWall = 0.05f;

    /// <summary>
    /// The door holes each fitting's route passes, from the start room on; filled by the door
    /// search when isForList is set.
    /// </summary>
    public static Dictionary<HydropowerAsset, List<HydropowerDoorHole>> ModelsDoorHolesDict = new Dictionary<HydropowerAsset, List<HydropowerDoorHole>>();

    /// <summary>
    /// Result of FindNearestDoorForElectric: for each room of the found way, the door hole (of that
    /// room) through which the way leaves it. Empty when no way was found.
    /// </summary>
    public static Dictionary<string, HydropowerDoorHole> RoomIdDoorForElctricDict = new Dictionary<string, HydropowerDoorHole>();

    /// <summary>
    /// Result of FindNearestDoorForElectric: for each room of the found way, the room it leads to.
    /// Rooms already in it are not entered again by a later search that is not the first.
    /// </summary>
    public static Dictionary<string, string> roomsFromToIDs = new Dictionary<string, string>();

    /// <summary>
    /// Set before a new door search: the search then starts from empty results.
    /// </summary>
    public static bool isFirst = true;

    /// <summary>
    /// When set, the door search also records the found doors as the fitting's doors in
    /// ModelsDoorHolesDict.
    /// </summary>
    public static bool isForList = false;

    /// <summary>
    /// Empties the results of earlier searches; run when the tool (re)reads the plan.
    /// </summary>
    public static void Init()
    {
        ModelsDoorHolesDict = new Dictionary<HydropowerAsset, List<HydropowerDoorHole>>();
        RoomIdDoorForElctricDict = new Dictionary<string, HydropowerDoorHole>();
        roomsFromToIDs = new Dictionary<string, string>();
        isFirst = true;
        isForList = false;
    }

    #region points

    /// <summary>
    /// Where a wire or pipe leaves or enters a fitting: the middle of the top (isUp) or of the
    /// bottom of its model's bounds; the object's position when it has neither renderer nor
    /// collider.
    /// </summary>
    public static Vector3 GetMidPosUpOrDown(Transform target, bool isUp)
    {
        bool found = false;
        Bounds bounds = new Bounds(target.position, Vector3.zero);
        foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>())
        {
            if (!renderer.enabled)
            {
                continue;
            }
            if (found)
            {
                bounds.Encapsulate(renderer.bounds);
            }
            else
            {
                bounds = renderer.bounds;
                found = true;
            }
        }
        if (!found)
        {
            foreach (Collider collider in target.GetComponentsInChildren<Collider>())
            {
                if (found)
                {
                    bounds.Encapsulate(collider.bounds);
                }
                else
                {
                    bounds = collider.bounds;
                    found = true;
                }
            }
        }
        if (!found)
        {
            return target.position;
        }
        return new Vector3(bounds.center.x, isUp ? bounds.max.y : bounds.min.y, bounds.center.z);
    }

    /// <summary>
    /// The floor point in front of point: its foot on the wall's line, moved distanceToWall into
    /// the room along the wall's Forward.
    /// </summary>
    public static Vector2 GetNormalPoint(Vector3 point, HydropowerWall wall, float distanceToWall)
    {
        Vector2 start = Helper.Vec3ToVec2(wall.Start);
        Vector2 direction = wall.Direction;
        Vector2 p = Helper.Vec3ToVec2(point);
        Vector2 foot = start + direction * Vector2.Dot(p - start, direction);
        Vector2 forward = Helper.Vec3ToVec2(wall.Forward);
        if (forward.sqrMagnitude > 0f)
        {
            forward.Normalize();
        }
        return foot + forward * distanceToWall;
    }

    /// <summary>
    /// The corner of a route between two neighbouring walls: where the lines distanceToWall in
    /// front of each wall cross, at the routing height. Empty when the walls run in line (no turn).
    /// </summary>
    public static List<Vector3> GetIntersectionForElectric(HydropowerWall oneWall, HydropowerWall twoWall, float height, float distanceToWall)
    {
        List<Vector3> list = new List<Vector3>();
        Vector2 p1 = GetNormalPoint(oneWall.Start, oneWall, distanceToWall);
        Vector2 d1 = oneWall.Direction;
        Vector2 p2 = GetNormalPoint(twoWall.Start, twoWall, distanceToWall);
        Vector2 d2 = twoWall.Direction;
        float cross = d1.x * d2.y - d1.y * d2.x;
        if (Mathf.Abs(cross) < 1e-4f)
        {
            return list;
        }
        Vector2 diff = p2 - p1;
        float t = (diff.x * d2.y - diff.y * d2.x) / cross;
        list.Add(Helper.Vec2ToVec3(p1 + d1 * t, height));
        return list;
    }

    /// <summary>
    /// The detour along a wall lower than the routing height (a half-height wall: there is no wall
    /// to follow up there). From lastPoint the route drops to the top of the wall, follows it to
    /// the corner with the next wall of the walk (toward the higher index when isIncrease, the
    /// lower otherwise) and climbs back to the routing height there, unless the next wall is low as
    /// well. When the wall is the last one of the walk (toWallIndex) the route ends on it, so only
    /// the drop is given. A wall not lower than the routing height gives its plain corner.
    /// fromWallIndex is the wall the walk started on: on that wall the route is already in front of
    /// the wall, so the drop is made where it stands.
    /// </summary>
    public static List<Vector3> GetLowWallVectors(bool isIncrease, List<HydropowerWall> walls, int fromWallIndex, int wallIndex, int toWallIndex, float height, Vector3 lastPoint, float distanceToWall)
    {
        List<Vector3> list = new List<Vector3>();
        if (walls == null || walls.Count == 0 || wallIndex < 0 || wallIndex >= walls.Count)
        {
            return list;
        }
        HydropowerWall wall = walls[wallIndex];
        float lowHeight = Mathf.Min(height, wall.Size.y);
        Vector3 dropFrom = lastPoint;
        if (wallIndex != fromWallIndex)
        {
            // Entering the low wall at a corner: the drop is made in front of this wall.
            dropFrom = Helper.Vec2ToVec3(GetNormalPoint(lastPoint, wall, distanceToWall), lastPoint.y);
            if (Vector2.Distance(Helper.Vec3ToVec2(dropFrom), Helper.Vec3ToVec2(lastPoint)) > 0.0001f)
            {
                list.Add(dropFrom);
            }
        }
        if (dropFrom.y != lowHeight)
        {
            list.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(dropFrom), lowHeight));
        }
        if (wallIndex == toWallIndex)
        {
            return list;
        }
        int next = isIncrease ? (wallIndex + 1) % walls.Count : (wallIndex - 1 + walls.Count) % walls.Count;
        List<Vector3> corner = GetIntersectionForElectric(wall, walls[next], lowHeight, distanceToWall);
        list.AddRange(corner);
        if (corner.Count > 0 && walls[next].Size.y >= height && lowHeight != height)
        {
            list.Add(new Vector3(corner[0].x, height, corner[0].z));
        }
        return list;
    }

    /// <summary>
    /// Index of the point nearest to point; -1 for an empty list.
    /// </summary>
    public static int FindNearestModel(Vector2 point, List<Vector2> points)
    {
        int index = -1;
        float best = float.MaxValue;
        for (int i = 0; i < points.Count; i++)
        {
            float distance = Vector2.Distance(point, points[i]);
            if (distance < best)
            {
                best = distance;
                index = i;
            }
        }
        return index;
    }

    #endregion

    #region rooms and doors

    /// <summary>
    /// Finds the way through door holes from fromRoomId to the room of toModel with the fewest
    /// doors; among doors of equal count, the one whose door is nearest the fitting is tried first.
    /// Fills RoomIdDoorForElctricDict (room → door out of it) and roomsFromToIDs (room → next
    /// room), and with isForList the fitting's doors in ModelsDoorHolesDict. Leaves both empty
    /// when the rooms are the same or no way exists.
    /// </summary>
    public static void FindNearestDoorForElectric(string fromRoomId, HydropowerAsset toModel)
    {
        if (RoomIdDoorForElctricDict == null) RoomIdDoorForElctricDict = new Dictionary<string, HydropowerDoorHole>();
        if (roomsFromToIDs == null) roomsFromToIDs = new Dictionary<string, string>();
        if (isFirst)
        {
            RoomIdDoorForElctricDict.Clear();
            roomsFromToIDs.Clear();
            isFirst = false;
        }
        Dictionary<string, HydropowerRoom> rooms = HydropowerHelper.idRoomDict;
        string toRoomId = toModel.RoomId;
        if (string.IsNullOrEmpty(fromRoomId) || string.IsNullOrEmpty(toRoomId) || fromRoomId == toRoomId
            || !rooms.ContainsKey(fromRoomId) || !rooms.ContainsKey(toRoomId))
        {
            return;
        }
        Vector2 target = toModel.Target != null ? Helper.Vec3ToVec2(toModel.Target.transform.position) : Vector2.zero;

        // Breadth first over the rooms; each room remembers the room and door it was reached by.
        Dictionary<string, HydropowerDoorHole> reachedBy = new Dictionary<string, HydropowerDoorHole>();
        HashSet<string> visited = new HashSet<string>(roomsFromToIDs.Keys);
        visited.Add(fromRoomId);
        Queue<string> queue = new Queue<string>();
        queue.Enqueue(fromRoomId);
        bool found = false;
        while (queue.Count > 0 && !found)
        {
            string roomId = queue.Dequeue();
            List<HydropowerDoorHole> doors = new List<HydropowerDoorHole>();
            foreach (HydropowerWall wall in rooms[roomId].Walls)
            {
                doors.AddRange(wall.DoorHoles);
            }
            doors.Sort((a, b) => Vector2.Distance(Helper.Vec3ToVec2(a.Position), target).CompareTo(Vector2.Distance(Helper.Vec3ToVec2(b.Position), target)));
            foreach (HydropowerDoorHole door in doors)
            {
                if (string.IsNullOrEmpty(door.NextRoomId) || !rooms.ContainsKey(door.NextRoomId) || visited.Contains(door.NextRoomId))
                {
                    continue;
                }
                visited.Add(door.NextRoomId);
                reachedBy[door.NextRoomId] = door;
                if (door.NextRoomId == toRoomId)
                {
                    found = true;
                    break;
                }
                queue.Enqueue(door.NextRoomId);
            }
        }
        if (!found)
        {
            return;
        }
        List<HydropowerDoorHole> way = new List<HydropowerDoorHole>();
        string room = toRoomId;
        while (room != fromRoomId)
        {
            HydropowerDoorHole door = reachedBy[room];
            string previous = door.AttachedWall.RoomId;
            way.Insert(0, door);
            RoomIdDoorForElctricDict[previous] = door;
            roomsFromToIDs[previous] = room;
            room = previous;
        }
        if (isForList)
        {
            ModelsDoorHolesDict[toModel] = way;
        }
    }

    /// <summary>
    /// True when the wall and point are reached from the wall fromWall (where the strong electric
    /// box hangs) more shortly by walking left round the room (toward the lower wall index) than
    /// right. Each way counts from the middle of fromWall, over the walls between, to the point.
    /// </summary>
    public static bool IsLeftFromStrongElectricBox(HydropowerWall fromWall, HydropowerWall toWall, Vector3 toPos, string roomId)
    {
        HydropowerRoom room;
        if (fromWall == null || toWall == null || !HydropowerHelper.idRoomDict.TryGetValue(roomId, out room))
        {
            return true;
        }
        List<HydropowerWall> walls = room.Walls;
        Vector3 middle = (fromWall.Start + fromWall.End) * 0.5f;
        return WalkLength(walls, walls.IndexOf(fromWall), middle, walls.IndexOf(toWall), toPos, true)
            <= WalkLength(walls, walls.IndexOf(fromWall), middle, walls.IndexOf(toWall), toPos, false);
    }

    /// <summary>
    /// Length on the floor of the walk round the room from fromPos on wall fromIndex to toPos on
    /// wall toIndex, to the left (lower index) or right.
    /// </summary>
    private static float WalkLength(List<HydropowerWall> walls, int fromIndex, Vector3 fromPos, int toIndex, Vector3 toPos, bool isLeft)
    {
        if (fromIndex < 0 || toIndex < 0)
        {
            return float.MaxValue;
        }
        Vector2 from = Helper.Vec3ToVec2(fromPos);
        Vector2 to = Helper.Vec3ToVec2(toPos);
        if (fromIndex == toIndex)
        {
            return Vector2.Distance(from, to);
        }
        float length = 0f;
        Vector2 current = from;
        int index = fromIndex;
        while (index != toIndex)
        {
            Vector2 corner = Helper.Vec3ToVec2(isLeft ? walls[index].Start : walls[index].End);
            length += Vector2.Distance(current, corner);
            current = corner;
            index = isLeft ? (index - 1 + walls.Count) % walls.Count : (index + 1) % walls.Count;
        }
        return length + Vector2.Distance(current, to);
    }

    private static bool ShorterIsLeft(List<HydropowerWall> walls, HydropowerWall fromWall, Vector3 fromPos, HydropowerWall toWall, Vector3 toPos)
    {
        int fromIndex = walls.IndexOf(fromWall);
        int toIndex = walls.IndexOf(toWall);
        return WalkLength(walls, fromIndex, fromPos, toIndex, toPos, true) <= WalkLength(walls, fromIndex, fromPos, toIndex, toPos, false);
    }

    /// <summary>
    /// The wall of the fitting: its mounting wall, or for a ceiling fitting the wall of its room
    /// nearest to it.
    /// </summary>
    private static HydropowerWall WallOf(HydropowerAsset model)
    {
        HydropowerRoom room;
        if (!HydropowerHelper.idRoomDict.TryGetValue(model.RoomId ?? string.Empty, out room) || room.Walls.Count == 0)
        {
            return null;
        }
        HydropowerWall wall = room.Walls.Find(w => w.Id == model.AttachedWallId);
        return wall ?? HydropowerHelper.NearestWall(room.Walls, model.Target.transform.position);
    }

    #endregion

    #region routes

    /// <summary>
    /// Wire route on the walls of room roomId from fromPos (on fromWall) to toPos (on toWall),
    /// walking left or right round the room (a route on one wall goes straight along it). Gives,
    /// after fromPos: the point in front of fromPos, the corners, the point in front of toPos and
    /// toPos, all at the routing height; walls lower than that height are passed over their top.
    /// </summary>
    public static List<Vector3> PointToPointForElectric(Vector3 fromPos, HydropowerWall fromWall, Vector3 toPos, HydropowerWall toWall, float distanceToWall, float height, string roomId, bool isLeft)
    {
        List<Vector3> path = new List<Vector3>();
        HydropowerRoom room;
        List<HydropowerWall> walls = HydropowerHelper.idRoomDict.TryGetValue(roomId ?? string.Empty, out room) ? room.Walls : new List<HydropowerWall>();
        int fromIndex = walls.IndexOf(fromWall);
        int toIndex = walls.IndexOf(toWall);

        path.Add(Helper.Vec2ToVec3(GetNormalPoint(fromPos, fromWall, distanceToWall), height));
        if (fromIndex >= 0 && toIndex >= 0)
        {
            int index = fromIndex;
            while (index != toIndex)
            {
                int next = isLeft ? (index - 1 + walls.Count) % walls.Count : (index + 1) % walls.Count;
                if (height != 0 && walls[index].Size.y < height)
                {
                    path.AddRange(GetLowWallVectors(!isLeft, walls, fromIndex, index, toIndex, height, path[path.Count - 1], distanceToWall));
                }
                else
                {
                    path.AddRange(GetIntersectionForElectric(walls[index], walls[next], height, distanceToWall));
                }
                index = next;
            }
            if (height != 0 && toWall.Size.y < height)
            {
                path.AddRange(GetLowWallVectors(!isLeft, walls, fromIndex, toIndex, toIndex, height, path[path.Count - 1], distanceToWall));
            }
        }
        float endHeight = path[path.Count - 1].y;
        path.Add(Helper.Vec2ToVec3(GetNormalPoint(toPos, toWall, distanceToWall), endHeight));
        path.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(toPos), endHeight));
        return path;
    }

    /// <summary>
    /// Pipe route on the walls of room roomId from fromPos to toPos, like PointToPointForElectric
    /// but on the wall faces: cold pipes lie on the face (their corners are the wall corners), hot
    /// ones (type HotWaterPort) HotPipeDistanceToWall off it. Pipes keep their height over low
    /// walls.
    /// </summary>
    public static List<Vector3> PointToPointForWater(Vector3 fromPos, HydropowerWall fromWall, Vector3 toPos, HydropowerWall toWall, float height, string roomId, bool isLeft, HydropowerAssetType type)
    {
        float distanceToWall = type == HydropowerAssetType.HotWaterPort ? HotPipeDistanceToWall : 0f;
        List<Vector3> path = new List<Vector3>();
        HydropowerRoom room;
        List<HydropowerWall> walls = HydropowerHelper.idRoomDict.TryGetValue(roomId ?? string.Empty, out room) ? room.Walls : new List<HydropowerWall>();
        int fromIndex = walls.IndexOf(fromWall);
        int toIndex = walls.IndexOf(toWall);

        // The point on (or, for hot pipes, in front of) the face first, also for cold pipes: a
        // fitting stands off the face by its depth, and the pipe must not cut across to the corner.
        path.Add(Helper.Vec2ToVec3(GetNormalPoint(fromPos, fromWall, distanceToWall), height));
        if (fromIndex >= 0 && toIndex >= 0)
        {
            int index = fromIndex;
            while (index != toIndex)
            {
                int next = isLeft ? (index - 1 + walls.Count) % walls.Count : (index + 1) % walls.Count;
                if (distanceToWall > 0f)
                {
                    path.AddRange(GetIntersectionForElectric(walls[index], walls[next], height, distanceToWall));
                }
                else
                {
                    // On the face the corner is the shared wall end itself.
                    path.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(isLeft ? walls[index].Start : walls[index].End), height));
                }
                index = next;
            }
        }
        path.Add(Helper.Vec2ToVec3(GetNormalPoint(toPos, toWall, distanceToWall), height));
        path.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(toPos), height));
        return path;
    }

    /// <summary>
    /// Wire from one fitting to the next: out of fromModel (top when isUpForModel, else bottom),
    /// to the routing height, along the walls the side given by isLeft (or, with isShorter, the
    /// shorter way round), through the door holes of the way found by FindNearestDoorForElectric
    /// when the fittings are in different rooms (recorded in ModelsDoorHolesDict), and into
    /// toModel. In rooms after the first the shorter way round is taken. Without a way between the
    /// rooms the route stops in the first room in front of the nearest wall point to toModel.
    /// </summary>
    public static List<Vector3> OneFindPathForElectric(HydropowerAsset fromModel, HydropowerAsset toModel, float distanceToWall, float height, bool isUpForModel, bool isShorter, bool isLeft)
    {
        List<Vector3> path = new List<Vector3>();
        path.Add(GetMidPosUpOrDown(fromModel.Target.transform, isUpForModel));
        path.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(path[0]), height));
        HydropowerWall fromWall = WallOf(fromModel);
        HydropowerWall toWall = WallOf(toModel);
        if (fromWall == null || toWall == null)
        {
            path.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(toModel.Target.transform.position), height));
            path.Add(GetMidPosUpOrDown(toModel.Target.transform, isUpForModel));
            return path;
        }
        Vector3 toPos = Helper.Vec2ToVec3(Helper.Vec3ToVec2(toModel.Target.transform.position), height);
        Vector3 current = path[path.Count - 1];
        HydropowerWall currentWall = fromWall;
        string roomId = fromModel.RoomId;
        bool left = isLeft;

        if (fromModel.RoomId != toModel.RoomId)
        {
            RoomIdDoorForElctricDict = new Dictionary<string, HydropowerDoorHole>();
            roomsFromToIDs = new Dictionary<string, string>();
            isFirst = true;
            isForList = true;
            FindNearestDoorForElectric(fromModel.RoomId, toModel);
            isForList = false;
            bool firstRoom = true;
            HydropowerDoorHole door;
            while (roomId != toModel.RoomId && RoomIdDoorForElctricDict.TryGetValue(roomId, out door))
            {
                Vector3 doorPos = Helper.Vec2ToVec3(Helper.Vec3ToVec2(door.Position), height);
                List<HydropowerWall> walls = HydropowerHelper.idRoomDict[roomId].Walls;
                bool way = firstRoom && !isShorter ? left : ShorterIsLeft(walls, currentWall, current, door.AttachedWall, doorPos);
                path.AddRange(PointToPointForElectric(current, currentWall, doorPos, door.AttachedWall, distanceToWall, height, roomId, way));
                path.AddRange(ThroughDoorHole(door, path[path.Count - 1], height, isUpForModel));
                current = path[path.Count - 1];
                currentWall = EntryWall(door, current);
                roomId = door.NextRoomId;
                firstRoom = false;
            }
            if (roomId != toModel.RoomId)
            {
                // No way between the rooms: the wire ends in this room at the wall point nearest
                // the fitting.
                HydropowerWall nearest = HydropowerHelper.NearestWall(HydropowerHelper.idRoomDict[roomId].Walls, toPos);
                path.AddRange(PointToPointForElectric(current, currentWall, toPos, nearest, distanceToWall, height, roomId, left));
                path.Add(GetMidPosUpOrDown(toModel.Target.transform, isUpForModel));
                return path;
            }
            left = ShorterIsLeft(HydropowerHelper.idRoomDict[roomId].Walls, currentWall, current, toWall, toPos);
        }
        else if (isShorter)
        {
            left = ShorterIsLeft(HydropowerHelper.idRoomDict[roomId].Walls, currentWall, current, toWall, toPos);
        }
        path.AddRange(PointToPointForElectric(current, currentWall, toPos, toWall, distanceToWall, height, roomId, left));
        path.Add(GetMidPosUpOrDown(toModel.Target.transform, isUpForModel));
        return path;
    }

    /// <summary>
    /// Pipe from one fitting to the next in its room: out of fromModel (top when isUpForModel,
    /// else bottom), to the pipe height, along the wall faces the side given by isLeft, and into
    /// toModel. Fittings in different rooms are joined through the door holes of the way found by
    /// FindNearestDoorForElectric, the shorter way round in each room after the first.
    /// </summary>
    public static List<Vector3> OneFindPathForWater(HydropowerAsset fromModel, HydropowerAsset toModel, float height, bool isUpForModel, bool isLeft)
    {
        List<Vector3> path = new List<Vector3>();
        path.Add(GetMidPosUpOrDown(fromModel.Target.transform, isUpForModel));
        path.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(path[0]), height));
        HydropowerWall fromWall = WallOf(fromModel);
        HydropowerWall toWall = WallOf(toModel);
        Vector3 toPos = Helper.Vec2ToVec3(Helper.Vec3ToVec2(toModel.Target.transform.position), height);
        if (fromWall == null || toWall == null)
        {
            path.Add(toPos);
            path.Add(GetMidPosUpOrDown(toModel.Target.transform, isUpForModel));
            return path;
        }
        Vector3 current = path[path.Count - 1];
        HydropowerWall currentWall = fromWall;
        string roomId = fromModel.RoomId;
        bool left = isLeft;
        if (fromModel.RoomId != toModel.RoomId)
        {
            RoomIdDoorForElctricDict = new Dictionary<string, HydropowerDoorHole>();
            roomsFromToIDs = new Dictionary<string, string>();
            isFirst = true;
            FindNearestDoorForElectric(fromModel.RoomId, toModel);
            bool firstRoom = true;
            HydropowerDoorHole door;
            while (roomId != toModel.RoomId && RoomIdDoorForElctricDict.TryGetValue(roomId, out door))
            {
                Vector3 doorPos = Helper.Vec2ToVec3(Helper.Vec3ToVec2(door.Position), height);
                List<HydropowerWall> walls = HydropowerHelper.idRoomDict[roomId].Walls;
                bool way = firstRoom ? left : ShorterIsLeft(walls, currentWall, current, door.AttachedWall, doorPos);
                path.AddRange(PointToPointForWater(current, currentWall, doorPos, door.AttachedWall, height, roomId, way, toModel.Type));
                path.AddRange(ThroughDoorHole(door, path[path.Count - 1], height, isUpForModel));
                current = path[path.Count - 1];
                currentWall = EntryWall(door, current);
                roomId = door.NextRoomId;
                firstRoom = false;
            }
            if (roomId != toModel.RoomId)
            {
                path.Add(toPos);
                path.Add(GetMidPosUpOrDown(toModel.Target.transform, isUpForModel));
                return path;
            }
            left = ShorterIsLeft(HydropowerHelper.idRoomDict[roomId].Walls, currentWall, current, toWall, toPos);
        }
        path.AddRange(PointToPointForWater(current, currentWall, toPos, toWall, height, roomId, left, toModel.Type));
        path.Add(GetMidPosUpOrDown(toModel.Target.transform, isUpForModel));
        return path;
    }

    /// <summary>
    /// The face of the next room that door leads onto (where the same door hole is seen from that
    /// room); without one, that room's wall nearest to point.
    /// </summary>
    private static HydropowerWall EntryWall(HydropowerDoorHole door, Vector3 point)
    {
        List<HydropowerWall> walls = HydropowerHelper.idRoomDict[door.NextRoomId].Walls;
        HydropowerWall entry = walls.Find(wall => wall.DoorHoles.Exists(d => d.Id == door.Id));
        return entry ?? HydropowerHelper.NearestWall(walls, point);
    }

    /// <summary>
    /// Crossing a wall at a door hole, from the door point at routing height: for a ceiling route
    /// down to the top of the opening first and back up after; then through the wall's thickness
    /// (against its Forward) to the next room's face.
    /// </summary>
    private static List<Vector3> ThroughDoorHole(HydropowerDoorHole door, Vector3 doorPoint, float height, bool isUpForModel)
    {
        List<Vector3> list = new List<Vector3>();
        Vector3 point = doorPoint;
        bool overDoor = isUpForModel && height > door.Height;
        if (overDoor)
        {
            point = Helper.Vec2ToVec3(Helper.Vec3ToVec2(point), door.Height);
            list.Add(point);
        }
        point = point - door.AttachedWall.Forward * door.AttachedWall.Size.z;
        list.Add(point);
        if (overDoor)
        {
            list.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(point), height));
        }
        return list;
    }

    #endregion
}
