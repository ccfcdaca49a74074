/*
 * Drives the ceiling editing screen: setup forces the goods camera into orthographic projection,
 * wires the view's buttons and toggles, and fills a draggable list of ceiling templates. The line,
 * square and circle toggles set the static PolyLofting.State, while lastSelectedToggle and
 * currentToggle record the active toggle so that a repeat click, a drag or a switch to perspective
 * can clear it. Dropping a dragged template ends in OnEndDrag, which maps the template name to a
 * numeric id and raises a GetPrefabPro event with the mouse position. Leaving the screen, directly
 * or through the NeedJudgeView prompt, restores the decorate view and the previous camera and
 * disables the PolyBuildering and PolyLofting scripts.
 */
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CeilingOperationController : UIController
{
    /// <summary>
    /// Registers the controller for CeilingOperationView on the back layer at forward depth.
    /// </summary>
    public CeilingOperationController() : base(UIType.CeilingOperationView, UILayer.Back, UIDepth.Forward)
    {
        isJudgeClose = true;
    }
    //当前颜色
    private Color selectColor = new Color32(247, 138, 13, 255);
    //默认颜色
    private Color noSelectColor = Color.white;
    //当前摄影机的投影属性
    private bool isOrthographicView;
    //拖拽面板
    private DragPanel dragPanel;
    //要遍历显示的吊顶模板类别字符串数组
    private string[] ceilingTemType = new string[] { "TemG", "TemA", "TemB", "TemC", "TemD", "TemE", "TemF" };
    //记录上一个选中工具状态的结构体
    private LastSelectedToggle lastSelectedToggle;
    /// <summary>
    /// 记录上一个被选中的toggle
    /// </summary>
    private struct LastSelectedToggle {
        public string Name;//候选对象名字
        public bool isOn;//是否选中
    }
    //当前选中的toggle
    private Toggle currentToggle;

    /// <summary>
    /// 设置界面
    /// </summary>
    protected override void SetView()
    {
        //获取当前相机的状态，如果是透视模式，强制进入正交模式
        isOrthographicView = CameraControl.Instance.GetCamera(CameraView.GoodsView).orthographic;
        // The perspective button is passed in because the handler's else branch is the one that
        // switches the camera to orthographic and sets isOrthographicView to true.
        if (!isOrthographicView)
        {
            OnCameraProjectionChanged((view as CeilingOperationView).PerspectiveBtn.gameObject);
        }
        //为按钮添加监听
        (view as CeilingOperationView).returnBtn.onClick.AddListener(ReturnBtnClick);
        (view as CeilingOperationView).reDoBtn.onClick.AddListener(RedoBtnClick);
        (view as CeilingOperationView).unDoBtn.onClick.AddListener(UndoBtnClick);
        (view as CeilingOperationView).saveBtn.onClick.AddListener(SaveBtnClick);
        (view as CeilingOperationView).allshowBtn.onClick.AddListener(AllShowBtnClick);
        (view as CeilingOperationView).rulerBtn.onClick.AddListener(RulerBtnClick);
        (view as CeilingOperationView).OrthographicBtn.onClick.AddListener(() => { OnCameraProjectionChanged((view as CeilingOperationView).OrthographicBtn.gameObject); });
        (view as CeilingOperationView).PerspectiveBtn.onClick.AddListener(() => { OnCameraProjectionChanged((view as CeilingOperationView).PerspectiveBtn.gameObject); });
        (view as CeilingOperationView).openCustonDrawLineViewBtn.onClick.AddListener(OpenCustonDrawLineView);
        (view as CeilingOperationView).lineTg.onValueChanged.AddListener((bool a) => { OnCeilingToggleValueChanged((view as CeilingOperationView).lineTg); });
        (view as CeilingOperationView).squareTg.onValueChanged.AddListener((bool a) => { OnCeilingToggleValueChanged((view as CeilingOperationView).squareTg); });
        (view as CeilingOperationView).circleTg.onValueChanged.AddListener((bool a) => { OnCeilingToggleValueChanged((view as CeilingOperationView).circleTg); });

        (view as CeilingOperationView).ceilingTg.onValueChanged.AddListener((bool a) => { OnSelectTypeToggleValueChanged((view as CeilingOperationView).ceilingTg); });
        (view as CeilingOperationView).materialTg.onValueChanged.AddListener((bool a) => { OnSelectTypeToggleValueChanged((view as CeilingOperationView).materialTg); });
        (view as CeilingOperationView).ceilingTg.isOn = true;
        //初始化拖拽面板
        (view as CeilingOperationView).dragPanel = new DragPanel(Singleton<UIManager>.Instance.uiRoot, Direction.Honrizontal, true);
        // The view creates the DragPanel and the controller keeps the same instance. It must be
        // assigned before SetCeilingTempToggles runs below, because each template item's drag
        // handlers are read from this field.
        dragPanel = (view as CeilingOperationView).dragPanel;
        dragPanel.panel = Singleton<UIManager>.Instance.uiRoot;
        // A drag start turns off the active drawing toggle, and a drag end turns the dropped
        // template into a prefab request.
        dragPanel.OnEndDrag = OnEndDrag;
        dragPanel.OnBeginDrag = OnBeginDrag;
        //先把吊顶模板显示加载出来
        SetCeilingTempToggles();
        (view as CeilingOperationView).OnDeSelectLoftingTypeTg = DeSelectLoftingTypeTg;
        HousePlanHelper.Plan.Changed = true;
    }
    /// <summary>
    /// 打开自定义线条编辑界面，编辑选中区域
    /// </summary>
    private void OpenCustonDrawLineView()
    {
        // Only the first selected area is handed over. Its vertices are made relative to the model
        // position, so the line editor works in model-local space. With no area selected the
        // editor has nothing to go round and is not opened.
        //获取到正在编辑的area key
        foreach (var item in Singleton<BuiderModelManager>.Instance.currentModel.areas) {
            if (item.Value.selected) {
                Singleton<UIManager>.Instance.ShowUI(UIType.CustonDrawLineView);
                //传入正在编辑的area key
                List<IVector2> areaVect2IVector2 = new List<IVector2>();
                //区域Vec2坐标
                Vector2 modelPos = Helper.Vec3ToVec2(Singleton<BuiderModelManager>.Instance.currentModel.model.transform.position);
                for (int i = 0, len = item.Value.areaVerts.Count; i < len; i++) {
                    // Example: with the model at (5, 2) and a vertex at (7, 3), the track point is
                    // (2, 1); the cast to IVector2 uses whatever conversion that type defines.
                    areaVect2IVector2.Add((IVector2)(item.Value.areaVerts[i] - modelPos));
                    
                }
                RectTransform tmpRecTra = (Singleton<UIManager>.Instance.GetController(UIType.CustonDrawLineView).View as CustonDrawLineView).canvas.GetComponent<RectTransform>();
                
                // The editor opens in create mode with the area's dictionary key and the local
                // track. The custom-ceiling popup is then hidden through the property setter,
                // which only deactivates it when given false.
                CustonDrawLineManager.Instance.Init(CustonDrawLineManager.OpenType.create, tmpRecTra,item.Key, m_track: areaVect2IVector2);
                AddCustonCeillingPanelActive = false;
                break;
            }

        }
       
    }
    /// <summary>
    /// 属性设置 用于外部 com自定义线条的显示，隐藏
    /// </summary>
    public bool AddCustonCeillingPanelActive
    {
        get
        {
            return (view as CeilingOperationView).addCustonCeilling.activeSelf;
        }
        set
        {
            (view as CeilingOperationView).addCustonCeilling.SetActive(value);
            // When shown, the popup moves to the mouse: the screen point is converted into the
            // operation panel's local space using the UI canvas camera. If the point can't be
            // mapped, the popup stays visible at its old position.
            if (value) {//拖动到鼠标位置
                Vector2 localMousePosition;
                if (!RectTransformUtility.ScreenPointToLocalPointInRectangle((view as CeilingOperationView).ceilingOperationPanelRectTransform, Input.mousePosition, GlobalValue._UIParent.GetComponent<Canvas>().worldCamera, out localMousePosition))
                    return;
                (view as CeilingOperationView).addCustonCeilling.GetComponent<RectTransform>().anchoredPosition = localMousePosition;
            }
        }
    }

    /// <summary>
    /// 正交摄影机状态改变时的回调方法
    /// </summary>
    /// <param name="obj"></param>
    private void OnCameraProjectionChanged(GameObject obj)
    {
        //如果触发的方法是正交投影
        if (obj == (view as CeilingOperationView).OrthographicBtn.gameObject)
        {
            //隐藏正交投影按钮
            obj.SetActive(false);
            //记录当前是否是正交视图
            isOrthographicView = false;
            //让透视按钮显示
            (view as CeilingOperationView).PerspectiveBtn.gameObject.SetActive(true);
            //设置摄影机属性
            CameraControl.Instance.GetCamera(CameraView.GoodsView).orthographic = false;
            // Leaving orthographic mode resets the bird-view angles to x 30 and y -30.
            BirdViewBehaviour birdViewBehaviour = CameraControl.Instance.GetCamera(CameraView.GoodsView).GetComponent<BirdViewBehaviour>();
            birdViewBehaviour.x = 30;
            birdViewBehaviour.y = -30;
            //取消选中的toggle
            if (currentToggle != null) {
                // Turning the toggle off fires its handler's off branch, which clears the record,
                // resets the colour and sets PolyLofting.State to none. A drawing mode therefore
                // never stays active in perspective.
                currentToggle.isOn = false;
            }
        }
        else
        {//触发的方法是透视摄影机
            // The pressed button names the mode being left, so only the button for the other mode
            // stays visible.
            obj.SetActive(false);
            isOrthographicView = true;
            (view as CeilingOperationView).OrthographicBtn.gameObject.SetActive(true);
            //设置摄影机属性
            CameraControl.Instance.GetCamera(CameraView.GoodsView).orthographic = true;
            (CameraControl.Instance.GetCameraBehaviour(CameraView.GoodsView) as BirdViewBehaviour).EulerAnglesNonDamping(new Vector2(90, -90));

        }
    }
    //点击按钮空实现
    private void RedoBtnClick()
    {
        Debug.Log("恢复按钮点击");
    }
    //点击按钮空实现
    private void UndoBtnClick()
    {
        Debug.Log("撤销按钮点击");
    }
    //点击按钮空实现
    private void AllShowBtnClick()
    {
        Debug.Log("可见按钮点击");
    }
    //点击按钮空实现
    private void RulerBtnClick()
    {
        Debug.Log("尺子按钮点击");
    }
    /// <summary>
    /// 点击返回按钮回调方法
    /// </summary>
    private void ReturnBtnClick()
    {
        // This also runs from the NeedJudgeView prompt. The decorate view is shown before this
        // screen and the profile parameter screen are destroyed. The camera then leaves
        // orthographic projection and goes back to CameraControl.LastView.
        Debug.Log("返回按钮点击");
        //展示之前的视图
        Singleton<UIManager>.Instance.ShowUI(UIType.DecorateView);
        //销毁当前界面
        Singleton<UIManager>.Instance.DestroyUI(UIType.CeilingOperationView);
        //销毁参数设置界面
        Singleton<UIManager>.Instance.DestroyUI(UIType.CeilingProfileParamView);
        //摄影机正交属性设为false
        CameraControl.Instance.GetCamera(CameraView.GoodsView).orthographic = false;
        //摄影机的状态回到上个界面
        CameraControl.Instance.SwitchCameraView(CameraControl.Instance.LastView);
        //拿到正在生成区域的脚本并禁用脚本
        GlobalValue._2DParent.GetComponent<PolyBuildering>().enabled = false;
        //正在生成吊顶模板的脚本取消
        GlobalValue._2DParent.GetComponent<PolyLofting>().enabled = false;
    }
    /// <summary>
    ///  点击保存按钮回调方法
    /// </summary>
    private void SaveBtnClick()
    {
        //保存生成的区域
        Singleton<BuiderModelManager>.Instance.currentModel.SaveLofting();
    }
    /// <summary>
    ///  生成吊顶toggle类型被改变时的回调方法（申明 区域 圆区域 方区域等） 声明画线  画区域 画 圆的区域 画 矩形的区域
    /// </summary>
    /// <param name="toggle"></param>
    private void OnCeilingToggleValueChanged(Toggle toggle)
    {
        //如果是透视视角的话强制转为正交视角
        if (!isOrthographicView && toggle.isOn)
        {
            // After this call isOrthographicView is true, so the block runs only on the first
            // drawing toggle turned on while in perspective.
            OnCameraProjectionChanged((view as CeilingOperationView).PerspectiveBtn.gameObject);
            toggle.isOn = true;
        }
        //判断当前被触发的toggle状态
        if (lastSelectedToggle.Name == toggle.name && toggle.isOn)
        {
            //如果上个选中改变的toggle和这个相同，取消选中
            lastSelectedToggle.isOn = false;
            // A toggle turning on while already recorded as the last selection is treated as a
            // deselect. Clearing Name makes its next turn-on reach the switch below again.
            lastSelectedToggle.Name = null;
            //改变状态为吊顶取消生成
            PolyLofting.State = LoftingState.none;
            //取消选中改变颜色
            ChangeSelectTypeColor(toggle);
        }
        else if (!toggle.isOn)
        {
            //如果被取消选中，记录状态为被取消选中
            lastSelectedToggle.isOn = false;
            // Any turn-off ends drawing and clears the record, whether it comes from the user, the
            // projection change or DeSelectLoftingTypeTg.
            lastSelectedToggle.Name = null;
            //取消选中改变颜色
            ChangeSelectTypeColor(toggle);
            //取消生成吊顶
            PolyLofting.State = LoftingState.none;
        }
        else
        {
            //根据选中的toggle类型作出反应
            switch (toggle.name)
            {
                
                // Line mode opens the line editor on the selected area, as the area's own button
                // does, and leaves PolyLofting.State as it was.
                case "LineTg"://选中声明线
                    OpenCustonDrawLineView();
                    break; 
                // The circle and square modes only set the drawing state. A name that matches no
                // case still gets coloured and recorded.
                case "CircleTg"://选中圆形区域
                    PolyLofting.State = LoftingState.drawAreaCircle;
                    break;
                case "SquareTg"://选中方形区域
                    PolyLofting.State = LoftingState.drawAreaRect;
                    break;
                    
            }
            //改变选中的颜色
            ChangeSelectTypeColor(toggle);
            //记录新的状态
            lastSelectedToggle.isOn = toggle.isOn;
            lastSelectedToggle.Name = toggle.name;
            // currentToggle is the toggle that DeSelectLoftingTypeTg and the switch to perspective
            // turn off. It is not cleared on turn-off, and setting isOn false again leaves an off
            // toggle unchanged.
            currentToggle = toggle;
        }
        
    }
    /// <summary>
    ///  选择按钮类型改变时的回调方法
    /// </summary>
    /// <param name="toggle"></param>
    private void OnSelectTypeToggleValueChanged(Toggle toggle)
    {
        //改变选中颜色
        ChangeSelectTypeColor(toggle);
        //判断是哪种类型
        if (toggle.name == "CeilingTg")
        {//吊顶能力面板打开
            (view as CeilingOperationView).ceilingAbilityPanel.SetActive(toggle.isOn);
            (view as CeilingOperationView).operationPanel.SetActive(toggle.isOn);
        }
        else if (toggle.name == "MaterialTg")
        {//材料能力面板打开
            (view as CeilingOperationView).materialAbilityPanel.SetActive(toggle.isOn);
        }
    }
    /// <summary>
    /// 改变当前被选中的toggle和其它toggle的颜色
    /// </summary>
    /// <param name="toggle"></param>
    private void ChangeSelectTypeColor(Toggle toggle)
    {
        // Each toggle needs children named Label with a Text and Background with an Image. Both
        // take the orange select colour when on and white when off.
        if (toggle.isOn)
        {
            toggle.transform.Find("Label").GetComponent<Text>().color = selectColor;
            toggle.transform.Find("Background").GetComponent<Image>().color = selectColor;
        }
        else
        {
            toggle.transform.Find("Label").GetComponent<Text>().color = noSelectColor;
            toggle.transform.Find("Background").GetComponent<Image>().color = noSelectColor;
        }
    }
    #region 拖拽方法
    /// <summary>
    /// 拖拽开始的方法
    /// </summary>
    /// <param name="obj"></param>
    private void OnBeginDrag(GameObject obj)
    {
        // Starting a template drag turns off the active drawing toggle, and through that toggle's
        // handler drawing stops.
        DeSelectLoftingTypeTg(true);
        Debug.Log("开始操作");
    }
    /// <summary>
    /// 拖拽结束的方法
    /// </summary>
    /// <param name="obj"></param>
    private void OnEndDrag(GameObject obj)
    {
        // Each template name maps to a fixed id, and a name outside the list sends 0. Example:
        // dropping TemD sends 601 with the current mouse position.
        int idex = 0;
        switch (obj.name)
        {
            case "TemG":
                idex = 100;
                break;
            case "TemA":
                idex = 101;
                break;
            case "TemB":
                idex = 201;
                break;
            case "TemC":
                idex = 301;
                break;
            case "TemD":
                idex = 601;
                break;
            case "TemE":
                idex = 401;
                break;
            case "TemF":
                idex = 501;
                break;
            default:
                break;
        }
        //选中区域的id
        EventDispatcher.TriggerEvent(MyEventType.GetPrefabPro, idex, Input.mousePosition);//通过此方法生成刚刚左边吊顶模板列表拖过来的预制体
    }
    /// <summary>
    /// 从拖拽的面板添加吊顶模板
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="name"></param>
    private void ModelItemHandler(GameObject obj, string name)
    {
        Debug.Log($"点击到了此按钮{obj.name}");
        // Clicking a template also stops any active drawing mode.
        DeSelectLoftingTypeTg();//吊顶在生成区域的时候点击按钮取消选中
        //获取图标的精灵图，创建显示图片
        Image image = obj.transform.Find(obj.name).GetComponent<Image>();
        image.name = obj.name;
        if (dragPanel != null)
        {
            // The drag image is built from the clicked icon's rect and sprite.
            dragPanel.CreateImage(image.rectTransform, image.sprite);
        }
    }
    #endregion
    /// <summary>
    /// 设置吊顶模板列表
    /// </summary>
    private void SetCeilingTempToggles()
    {
        //获取当前按钮预制体
        GameObject itemTaogle = (view as CeilingOperationView).toggleItem;
        UIDragListener uiDrag = null;
        //遍历生成不同拖拽的按钮
        for (int i = 0; i < ceilingTemType.Length; i++)
        {
            // One item is created per entry of ceilingTemType, in array order, so TemG comes
            // first.
            GameObject temp = Instantiate(itemTaogle, (view as CeilingOperationView).ceilingTemPanelRectTransform);
            uiDrag = UIDragListener.Get(temp);
            // All items route their drag events to the single shared dragPanel.
            uiDrag.BeginDragHandler = dragPanel.BeginDrag;
            uiDrag.DragHandler = dragPanel.Drag;
            uiDrag.EndDragHandler = dragPanel.EndDrag;
            temp.transform.Find("Image").GetComponent<Image>().sprite = (view as CeilingOperationView).LoadSprite(ceilingTemType[i]);
            temp.GetComponent<ModelItem>().FillInfo(ceilingTemType[i], ModelItemHandler);
            // The rename must come after the sprite lookup above, which still finds the child by
            // the name "Image".
            temp.transform.Find("Image").GetComponent<Image>().name = ceilingTemType[i];
            // The item name is the template key that ModelItemHandler reads from the object it
            // receives.
            temp.name = ceilingTemType[i];
        }
    }
    /// <summary>
    /// 取消选中吊顶类型
    /// </summary>
    /// <param name="isPolyLoftingStateNone"></param>
    private void DeSelectLoftingTypeTg(bool isPolyLoftingStateNone = true)
    {
        //取消选中这两个吊顶类型
        if (currentToggle != null) {
            // Turning the toggle off fires its value-changed handler, which resets the colour, the
            // record and PolyLofting.State.
            currentToggle.isOn = false;
        }
    }
    /// <summary>
    /// 返回上一步
    /// </summary>
    /// <param name="callback"></param>
    public override void NeedJudgeView(Action callback = null)
    {
        //弹出提示框
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Leave_Cur_View, MessageInfoStr.Cancel, MessageInfoStr.Sign_Out, string.Empty, null, () => {
            //点击按钮执行的操作就是点击按钮执行返回
            ReturnBtnClick();
            // The caller's callback runs only from this action of the message box, after
            // ReturnBtnClick has torn the screen down.
            callback?.Invoke();
        }, null);
    }
}
