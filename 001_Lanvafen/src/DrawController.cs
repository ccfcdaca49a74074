/*
 * Drives the drawing side panel. It wires the view's buttons, toggles and input field to handlers
 * that switch LineDraw between no drawing, line drawing and rectangle drawing, and that store wall
 * settings (type, width, snapping, right angles) in DrawHelper's static fields. Widget icons start
 * a drag through the shared DragPanel. When DragPanel raises OnOutPanel, OutPanelAction turns the
 * dragged object's name into a prefab id and raises GetPrefabHouse at the mouse position.
 * DrawClick and OutPanelAction first check that MainModel holds at least one plan. SetView must
 * run before any handler, since it binds them all.
 */
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZXing.QrCode;
public class DrawController : UIController
{

    public DrawController() : base(UIType.DrawView, UILayer.Back, UIDepth.Forward)
    {
        resident = true;
    }
    DragPanel dragPanel;
    /// <summary>
    /// Labels mapped to ids 101–106, the same ids OutPanelAction gives the wall widgets Rect, Top,
    /// Left, Down, Right and Rectangle.
    /// </summary>
    static Dictionary<string, int> bid = new Dictionary<string, int>()
    {
        {"绘制",101 },
        {"上墙",102},
        {"左墙",103},
        {"下墙",104},
        {"右墙",105},
        {"矩形",106 }
    };
    
    /// <summary>
    /// Highlight for selected options, orange at alpha 200; normalColor below repaints options that
    /// are not selected.
    /// </summary>
    private Color32 selectedColor = new Color32(255, 140, 20, 200);
    private Color32 normalColor = Color.white;
    /// <summary>
    /// The starting highlights follow DrawHelper: Type 1 marks the inner-wall toggle and any other
    /// value the centre-wall one. The 240 width, snapping and right-angle toggles are painted
    /// selected, and the field shows Width × 1000, so 0.24 shows as "240".
    /// </summary>
    protected override void SetView()
    {
        if (view != null)
        {
            (view as DrawView).closeBtn.button.onClick.AddListener(CloseBtnClick);
            UIClickListener.Get((view as DrawView).closeBtn.gameObject).MouseEnterHandler = CloseBtnMouseEnter;
            UIClickListener.Get((view as DrawView).closeBtn.gameObject).MouseExitHandler = CloseBtnMouseExit;
            //绑定绘制点击事件
            foreach (var item in (view as DrawView).draw)
            {
                // Each ToggleButton in the Draw group reports clicks to DrawClick, which reads the
                // button's index to choose the drawing mode.
                item.ClickAction += DrawClick;
            }
            (view as DrawView).dragPanel = new DragPanel((view as DrawView).MyTransform, Direction.Honrizontal, true);
            dragPanel = (view as DrawView).dragPanel;
            dragPanel.panel = (view as DrawView).MyTransform;
            // DragPanel raises OnOutPanel with the dragged object, and OutPanelAction places the
            // matching widget.
            dragPanel.OnOutPanel += OutPanelAction;
            //初始化可拖拽组件
            UIDragListener drag = null;
            foreach (var item in (view as DrawView).dragabled)
            {
                drag = UIDragListener.Get(item.gameObject);
                // Each widget Image drags through the one shared DragPanel, and a plain click on
                // it goes to IconClick, which starts a drag image.
                drag.PointerDownHandler = dragPanel.BeginDrag;
                drag.DragHandler = dragPanel.Drag;
                drag.EndDragHandler = dragPanel.EndDrag;
                //初始化可拖拽组件的点击
                UIClickListener.Get(item.gameObject).ClickHandler = IconClick;
            }
        }
        (view as DrawView).insiderWallToggle.onValueChanged.AddListener(SetDrawInsiderWall);
        (view as DrawView).centerWallToggle.onValueChanged.AddListener(SetDrawCenterWall);
        (view as DrawView).wallWidth_120_Toggle.onValueChanged.AddListener(a => SetWallWidth((view as DrawView).wallWidth_120_Toggle));
        (view as DrawView).wallWidth_180_Toggle.onValueChanged.AddListener(a => SetWallWidth((view as DrawView).wallWidth_180_Toggle));
        (view as DrawView).wallWidth_240_Toggle.onValueChanged.AddListener(a => SetWallWidth((view as DrawView).wallWidth_240_Toggle));
        (view as DrawView).wallWidthValueInputField.onEndEdit.AddListener(a => SetWallWidth());
        (view as DrawView).adsorbToggle.onValueChanged.AddListener(SetAdsorbActive);
        (view as DrawView).orthoToggle.onValueChanged.AddListener(SetOrthoActive);
        //设置当前选中内容
        if (DrawHelper.Type == 1)
        {
            (view as DrawView).insiderWallToggle.GetComponentInChildren<Text>().color = selectedColor;
        }
        else
        {
            (view as DrawView).centerWallToggle.GetComponentInChildren<Text>().color = selectedColor;
        }
        (view as DrawView).wallWidth_240_Toggle.GetComponentInChildren<Text>().color = selectedColor;
        (view as DrawView).wallWidth_240_Toggle.transform.Find("Image").GetComponent<Image>().color = selectedColor;
        (view as DrawView).wallWidthValueInputField.textComponent.color = normalColor;
        (view as DrawView).wallWidthValueInputField.text = (DrawHelper.Width * 1000).ToString();
        (view as DrawView).adsorbToggle.GetComponentInChildren<Text>().color = selectedColor;
        (view as DrawView).adsorbToggle.GetComponent<Image>().color = selectedColor;
        (view as DrawView).orthoToggle.GetComponentInChildren<Text>().color = selectedColor;
        (view as DrawView).orthoToggle.GetComponent<Image>().color = selectedColor;

    }

