/*
 * Drives the in-game pause screen. Show plays the front panel's Intro, and input listeners are
 * attached once that finishes: through a multiplayer barrier, or at once when reopened from the
 * options menu. Hide removes input and prompts and plays the Outro, and only when it finishes does
 * the panel go back to Initial and the base Hide and OnLeft run. SetPauseMenu builds a scroll list
 * of buttons and a navigation group of the unlocked ones, which SetPauseMenuFocus and Focus use.
 * The static IsPauser flag separates the player who paused from the opponent seeing the pause,
 * changing the label, prompts, and Start, Select and back handling.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GameFramework;

namespace Game
{
    public class PauseMenuView : UIScreenView
    {
        /// <summary>
        /// Static, so one value is shared by every instance. It must be set before ResolveAssets
        /// runs, because the opponent label's visibility and the prompts are chosen there.
        /// </summary>
        public static bool IsPauser = true;
        public bool FromOptionMenu { get; set; }

        protected const string kOtherPlayerPauseMenuText = "Friendly_GamePaused";
        /// <summary>
        /// The scroll list shows five buttons at a time, spaced by kButtonDelta, 98 units apart
        /// downward.
        /// </summary>
        protected const int kNumberOfVisibleItems = 5;
        protected const int kPromptsDepth = 100;

        protected PauseMenuVariables _menuVariables;

        private UIScrollList<CommonButtonData> _scrollList;
        protected readonly Vector3 kButtonDelta = new Vector3(0, -98.0f, 0);
        protected float kFullAlpha = 1.0f;

        /// <summary>
        /// 98/255 is about 0.38, the alpha used to dim locked buttons.
        /// </summary>
        protected float kLowAlpha = 98.0f / 255.0f;

        /// <summary>
        /// One single-entry row per unlocked button, in data order. Indexes into it skip locked
        /// items: if the second item is locked, index 1 is the third button.
        /// </summary>
        protected List<List<GameObject>> _nav;
        private bool _transitionToControllerScreen;
        protected bool _isForfeitAllowed = false;
        /// <summary>
        /// Last index given to SetPauseMenuFocus. Focus reapplies it so the pauser's highlight
        /// returns to the same button.
        /// </summary>
        private int _focusIndex;

        public PauseMenuView(UIScreenID uiScreenId, UnityEngine.Object prefab, GameObject destObj)
            : base(uiScreenId, prefab, destObj) { }

        public bool TransitionToControllerScreen
        {
            get
            {
                return _transitionToControllerScreen;
            }
        }

        public override void Show()
        {
            base.Show();
            PlayScreenAnimation(PauseMenuVariables.eAnimationControllerType.FrontPanel, PauseMenuVariables.eAnimationList.Intro);
            OnEntered();
        }

        public override void Hide()
        {
            ResetPauseMenu();

            DeactivateInputs();

            ManagerSingleton<PromptsManager>.Instance.Clear();
            // The Outro plays only if layer 0 is in the PauseMenu_Intro state. Otherwise the Outro
            // is reported finished at once, so hiding still completes.
            PlayScreenAnimation(PauseMenuVariables.eAnimationControllerType.FrontPanel, PauseMenuVariables.eAnimationList.Outro, Animator.StringToHash("Base Layer.PauseMenu_Intro"));
        }

        public void DeactivateInputs()
        {
            RemoveInputGenericListener();

            RemoveInputBackListener();

            GlobalSpeechHelper.onPlay -= OnSpeechBackEvent;
        }

        private Animator GetAnimationController(PauseMenuVariables.eAnimationControllerType controllerType)
        {
            Animator controller = null;
            int index = (int)controllerType;

            // A missing or too-short array gives null, which makes PlayScreenAnimation skip
            // playback and report the animation finished immediately.
            if (_menuVariables.AnimationController != null && _menuVariables.AnimationController.Length > index)
            {
                controller = _menuVariables.AnimationController[index];
            }

            return controller;
        }

        private void PlayScreenAnimation(PauseMenuVariables.eAnimationControllerType controllerType, PauseMenuVariables.eAnimationList animationType, int expectedState = 0)
        {
            Animator controller = GetAnimationController(controllerType);

            int animationIndex = (int)animationType;

            bool isCorrectState = true;

            // An expectedState of 0 means no state check. Otherwise only the current state of
            // layer 0 is compared by name hash.
            if (expectedState != 0 && controller != null)
            {
                AnimatorStateInfo animatorStateInfo = controller.GetCurrentAnimatorStateInfo(0);
                isCorrectState = animatorStateInfo.nameHash == expectedState;               
            }

            if (controller != null && isCorrectState)
            {
                PlayAnimation(controller, animationIndex);
            }
            else
            {
                // Calling the finish handler synchronously keeps Show and Hide moving when nothing
                // can play. For example, with no animator, Hide runs base.Hide and OnLeft straight
                // away.
                OnAnimationFinished(animationType);
            }
        }

        private void OnAnimationFinished(PauseMenuVariables.eAnimationList clip)
        {
            switch (clip)
            {
                case PauseMenuVariables.eAnimationList.Intro:
                    // From the options menu, inputs are attached directly. Otherwise they wait
                    // until the barrier invokes InitializeMenuInputs.
                    if (!FromOptionMenu)
                    {
                        MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.InitializeMenuInput, InitializeMenuInputs);
                    }
                    else
                    {
                        InitializeMenuInputs(null);
                    }
                    break;
                case PauseMenuVariables.eAnimationList.Outro:
                    // Initial is played with no expected state, resetting the panel's pose before
                    // the base view hides.
                    PlayScreenAnimation(PauseMenuVariables.eAnimationControllerType.FrontPanel, PauseMenuVariables.eAnimationList.Initial);
                    base.Hide();
                    OnLeft();
                    break;
            }
        }

        /// <summary>
        /// The object parameter lets this serve as the barrier callback; the direct call passes
        /// null. It adds the same three listeners that DeactivateInputs removes.
        /// </summary>
        private void InitializeMenuInputs(object obj)
        {
            AddInputGenericListener(OnGenericInput);

            AddInputBackListener(OnBackInput);

            GlobalSpeechHelper.onPlay += OnSpeechBackEvent;

            UIScreenViewMgr.Instance.FocusController.Activate();

        }

        protected override void Init()
        {
            base.Init();

            // The back action plays the unpause sound instead of the default back sound.
            _soundMap[UISound.SoundType.eBack] = UISound.SoundEvent.eUnpause;
        }

        protected override void ResolveAssets()
        {
            base.ResolveAssets();

            _menuVariables = uiObject.GetComponent<PauseMenuVariables>();
            _menuVariables.OnAnimationFinished += OnAnimationFinished;

            _menuVariables.ScreenTitle.text = UILocalization.kPauseLabel;

            // The localized format string is filled with the opponent's gamer tag. The label is
            // shown only on the screen of the player who did not pause.
            _menuVariables.OtherPlayerPaused.GetComponent<UILabel>().text = string.Format(Localization.Get(kOtherPlayerPauseMenuText), ManagerSingleton<GlobalData>.Instance.GameSetup.OpponentGamerTag);
            _menuVariables.OtherPlayerPaused.gameObject.SetActive(!IsPauser);

            List<ButtonPrompt> prompts = new List<ButtonPrompt>();

            // The pauser gets a Back prompt on B, and the other player gets Quit on B.
            if (IsPauser)
            {
                prompts.Add(new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack));
            }
            else
            {
                prompts.Add(new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptQuit));
            }

            ManagerSingleton<PromptsManager>.Instance.Set(prompts, true);
        }

        public void SetForfeitPromptEnable(bool isEnabled)
        {
            // Stored for OnGenericInput, which allows the forfeit dispatch only while this is
            // true.
            _isForfeitAllowed = isEnabled;

            ManagerSingleton<PromptsManager>.Instance.Clear();

            // Buttons centric bottom prompts.
            List<ButtonPrompt> prompts = new List<ButtonPrompt>();
            // B always shows Quit, and A shows the forfeit prompt only when forfeit is enabled.
            // The previous prompts are cleared first so they are replaced, not appended.
            if (isEnabled)
            {
                prompts.Add(new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptQuit));
                prompts.Add(new ButtonPrompt(PromptType.eA_Button, UILocalization.kPromptForfeitOpponent));
            }
            else
            {
                prompts.Add(new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptQuit));
            }

            ManagerSingleton<PromptsManager>.Instance.Set(prompts, true);
        }

        protected void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, Device device)
        {
            // Input from any device other than the local controlling one is ignored.
            if (device == LocalControllingDevice)
            {
                // Start closes the menu only for the pauser. Select dispatches a forfeit only for
                // the non-pauser, and only when forfeit is allowed.
                if (input == UIFocusController.GenericInputs.Start && isDown && IsPauser)
                {
                    OnBackSelected(device);
                }
                else if (_isForfeitAllowed && input == UIFocusController.GenericInputs.Select && isDown && !IsPauser) // pause on opponent's screen
                {
                    DispatchEvent(UIEventID.eForfeitRankedMatch, device);
                }
            }
        }

        protected void OnBackInput(bool isDown, Device device)
        {
            // Back from the primary device always closes the menu, whatever IsPauser is. The quit
            // branch is reached only for a non-pauser's local controlling device that is not the
            // primary device, in a multiplayer game.
            if (isDown && device == PrimaryDevice)
            {
                OnBackSelected(device);
            }
            else if (isDown && !IsPauser && ManagerSingleton<GlobalData>.Instance.GameSetup.IsMultiplayer && device == LocalControllingDevice)
            {
                DispatchEvent(UIEventID.eNavQuit, device);
            }
        }

        public void CloseFriendlyOpponentPauseMenu(Device device)
        {
            OnBackSelected(device);
        }

        public override void Destroy()
        {
            // Unsubscribing before dropping the reference stops the component calling back into a
            // destroyed view.
            _menuVariables.OnAnimationFinished -= OnAnimationFinished;
            _menuVariables = null;

            ResetPauseMenu();

            base.Destroy();
        }

        /// <summary>
        /// The pause component clears the focus on every event of this screen, this one too: the
        /// pauser's menu takes its focus back when it is on top again (entered, or a popup closed).
        /// </summary>
        public override void Focus()
        {
            base.Focus();
            if (IsPauser)
            {
                SetPauseMenuFocus(_focusIndex);
            }
        }

        public void PrepForTransitionToControllerScreen()
        {
            _transitionToControllerScreen = true;
        }

        public void SetPauseMenuPanel(Device device, eTeam team)
        {
            // The gamer tag is cleared. The logo is picked by the team's Id used as an index into
            // the logo texture table, and the background takes the team's color.
            _menuVariables.GamerTag.text = string.Empty;
            _menuVariables.TeamLogo.mainTexture = ManagerSingleton<UITextureManager>.Instance.TeamLogoTextures[(int)ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(team).Id];
            _menuVariables.TeamLogoBackground.color = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(team).Color;
        }

        public void SetPauseMenu(List<CommonButtonData> data)
        {
            // Any previous list is detached and reset before a new one is built, so repeated calls
            // don't leave stale handlers.
            ResetPauseMenu();

            _scrollList = new UIScrollList<CommonButtonData>(_menuVariables.MenuContainer, _menuVariables.PauseMenuRenderer, kNumberOfVisibleItems, kButtonDelta);

            // With empty data, SetData is skipped and the loop below doesn't run, so _nav ends up
            // empty.
            if (data.Count > 0)
            {
                _scrollList.SetData(data);
            }

            _scrollList.OnScrollListEvent += OnScrollListEvent;

            _nav = new List<List<GameObject>>();
            // Each data index i is used directly as a renderer index, so the list needs a renderer
            // for every data item.
            for (int i = 0; i < data.Count; ++i)
            {
                if (data[i].IsLocked)
                {
                    // Locked buttons are dimmed and lose their collider, so they can't be clicked,
                    // and they are left out of _nav, so focus navigation skips them.
                    _scrollList.Renderers[i].GetComponent<UIObjectAlpha>().Alpha = kLowAlpha;
                    _scrollList.Renderers[i].GetComponent<Collider>().enabled = false;
                }
                else
                {
                    _nav.Add(new List<GameObject>() { _scrollList.Renderers[i].gameObject });
                }
            }

            ManagerSingleton<SellariaUIManager>.Instance.UpdateFonts();
        }

        /// <summary>
        /// Gives the controller's focus to the button, and keeps it to give it back when the screen
        /// is on top again.
        /// </summary>
        public void SetPauseMenuFocus(int btnId)
        {
            _focusIndex = btnId;
            // The focus group is rebuilt from _nav on every call, with no looping at either end.
            UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_nav, PrimaryDevice, UINavigation.eLoopType.None, UISound.SoundEvent.eGeneric, true);
            // btnId indexes _nav, so it must be below the number of unlocked buttons.
            UIScreenViewMgr.Instance.FocusController.SetFocus(_nav[btnId][0], PrimaryDevice, true);
        }

        protected void ResetPauseMenu()
        {
            if (_scrollList != null)
            {
                _scrollList.OnScrollListEvent -= OnScrollListEvent;
                _scrollList.Reset();
                _scrollList = null;
            }
        }

        protected void OnScrollListEvent(eScrollListEvents scrollListEvent, UIScrollList<CommonButtonData> scrollList, Device device, object obj)
        {
            switch (scrollListEvent)
            {
                case eScrollListEvents.ItemSelected:
                    {
                        // For list events, obj carries the item index as a boxed int.
                        CommonButtonData data = _scrollList.Data[(int)obj];
                        OnItemSelected(data, device, false, false);
                    }
                    break;

                case eScrollListEvents.ItemFocused:
                    // Focused and unfocused items differ only by label color, taken from the
                    // shared menu colors.
                    _scrollList.Renderers[(int)obj].GetComponentInChildren<UILabel>().color = ManagerSingleton<MenuColors>.Instance.FocusTextColor;
                    break;

                case eScrollListEvents.ItemUnfocused:
                    _scrollList.Renderers[(int)obj].GetComponentInChildren<UILabel>().color = ManagerSingleton<MenuColors>.Instance.UnFocusTextColor;
                    break;
            }
        }
    }
}
