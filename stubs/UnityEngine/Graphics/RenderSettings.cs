// Stand-in for the Unity engine (UnityEngine.RenderSettings, QualitySettings, LightmapSettings, LightmapData, LightmapsMode, ReflectionProbe, Skybox): scene-wide rendering settings kept as set.
using System;

namespace UnityEngine
{
    public enum FogMode
    {
        Linear = 1,
        Exponential = 2,
        ExponentialSquared = 3,
    }

    public enum DefaultReflectionMode
    {
        Skybox = 0,
        Custom = 1,
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get => ambientSkyColor; set => ambientSkyColor = value; }
        public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
        public static Color ambientEquatorColor { get; set; } = new Color(0.114f, 0.125f, 0.133f, 1f);
        public static Color ambientGroundColor { get; set; } = new Color(0.047f, 0.043f, 0.035f, 1f);
        public static float ambientIntensity { get; set; } = 1f;
        public static Color subtractiveShadowColor { get; set; } = new Color(0.42f, 0.478f, 0.627f, 1f);
        public static Material skybox { get; set; }
        public static Light sun { get; set; }
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static float reflectionIntensity { get; set; } = 1f;
        public static int reflectionBounces { get; set; } = 1;
        public static DefaultReflectionMode defaultReflectionMode { get; set; } = DefaultReflectionMode.Skybox;
        public static int defaultReflectionResolution { get; set; } = 128;
        public static Cubemap customReflection { get; set; }
        public static float haloStrength { get; set; } = 0.5f;
        public static float flareStrength { get; set; } = 1f;
        public static float flareFadeSpeed { get; set; } = 3f;
    }

    public enum ShadowQuality
    {
        Disable = 0,
        HardOnly = 1,
        All = 2,
    }

    public enum ShadowResolution
    {
        Low = 0,
        Medium = 1,
        High = 2,
        VeryHigh = 3,
    }

    public enum AnisotropicFiltering
    {
        Disable = 0,
        Enable = 1,
        ForceEnable = 2,
    }

    /// <summary>The quality levels (Unity's default list) and the settings of the current one.</summary>
    public static class QualitySettings
    {
        private static readonly string[] s_Names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        private static int s_Level = 5;

        public static string[] names => (string[])s_Names.Clone();

        public static int GetQualityLevel() => s_Level;

        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            if (index < 0 || index >= s_Names.Length) return;
            s_Level = index;
            shadows = index <= 1 ? ShadowQuality.Disable : index == 2 ? ShadowQuality.HardOnly : ShadowQuality.All;
            antiAliasing = index >= 4 ? (index == 5 ? 8 : 4) : index == 3 ? 2 : 0;
            pixelLightCount = index <= 1 ? 0 : index == 2 ? 1 : index == 3 ? 2 : index == 4 ? 3 : 4;
        }

        public static void IncreaseLevel(bool applyExpensiveChanges = false) => SetQualityLevel(Math.Min(s_Level + 1, s_Names.Length - 1), applyExpensiveChanges);

        public static void DecreaseLevel(bool applyExpensiveChanges = false) => SetQualityLevel(Math.Max(s_Level - 1, 0), applyExpensiveChanges);

        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.High;
        public static float shadowDistance { get; set; } = 150f;
        public static int shadowCascades { get; set; } = 4;
        public static int antiAliasing { get; set; } = 8;
        public static int pixelLightCount { get; set; } = 4;
        public static int vSyncCount { get; set; } = 1;
        public static int masterTextureLimit { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.ForceEnable;
        public static float lodBias { get; set; } = 2f;
        public static bool realtimeReflectionProbes { get; set; } = true;
        public static bool softParticles { get; set; } = true;
    }

    public enum LightmapsMode
    {
        NonDirectional = 0,
        CombinedDirectional = 1,
    }

    /// <summary>One baked lightmap: its color, direction and shadow-mask textures.</summary>
    public class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
        public Texture2D lightmapDir { get; set; }
        public Texture2D shadowMask { get; set; }
        public Texture2D lightmapLight { get => lightmapColor; set => lightmapColor = value; }
    }

    public static class LightmapSettings
    {
        private static LightmapData[] s_Lightmaps = new LightmapData[0];

        /// <summary>The installed lightmaps (null installs none).</summary>
        public static LightmapData[] lightmaps
        {
            get => (LightmapData[])s_Lightmaps.Clone();
            set => s_Lightmaps = value == null ? new LightmapData[0] : (LightmapData[])value.Clone();
        }

        public static LightmapsMode lightmapsMode { get; set; } = LightmapsMode.CombinedDirectional;
    }

    public class ReflectionProbe : Behaviour
    {
        public Vector3 size { get; set; } = new Vector3(10f, 10f, 10f);
        public Vector3 center { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float intensity { get; set; } = 1f;
        public int resolution { get; set; } = 128;
        public bool hdr { get; set; } = true;
        public bool boxProjection { get; set; }
        public float blendDistance { get; set; } = 1f;
        public int importance { get; set; } = 1;
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
        public Texture customBakedTexture { get; set; }
        public Texture bakedTexture { get; set; }
        public Texture texture => customBakedTexture != null ? customBakedTexture : bakedTexture;

        public Bounds bounds => new Bounds(transform.position + center, size);

        private int m_RenderId;

        /// <summary>Nothing renders: each request finishes at once.</summary>
        public int RenderProbe(RenderTexture targetTexture = null) => ++m_RenderId;

        public bool IsFinishedRendering(int renderId) => true;
    }

    /// <summary>A camera's own skybox material.</summary>
    public class Skybox : Behaviour
    {
        public Material material { get; set; }
    }
}

