/*
 * Shows a panorama built from textures passed in through PassValue and uploads it straight away.
 * PassValue stores its arguments in the shared PmaBrowserModel singleton, opens the panorama
 * camera view and builds the panorama for the given type before uploading. When the upload
 * succeeds, the model calls QrCodeComplete. That call stores the returned picture, which the
 * delete, cover, description, link and share handlers need; until then they all return early.
 * Closing destroys the model's textures, so the model owns them once they are passed in.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PmaBrowserController : UIController
{
    private PmaBrowserView pmaBrowserView;

    private Color normalColor = new Color(1, 1, 1);

    private Color selectColor = new Color(250 / 255f, 140 / 255.0f, 19 / 255.0f);

    /// <summary>
    /// Holds the last description sent to the server, so ending an edit with unchanged text sends
    /// nothing.
    /// </summary>
    private string curDescript = string.Empty;

    /// <summary>
    /// Stays null until QrCodeComplete runs after a successful upload.
    /// </summary>
    public EffectPicture curEffectPicture;

    public PmaBrowserController() : base(UIType.PmaBrowserView, UILayer.Top, UIDepth.Forward)
    {

    }

    /// <summary>
    /// Argument layout: [0] a List&lt;Texture2D&gt;, [1] an int panorama type, [2] a bool create
    /// flag, [3] an EffectPicture. Type resets to 1 and the create flag to true on every call, but
    /// pic is only assigned when a fourth argument is given, so it keeps any value a previous call
    /// left.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        Singleton<PmaBrowserModel>.Instance.type = 1;
        Singleton<PmaBrowserModel>.Instance.isCreate = true;
        if (args.Length != 0)
        {
            var texList = args[0] as List<Texture2D>;
            // The array always has six slots, so the six-face case can read indexes 0 to 5. A
            // one-image list fills slot 0 and leaves the other slots null.
            Singleton<PmaBrowserModel>.Instance.texture2ds = new Texture2D[6];
            for (int i = 0; i < texList.Count; i++)
            {
                Singleton<PmaBrowserModel>.Instance.texture2ds[i] = texList[i];
            }
        }
        if (args.Length > 1)
        {
            Singleton<PmaBrowserModel>.Instance.type = (int)args[1];
        }
        if (args.Length > 2)
        {
            Singleton<PmaBrowserModel>.Instance.isCreate = (bool)args[2];
        }
        if (args.Length > 3)
        {
            Singleton<PmaBrowserModel>.Instance.pic = args[3] as EffectPicture;
        }
        // The panorama view is opened and its render texture is shown before SetPamPicture builds
        // the panorama. The upload comes last because it captures a thumbnail from the panorama
        // camera.
        CameraControl.Instance.OpenPanoramaView(true);
        pmaBrowserView.rawImage.texture = PanoramaManager.Instance.renderTexture;
        SetPamPicture(Singleton<PmaBrowserModel>.Instance.type);
        UploadBtnClick();
        base.PassValue(args);
    }



    /// <summary>
    /// Caches the typed view that PassValue and the handlers rely on, and wires every button only
    /// when a view exists.
    /// </summary>
    protected override void SetView()
    {
        if (view != null)
        {
            pmaBrowserView = View as PmaBrowserView;
            pmaBrowserView.close.onClick.AddListener(CloseBtnClick);
            pmaBrowserView.uploadBtn.onClick.AddListener(UploadBtnClick);
            pmaBrowserView.downloadBtn.onClick.AddListener(DownloadBtnClick);
            pmaBrowserView.deleteBtn.onClick.AddListener(Delete);
            pmaBrowserView.setCoverBtn.onClick.AddListener(SetCover);
            pmaBrowserView.descript.onEndEdit.AddListener(Descript);
            pmaBrowserView.openUrlBtn.onClick.AddListener(OpenUrl);
            pmaBrowserView.sendMessageBtn.onClick.AddListener(SendMessage);
            pmaBrowserView.shareToggle.onValueChanged.AddListener(ShareToggleOnValueChange);
        }
    }

    /// <summary>
    /// Called from the model's upload callback on success. The view group fades in over 0.4
    /// seconds, and the picture name is shown with a colon appended.
    /// </summary>
    public void QrCodeComplete(EffectPicture effectPicture)
    {
        curEffectPicture = effectPicture;
        pmaBrowserView.ViewGroup.DOFade(1, 0.4f).Play();
        pmaBrowserView.roomNameTxt.text = effectPicture.Name;
        pmaBrowserView.roomNameTxt.gameObject.AddComponent<LanguageItem>();
        pmaBrowserView.roomNameTxt.text = pmaBrowserView.roomNameTxt.text + ":";
    }

    /// <summary>
    /// An id of -1 is sent when there is no existing picture. Otherwise the existing picture's id
    /// is passed, so the upload targets that record. When the create flag is off, saving is handed
    /// to the UploadPnaPictureController instead.
    /// </summary>
    private void UploadBtnClick()
    {
        var id = -1;
        if (Singleton<PmaBrowserModel>.Instance.pic != null)
        {
            id = Singleton<PmaBrowserModel>.Instance.pic.Id;
        }
        if (Singleton<PmaBrowserModel>.Instance.isCreate)
        {
            Singleton<PmaBrowserModel>.Instance.UploadPanoramaPicture(
                Singleton<PmaBrowserModel>.Instance.texture2ds,
            0,
             Singleton<PmaBrowserModel>.Instance.type,
             Singleton<UploadPnaPictureModel>.Instance.GetPmoTexture2dPixels(
                 Singleton<PmaBrowserModel>.Instance.texture2ds[0]),
                 pmaBrowserView.qrCode,id);
        }
        else
        {
            (Singleton<UIManager>.Instance.GetController(UIType.UploadPnaPictureView) as UploadPnaPictureController).SaveBtnClick();
        }
    }

    private void DownloadBtnClick()
    {
        Debug.Log("下载点击");
        Singleton<PmaBrowserModel>.Instance.DownloadPic();
    }

    /// <summary>
    /// Destroys every texture held in the shared model array, including the ones other panels reach
    /// through the singleton.
    /// </summary>
    private void ClearCache()
    {
        if (Singleton<PmaBrowserModel>.Instance.texture2ds != null && Singleton<PmaBrowserModel>.Instance.texture2ds.Length > 0)
        {
            foreach (var t in Singleton<PmaBrowserModel>.Instance.texture2ds)
            {
                UnityEngine.Object.Destroy(t);
            }
        }
    }
    private void CloseBtnClick()
    {
        ClearCache();
        Singleton<UIManager>.Instance.DestroyUI(UIType.PmaBrowserView);
    }

    /// <summary>
    /// Type 1 hands all six textures to PanoramaManager. Types 2 and 3 each hand over only the
    /// first texture, to different methods. Any other value builds nothing.
    /// </summary>
    private void SetPamPicture(int type)
    {
        switch (type)
        {
            case 3:
                PanoramaManager.Instance.StartProportionPicture(Singleton<PmaBrowserModel>.Instance.texture2ds[0]);
                break;
            case 1:
                PanoramaManager.Instance.StartSixPicutre(
                    Singleton<PmaBrowserModel>.Instance.texture2ds[0],
                     Singleton<PmaBrowserModel>.Instance.texture2ds[1],
                      Singleton<PmaBrowserModel>.Instance.texture2ds[2],
                       Singleton<PmaBrowserModel>.Instance.texture2ds[3],
                        Singleton<PmaBrowserModel>.Instance.texture2ds[4],
                         Singleton<PmaBrowserModel>.Instance.texture2ds[5]);
                break;
            case 2:
                PanoramaManager.Instance.StartSpherePicture(Singleton<PmaBrowserModel>.Instance.texture2ds[0]);
                break;
        }
    }

    //创建全景图
    private void UploadPanoramaPicture()
    {

    }

    /// <summary>
    /// The view closes only on a successful delete; a failed request leaves it open.
    /// </summary>
    private void Delete()
    {
        if (curEffectPicture == null)
            return;
        APIHelper.DoWaiting();
        APIHelper.DeleteEffectPicture(curEffectPicture.Id, delegate (Empty e, HTTPStatus status)
        {
            if (status == HTTPStatus.Success)
            {
                CloseBtnClick();
            }
        });


    }

    /// <summary>
    /// Sets the current picture as the cover of the current plan. On success the personal design
    /// list is refreshed, and its callback does nothing.
    /// </summary>
    private void SetCover()
    {
        if (curEffectPicture == null)
            return;
        APIHelper.DoWaiting();
        APIHelper.ApplyHousePlanCover(
            HousePlanHelper.PlanInfo.Id,
            curEffectPicture.Id,
            delegate (Empty e, HTTPStatus status)
            {
                if (status == HTTPStatus.Success)
                {
                    Singleton<PersonalModel>.Instance.UpdateDesignList(delegate (List<HousePlanInfo> list)
                         {

                         });
                }

            });

    }

    /// <summary>
    /// The stored description is updated before the request is sent, and the request's result is
    /// ignored. Ending an edit twice with "abc" sends one request; the second call returns early.
    /// </summary>
    private void Descript(string value)
    {
        if (curEffectPicture == null || String.IsNullOrEmpty(value) || curDescript.Equals(value))
            return;
        curDescript = value;
        APIHelper.ModifyEffectPicture(curEffectPicture.Id,
        curEffectPicture.Name,
        value,
        delegate (Empty empty, HTTPStatus status) { });
    }

    //点击打开uri
    private void OpenUrl()
    {
        if (curEffectPicture == null)
            return;
        Application.OpenURL(curEffectPicture.Link);
    }

    //转发给好友
    private void SendMessage()
    {
        if (curEffectPicture == null)
            return;
        // The share view receives the picture and a title made of the plan name, a space and the
        // picture name.
        Singleton<UIManager>.Instance.ShowUI(UIType.MessageShareView, null, curEffectPicture,
        HousePlanHelper.PlanInfo.Name + " " + curEffectPicture.Name);
    }

    /// <summary>
    /// Slides the QR panel to x = -154 when the toggle is on and back to 154 when it is off, each
    /// over 0.4 seconds.
    /// </summary>
    private void ShareToggleOnValueChange(bool value)
    {
        if (value)
        {
            pmaBrowserView.qrCodePanel.GetComponent<RectTransform>().DOAnchorPosX(-154, 0.4f).Play();
        }
        else
        {
            pmaBrowserView.qrCodePanel.GetComponent<RectTransform>().DOAnchorPosX(154, 0.4f).Play();
        }

    }

}
