/*
 * Builds the title, description and buttons of each modal popup from a transition id, and keeps
 * one slot per id for the selection a popup reports back. CreatePopupData switches on the id and
 * returns a new PopupData made of UILocalization strings and an ordered list of PopupButtonData.
 * Some cases read live state when they are called: the GlobalData singleton, the roster list view,
 * the sign-in check or PlayerPrefs. The RosterUpdated case also writes back into GlobalData. The
 * feedback methods store, clear and read ItemSelectionData in one static dictionary keyed by the
 * same ids, shared by every caller, and ids without a case yield null from CreatePopupData.
 */
using System.Collections.Generic;
using GameFramework;
using System;
using Game.EventData;

namespace Game
{
    /// <summary>
    /// Static lookup of popup content plus a static feedback store; nothing here is per instance,
    /// so all state lives in the class-level dictionary below.
    /// </summary>
    public class PopupTransitionMap
    {
        /// <summary>
        /// Holds at most one ItemSelectionData per transition id, because SetPopupFeedback assigns
        /// through the indexer. Being static, it is shared by every caller and keeps an entry until
        /// it is overwritten or removed with ResetPopupFeedback.
        /// </summary>
        static private Dictionary<ePopupTransition, ItemSelectionData> _feedbackData = new Dictionary<ePopupTransition, ItemSelectionData>();

        /// <summary>
        /// Transition ids used both as the switch key in CreatePopupData and as the feedback
        /// dictionary key. Apart from None, members take implicit sequential values, so inserting a
        /// member shifts the numeric value of every later member and of Count.
        /// </summary>
        public enum ePopupTransition
        {
            /// <summary>
            /// None has no case in CreatePopupData, so asking for it returns null.
            /// </summary>
            None = 0,

            /// <summary>
            /// ResetSeason through NotQualifiedForPostSeason each have their own case below. The
            /// reset and final-state ids build Yes/No confirmations, while the last two build
            /// single-button notices.
            /// </summary>
            ResetSeason,
            ResetPostSeason,
            ResetOnboarding,
            FullSeasonFinalState,
            PostSeasonFinalState,
            QuitGame,
            SaveAndQuitGame,
            GameInProgress,
            GameInProgressRestored,
            LostInPostSeason,
            NotQualifiedForPostSeason,

            /// <summary>
            /// SeasonLength has a case, but ChangeRoster and ConfirmRoster match none, so
            /// CreatePopupData returns null for those two.
            /// </summary>
            SeasonLength,
            ChangeRoster,
            ConfirmRoster,

            /// <summary>
            /// Its case builds a single Ok notice with the autosave title and intro text.
            /// </summary>
            SaveIconExplained,

            // roster download
            AskRosterUpdate,
            /// <summary>
            /// Every id in this roster group has a case except CancelRosterDownload, which makes
            /// CreatePopupData return null.
            /// </summary>
            AskRosterUpdateOnline,
            AskRosterUpdateCorrupted,
            AskRosterUpdateInvalid,
            /// <summary>
            /// No case handles CancelRosterDownload, so callers get null popup data for it.
            /// </summary>
            CancelRosterDownload,
            RosterUpdateFailed,
            RosterUpdateOnlineFailed,
            DiskIsFullError,
            NoInternet,
            /// <summary>
            /// RosterDownloading, RosterVerification, RosterUpdated and NoRosterUpdateNeeded share
            /// the same title key and differ in description and buttons.
            /// </summary>
            RosterDownloading,
            RosterVerification,
            RosterUpdated,
            NoRosterUpdateNeeded,
            RosterServerOffline,

            /// <summary>
            /// Ranked-session ids. Each has a case except the two auto-pitch forfeit ids.
            /// </summary>
            RankedOpponentNotFound,
            RankedSessionDisconnected,
            /// <summary>
            /// RankedAutoPitchForfeitLoser and RankedAutoPitchForfeitWinner fall through the switch
            /// with no match, so CreatePopupData returns null for both.
            /// </summary>
            RankedAutoPitchForfeitLoser,
            RankedAutoPitchForfeitWinner,
            RankedSessionDualDisconnected,
            UserLoseRankedSession,
            RankedSessionLostByOpponent,
            PauserQuitRankedSession,
            RankedSessionQuittedByOpponent,

            /// <summary>
            /// In the host and guest groups below, several "by host" or "by guest" ids are stacked
            /// on one case and therefore produce identical popups.
            /// </summary>
            HostCloseFriendlySession,
            FriendlySessionClosedByHost,
            FriendlySessionDisconnectedByHost,

            HostLoseFriendlySession,
            FriendlySessionLostByHost,

            GuestQuitFriendlySession,
            FriendlySessionQuittedByGuest,
            FriendlySessionDisconnectedByGuest,

            GuestLoseFriendlySession,
            FriendlySessionLostByGuest,
            
            /// <summary>
            /// Despite sitting after the friendly ids, its case formats the friendly quit template
            /// with the opponent's gamer tag.
            /// </summary>
            QuitRankedSession,
            
            //ManageRostersScreen
            AdvanceFromChoosePitcher,

            /// <summary>
            /// These two ids share one case that picks only the description text, giving the same
            /// title and Ok button.
            /// </summary>
            ManageRosterEmptyEntryError,
            ManageRosterMinFieldersError,

            ManageRosterSave,

            NewSeasonChooseRosterSize,

            NewSeasonOverwriteWarning,
            NewPostseasonOverwriteWarning,

            ManageRosterLoadWarning,
            ManageRosterDeleteWarning,
            ManageRosterOverwriteWarning,
            ManageRosterCreateNew,
            ManageRosterUnableToDeletePrompt,

            /// <summary>
            /// Team-select substitution ids. The two switch ids ask Yes/No, while the three
            /// invalid-swap ids show one Ok notice under a shared title.
            /// </summary>
            FullSubstitutionsDoubleSwitch,
            FullSubstitutionsDesignatedHitterSwitch,
            FullSubstitutionsInvalidSwapBullpenEmpty,
            FullSubstitutionsInvalidSwapBenchEmpty,
            FullSubstitutionsInvalidSwapMoundEmpty,

            /// <summary>
            /// Friendly invite and in-game disconnect ids. Each one here has its own case.
            /// </summary>
            InviteFriendWarning,
            FriendlyAlreadyConnected,
            FriendlyRosterMismatch,
            FriendlySessionUnavailable,
            FriendlySessionIsFull,
            FriendlySessionUnavailableAutoDecline,
            FriendlyAcceptInvite,
            FriendlyInviteAccepted,
            HostLoseFriendlySessionInGame,
            FriendlySessionInGameLostByHost,
            GuestLoseFriendlySessionInGame,
            FriendlySessionInGameLostByGuest,

