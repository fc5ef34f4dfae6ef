// Stand-in for Unity's UnityEngine.UI.InputField: text that raises onValueChanged; no keyboard.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum InputType { Standard, AutoCorrect, Password }

        [SerializeField] string m_Text = "";
        public InputType inputType;
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Empty here; Unity's rebuilds the shown label.
        /// </summary>
        public void ForceLabelUpdate() { }
    }
}
