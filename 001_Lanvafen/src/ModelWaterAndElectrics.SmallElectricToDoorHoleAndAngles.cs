/*
 * Builds wire-route polylines for small electric circuits. Each route runs from a source model
 * along the walls of its room, at a given height and offset from the walls, then through a door
 * hole into the next room. The router handles three cases in order: a model already sharing this
 * door hole, a lone strong or weak box as source, and otherwise a join onto the fixed route of the
 * nearest recorded small-electric model. Corners are walked in wall-list order, wrapping past
 * either end of the list, and the chosen case is reported through class fields such as
 * isTPipeForSmallElectricFromRoom, outModelForSameDoorHole and isStop. Helper methods split models
 * into left and right columns by angle, find walls by id across all rooms, and turn three-point
 * corners into 0, 90, 180 or 270 degree rotations.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class ModelWaterAndElectrics: ISingleton<ModelWaterAndElectrics>
{
    /// <summary>
    /// 最近模型到房间及门洞，给模型包含门洞的回路点
    /// </summary>
    /// <param name="fromModels">from模型 暖通地漏卫浴排水点位映射的模型</param>
    /// <param name="walls">fromRoom下所有的墙</param>
    /// <param name="fromToRooms">from to 房间</param>
    /// <param name="isUpForModel">是否根据模型尺寸抬升墙面高度</param>
    /// <param name="height">如果向上抬升墙面距离</param>
    /// <param name="distanceToWall">点到墙面的安全距离</param>
    /// <returns>从模型到门洞回路</returns>
    private List<Vector3> GetVectorsFromNearestModelToDoorHole(List<HydropowerAsset> fromModels,List<HydropowerWall> walls, FromToRooms fromToRooms, bool isUpForModel, float height,float distanceToWall,bool toIsWeak)
    {
        // Points are appended in travel order, and most steps derive from the last point added, so
        // the order of the Add calls is the route itself. A null return means the source wall is
        // not in walls and isStop has been set. An empty list means the target point already lies
        // on a fixed route.
        List<Vector3> ModelVectors = new List<Vector3>();
        Vector2 targetPoint = new Vector2();
        //优先处理强弱电箱点位新增问题
        foreach (var item in modelsDoorHolesDict)
        {
            // Shared door-hole check. A weak target only pairs with weak sockets, and any other
            // target only with small power sockets, switch panels or weak boxes. When such a model
            // lists a door hole with the same Id, the route collapses to one point, and the first
            // match in dictionary order wins.
            if (toIsWeak)
            {
                if (item.Key.Type == HydropowerAssetType.WeakElectricSocket)
                {
                    for (int i = 0; i < item.Value.Count; i++)
                    {
                        if (fromToRooms.doorHole.Id == item.Value[i].Id)
                        {
                            isTPipeForSmallElectricFromRoom = 2;//当前两个模型属于同房间，并且有相同的门洞，

                            outModelForSameDoorHole = item.Key;//同门洞的相邻模型
                            // The single point is the to-room point adjusted by GetResetPos with
                            // 0.05 and the to-wall's forward. The caller gets a one-point route
                            // with the neighbouring model in outModelForSameDoorHole, instead of a
                            // wall-following path.
                            ModelVectors.Add(GetResetPos(fromToRooms.ToRoomPos, 0.05f, item.Key.Type, GetWallByID(fromToRooms.ToWallId).Forward));
                            return ModelVectors;
                        }
                    }
                }
            }
            else
            {
                if (item.Key.Type == HydropowerAssetType.SmallPowerSocket || item.Key.Type == HydropowerAssetType.SwitchPanel || item.Key.Type == HydropowerAssetType.WeakElectricBox)
                {
                    for (int i = 0; i < item.Value.Count; i++)
                    {
                        if (fromToRooms.doorHole.Id == item.Value[i].Id)
                        {
                            isTPipeForSmallElectricFromRoom = 2;//当前两个模型属于同房间，并且有相同的门洞，
                            outModelForSameDoorHole = item.Key;//同门洞的相邻模型
                            ModelVectors.Add(GetResetPos(fromToRooms.ToRoomPos, 0.05f, item.Key.Type, GetWallByID(fromToRooms.ToWallId).Forward));
                            return ModelVectors;
                        }
                    }
                }
            }
               
        }
        // This parses as (one model that is a strong box) or (one model that is a weak box and the
        // target is weak). A weak box with a non-weak target therefore falls through to the
        // small-electric branch below.
        if (fromModels.Count==1&&fromModels[0].Type== HydropowerAssetType.StrongElectricBox|| fromModels.Count == 1 && fromModels[0].Type == HydropowerAssetType.WeakElectricBox&&toIsWeak)
        {
            isTPipeForSmallElectricFromRoom = 3;//源模型为强弱电箱，20和21
            int i = 0;
            // The route starts at the box's mid point, shifted up or down according to
            // isUpForModel, and is then nudged sideways in the plan.
            ModelVectors.Add(FindPathForWaterAndElectric.GetMidPosUpOrDown(fromModels[0].Target.transform, isUpForModel));
            if (fromModels[0].Type==HydropowerAssetType.WeakElectricBox)
            {
                // A wall whose forward is exactly 90 degrees from +X faces along Z, so the shift
                // goes along X; any other facing shifts along Z. Weak boxes always shift by 0.08.
                if (Vector3.Angle(GetWallByID(fromModels[0].AttachedWallId).Forward, Vector3.right) == 90)
                {
                    ModelVectors[ModelVectors.Count - 1] = ModelVectors[ModelVectors.Count - 1] + new Vector3(0.08f, 0f, 0f);
                }
                else
                {
                    ModelVectors[ModelVectors.Count - 1] = ModelVectors[ModelVectors.Count - 1] + new Vector3(0, 0f, 0.08f);
                }
            }
            else
            {
                if (Vector3.Angle(GetWallByID(fromModels[0].AttachedWallId).Forward, Vector3.right) == 90)
                {
                    // Strong boxes shift by 0.05 times (NumForModels + 1), so the shift grows with
                    // that count; for example NumForModels = 2 gives 0.15.
                    ModelVectors[ModelVectors.Count - 1] = ModelVectors[ModelVectors.Count - 1] + new Vector3(0.05f*(NumForModels+1), 0f, 0f);
                }
                else
                {
                    ModelVectors[ModelVectors.Count - 1] = ModelVectors[ModelVectors.Count - 1] + new Vector3(0, 0f, 0.05f * (NumForModels+1));
                }
            }
            
            // walls is the from-room's ordered wall list, and the index of the box's wall is where
            // the corner walk starts.
            i = walls.IndexOf(GetWallByID(fromModels[0].AttachedWallId));

            // A box wall that is not in this room's list, or an id with no wall, gives -1; isStop
            // tells the caller to abandon the route.
            if (i < 0)
            {
                isStop = true;
                return null;
            }
            // The route first moves vertically to the routing height, then steps out to
            // distanceToWall in front of the box's wall, still at that height.
            ModelVectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(ModelVectors[ModelVectors.Count - 1]), height));
            targetPoint = FindPathForWaterAndElectric.GetNormalPoint(ModelVectors[ModelVectors.Count - 1], GetWallByID(fromModels[0].AttachedWallId), distanceToWall);
            ModelVectors.Add(Helper.Vec2ToVec3(targetPoint, height));
            // Walks the walls backward from the box's wall to the exit wall FromWallIndex, adding
            // the corner point between each wall j and wall j-1. Example: i = 3 and FromWallIndex
            // = 1 add corners 3/2 and 2/1, then stop at j = 1. When i equals FromWallIndex no
            // corners are added. If the exit wall lies above i, j reaches 0 and the walk wraps to
            // the last wall.
            for (int j = i; j >= 0; j--)
            {
                if (j == fromToRooms.FromWallIndex)
                {
                    break;
                }
                else 
                {
                    if (j == 0)
                    {
                        // This applies at wall 0 when the exit wall is the last wall and the route
                        // is raised. If wall 0's Size.y differs from height, it gets the low-wall
                        // detour instead of a corner, and continue drops j to -1, which ends the
                        // loop.
                        if (fromToRooms.FromWallIndex == (walls.Count - 1) && height != 0)
                        {
                            if (walls[j].Size.y != height)

                            {
                                ModelVectors.AddRange(FindPathForWaterAndElectric.GetLowWallVectors(false, walls, i, j, fromToRooms.FromWallIndex, height, ModelVectors[ModelVectors.Count - 1], distanceToWall));
                                continue;
                            }
                        }
                        // For the wrap, wall 0 and the last wall are treated as neighbours, so
                        // their corner is added before stepping down from the last wall.
                        List<Vector3> list = FindPathForWaterAndElectric.GetIntersectionForElectric(walls[0], walls[walls.Count - 1], height, distanceToWall);
                        if (list.Count > 0)
                        {
                            ModelVectors.AddRange(list);
                        }
                        // This loop stops above FromWallIndex, so the exit wall's corner is left
                        // to the shared ending, as in the left-side loop below.
                        for (int k = walls.Count - 1; k > fromToRooms.FromWallIndex; k--)
                        {
                            // On a raised route, any wall whose Size.y differs from height is
                            // routed by GetLowWallVectors, and its corner step is skipped.
                            if (height != 0)
                            {
                                if (walls[k].Size.y != height)
                                {
                                    ModelVectors.AddRange(FindPathForWaterAndElectric.GetLowWallVectors(false, walls, i, k, fromToRooms.FromWallIndex, height, ModelVectors[ModelVectors.Count - 1], distanceToWall));
                                    continue;
                                }
                            }
                            List<Vector3> list2 = FindPathForWaterAndElectric.GetIntersectionForElectric(walls[k], walls[k - 1], height, distanceToWall);
                            if (list2.Count > 0)
                            {
                                ModelVectors.AddRange(list2);
                            }
                            // When the wrap reaches the wall just after the exit wall, the exit
                            // wall's own height is checked here, because this loop never visits
                            // that wall.
                            if (height != 0 && k == fromToRooms.FromWallIndex + 1)
                            {
                                if (walls[k - 1].Size.y != height)
                                {
                                    ModelVectors.AddRange(FindPathForWaterAndElectric.GetLowWallVectors(false, walls, i, k - 1, fromToRooms.FromWallIndex, height, ModelVectors[ModelVectors.Count - 1], distanceToWall));
                                }
                            }
                        }
                        break;
                    }
                    else
                    {
                        // Ordinary backward step: a wall of differing height takes the detour, and
                        // any other wall adds its corner with the previous wall.
                        if (height != 0)
                        {
                            if (walls[j].Size.y != height)
                            {
                                ModelVectors.AddRange(FindPathForWaterAndElectric.GetLowWallVectors(false, walls, i, j, fromToRooms.FromWallIndex, height, ModelVectors[ModelVectors.Count - 1], distanceToWall));
                                continue;
                            }
                        }
                        List<Vector3> list2 = FindPathForWaterAndElectric.GetIntersectionForElectric(walls[j], walls[j - 1], height, distanceToWall);
                        if (list2.Count > 0)
                        {
                            ModelVectors.AddRange(list2);
                        }
                    }
                    
                }
                
            }
            // Shared ending. The route goes to the point distanceToWall in front of the exit wall,
            // next to the from-room point, and then to that point itself at height.
            targetPoint = FindPathForWaterAndElectric.GetNormalPoint(fromToRooms.FromRoomPos, walls[fromToRooms.FromWallIndex], distanceToWall);
            ModelVectors.Add(Helper.Vec2ToVec3(targetPoint, height));
            ModelVectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRooms.FromRoomPos), height));
            // With isUpForModel the route climbs to DoorHoleSizeY before crossing.
            if (isUpForModel)
            {
                ModelVectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(ModelVectors[ModelVectors.Count - 1]), fromToRooms.DoorHoleSizeY));
            }
            
            // The crossing moves against the exit wall's forward by DoorHoleSizeZ, which puts the
            // point on the other side of that wall.
            ModelVectors.Add(ModelVectors[ModelVectors.Count - 1] - walls[fromToRooms.FromWallIndex].Forward * fromToRooms.DoorHoleSizeZ);
            if (isUpForModel)
            {
                // This branch returns to height only when it climbed first, whereas the general
                // ending always adds that point.
                ModelVectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(ModelVectors[ModelVectors.Count - 1]), height));
            }
            
            // The route ends distanceToWall in front of the to-room wall, at height.
            targetPoint = FindPathForWaterAndElectric.GetNormalPoint(ModelVectors[ModelVectors.Count - 1], GetWallByID(fromToRooms.ToWallId), distanceToWall);
            ModelVectors.Add(Helper.Vec2ToVec3(targetPoint, height));
            return ModelVectors;
        }

        // IsStrong becomes false if any source model is a weak socket, and it selects which
        // recorded column entry matches this circuit.
        bool IsStrong = true;
        for (int i = 0; i < fromModels.Count; i++)
        {
            if (fromModels[i].Type==HydropowerAssetType.WeakElectricSocket)
            {
                IsStrong = false;
            }
        }
        // The first entry with this room id, the same strength and at least one model on either
        // side supplies both column lists. With no match, the fields keep whatever lists they
        // already held. fromModels must not be empty here.
        for (int i = 0; i < roomIdLeftRightModelsForSmallElectric.Count; i++)//走线S型小电，一个房间可能两列小电，根据房间ID搜索小电根据移动散点确定方向
        {
            if (roomIdLeftRightModelsForSmallElectric[i].roomID == fromModels[0].RoomId)
            {
                if (roomIdLeftRightModelsForSmallElectric[i].LeftModels.Count > 0 && roomIdLeftRightModelsForSmallElectric[i].IsStrong==IsStrong)
                {
                    leftSmallElectricModels = roomIdLeftRightModelsForSmallElectric[i].LeftModels;
                    rightSmallElectricModels = roomIdLeftRightModelsForSmallElectric[i].RightModels;
                    break;
                }
                else if (roomIdLeftRightModelsForSmallElectric[i].RightModels.Count>0 && roomIdLeftRightModelsForSmallElectric[i].IsStrong == IsStrong)
                {
                    leftSmallElectricModels = roomIdLeftRightModelsForSmallElectric[i].LeftModels;
                    rightSmallElectricModels = roomIdLeftRightModelsForSmallElectric[i].RightModels;
                    break;
                }
            }
        }

        // The candidates are the models of both columns. The nearest model is chosen among those
        // mounted on the exit wall whenever at least one is there, and among all candidates only
        // when none is.
        List<HydropowerAsset> electricSockets = new List<HydropowerAsset>();//本房间模型
        List<HydropowerAsset> electricSocketsForSameWall = new List<HydropowerAsset>();//本房间同出线墙上的模型
        HydropowerAsset targeHydropowerAsset = new HydropowerAsset();//寻取该回路最近的模型
        electricSockets.AddRange(leftSmallElectricModels);
        electricSockets.AddRange(rightSmallElectricModels);
        //寻找与出线墙为同一面墙的模型
        for (int i = 0; i < electricSockets.Count; i++)
        {
            if (electricSockets[i].AttachedWallId==walls[fromToRooms.FromWallIndex].Id)
            {
                electricSocketsForSameWall.Add(electricSockets[i]);
            }
            
        }
        //如果存在同一边的模型，则寻找最近的模型
        if (electricSocketsForSameWall.Count>1)
        {
            List<Vector2> list = new List<Vector2>();
            for (int i = 0; i < electricSocketsForSameWall.Count; i++)
            {
                list.Add(Helper.Vec3ToVec2(electricSocketsForSameWall[i].Target.transform.position));
            }
            // FindNearestModel compares plan positions against the from-room point and returns an
            // index into list, which follows the candidate order.
            int index = FindPathForWaterAndElectric.FindNearestModel(Helper.Vec3ToVec2(fromToRooms.FromRoomPos), list);
            targeHydropowerAsset = electricSocketsForSameWall[index];
        }
        //如果是数目为1，则直接为target；如果不存在同一面墙则按照原来的算法，否则 两个小电模型会出现错误走线，因为 targeHydropowerAsset有可能为另一房间的
        else if (electricSocketsForSameWall.Count == 1)
        {
            targeHydropowerAsset = electricSocketsForSameWall[0];
        }
        else 
        {
            List<Vector2> list = new List<Vector2>();
            for (int i = 0; i < electricSockets.Count; i++)
            {
                list.Add(Helper.Vec3ToVec2(electricSockets[i].Target.transform.position));
            }
            int index = FindPathForWaterAndElectric.FindNearestModel(Helper.Vec3ToVec2(fromToRooms.FromRoomPos), list);
            targeHydropowerAsset = electricSockets[index];
        }
        
        // electriclModelVectorsForFixed holds the fixed route of each model, and the target needs
        // an entry because the dictionary indexer throws on a missing key. If that route already
        // contains the to-room point exactly, no loop is needed and an empty list is returned.
        bool islinesegment = false;
        //判断起点终点不需要回路
        if (electriclModelVectorsForFixed[targeHydropowerAsset].Contains(fromToRooms.ToRoomPos))
        {
            return new List<Vector3>();
        }
        // Tests segments (0,1), (2,3) and so on while i is below Count-3; for example, Count 7
        // tests i = 0 and i = 2. If the exit wall's offset point p5 lies on a segment, the route
        // joins at that segment's end point and skips the wall walk.
        for (int i = 0; i < electriclModelVectorsForFixed[targeHydropowerAsset].Count - 3; i = i + 2)
        {
            Vector2 p3 = Helper.Vec3ToVec2(electriclModelVectorsForFixed[targeHydropowerAsset][i]);
            Vector2 p4 = Helper.Vec3ToVec2(electriclModelVectorsForFixed[targeHydropowerAsset][i + 1]);
            Vector2 p5 = FindPathForWaterAndElectric.GetNormalPoint(fromToRooms.FromRoomPos, walls[fromToRooms.FromWallIndex], distanceToWall);//模型出线点指向墙面最近点

            islinesegment = MyMathf.PointInLineSegment(p3, p4, p5);
            if (islinesegment)//两条线段相交，不必回路
            {
                ModelVectors.Add(electriclModelVectorsForFixed[targeHydropowerAsset][i + 1]);
                break;
            }
        }
        // Left-column target. When no join was found, the route starts from the fixed route's
        // second-to-last point and then its third-to-last. It then walks backward from the
        // target's wall to the exit wall, the same way the box branch does.
        if (leftSmallElectricModels.Contains(targeHydropowerAsset))
        {
            isTPipeForSmallElectricFromRoom = 2;
            if (!islinesegment)
            {
                ModelVectors.Add(electriclModelVectorsForFixed[targeHydropowerAsset][electriclModelVectorsForFixed[targeHydropowerAsset].Count - 2]);
                ModelVectors.Add(electriclModelVectorsForFixed[targeHydropowerAsset][electriclModelVectorsForFixed[targeHydropowerAsset].Count - 3]);
                //需要回路，当出线墙和当前墙不为同一墙时
                int i = walls.IndexOf(GetWallByID(targeHydropowerAsset.AttachedWallId));

                if (i < 0)
                {
                    isStop = true;
                    return null;
                }
                // The backward walk and its wrap match the box branch; only the start wall
                // differs.
                for (int j = i; j >= 0; j--)
                {
                    if (j == fromToRooms.FromWallIndex)
                    {
                        break;
                    }
                    else
                    {
                        if (j == 0)
                        {
                            if (fromToRooms.FromWallIndex == (walls.Count - 1) && height != 0)
                            {
                                if (walls[j].Size.y != height)
                                {
                                    ModelVectors.AddRange(FindPathForWaterAndElectric.GetLowWallVectors(false, walls, i, j, fromToRooms.FromWallIndex, height, ModelVectors[ModelVectors.Count - 1], distanceToWall));
                                    continue;
                                }
                            }
                            List<Vector3> list = FindPathForWaterAndElectric.GetIntersectionForElectric(walls[0], walls[walls.Count - 1], height, distanceToWall);
                            if (list.Count > 0)
                            {
                                ModelVectors.AddRange(list);
                            }
                            for (int k = walls.Count - 1; k > fromToRooms.FromWallIndex; k--)
                            {
                                if (height != 0)
                                {
                                    if (walls[k].Size.y != height)
                                    {
                                        ModelVectors.AddRange(FindPathForWaterAndElectric.GetLowWallVectors(false, walls, i, k, fromToRooms.FromWallIndex, height, ModelVectors[ModelVectors.Count - 1], distanceToWall));
                                        continue;
                                    }
                                }
                                List<Vector3> list2 = FindPathForWaterAndElectric.GetIntersectionForElectric(walls[k], walls[k - 1], height, distanceToWall);
                                if (list2.Count > 0)
                                {
                                    ModelVectors.AddRange(list2);
                                }
                                if (height != 0 && k == fromToRooms.FromWallIndex + 1)
                                {
                                    if (walls[k - 1].Size.y != height)
                                    {
                                        ModelVectors.AddRange(FindPathForWaterAndElectric.GetLowWallVectors(false, walls, i, k - 1, fromToRooms.FromWallIndex, height, ModelVectors[ModelVectors.Count - 1], distanceToWall));
                                    }
                                }
                            }
                            break;
                        }
                        else
                        {
                            if (height != 0)
                            {
                                if (walls[j].Size.y != height)
                                {
                                    ModelVectors.AddRange(FindPathForWaterAndElectric.GetLowWallVectors(false, walls, i, j, fromToRooms.FromWallIndex, height, ModelVectors[ModelVectors.Count - 1], distanceToWall));
                                    continue;
                                }
                            }
                            List<Vector3> list2 = FindPathForWaterAndElectric.GetIntersectionForElectric(walls[j], walls[j - 1], height, distanceToWall);
                            if (list2.Count > 0)
                            {
                                ModelVectors.AddRange(list2);
                            }
                        }
                       
                    }

                }
            }
        }
        else if (rightSmallElectricModels.Contains(targeHydropowerAsset))
        {        
            // Right-column target: the mirror image, walking forward from the target's wall and
            // wrapping from the last wall to wall 0. Unlike the left branch, a target wall missing
            // from this room stops the route even when a join was found.
            isTPipeForSmallElectricFromRoom = 2;
            int i = walls.IndexOf(GetWallByID(targeHydropowerAsset.AttachedWallId));

            if (i < 0)
            {
                isStop = true;
                return null;
            }
            if (!islinesegment)
            {
                ModelVectors.Add(electriclModelVectorsForFixed[targeHydropowerAsset][electriclModelVectorsForFixed[targeHydropowerAsset].Count - 2]);
                ModelVectors.Add(electriclModelVectorsForFixed[targeHydropowerAsset][electriclModelVectorsForFixed[targeHydropowerAsset].Count - 3]);
                //需要回路，当出线墙和当前墙不为同一墙时
                for (int j = i; j <= walls.Count - 1; j++)
                {
                    if (j == fromToRooms.FromWallIndex)
                    {
                        break;
                    }
                    else
                    {
                        if (j == walls.Count - 1)
                        {
                            // The wrap corner between the last wall and wall 0 is added only when
                            // the current point is off the floor, or when both it and the route
                            // height are at floor level.
                            if (ModelVectors[ModelVectors.Count - 1].y != 0 || (ModelVectors[ModelVectors.Count-1].y==0&&height==0))//此处判断为了防止误判电线和墙体相交
                            {   
                                List<Vector3> list = FindPathForWaterAndElectric.GetIntersectionForElectric(walls[0], walls[walls.Count - 1], height, distanceToWall);
                                if (list.Count > 0)
                                {
                                    ModelVectors.AddRange(list);
                                }
                            }
                           
                            // If the exit wall is wall 0 and differs in height, the detour is
                            // added, and continue ends the loop because j++ passes the last index.
                            if (fromToRooms.FromWallIndex == 0 && height != 0)
                            {
                                if (walls[0].Size.y != height)
                                {
                                    ModelVectors.AddRange(FindPathForWaterAndElectric.GetLowWallVectors(true, walls, i, 0, fromToRooms.FromWallIndex, height, ModelVectors[ModelVectors.Count - 1], distanceToWall));
                                    continue;
                                }
                            }
                            // The last wall's own height is checked here, because the ordinary
                            // forward step below never reaches it.
                            if (height != 0)
                            {
                                if (walls[j].Size.y != height)
                                {
                                    ModelVectors.AddRange(FindPathForWaterAndElectric.GetLowWallVectors(true, walls, i, j, fromToRooms.FromWallIndex , height, ModelVectors[ModelVectors.Count - 1], distanceToWall));
                                }
                            }

                            // Forward wrap from wall 0 up to and including the exit wall. Corners
                            // between k and k+1 are added only while k is below the exit wall, so
                            // the exit wall's corner is left to the ending.
                            for (int k = 0; k <= fromToRooms.FromWallIndex; k++)
                            {
                                if (height != 0)
                                {
                                    if (walls[k].Size.y != height)
                                    {
                                        ModelVectors.AddRange(FindPathForWaterAndElectric.GetLowWallVectors(true, walls, i, k, fromToRooms.FromWallIndex, height, ModelVectors[ModelVectors.Count - 1], distanceToWall));
                                        continue;
                                    }
                                }
                                //三维避免最后一个墙面重复添加交点
                                if (k < fromToRooms.FromWallIndex)
                                {
                                    List<Vector3> list2 = FindPathForWaterAndElectric.GetIntersectionForElectric(walls[k], walls[k + 1], height, distanceToWall);
                                    if (list2.Count > 0)
                                    {
                                        ModelVectors.AddRange(list2);
                                    }
                                }
                                
                            }
                            break;
                        }
                        else
                        {
                            if (height !=0)
                            {
                                if (walls[j].Size.y != height)
                                {
                                    ModelVectors.AddRange(FindPathForWaterAndElectric.GetLowWallVectors(true, walls, i, j, walls.Count-1, height, ModelVectors[ModelVectors.Count - 1], distanceToWall));
                                    continue;
                                }
                            }
                            // Ordinary forward step: the corner between wall j and the next wall.
                            List<Vector3> list2 = FindPathForWaterAndElectric.GetIntersectionForElectric(walls[j], walls[j + 1], height, distanceToWall);
                            if (list2.Count > 0)
                            {
                                ModelVectors.AddRange(list2);
                            }
                        }
                        
                    }
                }
            }
        }
        // General ending, like the box branch except that the return to height after crossing is
        // always added. A target in neither column reaches this point with no wall points at all.
        targetPoint = FindPathForWaterAndElectric.GetNormalPoint(fromToRooms.FromRoomPos, walls[fromToRooms.FromWallIndex], distanceToWall);
        ModelVectors.Add(Helper.Vec2ToVec3(targetPoint, height));
        ModelVectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromToRooms.FromRoomPos), height));//模型默认向下，向上开关需要
        if (isUpForModel)
        {
            ModelVectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(ModelVectors[ModelVectors.Count - 1]),fromToRooms.DoorHoleSizeY));
        }
        ModelVectors.Add(ModelVectors[ModelVectors.Count - 1] -walls[fromToRooms.FromWallIndex].Forward * fromToRooms.DoorHoleSizeZ);
        ModelVectors.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(ModelVectors[ModelVectors.Count - 1]), height));
        targetPoint = FindPathForWaterAndElectric.GetNormalPoint(ModelVectors[ModelVectors.Count - 1], GetWallByID(fromToRooms.ToWallId), distanceToWall);
        ModelVectors.Add(Helper.Vec2ToVec3(targetPoint, height));
        return ModelVectors;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="toSmallElectricModelVectorDict">用夹角...数据的dic记录模型，是相加还是相减</param>
    /// <param name="degree"></param>
    /// <param name="index"></param>
    /// <param name="isAdd">夹角相加还是相减</param>
    private void AddDegree( Dictionary<float, HydropowerAsset> toSmallElectricModelVectorDict, float degree, int index, bool isAdd)
    {
        // Moves a colliding angle key by 0.1 times index, raises index by one per call, and
        // recurses until the key is free. The result goes to the field degreeForAdd, not a return
        // value. Example: starting from 30.1 with index 1 and isAdd true, it tries 30.2, then
        // 30.4, then 30.7. Keys are floats compared exactly by the dictionary.
        if (isAdd)
        {
            degree = degree + 0.1f*index++;
        }
        else
        {
            degree = degree - 0.1f * index++;
        }
        if (toSmallElectricModelVectorDict.ContainsKey(degree))
        {
            AddDegree( toSmallElectricModelVectorDict, degree, index, isAdd);
        }
        else
        {
            degreeForAdd = degree;
        }
    }
    #region 为小电分类 该方法暂时不用
    /// <summary>
    /// 
    /// </summary>
    /// <param name="fromPoint">小电的挂载墙面</param>
    /// <param name="directionPoint">一般为小电模型的中心点</param>
    /// <param name="models">房间列表会树</param>
    /// <returns></returns>
    private HydropowerAsset SortModelsForSmallElectric(Vector2 fromPoint,Vector2 directionPoint, List<HydropowerAsset> models)
    {
        
        // Splits models into left and right columns by their angle around fromPoint, measured from
        // the direction fromPoint minus directionPoint. It rebuilds
        // toSmallElectricModelVectorDict, leftSmallElectricModels and rightSmallElectricModels
        // from scratch, so earlier contents are dropped.
        List<HydropowerAsset> hydropowerAssets = new List<HydropowerAsset>();

        toSmallElectricModelVectorDict = new Dictionary<float, HydropowerAsset>();//用夹角...数据的dic记录模型
        leftSmallElectricModels = new List<HydropowerAsset>();
        rightSmallElectricModels = new List<HydropowerAsset>();
        //计算找出的目标的模型的向量然后计算其余模型的点和目标模型向量的夹角，根据分配方向，传出小电模型
        Vector2 targetPoint = fromPoint - directionPoint;
        float targetDegree = Vector2.Angle(targetPoint, Vector3.right);//获取初始夹角相对于X轴的角度，以确定相对于X轴的走向，此处按照360度算

        for (int i = 0; i < models.Count; i++)
        {
            // Vector2.Angle is unsigned, so each key lies in 0 to 180, and models mirrored about
            // the reference direction get the same angle.
            float degree = Vector2.Angle(fromPoint - Helper.Vec3ToVec2(models[i].Target.transform.position), targetPoint);
            // Angles are dictionary keys, so a clash is nudged. If the earlier model is closer,
            // the new angle moves up by 0.1, otherwise down by 0.1, and AddDegree keeps spreading
            // it if that value is also taken.
            if (toSmallElectricModelVectorDict.ContainsKey(degree))
            {
                bool isAdd = false;
                float distanceOne = Vector2.Distance(fromPoint, Helper.Vec3ToVec2(toSmallElectricModelVectorDict[degree].Target.transform.position));
                float distanceTwo = Vector2.Distance(fromPoint, Helper.Vec3ToVec2(models[i].Target.transform.position));
                if (distanceOne < distanceTwo)
                {
                    degree = degree + 0.1f;
                    isAdd = true;
                }
                else
                {
                    degree = degree - 0.1f;
                    isAdd = false;
                }

                if (toSmallElectricModelVectorDict.ContainsKey(degree) )
                {
                    // degreeForAdd is reset before the call because AddDegree reports its result
                    // only through that field.
                    degreeForAdd = 0;
                    AddDegree(toSmallElectricModelVectorDict, degree, 1,isAdd);
                    degree = degreeForAdd;
                   
                }
            }
            
            toSmallElectricModelVectorDict.Add(degree, models[i]);
            hydropowerAssets.Add(models[i]);

        }
        // The keys are copied out, then sorted and reversed, so they run from the largest angle to
        // the smallest.
        float[] nums = new float[toSmallElectricModelVectorDict.Keys.Count];
        int a = 0;
        foreach (var item in toSmallElectricModelVectorDict.Keys)
        {
            nums[a] = item;

            a++;
        }
        Array.Sort(nums);
        Array.Reverse(nums);
        for (int i = 0; i < nums.Length; i++)
        {
            // An angle of 90 or more goes to the left column and anything less goes to the right.
            // For example, angles 120, 95, 60 and 30 give left [120, 95] and right [60, 30], which
            // is then reversed to [30, 60].
            if (nums[i]>=90)
            {
                leftSmallElectricModels.Add(toSmallElectricModelVectorDict[nums[i]]);
            }
            else
            {
                rightSmallElectricModels.Add(toSmallElectricModelVectorDict[nums[i]]);
            }
        }
        rightSmallElectricModels.Reverse();
        // The returned model is the one nearest 90 degrees on its side: the last and smallest
        // entry of left, or, if left is empty, the last and largest entry of right. In the example
        // above that is 95. At least one model is needed.
        if (leftSmallElectricModels.Count>=1)
        {
            return leftSmallElectricModels[leftSmallElectricModels.Count-1];
        }
        else
        {
           return rightSmallElectricModels[rightSmallElectricModels.Count - 1];
        }
        
    }

    private void GetDegree(List<float> nums, float degree,float distanceOne,float distanceTwo)
    {
        // Same collision spreading as AddDegree, but always in steps of 0.1, in the direction
        // chosen by the two distances. It tries degree plus 0.1, then plus 0.2 and so on (or
        // minus) until a value is not in nums, and writes that value to the field number.
        if (distanceOne<distanceTwo)
        {
            degree = degree + 0.1f;
        }
        else
        {
            degree = degree - 0.1f;
        }
        if (nums.Contains(degree))
        {
            GetDegree(nums, degree, distanceOne, distanceTwo);
        }
        else
        {
            number = degree;
        }
    }
    #endregion
    /// <summary>
    /// 传入墙体id返回facid墙体
    /// </summary>
    /// <param name="wallID"></param>
    /// <returns></returns>
    public HydropowerWall GetWallByID(string wallID)
    {
        // Linear search over every wall of every room in HydropowerHelper.Rooms. It returns the
        // first wall whose Id equals wallID, or null when none does.
        for (int i = 0; i < HydropowerHelper.Rooms.Count; i++)
        {
            foreach (var item in HydropowerHelper.Rooms[i].Walls)
            {
                if (item.Id== wallID)
                {
                    return item;
                }
            }

        }
        return null;
    }
    /// <summary>
    /// 通过三个点获取与地面平行模型的旋转角度
    /// </summary>
    /// <returns>返回旋转值</returns>
    public float GetDegreeForHorizontalToFloor(Vector3 onePoint, Vector3 twoPoint, Vector3 threePoint)//刀闸模型角度旋转
    {
        // Resolves the floor-plane corner one→two→three to a rotation. Each test checks both legs
        // against world axes within 5 degrees. Tests run in the order 0, 90, 180, 270, the first
        // match wins, and 0 is also the fallback. The second clause of each test is the same
        // corner walked from three to one.
        float xOne = Vector3.Angle(twoPoint - onePoint, Vector3.right);//twoPoint - onePoint与X西的角度
        float zTwo = Vector3.Angle(threePoint - twoPoint, Vector3.forward);
        float xTwo = Vector3.Angle(onePoint - twoPoint, Vector3.right);
        float zOne = Vector3.Angle(twoPoint - threePoint, Vector3.forward);
        float zThree = Vector3.Angle(onePoint - twoPoint, Vector3.forward);
        float xFour = Vector3.Angle(threePoint - twoPoint, Vector3.right);
        float xThree = Vector3.Angle(twoPoint - threePoint, Vector3.right);
        float zFour = Vector3.Angle(twoPoint - onePoint, Vector3.forward);
        // 0: one→two along +X then two→three along +Z, as in (0,0,0), (1,0,0), (1,0,1); or
        // reversed, one→two along −Z then −X.
        if ((Vector3.Angle(twoPoint - onePoint, Vector3.right) < 5 && Vector3.Angle(threePoint - twoPoint, Vector3.forward) < 5)
            || (Vector3.Angle(onePoint - twoPoint, Vector3.forward) < 5 && Vector3.Angle(twoPoint - threePoint, Vector3.right) < 5))
        {
            return 0;
        }
        // 90: one→two along −X then +Z; or reversed, −Z then +X.
        if ((Vector3.Angle(onePoint - twoPoint, Vector3.right) < 5 && Vector3.Angle(threePoint - twoPoint, Vector3.forward) < 5)
            || (Vector3.Angle(onePoint - twoPoint, Vector3.forward) < 5 && Vector3.Angle(threePoint - twoPoint, Vector3.right) < 5))
        {
            return 90;
        }
        // 180: one→two along −X then −Z; or reversed, +Z then +X.
        if ((Vector3.Angle(onePoint - twoPoint, Vector3.right) < 5 && Vector3.Angle(twoPoint - threePoint, Vector3.forward) < 5)
            || (Vector3.Angle(twoPoint - onePoint, Vector3.forward) < 5 && Vector3.Angle(threePoint - twoPoint, Vector3.right) < 5))
        {
            return 180;
        }
        // 270: one→two along +X then −Z; or reversed, +Z then −X.
        if ((Vector3.Angle(twoPoint - onePoint, Vector3.right) < 5 && Vector3.Angle(twoPoint - threePoint, Vector3.forward) < 5)
            || (Vector3.Angle(twoPoint - onePoint, Vector3.forward) < 5 && Vector3.Angle(twoPoint - threePoint, Vector3.right) < 5))
        {
            return 270;
        }
        return 0;

    }
    /// <summary>
    /// 计算与地面垂直的模型的旋转角度值
    /// </summary>
    /// <param name="onePoint"></param>
    /// <param name="twoPoint"></param>
    /// <param name="threePoint"></param>
    /// <returns></returns>
    public float GetDegreeForVerticalToFloor(Vector3 onePoint, Vector3 twoPoint, Vector3 threePoint)
    {//P型空调室内机角度
        // Same scheme for a corner whose second leg is vertical. When two→three rises along +Y,
        // the horizontal direction of one→two picks the angle; the reversed walk, which drops
        // along −Y first, is each test's second clause.
        float xOne = Vector3.Angle(twoPoint - onePoint, Vector3.right);
        float yTwo = Vector3.Angle(threePoint - twoPoint, Vector3.up);
        float zTwo = Vector3.Angle(onePoint - twoPoint, Vector3.forward);
        float xTwo = Vector3.Angle(onePoint - twoPoint, Vector3.right);
        float zOne = Vector3.Angle(twoPoint - onePoint, Vector3.forward);
        float yOne = Vector3.Angle(onePoint - twoPoint, Vector3.up);
        float xFour = Vector3.Angle(twoPoint - threePoint, Vector3.right);
        float zFour = Vector3.Angle(threePoint - twoPoint, Vector3.forward);
        float zThree = Vector3.Angle(twoPoint - threePoint, Vector3.forward);
        float xThree = Vector3.Angle(threePoint - twoPoint, Vector3.right);
        // 0: one→two along +X then up; or reversed, down then −X.
        if ((Vector3.Angle(twoPoint - onePoint, Vector3.right) < 5 && Vector3.Angle(threePoint - twoPoint, Vector3.up) < 5)
            || (Vector3.Angle(onePoint - twoPoint, Vector3.up) < 5 && Vector3.Angle(twoPoint - threePoint, Vector3.right) < 5))
        {
            return 0;
        }
        // 90: one→two along −Z then up; or reversed, down then +Z.
        if ((Vector3.Angle(onePoint - twoPoint, Vector3.forward) < 5 && Vector3.Angle(threePoint - twoPoint, Vector3.up) < 5)
            || (Vector3.Angle(onePoint - twoPoint, Vector3.up) < 5 && Vector3.Angle(threePoint - twoPoint, Vector3.forward) < 5))
        {
            return 90;
        }
        // 180: one→two along −X then up; or reversed, down then +X.
        if ((Vector3.Angle(onePoint - twoPoint, Vector3.right) < 5 && Vector3.Angle(threePoint - twoPoint, Vector3.up) < 5)
            || (Vector3.Angle(onePoint - twoPoint, Vector3.up) < 5 && Vector3.Angle(threePoint - twoPoint, Vector3.right) < 5))
        {
            return 180;
        }
        // 270: one→two along +Z then up; or reversed, down then −Z.
        if ((Vector3.Angle(twoPoint - onePoint, Vector3.forward) < 5 && Vector3.Angle(threePoint - twoPoint, Vector3.up) < 5)
            || (Vector3.Angle(onePoint - twoPoint, Vector3.up) < 5 && Vector3.Angle(twoPoint - threePoint, Vector3.forward) < 5))
        {
            return 270;
        }
        return 0;
    }

}
