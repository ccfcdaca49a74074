/*
 * Drives the light-editing panel for one or more selected lights. PassValue receives the
 * selection, places a sprite marker at each light's scene position and loads the first light's
 * values into the controls. SetView wires every toggle, slider, input field, palette and cookie
 * item so that a change is written to every light in the list, and the whole list is then handed
 * to HousePlanHelper.ChangingLights. SetView has to run before PassValue, since the handlers use
 * the view. Markers are kept in objList and destroyed when the selection changes or the panel
 * hides or is destroyed.
 */
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LightingInfoController:UIController
{
    private LightingInfoView lightingInfoview;
    /// <summary>
    /// Selected lights; every edit is applied to all of them, while the controls show only element
    /// 0.
    /// </summary>
    private List<Lighting> lightingList;
    /// <summary>
    /// Raised with the new state after the power or shadow toggle changes through its listener;
    /// ControlSwitch and ControlShadow update the toggles without raising these.
    /// </summary>
    public System.Action<bool> switchAction;
    public System.Action<bool> shadowAction;
    public System.Action<string> lightNameAction;
    public System.Action closeAction;
    public LightingInfoController() : base(UIType.LightingInfoView, UILayer.Back, UIDepth.Forward)
    {
    }

    /// <summary>
    /// Marker objects created by CreateLightIcon, kept so ClearLightObj can destroy them.
    /// </summary>
    public List<GameObject> objList = new List<GameObject>();
    public override void PassValue(params object[] args)
    {
        // Expects args[0] to be a non-empty List<Lighting>; element 0 is read without a check.
        if (args.Length > 0)
        {
            // Keeps the previous selection so it can later tell whether the same light was picked
            // again.
            var tempList = lightingList;
            lightingList = args[0] as List<Lighting>;
            ClearLightObj();
            CreateScaneLight();
            // Setting isOn raises onValueChanged when the value changes, so if the toggle differs
            // from the first light, the handler writes that state to every selected light and
            // calls ChangeLightings.
            lightingInfoview.switchToggle.isOn = lightingList[0].Power;
            // Shadow is stored as an int; only 0 counts as off.
            if (lightingList[0].Shadow == 0)
            {
                lightingInfoview.shadowToggle.isOn = false;
            }
            else
            {
                lightingInfoview.shadowToggle.isOn = true;
            }
            // When the first light's Node and Id concatenate to the same string as before, the
            // sliders, name and type layout keep their current state instead of being reloaded.
            if (tempList != null && tempList[0].Node + tempList[0].Id == lightingList[0].Node + lightingList[0].Id)
            {
                return; 
            }
            else
            {
                InitLightInfo(); 
            }
        }
    }

    protected override void SetView()
    {
        lightingInfoview = view as LightingInfoView;
        lightingInfoview.lightToggle.onValueChanged.AddListener(LightToggleChanged);
        lightingInfoview.modellingToggle.onValueChanged.AddListener(ModellingToggleChanged);
        lightingInfoview.switchToggle.onValueChanged.AddListener(SwitchToggleChanged);
        lightingInfoview.shadowToggle.onValueChanged.AddListener(ShadowToggleChanged);
        lightingInfoview.close.onClick.AddListener(CloseBtnClick);
        lightingInfoview.lightNameInput.onValueChanged.AddListener(LightingNameChanged);
        // Each slider and input pair writes its value into the same field of every selected light.
        InitSlider(lightingInfoview.brightnessSlider, lightingInfoview.brightnessInput, (result)=> 
        {
            foreach (var item in lightingList)
            {
                item.Intensity = result;
            }
        });
        InitSlider(lightingInfoview.rangeSlider, lightingInfoview.rangeInput, (result) =>
        {
            foreach (var item in lightingList)
            {
                item.Range = result;
            }
        });
        InitSlider(lightingInfoview.angleSlider, lightingInfoview.angleInput, (result) =>
        {
            foreach (var item in lightingList)
            {
                item.Angle = result;
            }
        });
        LoadingModelingTexture();
        lightingInfoview.palettesubView.OnValueChange += OnColorChanged;
    }

    private void LightingNameChanged(string arg0)
    {
        lightNameAction?.Invoke(arg0);
    }
    private void CloseBtnClick()
    {
        Singleton<UIManager>.Instance.HideUI(UIType.LightingInfoView);
        closeAction?.Invoke();
    }

    /// <summary>
    /// Fills the controls from element 0 with the WithoutNotify setters, so loading does not push
    /// values back to the lights; the name field is set through text, which does raise
    /// lightNameAction when it changes.
    /// </summary>
    private void InitLightInfo()
    {
        lightingInfoview.palettesubView.InitByColor(lightingList[0].Color);
        lightingInfoview.brightnessSlider.SetValueWithoutNotify(lightingList[0].Intensity);
        lightingInfoview.brightnessInput.SetTextWithoutNotify(lightingList[0].Intensity.ToString());
        lightingInfoview.angleSlider.SetValueWithoutNotify(lightingList[0].Angle);
        lightingInfoview.angleInput.SetTextWithoutNotify(lightingList[0].Angle.ToString());
        lightingInfoview.rangeSlider.SetValueWithoutNotify(lightingList[0].Range);
        lightingInfoview.rangeInput.SetTextWithoutNotify(lightingList[0].Range.ToString());
        lightingInfoview.lightNameInput.text = lightingList[0].Name;

        // Type decides which controls can be used: type 0 dims and locks angle and hides the
        // modelling tab, type 1 unlocks everything and shows that tab, and type 2 also hides
        // shadow and locks range; any other value leaves the previous layout.
        switch (lightingList[0].Type)
        {
            case 0:
                // Forces the light tab back on, since the modelling tab is hidden for this type.
                lightingInfoview.lightToggle.isOn = true;
                lightingInfoview.modellingToggle.isOn = false;
                lightingInfoview.modellingToggle.gameObject.SetActive(false);
                lightingInfoview.shadowToggle.gameObject.SetActive(true);
                lightingInfoview.rangCanvas.alpha = 1;
                lightingInfoview.rangeInput.interactable = true;
                lightingInfoview.rangeSlider.interactable = true;
                lightingInfoview.angleCanvas.alpha = 0.3f;
                lightingInfoview.angleInput.interactable = false;
                lightingInfoview.angleSlider.interactable = false;
                break; 
            case 1:
                lightingInfoview.modellingToggle.gameObject.SetActive(true);
                lightingInfoview.shadowToggle.gameObject.SetActive(true);
                lightingInfoview.rangCanvas.alpha = 1;
                lightingInfoview.rangeInput.interactable = true;
                lightingInfoview.rangeSlider.interactable = true;
                lightingInfoview.angleCanvas.alpha = 1;
                lightingInfoview.angleInput.interactable = true;
                lightingInfoview.angleSlider.interactable = true;
                break;
            case 2:
                lightingInfoview.lightToggle.isOn = true;
                lightingInfoview.modellingToggle.isOn = false;
                lightingInfoview.modellingToggle.gameObject.SetActive(false);
                lightingInfoview.shadowToggle.gameObject.SetActive(false);
                lightingInfoview.rangCanvas.alpha = 0.3f;
                lightingInfoview.rangeInput.interactable = false;
                lightingInfoview.rangeSlider.interactable = false;
                lightingInfoview.angleCanvas.alpha = 1;
                lightingInfoview.angleInput.interactable = true;
                lightingInfoview.angleSlider.interactable = true;
                break;
            default:
                break;
        }
    }

    private void OnColorChanged(Color color)
    {
        foreach (var item in lightingList)
        {
            item.Color = color;
        }
        ChangeLightings();
    }

    private void ShadowToggleChanged(bool isTrue)
    {
        // Off is stored as 0 and on as the int value of LightShadows.Soft, matching the nonzero
        // test in PassValue.
        int tempShadow = 0;
        if (isTrue)
        {
            tempShadow = (int)LightShadows.Soft;

        }
        foreach (var item in lightingList)
        {
            item.Shadow = tempShadow;
        }
        ChangeLightings();
        shadowAction?.Invoke(isTrue);
    }

    private void SwitchToggleChanged(bool isTrue)
    {
        foreach (var item in lightingList)
        {
            item.Power = isTrue;
        }
        ChangeLightings();
        switchAction?.Invoke(isTrue);
    }

    private void ModellingToggleChanged(bool isTure)
    {
        // Only the toggle turning on swaps the panels; LightToggleChanged shows the other one.
        if (isTure)
        {
            lightingInfoview.bg.gameObject.SetActive(false);
            lightingInfoview.modellingBg.gameObject.SetActive(true);
        }
    }
    private void LightToggleChanged(bool isTrue)
    {
        if (isTrue)
        {
            lightingInfoview.bg.gameObject.SetActive(true);
            lightingInfoview.modellingBg.gameObject.SetActive(false);
        }
    }

    private void InitSlider(Slider slider,InputField inputField, System.Action<float> callback)
    {
        // wholeNumbers is read once here, so changing it later does not change the text format.
        bool isWholeNumber = slider.wholeNumbers;
        slider.onValueChanged.AddListener(delegate(float value) 
        {
            // Text is rewritten only when the user is not typing in the field, so text being
            // edited is not replaced; for example, 2.36 shows as "2.4", or as "2" on a
            // whole-number slider.
            if (!inputField.isFocused)
                inputField.text = isWholeNumber ? slider.value.ToString("f0") : slider.value.ToString("0.0");
            callback(value);
            ChangeLightings();
        });
        inputField.onValueChanged.AddListener(delegate(string value)
        {
            float result;
            // A failed parse leaves 0; assigning slider.value clamps it to the slider range and,
            // if the value changed, runs the slider listener above, which updates the lights.
            float.TryParse(value, out result);
            slider.value = result;
        });
        inputField.onEndEdit.AddListener(delegate(string value)
        {
            float chang_result;
            float.TryParse(value, out chang_result);
            slider.value = chang_result;
            // Once editing ends, the text is replaced by the clamped value: typing 15 on a 0 to 10
            // whole-number slider leaves the slider at 10 and the field showing "10".
            chang_result = Mathf.Clamp(chang_result, slider.minValue, slider.maxValue);
            inputField.text = isWholeNumber ? chang_result.ToString("f0") : chang_result.ToString("0.0");
        });
    }

    /// <summary>
    /// Hands the entire selection to HousePlanHelper after each change, not only the field that was
    /// edited.
    /// </summary>
    private void ChangeLightings()
    {
        HousePlanHelper.ChangingLights(lightingList);
    }

    private void LoadingModelingTexture()
    {
       var textureArray = Resources.LoadAll<Texture2D>("EditModel/LightTextures/Icon");
        // The first grid item gets a null texture, followed by one item per icon texture loaded
        // from Resources; each item's click goes to CookieClick.
        var view = GameObject.Instantiate<ModellingItem>(lightingInfoview.modellingItem,lightingInfoview.modellingGrid);
        view.FillItem(null, CookieClick);
        foreach (var texture in textureArray)
        {
            view = GameObject.Instantiate<ModellingItem>(lightingInfoview.modellingItem, lightingInfoview.modellingGrid);
            view.FillItem(texture, CookieClick);
        }

    }
    private void CookieClick(Texture2D texture2d, string name)
    {
        foreach (var item in lightingList)
        {
            // Stores the clicked item's name as Cookie on every selected light.
            item.Cookie =name;
            Debug.LogError("存储信息西信息信息@@@@@@@@@@@@@@@@@@@" + item.Cookie);
        }

        ChangeLightings();
    }

    /// <summary>
    /// Updates the switch toggle from outside without running SwitchToggleChanged, so nothing is
    /// written back to the lights and switchAction is not raised. Returns if the view has not been
    /// set up, and changes the toggle only when the selection is exactly this one light.
    /// </summary>
    public void ControlSwitch(Lighting tempLight, bool isTrue)
    {
        if (lightingInfoview == null)
        {
            return;
        }
        lightingInfoview.switchToggle.onValueChanged.RemoveListener(SwitchToggleChanged);

        if (lightingList.Count == 1 && lightingList.Contains(tempLight))
        {
            lightingInfoview.switchToggle.isOn = isTrue;
        }
        lightingInfoview.switchToggle.onValueChanged.AddListener(SwitchToggleChanged);
    }

    public void ControlShadow(Lighting tempLight, bool isTrue)
    {
        if (lightingInfoview == null)
        {
            return;
        }
        lightingInfoview.shadowToggle.onValueChanged.RemoveListener(ShadowToggleChanged);
        if (lightingList.Count == 1 && lightingList.Contains(tempLight))
        {
            lightingInfoview.shadowToggle.isOn = isTrue;
        }
        lightingInfoview.shadowToggle.onValueChanged.AddListener(ShadowToggleChanged);
    }

    /// <summary>
    /// 创建选中的灯的模型
    /// </summary>
    private void CreateScaneLight()
    {
        foreach (var item in lightingList)
        {
            CreateLightIcon(item);
        }
    }

    /// <summary>
    /// Places a marker sprite at a light's world position; returns false without creating anything
    /// when no scene object exists for the light's Id.
    /// </summary>
    public bool CreateLightIcon(Lighting lighting)
    {
        GameObject lightObj = DecorateManager.GetItemGameObject(lighting.Id);
        if (lightObj == null)
        {
            return false;
        }
        Vector3 lightPos = GetLightingPos(lighting, lightObj); //世界坐标 

        GameObject g = GameObject.Instantiate(lightingInfoview.lightItem.gameObject);
        objList.Add(g);
        g.transform.GetComponent<SpriteRenderer>().shadowCastingMode=UnityEngine.Rendering.ShadowCastingMode.Off;
        g.transform.position = lightPos;
        // A zero z scale flattens the marker along its depth axis.
        g.transform.localScale = new Vector3(1, 1, 0);
        // Assigning transform.parent keeps the world position set above.
        g.transform.parent = lightingInfoview.lightContent;
        g.name = lighting.Id + lighting.Node;
        g.gameObject.SetActive(true);
        // lightTypeSprite is indexed by Type 0 to 2; any other type keeps the template's sprite.
        switch (lighting.Type)
        {
            case 0:
                g.GetComponent<SpriteRenderer>().sprite = lightingInfoview.lightTypeSprite[0];
                break;
            case 1:
                g.GetComponent<SpriteRenderer>().sprite = lightingInfoview.lightTypeSprite[1];
                break;
            case 2:
                g.GetComponent<SpriteRenderer>().sprite = lightingInfoview.lightTypeSprite[2];
                break;
        }
        return true;
    }

    /// <summary>
    /// 获取灯光的位置
    /// </summary>
    /// <param name="lighting"></param>
    /// <param name="lightObj"></param>
    /// <returns></returns>
    public static Vector3 GetLightingPos(Lighting lighting, GameObject lightObj)
    {
        // Looks for the Node child under "New Game Object" first, then directly under the object;
        // an empty Node gives the world origin.
        if (!string.IsNullOrEmpty(lighting.Node))
        {
            var trans = lightObj.transform.Find("New Game Object/" + lighting.Node);
            if(trans != null)
            {
                return trans.gameObject.transform.position;
            }
            else
            {
                return lightObj.transform.Find(lighting.Node).transform.position;
            }
        }
        return Vector3.zero;
    }
    /// <summary>
    /// Destroys every marker and empties the list. Runs before markers are recreated and when the
    /// view hides or is destroyed, so markers do not outlive the panel.
    /// </summary>
    private void ClearLightObj()
    {
        foreach (var item in objList)
        {
            GameObject.Destroy(item);
        }
        objList.Clear();
    }


    public override void DestroyView(Action callback = null)
    {
        ClearLightObj();
        base.DestroyView(callback);
    }

    public override void HideView(Action callback = null)
    {
        ClearLightObj();
        base.HideView(callback);
    }
}
