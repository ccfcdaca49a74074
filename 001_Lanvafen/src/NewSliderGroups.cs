/*
 * Pairs a Unity Slider with an InputField, optional plus and minus buttons and a drag strip, so a
 * float can be changed by sliding, typing, clicking or dragging sideways. InitComponent connects
 * whichever children exist. It runs from Awake, or earlier from the InitValue setter. When a
 * slider exists, changes go through it, and its listener rewrites the input text and raises
 * onValueChanged; without one, the input text alone holds the value. Limits set before the slider
 * is found are kept with their flags and applied in InitComponent. Typing, ending a drag, and
 * releasing the mouse over a moved slider report a committed value through endValue.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NewSliderGroups : MonoBehaviour
{
    /// <summary>
    /// 初试值设置
    /// </summary>
    public float InitValue
    {
        // May run before Awake, which waits until the group is first active (a panel hidden
        // before its children woke, as MatEditView's Advanced), so it finds the components itself,
        // inactive ones included, when the slider is not cached yet.
        set
        {
            initValue = value;
            if (!slider)
            {
                slider = GetComponentInChildren<Slider>(true);
                input = GetComponentInChildren<InputField>(true);
                InitComponent();
            }
            if (slider)
            {
                slider.value = initValue;
            }

            // Without a slider, the text is the only display and is written here; with one, the
            // slider's listener has already updated it.
            if (input && !slider)
            {
                input.text = initValue.ToString();
            }
        }
    }

    /// <summary>
    /// 最小值设置
    /// </summary>
    public float MinValue
    {
        set
        {
            // The flag lets InitComponent and SetMaxAndMin tell an unset limit from a limit of 0.
            isSetMin = true;
            minValue = value;
            if (slider)
            {
                slider.minValue = minValue;
            }
        }
    }

    /// <summary>
    /// 最大值
    /// </summary>
    public float MaxValue
    {
        set
        {
            isSetMax = true;
            maxValue = value;
            if (slider)
            {
                slider.maxValue = maxValue;
            }
        }
    }

    /// <summary>
    /// 点击或拖动改变数值大小倍数变化
    /// </summary>
    public float Multiples
    {
        set
        {
            // Zero, the default, makes plus and minus step by the last decimal place shown in the
            // input instead of by a fixed amount.
            multiples = value;
        }
    }

    /// <summary>
    /// 显示位数设置
    /// </summary>
    public string Format
    {
        set
        {
            // Format string used when the slider listener writes the text; ChangComponent
            // overwrites it on every step.
            format = value;
        }
    }

    public float Value
    {
        // Reads the slider directly, so it requires a slider child.
        get { return slider.value; }
    }

    /// <summary>
    /// 改变数值
    /// </summary>
    public void SetValue(float value)
    {
        // Goes through the slider when present, so its listener updates the text and raises
        // onValueChanged.
        if (slider)
        {
            slider.value = value;
        }

        if (input && !slider)
        {
            input.text = value.ToString();
        }
    }

    public void SetRanges(float minValue, float maxValue)
    {
        // Writes the slider range only and leaves isSetMin and isSetMax alone, so SetMaxAndMin
        // keeps clamping typed and stepped values to the MinValue and MaxValue limits.
        slider.minValue = minValue;
        slider.maxValue = maxValue;
    }

    private Slider slider;
    
    private InputField input;

    private Button plus;

    private Button minus;

    private Image doubleArrowMask;

    private Transform doubleArrow;

    /// <summary>
    /// 显示位数
    /// </summary>
    private string format;

    /// <summary>
    /// 初始值
    /// </summary>
    private float initValue;

    /// <summary>
    /// 最小值
    /// </summary>
    private float minValue;

    /// <summary>
    /// 最小值bool
    /// </summary>
    private bool isSetMin;
    
    /// <summary>
    /// 最大值
    /// </summary>
    private float maxValue;

    /// <summary>
    /// 最大值bool
    /// </summary>
    private bool isSetMax;

    /// <summary>
    /// 倍数变化设置
    /// </summary>
    private float multiples;

    /// <summary>
    /// 点击调用
    /// </summary>
    public Action<float> onValueChanged;

    public Action<float> endValue;

    /// <summary>
    /// True from the first drag event until drag end or a click; hover enter and exit leave the
    /// arrow alone while it is set.
    /// </summary>
    private bool isDraging;

    /// <summary>
    /// Pointer x from the previous drag event; 0 counts as not yet recorded.
    /// </summary>
    private float oldMouseX;

    /// <summary>
    /// Reused target position for the arrow in Update.
    /// </summary>
    private Vector3 world;

    /// <summary>
    /// 是否拖动Slider
    /// </summary>
    private bool isDrugSlider;

    /// <summary>
    /// Last value seen by SliderOnValueChange; a new, different value marks the slider as moved for
    /// the mouse-up check in Update.
    /// </summary>
    private float oldSliderValue;

    /// <summary>
    /// 是否点击到Slider
    /// </summary>
    private bool isClickSlider;

    /// <summary>
    /// Runs InitComponent again even if the InitValue setter already did; the listener removal
    /// there keeps one handler of each kind.
    /// </summary>
    void Awake()
    {
        // Without the true argument only active children are found.
        slider = GetComponentInChildren<Slider>();
        input = GetComponentInChildren<InputField>();
        InitComponent();
    }

    /// <summary>
    /// 初始化UI
    /// </summary>
    private void InitComponent()
    {
        // Each optional part is looked up by direct child name, and a missing one is skipped.
        var transPlus = transform.Find("Plus");
        var tranMinus = transform.Find("Minus");
        var tranDoubleArrassMask = transform.Find("DoubleArrowMask");
        doubleArrow = transform.Find("DoubleArrow");
        var transUnit = transform.Find("Unit");
        if (doubleArrow)
        {
            doubleArrow.gameObject.SetActive(false);//默认关闭
        }
        if (slider)
        {
            // Whole numbers are off so that fractional steps such as 0.01 are not rounded away.
            slider.wholeNumbers = false;
            // All listeners are removed before adding, so repeated setup leaves exactly one
            // handler.
            slider.onValueChanged.RemoveAllListeners();
            slider.onValueChanged.AddListener(SliderOnValueChange);
        }
        if (input)
        {
            input.onEndEdit.RemoveAllListeners();
            input.onEndEdit.AddListener(InputonEndEdit);
            // UIClickListener handlers are assigned with =, replacing any earlier one, so repeated
            // setup does not stack them.
            UIClickListener.Get(input.gameObject).OnDeselectHandler = InputOnDeselectHandler;
        }

        if (transPlus)
        {
            plus = transPlus.GetComponent<Button>();
            plus.onClick.RemoveListener(PlusHandler);
            plus.onClick.AddListener(PlusHandler);
        }
        if (tranMinus)
        {
            minus = tranMinus.GetComponent<Button>();
            minus.onClick.RemoveListener(MinusHandler);
            minus.onClick.AddListener(MinusHandler);
        }

        if (transUnit)
        {
            transUnit.GetComponent<Text>().text = ConfigHelper.Unit.Unit;
        }

        if (tranDoubleArrassMask)
        {
            doubleArrowMask = tranDoubleArrassMask.GetComponent<Image>();
            UIClickListener.Get(doubleArrowMask.gameObject).MouseEnterHandler = DoubleArrowOnPointerEnter;//鼠标移动到图片上时显示箭头
            UIClickListener.Get(doubleArrowMask.gameObject).MouseExitHandler = DoubleArrowOnPointerExit;//鼠标移开图片时不显示箭头
            UIClickListener.Get(doubleArrowMask.gameObject).OnDragHandler = DoubleArrowOnBeginDrag;//开始拖动
            UIClickListener.Get(doubleArrowMask.gameObject).OnEndDragDragHandler = DoubleArrowOnEndDragDrag;//拖动结束
            UIClickListener.Get(doubleArrowMask.gameObject).ClickHandler = DoubleArrowOnClick;//点击时切换为显示数值的Input
         
        }

        if (slider)
        {
            // Pending values from InitValue, MinValue and MaxValue are applied now that the slider
            // is known; limits never set leave the slider's own range.
            slider.value = initValue;
            if (isSetMin)
            {
            slider.minValue = minValue;
            }
            if (isSetMax)
            {
                slider.maxValue = maxValue;
            }
        }

        if (input && !slider)
        {
            input.text = initValue.ToString();
        }
        
    }

    private void SliderOnValueChange(float value)
    {
        // A value different from the last one marks the slider as moved, and Update turns that
        // into an endValue call on mouse release over the slider.
        if (oldSliderValue != value)
        {
            isDrugSlider = true;
        }

        oldSliderValue = value;
        if (input)
        {
            // ChangComponent sets format before changing the slider, so stepped values show the
            // step's decimal places.
            input.text = slider.value.ToString(format);
        }

        if (onValueChanged == null)
        {
            return;
        }
        onValueChanged(slider.value);
    }

    private void InputonEndEdit(string value)
    {
        float result;
        // A failed parse leaves result at 0, which is then clamped; for example, "abc" with
        // MinValue 5 becomes 5.
        float.TryParse(value, out result);
        result = SetMaxAndMin(result);
        input.text = result.ToString();
        // Writing slider.value triggers SliderOnValueChange when the value changes, which rewrites
        // the text with format and raises onValueChanged before endValue runs.
        if (slider)
        {
            slider.value = result;
        }
        if (endValue == null)
        {
            return;
        }
        endValue(result);
    }

    /// <summary>
    /// 设置Input数值以及设置是否超过最大最小值
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    private float SetMaxAndMin(float result)
    {
        // Clamps only against limits that were set. With only MaxValue 10, 15 becomes 10 and -3
        // stays -3; with neither set, the value comes back unchanged.
        if (isSetMax && isSetMin)
        {
            result = Mathf.Clamp(result, minValue, maxValue);
        }
        else if (isSetMax && !isSetMin)
        {
            if (result > maxValue)
            {
                result = maxValue;
            }
        }
        else if (!isSetMax && isSetMin)
        {
            if (result < minValue)
            {
                result = minValue;
            }
        }
        return result;
    }

    private void DoubleArrowOnPointerEnter(GameObject obj)
    {
        // Hovering shows the arrow only when no drag is running, so a drag that leaves the strip
        // keeps it visible.
        if (!isDraging)
        {
            if (!doubleArrow.gameObject.activeSelf)
            {
                doubleArrow.gameObject.SetActive(true);
            }
        }
    }

    private void DoubleArrowOnPointerExit(GameObject obj)
    {
        if (!isDraging)
        {
            if (doubleArrow.gameObject.activeSelf)
            {
                doubleArrow.gameObject.SetActive(false);
            }
        }
        
    }

    /// <summary>
    /// Registered as the drag handler, so it runs on every drag event, not only the first. Each
    /// event compares pointer x with the previous one and steps once up or down whatever the
    /// distance; an event with no recorded x only records it.
    /// </summary>
    private void DoubleArrowOnBeginDrag(GameObject obj)
    {
        isDraging = true;
        if (!doubleArrow.gameObject.activeSelf)
        {
            doubleArrow.gameObject.SetActive(true);
        }
        if (oldMouseX == 0)
        {
            oldMouseX = Input.mousePosition.x;
            return;
        }
        if (Input.mousePosition.x > oldMouseX)
        {
            PlusHandler();
        }
        else if(Input.mousePosition.x < oldMouseX)
        {
            MinusHandler();
        }
        oldMouseX = Input.mousePosition.x;
    }

    private void DoubleArrowOnEndDragDrag(GameObject obj)
    {
        isDraging = false;
        if (doubleArrow.gameObject.activeSelf)
        {
            doubleArrow.gameObject.SetActive(false);
        }

        if (endValue == null)
        {
            return;
        }
        // Reports the value shown in the input once dragging stops; float.Parse throws if the text
        // is not a number.
        endValue(float.Parse(input.text));
    }

    private void DoubleArrowOnClick(GameObject obj)
    {
        isDraging = false;
        if (doubleArrow.gameObject.activeSelf)
        {
            doubleArrow.gameObject.SetActive(false);
        }

        // Hiding the mask and selecting the input switches from drag mode to typing;
        // InputOnDeselectHandler brings the mask back when the input loses focus.
        doubleArrowMask.gameObject.SetActive(false);
        input.Select();
    }

    private void InputOnDeselectHandler(GameObject obj)
    {
        doubleArrowMask.gameObject.SetActive(true);
    }

    private void PlusHandler()
    {
        // The step is one unit in the last decimal place of the current text: "3.25" has 2 digits
        // after the dot, giving 1 / 10^2 = 0.01, and text without a dot steps by 1. A nonzero
        // multiples replaces this step.
        var str = input.text;
        float result = 1;
        if (str.Contains("."))
        {
            var length = str.Length - str.IndexOf('.') - 1;
            result = (float) (1/ Math.Pow(10, length));//小数位数与输入框同步
        }
        if (multiples != 0)
        {
            ChangComponent(multiples);
        }
        else
        {
            ChangComponent(result);
        }
        
    }

    private void MinusHandler()
    {
        // Mirrors PlusHandler with a negated step.
        var str = input.text;
        float result = 1;
        if (str.Contains("."))
        {
            var length = str.Length - str.IndexOf('.') - 1;
            result = (float) (1.0/Math.Pow(10, length));//小数位数与输入框同步
        }
        if (multiples != 0)
        {
            ChangComponent(-multiples);
        }
        else
        {
            ChangComponent(-result);
        }
    }

    private void ChangComponent(float num)
    {
        // format is derived from the step and set first, so SliderOnValueChange, triggered by the
        // slider write below, formats with the step's decimals.
        format = GetFormat(num.ToString());
        if (slider)
        {
            // The Slider clamps the sum to its own range; the text is then overwritten with the
            // SetMaxAndMin result in default float formatting.
            slider.value += num;
            input.text = SetMaxAndMin(slider.value).ToString();
            if (onValueChanged != null)
            {
                onValueChanged(slider.value);
            }
        }
        if (input && !slider)
        {
            // Without a slider, the text itself is incremented, formatted, parsed again and
            // clamped, so it must hold a number.
            input.text = (float.Parse(input.text)+num).ToString(format);
            input.text = SetMaxAndMin(float.Parse(input.text)).ToString();
            if (onValueChanged != null)
            {
                onValueChanged(float.Parse(input.text));
            }
        }
    }

    private string GetFormat(string num)
    {
        // Counts the digits after the dot: "0.01" has length 4 and the dot at 1, giving 2 and
        // "F2". Without a dot, IndexOf returns -1, so the count is the whole length; for example,
        // "1" gives "F1". Counts above 3 return null, which float.ToString treats as general
        // format.
        switch (num.Length - num.IndexOf('.') - 1)
        {
            case 0:
                return "F0";
            case 1:
                return "F1";
            case 2:
                return "F2";
            case 3:
                return "F3";
            default:
                return null;
        }
    }

    //移动箭头跟着移动位置
    void Update()
    {
        // Requires a DoubleArrow child. While shown, the arrow follows the pointer: the pointer is
        // converted to world space at the arrow's own screen depth so x and y land on its plane,
        // and the arrow keeps its z.
        if (doubleArrow.gameObject.activeSelf)
        {//鼠标拖动改变值时箭头跟随鼠标移动
            var sp = Singleton<UIManager>.Instance.uiCamera.WorldToScreenPoint(doubleArrow.transform.position); //取得物体世界坐标点映射到屏幕上的坐标
            Vector3 vec = Input.mousePosition;
            vec.z = sp.z;
            world.x = (Singleton<UIManager>.Instance.uiCamera.ScreenToWorldPoint(vec)).x;
            world.y = (Singleton<UIManager>.Instance.uiCamera.ScreenToWorldPoint(vec)).y;
            world.z = doubleArrow.transform.position.z;
            doubleArrow.transform.position = world;
        }

        if (slider != null)
        {
            // Refreshed every frame so the release check below knows whether the pointer is over
            // the slider; IsHitUI's first callback sets the flag and the second clears it.
            UIUtility.IsHitUI(slider.transform, () =>
            {
                isClickSlider = true;
            }, () =>
            {
                isClickSlider = false;
            });
        }

        if (Input.GetMouseButtonUp(0))
        {
            // If the slider moved and the release happens over it, both flags reset and endValue
            // gets the input's value; a release elsewhere keeps the moved flag for a later
            // release.
            if (isDrugSlider)
            {
                if (isClickSlider)
                {
                    isClickSlider = false;
                    isDrugSlider = false;
                    if (endValue == null)
                    {
                        return;
                    }
                    endValue(float.Parse(input.text));
                }
            }
        }
    }

}
