/*
 * Routes weak-current lines from a start model to every other model in the list, then spawns pipe
 * and bend objects along those routes. Models in the start room are ordered against the start wall
 * and split into left and right lists held in shared fields. Each side is chained into point paths
 * stored in electriclModelVectorsForFixed, and LoadWireForSmallElectric turns those stored paths
 * into objects. Models in other rooms are reached through door-hole connections in
 * fromToRoomsListForSmallElectric: connected rooms are handled recursively, and rooms further away
 * are found by FindRoomId and routed by HandleRemainModels. A path must be stored for a model
 * before LoadWireForSmallElectric reads it, and the isStop flag raised by any step leads to
 * ClearAll.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// 如果模型的房间是顶灯或者插座开关水电模型，则先选择和它距离门最近的一个模型，为它来寻找一条到门洞的路径
/// </summary>
public partial class ModelWaterAndElectrics : ISingleton<ModelWaterAndElectrics>
{
    #region 为弱电创建管线
    /// <summary>
    /// 为弱电创建管线 先找到和起始位置对齐的点 然后再寻找端口的点 终点点+终点-起始点
    /// </summary>
    void ConnectSmallElectricModelsAndLoadWire(HydropowerAsset fromModel, List<HydropowerAsset> toModels, float height, bool isUpForModel, float distanceToWall)
    {
        //当前房间的所有模型
        List<HydropowerAsset> tempModels = new List<HydropowerAsset>();
        List<Vector2> positions = new List<Vector2>();
        List<Vector3> tempVectors = new List<Vector3>();
        HydropowerAsset outModelForSameDoorHole = new HydropowerAsset();
        List<HydropowerAsset> tempRemainModels = new List<HydropowerAsset>();
        //先找到同房间的所有模型
        foreach (HydropowerAsset model in toModels)
        {
            //同房间的模型
            if (model.RoomId == fromModel.RoomId && model.Id != fromModel.Id)
            {
                // Only models in the start room other than the start model itself go here; they
                // form the room's chain.
                tempModels.Add(model);
                //把位置先添加进去放到list里面，方便切割出来成矩阵
                positions.Add(Helper.Vec3ToVec2(model.Target.transform.position));
            }
            else
            {
                // Every other model, whatever its room, waits here for the cross-room passes
                // below.
                tempRemainModels.Add(model);
            }
        }
        //如果tempModels.Count为0说明就1个模型 开始进来的那个 所有只有1个模型的时候 就不用进行特殊处理
        if (tempModels.Count >= 1)
        {
            //房间的所有墙
            var walls = HydropowerHelper.idRoomDict[fromModel.RoomId].Walls;
            //起始模型那个墙的结束点就是参考线对齐用的点 此时的高度都要是0
            Vector2 endPos = Helper.Vec3ToVec2(GetWallByID(fromModel.AttachedWallId).End);
            //按照门到模型的距离排序 需要注意的是 门可能有多个 按照离模型最近的那个门进行判断和排序  
            SortModelsForSmallElectric(Helper.Vec3ToVec2(fromModel.Target.transform.position), endPos, tempModels);
            // The flag depends on the first element of the whole toModels list, not on the start
            // room's models.
            bool isSmallElectric = true;
            if (toModels[0].Type == HydropowerAssetType.WeakElectricSocket)
            {
                isSmallElectric = false;
            }

            // Records the room together with the shared left and right lists as they stand after
            // the sort call above.
            roomIdLeftRightModelsForSmallElectric.Add(new RoomIdLeftRightModel(fromModel.RoomId, leftSmallElectricModels, rightSmallElectricModels, isSmallElectric));
            //左边有模型
            if (leftSmallElectricModels.Count >= 1)
            {
                for (int index = 0; index < leftSmallElectricModels.Count; index++)
                {

                    // The first model on each side is routed from the start model; every later one
                    // is routed from the model before it, so each side forms a chain outward from
                    // the start.
                    if (index == 0)
                    {
                        tempVectors = FindPathForWaterAndElectric.OneFindPathForElectric(fromModel, leftSmallElectricModels[index], distanceToWall, height, isUpForModel, false, true);
                    }
                    else
                    {
                        tempVectors = FindPathForWaterAndElectric.OneFindPathForElectric(leftSmallElectricModels[index - 1], leftSmallElectricModels[index], distanceToWall, height, isUpForModel, false, true);
                        // A chained segment begins where the previous model's path ended, so its
                        // leading point is dropped.
                        tempVectors.RemoveRange(0, 1);
                    }
                    // If a model already has a path, it keeps the first one and this one is
                    // discarded.
                    if (!electriclModelVectorsForFixed.ContainsKey(leftSmallElectricModels[index]))
                    {
                        electriclModelVectorsForFixed.Add(leftSmallElectricModels[index], tempVectors);
                    }
                }
            }
            if (rightSmallElectricModels.Count >= 1)
            {
                for (int index = 0; index < rightSmallElectricModels.Count; index++)
                {
                    if (index == 0)
                    {
                        tempVectors = FindPathForWaterAndElectric.OneFindPathForElectric(fromModel, rightSmallElectricModels[index], distanceToWall, height, isUpForModel, false, false);
                        // When the left side exists, it has already started from the start model,
                        // so the right side's first path also loses its leading point.
                        if (leftSmallElectricModels.Count > 0)
                        {
                            tempVectors.RemoveRange(0, 1);
                        }
                    }
                    else
                    {
                        tempVectors = FindPathForWaterAndElectric.OneFindPathForElectric(rightSmallElectricModels[index - 1], rightSmallElectricModels[index], distanceToWall, height, isUpForModel, false, false);
                        tempVectors.RemoveRange(0, 1);
                    }
                    if (!electriclModelVectorsForFixed.ContainsKey(rightSmallElectricModels[index]))
                    {
                        electriclModelVectorsForFixed.Add(rightSmallElectricModels[index], tempVectors);
                    }
                }
            }
            // The second argument encodes the sides: 0 means both sides have models, 1 means left
            // only, and 2 means right only. isFirst is true because this is the start room, and
            // needLoadFist is false.
            if (leftSmallElectricModels.Count >= 1 && rightSmallElectricModels.Count >= 1)
            {
                LoadWireForSmallElectric(isUpForModel, 0, leftSmallElectricModels, true, false, distanceToWall, height);
                LoadWireForSmallElectric(isUpForModel, 0, rightSmallElectricModels, false, false, distanceToWall, height);
            }
            else if (leftSmallElectricModels.Count == 0)
            {
                // If both lists are empty, this branch runs with an empty right list and creates
                // nothing.
                LoadWireForSmallElectric(isUpForModel, 2, rightSmallElectricModels, true, false, distanceToWall, height);
            }
            else if (rightSmallElectricModels.Count == 0)
            {
                LoadWireForSmallElectric(isUpForModel, 1, leftSmallElectricModels, true, false, distanceToWall, height);
            }

        }
        //tempModels.Count = 0 说明也就一个模型 在同一个roomID里面找不到其他模型 则为第一个模型 开始进来的那个
        else
        {
            // With no other models in the room, the start model alone stands in as the origin for
            // the cross-room routing below.
            tempModels.Add(fromModel);
        }

        if (tempRemainModels.Count == 0)
        {
            // Returns here without reaching the isStop check below.
            return;
        }
        #region 操作其他房间的模型
        // The call removes from tempRemainModels every model it reaches in directly connected
        // rooms, so the count tested next holds only unreached models.
        FindNextModelInNextRoomForSmallElectric(fromModel.RoomId, tempRemainModels, tempModels, isUpForModel, height, distanceToWall);

        #region 处理剩余的模型
        //如果还有没处理完的模型
        if (tempRemainModels.Count > 0)
        {
            HandleRemainModels(tempRemainModels, fromModel, height, isUpForModel, distanceToWall, tempModels);
        }
        // isStop may have been raised by any of the nested routing calls; when it is, ClearAll
        // runs.
        if (isStop)
        {
            ClearAll();
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// 处理剩余的没有连接到的模型
    /// </summary>
    /// <param name="remainModels">剩余的模型</param>
    void HandleRemainModels(List<HydropowerAsset> remainModels, HydropowerAsset fromModel, float height, bool isUpForModel, float distanceToWall, List<HydropowerAsset> tempModels)
    {
        // The search result and the visited-room list are shared fields, so they are reset before
        // each new search.
        specialRoomId = string.Empty;
        rooms = new List<string>();
        FindRoomId(fromModel.RoomId, remainModels, height);

        // No remaining model can be reached through door holes. An error is reported, and isStop
        // tells callers to stop routing.
        if (string.IsNullOrEmpty(specialRoomId))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Install_Doors_For_EachRoom);
            isStop = true;
            return;
        }

        // Groups the remaining models by room. For example, models in rooms R2, R3 and R2 give R2
        // → two models and R3 → one model.
        roomSmallElectricModelsDict = new Dictionary<string, List<HydropowerAsset>>();
        for (int index = 0; index < remainModels.Count; index++)
        {
            if (roomSmallElectricModelsDict.ContainsKey(remainModels[index].RoomId))
            {
                roomSmallElectricModelsDict[remainModels[index].RoomId].Add(remainModels[index]);
            }
            else
            {
                List<HydropowerAsset> tempModels2 = new List<HydropowerAsset>() { remainModels[index] };
                roomSmallElectricModelsDict.Add(remainModels[index].RoomId, tempModels2);
            }
        }
        // The start-room models are copied into a new list, so later recursive passes receive this
        // copy rather than the caller's list.
        var fromModels = new List<HydropowerAsset>();
        if (tempModels.Count > 0)
        {
            for (int index = 0; index < tempModels.Count; index++)
            {
                fromModels.Add(tempModels[index]);
            }
        }
        else
        {
            fromModels.Add(fromModel);
        }

        // specialRoomId is always taken from a model in remainModels, so this key is present
        // whenever the search above succeeded.
        if (roomSmallElectricModelsDict.ContainsKey(specialRoomId))
        {
            // Resets the door-hole list and the counter that the cross-room path search works
            // with.
            doorHoleForDifferentRoom = new List<HydropowerDoorHole>();
            timeForFindDifferentRoom = 0;

            GetVectorsForSmallElectricInDifferentRooms(fromModel.RoomId, fromModel.RoomId, fromModels, roomSmallElectricModelsDict[specialRoomId], isUpForModel, height, distanceToWall);
            if (isStop == true)
            {
                ClearAll();
                return;
            }
            //从剩余的remainModels中移除该模型
            for (int index = 0; index < roomSmallElectricModelsDict[specialRoomId].Count; index++)
            {
                // Removes the routed models by reference, so the recursion below sees only models
                // that are still unrouted.
                remainModels.Remove(roomSmallElectricModelsDict[specialRoomId][index]);
            }
            //如果还有其他模型，则继续往下走
            if (remainModels.Count > 0)
            {
                // Rooms connected to the newly reached room are routed from that room's models,
                // with the same remainModels list.
                FindNextModelInNextRoomForSmallElectric(specialRoomId, remainModels, roomSmallElectricModelsDict[specialRoomId], isUpForModel, height, distanceToWall);
            }
            roomSmallElectricModelsDict.Remove(specialRoomId);

        }
        // Each pass either stops on isStop or removes at least one model, so this recursion ends.
        // The next pass searches again from the original start room.
        if (remainModels.Count > 0)
        {
            HandleRemainModels(remainModels, fromModel, height, isUpForModel, distanceToWall, fromModels);
        }
    }
    /// <summary>
    /// 沿门洞连接的房间查找剩余模型所在的房间
    /// </summary>
    /// <param name="fromRoomID">起始的房间id</param>
    /// <param name="toModels">经过的房间的允许连接的模型</param>
    void FindRoomId(string fromRoomID, List<HydropowerAsset> toModels, float height)
    {
        HydropowerAsset outModel = new HydropowerAsset();
        List<HydropowerDoorHole> tempDoorHoles = new List<HydropowerDoorHole>();
        List<string> nextRoomIdList = new List<string>();
        // Gathers the door holes of every wall in the room. These are the openings the search can
        // pass through.
        foreach (HydropowerWall wall in HydropowerHelper.idRoomDict[fromRoomID].Walls)
        {
            tempDoorHoles.AddRange(wall.DoorHoles);
        }
        //找到门洞能连接的房间
        FindNextRoomIdByDoorHoles(tempDoorHoles, fromRoomID, height);

        for (int index = 0; index < toModels.Count; index++)
        {
            // Any entry in the shared connection list whose target room holds a remaining model
            // ends the whole search with that room.
            for (int index2 = 0; index2 < fromToRoomsListForSmallElectric.Count; index2++)
            {
                if (toModels[index].RoomId == fromToRoomsListForSmallElectric[index2].ToRoomId)
                {
                    specialRoomId = toModels[index].RoomId;
                    return;
                }
                // Queues unvisited neighbours of this room. The rooms list is shared across the
                // recursion as a visited set, so a cycle such as A→B→A is not revisited.
                if (fromToRoomsListForSmallElectric[index2].FromRoomId == fromRoomID && !nextRoomIdList.Contains(fromToRoomsListForSmallElectric[index2].ToRoomId) && !rooms.Contains(fromToRoomsListForSmallElectric[index2].ToRoomId))
                {
                    nextRoomIdList.Add(fromToRoomsListForSmallElectric[index2].ToRoomId);
                    rooms.Add(fromToRoomsListForSmallElectric[index2].ToRoomId);
                }
            }
        }
        //下一个房间不为null 说明没有找到另一个房间的那个模型
        if (string.IsNullOrEmpty(specialRoomId) && nextRoomIdList.Count > 0)
        {
            // Direct connections are checked first, then each queued neighbour is searched in
            // turn. For example, with only A→B known and a model in C, searching A queues B and
            // recurses into B. The loop stops recursing once a room is found.
            for (int index = 0; index < nextRoomIdList.Count; index++)
            {
                if (string.IsNullOrEmpty(specialRoomId))
                    FindRoomId(nextRoomIdList[index], toModels, height);
            }
        }

    }

    /// <summary>
    /// 计算每个模型的管线轨迹点集合
    /// </summary>
    /// <param name="fromRoomId">起始房间id</param>
    /// <param name="remainModels">剩余的模型集合</param>
    /// <param name="fromModels">起始房间的模型集合</param>
    void FindNextModelInNextRoomForSmallElectric(string fromRoomId, List<HydropowerAsset> remainModels, List<HydropowerAsset> fromModels, bool isUpForModel, float height, float distanceToWall)
    {
        HydropowerAsset outModel = new HydropowerAsset();
        List<HydropowerDoorHole> doorHoles = new List<HydropowerDoorHole>();
        var keyValuePairs = new Dictionary<string, List<HydropowerAsset>>();//下一个房间对应的模型 key:下一个房间的id v:剩余模型在下一个房间的合集
        // Collects the room's door holes so the connections leaving this room can be resolved.
        foreach (HydropowerWall wall in HydropowerHelper.idRoomDict[fromRoomId].Walls)
        {
            doorHoles.AddRange(wall.DoorHoles);
        }
        //找到门洞能连接的房间
        FindNextRoomIdByDoorHoles(doorHoles, fromRoomId, height);
        //找到起始房间的所有的通向房间的那个FromToRoom
        Dictionary<string, FromToRooms> nextFromToRoomsDic = new Dictionary<string, FromToRooms>();
        // Connections are matched by the room of fromModels[0], so fromModels must not be empty.
        // When one target room has several connections, only the first is kept.
        for (int index = 0; index < fromToRoomsListForSmallElectric.Count; index++)
        {
            if (fromModels[0].RoomId == fromToRoomsListForSmallElectric[index].FromRoomId && !nextFromToRoomsDic.ContainsKey(fromToRoomsListForSmallElectric[index].ToRoomId))
            {
                nextFromToRoomsDic.Add(fromToRoomsListForSmallElectric[index].ToRoomId, fromToRoomsListForSmallElectric[index]);
            }
        }
        //找到剩余的模型有哪些下一个房间的模型，房间分类存储
        foreach (var froms in nextFromToRoomsDic)
        {
            // Gathers the remaining models that sit in each directly connected room.
            for (int index = 0; index < remainModels.Count; index++)
            {
                if (froms.Key == remainModels[index].RoomId)
                {
                    if (keyValuePairs.ContainsKey(froms.Key))
                    {
                        keyValuePairs[froms.Key].Add(remainModels[index]);
                    }
                    else
                    {
                        List<HydropowerAsset> tempModels = new List<HydropowerAsset>() { remainModels[index] };
                        keyValuePairs.Add(froms.Key, tempModels);
                    }
                }
            }
            //把下一个房间的模型从剩余模型中取出来 然后继续往下一个房间找
            if (keyValuePairs.ContainsKey(froms.Key))
            {
                // The models are removed from the caller's list here, before they are routed, so
                // deeper recursion never picks them up again.
                for (int index = 0; index < keyValuePairs[froms.Key].Count; index++)
                {
                    remainModels.Remove(keyValuePairs[froms.Key][index]);
                }
            }
        }
        //如果下一个的房间的剩余模型不为0个 则寻找下一个房间模型
        if (keyValuePairs.Count > 0)
        {
            List<Vector3> tempVectors = new List<Vector3>();
            foreach (var item in keyValuePairs)
            {
                tempVectors = new List<Vector3>();
                // The connection is looked up from fromRoomId to the target room; when none is
                // returned, that room is skipped.
                FromToRooms fromToRooms = GetFromToRoomsByFromToRoomId(fromRoomId, item.Key, fromToRoomsListForSmallElectric);
                #region 特殊情况处理
                if (fromToRooms == null)
                {
                    continue;
                }
                #endregion
                // This shared counter is reset before each room's door path is computed.
                isTPipeForSmallElectricFromRoom = 0;
                bool isSmallElectic = false;
                // Here the flag is true for a WeakElectricSocket, the opposite polarity of the
                // isSmallElectric flags elsewhere in this file.
                if (item.Value[0].Type == HydropowerAssetType.WeakElectricSocket)
                {
                    isSmallElectic = true;
                }
                outModelForSameDoorHole = new HydropowerAsset();
                // Builds the path from the nearest start-side model out to the door hole. It
                // becomes the prefix of the first model routed in the next room.
                List<Vector3> tempVectors2 = GetVectorsFromNearestModelToDoorHole(fromModels, HydropowerHelper.idRoomDict[fromRoomId].Walls, fromToRooms, isUpForModel, height, distanceToWall, isSmallElectic);

                tempVectors.AddRange(tempVectors2);
                //把模型按左右分开 然后连接管子和丝线
                SortModelsAndLoadWire(fromToRooms, height, item.Value, isUpForModel, tempVectors, distanceToWall);
            }

            if (remainModels.Count > 0 && keyValuePairs.Count > 0)
            {
                foreach (var item in keyValuePairs)
                {
                    if (remainModels.Count > 0)
                    {
                        // Recursion only goes into rooms that just received models, and those
                        // models have already left remainModels, so the depth is bounded by the
                        // number of remaining models.
                        FindNextModelInNextRoomForSmallElectric(item.Key, remainModels, item.Value, isUpForModel, height, distanceToWall);
                    }

                    if (remainModels.Count == 0)
                    {
                        return;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 把模型按左右分开 然后连接管子和丝线
    /// </summary>
    void SortModelsAndLoadWire(FromToRooms fromToRooms, float height, List<HydropowerAsset> models, bool isUpForModel, List<Vector3> addVectors, float distanceToWall, List<HydropowerDoorHole> doorHoles = null)
    {

        // Stops at once if an earlier step has already failed.
        if (isStop)
        {
            ClearAll();
            return;
        }
        List<Vector3> tempModelVectors = new List<Vector3>();
        //找到下一个门洞的贴合墙面、房间下一个地板最近的沿线节点与Up和Down向量
        string fromWallInsId = HydropowerHelper.idRoomDict[fromToRooms.FromRoomId].Walls[fromToRooms.FromWallIndex].Id;
        List<HydropowerWall> toWalls = HydropowerHelper.idRoomDict[fromToRooms.ToRoomId].Walls;
        // The door's wall must be one of the target room's walls; otherwise IndexOf returns -1 and
        // the indexing that follows throws.
        int index = toWalls.IndexOf(GetWallByID(fromToRooms.ToWallId));
        HydropowerWall toWall = toWalls[index];
        // The end point of the door's wall is the reference used to sort the models in this room.
        Vector2 endPos = Helper.Vec3ToVec2(toWall.End);
        // The entry point inside the target room is flattened onto the routing height.
        Vector3 toRoomPos = Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRooms.ToRoomPos), height);
        //按照门到模型的距离排序 需要注意的是 门可能有多个 按照离模型最近的那个门进行判断和排序 


        SortModelsForSmallElectric(Helper.Vec3ToVec2(toRoomPos), endPos, models);

        bool isSmallElectric = true;
        if (models[0].Type == HydropowerAssetType.WeakElectricSocket)
        {
            isSmallElectric = false;
        }

        roomIdLeftRightModelsForSmallElectric.Add(new RoomIdLeftRightModel(fromToRooms.ToRoomId, leftSmallElectricModels, rightSmallElectricModels, isSmallElectric));
        //左边有模型
        if (leftSmallElectricModels.Count >= 1)
        {
            for (int index2 = 0; index2 < leftSmallElectricModels.Count; index2++)
            {
                tempModelVectors = new List<Vector3>();
                // The model's position is projected to the routing height and used as the end
                // point of the wall-following search.
                Vector3 leftSmallElectricTempPos = Helper.Vec2ToVec3(Helper.Vec3ToVec2(leftSmallElectricModels[index2].Target.transform.position), height);
                if (index2 == 0)
                {
                    //用来量身定制一个门洞集合
                    if (doorHoles == null)
                    {
                        doorHoles = new List<HydropowerDoorHole>();
                        doorHoles.Add(fromToRooms.doorHole);
                    }
                    //存档个选择门洞forSmallElectric 到时候用到
                    modelsDoorHolesDict.Add(leftSmallElectricModels[index2], doorHoles);
                    //起始位置的模型添加UP+Down
                    tempModelVectors.AddRange(addVectors);
                    //在下一个位置上用PointToPoint的算法找线路 toRoomPos是出门后的一个位置
                    tempModelVectors.AddRange(FindPathForWaterAndElectric.PointToPointForElectric(toRoomPos, toWalls[index], leftSmallElectricTempPos, GetWallByID(leftSmallElectricModels[index2].AttachedWallId), distanceToWall, height, fromToRooms.ToRoomId, true));
                    // If the wall path ended on the floor (y is 0) while routing runs at a
                    // non-zero height, the vertical mid point uses the opposite direction. For
                    // example, isUpForModel true with a last point at y 0 passes false.
                    if (tempModelVectors[tempModelVectors.Count - 1].y == 0 && height != 0)
                    {
                        tempModelVectors.Add(FindPathForWaterAndElectric.GetMidPosUpOrDown(leftSmallElectricModels[index2].Target.transform, !isUpForModel));
                    }
                    else
                    {
                        tempModelVectors.Add(FindPathForWaterAndElectric.GetMidPosUpOrDown(leftSmallElectricModels[index2].Target.transform, isUpForModel));
                    }
                }
                else
                {
                    // Later left models chain from their predecessor. The leading point is removed
                    // because the previous path already ends there.
                    tempModelVectors = FindPathForWaterAndElectric.OneFindPathForElectric(leftSmallElectricModels[index2 - 1], leftSmallElectricModels[index2], distanceToWall, height, isUpForModel, true, true);
                    tempModelVectors.RemoveRange(0, 1);
                }
                if (!electriclModelVectorsForFixed.ContainsKey(leftSmallElectricModels[index2]))
                {
                    electriclModelVectorsForFixed.Add(leftSmallElectricModels[index2], tempModelVectors);
                }
            }
        }
        //右边有模型
        if (rightSmallElectricModels.Count >= 1)
        {
            for (int index2 = 0; index2 < rightSmallElectricModels.Count; index2++)
            {
                tempModelVectors = new List<Vector3>();
                Vector3 rightSmallElectricTempPos = Helper.Vec2ToVec3(Helper.Vec3ToVec2(rightSmallElectricModels[index2].Target.transform.position), height);
                if (index2 == 0)
                {
                    //右边模型如果为第一个开始的模型的话 左边为0个 所以 门就应该记在第一个模型上面
                    if (leftSmallElectricModels.Count == 0)
                    {
                        if (doorHoles == null)
                        {
                            doorHoles = new List<HydropowerDoorHole>();
                            doorHoles.Add(fromToRooms.doorHole);
                        }
                        modelsDoorHolesDict.Add(rightSmallElectricModels[index2], doorHoles);
                        tempModelVectors.AddRange(addVectors);
                    }
                    // Unlike the left branch, the right branch adds the entry point explicitly
                    // before its wall path.
                    tempModelVectors.Add(toRoomPos);
                    tempModelVectors.AddRange(FindPathForWaterAndElectric.PointToPointForElectric(toRoomPos, toWalls[index], rightSmallElectricTempPos, GetWallByID(rightSmallElectricModels[index2].AttachedWallId), distanceToWall, height, fromToRooms.ToRoomId, false));
                    if (tempModelVectors[tempModelVectors.Count - 1].y == 0 && height != 0)
                    {
                        tempModelVectors.Add(FindPathForWaterAndElectric.GetMidPosUpOrDown(rightSmallElectricModels[index2].Target.transform, !isUpForModel));
                    }
                    else
                    {
                        tempModelVectors.Add(FindPathForWaterAndElectric.GetMidPosUpOrDown(rightSmallElectricModels[index2].Target.transform, isUpForModel));
                    }
                }
                else
                {
                    tempModelVectors = FindPathForWaterAndElectric.OneFindPathForElectric(rightSmallElectricModels[index2 - 1], rightSmallElectricModels[index2], distanceToWall, height, isUpForModel, false, false);
                    tempModelVectors.RemoveRange(0, 1);
                }
                // There is no ContainsKey guard here, so Dictionary.Add throws if a right model
                // already has a path.
                electriclModelVectorsForFixed.Add(rightSmallElectricModels[index2], tempModelVectors);
            }
        }
        // isFirst is false for rooms reached through a door. needLoadFist marks which list's first
        // model is built by LoadSmallElectricModelForFirstModel; in the two-sided case, only the
        // left list's first model is built that way.
        if (leftSmallElectricModels.Count >= 1 && rightSmallElectricModels.Count >= 1)
        {
            LoadWireForSmallElectric(isUpForModel, 0, leftSmallElectricModels, false, true, distanceToWall, height);
            LoadWireForSmallElectric(isUpForModel, 0, rightSmallElectricModels, false, false, distanceToWall, height);
        }
        else if (leftSmallElectricModels.Count == 0)
        {
            LoadWireForSmallElectric(isUpForModel, 2, rightSmallElectricModels, false, true, distanceToWall, height);
        }
        else if (rightSmallElectricModels.Count == 0)
        {
            LoadWireForSmallElectric(isUpForModel, 1, leftSmallElectricModels, false, true, distanceToWall, height);
        }
    }
    /// <summary>
    /// 添加丝线和管线 既是start到end就是end到start 对于门洞的处理
    /// </summary>
    void LoadWireForSmallElectric(bool isUpForModel, int isLeft, List<HydropowerAsset> models, bool isFirst, bool needLoadFist, float distanceToWall, float height)
    {
        List<WireItem> tempWireItems;
        // The sign sets the pitch of vertical bends: +90 when routing runs up to the model and -90
        // when it runs down.
        float tempRoomPosOffsetY = 0;
        //对起始模型需要进行一次判断 它应该在上面还是在下面 调整完数据之后 对管线决定正负号
        if (isUpForModel)
        {
            tempRoomPosOffsetY = 90;
        }
        else
        {
            tempRoomPosOffsetY = -90;
        }
        List<Vector3> tempModelVectors = new List<Vector3>();
        WireItem tempWireItem;
        foreach (HydropowerAsset model in models)
        {
            int wireId = 0;
            tempWireItems = new List<WireItem>();
            // The indexer throws if no path was stored for the model, so routing must come before
            // this call.
            tempModelVectors = electriclModelVectorsForFixed[model];
            ClearSameVectorAndSameLine(tempModelVectors);
            // When saved wiring exists for this model's id, either the stored points are used as
            // they are (alignment flag -1) or the path is recomputed. The result replaces the
            // stored path, and when several entries match, the last one wins.
            if (HydropowerHelper.HydropowerConfig.IsChangedWire)
            {
                for (int index = 0; index < HydropowerHelper.HydropowerConfig.ModelVectors.Count; index++)
                {
                    if (HydropowerHelper.HydropowerConfig.ModelVectors[index].ModelId == model.Id)
                    {
                        if (HydropowerHelper.HydropowerConfig.IsChangedLineAlignment == -1)
                        {
                            tempModelVectors = new List<Vector3>();

                            for (int index2 = 0; index2 < HydropowerHelper.HydropowerConfig.ModelVectors[index].ModelVectors.Count; index2++)
                            {
                                tempModelVectors.Add(new Vector3(HydropowerHelper.HydropowerConfig.ModelVectors[index].ModelVectors[index2].X, HydropowerHelper.HydropowerConfig.ModelVectors[index].ModelVectors[index2].Y,
                                HydropowerHelper.HydropowerConfig.ModelVectors[index].ModelVectors[index2].Z));
                            }
                        }
                        else
                        {
                            tempModelVectors = GetVectorsForChangedLineAlignment(tempModelVectors, model);
                        }
                        electriclModelVectorsForFixed[model] = tempModelVectors;
                    }
                }
            }

            // Each step i builds the pieces between point i-1 and point i. A path with fewer than
            // two points creates nothing but still gets an empty entry at the end.
            for (int index = 1; index <= tempModelVectors.Count - 1; index++)
            {
                //第一个模型不需要从门洞开始的那些 之前的已经做好的弱电走线 在模型之前就已经做好
                if (!isFirst && model == models[0] && needLoadFist)
                {
                    tempWireItems.AddRange(LoadSmallElectricModelForFirstModel(isUpForModel, tempModelVectors, models[0], distanceToWall, height));
                    break;
                }
                #region 创建管和线
                //只创建一个管子
                if (index == 1)
                {
                    // Models after the first, and a first model not built by the dedicated
                    // builder, get only a bend at point 1 with no straight piece before it.
                    // Because index+1 is read, this branch needs at least three points.
                    if (model.Id != models[0].Id || (!isFirst && model == models[0] && !needLoadFist))
                    {
                        //添加管子
                        GameObject wireObjStart = GameObject.Instantiate(Pipe_BendObj);
                        wireObjStart.transform.SetParent(theParent.transform);
                        tempWireItem = wireObjStart.AddComponent<WireItem>();
                        tempWireItem.SetPos(tempModelVectors[index], tempModelVectors[index], false, model, false, true);
                        wireObjStart.transform.position = tempModelVectors[index];
                        tempWireItem.WireId = wireId;
                        wireObjStart.transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalToFloor(tempModelVectors[index - 1], tempModelVectors[index], tempModelVectors[index + 1]), 0);

                        tempWireItems.Add(tempWireItem);
                    }
                    else
                    {
                        //添加线
                        GameObject wireObj = GameObject.Instantiate(Pipe_StraightObj);
                        wireObj.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
                        tempWireItem = wireObj.AddComponent<WireItem>();
                        // The visible-flag argument of SetPos depends on whether the first model
                        // of the start room is being built.
                        if (model.Id == models[0].Id && isFirst)
                        {
                            tempWireItem.SetPos(tempModelVectors[index - 1], tempModelVectors[index], false, model, true, true);
                        }
                        else
                        {
                            tempWireItem.SetPos(tempModelVectors[index - 1], tempModelVectors[index], true, model, true, true);
                        }
                        tempWireItem.WireId = wireId;
                        // Straight pieces advance wireId after taking it, so each bend shares its
                        // id with the straight piece that follows. For example: straight 0, bend
                        // 1, straight 1, straight 2.
                        wireId++;
                        tempWireItems.Add(tempWireItem);

                        //添加管子
                        GameObject wireObjStart = GameObject.Instantiate(Pipe_BendObj);
                        wireObjStart.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
                        tempWireItem = wireObjStart.AddComponent<WireItem>();
                        tempWireItem.SetPos(tempModelVectors[index], tempModelVectors[index], false, model, false, true);
                        wireObjStart.transform.position = tempModelVectors[index];

                        // The start room's first model turns vertically at point 1. Pitch is ±90,
                        // and the heading comes from the ceiling helper when routing goes up and
                        // from the floor helper when it goes down.
                        if (model == models[0] && isFirst)
                        {
                            if (isUpForModel)
                            {
                                wireObjStart.transform.localEulerAngles = new Vector3(tempRoomPosOffsetY, GetDegreeForVerticalToCeiling(tempModelVectors[index - 1], tempModelVectors[index], tempModelVectors[index + 1]), 0);
                            }
                            else
                            {
                                wireObjStart.transform.localEulerAngles = new Vector3(tempRoomPosOffsetY, GetDegreeForVerticalToFloor(tempModelVectors[index - 1], tempModelVectors[index], tempModelVectors[index + 1]), 0);
                            }
                        }
                        else
                        {
                            wireObjStart.transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalToFloor(tempModelVectors[index - 1], tempModelVectors[index], tempModelVectors[index + 1]), 0);
                        }
                        tempWireItem.WireId = wireId;
                        tempWireItems.Add(tempWireItem);
                    }
                }
                //最后一个管子
                else if (index == tempModelVectors.Count - 1)
                {
                    GameObject wireObj = GameObject.Instantiate(Pipe_StraightObj);
                    wireObj.transform.SetParent(theParent.transform);
                    tempWireItem = wireObj.AddComponent<WireItem>();
                    tempWireItem.SetPos(tempModelVectors[index - 1], tempModelVectors[index], false, model, true, true);
                    tempWireItem.WireId = wireId;
                    wireId++;
                    tempWireItems.Add(tempWireItem);

                    //弯的管子
                    GameObject wireObjStart = GameObject.Instantiate(Pipe_BendObj);
                    wireObjStart.transform.SetParent(theParent.transform);
                    tempWireItem = wireObjStart.AddComponent<WireItem>();
                    tempWireItem.SetPos(tempModelVectors[index - 1], tempModelVectors[index - 1], false, model, false, true);
                    wireObjStart.transform.position = tempModelVectors[tempModelVectors.Count - 2];
                    if (isUpForModel)
                    {
                        //贴着地面走的管子 垂直 顶灯和接线盒总在这种情况
                        if (tempModelVectors[tempModelVectors.Count - 2].y == 0)
                        {
                            wireObjStart.transform.localEulerAngles = new Vector3(-90, GetDegreeForVerticalToFloor(tempModelVectors[index - 2], tempModelVectors[index - 1], tempModelVectors[index]), 0);
                        }
                        else
                        {
                            wireObjStart.transform.localEulerAngles = new Vector3(tempRoomPosOffsetY, GetDegreeForVerticalToCeiling(tempModelVectors[index - 2], tempModelVectors[index - 1], tempModelVectors[index]), 0);
                        }
                    }
                    else
                    {
                        // When routing goes down, tempRoomPosOffsetY is -90, so the bend matches
                        // the floor case above.
                        wireObjStart.transform.localEulerAngles = new Vector3(tempRoomPosOffsetY, GetDegreeForVerticalToFloor(tempModelVectors[index - 2], tempModelVectors[index - 1], tempModelVectors[index]), 0);
                    }
                    tempWireItem.WireId = wireId;
                    tempWireItems.Add(tempWireItem);
                }
                else
                {
                    //第一个门那里特殊（把TPipe再制作一遍贴墙旋转）
                    if (model.Id == models[0].Id && index == 2 && isLeft == 0 && isFirst)
                    {
                        //添加管子
                        GameObject wireObjStart = GameObject.Instantiate(Pipe_BendObj);
                        wireObjStart.transform.SetParent(theParent.transform);
                        tempWireItem = wireObjStart.AddComponent<WireItem>();
                        tempWireItem.SetPos(tempModelVectors[index], tempModelVectors[index], false, model, false, true);
                        wireObjStart.transform.position = tempModelVectors[index];
                        tempWireItem.WireId = wireId;
                        wireObjStart.transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalToFloor(tempModelVectors[index - 1], tempModelVectors[index], tempModelVectors[index + 1]), 0);
                        tempWireItems.Add(tempWireItem);
                    }
                    else if (index != tempModelVectors.Count - 2)
                    {
                        //添加管子
                        GameObject wireObjStart = GameObject.Instantiate(Pipe_BendObj);
                        wireObjStart.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
                        tempWireItem = wireObjStart.AddComponent<WireItem>();
                        tempWireItem.SetPos(tempModelVectors[index], tempModelVectors[index], false, model, false, true);
                        wireObjStart.transform.position = tempModelVectors[index];
                        // A change in height on either side makes this a vertical bend. On the
                        // floor it uses -90; otherwise it uses the ceiling heading, with the
                        // neighbouring points passed in reverse order.
                        if (tempModelVectors[index].y - tempModelVectors[index - 1].y != 0 || tempModelVectors[index].y - tempModelVectors[index + 1].y != 0)//贴着地面走的管子 垂直
                        {
                            if (tempModelVectors[index].y == 0)
                            {
                                wireObjStart.transform.localEulerAngles = new Vector3(-90, GetDegreeForVerticalToFloor(tempModelVectors[index - 1], tempModelVectors[index], tempModelVectors[index + 1]), 0);
                            }
                            else
                            {
                                wireObjStart.transform.localEulerAngles = new Vector3(tempRoomPosOffsetY, GetDegreeForVerticalToCeiling(tempModelVectors[index + 1], tempModelVectors[index], tempModelVectors[index - 1]), 0);
                            }
                        }
                        else
                        {
                            wireObjStart.transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalToFloor(tempModelVectors[index - 1], tempModelVectors[index], tempModelVectors[index + 1]), 0);
                        }

                        tempWireItem.WireId = wireId;
                        tempWireItems.Add(tempWireItem);
                    }

                    GameObject wireObj = GameObject.Instantiate(Pipe_StraightObj);
                    wireObj.transform.SetParent(theParent.transform);
                    tempWireItem = wireObj.AddComponent<WireItem>();

                    // The third SetPos argument is false for a segment that changes height and
                    // true for a level one.
                    if (tempModelVectors[index].y - tempModelVectors[index - 1].y != 0)
                    {
                        tempWireItem.SetPos(tempModelVectors[index - 1], tempModelVectors[index], false, model, true, true);
                    }
                    else
                    {
                        tempWireItem.SetPos(tempModelVectors[index - 1], tempModelVectors[index], true, model, true, true);
                    }
                    tempWireItem.WireId = wireId;
                    wireId++;
                    tempWireItems.Add(tempWireItem);

                }
                #endregion
            }
            // Dictionary.Add throws on a repeated model id, so each model's pieces can be
            // registered only once.
            modelWiresAndPipesDict.Add(model.Id, tempWireItems);
        }

    }
    #endregion
}
