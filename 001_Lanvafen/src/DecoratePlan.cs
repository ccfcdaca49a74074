/*
 * Keeps the decoration items of one room in a plan, and creates, replaces, saves and removes them.
 * DecorateFactory picks an item class from the asset type and layer, and ItemParameter gives the
 * item its data and frame object. The item is then wrapped in a create or replace command, which
 * the plan's command manager runs. Each item reports back through LoadFinished, and the
 * LoadsFinished coroutine waits until the loaded and failed counts reach the expected total before
 * it finishes the room. Records reach DataManager through WriteConfig, and removal runs
 * DeleteItem, asset unload, data deletion and list removal in that order. DefaultDecorateData
 * looks up default goods by name in the configured catalogue and builds the default set for a
 * room.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using WELDAREX.Extand;
using Lanvafen.MelvoVio.Models;
using System.Collections;
using DG.Tweening;
using WELDAREX;
public class DecoratePlan//存储一个房间中的装修物体信息
{
    /// <summary>
    /// AddItem adds to this list and RemoveFromList takes items out of it. DeleteItems walks it
    /// from the end because each deletion shrinks it.
    /// </summary>
    public List<DecorateItem> decorateitems = new List<DecorateItem>();//装修项
    public Room room;//方案对应的房间信息
    public GameObject Houseobj;//对应三维中房间的集合
    public HomePlan curplan;//方案
    public string planname;
    public string housewalls;//三维中墙的栏目名称
    public string housewallfaces;

    /// <summary>
    /// Running total of DecorateRotate steps. It is reset to 0 only when it lands exactly on 360 or
    /// -360.
    /// </summary>
    public float decorateangle;
    /// <summary>
    /// When true, LoadsFinished fills empty doorways with default doors or windows and runs the
    /// one-key obscured pass, then sets this back to false.
    /// </summary>
    public bool AKeyDecorate;
    public bool isread;//完成标准
    /// <summary>
    /// Counts items that could not be built, such as a null type in DecorateItemGenerator1.
    /// LoadsFinished adds this to loadedcound to decide when loading is done.
    /// </summary>
    public int errorcound;//错误方案
    /// <summary>
    /// Indexed by the integer value of a doorway's doortype in UpdateDoorway1. Indexes 0 to 3 hold
    /// door names and 10 to 13 hold window names.
    /// </summary>
    readonly string[] doorwintype = new string[] { "单开门", "双开门", "移门", "门洞", "", "", "", "", "","","普通窗", "落地窗", "飘窗", "窗洞" };//装修物品类型
    private AKeyDecorate ak;
    /// <summary>
    /// Raised by LoadFinished once per loaded item and reset to 0 by LoadsFinished.
    /// </summary>
    public int loadedcound;

    /// <summary>
    /// Static, so every plan instance shares it. ChangedPlan clears it around an action, while
    /// DeleteAItem(Action) and RemoveAItem set it.
    /// </summary>
    public static bool changplan = true;//改变方案
    public DecoratePlan()
    {

    }
    /// <summary>
    /// Captures the plan that is current when the object is built. LoadDelayProgress later compares
    /// planname with Common.CurPlan to see whether another plan has become current.
    /// </summary>
    public DecoratePlan(Room _room)
    {
        room = _room;
        planname = Common.CurPlan.planid;
        curplan = Common.CurPlan;
        Houseobj = curplan.housetype.HouseObj;
        // Scene path prefix that FindObjForWall uses when type is 0.
        housewalls = HouseType.House + "/Walls/";
        housewallfaces = "PlanRoot/" + planname + "/WallsSurfaces/";
    }
    /// <summary>
    /// 装修项工厂
    /// </summary>
    public static DecorateItem DecorateFactory(System.Type objtype, int layer)
    {
        // Two keys pick the class: Texture2D or Material means a surface asset, and anything else
        // means a model. The same layer gives a different class on each side; for example, layer
        // 10 gives FloortileItem for a texture but JiajuItem for a model. A null type returns
        // null. A layer with no branch falls through and returns the plain DecorateItem created
        // here.
        DecorateItem decorateitem = new DecorateItem();
        if (objtype == null)
        {
            return null;
        }
        if (objtype == typeof(Texture2D) || objtype == typeof(Material))
        {
            if (layer == 10)
            {
                decorateitem = new FloortileItem();
                return decorateitem;
            }
            if (layer == 12)
            {
                decorateitem = new WallpaperItem();
                return decorateitem;
            }
            if (layer == 14)
            {
                decorateitem = new HungCeiling();
                return decorateitem;
            }
            // Layers 100 and 102 both give DoorHeadItem. FindItemframobj tells them apart by
            // attaching layer 100 to the door box bottom and layer 102 to its top.
            if (layer == 100 || layer == 102)
            {
                decorateitem = new DoorHeadItem();
                return decorateitem;
            }
            if (layer == 104)
            {
                decorateitem = new SurfaceItem();
                return decorateitem;
            }
            if (layer == 200)
            {
                decorateitem = new NewSurfaceItem();
                return decorateitem;
            }
        }
        else//model
        {
            if (layer == 10)
            {
                decorateitem = new JiajuItem();
                return decorateitem;
            }
            if (layer == 11)
            {
                // Layers 11 and 13 both give WinDoorItem. _TestModifyPlan1 treats items on these
                // layers that have an empty frame as orphans.
                decorateitem = new WinDoorItem();
                return decorateitem;
            }
            if (layer == 12 || layer == 20)
            {
                decorateitem = new WalldecorItem();
                return decorateitem;
            }
            if (layer == 13)
            {
                decorateitem = new WinDoorItem();
                return decorateitem;
            }
            if (layer == 14)
            {
                decorateitem = new CeildecorItem();
                return decorateitem;
            }
            if (layer == 16)
            {
                decorateitem = new SkirtingItem();
                return decorateitem;
            }
            if (layer == 17)
            {
                decorateitem = new SkirtingItem();
                return decorateitem;
            }
            if (layer == 18)
            {
                decorateitem = new JiajuItem();
                return decorateitem;
            }
            if (layer == 19)
            {
                decorateitem = new WindowsillStone();
                return decorateitem;
            }
            if (layer == 22)
            {
                decorateitem = new GroupItem();
                return decorateitem;
            }
            if (layer == 110)
            {
                decorateitem = new VirlightItem();
                return decorateitem;
            }
            if (layer == 121 || layer == 122)
            {
                decorateitem = new DoorFittings();
                return decorateitem;
            }
        }
        return decorateitem;
    }

    /// <summary>
    /// 初始化装修项，加入管理器
    /// </summary>
    /// <param name="data">转换后的数据</param>
    /// <param name="type">模型类型</param>
    public Command DecorateItemGenerator1(DecoData data, System.Type type, bool write, bool replace)
    {

        // A null type cannot be built, so it is counted in errorcound. This keeps loadedcound plus
        // errorcound able to reach the total that LoadsFinished waits for.
        if (type == null)
        {
            errorcound++;
            return null;
        }

        DecorateItem ditem = DecorateFactory(type, data.itemlayer);
        // ItemParameter runs first so the item already has its data and this plan before
        // GetOldItem and the command see it.
        ItemParameter(data, ditem);
        DecorateItem olditem = GetOldItem(ditem, replace);
        Command itemCommand;

        // A replace command is used when a replaceable item found a predecessor, or whenever
        // replace is true. In the forced case, olditem is DecorateManager.OldItem for ordinary
        // items, and can be null for an IReplaceable that found none. Otherwise a create command
        // keyed by the item id is used.
        if ((ditem is IReplaceable && olditem != null) || replace)
            itemCommand = new ReplaceItemCommand(ObjBehaviour.Replace, ditem, olditem, null, write);
        else
            itemCommand = new CreateItemCommand(ObjBehaviour.Create, ditem, ditem.itemid, null, write);

        curplan.commandmanager.ExeBehavious(itemCommand);
        // CreateFittings is started as a coroutine through Common.Coroutine only after the command
        // has been executed.
        Common.Coroutine(ditem.CreateFittings());
        return itemCommand;
    }

    /// <summary>
    /// 初始化装修项，加入管理器
    /// </summary>
    public Command DecorateItemGenerator2(DecorateItem ditem, bool write, bool replace)
    {
        // Unlike DecorateItemGenerator1, the item arrives already built with its data, so only its
        // plan is set. No type check or error counting happens here.
        ditem.decorateplan = this;
        DecorateItem olditem = GetOldItem(ditem, replace);
        Command itemCommand;

        if ((ditem is IReplaceable && olditem != null) || replace)
            itemCommand = new ReplaceItemCommand(ObjBehaviour.Replace, ditem, olditem, null, write);
        else
            itemCommand = new CreateItemCommand(ObjBehaviour.Create, ditem, ditem.itemid, null, write);

        curplan.commandmanager.ExeBehavious(itemCommand);
        Common.Coroutine(ditem.CreateFittings());
        return itemCommand;
    }

    /// <summary>
    /// IReplaceable items pick their own predecessor. Other items use DecorateManager.OldItem only
    /// when replace is true, and otherwise have none.
    /// </summary>
    private DecorateItem GetOldItem(DecorateItem ditem, bool replace)
    {
        if (ditem is IReplaceable)
            return (ditem as IReplaceable).GetOldItem(ditem);
        else if (replace)
            return DecorateManager.OldItem;
        return null;
    }

    void ItemParameter(DecoData data, DecorateItem ditem)
    {
        ditem.InitData(data);
        ditem.decorateplan = this;
        // The frame object is looked up only when InitData left it unset. A destroyed Unity object
        // also tests false here.
        if (!ditem.itemframobj)
        {
            ditem.itemframobj = FindItemframobj(data);
        }
    }

    public GameObject FindItemframobj(DecoData data)
    {
        GameObject frameobj;
        // Door-box frames carry the door id as the second '_' segment. For example, frame
        // "doorbox_d12" gives "d12", which is looked up at PlanRoot/<planid>/DoorwayBoxs/d12/box.
        if (data.itemframe.Contains("doorbox"))
        {
            string doorid = data.itemframe.Split('_')[1];
            Transform doorbox = FindOtherObj(doorid, "box");
            // Layer 100 attaches to the box's "Buttom" child and layer 102 to the first child of
            // "Top". Other layers on a door box are searched by full frame name under the house's
            // Walls object.
            if (data.itemlayer == 100)
            {
                frameobj = doorbox.Find("Buttom").gameObject;
            }
            else if (data.itemlayer == 102)
            {
                frameobj = doorbox.Find("Top").GetChild(0).gameObject;
            }
            else
            {
                frameobj = FindObjInPlan("", "wall").FindInChildren(data.itemframe);
            }
        }
        else if (data.itemlayer == 14)
        {
            // Layer 14 frames use a scene-wide GameObject.Find, so itemframe is read as a name or
            // path over the whole scene, not under the house object.
            frameobj = GameObject.Find(data.itemframe);
        }
        else
        {
            frameobj = curplan.housetype.HouseObj.FindInChildren(data.itemframe);
        }
        return frameobj;
    }

    Transform FindOtherObj(string name, string type)
    {
        // Starts from the PlanRoot transform. Only the "box" type goes deeper; any other type
        // returns PlanRoot itself.
        Transform frameandother = GameObject.Find("PlanRoot/").transform;
        if (type == "box")
        {
            frameandother = frameandother.Find(curplan.planid + "/DoorwayBoxs/" + name + "/box");
        }
        return frameandother;
    }
    /// <summary>
    /// 为墙装修
    /// </summary>
    public GameObject FindObjForWall(string wallid, int type)
    {
        // Type 0 finds the wall by scene path under housewalls. Any other type asks DataManager
        // for the wall face with that id.
        if (type == 0)
        {
            return GameObject.Find(housewalls + wallid);
        }
        else
        {
            return DataManager.FindWallface(wallid).gameObject;
        }
    }

    /// <summary>
    /// 为门窗装修
    /// </summary>
    public GameObject FindObjInPlan(string name, string type)
    {
        // "wall" looks up a direct path under Walls, while "doorbox" searches all descendants of
        // Walls by name. Any other type returns null.
        if (type == "wall")
        {
            return Houseobj.FindChild("Walls/" + name);
        }
        else if (type == "doorbox")
        {
            return Houseobj.FindChild("Walls").FindInChildren(name);
        }
        return null;

    }

    /// <summary>
    /// 创建组合项
    /// </summary>
    internal DecorateItem CreateGroupItem(bool write)
    {
        // A model type with layer 22 makes the factory return a GroupItem. The item gets this plan
        // and room name but is not added to decorateitems here.
        DecorateItem ditem = DecorateFactory(typeof(GameObject), 22);
        ditem.decorateplan = this;
        ditem.itemroomname = room.roomname;
        return ditem;
    }


    /// <summary>
    /// 门窗替换
    /// </summary>
    public void UpdateDoorway1(int type, House.Wall.DoorWay doorway)
    {

        // Type 1 creates a default door or window for a doorway. Type 3 updates or removes the
        // existing item on a changed doorway. Type 2 and any other value do nothing inside the
        // switch, but the skirting refresh below still runs.
        switch (type)
        {
            case 1:
                // MDDoor and CDWin doorways get no default item.
                if (doorway.doortype == House.Wall.DoorType.MDDoor || doorway.doortype == House.Wall.DoorType.CDWin)
                {
                    break;
                }
                int index = (int)doorway.doortype;//原定：0单开门1双开门2移门3门洞
                //门窗：10普通窗11凸飘窗12落地窗
                Goods goods = DefaultDecorateData.GetDefaultGood(doorwintype[index]);
                // If the catalogue has no entry under the doortype's name, the name at index 0 is
                // used instead.
                if (goods == null)
                    goods = DefaultDecorateData.GetDefaultGood(doorwintype[0]);
                // Id is "MD" for door types below 10 and "CK" for window types. AttachId is the
                // second '_' segment of the doorway id, the same form FindItemframobj reads from
                // door-box frames.
                goods.Id = index < 10 ? "MD" : "CK";//门和窗
                goods.AttachId = doorway.doorwayid.Split('_')[1];
                CreatorManager.DecorateFactory(new DefaultCreator { room = room, good = goods });
                break;
            case 2:
                break;
            case 3:
                foreach (DecorateItem item in decorateitems)
                {
                    if (item.itemtype == ItemType.im_door || item.itemtype == ItemType.im_window)
                    {
                        string doorifo = doorway.doorwayid;
                        // An item belongs to this doorway when its game object's parent is named
                        // exactly as the doorway id.
                        if (item.itemgameobj.transform.parent.name == doorifo)
                        {
                            //清洗装修数据[门和窗扣除]
                            if (doorway.doortype == House.Wall.DoorType.MDDoor || doorway.doortype == House.Wall.DoorType.CDWin)
                            {
                                // Deleting removes the item from decorateitems, so the method
                                // returns at once rather than continue the foreach over a changed
                                // list. This also skips the skirting refresh below.
                                DeleteAItem(item,true);
                                return;
                            }
                            //改变门窗类型
                            (item as WinDoorItem).UpdateDoor(doorway);
                            doorway.Roomid = room.roomname;
                            // The updated item is stored with "save", which goes to
                            // DataManager.SaveAItem rather than WriteAItem.
                            WriteConfig(item, "save");
                        }
                    }
                }
                break;
            default:
                break;
        }
        // After the switch, only the first skirting item in the list is renewed; later skirting
        // items are left as they are.
        for (int i = 0; i < decorateitems.Count; i++)
        {
            if (decorateitems[i].itemtype == ItemType.im_skirting)
            {
                decorateitems[i].RenewDecorate();
                break;
            }
        }
    }

    /// <summary>增加装修项,不写xml</summary>
    public void AddItem(DecorateItem ditem, bool write)
    {
        // The item joins the list even when write is false. Only write true also records it
        // through WriteConfig with "write".
        decorateitems.Add(ditem);
        if (write)
        {
            WriteConfig(ditem, "write");
        }
    }
    public void WriteConfig(DecorateItem ditem, string type)
    {
        // Items without a game object store zero position and angle. Param joins itemwf and a
        // timestamp with ';', and Members holds the single fittingslist string from Decodata.
        Goods item = new Goods()
        {
            Id = ditem.itemid,
            GoodsId = ditem.itemgoodsid,
            RoomId = ditem.itemroomname,
            AttachId = ditem.itemframe,
            Position = (IVector3)(ditem.itemgameobj == null ? Vector3.zero : ditem.itempos),
            Angle = (IVector3)(ditem.itemgameobj == null ? Vector3.zero : ditem.itemgameobj.transform.localEulerAngles),
            Scale = (IVector3)ditem.itemscale,
            Size = (IVector3)ditem.itemsize,
            Path = ditem.itempath,
            Layer = ditem.itemlayer,
            ResType = ditem.itemobjtype,
            Param = ditem.itemwf + ";" + DataManager.GetTimestamp(),
            StyleId = ditem.Decodata.styleid,
            ModelConfig = ditem.Decodata.itemconfig,
            SortId = ditem.Decodata.sortid,
            Members = new List<string> { ditem.Decodata.fittingslist},
            ItemDir = (IVector3)ditem.itemdir
        };
        // "write" goes to WriteAItem and "save" to SaveAItem. Any other type string builds the
        // record but stores nothing.
        if (type == "write")
        {
            //写xml
            DataManager.WriteAItem(item);
        }
        if (type == "save")
        {
            DataManager.SaveAItem(item);
        }
    }

    /// <summary>成功加载一个装饰物回调</summary>
    public void LoadFinished(DecorateItem item)
    {
        // LoadsFinished polls this counter. The probe refresh and the menu event run once for each
        // finished item.
        loadedcound++;
        room.RefreshProbe(room.roomname);
        EventDispatcher.TriggerEvent(MyEventType.MenuCreatedItem, item.itemid);       
        Common.Coroutine(LoadDelayProgress(item));
    }



    /// <summary>
    /// Polls once per frame until loadedcound plus errorcound equals count exactly, with no
    /// timeout. For example, count 5 with four loads and one null-type error ends the wait.
    /// </summary>
    public IEnumerator LoadsFinished(int count)
    {
        while (loadedcound + errorcound != count)
        {
            yield return null;
        }
        if (loadedcound + errorcound == count)
        {
            // Resetting the counters and isread lets the same plan object be loaded again with a
            // fresh count.
            Common.DM.LoadedCound--;
            errorcound = 0;
            isread = false;
            loadedcound = 0;
            
            // Group items stored for this room are initialised only after every single item has
            // reported in, each with this plan attached.
            var gitems = DataManager.GetGroupItem(room.roomname);
            if (gitems!=null)
            {
                foreach (var item in gitems)
                {
                    if (item!=null)
                    {
                        item.decorateplan = this;
                        item.InitItem(null, Vector3.zero, false, Vector3.zero);
                    }
                }
            }
            if (AKeyDecorate)
            {
                foreach (WallFace wf in room.WallFaces)
                {
                    // Each wall face's owner wall is cast to WinDoorWall. Doorways whose box has
                    // no "door" child get a default item through UpdateDoorway1 type 1.
                    foreach (var item in (wf.ownwall as House.Wall.WinDoorWall).doors)
                    { 
                        if(item.doorwinbox.FindChild("door")==null)
                            UpdateDoorway1(1, item);
                    }
                }

                // The flag is cleared before the obscured pass, so these one-key steps run once
                // per load.
                AKeyDecorate = false;
                AKeyObscuredProc();
            }

            // The probe is refreshed a second time one second after loading completes.
            yield return new WaitForSeconds(1);
            room.RefreshProbe(room.roomname);
        }
        else
        {
            Debug.Log("方案加载错误!");
        }
    }

    IEnumerator LoadDelayProgress(DecorateItem item)//修改自动刷新时，高亮物体引起[延迟一帧]
    {
        DecorateItem ditem = item;
        // Waits two frames before it checks the plan state.
        yield return null;
        yield return null;
        // If another plan is now current, or this house sits at z 1000, items with itemtype 3 or
        // more that are still below z 500 are moved 1000 along z to match the house offset.
        if (planname != Common.CurPlan.planid || Houseobj.transform.position.z == 1000)
        {
            if ((int)item.itemtype >= 3)
            {
                if (ditem.itemgameobj.transform.position.z < 500)
                {
                    ditem.itemgameobj.transform.position += new Vector3(0, 0, 1000f);
                }
            }
        }
    }

    /// <summary>
    /// 将物体保存到local
    /// </summary>
    public void SaveParam(DecorateItem deitem)
    {
        if (deitem.itemtype == ItemType.im_jiaju || deitem.itemtype == ItemType.im_ceiling)
        {
            string roomid = deitem.itemroomname;
        }
        // For items with itemtype 3 or more that are in this plan, the world position is turned
        // into a room-relative one by InCaculateRealPos before saving. Lower types keep itempos
        // unchanged.
        if ((int)deitem.itemtype >= 3)
        {
            if (decorateitems.Contains(deitem))
            {
                //转换成相对位置
                deitem.itempos = InCaculateRealPos(deitem.itemgameobj.Pos());
            }
        }

        WriteConfig(deitem, "save");
    }

    internal void SaveGroupItem(GroupItem ditem)
    {
        // The group item is added to the list without WriteConfig; its record goes through
        // DataManager.SaveGroupItem instead.
        AddItem(ditem, false);
        DataManager.SaveGroupItem(ditem);
    }

    internal void DefauleSurface(string roomid, string id, int v)
    {
        // v 0 creates a default wall-surface good tagged "QM" and attached to id. v 1 finds the
        // face named id under House/Faces and deletes the item held by its BaseItemComponent. Any
        // other v does nothing.
        if (v == 0)
        {
            Goods good = DefaultDecorateData.GetDefaultGood("墙面", "QM", roomid, id);
            CreatorManager.DecorateFactory(new DefaultCreator { room = room, good = good });
        }
        else if (v == 1)
        {
            DecorateItem item = GameObject.Find(HouseType.House + "/Faces/").FindChild(id).GetComponent<BaseItemComponent>().decitem;
            DeleteAItem(item,true);
        }
    }
    /// <summary>根据Id查找装修项</summary>
    public DecorateItem FindAItem(string name)
    {
        // Returns the first item with that id, or null.
        return decorateitems.Find(m => m.itemid == name);
    }
    /// <summary>改变装修项所在房间</summary>
    public void ChangeItemRoom(DecorateItem item)
    {
        // Moves the item into this room. Its frame and wall-face ids are cleared, then replaced by
        // the picker's hit object when there is one.
        item.itemroomname = room.roomname;
        item.decorateplan = this;
        item.itemframe = string.Empty;
        item.itemwf = string.Empty;
        if (PickerManager.HitObj)
        {
            item.itemframobj = PickerManager.HitObj;
            item.itemframe = PickerManager.HitObj.name;
        }
        if (item is ITransableItem)
        {
            // Only ITransableItem items are reparented under the room transform. AddItem with
            // write true then stores a new record for the item.
            item.itemgameobj.transform.parent = room.room.transform;
        }
        AddItem(item, true);
    }

    public void DecorateRotate()
    {
        // With a step of 90, the angle goes 90, 180, 270, 360 and then resets to 0. The check is
        // exact equality, so a step that never lands on ±360 is never reset. Every item rotates
        // before the reset check.
        decorateangle += Global.DecorateTowardAngle;
        foreach (DecorateItem item in decorateitems)
        {
            item.DecorateRotate();
        }
        if (decorateangle == 360 || decorateangle == -360)
        {
            decorateangle = 0;
        }
    }

    /// <summary>改变方案之前执行。避免方案改变时执行改变方案操作</summary>
    public void ChangedPlan(Action act)
    {
        // The shared flag is false while act runs and is then set to true whatever it was before.
        // If act throws, the flag stays false.
        changplan = false;
        act();
        changplan = true;
    }

    public void GetDoors(House.Wall.WinDoorWall ownwall, out List<House.Wall.DoorWay> doors)
    {
        bool exitdoor = false;
        var walls = new List<House.Wall.WinDoorWall>();
        walls.Add(ownwall);
        foreach (var id in ownwall.closewallids)
        {
            // Walls joined to ownwall are fetched from the plan named planname, which need not be
            // the current plan.
            walls.Add(Common.GetPlan(planname).housetype.FindWall(id) as House.Wall.WinDoorWall);
        }
        foreach (var wall in walls)
        {
            // Doors are collected only if at least one gathered wall is of type WallDoor;
            // otherwise the out list stays empty.
            if (wall.walltype == House.Wall.WinDoorType.WallDoor)
                exitdoor = true;
        }
        doors = new List<House.Wall.DoorWay>();
        if (exitdoor)
        {
            foreach (var wall in walls)
            {
                foreach (var door in wall.doors)
                {
                    // From any gathered wall, only door types (doortype below 10) that lie on
                    // ownwall's mside side are kept.
                    if ((int)door.doortype < 10 && DecorateManager.IsBelongToWall(door.doorpos, ownwall.mside))
                        doors.Add(door);
                }
            }
        }
    }

    private void AKeyObscuredProc()
    {
        // The AKeyDecorate helper is created on first use and reused on later calls.
        if (ak == null)
            ak = new AKeyDecorate(room);
        ak.AKeyObscuredProc(0);
    }

    void _TestModifyPlan()
    {
        // Removes duplicate items with itemtype below 3 that share a frame. For each such item,
        // every type-below-3 item on its frame is gathered, the last one found is kept and the
        // rest are queued. For example, A, B and C on one frame keep C, and A and B are removed
        // from the list and from DataManager. DeleteItem is not called on them.
        string name = string.Empty;
        DecorateItem same = null;
        var delitems = new List<DecorateItem>(); ;
        var ids = new List<string>(); ;
        foreach (DecorateItem item1 in decorateitems)
        {
            if ((int)item1.itemtype >= 3)
                continue;

            var items = new List<DecorateItem>(); ;
            var idstemp = new List<string>(); ;
            foreach (DecorateItem item2 in decorateitems)
            {
                if ((int)item2.itemtype < 3 && item1.itemframe == item2.itemframe)
                {
                    idstemp.Add(item2.itemid);
                    items.Add(item2);
                    name = item2.itemid;
                    same = item2;
                }
            }
            if (idstemp.Count != 0)
            {
                if (items.Contains(same))
                {
                    items.Remove(same);
                }
                if (idstemp.Contains(name))
                {
                    idstemp.Remove(name);
                }
                if (item1.itemframe == "floor_keqpe6cq")
                {
                    Debug.Log(idstemp.Count + ",,," + idstemp[0]);
                    Debug.Log(items.Count + ",,," + items[0].itemid);
                }

                delitems.AddRange(items);
                ids.AddRange(idstemp);
                items.Clear();
                idstemp.Clear();
            }
        }
        // Removal waits until both loops end, because changing decorateitems during its foreach
        // would throw.
        foreach (var item in delitems)
        {
            if(item!=null)
            {
                decorateitems.Remove(item);
                DataManager.DeleteAItem(item.itemid);
            }
        }
        delitems.Clear();        
    }

    void _TestModifyPlan1()
    {
        // Works like _TestModifyPlan, but items must also match itemtype and items already queued
        // are skipped. Any item on layer 11 or 13 with an empty frame is queued as an orphan.
        // Queued items leave the list and DataManager without DeleteItem being called.
        DecorateItem same = null;
        var delitems = new List<DecorateItem>(); ;        
        foreach (DecorateItem item1 in decorateitems)
        {
            var items = new List<DecorateItem>(); ;
            foreach (DecorateItem item2 in decorateitems)
            {
                if ((int)item1.itemtype < 3 && item2.itemtype==item1.itemtype && item1.itemframe == item2.itemframe && !delitems.Contains(item2))
                {
                    items.Add(item2);
                    same = item2;
                }

                //孤立
                if (item2.itemlayer == 11 || item2.itemlayer == 13)
                {
                    if (string.IsNullOrEmpty(item2.itemframe))
                    {
                        delitems.Add(item2);
                    }
                }
            }
            if (items.Count != 0)
            {
                if (items.Contains(same))
                {
                    items.Remove(same);
                }

                delitems.AddRange(items);
                items.Clear();
            }
        }
        foreach (var item in delitems)
        {
            if (item != null)
            {
                decorateitems.Remove(item);
                DataManager.DeleteAItem(item.itemid);
            }
        }
        delitems.Clear();
    }

    /// <summary>
    /// 删除产生装修的方案
    /// </summary>
    public void DeleteItems()
    {
        // Walks backwards because each DeleteAItem removes its item, and that would shift entries
        // not yet visited.
        for (int i = decorateitems.Count - 1; i >= 0; i--)
        {
            DecorateItem item = decorateitems[i];
            DeleteAItem(item, true);
        }
        // Clear also drops the items RemoveFromPlan keeps, such as im_normal items in a
        // DefaultSpace room.
        decorateitems.Clear();
        //屏蔽解决暂停时探针消失
        if (!room.isdeleteroom && room.RefreshProbe != null)
            room.RefreshProbe(room.roomname);
    }

    /// <summary>
    /// 删除单个物体
    /// </summary>
    public void DeleteAItem(DecorateItem ditem, bool ischanged)
    {
        // The menu event fires first, then DeleteItem, then RemoveAItem, which unloads style
        // assets and removes the data.
        EventDispatcher.TriggerEvent(MyEventType.MenuDeleteItem, ditem.itemid);
        ditem.DeleteItem();
        RemoveAItem(ditem, ischanged);
    }

    public void DeleteAItem(Action<object> Func)
    {
        // Sets the flag to true for Func and leaves it false afterwards, the reverse of
        // ChangedPlan. Func is always given null.
        changplan = true;
        Func(null);
        changplan = false;
    }

    /// <summary>
    /// 删除空地中不能随机删除的物体，比如门窗
    /// </summary>
    public void DeleteAItem(DecorateItem ditem)
    {
        // Skips the menu event and the asset unload, but the RemoveFromPlan guards still apply.
        ditem.DeleteItem();
        RemoveFromPlan(ditem);
    }

    /// <summary>
    /// 从方案中删除物体
    /// </summary>
    public void RemoveAItem(DecorateItem ditem, bool ischange)
    {
        // The shared flag keeps the value of ischange after this call returns.
        changplan = ischange;
        UnloadByStyleid(ditem);
        RemoveFromPlan(ditem);
    }

    public void RemoveFromPlan(DecorateItem ditem)
    {
        // Null items and items not in this plan are ignored. In a DefaultSpace room, im_normal
        // items also keep their data and their list entry.
        if (ditem == null || !decorateitems.Contains(ditem))
            return;

        if (room.roomtype == RoomsType.DefaultSpace && ditem.itemtype == ItemType.im_normal)
            return;
        // The stored data and any attached light are removed before the list entry.
        RemoveAData(ditem);
        RemoveFromList(ditem);
    }

    public void RemoveFromList(DecorateItem ditem)
    {
        decorateitems.Remove(ditem);
        room.RefreshProbe(room.roomname);
        ditem = null;
    }

    private void UnloadByStyleid(DecorateItem ditem)
    {
        if (ditem != null)
            AssetHelper.UnLoad(planname, ditem.styleid);
    }

    void RemoveAData(DecorateItem ditem)
    {
        DataManager.DeleteAItem(ditem.itemid);
        if (ditem.itemlight != null)
            ditem.itemlight.DeleteLight();
    }
    /// <summary>
    /// 反求物体相对于boundingbox的位置
    /// </summary>
    public Vector3 InCaculateRealPos(Vector3 position)//y维度沿用
    {
        // Converts only when the data Version is above 1. y is kept as given, while x and z are
        // made relative to the center and size of the room's largest rectangle by
        // Common.InCaculateRealPos. At Version 1 or below it returns Vector3.one whatever the
        // input.
        if (DataManager.Version > 1f)
        {
            float temp = position.y;
            position = Common.InCaculateRealPos(position, room.maxrectarea._center, room.maxrectarea._size);
            position.y = temp;
            return position;
        }
        else
            return Vector3.one;
    }

    public void UpdateVersionData()
    {
        // Treats each stored Position as relative to the room center in half-size units. It scales
        // by half the room size with Mul, adds the room center, converts the result with
        // InCaculateRealPos and saves it by id.
        var goods = (List<Goods>)DataManager.GetData("GetRoomItems", room.roomname);
        for (int i = 0; i < goods.Count; i++)
        {
            var v4s = (Vector3)goods[i].Position;
            v4s = v4s.Mul(room.roomsize *0.5f);
            v4s = room.roomcenter + v4s;
            v4s = InCaculateRealPos(v4s);
            DataManager.SaveItem(goods[i].Id, v4s);
        }
    }

    /// <summary>
    /// 反求物体相对于某个面的坐标
    /// </summary>
    public Vector3 InCaculateRealWallPos(Vector3 v3, WallFace wf)
    {
        Vector3 pos;
        pos = new Vector3();
        // Faces with a normal along x take the horizontal offset along z, faces along z take it
        // along x, and other faces give zero. The offset is divided by half the face width and the
        // height by the full height. For example, normal (1,0,0), v3 (5,1.2,3), facecenter.z 1 and
        // facesize (4,2.4,0.2) give (1,0.5,0).
        if ((Mathf.Abs(wf.Normal.x)).NumCorrection() == 1)
        {
            pos = new Vector3(v3.z - wf.facecenter.z, v3.y, 0);
        }
        else if ((Mathf.Abs(wf.Normal.z)).NumCorrection() == 1)
        {
            pos = new Vector3(v3.x - wf.facecenter.x, v3.y, 0);
        }
        else
        {
        }
        return new Vector3(pos.x / (wf.facesize.x * 0.5f), pos.y / wf.facesize.y, pos.z / (wf.facesize.z * 0.5f));
    }

    public void SetRoom(Room ro)
    {
        room = ro;
    }

    public void Destroyob()
    {
        // Only empties the list; items are not deleted and their records stay untouched.
        decorateitems.Clear();
    }

    /// <summary>查找同一位置的其他门窗</summary>
    private DecorateItem FindCurItem(DecorateItem ditem, bool write)
    {
        // Only when write is true, returns the first other door or window with the same frame and
        // type but a different id; otherwise null.
        if (write)
        {
            foreach (var item in decorateitems)
            {
                if (item.itemframe == ditem.itemframe && item.itemtype == ditem.itemtype)
                {
                    if (item.itemtype == ItemType.im_door || item.itemtype == ItemType.im_window)
                    {
                        if (item.itemid != ditem.itemid)
                        {
                            return item as DecorateItem;
                        }
                        else continue;
                    }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// 查找墙纸
    /// </summary>
    DecorateItem GetItem(System.Type type, string pram)
    {
        for (int i = 0; i < decorateitems.Count; i++)
        {
            // Only a Texture2D type can match; it returns the first item whose frame equals pram.
            if (type == typeof(Texture2D))
            {
                if (decorateitems[i].itemframe == (pram))
                    return decorateitems[i];
            }
        }
        return null;
    }

    private float GetAngle(Vector3 v1, Vector3 v2)
    {
        // Mathf.Rad2Deg converts radians to degrees. The sign becomes negative when the cross product
        // points up (+y). Zero-length vectors give NaN.
        float angle = Mathf.Acos(Vector3.Dot(v1, v2) / (v1.magnitude * v2.magnitude)) * Mathf.Rad2Deg;
        if (Vector3.Cross(v1, v2).y > 0)
            angle *= -1;
        return angle;
    }
}

class DefaultDecorateData
{
    private static bool isdefaulthousetype;
    /// <summary>
    /// Reading is one-shot: a true value is returned once and cleared, so the next read gives false
    /// until it is set again. For example, after setting true, the first read is true and the
    /// second is false.
    /// </summary>
    public static bool Isdefaulthousetype
    {
        get
        {
            bool temp = isdefaulthousetype;
            if (isdefaulthousetype)
            {
                isdefaulthousetype = false;
            }
            return temp;
        }
        set
        {
            isdefaulthousetype = value;
        }
    }
    internal static string GetDefaultPath(string name)
    {
        // Catalogue names are trimmed before comparison, but the argument is not.
        return ConfigHelper.Category.DefaultGoods.Find(gl => gl.Name.Trim() == name).Bundle;
    }
    internal static GoodsItem GetDefaultGoodsItem(string name)
    {
        return ConfigHelper.Category.DefaultGoods.Find(gl => gl.Name.Trim() == name);
    }
    internal static Goods GetDefaultGood(string name)
    {
        // Returns null when no entry matches. Id, RoomId and AttachId are left for the caller, and
        // UpdateDoorway1 fills Id and AttachId.
        var gl = ConfigHelper.Category.DefaultGoods.Find(g => g.Name.Trim() == name);
        if (gl == null)
            return null;

        var goods = new Goods
        {
            GoodsId = gl.Id.ToString(),
            Path = gl.Bundle,
            Size = gl.Size,
            Layer = LayerMask.NameToLayer(gl.Layer),
            ResType = gl.ResType,
            StyleId = gl.StyleId,
            ModelConfig = gl.ModelConfig,
            SortId = gl.SortId
        };
        return goods;
    }
    internal static Goods GetDefaultGood(string name, string layer, string roomid, string attchid)
    {
        var gl = ConfigHelper.Category.DefaultGoods.Find(g => g.Name.Trim() == name);
        if (gl == null)
            return null;

        // Same as the one-argument overload, but Id carries the tag the caller passes, such as
        // "QM", "DM", "DD", "TJ", "DJ", "MD" or "CK".
        var goods = new Goods
        {
            Id = layer,
            RoomId = roomid,
            AttachId = attchid,
            GoodsId = gl.Id.ToString(),
            Path = gl.Bundle,
            Size = gl.Size,
            Layer = LayerMask.NameToLayer(gl.Layer),
            ResType = gl.ResType,
            StyleId = gl.StyleId,
            ModelConfig = gl.ModelConfig,
            SortId = gl.SortId
        };
        return goods;
    }
    internal static List<Goods> GetDefaultGoods(Room room)
    {
        // Builds one wall good per wall id, one floor good tagged "DM", the ceiling, light and two
        // line goods unless the room is "空地", then doors, windows and extra surfaces. A name
        // missing from the catalogue adds a null entry.
        var list = new List<Goods>();
        var roomid = room.roomname;
        var roomname = string.Empty;

        // DefaultSpace rooms use the fixed name "空地" instead of a DataManager lookup, and
        // GetRoomName and GetWallName then see that name.
        if (room.roomtype == RoomsType.DefaultSpace)
        {
            roomname = "空地";
        }
        else
        {
            roomname = DataManager.FindRoom(roomid).Name;
        }
        foreach (var wallid in room.WallIds)
        {
            list.Add(GetDefaultGood(GetWallName(roomname), "QM", roomid, wallid));
        }
        list.Add(GetDefaultGood(GetRoomName(roomname), "DM", roomid, roomid));
        if (roomname != "空地")
        {
            list.Add(GetDefaultGood("天花板", "DD", roomid, roomid));
            list.Add(GetDefaultGood("灯饰", "DD", roomid, roomid));
            list.Add(GetDefaultGood("踢脚线", "TJ", roomid, roomid));
            list.Add(GetDefaultGood("顶角线", "DJ", roomid, roomid));
        }

        foreach (var wf in room.WallFaces)
        {
            foreach (var door in (wf.ownwall as House.Wall.WinDoorWall).doors)
            {
                var index = (int)door.doortype;
                // Doortype 3 and 13 are skipped. The rest are named by DoorwayType's ToString, so
                // catalogue names must equal the enum member names.
                if (index == 3 || index == 13)
                    continue;

                list.Add(GetDefaultGood(((DoorwayType)index).ToString(), index<10?"MD":"CK", roomid, door.doorwayid.Split('_')[1]));
            }
        }
        foreach (var face in DataManager.GetSurfaces(roomid))
        {
            // Extra surfaces call GetWallName with an empty name, which gives plain "墙面".
            list.Add(GetDefaultGood(GetWallName(string.Empty), "QM", roomid, face.name));
        }
        return list;
    }

    static internal string GetRoomName(string roomname)
    {
        // Known names are kept, any other name becomes "卧室", and "客餐厅" becomes "客厅". For example,
        // "书房" becomes "卧室".
        var rooms = new List<string> { "卫生间", "阳台", "厨房", "餐厅", "客厅", "客餐厅", "空地" };
        if (!rooms.Contains(roomname))
        {
            roomname = "卧室";
        }
        if (roomname == "客餐厅")
        {
            roomname = "客厅";
        }
        return roomname;
    }
    static internal string GetWallName(string roomName)
    {
        var walldefaultname = "墙面";
        // Order matters: "厨房" contains "房", so this branch first sets "卧室墙面" and the next one then
        // overrides it with "厨房墙面". "主卧" gives "卧室墙面", and an empty name gives "墙面".
        if (roomName.Contains("房") || roomName.Contains("卧"))
        {
            walldefaultname = "卧室墙面";
        }
        if (roomName == "卫生间" || roomName == "阳台" || roomName == "厨房")
        {
            walldefaultname = roomName + "墙面";
        }
        return walldefaultname;
    }
}
