/*
 * Holds the shared configuration and live state of the ball game model, a singleton manager that
 * also declares itself an IStateSyncedObject. Its fields fall into four groups: tuning assets and
 * prefabs assigned in the Unity inspector, timing delays for resetting between plays, events that
 * other systems subscribe to, and per-game counters and flags. Every event and callback field
 * starts out holding an empty delegate, so raising one with no subscribers does nothing instead of
 * throwing. Because the class is partial, these fields are shared by every other part of
 * BallGameModel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.debug;

namespace Game
{
    public partial class BallGameModel : ManagerSingleton<BallGameModel>, IStateSyncedObject
    {
        /// <summary>
        /// Unsigned, so any run difference compared with it must not be negative: a negative int
        /// cast to uint wraps to a very large value.
        /// </summary>
        public const uint kMercyRuleNumberOfRunsAhead = 10;
        public const int kOutPerInningSide = 3;
        private const float kBladesAnimDelay = 2.0f;
        private const float _playEndTimer = 1f;
        /// <summary>
        /// A public field, so Unity serializes it, and a value saved in the inspector replaces the
        /// true set here.
        /// </summary>
        public bool _useOptimizations = true;
        [SerializeField]
        private BoxCollider _strikeZoneCollider;
        public BoxCollider StrikeZoneCollider { get { return _strikeZoneCollider; } }

        [SerializeField]
        private SharedNoDoubterCameraConstants _noDoubterCameraConstants;

        /// <summary>
        /// Width reads the collider's local z size and depth reads its local x size. Both are
        /// unscaled local sizes, so rotating or scaling the collider's transform changes the world
        /// extent without changing these values.
        /// </summary>
        public float StrikeZoneColliderWidth
        {
            get { return _strikeZoneCollider.size.z; }
        }

        public float StrikeZoneColliderDepth
        {
            get { return _strikeZoneCollider.size.x; }
        }

        private float _gameStartTime = -1;

        private float _gameEndTime = -1;

        private List<MonoBehaviour> objectsToDestroy = new List<MonoBehaviour>();

        [SerializeField]
        private eAiDifficulty _aiDifficulty = eAiDifficulty.Medium;
        public eAiDifficulty AIDifficulty { get { return _aiDifficulty; } }

        [SerializeField]
        private DifficultyConstants _difficultyConstants;
        /// <summary>
        /// Returns the inspector-assigned asset itself, so changes made through this property
        /// affect every reader of the same asset.
        /// </summary>
        public DifficultyConstants DifficultyConstants { get { return _difficultyConstants; } }

        private bool _isForceWinEnabled = false;

        [SerializeField]
        private FieldDimensionConstants _fieldDimensionConstants;

        [SerializeField]
        private BatConstants _batConstants;

        [SerializeField]
        private BallPhysicsContext _ballPhysicsContext;

        [SerializeField]
        private BallPhysicsContext _thrownBallPhysicsContext;

        [SerializeField]
        private CatchEditorContext _catchEditorContext;


        [SerializeField]
        private BaseRoundingContext _baseRoundingContext;


        [SerializeField]
        private RunDownContext _runDownContext;

        [SerializeField]
        private DefensivePlaybookContext _defensivePlaybook;

        [SerializeField]
        private DefensiveShiftingContext _defensiveShifting;

        [SerializeField]
        private DifficultyContext _difficultyContext;
        [SerializeField]
        private RunningConstants _runningConstants;

        [SerializeField]
        private FielderConstants _fielderConstants;

        [SerializeField]
        private AnimationConstants _animationConstants;


        [SerializeField]
        private AttributeEditorContext _attributeContext;

        [SerializeField]
        private BattingInputContext _battingInputContext;

        [SerializeField]
        private UmpireConstants _umpireconstants;

        [SerializeField]
        private RankModeConstants _rankModeConstants;

        [SerializeField]
        private SwingContext _swingContext;

        /// <summary>
        /// These delays are inspector-tunable, so the initializers only apply to newly added
        /// components. Note that the home run reset delay below defaults to zero while the walk and
        /// out delays default to two.
        /// </summary>
        [SerializeField]
        private float _prePitchIdleTime = 1f;

        [SerializeField]
        private float _postPlayIdleTime = 1f;

        [SerializeField]
        private float _noRunnersOnResetDelay = 2.0f;

        [SerializeField]
        private float _runnersOnResetDelay = 2.0f;

        [SerializeField]
        private float _battingModeResetDelay = 0.5f;

        [SerializeField]
        private float _battingModeResetDelayNoDoubter = 1.8f;

        [SerializeField]
        private float _playHomeRunSequenceDelay = 1.5f;

        /// <summary>
        /// Not serialized, so it always starts false when the component loads. It sits beside the
        /// no-doubter reset delay above but is stored separately from it.
        /// </summary>
        private bool _isNoDoubter = false;

        [SerializeField]
        private float _battingModeResetDelayHomeRun = 0f;

        [SerializeField]
        private float _battingModeResetDelayWalk = 2f;

        [SerializeField]
        private float _battingModeResetDelayOut = 2f;

        [SerializeField]
        private Base _basePrefab;

        /// <summary>
        /// The length and order of these transform arrays come entirely from the inspector. Any
        /// code that indexes them by position relies on the scene keeping that order.
        /// </summary>
        [SerializeField]
        private Transform[] _defenseDefaultPositions;

        [SerializeField]
        private Transform[] _defensePositionsWithRunnerOn;

        [SerializeField]
        private Transform[] _defaultUmpireTransforms = null;

        [SerializeField]
        private Transform[] _fielderBasePositions;

        [SerializeField]
        private Transform[] _runnerBasePositions;

        /// <summary>
        /// Two entries by default, 3 and 6. Being serialized, the array's length can be changed in
        /// the inspector, so indexing past the saved length throws.
        /// </summary>
        [SerializeField]
        private float[] _coverDistanceFromBase = new float[] { 3, 6 };

        [SerializeField]
        private Transform _leftHandedBatterPosition;

        [SerializeField]
        private Transform _rightHandedBatterPosition;

        [SerializeField]
        private Transform _cutoffAnchor;

        [SerializeField]
        private ThrowLocation _pitchOutLocation;

        [SerializeField]
        private ThrowLocation _cutoffLocation;

        [SerializeField]
        private float _cutoffDistance = 45;

        [SerializeField]
        private PositionStatsList _positionStatsList;

        [SerializeField]
        private ExtremeFoulDetector _extremeFoulDetector;

        [SerializeField]
        private ExtremeFoulDelays _extremeFoulDelays;

        private bool _usingScreenWipeForIntro;

        /// <summary>
        /// Each event starts with an empty delegate, so invoking it never meets a null list.
        /// Outside code can only add or remove handlers.
        /// </summary>
        public event System.Action<Fielder> OnFocusedFielderChanged = delegate { };
        public event System.Action OnHalfInningOver = delegate { };
        public event System.Action OnHalfInningChanged = delegate { };
        /// <summary>
        /// These five are plain public delegate fields, not events. Any outside code can invoke
        /// them or assign to them, and an assignment replaces every existing handler. Assigning
        /// null would make a later invocation throw.
        /// </summary>
        public System.Action OnNeedToForcePitcherSelect = delegate { };
        public System.Action OnForceAIPitcherSelect = delegate { };
        public System.Action<PlayerData> OnAiPitcherSelect = delegate { };
        public System.Action<PlayerData> OnAiBatterSelect = delegate { };
        public System.Action OnAiBatterReadyToListen = delegate { };
        public event System.Action<TeamSide, eForfeitType> OnGameOver = delegate { };
        public event System.Action OnGameForfeit = delegate { };
        public event System.Action OnAnimationReset = delegate { };
        public event System.Action<bool, bool> OnPlayReset = delegate { };
        public event System.Action OnIntroStarted = delegate { };
        public event System.Action OnOutroStarted = delegate { };
        public event System.Action OnOutroDone = delegate { };
        public event System.Action OnPlayStarted = delegate { };
        public event System.Action OnInfieldFly = delegate { };
        public event System.Action<Fielder,eThrowLocation> OnFielderTagBase = delegate { };
        public event System.Action<Fielder> OnFielderIsCutoff = delegate { };
        public event System.Action<eBaseType, Runner> OnRunnerStealingBase = delegate { };
        public event System.Action OnRestoreInProgressGame = delegate { };
        public event System.Action OnSyncScoreboard = delegate { };
        public event System.Action<GameInProgress, System.Action, bool> OnAutosaveTriggered = delegate { };
        public event System.Action OnGameFinished = delegate { };
        public event System.Action OnLeaveGame = delegate { };
        public event System.Action OnBetweenHalfInningStarted = delegate { };

        /// <summary>
        /// A private callback that starts as a no-op like the events, but this class alone can
        /// invoke or replace it.
        /// </summary>
        private System.Action _onEndPlay = delegate { };
        private TeamSide _forfeitTeam;
        /// <summary>
        /// Starts as NotForfeit, and the forfeiting team field next to it stays at its default enum
        /// value until it is assigned.
        /// </summary>
        private eForfeitType _forfeitType = eForfeitType.NotForfeit;

        public event System.Action<Runner, eOutType, int> OnOut = delegate { };
        public event CatchFailed OnCatchFailed = delegate { };
        public event System.Action<Runner, eBaseType> OnRunnerTouchedBase = delegate { };
        public event System.Action<int> OnConsoleAchievementReached = delegate { };
        public event System.Action<Runner, eBaseType> OnSafeCall = delegate { };
        public event System.Action<int> OnRunScored = delegate { };
        public event System.Action<eBaseType, Runner> OnStealAttempt = delegate { };
        public event System.Action<eBaseType, eBaseType, Runner> OnRunDownStarted = delegate { };
        public event System.Action<Runner> OnRunDownEnded = delegate { };
        public event System.Action<eBaseType, eBaseType> OnRunDownThrowPointReached = delegate { };
        public event System.Action OnPitchMotionStarted = delegate { };
        public event System.Action<eThrowLocation> OnPickOffIntent = delegate { };
        public event System.Action<eThrowLocation> OnPickOffPerformed = delegate { };
        public event System.Action<eDeadBallType> OnBallDead = delegate { };
        public event System.Action OnFoulTip = delegate { };
        public event System.Action<eHitType, CatchInfo, eDefensePosition> OnBallHit = delegate { };
        public event System.Action<eDefensePosition, eDefensePosition> OnFocusedFielderSwitched = delegate { };
        public event System.Action OnThrownBallMissedTarget = delegate { };
        public event System.Action<eThrowLocation, Vector3> OnOverthrow = delegate { };
        public event System.Action OnBallFellInPlay = delegate { };
        public event BallThrownAttempt OnBallThrownAttempt = delegate { };
        public event System.Action OnBasesBallArrivelTimes = delegate { };
        public event System.Action<Fielder, CatchInfo> OnBallCaught = delegate { };
        public event System.Action<Fielder> OnBallCatchEnded = delegate { };
        public event System.Action<Runner, bool, bool, bool> OnRunToNextBase = delegate { };
        public event System.Action<Runner, eThrowLocation, bool> OnReturnToPreviousBase = delegate { };
        public event System.Action<eDefensePosition, eBaseType> OnDefendBase = delegate { };
        public event System.Action<RBIAgent> OnForceAIControll = delegate { };
        public event System.Action<RBIAgent> OnReleaseAIControll = delegate { };
        public event System.Action<bool> OnSetAssistedFielding = delegate { };
        public event System.Action<bool> OnSetAutomaticFielding = delegate { };
        public event System.Action OnPitchStarted = delegate { };
        public event System.Action OnPitchCaught = delegate { };
        public event System.Action<PlayResult> OnPitchResult = delegate { };
        public event System.Action<PitchData> OnPitch = delegate { };
        public event ThrowBall OnThrowBall = delegate { };
        public event OffenseEvent OnOffenseEvent = delegate { };
        public event CutsceneEvent OnCutsceneEvent = delegate { };
        public event OnHomeRunSequence OnPlayHomeRunSequence = delegate { };
        public event System.Action<bool, float> OnFieldingModeEnabled = delegate { };
        public event System.Action<bool> OnPitcherSubstitution = delegate { };
        public event System.Action OnBatterSubstitution = delegate { };
        public event System.Action OnSetupCompleted = delegate { };
        public event System.Action OnUnsetupCompleted = delegate { };

        /// <summary>
        /// Each of these pitcher ids starts at -1 rather than 0, so the initial value does not look
        /// like a real id of zero.
        /// </summary>
        private int _winPitcherId = -1;
        private int _losePitcherId = -1;
        private int _savePitcherId = -1;

        /// <summary>
        /// The two teams keep separate batter positions, and both start at index 0 before any
        /// batter has come up.
        /// </summary>
        private int _homeTeamCurrentBatterIndex = 0;
        private int _awayTeamCurrentBatterIndex = 0;

        /// <summary>
        /// Starts at ke_None, so no throw target is selected until one is assigned.
        /// </summary>
        private eThrowLocation _throwTargetLocation = eThrowLocation.ke_None;

        private int _currentHomeRunTotal = 0;

        /// <summary>
        /// Two flags, both false at start, held in a fixed-length array created here.
        /// </summary>
        private bool[] _pitcherHasFacedOneBatter = new bool[] { false, false };

        private int _currentPlayOutCount = 0;

        public bool HasBallTouchedGround = false;

        private eDeadBallType _deadBallType = eDeadBallType.None;


        /// <summary>
        /// The strike-count callback is a lambda with typed parameters that ignores all three,
        /// giving the same no-op default as the other callbacks. The two delegates below use the
        /// anonymous delegate form for the same purpose.
        /// </summary>
        private StrikeCountDelegate _strikeCountDelegate = (eStrikeCountChange a, bool b, PitchData c) => { };
        private OnBallPitched _onBallPitched = delegate { };
        private OnBallThrown _onBallThrown = delegate { };

        /// <summary>
        /// Both uniform records are created empty here, so reading them before any setup sees a
        /// default UniformInfo rather than null.
        /// </summary>
        private UniformInfo _homeUniform = new UniformInfo();
        private UniformInfo _awayUniform = new UniformInfo();
        private IExecute _executor;

        private AIPitcherSubstitutionController _aiPitcherSubstitutionController;

        private AIBatterSubstitionController _aiBatterSubstitutionController;

        private OfficialScorer _officialScorer;


        private GameInProgress _gameInProgress;
        private bool _gameInProgressForceEndPlay = false;

        private bool _forcedPitcherSub = false;

        /// <summary>
        /// Both team keys are added up front with Vector3.zero. Reading either side through the
        /// indexer therefore returns a position instead of throwing KeyNotFoundException before the
        /// real positions are stored.
        /// </summary>
        public Dictionary<TeamSide, Vector3> Dugouts = new Dictionary<TeamSide, Vector3>() {
            { TeamSide.Home, Vector3.zero }, { TeamSide.Away, Vector3.zero }
        };

        /// <summary>
        /// A public mutable flag that starts false, so any component can set or clear it.
        /// </summary>
        public bool ScoreboardTransitionOutComplete = false;

        /// <summary>
        /// These double-underscore flags all start false. They are private, so only this class's
        /// own code can change them.
        /// </summary>
        private bool __stealAttemptOngoing = false;

        private bool _isHomeRunSequencePlaying = false;

        private bool __duringPickOffPlay = false;

        private bool __wasBallPitched = false;

        private bool _showInfoTip = false;

        /// <summary>
        /// The cheat-style switches here have no initializer, so they take the bool default of
        /// false.
        /// </summary>
        private bool _alwaysPitchStraight;

        private bool _batterDontMove;
        private bool _batterAlwaysHitTheBall;
        private bool AlwaysThrowStrikes;

        [SerializeField]
        private AIPitcherConstants _aiPitcherConstants;
        [SerializeField]
        private AIBatterConstants _aiBatterConstants;

        /// <summary>
        /// Both sync flags start false on every load, since neither is serialized.
        /// </summary>
        private bool _waitForClientSync = false;
        private bool _syncPacketRPCSent = false;

        private eHitType __hitType = eHitType.None;

        /// <summary>
        /// Written with the fully qualified generic List type, which names the same type as the
        /// List imported above. The list starts empty.
        /// </summary>
        private System.Collections.Generic.List<ISimulationObject> _simulationObjects = new List<ISimulationObject>();

        private bool _didRunnerAdvance;
        private bool _wasFieldersChoice;

        /// <summary>
        /// False until the model is told it is resuming a saved game.
        /// </summary>
        private bool _isContinuingGameInProgress = false;

        private bool __isPauseButtonPressAllowed = false;

        /// <summary>
        /// Holds a scene object reference that is not serialized, so it is null until assigned at
        /// runtime.
        /// </summary>
        private GameObject pitchersMound;
        
        /// <summary>
        /// Each of these fields carries DebugMenuInspect with the same name and category strings.
        /// The ones also marked SerializeField additionally appear in the inspector and keep saved
        /// values across loads.
        /// </summary>
        [DebugMenuInspect("No name", "No Category")]
        private uint _currentInningCheat = 0;
        [DebugMenuInspect("No name", "No Category")]
        private bool _noAIFielderReactionCheat = false;
        [DebugMenuInspect("No name", "No Category")]
        [SerializeField]
        private bool _showPitcherSubDebugInfo = false;
        [DebugMenuInspect("No name", "No Category")]
        [SerializeField]
        private bool _infiniteFieldingCheat = false;
        [DebugMenuInspect("No name", "No Category")]
        [SerializeField]
        private bool _noEndHalfInnind = false;
        [DebugMenuInspect("No name", "No Category")]
        [SerializeField]
        private bool _alwaysErrorCheat = false;
        
        /// <summary>
        /// Starts false, so no timer runs until one is explicitly started.
        /// </summary>
        private bool _timerIsStarted = false;

        private bool alreadyFilled = false;
        /// <summary>
        /// Holds the handle for the home run sequence's task. It is null until a task is stored in
        /// it.
        /// </summary>
        private GameFramework.Task _homeRunSequenceTasks;
    }
}
