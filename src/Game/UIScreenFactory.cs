/*
 * Maps each UIScreenID to a prefab name, builds the view object for a requested screen around that
 * prefab and a destination GameObject, and keeps the latest view of each kind in a static
 * property. CreateScreenFromID first checks that the id is in the name table. It then calls
 * RetrievePrefab, which loads the two mobile-controls screens from the Resources folder and finds
 * every other prefab by tag in the PrefabCollection manager. A switch then constructs the matching
 * view type, stores it in that screen's property and returns it. DestroyScreenFromID is the
 * counterpart, and it only sets the matching property back to null. All of this state is static
 * and shared across the process, and the static constructor fills the table before any member can
 * use it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameFramework.debug;
namespace Game
{
	/// <summary>
	/// Stateless apart from its static members, so it is never instantiated; callers use the static
	/// create, destroy and property members directly.
	/// </summary>
	public class UIScreenFactory
    {
        /// <summary>
        /// The key set decides which ids CreateScreenFromID accepts, and the values are prefab
        /// names, not paths. Names may repeat: eInitialLoading, eLoading and eLoadingMenus all map
        /// to "LoadingPrefab", yet each id still gets its own view and property.
        /// </summary>
        private static Dictionary<UIScreenID, string> screenInfos;

        /// <summary>
        /// The runtime runs a static constructor once, before the first access to any static member
        /// of the class, so the table is complete before CreateScreenFromID or RetrievePrefab reads
        /// it.
        /// </summary>
        static UIScreenFactory()
        {
            // A collection initializer calls Add for each entry, and Add throws on a repeated key.
            // Each UIScreenID can therefore appear only once here, while the same prefab name may
            // serve several ids.
            screenInfos = new Dictionary<UIScreenID, string>() {
                { UIScreenID.eInitialLoading, "LoadingPrefab" },
                { UIScreenID.eStartMenu, "StartMenuPrefab" },
                { UIScreenID.eMainMenu, "MainMenuPrefab" },
                { UIScreenID.eLoading, "LoadingPrefab" },
                { UIScreenID.eTeamSelection, "TeamSelectionPrefab" },
                { UIScreenID.eHUD, "HUDPrefab" },
                { UIScreenID.eHomeRunSequence, "HomeRunSequencePrefab" },
                { UIScreenID.eMobileChooseControls, "MobileChooseControlsPrefab" },
                { UIScreenID.eLoadingMenus, "LoadingPrefab" },
                { UIScreenID.ePauseMenu, "PauseMenuPrefab" },
                { UIScreenID.eOptions, "OptionsPrefab" },
                { UIScreenID.ePlayerSubstitution, "PlayerSubstitutionPrefab" },
                { UIScreenID.eCalendar, "CalendarPrefab" },
                { UIScreenID.eSeasonStanding, "SeasonStandingPrefab" },
                { UIScreenID.eSeasonHub, "SeasonHubPrefab" },
                { UIScreenID.eLeaderboard, "LeaderboardPrefab" },
                { UIScreenID.eControls, "ControlsPrefab" },
                { UIScreenID.eMobileControlsChoice, "MobileControlsChoicePrefab" },
                { UIScreenID.eMobileControlsDetails,"MobileControlsDetailsPrefab" },
                { UIScreenID.eMobileTeamSelectionPart1, "MobileTeamSelectionPart1Prefab" },
                { UIScreenID.eMobileTeamSelectionPart2, "MobileTeamSelectionPart2Prefab" },
                { UIScreenID.eCredits, "CreditsPrefab" },
                { UIScreenID.eGenericPopup, "GenericPopupPrefab" },
                { UIScreenID.eTrc, "TrcPrefab" },
                { UIScreenID.eNewsPaper, "NewsPaperPrefab" },
                { UIScreenID.ePostSeason, "PostSeasonPrefab" },
                { UIScreenID.eXbla, "XblaMainMenuPrefab" },
                { UIScreenID.eLegalScreen, "LegalScreenPrefab" },
                { UIScreenID.eUpsellScreen, "UpSellPrefab" },
                { UIScreenID.eModifyLineup, "ModifyLineupPrefab" },
                { UIScreenID.ePlayerStats, "PlayerStatsPrefab" },
                { UIScreenID.eLeagueLeaders, "LeagueLeadersPrefab" },
                { UIScreenID.eChoosePitcher, "ChoosePitcherPrefab" },
                { UIScreenID.eManageRosters, "ManageRostersPrefab" },
                { UIScreenID.eGameOptions, "GameOptionsPrefab" },
                { UIScreenID.eFullSubstitutions, "FullSubstitutions" },
                { UIScreenID.eManageRosterList, "ManageRosterListPrefab" },
                { UIScreenID.eGameReady, "GameReadyPrefab" },
                { UIScreenID.ePostGameStats, "PostGameStatsPrefab"},
            };
        }

        /// <summary>
        /// Each property holds the view most recently created for one screen id. It is publicly
        /// readable, but only this class sets it: the create method replaces it and the destroy
        /// method sets it to null.
        /// </summary>
        public static StartMenuView StartMenuViewInstance { get; private set; }
        public static MainMenuView MainMenuViewInstance { get; private set; }
        /// <summary>
        /// Three separate LoadingView properties (initial, general and menus) keep the three
        /// loading screens apart even though all three are built from the same "LoadingPrefab".
        /// </summary>
        public static LoadingView InitialLoadingViewInstance { get; private set; }
        public static LoadingView LoadingViewInstance { get; private set; }
        public static LoadingView LoadingMenusViewInstance { get; private set; }
        public static TeamSelectionView TeamSelectionViewInstance { get; private set; }
        public static SeasonHubView SeasonHubViewInstance { get; private set; }
        public static PostSeasonView PostSeasonViewInstance { get; private set; }
        /// <summary>
        /// Named HUDMenuViewInstance, but it is the property set for the eHUD id.
        /// </summary>
        public static HUDView HUDMenuViewInstance { get; private set; }
        public static HomeRunSequenceView HomeRunSequenceViewInstance { get; private set; }
        public static PauseMenuView PauseMenuViewInstance { get; private set; }
        public static OptionsView OptionsViewInstance { get; private set; }
        public static PlayerSubstitutionView PlayerSubstitutionViewInstance { get; private set; }
        public static CalendarView CalendarViewInstance { get; private set; }
        public static SeasonStandingView SeasonStandingViewInstance { get; private set; }
        public static LeaderboardView LeaderboardViewInstance { get; private set; }
        public static ControlsView ControlsViewInstance { get; private set; }
        public static MobileControlChoiceView MobileControlChoiceViewInstance { get; private set; }
        public static MobileControlsDetailsView MobileControlsDetailsViewInstance { get; private set; }
        public static CreditsView CreditsViewInstance { get; private set; }
        /// <summary>
        /// Both GenericPopupViewInstance and TrcViewInstance are GenericPopupView, kept in separate
        /// properties so that the eGenericPopup and eTrc screens can exist at the same time.
        /// </summary>
        public static GenericPopupView GenericPopupViewInstance { get; private set; }
        public static GenericPopupView TrcViewInstance { get; private set; }
        public static NewsPaperView NewsPaperViewInstance { get; private set; }
        public static XblaMainMenuView XblaMainMenuViewInstance { get; private set; }
        /// <summary>
        /// Set for eMobileChooseControls, a different id from eMobileControlsChoice, which fills
        /// MobileControlChoiceViewInstance.
        /// </summary>
        public static MobileChooseControlsView MobileChooseControlsMenuViewInstance { get; private set; }
        public static MobileTeamSelectionPart1View MobileTeamSelectionPart1ViewInstance { get; private set; }
        public static MobileTeamSelectionPart2View MobileTeamSelectionPart2ViewInstance { get; private set; }
        public static LegalScreenView LegalScreenViewInstance { get; private set; }
        public static UpsellScreenView UpsellScreenViewInstance { get; private set; }
        public static ModifyLineupView ModifyLineupViewInstance { get; private set; }
        public static PlayerStatsView PlayerStatsViewInstance { get; private set; }
        public static LeagueLeadersView LeagueLeadersViewInstance { get; private set; }
        public static ChoosePitcherView ChoosePitcherViewInstance { get; private set; }
        public static ManageRostersView ManageRostersViewInstance { get; private set; }
        public static GameOptionsView GameOptionsViewInstance { get; private set; }
        public static FullSubstitutionsView FullSubstitutionsViewInstance { get; private set; }
        public static ManageRosterListView ManageRosterListViewInstance { get; private set; }
        public static GameReadyView GameReadyViewInstance { get; private set; }
        public static PostGameStatsView PostGameStatsViewInstance { get; private set; }
        /// <summary>
        /// Creates the screen from ID.
        /// </summary>
        /// <returns>The created screen.</returns>
        /// <param name="screenId">Screen identifier.</param>
        /// <param name="destObj">Destination object.</param>
        public static UIScreenView CreateScreenFromID(UIScreenID screenId, GameObject destObj)
        {
            // Ids missing from the table give null before any prefab lookup. Without this check,
            // the indexer in RetrievePrefab would throw KeyNotFoundException for them.
            if (!screenInfos.ContainsKey(screenId))
            {
                return null;
            }
            
            // retrieve the prefab for this screen
            UnityEngine.Object prefab = RetrievePrefab(screenId);
            
            // The prefab can be null here when no asset was found, and it is passed unchanged to
            // the view constructor. Every case also passes screenId itself, so each view knows
            // which id it was built for.
            switch(screenId)
            {
                // Each case builds a new view and overwrites its property, so a second create for
                // the same id drops the earlier reference from this class without doing anything
                // else to that view.
                case UIScreenID.eStartMenu:
                {
                    // Example: eStartMenu maps to "StartMenuPrefab", which is found by the tag
                    // "UIStartMenuPrefab". The result is wrapped in a StartMenuView that is stored
                    // and returned.
                    StartMenuViewInstance = new StartMenuView(screenId, prefab, destObj);
                    return StartMenuViewInstance;
                }
                case UIScreenID.eMainMenu:
                {
                    MainMenuViewInstance = new MainMenuView(screenId, prefab, destObj);
                    return MainMenuViewInstance;
                }
                // The three loading ids each build a LoadingView, but each is stored in its own
                // property, so creating one does not replace the others.
                case UIScreenID.eInitialLoading:
                {
                    InitialLoadingViewInstance = new LoadingView(screenId, prefab, destObj);
                    return InitialLoadingViewInstance;
                }
                case UIScreenID.eLoading:
                {
                    LoadingViewInstance = new LoadingView(screenId, prefab, destObj);
                    return LoadingViewInstance;
                }
                case UIScreenID.eLoadingMenus:
                {
                    LoadingMenusViewInstance = new LoadingView(screenId, prefab, destObj);
                    return LoadingMenusViewInstance;
                }
                case UIScreenID.eTeamSelection:
                {
                    TeamSelectionViewInstance = new TeamSelectionView(screenId, prefab, destObj);
                    return TeamSelectionViewInstance;
                }
                case UIScreenID.eHUD:
                {
                    HUDMenuViewInstance = new HUDView(screenId, prefab, destObj);
                    return HUDMenuViewInstance;
                }
                case UIScreenID.eHomeRunSequence:
                {
                    HomeRunSequenceViewInstance = new HomeRunSequenceView(screenId, prefab, destObj);
                    return HomeRunSequenceViewInstance;
                }
                case UIScreenID.eMobileChooseControls:
                {
                    MobileChooseControlsMenuViewInstance = new MobileChooseControlsView(screenId, prefab, destObj);
                    return MobileChooseControlsMenuViewInstance;
                }
                case UIScreenID.ePauseMenu:
                {
                    PauseMenuViewInstance = new PauseMenuView(screenId, prefab, destObj);
                    return PauseMenuViewInstance;
                }
                case UIScreenID.eOptions:
                {
                    OptionsViewInstance = new OptionsView(screenId, prefab, destObj);
                    return OptionsViewInstance;
                }
                case UIScreenID.ePlayerSubstitution:
                {
                    PlayerSubstitutionViewInstance = new PlayerSubstitutionView(screenId, prefab, destObj);
                    return PlayerSubstitutionViewInstance;
                }
                case UIScreenID.eCalendar:
                {
                    CalendarViewInstance = new CalendarView(screenId, prefab, destObj);
                    return CalendarViewInstance;
                }
                case UIScreenID.eSeasonStanding:
                {
                    SeasonStandingViewInstance = new SeasonStandingView(screenId, prefab, destObj);
                    return SeasonStandingViewInstance;
                }
                case UIScreenID.eSeasonHub:
                {
                    SeasonHubViewInstance = new SeasonHubView(screenId, prefab, destObj);
                    return SeasonHubViewInstance;
                }
                case UIScreenID.eLeaderboard:
                {
                    LeaderboardViewInstance = new LeaderboardView(screenId, prefab, destObj);
                    return LeaderboardViewInstance;
                }
                case UIScreenID.eControls:
                {
                    ControlsViewInstance = new ControlsView(screenId, prefab, destObj);
                    return ControlsViewInstance;
                }
                // These two ids are the only ones whose prefab came from Resources.Load rather
                // than the tag lookup. Apart from that, they are built the same way as the others.
                case UIScreenID.eMobileControlsChoice:
                {
                    MobileControlChoiceViewInstance = new MobileControlChoiceView(screenId, prefab, destObj);
                    return MobileControlChoiceViewInstance;
                }
                case UIScreenID.eMobileControlsDetails:
                {
                    MobileControlsDetailsViewInstance = new MobileControlsDetailsView(screenId, prefab, destObj);
                    return MobileControlsDetailsViewInstance;
                }
                case UIScreenID.eCredits:
                {
                    CreditsViewInstance = new CreditsView(screenId, prefab, destObj);
                    return CreditsViewInstance;
                }
                case UIScreenID.eGenericPopup:
                {
                    GenericPopupViewInstance = new GenericPopupView(screenId, prefab, destObj);
                    return GenericPopupViewInstance;
                }
                // eTrc uses the GenericPopupView class, but because screenId is eTrc its prefab is
                // "TrcPrefab", found by the tag "UITrcPrefab".
                case UIScreenID.eTrc:
                {
                    TrcViewInstance = new GenericPopupView(screenId, prefab, destObj);
                    return TrcViewInstance;
                }
                case UIScreenID.eLegalScreen:
                {
                    LegalScreenViewInstance = new LegalScreenView(screenId, prefab, destObj);
                    return LegalScreenViewInstance;
                }
                case UIScreenID.eNewsPaper:
                {
                    NewsPaperViewInstance = new NewsPaperView(screenId, prefab, destObj);
                    return NewsPaperViewInstance;
                }
                case UIScreenID.ePostSeason:
                {
                    PostSeasonViewInstance = new PostSeasonView(screenId, prefab, destObj);
                    return PostSeasonViewInstance;
                }
                case UIScreenID.eUpsellScreen:
                {
                    UpsellScreenViewInstance = new UpsellScreenView(screenId, prefab, destObj);
                    return UpsellScreenViewInstance;
                }
                // eXbla's prefab name is "XblaMainMenuPrefab", so its tag is
                // "UIXblaMainMenuPrefab".
                case UIScreenID.eXbla:
                {
                    XblaMainMenuViewInstance = new XblaMainMenuView(screenId, prefab, destObj);
                    return XblaMainMenuViewInstance;
                }
                case UIScreenID.eMobileTeamSelectionPart1:
                {
                    MobileTeamSelectionPart1ViewInstance = new MobileTeamSelectionPart1View(screenId, prefab, destObj);
                    return MobileTeamSelectionPart1ViewInstance;
                }
                case UIScreenID.eMobileTeamSelectionPart2:
                {
                    MobileTeamSelectionPart2ViewInstance = new MobileTeamSelectionPart2View(screenId, prefab, destObj);
                    return MobileTeamSelectionPart2ViewInstance;
                }
                case UIScreenID.eModifyLineup:
                {
                    ModifyLineupViewInstance = new ModifyLineupView(screenId, prefab, destObj);
                    return ModifyLineupViewInstance;
                }
                case UIScreenID.ePlayerStats:
                {
                    PlayerStatsViewInstance = new PlayerStatsView(screenId, prefab, destObj);
                    return PlayerStatsViewInstance;
                }
                case UIScreenID.eLeagueLeaders:
                {
                    LeagueLeadersViewInstance = new LeagueLeadersView(screenId, prefab, destObj);
                    return LeagueLeadersViewInstance;
                }
                case UIScreenID.eChoosePitcher:
                {
                    ChoosePitcherViewInstance = new ChoosePitcherView(screenId, prefab, destObj);
                    return ChoosePitcherViewInstance;
                }
                case UIScreenID.eManageRosters:
                {
                    ManageRostersViewInstance = new ManageRostersView(screenId, prefab, destObj);
                    return ManageRostersViewInstance;
                }
                case UIScreenID.eGameOptions:
                {
                    GameOptionsViewInstance = new GameOptionsView(screenId, prefab, destObj);
                    return GameOptionsViewInstance;
                }
                // The table maps eFullSubstitutions to "FullSubstitutions", so the tag searched is
                // "UIFullSubstitutions".
                case UIScreenID.eFullSubstitutions:
                {
                    FullSubstitutionsViewInstance = new FullSubstitutionsView(screenId, prefab, destObj);
                    return FullSubstitutionsViewInstance;
                }
                case UIScreenID.eManageRosterList:
                {
                    ManageRosterListViewInstance = new ManageRosterListView(screenId, prefab, destObj);
                    return ManageRosterListViewInstance;
                }
                case UIScreenID.ePostGameStats:
                {
                    PostGameStatsViewInstance = new PostGameStatsView(screenId, prefab, destObj);
                    return PostGameStatsViewInstance;
                } 
                case UIScreenID.eGameReady:
                {
                    GameReadyViewInstance = new GameReadyView(screenId, prefab, destObj);
                    return GameReadyViewInstance;
                }
            }
            // Every id in the table has a case above. This line is reached only if an id is added
            // to the table with no matching case, and in that event the prefab has already been
            // retrieved but no view is built.
            return null;
        }
        
        /// <summary>
        /// Sets the property for the given id back to null and does nothing else to the view or its
        /// GameObject. Unlike the create method, it does not consult the table, and any id without
        /// a case falls through to default and changes nothing.
        /// </summary>
        public static void DestroyScreenFromID(UIScreenID screenId)
        {
            switch (screenId)
            {
                // Calling this for an id whose view was never created is harmless: it assigns null
                // to a property that is already null.
                case UIScreenID.eStartMenu:
                {
                    StartMenuViewInstance = null;
                    break;                    
                }
                case UIScreenID.eMainMenu:
                {
                    MainMenuViewInstance = null;
                    break;                    
                }
                // Each loading id clears only its own property; destroying eLoading leaves
                // InitialLoadingViewInstance and LoadingMenusViewInstance untouched.
                case UIScreenID.eInitialLoading:
                {
                    InitialLoadingViewInstance = null;
                    break;                    
                }
                case UIScreenID.eLoading:
                {
                    LoadingViewInstance = null;
                    break;                    
                }
                case UIScreenID.eLoadingMenus:
                {
                    LoadingMenusViewInstance = null;
                    break;                    
                }
                case UIScreenID.eMobileChooseControls:
                {
                    MobileChooseControlsMenuViewInstance = null;
                    break;
                }
                case UIScreenID.eTeamSelection:
                {
                    TeamSelectionViewInstance = null;
                    break;                    
                }
                case UIScreenID.eHUD:
                {
                    HUDMenuViewInstance = null;
                    break;                    
                }
                case UIScreenID.eHomeRunSequence:
                {
                    HomeRunSequenceViewInstance = null;
                    break;                    
                }
                case UIScreenID.ePauseMenu:
                {
                    PauseMenuViewInstance = null;
                    break;                    
                }
                case UIScreenID.eOptions:
                {
                    OptionsViewInstance = null;
                    break;                    
                }
                case UIScreenID.ePlayerSubstitution:
                {
                    PlayerSubstitutionViewInstance = null;
                    break;                    
                }
                case UIScreenID.eCalendar:
                {
                    CalendarViewInstance = null;
                    break;                    
                }
                case UIScreenID.eSeasonStanding:
                {
                    SeasonStandingViewInstance = null;
                    break;                    
                }
                case UIScreenID.eSeasonHub:
                {
                    SeasonHubViewInstance = null;
                    break;                    
                }
                case UIScreenID.eLeaderboard:
                {
                    LeaderboardViewInstance = null;
                    break;                    
                }
                case UIScreenID.eControls:
                {
                    ControlsViewInstance = null;
                    break;                    
                }
                case UIScreenID.eMobileControlsChoice:
                {
                    MobileControlChoiceViewInstance = null;
                    break;                    
                }
                case UIScreenID.eMobileControlsDetails:
                {
                    MobileControlsDetailsViewInstance = null;
                    break;                    
                }
                case UIScreenID.eCredits:
                {
                    CreditsViewInstance = null;
                    break;                    
                }
                case UIScreenID.eGenericPopup:
                {
                    GenericPopupViewInstance = null;
                    break;                    
                }
                // Clears only TrcViewInstance. GenericPopupViewInstance, of the same type, has its
                // own case above.
                case UIScreenID.eTrc:
                {
                    TrcViewInstance = null;
                    break;
                }
                case UIScreenID.eLegalScreen:
                {
                    LegalScreenViewInstance = null;
                    break;
                }
                case UIScreenID.eNewsPaper:
                {
                    NewsPaperViewInstance = null;
                    break;
                }
                case UIScreenID.ePostSeason:
                {
                    PostSeasonViewInstance = null;
                    break;
                }
                case UIScreenID.eUpsellScreen:
                {
                    UpsellScreenViewInstance = null;
                    break;
                }
                case UIScreenID.eXbla:
                {
                    XblaMainMenuViewInstance = null;
                    break;
                }
                case UIScreenID.eMobileTeamSelectionPart1:
                {
                    MobileTeamSelectionPart1ViewInstance = null;
                    break;
                }
                case UIScreenID.eMobileTeamSelectionPart2:
                {
                    MobileTeamSelectionPart2ViewInstance = null;
                    break;
                }
                case UIScreenID.eModifyLineup:
                {
                    ModifyLineupViewInstance = null;
                    break;
                }
                case UIScreenID.ePlayerStats:
                {
                    PlayerStatsViewInstance = null;
                    break;
                }
                case UIScreenID.eLeagueLeaders:
                {
                    LeagueLeadersViewInstance = null;
                    break;
                }
                case UIScreenID.eChoosePitcher:
                {
                    ChoosePitcherViewInstance = null;
                    break;
                }
                case UIScreenID.eManageRosters:
                {
                    ManageRostersViewInstance = null;
                    break;
                }
                case UIScreenID.eGameOptions:
                {
                    GameOptionsViewInstance = null;
                    break;
                }
                case UIScreenID.eFullSubstitutions:
                {
                    FullSubstitutionsViewInstance = null;
                    break;
                }
                case UIScreenID.eManageRosterList:
                {
                    ManageRosterListViewInstance = null;
                    break;
                }
                case UIScreenID.eGameReady:
                {
                    GameReadyViewInstance = null;
                    break;
                }
                case UIScreenID.ePostGameStats:
                {
                    PostGameStatsViewInstance = null;
                    break;
                }
                // Ids with no case, such as values not listed here, fall through with no effect
                // and no error.
                default:
                    break;
            }
        }

        /// <summary>
        /// Retrieves the prefab.
        /// </summary>
        /// <returns>The prefab.</returns>
        /// <param name="screenId">Screen identifier.</param>
        private static UnityEngine.Object RetrievePrefab(UIScreenID screenId)
        {
            // Uses the indexer, which throws for an id not in the table. Within this class, it is
            // reached only from CreateScreenFromID, after its ContainsKey check.
            string prefabName = screenInfos[screenId];
            UnityEngine.Object obj = null;
            // The choice of loader depends on the id, not on the name, so two ids sharing a prefab
            // name could still be loaded differently.
            switch (screenId)
            {
                // the mobile controls choice/details menus are loaded from the Resources folder
                case UIScreenID.eMobileControlsChoice:
                case UIScreenID.eMobileControlsDetails:
                {
                    // Resources.Load returns null when no asset exists at the built path, and that
                    // null goes back to CreateScreenFromID as the prefab.
                    obj = LoadPrefab(prefabName);
                    break;
                }
                default:
                {
                    // Only this branch writes a log line, so loads of the two Resources-folder
                    // screens leave no entry from this method.
                    Log.UI("Retrieving prefab : " + prefabName);
                    obj = FindPrefab(prefabName);
                    break;
                }
            }
            return obj;
        }

        /// <summary>
        /// Simple load from Resources folder.
        /// </summary>
        /// <param name="prefabName">Prefab name.</param>
        private static UnityEngine.Object LoadPrefab(string prefabName)
        {
            // Plain concatenation with no separator added. For "MobileControlsChoicePrefab", the
            // path is UIConfig.uiPrefabPath followed directly by that name, so whatever separator
            // is needed must already be at the end of uiPrefabPath.
            return Resources.Load(UIConfig.uiPrefabPath + prefabName);
        }

        /// <summary>
        /// constructs the tag used to filter prefabs.
        /// </summary>
        /// <returns>The tag from prefab.</returns>
        /// <param name="prefabName">Prefab name.</param>
        private static string GetTagFromName(string prefabName)
        {
            // Prefixes "UI" to the name unchanged. For example, "HUDPrefab" gives "UIHUDPrefab"
            // and "LoadingPrefab" gives "UILoadingPrefab", so all three loading ids search for the
            // same tag.
            return "UI" + prefabName;
        }

        /// <summary>
        /// Finds the prefab.
        /// </summary>
        /// <returns>The prefab.</returns>
        /// <param name="prefabName">Prefab name.</param>
        private static UnityEngine.Object FindPrefab(string prefabName)
        {
            string prefabTag = GetTagFromName(prefabName);

            // Searches the PrefabCollection held by ManagerSingleton for prefabs carrying the
            // built tag. Which prefabs match, and in what order, is decided by that collection.
            var managerPrefabs = ManagerSingleton<PrefabCollection>.Instance.FindAllWithTag(prefabTag);
            UnityEngine.Object obj = null;
            // With no match, obj stays null and is returned. CreateScreenFromID still constructs
            // the view, handing it the null prefab.
            if (managerPrefabs.Count > 0)
            {
                // When several prefabs share the tag, the first in the returned list is used and
                // the rest are ignored, so the collection's order decides which one is used.
                obj = managerPrefabs[0];
            }
            return obj;
        }

    }// eo class
} // ns
