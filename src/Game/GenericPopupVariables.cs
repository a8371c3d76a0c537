using UnityEngine;

namespace Game
{
    /// <summary>
    /// Class that contain widgets for generic popups.
    /// </summary>
    public class GenericPopupVariables : MonoBehaviour
    {
        #region AnimationControllerLogic
        /// <summary>
        /// Animation list
        /// </summary>
        public enum eAnimationList
        {
            /// <summary>
            /// Values must match the integer ids passed by OnAnimationCallback: Intro 0, Outro 1.
            /// Reordering changes which state listeners receive.
            /// </summary>
            Intro,
            Outro
        }

        /// <summary>
        /// Animation Controller type for animations which may need to differ from popup to popup.
        /// </summary>
        public enum eAnimationControllerType
        {
            /// <summary>
            /// Names a kind of animator; the AnimationController array holds the animators.
            /// </summary>
            FrontPanel
        }

        /// <summary>
        /// callback delegate for State of animation
        /// </summary>
        /// <param name="a"></param>
        public event System.Action<eAnimationList> OnAnimationFinished = delegate(eAnimationList a) { };
        #endregion

        #region Widgets
        [SerializeField]
        private UILabel _popupTitle = null;
        [SerializeField]
        private UILabel _popupDescription = null;
        [SerializeField]
        private GameObject _horizontalMenuContainer = null;
        [SerializeField]
        private GameObject _verticalMenuContainer = null;
        [SerializeField]
        private GameObject _menuWindow = null;
        [SerializeField]
        private GameObject _horizontalPopupRenderer = null;
        [SerializeField]
        private GameObject _verticalPopupRenderer = null;
        /// <summary>
        /// These arrays are serialized button groups for yes and no, several choices, or a single
        /// choice; they are empty or null unless the prefab fills them.
        /// </summary>
        [SerializeField]
        private GameObject[] _mobileYesAndNoButtons = null;
        [SerializeField]
        private GameObject[] _mobileChoicesButton = null;
        [SerializeField]
        private GameObject[] _mobileSingleChoiceButton = null;
        [SerializeField]
        private GameObject _mobileBackButton = null;
        #endregion

        /// <summary>
        /// reference to animator component
        /// </summary>
        [SerializeField]
        private Animator[] _animationController = null;

        #region Getters
        /// <summary>
        /// getter for screen title text
        /// </summary>
        public UILabel PopupTitle { get { return _popupTitle; } }

        /// <summary>
        /// getter for popup description text
        /// </summary>
        public UILabel PopupDescription { get { return _popupDescription; } }

        /// <summary>
        /// getter for horizontal menu container
        /// </summary>
        public GameObject HorizontalMenuContainer { get { return _horizontalMenuContainer; } }

        /// <summary>
        /// getter for vertical menu container
        /// </summary>
        public GameObject VerticalMenuContainer { get { return _verticalMenuContainer; } }

        /// <summary>
        /// getter for menu window
        /// </summary>
        public GameObject MenuWindow { get { return _menuWindow; } }

        /// <summary>
        /// getter for horizontal 3d popup model
        /// </summary>
        public GameObject HorizontalPopupRenderer { get { return _horizontalPopupRenderer; } }

        /// <summary>
        /// getter for vertical 3d popup model
        /// </summary>
        public GameObject VerticalPopupRenderer { get { return _verticalPopupRenderer; } }

        /// <summary>
        /// getter for mobile yes and no buttons container.
        /// </summary>
        public GameObject[] MobileYesNoButtons { get { return _mobileYesAndNoButtons; } }

        /// <summary>
        /// getter for mobile choices buttons container.
        /// </summary>
        public GameObject[] MobileChoicesButton { get { return _mobileChoicesButton; } }

        /// <summary>
        /// getter for mobile choices buttons container.
        /// </summary>
        public GameObject[] MobileSingleChoiceButton { get { return _mobileSingleChoiceButton; } }

        /// <summary>
        /// getter for mobile back button.
        /// </summary>
        public GameObject MobileBackButton { get { return _mobileBackButton; } }

        /// <summary>
        /// getter for ui animator component
        /// </summary>
        public Animator[] AnimationController { get { return _animationController; } }
        #endregion

        /// <summary>
        /// callback from animation clips ending.
        /// </summary>
        /// <param name="animationId"></param>
        public void OnAnimationCallback(int animationId)
        {
            // The id is cast with no range check, so an event id other than 0 or 1 gives an
            // unnamed enum value.
            OnAnimationFinished((eAnimationList)animationId);
        }

        private void Awake()
        {

        }
    }
}
