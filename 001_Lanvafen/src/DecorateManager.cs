/*
 * DecorateManager furnishes the rooms of a house plan. Most of its actions build a creator object
 * (default, read, found, copy, replace, fitting or virtual light), fill in the room, goods, ray or
 * ids that creator needs, and pass it to CreatorManager.DecorateFactory. Items, rooms and doorways
 * are found by linear search over roomsmanager.Rooms, each room's decorateplan.decorateitems, or
 * housetype.walls. The instance methods that use housetype or roomsmanager need the two-argument
 * constructor, because the default constructor leaves both null. Static helpers map layer names,
 * goods types and older room coordinates, and the menu entry points reach the live manager through
 * Common.DM and Common.CurPlan. The nested NewPickedObj manages a temporary box shown while a
 * picked model loads.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using House.Wall;
using WELDAREX.Extand;

public class DecorateManager
{
    public static UnityEngine.Object newobj;

    /// <summary>
    /// Static, so this value is shared by every DecorateManager instance rather than held per plan.
    /// </summary>
    public static DecorateItem OldItem = null;

    public static bool AKeyDecorate = false;

    public static bool isdraging = false;

    /// <summary>
    /// IEStartDecorate resets this to 0 and adds one for each room that is read back from saved
    /// data; rooms that get default goods are not counted.
    /// </summary>
    public int LoadedCound;

    public static bool IsreplaceModel = false;

    /// <summary>
    /// Twelve entries, with empty strings at indices 5 and 11; LayerMaping returns 0 for an empty
    /// name instead of calling LayerMask.NameToLayer.
    /// </summary>
    public string[] layername =
    {"地面","门洞", "墙面", "窗框", "天花板", string.Empty, "顶角线", "踢脚线","阳台","窗台","窗帘",string.Empty
    };

    public bool isreadconfig = false;

    public bool isrelease = false;

    public bool isfounded = false;

    public Vector3 curhitpoint;

    /// <summary>
    /// Supplies walls, the house root object and the storey height to FindWall, GetRoomname,
    /// FindADoorWay and DragSide.
    /// </summary>
    public HouseType housetype;

    public RoomsManager roomsmanager;

    public DecorateItem newitem;

    Vector3 curmousepos;

    public DecorateManager()
    {
    }

    /// <summary>
    /// Use this constructor for any instance that decorates or looks up rooms, since both
    /// references are read without null checks.
    /// </summary>
    public DecorateManager(HouseType ht, RoomsManager rm)
    {
        housetype = ht;
        roomsmanager = rm;
    }

    //使用默认布置
    public IEnumerator IEStartDecorate()
    {
        // Rooms flagged Isfirst get their default goods at once, with no yield. Every other room
        // waits one frame before its ReadCreator runs, so saved rooms are read one per frame.
        // Clearing Isfirst afterwards means a later pass reads the room instead of adding defaults
        // again.
        this.LoadedCound = 0;
        foreach (var room in roomsmanager.Rooms)
        {
            if (room.Isfirst)
            {
                var goods = DefaultDecorateData.GetDefaultGoods(room);
                foreach (var good in goods)
                {
                    CreatorManager.DecorateFactory(new DefaultCreator() { room = room, good = good });
                }
            }
            else
            {
                yield return null;
                this.LoadedCound++;
                CreatorManager.DecorateFactory(new ReadCreator() { room = room });
            }
            room.Isfirst = false;
        }
    }

    //1键靠边布置
    public void OneKeyDecorate(string roomid, float version, Vector2 roomsize)
    {
        Debug.Log("OneKey: " + roomid);
        // The room is looked up by id and given its one-key layout first. The ReadCreator is then
        // queued through Common.Coroutine with argument 1 rather than run inline, so it reads the
        // room only after OneKeyDecorate has updated it.
        Room room = roomsmanager.FindRoom(roomid);
        room.OneKeyDecorate(roomid, roomsize);
        Common.Coroutine(1, () =>
        {
            CreatorManager.DecorateFactory(new ReadCreator() { room = room });
        });
    }
 
    //RayObjDecorate
    internal void FoundCreateor(GoodsItem obj, Ray arg2 = default(Ray))
    {
        //墙纸,墙裙,墙漆,地砖
        if (obj.ResType <= 3)
        {
            // ResType 0 to 3 takes the 2D path, which also receives the ray, while ResType 4 and
            // above uses FoundCreator. When no ray is passed, arg2 is default(Ray).
            CreatorManager.DecorateFactory(new Found2DCreator { obj = obj, ray = arg2 });
        }
        else
        {
            CreatorManager.DecorateFactory(new FoundCreator() { obj = obj });
        }
    }

    public static string FittingProc(GoodsItem goods)
    {
        // Each part adds "Id,StyleId;". For example, parts (a,1) and (b,2) give "a,1;b,2;". With
        // no parts, the empty string is returned and nothing is cached.
        string ret = string.Empty;
        if (goods.Parts.Count == 0)
        {
            return ret;
        }
        foreach (var obj in goods.Parts)
        {
            ret = ret + obj.Id + ",";
            ret = ret + obj.StyleId + ";";
        }
        GlobalValue.CacheAddOns(goods.Parts);
        return ret;
    }

    public DecorateItem CreateFitting(Room room, GameObject attch, string item)
    {
        // The setup callback fills the creator's fields, and the completion callback copies
        // fitting.result into ret. The method returns whatever ret holds when DecorateFactory
        // returns, so the result is null if that callback has not run by then.
        DecorateItem ret = null;
        FittingCreator fitting = new FittingCreator();
        CreatorManager.DecorateFactory(fitting, c => {
            (c as FittingCreator).room = room;
            (c as FittingCreator).attch = attch;
            (c as FittingCreator).item = item;
        }, ()=>
        {
            ret = fitting.result;
        });
        return ret;
    }

    public string VirtualLight(int lighttype)
    {
        CreatorManager.DecorateFactory(new VirtualLightCreator() { type = lighttype });
        // The light is created through the factory, and this method returns an empty string on
        // every call.
        return string.Empty;
    }

    public void CreateCopy(GoodsItem arg1)
    {
        // Type 1 copies the given goods with nothing else set, whereas the overload below uses
        // type 2 with an explicit position.
        CreatorManager.DecorateFactory(new CopyCreator() { type = 1, obj = arg1 });
    }

    public DecorateItem CreateCopy(GoodsItem goods, string item, Vector3 pos)
    {
        DecorateItem ret = null;
        CopyCreator copy = new CopyCreator();
        CreatorManager.DecorateFactory(copy, c=> {
            (c as CopyCreator).type = 2;
            (c as CopyCreator).goods = goods;
            (c as CopyCreator).pos = pos;
        }, () => {
            ret = copy.result;
        });
        return ret;
    }

    public void ReplaceDecorateItem(GoodsItem obj, string oldid)
    {
        // Type 1 replaces a single item by oldid, whereas ReplaceDecorateItems uses type 2 and
        // also passes a style id.
        CreatorManager.DecorateFactory(new ReplaceCreator() { type = 1, obj = obj, oldid = oldid});
    }

    public void ReplaceDecorateItems(GoodsItem obj, string styleid, string oldid)
    {
        CreatorManager.DecorateFactory(new ReplaceCreator() { type = 2, obj = obj, oldid = oldid, styleid = styleid });
    }

    public void RotateRoomDecorate(string roomname)
    {
        // A null or empty room name shows a prompt to the user and leaves every room unrotated.
        if (string.IsNullOrEmpty(roomname))
        {
            DataManager.ShowInfo("请选择房间");
            return;
        }
        roomsmanager.FindRoom(roomname).DecorateRotate();
    }

    public IEnumerator UpdateRoomDecorate(string roomid)
    {
        // The first step waits one frame. The room then gets default goods only if it has never
        // been decorated, and its existing items are renewed either way.
        yield return null;
        // The 2D layer is removed from the picker mask before the room is rebuilt.
        PickerManager.LayerMask = ~(1 << GlobalValue.layerTo2D);
        Room room = roomsmanager.FindRoom(roomid);
        if (room.Isfirst)
        {
            var goods = DefaultDecorateData.GetDefaultGoods(room);
            foreach (var good in goods)
            {
                CreatorManager.DecorateFactory(new DefaultCreator() { room = room, good = good });
            }
            room.Isfirst = false;
        }
        RenewRoom(roomid);
    }

    public void RenewRoom(string roomid)
    {
        Room room = roomsmanager.FindRoom(roomid);
        if (room == null)
        {
            return;
        }
        // The loop runs from the last index down, so it stays valid if RenewDecorate removes the
        // current item from decorateitems.
        for (int i = room.decorateplan.decorateitems.Count - 1; i >= 0; i--)
        {
            room.decorateplan.decorateitems[i].RenewDecorate();
        }
        room.isrenew = false;
    }

    public void ClearDecorates(string roomid)
    {
        // A null or empty id clears every room, looking each one up again by roomname; otherwise
        // only the named room is cleared. ClearDecorate skips rooms that are not found.
        if (string.IsNullOrEmpty(roomid))
        {
            foreach (var obj in roomsmanager.Rooms)
            {
                ClearDecorate(roomsmanager.FindRoom(obj.roomname));
            }
        }
        else
        {
            ClearDecorate(roomsmanager.FindRoom(roomid));
        }
    }

    void ClearDecorate(Room room)
    {
        if (room != null)
        {
            room.ClearDecorate();
        }
    }

    internal void ChangeingRoom(DecorateItem decitem, Vector3 position)
    {
        // PointInRoom falls back to the DefaultSpace room, so this returns early only when no room
        // contains the point and no DefaultSpace room exists.
        Room room = Common.DM.PointInRoom(position);
        if (room == null)
        {
            return;
        }
        // An item with no plan, or whose game object is missing or destroyed, only records the new
        // room name. Unity's bool conversion treats a destroyed object as false.
        if (decitem.decorateplan == null || !decitem.itemgameobj)
        {
            decitem.itemroomname = room.roomname;
            return;
        }
        if (decitem.decorateplan.room != room)
        {
            // The item is moved only when the room actually changes. It is taken out of its old
            // plan before the new plan adopts it.
            decitem.decorateplan.RemoveFromPlan(decitem);
            room.decorateplan.ChangeItemRoom(decitem);
        }
    }

    GameObject GetHomeWall(GameObject hitobj)
    {
        // A hit on a child named "bk" on the wall (QM) layer is replaced by the wall it belongs to,
        // looked up through the parent's name. All other hits are returned unchanged.
        if (hitobj.name == "bk" && hitobj.layer == GlobalValue.layerToQM)
        {
            hitobj = this.FindWall(hitobj.transform.parent.name);
        }
        return hitobj;
    }

    GameObject FindWall(string wallid)
    {
        return housetype.FindWall(wallid).wall;
    }

    string GetRoomname(Transform attchob)
    {
        if (attchob.name.Contains("doorbox"))
        {
            // A doorbox sits two levels below the wall item that owns it, and the room id is read
            // from that WallItem.
            return (attchob.parent.parent.GetComponent<BaseItemComponent>() as WallItem).roomid;
        }
        
        // "bk" pieces on the wall (QM) layer have no room id of their own, so the lookup recurses on
        // the wall found under "Walls/" with the same name as the parent.
        if (attchob.name == "bk" && attchob.gameObject.layer == GlobalValue.layerToQM)
        {
            return GetRoomname(housetype.HouseObj.transform.Find("Walls/" + attchob.parent.name));
        }
        // Any other object must carry a BaseItemComponent directly.
        return attchob.GetComponent<BaseItemComponent>().roomid;
    }

    
    /// <summary>
    /// The first item with a matching id wins, searched room by room in list order. Null is
    /// returned when none matches.
    /// </summary>
    public DecorateItem FindAItem(string itemid)
    {
        foreach(var room in roomsmanager.Rooms)
        {
            foreach (var item in room.decorateplan.decorateitems)
            {
                if (item.itemid == itemid)
                {
                    return item;
                }
            }
        }
        return null;
    }

    public DoorWay FindADoorWay(string doorwayid)
    {
        // The first wall that knows the doorway id supplies the result. Null is returned when no
        // wall does.
        foreach (var wall in housetype.walls)
        {
            if (wall.FindDoorway(doorwayid) != null)
            {
                return wall.FindDoorway(doorwayid);
            }
        }
        return null;
    }

    public void RemoveAItem(string itemid)
    {
        FindAItem(itemid).itemgameobj.GetComponent<BaseItemComponent>().Remove();
    }

    public Room PointInRoom(Vector3 point)
    {
        // Rooms are tested in list order, and the DefaultSpace room is skipped even when it
        // contains the point. For example, a point inside both a bedroom and the default space
        // returns the bedroom. The DefaultSpace room is returned only if no other room matches,
        // and null is returned if it does not exist.
        foreach (var room in roomsmanager.Rooms)
        {
            if (Common.IsInsidePolygon(point, room.roomvectors))
            {
                if (room.roomtype == RoomsType.DefaultSpace)
                {
                    continue ;
                }
                return room;
            }
        }
        return roomsmanager.Rooms.Find(r => r.roomtype == RoomsType.DefaultSpace);
    }

    internal void RightClick()
    {
        int cm_layer = 272630277;
        // The ray is cast against every layer except those set in cm_layer, since the mask is
        // complemented.
        PickerManager.RayHit(~cm_layer);
        GameObject hitobj = PickerManager.HitObj;
        if (hitobj)
        {
            // The hit is first mapped from a wall's "bk" piece to the wall itself. SwitchProc then
            // runs on the first BaseItemComponent found on the object or its children.
            hitobj = GetHomeWall(hitobj);
            if (hitobj.GetComponentInChildren<BaseItemComponent>())
            {
                hitobj.GetComponentInChildren<BaseItemComponent>().SwitchProc();
            }
        }
    }

    internal void WaterElectricityTool(bool enter)
    {
        foreach (var room in roomsmanager.Rooms)
        {
            foreach(var item in room.decorateplan.decorateitems)
            {
                // Texture items and hydropower assets are left untouched. Every other item that
                // still has a live game object receives the enter flag through DisableItem.
                if ((item is TextureItem) || AssetHelper.IsHydropowerAsset(item.styleid))
                {
                    continue;
                }
                if (item.itemgameobj)
                {
                    item.DisableItem(enter);
                }
            }
        }
    }

    public void DragSide(string roomid, Vector2 center, Vector2 size)
    {
        Room room = roomsmanager.FindRoom(roomid);
        room.roomcenter = Common.V2ToV3(center);
        room.roomsize = Common.V2ToV3(size);
        // The height is set to the storey height, replacing whatever value V2ToV3 produced for y.
        room.roomsize.y = housetype.storeyheight;
        // Only children on the Goods layer are repositioned after resizing. Each is expected to carry
        // a FurnitureItem.
        foreach (Transform itemTran in room.room.transform)
        {
            if (itemTran.gameObject.layer == GlobalValue.layerToGoods)
            {
                // After the room's center and size change, each goods child recomputes its
                // position through its decorate item.
                itemTran.GetComponent<FurnitureItem>().decitem.ResetPos();
            }
        }
    }

    /// <summary>
    /// 样板房数据升级
    /// </summary>
    /// <returns>样板房size</returns>
    public static Vector3 SampleRoomDataUpgrade(List<Map_Side> sides, string currenroomid, float version, List<Vector3> _vectors)
    {
        // Init must run before GetMaxRect. The resulting rectangle is read from the shared
        // singleton's A, whose height is replaced with the house height before its center and size
        // are read.
        PolygonWithRect.Instance.Init(sides);
        PolygonWithRect.Instance.GetMaxRect();

        //默认高度
        PolygonWithRect.Instance.A._size.y = DataManager.GetHouseHeight();

        Vector3 sroomcenter = PolygonWithRect.Instance.A._center;

        Vector3 sroomsize = PolygonWithRect.Instance.A._size;

        // Saved item positions are rewritten only for version 1 data; the size is returned for
        // every version.
        if (version == 1)
        {
            PlanDataUpgrade(currenroomid, _vectors.ToArray(), sroomcenter, sroomsize);
        }
        return PolygonWithRect.Instance.A._size;
    }

    //1.0 – 1.7 房间升级数据处理
    public static void PlanDataUpgrade(string id, Vector3[] vectors, Vector3 sroomcenter, Vector3 sroomsize)
    {
        foreach (var goods in (List<Goods>)DataManager.GetData("GetRoomItems", id))
        {

            // The stored position is treated as relative to the old room polygon. It is scaled by
            // half of that polygon's size, shifted by its center, mapped into the new sample-room
            // rectangle, and then saved back under the goods id.
            Vector3 pos = (Vector3)goods.Position;
            //反推原相对坐标
            pos = pos.Mul(Common.GetSize(vectors) * 0.5f);
            pos = Common.GetCenter(vectors) + pos;

            //安实际比例重新设置坐标
            pos = Common.InCaculateRealPos(pos, sroomcenter, sroomsize);

            DataManager.SaveItem(goods.Id, pos);
        }
    }

    /// <summary>
    /// resType和对应的资源type                                type   obj为资源的类型
    ///  1 背景墙纸         Backgroundpaper                 2     Texture2D
    ///  2 墙漆             Paint                           3     Texture2D
    ///  3 地砖             Brick                           4     Texture2D
    ///  4 8913             8913                            5     Texture2D
    ///  5 拼花地砖         InlayBrick                      6     Texture2D
    ///  6 马赛克           Mosaic                          7     Texture2D
    ///  7 墙砖             Cpandom                         8     Texture2D
    ///  8 护墙板           Wainscot                        9     Texture2D
    /// 10 石材板           Stoneslab                       10    Texture2D
    /// 11 吊顶装饰         Ceiling                         11    GameObject

    ///  2 水龙头       Tap                       12    GameObject
    ///  3 浴缸         Bathtub                   13    GameObject
    ///  4 开关插座     SwitchPanel               14    GameObject
    ///  5 灯带         Lighting                  15    GameObject
    ///  6 硬装         Hardpackage               16    GameObject
    ///  7 柜体         Cabinet                   17    GameObject
    ///  8 衣柜         Wardrobe                  18    GameObject
    ///  9 家具         Furniture                 19    GameObject
    ///  10 艺术品      Artefact                  20    GameObject
    /// </summary>
    public static Type GetGoodstype(int type)
    {
        // Type 0 maps to null, any type below 11 maps to Texture2D, and 11 or above maps to
        // GameObject. For example, 10 gives Texture2D and 11 gives GameObject. A negative type
        // also gives Texture2D.
        if (type == 0)
        {
            return null;
        }

        if (type < 11)
        {
            return typeof(Texture2D);
        }

        return typeof(GameObject);

    }

    #region 功能函数

    //Layer映射
    public static int LayerMaping(string layer)
    {
        if (string.IsNullOrEmpty(layer))
        {
            return 0;
        }
        // For a name that matches no layer, Unity's NameToLayer returns -1.
        int mapping = LayerMask.NameToLayer(layer);
        return mapping;
    }

    public static Vector3 GetInitPos(Room room, Vector3 pos)
    {
        //计算坐标房间内位置
        pos = room.decorateplan.InCaculateRealPos(pos);
        return pos;
    }

    public static bool IsBelongToWall(Vector3 doorpos, Map_Side side)
    {
        // The method builds vectors from the door to both ends of the side and measures the angle
        // between them. A door between the two ends gives an angle near 180 degrees, while a point
        // on the line beyond an end gives 0. CeilToInt rounds up, so 169.2 counts as 170 and
        // passes.
        Vector3 wallstartpoint = side.vertex1.XYZ(1);
        Vector3 wallendpoint = side.vertex2.XYZ(1);
        wallstartpoint -= doorpos;
        wallendpoint -= doorpos;
        float _angle = Mathf.CeilToInt(Vector3.Angle(wallstartpoint, wallendpoint));
        if (_angle >= 170)
        {
            return true;
        }
        return false;
    }

    public static bool IsWallFace(GameObject attchob)
    {
        // The result is false for a missing object, and otherwise depends on whether
        // GetParentWithName returns an object for "WallsSurfaces".
        return attchob && attchob.GetParentWithName("WallsSurfaces");
    }

    //显示隐藏墙的贴片 找到门洞
    #region Another Version
    public static GameObject FindObjForWall(string wallid, int type)
    {
        // Type 0 finds the wall by its scene path under the house's Walls; any other type asks
        // DataManager for the wall face.
        if (type == 0)
        {
            return GameObject.Find(HouseType.House + "/Walls/" + wallid);
        }
        return DataManager.FindWallface(wallid).gameObject;
    }

    /// <summary>
    /// 面墙体更换信息
    /// </summary>
    public static void UpdataCloseDoorway(WinDoorWall wall)
    {
        foreach (var closeid in wall.closewallids)
        {
            //找到关闭相应的房间
            Room room = Common.CurPlan.roomsmanager.FindRoomOfWall(closeid);
            // The room is looked up before the id is checked, and both empty ids and walls with no
            // room are skipped.
            if (!string.IsNullOrEmpty(closeid) && room != null)
            {
                room.decorateplan.UpdateDoorway1(0, null);
            }
        }
    }

    #endregion

    #region js Interface


    public static GameObject GetItemGameObject(string id)
    {
        var itemobj = Common.CurPlan.decoratemanager.FindAItem(id);
        // Null is returned both when no item has the id and when the item's game object reference
        // is null.
        return itemobj == null ? null : itemobj.itemgameobj;
    }

    //菜单鼠标右键单击
    public static void MenuChoiceItem(string id)
    {
        InputManager.Instance.PickObject(Common.DM.FindAItem(id).itemgameobj);
    }

    //菜单鼠标选中
    public static void MenuPickedItem(string id, bool enable)
    {
        // The currently selected item is ignored, so hovering over it in the menu neither adds nor
        // removes its highlight.
        if (GameobjectManager.CurItemId == id)
        {
            return;
        }
        if (Common.DM.FindAItem(id) == null)
        {
            return;
        }
        if (enable)
        {
            // Enabling adds a highlight in mode 1 on the item's transform, and disabling destroys
            // the highlight kept under the item id.
            HighLightManager.Instance.HightlightInit(Common.DM.FindAItem(id).itemgameobj.transform, id, 1);
            return;
        }
        HighLightManager.Instance.Destroy(id);
    }

    //菜单显示控制
    public static void MenuShowItem(string id, bool enable)
    {
        if (Common.DM.FindAItem(id) == null)
        {
            return;
        }
        Common.DM.FindAItem(id).DisableItem(enable);
    }

    //菜单删除控制
    public static void MenuRemoveItem(string id, bool enable)
    {
        var item = Common.DM.FindAItem(id);
        if (item == null)
        {
            return;
        }
        // The item is deleted through its own plan, with false passed as the second argument.
        item.decorateplan.DeleteAItem(item, false);
    }
    #endregion
    #endregion

    #region class
    internal class NewPickedObj
    {
        /// <summary>
        /// This is static, so it holds the last position computed by any instance's InitObj.
        /// </summary>
        internal static Vector3 relativepos;

        GameObject go;

        Room room;

        public void PickTest(DecoData arg1, Vector3 curpoint, Room _room = null)
        {
            // Only items with itemobjtype above 3 get a placeholder box; all other types return
            // without creating anything.
            if (arg1.itemobjtype > 3)
            {
                //实例化对应的盒字gameobja
                InstanceBox(arg1);

                //实例化后需要先将其设置到另一个摄像头看得到的地方
                go.transform.position = new Vector3(0, 1000, 1000);

                //owner ship
                go.AddComponent<TemItemComponent>().itempath = arg1.itempath;
                go.GetComponent<TemItemComponent>().itemsize = arg1.itemsize;
                go.GetComponent<TemItemComponent>().styleid = arg1.styleid;
                // The box is parented under the scene object named "Main".
                go.transform.parent = GameObject.Find("Main").transform;

                //自动选中模型
                StartCoordAxis();
            }
        }

        private void InstanceBox(DecoData arg1)
        {
            // The box comes from the "Perfab/LoadProgress" Resources prefab. Its clone's name
            // therefore contains "LoadProgress", which Destroy later checks.
            go = Resources.Load("Perfab/LoadProgress") as GameObject;
            go = UnityEngine.Object.Instantiate(go);

            int layer = arg1.itemlayer;
            Vector3 obj_size = arg1.itemsize;
            // The y and z sizes are swapped and then scaled by 0.01. For example, an itemsize of
            // (200, 80, 250) becomes a scale of (2, 2.5, 0.8).
            obj_size.y = arg1.itemsize.z;
            obj_size.z = arg1.itemsize.y;
            obj_size *= 0.01f;
            go.transform.localScale = obj_size;

            //对于组件置top 再逐一调整子集的坐标适应
            Vector3 offset = Vector3.zero;

            //对于吊顶类型的特殊处理 吊顶类型的中心点需要下移
            //对于地面类型的特殊处理 地面类型的中心点需要上移
            if (layer == 10)
            {
                // On layer 10 the children move up by half the scaled height, for example by 1.25
                // for a height of 2.5. On layer 14 they move down by the same amount, and on other
                // layers they stay in place.
                offset = new Vector3(0f, obj_size.y * .5f, 0);
            }
            else if (layer == 14)
            {
                offset = new Vector3(0f, -obj_size.y * .5f, 0);
            }

            foreach (Transform t in go.transform)
            {
                t.position += offset;
            }
        }

        //选中
        public void StartCoordAxis()
        {
            // A condition reading CoordinateAxis.xyz and a callback are passed to
            // Common.Coroutine, and ZeroObjSelected runs from that callback.
            Common.Coroutine(() => (bool)CoordinateAxis.xyz, () =>
            {
                CoordinateAxis.ZeroObjSelected();
            });
        }

        //InitGoods
        public Vector3 InitObj()
        {
            // Only operation scheme 1 computes a position. That scheme returns (-100, -100, -100)
            // when no object has been picked, and every other scheme returns zero.
            if (Global.OperationScheme == 1)
            {
                if (go != null)
                {
                    // The room comes from the roomid on the object's TemItemComponent. The
                    // room-relative result is also stored in the static relativepos.
                    room = Common.CurPlan.roomsmanager.FindRoom(go.GetComponent<TemItemComponent>().roomid);
                    relativepos = DecorateManager.GetInitPos(room, go.transform.position);
                    return relativepos;
                }
                else
                {
                    return Vector3.one * -100;
                }
            }
            else
            {
                return Vector3.zero;
            }
        }

        //DestroyGood
        public Vector3 Destroy(Vector3 rpos)
        {
            // The given position is returned unchanged on every path; the method exists for its
            // side effects on go.
            Vector3 pos = rpos;
            if (!go)
            {
                return pos;
            }

            // A LoadProgress placeholder is torn down along with the coordinate axis. A loaded
            // model is kept, but its temporary component, manager and collider are removed
            // immediately.
            if (go.name.Contains("LoadProgress"))
            {
                CoordinateAxis.Destroy();
                go.GetComponent<TemItemComponent>().Destroy();
            }
            else
            {
                GameObject.DestroyImmediate(go.GetComponent<TemItemComponent>());
                GameObject.DestroyImmediate(go.GetComponent<GameobjectManager>());
                GameObject.DestroyImmediate(go.GetComponent<Collider>());
            }
            return pos;
        }

        #region 新的加载和切换方式

        internal void LoadingProgress(float _progress)
        {
            if (go)
            {
                // The progress is forwarded to the box's TemItemComponent only while the object is
                // still alive.
                go.GetComponent<TemItemComponent>().progress = _progress;
            }
        }

        internal void PickTest1(UnityEngine.Object obj)
        {
            // This takes over an already loaded object, activates it and adds a TemItemComponent.
            // Unless its name contains "LoadProgress", Destroy will strip its components rather
            // than destroy it.
            go = obj as GameObject;
            go.SetActive(true);
            go.AddComponent<TemItemComponent>(); 
            return;
        }
        #endregion

    }
    #endregion
}
