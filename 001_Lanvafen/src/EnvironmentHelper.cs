/*
 * Controls render quality. Init caches the camera's post-process profile and then applies the
 * saved quality. SetQuality maps Quality to a named Unity quality level and toggles ambient
 * occlusion and screen-space reflections on that profile, so Init must run before any quality or
 * bloom change. A lock flag lets one caller pin a quality until RestoreQuality clears it.
 */
using Lanvafen.MelvoVio.Models;
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using DG.Tweening;

public static class EnvironmentHelper
{
    /// <summary>
    /// Once it is set through SetQuality(…, lockQuality: true), later SetQuality calls only save
    /// the config and return, until RestoreQuality resets the flag.
    /// </summary>
    public static bool lockQuality;

    public static Quality Quality
    {
        get;
        private set;
    }

    public static PostProcessProfile Profile { get; set; }

    public static void Init()
    {
        Profile = CameraControl.Instance.GetComponentInChildren<PostProcessVolume>().profile;

        ResetQuality();
    }

    public static void SetModelLibraryQuality()
    {
        // Sets a fixed grey ambient and the "Display" level, and does not touch the lock, the
        // Quality property or the saved config.
        RenderSettings.ambientLight = new Color32(167, 167, 167, 255);

        var names = QualitySettings.names;
        for (int i = 0; i < names.Length; i++)
        {
            if (names[i] == "Display")
            {
                QualitySettings.SetQualityLevel(i, true);
                break;
            }
        }
    }

    public static void ResetQuality()
    {
        var value = ConfigHelper.GetConfigValue("Quality", "High");
        SetQuality((Quality)Enum.Parse(typeof(Quality), value), true);
    }

    public static void RestoreQuality()
    {
        // Unlike ResetQuality, this clears the lock first, so the saved quality is actually
        // applied again.
        lockQuality = false;
        var value = ConfigHelper.GetConfigValue("Quality", "High");
        SetQuality((Quality)Enum.Parse(typeof(Quality), value), true);
    }

    public static void SetQuality(Quality quality, bool saveConfig = true,bool lockQuality = false)
    {
        // The choice is saved before the lock check, so a call made while locked still persists
        // the user's choice for later.
        if (saveConfig)
            ConfigHelper.SetConfigValue("Quality", quality.ToString());

        if (EnvironmentHelper.lockQuality)
            return;

        EnvironmentHelper.lockQuality = lockQuality;

        string qualityName;

        // Low maps to "Good" with no AO and no SSR, Medium maps to "Beautiful" with AO only, and
        // High or any other value maps to "Fantastic" with both.
        switch (quality)
        {
            case Quality.Low:
                qualityName = "Good";
                EnableAO(false);
                EnableSSR(false);
                break;
            case Quality.Medium:
                qualityName = "Beautiful";
                EnableAO(true);
                EnableSSR(false);
                break;
            case Quality.High:
            default:
                qualityName = "Fantastic";
                EnableAO(true);
                EnableSSR(true);
                break;
        }

        var names = QualitySettings.names;
        // If no level has this name, the Unity level stays unchanged, but AO and SSR are still
        // toggled and the event still fires.
        for (int i = 0; i < names.Length; i++)
        {
            if (names[i] == qualityName)
            {
                QualitySettings.SetQualityLevel(i, true);
                break;
            }
        }

        Quality = quality;
        EventDispatcher.TriggerEvent(MyEventType.ChangeDisplayQuality, quality.ToString());
    }

    private static void EnableAO(bool isOn)
    {
        Profile.TryGetSettings(out AmbientOcclusion ao);
        ao.active = isOn;
    }

    private static void EnableSSR(bool isOn)
    {
        Profile.TryGetSettings(out ScreenSpaceReflections ssr);
        ssr.active = isOn;
    }

    public static void EnableBloom(bool isOn)
    {
        Profile.TryGetSettings(out Bloom bloom);
        bloom.active = isOn;
    }
}
