/*
 * Identifies each UI screen by a uint value, with 42 members numbered from 0 in declaration order,
 * from eDefaultMenu to ePostGameStats. Appending a member keeps the existing values unchanged.
 */
namespace Game
{
    /// <summary>
    /// There is no negative sentinel, so a zero-initialised field reads as eDefaultMenu.
    /// </summary>
    public enum UIScreenID : uint
    {
        eDefaultMenu,
        eDebugMenu,
        eInitialLoading,
        eStartMenu,
        eMainMenu,
        eLoading,
        eTeamSelection,
        eHUD,
        eHomeRunSequence,
        eLoadingMenus,
        ePauseMenu,
        eOptions,
        ePlayerSubstitution,
        eCalendar,
        eSeasonStanding,
        eFranchiseMode,
        eSeasonHub,
        eLeaderboard,
        eControls,
        eMobileControlsChoice,
        eMobileControlsDetails,
        eMobileChooseControls,
        eCredits,
        eGenericPopup,
        eTrc,
        eNewsPaper,
        ePostSeason,
        eXbla,
        eMobileTeamSelectionPart1,
        eMobileTeamSelectionPart2,
        eLegalScreen,
        eUpsellScreen,
        eModifyLineup,
        ePlayerStats,
        eLeagueLeaders,
        eChoosePitcher,
        eManageRosters,
        eGameOptions,
        eFullSubstitutions,
        eManageRosterList,
        eGameReady,
        ePostGameStats
    }
}
