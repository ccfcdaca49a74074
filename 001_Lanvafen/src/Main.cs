/*
 * Scene-level component that holds the global view state. Awake sets the defaults, and Start wires
 * the ambient brightness event, the camera-switch callback and the plans manager UI. Each Update
 * derives Is2DView from the camera's decor viewport flag and runs the hotkeys. In first-person
 * view it also closes added lights in the room the camera is in. Camera switches map CameraView
 * onto ViewState by integer value and route to per-view handlers. These set picker layer masks,
 * clear picks and start a coroutine that reapplies the plan's render state once a plan exists.
 * ViewStateChanged fires after every switch.
 */
using UnityEngine;
using WELDAREX;
using DG.Tweening;

public class Main : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one held.
    /// </summary>
    public static Main Instance = null;
    public static ViewState CurState;
    private static bool is2DView;

    [Header("测试:")]
    public bool Independent;

    public ViewState LastState;
    public Font textfont;

    public static bool Is2DView {
        get {
            return is2DView;
        }

        set {
            is2DView = value;
        }
    }

    public event AProc ViewStateChanged;

    private void Awake()
    {
        Instance = this;
        Is2DView = true;
        CurState = ViewState.VFirInterface;
        // An empty handler lets SwitchViewState invoke the event without a null check.
        ViewStateChanged = () => { };
        // Turns off Debug logging for the whole application.
        Debug.unityLogger.logEnabled = false;
    }

    void Start()
    {
        UIInit();
    }

    void Update()
    {

      
        // Is2DView is overwritten here every frame, so values set by the view handlers only last
        // until the next Update.
        if (CameraControl.Instance.IsDecorViewport)
        {
            Is2DView = false;
        }
        else
        {
            Is2DView = true;
        }

       
        HotKeyManager.HotKey();
        // PointInRoom returns null when the camera is outside every room, and then nothing is
        // closed.
        if (CurState == ViewState.VFspView && CameraControl.Instance.IsDecorViewport)
        {
            var room = Common.CurPlan.decoratemanager.PointInRoom(Camera.main.transform.position);
            if (room != null)
               Common.CurPlan.roomsmanager.CloseAddlights(room);
        }
    }

    private void UIInit()
    {
        if (GameObject.Find("UIRoot"))
        {
           GameObject.Find("UIRoot").transform.position = new Vector3(0, 0, 100);
        }

        // Paired with the removals in OnReturn, and subscribing twice without them would double
        // the handlers.
        EventDispatcher.AddListener<float>(MyEventType.ChangeAmbientBrightness, LightManager.SetAmbient);
        
        CameraControl.Instance.OnStartSwitchCamera += SwitchViewState;

        ISingleton<PlansManager>.Instance.UIInit();
    }

    void OnReturn()
    {
        EventDispatcher.RemoveListener<float>(MyEventType.ChangeAmbientBrightness, LightManager.SetAmbient);
        CameraControl.Instance.OnStartSwitchCamera -= SwitchViewState;
        ISingleton<PlansManager>.Instance.OnReturn();   
    }
    /// <summary>
    /// Waits until PlansManager has a current plan and then applies whatever CurState holds at that
    /// moment.
    /// </summary>
    System.Collections.IEnumerator SwitchRenderState(bool isin)
    {
        
        // ~(1 << 9) lets picking hit every layer except layer 9.
        PickerManager.LayerMask = ~(1 << 9);
        while (ISingleton<PlansManager>.Instance.curplan==null)
            yield return null;
        Common.CurPlan.SwitchRenderState(CurState);
        
    }

    void BrowView()
    {
          if (Is2DView)
          {
              Is2DView = false;
          }
          StartCoroutine(SwitchRenderState(false));
    }

    void FirstView()
    {
        StartCoroutine(SwitchRenderState(true));
    }

    void SwitchTopView()
    {
        StartCoroutine(SwitchRenderState(false));
        Is2DView = true;
        PickerManager.LayerMask = ~(1 << 9);
    }

    void SwitchBottom()
    {
        StartCoroutine(SwitchRenderState(false));
        Is2DView = true;
        // Bottom view picks only layer 14 (1 << 14 = 16384).
        PickerManager.LayerMask = (1 << 14);
    }

    void SwitchCloseUp(bool enable)
    {
        if(enable)
        {
          // Close-up picks anything the main camera renders, clears the current pick and sets the
          // sun intensity to 0.
          PickerManager.LayerMask = Camera.main.cullingMask;
          InputManager.Instance.PickObjectClear();
            ISingleton<LightManager>.Instance.SetSunLightness(CurState,0);
        }
        else
        {
            PickerManager.LayerMask = ~(1 << 9);
            Common.CurPlan.SetSunIntensity();
        }
        
    }

    void Switch2DView()
    {
        Is2DView = true;
        StartCoroutine(SwitchRenderState(true));
    }

    void SwitchVrView()
    {
        InputManager.Instance.PickObjectClear();
    }

    void SwitchRecordView()
    {
        InputManager.Instance.PickObjectClear();
    }

    void FirstState()
    {
        // Enters overlook when in 2D and first-person otherwise.
        CurState = Is2DView ? ViewState.VOverlook: ViewState.VFspView;
    }

    void SwitchViewState(CameraView lastview,CameraView currentview)
    {
        // While in mobile view, camera switches are ignored and the state stays locked.
        if (CurState == ViewState.VMobileView)
            return;
        // The cast keeps the numeric value, so a CameraView of 3 becomes the ViewState of 3. Both
        // enums must keep matching orders.
        CurState = (ViewState)(int)currentview;
        LastState = (ViewState)(int)lastview;
        SwitchViewState(CurState);
    }


    void SwitchViewState(ViewState _VState)
    {
        switch (_VState)
        {
            case ViewState.VOverlook:
               BrowView();
                break;
            case ViewState.VFspView:
                FirstView();
                break;
            case ViewState.VTopView:
                SwitchTopView();
                break;
            case ViewState.VBottomView:
                SwitchBottom();
                break;
            case ViewState.VCloseUpView:
            case ViewState.VPavingView:
                SwitchCloseUp(true);
                break;
            case ViewState.VLayoutView:
                Switch2DView();
                break;
            case ViewState.VVrView:
                SwitchVrView();
                break;
            case ViewState.VRecordView:
                SwitchRecordView();
                break;
            case ViewState.None:
                break;
            default:
                break;
        }

        // Runs after every state, including None and unmatched values.
        CoordManager.UpdateCam();
        ViewStateChanged();
    }
}
