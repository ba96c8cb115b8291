// Stand-in for UnityEngine.UI's Slider (engine; not the real library).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        float m_MinValue, m_MaxValue = 1f, m_Value;

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }

        // Clamped to [minValue, maxValue]; a change tells onValueChanged's listeners.
        public float value { get { return m_Value; } set { Set(value); } }

        void Set(float input)
        {
            float v = input < m_MinValue ? m_MinValue : input > m_MaxValue ? m_MaxValue : input;
            if (m_Value == v) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }
}
