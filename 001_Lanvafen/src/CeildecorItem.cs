/*
 * Places a ceiling-mounted decoration. InitItem builds the object through the base class, puts it
 * on the ceiling layer, computes its world position with GetPosition and keeps a room-relative
 * copy in itempos. GetPosition either raycasts under the mouse onto the room's ceiling object, or
 * lifts the flattened stored position to a saved height or to the storey height. Rotation reuses
 * the same position rule and clamps through the FurnitureItem component that InitItem adds last.
 */
using System;
using System.Linq;
using UnityEngine;
using WELDAREX.Extand;

class CeildecorItem : DecorateItem,ITransableItem {
    public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos) {
        base.InitItem(hitobname, angle, write, pos);
        itemtype = ItemType.im_ceiling;
        MeshMaterial();
		// The ceiling (DD) layer keeps the ceiling item apart from other raycast layers.
		itemgameobj.layer = GlobalValue.layerToDD;
        // Only a freshly placed item takes its facing from the current pick hit; otherwise itemdir
        // is left as it is.
        if (write)
            itemdir = PickerManager.Hitnormal;
        if (itemlight != null)
            itemlight.IsPrimary();
        itemgameobj.transform.position = GetPosition(write, pos);
        // itempos holds x/z relative to the room's largest rectangle but an absolute height, since
        // y is overwritten next.
        itempos = Common.InCaculateRealPos(itemgameobj.transform.position, decorateplan.room.maxrectarea._center, decorateplan.room.maxrectarea._size);
		itempos.y = itemgameobj.transform.position.y;
        baseitem = itemgameobj.AddComponent<FurnitureItem>();
        baseitem.SetParam(itemsize, this);
    }

    override public bool PreBuild(ref GameObject attchob, int layer) {
        return false;
    }

    override public void DecorateRotate() {
        base.DecorateRotate();
        itemgameobj.transform.position = GetPosition(false, relativepos);
        itemgameobj.GetComponent<FurnitureItem>().RotateProc(Vector3.forward, 90f);
        // Clamping before SaveParam means the saved parameters hold the corrected position.
        KeepInside();
        
        SaveParam();
    }

    override public void RenewDecorate() {
        base.RenewDecorate();
        Vector3 pos = itemgameobj.transform.position;
		pos.y = Common.CurPlan.housetype.storeyheight;
        itemgameobj.transform.position = pos;
    }

    Vector3 GetPosition(bool write, Vector3 pos) {
        Vector3 posin = Vector3.zero;
        posin = CaculateRealPos(pos).Mul(new Vector3(1, 0, 1));
        // In a default space the item stays at height zero and no ceiling lookup is done.
        if (decorateplan.room.roomtype == RoomsType.DefaultSpace) {
            return posin;
        }
        // Without a ceiling frame, the ceiling collider is added only long enough to raycast under
        // the mouse (on the ceiling (DD) layer), then removed at once.
        if (!itemframe.Contains("ceiling_")) {
            itemframe = ("ceiling_" + decorateplan.room.roomname);
            GameObject _room = GameObject.Find(itemframe);
            _room.AddComponent<BoxCollider>();
            posin = PickerManager.RayHit(Camera.main, 1 << GlobalValue.layerToDD, 0).point;
            UnityEngine.Object.DestroyImmediate(_room.transform.GetComponent<BoxCollider>());

        } else if(pos.y == 0){
			posin += new Vector3(0, Common.CurPlan.housetype.storeyheight, 0);

		} else {
			posin += new Vector3(0, pos.y, 0);
		}
        
        return posin;
    }

    private void KeepInside() {
        Vector3 temp = (baseitem as FurnitureItem).objinside.KeepInside1();
        itemgameobj.transform.position = temp;
    }
}
