// Stand-in for Unity's uGUI (UnityEngine.UI): Selectable, Button and Slider, with their events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        private bool _interactable = true;

        public bool interactable
        {
            get => _interactable;
            set => _interactable = value;
        }

        /// <summary>Interactable itself and not blocked by a non-interactable CanvasGroup above it.</summary>
        public virtual bool IsInteractable()
        {
            if (!_interactable) return false;
            // Unity stops this climb at a CanvasGroup with ignoreParentGroups; this stub ignores
            // that flag.
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => _onClick;
            set => _onClick = value;
        }

        /// <summary>A left click on an active, interactable button raises onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Null eventData counts as a left click here; Unity reads its button and throws.
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            _onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        private float _minValue;
        private float _maxValue = 1f;
        private bool _wholeNumbers;
        private float _value;
        private SliderEvent _onValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get => _onValueChanged;
            set => _onValueChanged = value;
        }

        public float minValue
        {
            get => _minValue;
            set
            {
                if (_minValue == value) return;
                _minValue = value;
                Set(_value, true);
            }
        }

        public float maxValue
        {
            get => _maxValue;
            set
            {
                if (_maxValue == value) return;
                _maxValue = value;
                Set(_value, true);
            }
        }

        public bool wholeNumbers
        {
            get => _wholeNumbers;
            set
            {
                if (_wholeNumbers == value) return;
                _wholeNumbers = value;
                Set(_value, true);
            }
        }

        /// <summary>Clamped to minValue..maxValue (rounded with wholeNumbers); a change raises onValueChanged.</summary>
        public virtual float value
        {
            get => _value;
            set => Set(value, true);
        }

        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        protected virtual void Set(float input, bool sendCallback)
        {
            // Unity clamps to minValue..maxValue as given, giving 1 for 0.5 when min is 1 and max
            // 0; this stub orders the bounds and keeps 0.5.
            float low = Math.Min(_minValue, _maxValue), high = Math.Max(_minValue, _maxValue);
            float next = Mathf.Clamp(input, low, high);
            if (_wholeNumbers) next = Mathf.Round(next);
            if (_value == next) return;
            _value = next;
            if (sendCallback) _onValueChanged.Invoke(next);
        }
    }
}