    /// <summary>
    /// Paints an opaque version of selectedColor on the close button background while the pointer
    /// is over it; MouseExit restores white.
    /// </summary>
    private void CloseBtnMouseEnter(GameObject obj)
    {
        obj.transform.Find("Button/Background").GetComponent<Image>().color = new Color(255 / 255f, 140 / 255f, 20 / 255f);
    }
    private void CloseBtnMouseExit(GameObject obj)
    {
        obj.transform.Find("Button/Background").GetComponent<Image>().color = Color.white;
    }

    /// <summary>
    /// Closing is handed to DecorateController.GetClick(true) rather than hiding this view
    /// directly.
    /// </summary>
    void CloseBtnClick()
    {
        Debug.Log("关闭按钮");
        (Singleton<UIManager>.Instance.GetController(UIType.DecorateView) as DecorateController).GetClick(true);
    }
    /// <summary>
    /// 戳穿点击
    /// </summary>
    /// <param name="obj"></param>
    public void GetIconClick(GameObject obj)
    {
        // Fires the object's registered click handler as if it had been clicked; DrawView's
        // keyboard shortcuts use this so keys follow the same paths as mouse clicks.
        UIClickListener.Get(obj).OnClick();
    }

    /// <summary>
    /// Clears the draw toggle group and hides the wall attributes panel; DrawClick and IconClick
    /// call it to leave drawing mode.
    /// </summary>
    public void ResetDrawState()
    {
        (view as DrawView).toggleGroup.ResetButton();
        SetActiveWallAttributesPanel(false);
    }

    /// <summary>
    /// With no plan loaded it shows a tip and resets. Turning a toggle off ends drawing. Turning
    /// one on picks the mode by index: 0 draws walls as lines and shows the wall panel with the
    /// right-angle toggle, 1 draws lines only, and 2 draws rectangles with the wall panel but hides
    /// the right-angle toggle.
    /// </summary>
    void DrawClick(GameObject go)
    {
        if (Singleton<MainModel>.Instance.planInfos.Count == 0)
        {
            HTTPEvents.InfoTipsHandle(InfoStr.Empty_Draw);

            (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).ResetDrawState();
            return;
        }
        var condition = go.GetComponent<ToggleButton>();

        if (!condition.isActive)
        {

            // Same shutdown sequence as InitDrawState, minus the toggle reset, because the clicked
            // toggle is already off.
            Singleton<DataGenerator>.Instance.Generate();
            EventDispatcher.TriggerEvent(MyEventType.ClearHelpLine);
            LineDraw.State = DrawState.none;
            GlobalValue._2DParent.GetComponent<LineDraw>().Close();
            SetActiveWallAttributesPanel(false);
            return;

        }
        //先关闭开启了的状态绘制类型
        EventDispatcher.TriggerEvent(MyEventType.ClearHelpLine);
        // Helper lines from the previous mode are cleared just above, before the new mode is set.
        if (condition.index == 0)
        {
            LineDraw.State = DrawState.drawline;
            HideOrthoToggle(false);
            SetActiveWallAttributesPanel(true);
        }
        else if (condition.index == 1)
        {
            // Index 1 only switches the state; the wall panel and right-angle toggle keep whatever
            // visibility they had.
            LineDraw.State = DrawState.drawline;
        }
        else if (condition.index == 2)
        {
            LineDraw.State = DrawState.drawrect;
            SetActiveWallAttributesPanel(true);
            HideOrthoToggle(true);
        }

    }

