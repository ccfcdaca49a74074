/*
 * Fits a door or window model into a wall opening. InitItem finds the opening object by name under
 * the plan's Walls object, reads its DoorWay and parents the model to it. It then places, scales
 * and mirrors the model from the doorway's size, angle and mirror flag. The DoorWay is shared
 * state: DoorMirror and DoorRotate change it, and UpdateDoor applies those changes to the model
 * and to items with the same doorwayid. OutHomePro marks doors that face the default space, and
 * DeleteItem removes the model with items tied to the opening or named in fittingslist.
 */
using System;
using System.Collections.Generic;
using House.Wall;
using UnityEngine;
using WELDAREX.Extand;

namespace WELDAREX
{
	internal class WinDoorItem : DecorateItem, IReplaceable
	{
		public SimpleWall wall;

		public DoorWay doorway;

		public int doorrotatecount;

		/// <summary>
		/// True when doorway.doorangle is nonzero; UpdateDoor turns the model 180 degrees whenever
		/// the two disagree.
		/// </summary>
		public bool toward;

		/// <summary>
		/// Name of the model's first child, or empty; the value yk makes the opening's collider a
		/// trigger.
		/// </summary>
		public string doortype;

		public WinDoorItem()
		{
		}

		public override void InitItem(string hitobname, UnityEngine.Vector3 angle, bool write, UnityEngine.Vector3 pos)
		{
			base.InitItem(hitobname, angle, write, pos);
			// With no opening name only the base setup runs.
			if (string.IsNullOrEmpty(hitobname))
			{
				return;
			}
			// Layer 11 makes a door; any other layer makes a window.
			this.itemtype = (itemlayer == 11 ? ItemType.im_door : ItemType.im_window);
			MeshMaterial();
			this.doortype = string.Empty;
			if (this.itemgameobj.transform.childCount > 0)
			{
				this.doortype = this.itemgameobj.transform.GetChild(0).name;
			}
			UnityEngine.GameObject gameObject = ExGameObject.FindInChildren(ExGameObject.FindChild(Common.GetPlan(this.decorateplan.planname).housetype.HouseObj, "Walls"), hitobname);
			if (!gameObject)
			{
				return;
			}
			this.wall = gameObject.transform.parent.parent.GetComponent<WallItem>().wall;
			this.doorway = ((WinDoorWall)this.wall).FindDoorway(gameObject.name);
            this.doorway.Roomid = base.decorateplan.room.roomname;
			this.itemangle = angle;
			// Replace later finds the model as a child named door under doorway.doorwinbox.
			this.itemgameobj.name = "door";
			this.itemgameobj.transform.parent = gameObject.transform;
			if (this.doortype == "yk")
			{
				gameObject.GetComponent<Collider>().isTrigger = true;
			}
			else
			{
				gameObject.GetComponent<Collider>().isTrigger = false;
			}
			this.toward = (this.doorway.doorangle == 0f ? false : true);
			// Local y rotation is cleared before SetDoorAnglePos places the model.
			this.itemgameobj.transform.localEulerAngles -= new UnityEngine.Vector3(0f, this.itemgameobj.transform.localEulerAngles.y, 0f);
			this.SetDoorAnglePos();
			this.OutHomePro(gameObject);
			// Only a newly written item folds the doorway's mirror flag into the sign of
			// itemscale.x.
			if (write)
			{
				this.itemscale.x *= (this.doorway.mirror ? -1f : 1f);
			}
			this.DoorScale(this, this.doorway, 1);
			// DoorScale overwrites localScale, so the mirror flip on x must come after it.
			if (this.itemscale.x < 0f)
			{
				this.itemgameobj.transform.localScale = this.itemgameobj.transform.localScale.Mul(new UnityEngine.Vector3(-1f, 1f, 1f));
			}
			this.itemgameobj.AddComponent<DoorItem>().SetParam(this.itemsize, this);
		}

		public override void InitItemData(UnityEngine.GameObject attchob, int layer, bool replace)
		{
			base.InitItemData(attchob, layer, replace);
			this.itemroomname = attchob.GetComponentInParent<BaseItemComponent>().roomid;
		}

