/*
 * A card that shows one design work with its thumbnail, designer avatar, designer name and work
 * name. The experience button turns its text white on hover and black on exit. Clicking it, once a
 * work is set and MainModel's capacity check passes, fetches the work's plan info and then the
 * plan. It then adds a plan-design tab, opens the plan and destroys all top-layer UI.
 */
using UnityEngine;
using UnityEngine.UI;

using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

public class NewWorksView : ViewPresenter {
    public RawImage picture;
    public ButtonView experBtn;
    public RawImage avatorImg;
    public Text designerName;
    public Text workName;
    private DesignWork design;

    protected override void WhenAwake()
    {
        experBtn.button.onClick.AddListener(ExperBtnClick);
        UIClickListener.Get(experBtn.gameObject).MouseEnterHandler = ExperBtnMouseEnter;
        UIClickListener.Get(experBtn.gameObject).MouseExitHandler = ExperBtnMouseExit;
    }

    private void ExperBtnMouseExit(GameObject obj)
    {
        experBtn.text.color = Color.black;
    }

    private void ExperBtnMouseEnter(GameObject obj)
    {
        experBtn.text.color = Color.white;
    }

    private void ExperBtnClick() {
        // design stays null until FillData runs, so a click before that does nothing.
        if (Singleton<MainModel>.Instance.CheckCapacity() && design != null) {
            APIHelper.DoWaiting();
            // The second request needs info.Id from the first. A non-zero status at either step
            // stops the chain without opening anything.
            APIHelper.GetDesignWorkPlanInfo(design.Id, (info, status) => {
                if (status == 0) {
                    APIHelper.GetDesignWorkPlan(info.Id, (plan, s) => {
                        if (s == 0) {
                            ((Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController)).AddTitle(Tabpage.PlanDesign, null, true);
                            info.AccessLevel = 1;
                            GlobalFunc.OpenPlan(info, plan, true);
                            // Destroying all top-layer UI also closes the list that held this
                            // card.
                            Singleton<UIManager>.Instance.DestoryAllTopUI();
                        }
                    });
                }
            });
        }
    }

    /// <summary>
    /// 填充数据
    /// </summary>
    public void FillData(RawImageFlag flag, DesignWork design) {
        // The work is kept for the experience button. The thumbnail loads with a 16:9 placeholder
        // and the avatar with a 1:1 placeholder.
        this.design = design;
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Plan, design.Thumb, picture, false,null,PlaceHolderType.X16x9);
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, design.DesignerAvatar, avatorImg, true, null, PlaceHolderType.X1x1);
        designerName.text = design.Designer;
        workName.text = design.Name;
    }
}
