// Stand-in for the Unity engine (UnityEngine.EventSystems): EventSystem, the input modules and EventTrigger. The host decides
// whether the pointer is over UI (a left press elsewhere clears the selection), and RaycastAll hit-tests the enabled UI graphics at the pointer position.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        /// <summary>The first enabled EventSystem (null when there is none).</summary>
        public static EventSystem current
        {
            get { return s_Systems.Count > 0 ? s_Systems[0] : null; }
            set
            {
                int i = s_Systems.IndexOf(value);
                if (i > 0)
                {
                    s_Systems.RemoveAt(i);
                    s_Systems.Insert(0, value);
                }
            }
        }

        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;

        /// <summary>Stand-in only: what IsPointerOverGameObject answers (the host sets it; false by default).</summary>
        public bool pointerOverGameObject;

        public GameObject currentSelectedGameObject => m_CurrentSelected;
        public bool alreadySelecting => m_SelectionGuard;
        /// <summary>
        /// Always true here, unlike Unity, where it follows the application's focus.
        /// </summary>
        public bool isFocused => true;

        /// <summary>
        /// Returns the first BaseInputModule on this object, enabled or not. Unity instead keeps
        /// the module it activated among the enabled modules.
        /// </summary>
        public BaseInputModule currentInputModule => GetComponent<BaseInputModule>();

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Systems.Contains(this)) s_Systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_Systems.Remove(this);
            base.OnDisable();
        }

        /// <summary>As the standalone input module's mouse press: a left press not over UI clears the selection.</summary>
        protected virtual void Update()
        {
            // Unity's Update ticks the input modules and has the current one Process events. Here
            // no module runs, and Process is not called, so no pointer, drag or submit events are
            // sent from this class.
            if (Input.GetMouseButtonDown(0) && !pointerOverGameObject) SetSelectedGameObject(null);
        }

        public bool IsPointerOverGameObject()
        {
            return pointerOverGameObject;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            // Unity asks the current input module. Here the host's flag answers for every pointer
            // id.
            return pointerOverGameObject;
        }

        /// <summary>Selects an object: the old one gets OnDeselect, the new one OnSelect (components that implement them).</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // Unity logs an error when this is called while a selection is in progress. Here the
            // nested call is dropped without a message.
            if (m_SelectionGuard) return;
            if (selected == m_CurrentSelected) return;
            m_SelectionGuard = true;
            try
            {
                var data = pointer ?? new BaseEventData(this);
                if (m_CurrentSelected != null)
                    foreach (var h in m_CurrentSelected.GetComponents<MonoBehaviour>())
                        if (h is IDeselectHandler d && h.isActiveAndEnabled) d.OnDeselect(data);
                m_CurrentSelected = selected;
                if (m_CurrentSelected != null)
                    foreach (var h in m_CurrentSelected.GetComponents<MonoBehaviour>())
                        if (h is ISelectHandler s && h.isActiveAndEnabled) s.OnSelect(data);
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, null);
        }

        /// <summary>
        /// Fills raycastResults with the UI objects under eventData.position, topmost first: enabled graphics with raycastTarget
        /// whose rectangle holds the point, that pass their ICanvasRaycastFilters and are not under a CanvasGroup that blocks raycasts.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            Graphic.RaycastGraphics(eventData.position, raycastResults);
        }

        public override string ToString()
        {
            return "<b>Selected:</b>" + (m_CurrentSelected != null ? m_CurrentSelected.name : "null");
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem => GetComponent<EventSystem>();

        public virtual bool IsPointerOverGameObject(int pointerId)
        {
            var es = eventSystem;
            // This is the reverse of Unity, where the event system asks the module. Here the
            // module asks the event system, whose answer is the host-set flag, and it is false
            // when no EventSystem is on the same object.
            return es != null && es.IsPointerOverGameObject(pointerId);
        }

        public virtual void Process() { }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
    }

    public class StandaloneInputModule : PointerInputModule
    {
        public string cancelButton = "Cancel";
    }

    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Drag = 5,
        Drop = 6,
        Scroll = 7,
        UpdateSelected = 8,
        Select = 9,
        Deselect = 10,
        Move = 11,
        InitializePotentialDrag = 12,
        BeginDrag = 13,
        EndDrag = 14,
        Submit = 15,
        Cancel = 16
    }

    /// <summary>Receives the UI events and calls the entries registered for each event type.</summary>
    public class EventTrigger : MonoBehaviour,
        IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
        IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler, IScrollHandler,
        IUpdateSelectedHandler, ISelectHandler, IDeselectHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField]
        private List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get
            {
                if (m_Delegates == null) m_Delegates = new List<Entry>();
                return m_Delegates;
            }
            set { m_Delegates = value; }
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var entry in triggers.ToArray())
            {
                if (entry.eventID == id && entry.callback != null)
                    entry.callback.Invoke(eventData);
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public virtual void OnDrop(PointerEventData eventData) => Execute(EventTriggerType.Drop, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnSelect(BaseEventData eventData) => Execute(EventTriggerType.Select, eventData);
        public virtual void OnDeselect(BaseEventData eventData) => Execute(EventTriggerType.Deselect, eventData);
        public virtual void OnScroll(PointerEventData eventData) => Execute(EventTriggerType.Scroll, eventData);
        public virtual void OnUpdateSelected(BaseEventData eventData) => Execute(EventTriggerType.UpdateSelected, eventData);
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => Execute(EventTriggerType.InitializePotentialDrag, eventData);
        public virtual void OnBeginDrag(PointerEventData eventData) => Execute(EventTriggerType.BeginDrag, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag, eventData);
        public virtual void OnSubmit(BaseEventData eventData) => Execute(EventTriggerType.Submit, eventData);
        public virtual void OnCancel(BaseEventData eventData) => Execute(EventTriggerType.Cancel, eventData);
    }
}
