// Stand-in for UnityEngine.UI.InputField: setting text keeps it (cut to characterLimit, integers only when asked),
// shows it in textComponent and fires onValueChanged; selected then deselected (the end of an edit) it fires onEndEdit.
using System;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity, only IntegerNumber content is filtered here (Unity also filters decimal,
    /// alphanumeric, name, email and pin content), and setting contentType leaves lineType alone.
    /// The characterLimit cut also comes after validation, so "12a3" with a limit of 3 becomes
    /// "123" here but "12" in Unity. No keyboard or caret is simulated.
    /// </summary>
    public class InputField : Selectable
    {
        public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
        public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        private string _text = "";
        private bool _editing;
        private int _characterLimit;
        private ContentType _contentType;
        private Text _textComponent;
        private OnChangeEvent _onValueChanged = new OnChangeEvent();
        private SubmitEvent _onEndEdit = new SubmitEvent();

        public OnValidateInput onValidateInput { get; set; }
        public LineType lineType { get; set; }
        public Graphic placeholder { get; set; }

        public ContentType contentType
        {
            get { return _contentType; }
            set { _contentType = value; UpdateLabel(); }
        }

        public Text textComponent
        {
            get { return _textComponent; }
            set { _textComponent = value; UpdateLabel(); }
        }

        public int characterLimit
        {
            get { return _characterLimit; }
            set { _characterLimit = Math.Max(0, value); SetText(_text); }
        }

        public string text
        {
            get { return _text; }
            set { SetText(value); }
        }

        public OnChangeEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return _onEndEdit; }
            set { _onEndEdit = value; }
        }

        private void SetText(string value)
        {
            string v = Validate(value ?? "");
            if (_characterLimit > 0 && v.Length > _characterLimit) v = v.Substring(0, _characterLimit);
            if (v == _text) return;
            _text = v;
            UpdateLabel();
            _onValueChanged.Invoke(_text);
        }

        // Each character goes through onValidateInput, or the content type's own check; a '\0' answer drops it.
        private string Validate(string s)
        {
            if (lineType == LineType.SingleLine) s = s.Replace("\n", "").Replace("\t", "");
            if (onValidateInput == null && _contentType != ContentType.IntegerNumber) return s;
            var sb = new StringBuilder();
            foreach (var c in s)
            {
                char v = onValidateInput != null ? onValidateInput(sb.ToString(), sb.Length, c) : ValidateInteger(sb, c);
                if (v != '\0') sb.Append(v);
            }
            return sb.ToString();
        }

        private static char ValidateInteger(StringBuilder sb, char c)
        {
            return char.IsDigit(c) || (c == '-' && sb.Length == 0) ? c : '\0';
        }

        private void UpdateLabel()
        {
            if (_textComponent != null)
                _textComponent.text = _contentType == ContentType.Password ? new string('*', _text.Length) : _text;
            if (placeholder != null) placeholder.enabled = _text.Length == 0;
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            _editing = true;
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            if (_editing)
            {
                _editing = false;
                _onEndEdit.Invoke(_text);
            }
            base.OnDeselect(eventData);
        }
    }
}
