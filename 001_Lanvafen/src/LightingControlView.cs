/*
 * Light-editing panel whose controls write straight into the shared Lighting model; after each
 * change it raises OnLightingBehaviour with that model. WhenStart first makes sure a model exists,
 * because every listener it wires reads lighting. InitSlider pairs each slider with an input field
 * so that dragging and typing stay in sync. A color button opens a palette image that a left mouse
 * release can close again, and Visible fades the panel in and out.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class LightingControlView : ViewPresenter
{
    [HideInInspector] public Lighting lighting;
    private Tweener tweener;

    public InputField nameField;
    public Toggle powerSwitch;
    public Toggle pointToggle;
    public Toggle spotToggle;
    public Slider intensitySlider;
    public InputField intensityValue;
    public Slider rangeSlider;
    public InputField rangeValue;
    public Slider angleSlider;
    public InputField angleValue;
    public CanvasGroup angleGroup;
    public PaletteSubView palette;
    public Button colorBtn;
    Transform colorShowObj;//当前打开的调色板
    RectTransform Viewport;

    public event ObjectBehaviour<Lighting> OnLightingBehaviour;

    protected override void WhenStart()
    {
        // Without a model the listeners below would dereference null, so a default white Lighting
        // is loaded through the controller's PassValue, which reads only index 4.
        if (lighting == null)
        {
            Singleton<UIManager>.Instance.GetController(UIType.LightingControlView).PassValue(new object[]
                {null, null, null, null, new Lighting {Color = (IColor) Color.white}});
        }

        colorShowObj = transform.Find("Properties/Palette/Image");
        // Viewport is the grandparent; it is widened to 460 while the palette is open and reset to
        // zero when it closes.
        Viewport = transform.parent.parent as RectTransform;
        colorBtn.onClick.AddListener(ObjShowFlowt);
        // Only the toggle being turned on reacts, so switching type runs one handler rather than
        // two.
        pointToggle.onValueChanged.AddListener(delegate(bool isOn)
        {
            if (isOn)
            {
                angleGroup.DOFade(0.3f, 0.5f).Play();
                angleGroup.interactable = false;
                lighting.Type = 0;
                BehaviourHandle();
            }
        });

        spotToggle.onValueChanged.AddListener(delegate(bool isOn)
        {
            if (isOn)
            {
                angleGroup.DOFade(1f, 0.5f).Play();
                angleGroup.interactable = true;
                lighting.Type = 1;
                BehaviourHandle();
            }
        });

        powerSwitch.onValueChanged.AddListener(delegate(bool isOn)
        {
            if (isOn)
            {
                powerSwitch.GetComponentInChildren<Text>().text = "开灯";
            }
            else
            {
                powerSwitch.GetComponentInChildren<Text>().text = "关灯";
            }

            // The label updates on every change, but the model and the event change only when the
            // value differs, so setting isOn to the model's own value (as ModifyLigthHandle does)
            // raises no behaviour.
            if (lighting.Power != isOn)
            {
                lighting.Power = isOn;
                BehaviourHandle();
            }
        });

        InitSlider(intensitySlider, intensityValue, result => { lighting.Intensity = result; });
        InitSlider(rangeSlider, rangeValue, result => { lighting.Range = result; });
        InitSlider(angleSlider, angleValue, result => { lighting.Angle = result; });

        palette.OnValueChange += color =>
        {
            lighting.Color = (IColor) color;
            BehaviourHandle();
        };
        // Listens for ModifyLighting; only type 3 is handled, and it resyncs the switch from the
        // model.
        EventDispatcher.AddListener<string, int>(MyEventType.ModifyLighting, ModifyLigthHandle);
        base.WhenStart();
    }

    /// <summary>
    /// 现实调色板
    /// </summary>
    void ObjShowFlowt()
    {
        if (colorShowObj)
        {
            // The palette and the wider viewport appear after a 0.02 s delay run through a
            // coroutine.
            StartCoroutine(DelayToInvoke.DelayToInvokeDo(
                () =>
                {
                    Viewport.sizeDelta = new Vector2(460, 0);
                    colorShowObj.gameObject.SetActive(true);
                    Debug.Log("打开");
                }, 0.02f));
        }
    }
    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            if (colorShowObj && colorShowObj.gameObject.activeSelf)
            {
                // On a left mouse release while the palette is open, IsHitUI is given a callback
                // that hides the palette and collapses the viewport.
                UIUtility.IsHitUI(colorShowObj, null, () =>
                {
                    colorShowObj.gameObject.SetActive(false);
                    Viewport.sizeDelta=Vector2.zero;
                });
            }
        }
    }
    private void ModifyLigthHandle(string id, int type)
    {
        if (type == 3)
        {
            powerSwitch.isOn = lighting.Power;
        }
    }

    /// <summary>
    /// Two-way binding: a slider change updates the field's text (unless the user is typing in it),
    /// stores the value through the callback and raises the behaviour; a field edit pushes the
    /// parsed number into the slider.
    /// </summary>
    private void InitSlider(Slider slider, InputField inputField, System.Action<float> callback)
    {
        bool wholeNumbers = slider.wholeNumbers;
        slider.onValueChanged.AddListener(delegate(float value)
        {
            if (!inputField.isFocused)
            {
                // Whole-number sliders show no decimals and the others show one, so 2.36 appears
                // as 2.4.
                inputField.text = wholeNumbers ? slider.value.ToString("f0") : slider.value.ToString("0.0");
            }

            callback(value);
            BehaviourHandle();
        });
        inputField.onValueChanged.AddListener(delegate(string value)
        {
            float result;
            // Unparsable text parses to 0, so clearing the field moves the slider to 0, clamped
            // into its range.
            float.TryParse(value, out result);
            slider.value = result;
        });
        inputField.onEndEdit.AddListener(delegate(string value)
        {
            float result;
            float.TryParse(value, out result);
            slider.value = result;
            // After editing ends, the text is rewritten from the clamped number; typing 15 on a 0
            // to 10 slider leaves 10 in the field.
            result = Mathf.Clamp(result, slider.minValue, slider.maxValue);
            inputField.text = wholeNumbers ? result.ToString("f0") : result.ToString("0.0");
        });
    }

    private void BehaviourHandle()
    {
        // The event is invoked directly, so a listener must be attached before any control
        // changes.
        OnLightingBehaviour.Invoke(Behaviour.Light, lighting);
    }

    /// <summary>
    /// Flips the switch; its listener then updates the label, the model and the event.
    /// </summary>
    public void LightSwitch()
    {
        powerSwitch.isOn = !powerSwitch.isOn;
    }

    public void Visible(bool show)
    {
        // Kill(true) completes a pending hide, including its deactivation, before the next fade
        // starts.
        if (tweener != null)
            tweener.Kill(true);
        var group = GetComponent<CanvasGroup>();
        if (show)
        {
            gameObject.SetActive(true);
            tweener = group.DOFade(1, 0.5f).Play();
        }
        else
        {
            tweener = group.DOFade(0, 0.5f).OnComplete(delegate { gameObject.SetActive(false); }).Play();
        }
    }
}
