/*
 * Holds the picture editor's shared state as a singleton: the plan info, the list of effect
 * pictures, the selected picture and an optional rendered texture, plus callbacks that views
 * register. Download writes the rendered texture, or the selected picture's cached images, to a
 * JPG file the user picks. Save and ISave upload the rendered texture and report back through
 * closeCallback and effectPictureAction. SetCover and Delete call the server first and change
 * local state only when the reply status is 0. After a delete, the selection moves to a
 * neighbouring picture and deleteCallback reports the old and new indexes.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class PhotoEditorModel : Singleton<PhotoEditorModel>
{
    public HousePlanInfo info;
    public List<EffectPicture> pics;
    public EffectPicture curPic;
    /// <summary>
    /// Rendered image for the current session; when set, Download writes it directly and ISave
    /// uploads it.
    /// </summary>
    public Texture2D tex;
    public Action closeCallback;
    public Action<int, int> deleteCallback;
    public Action<EffectPicture> deletePicCallback;
    /// <summary>
    /// Set to true by Delete after a successful server delete, and reset to false by Init.
    /// </summary>
    public bool deleteOp;
    /// <summary>
    /// Set to true by SetCover after the server accepts the new cover, and reset to false by Init.
    /// </summary>
    public bool newCoverOp;
    public Action<EffectPicture, EffectPicture, int> effectPictureAction;

    /// <summary>
    /// Any value other than 0 or -1 makes ISave update the existing curPic instead of uploading a
    /// new picture.
    /// </summary>
    public int pictureid;

    protected override void Init()
    {
        pics = new List<EffectPicture>();
        deleteOp = false;
        newCoverOp = false;
    }

    public void Share()
    {
    }

    public void Download()
    {
        if (curPic != null)
        {
            // The default name appends a 14-digit timestamp to the picture name; a cancelled
            // dialog gives an empty name and nothing is written.
            string fileName = FileBrowser.SaveFileDialog("图片文件(*.jpg)\0*.jpg", "下载效果图", curPic.Name + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg");
            if (!string.IsNullOrEmpty(fileName))
            {
                if (tex != null)
                {
                    File.WriteAllBytes(fileName, tex.EncodeToJPG(90));
                    HTTPEvents.InfoTipsHandle(InfoStr.Pic_DownLoad_Succee);
                }
                else
                {
                    // Ordinary pictures (PanoId 0), and pictures without face images, are saved
                    // from their single Picture texture.
                    if (curPic.PanoId == 0 || curPic.PanoImgs == null)
                    {
                        Texture2D texture2d = Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, curPic.Picture, true);
                        if (texture2d != null)
                        {
                            Texture2D texture = new Texture2D(texture2d.width, texture2d.height, TextureFormat.RGB24, texture2d.mipmapCount > 1);
                            texture.SetPixels(texture2d.GetPixels());
                            File.WriteAllBytes(fileName, texture2d.EncodeToJPG(90));
                            HTTPEvents.InfoTipsHandle(InfoStr.Pic_DownLoad_Succee);
                            UnityEngine.Object.Destroy(texture);
                        }
                    }
                    else if (curPic.PanoImgs.Count == 6)
                    {
                        for (int i = 0; i < curPic.PanoImgs.Count; i++)
                        {
                            string tempName1 = Path.GetFileNameWithoutExtension(curPic.PanoImgs[i]);
                            string tempName2 = Path.GetFileNameWithoutExtension(fileName);
                            // With fileName C:/out/Room.jpg and face path f/right.png, tempName2
                            // is Room and tempName1 is right, giving C:/out/Room_right.jpg.
                            string tempFile = fileName.Replace(tempName2, tempName2 + "_" + tempName1);
                            Texture2D texture2d = Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, curPic.PanoImgs[i], (texture) => {
                                Texture2D texture1 = new Texture2D(texture.width, texture.height, TextureFormat.RGB24, texture.mipmapCount > 1);
                                texture1.SetPixels(texture.GetPixels());
                                File.WriteAllBytes(tempFile, texture1.EncodeToJPG(90));
                                HTTPEvents.InfoTipsHandle(InfoStr.Pic_DownLoad_Succee);
                                UnityEngine.Object.Destroy(texture1);
                            }, true);
                        }
                    }
                    else
                    {
                        Texture2D texture2d = Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, curPic.PanoImgs[0], (texture) => {
                            Texture2D texture1 = new Texture2D(texture.width, texture.height, TextureFormat.RGB24, texture.mipmapCount > 1);
                            texture1.SetPixels(texture.GetPixels());
                            File.WriteAllBytes(fileName, texture1.EncodeToJPG(90));
                            HTTPEvents.InfoTipsHandle(InfoStr.Pic_DownLoad_Succee);
                            UnityEngine.Object.Destroy(texture1);
                        }, true);
                    }
                }
            }
        }
    }
    public void Save(RawImage qrCode)
    {
        // A plan that has never been saved is saved first, and the picture is uploaded only if
        // that save succeeds.
        if (MenuBarBehaviour.IsNewPlan)
        {
            MenuBarBehaviour.Save(-1, (success) => {
                if (success)
                {
                    ISave(qrCode);
                }
            });
        }
        else
        {
            ISave(qrCode);
        }
    }

    private void ISave(RawImage qrCode)
    {
        APIHelper.DoWaiting();
        // The quality label is taken from the width of the texture being uploaded.
        string quality = GetTextrue2dPixels(tex);
        string position = Camera.main.transform.position.ToString();
        string angle = Camera.main.transform.eulerAngles.ToString();
        // -1 marks a new upload; this local hides the field of the same name, which is read
        // through the singleton on the next line.
        int pictureid = -1;
        // When an existing picture is being edited, its stored position, angle and id are sent
        // instead of the live camera's.
        if (Singleton<PhotoEditorModel>.Instance.pictureid != 0 && Singleton<PhotoEditorModel>.Instance.pictureid != -1)
        {
            position = curPic.Position.ToString();
            angle = curPic.Angle.ToString();
            pictureid = curPic.Id;
        }
        APIHelper.UploadEffectPicture(curPic.RoomId, curPic.Name, tex.EncodeToJPG(90),
            curPic.Description, HousePlanHelper.Plan.Id, position, angle, 0, pictureid, quality, (p, status) => {
                // Status 0 is the success reply; any other status leaves the QR code and callbacks
                // untouched.
                if (status == 0)
                {
                    if (!string.IsNullOrEmpty(p.Picture))
                    {
                        // The QR code encodes the configured picture path joined with the uploaded
                        // picture's path, at 256x256.
                        qrCode.texture = QrCode.Encoding(ConfigHelper.WebConfig.PicturePath + p.Picture, 256, 256);
                    }
                    if (closeCallback != null)
                    {
                        closeCallback();
                    }
                    if (effectPictureAction!=null)
                    {
                        // Receives the edited picture, the picture returned by the server, and the
                        // id that was sent, which is -1 for a new upload.
                        effectPictureAction(curPic, p, pictureid);
                    }
                }
            });
    }

    /// <summary>
    /// Maps texture width to a quality label: 1920 gives HD, 2560 gives 2K, 3840 gives 4K and 7680
    /// gives 8K.
    /// </summary>
    public string GetTextrue2dPixels(Texture2D texture2d)
    {
        if(texture2d.width <= 2240)
        {
            return "HD";
        }else if (texture2d.width <= 3200)
        {
            return "2K";
        }
        else if (texture2d.width <= 5760)
        {
            return "4K";
        }
        else
        {
            return "8K";
        }
    }


    public void Giveup()
    {
        if(closeCallback != null)
        {
            closeCallback();
        }
    }

    public void SetCover()
    {
        // Needs a selected picture and a non-empty plan id.
        if (curPic != null && info.Id != string.Empty)
        {
            APIHelper.DoWaiting();
            APIHelper.ApplyHousePlanCover(info.Id, curPic.Id, (e, status) => 
            {
                if (status == 0)
                {
                    // The plan's cover becomes the picture's thumbnail, and newCoverOp records
                    // that the cover changed.
                    info.Thumb = curPic.Thumb;
                    newCoverOp = true;
                    (Singleton<UIManager>.Instance.GetController(UIType.NewMyDesignView) as NewMyDesignController).UpdateInfo();
                    (Singleton<UIManager>.Instance.GetController(UIType.EditPlanView) as EditPlanController).UpdateCoverImage(info.Thumb);
                }
            });
        }
    }

    public void Delete()
    {
        if (curPic == null || info == null)
            return;

        APIHelper.DoWaiting();
        APIHelper.DeleteEffectPicture(curPic.Id, (e,status) => 
        {
            if (status == 0)
            {
                (Singleton<UIManager>.Instance.GetController(UIType.EditPlanView) as EditPlanController).DeletePlanEffectData(curPic);
                deleteOp = true;
                // The index is read before removal, so it still points to the deleted slot.
                int deleteIndex = pics.IndexOf(curPic);
                Singleton<RawImageManager>.Instance.DestroyTex(curPic.Thumb);
                Singleton<RawImageManager>.Instance.DestroyTex(curPic.Picture);
                // deletePicCallback runs before the picture leaves pics, so handlers still find it
                // in the list.
                if (deletePicCallback != null)
                {
                    deletePicCallback(curPic);
                }
                pics.Remove(curPic);
                // Deleting the cover picture leaves the plan without a thumbnail.
                if (curPic.Thumb == info.Thumb)
                {
                    info.Thumb = string.Empty;
                }
                int nextIndex = -1;
                if (pics.Count > 0)
                {
                    // The next picture takes the deleted slot, wrapping to the start: deleting
                    // index 1 of 3 selects the old index 2, now at 1, while deleting index 2 of 3
                    // gives 2 % 2 = 0, the first picture.
                    nextIndex = deleteIndex % pics.Count;
                    curPic = pics[nextIndex];
                }
                else
                {
                    curPic = null;
                }

                // Reports the deleted index and the next index, which is -1 when the list is now
                // empty; the signature matches PictureBrowser.ItemDelete.
                if (deleteCallback != null)
                {
                    deleteCallback(deleteIndex, nextIndex);
                }
            }
        });
    }

    public void Descript(string s)
    {
        // The description is sent with the next upload in ISave.
        curPic.Description = s;
    }

}
