using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// One vertex of a profile drawn in the custom lofting editor (CustonDrawLineManager), with the
/// edge that leaves it towards the next vertex. The edge is straight until its curve handle is
/// moved off the middle; then it is a quadratic Bézier through the handle. Positions are UI units
/// on the drawing canvas: 1000 units are one metre at zoom 1 (GetScaleFactor).
/// The widgets (vertex handle, curve handle, edge segments, length field) hand the user's drags
/// and typing to the manager's callbacks, which decide the move.
/// </summary>
public class BezerCurveController
{
    /// <summary>Samples of a bent edge.</summary>
    public const int CurveSegments = 20;
    /// <summary>UI units per metre at zoom 1.</summary>
    public const float UnitsPerMetre = 1000f;

    static readonly Color VertexColor = new Color(0.2f, 0.45f, 0.9f, 1f);
    static readonly Color SelectedColor = new Color(250 / 255f, 140 / 255f, 19 / 255f, 1f);
    static readonly Color LineColor = new Color(0.85f, 0.85f, 0.85f, 1f);
    static readonly Color CurveHandleStraightColor = new Color(0.6f, 0.6f, 0.6f, 1f);
    static readonly Color CurveHandleBentColor = new Color(0.9f, 0.3f, 0.3f, 1f);

    private Vector2 pos;
    private Vector2 curvePos;
    private bool isOnStraightLine = true;
    private bool isSelected;
    private float scaleFactor = 1f;
    private BezerCurveController lastController;
    private BezerCurveController nextController;

    private readonly RectTransform canvas;
    private readonly Action<BezerCurveController> onSingleSelect;
    private readonly Action<BezerCurveController> onSelectCurve;
    private readonly Action<BezerCurveController> onSelectCenterLine;
    private readonly Action<BezerCurveController> onDeSelectCenterLine;
    private readonly Func<Vector2, BezerCurveController, Vector2> onDragCenterLine;
    private readonly Func<Vector2, BezerCurveController, Vector2> onControllerMove;
    private readonly Func<Vector2, BezerCurveController, Vector2> onInputFieldEndEdit;

    private readonly GameObject root;
    private readonly Image vertexImage;
    private readonly Image curveImage;
    private readonly InputField lengthInput;
    private readonly List<Image> segments = new List<Image>();

    public BezerCurveController(Vector2 pos, RectTransform canvas,
        Action<BezerCurveController> singleSelect,
        Action<BezerCurveController> selectCurve,
        Action<BezerCurveController> selectCenterLine,
        Action<BezerCurveController> deSelectCenterLine,
        Func<Vector2, BezerCurveController, Vector2> dragCenterLine,
        Func<Vector2, BezerCurveController, Vector2> controllerMove,
        Func<Vector2, BezerCurveController, Vector2> inputFieldEndEdit)
    {
        this.pos = pos;
        this.curvePos = pos;
        this.canvas = canvas;
        onSingleSelect = singleSelect;
        onSelectCurve = selectCurve;
        onSelectCenterLine = selectCenterLine;
        onDeSelectCenterLine = deSelectCenterLine;
        onDragCenterLine = dragCenterLine;
        onControllerMove = controllerMove;
        onInputFieldEndEdit = inputFieldEndEdit;

        root = new GameObject("BezerCurve");
        root.AddComponent<RectTransform>().SetParent(canvas, false);

        lengthInput = Draw2DUI.CreateInputField("LengthInput", root.transform, new Color(0.15f, 0.15f, 0.15f, 0.8f));
        lengthInput.onEndEdit.AddListener(LengthEndEdit);

        curveImage = Draw2DUI.CreateImage("CurveController", root.transform, CurveHandleStraightColor);
        curveImage.rectTransform.sizeDelta = new Vector2(10, 10);
        var curveHandle = curveImage.gameObject.AddComponent<BezerHandle>();
        curveHandle.onDown = e => onSelectCurve?.Invoke(this);
        curveHandle.onDrag = CurveDrag;

        vertexImage = Draw2DUI.CreateImage("Controller", root.transform, VertexColor);
        vertexImage.rectTransform.sizeDelta = new Vector2(14, 14);
        var vertexHandle = vertexImage.gameObject.AddComponent<BezerHandle>();
        vertexHandle.onDown = e => onSingleSelect?.Invoke(this);
        vertexHandle.onDrag = VertexDrag;

        RefreshUI();
    }

