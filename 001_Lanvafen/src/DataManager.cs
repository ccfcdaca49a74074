/*
 * Static facade between the view layer and the house plan data kept by HousePlanHelper. Callers
 * read the current plan, walls, rooms, doorways, lights and decoration items through it, and write
 * changes to items, groups, lights and doorways back. Most methods forward to HousePlanHelper,
 * DataController, CameraControl or the decoration manager, converting between data-side models and
 * view-side structs such as WallParameter, DoorFrame and GroupItem. Plan coordinates are
 * two-dimensional and are laid on the XZ plane with y set to zero wherever Vector3 values are
 * built. Assets load either straight from Resources for paths marked "Re:", or through
 * AssetBundleManager or AssetHelper, which answer through callbacks.
 */
using DG.Tweening;
using House.Wall;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DataManager
{
    static HousePlan houseplan;
    /// <summary>
    /// Holds the last download progress reported to the LoadResByDecoData overload that takes a
    /// DecoData. It is only written there and keeps its last value after a load ends.
    /// </summary>
    public static float DownLoadProgress = 0;

    /// <summary>
    /// Dispatches on the key string and takes arguments from objs by position, casting each one. A
    /// missing argument throws IndexOutOfRangeException and a wrong type throws
    /// InvalidCastException. Unknown keys return null, and so does the UpdateWallData key after its
    /// call; values such as Version's float come back boxed.
    /// </summary>
    public static object GetData(string type, params object[] objs)
    {
        switch (type)
        {
            case "CurPlan": return CurPlan;
            case "PlanInfo": return PlanInfo;
            case "Sunlight":return Sunlight ;
            case "Version":return Version;
            case "GetRemoteWallData": return GetRemoteWallData((int)objs[0]);
            case "GetWallCount":return GetWallCount();
            case "GetRoomId":return GetRoomId((Vector3)objs[0]);
            case "FindRoom":return FindRoom((string)objs[0]);
            case "GetVector":return GetVector((string)objs[0]);
            case "GetRoomItems":return GetRoomItems((string)objs[0]);
            case "UpdateWallData":UpdateWallData();break;
            default:break;
        }
       return null;
    }
    #region GetData
    /// <summary>
    /// These properties read HousePlanHelper on every access, so they always reflect whichever plan
    /// is loaded at that moment.
    /// </summary>
    public static HousePlan CurPlan { get { return HousePlanHelper.Plan; } }
    public static HousePlanInfo PlanInfo { get { return HousePlanHelper.PlanInfo; } }
    public static SunLight Sunlight { get { return HousePlanHelper.SunLight; } }
    public static float Version { get { return HousePlanHelper.Version; } }
    /// <summary>
    /// 重载：根据编号查找墙数据
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    public static WallParameter GetRemoteWallData(int i)
    {
        // The wall list is fetched again on each call, and i must lie within 0 to count-1, the
        // bound GetWallCount gives.
        List<Wall> allwall = HousePlanHelper.AllWallSurfaces();
        WallParameter answer =new WallParameter ();
        answer.id = allwall[i].Id;
        answer.type = (WallType)allwall[i].Type;
        answer.angle = allwall[i].Angle;
        answer.position = allwall[i].GetPos();
        answer.length = allwall[i].GetLength();
        answer.width = allwall[i].Width;
        answer.height = allwall[i].Height;
        answer.doorways = new List<DoorFrame>();
        // Doorways store a wall id, not a wall-face id, so each one is mapped through
        // GetWallfaceId before it is compared with this face's id. Every doorway that matches is
        // converted and attached.
        foreach (var item in  HousePlanHelper.Plan.Doorways)
        {
            if (GetWallfaceId(item.WallId)==answer.id)
            {
                answer.doorways.Add(Doorway2Frame(item));
            }
        }
        return answer;
    }
    internal static bool IsVR()
    {
        return CameraControl.Instance.CurrentView == CameraView.VRView;
    }
    internal static void TriggerLightEvent(string id, int type)
    {
        EventDispatcher.TriggerEvent(MyEventType.ModifyLighting, id, type);
    }
    /// <summary>
    /// 查找墙面
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    internal static Transform FindWallface(string name)
    {
        // Called with a plain name, Transform.Find searches only the direct children of
        // WallSurfacesParent and returns null when none matches.
        return DataController.Instance.WallSurfacesParent.Find(name);
    }
    /// <summary>
    /// 获取层高
    /// </summary>
    public static float GetHouseHeight()
    {
        return HousePlanHelper.FloorHeight;
    }
    /// <summary>
    /// 数据端门框数据转化为视图端门框数据
    /// </summary>
    /// <param name="item">data item</param>
    /// <returns></returns>
    public static DoorFrame Doorway2Frame(Doorway item)
    {
        // Copies field by field. doorangle keeps only AngleRotate modulo 2, so a rotation of 3
        // becomes 1 and 2 becomes 0, and the sill height comes from Distance.
        DoorFrame a = new DoorFrame()
        {
            id = item.Id,
            doorpos = item.Position.ToV3(),
            doorwidth = item.Size.X,
            doorheight = item.Size.Y,
            sillheight = item.Distance,
            doortype = item.Type,
            doorangle = item.AngleRotate%2,
            doormirror=item.Mirror
        };
        return a;
    }
    /// <summary>
    /// 获取当前方案walllist长度
    /// </summary>
    /// <returns></returns>
    public static int GetWallCount()
    {
        // This is the same count that bounds the index passed to GetRemoteWallData.
        int count = HousePlanHelper.AllWallSurfaces().Count;
        return count;
    }
    /// <summary>
    /// 墙排序为逆时针方向
    /// </summary>
    internal static void SortSides(List<Wall> walls)
    {
        // Reorders the list in place. It finds the wall with the largest position z, checks the
        // turning direction at that wall, reverses the list if needed, then rotates it so that
        // wall comes first. An empty list is left unchanged.
        if (walls.Count == 0) return;
        // Because maxZ starts at -1000, index 0 is kept when every wall's z is at or below -1000.
        float maxZ = -1000;
        int maxL = 0;
        Debug.Log(walls.Count + ",,," + walls[0].Id);
        for (int i = 0; i < walls.Count; i++)
        {
            Vector3 pos = walls[i].GetPos();
            if (pos.z > maxZ)
            {
                maxZ = pos.z;
                maxL = i;
            }
        }
        Vector3 pre = walls[maxL].GetPos();
        Vector3 next = walls[(maxL + 1) % walls.Count].GetPos();
        // The y component of Cross(next, pre) is next.z*pre.x - next.x*pre.z. For example, pre
        // (1,0,2) and next (2,0,1) give 1*1 - 2*2 = -3, which is not positive, so the list is
        // reversed.
        float Cross = Vector3.Cross(next, pre).y;
        if (Cross <= 0)
        {
            walls.Reverse();
            // After Reverse the same wall sits at the mirrored index; with 5 walls, index 1
            // becomes 5-1-1 = 3.
            maxL = walls.Count - maxL - 1;
        }
        if (maxL != 0)
        {
            // The tail starting at maxL is cut off and put in front, which keeps the cyclic order.
            // With 5 walls and maxL 3, the order becomes 3,4,0,1,2.
            List<Wall> splitwall = walls.GetRange(maxL, walls.Count - maxL);

            walls.RemoveRange(maxL, walls.Count - maxL);
            walls.InsertRange(0, splitwall);
        }
    }
    /// <summary>
    /// Runs the same reordering as the single-list overload on walls.
    /// </summary>
    internal static void SortSides(List<Wall> walls,List<Wall> wallface)
    {
        if (walls.Count == 0) return;
        float maxZ = -1000;
        int maxL = 0;
        for (int i = 0; i < walls.Count; i++)
        {
            Vector3 pos = walls[i].GetPos();
            if (pos.z > maxZ)
            {
                maxZ = pos.z;
                maxL = i;
            }
        }
        Vector3 pre = walls[maxL].GetPos();
        Vector3 next = walls[(maxL + 1) % walls.Count].GetPos();
        float Cross = Vector3.Cross(next, pre).y;
        if (Cross <= 0)
        {
            walls.Reverse();
            maxL = walls.Count - maxL - 1;
        }
        if (maxL != 0)
        {
            List<Wall> splitwall = walls.GetRange(maxL, walls.Count - maxL);

            walls.RemoveRange(maxL, walls.Count - maxL);
            walls.InsertRange(0, splitwall);
        }
    }
    /// <summary>
    /// 获取房间编号
    /// </summary>
    /// <param name="center"></param>
    /// <returns></returns>
    internal static string GetRoomId(Vector3 center)
    {
        // Returns the id of the first room whose polygon centre, computed by Common.GetCenter,
        // lies within 0.1 units of center. If no room matches it returns an empty string, not
        // null.
        foreach (var item in CurPlan.Rooms)
        {
            Vector3[] myverts = new Vector3[item.VertexIds.Count];
            for (int i = 0; i < myverts.Length; i++)
            {
                myverts[i] = CurPlan.GetVertexData(item.VertexIds[i]);
                // Plan vertices are two-dimensional: y is moved into z and then cleared, so the
                // polygon lies on the XZ plane, the same plane as center.
                myverts[i].z = myverts[i].y;
                myverts[i].y = 0;
            }
            if ((center - Common.GetCenter(myverts)).magnitude < 0.1f)
            {
                return item.Id;
            }
        }
        return string.Empty;
    }
    /// <summary>
    ///寻找房间
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    internal static Lanvafen.MelvoVio.Models.Room FindRoom(string name)
    {
        // Linear search by id; returns null when no room matches.
        foreach (var item in CurPlan.Rooms)
        {
            if (item.Id == name)
            {
                return item;
            }
        }
        return null;
    }
    /// <summary>
    /// 销毁物体
    /// </summary>
    /// <param name="newobj"></param>
    /// <param name="styleId"></param>
    internal static void DestroyObj(UnityEngine.Object newobj, string styleId)
    {
        // Destroys the Unity object (Unity defers the actual destruction to the end of the frame),
        // then releases the asset registered under the current plan id and this style id.
        UnityEngine.Object.Destroy(newobj);
        AssetHelper.UnLoad(CurPlan.Id, styleId);
    }
    /// <summary>
    /// 寻找房间内墙面
    /// </summary>
    /// <param name="roomid"></param>
    /// <param name="wallid"></param>
    /// <returns></returns>
    internal static Wall FindRoomWall(string roomid, string wallid)
    {
        // FindRoom's result is dereferenced, so roomid must name an existing room. A wall id that
        // is not in that room gives null.
        foreach (var item in FindRoom(roomid).WallSurfaces)
        {
            if (item.Id == wallid)
            {
                return item;
            }
        }
        return null;
    }
    /// <summary>
    /// 变换坐标
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    internal static Vector3 GetVector(string p)
    {
        return CurPlan.GetVertexData(p);
    }
    /// <summary>
    /// 计算房间vertexdatas信息
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    internal static Vector3[] GetRoomVectors(string id)
    {
       // Applies the same 2D-to-XZ mapping as GetRoomId to the room mesh vertices from
       // HousePlanHelper.
       Vector2[] vectors= HousePlanHelper.GetRoomMeshV(id);
        Vector3[] newv = new Vector3[vectors.Length];
        for (int i = 0; i < newv.Length; i++)
        {
            newv[i].x = vectors[i].x;
            newv[i].z = vectors[i].y;
            newv[i].y = 0;
        }
        return newv;
    }
    /// <summary>
    /// 获取房间list
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    internal static List<Goods> GetRoomItems(string id)
    {
        return HousePlanHelper.DecorateList(id);
    }
    /// <summary>
    /// 更新墙数据接口（暂时舍弃）
    /// </summary>
    internal static void UpdateWallData()
    {
    }
    /// <summary>
    /// 写入灯光数据
    /// </summary>
    /// <param name="light"></param>
    internal static void WriteALightItem(Lighting light)
    {
        HousePlanHelper.WriteLighting(light);
    }
    /// <summary>
    /// 删除灯光数据
    /// </summary>
    /// <param name="light"></param>
    internal static void DeleteALightItem(Lighting light)
    {
        // Deletion is by the light's Id, so the passed object only supplies its key.
        HousePlanHelper.DeleteLighting(light.Id);
    }
    /// <summary>
    /// 查找灯光数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    internal static Lighting GetLightData(string id)
    {
        return HousePlanHelper.GetLighting(id);
    }
    /// <summary>
    /// 查询门洞所属房间id
    /// </summary>
    /// <param name="doorid"></param>
    /// <returns></returns>
    internal static string GetRoomidOfDoor(string doorid)
    {
        return DoorwayManager.Instance.DoorwayGetRoomId(doorid);
    }
    /// <summary>
    /// Data端写入数据
    /// </summary>
    /// <param name="item"></param>
    internal static void WriteAItem(Goods item)
    {
        // Adds a new item to the plan; SaveAItem overwrites an existing one.
        HousePlanHelper.AddDecorateItem(item);
    }
    /// <summary>
    /// 改变数据
    /// </summary>
    /// <param name="id"></param>
    /// <param name="pos"></param>
    internal static void SaveItem(string id, Vector3 pos)
    {
    }
    /// <summary>
    /// 覆盖数据
    /// </summary>
    /// <param name="item"></param>
    internal static void SaveAItem(Goods item)
    {
        HousePlanHelper.UpdateDecorateItem(item);
    }
    /// <summary>
    /// 写入组数据
    /// </summary>
    /// <param name="gitem"></param>
    internal static void SaveGroupItem(GroupItem gitem)
    {
        // Members records the names of the group object's direct children only, not deeper
        // descendants.
        DecorateItemsGroup item = new DecorateItemsGroup()
        {
            Id = gitem.itemid,
            RoomId = gitem.itemroomname,
            Position = gitem.itempos,
            Scale = gitem.itemscale,
            Angle = gitem.itemangle,
            Members = GetChildrenName(gitem.itemgameobj)
        };
        HousePlanHelper.SaveGroupitem(item);
    }
    /// <summary>
    /// 获取组数据
    /// </summary>
    /// <param name="roomid"></param>
    /// <returns></returns>
    internal static List<GroupItem> GetGroupItem(string roomid)
    {
        // A null result from HousePlanHelper is passed through as null, which callers can tell
        // apart from an empty list.
        var dis = HousePlanHelper.GetGroupItem(roomid);
        if (dis == null)
        {
            return null;
        }
        List<GroupItem> groupitems = new List<GroupItem>();
        foreach (var item in dis)
        {
            GroupItem answer = new GroupItem()
            {
                itemid = item.Id,
                itemroomname = item.RoomId,
                itempos = item.Position,
                itemscale = item.Scale,
                itemangle = item.Angle,
                grouplist = item.Members
            };
            groupitems.Add(answer);
        }
        return groupitems;
    }
    /// <summary>
    /// 获取房间内地面墙面
    /// </summary>
    /// <param name="roomid"></param>
    /// <returns></returns>
    internal static List<Transform> GetSurfaces(string roomid)
    {
        // Adds one entry per structural part attached to the room, looked up by part id under
        // StructuralPartParent. Transform.Find returns null for a missing child, so the list can
        // hold null entries.
        List<Transform> answer = new List<Transform>();
        foreach (StructuralPart item in CurPlan.StructuralParts)
        {
            if (item.AttachId == roomid)
            {
                answer.Add(DataController.Instance.StructuralPartParent.Find(item.Id));
            }
        }
        return answer;
    }
    internal static GameObject GetSurfacesobj(string id)
    {

        // Relies on Unity's bool test on Transform, which is false for a missing child; Find then
        // runs a second time to fetch the object.
        if (DataController.Instance.StructuralPartParent.Find(id))
        {
            return DataController.Instance.StructuralPartParent.Find(id).gameObject;
        }
        return null;
    }
    private static List<string> GetChildrenName(GameObject itemgameobj)
    {
        List<string> namelist = new List<string>();
        foreach (Transform child in itemgameobj.transform)
        {
            namelist.Add(child.name);
        }
        return namelist;
    }
    /// <summary>
    /// 删除物体
    /// </summary>
    /// <param name="id"></param>
    internal static void DeleteAItem(string id)
    {
        HousePlanHelper.DeleteDecorateItem(id);
    }
    /// <summary>
    /// 读取数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    internal static Goods GetAItem(string id)
    {
        return HousePlanHelper.GetDecorateItem(id);
    }
    /// <summary>
    /// 用于区分是否是新存储的数据
    /// </summary>
    /// <param name="modelconfig"></param>
    /// <returns></returns>
    internal static bool IsNew(string modelconfig)
    {
        // Tells items saved in the newer format apart: true when a ModelConfig can be read from
        // storage under this key, false otherwise.
        ModelConfig modelconfigdata = StorageHelper.Read<ModelConfig>(modelconfig, true);
        return modelconfigdata == null ? false : true;
    }
    /// <summary>
    /// 资源加载流程，如果是没发布前的保存，将会查找本地储存的数据进行加载
    /// </summary>
    /// <param name="ditem"></param>
    /// <param name="planid"></param>
    /// <param name="isnew"></param>
    /// <param name="action"></param>
    internal static void LoadResource(DecorateItem ditem, string planid,bool isnew,Func<UnityEngine.Object,string, bool> action)
    {
            
        // In both branches the wrapper always returns false. The new-format route passes on the
        // path the loader reports, while the older route always passes ditem.Decodata.itempath.
        if (isnew)
        {
            LoadResByPath(ditem.itempath, planid, (UnityEngine.Object itemobj,string path) =>
            {
                    action.Invoke(itemobj,path);
                    return false;
            });
        }
        else
        {
            LoadResByDecoData(ditem.itempath, planid,ditem.Decodata, (UnityEngine.Object itemobj, string path) =>
            {
                action.Invoke(itemobj, ditem.Decodata.itempath);
                return false;
            });
        }
    }
    /// <summary>
    /// 加载资源
    /// </summary>
    /// <param name="path"></param>
    /// <param name="planid"></param>
    /// <param name="action"></param>
    /// <returns></returns>
    internal static void LoadResByPath(string path, string planid, Func<UnityEngine.Object, string, bool> action)
    {
        // Contains is tested, but Substring(3) drops the first three characters, so the marker is
        // expected at the start. Such paths load synchronously from Resources, and the full path,
        // marker included, is passed on.
        if(path.Contains("Re:"))
        {
            action.Invoke(Resources.Load(path.Substring(3, path.Length - 3)),path);
            return;
        }
        // The value "local" is replaced by a default decoration path before loading.
        if (path == "local")
        {
            path = DefaultDecorateData.GetDefaultPath("毛胚");
        }
        // The bundle is addressed by the configured bundle root plus the path, and the callback
        // receives the path after any replacement.
        AssetBundleManager.LoadMainAsset(ConfigHelper.WebConfig.BundlePath + path, planid, (UnityEngine.Object itemobj) =>
        {
            action.Invoke(itemobj,path);
        }, false, false);
    }
    /// <summary>
    /// 加载资源
    /// </summary>
    /// <param name="path"></param>
    /// <param name="planId"></param>
    /// <param name="styleid"></param>
    /// <param name="action1"></param>
    /// <param name="action"></param>
    /// <returns></returns>
    internal static void LoadResByDecoData(string path, string planId,string styleid, Action <DataLoadState,float>action1, Func<UnityEngine.Object, string, bool> action)
    {
        // Paths containing "Materials" are loaded as they are. Anything else is loaded as a
        // GameObject prefab and instantiated, so the caller receives a scene instance.
        if (path.Contains("Re:"))
        {
            if (path.Contains("Materials"))
            {
                UnityEngine.Object temp = Resources.Load(path.Substring(3));
                action.Invoke(temp,path);
            }
            else
            {
                GameObject temp = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path.Substring(3)));
                action.Invoke(temp, path);
            }
            return;
        }
        int itemobjtype = 0;
        DataLoadState state = DataLoadState.None;
        // With no style id the method returns without calling either callback.
        if (string.IsNullOrEmpty(styleid))
        {
            return;
        }
        // StartDownload and Downloading are forwarded to action1 as DataLoadState.Start and
        // Loading together with the progress; failed and ready reports are not forwarded.
        AssetHelper.Load(Common.CurPlan.planid, styleid, (AssetStatus status, float progress) =>
        {
            switch (status)
            {
                case AssetStatus.StartDownload:
                    state = DataLoadState.Start;
                    action1.Invoke(state, progress);
                    break;
                case AssetStatus.Downloading:
                    state = DataLoadState.Loading;
                    action1.Invoke(state, progress);
                    break;
                case AssetStatus.Failed:
                    break;
                case AssetStatus.Ready:
                    break;
                default:
                    break;
            }
        }, (UnityEngine.Object itemobj) =>
        {
            // If the asset has no attribute, action gets null with the path. A loaded object whose
            // ResType is above 3 is treated as a GameObject, shifted by 1000 on y and z and
            // deactivated. It is then handed over with an empty path, which marks this route.
            AssetAttribute attr = AssetHelper.GetAssetAttribute(styleid);
            if (attr == null)
            {
                action.Invoke(null, path);
                return;
            }
            itemobjtype = (int)attr.ResType;
            if (itemobjtype > 3 && itemobj)
            {
                (itemobj as GameObject).transform.position += new Vector3(0f, 1000f, 1000f);
                (itemobj as GameObject).SetActive(false);
            }
            action.Invoke(itemobj, string.Empty);
        });
    }
    /// <summary>
    /// 加载资源
    /// </summary>
    /// <param name="path"></param>
    /// <param name="planId"></param>
    /// <param name="decoData"></param>
    /// <param name="action"></param>
    /// <returns></returns>
    internal static void LoadResByDecoData(string path, string planId, DecoData decoData, Func<UnityEngine.Object, string, bool> action)
    {
        if (path.Contains("Re:"))
        {
            if (path.Contains("Materials"))
            {
                UnityEngine.Object temp = Resources.Load(path.Substring(3));
                action.Invoke(temp, path);
            }
            else
            {
                GameObject temp = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path.Substring(3)));
                action.Invoke(temp, path);
            }
            return;
        }
        int itemobjtype = 0;
        // Unlike the other overload, this one records ResType when the download starts and writes
        // progress to DownLoadProgress instead of calling a progress callback.
        AssetHelper.Load(Common.CurPlan.planid, decoData.styleid, (AssetStatus status, float progress) =>
        {
            switch (status)
            {
                case AssetStatus.StartDownload:
                    AssetAttribute attr = AssetHelper.GetAssetAttribute(decoData.styleid);
                    if (attr != null)
                    {
                        itemobjtype = (int)attr.ResType;
                    }
                    break;
                case AssetStatus.Downloading:
                    DownLoadProgress = progress;
                    break;
                case AssetStatus.Failed:
                    break;
                case AssetStatus.Ready:
                    break;
                default:
                    break;
            }
        }, (UnityEngine.Object itemobj) =>
        {
            AssetAttribute attr = AssetHelper.GetAssetAttribute(decoData.styleid);
            if (attr == null)
            {
                action.Invoke(null, path);
                return;
            }
            itemobjtype = (int)attr.ResType;
            // When loading yields nothing, types 3 and below get a new material using the Standard
            // shader as a fallback, while higher types stay null. The non-empty path lets the
            // caller tell this case apart from a normal load.
            if (!itemobj)
            {
                Debug.Log("资源加载错误！");
                if (itemobjtype <= 3)
                {
                    itemobj = new UnityEngine.Material(Shader.Find("Standard"));
                }
                action.Invoke(itemobj, path);
                return;
            }
            // Loaded objects above type 3 are deactivated but not moved, unlike in the styleid
            // overload.
            if (itemobjtype > 3)
            {
                (itemobj as GameObject).SetActive(false);
            }
            action.Invoke(itemobj, string.Empty);
        });
    }
    /// <summary>
    /// 读取物体数据
    /// </summary>
    /// <param name="modelConfig"></param>
    /// <returns></returns>
    internal static ModelConfig GetConfig(string modelConfig)
    {
        // Performs the same read as IsNew but returns the object itself, or null when none is
        // stored.
        return StorageHelper.Read<ModelConfig>(modelConfig, true);
    }
    //通过id,获取到顶点数据
    internal static Vector2 GetVertexData(string id)
    {
        return CurPlan.GetVertexData(id);
    }
    /// <summary>
    /// 更新数据版本号
    /// </summary>
    internal static void UpdateVersion()
    {
        HousePlanHelper.UpdateVersion();
    }
    /// <summary>
    /// 提示框
    /// </summary>
    /// <param name="info"></param>
    internal static void ShowInfo(string info)
    {
        HTTPEvents.WarningTipsHandle(info);
    }
    /// <summary>
    /// 获取方案的时间
    /// </summary>
    /// <returns></returns>
    internal static int GetPlanTime()
    {
        return HousePlanHelper.SunLight.Time;
    }
    /// <summary>
    /// 门旋转
    /// </summary>
    /// <param name="doorwayid"></param>
    internal static void RotateDoor(string doorwayid)
    {
        HousePlanHelper.RotateDoorway(doorwayid);
        // The doorway data is rotated first; SetDoorway then runs on the already rotated doorway.
        HousePlanHelper.SetDoorway(doorwayid);
    } /// <summary>
      /// 门镜像
      /// </summary>
      /// <param name="doorwayid"></param>
    internal static void MirrorDoor(string doorwayid)
    {
        HousePlanHelper.MirrorDoorway(doorwayid);
    }
    /// <summary>
    /// 墙编号转墙面编号
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    internal static string GetWallfaceId(string id)
    {
       return HousePlanHelper.GetWallFaceId(id);
    }
    /// <summary>
    /// 获取饰品数据
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    internal static GoodsItem GetFittingGoods(string item)
    {
        // Expects "number,text". The part before the first comma is parsed as an Int32, throwing
        // FormatException if it is not numeric, and the second part is passed unchanged. Input
        // without a comma throws IndexOutOfRangeException.
        return GlobalValue.GetAddOns(Int32.Parse(item.Split(',')[0]), item.Split(',')[1]);
    }
    /// <summary>
    /// 计算房间内最大矩形的中心
    /// </summary>
    /// <param name="roomid"></param>
    /// <returns></returns>
    internal static Vector3 GetMaxAreaCenter(string roomid)
    {
        
        // Each wall of the room becomes a BaseSide built from its start and end vertices, length
        // and angle; SetVec runs only after those fields are set.
        List<Wall> wall = HousePlanHelper.GetWallList(roomid);
             
        List<BaseSide> answer = new List<BaseSide>();
        foreach (var item in wall)
        {
            
            BaseSide side = new BaseSide()
            {
                vertex1 =item.StartVertex.Data.ToV3(),
                vertex2 =item.EndVertex.Data.ToV3(),
                sidelength =item.GetLength(),
                sideangle =item.Angle
            };
            side.SetVec();
            answer.Add(side);
        }
        
        // The shared PolygonWithRect singleton must be initialised with the sides before
        // GetMaxRect runs. The centre is read from its state afterwards, and each call replaces
        // the state left by the previous one.
        ISingleton<PolygonWithRect>.Instance.Init(answer);
        ISingleton<PolygonWithRect>.Instance.GetMaxRect();
        Vector3 center = ISingleton<PolygonWithRect>.Instance.A._center;
        return center;
    }
    /// <summary>
    /// 测算功能。。获取物体位置
    /// </summary>
    internal static Vector3 GetItemPos(string itemid)
    {
        // FindAItem's result is dereferenced, so itemid must identify a placed item that has a
        // game object.
        return Common.CurPlan.decoratemanager.FindAItem(itemid).itemgameobj.transform.position;
    }
    /// <summary>
    /// 测算功能。。获取当前选中的物体
    /// </summary>
    internal static GameObject GetChoicedObj()
    {
        return GameobjectManager.Curpickedobj;
    }
    /// <summary>
    /// 检测物体是否为多联射灯
    /// </summary>
    /// <returns></returns>
    internal static bool IsLightOfMul(string itemid)
    {
        // Returns true only when the item has a light and is either a VirlightItem or a
        // CeildecorItem whose light transform has exactly one child. Every other case gives false,
        // including items with no light.
        DecorateItem decorateItem = Common.CurPlan.decoratemanager.FindAItem(itemid);
        if (decorateItem.itemlight != null)
        {
            if ((decorateItem is VirlightItem) || (decorateItem is CeildecorItem && decorateItem.itemlight.mlight.transform.childCount == 1))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 数据格式化
    /// </summary>
    /// <param name="dis"></param>
    /// <returns></returns>
    internal static string DigitalFormat(float dis)
    {
        // The cast truncates toward zero at three decimals, then divides by 1000/Unit.Factor. For
        // example, 1.2345 becomes 1234: with a Factor of 1000 the divisor is 1 and the text is
        // "1234", and with a Factor of 1 it is 1234/1000, giving "1.234".
        int factor = (int)(dis * 1000); //扩大1000；
        string _distance = (factor / (1000f / ConfigHelper.Unit.Factor)).ToString();
        return _distance;
    }
    /// <summary>
    /// 相机控制开关
    /// </summary>
    /// <param name="enable"></param>
    internal static void EnableCameraControl(bool enable)
    {
        CameraControl.Instance.EnableBehaviour = enable;
    }
    /// <summary>
    /// 获取时间戳
    /// </summary>
    /// <returns></returns>
    internal static int GetTimestamp()
    {
        // Returns the seconds elapsed from the fixed epoch in DateTimeToTimestamp to the current
        // local time.
        return DateTimeToTimestamp(DateTime.Now);
    }
    internal static int DateTimeToTimestamp(DateTime time)
    {
        DateTime dt = new DateTime(2018, 7, 1);
        // Convert.ToInt32 rounds the fractional seconds and throws OverflowException once the span
        // leaves the Int32 range, about 68 years either side of the epoch.
        return Convert.ToInt32((time - dt).TotalSeconds);
    }
    internal static DateTime TimestampToDateTime(long timestamp)
    {
        DateTime dt = new DateTime(2018, 7, 1);
        // This is the inverse of DateTimeToTimestamp and uses the same epoch. One second is
        // 10,000,000 ticks, so 60 becomes 600,000,000 ticks, one minute after the epoch.
        long lTime = timestamp * 10000000;
        TimeSpan toNow = new TimeSpan(lTime);
        DateTime resultTime = dt.Add(toNow);
        return resultTime;
    }
    public static string Error_GetCurItemId()
    {
        // Returns "roomid,itemid" for the currently selected furniture, or an empty string when
        // GameobjectManager.Furniture tests false.
        string str = string.Empty;
        if (GameobjectManager.Furniture)
        {
            str = GameobjectManager.Furniture.roomid + ",";
            str += GameobjectManager.Furniture.decitem.itemid;
        }
       
        return str;
    }
    #endregion

}
