/*
 * Gathers the water and electric fittings of every room into dictionaries keyed by type, checks
 * whether the plan meets the rules for drawing pipes and wires, and lets the user drag a drawn
 * horizontal wire segment. Init must run first: it creates or clears the "PipesAndWires" root,
 * fills models and the door-hole lists, sorts the models by type through AddModel, and loads the
 * pipe prefabs. IsRegularForWaterAndElectric reads those dictionaries and returns the message for
 * the first rule that fails, or an empty string. A drag runs IsSelectedWire, then MoveWire on each
 * update, then StopWire. These calls share item, plane, offset and raycast, and MoveWire and
 * StopWire also share the related-model collections. Edited wire vertices are stored in
 * modelVectorsForChanged and saved to the config so a later Init reloads them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lanvafen.MelvoVio.Models;
using ZXing;
using UnityEngine.UI;
using System.Linq;

public partial class ModelWaterAndElectrics : ISingleton<ModelWaterAndElectrics>
{

    /// <summary>
    /// 所有模型
    /// </summary>
    private List<HydropowerAsset> models;
    /// <summary>
    /// 存储 强电，弱电 模型的字典
    /// </summary>
    private Dictionary<HydropowerAssetType, List<HydropowerAsset>> electricModelDict;
    /// <summary>
    /// 储存带有门洞的房间
    /// </summary>
    private Dictionary<string, List<HydropowerDoorHole>> roomIDDoorHoleDict;

    #region 画线

    /// <summary>
    /// Set by IsRegularForWaterAndElectric through HaveHeater to the hot and cold ports found
    /// within radius 15 of the first heater, and reset to null when either is missing.
    /// </summary>
    HydropowerAsset HeatHotOutLet = null, HeatColdOutLet = null;

    /// <summary>
    /// Root object named "PipesAndWires". Init creates it when no object with that name exists.
    /// </summary>
    private GameObject theParent;

    /// <summary>
    /// The three pipe prefabs stay null until Init loads them from Resources.
    /// </summary>
    private GameObject Pipe_StraightObj;
    private GameObject Pipe_BendObj;
    private GameObject Pipe_TShapedObj;

    /// <summary>
    /// 拿来存储要连线的 FromRoomId ToRoomId 列表
    /// </summary>
    private List<FromToRooms> fromToRoomsListForWater;
    /// <summary>
    /// Same role as fromToRoomsListForWater, but for the small electric circuits.
    /// </summary>
    private List<FromToRooms> fromToRoomsListForSmallElectric;

    /// <summary>
    /// 存储包含入线的左右模型的RoomId 和 对应的左右两侧的模型列表
    /// </summary>
    private List<RoomIdLeftRightModel> roomIdLeftRightModelsForWater;
    /// <summary>
    /// Same role as roomIdLeftRightModelsForWater, but for the small electric circuits.
    /// </summary>
    private List<RoomIdLeftRightModel> roomIdLeftRightModelsForSmallElectric;

    /// <summary>
    /// 要固定位置 并以 强电箱 为 key of value
    /// </summary>
    Dictionary<HydropowerAsset, List<HydropowerAsset>> StrongBoxCircuitForFixed;
    /// <summary>
    /// 固定方向的强电箱左侧模型
    /// </summary>
    List<HydropowerAsset> leftForStrongBoxForFixed;
    /// <summary>
    /// 固定方向的强电箱右侧模型
    /// </summary>
    List<HydropowerAsset> rightForStrongBoxForFixed;
    /// <summary>
    /// 存储强电模型的向量数组
    /// </summary>
    private Dictionary<HydropowerAsset, List<Vector3>> electriclModelVectorsForFixed;
    /// <summary>
    /// 拿来存储 模型 以及 画好的线
    /// </summary>
    private Dictionary<string, List<WireItem>> modelWiresAndPipesDict;
    /// <summary>
    /// 拿来存储模型的 门洞信息
    /// </summary>
    private Dictionary<HydropowerAsset, List<HydropowerDoorHole>> modelsDoorHolesDict;

    #endregion

    #region 线条移动

    /// <summary>
    /// 当前选中的线
    /// </summary>
    public WireItem item;
    /// <summary>
    /// Difference between the point where the mouse ray meets the drag plane and the wire's
    /// position at selection. MoveWire subtracts it so the wire keeps its grab point instead of
    /// snapping its centre to the cursor.
    /// </summary>
    private Vector3 offset;
    /// <summary>
    /// Result of the last raycast in IsSelectedWire. The drag plane passes through its point.
    /// </summary>
    RaycastHit hit;
    /// <summary>
    /// Drag plane through the hit point, with the selected wire's up vector as its normal. MoveWire
    /// measures the drag distance along the mouse ray against it.
    /// </summary>
    private Plane plane;
    /// <summary>
    /// Mouse ray. IsSelectedWire sets it, and MoveWire replaces it on each call after reading the
    /// plane distance from it.
    /// </summary>
    private Ray raycast;

    /// <summary>
    /// 记录用户修改过线条端点的模型向量数据 防止 刷新
    /// </summary>
    public List<Lanvafen.MelvoVio.Models.ModelWireVectors> modelVectorsForChanged;

    #endregion

    #region 水路
    /// <summary>
    /// 存储水路模型的字典
    /// </summary>
    private Dictionary<HydropowerAssetType, List<HydropowerAsset>> waterModelDict;
    /// <summary>
    /// Created empty in Init, together with hotModels.
    /// </summary>
    List<HydropowerAsset> coldModels;
    List<HydropowerAsset> hotModels;

    /// <summary>
    /// 存储水路模型的向量数组
    /// </summary>
    private Dictionary<HydropowerAsset, List<Vector3>> waterModelVectorsDict;
    /// <summary>
    /// 特殊点保存输出口到出水口的向量
    /// </summary>
    private Dictionary<HydropowerAsset, Vector3> modelSpecialVectorDict;
    /// <summary>
    /// 拿来存储 房间room 和 对应模型的字典
    /// </summary>
    private Dictionary<string, List<HydropowerAsset>> roomModelsDict;


    /// <summary>
    /// 以distance 距离盒子模型位置 为 key 获得对应的模型
    /// </summary>
    Dictionary<float, HydropowerAsset> toModelVectorDict;

    /// <summary>
    /// 距离小于9米 左侧的 模型 从大到小
    /// </summary>
    List<HydropowerAsset> leftWaterModels;
    /// <summary>
    /// 距离小于9米 右侧的 模型 从大到小
    /// </summary>
    List<HydropowerAsset> rightWaterModels;
    /// <summary>
    /// 从大到小的模型
    /// </summary>
    List<HydropowerAsset> sortModels;
    /// <summary>
    /// 存储 门洞 和 门洞对应线连接的模型
    /// </summary>
    private Dictionary<HydropowerDoorHole, List<HydropowerAsset>> doorHoleModelsDict;
    /// <summary>
    /// 不同房间之间的门洞
    /// </summary>
    private List<HydropowerDoorHole> doorHoleForDifferentRoom;
    #endregion

    #region 小电路
    /// <summary>
    /// 存储 小电路模型 的字典
    /// </summary>
    private Dictionary<string, List<HydropowerAsset>> roomSmallElectricModelsDict;
    HydropowerAsset outModelForSameDoorHole;
    float degreeForAdd;
    /// <summary>
    /// 存储 小电路模型 的字典
    /// </summary>
    private Dictionary<float, HydropowerAsset> toSmallElectricModelVectorDict;
    /// <summary>
    /// 距离小于9米 左侧的 小电路模型 从大到小
    /// </summary>
    List<HydropowerAsset> leftSmallElectricModels;
    /// <summary>
    /// 距离小于9米 右侧的 小电路模型 从大到小
    /// </summary>
    List<HydropowerAsset> rightSmallElectricModels;

    /// <summary>
    /// 小电路地面高度
    /// </summary>
    int numForModels = -1;

    #endregion

    /// <summary>
    /// 没有门洞的房间名
    /// </summary>
    string roomName = string.Empty;


    /// <summary>
    /// Maps another model to the index of one of its wires in modelWiresAndPipesDict that is
    /// affected by the current drag. StopWire walks it to reset materials. IsSelectedWire and
    /// StopWire both replace it with an empty dictionary.
    /// </summary>
    Dictionary<HydropowerAsset, int> relatedModelWireIndexDict = new Dictionary<HydropowerAsset, int>();
    /// <summary>
    /// Keyed by model Id. When a related model's Id is present, StopWire resets that wire through
    /// StopRelatedWire. Otherwise it resets only the indexed wire and the non-straight pieces that
    /// share its WireId and start vertex.
    /// </summary>
    Dictionary<string, bool> horizontalRelatedModel = new Dictionary<string, bool>();
    /// <summary>
    /// Replaced with an empty list whenever a wire is selected or released, the same as the two
    /// dictionaries above.
    /// </summary>
    List<ModelVectorsChangedIndex> changedIndexForVectors = new List<ModelVectorsChangedIndex>();

    //存储包含模型的房间id
    private List<string> rooms = new List<string>();

    /// <summary>
    /// Empty constructor. All collections are built in Init, so no other member here can be used
    /// before Init runs.
    /// </summary>
    public ModelWaterAndElectrics()
    {

    }

    /// <summary>
    /// Only rooms with at least one door hole on their walls have an entry, so a missing key means
    /// the room has no door hole.
    /// </summary>
    public Dictionary<string, List<HydropowerDoorHole>> RoomIDDoorHoleDict
    {
        get { return roomIDDoorHoleDict; }
    }

    /// <summary>
    /// Rebuilds all shared state from HydropowerHelper.Rooms. Calling it again starts from fresh
    /// collections rather than adding to the old ones.
    /// </summary>
    public void Init()
    {
        // On the first call this creates the root. On later calls it destroys the children of the
        // object kept in theParent, which removes the previously drawn pipes and wires.
        if (GameObject.Find("PipesAndWires") == null)
        {
            theParent = new GameObject("PipesAndWires");
        }
        else
        {
            DestroyObj(theParent.transform);
        }

        isStop = false;

        #region 模型
        // Every collection is recreated here, so no entry from an earlier Init carries over.
        StrongBoxCircuitForFixed = new Dictionary<HydropowerAsset, List<HydropowerAsset>>();
        leftForStrongBoxForFixed = new List<HydropowerAsset>();
        rightForStrongBoxForFixed = new List<HydropowerAsset>();
        electriclModelVectorsForFixed = new Dictionary<HydropowerAsset, List<Vector3>>();

        doorHoleModelsDict = new Dictionary<HydropowerDoorHole, List<HydropowerAsset>>();

        modelWiresAndPipesDict = new Dictionary<string, List<WireItem>>();
        waterModelDict = new Dictionary<HydropowerAssetType, List<HydropowerAsset>>();
        modelsDoorHolesDict = new Dictionary<HydropowerAsset, List<HydropowerDoorHole>>();
        modelSpecialVectorDict = new Dictionary<HydropowerAsset, Vector3>();
        fromToRoomsListForWater = new List<FromToRooms>();
        fromToRoomsListForSmallElectric = new List<FromToRooms>();

        roomIdLeftRightModelsForWater = new List<RoomIdLeftRightModel>();
        roomIdLeftRightModelsForSmallElectric = new List<RoomIdLeftRightModel>();

        coldModels = new List<HydropowerAsset>();
        hotModels = new List<HydropowerAsset>();
        waterModelVectorsDict = new Dictionary<HydropowerAsset, List<Vector3>>();
        modelVectorsForChanged = new List<Lanvafen.MelvoVio.Models.ModelWireVectors>();

        // When the user has dragged wires before, the saved vertex lists from the config replace
        // the empty list, so those manual edits win over a fresh layout.
        if (HydropowerHelper.HydropowerConfig.IsChangedWire)
        {
            modelVectorsForChanged = HydropowerHelper.HydropowerConfig.ModelVectors;
        }

        models = new List<HydropowerAsset>();
        electricModelDict = new Dictionary<HydropowerAssetType, List<HydropowerAsset>>();
        doorHoleForDifferentRoom = new List<HydropowerDoorHole>();
        roomIDDoorHoleDict = new Dictionary<string, List<HydropowerDoorHole>>();
        // Each room contributes its ceiling assets, plus the assets and door holes of each of its
        // walls, looked up by wall Id.
        for (int i = 0; i < HydropowerHelper.Rooms.Count; i++)
        {
            models.AddRange(HydropowerHelper.Rooms[i].CeilingAssets);
            List<HydropowerDoorHole> doorHoles = new List<HydropowerDoorHole>();
            foreach (var hole in HydropowerHelper.Rooms[i].Walls)
            {
                doorHoles.AddRange(hole.DoorHoles);
                models.AddRange(HydropowerHelper.GetHydropowerAssets(hole.Id));
            }

            // A room whose walls have no door holes gets no key here. IsHaveDoorHole depends on
            // that absence.
            if (doorHoles.Count > 0)
            {
                roomIDDoorHoleDict.Add(HydropowerHelper.Rooms[i].Id, doorHoles);
            }
        }
        // AddModel must run after models is filled, because it only sorts what is already in that
        // list.
        AddModel();
        FindPathForWaterAndElectric.Init();


        // Resources.Load returns null when the path is missing, so a misplaced prefab shows up
        // only when a pipe is instantiated.
        Pipe_StraightObj = Resources.Load<GameObject>("WaterAndElectricityConnection/Pipe_Straight");
        Pipe_BendObj = Resources.Load<GameObject>("WaterAndElectricityConnection/Pipe_Bend");
        Pipe_TShapedObj = Resources.Load<GameObject>("WaterAndElectricityConnection/Pipe_TShaped");

        #endregion
    }

    /// <summary>
    /// Returns true only when every room has a door-hole entry. At the first room without one, it
    /// stores that room's name from HousePlanHelper.Plan into roomName and returns false. For
    /// example, with rooms A and B where only A has holes: i=0 matches but is not the last room, so
    /// the loop goes on; at i=1 B is missing, so roomName becomes B's name and the result is false.
    /// An empty room list also returns false.
    /// </summary>
    private bool IsHaveDoorHole()
    {
        for (int i = 0; i < HydropowerHelper.Rooms.Count; i++)
        {
            if (!roomIDDoorHoleDict.ContainsKey(HydropowerHelper.Rooms[i].Id))
            {
                Lanvafen.MelvoVio.Models.Room room = HousePlanHelper.Plan.Rooms.Find((m) =>
                {
                    return m.Id == HydropowerHelper.Rooms[i].Id;
                });
                roomName = room.Name;
                return false;
            }
            else
            {
                if (i == HydropowerHelper.Rooms.Count - 1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Destroys the drawn objects under "PipesAndWires", found by name, and empties the type
    /// dictionaries, door holes, water vectors and models. The other collections stay as they are
    /// until the next Init.
    /// </summary>
    public void ClearAll()
    {
        DestroyObj(GameObject.Find("PipesAndWires").transform);
        electricModelDict.Clear();
        roomIDDoorHoleDict.Clear();

        waterModelVectorsDict.Clear();
        waterModelDict.Clear();

        models.Clear();
    }

    #region 先判断是否满足可以连线的条件
    /// <summary>
    /// 判断 用户是否满足连线条件
    /// </summary>
    /// <returns></returns>
    public string IsRegularForWaterAndElectric(bool isSameDirection)
    {
        // The checks run in a fixed order, and only the first failing rule's message is returned.
        // A strong electric box is always required.
        if (!electricModelDict.ContainsKey(HydropowerAssetType.StrongElectricBox) || electricModelDict.Count == 0)
        {
            return InfoStr.Add_ElectricBox;
        }
        // When weak sockets exist, a weak box is required. Otherwise at least one of a weak box, a
        // high-power socket, a small-power socket or a switch panel must exist.
        if (electricModelDict.ContainsKey(HydropowerAssetType.WeakElectricSocket))
        {
            if (!electricModelDict.ContainsKey(HydropowerAssetType.WeakElectricBox))
            {
                return InfoStr.Add_Week_Box;
            }
        }
        else
        {
            if (!electricModelDict.ContainsKey(HydropowerAssetType.WeakElectricBox)
                && !electricModelDict.ContainsKey(HydropowerAssetType.HighPowerSocket)
                && !electricModelDict.ContainsKey(HydropowerAssetType.SmallPowerSocket)
                && !electricModelDict.ContainsKey(HydropowerAssetType.SwitchPanel))
            {
                return InfoStr.Add_Socket;
            }
        }

        // Integer division by 9 compared with the number of strong boxes. With one box, 8 circuits
        // give 8/9=0 and pass, while 9 give 1>=1 and fail. With two boxes, 17 give 1 and pass,
        // while 18 give 2 and fail.
        if (GetBoxCircuitCount(isSameDirection) / 9 >= electricModelDict[HydropowerAssetType.StrongElectricBox].Count)
        {
            return InfoStr.ElectricBox_Maximum_EightLoops;
        }
        // Cold water ports and a water intake must be present together. Each of the two checks
        // rejects one of them without the other.
        if (waterModelDict.ContainsKey(HydropowerAssetType.ColdWaterPort) && !waterModelDict.ContainsKey(HydropowerAssetType.WaterIntake))
        {
            return InfoStr.Add_Water_Inlet;
        }
        if (waterModelDict.ContainsKey(HydropowerAssetType.WaterIntake) && !waterModelDict.ContainsKey(HydropowerAssetType.ColdWaterPort))
        {
            return InfoStr.Add_Water_Outlet;
        }
        // Hot ports need a heater with both a hot port and a cold port inside radius 15 around it.
        if (waterModelDict.ContainsKey(HydropowerAssetType.HotWaterPort))
        {
            if (!HaveHeater(out HeatHotOutLet, 15, HydropowerAssetType.HotWaterPort))
            {
                HeatHotOutLet = null;
                return InfoStr.Add_Heater;
            }
            if (!HaveHeater(out HeatColdOutLet, 15, HydropowerAssetType.ColdWaterPort))
            {
                HeatColdOutLet = null;
                return InfoStr.Add_Heater;
            }

            //移除距离加热器最近的水口
            waterModelDict[HydropowerAssetType.HotWaterPort].Remove(HeatHotOutLet);
        }
        return string.Empty;
    }

    /// <summary>
    /// 判断是否有加热器
    /// </summary>
    /// <param name="model"></param>
    /// <param name="radius"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    private bool HaveHeater(out HydropowerAsset model, float radius, HydropowerAssetType type)
    {
        model = new HydropowerAsset();
        if (!waterModelDict.ContainsKey(HydropowerAssetType.Heater) || !waterModelDict.ContainsKey(type))
        {
            return false;
        }
        else
        {
            // OverlapSphere returns every collider within the radius of the heater's Target
            // position. A port counts only if its GameObject name equals its asset Id.
            Collider[] colliders = Physics.OverlapSphere(waterModelDict[HydropowerAssetType.Heater][0].Target.transform.position, radius);
            for (int i = 0; i < colliders.Length; i++)
            {
                if (waterModelDict[HydropowerAssetType.HotWaterPort].Count > 0)
                {
                    foreach (var m in waterModelDict[type])
                    {
                        UnityEngine.Debug.Log(colliders[i].name);
                        UnityEngine.Debug.Log(m.Id);
                        // The first collider whose name matches a port Id decides the result, so
                        // with several ports in range, the port returned depends on collider
                        // order.
                        if (colliders[i].name == m.Id)
                        {
                            model = m;  //找出在加热器范围内的水口
                            return true;
                        }
                    }
                }


            }
            return false;
        }
    }

    /// <summary>
    /// Destroys every direct child of parent. Unity defers Object.Destroy to the end of the frame,
    /// so childCount stays the same while the loop runs and every child is visited.
    /// </summary>
    public void DestroyObj(Transform parent)
    {
        if (parent.childCount > 0)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                GameObject.Destroy(parent.GetChild(i).gameObject);
            }
        }
    }

    #endregion

    #region 简易版连线

    /// <summary>
    /// 将模型分类存入字典
    /// </summary>
    private void AddModel()
    {
        // Returns early with no models, which leaves both dictionaries empty and makes
        // IsRegularForWaterAndElectric ask for an electric box.
        if (models.Count == 0)
        {
            return;
        }
        // Cold ports, hot ports, intakes and heaters go to waterModelDict, and the six electric
        // types go to electricModelDict. Any other type is ignored. A list is created on the first
        // model of a type, so a key always has at least one model.
        foreach (var model in models)
        {
            if (model.Type == HydropowerAssetType.ColdWaterPort || model.Type == HydropowerAssetType.HotWaterPort
                      || model.Type == HydropowerAssetType.WaterIntake || model.Type == HydropowerAssetType.Heater)
            {
                if (waterModelDict.ContainsKey(model.Type))
                {
                    waterModelDict[model.Type].Add(model);
                }
                else
                {
                    List<HydropowerAsset> hydropowers = new List<HydropowerAsset>();
                    hydropowers.Add(model);
                    waterModelDict.Add(model.Type, hydropowers);
                }
            }
            else if (model.Type == HydropowerAssetType.HighPowerSocket || model.Type == HydropowerAssetType.SmallPowerSocket
                   || model.Type == HydropowerAssetType.StrongElectricBox || model.Type == HydropowerAssetType.WeakElectricBox
                   || model.Type == HydropowerAssetType.WeakElectricSocket || model.Type == HydropowerAssetType.SwitchPanel)
            {
                if (electricModelDict.ContainsKey(model.Type))
                {
                    electricModelDict[model.Type].Add(model);
                }
                else
                {
                    List<HydropowerAsset> hydropowers = new List<HydropowerAsset>();
                    hydropowers.Add(model);
                    electricModelDict.Add(model.Type, hydropowers);
                }
            }

        }

    }

    /// <summary>
    /// 获得电箱的电路数量 高功率点 智能点 开关 或 弱电箱
    /// </summary>
    /// <returns></returns>
    public int GetBoxCircuitCount(bool isSameDirection)
    {
        // Each high-power socket counts as its own circuit. A small-power socket, a switch panel
        // or a weak box adds a single extra circuit, checked in that order, so at most one is
        // added. For example, 3 high-power sockets plus both small-power sockets and a switch
        // panel give 4.
        int count = 0;
        if (electricModelDict.ContainsKey(HydropowerAssetType.HighPowerSocket))
        {
            count += electricModelDict[HydropowerAssetType.HighPowerSocket].Count;
        }
        if (electricModelDict.ContainsKey(HydropowerAssetType.SmallPowerSocket))
        {
            count += 1;
        }
        else if (electricModelDict.ContainsKey(HydropowerAssetType.SwitchPanel))
        {
            count += 1;
        }
        else if (electricModelDict.ContainsKey(HydropowerAssetType.WeakElectricBox))
        {
            count += 1;
        }
        return count;
    }

    /// <summary>
    /// 根据Id获得模型类型
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public HydropowerAssetType GetModelTypeById(string id)
    {
        // Linear search over the models gathered in Init. The first match wins, and an unknown Id
        // gives HydropowerAssetType.None.
        for (int i = 0; i < models.Count; i++)
        {
            if (models[i].Id == id)
            {
                return models[i].Type;
            }
        }
        return HydropowerAssetType.None;
    }

    /// <summary>
    /// 取出模型连线的 顶点集合 保存起来
    /// </summary>
    public void GetAllIVectorFromWires()
    {

        // Nothing is written to the config when no wires have been drawn.
        if (modelWiresAndPipesDict.Count > 0)
        {
            List<WireIVector2> modelVectors = new List<WireIVector2>();
            List<IVector2> wires = new List<IVector2>();
            Vector2 start = new Vector2();
            Vector2 end = new Vector2();
            foreach (var model in modelWiresAndPipesDict)
            {
                for (int i = 0; i < model.Value.Count; i++)
                {
                    // The group index depends only on the model type. It is 0 for high-power
                    // sockets, 1 for a weak box, small-power socket or switch panel, 2 for weak
                    // sockets, and stays -1 for any other type.
                    HydropowerAssetType type = GetModelTypeById(model.Key);
                    int modelIndex = -1;
                    if (type == HydropowerAssetType.HighPowerSocket)
                    {
                        modelIndex = 0;
                    }
                    else if (type == HydropowerAssetType.WeakElectricBox || type == HydropowerAssetType.SmallPowerSocket
                        || type == HydropowerAssetType.SwitchPanel)
                    {
                        modelIndex = 1;
                    }
                    else if (type == HydropowerAssetType.WeakElectricSocket)
                    {
                        modelIndex = 2;
                    }

                    start = Helper.Vec3ToVec2(model.Value[i].StartVertex);
                    end = Helper.Vec3ToVec2(model.Value[i].EndVertex);

                    // Only straight wires whose projected 2D start and end differ are kept, so
                    // segments with equal projected ends are left out.
                    if (model.Value[i].isStraight)
                    {
                        if (start != end)
                        {
                            modelVectors.Add(new WireIVector2(modelIndex, new IVector2(start), new IVector2(end)));
                        }
                    }
                }
            }
            // The config list is replaced only when at least one segment was kept, so an all-empty
            // pass leaves the previous AllModelVectors in place.
            if (modelVectors.Count > 0)
            {
                HydropowerHelper.HydropowerConfig.AllModelVectors = new List<WireIVector2>();
                HydropowerHelper.HydropowerConfig.AllModelVectors = modelVectors;
            }
        }
    }

    /// <summary>
    /// 拿来判断是否选择类直线
    /// </summary>
    public void IsSelectedWire()
    {
        // Casts the mouse ray into the scene. Only a hit whose collider carries a WireItem starts
        // a drag, and any other hit leaves the current selection unchanged.
        raycast = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(raycast, out hit))
        {
            // A Unity component converts to bool as true when it exists on the object.
            bool canChange = hit.collider.GetComponent<WireItem>();
            if (canChange)
            {
                if (flag == 0)
                {
                    flag = 1;
                }

                item = hit.collider.GetComponent<WireItem>();
                // A new selection starts with empty related-model tracking, so entries from the
                // previous drag are not reused.
                relatedModelWireIndexDict = new Dictionary<HydropowerAsset, int>();
                horizontalRelatedModel = new Dictionary<string, bool>();
                changedIndexForVectors = new List<ModelVectorsChangedIndex>();
                // The plane passes through the hit point and faces the wire's up direction. The
                // offset records where on that plane the wire was grabbed, relative to its
                // position.
                plane = new Plane(item.transform.up, hit.point);
                plane.Raycast(raycast, out float dist);
                offset = raycast.GetPoint(dist) - item.transform.position;
            }
        }
    }

    /// <summary>
    /// 滑动结束
    /// </summary>
    /// <param name="item"></param>
    private void StopRelatedWire(WireItem item)
    {
        // Resets the material of the given wire and of every wire of the same model that shared an
        // endpoint with its previous position. A wire qualifies when its start or end equals the
        // given wire's LastStartVertex or LastEndVertex, in any pairing.
        if (modelWiresAndPipesDict.ContainsKey(item.modleId))
        {
            item.ChangeMaterial(false);
            for (int i = 0; i < modelWiresAndPipesDict[item.modleId].Count; i++)
            {
                #region 端点和端点
                if (modelWiresAndPipesDict[item.modleId][i].StartVertex == item.LastStartVertex
                    && modelWiresAndPipesDict[item.modleId][i].EndVertex == item.LastEndVertex)
                {
                    modelWiresAndPipesDict[item.modleId][i].ChangeMaterial(false);
                    continue;
                }
                #endregion

                #region 点和点
                //水平线
                else if (modelWiresAndPipesDict[item.modleId][i].StartVertex == item.LastStartVertex)
                {
                    modelWiresAndPipesDict[item.modleId][i].ChangeMaterial(false);
                    continue;
                }
                //竖直线
                else if (modelWiresAndPipesDict[item.modleId][i].EndVertex == item.LastStartVertex)
                {
                    modelWiresAndPipesDict[item.modleId][i].ChangeMaterial(false);
                    continue;
                }

                //水平线
                else if (modelWiresAndPipesDict[item.modleId][i].EndVertex == item.LastEndVertex)
                {
                    modelWiresAndPipesDict[item.modleId][i].ChangeMaterial(false);
                    continue;
                }
                //竖直线
                else if (modelWiresAndPipesDict[item.modleId][i].StartVertex == item.LastEndVertex)
                {
                    modelWiresAndPipesDict[item.modleId][i].ChangeMaterial(false);
                    continue;
                }
                #endregion

            }
        }
    }

    /// <summary>
    /// 停止线的移动
    /// </summary>
    public void StopWire()
    {
        // Does nothing when no wire is selected.
        if (item != null)
        {
            // Marks the config as edited and stores the changed vectors, so the next Init loads
            // them instead of the automatic layout.
            HydropowerHelper.HydropowerConfig.IsChangedWire = true;
            HydropowerHelper.HydropowerConfig.ModelVectors = modelVectorsForChanged;
            StopRelatedWire(item);
            if (relatedModelWireIndexDict.Count > 0)
            {
                // For each related model, the wire at the stored index is reset either through
                // StopRelatedWire or directly together with its non-straight pieces, depending on
                // horizontalRelatedModel.
                foreach (var item in relatedModelWireIndexDict)
                {
                    //垂直线
                    if (horizontalRelatedModel.ContainsKey(item.Key.Id))
                    {
                        StopRelatedWire(modelWiresAndPipesDict[item.Key.Id][item.Value]);
                    }
                    //水平线
                    else
                    {
                        modelWiresAndPipesDict[item.Key.Id][item.Value].ChangeMaterial(false);

                        if (modelWiresAndPipesDict.ContainsKey(item.Key.Id))
                        {
                            for (int i = 0; i < modelWiresAndPipesDict[item.Key.Id].Count; i++)
                            {
                                if (modelWiresAndPipesDict[item.Key.Id][item.Value].WireId == modelWiresAndPipesDict[item.Key.Id][i].WireId
                                    && modelWiresAndPipesDict[item.Key.Id][item.Value].StartVertex == modelWiresAndPipesDict[item.Key.Id][i].StartVertex
                                    && !modelWiresAndPipesDict[item.Key.Id][i].isStraight)
                                {
                                    modelWiresAndPipesDict[item.Key.Id][i].ChangeMaterial(false);
                                }
                            }
                        }
                    }
                }
            }


            // Clears the selection and the related-model tracking, so the next drag starts from
            // nothing.
            item = null;
            relatedModelWireIndexDict = new Dictionary<HydropowerAsset, int>();
            horizontalRelatedModel = new Dictionary<string, bool>();
            changedIndexForVectors = new List<ModelVectorsChangedIndex>();

        }
    }

    /// <summary>
    /// Saves the model's current vertex list into modelVectorsForChanged, then refits the wires of
    /// the same model next to the moved segment. Relies on index+2 being inside the model's vertex
    /// list, because it reads electriclModelVectorsForFixed[model][index + 2].
    /// </summary>
    private void ReSetRelatedWires(HydropowerAsset model, int index, WireItem item)
    {
        List<IVector3> vectors = new List<IVector3>();
        for (int i = 0; i < electriclModelVectorsForFixed[model].Count; i++)
        {
            vectors.Add(new IVector3(electriclModelVectorsForFixed[model][i]));
        }

        if (modelVectorsForChanged.Count > 0)
        {
            // Replaces the entry for this model Id, or appends one only after the last entry has
            // been checked. For example, with [A,B] and Id C, i=1 is the last entry, so C is
            // appended. With Id A, the entry is replaced at i=0 and the loop stops.
            for (int i = 0; i < modelVectorsForChanged.Count; i++)
            {
                if (modelVectorsForChanged[i].ModelId == item.modleId)
                {
                    modelVectorsForChanged[i].ModelVectors = vectors;
                    break;
                }
                else
                {
                    if (i == modelVectorsForChanged.Count - 1)
                    {
                        modelVectorsForChanged.Add(new Lanvafen.MelvoVio.Models.ModelWireVectors(item.modleId, vectors));
                    }
                }
            }
        }
        else
        {
            modelVectorsForChanged.Add(new Lanvafen.MelvoVio.Models.ModelWireVectors(item.modleId, vectors));
        }


        if (modelWiresAndPipesDict.ContainsKey(item.modleId))
        {
            for (int i = 0; i < modelWiresAndPipesDict[item.modleId].Count; i++)
            {
                #region 普通的水平线

                #region 前一条线和 水平线
                //前一条线 上下移动 前一条线行数
                if (item.WireId == modelWiresAndPipesDict[item.modleId][i].WireId - 1 && modelWiresAndPipesDict[item.modleId][i].isStraight)
                {
                    modelWiresAndPipesDict[item.modleId][i].ResetScale(item.EndVertex, modelWiresAndPipesDict[item.modleId][i].EndVertex
                        , 0, true);
                    continue;
                }
                //后一条线  上下移动 后一条线
                else if (item.WireId == modelWiresAndPipesDict[item.modleId][i].WireId + 1 && modelWiresAndPipesDict[item.modleId][i].isStraight)
                {
                    modelWiresAndPipesDict[item.modleId][i].ResetScale(modelWiresAndPipesDict[item.modleId][i].StartVertex, item.StartVertex
                        , 0, true);
                    continue;
                }
                #endregion
                #region  垂直线

                #region 向上
                //如果是最后一个点 上线，上移 
                else if (item.WireId == modelWiresAndPipesDict[item.modleId][i].WireId && item.LastEndVertex == modelWiresAndPipesDict[item.modleId][i].EndVertex
                    && !modelWiresAndPipesDict[item.modleId][i].isStraight)
                {
                    modelWiresAndPipesDict[item.modleId][i].ResetScale(item.EndVertex, item.EndVertex, 0, true);
                    modelWiresAndPipesDict[item.modleId][i].transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalToFloor(
                                   electriclModelVectorsForFixed[model][index], electriclModelVectorsForFixed[model][index + 1], electriclModelVectorsForFixed[model][index + 2]), 0);
                    continue;
                }
                //如果不是最后一个点 上线，调整旋转角度
                else if (item.WireId == modelWiresAndPipesDict[item.modleId][i].WireId && item.LastStartVertex == modelWiresAndPipesDict[item.modleId][i].StartVertex
                    && !modelWiresAndPipesDict[item.modleId][i].isStraight)
                {
                    modelWiresAndPipesDict[item.modleId][i].ResetScale(item.StartVertex, item.StartVertex, 0, true);
                    modelWiresAndPipesDict[item.modleId][i].transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalToFloor(
                                     electriclModelVectorsForFixed[model][index], electriclModelVectorsForFixed[model][index + 1], electriclModelVectorsForFixed[model][index + 2]), 0);
                    continue;
                }
                //如果是线上面那条对应的模型 线上移
                else if (item.WireId == modelWiresAndPipesDict[item.modleId][i].WireId + 1 && !modelWiresAndPipesDict[item.modleId][i].isStraight)
                {
                    modelWiresAndPipesDict[item.modleId][i].ResetScale(item.StartVertex, item.StartVertex, 0, true);
                    if (index >= 1)
                    {
                        modelWiresAndPipesDict[item.modleId][i].transform.localEulerAngles = new Vector3(0, GetDegreeForHorizontalToFloor(
                                    electriclModelVectorsForFixed[model][index - 1], electriclModelVectorsForFixed[model][index], electriclModelVectorsForFixed[model][index + 1]), 0);
                    }
                    continue;
                }
                #endregion
                #endregion

                #endregion

            }
        }


    }


    /// <summary>
    /// 拿来移动水管和电线
    /// </summary>
    public void MoveWire()
    {
        // Does nothing without a selection. Only straight wires whose start and end heights are
        // equal can be dragged, and anything else drops the selection.
        if (item != null)
        {
            if (item.StartVertex.y != item.EndVertex.y || !item.isStraight)
            {
                item = null;
                return;
            }
            //拿你选择的线的模型比如 是台历下面的线 就找出台历模型连接的 所有线
            if (modelWiresAndPipesDict.ContainsKey(item.modleId))
            {
                // The straight neighbours with WireId one below and one above must also be
                // horizontal. If either one is not, the drag is cancelled before anything moves.
                for (int i = 0; i < modelWiresAndPipesDict[item.modleId].Count; i++)
                {
                    if (modelWiresAndPipesDict[item.modleId][i].isStraight && modelWiresAndPipesDict[item.modleId][i].WireId == item.WireId - 1)
                    {
                        if (modelWiresAndPipesDict[item.modleId][i].StartVertex.y != modelWiresAndPipesDict[item.modleId][i].EndVertex.y)
                        {
                            item = null;
                            return;
                        }
                    }
                    else if (modelWiresAndPipesDict[item.modleId][i].isStraight && modelWiresAndPipesDict[item.modleId][i].WireId == item.WireId + 1)
                    {
                        if (modelWiresAndPipesDict[item.modleId][i].StartVertex.y != modelWiresAndPipesDict[item.modleId][i].EndVertex.y)
                        {
                            item = null;
                            return;
                        }
                    }
                }
            }

            Vector3 pos1 = Camera.main.WorldToScreenPoint(item.gameObject.transform.position);
            Vector3 pos2 = Input.mousePosition;
            pos2.z = pos1.z;
            pos1 = Camera.main.ScreenToWorldPoint(pos2);

            // dist is read from the ray kept from selection or from the previous call. The ray is
            // then refreshed, and that distance is applied along the new mouse ray.
            if (plane.Raycast(raycast, out float dist))
            {
            }

            raycast = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Target point along the current mouse ray, minus the grab offset. Only its difference
            // from the wire's position is used.
            Vector3 pos = raycast.GetPoint(dist) - offset;

            Vector3 deltaVec = pos - item.gameObject.transform.position;

            float height = item.gameObject.transform.position.y;


            // A wire whose IsXAxis is false moves only along x, and any other wire moves only
            // along z. The y value is never changed, so the wire stays at its height.
            if (!item.IsXAxis)
            {
                float z = (item.StartVertex.z + item.EndVertex.z) / 2;
                item.gameObject.transform.position += new Vector3(deltaVec.x, 0, 0);
            }
            else
            {
                float x = (item.StartVertex.x + item.EndVertex.x) / 2;
                item.gameObject.transform.position += new Vector3(0, 0, deltaVec.z);
            }
            // After ResetPos, LastStartVertex is used below to find the segment's old place, and
            // StartVertex and EndVertex are used as its new place.
            item.ResetPos(item.gameObject.transform.position, true);
            int index = -1;
            HydropowerAsset model = new HydropowerAsset();
            // Finds the model by Id and the index of the segment's old start in its vertex list,
            // then overwrites that vertex and the next one. For example, with [P0,P1,P2,P3] and an
            // old start of P1, index is 1 and P1 and P2 are replaced. When nothing matches, index
            // stays -1 and no neighbours are touched.
            foreach (var m in electriclModelVectorsForFixed)
            {
                if (m.Key.Id == item.modleId)
                {
                    model = m.Key;
                    index = m.Value.IndexOf(item.LastStartVertex);
                    if (index >= 0)
                    {
                        m.Value[index] = item.StartVertex;
                        m.Value[index + 1] = item.EndVertex;
                    }
                    break;
                }

            }

            //找到了被移动线的起点
            if (index >= 0)
            {
                ReSetRelatedWires(model, index, item);
                // Other models are updated only when the dragged wire does not belong to a
                // high-power socket. If related models are already recorded, UpdateRelatedModels
                // is called. Otherwise GetRelatedModels is run against the wires of every other
                // model.
                if (relatedModelWireIndexDict.Count > 0 && model.Type != HydropowerAssetType.HighPowerSocket)
                {
                    UpdateRelatedModels();
                }
                else if (relatedModelWireIndexDict.Count == 0 && model.Type != HydropowerAssetType.HighPowerSocket)
                {

                    foreach (var m in modelWiresAndPipesDict)
                    {
                        if (m.Key == item.modleId)
                        {
                            continue;
                        }

                        GetRelatedModels(m.Value, item);
                    }

                }
            }
        }
    }
    #endregion
}
