/*
 * Holds the league leaders screen's scene references, assigned in the Unity inspector. These cover
 * titles, column backgrounds, trigger and bumper prompts, two swipe monitors, fifteen stat
 * headers, five stat bars with labels, scrollbar sprites and an animator. Most fields are exposed
 * through read-only properties; ScrollView and SelectedPlayerRank also have setters, and the two
 * info card fields are used only in Awake. Awake creates the info card overlay from a prefab under
 * a given parent and starts it hidden. OnAnimationCallback re-raises animation ids as
 * OnAnimationFinished events.
 */
using UnityEngine;

namespace Game
{
	public class LeagueLeadersVariables : MonoBehaviour
	{
        [SerializeField]
        UILabel _screenTitle;

        [SerializeField]
        GameObject _menuContainer;

        /// <summary>
        /// Defaults to one slot per LeagueLeadersView.eSortingStat member. When Unity loads the
        /// object, data serialized on it replaces this array.
        /// </summary>
        [SerializeField]
        UISprite[] _columnBackgrounds = new UISprite[(int)LeagueLeadersView.eSortingStat.Count];

        [SerializeField]
        UILabel _currentLeagueTitle;

        [SerializeField]
        UILabel _currentPositionTitle;

        [SerializeField]
        GameObject _ltPrompt;

        [SerializeField]
        GameObject _rtPrompt;

        [SerializeField]
        GameObject _lbPrompt;

        [SerializeField]
        GameObject _rbPrompt;

        [SerializeField]
        UISwipeMonitor _leagueSwipeMonitor;

        [SerializeField]
        UISwipeMonitor _positionSwipeMonitor;

        /// <summary>
        /// Stat headers are numbered 1 to 15 here, with no stat 0 header.
        /// </summary>
        [SerializeField]
        UILabel _stat1Title;

        [SerializeField]
        UILabel _stat2Title;

        [SerializeField]
        UILabel _stat3Title;

        [SerializeField]
        UILabel _stat4Title;

        [SerializeField]
        UILabel _stat5Title;

        [SerializeField]
        UILabel _stat6Title;

        [SerializeField]
        UILabel _stat7Title;

        [SerializeField]
        UILabel _stat8Title;

        [SerializeField]
        UILabel _stat9Title;

        [SerializeField]
        UILabel _stat10Title;

        [SerializeField]
        UILabel _stat11Title;

        [SerializeField]
        UILabel _stat12Title;

        [SerializeField]
        UILabel _stat13Title;

        [SerializeField]
        UILabel _stat14Title;

        [SerializeField]
        UILabel _stat15Title;

        [SerializeField]
        GameObject _rendererPrefab;

        /// <summary>
        /// Five bar-and-label pairs follow, numbered 1 to 5.
        /// </summary>
        [SerializeField]
        RbiStatBar _barStat1;

        [SerializeField]
        UILabel _barStatLabel1;

        [SerializeField]
        RbiStatBar _barStat2;

        [SerializeField]
        UILabel _barStatLabel2;

        [SerializeField]
        RbiStatBar _barStat3;

        [SerializeField]
        UILabel _barStatLabel3;

        [SerializeField]
        RbiStatBar _barStat4;

        [SerializeField]
        UILabel _barStatLabel4;

        [SerializeField]
        RbiStatBar _barStat5;

        [SerializeField]
        UILabel _barStatLabel5;

        [SerializeField]
        GameObject _scrollView;

        /// <summary>
        /// Serialized, and also writable at runtime through SelectedPlayerRank.
        /// </summary>
        [SerializeField]
        int _selectedPlayerRank;

        /// <summary>
        /// The scrollbar is kept as three separate sprites rather than a UIScrollBar component.
        /// </summary>
        [SerializeField]
        UISprite _scrollbarForeground;

        [SerializeField]
        UISprite _scrollbarUpArrow;

        [SerializeField]
        UISprite _scrollbarDownArrow;

        /// <summary>
        /// Parent under which Awake instantiates the info card prefab.
        /// </summary>
        [SerializeField]
        GameObject _infoCardOffset;

        /// <summary>
        /// A single animator, unlike the array indexed by controller type on the leaderboard
        /// screen.
        /// </summary>
        [SerializeField]
        Animator _animationController;

        [SerializeField]
        GameObject _infoCardsPrefabTemplate;

        /// <summary>
        /// Not serialized; it stays null until Awake runs.
        /// </summary>
        InfoCardsOverlay _infoCardsOverlay;

        /// <summary>
        /// Values match the integer ids passed to OnAnimationCallback, as the trailing comments
        /// number them.
        /// </summary>
        public enum eAnimationList
        {
            Idle,           // 0
            Intro,          // 1
            Outro,          // 2
        }

        /// <summary>
        /// Starts with an empty handler so raising the event never throws without subscribers.
        /// </summary>
        public event System.Action<eAnimationList> OnAnimationFinished = (a) => { };

