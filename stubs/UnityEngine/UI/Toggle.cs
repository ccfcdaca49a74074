// Stand-in for the Unity engine (UnityEngine.UI.Toggle, ToggleGroup): isOn raises onValueChanged; in a group, turning one on
// turns the others off, and the last one on cannot be turned off unless the group allows it (onValueChanged(true) is raised again).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        /// <summary>Shown while the toggle is on (its alpha follows isOn).</summary>
        public Graphic graphic;

        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group == value) return;
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null && IsActive())
                {
                    m_Group.RegisterToggle(this);
                    if (m_IsOn) m_Group.NotifyToggleOn(this);
                }
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            if (!value && m_Group != null && IsActive() && !m_Group.allowSwitchOff && !m_Group.AnyOtherToggleOn(this))
                value = true; // the group needs one toggle on: this one stays on, and the click is still reported, as Unity does
            m_IsOn = value;
            if (m_IsOn && m_Group != null && IsActive())
                m_Group.NotifyToggleOn(this, sendCallback);
            ShowGraphic();
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        private void ShowGraphic()
        {
            if (graphic == null) return;
            graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Group != null)
            {
                m_Group.RegisterToggle(this);
                if (m_IsOn) m_Group.NotifyToggleOn(this);
            }
            ShowGraphic();
        }

        protected override void OnDisable()
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            base.OnDisable();
        }

        private void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggle();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        protected override void Start()
        {
            base.Start();
            EnsureValidState();
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        /// <summary>Turns every other toggle of the group off.</summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            SwitchOff(m_Toggles.ToArray().Where(t => t != toggle && t.isOn), sendCallback);
        }

        /// <summary>With switching off not allowed, turns the first toggle on when none is.</summary>
        public void EnsureValidState()
        {
            if (!m_AllowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0)
                m_Toggles[0].isOn = true;
        }

        public bool AnyTogglesOn()
        {
            return m_Toggles.Any(t => t.isOn);
        }

        internal bool AnyOtherToggleOn(Toggle toggle)
        {
            return m_Toggles.Any(t => t != toggle && t.isOn);
        }

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            SwitchOff(m_Toggles.ToArray(), sendCallback);
        }

        /// <summary>Turns the toggles off, switching off allowed meanwhile (so the group's last one may go too).</summary>
        private void SwitchOff(IEnumerable<Toggle> toggles, bool sendCallback)
        {
            bool saved = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            try
            {
                foreach (var t in toggles)
                {
                    if (sendCallback) t.isOn = false;
                    else t.SetIsOnWithoutNotify(false);
                }
            }
            finally
            {
                m_AllowSwitchOff = saved;
            }
        }
    }
}
