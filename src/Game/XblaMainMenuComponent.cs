/*
 * Runs the top-level main menu screen. Enter sets presence for each device, subscribes to profile,
 * popup, UI, boot, license and video events, fills the menu with three buttons, and may start a
 * roster download check. Leave removes those subscriptions and stops any playing video and the
 * theme music. Run keeps the leaderboard prompt in step, lets the main user skip a video, restarts
 * the theme music and drives the options popup tracker. OnUICallback sets _leavingScreen before
 * each context transition, so later events are dropped until the next Enter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GFAsyncLib;
using GFContextLib;
using UnityEngine;
using GameFramework;
using GameFramework.VideoPlayer;
using Game.EventData;

namespace Game
{
    public class XblaMainMenuComponent : MultiplayerManagerCallbackListenerComponent, IRosterUpdateListener
    {
        // Known states of the screen
        public enum ScreenState
        {
            Ready,
            InHelp,
            InSwitchProfile
        }

        /// <summary>
        /// Because this field is static, it is initialized before the instance field initializers
        /// below, which read it for the achievements button label.
        /// </summary>
        private static string achievementLabel = UILocalization.kTrophies;

        /// <summary>
        /// These values double as button Uids; OnUICallback casts a selected button's Uid back to
        /// this enum. Count equals the number of real sections, six.
        /// </summary>
        public enum eSection
        {
            Play,
            ManageRosters,
            Achievements,
            Exit,
            AboutRBI,
            Help,

            Count
        };

        // Current State
        private XblaMainMenuComponent.ScreenState eScreenState = XblaMainMenuComponent.ScreenState.Ready;

        /// <summary>
        /// No Uid is assigned to this button. OnUICallback reads the Uid as an eSection, and
        /// eSection.Play is 0.
        /// </summary>
        readonly CommonButtonData _playButtonData = new CommonButtonData()
        {
            Label = UILocalization.kPlayLabel
        };

        readonly CommonButtonData _manageRosterButtonData = new CommonButtonData()
        {
            Uid = (int)XblaMainMenuComponent.eSection.ManageRosters,
            Label = UILocalization.kManageRostersLabel
        };

        readonly CommonButtonData _achievementsButtonData = new CommonButtonData()
        {
            Uid = (int)XblaMainMenuComponent.eSection.Achievements,
            Label = achievementLabel
        };

        readonly CommonButtonData _aboutButtonData = new CommonButtonData()
        {
            Uid = (int)XblaMainMenuComponent.eSection.AboutRBI,
            Label = UILocalization.kAboutRBI
        };

        /// <summary>
        /// The video player is created once per component; Enter attaches its completion handler
        /// and Leave detaches it.
        /// </summary>
        public XblaMainMenuComponent()
            : base(new GFContextComponent.ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenActive)
        {
            _videoPlayer = VideoPlayerFactory.CreateVideoPlayer();

        }

        protected override GFAsyncTask Enter(uint aActionTask)
        {
            // Reset so UI events are accepted again after a previous visit ended with a transition
            // request.
            _leavingScreen = false;
            Core.OnTitleLicenseChanged += OnTitleLicenseChanged;

            // Covers devices 0 to 3. The main user's device gets menu presence and each other
            // device gets idle presence; with no main user, all four devices get idle presence.
            for (uint device = 0; device < 4; ++device)
            {
                if (ManagerSingleton<GlobalData>.Instance.Session.MainUser != null)
                {
                    if (device == (uint)ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device)
                    {
                        Utils.SetPresenceMenus(device);
                    }
                    else
                    {
                        Utils.SetPresenceIdle(device);
                    }
                }
                else
                {
                    Utils.SetPresenceIdle(device);
                    Debug.Log("[*]XblaMainMenuComponent.Enter() ::: Player is null");
                }
            }


            // Each handler added here has a matching removal in Leave, so repeated visits do not
            // stack subscriptions.
            ManagerSingleton<GlobalData>.Instance.Session.ProfileCollection.OnMainUserChanged += OnMainUserChanged;
            (Context as XblaMainMenuContext).PopupUserFeedbackComponent.onTransitionCompleted += OnPopupFeedback;
            UIScreenFactory.XblaMainMenuViewInstance.OnUIScreenViewEvent += OnUICallback;

            ManagerSingleton<BootManager>.Instance.OnForceContextEnd += OnForceContextEnd;

            _videoPlayer.OnPlayCompleted += OnPlayVideoCompleted;

            base.Enter(aActionTask);

            eScreenState = XblaMainMenuComponent.ScreenState.Ready;

            // Init the buttons
            InitScreen();

            // Clearing the flag first means the startup roster check is attempted at most once,
            // even when parental controls block the download.
            if (ManagerSingleton<GlobalData>.Instance.GameSetup.DoStartupDownloadRosterCheck)
            {
                ManagerSingleton<GlobalData>.Instance.GameSetup.DoStartupDownloadRosterCheck = false;
                ManagerSingleton<GlobalData>.Instance.GameSetup.RosterDownloadCompletePoupupString = UILocalization.kRosterUpdateResultChooseActive;
                if (!Core.IsRestrictedByParentalControl((int)Core.ePermissionID.runOnlineMultiplayer))
                {
                    UIScreenFactory.XblaMainMenuViewInstance.PrepForTransitionToRosterListScreen();
                    // The coroutine runs on the GlobalData object rather than this component and
                    // gets no completion callback.
                    ManagerSingleton<GlobalData>.Instance.StartCoroutine(RunRosterUpdateTask(null));
                }
            }

            // Entering finishes at once; a started roster update carries on in its coroutine.
            return AsyncTaskMgr.DoneInstance;
        }

        /// <summary>
        /// Undoes every subscription Enter made. The UI handler goes first, before base.Leave, so
        /// menu events stop reaching this component while it leaves.
        /// </summary>
        protected override GFAsyncTask Leave(uint aActionTask)
        {
            UIScreenFactory.XblaMainMenuViewInstance.OnUIScreenViewEvent -= OnUICallback;
            base.Leave(aActionTask);

            ManagerSingleton<BootManager>.Instance.OnForceContextEnd -= OnForceContextEnd;

            (Context as XblaMainMenuContext).PopupUserFeedbackComponent.onTransitionCompleted -= OnPopupFeedback;

            Core.OnTitleLicenseChanged -= OnTitleLicenseChanged;



            // Run normally calls Execute on the player. After Stop, the player is stepped here
            // once with a 1.0 second delta instead of waiting for another Run.
            if (ManagerSingleton<GlobalData>.Instance.IsVideoPlaying)
            {
                _videoPlayer.Stop();
                _videoPlayer.Execute(1.0f);
            }

            _videoPlayer.OnPlayCompleted -= OnPlayVideoCompleted;

            // The main user's profile may no longer change once the menu has been left.
            ManagerSingleton<GlobalData>.Instance.Session.ProfileCollection.IsMainUserProfileChangeAllowed = false;

            ManagerSingleton<GlobalData>.Instance.Session.ProfileCollection.OnMainUserChanged -= OnMainUserChanged;
            // Detaches OnSessionReady in case it is still attached; removing a handler that is not
            // attached does nothing.
            ManagerSingleton<GlobalData>.Instance.Session.OnReady -= OnSessionReady;
                                 
            ManagerSingleton<AudioScripts>.Instance.MusicTheme.Stop();
            return AsyncTaskMgr.DoneInstance;
        }

        // Popup display
        protected void DisplayPopup( PopupTransitionMap.ePopupTransition popupType )
        {
            // Asks the popup flow for the generic popup context, passing the popup type as the
            // transition argument along with the main user's device, then hands the returned
            // transition to the feedback component. OnPopupFeedback listens to that component's
            // onTransitionCompleted event. MainUser must be set, because its Device is read here.
            GFContextMgr.ContextTransition popupTransition = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition((uint)PopupFlowContextMgr.ContextUid.eGenericPopupContext, (uint)popupType, ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device, true);
            (Context as XblaMainMenuContext).PopupUserFeedbackComponent.RunTransition(popupTransition, popupType);
        }

        /// <summary>
        /// Handler for the player's OnPlayCompleted event. It returns focus to the menu view,
        /// resumes the theme music, clears IsVideoPlaying, and starts the coroutine that re-arms
        /// _canPlayVideo.
        /// </summary>
        void OnPlayVideoCompleted()
        {
            UIScreenFactory.XblaMainMenuViewInstance.Focus();
            ManagerSingleton<AudioScripts>.Instance.MusicTheme.Play();
            ManagerSingleton<GlobalData>.Instance.IsVideoPlaying = false;
            ManagerSingleton<GlobalData>.Instance.StartCoroutine(EnableVideoAgain());
        }

        /// <summary>
        /// Runs as a coroutine on GlobalData and sets _canPlayVideo only after a 0.2 second wait.
        /// </summary>
        public IEnumerator EnableVideoAgain()
        {
            yield return new WaitForSeconds(0.2f);
            _canPlayVideo = true;
        }

        protected override void Run(float aDeltaTime)
        {
            base.Run(aDeltaTime);

            // Is the leaderboard button even visible?
            bool isButtonVisible = UIScreenFactory.XblaMainMenuViewInstance.IsLeaderboardsButtonVisible;

            // If it is visible and leaderboards are currently disabled, disable the leaderboards button.
            if (isButtonVisible && !Utils.CanDisplayLeaderboards())
            {
                UIScreenFactory.XblaMainMenuViewInstance.SetLeaderboardPromptStatus(false);
            }
            // If the button is not visible and leaderboards have become visible, show the leaderboard button.
            else if (!isButtonVisible && Utils.CanDisplayLeaderboards())
            {
                UIScreenFactory.XblaMainMenuViewInstance.SetLeaderboardPromptStatus(true);
            }

            // Only UI_Back on the main user's device stops a playing video; input from other
            // devices is not checked.
            if (ManagerSingleton<GlobalData>.Instance.IsVideoPlaying)
            {
                var buttonDown = false;
                if (InputManagerAbstractionLayer.Instance.GetButtonDown(InputUtils.GetInputName(InputUtils.eInput.UI_Back, (int)ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device)))
                {
                    buttonDown = true;
                }

                if (buttonDown)
                {
                    _videoPlayer.Stop();
                }
            }
            else if (!ManagerSingleton<AudioScripts>.Instance.IsMusicPlaying(ManagerSingleton<AudioScripts>.Instance.MusicTheme.AudioID) && !ManagerSingleton<AudioScripts>.Instance.IsMusicPlaying(ManagerSingleton<AudioScripts>.Instance.MusicMenus.AudioID))
            {
                // Restarts the theme only when neither the theme music nor the menus music is
                // playing, so menu music already running is left alone.
                ManagerSingleton<AudioScripts>.Instance.MusicTheme.Play();
            }
            
            // Called on every Run, whether or not a video is playing.
            _videoPlayer.Execute(aDeltaTime);

            // Tracks the options popup opened by eOpenGameOptions, with Count as the idle state.
            // Triggered waits until the popup flow reports a current context. Open waits until it
            // reports Invalid again. Closed opens the controls screen if the view asked for it,
            // then returns to Count. For example, if the popup flow's current uid is still Invalid
            // on the frame after Triggered, the state stays Triggered.
            switch (_optionsPopupState)
            {
                case eOptionsPopupState.Triggered :
                    if(ContextSystem.GetContextMgr<PopupFlowContextMgr>().CurrentContextUid != (uint)GFContextMgr.ContextUid.Invalid)
                        _optionsPopupState = eOptionsPopupState.Open;
                break;
                case eOptionsPopupState.Open :
                    if(ContextSystem.GetContextMgr<PopupFlowContextMgr>().CurrentContextUid == (uint)GFContextMgr.ContextUid.Invalid)
                        _optionsPopupState = eOptionsPopupState.Closed;
                break;
                case eOptionsPopupState.Closed:
                    if(UIScreenFactory.XblaMainMenuViewInstance.TransitionToControllerScreen)
                    {                        
                        // The transition uses GetDevice, which is the view's primary device.
                        ContextMgr.RequestContextTransition( (uint)GameFlowContextMgr.ContextUid.eControlsContext, (uint)0, GetDevice(), true);
                    }
                    _optionsPopupState = eOptionsPopupState.Count;
                break;
            }
        }

        public enum eOptionsPopupState
        {
            Triggered,
            Open,
            Closed,
            Count
        };

        private eOptionsPopupState _optionsPopupState = eOptionsPopupState.Count;

        /// <summary>
        /// Deferred to a coroutine on BallGameModel, so a playing video can be stopped before the
        /// base failure handling runs.
        /// </summary>
        protected override void GenericOnFailedToConnect(ConnectionError errorCode)
        {
            ManagerSingleton<BallGameModel>.Instance.StartCoroutine(OnFailedToConnectCoroutine(errorCode));
        }

        IEnumerator OnFailedToConnectCoroutine(ConnectionError errorCode)
        {
            if( ManagerSingleton<GlobalData>.Instance.IsVideoPlaying)
            {
                _videoPlayer.Stop();
                // Yields one frame at a time until FocusStatus equals eFocusStatus_Invalid; until
                // it does, the base handler is not reached.
                while( (uint)FocusStatus != (uint)GameFramework.Focus.eFocusStatus.eFocusStatus_Invalid )
                {
                    yield return 0;
                }
            }
            base.GenericOnFailedToConnect(errorCode);
        }

        // If they have a video playing and they start a new session, give them control, and disconnect from whatever is happening
        protected override void GenericOnConnectedToSomeone()
        {
            if (ManagerSingleton<GlobalData>.Instance.IsVideoPlaying)
            {
                _videoPlayer.Stop();
                // Steps the player once with a zero delta right after Stop.
                _videoPlayer.Execute(0f);
            }

            base.GenericOnConnectedToSomeone();
        }

        // If they are loading a trial mode, get out of it
        protected override void GenericOnInviteAccept()
        {
            // In trial mode the base handling waits in a coroutine until any video has stopped;
            // outside trial mode it runs at once.
            if (Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode)
            {
                ManagerSingleton<BallGameModel>.Instance.StartCoroutine(OnInviteAcceptCoroutine());
            }
            else
            {
                base.GenericOnInviteAccept();
            }
        }

        IEnumerator OnInviteAcceptCoroutine()
        {
            if (ManagerSingleton<GlobalData>.Instance.IsVideoPlaying)
            {
                _videoPlayer.Stop();
                // Waits until IsVideoPlaying is cleared, which OnPlayVideoCompleted does, then one
                // more frame before calling the base handler.
                while( ManagerSingleton<GlobalData>.Instance.IsVideoPlaying )
                {
                    yield return 0;
                }
                yield return 0;
            }
            base.GenericOnInviteAccept();
        }

        private void OnUICallback(UIEventID eventId, object obj)
        {
            // All UI events are dropped while a video plays, before the session is ready, or once
            // a transition has been requested. _leavingScreen is reset only in Enter.
            if (ManagerSingleton<GlobalData>.Instance.IsVideoPlaying || ManagerSingleton<GlobalData>.Instance.Session.IsReady == false || _leavingScreen == true)
                return;

            switch (eventId)
            {
                case UIEventID.eItemSelection:
                    {

                        // obj must be an ItemSelectionData whose Object is a CommonButtonData; the
                        // button's Uid is then read back as an eSection.
                        ItemSelectionData data = (ItemSelectionData)obj;
                        CommonButtonData ButtonContent = data.Object as CommonButtonData;
                        XblaMainMenuComponent.eSection section = (XblaMainMenuComponent.eSection)ButtonContent.Uid;
                        Device device = data.Device;

                        switch (section)
                        {
                            case XblaMainMenuComponent.eSection.Play:
                                // Set before each transition request, so a second selection during
                                // the transition is caught by the guard above.
                                _leavingScreen = true;
                                ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eMainMenuContext, (uint)0, device, true);
                                break;
                            case XblaMainMenuComponent.eSection.ManageRosters:
                                ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode = eGameMode.None;
                                _leavingScreen = true;
                                ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eManageGlobalRostersContext, (uint)0, device, true);
                                break;
                            case XblaMainMenuComponent.eSection.Achievements:
                                break;
                            case XblaMainMenuComponent.eSection.Exit:
                                // Trial players are sent to the upsell screen instead of quitting.
                                if (Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode)
                                {
                                    _leavingScreen = true;
                                    ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eUpsellScreenContext, (uint)0, device, true);
                                }
                                else
                                {
                                    Application.Quit();
                                }
                                break;
                            case XblaMainMenuComponent.eSection.AboutRBI:
                                // Opens an external link with the platform's default handler.
                                // _leavingScreen is not set, so the menu keeps accepting input.
                                Application.OpenURL("http://video.example/v63749883");
                                break;
                        }
                    }
                    break;

                case UIEventID.eLeaderboardRequest:
                    {

                        Device device = (Device)obj;
                        // Each rejection below resets TransferingToLeaderboards on the view and
                        // returns without setting _leavingScreen, so the menu stays usable.
                        if (!Core.IsUserSignedIn((uint)device))
                        {
                            UIScreenFactory.XblaMainMenuViewInstance.TransferingToLeaderboards = false;
                            DisplaySignInMessage(UILocalization.kNotSignedIn, UILocalization.kXboxLiveNoLeaderboards);
                            return;
                        }

                        if (Core.IsRestrictedByParentalControl((int)Core.ePermissionID.viewOnlineLeaderboards))
                        {
                            Core.MessageBox(UILocalization.kOnlineDisabledTitle, UILocalization.kOnlineDisabledParentalControls);
                            UIScreenFactory.XblaMainMenuViewInstance.TransferingToLeaderboards = false;
                            return;
                        }

                        _leavingScreen = true;
                        ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eLeaderboardContext, (uint)0, (Device)obj, true);
                        break;
                    }
                case UIEventID.eOpenGameOptions:
                    // Arms the tracker that Run steps. The popup itself is requested only inside
                    // the Hide callback, after the prompts have hidden.
                    _optionsPopupState = eOptionsPopupState.Triggered;
                    ManagerSingleton<PromptsManager>.Instance.Hide(delegate
                    {
                        ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition((uint) PopupFlowContextMgr.ContextUid.eGeneralOptionsPopupContext, (uint) 0, (Device) obj, true);
                        UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eOpen);
                    });
                    break;

                case UIEventID.eNavBack:
                    {
                        // Back asks for confirmation through a popup; OnPopupFeedback decides
                        // whether to quit.
                        DisplayPopup(PopupTransitionMap.ePopupTransition.MobileBackQuit);
                    }
                    break;

            }
        }

        /// <summary>
        /// Quits the application when the back-quit popup ends with its Cancel button; any other
        /// popup or button is ignored.
        /// </summary>
        private void OnPopupFeedback(PopupTransitionMap.ePopupTransition transitionId, PopupButtonData popupData , Device device)
        {
            if( transitionId == PopupTransitionMap.ePopupTransition.MobileBackQuit && popupData.Type == PopupButtonData.eButtonType.Cancel)
            {
                Application.Quit();
            }
        }

        // Load the database for the screen
        private void InitScreen()
        {
            // A fresh list is built on every Enter, so the view gets the same three buttons on
            // each visit.
            List<CommonButtonData> db = new List<CommonButtonData>();

            // Play
            db.Add(_playButtonData);

            // Manage Rosters
            db.Add(_manageRosterButtonData);

            // About RBI
            db.Add(_aboutButtonData);

            UIScreenFactory.XblaMainMenuViewInstance.SetMainMenuDB(db);

        }
        /// <summary>
        /// Returns the index of the first button whose Uid matches the section. When no button
        /// matches, it falls back to 0, the first index.
        /// </summary>
        private int GetButtonId(List<CommonButtonData> buttons, XblaMainMenuComponent.eSection buttonType)
        {
            int buttonId = 0;

            for (int idx = 0; idx < buttons.Count; ++idx)
            {
                if (buttons[idx].Uid == (int)buttonType)
                {
                    return idx;
                }
            }

            return buttonId;
        }

        private void DisplaySignInMessage(string title, string message)
        {
        }

        /// <summary>
        /// When the boot manager forces the context to end, a playing video is stopped and stepped
        /// once with a zero delta.
        /// </summary>
        private void OnForceContextEnd()
        {
            if (ManagerSingleton<GlobalData>.Instance.IsVideoPlaying)
            {
                _videoPlayer.Stop();
                _videoPlayer.Execute(0f);
            }
        }

        private void OnTitleLicenseChanged()
        {
        }

        private void OnMainUserChanged(Device device)
        {
        }

        /// <summary>
        /// Runs once per subscription: it unhooks itself, hooks OnMainUserChanged, and tells the
        /// view which device belongs to the main user.
        /// </summary>
        private void OnSessionReady()
        {
            ManagerSingleton<GlobalData>.Instance.Session.ProfileCollection.OnMainUserChanged += OnMainUserChanged;
            ManagerSingleton<GlobalData>.Instance.Session.OnReady -= OnSessionReady;
            UIScreenFactory.XblaMainMenuViewInstance.SetPrimaryDevice(ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device);
        }

        /// <summary>
        /// Used as the device for the controls transition requested from Run; it is taken from the
        /// view's primary device rather than from MainUser.
        /// </summary>
        protected override Device GetDevice()
        {
            return UIScreenFactory.XblaMainMenuViewInstance.PrimaryDevice;
        }

        /// <summary>
        /// Shows the saving icon with its label, then steps a RosterUpdateTask once per frame with
        /// Time.deltaTime until its status is no longer Running. It then hides the icon and invokes
        /// the optional callback. The task is created requiring user permission and is given this
        /// component, which implements IRosterUpdateListener.
        /// </summary>
        IEnumerator RunRosterUpdateTask(System.Action onFinishCallback)
        {
            // Needs an object tagged UIIndependantMenu with an IndependantMenuView among its
            // children. FindGameObjectWithTag returns null when no such object exists, and this
            // line then throws.
            IndependantMenuView mv = GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
            mv.RequestSavingIcon(true);
            LoadingIcon loadingIcon = mv.SavingIcon.GetComponentInChildren<LoadingIcon>();
            loadingIcon.ShowLoadingLabel = true;

            RosterUpdateTask t = new RosterUpdateTask(this, requireUserPermission: true);

            GameFramework.Task.Status s = GameFramework.Task.Status.Running;

            while (s == GameFramework.Task.Status.Running)
            {
                s = t.Execute(Time.deltaTime);

                yield return null;
            }
            loadingIcon.ShowLoadingLabel = false;
            mv.RequestSavingIcon(false);

            if(onFinishCallback != null)
            {
                onFinishCallback();
            }

        }

        #region IRosterUpdateListener

        /// <summary>
        /// Shows the roster-downloading popup through DisplayPopup, which needs a main user.
        /// </summary>
        public void OnRosterDownloadStart(DownloadFileTask downloadTask)
        {
            DisplayPopup(PopupTransitionMap.ePopupTransition.RosterDownloading);
        }

        public void OnVersionVerificationStart(DownloadFileTask downloadTask)
        {
        }

        public void OnDownloadTaskEnd()
        {
        }

        /// <summary>
        /// Explicit interface member that forwards the reason and the response callback to this
        /// class's own AskPermissionRosterUpdate.
        /// </summary>
        void IRosterUpdateListener.AskPermissionRosterUpdate(eRosterUpdateReason reason, Action<bool> userResponseCallback)
        {
            AskPermissionRosterUpdate(reason, userResponseCallback);
        }

        #endregion IRosterUpdateListener

        /// <summary>
        /// Created in the constructor; Enter and Leave attach and detach its completion handler.
        /// </summary>
        private GameFramework.VideoPlayer.IVideoPlayer _videoPlayer;
        /// <summary>
        /// Blocks OnUICallback once a transition has been requested; cleared in Enter.
        /// </summary>
        private bool _leavingScreen = false;
        /// <summary>
        /// Set back to true by EnableVideoAgain 0.2 seconds after a video finishes.
        /// </summary>
        private bool _canPlayVideo = true;
    }
}
