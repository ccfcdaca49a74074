/*
 * Turns a goods item dropped under a ray into a placed decoration and an undoable command.
 * BeginDecorateItem sets the picker mask, ray-casts and stores the hit point in
 * Common.DM.curhitpoint. It then passes the hit object to DecorateItemCreator, which resolves
 * layer and attach object in GetLayer, builds and fills the item, and pushes a command onto the
 * current plan's command manager. InitItemData, GetInitPos and GetDir read that hit point and the
 * picker's hit normal, so the ray cast must come first.
 */
using WELDAREX.Extand;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class ItemCreator : IItemCreator
{
    public DecorateItem newitem;
    public GoodsItem obj;
    public virtual void Begin()
    {
    }
    public string BeginDecorateItem(GoodsItem arg1, Ray ray)
    {
        int layer = LayerMask.NameToLayer(arg1.Layer);
        if (layer == 0)
            return "error";
        PickerManager.LayerInit();
        int num = -1866464764;
        // For goods on layers 11, 13, 19 or 20, or with Ctrl held, the mask is the complement of
        // the constant. Otherwise bits 11 and 13 (2048 and 8192) are also cleared, so hits on
        // those layers are ignored.
        if (layer == 11 || layer == 13 || layer == 19 || layer == 20 || InputManager.IsCtrl)
            num = ~num;
        else
            num = ~(num | 2048 | 8192);
        PickerManager.LayerMask = num;
        PickerManager.RayHit(ray);
        Transform HitTram = PickerManager.HitTram;
        Common.DM.curhitpoint = PickerManager.Hitpoint;
        // No hit at all, or an outdoor floor hit by goods with ResType 3 or below, ends the drop
        // with "error".
        if (!HitTram || (HitTram.tag == "OutdoorFloor" && arg1.ResType <= 3))
            return "error";
        // The release still to come (the button held: a door dragged in, a picture dropped by a
        // click) is skipped; a drop made on the release, after the release was handled, or from a
        // button (a copy) leaves the next click alone.
        InputManager.Instance.tempforbit = Input.GetMouseButton(0) || DataManager.IsVR();
        return DecorateItemCreator(arg1, HitTram.gameObject, layer, false);
    }
    //进入创建的入口
    public string DecorateItemCreator(GoodsItem arg1, GameObject attchob, int goodslayer, bool replace)
    {
        newitem = DecorateItemCreator(arg1, attchob, replace);
        int itemlabelname = LayerMask.NameToLayer(arg1.Layer);
        // itemlabelname only picks the failure message. For ResType above 10, TJ, DJ and CL give
        // 12, YT gives 10 and CT gives 13. The message then uses layername entry itemlabelname -
        // 10, so YT shows entry 0.
        if (arg1.ResType > 10)
        {
            if (arg1.Layer == "TJ" || arg1.Layer == "DJ" || arg1.Layer == "CL")
                itemlabelname = 12;
            if (arg1.Layer == "YT")
                itemlabelname = 10;
            if (arg1.Layer == "CT")
                itemlabelname = 13;
        }

        if (newitem == null)
        {
            DataManager.ShowInfo(string.Format("请将该商品拖放到{0}上!", Common.DM.layername[itemlabelname - 10]));
            return "error";
        }
        // The result is "sucess" even when the command step pushes nothing.
        DecorateCommandGenerator(newitem, attchob, replace);
        return "sucess";
    }

    public DecorateItem DecorateItemCreator(GoodsItem goods, GameObject attchob, bool replace)
    {
        string wf = string.Empty;
        // GetLayer may replace both the attach object and the layer, so the factory and PreBuild
        // see the resolved values.
        int goodslayer = DecorateManager.LayerMaping(goods.Layer);
        GetLayer(goods, ref attchob, ref goodslayer, ref wf);
        var newitem = DecoratePlan.DecorateFactory(DecorateManager.GetGoodstype(goods.ResType), goodslayer);
        // PreBuild returning true rejects the drop, and the null result makes the caller show the
        // layer message.
        if(newitem.PreBuild(ref attchob, goodslayer))
            return null;
        InitItemData(goods, attchob, replace, goodslayer, wf, newitem);
        return newitem;
    }

    private void InitItemData(GoodsItem goods, GameObject attchob, bool replace, int goodslayer, string wf, DecorateItem item)
    {
        string roomname = Common.DM.PointInRoom(Common.DM.curhitpoint).roomname;
        DecoData data;
        data = new DecoData();
        if (goods.ResType > 3)
            item.fittingslist = DecorateManager.FittingProc(goods);
        item.itemframobj = attchob;
        // The record is filled before InitData and InitItemData. The timestamp gets a leading
        // semicolon, and relativepos is taken before GetInitPos replaces it below.
        data.CreateItem(goods.Id.ToString(), goodslayer, goods.ResType, goods.Bundle, string.Empty, attchob.name, wf, roomname, (Vector3)goods.Size, Vector3.one, item.relativepos, Vector3.zero, GetDir(replace), goods.StyleId, goods.ModelConfig, goods.SortId, item.fittingslist, ";" + DataManager.GetTimestamp(), 0);
        item.InitData(data);
        item.InitItemData(attchob, goodslayer, replace);
        if(!(item is TextureItem))
            item.relativepos = GetInitPos(attchob, item.itemroomname, replace, item.itemlayer);
    }
    //生成历史记录项
    public void DecorateCommandGenerator(DecorateItem item, GameObject attchob, bool replace)
    {
        Room room = Common.DM.roomsmanager.FindRoom(item.itemroomname);
        Command command = new Command();
        // With Ctrl held, an item on layer 12 with object type 3 or below that is not on a door
        // box is repeated on every wall face of the room. All copies are pushed as one macro
        // command.
        if (InputManager.IsCtrl && item.itemlayer == 12 && item.itemobjtype <= 3 && !attchob.name.Contains("doorbox"))
            command = BatchDecorate1(item, room);
        else
            command = DecorateCommandGenerator(item, attchob, room, replace);
        if (command == null)
            return;
        Common.GetPlan(Common.DM.housetype.houseid).commandmanager.OnPush(command);
        if (!DecorateManager.newobj)
            BundleProgressView.Show(Common.DM.curhitpoint, item.styleid);
    }

    private Command BatchDecorate1(DecorateItem item, Room room)
    {
        MacroCommand macro = new MacroCommand();
        foreach(WallFace wf in room.WallFaces)
        {
            // The item itself serves the wall it was dropped on, and clones serve the others.
            // Every copy, the original included, gets a fresh id and that wall's id, so four wall
            // faces give a macro of four commands.
            var tmpitem = new DecorateItem();
            if(item.itemframe != wf.ownwall.wpm.id)
                tmpitem = (DecorateItem)item.Clone();
            else
                tmpitem = item;
            tmpitem.itemid = Common.SetID();
            tmpitem.itemframe = wf.ownwall.wpm.id;
            macro.AddCommand(DecorateCommandGenerator(tmpitem, wf.ownwall.wall, room, false));
        }
        return macro;
    }
    //生成历史记录项
    public Command DecorateCommandGenerator(DecorateItem item, GameObject attchob, Room room, bool replace)
    {
        Command cd = room.decorateplan.DecorateItemGenerator2(item, true, replace);
        return cd;
    }

    public void GetLayer(GoodsItem goods, ref GameObject attchob, ref int layer, ref string wf)
    {
        wf = "bk";
        // For ResType 3 or below the layer comes from the hit object: floor 10, wall face or wall
        // item 12 (a wall item is swapped for its wall's bk child), ceiling 14, and door box 100
        // with a BaseItemComponent or 102 without. The structural-part check runs last, so its 104
        // wins, and wf then holds the hit object's name.
        if (goods.ResType <= 3)
        {
            if (attchob.name.Contains("floor"))
                layer = 10;
            else if (DecorateManager.IsWallFace(attchob) || attchob.GetComponent<WallItem>())
            {
                if (attchob.GetComponent<WallItem>())
                {
                    attchob = DecorateManager.FindObjForWall(attchob.name, 1).FindChild("bk");
                }
                layer = 12;
            }
            else if (attchob.name.Contains("ceiling"))
                layer = 14;
            else if (attchob.name.Contains("doorbox") || attchob.GetParentWithName("box"))
                layer = attchob.GetComponent<BaseItemComponent>() ? 100 : 102;//模型类型已经由Item判断了，这里先不判断
            
            var structuralpartid = HousePlanHelper.GetStructuralPartId(attchob.gameObject);
            if (structuralpartid != null)
            {
                wf = attchob.name;
                attchob = HousePlanHelper.GetStructuralPart(structuralpartid).gameObject;
                layer = 104;
            }
        }
        else
        {
            // For other goods, only a door-box hit on layer 19 changes the layer. The name
            // virtuallight gives 110, and the alias MBS or CBS, checked last, overrides either
            // with 121 or 122.
            if (attchob.name.Contains("doorbox") || attchob.GetParentWithName("box"))
            {
                if (attchob.layer == 19)
                    layer = attchob.GetComponent<BaseItemComponent>() ? 100 : 102;
            }
            if (goods.Name == "virtuallight")
            {
                layer = 110;
            }
            var aliasName = WebConfigHelper.GetCategoryAlias(goods.SortId);
            if (!string.IsNullOrEmpty(aliasName))
            {
                if(aliasName == "MBS")
                    layer = 121;
                if(aliasName == "CBS")
                    layer = 122;
            }
        }
    }

    public Vector3 GetInitPos(GameObject attchob, string roomid, bool replace, int layer)
    {
        // An unknown room gives Vector3.zero; otherwise the chosen point is converted by the
        // room's decorate plan.
        Room room = Common.DM.roomsmanager.FindRoom(roomid);
        if(room == null)
            return Vector3.zero;
        Vector3 point = Common.DM.curhitpoint;
        //因为吸顶灯要求的拖放角度不是90度拖放上去，hitnormal与其他家具的hitnormal没法统一，这里简化抛弃之
        point = layer == 11 ? attchob.transform.position : point;
        point = room.decorateplan.InCaculateRealPos(point);
        return point;
    }

    public Vector3 GetDir(bool isreplace)
    {
        // A replacement keeps the replaced item's direction, and a new item takes the picker's
        // last hit normal.
        if (isreplace == true) {
            return DecorateManager.OldItem.itemdir;
        }
        return PickerManager.Hitnormal;
    }
}
