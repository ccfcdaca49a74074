/*
 * Drives the decoration menu bar. SetView wires the view's toggle buttons to click handlers, and
 * every other method depends on it because it fills decorateView, togButton and curSelectItem.
 * Button 3 gets its own handler, which works with the draw view and the mini view. The other
 * buttons in the wired range go through GetDecorateMenu, which checks the plan, recolors the bar
 * and opens or switches the material library to the tapped button's name. lastTapString holds the
 * last tab, so tapping the same tab again shows or hides the library instead of reloading it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 装修控制
/// </summary>
public class DecorateController : UIController
{
    /// <summary>
    /// Filled from the view's group in SetView. It needs at least four entries, because index 3 is
    /// used directly throughout this class.
    /// </summary>
    public ToggleButton[] togButton;
    /// <summary>
    /// GetClick and CloseBtnClick click this button again. It starts as button 3 and then becomes
    /// whichever handler last passed its checks.
    /// </summary>
    public GameObject curSelectItem;

    DecorateView decorateView;

    /// <summary>
    /// Name of the last tab that reached the library step. It is null until first set, so the first
    /// tap compares as new.
    /// </summary>
    private string lastTapString;

    public DecorateController()
        : base(UIType.DecorateView, UILayer.Back, UIDepth.Forward)
    {
        // Resident, as the plan's other bars are, so closing a page over the plan keeps it.
        resident = true;
    }

    protected override void SetView()
    {
        if (view != null)
        {
            decorateView = (view as DecorateView);
            decorateView.CloseBtn.button.onClick.AddListener(CloseBtnClick);            
            togButton = decorateView.decorateGroup.childrens;

            //单独拿出来进行操作
            togButton[3].ClickAction = GetOneDecorateMenu;
            // The loop stops one short of the end, so the last button never gets GetDecorateMenu.
            // Index 3 keeps only its own handler and never gets GetDecorateMenu.
            for (int i = 0; i < togButton.Length - 1; i++)
            {
                if (i != 3)
                {
                    togButton[i].ClickAction += GetDecorateMenu;
                }
            }

            // Button 3 starts as the selection, so GetClick and CloseBtnClick have a target before
            // any tap.
            curSelectItem = togButton[3].gameObject;
        }
    }

    public void ShowCloseBtn(bool isTrue)
    {
        // Camera switches call this also before the decorate screen was first shown.
        if (decorateView != null)
        {
            decorateView.CloseBtn.gameObject.SetActive(isTrue);
        }
    }

    /// <summary>
    /// 针对墙体这类特殊，不能使用单纯控制其按钮的IsOn属性
    /// </summary>
    public void ResetTogButton()
    {
        decorateView.decorateGroup.ResetButton();
    }

    public void GetDecorateMenu(int index)
    {
        // Goes through the button's own OnClick, so the handlers wired in SetView run as they
        // would for a real tap. index must be within the group's children.
        decorateView.decorateGroup.childrens[index].OnClick();
    }

    /// <summary>
    /// 选中菜单中的墙体编辑按钮 不允许其他形式进入
    /// </summary>
    public void SelectOneMenu()
    {
        // Every toggle is cleared and recolored white first, so only button 3 ends up on and
        // highlighted.
        ForceResetDecorateMenu();

        togButton[3].IsOn(true);
        togButton[3].transform.Find("Text").GetComponent<Text>().color = new Color(252f / 255f, 162 / 255f, 0);
        curSelectItem = togButton[3].gameObject;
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
    /// 草图暂停进入物体等编辑状态
    /// </summary>
    /// <param name="isTrue"></param>
    public void GetClick(bool isTrue = true)
    {
        // With isTrue, the selected button is clicked again in every case. Otherwise it is clicked
        // only when its ToggleButton reports isActive.
        if (curSelectItem != null)
        {
            if (isTrue)
            {
                UIClickListener.Get(curSelectItem).OnClick();
            }
            else
            {
                ToggleButton togB = curSelectItem.GetComponent<ToggleButton>();
                if (togB.isActive)
                {
                    UIClickListener.Get(curSelectItem).OnClick();
                }
            }
        }
    }

    private void CloseBtnClick()
    {
        if (curSelectItem != null)
        {
            // Restores the normal background before hiding the button, so it does not show the
            // hover color when it reappears.
            decorateView.CloseBtnMouseExit(decorateView.CloseBtn.gameObject);
            UIClickListener.Get(curSelectItem).OnClick();
            decorateView.CloseBtn.gameObject.SetActive(false);
        }
    }

    private void GetOneDecorateMenu(GameObject go)
    {
        // Does nothing in the VR camera view.
        if (CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            return;
        }

        ShowCloseBtn(false);
        decorateView.decorateGroup.ResetButton();
        InitToggleGroupColor();
        togButton[3].IsOn(true);

        // SetView sets this handler only on button 3, so go is that button.
        curSelectItem = go;

        (Singleton<UIManager>.Instance.GetController(UIType.ReplaceGoodsView) as ReplaceGoodsController)
            .CloseBtnClick();

        // There are three outcomes. If the draw view is not loaded, or is loaded but hidden, false
        // is passed to the mini view. If it is loaded and shown, it is hidden and button 3 is
        // switched back off, so the tap works as a toggle.
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.DrawView))
        {
            if (Singleton<UIManager>.Instance.IsHideUI(UIType.DrawView))
            {
                Singleton<UIManager>.Instance.GetController(UIType.MiniView).PassValue(new object[] { false });
            }
            else
            {
                Singleton<UIManager>.Instance.HideUI(UIType.DrawView);
                togButton[3].IsOn(false);
            }
        }
        else
        {
            Singleton<UIManager>.Instance.GetController(UIType.MiniView).PassValue(new object[] { false });
        }

    }

    private void GetDecorateMenu(GameObject go)
    {
        // Outside developer test mode, the tab named plan does nothing.
        if (!ConfigHelper.ProductSetting.DeveloperTest && go.name == "plan")
        {
            return;
        }
        Singleton<UIManager>.Instance.HideUI(UIType.PictureAdjustView);
        Singleton<UIManager>.Instance.HideUI(UIType.PlanEffectView);
        (Singleton<UIManager>.Instance.GetController(UIType.ReplaceGoodsView) as ReplaceGoodsController)
            .CloseBtnClick();
        // When PolygonInPolygon reports true, an error is shown and the bar goes back to button 3
        // on. curSelectItem and lastTapString stay unchanged.
        if (Singleton<DataGenerator>.Instance.PolygonInPolygon())
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.EmptyRoom_To_RoomInRoom);
            decorateView.decorateGroup.ResetButton();
            togButton[3].IsOn(true);
            return;
        }

        // The empty-room check applies only to the plan tab.
        if (HousePlanHelper.Plan.Rooms.Count == 0 && go.name == "plan")
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.EmptyRoom_To_Decorate);
            decorateView.decorateGroup.ResetButton();
            togButton[3].IsOn(true);
            return;
        }

        ShowCloseBtn(false);
        // Set only after both checks pass.
        curSelectItem = go;

        InitToggleGroupColor();
        if (CameraControl.Instance.CurrentView == CameraView.LayoutView)
        {
            Singleton<UIManager>.Instance.GetController(UIType.MiniView).PassValue(new object[] { true });
        }


        // EqualLastTab also records go.name when it differs. For example, tapping A, then A again,
        // first opens the library for A and then shows or hides it. Tapping A, then B, reloads the
        // library with B.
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
                    // In VR, closing the library also hides this decoration bar.
                    Singleton<UIManager>.Instance.HideUI(UIType.DecorateView);
                }
            }
        }
        else
        {
            if (Singleton<UIManager>.Instance.LoadedUI(UIType.MaterialLibraryView))
            {
                // An already loaded library gets the new tab name through PassValue instead of
                // being shown again.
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

        // Runs on every path that reaches here, including the branch that hides the library.
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.FurnitureEditView))
        {
            Singleton<UIManager>.Instance.HideUI(UIType.FurnitureEditView);
        }
    }

    /// <summary>
    /// Compares and updates in one step: returns true on a repeat, otherwise stores tab and returns
    /// false.
    /// </summary>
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

    /// <summary>
    /// Whitens the icon and text of every button except the one named plan, whose colors stay as
    /// they are. Each button needs Icon and Text children.
    /// </summary>
    private void InitToggleGroupColor()
    {
        for (int i = 0; i < togButton.Length; i++)
        {
            if (togButton[i].name == "plan")
            {
                continue;
            }
            togButton[i].transform.Find("Icon").GetComponent<Image>().color = new Color(1, 1, 1);
            togButton[i].transform.Find("Text").GetComponent<Text>().color = new Color(1, 1, 1);
        }
    }
}
