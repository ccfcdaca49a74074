/*
 * Runs the editor for the list of pictures held in PhotoEditorModel. The picture browser reports
 * each page change through SetCurPic, which makes the matching picture the model's curPic and
 * shows its name and description. Buttons act on that curPic through the model or through local
 * handlers. After a delete the model calls DeleteCallBack, which closes the editor once the list
 * is empty. DestroyView unhooks the handlers, runs the model's closeCallback, and refreshes the
 * design editor or my-design view when the model's deleteOp or newCoverOp flag is set and that
 * view is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;

public class PhotoEditorController : UIController
{
    private PhotoEditorView photoEditorView;
    /// <summary>
    /// Holds the description last shown or sent for curPic; Descript skips any value equal to it.
    /// </summary>
    private string curDescript = string.Empty;
    public PhotoEditorController() : base(UIType.PhotoEditorView, UILayer.Top, UIDepth.Forward)
    {

    }

    protected override void SetView()
    {
        // With an empty list nothing is wired and photoEditorView stays unset.
        if (Singleton<PhotoEditorModel>.Instance.pics.Count > 0)
        {
            photoEditorView = View as PhotoEditorView;
            Singleton<PhotoEditorModel>.Instance.deleteCallback += DeleteCallBack;
            photoEditorView.picturebrowser.SetCurPageAction = SetCurPic;
            photoEditorView.download.onClick.AddListener(Singleton<PhotoEditorModel>.Instance.Download);
            photoEditorView.delete.onClick.AddListener(Singleton<PhotoEditorModel>.Instance.Delete);
            photoEditorView.setCover.onClick.AddListener(Singleton<PhotoEditorModel>.Instance.SetCover);
            // Both the model's Descript and the local one receive the same committed text.
            photoEditorView.descript.onEndEdit.AddListener(Singleton<PhotoEditorModel>.Instance.Descript);
            photoEditorView.descript.onEndEdit.AddListener(Descript);
            photoEditorView.closePanel.AddClickListener(CloseBtnClick);
            photoEditorView.turnEffectPicLeft.onClick.AddListener(TurnEffectPicLeftClick);
            photoEditorView.turnEffectPicRight.onClick.AddListener(TurnEffectPicRightClick);
            photoEditorView.uploadBtn.onClick.AddListener(UploadBtnClick);
            photoEditorView.updateBtn.onClick.AddListener(UpdateBtnClick);

            photoEditorView.share.onValueChanged.AddListener(ShareBtnClick);
            photoEditorView.previewBtn.onClick.AddListener(PreviewBtnClick);
            photoEditorView.quitPreviewBtn.onClick.AddListener(QuitPreviewBtnClick);
            // Hovering colours the preview button's image and text; see the enter and exit
            // handlers.
            UIClickListener.Get(photoEditorView.previewBtn.gameObject).MouseEnterHandler = PreviewBtnMouseEnter;
            UIClickListener.Get(photoEditorView.previewBtn.gameObject).MouseExitHandler = PreviewBtnMouseExit;
        }
    }

    private void UploadBtnClick()
    {
        // PanoId 0 only closes the editor; any other value closes it and then opens the upload
        // view with the current picture.
        int panoId = Singleton<PhotoEditorModel>.Instance.curPic.PanoId;
        if (panoId == 0)
        {
            Singleton<UIManager>.Instance.DestroyUI(UIType.PhotoEditorView, null);
        }
        else
        {
            Singleton<UIManager>.Instance.DestroyUI(UIType.PhotoEditorView, null);
            Singleton<UIManager>.Instance.ShowUI(UIType.UploadPnaPictureView, null, new object[] { Singleton<PhotoEditorModel>.Instance.curPic });
        }
    }
    private void UpdateBtnClick()
    {
        // Both branches only close the editor.
        int panoId = Singleton<PhotoEditorModel>.Instance.curPic.PanoId;
        if (panoId == 0)
        {
            Singleton<UIManager>.Instance.DestroyUI(UIType.PhotoEditorView, null);
        }
        else
        {
            Singleton<UIManager>.Instance.DestroyUI(UIType.PhotoEditorView, null);
        }

    }
    //关闭全景图界面
    private void QuitPreviewBtnClick()
    {
        // Hides the panorama view that PreviewBtnClick opened.
        photoEditorView.ClosePanoramaTexture();
    }
    //全景预览按钮动画效果
    private void PreviewBtnMouseEnter(GameObject obj)
    {
        // Hover tints the image and text to RGB 250,140,19; exit and click set them back to white.
        photoEditorView.previewBtn.transform.Find("Image").GetComponent<Image>().color = new Color(250f / 255f, 140f / 255f, 19f / 255f);
        photoEditorView.previewBtn.transform.Find("Text").GetComponent<Text>().color = new Color(250f / 255f, 140f / 255f, 19f / 255f);
    }
    //全景预览按钮动画效果
    private void PreviewBtnMouseExit(GameObject obj)
    {
        photoEditorView.previewBtn.transform.Find("Image").GetComponent<Image>().color = new Color(1f, 1f, 1f);
        photoEditorView.previewBtn.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 1f, 1f);
    }
    //全景预览按钮动画效果
    private void PreviewBtnClick()
    {
        // White is restored first because the click arrives while the hover tint is still on.
        photoEditorView.previewBtn.transform.Find("Image").GetComponent<Image>().color = new Color(1f, 1f, 1f);
        photoEditorView.previewBtn.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 1f, 1f);
        // Opens the panorama camera view and shows the raw image, then points it at the panorama
        // manager's render texture.
        CameraControl.Instance.OpenPanoramaView(true);
        photoEditorView.rawImage.gameObject.SetActive(true);
        photoEditorView.OpenPanoramaTexture();
        photoEditorView.rawImage.texture = PanoramaManager.Instance.renderTexture;

    }

    //判断分享按钮的状态
    private void ShareBtnClick(bool value)
    {
        // Only switching on acts. The tip text is chosen by whether PanoId is non-zero, and the
        // title is the model's info name, a space and the picture name.
        if (value)
        {
            if (Singleton<PhotoEditorModel>.Instance.curPic.PanoId != 0)
            {
                Singleton<UIManager>.Instance.ShowUI(UIType.PanoramaTipsView, null, new object[] { Singleton<PhotoEditorModel>.Instance.curPic, "全景图生成成功，扫描二维码立即体验", "打开微信扫一扫，手机查看全景图", Singleton<PhotoEditorModel>.Instance.info.Name + " " + Singleton<PhotoEditorModel>.Instance.curPic.Name });
            }
            else
            {
                Singleton<UIManager>.Instance.ShowUI(UIType.PanoramaTipsView, null, new object[] { Singleton<PhotoEditorModel>.Instance.curPic, "渲染图生成成功，扫描二维码立即体验", "打开微信扫一扫，手机查看全景图", Singleton<PhotoEditorModel>.Instance.info.Name + " " + Singleton<PhotoEditorModel>.Instance.curPic.Name });
            }
        }
    }

    //图集往右边
    private void TurnEffectPicRightClick()
    {
        // An open panorama preview, detected by its quit button being active, is closed before the
        // browser turns.
        if (photoEditorView.quitPreviewBtn.gameObject.activeSelf)
        {
            QuitPreviewBtnClick();
        }
        photoEditorView.picturebrowser.TurnEffectPicRightClick();

    }
    //图集往左边
    private void TurnEffectPicLeftClick()
    {
        if (photoEditorView.quitPreviewBtn.gameObject.activeSelf)
        {
            QuitPreviewBtnClick();
        }
        photoEditorView.picturebrowser.TurnEffectPicLeftClick();
    }
    /// <summary>
    /// Closing goes through UIManager.DestroyUI, as the upload and update buttons do.
    /// </summary>
    private void CloseBtnClick(GameObject obj)
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.PhotoEditorView, null);
    }
    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            Singleton<PhotoEditorModel>.Instance.deleteCallback -= DeleteCallBack;
            photoEditorView.picturebrowser.SetCurPageAction -= SetCurPic;
            photoEditorView.share.onValueChanged.RemoveListener(ShareBtnClick);
            photoEditorView.download.onClick.RemoveListener(Singleton<PhotoEditorModel>.Instance.Download);
            photoEditorView.delete.onClick.RemoveListener(Singleton<PhotoEditorModel>.Instance.Delete);
            photoEditorView.setCover.onClick.RemoveListener(Singleton<PhotoEditorModel>.Instance.SetCover);
            photoEditorView.descript.onEndEdit.RemoveListener(Singleton<PhotoEditorModel>.Instance.Descript);
            photoEditorView.descript.onEndEdit.RemoveListener(Descript);
            // closeCallback runs before the refreshes below and before base.DestroyView.
            if (Singleton<PhotoEditorModel>.Instance.closeCallback != null)
            {
                Singleton<PhotoEditorModel>.Instance.closeCallback.Invoke();
            }
            // The flags are read here and not reset, and each refresh runs only if its view is
            // loaded.
            if (Singleton<PhotoEditorModel>.Instance.deleteOp)
            {
                if (Singleton<UIManager>.Instance.LoadedUI(UIType.DesignEditorView))
                {
                    (Singleton<UIManager>.Instance.GetController(UIType.DesignEditorView) as DesignEditorContoller).FillTextAndImage();
                }
            }
            if (Singleton<PhotoEditorModel>.Instance.newCoverOp)
            {
                // The thumbnail refresh uses the id of the model's info.
                if (Singleton<UIManager>.Instance.LoadedUI(UIType.MyDesignView))
                {
                    (Singleton<UIManager>.Instance.GetController(UIType.MyDesignView) as MyDesignController).UpdateThumb(Singleton<PhotoEditorModel>.Instance.info.Id);
                }
            }

            base.DestroyView(callback);

        }
    }

    // 选中当前图集
    private void SetCurPic(string picture)
    {
        // The first picture whose Picture string equals the browser's page value becomes curPic.
        Singleton<PhotoEditorModel>.Instance.curPic = Singleton<PhotoEditorModel>.Instance.pics.Find(p => p.Picture == picture);
        photoEditorView.picName.text = Singleton<PhotoEditorModel>.Instance.curPic.Name;
        // A null description shows as empty, and curDescript is synced so that committing the
        // shown text again is not sent.
        photoEditorView.descript.text = Singleton<PhotoEditorModel>.Instance.curPic.Description ?? string.Empty;
        curDescript = photoEditorView.descript.text;
    }

    //删除后的回调
    private void DeleteCallBack(int deleteIndex, int nextIndex)
    {
        // When a delete leaves nothing, this controller's DestroyView is called directly and the
        // browser is not updated.
        if (Singleton<PhotoEditorModel>.Instance.pics.Count == 0)
        {
            DestroyView();
            Debug.Log("没有图集");
            return;
        }
        // The browser removes deleteIndex and moves to nextIndex; the labels are then refilled
        // from the model's curPic if it is set.
        photoEditorView.picturebrowser.ItemDelete(deleteIndex, nextIndex);
        if (Singleton<PhotoEditorModel>.Instance.curPic != null)
        {
            photoEditorView.picName.text = Singleton<PhotoEditorModel>.Instance.curPic.Name;
            photoEditorView.descript.text = Singleton<PhotoEditorModel>.Instance.curPic.Description ?? string.Empty;
            curDescript = photoEditorView.descript.text;
        }
    }
    private void Descript(string value)
    {
        // Same rule as the capture editor: empty input and repeats of the last value are ignored;
        // the last value is the description the picture on screen was shown with or last given.
        if (string.IsNullOrEmpty(value) || curDescript.Equals(value))
        {
            return;
        }
        curDescript = value;                                                           //       存储当前图集的描述

        // Sent for the model's curPic, keeping its name; the reply is ignored.
        APIHelper.ModifyEffectPicture(Singleton<PhotoEditorModel>.Instance.curPic.Id, Singleton<PhotoEditorModel>.Instance.curPic.Name, value, (Empty empty, HTTPStatus status) =>
        {

        });
    }
}
