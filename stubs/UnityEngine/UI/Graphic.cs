// Stand-in for the Unity engine (UnityEngine.UI.Graphic, MaskableGraphic): colour, raycast target and mesh building. A graphic
// marked dirty has OnPopulateMesh run into a VertexHelper at the next frame (as Unity does before drawing); nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static readonly List<Graphic> s_ActiveGraphics = new List<Graphic>();
        private static readonly List<Graphic> s_Dirty = new List<Graphic>();
        private static bool s_Hooked;

        protected static Material s_DefaultUI;

        protected static Texture2D s_WhiteTexture => Texture2D.whiteTexture;

        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        [SerializeField] protected Material m_Material;

        private bool m_VertsDirty;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color.Equals(value)) return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform => transform as RectTransform ?? GetComponent<RectTransform>();

        /// <summary>The nearest Canvas above this graphic.</summary>
        public Canvas canvas => GetComponentInParent<Canvas>();

        public virtual Material defaultMaterial => s_DefaultUI;

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set
            {
                if (m_Material == value) return;
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public virtual Texture mainTexture => s_WhiteTexture;

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_ActiveGraphics.Contains(this)) s_ActiveGraphics.Add(this);
            SetAllDirty();
        }

        protected override void OnDisable()
        {
            s_ActiveGraphics.Remove(this);
            base.OnDisable();
        }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetLayoutDirty() { }

        public virtual void SetVerticesDirty()
        {
            m_VertsDirty = true;
            Enqueue(this);
        }

        public virtual void SetMaterialDirty()
        {
            Enqueue(this);
        }

        /// <summary>The rectangle to build the mesh in (no pixel snapping here).</summary>
        public Rect GetPixelAdjustedRect()
        {
            var rt = rectTransform;
            return rt != null ? rt.rect : new Rect(0f, 0f, 0f, 0f);
        }

        /// <summary>Default mesh: one quad over the rectangle in the graphic's colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        /// <summary>Runs OnPopulateMesh now if the vertices are dirty.</summary>
        public virtual void Rebuild()
        {
            if (!m_VertsDirty) return;
            m_VertsDirty = false;
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            // Sets color.a at once and ignores duration and ignoreTimeScale, while Unity tweens
            // the CanvasRenderer's alpha over the duration and leaves color unchanged.
            Color c = color;
            c.a = alpha;
            color = c;
        }

        /// <summary>
        /// Whether a raycast at sp may hit this graphic: every ICanvasRaycastFilter on it and its parents must accept the point;
        /// CanvasGroups above one with ignoreParentGroups are not asked.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return false;
            bool ignoreParentGroups = false;
            Transform t = transform;
            while (t != null)
            {
                bool stop = false;
                foreach (var comp in t.GetComponents<Component>())
                {
                    if (comp is Canvas cv && cv.overrideSorting) stop = true;
                    if (!(comp is ICanvasRaycastFilter filter)) continue;
                    if (comp is Behaviour b && !b.enabled) continue;
                    if (comp is CanvasGroup group)
                    {
                        if (ignoreParentGroups) continue;
                        if (group.ignoreParentGroups) ignoreParentGroups = true;
                    }
                    if (!filter.IsRaycastLocationValid(sp, eventCamera)) return false;
                }
                t = stop ? null : t.parent;
            }
            return true;
        }

        private static void Enqueue(Graphic g)
        {
            if (!s_Hooked)
            {
                s_Hooked = true;
                // Dirty graphics rebuild before the next frame's Update here, while Unity rebuilds
                // them in the same frame, after LateUpdate, just before canvases render.
                PlayerLoopHost.BeforeUpdate += RebuildDirty;
            }
            if (!s_Dirty.Contains(g)) s_Dirty.Add(g);
        }

        /// <summary>Rebuilds the dirty graphics that are active; inactive ones rebuild when they are enabled again.</summary>
        internal static void RebuildDirty()
        {
            if (s_Dirty.Count == 0) return;
            var batch = s_Dirty.ToArray();
            s_Dirty.Clear();
            foreach (var g in batch)
            {
                if (g == null || !g.IsActive()) continue;
                try
                {
                    g.Rebuild();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static List<int> ComputeDepthKey(Component c)
        {
            var key = new List<int>();
            for (Transform t = c.transform; t != null; t = t.parent)
                key.Insert(0, t.GetSiblingIndex());
            return key;
        }

        private static int CompareKeys(List<int> a, List<int> b)
        {
            int n = Math.Min(a.Count, b.Count);
            for (int i = 0; i < n; i++)
                if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            return a.Count.CompareTo(b.Count);
        }

        /// <summary>The hit test behind EventSystem.RaycastAll: enabled raycast-target graphics under the point, topmost first.</summary>
        internal static void RaycastGraphics(Vector2 position, List<RaycastResult> results)
        {
            var hits = new List<(Graphic g, Canvas canvas, Camera cam, List<int> key)>();
            foreach (var g in s_ActiveGraphics.ToArray())
            {
                if (g == null || !g.raycastTarget || !g.isActiveAndEnabled) continue;
                var rt = g.rectTransform;
                if (rt == null) continue;
                Canvas canvas = g.canvas;
                Camera cam = canvas != null ? canvas.eventCamera : null;
                if (!RectTransformUtility.RectangleContainsScreenPoint(rt, position, cam)) continue;
                if (!g.Raycast(position, cam)) continue;
                hits.Add((g, canvas, cam, ComputeDepthKey(g)));
            }
            hits.Sort((a, b) =>
            {
                // Every graphic is ranked by its root canvas's sortingOrder, then by hierarchy
                // order with later siblings and children first, whereas Unity ranks hits per
                // raycaster by canvas render depth and uses a nested canvas's own sortingOrder
                // when that canvas overrides sorting.
                int oa = a.canvas != null ? a.canvas.rootCanvas.sortingOrder : 0;
                int ob = b.canvas != null ? b.canvas.rootCanvas.sortingOrder : 0;
                if (oa != ob) return ob.CompareTo(oa);
                return CompareKeys(b.key, a.key);
            });
            for (int i = 0; i < hits.Count; i++)
            {
                var h = hits[i];
                Vector3 world;
                RectTransformUtility.ScreenPointToWorldPointInRectangle(h.g.rectTransform, position, h.cam, out world);
                // The depth given here is the hierarchy nesting level, while in Unity it is the
                // graphic's draw depth on its canvas.
                results.Add(new RaycastResult
                {
                    gameObject = h.g.gameObject,
                    eventCamera = h.cam,
                    distance = h.cam != null ? Vector3.Distance(h.cam.transform.position, world) : 0f,
                    index = i,
                    depth = h.key.Count,
                    sortingOrder = h.canvas != null ? h.canvas.rootCanvas.sortingOrder : 0,
                    worldPosition = world,
                    worldNormal = h.g.transform.rotation * Vector3.back,
                    screenPosition = position
                });
            }
        }
    }

    /// <summary>
    /// Empty in this stub, while Unity's MaskableGraphic adds stencil masking and RectMask2D
    /// clipping.
    /// </summary>
    public abstract class MaskableGraphic : Graphic
    {
    }
}
