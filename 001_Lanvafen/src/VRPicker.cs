/*
 * Turns SteamVR controller events into scene actions. Trigger press and release on either hand
 * pick and drag objects, grips toggle each hand's hint, the menu button opens or closes the
 * decorate menus, and touchpad touches show a menu map or page the material library. OnEnable
 * turns XR on and subscribes the handlers; OnDisable unsubscribes them and turns XR off. Dragging
 * spans three handlers: a release raycasts to record previousContact, the next press builds a drag
 * plane and grab offset, and Update moves the picked object along that plane while the trigger is
 * held. Update also switches a door once each time the camera starts looking at one within 2 m.
 */
using UnityEngine;
using UnityEngine.XR;

public class VRPicker : MonoBehaviour
{
    public SteamVR_TrackedController leftController;
    public SteamVR_TrackedController rightController;

    public SteamVR_TrackedObject RightTrackdeObjec;
    public SteamVR_LaserPointer leftLaser;
    /// <summary>
    /// Not set in the inspector; Awake takes it from the left controller's object.
    /// </summary>
    private SteamVR_TrackedObject leftTrackdeObjec;

    public GameObject menuMap;
    public GameObject leftMenuMap;

    public GameObject rightHint;
    public GameObject leftHint;

    /// <summary>
    /// Object hit by the last trigger release. The next press and the drag in Update act only while
    /// it is set.
    /// </summary>
    private Transform previousContact = null;
    private RaycastHit hit = new RaycastHit();

    /// <summary>
    /// Drag plane, grab offset and ray shared between a trigger press and the Update calls that
    /// follow it.
    /// </summary>
    private Plane plane;
    private Vector3 offset;
    private Ray raycast;

    private Vector3 forward;

    /// <summary>
    /// Time of the last trigger press, used to hold the drag back for 0.3 s.
    /// </summary>
    private float detatime;

    /// <summary>
    /// Gates the touchpad menu maps in GetTrackobjInput; Awake sets it true.
    /// </summary>
    [HideInInspector]
    public bool showMap;

    /// <summary>
    /// True while the camera keeps hitting the door layer, so a door is switched once per gaze
    /// rather than every frame.
    /// </summary>
    private bool hasRayCast;

    /// <summary>
    /// Children named "New Game Object" under each controller, hidden while that hand's menu map
    /// shows. They may stay null if not found.
    /// </summary>
    private Transform ratCastRightObj;
    private Transform ratCastLeftObj;

    private void Awake()
    {
        showMap = true;
        leftTrackdeObjec = leftController.GetComponent<SteamVR_TrackedObject>();
    }

    private void Start()
    {
        // The children are looked up 0.5 s after Start, and every use checks them for null.
        Invoke("DelayFindObj", 0.5f);
    }

    void DelayFindObj()
    {
        ratCastRightObj = rightController.transform.Find("New Game Object");
        ratCastLeftObj = leftController.transform.Find("New Game Object");
    }

    void OnEnable()
    {
        //XRSettings是启用VR设备的条件接口类
        XRSettings.enabled = true;

        // Every subscription here has a matching removal in OnDisable, so re-enabling does not
        // stack handlers.
        rightController.MenuButtonClicked += MenuButtonClicked;
        rightController.Gripped += ColoseHintUI;
        leftController.MenuButtonClicked += MenuButtonClicked;
        leftController.PadTouched += PadTouch;
        rightController.TriggerClicked += RightTriggerClicked;
        leftController.TriggerClicked += TriggerClicked;
        leftController.TriggerUnclicked += TriggerUnclicked;
        rightController.TriggerUnclicked += RightTriggerUnclicked;
        leftController.Gripped += Gripped;
        rightController.PadClicked += OnPadClick;
        leftController.PadClicked += OnPadClick;

        if (leftLaser.pointer)
        {
            leftLaser.pointer.SetActive(true);
        }
    }

