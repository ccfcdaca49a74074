// Stand-in for the Unity engine (UnityEngine.Light, LightType, LightShadows and related enums): a light's settings kept; nothing is lit.
namespace UnityEngine
{
    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2,
        Area = 3,
        Rectangle = 3,
        Disc = 4,
    }

    public enum LightShadows
    {
        None = 0,
        Hard = 1,
        Soft = 2,
    }

    public enum LightRenderMode
    {
        Auto = 0,
        ForcePixel = 1,
        ForceVertex = 2,
    }

    public enum LightmapBakeType
    {
        Realtime = 4,
        Baked = 2,
        Mixed = 1,
    }

    public class Light : Behaviour
    {
        private float m_SpotAngle = 30f;

        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public float colorTemperature { get; set; } = 6570f;
        public float intensity { get; set; } = 1f;
        public float bounceIntensity { get; set; } = 1f;
        public float range { get; set; } = 10f;

        public float spotAngle
        {
            get => m_SpotAngle;
            set => m_SpotAngle = Mathf.Clamp(value, 1f, 179f);
        }

        public float innerSpotAngle { get; set; } = 21.8f;
        public LightShadows shadows { get; set; } = LightShadows.None;
        public float shadowStrength { get; set; } = 1f;
        public float shadowBias { get; set; } = 0.05f;
        public float shadowNormalBias { get; set; } = 0.4f;
        public float shadowNearPlane { get; set; } = 0.2f;
        public int shadowResolution { get; set; } = -1;
        public Texture cookie { get; set; }
        public float cookieSize { get; set; } = 10f;
        public Flare flare { get; set; }
        public int cullingMask { get; set; } = -1;
        public LightRenderMode renderMode { get; set; } = LightRenderMode.Auto;
        public LightmapBakeType lightmapBakeType { get; set; } = LightmapBakeType.Realtime;
        public Vector2 areaSize { get; set; } = new Vector2(1f, 1f);
        public bool useColorTemperature { get; set; }

        public static Light[] GetLights(LightType type, int layer)
        {
            var result = new System.Collections.Generic.List<Light>();
            foreach (var l in FindObjectsOfType<Light>())
                if (l.enabled && l.type == type && (l.cullingMask & (1 << layer)) != 0) result.Add(l);
            return result.ToArray();
        }
    }

    /// <summary>A lens flare asset (only referenced).</summary>
    public class Flare : Object
    {
    }
}
