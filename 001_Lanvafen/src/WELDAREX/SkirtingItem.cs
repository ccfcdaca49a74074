/*
 * Builds skirting-style trim for a whole room from one template model, with layer TJ or DJ
 * choosing the kind. For each wall face a piece is stretched to the face length, or, on TJ with
 * openings, split into pieces that run between the openings. Pieces and optional corner pieces go
 * under one new container whose meshes are combined, and the container's grandparent becomes the
 * item object. CornerProcess, GetCornerParam and IsCorner decide whether a corner piece is needed
 * between a face and the next one in the room's list, and GetDoors supplies the openings.
 * RenewDecorate and Replace remove the existing object before a new build.
 */
using House.Wall;
using System;
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;

namespace WELDAREX
{
	internal class SkirtingItem : DecorateItem, IReplaceable
	{
		public SkirtingItem()
		{
		}

		public override void InitItem(string hitobname, UnityEngine.Vector3 angle, bool write, UnityEngine.Vector3 pos)
		{
			base.InitItem(hitobname, angle, write, pos);
			// The layer name drives the rest of the build: TJ gives im_skirting, any other name
			// gives im_shadehorn, and DJ also lifts the final object to just below
			// HouseType.Height.
			string str = LayerMask.LayerToName(this.itemlayer);
			this.itemwf = str;
			this.itemtype = (str == "TJ" ? ItemType.im_skirting : ItemType.im_shadehorn);
			this.itemangle = UnityEngine.Vector3.zero;
			// A frame object without a MeshRenderer is swapped for the b face object of its wall.
			if (this.itemframobj && !this.itemframobj.GetComponent<MeshRenderer>())
			{
				this.itemframobj = this.itemframobj.GetComponent<WallItem>().wall.b_face.faceobj;
			}
			UnityEngine.Vector3 vector3 = UnityEngine.Vector3.zero;
			if (str == "DJ")
			{
				vector3.y = HouseType.Height - 0.01f;
			}
			this.itemgameobj.transform.localEulerAngles = UnityEngine.Vector3.zero;
			this.itemgameobj.transform.GetChild(0).localEulerAngles = UnityEngine.Vector3.zero;
			this.itemgameobj.transform.localScale = UnityEngine.Vector3.one;
			this.itemgameobj.transform.GetChild(0).localScale = UnityEngine.Vector3.one;
			UnityEngine.GameObject gameObject = null;
			UnityEngine.GameObject gameObject1 = null;
			// With a child named 1, that child becomes the piece template and child 2, if present,
			// the corner template. The template is moved up to its grandparent and its old parent
			// destroyed. Otherwise the first grandchild is the template and no corner pieces are
			// made.
			if (ExGameObject.FindInChildren(this.itemgameobj, "1"))
			{
				gameObject = ExGameObject.FindInChildren(this.itemgameobj, "2");
				this.itemgameobj = ExGameObject.FindInChildren(this.itemgameobj, "1");
				UnityEngine.Transform parent = this.itemgameobj.transform.parent;
				this.itemgameobj.name = parent.name;
				this.itemgameobj.transform.parent = parent.parent;
				parent.DetachChildren();
				UnityEngine.Object.DestroyImmediate(parent.gameObject);
			}
			else
			{
				this.itemgameobj = this.itemgameobj.transform.GetChild(0).GetChild(0).gameObject;
			}
			// gameObject2 is the piece being shaped: the template itself for the first piece, then
			// a fresh clone after each piece is parented.
			UnityEngine.GameObject gameObject2 = this.itemgameobj;
			// New empty container beside the template; every piece and corner piece ends up under
			// it.
			gameObject1 = new UnityEngine.GameObject(this.itemgameobj.name)
			{
				transform = { parent = this.itemgameobj.transform.parent }
			};
			foreach (WallFace wallFace in decorateplan.room.WallFaces)
			{
				float single = wallFace.Normal.VectorsAngle1(UnityEngine.Vector3.back) + 180f;
				// Precedence reads as (DJ and a WallShort wall) or (TJ and a wall height of 0.01);
				// such faces get no piece.
				if (str == "DJ" && wallFace.ownwall.wpm.type == WallType.WallShort || str == "TJ" && wallFace.ownwall.wpm.height == 0.01f)
				{
					continue;
				}
				// A zero normal or NaN angle aborts the whole build. The container, the piece in
				// hand and the corner template are destroyed, and the method returns before
				// AttachBaseComp.
				if (wallFace.Normal == UnityEngine.Vector3.zero || float.IsNaN(single))
				{
					UnityEngine.Object.Destroy(gameObject1);
					UnityEngine.Object.Destroy(gameObject2);
					UnityEngine.Object.Destroy(gameObject);
					return;
				}
				House.Wall.WinDoorWall ownwall = (House.Wall.WinDoorWall)wallFace.ownwall;
				List<DoorWay> doorWays;
				this.GetDoors(ownwall, out doorWays);
				if (str == "TJ" && doorWays.Count != 0)
				{
					// Openings are bubble-sorted by distance from the wall's first inside node,
					// nearest first, so the gaps come out in order along the wall.
					UnityEngine.Vector3 vector31 = ExVector.XYZ(ownwall.inside.mapnode1.vertex, 1);
					for (int i = 0; i < doorWays.Count - 1; i++)
					{
						for (int j = 0; j < doorWays.Count - 1 - i; j++)
						{
							if (UnityEngine.Vector3.Distance(doorWays[j].doorpos, vector31) <= UnityEngine.Vector3.Distance(doorWays[j + 1].doorpos, vector31))
							{
								continue;
							}
							DoorWay item = doorWays[j + 1];
							doorWays[j + 1] = doorWays[j];
							doorWays[j] = item;
						}
					}
					// The list holds the start point, the two edges of each opening projected onto
					// the wall line, then the end point, so pairs (0,1), (2,3) and so on are the
					// solid stretches. For a wall from x=0 to x=4 with one 1-wide opening centred
					// at x=2, the points are 0, 1.5, 2.5 and 4, giving pieces 0–1.5 and 2.5–4.
					List<UnityEngine.Vector3> vector3s = new List<UnityEngine.Vector3>()
					{
						ExVector.XYZ(ownwall.inside.mapnode1.vertex, 1)
					};
					for (int k = 0; k < doorWays.Count; k++)
					{
						UnityEngine.Vector3 vector33 = UnityEngine.Vector3.right.Rotate(doorWays[k].angle * UnityEngine.Mathf.Deg2Rad);
						vector33 = vector33.normalized;
						UnityEngine.Vector3 vector34 = doorWays[k].doorpos - vector33 * doorWays[k].doorwidth * 0.5f;
						UnityEngine.Vector3 vector35 = doorWays[k].doorpos + vector33 * doorWays[k].doorwidth * 0.5f;
						UnityEngine.Vector3 item1 = ExVector.XYZ(ownwall.inside.mapnode2.vertex, 1) - vector3s[0];
						vector34 -= vector3s[0];
						vector34 = UnityEngine.Vector3.Project(vector34, item1) + vector3s[0];
						vector35 -= vector3s[0];
						vector35 = UnityEngine.Vector3.Project(vector35, item1) + vector3s[0];
						vector3s.Add(vector34);
						vector3s.Add(vector35);
					}
					vector3s.Add(ExVector.XYZ(ownwall.inside.mapnode2.vertex, 1));
					// This makes one more piece than there are openings, each centred on its
					// pair's midpoint and as long as the pair's distance.
					for (int l = 0; l <= doorWays.Count; l++)
					{
						UnityEngine.Vector3 vector36 = vector3s[l * 2];
						UnityEngine.Vector3 vector37 = vector3s[l * 2 + 1];
						float single1 = UnityEngine.Vector3.Distance(vector36, vector37);
						vector36 = (vector36 + vector37) * 0.5f;
						this.CreateSkir(vector36, single1, single, gameObject2);
						gameObject2.transform.parent = gameObject1.transform;
						// A clone is made ready for the next piece; the one still unused after the
						// last face is destroyed after the loop.
						gameObject2 = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(this.itemgameobj);
					}
				}
				else
				{
					// Without openings a single piece spans the face, centred on the inside side's
					// midpoint and as long as its sidelength.
					this.CreateSkir(ExVector.XYZ(wallFace.ownwall.inside.MidPoint, 1), ownwall.inside.sidelength, single, gameObject2);
					gameObject2.transform.parent = gameObject1.transform;
					gameObject2 = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(this.itemgameobj);
				}
				// A corner piece needs both a corner template and a position that CornerProcess
				// accepts.
				if (!gameObject)
				{
					continue;
				}
				UnityEngine.GameObject gameObject3 = this.CornerProcess(gameObject, wallFace, ownwall, vector3);
				if (!gameObject3)
				{
					continue;
				}
				gameObject3.transform.parent = gameObject1.transform;
			}
			UnityEngine.Object.Destroy(gameObject2);
			UnityEngine.Object.Destroy(gameObject);
			// After the pieces are merged, the item object becomes the container's grandparent.
			// The DJ lift is applied to it, and the stored position is mapped back to plan
			// coordinates.
			CombineMeshes.Combine(gameObject1, true);
			this.itemgameobj = gameObject1.transform.parent.parent.gameObject;
			this.itemgameobj.transform.position += vector3;
			this.AttachBaseComp();
			this.itempos = this.decorateplan.InCaculateRealPos(this.itemgameobj.transform.position);
		}

