/*
 * Builds a property panel for the object passed to Open. Each public property found by reflection
 * that has a same-named child under SliderList is shown and stacked 90 units apart. A bool
 * property is bound to a toggle, and a property with UIRangeAttribute is bound to a slider and an
 * input field. Any change is forwarded to ViewHelper.Execute under the property name. The list and
 * scroll view are then resized to the count of shown items.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class OperationModelView : MonoBehaviour, IControlView
{
    public RectTransform scrollView;
    public Transform sliderList;
    private float sliderheight = 90;

    public void Close()
    {
        Destroy(gameObject);
    }

    public void Open(params object[] args)
    {
        sliderList = transform.Find("ScrollView/Viewport/Content/SliderList");
        scrollView = transform.Find("ScrollView").GetComponent<RectTransform>();
        // Open needs at least one argument; the first is the object to edit.
        FillSliderInfo(args[0]);
    }

    private void FillSliderInfo(object target)
    {
         
        //找到target上面的所有属性 通过反射
        PropertyInfo[] properties = target.GetType().GetProperties();
       int index = 0;
        foreach (var prop in properties)
        {
            //预先 list中找sliderItem 是否存在 找预制体是否存在 设置该slider属性 
           var   sliderItem=sliderList.Find(prop.Name);
            // Properties without a matching child are skipped and take no row.
            if (sliderItem == null)
            {
                continue;
            }
            //显示
            sliderItem.gameObject.SetActive(true);
            //移动sliderItem 的位置
            (sliderItem as RectTransform).anchoredPosition = new Vector2(0, -index * sliderheight);
            index++;
            //获取slider值
            object value = prop.GetValue(target, null);    
            // A bool value is bound to the row's toggle, and each toggle change is forwarded with
            // the new value.
            if (value is bool)
            {
                var toggle = sliderItem.GetComponentInChildren<Toggle>();

                toggle.isOn = (bool) value;
                toggle.onValueChanged.AddListener(delegate(bool isOn)
                {
                    ViewHelper.Execute(prop.Name,new object[]{ isOn});
                });
            }
            else
            {
                // A non-bool property without UIRangeAttribute is shown but left unbound.
                UIRangeAttribute rangeValue = (UIRangeAttribute) Attribute.GetCustomAttribute(prop, typeof (UIRangeAttribute));
                if (rangeValue != null)
                {
                    var Slider = sliderItem.GetComponentInChildren<Slider>();
                    var InputField = sliderItem.GetComponentInChildren<InputField>();
                    
                    // An int value makes the slider whole-number; any other value is unboxed as
                    // float.
                    Slider.wholeNumbers = value is int;
                    Slider.maxValue = rangeValue.Max;
                    Slider.minValue = rangeValue.Min;
                    if (Slider.wholeNumbers)
                    {
                        Slider.value = (int)value;
                    }
                    else
                    {
                        Slider.value = (float)value;
                    }
                    // The field shows the slider value times Unit.Factor in Unit.Format, while
                    // parsing divides by Factor again.
                    InputField.text = (Slider.value * ConfigHelper.Unit.Factor).ToString(ConfigHelper.Unit.Format);
                    InitSlider(Slider, InputField, delegate(float val)
                    {
                        ViewHelper.Execute(prop.Name, new object[] { val });

                    });

                }

            }

        }

        // index now equals the count of rows shown.
        SetSliderListHeight(index );

    }
    
    private void InitSlider(Slider slider,InputField inputField, Action<float> callback)
    {
        bool wholeNumbers=slider.wholeNumbers;

        slider.onValueChanged.AddListener((value) => {
            // The text is not overwritten while the user is typing in the field.
            if (inputField.isFocused == false)
            {
                inputField.text = wholeNumbers ? (slider.value * ConfigHelper.Unit.Factor).ToString(ConfigHelper.Unit.Format) : (slider.value * ConfigHelper.Unit.Factor).ToString(ConfigHelper.Unit.Format);
            }
            callback(value);
        });
        inputField.onValueChanged.AddListener((value) =>
        {
            float parseVal;
            // Unparseable text yields 0, which the slider then clamps into its range; setting the
            // slider also fires its callback.
            float.TryParse(value, out parseVal);
            slider.value =parseVal/ ConfigHelper.Unit.Factor;
        });
        // After editing, the value is converted back, applied, clamped to the slider range and
        // rewritten, so out-of-range entries snap to the limit.
        inputField.onEndEdit.AddListener((value) =>
        {
            float parseVal;
            float.TryParse(value, out parseVal);
            Debug.Log("result1:" + parseVal );

            parseVal = parseVal / ConfigHelper.Unit.Factor; Debug.Log("result2:" + parseVal);
            slider.value = parseVal; Debug.Log("result3:" + parseVal);
            parseVal = Mathf.Clamp(parseVal, slider.minValue, slider.maxValue); Debug.Log("result4:" + parseVal);

            inputField.text =wholeNumbers? (parseVal * ConfigHelper.Unit.Factor).ToString(ConfigHelper.Unit.Format) : (parseVal * ConfigHelper.Unit.Factor).ToString(ConfigHelper.Unit.Format);
        });
    
    }


    /// <summary>
    /// 改变滑动条高度
    /// </summary>
    /// <param name="height"></param>
    private void SetSliderListHeight(int height)
    {
        var rect = sliderList as RectTransform;
        // One extra row of height is added: 3 shown items give (3 + 1) * 90 = 360 for both the
        // list and the scroll view.
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, (height+1) * sliderheight);
        scrollView.sizeDelta = new Vector2(scrollView.sizeDelta.x, (height+1) * sliderheight);
    }

    public void Refresh()
    {
      
    }

   
}
