/*
 * Controls the panel for starting a plan: drawing, searching samples, tracing, CAD import, a guide
 * video, closing, and a strip of up to three recent designs. SetView binds each button's click and
 * hover handlers and fades the panel in, while PassValue ignores its arguments and requests the
 * design list, whose callback fills the recent strip. Draw and CAD ask MainModel.CheckCapacity
 * before opening a plan. Most actions end by fading out the panel through
 * SelectTypeView.CloseSelectView; the video button, and tracing while no plan is open, leave it
 * up.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;

public class SelectTypeController : UIController
{
    private SelectTypeView selectTypeView;

    public SelectTypeController() : base(UIType.SelectTypeView, UILayer.Top, UIDepth.Forward){}
    
    /// <summary>
    /// The arguments are not used; every call refetches the design list.
    /// </summary>
    public override void PassValue(object[] args) {
        GetHousePlanInfo();
    }

    protected override void SetView()
    {
        base.SetView();
        selectTypeView = view as SelectTypeView;
        this.selectTypeView.draw.onClick.AddListener(DrawClick);
        this.selectTypeView.search.onClick.AddListener(SearchClick);
        this.selectTypeView.copy.onClick.AddListener(CopyClick);
        this.selectTypeView.close.onClick.AddListener(CloseClick);
        this.selectTypeView.videoBtn.onClick.AddListener(VideoBtnClick);
        this.selectTypeView.CAD.onClick.AddListener(CADClick);
        UIClickListener.Get(selectTypeView.draw.gameObject).MouseEnterHandler = DrawBtnMouseEnter;
        UIClickListener.Get(selectTypeView.draw.gameObject).MouseExitHandler = DrawBtnMouseExit;
        UIClickListener.Get(selectTypeView.search.gameObject).MouseEnterHandler = SearchBtnMouseEnter;
        UIClickListener.Get(selectTypeView.search.gameObject).MouseExitHandler = SearchBtnMouseExit;
        UIClickListener.Get(selectTypeView.CAD.gameObject).MouseEnterHandler = CADBtnMouseEnter;
        UIClickListener.Get(selectTypeView.CAD.gameObject).MouseExitHandler = CADBtnMouseExit;
        UIClickListener.Get(selectTypeView.copy.gameObject).MouseEnterHandler = CopyBtnMouseEnter;
        UIClickListener.Get(selectTypeView.copy.gameObject).MouseExitHandler = CopyBtnMouseExit;
        // The view starts at alpha 0, set in its WhenAwake, and fades to 1 over 0.3 seconds.
        selectTypeView.GetComponent<CanvasGroup>().DOFade(1, 0.3f).Play();

        // With no plans open, the ToolGrid object under 2D is moved to y -1.
        if(MainModel.Instance.planInfos.Count == 0)
        {
            GameObject.Find("2D/ToolGrid").transform.position = new Vector3(0, -1, 0);
        }
    }

    private void VideoBtnClick()
    {
        ConfigHelper.OpenURL("http://guide.example/jc.html");
    }

    private void CloseClick()
    {
        selectTypeView.CloseSelectView();
        // When no plan is open, closing the panel also leaves the start-design state: the toggle
        // in NewPurePersonalView is closed and the main and decorate views are hidden.
        if (MainModel.Instance.plans.Count == 0)
        {
            (UIManager.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).CloseStartDesignToggle();
            UIManager.Instance.HideUI(UIType.MainView);
            UIManager.Instance.HideUI(UIType.DecorateView);
        }
    }

    private void CopyBtnMouseExit(GameObject obj)
    {
        ChangeBtnExitColor(obj);
    }

    private void CopyBtnMouseEnter(GameObject obj)
    {
        ChangeBtnEnterColor(obj);
    }
    private void CADBtnMouseExit(GameObject obj)
    {
        ChangeBtnExitColor(obj);
    }
    private void CADBtnMouseEnter(GameObject obj)
    {
        ChangeBtnEnterColor(obj);
    }
    private void SearchBtnMouseExit(GameObject obj)
    {
        ChangeBtnExitColor(obj);
    }

    private void SearchBtnMouseEnter(GameObject obj)
    {
        ChangeBtnEnterColor(obj);
    }
    private void DrawBtnMouseExit(GameObject obj)
    {
        ChangeBtnExitColor(obj);
    }

    private void DrawBtnMouseEnter(GameObject obj)
    {
        ChangeBtnEnterColor(obj);
    }

    private void ChangeBtnEnterColor(GameObject obj)
    {
        // Hover paints the Image, bor and Text children orange and shows bor; ChangeBtnExitColor
        // turns them white and hides bor again.
        obj.transform.Find("Image").GetComponent<Image>().color = new Color(255 / 255f, 140 / 255f, 20 / 255f);
        obj.transform.Find("bor").GetComponent<Image>().color = new Color(255 / 255f, 140 / 255f, 20 / 255f);
        obj.transform.Find("Text").GetComponent<Text>().color = new Color(255 / 255f, 140 / 255f, 20 / 255f);
        obj.transform.Find("bor").gameObject.SetActive(true);

    }

    private void ChangeBtnExitColor(GameObject obj)
    {
        obj.transform.Find("Image").GetComponent<Image>().color = Color.white;
        obj.transform.Find("bor").GetComponent<Image>().color = Color.white;
        obj.transform.Find("Text").GetComponent<Text>().color = Color.white;
        obj.transform.Find("bor").gameObject.SetActive(false);
    }

    private void CopyClick()
    {
        UnityEngine.Debug.Log("临摹户型");
        // Marks the next picture as a new design and lets the UploadButton listeners take over.
        TakePic.isNewDesign = true;

        EventDispatcher.TriggerEvent(MyEventType.UploadButton);

        // With no plan open the panel stays up; otherwise it closes.
        if (MainModel.Instance.plans.Count == 0)
            return;
        selectTypeView.CloseSelectView();
    }

    private void SearchClick()
    {
        UnityEngine.Debug.Log("搜索样板");
        UIManager.Instance.ShowUI(UIType.NewEstatesView);
        selectTypeView.CloseSelectView();
    }

    private void DrawClick()
    {
        // A new empty plan opens only below the limit; the panel closes in both cases.
        if(MainModel.Instance.CheckCapacity())
        {
            GlobalFunc.OpenPlan(null, null, false);
        }
        selectTypeView.CloseSelectView();
        UnityEngine.Debug.Log("画户型");
    }

    /// <summary>
    /// Starts a plan as DrawClick does and opens the CAD preview, whose wall layer fills it.
    /// </summary>
    private void CADClick()
    {
        if (MainModel.Instance.CheckCapacity())
        {
            GlobalFunc.OpenPlan(null, null, false);
            UIManager.Instance.ShowUI(UIType.CADPreview);
        }
        // The panel closes even when the limit blocked the new plan.
        selectTypeView.CloseSelectView();
    }

    private void GetHousePlanInfo()
    {
        PersonalModel.Instance.UpdateDesignList((list) =>
        {
            // Uses up to three entries from GetUnRemoveHouseInfo, not the list passed to the
            // callback.
            FillMyDesign(PersonalModel.Instance.GetUnRemoveHouseInfo(3));
        });
    }

    private void FillMyDesign(List<HousePlanInfo> designList)
    {
        // The list arrives through a callback, so the view is checked before use.
        if (view != null)
        {
            if(designList.Count > 0)
            {
                // Example: with two designs and three slots, slots 0 and 1 are shown and filled,
                // and slot 2 stays hidden.
                selectTypeView.SetMyDesignGridView(designList.Count);
                var items = selectTypeView.singleSleectView;
                for (int i = 0; i < items.Length; i++)
                {
                    if (i < designList.Count)
                    {
                        items[i].FillData(RawImageFlag.Plan, designList[i]);
                    }
                }
            }
            else
            {
                selectTypeView.ChangeHideDesign();
            }
        }
    }

}