		public override bool PreBuild(ref UnityEngine.GameObject attchob, int layer)
		{
			// Only a parented "bk" object takes the item: false lets it be placed there, and any
			// other attach object returns true (it cannot be placed).
			if (attchob.name == "bk" && attchob.transform.parent)
			{
				return false;
			}
			return true;
		}

		public override void RenewDecorate()
		{
			// The current object is removed and the resource reloaded. In the callback InitItem
			// rebuilds with the first face's wall name and write set to false, and the item is
			// added back to the plan.
			this.itemgameobj.GetComponent<FurnitureItem>().Remove();
			DataManager.LoadResByDecoData(this.itempath, this.decorateplan == null ? string.Empty : this.decorateplan.planname, this.Decodata, (UnityEngine.Object obj, string path) =>
			{
				this.itemobj = obj;
				this.InitItem(this.decorateplan.room.WallFaces[0].ownwall.wall.name, this.itemangle, false, UnityEngine.Vector3.one);
				this.decorateplan.room.RefreshProbe(this.itemroomname);
				this.decorateplan.AddItem(this, true);
				return false;
			});
		}

		public override void CopyItem()
		{
		}

		public override void Replace(DecorateItem olditem)
		{
			(olditem as SkirtingItem).Replace();
			this.CreateItem(this.itempath, true);
		}

