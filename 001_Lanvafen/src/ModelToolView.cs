/*
 * Holds the model tool screen's controls. On awake it looks up each control by hierarchy path and
 * exposes it as a public field for ModelToolController to wire. It relays the per-frame update to
 * the drag panel, recolors the label of a selection-type toggle, and cycles the tool button image
 * together with the ModelEditor state. Showing it hides the decorate view, which
 * ModelToolController shows again on return.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModelToolView : ViewPresenter
{
    #region 上部操作相关
    public Button returnBtn;

    #endregion

    #region 左部相关

    public Toggle basicTg;
    public Toggle drawTg;
    public Toggle materialTg;

    public Transform topPanel;
    public Transform leftPanel;
    public Transform selectType;
    public Transform modelPanel;
    public Transform materialPanel;
    public Transform drawModel;//绘制造型
    public Transform d3Model;//3d模型
    
    /// <summary>
    /// Template that Set3dModelToggles clones once per model name under d3Model.
    /// </summary>
    public GameObject toggleItem;

    /// <summary>
    /// Assigned by the controller in SetView; it is null before that.
    /// </summary>
    public DragPanel dragPanel;
   
    public Transform tool;
    public Button rulerBtn;
    public Button allShowBtn;
    public Button undo;
    public Button redo;
    public Button save;
    public Toggle modelTg;
    public Toggle pointTg;
    public Toggle lineTg;
    public Toggle polyTg;
    public Button shrinkBtn;
    public Button extrusionBtn;
    public Button toolBtn;
    public Button snapBtn;
    
    
    /// <summary>
    /// Filled by the controller with one toggle per cloned model item.
    /// </summary>
    public List<Toggle> d3ModelTgs =new List<Toggle>();

    private Color selectColor = new Color(0.96862745f, 0.5411765f, 0.050980393f);//(247,138,13)
    private Color noSelectColor = Color.white;

    #region 地砖相关
    /// <summary>
    /// Found by path in WhenAwake, so it is kept out of the inspector.
    /// </summary>
    [HideInInspector]
    public Toggle AreaPartitionTg;
    [HideInInspector]
    public GameObject AreaPartitionPanel;
    [HideInInspector]
    public GameObject OperationPanel;
    #endregion
    #endregion

    /// <summary>
    /// Sprites the tool button cycles through; it is filled in WhenAwake.
    /// </summary>
    private List<Image> imagList;
    /// <summary>
    /// Starts at -1 so the first press selects entry 0.
    /// </summary>
    private int index=-1;

    public ModelToolView()
    {
    }

    protected override void WhenAwake()
    {
        // Every lookup is by fixed path, and a missing child makes GetComponent or Find fail on
        // null here.
        this.topPanel = this.transform.Find("TopPanel");
        this.returnBtn = this.topPanel.Find("ReturnBtn").GetComponent<Button>();

        this.leftPanel = this.transform.Find("LeftPanel");
        this.selectType = leftPanel.Find("SelectType");
        this.basicTg = selectType.Find("BasicTg").GetComponent<Toggle>();
        this.materialTg = selectType.Find("MaterialTg").GetComponent<Toggle>();

        this.modelPanel = leftPanel.Find("ModelPanel");
        this.materialPanel = leftPanel.Find("MaterialPanel");
        this.drawModel = modelPanel.Find("DrawModel");
        this.drawTg = drawModel.Find("DrawTg").GetComponent<Toggle>();
        this.d3Model = modelPanel.Find("D3Model");
        // The template lives under "Template", outside the panels.
        this.toggleItem = transform.Find("Template/BtnItem").gameObject;

        this.tool = transform.Find("OperationPanel/Tool");
        this.rulerBtn = transform.Find("OperationPanel/RulerBtn").GetComponent<Button>();
        this.allShowBtn = transform.Find("OperationPanel/AllShowBtn").GetComponent<Button>();
        this.undo = transform.Find("OperationPanel/Undo").GetComponent<Button>();
        this.redo = transform.Find("OperationPanel/Redo").GetComponent<Button>();
        this.save = transform.Find("OperationPanel/Save").GetComponent<Button>();
        this.modelTg = transform.Find("OperationPanel/Tool/ModelTg").GetComponent<Toggle>();
        this.pointTg = transform.Find("OperationPanel/Tool/PointTg").GetComponent<Toggle>();
        this.lineTg = transform.Find("OperationPanel/Tool/LineTg").GetComponent<Toggle>();
        this.polyTg = transform.Find("OperationPanel/Tool/PolyTg").GetComponent<Toggle>();
        this.snapBtn= transform.Find("OperationPanel/Toolopera/SnapBtn").GetComponent<Button>();
        this.shrinkBtn = transform.Find("OperationPanel/Toolopera/ShrinkBtn").GetComponent<Button>();
        this.extrusionBtn = transform.Find("OperationPanel/Toolopera/ExtrusionBtn").GetComponent<Button>();
        this.toolBtn = transform.Find("OperationPanel/Toolopera/ToolBtn").GetComponent<Button>();

        // GetComponentsInChildren also returns the button's own Image, which comes first; removing
        // index 0 leaves only child images.
        imagList = new List<Image>( toolBtn.GetComponentsInChildren<Image>());
        imagList.RemoveAt(0);

        //地砖相关
        this.AreaPartitionTg =transform.Find("LeftPanel/SelectType/AreaPartitionTg").GetComponent<Toggle>();
        this.AreaPartitionPanel = transform.Find("LeftPanel/AreaPartitionPanel").gameObject;
        this.OperationPanel=transform.Find("OperationPanel").gameObject;
    }

    /// <summary>
    /// DragPanel is created with new, so its per-frame work runs only through this call.
    /// </summary>
    void Update()
    {
        if (dragPanel != null)
        {
            dragPanel.Update();
        }
    }
    

    /// <summary>
    /// 当点击时改变文字颜色
    /// </summary>
    /// <param name="toggle"></param>
    public void ChangeSelectTypeColor(Toggle toggle)
    {
        // Only the "Label" text color changes: orange when the toggle is on, white when off.
        if (toggle.isOn)
        {
            toggle.transform.Find("Label").GetComponent<Text>().color = selectColor;
        }
        else
        {
            toggle.transform.Find("Label").GetComponent<Text>().color = noSelectColor;
        }
    }
    /// <summary>
    /// 改变右上角的小图片
    /// </summary>
    public void ChangedToolSelectImage()
    {
       //切换显示的图片
       index++;
       // The index cycles 0, 1, 2 and back to 0, so imagList needs at least three images.
       if (index > 2)
           index = 0;
       
       // The button takes the chosen child's sprite, and ModelEditor gets the same index as its
       // new state.
       toolBtn.GetComponent<Image>().sprite = imagList[index].sprite;
       //改变图形编辑状态
       GlobalValue._2DParent.GetComponent<ModelEditor>().ChangeState(index);
    }
    /// <summary>
    /// 显示界面
    /// </summary>
    /// <param name="callback"></param>
    public override void Show(Action callback = null)
    {
        base.Show(callback);
        // Hides the decorate view behind this one.
        Singleton<UIManager>.Instance.HideUI(UIType.DecorateView);

    }
}
