using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// 线长度按钮控制器
/// Length button on one edge of a selected area (棚域). It shows the edge's length at the edge's
/// midpoint; clicking it opens a field where a new length is typed. The change against the current
/// length goes to the callback, which moves the neighbouring edges so that this edge takes the
/// typed length.
/// </summary>
public class LineLengthController
{
    private readonly string struckIndex;
    private readonly int startPointIndex;
    private readonly int endPointIndex;
    /// <summary>
    /// Area id, start index, end index, new length minus current length, current length (metres).
    /// </summary>
    private readonly Action<string, int, int, float, float> onEndEdit;

    private Vector2 startPoint;
    private Vector2 endPoint;

    private readonly Button button;
    private readonly Text lengthText;
    private readonly InputField inputField;

    public LineLengthController(Vector2 start, Vector2 end, string struckIndex, int startPointIndex, int endPointIndex, Action<string, int, int, float, float> onEndEdit)
    {
        startPoint = start;
        endPoint = end;
        this.struckIndex = struckIndex;
        this.startPointIndex = startPointIndex;
        this.endPointIndex = endPointIndex;
        this.onEndEdit = onEndEdit;

        Image image = Draw2DUI.CreateImage("LineLength_" + struckIndex + "_" + startPointIndex, Draw2DUI.Root, new Color(0.2f, 0.45f, 0.9f, 0.9f));
        image.rectTransform.sizeDelta = new Vector2(80, 30);
        button = image.gameObject.AddComponent<Button>();
        lengthText = Draw2DUI.CreateText(image.transform);

        // The field sits on the button and stays hidden until the button is clicked.
        inputField = Draw2DUI.CreateInputField("LengthInputField", image.transform, new Color(0.2f, 0.45f, 0.9f, 1f));
        inputField.gameObject.SetActive(false);

        button.onClick.AddListener(OpenInputField);
        inputField.onEndEdit.AddListener(EndEdit);
        RefreshUIPos();
    }

    public string GetStruckIndex { get { return struckIndex; } }

    public int GetStartPointIndex { get { return startPointIndex; } }

    public int GetEndPointIndex { get { return endPointIndex; } }

    /// <summary>
    /// Shows or hides the button; hiding also drops an open field.
    /// </summary>
    public bool Active
    {
        set
        {
            button.gameObject.SetActive(value);
            if (!value)
            {
                inputField.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The edge's current length in metres.
    /// </summary>
    private float Length
    {
        get { return Vector2.Distance(startPoint, endPoint); }
    }

    public void SetStartPointPos(Vector2 start)
    {
        startPoint = start;
    }

    public void SetEndPointPos(Vector2 end)
    {
        endPoint = end;
    }

    public void SetBtnPos(Vector2 start, Vector2 end)
    {
        startPoint = start;
        endPoint = end;
    }

    /// <summary>
    /// Puts the button back at the edge's midpoint as the camera now sees it and shows the length.
    /// </summary>
    public void RefreshUIPos()
    {
        button.GetComponent<RectTransform>().anchoredPosition = Draw2DUI.PlanToUI((startPoint + endPoint) / 2);
        lengthText.text = Draw2DUI.FormatLength(Length);
    }

    public void DestroyController()
    {
        Object.Destroy(button.gameObject);
    }

    private void OpenInputField()
    {
        inputField.text = Draw2DUI.FormatLength(Length);
        inputField.gameObject.SetActive(true);
        inputField.ActivateInputField();
    }

    /// <summary>
    /// A typed length that is not a positive number, or equals the current one, changes nothing.
    /// </summary>
    private void EndEdit(string text)
    {
        inputField.gameObject.SetActive(false);
        float newLength;
        if (!Draw2DUI.TryParseLength(text, out newLength))
        {
            return;
        }
        float length = Length;
        float offset = newLength - length;
        if (Mathf.Approximately(offset, 0))
        {
            return;
        }
        onEndEdit(struckIndex, startPointIndex, endPointIndex, offset, length);
    }
}
