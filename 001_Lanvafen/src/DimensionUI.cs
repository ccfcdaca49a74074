/*
 * Shows a DXF dimension as a UI Text. Init takes the text from C1 and the position from C10, C20
 * and C30. Draw instantiates the Text prefab under the layer, colours it and places it at that
 * position.
 */
using CAD;
using DXFConvert;
using UnityEngine;
using UnityEngine.UI;


// 标注类
public class DimensionUI
{
    public GameObject obj;
    public string id { get; private set; }
    public string textStr { get; private set; }
    public Vector3 pos { get; private set; }

    public void Init(DIMENSION dimension)
    {
        this.id = dimension.C100;
        this.textStr = dimension.C1;
        this.pos = new Vector3((float)dimension.C10, (float)dimension.C20, (float)dimension.C30);
    }
    //绘制
    public void Draw(Transform layer, Color color)
    {
        Text text = Object.Instantiate(Resources.Load<Text>("CAD/Text"), layer);
        obj = text.gameObject;
        obj.name = id;
        text.text = textStr;
        text.color = color;
        obj.GetComponent<RectTransform>().anchoredPosition3D = pos;
    }
}
