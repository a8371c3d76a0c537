/*
 * Holds the inspector-set references for the in-game HUD: scoreboard, score panel, event lines,
 * player panels, callouts, minimap, mobile control layouts and animators. Animation events call
 * OnAnimationCallback with an integer id, which is cast to eAnimationList and raised through
 * OnAnimationFinished for listeners. The nested FieldingLayoutConfiguration switches groups of
 * objects on and off. Awake caches the hash of the animator's hidden state in hiddenState.
 */
using UnityEngine;

namespace Game
{
    public class HUDVariables : MonoBehaviour
    {
        /// <summary>
        /// Consecutive values 0 to 9 in declaration order.
        /// </summary>
        public enum eAnimationControllerType
        {
            CurrentBatterPanel = 0,
            CurrentPitcherPanel,
            EventLine0,
            EventLine1,
            EventLine2,
            ScorePanel,
            BoxIcons,
            ScorePanelBottomRightText,
            CutsceneEventText,
            MidInningScoreboard
        }

        /// <summary>
        /// Ids come in blocks of ten: each block's first value is the In or Intro clip and the next
        /// is its Out, so PitcherPanelOut is 21 and BatterPanelSecondAtBat is 12. These numbers
        /// must match the ints sent to OnAnimationCallback, which casts them without checking.
        /// </summary>
        public enum eAnimationList
        {
            // Transition phases.
            Init = -1,

            BatterPanelIn = 10,
            BatterPanelOut,
            BatterPanelSecondAtBat,

            PitcherPanelIn = 20,
            PitcherPanelOut,

            EventLine0In = 30,
            EventLine0Out,

            EventLine1In = 40,
            EventLine1Out,

            EventLine2In = 50,
            EventLine2Out,

            ScorePanelIn = 60,
            ScorePanelOut,

            BoxIconsIn = 70,
            BoxIconsOut,

            ScorePanelBottomRightTextIn = 80,
            ScorePanelBottomRightTextOut,
            
            TopScorePanelIn = 90,
            TopScorePanelOut,

            MidInningScoreboardIntro = 100,
            MidInningScoreboardOutro = 101,

            EndOfGameScoreboardIntro = 200,
            EndOfGameScoreboardOutro = 201,

            Hidden = 999
        }

        /// <summary>
        /// Starts with an empty delegate, so it can be invoked with no subscribers without a null
        /// check.
        /// </summary>
        public event System.Action<eAnimationList> OnAnimationFinished = delegate { };

        public enum eScorePanelState
        {
            Default,
            StrikeOut,
            Bases
        }

        /// <summary>
        /// Serializable so the object arrays can be filled in the Unity inspector inside the layout
        /// arrays below.
        /// </summary>
        [System.Serializable]
        public class FieldingLayoutConfiguration
        {
            public GameObject[] GameObjectsToActivate;
            public GameObject[] GameObjectsToDeactivate;

            /// <summary>
            /// Deactivation runs first, so an object listed in both arrays ends up active.
            /// </summary>
            public void Activate()
            {
                foreach (GameObject go in GameObjectsToDeactivate)
                {
                    go.SetActive(false);
                }

                foreach (GameObject go in GameObjectsToActivate)
                {
                    go.SetActive(true);
                }
            }

            /// <summary>
            /// Only turns off this layout's own objects; the ones Activate switched off stay off.
            /// </summary>
            public void Deactivate()
            {
                foreach (GameObject go in GameObjectsToActivate)
                {
                    go.SetActive(false);
                }
            }
        }

        public UILabel BuildVersion;

        // Camera switch, fade bars.
        public GameObject LeftSideCamera;
        public GameObject RightSideCamera;

        // Scoreboard
        public GameObject ScoreBoard;
        public UISprite ScoreBoardAwayBG;
        public UISprite ScoreBoardHomeBG;
        public UITexture ScoreBoardAwayLogo;
        public UITexture ScoreBoardHomeLogo;
        public UILabel ScoreBoardAwayScore;
        public UILabel ScoreBoardHomeScore;
        public HUDScoreBoardRow ScoreBoardDataAway;
        public HUDScoreBoardRow ScoreBoardDataHome;
        /// <summary>
        /// The three-slot default is replaced by whatever array the inspector serializes.
        /// </summary>
        public BatterUpNext[] ScoreBoardUpNext = new BatterUpNext[3];
        public UILabel ScoreBoardInningNum;
        public UILabel ScoreBoardInningSup;
        public UISprite ScoreBoardInningDir;
        public UILabel[] ScoreBoardInnings;
        public GameObject BatterUpNextContainer;
        public GameObject PitcherPanelContainer;
        public PostGamePitcherPanel[] PitcherPanels;
        public GameObject VsLogo;
        public UISprite[] TeamRecordBackings;
        public UILabel[] TeamRecordLabels;

