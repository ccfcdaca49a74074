/*
 * Controls a texture laid on a frame, floor or ceiling model and keeps its offset, rotation and
 * scale in the data record. SetParam(Vector3, DecorateItem) stores the data, fills Obparam through
 * ItemInit and reapplies the saved rotation. SetParam<T> then handles Scale, Trans, Rotate, Remove
 * and ChangeStyle requests. A Remove request runs a ReplaceItemCommand with a copy whose path is
 * local, while Replace clones the record under a new id and attaches it to the current command.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO.Compression;
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// 模型框控制基类
/// 为贴在模型框的图片辅助
/// </summary>
public class FrameItem : BaseItemComponent
{

    public FrameItem()
    {
    }
    public override void ItemInit()
    {
        Obparam[0] = BehaviourTarget.Texture;
        Obparam[1] = decitem.itempos;
        Obparam[2] = Scale;
        Obparam[3] = decitem.itemsize;
        Obparam[5] = decitem.itemid;
        Obparam[6] = decitem.Decodata.styleid;
        Iteminit1();
    }
    void Iteminit1()
    {
    }

    public override void SetParam<T>(ObjBehaviour objbehaviour, T result)
    {
        UnityEngine.Debug.Log(objbehaviour);
        // Stores the scale, sets Size to itemsize combined with it through the Mul extension,
        // retiles the floor or ceiling texture to match, and refreshes Obparam.
        if (objbehaviour == ObjBehaviour.Scale)
        {
            Scale = (Vector3)(object)result;
            decitem.itemscale = Scale;
            Size = decitem.itemsize.Mul(Scale);
            // The DM layer is the floor and the DD layer the ceiling; the scaled size retiles the
            // matching room texture.
            if (gameObject.layer == GlobalValue.layerToDM)
            {
                decitem.decorateplan.room.mfloor.SetFloorTexture(Size);
            }
            else if (gameObject.layer == GlobalValue.layerToDD)
            {
                decitem.decorateplan.room.mceiling.SetFloorTexture(Size);
            }
            ItemInit();
        }
        else if (objbehaviour == ObjBehaviour.Trans){
            // The result must be a boxed Vector2; MaterialTrans applies the offset one frame
            // later.
            StartCoroutine(MaterialTrans((Vector2)(object)result));
        }
        else if (objbehaviour == ObjBehaviour.Rotate)
        {
            // Each Rotate adds Global.TextureRotateAngle to the angle kept in itempos.z, and
            // TextureRotate resets it to 0 once it passes 360.
            decitem.itempos.z += Global.TextureRotateAngle;
            TextureRotate(Global.TextureRotateAngle, this.decitem.itemgameobj);
        }        
        else if (objbehaviour == ObjBehaviour.Remove) {
            if (isnewcommand) {
                isnewcommand = false;
            }

            // Skipped when the plan has no walls or the room is being deleted.
            if (Common.GetPlan(decitem.decorateplan.planname).housetype.walls.Count != 0 && !decitem.decorateplan.room.isdeleteroom)
            {
                DecorateItem newitem = (DecorateItem)decitem.Clone();
                newitem.itempath = "local";
                Common.GetPlan(decitem.decorateplan.planname).commandmanager.ActiveBehavious(new ReplaceItemCommand(ObjBehaviour.Replace, newitem, decitem, null, false));
            }
        }
        else if (objbehaviour == ObjBehaviour.ChangeStyle)
        {
            decitem.styleid = (string)(object)result;
            decitem.Decodata.styleid = (string)(object)result;
            MaterialControl.ChangeModelStyle(Common.CurPlan.planid, decitem.itemgameobj, decitem.Decodata);
        }
    }

    /// <summary>
    /// 设置参数  -  模型的初始化工作在此方法做出， 相对应的Awake() instance被移除
    /// </summary>
    /// <param name="decoratesize">贴图在模型的缩放尺寸</param>
    /// 
    public override void SetParam(Vector3 decoratesize, DecorateItem ditem) {
        base.SetParam(decoratesize, ditem);
        ItemInit();
        // Reapplies the angle saved in itempos.z, so a reloaded texture keeps its rotation.
        TextureRotate(ditem.itempos.z, decitem.itemgameobj);
    }

    /// <summary>
    /// 模型移除操作
    /// </summary>
    public override void Remove()
    {
        decitem.DeleteItem();
    }

    public override void Replace()
    {
        //修改同步方式
        //修改前使Command保存初始的DecorateItem

        DecorateItem ditem = new DecorateItem();
        // The clone replaces the fresh DecorateItem above and gets a new id before it is created.
        // It then becomes curcommand's Decitem, which expects curcommand to be a Command.
        ditem = (DecorateItem)decitem.Clone();
        ditem.itemid = Common.SetID();
        ditem.CreateItem(ditem.itempath, true);
        (curcommand as Command).Decitem = ditem;
    }
}
