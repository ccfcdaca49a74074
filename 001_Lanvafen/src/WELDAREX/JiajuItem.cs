/*
 * Fits a decorate model on a floor or wall face and keeps it inside its room. InitItem sets the
 * item type and builds a hidden box collider from the child colliders, then places the model from
 * plan coordinates and nudges it back into the room. SetJiaJuPos and KeepInside read itemdir and
 * the collider that the earlier steps prepare. DecorateRotate and RenewDecorate place the same
 * object again later, and InitBounds turns the collider size into the item's Area.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;

namespace WELDAREX
{
	internal class JiajuItem : DecorateItem, IBoundsArea, ITransableItem
	{
		public JiajuItem()
		{
		}

		/// <summary>
		/// Footprint set by InitBounds; it stays null until that runs.
		/// </summary>
		public Area area
		{
			get;
			set;
		}

		public override void InitItem(string hitobname, UnityEngine.Vector3 angle, bool write, UnityEngine.Vector3 pos)
		{
			base.InitItem(hitobname, angle, write, pos);
			this.itemtype = ItemType.im_jiaju;
			MeshMaterial();
			this.CreateCollider();
			// The placement direction comes from the last pick normal only for a fresh placement;
			// loaded or replacing items keep the itemdir they already have.
			if (write && !this.isreplacemodle)
			{
				this.itemdir = PickerManager.Hitnormal;
			}
			this.AttachBaseComp();
			// Positioning runs after the collider and base component steps because KeepInside,
			// called from SetJiaJuPos, reads baseitem and the collider bounds.
			this.SetJiaJuPos(write, pos);
			this.itempos = pos;
		}

		public override void DecorateRotate()
		{
			base.DecorateRotate();
			// The model turns 90 degrees about the forward axis and is placed again from
			// relativepos. Coordinates are refreshed before the room check, and the result is
			// saved last.
			this.itemgameobj.GetComponent<FurnitureItem>().RotateProc(UnityEngine.Vector3.forward, 90f);
			this.itemgameobj.transform.position = base.CaculateRealPos(this.relativepos);
			if (GameobjectManager.Instance)
			{
				GameobjectManager.Instance.UpdataCoordinate();
			}
			this.KeepInside();
			this.SaveParam();
		}

		public override bool PreBuild(ref UnityEngine.GameObject attchob, int layer)
		{
			return false;
		}

		public override void RenewDecorate()
		{
			// Horizontal position comes from the plan mapping, while the stored height is used as
			// it is, the same split SetJiaJuPos makes.
			UnityEngine.Vector3 vector3 = base.CaculateRealPos(this.itempos);
			vector3.y = this.itempos.y;
			this.itemgameobj.transform.position = vector3;
		}

		private void SetJiaJuPos(bool write, UnityEngine.Vector3 pos)
		{
			// Only x and z of the mapped point are kept, and the height is then added straight
			// from pos.y. For pos (2, 0.8, 3) the final y is exactly 0.8, whatever height the
			// mapping returns.
			this.itemgameobj.transform.position = base.CaculateRealPos(pos).Mul(new UnityEngine.Vector3(1f, 0f, 1f));
			this.itemgameobj.transform.position += new UnityEngine.Vector3(0f, pos.y, 0f);
			if (this.itemlayer == 18)
			{
				this.itemgameobj.transform.position += new UnityEngine.Vector3(0f, 0.01f, 0f);
			}
			this.KeepInside();
		}

		private void KeepInside()
		{
			// Items in the default space are never pushed back.
			if (base.decorateplan.room.roomtype != RoomsType.DefaultSpace)
			{
				if (DecorateManager.IsWallFace(this.itemframobj))
				{
					Bound bound = (this.baseitem as FurnitureItem).Bounds2Bound(this.ColliderBounds());
					UnityEngine.Vector3[] boundVectors = (this.baseitem as FurnitureItem).GetBoundVectors(bound);
					// Each corner of the collider bound is tested in turn. At the first corner
					// that lies outside this room, the item moves 0.01 along itemdir and the loop
					// stops, so one call moves it at most one step.
					int num = 0;
					while (num < boundVectors.Length)
					{
						if (Common.DM.PointInRoom(boundVectors[num]) == base.decorateplan.room)
						{
							num++;
						}
						else
						{
							this.itemgameobj.transform.position += this.itemdir * 0.01f;
							break;
						}
					}
				}
				// The DecorateAI room fit is queued as a coroutine for every non-default room,
				// whether or not the item hangs on a wall.
				Common.Coroutine(() => DecorateAI.Instance.KeepInside(this.baseitem, this.itemgameobj));
			}
		}

		private void CreateCollider()
		{
			if (!Input.GetKey(KeyCode.RightAlt))
			{
				return;
			}
			// With no collider a box is added; an existing mesh collider is left alone and the
			// method ends.
			if (!this.itemgameobj.GetComponent<Collider>())
			{
				this.itemgameobj.AddComponent<BoxCollider>();
			}
			else if (this.itemgameobj.GetComponent<MeshCollider>())
			{
				return;
			}
			this.itemgameobj.tag = "nocombine";
			List<UnityEngine.Vector3> vector3s = new List<UnityEngine.Vector3>();
			List<UnityEngine.Transform> transforms = ExGameObject.FindAllChildren(this.itemgameobj, string.Empty);
			UnityEngine.Debug.Log(transforms.Count);
			foreach (UnityEngine.Transform transform in transforms)
			{
				if (!transform.GetComponent<Collider>())
				{
					continue;
				}
				UnityEngine.Vector3 size = transform.GetComponent<Collider>().bounds.size;
				UnityEngine.Vector3 center = transform.GetComponent<Collider>().bounds.center;
				// Each child collider adds its world-space minimum and maximum corners, so the
				// combined box spans all of them.
				UnityEngine.Vector3 vector3 = size * -0.5f + center;
				UnityEngine.Vector3 vector31 = size * 0.5f + center;
				vector3s.Add(vector3);
				vector3s.Add(vector31);
			}
			Bound bound = new Bound()
			{
				boundpos = Common.GetCenter(vector3s.ToArray()),
				boundsize = Common.GetSize1(vector3s.ToArray())
			};
			// The y and z extents are swapped, and the box centre is set to half the new z so the
			// box starts at the pivot and extends along local z.
			bound.boundsize = new UnityEngine.Vector3(bound.boundsize.x, bound.boundsize.z, bound.boundsize.y);
			this.itemgameobj.GetComponent<BoxCollider>().center = new UnityEngine.Vector3(0f, 0f, bound.boundsize.z * 0.5f);
			this.itemgameobj.GetComponent<BoxCollider>().size = bound.boundsize;
			// The box is left disabled; its bounds are read through ColliderBounds.
			this.itemgameobj.GetComponent<BoxCollider>().enabled = false;
		}

		/// <summary>
		/// A "nocombine" box is kept disabled and is enabled only while its bounds are read, as
		/// GameobjectKeepInsideBehavious.GetBounbbox does.
		/// </summary>
		private UnityEngine.Bounds ColliderBounds()
		{
			UnityEngine.Collider collider = this.itemgameobj.GetComponent<Collider>();
			if (this.itemgameobj.tag == "nocombine") collider.enabled = true;
			UnityEngine.Bounds bounds = collider.bounds;
			if (this.itemgameobj.tag == "nocombine") collider.enabled = false;
			return bounds;
		}

		public void InitBounds(UnityEngine.Vector3 pos)
		{
			// The Area uses the collider's x and z extents as its two sizes around pos; the height
			// is not used.
			UnityEngine.Vector3 size = this.ColliderBounds().size;
			UnityEngine.Vector3 vector3 = pos;
			this.area = new Area(vector3, size.x, size.z, 0);
		}
	}
}
