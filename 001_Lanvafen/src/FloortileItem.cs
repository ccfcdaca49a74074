/*
 * Applies a floor material to the room's floor. On init, the item's loaded object is cast to a
 * Material, set on the room's Floor, and tiled by item size times scale against the room size. The
 * Floor calls are passed to GameobjectManager.SwitchHightLight as a callback. Afterwards itemmat
 * points at the floor renderer's own material, so RenewDecorate and CopyItem change what is shown.
 * DeleteItem and CopyItem also work through the item's BaseItemComponent.
 */
using System.Collections.Generic;
using UnityEngine;
using WELDAREX;


internal class FloortileItem : TextureItem, IReplaceable
{
    public FloortileItem()
    {
    }

    public override void InitItem(string hitobname, Vector3 angle, bool write)
    {
        base.InitItem(hitobname, angle, write);
        itemtype = ItemType.it_floortile;
        // itemobj must already hold a Material here, for example as set by CreateDefault.
        itemmat = (Material)itemobj;
        itemtex = itemmat.mainTexture;

        Floor fl = decorateplan.room.mfloor;

        GameobjectManager.SwitchHightLight(false, () =>
        {
            fl.SetMaterial(itemmat);
            fl.SetFloorTexture(itemtex, itemsize.Mul(itemscale), decorateplan.room.roomsize);
            return null;
        });

        // In Unity, Renderer.material returns the renderer's own instance, so
        // CopyPropertiesFromMaterial in CopyItem later edits the live floor material.
        itemmat = decorateplan.room.mfloor.mfloor.GetComponent<Renderer>().material;





    }


    /// <summary>
    /// 删除装饰物
    /// </summary>
    public override void DeleteItem()
    {
        // Removal is asked for only when the room is not being deleted, is not the outdoor
        // DefaultSpace, and no one-key decoration is running.
        if (!decorateplan.room.isdeleteroom && decorateplan.room.roomtype != RoomsType.DefaultSpace && !decorateplan.AKeyDecorate)
        {
            itemgameobj.GetComponent<BaseItemComponent>().SetParam(ObjBehaviour.Remove, 0);
        }
    }

    public override void RenewDecorate()
    {
        base.RenewDecorate();
        decorateplan.room.mfloor.SetFloorTexture(itemtex, itemsize.Mul(itemscale), decorateplan.room.roomsize);
    }

    public override void CopyItem()
    {
        // Copying happens only in copy mode and when the selected item is a different item, so an
        // item never copies from itself.
        if (!GameobjectManager.CopyProcess.IsCopyModel || GameobjectManager.Furniture.decitem == this) return;

        var gds = GameobjectManager.Furniture.decitem as TextureItem;
        itemmat.CopyPropertiesFromMaterial(gds.itemmat);
        itemtex = itemmat.mainTexture;
        itemscale = gds.itemscale;
        // Tiling is redone with the copied scale, using the same size-times-scale rule as
        // InitItem.
        decorateplan.room.mfloor.SetFloorTexture(itemtex, itemsize.Mul(itemscale), decorateplan.room.roomsize);

        itempos = gds.itempos;
        // The copied position's x and y go to the component's MaterialTrans coroutine, which is
        // started through Common.Coroutine.
        Common.Coroutine(itemgameobj.GetComponent<BaseItemComponent>().MaterialTrans(new Vector2(itempos.x, itempos.y)));

    }

    void CreateDefault()
    {
        // Loads Global.defaultmaterial from Resources as the item's object, together with the
        // default size.
        Material ma = Resources.Load<Material>(Global.defaultmaterial);
        itemobj = ma;
        itemsize = Global.defaultsize;
    }

}
