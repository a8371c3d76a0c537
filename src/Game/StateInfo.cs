using System;
using GameFramework;
using Game;
using UnityEngine;
using PlayerSettings = GameFramework.PlayerSettings;

namespace Game
{
    [Serializable]
    public class StateInfo
    {
        /// <summary>
        /// What state are we in?
        /// </summary>
        [SerializeField]
        private eStateStatus _stateStatus;
        [SerializeField]
        private eAnimationStatus _animationStatus;

        #region Properties

        /// <summary>
        /// Property for getting and setting state status
        /// </summary>
        public eStateStatus CurrentStateStatus
        {
            get { return _stateStatus; }
            set { _stateStatus = value; }
        }

        /// <summary>
        /// Property for getting and setting animation status
        /// </summary>
        public eAnimationStatus CurrentAnimationStatus
        {
            get { return _animationStatus; }
            set { _animationStatus = value; }
        }

        /// <summary>
        /// Returns true if the animation is not running but is ready to transition
        /// </summary>
        public bool AnimationNotRunning
        {
            get
            {
                    // The second test covers None too, so this is true for any status except
                    // Started and Running.
                    return (CurrentAnimationStatus == eAnimationStatus.None ||
                        (CurrentAnimationStatus != eAnimationStatus.Started && CurrentAnimationStatus != eAnimationStatus.Running));
            }
        }

        /// <summary>
        /// Able to change your action if your animation is complete and the animation is either transitioning or finished
        /// or your current state status is exiting
        /// </summary>
        public bool CanChangeAction
        {
            get
            {
                // Exiting wins over animation status, so a state that is leaving can always hand
                // over.
                return CurrentStateStatus == eStateStatus.Exiting ||
                    (CurrentAnimationStatus == eAnimationStatus.CanTransition || CurrentAnimationStatus == eAnimationStatus.Finished);
            }
        }
        #endregion Properties

        /// <summary>
        /// Reset the state
        /// </summary>
        public virtual void Reset()
        {
            // Both statuses return to None, which makes AnimationNotRunning true and
            // CanChangeAction false.
            CurrentStateStatus = eStateStatus.None;
            CurrentAnimationStatus = eAnimationStatus.None;
        }
    }
}
