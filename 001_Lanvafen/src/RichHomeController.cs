/*
 * Drives the home page. It wires the view's buttons, city picker and estate search box to the
 * shared RichHomeModel, fills the design thumbnail grid, and sends clicks on to other screens
 * through UIManager. SetView runs once the view exists and hooks the handlers. PassValue then
 * fills the grid from the model's cached design works, or fetches them from the API and caches the
 * reply when the cache holds too few. DestroyView unhooks the handlers held by long-lived objects
 * before calling the base teardown.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using UnityEngine.EventSystems;


public class RichHomeController : UIController
{
    public RichHomeController() : base(UIType.RichHomeView, UILayer.Forward, UIDepth.LastDepth)
    {

    }

    public override void PassValue(object[] args)
    {
        if (view != null)
        {
            // The cache is reused only when it holds at least one full grid of designCount * 2
            // works. For example, with designCount 2 it needs four or more items; with three it
            // makes a fresh request.
            if (Singleton<RichHomeModel>.Instance.designWorks != null 
                && Singleton<RichHomeModel>.Instance.designWorks.Items.Count >= (view as RichHomeView).designCount * 2)
            {
                FillDesigns(Singleton<RichHomeModel>.Instance.designWorks.Items);
            }
            else
            {
                // designCount * 2 is passed among the fixed arguments. On any status other than OK
                // the callback does nothing, so the grid keeps whatever it showed before.
                APIHelper.GetDesignWorks(0, 0, 0, 0, 0, string.Empty, string.Empty, 1, (view as RichHomeView).designCount * 2, 0,
                    delegate (DesignWorks list, HTTPStatus status)
                    {
                        if (status == HTTPStatus.OK)
                        {
                            // Caching the reply before filling lets a later PassValue skip the
                            // request when the reply held enough items.
                            Singleton<RichHomeModel>.Instance.designWorks = list;
                            FillDesigns(list.Items);
                        }
                    });
            }
        }
    }

    protected override void SetView()
    {
        if (view != null)
        {
            RichHomeView homeView = (view as RichHomeView);
            SelectAreaBtn btn = (view as RichHomeView).city.GetComponent<SelectAreaBtn>();

            homeView.mainclose.AddClickListener(Driver.globalFunc.UIPageCloseClick);

            // The search model reports matching estate names through this callback, and FillLabel
            // pushes them into the search box's suggestion labels.
            Singleton<RichHomeModel>.Instance.searchModel.EstateCallback = FillLabel;
            // Both city handlers are attached before the SelectAction call further down, so that
            // first call updates the button text and the model's city together.
            btn.SelectAction += btn.SetContent;
            btn.SelectAction += Singleton<RichHomeModel>.Instance.searchModel.SetCity;
            homeView.search.GetComponent<InputFieldEx>().SelectAction += FindEstate;
            homeView.search.inputField.onValueChanged.AddListener(Singleton<RichHomeModel>.Instance.searchModel.EstateValueChange);
            homeView.find.button.onClick.AddListener(FindDesign);
            homeView.draw.button.onClick.AddListener(GoDraw);
            homeView.upload.button.onClick.AddListener(GoUpload); 

            homeView.more.AddClickListener(FindDesign);

            // Reads the LocationAddress setting, passing a fixed city name as the default
            // argument.
            string cityname = ConfigHelper.GetConfigValue("LocationAddress", "厦门");
            btn.SelectAction(cityname);

            // The left and right arrows step the company card backward and forward through
            // FillData(false) and FillData(true).
            UIClickListener.Get(homeView.left.gameObject).ClickHandler = GetPreCompany;
            UIClickListener.Get(homeView.right.gameObject).ClickHandler = GetNextCompany;

            // Each footer button opens a fixed page in the system browser through
            // Application.OpenURL.
            homeView.productService.button.onClick.AddListener(() => { Application.OpenURL("http://homeportal.example/cpfw.html");});
            homeView.supplyChain.button.onClick.AddListener(() => { Application.OpenURL("http://homeportal.example/ruzhu-sjs.html");});
            homeView.cityPartner.button.onClick.AddListener(() => { Application.OpenURL("http://homeportal.example/partner.html");});
            homeView.newsCenter.button.onClick.AddListener(() => { Application.OpenURL("http://homeportal.example/news.html");});
            homeView.aboutUs.button.onClick.AddListener(() => { Application.OpenURL("http://homeportal.example/about.html");});
            homeView.videoCourse.button.onClick.AddListener(() => { Application.OpenURL("http://homeportal.example/video.html");});

            // Clicking the input reruns the search even when its text has not changed, so the
            // suggestions come back on each click.
            UIClickListener.Get(homeView.search.inputField.gameObject).ClickHandler += delegate (GameObject gameObject)
            {
                // 输入框为空的情况下，展示全部搜索结果
                if (homeView.search.GetComponentInChildren<InputField>().text == string.Empty)
                {
                    // An empty query is passed on as string.Empty, which the comment above ties to
                    // listing every estate.
                    Singleton<RichHomeModel>.Instance.searchModel.EstateValueChange(string.Empty);
                    Debug.Log("RichHomeController");
                }
                else
                {
                    // When there is text, the "List" child is re-enabled and made fully opaque
                    // before the search reruns, so the suggestions for the existing text show
                    // again.
                    GameObject listGo = homeView.search.gameObject.transform.Find("List").gameObject;
                    if (!listGo.activeSelf)
                    {
                        listGo.SetActive(true);
                        listGo.GetComponent<CanvasGroup>().alpha = 1f;
                    }

                    Singleton<RichHomeModel>.Instance.searchModel.EstateValueChange(homeView.search.GetComponentInChildren<InputField>().text);
                }
            };
        }
    }

    public override void DestroyView(Action callback = null)
    {
        RichHomeView homeView = (view as RichHomeView);
        if (homeView != null)
        {
            // The model singleton holds these handlers and is not destroyed with the view.
            // Clearing them keeps it from calling into a view that is gone. base.DestroyView is
            // reached only when the view exists.
            Singleton<RichHomeModel>.Instance.searchModel.EstateCallback = null;
            homeView.city.GetComponent<SelectAreaBtn>().SelectAction -= Singleton<RichHomeModel>.Instance.searchModel.SetCity;
            homeView.search.GetComponent<InputFieldEx>().SelectAction -= FindEstate;
            homeView.search.inputField.onValueChanged.RemoveListener(Singleton<RichHomeModel>.Instance.searchModel.EstateValueChange);
            homeView.find.button.onClick.RemoveListener(FindDesign);
            homeView.draw.button.onClick.RemoveListener(GoDraw);
            homeView.upload.button.onClick.RemoveListener(GoUpload);
            
            base.DestroyView(callback);
        } 
    }

    private void FillLabel(string[] names)
    {
        (view as RichHomeView).search.GetComponent<InputFieldEx>().FillLabel(names);
    }

    private void FindEstate(string s)
    {
        // Matching is an exact string comparison against the latest search results. Text that
        // matches no name does nothing.
        if (Singleton<RichHomeModel>.Instance.searchModel.estateNames.Length > 0)
        {
            foreach (var item in Singleton<RichHomeModel>.Instance.searchModel.estateNames)
            {
                if (s == item)
                {
                    // The current estate is set first because the ShowUI call passes curEstate,
                    // which is read right after.
                    Singleton<RichHomeModel>.Instance.searchModel.SetCurEstate(s);
                    // 打开详情界面
                    Singleton<UIManager>.Instance.ShowUI(UIType.EstatesView, null, Singleton<RichHomeModel>.Instance.searchModel.curEstate);

                    break;
                }
            }
        }
    }

    private void FindDesign()
    {
        // The view is hidden, not destroyed, so its wiring stays in place. The search box text
        // goes to FindDesignView as its argument.
        HideView();
        // 发现样板间
        Singleton<UIManager>.Instance.ShowUI(UIType.FindDesignView, null, (view as RichHomeView).search.TextContent);
    }

    private void FindDesign(GameObject go)
    {
        Debug.Log("更多");
    }

    private void GoDraw()
    {
        // Drawing starts only when no UI animation is running and MainModel.CheckCapacity returns
        // true. Otherwise the click is ignored.
        if (!Singleton<UIManager>.Instance.UIAnimation() && Singleton<MainModel>.Instance.CheckCapacity())
        {
            DestroyView();
            Singleton<UIManager>.Instance.HideUI(UIType.PurePersonalView);
            // 绘制点击事件
            GlobalFunc.NewPlan(null, null, false);
        }
    }

    private void GoUpload()
    {
        // The flag is set before the event fires, so handlers of UploadButton already see it.
        TakePic.isNewDesign = true;
        // 上传点击事件
        EventDispatcher.TriggerEvent(MyEventType.UploadButton);
    }

    private void FillDesigns(List<DesignWork> list)
    {
        if(view != null)
        {
            var items = (view as RichHomeView).houseItemView;
            var count = (view as RichHomeView).designCount * 2;
            // The loop is bounded by both the grid size and the list length. A short list leaves
            // the remaining cells with their old content.
            for (int i = 0; i < count && i < list.Count; i++)
            {
                items[i].FillData(RawImageFlag.None, list[i]);
                // Thumbnail keys are recorded once each; the Contains check drops duplicates
                // across repeated fills.
                if(! Singleton<RichHomeModel>.Instance.designWorkPic.Contains(list[i].Thumb))
                {
                    Singleton<RichHomeModel>.Instance.designWorkPic.Add(list[i].Thumb);
                }
            }
        }
    }

    private void GetPreCompany(GameObject go)
    {
        (view as RichHomeView).companyItem.FillData(false);
    }

    private void GetNextCompany(GameObject go)
    {
        (view as RichHomeView).companyItem.FillData(true);
    }
}
