/*
 * Keeps a set of 2D polygons keyed by string id, each stored as an ordered point list, and drives
 * the on-screen distance and length editors drawn over them; the id "outStruck" is the outer
 * frame. AddStruck splits each polygon into Line records, which are index pairs into that
 * polygon's list in m_PointData, so lines and points must stay in step. After every change,
 * ReCalculateLineInfo rebuilds one input field per inner line that faces an exactly parallel line
 * along its perpendicular. SelectStruck adds per-edge length controllers. Edits from either
 * controller come back through the InputFieldEndEdit overloads, which validate offsets, move
 * geometry through the view's scene manager and rebuild. UpdateUIPos repositions the UI only when
 * the camera has changed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 房型图 2d绘制 功能
/// </summary>
public class Draw2DManager : Singleton<Draw2DManager>
{
    /// <summary>
    /// 棚域id对应点数据集合
    /// </summary>
    private Dictionary<string, List<Vector2>> m_PointData;

    /// <summary>
    /// 所有棚域的边集合
    /// </summary>
    private List<Line> m_Lines;

    /// <summary>
    /// Distance editors between facing parallel lines. ReCalculateLineInfo destroys and recreates
    /// the whole list, so no entry survives a rebuild.
    /// </summary>
    private List<InputFieldController> m_InputFieldControllers;

    /// <summary>
    /// One length controller per edge of the selected polygon. SelectStruck creates them;
    /// DeSelectStruck, RemoveStruck and RemoveAllStruck destroy them.
    /// </summary>
    private List<LineLengthController> m_LineLenghtControllers;

    /// <summary>
    /// Id of the selected polygon, or null. CreateLineController reads it to decide which new input
    /// fields start visible. DeSelectStruck leaves it unchanged; only SelectStruck and
    /// RemoveAllStruck write it.
    /// </summary>
    private string currentSeletedStruckID;

    /// <summary>
    /// Camera snapshot compared in UpdateUIPos, so that UI repositioning is skipped while the
    /// current view's camera has not moved.
    /// </summary>
    private Vector3 m_CurrentScreenCameraPos;
    private Vector3 m_CurrentScreenCameraRota;

    private float m_CurrentScreenCameraOrthoGraphicSize;
    private bool m_CurrentScreenCameraIsOrthoGraphoic;

    private Line m_CurrentSelectedLine;

    /// <summary>
    /// Exists only after a polygon with id "outStruck" has been added, and is destroyed only by
    /// RemoveAllStruck.
    /// </summary>
    private DrawOutStruckUIController m_OutStruckController;

    /// <summary>
    /// Visibility applied to every controller in perspective view. It starts false, so the first
    /// orthographic pass through UpdateUIPos forces everything active.
    /// </summary>
    private bool m_IsControllerShow;
    /// <summary>
    /// 绘制管理器初始化
    /// </summary>
    protected override void Init()
    {
        currentSeletedStruckID = null;
        m_OutStruckController = null;
        m_PointData = new Dictionary<string, List<Vector2>>();
        m_Lines = new List<Line>();
        m_InputFieldControllers = new List<InputFieldController>();
        m_LineLenghtControllers = new List<LineLengthController>();
        // The snapshot is taken at initialisation, so the first UpdateUIPos call does work only if
        // the camera differs from its pose at this moment.
        m_CurrentScreenCameraPos = CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).transform.position;
        m_CurrentScreenCameraRota = CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).transform.eulerAngles;
        m_CurrentScreenCameraOrthoGraphicSize = CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).orthographicSize;
        m_CurrentScreenCameraIsOrthoGraphoic = CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).orthographic;
    }

    /// <summary>
    /// 增加一个棚域
    /// </summary>
    /// <param name="id">棚域index</param>
    /// <param name="pointData">顶点数据的顺序顶点集合</param>
    public void AddStruck(string id, List<Vector2> pointData)
    {
        //如果ID重复 就不增加了
        if (m_PointData.ContainsKey(id))
        {
            // A duplicate id is ignored and its stored points are not replaced. On the first add,
            // the caller's list object itself is stored, so later edits to that list change the
            // data here.
            return;
        }
        //增加棚域 到 点的集合
        m_PointData.Add(id, pointData);
        //创建并且增加 棚域所有lin对象到 线集合
        CreateLines(id, pointData);
        // The outer frame gets its own UI controller built from the shared line list. Its lines
        // never get their own input field, but they can be the target line of another polygon's
        // probe.
        if (id == "outStruck")
        {
            //创建外框controller
            m_OutStruckController = new DrawOutStruckUIController(m_Lines, pointData);
        }
        //重新计算lin的信息 生成线控制器
        ReCalculateLineInfo();
    }

    /// <summary>
    /// 移除棚域
    /// </summary>
    public void RemoveStruck(string id)
    {
        //先移除 点集合所有数据
        if (m_PointData.ContainsKey(id))
        {
            // Removing an unknown id is harmless. The loops below then find nothing to remove, and
            // the rebuild still runs.
            m_PointData.Remove(id);
        }
        //找到这些顶点对应的线集合
        List<Line> removeLines = new List<Line>();
        // Matches are collected first and removed afterwards, because removing from m_Lines while
        // indexing over it would skip elements.
        for (int i = 0; i < m_Lines.Count; i++)
        {
            if (m_Lines[i].strackIndex == id)
            {
                removeLines.Add(m_Lines[i]);
            }
        }
        //逐一移除
        for (int i = 0; i < removeLines.Count; i++)
        {
            m_Lines.Remove(removeLines[i]);
        }

        //找到 该棚域id所有的长度按钮 然后移除 销毁gameObject
        List<LineLengthController> removeLineLenghtControllers = new List<LineLengthController>();
        // Length controllers of other polygons are kept. Input fields are not filtered here
        // because ReCalculateLineInfo recreates them all.
        for (int i = 0, length = m_LineLenghtControllers.Count; i < length; i++)
        {
            if (m_LineLenghtControllers[i].GetStruckIndex == id)
            {
                m_LineLenghtControllers[i].DestroyController();
                removeLineLenghtControllers.Add(m_LineLenghtControllers[i]);
            }
        }
        //逐一移除
        for (int i = 0, length = removeLineLenghtControllers.Count; i < length; i++)
        {
            m_LineLenghtControllers.Remove(removeLineLenghtControllers[i]);
        }
        //重新计算线line 的信息以及生成线条的控制器InpueFiled
        ReCalculateLineInfo();
    }

    /// <summary>
    /// 移除所有棚域
    /// </summary>
    public void RemoveAllStruck()
    {
        // The outer frame controller is destroyed here only; RemoveStruck leaves it alone even for
        // "outStruck".
        if(m_OutStruckController!=null)
        {
            m_OutStruckController.Destroy();
            m_OutStruckController = null;
        }
        //清楚 点 线的集合
        m_PointData.Clear();
        m_Lines.Clear();
        //删除线长度按钮 以及线 输入长度的 并且清空集合
        for (int i = 0; i < m_LineLenghtControllers.Count; i++)
        {
            m_LineLenghtControllers[i].DestroyController();
            // Each controller is destroyed before the list is cleared, so its UI objects do not
            // outlive the list.
            m_LineLenghtControllers[i] = null;
        }
        m_LineLenghtControllers.Clear();

        for (int i = 0; i < m_InputFieldControllers.Count; i++)
        {
            m_InputFieldControllers[i].DestroyController();
            m_InputFieldControllers[i] = null;
        }
        m_InputFieldControllers.Clear();

        // Resetting the selection makes fields created later start hidden until SelectStruck runs
        // again.
        currentSeletedStruckID = null;
    }

    /// <summary>
    /// 更新UI位置 外部UI调用
    /// </summary>
    public void UpdateUIPos()
    {
        //如果 棚域外框领控器为空 或者屏幕位置和屏幕视角 没有变化 则不执行以下步骤
        if (m_OutStruckController == null)
        {
            return;
        }
        // Unity's Vector3 equality is approximate, while the size and projection-mode comparisons
        // are exact. Any change in size or mode therefore passes this check.
        if (   m_CurrentScreenCameraRota == CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).transform.eulerAngles 
            && m_CurrentScreenCameraPos == CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).transform.position
            && m_CurrentScreenCameraOrthoGraphicSize == CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).orthographicSize
            && m_CurrentScreenCameraIsOrthoGraphoic == CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).orthographic)
        {
            return;
        }
        // This tests the projection flag cached by the previous call, because the snapshot is only
        // refreshed below. In perspective every controller follows the off-screen test, which
        // overrides the per-selection visibility that CreateLineController set.
        if (!m_CurrentScreenCameraIsOrthoGraphoic && m_OutStruckController != null)
        {
            //判断PointDate 对应屏幕范围是否在屏幕内
            m_IsControllerShow = !IsPointDataOffScreen;
            m_OutStruckController.Active = m_IsControllerShow;
            for (int i = 0, length = m_InputFieldControllers.Count; i < length; i++)
            {
                m_InputFieldControllers[i].Active = m_IsControllerShow;
            }
            for (int i = 0, length = m_LineLenghtControllers.Count; i < length; i++)
            {
                m_LineLenghtControllers[i].Active = m_IsControllerShow;
            }
        }
        else
        {
            //重置为显示
            if (!m_IsControllerShow)
            {
                // In orthographic view the controllers are shown again only if a perspective pass
                // had hidden them.
                m_IsControllerShow = true;
                m_OutStruckController.Active = m_IsControllerShow;
                for (int i = 0, length = m_InputFieldControllers.Count; i < length; i++)
                {
                    m_InputFieldControllers[i].Active = m_IsControllerShow;
                }
                for (int i = 0, length = m_LineLenghtControllers.Count; i < length; i++)
                {
                    m_LineLenghtControllers[i].Active = m_IsControllerShow;
                }
            }
        }

        // The snapshot is refreshed after the visibility decision, so the next call compares
        // against this frame's camera.
        m_CurrentScreenCameraRota = CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).transform.eulerAngles;
        m_CurrentScreenCameraPos = CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).transform.position;
        m_CurrentScreenCameraOrthoGraphicSize = CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).orthographicSize;
        m_CurrentScreenCameraIsOrthoGraphoic = CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).orthographic;
        // Hidden controllers are not repositioned, which saves screen projection while nothing is
        // visible.
        if (m_IsControllerShow)
        {
            for (int i = 0; i < m_LineLenghtControllers.Count; i++)
            {
                m_LineLenghtControllers[i].RefreshUIPos();
            }
            for (int i = 0; i < m_InputFieldControllers.Count; i++)
            {
                m_InputFieldControllers[i].RefreshUIPos();
            }
        }
        // The outer frame is redrawn whenever the camera changed, whatever the visibility flag
        // says.
        if (m_OutStruckController != null)
        {
            m_OutStruckController.Draw();
        }
    }

    /// <summary>
    /// 获取点数据集
    /// </summary>
    public Dictionary<string, List<Vector2>> GetPointsData { get { return m_PointData; } }

    //
    //选中对应id的棚域 Toast上的数据跳转到新建棚域界面调用
    //
    public void SelectStruck(string struckId)
    {
        // Adds one length controller per line of the polygon, passing the line's start and end
        // point indices. With a four-point polygon this yields four controllers. Existing
        // controllers are not cleared first.
        for (int i = 0, length = m_Lines.Count; i < length; i++)
        {
            if (struckId == m_Lines[i].strackIndex)
            {
                int startIndex = m_Lines[i].lineStartIndex;
                int endIndex = m_Lines[i].lineEndIndex;
                AddLengthBtnController(m_PointData[struckId][startIndex], m_PointData[struckId][endIndex], struckId, startIndex, endIndex);

            }
        }
        // Shows every input field that has either end on the selected polygon, including fields
        // shared with a neighbouring polygon or the outer frame.
        for (int i = 0, length = m_InputFieldControllers.Count; i < length; i++)
        {
            if (m_InputFieldControllers[i].GetLineA.strackIndex == struckId || m_InputFieldControllers[i].GetLineB.strackIndex == struckId)
            {
                m_InputFieldControllers[i].Active = true;
            }
        }
        // Stored after the controllers are built, so fields created by later rebuilds are shown
        // only when they touch this id.
        currentSeletedStruckID = struckId;
    }

    //
    //对应棚域被反选
    //
    public void DeSelectStruck()
    {
        // Destroys every length controller whatever its polygon, since only one polygon's set is
        // expected to exist at a time.
        if (m_LineLenghtControllers.Count > 0)
        {
            int count = m_LineLenghtControllers.Count;
            for (int i = 0; i < count; i++)
            {
                m_LineLenghtControllers[i].DestroyController();
            }
            m_LineLenghtControllers.RemoveRange(0, count);
        }
        for (int i = 0, length = m_InputFieldControllers.Count; i < length; i++)
        {
            if (m_InputFieldControllers[i].Active)
            {
                m_InputFieldControllers[i].Active = false;
            }
        }
    }

    /// <summary>
    /// 增加 线长度按钮控制器
    /// </summary>
    private void AddLengthBtnController(Vector2 start, Vector2 End, string struckIndex, int startPointIndex, int endPointIndex)
    {
        // The callback is resolved to the five-parameter InputFieldEndEdit by delegate signature,
        // so length edits take the path that moves both neighbouring lines.
        LineLengthController lineLengthController = new LineLengthController(start, End, struckIndex, startPointIndex, endPointIndex, InputFieldEndEdit);
        m_LineLenghtControllers.Add(lineLengthController);
    }
    /// <summary>
    /// 创建增加  棚域点集合对应的line集合
    /// </summary>
    private void CreateLines(string id, List<Vector2> pointData)
    {
        // Edges are always emitted in one rotational sense. For four points, counter-clockwise
        // input gives (0,1),(1,2),(2,3),(3,0), and clockwise input gives (1,0),(2,1),(3,2),(0,3).
        // The left normal (-y,x) of start→end therefore sits on the same side of the interior for
        // every polygon.
        bool isCW = MyMathf.IsCW(pointData.ToArray());
        for (int i = 0, length = pointData.Count; i < length; i++)
        {
            Line line = new Line();
            if (isCW)
            {
                // The modulo closes the ring: with length 4, i = 3 pairs with point 0.
                line.lineStartIndex = (i + 1) % length;
                line.lineEndIndex = i;
            }
            else
            {
                line.lineStartIndex = i;
                line.lineEndIndex = (i + 1) % length;
            }
            line.strackIndex = id;
            m_Lines.Add(line);
        }
    }

    /// <summary>
    /// 重新计算 线的相关信息 （嚷阿光信息）
    /// </summary>
    private void ReCalculateLineInfo()
    {
        //清楚所有线条上的InputField控制器
        if (m_InputFieldControllers.Count > 0)
        {
            // All input fields are discarded and rebuilt from the current points. Any UI state
            // held by a field is lost on every edit or drag.
            for (int i = 0; i < m_InputFieldControllers.Count; i++)
            {
                m_InputFieldControllers[i].DestroyController();
                m_InputFieldControllers[i] = null;
            }
            m_InputFieldControllers.Clear();
        }

        // Cost is quadratic in the total number of lines across all polygons, because each inner
        // line is tested against every other line.
        for (int i = 0, lineCount = m_Lines.Count; i < lineCount; i++)
        {
            // Only non-frame lines start a probe, so the frame never owns an input field.
            if (m_Lines[i].strackIndex != "outStruck")
            {
                //获取当前线方向向里的方向向量
                Vector2 normalzeA = m_PointData[m_Lines[i].strackIndex][m_Lines[i].lineEndIndex] - m_PointData[m_Lines[i].strackIndex][m_Lines[i].lineStartIndex];
                //获取 该线的中心点
                Vector2 centerA = (m_PointData[m_Lines[i].strackIndex][m_Lines[i].lineEndIndex] + m_PointData[m_Lines[i].strackIndex][m_Lines[i].lineStartIndex]) / 2;
                //获取 方向向量并且做移动 得到垂点 分别遍历所有线 与该线的相交性
                Vector2 afterOffset =centerA+ new Vector2(- normalzeA.y, normalzeA.x).normalized * 100;

                //获取相交顶点信息集合
                List<CrossInfo> crossInfos = new List<CrossInfo>();

                // The probe is a segment 100 units long from the midpoint along the left normal.
                // For a line (0,0)→(10,0), the normal (0,10) normalises to (0,1), so the probe
                // runs from (5,0) to (5,100). Lines further than 100 units away are never found.
                for (int j = 0; j < lineCount; j++)
                {
                    if (i != j)
                    {
                        // Line j is passed end-first. Segment intersection does not depend on
                        // endpoint order, so the result is the same.
                        bool isCross = MyMathf.LineSegmentIsCross(centerA, afterOffset, m_PointData[m_Lines[j].strackIndex][m_Lines[j].lineEndIndex], m_PointData[m_Lines[j].strackIndex][m_Lines[j].lineStartIndex]);
                        if (isCross)
                        {
                            // The crossing point and its distance from the midpoint are kept so
                            // that the nearest hit can be chosen and the field placed between the
                            // two lines.
                            Vector2 crossPoint = MyMathf.LineSegmentCrossPoint(centerA, afterOffset, m_PointData[m_Lines[j].strackIndex][m_Lines[j].lineEndIndex], m_PointData[m_Lines[j].strackIndex][m_Lines[j].lineStartIndex]);
                            CrossInfo temp = new CrossInfo() { lineBCross = crossPoint, lineA = m_Lines[i], lineB = m_Lines[j],distance= Vector2.Distance(centerA,crossPoint ),lineACenter= centerA};
                            crossInfos.Add(temp);

                        }
                        else
                        {
                            // When the probe misses, the two edges are checked for collinear
                            // overlap. Edges shared or overlapped between polygons are then
                            // recorded with distance 0.
                            var state = MyMathf.CollinearLineSegment(m_PointData[m_Lines[i].strackIndex][m_Lines[i].lineEndIndex],
                                m_PointData[m_Lines[i].strackIndex][m_Lines[i].lineStartIndex], m_PointData[m_Lines[j].strackIndex][m_Lines[j].lineEndIndex], m_PointData[m_Lines[j].strackIndex][m_Lines[j].lineStartIndex]);
                            switch (state)
                            {
                                // A non-overlapping collinear result and a plain crossing add
                                // nothing, because only the probe's own crossings count here.
                                case MyMathf.LineSegmentState.none:
                                    break;
                                case MyMathf.LineSegmentState.corss:
                                    break;
                                case MyMathf.LineSegmentState.contain:
                                case MyMathf.LineSegmentState.same:

                                    // Distance 0 makes this entry win the nearest search below,
                                    // which then suppresses the field for line i.
                                    CrossInfo temp = new CrossInfo() { lineBCross = centerA, lineA = m_Lines[i], lineB = m_Lines[j],distance=0, lineACenter= centerA };
                                    crossInfos.Add(temp);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }

                //对相交的集合 根据距离进行排序 获取最近的信息
                for (int j = 1; j < crossInfos.Count; j++)
                {
                    // A single pass that keeps the minimum in slot 0 rather than a full sort. Ties
                    // go to the later entry: distances [30, 12, 12] leave the third entry in slot
                    // 0.
                    CrossInfo crossMaxInfo = crossInfos[0];
                    if (crossMaxInfo.distance >= crossInfos[j].distance)
                    {
                        crossInfos[0] = crossInfos[j];
                    }
                }

                //只为平行的相对线条生成输入框 过滤掉相邻线条产生的交点
                if (crossInfos.Count>0)
                {
                    // Zero distance means overlap or a probe starting on another line, and no
                    // field is made in that case.
                    if (crossInfos[0].distance!=0)
                    {
                        // Both direction vectors come from the stored points. lineB may belong to
                        // another polygon or to the frame, so each vector uses its own line's id.
                        Vector2 vec1 = m_PointData[crossInfos[0].lineA.strackIndex][crossInfos[0].lineA.lineEndIndex] - m_PointData[crossInfos[0].lineA.strackIndex][crossInfos[0].lineA.lineStartIndex];
                        Vector2 vec2 = m_PointData[crossInfos[0].lineB.strackIndex][crossInfos[0].lineB.lineEndIndex] - m_PointData[crossInfos[0].lineB.strackIndex][crossInfos[0].lineB.lineStartIndex];

                        // A zero cross product means parallel, tested exactly on floats. (10,0)
                        // against (-8,0) gives 10·0 − (−8)·0 = 0, so it qualifies. Slightly skewed
                        // edges get no field, and a perpendicular neighbour hit near a corner is
                        // filtered out.
                        bool crossCurrentingLineFromBeforeOrAfter = vec1.x * vec2.y - vec2.x * vec1.y == 0 ? true : false;
                        if (crossCurrentingLineFromBeforeOrAfter)
                        {
                            //生产输入框
                            CreateLineController(crossInfos[0]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 生成线条上的控制器
    /// </summary>
    private void CreateLineController(CrossInfo info)
    {
        //判断是否包括相同的InputField 对应的值 如果包含则不在生成
        for (int i = 0; i < m_InputFieldControllers.Count; i++)
        {
            // Two fields are duplicates when both lines match by polygon id and start index in
            // either order. CreateLines gives each line of a polygon a distinct start index, so
            // the pair (id, start) identifies a line.
            if ((info.lineA.strackIndex == m_InputFieldControllers[i].GetLineA.strackIndex && info.lineA.lineStartIndex == m_InputFieldControllers[i].GetLineA.lineStartIndex)
                && (info.lineB.strackIndex == m_InputFieldControllers[i].GetLineB.strackIndex && info.lineB.lineStartIndex == m_InputFieldControllers[i].GetLineB.lineStartIndex))
            {
                return;
            }
            else if (info.lineB.strackIndex==m_InputFieldControllers[i].GetLineA.strackIndex&& info.lineB.lineStartIndex == m_InputFieldControllers[i].GetLineA.lineStartIndex
               && info.lineA.strackIndex == m_InputFieldControllers[i].GetLineB.strackIndex && info.lineA.lineStartIndex == m_InputFieldControllers[i].GetLineB.lineStartIndex)
            {
                return;
            }
        }

        InputFieldController controller = new InputFieldController(info.lineACenter, info.lineBCross, info.distance, info.lineA, info.lineB, InputFieldEndEdit);
        // New fields are visible only while a polygon is selected and one of their lines belongs
        // to it.
        if (currentSeletedStruckID != null)
        {
            if (info.lineA.strackIndex != currentSeletedStruckID && info.lineB.strackIndex != currentSeletedStruckID)
            {
                controller.Active = false;
            }
        }
        else
        {
            controller.Active = false;
        }
        m_InputFieldControllers.Add(controller);
    }

    /// <summary>
    /// 相邻线 长度输入框（红色InputField）
    /// </summary>
    private void InputFieldEndEdit(Line lineA, Line lineB, Vector2 inputFieldPos, float offset)
    {
        //判断是第几层摄像机 不同UI 获取不同的更新渠道 排铺和货物不一样
        //获取排铺已选中的线 并且移动 如果输入的是负数 就换另外一条线过来
        if (CameraControl.Instance.CurrentView == CameraView.PavingView)
        {

            // Picks which line moves, in this order: line A's whole polygon selected, line B's, a
            // vertex at line A's end index, then one at line B's. Only the first match moves, and
            // its offset is applied in full.
            if (Singleton<PavingGenerator>.Instance.SelectCheck(lineA.strackIndex))
            {
                Moving(lineA, inputFieldPos, offset);
            }
            else if (Singleton<PavingGenerator>.Instance.SelectCheck(lineB.strackIndex))
            {
                Moving(lineB, inputFieldPos, offset);
            }
            else if (Singleton<PavingGenerator>.Instance.SelectCheck(lineA.strackIndex, lineA.lineEndIndex))
            {
                Moving(lineA, inputFieldPos, offset, true);
            }
            else if (Singleton<PavingGenerator>.Instance.SelectCheck(lineB.strackIndex, lineB.lineEndIndex))
            {
                Moving(lineB, inputFieldPos, offset, true);
            }
            else
            {
                // With nothing selected, a frame line stays fixed and the other line moves with
                // its vertex flag set. Two inner lines instead share the offset equally.
                if (lineA.strackIndex == "outStruck")
                {
                    Moving(lineB, inputFieldPos, offset, true);
                }
                else if (lineB.strackIndex == "outStruck")
                {
                    Moving(lineA, inputFieldPos, offset, true);
                }
                else
                {
                    Moving(lineA, lineB, inputFieldPos, offset);
                }
            }
        }
        //货物和 排铺相反 恶心 一个是line的start的index另外一个是line的end的index
        if (CameraControl.Instance.CurrentView == CameraView.GoodsView)
        {
            // CurrentView holds one value, so at most one of the two view blocks runs. The rebuild
            // after them runs even in other views.
            if (Singleton<BuiderModelManager>.Instance.SelectCheck(lineA.strackIndex))
            {
                Moving(lineA, inputFieldPos, offset);
            }
            else if (Singleton<BuiderModelManager>.Instance.SelectCheck(lineB.strackIndex))
            {
                Moving(lineB, inputFieldPos, offset);
            }
            else if (Singleton<BuiderModelManager>.Instance.SelectCheck(lineA.strackIndex, lineA.lineStartIndex))
            {
                Moving(lineA, inputFieldPos, offset, true);
            }
            else if (Singleton<BuiderModelManager>.Instance.SelectCheck(lineB.strackIndex, lineB.lineStartIndex))
            {
                Moving(lineB, inputFieldPos, offset, true);
            }
            else
            {
                if (lineA.strackIndex == "outStruck")
                {
                    Moving(lineB, inputFieldPos, offset, true);
                }
                else if (lineB.strackIndex == "outStruck")
                {
                    Moving(lineA, inputFieldPos, offset, true);
                }
                else
                {
                    Moving(lineA, lineB, inputFieldPos, offset);
                }
            }
        }
        //重新计算线的信息
        ReCalculateLineInfo();
    }

    /// <summary>
    /// 线长度控制器输入框输入信息 结束编辑
    /// </summary>
    /// <param name="struckId"></param>
    /// <param name="startIndex"></param>
    /// <param name="endIndex"></param>
    /// <param name="offset"></param>
    /// <param name="distance"></param>
    private void InputFieldEndEdit(string struckId, int startIndex, int endIndex, float offset, float distance)
    {
        // Handles a length edit on one edge. It finds the previous edge (lineA, ending at
        // startIndex) and the next edge (lineB, starting at endIndex). For lines
        // (0,1),(1,2),(2,3),(3,0), editing edge 1→2 selects lineA = (0,1) and lineB = (2,3).
        Vector2 start = m_PointData[struckId][startIndex];
        Vector2 End = m_PointData[struckId][endIndex];
        Vector2 center = (start + End) / 2;
        Line lineA = new Line();
        Line lineB = new Line();
        for (int i = 0, length = m_Lines.Count; i < length; i++)
        {
            if (m_Lines[i].strackIndex == struckId)
            {
                //找相邻线
                if (m_Lines[i].lineEndIndex == startIndex)
                {
                    lineA = m_Lines[i];
                }
                if (m_Lines[i].lineStartIndex == endIndex)
                {
                    lineB = m_Lines[i];
                }
            }
        }
        // Both neighbours are validated with the two-argument check before either moves. A
        // rejection therefore leaves the polygon untouched; an offset of 4 is checked as 2 per
        // side.
        if(!IsOffsetValid(lineA, offset / 2))
        {
            return;
        }
        if (!IsOffsetValid(lineB, offset / 2))
        {
            return;
        }
        // The last argument skips the three-argument check inside Moving, since validation already
        // ran above. The true vertex flag moves the line together with its vertex.
        Moving(lineA, center, offset / 2, true, true);
        Moving(lineB, center, offset / 2, true, true);
        ReCalculateLineInfo();
    }

    /// <summary>
    /// 移动线后 重置相关长度按钮的位置
    /// </summary>
    private void ReSetBtnPos(string struckIndex)
    {
        //重新设置 包含该棚域id的长度按钮的 开始和 结束的位置
        for (int i = 0; i < m_LineLenghtControllers.Count; i++)
        {
            // Only this polygon's length controllers are reset. Their stored point indices are
            // read again from the updated points, so the buttons follow the moved vertices.
            if (m_LineLenghtControllers[i].GetStruckIndex == struckIndex)
            {
                m_LineLenghtControllers[i].SetStartPointPos(m_PointData[struckIndex][m_LineLenghtControllers[i].GetStartPointIndex]);
                m_LineLenghtControllers[i].SetEndPointPos(m_PointData[struckIndex][m_LineLenghtControllers[i].GetEndPointIndex]);
                m_LineLenghtControllers[i].RefreshUIPos();//刷新位置
            }
        }
    }

    /// <summary>
    /// 线条移动 更新界面上的位置
    /// </summary>
    /// <param name="line">线的信息（棚域id 开始和结束顶点坐标) </param>
    /// <param name="inputFieldPos">输入框的位置</param>
    /// <param name="offset">输入长度和当前长度的差值</param>
    /// <param name="isMovingLine">线移动的时候是否带顶点</param>
    /// <param name="isMovingLineOfSelectedStruck">是否跳过偏移验证</param>
    private void Moving(Line line, Vector2 inputFieldPos,float offset, bool isMovingLine=false, bool isMovingLineOfSelectedStruck=false)
    {
        // Offsets are checked against the input field's side unless the caller already validated
        // them. A rejected offset returns with no move; the caller still rebuilds.
        if (!isMovingLineOfSelectedStruck && !IsOffsetValid(line, offset, inputFieldPos))
        {
            return;
        }
        Vector2 offsetVec = CalculateOffset(line, inputFieldPos, offset);
        MovingLine(line, offsetVec, isMovingLine);
    }
    private void Moving(Line lineA, Line lineB, Vector2 inputFieldPos, float offset)
    {
        // Both halves are checked before moving, so a polygon is never left with only one side
        // shifted.
        bool lineACheck = IsOffsetValid(lineA, offset / 2, inputFieldPos);
        bool lineBCheck = IsOffsetValid(lineB, offset / 2, inputFieldPos);
        if (!lineACheck||!lineBCheck)
        {
            return;
        }
        Vector2 offsetVecA = CalculateOffset(lineA, inputFieldPos, offset /2);
        Vector2 offsetVecB = CalculateOffset(lineB, inputFieldPos, offset / 2);
        MovingLine(lineA, offsetVecA);
        MovingLine(lineB, offsetVecB);
    }
    private void MovingLine(Line line, Vector2 offsetVec, bool isMovingLine=false)
    {
        // -1 tells the scene manager not to move a specific vertex. Otherwise it receives the
        // vertex index belonging to the current view.
        if (CameraControl.Instance.CurrentView == CameraView.GoodsView)
        {
            Singleton<BuiderModelManager>.Instance.AreaMove(line.strackIndex, offsetVec, isMovingLine ? line.lineStartIndex : -1);
        }
        if (CameraControl.Instance.CurrentView == CameraView.PavingView)
        {
            //主要是Y轴 90度和270的时候 UI移动调用的函数不一样
            if (CameraControl.Instance.GetCamera(CameraView.PavingView).transform.localEulerAngles.y == 90 || CameraControl.Instance.GetCamera(CameraView.PavingView).transform.localEulerAngles.y == 270)
            {
                // localEulerAngles.y is compared exactly against 90 and 270, so a camera only near
                // those angles takes the end-index branch.
                Singleton<PavingAreaManager>.Instance.MoveUI(line.strackIndex, offsetVec,isMovingLine?line.lineStartIndex:-1);
            }
            else
            {
                Singleton<PavingAreaManager>.Instance.MoveUI(line.strackIndex, offsetVec,isMovingLine ? line.lineEndIndex : -1);
            }
        }
        // Length buttons are re-placed after every single move; the callers' rebuild then
        // recreates the input fields.
        ReSetBtnPos(line.strackIndex);//重置线长度按钮位置
    }

    /// <summary>
    /// 计算  offset(偏移向量)
    /// </summary>
    private Vector2 CalculateOffset(Line line, Vector2 inputFieldPos, float offset)
    {
        //获取足够的数据 当前线的顶点数据 方向向量
        Vector2 current = m_PointData[line.strackIndex][line.lineStartIndex];
        // Turns a scalar offset into a vector perpendicular to the line, on the side chosen by
        // where the input field lies. For (0,0)→(10,0) with offset 3 the result is (0,3) or
        // (0,-3).
        Vector2 end = m_PointData[line.strackIndex][line.lineEndIndex];
        Vector2 normalzeA = m_PointData[line.strackIndex][line.lineEndIndex] - m_PointData[line.strackIndex][line.lineStartIndex];
        Vector2 nerVectorFN;//向外的方向向量
        //根据inputFieldPos相对于线的左右侧 得到对应向内的方向向量 * -1 得到向外的方向向量
        if (MyMathf.PointLeftSideLine(end, current, inputFieldPos))
        {
            nerVectorFN = new Vector2(-normalzeA.y, normalzeA.x);
        }
        else
        {
            nerVectorFN = new Vector2(normalzeA.y, -normalzeA.x);
        }
        return offset * nerVectorFN.normalized;
    }

    /// <summary>
    /// 验证误差是否有效
    /// </summary>
    /// <param name="line"></param>
    /// <param name="offset"></param>
    /// <param name="inputFieldPos"></param>
    /// <returns></returns>
    private bool IsOffsetValid(Line line, float offset, Vector2 inputFieldPos)
    {
        //负数和正数验证不一样 正数判断相邻棚域是否结合，负数判断是否与包含该线的棚域的其他的线相交
        if (offset > 0)
        {
            //遍历 线信息集合 根据相关的条件获取 从容和 当前线闲相邻的两条相关线 （正数有集合信息）
            List<Line> filterLines = new List<Line>();
            // Keeps lines of the same polygon that share no endpoint with this line, which
            // excludes the line itself and its two neighbours. In a square only the opposite edge
            // remains.
            for (int i = 0; i < m_Lines.Count; i++)
            {
                if (m_Lines[i].strackIndex == line.strackIndex)
                {
                    if (m_Lines[i].lineStartIndex != line.lineStartIndex)
                    {
                        if (m_Lines[i].lineStartIndex != line.lineEndIndex)
                        {
                            if (m_Lines[i].lineEndIndex != line.lineStartIndex)
                            {
                                if (m_Lines[i].lineEndIndex != line.lineEndIndex)
                                {
                                    filterLines.Add(m_Lines[i]);
                                }
                            }
                        }
                    }
                }
            }

            //获取查询到的线的  对应的顶点数据 找到和当前线相距最近的一条
            Vector2 currentLineCenter = (m_PointData[line.strackIndex][line.lineStartIndex] + m_PointData[line.strackIndex][line.lineEndIndex]) / 2;

            // Slot 0 ends as the non-adjacent line whose midpoint is nearest this line's midpoint.
            // Its centre is recomputed each pass because slot 0 may have changed.
            if (filterLines.Count > 1)
            {
                for (int i = 1; i < filterLines.Count; i++)
                {
                    Vector2 firstLinCenter = (m_PointData[line.strackIndex][filterLines[0].lineStartIndex] + m_PointData[line.strackIndex][filterLines[0].lineEndIndex]) / 2;
                    Vector2 secondLineCenter = (m_PointData[line.strackIndex][filterLines[i].lineStartIndex] + m_PointData[line.strackIndex][filterLines[i].lineEndIndex]) / 2;
                    float firstDistance = Vector2.Distance(currentLineCenter, firstLinCenter);
                    float secondDistance = Vector2.Distance(currentLineCenter, secondLineCenter);
                    if (secondDistance < firstDistance)
                    {
                        filterLines[0] = filterLines[i];
                    }
                }
            }
            if (filterLines.Count > 0)
            {
                //获取两条线的中心点 计算两个中心点的距离 和偏移量进行比较（无符号 负数就是距离）
                Vector2 filterLineCenter = (m_PointData[filterLines[0].strackIndex][filterLines[0].lineStartIndex] + m_PointData[filterLines[0].strackIndex][filterLines[0].lineEndIndex]) / 2;
                float distance = Vector2.Distance(currentLineCenter, filterLineCenter);
                // A positive offset must stay below that midpoint distance. In a 10-unit square
                // the opposite edge is 10 away, so 10 is rejected and 9.9 passes.
                if (offset >= distance)
                {
                    HTTPEvents.InfoTipsHandle(InfoStr.The_Input_Value_Exceeds_The_Maximum_Limit);//超出限制范围值
                    return false;
                }

            }
        }
        // The line is shifted by offset along the chosen normal, which means against it for a
        // negative offset. The shifted segment must not cross any line of another inner polygon.
        // An offset of exactly 0 passes both branches.
        if (offset < 0)
        {
            //两个条线的偏移后顶点  根据inputFieldPos的位置判断 获取对应正确的方向向量 再次算出新的顶点 验证偏移后的线是否会与当前包含该线的棚域的其他的线段相交
            Vector2 current = m_PointData[line.strackIndex][line.lineStartIndex];
            Vector2 end = m_PointData[line.strackIndex][line.lineEndIndex];
            Vector2 normalzeA = m_PointData[line.strackIndex][line.lineEndIndex] - m_PointData[line.strackIndex][line.lineStartIndex];
            Vector2 nerVectorFN;//向外的方向向量
            //根据inputFieldPos相对于线的左右侧 得到对应向内的方向向量 * -1 得到向外的方向向量
            if (MyMathf.PointLeftSideLine(end, current, inputFieldPos))
            {
                nerVectorFN = new Vector2(-normalzeA.y, normalzeA.x);
            }
            else
            {
                nerVectorFN = new Vector2(normalzeA.y, -normalzeA.x);
            }

            current = current + offset * nerVectorFN.normalized;
            end =end + offset * nerVectorFN.normalized;


            //获取外线段 对应的顶点集合 线段集合
            List<Line> outStruckLines = new List<Line>();
            for (int i = 0; i < m_Lines.Count; i++)
            {
                // Excludes the frame and the moving line's own polygon; only collisions with other
                // inner polygons block a negative move.
                if (m_Lines[i].strackIndex != "outStruck"&&m_Lines[i].strackIndex!=line.strackIndex)
                {
                    outStruckLines.Add(m_Lines[i]);
                }
            }

            //判断两条线段是否相交
            for (int i = 0, length = outStruckLines.Count; i < length; i++)
            {
                 // Each candidate edge is read from its own polygon's point list through its
                 // stored indices.
                 Vector2 A =m_PointData[outStruckLines[i].strackIndex][outStruckLines[i].lineStartIndex];
                 Vector2 B = m_PointData[outStruckLines[i].strackIndex][outStruckLines[i].lineEndIndex];
                if (MyMathf.LineSegmentIsCross(current,  end ,  A, B))
                {
                    HTTPEvents.InfoTipsHandle(InfoStr.The_Input_Value_Exceeds_The_Maximum_Limit);//超出限制范围值
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// 验证误差是否有效
    /// </summary>
    /// <param name="line"></param>
    /// <param name="offset"></param>
    /// <returns></returns>
    private bool IsOffsetValid(Line line,  float offset)
    {
        //超出当前棚域 取这条线 向量左侧（set++）的线的 中心点判断是否超出棚域和 与其他棚域顶点相交(offset+center) 包括最外层是否超出外框
        if ( offset > 0)
        {
            //获取当前线的两个顶点  和下一条线的方向向量（偏移后的顶点判断）
            Vector2 A = m_PointData[line.strackIndex][line.lineStartIndex];
            // For a positive offset, both endpoints move along the left normal (-y,x). Both must
            // stay inside the frame, neither may enter another inner polygon, and the reshaped
            // polygon must contain no vertex of another polygon. Zero or negative offsets return
            // true without checks. The frame's points must already be stored under "outStruck".
            Vector2 B = m_PointData[line.strackIndex][line.lineEndIndex];
            Vector2 normalzeB = B - A;
            normalzeB = new Vector2(-normalzeB.y, normalzeB.x);
            A = A + normalzeB.normalized * offset;
            // Normalising twice gives the same unit vector as once, so A and B shift by the same
            // amount.
            B = B + normalzeB.normalized.normalized * offset;

            //判断顶点是否超出外框
            if (!MyMathf.PointInPolygon(A, m_PointData["outStruck"].ToArray()) || !MyMathf.PointInPolygon(B, m_PointData["outStruck"].ToArray()))
            {
                //超出外框
                HTTPEvents.InfoTipsHandle(InfoStr.Beyond_The_Frame);
                return false;
            }
            //判断是否在其他棚域
            foreach (var item in m_Lines)
            {
                // The loop runs over lines, so each other polygon is tested once per edge it has.
                // The repeated tests give the same answer.
                if(item.strackIndex!="outStruck"&&item.strackIndex !=line.strackIndex)
                {
                    if (MyMathf.PointInPolygon(A, m_PointData[item.strackIndex].ToArray())|| MyMathf.PointInPolygon(B, m_PointData[item.strackIndex].ToArray()))
                    {
                        HTTPEvents.InfoTipsHandle(InfoStr.The_Input_Value_Exceeds_The_Maximum_Limit);//在其他棚域的范围内
                        return false;
                    }
                    //将偏移后的坐标 替换原始值 保证形成的 棚域形状不会变化
                    List<Vector2> vecs = new List<Vector2>();
                    // Builds the polygon's point list with the two shifted endpoints swapped in.
                    // This catches a move that swallows another polygon's corner even when neither
                    // moved endpoint lands inside it.
                    for (int i = 0, length = m_PointData[line.strackIndex].Count; i < length; i++)
                    {
                        if (i == line.lineStartIndex)
                        {
                            vecs.Add(A);
                        }
                        else if (i == line.lineEndIndex)
                        {
                            vecs.Add(B);
                        }
                        else
                        {
                            vecs.Add(m_PointData[line.strackIndex][i]);
                        }
                    }
                    for (int i = 0, length = m_PointData[item.strackIndex].Count; i < length; i++)
                    {
                        if (MyMathf.PointInPolygon(m_PointData[item.strackIndex][i], vecs.ToArray()))
                        {
                            HTTPEvents.InfoTipsHandle(InfoStr.The_Input_Value_Exceeds_The_Maximum_Limit);//包含其他棚域的顶点
                            return false;
                        }
                    }
                }
            }
        }
        return true;
    }
    /// <summary>
    /// 线上的按钮开始拖拽
    /// </summary>
    /// <param name="struckIndex"></param>
    public void LineBtnDrag(string struckIndex)
    {
        // Refreshes this polygon's button positions from the stored points, then rebuilds every
        // input field.
        ReSetBtnPos(struckIndex);
        ReCalculateLineInfo();
    }

    /// <summary>
    /// 棚域拖拽
    /// </summary>
    /// <param name="stuckIndex"></param>
    public void StruckDrag(string stuckIndex)
    {
        // Buttons of the dragged polygon are re-placed from the stored points. The rebuild
        // afterwards lets distance fields follow the drag.
        for (int i = 0, length = m_LineLenghtControllers.Count; i < length; i++)
        {
            if (m_LineLenghtControllers[i].GetStruckIndex == stuckIndex)
            {
                Vector2 start = m_PointData[stuckIndex][m_LineLenghtControllers[i].GetStartPointIndex];
                Vector2 end = m_PointData[stuckIndex][m_LineLenghtControllers[i].GetEndPointIndex];
                //设置对面控制器的 Btn位置
                m_LineLenghtControllers[i].SetBtnPos(start, end);
                m_LineLenghtControllers[i].RefreshUIPos();
            }
        }
        ReCalculateLineInfo();
    }
    /// <summary>
    /// 拖拽期间 不断更新 不然在对应棚域上删除和 创建按钮会将拖拽期间的数据覆盖 导致异常
    /// </summary>
    /// <param name="stuckIndex"></param>
    /// <param name="newVecs"></param>
    public void DragUpdeta(string stuckIndex, List<Vector2> newVecs)
    {
        // Unknown ids are ignored, so a drag update never adds a polygon.
        if (!m_PointData.ContainsKey(stuckIndex))
        {
            return;
        }
        // The caller's list replaces the stored one by reference, so the length and line indices
        // are expected to match the existing Line records.
        m_PointData[stuckIndex]=newVecs;
        StruckDrag(stuckIndex);
    }


    /// <summary>
    /// 根据点集合 判断是否有点在屏幕范围外
    /// </summary>
    private bool IsPointDataOffScreen
    {
        get
        {
            // Returns true as soon as any stored point, lifted to floor height, projects outside
            // the screen rectangle. A point exactly on the edge counts as on screen, and an empty
            // set gives false.
            foreach (var item in m_PointData)
            {
                for (int i = 0, length = item.Value.Count; i < length; i++)
                {
                    Vector3 vec3 = Helper.Vec2ToVec3(item.Value[i], HousePlanHelper.FloorHeight);
                    Vector2 vec2 = (Vector2)CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView).WorldToScreenPoint(vec3);
                    if (vec2.x > Screen.width || vec2.y > Screen.height || vec2.x < 0 || vec2.y < 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }


    /// <summary>
    /// 相交线相关信息结构体
    /// </summary>
    private struct CrossInfo
    {
        /// <summary>
        /// For a distance-0 entry this equals lineBCross, which marks a collinear overlap rather
        /// than a probe hit.
        /// </summary>
        public Vector2 lineACenter;
        /// <summary>
        /// LineB和LineA的相交点
        /// </summary>
        public Vector2 lineBCross;
        /// <summary>
        /// LineA中心点到相交点的距离
        /// </summary>
        public float distance;
        /// <summary>
        /// lineA is the line whose midpoint probe was cast; lineB is the line it hit or overlapped.
        /// </summary>
        public Line lineA;
        public Line lineB;
    }

}
