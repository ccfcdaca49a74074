/*
 * Holds references to the lighting panel's widgets, looked up by child path when the view wakes,
 * for LightingInfoController to read and wire. Most are found under the "bg" child, while the
 * marker template and its container sit directly under the root. The CanvasGroups used to dim the
 * range and angle rows come from the nearest CanvasGroup on each slider or its ancestors.
 * lightTypeSprite is not assigned here; the controller indexes it by light type 0 to 2.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LightingInfoView:ViewPresenter
{

    public Transform bg;
    public Toggle lightToggle;
    public Toggle modellingToggle;
    public Transform modellingBg;
    public Button close;
    public ModellingItem modellingItem;
    public Toggle switchToggle;
    public Toggle shadowToggle;
    public InputField lightNameInput;
    public Slider brightnessSlider;
    public InputField brightnessInput;
    public Slider angleSlider;
    public InputField angleInput;
    public CanvasGroup angleCanvas;
    public Slider rangeSlider;
    public InputField rangeInput;
    public CanvasGroup rangCanvas;
    public PaletteSubView palettesubView;
    public Transform modellingGrid;
    /// <summary>
    /// Marker template; the controller clones it and parents the copies to lightContent.
    /// </summary>
    public Transform lightItem;
    public Transform lightContent;
    public List<Sprite> lightTypeSprite;
    protected override void WhenAwake()
    {
        var trans = transform.Find("bg");
        // Settings panel shown while the light tab is on; the switch, shadow, sliders, name and
        // palette controls live beneath it.
        bg = trans.Find("Bg");
        lightToggle = trans.Find("ToggleGrid/LightToggle").GetComponent<Toggle>();
        modellingToggle = trans.Find("ToggleGrid/ModellingToggle").GetComponent<Toggle>();
        modellingBg = trans.Find("modellingBg");
        close = trans.Find("Close").GetComponent<Button>();
        modellingItem = trans.Find("Template/modellingItem").GetComponent<ModellingItem>();
        switchToggle = trans.Find("Bg/SwitchToggle").GetComponent<Toggle>();
        shadowToggle = trans.Find("Bg/ShadowToggle").GetComponent<Toggle>();
        brightnessSlider = trans.Find("Bg/Brightness/Slider").GetComponent<Slider>();
        brightnessInput = trans.Find("Bg/Brightness/InputField").GetComponent<InputField>();
        angleSlider = trans.Find("Bg/Angle/Slider").GetComponent<Slider>();
        angleInput = trans.Find("Bg/Angle/InputField").GetComponent<InputField>();
        rangeSlider = trans.Find("Bg/Range/Slider").GetComponent<Slider>();
        rangeInput = trans.Find("Bg/Range/InputField").GetComponent<InputField>();
        palettesubView = trans.Find("Bg/PalettePanel").GetComponent<PaletteSubView>();
        modellingGrid = trans.Find("modellingBg/modelScroll/Grid");
        lightNameInput = trans.Find("Bg/LightNameInput").GetComponent<InputField>();
        lightItem = transform.Find("LightItem").transform;
        lightContent = transform.Find("LightContent").transform;
        rangCanvas = rangeSlider.GetComponentInParent<CanvasGroup>();
        angleCanvas = angleSlider.GetComponentInParent<CanvasGroup>();
    }

}
