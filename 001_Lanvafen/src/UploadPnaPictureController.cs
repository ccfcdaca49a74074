/*
 * Runs the panorama upload view. PassValue stores the EffectPicture to upload in the shared
 * UploadPnaPictureModel. SetView resets the model's face slots, wires the close, save and preview
 * buttons, and gives each UploadPanItem its type and face name. Picking a file in one layout masks
 * and fades the other two panels until every slot is empty again. Preview and save both read the
 * textures back from the slots through GetTexture2ds, which also leaves the first texture in
 * rightTx for the upload.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UploadPnaPictureController : UIController
{
    public Texture2D rightTx;
    public UploadPnaPictureController() : base(UIType.UploadPnaPictureView, UILayer.Back, UIDepth.Forward)
    {

    }

    public override void PassValue(params object[] args)
    {
        // Cleared first so that a view opened without arguments, or with an argument that is not
        // an EffectPicture, never keeps the previous picture.
        Singleton<UploadPnaPictureModel>.Instance.picInfo = null;
        if (args.Length > 0)
        {
            Singleton<UploadPnaPictureModel>.Instance.picInfo = args[0] as EffectPicture;
        }
    }

    protected override void SetView()
    {
        // A new view's slots are empty, so the faces recorded for the last one are dropped.
        Singleton<UploadPnaPictureModel>.Instance.InitDict();
        (view as UploadPnaPictureView).close.onClick.AddListener(CloseBtnClick);
        (view as UploadPnaPictureView).saveBtn.onClick.AddListener(SaveBtnClick);
        (view as UploadPnaPictureView).previewBtn.onClick.AddListener(PreviewBtnClick);
        SetUploadPanItemInfo();
    }

    /// <summary>
    /// Builds the list in the order right, left, up, down, front, back, which is the parameter
    /// order of PanoramaManager.StartSixPicutre. Types 2 and 3 give one texture, and any other type
    /// gives an empty list. rightTx holds the first texture, or null if its slot is empty.
    /// </summary>
    private List<Texture2D> GetTexture2ds()
    {
        List<Texture2D> texture2Ds = new List<Texture2D>();
        switch (Singleton<UploadPnaPictureModel>.Instance.type)
        {
            case 1:
                rightTx = (view as UploadPnaPictureView).rightRaw.rawImage.texture as Texture2D;
                Texture2D frontTx = (view as UploadPnaPictureView).forwardRaw.rawImage.texture as Texture2D;
                Texture2D backTx = (view as UploadPnaPictureView).backRaw.rawImage.texture as Texture2D;
                Texture2D leftTx = (view as UploadPnaPictureView).leftRaw.rawImage.texture as Texture2D;
                Texture2D upTx = (view as UploadPnaPictureView).upRaw.rawImage.texture as Texture2D;
                Texture2D downTx = (view as UploadPnaPictureView).downRaw.rawImage.texture as Texture2D;
                texture2Ds.Add(rightTx);
                texture2Ds.Add(leftTx);
                texture2Ds.Add(upTx);
                texture2Ds.Add(downTx);
                texture2Ds.Add(frontTx);
                texture2Ds.Add(backTx);
                break;
            case 2:
                rightTx = (view as UploadPnaPictureView).sphereRaw.rawImage.texture as Texture2D;
                texture2Ds.Add(rightTx);
                break;
            case 3:
                rightTx = (view as UploadPnaPictureView).crossRaw.rawImage.texture as Texture2D;
                texture2Ds.Add(rightTx);
                break;
        }
        return texture2Ds;
    }

    private void PreviewBtnClick()
    {
        Debug.Log("预览图片" + Singleton<UploadPnaPictureModel>.Instance.type);
        List<Texture2D> texture2Ds = GetTexture2ds();

        // Fails when no face is recorded, including while type is still 0; for cubes, any empty
        // face slot also stops the preview.
        if (Singleton<UploadPnaPictureModel>.Instance.IsNullDict())
        {
            Debug.Log("数据为空，请填入数据");
            HTTPEvents.ErrorHandle(-1, InfoStr.The_Data_Is_Empty);
            return;
        }
        //判断为立方体贴图
        if (Singleton<UploadPnaPictureModel>.Instance.type == 1)
        {
            for (int i = 0; i < texture2Ds.Count; i++)
            {
                if (texture2Ds[i] == null)
                {
                    Debug.Log("请填充6张图");
                    HTTPEvents.ErrorHandle(-1, InfoStr.Please_Fill_In_6_Pictures);
                    return;
                }
            }
        }
        //将texture2Ds发个预览界面
        Singleton<UIManager>.Instance.ShowUI(UIType.PmaBrowserView,null, texture2Ds, Singleton<UploadPnaPictureModel>.Instance.type, true, Singleton<UploadPnaPictureModel>.Instance.picInfo);
    }

    public void SaveBtnClick()
    {
        //面板上获取图片
        List<Texture2D> texture2Ds = GetTexture2ds();
        //上传图片
        Singleton<UploadPnaPictureModel>.Instance.UploadPanoramaPicture(rightTx, AddPmoAction);
    }

    private void AddPmoAction(EffectPicture effectPicture)
    {
    }
    /// <summary>
    /// type--3：十字型，1：立方体   2：流明
    /// </summary>
    private void SetUploadPanItemInfo()
    {
        //信息填充
        (view as UploadPnaPictureView).crossRaw.FillInfo(3, "right", SelectHandle, DeleteHandle);
        (view as UploadPnaPictureView).rightRaw.FillInfo(1, "right", SelectHandle, DeleteHandle);
        (view as UploadPnaPictureView).leftRaw.FillInfo(1, "left", SelectHandle, DeleteHandle);
        (view as UploadPnaPictureView).upRaw.FillInfo(1, "up", SelectHandle, DeleteHandle);
        (view as UploadPnaPictureView).downRaw.FillInfo(1, "down", SelectHandle, DeleteHandle);
        (view as UploadPnaPictureView).forwardRaw.FillInfo(1, "front", SelectHandle, DeleteHandle);
        (view as UploadPnaPictureView).backRaw.FillInfo(1, "back", SelectHandle, DeleteHandle);
        (view as UploadPnaPictureView).sphereRaw.FillInfo(2, "right", SelectHandle, DeleteHandle);
    }

    /// <summary>
    /// 删除时取消遮罩
    /// </summary>
    private void DeleteHandle(int type)
    {
        // Panels are unlocked only after the last recorded face is removed; while any face
        // remains, the chosen layout stays the only one usable.
        bool isNullDict = Singleton<UploadPnaPictureModel>.Instance.IsNullDict();
        if (isNullDict)
        {
            SetMaskAlph(false, false, false, 1, 1, 1);
        }
    }

    /// <summary>
    /// 类型为1代表立方体
    /// </summary>
    private void SelectHandle(int type)
    {
        // Masks the two panels of the other layouts and fades them to 0.3, leaving the chosen one
        // at full alpha; for example, type 2 masks the cube and cross panels. Other types change
        // nothing.
        switch (type)
        {
            case 1: SetMaskAlph(true, false, true, 0.3f, 1f, 0.3f); break;
            case 2: SetMaskAlph(true, true, false, 0.3f, 0.3f, 1f); break;
            case 3: SetMaskAlph(false, true, true, 1, 0.3f, 0.3f); break;
        }
    }

    private void SetMaskAlph(bool corss, bool cube, bool sphere, float corssAlph, float cubeAlph, float sphereAlph)
    {
        (view as UploadPnaPictureView).corssMask.gameObject.SetActive(corss);
        (view as UploadPnaPictureView).cubeMask.gameObject.SetActive(cube);
        (view as UploadPnaPictureView).sphereMask.gameObject.SetActive(sphere);

        (view as UploadPnaPictureView).corssPanel.alpha = corssAlph;
        (view as UploadPnaPictureView).cubePanel.alpha = cubeAlph;
        (view as UploadPnaPictureView).spherePanel.alpha = sphereAlph;
    }

    public override void DestroyView(System.Action callback = null)
    {
        base.DestroyView(callback);
    }

    private void CloseBtnClick()
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.UploadPnaPictureView);
    }
}
