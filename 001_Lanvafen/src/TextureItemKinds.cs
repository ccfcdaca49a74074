/*
 * Defines four TextureItem kinds that put a material or texture onto parts of a house: wall faces,
 * doorway frame objects, the room floor through a Parquer, and structural parts picked by name.
 * Each overrides TextureItem hooks. PreBuild decides whether placement goes ahead and may redirect
 * the attach object. InitItemData records frame and layer data, InitItem gets the material and
 * texture from itemobj and applies them, and GetOldItem finds the item a new one replaces. Tiling
 * is the object's extent divided by the item size, times 100.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0108
#pragma warning disable 0168
#pragma warning disable 0219

/// <summary>
/// Wallpaper item: with a hit object name it paints the one wall face that object is attached to;
/// with an empty name it paints every wall face of the room.
/// </summary>
internal class WallpaperItem : TextureItem, IReplaceable
{

    #region --Construction--

    public WallpaperItem()
    {
    }

    #endregion


    #region --Methods--

    /// <summary>
    /// itemobj is cast straight to Material, so it must hold one. A null hitobname is not equal to
    /// string.Empty and takes the single-face branch.
    /// </summary>
    public override void InitItem(string hitobname, Vector3 angle, bool write)
    {
        base.InitItem(hitobname, angle, write);
        itemtype    = ItemType.it_wallpaper;
        itemmat     = (Material)itemobj;
        itemtex     = itemmat.mainTexture;
        if (hitobname != string.Empty)
        {
            GameobjectManager.SwitchHightLight(false, () =>
            {
                // SetWallMaterial also overwrites itemwf, itemframe and itemdir from the face, so
                // the saved data follows the face actually painted.
                SetWallMaterial(WELDAREX.Extand.ExVector.Mul(itemsize, itemscale), itemgameobj);
                SetWallTexture_N(WELDAREX.Extand.ExVector.Mul(itemsize, itemscale), angle, itemgameobj, write);
                return null;
            });
        }
        else
        {
            // The all-faces path passes itemsize without itemscale, unlike the single-face path.
            foreach (WallFace wf in decorateplan.room.WallFaces)
            {
                wf.SetMaterial(itemsize, itemmat);
                wf.SetWallpater(itemsize, itemtex);
            }
        }
    }

    /// <summary>
    /// Removes the wall's component only when the wall has a BaseItemComponent, no AKeyDecorate is
    /// running and the room itself is not being deleted.
    /// </summary>
    public override void DeleteItem()
    {
        var hitob = GetAttchedWallface(itemgameobj).ownwall.wall;
        if (hitob && hitob.GetComponent<BaseItemComponent>() 
            && !decorateplan.AKeyDecorate 
            && !decorateplan.room.isdeleteroom)
        hitob.GetComponent<BaseItemComponent>().SetParam(ObjBehaviour.Remove, 0);
    }

    /// <summary>
    /// Reapplies the texture at the scaled size with a zero angle and write false after the base
    /// refresh.
    /// </summary>
    public override void RenewDecorate()
    {
        base.RenewDecorate();
        SetWallTexture_N(WELDAREX.Extand.ExVector.Mul(itemsize, itemscale), Vector3.zero, itemgameobj, false);
    }

    /// <summary>
    /// Does nothing outside copy mode, or when the current source item is this item. Otherwise it
    /// copies the source's material properties and scale, repaints, and then takes its position.
    /// </summary>
    public override void CopyItem()
    {
        if (!GameobjectManager.CopyProcess.IsCopyModel||
            GameobjectManager.Furniture.decitem==this)
            return;
        TextureItem srcitem = GameobjectManager.Furniture.decitem as TextureItem;
        itemmat.CopyPropertiesFromMaterial(srcitem.itemmat);
        itemscale = srcitem.itemscale;
        SetWallMaterial(WELDAREX.Extand.ExVector.Mul(itemsize, itemscale), itemgameobj);
        SetWallTexture_N(WELDAREX.Extand.ExVector.Mul(itemsize, itemscale), Vector3.zero, itemgameobj, false);
        itempos = srcitem.itempos;
    }

    /// <summary>
    /// Attach objects under "WallsSurfaces" are swapped for the same-named child of the house's
    /// "Walls" node before the base check. That child must exist, or the Find result has no
    /// gameObject to read.
    /// </summary>
    public override bool PreBuild(ref GameObject attchob, int layer)
    {
        if (attchob.transform.parent.name == "WallsSurfaces")
        attchob = Common.CurPlan.housetype.HouseObj.transform.Find("Walls/" + attchob.name).gameObject;
        return base.PreBuild(ref attchob, layer);
    }

    /// <summary>
    /// Records which wall the item belongs to. A redirected surface uses the wall's own name, e.g.
    /// surface "W3" gives itemframe "W3"; any other object uses its parent's name. "bk" is only a
    /// default face type until SetWallMaterial stores the real one.
    /// </summary>
    public override void InitItemData(GameObject attchob,
            int layer, bool replace)
    {
        base.InitItemData(attchob, layer, replace);
        if (attchob.transform.parent.name == "WallsSurfaces")
        {
            attchob = Common.CurPlan.housetype.HouseObj.transform.Find("Walls/" + attchob.name).gameObject;
            itemframe = attchob.name;
        }
        else
            itemframe = attchob.transform.parent.name;
        itemwf = "bk";
    }

    

    public override void SetTexture(Vector3 size, GameObject hitob)
    {
        SetWallTexture_N(size, Vector3.zero, hitob, false);
    }

    /// <summary>
    /// Sends itemtex to the wall face that hitob is attached to, tiled for the given size.
    /// </summary>
    public void SetWallTexture_N(Vector3 size, Vector3 angle,
            GameObject hitob, bool write)
    {
        WallFace wf = GetAttchedWallface(hitob);
        wf.SetWallpater(size, itemtex);
    }

    public void SetWallMaterial(Vector3 size, GameObject hitob)
    {
        WallFace wf = GetAttchedWallface(hitob);
        itemwf = wf.facetype.ToString();
        itemframe = wf.ownwall.wall.name;
        itemdir = wf.Normal;
        wf.SetMaterial(size, itemmat);
    }

    #endregion
}


/// <summary>
/// Door-head item: paints a doorway's frame. Layer 100 uses the single frame object; layer 102 uses
/// every renderer under the frame's parent.
/// </summary>
internal class DoorHeadItem : TextureItem, IReplaceable,IDoorBelongto
{

    #region --Construction--

    public DoorHeadItem()
    {

    }

    #endregion


    #region --Fields--

    public string doorheadpath="Re:Materials/floor";

    #endregion


    #region --Properties--

    /// <summary>
    /// Built as "doorbox_" plus the grandparent's name, the same prefix InitItemData uses, so
    /// itemframe values compare in GetOldItem.
    /// </summary>
    public string doorwayid { get; set; }

    #endregion


    #region --Methods--

    public override void InitItem(string hitobname, Vector3 angle, bool write)
    {
        base.InitItem(hitobname, angle, write);
        itemtype    = ItemType.it_hungceiling;
        itemmat     = (Material)itemobj;
        itemtex = itemmat.mainTexture;
        doorwayid = "doorbox_" + itemgameobj.transform.parent.parent.name;
        itemframe   = doorwayid;

        GameobjectManager.SwitchHightLight(false, () =>
        {
            // Layer 100 orders x and z so x holds the larger extent. Example: bounds (0.1, 2.1,
            // 1.2) becomes (1.2, 2.1, 0.1), and with itemsize (60, 60) the scale is (1.2/60,
            // 0.1/60)×100 = (2, 0.167).
            if (itemlayer == 100)
            {
                itemframobj.GetComponent<Renderer>().enabled = true;
                itemframobj.GetComponent<Renderer>().material = itemmat;
                Vector3 tsize = itemframobj.GetComponent<Collider>().bounds.size;
                if (tsize.x > tsize.z)
                {
                    tsize = new Vector3(tsize.x, tsize.y, tsize.z);
                }
                else
                {
                    tsize = new Vector3(tsize.z, tsize.y, tsize.x);
                }
                itemframobj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(tsize.x / itemsize.x, tsize.z / itemsize.y) * 100;
            }
            else if (itemlayer == 102)
            {
                var renders = itemframobj.transform.parent.GetComponentsInChildren<Renderer>();
                foreach (var render in renders)
                {
                    render.material = itemmat;
                    Vector3 tsize = render.gameObject.GetComponent<Collider>().bounds.size;
                    if (tsize.x <= 0.02f)
                    {
                        tsize = new Vector3(tsize.z, tsize.x, tsize.y);
                    }
                    else if (tsize.z <= 0.02f)
                    {
                        tsize = new Vector3(tsize.x, tsize.z, tsize.y);
                    }
                    else if (tsize.y <= 0.02f)
                    {
                        // For flat (thin-y) panels x ends up as the smaller extent, the reverse of
                        // the layer-100 ordering.
                        if (tsize.x > tsize.z)
                        {
                            tsize = new Vector3(tsize.z, tsize.y, tsize.x);
                        }
                        else
                        {
                            tsize = new Vector3(tsize.x, tsize.y, tsize.z);
                        }
                    }
                    render.material.mainTextureScale = new Vector2(tsize.x / itemsize.x, tsize.z / itemsize.y) * 100;
                }
            }
            return null;
        });
    }

    public override void InitItemData(GameObject attchob,
            int layer, bool replace)
    {
        base.InitItemData(attchob, layer, replace);
        itemroomname = attchob.GetComponentInParent<BaseItemComponent>().roomid;
        itemframe = attchob.GetComponentInParent<BaseItemComponent>(
            ).transform.parent.parent.name;
        itemframe = "doorbox_" + itemframe;
    }

    public override bool PreBuild(ref GameObject attchob, int layer)
    {
        // Reverses the base result: a true from the base (the attach object is on another layer)
        // lets the item be placed, and an attach object on the same layer stops the build.
        if (base.PreBuild(ref attchob, layer))
            return false;

        return true;
    }

    /// <summary>
    /// Removes the frame's component unless the room is being deleted, is the default space, or
    /// AKeyDecorate is running.
    /// </summary>
    public override void DeleteItem()
    {
        if (!decorateplan.room.isdeleteroom && 
            decorateplan.room.roomtype!=RoomsType.DefaultSpace && 
            !decorateplan.AKeyDecorate)
            itemgameobj.GetComponent<BaseItemComponent>().SetParam(ObjBehaviour.Remove, 0);
    }

    /// <summary>
    /// Returns the first DoorHeadItem in plan order with the same layer and frame, or null if there
    /// is none.
    /// </summary>
    public override DecorateItem GetOldItem(DecorateItem ditem)
    {
        foreach (var i in decorateplan.decorateitems)
        {
            if (i is DoorHeadItem && i.itemlayer == itemlayer &&
                i.itemframe == itemframe)
                return i;
        }
        return null;
    }

    /// <summary>
    /// Layers other than 100 and 102 leave itemgameobj unchanged.
    /// </summary>
    public override void FindItemgameobj(string hitobname)
    {
        if (itemlayer == 100)
        {
            itemgameobj = itemframobj;
        }
        else if (itemlayer == 102)
        {
            itemgameobj = itemframobj.transform.parent.gameObject;
        }
    }
    #endregion
}


internal class PingHuaItem : TextureItem, IReplaceable
{
    #region --Fields--

    /// <summary>
    /// Set in InitItem, and used by a later PingHuaItem to remove this item's floor work.
    /// </summary>
    public Parquer parquer;

    #endregion
    #region --Construction--

    public PingHuaItem()
    {
    }
    #endregion
    #region --Methods--
    public override void InitItem(string hitobname, Vector3 angle, bool write)
    {
        // Every other PingHuaItem is removed first. A 10×10 item then removes itself and clears
        // decorateplan, so the plan is left without any PingHuaItem.
        itemtype = ItemType.it_pinghua;
        RemoveOldItem();
        if (itemsize.x == 10 && itemsize.y == 10)
        {
            decorateplan.RemoveFromPlan(this);
            decorateplan = null;
            return;
        }
        // This is an exact type check. A Material is copied and its shader is looked up again by
        // name; any other object is taken as a Texture on a new "Standard" material.
        if (itemobj.GetType() == typeof(Material))
        {
            Material mat = (Material)itemobj;
            itemmat = new Material(mat);
            itemmat.shader = Shader.Find(mat.shader.name);
            itemtex = itemmat.mainTexture;
        }
        else
        {
            itemtex = (Texture)itemobj;
            itemmat = new Material(Shader.Find("Standard"));
        }
        // Highlighting stays off only while the Parquer runs on the room's floor object.
        Common.SwitchHightLight(false);
        Parquer(decorateplan.room.mfloor.mfloor);
        Common.SwitchHightLight(true);
    }

    private void RemoveOldItem()
    {
        // Runs backwards so that items dropped by RemoveFromPlan do not shift indices still to be
        // visited.
        for (int i = decorateplan.decorateitems.Count - 1; i >= 0; i--)
        {
            DecorateItem ditem = decorateplan.decorateitems[i];
            // The older item's Parquer is undone before the item leaves the plan, while its
            // reference is still reachable.
            if (ditem is PingHuaItem && ditem!=this)
            {
                (ditem as PingHuaItem).parquer.RemoveParquer();
                decorateplan.RemoveFromPlan(ditem);
            }
        }
    }

    public override void DeleteItem()
    {

    }


    private void Parquer(GameObject ob)
    {
        parquer = new Parquer();
        parquer.StartParquer(ob, itemtex);
    }

    public override DecorateItem GetOldItem(DecorateItem ditem)
    {
        foreach (var i in decorateplan.decorateitems)
        {
            if (i is PingHuaItem && i.itemlayer == itemlayer &&
                i.itemframe == itemframe)
                return i;
        }
        return null;
    }
    #endregion
}


/// <summary>
/// Surface item: puts its material on the structural part named by the hit object. It also keeps a
/// matching object under the house's Faces node that carries the item's size and a link back to it.
/// </summary>
internal class SurfaceItem : TextureItem, IReplaceable
{

    #region --Fields--

    /// <summary>
    /// Scratch result of GetFaceSize, read right after each call. Every use must follow its own
    /// GetFaceSize call.
    /// </summary>
    private Vector2 facesize;

    #endregion


    #region --Construction--

    public SurfaceItem()
    {

    }

    #endregion


    #region --Methods--

    public override void InitItem(string hitobname, Vector3 angle, bool write)
    {
        itemtype = ItemType.im_surface;
        // A 10×10 item takes itself out of the plan instead of being applied. Only Material
        // itemobj values are applied, and an unknown part name returns before anything is painted.
        if (itemsize.x == 10 && itemsize.y == 10)
        {
            decorateplan.RemoveFromPlan(this);
            decorateplan = null;
            return;
        }
        if (itemobj.GetType() == typeof(Material))
        {
            Material mat = (Material)itemobj;
            itemmat = mat;
            //Select The Wall              
            Transform structuralPart = HousePlanHelper.GetStructuralPart(hitobname);
            if (structuralPart)
            {
                itemgameobj = structuralPart.gameObject;
            }
            else
            {
                return;
            }
            itemframobj = itemgameobj;
            itemframe = itemgameobj.name;
            var renders = itemgameobj.GetComponentsInChildren<Renderer>();
            GameobjectManager.SwitchHightLight(false, () =>
            {
                for (int i = 0; i < renders.Length; i++)
                {
                    renders[i].material = itemmat;
                    GetFaceSize(renders[i].gameObject);
                    // The axes are crossed here: face x is divided by item y. Example: face (2.4,
                    // 3.0) with itemsize (0.6, 0.8) gives (3, 5)×100 = (300, 500).
                    renders[i].material.mainTextureScale = new Vector2(facesize.x / itemsize.y, facesize.y / itemsize.x) * 100;
                }
                return null;
            });
            // The Faces child named after the part is created with an IndependentfaceItem if it is
            // missing, or updated if it has a BaseItemComponent. A child without that component is
            // left as it is.
            var ob=WELDAREX.Extand.ExGameObject.FindChild(GameObject.Find(HouseType.House + "/Faces/"), itemframe);
            if (!ob)
            {
                ob = WELDAREX.Extand.ExGameObject.NewChild(GameObject.Find(HouseType.House + "/Faces/"), itemframe);
                ob.AddComponent<IndependentfaceItem>().SetParam(itemsize,this);
            }
            else if(ob.GetComponent<BaseItemComponent>())
            {
                ob.GetComponent<BaseItemComponent>().SetParam(itemsize,this);
            }
        }
    }


    /// <summary>
    /// Requires a BoxCollider. The Vector3-to-Vector2 assignment keeps x and y. If an axis corrects
    /// to zero, the other two are used instead; e.g. bounds (0, 2.4, 3.0) give (2.4, 3.0).
    /// </summary>
    private void GetFaceSize(GameObject ob)
    {//Get the big board size;
        Vector3 tsize = ob.GetComponent<BoxCollider>().bounds.size;
        facesize = tsize;
        if (WELDAREX.Extand.ExMath.NumCorrection(tsize.x) == 0)
        {
            facesize = new Vector2(tsize.y, tsize.z);
        }
        else if (WELDAREX.Extand.ExMath.NumCorrection(tsize.y) == 0)
        {
            facesize = new Vector2(tsize.x, tsize.z);
        }
        else if (WELDAREX.Extand.ExMath.NumCorrection(tsize.z) == 0)
        {
            facesize = new Vector2(tsize.x, tsize.y);
        }
    }


    public override void DeleteItem()
    {

    }

    public override void SetTexture(Vector3 size, GameObject hitob)
    {
        GameObject hit = hitob;
        GetFaceSize(hit);
        // Unlike InitItem, the axes are not crossed, and a 0.9 factor applies: face (2.4, 3.0)
        // with size (0.6, 0.6) gives (360, 450).
        hit.GetComponent<Renderer>().material.mainTextureScale = new Vector2(facesize.x / size.x, facesize.y / size.y) * 100 * 0.9f;
    }

    public override bool PreBuild(ref GameObject attchob, int layer)
    {
        // Same inverted base check as DoorHeadItem.PreBuild.
        if (base.PreBuild(ref attchob, layer))
            return false;

        return true;
    }

    /// <summary>
    /// The old item is whatever decitem the Faces child named itemframe carries. If there is no
    /// such child, the result is null.
    /// </summary>
    public override DecorateItem GetOldItem(DecorateItem ditem)
    {
        GameObject ob = WELDAREX.Extand.ExGameObject.FindChild(GameObject.Find(HouseType.House + "/Faces/"), itemframe);
        if (ob)
            return ob.GetComponent<BaseItemComponent>().decitem;
        else
            return null;
    }
    #endregion
}
