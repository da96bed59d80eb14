// Stand-in for Unity UI's interactive controls (UnityEngine.UI: Selectable, Button, Toggle, Slider, Scrollbar, InputField,
// Dropdown): their state and the events the game listens to; a click or submit sent through ExecuteEvents works them.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        public Mode mode { get; set; }

        public Selectable selectOnUp { get; set; }

        public Selectable selectOnDown { get; set; }

        public Selectable selectOnLeft { get; set; }

        public Selectable selectOnRight { get; set; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        private bool _interactable = true;
        private Navigation _navigation = new Navigation { mode = Navigation.Mode.Automatic };

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        public Navigation navigation
        {
            get { return _navigation; }
            set { _navigation = value; }
        }

        // Interactable unless this or a CanvasGroup above it says otherwise.
        public virtual bool IsInteractable()
        {
            if (!_interactable) return false;
            // Every ancestor's CanvasGroup is checked here, unlike Unity, which stops climbing at
            // a CanvasGroup whose ignoreParentGroups is set.
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable) return false;
                }
            }
            return true;
        }

        // Only explicit navigation is known: there is no layout to search.
        public virtual Selectable FindSelectableOnRight()
        {
            return _navigation.mode == Navigation.Mode.Explicit ? _navigation.selectOnRight : null;
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData) { Press(); }

        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            _onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        private bool _isOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Flip();
        }

        public virtual void OnSubmit(BaseEventData eventData) { Flip(); }

        private void Flip()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        private float _minValue;
        private float _maxValue = 1f;
        private float _value;

        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue
        {
            get { return _minValue; }
            set { _minValue = value; Set(_value); }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; Set(_value); }
        }

        public float value
        {
            get { return _value; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            float clamped = Mathf.Clamp(input, _minValue, _maxValue);
            if (_value == clamped) return;
            _value = clamped;
            onValueChanged.Invoke(clamped);
        }
    }

    public class Scrollbar : Selectable { }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }

        private string _text = "";

        // Raised when editing ends (the player program invokes it after typing).
        public SubmitEvent onEndEdit = new SubmitEvent();

        // The Text that shows the field's text (a prefab description names it).
        [SerializeField]
        private Text m_TextComponent;

        public string text
        {
            get { return _text; }
            set
            {
                // The text is stored as given, and no value-changed event is raised, unlike Unity,
                // which also applies the field's character limit and validation and raises
                // onValueChanged.
                _text = value ?? "";
                if (m_TextComponent != null) m_TextComponent.text = _text;
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int> { }

        public class OptionData
        {
            public string text { get; set; }
        }

        private List<OptionData> _options = new List<OptionData>();
        private int _value;

        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get { return _options; }
            set { _options = value ?? new List<OptionData>(); }
        }

        public int value
        {
            get { return _value; }
            set
            {
                // With no options the value becomes 0 here, raising onValueChanged if it was not
                // 0, unlike Unity, which in play mode leaves the value unchanged when the list is
                // empty.
                int clamped = _options.Count == 0 ? 0 : Mathf.Clamp(value, 0, _options.Count - 1);
                if (_value == clamped) return;
                _value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options)
            {
                _options.Add(new OptionData { text = option });
            }
        }
    }
}
