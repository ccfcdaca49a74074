using Lanvafen.MelvoVio;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 鼠标绘制的辅助线
/// </summary>
public static class DrawHelper
{
    /// <summary>
    /// 结构线的尺寸
    /// </summary>
    private static RectTransform[] rectLine;
    /// <summary>
    /// 结构线每段的子线长度
    /// </summary>
    private static RectTransform[] sublines;
    /// <summary>
    /// 墙的尺寸文本
    /// </summary>
    private static InputField[] inputFields;
    /// <summary>
    /// 墙的锁定文字
    /// </summary>
    private static Text[] drawText;
    /// <summary>
    /// 手动绘制的辅助线父节点
    /// </summary>
    private static Transform drawLineParent;
    /// <summary>
    /// 手动绘制的辅助线
    /// </summary>
    private static RectTransform drawLine;
    /// <summary>
    /// 手动绘制的辅助线的子线
    /// </summary>
    private static RectTransform subline;
    /// <summary>
    /// 手动绘制的辅助线文本
    /// </summary>
    private static InputField inputField;
    /// <summary>
    /// 没个辅助线对应的真实墙体
    /// </summary>
    public static List<UIWall> wallList;
    /// <summary>
    /// DrawHelper构造函数
    /// </summary>
    static DrawHelper()
    {
        // Type 0 (the centre-line mode) is the default, so the drawn points are the wall centres
        // until a caller switches to the inner-wall mode (1).
        DrawHelper.Type = 0;
        DrawHelper.Width = 0.24f;
        DrawHelper.Orthogonality = true;
        DrawHelper.Align = true;

        // The children of DrawLines must be ordered: indexes 0-3 hold the four side lines, each
        // with an Image, an InputField and a Text below it, and indexes 4-7 hold the matching
        // sublines. With fewer than eight children GetChild throws inside the static constructor.
        Transform inWall = GlobalValue._UIParent.Find("DrawHelper/DrawLines");
        drawLineParent = GlobalValue._UIParent.Find("DrawHelper/DrawLineParent");
        wallList = new List<UIWall>();

        rectLine = new RectTransform[4];
        sublines = new RectTransform[4];
        inputFields = new InputField[4];
        drawText = new Text[4];

        for (int i = 0;i < 4; i++)
        {
            Transform child = inWall.GetChild(i);
            Image line = child.GetComponentInChildren<Image>();
            line.color = GlobalValue.chicunColor;
            rectLine[i] = line.GetComponent<RectTransform>();
            inputFields[i] = child.GetComponentInChildren<InputField>();
            drawText[i] = child.GetComponentInChildren<Text>();
            // Every length label starts hidden. SetInputFieldActive later shows only the first
            // two.
            inputFields[i].gameObject.SetActive(false);

            child = inWall.GetChild(i + 4);
            Image subline = child.GetComponent<Image>();
            sublines[i] = subline.GetComponent<RectTransform>();
        }
    }
    /// <summary>
    /// 用于区分辅助线的类型
    /// 0 室外辅助线 1 室内辅助线 2 绘制辅助线 3 优图
    /// </summary>
    public static int Type { get; set; }
    /// <summary>
    /// 墙体的宽度
    /// </summary>
    public static float Width { get; set; }
    /// <summary>
    /// 判断绘画是否直角
    /// </summary>
    public static bool Orthogonality { get; set; }
    /// <summary>
    /// 判断是否平齐
    /// </summary>
    public static bool Align { get; set; }
    /// <summary>
    /// 设置辅助线的激活状态
    /// </summary>
    /// <param name="active"></param>
    public static void SetRectLineActive(bool active)
    {
        // This touches all four sides and their sublines. It assumes the arrays were filled by the
        // static constructor.
        foreach(RectTransform line in rectLine)
        {
            line.gameObject.SetActive(active);
        }
        foreach(RectTransform sub in sublines)
        {
            sub.gameObject.SetActive(active);
        }
        if(!active)
        {
            // Hidden lines are also moved to initVec2 with zero size, so nothing stays visible if
            // something else turns them back on.
            ReSetLines();
        }
        SetInputFieldActive(active);
        // This always selects the first side's field, even when active is false.
        SeletInputField(0);
    }
    /// <summary>
    /// 设置input textFidle的文本状态
    /// </summary>
    /// <param name="active"></param>
    public static void SetInputFieldActive(bool active)
    {
        // Only sides 0 and 1 get editable labels. For a rectangle, the other two sides have the
        // same lengths.
        for (int i = 0;i < 2; i ++)
        {
            inputFields[i].gameObject.SetActive(active);
        }
    }
    /// <summary>
    /// 更新辅助线的位置以及尺寸
    /// </summary>
    /// <param name="m_Camera">摄像机</param>
    /// <param name="rectVert">辅助线结构顶点</param>
    /// <param name="upDateText">是否更新尺寸</param>
    public static void UpdateRectLines(Camera m_Camera, Vector2[] rectVert, bool upDateText)
    {
        // The copy lets InnerRectLines move the corners for the wall lines while the sublines
        // still use the caller's original corners.
        Vector2[] rectVerts = new Vector2[rectVert.Length];
        for(int i = 0, count = rectVert.Length; i < count; i++)
        {
            rectVerts[i] = rectVert[i];
        }
        // For inner lines (Type 1), the rectangle is grown outward by half a wall width, so the
        // wall lines run along the wall centres and their inner faces lie on the drawn corners.
        if (Type == 1)
        {
            InnerRectLines(ref rectVerts);
        }
        // At most four sides are drawn, because each side uses one of the four preallocated lines.
        // A longer rectVert runs past the end of sublines.
        for (int i = 0, count = rectVerts.Length; i < count ; i ++)
        {
            // The subline always follows the uncorrected corners and has a fixed UI thickness of
            // 20.
            UILine(m_Camera, sublines[i], rectVert[i], rectVert[(i + 1) % (count)], 20,null);
            Vector3 point1;
            Vector3 point2;
            CorrectLinePoints(rectVerts[i], rectVerts[(i + 1) % count], Width,out point1, out point2);
            Vector2 m_point1 = UIPoint(m_Camera, point1);
            Vector2 m_point2 = UIPoint(m_Camera, point2);
            // The line's UI thickness equals the wall width seen on screen. It is measured across
            // the wall at the start point, so it follows the camera zoom.
            float distance = Vector2.Distance(m_point1, m_point2);
            // Only sides 0 and 1 write into a label, which matches the fields that
            // SetInputFieldActive shows.
            if (upDateText && i < 2)
            {
                UILine(m_Camera, rectLine[i], rectVerts[i], rectVerts[(i + 1) % count], distance, inputFields[i]);
            }
            else
            {
                UILine(m_Camera, rectLine[i], rectVerts[i], rectVerts[(i + 1) % count], distance, null);
            }
        }
    }
    /// <summary>
    /// 重置矩阵坐标
    /// </summary>
    /// <param name="rectVert">矩阵坐标数组</param>
    private static void InnerRectLines(ref Vector2[] rectVert)
    {
        // The signs of the diagonal from corner 2 to corner 0 decide which way each corner moves
        // outward. Example: with Width 0.24, corner 0 at (2,2) and corner 2 at (0,0), corner 0
        // becomes (2.12,2.12) and corner 2 becomes (-0.12,-0.12).
        Vector2 pos = rectVert[0] - rectVert[2];
        Vector2 m_pos = new Vector2(0.5f * Width, 0.5f * Width);
        if (pos.x < 0)
        {
            m_pos.x = -m_pos.x;
        }
        if (pos.y < 0)
        {
            m_pos.y = -m_pos.y;
        }
        rectVert[0] += m_pos;
        rectVert[2] -= m_pos;
        // Corners 1 and 3 are rebuilt from 0 and 2. This assumes an axis-aligned rectangle in the
        // order 0,1,2,3 around it.
        rectVert[1] = new Vector2(rectVert[2].x, rectVert[0].y);
        rectVert[3] = new Vector2(rectVert[0].x, rectVert[2].y);
    }
    /// <summary>
    /// 重置辅助线
    /// </summary>
    public static void ReSetLines()
    {
        for (int i = 0, count = rectLine.Length; i < count; i ++)
        {
            // initVec2 (-1000,-1000) moves the lines out of view, and the zero size keeps them
            // from being drawn.
            rectLine[i].anchoredPosition = GlobalValue.initVec2;
            rectLine[i].sizeDelta = Vector2.zero;
            sublines[i].anchoredPosition = GlobalValue.initVec2;
            sublines[i].sizeDelta = Vector2.zero;
        }
    }
    /// <summary>
    /// 创建一条新的墙体绘制辅助线
    /// </summary>
    public static void CreateHelperLine()
    {
        // Each new guide line is a clone of side line 0. That means it carries an InputField as
        // its first child, which the lookup below depends on.
        GameObject line = GameObject.Instantiate(rectLine[0].gameObject, drawLineParent);
        line.SetActive(true);
        drawLine = line.GetComponent<RectTransform>();
        // Only the latest guide line keeps an active label. The previous one is hidden before the
        // new one takes over.
        if(inputField)
        {
            inputField.gameObject.SetActive(false);
        }
        inputField = line.transform.GetChild(0).GetComponent<InputField>();
        drawLine.gameObject.SetActive(true);
        inputField.gameObject.SetActive(true);
        inputField.Select();
        line = GameObject.Instantiate(sublines[0].gameObject, drawLineParent);
        line.SetActive(true);
        subline = line.GetComponent<RectTransform>();
    }
    /// <summary>
    /// 更新手动辅助线的长度以及顶点位置
    /// </summary>
    /// <param name="m_Camera">摄像机</param>
    /// <param name="start">辅助线起点</param>
    /// <param name="end">辅助线终点</param>
    public static void UpdateDrawLine(Camera m_Camera, Vector2 start, Vector2 end)
    {
        UILine(m_Camera, subline, start, end, 20, null);
        Vector2 point1;
        Vector2 point2;
        Vector3 m_point1;
        Vector3 m_point2;
        // This overload uses the current Type and Width. For Type 1 it moves start and end by half
        // a width, and the later line is drawn with those moved points.
        CorrectLinePoints(ref start, ref end, out m_point1, out m_point2);
        point1 = UIPoint(m_Camera, m_point1);
        point2 = UIPoint(m_Camera, m_point2);
        float distance = Vector2.Distance(point1, point2);
        UILine(m_Camera, drawLine, start, end, distance, inputField);
    }
    /// <summary>
    /// 用手动输入的长度更新手动辅助线
    /// </summary>
    /// <param name="m_Camera">摄像机</param>
    /// <param name="start">辅助线起点</param>
    /// <param name="end">辅助线终点</param>
    /// <param name="length">长度</param>
    public static void UpdateDrawLine(Camera m_Camera, Vector2 start, Vector2 end, string length)
    {
        UILine(m_Camera, subline, start, end, 20, null);
        Vector2 point1;
        Vector2 point2;
        Vector3 m_point1;
        Vector3 m_point2;
        CorrectLinePoints(ref start, ref end, out m_point1, out m_point2);
        point1 = UIPoint(m_Camera, m_point1);
        point2 = UIPoint(m_Camera, m_point2);
        float distance = Vector2.Distance(point1, point2);
        // The label is not refreshed from the geometry here, so the typed text is kept as the user
        // entered it.
        UILine(m_Camera, drawLine, start, end, distance);
        inputField.text = length;
    }
    /// <summary>
    /// 增加UIWall
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    public static void AddLine(Vector2 start, Vector2 end)
    {
        // This uses the most recent line, subline and label from CreateHelperLine, so call it
        // after a new line has been created.
        wallList.Add(new UIWall(drawLine, subline, inputField, start, end));
    }
    /// <summary>
    /// 更新显示的UIWall
    /// </summary>
    /// <param name="m_Camera"></param>
    public static void UpdateWallList(Camera m_Camera)
    {
        foreach (UIWall wall in wallList)
        {
            Vector3 m_point1;
            Vector3 m_point2;
            // Each wall keeps the width it was created with, so later changes to Width do not
            // resize existing lines.
            CorrectLinePoints(wall.start, wall.end, wall.width, out m_point1, out m_point2);
            Vector2 point1 = UIPoint(m_Camera, m_point1);
            Vector2 point2 = UIPoint(m_Camera, m_point2);
            float distance = Vector2.Distance(point1, point2);
            UILine(m_Camera, wall.model, wall.start, wall.end, distance);
            UILine(m_Camera, wall.submodel, wall.subStart, wall.subEnd, 20);
        }
    }
    /// <summary>
    /// 重置手动辅助线
    /// </summary>
    public static void ResetHelperLine()
    {
        // Destroy is deferred until the end of the frame, so the children are still present while
        // this loop runs.
        foreach (Transform child in drawLineParent)
        {
            GameObject.Destroy(child.gameObject);
        }
        wallList.Clear();
    }
    /// <summary>
    /// 获取对应实际位置的UI位置
    /// </summary>
    /// <param name="m_Camera"></param>
    /// <param name="point"></param>
    /// <returns></returns>
    private static Vector2 UIPoint(Camera m_Camera, Vector3 point)
    {
        Vector2 screenPos;
        RectTransform canvasRect = GlobalValue._UIParent.GetComponent<RectTransform>();
        Camera canvasCam = GlobalValue._UIParent.GetComponent<Canvas>().worldCamera;
        // Canvas cameras can be null for screen-space overlay canvases, which
        // ScreenPointToLocalPointInRectangle accepts.
        point = m_Camera.WorldToScreenPoint(point);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, point, canvasCam, out screenPos);
        return screenPos;
    }
    /// <summary>
    /// 将UI转换成辅助线
    /// </summary>
    /// <param name="m_Camera"></param>
    /// <param name="line"></param>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="width"></param>
    /// <param name="input"></param>
    private static void UILine(Camera m_Camera, RectTransform line, Vector2 start, Vector2 end, float width, InputField input = null)
    {
        RectTransform canvasRect = GlobalValue._UIParent.GetComponent<RectTransform>();
        Camera canvasCam = GlobalValue._UIParent.GetComponent<Canvas>().worldCamera;
        Vector2 screenPos;
        Vector2 endPos;
        Vector2 pos;
        // The 2D points are placed on the floor plane at FloorHeight before projection.
        Vector3 screenPos1 = m_Camera.WorldToScreenPoint(Helper.Vec2ToVec3(start, HousePlanHelper.FloorHeight));
        Vector3 endPos1 = m_Camera.WorldToScreenPoint(Helper.Vec2ToVec3(end,HousePlanHelper.FloorHeight));
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, screenPos1, canvasCam, out screenPos);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, endPos1, canvasCam, out endPos);
        pos = screenPos - endPos;
        float distance = Vector2.Distance(screenPos, endPos);
        // The angle is measured from end to start, so it is in the range (-180, 180]. The pivot is
        // the midpoint.
        float angle = Vector2.SignedAngle(new Vector2(1,0), pos);
        line.anchoredPosition = (screenPos + endPos) / 2;
        line.sizeDelta = new Vector2(distance, width);
        line.localEulerAngles = new Vector3(0,0,angle);
        if(input)
        {
            // The label shows the world length converted to display units, not the on-screen
            // length.
            distance = Vector2.Distance(start, end);
            input.text = (distance * ConfigHelper.Unit.Factor).ToString(ConfigHelper.Unit.Format);
            SetInpitFieldAngle(input, angle);
        }
    }
    /// <summary>
    /// 设置input包含文本框的角度
    /// </summary>
    /// <param name="input"></param>
    /// <param name="angle"></param>
    public static void SetInpitFieldAngle(InputField input, float angle)
    {
        float offsetY = 40;
        // Vertical lines are a special case: the text is turned the other way and placed twice as
        // far out so it stays readable. Note that SignedAngle can return exactly ±90.
        if (Mathf.Abs(angle) == 90)
        {
            if (angle == 90)
            {
                offsetY = -offsetY;
            }
            angle = -angle;
            input.transform.localPosition = new Vector3(0, offsetY * 2, 0);
        }
        else
        {
            // For lines pointing left, the label goes to the other side so it stays on the same
            // visual side.
            if (Mathf.Abs(angle) > 90)
            {
                offsetY = -offsetY;
            }
            input.transform.localPosition = new Vector3(0, offsetY, 0);
        }
        input.transform.localEulerAngles = new Vector3(0, 0, angle);
    }
    /// <summary>
    /// 设置input文本
    /// </summary>
    /// <param name="index"></param>
    /// <param name="length"></param>
    public static void SetInputFieldText(int index, string length)
    {
        inputFields[index].text = length;
    }
    /// <summary>
    /// 选中文本区域
    /// </summary>
    public static void SeletInputField(int index = -1)
    {
        // An index of -1 means the current hand-drawn guide line. That value throws if
        // CreateHelperLine has not run yet.
        if(index == -1)
        {
            inputField.Select();
        }
        else
        {
            inputFields[index].Select();
        }
    }
    /// <summary>
    /// 补正墙体顶点位置
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="point1"></param>
    /// <param name="point2"></param>
    private static void CorrectLinePoints(ref Vector2 start, ref Vector2 end, out Vector3 point1, out Vector3 point2)
    {
        var normalVector = (start - end).normalized;
        // This takes the perpendicular to the line direction, turned a quarter counter-clockwise
        // (to the left) from start→end. Example: from start (0,0) to end (1,0) it gives (0,1).
        normalVector = new Vector2(normalVector.y, -normalVector.x);
        var offsetValue = normalVector * Width * 0.5f;
        if (Type == 1)
        {
            start += offsetValue;
            end += offsetValue;
        }
        // Both returned points lie across the wall at start, one on each side, so they are exactly
        // width apart.
        point1 = Helper.Vec2ToVec3(start + offsetValue, HousePlanHelper.FloorHeight);
        point2 = Helper.Vec2ToVec3(start - offsetValue, HousePlanHelper.FloorHeight);
    }

    private static void CorrectLinePoints(Vector2 start, Vector2 end, float width, out Vector3 point1, out Vector3 point2)
    {
        var normalVector = (start - end).normalized;
        normalVector = new Vector2(normalVector.y, -normalVector.x);
        var offsetValue = normalVector * width * 0.5f;
        point1 = Helper.Vec2ToVec3(start + offsetValue, HousePlanHelper.FloorHeight);
        point2 = Helper.Vec2ToVec3(start - offsetValue, HousePlanHelper.FloorHeight);
    }
}
/// <summary>
/// 手动绘制的墙体和sublines的值
/// </summary>
public class UIWall
{
    /// <summary>
    /// 主线
    /// </summary>
    public RectTransform model;
    /// <summary>
    /// 子线
    /// </summary>
    public RectTransform submodel;
    /// <summary>
    /// 长度
    /// </summary>
    public InputField length;
    /// <summary>
    /// 宽度
    /// </summary>
    public float width;
    /// <summary>
    /// 开始点
    /// </summary>
    public Vector2 start;
    /// <summary>
    /// 结束点
    /// </summary>
    public Vector2 end;
    /// <summary>
    /// 子线起点
    /// </summary>
    public Vector2 subStart;
    /// <summary>
    /// 子线结束点
    /// </summary>
    public Vector2 subEnd;
    /// <summary>
    /// UIWall构造函数
    /// </summary>
    public UIWall(RectTransform line, RectTransform subline, InputField inputField, Vector2 pos1, Vector2 pos2)
    {
        model = line;
        submodel = subline;
        length = inputField;
        subStart = pos1;
        subEnd = pos2;
        width = DrawHelper.Width;
        // For inner walls, the line moves half a width along the same normal that
        // CorrectLinePoints uses. The sublines keep the raw points.
        if(DrawHelper.Type == 1)
        {
            Vector2 normalVector = (pos1 - pos2).normalized;
            normalVector = new Vector2(normalVector.y, -normalVector.x);
            Vector2 offsetValue = normalVector * DrawHelper.Width * 0.5f;
            start = pos1 + offsetValue;
            end = pos2 + offsetValue;
        }
        else
        {
            start = pos1;
            end = pos2;
        }
    }
}
