/// <summary>
/// Switches the application's main tab pages and records the current one in the static
/// currentTabpage. Create, Selected and Close do their work inside a callback passed to
/// UIManager.IsNeedJudgeClose, while UnJudgeSelected acts at once. Moving between tabs calls
/// UnSelected on the old tab, which clears top UI and hides that tab's views, scene roots and
/// camera modes. The new tab is then activated, and any view destroyed in the meantime is shown
/// again through Remade. Close destroys a tab's views and resets currentTabpage to None if that tab
/// was current.
/// </summary>
public static class TabpageManager
{
    /// <summary>
    /// Every switch writes this field last, after UnSelected has run on its old value, so the value
    /// always names the tab being left.
    /// </summary>
    public static Tabpage currentTabpage = Tabpage.Home;
    public static void Create(Tabpage tabpage, System.Action action, bool openView = true)
    {
        // Nothing below runs unless IsNeedJudgeClose invokes this callback.
        Singleton<UIManager>.Instance.IsNeedJudgeClose(() =>
        {
            // The caller's action runs before the old tab is deselected.
            if (action != null)
                action();
            // Create has no same-tab check, unlike UnJudgeSelected. Creating the current tab
            // deselects it and then activates it again.
            UnSelected(currentTabpage);
            switch (tabpage)
            {
                case Tabpage.PlanDesign:
                    // PlanRoot may be missing here, so it is checked (as in UnJudgeSelected);
                    // Close uses it without a check.
                    if (HousePlanHelper.PlanRoot)
                        HousePlanHelper.PlanRoot.gameObject.SetActive(true);
                    GlobalValue._2DParent.gameObject.SetActive(true);
                    Singleton<UIManager>.Instance.uiBack.gameObject.SetActive(true);
                    CameraControl.Instance.EnableDesignView = true;
                    CameraControl.Instance.EnableNavView = true;
                    // LoadedUI is checked first, so the controller cast only runs when
                    // PictureAdjustView is loaded. The light camera mode is turned back on only
                    // while that controller's curType is LightManageView.
                    if (Singleton<UIManager>.Instance.LoadedUI(UIType.PictureAdjustView) &&(Singleton<UIManager>.Instance.GetController(UIType.PictureAdjustView) as PictureAdjustController).curType == UIType.LightManageView)
                        CameraControl.Instance.EnableLightView = true;
                    // In Create the plan tab hides uiMiddle and does not show DecorateView.
                    // UnJudgeSelected shows DecorateView and leaves uiMiddle alone.
                    Singleton<UIManager>.Instance.uiMiddle.gameObject.SetActive(false);
                    EventDispatcher.TriggerEvent(MyEventType.ActivePlanDesign, true);
                    break;
                case Tabpage.PlanList:
                    Singleton<UIManager>.Instance.ShowUI(UIType.NewMyDesignView);
                    break;
                case Tabpage.ModelLibrary:
                    Singleton<UIManager>.Instance.uiMiddle.gameObject.SetActive(true);
                    EnvironmentHelper.SetModelLibraryQuality();
                    // With openView false the model library gets its middle layer and quality
                    // setting but no goods view.
                    if (openView)
                        Singleton<UIManager>.Instance.ShowUI(UIType.MyGoodView, null, true);
                    break;
                case Tabpage.Gallery:
                    Singleton<UIManager>.Instance.ShowUI(UIType.PictureGallerysView);
                    break;
                // No view is made for Web here, yet currentTabpage still becomes Web.
                case Tabpage.Web:
                    break;
                default:
                    break;
            }
            currentTabpage = tabpage;
        }
        );

    }
    /// <summary>
    /// 同一选项卡，激活内容
    /// </summary>
    public static void Selected(Tabpage tabpage, System.Action action = null)
    {
        // The action runs first, then the normal tab switch.
        Singleton<UIManager>.Instance.IsNeedJudgeClose(() =>
        {
            if (action != null)
                action();
            UnJudgeSelected(tabpage);
        }
        );
    }
    /// <summary>
    /// 不一样选项卡，激活内容
    /// </summary>
    public static void UnJudgeSelected(Tabpage tabpage)
    {
        // Selecting the tab that is already current changes nothing, except that Home clears all
        // top UI.
        if (tabpage == currentTabpage)
        {
            if (tabpage == Tabpage.Home)
            {
                Singleton<UIManager>.Instance.DestoryAllTopUI();
            }
            return;
        }
        UnSelected(currentTabpage);
        switch (tabpage)
        {
            case Tabpage.PlanDesign:
                // A plan opened from my designs is already the current plan, its node not yet made.
                if (HousePlanHelper.PlanRoot)
                    HousePlanHelper.PlanRoot.gameObject.SetActive(true);
                GlobalValue._2DParent.gameObject.SetActive(true);
                Singleton<UIManager>.Instance.uiBack.gameObject.SetActive(true);
                CameraControl.Instance.EnableDesignView = true;
                CameraControl.Instance.EnableNavView = true;
                if (Singleton<UIManager>.Instance.LoadedUI(UIType.PictureAdjustView) && (Singleton<UIManager>.Instance.GetController(UIType.PictureAdjustView) as PictureAdjustController).curType == UIType.LightManageView)
                    CameraControl.Instance.EnableLightView = true;
                EventDispatcher.TriggerEvent(MyEventType.ActivePlanDesign, true);
                // DecorateView is shown again here because UnSelected only hides it.
                Singleton<UIManager>.Instance.ShowUI(UIType.DecorateView);
                break;
            case Tabpage.PlanList:
                // When Remade has just shown the view again, it is already fresh, so the depth and
                // refresh steps are skipped.
                if (Remade(UIType.NewMyDesignView))
                    break;
                // The hidden view is brought forward and then refreshed in place instead of being
                // made again.
                Singleton<UIManager>.Instance.SetUIDepth(UIType.NewMyDesignView, UIDepth.Forward);
                Singleton<UIManager>.Instance.Refresh(UIType.NewMyDesignView);
                break;
            case Tabpage.ModelLibrary:
                Singleton<UIManager>.Instance.uiMiddle.gameObject.SetActive(true);
                EnvironmentHelper.SetModelLibraryQuality();
                // The goods list made again starts the tab afresh, the model editor's views gone too.
                if (Remade(UIType.MyGoodView, true))
                    break;
                // The model editor environment exists only if the editor was opened. When it
                // exists, it is shown again and the ModelStyleEditView controller restores the
                // view it was on.
                if (MaterialControl.Environment)
                {
                    MaterialControl.Environment.SetActive(true);
                    (Singleton<UIManager>.Instance.GetController(UIType.ModelStyleEditView) as ModelStyleEditController).ShowCurView();
                }
                break;
            case Tabpage.Gallery:
                if (Remade(UIType.PictureGallerysView))
                    break;
                Singleton<UIManager>.Instance.SetUIDepth(UIType.PictureGallerysView, UIDepth.Forward);
                Singleton<UIManager>.Instance.Refresh(UIType.PictureGallerysView);
                break;
            case Tabpage.Web:
                // Web has no Remade check, so its view is only brought forward and refreshed.
                Singleton<UIManager>.Instance.SetUIDepth(UIType.Web, UIDepth.Forward);
                Singleton<UIManager>.Instance.Refresh(UIType.Web);
                break;
            default:
                // Home, which has no case above, lands here and shows NewRichHomeView. UnSelected
                // hides that view when Home is left.
                Singleton<UIManager>.Instance.ShowUI(UIType.NewRichHomeView);
                break;
        }
        currentTabpage = tabpage;
    }
    /// <summary>
    /// A page closed over a plan destroys every hidden view (UIManager.DrawOrDecorate), a tab's
    /// among them: its view is then made again, as when the tab was made, and true is answered.
    /// </summary>
    private static bool Remade(UIType type, params object[] args)
    {
        if (Singleton<UIManager>.Instance.GetController(type).View != null)
            return false;
        // The args are the same ones used when the tab was made. For the goods list that is true,
        // matching Create's ShowUI(MyGoodView, null, true).
        Singleton<UIManager>.Instance.ShowUI(type, null, args);
        return true;
    }
    /// <summary>
    /// 取消选中状态，页面未关闭
    /// </summary>
    public static void UnSelected(Tabpage tabpage)
    {
        // Every deselection first clears all top-layer UI, whichever tab is left.
        Singleton<UIManager>.Instance.DestoryAllTopUI();
        switch (tabpage)
        {
            case Tabpage.PlanDesign:
                CameraControl.Instance.EnableDesignView = false;
                CameraControl.Instance.EnableNavView = false;
                CameraControl.Instance.EnableLightView = false;
                // DecorateView is hidden, not destroyed, so it can be shown again.
                // FurnitureEditView is destroyed outright.
                Singleton<UIManager>.Instance.HideUI(UIType.DecorateView);
                Singleton<UIManager>.Instance.DestroyUI(UIType.FurnitureEditView);
                Singleton<UIManager>.Instance.uiBack.gameObject.SetActive(false);
                if (HousePlanHelper.PlanRoot)
                    HousePlanHelper.PlanRoot.gameObject.SetActive(false);
                EventDispatcher.TriggerEvent(MyEventType.ActivePlanDesign, false);
                GlobalValue._2DParent.gameObject.SetActive(false);
                break;
            case Tabpage.PlanList:
                Singleton<UIManager>.Instance.HideUI(UIType.NewMyDesignView);
                break;
            case Tabpage.ModelLibrary:
                Singleton<UIManager>.Instance.uiMiddle.gameObject.SetActive(false);
                // Undoes the quality change made by SetModelLibraryQuality on entry. The editor
                // camera modes are turned off only when the environment object exists.
                EnvironmentHelper.ResetQuality();
                if (MaterialControl.Environment)
                {
                    MaterialControl.Environment.SetActive(false);
                    CameraControl.Instance.EnableModelEditorView = false;
                    CameraControl.Instance.EnableModelEditRoamingView = false;
                }
                break;
            case Tabpage.Gallery:
                Singleton<UIManager>.Instance.HideUI(UIType.PictureGallerysView);
                break;
            case Tabpage.Web:
                Singleton<UIManager>.Instance.HideUI(UIType.Web);
                break;
            case Tabpage.Home:
                Singleton<UIManager>.Instance.HideUI(UIType.NewRichHomeView);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 取消全部状态，页面关闭
    /// </summary>
    public static void Close(Tabpage tabpage, System.Action action = null)
    {
        Singleton<UIManager>.Instance.IsNeedJudgeClose(() =>
        {
            // Close destroys views instead of hiding them. It does not call UnSelected, so top UI
            // is not cleared here.
            switch (tabpage)
            {
                case Tabpage.PlanDesign:
                    CameraControl.Instance.EnableDesignView = false;
                    CameraControl.Instance.EnableNavView = false;
                    CameraControl.Instance.EnableLightView = false;
                    Singleton<UIManager>.Instance.HideUI(UIType.DecorateView);
                    Singleton<UIManager>.Instance.DestroyUI(UIType.FurnitureEditView);
                    Singleton<UIManager>.Instance.uiBack.gameObject.SetActive(false);
                    HousePlanHelper.PlanRoot.gameObject.SetActive(false);
                    GlobalValue._2DParent.gameObject.SetActive(false);
                    EventDispatcher.TriggerEvent(MyEventType.ActivePlanDesign, false);
                    break;
                case Tabpage.PlanList:
                    Singleton<UIManager>.Instance.DestroyUI(UIType.NewMyDesignView);
                    break;
                case Tabpage.ModelLibrary:
                    Singleton<UIManager>.Instance.DestroyUI(UIType.MyGoodView);
                    Singleton<UIManager>.Instance.DestroyUI(UIType.EditModelView);
                    Singleton<UIManager>.Instance.DestroyUI(UIType.UploadModelView);
                    Singleton<UIManager>.Instance.DestroyUI(UIType.UploadResourceView);
                    Singleton<UIManager>.Instance.DestroyUI(UIType.ModelEditView);
                    CameraControl.Instance.EnableModelEditorView = false;
                    CameraControl.Instance.EnableModelEditRoamingView = false;
                    // Unity's Destroy takes effect at the end of the frame. After that the stored
                    // reference compares as null, so the `if (MaterialControl.Environment)` checks
                    // elsewhere skip it.
                    UnityEngine.Object.Destroy(MaterialControl.Environment);
                    break;
                case Tabpage.Gallery:
                    Singleton<UIManager>.Instance.DestroyUI(UIType.PictureGallerysView);
                    break;
                case Tabpage.Web:
                    Singleton<UIManager>.Instance.DestroyUI(UIType.Web);
                    break;
                default:
                    break;
            }
            // Closing a tab that is not current leaves currentTabpage unchanged.
            if (currentTabpage == tabpage)
            {
                currentTabpage = Tabpage.None;
            }
            // Here the action runs after the tab is closed, whereas Create and Selected run it
            // first.
            if (action != null)
                action();
        }
        );
    }
}
