/*
 * Runs an in-scene modelling editor for ProBuilder shapes. Each frame, Update reads keys in
 * GetInput, then either turns the transform gizmo's motion into edits through AxisUpdate or passes
 * mouse clicks to the branch for the current static EditorState: picking, drawing, extruding,
 * boolean picks or dragging. Assigning the State property is what switches modes: it toggles the
 * cursor and calls StateChange, which tears down or builds the face preview, the edge and vertex
 * markers and the gizmo for the new mode. Selection methods place the gizmo object axisObj and
 * RecordLast snapshots it, so later frames apply only the change since that snapshot. Drawn
 * outlines collect in drawVertexs until DrawPro builds a shape and DrawExtrude raises it.
 */
#pragma warning disable 0219, 0168
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using ProBuilder2.Common;
using ProBuilder2.MeshOperations;

//游戏控制类 挂在工具引用根节点下，用于控制模式切换和物体选择拖拽及实时功能
public class ModelEditor : MonoBehaviour
{
    /// <summary>
    /// 摄像机
    /// </summary>
    private Camera m_Camera;
    /// <summary>
    /// Taken from the camera controller in Start and used only by Focus, which centres the view on
    /// the selection.
    /// </summary>
    private BirdViewBehaviour birdViewBehaviour;

    /// <summary>
    /// Static, so one mode is shared by every ModelEditor. Update reads this field directly, while
    /// changes go through State so that StateChange runs.
    /// </summary>
    private static EditorState state;

    /// <summary>
    /// 两点确定的线预设
    /// </summary>
    private GameObject edgePre;
    /// <summary>
    /// 顶点的方块预设
    /// </summary>
    private GameObject vertexPre;
    /// <summary>
    /// 地板物体
    /// </summary>
    private GameObject map;
    /// <summary>
    /// 附着物体
    /// </summary>
    private GameObject attach;
    /// <summary>
    /// 附加物体层级
    /// </summary>
    private int attachLayer;
    GameObject attachChild;
    /// <summary>
    /// 当前选择单位
    /// </summary>
    private UnitySelection currentSelection;
    /// <summary>
    /// GameObject of the current single selection. Its MeshCollider is switched off while it is
    /// being placed or dragged, so rays pass through it to the surface beneath. The paths in Update
    /// and SelectionPb that replace it switch the old one's collider back on.
    /// </summary>
    private GameObject showInfoObj;
    /// <summary>
    /// 当前点物体
    /// </summary>
    private Transform currentVectex;
    /// <summary>
    /// 多选列表
    /// </summary>
    private List<GameObject> selections;

    /// <summary>
    /// 预览选择物体 
    /// </summary>
    private pb_Object preview;
    /// <summary>
    /// 预览材质
    /// </summary>
    private Material previewMaterial;
    /// <summary>
    /// Template material for drawn shapes; DrawPro gives each new shape its own copy.
    /// </summary>
    private Material mat;

    /// <summary>
    /// Marker holders of the last shape shown in edge or vertex mode: child 1 holds the edge lines
    /// and child 0 the vertex cubes, the order in which DrawPro creates them. Mode changes only
    /// hide them, so the markers are reused on the next visit.
    /// </summary>
    private Transform edgeParent;
    private Transform vertexParent;

    /// <summary>
    /// Set once a drag has really begun, so DragFunc runs its start-up step once per drag.
    /// GetPrefabPro sets it up front because SeletObj has already placed the new object.
    /// </summary>
    private bool draging;
    /// <summary>
    /// While true, Update moves the length labels and refreshes the operation panel every frame.
    /// InitInputFieldLengthValue sets it; leaving object mode or ending the tool clears it.
    /// </summary>
    private bool input;
    /// <summary>
    /// One-shot request to extrude. It is set by pressing LeftShift while the left button is up, or
    /// by a click in extrude or shrink mode. The next face move, rotate or scale calls ShiftExtrude
    /// first and then clears it.
    /// </summary>
    private bool shift;
    /// <summary>
    /// Held-Ctrl flag. In object or multiple mode, a click with it held adds to the selection. In a
    /// drag or a gizmo move it makes one copy first and is then cleared, so one press copies once.
    /// </summary>
    private bool ctrl;
    private pb_Object pb;
    /// <summary>
    /// Gizmo on the editor camera. A nonzero selectedAxis means a handle is held, and Update then
    /// sends the frame to AxisUpdate instead of the click handlers.
    /// </summary>
    TransformGizmo axis;
    /// <summary>
    /// Object the gizmo moves, rotates and scales. Edits are read back from its transform, and
    /// AxisReset parks it at the sentinel position.
    /// </summary>
    Transform axisObj;
    /// <summary>
    /// Snapshot of axisObj taken by RecordLast and advanced after each applied step, so each frame
    /// applies only the change since the previous one.
    /// </summary>
    Vector3 lastPosttion;
    Vector3 lastRotation;
    Vector3 lastScale;
    /// <summary>
    /// Marker index parsed from the clicked marker's name in SelectionEdge or SelectionVertex;
    /// GetDirs reuses it to find the chosen edge.
    /// </summary>
    int index;

    /// <summary>
    /// Given the moved object and the other shapes of the model. Its UpdateInfo returns a
    /// correction that AxisUpdate and DragFunc add to their moves.
    /// </summary>
    public ObjJustifyController moveCtr;
    /// <summary>
    /// Correction last returned by moveCtr.UpdateInfo. It is taken back off the next raw offset
    /// before a new one is applied, so corrections replace each other instead of piling up.
    /// </summary>
    Vector3 justifyOffset;

    /// <summary>
    /// Set by GetCenter to the mean of the selection's rotated and scaled vertices plus the shape's
    /// position. Rotations of one shape or face turn about it.
    /// </summary>
    Vector3 center;              //网格中心
    /// <summary>
    /// Per-vertex stretch vectors from GetDirs, passed to the face and edge scale calls.
    /// </summary>
    List<Vector3> dirs;          //方向列表
    /// <summary>
    /// GlobalValue.initVec3 marks an unset start or end point; the drawing code tests against it to
    /// tell whether a shape has begun.
    /// </summary>
    Vector3 startPos;            //起始点 
    Vector3 endPos;              //终点
    Vector3 hitPos;
    /// <summary>
    /// Outline points of the shape being drawn. They are in world space until DrawPro turns them
    /// into offsets from their mean.
    /// </summary>
    List<Vector3> drawVertexs;          //辅助绘图的顶点列表
    LineRenderer line;            //两点线
    LineRenderer circle;          //两点线
    /// <summary>
    /// Normal of the cap face that DrawPro picks; DrawExtrude moves that face's vertices along it.
    /// </summary>
    Vector3 localNormal;          //面法线
    /// <summary>
    /// In rectangle and circle drawing, true after the first corner or centre is placed and before
    /// the shape is finished.
    /// </summary>
    bool newLine;                 //是否正在绘图
    /// <summary>
    /// Where the right button went down. A right release within 5 pixels of it cancels the
    /// rectangle or circle; a longer right drag does not.
    /// </summary>
    Vector3 rightKeyPos;          //右键点击位置

    Vector3 axisRight;        //右方向 
    Vector3 axisForward;      //前方向
    /// <summary>
    /// Corners from DrawRecting in loop order: start, side corner, opposite corner, other side
    /// corner. Each is lifted 0.02 along the plane normal.
    /// </summary>
    Vector3[] rectVert;      //四个顶点
    /// <summary>
    /// Line renderers under HelpObj3D. DrawRecting uses entry i for the side from corner i to
    /// corner i+1, wrapping at 4, so at least four are needed.
    /// </summary>
    LineRenderer[] alignLine; //矩形的辅助线段

    /// <summary>
    /// vertexEditor and vertexIndex are parallel lists. Entry i holds a distinct vertex position,
    /// rotated and scaled but without the shape's position, and the first vertex index found there.
    /// Vertex marker i is named i.
    /// </summary>
    List<Vector3> vertexEditor;      //点编辑时记录的顶点位置列表
    List<int> vertexIndex;           //点编辑时记录的顶点索引列表
    /// <summary>
    /// edgeEditor and edgeIndex are parallel in the same way for distinct edges, with edge marker i
    /// named i.
    /// </summary>
    List<MyVector2<Vector3>> edgeEditor;         //边编辑时记录的顶点位置列表
    List<MyVector2<int>> edgeIndex;              //边编辑时记录的顶点索引列表

    Transform drawVertexParent;       //顶点父物体
    Transform drawLineParent;         //线父物体

    /// <summary>
    /// Each helper line gets its own copy of this material.
    /// </summary>
    Material helplineMat;       //辅助线材质
    /// <summary>
    /// Shared by the drawing steps. plane is set on the first click of an outline, rectangle or
    /// circle from the surface hit there, and later frames cast onto it instead of onto colliders.
    /// </summary>
    Ray raycast;                //射线
    RaycastHit hit;             //射线碰撞信息
    Plane plane;                //平面
    /// <summary>
    /// During extrusion, the mouse point's distance from the drawing plane in the previous frame.
    /// OneDrawDone resets it to 0 so the next shape starts flat.
    /// </summary>
    float offset;               //间隔
    float rayDistance;          //射线长度

    /// <summary>
    /// Drawn by OnGUI at the pointer whenever State hides the system cursor.
    /// </summary>
    Texture2D myCursor;         //自定义鼠标
    Texture2D shrinkCursor;     //缩放鼠标
    int cursorWidth;            //鼠标宽度
    int cursorHeight;           //鼠标高度

    // Use this for initialization
    /// <summary>
    /// 初始化方法
    /// </summary>
    void Start()
    {
        // The camera, gizmo, helper objects and resources are fetched once here and kept for the
        // life of the component.
        m_Camera = CameraControl.Instance.GetCamera(CameraView.GoodsView);
        axis = m_Camera.GetComponent<TransformGizmo>();       //获得变换夹类的引用
        axisObj = GlobalValue._2DParent.Find("axisObj");  //获得变换物体的引用

        edgePre = Resources.Load<GameObject>("Line/Prefabs/line");
        vertexPre = Resources.Load<GameObject>("Line/Prefabs/proBuilderVertexPre");

        //获取自定义鼠标贴图
        myCursor = Resources.Load<Texture2D>("Line/Textures/cursor");
        shrinkCursor = Resources.Load<Texture2D>("Line/Textures/Shrink");
        // The custom cursor is drawn at the texture's own size.
        cursorWidth = myCursor.width;
        cursorHeight = myCursor.height;

        moveCtr = new ObjJustifyController();

        //初始化数值
        startPos = endPos = GlobalValue.initVec3;
        drawVertexs = new List<Vector3>();
        drawLineParent = GlobalValue._2DParent.Find("drawLineParent");
        drawVertexParent = GlobalValue._2DParent.Find("drawVertexParent");

        //获取材质
        helplineMat = Resources.Load<Material>("Line/Materials/helpline");
        mat = Resources.Load<Material>("Line/Materials/wall");
        previewMaterial = Resources.Load<Material>("Line/Materials/ProSelection");

        // The helper line renderers come back in hierarchy order, and that order fixes which side
        // of the rectangle each one draws.
        alignLine = GlobalValue._2DParent.Find("HelpObj3D").GetComponentsInChildren<LineRenderer>();
        circle = GlobalValue._2DParent.Find("circle").GetComponent<LineRenderer>();
        birdViewBehaviour = CameraControl.Instance.GetCameraBehaviour(CameraView.GoodsView) as BirdViewBehaviour;

        // The selection holder starts empty; currentSelection.pb stays null until a shape is
        // picked.
        currentSelection = new UnitySelection(null, null);
        selections = new List<GameObject>();
        edgeEditor = new List<MyVector2<Vector3>>();
        edgeIndex = new List<MyVector2<int>>();
        vertexEditor = new List<Vector3>();
        vertexIndex = new List<int>();
        dirs = new List<Vector3>();
        rectVert = new Vector3[4];
    }

