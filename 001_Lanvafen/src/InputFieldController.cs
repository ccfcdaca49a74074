using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// 线条间距输入框（红色InputField）
/// Red field in the gap between two parallel edges: one of an area (lineA) and the nearest one
/// facing it (lineB, of another area or the outer frame). A thin bar marks the gap; the field at
/// its middle shows the gap and takes a new one. The change against the current gap goes to the
/// callback with the field's plan position, which tells on which side of each edge the gap lies.
/// </summary>
class InputFieldController
{
    private readonly Vector2 lineACenter;
    private readonly Vector2 lineBCross;
    /// <summary>
    /// Gap between the two edges in metres, from lineA's midpoint to where its normal meets lineB.
    /// </summary>
    private readonly float distance;
    private readonly Line lineA;
    private readonly Line lineB;
    private readonly Action<Line, Line, Vector2, float> onEndEdit;

    private readonly Image gapBar;
    private readonly InputField inputField;
    private bool active;

    public InputFieldController(Vector2 lineACenter, Vector2 lineBCross, float distance, Line lineA, Line lineB, Action<Line, Line, Vector2, float> onEndEdit)
    {
        this.lineACenter = lineACenter;
        this.lineBCross = lineBCross;
        this.distance = distance;
        this.lineA = lineA;
        this.lineB = lineB;
        this.onEndEdit = onEndEdit;

        Color red = new Color(0.9f, 0.15f, 0.15f, 1f);
        gapBar = Draw2DUI.CreateImage("GapBar_" + lineA.strackIndex + "_" + lineA.lineStartIndex, Draw2DUI.Root, red);
        inputField = Draw2DUI.CreateInputField("GapInputField", Draw2DUI.Root, red);
        inputField.text = Draw2DUI.FormatLength(distance);
        inputField.onEndEdit.AddListener(EndEdit);
        active = true;
        RefreshUIPos();
    }

    public Line GetLineA { get { return lineA; } }

    public Line GetLineB { get { return lineB; } }

    /// <summary>
    /// Middle of the gap in plan coordinates; the field is shown there.
    /// </summary>
    private Vector2 FieldPlanPos
    {
        get { return (lineACenter + lineBCross) / 2; }
    }

    public bool Active
    {
        get { return active; }
        set
        {
            active = value;
            gapBar.gameObject.SetActive(value);
            inputField.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// Lays the bar across the gap and the field at its middle, as the camera now sees them.
    /// </summary>
    public void RefreshUIPos()
    {
        Vector2 a = Draw2DUI.PlanToUI(lineACenter);
        Vector2 b = Draw2DUI.PlanToUI(lineBCross);
        Draw2DUI.PlaceBar(gapBar.rectTransform, a, b);
        inputField.GetComponent<RectTransform>().anchoredPosition = (a + b) / 2;
    }

    public void DestroyController()
    {
        Object.Destroy(gapBar.gameObject);
        Object.Destroy(inputField.gameObject);
    }

    /// <summary>
    /// A gap that is not a positive number shows the current one again; an unchanged gap does
    /// nothing.
    /// </summary>
    private void EndEdit(string text)
    {
        float newDistance;
        if (!Draw2DUI.TryParseLength(text, out newDistance))
        {
            inputField.text = Draw2DUI.FormatLength(distance);
            return;
        }
        float offset = newDistance - distance;
        if (Mathf.Approximately(offset, 0))
        {
            return;
        }
        onEndEdit(lineA, lineB, FieldPlanPos, offset);
    }
}