        public UILabel ScreenTitle
        {
            get { return _screenTitle; }
        }

        public GameObject MenuContainer
        {
            get { return _menuContainer; }
        }

        public UISprite[] ColumnBackgrounds
        {
            get { return _columnBackgrounds; }
        }

        public UILabel CurrentLeagueTitle
        {
            get { return _currentLeagueTitle; }
        }

        public UILabel CurrentPositionTitle
        {
            get { return _currentPositionTitle; }
        }

        public GameObject LtPrompt
        {
            get { return _ltPrompt; }
        }

        public GameObject RtPrompt
        {
            get { return _rtPrompt; }
        }

        public GameObject LbPrompt
        {
            get { return _lbPrompt; }
        }

        public GameObject RbPrompt
        {
            get { return _rbPrompt; }
        }

        public UISwipeMonitor LeagueSwipeMonitor
        {
            get { return _leagueSwipeMonitor; }
        }

        public UISwipeMonitor PositionSwipeMonitor
        {
            get { return _positionSwipeMonitor; }
        }

        public UILabel Stat1Title
        {
            get { return _stat1Title; }
        }

        public UILabel Stat2Title
        {
            get { return _stat2Title; }
        }

        public UILabel Stat3Title
        {
            get { return _stat3Title; }
        }

        public UILabel Stat4Title
        {
            get { return _stat4Title; }
        }

        public UILabel Stat5Title
        {
            get { return _stat5Title; }
        }

        public UILabel Stat6Title
        {
            get { return _stat6Title; }
        }

        public UILabel Stat7Title
        {
            get { return _stat7Title; }
        }

        public UILabel Stat8Title
        {
            get { return _stat8Title; }
        }

        public UILabel Stat9Title
        {
            get { return _stat9Title; }
        }

        public UILabel Stat10Title
        {
            get { return _stat10Title; }
        }

        public UILabel Stat11Title
        {
            get { return _stat11Title; }
        }

        public UILabel Stat12Title
        {
            get { return _stat12Title; }
        }

        public UILabel Stat13Title
        {
            get { return _stat13Title; }
        }

        public UILabel Stat14Title
        {
            get { return _stat14Title; }
        }

        public UILabel Stat15Title
        {
            get { return _stat15Title; }
        }

        public GameObject RendererPrefab
        {
            get { return _rendererPrefab; }
        }

        public RbiStatBar BarStat1
        {
            get { return _barStat1; }
        }

        public UILabel BarStatLabel1
        {
            get { return _barStatLabel1; }
        }

        public RbiStatBar BarStat2
        {
            get { return _barStat2; }
        }

        public UILabel BarStatLabel2
        {
            get { return _barStatLabel2; }
        }

        public RbiStatBar BarStat3
        {
            get { return _barStat3; }
        }

        public UILabel BarStatLabel3
        {
            get { return _barStatLabel3; }
        }

        public RbiStatBar BarStat4
        {
            get { return _barStat4; }
        }

        public UILabel BarStatLabel4
        {
            get { return _barStatLabel4; }
        }

        public RbiStatBar BarStat5
        {
            get { return _barStat5; }
        }

        public UILabel BarStatLabel5
        {
            get { return _barStatLabel5; }
        }

        /// <summary>
        /// The setter lets other code replace the scroll view object after loading.
        /// </summary>
        public GameObject ScrollView
        {
            get { return _scrollView; }
            set { _scrollView = value; }
        }

        public UISprite ScrollbarForeground
        {
            get { return _scrollbarForeground; }
        }

        public UISprite ScrollbarUpArrow
        {
            get { return _scrollbarUpArrow; }
        }

        public UISprite ScrollbarDownArrow
        {
            get { return _scrollbarDownArrow; }
        }

        public int SelectedPlayerRank
        {
            get { return _selectedPlayerRank; }
            set { _selectedPlayerRank = value; }
        }

        public Animator AnimationController
        {
            get { return _animationController; }
        }

        /// <summary>
        /// Casts without a range check, so an id outside 0..2 reaches listeners as an unnamed enum
        /// value.
        /// </summary>
        public void OnAnimationCallback(int animationId)
        {
            OnAnimationFinished((eAnimationList)animationId);
        }

        void Awake()
        {
            // NGUITools.AddChild instantiates the template as a child of _infoCardOffset. If the
            // instance has no InfoCardsOverlay component, GetComponent returns null and the next
            // line throws.
            GameObject card = NGUITools.AddChild(_infoCardOffset, _infoCardsPrefabTemplate);
            _infoCardsOverlay = card.GetComponent<InfoCardsOverlay>();
            // Hidden through the overlay's own SetActive method.
            _infoCardsOverlay.SetActive(false);
        }

        /// <summary>
        /// Returns null if read before Awake has run.
        /// </summary>
        public InfoCardsOverlay InfoCardsOverlay
        {
            get { return _infoCardsOverlay; }
        }
	}
}
