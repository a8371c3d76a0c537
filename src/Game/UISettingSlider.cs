/*
 * Wraps a progress bar used as a slider and its description label, relaying each slider change as
 * OnValueChanged with the new value and each finished drag as OnValueChangeFinish. The slider
 * hooks are added once, by whichever of Awake or the Value setter runs first; Reset clears the
 * outward listeners but keeps those hooks.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A setting shown as a slider with its description; value runs from 0 to 1.
    /// </summary>
    public class UISettingSlider : MonoBehaviour
    {
        public delegate void ValueChanged(float newValue);
        public delegate void ValueChangeFinish();

        [SerializeField]
        private UIProgressBar _slider = null;
        [SerializeField]
        private UILabel _descriptionLabel = null;

        /// <summary>
        /// Both events start with an empty delegate so OnSliderChange and OnSliderDragFinished can
        /// invoke them without a null check; Reset restores that state.
        /// </summary>
        public event ValueChanged OnValueChanged = delegate { };
        public event ValueChangeFinish OnValueChangeFinish = delegate { };

        private bool _listening;

        public UIProgressBar Slider
        {
            get { return _slider; }
        }

        public string Description
        {
            get { return _descriptionLabel.text; }
            set { _descriptionLabel.text = value; }
        }

        public float Value
        {
            get { return _slider.value; }
            set
            {
                // Hooks the slider first, so the slider is hooked even when Value is set before
                // Awake has run.
                Listen();
                _slider.value = value;
            }
        }

        /// <summary>
        /// Drops every listener of the slider's changes.
        /// </summary>
        public void Reset()
        {
            OnValueChanged = delegate { };
            OnValueChangeFinish = delegate { };
        }

        private void Awake()
        {
            Listen();
        }

        private void Listen()
        {
            if (_listening)
            {
                return;
            }
            _listening = true;
            EventDelegate.Add(_slider.onChange, OnSliderChange);
            _slider.onDragFinished += OnSliderDragFinished;
        }

        private void OnSliderChange()
        {
            OnValueChanged(_slider.value);
        }

        private void OnSliderDragFinished()
        {
            OnValueChangeFinish();
        }
    }
}
