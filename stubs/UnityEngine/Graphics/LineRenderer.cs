// Stand-in for the Unity engine (UnityEngine.LineRenderer, TextMesh, TextAnchor, Font, Sprite): points, widths, colors and text kept; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LineAlignment
    {
        View = 0,
        TransformZ = 1,
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get => m_Positions.Length;
            set
            {
                if (value < 0) value = 0;
                Array.Resize(ref m_Positions, value);
            }
        }

        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = new Color(1f, 1f, 1f, 1f);
        public Color endColor { get; set; } = new Color(1f, 1f, 1f, 1f);
        public LineAlignment alignment { get; set; } = LineAlignment.View;

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.GetPosition index out of bounds!");
                return Vector3.zero;
            }
            return m_Positions[index];
        }

        /// <summary>Sets the first positions from the array (the count stays as it is).</summary>
        public void SetPositions(Vector3[] positions)
        {
            if (positions == null) return;
            int n = Math.Min(positions.Length, m_Positions.Length);
            Array.Copy(positions, m_Positions, n);
        }

        internal override Bounds ComputeLocalBounds() => BoundsUtil.FromPoints(m_Positions);

        internal override Bounds ComputeWorldBounds()
        {
            if (useWorldSpace)
            {
                if (m_Positions.Length == 0) return new Bounds(transform.position, Vector3.zero);
                var b = BoundsUtil.FromPoints(m_Positions);
                float w = Math.Max(startWidth, endWidth) * widthMultiplier;
                return new Bounds(b.center, b.size + new Vector3(w, w, w));
            }
            return base.ComputeWorldBounds();
        }
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8,
    }

    public enum TextAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }

    /// <summary>3D text: keeps its string and style.</summary>
    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
        public int fontSize { get; set; }
        public bool richText { get; set; } = true;
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public Font font { get; set; }
        public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
        public TextAlignment alignment { get; set; } = TextAlignment.Left;
    }

    /// <summary>A font asset: its name and the sizes asked of it.</summary>
    public class Font : Object
    {
        public Font() { name = string.Empty; }

        public Font(string name) { this.name = name; }

        public Material material { get; set; }
        public string[] fontNames { get; set; } = new string[0];
        /// <summary>
        /// This is always true in this stub, whereas Unity's Font.dynamic gives false for an
        /// imported font that is not dynamic.
        /// </summary>
        public bool dynamic => true;
        public int fontSize { get; set; }

        /// <summary>
        /// No operating-system font is looked up here; the stub only records the name and size.
        /// Unity builds a real font from the installed OS font.
        /// </summary>
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname) { fontNames = new[] { fontname }, fontSize = size };

        public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size) =>
            new Font(fontnames != null && fontnames.Length > 0 ? fontnames[0] : string.Empty) { fontNames = fontnames ?? new string[0], fontSize = size };
    }

    public enum SpriteMeshType
    {
        FullRect = 0,
        Tight = 1,
    }

    /// <summary>A rectangle of a texture with a pivot (in pixels) and a pixels-per-unit scale.</summary>
    public class Sprite : Object
    {
        private Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>The pivot in pixels from the rectangle's bottom-left corner.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }

        /// <summary>The box in units, the pivot at the origin.</summary>
        public Bounds bounds
        {
            get
            {
                float ppu = pixelsPerUnit == 0f ? 1f : pixelsPerUnit;
                var size = new Vector3(rect.width / ppu, rect.height / ppu, 0.2f);
                var center = new Vector3((rect.width * 0.5f - pivot.x) / ppu, (rect.height * 0.5f - pivot.y) / ppu, 0f);
                return new Bounds(center, size);
            }
        }

        /// <summary>The four corners in texture UV space (0..1), for the full rectangle.</summary>
        public Vector2[] uv
        {
            get
            {
                float w = texture != null && texture.width > 0 ? texture.width : 1f, h = texture != null && texture.height > 0 ? texture.height : 1f;
                float x0 = rect.x / w, y0 = rect.y / h, x1 = (rect.x + rect.width) / w, y1 = (rect.y + rect.height) / h;
                return new[] { new Vector2(x0, y1), new Vector2(x1, y1), new Vector2(x0, y0), new Vector2(x1, y0) };
            }
        }

        /// <summary>A sprite over a rectangle of the texture; pivot is normalized (0..1) within the rectangle.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, new Vector4(0, 0, 0, 0));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, new Vector4(0, 0, 0, 0));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, new Vector4(0, 0, 0, 0));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, new Vector4(0, 0, 0, 0));

        /// <summary>
        /// This stub ignores extrude and meshType, so uv always returns just the four rectangle
        /// corners. In Unity a Tight sprite gets a mesh that follows the opaque outline, and its uv
        /// has one entry per vertex of that mesh.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null) return null;
            if (rect.x < 0 || rect.y < 0 || rect.x + rect.width > texture.width + 0.001f || rect.y + rect.height > texture.height + 0.001f)
            {
                Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
                return null;
            }
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
                border = border,
                name = texture.name,
            };
        }
    }
}
