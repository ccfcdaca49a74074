/*
 * Camera navigation panel with one button per camera view, a highlight on the current view,
 * number-key shortcuts and a joystick-style drag handle. Buttons come from under the "view" child,
 * and each button's name is parsed into a CameraView, so button names must match enum members. The
 * highlight follows CameraControl's OnStartSwitchCamera event rather than the clicks, so it also
 * tracks switches made elsewhere. Pressing the object named "dragpoint" starts a drag. OnDrag
 * keeps the handle within 50 units, Update sends the offset to CameraControl every frame while the
 * mouse is held, and OnPointerUp springs the handle back and sends zero.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CameraNavView : ViewPresenter , IPointerDownHandler,IDragHandler,IPointerUpHandler  {

    public Button[] views;
    private Transform view;

    private RectTransform lastPress;
    private GameObject selectedCameraBtn;
    private const string dragPointName = "dragpoint";

    protected override void WhenAwake() {
        base.WhenAwake();
        view = GetComponent<Transform>().Find("view");
        CameraControl.Instance.OnStartSwitchCamera += OnStartSwitchCamera;
        // This runs before views is filled, which is fine because SwitchCameraView finds its
        // target by child name, not through the array.
        SwitchCameraView(CameraControl.Instance.CurrentView);
        views = view.GetComponentsInChildren<Button>();
        for (int i = 0; i < views.Length; i++) {
            Button viewBtn = views[i];
            UITipListener.Get(viewBtn.gameObject).SetTextInfo(viewBtn.GetComponentInChildren<Text>().text, 0.2f);
            // viewBtn is declared inside the loop, so each closure captures its own button.
            // Enum.Parse throws if a button's name is not a CameraView member.
            viewBtn.onClick.AddListener(() =>{
                CameraView cameraView = (CameraView)System.Enum.Parse(typeof(CameraView), viewBtn.name);
                CameraControl.Instance.SwitchCameraView(cameraView);
            });
        }
    }

    private void OnStartSwitchCamera(CameraView lastView,CameraView currentView) {
        SwitchCameraView(currentView);
    }

    // Also called while the view is hidden (the camera switches after GoDraw hides it), hence
    // the labels are looked up including inactive ones.
    public void SwitchCameraView(CameraView cameraView) {
        // Restores the previously selected button. In Chinese it gets a white label; otherwise it
        // gets grey 153/255 = 0.6, the same grey the controller uses for non-Chinese buttons.
        if (selectedCameraBtn) {
            if (Singleton<LanguageManager>.Instance.Lauguage == LauguageType.Chinese || Singleton<LanguageManager>.Instance.Lauguage == LauguageType.ChineseTraditional)
            {
                selectedCameraBtn.GetComponentInChildren<Text>(true).color = new Color(1f, 1f, 1f, 1f);
            }
            else {
                selectedCameraBtn.GetComponent<Image>().color = new Color32(153, 153, 153, 255);
            }
            
        }
        // If no child carries this view's name, the selection is cleared, so the next call does
        // not try to restore a stale button.
        Transform target = view.Find(cameraView.ToString());
        if (target) {
            selectedCameraBtn = target.gameObject;
            if (Singleton<LanguageManager>.Instance.Lauguage == LauguageType.Chinese || Singleton<LanguageManager>.Instance.Lauguage == LauguageType.ChineseTraditional)
            {
                selectedCameraBtn.GetComponentInChildren<Text>(true).color = new Color32(255, 140, 20, 255);
            }
            else {
                selectedCameraBtn.GetComponent<Image>().color = new Color32(255, 140, 20, 255);
            }
            
        }
        else
        {
            selectedCameraBtn = null;
        }
    }

    void Update() {

        if (Input.GetMouseButton(0) && lastPress && lastPress.name == dragPointName) {
            // The handle is clamped to radius 50, so dividing by 50 gives a vector no longer than
            // 1. For example, an anchored position of (25, 0) sends (0.5, 0).
            CameraControl.Instance.OnDragOffset(lastPress.anchoredPosition / 50f);
        }

        // GetKeyUp is true in the frame a key is released, when anyKey is false unless another key
        // is still held. Shortcuts therefore fire only on a clean release, and never while an
        // input field has focus.
        if (Input.anyKey || UIUtility.IsFocusOnInputField) return; 

        if (Input.GetKeyUp(KeyCode.Keypad1) || Input.GetKeyUp(KeyCode.Alpha1)) {
            CameraControl.Instance.SwitchCameraView(CameraView.BirdView);
        }
        else if (Input.GetKeyUp(KeyCode.Keypad2) || Input.GetKeyUp(KeyCode.Alpha2)) {
            CameraControl.Instance.SwitchCameraView(CameraView.RoamingView);
        }
        else if (Input.GetKeyUp(KeyCode.Keypad3) || Input.GetKeyUp(KeyCode.Alpha3)) {
            CameraControl.Instance.SwitchCameraView(CameraView.TopView);
        }
        else if (Input.GetKeyUp(KeyCode.Keypad4) || Input.GetKeyUp(KeyCode.Alpha4)) {
            CameraControl.Instance.SwitchCameraView(CameraView.BottomView);
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        if (eventData.pointerEnter && eventData.pointerEnter.name == dragPointName) {
            lastPress = eventData.pointerEnter.GetComponent<RectTransform>();
            // While dragging, the handle's parent grows to 1.25x and the button list fades out
            // over 0.5 s.
            eventData.pointerEnter.transform.parent.DOScale(1.25f, 0.5f).Play();
            CanvasGroup cg = view.GetComponent<CanvasGroup>();
            cg.DOFade(0f, 0.5f).Play();
        }
    }

    public void OnDrag(PointerEventData eventData) {
        if (lastPress && lastPress.name == dragPointName) {
            // Pointer deltas are added to the handle's anchored position, and the result is
            // clamped to a circle of radius 50.
            lastPress.anchoredPosition = Vector2.ClampMagnitude(lastPress.anchoredPosition + eventData.delta, 50f);
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        if (lastPress && lastPress.name == dragPointName) {
            lastPress.parent.DOScale(1f, 0.5f).Play();
            CanvasGroup cg = view.GetComponent<CanvasGroup>();
            cg.DOFade(1f, 0.5f).Play();
            // The handle animates back over 0.5 s, but lastPress is cleared and a zero offset is
            // sent at once, so the camera stops taking drag input immediately.
            lastPress.DOAnchorPos(Vector2.zero, 0.5f).Play();
            lastPress = null;
            CameraControl.Instance.OnDragOffset(Vector2.zero);
        }
    }

    void OnDestroy() {
        // Unsubscribes from the singleton's event so it stops calling into this destroyed view.
        CameraControl.Instance.OnStartSwitchCamera -= OnStartSwitchCamera;
    }
}
