/*
 * Holds a house plan's picture gallery, split into all pictures, effect-only pictures and
 * panoramas, and drives uploading, deleting, browsing and capturing those pictures. PlanGallery
 * refills the lists from the server, while RemovePicture and UpdatePicture keep the three lists in
 * step by object reference after local edits. CaptureCamera and ICapturePanorama follow one
 * pattern: turn off highlighting, force ambient occlusion and screen-space reflections on, move
 * the camera to a stored pose if one is given, capture, hand the textures to a UI view, then
 * restore the settings they changed. UploadPicture sends either a new shot or, when an existing
 * picture is passed, that picture's stored metadata and Id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using LitJson;
using System.Collections.Concurrent;
using DG.Tweening;

/// <summary>
/// 导航图的图片
/// </summary>
public class PlanEffectModel : Singleton<PlanEffectModel> {
    /// <summary>
    /// Found by name in PlanGallery and kept out of the two split lists.
    /// </summary>
    public EffectPicture navPicture; //导航图的图片
    public PanoramaLayoutType curPmaType;//全景图的类型
    public List<EffectPicture> effectPictureList = new List<EffectPicture>(); //全部图片
    public List<EffectPicture> effectOnePicList = new List<EffectPicture>(); //只是效果图列表
    public List<EffectPicture> panoramaList = new List<EffectPicture>(); //只是全景图列表

    public string tagStr; //画图的类别
    public int styleId; //模型拍摄的位置类型
    public int viewType; //视角的类型
    public int pnopictureid; //全景截图的ID
    /// <summary>
    /// These counts come from the split lists, so they follow the last PlanGallery call and any
    /// later local edits.
    /// </summary>
    public int EffectCount {
        get {
            return this.effectOnePicList.Count;
        }
    }
    public int PanoraCount {
        get {
            return this.panoramaList.Count;
        }
    }

    public EffectPicture updatePic;

    /// <summary>
    /// 上传图片
    /// </summary>
    /// <param name="picture">图片文件字节数组</param>
    /// <param name="name">图片名称</param>
    public void UploadPicture(byte[] picture, string name, EffectPicture pic, System.Action<EffectPicture, EffectPicture> AddPictureAction) {
        APIHelper.DoWaiting();
        // 把byte[]转换为Texture2D，以便Resolution
        Texture2D texture2D = new Texture2D(1, 1, TextureFormat.DXT5, false);
        // LoadImage resizes the texture to the decoded image, so the 1x1 starting size does not
        // limit the width read next.
        texture2D.LoadImage(picture);
        string resolution = this.GetTextrue2dPixels(texture2D);
        //销毁
        GameObject.DestroyImmediate(texture2D);
        
        string roomId = "";
        string picName = name;
        string descrition = "";
        // These defaults describe a new shot from the main camera; they are overwritten when pic
        // is given.
        string position = Camera.main.transform.position.ToString(); //拍摄时相机位置
        string angle = Camera.main.transform.eulerAngles.ToString(); //拍摄时相机角度
        int updateId = -1;
        // With an existing picture, its room, name, description, pose and Id are sent instead, so
        // the server updates that picture rather than creating a new one.
        if (pic != null) {
            roomId = pic.RoomId;
            picName = pic.Name;
            descrition = pic.Description;
            position = pic.Position.ToString();
            angle = pic.Angle.ToString();
            updateId = pic.Id;
            Debug.Log("不为空·····");
        }
        APIHelper.UploadEffectPicture(
           roomId,
           picName,
           picture,
           descrition,
           HousePlanHelper.Plan.Id,
           position,
           angle,
           0,  // orientation 0:图片，1:全景图
           updateId, // picId 如果是-1就是创建图片 -2是全景图的首图
           resolution,
           (p, status) => {
               // AddPictureAction receives the original pic (null for a new upload) and the
               // picture the server returned, and only on success; a failure calls nothing back.
               if (status == HTTPStatus.Success) {
                   Debug.Log(JsonMapper.ToJson(p));
                   AddPictureAction?.Invoke(pic, p);
               }
           });
    }

    public string GetTextrue2dPixels(Texture2D texture2d) {
        // Classifies by width alone: up to 2240 is HD, up to 3200 is 2K, up to 5760 is 4K and
        // anything wider is 8K. For example, width 3000 fails the first test and returns "2K".
        if (texture2d.width <= 2240) {
            return "HD";
        } else if (texture2d.width <= (1024 + 1024 + 1024 + 128)) {
            return "2K";
        } else if (texture2d.width <= (1920 + 1920 + 1920)) {
            return "4K";
        }else {
            return "8K";
        }
    }

    /// <summary>
    /// 删除户型方案图片
    /// </summary>
    /// <param name="picId">图片ID</param>
    public void DeletePicture(int picId, System.Action action) {
        APIHelper.DoWaiting();
        APIHelper.DeleteEffectPicture(picId, (e, status) => {
            // action may be null; it runs only after a successful delete.
            if (status == HTTPStatus.Success&&action!=null) {
                action();
            }
        });
    }

    //获取户型的图片
    public void PlanGallery(string id, System.Action action) {
        APIHelper.GetHousePlanGallery(id, (list, status) => {
            if (status == HTTPStatus.Success) {
                // Reset only inside the success branch, so on failure the previous lists and
                // navPicture stay as they were.
                this.navPicture = null;
                this.effectPictureList = new List<EffectPicture>();
                this.effectOnePicList = new List<EffectPicture>();
                this.panoramaList = new List<EffectPicture>();
                // effectPictureList is the same list object the callback received, so the later
                // list.Remove also takes the navigation picture out of effectPictureList.
                this.effectPictureList = list;
                foreach (EffectPicture item in this.effectPictureList) {
                    // An item whose name matches the navigation-picture literal is set aside. If
                    // several match, the last one wins and only it is removed below, though none
                    // of them join the two split lists.
                    if (item.Name == "导航图") {
                        this.navPicture = item;
                        continue;
                    } else {
                        // PanoId 0 marks a plain effect picture; any other value files the item as
                        // a panorama.
                        if (item.PanoId == 0) {  //只是效果图列表
                            this.effectOnePicList.Add(item);
                        } else {
                            this.panoramaList.Add(item);  //只是全景图列表
                        }
                    }
                }

                if (this.navPicture != null) {
                    list.Remove(this.navPicture);
                }
                action();
            }
        });
    }

    /// <summary>
    /// 打开图片浏览器
    /// </summary>
    /// <param name="index"></param>
    public void OpenPictureBrowser(int type, int index) {
        // 0 browses all pictures, 1 effect pictures and 2 panoramas; any other type reuses
        // whatever list PhotoEditorModel already holds. index must be valid for the chosen list.
        switch (type) {
            case 0:
                PhotoEditorModel.Instance.pics = this.effectPictureList;
                break;
            case 1:
                PhotoEditorModel.Instance.pics = this.effectOnePicList;
                break;
            case 2:
                PhotoEditorModel.Instance.pics = this.panoramaList;
                break;
        }
        PhotoEditorModel.Instance.curPic = PhotoEditorModel.Instance.pics[index];
        UIManager.Instance.ShowUI(UIType.PhotoEditorView);
    }

    // <summary>
    /// 删除图片
    /// </summary>
    /// <param name="effectPicture"></param>
    public void RemovePicture(EffectPicture effectPicture) {
        EffectPicture tags = this.effectPictureList.Find((effect) => {
            return effectPicture.Id == effect.Id;
        });
        // Removal is by object reference, so a different instance with the same Id stays in place.
        if (this.effectPictureList.Contains(effectPicture)) {
            this.effectPictureList.Remove(effectPicture);
        }
        if (this.effectOnePicList.Contains(effectPicture)) {
            this.effectOnePicList.Remove(effectPicture);
        }
        if (this.panoramaList.Contains(effectPicture)) {
            this.panoramaList.Remove(effectPicture);
        }
    }

    /// <summary>
    /// 修改图片信息
    /// </summary>
    /// <param name="oldPic"></param>
    /// <param name="effectPicture"></param>
    public void UpdatePicture(EffectPicture oldPic,EffectPicture effectPicture) {
        // Each list swaps only the first entry that is the same object as oldPic; a list that does
        // not contain it is left unchanged.
        for (int i = 0; i < this.effectPictureList.Count; i++) {
            if (this.effectPictureList[i] == oldPic) {
                this.effectPictureList[i] = effectPicture;
                break;
            }
        }

        for (int i = 0; i < this.effectOnePicList.Count; i++) {
            if (this.effectOnePicList[i] == oldPic) {
                this.effectOnePicList[i] = effectPicture;
                break;
            }
        }

        for (int i = 0; i < this.panoramaList.Count; i++) {
            if (this.panoramaList[i] == oldPic) {
                this.panoramaList[i] = effectPicture;
                break;
            }
        }

    }

    /// <summary>
    /// 相机截图
    /// </summary>
    /// <param name="imageSizeType"></param>
    public void CaptureCamera(EffectPicture pic, ImageSizeType imageSizeType = ImageSizeType.HD) {
        // 绘制状态不允许截图
        if (LineDraw.State != DrawState.none) {
            return;
        }

        // 关闭物体的高亮描边
        HighlightingEffect highlight = Camera.main.GetComponent<HighlightingEffect>();
        bool highlightBeforeShot = false;
        // The highlight state is saved and put back after the capture, so the shot has no outlines
        // and the user's setting is kept.
        if (highlight) {
            highlightBeforeShot = highlight.enabled;
            highlight.enabled = false;
        }
        // 如果环境效果没有开启，则截图前强开 AO 和 SSR
        var profile = EnvironmentHelper.Profile;
        profile.TryGetSettings(out UnityEngine.Rendering.PostProcessing.AmbientOcclusion ao);
        // Only effects that were off are switched on, and only those are switched off again after
        // the capture.
        bool aoActiveBeforeShot = ao.active;
        profile.TryGetSettings(out UnityEngine.Rendering.PostProcessing.ScreenSpaceReflections ssr);
        bool ssrActiveBeforeShot = ssr.active;
        if (!aoActiveBeforeShot) {
            ao.active = true;
        }
        if (!ssrActiveBeforeShot) {
            ssr.active = true;
        }

        // The grid is hidden for the shot and shown again afterwards, whatever its earlier state
        // was.
        GlobalValue.ToggleGrid(false);

        Texture2D texture;
        // A null pic means a new shot from the main camera; otherwise the stored pose is shot
        // again.
        if (pic==null) { //新截取的
            Debug.Log("新截取的图片" + Camera.main.transform.parent.name);
            string roomId = string.Empty;
            string picName = "俯视图";

            // picName keeps the bird's-eye default unless the camera is in roaming view inside a
            // room.
            this.GetRoomidAndName(ref roomId, ref picName);
            pic = new EffectPicture() { RoomId = roomId, Name = picName };
            // -1 tells the photo editor this is a new picture; an update stores the picture's Id
            // instead.
            PhotoEditorModel.Instance.pictureid = -1;
            texture = TextureHelper.ScreenCapture(imageSizeType, Camera.main);
        } else { //更新图片
            Debug.Log("更新更新更新图片");
            PhotoEditorModel.Instance.pictureid = pic.Id;
            //截图位置和平台都要聚集过去
            Camera camera = null;
            Vector3 currCameraPos = Vector3.zero;
            Vector3 currCameraEuler = Vector3.zero;
            GameObject rotationObj = null;
            CameraView cameraView;
            // A picture whose name matches the bird's-eye literal is shot again from the bird view
            // camera, whose rig is its parent; any other name uses the roaming camera and its
            // grandparent.
            if (pic.Name.Equals("俯视图")) {
                cameraView = CameraView.BirdView;
                camera = CameraControl.Instance.GetCamera(CameraView.BirdView);
                rotationObj = camera.transform.parent.gameObject;
            } else {
                cameraView = CameraView.RoamingView;
                camera = CameraControl.Instance.GetCamera(CameraView.RoamingView);
                rotationObj = camera.transform.parent.parent.gameObject;
            }
            currCameraPos = camera.transform.position;
            currCameraEuler = camera.transform.eulerAngles;

            camera.transform.position = pic.Position;
            camera.transform.eulerAngles = pic.Angle;

            // The rig is activated so the chosen camera can render even when its view is not
            // current, and it is deactivated again after the shot if it is not the current view.
            rotationObj.gameObject.SetActive(true);


            texture = TextureHelper.ScreenCapture(imageSizeType, camera);
            camera.transform.eulerAngles = pic.Angle;
            if (CameraControl.Instance.CurrentView!= cameraView) {
                rotationObj.gameObject.SetActive(false);
            }
            // The camera's own pose is put back after the capture so the user's view does not
            // jump.
            camera.transform.position = currCameraPos;
            camera.transform.eulerAngles = currCameraEuler;
        }

        // The texture and picture are handed to the capture editor before the grid, highlight and
        // effects are restored.
        UIManager.Instance.ShowUI(UIType.CaptureEditorView, null, texture, pic);
        GlobalValue.ToggleGrid(true);
        if (highlight) {
            highlight.enabled = highlightBeforeShot;
        }
        if (!aoActiveBeforeShot) {
            ao.active = false;
        }
        if (!ssrActiveBeforeShot) {
            ssr.active = false;
        }

    }

    private void GetRoomidAndName(ref string roomid, ref string name) {
        // Outside roaming view, the defaults passed in stay as they are.
        if (CameraControl.Instance.CurrentView == CameraView.RoamingView) {
            Vector3 camerPos = Camera.main.transform.position;
            List<RoomController> roomllist = new List<RoomController>();
            // 获取户型下的所有房间列表
            foreach (var roomController in RoomManager.Instance.rooms[HousePlanHelper.PlanInfo.Id]) {
                roomllist.Add(roomController.Value);
            }
            // 遍历房间，寻找识别坐标属于哪个房间
            for (int i = 0; i < roomllist.Count; i++) {
                // The first room whose outline contains the camera's x and z supplies the Id and
                // name; if no room contains it, both keep their defaults.
                if (roomllist[i].PointInRoom(new Vector2(camerPos.x, camerPos.z))) {
                    roomid = roomllist[i].Model.Id;
                    name = roomllist[i].RoomName;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 全景图截图
    /// </summary>
    /// <param name="panoramaSize"></param>
    public void CapturePanorama(EffectPicture effectPicture, PanoramaSizeType panoramaSize = PanoramaSizeType._3K) {
        // Panoramas can only be taken in roaming view; otherwise an error is reported and nothing
        // is captured.
        if (CameraControl.Instance.CurrentView != CameraView.RoamingView) {
            HTTPEvents.ErrorHandle(-1, InfoStr.Plese_Into_Roam);
            return;
        }

        // An unsaved plan is saved first, and the capture runs inside the save callback only if
        // saving succeeds.
        if(MenuBarBehaviour.IsNewPlan){
            MenuBarBehaviour.Save(-1, (success) => {
               if (success) {
                    ICapturePanorama(effectPicture,panoramaSize); 
               }
            });
        }else{
            ICapturePanorama(effectPicture,panoramaSize);
        }

    }

    private void ICapturePanorama(EffectPicture effectPicture, PanoramaSizeType panoramaSize){
        // 关闭物体的高亮描边
        HighlightingEffect highlight = Camera.main.GetComponent<HighlightingEffect>();
        bool highlightBeforeShot = false;
        if (highlight) {
            highlightBeforeShot = highlight.enabled;
            highlight.enabled = false;
        }

        // 如果环境效果没有开启，则截图前强开 AO 和 SSR
        var profile = EnvironmentHelper.Profile;
        profile.TryGetSettings(out UnityEngine.Rendering.PostProcessing.AmbientOcclusion ao);
        bool aoActiveBeforeShot = ao.active;
        profile.TryGetSettings(out UnityEngine.Rendering.PostProcessing.ScreenSpaceReflections ssr);
        bool ssrActiveBeforeShot = ssr.active;
        if (!aoActiveBeforeShot) {
            ao.active = true;
        }
        if (!ssrActiveBeforeShot) {
            ssr.active = true;
        }

        Camera camera = Camera.main;
        // The local pose is saved while the stored pose is applied in world space; the local
        // values are written back after the capture to return the camera.
        var currCameraPos = camera.transform.localPosition;
        var currCameraEuler = camera.transform.localEulerAngles;
        if (effectPicture!=null) {
            camera.transform.position = effectPicture.Position;
            camera.transform.eulerAngles = effectPicture.Angle;
        }

        // The layout is always Equirectangular here, so the switch below yields 2.
        this.curPmaType = PanoramaLayoutType.Equirectangular;
        Texture2D[] textures = TextureHelper.PanoramaCapture(curPmaType, panoramaSize);
        camera.transform.localPosition = currCameraPos;
        camera.transform.localEulerAngles = currCameraEuler;

        // Maps the layout type to the number passed to the viewer: SixSided 1, Equirectangular 2,
        // Compact 3; any other type keeps 1.
        int layout = 1;
        switch (curPmaType) {
            case PanoramaLayoutType.SixSided:
                layout = 1;
                break;
            case PanoramaLayoutType.Equirectangular:
                layout = 2;
                break;
            case PanoramaLayoutType.Compact:
                layout = 3;
                break;
          
        }

        // The captured array is copied into a list and passed to the panorama viewer together with
        // the layout number, a true flag and the picture.
        var tes = new List<Texture2D>(textures);

        UIManager.Instance.ShowUI(UIType.PmaBrowserView, null, tes, layout, true, effectPicture);
        if (highlight) {
            highlight.enabled = highlightBeforeShot;
        }
        if (!aoActiveBeforeShot) {
            ao.active = false;
        }
        if (!ssrActiveBeforeShot) {
            ssr.active = false;
        }
    }
}
