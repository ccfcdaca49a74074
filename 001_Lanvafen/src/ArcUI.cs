/*
 * Builds a UI drawing of one DXF arc from short Image strips. Init copies the center, radius,
 * start angle and end angle from the arc, and uses 10 when the thickness is zero. Draw then
 * creates a panel under the given layer, samples points counterclockwise from startAngle to
 * endAngle, and lays one rotated strip over each pair of neighbouring points. Init must run first
 * because it creates the points list. Draw appends to that list, so a second Draw without Init
 * adds a second set of points.
 */
using CAD;
using DXFConvert;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArcUI
{
    public GameObject obj;  // 整体

    /// <summary>
    /// Caps on the segment count for a full circle; Draw scales both caps by the fraction of the
    /// circle the arc covers.
    /// </summary>
    private int MaxResolution = 360;
    private int MinResolution = 36;

    private int OptimizingLevel = 10;

    public string id { get; private set; }
    public float thickness { get; private set; }

    public Vector3 center { get; private set; }
    public float radius { get; private set; }

    public float startAngle { get; private set; }
    public float endAngle { get; private set; }

    /// <summary>
    /// 记录点
    /// </summary>
    public List<Vector3> points { get; private set; }

    public void Init(ARC arc)
    {
        this.id = arc.C100;
        this.thickness = (float)arc.C39 == 0 ? 10 : (float)arc.C39;
        this.center = new Vector3((float)arc.C10, (float)arc.C20, (float)arc.C30);
        this.radius = (float)arc.C40;
        this.startAngle = (float)arc.C50;
        this.endAngle = (float)arc.C51;
        this.points = new List<Vector3>();
    }

    //绘制
    public void Draw(Transform layer, Color color)
    {
        //实例化面板
        obj = Object.Instantiate(Resources.Load("CAD/Panel"), layer) as GameObject;
        obj.name = id;

        float _angle = 0;
        if (endAngle > startAngle)
        {
            _angle = endAngle - startAngle;
        }
        else
        {
            // The sweep wraps through 0 degrees: start 350 and end 10 give a 20 degree sweep.
            // Equal angles also land here and give a full 360.
            _angle = endAngle + 360 - startAngle;
        }
        float m = _angle / 360;
        //优化弧线点数
        int resolution = (int)(radius / OptimizingLevel * m);
        // Example: radius 100 over a full circle gives 10, which is below the minimum of 36, so 36
        // segments are used. Radius 1000 over half a circle gives 50, which lies between 18 and
        // 180 and is kept.
        if (resolution > (int)(MaxResolution * m))
        {
            resolution = (int)(MaxResolution * m);
        }
        else if (resolution < (int)(MinResolution * m))
        {
            resolution = (int)(MinResolution * m);
        }
        // Very short sweeps round every limit down to 0, so at least one segment is kept.
        if (resolution < 1) resolution = 1;
        // The loop stops one step short of the end and the exact endAngle point is added after it,
        // giving resolution+1 points and resolution strips.
        for (int i = 0; i < resolution; i++)
        {
            float _degree = i * _angle / resolution;
            _degree += startAngle;
            if (_degree > 360) _degree -= 360;

            points.Add(new Vector3(
                    radius * Mathf.Cos((Mathf.PI / 180) * _degree) + center.x,
                    radius * Mathf.Sin((Mathf.PI / 180) * _degree) + center.y,
                    center.z));
        }
        //添加最后端点
        points.Add(new Vector3(
            radius * Mathf.Cos((Mathf.PI / 180) * endAngle) + center.x,
            radius * Mathf.Sin((Mathf.PI / 180) * endAngle) + center.y,
            center.z));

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
            // The strip's length is its sizeDelta height, which runs along its local y axis, so 90
            // degrees is added to the segment's angle from the x axis.
            rectTransform.localEulerAngles = new Vector3(0, 0, angle + 90);
            // 设置颜色
            item.GetComponent<Image>().color = color;
        }
    }
}
