using UnityEngine;

namespace Game
{
    /// <summary>
    /// The widgets of the substitution screen: one panel per side, the selection button, the day
    /// header and the screen's animators.
    /// </summary>
    public class PlayerSubstitutionVariables : MonoBehaviour
    {
        public enum eAnimationControllerType
        {
            FrontPanel = 0
        }

        /// <summary>
        /// Values match the ids the animation clips report.
        /// </summary>
        public enum eAnimationList
        {
            Intro = 0,
            Outro,
            Initial
        }

        public event System.Action<eAnimationList> OnAnimationFinished = delegate { };

        /// <summary>
        /// One panel per side of the screen: 0 left, 1 right.
        /// </summary>
        [SerializeField]
        private PlayerSubstitutionView.PlayerSubstitutionPanel[] _playerSubstitutionPanel =
        {
            new PlayerSubstitutionView.PlayerSubstitutionPanel(),
            new PlayerSubstitutionView.PlayerSubstitutionPanel()
        };
        [SerializeField]
        private UILabel _screenTitle = null;
        [SerializeField]
        private GameObject _dayContainer = null;
        [SerializeField]
        private UILabel _day = null;
        /// <summary>
        /// The entry copied for every player of a list.
        /// </summary>
        [SerializeField]
        private UIPlayerSubstitutionRenderer _rendererPrefab = null;
        [SerializeField]
        private GameObject _selectionButton = null;
        [SerializeField]
        private GameObject _selectionButtonHighlight = null;
        [SerializeField]
        private UILabel _selectionButtonLabel = null;
        [SerializeField]
        private Color _selectionHighlightColor = Color.white;
        [SerializeField]
        private Color _selectionUnhighlightColor = Color.gray;
        [SerializeField]
        private Animator[] _animationController = null;

        public PlayerSubstitutionView.PlayerSubstitutionPanel[] PlayerSubstitutionPanel { get { return _playerSubstitutionPanel; } }
        public UILabel ScreenTitle { get { return _screenTitle; } }
        public GameObject DayContainer { get { return _dayContainer; } }
        public UILabel Day { get { return _day; } }
        public GameObject RendererPrefab { get { return _rendererPrefab.gameObject; } }
        public GameObject SelectionButton { get { return _selectionButton; } }
        public GameObject SelectionButtonHighlight { get { return _selectionButtonHighlight; } }
        public UILabel SelectionButtonLabel { get { return _selectionButtonLabel; } }
        public Color SelectionHighlightColor { get { return _selectionHighlightColor; } }
        public Color SelectionUnhighlightColor { get { return _selectionUnhighlightColor; } }
        /// <summary>
        /// Indexed by eAnimationControllerType.
        /// </summary>
        public Animator[] AnimationController { get { return _animationController; } }

        /// <summary>
        /// Called by the animation clips when they end.
        /// </summary>
        public void OnAnimationCallback(int animationId)
        {
            OnAnimationFinished((eAnimationList)animationId);
        }
    }
}
