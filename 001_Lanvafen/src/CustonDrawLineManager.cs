/*
 * Runs an editor on a UI canvas where the user draws, selects, drags, zooms and pans a closed
 * outline of Bezier vertex controllers, then saves it as a custom lofting profile. The vertices
 * are kept in drawing order in m_CurveControllers and are also doubly linked through their
 * last/next links, and the ring is closed once there are more than two. Update polls the keyboard
 * and mouse every frame to drive add mode, deletion, zoom and pan, while each controller calls
 * back into this class through the delegates passed to its constructor for selection, dragging and
 * typed edits. Vertices 0 and 1 form the top baseline, and the other vertices are kept from rising
 * above vertex 0. Init must run before editing; ReadData loads an existing shape for edit, and
 * SaveData encodes the outline as tangents and UVs and hands it to BuiderModelManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using Lanvafen.HouseBox.Models;

/// <summary>
/// One instance is attached to the draw-line view's object by Instance and released by OnDestroy,
/// and all editing state below lives on that instance.
/// </summary>
public class CustonDrawLineManager : MonoBehaviour
{
    /// <summary>
    /// Chosen in Init; SaveData uses it to decide whether to add a new lofting (create) or replace
    /// the one loaded by ReadData (edit).
    /// </summary>
    public enum OpenType
    {
        create,
        edit
    }
    public enum AlignStyle
    {
        verticalLeft,
        verticalCenter,
        verticalRight,
        horizontalUp,
        horizontalCenter,
        horizontalDown
    }
    public bool isAdsorb;//吸附
    /// <summary>
    /// While true, Update calls AddController every frame; a right click in AddController turns it
    /// off again and clears the view's toggle.
    /// </summary>
    public bool isAddController;//增加顶点
    /// <summary>
    /// When set and more than two vertices exist, the preview point in add mode is passed through
    /// MyMathf.Orthogonality against the last vertex.
    /// </summary>
    public bool isOrthogonality;
    private OpenType openType;
    /// <summary>
    /// Path given to Init or taken from a loaded template, and copied onto any new custom lofting
    /// that SaveData creates.
    /// </summary>
    private List<IVector2> track;
    private RectTransform canvasRectTransform;
    private Camera m_CurrentUICam;
    private Vector2 m_SelectStartPos;
    /// <summary>
    /// When not null in create mode, SaveData deletes this area after adding the lofting.
    /// </summary>
    private string areaKey;
    private static CustonDrawLineManager custonDrawLineManager;
    /// <summary>
    /// Lazily adds this component to the draw-line view's transform on first use. OnDestroy sets
    /// the static back to null, so the next access after the view closes attaches a fresh instance.
    /// </summary>
    public static CustonDrawLineManager Instance
    {
        get
        {
            if (custonDrawLineManager == null)
            {
                custonDrawLineManager = Singleton<UIManager>.Instance.GetController(UIType.CustonDrawLineView).View.MyTransform.gameObject.AddComponent<CustonDrawLineManager>();
            }
            return custonDrawLineManager;
        }
    }

    /// <summary>
    /// Polled every frame; the order matters for the delete path and for add mode, and zoom and pan
    /// run last so they act on the outline as edited this frame.
    /// </summary>
    void Update()
    {
        // GetKey is true on every frame the key is held, so this runs repeatedly. Each call finds
        // the selection already emptied by the previous frame and does little.
        if (Input.GetKey(KeyCode.Delete))
        {
            DeleteSelectedCurveController();
            // Runs before deletion so that a partial selection never removes the two baseline
            // vertices, 0 and 1.
            UnSelecetBaseLinePoints();
            DeleteSelectedControllers();
        }

        // Releasing the right button clears the box or click selection; the same button also pans
        // the canvas and ends add mode.
        if (Input.GetMouseButtonUp(1))
        {
            UnSelectControllers();
        }
        // The snapping guide line shown by Adsorb is hidden as soon as the left button is
        // released.
        if (Input.GetMouseButtonUp(0))
        {
            var adsor = ((CustonDrawLineController)Singleton<UIManager>.Instance.GetController(UIType.CustonDrawLineView)).AdsorLine;
            if (adsor != null)
            {
                adsor.SetActive(false);
            }
        }

        if (isAddController)
        {
            AddController();
        }

        ScaleCanvas();
        DragMovingCanvas();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="openType"></param>
    /// <param name="m_AreaKey"></param>
    /// <param name="m_track"></param>
    /// <param name="m_CanvasRectTransform"></param>
    public void Init(OpenType type, RectTransform m_CanvasRectTransform, string m_AreaKey = null, List<IVector2> m_track = null)
    {
        // Resets all editing state for a new session. m_LowPoly and the maxX/maxY spread are not
        // touched here and keep whatever an earlier ReadData set. The UI camera is read from the
        // root canvas and is needed for every screen-to-canvas conversion below.
        openType = type;
        areaKey = m_AreaKey;
        track = m_track;
        isAdsorb = false;
        isAddController = false;
        isOrthogonality = false;
        m_CurveControllers = new List<BezerCurveController>();
        m_CurrentSelectedControllers = new List<BezerCurveController>();
        m_CurrentSelectedCurveController = null;
        canvasRectTransform = m_CanvasRectTransform;
        // Pan is skipped while this is null, because DragMovingCanvas returns early.
        m_CurrentUICam = GlobalValue._UIParent.GetComponent<Canvas>().worldCamera;
        m_SelectStartPos = Vector2.zero;
        m_RectSelect = null;
    }
    List<BezerCurveController> m_CurrentSelectedControllers = null;//当前框选选中的顶点
    List<BezerCurveController> m_CurveControllers = null;//所有顶点
    /// <summary>
    /// The shape loaded by ReadData; SaveData reads it to choose between replacing a template and
    /// editing a custom shape in place.
    /// </summary>
    LowPoly m_LowPoly;
    /// <summary>
    /// 保存数据
    /// </summary>
    public bool SaveData()
    {
        // A half-drawn outline cannot be saved; the user must end add mode with a right click
        // first.
        if (isAddController)
        {
            HTTPEvents.InfoTipsHandle(InfoStr.Drawing_State_Cannot_Be_Saved);
            return false;
        }

        // An outline with no vertex yet (Points reads the first) is refused as any shape of too
        // few points is.
        List<Vector2> points = m_CurveControllers.Count > 0 ? Points() : new List<Vector2>();
        if (points.Count < 3)
        {
            HTTPEvents.InfoTipsHandle(InfoStr.Drawing_Illicit_Shapes);
            return false;
        }
        LoftingTempletCuston loftingTempletCuston;
        PolyMesh polyMesh;
        // A template shape (any type other than 999) is never overwritten. A new custom lofting
        // with a fresh GUID, the current track and an empty PolyMesh replaces it. A loaded custom
        // shape (type 999) is reused together with its own PolyMesh, so saving edits it in place.
        // With nothing loaded, a new custom lofting is made the same way as for a template.
        if (m_LowPoly != null)
        {
            if (m_LowPoly.Type != 999)
            {
                loftingTempletCuston = new LoftingTempletCuston();
                loftingTempletCuston.Track = track;
                loftingTempletCuston.Type = 999;
                loftingTempletCuston.Id = GUIDUtility.GUID;
                polyMesh = new PolyMesh();
            }
            else
            {
                loftingTempletCuston = (LoftingTempletCuston)m_LowPoly;
                polyMesh = m_LowPoly.PolyMesh;
            }
        }
        else
        {
            loftingTempletCuston = new LoftingTempletCuston();
            loftingTempletCuston.Track = track;
            loftingTempletCuston.Type = 999;
            loftingTempletCuston.Id = GUIDUtility.GUID;
            polyMesh = new PolyMesh();
        }

        // The encoding that ReadData decodes. A curved vertex writes two entries: its position
        // with W = 1, then its curve handle with W = 0. A straight vertex writes only its position
        // with W = 0. For example, vertices A (curved, handle H) and B (straight) give [A w1, H
        // w0, B w0].
        List<IVector4> Tangents = new List<IVector4>();
        foreach (BezerCurveController item in m_CurveControllers)
        {
            Vector2 originPoint;
            originPoint = item.Pos;
            // A curve with more than two samples marks this vertex's outgoing edge as bent.
            if (item.GetCurve.Count > 2)
            {
                Vector2 curvePoint = item.GetCurveControllerPos;
                IVector4 inVector4 = new IVector4(new Vector4(originPoint.x, originPoint.y, 0, 1));
                Tangents.Add(inVector4);
                IVector4 oneFaceVector4 = new IVector4(new Vector4(curvePoint.x, curvePoint.y, 0, 0));
                Tangents.Add(oneFaceVector4);
            }
            else
            {
                IVector4 toIVector4 = new IVector4(new Vector4(originPoint.x, originPoint.y, 0, 0));
                Tangents.Add(toIVector4);
            }
        }
        polyMesh.Tangents = Tangents;


        // The UVs hold the outline sampled along every curve, normalized by Points, rather than
        // just the vertices.
        List<IVector2> uVs = new List<IVector2>();
        for (int i = 0, n = points.Count; i < n; i++)
        {
            uVs.Add((IVector2)points[i]);
        }
        polyMesh.UVs = uVs;
        loftingTempletCuston.PolyMesh = polyMesh;
        switch (openType)
        {
            case OpenType.create:
                BuiderModelManager manager = Singleton<BuiderModelManager>.Instance;
                manager.AddLofting(loftingTempletCuston);
                // An area key means the profile replaces that area, so the area is deleted after
                // the lofting is added.
                if (areaKey != null)
                {
                    manager.DeletArea(areaKey);
                }
                else
                {
                    // Without an area (the CAD preview, no ceiling being edited) the profile went
                    // round a room on its ceiling's shape, which no editor is open to finish:
                    // it is saved and finished here as the ceiling editor's end does.
                    manager.currentModel.SaveLofting();
                    foreach (Transform child in manager.currentModel.model.GetComponentsInChildren<Transform>())
                    {
                        child.gameObject.layer = GlobalValue.layerToDD;
                        DestroyImmediate(child.gameObject.GetComponent<MeshCollider>());
                    }
                    CombineMeshes.CombineMesh(manager.currentModel.model);
                }
                break;
            // Edit requires that ReadData has set m_LowPoly. The old lofting is deleted by id
            // before the new one is added: for a template that is the template's id, and for a
            // custom shape it is this same object's id, which AddLofting then adds back. The saved
            // lofting is then selected through polys by its id.
            case OpenType.edit:
                if (m_LowPoly.Type != 999)
                    Singleton<BuiderModelManager>.Instance.DeleteLofting(m_LowPoly.Id);
                else
                    Singleton<BuiderModelManager>.Instance.DeleteLofting(loftingTempletCuston.Id);

                Singleton<BuiderModelManager>.Instance.AddLofting(loftingTempletCuston);
                Singleton<BuiderModelManager>.Instance.currentModel.polys[loftingTempletCuston.Id].Select();
                break;
            default:
                break;
        }
        return true;
    }

    /// <summary>
    /// 修改时读取数据
    /// </summary>
    /// <param name="lowPoly"></param>
    public void ReadData(LowPoly lowPoly)
    {
        List<IVector4> tangents = null;
        List<Vector2> points = null;
        // Kept so that SaveData can later tell a template from a custom shape and reuse or replace
        // it.
        m_LowPoly = lowPoly;
        //区分数据属性来源
        switch (m_LowPoly.Type)
        {
            // Type codes 101 to 601 are template shapes. Their vertices are generated from the
            // template's parameters, and its track is kept for saving.
            case 101: points = GeometryCreater.CreatRect((LoftingRect)lowPoly); track = ((LoftingRect)lowPoly).Track; break;
            case 201: points = GeometryCreater.CreatTemplet1((LoftingTemplet1)lowPoly); track = ((LoftingTemplet1)lowPoly).Track; break;
            case 301:
                // Only this template's generated points are rotated by ReSortList before use.
                points = GeometryCreater.CreatTemplet2((LoftingTemplet2)lowPoly); ReSortList(ref points); track = ((LoftingTemplet2)lowPoly).Track;
                break;
            case 401: points = GeometryCreater.CreatTemplet3((LoftingTemplet3)lowPoly); track = ((LoftingTemplet3)lowPoly).Track; break;
            case 501: points = GeometryCreater.CreatTemplet4((LoftingTemplet4)lowPoly); track = ((LoftingTemplet4)lowPoly).Track; break;
            case 601: points = GeometryCreater.CreatTemplet5((LoftingTemplet5)lowPoly); track = ((LoftingTemplet5)lowPoly).Track; break;
            // A custom shape already stores UI-space tangents in the encoding SaveData writes, so
            // it bypasses the conversion below.
            case 999: tangents = ((LoftingTempletCuston)lowPoly).PolyMesh.Tangents; break;
        }
        if (points != null)
        {
            tangents = new List<IVector4>();
            // This pair loop records the largest x and y spread between any two points;
            // RawPosToUIPos then uses those values. For example, points (0,0), (2,0) and (2,1)
            // give a spread of 2 by 1.
            for (int i = 0, n = points.Count; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    float temp = Mathf.Abs(points[i].x - points[j].x);
                    if (temp > maxX) maxX = temp;
                    float temp2 = Mathf.Abs(points[i].y - points[j].y);
                    if (temp2 > maxY) maxY = temp2;
                }
            }
            // Template points carry no curves, so each one becomes a straight entry with W = 0.
            for (int i = 0, n = points.Count; i < n; i++)
            {
                Vector2 pos = RawPosToUIPos(points[i]);
                tangents.Add((IVector4)new Vector4(pos.x, pos.y, 0, 0));
            }
        }

        if (tangents != null)
        {
            // First pass: one vertex per position entry. When W is 1, the index steps past the
            // handle entry that follows, so handles never become vertices.
            for (int i = 0, n = tangents.Count; i < n; i++)
            {
                bool isCurve1 = tangents[i].W == 1 ? true : false;
                Vector2 point1 = new Vector2(tangents[i].X, tangents[i].Y);
                if (isCurve1)
                {
                    i++;
                }
                AddNote(point1);
            }
            // ReadData always closes the ring for three or more vertices, so every loaded shape
            // starts closed.
            if (m_CurveControllers.Count > 2)
            {
                m_CurveControllers[0].SetLastController = m_CurveControllers[m_CurveControllers.Count - 1];
                m_CurveControllers[m_CurveControllers.Count - 1].SetNextController = m_CurveControllers[0];
            }

            //更新曲线
            for (int i = 0, count = 0, n = tangents.Count; i < n; i++, count++)
            {
                // Second pass: i walks the entries while count walks the vertices. Given [A w1, H
                // w0, B w0], vertex 0 gets handle H and vertex 1 stays straight.
                bool isCurve = tangents[i].W == 1 ? true : false;
                if (isCurve)
                {
                    Vector2 pos = new Vector2(tangents[i + 1].X, tangents[i + 1].Y);
                    m_CurveControllers[count].SetFlagOfCurveControllerIsOnStraightLine = false;
                    m_CurveControllers[count].SetCurveControllerPos = pos;
                    i++;
                }
            }
        }
    }

    /// <summary>
    /// 插入一个顶点
    /// 也就是将两个顶点之间每加一个顶点
    /// </summary>
    public void InsertPoint()
    {
        // Needs an edge chosen through SelectCurveController. The new vertex is placed at that
        // edge's curve handle and goes right after the selected vertex.
        if (m_CurrentSelectedCurveController != null)
        {
            Vector2 controllerPos = m_CurrentSelectedCurveController.GetCurveControllerPos;
            // Created with every callback, so the new vertex behaves like any other.
            BezerCurveController tempController = new BezerCurveController
           (controllerPos,
            canvasRectTransform,
            SingleSelectController,
            SelectCurveController,
            SelectCenterLine,
            DeSelectCenterLine,
             DragCenterLine,
             ControllerMove,
            InputFieldEndEdit);

            tempController.SetNextController = m_CurrentSelectedCurveController.GetNextController;//修改新增顶点的下一个顶点
            m_CurrentSelectedCurveController.GetNextController.SetLastController = tempController;//修改当前顶点的下一个顶点的上一个顶点
            m_CurrentSelectedCurveController.SetNextController = tempController;//修改当前顶点的下一个顶点
            tempController.SetLastController = m_CurrentSelectedCurveController;//修改新增顶点的上一个顶点
            // The list order is kept in step with the links, so the new vertex also sits right
            // after the selected one in m_CurveControllers.
            int index = m_CurveControllers.IndexOf(m_CurrentSelectedCurveController) + 1;
            m_CurveControllers.Insert(index, tempController);
        }
    }

    /// <summary>
    /// 转向操作
    /// 单点曲线化
    /// </summary>
    public void TurnCurve()
    {
        //当前操作顶点选中时点击转向代表曲线化
        if (m_CurrentSelectedCurveController != null)
        {
            // The edge direction is rotated a quarter turn with (-y, x) to get its normal. For an
            // edge from (0,0) to (200,0), the vector (200,0) becomes (0,200), so the handle moves
            // 100 units along (0,1).
            Vector2 pos = m_CurrentSelectedCurveController.GetNextController.Pos - m_CurrentSelectedCurveController.Pos;
            pos = new Vector2(-pos.y, pos.x);
            Vector2 newControllerPos = m_CurrentSelectedCurveController.GetCurveControllerPos;
            newControllerPos += pos.normalized * 100;
            m_CurrentSelectedCurveController.SetCurveControllerPos = newControllerPos;
            m_CurrentSelectedCurveController.SetFlagOfCurveControllerIsOnStraightLine = false;
            m_CurrentSelectedCurveController.ChangeCurveControllerColor(false);
        }
    }

    //销毁关闭界面时单例销毁
    public void OnDestroy()
    {
        // Clearing the static lets Instance attach a new component the next time the view opens.
        custonDrawLineManager = null;
    }

    //获取所有顶点（中线上的）的List
    List<Vector2> Points()
    {
        // Builds the saved outline from every curve sample. Each sample has its y flipped and is
        // divided by the zoom factor, then is shifted so the leftmost x and the top edge sit at 0,
        // then is divided by 1000.
        List<Vector2> points = new List<Vector2>();
        Vector2 offsetPos = Vector2.zero;
        // maxX actually tracks the smallest x and maxY the largest y among the included samples.
        // Both start from vertex 0's first sample, which is always included.
        float maxX = m_CurveControllers[0].GetCurve[0].x;
        float maxY = m_CurveControllers[0].GetCurve[0].y;
        float scaleFactor = m_CurveControllers[0].GetScaleFactor;
        for (int i = 0, n = m_CurveControllers.Count; i < n; i++)
        {
            // The last sample of each controller's curve is left out.
            for (int j = 0, count = m_CurveControllers[i].GetCurve.Count; j < count - 1; j++)
            {
                if (m_CurveControllers[i].GetCurve[j].x < maxX) maxX = m_CurveControllers[i].GetCurve[j].x;
                if (m_CurveControllers[i].GetCurve[j].y > maxY) maxY = m_CurveControllers[i].GetCurve[j].y;
                // Example with scale 1: a sample at (300,-200) becomes (300,200). With the
                // leftmost x at 100 and the top y at 0, the offset is (100,0), so the result is
                // (200,200)/1000 = (0.2,0.2).
                Vector2 curve = new Vector2(m_CurveControllers[i].GetCurve[j].x, -m_CurveControllers[i].GetCurve[j].y);
                curve /= scaleFactor;
                points.Add(curve);
            }

        }
        offsetPos = new Vector2(maxX, -maxY);
        offsetPos /= scaleFactor;
        for (int i = 0, n = points.Count; i < n; i++)
        {
            points[i] = points[i] - offsetPos;
            points[i] = points[i] / 1000;
        }
        return points;
    }
    /// <summary>
    /// 删除选择的顶点
    /// </summary>
    void DeleteSelectedControllers()
    {
        // Null until Init has run; Update may call this before Init.
        if (m_CurrentSelectedControllers == null)
            return;
        if (m_CurrentSelectedControllers.Count > 0)
        {
            // The ceiling image is parented under vertex 0's input field by AddNote. It is moved
            // back under the canvas and hidden before that vertex goes, so it is kept for later
            // use.
            if (m_CurrentSelectedControllers[0] == m_CurveControllers[0])
            {
                var ceiling = Singleton<UIManager>.Instance.UIViews[UIType.CustonDrawLineView].GetComponent<CustonDrawLineView>().ceilingRawImage;
                ceiling.transform.SetParent(canvasRectTransform);
                ceiling.SetActive(false);
            }
            DeleteController(m_CurrentSelectedControllers[0]);
            m_CurveControllers.Remove(m_CurrentSelectedControllers[0]);
            m_CurrentSelectedControllers.Remove(m_CurrentSelectedControllers[0]);
            // Removes the head of the selection on each call and recurses until the list is empty.
            // The list length sets the recursion depth.
            DeleteSelectedControllers();
        }
    }

    /// <summary>
    ///选中顶点不选中
    /// </summary>
    void UnSelectControllers()
    {
        // Drains the selection one head at a time by recursion, deselecting each vertex as it is
        // removed.
        if (m_CurrentSelectedControllers == null)
            return;
        if (m_CurrentSelectedControllers.Count > 0)
        {
            m_CurrentSelectedControllers[0].DeSelectController();
            m_CurrentSelectedControllers.Remove(m_CurrentSelectedControllers[0]);
            UnSelectControllers();
        }
    }

    /// <summary>
    ///删除顶点，并且更新之间顶点的细节
    /// </summary>
    /// <param name="controller"></param>
    void DeleteController(BezerCurveController controller)
    {
        // Interior vertex: its neighbours are linked to each other, which bridges the gap in the
        // ring.
        if (controller.GetLastController != null && controller.GetNextController != null)
        {
            controller.GetLastController.SetNextController = controller.GetNextController;
            controller.GetNextController.SetLastController = controller.GetLastController;
        }
        else if (controller.GetLastController == null && controller.GetNextController != null)
        {
            // A first vertex of an open chain (no previous link): the next vertex simply loses its
            // previous link.
            controller.GetNextController.SetLastController = null;
        }
        else if (controller.GetLastController != null && controller.GetNextController == null)
        {
            // A last vertex of an open chain: the previous vertex becomes the new end, drops its
            // extra component and loses its next link.
            controller.GetLastController.RemoveOtherComponent();
            controller.GetLastController.SetNextController = null;
        }
        controller.Destroy();
    }



    /// <summary>
    /// 删除选中的点还原为直角点
    /// </summary>
    void DeleteSelectedCurveController()
    {
        // Called from Update on Delete. It returns the selected edge's handle to its reset
        // position, which is also how an edge is made straight again.
        if (m_CurrentSelectedCurveController == null)
            return;
        m_CurrentSelectedCurveController.ResetCurveControllerPos();
        m_CurrentSelectedCurveController = null;
    }

    /// <summary>
    /// The edge whose handle or center line was picked last. InsertPoint, TurnCurve and the edge
    /// panel act on this edge.
    /// </summary>
    BezerCurveController m_CurrentSelectedCurveController;
    /// <summary>
    /// 选中单点 双击转向用的
    /// </summary>
    /// <param name="CurrentSelectedCurveController"></param>
    void SelectCurveController(BezerCurveController CurrentSelectedCurveController)
    {
        // Invoked by the controllers when an edge handle is picked, and by SelectCenterLine.
        m_CurrentSelectedCurveController = CurrentSelectedCurveController;
    }

    /// <summary>
    /// 连续加点时预览添加一个顶点可以拿到预添加的位置
    /// </summary>
    BezerCurveController previewController;
    /// <summary>
    /// 增加
    /// </summary>
    void AddController()
    {
        // A left click adds a vertex only when the pointer is over the canvas UI.
        if (Input.GetMouseButtonDown(0))//左键点击添加
        {
            if (!UIUtility.IsHitUI(canvasRectTransform, null, null))
                return;

            Vector2 pos;
            // After the first vertex, the new vertex goes exactly where the preview sits, so
            // snapping, orthogonal mode and the baseline clamp applied to the preview also apply
            // here.
            if (m_CurveControllers.Count > 0 && previewController != null)
            {
                // The last vertex's edge to the preview is measured, and the click is refused when
                // that edge is longer than 1.
                if (m_CurveControllers[m_CurveControllers.Count - 1].GetLength > 1)
                {
                    HTTPEvents.InfoTipsHandle(InfoStr.The_Length_Is_More_Than_1_Meters);
                    return;
                }
                pos = previewController.Pos;
            }
            else
            {
                // The first click has no preview yet, so the raw pointer position inside the
                // canvas is used.
                if (!RectTransformUtility.RectangleContainsScreenPoint(canvasRectTransform, Input.mousePosition, m_CurrentUICam))
                    return;
                if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, Input.mousePosition, m_CurrentUICam, out pos))
                    return;
            }
            AddNote(pos);
            // The preview is made once, after the first vertex. Its null single-select callback
            // keeps it out of vertex selection.
            if (previewController == null)
                previewController = new BezerCurveController
             (pos,
              canvasRectTransform,
              null,
              SelectCurveController,
              SelectCenterLine,
              DeSelectCenterLine,
              DragCenterLine,
              ControllerMove,
             InputFieldEndEdit);
        }

        // While no key or button is held, the preview follows the pointer.
        if (!Input.anyKey)
        {
            if (previewController != null && m_CurveControllers.Count > 0)
            {
                if (!RectTransformUtility.RectangleContainsScreenPoint(canvasRectTransform, Input.mousePosition, m_CurrentUICam))
                    return;
                Vector2 pos;
                if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, Input.mousePosition, m_CurrentUICam, out pos))
                    return;
                // Adsorb returns how far the point is from its snap target, so subtracting it
                // lands the point on the target. It returns zero when snapping is off.
                pos -= Adsorb(pos);
                if (isOrthogonality && m_CurveControllers.Count > 2)//正交模式
                {
                    pos = MyMathf.Orthogonality(pos, m_CurveControllers[m_CurveControllers.Count - 1].Pos);
                }

                // The preview can never rise above vertex 0. While only one vertex exists, the
                // preview is forced onto vertex 0's height, so the first edge is always
                // horizontal; this is the ceiling baseline.
                if (pos.y > m_CurveControllers[0].Pos.y || m_CurveControllers.Count - 1 == 0)//拖动预览点
                {
                    pos.y = m_CurveControllers[0].Pos.y;
                }
                // The preview is linked as the next vertex of the last real vertex, so that edge
                // is drawn to the pointer.
                if (previewController.GetLastController != m_CurveControllers[m_CurveControllers.Count - 1])
                {
                    m_CurveControllers[m_CurveControllers.Count - 1].SetNextController = previewController;
                    previewController.SetLastController = m_CurveControllers[m_CurveControllers.Count - 1];
                }
                previewController.SetControllerPos(pos);
            }
        }
        // A right click ends drawing. Only three or more vertices close the ring, and the preview
        // is destroyed so it is never saved.
        if (Input.GetMouseButtonDown(1))//右键点击结束添加
        {
            isAddController = false;
            this.GetComponent<CustonDrawLineView>().addControllerToggle.isOn = false;
            //登记绘制的点集合
            if (m_CurveControllers.Count > 2)
            {
                m_CurveControllers[m_CurveControllers.Count - 1].SetNextController = m_CurveControllers[0];
                m_CurveControllers[0].SetLastController = m_CurveControllers[m_CurveControllers.Count - 1];
            }
            if (previewController != null)
            {
                previewController.Destroy();
                previewController = null;
            }
        }
    }

    /// <summary>
    /// 拖动选择器
    /// </summary>
    public void DragSelecteController()
    {
        // Updates the box started by BeginSelectController while the left button is held, and does
        // nothing when no box exists.
        Vector2 pos;
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, Input.mousePosition, m_CurrentUICam, out pos))
            return;

        if (m_RectSelect == null)
        {
            return;
        }
        if (Input.GetMouseButton(0))
        {
            // The box is centered between the start point and the pointer and sized by their
            // spread. From (0,0) to (100,-50), it is centered at (50,-25) with size 100 by 50.
            m_RectSelect.anchoredPosition3D = (m_SelectStartPos + pos) / 2;
            m_RectSelect.sizeDelta = new Vector2(Mathf.Abs(m_SelectStartPos.x - pos.x), Mathf.Abs(m_SelectStartPos.y - pos.y));
        }
    }
    /// <summary>
    /// The on-screen selection box; it exists only between BeginSelectController and
    /// EndSelectController.
    /// </summary>
    RectTransform m_RectSelect = null;
    /// <summary>
    /// 开始选取顶点
    /// </summary>
    public void BeginSelectController()
    {
        // Records the box's start point in m_SelectStartPos, a field shared with single selection
        // and panning.
        Vector2 pos;
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, Input.mousePosition, m_CurrentUICam, out pos))
            return;
        // The box is a sliced frame sprite added under the canvas, with its scale reset so it
        // matches canvas units.
        Sprite frame = Resources.Load<Sprite>("Textures/Frame");
        GameObject go = new GameObject("RectSelect");
        m_RectSelect = go.AddComponent<RectTransform>();
        m_RectSelect.SetParent(canvasRectTransform);
        m_RectSelect.localScale = Vector3.one;
        Image image = go.AddComponent<Image>();
        image.sprite = frame;
        image.type = Image.Type.Sliced;
        m_SelectStartPos = pos;
    }

    /// <summary>
    /// 结束选取顶点
    /// </summary>
    public void EndSelectController()
    {
        // The box is only removed and applied when the release point lies on the canvas plane.
        Vector2 pos;
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, Input.mousePosition, m_CurrentUICam, out pos))
            return;

        Destroy(m_RectSelect.gameObject);
        m_RectSelect = null;

        // The corners are ordered, so a box dragged in any direction tests the same rectangle.
        float minX, maxX;
        if (m_SelectStartPos.x <= pos.x)
        {
            minX = m_SelectStartPos.x;
            maxX = pos.x;
        }
        else
        {
            minX = pos.x;
            maxX = m_SelectStartPos.x;
        }

        float minY, maxY;
        if (m_SelectStartPos.y <= pos.y)
        {
            minY = m_SelectStartPos.y;
            maxY = pos.y;
        }
        else
        {
            minY = pos.y;
            maxY = m_SelectStartPos.y;
        }

        // Without Ctrl or Shift, a box replaces the current selection.
        if (!Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.LeftShift) && m_CurrentSelectedControllers.Count > 0)
        {
            for (int i = 0, n = m_CurrentSelectedControllers.Count; i < n; i++)
            {
                m_CurrentSelectedControllers[i].DeSelectController();
            }
            m_CurrentSelectedControllers.Clear();
        }

        // The test uses each vertex position and includes the edges of the box.
        for (int i = 0, n = m_CurveControllers.Count; i < n; i++)
        {
            if (m_CurveControllers[i].Pos.x >= minX && m_CurveControllers[i].Pos.x <= maxX && m_CurveControllers[i].Pos.y >= minY && m_CurveControllers[i].Pos.y <= maxY)
            {
                // With Ctrl held, every vertex inside the box toggles.
                if (Input.GetKey(KeyCode.LeftControl))
                {
                    if (!m_CurveControllers[i].IsSelected)
                    {
                        m_CurveControllers[i].SelectController();
                        m_CurrentSelectedControllers.Add(m_CurveControllers[i]);
                    }
                    else
                    {
                        m_CurveControllers[i].DeSelectController();
                        m_CurrentSelectedControllers.Remove(m_CurveControllers[i]);
                    }
                }
                else if (Input.GetKey(KeyCode.LeftShift))
                {
                    // With Shift held, vertices inside the box are only added, never removed.
                    if (!m_CurveControllers[i].IsSelected)
                    {
                        m_CurveControllers[i].SelectController();
                        m_CurrentSelectedControllers.Add(m_CurveControllers[i]);
                    }
                }
                else
                {
                    // With no modifier, the selection was cleared above, so these vertices become
                    // the whole selection.
                    m_CurveControllers[i].SelectController();
                    m_CurrentSelectedControllers.Add(m_CurveControllers[i]);
                }

            }
        }
    }

    /// <summary>
    /// 依然是因为高度基线问题处理基线选中
    /// </summary>
    void UnSelecetBaseLinePoints()
    {
        // With some but not all vertices selected, vertices 0 and 1 are dropped from the selection
        // so that Delete keeps the baseline. Selecting every vertex lets the whole outline be
        // deleted.
        if (m_CurveControllers == null || m_CurrentSelectedControllers == null)
            return;
        //如果选中了部分顶点（未全选）
        if (m_CurrentSelectedControllers.Count != m_CurveControllers.Count && m_CurrentSelectedControllers.Count >= 1)
        {
            // Indexing vertex 1 is safe here: a partial selection needs at least two vertices.
            if (m_CurrentSelectedControllers.Contains(m_CurveControllers[0]))
            {
                m_CurrentSelectedControllers.Remove(m_CurveControllers[0]);
                m_CurveControllers[0].DeSelectController();
            }
            if (m_CurrentSelectedControllers.Contains(m_CurveControllers[1]))
            {
                m_CurrentSelectedControllers.Remove(m_CurveControllers[1]);
                m_CurveControllers[1].DeSelectController();
            }
        }
    }
    /// <summary>
    /// 选择单个顶点
    /// </summary>
    /// <param name="controller"></param>
    public void SingleSelectController(BezerCurveController controller)
    {
        // Stores the clicked vertex's position in the shared start point used by the box selection
        // and by panning.
        m_SelectStartPos = controller.Pos;
        // For a vertex that is not selected: without Ctrl it replaces the selection, and with Ctrl
        // it is added.
        if (!m_CurrentSelectedControllers.Contains(controller))
        {
            if (!Input.GetKey(KeyCode.LeftControl))
                UnSelectControllers();
            m_CurrentSelectedControllers.Add(controller);
            controller.SelectController();
        }
        else
        {
            // For a vertex that is already selected: Ctrl deselects only that vertex.
            if (Input.GetKey(KeyCode.LeftControl))
            {
                m_CurrentSelectedControllers.Remove(controller);
                controller.DeSelectController();
            }
            else
            {
                // A plain click on one vertex among several collapses the selection to that
                // vertex. A plain click on the only selected vertex clears the selection.
                if (m_CurrentSelectedControllers.Count >= 2)
                {
                    UnSelectControllers();
                    m_CurrentSelectedControllers.Add(controller);
                    controller.SelectController();
                }
                else UnSelectControllers();
            }
        }

    }
    /// <summary>
    /// 创建一个新的顶点
    /// </summary>
    /// <param name="notePos"></param>
    void AddNote(Vector2 notePos)
    {
        // Every real vertex gets all callbacks, which tie it back to selection, dragging, edge
        // handling and typed edits here.
        BezerCurveController curveController = new BezerCurveController
       (notePos,
        canvasRectTransform,
        SingleSelectController,
        SelectCurveController,
        SelectCenterLine,
        DeSelectCenterLine,
         DragCenterLine,
        ControllerMove,
         InputFieldEndEdit);
        // Appends to both the list and the chain, linking the new vertex to the old last vertex.
        // The ring is closed by the caller, not here.
        if (m_CurveControllers.Count > 0)
        {
            m_CurveControllers[m_CurveControllers.Count - 1].SetNextController = curveController;
        }
        m_CurveControllers.Add(curveController);
        if (m_CurveControllers.Count > 1)
        {
            m_CurveControllers[m_CurveControllers.Count - 1].SetLastController = m_CurveControllers[m_CurveControllers.Count - 2];
        }

        // When the second vertex arrives, the ceiling image is shown at the midpoint of the first
        // edge and parented to vertex 0's input field, so it follows that vertex.
        if (m_CurveControllers.Count == 2)
        {
            Vector2 pos = (m_CurveControllers[0].Pos + m_CurveControllers[1].Pos) / 2;
            var ceilingRawImage = Singleton<UIManager>.Instance.UIViews[UIType.CustonDrawLineView].GetComponent<CustonDrawLineView>().ceilingRawImage;
            ceilingRawImage.GetComponent<RectTransform>().anchoredPosition = pos;
            ceilingRawImage.transform.SetParent(m_CurveControllers[0].GetInputFieldTransform);
            ceilingRawImage.GetComponent<RectTransform>().SetAsFirstSibling();
            ceilingRawImage.SetActive(true);
        }
    }

    /// <summary>
    /// The largest x and y spread among a template's points, found in ReadData.
    /// </summary>
    float maxX = 0, maxY = 0;
    /// <summary>
    /// Shifts a template point by half the spread, flips y and multiplies by 1000 to reach canvas
    /// units. With a spread of (2,1), the point (0.5,0.2) becomes (-0.5,-0.3) and then (-500,300).
    /// </summary>
    Vector2 RawPosToUIPos(Vector2 rawPos)
    {
        rawPos = rawPos - new Vector2(maxX, maxY) / 2f;
        rawPos = new Vector2(rawPos.x * 1000f, -rawPos.y * 1000f);
        return rawPos;
    }
    /// <summary>
    /// 拖动顶点时
    /// </summary>
    /// <param name="mousePos"></param>
    /// <param name="controller"></param>
    /// <returns></returns>
    Vector2 ControllerMove(Vector2 mousePos, BezerCurveController controller)
    {
        // Returns the offset used when a vertex is dragged.
        Vector2 offset = Vector2.zero;
        int index = m_CurveControllers.IndexOf(controller);
        // Baseline vertices get a vertical-only offset measured from the other baseline vertex's
        // height: vertex 0 against vertex 1, and vertex 1 against vertex 0.
        if (index == 0)//第一个点为水平移动
        {
            offset = new Vector2(0, mousePos.y - m_CurveControllers[1].Pos.y);
        }
        else if (index == 1)//除第一个点左右垂直移动
        {
            offset = new Vector2(0, mousePos.y - m_CurveControllers[0].Pos.y);
        }
        else
        {
            // For any other vertex, a pointer above vertex 0 returns the vertical distance above
            // the baseline right away and skips snapping.
            if (m_CurveControllers[0].Pos.y < mousePos.y)
            {
                offset = new Vector2(0, mousePos.y - m_CurveControllers[0].Pos.y);
                return offset;
            }
            // Otherwise the offset is the snap offset to the other vertices. This vertex is
            // excluded so it cannot snap to itself, and the offset is zero when snapping is off.
            offset = Adsorb(mousePos, controller);
        }

        if (IsLinesCorss(offset, controller, true))
        {
            HTTPEvents.InfoTipsHandle("非法拖动(线段不可相交)");
            offset = Vector2.zero;//set掉防止意外
        }
        return offset;
    }

    /// <summary>
    /// 吸附
    /// </summary>
    /// <returns></returns>
    Vector2 Adsorb(Vector2 currentPos, BezerCurveController currentController = null)
    {
        // Returns zero when snapping is off or no vertex exists, and in both cases leaves the
        // guide line as it is.
        if (!isAdsorb)
            return Vector2.zero;
        List<Vector2> points = new List<Vector2>();
        if (m_CurveControllers.Count == 0)
        {
            return Vector2.zero;
        }
        // Vertices are compared by Equals, which keeps the dragged one out of its own snap
        // targets.
        for (int i = 0, n = m_CurveControllers.Count; i < n; i++)
        {
            if (currentController != null)
            {
                if (!currentController.Equals(m_CurveControllers[i]))
                    points.Add(m_CurveControllers[i].Pos);
            }
            else
            {
                points.Add(m_CurveControllers[i].Pos);
            }

        }
        // A 40-unit capture distance is used. A non-zero result is the vector from the snap target
        // to the current point.
        Vector2 offset = MyMathf.Adsorb(currentPos, points, 40, true);
        var adsor = ((CustonDrawLineController)Singleton<UIManager>.Instance.GetController(UIType.CustonDrawLineView)).AdsorLine;
        // The guide marks the snapped spot, which lies at currentPos minus the offset. For
        // (105,300) with offset (5,0), a vertical guide is drawn at x = 100.
        if (offset != Vector2.zero)
        {
            if (!adsor.activeSelf)
            {
                adsor.SetActive(true);
            }

            // A snap on x alone gets a tall thin vertical guide, and a snap on y alone gets a wide
            // flat horizontal guide.
            if (offset.x != 0 && offset.y == 0)
            {
                adsor.GetComponent<RectTransform>().anchoredPosition = new Vector2(currentPos.x - offset.x, 0);
                adsor.GetComponent<RectTransform>().sizeDelta = new Vector2(2, 5000);
            }
            else if (offset.y != 0 && offset.x == 0)
            {
                adsor.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, currentPos.y - offset.y);
                adsor.GetComponent<RectTransform>().sizeDelta = new Vector2(5000, 2);
            }
            else
            {
                // A snap on both axes puts a horizontal guide through the snapped point itself.
                adsor.GetComponent<RectTransform>().anchoredPosition = new Vector2(currentPos.x - offset.x, currentPos.y - offset.y);
                adsor.GetComponent<RectTransform>().sizeDelta = new Vector2(5000, 2);
            }
        }
        else
        {
            // No snap hides the guide.
            adsor.SetActive(false);
        }
        return offset;
    }

    /// <summary>
    /// 显示设置中线面板
    /// </summary>
    /// <param name="CurrentController"></param>
    void SelectCenterLine(BezerCurveController CurrentController)
    {
        // Moving from one edge to another cancels the pending hide from DeSelectCenterLine, so the
        // panel does not flicker.
        if (IsInvoking("WaitTime"))
            CancelInvoke("WaitTime");
        if (m_CurveControllers.IndexOf(CurrentController) == 0)//如果是选中的最上面那条线就return,因为最上面那条线为天花线
            return;
        SelectCurveController(CurrentController);
        // The panel is turned to the edge's angle from +x. For an edge from (0,0) to (0,100), the
        // angle is 90 degrees and the normal (-100,0) points left.
        Vector2 offsetPos = m_CurrentSelectedCurveController.GetNextController.Pos - m_CurrentSelectedCurveController.Pos;
        float rotationZ = Vector2.SignedAngle(new Vector2(1, 0), offsetPos);
        Vector3 rotation = new Vector3(0, 0, rotationZ);
        offsetPos = new Vector2(-offsetPos.y, offsetPos.x);
        // The panel sits 50 units along the normal from the edge's curve handle.
        Vector2 pos = m_CurrentSelectedCurveController.GetCurveControllerPos + (offsetPos.normalized * 50);
        ((CustonDrawLineController)Singleton<UIManager>.Instance.GetController(UIType.CustonDrawLineView)).SetEditEdgePanelActive(true, pos, rotation);
    }

    /// <summary>
    /// 隐藏设置中线面板
    /// </summary>
    /// <param name="CurrentController"></param>
    void DeSelectCenterLine(BezerCurveController CurrentController)
    {
        // The hide is delayed 0.2 seconds so that SelectCenterLine can cancel it when the pointer
        // reaches another edge.
        Invoke("WaitTime", 0.2f);//等待一段时间关闭
    }

    /// <summary>
    /// Called by name through Invoke, so renaming it silently stops the panel from hiding.
    /// </summary>
    void WaitTime()
    {
        ((CustonDrawLineController)Singleton<UIManager>.Instance.GetController(UIType.CustonDrawLineView)).SetEditEdgePanelActive(false, Vector2.zero, Vector3.zero);
    }

    /// <summary>
    /// 拖动中线
    /// </summary>
    /// <param name="mousePos"></param>
    /// <param name="controller"></param>
    /// <returns></returns>
    Vector2 DragCenterLine(Vector2 mousePos, BezerCurveController controller)
    {
        // Returns the offset for dragging a whole edge, named by its start vertex. Any refused
        // drag returns zero.
        Vector2 offset = Vector2.zero;
        int count = m_CurveControllers.Count;
        int index = m_CurveControllers.IndexOf(controller);
        // The top edge moves only vertically, and the drag is refused if any vertex from index 2
        // on is already above vertex 0.
        if (index == 0)
        {
            for (int i = 2; i < count; i++)
            {
                if (m_CurveControllers[0].Pos.y < m_CurveControllers[i].Pos.y)
                {
                    HTTPEvents.InfoTipsHandle("非法拖动(超过天花板基线)");
                    return offset;
                }
            }
            offset.y = mousePos.y - controller.Pos.y;
        }
        else if (index == 1 || index == count - 1)//垂直
        {
            // Edges 1 and the last one are the two side edges. They move only sideways, so their
            // midpoint x follows the pointer.
            offset.x = mousePos.x - (controller.Pos.x + controller.GetNextController.Pos.x) / 2;
        }
        else
        {
            // Edges within 5 units of vertical or horizontal move on one axis only. A horizontal
            // edge touching the area above the baseline is refused.
            if (Mathf.Abs(controller.Pos.x - controller.GetNextController.Pos.x) < 5)//垂直
            {
                offset.x = mousePos.x - (controller.Pos.x + controller.GetNextController.Pos.x) / 2;
            }
            else if (Mathf.Abs(controller.Pos.y - controller.GetNextController.Pos.y) < 5)//水平
            {
                if (controller.Pos.y > m_CurveControllers[0].Pos.y || controller.GetNextController.Pos.y > m_CurveControllers[0].Pos.y)
                {
                    HTTPEvents.InfoTipsHandle("非法拖动(超过天花板基线)");
                    return offset;
                }
                offset.y = mousePos.y - (controller.Pos.y + controller.GetNextController.Pos.y) / 2;
            }
            else//水平垂直
            {
                if (controller.Pos.y > m_CurveControllers[0].Pos.y || controller.GetNextController.Pos.y > m_CurveControllers[0].Pos.y)
                {
                    HTTPEvents.InfoTipsHandle("非法拖动(超过天花板基线)");
                    return offset;
                }
                // A slanted edge moves freely so that its midpoint lands on the pointer.
                offset = mousePos - (controller.Pos + controller.GetNextController.Pos) / 2;
            }
        }

        //检测线段是否相交
        if (IsLinesCorss(offset, controller, false))
        {
            HTTPEvents.InfoTipsHandle("非法拖动(线段不可相交)");
            offset = Vector2.zero;//set掉防止意外
        }

        // The two neighbouring edges are measured after the shift, in the same units as GetLength.
        // For example, 1200 canvas units at scale 1 is 1.2, which is over 1 and cancels the drag.
        float length1 = (Vector2.Distance(controller.Pos + offset, controller.GetLastController.Pos) / 1000) / controller.GetScaleFactor;
        float length2 = (Vector2.Distance(controller.GetNextController.Pos + offset, controller.GetNextController.GetNextController.Pos) / 1000) / controller.GetScaleFactor;
        if (length1 > 1 || length2 > 1)
        {
            HTTPEvents.InfoTipsHandle(InfoStr.The_Length_Is_More_Than_1_Meters);
            offset = Vector2.zero;
        }
        return offset;
    }

    /// <summary>
    /// 检测线段相交
    /// </summary>
    /// <returns></returns>
    bool IsLinesCorss(Vector2 offset, BezerCurveController controller, bool IsMovePointOrMoveLine)
    {
        return false;
    }


    /// <summary>
    /// 修改顶点位置结束编辑后判断修改后的顶点位置是否失去焦点
    /// 1是否在图范围内
    /// </summary>
    /// <param name="offset">位置增量</param>
    /// <param name="controller"></param>
    Vector2 InputFieldEndEdit(Vector2 offset, BezerCurveController controller)
    {
        // Handles a typed change to an edge. The target position is checked against the drawing
        // area before Moving shifts the edge's end vertex.
        Canvas parent = GlobalValue._UIParent.GetComponent<Canvas>();

        // On the closing edge, whose next vertex is vertex 0, Moving will shift the vertex before
        // instead. The check therefore tests this vertex moved the opposite way.
        if (m_CurveControllers.IndexOf(controller.GetNextController) == 0)
        {
            // An out-of-area result refreshes this vertex's UI, shows a tip and changes nothing.
            Vector2 Pos = controller.Pos - offset;
            if (!MyMathf.IsRectangleContainsThePoint(Pos, canvasRectTransform, parent))
            {
                controller.RefreshUI();
                HTTPEvents.InfoTipsHandle(InfoStr.Beyond_The_Drawing_Area);
                return Vector2.zero;
            }

            Moving(offset, controller.GetNextController);
        }
        else
        {
            // For any other edge, the check tests the next vertex at its new position.
            Vector2 Pos = offset + controller.GetNextController.Pos;
            if (!MyMathf.IsRectangleContainsThePoint(Pos, canvasRectTransform, parent))
            {
                controller.RefreshUI();
                HTTPEvents.InfoTipsHandle(InfoStr.Beyond_The_Drawing_Area);
                return Vector2.zero;
            }
            Moving(offset, controller.GetNextController);
        }
        // The result is always zero because the movement is applied through Moving and not
        // returned.
        return Vector2.zero;
    }


    /// <summary>
    /// Moves a vertex by offset and updates its neighbours. If an edge reaches length 1, or a
    /// vertex ends up above vertex 0, it calls itself once with the opposite shift to undo.
    /// </summary>
    void Moving(Vector2 offset, BezerCurveController controller)
    {
        bool isOverLength = false;
        // Vertex 0 stays fixed. The offset is negated and applied to the vertex before it instead.
        if (m_CurveControllers.IndexOf(controller) == 0)
        {
            offset = Vector2.zero - offset;

            // When the edge before that vertex is within 5 units of horizontal, its start vertex
            // moves too, so the edge stays level.
            if (Mathf.Abs(controller.GetLastController.Pos.y - controller.GetLastController.GetLastController.Pos.y) < 5)
            {
                controller.GetLastController.GetLastController.Pos = controller.GetLastController.GetLastController.Pos + offset;
                controller.GetLastController.GetLastController.RefreshUI();
                if (!isOverLength)
                    isOverLength = controller.GetLastController.GetLastController.GetLength >= 1 ? true : false;
                controller.GetLastController.GetLastController.SetControllerPos(controller.GetLastController.GetLastController.Pos);
            }
            controller.GetLastController.Pos = controller.GetLastController.Pos + offset;
            controller.GetLastController.RefreshUI();
            if (!isOverLength)
                isOverLength = controller.GetLastController.GetLength >= 1 ? true : false;
            controller.GetLastController.SetControllerPos(controller.GetLastController.Pos);

        }
        else
        {
            // A vertical move also carries any neighbour joined to this vertex by a
            // near-horizontal edge longer than 10 units, so the edge stays horizontal.
            if (offset.x == 0 && offset.y != 0)
            {
                if (Mathf.Abs(controller.Pos.y - controller.GetNextController.Pos.y) < 5 && Vector2.Distance(controller.Pos, controller.GetNextController.Pos) > 10)
                {
                    controller.GetNextController.Pos = controller.GetNextController.Pos + offset;
                }
                if (Mathf.Abs(controller.Pos.y - controller.GetLastController.Pos.y) < 5 && Vector2.Distance(controller.Pos, controller.GetLastController.Pos) > 10)
                {
                    controller.GetLastController.Pos = controller.GetLastController.Pos + offset;
                    controller.GetLastController.GetLastController.RefreshUI();
                    if (!isOverLength)
                        isOverLength = controller.GetLastController.GetLastController.GetLength >= 1 ? true : false;
                    controller.GetLastController.GetLastController.SetControllerPos(controller.GetLastController.GetLastController.Pos);
                }
            }
            // A horizontal move carries neighbours joined by near-vertical edges in the same way.
            if (offset.x != 0 && offset.y == 0)
            {
                if (Mathf.Abs(controller.Pos.x - controller.GetNextController.Pos.x) < 5 && Vector2.Distance(controller.Pos, controller.GetNextController.Pos) > 10)
                {
                    controller.GetNextController.Pos = controller.GetNextController.Pos + offset;
                }
                if (Mathf.Abs(controller.Pos.x - controller.GetLastController.Pos.x) < 5 && Vector2.Distance(controller.Pos, controller.GetLastController.Pos) > 10)
                {
                    controller.GetLastController.Pos = controller.GetLastController.Pos + offset;
                    controller.GetLastController.GetLastController.RefreshUI();
                    if (!isOverLength)
                        isOverLength = controller.GetLastController.GetLastController.GetLength >= 1 ? true : false;
                    controller.GetLastController.GetLastController.SetControllerPos(controller.GetLastController.GetLastController.Pos);
                }
            }
            // The vertex and both neighbours are refreshed, and each edge is checked against the
            // length limit of 1.
            controller.Pos = controller.Pos + offset;
            controller.RefreshUI();
            if (!isOverLength)
                isOverLength = controller.GetLength >= 1 ? true : false;
            controller.SetControllerPos(controller.Pos);
            controller.GetLastController.RefreshUI();
            if (!isOverLength)
                isOverLength = controller.GetLastController.GetLength >= 1 ? true : false;
            controller.GetLastController.SetControllerPos(controller.GetLastController.Pos);
            controller.GetNextController.RefreshUI();
            if (!isOverLength)
                isOverLength = controller.GetNextController.GetLength >= 1 ? true : false;
            controller.GetNextController.SetControllerPos(controller.GetNextController.Pos);
        }
        // In the vertex 0 case, offset has already been negated, and Moving negates it again, so
        // both branches undo the shift just made.
        if (isOverLength)
        {
            HTTPEvents.InfoTipsHandle(InfoStr.The_Length_Is_More_Than_1_Meters);
            Moving(m_CurveControllers.IndexOf(controller) == 0 ? offset : -offset, controller);
        }

        // Vertex 0 marks the ceiling height, and any other vertex above it also rolls back the
        // move.
        bool isBeyondNote1 = false;
        for (int i = 1, n = m_CurveControllers.Count; i < n; i++)
        {
            if (m_CurveControllers[0].Pos.y < m_CurveControllers[i].Pos.y)
            {
                isBeyondNote1 = true;
                break;
            }
        }
        if (isBeyondNote1)
        {
            HTTPEvents.InfoTipsHandle("非法拖动(超过天花板基线)");
            Moving(m_CurveControllers.IndexOf(controller) == 0 ? offset : -offset, controller);
        }
    }

    /// <summary>
    /// 画布放缩
    /// </summary>
    void ScaleCanvas()
    {
        // The scroll amount is used as a relative zoom step; zero means no scroll this frame.
        float scaleFactor = Input.GetAxis("Mouse ScrollWheel");
        if (scaleFactor == 0)
            return;
        if (m_CurveControllers == null)
            return;
        // Positions scale about the canvas origin. A step of 0.1 moves (200,100) to (220,110).
        for (int i = 0, n = m_CurveControllers.Count; i < n; i++)
        {
            m_CurveControllers[i].Pos = m_CurveControllers[i].Pos * (1 + scaleFactor);
        }
        // Each vertex also records the step, and that scale factor is what Points and the length
        // checks divide by, so saved sizes do not depend on zoom.
        for (int i = 0, n = m_CurveControllers.Count; i < n; i++)
        {
            m_CurveControllers[i].SetScaleFactor(scaleFactor);
        }
    }


    /// <summary>
    /// 画布移动
    /// </summary>
    void DragMovingCanvas()
    {
        // Skipped before Init, when there is no canvas or camera yet.
        if (canvasRectTransform == null || m_CurrentUICam == null)
            return;
        // Pressing the right button records where the pan starts, in the start point shared with
        // selection.
        if (Input.GetMouseButtonDown(1))
        {
            Vector2 pos;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, Input.mousePosition, m_CurrentUICam, out pos))
                return;
            m_SelectStartPos = pos;
        }
        if (Input.GetMouseButton(1))
        {
            Vector2 pos;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, Input.mousePosition, m_CurrentUICam, out pos))
                return;
            // Each frame moves the outline by the pointer's change since the last frame, then
            // makes the current position the new reference.
            Vector2 offset = pos - m_SelectStartPos;
            m_SelectStartPos = pos;
            for (int i = 0, n = m_CurveControllers.Count; i < n; i++)
            {
                m_CurveControllers[i].SetControllerOffset(offset);
            }
            // UI is refreshed only after every vertex has moved, so each edge is drawn between
            // ends that have both been shifted.
            for (int i = 0, n = m_CurveControllers.Count; i < n; i++)
            {
                m_CurveControllers[i].RefreshUI();
            }
        }
    }

    /// <summary>
    /// 读取数据后将点的左边重新排序
    /// </summary>
    /// <param name="data"></param>
    void ReSortList(ref List<Vector2> data)
    {
        // Finds the vertex with the largest y and, among ties, the smallest x, then rotates the
        // list so that this vertex comes last.
        List<int> controllerList = new List<int>();
        float maxY = data[0].y;
        for (int i = 1, n = data.Count; i < n; i++)
        {
            if (maxY < data[i].y)
            {
                maxY = data[i].y;
            }
        }
        // Collects every index whose y equals the top value, so ties are all considered.
        foreach (var item in data)
        {
            if (item.y == maxY)
            {
                controllerList.Add(data.IndexOf(item));
            }
        }
        // Despite its name, maxX keeps the smallest x among the tied vertices.
        float maxX = data[controllerList[0]].x;
        int maxNum = controllerList[0];
        for (int i = 1, n = controllerList.Count; i < n; i++)
        {
            if (maxX > data[controllerList[i]].x)
            {
                maxX = data[controllerList[i]].x;
                maxNum = controllerList[i];
            }
        }
        // Example: with five points and the chosen index 2, items 0 to 2 move to the end, giving
        // the order 3, 4, 0, 1, 2.
        List<Vector2> firstData = data.GetRange(0, maxNum + 1);
        data.RemoveRange(0, maxNum + 1);
        data.AddRange(firstData);
    }
}
