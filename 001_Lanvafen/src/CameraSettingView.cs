/*
 * Panel that sets the roaming camera's eye height and field of view. Height can come from the text
 * field, the up/down buttons or two sliders that mirror each other. All of these paths end in
 * HightInputChanged, which caps the value, moves both sliders and sets the camera's local Y. A
 * slider value v maps to a height of v*height+0.1, where height is the floor height minus 0.2,
 * recomputed on each Show. Lens presets set viewSlider to degrees/80. ViewSliderChanged turns the
 * slider back into value*80+20 degrees of field of view, updates the DrawSquald fan and raises
 * ChangeAngleView.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CameraSettingView : ViewPresenter{
    public Transform topPanel;
    public Slider roofSlider;
    public Transform viewObj;
    public Text roofHeight;
    public Transform hightPanel;
    public InputField hightInputField;
    public Button heightUpBtn;
    public Button heightDownBtn;
    public Slider heightSlider;
    public Transform viewPanel;
    public Slider viewSlider;
    public Toggle longfocusToggle;
    public Toggle eyeToggle;
    public Toggle standardToggle;
    public Toggle wideAngleToggle;
    public Button defaultBtn;
    public DrawSquald drawSquald;
    public Camera roamingViewCamera;
    /// <summary>
    /// 2.8 is the starting value, used only until Show recomputes it from the floor height.
    /// </summary>
    public float height =2.8f;
    /// <summary>
    /// This is the angle span that maps viewSlider's 0..1 onto a field of view of 20..100 degrees.
    /// </summary>
    private float rota=80;
    protected override void WhenAwake()
    {
        // 顶板调节
        topPanel = m_transform.Find("TopPanel");
        roofSlider = topPanel.Find("RoofSlider").GetComponent<Slider>();
        viewObj = roofSlider.transform.Find("HandleSlideArea/Handle/ViewObj");
        roofHeight = topPanel.Find("RoofHeight").GetComponent<Text>();

        drawSquald = viewObj.GetComponent<DrawSquald>();

        // 高度调节
        hightPanel = m_transform.Find("HightPanel");
        hightInputField = hightPanel.Find("HeightInputField").GetComponent<InputField>();
        heightUpBtn = hightPanel.Find("HeightUpBtn").GetComponent<Button>();
        heightDownBtn = hightPanel.Find("HeightDownBtn").GetComponent<Button>();
        heightSlider = hightPanel.Find("HeightSlider").GetComponent<Slider>();

        viewPanel = m_transform.Find("ViewPanel");
        viewSlider = viewPanel.Find("ViewSlider").GetComponent<Slider>();
        longfocusToggle = viewPanel.Find("ToggleList/LongfocusToggle").GetComponent<Toggle>();


        eyeToggle = viewPanel.Find("ToggleList/EyeToggle").GetComponent<Toggle>();
        
        standardToggle = viewPanel.Find("ToggleList/StandardToggle").GetComponent<Toggle>();
        
        wideAngleToggle = viewPanel.Find("ToggleList/WideAngleToggle").GetComponent<Toggle>();
        

        defaultBtn = m_transform.Find("DefaultBtn").GetComponent<Button>();

        roofSlider.onValueChanged.AddListener(RoofSliderChanged);
        hightInputField.onValueChanged.AddListener(HightInputChanged);
        heightUpBtn.onClick.AddListener(HeightUpClick);
        heightDownBtn.onClick.AddListener(HeightDownClick);
        heightSlider.onValueChanged.AddListener(HeightSlderChanged);

        //视野
        viewSlider.onValueChanged.AddListener(ViewSliderChanged);
        longfocusToggle.onValueChanged.AddListener(LongfocusToggleChanged);

        eyeToggle.onValueChanged.AddListener(EyeToggleChanged);
        standardToggle.onValueChanged.AddListener(StandardToggleChanged);
        wideAngleToggle.onValueChanged.AddListener(WideAngleToggleChanged);
        
		

        defaultBtn.onClick.AddListener(DefaluetBtnClick);

        base.WhenAwake();
    }

    private void DefaluetBtnClick() {
        // EyeToggleChanged is called explicitly because setting isOn to a value it already has
        // raises no onValueChanged.
        HightInputChanged("1.2");
        eyeToggle.isOn = true;
        EyeToggleChanged(true);
    }

    protected override void WhenStart()
    {
        // ViewSliderChanged writes to this camera, so it relies on WhenStart having run.
        roamingViewCamera = CameraControl.Instance.GetCamera(CameraView.RoamingView);
        HightInputChanged("1.2");
        // If this turns the toggle on, EyeToggleChanged sets the slider to 40/80 = 0.5, which
        // gives a field of view of 60 degrees.
        eyeToggle.isOn = true;
        base.WhenStart();
    }

    private void HeightSlderChanged(float arg0)
    {
        Debug.Log("高度");
        roofSlider.value = arg0;
    }

    private void WideAngleToggleChanged(bool arg0)
    {
        Debug.Log("广角");
        if (arg0) {
            // 70/80 = 0.875, which gives 0.875*80+20 = 90 degrees.
            viewSlider.value = 70f/ rota;
        }
    }
    
    // 标准
    private void StandardToggleChanged(bool arg0)
    {
        Debug.Log("人眼");
        if (arg0)
        {
            // 25/80 = 0.3125, which gives a field of view of 45 degrees.
            viewSlider.value = 25f/ rota;
        }
    }

    private void EyeToggleChanged(bool arg0)
    {
        Debug.Log("标准");
        if (arg0)
        {
            // 40/80 = 0.5, which gives a field of view of 60 degrees.
            viewSlider.value = 40f / rota;
        }
    }

    private void LongfocusToggleChanged(bool arg0)
    {
        if (arg0)
        {
            // 10/80 = 0.125, which gives a field of view of 30 degrees.
            viewSlider.value = 10f / rota;
            
        }
        Debug.Log("长焦的操作");
    }

    private void ViewSliderChanged(float arg0)
    {
        Debug.Log("视角的数值");

        // The fan graphic takes the raw slider value, so it widens and narrows along with the
        // field of view.
        drawSquald.FillAmount = arg0;

        //fieldOfView 相机的值
        roamingViewCamera.fieldOfView = arg0 * rota + 20f;

        EventDispatcher.TriggerEvent(MyEventType.ChangeAngleView);

    }

    private void HeightDownClick()
    {
        Debug.Log("减少高度");
        // float.Parse throws if the field holds non-numeric text. The lower bound is 0.1; for
        // example, 0.15 gives 0.05, which is not above 0.1, so the text becomes "0.1".
        float num = float.Parse(hightInputField.text) - 0.1f;
        if (num>0.1f)
        {
            hightInputField.text = (float.Parse(hightInputField.text) - 0.1f).ToString();
        }
        else
        {
            hightInputField.text = "0.1";
        }
    }

    private void HeightUpClick()
    { 
        Debug.Log("增加高度");
        float num = float.Parse(hightInputField.text) + 0.1f;

        // The upper bound is height+0.1. Assigning the text raises onValueChanged, which runs
        // HightInputChanged.
        if (num<height + 0.1f)
        {
            hightInputField.text = (float.Parse(hightInputField.text) + 0.1f).ToString();
        }
        else
        {
            hightInputField.text = (height + 0.1f).ToString();
        }

        
    }

    private void HightInputChanged(string arg0)
    {
        Debug.Log("输入高度" + arg0);

        // An empty field, as happens mid-edit, is ignored, so the camera keeps its last height.
        if (string.IsNullOrEmpty(arg0))
        {
            return;
        }

        // For example, a 3.0 m floor gives height 2.8 and a cap of 2.9, so typing 3.5 rewrites
        // both the text and arg0 to 2.9.
        if (float.Parse(arg0)>height+0.1f)
        {
            Debug.Log("超过房屋的高度");
            
            hightInputField.text = (height + 0.1f).ToString();
            arg0 = (height + 0.1f).ToString();
        }
        
        // This is the inverse of RoofSliderChanged's mapping: 2.9 gives (2.9-0.1)/2.8 = 1, and 0.1
        // gives 0.
        roofSlider.value =(float.Parse(arg0) - 0.1f) /height;
        heightSlider.value = (float.Parse(arg0) - 0.1f) / height;
       
        Camera camera = CameraControl.Instance.GetCamera(CameraView.RoamingView);
        // The height is applied in the camera's local space, relative to its parent.
        camera.transform.localPosition = new Vector3(0, float.Parse(arg0), 0f);
    }
    // 相机的高度描述
    private void RoofSliderChanged(float arg0)
    {
        Debug.Log("改变相机的高度");

        heightSlider.value = arg0;

        // The text is left alone while the field has focus, so the user's typing is not
        // overwritten.
        if (!hightInputField.isFocused)
        {
            hightInputField.text = (arg0 * height+0.1f).ToString();
        }
    }

    public override void Show(System.Action callback = null)
    { 
        // The cap is recomputed on every Show, because the floor height can change between
        // showings.
        height = HousePlanHelper.FloorHeight - 0.2f;

        roofHeight.text = HousePlanHelper.FloorHeight.ToString() + "m";

        // Re-syncs the text to the new height at the slider's current position. For example,
        // slider 0.5 with height 2.8 gives 1.5.
        RoofSliderChanged(roofSlider.value);

        base.Show(callback);
    }
    
}
