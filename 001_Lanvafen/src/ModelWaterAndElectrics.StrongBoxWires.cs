/*
 * Builds the fixed-mode wiring from a strong electric box to its fittings and lays it as straight
 * and bend pieces. GetElectricVectorsForFixed routes each fitting in the box's left and right
 * lists with FindPathForWaterAndElectric.OneFindPathForElectric and stores the point lists in
 * electriclModelVectorsForFixed. It then fans the box ends apart with ResetPosForBoxFixed and the
 * door crossings apart with ResetPosForDoorHoleFixed; both edit the stored lists in place, so they
 * only show if they run before LoadWireForElectricFixed reads them. LoadWireForElectricFixed turns
 * each list into Pipe_StraightObj and Pipe_BendObj instances under theParent, uses the doors
 * recorded in ModelsDoorHolesDict to orient the four bends of each ceiling door crossing, and
 * files the pieces in modelWiresAndPipesDict. The sort helpers move fittings into sortModels room
 * by room. Several steps index the first or last three points of a route, relying on its
 * three-point ends.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

public partial class ModelWaterAndElectrics : ISingleton<ModelWaterAndElectrics>
{
	/// <summary>
	/// to load wire for fixed electricl model.
	/// </summary>
	/// <param name="models"></param>
	private void LoadWireForElectricFixed(List<HydropowerAsset> models, bool isUpForModel, float ceiling)
	{
		// When isStop is set, nothing is instantiated or recorded.
		if (isStop)
		{
			return;
		}
		// X Euler angles for bends where the wire turns between vertical and level: 90 and -90 on
		// top routes, -90 and 0 on bottom routes, where only _zangle is used.
		float _zangle = 0f;
		float _yangle = 0f;

		if (isUpForModel == true)
		{
			_zangle = 90f;
			_yangle = -90f;
		}
		else
		{
			_zangle = -90f;
		}

		for (int i = 0; i < models.Count; i++)
		{
			// A fitting that already has pieces keeps them, so repeated calls lay each fitting's
			// wire once.
			if (modelWiresAndPipesDict.ContainsKey(models[i].Id) == true)
			{
				continue;
			}
			List<WireItem> wireitems = new List<WireItem>();
			int index = 0; //for wireId
			int markIndex = 0; //param it has been count.
			// GetElectricVectorsForFixed hands these three types to
			// ConnectSmallElectricModelsAndLoadWire instead of storing a route for them.
			if (electriclModelVectorsForFixed.ContainsKey(models[i]) == false
				|| electriclModelVectorsForFixed[models[i]] == null
				|| models[i].Type == HydropowerAssetType.SmallPowerSocket
				|| models[i].Type == HydropowerAssetType.SwitchPanel
				|| models[i].Type == HydropowerAssetType.WeakElectricBox) //if not exits or is smallpowersocket or the switch panel or this is weak electric box. they do not need.
			{
				continue;
			}

			List<Vector3> vectors = electriclModelVectorsForFixed[models[i]];

			//is changing the lineAlignment.if change it.
			if (HydropowerHelper.HydropowerConfig.IsChangedWire)
			{
				// With IsChangedWire set, a fitting with a ModelVectors entry matched by ModelId
				// gets its list replaced before laying. When IsChangedLineAlignment is -1 the
				// points are copied one by one from the config; otherwise
				// GetVectorsForChangedLineAlignment rebuilds them from the current list.
				for (int k = 0; k < HydropowerHelper.HydropowerConfig.ModelVectors.Count; k++)
				{
					if (HydropowerHelper.HydropowerConfig.ModelVectors[k].ModelId == models[i].Id)
					{
						//if it is the same, please change it. re-store the list of vectors.
						if (HydropowerHelper.HydropowerConfig.IsChangedLineAlignment == -1)
						{
							vectors = new List<Vector3>();
							for (int j = 0; j < HydropowerHelper.HydropowerConfig.ModelVectors[k].ModelVectors.Count; j++)
							{
								vectors.Add(new Vector3(HydropowerHelper.HydropowerConfig.ModelVectors[k].ModelVectors[j].X,
									HydropowerHelper.HydropowerConfig.ModelVectors[k].ModelVectors[j].Y,
									HydropowerHelper.HydropowerConfig.ModelVectors[k].ModelVectors[j].Z));
							}
						}
						else //continue ,change the line vector.
						{
							vectors = GetVectorsForChangedLineAlignment(vectors, models[i]);
						}
						// Written back so the dictionary holds the points the pieces are actually
						// laid on.
						electriclModelVectorsForFixed[models[i]] = vectors;
					}
			}
			}
			//if changing the line alignment. it is over.

			WireItem wire;
			//the index for door holes in vectors.
			List<int> doorHolesIndex = new List<int>();
			// Door crossings get special bends only on top routes, because ThroughDoorHole drops
			// to the opening only on those. For each door, the index wanted is that of the
			// routing-height point at the door. The drop to door height follows at +1, the point
			// through the wall at +2 and the climb back at +3.
			if (isUpForModel && FindPathForWaterAndElectric.ModelsDoorHolesDict.ContainsKey(models[i]))
			{
				foreach (var item in FindPathForWaterAndElectric.ModelsDoorHolesDict[models[i]])
				{
					// Vector2.Angle gives 0 to 180, so a wall whose Forward runs along x gives 0
					// or 180 and one along z gives 90. Any other angle matches nothing in the
					// search below.
					float angle = Vector2.Angle(Helper.Vec3ToVec2(item.AttachedWall.Forward), Vector2.right);
					Vector3 doorHolePos = Helper.Vec2ToVec3(Helper.Vec3ToVec2(item.Position), ceiling);
					// First try an exact match: the door's floor position raised to the ceiling,
					// which is the routing height of top routes.
					int doorHoleindex = vectors.IndexOf(doorHolePos);
					// ResetPosForDoorHoleFixed can move the crossing along the wall, and then the
					// exact match fails. The fallback looks for the drop point at door height: the
					// coordinate across the wall must match to two decimals, the one along it may
					// differ by up to half a unit, and the point before it is taken. Example:
					// Forward along x, door at x 3.00, z 1.00, drop point moved to z 0.96; both x
					// strings are "3.00" and -0.04 lies in [-0.5, 0.5), so k-1 is used.
					if (doorHoleindex == -1)
					{
						doorHolePos = Helper.Vec2ToVec3(Helper.Vec3ToVec2(item.Position), item.Height);
						for (int k = 0; k < vectors.Count; k++)
						{
							if (angle == 0 || angle == 180)
							{
								if ((vectors[k].x).ToString("F2") == doorHolePos.x.ToString("F2")
								   && vectors[k].y == doorHolePos.y && (vectors[k].z - doorHolePos.z) < 0.5f
								   && (vectors[k].z - doorHolePos.z) >= -0.5f)
								{
									doorHoleindex = k - 1;
									break;
								}
							}
							else if (angle == 90 || angle == 270)
							{
								if ((vectors[k].z).ToString("F2") == doorHolePos.z.ToString("F2")
								   && vectors[k].y == doorHolePos.y && (vectors[k].x - doorHolePos.x) < 0.5f
								   && (vectors[k].x - doorHolePos.x) >= -0.5f)
								{
									doorHoleindex = k - 1;
									break;
								}
							}
						}
					}

					// Each door index is kept once, in route order from the start room.
					if (doorHolesIndex.Contains(doorHoleindex) == false)
					{
						doorHolesIndex.Add(doorHoleindex);
					}
				}
			}

			// Each step lays the straight piece from vectors[j-1] to vectors[j] and, except at the
			// last point, a bend at vectors[j]. The end cases are tested before j == 1, so with
			// three points j = 1 is treated as the point before the end. Only straight pieces
			// advance index, so each bend carries the WireId of the next straight piece laid.
			for (int j = 1; j <= vectors.Count - 1; j++) //from the second vector to the end of vectors.
			{
				if (j == vectors.Count - 1) //the endPoint;
				{
					GameObject wirePrefab1 = GameObject.Instantiate(Pipe_StraightObj);
					wirePrefab1.transform.SetParent(theParent.transform);
					wire = wirePrefab1.AddComponent<WireItem>();
					// The final piece runs vertically into the fitting. The third SetPos argument
					// is false on vertical pieces, as here, and true on level ones.
					wire.SetPos(vectors[j - 1], vectors[j], false, models[i], true, true);
					wire.WireId = index;
					index++;
					wireitems.Add(wire);
				}
				else if (j == vectors.Count - 2)//the endpoint's before point.
				{
					GameObject wirePrefab1 = GameObject.Instantiate(Pipe_StraightObj);
					wirePrefab1.transform.SetParent(theParent.transform);
					wire = wirePrefab1.AddComponent<WireItem>();
					// The level run in front of the fitting's wall ends above or below the
					// fitting.
					wire.SetPos(vectors[j - 1], vectors[j], true, models[i], true, true);
					wire.WireId = index;
					index++;
					wireitems.Add(wire);

					// This bend turns the level run into the vertical end piece; its heading comes
					// from the last three points. On a top route, a bend at height zero uses the
					// floor formula with _yangle.
					GameObject wirePrefab2 = GameObject.Instantiate(Pipe_BendObj);
					wirePrefab2.transform.SetParent(theParent.transform);
					wire = wirePrefab2.AddComponent<WireItem>();
                    wire.SetPos(vectors[j], vectors[j], false, models[i], false, true);

                    wirePrefab2.transform.position = vectors[j];
					if (isUpForModel)
					{
						if (vectors[j].y == 0)
						{
							wirePrefab2.transform.localEulerAngles = new Vector3(_yangle, GetDegreeForVerticalToFloor(vectors[vectors.Count - 3],
								 vectors[vectors.Count - 2], vectors[vectors.Count - 1]), 0);
						}
						else
						{
							wirePrefab2.transform.localEulerAngles = new Vector3(_zangle, GetDegreeForVerticalToCeiling(vectors[vectors.Count - 3],
							vectors[vectors.Count - 2], vectors[vectors.Count - 1]), 0);
						}
					}
					else
					{
						wirePrefab2.transform.localEulerAngles = new Vector3(_zangle, GetDegreeForVerticalToFloor(vectors[vectors.Count - 3],
							vectors[vectors.Count - 2], vectors[vectors.Count - 1]), 0);
					}

					wire.WireId = index;
					wireitems.Add(wire);
				}
				else if (j == 1) //the first point.
				{
					GameObject wirePrefab1 = GameObject.Instantiate(Pipe_StraightObj);
					wirePrefab1.transform.SetParent(theParent.transform);
					wire = wirePrefab1.AddComponent<WireItem>();
					// The first piece is the vertical run from the fitting's exit point to routing
					// height.
					wire.SetPos(vectors[j - 1], vectors[j], false, models[i], true, true);
					wire.WireId = index;
					index++;
					wireitems.Add(wire);

					// The bend at vectors[1] turns that run toward the point in front of the wall;
					// it gets zero points in SetPos and is placed through its transform.
					GameObject wirePrefab2 = GameObject.Instantiate(Pipe_BendObj);
					wirePrefab2.transform.SetParent(theParent.transform);
					wire = wirePrefab2.AddComponent<WireItem>();
                    wire.SetPos(Vector3.zero, Vector3.zero, false, models[i], false, true);

                    wirePrefab2.transform.position = vectors[j];
					if (isUpForModel)
					{
						if (vectors[j].y == 0)
						{
							wirePrefab2.transform.localEulerAngles = new Vector3(_yangle, GetDegreeForVerticalToFloor(vectors[j - 1],
								vectors[j], vectors[j + 1]), 0);
						}
						else
						{
							wirePrefab2.transform.localEulerAngles = new Vector3(_zangle, GetDegreeForVerticalToCeiling(vectors[j - 1],
								vectors[j], vectors[j + 1]), 0);
						}
					}
					else
					{
						wirePrefab2.transform.localEulerAngles = new Vector3(_zangle, GetDegreeForVerticalToFloor(vectors[j - 1],
							vectors[j], vectors[j + 1]), 0);
					}


					wire.WireId = index;
					wireitems.Add(wire);
				}
				else if (isUpForModel)
				{
					// At a door index d: at d and d+2 (the ceiling point at the door, and the
					// point through the wall at door height) a bend is laid, then the level piece
					// into it. At d+1 and d+3 (the foot of the drop and the top of the climb) the
					// vertical piece comes first, then a bend. Example: door index 7 gives bends
					// at 7, 8, 9 and 10, each with a piece ending there.
					if (doorHolesIndex.Count > 0)
					{
						for (int k = 0; k < doorHolesIndex.Count; k++)
						{
							if (j == doorHolesIndex[k] + 1 || j == doorHolesIndex[k] + 3)
							{
								GameObject wirePrefab1 = GameObject.Instantiate(Pipe_StraightObj);
								wirePrefab1.transform.SetParent(theParent.transform);
								wire = wirePrefab1.AddComponent<WireItem>();
								wire.SetPos(vectors[j - 1], vectors[j], false, models[i], true, true);
								wire.WireId = index;
								index++;
								wireitems.Add(wire);
								GameObject wirePrefab2 = GameObject.Instantiate(Pipe_BendObj);
								wirePrefab2.transform.SetParent(theParent.transform);
								wire = wirePrefab2.AddComponent<WireItem>();
                                wire.SetPos(Vector3.zero, Vector3.zero, false, models[i], false, true);

                                wirePrefab2.transform.position = vectors[j];
								// The bend at the foot of the drop takes its three points in
								// reverse; the one at the top of the climb takes them in order.
								if (j == doorHolesIndex[k] + 1)
								{
									wirePrefab2.transform.localEulerAngles = new Vector3(_yangle, GetDegreeForVerticalToFloor(vectors[j + 1],
										vectors[j], vectors[j - 1]), 0);
								}
								else
								{
									wirePrefab2.transform.localEulerAngles = new Vector3(_zangle, GetDegreeForVerticalToCeiling(vectors[j - 1],
										vectors[j], vectors[j + 1]), 0);
								}

								wire.WireId = index;
								wireitems.Add(wire);
							}
							else if (j == doorHolesIndex[k] || j == doorHolesIndex[k] + 2)
							{
								// markIndex remembers the crossing in progress so the general code
								// below skips d to d+3 and lays no second piece or bend there; 0
								// stands for no door yet.
								markIndex = doorHolesIndex[k];
								GameObject wirePrefab = GameObject.Instantiate(Pipe_BendObj);
								wirePrefab.transform.SetParent(theParent.transform);
								wire = wirePrefab.AddComponent<WireItem>();
                                wire.SetPos(Vector3.zero, Vector3.zero, false, models[i], false, true);

                                wirePrefab.transform.position = vectors[j];
								if (j == doorHolesIndex[k])
								{
									wirePrefab.transform.localEulerAngles = new Vector3(_zangle, GetDegreeForVerticalToCeiling(vectors[j + 1],
										vectors[j], vectors[j - 1]), 0);
								}
								else if (j == doorHolesIndex[k] + 2)
								{
									wirePrefab.transform.localEulerAngles = new Vector3(_yangle, GetDegreeForVerticalToFloor(vectors[j - 1],
											vectors[j], vectors[j + 1]), 0);
								}
								else
								{
									wirePrefab.transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalToFloor(vectors[j - 1],
										vectors[j], vectors[j + 1]), 0);
								}

								wire.WireId = index;
								wireitems.Add(wire);
								GameObject wirePrefab1 = GameObject.Instantiate(Pipe_StraightObj);
								wirePrefab1.transform.SetParent(theParent.transform);
								wire = wirePrefab1.AddComponent<WireItem>();
								wire.SetPos(vectors[j - 1], vectors[j], true, models[i], true, true);
								wire.WireId = index;
								index++;
								wireitems.Add(wire);
							}
						}
					}

					if ((j == markIndex || j == markIndex + 1 || j == markIndex + 2 || j == markIndex + 3) && markIndex != 0)
					{
						continue;
					}

					{ // own scope: the door-hole loop above declares the same local names
					GameObject wirePrefab = GameObject.Instantiate(Pipe_BendObj);
					wirePrefab.transform.SetParent(theParent.transform);
					wire = wirePrefab.AddComponent<WireItem>();
                    wire.SetPos(vectors[j], vectors[j], false, models[i], false, true);

                    wirePrefab.transform.position = vectors[j];
					// General bend: a point whose height differs from a neighbour is a vertical
					// bend, using the floor formula at height zero and the ceiling formula with
					// the points reversed elsewhere. A point level with both neighbours is a
					// corner turned only about y.
					if ((vectors[j].y - vectors[j - 1].y != 0 || vectors[j].y - vectors[j + 1].y != 0) && vectors[j].y == 0)
					{
						wirePrefab.transform.localEulerAngles = new Vector3(_yangle, GetDegreeForVerticalToFloor(vectors[j - 1],
							vectors[j], vectors[j + 1]), 0);
					}
					else if ((vectors[j].y - vectors[j - 1].y != 0 || vectors[j].y - vectors[j + 1].y != 0) && vectors[j].y != 0)
					{
						wirePrefab.transform.localEulerAngles = new Vector3(_zangle, GetDegreeForVerticalToCeiling(vectors[j + 1],
							vectors[j], vectors[j - 1]), 0);
					}
					else
					{
						wirePrefab.transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalToFloor(vectors[j - 1],
							vectors[j], vectors[j + 1]), 0);
					}

					wire.WireId = index;
					wireitems.Add(wire);
					GameObject wirePrefab1 = GameObject.Instantiate(Pipe_StraightObj);
					wirePrefab1.transform.SetParent(theParent.transform);
					wire = wirePrefab1.AddComponent<WireItem>();
					// A piece that changes height is vertical and gets false; level pieces get
					// true.
					if (vectors[j].y - vectors[j - 1].y != 0)
					{
						wire.SetPos(vectors[j - 1], vectors[j], false, models[i], true, true);
					}
					else
					{
						wire.SetPos(vectors[j - 1], vectors[j], true, models[i], true, true);
					}
					wire.WireId = index;
					index++;
					wireitems.Add(wire);
					}
				}	
				else if (!isUpForModel)
				{
                    // Bottom routes have no door drops, so every middle point is a level corner: a
                    // bend turned about y, then the level piece into it.
                    GameObject wirePrefab = GameObject.Instantiate(Pipe_BendObj);
					wirePrefab.transform.SetParent(theParent.transform);
					wire = wirePrefab.AddComponent<WireItem>();
                    wire.SetPos(vectors[j], vectors[j], false, models[i], false, true);

                    wirePrefab.transform.position = vectors[j];
					wire.WireId = index;

					wirePrefab.transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalToFloor(vectors[j - 1],
						vectors[j], vectors[j + 1]), 0);

					wireitems.Add(wire);

					GameObject wirePrefab1 = GameObject.Instantiate(Pipe_StraightObj);
					wirePrefab1.transform.SetParent(theParent.transform);
					wire = wirePrefab1.AddComponent<WireItem>();
					wire.SetPos(vectors[j - 1], vectors[j], true, models[i], true, true);
					wire.WireId = index;
					index++;
					wireitems.Add(wire);
				}
			}
			// Filed under the fitting's Id, which the check at the loop's start looks up.
			modelWiresAndPipesDict.Add(models[i].Id, wireitems);
		}
	}

	/// <summary>
	/// Moves one room's fittings into sortModels. A single fitting is appended and removed from
	/// models directly, several go to SortModelsForOneRoom, and an empty list does nothing.
	/// </summary>
	private void SortList(List<HydropowerAsset> models, HydropowerAsset fromModel)
	{
		//如果本房间里的水电数量大于1.对其进行排序。
		if (models.Count > 1)
		{
			SortModelsForOneRoom(fromModel, models);
		}
		else if (models.Count == 1)
		{
			sortModels.Add(models[0]);
			models.Remove(models[0]);
		}
	}

	/// <summary>
	/// the sort models in the list by distance from power open.
	/// </summary>
	/// <param name="models"></param>
	private void SortModelsForList(List<HydropowerAsset> models, HydropowerAsset fromModel)
	{

		// Orders the fittings by walking from one to the next. First come those in fromModel's
		// room, through SortList. Then comes the nearest remaining fitting from
		// FindNearestModelForFixed, then the rest of that fitting's room, and so on. Every pass
		// removes at least the nearest fitting from models, so the recursion ends once models is
		// empty.
		List<HydropowerAsset> sameRoomModels = new List<HydropowerAsset>();

		//the single or share, chekck the box the same room.
		foreach (var item in models)
		{
			if (item.RoomId == fromModel.RoomId)
			{
				sameRoomModels.Add(item);
			}
		}

		if (sameRoomModels.Count > 0)
		{
			//remove the same room models. sort the mests.
			for (int j = 0; j < sameRoomModels.Count; j++)
			{
				models.Remove(sameRoomModels[j]);
			}
			SortList(sameRoomModels, fromModel);
		}

		//解决一条线穿过好几个房间的问题。找到和起始点最近的点。
		if (models.Count > 0)
		{
			// Only the nearest fitting is taken here; its room mates are collected by the
			// recursive call, which starts from it.
			HydropowerAsset model = FindNearestModelForFixed(fromModel, models);
			sortModels.Add(model);
			models.Remove(model);

			if (models.Count > 0)
			{
				SortModelsForList(models, model);
			}
		}
	}

	/// <summary>
	/// get the door hole position.
	/// if there is a door hole, return the position.
	/// or return the zero vector.
	/// </summary>
	/// <param name="toModel"></param>
	/// <returns></returns>
	private Vector3 GetDoorHoleInSameRoom(HydropowerAsset toModel)
	{
		//if the other model has door holes, find the door holes
		//which in the current room. check the porint is in the room.
		if (FindPathForWaterAndElectric.ModelsDoorHolesDict.ContainsKey(toModel))
		{
			//the model has door hole, and this door hole is in the current room.
			foreach (var item in FindPathForWaterAndElectric.ModelsDoorHolesDict[toModel])
			{
				// Returns the first door of the fitting's route, in route order from the start
				// room, that roomIDDoorHoleDict also lists for the fitting's own room. The zero
				// vector means no such door, which is why callers compare with default(Vector3).
				if (roomIDDoorHoleDict.ContainsKey(toModel.RoomId))
				{
					for (int j = 0; j < roomIDDoorHoleDict[toModel.RoomId].Count; j++)
					{
						if (roomIDDoorHoleDict[toModel.RoomId][j].Id == item.Id)
						{
							return item.Position;
						}
					}
				}
			}
		}
		return default(Vector3);
	}

	/// <summary>
	/// if will sort the out post to from models
	/// true means do not change pos.
	/// false means rechange the pos.
	/// </summary>
	/// <param name="fromModel"></param>
	/// <param name="baseModel"></param>
	/// <param name="toModel"></param>
	/// <returns></returns>
	public bool SortModelsForSingleFixed(HydropowerAsset fromModel, HydropowerAsset baseModel, HydropowerAsset toModel)
	{
		// baseForward points on the floor plane from the End of baseModel's wall to baseModel.
		// Each side is measured as the angle between baseForward and the direction from baseModel
		// to the side's door (from GetDoorHoleInSameRoom) when one exists, and otherwise to the
		// side's fitting.
		Vector2 baseForward = Helper.Vec3ToVec2(baseModel.Target.transform.position)
				- Helper.Vec3ToVec2(GetWallByID(baseModel.AttachedWallId).End);

		float baseForwardAngle = Vector2.Angle(Helper.Vec3ToVec2(GetWallByID(baseModel.AttachedWallId).Start)
					- Helper.Vec3ToVec2(GetWallByID(baseModel.AttachedWallId).End), Vector2.right);

		Vector3 doortHoleToModelBases = GetDoorHoleInSameRoom(baseModel);
		Vector3 doortHoleToModelTo = GetDoorHoleInSameRoom(toModel);


		//compar the angle of the open to modelbase and what is the angle of the toModel is to modelbase.
		//if the angle is less than the toModel to base. do not change the order.
		float firstFromLastAngle;
		if (doortHoleToModelBases != default(Vector3))
		{
			firstFromLastAngle =
				Vector2.Angle(baseForward, (Helper.Vec3ToVec2(doortHoleToModelBases) - Helper.Vec3ToVec2(baseModel.Target.transform.position)));
		}
		else
		{
			firstFromLastAngle = Vector2.Angle(baseForward, (Helper.Vec3ToVec2(fromModel.Target.transform.position)
			- Helper.Vec3ToVec2(baseModel.Target.transform.position)));
		}

		float secondFromLastAngle;
		if (doortHoleToModelTo != default(Vector3))
		{
			secondFromLastAngle =
			   Vector2.Angle(baseForward, (Helper.Vec3ToVec2(doortHoleToModelTo) - Helper.Vec3ToVec2(baseModel.Target.transform.position)));
		}
		else
		{
			secondFromLastAngle = Vector2.Angle(baseForward, (Helper.Vec3ToVec2(toModel.Target.transform.position)
		- Helper.Vec3ToVec2(baseModel.Target.transform.position)));
		}


		// Both true branches require secondFromLastAngle to be at most 90 and together accept any
		// firstFromLastAngle, so the result is true exactly when the to side lies within 90° of
		// baseForward. Example: End (0,0), base (2,0), toModel (3,1) gives 45° and true; toModel
		// (1,0) gives 180° and false.
		if (firstFromLastAngle > 90 && secondFromLastAngle <= 90)
		{
			return true;
		}
		else if (firstFromLastAngle <= 90 && secondFromLastAngle <= 90)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Spreads the routes of a list of fittings at both ends. Fittings with j below Count/2
	/// (integer division) move their first three points; the rest move their last three. Each moves
	/// by (Count/2 - j - 0.5) × betweenWires times GetSymbol(forward), and isChange picks the
	/// direction, so the other value undoes the move. Example: four fittings, 0.02 apart, move 0.03
	/// and 0.01 at the start end, then -0.01 and -0.03 at the far end.
	/// </summary>
	private void ResetPosForListFixed(float betweenWires, HydropowerAsset fromModel, List<HydropowerAsset> models, bool isChange)
	{
		for (int j = 0; j < models.Count; j++)
		{
			// The axis comes from fromModel's wall. Forward along x moves points along z, and
			// Forward along z moves them along x with the opposite sign; any other angle leaves
			// the points unchanged.
			Vector2 forward = Helper.Vec3ToVec2(GetWallByID(fromModel.AttachedWallId).Forward);
			float angle = Vector2.Angle(forward, Vector2.right);
			if (angle == 0 || angle == 180)
			{
				if (j < models.Count / 2)
				{
					if (isChange)
					{
						for (int index = 0; index < 3; index++)
						{
							// The first three points are the start end: exit point, routing-height
							// point, and the point in front of the wall.
							electriclModelVectorsForFixed[models[j]][index]
						   += new Vector3(0, 0, GetSymbol(forward) * ((models.Count / 2) - j - 0.5f) * betweenWires);
						}
					}
					else
					{
						for (int index = 0; index < 3; index++)
						{
							electriclModelVectorsForFixed[models[j]][index]
						   -= new Vector3(0, 0, GetSymbol(forward) * ((models.Count / 2) - j - 0.5f) * betweenWires);
						}
					}

				}
				else if (j >= models.Count / 2)
				{
					if (isChange)
					{
						// The last three points, from the end backward: entry point, the
						// routing-height point over it, and the point in front of its wall.
						for (int indexs = electriclModelVectorsForFixed[models[j]].Count - 1;
								indexs >= electriclModelVectorsForFixed[models[j]].Count - 3; indexs--)
						{
							electriclModelVectorsForFixed[models[j]][indexs]
						   += new Vector3(0, 0, GetSymbol(forward) * ((models.Count / 2) - j - 0.5f) * betweenWires);
						}
					}
					else
					{
						for (int indexs = electriclModelVectorsForFixed[models[j]].Count - 1;
								indexs >= electriclModelVectorsForFixed[models[j]].Count - 3; indexs--)
						{
							electriclModelVectorsForFixed[models[j]][indexs]
						   -= new Vector3(0, 0, GetSymbol(forward) * ((models.Count / 2) - j - 0.5f) * betweenWires);
						}
					}
				}
			}
			else if (angle == 90 || angle == 270)
			{
				if (j < models.Count / 2)
				{
					if (isChange)
					{
						for (int index = 0; index < 3; index++)
						{
							electriclModelVectorsForFixed[models[j]][index]
						   -= new Vector3(GetSymbol(forward) * ((models.Count / 2) - j - 0.5f) * betweenWires, 0, 0);
						}
					}
					else
					{
						for (int index = 0; index < 3; index++)
						{
							electriclModelVectorsForFixed[models[j]][index]
						   += new Vector3(GetSymbol(forward) * ((models.Count / 2) - j - 0.5f) * betweenWires, 0, 0);
						}
					}
				}
				else if (j >= models.Count / 2)
				{
					if (isChange)
					{
						for (int indexs = electriclModelVectorsForFixed[models[j]].Count - 1;
								indexs >= electriclModelVectorsForFixed[models[j]].Count - 3; indexs--)
						{
							electriclModelVectorsForFixed[models[j]][indexs]
						   -= new Vector3(GetSymbol(forward) * ((models.Count / 2) - j - 0.5f) * betweenWires, 0, 0);
						}
					}
					else
					{
						for (int indexs = electriclModelVectorsForFixed[models[j]].Count - 1;
								indexs >= electriclModelVectorsForFixed[models[j]].Count - 3; indexs--)
						{
							electriclModelVectorsForFixed[models[j]][indexs]
						   += new Vector3(GetSymbol(forward) * ((models.Count / 2) - j - 0.5f) * betweenWires, 0, 0);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// to reset the pos for box fixed mode.
	/// the start point of boxs.
	/// </summary>
	/// <param name="betweenWires"></param>
	/// <param name="fromModel"></param>
	/// <param name="models"></param>
	private void ResetPosForBoxFixed(float betweenWires, HydropowerAsset fromModel, List<HydropowerAsset> models)
	{
		// Fans the box end of each route across the strong box by moving only its first three
		// points. With an odd count the offset is (Count/2 - j) × betweenWires, so the middle
		// route stays put. With an even count it is (Count/2 - j - 0.5) × betweenWires, which
		// spaces the routes evenly about the box middle. Example with 0.02: three routes move
		// 0.02, 0 and -0.02; four move 0.03, 0.01, -0.01 and -0.03.
		for (int j = 0; j < models.Count; j++)
		{
			// Skipped fittings still count in j and Count, so their slots in the fan stay empty.
			if (models[j].Type == HydropowerAssetType.WeakElectricBox
				|| models[j].Type == HydropowerAssetType.SmallPowerSocket
				|| models[j].Type == HydropowerAssetType.SwitchPanel)
			{
				continue;
			}
			for (int indexs = 0; indexs < 3; indexs++)
			{
				// The axis comes from the box's wall, by the same rule as ResetPosForListFixed.
				Vector2 forward = Helper.Vec3ToVec2(GetWallByID(fromModel.AttachedWallId).Forward);
				float angle = Vector2.Angle(forward, Vector2.right);
				if (models.Count % 2 != 0)
				{
					if (angle == 180 || angle == 0)
					{
						if (j < models.Count / 2)
						{
							electriclModelVectorsForFixed[models[j]][indexs]
						   += new Vector3(0, 0, GetSymbol(forward) * ((models.Count / 2) - j) * betweenWires);
						}
						else if (j > models.Count / 2)
						{
							electriclModelVectorsForFixed[models[j]][indexs]
						   += new Vector3(0, 0, GetSymbol(forward) * ((models.Count / 2) - j) * betweenWires);
						}
					}
					else if (angle == 90 || angle == 270)
					{
						if (j < models.Count / 2)
						{
							electriclModelVectorsForFixed[models[j]][indexs]
						   -= new Vector3(GetSymbol(forward) * ((models.Count / 2) - j) * betweenWires, 0, 0);
						}
						else if (j > models.Count / 2)
						{
							electriclModelVectorsForFixed[models[j]][indexs]
						   -= new Vector3(GetSymbol(forward) * ((models.Count / 2) - j) * betweenWires, 0, 0);
						}
					}
				}
				else
				{
					if (angle == 0 || angle == 180)
					{
						if (j < models.Count / 2)
						{
							electriclModelVectorsForFixed[models[j]][indexs]
					   += new Vector3(0, 0, GetSymbol(forward) * ((models.Count / 2) - j - 0.5f) * betweenWires);
						}
						else if (j >= models.Count / 2)
						{
							electriclModelVectorsForFixed[models[j]][indexs]
							   += new Vector3(0, 0, GetSymbol(forward) * ((models.Count / 2) - j - 0.5f) * betweenWires);
						}
					}
					else if (angle == 90 || angle == 270)
					{
						if (j < models.Count / 2)
						{
							electriclModelVectorsForFixed[models[j]][indexs]
					   -= new Vector3(GetSymbol(forward) * ((models.Count / 2) - j - 0.5f) * betweenWires, 0, 0);
						}
						else if (j >= models.Count / 2)
						{
							electriclModelVectorsForFixed[models[j]][indexs]
							   -= new Vector3(GetSymbol(forward) * ((models.Count / 2) - j - 0.5f) * betweenWires, 0, 0);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// for fixed finding path.
	/// set the vectors for every electric models.
	/// </summary>
	private void GetElectricVectorsForFixed(int StrongBoxIndex, float distanceToWallForStrong,
		float distanceToWallForWeak, float floor, float betweenWires, bool isSameDirection, float ceiling, bool isUpForModel)
	{
		// The routing height is the ceiling for top routes and whenever isSameDirection is false;
		// the floor is used only for same-direction bottom routes.
		float connectZ = 0f;

		if (isSameDirection)
		{
			if (isUpForModel)
			{
				connectZ = ceiling;
			}
			else
			{
				connectZ = floor;
			}
		}
		else
		{
			connectZ = ceiling;
		}

		// Runs before the left and right lists and StrongBoxCircuitForFixed are read below.
		AddStrongBoxCircuit(isSameDirection, 0);

		List<Vector3> path = new List<Vector3>();
		//第一步.先偏移出左半边的点。
		if (leftForStrongBoxForFixed.Count != 0)
		{
			// Left fittings are walked left round the room, with no choice of the shorter way.
			// Route i lies i × betweenWires further off the wall, so the first fitting's wire is
			// innermost. The three small types go to ConnectSmallElectricModelsAndLoadWire with
			// their StrongBoxCircuitForFixed entry, 0.05 closer to the wall.
			for (int i = 0; i < leftForStrongBoxForFixed.Count; i++)
			{
				//condition1 is that othr model is weak electric box smallpowersocket or switch  panel, so do not need to provide the two points vectors.
				if (leftForStrongBoxForFixed[i].Type == HydropowerAssetType.SwitchPanel
					|| leftForStrongBoxForFixed[i].Type == HydropowerAssetType.SmallPowerSocket
					|| leftForStrongBoxForFixed[i].Type == HydropowerAssetType.WeakElectricBox)
				{
					ConnectSmallElectricModelsAndLoadWire(electricModelDict[HydropowerAssetType.StrongElectricBox][StrongBoxIndex],
						StrongBoxCircuitForFixed[leftForStrongBoxForFixed[i]], connectZ, isUpForModel, distanceToWallForStrong - 0.05f);
				}
				else
				{
					// When the rooms differ, this call also records the fitting's doors in
					// ModelsDoorHolesDict, which LoadWireForElectricFixed reads.
					path = FindPathForWaterAndElectric.OneFindPathForElectric(electricModelDict[HydropowerAssetType.StrongElectricBox][StrongBoxIndex],
						leftForStrongBoxForFixed[i], distanceToWallForStrong + i * betweenWires, connectZ, isUpForModel, false, true);

					//avoid of the repeat using for thread find path.
					if (electriclModelVectorsForFixed.ContainsKey(leftForStrongBoxForFixed[i]) == false)
					{
						electriclModelVectorsForFixed.Add(leftForStrongBoxForFixed[i], path);
					}
				}
			}
		}
		else if (rightForStrongBoxForFixed.Count == 0)
		{
			// The method returns early only when both lists are empty; with a left list, the right
			// one is still handled.
			return;
		}

		//第二步.查找右半边的路径。
		if (rightForStrongBoxForFixed.Count != 0)
		{
			for (int i = 0; i < rightForStrongBoxForFixed.Count; i++)
			{
				if (rightForStrongBoxForFixed[i].Type == HydropowerAssetType.SmallPowerSocket ||
					rightForStrongBoxForFixed[i].Type == HydropowerAssetType.WeakElectricBox
					|| rightForStrongBoxForFixed[i].Type == HydropowerAssetType.SwitchPanel)
				{
					ConnectSmallElectricModelsAndLoadWire(electricModelDict[HydropowerAssetType.StrongElectricBox][StrongBoxIndex],
						StrongBoxCircuitForFixed[rightForStrongBoxForFixed[i]], connectZ, isUpForModel, distanceToWallForStrong - 0.05f);
				}
				else
				{
					// Right fittings are walked right, with the offset counted from the list's
					// end, so the last fitting is innermost. Example: strong distance 0.1,
					// betweenWires 0.02, three fittings give 0.14, 0.12 and 0.10.
					path = FindPathForWaterAndElectric.OneFindPathForElectric(electricModelDict[HydropowerAssetType.StrongElectricBox][StrongBoxIndex],
					rightForStrongBoxForFixed[i], distanceToWallForStrong + (rightForStrongBoxForFixed.Count - 1 - i) * betweenWires, connectZ, isUpForModel,
					false, false);

					//avoid of the repeat using for thread find path.
					if (electriclModelVectorsForFixed.ContainsKey(rightForStrongBoxForFixed[i]) == false)
					{
						electriclModelVectorsForFixed.Add(rightForStrongBoxForFixed[i], path);
					}
				}
			}
		}
		else if (leftForStrongBoxForFixed.Count == 0)
		{
			return;
		}

		//线段右移到盒子两段。
		if (!isStop)
		{
			// Both shifts edit the stored routes in place.
			List<HydropowerAsset> allForBox = new List<HydropowerAsset>();
			allForBox.AddRange(leftForStrongBoxForFixed);
			allForBox.AddRange(rightForStrongBoxForFixed);
			if (allForBox.Count > 0)
			{
				// The box is passed as fromModel, so its wall sets the fan's axis.
				ResetPosForBoxFixed(betweenWires, electricModelDict[HydropowerAssetType.StrongElectricBox][StrongBoxIndex], allForBox);
			}

			//door hole moving
			if (doorHoleModelsDict.Count > 0)
			{
				ResetPosForDoorHoleFixed(distanceToWallForWeak, distanceToWallForStrong, betweenWires, isUpForModel, floor);
			}
		}
	}

	/// <summary>
	/// reset the wire vectors for door hole fixed.
	/// if the wire through the door hole, it will move the door hole wire.
	/// </summary>
	private void ResetPosForDoorHoleFixed(float distanceToWallForWeak, float distanceToWallForStrong, float betweenWires, bool isUpForModel, float floor)
	{
		// For each door and the fittings wired through it, moves each wire's crossing along the
		// wall by i × betweenWires, where i is the fitting's place in that door's list. This puts
		// the wires through one door side by side. The crossing is found by rebuilding the point
		// the route put there, which needs the distance off the wall used when the route was
		// built.
		float distanceToWall = 0;
		foreach (var item in doorHoleModelsDict)
		{
			for (int i = 0; i < item.Value.Count; i++)
			{
				//if not in the dictionary. it mean do not need.
				if (electriclModelVectorsForFixed.ContainsKey(item.Value[i]) == false)
				{
					continue;
				}

				// Distance off the wall by type: the strong distance for small and high power
				// sockets and switch panels, the weak distance for weak boxes and weak sockets.
				if (item.Value[i].Type == HydropowerAssetType.SmallPowerSocket
					|| item.Value[i].Type == HydropowerAssetType.HighPowerSocket || item.Value[i].Type == HydropowerAssetType.SwitchPanel)
				{
					distanceToWall = distanceToWallForStrong;
				}
				else if (item.Value[i].Type == HydropowerAssetType.WeakElectricBox || item.Value[i].Type == HydropowerAssetType.WeakElectricSocket)
				{
					distanceToWall = distanceToWallForWeak;
				}

				// Strong fittings get the same side-list offset that GetElectricVectorsForFixed
				// added.
				int indexForBox = 0;
				if (leftForStrongBoxForFixed.Contains(item.Value[i]))
				{
					indexForBox = leftForStrongBoxForFixed.IndexOf(item.Value[i]);
					if (distanceToWall == distanceToWallForStrong)
					{
						distanceToWall += indexForBox * betweenWires;
					}
				}
				else if (rightForStrongBoxForFixed.Contains(item.Value[i]))
				{
					indexForBox = rightForStrongBoxForFixed.IndexOf(item.Value[i]);
					if (distanceToWall == distanceToWallForStrong)
					{
						distanceToWall += (rightForStrongBoxForFixed.Count - 1 - indexForBox) * betweenWires;
					}
				}
				// The floor point in front of the door at that distance, the same point
				// PointToPointForElectric puts before the door.
				Vector2 point = FindPathForWaterAndElectric.GetNormalPoint(item.Key.Position, item.Key.AttachedWall, distanceToWall);
				int doorHoleIndexForModel = 0;
				if (isUpForModel)
				{
					// Top routes: the drop point at door height over the door. The two points
					// before it (in front of the door and at the door) and the three after it
					// (through the wall, back up, and the first point in the next room) move with
					// it.
					doorHoleIndexForModel = electriclModelVectorsForFixed[item.Value[i]].IndexOf(
						(item.Key.Position + new Vector3(0, item.Key.Height, 0)));
				}
				else
				{
					// Bottom routes: the point in front of the door at floor height; it and the
					// door point after it move.
					doorHoleIndexForModel = electriclModelVectorsForFixed[item.Value[i]].IndexOf(Helper.Vec2ToVec3(point, floor));
				}

				float angle = Vector2.Angle(Helper.Vec3ToVec2(item.Key.AttachedWall.Forward), Vector2.right);
				if (angle == 0 || angle == 180)
				{
					// -1 (not found) and 0 leave the route unchanged. Example: three wires through
					// one door with betweenWires 0.02 move along z by 0, 0.02 and 0.04.
					if (doorHoleIndexForModel != -1 && doorHoleIndexForModel != 0)
					{
						electriclModelVectorsForFixed[item.Value[i]][doorHoleIndexForModel] -= new Vector3(0, 0, i * betweenWires);
						electriclModelVectorsForFixed[item.Value[i]][doorHoleIndexForModel + 1] -= new Vector3(0, 0, i * betweenWires);
						if (isUpForModel)
						{
							electriclModelVectorsForFixed[item.Value[i]][doorHoleIndexForModel - 1] -= new Vector3(0, 0, i * betweenWires);
							electriclModelVectorsForFixed[item.Value[i]][doorHoleIndexForModel - 2] -= new Vector3(0, 0, i * betweenWires);
							electriclModelVectorsForFixed[item.Value[i]][doorHoleIndexForModel + 2] -= new Vector3(0, 0, i * betweenWires);
							electriclModelVectorsForFixed[item.Value[i]][doorHoleIndexForModel + 3] -= new Vector3(0, 0, i * betweenWires);
						}
					}
				}
				else if (angle == 90 || angle == 270)
				{
					if (doorHoleIndexForModel != -1 && doorHoleIndexForModel != 0)
					{
						electriclModelVectorsForFixed[item.Value[i]][doorHoleIndexForModel] -= new Vector3(i * betweenWires, 0, 0);
						electriclModelVectorsForFixed[item.Value[i]][doorHoleIndexForModel + 1] -= new Vector3(i * betweenWires, 0, 0);
						if (isUpForModel)
						{
							electriclModelVectorsForFixed[item.Value[i]][doorHoleIndexForModel + 2] -= new Vector3(i * betweenWires, 0, 0);
							electriclModelVectorsForFixed[item.Value[i]][doorHoleIndexForModel + 3] -= new Vector3(i * betweenWires, 0, 0);
							electriclModelVectorsForFixed[item.Value[i]][doorHoleIndexForModel - 1] -= new Vector3(i * betweenWires, 0, 0);
							electriclModelVectorsForFixed[item.Value[i]][doorHoleIndexForModel - 2] -= new Vector3(i * betweenWires, 0, 0);
						}
					}
				}
			}

		}
	}

}
