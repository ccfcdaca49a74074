/*
 * Keeps electromechanical models and their bound wire segments aligned after a wire is dragged,
 * and lays water pipes from a source asset to same-type assets room by room. GetRelatedModels
 * compares the dragged wire's old segment with other models' straight wires. For each match it
 * rewrites vertices in electriclModelVectorsForFixed and records the binding in
 * relatedModelWireIndexDict, horizontalRelatedModel and changedIndexForVectors.
 * UpdateRelatedModels reads those records to re-place the bound wires, so the records must exist
 * before it runs. For water, ConnectNearestWaterModelAndLoadPipe chains paths through the source
 * room, FindNextModelInNextRoomWithSameWall walks adjacent rooms while consuming a shared list of
 * remaining models, and SortModelsAndLoadPipe builds each room's paths into waterModelVectorsDict.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public partial class ModelWaterAndElectrics : ISingleton<ModelWaterAndElectrics>
{
    /// <summary>
    /// Replays every binding made by GetRelatedModels and moves or rescales the bound wire so that
    /// it meets the dragged wire's new vertices.
    /// </summary>
    private void UpdateRelatedModels()
    {
        // Each entry binds a model (key) to the position of one of its wires in
        // modelWiresAndPipesDict[key.Id]. The loop indexes that list with list.Value, so the entry
        // must still be valid.
        foreach (var list in relatedModelWireIndexDict)
        {
            // These defaults and an empty WireItem are used only when no change record matches the
            // model. The empty item's vertices then drive the update.
            int indexOne = 1;
            int indexTwo = 2;
            WireItem itemWire = new WireItem();
            // Takes the first change record whose ModelId equals the model's Id. The record
            // supplies the vertex pair written during binding and the dragged wire.
            for (int i = 0; i < changedIndexForVectors.Count; i++)
            {
                if (changedIndexForVectors[i].ModelId == list.Key.Id)
                {
                    indexOne = changedIndexForVectors[i].FirstIndex;
                    indexTwo = changedIndexForVectors[i].TwoIndex;
                    itemWire = changedIndexForVectors[i].WireItem;
                    break;
                }
            }

            // Models in horizontalRelatedModel were bound by a parallel match. All other models
            // were bound by the perpendicular match, which fixes vertex 1 to the dragged wire's
            // start.
            if (horizontalRelatedModel.ContainsKey(list.Key.Id))
            {
                //表示机电模型所绑定的管线是横向的还是纵向的
                //横着是true
                if (modelWiresAndPipesDict[list.Key.Id][list.Value].IsXAxis)
                {
                    // The stored flag is true when the model follows the dragged wire's start
                    // vertex and false when it follows the end vertex, as GetRelatedModels set it.
                    if (horizontalRelatedModel[list.Key.Id])
                    {
                        electriclModelVectorsForFixed[list.Key][indexOne] = itemWire.StartVertex;
                        // An X-axis wire keeps its own x on the far vertex and takes y and z from
                        // the joint. For example, StartVertex (3,2,5) and old far vertex (8,0,0)
                        // give (8,2,5), so the segment stays parallel to X.
                        electriclModelVectorsForFixed[list.Key][indexTwo] = new Vector3(
                            electriclModelVectorsForFixed[list.Key][indexTwo].x, itemWire.StartVertex.y,
                            itemWire.StartVertex.z);
                    }
                    else
                    {
                        electriclModelVectorsForFixed[list.Key][indexOne] = itemWire.EndVertex;
                        electriclModelVectorsForFixed[list.Key][indexTwo] = new Vector3(
                            electriclModelVectorsForFixed[list.Key][indexTwo].x, itemWire.EndVertex.y,
                            itemWire.EndVertex.z);
                    }
                }
                else
                {
                    if (horizontalRelatedModel[list.Key.Id])
                    {
                        electriclModelVectorsForFixed[list.Key][indexOne] = itemWire.StartVertex;
                        // A wire that is not on the X axis keeps its own z and takes x and y from
                        // the joint, so it stays parallel to Z.
                        electriclModelVectorsForFixed[list.Key][indexTwo] = new Vector3(itemWire.StartVertex.x,
                            itemWire.StartVertex.y, electriclModelVectorsForFixed[list.Key][indexTwo].z);
                    }
                    else
                    {
                        electriclModelVectorsForFixed[list.Key][indexOne] = itemWire.EndVertex;
                        electriclModelVectorsForFixed[list.Key][indexTwo] = new Vector3(itemWire.EndVertex.x,
                            itemWire.EndVertex.y, electriclModelVectorsForFixed[list.Key][indexTwo].z);
                    }
                }

                // The wire is centred between its two vertices. For example, vertices (0,1,0) and
                // (4,1,0) put it at (2,1,0).
                modelWiresAndPipesDict[list.Key.Id][list.Value].transform.position =
                    (electriclModelVectorsForFixed[list.Key][indexOne] +
                     electriclModelVectorsForFixed[list.Key][indexTwo]) * 0.5f;
                // ResetPos is applied to the new centre before ReSetRelatedWires, so neighbouring
                // wires are reset against the wire's final position.
                modelWiresAndPipesDict[list.Key.Id][list.Value].ResetPos(
                    modelWiresAndPipesDict[list.Key.Id][list.Value].transform.position, true);
                // indexOne is the vertex that GetRelatedModels bound for this model.
                ReSetRelatedWires(list.Key, indexOne, modelWiresAndPipesDict[list.Key.Id][list.Value]);
            }
            else
            {
                //与`机电模型`集合中的index为1的顶点相绑定，说明要改变的管线段是下正管
                modelWiresAndPipesDict[list.Key.Id][list.Value].ResetScale(itemWire.StartVertex,
                    modelWiresAndPipesDict[list.Key.Id][list.Value].EndVertex, 1, true);
                // Vertex 1 is read back from the wire after ResetScale, so it holds whatever start
                // the rescale produced. Vertex 0 becomes the dragged wire's start, the same index
                // 1 and 0 pair that GetRelatedModels writes for a perpendicular match.
                electriclModelVectorsForFixed[list.Key][1] = modelWiresAndPipesDict[list.Key.Id][list.Value].StartVertex;
                electriclModelVectorsForFixed[list.Key][0] = itemWire.StartVertex;
                // Snapshots the model's vertices as IVector3 values for modelVectorsForChanged.
                List<IVector3> change = new List<IVector3>();
                for (int i = 0; i < electriclModelVectorsForFixed[list.Key].Count; i++)
                {
                    change.Add(new IVector3(electriclModelVectorsForFixed[list.Key][i]));
                }

                if (modelVectorsForChanged.Count > 0)
                {
                    // Upserts by ModelId. A matching entry gets the new vectors. If the last entry
                    // does not match, a new entry is appended; the loop then visits that entry
                    // next, matches it and breaks.
                    for (int i = 0; i < modelVectorsForChanged.Count; i++)
                    {
                        if (modelVectorsForChanged[i].ModelId == list.Key.Id)
                        {
                            modelVectorsForChanged[i].ModelVectors = change;
                            break;
                        }
                        else if (i == modelVectorsForChanged.Count - 1)
                        {
                            modelVectorsForChanged.Add(new ModelWireVectors(list.Key.Id, change));
                        }
                    }
                }
                else
                {
                    modelVectorsForChanged.Add(new ModelWireVectors(list.Key.Id, change));
                }

                // Bent (non-straight) segments of the same wire that began at the bound wire's old
                // start are collapsed onto the new joint.
                if (modelWiresAndPipesDict.ContainsKey(list.Key.Id))
                {
                    for (int i = 0; i < modelWiresAndPipesDict[list.Key.Id].Count; i++)
                    {
                        if (modelWiresAndPipesDict[list.Key.Id][list.Value].WireId ==
                            modelWiresAndPipesDict[list.Key.Id][i].WireId &&
                            modelWiresAndPipesDict[list.Key.Id][list.Value].LastStartVertex ==
                            modelWiresAndPipesDict[list.Key.Id][i].StartVertex &&
                            !modelWiresAndPipesDict[list.Key.Id][i].isStraight)
                        {
                            // Start and end are both set to the bound wire's new start, which
                            // gives a zero-length piece at the joint. Its Y rotation is then
                            // computed from the model's first three vertices, so the model needs
                            // at least three.
                            modelWiresAndPipesDict[list.Key.Id][i].ResetScale(
                                modelWiresAndPipesDict[list.Key.Id][list.Value].StartVertex,
                                modelWiresAndPipesDict[list.Key.Id][list.Value].StartVertex, 0, true);
                            modelWiresAndPipesDict[list.Key.Id][i].transform.localEulerAngles = new Vector3(0,
                                GetDegreeForHorizontalToFloor(electriclModelVectorsForFixed[list.Key][0],
                                    electriclModelVectorsForFixed[list.Key][1],
                                    electriclModelVectorsForFixed[list.Key][2]), 0);
                        }
                    }
                }

                // Repeats the vertex 1 and vertex 0 writes for the first dictionary entry whose
                // key has the same Id.
                foreach (var item1 in electriclModelVectorsForFixed)
                {
                    if (item1.Key.Id == list.Key.Id)
                    {
                        item1.Value[1] = modelWiresAndPipesDict[list.Key.Id][list.Value].StartVertex;
                        item1.Value[0] = itemWire.StartVertex;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds wires in modelWires that touch the dragged wire item and binds their models to it. A
    /// match is either perpendicular at the start, or parallel with an exact shared endpoint.
    /// Parallel start matches recurse, so the change spreads along collinear chains across models.
    /// </summary>
    private void GetRelatedModels(List<WireItem> modelWires, WireItem item)
    {
        // index is reused by every branch and always reassigned by IndexOf before it is read.
        int index = -1;
        for (int i = 0; i < modelWires.Count; i++)
        {
            // Both tests are made in 2D against the item's segment before the drag
            // (LastStartVertex to LastEndVertex), because the bound wires still sit on the old
            // position.
            bool isStartInLine = MyMathf.PointInLineSegment(Helper.Vec3ToVec2(item.LastStartVertex),
                Helper.Vec3ToVec2(item.LastEndVertex), Helper.Vec3ToVec2(modelWires[i].StartVertex));
            bool isEndInLine = MyMathf.PointInLineSegment(Helper.Vec3ToVec2(item.LastStartVertex),
                Helper.Vec3ToVec2(item.LastEndVertex), Helper.Vec3ToVec2(modelWires[i].EndVertex));
            // Vector2.Angle gives an unsigned 0 to 180 degrees. 88 to 92 counts as perpendicular;
            // 0 to 3 or 177 to 180 counts as parallel in either direction. For example, 179 counts
            // as parallel.
            float isTCompare = Vector2.Angle(Helper.Vec3ToVec2(item.LastStartVertex) - Helper.Vec3ToVec2(item.LastEndVertex),
                Helper.Vec3ToVec2(modelWires[i].StartVertex) - Helper.Vec3ToVec2(modelWires[i].EndVertex));
            // Perpendicular case. The wire must start on the old segment and be straight.
            if (isStartInLine && isTCompare >= 88f && isTCompare <= 92f && modelWires[i].isStraight)
            {
                foreach (var j in electriclModelVectorsForFixed)
                {
                    if (j.Key.Id == modelWires[i].modleId)
                    {
                        // Finds the model vertex that still holds the wire's pre-drag start.
                        // Binding happens only when that vertex is at position 1.
                        index = j.Value.IndexOf(modelWires[i].LastStartVertex);
                        if (index == 1)
                        {
                            // Dictionary.Add throws if this model key is already bound, so each
                            // model can be bound once between clears of the dictionary.
                            relatedModelWireIndexDict.Add(j.Key, i);
                            // Stretches the wire so that it starts at the dragged wire's new start
                            // and keeps its own end. Vertex 1 is then read back from the rescaled
                            // wire.
                            modelWires[i].ResetScale(item.StartVertex, modelWires[i].EndVertex, 1, true);
                            j.Value[index] = modelWires[i].StartVertex;
                            j.Value[index - 1] = item.StartVertex;
                            changedIndexForVectors.Add(new ModelVectorsChangedIndex(j.Key.Id, index, index - 1, item));
                        }
                    }
                }
                // Skips the parallel checks for this wire whether or not a model was bound.
                continue;
            }

            // Parallel case where the wire starts exactly at the dragged wire's old start.
            if (isStartInLine && modelWires[i].StartVertex == item.LastStartVertex)
            {
                if (isTCompare >= 0f && isTCompare <= 3f || (isTCompare >= 177f && isTCompare <= 180f))
                {
                    if (modelWires[i].isStraight)
                    {
                        foreach (var j in electriclModelVectorsForFixed)
                        {
                            if (j.Key.Id == modelWires[i].modleId)
                            {
                                index = j.Value.IndexOf(modelWires[i].LastStartVertex);
                                // The horizontalRelatedModel check stops a model from being bound
                                // twice. Because a model is marked before the recursion below,
                                // that recursion cannot come back to it.
                                if (index >= 0 && !horizontalRelatedModel.ContainsKey(j.Key.Id))
                                {
                                    // The matched vertex moves to the new start, and the next
                                    // vertex (index + 1, which must exist) is aligned on the
                                    // wire's axis as in UpdateRelatedModels.
                                    j.Value[index] = item.StartVertex;
                                    if (modelWires[i].IsXAxis)
                                    {
                                        j.Value[index + 1] = new Vector3(j.Value[index + 1].x, item.StartVertex.y,
                                            item.StartVertex.z);
                                    }
                                    else
                                    {
                                        j.Value[index + 1] = new Vector3(item.StartVertex.x, item.StartVertex.y,
                                            j.Value[index + 1].z);
                                    }

                                    relatedModelWireIndexDict.Add(j.Key, i);
                                    // true means the model follows the dragged wire's start
                                    // vertex.
                                    horizontalRelatedModel.Add(j.Key.Id, true);
                                    modelWires[i].transform.position = (j.Value[index] + j.Value[index + 1]) * 0.5f;
                                    modelWires[i].ResetPos(modelWires[i].transform.position, true);
                                    ReSetRelatedWires(j.Key, index, modelWires[i]);
                                    // Records the written pair (index, index + 1) together with
                                    // the dragged item so that UpdateRelatedModels can repeat the
                                    // same writes.
                                    changedIndexForVectors.Add(new ModelVectorsChangedIndex(j.Key.Id, index, index + 1,
                                        item));
                                    // Spreads the move. Every other model's wires are tested
                                    // against the wire just moved. The wire's own model, the
                                    // item's model and models already marked are skipped, so each
                                    // model is processed at most once.
                                    foreach (var model1 in modelWiresAndPipesDict)
                                    {
                                        if (model1.Key != modelWires[i].modleId &&
                                            !horizontalRelatedModel.ContainsKey(model1.Key) &&
                                            model1.Key != item.modleId)
                                        {
                                            GetRelatedModels(model1.Value, modelWires[i]);
                                        }
                                    }
                                }
                            }
                        }

                        // Continues only for straight wires. A bent wire falls through to the
                        // checks below.
                        continue;
                    }
                }
            }
            // Parallel case where the wire ends exactly at the dragged wire's old start. The model
            // vertex is located through the wire's old end.
            if (isEndInLine && modelWires[i].EndVertex == item.LastStartVertex)
            {
                if (isTCompare >= 0f && isTCompare <= 3f || (isTCompare >= 177f && isTCompare <= 180f))
                {
                    if (modelWires[i].isStraight)
                    {
                        foreach (var j in electriclModelVectorsForFixed)
                        {
                            if (j.Key.Id == modelWires[i].modleId)
                            {
                                index = j.Value.IndexOf(modelWires[i].LastEndVertex);
                                // index >= 1 keeps index - 1 valid. For example, index 3 writes
                                // vertex 3 and aligns vertex 2.
                                if (!horizontalRelatedModel.ContainsKey(j.Key.Id) && index >= 1)
                                {
                                    j.Value[index] = item.StartVertex;
                                    if (modelWires[i].IsXAxis)
                                    {
                                        j.Value[index - 1] = new Vector3(j.Value[index - 1].x, item.StartVertex.y,
                                            item.StartVertex.z);
                                    }
                                    else
                                    {
                                        j.Value[index - 1] = new Vector3(item.StartVertex.x, item.StartVertex.y,
                                            j.Value[index - 1].z);
                                    }

                                    // Bound with the flag true, so the model follows the item's
                                    // start vertex even though the wire's end is the vertex that
                                    // touched it.
                                    relatedModelWireIndexDict.Add(j.Key, i);
                                    horizontalRelatedModel.Add(j.Key.Id, true);
                                    modelWires[i].transform.position = (j.Value[index] + j.Value[index - 1]) * 0.5f;
                                    modelWires[i].ResetPos(modelWires[i].transform.position, true);
                                    ReSetRelatedWires(j.Key, index, modelWires[i]);
                                    changedIndexForVectors.Add(new ModelVectorsChangedIndex(j.Key.Id, index, index - 1,
                                        item));
                                    foreach (var model1 in modelWiresAndPipesDict)
                                    {
                                        if (model1.Key != modelWires[i].modleId &&
                                            !horizontalRelatedModel.ContainsKey(model1.Key) &&
                                            model1.Key != item.modleId)
                                        {
                                            GetRelatedModels(model1.Value, modelWires[i]);
                                        }
                                    }
                                }
                            }
                        }

                        continue;
                    }
                }
            }

            // Parallel case where the wire starts exactly at the dragged wire's old end.
            if (isStartInLine && modelWires[i].StartVertex == item.LastEndVertex)
            {
                if (isTCompare >= 0f && isTCompare <= 3f || (isTCompare >= 177f && isTCompare <= 180f))
                {
                    if (modelWires[i].isStraight)
                    {
                        foreach (var j in electriclModelVectorsForFixed)
                        {
                            if (j.Key.Id == modelWires[i].modleId)
                            {
                                index = j.Value.IndexOf(modelWires[i].LastStartVertex);
                                // Binds only when the vertex is at position 1, then writes vertex
                                // 1 and aligns vertex 2. This branch does not recurse.
                                if (index == 1 && !horizontalRelatedModel.ContainsKey(j.Key.Id))
                                {
                                    j.Value[index] = item.EndVertex;
                                    if (modelWires[i].IsXAxis)
                                    {
                                        j.Value[index + 1] = new Vector3(j.Value[index + 1].x, item.EndVertex.y,
                                            item.EndVertex.z);
                                    }
                                    else
                                    {
                                        j.Value[index + 1] = new Vector3(item.EndVertex.x, item.EndVertex.y,
                                            j.Value[index + 1].z);
                                    }

                                    relatedModelWireIndexDict.Add(j.Key, i);
                                    // false means the model follows the dragged wire's end vertex.
                                    // UpdateRelatedModels reads this flag to pick EndVertex.
                                    horizontalRelatedModel.Add(j.Key.Id, false);
                                    modelWires[i].transform.position = (j.Value[index] + j.Value[index + 1]) * 0.5f;
                                    modelWires[i].ResetPos(modelWires[i].transform.position, true);
                                    ReSetRelatedWires(j.Key, index, modelWires[i]);
                                    changedIndexForVectors.Add(new ModelVectorsChangedIndex(j.Key.Id, index, index + 1,
                                        item));
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    
    /// <summary>
    /// Lays the cold and hot water networks, each only when assets of that port type exist.
    /// modelVectors is not read here.
    /// </summary>
    public void ConnectWaterModelsByPipe(float heightForCold, bool isUpForModel, float heightForHot)
    {
        List<Vector3> modelVectors = new List<Vector3>();
        if (waterModelDict.ContainsKey(HydropowerAssetType.ColdWaterPort)) //虚拟化仿真项目中可能不会有冷进水
        {
            // Cold water starts from the first WaterIntake asset, so waterModelDict must hold a
            // non-empty WaterIntake list whenever cold ports exist.
            ConnectNearestWaterModelAndLoadPipe(waterModelDict[HydropowerAssetType.WaterIntake][0],
                HydropowerAssetType.ColdWaterPort, waterModelDict[HydropowerAssetType.ColdWaterPort], heightForCold,
                isUpForModel);
        }

        if (waterModelDict.ContainsKey(HydropowerAssetType.HotWaterPort)) //可能会存在节流阀还未添加时就添加了暖气出的情况，直接连接到暖气进
        {
            // Hot water starts from HeatHotOutLet instead of a waterModelDict entry.
            ConnectNearestWaterModelAndLoadPipe(HeatHotOutLet,
                HydropowerAssetType.HotWaterPort, waterModelDict[HydropowerAssetType.HotWaterPort], heightForHot,
                isUpForModel);
        }
    }

    
    /// <summary>
    /// 接通水的管线和机电管线
    /// </summary>
    /// <param name="fromModel"></param>
    /// <param name="type"></param>
    /// <param name="toModels"></param>
    /// <param name="height"></param>
    /// <param name="isUpForModel"></param>
    private void ConnectNearestWaterModelAndLoadPipe(HydropowerAsset fromModel, HydropowerAssetType type,
        List<HydropowerAsset> toModels, float height, bool isUpForModel)
    {
        // remainModelList holds targets in the source room and otherModels holds the rest. Later
        // steps remove entries from otherModels as they handle them.
        List<HydropowerAsset> remainModelList = new List<HydropowerAsset>();
        List<Vector2> remainModelVec2List = new List<Vector2>();
        List<Vector3> modelVectors = new List<Vector3>();
        HydropowerAsset newFromModel = new HydropowerAsset();
        List<HydropowerAsset> otherModels = new List<HydropowerAsset>();
        foreach (var toModel in toModels)
        {
            // The source itself is excluded by Id even when it appears in toModels.
            if (toModel.RoomId == fromModel.RoomId && toModel.Id != fromModel.Id) //冷热水、电的主管必须在同一个房间
            {
                remainModelList.Add(toModel);
                remainModelVec2List.Add(Helper.Vec3ToVec2(toModel.Target.transform.position));
            }
            else
            {
                otherModels.Add(toModel);
            }
        }

        // The same-room path runs only when at least one target shares the source room.
        if (remainModelList.Count >= 1)
        {
            List<HydropowerWall> luoXuanWalls =
                HydropowerHelper.idRoomDict[fromModel.RoomId].Walls;
            Vector2 vec2ForWall = Helper.Vec3ToVec2(GetWallByID(fromModel.AttachedWallId).End);
            // Sorting relative to the source position and the end of its attached wall must come
            // before the leftWaterModels and rightWaterModels fields are read below.
            SortModelsForWater(Helper.Vec3ToVec2(fromModel.Target.transform.position),
                vec2ForWall, remainModelList);
            roomIdLeftRightModelsForWater.Add(new RoomIdLeftRightModel(fromModel.RoomId, leftWaterModels,
                rightWaterModels, true));
            if (leftWaterModels.Count >= 1)
            {
                // Paths are chained. For left models [A, B, C], the loop builds source to A, A to
                // B, then B to C; each step starts from the previous model.
                for (int i = 0; i < leftWaterModels.Count; i++)
                {
                    if (i == 0) //第一步 
                    {
                        modelVectors =
                            FindPathForWaterAndElectric.OneFindPathForWater(fromModel, leftWaterModels[i], height,
                                isUpForModel, true);
                    }
                    else //第n步
                    {
                        modelVectors =
                            FindPathForWaterAndElectric.OneFindPathForWater(leftWaterModels[i - 1], leftWaterModels[i],
                                height, isUpForModel, true);
                    }

                    // The path is stored under its destination model. Add throws if that model
                    // already has a path.
                    waterModelVectorsDict.Add(leftWaterModels[i], modelVectors);
                }
            }

            if (rightWaterModels.Count >= 1)
            {
                for (int i = 0; i < rightWaterModels.Count; i++)
                {
                    if (i == 0) //第一步 
                    {
                        modelVectors = FindPathForWaterAndElectric.OneFindPathForWater(fromModel,
                            rightWaterModels[i], height, isUpForModel, false);
                    }
                    else //第n步
                    {
                        modelVectors = FindPathForWaterAndElectric.OneFindPathForWater(rightWaterModels[i - 1],
                            rightWaterModels[i],
                            height, isUpForModel, false);
                    }

                    waterModelVectorsDict.Add(rightWaterModels[i], modelVectors);
                }
            }

            // The LoadPipe mode is 0 for each side when both sides have models, 2 when only the
            // right side does and 1 when only the left side does. If both sides are empty, no pipe
            // is loaded.
            if (leftWaterModels.Count >= 1 && rightWaterModels.Count >= 1) //表示左右都有机电模型
            {
                LoadPipe(isUpForModel, 0, leftWaterModels, true, false);
                LoadPipe(isUpForModel, 0, rightWaterModels, true, false);
            }
            else
            {
                if (leftWaterModels.Count == 0)
                {
                    LoadPipe(isUpForModel, 2, rightWaterModels, true, false);
                }
                else if (rightWaterModels.Count == 0)
                {
                    LoadPipe(isUpForModel, 1, leftWaterModels, true, false);
                }
            }
        }
        else
        {
            // With no same-room targets, the source itself becomes the start point for the
            // neighbouring-room search.
            remainModelList.Add(fromModel); //防止管线回路无法画该管线
        }

        // Stops when every target was in the source room.
        if (otherModels.Count == 0)
            return;
        // Targets reached through adjacent rooms are removed from otherModels inside this call, so
        // only targets that were not reached remain afterwards.
        FindNextModelInNextRoomWithSameWall(fromModel.RoomId, otherModels, remainModelList, isUpForModel, height); //寻找其余各房间与之同类的模型
        if (otherModels.Count > 0)
        {
            // Replaces the shared roomModelsDict, then groups the unreached targets by room.
            roomModelsDict = new Dictionary<string, List<HydropowerAsset>>();
            for (int i = 0; i < otherModels.Count; i++) //按房间ID，将该房间下的同类模型归在一起
            {
                if (roomModelsDict.ContainsKey(otherModels[i].RoomId))
                {
                    roomModelsDict[otherModels[i].RoomId].Add(otherModels[i]);
                }
                else
                {
                    List<HydropowerAsset> models = new List<HydropowerAsset>()
                    {
                        otherModels[i]
                    };
                    roomModelsDict.Add(otherModels[i].RoomId, models);
                }
            }

            // defineKey holds the start models for the cross-room connection: the same-room
            // targets, or the source when there were none.
            List<HydropowerAsset> defineKey = new List<HydropowerAsset>(); //处理不同房间间的模型连接

            if (remainModelList.Count > 0)
            {
                for (int i = 0; i < remainModelList.Count; i++)
                {
                    defineKey.Add(remainModelList[i]);
                }
            }
            else
            {
                defineKey.Add(fromModel);
            }

            // Builds the vectors separately for each room that still has unreached targets.
            foreach (var model in roomModelsDict)
            {
                GetVectorsInDifferentRooms(fromModel.RoomId, fromModel.RoomId, defineKey, model.Value, isUpForModel,
                    height);
            }
        }
    }

    
    
    /// <summary>
    /// 找到与fromRoomId房间相邻的房间，在这些房间中按左右排序同类模型并生成管线，
    /// 再从这些房间出发继续查找，直到remainModels中的模型全部处理完毕
    /// </summary>
    /// <param name="fromRoomId">开始进行新一轮查找的房间id</param>
    /// <param name="remainModels">寻找开始进行新一轮查找的房间外的剩余模型，用来判断所有模型是否已完成查找</param>
    /// <param name="fromModels">上一个房间最近的模型，计算新一轮查找的起始点</param>
    /// <param name="isUpForModel">管线在上面还是下面</param>
    /// <param name="height">管线高度</param>
    private void FindNextModelInNextRoomWithSameWall(string fromRoomId, List<HydropowerAsset> remainModels,
        List<HydropowerAsset> fromModels, bool isUpForModel, float height)
    {
        HydropowerAsset newFromModel = new HydropowerAsset();
        List<HydropowerWall> hydropowerWalls = new List<HydropowerWall>();
        Dictionary<string, List<HydropowerAsset>> roomModelDict =
            new Dictionary<string, List<HydropowerAsset>>(); //key ---> roomId; value ---> the same type hydropowerAssets in room
        // Copies the room's walls so that FindNextRoomIdByWalls receives its own list.
        foreach (var wall in HydropowerHelper.idRoomDict[fromRoomId].Walls)
            hydropowerWalls.Add(wall); //获取fromRoomId房间下的所有墙
        // fromToRoomsListForWater is read right after this call to find the neighbouring rooms.
        FindNextRoomIdByWalls(hydropowerWalls, fromRoomId);
        Dictionary<string, FromToRooms>
            roomToRooms = new Dictionary<string, FromToRooms>(); //每一次循环会重置字典中的数据，key --> toRoomId

        // Keeps the links that leave the room of the first start model, keyed by target room. Add
        // throws if two links lead to the same room.
        for (int i = 0; i < fromToRoomsListForWater.Count; i++)
        {
            if (fromModels[0].RoomId == fromToRoomsListForWater[i].FromRoomId)
            {
                roomToRooms.Add(fromToRoomsListForWater[i].ToRoomId, fromToRoomsListForWater[i]);
            }
        }

        foreach (var room in roomToRooms)
        {
            // Moves each remaining model that lies in this neighbouring room into that room's
            // group.
            for (int i = 0; i < remainModels.Count; i++)
            {
                if (room.Key == remainModels[i].RoomId)
                {
                    if (roomModelDict.ContainsKey(room.Key))
                    {
                        roomModelDict[room.Key].Add(remainModels[i]);
                    }
                    else
                    {
                        List<HydropowerAsset> ha = new List<HydropowerAsset>() {remainModels[i]};
                        roomModelDict.Add(room.Key, ha);
                    }
                }
            }

            if (roomModelDict.ContainsKey(room.Key))
            {
                for (int i = 0; i < roomModelDict[room.Key].Count; i++)
                {
                    // Removing from remainModels changes the caller's list. That is how
                    // ConnectNearestWaterModelAndLoadPipe and the recursive calls know what is
                    // left.
                    remainModels.Remove(roomModelDict[room.Key][i]);
                }
            }
        }

        if (roomModelDict.Count > 0)
        {
            List<Vector3> newAddVectors = new List<Vector3>();
            foreach (var model in roomModelDict)
            {
                newAddVectors = new List<Vector3>();
                // Rooms with no link from fromRoomId are skipped, and their models stay removed
                // from remainModels.
                FromToRooms ftr = GetFromToRoomsByFromToRoomId(fromRoomId, model.Key, fromToRoomsListForWater);
                if (ftr == null)
                    continue;
                // Both T-pipe counters are reset for every room before SortModelsAndLoadPipe can
                // set them to 2 or 3.
                isTPipeForWaterFromRoom = 0;
                isTPipeForWaterToRoom = 0;
                // Lead vectors run from the nearest start model to the shared wall.
                // SortModelsAndLoadPipe prepends them to the first path in the new room.
                newAddVectors.AddRange(GetVectorsFromNearestModelToWall(fromModels,
                    HydropowerHelper.idRoomDict[fromRoomId].Walls,
                    ftr, isUpForModel,
                    height));
                SortModelsAndLoadPipe(ftr, height, model.Value, isUpForModel, newAddVectors);
            }

            // Continues the search from each room just handled, using that room's models as start
            // points. Every level removes at least one model, so the recursion ends once
            // remainModels is empty or no neighbour has models.
            if (remainModels.Count > 0 && roomModelDict.Count > 0) //还有剩余模型时，从已处理的房间继续查找
            {
                foreach (var model in roomModelDict)
                {
                    if (remainModels.Count > 0)
                    {
                        FindNextModelInNextRoomWithSameWall(model.Key, remainModels, model.Value, isUpForModel, height);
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
    /// Builds the paths inside the target room of one room link, starting at the point where the
    /// pipe enters that room, then loads the left and right pipes.
    /// </summary>
    private void SortModelsAndLoadPipe(FromToRooms fromToRooms, float height, List<HydropowerAsset> models,
        bool isUpForModel, List<Vector3> addVectors)
    {
        List<Vector3> modelVectors = new List<Vector3>();
        string fromWallId = HydropowerHelper.idRoomDict[fromToRooms.FromRoomId].Walls[fromToRooms.FromWallIndex].Id;
        List<HydropowerWall> toRoomWalls = HydropowerHelper.idRoomDict[fromToRooms.ToRoomId].Walls;
        // Looks up the position of the entry wall in the target room's wall list.
        int toRoomWallIndex = toRoomWalls.IndexOf(GetWallByID(fromToRooms.ToWallId));
        HydropowerWall luoXuanWall;
        // If the entry point lies inside the entry wall, that wall is used for the sort. If it
        // sits on either end of the wall, the wall at the neighbouring index from
        // GetAddOrMinusIndexForWall is used.
        if (fromToRooms.ToRoomPos != toRoomWalls[toRoomWallIndex].Start &&
            fromToRooms.ToRoomPos != toRoomWalls[toRoomWallIndex].End)
        {
            luoXuanWall = toRoomWalls[toRoomWallIndex];
        }
        else
        {
            luoXuanWall = GetWallByID(toRoomWalls[GetAddOrMinusIndexForWall(toRoomWallIndex, true, toRoomWalls.Count)].Id);
        }
        Vector2 vec2ForWall = Helper.Vec3ToVec2(luoXuanWall.End);
        // The 2D entry point is rebuilt as a 3D point using the pipe height. The sort below
        // measures from this point.
        Vector3 fromRoomPos = Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRooms.ToRoomPos), height);
        SortModelsForWater(Helper.Vec3ToVec2(fromRoomPos),
            vec2ForWall, models);
        roomIdLeftRightModelsForWater.Add(new RoomIdLeftRightModel(fromToRooms.ToRoomId, leftWaterModels,
            rightWaterModels, true));
        if (leftWaterModels.Count >= 1)
        {
            for (int i = 0; i < leftWaterModels.Count; i++)
            {
                modelVectors = new List<Vector3>();
                Vector3 vec = Helper.Vec2ToVec3(Helper.Vec3ToVec2(leftWaterModels[i].Target.transform.position),
                    height);
                if (i == 0) //第一步 
                {
                    // Only the first left model gets a special vector, the entry point at pipe
                    // height, and an existing entry is kept.
                    if (!modelSpecialVectorDict.ContainsKey(leftWaterModels[0]))
                        modelSpecialVectorDict.Add(leftWaterModels[0],
                            Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRooms.ToRoomPos), height));
                    // The first left path is the lead vectors, then the exit point of the previous
                    // room, then the entry point of this room, then the route inside the room,
                    // then a point above or below the model.
                    modelVectors.AddRange(addVectors);
                    modelVectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRooms.FromRoomPos),
                        height));
                    modelVectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRooms.ToRoomPos),
                        height));
                    modelVectors.AddRange(FindPathForWaterAndElectric.PointToPointForWater(fromRoomPos,
                        toRoomWalls[toRoomWallIndex], vec,
                        GetWallByID(leftWaterModels[i].AttachedWallId), height, fromToRooms.ToRoomId, true,
                        leftWaterModels[i].Type));
                    // A route ending at y 0 while the pipe height is not 0 reverses the vertical
                    // side. For example, height 2.5 with a final y of 0 uses !isUpForModel for the
                    // last point.
                    if (modelVectors[modelVectors.Count - 1].y == 0f && height != 0f)
                    {
                        modelVectors.Add(FindPathForWaterAndElectric.GetMidPosUpOrDown(
                            leftWaterModels[i].Target.transform, !isUpForModel));
                    }
                    else
                    {
                        modelVectors.Add(FindPathForWaterAndElectric.GetMidPosUpOrDown(
                            leftWaterModels[i].Target.transform, isUpForModel));
                    }
                }
                else //第n步
                {
                    modelVectors = FindPathForWaterAndElectric.OneFindPathForWater(leftWaterModels[i - 1],
                        leftWaterModels[i],
                        height, isUpForModel, true);
                }

                // Left paths are added only if the model has no path yet, so an existing path is
                // kept.
                if (!waterModelVectorsDict.ContainsKey(leftWaterModels[i]))
                    waterModelVectorsDict.Add(leftWaterModels[i], modelVectors);
            }
        }

        if (rightWaterModels.Count >= 1)
        {
            for (int i = 0; i < rightWaterModels.Count; i++)
            {
                modelVectors = new List<Vector3>();
                Vector3 ps = Helper.Vec2ToVec3(Helper.Vec3ToVec2(rightWaterModels[i].Target.transform.position),
                    height);
                if (i == 0) //第一步 
                {
                    // Lead vectors go on the first right path only when there are no left models,
                    // so the shared lead is drawn once.
                    if (leftWaterModels.Count == 0)
                        modelVectors.AddRange(addVectors);
                    // Unlike the left branch, the entry point ToRoomPos is not appended here; the
                    // path goes from the previous room's exit point straight into the route inside
                    // the room.
                    modelVectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRooms.FromRoomPos), height));
                    modelVectors.AddRange(FindPathForWaterAndElectric.PointToPointForWater(fromRoomPos,
                        toRoomWalls[toRoomWallIndex], ps,
                        GetWallByID(rightWaterModels[i].AttachedWallId), height, fromToRooms.ToRoomId, false,
                        rightWaterModels[i].Type));
                    if (modelVectors[modelVectors.Count - 1].y == 0f && height != 0f)
                    {
                        modelVectors.Add(FindPathForWaterAndElectric.GetMidPosUpOrDown(
                            rightWaterModels[i].Target.transform, !isUpForModel));
                    }
                    else
                    {
                        modelVectors.Add(FindPathForWaterAndElectric.GetMidPosUpOrDown(
                            rightWaterModels[i].Target.transform, isUpForModel));
                    }
                }
                else //第n步
                {
                    modelVectors = FindPathForWaterAndElectric.OneFindPathForWater(rightWaterModels[i - 1],
                        rightWaterModels[i],
                        height, isUpForModel, false);
                }

                // Right paths use Add without a check, so a model that already has a path makes
                // this throw.
                waterModelVectorsDict.Add(rightWaterModels[i], modelVectors);
            }
        }

        if (leftWaterModels.Count >= 1 && rightWaterModels.Count >= 1) //表示左右都有机电模型
        {
            // The to-room T-pipe counter is 2 when both sides have models and 3 when only the left
            // side does. It stays at the 0 set by the caller when only the right side does.
            isTPipeForWaterToRoom = 2;
            // The fifth LoadPipe argument is true for the first call of the pair and false for the
            // second.
            LoadPipe(isUpForModel, 0, leftWaterModels, false, true);
            LoadPipe(isUpForModel, 0, rightWaterModels, false, false);
        }
        else
        {
            if (leftWaterModels.Count == 0)
            {
                LoadPipe(isUpForModel, 2, rightWaterModels, false, true);
            }
            else if (rightWaterModels.Count == 0)
            {
                isTPipeForWaterToRoom = 3;
                LoadPipe(isUpForModel, 1, leftWaterModels, false, true);
            }
        }
    }
}
