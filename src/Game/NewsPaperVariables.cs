/*
 * Holds inspector-assigned references for a newspaper-style results screen: headline labels,
 * pictures, team rows, inning numbers and individual stat labels. Each is exposed through a
 * read-only property. Its only logic turns an animation callback's integer id into eAnimationList
 * and raises OnAnimationFinished. Because the properties return the stored list and arrays
 * themselves rather than copies, callers that change their elements change what this component
 * holds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class NewsPaperVariables: MonoBehaviour
    {
        [SerializeField]
        private UILabel _newsTitle;
        [SerializeField]
        private UILabel _newsSubTitle;
        [SerializeField]
        private UILabel _gameDate;
        [SerializeField]
        private UILabel _gameDuration;

        [SerializeField]
        private UISprite _rightPicture;
        [SerializeField]
        private GameObject _bottomPicture;
        /// <summary>
        /// The element type is nested in NewsPaperView. The list itself is shared with callers
        /// through TeamInformationRows.
        /// </summary>
        [SerializeField]
        private List<NewsPaperView.NewsPaperTeamRow> _teamInformationRows;
        /// <summary>
        /// The length comes from the inspector; nothing here checks it against a game's inning
        /// count.
        /// </summary>
        [SerializeField]
        private UILabel[] _inningNumbers;

        /// <summary>
        /// Holds several animators rather than one; callers pick an element from the returned
        /// array.
        /// </summary>
        [SerializeField]
        private Animator[] _animationController;
        [SerializeField]
        private UILabel _aB;
        [SerializeField]
        private UILabel _hits;
        /// <summary>
        /// A second hits label, kept separate from _hits and exposed as Hits2.
        /// </summary>
        [SerializeField]
        private UILabel _hits2;
        [SerializeField]
        private UILabel _doubles;
        [SerializeField]
        private UILabel _triples;
        [SerializeField]
        private UILabel _walks;
        [SerializeField]
        private UILabel _runs;
        [SerializeField]
        private UILabel _errors;
        [SerializeField]
        private UILabel _homeRuns;
        [SerializeField]
        private UILabel _strikeOuts;
        [SerializeField]
        private UILabel _stolenBases;
        [SerializeField]
        private UILabel _avg;
        [SerializeField]
        private UILabel _rbiDaily;
        [SerializeField]
        private UILabel _final;
        [SerializeField]
        private UILabel _statsPoweredBy;
        /// <summary>
        /// Exposed as LogoShader; this class never applies it itself.
        /// </summary>
        [SerializeField]
        private Shader _logoShader;

        public UILabel NewsTitle {
            get{ return _newsTitle; }
        }

        public UILabel NewsSubTitle {
            get{ return _newsSubTitle; }
        }

        public UILabel GameDate {
            get{ return _gameDate; }
        }
                                          
        public UILabel GameDuration {
            get{ return _gameDuration; }
        }        

        public UISprite RightPicture
        {
            get { return _rightPicture; }
        }

        public GameObject BottomPicture
        {
            get { return _bottomPicture; }
        }

        /// <summary>
        /// Returns the serialized list itself, so adding or removing rows through it changes this
        /// component's data.
        /// </summary>
        public List<NewsPaperView.NewsPaperTeamRow> TeamInformationRows
        {
            get { return _teamInformationRows; }
        }

        /// <summary>
        /// Returns the array itself, so writes to its elements reach this component's field.
        /// </summary>
        public UILabel[] InningNumbers
        {
            get { return _inningNumbers; }
        }

        /// <summary>
        /// Same sharing as InningNumbers: replacing an element of the returned array replaces it
        /// here too.
        /// </summary>
        public Animator[] AnimationController
        {
            get
            {
                return _animationController;
            }
        }

        public UILabel AB
        {
            get
            {
                return _aB;
            }
        }

        public UILabel Hits
        {
            get
            {
                return _hits;
            }
        }

        public UILabel Hits2
        {
            get
            {
                return _hits2;
            }
        }

        public UILabel Doubles
        {
            get
            {
                return _doubles;
            }
        }

        public UILabel Triples
        {
            get
            {
                return _triples;
            }
        }

        public UILabel Walks
        {
            get
            {
                return _walks;
            }
        }

        public UILabel Runs
        {
            get
            {
                return _runs;
            }
        }

        public UILabel Errors
        {
            get
            {
                return _errors;
            }
        }

        public UILabel HomeRuns
        {
            get
            {
                return _homeRuns;
            }
        }

        public UILabel StrikeOuts
        {
            get
            {
                return _strikeOuts;
            }
        }

        public UILabel StolenBases
        {
            get
            {
                return _stolenBases;
            }
        }

        public UILabel AVG
        {
            get
            {
                return _avg;
            }
        }

        public UILabel RBIDaily
        {
            get
            {
                return _rbiDaily;
            }
        }

        public UILabel Final
        {
            get
            {
                return _final;
            }
        }

        public UILabel StatsPoweredBy
        {
            get
            {
                return _statsPoweredBy;
            }
        }

        public Shader LogoShader
        {
            get
            {
                return _logoShader;
            }
        }

        /// <summary>
        /// Holds two values, 0 and 1; nothing in this class reads them.
        /// </summary>
        public enum eAnimationControllerType
        {
            FrontPanel,
            MobileGenericSection
        }

        /// <summary>
        /// The order differs from ModifyLineupVariables.eAnimationList: id 0 is Intro here but Idle
        /// there, so animation-event ids for this screen must follow this enum's order.
        /// </summary>
        public enum eAnimationList
        {
            Intro,
            Outro,
            Initial
        }

        /// <summary>
        /// The empty delegate lets OnAnimationCallback raise the event with no subscribers and
        /// without a null check.
        /// </summary>
        public event System.Action<eAnimationList> OnAnimationFinished = delegate {  };

        /// <summary>
        /// Casts the id without a range check. 0, 1 and 2 give Intro, Outro and Initial, while an
        /// id such as 3 still reaches listeners as an unnamed enum value.
        /// </summary>
        public void OnAnimationCallback (int animationId)
        {
            OnAnimationFinished ((eAnimationList)animationId);
        }

        void Awake ()
        {
        }
    }
}
