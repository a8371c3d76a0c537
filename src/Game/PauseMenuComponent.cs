/*
 * Runs the in-game pause menu as a context component. Enter subscribes to view, boot, multiplayer
 * and popup events, builds the button list and calls the pause effect toggle; Leave removes those
 * subscriptions and calls the toggle again. Button choices arrive through OnUICallback, which
 * closes the menu, opens the substitution or options flows, or raises a quit confirmation popup
 * whose answer comes back through OnPopupFeedback. While that popup is up, OnUICallback is
 * unsubscribed, and a negative answer subscribes it again. In Friendly and Ranked games closing is
 * delayed by a coroutine guarded by the shared _closing flag, and actions taken locally are
 * mirrored to the other player by RPC.
 */
using UnityEngine;
using System.Collections;
using GFContextLib;

namespace Game
{
    public class PauseMenuComponent : GFContextComponent
    {
        /// <summary>
        /// Values double as button Uids: each CommonButtonData field below stores its option cast
        /// to int, and OnUICallback casts Uid back to choose the handler. Help has no button and no
        /// handler case here.
        /// </summary>
        public enum eOptionsList
        {
            Resume,
            Substitution,
            Options,
            SaveAndQuit,
            QuitGame,
            Help
        }
		
		/// <summary>
		/// Tracks the options popup opened by HandleOptionClick. Run moves it from Triggered to
		/// Open to Closed by watching the popup manager, and Count is the idle value that Run
		/// ignores.
		/// </summary>
		public enum eOptionsPopupState
		{
			Triggered,
			Open,
			Closed,
			Count
		}

        /// <summary>
        /// Set from PauseMenuView.IsPauser in InitScreen. Only the pauser gets buttons, and only a
        /// non-pauser starts and stops the ranked countdown.
        /// </summary>
        private bool _isPauser;
        /// <summary>
        /// Shows the ranked timer, the forfeit message and the forfeit prompt event.
        /// </summary>
        private IndependantMenuView _independantMenuView;
        /// <summary>
        /// End of the online close delay: Time.time plus UIConfig.TimeDelayOnMenuCloseOnline.
        /// </summary>
        private float _targetTime;
        /// <summary>
        /// True while ClosePauseMenuCoroutine waits, which keeps ClosePauseMenu from starting a
        /// second coroutine. When Leave or Enter clears it, a pending coroutine stops waiting and
        /// skips its final context end.
        /// </summary>
        private bool _closing;
        /// <summary>
        /// Starts at Count, the idle value, so Run does nothing until the options button is chosen.
        /// </summary>
        private eOptionsPopupState _optionsPopupState = eOptionsPopupState.Count;
        /// <summary>
        /// These instances are reused on every Enter, and InitScreen recomputes IsLocked on the
        /// substitution button each time.
        /// </summary>
        private CommonButtonData _resumeButtonData = new CommonButtonData() { Label = UILocalization.kPauseMenuResumeLabel };
        private CommonButtonData _substitutionButtonData = new CommonButtonData() { Uid = (int)eOptionsList.Substitution, Label = UILocalization.kPauseMenuSubstitutionLabel };
        private CommonButtonData _optionsButtonData = new CommonButtonData() { Uid = (int)eOptionsList.Options, Label = UILocalization.kPauseMenuOptionsLabel };
        private CommonButtonData _saveAndQuitData = new CommonButtonData() { Uid = (int)eOptionsList.SaveAndQuit, Label = UILocalization.kPauseMenuSaveAndQuitLabel };
        private CommonButtonData _quitButtonData = new CommonButtonData() { Uid = (int)eOptionsList.QuitGame, Label = UILocalization.kPauseMenuQuitGameLabel };

        public PauseMenuComponent()
            : base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextLib.GFContextRunScope.eRunWhenActive)
        {
            // FindGameObjectWithTag returns null when no object carries the tag, and the chained
            // call would then throw, so the tagged menu must be in the scene before this component
            // is built.
            _independantMenuView = GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
        }

        /// <summary>
        /// Read through GlobalData on every access, so each check sees the current game mode.
        /// </summary>
        private GameSetup GameSetup
        {
            get { return GlobalData.Instance.GameSetup; }
        }

