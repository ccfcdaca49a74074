/*
 * Runs the lighting-layout panel. It builds room toggles from the current house plan and fills the
 * scroll list with one row per light of the chosen room. It also keeps those rows, the 3D light
 * icons and the lighting-info panel in step. WhenAwake finds the child UI by path and wires the
 * listeners and the info controller's callbacks. OnInitEnable then subscribes to light changes and
 * loads the plan, and OnInitDisable tears rows, icons and the info view down again. Each frame,
 * Update handles clicks on light models, clearing on empty clicks, LeftControl dimming, and the
 * light camera's enable state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;
using DG.Tweening;
/// <summary>
/// 灯光管理界面
/// </summary>
public class LightManageView : ViewPresenter
{
  
    /// <summary>
    /// WhenAwake overwrites these public fields by path lookups, so values set in the Inspector do
    /// not survive.
    /// </summary>
    public Transform topPanel;
    public Transform bottomPanel;
    public Transform midPanel;
    public Transform midText;
    public Transform topToggleList;
    public Toggle lightToggle;
    public Toggle virLightToggle;

    public ScrollRect norScrollView;
    public Transform norContent;
    public ScrollRect virScrollView;
    public Transform virContent;
    /// <summary>
    /// Every Toggle under TopToggleList; ChangeToggleList shows the Background child only on the
    /// ones that are on.
    /// </summary>
    public Toggle[] toggleList;
    public Button addBtn;
    /// <summary>
    /// Taken from the add button's Image sprite and handed to dragItem.CreateImage as the picture
    /// that is dragged.
    /// </summary>
    public Texture2D addtexture;
    public Button addShootBtn;
    public Texture2D addShoottexture;

    private Transform topScrContent;
    /// <summary>
    /// Template row that CreateItem clones into norContent for each light.
    /// </summary>
    public Transform item;
    public DragPanel dragItem;
    /// <summary>
    /// isEnter follows pointer enter and exit on topPanel. isMove is set when a mouse button goes
    /// down while isEnter is true, and any release clears it.
    /// </summary>
    public bool isEnter = false;
    public bool isMove = false;
    /// <summary>
    /// Key is Lighting.Id joined with Lighting.Node, as built in CreateItem. ShowInventory replaces
    /// the map, and a room selection or OnInitDisable empties it.
    /// </summary>
    public Dictionary<string,LightManItem> lightingDict=new Dictionary<string, LightManItem>();
    /// <summary>
    /// Shared by HitIsValid and Update, so it holds whatever the last raycast wrote.
    /// </summary>
    RaycastHit hit;
    /// <summary>
    /// 是否能拖拽射线判断
    /// </summary>
    private bool HitIsValid
    {
        // Reading this runs a raycast and fills hit as a side effect. If the pointer is not over
        // this view's UI, the && stops early, no ray is cast and hit keeps its older value.
        get
        {
            // The ray goes from LightManageViewCamera through the mouse, reaches at most 200 units
            // and hits only colliders on the "Light" layer.
            return UIUtility.IsHitUI(transform)
                   && Physics.Raycast(
                       CameraControl.Instance.LightManageViewCamera.ScreenPointToRay(Input.mousePosition),
                       out hit,
                       200f,
                       1 << LayerMask.NameToLayer("Light"));
        }
    }

    /// <summary>
    /// Template cloned once per room toggle in the top scroll list.
    /// </summary>
    LightRoomItem lightRoomItem;
    Transform lightingInfo;
    private Vector3 lastMouseDown;

    protected override void WhenAwake()
    {
        // The lookups use fixed child names. bottomPanel must be found before anything below it,
        // and a renamed child leaves a null that fails on the next call.
        topPanel = transform.Find("TopPanel");
        bottomPanel = transform.Find("BottomPanel");
        midPanel = bottomPanel.transform.Find("MidPanel");
        midText = bottomPanel.transform.Find("MidText");
        topToggleList = bottomPanel.transform.Find("TopToggleList");
        lightToggle = topToggleList.Find("LightToggle").GetComponent<Toggle>();
        virLightToggle = topToggleList.Find("VirLightToggle").GetComponent<Toggle>();
        norScrollView = bottomPanel.Find("NorScrollView").GetComponent<ScrollRect>();
        norContent = norScrollView.transform.Find("Viewport/Content");
        virScrollView = bottomPanel.Find("VirScrollView").GetComponent<ScrollRect>();
        virContent = virScrollView.transform.Find("Viewport/Content");
        item = bottomPanel.Find("Item");
        // The two add buttons are the children named "0" and "1" of VirScrollView.
        addBtn = bottomPanel.Find("VirScrollView/0").GetComponent<Button>();
        addShootBtn = bottomPanel.Find("VirScrollView/1").GetComponent<Button>();
        addtexture = addBtn.transform.Find("Image").GetComponent<Image>().sprite.texture;
        addShoottexture = addShootBtn.transform.Find("Image").GetComponent<Image>().sprite.texture;
        toggleList = topToggleList.transform.GetComponentsInChildren<Toggle>();
        lightToggle.onValueChanged.AddListener(LightToggleChanged);
        virLightToggle.onValueChanged.AddListener(VirLightToggleChanged);
        addBtn.onClick.AddListener(AddBtnClick);
        addShootBtn.onClick.AddListener(AddShootBtnClick);
        topScrContent = bottomPanel.transform.Find("TopScrollView/Viewport/Content");
        lightRoomItem = bottomPanel.transform.Find("Template/RoomToggle").GetComponent<LightRoomItem>();
        lightingInfo = transform.Find("LightingInfo");
        // Horizontal DragPanel on this view; Update ticks it each frame, and its end-of-drag
        // callback raises CreateLighting.
        dragItem = new DragPanel(m_transform, Direction.Honrizontal);
        dragItem.OnEndDrag = ImageEndDrag;
        UIClickListener.Get(topPanel.gameObject).MouseEnterHandler = TopPanelMouseEnter;
        UIClickListener.Get(topPanel.gameObject).MouseExitHandler = TopPanelMouseExit;
        // The virtual list starts off, and Start then turns the ordinary list's toggle on.
        virLightToggle.isOn = false;
        ShowLightView();
        base.WhenAwake();
        (Singleton<UIManager>.Instance.GetController(UIType.LightingInfoView) as LightingInfoController).switchAction
            = (isbool) =>
            {
                // When the info panel's switch changes, this copies the value into showTogggle of
                // every row whose itemToggle is on. Each assignment sits between that row's
                // RemoveSwitchListen and AddSwitchListen calls.
                Debug.LogError("添加监听。。。。。");
                LightManItem[] itemlist = norContent.GetComponentsInChildren<LightManItem>();
                foreach (LightManItem light in itemlist)
                {
                    if (light.itemToggle.isOn)
                    {
                        light.RemoveSwitchListen();
                        light.showTogggle.isOn = isbool;
                        light.AddSwitchListen();
                    }
                }
            }
            ;
        (Singleton<UIManager>.Instance.GetController(UIType.LightingInfoView) as LightingInfoController).closeAction
            = () =>
            {
            }
            ;
        (Singleton<UIManager>.Instance.GetController(UIType.LightingInfoView) as LightingInfoController).lightNameAction = (lightName) =>
          {
              // Gives the new name to every row whose itemToggle is on, so several selected lights
              // are renamed at once.
              LightManItem[] itemlist = norContent.GetComponentsInChildren<LightManItem>();
              foreach (LightManItem light in itemlist)
              {
                  if (light.itemToggle.isOn)
                  {
                      light.ChangedLightingName(lightName);
                  }
              }
          };
        (Singleton<UIManager>.Instance.GetController(UIType.LightingInfoView) as LightingInfoController).shadowAction = (isbool) =>
        {
            // Same pattern as the switch callback, but for shadowToggle, between
            // RemoveShadowListen and AddShadowListen.
            LightManItem[] itemlist = norContent.GetComponentsInChildren<LightManItem>();
            foreach (LightManItem light in itemlist)
            {
                if (light.itemToggle.isOn)
                {
                    light.RemoveShadowListen();
                    light.shadowToggle.isOn = isbool;
                    light.AddShadowListen();
                }
            }
        };

    }

    private void Start()
    {
        // Setting isOn runs LightToggleChanged(true) through the listener added in WhenAwake, so
        // the ordinary list is shown.
        lightToggle.isOn = true;
    }

    #region 灯光上边按钮
    /// <summary>
    /// Each alignment handler logs and raises MyEventType.AlignType with one AlignType value;
    /// listeners elsewhere do the arranging.
    /// </summary>
    void AlVerBtnClick()
    {
        Debug.Log("AlVerBtnClick");
        EventDispatcher.TriggerEvent(MyEventType.AlignType, AlignType.DistributeVertically);
    }

    void AlHorBtnClick()
    {
        Debug.Log("AlHorBtnClick");
        EventDispatcher.TriggerEvent(MyEventType.AlignType, AlignType.DistributeHorizontally);
    }

    void AlBottomBtnClick()
    {
        Debug.Log("AlBottomBtnClick");
        EventDispatcher.TriggerEvent(MyEventType.AlignType, AlignType.AlignBottom);

    }
    void AlMiddleBtnClick()
    {
        Debug.Log("AlMiddleBtnClick");
        EventDispatcher.TriggerEvent(MyEventType.AlignType, AlignType.AlignMiddle);

    }
    void AlTopBtnClick()
    {
        Debug.Log("AlTopBtnClick");
        EventDispatcher.TriggerEvent(MyEventType.AlignType, AlignType.AlignTop);
    }
    void AlRightBtnClick()
    {
        Debug.Log("AlRightBtnClick");
        EventDispatcher.TriggerEvent(MyEventType.AlignType, AlignType.AlignRight);
    }

    void AlCenterBtnClick()
    {
        Debug.Log("AlCenterBtnClick");
        EventDispatcher.TriggerEvent(MyEventType.AlignType, AlignType.AlignCenter);
    }
    void AlLeftBtnClick()
    {
        Debug.Log("AlLeftBtnClick");
        EventDispatcher.TriggerEvent(MyEventType.AlignType, AlignType.AlignLeft);
    }
    #endregion
   

    /// <summary>
    /// Clearing isEnter means a later press no longer sets isMove.
    /// </summary>
    private void TopPanelMouseExit(GameObject obj)
    {
        isEnter = false;
    }

    private void TopPanelMouseEnter(GameObject obj)
    {
        isEnter = true;
    }



    /// <summary>
    /// Undoes the hover look: button, its Image and its first Text go back to white, and "bg" is
    /// hidden.
    /// </summary>
    private void AddBtnMouseExit(GameObject obj)
    {
        obj.GetComponent<Image>().color = Color.white;
        obj.transform.Find("Image").GetComponent<Image>().color = Color.white;
        obj.transform.GetComponentInChildren<Text>().color = Color.white;
        obj.transform.Find("bg").gameObject.SetActive(false);
    }

    /// <summary>
    /// Hover look: shows "bg" and tints the button, its Image and its first Text the same dark
    /// grey.
    /// </summary>
    private void AddBtnMouseEnter(GameObject obj)
    {
        obj.transform.Find("bg").gameObject.SetActive(true);
        obj.GetComponent<Image>().color = new Color(0.19607843f, 0.19607843f, 0.19607843f);
        obj.transform.Find("Image").GetComponent<Image>().color = new Color(0.19607843f, 0.19607843f, 0.19607843f);
        obj.transform.GetComponentInChildren<Text>().color = new Color(0.19607843f, 0.19607843f, 0.19607843f);
    }

    /// <summary>
    /// Subscribed in OnInitEnable. The int is cast to Operating, and only Modify acts, moving that
    /// light's icon through UpdateLightsPosition. Any other value is ignored.
    /// </summary>
    private void ModifyLigthHandle(string id, int type)
    {
        switch (((Operating)type))
        {

            case Operating.Modify:
                {
                    CameraControl.Instance.lightManageBehaviour.UpdateLightsPosition(id);
                }
                break;

            default:
                break;
        }
    }

    private void ImageEndDrag(GameObject obj)
    {
        // The dragged object's name must parse as an int, or int.Parse throws FormatException; the
        // number is sent with CreateLighting.
        EventDispatcher.TriggerEvent(MyEventType.CreateLighting, int.Parse(obj.name));
    }

    /// <summary>
    /// The drag panel is ticked first, then mouse state, clicks, LeftControl dimming and the
    /// light-camera switch, in that order.
    /// </summary>
    void Update()
    {
        if (dragItem != null)
            dragItem.Update();
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            if (isEnter)
            {
                isMove = true;
            }
        }
        if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
        {
            isMove = false;
        }
        // Acts only on a left release that MJInput did not count as a drag.
        if (Input.GetMouseButtonUp(0) && !MJInput.HasDrag)
        {
            if (HitIsValid)
            {//点击灯光模型
                GameObject go = hit.collider.gameObject;
                // Flips the row for the clicked light. The collider's name must be a key in
                // lightingDict (Id plus Node), or the indexer throws KeyNotFoundException.
                lightingDict[hit.collider.name].itemToggle.isOn = !lightingDict[hit.collider.name].itemToggle.isOn;
            }
            else
            {
                // If no light was hit, a second ray from the bird-view camera tests the "Coords"
                // layer; a hit there leaves the selection as it is.
                Camera camera = CameraControl.Instance.GetCamera(CameraView.BirdView);
                bool is2 = Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, 200f, 1 << LayerMask.NameToLayer("Coords"));
                if (!is2)
                {
                    // With LeftControl held, the selection is kept. The return leaves Update, so
                    // the dimming and camera checks below also skip this frame.
                    if (Input.GetKey(KeyCode.LeftControl))
                    {

                        return;
                    }
                    // When the pointer is over any UI under uiRoot, clearing happens only in the
                    // callback given to IsHitUI for topPanel. Otherwise the empty click clears at
                    // once.
                    bool isUI = UIUtility.IsHitUI(Singleton<UIManager>.Instance.uiRoot);
                    if (isUI)
                    {
                        UIUtility.IsHitUI(topPanel, () =>
                       {
                           CameraControl.Instance.lightManageBehaviour.ClearAllSelectLight();
                           ClearSelect();
                       }
                                             );
                    }
                    else
                    {
                        CameraControl.Instance.lightManageBehaviour.ClearAllSelectLight();
                        ClearSelect();
                    }
                }

            }
        }
        // While LeftControl is held, each row in noSelectList is faded to alpha 0.24, made
        // non-interactable and has its light hidden by HideOtherLight(key, false). Release
        // reverses this with true.
        if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            foreach (LightManItem item in noSelectList)
            {
                item.GetComponent<CanvasGroup>().alpha = 0.24f;
                item.GetComponent<Toggle>().interactable = false;
                CameraControl.Instance.lightManageBehaviour.HideOtherLight(item.lighting.Id + item.lighting.Node, false);
            }
        }
        if (Input.GetKeyUp(KeyCode.LeftControl))
        {
            foreach (LightManItem item in noSelectList)
            {
                item.GetComponent<CanvasGroup>().alpha = 1f;
                item.GetComponent<Toggle>().interactable = true;

                CameraControl.Instance.lightManageBehaviour.HideOtherLight(item.lighting.Id + item.lighting.Node, true);
            }
        }
        // When uiTop has more than 2 children, the light view is switched off; otherwise it is
        // switched back on. Each branch checks parentTra first, so it only writes when the state
        // has to change.
        if (Singleton<UIManager>.Instance.uiTop.childCount > 2)
        {
            if (CameraControl.Instance.lightManageBehaviour.parentTra.gameObject.activeSelf)
            {
                CameraControl.Instance.EnableLightView = false;
            }
        }
        else
        {
            if (!CameraControl.Instance.lightManageBehaviour.parentTra.gameObject.activeSelf)
            {
                CameraControl.Instance.EnableLightView = true;
            }
        }
    }

    /// <summary>
    /// 供设计工具调用 发送选中灯光Id
    /// </summary>
    void SendCloseLightEvent()
    {
        // With nothing selected no event is sent.
        if (CameraControl.Instance.lightManageBehaviour.selectList.Count == 1)
        {
            //一个灯光Id
            EventDispatcher.TriggerEvent(MyEventType.SelectLighting, CameraControl.Instance.lightManageBehaviour.selectList[0]);
        }
        else if (CameraControl.Instance.lightManageBehaviour.selectList.Count > 1)
        {
            //空串表示多选  走设计要的逻辑
            EventDispatcher.TriggerEvent(MyEventType.MulSelectLightings, string.Empty, 0);
        }
    }

    /// <summary>
    /// 筒灯
    /// </summary>
    void AddShootBtnClick()
    {
        // Starts a drag of an image made from this button's texture; the drop is handled by
        // ImageEndDrag.
        dragItem.CreateImage(addShootBtn.transform as RectTransform, addShoottexture, 100);
    }

    /// <summary>
    /// 射灯
    /// </summary>
    void AddBtnClick()
    {
        dragItem.CreateImage(addBtn.transform as RectTransform, addtexture, 100);
    }

    /// <summary>
    ///  虚拟灯光显示
    /// </summary>
    /// <param name="arg0"></param>
    void VirLightToggleChanged(bool arg0)
    {
        // Only the true value acts. The virtual list is shown at x = 369 and the ordinary list is
        // hidden by alpha alone, so it stays in place.
        if (arg0)
        {
            virScrollView.GetComponent<CanvasGroup>().alpha = 1;
            (virScrollView.transform as RectTransform).anchoredPosition = new Vector2(369, 0);
            norScrollView.GetComponent<CanvasGroup>().alpha = 0;

            ChangeToggleList();
        }
    }
    /// <summary>
    ///  普通灯光显示
    /// </summary>
    /// <param name="arg0"></param>
    void LightToggleChanged(bool arg0)
    {
        // Mirror of the virtual case: the virtual list goes to x = -369 with alpha 0, and the
        // ordinary list gets alpha 1.
        if (arg0)
        {
            virScrollView.GetComponent<CanvasGroup>().alpha = 0;
            (virScrollView.transform as RectTransform).anchoredPosition = new Vector2(-369, 0);
            norScrollView.GetComponent<CanvasGroup>().alpha = 1;
            ChangeToggleList();
        }
    }

    /// <summary>
    /// 展示封顶数据
    /// </summary>
    private void ShowInventory(HousePlan decolist)
    {
        // Builds an extra "全部" room that holds every room's lights and refills lightRoomList with
        // one entry per room. It makes a toggle per room, then switches the all-rooms toggle on
        // last, after every room toggle exists.
        ClearTopContent();
        // Replaces the map rather than clearing it. Rows already in norContent stay until
        // ClearContent runs.
        lightingDict = new Dictionary<string, LightManItem>();
        LightRoomItem rm = Instantiate(lightRoomItem, topScrContent);
        Lanvafen.MelvoVio.Models.Room room = new Lanvafen.MelvoVio.Models.Room();
        room.Name = "全部";
        List<Lighting> allLight = new List<Lighting>();
        // Reset here so CreateItem's room-name lookup only sees rooms of the plan being shown.
        Singleton<LightManageModel>.Instance.lightRoomList = new List<LightingRoom>();
        foreach (Lanvafen.MelvoVio.Models.Room item in decolist.Rooms)
        {
            allLight.AddRange(HousePlanHelper.GetLightings(item.Id));
            LightingRoom lightRoom = new LightingRoom();
            lightRoom.roomName = item.Name;
            lightRoom.allLight = HousePlanHelper.GetLightings(item.Id);
            Singleton<LightManageModel>.Instance.lightRoomList.Add(lightRoom);
        }
        rm.FillAllItem(room, allLight, SelectRoomHandler);

        for (int i = 0; i < decolist.Rooms.Count; i++)
            CreateRoomToggle(decolist.Rooms[i]);

        rm.toggle.isOn = true;
    }

    /// <summary>
    /// 清空顶部目录区
    /// </summary>
    private void ClearTopContent()
    {
        // Unity's Destroy is deferred to the end of the frame, so the old children are still
        // present until then.
        foreach (Transform child in topScrContent)
        {
            Destroy(child.gameObject);
        }
    }
    /// <summary>
    /// 创建每个房间单元
    /// </summary>
    /// <param name="room"></param>
    private void CreateRoomToggle(Lanvafen.MelvoVio.Models.Room room)
    {
        // A room named "室外空间" gets no toggle of its own, but its lights are still in the "全部"
        // list.
        if (room.Name.Equals("室外空间")) return;
        LightRoomItem rm = Instantiate(lightRoomItem, topScrContent);
        rm.FillItem(room, SelectRoomHandler);
    }
    #region  多选布尔省
    /// <summary>
    /// CloseOtherToggleHandle replaces this list and ClearSelect empties it; Update reads it when
    /// LeftControl goes down or up.
    /// </summary>
    public List<LightManItem> noSelectList;   //不选中数据集合
    #endregion

    /// <summary>
    /// 选中的房间处理函数
    /// </summary>
    /// <param name="room"></param>
    private void SelectRoomHandler(Lanvafen.MelvoVio.Models.Room room, List<Lighting> lightingList)
    {
        // Clears the selection and stores the room's lights. It then destroys every icon and row
        // and empties the map before CreateItem rebuilds icons and rows, so nothing from the
        // previous room survives.
        ClearSelect();
        Singleton<LightManageModel>.Instance.curRoomLightList = lightingList;
        CameraControl.Instance.lightManageBehaviour.DestoryAllLight();
        lightingDict.Clear();
        ClearContent();
        for (int i = 0; i < lightingList.Count; i++)
        {
            CreateItem(room, lightingList[i]);
        }


    }

    /// <summary>
    /// 创建普通布光每个房间 item 单元
    /// </summary>
    /// <param name="room"></param>
    /// <param name="lightting"></param>
    void CreateItem(Lanvafen.MelvoVio.Models.Room room, Lighting lightting)
    {
        // The icon is made first. If CreateLightIcon returns false, no row is created and the
        // light is not in lightingDict.
        bool isCreate = CameraControl.Instance.lightManageBehaviour.CreateLightIcon(lightting, lightting.Type);
        if (!isCreate) return;
        Transform go = null;
        go = Instantiate(item, norContent);
        go.name = lightting.Node;
        go.gameObject.SetActive(true);
        LightManItem dt = go.gameObject.GetComponent<LightManItem>();
        string nameStr = room.Name;
        // For the "全部" room, the row shows the first room whose list holds this Lighting by ==.
        // With no match it keeps "全部".
        if (room.Name.Equals("全部"))
        {
            foreach (LightingRoom itemRm in Singleton<LightManageModel>.Instance.lightRoomList)
            {
                Lighting l = itemRm.allLight.Find(x => x == lightting);
                if (l != null)
                {
                    nameStr = itemRm.roomName;
                    break;
                }
            }
        }
        dt.FillItem(nameStr, lightting, SelectLightHandle, CloseOtherToggleHandle, ResetToggleHandle);
        // If two lights give the same Id+Node key, both rows are shown, but only the first is
        // reachable through the map.
        if (!lightingDict.ContainsKey(lightting.Id + lightting.Node))
        {
            lightingDict.Add(lightting.Id + lightting.Node, dt);
        }
    }

    /// <summary>
    /// 清除选中的所有对象
    /// </summary>
    void ClearSelect()
    {
        // Restores full alpha and interactivity on every mapped row and hides the info view.
        noSelectList.Clear();
        foreach (LightManItem dtitem in lightingDict.Values)
        {
            dtitem.GetComponent<CanvasGroup>().alpha = 1f;
            dtitem.GetComponent<Toggle>().interactable = true;
        }
        Singleton<UIManager>.Instance.HideUI(UIType.LightingInfoView);

    }

    private void ResetToggleHandle()
    {
        // Copies selectlightingList into a fresh list so the info view gets its own list object.
        List<Lighting> lightingList = new List<Lighting>();
        foreach (Lighting light in Singleton<LightManageModel>.Instance.selectlightingList)
        {
            lightingList.Add(light);
        }
        Singleton<UIManager>.Instance.ShowUI(UIType.LightingInfoView, null, lightingList);

    }

    private void CloseOtherToggleHandle(Lighting lighting)
    {
        // Builds a new list of every row whose light Type differs from the given one. For example,
        // picking a light of type 2 lists every row that is not type 2, ready for LeftControl
        // dimming.
        noSelectList = new List<LightManItem>();
        LightManItem[] itemlist = norContent.GetComponentsInChildren<LightManItem>();
        foreach (LightManItem light in itemlist)
        {
            if (light.lighting.Type != lighting.Type)
            {
                noSelectList.Add(light);
            }
        }

    }

    private void SelectLightHandle(string id, bool isTrue)
    {
        // Only logs; the row passes its id and state here, but nothing else is done.
        Debug.Log("选中灯光");
    }

    public void ShowLightView()
    {
        // Opens the light view on CameraControl; WhenDestroy closes it again with false.
        CameraControl.Instance.OpenLightView(true);
    }

    /// <summary>
    /// 改变选中toggle等显示划线
    /// </summary>
    private void ChangeToggleList()
    {
        // Shows the Background child of each toggle that is on and hides it on the rest.
        for (int i = 0; i < toggleList.Length; i++)
        {
            if (toggleList[i].isOn)
            {
                toggleList[i].transform.Find("Background").gameObject.SetActive(true);
            }
            else
            {
                toggleList[i].transform.Find("Background").gameObject.SetActive(false);
            }
        }
    }

    public void ChangeToggleIson(string id, bool isOn)
    {

        // The id must be a key. The row's listener is removed before isOn is set and added back
        // afterwards.
        lightingDict[id].RemoveAddlisten();
        lightingDict[id].itemToggle.isOn = isOn;
        lightingDict[id].AddListen();
    }

    public void ClearContent()
    {
        // Destroys the row objects only; callers clear lightingDict themselves.
        foreach (Transform child in norContent)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// 页面销毁时的处理
    /// </summary>
    protected override void WhenDestroy()
    {
        // Undoes OnInitEnable's subscription, closes the light view and destroys all light icons.
        EventDispatcher.RemoveListener<string, int>(MyEventType.ModifyLighting, ModifyLigthHandle);

        CameraControl.Instance.OpenLightView(false);

        CameraControl.Instance.lightManageBehaviour.DestoryAllLight();
    }

    /// <summary>
    /// Both overrides only forward to the base class.
    /// </summary>
    public override void Hide(Action callback = null)
    {
        base.Hide(callback);
    }

    public override void Show(Action callback = null)
    {
        base.Show(callback);
    }
    #region 灯光布置界面
    public void OnInitEnable()
    {
        // Pairs with OnInitDisable, which removes this same listener; the plan shown is
        // HousePlanHelper.Plan.
        EventDispatcher.AddListener<string, int>(MyEventType.ModifyLighting, ModifyLigthHandle);
        ShowInventory(HousePlanHelper.Plan);
    }
    public void OnInitDisable()
    {
        // Besides clearing rows, this removes the ModifyLighting listener, turns the light view
        // off, destroys icons and destroys the info view if it is loaded.
        ClearContent();
        // The rows go with the list, so a click in the room while the panel slides out clears no
        // destroyed row.
        lightingDict.Clear();
        EventDispatcher.RemoveListener<string, int>(MyEventType.ModifyLighting, ModifyLigthHandle);
        CameraControl.Instance.EnableLightView = false;
        CameraControl.Instance.lightManageBehaviour.DestoryAllLight();
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.LightingInfoView))
            Singleton<UIManager>.Instance.DestroyUI(UIType.LightingInfoView);
    }
    #endregion
    /// <summary>
    ///  点击空间下 子空间时 启动选中灯光easytoggle
    /// </summary>
    void OnStartGetSelectLight()
    {
        // If the chosen object's name is a key, only that light counts. Otherwise the names of its
        // direct children count, and each must be a key in lightingDict.
        GameObject chioickeObj = DataManager.GetChoicedObj();
        if (chioickeObj != null)
        {
            List<string> chioickeLights = new List<string>();
            if (lightingDict.ContainsKey(chioickeObj.name))
            {
                chioickeLights.Add(chioickeObj.name);
            }
            else
            {
                foreach (Transform child in chioickeObj.transform)
                {
                    chioickeLights.Add(child.name);
                }
            }

            // With several lights, midPanel is shown, midText is hidden and each row gets
            // InitSelectLight(false); a single light gets InitSelectLight(true).
            if (chioickeLights.Count > 1)
            {
                midPanel.gameObject.SetActive(true);
                midText.gameObject.SetActive(false);
                foreach (var item in chioickeLights)
                {
                    lightingDict[item].InitSelectLight(false);
                }
            }
            else if (chioickeLights.Count == 1)
            {
                if (lightingDict[chioickeLights[0]] != null)
                    lightingDict[chioickeLights[0]].InitSelectLight(true);
            }
        }

    }
    public void ChangeSelectToggles(string lightStr)
    {
        // Splits on '_': "a1_b2" gives "a1" and "b2". Each name that is a key and not already in
        // selectList is flipped against its current itemToggle state; other names are skipped.
        string[] lightStrs = lightStr.Split('_');
        for (int i = 0; i < lightStrs.Length; i++)
        {
            if (lightingDict.ContainsKey(lightStrs[i]) && !CameraControl.Instance.lightManageBehaviour.selectList.Contains(lightStrs[i]))
            {
                lightingDict[lightStrs[i]].ItemSelected(!lightingDict[lightStrs[i]].itemToggle.isOn, false);
            }
        }
    }


}
