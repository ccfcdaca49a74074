// Stand-in for the Unity engine (UnityEngine.EventSystems): BaseEventData, PointerEventData and RaycastResult, plain data holders.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
        protected bool m_Used;

        public virtual bool used => m_Used;
        public virtual void Reset() { m_Used = false; }
        public virtual void Use() { m_Used = true; }
    }

    /// <summary>
    /// Unlike Unity's BaseEventData, this one has no selectedObject property, which in Unity reads
    /// and sets the event system's selection.
    /// </summary>
    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public BaseInputModule currentInputModule => m_EventSystem != null ? m_EventSystem.currentInputModule : null;
    }

    /// <summary>
    /// Unity derives enterEventCamera and pressEventCamera, read-only, from the module of
    /// pointerCurrentRaycast and pointerPressRaycast. This stub has neither raycast field, so the
    /// cameras stay null until the host sets them.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            eligibleForClick = false;
            pointerId = -1;
            position = Vector2.zero;
            delta = Vector2.zero;
            pressPosition = Vector2.zero;
            clickTime = 0f;
            clickCount = 0;
            scrollDelta = Vector2.zero;
            useDragThreshold = true;
            dragging = false;
            button = InputButton.Left;
        }

        public GameObject pointerEnter { get; set; }
        public GameObject lastPress { get; private set; }
        public GameObject pointerDrag { get; set; }
        public List<GameObject> hovered = new List<GameObject>();
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public Vector2 scrollDelta { get; set; }
        public bool useDragThreshold { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }

        private GameObject m_PointerPress;
        public GameObject pointerPress
        {
            get { return m_PointerPress; }
            set
            {
                if (m_PointerPress == value) return;
                lastPress = m_PointerPress;
                m_PointerPress = value;
            }
        }

        /// <summary>Camera of the raycast that found the object under the pointer (settable here, since no raycaster modules run).</summary>
        public Camera enterEventCamera { get; set; }

        /// <summary>Camera of the raycast made when the pointer was pressed.</summary>
        public Camera pressEventCamera { get; set; }

        public override string ToString()
        {
            return "Position: " + position + "\nDelta: " + delta + "\npointerEnter: " + (pointerEnter != null ? pointerEnter.name : "null")
                + "\npointerPress: " + (pointerPress != null ? pointerPress.name : "null") + "\nbutton: " + button;
        }
    }

    public struct RaycastResult
    {
        private GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
            set { m_GameObject = value; }
        }

        public float distance;
        public float index;
        public int depth;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;

        /// <summary>Camera the hit was found through (null for an overlay canvas).</summary>
        public Camera eventCamera;

        /// <summary>
        /// Unity's isValid also needs a non-null module, and this struct has no module field.
        /// </summary>
        public bool isValid => m_GameObject != null;

        public void Clear()
        {
            this = default(RaycastResult);
        }

        public override string ToString()
        {
            return isValid ? "Name: " + m_GameObject.name + "\ndepth: " + depth + "\nsortingOrder: " + sortingOrder : "";
        }
    }
}
