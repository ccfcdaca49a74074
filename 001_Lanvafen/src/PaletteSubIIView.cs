/*
 * A color picker that combines a hue/saturation plane, a brightness slider and a swatch button
 * that toggles the picker panel. Presses and drags on the plane's proxy rect set hue from x and
 * saturation from y. The slider sets brightness. Each change repaints the related graphics and
 * raises OnValueChange.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PaletteSubIIView : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    private RectTransform lastPress;
    private Button colorValue;
    private Slider brightnessSlider;
    public HSBColor color = Color.white;
    private PaletteHueSaturation hueSaturationGraphic;
    public Graphic brightnessGraphic;
    private RectTransform colorPlaneProxy;
    private RectTransform colorPicker;
    private float width, height;
    private Image pickerImage;
    private Transform hueSaturation;
    private PaletteBrightness paletteBrightness;
    /// <summary>
    /// Raised with the chosen color after each change.
    /// </summary>
    public event Action<Color> OnValueChange;

    /// <summary>
    /// Looks up child objects by fixed paths, so the prefab must keep these names. The swatch
    /// button toggles the picker panel.
    /// </summary>
    void Awake()
    {
        colorValue = transform.Find("ColorValue").GetComponent<Button>();
        hueSaturation = transform.Find("ColorPicker");
        colorValue.onClick.AddListener(() =>
        {
            hueSaturation.gameObject.SetActive(!hueSaturation.gameObject.activeSelf);
        });
        colorPlaneProxy = transform.Find("ColorPicker/HueSaturation/Proxy") as RectTransform;
        colorPicker = transform.Find("ColorPicker/HueSaturation/Picker") as RectTransform;
        pickerImage = colorPicker.GetComponent<Image>();
        hueSaturationGraphic = transform.Find("ColorPicker/HueSaturation").GetComponent<PaletteHueSaturation>();
        brightnessSlider = brightnessGraphic.transform.Find("Slider").GetComponent<Slider>();
        paletteBrightness = brightnessGraphic.GetComponent<PaletteBrightness>();
    }

    /// <summary>
    /// Seeds every control from a color and caches the plane's size for mapping. The slider is
    /// inverted, so value = 1 - brightness. The marker is placed at hue/359 of the width and
    /// saturation times the height; for example, hue 179.5 on a 200-wide plane gives x = 100.
    /// </summary>
    public void Init(HSBColor color)
    {
        this.color = color;
        hueSaturationGraphic.color = color;
        if (paletteBrightness)
        {
            brightnessGraphic.color = color;
        }

        brightnessSlider.value = 1 - color.Brightness;
        colorValue.targetGraphic.color = color;
        OnValueChange(color);
        RectTransform rect = hueSaturationGraphic.GetComponent<RectTransform>();
        width = rect.sizeDelta.x;
        height = rect.sizeDelta.y;
        colorPicker.anchoredPosition = new Vector2(color.Hue / 359f * width, color.Saturation * height);
    }

    void Start()
    {
        brightnessSlider.onValueChanged.AddListener((value) =>
        {
            color.Brightness = 1 - value;
            hueSaturationGraphic.color = color;
            ColorChanged();
        });
    }

    /// <summary>
    /// Only moves the marker when the press began on the proxy rect. The point is clamped to the
    /// width and height cached by Init.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        Vector2 localPoint;
        if (eventData.pointerEnter && lastPress && lastPress == colorPlaneProxy && RectTransformUtility.ScreenPointToLocalPointInRectangle(colorPlaneProxy, Input.mousePosition, eventData.enterEventCamera, out localPoint))
        {
            localPoint.x = Mathf.Clamp(localPoint.x, 0, width);
            localPoint.y = Mathf.Clamp(localPoint.y, 0, height);
            ColorPickerChanged(localPoint);
        }
    }

    /// <summary>
    /// Remembers which rect was pressed so later drags can check it, and applies the first point
    /// immediately.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.pointerEnter)
        {
            lastPress = eventData.pointerEnter.GetComponent<RectTransform>();

            Vector2 localPoint;

            if (lastPress == colorPlaneProxy && RectTransformUtility.ScreenPointToLocalPointInRectangle(colorPlaneProxy,Input.mousePosition, eventData.enterEventCamera, out localPoint))
            {
                ColorPickerChanged(localPoint);
            }
        }
    }

    /// <summary>
    /// Any left click outside the open picker panel closes it.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (hueSaturation.gameObject.activeInHierarchy && !UIUtility.IsHitUI(hueSaturation.GetComponent<RectTransform>(), null, null))
            {
                hueSaturation.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Maps a local point back to hue and saturation, the inverse of Init's placement. The
    /// brightness strip is recolored because its gradient depends on these two values.
    /// </summary>
    void ColorPickerChanged(Vector2 localPoint)
    {
        colorPicker.anchoredPosition = localPoint;
        color.Saturation = localPoint.y / height;
        color.Hue = localPoint.x / width * 359f;
        if (paletteBrightness)
        {
            brightnessGraphic.color = color;
        }
        ColorChanged();
    }


    void ColorChanged()
    {
        // The marker switches to white on dark colors and black on light ones so it stays visible.
        if (color.Brightness < 0.5f)
        {
            pickerImage.color = Color.white;
        }
        else
        {
            pickerImage.color = Color.black;
        }

        colorValue.targetGraphic.color = color;

        if (OnValueChange != null) OnValueChange(color);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        lastPress = null;
    }
}
