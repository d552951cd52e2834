// Stand-in for Unity UI's UnityEngine.UI.Slider, written for this project.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float minimum = 0f;
        private float maximum = 1f;
        private bool wholeNumbersValue = false;
        private float current = 0f;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue
        {
            get { return minimum; }
            set
            {
                if (minimum == value) return;
                minimum = value;
                Set(current);
            }
        }

        public float maxValue
        {
            get { return maximum; }
            set
            {
                if (maximum == value) return;
                maximum = value;
                Set(current);
            }
        }

        public bool wholeNumbers
        {
            get { return wholeNumbersValue; }
            set
            {
                if (wholeNumbersValue == value) return;
                wholeNumbersValue = value;
                Set(current);
            }
        }

        /// <summary>
        /// Clamped to [minValue, maxValue] and rounded when wholeNumbers is set; a change raises
        /// onValueChanged.
        /// </summary>
        public virtual float value
        {
            get { return wholeNumbersValue ? Mathf.Round(current) : current; }
            set { Set(value); }
        }

        private float ClampValue(float input)
        {
            float v = Mathf.Clamp(input, minimum, maximum);
            if (wholeNumbersValue)
            {
                v = Mathf.Round(v);
            }
            return v;
        }

        /// <summary>
        /// Unlike Unity's Slider, whose Set also moves its fill and handle rects to match the new
        /// value, this stub only stores the value and raises onValueChanged, so nothing on screen
        /// follows it.
        /// </summary>
        private void Set(float input)
        {
            float newValue = ClampValue(input);
            if (current == newValue)
            {
                return;
            }
            current = newValue;
            onValueChanged.Invoke(newValue);
        }
    }
}