		public override void RenewDecorate()
		{
			base.decorateplan.room.RefreshProbe(this.itemroomname);
		}

		public override void DeleteItem()
		{
			if (this.itemgameobj)
			{
				// For a door that does not face the default space, the opening's collider becomes
				// a trigger again once the model is gone.
				if (!this.doorway.isouthome)
				{
					this.itemgameobj.transform.parent.GetComponent<Collider>().isTrigger = true;
				}
				UnityEngine.Object.DestroyImmediate(this.itemgameobj);
				this.itemgameobj = null;
				if (this.doorway.isdeleded)
				{
					for (int i = 0; i < base.decorateplan.decorateitems.Count; i++)
					{
						DecorateItem decorateItem = base.decorateplan.decorateitems[i];
						if (decorateItem is IDoorBelongto && (decorateItem as IDoorBelongto).doorwayid == this.doorway.doorwayid)
						{
							base.decorateplan.DeleteAItem(decorateItem, true);
						}
					}
				}
				if (!string.IsNullOrEmpty(this.fittingslist))
				{
					// Entries are split by semicolons and fields by commas, and the third field
					// names the item to remove. For example, "a,b,c;d" removes c and skips d.
					string[] strArrays = this.fittingslist.Split(new char[] { ';' });
					if (strArrays.Length > 0)
					{
						for (int j = 0; j < strArrays.Length; j++)
						{
							string str = strArrays[j];
							if (str.Split(new char[] { ',' }).Length > 2)
							{
								string str1 = str.Split(new char[] { ',' })[2];
								base.decorateplan.RemoveAItem(base.decorateplan.FindAItem(str1), true);
							}
						}
					}
				}
			}
		}

		public override void Replace(DecorateItem olditem)
		{
            if ((olditem as WinDoorItem).doorway != null)
            {
                (olditem as WinDoorItem).doorway.doorwinbox.transform.Find("door").GetComponent<BaseItemComponent>().Remove();
            } else
            {
                Debug.Log("noremove");
            }
            this.CreateItem(this.itempath, true);
		}
        
		public override void CopyItem()
		{
		}

		public void OutHomePro(UnityEngine.GameObject hitob)
		{
			if (this.itemtype == ItemType.im_door)
			{
				// Rays are cast on both sides of the opening, 0.2 along its forward axis, with
				// mask 1024, the bit for layer 10. If either ray hits the default space floor, the
				// door is marked out-of-home and its animation disabled.
				if (this.GetNearby(hitob, 0.2f, 1024) == Common.CurPlan.roomsmanager.defaultspacefloor.transform || this.GetNearby(hitob, -0.2f, 1024) == Common.CurPlan.roomsmanager.defaultspacefloor.transform)
				{
					if (this.itemgameobj.GetComponentInChildren<Animation>())
					{
						this.itemgameobj.GetComponentInChildren<Animation>().enabled = false;
					}
					this.doorway.isouthome = true;
				}
				else
				{
					if (this.itemgameobj.GetComponentInChildren<Animation>())
					{
						this.itemgameobj.GetComponentInChildren<Animation>().enabled = true;
					}
					this.doorway.isouthome = false;
				}
			}
		}

		public void DoorScale(DecorateItem item, DoorWay doorway, int f)
		{
			UnityEngine.Vector3 vector3 = item.itemsize * 10f;
			// The depth is taken in tenths and truncated to tens, unless more than 3 is cut off.
			// So itemsize.z 21.2 gives 212 and then 210, while 21.4 gives 214 and keeps 214.
			int num = (int)vector3.z / 10 * 10;
			// This compares the unrounded depth in tenths (vector3.z) against the rounded tenths
			// value.
			if (vector3.z - (float)num > 3f)
			{
				num = (int)vector3.z;
			}
			int num1 = (int)vector3.y / 10 * 10;
			int num2 = (int)vector3.x;
			// Doors divide by the rounded width and depth, windows by the unrounded ones. The y
			// scale is always 0.01 * 100 = 1, and f of -1 mirrors x.
			UnityEngine.Vector3 vector31 = (item.itemtype == ItemType.im_door ? new UnityEngine.Vector3((float)doorway.doorwidth * 10f / (float)num1 * (float)f, 0.01f, (float)doorway.doorheight * 10f / (float)num) * 100f : new UnityEngine.Vector3((float)doorway.doorwidth * 10f / vector3.y * (float)f, 0.01f, (float)doorway.doorheight * 10f / vector3.z) * 100f);
			item.itemgameobj.transform.localScale = vector31;
		}

