// Stand-in for the Unity engine (UnityEngine.GL, Graphics, GUI, GUILayout, GUIStyle, GUIContent, Gizmos): immediate-mode drawing calls that draw nothing; GUI buttons are never pressed.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Low-level drawing: the calls keep the matrix stack balanced and draw nothing.</summary>
    public static class GL
    {
        public const int LINES = 1;

        private static readonly Stack<Matrix4x4> s_Stack = new Stack<Matrix4x4>();
        private static int s_Mode = -1;

        public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;

        public static void PushMatrix() => s_Stack.Push(modelview);

        public static void PopMatrix()
        {
            if (s_Stack.Count > 0) modelview = s_Stack.Pop();
            else Debug.LogError("GL.PopMatrix: matrix stack empty");
        }

        /// <summary>
        /// The rectangle is ignored in this stub. In Unity it sets the pixel area that later GL
        /// drawing maps to.
        /// </summary>
        public static void Viewport(Rect pixelRect) { }

        public static void Begin(int mode)
        {
            if (s_Mode != -1) Debug.LogError("GL.Begin already called");
            s_Mode = mode;
        }

        public static void End() => s_Mode = -1;

        /// <summary>
        /// Vertex, Color, Clear and Flush do nothing here. In Unity, vertices between Begin and End
        /// build the primitives, Clear clears the render target and Flush sends pending commands to
        /// the GPU.
        /// </summary>
        public static void Vertex(Vector3 v) { }
        public static void Color(Color c) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
        public static void Flush() { }
    }

    /// <summary>Drawing helpers; nothing draws.</summary>
    public static class Graphics
    {
        /// <summary>
        /// Every Blit copies nothing here. Unity draws the source into the destination, or to the
        /// screen, through the material's shader.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
        public static void Blit(Texture source, Material mat) { }
        public static void Blit(Texture source, Material mat, int pass) { }
        public static void Blit(Texture source, RenderTexture dest, Vector2 scale, Vector2 offset) { }

        public static void DrawTexture(Rect screenRect, Texture texture) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
    }

    /// <summary>Immediate-mode GUI (OnGUI): draws nothing; buttons and toggles are never clicked.</summary>
    public static class GUI
    {
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public static Color backgroundColor { get; set; } = new Color(1f, 1f, 1f, 1f);
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }
        public static int depth { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Label(Rect position, Texture image) { }
        public static void Label(Rect position, GUIContent content) { }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, Texture image) { }
        public static void Box(Rect position, GUIContent content) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
        /// <summary>
        /// Always false, as if the button were never clicked. Unity returns true on the frame the
        /// button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) => false;
        public static bool Button(Rect position, Texture image) => false;
        public static bool Button(Rect position, GUIContent content) => false;
        public static bool Button(Rect position, string text, GUIStyle style) => false;
        /// <summary>
        /// Gives back value unchanged. Unity flips it when the toggle is clicked.
        /// </summary>
        public static bool Toggle(Rect position, bool value, string text) => value;
    }

    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop = 1,
        ScaleToFit = 2,
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(Texture image, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static bool Button(Texture image, params GUILayoutOption[] options) => false;
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;
        public static void Space(float pixels) { }
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public class GUIContent
    {
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }

        public string text { get; set; } = string.Empty;
        public Texture image { get; set; }
        public string tooltip { get; set; } = string.Empty;

        public static GUIContent none => new GUIContent();
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = new Color(0f, 0f, 0f, 1f);
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            fontSize = other.fontSize;
            font = other.font;
            wordWrap = other.wordWrap;
            richText = other.richText;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
        }

        public string name { get; set; } = string.Empty;
        public int fontSize { get; set; }
        public Font font { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();

        public static GUIStyle none => new GUIStyle();
    }

    /// <summary>Scene-view helpers (editor only): draw nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
    }
}
