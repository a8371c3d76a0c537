/*
 * Builds the main menu and game-flow screens on demand from numeric context uids. The constructor
 * registers the uids in use with the GFContextMgr base. PreloadContexts loads the first two
 * screens, and CreateContext turns a uid into a new context object that gets the shared async task
 * manager and, for screen contexts, a UI layer name and a screen id. Many screens are built from
 * the same context class and differ only in the last argument, which is a ContextUid, an options
 * type, a screen mode or a flag. A uid with no case in CreateContext yields null.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
	public class GameFlowContextMgr : GFContextMgr
	{
		/// <summary>
		/// Layer name given to every screen context built in CreateContext, with two exceptions:
		/// LogosContext takes no layer at all, and InGameSetupContext is given "UIPauseMenuLayer"
		/// instead.
		/// </summary>
		private string UILayerName = "UIMenuLayer0";

		/// <summary>
		/// Registers each uid in use, each with false as the second argument; eNoContext and the
		/// ContextUid members marked not used are left unregistered.
		/// </summary>
		public GameFlowContextMgr(GFAsyncTaskMgr aAsyncTaskMgr) : base(aAsyncTaskMgr)
		{
			RegisterContextUid((uint)ContextUid.eLogosContext, false);
			RegisterContextUid((uint)ContextUid.eInitialLoadingContext, false);
			RegisterContextUid((uint)ContextUid.eStartMenuContext, false);
			RegisterContextUid((uint)ContextUid.eMainMenuContext, false);
			RegisterContextUid((uint)ContextUid.eExhibitionModeContext, false);
			RegisterContextUid((uint)ContextUid.eSeasonModeContext, false);
			RegisterContextUid((uint)ContextUid.eNewFranchiseModeContext, false);
			RegisterContextUid((uint)ContextUid.eNewFranchiseContext, false);
			RegisterContextUid((uint)ContextUid.eRankedModeContext, false);
			RegisterContextUid((uint)ContextUid.eFriendlyModeContext, false);
			RegisterContextUid((uint)ContextUid.eOptionsContext, false);
			RegisterContextUid((uint)ContextUid.eInGameSetupContext, false);
			RegisterContextUid((uint)ContextUid.eInGameContext, false);
			RegisterContextUid((uint)ContextUid.eHomeRunSequenceContext, false);
			RegisterContextUid((uint)ContextUid.eCalendarContext, false);
			RegisterContextUid((uint)ContextUid.eFranchiseCalendarContext, false);
			RegisterContextUid((uint)ContextUid.eSeasonHubContext, false);
			RegisterContextUid((uint)ContextUid.eFranchiseSeasonStandingContext, false);
			RegisterContextUid((uint)ContextUid.eNewsPaperContext, false);
			RegisterContextUid((uint)ContextUid.eLeaderboardContext, false);
			RegisterContextUid((uint)ContextUid.eControlsContext, false);
			RegisterContextUid((uint)ContextUid.eStandAlonePostSeasonBracketsContext, false);
			RegisterContextUid((uint)ContextUid.ePostSeasonBracketsContext, false);
			RegisterContextUid((uint)ContextUid.eStandAlonePostSeasonModeContext, false);
			RegisterContextUid((uint)ContextUid.eXblaMainMenuContext, false);
			RegisterContextUid((uint)ContextUid.eLegalScreenContext, false);
			RegisterContextUid((uint)ContextUid.eUpsellScreenContext, false);
			RegisterContextUid((uint)ContextUid.eUpsellScreenInGameContext, false);
			RegisterContextUid((uint)ContextUid.eExhibitionModifyLineupContext, false);
			RegisterContextUid((uint)ContextUid.eSeasonModifyLineupContext, false);
			RegisterContextUid((uint)ContextUid.eStandAlonePostSeasonModifyLineupContext, false);
			RegisterContextUid((uint)ContextUid.eFranchisePlayerStatsContext, false);
			RegisterContextUid((uint)ContextUid.eFranchiseLeagueLeadersContext, false);
			RegisterContextUid((uint)ContextUid.eFranchiseModifyLineupContext, false);
			RegisterContextUid((uint)ContextUid.eExhibitionChoosePitcherContext, false);
			RegisterContextUid((uint)ContextUid.eSeasonChoosePitcherContext, false);
			RegisterContextUid((uint)ContextUid.eStandAlonePostSeasonChoosePitcherContext, false);
			RegisterContextUid((uint)ContextUid.eFranchiseChoosePitcherContext, false);
			RegisterContextUid((uint)ContextUid.eFranchiseTeamSelectDisplayContext, false);
			RegisterContextUid((uint)ContextUid.eStandAlonePostSeasonSelectDisplayContext, false);
			RegisterContextUid((uint)ContextUid.eSeasonChoosePitcherToModifyLineupContext, false);
			RegisterContextUid((uint)ContextUid.eStandAlonePostSeasonChoosePitcherToModifyLineupContext, false);
			RegisterContextUid((uint)ContextUid.eFranchiseChoosePitcherToModifyLineupContext, false);
			RegisterContextUid((uint)ContextUid.eManageGlobalRostersContext, false);
			RegisterContextUid((uint)ContextUid.eManageLocalRostersContext, false);
			RegisterContextUid((uint)ContextUid.eContinueGameTransitionContext, false);
			RegisterContextUid((uint)ContextUid.eContinueGameSetupContext, false);
			RegisterContextUid((uint)ContextUid.eManageRosterListSaveContext, false);
			RegisterContextUid((uint)ContextUid.eManageRosterlistNewFranchiseContext, false);
			RegisterContextUid((uint)ContextUid.eManageRosterlistNewFranchiseModeContext, false);
			RegisterContextUid((uint)ContextUid.eManageRosterListPostSeasonRosterSelectContext, false);
			RegisterContextUid((uint)ContextUid.eManageRosterListLoadDeleteContext, false);
			RegisterContextUid((uint)ContextUid.ePostGameStatsContext, false);
			RegisterContextUid((uint)ContextUid.eRankedModifyLineupContext, false);
			RegisterContextUid((uint)ContextUid.eFriendlyModifyLineupContext, false);
			RegisterContextUid((uint)ContextUid.eRankedChoosePitcherContext, false);
			RegisterContextUid((uint)ContextUid.eFriendlyChoosePitcherContext, false);
		}

		/// <summary>
		/// Uids for this manager's contexts; they are cast to uint for RegisterContextUid,
		/// LoadContext and CreateContext, and cast back in the switch. Every value is set
		/// explicitly, so removing or reordering a member leaves the other numbers unchanged. A new
		/// screen needs a fresh value, a registration in the constructor and a case in
		/// CreateContext, without which it yields null.
		/// </summary>
		public enum ContextUid : uint
		{
			/// <summary>
			/// Zero stands for no context; it is neither registered nor handled in CreateContext,
			/// so it falls to the default null.
			/// </summary>
			eNoContext							= 0U,
			eLogosContext						= 1U,
			eInitialLoadingContext				= 2U,
			eStartMenuContext					= 3U,
			eMainMenuContext					= 4U,
			eExhibitionModeContext				= 5U,
			eSeasonModeContext					= 6U,
			eNewFranchiseModeContext			= 7U,
			/// <summary>
			/// This member and the others marked not used (26 to 33, 35 and 36) are not registered
			/// and have no case in CreateContext.
			/// </summary>
			eContinueFranchiseContext			= 8U, //not used
			eNewFranchiseContext				= 9U,

			eRankedModeContext					= 10U,
			eFriendlyModeContext				= 11U,
			eStandAlonePostSeasonBracketsContext = 12U,
			ePostSeasonBracketsContext			= 13U,
			eLeaderboardContext					= 14U,
			eOptionsContext						= 15U,
			eControlsContext					= 16U,
			eInGameSetupContext					= 17U,
			eInGameContext						= 18U,
			eHomeRunSequenceContext				= 19U,

			eCalendarContext					= 20U,
			eFranchiseCalendarContext			= 21U,
			eSeasonHubContext					= 22U,
			eFranchiseSeasonStandingContext		= 23U,
			eNewsPaperContext					= 24U,
			eStandAlonePostSeasonModeContext	= 25U,
			eStandAlonePostSeasonTransitionContext = 26U, //not used
			ePostSeasonTransitionContext		= 27U, //not used
			eFranchisePostSeasonTransitionContext = 28U, //not used
			eSeasonTransitionContext			= 29U, //not used

			eFranchiseSeasonTransitionContext	= 30U, //not used
			eMobileControlsContext				= 31U, //not used
			eMobileClassicControlsContext		= 32U, //not used
			eMobileTouchControlsContext			= 33U, //not used
			eXblaMainMenuContext				= 34U,
			eMobileChooseControlsContext		= 35U, //not used
			eMobileTeamSelectionPart2			= 36U, //not used

			eLegalScreenContext					= 37U,
			eUpsellScreenContext				= 38U,
			eUpsellScreenInGameContext			= 39U,
			eExhibitionModifyLineupContext		= 40U,
			eSeasonModifyLineupContext			= 41U,
			eStandAlonePostSeasonModifyLineupContext = 42U,
			eFranchisePlayerStatsContext		= 43U,
			eFranchiseLeagueLeadersContext		= 44U,
			eFranchiseModifyLineupContext		= 45U,
			eExhibitionChoosePitcherContext		= 46U,

			eSeasonChoosePitcherContext			= 47U,
			eStandAlonePostSeasonChoosePitcherContext= 48U,
			eFranchiseChoosePitcherContext		= 49U,
			eFranchiseTeamSelectDisplayContext	= 50U,
			eStandAlonePostSeasonSelectDisplayContext = 51U,
			eSeasonChoosePitcherToModifyLineupContext = 52U,
			eStandAlonePostSeasonChoosePitcherToModifyLineupContext = 53U,
			eFranchiseChoosePitcherToModifyLineupContext = 54U,
			eManageGlobalRostersContext			= 55U,
			eManageLocalRostersContext			= 56U,

			eContinueGameTransitionContext				= 57U,
			eContinueGameSetupContext					= 58U,
			eManageRosterListSaveContext				= 59U,
			eManageRosterlistNewFranchiseContext		= 60U,
			eManageRosterlistNewFranchiseModeContext	= 61U,
			eManageRosterListPostSeasonRosterSelectContext = 62U,
			eManageRosterListLoadDeleteContext			= 63U,
			ePostGameStatsContext						= 64U,
			eRankedModifyLineupContext					= 65U,
			eFriendlyModifyLineupContext				= 66U,

			eRankedChoosePitcherContext					= 67U,
			eFriendlyChoosePitcherContext				= 68U,
		}

		/// <summary>
		/// Loads the logos context and then the initial loading context through the base
		/// LoadContext; both uids are registered in the constructor.
		/// </summary>
		public void PreloadContexts()
		{
			LoadContext((uint)ContextUid.eLogosContext);
			LoadContext((uint)ContextUid.eInitialLoadingContext);
		}

		/// <summary>
		/// Casts the uid back to ContextUid and returns a new instance on each call for a handled
		/// uid; nothing is stored in this class.
		/// </summary>
		protected override GFContext CreateContext(uint aContextUid)
		{
			switch((ContextUid)aContextUid)
			{
			// Logos is the only context here built without a layer name or a screen id.
			case ContextUid.eLogosContext:
				return new LogosContext(AsyncTaskMgr);
			case ContextUid.eLegalScreenContext:
				return new LegalScreenContext(AsyncTaskMgr, UILayerName, UIScreenID.eLegalScreen);
			case ContextUid.eUpsellScreenContext:
				// Both upsell uids use the same eUpsellScreen id and differ in class and in the
				// ContextUid they pass: eXblaMainMenuContext for this one and eNewsPaperContext
				// for the in-game one.
				return new UpsellScreenContext(AsyncTaskMgr, UILayerName, UIScreenID.eUpsellScreen, ContextUid.eXblaMainMenuContext);
			case ContextUid.eUpsellScreenInGameContext:
				return new UpsellScreenInGameContext(AsyncTaskMgr, UILayerName, UIScreenID.eUpsellScreen, ContextUid.eNewsPaperContext);
			case ContextUid.eInitialLoadingContext:
				return new InitialLoadingContext(AsyncTaskMgr, UILayerName, UIScreenID.eInitialLoading);
			case ContextUid.eStartMenuContext:
				return new StartMenuContext(AsyncTaskMgr, UILayerName, UIScreenID.eStartMenu);
			case ContextUid.eMainMenuContext:
				return new MainMenuContext(AsyncTaskMgr, UILayerName, UIScreenID.eMainMenu);
			case ContextUid.eExhibitionModeContext:
				// Eight mode uids share TeamSelectContext and the eTeamSelection screen, and each
				// passes its own uid so one class serves several flows; for example, uid 6 builds
				// a TeamSelectContext given eSeasonModeContext.
				return new TeamSelectContext(AsyncTaskMgr, UILayerName, UIScreenID.eTeamSelection, ContextUid.eExhibitionModeContext);
			case ContextUid.eSeasonModeContext:
				return new TeamSelectContext(AsyncTaskMgr, UILayerName, UIScreenID.eTeamSelection, ContextUid.eSeasonModeContext);
			case ContextUid.eNewFranchiseContext:
				return new TeamSelectContext(AsyncTaskMgr, UILayerName, UIScreenID.eTeamSelection, ContextUid.eNewFranchiseContext);
			case ContextUid.eFranchiseTeamSelectDisplayContext:
				return new TeamSelectContext(AsyncTaskMgr, UILayerName, UIScreenID.eTeamSelection, ContextUid.eFranchiseTeamSelectDisplayContext);
			case ContextUid.eStandAlonePostSeasonSelectDisplayContext:
				return new TeamSelectContext(AsyncTaskMgr, UILayerName, UIScreenID.eTeamSelection, ContextUid.eStandAlonePostSeasonSelectDisplayContext);
			case ContextUid.eRankedModeContext:
				return new TeamSelectContext(AsyncTaskMgr, UILayerName, UIScreenID.eTeamSelection, ContextUid.eRankedModeContext);
			case ContextUid.eFriendlyModeContext:
				return new TeamSelectContext(AsyncTaskMgr, UILayerName, UIScreenID.eTeamSelection, ContextUid.eFriendlyModeContext);
			case ContextUid.eStandAlonePostSeasonModeContext:
				return new TeamSelectContext(AsyncTaskMgr, UILayerName, UIScreenID.eTeamSelection, ContextUid.eStandAlonePostSeasonModeContext);
			case ContextUid.eOptionsContext:
				// Built with MainMenuOptions on the menu layer; PopupFlowContextMgr builds the
				// same class on the popup layer with either options type.
				return new OptionsContext(AsyncTaskMgr, UILayerName, UIScreenID.eOptions, OptionsType.MainMenuOptions);
			case ContextUid.eHomeRunSequenceContext:
				return new HomeRunSequenceContext(AsyncTaskMgr, UILayerName, UIScreenID.eHomeRunSequence);
			case ContextUid.eInGameSetupContext:
				// The in-game setup screen goes on "UIPauseMenuLayer", the same layer name
				// PauseMenuFlowContextMgr uses, instead of UILayerName.
				return new InGameSetupContext(AsyncTaskMgr, "UIPauseMenuLayer", UIScreenID.eGameReady);
			case ContextUid.eInGameContext:
				return new InGameContext(AsyncTaskMgr, UILayerName, UIScreenID.eHUD);
			case ContextUid.eCalendarContext:
				// The two calendar uids share CalendarContext and the eCalendar screen, and each
				// passes its own uid.
				return new CalendarContext(AsyncTaskMgr, UILayerName, UIScreenID.eCalendar, ContextUid.eCalendarContext);
			case ContextUid.eFranchiseCalendarContext:
				return new CalendarContext(AsyncTaskMgr, UILayerName, UIScreenID.eCalendar, ContextUid.eFranchiseCalendarContext);
			case ContextUid.eSeasonHubContext:
				// Passes the incoming uid cast back to ContextUid, which in this case is always
				// eSeasonHubContext.
				return new SeasonHubContext(AsyncTaskMgr, UILayerName, UIScreenID.eSeasonHub, (ContextUid)aContextUid);
			case ContextUid.eFranchiseSeasonStandingContext:
				return new SeasonStandingContext(AsyncTaskMgr, UILayerName, UIScreenID.eSeasonStanding, ContextUid.eFranchiseSeasonStandingContext);
			case ContextUid.eNewsPaperContext:
				return new NewsPaperContext(AsyncTaskMgr, UILayerName, UIScreenID.eNewsPaper);
			case ContextUid.eLeaderboardContext:
				return new LeaderboardContext(AsyncTaskMgr, UILayerName, UIScreenID.eLeaderboard);
			case ContextUid.eControlsContext:
				return new ControlsContext(AsyncTaskMgr, UILayerName, UIScreenID.eControls);
			case ContextUid.eStandAlonePostSeasonBracketsContext:
				// Both bracket uids build PostSeasonContext but pass a uid other than their own:
				// the stand-alone brackets pass eStandAlonePostSeasonModeContext and the season
				// brackets pass eSeasonModeContext.
				return new PostSeasonContext(AsyncTaskMgr, UILayerName, UIScreenID.ePostSeason, ContextUid.eStandAlonePostSeasonModeContext);
			case ContextUid.ePostSeasonBracketsContext:
				return new PostSeasonContext(AsyncTaskMgr, UILayerName, UIScreenID.ePostSeason, ContextUid.eSeasonModeContext);
			case ContextUid.eXblaMainMenuContext:
				return new XblaMainMenuContext(AsyncTaskMgr, UILayerName, UIScreenID.eXbla);

			case ContextUid.eExhibitionModifyLineupContext:
				// ModifyLineupContext is reused for every lineup uid. The last argument is a mode
				// uid, or a choose-pitcher uid in the choose-pitcher-to-modify-lineup cases; for
				// example, uid 40 passes eExhibitionModeContext (5).
				return new ModifyLineupContext(AsyncTaskMgr, UILayerName, UIScreenID.eModifyLineup, ContextUid.eExhibitionModeContext);
			case ContextUid.eSeasonModifyLineupContext:
				return new ModifyLineupContext(AsyncTaskMgr, UILayerName, UIScreenID.eModifyLineup, ContextUid.eSeasonModeContext);
			case ContextUid.eStandAlonePostSeasonModifyLineupContext:
				return new ModifyLineupContext(AsyncTaskMgr, UILayerName, UIScreenID.eModifyLineup, ContextUid.eStandAlonePostSeasonModeContext);
			case ContextUid.eFranchisePlayerStatsContext:
				// Player stats and league leaders both pass eSeasonHubContext, not a franchise
				// uid.
				return new PlayerStatsContext(AsyncTaskMgr, UILayerName, UIScreenID.ePlayerStats, ContextUid.eSeasonHubContext);
			case ContextUid.eFranchiseLeagueLeadersContext:
				return new LeagueLeadersContext(AsyncTaskMgr, UILayerName, UIScreenID.eLeagueLeaders, ContextUid.eSeasonHubContext);
			case ContextUid.eFranchiseModifyLineupContext:
				return new ModifyLineupContext(AsyncTaskMgr, UILayerName, UIScreenID.eModifyLineup, ContextUid.eNewFranchiseModeContext);
			case ContextUid.eExhibitionChoosePitcherContext:
				return new ChoosePitcherContext(AsyncTaskMgr, UILayerName, UIScreenID.eChoosePitcher, ContextUid.eExhibitionModeContext);
			case ContextUid.eSeasonChoosePitcherContext:
				return new ChoosePitcherContext(AsyncTaskMgr, UILayerName, UIScreenID.eChoosePitcher, ContextUid.eSeasonModeContext);
			case ContextUid.eStandAlonePostSeasonChoosePitcherContext:
				return new ChoosePitcherContext(AsyncTaskMgr, UILayerName, UIScreenID.eChoosePitcher, ContextUid.eFranchiseTeamSelectDisplayContext);
			case ContextUid.eFranchiseChoosePitcherContext:
				return new ChoosePitcherContext(AsyncTaskMgr, UILayerName, UIScreenID.eChoosePitcher, ContextUid.eFranchiseTeamSelectDisplayContext);
			case ContextUid.eSeasonChoosePitcherToModifyLineupContext:
				// These three cases pass the matching choose-pitcher uid instead of a mode uid;
				// for example, uid 52 passes eSeasonChoosePitcherContext (47).
				return new ModifyLineupContext(AsyncTaskMgr, UILayerName, UIScreenID.eModifyLineup, ContextUid.eSeasonChoosePitcherContext);
			case ContextUid.eStandAlonePostSeasonChoosePitcherToModifyLineupContext:
				return new ModifyLineupContext(AsyncTaskMgr, UILayerName, UIScreenID.eModifyLineup, ContextUid.eStandAlonePostSeasonChoosePitcherContext);
			case ContextUid.eFranchiseChoosePitcherToModifyLineupContext:
				return new ModifyLineupContext(AsyncTaskMgr, UILayerName, UIScreenID.eModifyLineup, ContextUid.eFranchiseChoosePitcherContext);
			case ContextUid.eManageGlobalRostersContext:
				// The global and local roster uids build the same ManageRostersContext on the
				// eManageRosters screen and both pass eXblaMainMenuContext; they differ only in
				// the final flag, true for global and false for local.
				return new ManageRostersContext(AsyncTaskMgr, UILayerName, UIScreenID.eManageRosters, ContextUid.eXblaMainMenuContext, true);
			case ContextUid.eManageLocalRostersContext:
				return new ManageRostersContext(AsyncTaskMgr, UILayerName, UIScreenID.eManageRosters, ContextUid.eXblaMainMenuContext, false);
			case ContextUid.eManageRosterListSaveContext:
				// The roster list uids share ManageRosterListContext and each picks a screen mode:
				// Save here, Select for the two new-franchise uids and the post-season uid, and
				// LoadDelete for the load/delete uid, which passes eManageGlobalRostersContext.
				return new ManageRosterListContext(AsyncTaskMgr, UILayerName, UIScreenID.eManageRosterList, ContextUid.eXblaMainMenuContext, ManageRosterListView.eScreenMode.Save);
			//added for different back buttons
			case ContextUid.eManageRosterlistNewFranchiseContext:
				// This uid and the next pass identical arguments, eNewFranchiseContext and Select,
				// so they build equivalent contexts.
				return new ManageRosterListContext(AsyncTaskMgr, UILayerName, UIScreenID.eManageRosterList, ContextUid.eNewFranchiseContext, ManageRosterListView.eScreenMode.Select);
			case ContextUid.eManageRosterlistNewFranchiseModeContext:
				return new ManageRosterListContext(AsyncTaskMgr, UILayerName, UIScreenID.eManageRosterList, ContextUid.eNewFranchiseContext, ManageRosterListView.eScreenMode.Select);
			case ContextUid.eManageRosterListPostSeasonRosterSelectContext:
				return new ManageRosterListContext(AsyncTaskMgr, UILayerName, UIScreenID.eManageRosterList, ContextUid.eStandAlonePostSeasonModeContext, ManageRosterListView.eScreenMode.Select);
			case ContextUid.eManageRosterListLoadDeleteContext:
				return new ManageRosterListContext(AsyncTaskMgr, UILayerName, UIScreenID.eManageRosterList, ContextUid.eManageGlobalRostersContext, ManageRosterListView.eScreenMode.LoadDelete);
			case ContextUid.ePostGameStatsContext:
				return new PostGameStatsContext(AsyncTaskMgr, UILayerName, UIScreenID.ePostGameStats);
			case ContextUid.eRankedModifyLineupContext:
				return new ModifyLineupContext(AsyncTaskMgr, UILayerName, UIScreenID.eModifyLineup, ContextUid.eRankedModeContext);
			case ContextUid.eFriendlyModifyLineupContext:
				return new ModifyLineupContext(AsyncTaskMgr, UILayerName, UIScreenID.eModifyLineup, ContextUid.eFriendlyModeContext);
			case ContextUid.eRankedChoosePitcherContext:
				return new ChoosePitcherContext(AsyncTaskMgr, UILayerName, UIScreenID.eChoosePitcher, ContextUid.eRankedModeContext);
			case ContextUid.eFriendlyChoosePitcherContext:
				return new ChoosePitcherContext(AsyncTaskMgr, UILayerName, UIScreenID.eChoosePitcher, ContextUid.eFriendlyModeContext);
			// Any uid without a case, including eNoContext and the members marked not used,
			// returns null.
			default:
				return null;
			}
		}
	}
}
