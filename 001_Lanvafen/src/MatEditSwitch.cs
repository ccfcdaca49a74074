/*
 * Switches the material editor between three tab panels and between the material and lighting
 * sides. Awake finds every child object by path and maps each tab button to the panel it shows.
 * Start then selects the first tab and the material-info side and subscribes the click handlers. A
 * tab click runs SetActive over the map, which shows the clicked button's panel and hides the
 * rest. The two side buttons run SetSystemActive, which shows either matPanel and stylePanle or
 * addLightingPanel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatEditSwitch : MonoBehaviour {

	private GameObject primaryBtn, seniorBtn, matLibraryBtn, matInfoBtn, elementBtn;
	private GameObject materialPanel, materialEditorView, matPanel, advanced, addLightingPanel,stylePanle;

	/// <summary>
	/// Each key is a tab button and its value is the panel that button shows. Awake fills it and
	/// SetActive reads it.
	/// </summary>
	private Dictionary<GameObject, GameObject> matEditToggles = new Dictionary<GameObject, GameObject>();

	void Start()
	{
		// This needs the objects that Awake found, which Unity runs before Start. The first tab
		// gets orange text and the other tabs get white.
		SetActive(primaryBtn, matEditToggles, new Color32(230, 135, 10, 255), Color.white);
		SetSystemActive(matInfoBtn);
		AddLisenter();
	}

	void Awake()
	{
		// These paths are relative to this object. A missing child makes Find return null, so
		// reading .gameObject throws here.
		primaryBtn = transform.Find("MatPanel/TogglePanel/PrimaryBtn").gameObject;
		seniorBtn = transform.Find("MatPanel/TogglePanel/SeniorBtn").gameObject;
		matLibraryBtn = transform.Find("MatPanel/TogglePanel/MatLibraryBtn").gameObject;
		matInfoBtn = transform.Find("TogglePanel/MatInfoBtn").gameObject;
		elementBtn = transform.Find("TogglePanel/ElementBtn").gameObject;
		matPanel = transform.Find("MatPanel").gameObject;
		materialPanel = matPanel.transform.Find("MaterialPanel").gameObject;
		advanced = matPanel.transform.Find("Advanced").gameObject;
		materialEditorView = matPanel.transform.Find("MaterialEditorView").gameObject;
		addLightingPanel = transform.Find("AddLightingPanel").gameObject;
		// Dictionary.Add throws on a duplicate key, so each button can be added only once.
		matEditToggles.Add(primaryBtn, materialPanel);
		matEditToggles.Add(seniorBtn,advanced);
		matEditToggles.Add(matLibraryBtn, materialEditorView);
		stylePanle = transform.Find("StylePanle").gameObject;
	}

	private void AddLisenter()
	{
		UIClickListener.Get(primaryBtn).ClickHandler += MatSwitchBtnClick;
		UIClickListener.Get(seniorBtn).ClickHandler += MatSwitchBtnClick;
		UIClickListener.Get(matLibraryBtn).ClickHandler += MatSwitchBtnClick;
		// Both side buttons share one handler, which reads the clicked object to tell them apart.
		UIClickListener.Get(matInfoBtn).ClickHandler += SetSystemActive;
		UIClickListener.Get(elementBtn).ClickHandler += SetSystemActive;
	}

	private void SetTrueOfFalse(GameObject obj,bool state)
	{
		Image img = obj.GetComponentInChildren<Image>();
		Text text = obj.GetComponentInChildren<Text>();
		if (state)
		{
			img.color = new Color32(55, 57, 67, 255);
			text.color = new Color32(230, 135, 10, 255);
		}
		else
		{
			img.color = new Color32(67, 70, 79, 255);
			text.color = Color.white;
		}
	}

	void MatSwitchBtnClick(GameObject obj)
	{
		SetActive(obj, matEditToggles, new Color32(230, 135, 10, 255), Color.white);
	}

	void SetSystemActive(GameObject obj)
	{
		Image BtnOneImage = matInfoBtn.GetComponent<Image>();
		Image BtnTwoImage = elementBtn.GetComponent<Image>();
		Text BtnOneText = matInfoBtn.GetComponentInChildren<Text>();
		Text BtnTwoText = elementBtn.GetComponentInChildren<Text>();
		Color activeColor = new Color32(54, 56, 66, 255);
		Color noActiveColor = new Color32(67, 70, 79, 255);
		Color activeTextColor = new Color32(230, 135, 10, 255);

		// Buttons are matched by name. Any object whose name differs from matInfoBtn's, elementBtn
		// included, selects the lighting side.
		if (obj.name.Equals(matInfoBtn.name))
		{
			BtnOneImage.color = activeColor;
			BtnTwoImage.color = noActiveColor;
			BtnOneText.color = activeTextColor;
			BtnTwoText.color = Color.white;
			matPanel.SetActive(true);
			addLightingPanel.SetActive(false);
			stylePanle.SetActive(true);
		}
		else
		{
			BtnOneImage.color = noActiveColor;
			BtnTwoImage.color = activeColor;
			BtnOneText.color = Color.white;
			BtnTwoText.color = activeTextColor;
			matPanel.SetActive(false);
			addLightingPanel.SetActive(true);
			stylePanle.SetActive(false);
		}
	}

	private void SetActive(GameObject obj, Dictionary<GameObject, GameObject> List, Color32 textColor, Color32 oldtextColor)
	{
		foreach (GameObject g in List.Keys)
		{
			Image a = g.GetComponent<Image>();
			Text b = g.GetComponentInChildren<Text>();
			// Keys are matched by name rather than by reference, so the tab buttons need distinct
			// names for exactly one panel to stay open.
			if (obj.name.Equals(g.name))
			{
				List[g].SetActive(true);
				// Only the selected tab's Image is enabled, which serves as its highlight. The
				// Image is disabled on every other tab.
				a.enabled = true;
				b.color = textColor;
			}
			else
			{
				List[g].SetActive(false);
				a.enabled = false;
				b.color = oldtextColor;
			}
		}
	}
}
