/*
 * Shared settings held in public static fields: names for the camera views, string paths for UI,
 * compass and wall or door objects, and default values for placement, highlighting and textures.
 * None is const or readonly, so an assignment anywhere changes the value for every later reader.
 */
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// 全局变量
/// </summary>
public class Global
{
    /// <summary>
    /// 室内参观第一视角
    /// </summary>
    public static string MainCam = "Main View";
    /// <summary>
    /// 近距离
    /// </summary>
    public static string CloseUpCam = "Close-up View";
    public static string BottomCam = "BottomView";
    /// <summary>
    /// 2D视角
    /// </summary>
    public static string TopCam = "2D/TopView";
    public static string FirstCam = "First Person Controller";

    public static string MobileCam = "MobileView";
    /// <summary>
    /// 摄像机控制UI路径
    /// </summary>
    public static string FsvjoyName = "UI_New/Prefabs/Control/CameraControl";
    /// <summary>
    /// 物体控制UI路径
    /// </summary>
    public static string ObjCtrlName = "UI_New/Prefabs/Control/ObjectControl";
    /// <summary>
    /// 门控制UI路径
    /// </summary>
    public static string DoorCtrlName = "UI_New/Prefabs/Control/DoorWindowControl";
    /// <summary>
    /// 纹理控制UI路径
    /// </summary>
    public static string TexCtrlName = "UI_New/Prefabs/Control/TextureControl";
    /// <summary>
    /// 购买UI路径
    /// </summary>
    public static string BuyUIName = "UI_New/Prefabs/Temp/SoftPurchaseUI";
    /// <summary>
    /// 装修列表UI
    /// </summary>
    public static string DecerateListUIName = "UI_New/Prefabs/Temp/DecerateListUI";
    /// <summary>
    /// 指南针
    /// </summary>
    public static string LuoPanName = "Perfab/LuoPan";
    /// <summary>
    /// 墙胚的路径
    /// </summary>
    public static string WallDoor = "Door/walldoor";

    public static string WallWin = "Door/wallwin";

    public static string SimpleWall = "Door/wall";

    public static string DoorWayPath = "Door/doorwinbox";

    public static string FilllightPath = "Perfab/FilllightSFX2";
    // 物体旋转的角度
    public static float DecorateTowardAngle = -90f;
    // 物体高亮的颜色
    public static Color HighLightColor = new Color(255, 60, 10, 255) / 255;
    public static string defaultwalltex = "201601180509292208";

    public static bool IsBatchWallpaper = false;
    public static string defaultmaterial = "Materials/Default/shuinidefault";
    public static Vector3 defaultsize = new Vector3(120, 120, 1);

    public static float TextureRotateAngle = 45;
    public static int OperationScheme = 1;
}
