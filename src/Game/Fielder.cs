/*
 * Drives one defensive baseball player in Unity. Each simulation step, Execute runs a per-position
 * role object, a controller, an optional pitcher controller and a state machine, in that order.
 * Catch and throw data live in CatchInfo and ThrowInfo objects that roles, states and event
 * handlers replace or reset. Private intercept helpers work out when a running fielder can reach a
 * ball inside a catch zone. Feeler colliders feed steering and fence distances, while halo and
 * error-icon visuals are mirrored to other clients by RPC and a small animator state goes through
 * the state-sync stream. Awake must run before Init, and Dispose removes the event subscriptions
 * both of them make.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using GameFramework;
using GameFramework.debug;

namespace Game
{
    /// <summary>
    /// Unity adds the three required components along with this one, and Awake fetches the state
    /// machine, event receiver and CharacterController with GetComponent, relying on them being
    /// present.
    /// </summary>
    [RequireComponent(typeof(FielderStateMachine))]
    [RequireComponent(typeof(CharacterController))]
    [RequireComponent(typeof(Sellaria_EventReceiver))]
    public class Fielder : RBIAgent, IDisposable
    {
        #region Private Members
        
        /// <summary>
        /// Name of the role's current action, kept in a serialized field so it shows in the
        /// inspector; OnFielderActionChanged writes it and Dispose clears it.
        /// </summary>
        [SerializeField]
        private string _actionStr = String.Empty;
        
        private const float _catchTimeErrorThreshold = 0.1f;
        
        /// <summary>
        /// Lower bound for the speed SetupCatch picks when it slows a chasing fielder so that it
        /// arrives about one second before the catch time.
        /// </summary>
        private const float _minFieldingSpeed = 4.0f; 
        private const float _catchPreparationTimeTarget = 1.0f;
        
        [SerializeField] GameObject _halo;
        [SerializeField] MeshRenderer _haloBase;
        [SerializeField] MeshRenderer _haloBase2;
        [SerializeField] MeshRenderer _haloWedge;
        [SerializeField] GameObject _haloWedgeObject;
        [SerializeField] GameObject _errorIcon;
        
        /// <summary>
        /// Indexed by the integer value of PlayerData.ThrowSide in GetRuntimeAnimationController,
        /// so the array needs an entry for each handedness value that can appear there.
        /// </summary>
        [SerializeField] RuntimeAnimatorController[] _defenseAnimationController;
        [SerializeField] FielderInfotip _fielderInfoTip;
        /// <summary>
        /// Progress of the catch state; IsCatching and IsCatchingComplete read it, and
        /// PitcherRunupStatus also reports its animation status while the pitcher is pitching.
        /// </summary>
        [SerializeField]
        public StateInfo StateCatchBallStatus = new StateInfo();
        
        [SerializeField]
        public StateInfo StateThrowBallStatus = new StateInfo();
        
        /// <summary>
        /// Exposed read-only through TagOutRotationSpeed; the serialized default is 600.
        /// </summary>
        [SerializeField]
        private float _tagOutRotationSpeed = 600f;
        
        private FielderRoleBase _fielderRole = null;
        
        /// <summary>
        /// Set after a non-forced pitcher substitution clears its barrier; the next Execute applies
        /// the pitcher's name texture once and clears the flag.
        /// </summary>
        private bool _setPlayerTextureAfterSubstitution = false;
        
        /// <summary>
        /// Front feelers; their Colliding flags and distances drive the fence-distance properties,
        /// PourcentSteeringForce and SteeringForce.
        /// </summary>
        [SerializeField] FeelerCollider _leftSteeringCollider;
        [SerializeField] FeelerCollider _middleSteeringCollider;
        [SerializeField] FeelerCollider _rightSteeringCollider;
        
        /// <summary>
        /// Side feelers only feed the side-collision properties; SteeringForce does not add their
        /// forces.
        /// </summary>
        [SerializeField] FeelerCollider _rightSideSteeringCollider;
        [SerializeField] FeelerCollider _leftSideSteeringCollider;
        
        /// <summary>
        /// Joints of the current chest plate whose names contain "joint", filled by
        /// InitChestPlateTransform and paired by index with AllBodyJointTransforms in
        /// UpdateChestPiece.
        /// </summary>
        private List<Transform> _chestPlateTransforms = new List<Transform>();
        
        [SerializeField] public eDefensePosition DefensivePosition;
        
        /// <summary>
        /// Base stat values written by UpdateStats and Init; the public speed getters multiply them
        /// by global and difficulty factors on every read.
        /// </summary>
        [SerializeField] private float _fieldingSpeed;
        [SerializeField] private float _throwSpeed;
        [SerializeField] private float _fastThrowSpeed;
        [SerializeField] private float _maxThrowDistance;
        [SerializeField] private float _fieldingAbility;
        
        /// <summary>
        /// Created in Init from the defending user's device; Execute, Reset and Dispose use it
        /// without a null check, so Init must run before any of them.
        /// </summary>
        private FielderController _fielderController = null;
        /// <summary>
        /// Only created for the pitcher and null for every other position; each use checks for null
        /// first.
        /// </summary>
        private PitcherController _pitcherController = null;
        
        private FielderStateMachine _stateMachine;
        private Sellaria_EventReceiver _eventReceiver;
        
        /// <summary>
        /// Serialized so the current catch shows in the inspector; Reset, ResetCatch, ReceiveThrow
        /// and CatchBallAtTime replace the instance rather than clearing it.
        /// </summary>
        [SerializeField]
        private CatchInfo _catch = new CatchInfo();
        private ThrowInfo _throw = new ThrowInfo();
        private CoverageInfo _coverage = new CoverageInfo();
        private eBaseType _lastTouchingBase = eBaseType.ke_None;
        private eBaseType _currentTouchingBase = eBaseType.ke_None;
        /// <summary>
        /// Sign of the post-error head sweep, either 1 or -1; OnCatchFailed chooses it and
        /// SearchForBallOnError flips it whenever the sweep passes its limit.
        /// </summary>
        private float _lookDir = 1.0f;
        
        /// <summary>
        /// Timer sequence that hides the error icon after its duration; Execute steps it and
        /// HideErrorIcon drops it.
        /// </summary>
        private Task _hideErrorIcon = null;
        
        /// <summary>
        /// Play time until which SearchForBallOnError runs; OnCatchFailed sets it to now plus
        /// PostErrorTime and Reset sets it back to zero.
        /// </summary>
        private float _errorEndTime = 0f;
        public float ErrorEndTime {
            get { return _errorEndTime;}
            private set{_errorEndTime = value;}
        }
        
        private CharacterController _characterController;
        
        /// <summary>
        /// Rows are catch sides and columns are catch kinds, as the inline labels show; each entry
        /// is written as a ratio over 15.
        /// </summary>
        private static readonly float[,] _totalCatchAnimationTimes = {
            // Reaching,  Chasing and Standing,     Jumping
            { 15.0f/15f,  8.0f/15f,  17.5f/15f },  // Left
            { 10.5f/15f,  10.5f/15f, 12.5f/15f },  // Middle
            { 14.0f/15f,  11.5f/15f, 11.0f/15f },  // Right
        };

        /// <summary>
        /// Limit of the head sweep to either side of straight ahead; once the angle passes it, it
        /// is clamped back to plus or minus 70.
        /// </summary>
        private static readonly float kLookAngleVariation = 70.0f;
        /// <summary>
        /// 4 times 70 gives 280, the length of one full sweep 0 to 70, back to -70, then to 0 (70 +
        /// 140 + 70); OnCatchFailed divides it by PostErrorTime so that one sweep fills the error
        /// window.
        /// </summary>
        private static readonly float kMaxAngleCycle = 4.0f * kLookAngleVariation;
        /// <summary>
        /// Sweep rate per second, set in OnCatchFailed; if PostErrorTime were 2, this would be 280
        /// / 2 = 140.
        /// </summary>
        private float _lookAngleInCrement = 0.0f;
        private float _lookAngle = 0.0f;
        
            
        #endregion
        
        #region Properties

        public RuntimeAnimatorController[] AnimationController { get { return _defenseAnimationController; } }

        public FielderRoleBase FielderRole
        {
            get { return _fielderRole; }
            private set { _fielderRole = value; }
        }

        // The last action the fielder was trying to perform before moving to their current role action
        public eActionType PreviousAction { get { return FielderRole == null ? eActionType.Undefined : FielderRole.PreviousActionType; } }

        /// <summary>
        /// Null when no role exists, as after Dispose or for a position CreateFielderRole does not
        /// map; callers such as IsInMovingAction check for it.
        /// </summary>
        public ActionBase CurrentAction { get { return FielderRole == null ? null : FielderRole.CurrentAction; } }

        public static float GetPreCatchAnimationTime(bool normalizedTime, eCatchType catchType, CatchHeight catchHeight, CatchSide catchSide, eHandedness fielderHandedness)
        {
            return GetCatchAnimationTime(true, normalizedTime, catchType, catchHeight, catchSide, fielderHandedness);
        }

        public static float GetPostCatchAnimationTime(bool normalizedTime, eCatchType catchType, CatchHeight catchHeight, CatchSide catchSide, eHandedness fielderHandedness)
        {
            return GetCatchAnimationTime(false, normalizedTime, catchType, catchHeight, catchSide, fielderHandedness);
        }

        /// <summary>
        /// For a right-handed fielder the side is mirrored: Left and Right swap and Middle stays.
        /// The pre-catch part is catchTime and the post-catch part is totalTime minus catchTime;
        /// with normalizedTime set, the result is divided by totalTime to give a fraction of the
        /// whole animation.
        /// </summary>
        private static float GetCatchAnimationTime(bool preCatch, bool normalizedTime, eCatchType catchType, CatchHeight catchHeight, CatchSide catchSide, eHandedness fielderHandedness)
        {
            if (fielderHandedness == eHandedness.Right)
            {
                if (catchSide == CatchSide.Right)
                {
                    catchSide = CatchSide.Left;
                }
                else if (catchSide == CatchSide.Left)
                {
                    catchSide = CatchSide.Right;
                }
            }

            float catchTime = 0.0f;
            float totalTime = 0.0f;

            float animationTime;
            if (preCatch)
            {
                animationTime = catchTime;
            }
            else
            {
                animationTime = totalTime - catchTime;
            }

            if (normalizedTime)
            {
                animationTime /= totalTime;
            }

            return animationTime;
        }
        
        /// <summary>
        /// Assigning destroys the previous helmet, so repeated SetAttachedItems calls replace it
        /// instead of stacking. A non-null helmet gets the equipment render queue on its renderers,
        /// is attached to HeadJoint, and then has its local scale set to one.
        /// </summary>
        protected GameObject Helmet
        {
            get { return __helmet; }
            set
            {
                if(__helmet != null)
                    Destroy(__helmet);
                
                __helmet = value;
                
                if(__helmet != null)
                {
                    Utilities.CallOnChildren<Renderer>(__helmet.transform, SetEquipmentRenderQueueOnMaterials);
                    
                    Utilities.AttachObjectToTarget(__helmet.transform, HeadJoint);
                    
                    __helmet.transform.localScale = Vector3.one;
                }
            }
        }
        private GameObject __helmet;

        
        
        /// <summary>
        /// Same replace-and-destroy rule as Helmet. A new plate rebuilds the joint list, which also
        /// hides the plate until UpdateChestPiece first poses it, and is then attached to Body.
        /// </summary>
        protected GameObject ChestPlate
        {
            get { return __chestPlate; }
            set
            {
                if(__chestPlate != null)
                {
                    Destroy(__chestPlate);
                }

                __chestPlate = value;
                
                if(__chestPlate != null)
                {
                    Utilities.CallOnChildren<Renderer>(__chestPlate.transform, SetEquipmentRenderQueueOnMaterials);
                    // Cleared before the rebuild so that joints of a destroyed plate never stay in
                    // the index-paired list.
                    _chestPlateTransforms.Clear();
                    InitChestPlateTransform();
                    
                    Utilities.AttachObjectToTarget(__chestPlate.transform, Body.transform);
                }
            }
        }
        private GameObject __chestPlate;

        /// <summary>
        /// Read through the game model singleton on every access, so it always reflects the
        /// constants the model holds at that moment.
        /// </summary>
        public FielderConstants FielderConstants
        {
            get { return ManagerSingleton<BallGameModel>.Instance.FielderConstants; }
        }
        
        [DebugMenuInspect("No name", "No Category")]
        public float PitcherMoveMaxDistance { get { return FielderConstants.PitcherMaxMoveDistance; } }

        [DebugMenuInspect("No name", "No Category")]
        public float PitcherMovementSpeed { get { return FielderConstants.PitcherMovementSpeed; } }
        
        public bool IsMiddleFeelerColliding { get { return _middleSteeringCollider.Colliding; } }
        
        public bool IsLeftFeelerColliding { get { return _leftSteeringCollider.Colliding; } }

        public bool IsRightFeelerColliding { get { return _rightSteeringCollider.Colliding; } }
        
        public bool IsRightSideFeelerColliding { get { return _rightSideSteeringCollider.Colliding; } }

        public bool IsLeftSideFeelerColliding { get { return _leftSideSteeringCollider.Colliding; } }

        public bool IsAnySideFeelerColliding { get { return (IsRightSideFeelerColliding || IsLeftSideFeelerColliding); } }

        /// <summary>
        /// True only when the middle feeler and at least one of left or right collide; left and
        /// right together without the middle give false.
        /// </summary>
        public bool IsAnyTwoFeelerColliding
        {
            get
            {
                if (IsMiddleFeelerColliding && IsLeftFeelerColliding && IsRightFeelerColliding)
                {
                    return true;
                }
                else if (IsMiddleFeelerColliding && IsLeftFeelerColliding)
                {
                    return true;
                }
                else if (IsMiddleFeelerColliding && IsRightFeelerColliding)
                {
                    return true;
                }

                return false;
            }
        }
        public bool IsAnyFrontFeelerColliding { get { return IsMiddleFeelerColliding || IsLeftFeelerColliding || IsRightFeelerColliding; } }
        
        /// <summary>
        /// 1 minus the chosen fence distance divided by the middle feeler length, floored at 0.
        /// With a feeler length of 4 and a hit at distance 1 this gives 0.75; it gives 0 when no
        /// front feeler collides.
        /// </summary>
        public override float PourcentSteeringForce()
        {
            if (IsAnyFrontFeelerColliding)
            {
                float steerForce = 1.0f - (DistanceFromFenceWithAnyCollider / _middleSteeringCollider.FeelerLength);
                return steerForce < 0.0f ? 0.0f : steerForce;
            }

            return 0.0f;
        }

        /// <summary>
        /// Picks one feeler's distance by priority: middle when all three collide, the side feeler
        /// when it pairs with the middle, then left alone, right alone, and middle alone. Returns
        /// positive infinity when no front feeler collides.
        /// </summary>
        public float DistanceFromFenceWithAnyCollider
        {
            get
            {
                if (IsMiddleFeelerColliding && IsLeftFeelerColliding && IsRightFeelerColliding)
                {
                    return _middleSteeringCollider.CollisionDistance;
                }
                else if (IsMiddleFeelerColliding && IsLeftFeelerColliding)
                {
                    return _leftSteeringCollider.CollisionDistance;
                }
                else if (IsMiddleFeelerColliding && IsRightFeelerColliding)
                {
                    return _rightSteeringCollider.CollisionDistance;
                }
                else if (IsLeftFeelerColliding)
                {
                    return _leftSteeringCollider.CollisionDistance;
                }
                else if (IsRightFeelerColliding)
                {
                    return _rightSteeringCollider.CollisionDistance;
                }
                else if (IsMiddleFeelerColliding)
                {
                    return _middleSteeringCollider.CollisionDistance;
                }

                return float.PositiveInfinity;
            }
        }

        /// <summary>
        /// Only the middle feeler counts here; positive infinity otherwise.
        /// </summary>
        public float DistanceFromFenceWithMiddleFeeler
        {
            get
            {
                if (IsMiddleFeelerColliding)
                {
                    return _middleSteeringCollider.CollisionDistance;
                }

                return float.PositiveInfinity;
            }
        }

        /// <summary>
        /// Same priority as DistanceFromFenceWithAnyCollider but only for the combinations
        /// IsAnyTwoFeelerColliding accepts; a single colliding feeler yields positive infinity.
        /// </summary>
        public float DistanceFromFenceWithTwoCollider
        {
            get
            {
                if (IsMiddleFeelerColliding && IsLeftFeelerColliding && IsRightFeelerColliding)
                {
                    return _middleSteeringCollider.CollisionDistance;
                }
                else if (IsMiddleFeelerColliding && IsLeftFeelerColliding)
                {
                    return _leftSteeringCollider.CollisionDistance;
                }
                else if (IsMiddleFeelerColliding && IsRightFeelerColliding)
                {
                    return _rightSteeringCollider.CollisionDistance;
                }
                return float.PositiveInfinity;
            }
        }

        public float TagOutRotationSpeed { get { return _tagOutRotationSpeed; } }
        
        private Baseball Baseball { get { return ManagerSingleton<BallGameModel>.Instance.Baseball; } }
        
        /// <summary>
        /// A right-side thrower catches with the left weapon joint and throws with the right, and
        /// other throwers get the mirror image; GloveJoint follows the same rule with the hand
        /// joints.
        /// </summary>
        public Transform CatchJoint
        {
            get
            {
                return (PlayerData.ThrowSide == eHandedness.Right ? _leftWeaponJoint : _rightWeaponJoint);
            }
        }
        
        public Transform ThrowJoint
        {
            get
            {
                return (PlayerData.ThrowSide == eHandedness.Right ? _rightWeaponJoint : _leftWeaponJoint);
            }
        }
        
        public Transform GloveJoint
        {
            get
            {
                return (PlayerData.ThrowSide == eHandedness.Right ? _leftHandJoint : _rightHandJoint);
            }
        }

        /// <summary>
        /// Base speed times GlobalFieldingSpeedFactor times the AI-difficulty fielding factor, so 6
        /// x 1.0 x 0.9 gives 5.4. Only a user-controlled fielder going for a backup catch also gets
        /// UserCatchBackupFieldingSpeedFactor.
        /// </summary>
        public float GetFieldingSpeed(bool isCatchBackup = false)
        {
            float fieldingSpeed = _fieldingSpeed * FielderConstants.GlobalFieldingSpeedFactor * ManagerSingleton<BallGameModel>.Instance.GetAiDifficultyValue(eDifficultyConstantType.eGlobalAiFieldingSpeedFactor);

            // The user gets a bonus movement speed if the fielder is catching a ball in a cutoff or relay position
            if (isCatchBackup && !_fielderController.UserIsAI)
            {
                fieldingSpeed *= FielderConstants.UserCatchBackupFieldingSpeedFactor;
            }
            return fieldingSpeed;
        }

        // returns a different ThrowSpeed based on the optional ThrowType
        public float GetCurrentThrowSpeed(eThrowType throwType)
        {
            float currentThrowSpeed = 0.0f;

            // Fast and rundown throws use FastThrowSpeed, which applies only the global factor and
            // not the difficulty factor. A pick-off into a pitchout uses the pitcher's average
            // fast pitch speed, and any other type, None included, gives 0.
            switch (throwType)
            {
                        
                case eThrowType.FastOutAttempt:
                case eThrowType.RunDownAttempt:
                    currentThrowSpeed = FastThrowSpeed;
                    break;
                
                case eThrowType.OutAttempt:
                    currentThrowSpeed = ThrowSpeed;
                    break;

                case eThrowType.PickOff:
                    currentThrowSpeed = (Throw.LocationType == eThrowLocation.ke_PitchOut)
                        ? this.PlayerData.PitchingStats.GetPitchAverageSpeed(PitchSpeedType.Fast)
                        : ThrowSpeed;
                    break;

                default:
                    currentThrowSpeed = 0.0f;
                    break;
            }

            return currentThrowSpeed;
        }
        
        /// <summary>
        /// Recomputed on each read from the stat value, the global throw factor and the
        /// AI-difficulty throwing factor.
        /// </summary>
        public float ThrowSpeed
        {
            get { return _throwSpeed * FielderConstants.GlobalThrowSpeedFactor * ManagerSingleton<BallGameModel>.Instance.GetAiDifficultyValue(eDifficultyConstantType.eGlobalAiThrowingSpeedFactor); }
        }
        
        private float FastThrowSpeed
        {
            get { return _fastThrowSpeed * FielderConstants.GlobalThrowSpeedFactor; }
        }
        
        public float MaxThrowDistance
        {
            get { return _maxThrowDistance; }
        }
        
        public float FieldingAbility
        {
            get { return _fieldingAbility; }
        }
        
        public FielderController FielderController
        {
            get { return _fielderController; }
        }
        
        public PitcherController PitcherController
        {
            get { return _pitcherController; }
        }
        
        private Vector2 PitcherDisplacement { get; set; }

        /// <summary>
        /// True only while the current state is a FielderStatePitch that reports IsPitching.
        /// </summary>
        public bool IsPitching
        {
            get
            {
                var currentState = _stateMachine.GetCurrentState() as FielderStatePitch;
                return currentState != null && currentState.IsPitching;
            }
        }

        /// <summary>
        /// While the pitcher runs through his pitch, the animation status he is in; null otherwise.
        /// </summary>
        public eAnimationStatus? PitcherRunupStatus { get { return IsPitching ? StateCatchBallStatus.CurrentAnimationStatus : (eAnimationStatus?)null; } }

        public bool IsCurrentActionThrowBall { get { return CurrentAction != null && CurrentAction.ActionType == eActionType.ThrowBall; } }
        
        /// <summary>
        /// True for any action other than catch, throw, idle, pitch and catch-pitch; false when
        /// there is no action.
        /// </summary>
        public bool IsInMovingAction { get { return CurrentAction != null && CurrentAction.ActionType != eActionType.CatchBall && CurrentAction.ActionType != eActionType.ThrowBall && CurrentAction.ActionType != eActionType.Idle && CurrentAction.ActionType != eActionType.Pitch && CurrentAction.ActionType != eActionType.CatchPitch; } }

        /// <summary>
        /// Any one of these counts as done: no status object, a status of None or Exiting, or a
        /// Finished animation.
        /// </summary>
        public bool IsThrowingComplete
        {
            get
            {
                //catcher's animation state callback is unreliable and if we can throw now we should
                return (StateThrowBallStatus == null || StateThrowBallStatus.CurrentStateStatus == eStateStatus.None || StateThrowBallStatus.CurrentStateStatus == eStateStatus.Exiting || StateThrowBallStatus.CurrentAnimationStatus == eAnimationStatus.Finished);
            }
        }
        
        /// <summary>
        /// Same test as IsThrowingComplete, except that an animation status of None also counts as
        /// complete.
        /// </summary>
        public bool IsCatchingComplete
        {
            get
            {
                return (StateCatchBallStatus == null || StateCatchBallStatus.CurrentStateStatus == eStateStatus.None || StateCatchBallStatus.CurrentStateStatus == eStateStatus.Exiting || (StateCatchBallStatus.CurrentAnimationStatus == eAnimationStatus.Finished || StateCatchBallStatus.CurrentAnimationStatus == eAnimationStatus.None));
            }
        }

        /// <summary>
        /// Requires the throw state to be current and report IsThrowing, and its animation to be
        /// Finished or None.
        /// </summary>
        public bool IsThrowing
        {
            get
            {
                var currentState = _stateMachine.GetCurrentState() as FielderStateThrowBall;
                return currentState != null && currentState.IsThrowing && StateThrowBallStatus != null && (StateThrowBallStatus.CurrentAnimationStatus == eAnimationStatus.Finished || StateThrowBallStatus.CurrentAnimationStatus == eAnimationStatus.None);
            }
        }

        /// <summary>
        /// True while the catch state is current and its status still forbids changing action.
        /// </summary>
        public bool IsCatching
        {
            get
            {
                var currentState = _stateMachine.GetCurrentState() as FielderStateCatchBall;
                return currentState != null && StateCatchBallStatus != null && !StateCatchBallStatus.CanChangeAction;
            }
        }
        
        /// <summary>
        /// Needs both a rundown cover record and a TagRunner action, whereas IsCoveringRunDown
        /// needs only the record.
        /// </summary>
        public bool IsChasingInRundown { get { return (runDownCoverInfo != null && CurrentAction != null && CurrentAction.ActionType == eActionType.TagRunner); } }
        
        public bool IsChasingRunner { get { return CurrentAction != null && CurrentAction.ActionType == eActionType.TagRunner && (Tag.Type == eTagType.Running || Tag.Type == eTagType.Jogging); } }
        
        public bool IsCoveringRunDown { get { return (runDownCoverInfo != null); } }
        
        public RunDownCoverInfo runDownCoverInfo { get; private set; }
        
        /// <summary>
        /// Tag starts null and is first set by ResetTag, which Reset calls, or by TagRunner; this
        /// property and IsChasingRunner read Tag.Type without a null check.
        /// </summary>
        public bool IsTagging { get { return Tag.Type != eTagType.None; } }

        public bool IsRunToTagBase { get; set; }
        
        /// <summary>
        /// Observers never end a play, and ranked games in fielding mode always allow it. A pitcher
        /// still in the set or pitch state blocks it; otherwise the play may end once no throw
        /// location is set.
        /// </summary>
        public override bool IsReadyToEndPlay
        {
            get
            {
                if(IsNetworkObserver)
                    return false;
                if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked && ManagerSingleton<BallGameModel>.Instance.FieldingMode)
                {
                    return true;
                }
                if (DefensivePosition == eDefensePosition.ke_Pitcher)
                {
                    if (_stateMachine.GetCurrentState().GetType() == typeof(FielderStatePitcherSet) // pitcher windup anim
                        || _stateMachine.GetCurrentState().GetType() == typeof(FielderStatePitch))  // catcher set pitch anims
                    {
                        return false;
                    }
                }
                    
                return !ThrowingToLocation;
            }
        }
        
        /// <summary>
        /// Seconds left before this fielder reacts to a hit; Execute counts it down only after the
        /// ball was hit, and skips every role, controller and state update while it is positive.
        /// </summary>
        public float FielderReactionDelay { get; set; }

        public bool ReactionTimeSet { get; set; }
        
        public bool BlendYToZero { get; set; }
        
        /// <summary>
        /// Assigning null resets the existing object in place instead of storing null, so this
        /// setter never leaves the getter returning null.
        /// </summary>
        [DebugMenuInspect("No name", "No Category")]
        public CatchInfo Catch
        {
            get { return _catch; }
            set
            {
                if (value != null)
                {
                    _catch = value; 
                }
                else
                {
                    _catch.Reset();
                }
            }
        }
        
        [DebugMenuInspect("No name", "No Category")]
        public ThrowInfo Throw
        {
            get { return _throw; }
        }
        
        // The location of the animation a fielder uses to throw a ball
        public eThrowDistance ThrowDistanceType { get; set; }
        
        // The location a fielder momentarily moves to while throwing
        public Vector3 ThrowPosition { get; set; }

        [DebugMenuInspect("No name", "No Category")]
        public CoverageInfo Coverage
        {
           get { return _coverage; }
        }
        
        public TagInfo Tag { get; private set; }
        
        public bool ReceiveNextThrow { get; private set; }

        public float ThrowMinCatchTime { get; private set; }

        public bool ThrowingToLocation { get { return (Throw.LocationType != eThrowLocation.ke_None); } }

        public bool IsCutoff { get; set; }

        public string GetCurrentStateInfo()
        {
            if(_stateMachine != null && _stateMachine.GetCurrentState() != null)
            {
                return _stateMachine.GetCurrentState().GetType().ToString();
            }
            return "No State";
        }
        
        public eBaseType AssignedBase { get; set; }
        
        public eBaseType LastTouchingBase { get { return _lastTouchingBase; } set { _lastTouchingBase = value; } }
        
        /// <summary>
        /// Setting a base always clears LastTouchingBase. If the new base is the assigned one, the
        /// assignment is cleared too: with second base assigned, touching second sets AssignedBase
        /// to ke_None.
        /// </summary>
        public eBaseType CurrentTouchingBase
        {
            get { return _currentTouchingBase; }
            set
            {
                LastTouchingBase = eBaseType.ke_None;
                if (AssignedBase == value)
                {
                    AssignedBase = eBaseType.ke_None;
                }

                _currentTouchingBase = value;
            }
        }
        
        public bool PitchStarted { get; set; }

        public eThrowLocation SuggestedLocation { get; set; }

        #endregion
        
        #region Halo functionality
        /// <summary>
        /// Writes the color to all three halo materials; in Unity each Renderer.material access
        /// works on that renderer's own material instance.
        /// </summary>
        public void SetHaloColor(Color color)
        {
            Material mat = _haloBase.material;
            if (mat != null)
                mat.color = color;
            
            Material mat2 = _haloBase2.material;
            if (mat2 != null)
                mat2.color = color;

            Material wedgeMat = _haloWedge.material;
            if (wedgeMat != null)
                wedgeMat.color = color;
        }

        /// <summary>
        /// Reads only the first base material, falling back to yellow when it has none.
        /// </summary>
        public Color GetHaloColor()
        {
            Color color = Color.yellow;
            Material mat = _haloBase.material;
            if (mat != null)
                color = mat.color;
            return color;
        }
        #endregion

        #region Halo functions

        /// <summary>
        /// Receiving side of the halo RPC; if AssistedFielding is on for this client, the AI color
        /// is used.
        /// </summary>
        [RPC]
        void RPC_EnableHalo(bool enable, bool aiControlled)
        {
            EnableHalo(enable, aiControlled || _fielderController.AssistedFielding);
        }
        
        /// <summary>
        /// Acts only when visibility changes, or when enabling with a color that differs from the
        /// current one, so repeated calls with the same state send no further RPCs. Disabling
        /// always hides the wedge as well.
        /// </summary>
        public void EnableHalo(bool enable, bool aiControlled)
        {
            Color color = aiControlled ? FielderConstants.HaloColorAiControlled: FielderConstants.HaloColorUserControlled;
            
            if (_halo.activeSelf != enable || (color != GetHaloColor() && enable))
            {
                SendServerToClientRPC("RPC_EnableHalo", RPCMode.Others, enable, aiControlled);
                SetHaloColor(color);
                _halo.SetActive(enable);
            }

            if (!enable)
            {
                EnableHaloWedge(enable);
            }
        }

        /// <summary>
        /// Hidden whenever the game setup is unavailable. Otherwise it follows enable only in
        /// ranked or friendly games, or when player two's device is the AI.
        /// </summary>
        public void EnableHaloWedge(bool enable)
        {
            if(ManagerSingleton<GlobalData>.Instance == null || ManagerSingleton<GlobalData>.Instance.GameSetup == null)
            {
                _haloWedgeObject.SetActive(false);
                return;
            }

            eGameMode gameMode = ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode;
            bool isUserAi = ManagerSingleton<GlobalData>.Instance.GameSetup.GetUser(PlayingUser.Player2).Device == Device.Ai;

            // The halo wedge is only to be shown in online or training mode. It is turned off elsewhere.
            if (gameMode != eGameMode.Ranked && gameMode != eGameMode.Friendly && !isUserAi)
            {
                _haloWedgeObject.SetActive(false);
                return;
            }
            
            _haloWedgeObject.SetActive(enable);
        }

        public void SetHaloThrowDirection(float angle)
        {
            _haloWedgeObject.transform.rotation = Quaternion.AngleAxis(angle, Vector3.up);
        }
        #endregion

        #region Infotip functionality
        public void ToggleInfoTip(bool on)
        {
            _fielderInfoTip.gameObject.SetActive(on);
        }
        #endregion

        #region Init & Reset
        
        /// <summary>
        /// After the base class updates its stats, refreshes run speed, throw power and fielding
        /// ability from the player's fielding stats through the attribute converters. The fast
        /// throw speed and max throw distance come from position stats in Init instead.
        /// </summary>
        protected override void UpdateStats()
        {
            base.UpdateStats();
            
            _fieldingSpeed = ManagerSingleton<BallGameModel>.Instance.AttributeContext.ConvertFromFielderRunSpeedAttribute(this.PlayerData.FieldingStats.FieldingRunSpeed);
            _throwSpeed = ManagerSingleton<BallGameModel>.Instance.AttributeContext.ConvertFromThrowPowerAttribute(this.PlayerData.FieldingStats.FieldingThrowPower);
            _fieldingAbility = this.PlayerData.FieldingStats.FieldingAbility;
        }
        
        /// <summary>
        /// Starts the state machine and subscribes to the catch-failed, ball-caught and pre-render
        /// events; Dispose removes the same three handlers.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            
            _stateMachine = GetComponent<FielderStateMachine>();
            _stateMachine.StartStateMachine();
            
            _eventReceiver = GetComponent<Sellaria_EventReceiver>();
            ManagerSingleton<BallGameModel>.Instance.OnCatchFailed += OnCatchFailed;
            ManagerSingleton<BallGameModel>.Instance.OnBallCaught += OnBallCaught;
            ManagerSingleton<SimulationManager>.Instance.OnPreRender += PreRender;
            _characterController = GetComponent<CharacterController>();
        }

        /// <summary>
        /// The position is stored first because the game-over and substitution subscriptions,
        /// CreateFielderRole, the position-stats lookup and the pitcher controller all branch on
        /// DefensivePosition.
        /// </summary>
        public void Init(IExecute executer, eDefensePosition position)
        {
            base.Init(executer);
            
            DefensivePosition = position;

            // Observers skip this subscription, and Dispose applies the same test so that the
            // removal matches.
            if (!IsNetworkObserver)
                ManagerSingleton<BallGameModel>.Instance.OnGameOver += OnGameOver;

            if (DefensivePosition == eDefensePosition.ke_Pitcher)
            {
                ManagerSingleton<BallGameModel>.Instance.OnPitcherSubstitution  += OnPitcherSubstitution;
                ManagerSingleton<BallGameModel>.Instance.OnBatterSubstitution  += OnBatterSubstitution;
            }

            CreateFielderRole();
            
            PositionStats positionStats = ManagerSingleton<BallGameModel>.Instance.PositionStatsList.GetPositionStats(position);
            _fastThrowSpeed = positionStats.MaxFastThrowSpeed;
            _maxThrowDistance = positionStats.MaxThrowDistance;

            // Both controllers are built for the defending user's device.
            User aiUser = ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserDefense();
            _fielderController = ControllerFactory.CreateFielderController(this, aiUser.Device);
            
            if (DefensivePosition == eDefensePosition.ke_Pitcher)
            {
                _pitcherController = ControllerFactory.CreatePitcherController(this, aiUser.Device);
            }

            // Goes through the property so LastTouchingBase is cleared as well.
            CurrentTouchingBase = eBaseType.ke_None;
            
            ManagerSingleton<MultiplayerManager>.Instance.StateSyncNetworkView.AddStateSyncedObject(this);

            // Accessing material gives this renderer its own material instance, which is recorded
            // in _materialsToDestroy under its instance ID.
            Material material = _haloBase.material;
            _materialsToDestroy[material.GetInstanceID()] = material;
        }
        
        /// <summary>
        /// Stops the state machine and removes every handler added in Awake and Init, under the
        /// same conditions. It then disposes and nulls the controllers and the role, and destroys
        /// the helmet and chest plate through their setters before the base class disposes.
        /// FielderRole is null afterwards, so Reset and ForceIdle would fail if called.
        /// </summary>
        public override void Dispose()
        {
            _stateMachine.StopStateMachine();
            ManagerSingleton<BallGameModel>.Instance.OnCatchFailed -= OnCatchFailed;
            ManagerSingleton<BallGameModel>.Instance.OnBallCaught -= OnBallCaught;
            ManagerSingleton<SimulationManager>.Instance.OnPreRender -= PreRender;
            if (!IsNetworkObserver)
                ManagerSingleton<BallGameModel>.Instance.OnGameOver -= OnGameOver;

            if (DefensivePosition == eDefensePosition.ke_Pitcher)
            {
                ManagerSingleton<BallGameModel>.Instance.OnPitcherSubstitution  -= OnPitcherSubstitution;
                ManagerSingleton<BallGameModel>.Instance.OnBatterSubstitution  -= OnBatterSubstitution;
            }

            if (_pitcherController != null)
            {
                _pitcherController.Dispose();
                _pitcherController = null;
            }
            
            _fielderController.Dispose();
            _fielderController = null;

            Helmet = null;
            ChestPlate = null;
            
            FielderRole.Dispose();
            FielderRole = null;

            _actionStr = String.Empty;
            
            base.Dispose();
        }
        
        #endregion
        
        #region Animation
        
        /// <summary>
        /// Stops the run blend and clears the has-ball flag, then plays the idle animation of the
        /// position; the pitcher also refreshes its stamina blend and clears any pending pitch
        /// trigger first.
        /// </summary>
        protected override void OnAnimationReset()
        
        {
            base.OnAnimationReset();
            
            SetRunningAnimationSpeed(0);
            
            Mecanim.SetBool(DefAnimHelper.bHasBallHash, false);
            
            switch (DefensivePosition)
            {
                case eDefensePosition.ke_Pitcher:
                    SetStaminaAnimBlend ();
                    Mecanim.ResetTrigger(DefAnimHelper.IsPitchHash);
                    PlayAnim(DefAnimHelper.AnimType.PitcherIdleState);
                    break;
                case eDefensePosition.ke_Catcher:
                    PlayAnim(DefAnimHelper.AnimType.CatcherIdleState);
                    break;
                default:
                    PlayAnim(DefAnimHelper.AnimType.IdleState);
                    break;
            }
        }

        protected override int GetRandomAnimCount(string searchStr)
        {
            return ManagerSingleton<PlayerFactory>.Instance.DefAnimControllerCache.GetStateMatchCount(searchStr);
        }
        
        protected override float GetMaxUnscaledRunningSpeed()
        {
            return ManagerSingleton<BallGameModel>.Instance.AttributeContext.FielderRunAnimMaxUnscaled;
        }

        #endregion
        
        #region Reset
        /// <summary>
        /// Brings the fielder back to a neutral pre-play state. Stop clears catch, throw and
        /// movement, and the state machine is reset before OnAnimationReset plays the idle
        /// animation. The catch is replaced by a new CatchInfo, so any object still holding the old
        /// one keeps its data.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            
            Mecanim.SetBool(DefAnimHelper.RightHandedHash, RightHanded);
            Stop();
            Mecanim.applyRootMotion = false;
            _stateMachine.Reset();
            OnAnimationReset();


            FielderReactionDelay = 0.0f;
            
            ResetTag();
            
            IsCutoff = false;
            
            ReactionTimeSet = false;
            BlendYToZero = false;
            PitchStarted = false;

            Throw.Reset();

            _catch = new CatchInfo();
            
            _fielderController.Reset();
            
            if (_pitcherController != null)
            {
                _pitcherController.Reset();
            }

            FielderRole.Reset();
            AssignedBase = eBaseType.ke_None;

            runDownCoverInfo = null;

            // These are pretty much here for safety. Missing calls to either function may lead to issues if Reset is the only thing calling it.
            HideErrorIcon();
            EnableHalo(false, true);

            ErrorEndTime = 0.0f;
        }

        #endregion
        
        #region Events
        
        /// <summary>
        /// Debug drawing of twelve spokes at 30 degree steps in the XZ plane around position; the
        /// sqrt(3)/2 factor is cos 30. A vertical line also rises from each spoke end to the
        /// absolute world height given by height.
        /// </summary>
        public void DrawRadius(Vector3 position, float radius, float height, Color color)
        {
            Debug.DrawLine(position, new Vector3(position.x + radius, position.y, position.z), color);
            Debug.DrawLine(position, new Vector3(position.x - radius, position.y, position.z), color);
            Debug.DrawLine(position, new Vector3(position.x, position.y, position.z + radius), color);
            Debug.DrawLine(position, new Vector3(position.x, position.y, position.z - radius), color);
            Debug.DrawLine(position, new Vector3(position.x + radius * Mathf.Sqrt(3) / 2, position.y, position.z + radius / 2), color);
            Debug.DrawLine(position, new Vector3(position.x - radius * Mathf.Sqrt(3) / 2, position.y, position.z - radius / 2), color);
            Debug.DrawLine(position, new Vector3(position.x + radius * Mathf.Sqrt(3) / 2, position.y, position.z - radius / 2), color);
            Debug.DrawLine(position, new Vector3(position.x - radius * Mathf.Sqrt(3) / 2, position.y, position.z + radius / 2), color);
            Debug.DrawLine(position, new Vector3(position.x + radius / 2, position.y, position.z + radius * Mathf.Sqrt(3) / 2), color);
            Debug.DrawLine(position, new Vector3(position.x - radius / 2, position.y, position.z - radius * Mathf.Sqrt(3) / 2), color);
            Debug.DrawLine(position, new Vector3(position.x + radius / 2, position.y, position.z - radius * Mathf.Sqrt(3) / 2), color);
            Debug.DrawLine(position, new Vector3(position.x - radius / 2, position.y, position.z + radius * Mathf.Sqrt(3) / 2), color);

            Debug.DrawLine(new Vector3(position.x + radius, position.y, position.z), new Vector3(position.x + radius, height, position.z), color);
            Debug.DrawLine(new Vector3(position.x - radius, position.y, position.z), new Vector3(position.x - radius, height, position.z), color);
            Debug.DrawLine(new Vector3(position.x, position.y, position.z + radius), new Vector3(position.x, height, position.z + radius), color);
            Debug.DrawLine(new Vector3(position.x, position.y, position.z - radius), new Vector3(position.x, height, position.z - radius), color);
            Debug.DrawLine(new Vector3(position.x + radius * Mathf.Sqrt(3) / 2, position.y, position.z + radius / 2), new Vector3(position.x + radius * Mathf.Sqrt(3) / 2, height, position.z + radius / 2), color);
            Debug.DrawLine(new Vector3(position.x - radius * Mathf.Sqrt(3) / 2, position.y, position.z - radius / 2), new Vector3(position.x - radius * Mathf.Sqrt(3) / 2, height, position.z - radius / 2), color);
            Debug.DrawLine(new Vector3(position.x + radius * Mathf.Sqrt(3) / 2, position.y, position.z - radius / 2), new Vector3(position.x + radius * Mathf.Sqrt(3) / 2, height, position.z - radius / 2), color);
            Debug.DrawLine(new Vector3(position.x - radius * Mathf.Sqrt(3) / 2, position.y, position.z + radius / 2), new Vector3(position.x - radius * Mathf.Sqrt(3) / 2, height, position.z + radius / 2), color);
            Debug.DrawLine(new Vector3(position.x + radius / 2, position.y, position.z + radius * Mathf.Sqrt(3) / 2), new Vector3(position.x + radius / 2, height, position.z + radius * Mathf.Sqrt(3) / 2), color);
            Debug.DrawLine(new Vector3(position.x - radius / 2, position.y, position.z - radius * Mathf.Sqrt(3) / 2), new Vector3(position.x - radius / 2, height, position.z - radius * Mathf.Sqrt(3) / 2), color);
            Debug.DrawLine(new Vector3(position.x + radius / 2, position.y, position.z - radius * Mathf.Sqrt(3) / 2), new Vector3(position.x + radius / 2, height, position.z - radius * Mathf.Sqrt(3) / 2), color);
            Debug.DrawLine(new Vector3(position.x - radius / 2, position.y, position.z + radius * Mathf.Sqrt(3) / 2), new Vector3(position.x - radius / 2, height, position.z + radius * Mathf.Sqrt(3) / 2), color);
        }
        
        /// <summary>
        /// Skipped entirely while paused. It runs after the base class's late update, which Unity
        /// calls after animation, so the roll-joint swap for right-side throwers and the
        /// weapon-joint placement act on this frame's pose.
        /// </summary>
        protected override void LateUpdate()
        {
            if (GameFlowManager.IsPaused())
                return;
            
            base.LateUpdate();

            if (PlayerData != null && PlayerData.ThrowSide == eHandedness.Right)
            {
                if (_leftThighRollJoint != null && _rightThighRollJoint != null)
                {
                    SwapRotations(_leftThighRollJoint, _rightThighRollJoint);
                }

                if (_leftForearmRollJoint != null && _rightForearmRollJoint != null)
                {
                    SwapRotations(_leftForearmRollJoint, _rightForearmRollJoint);
                }
            }

            if (PlayerData != null)
            {
                ForceWeaponJointPosition(PlayerData.ThrowSide == eHandedness.Right);
            }
        }
        

        /// <summary>
        /// Only forfeits for exceeding the pause limit or for a disconnect reset the fielder.
        /// </summary>
        protected void OnGameOver(TeamSide winningTeam, BallGameModel.eForfeitType forfeitType)
        {
            if(BallGameModel.eForfeitType.ExceedPauseTimerLimit == forfeitType ||
               BallGameModel.eForfeitType.Disconnected == forfeitType)
            {
                Reset();
            }
        }

        /// <summary>
        /// Resets, restarts the state machine in this position's start state, then refreshes
        /// visibility for the first- and third-base side cameras.
        /// </summary>
        protected override void OnPlayReset(bool newHalfInning, bool newBatter)
        {
            base.OnPlayReset(newHalfInning, newBatter);
            Reset();
            InitStateMachine();

            UpdateVisibility(ManagerSingleton<CameraManager>.Instance.IsSideCameraActive(eThrowLocation.ke_FirstBase), ManagerSingleton<CameraManager>.Instance.IsSideCameraActive(eThrowLocation.ke_ThirdBase));
        }
        
        /// <summary>
        /// The catcher starts in the pitch-catching state, the pitcher in the set state, and
        /// everyone else idle; the restart makes the chosen start state current.
        /// </summary>
        private void InitStateMachine()
        {
            if(DefensivePosition == eDefensePosition.ke_Catcher)
            {
                _stateMachine.SetStartState<FielderStateCatchPitch>();
            }
            else if(DefensivePosition == eDefensePosition.ke_Pitcher)
            {
                _stateMachine.SetStartState<FielderStatePitcherSet>();
            }
            else
            {
                _stateMachine.SetStartState<FielderStateIdle>();
            }

            _stateMachine.RestartStateMachine();
        }

        /// <summary>
        /// A voluntary substitution loads the new pitcher's data at once. In both cases a
        /// multiplayer barrier is raised with forcedSubstitution as its payload, and
        /// OnFielderSubstitutionBarrier continues once the barrier clears.
        /// </summary>
        private void OnPitcherSubstitution(bool forcedSubstitution)
        {
            if(!forcedSubstitution)
            {
                var ballGameModel = ManagerSingleton<BallGameModel>.Instance;
                SetPlayerData(ballGameModel.GetCurrentPitcherEntry(), ballGameModel.DefenseUniform, ballGameModel.GetDefenseSide(), true, true);
            }

            MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.OnFielderSubstitution, OnFielderSubstitutionBarrier, forcedSubstitution);
        }
        
        private void OnFielderSubstitutionBarrier(object o)
        {
            // this is necessary, otherwise getting the Mecanim.GetBool(IsOutHash) in FielderStateIdle.Execute
            // will fail since the network syncing was off for a period of time
            if(IsMultiplayer)
                Mecanim.networkEnabled = true;
            
            // The payload is the bool that OnPitcherSubstitution passed, boxed as object.
            bool forcedSubstitution = (bool)o;
            if(!forcedSubstitution)
            {
                // The state machine restarts before Reset, and the name texture is deferred to the
                // next Execute through the flag.
                InitStateMachine();
                Reset();
                _setPlayerTextureAfterSubstitution = true;
            }
        }

        private void OnBatterSubstitution()
        {
            Reset();
        }

        /// <summary>
        /// First re-attaches a held ball to its owner, then gives the catcher a helmet and chest
        /// plate and every other position a helmet. The setters destroy the previous pieces, and
        /// each helmet's hat material gets the uniform's full-body texture.
        /// </summary>
        protected override void SetAttachedItems(bool isSubstitution = false)
        {
            if(HasBall)
                Baseball.AttachToOwner(false);
            
            if (DefensivePosition == eDefensePosition.ke_Catcher)
            {
                Helmet = (GameObject)Instantiate(ManagerSingleton<PlayerFactory>.Instance.GetCatcherHelmetModel());
                Utilities.CallOnChildren<Renderer>(Helmet.transform, r => SetMainTexture(r, kHatMaterialName, UniformInfo.FullBodyTexture));
                
                ChestPlate = (GameObject)Instantiate(ManagerSingleton<PlayerFactory>.Instance.GetChestPlateModel());
            }
            else
            {
                Helmet = (GameObject)Instantiate(ManagerSingleton<PlayerFactory>.Instance.GetFielderHelmetModel());
                Utilities.CallOnChildren<Renderer>(Helmet.transform, r => SetMainTexture(r, kHatMaterialName, UniformInfo.FullBodyTexture));
            }
        }

        #endregion
        
        #region Behavior
        
        /// <summary>
        /// Cutoff is not a base, so it never counts as touched. Otherwise the squared XZ distance
        /// is compared with TouchBaseRadius squared; a radius of 1.5 accepts squared distances up
        /// to 2.25.
        /// </summary>
        public bool IsTouchingLocation(eThrowLocation locationType)
        {
            if (locationType == eThrowLocation.ke_Cutoff)
            {
                return false;
            }
            else
            {
                Vector3 baseLocation = ManagerSingleton<BallGameModel>.Instance.Bases[(int)locationType.GetBase()].GetPosition();
                return GetXZPosition().SqrDistanceTo(baseLocation.ToVector2XZ()) <= (FielderConstants.TouchBaseRadius * FielderConstants.TouchBaseRadius);
            }
        }
        
        /// <summary>
        /// Touching a base here is the same test as entering its cover radius.
        /// </summary>
        public bool GetIsTouchingBase(eBaseType baseType)
        {
            return IsInCoverEnterRadius(baseType);
        }
        
        /// <summary>
        /// Same circle test as IsInCoverExitRadius, but with CoverEnterRadius in place of
        /// CoverExitRadius.
        /// </summary>
        public bool IsInCoverEnterRadius(eBaseType baseType)
        {
            Vector3 baseLocation = ManagerSingleton<BallGameModel>.Instance.Bases[(int)baseType].GetPosition();
            bool isInCircle = IsInCircle(baseLocation.ToVector2XZ(),FielderConstants.CoverEnterRadius, baseType);
            return isInCircle;
        }

        public bool IsInCoverExitRadius(eBaseType baseType)
        {
            Vector3 baseLocation = ManagerSingleton<BallGameModel>.Instance.Bases[(int)baseType].GetPosition();
            return IsInCircle(baseLocation.ToVector2XZ(), FielderConstants.CoverExitRadius, baseType);
        }
        
        /// <summary>
        /// Compares squared XZ distances, so no square root is taken.
        /// </summary>
        private bool IsInCircle(Vector2 center, float radius, eBaseType baseType)
        {
            return GetXZPosition().SqrDistanceTo(center) <= (radius * radius);
        }

        /// <summary>
        /// Stretch when any base is occupied, wind-up otherwise.
        /// </summary>
        public static ePitchingMotionType GetMotionType()
        {
            return FielderDispatcher.AnyBaseOccupied() ? ePitchingMotionType.Stretch : ePitchingMotionType.WindUp;
        }
        
        // Decrease the pitchers Stamina based upon the pitch they just threw
        public void DecreaseStamina()
        {
            // Don't decrease the pitchers stamina when pitching from the practice block
            if (Baseball != null && Baseball.PitchData != null)
            {
                GamePlayerData.LowerStamina(Baseball.PitchData.Type);
            }
        }

        #endregion

        #region Frame Updates

        /// <summary>
        /// Each step runs the post-error ball search and the info tip, even for observers, and the
        /// search also runs during a home-run sequence. The non-observer then handles the reaction
        /// delay, role, controller, pitcher controller (not between half innings or in fielding
        /// mode), state machine, error-icon timer, head piece and deferred name texture, in that
        /// order.
        /// </summary>
        public override void Execute(float deltaTime)
        {
            base.Execute(deltaTime);

            if (ErrorEndTime > ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime)
            {
                SearchForBallOnError(deltaTime);
            }

            if (!ManagerSingleton<BallGameModel>.Instance.IsHomeRunSequencePlaying)
            {
                if (ManagerSingleton<BallGameModel>.Instance.ShowInfoTip)
                {
                    _fielderInfoTip.UpdateInfoTip(this);
                }
                
                // Network observers stop after the info tip.
                if (IsNetworkObserver)
                    return;

                // The delay is consumed only after a hit; while it lasts, the early return skips
                // every update below for this step.
                if (ManagerSingleton<BallGameModel>.Instance.WasBallHit && FielderReactionDelay > 0)
                {
                    FielderReactionDelay -= deltaTime;
                    return;
                }

                if (FielderRole != null)
                {
                    FielderRole.Execute(deltaTime);
                }

                _fielderController.Update(deltaTime);

                if (_pitcherController != null && 
                    ManagerSingleton<BallGameModel>.Instance.State != eBallGameState.BetweenHalfInning && 
                    !ManagerSingleton<BallGameModel>.Instance.FieldingMode)
                {
                    _pitcherController.Execute(deltaTime);
                }

                _stateMachine.Execute(deltaTime);

                if (_hideErrorIcon != null)
                {
                    _hideErrorIcon.Execute(deltaTime);
                }

                UpdateHeadPiece(ManagerSingleton<CameraManager>.Instance.CurrentMode);

                if(_setPlayerTextureAfterSubstitution)
                {
                    _setPlayerTextureAfterSubstitution = false;
                    SetPlayerNameTexture(ManagerSingleton<BallGameModel>.Instance.GetCurrentPitcherEntry(), ManagerSingleton<BallGameModel>.Instance.DefenseUniform, ManagerSingleton<BallGameModel>.Instance.GetDefenseSide());
                }
            }
        }

        /// <summary>
        /// Subscribed in Awake to the simulation's pre-render event, so the chest plate follows the
        /// body pose just before rendering.
        /// </summary>
        public void PreRender(float deltaTime)
        {
            UpdateChestPiece();
        }

        /// <summary>
        /// Animation-event handler: if this fielder holds the ball, it is re-attached through
        /// AttachToOwner(false), the same call SetAttachedItems makes.
        /// </summary>
        private void OnCatchSwitchHands(AnimationEvent animationEvent)
        {
            if(!HasBall)
                return;
                
            Baseball.AttachToOwner(false);
        }
        
        /// <summary>
        /// Runs every step while ErrorEndTime is ahead of play time and the ball is live. It turns
        /// off normal ball tracking and aims the head at a point 1.5 units in front of the fielder,
        /// rotated by _lookAngle and raised to the ball's height.
        /// </summary>
        public void SearchForBallOnError(float deltaTime)
        {
            if (!ManagerSingleton<BallGameModel>.Instance.IsBallDead)
            {
                IsLookingAtBall = false;
                
                Baseball baseball = ManagerSingleton<BallGameModel>.Instance.Baseball;

                float yOffset = baseball.GetPosition().y;
                Vector2 posOffset = base.transform.forward.ToVector2XZ() * 1.5f;

                // Past the limit the direction flips and the angle is clamped back, so 72 becomes
                // 70 with the sweep now heading negative.
                if (Mathf.Abs(_lookAngle) > kLookAngleVariation)
                {
                    _lookDir *= -1.0f;
                    _lookAngle = _lookAngle < 0.0f ? (-kLookAngleVariation) : kLookAngleVariation;
                }

                _lookAngle += _lookDir * _lookAngleInCrement * deltaTime;
                Vector3 lookAtPosOffset = posOffset.Rotate(_lookAngle).ToVector3XZ().WithY(yOffset);
                Vector3 lookAtPos = GetPosition() + lookAtPosOffset;

                SetLookAtPos(lookAtPos);
            }
        }

        /// <summary>
        /// The fourth look-at weight is fixed at 0; the others come from the shared player
        /// settings.
        /// </summary>
        public void SetLookAtPos(Vector3 lookAtPos)
        {
            Mecanim.SetLookAtPosition(lookAtPos);
            Mecanim.SetLookAtWeight(_playerCommon.LookAtGlobalWeight, _playerCommon.LookAtBodyWeight, _playerCommon.LookAtHeadWeight, 0.0f, _playerCommon.LookAtRestraint);
        }

        #endregion
        
        #region Ball Usage

        /// <summary>
        /// Every fielder receives this event, and only the one whose position matches the failed
        /// fielder acts. It clears the catch and opens the error window. It picks the sweep
        /// direction from the side of its forward line where the ball's trajectory ends, shows the
        /// error icon when isError is set, and forces idle.
        /// </summary>
        public void OnCatchFailed(bool isError, Fielder failedFielder)
        {
            if(failedFielder.DefensivePosition == DefensivePosition)
            {
                _catch.Reset();

                ErrorEndTime = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime + FielderConstants.PostErrorTime;

                // Tests the trajectory end against a point one unit to the fielder's right,
                // relative to the line through the fielder along its forward direction.
                bool isBallOnRightSize = VectorTools.PointsSameSide(ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory.GetEndPosition().ToVector2XZ(),
                                                                    GetXZPosition() + transform.right.ToVector2XZ(), 
                                                                    GetXZPosition(), GetXZPosition() + transform.forward.ToVector2XZ());

                //Decides where to look at after catch the ball.
                _lookDir = isBallOnRightSize ? 1.0f : -1.0f;
                _lookAngleInCrement = kMaxAngleCycle / FielderConstants.PostErrorTime;
                
                if (isError)
                {
                    ShowErrorIcon(FielderConstants.ErrorIconDisplayTime);
                }

                Mecanim.ResetTrigger(DefAnimHelper.IsCatchHash);
                PlayAnim(DefAnimHelper.AnimType.LocomotionState);

                ForceIdle();
            }
        }
        
        public void ResetTag()
        {
            Tag = new TagInfo();
        }
        
        /// <summary>
        /// Classifies by the 2D cross product of the ball-minus-player vector with the player
        /// position itself, using a dead band of 15. Above 15.001 is Left, below -14.999 is Right,
        /// and anything between is Middle. A playerPos equal to the zero vector is treated as not
        /// given, so the fielder's own position is used.
        /// </summary>
        public CatchSide GetCatchSide(Vector3 ballPosition, Vector3 playerPos = new Vector3())
        {
            float sideTolerance = 15.0f;
            
            Vector2 playerPosition = GetPosition().ToVector2XZ();
            if(playerPos != new Vector3())
            {
                playerPosition = playerPos.ToVector2XZ();
            }
            
            CatchSide catchSide;
            Vector2 ballToPlayerPos = ballPosition.ToVector2XZ() - playerPosition;
            var cross = ballToPlayerPos.Cross(playerPosition);
            if (cross > 0.001f + sideTolerance)
            {
                catchSide = CatchSide.Left;
            }
            else if (cross < 0.001f - sideTolerance)
            {
                catchSide = CatchSide.Right;
            }
            else
            {
                catchSide = CatchSide.Middle;
            }

            return catchSide;
        }
        
        /// <summary>
        /// Walks the heights from Ground upward and returns the first whose maximum catch height
        /// covers the value, or None above every maximum. With a Ground maximum of 0.3 and a Low
        /// maximum of 1.0, a height of 0.6 gives Low.
        /// </summary>
        public CatchHeight GetCatchHeight(float height)
        {
            
            for (var heightType = CatchHeight.Ground; heightType < CatchHeight.Count; heightType += 1)
            {
                if(height <= FielderConstants.GetMaxCatchHeight(heightType))
                    return heightType;
            }

            return CatchHeight.None;
        }

        #endregion

        #region Movement
        /// <summary>
        /// Extrapolates the ball linearly from the zone start: its position at time + timeOffset is
        /// StartPosition + HorizontalVelocity x (time + timeOffset - StartTime). The result is that
        /// position minus the fielder's XZ position.
        /// </summary>
        private Vector2 GetPlayerToBall(BaseballTrajectory trajectory, CatchZone catchZone, float time, float timeOffset)
        {
            var ballLocation = catchZone.StartPosition - catchZone.HorizontalVelocity * (catchZone.StartTime - time - timeOffset);
            return ballLocation - GetXZPosition();
        }

        /// <summary>
        /// Catch time if the fielder stays put; the candidate start is the latest of zone start,
        /// minimum catch time and now. Jumping catches, or a start past the zone end, give positive
        /// infinity. If the ball is already inside the subdivision radius at the start, that start
        /// is used. Otherwise the entry time is solved, then the exit time, and the catch happens
        /// at the later of now and entry, provided entry is within the zone and now is no later
        /// than the earlier of exit and zone end.
        /// </summary>
        private float InterceptCatchZoneWithFielderIdle(BaseballTrajectory trajectory, float currentTime, float minimumCatchTime, CatchZone catchZone, eCatchType catchType, int subdivisionIndex)
        {
            float catchTime = float.PositiveInfinity;

            if (catchType != eCatchType.Jumping)
            {
                Vector2 fielderPosition = GetXZPosition();
                var subdivisionRadius = catchType.GetSubdivisionRadius(subdivisionIndex);
                var potentialCurrentCatchTime = Mathf.Max(catchZone.StartTime, minimumCatchTime, currentTime);
                Vector2 startPosition = trajectory.GetPosition(potentialCurrentCatchTime).ToVector2XZ();

                // If the play time is less than or equal to the end time of the catch zone...
                if (potentialCurrentCatchTime <= catchZone.EndTime)
                {
                    // Check to see if we are already within the catch radius...
                    if ((startPosition - fielderPosition).sqrMagnitude <= subdivisionRadius * subdivisionRadius)
                    {
                        // We're in the catch radius at the start position so the current play time works
                        catchTime = potentialCurrentCatchTime;
                    }
                    else
                    {
                        // Solve for enter time
                        float catchEnter;
                        var validIntercept = trajectory.Solve(fielderPosition, subdivisionRadius, potentialCurrentCatchTime, out catchEnter);

                        if (validIntercept && catchEnter <= catchZone.EndTime)
                        {
                            // Solve for exit time
                            float catchExit;
                            validIntercept = trajectory.Solve(fielderPosition, subdivisionRadius, catchEnter, out catchExit);

                            var lastPossibleCatchTime = catchZone.EndTime;
                            if (validIntercept && catchExit < lastPossibleCatchTime)
                            {
                                lastPossibleCatchTime = catchExit;
                            }

                            if (currentTime <= lastPossibleCatchTime)
                            {
                                catchTime = Mathf.Max(currentTime, catchEnter);
                            }
                        }
                    }
                }
            }

            return catchTime;
        }
        
        /// <summary>
        /// Time to run straight to the ball's position at zone start, plus timeOffset, bounded
        /// below by the minimum catch time and the zone start. totalTimeOffset is distance +
        /// timeOffset x speed, so dividing by speed gives distance / speed + timeOffset: a distance
        /// of 12 at speed 6 with offset 0.5 gives currentTime + 2.5.
        /// </summary>
        private float InterceptCatchZoneWithBallIdle(BaseballTrajectory trajectory, float currentTime, float minimumCatchTime, float runningSpeed, CatchZone catchZone, float timeOffset)
        {
            float distance = (trajectory.GetPosition(catchZone.StartTime).ToVector2XZ() - GetXZPosition()).magnitude;
            float totalTimeOffset = distance + timeOffset * runningSpeed;


            
            return Mathf.Max(minimumCatchTime, catchZone.StartTime, currentTime + totalTimeOffset / runningSpeed);
        }
        /// <summary>
        /// Finds when a fielder running at runningSpeed meets a ball moving at constant horizontal
        /// velocity v. The condition is |p + v t|^2 = (speed t)^2, with p from GetPlayerToBall,
        /// which expands to the coefficients below. For p = (10, 0), v = 0 and speed 5 this is
        /// -25t^2 + 100 = 0, so t = +/-2; the negative root is dropped and the catch time becomes 2
        /// + currentTime + timeOffset.
        /// </summary>
        private float InterceptCatchZoneWithBallAtConstantSpeed(BaseballTrajectory trajectory, float currentTime, float minimumCatchTime, float timeOffset, CatchZone catchZone, float runningSpeed)
        {
            Vector2 playerToBall = GetPlayerToBall(trajectory, catchZone, currentTime, timeOffset);
            // we think about the solution as a quadratic as you would find in the general quadratic: y = Ax^2 + Bx + C, but with some translation and sign changes
            // we solve for x: catchTimeFloat, for y: speed (which is known as average constant speed)
            // hence the A, B, C below:
            var quadraticEquationForMovingTowardBall = new QuadraticEquation(
                catchZone.HorizontalVelocity.sqrMagnitude - runningSpeed * runningSpeed,
                2 * Vector2.Dot(catchZone.HorizontalVelocity, playerToBall), 
                playerToBall.sqrMagnitude);

            float smallerCatchTimeFloat;
            float largerCatchTimeFloat;
            var resultsToQuadraticSolution = quadraticEquationForMovingTowardBall.Solve(0.0f, out smallerCatchTimeFloat, out largerCatchTimeFloat);

            // Two roots are accepted only if the larger is non-negative, and a single root only if
            // it is non-negative; any other case has no meeting time and ends in positive
            // infinity.
            if ((resultsToQuadraticSolution == 2u && largerCatchTimeFloat >= 0.0f) || (resultsToQuadraticSolution == 1u && smallerCatchTimeFloat >= 0.0f))
            {
                if (smallerCatchTimeFloat < 0.0f)
                {
                    // Move to the positive solution since we can't catch the ball in the past
                    smallerCatchTimeFloat = largerCatchTimeFloat;
                    resultsToQuadraticSolution = 1u;
                }
                
                float smallerCatchTime = smallerCatchTimeFloat + currentTime + timeOffset;
                // With a single root the upper bound stays open, so any zone start after that root
                // is reachable.
                float largerCatchTime = resultsToQuadraticSolution == 2u ? largerCatchTimeFloat + currentTime + timeOffset : float.PositiveInfinity;

                // If the zone opens while the fielder can already be at the ball, between the two
                // roots, the catch is at the zone start. Otherwise it is at the first meeting
                // time, if that falls inside the zone.
                if (catchZone.StartTime >= smallerCatchTime && catchZone.StartTime <= largerCatchTime)
                {
                    return Mathf.Max(catchZone.StartTime, minimumCatchTime);
                }
                else if (catchZone.StartTime <= smallerCatchTime && catchZone.EndTime >= smallerCatchTime)
                {
                    return Mathf.Max(smallerCatchTime, minimumCatchTime);
                }
            }

            return float.PositiveInfinity;
        }

        /// <summary>
        /// Marches forward from the later of zone start and startTime in steps of timeStep until
        /// the fielder could be at the ball's position. It then backs up one step and searches that
        /// step again with a fifth of the step size. A step of 0.5 refines to 0.1, 0.02, 0.004 and
        /// then 0.0008, at which point the call returns its start time. The ball position comes
        /// from the zone's own trajectory, with time measured from the zone start.
        /// </summary>
        private float InterceptCatchZoneWithBallDecelerating(CatchZone catchZone, float startTime, float endTime, float timeOffset, float timeStep, float runningSpeed)
        {
            if (timeStep <= 0.001f)
            {
                return startTime;
            }

            float catchTime = Mathf.Max(catchZone.StartTime, startTime);
            Vector3 fielderPosition = GetPosition();
            
            while (catchTime <= endTime)
            {
                Vector3 ballPosition = catchZone.Trajectory.GetPosition(catchTime - catchZone.StartTime);
                float timeToDestination = TimeAtDestination(fielderPosition, runningSpeed, ballPosition) + timeOffset;
                
                if (timeToDestination <= catchTime)
                {
                    catchTime -= timeStep;
                    return InterceptCatchZoneWithBallDecelerating(catchZone, catchTime, catchTime + timeStep, timeOffset, timeStep / 5, runningSpeed);
                }

                catchTime += timeStep;
            }

            return float.PositiveInfinity;
        }

        private float TimeAtDestination(Vector3 origin, float speed, Vector3 destination)
        {
            return ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime + (origin - destination).magnitude / speed;
        }
        
        public void TagRunner(TagInfo tagInfo)
        {
            Tag = tagInfo;
        }

        /// <summary>
        /// Marks the pitcher's PitcherGames stat as 1 for the defending side if it is not already,
        /// then fires the pitch event, dispatches the pitch and announces the start of the motion,
        /// in that order.
        /// </summary>
        public void Pitch(PitchData pitch)
        {
            PlayerStats playerStats = ManagerSingleton<GlobalData>.Instance.GameSetup.GetPlayerStatRecord(ManagerSingleton<BallGameModel>.Instance.GetDefenseSide(), PlayerData.Id);
            if(playerStats.PitcherGames != 1)
            {
                ManagerSingleton<GlobalData>.Instance.GameSetup.SetGameStat(ManagerSingleton<BallGameModel>.Instance.GetDefenseSide(), PlayerData.Id, PlayerStats.eStats.PitcherGames, 1);
            }
            
            SendEvent(FielderEventList.eEvents.Pitch);
            ManagerSingleton<BallGameModel>.Instance.DispatchPitch(pitch);
            ManagerSingleton<BallGameModel>.Instance.NotifyPitchMotionStarted();
        }
        
        public void DispatchAutomaticPitch()
        {
            ManagerSingleton<BallGameModel>.Instance.OnAutomaticPitch();
        }
        #endregion
        
        #region SetAnimationParams
        public void SetPitchParams(ePitchingArmSlot pitchType, ePitchingWindup windup)
        {
            int pitchTypeBlendValue = (int)pitchType;
            if (pitchType == ePitchingArmSlot.ThreeQuarter)
            {
                // we only have three animations for pitchers - we're reusing overhand for three quarter
                pitchTypeBlendValue = (int)ePitchingArmSlot.Overhand;
            }

            // Arm slot and windup reach the animator as their integer enum values.
            Mecanim.SetInt(DefAnimHelper.PitchTypeHash, pitchTypeBlendValue);
            Mecanim.SetInt(DefAnimHelper.iWindupHash, (int)windup);
        }

        public void SetStaminaAnimBlend()
        {
            // Set the desired state of the pitcher based on stamina settings
            ePitchingStaminaState pitchingStaminaState = GetPitcherStaminaState();
            // The integer value of the stamina state (VeryTired 0, Tired 1, Normal 2) becomes the
            // float blend parameter.
            Mecanim.SetFloat(DefAnimHelper.PitchStaminaHash, (float)pitchingStaminaState);
        }
        
        #region CatchAnimation
        public void SetCatch(CatchHeight height, CatchSide side, eCatchType catchType)
        {
            // The animator expects sides as -1, 0 and 1, so CatchSide's Left 0, Middle 1 and Right
            // 2 are shifted down by one.
            int sideInt = (int)side - 1;
            
            Mecanim.SetInt(DefAnimHelper.CatchHeightHash, (int)height);
            Mecanim.SetInt(DefAnimHelper.CatchSideHash, sideInt, true);

            // Chasing anims are chosen in the state machine (to simplify blending transitions), but the value passed to anim controller was using 2 = chasing, only 1 & 3 otherwise
            if (catchType == eCatchType.Chasing)
            {
                catchType = eCatchType.Standing;
            }
            
            Mecanim.SetInt(DefAnimHelper.CatchTypeHash, (int)catchType);
        }

        public void SetCatchSide(float side)
        {
            Mecanim.SetFloat(DefAnimHelper.CatchSideBlendHash, side);
        }
        
        #endregion

        #region ThrowAnim
        /// <summary>
        /// ThrowDistanceType must already be set, since it is read here; both values go to the
        /// animator as integers.
        /// </summary>
        public void SetThrowAnim(int throwAngle)
        {
            Mecanim.SetInt(DefAnimHelper.ThrowDistanceHash, (int)ThrowDistanceType);
            Mecanim.SetInt(DefAnimHelper.ThrowAngleHash, throwAngle);
        }

        #endregion

        #region IdleType
        /// <summary>
        /// localOnly is passed through to the Mecanim wrapper; DeserializeNetworkView sets this
        /// same parameter with true.
        /// </summary>
        public void SetIdleBlendValue(float blendValue, bool localOnly = false)
        {
            Mecanim.SetFloat(DefAnimHelper.IdleTypeHash, blendValue, localOnly);
        }

        public float GetCurrentIdleBlendValue()
        {
            return Mecanim.GetFloat(DefAnimHelper.IdleTypeHash);
        }

        #endregion

        #endregion

        /// <summary>
        /// SetupCatch runs on the incoming info before it is stored, so its CatchHeight and the
        /// fielder's MaxMovingSpeed are already set when _catch points at it.
        /// </summary>
        public void CatchBallAtTime(BaseballTrajectory trajectory, CatchInfo catchInfo, bool backup)
        {
            SetupCatch(trajectory, catchInfo, backup);            

            _catch = catchInfo;
        }
        
        /// <summary>
        /// For chasing catches made as backups or by an AI fielder, the speed aims to arrive about
        /// one second early: distance / (seconds left - 1), clamped between 4 and the fielding
        /// speed. With 20 to run and 6 s left, 20 / 5 = 4; with 30 and 4 s left, 30 / 3 = 10,
        /// capped at the fielding speed if that is lower. For a positive distance with 1 s or less
        /// left, the divisor is zero or negative, giving the fielding speed or 4. All other catches
        /// use the full fielding speed.
        /// </summary>
        public void SetupCatch(BaseballTrajectory trajectory, CatchInfo catchInfo, bool backup)
        {
            float constantSpeedMaxFielding = GetFieldingSpeed(backup);

            float catchTime = catchInfo.CatchTime;
            Vector3 catchLocation = trajectory.GetPosition(catchTime);
            float distanceToBall = VectorTools.DistanceBetween_XZ(catchLocation, GetPosition());
            float catchInSeconds = catchTime - ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;

            float fastestTime = catchInSeconds; // This player won't be able to get to the ball faster than this
            if(catchInfo.CatchType == eCatchType.Chasing && (backup || _fielderController.UserIsAI))
            {
                const float kExtraTime = 1.0f;
                float additionalTime = fastestTime - kExtraTime;
                
                MaxMovingSpeed = Mathf.Clamp(distanceToBall / additionalTime, _minFieldingSpeed, constantSpeedMaxFielding);
            }
            else
            {
                MaxMovingSpeed = constantSpeedMaxFielding;
            }

            // Height class is taken from the ball's position at the catch time.
            catchInfo.CatchHeight = GetCatchHeight(catchLocation.y);
        }
        
        /// <summary>
        /// Every fielder hears this event; those that did not catch drop their pending catch, and
        /// all of them fall back to normal fielding speed.
        /// </summary>
        void OnBallCaught(Fielder fielder, CatchInfo catchInfo)
        {
            if(fielder != this)
            {
                ResetCatch();
            }

            MaxMovingSpeed = GetFieldingSpeed(false);
        }

        /// <summary>
        /// Restores the non-backup fielding speed.
        /// </summary>
        public void Goto(FielderAction action)
        {
            MaxMovingSpeed = GetFieldingSpeed(false);
        }

        /// <summary>
        /// Turns on root motion so the turn animation moves the fielder; Reset turns it back off.
        /// </summary>
        public void PlayHardTurn(float angle)
        {
            Mecanim.applyRootMotion = true;

            Mecanim.SetFloat(DefAnimHelper.TurnAngleHash, angle);
            Mecanim.SetTrigger(DefAnimHelper.HardTurnHash);
        }

        /// <summary>
        /// With a remaining distance of 20 that falls in the medium band and a medium release
        /// distance of 2, the result is 18.
        /// </summary>
        public float GetThrowDistance(Vector2 throwPosition, Vector2 throwLocation, out eThrowDistance distanceType)
        {
            // Subtract the ball catch radius for standing throws to fix issue where throws got TOO fast at a certain point
            float catchRadius = eCatchType.Standing.GetSubdivisionRadius(0);
            float throwDistance = Vector2.Distance(throwPosition, throwLocation) - catchRadius;

            // Check if we should play a no throw release distance to avoid doing the 360 spin back to back (which was canceling out his action completely)
            if (throwDistance <= FielderConstants.GetThrowReleaseDistance(eThrowDistance.Short) + 0.001f)
            {
                distanceType = eThrowDistance.Short;
                return float.PositiveInfinity;
            }

            // Determine which animation type will be played
            distanceType = GetDistanceAnimType(throwDistance);
            
            // Get the actual distance we will be throwing, which is between where we are now and our new release position
            float actualDistance = throwDistance - FielderConstants.GetThrowReleaseDistance(distanceType);

            return actualDistance;
        }

        /// <summary>
        /// Above MaxMediumThrowDistance is Long, above MaxShortThrowDistance is Medium, and
        /// anything else, including exactly the short maximum, is Short.
        /// </summary>
        private eThrowDistance GetDistanceAnimType(float distance)
        {
            if (distance > FielderConstants.MaxMediumThrowDistance)
            {
                return eThrowDistance.Long;
            }
            else if (distance > FielderConstants.MaxShortThrowDistance)
            {
                return eThrowDistance.Medium;
            }
            else
            {
                return eThrowDistance.Short;
            }
        }

        public ThrowLocation GetThrowLocation()
        {
            return ManagerSingleton<BallGameModel>.Instance.GetThrowLocation(Throw.LocationType);
        }

        /// <summary>
        /// Uses Unity's Vector3 equality, which accepts only very small differences.
        /// </summary>
        public bool IsAtTarget(Vector3 target)
        {
            return target == GetPosition();
        }
        
        /// <summary>
        /// The constraint admits enum types; the value is forwarded unchanged to the event
        /// receiver.
        /// </summary>
        public void SendEvent<T>(T ae_Event) where T : struct, IComparable, IFormattable, IConvertible
        {
            _eventReceiver.SendEvent(ae_Event);
        }
        
        public void SetIdle()
        {
            _stateMachine.ChangeState(typeof(FielderStateIdle));
        }

        /// <summary>
        /// Needs a catch type to be set; otherwise it logs an error and leaves the state unchanged.
        /// </summary>
        public void ForceCatchBallAnimation()
        {
            if(Catch.CatchType != eCatchType.None)
            {
                _stateMachine.ChangeState(typeof(FielderStateCatchBall));
            }
            else
            {
                Debug.LogError("Forcing a catch with no Catch info for fielder " +this.DefensivePosition);
            }
        }

        /// <summary>
        /// Clears the role's action first, then stops movement and switches to idle; FielderRole
        /// must exist for this to run.
        /// </summary>
        public void ForceIdle()
        {
            FielderRole.Reset();
            MovingSpeed = 0;
            MoveDirection = Vector3.zero;
            SetIdle();
        }
        
        /// <summary>
        /// Drawn at height 1, using the radius of the given subdivision and the catch type's color.
        /// </summary>
        public void DrawCatchRadius(eCatchType catchType, int subdivisionIndex, uint resolution)
        {
            Vector3 auraPosition = GetPosition();
            auraPosition.y = 1f;
            DebugTools.DrawCircle(auraPosition, catchType.GetSubdivisionRadius(subdivisionIndex), (int)resolution, catchType.GetColor());
        }

        // Returns time it would take this fielder to run towards the position specified
        public float GetRunTimeToPosition(Vector2 position)
        {
            // Uses the current MaxMovingSpeed, which SetupCatch may have lowered; a distance of 12
            // at speed 6 takes 2 s.
            Vector2 currentPosition = GetXZPosition();
            float distance = (currentPosition - position).magnitude;
            float time = distance / MaxMovingSpeed;

            return time;
        }

        /// <summary>
        /// Ownership is compared by defensive position, not by object identity.
        /// </summary>
        public bool HasBall
        {
            get { return null != Baseball && null != Baseball.Owner && Baseball.Owner.DefensivePosition == DefensivePosition; }
        }
        
        public void OnReachedRunningPosition()
        {
        }

        /// <summary>
        /// Also clears the pending throw reception flag set by ReceiveThrow.
        /// </summary>
        public void ResetCatch()
        {
            _catch = new CatchInfo();
            ReceiveNextThrow = false;
        }

        // Only set the new runDownCoverInfo if it is further along to the next base than the existing one, if runDownCoverInfo is null then it means there is no runDownCoverInfo yet
        bool IsNewRundownForward(RunDownCoverInfo oldRundownInfo, eBaseType firstBase, eBaseType nextBase)
        {
            // If we had no cover info previously, we obviously want to use this new one
            if (oldRundownInfo == null)
            {
                return true;
            }

            // Default to the old rundown information since this is what we have now
            Runner targetRunner = oldRundownInfo.RunDownTarget;

            // Comparing based on the current cover's next base, and this new cover's next base doesn't make sense if the runner has no cover information
            if (targetRunner.runDownCoverInfo == null)
            {
                return true;
            }

            // Compares the largest integer base value in the target runner's current cover pair
            // with the largest in the new pair. An old maximum of 2 against a new one of 3 accepts
            // the new record, while an equal or smaller maximum keeps the old one.
            int oldStartBase = (int)targetRunner.runDownCoverInfo.StartBase;
            int oldNextBase = (int)targetRunner.runDownCoverInfo.NextBase;
            int newStartBase = (int)firstBase;
            int newNextBase = (int)nextBase;

            int oldMaxBase = Math.Max(oldStartBase, oldNextBase);
            int newMaxBase = Math.Max(newStartBase, newNextBase);

            // If this rundown is even or backwards then we want to keep our current rundown, cancel this rundown
            if (newMaxBase <= oldMaxBase)
            {
                return false;
            }

            // Otherwise, since this is a more forward rundown, we want to return true so the new rundown gets used
            return true;
        }
        
        public void CancelRundown()
        {
            runDownCoverInfo = null;
        }
        
        /// <summary>
        /// The new record stores only the target runner; the return value tells whether the record
        /// was replaced.
        /// </summary>
        public bool SetNewRundownInformation(eBaseType firstBase, eBaseType nextBase, Runner runner)
        {
            if (IsNewRundownForward(runDownCoverInfo, firstBase, nextBase))
            {
                // Create a new cover information wrapper and return true so the new cover gets accepted
                runDownCoverInfo = new RunDownCoverInfo();
                runDownCoverInfo.RunDownTarget = runner;
                return true;
            }

            // Otherwise the new cover doesn't show a forward progression in the rundown, return the old cover information to signify we didn't change it
            return false;
        }
        
        /// <summary>
        /// The role starts covering only when the record was replaced, using the defensive position
        /// that covers coveringBase.
        /// </summary>
        public void StartRunDownCover(eBaseType coveringBase, eBaseType nextBase, Runner runner, eCoverType coverType, Vector3 coverPosition)
        {
            if (SetNewRundownInformation(coveringBase, nextBase, runner))
            {
                FielderRole.StartRunDownCover(coverPosition, coveringBase.GetDefensivePosition());
            }
        }

        /// <summary>
        /// Clears catch and throw data, halts movement and clears the pitch-started flag.
        /// </summary>
        public void Stop()
        {
            ResetCatch();
            Throw.Reset();
            MovingSpeed = 0f;
            MoveDirection = Vector3.zero;
            PitchStarted = false;
        }

        /// <summary>
        /// The ball's position at the reception time is pushed forward along the throw's starting
        /// horizontal direction by the standing catch radius. Only its height is used, to set the
        /// catch height of a fresh CatchInfo. ReceiveNextThrow stays set until ResetCatch.
        /// </summary>
        public void ReceiveThrow(float receptionTime)
        {
            Vector3 receptionLocation = Baseball.Trajectory.GetPosition(receptionTime);
            var horVel = new Vector3(Baseball.Trajectory.StartHorizontalVelocity.x, 0, Baseball.Trajectory.StartHorizontalVelocity.y);
            var offsetAmount = eCatchType.Standing.GetSubdivisionRadius(0) * horVel.normalized;
            receptionLocation += offsetAmount;

            _catch = new CatchInfo();
            Catch.CatchType = eCatchType.Standing; // just using a dummy type to make the info have some meaning
            Catch.CatchHeight = GetCatchHeight(receptionLocation.y);

            ReceiveNextThrow = true;
        }
        
        public void CancelPitchCatch()
        {
            _stateMachine.ChangeState<FielderStateIdle>();
        }
        
        public void SetPitchCatch()
        {
            _stateMachine.ChangeState<FielderStateCatchPitch>();
        }
        
        public bool IsCatcher()
        {
            return DefensivePosition == eDefensePosition.ke_Catcher;
        }
        
        public bool IsPitcher()
        {
            return DefensivePosition == eDefensePosition.ke_Pitcher;
        }
        
        public bool IsOutfielder()
        {
            return DefensivePosition.IsOutfielder();
        }
        
        public bool IsInfielder()
        {
            return DefensivePosition.IsInfielder();
        }

        [DebugMenuInspect("No name", "No Category")]
        string Stamina { get { return GamePlayerData.Stamina + "/" + GamePlayerData.MaxStamina; } }
        
        /// <summary>
        /// Debug-menu action that leaves the pitcher with one stamina point.
        /// </summary>
        [DebugMenuInvoke("No name")]
        void Force_Pitcher_Substitution()
        {
            GamePlayerData.Stamina = 1;
        }

        /// <summary>
        /// Takes the percent of stamina left and compares it with two thresholds from the pitch
        /// constants: above the tired threshold is Normal, above the very-tired threshold is Tired,
        /// otherwise VeryTired. With thresholds of 50 and 25, 30 of 100 stamina gives 30 and so
        /// Tired.
        /// </summary>
        public ePitchingStaminaState GetPitcherStaminaState()
        {
            ePitchingStaminaState staminaState;
            
            var staminaRatio = (GamePlayerData.Stamina / GamePlayerData.MaxStamina) * 100.0f;
            if(staminaRatio > ManagerSingleton<PitchCalculator>.Instance.PitchConstants.TiredPitcherThreshold)
            {
                staminaState = ePitchingStaminaState.Normal;
            }
            else if(staminaRatio > ManagerSingleton<PitchCalculator>.Instance.PitchConstants.VeryTiredPitcherThreshold)
            {
                staminaState = ePitchingStaminaState.Tired;
            }
            else
            {
                staminaState = ePitchingStaminaState.VeryTired;
            }

            return staminaState;
        }

        #region Pitcher Functions


        /// <summary>
        /// Projects the pitcher's offset from its default spot onto its right vector and divides
        /// the length by PitcherMaxMoveDistance. The sign is negated, so half the maximum distance
        /// to the right gives -0.5 and to the left +0.5.
        /// </summary>
        public float GetPitchingRubberPositionRatio()
        {
            Vector2 fielderPos = GetXZPosition();

            Vector2 defaultPitcherPos = ManagerSingleton<BallGameModel>.Instance.GetFielderDefaultPosition(eDefensePosition.ke_Pitcher).position.ToVector2XZ();
            Vector2 pitcherDisplacement = fielderPos - defaultPitcherPos;
            Vector2 pitcherRightVector = GetTransform_Right().ToVector2XZ();
            Vector2 posVector = pitcherDisplacement.Project(pitcherRightVector);
            float posRatio = posVector.magnitude / FielderConstants.PitcherMaxMoveDistance;

            return -Mathf.Sign(Vector2.Dot(posVector, pitcherRightVector)) * posRatio;

        }

        /// <summary>
        /// Moves through the CharacterController so its collision handling applies to the
        /// displacement from GetMoveDisplacement.
        /// </summary>
        public override void MoveToward(Vector3 target, float maxDistance)
        {
            Vector3 displacement = GetMoveDisplacement(target, maxDistance);
            _characterController.Move(displacement);
        }
        #endregion
        
        /// <summary>
        /// After the base class sets visibility, a held ball is put on the "Baseball" render layer.
        /// </summary>
        protected override void UpdateVisibility(bool firstBaseCameraActive, bool thirdBaseCameraActive)
        {
            base.UpdateVisibility(firstBaseCameraActive, thirdBaseCameraActive);
            
            if (HasBall)
            {
                Utilities.SetRenderLayer(Baseball.transform, "Baseball");
            }
        }
        
        [RPC]
        void RPC_ShowErrorIcon(float duration)
        {
            ShowErrorIcon(duration);
        }
        
        /// <summary>
        /// Does nothing if the icon is already showing. Non-observers broadcast the RPC and start a
        /// timer task that hides the icon after duration; observers wait for the hide RPC instead.
        /// </summary>
        private void ShowErrorIcon(float duration)
        {
            if(!_errorIcon.activeSelf)
            {
                _errorIcon.SetActive(true);

                // Skip this for network observers, just let the RPC turn it off
                if (!IsNetworkObserver)
                {
                    SendServerToClientRPC("RPC_ShowErrorIcon", RPCMode.Others, duration);
                    _hideErrorIcon = new TaskSequence(new TimerTask(duration, false), new DelegateTask(() => HideErrorIcon()));
                }
            }
        }
        
        [RPC]
        void RPC_HideErrorIcon()
        {
            HideErrorIcon();
        }
        
        /// <summary>
        /// Broadcasts the hide and drops the timer task; a second call does nothing because the
        /// icon is already inactive.
        /// </summary>
        private void HideErrorIcon()
        {
            if (_errorIcon.activeSelf)
            {
                SendServerToClientRPC("RPC_HideErrorIcon", RPCMode.Others);
                _errorIcon.SetActive(false);
                _hideErrorIcon = null;
            }
        }
        
        /// <summary>
        /// Picks the controller by the integer value of the throw side.
        /// </summary>
        protected override RuntimeAnimatorController GetRuntimeAnimationController()
        {
            return _defenseAnimationController[(int)PlayerData.ThrowSide];
        }

        #region Global Helmet Functionality
        private void UpdateHeadPiece(CameraMode mode)
        {
        }
        #endregion
        #region Global Chestplate Functionality

        
        /// <summary>
        /// Runs only once a plate with joints exists. It pins the plate root to the fielder, then
        /// copies world position, rotation and local scale from each body joint to the plate joint
        /// at the same index, stopping at the end of the shorter list. The plate is shown after the
        /// first copy.
        /// </summary>
        private void UpdateChestPiece()
        {
            if (ChestPlate != null && _chestPlateTransforms.Count > 0)
            {
                ChestPlate.transform.position = this.transform.position;
                ChestPlate.transform.rotation = this.transform.rotation;

                for (int i = 0; i < _chestPlateTransforms.Count && i < AllBodyJointTransforms.Count; ++i)
                {
                    Transform chestPlateTransform = _chestPlateTransforms[i];
                    Transform bodyTransform = AllBodyJointTransforms[i];
                    

                    if (chestPlateTransform != null && bodyTransform != null)
                    {
                        chestPlateTransform.transform.position = bodyTransform.transform.position;
                        chestPlateTransform.transform.rotation = bodyTransform.transform.rotation;
                        chestPlateTransform.transform.localScale = bodyTransform.transform.localScale;
                    }
                }

                if (ChestPlate.activeSelf == false)
                {
                    ChestPlate.SetActive(true);
                }
            }
        }


        /// <summary>
        /// Collects every child transform, the root included, whose name contains "joint"
        /// (case-sensitive), in GetComponentsInChildren order; that order has to line up with
        /// AllBodyJointTransforms for the index pairing to work.
        /// </summary>
        private void InitChestPlateTransform()
        {
            Transform[] chestPlateTransformJoints = ChestPlate.GetComponentsInChildren<Transform>();
            for (int i=0; i < chestPlateTransformJoints.Length ; ++i)
            {
                Int32 idx = chestPlateTransformJoints[i].gameObject.name.IndexOf("joint");
                if (idx != -1)
                {
                    _chestPlateTransforms.Add(chestPlateTransformJoints[i]);
                }
            }

            ChestPlate.transform.localScale = this.transform.localScale;

            // Stays hidden until UpdateChestPiece has posed it.
            ChestPlate.SetActive(false);
        }
        #endregion
        #region Global Camera Functionality

        
        /// <summary>
        /// Body materials get the fielding-view shader in fielding mode and the batting-view shader
        /// in every other mode.
        /// </summary>
        protected override void OnCameraModeChanged(CameraMode mode)
        {
            base.OnCameraModeChanged(mode);
            
            UpdateHeadPiece(mode);
            if (mode == CameraMode.Fielding)
            {
                SetShaderOnBodyMaterials(ManagerSingleton<PlayerFactory>.Instance.FieldingViewShader);
            }
            else
            {
                SetShaderOnBodyMaterials(ManagerSingleton<PlayerFactory>.Instance.BattingViewShader);
            }
        }
        #endregion
        
        private void OnNetworkInstantiate(NetworkMessageInfo info)
        {
            ManagerSingleton<PlayerFactory>.Instance.OnNetworkInstanceCreated(this);
        }
        
        [RPC]
        void RPC_HUDView_SetFocusedFielder()
        {
            UIScreenFactory.HUDMenuViewInstance.SetFocusedFielder(this);
        }

        #region ToStringOverrides

        public override string ToString()
        {
            return base.ToString() + " " + DefensivePosition;
        }
        #endregion

        /// <summary>
        /// Adds the hand-switch handler; UnsubscribeAnimationEvents removes it and skips the
        /// removal when no dispatcher exists.
        /// </summary>
        protected override void SubscribeAnimationEvents()
        {
            base.SubscribeAnimationEvents();
            
              AnimationEventDispatcher.OnCatchSwitchHandsAnimEvent                                += OnCatchSwitchHands;
        }

        protected override void UnsubscribeAnimationEvents()
        {
            base.UnsubscribeAnimationEvents();
            
            if (null != AnimationEventDispatcher)
            {
                AnimationEventDispatcher.OnCatchSwitchHandsAnimEvent                            -= OnCatchSwitchHands;
            }
        }
        
        /// <summary>
        /// False when no dispatcher exists yet.
        /// </summary>
        public bool IsFocused
        {
            get { return ManagerSingleton<BallGameModel>.Instance.FielderDispatcher != null && ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.FocusedFielder == this; }
        }

        /// <summary>
        /// One role per position: first, second and third base share BasemanRole, and all three
        /// outfield positions share OutfielderRole. An unmapped position logs an error and leaves
        /// the role null, which skips Init and the action callback.
        /// </summary>
        public void CreateFielderRole()
        {
            switch (DefensivePosition)
            {
                case eDefensePosition.ke_Catcher:
                    FielderRole = new CatcherRole(this);
                    break;
                case eDefensePosition.ke_Pitcher:
                    FielderRole = new PitcherRole(this);
                    break;
                case eDefensePosition.ke_FirstBase:
                case eDefensePosition.ke_SecondBase:
                case eDefensePosition.ke_ThirdBase:
                    FielderRole = new BasemanRole(this);
                    break;
                case eDefensePosition.ke_Shortstop:
                    FielderRole = new ShortStopRole(this);
                    break;
                case eDefensePosition.ke_LeftField:
                case eDefensePosition.ke_CenterField:
                case eDefensePosition.ke_RightField:
                    FielderRole = new OutfielderRole(this);
                    break;
                default:
                    Debug.LogError(string.Format("Fielder::CreateRole attempted to create a role for a position that doesn't exist [{0}]", DefensivePosition));
                    break;
            }
            
            if (FielderRole != null)
            {
                FielderRole.Init();
                FielderRole.OnActionChanged = OnFielderActionChanged;
            }
        }

        /// <summary>
        /// A null action also stops movement.
        /// </summary>
        void OnFielderActionChanged(ActionBase newAction)
        {
            if (newAction == null)
            {
                _actionStr = String.Empty;
                MovingSpeed = 0.0f;
            }
            else
            {
                _actionStr = newAction.Name;
            }
        }
 
        /// <summary>
        /// Sums the XZ steer forces of the colliding front feelers only.
        /// </summary>
        public override Vector2 SteeringForce()
        {
            Vector2 totalForce = _leftSteeringCollider.Colliding ? _leftSteeringCollider.SteerForce.ToVector2XZ() : Vector2.zero;
            totalForce += (_middleSteeringCollider.Colliding ? _middleSteeringCollider.SteerForce.ToVector2XZ() : Vector2.zero);
            totalForce += _rightSteeringCollider.Colliding ? _rightSteeringCollider.SteerForce.ToVector2XZ() : Vector2.zero;
            return totalForce;
        }        
        
        /// <summary>
        /// Only a CatchBall or Support action with triggerCatch set runs the error check, and other
        /// action types do nothing. With no action at all, it logs a warning and forces idle.
        /// </summary>
        public void CheckForErrorsOnBallCaughtByAnim()
        {
            if (CurrentAction != null)
            {
                if (CurrentAction.ActionType == eActionType.CatchBall)
                {
                    #pragma warning disable
                    CatchBall ca = CurrentAction as CatchBall;
                    #pragma warning restore
                    if (ca.triggerCatch)
                    {
                        ca.CheckForErrorsOnBallCaught();
                    }
                }
                else if (CurrentAction.ActionType == eActionType.Support)
                {
                    #pragma warning disable
                    Support ca = CurrentAction as Support;
                    #pragma warning restore
                    if (ca.triggerCatch)
                    {
                        ca.CheckForErrorsOnBallCaught();
                    }
                }
            }
            else
            {
                Debug.LogWarning(ToString() + " is checking if he should make an error on catch but isn't in the catch or support action");
                ForceIdle();
            }
        }

        #region State Synchronization

        /// <summary>
        /// Writes the idle blend compressed to one byte and, for the catcher only, one more signed
        /// byte with the catch side. DeserializeNetworkView has to read exactly these bytes in the
        /// same order.
        /// </summary>
        public override void SerializeNetworkView(BinaryWriter writer)
        {
            base.SerializeNetworkView(writer);
            
            writer.Write(FloatCompression.FloatToByte(Mecanim.GetFloat(DefAnimHelper.IdleTypeHash), 1));

            if(DefensivePosition == eDefensePosition.ke_Catcher)
                writer.Write((sbyte)Mecanim.GetInt(DefAnimHelper.CatchSideHash));
        }

        public override void DeserializeNetworkView(BinaryReader reader, int number)
        {
            base.DeserializeNetworkView(reader, number);
            DeserializeNetworkView(this, reader, (eDefensePosition)number);
        }

        /// <summary>
        /// Reads and discards this fielder's bytes when no instance exists, so the stream stays
        /// aligned for the next object.
        /// </summary>
        public static void FlushStreamData(int objectNumber, BinaryReader reader)
        {
            Player.FlushStreamData(reader);
            DeserializeNetworkView(null, reader, (eDefensePosition)objectNumber);
        }

        /// <summary>
        /// With a null fielder the values are read but not applied; the defensive position decides
        /// whether the catch-side byte is present.
        /// </summary>
        private static void DeserializeNetworkView(Fielder fielder, BinaryReader reader, eDefensePosition defensePosition)
        {
            sbyte idleTypeValue = reader.ReadSByte();
            if(fielder != null)
                fielder.Mecanim.SetFloat(DefAnimHelper.IdleTypeHash, FloatCompression.ByteToFloat(idleTypeValue, 1), true);

            if(defensePosition == eDefensePosition.ke_Catcher)
            {
                sbyte catchSideValue = reader.ReadSByte();
                if(fielder != null)
                    fielder.Mecanim.SetInt(DefAnimHelper.CatchSideHash, catchSideValue, true);
            }
        }

        public override eStateSyncedObjectType StateSyncedObjectType { get { return eStateSyncedObjectType.Fielder; } }
        /// <summary>
        /// The sync number is the defensive position, which the deserializers cast back to
        /// eDefensePosition.
        /// </summary>
        public override int StateSyncedObjectNumber { get { return (int)DefensivePosition; } }
        public override int StateSyncSkipPerUpdate { get { return 0; } }
        /// <summary>
        /// Only the focused fielder keeps syncing while invisible.
        /// </summary>
        protected override bool StopNetworkSyncWhenInvisible { get { return !IsFocused; } }

        #endregion
        
        #region Classes

        /// <summary>
        /// SetThrowAnim sends these values to the animator as integers.
        /// </summary>
        public enum eThrowDistance
        {
            Short = 0,
            Medium,
            Long
        }

        /// <summary>
        /// Throw kind and target; LocationType can only change through Set and Reset, and the
        /// fielder's ThrowingToLocation tests it.
        /// </summary>
        public class ThrowInfo
        {
            private eThrowLocation __locationType = eThrowLocation.ke_None;
            
            private eThrowType _type = eThrowType.None;
            
            private Vector3 _throwLocation;
            
            [DebugMenuInspect("No name", "No Category")]
            public eThrowType Type
            {
                get
                {
                    return _type;
                }
                set
                {
                    _type = value;
                    Validate();
                }
            }

            [DebugMenuInspect("No name", "No Category")]
            public eThrowLocation LocationType
            {
                get
                {
                    return __locationType;
                }
                private set
                {
                    __locationType = value;
                    Validate();
                }
            }
            
            public Vector3 ThrowLocation
            {
                get
                {
                    return _throwLocation;
                }
                set
                {
                    _throwLocation = value;
                }
            }

            /// <summary>
            /// The type is assigned directly and the location through its setter.
            /// </summary>
            public void Set(eThrowType type, eThrowLocation locationType)
            {
                _type = type;
                LocationType = locationType;
                Validate();
            }

            public void Reset()
            {
                _type = eThrowType.None;
                LocationType = eThrowLocation.ke_None;
                Validate();
            }

            /// <summary>
            /// True for any type other than None, whatever LocationType holds.
            /// </summary>
            public bool Throwing
            {
                get { return Type != eThrowType.None; }
            }

            private void Validate()
            {
            }
        }
        
        public class CoverageInfo
        {
            public eThrowLocation ThrowLocation { get; set; }
            
            public Vector2 CoverLocation { get; set; }
            
            public float CoverageStartTime { get; set; }
        }
        
        /// <summary>
        /// GetCatchHeight checks Ground through Jump in this order, and Count bounds that loop.
        /// </summary>
        public enum CatchHeight
        {
            None = -1,
            Ground,
            Low,
            Medium,
            High,
            Reaching,
            Jump,

            Count
        }

        /// <summary>
        /// SetCatch shifts these values down by one before sending them to the animator.
        /// </summary>
        public enum CatchSide
        {
            None = -1,
            Left,
            Middle,
            Right,

            Count
        }

        public enum ePitchingMotionType
        {
            // these values coincide to the animation state for this pitching movement type
            WindUp = 0,
            Stretch = 1,
            
            Count
        }

        /// <summary>
        /// Ordered from most to least tired; SetStaminaAnimBlend sends the value as a float blend.
        /// </summary>
        public enum ePitchingStaminaState
        {
            VeryTired = 0,
            Tired = 1,
            Normal = 2
        }

        /// <summary>
        /// SetNewRundownInformation fills only RunDownTarget.
        /// </summary>
        public class RunDownCoverInfo
        {
            public Runner RunDownTarget { get; set; }
            
            public eBaseType NextBase { get; set; }
        }
        #endregion
    }
}
