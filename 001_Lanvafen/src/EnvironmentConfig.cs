/*
 * Holds one environment preset, made of sun and ambient lighting plus a skybox, and converts
 * implicitly to and from EnvironmentSetting. Going back to EnvironmentConfig restores the assets
 * (icon, cubemap, thumbnail) by looking up the matching Time in ConfigHelper.EnvironmentProfile.
 */
using Lanvafen.MelvoVio.Models;
using System;
using UnityEngine;

[Serializable]
public class EnvironmentConfig
{
    public string Name;
    public int Time;
    public Sprite Icon;
    public Color SunColor;
    public float SunIntensity;
    public Color AmbientColor;
   
    public Cubemap Skybox;
    public Texture SkyboxThumb;
    public Color SkyboxTint;
    public float SkyboxExposure;
    /// <summary>
    /// These fields are runtime-only and are not kept by Unity serialization of the profile asset.
    /// </summary>
    [NonSerialized]
    public Material SkyboxMaterial;
    [NonSerialized]
    public string SkyboxId;
    [NonSerialized]
    public float SkyboxRotation;

    public static implicit operator EnvironmentSetting(EnvironmentConfig config)
    {
        // Time 21 maps to Skybox -2 and keeps its own exposure. Any other time maps to -1 with
        // exposure set to SunIntensity × 0.85, so an intensity of 1.2 gives 1.02.
        return new EnvironmentSetting()
        {
            Time = config.Time,
            SunColor = config.SunColor,
            SunIntensity = config.SunIntensity,
            AmbientColor = config.AmbientColor,
            Skybox = config.Time == 21 ? -2 : -1,
            SkyboxExposure = config.Time == 21 ? config.SkyboxExposure : config.SunIntensity * 0.85f,
            SkyboxTint = config.SkyboxTint,
            SkyboxRotation = config.SkyboxRotation
        };
    }

    public static implicit operator EnvironmentConfig(EnvironmentSetting setting)
    {
        //环境配置不一定保存
        int time = Mathf.RoundToInt(setting.Time);

        var config = ConfigHelper.EnvironmentProfile.Environments.Find(m => m.Time == time);

        return new EnvironmentConfig()
        {
            Name = config.Name,
            Time = time,
            Icon = config.Icon,
            SunColor = setting.SunColor,
            SunIntensity = setting.SunIntensity,
            AmbientColor = setting.AmbientColor,
            Skybox = config.Skybox,
            SkyboxExposure = setting.Time == 21 ? setting.SkyboxExposure: setting.SunIntensity * 0.85f,
            SkyboxTint = setting.SkyboxTint,
            SkyboxThumb = config.SkyboxThumb,
            SkyboxId = setting.SkyboxId,
            SkyboxRotation = setting.SkyboxRotation
        };
    }
}
