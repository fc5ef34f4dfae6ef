// Stand-in for Unity's UnityEngine.UI.Dropdown: options, the selected value and its caption; no popup list.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [System.Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        [SerializeField] int m_Value;
        public List<OptionData> options = new List<OptionData>();
        [SerializeField] Text m_CaptionText;
        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; } }
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        public void AddOptions(List<OptionData> options) { this.options.AddRange(options); RefreshShownValue(); }

        public void AddOptions(List<string> options)
        {
            foreach (var o in options) this.options.Add(new OptionData(o));
            RefreshShownValue();
        }

        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }

        /// <summary>
        /// Only the caption text is refreshed here; Unity's Dropdown also sets its caption image
        /// from the option's sprite.
        /// </summary>
        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = options.Count > 0 ? options[Mathf.Clamp(m_Value, 0, options.Count - 1)].text : "";
        }
    }
}
