/*
 * Lists every UI event identifier as a uint-backed enum of 114 members, numbered from 0 in
 * declaration order, so inserting a member mid-list shifts every later value. The events cover
 * screen lifecycle, navigation, lobby and game-length setup, calendar and standings, leaderboards,
 * player stats, roster and substitution management, online and profile state, and in-game pause
 * and popup requests.
 */
namespace Game
{
    /// <summary>
    /// The uint backing rules out negative values and there is no None member, so a
    /// zero-initialised field reads as eScreenEntered.
    /// </summary>
    public enum UIEventID : uint
    {
        eScreenEntered,
        eScreenLeft,
        eScreenFocused,
        eScreenUnfocused,
        eItemSelection,
        eNavBack,
        eNavContinue,
        eNavQuit,
        /// <summary>
        /// Lobby setup events covering joins, side swaps and game length changes, values 8 to 14.
        /// </summary>
        ePlayerJoined,
        eTeamSideSwapped,
        eTeamSideUpdated,
        eGameLengthIncreased,
        eGameLengthDecreased,
        eGameLengthUpdated,
        ePlayerUnready,
        eSubMenuItemSelection,
        /// <summary>
        /// Calendar and standings events, values 16 to 22.
        /// </summary>
        eJumpMonth,
        eMonthIncrease,
        eMonthDecrease,
        eShowStandings,
        eShowUniformPanel,
        eRandomizeStandings,
        eChangeLeague,
        /// <summary>
        /// Leaderboard filter, sort and gamer card events, values 23 to 26.
        /// </summary>
        eLeaderboardFilterTypeDecreased,
        eLeaderboardFilterTypeIncreased,
        eLeaderboardSortingStats,
        eLeaderboardShowGamerCard,
        eOptionConfirmYes,
        eOptionConfirmNo,
        eRBIYouthProgram,
        eClassicInput,
        eTouchInput,
        eNextPage,
        ePreviousPage,
        eMobileOptionResume,
        eMobileOptionSubstitution,
        eMobileOptionOptions,
        eMobileOptionQuit,
        eMobileShowLeaderboards,
        eShowLeaderboards,
        eShowPlayerStats,
        ePlayerStatsFilterTypeIncreased,
        ePlayerStatsFilterTypeDecreased,
        ePlayerStatsYearIncreased,
        ePlayerStatsYearDecreased,
        eRestorePurchase,
        eSwitchLeaderboards,
        ePlayerStatsSortingStats,
        eChoosePitcherFilterTypeDecreased,
        eChoosePitcherFilterTypeIncreased,
        /// <summary>
        /// Roster management and full-substitution events run from value 50 to 68.
        /// </summary>
        eManageRostersTeamDecreased,
        eManageRostersTeamIncreased,
        eManageRostersPlayerSwapMade,
        eManageRostersSwitchToBenchList,
        eManageRostersOpenLoadDeleteScreen,
        eFullSubstitutionsPlayerSwapMade,
        eFullSubstitutionsSwitchToBenchList,
        eFullSubstitutionsSwitchToBullpenList,
        ePlayerInfoCardShow,
        ePlayerInfoCardHide,
        eManageRostersSwitchToLineupList,
        eManageRostersMinFieldersReached,
        eFullSubstitutionsSwitchToLineupList,
        eFullSubstitutionsMinFieldersReached,
        eFullSubstitutionsSwitchNavBlockForSwap,
        eFullSubstitutionsSwitchNav,
        eFullSubstitutionsShowDoubleSwitch,
        eFullSubstitutionsShowDesignatedHitterSwitch,
        eGotoFullSubstitutions,
        eOpenGameOptions,
        /// <summary>
        /// League leaders navigation and sorting events, values 70 to 74.
        /// </summary>
        eLeagueLeadersLeagueIncreased,
        eLeagueLeadersLeagueDecreased,
        eLeagueLeadersPositionIncreased,
        eLeagueLeadersPositionDecreased,
        eLeagueLeadersSortingStats,
        /// <summary>
        /// Roster list delete, save, create and overwrite events, values 75 to 80.
        /// </summary>
        eManageRosterListDeleteRoster,
        eManageRosterListDeleteDownloadedRoster,
        eManageRosterListDeleteDefaultRoster,
        eManageRosterListSaveRoster,
        eManageRosterListCreateNew,
        eManageRosterListOverwriteRoster,
        eSetRosterType,
        eSetOtherPlayerRosterVersion,
        eShowGamepadControls,
        eRestoreDefaultControls,
        eSetOtherPlayerUseAlumniDLC,
        eShowInvites,
        eNewsPaperIntroCompleted,
        eOnlineRostersInited,
        eOnlineRostersSynced,
        eHomeRunSequenceComplete,
        eStartMenuCameraBackAnimComplete,
        /// <summary>
        /// Pitcher substitution events for an empty bullpen, bench or mound.
        /// </summary>
        eInvalidPitcherSubEmptyBullpen,
        eInvalidPitcherSubEmptyBench,
        eInvalidPitcherSubEmptyMound,
        eIntroAnimationComplete,
        eGameSavedOnExitPostGame,
        ePauseAttempt,
        eSubstitutionAttempt,
        eOpenPlayerSubstitution,
        eOpenPauseMenu,
        eLeaderboardRequest,
        eOnlineWarningPopup,
        eForfeitRankedMatch,
        eClosePopups,
        ePitcherPanelDisplay,
        ePitcherCalloutDisplay,
        eLeavePostGameScoreboard,
        eStadiumIntroFinished,
        eShowMarketPlace,
        eSwitchProfile,
        eCheckProfileStatus,
        eForcePause,
        /// <summary>
        /// Last member, at value 113. Appending new events after it keeps all earlier values
        /// stable.
        /// </summary>
        eMobileTeamSelectNextPressed
    }
}