    /// <summary>
    /// Called with the dragged widget. Its object name selects the prefab id: 101–106 for wall
    /// pieces, 201 door, 202 window, and 301–304 for hole, flue, column and beam.
    /// </summary>
    void OutPanelAction(GameObject go)
    {
        if (Singleton<MainModel>.Instance.planInfos.Count == 0)
        {
            HTTPEvents.InfoTipsHandle(InfoStr.Empty_Draw);
            return;
        }

        string name = go.name;
        int id = 0;
        switch (name)
        {
            case "Rect":
                id = 101;
                break;
            case "Top":
                id = 102;
                break;
            case "Left":
                id = 103;
                break;
            case "Down":
                id = 104;
                break;
            case "Right":
                id = 105;
                break;
            case "Rectangle":
                id = 106;
                break;

            case "Door":
                id = 201;
                break;
            case "Window":
                id = 202;
                break;
            case "Doorway":
                id = 301;
                Debug.Log("墙洞");
                break;
            case "Flue":
                id = 302;
                Debug.Log("烟道");
                break;
            case "Column":
                id = 303;
                Debug.Log("柱子");
                break;
            case "Beam":
                id = 304;
                Debug.Log("横梁");
                break;

        }

        //关闭拖拽
        ViewHelper.Close();

        // The drag is closed before this check, so a Doorway (301) ends the drag without
        // requesting a prefab or calling DrawDone.
        if (id == 301)
        {
            return;
        }
        //生成对应预制体 
        EventDispatcher.TriggerEvent(MyEventType.GetPrefabHouse, id, Input.mousePosition);

        // DrawDone follows the prefab request for every id except 301.
        Singleton<DataGenerator>.Instance.DrawDone();
    }
    /// <summary>
    /// Clicking a widget icon stops any drawing and resets the toggles before DragPanel builds a
    /// drag image from the icon's rect and sprite.
    /// </summary>
    void IconClick(GameObject go)
    {
        Image image = go.GetComponent<Image>();
        //进入无绘制状态
        LineDraw.State = DrawState.none;
        //取消绘制状态
        ResetDrawState();

        if (dragPanel != null)
        {
            dragPanel.CreateImage(image.rectTransform, image.sprite);
        }
    }

    /// <summary>
    /// 初始化绘制状态
    /// </summary>
    public void InitDrawState()
    {
        (view as DrawView).toggleGroup.ResetButton();
        // Unlike the off branch of DrawClick, this also resets the toggle group, bringing the
        // whole panel back to no drawing from any caller.
        Singleton<DataGenerator>.Instance.Generate();
        EventDispatcher.TriggerEvent(MyEventType.ClearHelpLine);
        LineDraw.State = DrawState.none;
        GlobalValue._2DParent.GetComponent<LineDraw>().Close();
    }

    /// <summary>
    /// 设置墙属性面板的开启与关闭
    /// </summary>
    /// <param name="active"></param>
    private void SetActiveWallAttributesPanel(bool active)
    {
        (view as DrawView).wallAttributesPanel.SetActive(active);
        if (active == false)
        {
            // Hiding the wall panel also runs HideOrthoToggle(false), which restores the
            // right-angle toggle and the width of the panel.
            HideOrthoToggle(false);
        }
    }

    /// <summary>
    /// 设置矩形绘制面板的显示
    /// </summary>
    /// <param name="hide"></param>
    private void HideOrthoToggle(bool hide)
    {
        // hide=true hides the toggle and hide=false shows it; a call that would not change
        // visibility returns early, so the width is never adjusted twice.
        if ((view as DrawView).orthoToggle.gameObject.activeSelf != hide)
        {
            return;
        }
        // The width is read before SetActive. Example: hiding an 80-wide toggle takes 80 off the
        // panel width, and showing it again adds the 80 back.
        var width = (view as DrawView).orthoToggle.GetComponent<RectTransform>().sizeDelta.x;
        (view as DrawView).orthoToggle.gameObject.SetActive(!hide);
        width = hide ? width * -1 : width;
        (view as DrawView).drawWallPanel.GetComponent<RectTransform>().sizeDelta += new Vector2(width, 0);
    }

