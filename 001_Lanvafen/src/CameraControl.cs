/*
 * Manages a set of child camera rigs, each a child transform named after a CameraView value, and
 * switches between them. A switch hides the old rig, copies its camera into easingCamera, and runs
 * a coroutine that blends projection, position and rotation toward the new camera. When the blend
 * ends it activates the new rig, records LastView and CurrentView, and raises the start and end
 * events around the whole change. Setters show or hide side panels (navigation, light, plan
 * effect, panorama); each panel's canvas is the grandparent of its camera. The active
 * CameraBehaviour stays disabled while a press began over UI. Update also watches the frame rate,
 * offers a quality prompt after long low FPS, and handles hotkeys.
 */
using UnityEngine;
using Lanvafen.MelvoVio.Models;
using UnityEngine.EventSystems;
using UnityEngine.XR;
using System.Collections.Generic;
using DG.Tweening;
using System.Collections;
using System;


public class CameraControl : MonoBehaviour
{
    /// <summary>
    /// True while a CameraEasing coroutine runs; the private SwitchCameraView checks it to cut a
    /// running blend short before starting another.
    /// </summary>
    private bool easing;
    /// <summary>
    /// Transform of the rig being shown or switched to; during a blend it already points at the
    /// target while that target rig is still inactive.
    /// </summary>
    private Transform viewObject;
    /// <summary>
    /// Behaviour of the active rig that takes input. It is replaced whenever a rig is activated,
    /// and its enabled flag is recomputed as !alreadyHitUI &amp;&amp; enableBehaviour.
    /// </summary>
    private CameraBehaviour cameraBehaviour;
    private bool alreadyHitUI;
    /// <summary>
    /// A panel canvas is shown only when both its enable flag and its open flag are true at the
    /// moment one of them is set.
    /// </summary>
    private bool enableNavView;
    private bool openNavView = false;
    private bool openLightView = false;
    private bool openPlanEffectView = false;
    private bool enableBehaviour = true;
    /// <summary>
    /// Smoothed frame time, kept as a moving average separate from Time.deltaTime and used only by
    /// the low-FPS check in Update.
    /// </summary>
    private float deltaTime;
    public NavigationViewBehaviour navBehaviour;
    public LightManageBehaviour lightManageBehaviour;
    public PlanEffectBehaviour planEffectBehaviour;
    public PanoramaBehaviour panoramaBehaviour;
    public CameraView LastView;
    /// <summary>
    /// TargetView changes as soon as a switch starts, but CurrentView changes only when the blend
    /// finishes.
    /// </summary>
    public CameraView CurrentView;
    public CameraView TargetView;
    public Camera easingCamera;
    /// <summary>
    /// Seconds spent in a row below 5 FPS by the smoothed rate.
    /// </summary>
    private float totalTime;
    /// <summary>
    /// Set once the user picks the first prompt option; after that the frame-rate check never runs
    /// again for this component.
    /// </summary>
    private bool nonTips;
    public event SwitchCameraView OnStartSwitchCamera;
    public event SwitchCameraView OnEndSwitchCamera;
    public Camera NavViewCamera { get { return navBehaviour.navCamera; } }
    public Camera LightManageViewCamera { get { return lightManageBehaviour.myCamera; } }
    public Camera PlanEffectViewCamera { get { return planEffectBehaviour.myCamera; } }
    public Camera PanoramaViewCamera { get { return panoramaBehaviour.myCamera; } }
    /// <summary>
    /// Write-only: both flags must allow it before the active CameraBehaviour is enabled.
    /// </summary>
    public bool EnableBehaviour
    {
        set
        {
            enableBehaviour = value;
            if (cameraBehaviour)
            {
                cameraBehaviour.enabled = !alreadyHitUI && enableBehaviour;
            }
        }
    }
    bool AlreadyHitUI
    {
        set
        {
            alreadyHitUI = value;
            if (cameraBehaviour)
            {
                cameraBehaviour.enabled = !alreadyHitUI && enableBehaviour;
            }
        }
    }
    /// <summary>
    /// Tweens navBehaviour.Offset to 0 when opening and to 420 when closing, over 0.25 s. The tween
    /// runs even when the canvas stays hidden because EnableNavView is false.
    /// </summary>
    public bool OpenNavView
    {
        set
        {
            openNavView = value;
            GameObject canvasObj = NavViewCamera.transform.parent.parent.gameObject;
            canvasObj.SetActive(enableNavView && openNavView);
            DOTween.To(() => { return navBehaviour.Offset; }, myValue => navBehaviour.Offset = myValue, openNavView ? 0 : 420, 0.25f).Play();
        }
    }
    /// <summary>
    /// If the nav camera is missing the value is dropped and not stored, so a later OpenNavView
    /// still uses the old enableNavView.
    /// </summary>
    public bool EnableNavView
    {
        set
        {
            if (NavViewCamera)
            {
                enableNavView = value;
                GameObject canvasObj = NavViewCamera.transform.parent.parent.gameObject;
                canvasObj.SetActive(enableNavView && openNavView);
            }
        }
    }
    public bool EnableScreenShotView
    {
        set
        {
            transform.Find("ScreenShotView").gameObject.SetActive(value);
        }
    }
    /// <summary>
    /// 打开关闭灯光添加视角
    /// </summary>
    public void OpenLightView(bool open)
    {
        if (LightManageViewCamera != null)
        {
		    openLightView = open;
            GameObject canvasObj = LightManageViewCamera.transform.parent.parent.gameObject;
            if (open)
            {
                canvasObj.SetActive(true);
                lightManageBehaviour.OrthographicSize = lightManageBehaviour.myCamera.orthographicSize;
                lightManageBehaviour.Offset = 0;

            }
            else
            {
                canvasObj.SetActive(false);
            }
        }
    }
    /// <summary>
    /// The value is not stored, so it only gates the canvas at this moment; a later
    /// OpenLightView(true) shows it anyway.
    /// </summary>
    public bool EnableLightView
    {
        set
        {
            if (LightManageViewCamera)
            {
                bool enable = value;
                GameObject canvasObj = LightManageViewCamera.transform.parent.parent.gameObject;
                canvasObj.SetActive(enable && openLightView);
            }
        }
    }

