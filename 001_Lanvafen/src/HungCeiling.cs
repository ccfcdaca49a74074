/*
 * Applies a material to the room's ceiling (mceiling), following the same steps as the floor tile
 * item. Highlighting is turned off around the ceiling changes and back on afterwards. DeleteItem
 * checks that the game object and its component exist before asking for removal, but it has no
 * DefaultSpace check. RenewDecorate tiles with itemsize alone, while InitItem and CopyItem tile
 * with itemsize times itemscale.
 */
using System.Collections.Generic;
using UnityEngine;
using WELDAREX;


internal class HungCeiling : TextureItem, IReplaceable
{
    public HungCeiling()
    {
    }

    public override void InitItem(string hitobname, Vector3 angle, bool write)
    {
        base.InitItem(hitobname, angle, write);
        itemtype = ItemType.it_hungceiling;
        itemmat = (Material)itemobj;
        itemtex = itemmat.mainTexture;

        // Highlighting is off while the ceiling material and tiling change, and is turned back on
        // right after.
        Common.SwitchHightLight(false);
        decorateplan.room.mceiling.SetMaterial(itemmat);
        decorateplan.room.mceiling.SetFloorTexture(itemtex, itemsize.Mul(itemscale), decorateplan.room.roomsize);
        Common.SwitchHightLight(true);

        // The renderer's material is Unity's per-renderer instance, so later copies edit what the
        // ceiling shows.
        itemmat = decorateplan.room.mceiling.mceiling.GetComponent<Renderer>().material;

    }

    /// <summary>
    /// 删除装饰物
    /// </summary>
    public override void DeleteItem()
    {
        // A destroyed Unity object tests false here, so a removed ceiling object is skipped
        // without error.
        if (itemgameobj)
        {
            if (itemgameobj.GetComponent<BaseItemComponent>())
            {
                if (!decorateplan.AKeyDecorate && !decorateplan.room.isdeleteroom)
                {
                    itemgameobj.GetComponent<BaseItemComponent>().SetParam(ObjBehaviour.Remove, 0);
                }
            }
        }
    }

    public override void RenewDecorate()
    {
        base.RenewDecorate();
        // The tiling size here is itemsize without itemscale.
        decorateplan.room.mceiling.SetFloorTexture(itemtex, itemsize, decorateplan.room.roomsize);
    }

    public override void CopyItem()
    {
        // Returns early outside copy mode, or when the selected item is this item.
        if (!GameobjectManager.CopyProcess.IsCopyModel || GameobjectManager.Furniture.decitem == this) return;

        var gds = GameobjectManager.Furniture.decitem as TextureItem;
        itemmat.CopyPropertiesFromMaterial(gds.itemmat);
        itemtex = itemmat.mainTexture;
        itemscale = gds.itemscale;
        decorateplan.room.mceiling.SetFloorTexture(itemtex, itemsize.Mul(itemscale), decorateplan.room.roomsize);

        itempos = gds.itempos;
        Common.Coroutine(itemgameobj.GetComponent<BaseItemComponent>().MaterialTrans(new Vector2(itempos.x, itempos.y)));
    }
}
