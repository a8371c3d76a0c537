using UnityEngine;

namespace Game
{
    /// <summary>
    /// A row that steps through a list of texts: left and right (or its two indicators) move to
    /// the previous or next entry, wrapping around when it loops. It takes directional input only
    /// while active, that is while focused.
    /// </summary>
    public class UITextStepper : MonoBehaviour
    {
        [SerializeField]
        private UILabel _descriptionLabel = null;
        [SerializeField]
        private UILabel _valueLabel = null;
        [SerializeField]
        private GameObject _nextIndicator = null;
        [SerializeField]
        private GameObject _prevIndicator = null;

        private CommonButtonData[] _data;
        private int _index;
        private bool _isActive;

        public event UIStepper.ValueChanged OnValueChanged = delegate { };

        public GameObject NextIndicator
        {
            get { return _nextIndicator; }
        }

        public GameObject PrevIndicator
        {
            get { return _prevIndicator; }
        }

        public string Description
        {
            get { return _descriptionLabel.text; }
            set { _descriptionLabel.text = value; }
        }

        /// <summary>
        /// The entries; setting them shows the first one.
        /// </summary>
        public CommonButtonData[] Data
        {
            get { return _data; }
            set
            {
                _data = value;
                _index = 0;
                Refresh();
            }
        }

        /// <summary>
        /// When true, stepping past either end wraps to the other end.
        /// </summary>
        public bool IsLooping { get; set; }

        /// <summary>
        /// Index of the entry shown.
        /// </summary>
        public int GetValue(bool getCurrentIndex = false)
        {
            return _index;
        }

        public void SetValue(int index)
        {
            _index = index;
            Refresh();
        }

        /// <summary>
        /// An active stepper shows its indicators and takes left and right input.
        /// </summary>
        public void SetActive(bool isActive)
        {
            _isActive = isActive;
            Refresh();
        }

        public void OnItemFocused()
        {
            SetActive(true);
        }

        public void OnItemUnFocused()
        {
            SetActive(false);
        }

        public void ChangeValue(UIStepper.StepperEvent stepperEvent)
        {
            int count = _data != null ? _data.Length : 0;
            if (count == 0)
            {
                return;
            }

            int index = _index + (stepperEvent == UIStepper.StepperEvent.eNext ? 1 : -1);
            if (IsLooping)
            {
                index = (index + count) % count;
            }
            else
            {
                index = Mathf.Clamp(index, 0, count - 1);
            }

            if (index != _index)
            {
                _index = index;
                Refresh();
                OnValueChanged();
            }
        }

        /// <summary>
        /// Sent by the focus controller to the focused item when a direction is pushed.
        /// </summary>
        private void OnDirectionalInput(InputUtils.eInputQuadrant direction)
        {
            if (!_isActive)
            {
                return;
            }

            if (direction == InputUtils.eInputQuadrant.Right)
            {
                ChangeValue(UIStepper.StepperEvent.eNext);
            }
            else if (direction == InputUtils.eInputQuadrant.Left)
            {
                ChangeValue(UIStepper.StepperEvent.ePrev);
            }
        }

        private void Refresh()
        {
            int count = _data != null ? _data.Length : 0;
            if (count > 0 && _index >= 0 && _index < count)
            {
                _valueLabel.text = _data[_index].Label;
            }

            bool canGoPrev = _isActive && (IsLooping || _index > 0);
            bool canGoNext = _isActive && (IsLooping || _index < count - 1);
            _prevIndicator.SetActive(canGoPrev);
            _nextIndicator.SetActive(canGoNext);
        }
    }
}
