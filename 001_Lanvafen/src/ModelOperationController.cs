/*
 * Positions and wires the model operation toolbar. Refresh reads the selected model's bound box
 * and finds the box vertex that projects highest on screen through the goods-view camera. It
 * creates the view if needed and anchors the toolbar at that point on the builder canvas. SetView
 * gives each of the view's ten buttons a click handler that broadcasts one PolyModelEventType on
 * the PolyModelEvent channel, plus four EventTrigger entries that recolor the button's label. The
 * label handlers share selectedObj, so a selected button keeps its highlight while the pointer
 * passes over it, and the ruler and show-all handlers also toggle the mask.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// 描述：模型操作面板控制器
/// </summary>
public class ModelOperationController : UIController
{
    #region 
    /// <summary>
    /// Bound box of the selected model, read again on every Refresh; the toolbar is placed from its
    /// mesh vertices.
    /// </summary>
    GameObject box;
    /// <summary>
    /// Button whose label currently holds the selected colour; set by OnSelected, cleared by
    /// OnDeSelected, and read by the pointer handlers so hovering does not overwrite that colour.
    /// </summary>
    GameObject selectedObj;
    #endregion

    #region Construt Function
    /// <summary>
    /// Registers the controller for the model operation view on the back layer at forward depth;
    /// the view itself is created later, on demand.
    /// </summary>
    public ModelOperationController() : base(UIType.ModelOperationView, UILayer.Back, UIDepth.Forward)
    {

    }
    #endregion
    #region Public Function
    /// <summary>
    /// Repositions the toolbar over the current selection; with no bound box it returns early,
    /// leaving the toolbar where it was and the view possibly not yet created.
    /// </summary>
    public override void Refresh()
    {
        box = DrawBoundBoxOfSelectedModel.Instance.GetBoundBox;
        if (box == null)
        {
            return;
        }
        SetModelOperationToolbarPosition();
    }
    #endregion
    #region 
    /// <summary>
    /// Picks the bound-box vertex with the largest screen y and moves the toolbar there, so the
    /// toolbar sits above the model's projected top.
    /// </summary>
    private void SetModelOperationToolbarPosition()
    {
        Vector3[] vertexOfBoundBox =
            box.GetComponent<MeshFilter>().mesh.vertices;
        // Vertex 0 is the starting candidate, so the mesh must have at least one vertex.
        Vector2 toolbarConPos = CameraControl.Instance.GetCamera(CameraView.GoodsView).WorldToScreenPoint(vertexOfBoundBox[0]);
        for (int i = 1; i < vertexOfBoundBox.Length; i++)
        {
            Vector2 vertexWorldToScreenPoint = CameraControl.Instance.GetCamera(CameraView.GoodsView).WorldToScreenPoint(vertexOfBoundBox[i]);
            // Uses <=, so on ties the later vertex wins: projected y values 120, 340, 340 select
            // the third vertex.
            if (toolbarConPos.y <= vertexWorldToScreenPoint.y)
            {
                toolbarConPos = vertexWorldToScreenPoint;
            }
        }

        // The view is created lazily here, so the first Refresh with a bound box also builds the
        // panel before it is positioned.
        if (!view)
        {
            CreateView();
        }
        // Converts the screen point into the builder canvas's local space through the canvas
        // camera, reusing toolbarConPos as both input and output.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
        Singleton<DataController>.Instance.BuilderUICanvas.GetComponent<RectTransform>(),
        toolbarConPos, Singleton<DataController>.Instance.BuilderUICanvas.GetComponent<Canvas>().worldCamera, out toolbarConPos);

        view.MyTransform.anchoredPosition = toolbarConPos;
    
    }

    /// <summary>
    /// 订阅函数，完成点击功能的注册
    /// </summary>
    delegate void OnEventCallBack(GameObject obj);
    /// <summary>
    /// Runs once the view exists; every button gets one click listener plus Select, Deselect,
    /// PointerEnter and PointerExit entries that all share the handlers below.
    /// </summary>
    protected override void SetView()
    {
        (view as ModelOperationView).rulerBtn.onClick.AddListener(() =>
        {
            // Ruler is the only click that shows the mask; AllShowBtnClick hides it again.
            RulerBtnClick();


        });
        AddTriggersListener((view as ModelOperationView).rulerBtn.gameObject, EventTriggerType.Select, OnSelected);
        AddTriggersListener((view as ModelOperationView).rulerBtn.gameObject, EventTriggerType.Deselect, OnDeSelected);
        AddTriggersListener((view as ModelOperationView).rulerBtn.gameObject, EventTriggerType.PointerEnter, OnPointEnter);
        AddTriggersListener((view as ModelOperationView).rulerBtn.gameObject, EventTriggerType.PointerExit, OnPointExit);
        (view as ModelOperationView).allShowBtn.onClick.AddListener(() =>
        {
            AllShowBtnClick();
        });
        AddTriggersListener((view as ModelOperationView).allShowBtn.gameObject, EventTriggerType.Select, OnSelected);
        AddTriggersListener((view as ModelOperationView).allShowBtn.gameObject, EventTriggerType.Deselect, OnDeSelected);
        AddTriggersListener((view as ModelOperationView).allShowBtn.gameObject, EventTriggerType.PointerEnter, OnPointEnter);
        AddTriggersListener((view as ModelOperationView).allShowBtn.gameObject, EventTriggerType.PointerExit, OnPointExit);
        (view as ModelOperationView).shrinkBtn.onClick.AddListener(() =>
        {
            ShrinkBtnClick();
        });
        AddTriggersListener((view as ModelOperationView).shrinkBtn.gameObject, EventTriggerType.Select, OnSelected);
        AddTriggersListener((view as ModelOperationView).shrinkBtn.gameObject, EventTriggerType.Deselect, OnDeSelected);
        AddTriggersListener((view as ModelOperationView).shrinkBtn.gameObject, EventTriggerType.PointerEnter, OnPointEnter);
        AddTriggersListener((view as ModelOperationView).shrinkBtn.gameObject, EventTriggerType.PointerExit, OnPointExit);
        (view as ModelOperationView).copyBtn.onClick.AddListener(() =>
        {
            CopyBtnClick();
        });
        AddTriggersListener((view as ModelOperationView).copyBtn.gameObject, EventTriggerType.Select, OnSelected);
        AddTriggersListener((view as ModelOperationView).copyBtn.gameObject, EventTriggerType.Deselect, OnDeSelected);
        AddTriggersListener((view as ModelOperationView).copyBtn.gameObject, EventTriggerType.PointerEnter, OnPointEnter);
        AddTriggersListener((view as ModelOperationView).copyBtn.gameObject, EventTriggerType.PointerExit, OnPointExit);
        (view as ModelOperationView).hideBtn.onClick.AddListener(() =>
        {
            HideBtnClick();
        });
        AddTriggersListener((view as ModelOperationView).hideBtn.gameObject, EventTriggerType.Select, OnSelected);
        AddTriggersListener((view as ModelOperationView).hideBtn.gameObject, EventTriggerType.Deselect, OnDeSelected);
        AddTriggersListener((view as ModelOperationView).hideBtn.gameObject, EventTriggerType.PointerEnter, OnPointEnter);
        AddTriggersListener((view as ModelOperationView).hideBtn.gameObject, EventTriggerType.PointerExit, OnPointExit);
        (view as ModelOperationView).lockBtn.onClick.AddListener(() =>
        {
            LockBtnClick();
        });
        AddTriggersListener((view as ModelOperationView).lockBtn.gameObject, EventTriggerType.Select, OnSelected);
        AddTriggersListener((view as ModelOperationView).lockBtn.gameObject, EventTriggerType.Deselect, OnDeSelected);
        AddTriggersListener((view as ModelOperationView).lockBtn.gameObject, EventTriggerType.PointerEnter, OnPointEnter);
        AddTriggersListener((view as ModelOperationView).lockBtn.gameObject, EventTriggerType.PointerExit, OnPointExit);
        (view as ModelOperationView).deleteBtn.onClick.AddListener(() =>
        {
            DeleteBtnClick();
        });
        AddTriggersListener((view as ModelOperationView).deleteBtn.gameObject, EventTriggerType.Select, OnSelected);
        AddTriggersListener((view as ModelOperationView).deleteBtn.gameObject, EventTriggerType.Deselect, OnDeSelected);
        AddTriggersListener((view as ModelOperationView).deleteBtn.gameObject, EventTriggerType.PointerEnter, OnPointEnter);
        AddTriggersListener((view as ModelOperationView).deleteBtn.gameObject, EventTriggerType.PointerExit, OnPointExit);
        (view as ModelOperationView).intersectBtn.onClick.AddListener(() =>
        {
            IntersectBtnClick();
        });
        AddTriggersListener((view as ModelOperationView).intersectBtn.gameObject, EventTriggerType.Select, OnSelected);
        AddTriggersListener((view as ModelOperationView).intersectBtn.gameObject, EventTriggerType.Deselect, OnDeSelected);
        AddTriggersListener((view as ModelOperationView).intersectBtn.gameObject, EventTriggerType.PointerEnter, OnPointEnter);
        AddTriggersListener((view as ModelOperationView).intersectBtn.gameObject, EventTriggerType.PointerExit, OnPointExit);
        (view as ModelOperationView).mergeBtn.onClick.AddListener(() =>
        {
            MergeBtnClick();
        });
        AddTriggersListener((view as ModelOperationView).mergeBtn.gameObject, EventTriggerType.Select, OnSelected);
        AddTriggersListener((view as ModelOperationView).mergeBtn.gameObject, EventTriggerType.Deselect, OnDeSelected);
        AddTriggersListener((view as ModelOperationView).mergeBtn.gameObject, EventTriggerType.PointerEnter, OnPointEnter);
        AddTriggersListener((view as ModelOperationView).mergeBtn.gameObject, EventTriggerType.PointerExit, OnPointExit);
        (view as ModelOperationView).subBtn.onClick.AddListener(() =>
        {
            SubBtnClick();
        });
        AddTriggersListener((view as ModelOperationView).subBtn.gameObject, EventTriggerType.Select, OnSelected);
        AddTriggersListener((view as ModelOperationView).subBtn.gameObject, EventTriggerType.Deselect, OnDeSelected);
        AddTriggersListener((view as ModelOperationView).subBtn.gameObject, EventTriggerType.PointerEnter, OnPointEnter);
        AddTriggersListener((view as ModelOperationView).subBtn.gameObject, EventTriggerType.PointerExit, OnPointExit);
    }
    /// <summary>
    /// Sets a slider's range; min and max are assigned as given, with no ordering check.
    /// </summary>
    private void SetSliderNumber(Slider slier, float min, float max)
    {
        slier.minValue = min;
        slier.maxValue = max;
    }
    /// <summary>
    /// 打开遮罩层
    /// </summary>
    private void OpenMask(bool IsTrue)
    {
        (view as ModelOperationView).mask.gameObject.SetActive(IsTrue);
        if (IsTrue)
        {
            (view as ModelOperationView).group.alpha = 0.3f;
        }
        else
        {
            (view as ModelOperationView).group.alpha = 1;
        }

    }
    #endregion
    #region 按钮点击事件
    private void DeleteBtnClick()
    {
        // Each click handler only broadcasts its operation type through EventDispatcher and logs
        // it; the model work happens in whatever listens on PolyModelEvent.
        EventDispatcher.TriggerEvent<PolyModelEventType>(MyEventType.PolyModelEvent, PolyModelEventType.Delete);
        Debug.Log("删除按钮点击");
    }

    private void LockBtnClick()
    {
        EventDispatcher.TriggerEvent<PolyModelEventType>(MyEventType.PolyModelEvent, PolyModelEventType.Lock);
        Debug.Log("锁定按钮点击");
    }

    private void HideBtnClick()
    {
        EventDispatcher.TriggerEvent<PolyModelEventType>(MyEventType.PolyModelEvent, PolyModelEventType.Hide);
        Debug.Log("隐藏按钮点击");
    }

    private void CopyBtnClick()
    {
        EventDispatcher.TriggerEvent<PolyModelEventType>(MyEventType.PolyModelEvent, PolyModelEventType.Copy);
        Debug.Log("复制按钮点击");
    }

    private void ShrinkBtnClick()
    {
        EventDispatcher.TriggerEvent<PolyModelEventType>(MyEventType.PolyModelEvent, PolyModelEventType.Shrink);
        Debug.Log("缩边按钮点击");
    }

    private void AllShowBtnClick()
    {
        EventDispatcher.TriggerEvent<PolyModelEventType>(MyEventType.PolyModelEvent, PolyModelEventType.AllShow);
        Debug.Log("全显按钮点击");
        // Showing all models also clears the dimming mask opened by the ruler.
        OpenMask(false);
    }

    private void RulerBtnClick()
    {
        EventDispatcher.TriggerEvent<PolyModelEventType>(MyEventType.PolyModelEvent, PolyModelEventType.Ruler);
        Debug.Log("标尺按钮点击");
        // Opening the ruler dims the panel by showing the mask.
        OpenMask(true);
    }
    private void IntersectBtnClick()
    {
        EventDispatcher.TriggerEvent<PolyModelEventType>(MyEventType.PolyModelEvent, PolyModelEventType.boolean_Intersection);
        Debug.Log("相交按钮点击");
    }
    private void MergeBtnClick()
    {
        EventDispatcher.TriggerEvent<PolyModelEventType>(MyEventType.PolyModelEvent, PolyModelEventType.boolean_Union);
        Debug.Log("合并按钮点击");
    }
    private void SubBtnClick()
    {
        EventDispatcher.TriggerEvent<PolyModelEventType>(MyEventType.PolyModelEvent, PolyModelEventType.boolean_Subtract);
        Debug.Log("相减按钮点击");
    }
    #endregion

    /// <summary>
    /// Resets the label to white rather than to the grey used on pointer exit, and clears the
    /// shared selection.
    /// </summary>
    private void OnDeSelected(GameObject obj)
    {
        obj.GetComponentInChildren<Text>().color = Color.white;
        selectedObj = null;
    }

    private void OnSelected(GameObject obj)
    {
        // Selected label colour; it differs from the hover colour so the two states can be told
        // apart.
        var temp = new Color32(242, 99, 29, 255);
        obj.GetComponentInChildren<Text>().color = temp;
        // Only one button is tracked; selecting another replaces this reference, and that button's
        // own Deselect resets its colour.
        selectedObj = obj; 
        
    }

    private void OnPointEnter(GameObject obj)
    {

        // Hover recolouring is skipped for the selected button so its selected colour stays
        // visible.
        if (selectedObj == null || obj != selectedObj)
        {

            var temp = new Color32(250, 140, 20, 255);
            obj.GetComponentInChildren<Text>().color = temp;
        }
    }
    private void OnPointExit(GameObject obj)
    {

        // Restores the idle grey on exit, again leaving the selected button untouched.
        if (selectedObj == null || obj != selectedObj)
        {
            obj.GetComponentInChildren<Text>().color = new Color32(193, 193, 193, 255);
        }
    }
    /// <summary>
    /// Adds one EventTrigger entry to obj, creating the EventTrigger component if it is missing;
    /// each call appends a new entry, so entries are not merged or deduplicated.
    /// </summary>
    private void AddTriggersListener(GameObject obj, EventTriggerType eventType, OnEventCallBack callback)
    {
        EventTrigger trigger = obj.GetComponent<EventTrigger>();

        if (trigger == null)
        {
            trigger = obj.AddComponent<EventTrigger>();
        }
        // A trigger with no entries gets a fresh empty list before the new entry is appended.
        if (trigger.triggers.Count == 0)
        {
            trigger.triggers = new List<EventTrigger.Entry>();
        }
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = eventType;
        // The lambda ignores the event data and passes the captured button, so each handler learns
        // which button fired.
        entry.callback.AddListener((arg) =>
        {
            callback(obj);
        }
        );
        trigger.triggers.Add(entry);
    }
}