    #region Vertex and links
    /// <summary>Vertex position on the canvas (a bent edge's handle stays where it is).</summary>
    public Vector2 Pos
    {
        get { return pos; }
        set { pos = value; }
    }

    public BezerCurveController GetLastController { get { return lastController; } }
    public BezerCurveController GetNextController { get { return nextController; } }

    public BezerCurveController SetLastController
    {
        set { lastController = value; }
    }

    /// <summary>
    /// Links the next vertex; the edge to it is redrawn (straight edges re-centre their handle).
    /// </summary>
    public BezerCurveController SetNextController
    {
        set
        {
            nextController = value;
            RefreshUI();
        }
    }

    public bool IsSelected { get { return isSelected; } }

    public void SelectController()
    {
        isSelected = true;
        vertexImage.color = SelectedColor;
    }

    public void DeSelectController()
    {
        isSelected = false;
        vertexImage.color = VertexColor;
    }

    /// <summary>
    /// Moves the vertex to p and redraws it with the edges that touch it.
    /// </summary>
    public void SetControllerPos(Vector2 p)
    {
        Pos = p;
        RefreshUI();
        if (lastController != null)
        {
            lastController.RefreshUI();
        }
    }

    /// <summary>
    /// Shifts vertex and curve handle together (panning the canvas).
    /// </summary>
    public void SetControllerOffset(Vector2 offset)
    {
        pos += offset;
        curvePos += offset;
    }

    /// <summary>
    /// The canvas zoomed by (1 + delta): positions were scaled by the caller, the bent handle and
    /// the zoom factor follow.
    /// </summary>
    public void SetScaleFactor(float delta)
    {
        scaleFactor *= 1 + delta;
        if (!isOnStraightLine)
        {
            curvePos *= 1 + delta;
        }
        RefreshUI();
    }

    public float GetScaleFactor { get { return scaleFactor; } }

    /// <summary>
    /// Length in metres of the straight line to the next vertex (0 without one).
    /// </summary>
    public float GetLength
    {
        get
        {
            if (nextController == null)
            {
                return 0;
            }
            return Vector2.Distance(pos, nextController.pos) / UnitsPerMetre / scaleFactor;
        }
    }

    public Transform GetInputFieldTransform { get { return lengthInput.transform; } }
    #endregion

    #region Curve
    /// <summary>
    /// Points of the edge from this vertex to the next: the two ends when straight, the sampled
    /// Bézier when bent, this vertex alone without a next one.
    /// </summary>
    public List<Vector2> GetCurve
    {
        get
        {
            var points = new List<Vector2>();
            if (nextController == null)
            {
                points.Add(pos);
                return points;
            }
            if (isOnStraightLine)
            {
                points.Add(pos);
                points.Add(nextController.pos);
                return points;
            }
            for (int i = 0; i <= CurveSegments; i++)
            {
                float t = i / (float)CurveSegments;
                float u = 1 - t;
                points.Add(u * u * pos + 2 * u * t * curvePos + t * t * nextController.pos);
            }
            return points;
        }
    }

    /// <summary>
    /// The curve handle: the middle of the edge while it is straight.
    /// </summary>
    public Vector2 GetCurveControllerPos
    {
        get
        {
            if (isOnStraightLine && nextController != null)
            {
                return (pos + nextController.pos) / 2;
            }
            return curvePos;
        }
    }

    public Vector2 SetCurveControllerPos
    {
        set
        {
            curvePos = value;
            RefreshUI();
        }
    }

    /// <summary>
    /// True makes the edge straight again; false keeps the handle where it is set.
    /// </summary>
    public bool SetFlagOfCurveControllerIsOnStraightLine
    {
        set
        {
            isOnStraightLine = value;
            ChangeCurveControllerColor(value);
            RefreshUI();
        }
    }

    /// <summary>
    /// The handle's colour tells a straight edge from a bent one.
    /// </summary>
    public void ChangeCurveControllerColor(bool straight)
    {
        curveImage.color = straight ? CurveHandleStraightColor : CurveHandleBentColor;
    }

    /// <summary>
    /// Straightens the edge (the handle goes back to its middle).
    /// </summary>
    public void ResetCurveControllerPos()
    {
        SetFlagOfCurveControllerIsOnStraightLine = true;
    }
    #endregion

