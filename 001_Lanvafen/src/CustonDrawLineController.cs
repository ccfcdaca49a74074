using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <para>自定义线条编辑界面控制器</para>
/// <summary>
/// Binds the outline editor's tools to CustonDrawLineManager, which does the editing. Whoever opens
/// the screen calls CustonDrawLineManager.Instance.Init (and ReadData to edit an existing profile).
/// </summary>
public class CustonDrawLineController : UIController
{
    public CustonDrawLineController() : base(UIType.CustonDrawLineView, UILayer.Back, UIDepth.Forward)
    {

    }

    /// <summary>
    /// The snap guide line of the open view, or null while the view is not loaded.
    /// </summary>
    public GameObject AdsorLine
    {
        get { return view ? (view as CustonDrawLineView).adsorLine : null; }
    }

    protected override void SetView()
    {
        CustonDrawLineView drawView = view as CustonDrawLineView;
        drawView.addControllerToggle.onValueChanged.AddListener(isOn => CustonDrawLineManager.Instance.isAddController = isOn);
        drawView.adsorbToggle.onValueChanged.AddListener(isOn => CustonDrawLineManager.Instance.isAdsorb = isOn);
        drawView.orthogonalityToggle.onValueChanged.AddListener(isOn => CustonDrawLineManager.Instance.isOrthogonality = isOn);
        drawView.insertPointButton.onClick.AddListener(() => CustonDrawLineManager.Instance.InsertPoint());
        drawView.turnCurveButton.onClick.AddListener(() => CustonDrawLineManager.Instance.TurnCurve());
        drawView.saveButton.onClick.AddListener(Save);
        drawView.closeButton.onClick.AddListener(Close);

        // Dragging over the drawing area frames vertices for selection, except while vertices are
        // being added, when a click places a vertex instead.
        EventTrigger trigger = drawView.canvas.GetComponent<EventTrigger>();
        if (!trigger)
        {
            trigger = drawView.canvas.AddComponent<EventTrigger>();
        }
        AddTrigger(trigger, EventTriggerType.BeginDrag, () => CustonDrawLineManager.Instance.BeginSelectController());
        AddTrigger(trigger, EventTriggerType.Drag, () => CustonDrawLineManager.Instance.DragSelecteController());
        AddTrigger(trigger, EventTriggerType.EndDrag, () => CustonDrawLineManager.Instance.EndSelectController());
    }

    /// <summary>
    /// Shows the edge panel at pos (drawing-area space) turned by rotation, or hides it.
    /// </summary>
    public void SetEditEdgePanelActive(bool active, Vector2 pos, Vector3 rotation)
    {
        if (!view)
        {
            return;
        }
        RectTransform panel = (view as CustonDrawLineView).editEdgePanel;
        panel.gameObject.SetActive(active);
        if (active)
        {
            panel.anchoredPosition = pos;
            panel.localEulerAngles = rotation;
        }
    }

    /// <summary>
    /// The screen closes only when the manager accepted the outline.
    /// </summary>
    private void Save()
    {
        if (CustonDrawLineManager.Instance.SaveData())
        {
            Close();
        }
    }

    private void Close()
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.CustonDrawLineView);
    }

    private static void AddTrigger(EventTrigger trigger, EventTriggerType eventType, Action action)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = eventType;
        entry.callback.AddListener(data =>
        {
            if (!CustonDrawLineManager.Instance.isAddController)
            {
                action();
            }
        });
        trigger.triggers.Add(entry);
    }
}
