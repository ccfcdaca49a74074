/*
 * Drives the model tool screen. SetView fills the model list, wires every control on ModelToolView
 * to a handler and builds one toggle per 3D model name. Most handlers either set the static
 * ModelEditor.State, or switch components on GlobalValue._2DParent and show or hide panels.
 * Dragging a model item out of the left panel raises a GetPrefabPro event carrying the item's
 * numeric name and the mouse position. Returning, directly or through the leave prompt in
 * NeedJudgeView, shows the decorate view, destroys the tool views and restores the last camera
 * view.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;
/// <summary>
/// 建模工具的控制器
/// </summary>
public class ModelToolController : UIController
{
    /// <summary>
    /// Same DragPanel that the view holds and updates each frame; it stays null until SetView runs.
    /// </summary>
    private DragPanel dragPanel;

    public ModelToolController() : base(UIType.ModelToolView, UILayer.Back, UIDepth.Forward)
    {
        isJudgeClose = true;
    }


    protected override void SetView()
    {
        // Must run before Set3dModelToggles, because that method iterates _3dModelList, which is
        // null until this call.
        Singleton<ModelToolModel>.Instance.Init3DInfo();
        (view as ModelToolView).returnBtn.onClick.AddListener(ReturnBtnClick);
        (view as ModelToolView).basicTg.onValueChanged.AddListener(BasicTgChanged);
        (view as ModelToolView).materialTg.onValueChanged.AddListener(MaterialTgChanged);
        (view as ModelToolView).drawTg.onValueChanged.AddListener(DrawTgChanged);
       
        (view as ModelToolView).basicTg.isOn = true;
        (view as ModelToolView).dragPanel=new DragPanel((view as ModelToolView).leftPanel as RectTransform, Direction.Honrizontal, true);
        // The controller keeps its own reference so ModelItemHandler can add images to the drag
        // panel.
        dragPanel = (view as ModelToolView).dragPanel;
        dragPanel.panel = (view as ModelToolView).leftPanel as RectTransform;
        // OutPanelAction parses the dropped object's name as an int, so it relies on the numeric
        // names given in Set3dModelToggles.
        dragPanel.OnOutPanel += OutPanelAction;
        dragPanel.OnEndDrag += EndDrageAction;
       
        // Called after the drag panel exists, since the items' click handler passes images to it.
        Set3dModelToggles();
        (view as ModelToolView).rulerBtn.onClick.AddListener(RulerBtnClick);
        (view as ModelToolView).allShowBtn.onClick.AddListener(AllShowBtnClick);
        (view as ModelToolView).undo.onClick.AddListener(UndoBtnClick);
        (view as ModelToolView).redo.onClick.AddListener(RedoBtnClick);
        (view as ModelToolView).save.onClick.AddListener(SaveBtnClick);
        (view as ModelToolView).modelTg.onValueChanged.AddListener(ModelTgChanged);
        (view as ModelToolView).pointTg.onValueChanged.AddListener(PointTgChanged);
        (view as ModelToolView).lineTg.onValueChanged.AddListener(LineTgChanged);
        (view as ModelToolView).polyTg.onValueChanged.AddListener(PolyTgChanged);
        (view as ModelToolView).snapBtn.onClick.AddListener(SnapBtnChanged);
        (view as ModelToolView).shrinkBtn.onClick.AddListener(ShrinkBtnChanged);
        (view as ModelToolView).extrusionBtn.onClick.AddListener(ExtrusionChanged);
        (view as ModelToolView).toolBtn.onClick.AddListener(ToolBtnChanged);
        (view as ModelToolView).AreaPartitionTg.onValueChanged.AddListener(AreaPartitionTgChanged);
    } 

    private void SnapBtnChanged()
    {
     
    }

    /// <summary>
    /// Each press cycles the tool button image and the ModelEditor state through three steps inside
    /// the view.
    /// </summary>
    private void ToolBtnChanged()
    {
        (view as ModelToolView).ChangedToolSelectImage();
    }

   
    private void SaveBtnClick()
    {
        Debug.Log("保存按钮点击");
         // Saves whatever model BuiderModelManager currently holds.
         Singleton<BuiderModelManager>.Instance.currentModel.Save();
    }

    private void ExtrusionChanged()
    {
        Debug.Log("挤压按钮点击");
        ModelEditor.State = EditorState.extrude;
    }

    private void ShrinkBtnChanged()
    {
        Debug.Log("缩小按钮点击");
        ModelEditor.State = EditorState.shrink;
    }
    /// <summary>
    /// Switching the whole group off fires onValueChanged(false) on the toggle that was on, which
    /// runs its handler again.
    /// </summary>
    public void ClearToolTg()
    {
        (view as ModelToolView).tool.GetComponent<ToggleGroup>().SetAllTogglesOff();
    }

    /// <summary>
    /// arg0 is ignored, so the face state is set both when this toggle turns on and when it turns
    /// off; the point, line and model handlers below behave the same way.
    /// </summary>
    private void PolyTgChanged(bool arg0)
    {
        Debug.Log("面按钮点击");
        ModelEditor.State = EditorState.faceEditor;
    }

    private void LineTgChanged(bool arg0)
    {
        Debug.Log("线按钮点击");
        ModelEditor.State = EditorState.edgeEditor;
    }

    private void PointTgChanged(bool arg0)
    {
        Debug.Log("点按钮点击");
        ModelEditor.State = EditorState.pointEditor;
    }

    private void ModelTgChanged(bool arg0)
    {
        Debug.Log("模型按钮点击");
        ModelEditor.State = EditorState.objEditor;
    }

    private void RedoBtnClick()
    {
        Debug.Log("恢复按钮点击");
    }

    private void UndoBtnClick()
    {
        Debug.Log("撤销按钮点击");
    }

    private void AllShowBtnClick()
    {
        Debug.Log("可见按钮点击");
    }

    private void RulerBtnClick()
    {
        Debug.Log("尺子按钮点击");
    }

    private void EndDrageAction(GameObject obj)
    {
        Debug.Log("结束操作");
    }

    private void OutPanelAction(GameObject obj)
    {
        Debug.Log("物体:"+obj.name);
        // int.Parse throws if obj.name is not numeric; item names come from Set3dModelToggles, for
        // example "101".
        EventDispatcher.TriggerEvent<int, Vector3>(MyEventType.GetPrefabPro, int.Parse(obj.name), Input.mousePosition);
    }

    /// <summary>
    /// 绘制3D模型
    /// </summary>
    private void Set3dModelToggles()
    {
        //获取item原型
        GameObject obj = (view as ModelToolView).toggleItem;
        Debug.Log(obj.name);
        
        //根据3D模型的名字赋值
        int index = 101;
        // Names get indices 101, 201, 301 and so on, in list order: "Cube" is 101, "Stairs" 201,
        // and the ninth entry, "Torus", 901.
        foreach (var name in Singleton<ModelToolModel>.Instance._3dModelList)
        {
            //创建item
            GameObject go = GameObject.Instantiate(obj, (view as ModelToolView).d3Model.transform);
            
            //设置图片
            go.transform.Find("Image").GetComponent<Image>().sprite = Singleton<ModelToolModel>.Instance.LoadSprite(name);
            //填充信息
            go.GetComponent<ModelItem>().FillInfo(name, ModelItemHandler);
            
            //设置Index
            go.transform.Find("Image").GetComponent<Image>().name = index.ToString();
            
            //设置名字
            go.name = index.ToString();

            //加入列表
            (view as ModelToolView).d3ModelTgs.Add(go.GetComponent<Toggle>());
            // Both the item and its "Image" child take this index as their name, which
            // ModelItemHandler and OutPanelAction rely on.
            index += 100;
        }
    }

    private void ModelItemHandler(GameObject obj, string name)
    {
        Debug.Log("点击到了此按钮" + obj.name);
        // Clears the edit tool toggles before the drag starts; through their handlers this can
        // also set ModelEditor.State.
        ClearToolTg();
   
        // The "Image" child was renamed to the item's index, so it is found by the parent's own
        // name.
        var image = obj.transform.Find(obj.name).GetComponent<Image>();
        image.name = obj.name;
        // dragPanel is null only if SetView has not run yet.
        if (dragPanel != null)
        {
            //DragPanel添加创建image
            dragPanel.CreateImage(image.rectTransform, image.sprite);
        }
    }

    private void DrawTgChanged(bool arg0)
    {
        Debug.Log("绘制造型的按钮点击");
        // Like the tool handlers, this sets the state whether the toggle turned on or off.
        ModelEditor.State = EditorState.drawing;
    }

    /// <summary>
    /// The label color and the material panel follow the toggle's new value.
    /// </summary>
    private void MaterialTgChanged(bool isTrue)
    {
        (view as ModelToolView).ChangeSelectTypeColor((view as ModelToolView).materialTg);
        (view as ModelToolView).materialPanel.gameObject.SetActive(isTrue);
    }

    /// <summary>
    /// Turning basic on makes the goods camera perspective and adds or enables ModelEditor on the
    /// 2D parent; turning it off makes the camera orthographic and disables the editor if present.
    /// </summary>
    private void BasicTgChanged(bool isTrue)
    {
        var editor = GlobalValue._2DParent.gameObject.GetComponent<ModelEditor>();
        CameraControl.Instance.GetCamera(CameraView.GoodsView).orthographic = !isTrue;
        // ModelEditor is created only on the first switch-on; after that it is just enabled or
        // disabled.
        if (editor == null)
        {
            if (isTrue)
            {
                GlobalValue._2DParent.gameObject.AddComponent<ModelEditor>();
            }
        }
        else
        {
            if (isTrue)
            {
                editor.enabled = true;
            }
            else
            {
                editor.enabled = false;
            }
        }
       
        (view as ModelToolView).ChangeSelectTypeColor((view as ModelToolView).basicTg);
       (view as ModelToolView).modelPanel.gameObject.SetActive(isTrue);

    }
    private void AreaPartitionTgChanged(bool isTrue)
    {
        // Assumes an AreaDraw component already exists on the 2D parent.
        GlobalValue._2DParent.GetComponent<AreaDraw>().enabled = isTrue;
        if (isTrue)
        {
           // Paving starts on the PolyBuildering attach object, passed as the single element of
           // the argument array.
           GlobalValue._2DParent.GetComponent<AreaDraw>().BeginPaving(new object[]{ GlobalValue._2DParent.GetComponent<PolyBuildering>().attach }, false);
        }
        else
        {
            // Setting the toggle to off, as ReturnBtnClick does, runs this branch and ends paving.
            GlobalValue._2DParent.GetComponent<AreaDraw>().EndPaving();
        }
        (view as ModelToolView).ChangeSelectTypeColor((view as ModelToolView).AreaPartitionTg);
        (view as ModelToolView).AreaPartitionPanel.gameObject.SetActive(isTrue);
        (view as ModelToolView).OperationPanel.gameObject.SetActive(!isTrue);
    }

    /// <summary>
    /// ReturnBtn点击事件
    /// </summary>
    private void ReturnBtnClick()
    {

        Debug.Log("返回按钮点击");
        // The area partition, if on, is turned off first, which ends its paving.
        (view as ModelToolView).AreaPartitionTg.isOn = false;
        // DecorateView is shown before this view is destroyed.
        Singleton<UIManager>.Instance.ShowUI(UIType.DecorateView);
        Singleton<UIManager>.Instance.DestroyUI(UIType.ModelToolView);
        Singleton<UIManager>.Instance.DestroyUI(UIType.ModelOperationView);
        // Restores whatever camera view was active before the model tool.
        CameraControl.Instance.SwitchCameraView(CameraControl.Instance.LastView);
        // PolyBuildering is disabled last, once the views are gone.
        GlobalValue._2DParent.GetComponent<PolyBuildering>().enabled = false;
    }

    delegate void OnEventCallBack(GameObject obj);

    /// <summary>
    /// Reuses an existing EventTrigger or adds one, then appends an entry whose callback passes obj
    /// rather than the event data.
    /// </summary>
    void AddTriggersListener(GameObject obj, EventTriggerType eventType, OnEventCallBack callback)
    {
        EventTrigger eventTrigger = obj.GetComponent<EventTrigger>();
        if (eventTrigger == null)
        {
            eventTrigger = obj.AddComponent<EventTrigger>();
        }
        // An entry list with no items is replaced by a new empty list before adding.
        if (eventTrigger.triggers.Count == 0)
        {
            eventTrigger.triggers = new List<EventTrigger.Entry>();
        }
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = eventType;
        entry.callback.AddListener((data) => { callback(obj); });
        eventTrigger.triggers.Add(entry);
    }

    void OnPointEnter(GameObject obj)
    {
    }

    void OnPointExit(GameObject obj)
    {
    }

    public override void NeedJudgeView(System.Action callback = null)
    {
        // The action passed last runs ReturnBtnClick and then the optional callback.
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Leave_Cur_View, MessageInfoStr.Cancel, MessageInfoStr.Sign_Out, string.Empty, null, () =>
        {
            ReturnBtnClick();
            if (callback != null)
            {
                callback();
            }
        });
    }
}
