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

    public class Light : Behaviour
    {
        private float m_SpotAngle = 30f;

        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;

        public float spotAngle
        {
            get => m_SpotAngle;
            set => m_SpotAngle = Mathf.Clamp(value, 1f, 179f);
        }

        public LightShadows shadows { get; set; } = LightShadows.None;
        public float shadowBias { get; set; } = 0.05f;
        public float shadowNormalBias { get; set; } = 0.4f;
        public float shadowNearPlane { get; set; } = 0.2f;
        public Texture cookie { get; set; }
        public Flare flare { get; set; }
        public int cullingMask { get; set; } = -1;
        public LightRenderMode renderMode { get; set; } = LightRenderMode.Auto;
        public Vector2 areaSize { get; set; } = new Vector2(1f, 1f);
    }

    /// <summary>A lens flare asset (only referenced).</summary>
    public class Flare : Object
    {
    }
}
