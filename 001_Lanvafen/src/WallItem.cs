/*
 * WallItem handles a wall surface much like IndependentfaceItem: itempos x and y drive
 * MaterialTrans, z accumulates rotation, and Remove swaps in a "local" clone through a
 * ReplaceItemCommand. Rotation affects only itemframobj, and ChangeStyle restyles itemgameobj.
 * SetParam refreshes Obparam through ItemInit, and scaling retextures only the main object.
 */
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;

public class WallItem : BaseItemComponent
{
    public House.Wall.SimpleWall wall;
    public override void ItemInit()
    {
        Obparam[0] = BehaviourTarget.Texture;
        Obparam[1] = decitem.itempos;
        Obparam[2] = Scale;
        // Slot 3 uses the unscaled itemsize, not the scaled Size.
        Obparam[3] = new Vector3(decitem.itemsize.x, decitem.itemsize.y, 1);
        Obparam[5] = decitem.itemid;
        Obparam[6] = decitem.Decodata.styleid;
    }

    public override void SetParam<T>(ObjBehaviour objbehaviour, T result)
    {
        if (objbehaviour == ObjBehaviour.Scale)
        {
            SetTexture((Vector3)(object)result);
            
        }else if (objbehaviour == ObjBehaviour.Trans)
        {
            StartCoroutine(MaterialTrans((Vector2)(object)result));         
        }
        else if (objbehaviour == ObjBehaviour.Rotate)
        {
            decitem.itempos.z += Global.TextureRotateAngle; //基于生成旋转，生成角度恒定不变
            // Only itemframobj is rotated here, as in SetParam.
            TextureRotate(Global.TextureRotateAngle, decitem.itemframobj);
        }
        else if (objbehaviour == ObjBehaviour.Remove)
        {
            if (isnewcommand)//判断是否为新生成command
            {
                isnewcommand = false;
            }

            // The replacement happens only when the plan has walls and the room is not marked
            // deleted.
            if (Common.GetPlan(decitem.decorateplan.planname).housetype.walls.Count != 0&&decitem.decorateplan.room.isdeleteroom==false)
            {
                DecorateItem item = (DecorateItem)this.decitem.Clone();
                item.itempath = "local";
                Common.GetPlan(decitem.decorateplan.planname).commandmanager.ActiveBehavious(new ReplaceItemCommand(ObjBehaviour.Replace, item, decitem, null, false));
            }
        }
        else if (objbehaviour == ObjBehaviour.ChangeStyle)
        {
            decitem.styleid = (System.String)(object)result;
            decitem.Decodata.styleid = (System.String)(object)result;
            // Here the restyle targets the item's game object.
            MaterialControl.ChangeModelStyle(Common.CurPlan.planid, this.decitem.itemgameobj, decitem.Decodata);
        }
    }


    public override void SetParam(Vector3 decoratesize, DecorateItem ditem)
    {
        base.SetParam(decoratesize, ditem);
        // Obparam is filled as soon as the item is placed.
        ItemInit();
        // itempos.z carries the rotation accumulated by earlier Rotate behaviours.
        TextureRotate(ditem.itempos.z, decitem.itemframobj);
        StartCoroutine(MaterialTrans((Vector2)decitem.itempos));
    }

    public override void Remove()
    {
 
    }

    public override void Replace()
    {
        DecorateItem item = new DecorateItem();
        item = (DecorateItem)this.decitem.Clone();
        item.itemid = Common.SetID();
        item.CreateItem(item.itempath,true);
        
        (curcommand as Command).Decitem = item;

    }
    void SetTexture(Vector3 _scale)
    {
        Scale = _scale;
        decitem.itemscale = Scale;
        // Size is itemsize scaled component-wise; unlike IndependentfaceItem, children are not
        // retextured.
        Size = decitem.itemsize.Mul(Scale);
        
        ((object)decitem as TextureItem).SetTexture(Size, decitem.itemgameobj);
        //缩放之中包含了大小
        ItemInit();
    }
}
