/*
 * Builds the 3D point path for a weak-current wire that runs from source models in one room to
 * target models in another, crossing rooms through door holes.
 * GetVectorsForSmallElectricInDifferentRooms works one room per call and recurses into the next
 * room. It appends points to smallElectricModelVectorsForTwoRooms and records each door hole it
 * crosses in doorHoleForDifferentRoom. Once it finds a link into the target room, it passes the
 * points to SortModelsAndLoadWire. GetFromToRoomVectorForSmallElectric supplies each in-room
 * segment and the step through the door. Failures are reported through the shared isStop flag
 * rather than exceptions.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public partial class ModelWaterAndElectrics : ISingleton<ModelWaterAndElectrics>
{
    /// <summary>
    /// Call first with fromRoomId equal to the source model's room, so the branch below resets the
    /// path list and adds the leg from the model to the first door. Recursive calls pass the room
    /// just entered as fromRoomId and the room left as lastRoomId. The counter, entry point, path
    /// list and door-hole list are fields shared across these calls.
    /// </summary>
    private void GetVectorsForSmallElectricInDifferentRooms(string fromRoomId, string lastRoomId, List<HydropowerAsset> fromModels, List<HydropowerAsset> toModels
        , bool isUpForModel, float height, float distanceToWall)
    {
        // Each call, including each recursive hop, adds one to the shared counter. When it reaches
        // 10 the search gives up and raises isStop, which caps the number of rooms crossed.
        if (timeForFindDifferentRoom == 10)
        {
            isStop = true;
            return;
        }
        timeForFindDifferentRoom++;
        List<HydropowerWall> fromWalls = HydropowerHelper.idRoomDict[fromRoomId].Walls;

        List<HydropowerDoorHole> doorHoles = new List<HydropowerDoorHole>();
        for (int i = 0; i < fromWalls.Count; i++)
        {
            doorHoles.AddRange(fromWalls[i].DoorHoles);
        }
        List<HydropowerWall> toWalls = HydropowerHelper.idRoomDict[toModels[0].RoomId].Walls;

        FindNextRoomIdByDoorHoles(doorHoles, fromRoomId, height);
        // Picks the pair of walls, in this room and the target room, to route between. A null
        // result means no route and stops the search.
        FromToWallId s = GetNearestFromToWallIdForSmallElcetric(fromRoomId, toModels[0].RoomId);
        if (s == null)
        {
            isStop = true;
            return;
        }

        string nextRoomId = string.Empty;
        FromToRooms fromToRoom = new FromToRooms();
        // The source-room leg is built only on the first hop. Later hops continue from the entry
        // point that an earlier hop left in fromPointForSmallElectric.
        if (fromRoomId == fromModels[0].RoomId)
        {
            smallElectricModelVectorsForTwoRooms = new List<Vector3>();
            // The door holes come from the wall that s names as the target side, not from the
            // whole room.
            doorHoles = GetWallByID(s.toWallId).DoorHoles;
            Vector2 doorHoleVec;
            doorHoleVec = new Vector2();
            // With several door holes on that wall, the one whose 2D position is nearest the
            // midpoint of the source wall is chosen. With exactly one, it is taken directly.
            if (doorHoles.Count > 1)
            {
                Vector3 wallMidPos = (GetWallByID(s.fromWallId).Start + GetWallByID(s.fromWallId).End) / 2;
                List<Vector2> doorHolesVec = new List<Vector2>();
                for (int j = 0; j < doorHoles.Count; j++)
                {
                    doorHolesVec.Add(Helper.Vec3ToVec2(doorHoles[j].Position));
                }
                int dhIndex = FindPathForWaterAndElectric.FindNearestModel(Helper.Vec3ToVec2(wallMidPos), doorHolesVec);
                doorHoleVec = Helper.Vec3ToVec2(doorHoles[dhIndex].Position);
            }
            else
            {
                doorHoleVec = Helper.Vec3ToVec2(doorHoles[0].Position);
            }
            // fromWalls.IndexOf gives -1 if the wall is not in this room's list, and the lookup
            // then runs with that index.
            fromToRoom = GetFromToRoomsByFromRoomIdAndFromWallIndex(fromRoomId, fromWalls.IndexOf(GetWallByID(s.fromWallId)), fromToRoomsListForSmallElectric, s.nextRoomId);
            bool isSocket = false;
            if (toModels[0].Type == HydropowerAssetType.WeakElectricSocket)
            {
                isSocket = true;
            }
            // A fresh asset replaces any left over from an earlier route. Its Id is tested in the
            // passes below to decide whether the entry point is offset and whether a stored
            // door-hole sequence applies.
            outModelForSameDoorHole = new HydropowerAsset();
            List<Vector3> vectors = GetVectorsFromNearestModelToDoorHole(fromModels, fromWalls, fromToRoom, isUpForModel, height, distanceToWall, isSocket);
            // The door hole is recorded only when the model-to-door leg has more than one point.
            if (vectors.Count > 1)
            {
                doorHoleForDifferentRoom.Add(fromToRoom.doorHole);
            }
            smallElectricModelVectorsForTwoRooms.AddRange(vectors);
            // Moves the working room to the room behind the chosen door, so the passes below
            // search from there.
            fromWalls = HydropowerHelper.idRoomDict[fromToRoom.ToRoomId].Walls;
            nextRoomId = fromToRoom.ToRoomId;
            doorHoles = new List<HydropowerDoorHole>();
            for (int i = 0; i < fromWalls.Count; i++)
            {
                doorHoles.AddRange(fromWalls[i].DoorHoles);
            }
            // The entry point goes on the floor (y 0) when the entered wall's height differs from
            // the plan's floor height and a nonzero height was requested. Otherwise it is placed
            // at the requested height. For example, height 0.3 with a shorter wall gives y 0, and
            // height 0 always gives y 0.
            if (GetWallByID(fromToRoom.ToWallId).Size.y != HousePlanHelper.Plan.FloorHeight && height != 0)
            {
                fromPointForSmallElectric = Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRoom.ToRoomPos), 0);
            }
            else
            {
                fromPointForSmallElectric = Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRoom.ToRoomPos), height);
            }
        }
        else
        {
            nextRoomId = fromRoomId;
        }
        FindNextRoomIdByDoorHoles(doorHoles, nextRoomId, height);
        s = GetNearestFromToWallIdForSmallElcetric(nextRoomId, toModels[0].RoomId);

        if (s == null)
        {
            isStop = true;
            return;
        }
        // On a recursive hop, the entry point is rebuilt from the link between the previous room
        // and this one, using the same floor-or-height rule as above.
        if (fromRoomId != lastRoomId)
        {
            fromToRoom = GetFromToRoomsByFromToRoomId(lastRoomId, fromRoomId, fromToRoomsListForSmallElectric);
            if (GetWallByID(fromToRoom.ToWallId).Size.y != HousePlanHelper.Plan.FloorHeight && height != 0)
            {
                fromPointForSmallElectric = Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRoom.ToRoomPos), 0);
            }
            else
            {
                fromPointForSmallElectric = Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRoom.ToRoomPos), height);
            }
        }
        // First pass, highest priority: a link from the current room directly into the target
        // room, through a door leading where s points. A match finishes the route.
        for (int i = 0; i < fromToRoomsListForSmallElectric.Count; i++)
        {
            if (fromToRoomsListForSmallElectric[i].FromRoomId == nextRoomId &&
                fromToRoomsListForSmallElectric[i].ToRoomId == toModels[0].RoomId &&
                fromToRoomsListForSmallElectric[i].doorHole.NextRoomId == s.nextRoomId)
            {
                // With a model Id set, the entry point is shifted by 0.05 via GetResetPos, using
                // the forward direction of the wall holding the previous door.
                if (outModelForSameDoorHole.Id != null)
                {
                    fromPointForSmallElectric = GetResetPos(fromPointForSmallElectric, 0.05f, toModels[0].Type
                        , fromToRoom.doorHole.AttachedWall.Forward);
                }
                // The Count check keeps the index in range before reading the model's stored
                // door-hole list at the current hop number.
                if (outModelForSameDoorHole.Id != null && modelsDoorHolesDict[outModelForSameDoorHole].Count >
                    timeForFindDifferentRoom)
                {
                    // When the stored door hole for this hop is the same one this link uses, the
                    // path gathered so far is dropped and restarts at the entry point alone.
                    if (modelsDoorHolesDict[outModelForSameDoorHole][timeForFindDifferentRoom].Id ==
                        fromToRoomsListForSmallElectric[i].doorHole.Id)
                    {
                        smallElectricModelVectorsForTwoRooms = new List<Vector3>();
                        smallElectricModelVectorsForTwoRooms.Add(fromPointForSmallElectric);
                    }
                    else
                    {
                        doorHoleForDifferentRoom.Add(fromToRoomsListForSmallElectric[i].doorHole);
                        List<Vector3> roomVectors = GetFromToRoomVectorForSmallElectric(fromWalls
                            , fromToRoomsListForSmallElectric[i], fromPointForSmallElectric,
                            fromWalls.IndexOf(GetWallByID(fromToRoom.ToWallId)), isUpForModel, height, distanceToWall, true);
                        // A null segment means GetFromToRoomVectorForSmallElectric has already
                        // raised isStop, so the route is abandoned here.
                        if (roomVectors == null)
                        {
                            return;
                        }
                        smallElectricModelVectorsForTwoRooms.AddRange(roomVectors);
                    }
                }
                else
                {
                    doorHoleForDifferentRoom.Add(fromToRoomsListForSmallElectric[i].doorHole);
                    List<Vector3> roomVectors = GetFromToRoomVectorForSmallElectric(fromWalls
                        , fromToRoomsListForSmallElectric[i], fromPointForSmallElectric,
                        fromWalls.IndexOf(GetWallByID(fromToRoom.ToWallId)), isUpForModel, height, distanceToWall, true);
                    if (roomVectors == null)
                    {
                        return;
                    }
                    smallElectricModelVectorsForTwoRooms.AddRange(roomVectors);
                }
                // The finished point list and the crossed door holes go to SortModelsAndLoadWire
                // together with the final link.
                SortModelsAndLoadWire(fromToRoomsListForSmallElectric[i], height, toModels, isUpForModel,
                        smallElectricModelVectorsForTwoRooms, distanceToWall, doorHoleForDifferentRoom);
                return;
            }
        }
        // Second pass: a link out of the current room from the exact wall that s names. It must
        // not lead back into the room just entered or the room before it. This pass records the
        // door hole only after the segment succeeds.
        for (int i = 0; i < fromToRoomsListForSmallElectric.Count; i++)
        {
            if (fromToRoomsListForSmallElectric[i].FromRoomId == nextRoomId &&
                fromToRoomsListForSmallElectric[i].FromWallIndex == fromWalls.IndexOf(GetWallByID(s.fromWallId)) &&
                fromToRoomsListForSmallElectric[i].ToRoomId != fromRoomId &&
                fromToRoomsListForSmallElectric[i].ToRoomId != lastRoomId &&
                fromToRoomsListForSmallElectric[i].doorHole.NextRoomId == s.nextRoomId)
            {
                if (outModelForSameDoorHole.Id != null)
                {
                    fromPointForSmallElectric = GetResetPos(fromPointForSmallElectric, 0.05f, toModels[0].Type
                        , fromToRoom.doorHole.AttachedWall.Forward);
                }

                if (outModelForSameDoorHole.Id != null && modelsDoorHolesDict[outModelForSameDoorHole].Count >
                    timeForFindDifferentRoom)
                {
                    if (modelsDoorHolesDict[outModelForSameDoorHole][timeForFindDifferentRoom].Id ==
                        fromToRoomsListForSmallElectric[i].doorHole.Id)
                    {
                        smallElectricModelVectorsForTwoRooms = new List<Vector3>();
                        smallElectricModelVectorsForTwoRooms.Add(fromPointForSmallElectric);
                    }
                    else
                    {
                        List<Vector3> roomVectors = GetFromToRoomVectorForSmallElectric(fromWalls
                            , fromToRoomsListForSmallElectric[i], fromPointForSmallElectric,
                            fromWalls.IndexOf(GetWallByID(fromToRoom.ToWallId)), isUpForModel, height, distanceToWall, true);
                        if (roomVectors == null)
                        {
                            return;
                        }
                        smallElectricModelVectorsForTwoRooms.AddRange(roomVectors);
                        doorHoleForDifferentRoom.Add(fromToRoomsListForSmallElectric[i].doorHole);
                    }
                }
                else
                {
                    List<Vector3> roomVectors = GetFromToRoomVectorForSmallElectric(fromWalls
                        , fromToRoomsListForSmallElectric[i], fromPointForSmallElectric,
                        fromWalls.IndexOf(GetWallByID(fromToRoom.ToWallId)), isUpForModel, height, distanceToWall, true);
                    if (roomVectors == null)
                    {
                        return;
                    }
                    smallElectricModelVectorsForTwoRooms.AddRange(roomVectors);
                    doorHoleForDifferentRoom.Add(fromToRoomsListForSmallElectric[i].doorHole);
                }

                // Recurses into the next room, passing the current room as lastRoomId so the next
                // hop will not choose it again.
                GetVectorsForSmallElectricInDifferentRooms(fromToRoomsListForSmallElectric[i].ToRoomId,
                    fromToRoomsListForSmallElectric[i].FromRoomId, fromModels, toModels, isUpForModel,
                    height, distanceToWall);
                return;
            }
        }
        // Third pass, as the second but without requiring the exit wall to match s. It is tried
        // only when no wall-exact link exists.
        for (int i = 0; i < fromToRoomsListForSmallElectric.Count; i++)
        {
            if (fromToRoomsListForSmallElectric[i].FromRoomId == nextRoomId &&
                fromToRoomsListForSmallElectric[i].ToRoomId != fromRoomId &&
                fromToRoomsListForSmallElectric[i].ToRoomId != lastRoomId &&
                fromToRoomsListForSmallElectric[i].doorHole.NextRoomId == s.nextRoomId)
            {
                if (outModelForSameDoorHole.Id != null)
                {
                    fromPointForSmallElectric = GetResetPos(fromPointForSmallElectric, 0.05f, toModels[0].Type
                        , fromToRoom.doorHole.AttachedWall.Forward);
                }

                if (outModelForSameDoorHole.Id != null && modelsDoorHolesDict[outModelForSameDoorHole].Count >
                    timeForFindDifferentRoom)
                {
                    if (modelsDoorHolesDict[outModelForSameDoorHole][timeForFindDifferentRoom].Id ==
                        fromToRoomsListForSmallElectric[i].doorHole.Id)
                    {
                        smallElectricModelVectorsForTwoRooms = new List<Vector3>();
                        smallElectricModelVectorsForTwoRooms.Add(fromPointForSmallElectric);
                    }
                    else
                    {
                        List<Vector3> roomVectors = GetFromToRoomVectorForSmallElectric(fromWalls
                            , fromToRoomsListForSmallElectric[i], fromPointForSmallElectric,
                            fromWalls.IndexOf(GetWallByID(fromToRoom.ToWallId)), isUpForModel, height, distanceToWall, true);
                        if (roomVectors == null)
                        {
                            return;
                        }
                        smallElectricModelVectorsForTwoRooms.AddRange(roomVectors);
                        doorHoleForDifferentRoom.Add(fromToRoomsListForSmallElectric[i].doorHole);
                    }
                }
                else
                {
                    List<Vector3> roomVectors = GetFromToRoomVectorForSmallElectric(fromWalls
                        , fromToRoomsListForSmallElectric[i], fromPointForSmallElectric,
                        fromWalls.IndexOf(GetWallByID(fromToRoom.ToWallId)), isUpForModel, height, distanceToWall, true);
                    if (roomVectors == null)
                    {
                        return;
                    }
                    smallElectricModelVectorsForTwoRooms.AddRange(roomVectors);
                    doorHoleForDifferentRoom.Add(fromToRoomsListForSmallElectric[i].doorHole);
                }
                // If none of the three passes matches, the method ends without setting isStop and
                // without loading a wire.
                GetVectorsForSmallElectricInDifferentRooms(fromToRoomsListForSmallElectric[i].ToRoomId,
                    fromToRoomsListForSmallElectric[i].FromRoomId, fromModels, toModels, isUpForModel,
                    height, distanceToWall);
                return;
            }
        }

    }

    /// <summary>
    /// Returns the points from fromPoint, on wall fromIndex, to the door on the link's exit wall,
    /// optionally followed by the step through the door. It returns null and raises isStop when
    /// either wall index is negative.
    /// </summary>
    private List<Vector3> GetFromToRoomVectorForSmallElectric(List<HydropowerWall> fromWalls, FromToRooms fromToRooms,
        Vector3 fromPoint, int fromIndex, bool isUpForModel, float height, float distanceToWall, bool isDoorHole)
    {
        List<Vector3> fromToRoomVector = new List<Vector3>();
        // The link's FromWallIndex is the wall that holds the door being left through, so it is
        // the target of this segment.
        int toIndex = fromToRooms.FromWallIndex;
        if (toIndex < 0 || fromIndex < 0)
        {
            isStop = true;
            return null;
        }
        // maxVal counts walls going the other way round the room. For example, with 6 walls,
        // fromIndex 5 and toIndex 1 give num 4 and maxVal 6-5+1=2. With fromIndex 4 and toIndex 1,
        // both are 3.
        int num = fromIndex - toIndex;
        int maxVal = 0;
        if (num > 0)
        {
            maxVal = fromWalls.Count - fromIndex + toIndex;
        }
        else if (num < 0)
        {
            maxVal = fromWalls.Count - toIndex + fromIndex;
        }
        else
        {
            maxVal = 0;
        }
        // Both outcomes of the comparison pass the same arguments to PointToPointForElectric.
        // Since the cases cover every sign and size of num, including num 0 with maxVal 0, a
        // segment is always appended.
        if ((Mathf.Abs(num) > maxVal && num < 0) || (Mathf.Abs(num) < maxVal && num > 0) || Mathf.Abs(num) == maxVal)
        {
            fromToRoomVector.AddRange(FindPathForWaterAndElectric.PointToPointForElectric(fromPoint,
                fromWalls[fromIndex], fromToRooms.FromRoomPos,
                fromWalls[toIndex], distanceToWall, height, fromToRooms.FromRoomId, true));
        }
        else if ((Mathf.Abs(num) < maxVal && num < 0) || (Mathf.Abs(num) > maxVal && num > 0))
        {
            fromToRoomVector.AddRange(FindPathForWaterAndElectric.PointToPointForElectric(fromPoint,
                fromWalls[fromIndex], fromToRooms.FromRoomPos,
                fromWalls[toIndex], distanceToWall, height, fromToRooms.FromRoomId, true));
        }
        // The door tail reads the last point, so it relies on the segment having at least one
        // point.
        if (isDoorHole)
        {
            if (isUpForModel)
            {
                // For models mounted high, the wire first rises to the door hole's height before
                // crossing.
                fromToRoomVector.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRoomVector[fromToRoomVector.Count - 1]),
                    fromToRooms.DoorHoleSizeY));
            }
            // Steps through the wall by the door's depth, moving against the exit wall's Forward
            // vector.
            fromToRoomVector.Add(fromToRoomVector[fromToRoomVector.Count - 1] - fromWalls[fromToRooms.FromWallIndex].Forward * fromToRooms.DoorHoleSizeZ);
            // Returns the crossing point to the requested wire height on the far side of the door.
            fromToRoomVector.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRoomVector[fromToRoomVector.Count - 1]), height));
        }        
        return fromToRoomVector;
    }
}