		private void Replace()
		{
			// For each layer only the first item of the matching type is handled: its
			// FurnitureItem is removed if it has one, and the loop ends either way.
			string str = LayerMask.LayerToName(this.itemlayer);
			if (str == "TJ")
			{
				foreach (DecorateItem decorateItem in this.decorateplan.decorateitems)
				{
					if (decorateItem.itemtype != ItemType.im_skirting)
					{
						continue;
					}
					if (decorateItem.itemgameobj.GetComponent<FurnitureItem>())
					{
						decorateItem.itemgameobj.GetComponent<FurnitureItem>().Remove();
					}
					break;
				}
			}
			else if (str == "DJ")
			{
				foreach (DecorateItem decorateItem1 in this.decorateplan.decorateitems)
				{
					if (decorateItem1.itemtype != ItemType.im_shadehorn)
					{
						continue;
					}
					if (decorateItem1.itemgameobj.GetComponent<FurnitureItem>())
					{
						decorateItem1.itemgameobj.GetComponent<FurnitureItem>().Remove();
					}
					break;
				}
			}
		}

		private void CreateSkir(UnityEngine.Vector3 center, float length, float angle, UnityEngine.GameObject skir)
		{
			skir.transform.localScale = UnityEngine.Vector3.one;
			// The piece sits at the centre with y set to zero, laid at 270 degrees about x and
			// turned about y by the face angle.
			skir.transform.position = center - new UnityEngine.Vector3(0f, center.y, 0f);
			skir.transform.localEulerAngles = new UnityEngine.Vector3(270f, angle, 0f);
			// Reading MeshFilter.mesh gives this piece its own mesh copy, so stretching it leaves
			// the other pieces unchanged. Each vertex x is set to plus or minus length/2 by its
			// sign alone, so a clone of an already stretched piece can be stretched again to a new
			// length.
			UnityEngine.Mesh mesh = skir.GetComponent<MeshFilter>().mesh;
			UnityEngine.Vector3[] vertices = mesh.vertices;
			for (int i = 0; i < vertices.Length; i++)
			{
				if (vertices[i].x > 0f)
				{
					vertices[i].x = length / 2f;
				}
				else
				{
					vertices[i].x = -length / 2f;
				}
			}
			mesh.vertices = vertices;
			// The material name gets a SetID suffix, and the texture repeats length / (itemsize.x
			// / 100) times: length 3 with itemsize.x 50 gives 6.
			skir.GetComponent<Renderer>().material.name = string.Concat(skir.GetComponent<Renderer>().material.name, "_", Common.SetID());
			skir.GetComponent<Renderer>().material.mainTextureScale = new UnityEngine.Vector2(length / (this.itemsize.x / 100f), 1f);
		}

