/*
 * Builds and runs the editor's toolbar panel. On awake it finds child objects by fixed hierarchy
 * paths and wires buttons, dropdowns, a toggle, a slider and an input field to static helpers. The
 * chosen unit, dimension-line type and floor height are written into shared static configuration,
 * and events are fired so other views refresh. Hover handlers on the top menu buttons swap sprites
 * and colors, and they are detached again on destroy. Each frame, Update closes the copy-draw
 * panel after an outside click and maps Ctrl key shortcuts to save, save-as, undo and redo.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ToolsView : ViewPresenter
{
	public InputField heightInputField;

	public Toggle copyDrawToggle;

	public CanvasGroup copyDrawPanel;

	public Dropdown unitDropdown;

	public Text roomArea;

	/// <summary>
	/// Index 0 is the normal menu button background and index 1 the hover background, so the array
	/// needs at least two entries.
	/// </summary>
	public Sprite[] sprites;

	private Button moreToggle;

	[HideInInspector]
	public Button UploadButton;

	[HideInInspector]
	public Button DisplayButton;

	[HideInInspector]
	public Button ScaleButton;

	private Transform tools;

	private Transform menus;

	protected override void WhenAwake()
	{
		base.WhenAwake();
		// Kept in a field so WhenDestroy can unsubscribe from the same children; only children
		// present at awake get hover handlers.
		menus = base.transform.Find("UpTools/Menus");
		for (int i = 0; i < menus.childCount; i++)
		{
			UIClickListener.Get(menus.transform.GetChild(i).gameObject).MouseEnterHandler += EnterMouse;
			UIClickListener.Get(menus.transform.GetChild(i).gameObject).MouseExitHandler += ExitMouse;
		}
		copyDrawToggle.onValueChanged.AddListener(delegate(bool isOn)
		{
			if (isOn)
			{
				// The panel is activated before the tweens so the slide to anchor y 225 and the
				// fade from alpha 0 to 1 over 0.25 s are visible.
				copyDrawPanel.gameObject.SetActive(value: true);
				copyDrawPanel.GetComponent<RectTransform>().DOAnchorPosY(225f, 0.25f).Play();
				copyDrawPanel.DOFade(1f, 0.25f).ChangeStartValue(0f).Play();
				copyDrawToggle.GetComponentInChildren<Text>().color = Color.white;
			}
			else
			{
				copyDrawPanel.GetComponent<RectTransform>().DOAnchorPosY(0f, 0.25f).Play();
				// Deactivation waits for the fade to finish in OnComplete, so the panel stays
				// visible while it slides back to y 0 and fades out.
				copyDrawPanel.DOFade(0f, 0.25f).OnComplete(delegate
				{
					copyDrawPanel.gameObject.SetActive(value: false);
				}).ChangeStartValue(1f).Play();
				copyDrawToggle.GetComponentInChildren<Text>().color = new Color32(178, 178, 178, byte.MaxValue);
			}
		});
		UploadButton = copyDrawPanel.transform.Find("Upload").GetComponent<Button>();
		DisplayButton = copyDrawPanel.transform.Find("Display").GetComponent<Button>();
		ScaleButton = copyDrawPanel.transform.Find("Scale").GetComponent<Button>();
		unitDropdown.ClearOptions();
		List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();
		foreach (UnitSetting unitOption in ConfigHelper.UnitOptions)
		{
			list.Add(new Dropdown.OptionData
			{
				text = unitOption.Name
			});
		}
		unitDropdown.AddOptions(list);
		// The dropdown index lines up with UnitOptions because the options were added in the same
		// order as that list.
		unitDropdown.value = ConfigHelper.UnitOptions.IndexOf(ConfigHelper.Unit);
		unitDropdown.onValueChanged.AddListener(delegate(int index)
		{
			ConfigHelper.Unit = ConfigHelper.UnitOptions[index];
			EventDispatcher.TriggerEvent(MyEventType.SwitchUnit);
		});
		Dropdown component = base.transform.Find("DrawLayout/SizeLine").GetComponent<Dropdown>();
		// The cast assumes the SizeLine dropdown options are listed in the same order as the
		// SizeLineType enum values.
		component.value = (int)ConfigHelper.SizeLineType;
		component.onValueChanged.AddListener(delegate(int index)
		{
			ConfigHelper.SizeLineType = (SizeLineType)index;
			// As after a unit change, the selected walls show their dimensions anew.
			EventDispatcher.TriggerEvent(MyEventType.SwitchUnit);
		});
		heightInputField.onEndEdit.AddListener(delegate(string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				float temph = float.Parse(value);
				// Entering the current height changes nothing and only restores the placeholder.
				// For example, 12 is outside 2.5–10, so an error is shown and the field is reset.
				if (temph != HousePlanHelper.FloorHeight)
				{
					if (temph > 10f || temph < 2.5f)
					{
						HTTPEvents.ErrorHandle(-1, InfoStr.Height_More_Range);
						SetHeight(HousePlanHelper.FloorHeight);
					}
					else
					{
						// The new height is applied only if the user confirms. Cancelling restores
						// the stored height, and confirming shows the value as placeholder text,
						// e.g. "3.0m".
						MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, string.Format(LanguageHelper.Messlang(MessageInfoStr.Determine_Floor_Height), temph.ToString("f1")), MessageInfoStr.Sure, MessageInfoStr.Cancel, null, delegate
						{
							heightInputField.text = string.Empty;
							heightInputField.placeholder.GetComponent<Text>().text = temph.ToString("f1") + "m";
							Singleton<DataController>.Instance.UpdateFloorHeight(temph);
							HousePlanHelper.FloorHeight = temph;
						}, delegate
						{
							SetHeight(HousePlanHelper.FloorHeight);
						});
					}
				}
				else
				{
					SetHeight(HousePlanHelper.FloorHeight);
				}
			}
		});
		// The slider runs from 0 to 1 in steps of 0.1, and its value is passed straight to
		// ChangeCopyDrawAlpha.
		copyDrawPanel.transform.Find("Transparency").GetComponent<NewSliderGroups>().MinValue = 0f;
		copyDrawPanel.transform.Find("Transparency").GetComponent<NewSliderGroups>().MaxValue = 1f;
		copyDrawPanel.transform.Find("Transparency").GetComponent<NewSliderGroups>().Multiples = 0.1f;
		copyDrawPanel.transform.Find("Transparency").GetComponent<NewSliderGroups>().onValueChanged = delegate(float value)
		{
			ToolsController.ChangeCopyDrawAlpha(value);
		};
		base.transform.Find("DownTools/Undo").GetComponent<Button>().onClick.AddListener(delegate
		{
			MenuBarBehaviour.UnDo();
		});
		base.transform.Find("DownTools/Redo").GetComponent<Button>().onClick.AddListener(delegate
		{
			MenuBarBehaviour.ReDo();
		});
		base.transform.Find("DownTools/Save").GetComponent<Button>().onClick.AddListener(delegate
		{
			MenuBarBehaviour.Save();
		});
		base.transform.Find("DownTools/SaveAs").GetComponent<Button>().onClick.AddListener(delegate
		{
			MenuBarBehaviour.PlanSaveAs();
		});
		base.transform.Find("UpTools/Menus/PostProcessing").GetComponentInChildren<Button>().onClick.AddListener(delegate
		{
			// The button toggles the picture adjust view, hiding it when it is already loaded and
			// showing it otherwise.
			if (Singleton<UIManager>.Instance.LoadedUI(UIType.PictureAdjustView))
			{
				Singleton<UIManager>.Instance.HideUI(UIType.PictureAdjustView);
			}
			else
			{
				Singleton<UIManager>.Instance.ShowUI(UIType.PictureAdjustView);
			}
		});
		base.transform.Find("UpTools/Menus/Capture").GetComponent<Button>().onClick.AddListener(delegate
		{
			Singleton<UIManager>.Instance.ShowUI(UIType.RenderOutputView);
		});
		base.transform.Find("UpTools/Menus/DecoList").GetComponent<Button>().onClick.AddListener(delegate
		{
			MenuBarBehaviour.DecorateList();
		});
		base.transform.Find("UpTools/Menus/VR").GetComponent<Button>().onClick.AddListener(delegate
		{
			MenuBarBehaviour.EnterVR();
		});
		base.transform.Find("UpTools/Menus/Electric").GetComponent<Button>().onClick.AddListener(delegate
		{
			// Clicking resets the button to its normal look, as ExitMouse would, before entering
			// the electric view.
			base.transform.Find("UpTools/Menus/Electric").GetComponent<Image>().sprite = sprites[0];
			base.transform.Find("UpTools/Menus/Electric").Find("Icon").GetComponent<Image>().color = Color.white;
			base.transform.Find("UpTools/Menus/Electric").Find("Text").GetComponent<Text>().color = Color.white;
			MaterialControl.EnterElectricView();
		});
		// The Electric menu entry is hidden unless the product setting enables feature
		// permissions.
		if (!ConfigHelper.ProductSetting.EnableFeaturePermission)
		{
			base.transform.Find("UpTools/Menus/Electric").gameObject.SetActive(value: false);
		}
		moreToggle = base.transform.Find("UpTools/Menus/Switch").GetComponent<Button>();
		moreToggle.onClick.AddListener(delegate
		{
			MenuBarBehaviour.PlanInfo();
		});
	}

	protected override void WhenStart()
	{
		base.WhenStart();
		// Both guide actions, for VR and for Electric, open the QR code view with the purchase
		// link.
		GuideTipsBoxManager.RegisterAction(base.transform.Find("UpTools/Menus/VR"), delegate
		{
			Singleton<UIManager>.Instance.ShowUI(UIType.QrCodeView, null, UserHelper.PurchaseLink);
		});
		GuideTipsBoxManager.RegisterAction(base.transform.Find("UpTools/Menus/Electric"), delegate
		{
			Singleton<UIManager>.Instance.ShowUI(UIType.QrCodeView, null, UserHelper.PurchaseLink);
		});
	}

	protected override void WhenDisable()
	{
		base.WhenDisable();
	}

	protected override void WhenDestroy()
	{
		base.WhenDestroy();
		// Removes exactly the handlers added in WhenAwake, using the menus reference stored there.
		for (int i = 0; i < menus.childCount; i++)
		{
			UIClickListener.Get(menus.transform.GetChild(i).gameObject).MouseEnterHandler -= EnterMouse;
			UIClickListener.Get(menus.transform.GetChild(i).gameObject).MouseExitHandler -= ExitMouse;
		}
	}

	private void ExitMouse(GameObject obj)
	{
		// Hover styling only changes interactable buttons. Each menu child needs an Image and a
		// Button, plus "Icon" and "Text" children.
		if (obj.GetComponent<Button>().interactable)
		{
			obj.transform.GetComponent<Image>().sprite = sprites[0];
			obj.transform.Find("Icon").GetComponent<Image>().color = Color.white;
			obj.transform.Find("Text").GetComponent<Text>().color = Color.white;
		}
	}

	private void EnterMouse(GameObject obj)
	{
		if (obj.GetComponent<Button>().interactable)
		{
			obj.transform.GetComponent<Image>().sprite = sprites[1];
			// The hover highlight color is orange, with RGB components 250, 140 and 19 out of 255.
			obj.transform.Find("Icon").GetComponent<Image>().color = new Color(0.98039216f, 140f / 255f, 19f / 255f);
			obj.transform.Find("Text").GetComponent<Text>().color = new Color(0.98039216f, 140f / 255f, 19f / 255f);
		}
	}

	/// <summary>
	/// This is a setter only. True hides DrawLayout and shows UpTools, and false does the reverse.
	/// </summary>
	public bool Is3DView
	{
		set
		{
			if (value)
			{
				base.transform.Find("DrawLayout").gameObject.SetActive(value: false);
				base.transform.Find("UpTools").gameObject.SetActive(value: true);
			}
			else
			{
				base.transform.Find("DrawLayout").gameObject.SetActive(value: true);
				base.transform.Find("UpTools").gameObject.SetActive(value: false);
			}
		}
	}

	public void RefreshUI()
	{
		SetHeight(HousePlanHelper.FloorHeight);
		SetRoomArea(HousePlanHelper.InnerArea());
	}

	public void SetHeight(float height)
	{
		// A zero height counts as unset, so 2.9 is displayed but not stored. With FloorHeight at
		// 0, RefreshUI shows "2.9m" and FloorHeight stays 0.
		if (height == 0f)
		{
			height = 2.9f;
		}
		else
		{
			HousePlanHelper.FloorHeight = height;
		}
		// The text is cleared so the value shows as the placeholder, one decimal plus "m".
		heightInputField.text = string.Empty;
		heightInputField.placeholder.GetComponent<Text>().text = height.ToString("f1") + "m";
	}

	public void SetRoomArea(float area)
	{
		// Formats the area to two decimals with a square-metre sign, e.g. 12.5 becomes "12.50㎡".
		roomArea.text = $"{area:f2}㎡";
	}

	public void Update()
	{
		// Releasing the mouse outside both the toggle and the open panel turns the toggle off,
		// which runs its close animation through the listener.
		if (Input.GetMouseButtonUp(0) && copyDrawPanel.gameObject.activeInHierarchy && !UIUtility.IsHitUI(copyDrawToggle.GetComponent<RectTransform>()) && !UIUtility.IsHitUI(copyDrawPanel.GetComponent<RectTransform>()))
		{
			copyDrawToggle.isOn = false;
		}
		// Shortcuts are ignored while an input field has focus, so typing in the height field
		// cannot trigger a save.
		if (!UIUtility.IsFocusOnInputField)
		{
			if (Input.GetKey(KeyCode.LeftControl))
			{
				// Left Shift is excluded here, so Ctrl+Shift+S runs only PlanSaveAs.
				if (!Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.S))
				{
					MenuBarBehaviour.Save();
				}
				if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.S))
				{
					MenuBarBehaviour.PlanSaveAs();
				}
				// Unlike the Undo and Redo buttons, the Z and Y shortcuts only work while the
				// camera is in LayoutView.
				if (Input.GetKeyDown(KeyCode.Z) && CameraControl.Instance.CurrentView == CameraView.LayoutView)
				{
					MenuBarBehaviour.UnDo();
				}
				if (Input.GetKeyDown(KeyCode.Y) && CameraControl.Instance.CurrentView == CameraView.LayoutView)
				{
					MenuBarBehaviour.ReDo();
				}
			}
		}
	}
}
