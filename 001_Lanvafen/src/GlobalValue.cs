using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 全局配置值
/// </summary>
public class GlobalValue
{
    #region 常量
    /// <summary>
    /// 无效值
    /// </summary>
    public const float initFloat = -1000;
    /// <summary>
    /// 无效向量
    /// </summary>
    public static Vector2 initVec2 = new Vector2(initFloat, initFloat);
    /// <summary>
    /// 无效向量
    /// </summary>
    public static Vector3 initVec3 = new Vector3(initFloat, initFloat, initFloat);
    #region 2D
    /// <summary>
    /// 2D 摄像机大小
    /// </summary>
    public const float _2DCamera_Size = 6.5f;
    /// <summary>
    /// 房屋节点父节点坐标偏移量
    /// </summary>
    public const float houseYValue = -0.001f;
    /// <summary>
    /// 2D墙体父节点坐标偏移量
    /// </summary>
    public const float pointYValue = 6.05f;
    /// <summary>
    /// UI父节点父节点坐标偏移量
    /// </summary>
    public const float widgetYValue = 6.1f;
    /// <summary>
    /// 墙的厚度
    /// </summary>
    public const float wallWidth = 0.24f;
    /// <summary>
    /// 墙的高度
    /// </summary>
    public const float wallHeight = 2.9f;
    /// <summary>
    /// 门的高度
    /// </summary>
    public const float doorHeight = 2.1f;
    /// <summary>
    /// 门的宽度
    /// </summary>
    public const float doorWidth = 0.9f;
    /// <summary>
    /// 双开门的宽度
    /// </summary>
    public const float doubleDoorWidth = 1.5f;
    /// <summary>
    /// 推拉门的宽度
    /// </summary>
    public const float moveDoorWidth = 1.5f;
    /// <summary>
    /// 窗的高度
    /// </summary>
    public const float windowHeight = 1.2f;
    /// <summary>
    /// 飘窗的高度
    /// </summary>
    public const float bayWindowHeight = 1.8f;
    /// <summary>
    /// 落地窗的高度
    /// </summary>
    public const float frenchWindowHeight = 2.4f;
    /// <summary>
    /// 窗的宽度
    /// </summary>
    public const float windowWidth = 1.5f;
    /// <summary>
    /// 窗户相对地面的高度
    /// </summary>
    public const float window2floor = 0.9f;
    /// <summary>
    /// 飘窗相对地面的高度
    /// </summary>
    public const float bayWindow2floor = 0.6f;
    /// <summary>
    /// 落地窗相对地面的高度
    /// </summary>
    public const float frenchWindow2floor = 0f;
    /// <summary>
    /// 房间颜色类型移动量
    /// </summary>
    public const float pavingAreaOffset = 0.0003f;
    /// <summary>
    /// 吸附距离 cm
    /// </summary>
    public const float adsorb = 0.075f;
    /// <summary>
    /// 对齐距离 cm
    /// </summary>
    public const float alignRange = 0.1f;
    /// <summary>
    /// 无效距离
    /// </summary>
    public const float invalidDistance = 0.05f;
    /// <summary>
    /// 误差范围
    /// </summary>
    public const float error = 0.001f;
    /// <summary>
    /// 安全距离
    /// </summary>
    public const float safeDistance = 0.01f;
    #endregion
    #region Layer Index
    /// <summary>
    /// 平面视图 Layer
    /// </summary>
    public static int layerTo2D = LayerMask.NameToLayer("2D");
    /// <summary>
    /// UI Layer
    /// </summary>
    public static int layerToUI = LayerMask.NameToLayer("UI");
    /// <summary>
    /// 地面 Layer (floors)
    /// </summary>
    public static int layerToDM = LayerMask.NameToLayer("DM");
    /// <summary>
    /// 墙面 Layer (wall faces)
    /// </summary>
    public static int layerToQM = LayerMask.NameToLayer("QM");
    /// <summary>
    /// 拼花 Layer (paving areas, their tiles, edges and handles)
    /// </summary>
    public static int layerToPH = LayerMask.NameToLayer("PH");
    /// <summary>
    /// 顶面 Layer (ceilings)
    /// </summary>
    public static int layerToDD = LayerMask.NameToLayer("DD");
    /// <summary>
    /// 添加物件 Layer
    /// </summary>
    public static int layerToGoods = LayerMask.NameToLayer("Goods");
    #endregion
    #region 节点名称
    /// <summary>
    /// 墙的标志
    /// </summary>
    public const string LF = "lf";
    /// <summary>
    /// 墙的标志
    /// </summary>
    public const string BK = "bk";
    /// <summary>
    /// 墙的标志
    /// </summary>
    public const string RT = "rt";
    /// <summary>
    /// 墙的标志
    /// </summary>
    public const string FR = "fr";
    /// <summary>
    /// 结构点父节点
    /// </summary>
    public const string vertexsParent = "Vertexs";
    /// <summary>
    /// 墙体父节点
    /// </summary>
    public const string wallsParent = "Walls";
    /// <summary>
    /// 墙体表面父节点
    /// </summary>
    public const string wallsSurfacesParent = "WallsSurfaces";
    /// <summary>
    /// 墙体区域父节点
    /// </summary>
    public const string roomsParent = "Rooms";
    /// <summary>
    /// 门父节点
    /// </summary>
    public const string doorwaysParent = "Doorways";
    /// <summary>
    /// 门盒子父节点
    /// </summary>
    public const string doorwayBoxsParent = "DoorwayBoxs";
    /// <summary>
    /// 房间名字
    /// </summary>
    public const string roomName = "RoomName";
    /// <summary>
    /// 尺寸线
    /// </summary>
    public const string chicun = "ChiCun";
    /// <summary>
    /// 铺砖区域父节点
    /// </summary>
    public const string pavingAreasParent = "PavingAreas";
    /// <summary>
    /// 铺砖区域父节点
    /// </summary>
    public const string areasParent = "Areas";
    /// <summary>
    /// 顶点父节点
    /// </summary>
    public const string areaEdgesParent = "Edges";
    /// <summary>
    /// 区域顶点父节点
    /// </summary>
    public const string areaVertexsParent = "Vertexs";
    /// <summary>
    /// 梁柱结构
    /// </summary>
    public const string structuralPartParent = "StructuralPart";
    /// <summary>
    /// 造型精灵
    /// </summary>
    public const string proBuilderParent = "ProBuilder";
    /// <summary>
    /// BuilderUICanvas
    /// </summary>
    public const string builderAreasParent = "BuilderAreas";
    /// <summary>
    /// BuilderUICanvas
    /// </summary>
    public const string builderUICanvas = "BuilderUICanvas";
    /// <summary>
    /// 选中后外部结构
    /// </summary>
    public const string outStruck = "outStruck";
    /// <summary>
    /// Groove的shader
    /// </summary>
    public const string GrooveShader = "Paving/MultiStackBondDap";
    #endregion
    #endregion
    #region 2D
    /// <summary>
    /// 2D的正墙颜色
    /// </summary>
    public static Color main2DWallColor = Color.black;
    /// <summary>
    /// 2D的背墙颜色
    /// </summary>
    public static Color low2DWallColor = new Color32(240, 240, 240, 255);
    /// <summary>
    /// 选中的墙体
    /// </summary>
    public static Color selectWallColor = new Color32(80, 130, 230, 255);
    /// <summary>
    /// 结构墙体颜色
    /// </summary>
    public static Color structuralPartColor = new Color32(66, 68, 73, 255);
    /// <summary>
    /// 平面视图正常的墙颜色
    /// </summary>
    public static Color normal2DWallColor = new Color32(120, 120, 120, 255);
    /// <summary>
    /// 3D 正常的墙体的颜色
    /// </summary>
    public static Color normal3DWallColor = new Color32(200, 200, 200, 255);
    /// <summary>
    /// 房间名的颜色
    /// </summary>
    public static Color roomNameColor = new Color32(218, 228, 187, 255);
    /// <summary>
    /// 尺寸线文本颜色
    /// </summary>
    public static Color chicunColorInput = new Color32(0, 80, 255, 120);
    /// <summary>
    /// 铺砖绘图颜色
    /// </summary>
    public static Color pavingDraw = new Color32(255, 140, 20, 100);
    /// <summary>
    /// 是否复制了设置
    /// </summary>
    public static bool copySetting = false;
    /// <summary>
    /// 选中铺砖区域时净高的颜色
    /// </summary>
    public static Color selectAreaColor = new Color(255, 60, 10, 255) / 255;
    #endregion
    /// <summary>
    /// 尺寸线颜色
    /// </summary>
    public static Color chicunColor = new Color32(0, 155, 255, 60);
    /// <summary>
    /// 根目录节点
    /// </summary>
    static Transform planRoot;
    /// <summary>
    /// FHZ UI父节点
    /// </summary>
    static Transform _uiParent;
    /// <summary>
    /// 面的2D视图
    /// </summary>
    static Transform parent;
    /// <summary>
    /// 背景图片
    /// </summary>
    static Transform bgPlane;
    /// <summary>
    /// 网格节点
    /// </summary>
    static Transform grid;
    /// <summary>
    /// 总的家装的父节点
    /// </summary>
    static Transform jiazhuang = null;
    /// <summary>
    /// The root is created when first used and is created again if it has been destroyed.
    /// </summary>
    public static Transform PlanRoot
    {
        get
        {
            if (planRoot == null)
            {
                planRoot = new GameObject("PlanRoot").transform;
            }
            return planRoot;
        }
    }
    /// <summary>
    /// This needs an object named UIRoot in the scene. Without it, .transform throws a
    /// NullReferenceException.
    /// </summary>
    public static Transform _UIParent
    {
        get
        {
            if (_uiParent == null)
            {
                _uiParent = GameObject.Find("UIRoot").transform;
            }
            return _uiParent;
        }
    }

