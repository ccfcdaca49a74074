/*
 * Drives a colour picker panel in which a hue/saturation plane, a brightness slider, a hex input
 * and an RGB label all edit one shared HSBColor and stay in sync. Awake looks up child objects by
 * fixed paths. Start reads the plane size and wires the slider and hex listeners, and the pointer
 * handlers map presses and drags on the plane to hue and saturation. Every edit path ends in
 * ColorChanged, which refreshes the preview, texts and contrast colours and raises OnValueChange.
 * InitByColor sets a colour from code and needs Start to have run, since before that the plane
 * size is zero and the picker lands at the origin.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// 画板子控件
/// </summary>
public class PaletteSubView : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
	/// <summary>
	/// Holds the object under the pointer at press time; drags only edit the colour when the press
	/// began on the plane proxy, and OnPointerUp clears it.
	/// </summary>
	private RectTransform lastPress;
	public HSBColor color = Color.white;

	private Image colorValue;
	private Slider brightnessSlider;
	private Graphic hueSaturationGraphic;
	private Graphic brightnessGraphic;
	private RectTransform colorPlaneProxy;
	private RectTransform colorPicker;
	private float width;
	private float height;

	private Image handleImage;
	private Image pickerImage;

	private InputField hexColor;
	private Text colorLabel;

	/// <summary>
	/// Set when the hex field itself supplied the colour, so that the next ColorChanged does not
	/// rewrite the text the user is typing; ColorChanged resets it.
	/// </summary>
	private bool hexColorChange = false;

	private Slider _brightnessSlider;
	private RectTransform _colorPicker;
	private InputField _hexColor;
	private Text _colorLabel;

	public event Action<Color> OnValueChange;

	private void Awake()
	{
		colorValue = transform.Find("ColorValue").GetComponent<Image>();
		colorPlaneProxy = transform.Find("HueSaturation/Proxy") as RectTransform;
		colorPicker = transform.Find("HueSaturation/Picker") as RectTransform;
		pickerImage = colorPicker.GetComponent<Image>();
		hueSaturationGraphic = transform.Find("HueSaturation").GetComponent<Graphic>();
		brightnessGraphic = transform.Find("Brightness").GetComponent<Graphic>();
		brightnessSlider = transform.Find("Brightness/Slider").GetComponent<Slider>();

		handleImage = brightnessSlider.handleRect.GetComponent<Image>();
	
		hexColor = transform.Find("HexColorValue").GetComponent<InputField>();
		colorLabel = transform.Find("ColorLabel").GetComponent<Text>();
	}

	private void Start()
	{
		hueSaturationGraphic.color = color;
		brightnessSlider.value = color.Brightness;
		brightnessSlider.onValueChanged.AddListener((value) =>
		{
			color.Brightness = value;
			hueSaturationGraphic.color = color;
			ColorChanged();
		});

		RectTransform rectTransform = hueSaturationGraphic.GetComponent<RectTransform>();
		width = rectTransform.sizeDelta.x;
		height = rectTransform.sizeDelta.y;
		// Hue 0..359 and saturation 0..1 are scaled to plane coordinates. For example, hue 179.5
		// on a 200-wide plane puts the picker at x 100.
		colorPicker.anchoredPosition = new Vector2(color.Hue / 359f * width, color.Saturation * height);

		hexColor.text = ColorUtility.ToHtmlStringRGB(color);
		hexColor.onValueChanged.AddListener(result =>
		{
			// Only typing by the user counts; text set from code while the field is not focused
			// also raises this event and is ignored here.
			if (hexColor.isFocused)
			{
				if (ColorUtility.TryParseHtmlString("#" + result, out Color c))
				{
					hexColorChange = true;
					color = c;
					colorPicker.anchoredPosition = new Vector2(color.Hue / 359f * width, color.Saturation * height);
					// Setting a different slider value fires the slider listener, which refreshes
					// the plane and calls ColorChanged. When the value is unchanged no event
					// fires, so the same refresh is done directly.
					if (brightnessSlider.value != color.Brightness)
					{
						brightnessSlider.value = color.Brightness;
					}
					else
					{
						hueSaturationGraphic.color = color;
						ColorChanged();
					}
					brightnessGraphic.color = color;
				}
			}
		});

		Color32 c32 = color;
		colorLabel.text = string.Format("R:{0} G:{1} B:{2}", c32.r, c32.g, c32.b);
		colorValue.color = color;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (eventData.pointerEnter && lastPress)
		{
			if (lastPress == colorPlaneProxy)
			{
				Vector2 localPoint;
				if (RectTransformUtility.ScreenPointToLocalPointInRectangle(colorPlaneProxy, Input.mousePosition, eventData.enterEventCamera, out localPoint))
				{
					// Clamping keeps the picker on the plane when the drag leaves it, so hue stays
					// within 0..359 and saturation within 0..1.
					localPoint.x = Mathf.Clamp(localPoint.x, 0, width);
					localPoint.y = Mathf.Clamp(localPoint.y, 0, height);
					ColorPickerChanged(localPoint);
				}
			}
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (eventData.pointerEnter)
		{
			lastPress = eventData.pointerEnter.GetComponent<RectTransform>();

			// A press on the plane jumps the picker to the pressed point; a press elsewhere only
			// records lastPress.
			if (lastPress == colorPlaneProxy)
			{
				Vector2 localPoint;
				if (RectTransformUtility.ScreenPointToLocalPointInRectangle(colorPlaneProxy, Input.mousePosition, eventData.enterEventCamera, out localPoint))
				{
					ColorPickerChanged(localPoint);
				}
			}
		}
	}

	private void ColorPickerChanged(Vector2 localPoint)
	{
		colorPicker.anchoredPosition = localPoint;
		// Example on a 200x200 plane: point (100, 50) gives saturation 0.25 and hue 179.5.
		// Brightness is left to the slider.
		color.Saturation = localPoint.y / height;
		color.Hue = localPoint.x / width * 359f;
		brightnessGraphic.color = color;
		ColorChanged();
	}

	private void ColorChanged()
	{
		// The picker and the slider handle turn white on darker colours (brightness below 0.5) and
		// black otherwise.
		if (color.Brightness < 0.5f)
		{
			pickerImage.color = Color.white;
			handleImage.color = Color.white;
		}
		else
		{
			pickerImage.color = Color.black;
			handleImage.color = Color.black;
		}

		colorValue.color = color;
		if (!hexColorChange)
		{
			hexColor.text = ColorUtility.ToHtmlStringRGB(color);
		}
		else
		{
			hexColorChange = false;
		}
		Color32 c32 = color;
		colorLabel.text = string.Format("R:{0} G:{1} B:{2}", c32.r, c32.g, c32.b);

		if (OnValueChange != null)
		{
			OnValueChange(color);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		lastPress = null;
	}

	/// <summary>
	/// Assigning a different slider value fires the slider listener, and through it ColorChanged
	/// and OnValueChange. The picker, hex text and label are set directly here, and the hex
	/// listener ignores the text while the field lacks focus.
	/// </summary>
	public void InitByColor(Color _color)
	{
		Color32 c32 = _color;
		HSBColor hSBColor = c32;
		color = c32;
		brightnessSlider.value = hSBColor.Brightness;

		colorPicker.anchoredPosition = new Vector2(hSBColor.Hue / 359f * width, hSBColor.Saturation * height);
		hexColor.text = ColorUtility.ToHtmlStringRGB(hSBColor);
		colorLabel.text = string.Format("R:{0} G:{1} B:{2}", c32.r, c32.g, c32.b);

		brightnessGraphic.color = c32;
	}

	private Slider _BrightnessSlider
	{
		get
		{
			if (_brightnessSlider == null)
			{
				_brightnessSlider = transform.Find("Brightness/Slider").GetComponent<Slider>();
			}
			return _brightnessSlider;
		}
		set
		{
		}
	}

	private RectTransform _ColorPicker
	{
		get
		{
			if (_colorPicker == null)
			{
				_colorPicker = transform.Find("HueSaturation/Picker") as RectTransform;
			}
			return _colorPicker;
		}
		set
		{
		}
	}

	private InputField _HexColor
	{
		get
		{
			if (_hexColor == null)
			{
				_hexColor = transform.Find("HexColorValue").GetComponent<InputField>();
			}
			return _hexColor;
		}
		set
		{
		}
	}

	private Text _ColorLabel
	{
		get
		{
			if (_colorLabel == null)
			{
				_colorLabel = transform.Find("ColorLabel").GetComponent<Text>();
			}
			return _colorLabel;
		}
		set
		{
		}
	}
}
