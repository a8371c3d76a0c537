/*
 * Holds the player stats screen's widgets, assigned in the Inspector, and exposes them through
 * properties to the code that fills the screen. Current team, selected player rank and scroll view
 * also have setters, so this component doubles as state storage shared by whoever drives the
 * screen. On Awake it instantiates the info card overlay under an offset object and hides it.
 * Animation events call OnAnimationCallback with an integer, which is forwarded as an
 * eAnimationList through OnAnimationFinished.
 */
using GameFramework;
using System;
using UnityEngine;

namespace Game
{
    public class PlayerStatsVariables : MonoBehaviour
    {
        /// <summary>
        /// Animation events send these as integers: Idle 0, Intro 1, Outro 2. Here Intro is 1,
        /// unlike the pause menu, where it is 0.
        /// </summary>
        public enum eAnimationList
        {
            Idle,
            Intro,
            Outro
        }

        [SerializeField]
        private UILabel _screenTitle;

        [SerializeField]
        private GameObject _menuContainer;

        /// <summary>
        /// One background per sortable stat column, sized by PlayerStatsView.eSortingStat.Count.
        /// Serialized prefab data can replace this default array and its length.
        /// </summary>
        [SerializeField]
        private UISprite[] _columnBackgrounds = new UISprite[(int)PlayerStatsView.eSortingStat.Count];

        [SerializeField]
        private GameObject _yearToggleGroup;

        [SerializeField]
        private UILabel _currentTeamTitle;

        [SerializeField]
        private UILabel _currentYearTitle;

        /// <summary>
        /// Trigger and bumper prompt objects, kept separately so each one can be shown or hidden.
        /// </summary>
        [SerializeField]
        private GameObject _ltPrompt;

        [SerializeField]
        private GameObject _rtPrompt;

        [SerializeField]
        private GameObject _lbPrompt;

        [SerializeField]
        private GameObject _rbPrompt;

        /// <summary>
        /// Separate swipe monitors for changing team and changing year.
        /// </summary>
        [SerializeField]
        private UISwipeMonitor _teamSwipeMonitor;

        [SerializeField]
        private UISwipeMonitor _yearSwipeMonitor;

        /// <summary>
        /// Fifteen column title labels, one field each, exposed through matching properties.
        /// </summary>
        [SerializeField]
        private UILabel _stat1Title;

        [SerializeField]
        private UILabel _stat2Title;

        [SerializeField]
        private UILabel _stat3Title;

        [SerializeField]
        private UILabel _stat4Title;

        [SerializeField]
        private UILabel _stat5Title;

        [SerializeField]
        private UILabel _stat6Title;

        [SerializeField]
        private UILabel _stat7Title;

        [SerializeField]
        private UILabel _stat8Title;

        [SerializeField]
        private UILabel _stat9Title;

        [SerializeField]
        private UILabel _stat10Title;

        [SerializeField]
        private UILabel _stat11Title;

        [SerializeField]
        private UILabel _stat12Title;

        [SerializeField]
        private UILabel _stat13Title;

        [SerializeField]
        private UILabel _stat14Title;

        [SerializeField]
        private UILabel _stat15Title;

        /// <summary>
        /// Scrollbar widgets exposed separately so their sprites can be styled apart from the bar.
        /// </summary>
        [SerializeField]
        private UIScrollBar _scrollbar;

        [SerializeField]
        private UISprite _scrollbarForeground;

        [SerializeField]
        private UISprite _scrollbarUpArrow;

        [SerializeField]
        private UISprite _scrollbarDownArrow;

        [SerializeField]
        private GameObject _rendererPrefab;

        /// <summary>
        /// Five stat bars, each paired with its own label.
        /// </summary>
        [SerializeField]
        private RbiStatBar _barStat1;

        [SerializeField]
        private UILabel _barStatLabel1;

        [SerializeField]
        private RbiStatBar _barStat2;

        [SerializeField]
        private UILabel _barStatLabel2;

        [SerializeField]
        private RbiStatBar _barStat3;

        [SerializeField]
        private UILabel _barStatLabel3;

        [SerializeField]
        private RbiStatBar _barStat4;

        [SerializeField]
        private UILabel _barStatLabel4;

        [SerializeField]
        private RbiStatBar _barStat5;

        [SerializeField]
        private UILabel _barStatLabel5;

        /// <summary>
        /// Serialized so the value shows in the Inspector, and writable through CurrentTeam at
        /// runtime.
        /// </summary>
        [SerializeField]
        private int _currentTeam;

        [SerializeField]
        private GameObject _scrollView;

        /// <summary>
        /// Writable through SelectedPlayerRank. Only a plain int is stored, with no range check
        /// here.
        /// </summary>
        [SerializeField]
        private int _selectedPlayerRank;

        [SerializeField]
        private GameObject _infoCardOffset;

