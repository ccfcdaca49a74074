/*
 * Drives the environment settings panel by wiring the skybox rotation slider, the reset button,
 * the three quality toggles, one toggle per time of day built from
 * ConfigHelper.EnvironmentProfile.Environments, the default-skybox toggle, the sun intensity
 * slider and the two palettes. It then switches on the toggle for the plan's current sun time, and
 * that toggle's listener calls ChooseTime to do the first full load. ChooseTime points
 * environmentSetting at the plan's saved entry for that time and environmentConfig at
 * HousePlanHelper.Environment. The slider and palette handlers write both objects, so they must
 * not fire before ChooseTime has set them. The scene toggles are rebuilt by InitScenes when
 * switching to or from time 21, and the day and night skybox lists are fetched once and then
 * reused. ignoreValueChange holds back the per-control events while ChooseTime pushes stored
 * values into the controls.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnvironmentSettingView : ViewPresenter
{
    /// <summary>
    /// Toggle for the environment's own skybox. It is also the template cloned for each downloaded
    /// scene, and it always stays at scenes[0].
    /// </summary>
    public Toggle defaultScene;
    /// <summary>
    /// scenes[0] is defaultScene and scenes[i + 1] is the toggle for item i of the current day or
    /// night list. It is null until the first InitScenes call fills it.
    /// </summary>
    private Toggle[] scenes;
    private MJTextureLoader textureLoader;
    public PaletteSubIIView sunPalette;
    public PaletteSubIIView ambientPalette;
    private Toggle lowQuality;
    private Toggle mediumQuality;
    private Toggle highQuality;
    /// <summary>
    /// The live configuration that feeds the skybox material. It is null until ChooseTime assigns
    /// HousePlanHelper.Environment.
    /// </summary>
    private EnvironmentConfig environmentConfig;
    /// <summary>
    /// The plan's saved entry for the same time as environmentConfig. Handlers write both so that
    /// the change shows now and is also saved with the plan.
    /// </summary>
    private EnvironmentSetting environmentSetting;
    /// <summary>
    /// True only inside ChooseTime while controls are reloaded. During that time the sun handlers
    /// still copy values but raise no per-control events.
    /// </summary>
    private bool ignoreValueChange;
    /// <summary>
    /// Time of the previously chosen environment, or -1 before any choice. ChooseTime reads it to
    /// detect leaving the night time 21.
    /// </summary>
    private int lastTime = -1;
    private CanvasGroup sunGroup;
    private Color normalColor = new Color(1, 1, 1);
    private Color selectColor = new Color(250f / 255, 140f / 255, 19f / 255);
    private Slider skyboxRotationSlider;
    private Slider sunIntensitySlider;
    /// <summary>
    /// Cached skybox lists for day and night. Each stays null until its first request succeeds, so
    /// a failed request is retried on the next switch.
    /// </summary>
    private List<Lanvafen.HouseBox.Models.AssetItem> dayScenes;
    private List<Lanvafen.HouseBox.Models.AssetItem> nightScenes;
    private List<Lanvafen.HouseBox.Models.AssetItem> outdoorScenes = new List<Lanvafen.HouseBox.Models.AssetItem>();

    protected override void WhenStart()
    {
        skyboxRotationSlider = transform.Find("SkyBox/Slider").GetComponent<Slider>();
        Text rotationValue = skyboxRotationSlider.handleRect.Find("Text").GetComponent<Text>();
        // The rotation slider has no ignoreValueChange check. The label shows the value with a
        // degree sign, for example 90 becomes "90°".
        skyboxRotationSlider.onValueChanged.AddListener((value) =>
        {
            environmentSetting.SkyboxRotation = value;  //旋转角度赋值，下次读项目配置用
            environmentConfig.SkyboxRotation = value;   //启动软件就要读的设置配置项，环境配置项
            environmentConfig.SkyboxMaterial.SetFloat("_Rotation", value);  //设置skybox旋转角度
            rotationValue.text = value + "°";
        });

        transform.Find("Reset").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Reset looks up the template environment for the plan's current sun time and replaces
            // the plan's saved entry for that time with it.
            var environment = ConfigHelper.EnvironmentProfile.Environments.Find((m) => m.Time == HousePlanHelper.Plan.SunLight.Time);  //找到模板的环境配置项
            var index = HousePlanHelper.Plan.EnvironmentSettings.FindIndex((m) => m.Time == environment.Time);  //找到设置项的下标
            HousePlanHelper.Plan.EnvironmentSettings[index] = environment;  //覆盖设置的环境配置项=模板的环境配置项

            // Switching the default toggle on runs its listener, which clears the skybox id and
            // restores the environment's own cubemap. If the toggle is already on, Unity raises no
            // event.
            defaultScene.isOn = true;
            // ChooseTime indexes ConfigHelper.EnvironmentProfile.Environments with an index found
            // in the plan's EnvironmentSettings, so both lists must be in the same order.
            ChooseTime(index);  //选中世界表的配置
        });
        lowQuality = transform.Find("Quality/Low").GetComponent<Toggle>();
        mediumQuality = transform.Find("Quality/Medium").GetComponent<Toggle>();
        highQuality = transform.Find("Quality/High").GetComponent<Toggle>();
        // Only Low and Medium are matched exactly, and every other quality value selects the High
        // toggle.
        switch (EnvironmentHelper.Quality)  //环境质量设置
        {
            case Quality.Low:
                lowQuality.isOn = true;
                lowQuality.GetComponentInChildren<Text>().color = selectColor;
                break;
            case Quality.Medium:
                mediumQuality.isOn = true;
                mediumQuality.GetComponentInChildren<Text>().color = selectColor;
                break;
            default:
                highQuality.isOn = true;
                highQuality.GetComponentInChildren<Text>().color = selectColor;
                break;
        }
        // Only the turning-on event is handled. The label colour is flipped between normalColor
        // and selectColor rather than set, so it alternates on each selection.
        lowQuality.onValueChanged.AddListener((isOn) =>
        {
            if (!isOn) return;
            EnvironmentHelper.SetQuality(Quality.Low);
            if (lowQuality.GetComponentInChildren<Text>().color == normalColor)
            {
                lowQuality.GetComponentInChildren<Text>().color = selectColor;
            }
            else
            {
                lowQuality.GetComponentInChildren<Text>().color = normalColor;
            }
        });
        // Same pattern as the low toggle, applied to Medium.
        mediumQuality.onValueChanged.AddListener((isOn) =>
        {
            if (!isOn) return;
            EnvironmentHelper.SetQuality(Quality.Medium);
            if (mediumQuality.GetComponentInChildren<Text>().color == normalColor)
            {
                mediumQuality.GetComponentInChildren<Text>().color = selectColor;
            }
            else
            {
                mediumQuality.GetComponentInChildren<Text>().color = normalColor;
            }
        });
        // Same pattern as the low toggle, applied to High.
        highQuality.onValueChanged.AddListener((isOn) =>
        {
            if (!isOn) return;
            EnvironmentHelper.SetQuality(Quality.High);
            if (highQuality.GetComponentInChildren<Text>().color == normalColor)
            {
                highQuality.GetComponentInChildren<Text>().color = selectColor;
            }
            else
            {
                highQuality.GetComponentInChildren<Text>().color = normalColor;
            }
        });

        // The "loading_tex16x9" sprite's texture is handed to the loader used for scene
        // thumbnails.
        textureLoader = new MJTextureLoader(Singleton<UIManager>.Instance.GetSprite("loading_tex16x9").texture);
        var environments = ConfigHelper.EnvironmentProfile.Environments;    //指向canvas的Panel下的所用环境配置项
        // Filled by index in the template callback. It is used at the end of WhenStart to switch
        // on the plan's current time.
        var times = new Toggle[environments.Count];
        // The time toggles are laid out horizontally with no spacing, and the parent is not
        // resized.
        InstantiateListTemplate(environments, transform.Find("Time/Times/Template").gameObject, false, 0, false, (index, obj) =>
        {
            var toggle = obj.GetComponentInChildren<Toggle>();
            times[index] = toggle;

            var image = obj.transform.Find("Image").GetComponent<Image>();
            image.sprite = environments[index].Icon;
            var text = obj.transform.Find("Image/Text").GetComponent<Text>();
            text.text = environments[index].Name;
            text.gameObject.AddComponent<LanguageItem>();
            // On selection, the icon and label fade to full opacity over 0.25 s and ChooseTime
            // loads that environment. On deselection they fade to half opacity.
            toggle.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    image.DOFade(1, 0.25f).Play();
                    text.DOFade(1, 0.25f).Play();

                    ChooseTime(index);
                }
                else
                {
                    image.DOFade(0.5f, 0.25f).Play();
                    text.DOFade(0.5f, 0.25f).Play();
                }
            });
        });

        sunGroup = transform.Find("SunLight").GetComponent<CanvasGroup>();

        // The handler ignores isOn, so it runs when the toggle is switched off as well as on. Each
        // time it resets the skybox id and reapplies the environment's default cubemap.
        defaultScene.onValueChanged.AddListener((isOn) =>
        {
            environmentConfig.SkyboxId = string.Empty;
            ChooseSkybox(environmentConfig.Skybox, environmentConfig.SkyboxId);
        });
        sunIntensitySlider = transform.Find("SunLight/Intensity/Slider").GetComponent<Slider>();
        sunIntensitySlider.onValueChanged.AddListener((value) =>
        {
            environmentSetting.SunIntensity = value;
            environmentConfig.SunIntensity = value;
            // For times up to 19, skybox exposure follows intensity at 0.85. For example,
            // intensity 1.2 gives exposure 1.02 in the config, the setting and the material's
            // _Exposure. Later times keep their exposure.
            if (environmentConfig.Time <= 19)
            {
                environmentConfig.SkyboxExposure = value * 0.85f;
                environmentSetting.SkyboxExposure = value * 0.85f;
                environmentConfig.SkyboxMaterial.SetFloat("_Exposure", environmentConfig.SkyboxExposure);
            }
            if (!ignoreValueChange) EventDispatcher.TriggerEvent(MyEventType.ChangeSunIntensity);
        });
        sunPalette.OnValueChange += SunPalette_OnValueChange;
        ambientPalette.OnValueChange += AmbientPalette_OnValueChange;

        // Switching this toggle on runs its listener and so ChooseTime. If no environment matches
        // the plan's time, FindIndex returns -1 and the indexing throws.
        var index1 = environments.FindIndex((m) => m.Time == HousePlanHelper.Plan.SunLight.Time);
        times[index1].isOn = true;
    }

    /// <summary>
    /// Copies the colour into both the saved setting and the live config. The event is skipped
    /// while ChooseTime reloads the palettes.
    /// </summary>
    private void SunPalette_OnValueChange(UnityEngine.Color color)
    {
        environmentSetting.SunColor = color;
        environmentConfig.SunColor = color;
        if (!ignoreValueChange) EventDispatcher.TriggerEvent(MyEventType.ChangeSunColor);
    }

    private void AmbientPalette_OnValueChange(UnityEngine.Color color)
    {
        environmentSetting.AmbientColor = color;
        environmentConfig.AmbientColor = color;
        if (!ignoreValueChange) EventDispatcher.TriggerEvent(MyEventType.ChangeAmbientColor);
    }

    /// <summary>
    /// Makes the environment at index the current one. It records its time in the plan, rebinds the
    /// setting and config, rebuilds the scene list when needed, dims the sun controls for late
    /// times, reloads the controls and raises one ChangeEnvironmentSetting event.
    /// </summary>
    private void ChooseTime(int index)
    {
        var environment = ConfigHelper.EnvironmentProfile.Environments[index];
        HousePlanHelper.Plan.SunLight.Time = environment.Time;  //方案设置环境的开关时间模板=当前选中的环境开关时间项
        environmentSetting = HousePlanHelper.Plan.EnvironmentSettings.Find((m) => m.Time == environment.Time);   //找到方案设置对应的环境设置项
        HousePlanHelper.Environment = environmentSetting;   //重新赋值当前环境配置项
        // The setter puts a copy in the plan in its place; the copy is what the plan saves.
        environmentSetting = HousePlanHelper.Plan.EnvironmentSettings.Find((m) => m.Time == environment.Time);
        environmentConfig = HousePlanHelper.Environment;    //使用当前HousePlanHelper.Environment模块的环境配置项

        // The list is rebuilt only on entering or leaving time 21, or when none exists yet. For
        // example, 12 to 17 keeps the day toggles, 17 to 21 loads the night list and 21 to 8
        // reloads the day list.
        if (environment.Time == 21 || lastTime == 21 || scenes == null) InitScenes(environment);
        // Times after 19 fade the sun group to 0.25 and lock it. This matches the intensity
        // handler, which only changes exposure for 19 and earlier.
        if (environment.Time > 19)
        {
            sunGroup.alpha = 0.25f;
            sunGroup.interactable = false;
        }
        else
        {
            sunGroup.alpha = 2;
            sunGroup.interactable = true;
        }

        // The found index is shifted by one because scenes[0] is the default toggle, so a match at
        // 2 turns on scenes[3]. With no match (-1), the toggles are left as they are.
        var index2 = outdoorScenes.FindIndex((m) => m.Id == HousePlanHelper.Environment.SkyboxId);
        if (index2 != -1)
        {
            ++index2; scenes[index2].isOn = true;
        }

        skyboxRotationSlider.value = environmentConfig.SkyboxRotation;
        // Set after the rotation slider, whose handler has no check. It holds back events from the
        // intensity slider and the palette Init calls until the single event below.
        ignoreValueChange = true;
        sunIntensitySlider.value = environmentConfig.SunIntensity;
        sunPalette.Init((HSBColor)environmentConfig.SunColor);
        ambientPalette.Init((HSBColor)environmentConfig.AmbientColor);
        // Recorded for the next call's night test.
        lastTime = environment.Time;
        EventDispatcher.TriggerEvent(MyEventType.ChangeEnvironmentSetting);
        ignoreValueChange = false;
    }

    /// <summary>
    /// Points the default toggle at the environment's thumbnail and destroys every cloned toggle
    /// from index 1, keeping defaultScene. It then shows the night list for time 21 or the day list
    /// otherwise. The first use of each list fetches page 1 with up to 100 skybox assets filtered
    /// by the "Night" or "Day" option. On any status other than OK, no toggles are created.
    /// </summary>
    private void InitScenes(EnvironmentConfig environment)
    {
        defaultScene.transform.Find("Background").GetComponent<RawImage>().texture = environment.SkyboxThumb;
        if (scenes != null)
        {
            for (var i = 1; i < scenes.Length; ++i) Destroy(scenes[i].gameObject);
        }

        if (environment.Time == 21)
        {
            if (nightScenes == null)
            {
                var optionId = WebConfigHelper.GetOptionIdByAlias("Night");
                Lanvafen.HouseBox.APIHelper.GetAssetItems(WebConfigHelper.GetCategoryByAlias("Skybox").Id, page: 1, pageSize: 100, options: optionId.ToString(), libraryType: WebConfigHelper.GetLibraryTypeId(LibraryType.General), onComplete: (result, status) =>
                {
                    if (status == HTTPStatus.OK)
                    {
                        nightScenes = result.Items;
                        InstantiateScenes(nightScenes);
                    }
                });
            }
            else InstantiateScenes(nightScenes);
        }
        else
        {
            if (dayScenes == null)
            {
                var optionId = WebConfigHelper.GetOptionIdByAlias("Day");
                Lanvafen.HouseBox.APIHelper.GetAssetItems(WebConfigHelper.GetCategoryByAlias("Skybox").Id, 1, 100, options: optionId.ToString(), libraryType: WebConfigHelper.GetLibraryTypeId(LibraryType.General), onComplete: (result, status) =>
                {
                    if (status == HTTPStatus.OK)
                    {
                        dayScenes = result.Items;
                        InstantiateScenes(dayScenes);
                    }
                });
            }
            else
                InstantiateScenes(dayScenes);
        }
    }

    /// <summary>
    /// Rebuilds scenes with one extra slot for defaultScene. It clones defaultScene for each asset
    /// in a row with 5 spacing and resizes the parent content to fit.
    /// </summary>
    private void InstantiateScenes(List<Lanvafen.HouseBox.Models.AssetItem> assetItem)
    {
        scenes = new Toggle[assetItem.Count + 1];
        scenes[0] = defaultScene;
        InstantiateListTemplate<Lanvafen.HouseBox.Models.AssetItem>(assetItem, defaultScene.gameObject, false, 5, true, (i, obj) =>
        {
            var background = obj.transform.Find("Background").GetComponent<RawImage>();
            // The callback checks background, because Unity treats a destroyed component as false,
            // as happens after InitScenes removes the toggle.
            background.texture = textureLoader[WebConfigHelper.Config.PicturePath + assetItem[i].Thumb, (tex) => { if (background) background.texture = tex; }];

            var scene = obj.GetComponent<Toggle>();
            // A clone copies the template's isOn, so it is cleared here.
            scene.isOn = false;
            scene.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    // Selecting a scene syncs the asset detail, shows download progress on the
                    // toggle and loads the asset. Only content that turns out to be a Cubemap is
                    // applied, and anything else is ignored.
                    AssetHelper.SyncAssetDetail(assetItem[i], (detail) =>
                    {
                        BundleProgressView.Show(scene.GetComponent<RectTransform>(), assetItem[i].Id, placeHolderScale: 0.75f);
                        AssetHelper.Load(HousePlanHelper.Plan.Id, assetItem[i].Id, (status, progress) => { }, (content) =>
                        {
                            if (content is Cubemap cubemap)
                            {
                                ChooseSkybox(cubemap, assetItem[i].Id);
                            }
                        });
                    });
                }
            });

            scenes[i + 1] = scene;
        });
    }

    /// <summary>
    /// Outside night, the id is written to every non-21 setting in the plan, so all day times share
    /// one skybox. At night only the current setting changes. The live config id and the material's
    /// _Tex are updated in both cases.
    /// </summary>
    private void ChooseSkybox(Cubemap cubemap, string id) //切换天空盒，方案/HmtPlan/HousePlan/EnvironmentSettings/Skybox
    {
        if (environmentConfig.Time != 21)   //如果环境不是夜间
        {
            foreach (var item in HousePlanHelper.Plan.EnvironmentSettings)  //遍历方案的环境设置
            {
                if (item.Time != 21)    //如果环境不是夜间
                    item.SkyboxId = id; //设置Id

            }
        }
        else
        {
            environmentSetting.SkyboxId = id;
        }
        environmentConfig.SkyboxId = id;
        environmentConfig.SkyboxMaterial.SetTexture("_Tex", cubemap);
    }

    /// <summary>
    /// Clones template under its parent, names each clone by its index and steps it along one axis
    /// by the template size plus spacing. An active template takes slot 0, so for a horizontal
    /// layout with width 200 and spacing 5, clone 0 sits at +205 and clone 1 at +410. With
    /// isScrollRect, the parent grows to the slot count, here 3 items giving 4 × 205 = 820.
    /// </summary>
    private void InstantiateListTemplate<T>(List<T> items, GameObject template, bool isVertical, float spacing, bool isScrollRect, Action<int, GameObject> action)
    {
        var transform = template.transform.parent;
        var offset = template.GetComponent<RectTransform>().sizeDelta;
        var originPosition = template.GetComponent<RectTransform>().anchoredPosition;
        for (int i = 0; i < items.Count; ++i)
        {
            var obj = GameObject.Instantiate(template);
            obj.name = i.ToString();
            obj.SetActive(true);
            obj.transform.SetParent(transform, false);
            obj.GetComponent<RectTransform>().anchoredPosition =
                originPosition + (isVertical ?
                                            new Vector2(0, (spacing > 0 ? -(offset.y + spacing) : offset.y - spacing) * (template.activeSelf ? i + 1 : i)) :
                                            new Vector2((offset.x + spacing) * (template.activeSelf ? i + 1 : i), 0));
            action(i, obj);
        }
        if (isScrollRect)
        {
            var contentRect = template.transform.parent.GetComponent<RectTransform>();
            if (isVertical)
                contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, (template.activeSelf ? items.Count + 1 : items.Count) * (offset.y + Mathf.Abs(spacing)));
            else
                contentRect.sizeDelta = new Vector2((template.activeSelf ? items.Count + 1 : items.Count) * (offset.x + Mathf.Abs(spacing)), contentRect.sizeDelta.y);
        }
    }

    protected override void WhenDestroy()
    {
        // Releases the textures held by the thumbnail loader.
        textureLoader.DestroyTexture();
    }
}