    void OnDisable()
    {
        rightController.MenuButtonClicked -= MenuButtonClicked;
        rightController.Gripped -= ColoseHintUI;
        leftController.MenuButtonClicked -= MenuButtonClicked;
        leftController.PadTouched -= PadTouch;
        rightController.TriggerClicked -= RightTriggerClicked;
        leftController.TriggerClicked -= TriggerClicked;
        leftController.TriggerUnclicked -= TriggerUnclicked;
        rightController.TriggerUnclicked -= RightTriggerUnclicked;
        leftController.Gripped -= Gripped;
        rightController.PadClicked -= OnPadClick;
        leftController.PadClicked -= OnPadClick;

        //XRSettings是启用VR设备的条件接口类
        XRSettings.enabled = false;
    }

    /// <summary>
    /// Left grip flips the left hint on or off.
    /// </summary>
    private void Gripped(object sender, ClickedEventArgs e)
    {
        if (leftHint.activeSelf)
        {
            leftHint.SetActive(false);
        }
        else
        {
            leftHint.SetActive(true);
        }
    }

    /// <summary>
    /// Bound to the right controller's grip, where it flips the right hint the same way.
    /// </summary>
    public void ColoseHintUI(object sender, ClickedEventArgs e)
    {
        if (rightHint.activeSelf)
        {
            rightHint.SetActive(false);
        }
        else
        {
            rightHint.SetActive(true);
        }
    }

    private void TriggerUnclicked(object sender, ClickedEventArgs e)
    {
        if (!ValidTarget)
        {
            return;
        }

        ViveControllerInput vp = ViveControllerInput.Instance;

        // LayerMask -1 selects all layers, so the release raycast can hit anything. The transform
        // it finds becomes previousContact for the next press.
        raycast = new Ray(vp.ControllerManager.left.transform.position, vp.ControllerManager.left.transform.forward);
        PickerManager.LayerMask = -1;
        previousContact = PickerManager.RayHit(raycast).transform;

        // Reports the release to the input manager after the contact is updated.
        InputManager.Instance.VRHitPicked(HitType.Up);
    }

    private void RightTriggerUnclicked(object sender, ClickedEventArgs e)
    {
        if (!ValidTarget)
        {
            return;
        }
        ViveControllerInput vp = ViveControllerInput.Instance;
        raycast = new Ray(vp.ControllerManager.right.transform.position, vp.ControllerManager.right.transform.forward);
        PickerManager.LayerMask = -1;
        previousContact = PickerManager.RayHit(raycast).transform;
        InputManager.Instance.VRHitPicked(HitType.Up);
    }

    private void TriggerClicked(object sender, ClickedEventArgs e)
    {
        if (leftHint.activeSelf)
        {
            leftHint.SetActive(false);
        }

        if (!ValidTarget)
        {
            return;
        }

        // Builds the drag plane through the point the ray hits, with the picked furniture's item
        // direction as its normal. It then stores how far that point lies from the contact's
        // position. If the ray meets the plane at (2,0,3) and the object sits at (1.5,0,3), the
        // offset is (0.5,0,0), and the object keeps that gap from the ray as it moves.
        if (previousContact && GameobjectManager.Furniture)
        { 
            forward = GameobjectManager.Furniture.decitem.itemdir;
            ViveControllerInput vp = ViveControllerInput.Instance;
            raycast = new Ray(vp.ControllerManager.left.transform.position, vp.ControllerManager.left.transform.forward);
            Physics.Raycast(raycast, out hit, 200f);
            plane = new Plane(forward, hit.point);
            float enter;
            plane.Raycast(raycast, out enter);
            offset = raycast.GetPoint(enter) - previousContact.position;
        }

        // Recorded even when no drag is set up, so Update waits 0.3 s after every press.
        detatime = Time.time;
    }

