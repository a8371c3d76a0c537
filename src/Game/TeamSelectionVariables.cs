/*
 * Holds inspector-assigned references to the team selection screen's widgets and exposes them
 * through read-only properties, so screen code reads them without searching the hierarchy.
 * Per-side arrays are sized by eTeamSelectSide.Count and read with the side cast to int. The team
 * panels are also offered as a dictionary keyed by side, built on first read. Animation clips call
 * back through OnAnimationCallback, which turns the clip's number into an eAnimationList value and
 * raises OnAnimationFinished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The widgets of the team selection: per side (left, right) the team list, the uniform list,
    /// the glyphs and the team panel; the shared labels and the screen's animators.
    /// </summary>
    public class TeamSelectionVariables : MonoBehaviour
    {
        /// <summary>
        /// Index into AnimationControllers; the array holds one animator, so Main (0) is its only
        /// valid slot.
        /// </summary>
        public enum eAnimationControllers
        {
            Main = 0
        }

        /// <summary>
        /// Values of the animators' "Transition" parameter.
        /// </summary>
        public enum eAnimationList
        {
            /// <summary>
            /// Numbers also arrive from the clips through OnAnimationCallback and are cast back to
            /// this enum, so a changed value must still match what the clips send and what the
            /// animator expects.
            /// </summary>
            Initial = 0,
            Intro = 1,
            Outro = 2,
            Unfocus = 3
        }

        /// <summary>
        /// The team panel of one side.
        /// </summary>
        [Serializable]
        public class TeamPanel
        {
            public GameObject RootOfThisTeamPanel;
            public UITexture BackgroundTexture;
            public GameObject AnimatedVerticalBarContainer;
        }

        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check even with no subscriber.
        /// </summary>
        public event Action<eAnimationList> OnAnimationFinished = delegate { };

        /// <summary>
        /// Public and so serialized by Unity without the attribute, unlike the fields below.
        /// </summary>
        public UILabel title;

        /// <summary>
        /// Null until set in the inspector; each is read through the matching property below.
        /// </summary>
        [SerializeField]
        private UILabel _gameLength = null;
        [SerializeField]
        private UILabel _rosterSize = null;
        [SerializeField]
        private UILabel _player1GamerTag = null;
        [SerializeField]
        private UILabel _player2GamerTag = null;
        [SerializeField]
        private UISprite _player1Indicator = null;
        [SerializeField]
        private UILabel _leftTeamName = null;
        [SerializeField]
        private UILabel _leftTeamLoc = null;
        [SerializeField]
        private UILabel _rightTeamName = null;
        [SerializeField]
        private UILabel _rightTeamLoc = null;
        [SerializeField]
        private GameObject _leftTeamPanel = null;
        [SerializeField]
        private GameObject _rightTeamPanel = null;
        [SerializeField]
        private GameObject _leftUniformSelect = null;
        [SerializeField]
        private GameObject _rightUniformSelect = null;
        [SerializeField]
        private GameObject _vsLogoWithLensFlare = null;
        [SerializeField]
        private TeamSelectGlyphContext _leftGlyphContext = null;
        [SerializeField]
        private TeamSelectGlyphContext _rightGlyphContext = null;
        [SerializeField]
        private MultiplayerStatusDisplay _mpStatusDisplay = null;
        /// <summary>
        /// The entry copied for every team of a list.
        /// </summary>
        [SerializeField]
        private TeamSelectRenderer _teamSelectionRenderer = null;
        /// <summary>
        /// The entry copied for every uniform of a list.
        /// </summary>
        [SerializeField]
        private UniformSelectRenderer _uniformSelectionRenderer = null;
        /// <summary>
        /// Indexed by eTeamSelectSide.
        /// </summary>
        [SerializeField]
        private UIScrollView[] _sideScrollViews = new UIScrollView[(int)eTeamSelectSide.Count];
        /// <summary>
        /// Uniform lists per side, indexed by eTeamSelectSide like the team lists above.
        /// </summary>
        [SerializeField]
        private UIScrollView[] _sideUniScrollViews = new UIScrollView[(int)eTeamSelectSide.Count];
        [SerializeField]
        private UISwipeMonitor[] _sideSwipeMonitors = new UISwipeMonitor[(int)eTeamSelectSide.Count];
        [SerializeField]
        private GameObject[] _sidePressZones = new GameObject[(int)eTeamSelectSide.Count];
        [SerializeField]
        private UIButton[] _sideUniformSelectButtons = new UIButton[(int)eTeamSelectSide.Count];
        /// <summary>
        /// Two entries, Left and Right, read by casting the side to int; TeamPanelVariables wraps
        /// them.
        /// </summary>
        [SerializeField]
        private TeamPanel[] _teamPanels = { new TeamPanel(), new TeamPanel() };
        /// <summary>
        /// The left, right and centre logo lights.
        /// </summary>
        [SerializeField]
        private Animation[] _logoLightAnimations = new Animation[3];
        /// <summary>
        /// Sized for the one eAnimationControllers value, Main.
        /// </summary>
        [SerializeField]
        private Animator[] _animationControllers = new Animator[1];

        /// <summary>
        /// Cache behind TeamPanelVariables; null until that property is first read.
        /// </summary>
        private Dictionary<eTeamSelectSide, TeamPanel> _teamPanelVariables;

        public UILabel GameLength { get { return _gameLength; } }
        public UILabel RosterSize { get { return _rosterSize; } }
        public UILabel Player1GamerTag { get { return _player1GamerTag; } }
        public UILabel Player2GamerTag { get { return _player2GamerTag; } }
        public UISprite Player1Indicator { get { return _player1Indicator; } }
        public UILabel LeftTeamName { get { return _leftTeamName; } }
        public UILabel LeftTeamLoc { get { return _leftTeamLoc; } }
        public UILabel RightTeamName { get { return _rightTeamName; } }
        public UILabel RightTeamLoc { get { return _rightTeamLoc; } }
        public GameObject LeftTeamPanel { get { return _leftTeamPanel; } }
        public GameObject RightTeamPanel { get { return _rightTeamPanel; } }
        public GameObject LeftUniformSelect { get { return _leftUniformSelect; } }
        public GameObject RightUniformSelect { get { return _rightUniformSelect; } }
        public GameObject VsLogoWithLensFlare { get { return _vsLogoWithLensFlare; } }
        public TeamSelectGlyphContext LeftGlyphContext { get { return _leftGlyphContext; } }
        public TeamSelectGlyphContext RightGlyphContext { get { return _rightGlyphContext; } }
        public MultiplayerStatusDisplay MPStatusDisplay { get { return _mpStatusDisplay; } }
        /// <summary>
        /// Hands out the renderer's GameObject rather than the component, so the renderer must be
        /// assigned before this is read.
        /// </summary>
        public GameObject TeamSelectionRenderer { get { return _teamSelectionRenderer.gameObject; } }
        public GameObject UniformSelectionRenderer { get { return _uniformSelectionRenderer.gameObject; } }
        /// <summary>
        /// Each array property returns its field itself, not a copy, so callers get the same arrays
        /// and may change their entries.
        /// </summary>
        public UIScrollView[] SideScrollViews { get { return _sideScrollViews; } }
        public UIScrollView[] SideUniScrollViews { get { return _sideUniScrollViews; } }
        public UISwipeMonitor[] SideSwipeMonitors { get { return _sideSwipeMonitors; } }
        public GameObject[] SidePressZones { get { return _sidePressZones; } }
        public UIButton[] SideUniformSelectButtons { get { return _sideUniformSelectButtons; } }
        public Animation[] LogoLightAnimations { get { return _logoLightAnimations; } }
        public Animator[] AnimationControllers { get { return _animationControllers; } }

        /// <summary>
        /// The team panel of each side.
        /// </summary>
        public Dictionary<eTeamSelectSide, TeamPanel> TeamPanelVariables
        {
            get
            {
                // Built once on first read; the dictionary keeps the TeamPanel objects, so
                // replacing an entry of _teamPanels afterwards does not show here, though edits to
                // a panel's fields do.
                if (_teamPanelVariables == null)
                {
                    _teamPanelVariables = new Dictionary<eTeamSelectSide, TeamPanel>
                    {
                        { eTeamSelectSide.Left, _teamPanels[(int)eTeamSelectSide.Left] },
                        { eTeamSelectSide.Right, _teamPanels[(int)eTeamSelectSide.Right] }
                    };
                }
                return _teamPanelVariables;
            }
        }

        /// <summary>
        /// Called by the animation clips when they end.
        /// </summary>
        public void OnAnimationCallback(int animationId)
        {
            // The int is cast without a check; a number outside 0 to 3 passes through as an
            // unnamed eAnimationList value.
            OnAnimationFinished((eAnimationList)animationId);
        }
    }
}
