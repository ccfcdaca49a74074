/*
 * Orders the electrical fittings that share a wall run and spaces their wire points apart, as part
 * of the ModelWaterAndElectrics singleton. The sort methods measure each target as an unsigned
 * angle from a source fitting. Targets in other rooms are measured toward a door found by
 * FindPathForWaterAndElectric. Results go into the shared leftForStrongBoxForFixed,
 * rightForStrongBoxForFixed or sortModels lists, and switch panels, weak-current boxes and small
 * power sockets are then pushed to the list ends. The spacing methods shift points by a multiple
 * of betweenWires chosen by fitting type, on one position or inside the per-model point lists in
 * electriclModelVectorsForFixed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public partial class ModelWaterAndElectrics : ISingleton <ModelWaterAndElectrics>
{
    /// <summary>
    /// Shifts a wire point sideways by k times betweenWires. k is 1 for small power sockets, switch
    /// panels and weak-current boxes, 2 for weak-current sockets and 0 for every other type, so
    /// these kinds get separate offsets. The axis follows the angle of forward in the 2D
    /// projection: at 0 or 180 the shift goes on z, at 90 on x. Example: a WeakElectricSocket with
    /// betweenWires 0.05 and forward (1,0,0) moves by (0,0,0.1).
    /// </summary>
    Vector3 GetResetPos(Vector3 toRoomPos, float betweenWires, HydropowerAssetType type, Vector3 forward)
    {
        float k = 0;

        // Vector2.Angle is unsigned and the checks below use exact equality, so a forward that is
        // not exactly on an axis of the projection returns toRoomPos unchanged.
        float angle = Vector2.Angle(Helper.Vec3ToVec2(forward), Vector2.right);

        if (type == HydropowerAssetType.SmallPowerSocket || type == HydropowerAssetType.SwitchPanel || type == HydropowerAssetType.WeakElectricBox)
        {
            k = 1;
        }
        else if (type == HydropowerAssetType.WeakElectricSocket)
        {
            k = 2;
        }
        if (angle == 0 || angle == 180)
        {
            toRoomPos += new Vector3(0, 0, k * betweenWires);
        }
        else if (angle == 90 || angle == 270)
        {
            toRoomPos += new Vector3(k * betweenWires, 0, 0);
        }
        return toRoomPos;
    }
    /// <summary>
    /// Shifts the wire points of model where its run passes door holes, editing
    /// electriclModelVectorsForFixed[model] in place. Without roomIDDoorHoleDict, the caller's
    /// indexVector picks the points and forwardForDoor picks the axis. With it, each door hole's
    /// points are located again and the offset grows with how many other models of the same type
    /// use that door. isUpForModel moves a six-point block from indexVector-2 to indexVector+3
    /// instead of only indexVector and indexVector+1.
    /// </summary>
    void ResetPosForDoorHoleListFixed(bool isSameDirection, float distanceToWall, float betweenWires, bool isUpForModel, float floor, Vector3 forwardForDoor, HydropowerAsset model, int indexVector = 0, Dictionary <string , HydropowerDoorHole> roomIDDoorHoleDict = null)
    {
        // Base spacing factor, with the same type mapping as GetResetPos; the door-hole branch
        // raises it further.
        float k = 0;
        if (model.Type == HydropowerAssetType.SmallPowerSocket || model.Type == HydropowerAssetType.SwitchPanel || model.Type == HydropowerAssetType.WeakElectricBox)
        {
            k = 1;
        }
        else if (model.Type == HydropowerAssetType.WeakElectricSocket)
        {
            k = 2;
        }
        // Placeholder for a model in another room that shares an end point with this one; the Id
        // check at the end tells whether the search below replaced it.
        HydropowerAsset modelOfOtherRoom = new HydropowerAsset();
        // index is the matching slot in the other model's list and indexvector the matching slot
        // in this model's list; both stay -1 when nothing matches.
        int index = -1;
        int indexvector = -1;
        // The shared-point search runs only when no door dictionary is given. It compares
        // coordinates before any shift, so the copy at the end can carry the shifted point over to
        // the other model.
        if (roomIDDoorHoleDict == null)
        {

            // Every model's list is scanned, this model's own included, which the Id test skips;
            // when several points match, the last one found wins.
            foreach (var item in electriclModelVectorsForFixed)
            {
                for (int i = 0; i < item.Value.Count; i++)
                {
                    if (isUpForModel)
                    {
                        // indexVector-2 and indexVector+3 are the two ends of the six-point block,
                        // so indexVector must be at least 2 and at most Count-4 of this model's
                        // list or the lookup throws.
                        if (item.Value[i] == electriclModelVectorsForFixed[model][indexVector - 2] || item.Value[i] == electriclModelVectorsForFixed[model][indexVector + 3])
                        {
                            if (item.Key.Id != model.Id)
                            {
                                modelOfOtherRoom = item.Key;
                                index = i;
                                if (item.Value[i] == electriclModelVectorsForFixed[model][indexVector - 2])
                                {
                                    indexvector = indexVector - 2;
                                }
                                else
                                {
                                    indexvector = indexVector + 3;
                                }
                            }

                        }
                    }
                    else
                    {
                        // Without the up block only indexVector and indexVector+1 are compared, so
                        // indexVector+1 must lie inside this model's list.
                        if (item.Value[i] == electriclModelVectorsForFixed[model][indexVector] || item.Value[i] == electriclModelVectorsForFixed[model][indexVector + 1])
                        {
                            if (item.Key.Id != model.Id)
                            {
                                modelOfOtherRoom = item.Key;
                                index = i;
                                if (item.Value[i] == electriclModelVectorsForFixed[model][indexVector])
                                {
                                    indexvector = indexVector;
                                }
                                else
                                {
                                    indexvector = indexVector + 1;
                                }
                            }
                        }
                    }
                }
            }
        }
        if (roomIDDoorHoleDict != null)
        {
            foreach (var item in roomIDDoorHoleDict)
            {
               
                // ModelsDoorHolesDict pairs each model with a list of door holes matched here by
                // Id; it is only read.
                foreach (var model2 in FindPathForWaterAndElectric.ModelsDoorHolesDict)
                {
                    if (model2.Key.Type == model.Type && model.Id != model2.Key.Id)
                    {
                        for (int i = 0; i < model2.Value.Count; i++)
                        {
                            if (item.Value.Id == model2.Value[i].Id)
                            {
                                // Each other model of the same type whose door-hole list holds
                                // this door hole adds 0.5. k is not reset between door holes, so
                                // the increments accumulate over the whole dictionary. Example: a
                                // SwitchPanel, base 1, whose first door is shared with two other
                                // switch panels shifts by 2 times betweenWires there.
                                k += 0.5f;
                            }
                        }
                    }
                    
                }
                // Point derived from the door position, its wall and distanceToWall; only the
                // non-up search below uses it.
                Vector2 toRoomPos = FindPathForWaterAndElectric.GetNormalPoint(item.Value.Position, item.Value.AttachedWall, distanceToWall);
                // indexVector is reused for every door hole and reset to 0, a value the guards
                // below treat as no match.
                indexVector = 0;
                float angle = Vector2.Angle(Helper.Vec3ToVec2(item.Value.AttachedWall.Forward), Vector2.right);
                // isUpForModel decides how the door's points are found: by the raised door
                // position, or by the point built from toRoomPos and floor.
                if (isUpForModel)
                {
                    // The up point is found by exact equality with the door position raised by the
                    // door height; IndexOf gives -1 when nothing matches, and the guards then skip
                    // the shift.
                    indexVector = electriclModelVectorsForFixed[model].IndexOf(item.Value.Position + new Vector3(0, item.Value.Height, 0));
                }
                else
                {
                    // A list point matches when it equals toRoomPos2 exactly on y and on one
                    // horizontal axis, and lies within [-0.5, 0.5) of it on the other; the first
                    // hit wins. Example: x 2.3 against x 2.0 matches, since 0.3 is below 0.5.
                    Vector3 toRoomPos2 = Helper.Vec2ToVec3(toRoomPos, floor);
                    for (int i = 0; i < electriclModelVectorsForFixed[model].Count; i++)
                    {
                        if (angle == 0 || angle == 180)
                        {
                            if (electriclModelVectorsForFixed[model][i].z == toRoomPos2.z)
                            {
                                if (electriclModelVectorsForFixed[model][i].y == toRoomPos2.y)
                                {
                                    if (electriclModelVectorsForFixed[model][i].x - toRoomPos2.x < 0.5f)
                                    {
                                        if (electriclModelVectorsForFixed[model][i].x - toRoomPos2.x >= -0.5f)
                                        {
                                            indexVector = i;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else if (angle == 90 || angle == 270)
                        {
                            if (electriclModelVectorsForFixed[model][i].x == toRoomPos2.x)
                            {
                                if (electriclModelVectorsForFixed[model][i].y == toRoomPos2.y)
                                {
                                    if (electriclModelVectorsForFixed[model][i].z - toRoomPos2.z < 0.5f)
                                    {
                                        if (electriclModelVectorsForFixed[model][i].z - toRoomPos2.z >= -0.5f)
                                        {
                                            indexVector = i;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
                // The angle of the door's wall picks the axis of the shift, z for 0 or 180 and x
                // for 90, as in GetResetPos.
                if (angle == 0 || angle == 180)
                {
                    // Index 0 and -1 both mean no match here, so a point at the head of the list
                    // is never shifted.
                    if (indexVector != -1 && indexVector != 0)
                    {
                        electriclModelVectorsForFixed[model][indexVector] += new Vector3(0, 0, k * betweenWires);
                        electriclModelVectorsForFixed[model][indexVector + 1] += new Vector3(0, 0, k * betweenWires);
                        // With the up block, indexVector-2, -1, +2 and +3 move too, so six
                        // consecutive points shift together and keep their shape.
                        if (isUpForModel)
                        {
                            electriclModelVectorsForFixed[model][indexVector - 1] += new Vector3(0, 0, k * betweenWires);
                            electriclModelVectorsForFixed[model][indexVector - 2] += new Vector3(0, 0, k * betweenWires);
                            electriclModelVectorsForFixed[model][indexVector + 2] += new Vector3(0, 0, k * betweenWires);
                            electriclModelVectorsForFixed[model][indexVector + 3] += new Vector3(0, 0, k * betweenWires);
                        }
                    }
                }
                else if (angle == 90 || angle == 270)
                {
                    if (indexVector != -1 && indexVector != 0)
                    {
                        electriclModelVectorsForFixed[model][indexVector] += new Vector3(k * betweenWires, 0, 0);
                        electriclModelVectorsForFixed[model][indexVector + 1] += new Vector3(k * betweenWires, 0, 0);
                        if (isUpForModel)
                        {
                            electriclModelVectorsForFixed[model][indexVector + 2] += new Vector3(k * betweenWires, 0, 0);
                            electriclModelVectorsForFixed[model][indexVector + 3] += new Vector3(k * betweenWires, 0, 0);

                            electriclModelVectorsForFixed[model][indexVector - 1] += new Vector3(k * betweenWires, 0, 0);
                            electriclModelVectorsForFixed[model][indexVector - 2] += new Vector3(k * betweenWires, 0, 0);
                        }
                    }
                }
                
            }
            
        }
        else
        {
            // Here indexVector comes from the caller and the axis comes from forwardForDoor, and
            // the shift uses the base k with no per-door increase.
            float whitchAngle = Vector2.Angle(Helper.Vec3ToVec2(forwardForDoor), Vector2.right);
            if (whitchAngle == 0 || whitchAngle == 180)
            {
                // Same guard as the door-hole branch: 0 and -1 leave the list untouched.
                if (indexVector != -1 && indexVector != 0)
                {
                    electriclModelVectorsForFixed[model][indexVector] += new Vector3(0, 0, k * betweenWires);
                    electriclModelVectorsForFixed[model][indexVector + 1] += new Vector3(0, 0, k * betweenWires);
                    if (isUpForModel)
                    {
                        electriclModelVectorsForFixed[model][indexVector - 1] += new Vector3(0, 0, k * betweenWires);
                        electriclModelVectorsForFixed[model][indexVector - 2] += new Vector3(0, 0, k * betweenWires);
                        electriclModelVectorsForFixed[model][indexVector + 2] += new Vector3(0, 0, k * betweenWires);
                        electriclModelVectorsForFixed[model][indexVector + 3] += new Vector3(0, 0, k * betweenWires);
                    }
                }
            }
            else if (whitchAngle == 90 || whitchAngle == 270)
            {
                if (indexVector != -1 && indexVector != 0)
                {
                    electriclModelVectorsForFixed[model][indexVector] += new Vector3(k * betweenWires, 0, 0);
                    electriclModelVectorsForFixed[model][indexVector + 1] += new Vector3(k * betweenWires, 0, 0);
                    if (isUpForModel)
                    {
                        electriclModelVectorsForFixed[model][indexVector + 2] += new Vector3(k * betweenWires, 0, 0);
                        electriclModelVectorsForFixed[model][indexVector + 3] += new Vector3(k * betweenWires, 0, 0);

                        electriclModelVectorsForFixed[model][indexVector - 1] += new Vector3(k * betweenWires, 0, 0);
                        electriclModelVectorsForFixed[model][indexVector - 2] += new Vector3(k * betweenWires, 0, 0);

                    }
                }
            }
        }
        // When the search found a model in another room sharing an end point, that model's point
        // is overwritten with this model's shifted value, so both lists still meet at the same
        // coordinate; Vector3 is a struct, so the value is copied.
        if (modelOfOtherRoom.Id != null)
        {
            electriclModelVectorsForFixed[modelOfOtherRoom][index] = electriclModelVectorsForFixed[model][indexvector];
        }
       
    }
    /// <summary>
    /// Appends model to the list kept for doorHole in doorHoleModelsDict and creates that list on
    /// first use; adding the same model twice stores it twice.
    /// </summary>
    void AddModelsToDoorHole(HydropowerDoorHole doorHole , HydropowerAsset model)
    {
        if (doorHoleModelsDict.ContainsKey(doorHole))
        {
            doorHoleModelsDict[doorHole].Add(model);
        }
        else
        {
            List <HydropowerAsset> i = new List<HydropowerAsset>();
            i.Add(model);
            doorHoleModelsDict.Add(doorHole, i);
        }
    }
    /// <summary>
    /// Splits models into the left and right side lists by their angle from fromModel, then
    /// reorders each side so particular types sit at its ends. Same-room models are measured
    /// directly. Other-room models are measured toward the door in fromModel's room and registered
    /// on every door hole of their route. The side lists are appended to, not cleared, so their
    /// starting contents are up to the caller.
    /// </summary>
    public void SortModelsForFixed(HydropowerAsset fromModel ,List <HydropowerAsset> models , bool isSameDirection)//同一面墙的固线器顺序
    {
        // plus makes each door-angle collision nudge its key by a larger step: 0.1 for the first,
        // 0.2 for the second, and so on.
        int plus = 1;
        // Both dictionaries are replaced on every call, so nothing from an earlier sort carries
        // over.
        doorHoleModelsDict = new Dictionary<HydropowerDoorHole, List<HydropowerAsset>>();
        toModelVectorDict = new Dictionary<float, HydropowerAsset>();
        // Reference direction for every angle below: from the End point of the source's wall to
        // fromModel, in the 2D projection.
        Vector2 verticalVector = Helper.Vec3ToVec2(fromModel.Target.transform.position) - Helper.Vec3ToVec2(GetWallByID(fromModel.AttachedWallId).End);

        // Angle of the source wall against the x axis; its exact values 0, 90 or 180 decide below
        // which side gets which models and whether both lists are reversed.
        float angle = Vector2.Angle(Helper.Vec3ToVec2(GetWallByID(fromModel.AttachedWallId).Start) - Helper.Vec3ToVec2(GetWallByID(fromModel.AttachedWallId).End), Vector2.right);
        for (int i = 0; i < models.Count; i++)
        {

            if (fromModel.RoomId == models[i].RoomId)
            {
                // Unsigned angle, from 0 to 180, between verticalVector and the direction from
                // fromModel to the target.
                float tempAngle = Vector2.Angle(verticalVector, Helper.Vec3ToVec2(models[i].Target.transform.position) - Helper.Vec3ToVec2(fromModel.Target.transform.position));

                // Two models at the same angle cannot share a dictionary key, so a collision is
                // resolved through GetDegree.
                if (toModelVectorDict.ContainsKey(tempAngle))
                {

                    // GetDegree receives the distance from fromModel to the model already holding
                    // this angle, the distance to the new model and every current key. The field
                    // number is zeroed first, and whatever GetDegree leaves in it becomes the new
                    // model's key.
                    float fromModelToNewModelDistance = Vector2.Distance(Helper.Vec3ToVec2(fromModel.Target.transform.position), Helper.Vec3ToVec2(toModelVectorDict[tempAngle].Target.transform.position));
                    float thisModelToNewModelDistance = Vector2.Distance(Helper.Vec3ToVec2(fromModel.Target.transform.position), Helper.Vec3ToVec2(models[i].Target.transform.position));
                    List<float> tal = new List<float>();
                    foreach (var key in toModelVectorDict.Keys)
                    {
                        tal.Add(key);
                    }
                    number = 0;
                    GetDegree(tal, tempAngle, fromModelToNewModelDistance, thisModelToNewModelDistance);

                    toModelVectorDict.Add(number, models[i]);
                }
                else
                {
                    toModelVectorDict.Add(tempAngle, models[i]);
                }
            }
            else 
            {
                
                // The static route state of FindPathForWaterAndElectric is reset before each
                // lookup, so every target's door search starts from empty dictionaries with
                // isFirst set.
                FindPathForWaterAndElectric.RoomIdDoorForElctricDict = new Dictionary<string, HydropowerDoorHole>();
                FindPathForWaterAndElectric.isFirst = true;
                FindPathForWaterAndElectric.roomsFromToIDs = new Dictionary<string, string>();
                FindPathForWaterAndElectric.FindNearestDoorForElectric(fromModel.RoomId, models[i]);
                FindPathForWaterAndElectric.isForList = false;
                
                // With no door found the method stops at once: the remaining models are skipped
                // and the ordering below never runs. The side lists therefore receive nothing from
                // this call, while both dictionaries keep what was already added.
                if (FindPathForWaterAndElectric.RoomIdDoorForElctricDict.Count == 0)
                {
                    return;
                }
                
                // The door in fromModel's room stands in for the target, so targets that leave
                // through the same door get the same base angle.
                Vector2 doorPosition = Helper.Vec3ToVec2(FindPathForWaterAndElectric.RoomIdDoorForElctricDict[fromModel.RoomId].Position);
                float tempAngle = Vector2.Angle(verticalVector, doorPosition - Helper.Vec3ToVec2(fromModel.Target.transform.position));
                if (toModelVectorDict.ContainsKey(tempAngle))
                {
                    tempAngle += plus * 0.1f;
                    plus++;
                }
                // The model is registered on every door hole of its route, not only the one in
                // fromModel's room.
                foreach (var item in FindPathForWaterAndElectric.RoomIdDoorForElctricDict.Values)
                {
                    AddModelsToDoorHole(item, models[i]);
                }

                toModelVectorDict.Add(tempAngle, models[i]);
            }
           
        }
        
        // Keys are copied and sorted ascending, so the sides are filled in order of increasing
        // angle.
        float[] modelToModelDegree = new float[toModelVectorDict.Keys.Count];
        int j = 0;
        int whoseLeftRight = 0;
        foreach (var item in toModelVectorDict.Keys)
        {
            modelToModelDegree[j] = item;
            j++;
        }
        System.Array.Sort(modelToModelDegree);
        // This loop runs from the last index down to 0 and each pass overwrites whoseLeftRight, so
        // the smallest key decides. It becomes 90 if that key lies in [0, 180] and 270 if it lies
        // in (180, 360). It stays 0 otherwise, including when there are no keys, and then nothing
        // is added below.
        for (int i = modelToModelDegree.Length - 1; i >= 0; i--)
        {
            if (modelToModelDegree[i] >= 0 && modelToModelDegree[i] <= 180)
            {
                whoseLeftRight = 90;

            }
            else if (modelToModelDegree[i] > 180 && modelToModelDegree[i] < 360)
            {
                whoseLeftRight = 270;

            }
        }
        // With whoseLeftRight 90, keys above 90 go to one side and the rest to the other, and the
        // wall angle decides which. Example: at wall angle 0, keys 30 and 120 put the model at 120
        // on the left and the one at 30 on the right; at wall angle 90 the two swap.
        for (int i = 0; i < modelToModelDegree.Length; i++)
        {
            if (whoseLeftRight == 90)
            {
                if (modelToModelDegree[i] > whoseLeftRight)
                {
                    if (angle == 0 || angle == 180)
                    {
                        leftForStrongBoxForFixed.Add(toModelVectorDict[modelToModelDegree[i]]);
                    }
                    else if (angle == 90 || angle == 270)
                    {
                        rightForStrongBoxForFixed.Add(toModelVectorDict[modelToModelDegree[i]]);
                    }
                }
                else
                {
                    if (angle == 0 || angle == 180)
                    {
                        rightForStrongBoxForFixed.Add(toModelVectorDict[modelToModelDegree[i]]);
                    }
                    else if (angle == 90 || angle == 270)
                    {
                        leftForStrongBoxForFixed.Add(toModelVectorDict[modelToModelDegree[i]]);
                    }
                }
            }
            else if (whoseLeftRight == 270)
            {
                // For 270, keys below 270 go right and the rest left, whatever the wall angle.
                if (modelToModelDegree[i] < whoseLeftRight)
                {
                        rightForStrongBoxForFixed.Add(toModelVectorDict[modelToModelDegree[i]]);
                }
                else
                {
                        leftForStrongBoxForFixed.Add(toModelVectorDict[modelToModelDegree[i]]);
                }
            }
        }
        // For walls at 0 or 180 degrees both sides are reversed, so each runs from the largest
        // angle to the smallest.
        if (angle == 0 || angle == 180)
        {
            leftForStrongBoxForFixed.Reverse();
            rightForStrongBoxForFixed.Reverse();
        }
        //如果存在普通电脑接口或者是弱电箱，那么就必须放在最边上
        if (electricModelDict.ContainsKey(HydropowerAssetType.SmallPowerSocket))
        {
            // Each small power socket on the left is moved to the front in the order found, so the
            // last one found ends up first. Example: [A, S1, B, S2] becomes [S1, A, B, S2] and
            // then [S2, S1, A, B].
            if (leftForStrongBoxForFixed.Count > 1)
            {
                List<HydropowerAsset> electric = new List<HydropowerAsset>();
                for (int i = 0; i < leftForStrongBoxForFixed.Count; i++)
                {
                    if (leftForStrongBoxForFixed[i].Type == HydropowerAssetType.SmallPowerSocket)
                    {
                        electric.Add(leftForStrongBoxForFixed[i]);
                    }
                }
                if (electric.Count > 0)
                {
                    for (int i = 0; i < electric.Count; i++)
                    {
                        leftForStrongBoxForFixed.Remove(electric[i]);
                        leftForStrongBoxForFixed.Insert(0, electric[i]);
                    }

                }
            }
            if (rightForStrongBoxForFixed.Count > 1)
            {
                List<HydropowerAsset> electric = new List<HydropowerAsset>();
                for (int i = 0; i < rightForStrongBoxForFixed.Count; i++)
                {
                    if (rightForStrongBoxForFixed[i].Type == HydropowerAssetType.SmallPowerSocket)
                    {
                        electric.Add(rightForStrongBoxForFixed[i]);
                    }
                }
                if (electric.Count > 0)
                {
                    for (int i = 0; i < electric.Count; i++)
                    {
                        rightForStrongBoxForFixed.Remove(electric[i]);
                        // Inserting at Count-1 puts the socket just before the last item. Taking
                        // that last item out and reinserting it at Count-1 swaps the two and
                        // leaves the socket at the end. Example: [S, A, B] gives [A, S, B], then
                        // [A, B, S].
                        rightForStrongBoxForFixed.Insert(rightForStrongBoxForFixed.Count - 1, electric[i]);
                        HydropowerAsset asset = rightForStrongBoxForFixed[rightForStrongBoxForFixed.Count - 1];
                        rightForStrongBoxForFixed.Remove(asset);
                        rightForStrongBoxForFixed.Insert(rightForStrongBoxForFixed.Count - 1, asset);
                    }

                }
            }
        }
        // Only the first asset listed under WeakElectricBox is placed, so that list needs at least
        // one entry. It goes to the front on the left and, by the same two-step swap, to the end
        // on the right.
        if (electricModelDict.ContainsKey(HydropowerAssetType.WeakElectricBox))
        {
            if (leftForStrongBoxForFixed.Count > 1)
            {

                if (leftForStrongBoxForFixed.Contains(electricModelDict[HydropowerAssetType.WeakElectricBox][0]))
                {
                    leftForStrongBoxForFixed.Remove(electricModelDict[HydropowerAssetType.WeakElectricBox][0]);
                    leftForStrongBoxForFixed.Insert(0, electricModelDict[HydropowerAssetType.WeakElectricBox][0]);
                }


            }
            if (rightForStrongBoxForFixed.Count > 1)
            {

                if (rightForStrongBoxForFixed.Contains(electricModelDict[HydropowerAssetType.WeakElectricBox][0]))
                {

                    rightForStrongBoxForFixed.Remove(electricModelDict[HydropowerAssetType.WeakElectricBox][0]);
                    rightForStrongBoxForFixed.Insert(rightForStrongBoxForFixed.Count - 1, electricModelDict[HydropowerAssetType.WeakElectricBox][0]);
                    HydropowerAsset asset = rightForStrongBoxForFixed[rightForStrongBoxForFixed.Count - 1];
                    rightForStrongBoxForFixed.Remove(asset);
                    rightForStrongBoxForFixed.Insert(rightForStrongBoxForFixed.Count - 1, asset);


                }
            }
        }
        // Switch panels, weak-current boxes and small power sockets are pulled to the front one at
        // a time. Moving item i to index 0 shifts the earlier items up by one, so the next index
        // is still unvisited. Example: [A, P, B, W] becomes [P, A, B, W] and then [W, P, A, B].
        // This pass runs last, so it settles the front of the list.
        if (leftForStrongBoxForFixed.Count > 1)
        {
            for (int i = 0; i < leftForStrongBoxForFixed.Count; i++)
            {
                if (leftForStrongBoxForFixed[i].Type == HydropowerAssetType.SwitchPanel || leftForStrongBoxForFixed[i].Type == HydropowerAssetType.WeakElectricBox || leftForStrongBoxForFixed[i].Type == HydropowerAssetType.SmallPowerSocket)
                {
                    HydropowerAsset a = leftForStrongBoxForFixed[i];
                    leftForStrongBoxForFixed.Remove(a);
                    leftForStrongBoxForFixed.Insert(0, a);
                }
            }
        }
        if (rightForStrongBoxForFixed.Count > 1)
        {

            // n counts down from the starting size, so the loop makes exactly that many passes and
            // examines each original item once. A matched item is sent to the end with the
            // two-step swap, and i is stepped back so the item that slid into its slot is checked
            // next. Example: [P, A, W] becomes [A, W, P], A is skipped, then W moves and gives [A,
            // P, W], keeping the matched items in scan order.
            for (int i = 0, n = rightForStrongBoxForFixed.Count; n > 0; i++, n--)
            {
                if (rightForStrongBoxForFixed[i].Type == HydropowerAssetType.SwitchPanel || rightForStrongBoxForFixed[i].Type == HydropowerAssetType.WeakElectricBox || rightForStrongBoxForFixed[i].Type == HydropowerAssetType.SmallPowerSocket)
                {
                    HydropowerAsset a = new HydropowerAsset();
                    a = rightForStrongBoxForFixed[i];
                    rightForStrongBoxForFixed.Remove(a);
                    rightForStrongBoxForFixed.Insert(rightForStrongBoxForFixed.Count - 1, a);
                    a = rightForStrongBoxForFixed[rightForStrongBoxForFixed.Count - 1];
                    rightForStrongBoxForFixed.Remove(a);
                    rightForStrongBoxForFixed.Insert(rightForStrongBoxForFixed.Count - 1, a);
                    i--;
                }
            }
            
        }
    }
    /// <summary>
    /// Fills the two side lists from a source fitting like SortModelsForFixed, but chooses each
    /// side as models are met and then orders each side by angle. A target on another wall, or a
    /// door on another wall for a target in another room, goes left when
    /// IsLeftFromStrongElectricBox returns true. On the source's own wall, an angle of 90 or less
    /// means left. The same end-placement passes follow.
    /// </summary>
    public void SortModelsFromStrongBox(HydropowerAsset fromModel, List<HydropowerAsset> models, bool isSameDirection)//从强电箱到固线器比較复杂。需要考虑直线和迂回的情况
    {
        int plus = 1;
        doorHoleModelsDict = new Dictionary<HydropowerDoorHole, List<HydropowerAsset>>();
        toModelVectorDict = new Dictionary<float, HydropowerAsset>();
        Vector2 verticalVector = Helper.Vec3ToVec2(fromModel.Target.transform.position) - Helper.Vec3ToVec2(GetWallByID(fromModel.AttachedWallId).End);
        float angle = Vector2.Angle(Helper.Vec3ToVec2(GetWallByID(fromModel.AttachedWallId).Start) - Helper.Vec3ToVec2(GetWallByID(fromModel.AttachedWallId).End), Vector2.right);
        for (int i = 0; i < models.Count; i++)
        {

            if(fromModel.RoomId == models[i].RoomId)
            {
                float tempAngle = Vector2.Angle(verticalVector, Helper.Vec3ToVec2(models[i].Target.transform.position) - Helper.Vec3ToVec2(fromModel.Target.transform.position));

                if (toModelVectorDict.ContainsKey(tempAngle))
                {

                    float fromModelToNewModelDistance = Vector2.Distance(Helper.Vec3ToVec2(fromModel.Target.transform.position), Helper.Vec3ToVec2(toModelVectorDict[tempAngle].Target.transform.position));
                    float thisModelToNewModelDistance = Vector2.Distance(Helper.Vec3ToVec2(fromModel.Target.transform.position), Helper.Vec3ToVec2(models[i].Target.transform.position));
                    List<float> tal = new List<float>();
                    foreach(var key in toModelVectorDict.Keys)
                    {
                       tal.Add(key);
                    }
                    number = 0;
                    GetDegree(tal , tempAngle, fromModelToNewModelDistance, thisModelToNewModelDistance);


                    // The resolved key replaces tempAngle, so the same-wall test below uses the
                    // key under which the model is actually stored.
                    tempAngle = number;

                    toModelVectorDict.Add(tempAngle, models[i]);
                }
                else
                {
                    toModelVectorDict.Add(tempAngle, models[i]);
                }
                // Different walls: the side comes from the two walls, the target's position and
                // the source room.
                if (fromModel.AttachedWallId != models[i].AttachedWallId)
                {
                    if (FindPathForWaterAndElectric.IsLeftFromStrongElectricBox(GetWallByID(fromModel.AttachedWallId), GetWallByID(models[i].AttachedWallId), models[i].Target.transform.position, fromModel.RoomId))
                    {
                        leftForStrongBoxForFixed.Add(models[i]);
                    }
                    else
                    {
                        rightForStrongBoxForFixed.Add(models[i]);
                    }
                }
                else//如果在同一面墙，由于是左右设置，因此存在一些问题，需要调整
                {
                    

                    // On the source's wall the angle from verticalVector decides, and a target at
                    // exactly 90 degrees goes left.
                    if (tempAngle <= 90)
                    {
                        leftForStrongBoxForFixed.Add(models[i]);
                    }
                    else
                    {
                        rightForStrongBoxForFixed.Add(models[i]);
                    }
                }
                
            }
            else//如果两个物体在不同的房间，那么需要引入门
            {
                
                FindPathForWaterAndElectric.RoomIdDoorForElctricDict = new Dictionary<string, HydropowerDoorHole>();
                FindPathForWaterAndElectric.isFirst = true;
                FindPathForWaterAndElectric.roomsFromToIDs = new Dictionary<string, string>();
                FindPathForWaterAndElectric.FindNearestDoorForElectric(fromModel.RoomId, models[i]);
                FindPathForWaterAndElectric.isForList = false;
                // Returning here skips all the sorting below. Models already placed on a side in
                // earlier passes stay in the side lists in their insertion order.
                if (FindPathForWaterAndElectric.RoomIdDoorForElctricDict.Count == 0)
                {
                    return;
                }

                Vector2 doorPosition = Helper.Vec3ToVec2(FindPathForWaterAndElectric.RoomIdDoorForElctricDict[fromModel.RoomId].Position);
                float tempAngle = Vector2.Angle(verticalVector, doorPosition - Helper.Vec3ToVec2(fromModel.Target.transform.position));
                if (toModelVectorDict.ContainsKey(tempAngle))
                {
                    tempAngle += plus * 0.1f;
                    plus++;
                }
                foreach (var item in FindPathForWaterAndElectric.RoomIdDoorForElctricDict.Values)
                {
                    AddModelsToDoorHole(item, models[i]);
                }

                toModelVectorDict.Add(tempAngle, models[i]);
                //如果不在同一面墙，那直接判断左右
                if (fromModel.AttachedWallId != FindPathForWaterAndElectric.RoomIdDoorForElctricDict[fromModel.RoomId].AttachedWall.Id)
                {
                    // The door's wall and position stand in for the target's when
                    // IsLeftFromStrongElectricBox picks the side.
                    if (FindPathForWaterAndElectric.IsLeftFromStrongElectricBox(GetWallByID(fromModel.AttachedWallId), FindPathForWaterAndElectric.RoomIdDoorForElctricDict[fromModel.RoomId].AttachedWall, FindPathForWaterAndElectric.RoomIdDoorForElctricDict[fromModel.RoomId].Position, fromModel.RoomId))
                    {
                        leftForStrongBoxForFixed.Add(models[i]);
                    }
                    else
                    {
                        rightForStrongBoxForFixed.Add(models[i]);
                    }
                }
                else//如果在同一面墙，由于是左右设置，因此存在一些问题，需要调整
                {
                    // For a door on the source wall, the possibly nudged door angle is split at 90
                    // in the same way.
                    if (tempAngle <= 90)
                    {
                        leftForStrongBoxForFixed.Add(models[i]);
                    }
                    else
                    {
                        rightForStrongBoxForFixed.Add(models[i]);
                    }
                }
            }
        }
        // The arrays are sized from the side lists. Each key goes to the left array when its model
        // is in the left list and to the right array otherwise. The sizes line up when both lists
        // start empty and every model of this call was placed on one side.
        float[] leftModelToModelDegree = new float[leftForStrongBoxForFixed.Count];
        float[] rightModelToModelDegree = new float[rightForStrongBoxForFixed.Count];

        int leftIndex = 0;
        int rightIndex = 0;
        foreach (var key in toModelVectorDict.Keys)
        {
            if (leftForStrongBoxForFixed.Contains(toModelVectorDict[key]))
            {
                leftModelToModelDegree[leftIndex] = key;
                leftIndex++;
            }
            else
            {
                rightModelToModelDegree[rightIndex] = key;
                rightIndex++;
            }

        }
        // Sorting each side's keys ascending and rebuilding the list from them orders each side by
        // increasing angle instead of insertion order; a side with no keys keeps its contents.
        System.Array.Sort(leftModelToModelDegree);
        System.Array.Sort(rightModelToModelDegree);
        if (leftModelToModelDegree.Length > 0)
        {
            leftForStrongBoxForFixed.Clear();
            for (int k = 0; k < leftModelToModelDegree.Length; k++)
            {
                leftForStrongBoxForFixed.Add(toModelVectorDict[leftModelToModelDegree[k]]);
            }
        }
        
        if (rightModelToModelDegree.Length > 0)
        {
            rightForStrongBoxForFixed.Clear();
            for (int k = 0; k < rightModelToModelDegree.Length; k++)
            {
                rightForStrongBoxForFixed.Add(toModelVectorDict[rightModelToModelDegree[k]]);
            }
        }

        // Walls at 0 or 180 degrees get both sides reversed, so each side then runs from the
        // largest angle down.
        if (angle == 0 || angle == 180)
        {
            leftForStrongBoxForFixed.Reverse();
            rightForStrongBoxForFixed.Reverse();
        }
        //如果存在普通电脑接口或者是弱电箱，那么就必须放在最边上
        if (electricModelDict.ContainsKey(HydropowerAssetType.SmallPowerSocket))
        {
            // Same socket moves as in SortModelsForFixed: left sockets go to the front with the
            // last found first, and right sockets go to the end through the two-step swap.
            if (leftForStrongBoxForFixed.Count > 1)
            {
                List<HydropowerAsset> electric = new List<HydropowerAsset>();
                for (int IndexOut = 0; IndexOut < leftForStrongBoxForFixed.Count; IndexOut++)
                {
                    if (leftForStrongBoxForFixed[IndexOut].Type == HydropowerAssetType.SmallPowerSocket)
                    {
                        electric.Add(leftForStrongBoxForFixed[IndexOut]);
                    }
                }
                if (electric.Count > 0)
                {
                    for (int IndexOut = 0; IndexOut < electric.Count; IndexOut++)
                    {
                        leftForStrongBoxForFixed.Remove(electric[IndexOut]);
                        leftForStrongBoxForFixed.Insert(0, electric[IndexOut]);
                    }
                }
            }
            if (rightForStrongBoxForFixed.Count > 1)
            {
                List<HydropowerAsset> electric = new List<HydropowerAsset>();
                for (int IndexOut = 0; IndexOut < rightForStrongBoxForFixed.Count; IndexOut++)
                {
                    if (rightForStrongBoxForFixed[IndexOut].Type == HydropowerAssetType.SmallPowerSocket)
                    {
                        electric.Add(rightForStrongBoxForFixed[IndexOut]);
                    }
                }
                if (electric.Count > 0)
                {
                    for (int IndexOut = 0; IndexOut < electric.Count; IndexOut++)
                    {
                        rightForStrongBoxForFixed.Remove(electric[IndexOut]);
                        rightForStrongBoxForFixed.Insert(rightForStrongBoxForFixed.Count - 1, electric[IndexOut]);
                        HydropowerAsset asset = rightForStrongBoxForFixed[rightForStrongBoxForFixed.Count - 1];
                        rightForStrongBoxForFixed.Remove(asset);
                        rightForStrongBoxForFixed.Insert(rightForStrongBoxForFixed.Count - 1, asset);
                    }
                }
            }
        }
        // Only the first WeakElectricBox entry is moved, to the front of the left side or the end
        // of the right side; the list under that key needs at least one entry.
        if (electricModelDict.ContainsKey(HydropowerAssetType.WeakElectricBox))
        {
            if (leftForStrongBoxForFixed.Count > 1)
            {
                if (leftForStrongBoxForFixed.Contains(electricModelDict[HydropowerAssetType.WeakElectricBox][0]))
                {
                    leftForStrongBoxForFixed.Remove(electricModelDict[HydropowerAssetType.WeakElectricBox][0]);
                    leftForStrongBoxForFixed.Insert(0, electricModelDict[HydropowerAssetType.WeakElectricBox][0]);
                }
            }
            if (rightForStrongBoxForFixed.Count > 1)
            {
                if (rightForStrongBoxForFixed.Contains(electricModelDict[HydropowerAssetType.WeakElectricBox][0]))
                {
                    rightForStrongBoxForFixed.Remove(electricModelDict[HydropowerAssetType.WeakElectricBox][0]);
                    rightForStrongBoxForFixed.Insert(rightForStrongBoxForFixed.Count - 1, electricModelDict[HydropowerAssetType.WeakElectricBox][0]);
                    HydropowerAsset asset = rightForStrongBoxForFixed[rightForStrongBoxForFixed.Count - 1];
                    rightForStrongBoxForFixed.Remove(asset);
                    rightForStrongBoxForFixed.Insert(rightForStrongBoxForFixed.Count - 1, asset);
                }
            }
        }
        // These three types are pulled to the front of the left side in reverse scan order, as in
        // SortModelsForFixed.
        if (leftForStrongBoxForFixed.Count > 1)
        {
            for (int i = 0; i < leftForStrongBoxForFixed.Count; i++)
            {
                if (leftForStrongBoxForFixed[i].Type == HydropowerAssetType.SwitchPanel || leftForStrongBoxForFixed[i].Type == HydropowerAssetType.WeakElectricBox || leftForStrongBoxForFixed[i].Type == HydropowerAssetType.SmallPowerSocket)
                {
                    HydropowerAsset b = leftForStrongBoxForFixed[i];
                    leftForStrongBoxForFixed.Remove(b);
                    leftForStrongBoxForFixed.Insert(0, b);
                }
            }
        }
        if (rightForStrongBoxForFixed.Count > 1)
        {
            // Each right-side item of these types is sent to the end, while n limits the passes to
            // the starting size. The matched items therefore end up last, in their original
            // relative order.
            for (int i = 0, n = rightForStrongBoxForFixed.Count; n > 0; i++, n--)
            {
                if (rightForStrongBoxForFixed[i].Type == HydropowerAssetType.SwitchPanel || rightForStrongBoxForFixed[i].Type == HydropowerAssetType.WeakElectricBox || rightForStrongBoxForFixed[i].Type == HydropowerAssetType.SmallPowerSocket)
                {
                    HydropowerAsset a = new HydropowerAsset();
                    a = rightForStrongBoxForFixed[i];
                    rightForStrongBoxForFixed.Remove(a);
                    rightForStrongBoxForFixed.Insert(rightForStrongBoxForFixed.Count - 1, a);
                    a = rightForStrongBoxForFixed[rightForStrongBoxForFixed.Count - 1];
                    rightForStrongBoxForFixed.Remove(a);
                    rightForStrongBoxForFixed.Insert(rightForStrongBoxForFixed.Count - 1, a);
                    i--;
                }
            }
        }
    }
    /// <summary>
    /// Orders models by their unsigned angle from fromModel, measured against the vector from the
    /// source wall's End to fromModel, and appends them to sortModels in ascending order. It does
    /// no room, door or side handling. sortModels is not cleared here, so repeated calls accumulate
    /// entries.
    /// </summary>
    public void SortModelsForOneRoom(HydropowerAsset fromModel , List <HydropowerAsset> models)
    {
        // This local dictionary shadows the field of the same name, so the shared
        // toModelVectorDict is left as it was.
        Dictionary <float , HydropowerAsset> toModelVectorDict = new Dictionary<float, HydropowerAsset>();
        Vector2 verticalVector = Helper.Vec3ToVec2(fromModel.Target.transform.position) - Helper.Vec3ToVec2(GetWallByID(fromModel.AttachedWallId).End);
        float angle = Vector2.Angle(Helper.Vec3ToVec2(GetWallByID(fromModel.AttachedWallId).Start) - Helper.Vec3ToVec2(GetWallByID(fromModel.AttachedWallId).End), Vector2.right);
        for (int i = 0; i < models.Count; i++)
        {
            
            float tempAngle = Vector2.Angle(verticalVector, Helper.Vec3ToVec2(models[i].Target.transform.position) - Helper.Vec3ToVec2(fromModel.Target.transform.position));
            
            // Equal angles are resolved through GetDegree and the field number, as in the other
            // two sorts.
            if (toModelVectorDict.ContainsKey(tempAngle))
            {
                
                float fromModelToNewModelDistance = Vector2.Distance(Helper.Vec3ToVec2(fromModel.Target.transform.position), Helper.Vec3ToVec2(toModelVectorDict[tempAngle].Target.transform.position));
                float thisModelToNewModelDistance = Vector2.Distance(Helper.Vec3ToVec2(fromModel.Target.transform.position), Helper.Vec3ToVec2(models[i].Target.transform.position));
                List<float> tal = new List<float>();
                foreach (var key in toModelVectorDict.Keys)
                {
                    tal.Add(key);
                }
                number = 0;
                GetDegree(tal, tempAngle, fromModelToNewModelDistance, thisModelToNewModelDistance);

               
                toModelVectorDict.Add(number, models[i]);
            }             
            else
            {
                toModelVectorDict.Add(tempAngle, models[i]);
            }
        }
        float[] modelToModelDegree = new float[toModelVectorDict.Keys.Count];
        int j = 0;
        foreach( var item in toModelVectorDict.Keys)
        {
            modelToModelDegree[j] = item;
            j++;
        }

        // Ascending order puts the model whose direction is closest to verticalVector first.
        // Example: angles 150, 20 and 75 are added in the order 20, 75, 150.
        System.Array.Sort(modelToModelDegree);
        for (int i = 0; i < modelToModelDegree.Length; i++)
        {

                sortModels.Add(toModelVectorDict[modelToModelDegree[i]]);

        }
       
    }
    /// <summary>
    /// Half the combined size of the two side lists, rounded down by integer division, and stored
    /// in numForModels on every read. Example: 3 left and 4 right give 3.
    /// </summary>
    public int NumForModels
    {
        get
        {
            numForModels = (leftForStrongBoxForFixed.Count + rightForStrongBoxForFixed.Count) / 2;
            return numForModels;
        }
    }
}
