// Stand-in for the Unity engine (UnityEngine.UI.Slider, Scrollbar): values kept in range (whole numbers / steps when asked),
// onValueChanged raised when the value changes.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }

        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private RectTransform m_HandleRect;
        [SerializeField] private Direction m_Direction = Direction.LeftToRight;
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
        public Direction direction { get { return m_Direction; } set { m_Direction = value; } }

        public float minValue
        {
            get { return m_MinValue; }
            set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value, true); } }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value, true); } }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set { if (m_WholeNumbers != value) { m_WholeNumbers = value; Set(m_Value, true); } }
        }

        public virtual float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value, true); }
        }

        public float normalizedValue
        {
            get
            {
                if (Mathf.Approximately(minValue, maxValue)) return 0f;
                return UIMath.InverseLerp(minValue, maxValue, value);
            }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        private float ClampValue(float input)
        {
            float lo = Mathf.Min(m_MinValue, m_MaxValue), hi = Mathf.Max(m_MinValue, m_MaxValue);
            float v = Mathf.Clamp(input, lo, hi);
            if (m_WholeNumbers) v = Mathf.Round(v);
            return v;
        }

        /// <summary>
        /// Only the stored value and the event change here. Unity's Slider also moves its fill and
        /// handle to match the new value, which this stub never does, so handleRect is kept but
        /// never positioned.
        /// </summary>
        protected virtual void Set(float input, bool sendCallback)
        {
            float v = ClampValue(input);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }

        /// <summary>Moves the value to where the pointer is along the slider's rectangle.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            float t;
            if (DragPosition(this, eventData, m_Direction, out t)) normalizedValue = t;
        }

        /// <summary>
        /// Where a left-button drag lies along the control's rectangle, 0..1 in the given direction (Scrollbar.Direction numbers
        /// its values as Slider.Direction does); false when the control is inactive or not interactable, or the pointer misses
        /// the rectangle's plane.
        /// </summary>
        internal static bool DragPosition(Selectable control, PointerEventData eventData, Direction direction, out float t)
        {
            t = 0f;
            if (!control.IsActive() || !control.IsInteractable() || eventData.button != PointerEventData.InputButton.Left) return false;
            var rt = control.transform as RectTransform ?? control.GetComponent<RectTransform>();
            if (rt == null) return false;
            Vector2 local;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out local)) return false;
            Rect r = rt.rect;
            switch (direction)
            {
                case Direction.RightToLeft: t = 1f - UIMath.InverseLerp(r.xMin, r.xMax, local.x); break;
                case Direction.BottomToTop: t = UIMath.InverseLerp(r.yMin, r.yMax, local.y); break;
                case Direction.TopToBottom: t = 1f - UIMath.InverseLerp(r.yMin, r.yMax, local.y); break;
                default: t = UIMath.InverseLerp(r.xMin, r.xMax, local.x); break;
            }
            return true;
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            eventData.useDragThreshold = false;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            // The value jumps to the pointer on every press and drag. Unity's Slider remembers
            // where the handle was grabbed, so pressing on the handle itself leaves the value
            // where it was.
            OnDrag(eventData);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Scrollbar : Selectable, IDragHandler
    {
        public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }

        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] private RectTransform m_HandleRect;
        [SerializeField] private Direction m_Direction = Direction.LeftToRight;
        [SerializeField] private float m_Value;
        [SerializeField] private float m_Size = 0.2f;
        [SerializeField] private int m_NumberOfSteps;
        [SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
        public Direction direction { get { return m_Direction; } set { m_Direction = value; } }

        /// <summary>Scroll position 0..1; with numberOfSteps > 1 it snaps to the steps.</summary>
        public float value
        {
            get
            {
                float v = m_Value;
                if (m_NumberOfSteps > 1) v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
                return v;
            }
            set { Set(value, true); }
        }

        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }

        public int numberOfSteps
        {
            get { return m_NumberOfSteps; }
            set { m_NumberOfSteps = value; Set(m_Value, true); }
        }

        public ScrollEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        private void Set(float input, bool sendCallback)
        {
            float before = value;
            m_Value = Mathf.Clamp01(input);
            if (before == value) return;
            if (sendCallback) m_OnValueChanged.Invoke(value);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            float t;
            // The value is the pointer's place along the whole rectangle, with size ignored.
            // Unity's Scrollbar measures it along the track left beside the handle, which shrinks
            // as size grows.
            if (Slider.DragPosition(this, eventData, (Slider.Direction)m_Direction, out t)) value = t;
        }
    }
}