        /// <summary>
        /// Leave removes these subscriptions under the same conditions. The game mode must
        /// therefore be the same at Enter and Leave, or the multiplayer handlers stay attached.
        /// </summary>
        protected override GFAsyncLib.GFAsyncTask Enter(uint aActionTask)
        {
            UIScreenFactory.PauseMenuViewInstance.OnUIScreenViewEvent += new UIScreenView.UIScreenViewEvent(OnUICallback);
            BootManager.Instance.OnForceContextEnd += OnForceContextEnd;

            if (GameSetup.GameMode == eGameMode.Friendly || GameSetup.GameMode == eGameMode.Ranked)
            {
                MultiplayerManager.Instance.onFriendClosePauseMenu += OnFriendClosePauseMenu;
                MultiplayerManager.Instance.onFriendTransitFromPauseToPlayerSubstitution += OnFriendTransitFromPauseToPlayerSubstitution;
                MultiplayerManager.Instance.onRankedOpponentTimerOver += OnRankedOpponentTimerOver;
                MultiplayerManager.Instance.onRankedOpponentTimerUpdate += OnRankedOpponentTimerUpdate;
            }

            ((PauseMenuContext)Context).PopupUserFeedbackComponent.onTransitionCompleted += OnPopupFeedback;
            _independantMenuView.onShowForfeitPrompt += ShowForfeitPrompt;

            InitScreen();
            // Clearing the flag here makes a close coroutine still waiting from an earlier visit
            // exit its loop and skip its final context end.
            _closing = false;

            // The timer starts only when the previous context uid is eNoContext, and Leave stops
            // it only when the next uid is eNoContext. Transitions to or from any other uid leave
            // the timer as it is.
            if (GameSetup.GameMode == eGameMode.Ranked && ContextMgr.PreviousContextUid == (uint)GameFlowContextMgr.ContextUid.eNoContext)
            {
                StartRankedTimer();
            }

            // Called once here and once in Leave, so the two calls pair up over the menu's
            // lifetime.
            PauseComponent.togglePauseStateEffect();

            return base.Enter(aActionTask);
        }


        /// <summary>
        /// Removing a delegate that is not subscribed is a no-op in C#, and a new delegate equals
        /// the subscribed one by target and method. Unsubscribing OnUICallback here therefore has
        /// no effect when ClosePauseMenu or a click handler already removed it.
        /// </summary>
        protected override GFAsyncLib.GFAsyncTask Leave(uint aActionTask)
        {
            UIScreenFactory.PauseMenuViewInstance.OnUIScreenViewEvent -= new UIScreenView.UIScreenViewEvent(OnUICallback);
            BootManager.Instance.OnForceContextEnd -= OnForceContextEnd;

            if (GameSetup.GameMode == eGameMode.Friendly || GameSetup.GameMode == eGameMode.Ranked)
            {
                MultiplayerManager.Instance.onFriendClosePauseMenu -= OnFriendClosePauseMenu;
                MultiplayerManager.Instance.onFriendTransitFromPauseToPlayerSubstitution -= OnFriendTransitFromPauseToPlayerSubstitution;
                MultiplayerManager.Instance.onRankedOpponentTimerOver -= OnRankedOpponentTimerOver;
                MultiplayerManager.Instance.onRankedOpponentTimerUpdate -= OnRankedOpponentTimerUpdate;

                if (GameSetup.GameMode == eGameMode.Ranked && ContextMgr.NextContextUid == (uint)GameFlowContextMgr.ContextUid.eNoContext)
                {
                    StopRankedTimer();
                }
            }

            ((PauseMenuContext)Context).PopupUserFeedbackComponent.onTransitionCompleted -= OnPopupFeedback;
            _independantMenuView.onShowForfeitPrompt -= ShowForfeitPrompt;
            BallGameModel.Instance.IsPauseButtonPressAllowed = true;
            _closing = false;
            PauseComponent.togglePauseStateEffect();

            return base.Leave(aActionTask);
        }

