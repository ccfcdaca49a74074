// Stand-in for the Unity engine (UnityEngine.UI.InputField): keeps its text (limited and validated by content type), shows it in
// textComponent, raises onValueChanged on change and onEndEdit when editing ends. No keyboard is read: the host types with
// `text` and ends the edit with SubmitText / DeactivateInputField.
using System;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType
        {
            Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5,
            EmailAddress = 6, Password = 7, Pin = 8, Custom = 9
        }

        public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private Text m_TextComponent;
        [SerializeField] private Graphic m_Placeholder;
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        [SerializeField] private LineType m_LineType = LineType.SingleLine;
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] protected string m_Text = string.Empty;

        private bool m_Focused;
        /// <summary>
        /// Nothing here sets this true because no Escape key is read. Unity restores the text from
        /// before the edit when an edit is canceled.
        /// </summary>
        private bool m_WasCanceled;

        public Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; UpdateLabel(); }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set { m_Placeholder = value; UpdateLabel(); }
        }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                if (m_ContentType == value) return;
                m_ContentType = value;
                // Unity's lineType setter also switches contentType to Custom unless it is
                // Standard or Autocorrected. The lineType setter below only stores the value.
                if (value == ContentType.IntegerNumber || value == ContentType.DecimalNumber || value == ContentType.Pin
                    || value == ContentType.Alphanumeric || value == ContentType.EmailAddress || value == ContentType.Name)
                    m_LineType = LineType.SingleLine;
                SetText(m_Text, true);
            }
        }

        public LineType lineType
        {
            get { return m_LineType; }
            set { m_LineType = value; }
        }

        /// <summary>Maximum number of characters (0 = no limit); setting it cuts the text.</summary>
        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                SetText(m_Text, true);
            }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public bool isFocused => m_Focused;

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public void SetTextWithoutNotify(string input)
        {
            SetText(input, false);
        }

        private void SetText(string value, bool sendCallback)
        {
            string v = Validate(value ?? string.Empty);
            if (m_Text == v)
            {
                UpdateLabel();
                return;
            }
            m_Text = v;
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        /// <summary>Keeps only what the content type accepts, and no more than characterLimit characters.</summary>
        private string Validate(string value)
        {
            if (m_LineType == LineType.SingleLine && value.IndexOfAny(new[] { '\n', '\r' }) >= 0)
                value = value.Replace("\r", string.Empty).Replace("\n", string.Empty);
            var sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (m_CharacterLimit > 0 && sb.Length >= m_CharacterLimit) break;
                if (Accepts(sb, c)) sb.Append(c);
            }
            return sb.ToString();
        }

        private bool Accepts(StringBuilder soFar, char c)
        {
            switch (m_ContentType)
            {
                case ContentType.IntegerNumber:
                    return char.IsDigit(c) || (c == '-' && soFar.Length == 0);
                case ContentType.DecimalNumber:
                    if (char.IsDigit(c)) return true;
                    if (c == '-') return soFar.Length == 0;
                    if (c == '.') return soFar.ToString().IndexOf('.') < 0;
                    return false;
                case ContentType.Pin:
                    return char.IsDigit(c);
                case ContentType.Alphanumeric:
                    return char.IsLetterOrDigit(c);
                // Name, EmailAddress, Autocorrected and Custom accept any character in this stub.
                // Unity validates them: Name capitalizes words, EmailAddress keeps only the
                // characters an address allows, and Custom follows characterValidation.
                default:
                    return true;
            }
        }

        /// <summary>Shows the text (or asterisks for a password) in textComponent; the placeholder shows only while the text is empty.</summary>
        private void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_ContentType == ContentType.Password
                    ? new string('*', m_Text.Length)
                    : m_Text;
            if (m_Placeholder != null)
                m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        /// <summary>Gives the field the keyboard focus (and the selection).</summary>
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != gameObject)
                EventSystem.current.SetSelectedGameObject(gameObject);
            // Focus takes effect at once here, so isFocused is true on return. Unity only flags
            // the field, and it becomes focused in its next update.
            m_Focused = true;
            m_WasCanceled = false;
        }

        /// <summary>Ends editing: the field loses focus and onEndEdit gets the text.</summary>
        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        /// <summary>Stand-in only: the host types a whole text and presses Enter (onValueChanged, then onEndEdit).</summary>
        public void SubmitText(string value)
        {
            if (!m_Focused) ActivateInputField();
            m_Focused = true;
            text = value;
            DeactivateInputField();
        }

        /// <summary>Stand-in only: ends the edit with the current text, as Enter or a click elsewhere would.</summary>
        public void EndEdit()
        {
            m_Focused = true;
            DeactivateInputField();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            // Unity's OnSubmit only activates an unfocused field. Here a submit on a focused field
            // also ends the edit and raises onEndEdit.
            if (!m_Focused) ActivateInputField();
            else DeactivateInputField();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            m_Focused = false;
            base.OnDisable();
        }
    }
}
