/*
 * Shows one TEXT entity as a UI Text, the same way MTEXT is handled but without logging. Init
 * reads the id, the string, the position and a capped font size. Draw builds and sizes the box.
 */
using UnityEngine;
using UnityEngine.UI;
using DXFConvert;

public class TextUI
{
    public GameObject obj;

    public string id { get; private set; }

    public string textStr { get; private set; }

    public Vector3 pos { get; private set; }

    public int fontSize { get; private set; }

    public void Init(TEXT m_Text)
    {
        id = m_Text.C100;
        textStr = m_Text.C1;
        // The cast truncates before the comparison: 30.9 becomes 30 and is kept, while 31 is
        // capped to 30.
        if ((int)m_Text.C40 > 30)
        {
            fontSize = 30;
        }
        else
        {
            fontSize = (int)m_Text.C40;
        }
        pos = new Vector3((float)m_Text.C10, (float)m_Text.C20, (float)m_Text.C30);
    }

    public void Draw(Transform layer, Color color)
    {
        Text textClass = Object.Instantiate(Resources.Load<Text>("CAD/Text"), layer);
        // With a font size of 10 and 4 characters the box is 20 wide and 50 tall; an empty string
        // still gives a height of 10.
        Vector2 size = new Vector2(fontSize + 10, textStr.Length * fontSize + 10);
        obj = textClass.gameObject;
        obj.name = id;
        textClass.text = textStr;
        textClass.fontSize = fontSize;
        textClass.color = color;
        obj.GetComponent<RectTransform>().anchoredPosition3D = pos;
        obj.GetComponent<RectTransform>().sizeDelta = size;
    }
}
