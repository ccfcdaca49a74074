/*
 * Holds the panorama state that PmaBrowserController writes: the textures, the panorama type, an
 * existing picture and a create flag. It also uploads and saves the panorama. An upload works out
 * the room and camera pose, encodes the faces as JPG by type, and captures a thumbnail. It then
 * sends all of this and, on success, passes the result back to the controller and draws a QR code
 * for its link. A download writes the same textures to a file the user picks.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class PmaBrowserModel : Singleton<PmaBrowserModel>
{
    //要绘制的贴图
    public Texture2D[] texture2ds;

    /// <summary>
    /// When set, an upload reuses this picture's room, name, description, position and angle
    /// instead of reading them from the current camera.
    /// </summary>
    public EffectPicture pic;

    public int type;

    public bool isCreate;

    //上传全景图
    public void UploadPanoramaPicture(Texture2D[] texture2ds, int local, int type, string size, UnityEngine.UI.RawImage qrCode, int id = -1)
    {
        string roomId = string.Empty;
        string roomName = string.Empty;
        string description = string.Empty;
        var position = Camera.main.transform.position.ToString();
        var angle = Camera.main.transform.eulerAngles.ToString();

        if (pic == null)
        {
            var pos = Camera.main.transform.position;
            var rooms = new List<RoomController>();
            foreach (var item in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
            {
                rooms.Add(item.Value);
            }
            // The camera's x and z form a 2D point, and the first room of the current plan that
            // contains it supplies the id and name. If no room contains it, both stay empty.
            for (int i = 0; i < rooms.Count; i++)
            {
                if (rooms[i].PointInRoom(new Vector2(pos.x, pos.z)))
                {
                    roomId = rooms[i].Model.Id;
                    roomName = rooms[i].RoomName;
                    break;
                }
            }
        }
        else
        {
            Debug.Log("更新全景图数据");
            roomId = pic.RoomId;
            roomName = pic.Name;
            description = pic.Description;
            position = pic.Position.ToString();
            angle = pic.Angle.ToString();
        }
        byte[] data0 = null;
        byte[] data1 = null;
        byte[] data2 = null;
        byte[] data3 = null;
        byte[] data4 = null;
        byte[] data5 = null;
        // Each face is encoded as JPG at quality 90. A type outside 1 to 3 leaves all six buffers
        // null.
        switch (type)
        {
            case 1:
                data0 = texture2ds[0].EncodeToJPG(90);
                data1 = texture2ds[1].EncodeToJPG(90);
                data2 = texture2ds[2].EncodeToJPG(90);
                data3 = texture2ds[3].EncodeToJPG(90);
                data4 = texture2ds[4].EncodeToJPG(90);
                data5 = texture2ds[5].EncodeToJPG(90);
                break;
            case 2:
                data0 = texture2ds[0].EncodeToJPG(90);
                break;
            case 3:
                data0 = texture2ds[0].EncodeToJPG(90);
                break;
        }

        // The camera's target texture is saved before the 1920×1080 capture and restored after it,
        // so the panorama camera ends up on its original target.
        var curCamera = CameraControl.Instance.PanoramaViewCamera;
        var curTexture = curCamera.targetTexture;
        var thumbnail = MenuBarBehaviour.CaptureCamera(curCamera, new Rect(0, 0, 1920, 1080));
        curCamera.targetTexture = curTexture;
        //上传
        APIHelper.DoWaiting();
        APIHelper.UploadPanoramaPicture(
            data0,
            data1,
            data2,
            data3,
            data4,
            data5,
            HousePlanHelper.Plan.Id,
            roomId,
            roomName,
            description,
            position,
            angle,
            thumbnail.EncodeToJPG(90),
            local,
            type,
            id,
            size,
            delegate (EffectPicture result, HTTPStatus status)
            {
                // On failure nothing happens. On success the controller shows the result, and a
                // 256×256 QR code is drawn only when the link is non-empty.
                if (status == HTTPStatus.Success)
                {
                    (Singleton<UIManager>.Instance.GetController(UIType.PmaBrowserView) as PmaBrowserController).QrCodeComplete(result);
                    //二维码
                    if (!string.IsNullOrEmpty(result.Link))
                        qrCode.texture = QrCode.Encoding(result.Link, 256, 256);
                }
            });

    }

    //下载
    public void DownloadPic()
    {
        // The default name is a 14-digit timestamp. A cancelled dialog returns an empty path, and
        // nothing is written.
        var path = FileBrowser.SaveFileDialog("图片文件(*.jpg)\0*.jpg", "下载效果图", DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg");
        if (!string.IsNullOrEmpty(path))
        {
            if (type == 1)
            {
                for (int i = 0; i < texture2ds.Length; i++)
                {
                    // For six faces, the chosen file stem is replaced by "1" to "6". For example,
                    // picking room.jpg writes 1.jpg through 6.jpg into the same folder.
                    var name = Path.GetFileNameWithoutExtension(path).Replace(Path.GetFileNameWithoutExtension(path), SetDownloadName(i));
                    var writePath = path.Replace(Path.GetFileNameWithoutExtension(path), name);
                    // Pixels are copied into a fresh RGB24 texture, which gets a mip chain only
                    // when the source has more than one mip level. The copy is encoded at quality
                    // 90, written, then destroyed. The success tip appears once per file, so six
                    // times for type 1.
                    Texture2D temp = new Texture2D(texture2ds[i].width, texture2ds[i].height, TextureFormat.RGB24, texture2ds[i].mipmapCount > 1 ? true : false);
                    temp.SetPixels((texture2ds[i].GetPixels()));
                    File.WriteAllBytes(writePath, temp.EncodeToJPG(90));
                    HTTPEvents.InfoTipsHandle(InfoStr.Pic_DownLoad_Succee);
                    UnityEngine.Object.Destroy(temp);
                }
            }
            else
            {
                Texture2D temp = new Texture2D(texture2ds[0].width, texture2ds[0].height, TextureFormat.RGB24, texture2ds[0].mipmapCount > 1 ? true : false);
                temp.SetPixels(texture2ds[0].GetPixels());
                File.WriteAllBytes(path, temp.EncodeToJPG(90));
                HTTPEvents.InfoTipsHandle(InfoStr.Pic_DownLoad_Succee);
                UnityEngine.Object.Destroy(temp);
            }

        }

    }

    /// <summary>
    /// Maps face indexes 0 to 5 to the names "1" to "6"; any other index gives an empty string.
    /// </summary>
    private string SetDownloadName(int i)
    {
        string name;
        switch (i)
        {
            case 0:
                name = "1";
                break;
            case 1:
                name = "2";
                break;
            case 2:
                name = "3";
                break;
            case 3:
                name = "4";
                break;
            case 4:
                name = "5";
                break;
            case 5:
                name = "6";
                break;
            default:
                name = string.Empty;
                break;
        }
        return name;
    }
}
