/*
 * Draws a length overlay for one wall in the layout view: two end markers, two stretch lines, a
 * length input panel with confirm and cancel buttons, and an error prompt. WhenAwake finds the
 * child controls by hierarchy path, and InitWall supplies the wall. OnGUI compares the wall's
 * projected center with the position cached in wallscreenPos. When the two differ, RefreshUI runs
 * at the end of the frame. It projects the wall's vertices from plan coordinates to this view's
 * canvas space, then places the markers, lines and panel.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class PlottingTableScaleView : ViewPresenter
{
    [HideInInspector]
    public InputField PhsicalLengthInputField;  //物理长度输入框
    [HideInInspector]
    public Button SureButton;                   //确定按钮
    [HideInInspector]
    public Button CancelButton;                 //取消按钮
    [HideInInspector]
    public Text UnitText;                       //单位文本框
    [HideInInspector]
    public Text ErrorPromptText;                //错误提示文本框
    /// <summary>
    /// The panel's height sets the downward offset shared by the panel and both lines, and its
    /// width sets the gap left between the lines.
    /// </summary>
    private RectTransform inputPanelRectTransform;
    private RectTransform endLineImageRectTransform;   //右侧伸缩线图片
    private RectTransform startLineImageRectTransform; //左侧伸缩线图片
    [HideInInspector]
    public RectTransform startPointRectTransform;      //起始点矩形组件
    [HideInInspector]
    public RectTransform endPointRectTransform;        //结束点矩形组件

    /// <summary>
    /// Null until InitWall is called, and OnGUI skips all layout work while it is null.
    /// </summary>
    private Wall wall;
    /// <summary>
    /// Holds the center position the current layout was computed for. It starts at zero, so the
    /// first OnGUI after InitWall normally triggers a refresh.
    /// </summary>
    private Vector2 wallscreenPos = Vector2.zero;  //墙壁中心点屏幕坐标
    private Vector2 wallPos = Vector2.zero;        //墙壁中心点画布坐标
    private Vector2 wallStartPos = Vector2.zero;   //墙壁起点的画布坐标
    private Vector2 wallEndPos = Vector2.zero;     //墙壁终点的画布坐标

    /// <summary>
    /// 初始化UI
    /// </summary>
    protected override void WhenAwake()
    {
        // Paths are relative to this object. If a child is missing, Find returns null and the
        // GetComponent call on it throws.
        startPointRectTransform = transform.Find("PointsPanel/StartPointRawImage").GetComponent<RectTransform>();
        endPointRectTransform = transform.Find("PointsPanel/EndPointRawImage").GetComponent<RectTransform>();
        endLineImageRectTransform = transform.Find("LinePanel/RightLineImage").GetComponent<RectTransform>();
        startLineImageRectTransform = transform.Find("LinePanel/LeftLineImage").GetComponent<RectTransform>();
        inputPanelRectTransform = transform.Find("InputPanel").GetComponent<RectTransform>();
        PhsicalLengthInputField = transform.Find("InputPanel/InputField").GetComponent<InputField>();
        SureButton = transform.Find("ConfirmPanel/SureButton").GetComponent<Button>();
        CancelButton = transform.Find("ConfirmPanel/CancelButton").GetComponent<Button>();
        UnitText = transform.Find("InputPanel/UnitText").GetComponent<Text>();
        ErrorPromptText = transform.Find("ErrorPromptText").GetComponent<Text>();
    }

    /// <summary>
    /// 初始化墙壁对象
    /// </summary>
    /// <param name="m_Wall"></param>
    public void InitWall(Wall m_Wall)
    {
        wall = m_Wall;
    }

    /// <summary>
    /// 显示错误提示信息
    /// </summary>
    public void ShowErrorPromptText()
    {
        ErrorPromptText.gameObject.SetActive(true);
    }
    void OnGUI()
    {
        //若Gui绘制时检测到键盘录入事件，则隐藏错误提示信息
        if (Input.anyKeyDown&&ErrorPromptText.gameObject.activeSelf)
        { 
            ErrorPromptText.gameObject.SetActive(false);
        }

        // The keyboard check comes before this return, so the error prompt can be dismissed even
        // when no wall is set.
        if (wall == null)
        {
            return;
        }
        //检测墙壁中心点屏幕坐标是否已经变化
        if (wallscreenPos != WallCenterPointToScreenPoint())
        {
            // OnGUI can run several times per frame, and wallscreenPos is only updated at the end
            // of RefreshUI, so one change can start more than one refresh.
            StartCoroutine(RefreshUI());
        }
    }

    /// <summary>
    /// 更新ui位置
    /// </summary>
    System.Collections.IEnumerator RefreshUI()
    {
        // The layout is computed after the frame's updates and rendering, using the camera state
        // that the frame ended with.
        yield return new WaitForEndOfFrame();

        //墙壁极限点在画布上的位置
        WallExtremePointPosToUIPos();

        //墙壁中心点在画布上的位置
        WallCenterPointPosToUIPos();

        //刻度输入框位置
        Vector2 offset = new Vector2(0, -inputPanelRectTransform.sizeDelta.y);
        // The panel sits at the wall center, lowered by its own height. The same offset is applied
        // to both line ends below, so all three share one baseline.
        inputPanelRectTransform.anchoredPosition = wallPos + offset;

        //伸缩线片段长度
        float length = Vector2.Distance(wallStartPos, wallEndPos);
        // Each line covers half the wall's span minus half the panel width. For example, a
        // 600-unit span with a 200-wide panel gives 300 - 100 = 200 per line, leaving room for the
        // panel between them. A span narrower than the panel gives a negative width.
        float width = (length / 2) - (inputPanelRectTransform.sizeDelta.x / 2);

        //伸缩线位置
        startLineImageRectTransform.anchoredPosition = wallStartPos + offset;
        endLineImageRectTransform.anchoredPosition = wallEndPos + offset;


        //伸缩线片段大小
        startLineImageRectTransform.sizeDelta = new Vector2(width, 50);
        endLineImageRectTransform.sizeDelta = new Vector2(width, 50);
        // Recorded last, so OnGUI keeps starting refreshes until a layout for this position has
        // actually been applied.
        wallscreenPos = WallCenterPointToScreenPoint();
    }

    /// <summary>
    /// 墙壁中心点屏幕坐标
    /// </summary>
    /// <returns></returns>
    private Vector2 WallCenterPointToScreenPoint ()
    {
        // Subtracts half the wall width from plan Y, the same shift WallExtremePointPosToUIPos
        // uses by default, so the change check follows the point the layout is built around.
        Vector2 offset = new Vector2(0, -wall.Width / 2);
        Vector2 wallstartPos = new Vector2(wall.StartVertex.Data.X, wall.StartVertex.Data.Y);
        Vector2 wallEndPos = new Vector2(wall.EndVertex.Data.X, wall.EndVertex.Data.Y);
        Vector2 center = (wallstartPos + wallEndPos) / 2 + offset;
        // Plan X and Y become world X and Z at height 0 before the layout camera projects them.
        center = (Vector2)(CameraControl.Instance.GetCamera(CameraView.LayoutView)
        .WorldToScreenPoint(new Vector3(center.x, 0, center.y)));
        return center;
    }

    /// <summary>
    /// 墙壁中心点屏幕坐标转画布坐标
    /// </summary>
    private void WallCenterPointPosToUIPos()
    {
        wallPos = WallCenterPointToScreenPoint();
        // Converts to this view's local RectTransform space using the UI canvas camera,
        // overwriting the screen position just stored in wallPos.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), wallPos, GlobalValue._UIParent.GetComponent<Canvas>().worldCamera, out wallPos);
    }

    /// <summary>
    /// 墙壁极限点在画布上的位置
    /// </summary>
    private void WallExtremePointPosToUIPos(bool isWallShorter = false)
    {
        Vector2 offset;
        // When true, the half-width shift is dropped. RefreshUI calls this with the default false.
        if (isWallShorter)
        {
            offset = Vector2.zero;
        }
        else
        {
            offset = new Vector2(0, -wall.Width / 2);
        }
        wallStartPos = new Vector2(wall.StartVertex.Data.X, wall.StartVertex.Data.Y);

        //起始点坐标
        Vector2 tempPos = (Vector2)CameraControl.Instance.GetCamera(CameraView.LayoutView).WorldToScreenPoint(new Vector3(wallStartPos.x, 0, wallStartPos.y));
        RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), tempPos, GlobalValue._UIParent.GetComponent<Canvas>().worldCamera, out tempPos);
        // The marker uses the unshifted vertex, while wallStartPos below is shifted first. When
        // the offset is nonzero, the marker and the line end sit at different heights.
        startPointRectTransform.anchoredPosition = tempPos;

        wallStartPos += offset;
        wallStartPos = (Vector2)CameraControl.Instance.GetCamera(CameraView.LayoutView).WorldToScreenPoint(new Vector3(wallStartPos.x, 0, wallStartPos.y));
        RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), wallStartPos, GlobalValue._UIParent.GetComponent<Canvas>().worldCamera, out wallStartPos);

        //结束点坐标
        wallEndPos = new Vector2(wall.EndVertex.Data.X, wall.EndVertex.Data.Y);
        tempPos = (Vector2)CameraControl.Instance.GetCamera(CameraView.LayoutView).WorldToScreenPoint(new Vector3(wallEndPos.x, 0, wallEndPos.y));
        RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), tempPos, GlobalValue._UIParent.GetComponent<Canvas>().worldCamera, out tempPos);
        endPointRectTransform.anchoredPosition = tempPos;

        // The end vertex goes through the same two-step conversion: the marker uses the raw vertex
        // and the line end uses the shifted one.
        wallEndPos += offset;
        wallEndPos = (Vector2)CameraControl.Instance.GetCamera(CameraView.LayoutView).WorldToScreenPoint(new Vector3(wallEndPos.x, 0, wallEndPos.y));
        RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), wallEndPos, GlobalValue._UIParent.GetComponent<Canvas>().worldCamera, out wallEndPos);
    }

}
