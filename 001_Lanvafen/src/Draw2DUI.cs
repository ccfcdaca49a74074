using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the 2D drawing helpers (InputFieldController, LineLengthController,
/// DrawOutStruckUIController, the outline editor's BezerCurveController) share: their plain
/// widgets, and lengths as the user reads and types them (whole millimetres; plan units are
/// metres). Draw2DUI.Plan.cs adds where the widgets live and where a plan point shows.
/// </summary>
public static partial class Draw2DUI
{
    /// <summary>
    /// A length in metres as shown to the user: whole millimetres. 1.2 m shows "1200".
    /// </summary>
    public static string FormatLength(float metres)
    {
        return Mathf.RoundToInt(metres * 1000).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Reads a length typed in millimetres into metres. Text that is not a number, or not above 0,
    /// is refused.
    /// </summary>
    public static bool TryParseLength(string text, out float metres)
    {
        metres = 0;
        float millimetres;
        if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out millimetres) || millimetres <= 0)
        {
            return false;
        }
        metres = millimetres / 1000;
        return true;
    }

    /// <summary>
    /// A plain coloured image under parent.
    /// </summary>
    public static Image CreateImage(string name, Transform parent, Color color)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>().SetParent(parent, false);
        Image image = go.AddComponent<Image>();
        image.color = color;
        return image;
    }

    /// <summary>
    /// A white text child named "Text" under parent.
    /// </summary>
    public static Text CreateText(Transform parent)
    {
        GameObject textObj = new GameObject("Text");
        textObj.AddComponent<RectTransform>().SetParent(parent, false);
        Text text = textObj.AddComponent<Text>();
        text.color = Color.white;
        return text;
    }

    /// <summary>
    /// Lays a thin bar from a to b (positions under the bar's parent).
    /// </summary>
    public static void PlaceBar(RectTransform bar, Vector2 a, Vector2 b)
    {
        bar.anchoredPosition = (a + b) / 2;
        bar.sizeDelta = new Vector2(Vector2.Distance(a, b), 2);
        bar.localEulerAngles = new Vector3(0, 0, Vector2.SignedAngle(Vector2.right, b - a));
    }

    /// <summary>
    /// A number field under parent: a coloured background with a centred text child.
    /// </summary>
    public static InputField CreateInputField(string name, Transform parent, Color color)
    {
        Image background = CreateImage(name, parent, color);
        background.rectTransform.sizeDelta = new Vector2(80, 30);
        Text text = CreateText(background.transform);
        InputField field = background.gameObject.AddComponent<InputField>();
        field.textComponent = text;
        field.contentType = InputField.ContentType.DecimalNumber;
        return field;
    }
}
