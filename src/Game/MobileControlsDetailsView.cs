/*
 * Shows pages of mobile control help for either the classic or the touch input set, with page
 * dots, a page title, a control type label and a back or done button. The screen's event handler
 * calls ShowPage and SetExitButton, and both read the variables found in ResolveAssets. Show plays
 * the front panel's Intro, and back and bumper input start only when it finishes. Hide removes
 * input and plays the Outro, and the base hide and OnLeft wait for the outro's finish event. The
 * bumpers send previous-page and next-page events instead of changing pages here.
 */
using GameFramework;
using System;
using System.Collections.Generic;



namespace Game
{
    public class MobileControlsDetailsView : UIScreenView
    {
        /// <summary>
        /// Set in ResolveAssets and set to null in Destroy.
        /// </summary>
        protected MobileControlsDetailsVariables _menuVariables;
        /// <summary>
        /// Localization keys indexed by page number, so page 2 shows the third key; ShowPage needs
        /// a pageNumber from 0 to 3 for this lookup.
        /// </summary>
        protected readonly string[] kPageTypeKey = { "MobileInputPageHitting", "MobileInputPageRunning", "MobileInputPagePitching", "MobileInputPageFielding" };

        public MobileControlsDetailsView(UIScreenID uiScreenId, UnityEngine.Object prefab, UnityEngine.GameObject destObj)
            : base(uiScreenId, prefab, destObj)
        {
        }

        protected override void Reset()
        {
            base.Reset();
        }

        /// <summary>
        /// Exactly one of the two buttons is active: done when isInGame is true, back otherwise.
        /// </summary>
        public void SetExitButton(bool isInGame)
        {
            _menuVariables.BackButton.SetActive(!isInGame);
            _menuVariables.DoneButton.SetActive(isInGame);
        }

        public override void Show()
        {
            base.Show();
            PlayScreenAnimation(MobileControlsDetailsVariables.eAnimationControllerType.FrontPanel, MobileControlsDetailsVariables.eAnimationList.Intro);
            OnEntered();
        }

        public override void Hide()
        {
            RemoveInputBackListener();
            RemoveInputGenericListener();
            PlayScreenAnimation(MobileControlsDetailsVariables.eAnimationControllerType.FrontPanel, MobileControlsDetailsVariables.eAnimationList.Outro);
        }

        /// <summary>
        /// Shows one page from the chosen input set and hides every page of the other set. Example:
        /// pageNumber 1 with showClassicInput true activates only classic page 1, hides all touch
        /// pages and gives dot 1 the active sprite.
        /// </summary>
        public void ShowPage(int pageNumber, bool showClassicInput,bool isIngameTutorial)
        {
            List<UnityEngine.GameObject> activatePages = showClassicInput ? _menuVariables.ClassicInputsPages : _menuVariables.TouchInputsPages;
            // Always the opposite list to activatePages, so the two sets are never visible
            // together.
            List<UnityEngine.GameObject> deactivatePages = !showClassicInput ? _menuVariables.ClassicInputsPages : _menuVariables.TouchInputsPages;
            
            // The count comes from the active list only, yet the same index reads the other list
            // and PageDots. Both need at least that many entries.
            for (int i = 0; i < activatePages.Count; i++)
            {
                // A pageNumber outside the list leaves every page hidden here, but the key lookup
                // below still needs it within 0 to 3.
                activatePages[i].SetActive(i == pageNumber);
                deactivatePages[i].SetActive(false);
                _menuVariables.PageDots[i].spriteName = i == pageNumber ? _menuVariables.DotActiveSpriteName : _menuVariables.DotInactiveSpriteName;
            }
            // The control type text comes from constants, not from a Localization.Get call like
            // the labels below.
            _menuVariables.ControlTypeLabel.text = showClassicInput ? UILocalization.kMobileInputClassicLabel : UILocalization.kMobileInputTouchLabel;
            _menuVariables.ControlPageLabel.text = Localization.Get(kPageTypeKey[pageNumber]);
            // This changes only the label text. Which button object is visible is set separately
            // by SetExitButton.
            _menuVariables.BackButtonLabel.text = isIngameTutorial?Localization.Get("TutorialDone"):Localization.Get("PromptBack");
        }


        protected override void ResolveAssets()
        {
            _menuVariables = uiObject.GetComponent<MobileControlsDetailsVariables>();
            _menuVariables.OnAnimationFinished += OnAnimationFinished;
        }

        #region Animation callback
        /// <summary>
        /// Reached from the animator callback or from the fallback in PlayScreenAnimation.
        /// </summary>
        private void OnAnimationFinished(MobileControlsDetailsVariables.eAnimationList clip)
        {
            switch (clip)
            {

                case MobileControlsDetailsVariables.eAnimationList.Intro:
                    // Focus and the input listeners start only after the intro, so paging is not
                    // possible while it plays.
                    UIScreenViewMgr.Instance.FocusController.Activate();
                    AddInputBackListener(OnBackInput);
                    AddInputGenericListener(OnGenericInput);
                    break;
                case MobileControlsDetailsVariables.eAnimationList.Outro:
                    // Puts the panel back in its Initial pose. Initial has no case here, so
                    // finishing it does nothing further.
                    PlayScreenAnimation(MobileControlsDetailsVariables.eAnimationControllerType.FrontPanel, MobileControlsDetailsVariables.eAnimationList.Initial);
                    base.Hide();
                    OnLeft();
                    break;

            }
        }
        #endregion Animation callback

        #region View animations
        private void PlayScreenAnimation(MobileControlsDetailsVariables.eAnimationControllerType controllerType, MobileControlsDetailsVariables.eAnimationList animationType)
        {
            // FrontPanel 0 picks the first animator; Intro 0, Outro 1 and Initial 2 are the
            // animation indices passed on.
            int animationControllerIndex = (int)controllerType;
            int animationIndex = (int)animationType;
            //play top panel animation
            if (_menuVariables.AnimationController != null && _menuVariables.AnimationController.Length > animationControllerIndex && _menuVariables.AnimationController[animationControllerIndex] != null)
            {
                // When no animator is found, the clip counts as finished right away, so opening
                // and closing still work without animators.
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
            if (!isDown)
            {
                OnBackSelected();
            }
        }

        private void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, GameFramework.Device device)
        {
            // Only releases are handled.
            if (!isDown)
            {
                switch (input)
                {
                    // The left bumper sends the previous-page event and the right bumper sends
                    // the next-page event.
                    case UIFocusController.GenericInputs.LeftBumper:
                        DispatchEvent(UIEventID.ePreviousPage, device);
                        break;

                    case UIFocusController.GenericInputs.RightBumper:
                        DispatchEvent(UIEventID.eNextPage, device);
                        break;
                }
            }
        }
        #endregion 

        #region destroy
        public override void Destroy()
        {
            // Unsubscribes before clearing the reference and calling the base Destroy.
            _menuVariables.OnAnimationFinished -= OnAnimationFinished;
            _menuVariables = null;
            base.Destroy();
        }
        #endregion
    }
}
