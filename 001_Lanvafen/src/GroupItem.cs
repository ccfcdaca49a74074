/*
 * Bundles several placed decorations, named by id in grouplist, under one parent object with a
 * trigger BoxCollider sized to their combined bounds. InitItem resolves the ids to transforms,
 * takes the type (and, for wall decorations, the wall face) from the first member, places the
 * pivot on one side of the bounds and then reparents the members. It returns before registering
 * with the plan when no member is listed. Saving is delegated to each member item.
 */
using House;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using WELDAREX;
using WELDAREX.Extand;

class GroupItem : DecorateItem, ITransableItem {

	internal WallFace wf;
	internal bool islightgroup = false;
	internal List<string> grouplist = new List<string>();

	public GroupItem() {
	}

	public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos) {
		itemgameobj = new GameObject(itemid);

		itemgameobj.layer = 22;
		itemgameobj.tag = "Group";
		itemgameobj.transform.parent = decorateplan.room.room.transform;
		itemgameobj.AddComponent<BoxCollider>().isTrigger = true;

		List<Transform> trans = GetChildList();
		// An empty group gets no component and is not added to the plan; InitGroupItem also needs
		// at least one child because it reads childs[0].
		if(trans.Count == 0) {
			return;
		}

		InitGroupItem(trans);
		itemgameobj.AddComponent<GroupsItem>().SetParam(itemsize, this);

		decorateplan.AddItem(this, false);
	}
	public override void CopyItem() {
	}
	public override void SaveParam() {
		foreach (string id in grouplist) {
			decorateplan.FindAItem(id).SaveParam();
		}
	}
	public void InitGroupItem(List<Transform> childs) {

		itemtype = childs[0].GetComponent<BaseItemComponent>().decitem.itemtype;
		if (itemtype == ItemType.im_walldecor) {
			wf = (childs[0].GetComponent<BaseItemComponent>().decitem as WalldecorItem).wf;
			
		}

		// Bounds are recounted before reparenting so that moving the group object here does not
		// drag the members along.
		RecountGroupBound(childs);

		foreach (Transform child in childs) {
			child.parent = itemgameobj.transform;
		}
	}
	public void RecountGroupBound(List<Transform> childs) {

		Bounds _bound = InputManager.PickobjPro.GetGroupSize(childs);
		itemgameobj.GetComponent<BoxCollider>().size = _bound.size;
		
		Vector3 dir = Vector3.zero;
		Vector3 dis = Vector3.zero;
		if (itemtype == ItemType.im_walldecor) {
			dir = wf.Normal;
		}else if (itemtype == ItemType.im_jiaju) {
			dir = Vector3.up;
		}else if (itemtype == ItemType.im_ceiling) {
			dir = Vector3.down;
		}
		// The pivot is pushed to the side opposite dir: a ceiling group's dir becomes up, so the
		// pivot sits on the top of the bounds, while furniture gets it on the bottom.
		dir = (dir * -1).normalized;
		dis = dir.Mul(_bound.size * 0.5f);
		itemgameobj.transform.position = _bound.center + dis;

		// Shifting the collider center back by the same offset keeps the box over the members.
		itemgameobj.GetComponent<BoxCollider>().center -= dis;
		itemsize = _bound.size;
	}
	public void RecountGroupBound() {
		List<Transform> childs = GetChildList();
		Debug.Log(childs.Count);
		Bounds _bound = InputManager.PickobjPro.GetGroupSize(childs);
		itemgameobj.GetComponent<BoxCollider>().size = _bound.size;

		Vector3 dir = Vector3.zero;
		Vector3 dis = Vector3.zero;
		if (itemtype == ItemType.im_walldecor) {
			dir = wf.Normal;
		} else if (itemtype == ItemType.im_jiaju) {
			dir = Vector3.up;
		} else if (itemtype == ItemType.im_ceiling) {
			dir = Vector3.down;
		}
		dir = (dir * -1).normalized;
		dis = dir.Mul(_bound.size * 0.5f);
		// Here the members are already children, so they are moved back by the parent's shift to
		// keep their world positions.
		Vector3 shift = _bound.center + dis - itemgameobj.transform.position;
		itemgameobj.transform.position = _bound.center + dis;
		foreach (Transform child in itemgameobj.transform) {
			child.position -= shift;
		}

		itemgameobj.GetComponent<BoxCollider>().center = itemgameobj.transform.InverseTransformPoint(_bound.center);
		itemsize = _bound.size;
	}

	List<Transform> GetChildList() {
		List<Transform> childs = new List<Transform>();
		foreach(string id in grouplist){
			Transform tran = decorateplan.room.FindChild(id);
			childs.Add(tran);
		}
		return childs;
	}
	Vector3 GetPosition(bool write, Vector3 pos) {
		Vector3 posin = Vector3.zero;
		posin = CaculateRealPos(pos).Mul(new Vector3(1, 0, 1));
		posin += new Vector3(0, Common.CurPlan.housetype.storeyheight, 0);
		return posin;
	}
	void KeepInside() {
		Vector3 temp = (baseitem as FurnitureItem).objinside.KeepInside1();
		itemgameobj.transform.position = temp;
	}
	public void ChangeWall() {
		int layer = itemgameobj.layer;
		// The layer is swapped to 2 only while the raycast runs and is restored right after.
		itemgameobj.layer = 2;
		PickerManager.RayHit(-285213189);
		itemgameobj.layer = layer;
		if (DecorateManager.IsWallFace(PickerManager.HitObj)) {
			itemframe = PickerManager.HitObj.transform.parent.name;
		} else {
			itemframe = PickerManager.HitObj.GetComponentInParent<BaseItemComponent>().gameObject.name;
		}
		itemdir = PickerManager.Hitnormal;
		itemgameobj.transform.localEulerAngles = new Vector3(0, GetAngle() - 180, 0);
	}
}
