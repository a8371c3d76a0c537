/*
 * Unity component on the options screen that holds serialized references to its widgets: confirm
 * dialog parts, steppers, sliders, buttons, header and animator. Another view reads these
 * references. The swipe monitors are private fields exposed through read-only properties.
 * Animation callbacks arrive as ints and are passed on through the OnAnimationFinished event.
 */
using System;
using UnityEngine;

namespace Game
{
    public class OptionsVariables : MonoBehaviour
    {
        /// <summary>
        /// OnAnimationCallback casts ints to this enum, so Intro is 0 and Outro is 1. Reordering
        /// the members changes which clip an id means.
        /// </summary>
        public enum eAnimationList
        {
            Intro,
            Outro,
        }

        /// <summary>
        /// Starting with an empty delegate means invoking the event with no subscribers does not
        /// throw.
        /// </summary>
        public event Action<eAnimationList> OnAnimationFinished = delegate (eAnimationList a) { };

        // dialog box object
        [SerializeField]
        public GameObject OptionsConfirmDialog;
        [SerializeField]
        public UILabel ConfirmTitle;
        [SerializeField]
        public UILabel ConfirmDescription;
        [SerializeField]
        public GameObject ConfirmYesButton;
        [SerializeField]
        public GameObject ConfirmNoButton;

        // gameObject containing PC-only options
        [SerializeField]
        public GameObject PCOptions;

        /// <summary>
        /// Serialized but private. The matching properties below give other code read-only access.
        /// </summary>
        [SerializeField]
        private UISwipeMonitor _favTeamSwipeMonitor;
        [SerializeField]
        private UISwipeMonitor _fielderControllSwipeMonitor;
        [SerializeField]
        private UISwipeMonitor _flyBallIndicatorSwipeMonitor;
        [SerializeField]
        private UISwipeMonitor _difficultySwipeMonitor;

        // version text
        [SerializeField]
        public UILabel VersionText;

        [SerializeField]
        public UITextStepper FavoriteTeamStepper;

        [SerializeField]
        public UITextStepper FieldingControlTypeStepper;

        [SerializeField]
        public UITextStepper FieldingControlSchemeStepper;

        [SerializeField]
        public UITextStepper FlyBallIndicatorStepper;

        [SerializeField]
        public UITextStepper CpuDifficultyStepper;

        [SerializeField]
        public UITextStepper ResolutionSelection;

        [SerializeField]
        public UITextStepper WindowMode;

        [SerializeField]
        public UISettingSlider MusicVolume;

        [SerializeField]
        public UISettingSlider SfxVolume;

        [SerializeField]
        public UISettingSlider VoiceVolume;

        [SerializeField]
        public UISettingSlider GammaSlider;

        [SerializeField]
        public GameObject ViewControlSchemesButton;

        [SerializeField]
        public GameObject ResetOnboardingButton;

        [SerializeField]
        public GameObject CheckDownloadableRostersButton;

        [SerializeField]
        public OptionsHeader OptionsHeader;

        [SerializeField]
        public Animator AnimationController;

        public GameObject scrimObj;

        public UISwipeMonitor FavTeamSwipeMonitor { get { return _favTeamSwipeMonitor; } }
        public UISwipeMonitor FielderControllSwipeMonitor { get { return _fielderControllSwipeMonitor; } }
        public UISwipeMonitor FlyBallIndicatorSwipeMonitor { get { return _flyBallIndicatorSwipeMonitor; } }
        public UISwipeMonitor DifficultySwipeMonitor { get { return _difficultySwipeMonitor; } }

        #region animation callbacks
        /// <summary>
        /// It takes an int, so it can be the target of an animation event. The id is cast with no
        /// range check, so 2 is passed on as an undefined eAnimationList value.
        /// </summary>
        public void OnAnimationCallback(int animationId)
        {
            OnAnimationFinished((eAnimationList)animationId);
        }
        #endregion // animation callbacks

        private void Awake()
        {
        }
    }
}  // namespace Game
