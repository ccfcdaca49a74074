/*
 * One slot in the recent-design grid. WhenAwake clears its texts, hides the go button and overlay
 * image, and makes the slot transparent; FillData then fades it in, sets the time and name, and
 * keeps the plan. Hovering highlights the slot and draws its plan's thumbnail into the preview
 * image shared by all slots, so the preview follows the pointer. Clicking opens the plan unless it
 * is already open.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class SingleMyDesignView : ViewPresenter
{
    public RawImage picture;
    public TextView TipTxt;//提示文本
    public TextView textView;//时间显示
    public HousePlanInfo housePlanInfo;

    public Button goBtn;

    public Text newText;

    public Image itemImage;

    public Image circular;

    public Image image;

    RawImageFlag flag;

    /// <summary>
    /// Hover colors for texts and the slot background; the no-select pair restores the resting look
    /// on exit.
    /// </summary>
    Color selectColor = new Color32(0xfa, 0x8d, 0x13, 0xff);
    Color noSelectColor = new Color32(0xff, 0xff, 0xff, 0xff);
    Color noItemSelectColor = new Color32(0x33, 0x33, 0x33, 0xff);

    Color itemSelectColor = new Color32(0x28, 0x28, 0x28, 0xff);

    protected override void WhenAwake()
    {
        itemImage = transform.GetComponent<Image>();
        // One listener on the slot receives the click, enter and exit handlers.
        UIClickListener.Get(gameObject).ClickHandler = GetDeltail;
        UIClickListener.Get(gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(gameObject).MouseExitHandler = MouseExti;
        TipTxt.text.text = string.Empty;
        textView.text.text = string.Empty;
        ViewGroup.alpha = 0;

        goBtn.gameObject.SetActive(false);
        image.gameObject.SetActive(false);
    }

    void MouseExti(GameObject obj)
    {
        if (newText != null)
        {
            newText.color = noSelectColor;
        }
        if (circular != null)
        {
            circular.color = noSelectColor;
        }
        TipTxt.text.color = noSelectColor;
        itemImage.color = noItemSelectColor;
        obj.GetComponent<Image>().color = noItemSelectColor;
        goBtn.gameObject.SetActive(false);
        image.gameObject.SetActive(false);
    }

    void MouseEnter(GameObject obj)
    {
        // A slot that was never filled shows no hover effect, though exit still resets it.
        if(housePlanInfo == null)
        {
            return;
        }
        if (newText != null)
        {
            newText.color = selectColor;
        }
        if (circular != null)
        {
            circular.color = selectColor;
        }

        Singleton<RawImageManager>.Instance.SetRawImage(flag, housePlanInfo.Thumb, picture, false, null, PlaceHolderType.X16x9);
        TipTxt.text.color = selectColor;
        itemImage.color = itemSelectColor ;
        goBtn.gameObject.SetActive(true);
        image.gameObject.SetActive(true);
    }


    public void FillData(RawImageFlag flag, HousePlanInfo design, RawImage picture, bool isTrue = false)
    {
        // The given RawImage replaces this slot's own picture, so every slot draws into the same
        // shared preview.
        this.picture = picture;
        this.flag = flag;
        ViewGroup.DOFade(1, 0.25f).OnComplete(() =>
        {

        }).Play();
        textView.text.text = design.ModifyTime;
        TipTxt.text.text = design.Name;
        housePlanInfo = design;
        // Only the first slot passes true, so the preview shows the first plan before any hover.
        if (isTrue)
        {
            Singleton<RawImageManager>.Instance.SetRawImage(flag, housePlanInfo.Thumb, picture, false, null, PlaceHolderType.X16x9);
        }
        
    }

    /// <summary>
    /// Shows a tip instead when a plan with the same Id is already among MainModel's open plans.
    /// Otherwise, if CheckCapacity allows, it syncs the plan; once synced, it resets the hover
    /// look, switches the personal view to the design tab and opens the plan.
    /// </summary>
    public void GetDeltail(GameObject obj)
    {
        foreach (HousePlanInfo item in Singleton<MainModel>.Instance.planInfos)
        {
            if (item.Id == housePlanInfo.Id)
            {//避免重复打开方案
                HTTPEvents.InfoTipsHandle(InfoStr.Plan_Has_Open);
                return;
            }
        }
        
        if (Singleton<MainModel>.Instance.CheckCapacity())
        {
            HousePlanHelper.Sync(housePlanInfo, delegate
            {
                MouseExti(this.gameObject);
                (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.PlanDesign,null,true);
                GlobalFunc.OpenPlan(housePlanInfo, null, true);
            });
        }
    }
}