        protected override void Run(float aDeltaTime)
        {
            base.Run(aDeltaTime);

            // Triggered waits for the options popup context to become current, which happens only
            // after PromptsManager.Hide calls back. Open waits for that popup to end, and Closed
            // acts once.
            switch (_optionsPopupState)
			{
				case eOptionsPopupState.Triggered:
					if (ContextSystem.GetContextMgr<PopupFlowContextMgr>().CurrentContextUid != (int)GFContextMgr.ContextUid.Invalid)
					{
						_optionsPopupState = eOptionsPopupState.Open;
					}
				break;
				
				case eOptionsPopupState.Open:
					if (ContextSystem.GetContextMgr<PopupFlowContextMgr>().CurrentContextUid == (int)GFContextMgr.ContextUid.Invalid)
					{
						_optionsPopupState = eOptionsPopupState.Closed;
					}
				break;
				
				case eOptionsPopupState.Closed:
						// The view's flag decides whether closing the options popup leads to the
						// in-game controls screen, which is given this menu's UserData.
						if (UIScreenFactory.PauseMenuViewInstance.TransitionToControllerScreen)
					{
						object userData = Context.UserData;
						ContextMgr.RequestContextTransition((uint)PauseMenuFlowContextMgr.ContextUid.eControlsInGameContext, (uint)GFContextMgr.ContextUid.Invalid, userData);
					}
					// Reset to Count whether or not the transition was requested, so the check
					// runs once per options popup.
					_optionsPopupState = eOptionsPopupState.Count;
				break;
			}
        }

        /// <summary>
        /// Called when the friend closes their pause menu. Any popup open here is ended first, then
        /// this menu closes through the same delayed online path as a local Resume.
        /// </summary>
        private void OnFriendClosePauseMenu()
        {
            ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextEnd();
            ClosePauseMenu();
        }

        /// <summary>
        /// Relayed from the friend: the device passed on is GameFramework.Device.LocalUserCount
        /// rather than a real device, and pitcherSelection chooses the pitcher or batter screen.
        /// </summary>
        private void OnFriendTransitFromPauseToPlayerSubstitution(bool pitcherSelection)
        {
            ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextEnd();
            OpenPlayerSubstitutionMenu(GameFramework.Device.LocalUserCount, pitcherSelection);
        }

        private void OnRankedOpponentTimerUpdate(int seconds)
        {
            _independantMenuView.SetRankedTimer(seconds);
        }

        /// <summary>
        /// When the opponent's ranked timer runs out, the forfeit-risk message is set and shown;
        /// StopRankedTimer hides it again.
        /// </summary>
        private void OnRankedOpponentTimerOver()
        {
            _independantMenuView.SetForfeitMessage(UILocalization.kRanked_ForfeitRisk);
            _independantMenuView.SetForfeitMessageVisibility(true);
        }

        /// <summary>
        /// Requests the generic popup with popupType as its transition id, then hands the resulting
        /// transition to PopupUserFeedbackComponent, whose onTransitionCompleted event calls
        /// OnPopupFeedback with the answer. The return data is the main user's device in
        /// multiplayer and this context's UserData otherwise.
        /// </summary>
        protected void DisplayPopup(PopupTransitionMap.ePopupTransition popupType)
        {
            object returnData = ManagerSingleton<GlobalData>.Instance.GameSetup.IsMultiplayer ? ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device : Context.UserData;

            GFContextMgr.ContextTransition trans = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(
                    (uint)PopupFlowContextMgr.ContextUid.eGenericPopupContext, (uint)popupType, returnData);

            ((MenuContext)Context).PopupUserFeedbackComponent.RunTransition(trans, popupType);
        }

        /// <summary>
        /// Both confirmed paths first close the menu, which in Friendly or Ranked goes through the
        /// delay coroutine, and mark the game over as QuitGame. Any answer other than
        /// PositiveAnswer subscribes OnUICallback again, because HandleQuitClick or
        /// HandleSaveAndQuitClick removed it before opening the popup.
        /// </summary>
        protected void OnPopupFeedback(PopupTransitionMap.ePopupTransition transitionId, PopupButtonData popupData, GameFramework.Device device)
        {
            switch (transitionId)
            {
                case PopupTransitionMap.ePopupTransition.QuitGame:
                // HandleQuitClick raises this popup for Ranked games, and it is handled exactly
                // like QuitGame.
                case PopupTransitionMap.ePopupTransition.PauserQuitRankedSession:
                    if (popupData.Type == PopupButtonData.eButtonType.PositiveAnswer)
                    {
                        ClosePauseMenu();
                        BallGameModel.Instance.GameOverType = BallGameModel.eGameOverType.QuitGame;
                        // Quitting throws away the game in progress: autosave is turned off and
                        // the stored game is reset for the offline modes before progress is saved.
                        // A trial game tracks no achievements (no tracker).
                        if (BallGameModel.Instance.ConsoleAchievementTracker != null)
                        {
                            BallGameModel.Instance.ConsoleAchievementTracker.ResetAchievementsIfNeeded();
                        }

                        if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Exhibition)
                        {
                            ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Exhibition.DisableAutosave();
                            ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Exhibition.ResetGameInProgress();
                        }
                        else if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Franchise)
                        {
                            ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.DisableAutosave();
                            ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.ResetGameInProgress();
                        }
                        else if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Postseason)
                        {
                            ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.DisableAutosave();
                            ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.ResetGameInProgress();
                        }