            /// <summary>
            /// The dual-disconnection ids and HostConnectionFailed all have cases. The two dual ids
            /// and RankedDisconnectionInFrontEnd replace their text with the signed-out message
            /// when the device's user is not signed in.
            /// </summary>
            FriendlyDualDisconnectionTeamSelect,
            FriendlyDualDisconnectionInGame,
            HostConnectionFailed,

            FriendlyDualDisconnectionNewsPaper,

            /// <summary>
            /// Platform and account notices, each rendered as a single Ok popup.
            /// </summary>
            FriendlyCannotAcceptWhileTrial,
            ParentalControlEnabled,
            MissingPrivileges,
            NeedAccesToOnlineService,

            StorageDeviceRemoved,

            CouldntRetrieveSR,

            RankedDisconnectionInFrontEnd,

            /// <summary>
            /// GameReady and SignedOutDuringLoadFlow are single Ok notices.
            /// </summary>
            GameReady,
            SignedOutDuringLoadFlow,

            /// <summary>
            /// Both ids show the live game summary. ContinuePreviousGame adds a third cancel
            /// button, while ForceContinuePreviousGame offers only continue or abandon.
            /// </summary>
            ContinuePreviousGame,
            ForceContinuePreviousGame,

            RateMyApp,

            /// <summary>
            /// Its case uses literal strings instead of UILocalization keys.
            /// </summary>
            BelowSpecs,

            MobileBackQuit,

            /// <summary>
            /// Count's value equals the number of members declared before it, None included. It has
            /// no case, so CreatePopupData returns null for it.
            /// </summary>
            Count
        }

        #region Popup Data Creation

        /// <summary>
        /// Returns a new PopupData for the id, or null when no case matches. Most cases only
        /// assemble constant localization keys, but several read GlobalData,
        /// UIScreenFactory.ManageRosterListViewInstance, Core sign-in state or PlayerPrefs, so
        /// those objects must be ready at call time. The text is captured when the popup is built
        /// and does not follow later changes. The device argument is read only by the cases that
        /// call Core.IsUserSignedIn.
        /// </summary>
        static public PopupData CreatePopupData(ePopupTransition transitionId, GameFramework.Device device, object userData = null)
        {
            // Stays null for any id with no case: None, ChangeRoster, ConfirmRoster,
            // CancelRosterDownload, the two RankedAutoPitchForfeit ids and Count.
            PopupData popupData = null;
            // Each case assigns a freshly allocated PopupData and button list, so callers can
            // change the result without affecting later calls.
            switch (transitionId)
            {
                // GameMode
                case ePopupTransition.ResetSeason:
                    // Standard confirmation layout: a Yes button with no Type set, so it keeps
                    // PopupButtonData's default type, followed by a No button tagged
                    // NegativeAnswer. DefaultFocus is 1 and the buttons are laid out horizontally.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kResetSeasonTitle,
                        PopupDescription = UILocalization.kResetSeasonDescription,
                        DefaultFocus = 1,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Yes leaves Type unset here and in every Yes/No pair below; only
                                // the second button carries NegativeAnswer, so a handler tells the
                                // two apart by that type.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Every case ends with break; C# forbids falling from one non-empty section
                    // into the next.
                    break;

                case ePopupTransition.ResetPostSeason:
                    // Same Yes/No layout as ResetSeason. The description key is
                    // kResetPostDescription, not a ...PostSeasonDescription name.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kResetPostSeasonTitle,
                        PopupDescription = UILocalization.kResetPostDescription,
                        DefaultFocus = 1,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes; the NegativeAnswer No follows.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the post-season reset prompt assigned.
                    break;

                case ePopupTransition.ResetOnboarding:
                    // Same Yes/No confirmation with DefaultFocus 1, this time for the onboarding
                    // reset keys.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kResetOnboardingTitle,
                        PopupDescription = UILocalization.kResetOnboardingDescription,
                        DefaultFocus = 1,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, matching the other reset prompts.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the onboarding reset prompt assigned.
                    break;

                case ePopupTransition.FullSeasonFinalState:
                    // Its description key, kFullSeasonFinalStateDescription, is reused as the body
                    // of NewSeasonOverwriteWarning, so editing that string changes both popups.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFullSeasonFinalStateTitle,
                        PopupDescription = UILocalization.kFullSeasonFinalStateDescription,
                        DefaultFocus = 1,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the full-season final-state prompt assigned.
                    break;

                case ePopupTransition.PostSeasonFinalState:
                    // Its description key is also the body of NewPostseasonOverwriteWarning.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kPostSeasonFinalStateTitle,
                        PopupDescription = UILocalization.kPostSeasonFinalStateDescription,
                        DefaultFocus = 1,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the post-season final-state prompt assigned.
                    break;


                // kQuitGameTitle is also the title of PauserQuitRankedSession and MobileBackQuit.
                case ePopupTransition.QuitGame:
                    // Yes/No quit confirmation with DefaultFocus 1.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kQuitGameTitle,
                        PopupDescription = UILocalization.kQuitGameDescription,
                        DefaultFocus = 1,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the quit confirmation assigned.
                    break;

                // Its description key, kSaveAndQuitPopupDescription, is also the body of
                // MobileBackQuit.
                case ePopupTransition.SaveAndQuitGame:
                    // Yes/No with DefaultFocus 1 and horizontal buttons, like the other
                    // confirmations in this group.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kSaveAndQuitPopupTitle,
                        PopupDescription = UILocalization.kSaveAndQuitPopupDescription,
                        DefaultFocus = 1,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the save-and-quit prompt assigned.
                    break;

                // Same title and description source as ContinuePreviousGame, but the three buttons
                // are typed Choice1, Choice2 and Choice3 instead of default, NegativeAnswer and
                // Choice3.
                case ePopupTransition.GameInProgress:
                    // The description is built now from the main user's GameProgress for the
                    // current GameSetup.GameMode. This needs Session.MainUser and its GameProgress
                    // to exist, since a null anywhere on that chain throws. No DefaultFocus is
                    // set.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kContinueGameInProgressPopupTitle,
                        PopupDescription = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.GetGameInfoString(
                                   ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode),
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Choice1 continues, Choice2 restarts and Choice3 cancels. Code
                                // that reads the clicked button's type depends on this mapping, so
                                // reordering the labels without the types would swap the actions.
                                Type = PopupButtonData.eButtonType.Choice1,
                                Label = UILocalization.kContinueGameInProgressButtonLabel
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.Choice2,
                                Label = UILocalization.kRestartGameButtonLabel
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.Choice3,
                                Label = UILocalization.kPromptCancel
                            }
                        }
                    };
                    // Leaves the switch with the three-way continue, restart or cancel prompt
                    // assigned.
                    break;

