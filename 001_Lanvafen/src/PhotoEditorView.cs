/*
 * Presents the photo editor panel. It fades in and out as a canvas group, sizes the picture
 * browser and the panorama image to the screen, and then starts the browser. A left click while
 * this view is the current UI is checked against the browser's parent panel, and the callback
 * given to UIUtility.IsHitUI destroys the view. OpenPanoramaTexture reads the selected picture
 * from PhotoEditorModel, loads its face or sphere images through RawImageManager and passes them
 * to PanoramaManager, while showing the render texture and swapping the preview buttons.
 * ClosePanoramaTexture undoes these view changes.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 图片查看器面板
/// </summary>
public class PhotoEditorView : ViewPresenter
{
    public Toggle share;

    public Button download;

    public Button delete;

    public Button setCover;

    public InputField descript;

    public Text picName;

    public PictureBrowser picturebrowser;

    public ImageView closePanel;

    public Button turnEffectPicRight;

    public Button turnEffectPicLeft;

    public Transform shareQRPanel;

    public RawImage shareQRCode;

    /// <summary>
    /// Not looked up in WhenAwake, which still deactivates it, so it has to be assigned before
    /// WhenAwake runs.
    /// </summary>
    public Button previewBtn;

    public Button quitPreviewBtn;

    /// <summary>
    /// Shows the panorama render texture while a panorama preview is open.
    /// </summary>
    public RawImage rawImage;

    public Button uploadBtn;

    public Button updateBtn;

    protected override void WhenAwake()
    {
        // Starts transparent; Show fades the group to 1 over 0.4 seconds and Hide fades it back to
        // 0.
        ViewGroup.alpha = 0;
        // These lookups overwrite whatever was assigned to the fields, so each child path under
        // Panel must exist.
        picturebrowser = m_transform.Find("Panel/PictureBrowser").GetComponent<PictureBrowser>();
        closePanel = m_transform.Find("Panel/ClosePanel").GetComponent<ImageView>();
        turnEffectPicRight = m_transform.Find("Panel/TurnEffectPicRight").GetComponent<Button>();
        turnEffectPicLeft = m_transform.Find("Panel/TurnEffectPicLeft").GetComponent<Button>();
        rawImage = m_transform.Find("Panel/RawImage").GetComponent<RawImage>();
        quitPreviewBtn = m_transform.Find("Panel/QuitPreviewBtn").GetComponent<Button>();
        uploadBtn = m_transform.Find("Panel/UploadBtn").GetComponent<Button>();
        updateBtn = m_transform.Find("Panel/UpdateBtn").GetComponent<Button>();
        // Both preview buttons start hidden; PictureBrowser toggles a PreviewBtn under the same
        // panel depending on the picture type.
        quitPreviewBtn.gameObject.SetActive(false);
        previewBtn.gameObject.SetActive(false);
    }

    protected override void WhenStart()
    {
        RectTransform pictureBrowserRt = picturebrowser.GetComponent<RectTransform>();
        RectTransform rawImageRt = rawImage.GetComponent<RectTransform>();
        // Width-to-height ratio of the UI root, compared with 16:9 (about 1.778).
        float dotratio = Singleton<UIManager>.Instance.uiRoot.sizeDelta.x / Singleton<UIManager>.Instance.uiRoot.sizeDelta.y;
        // At 16:9 or narrower, the browser takes the full width with height width*9/16, and the
        // raw image takes the full height with width height*16/9. For a 1920x1200 root that gives
        // a 1920x1080 browser and a 2133x1200 raw image.
        if (dotratio <= 1920 * 1.0f / 1080)
        {
            pictureBrowserRt.sizeDelta = new Vector2(Singleton<UIManager>.Instance.uiRoot.sizeDelta.x, 9 * Singleton<UIManager>.Instance.uiRoot.sizeDelta.x / 16);
            rawImageRt.sizeDelta = new Vector2(Singleton<UIManager>.Instance.uiRoot.sizeDelta.y * 16 / 9, Singleton<UIManager>.Instance.uiRoot.sizeDelta.y);
        }
        else
        {
            pictureBrowserRt.sizeDelta = new Vector2(16 * Singleton<UIManager>.Instance.uiRoot.sizeDelta.y / 9, Singleton<UIManager>.Instance.uiRoot.sizeDelta.y);
            rawImageRt.sizeDelta = new Vector2(Singleton<UIManager>.Instance.uiRoot.sizeDelta.x, Singleton<UIManager>.Instance.uiRoot.sizeDelta.x * 9 / 16);
        }
        // Init runs after sizing because PictureBrowser.Excute reads the browser's RectTransform
        // size for the page cell size.
        picturebrowser.Init();
    }

    public override void Show(Action callback = null)
    {
        ShowTween = ViewGroup.DOFade(1, 0.4f);
        base.Show(callback);
    }


    public void Update()
    {
        // Reacts only while this view is the current UI, so clicks made in other views don't close
        // it.
        if (Input.GetMouseButtonDown(0) && Singleton<UIManager>.Instance.currentUI == UIType.PhotoEditorView)
        {
            UIUtility.IsHitUI(picturebrowser.transform.parent, null, () => {
                Singleton<UIManager>.Instance.DestroyUI(UIType.PhotoEditorView);
            });
        }
    }



    public override void Hide(Action callback = null)
    {
        HideTween = ViewGroup.DOFade(0, 0.4f);
        base.Hide(callback);
    }

    public void OpenPanoramaTexture()
    {
        EffectPicture effectPicture = Singleton<PhotoEditorModel>.Instance.curPic;
        // Ordinary effect pictures have PanoId 0 and have no panorama preview.
        if (effectPicture.PanoId == 0)
        {
            Debug.Log("这个不是全景图");
            return;
        }
        CameraControl.Instance.OpenPanoramaView(true);
        Texture2D rightTexture = null;
        Texture2D leftTexture = null;
        Texture2D upTexture = null;
        Texture2D downTexture = null;
        Texture2D frontTexture = null;
        Texture2D backTexture = null;
        // The raw image shows PanoramaManager's render texture for as long as the preview is
        // active.
        rawImage.texture = PanoramaManager.Instance.renderTexture;
        rawImage.gameObject.SetActive(true);
        quitPreviewBtn.gameObject.SetActive(true);
        previewBtn.gameObject.SetActive(false);
        switch (effectPicture.PanoType)
        {
            // Six-face panoramas list their faces in PanoImgs as right, left, up, down, front,
            // back.
            case (int)PanoTypeEnum.Six:
                Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, effectPicture.PanoImgs[0], (texture2d)=> {
                    // Clamp stops edge texels from wrapping around and sampling the opposite side
                    // at face seams.
                    texture2d.wrapMode =  TextureWrapMode.Clamp;
                    rightTexture = texture2d;
                }, false);
                Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, effectPicture.PanoImgs[1], (texture2d) => {
                    texture2d.wrapMode = TextureWrapMode.Clamp;
                    leftTexture = texture2d;
                }, false);
                Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, effectPicture.PanoImgs[2], (texture2d) => {
                    texture2d.wrapMode = TextureWrapMode.Clamp;
                    upTexture = texture2d;
                }, false);
                Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, effectPicture.PanoImgs[3], (texture2d) => {
                    texture2d.wrapMode = TextureWrapMode.Clamp;
                    downTexture = texture2d;
                }, false);
                Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, effectPicture.PanoImgs[4], (texture2d) => {
                    texture2d.wrapMode = TextureWrapMode.Clamp;
                    frontTexture = texture2d;
                }, false);
                Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, effectPicture.PanoImgs[5], (texture2d) => {
                    texture2d.wrapMode = TextureWrapMode.Clamp;
                    backTexture = texture2d;
                    // The panorama starts in the sixth face's callback, using whichever textures
                    // the first five callbacks have stored by then.
                    PanoramaManager.Instance.StartSixPicutre(rightTexture, leftTexture, upTexture, downTexture, frontTexture, backTexture);
                }, false);
                break;
            // A sphere panorama uses a single image.
            case (int)PanoTypeEnum.Sphere:
                Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, effectPicture.PanoImgs[0], (texture2d) => {
                    texture2d.wrapMode = TextureWrapMode.Clamp;
                    backTexture = texture2d;
                    PanoramaManager.Instance.StartSpherePicture(backTexture);
                }, false);
                break;
            // An untyped panorama is judged by image count: more than one image is read as six
            // faces, and a single image as a sphere.
            case 0:
                if (effectPicture.PanoImgs.Count > 1)
                {
                    Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, effectPicture.PanoImgs[0], (texture2d) => {
                        texture2d.wrapMode = TextureWrapMode.Clamp;
                        rightTexture = texture2d;
                    }, false);
                    Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, effectPicture.PanoImgs[1], (texture2d) => {
                        texture2d.wrapMode = TextureWrapMode.Clamp;
                        leftTexture = texture2d;
                    }, false);
                    Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, effectPicture.PanoImgs[2], (texture2d) => {
                        texture2d.wrapMode = TextureWrapMode.Clamp;
                        upTexture = texture2d;
                    }, false);
                    Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, effectPicture.PanoImgs[3], (texture2d) => {
                        texture2d.wrapMode = TextureWrapMode.Clamp;
                        downTexture = texture2d;
                    }, false);
                    Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, effectPicture.PanoImgs[4], (texture2d) => {
                        texture2d.wrapMode = TextureWrapMode.Clamp;
                        frontTexture = texture2d;
                    }, false);
                    Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, effectPicture.PanoImgs[5], (texture2d) => {
                        texture2d.wrapMode = TextureWrapMode.Clamp;
                        backTexture = texture2d;
                        PanoramaManager.Instance.StartSixPicutre(frontTexture, backTexture, leftTexture, rightTexture, upTexture, downTexture);
                       
                        PanoramaManager.Instance.StartSixPicutre(rightTexture, leftTexture, upTexture, downTexture, frontTexture, backTexture);
                    }, false);
                }
                else
                {
                    Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, effectPicture.PanoImgs[0], (texture2d) => {
                        texture2d.wrapMode = TextureWrapMode.Clamp;
                        backTexture = texture2d;
                        PanoramaManager.Instance.StartSpherePicture(backTexture);
                    }, false);
                }
                break;
            // A proportion panorama also uses a single image, passed to StartProportionPicture.
            case (int)PanoTypeEnum.Proportion:
                Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, effectPicture.PanoImgs[0], (texture2d) => {
                    texture2d.wrapMode = TextureWrapMode.Clamp;
                    backTexture = texture2d;
                    PanoramaManager.Instance.StartProportionPicture(backTexture);
                }, false);
                break;
        }
    }

    public void ClosePanoramaTexture()
    {
        // Turns the panorama camera view off, hides the render texture and the quit button, and
        // shows the preview button again.
        CameraControl.Instance.OpenPanoramaView(false);
        rawImage.gameObject.SetActive(false);
        quitPreviewBtn.gameObject.SetActive(false);
        previewBtn.gameObject.SetActive(true);
    }
    private void CreateTexture2d()
    {

    }
}
