// Stand-in for TextMesh Pro (TMPro): TMP_Text, TextMeshProUGUI and TMP_InputField, text without drawing.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        /// <summary>
        /// A plain field here; TextMesh Pro's text is a property that schedules a redraw.
        /// </summary>
        public string text = "";
        public Color color = Color.white;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";

        public OnChangeEvent onValueChanged = new OnChangeEvent();

        /// <summary>Setting a different text raises onValueChanged.</summary>
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (value == m_Text) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }

        public void SetTextWithoutNotify(string input) => m_Text = input ?? "";
    }
}