    private void OnEnable()
    {
        // The surface is read again on every enable, so a changed surface takes effect when the
        // editor is turned back on.
        SetSurface(GetComponent<PolyBuildering>());

        // The editor listens for prefab placement and model commands only while enabled; OnDisable
        // removes the same two handlers.
        EventDispatcher.AddListener<int, Vector3>(MyEventType.GetPrefabPro, GetPrefabPro);
        EventDispatcher.AddListener<PolyModelEventType>(MyEventType.PolyModelEvent, PolyModelEvent);
    }

    /// <summary>
    /// Takes the surface being built on, its own layer and its picking plane from polyBuild; it
    /// also hands them over when it starts building, which is after the tool's basic tab has
    /// enabled this editor.
    /// </summary>
    public void SetSurface(PolyBuildering polyBuild)
    {
        // SelectionPb, SelectionMultiple and Boolean reject hits on attach and map, so clicking
        // the surface does not select it there.
        attach = polyBuild.attach;
        attachLayer = polyBuild.attachLayer;
        map = polyBuild.map;
    }

    // Update is called once per frame
    void Update()
    {
        // While length input is active, the labels follow the selection on screen every frame.
        if (input)
        {
            UpdateLengthUIPos();
            Singleton<UIManager>.Instance.Refresh(UIType.ModelOperationView);
        }
        // Keys are read first, so Shift, Ctrl and the mode keys already count for this frame's
        // clicks and gizmo edits.
        GetInput();

        // A held gizmo handle takes over the frame: none of the click branches below run while it
        // is dragged.
        if (axis.selectedAxis != 0)
        {
            AxisUpdate();
        }

        else
        {
            // Clicks over UI are ignored. This return also skips the drag step at the end, so a
            // dragged object holds still while the pointer is over UI.
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }
            //鼠标点击检测创建
            if (state == EditorState.none)
            {
                // With no mode, a release on a shape selects it and enters object mode. The State
                // setter runs StateChange before PrepareObjEditor places the gizmo.
                if (Input.GetMouseButtonUp(0))
                {
                    if (SelectionPb(Input.mousePosition))
                    {
                        State = EditorState.objEditor;
                        PrepareObjEditor();
                    }
                }
            }

            //编辑选中的物体
            else if (state == EditorState.objEditor)
            {
                // On a press with Ctrl held and a shape selected, the selection grows. Otherwise a
                // press on the selected shape starts a drag, which the end of this method handles
                // in the same frame.
                if (Input.GetMouseButtonDown(0))
                {
                    if (ctrl && showInfoObj)
                    {
                        SelectionMultiple(Input.mousePosition);
                    }
                    else
                    {
                        SelectionDrag(Input.mousePosition);
                    }
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    // A release on another shape switches the single selection without leaving
                    // object mode.
                    if (SelectionPb(Input.mousePosition))
                    {
                        PrepareObjEditor();
                    }
                }

                else if (Input.GetMouseButtonDown(1))       //取消选择
                {
                    // Cancel restores the selection's collider, hides the box and the panel, and
                    // returns to no mode.
                    AxisReset();

                    if (showInfoObj)
                    {
                        showInfoObj.GetComponent<MeshCollider>().enabled = true;
                    }
                    DrawBoundBoxOfSelectedModel.Instance.SetBoundBoxActive = false;
                    showInfoObj = null;

                    Singleton<UIManager>.Instance.HideUI(UIType.ModelOperationView);
                    State = EditorState.none;
                }
            }
            else if (state == EditorState.multiple)
            {
                // The panel refreshes every frame while several shapes are selected.
                Singleton<UIManager>.Instance.Refresh(UIType.ModelOperationView);
                if (Input.GetMouseButtonDown(0))
                {
                    // A Ctrl-click keeps adding; a plain click on a valid shape drops back to
                    // single object mode.
                    if (ctrl)
                    {
                        SelectionMultiple(Input.mousePosition);
                    }
                    else if (SelectionPb(Input.mousePosition))
                    {
                        State = EditorState.objEditor;
                        PrepareObjEditor();
                    }
                }
                else if (Input.GetMouseButtonDown(1))       //取消选择
                {
                    AxisReset();

                    if (showInfoObj)
                    {
                        showInfoObj.GetComponent<MeshCollider>().enabled = true;
                    }
                    // Unlike the single-object cancel, this one also empties the multiple
                    // selection list.
                    selections.Clear();
                    DrawBoundBoxOfSelectedModel.Instance.SetBoundBoxActive = false;
                    showInfoObj = null;

                    Singleton<UIManager>.Instance.HideUI(UIType.ModelOperationView);
                    State = EditorState.none;
                }
            }

            //单表面模式下检测点击
            else if (state == EditorState.faceEditor)
            {
                // Face mode picks a face on release; the gizmo then edits that face.
                if (Input.GetMouseButtonUp(0))
                {
                    SelectionFaceCheck(Input.mousePosition);
                }
            }

            else if (state == EditorState.drawing)
            {
                // Each drawing mode reads its own clicks and updates its preview every frame.
                DrawLine();
            }

            else if (state == EditorState.drawRect)
            {
                DrawRectUpdate();
            }

            else if (state == EditorState.drawCircle)
            {
                DrawCircleUpdate();
            }

            else if (state == EditorState.drawExtrude)
            {
                DrawExtrude();
            }

            else if (state == EditorState.extrude || state == EditorState.shrink)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    // Setting shift makes the first gizmo edit of the picked face extrude a new
                    // face before moving or scaling it.
                    shift = true;
                    SelectionFaceCheck(Input.mousePosition);
                }
            }

            else if (state == EditorState.edgeEditor)
            {
                // Edge and vertex modes work in two stages. With no shape held, a release picks
                // one and builds its markers; after that, releases pick a marker.
                if (currentSelection.pb == null) //选择物体
                {
                    if (Input.GetMouseButtonUp(0) && SelectionPb(Input.mousePosition))
                    {
                        PrepareEdgeEditor();
                    }
                }
                else//编辑物体
                {
                    if (Input.GetMouseButtonUp(0))       //选择线编辑
                    {
                        SelectionEdge(Input.mousePosition);
                    }
                }
            }

            else if (state == EditorState.pointEditor)
            {
                if (currentSelection.pb == null) //选择物体
                {
                    if (Input.GetMouseButtonUp(0) && SelectionPb(Input.mousePosition))
                    {
                        PrepareVertexEditor();
                    }
                }
                else//编辑物体
                {
                    if (Input.GetMouseButtonUp(0))      //选择顶点编辑
                    {
                        SelectionVertex(Input.mousePosition);
                    }
                }
            }

            else if (state == EditorState.boolean_Intersection || state == EditorState.boolean_Subtract || state == EditorState.boolean_Union)
            {
                // Boolean modes wait for the second operand; the current selection is the first.
                Boolean();
            }

        }
        // This check sits outside the branch above, so a drag entered by SelectionDrag this frame
        // already moves this frame. Grabbing a gizmo handle during a drag returns to object mode,
        // yet DragFunc still runs once more here.
        if (state == EditorState.draging)
        {
            if (axis.selectedAxis != 0)//拖拽中变换轴操作模型
            {
                State = EditorState.objEditor;

                if (showInfoObj)
                {
                    showInfoObj.GetComponent<MeshCollider>().enabled = true;
                }
            }
            DragFunc();
        }
    }

    private void OnGUI()
    {
        // When the system cursor is hidden, the texture is drawn with its lower-left corner at the
        // pointer. GUI y grows downward, so y is flipped and the height subtracted. With a
        // 1080-pixel screen, mouse y 100 and a 32-pixel texture, the rect runs from y 948 to 980,
        // the pointer's GUI row.
        if (!Cursor.visible)
        {
            Vector3 mousePos = Input.mousePosition;
            GUI.DrawTexture(new Rect(mousePos.x, Screen.height - mousePos.y - cursorHeight, cursorWidth, cursorHeight), myCursor);
        }
    }

    /// <summary>
    /// Stops the per-frame label update and tears down the length controls, gizmo placement and
    /// bounding box. It leaves state and currentSelection as they are.
    /// </summary>
    public void EndBuilder()
    {
        input = false;
        // The selection ends with the tool (its shape loses its collider as the tool ends), so
        // the tool opened on another surface starts with none.
        showInfoObj = null;
        DestroyModelLengthController();
        AxisReset();
        DrawBoundBoxOfSelectedModel.Instance.DestroyBoundBox();
    }

    /// <summary>
    /// Removes the two handlers added in OnEnable, then ends the tool.
    /// </summary>
    private void OnDisable()
    {
        EventDispatcher.RemoveListener<int, Vector3>(MyEventType.GetPrefabPro, GetPrefabPro);
        EventDispatcher.RemoveListener<PolyModelEventType>(MyEventType.PolyModelEvent, PolyModelEvent);
        EndBuilder();
    }

    /// <summary>
    /// Centres the gizmo on the current selection. GetCenter comes first because it reads the mode
    /// and the selected shape or face. AxisReset clears rotation and scale, and RecordLast runs
    /// last so the first gizmo frame has zero change.
    /// </summary>
    private void SetAxis()
    {
        GetCenter();
        AxisReset();
        axisObj.position = center;
        RecordLast();
    }

    /// <summary>
    /// Places the gizmo at a given point without taking a snapshot; SelectionMultiple sets
    /// lastPosttion itself afterwards.
    /// </summary>
    private void SetAxis(Vector3 center)
    {
        AxisReset();
        axisObj.position = center;
    }

    /// <summary>
    /// 准备对应状态
    /// </summary>
    private void PrepareState()
    {
        // Tears down the previous mode's visuals. The face preview is destroyed, but the markers
        // are only hidden so they can be reused. The gizmo is then reset, and it is put back on
        // the shape only in object mode with a shape selected.
        if (preview)
        {
            Destroy(preview.gameObject);
        }

        if (edgeParent)
        {
            edgeParent.gameObject.SetActive(false);
        }

        if (vertexParent)
        {
            vertexParent.gameObject.SetActive(false);
        }

        AxisReset();

        if (state == EditorState.objEditor && currentSelection.pb != null)
        {
            SetAxis();
        }
    }

    /// <summary>
    /// Same teardown as PrepareState, but the gizmo is always centred. currentSelection.pb must
    /// already be set, since GetCenter reads it.
    /// </summary>
    private void PrepareObjEditor()
    {
        if (preview)
        {
            Destroy(preview.gameObject);
        }

        if (edgeParent)
        {
            edgeParent.gameObject.SetActive(false);
        }

        if (vertexParent)
        {
            vertexParent.gameObject.SetActive(false);
        }

        SetAxis();
    }

    /// <summary>
    /// Builds one clickable line per distinct edge of the selected shape, reusing marker children
    /// from earlier visits. It returns at once with no selection; Update's edge branch relies on
    /// this until a shape is picked.
    /// </summary>
    private void PrepareEdgeEditor()
    {
        if (currentSelection.pb == null)
        {
            return;
        }

        if (preview)
        {
            Destroy(preview.gameObject);
        }

        AxisReset();
        // The snapshot is taken after the reset, so moving an edge starts from zero change.
        RecordLast();

        // Edges come from ProBuilder's winged-edge list, which has one entry per face side, so a
        // side shared by two faces appears twice before the filter below.
        List<pb_Edge> edges = pb_WingedEdge.GetWingedEdges(currentSelection.pb, false).Select(y => y.edge.local).ToList();
        edgeEditor.Clear();
        edgeIndex.Clear();

        MyVector2<Vector3> _edgeEditor;
        // Multiplying a Vector3 by a Matrix4x4 goes through a Vector4 with w = 0, so only rotation
        // and scale apply. The shape's position is added later, where the marker positions are
        // set.
        Matrix4x4 localToWorld = currentSelection.pb.transform.localToWorldMatrix;

        foreach (pb_Edge _edge in edges)
        {
            _edgeEditor = new MyVector2<Vector3>(localToWorld * pb.vertices[_edge.x], localToWorld * pb.vertices[_edge.y]);

            // IncludeEdge drops a side whose ends match a kept one in either order. Shared sides,
            // and vertices split per face, therefore count once, and edgeIndex keeps the vertex
            // indices of the kept copy.
            if (IncludeEdge(_edgeEditor))
            {
                edgeEditor.Add(_edgeEditor);
                edgeIndex.Add(new MyVector2<int>(_edge.x, _edge.y));
            }
        }

        if (edgeParent)
        {
            edgeParent.gameObject.SetActive(false);
        }

        if (vertexParent)
        {
            vertexParent.gameObject.SetActive(false);
        }

        // Child 1 is the "edge" holder, which DrawPro creates second.
        edgeParent = currentSelection.pb.transform.GetChild(1);
        LineRenderer lineRender;
        int childCount = edgeParent.childCount;
        GameObject line;

        // There are three cases. With no markers yet, one is created per edge. With exactly the
        // right count, the existing ones are just moved. Otherwise existing children are moved up
        // to their count and the rest are created; when there are more children than edges, the
        // extra ones are left as they are.
        if (edgeParent.childCount == 0)//创建engin
        {
            for (int i = 0, Count = edgeEditor.Count; i < Count; i++)
            {
                line = Instantiate(edgePre);
                // Marker names are their list index; SelectionEdge parses the name back into that
                // index.
                line.name = i.ToString();
                line.transform.parent = edgeParent;
                lineRender = line.GetComponent<LineRenderer>();
                lineRender.SetPosition(0, edgeEditor[i].x + currentSelection.pb.transform.position);
                lineRender.SetPosition(1, edgeEditor[i].y + currentSelection.pb.transform.position);
                // The collider gives SelectionEdge's raycast something to hit on the line.
                line.gameObject.AddComponent<BoxCollider>();
            }
        }
        else if (childCount == edgeEditor.Count)
        {
            edgeParent.gameObject.SetActive(true);
            for (int i = 0, Count = edgeEditor.Count; i < Count; i++)
            {
                line = edgeParent.GetChild(i).gameObject;
                lineRender = line.GetComponent<LineRenderer>();
                lineRender.SetPosition(0, edgeEditor[i].x + currentSelection.pb.transform.position);
                lineRender.SetPosition(1, edgeEditor[i].y + currentSelection.pb.transform.position);
                // A moved line gets a new collider through UpdateCollide.
                UpdateCollide(line.transform);
            }
        }
        else
        {
            edgeParent.gameObject.SetActive(true);
            for (int i = 0, Count = edgeEditor.Count; i < Count; i++)
            {
                if (childCount <= i)
                {
                    line = Instantiate(edgePre);
                    line.name = i.ToString();
                    line.transform.parent = edgeParent;
                    lineRender = line.GetComponent<LineRenderer>();
                    lineRender.SetPosition(0, edgeEditor[i].x + currentSelection.pb.transform.position);
                    lineRender.SetPosition(1, edgeEditor[i].y + currentSelection.pb.transform.position);
                    line.gameObject.AddComponent<BoxCollider>();
                }
                else
                {
                    line = edgeParent.GetChild(i).gameObject;
                    lineRender = line.GetComponent<LineRenderer>();
                    lineRender.SetPosition(0, edgeEditor[i].x + currentSelection.pb.transform.position);
                    lineRender.SetPosition(1, edgeEditor[i].y + currentSelection.pb.transform.position);
                    UpdateCollide(line.transform);
                }
            }
        }
    }

    /// <summary>
    /// Builds one marker cube per distinct vertex position of the selected shape. Like
    /// PrepareEdgeEditor, it returns at once with no selection.
    /// </summary>
    private void PrepareVertexEditor()
    {
        if (currentSelection.pb == null)
        {
            return;
        }

        if (preview)
        {
            Destroy(preview.gameObject);
        }

        AxisReset();
        RecordLast();

        vertexEditor.Clear();
        vertexIndex.Clear();

        Matrix4x4 localToWorld = currentSelection.pb.transform.localToWorldMatrix;

        Vector3 vertex;

        // ProBuilder keeps separate vertices per face, so several indices can share a position.
        // List.Contains compares Vector3 values exactly, and only the first index at each position
        // is kept; a cube corner used by three faces gives one entry.
        for (int i = 0, Count = currentSelection.pb.vertexCount; i < Count; i++)
        {
            vertex = localToWorld * currentSelection.pb.vertices[i];

            if (!vertexEditor.Contains(vertex))
            {
                vertexEditor.Add(vertex);
                vertexIndex.Add(i);
            }
        }
        if (edgeParent)
        {
            edgeParent.gameObject.SetActive(false);
        }

        if (vertexParent)
        {
            vertexParent.gameObject.SetActive(false);
        }

        // Child 0 is the "vertex" holder, which DrawPro creates first.
        vertexParent = currentSelection.pb.transform.GetChild(0);
        GameObject vetexpoint;
        int childCount = vertexParent.childCount;

        // The same create, reuse and top-up cases apply as for edges; children beyond the needed
        // count stay as they are.
        if (childCount == 0)//创建engin
        {
            for (int i = 0, Count = vertexEditor.Count; i < Count; i++)
            {
                vetexpoint = Instantiate(vertexPre);
                // Names are list indices, which SelectionVertex parses back.
                vetexpoint.name = i.ToString();
                vetexpoint.transform.parent = vertexParent;
                vetexpoint.transform.position = vertexEditor[i] + currentSelection.pb.transform.position;
            }
        }
        else if (childCount == vertexEditor.Count)
        {
            vertexParent.gameObject.SetActive(true);
            for (int i = 0, Count = vertexEditor.Count; i < Count; i++)
            {
                vetexpoint = vertexParent.GetChild(i).gameObject;
                vetexpoint.transform.position = vertexEditor[i] + currentSelection.pb.transform.position;
            }
        }
        else
        {
            vertexParent.gameObject.SetActive(true);
            for (int i = 0, Count = vertexEditor.Count; i < Count; i++)
            {
                if (childCount <= i)
                {
                    vetexpoint = Instantiate(vertexPre);
                    vetexpoint.name = i.ToString();
                    vetexpoint.transform.parent = vertexParent;
                }
                else
                {
                    vetexpoint = vertexParent.GetChild(i).gameObject;
                }
                vetexpoint.transform.position = vertexEditor[i] + currentSelection.pb.transform.position;
            }
        }
    }

    /// <summary>
    /// 从外部（UI）选择
    /// </summary>
    /// <param name="obj"></param>
    public void SeletObj(GameObject obj,int id)
    {
        // Selects an object placed from the UI and puts it under the pointer. Its collider is
        // turned off first, so the ray below hits the surface beneath rather than the object;
        // DragFunc turns it back on when the button is released.
        showInfoObj = obj;
        selections.Clear();
        showInfoObj.GetComponent<MeshCollider>().enabled = false;
        Ray raycast = m_Camera.ScreenPointToRay(Input.mousePosition);
        Physics.Raycast(raycast, out hit, 100, 1 << GlobalValue.layerToGoods);

        // Ids 101 and 801 lift the object 0.5 along the hit normal and id 901 lifts it 0.2. Other
        // nonzero ids sit on the hit point, and id 0 leaves the position untouched.
        if (id == 101 || id == 801)
        {
            obj.transform.localPosition = hit.point + hit.normal.normalized * 0.5f;
        }
        else if (id == 901)
        {
            obj.transform.localPosition = hit.point + hit.normal.normalized * 0.2f;
        }
        else if(id!=0)
        {
            obj.transform.localPosition = hit.point;
        }

        // Camera control is off during placement and comes back in DragFunc on release.
        CameraControl.Instance.EnableBehaviour = false;

        // The other shapes of the model go to moveCtr for its placement corrections.
        moveCtr.SetObj = showInfoObj;
        moveCtr.SetOtherObjs = Singleton<BuiderModelManager>.Instance.GetPolyObjs(showInfoObj);
    }

    /// <summary>
    /// Picks a shape under a screen point, makes it the single selection and returns true; the
    /// caller changes State. A hit counts only within 100 units on the goods layer, not on the map
    /// or the surface, and only when the object's grandparent is the builder root. Marker children
    /// of a shape sit deeper, so they are not picked here.
    /// </summary>
    private bool SelectionPb(Vector3 pos)
    {
        Ray raycast = m_Camera.ScreenPointToRay(pos);

        RaycastHit hitinfo;
        if (Physics.Raycast(raycast.origin, raycast.direction, out hitinfo, 100, 1 << GlobalValue.layerToGoods) && hitinfo.transform != map.transform && hitinfo.transform != attach.transform&&hitinfo.transform.parent.parent== Singleton<DataController>.Instance.ProBuilderParent)
        {
            pb = hitinfo.transform.gameObject.GetComponent<pb_Object>();
            currentSelection.pb = pb;

            // The old selection's collider may have been turned off by a drag, so it is restored
            // before the selection is replaced.
            if (showInfoObj)
            {
                showInfoObj.GetComponent<MeshCollider>().enabled = true;
            }

            showInfoObj = pb.gameObject;
            // A single pick ends any multiple selection.
            selections.Clear();

            ViewHelper.Close();
            Singleton<BuiderModelManager>.Instance.currentModel.polys[currentSelection.pb.name].Select();

            moveCtr.SetObj = showInfoObj;
            moveCtr.SetOtherObjs = Singleton<BuiderModelManager>.Instance.GetPolyObjs(showInfoObj);

            // The length controls read currentSelection.pb, so they are set up after it is
            // assigned.
            InitModelLengthController();
            Singleton<UIManager>.Instance.ShowUI(UIType.ModelOperationView);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// On a Ctrl-click, adds the clicked shape and the current one to selections and moves the
    /// gizmo to the centre of their shared bounding box. It needs a single selection to start from,
    /// and clicking the current shape itself adds nothing.
    /// </summary>
    private void SelectionMultiple(Vector3 pos)
    {
        if (!showInfoObj)
        {
            return;
        }

        Ray raycast = m_Camera.ScreenPointToRay(pos);

        RaycastHit hitinfo;
        if (Physics.Raycast(raycast.origin, raycast.direction, out hitinfo, 100, 1 << GlobalValue.layerToGoods) && hitinfo.transform != map.transform && hitinfo.transform != attach.transform && hitinfo.transform.parent.parent == Singleton<DataController>.Instance.ProBuilderParent && hitinfo.transform != showInfoObj.transform)
        {
            // Both are added without duplicates. The first Ctrl-click builds a two-item list, and
            // each later click adds one.
            if (!selections.Contains(showInfoObj))
            {
                selections.Add(showInfoObj);
            }

            if (!selections.Contains(hitinfo.transform.gameObject))
            {
                selections.Add(hitinfo.transform.gameObject);
            }

            Vector3 newCenter = DrawBoundBoxOfSelectedModel.Instance.ReBuildBoundBox(selections);
            SetAxis(newCenter);
            // SetAxis(Vector3) takes no snapshot, so the move base is set here to avoid a jump on
            // the first gizmo frame.
            lastPosttion = newCenter;
            ViewHelper.Close();
            Singleton<UIManager>.Instance.ShowUI(UIType.ModelOperationView);

            // Entering multiple mode runs StateChange, which hides the length controls because
            // they track one shape.
            State = EditorState.multiple;
        }
    }

    /// <summary>
    /// Selects a given shape from code, as after drawing or a boolean. State is set before
    /// currentSelection.pb is assigned, so any StateChange it triggers sees the value held until
    /// then. The gizmo and labels are then set up again for selectPb below.
    /// </summary>
    public void SelectionPb(pb_Object selectPb)
    {
        if (showInfoObj)
        {
            showInfoObj.GetComponent<MeshCollider>().enabled = true;
        }

        showInfoObj = selectPb.gameObject;
        selections.Clear();
        State = EditorState.objEditor;
        moveCtr.SetObj = showInfoObj;
        moveCtr.SetOtherObjs = Singleton<BuiderModelManager>.Instance.GetPolyObjs(showInfoObj);

        pb = selectPb;
        currentSelection.pb = pb;
        PrepareObjEditor();
        InitModelLengthController();
        Singleton<UIManager>.Instance.ShowUI(UIType.ModelOperationView);
    }

    /// <summary>
    /// 拖拽选择
    /// </summary>
    /// <param name="pos"></param>
    private void SelectionDrag(Vector3 pos)
    {
        // A press starts a drag only when it lands on the current selection. Other presses do
        // nothing here, and their release goes through SelectionPb.
        Ray raycast = m_Camera.ScreenPointToRay(pos);

        RaycastHit hitinfo;
        if (Physics.Raycast(raycast.origin, raycast.direction, out hitinfo, 100, 1 << GlobalValue.layerToGoods))
        {
            if (showInfoObj && hitinfo.transform == showInfoObj.transform)
            {
                State = EditorState.draging;
            }
        }
    }

    /// <summary>
    /// 选择物体面查询
    /// </summary>
    /// <param name="pos">鼠标位置</param>
    public bool SelectionFaceCheck(Vector3 pos)
    {
        // Finds the face under the pointer. The hit's triangle index times 3 gives the position of
        // its three mesh indices; triangle 4, for example, reads entries 12, 13 and 14.
        // FaceWithTriangle then finds the face that holds that triangle.
        Ray raycast = m_Camera.ScreenPointToRay(pos);

        RaycastHit hitinfo;
        if (Physics.Raycast(raycast, out hitinfo, 100, 1 << GlobalValue.layerToGoods))
        {
            pb = hitinfo.transform.gameObject.GetComponent<pb_Object>();
            // On a hit without a pb_Object, pb is set back to currentSelection.pb and no face is
            // reported.
            if (pb == null)
            {
                pb = currentSelection.pb;
                return false;
            }
            Mesh dm = pb.msh;
            int[] triangle = { dm.triangles[hitinfo.triangleIndex * 3], dm.triangles[hitinfo.triangleIndex * 3 + 1], dm.triangles[hitinfo.triangleIndex * 3 + 2] };
            // The hit shape becomes the selection before the face search, so it stays selected
            // even when no face matches.
            currentSelection.pb = pb;
            ViewHelper.Close();
            Singleton<BuiderModelManager>.Instance.currentModel.polys[currentSelection.pb.name].Select();

            if (pb_Object_Utility.FaceWithTriangle(pb, triangle, out currentSelection.face))
            {
                // On a match, the face is selected, a preview overlay is drawn and SetAxis moves
                // the gizmo to the face's centre.
                pb.SetSelectedFaces(new List<pb_Face> { currentSelection.face });
                RefreshSelectedFacePreview();
                SetAxis();
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// 选择物体边查询
    /// </summary>
    /// <param name="pos">鼠标位置</param>
    private bool SelectionEdge(Vector3 pos)
    {
        // Picks an edge marker within 20 units. A marker sits under the edge holder of a shape
        // whose grandparent is the builder root, so the root is the marker's fourth ancestor. The
        // name gives the list index, which selects the edge's two vertex indices and puts the
        // gizmo at its midpoint: ends (0,0,0) and (2,0,0) on a shape at (5,0,0) put it at (6,0,0).
        Ray raycast = m_Camera.ScreenPointToRay(pos);

        RaycastHit hitinfo;
        if (Physics.Raycast(raycast, out hitinfo, 20, 1 << GlobalValue.layerToGoods) && hitinfo.transform != map.transform && hitinfo.transform != attach.transform && hitinfo.transform.parent.parent.parent.parent == Singleton<DataController>.Instance.ProBuilderParent && int.TryParse(hitinfo.transform.name, out index))
        {
            currentSelection.pb.SetSelectedTriangles(new int[] { edgeIndex[index].x, edgeIndex[index].y });
            AxisReset();
            axisObj.position = (edgeEditor[index].x + edgeEditor[index].y) * 0.5f + currentSelection.pb.transform.position;
            RecordLast();
            return true;
        }
        return false;
    }

    private bool SelectionVertex(Vector3 pos)
    {
        Ray raycast = m_Camera.ScreenPointToRay(pos);

        RaycastHit hitinfo;
        // Same pick for vertex markers, except that only the map is excluded. The hit marker is
        // kept in currentVectex so UpdateVertexEditor can move it with the gizmo, and the
        // selection gets the one stored vertex index.
        if (Physics.Raycast(raycast, out hitinfo, 20, 1 << GlobalValue.layerToGoods) && hitinfo.transform != map.transform && hitinfo.transform.parent.parent.parent.parent == Singleton<DataController>.Instance.ProBuilderParent && int.TryParse(hitinfo.transform.name, out index))
        {
            currentVectex = hitinfo.transform;
            currentSelection.pb.SetSelectedTriangles(new int[] { vertexIndex[index] });
            AxisReset();
            axisObj.position = vertexEditor[index] + currentSelection.pb.transform.position;
            RecordLast();
            return true;
        }
        return false;
    }

    /// <summary>
    /// 变换轴改变物体
    /// </summary>
    private void AxisUpdate()
    {
        //释放鼠标轴归零
        if (Input.GetMouseButtonUp(0))
        {
            // On release, the gizmo's rotation and its snapshot are zeroed so the next rotate drag
            // starts from 0°, and the placement correction is dropped. Position and scale keep
            // their values.
            lastRotation = Vector3.zero;
            axisObj.rotation = Quaternion.Euler(lastRotation);
            justifyOffset = Vector3.zero;

            // Edge lines moved by the drag get fresh colliders only once, at release.
            if (state == EditorState.edgeEditor)
            {
                foreach (Transform _trf in currentSelection.pb.transform.GetChild(1))
                {
                    UpdateCollide(_trf);
                }
            }
        }
        //位移物体
        else if (axis.type == TransformType.Move)
        {
            // For a move, this is the change since the last applied frame. Zero means the handle
            // is held still, and nothing is redone.
            Vector3 offset = axisObj.position - lastPosttion;

            if (offset == Vector3.zero)
            {
                return;
            }

            //移动一个单表面
            if (state == EditorState.faceEditor || state == EditorState.extrude)
            {
                // shift is used once: the first move after an extrude request copies the face out,
                // and later frames only move it.
                if (shift)
                {
                    Singleton<BuiderModelManager>.Instance.ShiftExtrude(pb);
                    shift = false;
                }

                Singleton<BuiderModelManager>.Instance.AxisMoveFace(pb, offset);
                RefreshSelectedFacePreview();
            }

            //移动一个线
            else if (state == EditorState.edgeEditor)
            {
                Singleton<BuiderModelManager>.Instance.AxisMoveEdge(currentSelection.pb, offset);
                UpdateEdgeEditor();
            }

            //移动一个点
            else if (state == EditorState.pointEditor)
            {
                Singleton<BuiderModelManager>.Instance.AxisMoveVertex(currentSelection.pb, offset);
                UpdateVertexEditor();
            }

            //移动一个面
            else if (state == EditorState.objEditor)
            {
                // Worked step: with an old correction of 0.3 on x and a user move of 0.1, the
                // offset becomes -0.2. If UpdateInfo now returns 0, the object moves -0.2 and the
                // gizmo drops the 0.3, so both end where the user's drag alone puts them. With a
                // new correction c, both get c added instead.
                moveCtr.SetTranslateType = axis.selectedAxis;
                moveCtr.SetObjOffsetPos = offset = offset - justifyOffset;

                Vector3 tmp = -justifyOffset;
                justifyOffset = moveCtr.UpdateInfo();
                axisObj.position = axisObj.position + tmp + justifyOffset;

                // Ctrl held at the start of a move copies the shape once; the flag is then
                // cleared, so later frames only move.
                if (ctrl)
                {
                    Singleton<BuiderModelManager>.Instance.Copy(pb);
                    ctrl = false;
                }
                Singleton<BuiderModelManager>.Instance.AxisMoveObj(currentSelection.pb, offset + justifyOffset);
            }

            else if (state == EditorState.multiple)
            {
                // Multiple mode applies the same correction scheme to every selected shape and
                // then refits their box.
                offset = axisObj.position - lastPosttion;
                moveCtr.SetTranslateType = axis.selectedAxis;
                moveCtr.SetObjOffsetPos = offset = offset - justifyOffset;

                Vector3 tmp = -justifyOffset;
                justifyOffset = moveCtr.UpdateInfo();
                axisObj.position = axisObj.position + tmp + justifyOffset;

                if (ctrl)
                {
                    List<pb_Object> pbsCopy = new List<pb_Object>();
                    foreach (GameObject obj in selections)
                    {
                        pbsCopy.Add(obj.GetComponent<pb_Object>());
                    }
                    Singleton<BuiderModelManager>.Instance.Copy(pbsCopy);
                    ctrl = false;
                }

                Singleton<BuiderModelManager>.Instance.AxisMoveObjs(selections, offset + justifyOffset);
                DrawBoundBoxOfSelectedModel.Instance.ReBuildBoundBox(selections);
            }
            // The base is taken after the correction is added, so next frame's offset holds only
            // new user motion.
            lastPosttion = axisObj.position;
            // The length labels and the single box follow one shape, so multiple mode skips them;
            // ChangeType runs only for face, edge and vertex edits.
            if (State != EditorState.multiple)
                UpdateDrawModelLength();
            if (State != EditorState.objEditor && State != EditorState.multiple)
                Singleton<BuiderModelManager>.Instance.ChangeType(currentSelection.pb.name);
        }
        //旋转物体
        else if (axis.type == TransformType.Rotate)
        {
            // For a rotate, this is the Euler-angle change since the last frame.
            Vector3 offset = axisObj.localEulerAngles - lastRotation;

            if (offset == Vector3.zero)
            {
                return;
            }

            //移动一个单表面
            if (state == EditorState.faceEditor)
            {
                if (shift)
                {
                    Singleton<BuiderModelManager>.Instance.ShiftExtrude(pb);//额外追加一个Face
                    shift = false;
                }

                if (axis.selectedAxis == Axis.X)
                {
                    // Around X, Unity's reported Euler angles flip past 90°, so RotateX turns them
                    // into one growing angle. lastRotation is stored in that same form.
                    offset = RotateX(axisObj.localEulerAngles);
                    Singleton<BuiderModelManager>.Instance.AxisRotateFace(currentSelection, center, offset - lastRotation);
                    lastRotation = offset;
                }
                else
                {
                    Singleton<BuiderModelManager>.Instance.AxisRotateFace(currentSelection, center, offset);
                    lastRotation = axisObj.localEulerAngles;
                }
                RefreshSelectedFacePreview();
                Singleton<BuiderModelManager>.Instance.ChangeType(currentSelection.pb.name);
            }
            else if (state == EditorState.objEditor)
            {
                // A single shape turns about center, while multiple shapes turn about the gizmo
                // position.
                if (axis.selectedAxis == Axis.X)
                {
                    offset = RotateX(axisObj.localEulerAngles) - lastRotation;
                    Singleton<BuiderModelManager>.Instance.AxisRotateObj(currentSelection.pb, center, offset);
                    lastRotation = RotateX(axisObj.localEulerAngles);
                }
                else
                {
                    Singleton<BuiderModelManager>.Instance.AxisRotateObj(currentSelection.pb, center, offset);
                    lastRotation = axisObj.localEulerAngles;
                }
            }
            else if (state == EditorState.multiple)
            {
                if (axis.selectedAxis == Axis.X)
                {
                    offset = RotateX(axisObj.localEulerAngles) - lastRotation;
                    Singleton<BuiderModelManager>.Instance.AxisRotateObjs(selections, axisObj.position, offset);
                    lastRotation = RotateX(axisObj.localEulerAngles);
                }
                else
                {
                    Singleton<BuiderModelManager>.Instance.AxisRotateObjs(selections, axisObj.position, offset);
                    lastRotation = axisObj.localEulerAngles;
                }
                DrawBoundBoxOfSelectedModel.Instance.ReBuildBoundBox(selections);
            }
            if (State != EditorState.multiple)
                UpdateDrawModelLength();
        }
        //缩放物体
        else if (axis.type == TransformType.Scale)
        {
            // For a scale, this is the per-axis ratio to the last scale, so the steps multiply up.
            // Going from 1 to 1.5 on x gives 1.5; going on to 1.8 gives 1.2, and 1.5 × 1.2 = 1.8.
            Vector3 offset = new Vector3(axisObj.localScale.x / lastScale.x, axisObj.localScale.y / lastScale.y, axisObj.localScale.z / lastScale.z);

            if (offset == Vector3.one)
            {
                return;
            }

            // Stretch vectors are taken from the face or edge before it changes.
            GetDirs();

            if (state == EditorState.faceEditor || state == EditorState.shrink)
            {
                if (shift)
                {
                    Singleton<BuiderModelManager>.Instance.ShiftExtrude(pb);
                    shift = false;
                }

                Singleton<BuiderModelManager>.Instance.AxisScaleFace(currentSelection, dirs, offset);
                RefreshSelectedFacePreview();
            }

            //移动线
            else if (state == EditorState.edgeEditor)
            {
                Singleton<BuiderModelManager>.Instance.AxisScaleEdge(currentSelection, dirs, offset);
                UpdateEdgeEditor();
            }

            //移动物体
            else if (state == EditorState.objEditor)
            {
                Singleton<BuiderModelManager>.Instance.AxisScaleObj(currentSelection.pb, offset);
            }
            else if (state == EditorState.multiple)
            {
                Singleton<BuiderModelManager>.Instance.AxisScaleObjs(selections, axisObj.position, offset);
                DrawBoundBoxOfSelectedModel.Instance.ReBuildBoundBox(selections);
            }
            // After the step, the gizmo is re-centred on the changed shape or face, except in edge
            // and vertex modes, where it stays on the picked element. Vertex mode has no scale
            // step of its own.
            lastScale = axisObj.localScale;
            if (State != EditorState.multiple)
            {
                if (state != EditorState.edgeEditor && state != EditorState.pointEditor)
                    SetCenter();
                UpdateDrawModelLength();
            }
            if (state != EditorState.objEditor)
            {
                Singleton<BuiderModelManager>.Instance.ChangeType(currentSelection.pb.name);
            }
        }
    }

    /// <summary>
    /// 刷新选择更新预览
    /// </summary>
    private void RefreshSelectedFacePreview()
    {
        // Rebuilds the face overlay as a new one-face shape. face.indices lists triangle corners,
        // so a shared corner appears once per triangle; the new face numbers the copied points 0
        // to n-1 and so keeps the same triangles.
        Vector3[] verts = pb_Object_Utility.VerticesInWorldSpace(currentSelection.pb, currentSelection.face.indices);
        int[] indices = new int[verts.Length];

        for (int i = 0; i < indices.Length; i++)
        {
            indices[i] = i;
        }

        Vector3 normal = verts.Normal();

        for (int i = 0; i < verts.Length; i++)
        {
            // Points are pushed 0.01 along the face normal, so the overlay draws just above the
            // face instead of in the same plane.
            verts[i] += normal.normalized * 0.01f;
        }

        // Only one preview exists at a time: the old one is destroyed before the new one is made.
        if (preview)
        {
            Destroy(preview.gameObject);
        }
        preview = pb_Object.CreateInstanceWithVerticesFaces(verts, new pb_Face[] { new pb_Face(indices) });
        preview.SetSelectedFaces(new List<pb_Face> { preview.faces[0] });
        preview.gameObject.layer = GlobalValue.layerToGoods;
        preview.SetFaceMaterial(preview.faces, previewMaterial);
        preview.ToMesh();
        preview.Refresh();
    }
    /// <summary>
    /// 刷新线编辑状态
    /// </summary>
    private void UpdateEdgeEditor()
    {
        // Recomputes edge positions after a move, in the same order as PrepareEdgeEditor, so entry
        // i still matches marker i and edgeIndex[i]. It needs at least as many marker children as
        // edges found now.
        List<pb_Edge> edges = pb_WingedEdge.GetWingedEdges(currentSelection.pb, false).Select(y => y.edge.local).ToList();
        edgeEditor.Clear();
        MyVector2<Vector3> _edgeEditor;
        Matrix4x4 localToWorld = currentSelection.pb.transform.localToWorldMatrix;
        foreach (pb_Edge _edge in edges)
        {
            _edgeEditor = new MyVector2<Vector3>(localToWorld * pb.vertices[_edge.x], localToWorld * pb.vertices[_edge.y]);
            if (IncludeEdge(_edgeEditor))
            {
                edgeEditor.Add(_edgeEditor);
            }
        }

        LineRenderer lineRender;
        Transform edgeParent = currentSelection.pb.transform.GetChild(1);

        for (int i = 0, Count = edgeEditor.Count; i < Count; i++)
        {
            Transform line = edgeParent.GetChild(i);
            lineRender = line.GetComponent<LineRenderer>();
            lineRender.SetPosition(0, edgeEditor[i].x + currentSelection.pb.transform.position);
            lineRender.SetPosition(1, edgeEditor[i].y + currentSelection.pb.transform.position);
        }
    }
    /// <summary>
    /// 刷新点编辑状态
    /// </summary>
    private void UpdateVertexEditor()
    {
        // The picked marker simply follows the gizmo; AxisMoveVertex moves the shape's vertices.
        currentVectex.position = axisObj.position;
    }

    /// <summary>
    /// 改变物体变换属性 ：动态输入框用
    /// </summary>
    /// <param name="name">物体名</param>
    /// <param name="scale">变换数值</param>
    public void ChangeScaleObj(string name, Vector3 scale)
    {
        // Callback given to ModelLengthController for typed sizes. Clearing selectedAxis keeps
        // Update from treating the frame as a gizmo drag. The snapshot is retaken so the next
        // gizmo scale ratio starts from the new size.
        Singleton<BuiderModelManager>.Instance.currentModel.polys[name].poly.Scale = (Lanvafen.HouseBox.Models.IVector3)scale;
        axis.selectedAxis = Axis.None;
        SetCenter();
        RecordLast();
    }

    /// <summary>
    /// 绘制房间
    /// </summary>
    private void DrawLine()
    {
        // On a left click, if at least three points exist and the line end lies within 0.5 of a
        // placed point, the outline is closed and built. Otherwise the point becomes the next
        // corner.
        if (Input.GetMouseButtonDown(0))//点击左键
        {
            if (endPos != GlobalValue.initVec3 && HitPointDone())//已经结束绘制
            {
                DrawPro();
                State = EditorState.drawExtrude;
                return;
            }
            else//起始点
            {
                NewLine();
            }
        }

        //更新绘制的线
        if (line)
        {
            // The last segment follows the pointer across the drawing plane.
            UpdateLinePos();
        }

        //取消绘制
        if (Input.GetMouseButtonDown(1))
        {
            // A right click finishes the outline with three or more points and cancels it with
            // fewer.
            if (drawVertexs.Count < 3)
            {
                OneDrawDone();
                return;
            }

            DrawPro();
            State = EditorState.drawExtrude;
        }
    }

    /// <summary>
    /// 绘制程序物体
    /// </summary>
    private void DrawPro()
    {
        // Fewer than three points cannot make a polygon, so drawing ends without a shape.
        if (drawVertexs.Count < 3)
        {
            OneDrawDone();
            return;
        }
        #region 构建Ploy
        // The shape is named by a fresh GUID, which is also its key in polys.
        GameObject go = new GameObject(GUIDUtility.GUID);

        // "vertex" must be child 0 and "edge" child 1, because the vertex and edge editors fetch
        // them by index.
        GameObject ver = new GameObject("vertex");
        ver.transform.parent = go.transform;
        ver = new GameObject("edge");
        ver.transform.parent = go.transform;

        go.layer = GlobalValue.layerToGoods;
        go.transform.parent = Singleton<BuiderModelManager>.Instance.currentModel.model.transform;
        // The shape is placed at the mean of its points, and the points become offsets from it, so
        // the mesh is centred on the object. Corners (0,0,0), (4,0,0), (4,0,2) and (0,0,2) give
        // position (2,0,1) and points from (-2,0,-1) to (2,0,1).
        Vector3 center = drawVertexs.Average(x => x);
        go.transform.position = center;
        go.AddComponent<MeshCollider>();
        pb_PolyShape pps = go.AddComponent<pb_PolyShape>();
        pb = pps.gameObject.AddComponent<pb_Object>();
        Singleton<BuiderModelManager>.Instance.currentModel.polys.Add(go.name, new LowPolyController(new Lanvafen.HouseBox.Models.LowPoly(), pb, PolygonType.Builder));

        for (int i = 0, Count = drawVertexs.Count; i < Count; i++)
        {
            drawVertexs[i] = drawVertexs[i] - center;
        }
        pps.points = drawVertexs;

        pb_AppendPolygon.CreateShapeFromPolygon(pb, pps.points, pps.extrude, pps.flipNormals);
        // Each shape gets its own material copy, so changing one shape's material does not touch
        // the others.
        Material _mat = new Material(mat);
        pb.SetFaceMaterial(pb.faces, _mat);
        pb.GetComponent<MeshRenderer>().sharedMaterial = _mat;

        ResetHelperLine(true);

        hitPos = Input.mousePosition;
        // The new shape becomes the selection, and one of its first two faces becomes the cap to
        // extrude: face 1, unless its normal points against the drawing plane, then face 0.
        currentSelection.pb = pb;
        currentSelection.face = pb.faces[1];
        localNormal = pbUtil.ValuesWithIndices(currentSelection.pb.vertices, currentSelection.face.distinctIndices).Normal();

        if (Vector3.Dot(plane.normal, localNormal) < 0)
        {
            currentSelection.face = pb.faces[0];
            localNormal = pbUtil.ValuesWithIndices(currentSelection.pb.vertices, currentSelection.face.distinctIndices).Normal();
        }

        #endregion
    }

    /// <summary>
    /// 绘制挤出
    /// </summary>
    private void DrawExtrude()
    {
        // Moves the cap with the pointer. The pointer is unprojected at the screen depth of the
        // first outline point, and its distance from the drawing plane gives the height.
        Vector3 rayPoint;
        Vector3 tmp = m_Camera.WorldToScreenPoint(drawVertexs[0]);
        Vector3 tmpMousePos = Input.mousePosition;
        tmpMousePos.z = tmp.z;
        rayPoint = m_Camera.ScreenToWorldPoint(tmpMousePos);

        // Points behind the plane are ignored, so the shape cannot be pushed into the surface.
        if (Vector3.Dot(plane.normal, rayPoint - drawVertexs[0]) < 0)
        {
            return;
        }
        // Only the change in height is applied each frame: going from 0.5 to 0.8 moves the cap 0.3
        // along its normal.
        float distanceOfRayPlane = plane.GetDistanceToPoint(rayPoint) - offset;
        offset = plane.GetDistanceToPoint(rayPoint);

        pb_Object_Utility.TranslateVertices(currentSelection.pb, currentSelection.face.distinctIndices, localNormal.normalized * distanceOfRayPlane);
        currentSelection.pb.Refresh();

        // Either button keeps the height and ends drawing. OneDrawDone enters object mode, and
        // SelectionPb then selects the new shape.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            OneDrawDone();
            SelectionPb(currentSelection.pb);
            Singleton<BuiderModelManager>.Instance.currentModel.polys[currentSelection.pb.name].Select();
        }
    }

    private void NewLine()//绘制
    {
        // After the first point, the current end becomes the next start and corner.
        if (endPos != GlobalValue.initVec3)//绘制中（起始点固定,终点跟随鼠标变换）
        {
            startPos = endPos;
            drawVertexs.Add(startPos);
        }
        else//绘制前（起始点终点都跟随鼠标变换）
        {
            // Only the first point raycasts the surface, and its hit normal fixes the drawing
            // plane for the whole outline.
            raycast = m_Camera.ScreenPointToRay(Input.mousePosition);
            Physics.Raycast(raycast, out hit, 100, 1 << GlobalValue.layerToGoods);
            hitPos = startPos = hit.point;
            plane = new Plane(hit.normal, startPos);
            drawVertexs.Add(startPos);
        }
        CreateHelperLine();
    }

    /// <summary>
    /// 创建辅助线
    /// </summary>
    private void CreateHelperLine()
    {
        // Each segment gets its own renderer with both ends at the start, and UpdateLinePos then
        // moves end 1. All of them live under drawLineParent so that ResetHelperLine can clear
        // them.
        GameObject go = new GameObject("L");
        go.transform.parent = drawLineParent;
        go.layer = GlobalValue.layerToGoods;
        line = go.AddComponent<LineRenderer>();
        line.positionCount = 2;
        line.startWidth = 0.1f;
        line.endWidth = 0.1f;
        line.material = new Material(helplineMat);
        line.SetPosition(0, startPos);
        line.SetPosition(1, startPos);
    }

    /// <summary>
    /// 更新线位置
    /// </summary>
    private void UpdateLinePos()
    {
        raycast = m_Camera.ScreenPointToRay(Input.mousePosition);
        // If the ray misses the plane, endPos keeps its last value.
        if (plane.Raycast(raycast, out rayDistance))
        {
            endPos = raycast.GetPoint(rayDistance);
            line.SetPosition(1, endPos);
        }
    }

    /// <summary>
    /// 是否点击到起始定点，是就停止绘制
    /// </summary>
    /// <returns></returns>
    public bool HitPointDone()
    {
        // With fewer than three points, the outline cannot close. Any stored point within 0.5 of
        // the end counts, not only the first one.
        if (drawVertexs.Count < 3)
        {
            return false;
        }

        foreach (Vector3 v in drawVertexs)
        {
            if (Vector3.Distance(v, endPos) < 0.5f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 绘制线段结束
    /// </summary>
    private void OneDrawDone()
    {
        // Returns to object mode and clears all drawing state, so the next outline starts from the
        // sentinel.
        State = EditorState.objEditor;
        offset = 0;
        drawVertexs.Clear();
        hitPos = startPos = endPos = GlobalValue.initVec3;
        ResetHelperLine(true);
    }

    /// <summary>
    /// 重新制作辅助线
    /// </summary>
    public void ResetHelperLine(bool clearAll)
    {
        // Destroys every helper line and vertex object; Unity's Destroy takes effect at the end of
        // the frame.
        foreach (Transform child in drawLineParent)
        {
            Destroy(child.gameObject);
        }

        foreach (Transform child in drawVertexParent)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// 绘制矩形
    /// </summary>
    private void DrawRectUpdate()
    {
        // A right click released within 5 pixels of where it went down aborts the rectangle; a
        // longer right drag does not.
        if (Input.GetMouseButtonUp(1) && Vector3.Distance(rightKeyPos, Input.mousePosition) < 5)
        {
            newLine = false;
            return;
        }

        if (Input.GetMouseButtonDown(1))
        {
            rightKeyPos = Input.mousePosition;
        }

        // A left press toggles between placing the start corner and finishing. Finishing needs the
        // pointer at least a tenth of the main camera's orthographic size away from the start, for
        // example 1 unit at size 10.
        if (Input.GetMouseButtonDown(0))
        {
            if (newLine)
            {
                raycast = m_Camera.ScreenPointToRay(Input.mousePosition);
                if (plane.Raycast(raycast, out rayDistance))
                {
                    Vector3 hitPos = raycast.GetPoint(rayDistance);

                    if (Vector3.Distance(startPos, hitPos) < Camera.main.orthographicSize * 0.1f)
                    {
                        return;
                    }
                    DrawRectEnd();
                    startPos = GlobalValue.initVec3;
                }
            }
            else
            {
                // The start corner raycasts the surface: its normal fixes the plane, and RectAxis
                // picks the rectangle's side directions.
                raycast = m_Camera.ScreenPointToRay(Input.mousePosition);
                Physics.Raycast(raycast, out hit, 100, 1 << GlobalValue.layerToGoods);
                startPos = hit.point;
                plane = new Plane(hit.normal, startPos);
                RectAxis(hit.normal);
            }
            newLine = !newLine;
            return;
        }

        // Between the clicks, the outline follows the pointer once it is far enough from the
        // start.
        if (startPos != GlobalValue.initVec3)
        {
            raycast = m_Camera.ScreenPointToRay(Input.mousePosition);
            if (plane.Raycast(raycast, out rayDistance))
            {
                Vector3 hitPos = raycast.GetPoint(rayDistance);

                if (Vector3.Distance(startPos, hitPos) < Camera.main.orthographicSize * 0.1f)
                {
                    return;
                }

                DrawRecting(startPos, hitPos, plane.normal.normalized);
            }
        }

        // Releasing far from the start also finishes, so press-drag-release draws a rectangle as
        // well as click-click. A release near the start keeps newLine set for a second click.
        if (Input.GetMouseButtonUp(0) && newLine)
        {
            if (startPos == GlobalValue.initVec3)
            {
                return;
            }
            raycast = m_Camera.ScreenPointToRay(Input.mousePosition);
            if (plane.Raycast(raycast, out rayDistance))
            {
                Vector3 hitPos = raycast.GetPoint(rayDistance);

                if (Vector3.Distance(startPos, hitPos) < Camera.main.orthographicSize * 0.1f)
                {
                    return;
                }
                DrawRectEnd();
                startPos = GlobalValue.initVec3;
            }
            newLine = false;
        }
    }

    /// <summary>
    /// 绘制圆形
    /// </summary>
    private void DrawCircleUpdate()
    {
        // Uses the same gestures as DrawRectUpdate, with a centre point and a rim point.
        if (Input.GetMouseButtonUp(1) && Vector3.Distance(rightKeyPos, Input.mousePosition) < 5)
        {
            newLine = false;
            return;
        }

        if (Input.GetMouseButtonDown(1))
        {
            rightKeyPos = Input.mousePosition;
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (newLine)
            {
                raycast = m_Camera.ScreenPointToRay(Input.mousePosition);
                if (plane.Raycast(raycast, out rayDistance))
                {
                    Vector3 hitPos = raycast.GetPoint(rayDistance);

                    if (Vector3.Distance(startPos, hitPos) < Camera.main.orthographicSize * 0.1f)
                    {
                        return;
                    }
                    DrawCircleEnd(hitPos);
                    startPos = GlobalValue.initVec3;
                }
            }
            else
            {
                raycast = m_Camera.ScreenPointToRay(Input.mousePosition);
                Physics.Raycast(raycast, out hit, 100, 1 << GlobalValue.layerToGoods);
                // Circles start only on surfaces whose normal is straight up.
                if (hit.normal != Vector3.up)
                {
                    return;
                }
                startPos = hit.point;
                plane = new Plane(hit.normal, startPos);
            }
            newLine = !newLine;
            return;
        }

        if (startPos != GlobalValue.initVec3)
        {
            raycast = m_Camera.ScreenPointToRay(Input.mousePosition);
            if (plane.Raycast(raycast, out rayDistance))
            {
                Vector3 hitPos = raycast.GetPoint(rayDistance);
                if (Vector3.Distance(startPos, hitPos) < Camera.main.orthographicSize * 0.1f)
                {
                    return;
                }

                DrawCircleing(startPos, hitPos);
            }
        }

        if (Input.GetMouseButtonUp(0) && newLine)
        {
            raycast = m_Camera.ScreenPointToRay(Input.mousePosition);
            if (plane.Raycast(raycast, out rayDistance))
            {
                Vector3 hitPos = raycast.GetPoint(rayDistance);
                if (Vector3.Distance(startPos, hitPos) < Camera.main.orthographicSize * 0.1f)
                {
                    return;
                }

                DrawCircleEnd(hitPos);
                startPos = GlobalValue.initVec3;
            }
            newLine = false;
        }
    }

    /// <summary>
    /// 绘制矩形中
    /// </summary>
    /// <param name="last">起始位置</param>
    /// <param name="current">当前位置</param>
    /// <param name="normal">法线</param>
    private void DrawRecting(Vector3 last, Vector3 current, Vector3 normal)
    {
        // The rectangle is aligned to axisRight and axisForward, with last and current as opposite
        // corners. For p2, LineCrossPoint3D is given the line from last along axisForward and the
        // line from current along axisRight; p4 uses the swapped pair. With x and z as the axes,
        // corners (0,0,0) and (2,0,3) give p2 (0,0,3) and p4 (2,0,0), where those lines cross.
        Vector3 right = last + axisForward;
        Vector3 p1 = current + axisRight;
        Vector3 forward = last + axisRight;
        Vector3 p3 = current + axisForward;

        Vector3 p2 = MyMathf.LineCrossPoint3D(right, last, p1, current);
        Vector3 p4 = MyMathf.LineCrossPoint3D(forward, last, p3, current);

        // Corners are lifted 0.02 along the normal so the outline shows above the surface.
        rectVert[0] = last + normal * 0.02f;
        rectVert[1] = p2 + normal * 0.02f;
        rectVert[2] = current + normal * 0.02f;
        rectVert[3] = p4 + normal * 0.02f;

        for (int i = 0; i < rectVert.Length; i++)
        {
            Vector3 start = rectVert[i];
            Vector3 end = rectVert[(i + 1) % rectVert.Length];
            alignLine[i].SetPosition(0, start);
            alignLine[i].SetPosition(1, end);
        }

    }

    /// <summary>
    /// 绘制矩形结束
    /// </summary>
    private void DrawRectEnd()
    {
        // The four lifted corners become the outline, in loop order, and the shape goes straight
        // to extrusion.
        foreach (Vector3 v in rectVert)
        {
            drawVertexs.Add(v);
        }
        DrawPro();
        State = EditorState.drawExtrude;
    }

    /// <summary>
    /// 绘制圆形中
    /// </summary>
    /// <param name="last">起始位置</param>
    /// <param name="current">当前位置</param>
    private void DrawCircleing(Vector3 last, Vector3 current)
    {
        // Previews the circle 0.1 above the plane. The first point is written again at index
        // vers.Length to close the loop, so the circle renderer needs one more position than there
        // are points.
        Vector3[] vers = GeometryCreater.CirclePoints(last, current);
        Vector3 offset = new Vector3(0, 0.1f, 0);
        for (int i = 0; i < vers.Length; i++)
        {
            circle.SetPosition(i, vers[i] + offset);
        }
        if (vers.Length > 0)
        {
            circle.SetPosition(vers.Length, vers[0] + offset);
        }
    }

    private void DrawCircleEnd(Vector3 pos)
    {
        // The outline is replaced by the circle's points before the shape is built.
        Vector3[] vers = GeometryCreater.CirclePoints(startPos, pos);

        drawVertexs.Clear();
        foreach (Vector3 v in vers)
        {
            drawVertexs.Add(v);
        }
        DrawPro();
        State = EditorState.drawExtrude;
    }

    /// <summary>
    /// 矩形坐标系
    /// </summary>
    /// <param name="normal"></param>
    void RectAxis(Vector3 normal)
    {
        Vector3 pos;
        // Angles to each world axis are folded into 0–90° so that either direction of an axis
        // counts. The smallest one marks the world axis the normal is closest to, and the other
        // two axes become the rectangle's sides.
        float xAngle = Mathf.Abs(Vector3.Angle(normal, Vector3.right)) % 180; // [0,180]
        float yAngle = Mathf.Abs(Vector3.Angle(normal, Vector3.up)) % 180;
        float zAngle = Mathf.Abs(Vector3.Angle(normal, Vector3.forward)) % 180;

        if (xAngle > 90) xAngle = 180 - xAngle; // [0,90]
        if (yAngle > 90) yAngle = 180 - yAngle;
        if (zAngle > 90) zAngle = 180 - zAngle;

        if (xAngle <= yAngle && xAngle <= zAngle)//0,y,z
        {
            // Each side is a world axis o projected onto the plane's directions. Along the unit
            // normal n, Plane.Raycast gives the signed distance even when it returns false, and
            // adding plane.distance leaves pos = o − n·(n·o). For a wall with normal x, forward
            // stays forward and up stays up.
            raycast = new Ray(Vector3.forward, normal);
            plane.Raycast(raycast, out rayDistance);
            pos = raycast.GetPoint(rayDistance + plane.distance);
            axisRight = pos.normalized;

            raycast = new Ray(Vector3.up, normal);
            plane.Raycast(raycast, out rayDistance);
            pos = raycast.GetPoint(rayDistance + plane.distance);
            axisForward = pos.normalized;
        }
        else if (yAngle <= xAngle && yAngle <= zAngle)//x,0,z
        {
            raycast = new Ray(Vector3.forward, normal);
            plane.Raycast(raycast, out rayDistance);
            pos = raycast.GetPoint(rayDistance + plane.distance);
            axisForward = pos.normalized;

            raycast = new Ray(Vector3.right, normal);
            plane.Raycast(raycast, out rayDistance);
            pos = raycast.GetPoint(rayDistance + plane.distance);
            axisRight = pos.normalized;
        }
        else//x,y,0
        {
            raycast = new Ray(Vector3.right, normal);
            plane.Raycast(raycast, out rayDistance);
            pos = raycast.GetPoint(rayDistance + plane.distance);
            axisRight = pos.normalized;

            raycast = new Ray(Vector3.up, normal);
            plane.Raycast(raycast, out rayDistance);
            pos = raycast.GetPoint(rayDistance + plane.distance);
            axisForward = pos.normalized;
        }
    }
    /// <summary>
    /// Event handler for placing a prefab shape: it creates the shape at the pointer, selects it
    /// through SeletObj and enters drag mode. draging is set here so DragFunc skips its start-up
    /// step and moves the object at once.
    /// </summary>
    public void GetPrefabPro(int id,Vector3 mousePosition)
    {
        // ScreenToWorldPoint uses the z of mousePosition as the depth from the camera.
        Vector3 pos = m_Camera.ScreenToWorldPoint(mousePosition);
        string guid = GUIDUtility.GUID;
        pb = Singleton<BuiderModelManager>.Instance.CreatePro(guid, pos, id);
        currentSelection.pb = pb;

        State = EditorState.draging;
        SeletObj(pb.gameObject, id);
        DrawBoundBoxOfSelectedModel.Instance.SetBoundBoxActive = false;
        draging = true;
        PrepareState();
    }
    /// <summary>
    /// Needs a selection; GetInput calls it only when one exists.
    /// </summary>
    private void Focus()
    {
        birdViewBehaviour.Focus(showInfoObj.transform.position);
    }

    /// <summary>
    /// Unity reports a rotation about X beyond 90° as (180 − x, 180, 180), so this turns the x
    /// value back into one angle, with y and z zeroed. (80,180,180) gives 100 and (300,180,180)
    /// gives 240; any other value passes through unchanged.
    /// </summary>
    private Vector3 RotateX(Vector3 offset)
    {
        if (offset.y == 180)
        {
            if (offset.x < 90)
            {
                offset = new Vector3(180 - offset.x, 0, 0);
            }
            if (offset.x > 180)
            {
                offset = new Vector3(540 - offset.x, 0, 0);
            }
        }
        return offset;
    }

    /// <summary>
    /// 边编辑状态下判断边是否重复
    /// </summary>
    /// <param name="vector"></param>
    /// <returns>true：不重复 false：重复</returns>
    private bool IncludeEdge(MyVector2<Vector3> vector)
    {
        // Unity's == on Vector3 allows a tiny tolerance, so ends that differ only by rounding
        // still count as the same edge.
        foreach (MyVector2<Vector3> vectorInList in edgeEditor)
        {
            if ((vectorInList.x == vector.x && vectorInList.y == vector.y) || (vectorInList.x == vector.y && vectorInList.y == vector.x))
            {
                return false;
            }
        }

        return true;
    }
    /// <summary>
    /// DestroyImmediate removes the old collider before the new one is added, so the line keeps
    /// exactly one BoxCollider.
    /// </summary>
    private void UpdateCollide(Transform trf)
    {
        DestroyImmediate(trf.GetComponent<BoxCollider>());
        trf.gameObject.AddComponent<BoxCollider>();
    }

    /// <summary>
    /// 获取变形伸长方向(绝对方向):网格中心到点
    /// </summary>
    private void GetDirs()
    {
        // center minus the shape's position is compared with the raw vertex positions below. The
        // Any axis keeps whole vectors, while a single axis keeps only that component: a vertex at
        // x 3 with a centre at x 1 gives (2,0,0) on X.
        dirs.Clear();
        Vector3 localCenter = center - currentSelection.pb.transform.position;

        if (state == EditorState.faceEditor || state == EditorState.shrink)
        {
            if (axis.selectedAxis == Axis.Any)
            {
                for (int i = 0, Count = currentSelection.face.distinctIndices.Length; i < Count; i++)
                {
                    dirs.Add((pb.vertices[currentSelection.face.distinctIndices[i]] - localCenter));
                }
            }
            else if (axis.selectedAxis == Axis.X)
            {
                for (int i = 0, Count = currentSelection.face.distinctIndices.Length; i < Count; i++)
                {
                    dirs.Add(new Vector3(pb.vertices[currentSelection.face.distinctIndices[i]].x - localCenter.x, 0, 0));
                }
            }
            else if (axis.selectedAxis == Axis.Y)
            {
                for (int i = 0, Count = currentSelection.face.distinctIndices.Length; i < Count; i++)
                {
                    dirs.Add(new Vector3(0, pb.vertices[currentSelection.face.distinctIndices[i]].y - localCenter.y, 0));
                }
            }
            else if (axis.selectedAxis == Axis.Z)
            {
                for (int i = 0, Count = currentSelection.face.distinctIndices.Length; i < Count; i++)
                {
                    dirs.Add(new Vector3(0, 0, pb.vertices[currentSelection.face.distinctIndices[i]].z - localCenter.z));
                }
            }
        }
        else if (state == EditorState.edgeEditor)
        {
            // Edge mode uses the two ends of the edge picked last, found through index.
            if (axis.selectedAxis == Axis.Any)
            {
                dirs.Add((edgeEditor[index].x - localCenter));
                dirs.Add((edgeEditor[index].y - localCenter));
            }
            else if (axis.selectedAxis == Axis.X)
            {
                dirs.Add(new Vector3(edgeEditor[index].x.x - localCenter.x, 0, 0));
                dirs.Add(new Vector3(edgeEditor[index].y.x - localCenter.x, 0, 0));
            }
            else if (axis.selectedAxis == Axis.Y)
            {
                dirs.Add(new Vector3(0, edgeEditor[index].x.y - localCenter.y, 0));
                dirs.Add(new Vector3(0, edgeEditor[index].y.y - localCenter.y, 0));
            }
            else if (axis.selectedAxis == Axis.Z)
            {
                dirs.Add(new Vector3(0, 0, edgeEditor[index].x.z - localCenter.z));
                dirs.Add(new Vector3(0, 0, edgeEditor[index].y.z - localCenter.z));
            }
        }
    }
    /// <summary>
    /// 获取物体的中心
    /// </summary>
    private void GetCenter()
    {
        // Object mode averages all vertices and other modes the selected face's distinct vertices,
        // so outside object mode currentSelection.face must be set. The matrix product keeps
        // rotation and scale only, and the position is added to the average.
        Matrix4x4 localToWorld = currentSelection.pb.transform.localToWorldMatrix;
        List<Vector3> vers = new List<Vector3>();

        if (state == EditorState.objEditor)
        {
            foreach (Vector3 vec in currentSelection.pb.vertices)
            {
                vers.Add(localToWorld * vec);
            }
        }
        else
        {
            foreach (int index in currentSelection.face.distinctIndices)
            {
                vers.Add(localToWorld * pb.vertices[index]);
            }
        }

        center = vers.Average(vec => vec) + currentSelection.pb.transform.position;
    }

    /// <summary>
    /// Public, so other code can re-centre the gizmo after changing the shape; it takes no
    /// snapshot.
    /// </summary>
    public void SetCenter()
    {
        GetCenter();
        axisObj.position = center;
    }

    /// <summary>
    /// 回归坐标轴
    /// </summary>
    private void AxisReset()
    {
        // Parks the gizmo at the sentinel position with no rotation and unit scale.
        axisObj.position = GlobalValue.initVec3;
        axisObj.rotation = Quaternion.Euler(Vector3.zero);
        axisObj.localScale = Vector3.one;
    }

    /// <summary>
    /// 记录上次信息
    /// </summary>
    private void RecordLast()
    {
        // These are the base values for AxisUpdate's move difference, rotate difference and scale
        // ratio.
        lastPosttion = axisObj.position; 
        lastRotation = axisObj.localEulerAngles; 
        lastScale = axisObj.localScale;
    }
    /// <summary>
    /// Sets up the length labels for currentSelection.pb, which must be set. The order is: the
    /// bounding box, then the controller with ChangeScaleObj as its callback, then a first draw and
    /// the input values, and finally showing it.
    /// </summary>
    private void InitModelLengthController()
    {
        moveCtr.SetObj = showInfoObj;
        DrawBoundBoxOfSelectedModel.Instance.Init(0.05f);
        ModelLengthController.Instance.Init(currentSelection.pb.gameObject, Singleton<DataController>.Instance.BuilderUICanvas, m_Camera, ChangeScaleObj);
        UpdateDrawModelLength();
        InitInputFieldLengthValue();
        SetModelLengthControllerActive = true;
    }

    private void UpdateDrawModelLength()
    {
        ModelLengthController.Instance.DrawUpdate();
        List<GameObject> list = new List<GameObject>();
        list.Add(currentSelection.pb.gameObject);
        DrawBoundBoxOfSelectedModel.Instance.ReBuildBoundBox(list);
    }

    private void UpdateLengthUIPos()
    {
        ModelLengthController.Instance.UpdateUIPosition();
    }

    /// <summary>
    /// 在长度控制者面板输入长度
    /// </summary>
    private void InitInputFieldLengthValue()
    {
        input = true;
        ModelLengthController.Instance.InitUILengthValue();
    }

    private bool SetModelLengthControllerActive
    {
        set
        {
            ModelLengthController.Instance.SetActiveController = value;
        }
    }

    private void DestroyModelLengthController()
    {
        ModelLengthController.Instance.DestroyController();
    }

    /// <summary>
    /// Model commands go to all selected shapes when more than one is chosen. With one shape,
    /// boolean commands only enter a mode that waits for the second shape in Boolean. The other
    /// commands apply to showInfoObj at once, so a selection must exist.
    /// </summary>
    public void PolyModelEvent(PolyModelEventType type)
    {
        List<pb_Object> pbs = new List<pb_Object>();
        if (selections.Count > 1)
        {
            foreach (GameObject obj in selections)
            {
                pbs.Add(obj.GetComponent<pb_Object>());
            }
            Singleton<BuiderModelManager>.Instance.PolyModelEvent(type, pbs);
        }
        else
        {
            if (type == PolyModelEventType.boolean_Intersection)
            {
                State = EditorState.boolean_Intersection;
            }
            else if (type == PolyModelEventType.boolean_Subtract)
            {
                State = EditorState.boolean_Subtract;
            }
            else if (type == PolyModelEventType.boolean_Union)
            {
                State = EditorState.boolean_Union;
            }
            else
            {
                pbs.Add(showInfoObj.GetComponent<pb_Object>());
                Singleton<BuiderModelManager>.Instance.PolyModelEvent(type, pbs);
            }
        }
    }

    /// <summary>
    /// Clicking a second valid shape runs the operation against the current selection, and the
    /// result then becomes the single selection.
    /// </summary>
    private void Boolean()
    {
        if (Input.GetMouseButtonDown(0))    //选中第二个作为布尔运算的模型B
        {
            Ray raycast = m_Camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitinfo;
            if (Physics.Raycast(raycast.origin, raycast.direction, out hitinfo, 100, 1 << GlobalValue.layerToGoods) && hitinfo.transform != map.transform && hitinfo.transform != attach.transform && hitinfo.transform.parent.parent == Singleton<DataController>.Instance.ProBuilderParent)
            {
                GameObject secendSelection = hitinfo.transform.gameObject;
                currentSelection.pb = Singleton<BuiderModelManager>.Instance.Boolean(showInfoObj, secendSelection, state);
                showInfoObj = currentSelection.pb.gameObject;
                moveCtr.SetObj = showInfoObj;
                SelectionPb(currentSelection.pb);
            }
        }
    }

    /// <summary>
    /// Drag step, run every frame in drag mode. On release, the collider is restored, moveCtr gets
    /// the current neighbour list, the length labels are rebuilt and camera control returns.
    /// </summary>
    private void DragFunc()
    {
        if (Input.GetMouseButtonUp(0))
        {
            if (showInfoObj)
            {
                showInfoObj.GetComponent<MeshCollider>().enabled = true;
                moveCtr.SetOtherObjs = Singleton<BuiderModelManager>.Instance.GetPolyObjs(currentSelection.pb.gameObject);
                InitModelLengthController();
                Singleton<BuiderModelManager>.Instance.currentModel.polys[currentSelection.pb.name].Select();
            }
            State = EditorState.objEditor;
            CameraControl.Instance.EnableBehaviour = true;
            draging = false;
            return;
        }
        else
        {
            if (ctrl)
            {
                Singleton<BuiderModelManager>.Instance.Copy(pb);
                ctrl = false;
            }

            // While the pointer is still over the object, the drag does not begin. Once it leaves,
            // the object's collider is turned off so later rays hit what lies beneath, and the box
            // and preview are put away.
            if (Input.GetMouseButton(0) && !draging)
            {
                CameraControl.Instance.EnableBehaviour = false;
                Ray raycast = m_Camera.ScreenPointToRay(Input.mousePosition);
                Physics.Raycast(raycast, out hit, 100, 1 << GlobalValue.layerToGoods);
                if (showInfoObj.transform == hit.transform)
                {
                    return;
                }
                draging = true;
                DrawBoundBoxOfSelectedModel.Instance.SetBoundBoxActive = false;
                PrepareState();
                showInfoObj.GetComponent<MeshCollider>().enabled = false;
            }
            else if (showInfoObj)
            {
                Ray raycast = m_Camera.ScreenPointToRay(Input.mousePosition);
                Physics.Raycast(raycast, out hit, 100, 1 << GlobalValue.layerToGoods);
            }
            // The object sits on the hit point plus moveCtr's correction in any direction, and
            // moveCtr is also handed the negated correction.
            moveCtr.SetTranslateType = Axis.Any;
            Vector3 vec = hit.point;
            justifyOffset = moveCtr.UpdateInfo();
            moveCtr.SetObjOffsetPos = -justifyOffset;
            vec = vec + justifyOffset;
            showInfoObj.transform.position = vec;
        }
    }

    private void GetInput()
    {
        // This is an else-if chain, so only one key is acted on per frame, with earlier keys
        // first. Space enters rectangle drawing and Y enters circle drawing.
        if (Input.GetKeyUp(KeyCode.Space))
        {
            State = EditorState.drawRect;
        }

        else if (Input.GetKeyUp(KeyCode.Y))
        {
            State = EditorState.drawCircle;
        }

        else if (Input.GetKeyUp(KeyCode.F))
        {
            if (showInfoObj)
            {
                Focus();
            }
        }

        else if (Input.GetKeyDown(KeyCode.LeftShift) && !Input.GetMouseButton(0))
        {
            // Shift and Ctrl latch only when pressed with the left button up, so pressing them
            // mid-drag does not extrude or copy.
            shift = true;
        }

        else if (Input.GetKeyUp(KeyCode.LeftShift))
        {
            shift = false;
        }

        else if (Input.GetKeyDown(KeyCode.LeftControl) && !Input.GetMouseButton(0))
        {
            ctrl = true;
        }
        else if (Input.GetKeyUp(KeyCode.LeftControl))
        {
            ctrl = false;
        }


        #region 调试按键
        else if (Input.GetKeyUp(KeyCode.Q))
        {
            // Q, S and B are debug keys. Delete is ignored while typing in an input field and
            // needs a selected shape.
            if (showInfoObj)
            {
                Singleton<BuiderModelManager>.Instance.Hide(showInfoObj);
                AxisReset();
            }
        }
        else if (Input.GetKeyUp(KeyCode.S))
        {
            Singleton<BuiderModelManager>.Instance.Show();
        }
        else if (Input.GetKeyUp(KeyCode.B))
        {
            ViewHelper.Close();
            Singleton<BuiderModelManager>.Instance.currentModel.polys[currentSelection.pb.name].Select();
        }
        else if (Input.GetKeyUp(KeyCode.Delete) && currentSelection.pb && !UIUtility.IsFocusOnInputField)
        {
            Singleton<BuiderModelManager>.Instance.Delete(currentSelection.pb);
            DrawBoundBoxOfSelectedModel.Instance.SetBoundBoxActive = false;
            Singleton<UIManager>.Instance.HideUI(UIType.ModelOperationView);
            State = EditorState.none;
        }
        #endregion
    }

    /// <summary>
    /// Sets the gizmo tool from a UI index: 0 is move, 1 rotate and 2 scale; other values are
    /// ignored.
    /// </summary>
    public void ChangeState(int i)
    {
        switch (i)
        {
            case 0:
                axis.type = TransformType.Move;
                break;
            case 1:
                axis.type = TransformType.Rotate;
                break;
            case 2:
                axis.type = TransformType.Scale;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 状态发生变化
    /// </summary>
    private void StateChange()
    {
        // Runs after State has taken its new value. The single selection's collider is turned back
        // on first, since a drag may have turned it off.
        if (showInfoObj)
        {
            showInfoObj.GetComponent<MeshCollider>().enabled = true;
        }

        // Selection, face and drawing modes clear the old visuals. Edge and vertex modes build
        // markers for the selected shape, or wait for one.
        if (state == EditorState.faceEditor || state == EditorState.objEditor || state == EditorState.drawCircle || state == EditorState.drawing || State == EditorState.drawRect)
        {
            PrepareState();
        }
        else if (state == EditorState.extrude || state == EditorState.shrink)
        {
            // The mode stays until another is chosen: Update's extrude/shrink branch picks the
            // face that the gizmo then lifts or scales.
            AxisReset();
        }
        else if (state == EditorState.edgeEditor)
        {
            PrepareEdgeEditor();
        }
        else if (state == EditorState.pointEditor)
        {
            PrepareVertexEditor();
        }
        else if (state == EditorState.boolean_Intersection || state == EditorState.boolean_Subtract || state == EditorState.boolean_Union)
        {
            PrepareState();
            AxisReset();
        }
        else if (state == EditorState.none)
        {
            // No mode drops the selected shape and restores the system cursor image.
            PrepareState();
            currentSelection.pb = null;
            AxisReset();
            ViewHelper.Close();
            Cursor.SetCursor(null, new Vector2(0, 0), CursorMode.Auto);
        }

        // Only object mode keeps the length labels; every other mode hides them and stops their
        // per-frame update.
        if (state == EditorState.objEditor)
        {
            InitModelLengthController();
            SetModelLengthControllerActive = true;
        }
        else
        {
            ViewHelper.Close();
            SetModelLengthControllerActive = false;
            input = false;
        }
    }

    /// <summary>
    /// 编辑状态
    /// </summary>
    public static EditorState State
    {
        get
        {
            return state;
        }

        set
        {
            // Only a real change does anything, so setting the same mode twice has no effect.
            if (state != value)
            {
                state = value;
                // Drawing and extruding hide the system cursor, and OnGUI draws the custom one
                // instead.
                if (state == EditorState.drawing || state == EditorState.drawExtrude)
                {
                    Cursor.visible = false;
                }
                else
                {
                    Cursor.visible = true;
                }
                // Because this property is static, it reaches the instance on
                // GlobalValue._2DParent to run StateChange.
                GlobalValue._2DParent.GetComponent<ModelEditor>().StateChange();
            }
        }
    }

    private void RotaCameraLookAtAttachObj(GameObject attachObj)
    {

    }
}
