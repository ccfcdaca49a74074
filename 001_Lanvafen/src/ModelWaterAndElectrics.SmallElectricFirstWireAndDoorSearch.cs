/*
 * Turns a route of points into straight and bend pipe pieces for one model, and chooses which door
 * hole carries the small-electric route from one room toward another.
 * LoadSmallElectricModelForFirstModel matches the model's door holes to route points and passes
 * each match to ResetPosForDoorHoleListFixed. It then walks the points, instantiating
 * Pipe_StraightObj and Pipe_BendObj copies under theParent as WireItem pieces.
 * GetNearestFromToWallIdForSmallElcetric only pairs a from-room door whose wall has a record in
 * fromToRoomsListForSmallElectric, so FindNextRoomIdByDoorHoles must add those records first. When
 * no door can be used it sets the shared isStop flag, and LoadSmallElectricModelForFirstModel then
 * returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ModelWaterAndElectrics : ISingleton<ModelWaterAndElectrics>
{
    /// <summary>
    /// 为第一种模型加载片区模型
    /// </summary>
    private List<WireItem> LoadSmallElectricModelForFirstModel(bool isUpForModel, List<Vector3> vectors,
        HydropowerAsset model, float distanceToWall, float height)
    {
        List<WireItem> wireItemList;
        // Straights take wireId and then advance it, while bends take it without advancing, so a
        // bend shares its id with the next straight built after it, if any. For example, in a
        // level middle point with wireId 1, the bend and the straight both get 1 and wireId
        // becomes 2.
        int wireId = 0;
        // isStop is shared state set by GetNearestFromToWallIdForSmallElcetric when no usable door
        // hole exists; then nothing is built and null is returned rather than an empty list.
        if (isStop) return null;
        float modelRotate = 0;
        float modelForDoorHoleDirRotate = 0;
        float currModelRotate = 0;
        // Bend tilts: when isUpForModel, modelRotate is 90 for ceiling-side bends and
        // modelForDoorHoleDirRotate is -90 for floor-side ones; otherwise modelRotate is -90 and
        // modelForDoorHoleDirRotate stays 0.
        if (isUpForModel)
        {
            modelRotate = 90f;
            modelForDoorHoleDirRotate = -90f;
            currModelRotate = 90f;
        }
        else
        {
            modelRotate = -90f;
            currModelRotate = 270f;
        }

        wireItemList = new List<WireItem>();
        var indexExist = 0;
        // A null route returns null, while a route with fewer than two points skips the build loop
        // below and returns an empty list.
        if (vectors == null) return null;
        WireItem wireItem;
        // vectorIndex and matchedDoorHoles are kept parallel: an entry goes into both or into
        // neither, so position j in one belongs to position j in the other.
        List<int> vectorIndex = new List<int>();
        List<HydropowerDoorHole> matchedDoorHoles = new List<HydropowerDoorHole>();
        if (isUpForModel)
        {
            if (modelsDoorHolesDict.ContainsKey(model))
            {
                foreach (var doorHole in modelsDoorHolesDict[model])
                {
                    // Vector2.Angle is unsigned, so angle1 lies between 0 and 180; 0 or 180
                    // selects the x-aligned test in the scan, 90 the z-aligned one, and any other
                    // angle, such as 45, matches nothing in the scan.
                    var angle1 = Vector2.Angle(Helper.Vec3ToVec2(doorHole.AttachedWall.Forward), Vector2.right);
                    var vec1 = Helper.Vec2ToVec3(Helper.Vec3ToVec2(doorHole.Position), height);
                    // In this branch an exact match keeps its found index as it is; only the
                    // fallback scan below steps one point back.
                    var index1 = vectors.IndexOf(vec1);
                    if (index1 == -1)
                    {
                        // The fallback scan uses the door's own Height instead of height, so it
                        // compares against route points at the door's level.
                        vec1 = Helper.Vec2ToVec3(Helper.Vec3ToVec2(doorHole.Position), doorHole.Height);
                        for (int j = 0; j < vectors.Count; j++)
                        {
                            if (angle1 == 0 || angle1 == 180)
                            {
                                // For the x-aligned test a point matches when its x equals the
                                // door's to two decimals (compared as F2 strings), its y is
                                // exactly equal, and its z lies in [-0.5, 0.5) around the door's.
                                // For example, door z 3.0 accepts z from 2.5 up to just under 3.5.
                                if (vectors[j].x.ToString("F2") == vec1.x.ToString("F2"))
                                {
                                    if (vectors[j].y == vec1.y)
                                    {
                                        if (vectors[j].z - vec1.z < 0.5f)
                                        {
                                            if (vectors[j].z - vec1.z >= -0.5f)
                                            {
                                                // The first matching point wins, and the stored
                                                // index is the point before it, j - 1; a match at j
                                                // 0 gives -1, which is later dropped as no match.
                                                index1 = j - 1;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (angle1 == 90 || angle1 == 270)
                            {
                                // Same test as above with x and z swapped.
                                if (vectors[j].z.ToString("F2") == vec1.z.ToString("F2"))
                                {
                                    if (vectors[j].y == vec1.y)
                                    {
                                        if (vectors[j].x - vec1.x < 0.5f)
                                        {
                                            if (vectors[j].x - vec1.x >= -0.5f)
                                            {
                                                index1 = j - 1;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // A door whose index is -1, or whose index an earlier door already took, is
                    // left out, so two doors matching the same route point yield one detour.
                    if (!vectorIndex.Contains(index1))
                    {
                        if (index1 != -1)
                        {
                            vectorIndex.Add(index1);
                            matchedDoorHoles.Add(doorHole);
                        }
                    }
                }
            }
        }
        else
        {
            if (modelsDoorHolesDict.ContainsKey(model))
            {
                foreach (var doorHole in modelsDoorHolesDict[model])
                {
                    var angle1 = Vector2.Angle(Helper.Vec3ToVec2(doorHole.AttachedWall.Forward), Vector2.right);
                    // The target is replaced by the point GetNormalPoint returns for the door's
                    // wall and distanceToWall, kept at height; both the exact lookup and the scan
                    // use this point.
                    var vec1 = Helper.Vec2ToVec3(Helper.Vec3ToVec2(doorHole.Position), height);

                    vec1 = Helper.Vec2ToVec3(
                        FindPathForWaterAndElectric.GetNormalPoint(vec1, doorHole.AttachedWall, distanceToWall),
                        height);

                    var index1 = vectors.IndexOf(vec1);
                    if (index1 == -1)
                    {
                        for (int j = 0; j < vectors.Count; j++)
                        {
                            if (angle1 == 0 || angle1 == 180)
                            {
                                if (vectors[j].x.ToString("F2") == vec1.x.ToString("F2"))
                                {
                                    if (vectors[j].y == vec1.y)
                                    {
                                        if (vectors[j].z - vec1.z < 0.5f)
                                        {
                                            if (vectors[j].z - vec1.z >= -0.5f)
                                            {
                                                index1 = j - 1;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (angle1 == 90 || angle1 == 270)
                            {
                                if (vectors[j].z.ToString("F2") == vec1.z.ToString("F2"))
                                {
                                    if (vectors[j].y == vec1.y)
                                    {
                                        if (vectors[j].x - vec1.x < 0.5f)
                                        {
                                            if (vectors[j].x - vec1.x >= -0.5f)
                                            {
                                                index1 = j - 1;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    else
                    {
                        // Unlike the up branch, an exact match here also steps back one point, so
                        // both paths store the index before the matched point; an exact match at
                        // index 0 becomes -1 and is dropped.
                        index1--;
                    }

                    if (!vectorIndex.Contains(index1))
                    {
                        if (index1 != -1)
                        {
                            vectorIndex.Add(index1);
                            matchedDoorHoles.Add(doorHole);
                        }
                    }
                }
            }
        }

        // With IsChangedWire set, doors are reset only when no ModelVectors entry has this model's
        // Id: the loop breaks on a match and resets only on reaching the last entry without one.
        // An empty ModelVectors runs no iteration, so nothing is reset.
        if (HydropowerHelper.HydropowerConfig.IsChangedWire)
        {
            for (int i = 0; i < HydropowerHelper.HydropowerConfig.ModelVectors.Count; i++)
            {
                if (HydropowerHelper.HydropowerConfig.ModelVectors[i].ModelId == model.Id)
                {
                    break;
                }
                else if (i == HydropowerHelper.HydropowerConfig.ModelVectors.Count - 1)
                {
                    for (int j = 0; j < vectorIndex.Count; j++)
                    {
                        // vectorIndex[j] + 1 undoes the one-step shift, so the reset gets the
                        // matched point itself. The door hole is the one that matched, kept beside
                        // its index.
                        ResetPosForDoorHoleListFixed(true, distanceToWall, 0.05f, isUpForModel, height,
                            matchedDoorHoles[j].AttachedWall.Forward, model,
                            vectorIndex[j] + 1, null);
                    }
                }
            }
        }
        else
        {
            // Without IsChangedWire every matched door is reset, with the same arguments as in the
            // branch above.
            for (int j = 0; j < vectorIndex.Count; j++)
            {
                ResetPosForDoorHoleListFixed(true, distanceToWall, 0.05f, isUpForModel, height,
                    matchedDoorHoles[j].AttachedWall.Forward, model,
                    vectorIndex[j] + 1, null);
            }
        }

        // Walks each segment end j from 1 to Count - 1. The cases are checked in the order Count -
        // 2, 1, Count - 1, then middle, so with three points j 1 takes the Count - 2 case and the
        // j == 1 case is not reached.
        for (int j = 1; j <= vectors.Count - 1; j++)
        {
            // Second-to-last point: a straight into it and a bend on it, tilted from the last
            // three points, so reading vectors[Count - 3] needs at least three points. In the up
            // case a bend at y 0 uses -90 with the floor angle, otherwise 90 with the ceiling
            // angle; the down case always uses -90 with the floor angle.
            if (j == vectors.Count - 2)
            {
                var pipeStraightObj = UnityEngine.Object.Instantiate(Pipe_StraightObj);
                pipeStraightObj.transform.SetParent(theParent.transform);
                wireItem = pipeStraightObj.AddComponent<WireItem>();
                // This straight passes true as the third SetPos argument, while the straights at
                // the first and last points pass false.
                wireItem.SetPos(vectors[j - 1], vectors[j], true, model, true, true);
                wireItem.WireId = wireId;
                wireId++;
                wireItemList.Add(wireItem);
                var pipeBendObj = UnityEngine.Object.Instantiate(Pipe_BendObj);
                pipeBendObj.transform.SetParent(theParent.transform);
                wireItem = pipeBendObj.AddComponent<WireItem>();
                // The bend takes the current wireId without advancing it, so it shares that id
                // with the straight built at Count - 1.
                wireItem.SetPos(vectors[j], vectors[j], false, model, false, true);
                pipeBendObj.transform.position = vectors[j];
                if (isUpForModel)
                {
                    if (vectors[j].y == 0)
                    {
                        pipeBendObj.transform.localEulerAngles = new Vector3(modelForDoorHoleDirRotate,
                            GetDegreeForVerticalToFloor(vectors[vectors.Count - 3], vectors[vectors.Count - 2],
                                vectors[vectors.Count - 1]), 0);
                    }
                    else
                    {
                        pipeBendObj.transform.localEulerAngles = new Vector3(modelRotate,
                            GetDegreeForVerticalToCeiling(vectors[vectors.Count - 3], vectors[vectors.Count - 2],
                                vectors[vectors.Count - 1]), 0);
                    }
                }
                else
                {
                    pipeBendObj.transform.localEulerAngles = new Vector3(modelRotate,
                        GetDegreeForVerticalToFloor(vectors[vectors.Count - 3], vectors[vectors.Count - 2],
                            vectors[vectors.Count - 1]), 0);
                }

                wireItem.WireId = wireId;
                wireItemList.Add(wireItem);
            }
            else if (j == 1)
            {
                // The first point depends on isTPipeForSmallElectricFromRoom: 2 builds only a flat
                // bend at vectors[1] and no straight from vectors[0]; 3 builds that straight and a
                // tilted bend; any other value builds nothing here.
                if (isTPipeForSmallElectricFromRoom == 2)
                {
                    var pipeBendObj = UnityEngine.Object.Instantiate(Pipe_BendObj);
                    pipeBendObj.transform.SetParent(theParent.transform);
                    wireItem = pipeBendObj.AddComponent<WireItem>();
                    wireItem.SetPos(vectors[j], vectors[j], false, model, false, true);
                    pipeBendObj.transform.position = vectors[j];
                    wireItem.WireId = wireId;
                    // Flat bend: no x tilt, with the yaw from GetDegreeForHorizontalToFloor over
                    // points 0, 1 and 2.
                    pipeBendObj.transform.localEulerAngles = new Vector3(0,
                        GetDegreeForHorizontalToFloor(vectors[j - 1], vectors[j], vectors[j + 1]), 0);
                    wireItemList.Add(wireItem);
                }
                else if (isTPipeForSmallElectricFromRoom == 3)
                {
                    var pipeStraightObj = UnityEngine.Object.Instantiate(Pipe_StraightObj);
                    pipeStraightObj.transform.SetParent(theParent.transform);
                    wireItem = pipeStraightObj.AddComponent<WireItem>();
                    wireItem.SetPos(vectors[j - 1], vectors[j], false, model, true, true);
                    wireItem.WireId = wireId;
                    wireId++;
                    wireItemList.Add(wireItem);
                    var pipeBendObj = UnityEngine.Object.Instantiate(Pipe_BendObj);
                    pipeBendObj.transform.SetParent(theParent.transform);
                    wireItem = pipeBendObj.AddComponent<WireItem>();
                    wireItem.SetPos(vectors[j], vectors[j], false, model, false, true);
                    pipeBendObj.transform.position = vectors[j];
                    if (isUpForModel)
                    {
                        if (vectors[j].y == 0)
                        {
                            pipeBendObj.transform.localEulerAngles = new Vector3(modelForDoorHoleDirRotate,
                                GetDegreeForVerticalToFloor(vectors[j - 1], vectors[j], vectors[j + 1]), 0);
                        }
                        else
                        {
                            pipeBendObj.transform.localEulerAngles = new Vector3(modelRotate,
                                GetDegreeForVerticalToCeiling(vectors[j - 1], vectors[j], vectors[j + 1]), 0);
                        }
                    }
                    else
                    {
                        pipeBendObj.transform.localEulerAngles = new Vector3(modelRotate,
                            GetDegreeForVerticalToFloor(vectors[j - 1], vectors[j], vectors[j + 1]), 0);
                    }

                    wireItem.WireId = wireId;
                    wireItemList.Add(wireItem);
                }
            }
            else if (j == vectors.Count - 1)
            {
                // Last point: the straight from Count - 2 to Count - 1 and a bend positioned at
                // vectors[Count - 2], the same point as the bend from the Count - 2 step, tilted
                // from the last three points.
                var pipeStraightObj = UnityEngine.Object.Instantiate(Pipe_StraightObj);
                pipeStraightObj.transform.SetParent(theParent.transform);
                wireItem = pipeStraightObj.AddComponent<WireItem>();
                wireItem.SetPos(vectors[j - 1], vectors[j], false, model, true, true);
                wireItem.WireId = wireId;
                wireId++;
                wireItemList.Add(wireItem);
                var pipeBendObj = UnityEngine.Object.Instantiate(Pipe_BendObj);
                pipeBendObj.transform.SetParent(theParent.transform);
                wireItem = pipeBendObj.AddComponent<WireItem>();
                wireItem.SetPos(vectors[j - 1], vectors[j - 1], false, model, false, true);
                pipeBendObj.transform.position = vectors[vectors.Count - 2];
                if (isUpForModel)
                {
                    if (vectors[vectors.Count - 2].y == 0)
                    {
                        // The -90 written here equals modelForDoorHoleDirRotate in the up case.
                        pipeBendObj.transform.localEulerAngles = new Vector3(-90,
                            GetDegreeForVerticalToFloor(vectors[j - 2], vectors[j - 1], vectors[j]), 0);
                    }
                    else
                    {
                        pipeBendObj.transform.localEulerAngles = new Vector3(modelRotate,
                            GetDegreeForVerticalToCeiling(vectors[j - 2], vectors[j - 1], vectors[j]), 0);
                    }
                }
                else
                {
                    pipeBendObj.transform.localEulerAngles = new Vector3(modelRotate,
                        GetDegreeForVerticalToFloor(vectors[j - 2], vectors[j - 1], vectors[j]), 0);
                }

                wireItem.WireId = wireId;
                wireItemList.Add(wireItem);
            }
            else
            {
                // Middle points in the up case: each matched door index v claims points v to v + 3
                // as a detour, and any other point gets the generic bend and straight below.
                if (isUpForModel)
                {
                    if (vectorIndex.Count > 0)
                    {
                        for (int i = 0; i < vectorIndex.Count; i++)
                        {
                            // At v + 1 and v + 3 the straight into the point is built first, then
                            // the bend. At v + 1 the floor angle takes the points in reverse order
                            // (j + 1, j, j - 1) with modelForDoorHoleDirRotate; at v + 3 the
                            // ceiling angle takes forward order with modelRotate.
                            if (j == vectorIndex[i] + 1 || j == vectorIndex[i] + 3)
                            {
                                var pipeStraightObj = UnityEngine.Object.Instantiate(Pipe_StraightObj);
                                pipeStraightObj.transform.SetParent(theParent.transform);
                                wireItem = pipeStraightObj.AddComponent<WireItem>();
                                wireItem.SetPos(vectors[j - 1], vectors[j], false, model, true, true);
                                wireItem.WireId = wireId;
                                wireId++;
                                wireItemList.Add(wireItem);
                                var pipeBendObj = UnityEngine.Object.Instantiate(Pipe_BendObj);
                                pipeBendObj.transform.SetParent(theParent.transform);
                                wireItem = pipeBendObj.AddComponent<WireItem>();
                                wireItem.SetPos(vectors[j], vectors[j], false, model, false, true);
                                pipeBendObj.transform.position = vectors[j];
                                if (j == vectorIndex[i] + 1)
                                {
                                    pipeBendObj.transform.localEulerAngles = new Vector3(modelForDoorHoleDirRotate,
                                        GetDegreeForVerticalToFloor(vectors[j + 1], vectors[j], vectors[j - 1]), 0);
                                }
                                else
                                {
                                    pipeBendObj.transform.localEulerAngles = new Vector3(modelRotate,
                                        GetDegreeForVerticalToCeiling(vectors[j - 1], vectors[j], vectors[j + 1]), 0);
                                }

                                wireItem.WireId = wireId;
                                wireItemList.Add(wireItem);
                            }
                            else if (j == vectorIndex[i] || j == vectorIndex[i] + 2)
                            {
                                indexExist = vectorIndex[i];
                                var pipeBendObj = UnityEngine.Object.Instantiate(Pipe_BendObj);
                                pipeBendObj.transform.SetParent(theParent.transform);
                                wireItem = pipeBendObj.AddComponent<WireItem>();
                                wireItem.SetPos(vectors[j], vectors[j], false, model, false, true);
                                pipeBendObj.transform.position = vectors[j];
                                // At v the ceiling angle takes the points in reverse order with
                                // modelRotate; at v + 2 the floor angle takes forward order with
                                // modelForDoorHoleDirRotate.
                                if (j == vectorIndex[i])
                                {
                                    pipeBendObj.transform.localEulerAngles = new Vector3(modelRotate,
                                        GetDegreeForVerticalToCeiling(vectors[j + 1], vectors[j], vectors[j - 1]), 0);
                                }
                                else if (j == vectorIndex[i] + 2)
                                {
                                    pipeBendObj.transform.localEulerAngles = new Vector3(modelForDoorHoleDirRotate,
                                        GetDegreeForVerticalToFloor(vectors[j - 1], vectors[j], vectors[j + 1]), 0);
                                }
                                else
                                {
                                    pipeBendObj.transform.localEulerAngles = new Vector3(0,
                                        GetDegreeForHorizontalToFloor(vectors[j - 1], vectors[j], vectors[j + 1]), 0);
                                }

                                wireItem.WireId = wireId;
                                wireItemList.Add(wireItem);
                                var pipeStraightObj = UnityEngine.Object.Instantiate(Pipe_StraightObj);
                                pipeStraightObj.transform.SetParent(theParent.transform);
                                wireItem = pipeStraightObj.AddComponent<WireItem>();
                                // This straight passes true as the third SetPos argument, unlike
                                // the false used at v + 1 and v + 3.
                                wireItem.SetPos(vectors[j - 1], vectors[j], true, model, true, true);
                                wireItem.WireId = wireId;
                                wireId++;
                                wireItemList.Add(wireItem);
                            }
                        }
                    }

                    // Trace with v 5: j 5 sets indexExist to 5, and points 5, 6, 7 and 8 each skip
                    // the generic pieces; j 9 gets them again. indexExist starts at 0, so the test
                    // also requires it to be nonzero, and only the last detour entered is
                    // remembered.
                    if ((j == indexExist || j == indexExist + 1 || j == indexExist + 2 || j == indexExist + 3) &&
                        indexExist != 0)
                    {
                        continue;
                    }

                    var pipeBendObj1 = UnityEngine.Object.Instantiate(Pipe_BendObj);
                    pipeBendObj1.transform.SetParent(theParent.transform);
                    wireItem = pipeBendObj1.AddComponent<WireItem>();
                    wireItem.SetPos(vectors[j], vectors[j], false, model, false, true);
                    pipeBendObj1.transform.position = vectors[j];
                    // A point whose height differs from either neighbour is a vertical turn: at y
                    // 0 it takes the floor tilt with the floor angle, otherwise the ceiling tilt
                    // with the ceiling angle over the points in reverse order. A point level with
                    // both neighbours gets a flat bend.
                    if ((vectors[j].y - vectors[j - 1].y != 0) || (vectors[j].y - vectors[j + 1].y != 0))
                    {
                        if (vectors[j].y == 0)
                        {
                            pipeBendObj1.transform.localEulerAngles = new Vector3(modelForDoorHoleDirRotate,
                                GetDegreeForVerticalToFloor(vectors[j - 1], vectors[j], vectors[j + 1]), 0);
                        }
                        else if (vectors[j].y != 0)
                        {
                            pipeBendObj1.transform.localEulerAngles = new Vector3(modelRotate,
                                GetDegreeForVerticalToCeiling(vectors[j + 1], vectors[j], vectors[j - 1]), 0);
                        }
                    }
                    else
                    {
                        pipeBendObj1.transform.localEulerAngles = new Vector3(0,
                            GetDegreeForHorizontalToFloor(vectors[j - 1], vectors[j], vectors[j + 1]), 0);
                    }

                    wireItem.WireId = wireId;
                    wireItemList.Add(wireItem);
                    var pipeStraightObj2 = UnityEngine.Object.Instantiate(Pipe_StraightObj);
                    pipeStraightObj2.transform.SetParent(theParent.transform);
                    wireItem = pipeStraightObj2.AddComponent<WireItem>();
                    // The third SetPos argument is false when the segment from j - 1 changes
                    // height and true when it stays level.
                    if (vectors[j].y - vectors[j - 1].y != 0)
                    {
                        wireItem.SetPos(vectors[j - 1], vectors[j], false, model, true, true);
                    }
                    else
                    {
                        wireItem.SetPos(vectors[j - 1], vectors[j], true, model, true, true);
                    }

                    wireItem.WireId = wireId;
                    wireId++;
                    wireItemList.Add(wireItem);
                }
                else
                {
                    // Middle points in the down case always get a flat bend and a straight passing
                    // true; the door indexes found above feed only the reset calls here.
                    var pipeBendObj = UnityEngine.Object.Instantiate(Pipe_BendObj);
                    pipeBendObj.transform.SetParent(theParent.transform);
                    wireItem = pipeBendObj.AddComponent<WireItem>();
                    wireItem.SetPos(vectors[j], vectors[j], false, model, false, true);
                    pipeBendObj.transform.position = vectors[j];
                    wireItem.WireId = wireId;
                    pipeBendObj.transform.localEulerAngles = new Vector3(0,
                        GetDegreeForHorizontalToFloor(vectors[j - 1], vectors[j], vectors[j + 1]), 0);
                    wireItemList.Add(wireItem);
                    var pipeStraightObj = UnityEngine.Object.Instantiate(Pipe_StraightObj);
                    pipeStraightObj.transform.SetParent(theParent.transform);
                    wireItem = pipeStraightObj.AddComponent<WireItem>();
                    wireItem.SetPos(vectors[j - 1], vectors[j], true, model, true, true);
                    wireItem.WireId = wireId;
                    wireId++;
                    wireItemList.Add(wireItem);
                }
            }
        }

        // Pieces are listed in build order, each already parented under theParent.
        return wireItemList;
    }

    /// <summary>
    /// 根据门洞找到下一个房间的ID
    /// </summary>
    private void FindNextRoomIdByDoorHoles(List<HydropowerDoorHole> doorHoles, string fromRoomID, float height)
    {
        // Runs once per from-room: if any record already starts at fromRoomID, nothing is added
        // for any door. Results go into fromToRoomsListForSmallElectric, not into a return value.
        for (int j = 0; j < fromToRoomsListForSmallElectric.Count; j++)
        {
            if (fromToRoomsListForSmallElectric[j].FromRoomId == fromRoomID)
            {
                return;
            }
        }

        foreach (var doorHole in doorHoles)
        {
            var attachedFromWall = doorHole.AttachedWall;
            // IndexOf gives -1 when the door's wall is not among the room's walls, and that value
            // is stored in the record as it is.
            var fromWallIndex = HydropowerHelper.idRoomDict[fromRoomID].Walls.IndexOf(attachedFromWall);

            var fromPos = Helper.Vec2ToVec3(Helper.Vec3ToVec2(doorHole.Position), height);
            // fromPos is the door placed at height, and lastVec3 steps back from it against the
            // wall's Forward by the wall's Size.z. For example, Forward (0, 0, 1) and Size.z 0.2
            // put lastVec3 0.2 lower in z than fromPos.
            Vector3 lastVec3 = fromPos - doorHole.AttachedWall.Forward * doorHole.AttachedWall.Size.z;

            // A door with no NextRoomId adds no record.
            if (doorHole.NextRoomId != null)
            {
                List<HydropowerWall> passivityWalls = HydropowerHelper.idRoomDict[doorHole.NextRoomId].Walls;
                foreach (var passivityWall in passivityWalls)
                {
                    for (int i = 0; i < passivityWall.DoorHoles.Count; i++)
                    {
                        // The same door hole is found on the next room's side by matching Id, and
                        // that wall's Id and Size.z go into the record; a match on several walls
                        // adds a record for each.
                        if (passivityWall.DoorHoles[i].Id == doorHole.Id)
                        {
                            if (fromToRoomsListForSmallElectric.Count == 0)
                            {
                                fromToRoomsListForSmallElectric.Add(new FromToRooms(fromRoomID, doorHole.NextRoomId,
                                    fromWallIndex, fromPos, lastVec3, passivityWall.Id, passivityWall.Size.z, doorHole));
                            }
                            else
                            {
                                // Otherwise the record is added once, as soon as some existing
                                // record has a different room or position; the break stops a
                                // second add for the same match. Because of the early return, a
                                // list that was non-empty on entry starts with another room's
                                // record, so the add then happens at j 0.
                                for (int j = 0; j < fromToRoomsListForSmallElectric.Count; j++)
                                {
                                    if (fromToRoomsListForSmallElectric[j].FromRoomId != fromRoomID ||
                                        fromToRoomsListForSmallElectric[j].FromRoomPos != fromPos)
                                    {
                                        fromToRoomsListForSmallElectric.Add(new FromToRooms(fromRoomID,
                                            doorHole.NextRoomId,
                                            fromWallIndex, fromPos, lastVec3, passivityWall.Id,
                                            passivityWall.Size.z, doorHole));
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks one door hole of fromRoomId and the wall of toRoomId it pairs with, and returns the
    /// from-wall Id, the to-wall Id and the room the chosen door opens into. Returns null and sets
    /// isStop when toRoomId has no door holes or when filtering leaves no from-door.
    /// </summary>
    private FromToWallId GetNearestFromToWallIdForSmallElcetric(string fromRoomId, string toRoomId)
    {
        bool isDoorHole = false;
        List<HydropowerDoorHole> fromDoorHoles = new List<HydropowerDoorHole>();
        foreach (HydropowerWall wall in HydropowerHelper.idRoomDict[fromRoomId].Walls)
        {
            if (wall.DoorHoles.Count > 0)
            {
                fromDoorHoles.AddRange(wall.DoorHoles);
            }
        }

        List<HydropowerDoorHole> toDoorHoles = new List<HydropowerDoorHole>();
        foreach (HydropowerWall wall in HydropowerHelper.idRoomDict[toRoomId].Walls)
        {
            if (wall.DoorHoles.Count > 0)
            {
                toDoorHoles.AddRange(wall.DoorHoles);
            }
        }

        // This check runs before any filtering, so a to-room without door holes stops the search
        // even when fromRoomId has doors.
        if (toDoorHoles.Count == 0)
        {
            isStop = true;
            return null;
        }

        // A door opening straight into toRoomId wins outright: the candidates become that one
        // door, the first found in wall order, and the filter below is skipped.
        for (int i = 0; i < fromDoorHoles.Count; i++)
        {
            if (fromDoorHoles[i].NextRoomId == toRoomId)
            {
                var tempFromDoorHole = fromDoorHoles[i];
                fromDoorHoles = new List<HydropowerDoorHole>();
                fromDoorHoles.Add(tempFromDoorHole);
                isDoorHole = true;
                break;
            }
        }

        if (!isDoorHole)
        {
            // Without a direct door, candidates are grouped by the room they open into; doors with
            // a null or empty NextRoomId are not grouped and so stay candidates.
            Dictionary<string, List<HydropowerDoorHole>> fromDoorHolesDict = new Dictionary<string, List<HydropowerDoorHole>>();
            for (int i = 0; i < fromDoorHoles.Count; i++)
            {
                string tempRoomId = fromDoorHoles[i].NextRoomId;
                List<HydropowerDoorHole> tempDoorHoles = new List<HydropowerDoorHole>();
                if (!string.IsNullOrEmpty(tempRoomId))
                {
                    if (fromDoorHolesDict.ContainsKey(tempRoomId))
                    {
                        if (!fromDoorHolesDict[tempRoomId].Contains(fromDoorHoles[i]))
                        {
                            fromDoorHolesDict[tempRoomId].Add(fromDoorHoles[i]);
                        }
                    }
                    else
                    {
                        tempDoorHoles.Add(fromDoorHoles[i]);
                        fromDoorHolesDict.Add(tempRoomId, tempDoorHoles);
                    }
                }
            }

            if (fromDoorHolesDict.Count > 0)
            {
                foreach (var item in fromDoorHolesDict)
                {
                    var targetDoorHole = RoomIDDoorHoleDict[item.Key];
                    // A whole group is removed when RoomIDDoorHoleDict lists as many door holes
                    // for that room as the group holds. For example, two doors into a room listed
                    // there with two door holes are both removed, while a group of one against two
                    // listed stays.
                    if (targetDoorHole.Count == item.Value.Count)
                    {
                        for (int j = 0; j < item.Value.Count; j++)
                        {
                            fromDoorHoles.Remove(item.Value[j]);
                        }
                    }
                }
            }
        }

        // isStop is also set here when filtering leaves no candidate.
        if (fromDoorHoles.Count == 0)
        {
            isStop = true;
            return null;
        }

        Dictionary<HydropowerDoorHole, HydropowerDoorHole> doorHoleDict = new Dictionary<HydropowerDoorHole, HydropowerDoorHole>();
        Dictionary<float, HydropowerDoorHole> doorHoleDict1 = new Dictionary<float, HydropowerDoorHole>();
        List<float> distanceForDoorHole = new List<float>();
        // Each from-door is paired with its nearest to-door. This happens only if a from/to record
        // exists for this room on that door's wall. The door positions decide the pairing.
        for (int i = 0; i < fromDoorHoles.Count; i++)
        {
            for (int j = 0; j < toDoorHoles.Count; j++)
            {
                for (int k = 0; k < fromToRoomsListForSmallElectric.Count; k++)
                {
                    if (fromToRoomsListForSmallElectric[k].FromRoomId == fromRoomId &&
                        fromToRoomsListForSmallElectric[k].FromWallIndex ==
                        HydropowerHelper.idRoomDict[fromRoomId].Walls.IndexOf(fromDoorHoles[i].AttachedWall))
                    {
                        // A to-door replaces the current partner only when it is strictly closer
                        // in the plane. From (0, 0), a partner at distance 5 is replaced by one at
                        // distance 1, and a tie keeps the first. The break leaves only the record
                        // loop.
                        if (!doorHoleDict.ContainsKey(fromDoorHoles[i]) ||
                            Vector2.Distance(Helper.Vec3ToVec2(fromDoorHoles[i].Position),
                                Helper.Vec3ToVec2(toDoorHoles[j].Position)) <
                            Vector2.Distance(Helper.Vec3ToVec2(fromDoorHoles[i].Position),
                                Helper.Vec3ToVec2(doorHoleDict[fromDoorHoles[i]].Position)))
                        {
                            doorHoleDict[fromDoorHoles[i]] = toDoorHoles[j];
                            break;
                        }
                    }
                }
            }
        }

        // Pairs are then keyed by their exact distance; a pair whose distance equals an earlier
        // one is dropped, which also keeps Add from meeting a duplicate key.
        foreach (var doorHole in doorHoleDict)
        {
            var distance = Vector2.Distance(Helper.Vec3ToVec2(doorHole.Key.Position),
                Helper.Vec3ToVec2(doorHole.Value.Position));
            if (!distanceForDoorHole.Contains(distance))
            {
                doorHoleDict1.Add(distance, doorHole.Key);
                distanceForDoorHole.Add(distance);
            }
        }

        // Doors listed in doorHoleForDifferentRoom are removed only while more than one distance
        // exists, so a single candidate is kept even if it is listed there.
        if (distanceForDoorHole.Count > 1)
        {
            for (int i = 0; i < doorHoleForDifferentRoom.Count; i++)
            {
                for (int j = 0; j < distanceForDoorHole.Count; j++)
                {
                    if (doorHoleForDifferentRoom[i].Id == doorHoleDict1[distanceForDoorHole[j]].Id)
                    {
                        if (doorHoleDict1.ContainsKey(distanceForDoorHole[j]))
                        {
                            doorHoleDict1.Remove(distanceForDoorHole[j]);
                        }

                        distanceForDoorHole.Remove(distanceForDoorHole[j]);
                    }
                }
            }
        }

        // Ascending sort puts the shortest pair at element 0. The returned room is that door's
        // NextRoomId, which differs from toRoomId when no door leads there directly.
        distanceForDoorHole.Sort();
        return new FromToWallId(doorHoleDict1[distanceForDoorHole[0]].AttachedWall.Id,
            doorHoleDict[doorHoleDict1[distanceForDoorHole[0]]].AttachedWall.Id,
            doorHoleDict1[distanceForDoorHole[0]].NextRoomId);
    }
}