        // Score panel
        public GameObject ScorePanel;
        public GameObject ScorePanelKBox;
        public GameObject ScorePanelMLBBox;
        public GameObject ScorePanelMapBG;
        public GameObject ScorePanelFirstBaseDot;
        public GameObject ScorePanelSecondBaseDot;
        public GameObject ScorePanelThirdBaseDot;
        public HUDScorePanelTeam ScorePanelHomeTeam;
        public HUDScorePanelTeam ScorePanelAwayTeam;
        public UILabel ScorePanelPitchSpeed;
        public UILabel ScorePanelCountScore;
        public UILabel ScorePanelInningNum;
        public UILabel ScorePanelInningSup;
        public UISprite ScorePanelInningDir;
        public UISprite[] ScorePanelOutDots;

        // Event panel
        public GameObject[] EventPanels;
        public UILabel[] EventLabels;

        /// <summary>
        /// Private serialized fields like this one are exposed only through the read-only
        /// properties below.
        /// </summary>
        [SerializeField] private GameObject _onlineEventPanel;
        [SerializeField] private UILabel _onlineEventLabel;

        // CurrentPlayer panel
        public PlayerInfos BatterInfos;
        public PlayerInfos PitcherInfos;

        // Callout panel
        public PlayerCallout PitcherCallout;
        public PlayerCallout FirstBaseRunnerCallout;
        public PlayerCallout SecondBaseRunnerCallout;
        public PlayerCallout ThirdBaseRunnerCallout;

        // Offcam Player Indicators
        public UISprite OffCameraPlayerTracker;

        // Bottom black bars and event text overlay for cutscenes
        public UISprite CutsceneTopBlackBar;
        public UISprite CutsceneBottomBlackBar;

        public UILabel CutsceneEventText;
        public GameObject CutsceneEventTextGO;

        // Main HUD modes
        public GameObject HudStandardMode;
        public GameObject HudCutsceneMode;

        [SerializeField] private Animator _midInningScoreboardAnimator;
        [SerializeField] private Animator[] _animationController;

        // Pause Screen Buttons
        [SerializeField] private GameObject[] _pauseButtons;

        // Main minimap.
        public GameObject MiniMap;
        public Transform[] BaseLocations;
        public GameObject PrefabsContainer;
        public UIRunnerTracker RunnerTrackerPrefab;

        // Mobile controls
        public FieldingLayoutConfiguration[] BatterMobileController;
        public FieldingLayoutConfiguration[] PitcherMobileController;
        public FieldingLayoutConfiguration[] BatterMinimapMobileController;
        public FieldingLayoutConfiguration[] MobilePitcherMainLayoutForMinimapController;
        public FieldingLayoutConfiguration[] MobilePitcherFieldingLayoutForMinimapController;
        public FieldingLayoutConfiguration[] MobilePitcherShootLayoutForMinimapController;
        public FieldingLayoutConfiguration[] MobilePitcherAutomaticLayoutForMinimapController;

        public GameObject[] BatterMobileBuntControl;
        public UISprite[] MobileClassicBuntButton;
        public GameObject[] ThrowToCutoffButton;
        public GameObject[] ChangeFielderButton;

        [SerializeField] private Animator _mobileBatterInfoAnimatorOverride;
        [SerializeField] private Animator _mobilePitcherInfoAnimatorOverride;

        /// <summary>
        /// Expression-bodied getters return the serialized references without copying.
        /// </summary>
        public Animator MidInningScoreboardAnimator => _midInningScoreboardAnimator;
        public Animator[] AnimationController => _animationController;

        public Animator MobileBatterInfoAnimatorOverride => _mobileBatterInfoAnimatorOverride;
        public Animator MobilePitcherInfoAnimatorOverride => _mobilePitcherInfoAnimatorOverride;

        public GameObject OnlineEventPanel => _onlineEventPanel;
        public UILabel OnlineEventLabel => _onlineEventLabel;

        public GameObject[] PauseButtons => _pauseButtons;
        
        /// <summary>
        /// Animator.StringToHash of the full "Base Layer.Hidden" path, set in Awake, for comparison
        /// with animator state hashes; it stays 0 until Awake runs.
        /// </summary>
        public int hiddenState;

        /// <summary>
        /// Any int is cast to eAnimationList, so an id with no named member still reaches listeners
        /// as that raw value.
        /// </summary>
        public void OnAnimationCallback(int animationId)
        {
            OnAnimationFinished((eAnimationList)animationId);
        }

        private void Awake()
        {
            hiddenState = Animator.StringToHash("Base Layer.Hidden");
        }
    }
}
