/*
 * Sets up the company profile panel's three banner slots and its background colour list. WhenAwake
 * looks up a mask and a delete button under each banner image. It wires hover handlers so each
 * delete button shows only while the pointer is over its mask. Update watches for a left-button
 * release while the colour list is fully shown, and passes UIUtility.IsHitUI a callback that fades
 * the list out and deactivates it. Update reads itemlist, which only WhenAwake assigns.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 公司概况视图
/// </summary>
public class CompanyView : PersonalNextView
{

    #region 私有字段
    /// <summary>
    /// 色彩列表视图
    /// </summary>
    private ViewPresenter itemlist;
    #endregion

    #region 公开字段
    /// <summary>
    /// 省市列表控件
    /// </summary>
    public DoubleDropBox doubledropbox;

    //--------------------------------------------

    /// <summary>
    /// 公司logo按钮
    /// </summary>
    public Button setCompanyLogo;
    /// <summary>
    /// 公司名称输入框
    /// </summary>
    public InputField companyName;
    /// <summary>
    /// 城市文本
    /// </summary>
    public Text togCity;
    /// <summary>
    /// 公司logo图
    /// </summary>
    public RawImage companyLogoRaw;

    //--------------------------------------------

    /// <summary>
    /// 启动页logo按钮
    /// </summary>
    public Button lunchLogoBtn;
    /// <summary>
    /// 启动页logo图
    /// </summary>
    public RawImage lunchLogoRaw;

    //--------------------------------------------

    /// <summary>
    /// 轮播图selectbutton1
    /// </summary>
    public Button bannersBtn1;
    /// <summary>
    /// 轮播图图1
    /// </summary>
    public RawImage bannersRaw1;
    /// <summary>
    /// 轮播图selectbutton2
    /// </summary>
    public Button bannersBtn2;
    /// <summary>
    /// 轮播图图2
    /// </summary>
    public RawImage bannersRaw2;
    /// <summary>
    /// 轮播图selectbutton3
    /// </summary>
    public Button bannersBtn3;
    /// <summary>
    /// 轮播图图3
    /// </summary>
    public RawImage bannersRaw3;

    //--------------------------------------------

    /// <summary>
    /// 首页logo按钮
    /// </summary>
    public Button homelogoBtn;
    /// <summary>
    /// 首页logo图
    /// </summary>
    public RawImage homelogoRaw;

    //--------------------------------------------

    /// <summary>
    /// 存储按钮
    /// </summary>
    public Button saveBtn;

    //--------------------------------------------

    /// <summary>
    /// 设置页面背景按钮
    /// </summary>
    public Button setBgColor;
    /// <summary>
    /// 色彩列表对象
    /// </summary>
    public Transform itemColor;
    /// <summary>
    /// Background_Img对象
    /// </summary>
    public Transform bgImage;
    /// <summary>
    /// 启动界面按钮
    /// </summary>
    public Button launchPlay;

    /// <summary>
    /// 默认图片列表
    /// </summary>
    public List<Texture2D> DefaultRawlist;

    #region Mask视图

    /// <summary>
    /// These mask and delete-button fields are hidden from the inspector because WhenAwake fills
    /// them from the hierarchy, overwriting anything set beforehand.
    /// </summary>
    [HideInInspector]
    public GameObject Mask1;
    [HideInInspector]
    public GameObject Mask2;
    [HideInInspector]
    public GameObject Mask3;
    [HideInInspector]
    public Button deleBtn1;
    [HideInInspector]
    public Button deleBtn2;
    [HideInInspector]
    public Button deleBtn3;

    #endregion

    #endregion

    /// <summary>
    /// WhenAwake
    /// </summary>
    protected override void WhenAwake()
    {
        ///得到ViewPresenter
        itemlist = itemColor.GetComponent<ViewPresenter>();

        // Each banner image needs a child named Mask1, Mask2 or Mask3. If Find returns null,
        // reading gameObject throws and the rest of WhenAwake is skipped.
        Mask1 = bannersRaw1.transform.Find("Mask1").gameObject;
        Mask2 = bannersRaw2.transform.Find("Mask2").gameObject;
        Mask3 = bannersRaw3.transform.Find("Mask3").gameObject;

        // The delete button is looked up by the nested path "MaskN/Button", so it must be the
        // direct child named Button under that mask.
        deleBtn1 = bannersRaw1.transform.Find("Mask1/Button").GetComponent<Button>();
        deleBtn2 = bannersRaw2.transform.Find("Mask2/Button").GetComponent<Button>();
        deleBtn3 = bannersRaw3.transform.Find("Mask3/Button").GetComponent<Button>();

        // The hover handlers are attached to the mask object, not the banner image. Each banner
        // has its own Enter/Exit pair, and each pair touches only its own delete button.
        UIClickListener.Get(Mask1).MouseEnterHandler = EnterMouse1;
        UIClickListener.Get(Mask1).MouseExitHandler = ExitMouse1;

        UIClickListener.Get(Mask2).MouseEnterHandler = EnterMouse2;
        UIClickListener.Get(Mask2).MouseExitHandler = ExitMouse2;

        UIClickListener.Get(Mask3).MouseEnterHandler = EnterMouse3;
        UIClickListener.Get(Mask3).MouseExitHandler = ExitMouse3;


        // All three masks start inactive, set after the handlers are attached.
        Mask1.SetActive(false);
        Mask2.SetActive(false);
        Mask3.SetActive(false);
    }

    private void Update()
    {
        // The exact alpha == 1 test skips frames where the list is still fading in or out, so a
        // click mid-fade does not start a second fade.
        if (itemlist.ViewGroup.alpha == 1 && Input.GetMouseButtonUp(0))
        {
            UIUtility.IsHitUI(setBgColor.transform, null, () =>
            {
                // The list fades to alpha 0 over 0.2 seconds and is only deactivated once the
                // tween completes. After that, the alpha test above stays false until the list is
                // shown again.
                itemlist.ViewGroup.DOFade(0, 0.2f).OnComplete(() =>
                {
                    itemColor.gameObject.SetActive(false);
                }).Play();
            });
        }
    }

    /// <summary>
    /// 移出
    /// </summary>
    private void ExitMouse1(GameObject obj)
    {
        // Hides banner 1's delete button when the pointer leaves its mask. The same pattern
        // repeats for banners 2 and 3.
        deleBtn1.gameObject.SetActive(false);
    }

    /// <summary>
    /// 进入
    /// </summary>
    private void EnterMouse1(GameObject obj)
    {
        deleBtn1.gameObject.SetActive(true);
    }

    /// <summary>
    /// 移出
    /// </summary>
    private void ExitMouse2(GameObject obj)
    {
        deleBtn2.gameObject.SetActive(false);
    }
    /// <summary>
    /// 进入
    /// </summary>
    private void EnterMouse2(GameObject obj)
    {
        deleBtn2.gameObject.SetActive(true);
    }
    /// <summary>
    /// 移出
    /// </summary>
    private void ExitMouse3(GameObject obj)
    {
        deleBtn3.gameObject.SetActive(false);
    }
    /// <summary>
    /// 进入
    /// </summary>
    private void EnterMouse3(GameObject obj)
    {
        deleBtn3.gameObject.SetActive(true);
    }
}
