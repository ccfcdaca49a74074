/*
 * Provides a size panel with linked length, width and height sliders that resize the model through
 * ModelEditHelper. Awake finds the toggles and buttons, then ChangedModelSize builds the three
 * SliderGroups from ModelEditHelper's current dimensions converted to display values. Each slider
 * callback stores its own dimension and, when linked, scales the other dimensions by the same
 * ratio. It then calls StyleChangedModelSize. The ratios are measured against the sizes captured
 * when the sliders were built, not against later values.
 */
using UnityEngine;
using UnityEngine.UI;

public class PropertiesView : MonoBehaviour
{
    public Toggle constraint;
    public Button overBtn;
    public Button resetBtn;

    SliderGroup length, width, height;

    Toggle lengthToggle;
    Toggle widthToggle;
    Toggle heightToggle;
    private void Awake()
    {
        constraint = transform.Find("Constraint").GetComponent<Toggle>();
        overBtn = transform.Find("OverBtn").GetComponent<Button>();
        resetBtn = transform.Find("Reset").GetComponent<Button>();

        this.lengthToggle = transform.Find("Length/Check").GetComponent<Toggle>();
        this.widthToggle = transform.Find("Width/Check").GetComponent<Toggle>();
        this.heightToggle = transform.Find("Height/Check").GetComponent<Toggle>();

        constraint.onValueChanged.AddListener(ConstraintChanged);
        overBtn.onClick.AddListener(OverBtnClick);
        resetBtn.onClick.AddListener(ResetBtnClick);
        // The sliders are built only here, from the dimensions ModelEditHelper holds at this
        // moment.
        ChangedModelSize();
    }

    private void ChangedModelSize()
    {
        // The slider range runs from 0.05 to 20 times the unit factor.
        var min = 0.05f * ConfigHelper.Unit.Factor;
        var max = 20f * ConfigHelper.Unit.Factor;
        // The display value equals the stored value divided by Factor*0.01, and the callbacks
        // convert back with value*Factor/100. With Factor 10, a stored 1.5 shows as 15, and moving
        // the slider to 15 stores 1.5 again.
        var lengthTx = ModelEditHelper.length / (ConfigHelper.Unit.Factor * 0.01f);
        var widthTx = ModelEditHelper.width / (ConfigHelper.Unit.Factor * 0.01f);
        var heightTx = ModelEditHelper.height / (ConfigHelper.Unit.Factor * 0.01f);

        // Clicking any of the three slider areas only writes a log message.
        UIClickListener.Get(transform.Find("Width/Slider").gameObject).ClickHandler = (GameObject obj) =>
        {
            Debug.Log("设置摄像头啊。。。。");
        };
        UIClickListener.Get(transform.Find("Length/Slider").gameObject).ClickHandler = (GameObject obj) =>
        {
            Debug.Log("设置摄像头啊。。。。");
        };
        UIClickListener.Get(transform.Find("Height/Slider").gameObject).ClickHandler = (GameObject obj) =>
        {
            Debug.Log("设置摄像头啊。。。。");
        };

        // The length callback reads width and height, which exist only after all three groups have
        // been built.
        length = new SliderGroup(transform.Find("Length"), lengthTx, min, max, 0.01f, (value) =>
        {
            Debug.Log("长度拉伸");
            // Each component is the ratio to the starting display value. Length maps to x, height
            // to y and width to z.
            var scale = new Vector3(value / lengthTx, width.Value / widthTx, height.Value / heightTx);

            // Linking applies only when this axis's own check is on. For example, length moving
            // from 200 to 300 with width checked gives a ratio of 1.5, so the width slider moves
            // to widthTx*1.5 and the stored width follows.
            if (lengthToggle.isOn)
            {
                if (widthToggle.isOn)
                {
                    scale.z = value / lengthTx;
                    width.InitValue(widthTx * scale.z);
                    ModelEditHelper.width = widthTx * scale.z * ConfigHelper.Unit.Factor / 100f;
                }
                if (heightToggle.isOn)
                {
                    scale.y = value / lengthTx;
                    height.InitValue(heightTx * scale.y);
                    ModelEditHelper.height = heightTx * scale.y * ConfigHelper.Unit.Factor / 100f;
                }
            }
            ModelEditHelper.length = value * ConfigHelper.Unit.Factor / 100f;
            ModelEditHelper.StyleChangedModelSize();
        });
        width = new SliderGroup(transform.Find("Width"), widthTx, min, max, 0.01f, (value) =>
        {
            var scale = new Vector3(value / lengthTx, width.Value / widthTx, height.Value / heightTx);
            // This mirrors the length callback, with width as the driving axis.
            if (widthToggle.isOn)
            {
                if (lengthToggle.isOn)
                {
                    scale.x = value / widthTx;
                    length.InitValue(lengthTx * scale.x);
                    ModelEditHelper.length = lengthTx * scale.x * ConfigHelper.Unit.Factor / 100f;
                }
                if (heightToggle.isOn)
                {
                    scale.y = value / widthTx;
                    height.InitValue(heightTx * scale.y);
                    ModelEditHelper.height = heightTx * scale.y * ConfigHelper.Unit.Factor / 100f;
                }
            }
            ModelEditHelper.width = value * ConfigHelper.Unit.Factor / 100f;
            ModelEditHelper.StyleChangedModelSize();
        });
        height = new SliderGroup(transform.Find("Height"), heightTx, min, max, 0.01f, (value) =>
        {
            var scale = new Vector3(value / lengthTx, width.Value / widthTx, height.Value / heightTx);
            // This mirrors the length callback, with height as the driving axis.
            if (heightToggle.isOn)
            {
                if (lengthToggle.isOn)
                {
                    scale.x = value / heightTx;
                    length.InitValue(lengthTx * scale.x);
                    ModelEditHelper.length = lengthTx * scale.x * ConfigHelper.Unit.Factor / 100f;
                }
                if (widthToggle.isOn)
                {
                    scale.z = value / heightTx;
                    width.InitValue(widthTx * scale.z);
                    ModelEditHelper.width = widthTx * scale.z * ConfigHelper.Unit.Factor / 100f;
                }
            }
            ModelEditHelper.height = value * ConfigHelper.Unit.Factor / 100f;
            ModelEditHelper.StyleChangedModelSize();
        });

    }

    /// <summary>
    /// Reset, done and constraint only write log messages. The constraint toggle does not affect
    /// the per-axis linking above.
    /// </summary>
    private void ResetBtnClick()
    {
        Debug.Log("重置。。。。");
    }

    private void OverBtnClick()
    {
        Debug.Log("完成");
    }

    private void ConstraintChanged(bool arg0)
    {
        Debug.Log("约束比例");
    }

    void Update()
    {

    }
}
