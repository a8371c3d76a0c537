/*
 * Holds the pause menu prefab's widgets, button fades and animators, all assigned in the
 * Inspector, and exposes them through read-only properties so the pause screen view can fill and
 * animate them. Animation events on the prefab call OnAnimationCallback with an integer, which is
 * cast to eAnimationList and forwarded through the OnAnimationFinished event. The integer each
 * animation event sends must therefore match the order of eAnimationList.
 */
using UnityEngine;
using System;

namespace Game
{
    public class PauseMenuVariables : MonoBehaviour
    {
        /// <summary>
        /// Each value is used as an index into _animationController, so FrontPanel (0) selects the
        /// first Animator in that array.
        /// </summary>
        public enum eAnimationControllerType
        {
            FrontPanel
        }

        /// <summary>
        /// The order fixes the integer values: Intro is 0, Outro 1 and Initial 2. These are the ids
        /// animation events send and the indexes the view passes when it plays an animation.
        /// </summary>
        public enum eAnimationList
        {
            Intro,
            Outro,
            Initial
        }

        [SerializeField]
        private UILabel _screenTitle;

        [SerializeField]
        private UILabel _notPaused;

        [SerializeField]
        private UILabel _otherPlayerPaused;

        [SerializeField]
        private UITexture _teamLogo;

        [SerializeField]
        private UISprite _teamLogoBackground;

        [SerializeField]
        private UILabel _gamerTag;


        [SerializeField]
        private GameObject _menuContainer;

        [SerializeField]
        private GameObject _pauseMenuRenderer;

        [SerializeField]
        private UIObjectAlpha _mobileSubstitutionButton;

        [SerializeField]
        private UIObjectAlpha _mobileResumeButton;

        [SerializeField]
        private UIObjectAlpha _mobileSettingsButton;

        [SerializeField]
        private UIObjectAlpha _mobileQuitButton;

        [SerializeField]
        private Animator[] _animationController;

        /// <summary>
        /// Starting with an empty delegate lets OnAnimationCallback raise the event with no
        /// subscriber without a null check.
        /// </summary>
        public event Action<eAnimationList> OnAnimationFinished = delegate { };
        public UILabel ScreenTitle { get { return _screenTitle; } }

        public UILabel NotPaused { get { return _notPaused; } }
        public UILabel OtherPlayerPaused { get { return _otherPlayerPaused; } }
        public UITexture TeamLogo { get { return _teamLogo; } }
        public UISprite TeamLogoBackground { get { return _teamLogoBackground; } }
        public UILabel GamerTag { get { return _gamerTag; } }
        public GameObject MenuContainer { get { return _menuContainer; } }
        public GameObject PauseMenuRenderer { get { return _pauseMenuRenderer; } }

        public UIObjectAlpha MobileSubstitutionButton { get { return _mobileSubstitutionButton; } }
        public UIObjectAlpha MobileResumeButton { get { return _mobileResumeButton; } }
        public UIObjectAlpha MobileSettingsButton { get { return _mobileSettingsButton; } }
        public UIObjectAlpha MobileQuitButton { get { return _mobileQuitButton; } }

        public Animator[] AnimationController { get { return _animationController; } }

        /// <summary>
        /// The cast is not range-checked, so an id with no member (for example 5) is still passed
        /// on as an eAnimationList value.
        /// </summary>
        public void OnAnimationCallback(int animationId) { OnAnimationFinished((eAnimationList)animationId); }

        private void Awake()
        {
        }
    }
}
