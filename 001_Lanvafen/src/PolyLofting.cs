/*
 * Runs interactive editing of a ceiling built over a picked object, viewed from above in the
 * orthographic GoodsView camera. A StartBuilderPro event begins a session, and disabling the
 * component saves it, restores layers and merges meshes. Each frame, Update reads keys and then
 * dispatches on the static State. The drawing states take two clicks, snap to existing vertices
 * through DrawAlignCheck and AlignPoint, preview with LineRenderers and hand the finished shape to
 * BuiderModelManager. In the none state, clicks select a profile, area or edge through
 * highlighting property setters, and a drag past a threshold switches State to dragline or
 * dragArea until mouse-up commits it. lastMousePos serves as the drawing or drag anchor, and
 * GlobalValue.initVec2 in it means "no anchor".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PolyLofting : MonoBehaviour
{
    //主相机
    private Camera m_Camera;
    private BirdViewBehaviour viewBehaviour;
    //状态 对置
    public static LoftingState State
    {
        get { return state; }
        // Only a real change triggers StateChange, and assigning the current value again does
        // nothing. The state is static, but the reaction runs on the PolyLofting found on
        // GlobalValue._2DParent, so that object must carry this component.
        set
        {
            if (state != value)
            {
                state = value;
                GlobalValue._2DParent.GetComponent<PolyLofting>().StateChange();
            }
        }
    }
    /// <summary>
    /// Backing field. StateChange writes it directly when it rejects a state, so the setter is not
    /// entered again.
    /// </summary>
    private static LoftingState state;
    /// <summary>
    /// Filled only by GetPrefabPro. SelectionPb and ShowUIMarkOfCustonDrawCeiling use their own
    /// locals.
    /// </summary>
    private RaycastHit hit;

    /// <summary>
    /// The object the ceiling is built on. attachLayer keeps its original layer so EndBuilder can
    /// restore it.
    /// </summary>
    private GameObject attach;
    private int attachLayer;
    //选中的package对象信息对象
    public Transform showInfoObj;
    /// <summary>
    /// Swapping the selected profile removes the old highlight and calls UnSelect on the polys
    /// entry keyed by the old transform's name, so that name must still be a key. The new value
    /// gets a constant highlight. Assigning the public field directly skips this bookkeeping.
    /// </summary>
    private Transform shouInfoObject
    {
        get { return showInfoObj; }
        set
        {
            if (showInfoObj)
            {
                DestroyImmediate(showInfoObj.gameObject.GetComponent<HighlightableObject>());
                BuiderModelManager.Instance.currentModel.polys[showInfoObj.name].UnSelect();
            }
            showInfoObj = value;
            if (showInfoObj)
            {
                showInfoObj.gameObject.AddComponent<HighlightableObject>().ConstantOn(GlobalValue.selectAreaColor);
            }
        }
    }
    //选中的区域对象
    public Transform seletArea;
    /// <summary>
    /// Runs AreaSelectCheck on every assignment, including null. A non-null area is looked up in
    /// areas by its transform name, selected, given a matching 2D stroke and highlighted. The old
    /// area's highlight and stroke are cleared first.
    /// </summary>
    private Transform SeletArea
    {
        get { return seletArea; }
        set
        {
            if (seletArea)
            {
                DestroyImmediate(seletArea.gameObject.GetComponent<HighlightableObject>());
                Draw2DManager.Instance.DeSelectStruck();
            }
            seletArea = value;
            BuiderModelManager.Instance.AreaSelectCheck();
            if (seletArea)
            {
                BuiderModelManager.Instance.currentModel.areas[seletArea.name].Select();
                Draw2DManager.Instance.SelectStruck(seletArea.name);
                seletArea.gameObject.AddComponent<HighlightableObject>().ConstantOn(GlobalValue.selectAreaColor);
            }
        }
    }
    //选中的线条对象
    public Transform selectMove;
    /// <summary>
    /// Only transforms whose parent is named "Edges" count as edges. The name is parsed as a wall
    /// index and the grandparent's name is the area key. For example, "3" under Edges under area
    /// "A" selects areas["A"].wallArray[3]. A non-numeric name makes int.Parse throw. The previous
    /// edge gets no explicit deselect here, so that is left to EdgeSelectCheck.
    /// </summary>
    private Transform SelectMove
    {
        get { return selectMove; }
        set
        {
            selectMove = value;
            BuiderModelManager.Instance.EdgeSelectCheck();
            if (selectMove && selectMove.parent.name == "Edges")
            {
                int index = int.Parse(selectMove.name);
                BuiderAreaController areaController = BuiderModelManager.Instance.currentModel.areas[selectMove.parent.parent.name];
                areaController.wallArray[index].Select();
            }
        }
    }
    //位置信息
    private Vector2 lastMousePos;
    /// <summary>
    /// endPos is only ever reset. rectVert holds the four preview corners, and DrawRecting indexes
    /// rectline by those corners, so HelpObj3D needs at least four LineRenderer children.
    /// </summary>
    private Vector2 endPos;
    private Vector2[] rectVert;
    private LineRenderer[] rectline;
    private LineRenderer circle;
    /// <summary>
    /// True between the first click that anchors a shape and the click or release that completes
    /// it.
    /// </summary>
    private bool newLine;

    //用于存储线条需要改变的顶点
    private List<AreaVertex> VertexMoves;

    /// <summary>
    /// The camera and its behaviour come from the GoodsView view, whose Orthographic flag gates
    /// dragging and the drawing states. The anchor starts empty.
    /// </summary>
    private void Start()
    {
        m_Camera = CameraControl.Instance.GetCamera(CameraView.GoodsView);
        viewBehaviour = CameraControl.Instance.GetCameraBehaviour(CameraView.GoodsView) as BirdViewBehaviour;
        rectVert = new Vector2[4];
        rectline = GlobalValue._2DParent.Find("HelpObj3D").GetComponentsInChildren<LineRenderer>();
        circle = GlobalValue._2DParent.Find("circle").GetComponent<LineRenderer>();
        alignX = Resources.Load<Texture>("Line/Textures/alignX");
        alignY = Resources.Load<Texture>("Line/Textures/alignY");
        lastMousePos = endPos = GlobalValue.initVec2;
    }
    private void OnEnable()
    {
        // Listeners are added and removed in pairs. OnDisable also ends the session, so disabling
        // the component closes any edit.
        EventDispatcher.AddListener<int, Vector3>(MyEventType.GetPrefabPro, GetPrefabPro);
        EventDispatcher.AddListener<GameObject,string>(MyEventType.StartBuilderPro, StartBuilder);
    }
    private void OnDisable()
    {
        EventDispatcher.RemoveListener<int, Vector3>(MyEventType.GetPrefabPro, GetPrefabPro);
        EventDispatcher.RemoveListener<GameObject,string>(MyEventType.StartBuilderPro, StartBuilder);
        // EndBuilder dereferences attach, so it expects StartBuilder to have run before the
        // component is disabled.
        EndBuilder();
    }
    //开始手动吊顶
    private void StartBuilder(GameObject obj, string id)
    {
        // Moves attach onto layerToGoods so the raycasts in SelectionPb and GetPrefabPro, which
        // mask only that layer, can hit it. A missing mesh returns after this layer change,
        // without creating a model.
        RoomManager.Instance.RoomWallActive(id, true);
        attach = obj;
        attachLayer = attach.layer;
        attach.layer = GlobalValue.layerToGoods;

        
        Mesh currentMesh = obj.GetComponent<MeshFilter>().mesh;
        if (currentMesh == null)
        {
            return;
        }
        // The model is placed at the mesh bounds centre with y forced to the floor height.
        Vector3 center = currentMesh.bounds.center;
        center.y = HousePlanHelper.FloorHeight;
        BuiderModelManager.Instance.CreatModel(id, center);

        BuiderModelManager.Instance.OutlineBorder(obj);
        DataController.Instance.BuilderAreaParent.gameObject.SetActive(true);
        // Removes the model root's MeshCollider right after creation, so hits land on the area,
        // profile and edge children, which SelectionPb tells apart by hierarchy.
        DestroyImmediate(BuiderModelManager.Instance.currentModel.model.GetComponent<MeshCollider>());
        CameraControl.Instance.OnEndSwitchCamera += EndSwitchCamaera;
    }
    //结束手工绘制
    private void EndBuilder()
    {
        // Saves, restores attach and every transform under the model to the original layer, strips
        // their colliders and merges the meshes, but only when a model exists. Selections are then
        // cleared through the setters, which still read currentModel's dictionaries, before
        // EndEditor runs.
        RoomManager.Instance.RoomWallActive(attach.name, false);
        if (BuiderModelManager.Instance.currentModel.model)
        {
            BuiderModelManager.Instance.currentModel.SaveLofting();
            attach.layer = attachLayer;
            foreach (var child in BuiderModelManager.Instance.currentModel.model.GetComponentsInChildren<Transform>())
            {
                child.gameObject.layer = attachLayer;
                DestroyImmediate(child.gameObject.GetComponent<MeshCollider>());
            }
            CombineMeshes.CombineMesh(BuiderModelManager.Instance.currentModel.model);
            DataController.Instance.BuilderAreaParent.gameObject.SetActive(false);
        }
        SeletArea = null;
        shouInfoObject = null;
        SelectMove = null;
        BuiderModelManager.Instance.EndEditor();
        Draw2DManager.Instance.RemoveAllStruck();
        CameraControl.Instance.OnEndSwitchCamera -= EndSwitchCamaera;
        UIManager.Instance.DestroyUI(UIType.CeilingOperationView);
        UIManager.Instance.DestroyUI(UIType.CeilingProfileParamView);
        UIManager.Instance.DestroyUI(UIType.CustonDrawLineView);
    }
    //切换视角结束时调用，切到俯视时显示外围轮廓线
    private void EndSwitchCamaera(CameraView lastView, CameraView currentView)
    {
        // Only a switch that ends in GoodsView re-adds the outer outline stroke and rebuilds
        // AllVertexList, the list DrawAlignCheck snaps against.
        if (currentView == CameraView.GoodsView)
        {
            Draw2DManager.Instance.AddStruck("outStruck", BuiderModelManager.Instance.Outline);
            BuiderModelManager.Instance.UpdateAllvertexList();
        }
    }

    #region UIMark
    //吸附mark
    private Vector2 align;
    /// <summary>
    /// align holds the snap coordinates. Each flag is set by DrawAlignCheck when the cursor is near
    /// a vertex on that axis.
    /// </summary>
    private bool displayAlignX;
    private bool displayAlignY;
    private Texture alignX;
    private Texture alignY;

    /// <summary>
    /// Guides are shown only in the drawArea and drawAreaRect states, so circle drawing snaps
    /// without showing them. GUI rows grow downward while WorldToScreenPoint's y grows upward,
    /// hence Screen.height - 1 - y. For example, a projected y of 100 on a 1080-pixel screen lands
    /// on GUI row 979.
    /// </summary>
    private void OnGUI()
    {
        if (displayAlignY)
        {
            if (State == LoftingState.drawArea || State == LoftingState.drawAreaRect)
            {
                GUI.DrawTexture(new Rect(m_Camera.WorldToScreenPoint(Helper.Vec2ToVec3(align, HousePlanHelper.FloorHeight)).x, 0, 1, Screen.height), alignX);
            }
        }
        if (displayAlignX)
        {
            if (State == LoftingState.drawArea || State == LoftingState.drawAreaRect)
            {
                GUI.DrawTexture(new Rect(0, Screen.height - 1 - m_Camera.WorldToScreenPoint(Helper.Vec2ToVec3(align, HousePlanHelper.FloorHeight)).y, Screen.width, 1), alignY);
            }
        }
    }

    #endregion
    /// <summary>
    /// Set while Left Control is held. AlignPoint skips snapping while it is true.
    /// </summary>
    private bool control;
    //输入
    void GetInput()
    {
        // Delete is ignored while CustonDrawLineView is the current UI. It removes the selected
        // profile, the selected area, or both, keyed by transform name. The public fields are then
        // cleared directly, bypassing the setters.
        if (Input.GetKeyUp(KeyCode.Delete) && UIManager.Instance.currentUI != UIType.CustonDrawLineView)  //删除area
        {
            if (showInfoObj)
            {
                BuiderModelManager.Instance.DeleteLofting(showInfoObj.name);
                UIManager.Instance.DestroyUI(UIType.CeilingProfileParamView);
                ViewHelper.Close();
                showInfoObj = null;

                State = LoftingState.none;
            }
            if (seletArea)
            {
                HideUIMarkOfCustonDrawCeiling();
                BuiderModelManager.Instance.DeletArea(seletArea.name);
                seletArea = null;
            }
        }
        // T applies ceiling id 100 at the cursor through the same path as the GetPrefabPro event.
        if (Input.GetKeyUp(KeyCode.T))  //拾取吊顶
        {
            GetPrefabPro(100, Input.mousePosition);
        }
        if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            control = true;
        }
        if (Input.GetKeyUp(KeyCode.LeftControl))
        {
            control = false;
        }
        // Space toggles the lights of the selected profile between open and closed.
        if (Input.GetKeyUp(KeyCode.Space))
        {
            if (showInfoObj)
            {
                if (BuiderModelManager.Instance.currentModel.polys[showInfoObj.name].IsLightOpened)
                {
                    BuiderModelManager.Instance.currentModel.polys[showInfoObj.name].CloseLights();
                }
                else
                {
                    BuiderModelManager.Instance.currentModel.polys[showInfoObj.name].OpenLights();
                }
            }
        }
    }

    

    void Update()
    {
        // Key input and UI positions update even when the pointer is over UI.
        Draw2DManager.Instance.UpdateUIPos();
        GetInput();

        // Pointer-over-UI blocks handling except during a drag, so a drag that passes over a panel
        // still moves and is still released.
        if(State!=LoftingState.dragArea&&State!=LoftingState.dragline&&EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        if (State == LoftingState.drawArea)
        {
            DrawLineUpdate();
        }
        else if (State == LoftingState.drawAreaRect)
        {
            DrawRectUpdate();
        }
        else if (State == LoftingState.drawAreaCircle)
        {
            DrawCircleUpdate();
        }
        else
        {
            // Covers the none state as well as dragline and dragArea. Left click reselects and
            // refreshes the add-ceiling mark. Right click drops all three selections and hides the
            // parameter view.
            if (State == LoftingState.none)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    HideUIMarkOfCustonDrawCeiling();
                    SelectionPb(Input.mousePosition);
                    ShowUIMarkOfCustonDrawCeiling();
                }
                else if (Input.GetMouseButtonDown(1))
                {
                    HideUIMarkOfCustonDrawCeiling();
                    SeletArea = null;
                    shouInfoObject = null;
                    SelectMove = null;
                    ViewHelper.Close();
                    UIManager.Instance.HideUI(UIType.CeilingProfileParamView);
                }
            }
            // Dragging works only in orthographic view, and DragFunc itself waits for an anchor
            // set by SelectionPb.
            if (Input.GetMouseButton(0) && viewBehaviour != null && viewBehaviour.Orthographic)
            {
                DragFunc();
            }
            // Release commits the drag with the key of the affected area: the edge's grandparent
            // name, or the area's own name. It then clears the anchor and returns to none.
            if (Input.GetMouseButtonUp(0))
            {
                if (State==LoftingState.dragline)
                {
                    string id = SelectMove.parent.parent.name;
                    BuiderModelManager.Instance.DragAction(VertexMoves, id, LoftingState.dragline);
                }
                else if (State == LoftingState.dragArea)
                {
                    string id = SeletArea.name;
                    BuiderModelManager.Instance.DragAction(VertexMoves, id, LoftingState.dragArea);
                }
                lastMousePos = GlobalValue.initVec2;
                State = LoftingState.none;
            }
        }
    }
    /// <summary>
    /// Casts up to 100 units against layerToGoods only. The first matching branch wins: attach
    /// itself clears everything, a parent name in polys selects a profile, its own name in areas
    /// selects an area, and a great-grandparent equal to BuilderAreaParent selects an edge. Hitting
    /// a child of profile "P1" selects P1 even if that child's name is also an area key.
    /// </summary>
    void SelectionPb(Vector3 pos)
    {
        Ray camron = m_Camera.ScreenPointToRay(pos);
        RaycastHit hit;
        if (Physics.Raycast(camron.origin, camron.direction, out hit, 100, 1 << GlobalValue.layerToGoods))
        {
            Transform currentSelect = hit.transform;
            if (currentSelect == attach.transform)
            {
                if (shouInfoObject)
                {
                    shouInfoObject = null;
                    UIManager.Instance.DestroyUI(UIType.CeilingProfileParamView);
                    ViewHelper.Close();
                }
                if (SeletArea)
                {
                    SeletArea = null;
                }
                if (SelectMove)
                {
                    SelectMove = null;
                }
                return;
            }
            else if (BuiderModelManager.Instance.currentModel.polys.ContainsKey(currentSelect.parent.name))
            {
                shouInfoObject = currentSelect.parent;
                if (SeletArea)
                {
                    SeletArea = null;
                }
                if (SelectMove)
                {
                    SelectMove = null;
                }
                // Select is called after the setter has highlighted the profile. The parameter
                // view is destroyed and rebuilt so it shows this profile's poly data.
                BuiderModelManager.Instance.currentModel.polys[showInfoObj.name].Select();
                //开启吊顶参数UI
                UIManager.Instance.DestroyUI(UIType.CeilingProfileParamView);
                UIManager.Instance.ShowUI(UIType.CeilingProfileParamView, null, BuiderModelManager.Instance.currentModel.polys[showInfoObj.name].poly);
                UIManager.Instance.Refresh(UIType.CeilingProfileParamView);
            }
            else if (BuiderModelManager.Instance.currentModel.areas.ContainsKey(currentSelect.name))
            {
                SeletArea = currentSelect;

                // Area and edge hits anchor the drag at the pressed point. DragFunc measures
                // movement from here.
                lastMousePos = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
                if (shouInfoObject)
                {
                    shouInfoObject = null;
                }
                if (SelectMove)
                {
                    SelectMove = null;
                }
            }
            else if (currentSelect.parent.parent.parent == DataController.Instance.BuilderAreaParent)
            {
                SelectMove = currentSelect;

                lastMousePos = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
                if (shouInfoObject)
                {
                    shouInfoObject = null;
                }
                if (SeletArea)
                {
                    SeletArea = null;
                }
            }
        }
    }

    //拖拽事件 
    void DragFunc()
    {
        // lastMousePos is not advanced while dragging, so dragslip is the total offset since the
        // press, not the change since the last frame.
        if (lastMousePos != GlobalValue.initVec2)
        {
            Vector2 currentMousePos = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
            Vector2 dragslip = currentMousePos - lastMousePos;
            //删除浮点数的精度误差
            if (State == LoftingState.none)
            {
                // A drag starts only past a squared distance of 0.01 times the orthographic size.
                // At size 5, movement up to sqrt(0.05), about 0.22 units, is ignored. The edge is
                // checked before the area, and the moving vertices are gathered once into
                // VertexMoves, which is passed on each frame and to DragAction on release.
                if (dragslip.sqrMagnitude <= 0.01f * Camera.main.orthographicSize)
                {
                    return;
                }
                if (selectMove)
                {
                    if (selectMove.parent.parent.parent == DataController.Instance.BuilderAreaParent)
                    {
                        State = LoftingState.dragline;
                        VertexMoves = BuiderModelManager.Instance.PrepareEdgeMove(selectMove);
                    }
                }
                else if (seletArea)
                {
                    if (BuiderModelManager.Instance.currentModel.areas.ContainsKey(seletArea.name))
                    {
                        State = LoftingState.dragArea;
                        VertexMoves = BuiderModelManager.Instance.PrepareAreaMove(seletArea);
                    }
                }
            }
            if (State == LoftingState.dragline)
            {
                BuiderModelManager.Instance.EdgeMove(dragslip, VertexMoves);
            }
            else if (State == LoftingState.dragArea)
            {
                BuiderModelManager.Instance.AreaMove(dragslip, VertexMoves);
            }
        }
    }

    //矩形
    void DrawRectUpdate()
    {
        // In this mode rightKeyPos and mousePos are both world points, so the 5 tolerance is in
        // world units. The line and circle modes compare screen pixels instead.
        Vector2 mousePos = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
        if (Input.GetMouseButtonUp(1))
        {
            if (Vector3.Distance(rightKeyPos, mousePos) < 5)
            {
                DrawDone();
                ViewHelper.Close();
                shouInfoObject = null;
                SeletArea = null;
                newLine = false;
                return;
            }
        }
        if (Input.GetMouseButtonDown(1))
        {
            rightKeyPos = mousePos;
        }

        //吸附显示线
        DrawAlignCheck(mousePos);

        if (Input.GetMouseButtonDown(0))
        {
            #region 鼠标某一次点下去的点是边界之内的逻辑
            // The first click sets the anchor and the second completes the shape. A second click
            // closer than 0.1 times the orthographic size, 1 unit at size 10, returns without
            // toggling newLine, so the drawing stays open.
            if (IsBrushInArea(mousePos))
            {
                if (newLine)
                {
                    Vector2 point = Vector2.zero;
                    AlignPoint(out point, mousePos);
                    if (Vector2.Distance(lastMousePos, point) < Camera.main.orthographicSize * 0.1f)
                    {
                        return;
                    }

                    // DrawRectEnd builds from rectVert as last set by DrawRecting, so the
                    // committed rectangle is the one last previewed, not this corrected point.
                    BuiderModelManager.Instance.ClickPosCheck(ref point);
                    DrawRectEnd();
                    lastMousePos = GlobalValue.initVec2;

                }
                else
                {
                    AlignPoint(out lastMousePos, mousePos);
                    BuiderModelManager.Instance.ClickPosCheck(ref lastMousePos);
                }
                newLine = !newLine;
                return;
            }
            #endregion
            #region 当当前点击点在边界之外的逻辑
            else
            {
                if (newLine)
                {
                    // Outside the outline, a click is replaced by the nearest outline vertex, not
                    // the nearest point on an edge.
                    Vector2 splitPos = BrushOutArea(mousePos);
                    if (Vector2.Distance(lastMousePos, splitPos) < Camera.main.orthographicSize * 0.1f)
                    {
                        return;
                    }

                    BuiderModelManager.Instance.ClickPosCheck(ref splitPos);
                    DrawRectEnd();
                    lastMousePos = GlobalValue.initVec2;

                }
                else
                {
                    lastMousePos = BrushOutArea(mousePos);
                    BuiderModelManager.Instance.ClickPosCheck(ref lastMousePos);
                }
                newLine = !newLine;
                return;
            }
            #endregion
        }

        // Previews every frame while an anchor exists, using the same snapping and outside-outline
        // rules as the clicks.
        if (lastMousePos != GlobalValue.initVec2)
        {
            #region 目前的第二个点击点在边界之内的情况处理
            if (IsBrushInArea(mousePos))
            {
                Vector2 point2 = Vector2.zero;
                AlignPoint(out point2, mousePos);

                BuiderModelManager.Instance.ClickPosCheck(ref point2);
                if (Vector2.Distance(lastMousePos, point2) < Camera.main.orthographicSize * 0.1f)
                {
                    return;
                }
                DrawRecting(lastMousePos, point2);
            }
            #endregion
            #region 目前的第二个点击点在边界之外的情况处理
            else
            {
                Vector2 outLinePoint = BrushOutArea(mousePos);
                if (Vector2.Distance(lastMousePos, outLinePoint) < Camera.main.orthographicSize * 0.1f)
                {
                    return;
                }
                DrawRecting(lastMousePos, outLinePoint);
            }
            #endregion
        }

        // Supports press, drag and release. The press anchors and sets newLine, and a release far
        // enough away completes. DrawRectEnd's ResetHelperLine also clears the anchor.
        if (Input.GetMouseButtonUp(0))
        {
            if (newLine)
            {
                Vector2 point = Vector2.zero;
                AlignPoint(out point, mousePos);

                DataGenerator.Instance.ClickPosCheck(ref point, 0.01f);
                if (Vector2.Distance(lastMousePos, point) < Camera.main.orthographicSize * 0.1f)
                {
                    return;
                }
                DrawRectEnd();

                newLine = false;
            }
        }
    }
    //绿线绘制
    void DrawRecting(Vector2 pos1, Vector2 pos2)
    {
        // Corners run pos1, (pos2.x, pos1.y), pos2, (pos1.x, pos2.y). For example, (0,0) and (2,1)
        // give (0,0), (2,0), (2,1), (0,1). Line i joins corner i to corner i+1, wrapping to 0, and
        // sits 0.05 below the floor height.
        Vector2 p1 = new Vector2(pos2.x, pos1.y);
        Vector2 p2 = new Vector2(pos1.x, pos2.y);
        rectVert[0] = pos1;
        rectVert[1] = p1;
        rectVert[2] = pos2;
        rectVert[3] = p2;
        for (int i = 0; i < rectVert.Length; i++)
        {
            Vector2 fromPoint = rectVert[i];
            Vector2 toPoint = rectVert[(i + 1) % rectVert.Length];
            rectline[i].SetPosition(0, Helper.Vec2ToVec3(fromPoint, HousePlanHelper.FloorHeight - 0.05f));
            rectline[i].SetPosition(1, Helper.Vec2ToVec3(toPoint, HousePlanHelper.FloorHeight - 0.05f));
        }
    }
    //绿线绘制拓展到绿面生成
    void DrawRectEnd()
    {
        // Every rectangle edge is tested against every edge of each existing area. The first
        // crossing shows a tip, clears the preview and aborts without creating anything.
        // CreateArea runs only when no area is crossed.
        foreach (var item in BuiderModelManager.Instance.currentModel.areas)
        {
            int insideCount = 0;
            int vertsCount = rectVert.Length;
            int memoryid = 0;
            #region 检测待生成的矩形材料最后生成的结果是否合法
            for (int i = 0; i < vertsCount; i++)
            {
                Vector2 toPoint = rectVert[(i + 1) % vertsCount];
                for (int j = 0, targetCount = item.Value.areaVerts.Count; j < targetCount; j++)
                {
                    Vector2 currentToPoint = item.Value.areaVerts[(j + 1) % targetCount];
                    if (MyMathf.LineSegmentIsCross(rectVert[i], toPoint, item.Value.areaVerts[j], currentToPoint))
                    {
                        HTTPEvents.InfoTipsHandle(InfoStr.No_Cross_Section_Of_The_Ceiling);
                        ResetHelperLine(true);
                        return;
                    }
                }
                if (MyMathf.PointInPolygon(rectVert[i], item.Value.areaVerts, ref memoryid))
                {
                    insideCount++;
                }
            }
            #endregion
        }
        BuiderModelManager.Instance.CreateArea(rectVert);
        ResetHelperLine(true);
    }



    //曲线
    void DrawLineUpdate()
    {
        // Only right-click exit is handled here. Press and release must be within 5 screen pixels.
        if (Input.GetMouseButtonUp(1))
        {
            if (Vector3.Distance(rightKeyPos, Input.mousePosition) < 5)
            {
                DrawDone();
                ViewHelper.Close();
                shouInfoObject = null;
                SeletArea = null;
                newLine = false;
                return;
            }
        }
        if (Input.GetMouseButtonDown(1))
        {
            rightKeyPos = Input.mousePosition;
        }
    }
    //右键
    private Vector3 rightKeyPos;
    //圆
    void DrawCircleUpdate()
    {
        // Left clicks outside the outline are ignored entirely, not moved to the outline as in the
        // rectangle mode.
        Vector2 mousePos = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
        if (Input.GetMouseButtonUp(1))
        {
            if (Vector3.Distance(rightKeyPos, Input.mousePosition) < 5)
            {
                DrawDone();
                ViewHelper.Close();
                shouInfoObject = null;
                SeletArea = null;
                newLine = false;
                return;
            }
        }
        if (Input.GetMouseButtonDown(1))
        {
            rightKeyPos = Input.mousePosition;
        }
        //吸附显示线
        DrawAlignCheck(mousePos);
        if (Input.GetMouseButtonDown(0))
        {
            if (!IsBrushInArea(mousePos)) return;

            if (newLine)
            {
                Vector2 point = Vector2.zero;
                AlignPoint(out point, mousePos);
                if (Vector2.Distance(lastMousePos, point) < Camera.main.orthographicSize * 0.1f)
                {
                    return;
                }
                // The completing point is corrected against attach's name before DrawCircleEnd.
                // DrawCircleEnd's reset has already cleared lastMousePos when the shared check
                // below runs.
                PavingGenerator.Instance.ClickPosCheck(ref point, attach.name);
                DrawCircleEnd(lastMousePos, point);
                lastMousePos = GlobalValue.initVec2;
            }
            else
            {
                AlignPoint(out lastMousePos, mousePos);
                // The first click anchors the circle and turns its preview renderer on.
                circle.enabled = true;
            }
            PavingGenerator.Instance.ClickPosCheck(ref lastMousePos, attach.name);
            newLine = !newLine;
            return;
        }

        // The preview uses the snapped cursor, and is skipped while it is within 0.1 times the
        // orthographic size of the anchor.
        if (lastMousePos != GlobalValue.initVec2)
        {
            Vector2 currentPos = Vector2.zero;
            AlignPoint(out currentPos, mousePos);
            if (Vector2.Distance(lastMousePos, currentPos) < Camera.main.orthographicSize * 0.1f)
            {
                return;
            }
            DrawCircleing(lastMousePos, currentPos);
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (newLine)
            {
                Vector2 currentPos = Vector2.zero;
                AlignPoint(out currentPos, mousePos);
                if (Vector2.Distance(lastMousePos, currentPos) < Camera.main.orthographicSize * 0.1f)
                {
                    return;
                }

                DrawCircleEnd(lastMousePos, currentPos);
                lastMousePos = GlobalValue.initVec2;
                newLine = false;
            }
        }
    }
    //绘制圆类轮廓
    void DrawCircleing(Vector2 pos1, Vector2 pos2)
    {
        // The last position is overwritten with the first, so the ring draws closed whatever point
        // CirclePoints ends on.
        Vector3[] v = GeometryCreater.CirclePoints(pos1, pos2, -0.5f);
        circle.positionCount = v.Length;
        for (int i = 0; i < v.Length; i++)
        {
            circle.SetPosition(i, v[i]);
        }
        if (v.Length > 0)
        {
            circle.SetPosition(v.Length - 1, v[0]);
        }
    }
    //圆区域生成
    void DrawCircleEnd(Vector2 lastMousePos, Vector2 currentPos)
    {
        // The parameters shadow the field of the same name, so the area comes from the values
        // passed in.
        BuiderModelManager.Instance.CreateCircleArea(lastMousePos, currentPos);
        ResetHelperLine(true);
    }
    //绘制结束
    void DrawDone()
    {
        // Setting none also makes StateChange clear the helper lines and newLine. The snap guides
        // are switched off here.
        ResetHelperLine(true);
        State = LoftingState.none;
        displayAlignX = displayAlignY = false;
    }

    private void GetPrefabPro(int id, Vector3 rayPos)
    {
        // Uses the shared hit field. An area hit creates a ceiling on it, and a profile child hit
        // replaces that profile. A hit on attach first tries ReplaceAreaLofting at the hit point
        // and creates an unattached ceiling only when that returns false. Other hits only close
        // the views.
        if (Physics.Raycast(m_Camera.ScreenPointToRay(rayPos), out hit, 100f, 1 << GlobalValue.layerToGoods))
        {
            Transform target = hit.transform;
            if (BuiderModelManager.Instance.currentModel.areas.ContainsKey(target.name))
            {
                BuiderModelManager.Instance.CreateLofting(id, target.name);
            }
            else if (BuiderModelManager.Instance.currentModel.polys.ContainsKey(target.parent.name))
            {
                BuiderModelManager.Instance.ReplaceLofting(id, target.parent.name);
            }
            else if (target == attach.transform && !BuiderModelManager.Instance.ReplaceAreaLofting(id, Helper.Vec3ToVec2(hit.point)))
            {
                BuiderModelManager.Instance.CreateLofting(id, null);
            }
            ViewHelper.Close();
            UIManager.Instance.DestroyUI(UIType.CeilingProfileParamView);
        }
    }
    /// <summary>
    /// Collapses the four rectangle lines to the origin, hides the circle and clears the anchor, so
    /// DragFunc and the preview blocks stop until a new anchor is set.
    /// </summary>
    public void ResetHelperLine(bool clearAll)
    {
        for (int i = 0; i < rectVert.Length; i++)
        {
            rectline[i].SetPosition(0, Vector3.zero);
            rectline[i].SetPosition(1, Vector3.zero);
        }
        circle.enabled = false;
        lastMousePos = endPos = GlobalValue.initVec2;
    }

    #region 更改Mark
    private void ShowUIMarkOfCustonDrawCeiling()
    {
        // Casts again at the mouse after SelectionPb and shows the add-ceiling panel only when an
        // area was hit.
        Ray h = m_Camera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hitOfCustonDrawCeiling;
        if (Physics.Raycast(h.origin, h.direction, out hitOfCustonDrawCeiling, 100, 1 << GlobalValue.layerToGoods))
        {
            Transform currentSelectOfCustonDrawCeiling = hitOfCustonDrawCeiling.transform;
            if (BuiderModelManager.Instance.currentModel.areas.ContainsKey(currentSelectOfCustonDrawCeiling.name))
            {
                ((CeilingOperationController)UIManager.Instance.GetController(UIType.CeilingOperationView)).AddCustonCeillingPanelActive = true;
            }
        }
    }

    private void HideUIMarkOfCustonDrawCeiling()
    {
        // Assumes the CeilingOperationView controller is a CeilingOperationController and writes
        // the flag only when it is set.
        if (((CeilingOperationController)UIManager.Instance.GetController(UIType.CeilingOperationView)).AddCustonCeillingPanelActive)
        {
            ((CeilingOperationController)UIManager.Instance.GetController(UIType.CeilingOperationView)).AddCustonCeillingPanelActive = false;
        }
    }
    #endregion

    //吸附处理
    void AlignPoint(out Vector2 point, Vector2 mousePosition)//吸附
    {
        // Relies on DrawAlignCheck having run this frame. For example, mouse (3.02, 7.5) with
        // align.x 3.0 and displayAlignX set gives (3.0, 7.5).
        point = mousePosition;
        if (!control)
        {
            if (displayAlignX)
            {
                point.x = align.x;
            }
            if (displayAlignY)
            {
                point.y = align.y;
            }
        }
    }
    //吸附检测
    void DrawAlignCheck(Vector2 point)//吸附检测
    {
        // Each axis stops at the first vertex within 0.05 times the orthographic size, 0.5 units
        // at size 10. Any non-matching vertex before it clears the flag, but an empty list leaves
        // both flags as they were.
        for (int i = 0; i < BuiderModelManager.Instance.AllVertexList.Count; i++)
        {
            Vector2 vertex = BuiderModelManager.Instance.AllVertexList[i];
            if (Mathf.Abs(point.x - vertex.x) < Camera.main.orthographicSize * 0.05f)
            {
                displayAlignX = true;
                align.x = vertex.x;
                break;
            }
            else
            {
                displayAlignX = false;
            }
        }
        for (int i = 0; i < BuiderModelManager.Instance.AllVertexList.Count; i++)
        {
            Vector2 vertex = BuiderModelManager.Instance.AllVertexList[i];
            if (Mathf.Abs(point.y - vertex.y) < Camera.main.orthographicSize * 0.05f)
            {
                displayAlignY = true;
                align.y = vertex.y;
                break;
            }
            else
            {
                displayAlignY = false;
            }
        }
    }

    #region 边界分割逻辑
    /// <summary>
    /// 笔刷是否在边界内
    /// </summary>
    private bool IsBrushInArea(Vector2 mousePoint)
    {
        // Tests the cursor against the outer outline, copied to an array for each call.
        if (MyMathf.PointInPolygon(mousePoint, BuiderModelManager.Instance.Outline.ToArray()))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 获取目标出生点在边界内距离她最近的边界点
    /// </summary>
    private Vector2 BrushOutArea(Vector2 point)
    {
        // Linear scan for the closest outline vertex. The strict comparison keeps the earlier
        // index on ties, and an empty Outline would fail at index 0.
        var polyBuiTri = BuiderModelManager.Instance.Outline;
        int rightMin = 0;
        float temMin = Vector2.Distance(polyBuiTri[0], point);
        for (int i = 1, length = polyBuiTri.Count; i < length; i++)
        {
            float distanceMin = Vector2.Distance(polyBuiTri[i], point);
            if (temMin > distanceMin)
            {
                rightMin = i;
                temMin = distanceMin;
            }
        }
        return polyBuiTri[rightMin];
    }
    #endregion

    private void StateChange()
    {
        // Runs after the new value is stored. A non-none state outside orthographic view is
        // reverted through the field, without recursion or reset. Entering none clears the
        // previews and the pending click.
        if (State != LoftingState.none)
        {
            if (!viewBehaviour.Orthographic)
            {
                state = LoftingState.none;
                return;
            }
        }
        else
        {
            ResetHelperLine(true);
            newLine = false;
        }
    }

    //正交图
    public void Orthographic(bool isOrthographic)
    {
        // Turning orthographic on first snaps the view to fixed angles (90, -90) without damping,
        // then sets the flag. Turning it off only clears the flag.
        if (isOrthographic)
        {
            viewBehaviour.EulerAnglesNonDamping(new Vector2(90, -90));
            viewBehaviour.Orthographic = true;
        }
        else
        {
            viewBehaviour.Orthographic = false;
        }
    }
}
