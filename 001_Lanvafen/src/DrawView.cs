/*
 * Holds the drawing panel's UI references, found by child name in WhenAwake, for DrawController to
 * bind. Each frame it advances the DragPanel that DrawController assigns and handles keyboard
 * shortcuts. The shortcuts go back through DrawController, so keys and clicks share one path. Show
 * and Hide slide the panel horizontally and hide the decorate close button while the panel is out.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DrawView : ViewPresenter
{
    /// <summary>
    /// Wraps the ToggleButtons under Draw; its childrens array is also exposed as draw.
    /// </summary>
    public MyToggleGroup toggleGroup;
    /// <summary>
    /// Images under Widget in hierarchy order; the shortcuts rely on indices 0–4 being door,
    /// window, hole, flue and column.
    /// </summary>
    [HideInInspector]
    public Image[] dragabled;
    /// <summary>
    /// Set by DrawController.SetView and null until then, which Update checks for.
    /// </summary>
    public DragPanel dragPanel;
    public ToggleButton[] draw;

    public ButtonView closeBtn;
    [HideInInspector]
    public GameObject wallAttributesPanel;
    /// <summary>
    /// 墙属性面板
    /// </summary>
    [HideInInspector]
    public GameObject drawWallPanel;
    [HideInInspector]
    public GameObject drawWallTypePanel;
    [HideInInspector]
    public GameObject wallWidthPanel;
    [HideInInspector]
    public GameObject interactionPanel;
    [HideInInspector]
    public Toggle insiderWallToggle;
    [HideInInspector]
    public Toggle centerWallToggle;
    [HideInInspector]
    public Toggle wallWidth_120_Toggle;
    [HideInInspector]
    public Toggle wallWidth_180_Toggle;
    [HideInInspector]
    public Toggle wallWidth_240_Toggle;
    [HideInInspector]
    public Toggle adsorbToggle;
    [HideInInspector]
    public Toggle orthoToggle;
    [HideInInspector]
    public InputField wallWidthValueInputField;
    /// <summary>
    /// 自动初始化
    /// </summary>
    protected override void WhenAwake()
    {
        // The true argument includes inactive ToggleButtons as well.
        var toggleGroup = m_transform.Find("Draw").GetComponentsInChildren<ToggleButton>(true);
        this.toggleGroup = new MyToggleGroup(toggleGroup);

        this.draw = this.toggleGroup.childrens;

        // Without the true flag only active Images are found, so an inactive widget would shift
        // the indices the shortcuts use.
        var images = m_transform.Find("Widget").GetComponentsInChildren<Image>();
        dragabled = new Image[images.Length];
        images.CopyTo(dragabled, 0);
        wallAttributesPanel = (m_transform.Find("WallAttributesPanel")).gameObject;

        drawWallPanel = wallAttributesPanel.transform.Find("DrawWallPanel").gameObject;
        drawWallTypePanel = drawWallPanel.transform.Find("DrawWallTypePanel").gameObject;
        wallWidthPanel = drawWallPanel.transform.Find("WallWidthPanel").gameObject;
        interactionPanel = drawWallPanel.transform.Find("InteractionPanel").gameObject;
        insiderWallToggle = drawWallTypePanel.transform.Find("InsiderWallToggle").GetComponent<Toggle>();
        centerWallToggle = drawWallTypePanel.transform.Find("CenterWallToggle").GetComponent<Toggle>();
        wallWidth_120_Toggle = wallWidthPanel.transform.Find("WallWidth_120_Toggle").GetComponent<Toggle>();
        wallWidth_180_Toggle = wallWidthPanel.transform.Find("WallWidth_180_Toggle").GetComponent<Toggle>();
        wallWidth_240_Toggle = wallWidthPanel.transform.Find("WallWidth_240_Toggle").GetComponent<Toggle>();
        wallWidthValueInputField = wallWidthPanel.transform.Find("WallWidthValueInputField").GetComponent<InputField>();
        adsorbToggle = interactionPanel.transform.Find("AdsorbToggle").GetComponent<Toggle>();
        orthoToggle = interactionPanel.transform.Find("OrthoToggle").GetComponent<Toggle>();
    }
    private void Update()
    {
        if (dragPanel != null)
        {
            dragPanel.Update();
        }
        KeyCodeControll();
    }

    /// <summary>
    /// 快捷键
    /// </summary>
    void KeyCodeControll()
    {
        // Shortcuts stay off while an input field, such as the wall width, has focus.
        if(UIUtility.IsFocusOnInputField)
        {
            return;
        }
        //若按下左Alt关闭吸附
        if (Input.GetKeyDown(KeyCode.LeftAlt))
        {
            (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).SetAdsorbActive(false);
        }
       
        // Shortcuts act on key release and only when no key is still held, so a letter released
        // while another key is down does nothing. Left Alt is handled above this point because its
        // press must act while the key is held.
        if (Input.anyKey)
        {
            return;
        }
        if (Input.GetKeyUp(KeyCode.Q))//绘制墙体
        {
            (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).GetIconClick(draw[0].gameObject);
        }
        else if (Input.GetKeyUp(KeyCode.F))//绘制矩形
        {
            (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).GetIconClick(draw[2].gameObject);
        }
        else if (Input.GetKeyUp(KeyCode.M))//门
        {
            // Any drag in progress is ended before the simulated click starts a new drag image for
            // the chosen widget.
            dragPanel.EndDrag(null);
            (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).GetIconClick(dragabled[0].gameObject);

        }
        else if (Input.GetKeyUp(KeyCode.C))//窗
        {
            dragPanel.EndDrag(null);
            (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).GetIconClick(dragabled[1].gameObject);
        }
        else if (Input.GetKeyUp(KeyCode.Z) && !Input.GetKey(KeyCode.LeftAlt))//洞
        {
            dragPanel.EndDrag(null);
            (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).GetIconClick(dragabled[2].gameObject);
        }
        else if (Input.GetKeyUp(KeyCode.L))//烟道
        {
            dragPanel.EndDrag(null);
            (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).GetIconClick(dragabled[3].gameObject);
        }
        else if (Input.GetKeyUp(KeyCode.Y))//柱子
        {
            dragPanel.EndDrag(null);
            (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).GetIconClick(dragabled[4].gameObject);
        }
        else if (Input.GetKeyUp(KeyCode.LeftShift))//正交
        {
            //通过set正交方法设置正交状态
            (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).SetOrthoActive(!DrawHelper.Orthogonality);
        }else if (Input.GetKeyUp(KeyCode.LeftAlt))//吸附
        {
            (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).SetAdsorbActive(true);
        }
    }


    /// <summary>
    /// 显示动画，重载隐藏面板的操作，移动方式与其他面板略有不同
    /// </summary>
    public override void Show(Action callback = null)
    {
        // Slides to x = 0 over 0.3 s; the callback passed to the base hides DecorateController's
        // close button, since this panel has its own.
        ShowTween = m_transform.DOAnchorPosX(0, 0.3f);
        base.Show(() => {
            (Singleton<UIManager>.Instance.GetController(UIType.DecorateView) as DecorateController).ShowCloseBtn(false);
        });
    }
    /// <summary>
    /// 隐藏动画，重载隐藏面板的操作，移动方式与其他面板略有不同
    /// </summary>
    public override void Hide(Action callback = null)
    {
        // Slides off to x = -315.7 in 0.29 s, then shows the decorate close button again.
        HideTween = m_transform.DOAnchorPosX(-315.7f, 0.29f);
        base.Hide(() => {
            (Singleton<UIManager>.Instance.GetController(UIType.DecorateView) as DecorateController).ShowCloseBtn(true);
        });
    }
}
