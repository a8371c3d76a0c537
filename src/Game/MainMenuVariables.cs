using UnityEngine;

namespace Game
{
    /// <summary>
    /// The widgets of the mode menu: the main list, the sub-menu list opened under a section, and
    /// the screen's animators.
    /// </summary>
    public class MainMenuVariables : MonoBehaviour
    {
        public enum eAnimationControllerType
        {
            Menu2D = 0
        }

        /// <summary>
        /// Values match the ids the animation clips report.
        /// </summary>
        public enum eAnimationList
        {
            Intro = 0,
            Outro,
            SubMenuOutro,
            RefreshAnimationCallback
        }

        public event System.Action<eAnimationList> OnAnimationFinished = delegate { };

        [SerializeField]
        private GameObject _menuContainer = null;
        [SerializeField]
        private GameObject _subMenuContainer = null;
        /// <summary>
        /// The entry copied for every menu item.
        /// </summary>
        [SerializeField]
        private UICommonRenderer _mainMenuRenderer = null;
        [SerializeField]
        private Animator[] _animationController = null;

        public GameObject MenuContainer { get { return _menuContainer; } }
        public GameObject SubMenuContainer { get { return _subMenuContainer; } }
        public GameObject MainMenuRenderer { get { return _mainMenuRenderer.gameObject; } }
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