    #region Widgets
    /// <summary>
    /// Redraws vertex, curve handle, edge and length field at the current positions.
    /// </summary>
    public void RefreshUI()
    {
        if (root == null)
        {
            return;
        }
        vertexImage.rectTransform.anchoredPosition = pos;
        bool hasEdge = nextController != null;
        curveImage.gameObject.SetActive(hasEdge);
        lengthInput.gameObject.SetActive(hasEdge);
        List<Vector2> curve = GetCurve;
        int needed = Mathf.Max(0, curve.Count - 1);
        while (segments.Count < needed)
        {
            Image segment = Draw2DUI.CreateImage("Line" + segments.Count, root.transform, LineColor);
            segment.transform.SetAsFirstSibling();
            var handle = segment.gameObject.AddComponent<BezerHandle>();
            handle.onEnter = e => onSelectCenterLine?.Invoke(this);
            handle.onExit = e => onDeSelectCenterLine?.Invoke(this);
            handle.onDrag = EdgeDrag;
            segments.Add(segment);
        }
        for (int i = 0; i < segments.Count; i++)
        {
            bool used = i < needed;
            segments[i].gameObject.SetActive(used);
            if (!used)
            {
                continue;
            }
            Draw2DUI.PlaceBar(segments[i].rectTransform, curve[i], curve[i + 1]);
        }
        if (hasEdge)
        {
            curveImage.rectTransform.anchoredPosition = GetCurveControllerPos;
            lengthInput.GetComponent<RectTransform>().anchoredPosition = GetCurveControllerPos + new Vector2(0, 20);
            lengthInput.text = Draw2DUI.FormatLength(GetLength);
        }
    }

    /// <summary>
    /// The next vertex is gone: the edge widgets of this vertex go too.
    /// </summary>
    public void RemoveOtherComponent()
    {
        foreach (var segment in segments)
        {
            Object.Destroy(segment.gameObject);
        }
        segments.Clear();
        curveImage.gameObject.SetActive(false);
        lengthInput.gameObject.SetActive(false);
        isOnStraightLine = true;
    }

    public void Destroy()
    {
        if (root != null)
        {
            Object.Destroy(root);
        }
    }

    private Vector2 ToCanvas(PointerEventData e)
    {
        Vector2 local;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas, e.position, e.pressEventCamera, out local);
        return local;
    }

    private void VertexDrag(PointerEventData e)
    {
        Vector2 mouse = ToCanvas(e);
        // The manager answers how far the drop point is to be corrected (snapping, keeping the
        // base line level, refusing crossings).
        Vector2 correction = onControllerMove != null ? onControllerMove(mouse, this) : Vector2.zero;
        SetControllerPos(mouse - correction);
    }

    private void CurveDrag(PointerEventData e)
    {
        if (nextController == null)
        {
            return;
        }
        isOnStraightLine = false;
        ChangeCurveControllerColor(false);
        SetCurveControllerPos = ToCanvas(e);
    }

    private void EdgeDrag(PointerEventData e)
    {
        if (nextController == null || onDragCenterLine == null)
        {
            return;
        }
        Vector2 offset = onDragCenterLine(ToCanvas(e), this);
        if (offset == Vector2.zero)
        {
            return;
        }
        SetControllerPos(pos + offset);
        nextController.SetControllerPos(nextController.pos + offset);
    }

    /// <summary>
    /// A length typed for the edge (millimetres) moves the next vertex along the edge by the
    /// difference; the manager carries the move out.
    /// </summary>
    private void LengthEndEdit(string text)
    {
        float metres;
        if (nextController == null || !Draw2DUI.TryParseLength(text, out metres))
        {
            RefreshUI();
            return;
        }
        Vector2 direction = (nextController.pos - pos).normalized;
        Vector2 offset = direction * (metres - GetLength) * UnitsPerMetre * scaleFactor;
        if (onInputFieldEndEdit != null)
        {
            onInputFieldEndEdit(offset, this);
        }
        RefreshUI();
    }
    #endregion
}

/// <summary>
/// Pointer events of one widget of a BezerCurveController.
/// </summary>
public class BezerHandle : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Action<PointerEventData> onDown;
    public Action<PointerEventData> onDrag;
    public Action<PointerEventData> onEnter;
    public Action<PointerEventData> onExit;

    public void OnPointerDown(PointerEventData eventData)
    {
        onDown?.Invoke(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        onDrag?.Invoke(eventData);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        onEnter?.Invoke(eventData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        onExit?.Invoke(eventData);
    }
}