		private UnityEngine.GameObject CornerProcess(UnityEngine.GameObject _conner, WallFace wallface, House.Wall.WinDoorWall ownwall, UnityEngine.Vector3 vh)
		{
			UnityEngine.GameObject nearWall = null;
			// The next face wraps round, so the last face pairs with the first.
			int weizhi1 = decorateplan.room.WallFaces.FindIndex((WallFace f) => f == wallface);
			int weizhi2 = weizhi1 + 1;
			if (weizhi1 == decorateplan.room.WallFaces.Count - 1)
			{
				weizhi2 = 0;
			}
			Map_Side mapSide = wallface.ownwall.inside;
			Map_Side mapSide1 = decorateplan.room.WallFaces[weizhi2].ownwall.inside;
			UnityEngine.Vector3 vector3 = UnityEngine.Vector3.zero;
			UnityEngine.Vector3 vector31 = UnityEngine.Vector3.zero;
			UnityEngine.Vector3 vector32 = UnityEngine.Vector3.zero;
			// If no end of this face lies within 0.1 of an end of the next face, all three points
			// stay zero and no corner is made.
			this.GetCornerParam(mapSide, mapSide1, ref vector3, ref vector31, ref vector32);
			if (vector3 != UnityEngine.Vector3.zero || vector31 != UnityEngine.Vector3.zero)
			{
				if (!this.IsCorner(vector3, vector31, vector32))
				{
					nearWall = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(_conner);
					nearWall.transform.position = ExVector.XYZ(vector3, 1);
					// The corner turns about y by 135 degrees, less the bisector's angle to the x
					// axis, less the clone's current right-axis angle.
					float single = ExVector.Angle(UnityEngine.Vector3.right, nearWall.transform.right);
					UnityEngine.Vector3 vector30 = (vector31 - vector3).normalized + (vector32 - vector3).normalized;
					float single1 = 135f - ExVector.Angle(UnityEngine.Vector3.right, vector30.normalized) - single;
					nearWall.transform.eulerAngles = new UnityEngine.Vector3(-90f, single1, 0f);
				}
			}
			return nearWall;
		}

		private void GetCornerParam(Map_Side ms1, Map_Side ms2, ref UnityEngine.Vector3 v1, ref UnityEngine.Vector3 v2, ref UnityEngine.Vector3 v3)
		{
			// The four end pairings are tried in order. v1 becomes the shared end on ms1, v2 the
			// other end of ms1, and v3 the far end of ms2.
			if (this.IsClosest(ms1.vertex1, ms2.vertex1))
			{
				v1 = ms1.vertex1;
				v2 = ms1.vertex2;
				v3 = ms2.vertex2;
				return;
			}
			if (this.IsClosest(ms1.vertex2, ms2.vertex1))
			{
				v1 = ms1.vertex2;
				v2 = ms1.vertex1;
				v3 = ms2.vertex2;
				return;
			}
			if (this.IsClosest(ms1.vertex1, ms2.vertex2))
			{
				v1 = ms1.vertex1;
				v2 = ms1.vertex2;
				v3 = ms2.vertex1;
				return;
			}
			if (this.IsClosest(ms1.vertex2, ms2.vertex2))
			{
				v1 = ms1.vertex2;
				v2 = ms1.vertex1;
				v3 = ms2.vertex1;
				return;
			}
		}

		private bool IsClosest(UnityEngine.Vector3 v1, UnityEngine.Vector3 v2)
		{
			return UnityEngine.Vector3.Distance(v1, v2) < 0.1f;
		}

		private bool IsCorner(UnityEngine.Vector3 v1, UnityEngine.Vector3 v2, UnityEngine.Vector3 other)
		{
			UnityEngine.Vector3 vector3 = ExVector.XYZ(other, 1);
			vector3 -= ExVector.XYZ(v1, 1);
			// The two sides leaving v1 are summed into a bisector, and a point 0.2 along it is
			// tested against roomvectors. A corner piece is made only when that point is outside.
			vector3 = vector3.normalized + (ExVector.XYZ(v2, 1) - ExVector.XYZ(v1, 1)).normalized;
			return Common.IsInsidePolygon(vector3 * 0.2f + ExVector.XYZ(v1, 1), this.decorateplan.room.roomvectors);
		}

		private void GetDoors(House.Wall.WinDoorWall ownwall, out List<DoorWay> doors)
		{
			// The own wall and its close walls are gathered, and openings are collected only if at
			// least one of them has walltype 1 or more; otherwise the list is empty.
			bool flag = false;
			List<House.Wall.WinDoorWall> winDoorWalls = new List<House.Wall.WinDoorWall>()
			{
				ownwall
			};
			foreach (string closewallid in ownwall.closewallids)
			{
				winDoorWalls.Add((House.Wall.WinDoorWall)this.decorateplan.room.roommanager.housetype.FindWall(closewallid));
			}
			foreach (House.Wall.WinDoorWall winDoorWall in winDoorWalls)
			{
				if ((int)winDoorWall.walltype < 1)
				{
					continue;
				}
				flag = true;
			}
			doors = new List<DoorWay>();
			if (flag)
			{
				foreach (House.Wall.WinDoorWall winDoorWall1 in winDoorWalls)
				{
					foreach (DoorWay door in winDoorWall1.doors)
					{
						// An opening is kept when its doortype is below 10 or is LDWin, and its
						// position belongs to the own wall's mside, whichever gathered wall lists
						// it.
						if ((int)door.doortype >= 10 && door.doortype != DoorType.LDWin || !DecorateManager.IsBelongToWall(door.doorpos, ownwall.mside))
						{
							continue;
						}
						doors.Add(door);
					}
				}
			}
		}
	}
}
