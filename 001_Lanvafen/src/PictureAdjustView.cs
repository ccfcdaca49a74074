/*
 * Slides a tab panel in and out, and uses four toggles to choose which of four sub-panels the UI
 * manager shows: environment, filter, light management or camera settings. A toggle that turns on
 * for a panel not yet current first shuts down light management if that was current, then
 * recolours the labels and calls ShowSelectView. ShowSelectView hides the other panels, shows the
 * chosen one, moves it under this view and records it in curSelectUI. Hide and Show tween between
 * hidePosX and its mirror showPosX and resume or stop the current selection. WhenDestroy destroys
 * all four panels.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PictureAdjustView : ViewPresenter
{
    public Transform top;
    public Toggle evEffectToggle;
    public Toggle filterToggle;
    public Toggle lightManToggle;
    public Toggle cameraSetToggle;
    public Button close;
    public Toggle[] toggleList;
    /// <summary>
    /// Starts as None, so Show reopens nothing until a tab has been chosen. WhenStart's environment
    /// toggle makes the first choice.
    /// </summary>
    public UIType curSelectUI = UIType.None;
    private Color normalColor;
    private Color selectColor;
    private float hidePosX;
    private float showPosX;
    /// <summary>
    /// These are the panels that ShowSelectView switches between and WhenDestroy destroys. Their
    /// order only sets the loop order.
    /// </summary>
    private List<UIType> viewList;//存储所有相关界面

    public PictureAdjustView()
    {
        // The toggle that is on gets the orange selectColor label, and every other toggle gets
        // white.
        normalColor = new Color(1, 1, 1);
        selectColor = new Color(250f / 255f, 140f / 255f, 19f / 255f);//fa8c13
        viewList = new List<UIType>();
        viewList.Add(UIType.LightManageView);
        viewList.Add(UIType.CameraSettingView);
        viewList.Add(UIType.EnvironmentSettingView);
        viewList.Add(UIType.FilterIIView);
    }
    protected override void WhenAwake()
    {
        top = m_transform.Find("Top");
        evEffectToggle = m_transform.Find("Top/EvEffectToggle").GetComponent<Toggle>();
        filterToggle = m_transform.Find("Top/FilterToggle").GetComponent<Toggle>();
        lightManToggle = m_transform.Find("Top/LightManToggle").GetComponent<Toggle>();
        cameraSetToggle = m_transform.Find("Top/CameraSetToggle").GetComponent<Toggle>();
        close = m_transform.Find("Close").GetComponent<Button>();

        evEffectToggle.onValueChanged.AddListener(EvEffectToggleChanged);
        filterToggle.onValueChanged.AddListener(FilterToggleChanged);
        lightManToggle.onValueChanged.AddListener(LightManToggleChanged);
        cameraSetToggle.onValueChanged.AddListener(CameraSetToggleChanged);
        close.onClick.AddListener(CloseBtnClick);
        // Collects every Toggle under Top, not only the four fields above, so
        // ChangeToggleTextColor recolours them all.
        toggleList = top.GetComponentsInChildren<Toggle>();
        // The x in the scene counts as hidden, and the shown x is its mirror, e.g. a hidden x of
        // 400 gives a shown x of -400. This assumes the panel sits at its hidden place when
        // WhenAwake runs.
        hidePosX = m_transform.anchoredPosition.x;
        showPosX = -hidePosX;
        base.WhenAwake();
    }

    void CloseBtnClick()
    {
        Hide();
    }

    protected override void WhenStart()
    {
        // Setting isOn raises onValueChanged, so the environment tab is selected through
        // EvEffectToggleChanged like a user click.
        evEffectToggle.isOn = true;
        base.WhenStart();
    }
    void EvEffectToggleChanged(bool arg0)
    {
        // Toggles also fire with false when switched off, and only the true call acts. Selecting
        // the panel that is already current is ignored.
        if (arg0 && curSelectUI != UIType.EnvironmentSettingView)
        {
            Debug.Log("环境效果");
            // This must run before ShowSelectView, while curSelectUI still names the previous
            // panel. Afterwards it names the new panel and light management would never be
            // disabled.
            RemoveLightManage();
            ChangeToggleTextColor();
            ShowSelectView(UIType.EnvironmentSettingView);
        }
    }
    void FilterToggleChanged(bool arg0)
    {
        if (arg0 && curSelectUI != UIType.FilterIIView)
        {
            Debug.Log("滤镜");
            RemoveLightManage();
            ChangeToggleTextColor();
            ShowSelectView(UIType.FilterIIView);
        }
    }
    void LightManToggleChanged(bool arg0)
    {
        if (arg0 && curSelectUI != UIType.LightManageView)
        {
            Debug.Log("灯光管理");
            // RemoveLightManage is not called because light management is the target. After it is
            // shown, its controller is opened and enabled.
            ChangeToggleTextColor();
            ShowSelectView(UIType.LightManageView);
            (Singleton<UIManager>.Instance.GetController(UIType.LightManageView) as LightManageController).OpenLightView();
            (Singleton<UIManager>.Instance.GetController(UIType.LightManageView) as LightManageController).OnInitEnable();
        }
    }
    void CameraSetToggleChanged(bool arg0)
    {
        if (arg0 && curSelectUI != UIType.CameraSettingView)
        {
            Debug.Log("相机设置");
            RemoveLightManage();
            ChangeToggleTextColor();
            ShowSelectView(UIType.CameraSettingView);
        }
    }

    /// <summary>
    /// Walks viewList, hiding each panel except uitye and showing that one. A uitye outside the
    /// list hides all four and leaves curSelectUI unchanged.
    /// </summary>
    void ShowSelectView(UIType uitye)
    {
        for (int i = 0; i < viewList.Count; i++)
        {
            if (viewList[i] != uitye)
            {
                Singleton<UIManager>.Instance.HideUI(viewList[i]);
            }
            else
            {
                Singleton<UIManager>.Instance.ShowUI(viewList[i]);
                // The loaded instance is looked up under uiBack by Unity's "(Clone)" name suffix.
                // If it is not there, the panel is shown but not reparented.
                Transform view = Singleton<UIManager>.Instance.uiBack.transform.Find(uitye + "(Clone)");
                if (view)
                {
                    // SetParent with true keeps the world position, which alters anchoredPosition.
                    // The saved x is put back, and y keeps the reparented value.
                    float value = (view as RectTransform).anchoredPosition.x;
                    view.SetParent(m_transform, true);
                    (view as RectTransform).anchoredPosition = new Vector2(value, (view as RectTransform).anchoredPosition.y);
                }
                curSelectUI = uitye;
            }
        }
    }
    /// <summary>
    /// //改变字体颜色
    /// </summary>
    void ChangeToggleTextColor()
    {
        // Reads each toggle's isOn at call time and colours its "Label" child to match.
        for (int i = 0; i < toggleList.Length; i++)
        {
            if (toggleList[i].isOn)
            {
                toggleList[i].transform.Find("Label").GetComponent<Text>().color = selectColor;
            }
            else
            {
                toggleList[i].transform.Find("Label").GetComponent<Text>().color = normalColor;
            }
        }
    }
    /// <summary>
    /// Does something only when light management is the current panel, and then disables it through
    /// its controller.
    /// </summary>
    public void RemoveLightManage()
    {
        if (curSelectUI == UIType.LightManageView)
        {
            (Singleton<UIManager>.Instance.GetController(UIType.LightManageView) as LightManageController).OnInitDisable();
        }
    }
    public override void Hide(System.Action callback = null)
    {
        // The slide-out tween is stored in HideTween before base.Hide runs. The camera light view
        // is switched off whatever panel is selected.
        HideTween = m_transform.DOAnchorPos(new Vector2(hidePosX, m_transform.anchoredPosition.y), 0.3f);
        CameraControl.Instance.OpenLightView(false);
        // curSelectUI is kept, so the next Show can restore the same tab.
        if (curSelectUI == UIType.LightManageView)
        {
            (Singleton<UIManager>.Instance.GetController(UIType.LightManageView) as LightManageController).OnInitDisable();
        }
        base.Hide(callback);
    }
    public override void Show(System.Action callback = null)
    {
        (Singleton<UIManager>.Instance.GetController(UIType.DecorateView) as DecorateController).GetClick(false);
        // The furniture edit view is hidden only when it is already loaded, so showing this panel
        // never loads it.
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.FurnitureEditView))
        {
            Singleton<UIManager>.Instance.HideUI(UIType.FurnitureEditView);
        }
        // Re-shows the tab that was current when the panel was last hidden.
        if (curSelectUI != UIType.None)
        {
            Singleton<UIManager>.Instance.ShowUI(curSelectUI);
        }
        ShowTween = m_transform.DOAnchorPos(new Vector2(showPosX, m_transform.anchoredPosition.y), 0.3f);
        // Light management is restarted only in the callback passed to base.Show, not straight
        // away.
        base.Show(() =>
        {
            Debug.Log("移动结束");
            if (curSelectUI == UIType.LightManageView)
            {
                (Singleton<UIManager>.Instance.GetController(UIType.LightManageView) as LightManageController).OpenLightView();
                (Singleton<UIManager>.Instance.GetController(UIType.LightManageView) as LightManageController).OnInitEnable();
            }
        });
    }
    protected override void WhenDestroy()
    {
        for (int i = 0; i < viewList.Count; i++)
        {
            Singleton<UIManager>.Instance.DestroyUI(viewList[i]);
        }
        // OnInitDisable is called only when the light management UI is still loaded.
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.LightManageView))
        {
            (Singleton<UIManager>.Instance.GetController(UIType.LightManageView) as LightManageController).OnInitDisable();
        }
        base.WhenDestroy();
    }
}