    private void RightTriggerClicked(object sender, ClickedEventArgs e)
    {
        if (rightHint.activeSelf)
        {
            rightHint.SetActive(false);
        }

        if (!ValidTarget)
        {
            return;
        }
        if (previousContact && GameobjectManager.Furniture)
        {
            forward = GameobjectManager.Furniture.decitem.itemdir;
            ViveControllerInput vp = ViveControllerInput.Instance;
            raycast = new Ray(vp.ControllerManager.right.transform.position, vp.ControllerManager.right.transform.forward);
            Physics.Raycast(raycast, out hit, 200f);
            plane = new Plane(forward, hit.point);
            float enter;
            plane.Raycast(raycast, out enter);
            offset = raycast.GetPoint(enter) - previousContact.position;
        }

        detatime = Time.time;
    }

    private void Update()
    {
        // Polled every frame, so a touch edge, which lasts one frame, is not missed.
        GetTrackobjInput();

        // Layer "MD" is selected by shifting 1 by its index. Only the first frame of a continuous
        // hit passes 1 as the Switch parameter to a DoorItem found under the hit object.
        if (Camera.main && Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward,out RaycastHit raycastHit, 2.0f,1<<LayerMask.NameToLayer("MD")))
        {
            if (!hasRayCast)
            {
                hasRayCast = true;
                DoorItem item = raycastHit.transform.GetComponentInChildren<DoorItem>();
                if (item)
                {
                    item.SetParam(ObjBehaviour.Switch, 1);
                }
            }
        }
        else
        {
            
            hasRayCast = false;
        }


        // Everything after this is skipped while the controller points at GUI.
        if (!ValidTarget)
        {
            return;
        }

        ViveControllerInput vp = ViveControllerInput.Instance;

        if (leftController.triggerPressed)
        { 
            if (previousContact)
            {
                // For 0.3 s after a press the whole Update returns, which also skips the right
                // hand's check in that frame.
                if (Time.time - detatime < 0.3f)
                {
                    return;
                }


                InputManager.Instance.VRHitPicked(HitType.Move);


                raycast = new Ray(vp.ControllerManager.left.transform.position, vp.ControllerManager.left.transform.forward);
                float enter;
                // Plane.Raycast fails when the ray is parallel to the plane or points away from
                // it; the object then stays put for that frame.
                if (plane.Raycast(raycast, out enter))
                {
                    // The target is the plane point minus the grab offset. The object moves only
                    // if it carries a GameobjectManager.
                    Vector3 pos = raycast.GetPoint(enter) - offset;
                    if (PickerManager.HitObj.GetComponent<GameobjectManager>() != null)
                        PickerManager.HitObj.GetComponent<GameobjectManager>().VRBehaviour(pos);
                }
            }
        }

