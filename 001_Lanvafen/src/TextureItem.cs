/*
 * Base for items shown as a material and texture on a surface, holding itemmat and itemtex.
 * Replace swaps an old item for this one. It removes the old item from its plan, gives this item a
 * new id, and for the "local" path fills size, goods id and style from a default goods entry. It
 * then creates the item and deletes the paving area except on layers 100, 102 and 104. The private
 * helpers recompute mesh UVs, read mesh corners, and delete a paving area once the item's object
 * is gone.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WELDAREX;

public class TextureItem : DecorateItem, ITexture
{
    public Material itemmat;
    public Texture itemtex;

     public TextureItem()
    {
        
    }

    public virtual void SetTexture(Vector3 size, GameObject hitob)
    {
        
    }

    public override void Replace(DecorateItem olditem)
    {
        DeleteOldItem(olditem);

        // The new id is stored both in Decodata and in itemid.
        Decodata.id = Common.SetID();
        itemid = Decodata.id;

  

        // For the "local" path, size, goods id and style come from a default goods entry, and
        // position is reset to zero in both the item and Decodata.
        if (itempath == "local")
        {
            itemgoodsid = DefaultDecorateData.GetDefaultGoodsItem("毛胚").Id.ToString();
            itemsize = (Vector3)DefaultDecorateData.GetDefaultGoodsItem("毛胚").Size;
            Decodata.styleid = DefaultDecorateData.GetDefaultGoodsItem("毛胚").StyleId;


            Decodata.itemsize = itemsize;
            Decodata.itemgoodsid = itemgoodsid;
            Decodata.itempath = itempath;

            Decodata.relativepos = Vector3.zero;
            relativepos = Vector3.zero;

            itempos = Vector3.zero;

            // A layer 100 item is treated as a DoorHeadItem and takes its doorheadpath as the
            // path.
            if(itemlayer == 100)
            {
                
                itempath = (this as DoorHeadItem).doorheadpath;
                Decodata.itempath = itempath;
            }
        }

        CreateItem(itempath, true);


        if (itemlayer != 100 && itemlayer != 102 && itemlayer != 104)
        {
            // When the object is named "bk", the paving area is named after its parent; otherwise
            // after the object itself.
            HousePlanHelper.DeletePavingArea(itemgameobj.name == "bk" ? itemgameobj.transform.parent.name : itemgameobj.name);
        }
    }

    void RecountUV()
    {
        // UVs are recomputed from the mesh's current vertices by Common.RecountUV.
        itemframobj.GetComponent<MeshFilter>().mesh.uv = Common.RecountUV(itemframobj.GetComponent<MeshFilter>().mesh.vertices);
    }


    Vector3[] GetVectors(Transform transform)
    {
        var t = transform.GetComponent<MeshFilter>().mesh.vertices;

        // tempV3 is the midpoint between vertex 0 and vertex 3. For example, (2,0,2) and (0,0,0)
        // give (1,0,1). The mesh needs at least four vertices.
        Vector3 tempV3 = (t[0] - t[3]) * 0.5f + t[3];

        for (int i = 0; i < t.Length; i++)
        {
            // 得到原始坐标系下点
            t[i] = t[i] - tempV3; //把中点挪到对角线中点 
            // InverseTransformVector converts a direction, not a position, so the transform's
            // translation is not applied.
            t[i] = transform.InverseTransformVector(t[i]); //还原坐标
            Debug.Log(t[i]);

        }
        return t;
    }

    void DeleteOldItem(DecorateItem olditem)
    {
        if (olditem != null)
        {
            olditem.decorateplan.RemoveFromPlan(olditem);
        }
    }

    IEnumerator DeletePinhua()
    {
        // The area name is taken before waiting, because itemgameobj ends up null.
        var areaname = itemgameobj.name == "bk" ? itemgameobj.transform.parent.name : itemgameobj.name;

        // A destroyed Unity object compares equal to null, so the loop waits one frame at a time
        // until the object is gone.
        while (itemgameobj != null)
        {
            yield return null;
        }

        HousePlanHelper.DeletePavingArea(areaname);
    }
}
