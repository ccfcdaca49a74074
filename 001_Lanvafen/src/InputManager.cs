/*
 * Turns mouse input into object picking and selection in the scene each frame. Update polls two
 * input behaviours and InputPag, and maps each detected gesture to an InputState. SwitchInputState
 * then looks up the action registered for that state, raycasts through Rayhit to fill
 * PickerManager's hit fields, and runs the action. Click toggles camera control, Hold sets a flag,
 * and left release selects or clears the picked object by moving a GameobjectManager component
 * onto curobj. With Ctrl held, selection instead goes through the nested PickobjPro, which builds
 * and edits one group object held in static state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using
WELDAREX;
using
WELDAREX.Extand;

public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it is null until then; PickobjPro and outside callers reach curobj through
    /// it.
    /// </summary>
    public static InputManager Instance;

    /// <summary>
    /// Maps each state to its action; only Click, Hold and ClickUpLeft have entries.
    /// </summary>
    private List<InputAct> InputActions;

    /// <summary>
    /// Holds the last state detected this frame; when several gestures fire in one frame, the last
    /// check in Update wins.
    /// </summary>
    internal InputState Inputstate { get; set; } = InputState.None;

    [Header("按键状态")]
    private InputBehavice clickbhv;
    private InputBehavice click2bhv;

    [Header("快捷键注册")]
    public static bool IsCtrl = false;

    //当前选中的物体
    public GameObject curobj;
    /// <summary>
    /// True whenever PreUpdate blocked picking this frame.
    /// </summary>
    public bool testupdate;
    /// <summary>
    /// While true, Update stops after reading hot keys, so no gesture is dispatched.
    /// </summary>
    public bool forbit = false;
    /// <summary>
    /// One-shot flag: the next PickedObjProgress clears it and returns without selecting.
    /// </summary>
    public bool tempforbit = false;

    /// <summary>
    /// Set by a hold gesture and consumed by the next PickedObjProgress, so releasing after a hold
    /// leaves the selection unchanged.
    /// </summary>
    public bool Hold { get; set; }

    private struct InputAct
    {
        public InputState state;
        public System.Action action;

        public InputAct(InputState state, System.Action action)
        {
            this.state = state;
            this.action = action;
        }
    }

    /// <summary>
    /// The action table must be built here, before the first Update dispatches;
    /// CallBackEvent.InputClickEvent is reset to an empty delegate.
    /// </summary>
    void Start()
    {
        Instance = this;
        CallBackEvent.InputClickEvent = () => { };
        click2bhv = new InputClick2Behavice();
        clickbhv = new InputClickBehavice();
        InputActionInit();
    }

    /// <summary>
    /// Hot keys are read first so that IsCtrl stays current even when PreUpdate or forbit stops
    /// picking. The Station check only records the state. Every other gesture dispatches at once,
    /// so one frame can run several raycasts and actions, in this order.
    /// </summary>
    void Update()
    {
        HotKeyPro();
        if (PreUpdate() || forbit)
            return;
        else
        {
            if (InputPag.Instance.InputStation(0))
                Inputstate = InputState.Station;
        }

        if (clickbhv.ExecuteBehavious<bool>())
        {
            Inputstate = InputState.Click;
            SwitchInputState(Inputstate);
        }

        if (click2bhv.ExecuteBehavious<bool>())
        {
            Inputstate = InputState.Click2;
            SwitchInputState(Inputstate);
        }

        if (InputPag.Instance.InputDoubleClick())
        {
            Inputstate = InputState.DoubleClick;
            SwitchInputState(Inputstate);
        }

        if (InputPag.Instance.InputHold(0))
        {
            Inputstate = InputState.Hold;
            SwitchInputState(Inputstate);
        }

        if (Input.GetMouseButtonDown(1))
        {
            Inputstate = InputState.RightClick;
            SwitchInputState(Inputstate);
        }

        if (InputPag.Instance.InputClickUp(0))
        {
            Inputstate = InputState.ClickUpLeft;
            SwitchInputState(Inputstate);
        }

        if (InputPag.Instance.InputClickUp(1))
        {
            Inputstate = InputState.ClickUpRight;
            SwitchInputState(Inputstate);
        }

    }

    void HotKeyPro()
    {
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            IsCtrl = true;
        else
            IsCtrl = false;
    }
    /// <summary>
    /// Returns true to block picking when there is no camera controller, one of the listed views or
    /// the VR camera view is active, the model library tab is open, a copy is in progress, or the
    /// pointer is over UI; testupdate mirrors the result.
    /// </summary>
    private bool PreUpdate()
    {
        if (CameraControl.Instance == null)
        {
            Debug.Log("cameracontrol is null");
            testupdate = true;
            return true;
        }

        if (Main.CurState == ViewState.VLayoutView ||
            Main.CurState == ViewState.VFirInterface ||
            Main.CurState == ViewState.VCloseUpView ||
            Main.CurState == ViewState.VRecordView ||
            Main.CurState == ViewState.VPavingView ||
            CameraControl.Instance.CurrentView == CameraView.VRView ||
            TabpageManager.currentTabpage == Tabpage.ModelLibrary ||
            GameobjectManager.CopyProcess.IsCopyModel)
        {
            testupdate = true;
            return true;
        }
        if (IsPointerOverUI())
        {
            testupdate = true;
            return true;
        }
        testupdate = false;
        return false;
    }

    private void InputActionInit()
    {
        InputActions = new List<InputAct>
        {
            new InputAct(InputState.Click,HitInfo_Click),
            new InputAct(InputState.Hold,HitInfo_Hold),
            new InputAct(InputState.ClickUpLeft,HitInfo_Up),
        };
    }

    /// <summary>
    /// LayerInit runs before each dispatch. For a state with no entry, Find returns a default
    /// InputAct whose action is null, so InputProcess skips both the raycast and the action.
    /// </summary>
    private void SwitchInputState(InputState state)
    {
        PickerManager.LayerInit();
        InputProcess(InputActions.Find(item => { return item.state == state; }).action);
    }

    /// <summary>
    /// The raycast runs only when there is an action, and it runs first so the action reads fresh
    /// PickerManager hit fields.
    /// </summary>
    private void InputProcess(System.Action Action)
    {
        if (Action != null)
        {
            Rayhit();
            Action();
        }

    }

    /// <summary>
    /// 射线碰撞检测
    /// </summary>
    /// <returns></returns>
    private void Rayhit()
    {
        // Starts from the single hit from PickerManager.RayHit. If there is no hit, or the hit
        // object is named bk, the PickerManager hit fields keep their previous values.
        RaycastHit raycasthit = PickerManager.RayHit();
        if (!(bool)raycasthit.transform)
            return;
        if (raycasthit.transform.name == "bk")
            return;
        if (raycasthit.transform.name.Contains("doorbox"))
        {
            if (raycasthit.transform.childCount == 0)
            {
                // Each shifted bit excludes one layer; after inversion the mask hits every other
                // layer.
                int set = (1 << 2) + (1 << 9) + (1 << 11) + (1 << 13) + (1 << 22) + (1 << 28);
                PickerManager.LayerMask = ~set;
                PickerManager.RayHit();
            }
            else
            {
                // A doorbox with children uses a smaller excluded set. The first hit under an
                // ancestor named DoorwayBoxs replaces the doorbox hit; if none is found, the
                // doorbox hit is kept.
                int set = (1 << 2) + (1 << 9) + (1 << 22) + (1 << 28);
                RaycastHit[] hits = PickerManager.RayhitAll(~set);
                foreach (RaycastHit hit in hits)
                {
                    if (hit.transform.gameObject.GetParentWithName("DoorwayBoxs"))
                    {
                        raycasthit = hit;
                        break;
                    }
                }
                PickerManager.Rayhit = raycasthit;
                PickerManager.HitObj = raycasthit.transform.gameObject; ;
                PickerManager.Hitpoint = raycasthit.point;
            }
            return;
        }
        // Otherwise a hit replaces the current pick when its collider's bounds centre lies inside
        // the pick's bounds, and later hits are tested against the new pick. For example, a pick
        // with bounds (0,0,0) to (2,1,2) gives way to a hit whose collider centre is (1,0.5,1).
        RaycastHit[] Hits = PickerManager.RayhitAll();
        foreach (RaycastHit hit in Hits)
        {
            if (hit.transform == raycasthit.transform) continue;
            if (hit.transform.name == "bk")
                continue;
            if (hit.transform.name == "floor")
                continue;
            // A paving area (or its tiles) covers its floor or wall like the floor itself, so a
            // shape standing over its centre keeps the pick.
            if (hit.transform.gameObject.layer == GlobalValue.layerToPH)
                continue;
            if (hit.transform.name.Contains("doorbox"))
                continue;
            if (hit.transform.GetComponent<BaseItemComponent>() is FrameItem)
                continue;
            Bounds bds = raycasthit.collider.bounds;
            if (bds.Contains(hit.collider.bounds.center))
                raycasthit = hit;
        }
        // Publishes the chosen hit for the action that runs next.
        PickerManager.Rayhit = raycasthit;
        PickerManager.HitObj = raycasthit.transform.gameObject;
        PickerManager.Hitpoint = raycasthit.point;
    }

    /// <summary>
    /// Pressing on the object that is already selected turns camera control and
    /// GameobjectManager.Forbit off; pressing anywhere else turns both on.
    /// </summary>
    private void HitInfo_Click()
    {
        if (AllowObjProc())
        {
            EnableCamera(false);
        }
        else
        {
            EnableCamera(true);
        }
    }

    /// <summary>
    /// Only items, or no hit at all (which IsItem accepts), reach selection, and never while an XYZ
    /// axis is selected.
    /// </summary>
    private void HitInfo_Click2()
    {
        if (IsItem() && !CoordinateXYZ.XYZIsselected)
            PickedObjProgress();
    }

    private void HitInfo_Hold()
    {
        Hold = true;
    }

    /// <summary>
    /// On left release, selection runs first; then Forbit is cleared and camera control is turned
    /// back on, overriding the lock that HitInfo_Click may have set on press.
    /// </summary>
    private void HitInfo_Up()
    {
        HitInfo_Click2();
        GameobjectManager.Forbit = false;
        DataManager.EnableCameraControl(true);
    }

    /// <summary>
    /// 捡起物体处理
    /// </summary>
    /// <returns></returns>
    private void PickedObjProgress()
    {
        // A release that ends a hold only clears the flag.
        if (Hold)
        {
            Hold = false; return;
        }
        if (tempforbit)
        {
            tempforbit = false; return;
        }
        GameobjectManager.Forbit = false;
        //选中物体
        if (PickerManager.HitObj != null && curobj != PickerManager.HitObj && !IsOutdoorFloor())
        {
            // With Ctrl, the hit is added to the group one frame later through PickobjPro, and the
            // current selection is not replaced.
            if (IsCtrl)
            {
                StartCoroutine(PickobjPro.CreateGroup1(PickerManager.HitObj));
            }
            else
            {
                // Without Ctrl, the old selection is cleared, then the hit is raised to its
                // nearest ancestor on layer 22.
                PickObjectClear();//清空当前物体的GameobjectManager
                curobj = PickerManager.HitObj;
                curobj = curobj.GetParentWithLayer(22);
                // A part of an item (a skirting's or cornice's run) selects the item it belongs to.
                if (!curobj.GetComponent<BaseItemComponent>() && curobj.GetComponentInParent<BaseItemComponent>())
                {
                    curobj = curobj.GetComponentInParent<BaseItemComponent>().gameObject;
                }
                // A GameobjectManager is added only while GameobjectManager.Instance is unset.
                if (!GameobjectManager.Instance)
                {
                    curobj.AddComponent<GameobjectManager>();
                }
            }
        }
        else if (PickerManager.HitObj == null || curobj == PickerManager.HitObj || IsOutdoorFloor())
        {
            // A click on empty space, on the already selected object or on outdoor floor clears
            // the selection unless Ctrl is held.
            if (!IsCtrl)
                PickObjectClear();//清空当前物体的GameobjectManager
        }
    }

    /// <summary>
    /// 清空当前物体的GameobjectManager
    /// </summary>
    public void PickObjectClear()
    {
        // While Ctrl is held the group is kept so it can be extended; otherwise PickedClear
        // releases or dissolves it.
        if (PickobjPro.groupobj != null && !IsCtrl)
        {
            PickobjPro.PickedClear(PickobjPro.groupobj);
        }

        if (curobj != null)
        {
            // Removes the manager from the old selection, and camera control is turned back on
            // below.
            curobj.ExDestroyComponent<GameobjectManager>(true);
            curobj = null;
        }
        EnableCamera(true);
    }

    /// <summary>
    /// 选择物体
    /// </summary>
    /// <param name="hitob"></param>
    public void PickObject(GameObject hitob)
    {
        // Selects a given object as if it had been released on. Hold is cleared first so the call
        // is not swallowed, though tempforbit still applies.
        PickerManager.HitObj = hitob;
        Hold = false;
        PickedObjProgress();
    }

    /// <summary>
    /// 发送点击事件  从外部接口调用 
    /// </summary>
    public void ReInputProc(int layermask)
    {
        // The mask is set just before the raycast. LayerInit is not called here, unlike in
        // SwitchInputState.
        PickerManager.LayerMask = layermask;
        InputProcess(HitInfo_Up);
    }

    /// <summary>
    /// GameobjectManager.Forbit always takes the same value as camera control.
    /// </summary>
    public void EnableCamera(bool enable)
    {
        DataManager.EnableCameraControl(enable);
        GameobjectManager.Forbit = enable;
    }

    public bool IsOverUI()
    {
        return MJInput.AlreadyHitUI;
    }

    /// <summary>
    /// 检测指针是否位于UI之上
    /// </summary>
    /// <returns></returns>
    public bool IsPointerOverUI()
    {
        // Returns false when there is no EventSystem.
        return EventSystem.current && EventSystem.current.IsPointerOverGameObject();
    }

    private bool AllowObjProc()
    {
        GameObject go = PickerManager.HitObj;
        if (go)
        {
            // Layers below 10 or above 14 pass, and layer 14 passes unless its name contains
            // ceiling_.
            bool c1 = go.layer < 10 || go.layer > 14 || (go.layer == 14 && !go.name.Contains("ceiling_"));
            if (go && c1)
            {
                // A hit under a GroupsItem is compared through its group object, so pressing any
                // member of the selected group counts as pressing the selection.
                if (go.GetComponentInParent<GroupsItem>())
                {
                    if (curobj == go.GetComponentInParent<GroupsItem>().gameObject)
                        return true;
                }
                else if (curobj == go)
                    return true;
            }
        }
        return false;
    }

    private bool IsItem()
    {
        // No hit counts as an item so that a release on empty space can clear the selection.
        if (PickerManager.HitObj == null)
            return true;
        if (PickerManager.HitObj.GetComponentInParent<BaseItemComponent>() || PickerManager.HitObj.layer == GlobalValue.layerToQM)
            return true;
        return false;
    }

    private bool IsOutdoorFloor()
    {
        if (PickerManager.HitObj.tag == "OutdoorFloor")
            return true;
        else
            return false;
    }
    public void VRHitPicked(int clickstate)
    {
        // 1 acts as press, 2 as release (which selects), 3 as hold; any other value does nothing.
        if (clickstate == 1)
            HitInfo_Click();
        else if (clickstate == 2)
            //发送捡起物体
            HitInfo_Up();
        else if (clickstate == 3)
            HitInfo_Hold();
    }

    private void InputTest()
    {
        if (Input.GetMouseButtonDown(0) && PickerManager.HitObj)
            Debug.Log(Main.CurState + ",,,," + PickerManager.HitObj.name);
    }
    bool OverUI()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = Input.mousePosition;
        List<RaycastResult> results = new List<RaycastResult>();

        EventSystem.current.RaycastAll(eventData, results);
        if (results.Count > 0)
            return true;
        else return false;


    }
    static RaycastHit GetHitTest(RaycastHit hit)
    {
        Debug.Log(hit.transform.name);
        float hitdis = 1000;
        Vector3 hitpos = Vector3.zero;
        Ray carray = Camera.main.ScreenPointToRay(InputPag.Instance.InputPosition());
        carray.direction *= 100;
        Debug.DrawRay(carray.origin, carray.direction);
        CommonTest.TestGameobject(hit.point).name = "hitpoint_" + hit.transform.name;
        foreach (MeshFilter Go in hit.transform.GetComponentsInChildren<MeshFilter>())
        {
            Debug.Log(Go.name);
            if (Go.GetComponent<Collider>())
            {
                if (Go.GetComponent<Collider>().bounds.IntersectRay(carray))
                {
                    Debug.Log("IntersectRay_" + Go.name);
                }
            }
        }
        return hit;
    }
    private void _PickedObjProgress()
    {
        if (PickerManager.HitObj == null) return;
        PickObjectClear();//清空当前物体的GameobjectManager
        return;
    }

    IEnumerator HitProgress()
    {
        yield return new WaitForEndOfFrame();
        SwitchInputState(Inputstate);
    }
    #region group

    /// <summary>
    /// Static fields hold one group under construction across calls: groupobj, its GroupItem data
    /// and the room name that every new member must match. PickedGroup loads these from an existing
    /// group, and PickedClear resets groupobj.
    /// </summary>
    internal class PickobjPro
    {
        public static GameObject groupobj;
        static GroupItem groupitem;
        static string roomofgroup;

        public static IEnumerator CreateGroup1(GameObject pickobj)
        {
            // Waits one frame before grouping.
            yield return null;
            CreateGroup(pickobj);
        }

        /// <summary>
        /// 组合物体创建
        /// </summary>
        public static void CreateGroup(string itemid, int type)
        {
            GameObject go = Common.CurPlan.decoratemanager.FindAItem(itemid).itemgameobj;
            CreateGroup(go);
        }

        /// <summary>
        /// 组合物体创建
        /// </summary>
        public static void CreateGroup(GameObject pickobj)
        {
            if (GroupTypeCulling())           //类型特别物体过滤
            {
                // When culled, an existing group only gets its GameobjectManager back, so it stays
                // selected.
                if (groupobj)
                {
                    if (!groupobj.GetComponent<GameobjectManager>())
                        groupobj.AddComponent<GameobjectManager>();
                }
                return;
            }
            // The first Ctrl-pick creates the group. It goes under the parent of the selected
            // object, or of pickobj when nothing is selected, with a trigger BoxCollider, and its
            // room name is recorded.
            if (!groupobj)
            {
                //创建group的父物体
                groupobj = new GameObject(Common.SetID()) { layer = 22 };
                var baseobj = pickobj;
                if (GameobjectManager.Instance)
                {
                    baseobj = GameobjectManager.Curpickedobj;
                }
                groupobj.transform.parent = baseobj.transform.parent;
                groupobj.AddComponent<BoxCollider>().isTrigger = true;
                groupobj.AddComponent<GroupsItem>().PreCreateGroup(baseobj);
                groupitem = groupobj.GetComponent<GroupsItem>().decitem as GroupItem;
                roomofgroup = groupitem.decorateplan.room.roomname;
            }

            //检测物体是否在同一个房间
            if (pickobj.GetComponent<BaseItemComponent>().roomid != roomofgroup)
            {
                // A pick from another room is ignored.
                return;
            }
            // Current members are gathered so PushGroup can add or remove the selected object and
            // the picked one; if no members remain, nothing more is done.
            List<Transform> childs = new List<Transform>();
            for (int i = 0; i < groupobj.transform.childCount; i++)
            {
                childs.Add(groupobj.transform.GetChild(i));
            }
            //当前选中的物体转父 
            PushGroup(childs, GameobjectManager.Curpickedobj);
            //选中的物体转父 
            PushGroup(childs, pickobj);

            if (childs.Count == 0) return;
            //组合物体Size Center 处理
            GroupPosBound(childs);
            //灯组 
            LightsGroup(childs);
            // The manager is recreated on the group, and the group becomes curobj.
            groupobj.ExDestroyComponent<GameobjectManager>(false);
            groupobj.AddComponent<GameobjectManager>();
            InputManager.Instance.curobj = groupobj;
        }

        private static void LightsGroup(List<Transform> childs)
        {
            // Names of multi-lights are joined with a trailing underscore, so lights named A and B
            // give A_B_. The group is marked as a light group only when at least one is found.
            string groupall = string.Empty;

            foreach (var item in childs)
            {
                if (DataManager.IsLightOfMul(item.name))
                {
                    groupall += item.name + "_";
                }
            }
            if (groupall != string.Empty)
            {
                DataManager.TriggerLightEvent(groupall, 6);
                (groupobj.GetComponent<BaseItemComponent>().decitem as GroupItem).islightgroup = true;
            }
        }

        /// <summary>
        /// Toggles membership: an object whose layer-22 ancestor is outside the group adds that
        /// ancestor once to both lists. An object already inside the group is returned to the
        /// group's parent and removed from both lists.
        /// </summary>
        private static void PushGroup(List<Transform> childs, GameObject go)
        {
            if (go)
            {
                go.ExDestroyComponent<GameobjectManager>(false);
                GameObject parent = go.GetParentWithLayer(22);

                if (parent != groupobj && !childs.Contains(parent.transform))
                {
                    childs.Add(parent.transform);
                    groupitem.grouplist.Add(parent.name);
                }
                else if (parent == groupobj)//取消物体组合
                {
                    foreach (var child in groupobj.transform)
                    {
                        if (go == (child as Transform).gameObject || go.transform.IsChildOf(child as Transform))
                        {
                            (child as Transform).parent = groupobj.transform.parent;
                            childs.Remove(child as Transform);
                            groupitem.grouplist.Remove((child as Transform).name);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Children are detached before InitGroupItem receives the member list.
        /// </summary>
        private static void GroupPosBound(List<Transform> childs)
        {
            Vector3[] temp = new Vector3[childs.Count];
            for (int i = 0; i < temp.Length; i++)
            {
                temp[i] = childs[i].position;
            }
            groupobj.transform.DetachChildren();
            (groupobj.GetComponent<FurnitureItem>().decitem as GroupItem).InitGroupItem(childs);
        }

        /// <summary>
        /// Each child needs a Collider. It adds its bounds' max and min corners, so children
        /// centred at (0,0,0) and (3,0,0), each of size 2, add (1,1,1), (-1,-1,-1), (4,1,1) and
        /// (2,-1,-1).
        /// </summary>
        public static Bounds GetGroupSize(List<Transform> childs)
        {
            List<Vector3> points = new List<Vector3>();

            foreach (Transform child in childs)
            {
                var ccenter = child.GetComponent<Collider>().bounds.center;
                var cbounds = child.GetComponent<Collider>().bounds.size;
                var pos = ccenter + cbounds * 0.5f;
                var pos1 = ccenter - cbounds * 0.5f;
                points.Add(pos);
                points.Add(pos1);
            }
            return new Bounds() { center = Common.GetCenter1(points.ToArray()), size = Common.GetSize1(points.ToArray()) };
        }

        /// <summary>
        /// Removes the manager. An active group not tagged Group hands its children to its own
        /// parent and is destroyed; groupobj is cleared in every case.
        /// </summary>
        public static void PickedClear(GameObject go)
        {
            groupobj = go;
            groupobj.ExDestroyComponent<GameobjectManager>(false);
            if (groupobj.tag != "Group" && groupobj.activeInHierarchy)
            {
                groupobj.ChangeChildrenParent(groupobj.transform.parent);
                Destroy(groupobj);
            }
            groupobj = null;
        }

        /// <summary>
        /// True means the pick is not grouped: it has no item, it has a low itemobjtype, the
        /// selected single item has a low itemobjtype, or its itemtype differs from the group's.
        /// With no group yet and a differing type, a selection that still has its manager stays
        /// selected; otherwise Curpickedobj is dropped and grouping proceeds.
        /// </summary>
        private static bool GroupTypeCulling()
        {
            BaseItemComponent item = PickerManager.HitObj.GetComponent<BaseItemComponent>();
            if (item == null || item.decitem.itemobjtype < 10 ||
                (GameobjectManager.Instance != null && GameobjectManager.Curpickedobj.layer != 22 && GameobjectManager.Furniture.decitem.itemobjtype < 10))
            {//滤掉墙体的选中
                return true;
            }
            if (groupobj)
            {
                if (groupobj.GetComponent<BaseItemComponent>().decitem.itemtype != item.decitem.itemtype)
                    return true;
            }
            else
            {
                if (GameobjectManager.Curpickedobj && item.decitem.itemtype != GameobjectManager.Curpickedobj.GetComponent<BaseItemComponent>().decitem.itemtype)
                {
                    if (GameobjectManager.Curpickedobj.GetComponent<GameobjectManager>())
                    {
                        InputManager.Instance.curobj = GameobjectManager.Curpickedobj;
                        return true;
                    }
                    else
                    {
                        GameobjectManager.Curpickedobj = null;
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Restores the static group state when an existing group is selected, so later Ctrl-picks
        /// extend it.
        /// </summary>
        internal static void PickedGroup(GameObject curobj)
        {
            groupobj = curobj;
            if (groupobj && groupobj.GetComponent<GroupsItem>())
            {
                groupitem = groupobj.GetComponent<GroupsItem>().decitem as GroupItem;
                roomofgroup = groupitem.decorateplan.room.roomname;
            }
        }
    }

    #endregion
}
