/*
 * Shows one design work as a card and lets the user open it. FillData fades the card in, keeps the
 * design, loads the thumbnail and designer avatar through RawImageManager and fills the text
 * fields. The button click then uses the stored design to request the plan info, then the plan
 * itself, and opens it in a PlanDesign tab.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;
using DG.Tweening;

public class DesignItemView : ViewPresenter
{

    public RawImage picture;                   // 方案缩略图
    public ButtonView experBtn;                // 立即体验方案按钮
    public TextView theme;                     // 主题
    public Text seeTest;                       // 浏览量
    public RawImage avatorImg;                 // 头像
    public Text text;                          // 头像右边文本

    private DesignWork design;

    protected override void WhenAwake()
    {
        // Starts fully transparent, so the card stays invisible until FillData fades it in.
        ViewGroup.alpha = 0;
        experBtn.button.onClick.AddListener(ExperBtnClick);
    }

    public void FillData(RawImageFlag flag, DesignWork design)
    {
        // Fades the card group to full opacity over 0.25 seconds.
        ViewGroup.DOFade(1, 0.25f).Play().OnComplete(() =>
        {

        });
        this.design = design;
        Singleton<RawImageManager>.Instance.SetRawImage(flag, design.Thumb, picture, false, null, PlaceHolderType.X16x9);
        Singleton<RawImageManager>.Instance.SetRawImage(flag, design.DesignerAvatar, avatorImg, false, null, PlaceHolderType.X1x1);
        // The name is passed through StringUtility.CutString with 18 and true.
        theme.text.text = StringUtility.CutString(design.Name, 18, true);
        seeTest.text = design.Browsers.ToString();
        text.text = design.Designer;
        experBtn.AddMouseEnterListener(MoveEnter);
        experBtn.AddMouseExitListener(MoveExit);
    }

    void ExperBtnClick()
    {
        // Does nothing unless the capacity check passes and FillData has already supplied a
        // design.
        if (Singleton<MainModel>.Instance.CheckCapacity() && design != null)
        {
            Lanvafen.MelvoVio.APIHelper.DoWaiting();
            Lanvafen.MelvoVio.APIHelper.GetDesignWorkPlanInfo(design.Id, (info, status) =>
              {
                  if (status == HTTPStatus.OK)
                  {
                      // The second request uses the Id from the returned plan info, not the design
                      // Id. Any status other than OK in either request ends the chain without
                      // opening anything.
                      Lanvafen.MelvoVio.APIHelper.GetDesignWorkPlan(info.Id, (plan, s) =>
                     {
                         if (s == HTTPStatus.OK)
                         {
                             (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.PlanDesign, null, true);
                             GlobalFunc.OpenPlan(info, plan, true);
                         }
                     });
                  }
              });
        }
    }

    void MoveExit(GameObject obj)
    {
        experBtn.text.color = Color.black;
    }

    protected override void WhenDestroy()
    {
        // Unregisters the hover handlers that FillData added to the button.
        experBtn.RemoveMouseEnterListener(MoveEnter);
        experBtn.RemoveMouseExitListener(MoveExit);
    }
    void MoveEnter(GameObject obj)
    {
        experBtn.text.color = Color.white;
    }
}
