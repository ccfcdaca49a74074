/*
 * Places a virtual light on the ceiling. It uses the same raycast-or-stored-height rule as the
 * ceiling decoration, but it is typed as furniture and has no default-space shortcut. A newly
 * written item goes straight into manual picking, while a loaded one starts with its mesh renderer
 * hidden. Show and Hide only toggle that renderer, so the object must carry a MeshRenderer.
 */
using DG.Tweening;
using UnityEngine;
using WELDAREX;
using WELDAREX.Extand;

class VirlightItem : DecorateItem, IEnableHidden,ITransableItem {
    public VirlightItem() {

    }

    public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos) {
        base.InitItem(hitobname, angle, write, pos);
        itemtype = ItemType.im_jiaju;
        itemgameobj.transform.position = GetPosition(false, pos);
        itemgameobj.AddComponent<FurnitureItem>().SetParam(itemsize, this);
        // InitItem ends in exactly one of the two coroutines: picking for a new item, hiding
        // otherwise.
        if (write) {
            Common.Coroutine(ManualBePicked());
            return;
        }
        Common.Coroutine(Hide);
    }

    override public void DecorateRotate() {
        base.DecorateRotate();
        itemgameobj.transform.position = CaculateRealPos(relativepos);
        itemgameobj.GetComponent<FurnitureItem>().RotateProc(Vector3.forward, 90f);
        SaveParam();
    }

    override public void RenewDecorate() {
        base.RenewDecorate();
        Vector3 pos = itemgameobj.transform.position;
        // Renewal snaps the light back to the current storey height and keeps its x and z.
        pos.y = Common.CurPlan.housetype.storeyheight;
        itemgameobj.transform.position = pos;
    }

    override public bool PreBuild(ref GameObject attchob, int layer) {
        return false;
    }

    Vector3 GetPosition(bool write, Vector3 pos) {
        Vector3 posin = Vector3.zero;
        posin = CaculateRealPos(pos).Mul(new Vector3(1, 0, 1));
        if (!itemframe.Contains("ceiling_")) {
            itemframe = ("ceiling_" + decorateplan.room.roomname);
            GameObject _room = GameObject.Find(itemframe);
            _room.AddComponent<BoxCollider>();
            posin = PickerManager.RayHit(Camera.main, 1 << GlobalValue.layerToDD, 0).point;
            UnityEngine.Object.DestroyImmediate(_room.transform.GetComponent<BoxCollider>());

        } 
		else if(pos.y == 0){
			posin += new Vector3(0, Common.CurPlan.housetype.storeyheight, 0);

		} else {
			posin += new Vector3(0, pos.y, 0);
		}
        
        return posin;
    }
    public void Show() {
        itemgameobj.GetComponent<MeshRenderer>().enabled = true;
    }
    public void Hide() {
        itemgameobj.GetComponent<MeshRenderer>().enabled = false;
    }
}