    /// <summary>
    /// Turning off is ignored; the partner toggle's on-handler sets DrawHelper.Type (1 inner, 0
    /// centre) and repaints both labels.
    /// </summary>
    private void SetDrawInsiderWall(bool isOn)
    {
        if (isOn)
        {
            DrawHelper.Type = 1;
            (view as DrawView).centerWallToggle.GetComponentInChildren<Text>().color = normalColor;
            (view as DrawView).insiderWallToggle.GetComponentInChildren<Text>().color = selectedColor;
        }
    }

    private void SetDrawCenterWall(bool isOn)
    {
        if (isOn)
        {
            DrawHelper.Type = 0;
            (view as DrawView).centerWallToggle.GetComponentInChildren<Text>().color = selectedColor;
            (view as DrawView).insiderWallToggle.GetComponentInChildren<Text>().color = normalColor;
        }
    }

    /// <summary>
    /// Takes the width from the toggle's label: a label of "180" writes "180" to the field and sets
    /// DrawHelper.Width to 0.18. Turning a toggle off only repaints it.
    /// </summary>
    private void SetWallWidth(Toggle toggle)
    {
        var text = toggle.GetComponentInChildren<Text>();
        var image = toggle.transform.Find("Image").GetComponent<Image>();
        if (toggle.isOn)
        {
            var strValue = text.text;
            var value = float.Parse(strValue);
            (view as DrawView).wallWidthValueInputField.text = value.ToString();
            DrawHelper.Width = value / 1000;
            text.color = selectedColor;
            image.color = selectedColor;
        }
        else
        {
            text.color = normalColor;
            image.color = normalColor;
        }
    }

    /// <summary>
    /// Runs when editing of the field ends. The preset toggles are synced against the old Width
    /// before it changes. With Width 0.24 and an entry of 180, the 240 toggle turns off and the 180
    /// toggle turns on, and that toggle's handler already sets 0.18.
    /// </summary>
    private void SetWallWidth()
    {
        var value = float.Parse((view as DrawView).wallWidthValueInputField.text);

        if (DrawHelper.Width == 0.12f && value != 120f)
        {
            (view as DrawView).wallWidth_120_Toggle.isOn = false;
        }
        else if (DrawHelper.Width != 0.12f && value == 120)
        {
            (view as DrawView).wallWidth_120_Toggle.isOn = true;
        }

        if (DrawHelper.Width == 0.18f && value != 180f)
        {
            (view as DrawView).wallWidth_180_Toggle.isOn = false;
        }
        else if (DrawHelper.Width != 0.18f && value == 180)
        {
            (view as DrawView).wallWidth_180_Toggle.isOn = true;
        }

        if (DrawHelper.Width == 0.24f && value != 240f)
        {
            (view as DrawView).wallWidth_240_Toggle.isOn = false;
        }
        else if (DrawHelper.Width != 0.24f && value == 240)
        {
            (view as DrawView).wallWidth_240_Toggle.isOn = true;
        }

        // The unclamped value drives the toggle sync above, but the stored width is clamped to
        // 10–1000: 5 becomes 0.01 and 1500 becomes 1.
        if (value > 1000f)
        {
            value = 1000f;
        }
        if (value < 10f)
        {
            value = 10f;
        }
        DrawHelper.Width = value / 1000;
    }

    /// <summary>
    /// 设置吸附激活
    /// </summary>
    /// <param name="isOn"></param>
    public void SetAdsorbActive(bool isOn)
    {
        // Also called by DrawView's Left Alt shortcut, which passes false while the key is pressed
        // and true when it is released.
        DrawHelper.Align = isOn;
        if (isOn)
        {
            (view as DrawView).adsorbToggle.GetComponentInChildren<Text>().color = selectedColor;
            (view as DrawView).adsorbToggle.GetComponent<Image>().color = selectedColor;
        }
        else
        {
            (view as DrawView).adsorbToggle.GetComponentInChildren<Text>().color = normalColor;
            (view as DrawView).adsorbToggle.GetComponent<Image>().color = normalColor;
        }

    }

    /// <summary>
    /// 设置正交激活
    /// </summary>
    /// <param name="isOn"></param>
    public void SetOrthoActive(bool isOn)
    {
        // DrawView's Left Shift shortcut flips DrawHelper.Orthogonality through this method.
        DrawHelper.Orthogonality = isOn;
        if (isOn)
        {
            (view as DrawView).orthoToggle.GetComponentInChildren<Text>().color = selectedColor;
            (view as DrawView).orthoToggle.GetComponent<Image>().color = selectedColor;
        }
        else
        {
            (view as DrawView).orthoToggle.GetComponentInChildren<Text>().color = normalColor;
            (view as DrawView).orthoToggle.GetComponent<Image>().color = normalColor;
        }
    }

}
