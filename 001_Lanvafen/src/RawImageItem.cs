/*
 * Represents one picture row in the plan effect lists. FillInfo binds an effect picture together
 * with its owning view and a delete callback, while FillNavInfo binds the navigation picture. On
 * hover, ordinary rows show Edit and Delete and navigation rows show only Update; outside view 0,
 * ordinary rows also ask PlanEffectManager to highlight the picture. Edit opens the model's
 * picture browser at this row's position. Delete removes the picture through the model after
 * confirmation. Update recaptures the plan camera and uploads the result as the navigation
 * picture.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;
using UnityEngine.Events;

public class RawImageItem : MonoBehaviour
{
    public Button editBtn;
    public Button deleteBtn;

    public Button updateBtn;

    public Text text;

    public EffectPicture effectPicture;

    public Action<EffectPicture> deleteAction;

    /// <summary>
    /// 0/效果图  非0/全景图
    /// </summary>
    public int type;
    /// <summary>
    /// The row's owning view; 0 shifts the browser index down by one and turns off highlighting in
    /// PlanEffectManager.
    /// </summary>
    public int curView;


    /// <summary>
    /// 导航图
    /// </summary>
    public bool isNav;

    void Awake()
    {
        text = transform.Find("Type/Text").GetComponent<Text>();
        editBtn = transform.Find("EditBtn").GetComponent<Button>();
        deleteBtn = transform.Find("DeleteBtn").GetComponent<Button>();
        updateBtn = transform.Find("UpdateBtn").GetComponent<Button>();

        editBtn.onClick.AddListener(EditBtnClick);
        deleteBtn.onClick.AddListener(DeleteBtnClick);
        updateBtn.onClick.AddListener(UpdateBtnClick);

        UIClickListener.Get(transform.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(transform.gameObject).MouseExitHandler = MouseExit;
        editBtn.gameObject.SetActive(false);
        deleteBtn.gameObject.SetActive(false);
        updateBtn.gameObject.SetActive(false);
    }


    /// <summary>
    /// The camera's viewport rect is set to full screen for the 1920×1080 capture, then restored,
    /// and its target texture is set to PlanEffectManager's render texture.
    /// </summary>
    void UpdateBtnClick()
    {
        Debug.Log("更新按钮点击");
        var rect = CameraControl.Instance.planEffectBehaviour.myCamera.rect;
        CameraControl.Instance.planEffectBehaviour.myCamera.rect = new Rect(0f, 0f, 1f, 1f);
        transform.GetComponent<RawImage>().texture =
            MenuBarBehaviour.CaptureCamera(CameraControl.Instance.planEffectBehaviour.myCamera,
                new Rect(0, 0, 1920, 1080));
        CameraControl.Instance.planEffectBehaviour.myCamera.rect = rect;
        CameraControl.Instance.planEffectBehaviour.myCamera.targetTexture =
            PlanEffectManager.Instance.renderText;
        // The captured texture is cast to Texture2D so it can be encoded as JPEG at quality 90;
        // the bytes then go to the model's upload for effectPicture.
        var bytes =
            (transform.GetComponent<RawImage>().texture as Texture2D).EncodeToJPG(90);
        Singleton<PlanEffectModel>.Instance.UploadPicture(bytes, "导航图", effectPicture,
            NavPictureAction);
    }

    /// <summary>
    /// 修改刷新
    /// </summary>
    public void UpdateRawImage()
    {
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Plan, effectPicture.Thumb,
            transform.GetComponent<RawImage>(), false, null, PlaceHolderType.X16x9);
    }

    void NavPictureAction(EffectPicture oldObj, EffectPicture obj)
    {
        // The picture returned by the upload becomes the model's navigation picture.
        Singleton<PlanEffectModel>.Instance.navPicture = obj;
    }

    /// <summary>
    /// 删除按钮
    /// </summary>
    public void DeleteBtnClick()
    {
        Debug.Log("删除按钮的点击");

        // Nothing is deleted until the user confirms. The model delete runs in the confirm action,
        // and deleteAction and the manager cleanup run only in that delete's completion callback.
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Deletions,
            MessageInfoStr.Sure, MessageInfoStr.Cancel,
            string.Empty,
            new UnityAction(() =>
            {
                Singleton<PlanEffectModel>.Instance.DeletePicture(effectPicture.Id,
                    () =>
                    {
                        if (deleteAction != null)
                        {
                            deleteAction.Invoke(effectPicture);
                        }

                        if (PlanEffectManager.Instance != null)
                        {
                            PlanEffectManager.Instance.DeleteEffectPicItem(effectPicture);
                        }
                    });
            })
            , null, null);
    }

    /// <summary>
    /// 编辑按钮
    /// </summary>
    private void EditBtnClick()
    {
        var index = GetBelongIndex();
        Singleton<PlanEffectModel>.Instance.OpenPictureBrowser(curView, index);
    }

    /// <summary>
    /// Scans the siblings for this row's position; in view 0 one is subtracted, so the third child
    /// (i = 2) maps to browser index 1.
    /// </summary>
    int GetBelongIndex()
    {
        int index = 0;
        for (int i = 0; i < transform.parent.childCount; i++)
        {
            if (transform.parent.GetChild(i) == transform)
            {
                index = i;
            }
        }

        if (curView == 0)
        {
            index -= 1;
        }

        return index;
    }

    /// <summary>
    /// 设置显示内容
    /// </summary>
    /// <param name="effect"></param>
    /// <param name="belongView"></param>
    /// <param name="deleteAction"></param>
    public void FillInfo(EffectPicture effect, int belongView, Action<EffectPicture> deleteAction)
    {
        // Binding an ordinary picture clears isNav, so a row that was used for navigation shows
        // Edit and Delete again.
        isNav = false;
        this.deleteAction = deleteAction;
        curView = belongView;
        effectPicture = effect;
        // Mirrors PanoId: 0 for an effect image, any other value for a panorama.
        type = effect.PanoId;

        SetShowText();
    }


    /// <summary>
    /// 导航图
    /// </summary>
    /// <param name="effect"></param>
    public void FillNavInfo(EffectPicture effect)
    {
        isNav = true;
        text.text = "导航图";
        effectPicture = effect;
    }

    /// <summary>
    /// The label is Name_Size for both kinds; for example, Name Hall and Size 1920 give Hall_1920.
    /// </summary>
    void SetShowText()
    {
        switch (type)
        {
            case 0:
                text.text = $"{effectPicture.Name}_{effectPicture.Size}";
                break;
            default:
                text.text = $"{effectPicture.Name}_{effectPicture.Size}";
                break;
        }
    }

    /// <summary>
    /// Hides all three buttons for either row kind and, outside view 0, returns the picture to
    /// normal in the manager.
    /// </summary>
    void MouseExit(GameObject obj)
    {
        updateBtn.gameObject.SetActive(false);
        editBtn.gameObject.SetActive(false);
        deleteBtn.gameObject.SetActive(false);
        if (curView != 0)
        {
            PlanEffectManager.Instance.NormalItem(effectPicture);
        }
    }

    void MouseEnter(GameObject obj)
    {

        if (!isNav)
        {
            editBtn.gameObject.SetActive(true);
            deleteBtn.gameObject.SetActive(true);
            if (curView != 0)
            {
                PlanEffectManager.Instance.HightLightItem(effectPicture);
            }
        }
        else
        {
            updateBtn.gameObject.SetActive(true);
        }
    }
}
