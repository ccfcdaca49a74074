/*
 * Shows one MTEXT entity as a UI Text. Init reads the id, the string, the position and a font size
 * taken from C40, and must run before Draw. Draw sizes the box from the font size and the
 * character count.
 */
using UnityEngine;
using UnityEngine.UI;
using DXFConvert;

public class MTextUI
{
    public GameObject obj;

    public string id { get; private set; }

    public string textStr { get; private set; }

    public Vector3 pos { get; private set; }

    public int fontSize { get; private set; }

    public void Init(MTEXT MText)
    {
        id = MText.C100;
        textStr = MText.C1;
        // The cast truncates, and only an upper cap applies: 12.7 becomes 12, 45 becomes 30, and 0
        // or a negative size passes through.
        if((int)MText.C40> 30)
        {
            fontSize = 30;
        }else
        { 
            fontSize = (int)MText.C40;
        }
        Debug.Log("MTEXT  fontSize:" + MText.C40+"      str:"+ textStr);
        pos = new Vector3((float)MText.C10, (float)MText.C20, (float)MText.C30);
    }

    public void Draw(Transform layer, Color color)
    {
        Text textClass = Object.Instantiate(Resources.Load<Text>("CAD/Text"), layer);
        // The box is one character wide and grows in height per character: 5 characters at size 20
        // give 30 by 110.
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
