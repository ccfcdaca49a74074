/*
 * Draws one DXF circle as a closed ring of rotated UI Image strips. Init copies the center and
 * radius and uses 10 when the thickness is zero. Draw samples fixed points around the circle and
 * places a strip over each neighbouring pair under a new panel. Init must run before Draw, which
 * appends to the points list.
 */
using CAD;
using DXFConvert;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 圆解析类
public class CircleUI
{
    //整体
    public GameObject obj;

    public string id { get; private set; }
    public float thickness { get; private set; }
    public Vector3 center { get; private set; }
    // 半径
    public float radius { get; private set; }
    /// <summary>
    /// 记录点
    /// </summary>
    public List<Vector2> points { get; private set; }

    public void Init(CIRCLE circle)
    {
        this.id = circle.C100;
        this.thickness = (float)circle.C39 == 0 ? 10 : (float)circle.C39;
        this.center = new Vector3((float)circle.C10, (float)circle.C20, (float)circle.C30);
        this.radius = (float)circle.C40;
        this.points = new List<Vector2>();
    }

    //绘制
    public void Draw(Transform layer, Color color)
    {
        //实例化面板
        obj = Object.Instantiate(Resources.Load("CAD/Panel"), layer) as GameObject;
        obj.name = id;

        int angelMax = 36;
        int index = 0;
        int angelTotal = 0;
        // The step is 360/36, an integer 10 degrees. The loop runs index 0 to 36 inclusive, giving
        // 37 points at 10, 20, ... 370 degrees.
        int angel = 360 / angelMax;

        for (; index <= angelMax; index++)
        {
            angelTotal += angel;
            // The first point (10 degrees) and the last (370 degrees) coincide, so the 36 strips
            // close the ring. The z value is dropped when the Vector3 is stored in the Vector2
            // list.
            points.Add(new Vector3(
                    radius * Mathf.Cos((Mathf.PI / 180) * angelTotal) + center.x, 
                    radius * Mathf.Sin((Mathf.PI / 180) * angelTotal) + center.y, 
                    center.z));
        }

        Image image = Resources.Load<Image>("CAD/Image");
        //绘制
        for (int i = 0, length = points.Count; i < length - 1; i++)
        {
            // 实例化Image对象
            GameObject item = Object.Instantiate(image, obj.transform).gameObject;
            // 设置端点连线的中点位置
            Vector2 startPos = points[i];
            Vector2 endPos = points[i + 1];
            // 计算出距离
            float distance = Vector2.Distance(startPos, endPos);
            Vector2 newPos = (startPos + endPos) / 2;
            RectTransform rectTransform = item.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = newPos;
            // 设置长宽
            rectTransform.sizeDelta = new Vector2(thickness, distance);
            // 计算旋转角度
            float angle = Vector2.SignedAngle(new Vector3(1, 0), endPos - startPos);
            rectTransform.localEulerAngles = new Vector3(0, 0, angle + 90);
            // 设置颜色
            item.GetComponent<Image>().color = color;
        }
    }
}
