using UnityEngine;

namespace Game
{
    /// <summary>
    /// class that contain widget of ui game options
    /// </summary>
    public class GameOptionsVariables : MonoBehaviour
    {
        #region AnimationControllerLogic
        /// <summary>
        /// Animation list
        /// </summary>
        public enum eAnimationList
        {
            /// <summary>
            /// Values must match the integer ids passed by the animation events to
            /// OnAnimationCallback: Intro is 0 and Outro is 1, so reordering or inserting members
            /// here changes which clip reports which state.
            /// </summary>
            Intro,
            /// <summary>
            /// GameOptionsView waits for this value before finishing its hide, so an Outro event
            /// that never fires leaves the screen visible.
            /// </summary>
            Outro
        }

        /// <summary>
        /// callback delegate for State of animation
        /// </summary>
        /// <param name="a"></param>
        public event System.Action<eAnimationList> OnAnimationFinished = delegate(eAnimationList a) { };
        #endregion

        #region Widgets

        /// <summary>
        /// Every stepper and swipe monitor field must be assigned in the prefab; GameOptionsView
        /// dereferences them without null checks in Show, Hide and Init.
        /// </summary>
        [SerializeField]
        private UITextStepper _rosterSizeStepper = null;
        [SerializeField]
        private UITextStepper _gameLengthStepper = null;
        [SerializeField]
        private UITextStepper _mercyRuleStepper = null;
        [SerializeField]
        private UITextStepper _timeOfDayStepper = null;
        [SerializeField]
        private UITextStepper _controlSchemeStepper = null;

        /// <summary>
        /// There is no swipe monitor for the control scheme, so that option can only be changed by
        /// its stepper directly.
        /// </summary>
        [SerializeField]
        private UISwipeMonitor _rosterSizeSwipeMonitor = null;
        [SerializeField]
        private UISwipeMonitor _gameLengthSwipeMonitor = null;
        [SerializeField]
        private UISwipeMonitor _mercyRuleSwipeMonitor = null;
        [SerializeField]
        private UISwipeMonitor _timeOfDaySwipeMonitor = null;

        #endregion

        /// <summary>
        /// component for options header
        /// </summary>
        [SerializeField]
        public OptionsHeader OptionsHeader;

        /// <summary>
        /// reference to animator component
        /// </summary>
        [SerializeField]
        private Animator _animationController = null;

        /// <summary>
        /// scrim blocker so player can't interact with backgrounds while in this UI
        /// </summary>
        public GameObject scrimObj = null;
        #region Getters
        /// <summary>
        /// getter for roster size stepper widget
        /// </summary>
        public UITextStepper RosterSizeStepper { get { return _rosterSizeStepper; } }

        /// <summary>
        /// getter for game length stepper widget
        /// </summary>
        public UITextStepper GameLengthStepper { get { return _gameLengthStepper; } }

        /// <summary>
        /// getter for mercy rule stepper widget
        /// </summary>
        public UITextStepper MercyRuleStepper { get { return _mercyRuleStepper; } }

        /// <summary>
        /// getter for time of day stepper widget
        /// </summary>
        public UITextStepper TimeOfDayStepper { get { return _timeOfDayStepper; } }

        /// <summary>
        /// getter for control scheme stepper widget
        /// </summary>
        public UITextStepper ControlSchemeStepper { get { return _controlSchemeStepper; } }

        /// <summary>
        /// getter for roster size swipe monitor
        /// </summary>
        public UISwipeMonitor RosterSizeSwipeMonitor { get { return _rosterSizeSwipeMonitor; } }

        /// <summary>
        /// getter for game length swipe monitor
        /// </summary>
        public UISwipeMonitor GameLengthSwipeMonitor { get { return _gameLengthSwipeMonitor; } }

        /// <summary>
        /// getter for mercy rule swipe monitor
        /// </summary>
        public UISwipeMonitor MercyRuleSwipeMonitor { get { return _mercyRuleSwipeMonitor; } }

        /// <summary>
        /// getter for time of day swipe monitor
        /// </summary>
        public UISwipeMonitor TimeOfDaySwipeMonitor { get { return _timeOfDaySwipeMonitor; } }

        /// <summary>
        /// getter for ui animator component
        /// </summary>
        public Animator AnimationController { get { return _animationController; } }
        #endregion

        /// <summary>
        /// callback from animation clips ending.
        /// </summary>
        /// <param name="animationId"></param>
        public void OnAnimationCallback(int animationId)
        {
            // The int is cast straight to the enum with no range check, so an id outside 0 or 1
            // reaches listeners as an unnamed value and GameOptionsView ignores it.
            OnAnimationFinished((eAnimationList)animationId);
        }
    }
}
