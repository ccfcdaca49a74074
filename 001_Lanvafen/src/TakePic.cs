/*
 * Shows a floor-plan image on this object's renderer and opens the scale view, taking the image
 * either from a file the user picks or from a downloaded unit map. Start and OnDestroy add and
 * remove the two event listeners, and both paths end in GetPlottingScale and LoadTexture. The
 * static isNewDesign flag is shared by all instances: DownloadUnitMap sets it, TakePhoto checks
 * capacity while it is set, and GetPlottingScale clears it after opening a plan.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections;
using UnityEngine;
using System.Diagnostics;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class TakePic : MonoBehaviour
{
    public static bool isNewDesign;
    Renderer render;
    private void Start()
    {
        EventDispatcher.AddListener(MyEventType.UploadButton, TakePhoto);
        EventDispatcher.AddListener<string, HousePlanInfo>(MyEventType.DownLoadUnitMap, DownloadUnitMap);
        render = transform.GetComponent<Renderer>();
    }


    private void OnDestroy()
    {
        EventDispatcher.RemoveListener(MyEventType.UploadButton, TakePhoto);
        EventDispatcher.RemoveListener<string, HousePlanInfo>(MyEventType.DownLoadUnitMap, DownloadUnitMap);
    }

    private void TakePhoto()
    {
        if (isNewDesign && !Singleton<MainModel>.Instance.CheckCapacity())
        {
            HTTPEvents.ErrorHandle(-1, string.Format(InfoStr.Close_Plan_New, 2));
            return;
        }
        string path = FileBrowser.OpenFileDialog("图像文件(*.png,*.jpg,*.tga)\0*.png;*.jpg;*.jpeg;*.tga", "打开");
        if (!string.IsNullOrEmpty(path))
        {
            TakePhotoFinished(path);
        }
    }
    private void DownloadUnitMap(string path, HousePlanInfo info)
    {
        MJTextureLoader texloaderHttp = new MJTextureLoader();
        HTTPEvents.StartWaitingHandle();
        // A path containing "://" is used as a full URL; any other path is appended to the UI
        // manager's picture path.
        texloaderHttp.LoadTexture(path.Contains("://") ? path : Singleton<UIManager>.Instance.picturePath + path, (tex) =>
        {
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.PlanDesign, null);
            // Set before the coroutine starts, so GetPlottingScale takes the branch that opens a
            // plan first.
            isNewDesign = true;
            StartCoroutine(GetPlottingScale(path, info));
            LoadTexture(tex);
            HTTPEvents.EndWaitingHandle(true);
        }, false, Priority.Normal);
    }


    private void TakePhotoFinished(string path)
    {
        if (string.IsNullOrEmpty(path)) return;
        StartCoroutine(GetPlottingScale(null, null));
        LoadTexture(TextureHelper.LoadTexture(path));
    }

    private void LoadTexture(Texture texture)
    {
        render.material.mainTexture = texture;
        Common.SetupMaterialWithBlendMode(render.material, BlendMode.Fade);
        render.enabled = true;
        Singleton<RoomManager>.Instance.RenderEnable(true);
        // The x scale becomes the aspect ratio with y kept at 1: a 1920x1080 image gives about
        // 1.78.
        transform.localScale = new Vector3((float)texture.width / texture.height, 1f, 1f);
    }

    IEnumerator GetPlottingScale(string texPath, HousePlanInfo info)
    {

        // The first branch runs entirely inside StartCoroutine. The other opens a plan, waits one
        // frame, then sets the camera size, shows the scale view and clears isNewDesign.
        if (Camera.main && !isNewDesign)
        {
            (CameraControl.Instance.GetCameraBehaviour(CameraView.LayoutView) as TopViewBehaviour).OrthographicSize = 6.5f;
            Singleton<UIManager>.Instance.ShowUI(UIType.PlottingTableScaleView, null, texPath);
        }
        else
        {
            if (info != null)
            {
                HousePlanHelper.Create(info);
                GlobalFunc.OpenPlan((info), null);
            }
            else
                GlobalFunc.OpenPlan();
            yield return null;
            (CameraControl.Instance.GetCameraBehaviour(CameraView.LayoutView) as TopViewBehaviour).OrthographicSize = 6.5f;
            Singleton<UIManager>.Instance.ShowUI(UIType.PlottingTableScaleView, null, texPath);
            isNewDesign = false;
        }
    }
}
