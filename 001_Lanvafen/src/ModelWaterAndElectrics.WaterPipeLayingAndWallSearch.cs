/*
 * Builds the pipe pieces along water routes and finds where rooms share walls. LoadPipe reads each
 * model's point list from waterModelVectorsDict and creates straight, bend and T-shaped prefabs
 * under theParent. It turns each piece with the GetDegree helpers and stores the model's WireItem
 * list in modelWiresAndPipesDict under its Id. For the first model it can pass the whole path to
 * LoadPipeForFirstModel, whose end fittings depend on the isTPipeForWaterFromRoom and
 * isTPipeForWaterToRoom fields. FindNextRoomIdByWalls adds FromToRooms records to
 * fromToRoomsListForWater. GetNearestFromToWallId pairs walls only where such a record already
 * exists, and returns the closest facing pair.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public partial class ModelWaterAndElectrics : ISingleton<ModelWaterAndElectrics>
{   
  /// <summary>
  /// 路径方法
  /// </summary>
  /// <param name="isUpForModel">路径走向(false:地面 true:天花板)</param>
  /// <param name="isLeft">墙体兼容情况(0:左右墙体都被兼容 1:左墙体被兼容右墙体未兼容 2:右墙体被兼容左墙体未兼容 3:左右墙体都未兼容)</param>
  /// <param name="models">目标区域（户型）自带模型的相关数据（自带数据来自于模型库中）</param>
  void LoadPipe(bool isUpForModel,int isLeft, List<HydropowerAsset> models, bool isFirst, bool needLoadFist)
  {
    List<WireItem> wireItems;
    // Pitch used for vertical bends: 90 when the route runs along the ceiling, -90 along the
    // floor.
    float theXForVertical = 0; //X垂直轴度数
    // Z roll for T fittings: 90 on the ceiling and 270 on the floor, which is the same turn as
    // -90.
    float theXForVerticalForTShape = 0; //X垂直轴度数（T型管）
    //处理几种情况下的X垂直轴度数
    if (isUpForModel)
    {
      theXForVertical = 90;
      theXForVerticalForTShape = 90;
    }
    else
    {
      theXForVertical = -90;
      theXForVerticalForTShape = 270;
    }
    // Replaced for each model below, so the empty list created here is never used.
    List<Vector3> vectors = new List<Vector3>();
    WireItem wireItem;
    foreach (var item in models)
    {
      // Restarts at zero for each model, so WireIds are unique only within one model's list.
      // Straight pieces advance it, and each fitting takes the value it has when the fitting is
      // made.
      int count = 0; //WireId值
      wireItems = new List<WireItem>(); //存储水管数据
      // The list is a reference type, so this is the list stored in waterModelVectorsDict. The
      // indexing below needs enough points after cleaning, and the last-model block reads Count-3,
      // so it needs at least three.
      vectors = waterModelVectorsDict[item];
      // Gets the same list object held in the dictionary, so anything it changes is seen by the
      // indexing below and by later readers of waterModelVectorsDict.
      ClearSameVectorAndSameLine(vectors); //清除重复坐标点
      //在最后一个模型后放置用来接驳第一个模型的管
      if (item == models[models.Count-1])
      {
        // For the last model only, this straight covers the final segment from the second-to-last
        // point to the last point. The loop below never places that segment, and it adds a bend at
        // the second-to-last point.
        GameObject wire = GameObject.Instantiate(Pipe_StraightObj);
        wire.transform.SetParent(theParent.transform);
        wireItem = wire.AddComponent<WireItem>();
        wireItem.SetPos(vectors[vectors.Count - 2], vectors[vectors.Count - 1], false, item, true, false);
        wireItems.Add(wireItem);
        GameObject _wire = GameObject.Instantiate(Pipe_BendObj);
        _wire.transform.SetParent(theParent.transform);
        wireItem = _wire.AddComponent<WireItem>();
        wireItem.SetPos(vectors[vectors.Count - 2], vectors[vectors.Count - 2], false, item, false, false);
        _wire.transform.position = vectors[vectors.Count - 2];
        //区分墙体与路径走向来选择使用什么样的管
        if (isUpForModel)
        {
          // On a ceiling route, a corner at y exactly 0 gets the -90 pitch with the floor helper.
          // Any other height gets theXForVertical with the ceiling helper. Floor routes always
          // take the floor helper with their -90 pitch.
          if (vectors[vectors.Count - 2].y == 0)
          {
            _wire.transform.localEulerAngles = new Vector3(-90, GetDegreeForVerticalToFloor(vectors[vectors.Count - 3], vectors[vectors.Count - 2], vectors[vectors.Count - 1]), 0);
          }
          else
          {
            _wire.transform.localEulerAngles = new Vector3(theXForVertical, GetDegreeForVerticalToCeiling(vectors[vectors.Count - 3], vectors[vectors.Count - 2], vectors[vectors.Count - 1]), 0);
          }
        }
        else
        {
          _wire.transform.localEulerAngles = new Vector3(theXForVertical, GetDegreeForVerticalToFloor(vectors[vectors.Count - 3], vectors[vectors.Count - 2], vectors[vectors.Count - 1]), 0);
        }
        wireItems.Add(wireItem);
      }
      // Visits the interior points 1 to Count-2, so a list of two or fewer points places nothing
      // here. Each pass places the straight that ends at vectors[i]. At i == 1 it always adds a
      // fitting there; later passes add one at every point except the last interior one.
      for (int i = 1; i <= vectors.Count - 2; i++)
      {
        //如果第一个模型不需要重新布置所有管路
        if (!isFirst && item == models[0])
        {
          //如果第一个模型需要重新布置所有管路
          if (needLoadFist)
          {
            // When the first model is not being laid fresh and needLoadFist is set,
            // LoadPipeForFirstModel builds the whole path in one call. break then stops the loop
            // so no point is handled twice. That method keeps its own WireId counter.
            wireItems.AddRange(LoadPipeForFirstModel(isUpForModel, vectors, models[0]));
            break;
          }
          //不需要布置所有管路，仅布置最后一根线路
          else
          {
            //设置弯头
            if (i != vectors.Count - 2)
            {
              // Here count starts at zero and the bend is made before its straight, so the bend at
              // vectors[i] and the straight vectors[i-1]→vectors[i] share WireId i-1. For example,
              // at i = 1 both get 0 and count then moves to 1.
              GameObject wireBend = GameObject.Instantiate(Pipe_BendObj);
              wireBend.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
              wireItem = wireBend.AddComponent<WireItem>();
              wireItem.SetPos(vectors[i], vectors[i], false, item, false, false);
              wireBend.transform.position = vectors[i];
              //区分墙体与路径走向来选择使用什么样的管
              if (isUpForModel)
              {
                // Ceiling routes choose the bend by which points sit at y == 0. Previous and
                // current raised with next on the floor gives a +90 pitch from the ceiling helper.
                // Current and next on the floor with previous raised gives -90 from the floor
                // helper. Any other mix is a flat bend with pitch 0.
                if (vectors[i-1].y != 0 && vectors[i].y !=0 && vectors[i + 1].y == 0)
                {
                  wireBend.transform.localEulerAngles = new Vector3(90, GetDegreeForVerticalToCeiling(vectors[i - 1], vectors[i], vectors[i + 1]), 0);
                }
                else if(vectors[i+1].y == 0 && vectors[i].y == 0 && vectors[i-1].y != 0)
                {
                  wireBend.transform.localEulerAngles = new Vector3(-90, GetDegreeForVerticalToFloor(vectors[i - 1], vectors[i], vectors[i + 1]), 0);
                }
                else
                {
                  wireBend.transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalToFloor(vectors[i - 1], vectors[i], vectors[i + 1]), 0);
                }
              }
              else
              {
                wireBend.transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalToFloor(vectors[i - 1], vectors[i], vectors[i + 1]), 0);
              }
              wireItem.WireId = count;
              wireItems.Add(wireItem);
            }
            //设置直线，并区分墙体与路径走向来选择使用什么样的管 
            GameObject wireStraight = GameObject.Instantiate(Pipe_StraightObj);
            wireStraight.transform.SetParent(theParent.transform);
            wireItem = wireStraight.AddComponent<WireItem>();
            //区分墙体与路径走向来选择使用什么样的管
            if (isUpForModel)
            {
              // The third SetPos argument is false only on a ceiling route where the segment drops
              // from a raised point onto a floor point and the next point is also on the floor.
              // Every other straight in this branch passes true.
              if (vectors[i - 1].y != 0 && vectors[i].y == 0 && vectors[i + 1].y == 0)
              {
                wireItem.SetPos(vectors[i - 1], vectors[i], false, item, true, false);
              }
              else
              {
                wireItem.SetPos(vectors[i - 1], vectors[i], true, item, true, false);
              }
            }
            else
            {
              wireItem.SetPos(vectors[i - 1], vectors[i], true, item, true, false);
            }
            wireItem.WireId = count;
            count++;
            wireItems.Add(wireItem);
          }
          // Skips the normal handling below, so when the first model is not laid fresh it never
          // gets the start straight or the T or bend at point 1.
          continue;
        }
        //第一根线路
        //放置直线
        if (i == 1)
        {
          // The first segment vectors[0]→vectors[1] always passes false as the third SetPos
          // argument and gets WireId 0, so the fitting after it receives 1.
          GameObject wireStraight = GameObject.Instantiate(Pipe_StraightObj);
          wireStraight.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
          wireItem = wireStraight.AddComponent<WireItem>();
          wireItem.SetPos(vectors[i - 1], vectors[i], false, item, true, false);
          wireItem.WireId = count;
          count++;
          wireItems.Add(wireItem);
          //区分墙体兼容情况来选择是否需要弯转弯头或者T属头
          if ( item == models[0] && (isLeft == 1 || isLeft == 2))
          {
            GameObject wireBend = GameObject.Instantiate(Pipe_BendObj);
            wireBend.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
            wireItem = wireBend.AddComponent<WireItem>();
            wireItem.SetPos(vectors[i], vectors[i], false, item, false, false);
            wireBend.transform.position = vectors[i];
            //区分墙体与路径走向来选择使用什么样的管
            if (isUpForModel)
            {
              wireBend.transform.localEulerAngles = new Vector3(theXForVertical, GetDegreeForVerticalToCeiling(vectors[i - 1], vectors[i], vectors[i + 1]), 0);
            }
            else
            {
              wireBend.transform.localEulerAngles = new Vector3(theXForVertical, GetDegreeForVerticalToFloor(vectors[i - 1], vectors[i], vectors[i + 1]), 0);
            }
            wireItem.WireId = count;
            wireItems.Add(wireItem);
          }
          else
          {
            GameObject wireTSha = GameObject.Instantiate(Pipe_TShapedObj);
            wireTSha.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
            wireItem = wireTSha.AddComponent<WireItem>();
            wireItem.SetPos(vectors[i], vectors[i], false, item, false, false);
            wireTSha.transform.position = vectors[i];
            //区分墙体与路径走向来选择使用什么样的管
            if (isUpForModel)
            {
              // On ceiling routes a T at floor height is rolled 270 about Z, and otherwise it uses
              // theXForVerticalForTShape. That value is 270 on floor routes, so a floor route's T
              // is always rolled 270. Its yaw comes from the direction vectors[1]→vectors[2].
              if (vectors[i].y == 0)
              {
                wireTSha.transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalTShapeY(vectors[i], vectors[i + 1]), 270);
              }
              else
              {
                wireTSha.transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalTShapeY(vectors[i], vectors[i + 1]), theXForVerticalForTShape);  
              }
            }
            else
            {
              wireTSha.transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalTShapeY(vectors[i], vectors[i + 1]), theXForVerticalForTShape);
            }
            wireItem.WireId = count;
            wireItems.Add(wireItem);
          }
        }
        else
        {
          //设置弯头
          if (i != vectors.Count - 2)
          {
            // Later points get only flat bends, with pitch 0 at any route height, and every
            // straight passes true to SetPos. Worked ids: after i == 1 count is 1. At i = 2 the
            // bend at vectors[2] and the straight vectors[1]→vectors[2] both get 1, and count
            // moves to 2.
            GameObject wireBend = GameObject.Instantiate(Pipe_BendObj);
            wireBend.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
            wireItem = wireBend.AddComponent<WireItem>();
            wireItem.SetPos(vectors[i], vectors[i], false, item, false, false);
            wireBend.transform.position = vectors[i];
            wireItem.WireId = count;
            wireBend.transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalToFloor(vectors[i - 1], vectors[i], vectors[i + 1]), 0);
            wireItems.Add(wireItem);
          }
          //设置直线
          GameObject wireStraight = GameObject.Instantiate(Pipe_StraightObj);
          wireStraight.transform.SetParent(theParent.transform);
          wireItem = wireStraight.AddComponent<WireItem>();
          wireItem.SetPos(vectors[i - 1], vectors[i], true, item, true, false);
          wireItem.WireId = count;
          count++;
          wireItems.Add(wireItem);
        }
      }
      // Dictionary.Add throws ArgumentException if this model Id already has an entry. A model's
      // old entry has to be removed before it is laid again.
      modelWiresAndPipesDict.Add(item.Id, wireItems);
    }
  }

  /// <summary>
  /// 布置第一个模型的线路
  /// </summary>
  /// <param name="isUpForModel">路径走向(false:地面 true:天花板)</param>
  /// <param name="vectors">顶点数据</param>
  /// <param name="model">模型</param>
  /// <returns>水管数据</returns>
  List<WireItem> LoadPipeForFirstModel(bool isUpForModel, List<Vector3> vectors, HydropowerAsset model)
  {
    List<WireItem> wireItems = new List<WireItem>();
    // Separate from LoadPipe's counter. Straights advance it and each fitting takes its current
    // value, so the fitting at vectors[i] shares its id with the straight leaving that point. For
    // example, with isTPipeForWaterFromRoom == 1: T at vectors[0] is 0, straight 0→1 is 0, bend at
    // vectors[1] is 1, straight 1→2 is 1.
    int count = 0; //WireId值
    float theXForVertical = 0; //X垂直轴度数
    float theXForVerticalForTShape = 0; //X垂直轴度数（T型管）
    //处理几种情况下的X垂直轴度数
    if (isUpForModel)
    {
      theXForVertical = 90;
      theXForVerticalForTShape = 90;
    }
    else
    {
      theXForVertical = -90;
      theXForVerticalForTShape = 270;
    }
    // Cleans the list it is given. When called from LoadPipe, this is the same list LoadPipe
    // already cleaned.
    ClearSameVectorAndSameLine(vectors);
    WireItem wireItem;
    // Unlike LoadPipe, this loop covers every point from 0 to Count-1. The first half of each pass
    // places the straight that arrives at vectors[i], and the second half places the fitting at
    // vectors[i].
    for (int i = 0; i <= vectors.Count - 1; i++)
    {
      //水管起始部分
      if(i == 1 && isTPipeForWaterFromRoom == 3 || i == vectors.Count - 1)
      {
        GameObject wireStraight = GameObject.Instantiate(Pipe_StraightObj);
        wireStraight.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
        wireItem = wireStraight.AddComponent<WireItem>();
        wireItem.SetPos(vectors[i - 1], vectors[i], false, model, true, false);
        wireItem.WireId = count;
        count++;
        wireItems.Add(wireItem);
      }
      else if(i != 0)
      {
        // On ceiling routes, an interior point reached from a raised point, with itself and the
        // next point on the floor, gets a straight with false plus a bend pitched -90 from the
        // horizontal helper. continue then skips the fitting half, so no other fitting is added at
        // that point, not even the special-point one.
        if(isUpForModel && i != vectors.Count - 1)
        {
          if (vectors[i - 1].y != 0 && vectors[i].y == 0 && vectors[i + 1].y == 0)
          {
            GameObject wireStraight = GameObject.Instantiate(Pipe_StraightObj);
            wireStraight.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
            wireItem = wireStraight.AddComponent<WireItem>();
            wireItem.SetPos(vectors[i - 1], vectors[i], false, model, true, false);
            wireItem.WireId = count;
            count++;
            wireItems.Add(wireItem);
            GameObject wireBend = GameObject.Instantiate(Pipe_BendObj);
            wireBend.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
            wireItem = wireBend.AddComponent<WireItem>();
            wireItem.SetPos(vectors[i], vectors[i], false, model, false, false);
            wireBend.transform.position = vectors[i];
            wireItem.WireId = count;
            wireBend.transform.localEulerAngles = new Vector3(-90, GetDegreeForHorizontalToFloor(vectors[i - 1], vectors[i], vectors[i + 1]), 0);
            wireItems.Add(wireItem);
            continue;
          }
        }
        // Every other arriving segment is a straight with true as the third SetPos argument.
        GameObject wire = GameObject.Instantiate(Pipe_StraightObj);
        wire.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
        wireItem = wire.AddComponent<WireItem>();
        wireItem.SetPos(vectors[i - 1], vectors[i], true, model, true, false);
        wireItem.WireId = count;
        count++;
        wireItems.Add(wireItem);
      }
      //水管后端部分
      if (modelSpecialVectorDict.ContainsKey(model) && vectors[i] == modelSpecialVectorDict[model]) //有特殊坐标（将自带模型上的水管埋入到墙体中）的多个自带模型的坐标
      {
        // Runs when vectors[i] matches this model's entry in modelSpecialVectorDict; Unity's
        // Vector3 == allows a tiny tolerance. isTPipeForWaterToRoom 2 places a T rolled 180 and
        // turned along vectors[i-1]→vectors[i], 3 places a flat bend using the next point, and
        // other values place nothing. This test comes before the i == 0 case, so a match at the
        // first point replaces the start fitting.
        if (isTPipeForWaterToRoom == 2)
        {
          GameObject wireTSha = GameObject.Instantiate(Pipe_TShapedObj);
          wireTSha.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
          wireItem = wireTSha.AddComponent<WireItem>();
          wireItem.SetPos(vectors[i], vectors[i], false, model, false, false);
          wireTSha.transform.position = vectors[i];
          wireItem.WireId = count;
          wireTSha.transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalTShapeY(vectors[i-1], vectors[i]), 180);
          wireItems.Add(wireItem);
        }
        else if (isTPipeForWaterToRoom == 3)
        {
          GameObject wireBend = GameObject.Instantiate(Pipe_BendObj);
          wireBend.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
          wireItem = wireBend.AddComponent<WireItem>();
          wireItem.SetPos(vectors[i], vectors[i], false, model, false, false);
          wireBend.transform.position = vectors[i];
          wireItem.WireId = count;
          wireBend.transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalToFloor(vectors[i - 1], vectors[i], vectors[i + 1]), 0);
          wireItems.Add(wireItem);
        }
      }
      else if(i == 0)
      {
        // isTPipeForWaterFromRoom picks the start fitting. 1 gives a T rolled by
        // theXForVerticalForTShape and 2 a T rolled 180, both turned along vectors[0]→vectors[1].
        // 3 places nothing here, because point 1 then gets the straight from the first branch and
        // a bend below; other values also place nothing.
        if(isTPipeForWaterFromRoom == 1)
        {
          GameObject wireTSha = GameObject.Instantiate(Pipe_TShapedObj);
          wireTSha.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
          wireItem = wireTSha.AddComponent<WireItem>();
          wireItem.SetPos(vectors[i], vectors[i], false, model, false, false);
          wireTSha.transform.position = vectors[i];
          wireTSha.transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalTShapeY(vectors[i], vectors[i + 1]), theXForVerticalForTShape);
          wireItem.WireId = count;
          wireItems.Add(wireItem);
        }
        else if(isTPipeForWaterFromRoom == 2)
        {
          GameObject wireTSha = GameObject.Instantiate(Pipe_TShapedObj);
          wireTSha.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
          wireItem = wireTSha.AddComponent<WireItem>();
          wireItem.SetPos(vectors[i], vectors[i], false, model, false, false);
          wireTSha.transform.position = vectors[i];
          wireItem.WireId = count;
          wireTSha.transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalTShapeY(vectors[i], vectors[i + 1]), 180);
          wireItems.Add(wireItem);
        }
        else if(isTPipeForWaterFromRoom == 3)
        {
          continue;
        }
      }
      else if (i == vectors.Count - 2 || i == 1 && isTPipeForWaterFromRoom == 3)
      {
        // Reached at the second-to-last point, or at point 1 when the start uses mode 3. On floor
        // routes, or on ceiling routes where vectors[i-1] and vectors[i] are both at y == 0, the
        // bend is pitched -90 with the horizontal helper. Otherwise it takes theXForVertical with
        // the ceiling helper.
        GameObject wireBend = GameObject.Instantiate(Pipe_BendObj);
        wireBend.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
        wireItem = wireBend.AddComponent<WireItem>();
        wireItem.SetPos(vectors[i], vectors[i], false, model, false, false);
        wireBend.transform.position = vectors[i];
        if((isUpForModel && vectors[i-1].y == 0&&vectors[i].y == 0) || !isUpForModel)
        {
          wireBend.transform.localEulerAngles = new Vector3(-90, GetDegreeForHorizontalToFloor(vectors[i - 1], vectors[i], vectors[i + 1]), 0);
        }
        else
        {
          wireBend.transform.localEulerAngles = new Vector3(theXForVertical, GetDegreeForVerticalToCeiling(vectors[i - 1], vectors[i], vectors[i + 1]), 0);
        }
        wireItem.WireId = count;
        wireItems.Add(wireItem);
      }
      else if(i != vectors.Count - 1)
      {
        // The other interior points get a bend turned by which of vectors[i-1], vectors[i] and
        // vectors[i+1] lie at y == 0 on ceiling routes. Floor routes always get a flat bend, and
        // the last point gets no fitting at all.
        GameObject wireBend = GameObject.Instantiate(Pipe_BendObj);
        wireBend.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
        wireItem = wireBend.AddComponent<WireItem>();
        wireItem.SetPos(vectors[i], vectors[i], false, model, false, false);
        wireBend.transform.position = vectors[i];
        if (isUpForModel)
        {
          if (vectors[i-1].y != 0 && vectors[i].y != 0 &&vectors[i + 1].y == 0)
          {
            wireBend.transform.localEulerAngles = new Vector3(90, GetDegreeForVerticalToCeiling(vectors[i - 1], vectors[i], vectors[i + 1]), 0);  
          }
          else if(vectors[i - 1].y != 0 && vectors[i].y == 0 && vectors[i + 1].y == 0)
          {
            wireBend.transform.localEulerAngles = new Vector3(-90, GetDegreeForVerticalToFloor(vectors[i - 1], vectors[i], vectors[i + 1]), 0);
          }
          else 
          {
            wireBend.transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalToFloor(vectors[i - 1], vectors[i], vectors[i + 1]), 0);
          }
        }
        else
        {
          wireBend.transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalToFloor(vectors[i - 1], vectors[i], vectors[i + 1]), 0);
        }
        wireItem.WireId = count;
        wireItems.Add(wireItem);
      }
    }
    return wireItems;
  }

	/// <summary>
	/// 步骤：找到目标墙体对应的墙体，并获取屋内起始坐标，找到对应的室内坐标
	/// </summary>
	/// <param name="fromRoomID">起始房间ID</param>
	void FindNextRoomIdByWalls(List<HydropowerWall> walls, string fromRoomID)
  {
    List<string> wallsVecF_ = new List<string>(); //墙体坐标数据F_
    string theStrWallId = string.Empty; //墙体ID
    foreach (var item in walls) //墙体坐标数据F
    {
      // itemF_ is the wall at the neighbouring index that GetAddOrMinusIndexForWall returns for
      // item's position, fetched again by Id through GetWallByID.
      HydropowerWall itemF_ = GetWallByID(walls[GetAddOrMinusIndexForWall(walls.IndexOf(item), false, walls.Count)].Id);
      // start_ and end_ move item's endpoints back against Forward by Size.z. wallVecF_ moves
      // start_ one more step against the neighbour's Forward by the neighbour's Size.z. Example:
      // Start (0,0,0), Forward (0,0,1), Size.z 0.24 gives start_ (0,0,-0.24). A neighbour with
      // Forward (1,0,0) and Size.z 0.24 then gives wallVecF_ (-0.24,0,-0.24).
      Vector3 start_ = item.Start - item.Forward * item.Size.z;
      Vector3 end_ = item.End - item.Forward * item.Size.z;
      Vector3 wallVecF_ =  start_- itemF_.Forward * itemF_.Size.z;
      
      //遍历所有房间墙体
      foreach (var itemRoom in HydropowerHelper.Rooms)
      {
        // Tests every wall of every room in HydropowerHelper.Rooms, including the from room's own
        // walls. The only filter applied afterwards is on the from/to room pair.
        foreach (var itemW in itemRoom.Walls)
        {
          //墙体全包或反包
          if (MyMathf.PointCollineation(itemW.Start, itemW.End, start_) && MyMathf.PointCollineation(itemW.Start, itemW.End, end_))
          {
            // allow starts false and only an overlap case below sets it. So a wall that is not
            // axis-aligned, or an extent that fits none of the cases, adds no record.
            bool allow = false;
            float angleNormal = Vector3.Angle(start_, itemW.Start);
            float magnitudeNormal = Vector3.Distance(itemW.End, start_);
            Vector3 posFirst_ = new Vector3();
            Vector3 posFinal = new Vector3();
            // Forward at exactly 90 degrees from +X means item runs along X, so extents are
            // compared by x. At 0 or 180 degrees the wall runs along Z and z is compared instead.
            // These angle tests use exact float equality.
            if (Vector3.Angle(item.Forward, Vector3.right) == 90)
            {
              //1
              if (start_.x >= itemW.Start.x && end_.x <= itemW.Start.x && start_.x >= itemW.End.x && end_.x <= itemW.End.x)
              {
                // Cases 1 and 2: itemW's range lies inside item's offset span, in either
                // direction. The record ends at itemW.End and starts inward from it by itemW's
                // Size.z. Example: start_.x = 0, end_.x = 4 and itemW from x 1 to 3 fail case 1 (0
                // >= 1 is false) and meet case 2, so posFinal is itemW.End.
                allow = true;
                posFirst_ = itemW.End - itemW.Forward * itemW.Size.z;
                posFinal = itemW.End;
              }
              //2
              else if (start_.x <= itemW.Start.x && end_.x >= itemW.Start.x && start_.x <= itemW.End.x && end_.x >= itemW.End.x)
              {
                allow = true;
                posFirst_ = itemW.End - itemW.Forward * itemW.Size.z;
                posFinal = itemW.End;
              }
              //3
              else if (start_.x >= itemW.Start.x && end_.x >= itemW.Start.x && start_.x <= itemW.End.x && end_.x <= itemW.End.x)
              {
                // Cases 3 and 4: item's offset span lies within itemW, so the record runs from
                // item.Start to start_. Example: start_.x = 1, end_.x = 2 and itemW from 0 to 4
                // fail cases 1 and 2 and meet case 3.
                allow = true;
                posFirst_ = item.Start;
                posFinal = start_;
              }
              //4
              else if (start_.x <= itemW.Start.x && end_.x <= itemW.Start.x && start_.x >= itemW.End.x && end_.x >= itemW.End.x)
              {
                allow = true;
                posFirst_ = item.Start;
                posFinal = start_;
              }
              //5
              else if (start_.x < itemW.Start.x && end_.x < itemW.Start.x && start_.x < itemW.End.x && end_.x > itemW.End.x)
              {
                // Cases 5, 7, 8 and 9 catch partial overlaps using strict comparisons. Each ends
                // at whichever itemW endpoint lies inside item's span: End for 5 and 8, Start for
                // 7 and 9.
                allow = true;
                posFirst_ = itemW.End - itemW.Forward * itemW.Size.z;
                posFinal = itemW.End;
              }
              //7
              else if (start_.x < itemW.Start.x && end_.x > itemW.Start.x && start_.x > itemW.End.x && end_.x > itemW.End.x)
              {
                allow = true;
                posFirst_ = itemW.Start - itemW.Forward * itemW.Size.z;
                posFinal = itemW.Start;
              }
              //8
              else if(start_.x > itemW.Start.x && end_.x > itemW.Start.x && start_.x > itemW.End.x && end_.x < itemW.End.x)
              {
                allow = true;
                posFirst_ = itemW.End - itemW.Forward * itemW.Size.z;
                posFinal = itemW.End;
              }
              //9
              else if(start_.x > itemW.Start.x && end_.x < itemW.Start.x && start_.x < itemW.End.x && end_.x < itemW.End.x)
              {
                allow = true;
                posFirst_ = itemW.Start - itemW.Forward * itemW.Size.z;
                posFinal = itemW.Start;
              }
            }
            else if (Vector3.Angle(item.Forward, Vector3.right) == 0 || Vector3.Angle(item.Forward, Vector3.right) == 180)
            {
              //11
              if (start_.z >= itemW.Start.z && end_.z <= itemW.Start.z && start_.z >= itemW.End.z && end_.z <= itemW.End.z)
              {
                // Cases 11 to 19 are the same tests as cases 1 to 9, with z in place of x, and
                // choose the same endpoints.
                allow = true;
                posFirst_ = itemW.End - itemW.Forward * itemW.Size.z;
                posFinal = itemW.End;
              }
              //12
              else if (start_.z <= itemW.Start.z && end_.z >= itemW.Start.z && start_.z <= itemW.End.z && end_.z >= itemW.End.z)
              {
                allow = true;
                posFirst_ = itemW.End - itemW.Forward * itemW.Size.z;
                posFinal = itemW.End;
              }
              //13
              else if (start_.z >= itemW.Start.z && end_.z >= itemW.Start.z && start_.z <= itemW.End.z && end_.z <= itemW.End.z)
              {
                allow = true;
                posFirst_ = item.Start;
                posFinal = start_;
              }
              //14
              else if (start_.z <= itemW.Start.z && end_.z <= itemW.Start.z && start_.z >= itemW.End.z && end_.z >= itemW.End.z)
              {
                allow = true;
                posFirst_ = item.Start;
                posFinal = start_;
              }
              //15
              else if (start_.z < itemW.Start.z && end_.z < itemW.Start.z && start_.z < itemW.End.z && end_.z > itemW.End.z)
              {
                allow = true;
                posFirst_ = itemW.End - itemW.Forward * itemW.Size.z;
                posFinal = itemW.End;
              }
              //17
              else if (start_.z < itemW.Start.z && end_.z > itemW.Start.z && start_.z > itemW.End.z && end_.z > itemW.End.z)
              {
                allow = true;
                posFirst_ = itemW.Start - itemW.Forward * itemW.Size.z;
                posFinal = itemW.Start;
              }
              //18
              else if (start_.z > itemW.Start.z && end_.z > itemW.Start.z && start_.z > itemW.End.z && end_.z < itemW.End.z)
              {
                allow = true;
                posFirst_ = itemW.End - itemW.Forward * itemW.Size.z;
                posFinal = itemW.End;
              }
              //19
              else if (start_.z > itemW.Start.z && end_.z < itemW.Start.z && start_.z < itemW.End.z && end_.z < itemW.End.z)
              {
                allow = true;
                posFirst_ = itemW.Start - itemW.Forward * itemW.Size.z;
                posFinal = itemW.Start;
              }
            }
            // Set to itemW even when no case matched. It is only stored if allow is still true
            // after the duplicate scan.
            theStrWallId = itemW.Id;
            for (int i = 0; i < fromToRoomsListForWater.Count; i++)
            {
              // Any existing record with the same from and to rooms blocks the new one. The first
              // condition is a narrower form of the second, so only one record is kept per room
              // pair, whichever wall produced it.
              if (fromToRoomsListForWater[i].FromRoomId== fromRoomID && fromToRoomsListForWater[i].ToRoomId == itemRoom.Id && walls.IndexOf(item) == fromToRoomsListForWater[i].FromWallIndex)
              {
                allow = false;
                break;
              }
              else if (fromToRoomsListForWater[i].FromRoomId == fromRoomID && fromToRoomsListForWater[i].ToRoomId == itemRoom.Id)
              {
                allow = false;
                break;
              }
            }
            if (allow)
            {
              // Stores the from room, the matched room, item's index in walls, both positions and
              // the wall Id. The last two constructor arguments are always 0 and null here.
              fromToRoomsListForWater.Add(new FromToRooms(fromRoomID, itemRoom.Id, walls.IndexOf(item), posFirst_, posFinal, theStrWallId, 0, null));
            }
          }
          //墙体包含
          if (MyMathf.PointCollineation(itemW.Start, itemW.End, start_))
          {
            // Second test, run for the same itemW after the first. start_ must lie on itemW's
            // line, and start_ or wallVecF_ must equal an itemW endpoint; Unity's Vector3 ==
            // allows a tiny tolerance. If the first test already added a record for this room
            // pair, the scan below blocks this one.
            if (start_ == itemW.Start || start_ == itemW.End || wallVecF_ == itemW.Start || wallVecF_ == itemW.End)
            {
              bool allow = true;
              float angleNormal = Vector3.Angle(start_, itemW.Start);
              float magnitudeNormal = Vector3.Distance(itemW.End, start_);
              Vector3 posFirst_ = new Vector3();
              Vector3 posFinal_ = new Vector3();
              // If start_ itself touches itemW, the record starts at item.Start. If only the
              // corner point touches, it starts at item.Start shifted by the neighbour's Size.z.
              // That shifted start is dropped when it falls outside item's extent along its run
              // axis.
              if (start_ == itemW.Start || start_ == itemW.End)
              {
                posFirst_ = item.Start;
              }
              else if (wallVecF_ == itemW.Start || wallVecF_ == itemW.End)
              {
                posFirst_ = item.Start - itemF_.Forward * itemF_.Size.z;
                if (Vector3.Angle(item.Forward, Vector3.right) == 90)
                {
                  // && binds tighter than ||, so the start is rejected only when it lies beyond
                  // both ends on the same side. Example: item from x 0 to 3 with posFirst_.x =
                  // -0.24 gives -0.24 < 0 and -0.24 < 3, so allow becomes false.
                  if (posFirst_.x > item.Start.x && posFirst_.x > item.End.x || posFirst_.x < item.Start.x && posFirst_.x < item.End.x)
                  {
                    allow = false;
                  }
                }
                else if (Vector3.Angle(item.Forward, Vector3.right) == 0 || Vector3.Angle(item.Forward, Vector3.right) == 180)
                {
                  if (posFirst_.z > item.Start.z && posFirst_.z > item.End.z || posFirst_.z < item.Start.z && posFirst_.z < item.End.z)
                  {
                    allow = false;
                  }
                }
              }
              // Touching itemW.Start ends the record there and names the wall at the neighbouring
              // index in itemRoom.Walls. Touching itemW.End ends it there and names itemW itself.
              // One of the two always applies, because the outer test required an endpoint match.
              if (start_ == itemW.Start || wallVecF_ == itemW.Start)
              {
                posFinal_ = itemW.Start;
                theStrWallId = itemRoom.Walls[GetAddOrMinusIndexForWall(itemRoom.Walls.IndexOf(itemW), false, itemRoom.Walls.Count)].Id;
              }
              else if (start_ == itemW.End || wallVecF_ == itemW.End)
              {
                posFinal_ = itemW.End;
                theStrWallId = itemW.Id;
              }

              for (int i = 0; i < fromToRoomsListForWater.Count; i++)
              {
                if (fromToRoomsListForWater[i].FromRoomId == fromRoomID && fromToRoomsListForWater[i].ToRoomId == itemRoom.Id && walls.IndexOf(item) == fromToRoomsListForWater[i].FromWallIndex)
                {
                  allow = false;
                  break;
                }
                else if (fromToRoomsListForWater[i].FromRoomId == fromRoomID && fromToRoomsListForWater[i].ToRoomId == itemRoom.Id)
                {
                  allow = false;
                  break;
                }
              }
              if (allow)
              {
                fromToRoomsListForWater.Add(new FromToRooms(fromRoomID, itemRoom.Id, walls.IndexOf(item), posFirst_, posFinal_, theStrWallId, 0, null));
              }
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// 获取起始墙体与目标墙体最近数据
  /// </summary>
  /// <param name="fromRoomId">起始房间ID</param>
  /// <param name="toRoomId">目标房间ID</param>
  FromToWallId GetNearestFromToWallId(string fromRoomId, string toRoomId)
  {
    // Both rooms are read through the idRoomDict indexer, so an unknown Id throws
    // KeyNotFoundException.
    List<HydropowerWall> fromRoomWallsList = HydropowerHelper.idRoomDict[fromRoomId].Walls;
    List<HydropowerWall> toRoomWallsList = HydropowerHelper.idRoomDict[toRoomId].Walls;
    Dictionary<string, string> fromToWallIdDict = new Dictionary<string, string>(); //墙体与墙体关系表
    // Keyed by distance, so when two from-walls are exactly the same distance away, only the first
    // one found is kept.
    Dictionary<float, string> distanceIdDict = new Dictionary<float, string>(); //起始点对目标线段距离与目标墙体关系表
    List<float> distanceList = new List<float>();

    //tip:墙体与墙体关系表
    for(int i = 0; i < fromRoomWallsList.Count; i++)
    {
      for (int j = 0; j < toRoomWallsList.Count; j++)
      {
        // Walls count as facing only when their direction vectors are exactly opposite, with
        // Vector3.Angle returning 180.
        if (Vector3.Angle(fromRoomWallsList[i].Start - fromRoomWallsList[i].End, toRoomWallsList[j].Start - toRoomWallsList[j].End) == 180)
        {
          for (int k = 0; k < fromToRoomsListForWater.Count; k++)
          {
            // A from-wall is paired only if a record for fromRoomId has its index as
            // FromWallIndex; the record's ToRoomId is not compared. The ContainsKey guard keeps
            // only the first opposite to-wall found for each from-wall.
            if (fromToRoomsListForWater[k].FromRoomId == fromRoomId && fromToRoomsListForWater[k].FromWallIndex == fromRoomWallsList.IndexOf(fromRoomWallsList[i]) &&  !fromToWallIdDict.ContainsKey(fromRoomWallsList[i].Id))
            {
              fromToWallIdDict.Add(fromRoomWallsList[i].Id, toRoomWallsList[j].Id); 
              break;
            }
          }
        }
      }
    }
    //tip:起始点对目标线段距离与目标墙体关系表
    foreach (var item in fromToWallIdDict)
    {
      // A 2D distance, via Helper.Vec3ToVec2, from the from-wall's Start to the paired to-wall's
      // segment. Both walls are fetched again by Id through GetWallByID.
      float distance = MyMathf.PointToLineSegment(Helper.Vec3ToVec2(GetWallByID(item.Value).Start), Helper.Vec3ToVec2(GetWallByID(item.Value).End), Helper.Vec3ToVec2(GetWallByID(item.Key).Start));
      if (!distanceList.Contains(distance))
      {
        distanceIdDict.Add(distance, item.Key);
        distanceList.Add(distance);
      }
    }
    //tip:排序
    if (distanceList.Count == 0)
    {
      // With no paired walls, this returns default(FromToWallId) instead of throwing.
      return default(FromToWallId);
    }
    // An ascending sort puts the smallest distance first. Example: distances 1.5 and 0.24 sort to
    // 0.24 then 1.5, so the from-wall at 0.24 is returned together with its paired to-wall.
    distanceList.Sort();
    //tip:返回最小值
    return new FromToWallId(distanceIdDict[distanceList[0]], fromToWallIdDict[distanceIdDict[distanceList[0]]]);
  }
}
