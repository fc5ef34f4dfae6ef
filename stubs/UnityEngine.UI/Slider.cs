// Stand-in for Unity's UnityEngine.UI.Slider: a clamped value that raises onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        /// <summary>
        /// Unlike Unity, changing the bounds never re-clamps value.
        /// </summary>
        public float minValue = 0f;
        public float maxValue = 1f;
        [SerializeField] float m_Value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get { return m_Value; }
            set
            {
                value = Mathf.Clamp(value, minValue, maxValue);
                if (m_Value == value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
