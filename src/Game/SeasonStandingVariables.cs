/*
 * Holds editor-assigned references for the season standings screen: titles, league and division
 * labels, per-team label groups, per-column stat label arrays, shoulder prompts, a swipe monitor
 * and an animator. It exposes them through read-only properties. Animation events call
 * OnAnimationCallback with an integer id, which is cast to eAnimationList and raised through
 * OnAnimationFinished for listeners. ChangeLeague plays a select sound and dispatches a
 * change-league event to the standing view instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Game
{
    public class SeasonStandingVariables : MonoBehaviour
    {
        [SerializeField]
        private UILabel _screenTitle = null;
        [SerializeField]
        private UILabel _leagueName = null;
        [SerializeField]
        private UITexture _leagueBackground = null;
        [SerializeField]
        private UILabel _eastDivisionName = null;
        [SerializeField]
        private UILabel _westDivisionName = null;
        [SerializeField]
        private UILabel _centralDivisionName = null;
        [SerializeField]
        private List<SeasonStandingView.DivisionLabels> _teamLabels = null;
        [SerializeField]
        private GameObject _ltPrompt = null;
        [SerializeField]
        private GameObject _rtPrompt = null;
        [SerializeField]
        private UISwipeMonitor _leagueSwipeMonitor = null;
        /// <summary>
        /// Each stat column is its own label array.
        /// </summary>
        [SerializeField]
        private UILabel[] _wins = null;
        [SerializeField]
        private UILabel[] _losses = null;
        [SerializeField]
        private UILabel[] _pct = null;
        [SerializeField]
        private UILabel[] _gB = null;
        [SerializeField]
        private UILabel[] _wCGB = null;
        [SerializeField]
        private UILabel[] _l10 = null;
        [SerializeField]
        private UILabel[] _strk = null;
        [SerializeField]
        private UILabel[] _home = null;
        [SerializeField]
        private UILabel[] _road = null;

        [SerializeField]
        private Animator _animationController = null;

        /// <summary>
        /// Values must line up with the integer ids sent by animation events, because
        /// OnAnimationCallback casts the id directly: 0 is Idle, 1 is Intro, 2 is Outro.
        /// </summary>
        public enum eAnimationList
        {
            Idle,
            Intro,
            Outro,
        }

        /// <summary>
        /// Starting with an empty handler means raising the event with no subscribers does not
        /// throw a NullReferenceException.
        /// </summary>
        public event Action<eAnimationList> OnAnimationFinished = (a => { });

        public UILabel ScreenTitle
        {
            get { return _screenTitle; }
        }

        public UILabel LeagueName
        {
            get { return _leagueName; }
        }

        public UITexture LeagueBackground
        {
            get { return _leagueBackground; }
        }

        public UILabel EastDivisionName
        {
            get { return _eastDivisionName; }
        }

        public UILabel WestDivisionName
        {
            get { return _westDivisionName; }
        }

        public UILabel CentralDivisionName
        {
            get { return _centralDivisionName; }
        }

        public List<SeasonStandingView.DivisionLabels> TeamInfoLabels
        {
            get { return _teamLabels; }
        }

        public GameObject LtPrompt
        {
            get { return _ltPrompt; }
        }

        public GameObject RtPrompt
        {
            get { return _rtPrompt; }
        }

        public UISwipeMonitor LeagueSwipeMonitor
        {
            get { return _leagueSwipeMonitor; }
        }

        public UILabel[] Wins
        {
            get { return _wins; }
        }

        public UILabel[] Losses
        {
            get { return _losses; }
        }

        public UILabel[] Pct
        {
            get { return _pct; }
        }

        public UILabel[] GB
        {
            get { return _gB; }
        }

        public UILabel[] WCGB
        {
            get { return _wCGB; }
        }

        public UILabel[] L10
        {
            get { return _l10; }
        }

        public UILabel[] Strk
        {
            get { return _strk; }
        }

        public UILabel[] Home
        {
            get { return _home; }
        }

        public UILabel[] Road
        {
            get { return _road; }
        }

        public Animator AnimationController
        {
            get { return _animationController; }
        }

        //Animation Callback
        public void OnAnimationCallback(int animationId)
        {
            // The cast does not check the id: a value outside 0 to 2 is passed on as an unnamed
            // enum value.
            OnAnimationFinished((eAnimationList)animationId);
        }

        private void Awake()
        {
            
        }

        public void ChangeLeague()
        {
            UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eIncrease);
            // The event is dispatched with a null device, so it is not tied to any particular
            // controller.
            UIScreenFactory.SeasonStandingViewInstance.DispatchEvent(UIEventID.eChangeLeague, null);
        }
    }
}