		public void DoorMirror(UnityEngine.Vector3 scale)
		{
			// The flip is only recorded here; UpdateDoor applies it to the model.
			this.itemscale = scale;
			this.doorway.mirror = !this.doorway.mirror;
		}

		public void DoorRotate()
		{
			// doorangle alternates between 0 and 1.
			this.doorway.doorangle = (this.doorway.doorangle + 1f) % 2f;
			this.SetDoorAnglePos();
		}

		public void SetDoorAnglePos()
		{
			// Windows are raised by the sill height; doors sit at the opening's position.
			UnityEngine.Vector3 vector3 = (this.itemtype == ItemType.im_window ? new UnityEngine.Vector3(0f, this.doorway.sillheight, 0f) : UnityEngine.Vector3.zero);
			this.itemgameobj.transform.position = this.doorway.doorwinbox.transform.position + vector3;

            if (WebConfigHelper.GetCategoryAlias(this.Decodata.sortid) == "PIC")
            {
                UnityEngine.Vector3 normal = wall.b_face.Normal;
                if (this.toward)
                {
                    normal *= -1f;
                }

                // PIC items are shifted along the wall's b face normal, reversed when toward, by
                // half the gap between size and wall thickness. itemsize.x 30 with thickness 0.2
                // gives 0.05.
                float single = (this.itemsize.x / 100f - this.doorway.doorthickness) * 0.5f;

                this.itemgameobj.transform.position += normal * single;
            }
        }

        public void UpdateDoor(DoorWay doorway)
		{
			// The model turns only when toward and a nonzero doorangle disagree, which keeps
			// repeated calls from turning it again.
			if ((toward ? 1 : 0) != (doorway.doorangle == 0f ? 0 : 1))
			{
				this.itemgameobj.GetComponent<DoorItem>().RotateDoor(180f);
				this.toward = !this.toward;
			}

            this.SetDoorAnglePos();
			// The scale sign is rebuilt from the mirror flag rather than toggled, so calling this
			// twice gives the same result.
			this.itemscale.x = UnityEngine.Mathf.Abs(this.itemscale.x);
			int num = 1;
			if (doorway.mirror)
			{
				this.itemscale.x *= -1f;
				num = -1;
			}
			this.DoorScale(this, doorway, num);
			this.OutHomePro(doorway.doorwinbox);
			// Items tied to this doorwayid are refreshed with the wall normal and the updated
			// doorway.
			for (int i = 0; i < base.decorateplan.decorateitems.Count; i++)
			{
				DecorateItem decorateItem = base.decorateplan.decorateitems[i];
				if (decorateItem is IDoorBelongto && (decorateItem as IDoorBelongto).doorwayid == doorway.doorwayid)
				{
					(decorateItem as WindowsillStone).UpdataItemParam(this.wall.b_face.Normal, doorway);
				}
			}
		}

		private UnityEngine.Transform GetNearby(UnityEngine.GameObject cenob, float dis, int masklayer)
		{
			// The probe point lies dis along the object's forward axis, and the ray runs from 100
			// above straight down to it; the hit transform is returned.
			UnityEngine.Vector3 vector3 = cenob.transform.position + cenob.transform.forward * dis;
			UnityEngine.Vector3 vector31 = vector3 + new UnityEngine.Vector3(0f, 100f, 0f);
			return PickerManager.RayHit(masklayer, vector31, vector3 - vector31);
		}

		/// <summary>
		/// 门是否旋转 和原始门的方向是否不一致
		/// </summary>
		/// <returns></returns>
		internal bool IsDoorRotate()
		{
			// True when exactly one of these holds: the model's up axis differs from the wall
			// normal, or toward is set.
			return (this.wall.b_face.Normal != this.itemgameobj.transform.up) != this.toward;
		}
	}
}
