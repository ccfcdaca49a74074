/*
 * IndependentfaceItem is a texture face: itempos x and y feed MaterialTrans, and z holds the
 * accumulated texture rotation that SetParam reapplies. Scale resizes the texture on the object
 * and its children, except ones named "children". Removal swaps in a "local" clone through a
 * ReplaceItemCommand when the plan has walls and the room is not deleted. Replace builds a fresh
 * copy and hands it to the current command.
 */
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;

public class IndependentfaceItem : BaseItemComponent
{
    public override void ItemInit()
    {
        Obparam[0] = BehaviourTarget.Texture;
        Obparam[1] = decitem.itempos;
        Obparam[2] = Scale;
        // Only x and y of the size are reported; z is fixed at 1.
        Obparam[3] = new Vector3(Size.x,Size.y,1);
        Obparam[5] = decitem.itemid;
        Obparam[6] = decitem.styleid;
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
            // The angle is accumulated in itempos.z so that SetParam can reapply the total when
            // the item is placed again.
            decitem.itempos.z += Global.TextureRotateAngle; //基于生成旋转，生成角度恒定不变
            TextureRotate(Global.TextureRotateAngle, decitem.itemgameobj);
            foreach (Transform child in decitem.itemgameobj.transform)
            {
                // Child objects named "children" are skipped here and in SetTexture.
                if (child.name != "children") TextureRotate(Global.TextureRotateAngle, child.gameObject);
            }
        }
        else if (objbehaviour == ObjBehaviour.Remove)
        {
            if (isnewcommand)//判断是否为新生成command
            {
                isnewcommand = false;
            }

            if (Common.GetPlan(decitem.decorateplan.planname).housetype.walls.Count != 0&&decitem.decorateplan.room.isdeleteroom==false)
            {
                DecorateItem item = (DecorateItem)this.decitem.Clone();
                item.itempath = "local";
                // Removal is carried out as a replacement by a clone whose path is "local".
                Common.GetPlan(decitem.decorateplan.planname).commandmanager.ActiveBehavious(new ReplaceItemCommand(ObjBehaviour.Replace, item, decitem, null, false));
            }
        }
    }


    public override void SetParam(Vector3 decoratesize, DecorateItem ditem)
    {
        base.SetParam(decoratesize, ditem);
        TextureRotate(ditem.itempos.z, decitem.itemgameobj);
        foreach (Transform child in decitem.itemgameobj.transform)
        {
            if (child.name != "children") TextureRotate(ditem.itempos.z, child.gameObject);
        }



        // The cast keeps itempos x and y.
        StartCoroutine(MaterialTrans((Vector2)decitem.itempos));
    }

    public override void Remove()
    {
 
    }

    public override void Replace()
    {
        DecorateItem item = new DecorateItem();
        item = (DecorateItem)this.decitem.Clone();
        // Requires curcommand to be a Command, which receives the new item.
        item.itemid = Common.SetID();
        item.CreateItem(item.itempath,true);
        
        (curcommand as Command).Decitem = item;

    }



    void SetTexture(Vector3 _scale)
    {
        Scale = _scale;
        decitem.itemscale = Scale;
        // Component-wise: itemsize (2,3,0) with scale (0.5,1,1) gives size (1,3,0).
        Size = decitem.itemsize.Mul(Scale);
        
        ((object)decitem as TextureItem).SetTexture(Size, decitem.itemgameobj);
        foreach (Transform child in decitem.itemgameobj.transform)
        {
            if(child.name!= "children")
                ((object)decitem as TextureItem).SetTexture(Size, child.gameObject);
        }

        
        //缩放之中包含了大小
        ItemInit();
    }
}
