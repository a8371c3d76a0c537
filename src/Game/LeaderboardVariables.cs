/*
 * Holds the leaderboard screen's scene references, assigned in the Unity inspector, and exposes
 * them to LeaderboardView through read-only properties. LeaderboardView.SetLeaderboardMenu fills
 * in ScrollList and LeaderBoardView at runtime. From then on, a scrollbar change selects a row and
 * updates the scroll count on that view. Animation ids arrive through OnAnimationCallback and are
 * re-raised as OnAnimationFinished, which LeaderboardView uses to finish its intro and outro.
 * Awake gives five stat column headers their localized text.
 */
using UnityEngine;

namespace Game
{
	public class LeaderboardVariables : MonoBehaviour
	{
        [SerializeField]
        UILabel _screenTitle;

        [SerializeField]
        GameObject _menuContainer;

        [SerializeField]
        UISprite[] _columnBackgrounds;

        [SerializeField]
        UILabel _currentBoardTitle;

        [SerializeField]
        GameObject _ltPrompt;

        [SerializeField]
        GameObject _rtPrompt;

        [SerializeField]
        UILabel _gamerTagTitle;

        [SerializeField]
        UILabel _stat0Title;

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
		UIScrollBar _scrollbar;

        [SerializeField]
        GameObject _rendererPrefab;

        /// <summary>
        /// Not serialized into the scene. It stays null until LeaderboardView.SetLeaderboardMenu
        /// assigns it, which is why OnScrollBarChangedEvent returns early while it is null.
        /// </summary>
        [HideInInspector]
        public UIScrollList<LeaderboardData> ScrollList;

        /// <summary>
        /// Indexed by (int)eAnimationControllerType, so FrontPanel (0) selects the first entry.
        /// LeaderboardView.PlayScreenAnimation skips playback when the array is null, too short, or
        /// the slot is empty.
        /// </summary>
        [SerializeField]
        Animator[] _animationController;
        public enum eAnimationControllerType
        {
            FrontPanel,
        }

        [SerializeField]
        LeaderboardRenderer _currentPlayerRenderer;

        /// <summary>
        /// LeaderboardView adds OnHeaderButtonSelect to each button's onItemPressed in Show and
        /// removes it in Hide.
        /// </summary>
        [SerializeField]
        public GameObject[] StatHeaderButtons;

        /// <summary>
        /// Assigned together with ScrollList in SetLeaderboardMenu, so both are set whenever
        /// OnScrollBarChangedEvent gets past its null check.
        /// </summary>
        public LeaderboardView LeaderBoardView;

        /// <summary>
        /// Starts with an empty handler so raising the event never throws when nobody has
        /// subscribed.
        /// </summary>
        public event System.Action<eAnimationList> OnAnimationFinished = (a) => { };
        public enum eAnimationList
        {
            Init,           // 0
            Intro,          // 1
            Outro,          // 2
        }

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

        public UILabel CurrentBoardTitle
        {
            get { return _currentBoardTitle; }
        }

        public GameObject LtPrompt
        {
            get { return _ltPrompt; }
        }

        public GameObject RtPrompt
        {
            get { return _rtPrompt; }
        }

        public UILabel GamerTagTitle
        {
            get { return _gamerTagTitle; }
        }

        public UILabel Stat0Title
        {
            get { return _stat0Title; }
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

        public UIScrollBar Scrollbar
        {
            get { return _scrollbar; }
        }

        public GameObject RendererPrefab
        {
            get { return _rendererPrefab; }
        }

        public Animator[] AnimationController
        {
            get { return _animationController; }
        }

        public LeaderboardRenderer CurrentPlayerRenderer
        {
            get { return _currentPlayerRenderer; }
        }

        /// <summary>
        /// Casts the raw id without a range check. LeaderboardView acts only on Intro and Outro, so
        /// Init (0) and any unnamed value are ignored there.
        /// </summary>
        public void OnAnimationCallback(int animationId)
        {
            OnAnimationFinished((eAnimationList)animationId);
        }

        public void OnScrollBarChangedEvent()
        {
            if (ScrollList == null)
            {
                return;
            }

            // Maps the 0..1 scrollbar value onto steps by truncation: with numberOfSteps 8, a
            // value of 0.5 gives index 4 and a value of 1.0 gives 8.
            int index = (int)(_scrollbar.value * _scrollbar.numberOfSteps);

            // Only the selection is clamped to numberOfSteps - 1 (8 becomes 7 in that example).
            // The scroll count below receives the unclamped index, and its setter writes a value
            // back to this same scrollbar.
            ScrollList.SetSelectedIndex(Mathf.Min(index, _scrollbar.numberOfSteps - 1));
            LeaderBoardView.ScrollCount = index;
        }

        /// <summary>
        /// Fills only these five headers, each with a localized string followed by an asterisk.
        /// ScreenTitle and GamerTagTitle are set by LeaderboardView.ResolveAssets.
        /// </summary>
        void Awake()
        {
            _stat1Title.text = UILocalization.kLeaderboardStatPct + "*";
            _stat11Title.text = UILocalization.kLeaderboardStatAvg + "*";
            _stat12Title.text = UILocalization.kLeaderboardStatSLG + "*";
            _stat13Title.text = UILocalization.kLeaderboardStatEra + "*";
            _stat15Title.text = UILocalization.kLeaderboardStatWHIP + "*";
        }
	}
}
