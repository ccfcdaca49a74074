// Stand-in for the Unity engine (UnityEngine.UI.Text): keeps its string and font settings; preferred size is estimated from the
// characters (wide CJK glyphs count a full em, Latin about half), as no font is rasterised.
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private static readonly Regex s_RichTag = new Regex(@"</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.Compiled);

        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private float m_LineSpacing = 1f;
        [SerializeField] private bool m_RichText = true;

        public Text()
        {
            m_Color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        }

        /// <summary>Never null: setting null stores an empty string, as Unity does.</summary>
        public virtual string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? string.Empty;
                if (m_Text == v) return;
                m_Text = v;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public Font font
        {
            get { return m_Font; }
            set { if (m_Font != value) { m_Font = value; SetAllDirty(); } }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { if (m_FontSize != value) { m_FontSize = value; SetVerticesDirty(); SetLayoutDirty(); } }
        }

        public override Texture mainTexture => s_WhiteTexture;

        private string[] VisibleLines()
        {
            string s = m_Text ?? string.Empty;
            if (m_RichText) s = s_RichTag.Replace(s, string.Empty);
            return s.Replace("\r\n", "\n").Split('\n');
        }

        private static float CharWidth(char c, int size)
        {
            if (c >= 0x2E80) return size;               // CJK ideographs, kana, full-width forms
            if (c == ' ') return size * 0.3f;
            if (char.IsUpper(c) || char.IsDigit(c)) return size * 0.6f;
            if (c == 'i' || c == 'l' || c == '.' || c == ',' || c == '\'' || c == '|' || c == '!') return size * 0.25f;
            return size * 0.5f;
        }

        /// <summary>Estimated width of the longest line, in pixels.</summary>
        public virtual float preferredWidth
        {
            get
            {
                float max = 0f;
                foreach (var line in VisibleLines())
                {
                    float w = 0f;
                    foreach (char c in line) w += CharWidth(c, m_FontSize);
                    if (w > max) max = w;
                }
                return max;
            }
        }

        /// <summary>Estimated height of all lines: the font size plus leading, times the line spacing.</summary>
        public virtual float preferredHeight
        {
            get
            {
                int lines = VisibleLines().Length;
                return lines * m_FontSize * 1.15f * m_LineSpacing;
            }
        }
    }
}
