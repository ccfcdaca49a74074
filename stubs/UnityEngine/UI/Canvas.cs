// Stand-in for the Unity engine (UnityEngine.Canvas, CanvasGroup, RenderMode, ICanvasRaycastFilter, UIVertex): UI roots and
// groups that keep what is set on them; nothing renders.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        public int sortingOrder;
        public bool overrideSorting;
        public float scaleFactor = 1f;
        public int targetDisplay;

        /// <summary>The topmost Canvas above (or this one).</summary>
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                var p = transform.parent;
                while (p != null)
                {
                    var c = p.GetComponent<Canvas>();
                    if (c != null) root = c;
                    p = p.parent;
                }
                return root;
            }
        }

        /// <summary>The camera that UI under this canvas is seen through (null for an overlay canvas).</summary>
        internal Camera eventCamera
        {
            get
            {
                var root = rootCanvas;
                return root.renderMode == RenderMode.ScreenSpaceOverlay ? null : root.worldCamera;
            }
        }
    }

    /// <summary>Fades and blocks a whole UI branch: alpha, interactable and blocksRaycasts are read by the Selectables and raycasts below it.</summary>
    public sealed class CanvasGroup : Behaviour, ICanvasRaycastFilter
    {
        private float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return blocksRaycasts;
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;
        public Vector2 uv2;
        public Vector2 uv3;

        public static UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero,
            normal = Vector3.back,
            tangent = new Vector4(1f, 0f, 0f, -1f),
            color = new Color32(255, 255, 255, 255),
            uv0 = Vector2.zero,
            uv1 = Vector2.zero,
            uv2 = Vector2.zero,
            uv3 = Vector2.zero
        };
    }
}
