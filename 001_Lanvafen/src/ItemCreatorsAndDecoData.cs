/*
 * Builds decoration items for a room from several sources: the room's saved goods, its default
 * goods, catalogue drag-and-drop, copies, replacements, fittings and virtual lights. Each source
 * has its own creator, and calling its Begin starts the work. The creators fill a DecoData and
 * hand it to the room plan's DecorateItemGenerator1, or pass goods to the base ItemCreator's
 * BeginDecorateItem, DecorateItemCreator and DecorateCommandGenerator. They share state through
 * static members: DecorateManager.newobj carries a loaded model from a load callback to placement,
 * Common.DM.curhitpoint sets where a new item lands, and DecorateManager.isdraging tracks an
 * active drag. Creator fields are read by Begin, so they must be set first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using WELDAREX.Extand;
using Object = UnityEngine.Object;
using System.Linq;
using House;
using House.Wall;
using DG.Tweening;

/// <summary>
/// Reads the config file, prepare the items and create the right item component
/// </summary>
public class ReadCreator : IItemCreator
{
    /// <summary>
    /// Must be assigned before Begin; its roomname selects the saved goods and its plan receives
    /// every created item.
    /// </summary>
    public Room room;
    public void Begin()
    {
        // The plan's decoration angle is reset to 0 before the saved goods are loaded.
        room.decorateplan.decorateangle = 0;
        ReadConfig(room, DataManager.GetRoomItems(room.roomname));
    }
    /// <summary>
    /// Marks the plan as reading saved data, zeroes its loaded counter and issues GetItemData for
    /// every goods back to back, then starts LoadsFinished with the total count.
    /// </summary>
    void ReadConfig(Room room, List<Goods> decoratelist)
    {
        room.decorateplan.isread = true;
        room.decorateplan.loadedcound = 0;
        for (int i = 0; i < decoratelist.Count; i++)
        {
            GetItemData(room, decoratelist[i]);
        }
        Common.Coroutine(room.decorateplan.LoadsFinished(decoratelist.Count));
    }
    /// <summary>
    /// Sequential variant of ReadConfig: the polling condition below issues the goods one by one
    /// instead of all at once.
    /// </summary>
    void ReadConfig1(Room room, List<Goods> decoratelist)
    {
        room.decorateplan.isread = true;
        room.decorateplan.loadedcound = 0;
        int count = 0;
        Common.Coroutine(() =>
        {
            // Returning true ends the polling once every entry has been issued; an empty list ends
            // it on the first check.
            if (count >= decoratelist.Count) return true;
            // The next goods is issued only when loaded plus failed equals the number already
            // issued, so at most one load is outstanding. The sequence advances only if the plan
            // counts each finished load in loadedcound or errorcound.
            if (room.decorateplan.loadedcound + room.decorateplan.errorcound == count)
            {
                GetItemData(room, decoratelist[count]);
                count++;
            }
            return false;
        },
        () =>
        {
        });
        Common.Coroutine(room.decorateplan.LoadsFinished(decoratelist.Count));
    }
    /// <summary>
    /// Works out the layer, attach frame and side code for one saved goods, then builds its
    /// DecoData and passes it to the plan.
    /// </summary>
    void GetItemData(Room room, Goods goods)
    {
        string frame = goods.AttachId;
        string wf = string.Empty;
        int laye = goods.Layer;
        // Layer 0 means the saved goods carries no layer, so the layer, frame and side code are
        // all derived from the attach frame.
        if(goods.Layer == 0)
        {
            GetGoodsParam(room, ref frame, ref laye, ref wf);
        }
        else
        {
            // Saved layers 21 and 22 are remapped to 18 and 19; any other non-zero layer is kept.
            if (goods.Layer == 21)
                laye = 18;
            if (goods.Layer == 22)
                laye = 19;
            // The side code is the first ';'-separated part of Param, so "A;B" gives "A"; a Param
            // with no ';' is used whole.
            wf = goods.Param.Split(';')[0];
            // A category alias of MBS or CBS overrides the layer set above, so it also wins over
            // the 21/22 remap.
            string alias = WebConfigHelper.GetCategoryAlias(goods.SortId);
            if (!string.IsNullOrEmpty(alias))
            {
                if (alias == "MBS")
                    laye = 121;
                if (alias == "CBS")
                    laye = 122;
            }
        }

        DecoData data = new DecoData();
        // A null ItemDir becomes Vector3.zero and a null Members becomes an empty fittings list;
        // otherwise only the first member is passed. The goods Id is the item name, so a saved id
        // is kept unless it is empty or "default". 5 is the found mode for this path.
        data.CreateItem(goods.GoodsId, laye, goods.ResType, goods.Path, goods.Id, frame, wf, goods.RoomId, goods.Size, goods.Scale, goods.Position, goods.Angle, goods.ItemDir == null ? Vector3.zero : (Vector3)goods.ItemDir, goods.StyleId, goods.ModelConfig, goods.SortId, goods.Members == null ? String.Empty : goods.Members[0], goods.Param, 5);
        // The first flag is false here, while DefaultCreator passes true.
        room.decorateplan.DecorateItemGenerator1(data, DecorateManager.GetGoodstype(goods.ResType), false, false);
    }

    /// <summary>
    /// Resolves an attach frame string to the scene object it names and rewrites frame, layer and
    /// side code through the ref parameters. In the wall branch, layer keeps its input value when
    /// no object is resolved, unless the side is TJ or DJ.
    /// </summary>
    void GetGoodsParam(Room room, ref string frame, ref int layer, ref string wf)
    {
        GameObject goposobj;
        if (frame.Contains("doorbox"))
        {
            // A "doorbox,X" frame keeps only X, so "doorbox,W3" becomes "W3", and it takes the
            // layer of the first child of that wall's doors object under housewalls. Any other
            // doorbox frame is looked up by name as it stands.
            if (frame.Contains("doorbox,"))
            {
                frame = frame.Split(',')[1];
                goposobj = DataManager.FindWallface(frame).gameObject;
                if (goposobj)
                {
                    layer = GameObject.Find(room.decorateplan.housewalls + frame + "/doors").transform.GetChild(0).gameObject.layer;
                }
            }
            else
            {
                goposobj = GameObject.Find(frame);
                layer = goposobj.layer;
            }
        }
        else
        {
            // A frame carrying a comma and a two-letter side code is split at its end: "W1,BK"
            // gives side "BK" and frame "W1", with the -3 also dropping the comma.
            if (frame.Contains(",FR") || frame.Contains(",BK") || frame.Contains(",TJ") || frame.Contains(",DJ"))
            {
                wf = frame.Substring(frame.Length - 2);
                frame = frame.Substring(0, frame.Length - 3);
            }
            // The remaining frame is mapped to a wall face id and looked up by name.
            frame = DataManager.GetWallfaceId(frame);
            goposobj = GameObject.Find(frame);
            // A match sitting directly under Walls in the Homes root is swapped for the object of
            // the same name under the plan's housewallfaces path.
            if (goposobj.transform.parent.name == "Walls" && goposobj.transform.root.name == "Homes")
            {
                goposobj = GameObject.Find(room.decorateplan.housewallfaces + frame);
            }
            // Under WallsSurfaces, a side code other than TJ and DJ selects the child named by the
            // lowercased code, so "FR" looks for "fr".
            if (goposobj.transform.parent.name == "WallsSurfaces" && wf != string.Empty && wf != "TJ" && wf != "DJ")
            {
                goposobj = goposobj.FindChild(wf.ToLower());
            }
            else if (goposobj.transform.parent.name == "WallsSurfaces" && wf == string.Empty)
            {
                // With no side code, the first room wall face whose wallid equals the object's
                // name supplies both the face object and the side code.
                foreach (WallFace fc in room.WallFaces)
                {
                    if (fc.wallid == goposobj.name)
                    {
                        goposobj = fc.faceobj;
                        wf = fc.facetype.ToString();
                        break;
                    }
                }
            }

            if (goposobj)
            {
                layer = goposobj.layer;
            }
            // TJ and DJ force layers 16 and 17, whatever object was found.
            if (wf == "TJ")
                layer = 16;
            else if (wf == "DJ")
                layer = 17;
        }
    }
}

/// <summary>
/// Creates the default decoration item of a room for the given goods
/// </summary>
public class DefaultCreator : IItemCreator
{
    public Room room;
    /// <summary>
    /// The goods to place. It may be null, and then Begin creates nothing.
    /// </summary>
    public Goods good;
    public void Begin()
    {
        DefauleDecorate(good);
    }

    /// <summary>
    /// Maps the goods id to a layer and attaches the item by that layer: 10 to a floor, 11 and 13
    /// to a doorbox, 12 to a wall surface, 16 and 17 to the room's first wall, and 14 to a ceiling.
    /// A mapped layer of 0 creates nothing.
    /// </summary>
    void DefauleDecorate(Goods good)
    {
        // GetDefaultGoods leaves a null entry where no default good has the name.
        if (good == null) return;
        int itemlayer = DecorateManager.LayerMaping(good.Id);
        if (itemlayer == 0) return;

        string wf = string.Empty;
        string attchname = good.AttachId;
        Vector3 pos = Vector3.zero;
        Vector3 angle = Vector3.zero;
        GameObject goattchobj = null;
        if(itemlayer == 10)
        {
            goattchobj = GameObject.Find(HouseType.House + "/Floor/floor_" + attchname);
            attchname = "floor_" + attchname;
            // In the default space, the floor goods path is replaced with a fixed material path.
            if (room.roomtype == RoomsType.DefaultSpace)
            {
                good.Path = "Re:Materials/floor";
            }
        }
        else if (itemlayer == 11 || itemlayer == 13)
        {
            goattchobj = GameObject.Find("doorbox_" + attchname);
            attchname = "doorbox_" + attchname;
            // The doorbox's world position is converted into plan coordinates, and its wall's
            // doorway is updated. This requires GameObject.Find to find the doorbox, and the
            // doorbox to sit under a WallItem.
            pos = room.decorateplan.InCaculateRealPos(goattchobj.transform.position);
            DecorateManager.UpdataCloseDoorway(goattchobj.GetComponentInParent<WallItem>().wall as WinDoorWall);
        }
        else if(itemlayer == 12)
        {
            // When a surfaces object exists, the layer becomes 104. Otherwise the room's wall
            // faces are searched, and because the loop does not stop at a match, the last face
            // with that wallid supplies the parent object and the side code.
            goattchobj = DataManager.GetSurfacesobj(attchname);
            if (goattchobj == null)
            {
                foreach (WallFace fc in room.WallFaces)
                {
                    if (fc.wallid == attchname)
                    {
                        goattchobj = fc.faceobj.transform.parent.gameObject;
                        wf = fc.facetype.ToString();
                    }
                }
            }
            else
            {
                itemlayer = 104;
            }
        }
        else if(itemlayer == 16 || itemlayer == 17)
        {
            // Layers 16 and 17 are not placed in YanTai, ChuFang or WeiShenJian rooms. Elsewhere
            // they attach to the first wall face's wall, which requires WallFaces to be non-empty,
            // with side TJ for 16 and DJ for 17.
            if (room.roomtype == RoomsType.YanTai || room.roomtype == RoomsType.ChuFang || room.roomtype == RoomsType.WeiShenJian)
                return;
            goattchobj = room.WallFaces[0].ownwall.wall;
            attchname = room.WallFaces[0].wallid;
            wf = itemlayer == 16 ? "TJ" : "DJ";
        }
        else if(itemlayer == 14)
        {
            goattchobj = GameObject.Find(HouseType.House + "/Ceiling/ceiling_" + attchname);
            attchname = "ceiling_" + attchname;
            // The ceiling item sits at the centre of the room's maxrectarea, raised to
            // HouseType.Height and then converted into plan coordinates.
            pos = room.maxrectarea._center;
            pos.y = HouseType.Height;
            pos = room.decorateplan.InCaculateRealPos(pos);
        }
        // Goods with ResType below 3 discard any position computed above and are placed at zero.
        if (good.ResType < 3)
        {
            pos = Vector3.zero;
        }
        DecoData decodata = new DecoData();
        // An empty item name makes CreateItem generate a fresh id, and a null Scale becomes
        // Vector3.one. 2 is this path's found mode.
        decodata.CreateItem(good.GoodsId, itemlayer, good.ResType, good.Path, string.Empty, attchname, wf, room.roomname, good.Size, good.Scale == null ? Vector3.one : (Vector3)good.Scale, pos, angle, Vector3.zero, good.StyleId, good.ModelConfig, good.SortId, string.Empty, string.Empty, 2);
        room.decorateplan.DecorateItemGenerator1(decodata, DecorateManager.GetGoodstype(good.ResType), true, false);
    }
}
public class FoundCreator : ItemCreator
{
    /// <summary>
    /// Screen position used to build the placement ray; it is refreshed when input ends or when a
    /// goods is placed at once.
    /// </summary>
    public Vector3 curmousepos;

    public override void Begin()
    {
        DragingModelToScene(obj);
    }

    /// <summary>
    /// MD and CK layers, and VR input, skip dragging and are placed at once. Otherwise a preview
    /// follows the pointer while the model loads, and two callbacks race: mouse-up sets isplaced
    /// and load completion sets isinstanced. Whichever finishes second places the model. The
    /// mouse-up path resets both flags, so the pending delayed load callback returns without
    /// placing a second time.
    /// </summary>
    public void DragingModelToScene(GoodsItem arg1)
    {
        InputManager.Instance.PickObjectClear();
        if (arg1.Layer == "MD"||arg1.Layer== "CK"||DataManager.IsVR())
        {
            curmousepos = InputPag.Instance.InputPosition();
            DragedModelToScene(arg1);
            return;
        }
        DecoData data = new DecoData();
        data.id = Common.SetID();
        data.itemlayer = LayerMask.NameToLayer(arg1.Layer);
        data.itemgoodsid = arg1.Id.ToString();
        data.itempath = arg1.Bundle;
        data.itemobjtype = arg1.ResType;
        data.itemconfig = arg1.ModelConfig;
        data.itemsize = arg1.Size;
        data.styleid = arg1.StyleId;
        data.sortid = arg1.SortId;

        DecorateManager.NewPickedObj newpk = new DecorateManager.NewPickedObj();

        bool isplaced = false;
        bool isinstanced = false;
        // Cleared here and set only when the load starts, so a release before that leaves no drag
        // marked active.
        DecorateManager.isdraging = false;
        //mouse up start cancel
        Common.Coroutine(1, () =>
        {
            // Waits for the left button to be released or for DM.isrelease to be raised; isrelease
            // cancels, clearing itself and the drag flag without placing anything.
            Common.Coroutine(() =>
            {
                return Input.GetMouseButtonUp(0) || Common.DM.isrelease;
            }, () =>
            {
                if (Common.DM.isrelease)
                {
                    Common.DM.isrelease = false;
                    DecorateManager.isdraging = false;
                    return;
                }
                isplaced = true;
                DecorateManager.isdraging = false;
                curmousepos = InputPag.Instance.InputPosition();
                // If the model has already arrived, the preview is destroyed, the flags are reset
                // and the model is placed at the release position.
                if (isinstanced)
                {
                    isplaced = false;
                    isinstanced = false;
                    newpk.Destroy(Vector3.zero);
                    if (DecorateManager.newobj)
                    {
                        DragedModelToScene(arg1);
                    }
                }
            });
        });
        DataManager.LoadResByDecoData(string.Empty, Common.CurPlan.planid, arg1.StyleId, (state, progress) =>
        {
            switch (state)
            {
                case DataLoadState.Start:
                    // Load start shows a preview at the current hit point and marks the drag
                    // active; the fail and readed states change nothing here.
                    newpk.PickTest(data, Common.DM.curhitpoint);
                    DecorateManager.isdraging = true;
                    break;
                case DataLoadState.Loading:
                    newpk.LoadingProgress(progress);
                    break;
                case DataLoadState.fail:
                    break;
                case DataLoadState.readed:
                    break;
            }
        }, (obj, path) =>
        {
            // The loaded object is published through DecorateManager.newobj, where
            // DragedModelToScene reads it.
            DecorateManager.newobj = obj;
            isinstanced = true;
            // After the delay the preview is replaced. If mouse-up has already reset isinstanced,
            // nothing more happens; if input has ended, the model is placed; otherwise the loaded
            // model follows the pointer through PickTest1, with isdraging turned off around the
            // call.
            Common.Coroutine(2, () =>
            {
                newpk.Destroy(Vector3.zero);
                newpk.StartCoordAxis();
                if (obj)
                {
                    if (!isinstanced) return;

                    if (isplaced)
                    {
                        DragedModelToScene(arg1);
                    }
                    else
                    {
                        DecorateManager.isdraging = false;
                        newpk.PickTest1(obj);
                        DecorateManager.isdraging = true;
                    }
                }
            });
            return false;
        });
    }

    /// <summary>
    /// Places the object in DecorateManager.newobj along a ray from curmousepos, or from the VR
    /// controller in VR. isfounded is true only while BeginDecorateItem runs. A result of "error"
    /// destroys the loaded object; otherwise the current input object is cleared, unless nothing
    /// was loaded or a copy is in progress.
    /// </summary>
    public void DragedModelToScene(GoodsItem goods)
    {
        var newobj = DecorateManager.newobj as GameObject;

        Common.DM.isfounded = true;
        Ray Test = Camera.main.ScreenPointToRay(curmousepos);
        if (DataManager.IsVR())
        {
            Test = ViveControllerInput.Instance.GetRaycast();
        }
        //begin decorating goods to the house
        string error = BeginDecorateItem(goods, Test);
        Common.DM.isfounded = false;
        Debug.Log(error);
        //if has a error
        if (error == "error")
        {
            DataManager.DestroyObj(DecorateManager.newobj, goods.StyleId);
            return;
        }
        
        if (newobj && !GameobjectManager.CopyProcess.IsCopyModel)
        {
            InputManager.Instance.curobj = null;
        }
    }
}
public class Found2DCreator : ItemCreator
{
    /// <summary>
    /// Supplied by the caller; the goods is placed straight along it, with no loading and no screen
    /// position involved.
    /// </summary>
    public Ray ray;

    public override void Begin()
    {
        BeginDecorateItem(obj, ray);
    }
}
public class CopyCreator : FoundCreator
{
    /// <summary>
    /// 1 copies obj at the pointer, and 2 copies goods offset by pos from the hit point; any other
    /// value does nothing.
    /// </summary>
    public int type;
    public GoodsItem goods;
    public Vector3 pos;
    public DecorateItem result;
    public override void Begin()
    {
        if (type == 1)
            CreateCopy(obj);
        else if (type == 2)
        {
            CreateCopy(goods, pos);
        }
    }

    /// <summary>
    /// copies the goods and renderer it right now
    /// </summary>
    /// <param name="arg1"></param>
    void CreateCopy(GoodsItem arg1)
    {
        // Builds DecoData for the copy. Goods with ResType up to 3 are placed at once along the
        // pointer ray; models are loaded first and placed from the load callback at the stored
        // pointer position.
        DecoData data = new DecoData();
        data.id = Common.SetID();
        data.itemlayer = LayerMask.NameToLayer(arg1.Layer);
        data.itemgoodsid = arg1.Id.ToString();
        data.itempath = arg1.Bundle;
        data.itemobjtype = arg1.ResType;
        data.itemconfig = arg1.ModelConfig;
        data.styleid = arg1.StyleId;
        data.sortid = arg1.SortId;
        curmousepos = InputPag.Instance.InputPosition();
        if (arg1.ResType <= 3)
        {
            Ray Test = Camera.main.ScreenPointToRay(InputPag.Instance.InputPosition());
            BeginDecorateItem(arg1, Test);
        }
        else
        {
            DataManager.LoadResByDecoData(arg1.Bundle, Common.CurPlan.planid, data, (obj, path) =>
            {
                DecorateManager.newobj = obj;
                DragedModelToScene(arg1);
                return false;
            });
        }
    }

    /// <summary>
    /// 复制物体
    /// </summary>
    /// <param name="goods"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    DecorateItem CreateCopy(GoodsItem goods, Vector3 pos)
    {
        // The raycast ignores layers 9 and 28. The copy lands at the hit point plus pos, so a hit
        // at (1,0,2) with pos (0.5,0,0) gives (1.5,0,2).
        GameObject inputobj = PickerManager.RayHit(Camera.main, ~((1 << 9) | (1 << 28)));
        Common.DM.curhitpoint = PickerManager.Hitpoint + pos;
        curmousepos = InputPag.Instance.InputPosition();
        DecorateItem newitem = DecorateItemCreator(goods, inputobj, false);
        // The room is looked up by the new item's room name, and result keeps the item the command
        // produced.
        result = DecorateCommandGenerator(newitem, null, Common.DM.roomsmanager.FindRoom(newitem.itemroomname), false).Decitem;
        return result;
    }
}
public class ReplaceCreator : ItemCreator
{
    /// <summary>
    /// 1 replaces the single item oldid, and 2 replaces every item carrying styleid; any other
    /// value does nothing.
    /// </summary>
    public int type;
    public GoodsItem goods;
    public Vector3 pos;
    public string oldid;
    public string styleid;

    public override void Begin()
    {
        if (type == 1)
        {
            ReplaceDecorateItem(obj, oldid);
        }
        else if (type == 2)
        {
            ReplaceDecorateItems(obj, styleid, oldid);
        }
    }
    /// <summary>
    /// 替换物体
    /// </summary>
    /// <param name="arg1"></param>
    /// <param name="oldid"></param>
    void ReplaceDecorateItem(GoodsItem arg1, string oldid)
    {
        // FindAItem must return an item for oldid, because its members are read below without a
        // check.
        DecorateManager.OldItem = Common.DM.FindAItem(oldid);
        // Models above ResType 3 take the old item's position; other types, such as materials,
        // and skirtings and cornices (one object round the room, at the plan's origin) take the
        // old item's room centre.
        if (arg1.ResType > 3 && !(DecorateManager.OldItem is WELDAREX.SkirtingItem))
        {
            Common.DM.curhitpoint = DecorateManager.OldItem.itemgameobj.Pos();
        }
        else
        {
            Common.DM.curhitpoint = DecorateManager.OldItem.decorateplan.room.roomcenter;
        }
        // When the old item's frame object is not yet set, it is found by name under the current
        // house; the new item is then created on it with the goods' layer.
        if (!DecorateManager.OldItem.itemframobj)
            DecorateManager.OldItem.itemframobj = Common.CurHouseobj.FindInChildren(DecorateManager.OldItem.itemframe);
        
        DecorateItemCreator(arg1, DecorateManager.OldItem.itemframobj, LayerMask.NameToLayer(arg1.Layer), true);
        // Texture items are not picked after replacement; any other new item is picked through
        // ManualBePicked.
        if (newitem == null) return;
        if(!(newitem is TextureItem))
            Common.Coroutine(newitem.ManualBePicked());
    }

    /// <summary>
    /// replaces every item of the given style and picks the one that replaced oldid
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="styleid"></param>
    /// <param name="oldid"></param>
    void ReplaceDecorateItems(GoodsItem obj, string styleid, string oldid)
    {
        // Ids are gathered into a comma-joined string before any replacement, so no replacement
        // runs while decorateitems is being enumerated. For example, items a and b give "a,b,",
        // whose empty last part is skipped.
        string oldids = string.Empty;
        DecorateItem newitem = null;
        foreach(Room room in Common.DM.roomsmanager.Rooms)
        {
            foreach(DecorateItem item in room.decorateplan.decorateitems)
            {
                if (item.Decodata.styleid == styleid)
                {
                    oldids += item.itemid + ",";
                }
            }
        } 

        foreach(string str in oldids.Split(','))
        {
            if (string.IsNullOrEmpty(str)) continue;
            ReplaceDecorateItem(obj, str);
            // After each replacement, the base newitem member is read. The item that replaced
            // oldid is kept and picked once more after all replacements, although each non-texture
            // replacement is also picked inside ReplaceDecorateItem.
            if (str == oldid)
            {
                newitem = this.newitem;
            }
        }
        if (newitem != null)
            Common.Coroutine(newitem.ManualBePicked());
    }
}
public class FittingCreator : ItemCreator
{
    /// <summary>
    /// Key passed to DataManager.GetFittingGoods to obtain the fitting's goods.
    /// </summary>
    public string item;
    public GameObject attch;
    public Room room;
    public DecorateItem result;

    public override void Begin()
    {
        CreateFitting(room, attch, item);
    }
    /// <summary>
    /// The fitting is created against attch, and the command also receives attch, whereas the copy
    /// and light creators pass null.
    /// </summary>
    DecorateItem CreateFitting(Room room, GameObject attch, string item)
    {
        GoodsItem goods = DataManager.GetFittingGoods(item);
        DecorateItem newitem = DecorateItemCreator(goods, attch, false);
        result = DecorateCommandGenerator(newitem, attch, room, false).Decitem;
        return result;
    }
}
public class VirtualLightCreator : ItemCreator
{
    public int type;
    /// <summary>
    /// Returns null when the raycast hits nothing or the hit lies in no usable room; otherwise it
    /// returns the new light's id, which Begin does not use.
    /// </summary>
    string CreateVirtualLight(int lighttype)
    {
        PickerManager.RayHit(Camera.main, ~((1 << 9) | (1 << 28)));
        if (!PickerManager.HitObj)
            return null;
        Common.DM.curhitpoint = PickerManager.Hitpoint;
        Room room = Common.DM.PointInRoom(PickerManager.Hitpoint);
        // Outside every room PointInRoom gives the outdoor space, which has no ceiling to hang from.
        if (room == null || room.roomtype == RoomsType.DefaultSpace)
            return null;
        // A goods is built in code: lighttype 0 loads a point light and any other value a spot
        // light. Id -1001 and the DD layer are fixed, the size is one and the parts list is empty.
        GoodsItem light = new GoodsItem();
        light.Id = -1001;
        light.Layer = "DD";
        light.ResType = 11;
        light.Bundle = lighttype == 0 ? "Re:Perfab/pointlight/point" : "Re:Perfab/spotlight/spot";
        light.Name = "virtuallight";
        light.Size = (IVector3)Vector3.one;
        light.Parts = new List<GoodsItem>();
        DecorateItem newitem = DecorateItemCreator(light, PickerManager.HitObj, false);
        return DecorateCommandGenerator(newitem, null, room, false).Decitem.itemid;
    }
    public override void Begin()
    {
        CreateVirtualLight(type);
    }
}
public class BatchCreator : IItemCreator
{
    private List<object> infos = new List<object>();
    public void Begin()
    {
    }
    public void CreateBatch()
    {
        foreach (var info in infos)
        {
        }
    }
}

/// <summary>
/// Because DecoData is a struct, assigning it copies every field, so DecorateBase.Decodata holds
/// its own copy. CreateItem changes only the variable it is called on.
/// </summary>
public struct DecoData
{
    public Vector3 itemsize;
    public Vector3 itemscale;
    public Vector3 itemangle;
    public Vector3 itemdir;
    public Vector3 relativepos;
    public string itempath;
    public string itemgoodsid;
    public string itemframe;
    public string itemwf;
    public string itemroomname;
    public string id;
    public int itemlayer;
    public int itemobjtype;
    public string styleid;
    public string itemconfig;
    public int sortid;
    public string fittingslist;
    public string param;
    public int foundmode;

    /// <summary>
    /// Sets every field from the arguments, storing _pos as relativepos and _attchname as
    /// itemframe. An empty or "default" name gets a fresh id from Common.SetID; any other name
    /// becomes the id.
    /// </summary>
    internal void CreateItem
        (string _goodid,
        int _layer,
        int _objtype,
        string _path,
        string _itemname,
        string _attchname,
        string _wf,
        string _roomname,
        Vector3 _size,
        Vector3 _scale,
        Vector3 _pos,
        Vector3 _angle,
        Vector3 _dir,
        string _styleid,
        string _modelconfig,
        int _sortid,
        string _fittingslist,
        string _param,
        int _foundmode)
    {
        //if no name then set a new name to keep different
        if (_itemname == string.Empty || _itemname == "default")
        {
            id = Common.SetID();
        }
        else
        {
            id = _itemname;
        }
        itemgoodsid = _goodid;
        itemlayer = _layer;
        itemobjtype = _objtype;
        itempath = _path;
        itemsize = _size;
        itemscale = _scale;
        itemangle = _angle;
        itemdir = _dir;
        relativepos = _pos;
        itemframe = _attchname;
        itemwf = _wf;
        itemroomname = _roomname;
        styleid = _styleid;
        itemconfig = _modelconfig;
        sortid = _sortid;//产品分类编号值
        fittingslist = _fittingslist;
        param = _param;
        foundmode = _foundmode;
    }
}
/// <summary>
/// Holds most DecoData fields as its own fields, alongside a full copy in Decodata.
/// </summary>
public class DecorateBase
{
    public Vector3 itemsize;
    public Vector3 itemscale;
    public Vector3 itemangle;
    public Vector3 itemdir;
    public Vector3 relativepos;
    public string itempath;
    public string itemgoodsid;
    public int itemlayer;
    public int itemobjtype;
    public string itemframe;
    public string itemwf;
    public string itemroomname;
    public string itemid;
    public string styleid;
    public string modelconfig;
    public DecoData Decodata = new DecoData();

    /// <summary>
    /// Copies data into Decodata and into the matching fields; id becomes itemid and itemconfig
    /// becomes modelconfig. sortid, fittingslist, param and foundmode are kept only inside
    /// Decodata.
    /// </summary>
    internal void InitData(DecoData data)
    {
        Decodata = data;
        itemid = data.id;
        itemgoodsid = data.itemgoodsid;
        itemlayer = data.itemlayer;
        itemobjtype = data.itemobjtype;
        itempath = data.itempath;
        itemsize = data.itemsize;
        itemscale = data.itemscale;
        itemangle = data.itemangle;
        itemdir = data.itemdir;
        relativepos = data.relativepos;
        itemframe = data.itemframe;
        itemwf = data.itemwf;
        itemroomname = data.itemroomname;
        styleid = data.styleid;
        this.modelconfig = data.itemconfig;
    }
}

public class FittingsItem : DecorateBase
{
    public FittingsItem() : base()
    {

    }
}
