// Stand-in for the Unity engine (UnityEngine.RenderSettings, QualitySettings, LightmapSettings, LightmapData, LightmapsMode, ReflectionProbe, Skybox): scene-wide rendering settings kept as set.
using System;

namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color ambientLight { get => ambientSkyColor; set => ambientSkyColor = value; }
        public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
        public static Material skybox { get; set; }
        public static Light sun { get; set; }
    }

    public enum ShadowQuality
    {
        Disable = 0,
        HardOnly = 1,
        All = 2,
    }

    /// <summary>The quality levels (Unity's former default names, which the project's settings look up, and its model-library level Display) and the settings of the current one.</summary>
    public static class QualitySettings
    {
        private static readonly string[] s_Names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic", "Display" };
        private static int s_Level = 5;

        public static string[] names => (string[])s_Names.Clone();

        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            if (index < 0 || index >= s_Names.Length) return;
            s_Level = index;
            // Unity takes each level's settings from the project's quality settings, but this stub
            // derives them from the index alone: index 3, for example, gives all shadows, 2x
            // antialiasing and 2 pixel lights.
            shadows = index <= 1 ? ShadowQuality.Disable : index == 2 ? ShadowQuality.HardOnly : ShadowQuality.All;
            antiAliasing = index >= 4 ? (index == 5 ? 8 : 4) : index == 3 ? 2 : 0;
            pixelLightCount = index <= 1 ? 0 : index == 2 ? 1 : index == 3 ? 2 : index == 4 ? 3 : 4;
        }

        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static int antiAliasing { get; set; } = 8;
        public static int pixelLightCount { get; set; } = 4;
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
    }

    public class ReflectionProbe : Behaviour
    {
        public Vector3 size { get; set; } = new Vector3(10f, 10f, 10f);
        public Vector3 center { get; set; }
        public float intensity { get; set; } = 1f;
        public int resolution { get; set; } = 128;
        public bool hdr { get; set; } = true;
        public bool boxProjection { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
        public Texture customBakedTexture { get; set; }
        public Texture bakedTexture { get; set; }
        public Texture texture => customBakedTexture != null ? customBakedTexture : bakedTexture;

        public Bounds bounds => new Bounds(transform.position + center, size);

        /// <summary>
        /// Only counts requests to give each one a new id. A given targetTexture is ignored and
        /// never drawn into, whereas Unity renders the probe into it.
        /// </summary>
        private int m_RenderId;

        /// <summary>Nothing renders: each request finishes at once.</summary>
        public int RenderProbe(RenderTexture targetTexture = null) => ++m_RenderId;
    }

    /// <summary>A camera's own skybox material.</summary>
    public class Skybox : Behaviour
    {
        public Material material { get; set; }
    }
}