                        ManagerSingleton<GlobalData>.Instance.Session.MainUser.SaveGameProgressData();

                        // Modes other than Friendly and Ranked wipe the screen and go to their
                        // mode's entry screen. Ranked forfeits and disconnects, and Friendly only
                        // disconnects.
                        if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Friendly)
                        {
                            if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked)
                            {
                                // The opponent is notified only when connected and the device is
                                // not LocalUserCount, the value this file passes for the
                                // friend-relayed substitution. The forfeit is then forced as
                                // Disconnected.
                                if (MultiplayerManager.IsConnected && device != GameFramework.Device.LocalUserCount)
                                {
                                    MultiplayerManager.Instance.SendRPC("RPC_PauseMenuComponent_OpponentLeft", RPCMode.Others);
                                    ManagerSingleton<GlobalData>.Instance.StartCoroutine(DelayDisconnection(device));
                                    BallGameModel.Instance.ForceForfeit(BallGameModel.eForfeitType.Disconnected, true);
                                }
                            }
                            else
                            {
                                BladeScreenWipe.Instance.WipeScreenToStateWithDelay(0f, BladeScreenWipe.eWipeState.Closed,
                                    delegate
                                    {
                                        // Franchise goes to the franchise team select display and
                                        // Postseason to the standalone postseason select display.
                                        // Any other mode reaching here, Exhibition among them,
                                        // goes to exhibition mode, each with the main user's
                                        // device.
                                        ContextSystem.GetContextMgr<GameFlowContextMgr>().RequestContextTransition(
                                            (uint)(ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Franchise ? GameFlowContextMgr.ContextUid.eFranchiseTeamSelectDisplayContext : ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Postseason ? GameFlowContextMgr.ContextUid.eStandAlonePostSeasonSelectDisplayContext : GameFlowContextMgr.ContextUid.eExhibitionModeContext),
                                            (uint)GFContextMgr.ContextUid.Invalid,
                                            ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device);
                                    });
                            }
                        }
                        else
                        {
                            if (MultiplayerManager.IsConnected && device != GameFramework.Device.LocalUserCount)
                            {
                                MultiplayerManager.Instance.SendRPC("RPC_PauseMenuComponent_OpponentLeft", RPCMode.Others);
                                ManagerSingleton<GlobalData>.Instance.StartCoroutine(DelayDisconnection(device));
                            }
                        }
                    }
                    else
                    {
                        UIScreenFactory.PauseMenuViewInstance.OnUIScreenViewEvent += new UIScreenView.UIScreenViewEvent(OnUICallback);
                    }

                    break;

                // Unlike QuitGame, this keeps the game in progress. The autosave time is updated
                // and BallGameModel caches the game before progress is saved, and autosave is
                // disabled only after that save.
                case PopupTransitionMap.ePopupTransition.SaveAndQuitGame:
                    if (popupData.Type == PopupButtonData.eButtonType.PositiveAnswer)
                    {
                        ClosePauseMenu();
                        BallGameModel.Instance.GameOverType = BallGameModel.eGameOverType.QuitGame;

                        ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.UpdateAutosaveTime(ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode);

                        if (BallGameModel.Instance.ConsoleAchievementTracker != null)
                        {
                            BallGameModel.Instance.ConsoleAchievementTracker.ResetAchievementsIfNeeded();
                        }
                        BallGameModel.Instance.CacheGameInProgress();
                        ManagerSingleton<GlobalData>.Instance.Session.MainUser.SaveGameProgressData();

                        if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Exhibition)
                        {
                            ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Exhibition.DisableAutosave();
                        }
                        else if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Franchise)
                        {
                            ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.DisableAutosave();
                        }
                        else if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Postseason)
                        {
                            ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.DisableAutosave();
                        }

                        if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Friendly)
                        {
                            if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked)
                            {
                                if (MultiplayerManager.IsConnected && device != GameFramework.Device.LocalUserCount)
                                {
                                    MultiplayerManager.Instance.SendRPC("RPC_PauseMenuComponent_OpponentLeft", RPCMode.Others);
                                    ManagerSingleton<GlobalData>.Instance.StartCoroutine(DelayDisconnection(device));

                                    // Ranked save-and-quit goes to post-game stats with the
                                    // pausing device instead of forcing a forfeit.
                                    ContextSystem.GetContextMgr<GameFlowContextMgr>().RequestContextTransition(
                                        (uint)GameFlowContextMgr.ContextUid.ePostGameStatsContext,
                                        (uint)GFContextMgr.ContextUid.Invalid,
                                        device);
                                }
                            }
                            else
                            {
                                BladeScreenWipe.Instance.WipeScreenToStateWithDelay(0f, BladeScreenWipe.eWipeState.Closed,
                                    delegate
                                    {
                                        // Modes other than Friendly and Ranked return to the start
                                        // menu once the wipe has closed.
                                        Utils.GoToStartMenu(ContextSystem);
                                    });
                            }
                        }
                        else
                        {
                            if (MultiplayerManager.IsConnected && device != GameFramework.Device.LocalUserCount)
                            {
                                MultiplayerManager.Instance.SendRPC("RPC_PauseMenuComponent_OpponentLeft", RPCMode.Others);
                                ManagerSingleton<GlobalData>.Instance.StartCoroutine(DelayDisconnection(device));
                            }
                        }
                    }
                    else
                    {
                        UIScreenFactory.PauseMenuViewInstance.OnUIScreenViewEvent += new UIScreenView.UIScreenViewEvent(OnUICallback);
                    }
                    
                    break;
					
            }
        }

        /// <summary>
        /// Yields one frame first, so the RPC sent just before the coroutine is started and the
        /// match stop fall in different frames. Friendly records a user-requested friendly
        /// disconnection, stops the match and returns to the friendly mode screen after a wipe. Any
        /// other mode records a ranked disconnection and stops the ranked match.
        /// </summary>
        private IEnumerator DelayDisconnection(GameFramework.Device device)
        {
            yield return null;

            if (GlobalData.Instance.GameSetup.GameMode == eGameMode.Friendly)
            {
                GlobalData.Instance.DisconnectionStatus = Game.GlobalData.eDisconnectionStatus.RequestedByUserInFriendly;
                MultiplayerManager.Instance.StopFriendlyMatch();

                BladeScreenWipe.Instance.WipeScreenToStateWithDelay(0f, BladeScreenWipe.eWipeState.Closed,
                    delegate
                    {
                        ContextSystem.GetContextMgr<GameFlowContextMgr>().RequestContextTransition(
                            (uint)GameFlowContextMgr.ContextUid.eFriendlyModeContext,
                            (uint)GFContextMgr.ContextUid.Invalid,
                            ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device);
                    });
            }
            else
            {
                GlobalData.Instance.DisconnectionStatus = Game.GlobalData.eDisconnectionStatus.RequestedByUserInRanked;
                MultiplayerManager.Instance.StopRankedMatch();
            }
        }

        /// <summary>
        /// Device-carrying events arrive with obj as a GameFramework.Device, and item selections as
        /// ItemSelectionData whose Object is the chosen CommonButtonData.
        /// </summary>
        private void OnUICallback(UIEventID eventId, object obj)
        {
            // Focus is cleared on every UI event so that a second input cannot be handled during
            // the transition this event starts; the screen gaining or losing the focus starts none
            // (and a popup over it holds the focus).
            if (eventId != UIEventID.eScreenFocused && eventId != UIEventID.eScreenUnfocused)
            {
                UIScreenViewMgr.Instance.FocusController.SetFocus(null, GameFramework.Device.UnityInputDevice1, true);
            }

            switch (eventId)
            {
                case UIEventID.eLeaderboardShowGamerCard:
                    MultiplayerManager.Instance.ShowGamerCard((GameFramework.Device)obj);
                    break;

                case UIEventID.eItemSelection:
                    Game.EventData.ItemSelectionData data = (Game.EventData.ItemSelectionData)obj;
                    CommonButtonData buttonData = data.Object as CommonButtonData;
                    // Uid holds the eOptionsList value set on each button field, so this cast
                    // recovers the chosen option.
                    eOptionsList selection = (eOptionsList)buttonData.Uid;
                    GameFramework.Device device = data.Device;

                    switch (selection)
                    {
                        case eOptionsList.Resume:
                            // Resume, back and forfeit also tell the other side to close its menu,
                            // unless the device is LocalUserCount.
                            if (MultiplayerManager.IsConnected && device != GameFramework.Device.LocalUserCount)
                            {
                                MultiplayerManager.Instance.SendRPC("RPC_PauseMenuComponent_ClosePauseMenu", RPCMode.Others);
                            }
                            ClosePauseMenu();
                            break;
                        case eOptionsList.SaveAndQuit:
                            HandleSaveAndQuitClick(device);
                            break;
                        case eOptionsList.Substitution:
                            HandleSubstitutionClick(device);
                            break;
                        case eOptionsList.Options:
                            HandleOptionClick(device);
                            break;
                        case eOptionsList.QuitGame:
                            HandleQuitClick(device);
                            break;
                    }

                    break;
                case UIEventID.eNavBack:
                    if (MultiplayerManager.IsConnected && (GameFramework.Device)obj != GameFramework.Device.LocalUserCount)
                    {
                        MultiplayerManager.Instance.SendRPC("RPC_PauseMenuComponent_ClosePauseMenu", RPCMode.Others);
                    }
                    ClosePauseMenu();
                    break;
                case UIEventID.eNavQuit:
                    HandleQuitClick((GameFramework.Device)obj);
                    break;
                case UIEventID.eForfeitRankedMatch:
                    ClosePauseMenu();
                    BallGameModel.Instance.ForceForfeit(BallGameModel.eForfeitType.ExceedPauseTimerLimit);
                    if (MultiplayerManager.IsConnected && (GameFramework.Device)obj != GameFramework.Device.LocalUserCount)
                    {
                        MultiplayerManager.Instance.SendRPC("RPC_PauseMenuComponent_ClosePauseMenu", RPCMode.Others);
                    }
                    break;
            }
        }

        /// <summary>
        /// The select context receives an array of the device and an empty second slot, the same
        /// shape HandleSubstitutionClick passes.
        /// </summary>
        private void OpenPlayerSubstitutionMenu(GameFramework.Device device, bool pitcherSelection)
        {
            PauseMenuFlowContextMgr.ContextUid nextContext = pitcherSelection ? PauseMenuFlowContextMgr.ContextUid.ePitcherSelectContext : PauseMenuFlowContextMgr.ContextUid.eBatterSelectContext;

            ContextMgr.RequestContextTransition((uint)nextContext, (uint)GFContextMgr.ContextUid.Invalid, new object[] { device, null });
        }

        /// <summary>
        /// Friendly and Ranked games close after the delay in ClosePauseMenuCoroutine unless
        /// skipCoroutine is set. Other modes, and forced ends, unsubscribe the UI callback and end
        /// the context at once. While a close is pending, further calls do nothing.
        /// </summary>
        private void ClosePauseMenu(bool skipCoroutine = false)
        {
            if (!skipCoroutine && (GameSetup.GameMode == eGameMode.Friendly || GameSetup.GameMode == eGameMode.Ranked))
            {
                if (!_closing)
                {
                    // The coroutine's first step, which sets _closing, runs inside StartCoroutine,
                    // so a second call already finds the flag true.
                    BallGameModel.Instance.StartCoroutine(ClosePauseMenuCoroutine());
                }
            }
            else
            {
                UIScreenFactory.PauseMenuViewInstance.OnUIScreenViewEvent -= new UIScreenView.UIScreenViewEvent(OnUICallback);
                ContextMgr.RequestContextEnd();
            }
        }

        /// <summary>
        /// Example: with Time.time at 10.0 and a delay of 1.5, inputs and focus stay off and the
        /// fetching icon shows until Time.time reaches 11.5, then the menu ends unless _closing was
        /// cleared meanwhile. If the view is gone or the context is leaving, the coroutine stops
        /// without hiding the icon or reactivating focus.
        /// </summary>
        private IEnumerator ClosePauseMenuCoroutine()
        {
            UIScreenFactory.PauseMenuViewInstance.DeactivateInputs();
            UIScreenViewMgr.Instance.FocusController.Deactivate();
            _targetTime = Time.time + UIConfig.TimeDelayOnMenuCloseOnline;
            _closing = true;

            IndependantMenuView menuView = GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
            menuView.ShowFetchingLeaderboardIcon(true);

            while (_closing && Time.time < _targetTime)
            {
                yield return null;
            }

            if (UIScreenFactory.PauseMenuViewInstance == null || EnterStatus == GFContextLib.GFContextEnterStatus.eLeaving)
            {
                yield break;
            }

            menuView.ShowFetchingLeaderboardIcon(false);

            if (_closing)
            {
                UIScreenFactory.PauseMenuViewInstance.OnUIScreenViewEvent -= new UIScreenView.UIScreenViewEvent(OnUICallback);
                UIScreenViewMgr.Instance.FocusController.Activate();
                ContextMgr.RequestContextEnd();
            }
        }

        /// <summary>
        /// OnUICallback is removed while the confirmation is up, so menu input is ignored until
        /// OnPopupFeedback adds it back on a non-positive answer.
        /// </summary>
        private void HandleQuitClick(GameFramework.Device fromDevice)
        {
            UIScreenFactory.PauseMenuViewInstance.OnUIScreenViewEvent -= new UIScreenView.UIScreenViewEvent(OnUICallback);
            PopupTransitionMap.ePopupTransition popup = (PopupTransitionMap.ePopupTransition)(GameSetup.GameMode == eGameMode.Ranked ? PopupTransitionMap.ePopupTransition.PauserQuitRankedSession : PopupTransitionMap.ePopupTransition.QuitGame);
            DisplayPopup(popup);
        }

        /// <summary>
        /// Opens the save-and-quit confirmation directly, passing the selecting device as return
        /// data instead of DisplayPopup's choice.
        /// </summary>
        private void HandleSaveAndQuitClick(GameFramework.Device device)
        {
            UIScreenFactory.PauseMenuViewInstance.OnUIScreenViewEvent -= new UIScreenView.UIScreenViewEvent(OnUICallback);
            PopupTransitionMap.ePopupTransition popup = PopupTransitionMap.ePopupTransition.SaveAndQuitGame;
            GFContextMgr.ContextTransition trans = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(
                    (uint)PopupFlowContextMgr.ContextUid.eGenericPopupContext, (uint)popup, device);
            ((PauseMenuContext)Context).PopupUserFeedbackComponent.RunTransition(trans, popup);
        }

        /// <summary>
        /// OnUICallback stays subscribed; Run's popup state follows the options popup instead. The
        /// popup request is made only once PromptsManager has hidden its prompts.
        /// </summary>
        private void HandleOptionClick(GameFramework.Device fromDevice)
        {
            _optionsPopupState = eOptionsPopupState.Triggered;
            
            ManagerSingleton<PromptsManager>.Instance.Hide(delegate()
            {
                ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(
                    (uint)PopupFlowContextMgr.ContextUid.ePauseOptionsPopupContext, (uint)GFContextMgr.ContextUid.Invalid, fromDevice);
            });
        }

        /// <summary>
        /// Outside valid substitution timing the click does nothing and the menu stays subscribed.
        /// The defensive user's device opens pitcher select, and any other device opens batter
        /// select.
        /// </summary>
        private void HandleSubstitutionClick(GameFramework.Device fromDevice)
        {
            if (BallGameModel.Instance.IsValidSubstitutionTiming)
            {
                UIScreenFactory.PauseMenuViewInstance.OnUIScreenViewEvent -= new UIScreenView.UIScreenViewEvent(OnUICallback);
                PauseMenuFlowContextMgr.ContextUid nextContext = (fromDevice == GameSetup.GetUserDefense().Device) ?
                    PauseMenuFlowContextMgr.ContextUid.ePitcherSelectContext : PauseMenuFlowContextMgr.ContextUid.eBatterSelectContext;

                ContextSystem.GetContextMgr<PauseMenuFlowContextMgr>().RequestContextTransition(
                    (uint)nextContext, (uint)GFContextMgr.ContextUid.Invalid, new object[] { fromDevice, null });
            }
        }

        /// <summary>
        /// Every player's view shows the timer, but only a non-pauser's view starts and stops its
        /// countdown.
        /// </summary>
        private void StartRankedTimer()
        {
            _independantMenuView.SetRankedTimerVisibility(true);
            if (!_isPauser)
            {
                _independantMenuView.StartRankedTimer();
            }
        }

        private void StopRankedTimer()
        {
            _independantMenuView.SetRankedTimerVisibility(false);
            _independantMenuView.SetForfeitMessageVisibility(false);
            if (!_isPauser)
            {
                _independantMenuView.StopRankedTimer();
            }
        }

        /// <summary>
        /// Context.UserData must hold a GameFramework.Device, or the unboxing cast throws. A
        /// non-pauser gets only the panel, with no buttons or focus.
        /// </summary>
        private void InitScreen()
        {
            _isPauser = PauseMenuView.IsPauser;
            GameFramework.Device pauseMenuComponentDevice = (GameFramework.Device)Context.UserData;
            GameFramework.Device homeDevice = GameSetup.GetUser(TeamSide.Home).Device;
            GameFramework.Device awayDevice = GameSetup.GetUser(TeamSide.Away).Device;
            bool isLocalPlayer = pauseMenuComponentDevice == awayDevice || pauseMenuComponentDevice == homeDevice;
            eTeam team;

            // The home user's device picks the home team; any other device, even one matching
            // neither side, picks the away team.
            team = (pauseMenuComponentDevice == GameSetup.GetUser(TeamSide.Home).Device ? GameSetup.GetTeam(TeamSide.Home) : GameSetup.GetTeam(TeamSide.Away));
            UIScreenFactory.PauseMenuViewInstance.SetPauseMenuPanel(pauseMenuComponentDevice, team);

            System.Collections.Generic.List<CommonButtonData> buttons = new System.Collections.Generic.List<CommonButtonData>();
            if (_isPauser)
            {
                buttons.Add(_resumeButtonData);
                // The substitution button is offered only outside online games.
                if (!MultiplayerManager.IsOnlineGame)
                {
                    buttons.Add(_substitutionButtonData);

                    // The flag starts true and turns false in two cases: the defensive device
                    // while the current pitcher has not yet faced a batter, or another device
                    // whose current batter is a pitcher while the offense lineup has no available
                    // pitchers. The button is locked when the flag is false or the substitution
                    // timing is invalid.
                    bool noSubsAvailable = true;

                    if (pauseMenuComponentDevice == GameSetup.GetUserDefense().Device)
                    {
                        if (!BallGameModel.Instance.CurrentPitcherHasFacedOneBatter)
                        {
                            noSubsAvailable = false;
                        }
                    }
                    else
                    {
                        LineupCard offenseLineup = BallGameModel.Instance.GetOffenseLineup();
                        Runner currentBatter = BallGameModel.Instance.CurrentBatter;
                        if (currentBatter != null)
                        {
                            bool isCurrentBatterAPitcher = currentBatter.GamePlayerData.PlayerData.NaturalPosition.IsPitcher();

                            if (isCurrentBatterAPitcher && offenseLineup.GetAvailablePitchers().Count == 0) noSubsAvailable = false;
                        }
                    }

                    _substitutionButtonData.IsLocked = !BallGameModel.Instance.IsValidSubstitutionTiming || !noSubsAvailable;
                }

                buttons.Add(_optionsButtonData);

                // Exhibition, Franchise and Postseason list Resume, Substitution (offline only),
                // Options, Save and Quit, then Quit; other modes leave out Save and Quit.
                if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Exhibition ||
                    ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Franchise ||
                    ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Postseason)
                {
                    buttons.Add(_saveAndQuitData);
                    buttons.Add(_quitButtonData);
                }
                else
                {
                    buttons.Add(_quitButtonData);
                }

                UIScreenFactory.PauseMenuViewInstance.SetPauseMenu(buttons);

                // Coming back from pitcher or batter select puts focus on Substitution; offline
                // Exhibition, for example, gives index 1. Without a Substitution button,
                // GetButtonId yields 0, the first button.
                int focusIndex = 0;
                switch ((PauseMenuFlowContextMgr.ContextUid)ContextMgr.PreviousContextUid)
                {
                    case PauseMenuFlowContextMgr.ContextUid.ePitcherSelectContext:
                    case PauseMenuFlowContextMgr.ContextUid.eBatterSelectContext:
                        focusIndex = GetButtonId(buttons, eOptionsList.Substitution);
                        break;
                }

                UIScreenFactory.PauseMenuViewInstance.SetPauseMenuFocus(focusIndex);
            }
        }

        /// <summary>
        /// Returns the index of the first button whose Uid matches, or 0 when none does, the same
        /// value a match at index 0 gives.
        /// </summary>
        private int GetButtonId(System.Collections.Generic.List<CommonButtonData> buttons, eOptionsList buttonType)
        {
            int findedIndex = 0;
            for (int i = 0; i < buttons.Count; ++i)
            {
                if (buttons[i].Uid == (int)buttonType)
                {
                    return i;
                }
            }

            return findedIndex;
        }

        /// <summary>
        /// Raised by BootManager to end the context by force. Any popup is ended and the menu
        /// closes at once, skipping the online delay even in Friendly or Ranked games.
        /// </summary>
        private void OnForceContextEnd()
        {
            ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextEnd();
            ClosePauseMenu(true);
        }

        private void ShowForfeitPrompt()
        {
            UIScreenFactory.PauseMenuViewInstance.SetForfeitPromptEnable(true);
        }
    }
}