    /// <summary>
    /// Same pattern as OpenLightView: opening always shows the canvas and resets size and offset.
    /// </summary>
    public void OpenPlanEffectView(bool open)
    {
        if (PlanEffectViewCamera != null)
        {
            openPlanEffectView = open;
            GameObject canvasObj = PlanEffectViewCamera.transform.parent.parent.gameObject;
            if (open)
            {
                canvasObj.SetActive(true);
                planEffectBehaviour.OrthographicSize = planEffectBehaviour.myCamera.orthographicSize;
                planEffectBehaviour.Offset = 0;
            }
            else
            {
                canvasObj.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Like EnableLightView, the value only gates the canvas now and is not remembered.
    /// </summary>
    public bool EnablePlanEffectView
    {
        set
        {
            if (PlanEffectViewCamera)
            {
                bool enable = value;
                GameObject canvasObj = PlanEffectViewCamera.transform.parent.parent.gameObject;
                canvasObj.SetActive(enable && openPlanEffectView);
            }
        }
    }

    /// <summary>
    /// No open flag is kept; size and offset are reset on both open and close.
    /// </summary>
    public void OpenPanoramaView(bool open)
    {
        if (PanoramaViewCamera != null)
        {
            GameObject canvasObj = PanoramaViewCamera.transform.parent.parent.gameObject;
            canvasObj.SetActive(open);
            panoramaBehaviour.OrthographicSize = panoramaBehaviour.myCamera.orthographicSize;
            panoramaBehaviour.Offset = 0;
        }
    }

    /// <summary>
    /// Acts on whichever rig viewObject holds. In LayoutView, showing it turns bloom off and hiding
    /// it turns bloom back on. Hiding leaves cameraBehaviour pointing at the hidden rig.
    /// </summary>
    public bool EnableDesignView
    {
        set
        {
            if (viewObject)
            {
                viewObject.gameObject.SetActive(value);
                if (value)
                {
                    cameraBehaviour = viewObject.GetComponentInChildren<CameraBehaviour>();
                }
                if (CurrentView == CameraView.LayoutView)
                {
                    EnvironmentHelper.EnableBloom(!value);
                }
            }
        }
    }
    /// <summary>
    /// Hiding keeps the old cameraBehaviour reference; only showing replaces it.
    /// </summary>
    public bool EnableModelEditorView
    {
        set
        {
            transform.Find("ModelEditorView").gameObject.SetActive(value);
            if (value)
            {
                cameraBehaviour = transform.Find("ModelEditorView").GetComponentInChildren<CameraBehaviour>();
            }
        }
    }
    public bool EnableModelEditRoamingView
    {
        set
        {
            transform.Find("ModelEditRoamingView").gameObject.SetActive(value);
            if (value)
            {
                cameraBehaviour = transform.Find("ModelEditRoamingView").GetComponentInChildren<CameraBehaviour>();
            }
        }

        get { return transform.Find("ModelEditRoamingView").gameObject.activeSelf; }
    }
    public bool EnableSampleRoomView
    {
        set
        {
            transform.Find("SampleRoomView").gameObject.SetActive(value);
            if (value)
            {
                cameraBehaviour = transform.Find("SampleRoomView").GetComponentInChildren<CameraBehaviour>();
            }
        }
    }
    /// <summary>
    /// False while the current rig object is inactive in the hierarchy; with no viewObject yet,
    /// only CurrentView decides.
    /// </summary>
    public bool IsDecorViewport
    {
        get
        {
            if (viewObject && !viewObject.gameObject.activeInHierarchy)
            {
                return false;
            }
            return CurrentView == CameraView.BirdView || CurrentView == CameraView.RoamingView || CurrentView == CameraView.TopView || CurrentView == CameraView.BottomView;
        }
    }
    public static CameraControl Instance { get; private set; }
    #region Method
    /// <summary>
    /// Layout-style views are fitted to the layout center and size, while roaming and VR are placed
    /// from the wander and room centers. Passing the Vector3 size to the Vector2 panel parameters
    /// keeps only its x and y.
    /// </summary>
    public void CorrectCamera(Vector3 layoutCenter, Vector3 wanderCenter, Vector3 roomCenter, Vector3 layoutSize)
    {
        GetCameraBehaviour(CameraView.BirdView).CorrectPosition(layoutCenter, layoutSize);
        GetCameraBehaviour(CameraView.TopView).CorrectPosition(layoutCenter, layoutSize);
        GetCameraBehaviour(CameraView.LayoutView).CorrectPosition(layoutCenter, layoutSize);
        GetCameraBehaviour(CameraView.BottomView).CorrectPosition(layoutCenter, layoutSize);

        GetCameraBehaviour(CameraView.RoamingView).CorrectPosition(wanderCenter, roomCenter);
        GetCameraBehaviour(CameraView.VRView).CorrectPosition(wanderCenter, roomCenter);

        CorrectNavView(layoutCenter, layoutSize);
        CorrectLightView(layoutCenter, layoutSize);
        CorrectPlanEffectView(layoutCenter, layoutSize);
    }

    /// <summary>
    /// 纠正导航视角
    /// </summary>
    public void CorrectNavView(Vector3 layoutCenter, Vector2 layoutSize)
    {
        NavViewCamera.transform.localPosition = new Vector3(layoutCenter.x, layoutCenter.z, NavViewCamera.transform.localPosition.z);
        NavViewCamera.orthographicSize = layoutSize == Vector2.zero ? 10f : (((layoutSize.x > layoutSize.y ? layoutSize.x : layoutSize.y) + 2) / 2);
        navBehaviour.sector.transform.localScale = Vector3.one * NavViewCamera.orthographicSize / 10f;
        navBehaviour.background.transform.position = new Vector3(layoutCenter.x, -1, layoutCenter.z);
        navBehaviour.background.transform.localScale = NavViewCamera.orthographicSize * 2 / 10 * new Vector3(1.0791666269302368f, 1, 1);
    }

    /// <summary>
    /// Uses the same size rule as the nav view, including the 2-unit margin.
    /// </summary>
    public void CorrectLightView(Vector3 layoutCenter, Vector2 layoutSize)
    {
        lightManageBehaviour.FixPosition(layoutCenter, layoutSize);
        LightManageViewCamera.orthographicSize = layoutSize == Vector2.zero ? 10f : (((layoutSize.x > layoutSize.y ? layoutSize.x : layoutSize.y) + 2) / 2);
    }

    /// <summary>
    /// No margin here: a 12×8 layout gives size 6, not 7.
    /// </summary>
    public void CorrectPlanEffectView(Vector3 layoutCenter, Vector2 layoutSize)
    {
        planEffectBehaviour.FixPosition(layoutCenter, layoutSize);
        PlanEffectViewCamera.orthographicSize = layoutSize == Vector2.zero ? 10f : ((layoutSize.x > layoutSize.y ? layoutSize.x : layoutSize.y) / 2);
    }

    /// <summary>
    /// Needs a child named exactly as the enum value. The search includes inactive children, so
    /// hidden rigs are found too.
    /// </summary>
    public CameraBehaviour GetCameraBehaviour(CameraView cameraView)
    {
        return transform.Find(cameraView.ToString()).GetComponentInChildren<CameraBehaviour>(true);
    }
    public CameraParameter GetCameraParameter(CameraView cameraView)
    {
        return GetCameraBehaviour(cameraView).Parameter;
    }
    public Camera GetCamera(CameraView cameraView)
    {
        return transform.Find(cameraView.ToString()).GetComponentInChildren<Camera>(true);
    }
    /// <summary>
    /// The getter builds a new map of every CameraBehaviour below this object, inactive ones
    /// included. The setter writes back only the entries given.
    /// </summary>
    public Dictionary<CameraBehaviour, CameraParameter> CameraParameters
    {
        get
        {
            var behaviours = transform.GetComponentsInChildren<CameraBehaviour>(true);
            Dictionary<CameraBehaviour, CameraParameter> dic = new Dictionary<CameraBehaviour, CameraParameter>();
            foreach (var item in behaviours)
            {
                dic.Add(item, item.Parameter);
            }
            return dic;
        }
        set
        {
            foreach (var item in value)
            {
                item.Key.Parameter = item.Value;
            }
        }
    }
    #endregion
    /// <summary>
    /// The last CameraControl to wake becomes Instance.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Sets enabled on every T below this object, inactive ones included, and returns isOn
    /// unchanged.
    /// </summary>
    private bool SwitchCameraEffect<T>(bool isOn) where T : MonoBehaviour
    {
        var listBehaviour = GetComponentsInChildren<T>(true);
        foreach (var item in listBehaviour)
        {
            item.enabled = isOn;
        }
        return isOn;
    }
    void Update()
    {
		// A press or scroll that starts over UI disables the camera behaviour until release, so
		// dragging or scrolling a panel does not move the view.
		if (Input.GetMouseButtonDown(0) || Input.mouseScrollDelta != Vector2.zero)
		{
			AlreadyHitUI = EventSystem.current && (EventSystem.current.IsPointerOverGameObject() || (Input.touchCount > 0 && EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId)));
		}
		if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)))
		{
			AlreadyHitUI = false;
		}
        if (!nonTips)
        {
            // Moves the average 10% toward the latest frame time. With steady 0.25 s frames it
            // nears 0.25, 1/0.25 = 4 < 5, so totalTime grows; one recovery to 5 FPS resets it.
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
            if ((1f / deltaTime) < 5f)
            {
                totalTime += Time.deltaTime;
            }
            else
            {
                totalTime = 0f;
            }

            // After more than 30 s below the threshold, and only if no message box is already
            // open, the rig is hidden and the prompt is shown.
            if (totalTime > 30 && !MessageBoxView.Instance.gameObject.activeSelf)
            {
                totalTime = 0;
                if (viewObject)
                {
                    viewObject.gameObject.SetActive(false);
                }
                // The extra option text is left empty when quality is already Low.
                string info = EnvironmentHelper.Quality == Quality.Low ? string.Empty : MessageInfoStr.Low_Quality_Operation;
                // The first choice re-shows the rig and stops all further checks. The second
                // re-shows it and switches to low quality. The third quits.
                MessageBoxView.DisplayWithContent(
                    MessageInfoStr.Performance_Warning,
                    MessageInfoStr.Lack_Configuration_Not,
                    MessageInfoStr.Continue_To_Use,
                    info,
                    MessageInfoStr.Close_The_Software,
                () => { if (viewObject) { viewObject.gameObject.SetActive(true); } nonTips = true; },
                () => { if (viewObject) { viewObject.gameObject.SetActive(true); }; EnvironmentHelper.SetQuality(Quality.Low, true, false); },
                () => { GlobalFunc.QuitApplication(true); });
            }
        }


        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (CurrentView == CameraView.VRView)
                SwitchCameraView(LastView);
        }

        // Left Alt+V toggles VR from the bird, roaming or VR view; going back uses LastView. While
        // in VR, Left Alt+F and Left Alt+D switch the VR camera to forward or deferred rendering.
        if (Input.GetKey(KeyCode.LeftAlt))
        {
            if (Input.GetKeyDown(KeyCode.V))
            { 
                if (CurrentView == CameraView.BirdView || CurrentView == CameraView.VRView || CurrentView == CameraView.RoamingView)
                {
                    if (CurrentView != CameraView.VRView)
                        SwitchCameraView(CameraView.VRView);
                    else
                        SwitchCameraView(LastView);
                }
            }

            if (CurrentView == CameraView.VRView)
            {
                if (Input.GetKeyDown(KeyCode.F))
                {
                    Camera camera = (GetCameraBehaviour(CameraView.VRView) as VRViewBehaviour).myCamera;
                    camera.renderingPath = RenderingPath.Forward;
                }
                if (Input.GetKeyDown(KeyCode.D))
                {
                    Camera camera = (GetCameraBehaviour(CameraView.VRView) as VRViewBehaviour).myCamera;
                    camera.renderingPath = RenderingPath.DeferredShading;
                }
            }
        }

		// F5 recomputes the centers and refits only the current view, pairing views with centers
		// the same way CorrectCamera does.
		if (Input.GetKeyDown(KeyCode.F5))
		{
			Vector3 layoutCenter = Vector3.zero;
			Vector3 wanderCenter = Vector3.zero;
			Vector3 roomCenter = Vector3.zero;
			Vector3 layoutSize = Vector3.zero;
            MiniModel.Calcule(ref layoutCenter, ref wanderCenter, ref roomCenter, ref layoutSize);
            if (CurrentView == CameraView.RoamingView || CurrentView == CameraView.VRView)
            {
                GetCameraBehaviour(CurrentView).CorrectPosition(wanderCenter, roomCenter);
            }
            else
            {
                GetCameraBehaviour(CurrentView).CorrectPosition(layoutCenter, layoutSize);
            }
        }
    }

    /// <summary>
    /// Scales by frame time and 10: an offset of (1,0) at 0.02 s moves (0.2,0). Needs a rig to have
    /// set cameraBehaviour first.
    /// </summary>
    public void OnDragOffset(Vector2 offset)
    {
        cameraBehaviour.Move(offset * Time.deltaTime * 10f);
    }

    /// <summary>
    /// Does nothing for the view already shown; otherwise closes the drawing edge, which
    /// CameraEasingFinished reopens on top or bottom views.
    /// </summary>
    public void SwitchCameraView(CameraView targetView)
    {
        if (targetView != CurrentView)
        {
            FurnitureEditModel.Instance.CloseDrawingEdge();
            SwitchCameraView(CurrentView, targetView);
        }
    }
    /// <summary>
    /// Instant switch with no blend and no UI mask. Both events fire back to back, except when the
    /// target is BlankView.
    /// </summary>
    public void SetCameraView(CameraView targetView)
    {
        if (targetView == CurrentView)
        {
            return;
        }
        CameraView lastView = CurrentView;
        CameraView currentView = targetView;
        if (lastView != CameraView.BlankView)
        {
            var lastTransform = transform.Find(lastView.ToString());
            lastTransform.gameObject.SetActive(false);
        }
        viewObject = transform.Find(currentView.ToString());
        viewObject.gameObject.SetActive(true);
        cameraBehaviour = viewObject.GetComponentInChildren<CameraBehaviour>();
        LastView = lastView;
        TargetView = currentView;
        CurrentView = currentView;
        // The sector arrow is hidden for orthographic cameras and shown for perspective ones.
        GameObject sectorObj = NavViewCamera.GetComponent<NavigationViewBehaviour>().sector;
        if (viewObject.GetComponentInChildren<Camera>().orthographic)
        {
            sectorObj.SetActive(false);
        }
        else
        {
            sectorObj.SetActive(true);
        }
        if (targetView != CameraView.BlankView)
        {
            OnStartSwitchCamera(lastView, currentView);
            OnEndSwitchCamera(lastView, currentView);
        }
    }
    /// <summary>
    /// Entering VR needs a loaded XR device; without one it reports an error and returns before any
    /// state changes. runInBackground is on only while in VR.
    /// </summary>
    private void SwitchCameraView(CameraView lastView, CameraView currentView)
    {
        //离开VRView
        if (lastView == CameraView.VRView)
        {
            Application.runInBackground = false;
        }

        //进入VRView
        if (currentView == CameraView.VRView)
        {
            if (string.IsNullOrEmpty(XRSettings.loadedDeviceName))
            {
                HTTPEvents.ErrorHandle(-1, InfoStr.No_VR_Setting);
                return;
            }
            Application.runInBackground = true;
        }

        //UI遮罩
        UIManager.Instance.UIMask(true);
        TargetView = currentView;

        //开始切换摄像机
        if (OnStartSwitchCamera != null)
        {
            OnStartSwitchCamera(lastView, currentView);
        }

        Camera currentCamera;
        //直接切换摄像机
        if (lastView == CameraView.BlankView)
        {
            viewObject = transform.Find(currentView.ToString());
            CameraEasingFinished(lastView, currentView);
            currentCamera = viewObject.GetComponentInChildren<Camera>();
        }
        //从一个摄像机到另一个摄像机需要过渡
        else
        {
            //中断当前切换
            // The interrupted ease ends on its own target (viewObject; the current view's object is
            // already off), which this one starts from; a switch to that target only ends it.
            if (easing)
            {
                // This stops every coroutine on this component, not only the blend. Parsing
                // requires rig names to match enum values. Moving on to another view suppresses
                // the end event; arriving at the eased target raises it and stops here.
                StopAllCoroutines();
                CameraView eased = (CameraView)System.Enum.Parse(typeof(CameraView), viewObject.name);
                CameraEasingFinished(lastView, eased, eased != currentView);
                if (eased == currentView)
                {
                    return;
                }
                lastView = eased;
            }

            Transform lastViewTransform = transform.Find(lastView.ToString());
            viewObject = transform.Find(currentView.ToString());

            // The last camera is read from the still-active rig. The target rig is still inactive,
            // so its camera is found by including inactive children.
            Camera lastCamera = lastViewTransform.GetComponentInChildren<Camera>();
            currentCamera = viewObject.GetComponentsInChildren<Camera>(true)[0];
            //隐藏前一个摄像机
            lastViewTransform.gameObject.SetActive(false);

            // The blend camera starts from the old camera's settings and pose. It takes the
            // target's culling mask so the target's layers show during the move.
            easingCamera.CopyFrom(lastCamera);
            //设置
            easingCamera.clearFlags = CameraClearFlags.Skybox;
            easingCamera.cullingMask = currentCamera.cullingMask;
            easingCamera.transform.position = lastCamera.transform.position;
            easingCamera.transform.rotation = lastCamera.transform.rotation;
            easingCamera.gameObject.SetActive(true);
            easing = true;
            //设置插值摄像机到现在的摄像机都位置
            StartCoroutine(CameraEasing(easingCamera, currentCamera, 0.02f, () => { CameraEasingFinished(lastView, currentView); }));


        }
        //Update NavSector
        GameObject sectorObj = NavViewCamera.GetComponent<NavigationViewBehaviour>().sector;
        if (currentCamera.orthographic)
        {
            sectorObj.SetActive(false);
        }
        else
        {
            sectorObj.SetActive(true);
        }
    }

    /// <summary>
    /// With stop set, only the end event is skipped; the rig is still activated, the state recorded
    /// and the mask lowered.
    /// </summary>
    private void CameraEasingFinished(CameraView lastView, CameraView currentView, bool stop = false)
    {
        easing = false;
        easingCamera.gameObject.SetActive(false);
        viewObject.gameObject.SetActive(true);
        cameraBehaviour = viewObject.GetComponentInChildren<CameraBehaviour>();
        LastView = lastView;
        CurrentView = currentView;

        //结束切换摄像机
        if (OnEndSwitchCamera != null && !stop)
        {
            OnEndSwitchCamera(lastView, currentView);
        }
        //UI遮罩
        UIManager.Instance.UIMask(false);

        if (CurrentView == CameraView.TopView || CurrentView == CameraView.BottomView)
        {
            if (GameobjectManager.Curpickedobj)
            {
                FurnitureEditModel.Instance.InitDrawingEdge();
            }
        }
    }
    /// <summary>
    /// deltaTime here is the per-step increment and hides the field. After one frame, the target
    /// camera's matrix and pose are read once. Only six projection entries are blended, and the
    /// rest of the built matrix stays zero. The 1.5 factor makes the projection reach the target at
    /// elapsed ≈ 0.67, since Lerp clamps t. Position and rotation lerp from their current values by
    /// elapsed each step, so they close on the target faster than linear. The final lines set exact
    /// values before endNotify.
    /// </summary>
    private System.Collections.IEnumerator CameraEasing(Camera _easingCamera, Camera _currentCamera, float deltaTime, System.Action endNotify)
    {
        yield return null;
        Matrix4x4 projectionMatrix = _currentCamera.projectionMatrix;
        Vector3 position = _currentCamera.transform.position;
        var eulerAngle = _currentCamera.transform.eulerAngles;
        Matrix4x4 proMatrixValue = new Matrix4x4();
        var proMatrix = _easingCamera.projectionMatrix;
        var elapsedTime = 0f;
        while (elapsedTime <= 1)
        {
            proMatrixValue.m00 = Mathf.Lerp(proMatrix.m00, projectionMatrix.m00, elapsedTime * 1.5f);
            proMatrixValue.m11 = Mathf.Lerp(proMatrix.m11, projectionMatrix.m11, elapsedTime * 1.5f);
            proMatrixValue.m22 = Mathf.Lerp(proMatrix.m22, projectionMatrix.m22, elapsedTime * 1.5f);
            proMatrixValue.m23 = Mathf.Lerp(proMatrix.m23, projectionMatrix.m23, elapsedTime * 1.5f);
            proMatrixValue.m32 = Mathf.Lerp(proMatrix.m32, projectionMatrix.m32, elapsedTime * 1.5f);
            proMatrixValue.m33 = Mathf.Lerp(proMatrix.m33, projectionMatrix.m33, elapsedTime * 1.5f);
            _easingCamera.projectionMatrix = proMatrixValue;
            _easingCamera.transform.rotation = Quaternion.Lerp(_easingCamera.transform.rotation, Quaternion.Euler(eulerAngle), elapsedTime);
            _easingCamera.transform.position = Vector3.Lerp(_easingCamera.transform.position, position, elapsedTime);

            elapsedTime += deltaTime;
            yield return new WaitForFixedUpdate();
        }
        _easingCamera.projectionMatrix = projectionMatrix;
        _easingCamera.transform.rotation = Quaternion.Euler(eulerAngle);
        _easingCamera.transform.position = position;
        endNotify();
    }
}
