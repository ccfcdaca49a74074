/*
 * Manages the row of plan tabs on the top bar and how it lines up with the decoration bar. The
 * tabs are a fixed pool of ToggleButtons under housePlans, and one is shown for each entry of
 * MainModel.planInfos, in the same order, with the add button after the last. AddPlan reveals the
 * next pooled tab, and DeletePlan fades one out and returns it to the pool. CloseAllPlan deletes
 * one tab per call and uses EndClose to call itself again until no plans remain. VRViewSet shifts
 * this view and the decoration bar together when VR is entered or left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 天面
/// </summary>
public class MainController : UIController
{
    #region 预设数据
    /// <summary>
    /// True while a delete animation runs. DeletePlan returns early while it is set, so a second
    /// delete during the fade is dropped.
    /// </summary>
    private bool isAnim = false;

    public bool isOne = true;

    MainView mainView;

    /// <summary>
    /// Layout in anchored units. Tab i sits at x = startX + i * space and y = startY, and the add
    /// button at startX + count * space + subX. For example, with 2 plans the add button is at 117
    /// + 460 - 80 = 497.
    /// </summary>
    private const float startX = 117f;
    private const float space = 230f;
    private const float startY = -45.3f;
    private const float subX = -80f;
    #endregion

    string lastTapString;

    /// <summary>
    /// Runs once after a delete animation finishes. The close-all methods set it to clear itself
    /// and call CloseAllPlan again, which chains the deletions.
    /// </summary>
    public Action EndClose;
    public MainController()
        : base(UIType.MainView, UILayer.Top, UIDepth.Forward)
    {
        this.resident = true;
        lastTapString = string.Empty;
    }

    public override void PassValue(object[] args)
    {
        // args[0] must be a bool. The call is ignored until the view exists.
        if (args != null && args.Length > 0 && view != null)
        {
            VRViewSet((bool)args[0]);
        }
    }

    protected override void SetView()
    {
        if (view != null)
        {
            mainView = (view as MainView);
            mainView.planAdd.AddClickListener(PlanAdd);

            ToggleButton[] togButton = mainView.planGroup.childrens;

            for (int i = 0; i < togButton.Length; i++)
            {
                // Every tab, including the hidden pooled ones, selects its plan when clicked.
                UIClickListener.Get(togButton[i].gameObject).ClickHandler += SelectHousePlan;
            }

            List<GameObject> cloes = mainView.closes;
            for (int i = 0; i < togButton.Length; i++)
            {
                // closes is indexed like the tabs, so it needs at least as many entries as there
                // are tabs.
                UIClickListener.Get(cloes[i]).ClickHandler = DeletePlanTip;
            }

            // Tabs beyond the number of plans are hidden and form the pool that AddPlan reuses.
            for (int i = Singleton<MainModel>.Instance.planInfos.Count; i < togButton.Length; i++)
            {
                togButton[i].transform.gameObject.SetActive(false);
            }
            RectTransform rectt = mainView.planAdd.transform as RectTransform;
            // With no plans, the add button sits at 117 - 80 = 37.
            rectt.anchoredPosition = new Vector2(startX + Singleton<MainModel>.Instance.planInfos.Count * space + subX, startY);

            mainView.housePlans.parent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 关闭所有的标签
    /// </summary>
    /// <param name="action"></param>
    public void CloseAllPlan(UnityEngine.Events.UnityAction action = null)
    {
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.PlanDesign);
        // The chain ends here when no plans remain: the start-design toggle is closed and action
        // runs.
        if (Singleton<MainModel>.Instance.planInfos.Count == 0)
        {
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController)
                .CloseStartDesignToggle();
            if (action != null)
            {
                action();
            }
            return;
        }
        ToggleButton[] buttons = mainView.planGroup.childrens;
        List<GameObject> cloess = mainView.closes;
        // Uses the close control of the last tab whose isActive is set, or the first tab's if none
        // is set. The loop keeps overwriting, so with several active tabs the last one wins.
        GameObject go = cloess[0];
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].isActive)
            {
                go = cloess[i];
            }
        }
        // With unsaved changes the user chooses. Save waits for a successful save, then deletes
        // and continues. Not saving deletes straight away.
        if (HousePlanHelper.Plan.Changed)
        {
            MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Whether_Save_Plan, MessageInfoStr.Save, MessageInfoStr.Not_Save, string.Empty, () =>
            {
                MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(ISaveAction(go, () => { CloseAllPlan(action); }));
            }, () =>
            {
                // EndClose clears itself before recursing, so only the next finished delete
                // continues the chain.
                EndClose = () =>
                {
                    EndClose = null;
                    CloseAllPlan(action);
                };
                DeletePlan(go);
            });
        }
        else
        {
            EndClose = () =>
            {
                EndClose = null;
                CloseAllPlan(action);
            };
            DeletePlan(go);
        }
    }

    /// <summary>
    /// 无论任何情况都会直接关掉所有的标签
    /// </summary>
    /// <param name="action"></param>
    public void ForceCloseAllPlan(UnityEngine.Events.UnityAction action = null)
    {
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.PlanDesign);
        if (Singleton<MainModel>.Instance.planInfos.Count == 0)
        {
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController)
                .CloseStartDesignToggle();
            if (action != null)
            {
                action();
            }
            return;
        }
        ToggleButton[] buttons = mainView.planGroup.childrens;
        List<GameObject> cloess = mainView.closes;
        GameObject go = cloess[0];
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].isActive)
            {
                go = cloess[i];
            }
        }

        // Only this first deletion skips the save prompt. Each later one runs through
        // CloseAllPlan, which can still ask to save.
        EndClose = () =>
        {
            EndClose = null;
            CloseAllPlan(action);
        };
        DeletePlan(go);
    }

    public void ShowCloseBtn(bool isTrue)
    {

    }

    private void CloseBtnClick()
    {

    }

    /// <summary>
    /// 草图暂停进入物体等编辑状态
    /// </summary>
    /// <param name="isTrue"></param>
    public void GetClick(bool isTrue = true)
    {

    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            // Removes the add-button listener before the view is destroyed.
            mainView.planAdd.RemoveClickListener(PlanAdd);
            base.DestroyView(callback);
        }
    }

    public override void HideView(Action callback = null)
    {
        // Leaves the VR layout first, restoring the positions of both bars before hiding.
        VRViewSet(false);
        base.HideView(callback);
    }

    public void VRViewSet(bool isVR)
    {
        // Leaving VR shows the main view first when it is not loaded.
        if (!isVR && !Singleton<UIManager>.Instance.LoadedUI(UIType.MainView))
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.MainView);
        }
        mainView.housePlans.parent.gameObject.SetActive(!isVR);
        RectTransform rectMain = mainView.MyTransform;
        // Needs the decoration controller's view to exist.
        RectTransform rectDecorate = (Singleton<UIManager>.Instance.GetController(UIType.DecorateView) as DecorateController).View.MyTransform;
        if (isVR)
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.DecorateView);
            // Both bars move right by half the root width minus the first child's x. For example,
            // a root 1920 wide with the child at x 300 gives 960 - 300 = 660.
            float subValue = Singleton<UIManager>.Instance.uiRoot.rect.width * 0.5f - (rectMain.GetChild(0) as RectTransform).anchoredPosition.x;
            rectMain.anchoredPosition = new Vector2(subValue, 0);
            rectDecorate.anchoredPosition = new Vector2(subValue, rectDecorate.anchoredPosition.y);
            // The decoration bar's background image is off in VR and back on when VR is left.
            rectDecorate.GetComponent<Image>().enabled = false;
        }
        else
        {
            //还原
            rectMain.anchoredPosition = new Vector2(0, 0);
            rectDecorate.anchoredPosition = new Vector2(0, rectDecorate.anchoredPosition.y);
            rectDecorate.GetComponent<Image>().enabled = true;
        }
    }

    private void Personal(GameObject go)
    {
        // Does nothing while a line is being drawn. In VR it closes the decorate sort view,
        // otherwise it opens the personal view.
        if (LineDraw.State != DrawState.none)
        {
            return;
        }
        if (CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            (Singleton<UIManager>.Instance.GetController(UIType.DecorateSortView) as DecorateSortController).Close(null);
        }
        else
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.PurePersonalView);
        }

    }

    /// <summary>
    /// 强制恢复装修菜单
    /// </summary>
    public void ForceResetDecorateMenu()
    {
        ResetTogButton();

        InitToggleGroupColor();
    }

    /// <summary>
    /// 针对墙体这类特殊，不能使用单纯控制其按钮的IsOn属性
    /// </summary>
    public void ResetTogButton()
    {
    }

    private void InitToggleGroupColor()
    {
    }

    public void GetDecorateMenu(int index)
    {
    }

    /// <summary>
    /// 选中菜单中的墙体编辑按钮 不允许其他形式进入
    /// </summary>
    public void SelectOneMenu()
    {
        ForceResetDecorateMenu();
    }

    private void GetOneDecorateMenu(GameObject go)
    {
        if (CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            return;
        }

        ShowCloseBtn(false);

        (Singleton<UIManager>.Instance.GetController(UIType.ReplaceGoodsView) as ReplaceGoodsController)
            .CloseBtnClick();

        if (Singleton<UIManager>.Instance.LoadedUI(UIType.DrawView))
        {
            if (Singleton<UIManager>.Instance.IsHideUI(UIType.DrawView))
            {
                Singleton<UIManager>.Instance.GetController(UIType.MiniView).PassValue(new object[] { false });
            }
            else
            {
                Singleton<UIManager>.Instance.HideUI(UIType.DrawView);
            }
        }
        else
        {
            Singleton<UIManager>.Instance.GetController(UIType.MiniView).PassValue(new object[] { false });
        }

    }

    private void GetDecorateMenu(GameObject go)
    {
        Singleton<UIManager>.Instance.HideUI(UIType.PictureAdjustView);
        Singleton<UIManager>.Instance.HideUI(UIType.PlanEffectView);
        (Singleton<UIManager>.Instance.GetController(UIType.ReplaceGoodsView) as ReplaceGoodsController)
            .CloseBtnClick();
        // Here a failed check only reports its error, and the empty-room check applies to every
        // tab.
        if (Singleton<DataGenerator>.Instance.PolygonInPolygon())
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.EmptyRoom_To_RoomInRoom);
            return;
        }

        if (HousePlanHelper.Plan.Rooms.Count == 0)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.EmptyRoom_To_Decorate);
            return;
        }

        ShowCloseBtn(false);
        InitToggleGroupColor();
        if (CameraControl.Instance.CurrentView == CameraView.LayoutView)
        {
            Singleton<UIManager>.Instance.GetController(UIType.MiniView).PassValue(new object[] { true });
        }


        // Same repeat-tap rule as the decoration bar: a repeat shows or hides the library, and a
        // new name reloads it.
        bool isEqual = EqualLastTab(go.name);
        if (isEqual)
        {
            if (Singleton<UIManager>.Instance.IsHideUI(UIType.MaterialLibraryView))
            {
                Singleton<UIManager>.Instance.ShowUI(UIType.MaterialLibraryView);
                go.transform.Find("Text").GetComponent<Text>().color = new Color(252f / 255f, 162 / 255f, 0);
                if (Singleton<UIManager>.Instance.LoadedUI(UIType.FurnitureEditView))
                {
                    Singleton<UIManager>.Instance.HideUI(UIType.FurnitureEditView);
                }
            }
            else
            {
                Singleton<UIManager>.Instance.HideUI(UIType.MaterialLibraryView);
                if (CameraControl.Instance.CurrentView == CameraView.VRView)
                {
                    Singleton<UIManager>.Instance.HideUI(UIType.DecorateView);
                }
            }
        }
        else
        {
            if (Singleton<UIManager>.Instance.LoadedUI(UIType.MaterialLibraryView))
            {
                Singleton<UIManager>.Instance.GetController(UIType.MaterialLibraryView).PassValue(new object[] { go.name });
            }
            else
            {
                Singleton<UIManager>.Instance.ShowUI(UIType.MaterialLibraryView, null, new object[] { go.name });
                if (Singleton<UIManager>.Instance.LoadedUI(UIType.FurnitureEditView))
                {
                    Singleton<UIManager>.Instance.HideUI(UIType.FurnitureEditView);
                }
            }
            go.transform.Find("Text").GetComponent<Text>().color = new Color(252f / 255f, 162 / 255f, 0);
        }
    }

    private bool EqualLastTab(string tab)
    {
        if (lastTapString == tab)
        {
            return true;
        }
        else
        {
            lastTapString = tab;
            return false;
        }
    }
    #region 标签
    public void PlanAdd(GameObject go)
    {
        // Ignored while drawing. Otherwise, through IsNeedJudgeClose, it starts design mode and
        // opens the type selection view.
        if (LineDraw.State != DrawState.none)
        {
            return;
        }
        Singleton<UIManager>.Instance.IsNeedJudgeClose(() =>
        {
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController)
                .StartDeginBtnClick();
            Singleton<UIManager>.Instance.ShowUI(UIType.SelectTypeView);
        });
    }
    #endregion
    private void SelectHousePlan(GameObject go)
    {
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ResetAllToggle();
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController)
            .StartDeginBtnClick();
        // The personal view's toggles are reset before this check, so they change even when the
        // tap is then ignored.
        if (LineDraw.State != DrawState.none)
        {
            return;
        }
        // The tab's stored plan index, which AddPlan and DeletePlan keep current. Selecting the
        // current plan again does nothing.
        int index = go.GetComponent<ToggleButton>().index;
        if (Singleton<MainModel>.Instance.selectIndex == index)
        {
            return;
        }
        Singleton<MainModel>.Instance.SelectPlan(index);
    }

    public void UpdatePlanName(int index)
    {
        // The index must be valid for MainModel.planInfos. Tabs are reused in sibling order (see
        // AddPlan and DeletePlan), so plan index's tab is the child at that index, not
        // planGroup.childrens[index].
        mainView.housePlans.GetChild(index).GetComponent<ToggleButton>().text.text = Singleton<MainModel>.Instance.planInfos[index].Name;
    }

    public void AddPlan(HousePlanInfo plan)
    {
        Singleton<MainModel>.Instance.AddPlan(plan);
        // The new plan is last, so its index is count - 1, and its tab is the child at that
        // sibling position, which is the first pooled hidden tab. This needs fewer plans than
        // tabs. For example, a third plan gets length 2 and x = 117 + 460 = 577.
        int length = Singleton<MainModel>.Instance.planInfos.Count - 1;
        var trans = mainView.housePlans;
        trans.GetChild(length).gameObject.SetActive(true);
        ToggleButton tog = trans.GetChild(length).GetComponent<ToggleButton>();
        tog.index = length;
        tog.text.text = Singleton<MainModel>.Instance.planInfos[length].Name;
        (tog.transform as RectTransform).anchoredPosition = new Vector2(startX + length * space, startY);
        RectTransform rectt = mainView.planAdd.transform as RectTransform;
        // The add button moves one slot right, and the new tab is then clicked to select it.
        rectt.anchoredPosition = new Vector2(startX + Singleton<MainModel>.Instance.planInfos.Count * space + subX, startY);


        //选中新增的标签
        tog.OnClick();
    }
    #region 删除标签
    private void DeletePlanTip(GameObject go)
    {
        Singleton<UIManager>.Instance.IsNeedJudgeClose(() =>
        {
            // Clicks the parent tab first, so its plan is selected before Changed is checked and
            // before any save.
            go.transform.parent.GetComponent<ToggleButton>().OnClick();
            if (HousePlanHelper.Plan.Changed)
            {
                MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Whether_Save_Plan, MessageInfoStr.Save, MessageInfoStr.Not_Save, String.Empty, () =>
                {
                    MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(ISaveAction(go));
                }, () =>
                {
                    DeletePlan(go);
                });
            }
            else
            {
                DeletePlan(go);
            }
        });


    }

    private IEnumerator ISaveAction(GameObject go, Action action = null)
    {
        // Waits one second before saving. The tab is deleted and action runs only when the save
        // reports success, so a failed save keeps the plan and stops any close-all chain.
        yield return new WaitForSeconds(1f);

        MenuBarBehaviour.Save(-1f, (success) =>
        {
            if (success)
            {
                DeletePlan(go);
                if (action != null)
                {
                    action.Invoke();
                }
            }
        });
    }

    private void DeletePlan(GameObject go)
    {
        // This cleanup runs even when a check below stops the deletion.
        Singleton<WallManager>.Instance.CloseAB();
        Singleton<UIManager>.Instance.DestroyUI(UIType.PictureAdjustView);
        Singleton<UIManager>.Instance.DestroyUI(UIType.PlanEffectView);
        if (LineDraw.State != DrawState.none)
        {
            return;
        }
        if (isAnim)
        {
            return;
        }
        int index = go.transform.parent.GetComponent<ToggleButton>().index;
        // An out-of-range index stops here, before isAnim is set.
        if (index < 0 || index >= Singleton<MainModel>.Instance.planInfos.Count)
        {
            return;
        }
        isAnim = true;
        bool isSelect = false;
        if (Singleton<MainModel>.Instance.selectIndex == index)
        {
            isSelect = true;
        }

        // The plan's scene object is found under PlanRoot by the plan Id and destroyed when
        // present, before the model entry is removed.
        Transform t = GlobalValue.PlanRoot.Find(Singleton<MainModel>.Instance.planInfos[index].Id);
        //删除场景
        if (t)
        {
            UnityEngine.Object.Destroy(t.gameObject);
        }

        Singleton<MainModel>.Instance.DeletePlan(index, isSelect);

        // Buttons are listed in sibling order, and that order must match the tab indices. This is
        // why the removed tab is moved just after the remaining tabs later. The shown tabs are counted also while
        // the tab bar itself is hidden (VR, or the main view hidden).
        List<ToggleButton> buttons = new List<ToggleButton>(mainView.housePlans.GetComponentsInChildren<ToggleButton>(true)).FindAll(b => b.gameObject.activeSelf);
        // For example, with tabs A, B, C and B (index 1) deleted, C becomes index 1. If B was
        // selected, A is then clicked.
        ToggleButton button = buttons[index];
        buttons.RemoveAt(index);
        for (int i = index; i < buttons.Count; i++)
        {
            buttons[i].index = i;
        }

        if (isSelect && buttons.Count > 0)
            buttons[0].OnClick();

        CanvasGroup group = button.transform.GetComponent<CanvasGroup>();
        group.DOFade(0, 0.3f).OnComplete(() =>
        {
            // The hidden tab is moved just after the remaining tabs and its alpha is reset, so it
            // can be reused for the next new plan.
            button.transform.SetSiblingIndex(buttons.Count);
            button.transform.gameObject.SetActive(false);
            group.alpha = 1f;
            //切换
            for (int i = index; i < buttons.Count; i++)
            {
                (buttons[i].transform as RectTransform).DOAnchorPos(new Vector2(startX + i * space, startY), 0.5f).Play();
            }
            RectTransform rectt = mainView.planAdd.transform as RectTransform;
            // isAnim clears only when the add button finishes moving, and EndClose runs after
            // that, so a chained delete starts only once the previous one is done.
            rectt.DOAnchorPos(new Vector2(startX + buttons.Count * space + subX, startY), 0.5f).OnComplete(() =>
            {
                isAnim = false;
                // When the last plan is gone, the start-design toggle is closed and both bars are
                // hidden.
                if (Singleton<MainModel>.Instance.planInfos.Count == 0)
                {
                    Debug.Log("关闭标签");
                    (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController)
                        .CloseStartDesignToggle();
                    Singleton<UIManager>.Instance.HideUI(UIType.MainView);
                    Singleton<UIManager>.Instance.HideUI(UIType.DecorateView);
                }
                if (EndClose != null)
                {
                    EndClose();
                }
            }).Play();

        }).Play();
    }
    #endregion
}
