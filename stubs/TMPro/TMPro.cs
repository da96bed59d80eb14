// Stand-in for TextMesh Pro (namespace TMPro): text components and the input field, holding their text, colour and
// size settings; nothing is drawn.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private string _text = "";

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public float fontSize { get; set; } = 36f;

        /// <summary>
        /// Setting this flag changes nothing here, unlike TextMesh Pro, which changes the drawn
        /// font size so the text fits its box.
        /// </summary>
        public bool enableAutoSizing { get; set; }

        public Vector4 margin { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        private string _text = "";

        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return _text; }
            set
            {
                string next = value ?? "";
                if (_text == next) return;
                _text = next;
                onValueChanged.Invoke(next);
            }
        }
    }
}
