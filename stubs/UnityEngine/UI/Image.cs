// Stand-in for the Unity engine (UnityEngine.UI.Image, RawImage): graphics that keep their sprite/texture and fill settings.
namespace UnityEngine.UI
{
    /// <summary>
    /// Drawn with the base single quad, so type, fillAmount and the sprite's UVs do not shape the
    /// mesh here, unlike Unity's sliced, tiled and filled meshes.
    /// </summary>
    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

        [SerializeField] private Sprite m_Sprite;
        private Sprite m_OverrideSprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value) return;
                m_Sprite = value;
                SetAllDirty();
            }
        }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
            set
            {
                if (m_OverrideSprite == value) return;
                m_OverrideSprite = value;
                SetAllDirty();
            }
        }

        public Type type
        {
            get { return m_Type; }
            set { if (m_Type != value) { m_Type = value; SetVerticesDirty(); } }
        }

        /// <summary>0..1, how much of a Filled image shows.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_FillAmount == v) return;
                m_FillAmount = v;
                SetVerticesDirty();
            }
        }

        public override Texture mainTexture
        {
            get
            {
                var s = overrideSprite;
                if (s == null) return s_WhiteTexture;
                return s.texture;
            }
        }
    }

    /// <summary>
    /// Also drawn with the base quad, with UVs always running from 0 to 1, while Unity maps them
    /// through uvRect.
    /// </summary>
    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                if (m_Texture == value) return;
                m_Texture = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
        }

        public Rect uvRect
        {
            get { return m_UVRect; }
            set
            {
                if (m_UVRect == value) return;
                m_UVRect = value;
                SetVerticesDirty();
            }
        }

        public override Texture mainTexture => m_Texture != null ? m_Texture : s_WhiteTexture;

        /// <summary>Sizes the rectangle to the texture's pixels times the uvRect part shown.</summary>
        public void SetNativeSize()
        {
            var tex = mainTexture;
            if (tex == null) return;
            int w = Mathf.RoundToInt(tex.width * uvRect.width);
            int h = Mathf.RoundToInt(tex.height * uvRect.height);
            var rt = rectTransform;
            if (rt == null) return;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(w, h);
        }
    }
}
