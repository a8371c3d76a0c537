using UnityEngine;

namespace Game
{
    /// <summary>
    /// One touch button of the controls onboarding picture: hidden, shown, or shown highlighted
    /// with the label of a group of prompt strings.
    /// </summary>
    public class ControlsOnboardingButton : MonoBehaviour
    {
        [SerializeField]
        private GameObject _highlight = null;
        [SerializeField]
        private UILabel _label = null;
        /// <summary>
        /// Localization keys, one per string group.
        /// </summary>
        [SerializeField]
        private string[] _stringGroups = null;

        /// <summary>
        /// Shows the button highlighted with the label of the group; a group of -1 shows no label.
        /// </summary>
        public void Highlight(int stringGroup)
        {
            gameObject.SetActive(true);
            _highlight.SetActive(true);
            bool hasLabel = _stringGroups != null && stringGroup >= 0 && stringGroup < _stringGroups.Length;
            _label.text = hasLabel ? Localization.Get(_stringGroups[stringGroup]) : string.Empty;
        }

        public void Enable()
        {
            gameObject.SetActive(true);
            _highlight.SetActive(false);
            _label.text = string.Empty;
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }
    }
}
