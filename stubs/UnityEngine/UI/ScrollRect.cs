// Stand-in for the Unity engine (UnityEngine.UI.ScrollRect): moves its content with drags and the scroll wheel, clamped to the
// viewport, and reports the normalized position through onValueChanged. No inertia or elastic spring-back is simulated.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private float m_ScrollSensitivity = 1f;
        [SerializeField] private Scrollbar m_HorizontalScrollbar;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        private Vector2 m_Velocity;
        private bool m_Dragging;
        private Vector2 m_PointerStartLocal;
        private Vector2 m_ContentStartPosition;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
        public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        /// <summary>Speed of the content in pixels per second during the last drag step (zero when not dragging).</summary>
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        protected RectTransform viewRect => m_Viewport != null ? m_Viewport : transform as RectTransform ?? GetComponent<RectTransform>();

        // The content's rectangle in the viewport's space (content assumed a direct, unrotated, unscaled child, as scroll views are built).
        private bool GetBounds(out Rect view, out Vector2 contentMin, out Vector2 contentSize)
        {
            view = default(Rect);
            contentMin = Vector2.zero;
            contentSize = Vector2.zero;
            var vr = viewRect;
            if (m_Content == null || vr == null) return false;
            view = vr.rect;
            Rect c = m_Content.rect;
            Vector3 lp = m_Content.localPosition;
            contentMin = new Vector2(lp.x + c.xMin, lp.y + c.yMin);
            contentSize = new Vector2(c.width, c.height);
            return true;
        }

        private float GetNormalized(int axis)
        {
            Rect view; Vector2 cMin, cSize;
            if (!GetBounds(out view, out cMin, out cSize)) return 0f;
            float viewMin = axis == 0 ? view.xMin : view.yMin;
            float viewSize = axis == 0 ? view.width : view.height;
            float contentMin = axis == 0 ? cMin.x : cMin.y;
            float contentSize = axis == 0 ? cSize.x : cSize.y;
            if (contentSize <= viewSize)
                return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        private void SetNormalized(float value, int axis)
        {
            Rect view; Vector2 cMin, cSize;
            if (!GetBounds(out view, out cMin, out cSize)) return;
            float viewMin = axis == 0 ? view.xMin : view.yMin;
            float viewSize = axis == 0 ? view.width : view.height;
            float contentMin = axis == 0 ? cMin.x : cMin.y;
            float contentSize = axis == 0 ? cSize.x : cSize.y;
            float hidden = contentSize - viewSize;
            float newMin = viewMin - value * hidden;
            float delta = newMin - contentMin;
            if (Mathf.Abs(delta) <= 0.01f) return;
            Vector2 pos = m_Content.anchoredPosition;
            if (axis == 0) pos.x += delta; else pos.y += delta;
            m_Content.anchoredPosition = pos;
            m_Velocity = Vector2.zero;
            // onValueChanged fires at once here. Unity raises it from LateUpdate once it sees that
            // the position has changed.
            Changed();
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalized(value.x, 0);
                SetNormalized(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalized(0); }
            set { SetNormalized(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalized(1); }
            set { SetNormalized(value, 1); }
        }

        private void Changed()
        {
            var n = normalizedPosition;
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.SetValueWithoutNotify(n.x);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.SetValueWithoutNotify(n.y);
            m_OnValueChanged.Invoke(n);
        }

        /// <summary>Moves the content by delta (on the enabled axes), kept inside the viewport unless movement is unrestricted.</summary>
        private void MoveContent(Vector2 target)
        {
            if (m_Content == null) return;
            Vector2 pos = m_Content.anchoredPosition;
            Vector2 next = new Vector2(m_Horizontal ? target.x : pos.x, m_Vertical ? target.y : pos.y);
            if (next == pos) return;
            m_Content.anchoredPosition = next;
            // Elastic is clamped just like Clamped here, so the content never passes the edge. In
            // Unity an elastic view can be pulled beyond the edge and then springs back.
            if (m_MovementType != MovementType.Unrestricted) Clamp();
            Changed();
        }

        private void Clamp()
        {
            Rect view; Vector2 cMin, cSize;
            if (!GetBounds(out view, out cMin, out cSize)) return;
            Vector2 pos = m_Content.anchoredPosition;
            // x: the content may not leave a gap on the left, nor on the right when it is wider than the view.
            float dx = ClampAxis(view.xMin, view.width, cMin.x, cSize.x);
            float dy = ClampAxis(view.yMin, view.height, cMin.y, cSize.y, true);
            if (dx != 0f || dy != 0f) m_Content.anchoredPosition = new Vector2(pos.x + dx, pos.y + dy);
        }

        private static float ClampAxis(float viewMin, float viewSize, float contentMin, float contentSize, bool topAligned = false)
        {
            float viewMax = viewMin + viewSize, contentMax = contentMin + contentSize;
            if (contentSize <= viewSize)
                return topAligned ? viewMax - contentMax : viewMin - contentMin;
            if (contentMin > viewMin) return viewMin - contentMin;
            if (contentMax < viewMax) return viewMax - contentMax;
            return 0f;
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            m_PointerStartLocal = eventData.position;
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            Vector2 before = m_Content.anchoredPosition;
            // The pointer delta is in screen pixels and is added straight to anchoredPosition.
            // Unity first converts the pointer into the viewport's local space, so on a scaled
            // canvas the distances differ.
            MoveContent(m_ContentStartPosition + (eventData.position - m_PointerStartLocal));
            float dt = Time.deltaTime;
            // Velocity here comes from Time.deltaTime in each drag step. Unity measures it in
            // LateUpdate with unscaled time.
            if (dt > 0f) m_Velocity = (m_Content.anchoredPosition - before) * (1f / dt);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
            // With inertia on, Unity keeps this velocity after the drag and lets it decay while
            // the content glides on. Here the content stops at once.
            m_Velocity = Vector2.zero;
        }

        /// <summary>The wheel moves the content by scrollDelta times scrollSensitivity (up = towards the top).</summary>
        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null) return;
            Vector2 delta = data.scrollDelta;
            delta.y *= -1;
            if (m_Vertical && !m_Horizontal && Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x;
            if (m_Horizontal && !m_Vertical && Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y;
            MoveContent(m_Content.anchoredPosition + delta * m_ScrollSensitivity);
        }
    }
}
