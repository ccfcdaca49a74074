/*
 * Draws an editable closed polygon on a UI canvas and lets the user drag its corners and sides.
 * RectMultiPointController turns screen points into local UI points and builds one EdgeController
 * per point. It links the edges to their neighbours as a ring. Each edge owns a line with a side
 * handle, plus the handle at its own end point. Dragging a handle makes the edge move its own
 * points first and then push the change into neighbouring edges, so the sides stay joined at the
 * corners. The move and select callbacks passed in are shared by every edge and fire from those
 * drags and hovers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Linq;
using System;

public class RectMultiPointController
{
    /// <summary>
    /// Edge k runs from point k to point k+1 with wrap-around, so the array order is the corner
    /// order of the shape.
    /// </summary>
    private EdgeController[] edges;
    private Transform transform;
    /// <summary>
    /// Container created by the constructor; every edge's line and end handle is parented to it,
    /// and all point coordinates kept by the edges are local to its RectTransform.
    /// </summary>
    private GameObject rectMultiPointView;

    /// <summary>
    /// 矩形型多边形
    /// </summary>
    /// <param name="screenPoints">屏幕坐标偏移量</param>
    /// <param name="UIParent">存放UI节点</param>
    /// <param name="ControllerMoveCallback">拖拽回调</param>
    public RectMultiPointController(Vector2[] screenPoints, Transform UIParent, Action ControllerMoveCallback = null, Action<float, bool> ControllerSelectCallBack = null)
    {
        rectMultiPointView = new GameObject("RectMultiPointView");
        rectMultiPointView.transform.SetParent(UIParent);
        rectMultiPointView.AddComponent<RectTransform>();
        rectMultiPointView.transform.localPosition = Vector3.zero;
        rectMultiPointView.transform.localScale = Vector3.one;
        transform = rectMultiPointView.transform;
        // The conversion needs the view already parented, zeroed and scaled, because points are
        // made local to its RectTransform. It writes into the caller's array, so after
        // construction the passed array holds UI-local points instead of screen points.
        ScreenPointToUIPoint(ref screenPoints);
        edges = new EdgeController[screenPoints.Length];
        // All edges are created before any Init call, because Init is handed references to
        // neighbouring edges that must already exist.
        for (int i = 0; i < edges.Length; i++)
        {
            edges[i] = new EdgeController();
            edges[i].SetIndex = i;
        }
        for (int i = 0; i < screenPoints.Length; i++)
        {
            Vector2 StartPoint = screenPoints[i];
            Vector2 EndPoint = screenPoints[(i + 1) % screenPoints.Length];
            // Naming follows the shared corners: the Last edge is the one after this edge in the
            // array, starting where this one ends; the Next edge is the one before it, ending
            // where this one starts. With four points, edge 0 (p0 to p1) gets edge 1 as Last and
            // edge 3 as Next.
            EdgeController LastEdgeController = edges[(i + 1) % screenPoints.Length];
            EdgeController NextEdgeController = edges[(screenPoints.Length + i - 1) % screenPoints.Length];

            edges[i].Init(LastEdgeController, NextEdgeController, StartPoint, EndPoint, rectMultiPointView.transform, ControllerMoveCallback, ControllerSelectCallBack);
        }
        // Init already places each line and end handle; this pass adds each line's rotation and
        // length.
        foreach (var item in edges)
        {
            item.RefreshUI();
        }
    }
    /// <summary>
    /// 获取矩形
    /// </summary>
    /// <returns></returns>
    public Vector2[] GetRectPoint()
    {
        // Corner k is read from the end handle of edge k-1 (edge n-1 for k=0), because edge k-1
        // ends where edge k starts. The result is in screen pixels, keeps the corner order of the
        // constructor input and reflects the handles after any drag, since it is projected from
        // their world positions through the canvas's world camera.
        List<Vector2> vector2s = new List<Vector2>();
        for (int i = 0; i < edges.Length; i++)
        {
            Vector3 vector3 = GlobalValue._UIParent.GetComponent<Canvas>().worldCamera.WorldToScreenPoint(edges[(edges.Length + i - 1) % edges.Length].endTransform.transform.position);
            vector2s.Add(new Vector2(vector3.x, vector3.y));
        }
        var array = vector2s.ToArray();
        return array;
    }

    /// <summary>
    /// Repositions every edge from a new set of screen points, which must have the same count as at
    /// construction because edges is indexed by the same i. Like the constructor, it overwrites the
    /// caller's array with UI-local points. Neighbour links are left as they are and no move
    /// callback fires.
    /// </summary>
    public void RefreshUI(Vector2[] screenPoints)
    {
        ScreenPointToUIPoint(ref screenPoints);
        for (int i = 0; i < screenPoints.Length; i++)
        {
            Vector2 StartPos = screenPoints[i];
            Vector2 EndPos = screenPoints[(i + 1) % screenPoints.Length];
            Vector2 CenterPos = (StartPos + EndPos) / 2;
            edges[i].StartPos = StartPos;
            edges[i].CenterPos = CenterPos;
            edges[i].EndPos = EndPos;
            edges[i].RefreshUI();
        }
    }

    /// <summary>
    /// Removes each edge's line (which also holds its side handle as a child) and its end handle,
    /// then the container. After this, edges is null, so any later call that reads edges throws a
    /// NullReferenceException.
    /// </summary>
    public void Destroy()
    {
        for (int i = 0, j = edges.Length; i < j; i++)
        {
            GameObject.Destroy(edges[i].centerTransform.gameObject);
            GameObject.Destroy(edges[i].endTransform.gameObject);
        }
        edges = null;
        GameObject.Destroy(rectMultiPointView);
        rectMultiPointView = null;
    }
    /// <summary>
    /// 屏幕坐标转换为UI坐标
    /// </summary>
    /// <param name="screenPoints"></param>
    private void ScreenPointToUIPoint(ref Vector2[] screenPoints)
    {
        // Converts each element in place through the canvas's world camera; the bool result of the
        // Unity call is not checked.
        for (int i = 0; i < screenPoints.Length; i++)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.GetComponent<RectTransform>(), screenPoints[i], GlobalValue._UIParent.GetComponent<Canvas>().worldCamera, out screenPoints[i]);
        }
    }
}
/// <summary>
/// 边控制器
/// </summary>
public class EdgeController
{
    /// <summary>
    /// 之前一个边的控制器
    /// </summary>
    private EdgeController LastEdgeController;
    /// <summary>
    /// 之后一个边的控制器
    /// </summary>
    private EdgeController NextEdgeController;
    /// <summary>
    /// 中间控制器变换
    /// </summary>
    public RectTransform centerTransform;
    /// <summary>
    /// 终点控制器变换
    /// </summary>
    public RectTransform endTransform;
    /// <summary>
    /// 控制器点击回调
    /// </summary>
    private Action<float, bool> ControllerSelectCallBack;
    /// <summary>
    /// 控制器移动回调
    /// </summary>
    private Action ControllerMoveCallBack;
    /// <summary>
    /// 是否垂直
    /// </summary>
    private bool isOrtho;
    /// <summary>
    /// 是否匀速缩放
    /// </summary>
    private bool isUniformScale;
    /// <summary>
    /// 边控制器终点
    /// </summary>
    public Vector2 EndPos;
    /// <summary>
    /// 边控制器中点
    /// </summary>
    public Vector2 CenterPos;
    /// <summary>
    /// 边控制器起点
    /// </summary>
    public Vector2 StartPos;
    /// <summary>
    /// 拖拽时鼠标点
    /// </summary>
    private Vector2 hotSpot = Vector2.zero;
    /// <summary>
    /// 脚标
    /// </summary>
    public int SetIndex;
    /// <summary>
    /// 光标
    /// </summary>
    public Texture2D cursorTexture = null;
    private CursorMode cursorMode = CursorMode.Auto;
    /// <summary>
    /// 正在拖拽
    /// </summary>
    private bool isDraging = false;
    /// <summary>
    /// 边控制器
    /// </summary>
    public EdgeController() { }
    /// <summary>
    /// 边初始化
    /// </summary>
    /// <param name="m_LastEdgeController">之前的边控制器</param>
    /// <param name="m_NextEdgeController">之后的边控制器</param>
    /// <param name="m_StartPos">起点</param>
    /// <param name="m_EndPos">终点</param>
    public void Init(EdgeController m_LastEdgeController, EdgeController m_NextEdgeController, Vector2 m_StartPos, Vector2 m_EndPos, Transform UIParent, Action m_ControllerMoveCallBack, Action<float, bool> m_ControllerSelectCallBack, bool m_IsOrtho = true, bool m_IsUniformScale = true)
    {
        // Neighbours and geometry are stored first because the UI objects below are placed from
        // StartPos and EndPos.
        LastEdgeController = m_LastEdgeController;
        NextEdgeController = m_NextEdgeController;
        StartPos = m_StartPos;
        EndPos = m_EndPos;
        CenterPos = (m_StartPos + m_EndPos) / 2;
        // Both prefabs are loaded from Resources on every Init, so once per edge; if either is
        // missing, Resources.Load gives null and the Instantiate call that uses it throws.
        GameObject RectMultiLinePerfab = Resources.Load("Perfab/RectMultiLine") as GameObject;
        GameObject RectMultiPointPerfab = Resources.Load("Perfab/RectMultiPoint") as GameObject;
        centerTransform = UnityEngine.GameObject.Instantiate(RectMultiLinePerfab, UIParent).GetComponent<RectTransform>();
        centerTransform.anchoredPosition = (StartPos + EndPos) / 2;
        // The line image itself ignores raycasts, so pointer events on the side are received only
        // by the handle placed inside it.
        centerTransform.GetComponent<Image>().raycastTarget = false;
        // The side handle is a child of the line, so it moves and rotates with it whenever
        // RefreshUI changes the line.
        GameObject center_RectMultiPointItem = GameObject.Instantiate(RectMultiPointPerfab, centerTransform);
        AddTriggersListener(center_RectMultiPointItem, EventTriggerType.Drag, OnCenterPointButtonDrag);
        AddTriggersListener(center_RectMultiPointItem, EventTriggerType.PointerEnter, OnPointEnter);
        AddTriggersListener(center_RectMultiPointItem, EventTriggerType.PointerExit, OnPointExit);
        AddTriggersListener(center_RectMultiPointItem, EventTriggerType.EndDrag, OnPointEndDrag);
        center_RectMultiPointItem.name = "CenterImage";
        // Each edge creates only the handle at its end point. The handle at its start point is the
        // end handle of the Next edge, so every corner has exactly one handle.
        endTransform = UnityEngine.GameObject.Instantiate(RectMultiPointPerfab, UIParent).GetComponent<RectTransform>();
        endTransform.anchoredPosition = EndPos;
        AddTriggersListener(endTransform.gameObject, EventTriggerType.Drag, OnEndPointButtonDrag);
        AddTriggersListener(endTransform.gameObject, EventTriggerType.PointerEnter, OnPointEnter);
        AddTriggersListener(endTransform.gameObject, EventTriggerType.PointerExit, OnPointExit);
        AddTriggersListener(endTransform.gameObject, EventTriggerType.EndDrag, OnPointEndDrag);
        ControllerMoveCallBack = m_ControllerMoveCallBack;
        ControllerSelectCallBack = m_ControllerSelectCallBack;
        isOrtho = m_IsOrtho;
        isUniformScale = m_IsUniformScale;
        cursorTexture = Resources.Load<Texture2D>("Textures/Cursor_Drag");
    }

    /// <summary>
    /// Redraws from the stored points only, so callers must update StartPos, CenterPos and EndPos
    /// first. The line is turned by the signed angle from +x to the edge and stretched to the edge
    /// length at a fixed thickness of 4: an edge from (0,0) to (0,100) gives 90 degrees and a width
    /// of 100.
    /// </summary>
    public void RefreshUI()
    {
        endTransform.anchoredPosition = EndPos;
        centerTransform.anchoredPosition = CenterPos;
        float angle = Vector2.SignedAngle(new Vector2(1, 0), EndPos - StartPos);
        centerTransform.eulerAngles = new Vector3(0, 0, angle);
        centerTransform.GetComponent<RectTransform>().sizeDelta = new Vector3(Vector2.Distance(StartPos, EndPos), 4);
    }
    /// <summary>
    /// 点击终点回调
    /// </summary>
    /// <param name="data"></param>
    private void OnEndPointButtonDrag(GameObject data)
    {
        // isDraging stays set until OnPointEndDrag; it keeps OnPointExit from clearing the
        // selection when the pointer slips off the handle mid-drag.
        isDraging = true;
        // The mouse is converted into the same local space as the points, that of the container
        // holding the line.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(centerTransform.parent.GetComponent<RectTransform>(), Input.mousePosition, GlobalValue._UIParent.GetComponent<Canvas>().worldCamera, out Vector2 mouseVector2);
        if (isUniformScale)//是否缩放
        {
            // NextEdgeController.StartPos is the corner two places before the dragged one; with
            // four corners it is the opposite corner, so cross is the diagonal through the dragged
            // corner.
            Vector2 cross = EndPos - NextEdgeController.StartPos;
            Vector2 normalVector2;//法向量
            bool isLeft = MyMathf.PointLeftSideLine(NextEdgeController.StartPos, EndPos, mouseVector2);
            if (isLeft)
                normalVector2 = new Vector2(-cross.y, cross.x);
            else
                normalVector2 = new Vector2(cross.y, -cross.x);
            // The second point pair runs from the mouse along the diagonal's normal, so the
            // dragged corner is taken where that normal line meets the diagonal, and the corner
            // can only slide along the diagonal. Either normal sign gives the same line.
            mouseVector2 = MyMathf.LineCrossPoint(NextEdgeController.StartPos, EndPos, normalVector2.normalized + mouseVector2, mouseVector2);
        }
        // Order matters: SetEndPos moves this edge first. The Last edge then reads the new EndPos,
        // the edge after it reads the Last edge's shifted EndPos, and the Next edge reads this
        // edge's possibly shifted StartPos.
        SetEndPos(mouseVector2);
        SetLastEdgeControllerPos();
        SetLastLastEdgeControllerPos();
        SetNextEdgeControllerPos();
        // The callback fires once per drag event, after the touched edges have been redrawn.
        ControllerMoveCallBack?.Invoke();
    }
    /// <summary>
    /// 点击中间点回调
    /// </summary>
    /// <param name="data"></param>
    private void OnCenterPointButtonDrag(GameObject data)
    {
        isDraging = true;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(centerTransform.parent.GetComponent<RectTransform>(), Input.mousePosition, GlobalValue._UIParent.GetComponent<Canvas>().worldCamera, out Vector2 mouseVector2);
        // The edge slides only across its own direction; the neighbours just take the matching
        // corner, and the true flag keeps them from shifting their far ends.
        SetCenterPos(mouseVector2);
        LastEdgeController.SetStartPos(EndPos, true);
        NextEdgeController.SetEndPos(StartPos, true);
        ControllerMoveCallBack?.Invoke();
    }

    private void OnPointEnter(GameObject data)
    {
        float angle;
        // Handlers get the GameObject the trigger sits on (see AddTriggersListener), which is how
        // the end handle and the side handle are told apart here.
        if (data.Equals(endTransform.gameObject))
        {
            // LastEdgeController.LastEdgeController is two edges on, and its EndPos is the corner
            // three places after this edge's start. With four corners that is the corner opposite
            // the hovered one, so the angle is that of the diagonal.
            Vector2 vector2 = EndPos - LastEdgeController.LastEdgeController.EndPos;
            angle = Vector2.SignedAngle(new Vector2(1, 0), vector2);
        }
        else
        {
            Vector2 vector2 = EndPos - StartPos;
            // For the side handle the arguments are reversed and 90 is taken off: an edge along +x
            // gives -90, one along +y gives -180.
            angle = Vector2.SignedAngle(vector2, new Vector2(1, 0)) - 90;
        }
        ControllerSelectCallBack?.Invoke(angle, true);
    }
    private void OnPointExit(GameObject data)
    {
        if (isDraging)
            return;
        ControllerSelectCallBack?.Invoke(0, false);
    }
    private void OnPointEndDrag(GameObject data)
    {
        // Ending a drag always clears the selection, whichever of this edge's two handles was
        // dragged.
        isDraging = false;
        ControllerSelectCallBack?.Invoke(0, false);
    }
    /// <summary>
    /// 设定起点坐标
    /// </summary>
    /// <param name="pos">当前的起点坐标</param>
    /// <param name="isDragCenterPointController">是否拖拽控制点（用于先走出循环）</param>
    private void SetStartPos(Vector2 pos, bool isDragCenterPointController = false)
    {
        // The only call is from OnCenterPointButtonDrag with the flag true. That skips both axis
        // branches and every shift of EndPos, so there it only pins StartPos and recomputes the
        // centre.
        if (isOrtho)//垂直
        {
            if (StartPos.x == EndPos.x && !isDragCenterPointController)//垂直边竖直移动
                EndPos.x += pos.x - StartPos.x;
            else if (StartPos.y == EndPos.y && !isDragCenterPointController)//水平边水平移动
                EndPos.y += pos.y - StartPos.y;
            else
            {
                Vector2 cross = EndPos - StartPos;
                Vector2 normalVector2;//法向量

                bool isLeft = MyMathf.PointLeftSideLine(StartPos, EndPos, pos);
                if (isLeft)
                    normalVector2 = new Vector2(-cross.y, cross.x);
                else
                    normalVector2 = new Vector2(cross.y, -cross.x);
                Vector2 crossPoint = MyMathf.LineCrossPoint(StartPos, EndPos, normalVector2.normalized + pos, (normalVector2.normalized + pos) * 10);
                Vector2 vo = pos - crossPoint;

                if (!isDragCenterPointController)
                    EndPos += vo;
            }
        }
        StartPos = pos;
        CenterPos = (StartPos + EndPos) / 2;
        RefreshUI();
    }
    /// <summary>
    /// 设定终点坐标
    /// </summary>
    /// <param name="pos">当前的终点坐标</param>
    /// <param name="isDragCenterPointController">是否拖拽控制点（用于先走出循环）</param>
    private void SetEndPos(Vector2 pos, bool isDragCenterPointController = false)
    {
        // With isOrtho, the end moves to pos and StartPos is shifted so the edge keeps its
        // direction. An exactly upright edge moves its start by the same x change and an exactly
        // level edge by the same y change; other edges take the general branch.
        if (isOrtho)//垂直
        {
            if (StartPos.x == EndPos.x && !isDragCenterPointController)//垂直边竖直移动
                StartPos.x += pos.x - EndPos.x;
            else if (StartPos.y == EndPos.y && !isDragCenterPointController)//水平边水平移动
                StartPos.y += pos.y - EndPos.y;
            else
            {
                Vector2 cross = EndPos - StartPos;
                Vector2 normalVector2;//法向量

                bool isLeft = MyMathf.PointLeftSideLine(StartPos, EndPos, pos);
                if (isLeft)
                    normalVector2 = new Vector2(-cross.y, cross.x);
                else
                    normalVector2 = new Vector2(cross.y, -cross.x);

                // crossPoint is where the line through pos along the edge's normal meets the edge
                // line, so vo is the part of the move across the edge. Adding vo to StartPos keeps
                // the edge parallel: start (0,0), end (10,10) and pos (10,12) give crossPoint
                // (11,11), vo (-1,1) and a new start of (-1,1).
                Vector2 crossPoint = MyMathf.LineCrossPoint(StartPos, EndPos, normalVector2.normalized + pos, pos);
                Vector2 vo = pos - crossPoint;

                if (!isDragCenterPointController)
                    StartPos += vo;
            }
        }
        EndPos = pos;
        CenterPos = (StartPos + EndPos) / 2;
        RefreshUI();
    }
    /// <summary>
    /// 拖拽中间点
    /// </summary>
    /// <param name="pos"></param>
    private void SetCenterPos(Vector2 pos)
    {
        // Only the part of the mouse offset across the edge is applied, so the side handle can
        // only move the edge sideways: edge (0,0)-(10,0) with the mouse at (3,5) gives vo (0,5)
        // and moves all three points up by 5.
        Vector2 cross = EndPos - StartPos;
        Vector2 normalVector2;//法向量
        bool isLeft = MyMathf.PointLeftSideLine(StartPos, EndPos, pos);
        if (isLeft)
            normalVector2 = new Vector2(-cross.y, cross.x);
        else
            normalVector2 = new Vector2(cross.y, -cross.x);
        Vector2 crossPoint = MyMathf.LineCrossPoint(StartPos, EndPos, normalVector2.normalized + pos, pos);
        Vector2 vo = pos - crossPoint;
        CenterPos += vo;
        StartPos += vo;
        EndPos += vo;
        RefreshUI();
    }
    /// <summary>
    /// 刷新上一个边控制器
    /// </summary>
    /// <param name="isDragCenterPointController"></param>
    private void SetLastEdgeControllerPos(bool isDragCenterPointController = false)
    {
        // vo is measured against the Last edge's old line before its StartPos is overwritten with
        // this edge's new EndPos. With isOrtho the far end is moved by the same vo, so the Last
        // edge shifts across itself and keeps its direction.
        Vector2 cross = LastEdgeController.EndPos - LastEdgeController.StartPos;
        Vector2 normalVector2;//法向量
        bool isLeft = MyMathf.PointLeftSideLine(LastEdgeController.StartPos, LastEdgeController.EndPos, EndPos);
        if (isLeft)
            normalVector2 = new Vector2(-cross.y, cross.x);
        else
            normalVector2 = new Vector2(cross.y, -cross.x);
        Vector2 crossPoint = MyMathf.LineCrossPoint(LastEdgeController.StartPos, LastEdgeController.EndPos, normalVector2.normalized + EndPos, EndPos);
        Vector2 vo = EndPos - crossPoint;
        LastEdgeController.StartPos = EndPos;
        if (isOrtho)
        {
            if (!isDragCenterPointController)
                LastEdgeController.EndPos += vo;
            LastEdgeController.CenterPos = (LastEdgeController.StartPos + LastEdgeController.EndPos) / 2;
        }
        LastEdgeController.RefreshUI();
    }
    /// <summary>
    /// 刷新上上个边控制器
    /// </summary>
    /// <param name="isDragCenterPointController"></param>
    private void SetLastLastEdgeControllerPos(bool isDragCenterPointController = false)
    {
        // Same step one edge further on, using the Last edge's EndPos as just shifted. For a
        // rectangle that shift runs along this edge's line, so vo comes out zero up to rounding
        // and the corner opposite the dragged one stays put.
        Vector2 cross = LastEdgeController.LastEdgeController.EndPos - LastEdgeController.LastEdgeController.StartPos;
        Vector2 normalVector2;//法向量
        bool isLeft = MyMathf.PointLeftSideLine(LastEdgeController.LastEdgeController.StartPos, LastEdgeController.LastEdgeController.EndPos, LastEdgeController.EndPos);
        if (isLeft)
            normalVector2 = new Vector2(-cross.y, cross.x);
        else
            normalVector2 = new Vector2(cross.y, -cross.x);
        Vector2 crossPoint = MyMathf.LineCrossPoint(LastEdgeController.LastEdgeController.StartPos, LastEdgeController.LastEdgeController.EndPos, normalVector2.normalized + LastEdgeController.EndPos, LastEdgeController.EndPos);
        Vector2 vo = LastEdgeController.EndPos - crossPoint;
        LastEdgeController.LastEdgeController.StartPos = LastEdgeController.EndPos;
        if (isOrtho)
        {
            if (!isDragCenterPointController)
                LastEdgeController.LastEdgeController.EndPos += vo;
            LastEdgeController.LastEdgeController.CenterPos = (LastEdgeController.LastEdgeController.StartPos + LastEdgeController.LastEdgeController.EndPos) / 2;
        }
        LastEdgeController.LastEdgeController.RefreshUI();
    }
    /// <summary>
    /// 刷新下一个边控制器
    /// </summary>
    /// <param name="isDragCenterPointController"></param>
    private void SetNextEdgeControllerPos(bool isDragCenterPointController = false)
    {
        // Mirror of the Last edge step for the edge before this one. Its EndPos becomes this
        // edge's StartPos, which SetEndPos may have shifted, and with isOrtho its StartPos moves
        // by the matching offset.
        Vector2 cross = NextEdgeController.EndPos - NextEdgeController.StartPos;
        Vector2 normalVector2;//法向量
        bool isLeft = MyMathf.PointLeftSideLine(NextEdgeController.StartPos, NextEdgeController.EndPos, StartPos);
        if (isLeft)
            normalVector2 = new Vector2(-cross.y, cross.x);
        else
            normalVector2 = new Vector2(cross.y, -cross.x);
        Vector2 crossPoint = MyMathf.LineCrossPoint(NextEdgeController.StartPos, NextEdgeController.EndPos, normalVector2.normalized + StartPos, StartPos);
        Vector2 vo = StartPos - crossPoint;
        NextEdgeController.EndPos = StartPos;
        if (isOrtho)
        {
            if (!isDragCenterPointController)
                NextEdgeController.StartPos += vo;
            NextEdgeController.CenterPos = (NextEdgeController.StartPos + NextEdgeController.EndPos) / 2;
        }
        NextEdgeController.RefreshUI();
    }
    /// <summary>
    /// 事件监听代理
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="eventType"></param>
    /// <param name="action"></param>
    private void AddTriggersListener(GameObject obj, EventTriggerType eventType, UnityAction<GameObject> action)
    {
        // Reuses an EventTrigger already on the object or adds one. A new entry is appended on
        // every call, even for an event type already registered.
        EventTrigger trigger = obj.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = obj.AddComponent<EventTrigger>();
        }

        // Only an empty list is replaced, so existing entries are never dropped.
        if (trigger.triggers.Count == 0)
        {
            trigger.triggers = new List<EventTrigger.Entry>();
        }

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = eventType;
        UnityAction<GameObject> callback = new UnityAction<GameObject>(action);
        // The listener drops the BaseEventData and passes obj, the object the trigger was added
        // to, so each handler learns which handle raised the event.
        entry.callback.AddListener((data) => { callback(obj); });

        trigger.triggers.Add(entry);
    }
}
