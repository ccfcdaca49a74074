/*
 * Holds the state of one panorama upload, shared by the slots and the controller: the layout type,
 * the file bytes for each face keyed by name, and the EffectPicture describing where it belongs.
 * RecordTexture and RemoveTextureInfo fill and clear faces, and IsFillTexture checks them.
 * UploadPanoramaPicture then sends the six faces, the picture details and a 1920 by 1080 JPEG
 * capture of the panorama camera through APIHelper.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System.IO;

public class UploadPnaPictureModel : Singleton<UploadPnaPictureModel>
{
    /// <summary>
    /// 类型为1代表立方体
    /// </summary>
    public int type = 0;
    /// <summary>
    /// Stays empty until the upload panel's view is made or the first RecordTexture, so IsNullDict
    /// is true and lookups by face name fail before then.
    /// </summary>
    public Dictionary<string, byte[]> bytesDict = new Dictionary<string, byte[]>();
    public EffectPicture picInfo;

    /// <summary>
    /// 初始化字典数据结构
    /// </summary>
    public void InitDict()
    {
        // All six keys start null, so IsNullDict is true and IsFillDict false until faces are
        // recorded.
        bytesDict = new Dictionary<string, byte[]>();
        bytesDict.Add("right", null);
        bytesDict.Add("left", null);
        bytesDict.Add("up", null);
        bytesDict.Add("down", null);
        bytesDict.Add("front", null);
        bytesDict.Add("back", null);
    }

    public void UploadPanoramaPicture(Texture2D texture2d, System.Action<EffectPicture> addPmoAction)
    {
        //1.判断字典是否为空
        //2.类型为立方体时所有图片必须全部填齐，否则提醒用户
        if (!IsFillTexture)
        {
            return;
        }
        string pixel = GetPmoTexture2dPixels(texture2d);
        Debug.Log("我是几像素" + pixel);

        APIHelper.DoWaiting();
        var fileData = MenuBarBehaviour.CaptureCamera(CameraControl.Instance.PanoramaViewCamera, new Rect(0, 0, 1920, 1080)).EncodeToJPG(90);

        // Every key looked up here exists once InitDict has run. For cross and sphere layouts only
        // right holds bytes, and the other five go as null. picInfo must have been set by
        // PassValue, or reading its fields throws.
        APIHelper.UploadPanoramaPicture(bytesDict["right"], bytesDict["left"], bytesDict["up"], bytesDict["down"], bytesDict["front"], bytesDict["back"],
             HousePlanHelper.Plan.Id, picInfo.RoomId, picInfo.Name, picInfo.Description, picInfo.Position.ToString(), picInfo.Angle.ToString(), fileData, 1, type, -1, pixel,
             (p, state) =>
             {
                 Debug.Log(LitJson.JsonMapper.ToJson(p));
                 Debug.Log("上传成功");
                 addPmoAction(p);

                 // Once the upload reports back, the panorama camera renders into
                 // PanoramaManager's render texture.
                 CameraControl.Instance.PanoramaViewCamera.targetTexture = PanoramaManager.Instance.renderTexture;
             });
    }

    public string GetPmoTexture2dPixels(Texture2D texture2d)
    {
        // Labels by width only: 4096 gives 3K, 8192 gives 6K, and anything over 9000 gives 12K.
        if (texture2d.width <= 4500)
        {
            return "3K";
        }
        else if (texture2d.width <= 9000)
        {
            return "6K";
        }
        else
        {
            return "12K";
        }
    }

    /// <summary>
    /// 判断是否可以开始上传图片（type=1立方体贴图时，需要全部填齐）
    /// </summary>
    public bool IsFillTexture
    {
        get
        {
            if (IsNullDict())
            {
                Debug.Log("数据为空，请填入数据");
                HTTPEvents.ErrorHandle(-1, InfoStr.The_Data_Is_Empty);
                return false;
            }
            //判断为立方体贴图
            if (type == 1)
            {
                if (!IsFillDict())
                {
                    Debug.Log("请填充6张图");
                    HTTPEvents.ErrorHandle(-1, InfoStr.Please_Fill_In_6_Pictures);
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// 记录传出的东西
    /// </summary>
    public void RecordTexture(int type, string posName, string path)
    {
        // Switching layout discards every face recorded for the previous one, so the dictionary
        // holds only one layout's bytes at a time.
        if (this.type != type)
        {
            InitDict();
        }
        this.type = type;

        byte[] bytes = File.ReadAllBytes(path);
        bytesDict[posName] = bytes;
    }

    public void RemoveTextureInfo(string posName)
    {
        // Throws if called before the upload panel or a RecordTexture has built the keys.
        bytesDict[posName] = null;
    }

    public bool IsNullDict()
    {
        bool isNull = true;
        foreach (var item in bytesDict.Values)
        {
            if (item != null)
            {
                isNull = false;
                break;
            }
        }
        return isNull;
    }

    public bool IsFillDict()
    {
        // Returns true for an empty dictionary, so IsFillTexture relies on IsNullDict having
        // rejected that case first.
        bool isFill = true;
        foreach (var item in bytesDict.Values)
        {
            if (item == null)
            {
                isFill = false;
                break;
            }
        }
        return isFill;
    }
}
