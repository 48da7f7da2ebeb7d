// Stand-in for UnityEngine.UI (Unity UI package): Selectable, Button, Slider and Image, without drawing or layout.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        /// <summary>
        /// A plain field here; Unity's interactable is a property whose setter also refreshes the
        /// control's visual state.
        /// </summary>
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;

        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue
        {
            get => m_MinValue;
            set { m_MinValue = value; Set(m_Value); }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set { m_MaxValue = value; Set(m_Value); }
        }

        /// <summary>Clamped to min..max; onValueChanged only when the value changes.</summary>
        public float value
        {
            get => m_Value;
            set => Set(value);
        }

        void Set(float input)
        {
            // Only clamped here; Unity's Slider can also round to whole numbers.
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (v == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
