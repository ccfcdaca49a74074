/*
 * Keeps a slider, its text field and optional Plus/Minus buttons in step for one numeric setting.
 * One of three constructors wires everything: one float constructor scales values into display
 * units, the other uses them as given, and the int one works in whole numbers. Slider changes push
 * the formatted text to the field and call the owner's callback. Field edits are parsed, clamped
 * and written back into the slider, which then runs that same path. InitValue sets a value without
 * calling back, SetValue does call back, and Value and SetRanges convert through the same factor.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wraps a Slider, an InputField and optional Plus/Minus buttons under one transform so all of them
/// show the same value. Callbacks receive the value in the caller's base unit, while the slider
/// holds it scaled by unitFactor. The group is made on a hidden target too (the paving panel's
/// groove sliders are built while their panel is closed), so its slider and field are found there.
/// </summary>
public class SliderGroup
{
    Slider slider;
    InputField input;
    Button plus;
    Button minus;

    /// <summary>
    /// Set only while InitValue runs, so the slider listener skips the callback for values pushed
    /// in by code.
    /// </summary>
    bool reInit;
    /// <summary>
    /// Numeric format for the field. The scaled constructor takes it from the unit config and the
    /// unscaled one fixes it to two decimals. The int constructor leaves it unset and formats with
    /// plain ToString.
    /// </summary>
    string format;
    /// <summary>
    /// Multiplier from base units to what the slider holds. It stays 1 unless the scaled
    /// constructor sets it, so the other constructors and the int methods pass values through
    /// unchanged.
    /// </summary>
    float unitFactor = 1;

    /// <summary>
    /// 长度角度公共这三个方法
    /// </summary>
    /// <param name="target"></param>
    /// <param name="OnValueChanged"></param>
    /// 
    public SliderGroup(Transform target, float initValue, float minValue, float maxValue ,float multiples, Action<float> onValueChanged)
    {
        // With a unit factor of 1000 and multiples 1, a base value of 0.5 is held and shown as
        // 500. Every bound and step below is scaled the same way.
        unitFactor = ConfigHelper.Unit.Factor * multiples;
        format = ConfigHelper.Unit.Format;

        slider = target.GetComponentInChildren<Slider>(true);
        input = target.GetComponentInChildren<InputField>(true);

        slider.wholeNumbers = false;
        input.contentType = InputField.ContentType.DecimalNumber;

        // Clears listeners left by any earlier group built on the same slider, so an old callback
        // does not fire beside the new one.
        slider.onValueChanged.RemoveAllListeners();

        Transform plusTrans = target.Find("Plus");
        Transform minusTrans = target.Find("Minus");
        //加号或减号为null
        if (plusTrans)
        {
            plus = plusTrans.GetComponent<Button>();
            plus.onClick.RemoveAllListeners();
            plus.onClick.AddListener(delegate {
                // Steps by 0.001 base units, which the factor turns into slider units. Setting the
                // value also raises the slider listener, which reports it. The slider clamps at
                // its bounds, so a press at the maximum changes nothing.
                slider.value += 0.001f * unitFactor;
                input.text = slider.value.ToString(format);
            });
        }
        if (minusTrans)
        {
            minus = minusTrans.GetComponent<Button>();
            minus.onClick.RemoveAllListeners();
            minus.onClick.AddListener(delegate {
                slider.value -= 0.001f * unitFactor;
                input.text = slider.value.ToString(format);
            });
        }

        Transform unitTrans = target.Find("Unit");
        if (unitTrans)
        {
            unitTrans.GetComponent<Text>().text = ConfigHelper.Unit.Unit;
        }

        // Range is set before the value so the start value is clamped against the right bounds.
        // The listener is attached only afterwards, so this start value never reaches the
        // callback.
        slider.minValue = minValue * unitFactor;
        slider.maxValue = maxValue * unitFactor;
        slider.value = initValue * unitFactor;
        
        //赋值
        input.text = slider.value.ToString(format);

        slider.onValueChanged.AddListener(delegate (float value) {
            if (!reInit)
            {
                input.text = slider.value.ToString(format);
                // Divides back out so the owner always receives base units; 500 shown with factor
                // 1000 reports 0.5.
                onValueChanged(slider.value / unitFactor);
            }
        });

        input.onEndEdit.AddListener(delegate (string value) {
            // Text that fails to parse leaves 0, which the clamp then lifts to the minimum.
            float.TryParse(value, out float tmpValue);

            tmpValue = Mathf.Clamp(tmpValue, slider.minValue, slider.maxValue);

            // Assigning an unchanged value does not raise the slider's event. The field is
            // therefore refreshed here to replace the typed text, e.g. an out-of-range entry
            // clamped back to the current value.
            if (Mathf.Approximately(slider.value, tmpValue))
            {
                input.text = slider.value.ToString(format);
            }
            
            slider.value = tmpValue;
        });
    }

    /// <summary>
    /// 不用乘以数值的SliderGroup
    /// </summary>
    /// <param name="target"></param>
    /// <param name="initValue"></param>
    /// <param name="minValue"></param>
    /// <param name="maxValue"></param>
    /// <param name="onValueChanged"></param>
    public SliderGroup(Transform target, float initValue, float minValue, float maxValue, Action<float> onValueChanged)
    {
        // No unit factor here: values reach the slider as given, and Plus/Minus step by 0.01.
        format = "F2";

        slider = target.GetComponentInChildren<Slider>(true);
        input = target.GetComponentInChildren<InputField>(true);

        slider.wholeNumbers = false;
        input.contentType = InputField.ContentType.DecimalNumber;

        slider.onValueChanged.RemoveAllListeners();

        Transform plusTrans = target.Find("Plus");
        Transform minusTrans = target.Find("Minus");
        //加号或减号为null
        if (plusTrans)
        {
            plus = plusTrans.GetComponent<Button>();
            plus.onClick.RemoveAllListeners();
            plus.onClick.AddListener(delegate {
                slider.value += 0.01f;
                input.text = slider.value.ToString(format);
            });
        }
        if (minusTrans)
        {
            minus = minusTrans.GetComponent<Button>();
            minus.onClick.RemoveAllListeners();
            minus.onClick.AddListener(delegate {
                slider.value -= 0.01f;
                input.text = slider.value.ToString(format);
            });
        }

        slider.minValue = minValue;
        slider.maxValue = maxValue;
        slider.value = initValue;
        //赋值
        input.text = slider.value.ToString(format);

        slider.onValueChanged.AddListener(delegate (float value) {
            if (!reInit)
            {
                input.text = slider.value.ToString(format);
                onValueChanged(slider.value);
            }
        });

        input.onEndEdit.AddListener(delegate (string value) {
            float.TryParse(value, out float tmpValue);

            tmpValue = Mathf.Clamp(tmpValue, slider.minValue, slider.maxValue);

            if (Mathf.Approximately(slider.value, tmpValue))
            {
                input.text = slider.value.ToString(format);
            }

            slider.value = tmpValue;
        });
    }

    /// <summary>
    /// 使用于敷砖
    /// </summary>
    /// <param name="target"></param>
    /// <param name="OnValueChanged"></param>
    public SliderGroup(Transform target, int initValue, int minValue, int maxValue, Action<int> onValueChanged)
    {
        slider = target.GetComponentInChildren<Slider>(true);
        input = target.GetComponentInChildren<InputField>(true);

        // Whole numbers make the slider round every assignment, so the int cast in the listener
        // below is exact.
        slider.wholeNumbers = true;
        input.contentType = InputField.ContentType.IntegerNumber;

        Transform plusTrans = target.Find("Plus");
        Transform minusTrans = target.Find("Minus");
        //加号或减号为null
        if (plusTrans)
        {
            plus = plusTrans.GetComponent<Button>();

            plus.onClick.RemoveAllListeners();
            plus.onClick.AddListener(delegate {
                slider.value += 1;
                input.text = slider.value.ToString();
            });
        }
        if (minusTrans)
        {
            minus = minusTrans.GetComponent<Button>();

            minus.onClick.RemoveAllListeners();
            minus.onClick.AddListener(delegate {
                slider.value -= 1;
                input.text = slider.value.ToString();
            });
        }

        slider.minValue = minValue;
        slider.maxValue = maxValue;
        slider.value = initValue;
        //赋值
        input.text = slider.value.ToString();

        slider.onValueChanged.AddListener(delegate (float value) {
            if (reInit == false)
            {
                input.text = slider.value.ToString();

                onValueChanged((int)slider.value);
            }
        });

        input.onEndEdit.AddListener(delegate (string value) {
            int tmpValue;
            int.TryParse(value, out tmpValue);

            // Parsed input is clamped to the slider's whole-number range; unparsable text becomes
            // 0 and then the minimum.
            tmpValue = Mathf.Clamp(tmpValue, (int)slider.minValue, (int)slider.maxValue);

            if (Mathf.Approximately(slider.value, tmpValue))
            {
                input.text = slider.value.ToString();
            }

            slider.value = tmpValue;
        });
    }

    /// <summary>
    /// Moves the slider without notifying the owner, for loading a value from the model. The field
    /// is still updated.
    /// </summary>
    public void InitValue(float value)
    {
        reInit = true;
        slider.value = value * unitFactor;
        input.text = slider.value.ToString(format);
        reInit = false;
    }

    /// <summary>
    /// Current value in base units, converted back through the factor.
    /// </summary>
    public float Value
    {
        get
        {
            return slider.value / unitFactor;
        }
    }

    /// <summary>
    /// Unlike InitValue this leaves reInit clear, so the slider listener reports the value to the
    /// owner if it changed.
    /// </summary>
    public void SetValue(float value)
    {
        slider.value = value * unitFactor;
        input.text = slider.value.ToString(format);
    }

    /// <summary>
    /// Bounds are given in base units and scaled like the constructor's.
    /// </summary>
    public void SetRanges(float minValue, float maxValue)
    {
        slider.minValue = minValue * unitFactor;
        slider.maxValue = maxValue * unitFactor;
    }

    /// <summary>
    /// Integer counterpart of InitValue; no factor is applied.
    /// </summary>
    public void InitValue(int value)
    {
        reInit = true;
        slider.value = value;
        input.text = slider.value.ToString();
        reInit = false;
    }

    /// <summary>
    /// Integer counterpart of SetValue; the callback fires if the value changes.
    /// </summary>
    public void SetValue(int value)
    {
        slider.value = value;
        input.text = slider.value.ToString();
    }
}
