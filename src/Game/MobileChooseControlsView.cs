/*
 * Runs a screen where two action inputs choose between classic and touch controls, each sending
 * its own UI event with a select sound. Show starts the front panel's Intro, and input only starts
 * once that intro reports it has finished. Hide drops input and plays Outro, and the real base
 * hide and OnLeft wait for the outro's finish event. ResolveAssets must run before Show or Hide,
 * because every animation call reads the variables component it finds.
 */
using System;

namespace Game
{
    public class MobileChooseControlsView : UIScreenView
    {
        /// <summary>
        /// Assigned in ResolveAssets from the screen object and read by every animation call.
        /// </summary>
        protected MobileChooseControlsVariables _menuVariables;
        public MobileChooseControlsView(UIScreenID uiScreenId, UnityEngine.Object prefab, UnityEngine.GameObject destObj)
            : base(uiScreenId, prefab, destObj)
        {
        }

        public override void Show()
        {
            base.Show();
            PlayScreenAnimation(MobileChooseControlsVariables.eAnimationControllerType.FrontPanel, MobileChooseControlsVariables.eAnimationList.Intro);
            // OnEntered runs as soon as the intro starts, before input is enabled in
            // OnAnimationFinished.
            OnEntered();
        }

        protected override void ResolveAssets()
        {
            _menuVariables = uiObject.GetComponent<MobileChooseControlsVariables>();
            // The variables component raises this event when a clip reports its end; Destroy
            // removes the subscription.
            _menuVariables.OnAnimationFinished += OnAnimationFinished;

        }

        public override void Hide()
        {
            // Input is removed before the outro starts, so no choice can be dispatched while the
            // screen is leaving.
            RemoveInputGenericListener();
            PlayScreenAnimation(MobileChooseControlsVariables.eAnimationControllerType.FrontPanel, MobileChooseControlsVariables.eAnimationList.Outro);

        }

        #region Input callbacks
        private void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, GameFramework.Device device)
        {
            // Only releases count, so one press and release dispatches one event.
            if (!isDown)
            {
                switch (input)
                {
                    case UIFocusController.GenericInputs.Action1:
                        DispatchEvent(UIEventID.eClassicInput, device);
                        PlaySoundEvent(UISound.SoundType.eSelect, true);
                        break;

                    case UIFocusController.GenericInputs.Action2:
                        DispatchEvent(UIEventID.eTouchInput, device);
                        PlaySoundEvent(UISound.SoundType.eSelect, true);
                        break;
                }
            }
        }
        #endregion 

        #region Animation callback
        /// <summary>
        /// Reached either from the animator's callback or directly from PlayScreenAnimation's
        /// fallback, so both paths leave the screen in the same state.
        /// </summary>
        private void OnAnimationFinished(MobileChooseControlsVariables.eAnimationList clip)
        {
            switch (clip)
            {
                case MobileChooseControlsVariables.eAnimationList.Intro:
                    UIScreenViewMgr.Instance.FocusController.Activate();
                    AddInputGenericListener(OnGenericInput);
                    break;
                case MobileChooseControlsVariables.eAnimationList.Outro:
                    // Sets the panel back to its Initial pose. Initial has no case in this switch,
                    // so its finish event does nothing.
                    PlayScreenAnimation(MobileChooseControlsVariables.eAnimationControllerType.FrontPanel, MobileChooseControlsVariables.eAnimationList.Initial);
                    base.Hide();
                    OnLeft();
                    break;

            }
        }

        #endregion Animation callback

        #region View animations
        private void PlayScreenAnimation(MobileChooseControlsVariables.eAnimationControllerType controllerType, MobileChooseControlsVariables.eAnimationList animationType)
        {
            // Enum values serve as numbers: FrontPanel 0 selects AnimationController[0], and Intro
            // 0, Outro 1 and Initial 2 are passed on as animation indices.
            int animationControllerIndex = (int)controllerType;
            int animationIndex = (int)animationType;
            //play top panel animation
            if (_menuVariables.AnimationController != null && _menuVariables.AnimationController.Length > animationControllerIndex && _menuVariables.AnimationController[animationControllerIndex] != null)
            {
                // Used only when the array exists, is long enough and the slot is set. Otherwise
                // the fallback below finishes the clip at once, so Intro still enables input and
                // Outro still hides the screen.
                PlayAnimation(_menuVariables.AnimationController[animationControllerIndex], animationIndex);
                return;
            }
            //fallback no animation found
            OnAnimationFinished(animationType);
        }

        #endregion

        #region destroy
        public override void Destroy()
        {
            // Removes the handler added in ResolveAssets.
            _menuVariables.OnAnimationFinished -= OnAnimationFinished;
        }
        #endregion
    }
}
