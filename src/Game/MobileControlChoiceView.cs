/*
 * Runs a screen where the player picks classic or touch controls with the two action inputs, and
 * leaves it with the back input. Show plays the front panel's Intro, and both the back and generic
 * input listeners are only added once that intro reports it has finished. Hide removes both
 * listeners and starts the Outro. The base hide and OnLeft run only when the outro's finish event
 * arrives. ResolveAssets has to run before any show, hide or animation call, because those read
 * the variables component.
 */
using GameFramework;
using System;

namespace Game
{
    public class MobileControlChoiceView : UIScreenView
    {
        /// <summary>
        /// Found in ResolveAssets and cleared in Destroy, so animation calls after Destroy would
        /// meet null.
        /// </summary>
        protected MobileControlChoiceVariables _menuVariables;
        public MobileControlChoiceView(UIScreenID uiScreenId, UnityEngine.Object prefab, UnityEngine.GameObject destObj)
            : base(uiScreenId, prefab, destObj)
        {
        }

        protected override void Reset()
        {
            base.Reset();
        }

        public override void Show()
        {
            base.Show();
            PlayScreenAnimation(MobileControlChoiceVariables.eAnimationControllerType.FrontPanel, MobileControlChoiceVariables.eAnimationList.Intro);
            // Called while the intro is still playing; input is enabled later, when the intro
            // finishes.
            OnEntered();
        }

        public override void Hide()
        {
            // Both listeners go before the outro, so neither back nor a choice can fire during the
            // exit animation.
            RemoveInputBackListener();
            RemoveInputGenericListener();
            PlayScreenAnimation(MobileControlChoiceVariables.eAnimationControllerType.FrontPanel, MobileControlChoiceVariables.eAnimationList.Outro);
        }


        protected override void ResolveAssets()
        {
            _menuVariables = uiObject.GetComponent<MobileControlChoiceVariables>();
            // Paired with the removal in Destroy.
            _menuVariables.OnAnimationFinished += OnAnimationFinished;
        }

        #region Animation callback
        /// <summary>
        /// Called by the animator's callback or directly by the fallback in PlayScreenAnimation
        /// when the panel has no animator.
        /// </summary>
        private void OnAnimationFinished(MobileControlChoiceVariables.eAnimationList clip)
        {
            switch (clip)
            {
                case MobileControlChoiceVariables.eAnimationList.Intro:
                    UIScreenViewMgr.Instance.FocusController.Activate();
                    // Added only after the intro, so input pressed during the intro is not
                    // handled.
                    AddInputBackListener(OnBackInput);
                    AddInputGenericListener(OnGenericInput);
                    break;
                case MobileControlChoiceVariables.eAnimationList.Outro:
                    // Returns the panel to its Initial pose before the base hide. Initial matches
                    // no case, so its own finish event is ignored.
                    PlayScreenAnimation(MobileControlChoiceVariables.eAnimationControllerType.FrontPanel, MobileControlChoiceVariables.eAnimationList.Initial);
                    base.Hide();
                    OnLeft();
                    break;

            }
        }
        #endregion Animation callback

        #region View animations
        private void PlayScreenAnimation(MobileControlChoiceVariables.eAnimationControllerType controllerType, MobileControlChoiceVariables.eAnimationList animationType)
        {
            // FrontPanel 0 indexes the animator array, and Intro 0, Outro 1 and Initial 2 become
            // the animation index.
            int animationControllerIndex = (int)controllerType;
            int animationIndex = (int)animationType;
            //play top panel animation
            if (_menuVariables.AnimationController != null && _menuVariables.AnimationController.Length > animationControllerIndex && _menuVariables.AnimationController[animationControllerIndex] != null)
            {
                // Without a usable animator the clip is treated as finished at once, so a screen
                // with no animators still opens and closes.
                PlayAnimation(_menuVariables.AnimationController[animationControllerIndex], animationIndex);
                return;
            }
            //fallback no animation found
            OnAnimationFinished(animationType);
        }

        #endregion

        #region Input callbacks
        private void OnBackInput(bool isDown, Device device)
        {
            // Acts on release only.
            if (!isDown)
            {
                OnBackSelected();
            }
        }

        private void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, GameFramework.Device device)
        {
            // Only release events are handled. Action1 sends the classic-input event and Action2
            // the touch-input event, and each plays the select sound.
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

        #region destroy
        public override void Destroy()
        {
            _menuVariables.OnAnimationFinished -= OnAnimationFinished;
            // Cleared after unsubscribing, before the base class tears down the view.
            _menuVariables = null;
            base.Destroy();
        }

        #endregion
    }
}
