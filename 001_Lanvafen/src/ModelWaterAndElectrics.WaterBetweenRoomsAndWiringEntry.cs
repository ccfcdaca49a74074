using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class ModelWaterAndElectrics : ISingleton<ModelWaterAndElectrics>
{
    //水路用
    private void GetVectorsInDifferentRooms(string fromRoomId, string lastRoomId, List<HydropowerAsset> fromModels,
            List<HydropowerAsset> toModels, bool isUpForModel, float height)
    {
        // Recursive room walk: fromRoomId is the room being routed and lastRoomId the room just
        // left, used so the walk does not step straight back. The target room is always
        // toModels[0].RoomId, so toModels must be non-empty, and both room ids must be keys of
        // idRoomDict or the lookups throw KeyNotFoundException.
        List<HydropowerWall> fromWalls = HydropowerHelper.idRoomDict[fromRoomId].Walls;
        List<HydropowerWall> toWalls = HydropowerHelper.idRoomDict[toModels[0].RoomId].Walls;

        FindNextRoomIdByWalls(fromWalls, fromRoomId);
        // This can be null when no wall pair is found between the two rooms; in the first room
        // that ends the routing before any point is collected.
        FromToWallId fromToWallId = GetNearestFromToWallId(fromRoomId, toModels[0].RoomId);

        string newFromRoomId = string.Empty;
        FromToRooms fromToRooms = new FromToRooms();
        // The first call is recognised by standing in the source models' own room; only this
        // branch starts the route from the models themselves.
        if (fromRoomId == fromModels[0].RoomId)
        {
            if (fromToWallId == null)
            {
                return;
            }
            // The point list is reset only here, so every recursive call appends to the list
            // started in the source room.
            modelVectorsForTwoRooms = new List<Vector3>();
            // The exit wall is located by searching fromWalls for the wall object; if it is not in
            // this room's list, IndexOf gives -1.
            fromToRooms = GetFromToRoomsByFromRoomIdAndFromWallIndex(fromRoomId, fromWalls.IndexOf(GetWallByID(fromToWallId.fromWallId)), fromToRoomsListForWater, string.Empty);
            modelVectorsForTwoRooms.AddRange(GetVectorsFromNearestModelToWall(fromModels, fromWalls, fromToRooms, isUpForModel, height));

            // After the first leg, routing carries on inside the neighbouring room, so its walls
            // replace the source room's walls.
            fromWalls = HydropowerHelper.idRoomDict[fromToRooms.ToRoomId].Walls;

            newFromRoomId = fromToRooms.ToRoomId;
            // The entry point in the next room drops to y 0 when the connecting wall's height
            // differs from the plan's floor height and a non-zero height was asked for; otherwise
            // it stays at the requested height. For example, height 0.3 through a wall shorter
            // than FloorHeight enters at y 0.
            if (GetWallByID(fromToRooms.ToWallId).Size.y != HousePlanHelper.Plan.FloorHeight && height != 0)
            {
                fromPoint = Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRooms.ToRoomPos), 0);
            }
            else
            {
                fromPoint = Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRooms.ToRoomPos), height);
            }
        }
        else
        {
            // On recursive calls the caller has already moved into this room, so no first leg is
            // built.
            newFromRoomId = fromRoomId;
        }
        //找到房间的边
        FindNextRoomIdByWalls(fromWalls, newFromRoomId);
        // The nearest wall is recomputed for the room actually being routed, which differs from
        // fromRoomId after the first leg.
        fromToWallId = GetNearestFromToWallId(newFromRoomId, toModels[0].RoomId);
        // On recursive calls the entry point comes from the connection that led here (lastRoomId
        // to fromRoomId), using the same floor-level rule as above. That connection's ToWallId is
        // also the entry wall index that the loops below pass on.
        if (fromRoomId != lastRoomId)
        {
            fromToRooms = GetFromToRoomsByFromToRoomId(lastRoomId, fromRoomId, fromToRoomsListForWater);
            if (GetWallByID(fromToRooms.ToWallId).Size.y != HousePlanHelper.Plan.FloorHeight && height != 0)
            {
                fromPoint = Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRooms.ToRoomPos), 0);
            }
            else
            {
                fromPoint = Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRooms.ToRoomPos), height);
            }
        }
        // Three passes in priority order: a connection straight into the target room ends the
        // walk; otherwise a connection leaving through the nearest wall; otherwise any other
        // connection. Only the first matching entry of each pass is used.
        for (int i = 0; i < fromToRoomsListForWater.Count; i++)
        {
            if (fromToRoomsListForWater[i].FromRoomId == newFromRoomId &&
                fromToRoomsListForWater[i].ToRoomId == toModels[0].RoomId)
            {
                // The leg runs around this room's walls from the entry wall to the connection's
                // exit wall, starting at fromPoint.
                modelVectorsForTwoRooms.AddRange(
                    GetFromToRoomVectorAndLoadPipe(fromWalls, fromToRoomsListForWater[i], fromPoint,
                    fromWalls.IndexOf(GetWallByID(fromToRooms.ToWallId)), isUpForModel,
                    toModels[0].Type, height));
                // Direct link found: the collected points go to SortModelsAndLoadPipe and the
                // recursion stops here.
                SortModelsAndLoadPipe(fromToRoomsListForWater[i], height, toModels, isUpForModel, modelVectorsForTwoRooms);
                return;
            }
        }
        for (int i = 0; i < fromToRoomsListForWater.Count; i++)
        {
            // The excluded ToRoomId is the room the walk came from: lastRoomId on recursive calls,
            // or the source room when the first leg has just moved into its neighbour.
            if (fromToRoomsListForWater[i].FromRoomId == newFromRoomId &&
            fromToWallId != null && fromToRoomsListForWater[i].FromWallIndex == fromWalls.IndexOf(GetWallByID(fromToWallId.fromWallId))
            && fromToRoomsListForWater[i].ToRoomId != (newFromRoomId == fromRoomId ? lastRoomId : fromRoomId))
            {
                modelVectorsForTwoRooms.AddRange(
                    GetFromToRoomVectorAndLoadPipe(fromWalls, fromToRoomsListForWater[i], fromPoint,
                    fromWalls.IndexOf(GetWallByID(fromToRooms.ToWallId)), isUpForModel,
                    toModels[0].Type, height));
                // The current room becomes lastRoomId for the next step. The walk ends only when a
                // direct link is found or no pass matches.
                GetVectorsInDifferentRooms(fromToRoomsListForWater[i].ToRoomId, fromToRoomsListForWater[i].FromRoomId,
                    fromModels, toModels, isUpForModel, height);
                return;
            }
        }
        for (int i = 0; i < fromToRoomsListForWater.Count; i++)
        {
            // Fallback pass: same exclusion of the previous room, but the exit wall is not
            // required to be the nearest one.
            if (fromToRoomsListForWater[i].FromRoomId == newFromRoomId && fromToRoomsListForWater[i].ToRoomId != (newFromRoomId == fromRoomId ? lastRoomId : fromRoomId))
            {
                modelVectorsForTwoRooms.AddRange(
                    GetFromToRoomVectorAndLoadPipe(fromWalls, fromToRoomsListForWater[i], fromPoint,
                    fromWalls.IndexOf(GetWallByID(fromToRooms.ToWallId)), isUpForModel,
                    toModels[0].Type, height));
                GetVectorsInDifferentRooms(fromToRoomsListForWater[i].ToRoomId, fromToRoomsListForWater[i].FromRoomId,
                    fromModels, toModels, isUpForModel, height);
                return;
            }
        }
    }

    //水路用
    public void ClearSameVectorAndSameLine(List<Vector3> vectors)
    {
        // A copy is scanned so that removing items from vectors does not shift the indices being
        // compared in the first pass.
        List<Vector3> vectorsNew = new List<Vector3>();
        foreach (Vector3 item in vectors)
        {
            vectorsNew.Add(item);
        }

        // Filled only in the second pass and removed afterwards, so each collinearity test sees
        // the list unchanged.
        List<Vector3> sameVector = new List<Vector3>();
        for (int i = 0; i < vectorsNew.Count - 1; i++)
        {
            // Consecutive duplicates lose one copy; for example [A, A, B] becomes [A, B].
            if (vectorsNew[i] == vectorsNew[i + 1])
            {
                vectors.Remove(vectorsNew[i]);
            }
        }
        // A middle point is dropped when it lies on a straight line with both neighbours and all
        // three share the same y. For example (0,1,0), (1,1,0), (2,1,0) loses (1,1,0), while
        // points on a vertical rise keep their corners because their y values differ.
        for (int i = 1; i < vectors.Count - 1; i++)
        {
            if (MyMathf.PointCollineation(vectors[i - 1], vectors[i], vectors[i + 1]))
            {
                if (vectors[i - 1].y == vectors[i].y)
                {
                    if (vectors[i].y == vectors[i + 1].y)
                    {
                        sameVector.Add(vectors[i]);
                    }
                }
            }
        }
        if (sameVector.Count > 0)
        {
            for (int i = 0; i < sameVector.Count; i++)
            {
                vectors.Remove(sameVector[i]);
            }
        }
    }

    //水路用
    private List<Vector3> GetFromToRoomVectorAndLoadPipe(List<HydropowerWall> fromWalls,
        FromToRooms fromToRooms, Vector3 fromPoint,
        int fromIndex, bool isUpForModel, HydropowerAssetType type, float height)
    {
        // fromIndex is the entry wall and fromToRooms.FromWallIndex the exit wall. addAndMinus is
        // the index difference and fromIndex1 the step count going the other way around the room,
        // which decides the direction flag passed to PointToPointForWater.
        List<Vector3> fromToRoomVectors = new List<Vector3>();

        int fromWallIndex = fromToRooms.FromWallIndex;
        int addAndMinus = fromIndex - fromWallIndex;
        int fromIndex1 = 0;

        // Example with 6 walls: entry 4, exit 1 gives addAndMinus 3 and fromIndex1 6 - 4 + 1 = 3.
        // Entry 1, exit 5 gives addAndMinus -4 and fromIndex1 6 - 5 + 1 = 2.
        if (addAndMinus > 0)
        {
            fromIndex1 = fromWalls.Count - fromIndex + fromWallIndex;
        }
        else if (addAndMinus < 0)
        {
            fromIndex1 = fromWalls.Count - fromWallIndex + fromIndex;
        }
        else
        {
            // Entry and exit on the same wall: both values are 0, so the equality case below is
            // taken.
            fromIndex1 = 0;
        }

        // true is passed when the count going down by index (wrapping from 0 to the last wall) is
        // no larger than going up. For example, entry 4 and exit 2 (2 down against 4 up) and the 3
        // against 3 tie both give true. The five conditions cover every sign and size case, so
        // exactly one call runs.
        if (Mathf.Abs(addAndMinus) > fromIndex1 && addAndMinus < 0 ||
            Mathf.Abs(addAndMinus) < fromIndex1 && addAndMinus > 0 ||
            Mathf.Abs(addAndMinus) == fromIndex1)
        {
            fromToRoomVectors.AddRange(FindPathForWaterAndElectric.PointToPointForWater(fromPoint,
                fromWalls[fromIndex], fromToRooms.FromRoomPos, fromWalls[fromWallIndex], height, fromToRooms.FromRoomId, true, type));
        }
        else if (Mathf.Abs(addAndMinus) < fromIndex1 && addAndMinus < 0 ||
            Mathf.Abs(addAndMinus) > fromIndex1 && addAndMinus > 0)
        {
            fromToRoomVectors.AddRange(FindPathForWaterAndElectric.PointToPointForWater(fromPoint,
                fromWalls[fromIndex], fromToRooms.FromRoomPos, fromWalls[fromWallIndex], height, fromToRooms.FromRoomId, false, type));
        }
        return fromToRoomVectors;
    }

    //水路用
    private List<Vector3> GetVectorsFromNearestModelToWall(List<HydropowerAsset> fromModels,
        List<HydropowerWall> walls, FromToRooms fromToRooms, bool isUpForModel, float height)
    {
        // Builds the first leg from the source models to the room exit fromToRooms.FromRoomPos at
        // the given height, and sets isTPipeForWaterFromRoom to 3, 2 or 1 depending on which start
        // case below is taken. An empty fromModels skips every branch and returns an empty list.
        List<Vector3> vectors = new List<Vector3>();
        // A single water intake, or a single hot water port while HeatHotOutLet has an id, starts
        // from the fitting itself. The inner test also requires the port to be HeatHotOutLet.
        if ((fromModels.Count == 1 && fromModels[0].Type == HydropowerAssetType.WaterIntake) ||
            (fromModels.Count == 1 && fromModels[0].Type == HydropowerAssetType.HotWaterPort && HeatHotOutLet.Id != null))       //为了增加功能--添加热水出水口
        {
            if (fromModels[0].Type == HydropowerAssetType.WaterIntake ||
            (fromModels[0].Type == HydropowerAssetType.HotWaterPort && HeatHotOutLet.Id == fromModels[0].Id))       //为了增加功能--添加热水出水口
            {
                isTPipeForWaterFromRoom = 3;
                int fromIndex = 0;
                if (fromModels[0].Type == HydropowerAssetType.WaterIntake)
                {
                    // The first point comes from GetMidPosUpOrDown on the fitting; the next point
                    // keeps its plan position at the route height, giving a vertical segment.
                    vectors.Add(
                        FindPathForWaterAndElectric.GetMidPosUpOrDown(fromModels[0].Target.transform, isUpForModel));
                    fromIndex = walls.IndexOf(GetWallByID(fromModels[0].AttachedWallId));
                }
                else
                {
                    vectors.Add(
                        FindPathForWaterAndElectric.GetMidPosUpOrDown(HeatHotOutLet.Target.transform, isUpForModel));
                    fromIndex = walls.IndexOf(GetWallByID(HeatHotOutLet.AttachedWallId));
                }
                vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(vectors[vectors.Count - 1]), height));
                // Walks down the wall indices from the fitting's wall, adding each wall start,
                // wrapping from 0 to the last wall. Example with 5 walls, fitting on wall 1, exit
                // wall 3: starts of walls 1, 0, 4, 3. With the fitting on wall 3 and exit wall 1:
                // walls 3 and 2, then stop.
                for (int i = fromIndex; i >= 0; i--)
                {
                    if (i == fromToRooms.FromWallIndex)
                    {
                        break;
                    }
                    vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(walls[i].Start), height));
                    if (i == 0)
                    {
                        for (int j = walls.Count - 1; j >= fromToRooms.FromWallIndex; j--)
                        {
                            vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(walls[j].Start), height));
                        }
                    }
                }
                // The exit point is appended once, flattened to the route height, so a trailing
                // copy of it is removed first.
                if (vectors[vectors.Count - 1] == fromToRooms.FromRoomPos)
                {
                    vectors.RemoveAt(vectors.Count - 1);
                }
                vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRooms.FromRoomPos), height));
                return vectors;
            }
        }
        // With several models, entries before the last are checked for sitting on the exit wall or
        // a wall next to it; the last iteration is the fallback that picks a side list.
        for (int i = 0; i < fromModels.Count; i++)
        {
            if (i == fromModels.Count - 1)
            {
                // Picks the stored side lists for this room whose first model has the source type.
                // If no entry matches, leftWaterModels and rightWaterModels keep whatever
                // SortModelsForWater last left in them.
                for (int j = 0; j < roomIdLeftRightModelsForWater.Count; j++)
                {
                    if (roomIdLeftRightModelsForWater[j].roomID == fromModels[0].RoomId)
                    {
                        if (roomIdLeftRightModelsForWater[j].LeftModels.Count > 0)
                        {
                            if (roomIdLeftRightModelsForWater[j].LeftModels[0].Type == fromModels[0].Type)
                            {
                                leftWaterModels = roomIdLeftRightModelsForWater[j].LeftModels;
                                rightWaterModels = roomIdLeftRightModelsForWater[j].RightModels;
                                break;
                            }
                        }
                        else if (roomIdLeftRightModelsForWater[j].RightModels.Count > 0)
                        {
                            if (roomIdLeftRightModelsForWater[j].RightModels[0].Type == fromModels[0].Type)
                            {
                                leftWaterModels = roomIdLeftRightModelsForWater[j].LeftModels;
                                rightWaterModels = roomIdLeftRightModelsForWater[j].RightModels;
                                break;
                            }
                        }
                    }
                }
                // Left side: if a left model's recorded pipe already passes the exit wall's start,
                // the leg joins it there (value 2). Otherwise it starts at the last left model and
                // walks down the wall indices (value 1).
                if (leftWaterModels.Count > 0)
                {
                    for (int j = 0; j < leftWaterModels.Count; j++)
                    {
                        // Indexing waterModelVectorsDict throws KeyNotFoundException for a model
                        // without a recorded pipe.
                        if (waterModelVectorsDict[leftWaterModels[j]].Contains(walls[fromToRooms.FromWallIndex].Start))
                        {
                            isTPipeForWaterFromRoom = 2;
                            vectors.Add(
                                Helper.Vec2ToVec3(Helper.Vec3ToVec2(walls[fromToRooms.FromWallIndex].Start), height));
                            break;
                        }
                    }
                    if (vectors.Count == 0)
                    {
                        isTPipeForWaterFromRoom = 1;
                        vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(leftWaterModels[leftWaterModels.Count - 1].Target.transform.position), height));
                        int fromIndex = walls.IndexOf(GetWallByID(leftWaterModels[leftWaterModels.Count - 1].AttachedWallId));
                        // Unlike the single-fitting walk, the start is added before the exit test,
                        // so the exit wall's own start is always included.
                        for (int j = fromIndex; j >= 0; j--)
                        {
                            vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(walls[j].Start), height));
                            if (j == fromToRooms.FromWallIndex)
                            {
                                break;
                            }
                            if (j == 0)
                            {
                                for (int k = walls.Count - 1; k >= fromToRooms.FromWallIndex; k--)
                                {
                                    vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(walls[k].Start), height));
                                }
                            }
                        }
                    }
                }
                else if (rightWaterModels.Count > 0)
                {
                    for (int j = 0; j < rightWaterModels.Count; j++)
                    {
                        // Same join test as the left side, against the right side's recorded
                        // pipes.
                        if (waterModelVectorsDict[rightWaterModels[j]].Contains(walls[fromToRooms.FromWallIndex].Start))
                        {
                            isTPipeForWaterFromRoom = 2;
                            vectors.Add(
                                Helper.Vec2ToVec3(Helper.Vec3ToVec2(walls[fromToRooms.FromWallIndex].Start), height));
                            break;
                        }
                    }
                    if (vectors.Count == 0)
                    {
                        isTPipeForWaterFromRoom = 1;
                        vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(rightWaterModels[rightWaterModels.Count - 1].Target.transform.position), height));
                        int fromIndex = walls.IndexOf(GetWallByID(rightWaterModels[rightWaterModels.Count - 1].AttachedWallId));
                        // Right side walks up the wall indices instead, starting from the index
                        // GetAddOrMinusIndexForWall returns with true, wrapping from the last wall
                        // to 0 and stopping after the exit wall's start.
                        for (int j = GetAddOrMinusIndexForWall(fromIndex, true, walls.Count); j <= walls.Count - 1; j++)
                        {
                            vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(walls[j].Start), height));
                            if (j == fromToRooms.FromWallIndex)
                            {
                                break;
                            }
                            if (j == walls.Count - 1)
                            {
                                for (int k = 0; k <= fromToRooms.FromWallIndex; k++)
                                {
                                    vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(walls[k].Start), height));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // No side models: the leg starts at the first water intake in waterModelDict,
                    // so at least one intake must be listed there.
                    isTPipeForWaterFromRoom = 3;
                    vectors.Add(FindPathForWaterAndElectric.GetMidPosUpOrDown(
                        waterModelDict[HydropowerAssetType.WaterIntake][0].Target.transform, isUpForModel));
                    vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(vectors[vectors.Count - 1]), height));
                    int fromIndex = walls.IndexOf(GetWallByID(waterModelDict[HydropowerAssetType.WaterIntake][0].AttachedWallId));
                    for (int j = fromIndex; j >= 0; j--)
                    {
                        // The walk stops at the exit wall only when its start, or that start moved
                        // back along the neighbouring wall's Forward by this wall's Size.z, equals
                        // the exit point; otherwise that wall start is added too.
                        if (j == fromToRooms.FromWallIndex &&
                            (walls[j].Start == fromToRooms.FromRoomPos ||
                            walls[j].Start - walls[GetAddOrMinusIndexForWall(j, false, walls.Count)].Forward * walls[j].Size.z ==
                            fromToRooms.FromRoomPos))
                        {
                            break;
                        }
                        vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(walls[j].Start), height));
                        if (j == 0)
                        {
                            for (int k = walls.Count - 1; k >= fromToRooms.FromWallIndex; k--)
                            {
                                vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(walls[k].Start), height));
                            }
                        }
                    }
                }
                if (vectors[vectors.Count - 1] == fromToRooms.FromRoomPos)
                {
                    vectors.RemoveAt(vectors.Count - 1);
                }
                vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRooms.FromRoomPos), height));
                return vectors;
            }
            else
            {
                // A model on the exit wall itself: only the last left model adds its own position
                // (value 1); other side models keep value 2. The wall start is skipped when it
                // coincides with the exit point.
                if (fromModels[i].AttachedWallId == walls[fromToRooms.FromWallIndex].Id)
                {
                    if (leftWaterModels.Contains(fromModels[i]))
                    {
                        isTPipeForWaterFromRoom = 2;
                        if (leftWaterModels[leftWaterModels.Count - 1] == fromModels[i])
                        {
                            vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromModels[i].Target.transform.position), height));
                            isTPipeForWaterFromRoom = 1;
                        }
                    }
                    else if (rightWaterModels.Contains(fromModels[i]))
                    {
                        isTPipeForWaterFromRoom = 2;
                    }
                    if (Helper.Vec2ToVec3(Helper.Vec3ToVec2(walls[fromToRooms.FromWallIndex].Start), height) != fromToRooms.FromRoomPos)
                    {
                        vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(walls[fromToRooms.FromWallIndex].Start), height));
                    }
                    vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRooms.FromRoomPos), height));
                    return vectors;
                }
                // A model on the wall that GetAddOrMinusIndexForWall returns with false: if its
                // recorded pipe already reaches the exit point or the exit wall's start, only the
                // exit point is added (value 2); otherwise the leg runs model, wall start, exit
                // (value 1).
                if (fromModels[i].AttachedWallId ==
                    walls[GetAddOrMinusIndexForWall(fromToRooms.FromWallIndex, false, walls.Count)].Id)
                {
                    isTPipeForWaterFromRoom = 2;
                    if (
                        !waterModelVectorsDict[fromModels[i]].Contains(Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRooms.FromRoomPos)
                        , height)) &&
                        !waterModelVectorsDict[fromModels[i]].Contains(Helper.Vec2ToVec3(Helper.Vec3ToVec2(walls[fromToRooms.FromWallIndex].Start)
                        , height)))
                    {
                        isTPipeForWaterFromRoom = 1;
                        vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromModels[i].Target.transform.position), height));
                        vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(walls[fromToRooms.FromWallIndex].Start), height));
                    }
                    vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRooms.FromRoomPos), height));
                    return vectors;
                }
                // The same test for the neighbour returned with true, which uses the exit wall's
                // end, then its start, before the exit point.
                if (fromModels[i].AttachedWallId ==
                    walls[GetAddOrMinusIndexForWall(fromToRooms.FromWallIndex, true, walls.Count)].Id)
                {
                    isTPipeForWaterFromRoom = 2;
                    if (
                        !waterModelVectorsDict[fromModels[i]].Contains(Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRooms.FromRoomPos)
                        , height)) &&
                        !waterModelVectorsDict[fromModels[i]].Contains(Helper.Vec2ToVec3(Helper.Vec3ToVec2(walls[fromToRooms.FromWallIndex].End)
                        , height)))
                    {
                        isTPipeForWaterFromRoom = 1;
                        vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromModels[i].Target.transform.position), height));
                        vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(walls[fromToRooms.FromWallIndex].End), height));
                    }
                    if (Helper.Vec2ToVec3(Helper.Vec3ToVec2(walls[fromToRooms.FromWallIndex].Start), height) != fromToRooms.FromRoomPos)
                    {
                        vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(walls[fromToRooms.FromWallIndex].Start), height));
                    }
                    vectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRooms.FromRoomPos), height));
                    return vectors;
                }
            }
        }
        return vectors;
    }

    //水路用
    private HydropowerAsset SortModelsForWater(Vector2 fromPoint,
        Vector2 directionPoint, List<HydropowerAsset> models)
    {
        List<HydropowerAsset> toModels = new List<HydropowerAsset>();
        // Resets the shared angle map and both side lists, then classifies each model by the
        // unsigned angle (0 to 180) between the line from the model to fromPoint and the line from
        // directionPoint to fromPoint.
        toModelVectorDict = new Dictionary<float, HydropowerAsset>();
        rightWaterModels = new List<HydropowerAsset>();
        leftWaterModels = new List<HydropowerAsset>();
        Vector2 toDirectionVector = fromPoint - directionPoint;
        float axis = Vector2.Angle(toDirectionVector, Vector2.right);
        for (int i = 0; i < models.Count; i++)
        {
            float angle = Vector2.Angle(fromPoint - Helper.Vec3ToVec2(models[i].Target.transform.position), toDirectionVector);
            Debug.Log(angle);
            // Equal angles are split by 0.1 degree: the farther model gets the larger angle. If
            // the nudged angle is also taken, Dictionary.Add throws ArgumentException.
            if (toModelVectorDict.ContainsKey(angle))
            {
                float distance = Vector2.Distance(fromPoint, Helper.Vec3ToVec2(toModelVectorDict[angle].Target.transform.position));
                float distance1 = Vector2.Distance(fromPoint, Helper.Vec3ToVec2(models[i].Target.transform.position));
                if (distance < distance1)
                {
                    angle += 0.1f;
                }
                else
                {
                    angle -= 0.1f;
                }
            }
            toModelVectorDict.Add(angle, models[i]);
            toModels.Add(models[i]);
        }
        float[] angles = new float[toModelVectorDict.Keys.Count];
        int j = 0;
        foreach (var item in toModelVectorDict.Keys)
        {
            angles[j] = item;
            j++;
        }
        // Sorted descending, so left holds angles of 90 or more, largest first. Right is reversed
        // to ascending order below, so both lists end with the model nearest the 90 degree line.
        Array.Sort(angles);
        Array.Reverse(angles);
        for (int i = 0; i < angles.Length; i++)
        {
            if (angles[i] >= 90)
            {
                leftWaterModels.Add(toModelVectorDict[angles[i]]);
            }
            else
            {
                rightWaterModels.Add(toModelVectorDict[angles[i]]);
            }
        }

        rightWaterModels.Reverse();

        // Example: angles 170, 120, 95, 80, 30 give left [170, 120, 95] and right [30, 80], so the
        // 95 degree model is returned. models must be non-empty, or indexing the empty right list
        // throws.
        if (leftWaterModels.Count >= 1)
        {
            return leftWaterModels[leftWaterModels.Count - 1];
        }
        else
        {
            return rightWaterModels[rightWaterModels.Count - 1];
        }
    }

    /// <summary>
    /// 底座版用
    /// </summary>
    public void LoadWiresForSameDirectionForFixed(float floor, float distanceToWallForWeak,
                    float distanceToWallForStrong, float bewteenWires, float ceiling,
        bool isSameDirection, bool isUpForModel)
    {
        // isStop aborts before any vectors are computed.
        if (isStop)
        {
            return;
        }

        // The checks below read electriclModelVectorsForFixed after this call. An empty map or any
        // null value returns early, which in this variant also skips the weak wiring.
        GetElectricVectorsForFixed(0, distanceToWallForStrong, distanceToWallForWeak, floor, bewteenWires,
            isSameDirection, ceiling, isUpForModel);

        if (electriclModelVectorsForFixed.Count == 0)
        {
            return;
        }
        foreach (var item in electriclModelVectorsForFixed)
        {
            if (item.Value == null)
            {
                return;
            }
        }
        // Strong wiring runs for the left and then the right side before the weak wiring.
        LoadWireForElectricFixed(leftForStrongBoxForFixed, isUpForModel, ceiling);
        LoadWireForElectricFixed(rightForStrongBoxForFixed, isUpForModel, ceiling);

        LoadWeakElectricForFixed(distanceToWallForWeak, floor, bewteenWires, isSameDirection, ceiling, isUpForModel);
    }

    /// <summary>
    /// 底座版用
    /// </summary>
    public void LoadWiresForStandradFixed(float floor, float distanceToWallForWeak,
                    float distanceToWallForStrong, float bewteenWires, float ceiling, bool isSameDirection,
        bool isUpForModel)
    {
        // Same steps as the same-direction variant, but the weak wiring runs first, with
        // isUpForModel forced to false, so it is laid even when the strong checks return early.
        if (isStop)
        {
            return;
        }
        GetElectricVectorsForFixed(0, distanceToWallForStrong, distanceToWallForWeak, floor, bewteenWires,
            isSameDirection, ceiling, isUpForModel);

        LoadWeakElectricForFixed(distanceToWallForWeak, floor, bewteenWires, isSameDirection, ceiling, false);

        if (electriclModelVectorsForFixed.Count == 0)
        {
            return;
        }
        foreach (var item in electriclModelVectorsForFixed)
        {
            if (item.Value == null)
            {
                return;
            }
        }

        LoadWireForElectricFixed(leftForStrongBoxForFixed, isUpForModel, ceiling);
        LoadWireForElectricFixed(rightForStrongBoxForFixed, isUpForModel, ceiling);
    }


    //底座版用
    private void AddStrongBoxCircuit(bool isSameDirection, int indexForStrongBox)
    {
        // Each high power socket becomes its own circuit keyed by itself. Small power sockets,
        // switch panels and the first weak electric box share a single circuit keyed by its first
        // sorted model. StrongBoxCircuitForFixed is not cleared here, so a model already used as a
        // key makes Add throw ArgumentException.
        List<HydropowerAsset> strongBoxCircuit;
        if (electricModelDict.ContainsKey(HydropowerAssetType.HighPowerSocket))
        {
            foreach (var item in electricModelDict[HydropowerAssetType.HighPowerSocket])                                    //把高功率模型放到强电箱对应的电路里
            {
                strongBoxCircuit = new List<HydropowerAsset>();
                strongBoxCircuit.Add(item);
                StrongBoxCircuitForFixed.Add(item, strongBoxCircuit);
            }
        }
        List<HydropowerAsset> strongBoxPowerSmallCircuit = new List<HydropowerAsset>();
        if (electricModelDict.ContainsKey(HydropowerAssetType.SmallPowerSocket))
        {
            strongBoxPowerSmallCircuit.AddRange(electricModelDict[HydropowerAssetType.SmallPowerSocket]);
        }
        if (electricModelDict.ContainsKey(HydropowerAssetType.SwitchPanel))
        {
            strongBoxPowerSmallCircuit.AddRange(electricModelDict[HydropowerAssetType.SwitchPanel]);
        }
        if (electricModelDict.ContainsKey(HydropowerAssetType.WeakElectricBox))
        {
            strongBoxPowerSmallCircuit.Add(electricModelDict[HydropowerAssetType.WeakElectricBox][0]);
        }
        if (strongBoxPowerSmallCircuit.Count > 0)
        {
            strongBoxCircuit = new List<HydropowerAsset>();
            foreach (var item in strongBoxPowerSmallCircuit)                                                             //把小功率模型排序
            {
                strongBoxCircuit.Add(item);
            }
            if (strongBoxCircuit.Count > 0)
            {
                // sortModels is reset before SortModelsForList because the sorted circuit is read
                // back from it, and its first entry becomes the circuit key.
                sortModels = new List<HydropowerAsset>();
                SortModelsForList(strongBoxCircuit, electricModelDict[HydropowerAssetType.StrongElectricBox][indexForStrongBox]);
                StrongBoxCircuitForFixed.Add(sortModels[0], sortModels);                                                                //把小功率模型放到强电箱对应的电路里
            }
        }
        // Orders every circuit key from the chosen strong box. This needs a StrongElectricBox
        // entry at indexForStrongBox whenever any circuit exists.
        if (StrongBoxCircuitForFixed.Count != 0)                                                                                    //把所有与强电箱相关的电路证券
        {
            List<HydropowerAsset> strongBoxModels = new List<HydropowerAsset>();
            strongBoxModels.AddRange(StrongBoxCircuitForFixed.Keys);
            SortModelsFromStrongBox(electricModelDict[HydropowerAssetType.StrongElectricBox][indexForStrongBox], strongBoxModels, isSameDirection);
        }
    }

    //底座版标准布点用
    private void LoadWeakElectricForFixed(float distanceToWallForWeak, float floor, float betweenWires,
        bool isSameDirection, float ceiling, bool isUpForModel)
    {
        List<HydropowerAsset> models;
        List<Vector3> fromPoints = new List<Vector3>();
        float height = 0;
        // Weak wires run at ceiling height only when models are up and the directions match;
        // otherwise they run at floor height. The standard fixed layout passes false, so its weak
        // wires always use the floor height.
        if (isUpForModel && isSameDirection)
        {
            height = ceiling;
        }
        else
        {
            height = floor;
        }
        // Both a weak box and weak sockets must be listed; the first weak box is wired to every
        // weak socket.
        if (electricModelDict.ContainsKey(HydropowerAssetType.WeakElectricBox) && electricModelDict.ContainsKey(HydropowerAssetType.WeakElectricSocket))
        {
            models = new List<HydropowerAsset>();
            models.AddRange(electricModelDict[HydropowerAssetType.WeakElectricSocket]);
            ConnectSmallElectricModelsAndLoadWire(electricModelDict[HydropowerAssetType.WeakElectricBox][0], electricModelDict[HydropowerAssetType.WeakElectricSocket],
                height, isUpForModel, distanceToWallForWeak);
        }
    }

    //底座版
    private HydropowerAsset FindNearestModelForFixed(HydropowerAsset fromModel, List<HydropowerAsset> models)
    {
        // Distances are measured between positions flattened by Helper.Vec3ToVec2. When two models
        // share a distance, the first one keeps the key. An empty list makes distances[0] throw
        // IndexOutOfRangeException.
        float[] distances = new float[models.Count];
        Dictionary<float, HydropowerAsset> dick = new Dictionary<float, HydropowerAsset>();
        for (int i = 0; i < models.Count; i++)
        {
            float distance = Vector2.Distance(Helper.Vec3ToVec2(fromModel.Target.transform.position), Helper.Vec3ToVec2(models[i].Target.transform.position));
            distances[i] = distance;
            if (!dick.ContainsKey(distance))
            {
                dick.Add(distance, models[i]);
            }
        }
        Array.Sort(distances);

        return dick[distances[0]];
    }
}