    /// <summary>
    /// This needs an object named 2D in the scene, and BgPlane and ToolGrid are looked up under it.
    /// </summary>
    public static Transform _2DParent
    {
        get
        {
            if (parent == null)
            {
                parent = GameObject.Find("2D").transform;
            }
            return parent;
        }
    }
    /// <summary>
    /// 背景图片
    /// </summary>
    public static Transform BgPlane
    {
        get
        {
            if (bgPlane == null)
            {
                bgPlane = _2DParent.Find("BgPlane").transform;
            }
            return bgPlane;
        }
    }
    /// <summary>
    /// 开启和关闭网格
    /// </summary>
    /// <param name="isOn"></param>
    public static void ToggleGrid(bool isOn)
    {
        // The grid is looked up once and cached after that.
        if (grid == null)
        {
            grid = _2DParent.Find("ToolGrid").transform;
        }
        grid.gameObject.SetActive(isOn);
    }
    /// <summary>
    /// 总的家装的父节点
    /// </summary>
    public static Transform JZ
    {
        // The shown plan's house (HouseType.House), looked up again when another plan is shown.
        // This may return null when no House object exists. The lookup is then retried on the next
        // access.
        get
        {
            if(jiazhuang == null || "Homes/" + jiazhuang.name != HouseType.House)
            {
                GameObject jz = GameObject.Find(HouseType.House);
                if (jz)
                {
                    jiazhuang = jz.transform;
                }
            }
            return jiazhuang;
        }
        set
        {
            jiazhuang = value;
        }
    }
    /// <summary>
    /// The order matters: the plan data is deleted before its operation records are cleared and the
    /// drawing state is reset. The clearAll flag does not change anything here.
    /// </summary>
    public static void Clear(bool clearAll)
    {
        ViewHelper.Close();
        Singleton<DataGenerator>.Instance.ExecuteDelete(HousePlanHelper.Plan);
        // This throws if the plan's Id has no entry in HandleDic.
        Singleton<OperationHandler>.Instance.HandleDic[HousePlanHelper.PlanInfo.Id].Clear();

        // 重置绘制状态
        (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).ResetDrawState();

        LineDraw.State = DrawState.none;
        //清空背景图片
        MeshRenderer mesh = _2DParent.Find("BgPlane").GetComponent<MeshRenderer>();
        // The background plane must exist under 2D. Only its renderer is turned off, and its
        // texture stays in place.
        if (mesh && mesh.enabled)
        {
            mesh.enabled = false;
        }
    }

    static List<GoodsItem> cacheAddOns = new List<GoodsItem>();
    public static GoodsItem GetAddOns(int goodsId, string styleId)
    {
        // The first matching item is removed, so each cached add-on can be taken only once. When
        // no item matches, this returns null and removes nothing.
        GoodsItem goods = cacheAddOns.Find(m => m.Id == goodsId && m.StyleId == styleId);
        cacheAddOns.Remove(goods);
        return goods;
    }
    public static void CacheAddOns(List<GoodsItem> goodsItems)
    {
        // Duplicates are kept. Each one is handed out separately by GetAddOns.
        cacheAddOns.AddRange(goodsItems);
    }
}
