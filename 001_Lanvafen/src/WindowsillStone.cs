/*
 * Fits a sill stone to a window or door opening. InitItem finds the opening by name under the
 * house's walls, resolves its wall and DoorWay, and stores the doorway id. It then lets
 * UpdataItemParam size and orient the stone. Replacement finds the first item on the same frame
 * with item layer 19, removes it and creates this item anew.
 */
using House.Wall;
using System.Collections.Generic;
using UnityEngine;
using WELDAREX;
using WELDAREX.Extand;

class WindowsillStone : DecorateItem, IReplaceable, IDoorBelongto {

    public string doorwayid { get; set; }

    public WindowsillStone() {

    }

    public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos) {
        base.InitItem(hitobname, angle, write, pos);
        itemtype = ItemType.im_jiaju;
        MeshMaterial();
        GameObject draphob = Common.GetPlan(decorateplan.planname).housetype.HouseObj.FindChild("Walls").FindInChildren(hitobname);
		SimpleWall wall = draphob.transform.parent.parent.GetComponent<WallItem>().wall;
        DoorWay door = (wall as WinDoorWall).FindDoorway( draphob.name);
        doorwayid = door.doorwayid;
		UpdataItemParam(wall.b_face.Normal, door);
		itemgameobj.AddComponent<FurnitureItem>().SetParam(itemsize, this);
    }

	public void UpdataItemParam(Vector3 normal, DoorWay doorway) {
		itemgameobj.transform.up = normal;
		// The 0.01 lift puts the stone just above the sill height.
		itemgameobj.transform.position = doorway.doorwinbox.transform.position + new Vector3(0, doorway.sillheight + 0.01f, 0);
		
		Transform parent = itemgameobj.transform.parent;
		// The rotation is set in the opening's local space and the old parent is then restored;
		// reparenting keeps the world pose, so the rotation carries over.
		itemgameobj.transform.parent = doorway.doorwinbox.transform;
		itemgameobj.transform.localEulerAngles = new Vector3(90, 0, 0);
		// If that rotation leaves the stone facing against the wall normal, it is turned 180
		// degrees about its local z.
		if (itemgameobj.transform.up == normal * -1)
			itemgameobj.transform.localEulerAngles = new Vector3(90, 0, 180);
		itemgameobj.transform.parent = parent;
		// Example: a 0.9 wide opening with itemsize.x of 90 gives an x scale of 0.9 / 90 × 100 =
		// 1; z is fixed at 0.01 × 100 = 1.
		itemgameobj.transform.localScale = new Vector3(doorway.doorwidth / itemsize.x, doorway.doorthickness / itemsize.y, 0.01f) * 100;
	}

    public override void DecorateRotate() {
        base.DecorateRotate();
        itemgameobj.transform.position = CaculateRealPos(relativepos);
        itemgameobj.GetComponent<FurnitureItem>().RotateProc(Vector3.forward, 90f);
        SaveParam();
    }

    public override void RenewDecorate() {
        base.RenewDecorate();
        Vector3 pos = itemgameobj.transform.position;
        pos.y = Common.CurPlan.housetype.storeyheight;
        itemgameobj.transform.position = pos;
    }

    public override DecorateItem GetOldItem(DecorateItem ditem) {
        foreach (DecorateItem item in decorateplan.decorateitems) {
            if (item.itemlayer == 19
                    && item.itemframe == itemframe) {
                return item.itemgameobj.GetComponent<FurnitureItem>().decitem;
            }
        }
        return null;
    }

    public override void Replace(DecorateItem olditem) {
        if (olditem != null) {
            olditem.itemgameobj.GetComponent<BaseItemComponent>().Remove();
        } else {
            Debug.Log("noremove");
        }

        CreateItem(itempath, true);
    }

    override public bool PreBuild(ref GameObject attchob, int layer) {
        if (base.PreBuild(ref attchob, layer)) {
            // Only a base-accepted placement onto a door box is refused; every other case,
            // including a base refusal, returns true.
            if (attchob.name.Contains("doorbox") )
                return false;
        }
        return true;
    }

    override public void InitItemData(GameObject attchob, int layer, bool replace) {
        base.InitItemData(attchob, layer, replace);
        itemroomname = attchob.GetComponentInParent<BaseItemComponent>().roomid;
    }
}
