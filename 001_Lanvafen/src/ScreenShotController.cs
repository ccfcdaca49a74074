/*
 * Runs the thumbnail capture dialog for the furniture editor. SetView opens a hollow-out mask over
 * the capture area and hooks the close, save, local-upload and lighting toggles. Saving renders
 * the screenshot camera into a texture the size of the UI root, crops a centred square as wide as
 * the rendering panel, and hands the result to FurnitureEditView's thumbnail. Local upload loads
 * an image file into the same two fields. Both end by closing the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lanvafen.HouseBox;

public class ScreenShotController : UIController
{
    private ScreenShotView screenShotView;

    public ScreenShotController() : base(UIType.ScreenShotView, UILayer.Top, UIDepth.Forward)
    {

    }

    public override void PassValue(object[] args)
    {
    }

    protected override void SetView()
    {
        if(view != null)
        {
            screenShotView = View as ScreenShotView;
            screenShotView.closeBtn.onClick.AddListener(CloseBtnClickHandler);
            // CloseBtnClickHandler destroys this mask again.
            Singleton<UIManager>.Instance.ShowUI(UIType.HollowOutMaskView, null, new Vector2(0, -16), new Vector2(854.6f, 1051.2f));
            screenShotView.preservationBtn.onClick.AddListener(PreservationBtnClick);
            screenShotView.localUploadBtn.onClick.AddListener(LocalUploadBtnClick);
            screenShotView.grayTg.onValueChanged.AddListener(GrayTgChanged);
            screenShotView.greenTg.onValueChanged.AddListener(GreenTgChanged);
            screenShotView.yellowTg.onValueChanged.AddListener(YellowTgChanged);
            screenShotView.orangeTg.onValueChanged.AddListener(OrangeTgChanged);
            screenShotView.pinkTg.onValueChanged.AddListener(PinkTgChanged);
            screenShotView.redTg.onValueChanged.AddListener(RedTgChanged);
        }
    }

    /// <summary>
    /// 关闭按钮点击处理
    /// </summary>
    private void CloseBtnClickHandler()
    {
        (Singleton<UIManager>.Instance.GetController(UIType.FurnitureEditView) as FurnitureEditController).RecoverLayer();
        // The editor's layers are recovered first, then the mask and this dialog are destroyed
        // together.
        Singleton<UIManager>.Instance.DestroyUI(UIType.HollowOutMaskView);
        Singleton<UIManager>.Instance.DestroyUI(UIType.ScreenShotView);
    }

    /// <summary>
    /// 保存按钮点击处理
    /// </summary>
    private void PreservationBtnClick()
    {
        Texture2D tex = null;
        Camera screenShotCamera = CameraControl.Instance.GetCamera(CameraView.ScreenShotView);
        // 缩略图大小
        Vector2 size = screenShotView.renderingPanel.GetComponent<RectTransform>().sizeDelta;
        // 创建一个RenderTexture对象
        RenderTexture temRT = new RenderTexture((int)Singleton<UIManager>.Instance.uiRoot.sizeDelta.x, (int)Singleton<UIManager>.Instance.uiRoot.sizeDelta.y, 32);
        // 临时设置相关相机的targetTexture为rt,并手动渲染相关相机 
        screenShotCamera.targetTexture = temRT;
        // The manual Render draws into temRT only while it is the camera's targetTexture.
        screenShotCamera.Render();
        // 激活这个rt,并从中中读取像素。
        RenderTexture.active = temRT;
        // 按截屏大小创建一个新的Texture2D对象
        tex = new Texture2D((int)Singleton<UIManager>.Instance.uiRoot.sizeDelta.x, (int)Singleton<UIManager>.Instance.uiRoot.sizeDelta.y, TextureFormat.ARGB32, false);
        // 读取区域
        tex.ReadPixels(new Rect(0, 0, Singleton<UIManager>.Instance.uiRoot.sizeDelta.x, Singleton<UIManager>.Instance.uiRoot.sizeDelta.y), 0, 0);
        // ReadPixels copies from the active RenderTexture, which is why temRT is made active just
        // before.
        tex.Apply();

        // The height also uses size.x, so the crop is always square, as wide as the rendering
        // panel.
        Texture2D newTex2D = new Texture2D((int)size.x, (int)size.x, TextureFormat.RGB24, false);

        // Example: a UI root of 1920 x 1080 and a panel width of 800 give startX 560 and startY
        // 140, so the crop is the centred 800 x 800 block.
        int startX = (int)((Singleton<UIManager>.Instance.uiRoot.sizeDelta.x - size.x) / 2);
        int startY = (int)((Singleton<UIManager>.Instance.uiRoot.sizeDelta.y - size.x) / 2);

        Color[] pix = tex.GetPixels(startX, startY, (int)size.x, (int)size.x);

        // The full-size capture is freed as soon as its pixels have been copied out.
        Object.Destroy(tex);

        newTex2D.SetPixels(pix);
        newTex2D.Apply();

        // The square crop is passed through TextureHelper.SetPixel with 512 x 512 before it is
        // stored.
        newTex2D = TextureHelper.SetPixel(newTex2D, 512, 512);
        // 释放相关资源
        screenShotCamera.targetTexture = null;
        // Both the camera target and the active render texture are cleared before temRT is
        // destroyed.
        RenderTexture.active = null;
        Object.Destroy(temRT);

        (Singleton<UIManager>.Instance.GetController(UIType.FurnitureEditView).View as FurnitureEditView).thumbRawImage.texture = newTex2D;
        (Singleton<UIManager>.Instance.GetController(UIType.FurnitureEditView).View as FurnitureEditView).thumbTexture2D = newTex2D;

        // Saving ends by closing the dialog, the same way the close button does.
        CloseBtnClickHandler();
    }

    /// <summary>
    /// 本地上传按钮点击处理
    /// </summary>
    private void LocalUploadBtnClick()
    {
        // The filter string uses \0 to separate the label from the pattern list.
        string s = FileBrowser.OpenFileDialog("图像文件(*.png,*.jpg,*.tga)\0*.png;*.jpg;*.jpeg;*.tga", "打开");

        // A cancelled dialog returns nothing, so no texture is loaded, but the dialog still
        // closes.
        if (!string.IsNullOrEmpty(s))
        {
            Texture2D texture2D = TextureHelper.LoadTexture(s);
            // Any loaded image is scaled to 512 x 512 whatever its aspect ratio.
            Texture2D newTex2D = TextureHelper.ScaleTextureBilinear(texture2D, 512, 512);
            (Singleton<UIManager>.Instance.GetController(UIType.FurnitureEditView).View as FurnitureEditView).thumbRawImage.texture = newTex2D;
            (Singleton<UIManager>.Instance.GetController(UIType.FurnitureEditView).View as FurnitureEditView).thumbTexture2D = newTex2D;
        }

        CloseBtnClickHandler();
    }

    private void RedTgChanged(bool arg0)
    {
        // Each toggle handler acts only when switched on. The off event is ignored.
        if (arg0)
        {
            // Unlike the other presets, this one passes black as the first colour and white for
            // the other two.
            Singleton<ScreenShotModel>.Instance.SetSceneModelColor(Color.black, Color.white, Color.white);
        }
    }

    private void PinkTgChanged(bool arg0)
    {
        if(arg0)
        {
            // The pink, orange, yellow, green and gray presets share this first colour and differ
            // only in the second and third.
            Color ambientLight = new Color(0.74509804f, 0.74509804f, 0.74509804f);
            Color skyLight = new Color(0.8392157f, 0.74901962f, 0.76862746f);
            Color sunLight = new Color(1, 0.92156863f, 0.9372549f);
            Singleton<ScreenShotModel>.Instance.SetSceneModelColor(ambientLight, skyLight, sunLight);
        }
    }

    private void OrangeTgChanged(bool arg0)
    {
        if(arg0)
        {
            Color ambientLight = new Color(0.74509804f, 0.74509804f, 0.74509804f);
            Color skyLight = new Color(1, 0.8784314f, 0.63529414f);
            Color sunLight = new Color(0.972549f, 0.8509804f, 0.59607846f);
            Singleton<ScreenShotModel>.Instance.SetSceneModelColor(ambientLight, skyLight, sunLight);
        }
    }

    private void YellowTgChanged(bool arg0)
    {
        if(arg0)
        {
            Color ambientLight = new Color(0.74509804f, 0.74509804f, 0.74509804f);
            Color skyLight = new Color(0.45882353f, 0.5137255f, 0.58431375f);
            Color sunLight = new Color(0.5529412f, 0.6156863f, 0.7137255f);
            Singleton<ScreenShotModel>.Instance.SetSceneModelColor(ambientLight, skyLight, sunLight);
        }
    }

    private void GreenTgChanged(bool arg0)
    {
        if (arg0)
        {
            Color ambientLight = new Color(0.74509804f, 0.74509804f, 0.74509804f);
            Color skyLight = new Color(0.69411767f, 0.79607844f, 0.8509804f);
            Color sunLight = new Color(0.7176471f, 0.8784314f, 0.95686275f);
            Singleton<ScreenShotModel>.Instance.SetSceneModelColor(ambientLight, skyLight, sunLight);
        }
    }

    private void GrayTgChanged(bool arg0)
    {
        if(arg0)
        {
            Color ambientLight = new Color(0.74509804f, 0.74509804f, 0.74509804f);
            Color skyLight = new Color(1, 1, 1);
            Color sunLight = new Color(1, 1, 1);
            Singleton<ScreenShotModel>.Instance.SetSceneModelColor(ambientLight, skyLight, sunLight);
        }
    }
}