        [SerializeField]
        private Animator _animationController;

        [SerializeField]
        private GameObject _infoCardsPrefabTemplate;

        /// <summary>
        /// Not serialized. It is created in Awake from _infoCardsPrefabTemplate.
        /// </summary>
        private InfoCardsOverlay _infoCardsOverlay;

        /// <summary>
        /// An empty default delegate makes raising the event safe with no subscribers.
        /// </summary>
        public event Action<eAnimationList> OnAnimationFinished = delegate { };

        public UILabel ScreenTitle { get { return _screenTitle; } }

        public UISprite[] ColumnBackgrounds { get { return _columnBackgrounds; } }

        public GameObject MenuContainer { get { return _menuContainer; } }

        public GameObject YearToggleGroup { get { return _yearToggleGroup; } }

        public UILabel CurrentTeamTitle { get { return _currentTeamTitle; } }

        public UILabel CurrentYearTitle { get { return _currentYearTitle; } }

        public GameObject LtPrompt { get { return _ltPrompt; } }

        public GameObject RtPrompt { get { return _rtPrompt; } }

        public GameObject LbPrompt { get { return _lbPrompt; } }

        public GameObject RbPrompt { get { return _rbPrompt; } }

        public UISwipeMonitor TeamSwipeMonitor { get { return _teamSwipeMonitor; } }

        public UISwipeMonitor YearSwipeMonitor { get { return _yearSwipeMonitor; } }

        public UILabel Stat1Title { get { return _stat1Title; } }

        public UILabel Stat2Title { get { return _stat2Title; } }

        public UILabel Stat3Title { get { return _stat3Title; } }

        public UILabel Stat4Title { get { return _stat4Title; } }

        public UILabel Stat5Title { get { return _stat5Title; } }

        public UILabel Stat6Title { get { return _stat6Title; } }

        public UILabel Stat7Title { get { return _stat7Title; } }

        public UILabel Stat8Title { get { return _stat8Title; } }

        public UILabel Stat9Title { get { return _stat9Title; } }

        public UILabel Stat10Title { get { return _stat10Title; } }

        public UILabel Stat11Title { get { return _stat11Title; } }

        public UILabel Stat12Title { get { return _stat12Title; } }

        public UILabel Stat13Title { get { return _stat13Title; } }

        public UILabel Stat14Title { get { return _stat14Title; } }

        public UILabel Stat15Title { get { return _stat15Title; } }

        public UIScrollBar Scrollbar { get { return _scrollbar; } }

        public UISprite ScrollbarForeground { get { return _scrollbarForeground; } }

        public UISprite ScrollbarUpArrow { get { return _scrollbarUpArrow; } }

        public UISprite ScrollbarDownArrow { get { return _scrollbarDownArrow; } }

        public GameObject RendererPrefab { get { return _rendererPrefab; } }

        public RbiStatBar BarStat1 { get { return _barStat1; } }

        public UILabel BarStatLabel1 { get { return _barStatLabel1; } }

        public RbiStatBar BarStat2 { get { return _barStat2; } }

        public UILabel BarStatLabel2 { get { return _barStatLabel2; } }

        public RbiStatBar BarStat3 { get { return _barStat3; } }

        public UILabel BarStatLabel3 { get { return _barStatLabel3; } }

        public RbiStatBar BarStat4 { get { return _barStat4; } }

        public UILabel BarStatLabel4 { get { return _barStatLabel4; } }

        public RbiStatBar BarStat5 { get { return _barStat5; } }

        public UILabel BarStatLabel5 { get { return _barStatLabel5; } }

        public int CurrentTeam { get { return _currentTeam; } set { _currentTeam = value; } }

        public GameObject ScrollView { get { return _scrollView; } set { _scrollView = value; } }

        public int SelectedPlayerRank { get { return _selectedPlayerRank; } set { _selectedPlayerRank = value; } }

        public Animator AnimationController { get { return _animationController; } }
        /// <summary>
        /// The integer is cast without a range check and forwarded unchanged.
        /// </summary>
        public void OnAnimationCallback(int animationId)
        {
            this.OnAnimationFinished((eAnimationList)animationId);
        }

        private void Awake()
        {
            // NGUITools.AddChild instantiates the template as a child of the offset object. The
            // overlay is hidden right away, so it stays off until something enables it.
            GameObject infoCardsObj = NGUITools.AddChild(_infoCardOffset, _infoCardsPrefabTemplate);
            _infoCardsOverlay = infoCardsObj.GetComponent<InfoCardsOverlay>();
            _infoCardsOverlay.SetActive(false);
        }

        /// <summary>
        /// Null until Awake has run, because the overlay is only created there.
        /// </summary>
        public InfoCardsOverlay InfoCardsOverlay { get { return _infoCardsOverlay; } }
    }

}
