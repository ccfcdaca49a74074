/*
 * Screen navigation shared by the app's pages, all driven through the UIManager singleton.
 * UIPageCloseClick, bound to page close buttons, sends the user home (or to search) when no plan
 * is open, and back to the plan's decorate view when one is. NewPlan and OpenPlan set the camera
 * and show the tool, main and decorate views, switching between 2D drawing and 3D by the go3d
 * flag; OpenPlan also creates or loads the plan first. QuitApplication and LoginOutCallback tear
 * the app down, and allowQuitting is set just before Application.Quit.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GlobalFunc
{
    /// <summary>
    /// Set to true by the quit action right before Application.Quit; nothing in this class sets it
    /// back.
    /// </summary>
    public static bool allowQuitting;

    /// <summary>
    /// The branch depends on the open plan: a null PlanInfo or an empty planInfos list counts as no
    /// plan.
    /// </summary>
    public void UIPageCloseClick(GameObject go)
    {
        if (HousePlanHelper.PlanInfo == null || Singleton<MainModel>.Instance.planInfos.Count == 0)
        {
            if (Singleton<UIManager>.Instance.currentUI != UIType.NewRichHomeView)
            {
                Singleton<UIManager>.Instance.HideUI(Singleton<UIManager>.Instance.currentUI, null);
                Singleton<UIManager>.Instance.ShowUI(UIType.NewRichHomeView, null, new object[0]);
                // As a click on the "Home" entry, so the personal view opens on its home tab.
                (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).HomeBtnClick();
            }
            else
            {
                // Closing while already on home opens the search view rather than doing nothing.
                Singleton<UIManager>.Instance.ShowUI(UIType.SearchView, null, new object[0]);
            }
        }
        else
        {
            // An open plan exists, so closing returns to the drawing or decorating view, with the
            // decorate bar that a page such as the account screen hid, and to the design tab, as
            // the tab that was on (my designs, the gallery...) lost its view here.
            Singleton<UIManager>.Instance.DrawOrDecorate();
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).OnStartDeginBtnClick();
            Singleton<UIManager>.Instance.ShowUI(UIType.DecorateView);
            Singleton<UIManager>.Instance.HideUI(UIType.PurePersonalView, null);
        }
    }

    /// <summary>
    /// Toggles the replace-goods page: a loaded one is destroyed; otherwise the material library is
    /// closed and the page opens with goodsid as its only argument.
    /// </summary>
    public void ReplaceList(string goodsid)
    {
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.ReplaceGoodsView))
        {
            Singleton<UIManager>.Instance.DestroyUI(UIType.ReplaceGoodsView, null);
        }
        else
        {
            (Singleton<UIManager>.Instance.GetController(UIType.MaterialLibraryView) as MaterialLibraryController).CloseBtnClick();
            Singleton<UIManager>.Instance.ShowUI(UIType.ReplaceGoodsView, null, new object[] { goodsid });
        }
    }

    /// <summary>
    /// Starts an empty plan screen with the blank camera, then the tool, main and decorate views;
    /// SelectTypeView is shown last, after HideAllNotIncluded has run.
    /// </summary>
    public static void NewPlan(HousePlanInfo info = null, HousePlan plan = null, bool go3d = false)
    {
        CameraControl.Instance.SetCameraView(CameraView.BlankView);
        Singleton<UIManager>.Instance.ShowUI(UIType.ToolsView, null, new object[0]);
        Singleton<UIManager>.Instance.ShowUI(UIType.MainView, null, new object[0]);
        Singleton<UIManager>.Instance.ShowUI(UIType.DecorateView, null, new object[0]);
        // LineDraw on the 2D parent runs only in 2D; in 3D the decorate toggles are reset instead
        // of showing DrawView.
        GlobalValue._2DParent.GetComponent<LineDraw>().enabled = !go3d;
        if (!go3d)
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.DrawView, null, new object[0]);
        }
        else
        {
            (Singleton<UIManager>.Instance.GetController(UIType.DecorateView) as DecorateController).ResetTogButton();
        }
        (Singleton<UIManager>.Instance.GetController(UIType.MaterialLibraryView) as MaterialLibraryController).CloseBtnClick();
        Singleton<UIManager>.Instance.DestroyUI(UIType.ReplaceGoodsView, null);
        Singleton<UIManager>.Instance.HideAllNotIncluded();
        Singleton<UIManager>.Instance.ShowUI(UIType.SelectTypeView, null, new object[0]);
    }

    public static void OpenPlan(HousePlanInfo info = null, HousePlan plan = null, bool go3d = false)
    {
        // flag marks a fresh empty plan, for which Load2DData is skipped. A given plan goes to
        // Create(info, plan); OpenPlan() with no arguments calls Create(), takes info from the new
        // PlanInfo and sets flag true; info alone creates nothing and is used as passed.
        bool flag = false;
        if (plan != null)
        {
            HousePlanHelper.Create(info, plan);
        }
        else
        {
            flag = (info == null && plan == null);
            if (flag)
            {
                HousePlanHelper.Create();
                info = HousePlanHelper.PlanInfo;
            }
        }
        // info must be non-null here; its Id initialises the data controller and is broadcast as
        // CreatePlan before any view is shown.
        Singleton<DataController>.Instance.CheckInit(info.Id);
        EventDispatcher.TriggerEvent<string>(MyEventType.CreatePlan, info.Id);
        Singleton<UIManager>.Instance.ShowUI(UIType.ToolsView, null, new object[0]);
        if (!flag)
        {
            HousePlanHelper.Load2DData();
        }
        // Bird view for 3D, layout view for 2D.
        CameraControl.Instance.SetCameraView(go3d ? CameraView.BirdView : CameraView.LayoutView);
        Singleton<UIManager>.Instance.ShowUI(UIType.MainView, null, new object[0]);
        Singleton<UIManager>.Instance.ShowUI(UIType.DecorateView, null, new object[0]);
        // MiniView receives go3d as its sole argument.
        Singleton<UIManager>.Instance.ShowUI(UIType.MiniView, null, new object[]
        {
            go3d
        });
        GlobalValue._2DParent.GetComponent<LineDraw>().enabled = !go3d;
        if (!go3d)
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.DrawView, null, new object[0]);
        }
        else
        {
            (Singleton<UIManager>.Instance.GetController(UIType.DecorateView) as DecorateController).ResetTogButton();
        }
        (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).AddPlan(HousePlanHelper.PlanInfo);
        (Singleton<UIManager>.Instance.GetController(UIType.MaterialLibraryView) as MaterialLibraryController).CloseBtnClick();
        // The replace-goods page is destroyed, not hidden, and HideAllNotIncluded runs last.
        Singleton<UIManager>.Instance.DestroyUI(UIType.ReplaceGoodsView, null);
        Singleton<UIManager>.Instance.HideAllNotIncluded();
    }

    /// <summary>
    /// forceQuit quits at once. Otherwise, if any plan has Changed set, MainController.CloseAllPlan
    /// is handed the quit action; with none changed, a confirm box is shown with quitAction as its
    /// callback.
    /// </summary>
    public static void QuitApplication(bool forceQuit = false)
    {
        UnityAction quitAction = delegate
        {
            allowQuitting = true;
            Application.Quit();
        };
        if (forceQuit)
        {
            quitAction();
        }
        else
        {
            List<int> list = new List<int>();
            // The loop counts planInfos but indexes plans, so plans needs at least as many entries
            // as planInfos.
            for (int i = 0; i < Singleton<MainModel>.Instance.planInfos.Count; i++)
            {
                if (Singleton<MainModel>.Instance.plans[i].Changed)
                {
                    list.Add(i);
                }
            }
            if (list.Count > 0)
            {
                (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).CloseAllPlan(quitAction);
            }
            else
            {
                MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Decide_To_Quit, MessageInfoStr.Sign_Out, MessageInfoStr.Cancel, string.Empty, quitAction, null, null);
            }
        }
    }

    /// <summary>
    /// Resets state after logout. The design list is cleared and flagged to be requested afresh.
    /// The current page (unless it is the login page) and all top pages are destroyed, followed by
    /// the named plan and home views.
    /// </summary>
    public static void LoginOutCallback()
    {
        Singleton<PersonalModel>.Instance.isFirstRequestDesignList = true;
        Singleton<PersonalModel>.Instance.designList.Clear();
        if (Singleton<UIManager>.Instance.currentUI != UIType.HomeLoginView)
        {
            Singleton<UIManager>.Instance.DestroyUI(Singleton<UIManager>.Instance.currentUI, null);
        }
        Singleton<UIManager>.Instance.DestoryAllTopUI();
        Singleton<UIManager>.Instance.DestroyUI(UIType.NewPurePersonalView, null);
        Singleton<UIManager>.Instance.DestroyUI(UIType.NewRichHomeView, null);
        Singleton<UIManager>.Instance.DestroyUI(UIType.MainView, null);
        Singleton<UIManager>.Instance.DestroyUI(UIType.DecorateView, null);
        Singleton<UIManager>.Instance.DestroyUI(UIType.MiniView, null);
        Singleton<UIManager>.Instance.DestroyUI(UIType.ToolsView, null);
        // The background is on the back layer, which closing the design tab switched off; the
        // plan's screens still on it go.
        Singleton<UIManager>.Instance.DestroyUI(UIType.DrawView, null);
        Singleton<UIManager>.Instance.DestroyUI(UIType.SetSunView, null);
        // uiBack is made active again before BgView and the login page are shown.
        Singleton<UIManager>.Instance.uiBack.gameObject.SetActive(true);
        Singleton<UIManager>.Instance.ShowUI(UIType.BgView, null, new object[0]);
        Singleton<UIManager>.Instance.ShowUI(UIType.HomeLoginView, null, new object[0]);
    }
}