                // A single-button acknowledgement, labelled Yes rather than Ok.
                case ePopupTransition.GameInProgressRestored:
                    // Has no DefaultFocus; with one button there is nothing else to focus.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kGameInProgressReadyPopupTitle,
                        PopupDescription = UILocalization.kGameInProgressReadyPopupDescription,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed, so it reports the same type as the Yes of the
                                // confirmation prompts.
                                Label = UILocalization.kPopupAnswerYes
                            }
                        }
                    };
                    // Leaves the switch with the restored-game notice assigned.
                    break;

                // This case sets no SortingType, so it keeps whatever PopupData defaults to,
                // unlike the horizontal Ok notices around it.
                case ePopupTransition.FriendlyRosterMismatch:
                    // Single Ok notice about mismatched rosters.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kRosterMismatch_Title,
                        PopupDescription = UILocalization.kRosterMismatch,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the roster-mismatch notice assigned.
                    break;

                // kSignedOut_NoLeaderboards is shared with NeedAccesToOnlineService and with the
                // signed-out branch of the sign-in checks further down, so all of them show the
                // same body text.
                case ePopupTransition.CouldntRetrieveSR:
                    // Pairs the kNotSignedIn title with that shared body.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kNotSignedIn,
                        PopupDescription = UILocalization.kSignedOut_NoLeaderboards,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the not-signed-in notice assigned.
                    break;

                // Storage error notice whose body is the roster-update-unavailable text.
                case ePopupTransition.StorageDeviceRemoved:
                    // Single horizontal Ok button.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kStorageDevice_Error_Title,
                        PopupDescription = UILocalization.kStorageDevice_RosterUpdate_Unavailable,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the storage-device notice assigned.
                    break;

                // Online-disabled title with the parental-controls body.
                case ePopupTransition.ParentalControlEnabled:
                    // Single horizontal Ok button.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kOnlineDisabledTitle,
                        PopupDescription = UILocalization.kOnlineDisabledParentalControls,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the parental-control notice assigned.
                    break;

                // Multiplayer privilege notice.
                case ePopupTransition.MissingPrivileges:
                    // Single horizontal Ok button.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kNoPrivilege_Multiplayer_Title,
                        PopupDescription = UILocalization.kNoPrivilege_Multiplayer,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the missing-privileges notice assigned.
                    break;


                // Shows the friendly-invite-failed strings.
                case ePopupTransition.HostConnectionFailed:
                    // Single horizontal Ok button.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendlyInviteFailedTitle,
                        PopupDescription = UILocalization.kFriendlyInviteFailed,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the host-connection-failed notice assigned.
                    break;

                // Same body as CouldntRetrieveSR but under kSignedOut_Title instead of
                // kNotSignedIn.
                case ePopupTransition.NeedAccesToOnlineService:
                    // Single horizontal Ok button.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kSignedOut_Title,
                        PopupDescription = UILocalization.kSignedOut_NoLeaderboards,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the online-service notice assigned.
                    break;
                // Reuses the trial leaderboard title with the trial-online body.
                case ePopupTransition.FriendlyCannotAcceptWhileTrial:
                    // Single horizontal Ok button.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kTrialLeaderboardTitle,
                        PopupDescription = UILocalization.kTrialOnline,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the trial notice assigned.
                    break;
                // Single Ok notice for a season that ended without a post-season spot.
                case ePopupTransition.NotQualifiedForPostSeason:
                    // Horizontal layout with one Ok button.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kNotQualifiedTitle,
                        PopupDescription = UILocalization.kNotQualifiedDescription,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the not-qualified notice assigned.
                    break;

                // Single Ok notice for a post-season loss.
                case ePopupTransition.LostInPostSeason:
                    // Horizontal layout with one Ok button.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kLostInPostSeasonTitle,
                        PopupDescription = UILocalization.kLostInPostSeasonDescription,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the post-season loss notice assigned.
                    break;

                // A chooser rather than a confirmation: empty description, IsCancelable true and
                // no SortingType.
                case ePopupTransition.SeasonLength:
                    // Builds three length choices whose labels are computed when the popup is
                    // built.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kPopupSeasonLengthTitle,
                        PopupDescription = string.Empty,
                        IsCancelable = true,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Each label formats kPopupSeasonLengthChoice with the game count
                                // from SeasonTypeExt.GetLength for Full, Half and Short in turn.
                                // If GetLength returned 20 for Half, the second label would be the
                                // template with 20 in place of {0}. Choice1 to Choice3 follow that
                                // Full, Half, Short order.
                                Type = PopupButtonData.eButtonType.Choice1,
                                Label = string.Format(UILocalization.kPopupSeasonLengthChoice,  SeasonTypeExt.GetLength(eSeasonType.Full, false).ToString())
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.Choice2,
                                Label = string.Format(UILocalization.kPopupSeasonLengthChoice,  SeasonTypeExt.GetLength(eSeasonType.Half, false).ToString())
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.Choice3,
                                Label = string.Format(UILocalization.kPopupSeasonLengthChoice, SeasonTypeExt.GetLength(eSeasonType.Short, false).ToString())
                            }
                        }
                    };
                    // Leaves the switch with the season-length chooser assigned.
                    break;

                // One-off explanation of the autosave icon, shown with a single Ok.
                case ePopupTransition.SaveIconExplained:
                    // Horizontal layout with one Ok button.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kAutosaveTitle,
                        PopupDescription = UILocalization.kAutosaveIntroMessage,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the autosave explanation assigned.
                    break;


                // Yes/No prompt without a DefaultFocus, unlike the reset prompts, so the initial
                // focus is whatever PopupData defaults to.
                case ePopupTransition.RankedOpponentNotFound:
                    // Horizontal Yes/No for a ranked match with no opponent found.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kOpponentNotFoundTitle,
                        PopupDescription = UILocalization.kOpponentNotFoundDescription,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the opponent-not-found prompt assigned.
                    break;

                // Sets DefaultFocus 1, while AskRosterUpdate, which shares its title, sets none.
                case ePopupTransition.AskRosterUpdateOnline:
                    // Horizontal Yes/No asking for an online roster update.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kRosterUpdatePopUpTitle,
                        PopupDescription = UILocalization.kRosterUpdate_Online,
                        DefaultFocus = 1,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the online roster-update prompt assigned.
                    break;

                // Plain roster-update question with no DefaultFocus.
                case ePopupTransition.AskRosterUpdate:
                    // Horizontal Yes/No using the roster-update title.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kRosterUpdatePopUpTitle,
                        PopupDescription = UILocalization.kAskRosterUpdatePopUpDescription,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the roster-update prompt assigned.
                    break;
                
                // Yes/No under the data-corrupted title. No SortingType is set, so the default
                // sorting applies.
                case ePopupTransition.AskRosterUpdateCorrupted:
                    // Body asks to update a roster reported as corrupted.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kDataCorrupted_Title,
                        PopupDescription = UILocalization.kAskRosterUpdatePopUpDescriptionCorrupted,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the corrupted-roster prompt assigned.
                    break;

                // Same title as AskRosterUpdate with the invalid-roster body, and no SortingType.
                case ePopupTransition.AskRosterUpdateInvalid:
                    // Yes/No prompt for an invalid roster.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kRosterUpdatePopUpTitle,
                        PopupDescription = UILocalization.kAskRosterUpdatePopUpDescriptionInvalid,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the invalid-roster prompt assigned.
                    break;

                // Cancelable two-way chooser with an empty description, built like SeasonLength.
                case ePopupTransition.AdvanceFromChoosePitcher:
                    // Offers start game or modify lineup once a pitcher is picked.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kPopupTitlePitcherSelected,
                        PopupDescription = string.Empty,
                        IsCancelable = true,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Choice1 starts the game and Choice2 modifies the lineup; the
                                // handler maps these types to actions.
                                Type = PopupButtonData.eButtonType.Choice1,
                                Label = UILocalization.kPopupLabelStartGame
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.Choice2,
                                Label = UILocalization.kPopupLabelModifyLineup
                            }
                        }
                    };
                    // Leaves the switch with the pitcher chooser assigned.
                    break;


                // A progress popup with an empty button list.
                case ePopupTransition.RosterDownloading:
                    // Data is an empty list rather than null, so code that iterates the buttons
                    // sees zero entries instead of throwing.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kSaveDataRostersSubTitle,
                        PopupDescription = UILocalization.kRosterUpdatePopUpDescriptionDownload,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>()
                    };
                    // Leaves the switch with the download-progress popup assigned.
                    break;

                // Verification progress popup whose one button is typed Cancel.
                case ePopupTransition.RosterVerification:
                    // Same title as the other roster-result popups.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kSaveDataRostersSubTitle,
                        PopupDescription = UILocalization.kRosterUpdatePopUpDescriptionVerification,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Cancel type with the kPromptCancel label lets the handler abort
                                // the verification step.
                                Type = PopupButtonData.eButtonType.Cancel,
                                Label = UILocalization.kPromptCancel
                            }
                        }
                    };
                    // Leaves the switch with the verification popup assigned.
                    break;

                // The only case that writes shared state. It rewrites
                // GameSetup.RosterDownloadCompletePoupupString before using it as the body.
                case ePopupTransition.RosterUpdated:
                    // Compares the stored string with the unformatted
                    // kRosterUpdateResultChooseActive template, so only a value still holding that
                    // exact template is formatted.
                    if(ManagerSingleton<GlobalData>.Instance.GameSetup.RosterDownloadCompletePoupupString == UILocalization.kRosterUpdateResultChooseActive)
                    {
                        // Unity's PlayerPrefs.GetString returns "?" when the RosterDownloadDate
                        // key has never been saved, so the message still formats, with "?" in
                        // place of the date.
                        String sLastRosterUpdateDate = UnityEngine.PlayerPrefs.GetString("RosterDownloadDate", "?");
                        // Overwrites the stored template with its formatted text. Once a date is
                        // substituted the stored value normally stops matching the template, so a
                        // later RosterUpdated call takes the else branch.
                        ManagerSingleton<GlobalData>.Instance.GameSetup.RosterDownloadCompletePoupupString = string.Format(UILocalization.kRosterUpdateResultChooseActive, sLastRosterUpdateDate);
                    }else
                    {
                        // Any other stored value, including a previously formatted one, is
                        // replaced with the plain roster-updated message.
                        ManagerSingleton<GlobalData>.Instance.GameSetup.RosterDownloadCompletePoupupString = UILocalization.kRosterUpdateResultRosterUpdated;
                    }
                    
                    // Reads the string just written above, so the body always reflects one of the
                    // two branches.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kSaveDataRostersSubTitle,
                        PopupDescription = ManagerSingleton<GlobalData>.Instance.GameSetup.RosterDownloadCompletePoupupString,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Typed Cancel and labelled kPromptOK, the same pairing as
                                // NoRosterUpdateNeeded and NoInternet.
                                Type = PopupButtonData.eButtonType.Cancel,
                                Label = UILocalization.kPromptOK
                            }
                        }
                    };
                    // Leaves the switch with the roster-updated result assigned.
                    break;

                // Result popup when the roster is already current.
                case ePopupTransition.NoRosterUpdateNeeded:
                    // Same title as the other roster results.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kSaveDataRostersSubTitle,
                        PopupDescription = UILocalization.kRosterUpdateResultNoUpdateNeeded,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Cancel-typed OK, as in RosterUpdated.
                                Type = PopupButtonData.eButtonType.Cancel,
                                Label = UILocalization.kPromptOK
                            }
                        }
                    };
                    // Leaves the switch with the no-update-needed result assigned.
                    break;

                // Connectivity notice with a Cancel-typed OK button.
                case ePopupTransition.NoInternet:
                    // Horizontal layout with one button.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kNoInternetPopUpTitle,
                        PopupDescription = UILocalization.kNoInternetPopUpDescription,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Typed Cancel, so a handler that only reacts to default-typed
                                // buttons does not treat this as a yes.
                                Type = PopupButtonData.eButtonType.Cancel,
                                Label = UILocalization.kPromptOK
                            }
                        }
                    };
                    // Leaves the switch with the no-internet notice assigned.
                    break;

                // Shares its title with RosterUpdateOnlineFailed but keeps a horizontal layout and
                // a different body.
                case ePopupTransition.RosterUpdateFailed:
                    // Single default-typed Ok.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kRosterUpdateFailedPopUpTitle,
                        PopupDescription = UILocalization.kRosterUpdateFailedPopUpDescription,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok, unlike the Cancel-typed OK of the roster
                                // result popups.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the roster-update-failed notice assigned.
                    break;

                // Uses the bare kRoster key as its title.
                case ePopupTransition.RosterServerOffline:
                    // Single Ok notice that the roster server is offline.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kRoster,
                        PopupDescription = UILocalization.kRosterServerOfflineDescription,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the server-offline notice assigned.
                    break;

                // Same title as RosterUpdateFailed with the online-failure body, and no
                // SortingType.
                case ePopupTransition.RosterUpdateOnlineFailed:
                    // Single Ok button under default sorting.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kRosterUpdateFailedPopUpTitle,
                        PopupDescription = UILocalization.kRosterUpdateFailed_Online,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the online-failure notice assigned.
                    break;

                // Locals declared in a switch section belong to the scope of the whole switch
                // block, so another case cannot declare a variable with this name.
                case ePopupTransition.DiskIsFullError:
                    // Copies the localized disk-full text into a local before building the popup.
                    String diskFullMessage = UILocalization.kDiskFullErrorPopUpDescription;

                    // No SortingType is set, so the default sorting applies.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kDiskFullErrorPopUpTitle,
                        PopupDescription = diskFullMessage,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the disk-full notice assigned.
                    break;

                // friendly modes
                case ePopupTransition.HostCloseFriendlySession:
                    // The host's close-session confirmation. It formats the template with the
                    // generic opponent text rather than a gamer tag, and sets DefaultFocus 1.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendlyCloseSessionTitle,
                        PopupDescription = string.Format(UILocalization.kFriendlyCloseSessionTeamSelect, UILocalization.kGenericOpponnent),
                        DefaultFocus = 1,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the close-session prompt assigned.
                    break;

                // Three ids stacked on one section build identical data, so a handler can tell
                // them apart only by the id it passed in.
                case ePopupTransition.FriendlySessionClosedByHost:
                case ePopupTransition.FriendlySessionDisconnectedByHost:
                case ePopupTransition.FriendlySessionLostByHost:
                    // Formats the user-side friend-gone template with kGenericOpponnent_Capital,
                    // the capitalised generic opponent text.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendlyFriendGoneTitle,
                        PopupDescription = string.Format(UILocalization.kFriendlyFriendGoneTeamSelectUser, UILocalization.kGenericOpponnent_Capital),
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the friend-gone notice assigned.
                    break;

                // Host-side disconnect notice using the lower-case generic opponent text.
                case ePopupTransition.HostLoseFriendlySession:
                    // Formats kFriendlyDisconnectedTeamSelectUser with kGenericOpponnent.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendlyDisconnectedTitle,
                        PopupDescription = string.Format(UILocalization.kFriendlyDisconnectedTeamSelectUser, UILocalization.kGenericOpponnent),
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the host disconnect notice assigned.
                    break;

                // Guest's quit confirmation. It uses the same template as QuitRankedSession but
                // fills it with generic opponent text instead of the gamer tag.
                case ePopupTransition.GuestQuitFriendlySession:
                    // Yes/No with DefaultFocus 1.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendlyQuitSessionTitle,
                        PopupDescription = string.Format(UILocalization.kFriendlyQuitSessionTeamSelect, UILocalization.kGenericOpponnent),
                        DefaultFocus = 1,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the guest quit prompt assigned.
                    break;

                // Reuses the friendly quit title and template, filled with
                // GameSetup.OpponentGamerTag read at build time.
                case ePopupTransition.QuitRankedSession:
                    // Yes/No with DefaultFocus 1.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendlyQuitSessionTitle,
                        PopupDescription = string.Format(UILocalization.kFriendlyQuitSessionTeamSelect, ManagerSingleton<GlobalData>.Instance.GameSetup.OpponentGamerTag),
                        DefaultFocus = 1,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the ranked quit prompt assigned.
                    break;

                // Guest-side counterpart of the host trio above. Three ids share one popup, using
                // the ...TeamSelectFriend template.
                case ePopupTransition.FriendlySessionQuittedByGuest:
                case ePopupTransition.FriendlySessionDisconnectedByGuest:
                case ePopupTransition.FriendlySessionLostByGuest:
                    // Formatted with the capitalised generic opponent text.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendlyFriendGoneTitle,
                        PopupDescription = string.Format(UILocalization.kFriendlyFriendGoneTeamSelectFriend, UILocalization.kGenericOpponnent_Capital),
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the guest-side friend-gone notice assigned.
                    break;

                // Guest-side disconnect notice, mirroring HostLoseFriendlySession with the
                // ...Friend template.
                case ePopupTransition.GuestLoseFriendlySession:
                    // Formats with the lower-case generic opponent text.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendlyDisconnectedTitle,
                        PopupDescription = string.Format(UILocalization.kFriendlyDisconnectedTeamSelectFriend, UILocalization.kGenericOpponnent),
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the guest disconnect notice assigned.
                    break;

                // ManageRosters Screen
                case ePopupTransition.ManageRosterEmptyEntryError:
                // Both roster-validation errors share one layout and differ only in the message
                // chosen by the inner switch.
                case ePopupTransition.ManageRosterMinFieldersError:
                    // The string.Empty start value is always replaced, because only the two ids
                    // below can reach this section.
                    string manageRostersMessage = string.Empty;
                    // The inner switch has no default branch; adding a third id to this section
                    // would leave its message empty.
                    switch (transitionId)
                    {
                        // An empty roster slot selects the empty-slot text.
                        case ePopupTransition.ManageRosterEmptyEntryError:
                            // Empty-slot message.
                            manageRostersMessage = UILocalization.kManageRosterEmptySlotFound;
                            // Leaves the inner switch.
                            break;
                        // Too few fielders selects the minimum-fielders warning.
                        case ePopupTransition.ManageRosterMinFieldersError:
                            // Minimum-fielders message.
                            manageRostersMessage = UILocalization.kManageRosterMinFieldersWarning;
                            // Leaves the inner switch.
                            break;
                    }

                    // Common popup under the Manage Rosters title with one Ok button.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kManageRostersLabel,
                        PopupDescription = manageRostersMessage,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }

                    };
                    // Leaves the outer switch with the roster error assigned.
                    break;

                // Save confirmation on the Manage Rosters screen, with no DefaultFocus.
                case ePopupTransition.ManageRosterSave:
                    // Horizontal Yes/No.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kManageRostersLabel,
                        PopupDescription = UILocalization.kManageRosterSavePrompt,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the save prompt assigned.
                    break;


                // Cancelable two-way chooser with an empty description.
                case ePopupTransition.NewSeasonChooseRosterSize:
                    // Offers a full roster or a classic roster for a new season.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kNewSeasonChooseRosterSize,
                        PopupDescription = string.Empty,
                        IsCancelable = true,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Choice1 is the full roster and Choice2 the classic one; the
                                // handler maps these types.
                                Type = PopupButtonData.eButtonType.Choice1,
                                Label = UILocalization.kNewSeasonFullRosterOption
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.Choice2,
                                Label = UILocalization.kNewSeasonClassicRosterOption
                            }
                        }
                    };
                    // Leaves the switch with the roster-size chooser assigned.
                    break;

                // Uses kFullSeasonNoDataDescription as the title and the full-season final-state
                // text as the body.
                case ePopupTransition.NewSeasonOverwriteWarning:
                    // Yes/No with DefaultFocus 1.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFullSeasonNoDataDescription,
                        PopupDescription = UILocalization.kFullSeasonFinalStateDescription,
                        DefaultFocus = 1,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the season overwrite warning assigned.
                    break;

                // Post-season counterpart. Its title is kFullPostSeasonDescription and its body
                // the post-season final-state text.
                case ePopupTransition.NewPostseasonOverwriteWarning:
                    // Yes/No with DefaultFocus 1.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFullPostSeasonDescription,
                        PopupDescription = UILocalization.kPostSeasonFinalStateDescription,
                        DefaultFocus = 1,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the post-season overwrite warning assigned.
                    break;

                // Confirms loading a roster, with DefaultFocus 1.
                case ePopupTransition.ManageRosterLoadWarning:
                    // Horizontal Yes/No under the Manage Rosters title.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kManageRostersLabel,
                        PopupDescription = UILocalization.kPopupLoadRosterWarning,
                        DefaultFocus = 1,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the load warning assigned.
                    break;

                // The body appends the list view's SelectedRoster on a new line.
                // UIScreenFactory.ManageRosterListViewInstance must be non-null when this case
                // runs, or the access throws.
                case ePopupTransition.ManageRosterDeleteWarning:
                    // For example, a confirmation text C and a selected roster R give C,
                    // Environment.NewLine, then R.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kManageRosterListLoadDeleteTitle,
                        PopupDescription = UILocalization.kPopupDeleteRosterConfirmation + Environment.NewLine + UIScreenFactory.ManageRosterListViewInstance.SelectedRoster,
                        DefaultFocus = 1,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the delete confirmation assigned.
                    break;

                // Same concatenation pattern as the delete warning, with the overwrite text and
                // the save title.
                case ePopupTransition.ManageRosterOverwriteWarning:
                    // Requires ManageRosterListViewInstance to exist, since SelectedRoster is read
                    // while the popup is built.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kManageRosterListSaveTitle,
                        PopupDescription = UILocalization.kPopupOverwriteRosterConfirmation + Environment.NewLine + UIScreenFactory.ManageRosterListViewInstance.SelectedRoster,
                        DefaultFocus = 1,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the overwrite confirmation assigned.
                    break;

                // Informs that the selected roster cannot be deleted, naming it on a second line.
                case ePopupTransition.ManageRosterUnableToDeletePrompt:
                    // Single Ok; it reads the list view instance like the other Manage Rosters
                    // cases.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kManageRosterListLoadDeleteTitle,
                        PopupDescription = UILocalization.kPopupUnableToDeleteRosterMessage + Environment.NewLine + UIScreenFactory.ManageRosterListViewInstance.SelectedRoster,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the unable-to-delete notice assigned.
                    break;

                // Chooses between two popups under the same title, depending on whether the main
                // user may create another roster.
                case ePopupTransition.ManageRosterCreateNew:
                    // Reads CanCreateNewRoster from Session.MainUser at build time, so the result
                    // follows the current roster count or limit.
                    if (ManagerSingleton<GlobalData>.Instance.Session.MainUser.CanCreateNewRoster)
                    {
                        // The allowed path asks Yes/No and names the selected roster on a second
                        // line.
                        popupData = new PopupData
                        {
                            PopupTitle = UILocalization.kManageRosterListSaveTitle,
                            PopupDescription = UILocalization.kPopupSaveNewRosterConfirmation + Environment.NewLine + UIScreenFactory.ManageRosterListViewInstance.SelectedRoster,
                            SortingType = ePopupButtonSorting.Horizontal,
                            Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                        };
                    }
                    else
                    {
                        // The limit-reached path shows only a notice, with no option to proceed.
                        popupData = new PopupData
                        {
                            PopupTitle = UILocalization.kManageRosterListSaveTitle,
                            PopupDescription = UILocalization.kPopupRosterLimitReached,
                            SortingType = ePopupButtonSorting.Horizontal,
                            Data = new List<PopupButtonData>
                            {
                                new PopupButtonData
                                {
                                    // The lone Ok is typed NegativeAnswer, so a handler that
                                    // checks types treats dismissing it like answering No and
                                    // creates nothing.
                                    Type = PopupButtonData.eButtonType.NegativeAnswer,
                                    Label = UILocalization.kPopupAnswerOk
                                }
                            }
                        };
                    }
                    // Leaves the switch with one of the two roster-creation popups assigned.
                    break;

                // Team Select
                case ePopupTransition.FullSubstitutionsDoubleSwitch:
                    // Yes/No confirmation for a double switch, with DefaultFocus 1.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFullSubstitutionsDoubleSwitchTitle,
                        PopupDescription = UILocalization.kFullSubstitutionsDoubleSwitchDescription,
                        DefaultFocus = 1,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the double-switch prompt assigned.
                    break;

                // Yes/No confirmation for a designated-hitter switch, with DefaultFocus 1.
                case ePopupTransition.FullSubstitutionsDesignatedHitterSwitch:
                    // Same layout as the double switch, with its own title and body.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFullSubstitutionsDesignatedHitterSwitchTitle,
                        PopupDescription = UILocalization.kFullSubstitutionsDesignatedHitterSwitchDescription,
                        DefaultFocus = 1,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the designated-hitter prompt assigned.
                    break;

                // The three invalid-swap notices share kFullSubstitutionsInvalidSubTitle and
                // differ only in the body.
                case ePopupTransition.FullSubstitutionsInvalidSwapBullpenEmpty:
                    // Body for an empty bullpen.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFullSubstitutionsInvalidSubTitle,
                        PopupDescription = UILocalization.kFullSubstitutionsEmptyBullpenDescription,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the empty-bullpen notice assigned.
                    break;

                // Invalid-swap notice for an empty bench.
                case ePopupTransition.FullSubstitutionsInvalidSwapBenchEmpty:
                    // Single Ok under the shared invalid-substitution title.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFullSubstitutionsInvalidSubTitle,
                        PopupDescription = UILocalization.kFullSubstitutionsEmptyBenchDescription,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the empty-bench notice assigned.
                    break;

                // Invalid-swap notice for an empty mound.
                case ePopupTransition.FullSubstitutionsInvalidSwapMoundEmpty:
                    // Single Ok under the shared invalid-substitution title.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFullSubstitutionsInvalidSubTitle,
                        PopupDescription = UILocalization.kFullSubstitutionsEmptyMoundDescription,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the empty-mound notice assigned.
                    break;

                // The body depends on sign-in state. The device enum is cast to uint and passed to
                // Core.IsUserSignedIn, and a user who is not signed in gets
                // kSignedOut_NoLeaderboards instead of the ranked disconnect text.
                case ePopupTransition.RankedSessionDisconnected:
                    // The ternary is evaluated once, while the popup is built.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kRanked_Disconnected_Title,
                        PopupDescription = !Core.IsUserSignedIn((uint)device, true) ? UILocalization.kSignedOut_NoLeaderboards : UILocalization.kRanked_Disconnected_TeamSelect,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };

                    // Leaves the switch with the ranked disconnect notice assigned.
                    break;

                // Builds the same data as UserLoseRankedSession, with the opponent's gamer tag
                // formatted into kRanked_Disconnected_User.
                case ePopupTransition.RankedSessionDualDisconnected:
                    // OpponentGamerTag is read now; if it is null, string.Format substitutes an
                    // empty string.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kRanked_Disconnected_Title,
                        PopupDescription = string.Format(UILocalization.kRanked_Disconnected_User, ManagerSingleton<GlobalData>.Instance.GameSetup.OpponentGamerTag),
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };

                    // Leaves the switch with the dual-disconnect notice assigned.
                    break;

                // Same title, template and gamer-tag argument as RankedSessionDualDisconnected.
                case ePopupTransition.UserLoseRankedSession:
                    // Single Ok notice.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kRanked_Disconnected_Title,
                        PopupDescription = string.Format(UILocalization.kRanked_Disconnected_User, ManagerSingleton<GlobalData>.Instance.GameSetup.OpponentGamerTag),
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };

                    // Leaves the switch with the lost-session notice assigned.
                    break;
                
                // Notice that the ranked opponent is gone, naming their gamer tag.
                case ePopupTransition.RankedSessionLostByOpponent:
                    // Formats kRanked_OpponentGone with GameSetup.OpponentGamerTag.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kRanked_OpponentGone_Title,
                        PopupDescription = string.Format(UILocalization.kRanked_OpponentGone, ManagerSingleton<GlobalData>.Instance.GameSetup.OpponentGamerTag),
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the opponent-gone notice assigned.
                    break;

                // Ranked quit confirmation from the pause menu. It reuses kQuitGameTitle with the
                // ranked body and sets DefaultFocus 1.
                case ePopupTransition.PauserQuitRankedSession:
                    // Horizontal Yes/No.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kQuitGameTitle,
                        PopupDescription = UILocalization.kRanked_QuitGame,
                        DefaultFocus = 1,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the pauser quit prompt assigned.
                    break;

                // Notice that the ranked opponent quit, naming them.
                case ePopupTransition.RankedSessionQuittedByOpponent:
                    // Formats kRanked_OpponentQuit with the opponent gamer tag.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kRanked_OpponentQuit_Title,
                        PopupDescription = string.Format(UILocalization.kRanked_OpponentQuit, ManagerSingleton<GlobalData>.Instance.GameSetup.OpponentGamerTag),
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the opponent-quit notice assigned.
                    break;

                // Warning shown before inviting a friend, with a single Ok.
                case ePopupTransition.InviteFriendWarning:
                    // Horizontal layout with one button.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendly_InviteFriendWarning_Title,
                        PopupDescription = UILocalization.kFriendly_InviteFriendWarning,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the invite warning assigned.
                    break;

                // Notice that a friendly connection already exists.
                case ePopupTransition.FriendlyAlreadyConnected:
                    // Single horizontal Ok.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendly_AlreadyConnected_Title,
                        PopupDescription = UILocalization.kFriendly_AlreadyConnected,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the already-connected notice assigned.
                    break;

                // This and the next two cases share kFriendly_SessionUnavailable_Title and differ
                // only in the body.
                case ePopupTransition.FriendlySessionUnavailable:
                    // Generic unavailable body.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendly_SessionUnavailable_Title,
                        PopupDescription = UILocalization.kFriendly_SessionUnavailable,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the unavailable notice assigned.
                    break;


                // Session-full variant of the unavailable notice.
                case ePopupTransition.FriendlySessionIsFull:
                    // Same title, full-session body.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendly_SessionUnavailable_Title,
                        PopupDescription = UILocalization.kFriendly_SessionUnavailable_Full,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the session-full notice assigned.
                    break;
                
                // Auto-decline variant of the unavailable notice.
                case ePopupTransition.FriendlySessionUnavailableAutoDecline:
                    // Same title, auto-decline body.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendly_SessionUnavailable_Title,
                        PopupDescription = UILocalization.kFriendly_SessionUnavailable_AutoDecline,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the auto-decline notice assigned.
                    break;

                // Asks before accepting an invite that affects local progress, with DefaultFocus
                // 1.
                case ePopupTransition.FriendlyAcceptInvite:
                    // Horizontal Yes/No.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendly_AcceptInvite_Title,
                        PopupDescription = UILocalization.kFriendly_AcceptLocalProgress,
                        DefaultFocus = 1,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the accept-invite prompt assigned.
                    break;

                // postGame
                case ePopupTransition.FriendlyInviteAccepted:
                    // Horizontal Yes/No.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendly_InviteAccepted_Title,
                        PopupDescription = UILocalization.kFriendly_AcceptedInGame,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes, then NegativeAnswer No.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the in-game invite prompt assigned.
                    break;

                // The four in-game friendly cases use the real OpponentGamerTag, whereas the
                // team-select ones use generic opponent text.
                case ePopupTransition.HostLoseFriendlySessionInGame:
                    // Host-side in-game disconnect body.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendlyDisconnectedTitle,
                        PopupDescription = string.Format(UILocalization.kFriendly_DisconnectedInGame_User, ManagerSingleton<GlobalData>.Instance.GameSetup.OpponentGamerTag),
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the host in-game disconnect notice assigned.
                    break;

                // Host sees the friend gone during a game.
                case ePopupTransition.FriendlySessionInGameLostByHost:
                    // Formats the user-side friend-gone template with the gamer tag.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendlyFriendGoneTitle,
                        PopupDescription = string.Format(UILocalization.kFriendly_FriendGoneInGame_User, ManagerSingleton<GlobalData>.Instance.GameSetup.OpponentGamerTag),
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the in-game friend-gone notice assigned.
                    break;

                // Guest-side in-game disconnect, using the ...Friend template.
                case ePopupTransition.GuestLoseFriendlySessionInGame:
                    // Formats with the gamer tag.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendlyDisconnectedTitle,
                        PopupDescription = string.Format(UILocalization.kFriendly_DisconnectedInGame_Friend, ManagerSingleton<GlobalData>.Instance.GameSetup.OpponentGamerTag),
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the guest in-game disconnect notice assigned.
                    break;

                // Guest sees the host gone during a game.
                case ePopupTransition.FriendlySessionInGameLostByGuest:
                    // Formats the friend-side friend-gone template with the gamer tag.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendlyFriendGoneTitle,
                        PopupDescription = string.Format(UILocalization.kFriendly_FriendGoneInGame_Friend, ManagerSingleton<GlobalData>.Instance.GameSetup.OpponentGamerTag),
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the guest in-game friend-gone notice assigned.
                    break;

                //2 types of dual disconnect message
                case ePopupTransition.FriendlyDualDisconnectionTeamSelect:
                    // Single Ok under the friendly-disconnected title.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendlyDisconnectedTitle,
                        PopupDescription = !Core.IsUserSignedIn((uint)device, true) ? UILocalization.kSignedOut_NoLeaderboards : string.Format(UILocalization.kFriendly_DisconnectedTeamSelect_Dual, UILocalization.kGenericOpponnent),
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the team-select dual-disconnect notice assigned.
                    break;
                // Reuses the friendly team-select dual template and title for ranked, but fills in
                // the opponent's gamer tag.
                case ePopupTransition.RankedDisconnectionInFrontEnd:
                    // The signed-out check comes first, so a signed-out user never sees the gamer
                    // tag.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendlyDisconnectedTitle,
                        PopupDescription = !Core.IsUserSignedIn((uint)device, true) ? UILocalization.kSignedOut_NoLeaderboards : string.Format(UILocalization.kFriendly_DisconnectedTeamSelect_Dual, ManagerSingleton<GlobalData>.Instance.GameSetup.OpponentGamerTag),
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the ranked front-end disconnect notice assigned.
                    break;
                // Two ids share one section. After the sign-in check, a nested ternary picks the
                // in-game template for FriendlyDualDisconnectionInGame and the end-of-game
                // template for the newspaper id.
                case ePopupTransition.FriendlyDualDisconnectionInGame:
                case ePopupTransition.FriendlyDualDisconnectionNewsPaper:
                    // Both variants are formatted with OpponentGamerTag.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kFriendlyDisconnectedTitle,
                        PopupDescription = !Core.IsUserSignedIn((uint)device, true) ? UILocalization.kSignedOut_NoLeaderboards : string.Format(transitionId == ePopupTransition.FriendlyDualDisconnectionInGame ? UILocalization.kFriendly_DisconnectedInGame_Dual : UILocalization.kFriendly_DisconnectedInGameEnd_Dual, ManagerSingleton<GlobalData>.Instance.GameSetup.OpponentGamerTag),
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the dual-disconnect notice for either id assigned.
                    break;


                // continue previous game
                case ePopupTransition.GameReady:
                    // Horizontal layout with one button.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kGameReadyPopupTitle,
                        PopupDescription = UILocalization.kGameReadyPopupDescription,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the game-ready notice assigned.
                    break;

                // Single Ok notice for a sign-out during the load flow.
                case ePopupTransition.SignedOutDuringLoadFlow:
                    // Horizontal layout with one button.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kSignedOutTitle,
                        PopupDescription = UILocalization.kSignedOutDescription,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Ok.
                                Label = UILocalization.kPopupAnswerOk
                            }
                        }
                    };
                    // Leaves the switch with the signed-out notice assigned.
                    break;

                // Same live summary as GameInProgress, read from the main user's GameProgress for
                // the current game mode.
                case ePopupTransition.ContinuePreviousGame:
                    // Needs Session.MainUser.GameProgress to be present when called.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kContinueGameInProgressPopupTitle,
                        PopupDescription = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.GetGameInfoString(
                            ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode),
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Continue leaves Type at its default, abandon is NegativeAnswer
                                // and cancel is Choice3, so a handler reads these types instead of
                                // the Choice1 to Choice3 set used by GameInProgress.
                                Label = UILocalization.kContinueGameInProgressButtonLabel
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kAbandonGameLabel
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.Choice3,
                                Label = UILocalization.kPromptCancel
                            }
                        }
                    };
                    // Leaves the switch with the continue, abandon or cancel prompt assigned.
                    break;

                // Text comes from the literal strings here, not from UILocalization.
                case ePopupTransition.BelowSpecs:
                    // Single horizontal button.
                    popupData = new PopupData
                    {
                        PopupTitle = "Below Specs",
                        PopupDescription = "Below specs, will quit",
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed button with a literal label.
                                Label = "Okay"
                            }
                        }
                    };
                    // Leaves the switch with the below-specs notice assigned.
                    break;
                
                // Three answers: Yes left at the default type, No as NegativeAnswer and Later as
                // Choice3.
                case ePopupTransition.RateMyApp:
                    // Horizontal layout; no DefaultFocus is set.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kRateMyApp_Title,
                        PopupDescription = UILocalization.kRateMyApp_Body,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed Yes; the handler distinguishes the other two by
                                // NegativeAnswer and Choice3.
                                Label = UILocalization.kPopupAnswerYes
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.Choice3,
                                Label = UILocalization.kRateMyApp_Later
                            }
                        }
                    };
                    // Leaves the switch with the rating prompt assigned.
                    break;

                // Like ContinuePreviousGame but without the Choice3 cancel button, so the user
                // must continue or abandon.
                case ePopupTransition.ForceContinuePreviousGame:
                    // Reads the same GameProgress summary at build time.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kContinueGameInProgressPopupTitle,
                        PopupDescription = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.GetGameInfoString(
                            ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode),
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // Default-typed continue, then NegativeAnswer abandon.
                                Label = UILocalization.kContinueGameInProgressButtonLabel
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kAbandonGameLabel
                            }
                        }
                    };
                    // Leaves the switch with the forced continue prompt assigned.
                    break;

                // Quit title with the save-and-quit body. Neither button keeps the default type:
                // Ok is typed Cancel and No is NegativeAnswer.
                case ePopupTransition.MobileBackQuit:
                    // Horizontal two-button layout.
                    popupData = new PopupData
                    {
                        PopupTitle = UILocalization.kQuitGameTitle,
                        PopupDescription = UILocalization.kSaveAndQuitPopupDescription,
                        SortingType = ePopupButtonSorting.Horizontal,
                        Data = new List<PopupButtonData>
                        {
                            new PopupButtonData
                            {
                                // A handler must check for Cancel, not the default type, to act on
                                // this Ok.
                                Type = PopupButtonData.eButtonType.Cancel,
                                Label = UILocalization.kPopupAnswerOk
                            },
                            new PopupButtonData
                            {
                                Type = PopupButtonData.eButtonType.NegativeAnswer,
                                Label = UILocalization.kPopupAnswerNo
                            }
                        }
                    };
                    // Leaves the switch with the back-button quit prompt assigned.
                    break;

            }

            // Null here means the id had no case; callers must check for it before showing a
            // popup.
            return popupData;
        }

        #endregion // Popup Data Creation

        #region Popup Feedback

        /// <summary>
        /// Stores the selection made for a transition so it can be read later by id.
        /// </summary>
        static public void SetPopupFeedback(ePopupTransition transitionId, ItemSelectionData feedbackData)
        {
            // The indexer adds or replaces, so a second call for the same id overwrites the first;
            // storing null is allowed and later reads back as null.
            _feedbackData[transitionId] = feedbackData;
        }

        /// <summary>
        /// Clears the stored feedback for one id.
        /// </summary>
        static public void ResetPopupFeedback(ePopupTransition transitionId)
        {
            // Dictionary.Remove returns false and does nothing when the id was never set, so
            // resetting twice is harmless.
            _feedbackData.Remove(transitionId);
        }

        /// <summary>
        /// Returns the stored feedback for the id, or null when none is stored.
        /// </summary>
        static public ItemSelectionData GetPopupFeedback(ePopupTransition transitionId)
        {
            // Starts at null, though TryGetValue assigns the out value either way.
            ItemSelectionData feedback = null;
            // On a miss TryGetValue writes default(ItemSelectionData), which is null for a
            // reference type, so the method never throws for an unknown id.
            _feedbackData.TryGetValue(transitionId, out feedback);
            // Returns without removing the entry, so repeated reads return the same value until
            // ResetPopupFeedback or SetPopupFeedback changes it.
            return feedback;
        }

        #endregion // Popup Feedback
    }
}
