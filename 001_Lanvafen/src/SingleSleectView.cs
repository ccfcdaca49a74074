/*
 * Shows one recent design as a card with its thumbnail, creation time and shortened name, and
 * opens that design when clicked. FillData stores the HousePlanInfo that the click handler later
 * checks against the open plans and opens.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;

public class SingleSleectView : ViewPresenter
{
    public RawImage picture;
    public TextView TipTxt;
    public TextView textView;
    public HousePlanInfo housePlanInfo;

    public SingleSleectView() { }

    protected override void WhenAwake()
    {
        // Texts are cleared and the card kept transparent until FillData fades it in over 0.25
        // seconds.
        UIClickListener.Get(gameObject).ClickHandler += GetDeltail;
        TipTxt.text.text = string.Empty;
        textView.text.text = string.Empty;
        ViewGroup.alpha = 0;
    }

    //填充我的户型
    public void FillData(RawImageFlag flag, HousePlanInfo design)
    {
        ViewGroup.DOFade(1.0f, 0.25f).OnComplete(() =>
        {
        }).Play();
        this.textView.text.text = design.CreateTime;
        // The name is passed through StringUtility.CutString with a length of 18.
        this.TipTxt.text.text = StringUtility.CutString(design.Name, 18, true);

        Singleton<RawImageManager>.Instance.SetRawImage(flag, design.Thumb, picture, false, null, PlaceHolderType.X16x9);

        this.housePlanInfo = design;
    }

    public void GetDeltail(GameObject go)
    {
        (UIManager.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.PlanDesign, null, true);

        // A design already among the open plans is not opened twice; a tip is shown instead.
        foreach (var item in MainModel.Instance.planInfos)
        {
            if (item.Id == housePlanInfo.Id)
            {
                HTTPEvents.InfoTipsHandle(InfoStr.Plan_Has_Open);
                return;
            }
        }

        if (MainModel.Instance.CheckCapacity())
        {
            // The design is synced first, and only in its callback is the plan opened and the
            // selection panel closed, if it is loaded.
            HousePlanHelper.Sync(housePlanInfo,()=>{
               GlobalFunc.OpenPlan(housePlanInfo, null, true);
               if (UIManager.Instance.LoadedUI(UIType.SelectTypeView))
               {
                   (UIManager.Instance.GetController(UIType.SelectTypeView).View as SelectTypeView).CloseSelectView();
               }
            });
        }
    }

}
