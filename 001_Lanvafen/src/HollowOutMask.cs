/*
 * Draws a coloured rectangle over its whole RectTransform, with a rectangular hole cut where the
 * child named highlight sits. Update polls that child every frame and marks the graphic dirty only
 * when its anchored position or size changed, which has Unity rebuild the mesh through
 * OnPopulateMesh as four quads around the hole. By default the raycast filter makes the hole the
 * only click-through area; with raycastFilter true the hole becomes the only clickable area.
 */
using UnityEngine;
using UnityEngine.UI;

    public class HollowOutMask : MaskableGraphic, ICanvasRaycastFilter
    {
        public  RectTransform target;
        private RectTransform highlight;
        /// <summary>
        /// Base vertex index of the quad being built, so each quad's triangles refer to its own
        /// four vertices.
        /// </summary>
        private int currentVertCount = 0;
        public bool raycastFilter = false;
        /// <summary>
        /// Last hole centre and size written into the mesh, in the highlight's anchoredPosition and
        /// sizeDelta units; DoUpdate compares them each frame to detect a change.
        /// </summary>
        private Vector2 center = Vector2.zero;
        private Vector2 size = new Vector2(100, 100);

        /// <summary>
        /// Awake
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // If no direct child is named highlight, DoUpdate never changes the cached values, so
            // the hole stays at its defaults: centred at zero, 100 by 100.
            highlight = transform.Find("highlight") as RectTransform;
        }

        /// <summary>
        /// Update
        /// </summary>
        void Update()
        {
            DoUpdate();
        }

        /// <summary>
        /// 刷新高亮块
        /// </summary>
        public void DoUpdate()
        {
            if (highlight)
            {
                // Rebuilding only on change keeps the mesh from being regenerated every frame.
                if (center != highlight.anchoredPosition || size != highlight.sizeDelta)
                {
                    center = highlight.anchoredPosition ;
                    size = highlight.sizeDelta ;
                    SetAllDirty();
                }
            }
            
        }

        /// <summary>
        /// 射线是否有效
        /// </summary>
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            // Returning true means the mask takes the hit; with the flag off, points inside the
            // highlight return false, so clicks reach the UI under the hole.
            if (!raycastFilter)
                return !RectTransformUtility.RectangleContainsScreenPoint(highlight, sp, eventCamera);
            else
                return RectTransformUtility.RectangleContainsScreenPoint(highlight, sp, eventCamera);

        }

        /// <summary>
        /// 渲染层级
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // Edges of this graphic relative to its pivot, as left, bottom, right, top: a 1920 by
            // 1080 rect with pivot 0.5 gives (-960, -540, 960, 540).
            var r = new Vector4(
                -rectTransform.pivot.x * rectTransform.rect.width,
                -rectTransform.pivot.y * rectTransform.rect.height,
                (1 - rectTransform.pivot.x) * rectTransform.rect.width,
                (1 - rectTransform.pivot.y) * rectTransform.rect.height);

            // Hole edges in the same order, taken straight from the highlight's anchored position,
            // so the hole lines up only when the highlight is anchored at this rect's pivot;
            // centre (100, 50) and size (200, 100) give (0, 0, 200, 100).
            var v = new Vector4(
                center.x - size.x * 0.5f,
                center.y - size.y * 0.5f,
                center.x + size.x * 0.5f,
                center.y + size.y * 0.5f
            );

            vh.Clear();
            UIVertex vert = UIVertex.simpleVert;

            // left
            currentVertCount = vh.currentVertCount;
            // The left strip spans the full height from the rect's left edge to the hole's left
            // edge, -960 to 0 in the example. The right strip mirrors it, so the top and bottom
            // strips only need the hole's width and no corner is drawn twice.
            vert.position = new Vector2(r.x, r.y);
            vert.color = color;
            vh.AddVert(vert);
            vert.position = new Vector2(r.x, r.w);
            vert.color = color;
            vh.AddVert(vert);
            vert.position = new Vector2(v.x, r.w);
            vert.color = color;
            vh.AddVert(vert);
            vert.position = new Vector2(v.x, r.y);
            vert.color = color;
            vh.AddVert(vert);
            // Two triangles per quad, using vertices 0-1-2 and 2-3-0 from the quad's base index.
            vh.AddTriangle(currentVertCount, currentVertCount + 1, currentVertCount + 2);
            vh.AddTriangle(currentVertCount + 2, currentVertCount + 3, currentVertCount);

            // top
            currentVertCount = vh.currentVertCount;
            vert.position = new Vector2(v.x, v.w);
            vert.color = color;
            vh.AddVert(vert);
            vert.position = new Vector2(v.x, r.w);
            vert.color = color;
            vh.AddVert(vert);
            vert.position = new Vector2(v.z, r.w);
            vert.color = color;
            vh.AddVert(vert);
            vert.position = new Vector2(v.z, v.w);
            vert.color = color;
            vh.AddVert(vert);
            vh.AddTriangle(currentVertCount, currentVertCount + 1, currentVertCount + 2);
            vh.AddTriangle(currentVertCount + 2, currentVertCount + 3, currentVertCount);

            // right
            currentVertCount = vh.currentVertCount;
            vert.position = new Vector2(v.z, r.y);
            vert.color = color;
            vh.AddVert(vert);
            vert.position = new Vector2(v.z, r.w);
            vert.color = color;
            vh.AddVert(vert);
            vert.position = new Vector2(r.z, r.w);
            vert.color = color;
            vh.AddVert(vert);
            vert.position = new Vector2(r.z, r.y);
            vert.color = color;
            vh.AddVert(vert);
            vh.AddTriangle(currentVertCount, currentVertCount + 1, currentVertCount + 2);
            vh.AddTriangle(currentVertCount + 2, currentVertCount + 3, currentVertCount);

            // bottom
            currentVertCount = vh.currentVertCount;
            vert.position = new Vector2(v.x, r.y);
            vert.color = color;
            vh.AddVert(vert);
            vert.position = new Vector2(v.x, v.y);
            vert.color = color;
            vh.AddVert(vert);
            vert.position = new Vector2(v.z, v.y);
            vert.color = color;
            vh.AddVert(vert);
            vert.position = new Vector2(v.z, r.y);
            vert.color = color;
            vh.AddVert(vert);
            vh.AddTriangle(currentVertCount, currentVertCount + 1, currentVertCount + 2);
            vh.AddTriangle(currentVertCount + 2, currentVertCount + 3, currentVertCount);
        }
    }
