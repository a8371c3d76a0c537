/*
 * Holds the scene references for the manage rosters screen, set in the Unity inspector and exposed
 * read-only. It also links Unity callbacks to the screen view. Update forwards each frame to the
 * shared view instance, and animation events arrive through OnAnimationCallback and leave as
 * OnAnimationFinished. Awake creates the info cards overlay as a child of this object.
 */
using System;
using UnityEngine;

namespace Game
{
    public class ManageRostersVariables : MonoBehaviour
    {
        [SerializeField] private UILabel _screenTitle;
        [SerializeField] private UILabel _currentTeamTitle;

        [SerializeField] private GameObject _ltPrompt;
        [SerializeField] private GameObject _rtPrompt;
        [SerializeField] private GameObject _ltBGImage;
        [SerializeField] private GameObject _rtBGImage;

        [SerializeField] private GameObject _lineupList;
        [SerializeField] private GameObject _fullRosterListPanel;
        [SerializeField] private UISprite _benchListBacking;

        [SerializeField] private GameObject _lineupListContainer;
        [SerializeField] private GameObject _benchListContainer;
        [SerializeField] private GameObject _reservesListContainer;

        [SerializeField] private UILabel _lineupListTitle;
        [SerializeField] private GameObject _lbPrompt;
        [SerializeField] private GameObject _rbPrompt;
        [SerializeField] private UISwipeMonitor _teamSwipeMonitor;
        [SerializeField] private UISwipeMonitor _lineupSwipeMonitor;
        [SerializeField] private UILabel _benchListTitle;
        [SerializeField] private UILabel _reservesListTitle;
        
        [SerializeField] private ManageRosterStats _lineupHeader;
        [SerializeField] private ManageRosterStats _benchHeader;
        [SerializeField] private ManageRosterStats _reservesHeader;

        [SerializeField] private UIScrollBar _reservesScrollbar;
        [SerializeField] private UIScrollBar _benchScrollbar;

        [SerializeField] private GameObject _rendererPrefab;

        [SerializeField] private GameObject _leftPanel;
        [SerializeField] private GameObject _rightPanel;

        [SerializeField] private GameObject _leftColorLayer;
        [SerializeField] private GameObject _rightColorLayer;

        /// <summary>
        /// One button for each side (ManageRostersView.eMobileNav).
        /// </summary>
        [SerializeField] private UIButton[] _navRosterTypeButtons = new UIButton[(int)ManageRostersView.eMobileNav.Count];
        /// <summary>
        /// Sized the same way as the type buttons, one per eMobileNav entry; an array saved in the
        /// inspector replaces this default.
        /// </summary>
        [SerializeField] private UIButton[] _navRosterTeamButtons = new UIButton[(int)ManageRostersView.eMobileNav.Count];

        [SerializeField] private Animator _manageRostersAnimator;
        /// <summary>
        /// Template cloned in Awake; the clone's overlay is what InfoCardsOverlay returns.
        /// </summary>
        [SerializeField] private GameObject _infoCardsPrefabTemplate;

        /// <summary>
        /// Null until Awake has run.
        /// </summary>
        private InfoCardsOverlay _infoCardsOverlay;

        public UILabel ScreenTitle
        {
            get { return _screenTitle; }
        }

        public UILabel CurrentTeamTitle
        {
            get { return _currentTeamTitle; }
        }

        public GameObject LtPrompt
        {
            get { return _ltPrompt; }
        }

        public GameObject RtPrompt
        {
            get { return _rtPrompt; }
        }

        public GameObject LtBGImage
        {
            get { return _ltBGImage; }
        }
        public GameObject RtBGImage
        {
            get { return _rtBGImage; }
        }
        public GameObject LineupList
        {
            get { return _lineupList; }
        }

        public GameObject FullRosterListPanel
        {
            get { return _fullRosterListPanel; }
        }

        public UISprite BenchListBacking
        {
            get { return _benchListBacking; }
        }

        public GameObject LineupListContainer
        {
            get { return _lineupListContainer; }
        } 
        
        public GameObject BenchListContainer
        {
            get { return _benchListContainer; }
        }

        public GameObject ReservesListContainer
        {
            get { return _reservesListContainer; }
        }

        public UILabel LineupListTitle
        {
            get { return _lineupListTitle; }
        }

        public GameObject LbPrompt
        {
            get { return _lbPrompt; }
        }
        
        public GameObject RbPrompt
        {
            get { return _rbPrompt; }
        }

        public UISwipeMonitor TeamSwipeMonitor
        {
            get { return _teamSwipeMonitor; }
        }

        public UISwipeMonitor LineupSwipeMonitor
        {
            get { return _lineupSwipeMonitor; }
        }

        public UILabel BenchListTitle
        {
            get { return _benchListTitle; }
        }
        
        public UILabel ReservesListTitle
        {
            get { return _reservesListTitle; }
        }

        public ManageRosterStats LineupHeader
        {
            get { return _lineupHeader; }
        }

        public ManageRosterStats BenchHeader
        {
            get { return _benchHeader; }
        }
        
        public ManageRosterStats ReservesHeader
        {
            get { return _reservesHeader; }
        }

        public UIScrollBar ReservesScrollbar
        {
            get { return _reservesScrollbar; }
        }

        public UIScrollBar BenchScrollbar
        {
            get { return _benchScrollbar; }
        }

        public GameObject RendererPrefab
        {
            get { return _rendererPrefab; }
        }

        public GameObject LeftPanel
        {
            get { return _leftPanel; }
        }

        public GameObject RightPanel
        {
            get { return _rightPanel; }
        }

        public GameObject LeftColorLayer
        {
            get { return _leftColorLayer; }
        }

        public GameObject RightColorLayer
        {
            get { return _rightColorLayer; }
        }

        public UIButton[] NavRosterTypeButtons
        {
            get { return _navRosterTypeButtons; }
        }

        public UIButton[] NavRosterTeamButtons
        {
            get { return _navRosterTeamButtons; }
        }

        public Animator ManageRostersAnimator
        {
            get { return _manageRostersAnimator; }
        }

        /// <summary>
        /// Values are cast from animation event ids, so their order fixes the ids: Idle 0, Intro 1,
        /// RevealRightPlayer 2, Outro 3, HideRightPlayer 4.
        /// </summary>
        public enum eAnimationList
        {
            Idle,
            Intro,
            RevealRightPlayer,
            Outro,
            HideRightPlayer,
        };
        /// <summary>
        /// Starts with an empty delegate, so raising the event with no subscribers does not throw.
        /// </summary>
        public event Action<eAnimationList> OnAnimationFinished = delegate {};
        /// <summary>
        /// Called from animation events with an integer id. An id outside the enum range is cast
        /// anyway and passed on as an unnamed value.
        /// </summary>
        public void OnAnimationCallback(int animationId)
        {
            OnAnimationFinished((eAnimationList)animationId);
        }

        /// <summary>
        /// Runs the screen view's per-frame logic from this component's Unity Update, so the view
        /// only updates while this component is active.
        /// </summary>
        private void Update()
        {
            UIScreenFactory.ManageRostersViewInstance.Update();
        }

        private void Awake()
        {
            // NGUITools.AddChild instantiates the template under this object. The template needs
            // an InfoCardsOverlay component, or the cached reference stays null.
            GameObject infoCardsPrefab = NGUITools.AddChild(this.gameObject, _infoCardsPrefabTemplate);
            _infoCardsOverlay = infoCardsPrefab.GetComponent<InfoCardsOverlay>();
        }

        public InfoCardsOverlay InfoCardsOverlay
        {
            get { return _infoCardsOverlay; }
        }
    }
}
