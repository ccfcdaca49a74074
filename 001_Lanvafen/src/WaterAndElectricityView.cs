/*
 * Holds the screen's buttons, toggles and panels, found by child path in WhenAwake so the
 * controller can bind them in SetView. WhenAwake also subscribes to camera switches, refreshes
 * rooms and initialises the wire model, and WhenDestroy removes that subscription. Each frame,
 * Update handles dropdown panels and the shared lamp-connection flag on left clicks. It also
 * drives wire selection and dragging through the static ModelWaterAndElectrics.flag, and deletes
 * one selected lamp line on the Delete key.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// FileName:WaterAndElectricityView.cs
/// Time:2017/06/15
/// Description:水电合图视图
/// </summary>
public class WaterAndElectricityView : ViewPresenter
{

    /// <summary>
    /// 屏幕右上方命令选项
    /// </summary>
    public Button BackBtn;
    /// <summary>
    /// Parent of the four menu buttons. Each dropdown panel is a child of its own button, not of
    /// this transform.
    /// </summary>
    private Transform MenuPanel;

    /// <summary>
    /// 灯开关连线选项
    /// </summary>
    public Button LampConnectionBtn;

    /// <summary>
    /// 自动连线选项
    /// </summary>
    public Button AutoConnectionBtn;

    /// <summary>
    /// 辅件管理选项
    /// </summary>
    public Button UtilityManagerBtn;
    public Transform UtilityManagerPanel;
    public Toggle AuxiliaryLineToggle;
    public Toggle EmptyingAuxiliaryLineToggle;

    /// <summary>
    /// 连线对齐选项
    /// </summary>
    public Button LineAlignmentBtn;
    public Transform LineAlignmentPanel;
    public Toggle StandardToggle;
    public Toggle CeilingToggle;
    public Toggle FloorToggle;
    public Toggle ReSetToggle;

    /// <summary>
    /// 显示选项
    /// </summary>
    public Button DisplayBtn;
    public Transform DisplayPanel;
    public Toggle WireframeToggle;
    public Toggle BlankDisplayToggle;

    /// <summary>
    /// 屏幕下方功能选项
    /// </summary>
    public Button UndoBtn;
    public Button RedoBtn;
    public Button SaveBtn;

    protected override void WhenAwake()
    {
        // The handler is removed again in WhenDestroy. Without that pair, a destroyed view would
        // keep receiving camera switches.
        CameraControl.Instance.OnStartSwitchCamera += OnSwitchCameraDone;

        // Every path must match the prefab hierarchy. A missing child makes Find return null, and
        // the GetComponent call on it throws, leaving later fields unset.
        MenuPanel = transform.Find("Menus");
        BackBtn = transform.Find("Title/Back").GetComponent<Button>();
        LampConnectionBtn = MenuPanel.Find("LampConnectionBtn").GetComponent<Button>();
        AutoConnectionBtn = MenuPanel.Find("AutoConnectionBtn").GetComponent<Button>();
        UtilityManagerBtn = MenuPanel.Find("UtilityManagerBtn").GetComponent<Button>();
        UtilityManagerPanel = UtilityManagerBtn.transform.Find("UtilityManager");
        AuxiliaryLineToggle = UtilityManagerPanel.Find("AuxiliaryLineToggle").GetComponent<Toggle>();
        EmptyingAuxiliaryLineToggle = UtilityManagerPanel.Find("EmptyingAuxiliaryLineToggle").GetComponent<Toggle>();
        LineAlignmentBtn = MenuPanel.Find("LineAlignmentBtn").GetComponent<Button>();
        LineAlignmentPanel = LineAlignmentBtn.transform.Find("LineAlignment");
        StandardToggle = LineAlignmentPanel.Find("StandardToggle").GetComponent<Toggle>();
        CeilingToggle = LineAlignmentPanel.Find("CeilingToggle").GetComponent<Toggle>();
        FloorToggle = LineAlignmentPanel.Find("FloorToggle").GetComponent<Toggle>();
        ReSetToggle = LineAlignmentPanel.Find("ReSetToggle").GetComponent<Toggle>();
        DisplayBtn = MenuPanel.Find("DisplayBtn").GetComponent<Button>();
        DisplayPanel = DisplayBtn.transform.Find("Display");
        WireframeToggle = DisplayPanel.Find("WireframeToggle").GetComponent<Toggle>();
        BlankDisplayToggle = DisplayPanel.Find("BlankDisplayToggle").GetComponent<Toggle>();
        UndoBtn = transform.Find("OperationPanel/Undo").GetComponent<Button>();
        RedoBtn = transform.Find("OperationPanel/Redo").GetComponent<Button>();
        SaveBtn = transform.Find("OperationPanel/Save").GetComponent<Button>();
		
		// Rooms are refreshed and the wire model is initialised as soon as the view wakes, after
		// all the references are found.
		HydropowerHelper.RefreshRooms();
        ISingleton<ModelWaterAndElectrics>.Instance.Init();
    }

    /// <summary>
    /// 切换俯视图回调
    /// </summary>
    /// <param name="lastView">原视图</param>
    /// <param name="currentView">当前视图</param>
    private void OnSwitchCameraDone(CameraView lastView, CameraView currentView)
    {
        // Leaving top view ends lamp-connection mode: its lines are cleared and the shared flag is
        // dropped. Update then stops passing clicks to LampConnection.
        if (lastView == CameraView.TopView)
        {
            ISingleton<LampConnection>.Instance.ClearSwithsAndLines();
            WaterAndElectricityController.isClickLampConnection = false;
        }
    }

    protected override void WhenDestroy()
    {
        CameraControl.Instance.OnStartSwitchCamera -= OnSwitchCameraDone;
    }

    void Update() {

        #region 鼠标处理

        // Each menu button gets two callbacks: one clears the lamp-connection flag, and the other
        // hides that button's dropdown panel. Together with the controller's toggles, this closes
        // an open panel when the click falls elsewhere.
        if (Input.GetMouseButtonDown(0))
        {
            UIUtility.IsHitUI(DisplayBtn.transform, () => 
            {
                WaterAndElectricityController.isClickLampConnection = false;
            }, () => 
            {
                DisplayPanel.gameObject.SetActive(false);
            });

            UIUtility.IsHitUI(UtilityManagerBtn.transform, () => 
            { 
                WaterAndElectricityController.isClickLampConnection = false; 
            }, () => 
            {
                UtilityManagerPanel.gameObject.SetActive(false);
            });

            UIUtility.IsHitUI(LineAlignmentBtn.transform, () => 
            { 
                WaterAndElectricityController.isClickLampConnection = false; 
            }, () => 
            { 
                LineAlignmentPanel.gameObject.SetActive(false);
            });
            UIUtility.IsHitUI(AutoConnectionBtn.transform,()=> 
            { 
                WaterAndElectricityController.isClickLampConnection = false; 
            });
            // This check runs after the four hit tests. If they run their callbacks at once, a
            // click that clears the flag is not taken as a lamp-connection click.
            if (CameraControl.Instance.CurrentView == CameraView.TopView && WaterAndElectricityController.isClickLampConnection)
            {
                ISingleton<LampConnection>.Instance.UpdateLampConnection();
            }

            // ModelWaterAndElectrics.flag works as a two-state switch. At 0, a left click tests
            // for selecting a wire. At 1 a wire is being moved, and the next left or right click
            // resets the flag to 0 and stops the wire if one is held.
            if (ModelWaterAndElectrics.flag == 0)
            {
                //判断是否绘制
                ISingleton<ModelWaterAndElectrics>.Instance.IsSelectedWire();
            }
            else if (ModelWaterAndElectrics.flag == 1)
            {
                ModelWaterAndElectrics.flag = 0;
                if (ISingleton<ModelWaterAndElectrics>.Instance.item != null)
                {
                    ISingleton<ModelWaterAndElectrics>.Instance.StopWire();
                }
            }
        }
        if (Input.GetMouseButtonDown(1))
        {
            if (ModelWaterAndElectrics.flag == 1)
            {
                ModelWaterAndElectrics.flag = 0;
                if (ISingleton<ModelWaterAndElectrics>.Instance.item != null)
                {
                    ISingleton<ModelWaterAndElectrics>.Instance.StopWire();
                }
            }
        }
        // Outside the click checks, so the held wire follows every frame while the flag stays 1.
        if (ModelWaterAndElectrics.flag == 1)
        {
            ISingleton<ModelWaterAndElectrics>.Instance.MoveWire();
        }
        #endregion

        #region 键盘监听
        // Each Delete press removes one line: the oldest id in the selection queue. A null or
        // empty queue ignores the key.
        if (Input.GetKeyDown(KeyCode.Delete))  //删除键
        {
            if (ISingleton<LampConnection>.Instance.SelectedObjId != null
                && ISingleton<LampConnection>.Instance.SelectedObjId.Count > 0)
            {
                string id = ISingleton<LampConnection>.Instance.SelectedObjId.Dequeue();
                ISingleton<LampConnection>.Instance.DeleteLineObj(id);
            }
        }
        #endregion
    }
}