        // Same drag for the right hand with its own ray. The shared plane and offset come from the
        // latest press of either hand.
        if (rightController.triggerPressed)
        {
            if (previousContact)
            {
                if (Time.time - detatime < 0.3f)
                {
                    return;
                }

                InputManager.Instance.VRHitPicked(HitType.Move);
                raycast = new Ray(vp.ControllerManager.right.transform.position, vp.ControllerManager.right.transform.forward);
                float enter;
                if (plane.Raycast(raycast, out enter))
                {
                    Vector3 pos = raycast.GetPoint(enter) - offset;
                    if (PickerManager.HitObj.GetComponent<GameobjectManager>() != null)
                        PickerManager.HitObj.GetComponent<GameobjectManager>().VRBehaviour(pos);
                }
            }
        }
    }

    /// <summary>
    /// Clicking either touchpad hides both hints.
    /// </summary>
    private void OnPadClick(object sender, ClickedEventArgs e)
    {
        if (rightHint.activeSelf)
        {
            rightHint.SetActive(false);
        }

        if (leftHint.activeSelf)
        {
            leftHint.SetActive(false);
        }
    }

    private void GetTrackobjInput()
    {
        // SteamVR uses device index 0 for the headset and a negative index for none, so only an
        // assigned controller is polled.
        if ((int)RightTrackdeObjec.index > 0 && showMap)
        {
            SteamVR_Controller.Device controller = SteamVR_Controller.Input((int)RightTrackdeObjec.index);

            // GetTouchDown and GetTouchUp hold only on the frame the touch starts or ends. The map
            // therefore shows for as long as the pad is touched.
            if (controller.GetTouchDown(SteamVR_Controller.ButtonMask.Touchpad))
            { 
                menuMap.SetActive(true);

                if (ratCastRightObj)
                {
                    ratCastRightObj.gameObject.SetActive(false);
                }
            }

            if (controller.GetTouchUp(SteamVR_Controller.ButtonMask.Touchpad))
            {
                menuMap.SetActive(false);

                if (ratCastRightObj)
                {
                    ratCastRightObj.gameObject.SetActive(true);
                }
            }
        }

        if ((int)leftTrackdeObjec.index > 0 && showMap)
        {
            SteamVR_Controller.Device controller = SteamVR_Controller.Input((int)leftTrackdeObjec.index);

            if (controller.GetTouchDown(SteamVR_Controller.ButtonMask.Touchpad))
            { 
                leftMenuMap.SetActive(true);
                if (ratCastLeftObj)
                {
                    ratCastLeftObj.gameObject.SetActive(false);
                }
            }

            if (controller.GetTouchUp(SteamVR_Controller.ButtonMask.Touchpad))
            {
                leftMenuMap.SetActive(false);
                if (ratCastLeftObj)
                {
                    ratCastLeftObj.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// True when there is no ViveControllerInput instance or it reports no GUI hit; the picking
    /// handlers check it first.
    /// </summary>
    private bool ValidTarget
    {
        get
        {
            return !(ViveControllerInput.Instance && ViveControllerInput.Instance.GuiHit);
        }
    }

    private void MenuButtonClicked(object sender, ClickedEventArgs e)
    {
        if (rightHint.activeSelf)
        {
            rightHint.SetActive(false);
        }

        if (leftHint.activeSelf)
        {
            leftHint.SetActive(false);
        }

        // Toggles on whether the main view is loaded. Opening shows the main and decorate views
        // with menu 1, hides the left laser and turns the VR UI mask on. Closing hides the views
        // and restores the laser and mask.
        if (!Singleton<UIManager>.Instance.LoadedUI(UIType.MainView))
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.MainView, null, true); 
            Singleton<UIManager>.Instance.ShowUI(UIType.DecorateView);
            (Singleton<UIManager>.Instance.GetController(UIType.DecorateView) as DecorateController).GetDecorateMenu(1);
            if (leftLaser.pointer)
            {
                leftLaser.pointer.SetActive(false);
            }

            Singleton<UIManager>.Instance.VRUIMask(true);
        }
        else
        {
            Singleton<UIManager>.Instance.HideUI(UIType.DecorateView);
            Singleton<UIManager>.Instance.HideUI(UIType.MainView);
            Singleton<UIManager>.Instance.HideUI(UIType.DecorateView);
            Singleton<UIManager>.Instance.HideUI(UIType.MaterialLibraryView);

            if (leftLaser.pointer)
            {
                leftLaser.pointer.SetActive(true);
            }

            Singleton<UIManager>.Instance.VRUIMask(false);
        }
    }

    private void PadTouch(object sender, ClickedEventArgs e)
    {
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.MaterialLibraryView))
        {
            // The pad's vertical axis pages the material library, with a dead zone between -0.25
            // and 0.25. A padY of 0.6 calls DownPageBtnClick.
            if (e.padY > 0.25f)
            {
                (Singleton<UIManager>.Instance.GetController(UIType.MaterialLibraryView) as MaterialLibraryController).DownPageBtnClick();
            }
            else if (e.padY < -0.25f)
            {
                (Singleton<UIManager>.Instance.GetController(UIType.MaterialLibraryView) as MaterialLibraryController).UpPageBtnBtnClick();
            }
        }
    }
}
