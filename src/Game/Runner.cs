/*
 * Drives one offensive player through a play, first as the batter at the plate and then as a
 * baserunner. Commands such as RunToNextBase, ReturnToCurrentBase, StealNextBase, RunDouble,
 * ApproachBase and GoBackToDugout set status flags, RunningMode and TargetBase, then put a new
 * action object into CurrentAction. Execute forwards each tick to the batter or runner controller
 * and then to the RunnerStateMachine. Arrival flows back through OnTargetReached and
 * DispatchBaseTouched, which move CurrentBase and NextBase and raise OnBaseTouched and
 * OnStandingAtBase. Rule queries such as ForcedBaseType, IsTaggable and TimeToBase read the shared
 * BallGameModel, Reset restores per-play state, and SerializeNetworkView packs the synced state
 * into one byte.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameFramework;
using UnityEngine;
using System.Linq;
using System.IO;

namespace Game
{
	/// <summary>
	/// Awake fetches both required components with GetComponent and uses them without a null check,
	/// so these attributes keep them on the object.
	/// </summary>
	[RequireComponent(typeof(RunnerStateMachine))]
	[RequireComponent(typeof(Sellaria_EventReceiver))]
	public class Runner : RBIAgent, IDisposable
    {
	#region Constants
        /// <summary>
        /// Matched by SetHelmetColor against material.name. Materials taken from renderer.materials
        /// are per-renderer instances, which Unity names with the " (Instance)" suffix.
        /// </summary>
        private const string kHelmetMaterialName = "Batting_Helmet_Mat (Instance)";
		/// <summary>
		/// Added once in TimeToBase when the runner's current TargetBase is not the first base on
		/// the computed path.
		/// </summary>
		private const float kDirectionChangeAnimationDuration = 0.7f;

		private static readonly float[] SlideExtraReachDistances = { 2, 2 };

		private const float kPreSlideAnimationTime = 0.8333333f;
		private const float kPostSlideAnimationTime = 0.16666666f;

		/// <summary>
		/// HitByPitch subtracts this from the contact time. For example, contact at 2.0 s starts
		/// the reaction at 1.9 s.
		/// </summary>
		public const float kPreHitByPitchAnimationTime = 0.1f;
		/// <summary>
		/// AvoidPitch starts the avoid animation this long before avoidTime and ends it
		/// kPostAvoidPitchAnimationTime after.
		/// </summary>
		public const float kPreAvoidPitchAnimationTime = 0.1f;
		private const float kPostAvoidPitchAnimationTime = 0.1f;

		private const float FlyBallBaseReturnDelay = 0.5f;

		private const float MinFlyBallDistanceRatio = 0.05f;
		private const float MaxFlyBallDistanceRatio = 0.8f;

		private const float _kSlideSlowDownCompensationFactor = 0.25f;

		public const float kMinimumDistanceForChangingDirection = 2.5f;
		/// <summary>
		/// Indexed by IdleType: ReadyToRun reads 0 and Stand reads 1, so this array needs one entry
		/// per IdleType member.
		/// </summary>
		private readonly static float[] _idleBlendValues = { 0, 1 };
		private const float DistanceForBaseWaiting = 4f;
	#endregion

	#region Public variables
	#endregion

	#region Private variables

		/// <summary>
		/// Only change this through CurrentAction, whose setter stops the old action when it is
		/// cleared to null.
		/// </summary>
		private RunnerAction _currentAction;

		[SerializeField]
		private GameObject _baseballBat;

		[SerializeField]
		private GameObject _baseballBatStart;

		[SerializeField]
		private GameObject _baseballBatHitSpot;

		/// <summary>
		/// Read by GetRuntimeAnimationController: index 1 is used when batting right-handed and
		/// index 0 otherwise, so the array needs at least two entries.
		/// </summary>
		[SerializeField]
		private RuntimeAnimatorController[] _offenseAnimationController;
		/// <summary>
		/// LateUpdate does nothing until this is true. Only RepositionBatterNextFrame sets it, as
		/// its last step before reactivating the runner.
		/// </summary>
		private bool _animationControllerReady;

		/// <summary>
		/// Cleared by RunToTarget, StealNextBase and GoBackToDugout. Counts toward IsInMotion and,
		/// together with VeerTargetBase, can veto ShouldTriggerApproachBase.
		/// </summary>
		public bool IsVeering = false;

		/// <summary>
		/// One-shot request: the next Execute that runs past its early returns refreshes the player
		/// name texture and clears this flag.
		/// </summary>
		private bool _setPlayerTextureAfterSubstitution;

		/// <summary>
		/// Holds the name of the running action for inspection. OnActionChanged sets it and Dispose
		/// empties it.
		/// </summary>
		[SerializeField]
		private string _actionStr = string.Empty;

		/// <summary>
		/// Set by OnActivateNewRunnerBarrier just before Reset, so that Reset takes the forceClient
		/// path for the new batter. Reset clears it on exit.
		/// </summary>
		private bool _newRunnerAtReset;

		[SerializeField]
		private float _batterLateralMovementSpeed = 0.8f;

		[SerializeField]
		private float _batterVerticalMovementSpeed = 0.8f;

		private bool _isDisposed;

		/// <summary>
		/// When not None, this replaces whatever GetApproachBaseUrgency computed.
		/// </summary>
		[SerializeField]
		private eApproachUrgency _forceApproachUrgency = Runner.eApproachUrgency.None;

		/// <summary>
		/// When set, RunningModeAllowingSlides is false in every running mode.
		/// </summary>
		[SerializeField]
		private bool _disableSlides = false;

		/// <summary>
		/// When set, OnOutAttempt takes the SafeRunner branch for any out type other than
		/// StrikeOut.
		/// </summary>
		[SerializeField]
		private bool _runnerAlwaysSafe = false;

		[SerializeField]
		private bool _debugBaseApproach = false;

		[SerializeField]
		public StateInfo StateApproachBaseStatus = new StateInfo();

		private RunnerStateMachine _runnerStateMachine;
		private Sellaria_EventReceiver _eventReceiver;
		private BatterController _batterController;
		private RunnerController _runnerController;

		/// <summary>
		/// TimeToBase adds this to the arrival time while the ChangingDirection flag is set.
		/// </summary>
		private float _remainingTimeToChangeDirection;
		private Base _currentBase;
		private Base _veerTargetBase;

		[SerializeField]
		private eThrowLocation _targetBaseLocation;

		/// <summary>
		/// ApproachBaseSetTransforms fills both slots: slot 0 gets a right-side joint and slot 1 a
		/// left-side joint (toes or fingers).
		/// </summary>
		private Transform[] _approachBaseTransforms = new Transform[2];
		[SerializeField]
		private bool _isTouchingCurrentBase;
		private bool _holdBack;
		private bool _swung;
		private bool _taggableForPickoff;
		/// <summary>
		/// Compared with RunDownContext.TurnsBeforeSpeedLoss. At or above that value, each new run
		/// toward a base adds to _runningSpeedPenalty.
		/// </summary>
		private int _changeDirectionCounter = 0;

		/// <summary>
		/// Fraction of speed lost in a rundown, capped at RunDownContext.SpeedLossMaximum. It is
		/// reset to 0 on Reset, on play reset and when a rundown ends.
		/// </summary>
		private float _runningSpeedPenalty = 0f;
		/// <summary>
		/// Speed from the player's stats as computed by UpdateStats. It is the base that penalties
		/// scale and that resets restore.
		/// </summary>
		private float _originalBaseRunningSpeed;
		/// <summary>
		/// Current speed, equal to _originalBaseRunningSpeed * (1 - _runningSpeedPenalty). For
		/// example, 8 with a 0.1 penalty gives 7.2. BaserunningSpeed applies the global factors on
		/// top.
		/// </summary>
		private float _baserunningSpeed;

		private bool _isBatting;

		private eActiveState _activeState = eActiveState.Inactive;

		private bool _isOnBench = false;

		/// <summary>
		/// float.MinValue means not touching the base. Otherwise it holds the play time at which
		/// IsTouchingCurrentBase became true.
		/// </summary>
		[SerializeField]
		private float _currentBaseReachedTime = float.MinValue;

		/// <summary>
		/// Start as empty delegates so DispatchBaseTouched and DispatchStandingAtCurrentBase can
		/// invoke them without subscriber checks.
		/// </summary>
		public System.Action<Runner, Base> OnBaseTouched = delegate {};
		public System.Action<Runner, Base> OnStandingAtBase = delegate {};
		public event ActiveStateChanged OnActiveStateChanged = delegate {};
	#endregion

	#region Delegates and Events

	#endregion

	#region Public methods/accessors
        public BattingState BattingState { get; set; }
        public SwingInfo SwingInfo { get; set; } = new SwingInfo();
		public RunDownCoverInfo runDownCoverInfo { get; set; }

		public RunnerAction CurrentAction
		{
			get 
			{ 
				return _currentAction; 
			}
			set
			{
				// Stop runs only when the action is cleared to null. Assigning one action over
				// another does not stop the old one, which is why ApproachBase, ForceIdle and
				// GoBackToDugout clear the action before assigning a new one.
				if (CurrentAction != null && value == null)
				{
					_currentAction.Stop () ;
				}
				
				_currentAction = value;
			}
		}

		/// <summary>
		/// Mirrors the new action's name into _actionStr. A null action also zeroes MovingSpeed.
		/// </summary>
		private void OnActionChanged( ActionBase newAction )
		{
			if(newAction == null)
			{
				_actionStr = string.Empty;
				MovingSpeed = 0;
			}
			else
			{
				_actionStr = newAction.Name;	
			}
		}

		/// <summary>
		/// Goes through the CurrentAction setter, so any running action is stopped before it is
		/// dropped.
		/// </summary>
		public void CurrentActionCompleted()
		{
			CurrentAction = null;
		}

		public GameObject BaseballBat{ get { return _baseballBat; } }
		public GameObject BaseballBatStart { get { return _baseballBatStart; } }
		public GameObject BaseballBatHitSpot { get { return _baseballBatHitSpot; } }

		public RuntimeAnimatorController[] AnimationController { get { return _offenseAnimationController; } }
        public bool RealBatSupported { get; set; }

		/// <summary>
		/// Bit flags identified by eStatusFlags members. Created in Awake and cleared at the end of
		/// every Reset.
		/// </summary>
		public Flags StatusFlags { get; private set; }

        public float BatterLateralMovementSpeed { get { return _batterLateralMovementSpeed; } }
        public float BatterVerticalMovementSpeed { get { return _batterVerticalMovementSpeed; } }
		public bool DebugBaseApproach { get { return _debugBaseApproach; } }
		public Transform[] ApproachBaseTransforms { get { return _approachBaseTransforms; } }

		/// <summary>
		/// Written by ShouldTriggerApproachBase as the distance to the base minus the trigger
		/// distance. Zeroed on Reset and whenever a base is touched.
		/// </summary>
		public float ApproachDistanceBlend { get; set; }

		public BatterController BatterController
		{
			get
			{
				return _batterController;
			}
			private set
			{
				// The setter disposes the previous controller before replacing it, so assigning
				// null both disposes and detaches it. Dispose and OnPlayReset rely on this.
				if (_batterController != null)
				{
					_batterController.Dispose();
				}
				_batterController = value;
			}
		}

		public RunnerController RunnerController
		{
			get
			{
				return _runnerController;
			}
			// Same ownership rule as BatterController: the old controller is disposed on
			// replacement or when set to null.
			private set
			{
				if (_runnerController != null)
				{
					_runnerController.Dispose();
				}
				_runnerController = value;
			}
		}

		public Base[] Bases { get; private set; }
		public Base StartBase { get; set; }
		public Base NextBase { get; private set; }
		public eBaseType AwardedBaseType { get; private set; }

		public float RemainingTimeToChangeDirection
		{
			get { return _remainingTimeToChangeDirection; }
			set { _remainingTimeToChangeDirection = value; }
		}

		public Base CurrentBase
		{
			get
			{
				return _currentBase;
			}
			set
			{
				if (value == _currentBase)
				{
					return;
				}

				// Setting the same base returns early and leaves NextBase untouched.
				_currentBase = value;
				// Bases are indexed first=0, second=1, third=2, home=3, so (index + 1) % 4 wraps
				// home to first. For example, third (2) gives home (3) and home (3) gives first
				// (0). A null base also clears NextBase.
				NextBase = value != null ? Bases[((int)_currentBase.Type + 1) % 4] : null;
			}
		}

		public Base VeerTargetBase
		{
			get { return _veerTargetBase; }
			set { _veerTargetBase = value; }
		}

		public eThrowLocation TargetBaseType
		{
			get
			{
				// Returns ke_None when no target base is set.
				eThrowLocation targetBaseType = eThrowLocation.ke_None;
				if (TargetBase != null)
				{
					targetBaseType = TargetBase.Type;
				}
				return targetBaseType;
			}
		}

		public Base TargetBase
		{
			get
			{
				Base targetBase = null;
				// The target is stored only as an eThrowLocation, so a non-base location (for
				// example ke_None) reads back as a null TargetBase.
				if (TargetBaseLocation.IsBase())
				{
					targetBase = Bases[(int)TargetBaseLocation];
				}
				return targetBase;
			}
			set
			{
				if (value != null)
				{
					// Stores the base's location, not the Base reference. The getter looks the
					// base up again in Bases.
					TargetBaseLocation = value.Type;
				}
				else
				{
					TargetBaseLocation = eThrowLocation.ke_None;
				}
			}
		}

		public bool IsForcedOut
		{
			get { return ForcedBaseType != eBaseType.ke_None; }
		}

		public eBaseType ForcedBaseType
		{
			get
			{
				eBaseType forcedBaseType = eBaseType.ke_None;
				// During a sacrifice fly the runner is forced back to StartBase until it has
				// retouched it after the catch. Otherwise it is forced to NextBase only when
				// IsForcedToNextBase holds.
				if (ManagerSingleton<BallGameModel>.Instance.SacrificeMode)
				{
					if (!TaggedStartBaseAfterCatch)
					{
						forcedBaseType = StartBase.BaseType;
					}
				}
				else if (IsForcedToNextBase())
				{
					forcedBaseType = NextBase.BaseType;
				}
				return forcedBaseType;
			}
		}

		public bool IsForceOutPossible
		{
			get
			{
				// True only after the ball was hit, and then only if a fly out is still possible
				// or this runner is forced.
				return ManagerSingleton<BallGameModel>.Instance.WasBallHit &&
					   (ManagerSingleton<BallGameModel>.Instance.IsFlyOutPossible || ForcedBaseType != eBaseType.ke_None);
			}
		}

		public LineupCard.PitcherEntry ResponsiblePitcher { get; set; }

		public eThrowLocation TargetBaseLocation
		{
			get { return _targetBaseLocation; }
			private set { _targetBaseLocation = value; }
		}

		public float CurrentBaseReachedTime { get { return _currentBaseReachedTime; } }

		public bool IsTouchingCurrentBase
		{
			get
			{
				return _isTouchingCurrentBase;
			}
			private set
			{
				_isTouchingCurrentBase = value;
				// Stamps the play time when touching begins and resets it to float.MinValue when
				// touching ends.
				_currentBaseReachedTime = _isTouchingCurrentBase ? ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime : float.MinValue;
			}
		}

		public bool IsStandingAtCurrentBase { get; private set; }

		public bool IsSafeAtCurrentBase
		{
			// A forced runner standing on a base is still not safe there.
			get { return IsTouchingCurrentBase && ForcedBaseType == eBaseType.ke_None; }
		}

		public bool IsInRunDown
		{
			// A rundown is marked only by non-null runDownCoverInfo. DispatchBaseTouched,
			// OnRunDownEnded, Reset and GoBackToDugout clear it.
			get { return runDownCoverInfo != null; }
		}

		public bool IsLeadoffComplete { get; set; }
		public eRunningMode RunningMode { get; private set; }
		public eOverrunContinueState OverrunContinueState { get; private set; }

		public bool HoldBack
		{
			get
			{
				return _holdBack;
			}
			set
			{
				// Every assignment of true notifies the model, repeats included. Assigning false
				// stays silent.
				_holdBack = value;
				if (_holdBack)
				{
					ManagerSingleton<BallGameModel>.Instance.OnBatterCheckedSwing();
				}
			}
		}

		public bool Swung
		{
			get
			{
				return _swung;
			}
			set
			{
				// Like HoldBack, every true assignment calls OnBatterSwung. Reset assigns false,
				// which sends no notification.
				_swung = value;
				if (_swung)
				{
					ManagerSingleton<BallGameModel>.Instance.OnBatterSwung();
				}
			}
		}

		public bool TaggableForPickoff { get { return _taggableForPickoff; } }

		public eAvoidPitchType AvoidPitchType { get; private set; }
		public float AvoidPitchStartTime { get; private set; }
		public float AvoidPitchTime { get; private set; }
		public float AvoidPitchEndTime { get; private set; }
		public float HitByPitchStartTime { get; private set; }
		public float HitByPitchTime { get; private set; }

		public eOutType OutReason { get; set; }
		public Character.eReturnToDugoutReason ReturnToDugoutReason { get; set; }
		public bool ReturnToDugout { get; set; }

		public bool EnableBaseballBatOnReset { get; set; }

		public bool IsInMotion
		{
			// Walking back to the dugout never counts as motion, even while the runner is running
			// there.
			get { return (IsRunning || IsVeering) && RunningMode != eRunningMode.Dugout; }
		}

		public bool IsIdle { get { return StatusFlags.GetFlag((uint)eStatusFlags.Idle); } }
		/// <summary>
		/// Idle wins over Running: with both flags set the runner is not running.
		/// </summary>
		public bool IsRunning { get { return StatusFlags.GetFlag((uint)eStatusFlags.Running) && !StatusFlags.GetFlag((uint)eStatusFlags.Idle); } }
		public bool IsSwinging { get { return StatusFlags.GetFlag((uint)eStatusFlags.Swinging); } }
		public bool IsBunting { get { return BattingState == BattingState.Bunting; } }

		public bool WasBunting
		{
			get
			{
				// True while the bunting idle state is either playing or being transitioned into
				// on layer 0.
				return Mecanim.GetCurrentAnimatorStateInfo(0).nameHash == OffAnimHelper.BuntingIdleStateHash ||
					   Mecanim.GetNextAnimatorStateInfo(0).nameHash == OffAnimHelper.BuntingIdleStateHash;
			}
		}

		public bool CanHitWithBunt
		{
			get
			{
				// Requires bunting idle to be the current state with no transition under way. The
				// next-state info has a name hash of 0 when nothing is transitioning.
				return Mecanim.GetCurrentAnimatorStateInfo(0).nameHash == OffAnimHelper.BuntingIdleStateHash &&
					   Mecanim.GetNextAnimatorStateInfo(0).nameHash == 0;
			}
		}

		public bool IsWalking { get { return StatusFlags.GetFlag((uint)eStatusFlags.Walking); } }
		public bool IsTagging { get { return StatusFlags.GetFlag((uint)eStatusFlags.Tagging); } }
		public bool IsWaitingForCatch { get { return StatusFlags.GetFlag((uint)eStatusFlags.WaitingForCatch); } }

		public bool IsReturningToBase
		{
			get { return StatusFlags.GetFlag((uint)eStatusFlags.ReturningToStartBase) || StatusFlags.GetFlag((uint)eStatusFlags.ReturningToPreviousBase); }
		}

		public bool IsApprochingBase
		{
			// The && binds first, so this reads as (an ApproachBase action is running) or sliding.
			// A slide counts even without a current action.
			get { return CurrentAction != null && CurrentAction.ActionType == eActionType.ApproachBase || IsSliding; }
		}

		public bool IsSliding { get { return StatusFlags.GetFlag((uint)eStatusFlags.Sliding); } }
		public bool IsLeadingOff { get { return StatusFlags.GetFlag((uint)eStatusFlags.LeadingOff); } }
		public bool IsChangingDirection { get { return StatusFlags.GetFlag((uint)eStatusFlags.ChangingDirection); } }
		public bool IsSwingToRun { get { return StatusFlags.GetFlag((uint)eStatusFlags.SwingToRun); } }

		public bool CanChangeDirection { get; set; }
		public bool StealAttempt { get; set; }
		public bool IsStealing { get; set; }
		private eDeadBallType DeadBallType { get; set; }

		public bool IsBlocked
		{
			get
			{
				// Blocked when within 2 units of the action target (squared distance 4) while the
				// target base is taken, or when a runner in front is within 2 units regardless of
				// distance to the target. For example, 1.5 units away gives 2.25 <= 4.
				float sqrDistanceToTarget = (GetPosition() - ActionTarget3()).sqrMagnitude;
				return sqrDistanceToTarget <= 4f && IsTargetBaseBlocked() || IsBlockedByRunnerInFront();
			}
		}

		/// <summary>
		/// Lifts the action's 2D target, where y holds world z, back to a 3D point at height 0.
		/// Without an action it falls back to NextBase.
		/// </summary>
		public Vector3 ActionTarget3()
		{
			if (CurrentAction != null)
			{
				return new Vector3(CurrentAction.ActionTarget.x, 0f, CurrentAction.ActionTarget.y);
			}

			return NextBase.GetPosition();
		}

		public bool RunningModeAllowingSlides
		{
			get
			{
				// Slides are allowed only when running forward or back to the previous base, and
				// never with _disableSlides set.
				return (RunningMode == eRunningMode.NextBase || RunningMode == eRunningMode.ReturningToPreviousBase) && !_disableSlides;
			}
		}

		public float WalkSpeed
		{
			get { return ManagerSingleton<BallGameModel>.Instance.RunningConstants.WalkSpeed; }
		}

		public int ChangeDirectionCounter
		{
			get { return _changeDirectionCounter; }
			set { _changeDirectionCounter = value; }
		}

		public float BaserunningSpeed
		{
			get
			{
				// Product of three factors. For example, 7 * 1.0 * 0.9 gives 6.3 units per second.
				// Every time estimate in this class divides by this value.
				return _baserunningSpeed *
					   ManagerSingleton<BallGameModel>.Instance.RunningConstants.GlobalBaserunningSpeedFactor *
					   ManagerSingleton<BallGameModel>.Instance.GetAiDifficultyValue(eDifficultyConstantType.eGlobalAiBaserunningSpeedFactor);
			}
		}

		public bool BattingRighHanded { get; private set; }

		/// <summary>
		/// A right-handed batter holds the bat on the left weapon joint and a left-handed batter on
		/// the right one.
		/// </summary>
		public Transform BatJoint { get { return BattingRighHanded ? _leftWeaponJoint : _rightWeaponJoint; } }
		public Transform HandJoint { get { return BattingRighHanded ? _rightHandJoint : _leftHandJoint; } }

		public override bool IsReadyToEndPlay
		{
			get
			{
				// A runner that is not Active never holds up the end of the play.
				if(ActiveState != eActiveState.Active)
				{
					return true;
				}

				// A batter still in a swing keeps the play open.
				bool batterSwinging = !IsOnBench && BatterController != null && IsBatting && BattingState == BattingState.Swinging;

				// A hit-by-pitch award keeps the ball in play for this runner until the award is
				// cleared.
				bool hbp = ManagerSingleton<BallGameModel>.Instance.DeadBallType == eDeadBallType.HitByPitch && AwardedBaseType != eBaseType.ke_None;
				// The ball is in play for this runner when it is not a batter who has yet to hit,
				// the field is in fielding mode, the runner is not safe, the ball is live or an
				// HBP award is pending, and, for the batter, the pitch is not a possible foul tip.
				bool ballInPlay = (!IsBatting || ManagerSingleton<BallGameModel>.Instance.WasBallHit) &&
				        ManagerSingleton<BallGameModel>.Instance.FieldingMode && !IsSafeAtCurrentBase &&
				        (!ManagerSingleton<BallGameModel>.Instance.IsBallDead || hbp) &&
				        (!IsBatter || !ManagerSingleton<BallGameModel>.Instance.IsFoulTipOrPossibleFoulTip);
				// The && binds first: the play is resolved when the ball is not in play, or when a
				// non-stealing runner faces a possible foul tip.
				bool ballResolved = !ballInPlay || !IsStealing &&
				        ManagerSingleton<BallGameModel>.Instance.IsFoulTipOrPossibleFoulTip;

				// A runner awarded home plate keeps the play open until DispatchBaseTouched clears
				// the award.
				bool awarded = AwardedBaseType == eBaseType.ke_HomePlate;

				return !batterSwinging && ballResolved && !awarded;
			}
		}

		public bool IsBatting {
			get
			{
				return _isBatting;
			}
			set
			{
				_isBatting = value;
			}
		}

		/// <summary>
		/// Whether or not the runner can be tagged by a fielder.
		/// </summary>
		public bool IsTaggable
		{
			get
			{
				// Batters, dead balls and runners with an awarded base can never be tagged. A safe
				// runner becomes taggable again during a pickoff dive back.
				return !IsBatting && 
					   !ManagerSingleton<BallGameModel>.Instance.IsBallDead && 
					   (!IsSafeAtCurrentBase || _taggableForPickoff) &&
					   AwardedBaseType == eBaseType.ke_None;
			}
		}

		/// <summary>
		/// Indicates whether this runner is the batter, this will be false if the current play is a hbp as the runner is then awarded a base
		/// </summary>
		public bool IsBatter
		{
			get
			{
				return StartBase != null && StartBase.BaseType == eBaseType.ke_HomePlate;
			}
		}
		
		public eActiveState ActiveState {
			get
			{
				return _activeState;
			}
			set
			{
				// Events fire only on a real change, and the handler runs before the bench state
				// below is updated.
				if(ActiveState != value)
				{
					_activeState = value;
					OnActiveStateChanged();

					// Inactive benches the runner and Active un-benches it. BattedIn and Retired
					// leave the bench state as it was.
					if(ActiveState == eActiveState.Inactive)
					{
						IsOnBench = true;
					}
					else if( ActiveState == eActiveState.Active)
					{
						IsOnBench = false;
					}
				}
			}
		}

		public bool IsOnBench {
			get
			{
				return _isOnBench;
			}
			set
			{
				if(_isOnBench != value)
				{
					_isOnBench = value;

					// Benching parks the runner far off the field at (-1000, -1000, -1000).
					// Leaving the bench does not move it back; Reset and batter positioning do
					// that.
					if(IsOnBench)
					{
						SetPosition(new Vector3(-1000, -1000, -1000));
					}
				}
			}
		}

		private GameObject __helmet;
		/// <summary>
		/// -1 means no helmet has been created. Otherwise it holds the PlayerFactory model index of
		/// the current helmet.
		/// </summary>
		private int __helmetIndex = -1;
		private GameObject Helmet
        {
			get { return __helmet; }
		}
        private bool ShouldInstantiateHelmet(int index)
        {
            // True whenever the requested model index differs from the stored one, including the
            // first call, when the stored index is -1.
            return __helmetIndex != index;
        }
        /// <summary>
        /// Destroys the helmet being replaced, then attaches the new one to the head joint with
        /// unit local scale. A null obj simply removes the helmet.
        /// </summary>
        private void SetHelmet(GameObject obj, int index)
        {
            if (Helmet != null)
            {
                Destroy(Helmet);
            }
            __helmet = obj;
            __helmetIndex = index;

            if (Helmet != null)
            {
                Utilities.CallOnChildren<Renderer>(Helmet.transform, SetEquipmentRenderQueueOnMaterials);
                Utilities.AttachObjectToTarget(Helmet.transform, HeadJoint);
                Helmet.transform.localScale = Vector3.one;
            }
        }

		/// <summary>
		/// Makes the next runner created start again at sync number 0.
		/// </summary>
		public static void ResetRunnerIndex()
		{
			_nextRunnerIndex = 0;
		}
	#endregion

	#region Protected methods
		protected override void Awake()
		{
			base.Awake();

			// _activeState already starts as Inactive, so this assignment raises no event and does
			// not touch the bench state.
			ActiveState = eActiveState.Inactive;
			TargetBaseLocation = eThrowLocation.ke_None;

			_runnerStateMachine = GetComponent<RunnerStateMachine>();
			// The state machine starts here, so it is running before Reset later sets its start
			// state.
			_runnerStateMachine.StartStateMachine();

			_eventReceiver = GetComponent<Sellaria_EventReceiver>();

			StatusFlags = new Flags();

        	EnableBaseballBatOnReset = true;
			// The bat starts hidden. EnableBaseballBatOnReset is set first so later EnableBat
			// calls take effect.
			BaseballBatSetActive(false);

            // These model events are unsubscribed in Dispose, which must be called to avoid
            // handlers on a dead runner.
            ManagerSingleton<BallGameModel>.Instance.OnPitcherSubstitution += OnPitcherSubstitution;
			ManagerSingleton<BallGameModel>.Instance.OnBallDead += OnBallDead;
			ManagerSingleton<BallGameModel>.Instance.OnRunDownEnded += OnRunDownEnded;

			Bases = ManagerSingleton<BallGameModel>.Instance.Bases;

			// Sync numbers cycle 0 to 7: the eighth runner gets 7 and the ninth gets 0 again.
			// StateSyncedObjectNumber reports this value.
			_runnerIndex = _nextRunnerIndex;
			_nextRunnerIndex++;

			if(_nextRunnerIndex >= 8)
			{
				ResetRunnerIndex();
			}

		}

		public override void Dispose()
		{
			// Unsubscribing is skipped when the BallGameModel singleton is no longer valid.
			_runnerStateMachine.StopStateMachine();

			if(ManagerSingleton<BallGameModel>.IsValid())
			{
				ManagerSingleton<BallGameModel>.Instance.OnRunDownEnded -= OnRunDownEnded;
				ManagerSingleton<BallGameModel>.Instance.OnPitcherSubstitution -= OnPitcherSubstitution;
				ManagerSingleton<BallGameModel>.Instance.OnBallDead -= OnBallDead;
			}

			// Both setters dispose the old controllers.
			BatterController = null;
			RunnerController = null;

			_actionStr = string.Empty;
			// Stops LateUpdate from touching joints after disposal.
			_isDisposed = true;

			base.Dispose();
		}

		protected override void LateUpdate()
		{
		    // Skips all pose work while paused, after disposal, or before the batting animation
		    // controller is ready.
		    if (GameFlowManager.IsPaused() || _isDisposed || !_animationControllerReady) return;
			
			base.LateUpdate();
			
			// Left-handed batting swaps the weapon, thigh-roll and forearm-roll joint pairs after
			// the base update. Running in LateUpdate means this overrides the pose the animator
			// wrote this frame.
			if (!BattingRighHanded)
			{
				if (_leftWeaponJoint != null && _rightWeaponJoint != null)
				{
					SwapAndMirrorTransforms(_leftWeaponJoint, _rightWeaponJoint);
				}

				if (_leftThighRollJoint != null && _rightThighRollJoint != null)
				{
					SwapRotations(_leftThighRollJoint, _rightThighRollJoint);
				}

				if (_leftForearmRollJoint != null && _rightForearmRollJoint != null)
				{
					SwapRotations(_leftForearmRollJoint, _rightForearmRollJoint);
				}
			}
		}

		/// <summary>
		/// Each transform receives the other's local position negated, and the other's local
		/// rotation with its components rearranged as (-y, x, -w, z). The first transform's values
		/// are captured before it is overwritten.
		/// </summary>
		private void SwapAndMirrorTransforms(Transform transformOne, Transform transformTwo)
		{
			Vector3 tempVector = new Vector3(-transformOne.localPosition.x, -transformOne.localPosition.y, -transformOne.localPosition.z);
			transformOne.localPosition = new Vector3(-transformTwo.localPosition.x, -transformTwo.localPosition.y, -transformTwo.localPosition.z);
			transformTwo.localPosition = tempVector;

			Quaternion tempQuat = new Quaternion(-transformOne.localRotation.y, transformOne.localRotation.x, -transformOne.localRotation.w, transformOne.localRotation.z);
			transformOne.localRotation = new Quaternion(-transformTwo.localRotation.y, transformTwo.localRotation.x, -transformTwo.localRotation.w, transformTwo.localRotation.z);
			transformTwo.localRotation = tempQuat;
		}

		protected override void SubscribeAnimationEvents ()
		{
			base.SubscribeAnimationEvents ();
			AnimationEventDispatcher.OnRunnerDropBatAnimEvent += OnRunnerDropBat;
			AnimationEventDispatcher.OnOverrunStateAnimEvent += OnOverrunStateChange;
		}

		protected override void UnsubscribeAnimationEvents ()
		{
			base.UnsubscribeAnimationEvents ();
			// The dispatcher can already be gone during teardown, so unsubscribing is guarded.
			if (null != AnimationEventDispatcher)
			{
				AnimationEventDispatcher.OnRunnerDropBatAnimEvent -= OnRunnerDropBat;
				AnimationEventDispatcher.OnOverrunStateAnimEvent -= OnOverrunStateChange;
			}
		}

		/// <summary>
		/// When this runner holds rundown info, clears it and removes the rundown speed penalty,
		/// restoring the stat speed. The runner argument is not consulted.
		/// </summary>
		private void OnRunDownEnded(Runner runner)
		{
			if(runDownCoverInfo != null)
			{
				runDownCoverInfo = null;
				_runningSpeedPenalty = 0f;
				_baserunningSpeed = _originalBaseRunningSpeed;
			}
		}

		private void OnRunnerDropBat(AnimationEvent animEvent)
		{
			// The animation event's integer parameter selects the drop variant passed to the
			// model.
			DropBat((int)animEvent.intParameter);

			// Set before EnableBat(false) so that EnableBat does not skip hiding the bat.
			EnableBaseballBatOnReset = true;
			EnableBat(false);
		}

		private void OnOverrunStateChange(AnimationEvent animEvent)
		{
			// The event's integer maps onto eOverrunContinueState: 0 Left, 1 Turning, 2 Right.
			OverrunContinueState = (eOverrunContinueState)animEvent.intParameter;
		}

        protected override void UpdateStats()
        {
            base.UpdateStats();
			// The speed stat is converted into units per second, and the original is kept so
			// rundown penalties and play resets can restore it.
			_baserunningSpeed = ManagerSingleton<BallGameModel>.Instance.AttributeContext.ConvertFromRunnerRunSpeedAttribute(PlayerData.BattingStats.GetStat(eStats.Speed));
			_originalBaseRunningSpeed = _baserunningSpeed;
        }

		public void ActivateNewRunner(LineupCard.BatterEntry lineupEntry, UniformInfo uniform, eBaseType currentBase)
		{
           // Other peers receive RPC_ActivateNewRunner and run this same method there, always with
           // home plate as the base.
           SendServerToClientRPC("RPC_ActivateNewRunner", RPCMode.Others);

			HasBattingGloves = true;
		
			BattingRighHanded = ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.BattingRightHanded;
            // The rest of activation waits on the multiplayer barrier. OnActivateNewRunnerBarrier
            // receives currentBase as its data.
            MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.ActivateNewRunner, OnActivateNewRunnerBarrier, currentBase);

			ManagerSingleton<MultiplayerManager>.Instance.StateSyncNetworkView.AddStateSyncedObject(this);
        }

        /// <summary>
        /// Completes activation once the barrier releases: place the runner on its base, make it
        /// Active, Reset for the new play, then create controllers for the offense user's device.
        /// </summary>
        private void OnActivateNewRunnerBarrier(object data)
        {
            if (UIScreenFactory.HUDMenuViewInstance != null)
            {
				// Network observers do not update the HUD runner trackers.
				if (!IsMultiplayer || !ManagerSingleton<BallGameModel>.Instance.IsNetworkObserver)
				{
					UIScreenFactory.HUDMenuViewInstance.UpdateRunnerTrackers(this);
				}
            }

			eBaseType runnerCurrentBase = (eBaseType)data;
			// StartBase copies CurrentBase so Reset, which also sets StartBase from CurrentBase,
			// sees a consistent base.
			CurrentBase = ManagerSingleton<BallGameModel>.Instance.Bases[(int)runnerCurrentBase];
			StartBase = CurrentBase;

            ActiveState = eActiveState.Active;
      
			bool isMultiplayerPinchHitter = false;

			if(IsMultiplayer &&
				ManagerSingleton<BallGameModel>.IsValid() &&
				ManagerSingleton<BallGameModel>.Instance.CurrentAtBat != null &&
				ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.IsPinchHitter)
			{
				isMultiplayerPinchHitter = true;
			}
  
			// In a multiplayer pinch-hit, an existing batter controller is marked not ready to
			// substitute before Reset runs.
			if(ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.IsPinchHitter && IsMultiplayer && isMultiplayerPinchHitter && BatterController != null)
			{
				BatterController.BatterReadyToSubstitute = false;
			}

            // Makes Reset take the forceClient setup path for this new batter.
            _newRunnerAtReset = true;
			Reset();

			User user = ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserOffense();
			RunnerController = ControllerFactory.CreateRunnerController(this, user.Device);
        	// IsBatting was decided in Reset from whether the runner stands at home plate, so only
        	// the batter gets a BatterController.
        	if (IsBatting)
			{
				BatterController = ControllerFactory.CreateBatterController(this, user.Device);
			}
		}

		[RPC]
		private void RPC_ActivateNewRunner()
		{
			// Client-side entry point: a new runner activated over the network always starts at
			// home plate.
			ActivateNewRunner(ManagerSingleton<BallGameModel>.Instance.GetCurrentBatterEntry(), ManagerSingleton<BallGameModel>.Instance.OffenseUniform, eBaseType.ke_HomePlate);
		}
		[GameFramework.debug.DebugMenuInspect("No name", "No Category")]
		private float Stamina
		{
			get { return GamePlayerData.Stamina; }
		}

		[GameFramework.debug.DebugMenuInspect("No name", "No Category")]
		bool IsPitcher
		{
			get { return PlayerData.NaturalPosition.IsPitcher(); }
		}

		[GameFramework.debug.DebugMenuInvoke("No name")]
		void Stamina_Reduction_To_Switch()
		{
			// Debug menu action that sets stamina to 1.0.
			GamePlayerData.Stamina = 1.0f;
		}

		protected override void OnAnimationReset()
		{
            base.OnAnimationReset();
		}

        protected override int GetRandomAnimCount(string searchStr)
        {
            // Counts the states in the offense animator cache that match searchStr, which sets how
            // many random variants exist.
            return ManagerSingleton<PlayerFactory>.Instance.OffAnimControllerCache.GetStateMatchCount(searchStr);
        }

        protected override float GetMaxUnscaledRunningSpeed()
        {
            return ManagerSingleton<BallGameModel>.Instance.AttributeContext.RunnerRunAnimMaxUnscaled;
        }

		public override void Reset()
		{
            // On the runner client, we don't call Execute so we don't check that we're being tagged etc.
            // On the batter client, we do because the batter always uses their own file and there is
            // never an update delta on the batter so we know everything is valid.
            // On the runner client, the runner follows what is in the file so we need to make sure the runner
            // is in sync with real life before calling reset and we don't want to call reset again while resetting.
            if (IsMultiplayer && IsNetworkObserver)
            {
                return;
            }
			
			// Everything below runs only on the side that simulates the runner, after the observer
			// check above.
			base.Reset();

			if (IsBatting)
			{
				// A batter's handedness comes from the current at-bat, while a runner uses the
				// player's own RightHanded value.
				Mecanim.SetBool(OffAnimHelper.RightHandedHash, ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.BattingRightHanded);
			}
			else
			{
				Mecanim.SetBool(OffAnimHelper.RightHandedHash, this.RightHanded);
			}

			ApproachDistanceBlend = 0;

            ReturnToDugoutReason = Character.eReturnToDugoutReason.None;
			OutReason			= eOutType.None;
			runDownCoverInfo    = null;
			RunningMode			= eRunningMode.None;
			OverrunContinueState = eOverrunContinueState.Left;
			// StartBase is where this play begins. ForcedBaseType in sacrifice mode and IsBatter
			// both read it.
			StartBase			= CurrentBase;
			TargetBase			= null;
			RemainingTimeToChangeDirection = 0f;
            AwardedBaseType        = eBaseType.ke_None;
			ReturnToDugout		= false;
			Swung				= false;
			IsTouchingCurrentBase = false;
			IsStandingAtCurrentBase = false;
			StealAttempt		= false;
			IsStealing			= false;
			_changeDirectionCounter = 0;
			_runningSpeedPenalty = 0f;
			IsOnBench			= false;
			// TargetBase was cleared above, so IsAtLocation falls through to CurrentBase here.
			// Only a runner standing on home plate becomes the batter.
			IsBatting			= IsAtLocation(eBaseType.ke_HomePlate);
			_taggableForPickoff	= false;
			IsLeadoffComplete	= false;

			// Sets HitByPitchStartTime back to its PositiveInfinity marker, so WillBeHitByPitch is
			// false.
			ClearHitByPitch();
			ClearAvoidPitch();
	
            SetIdleBlendValue(2);

			if (IsBatting )
			{
				AtBat atBat = ManagerSingleton<BallGameModel>.Instance.CurrentAtBat;
				bool battingRightHanded = atBat.BattingRightHanded;
				// Full client setup is forced before the at-bat starts, while an in-progress game
				// is being restored, and for a just-activated runner.
				bool forceClient = !atBat.Started || ManagerSingleton<BallGameModel>.Instance.IsRestoringInProgressGame || _newRunnerAtReset;
				bool forceInstant = false;
                
                // The && binds first: an instant idle is tried when no setup is forced, the batter
                // is not bunting and the loaded state is not playing, or when bunting and no dead
                // ball was reported. DeadBallType still holds the last play's value here because
                // it is cleared only at the end.
                if (!forceClient && !IsBunting && !IsAnimStatePlaying(OffAnimHelper.LoadedStateHash) ||
                    IsBunting && DeadBallType == eDeadBallType.None)
                {
                    forceInstant = OnBatterToIdle();
                }
				
				if(forceClient)
				{
					// AlwaysAnimate keeps the animator updating while the batter is hidden.
					// RepositionBatterNextFrame restores CullUpdateTransforms one frame later.
					Mecanim.Animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
					SendServerToClientRPC("RPC_SetupNewBatter", RPCMode.Others, battingRightHanded);
				}

				if (forceClient || forceInstant)
				{
					// Hides the batter and unhooks Execute until the coroutine has swapped
					// controllers and placed the batter over the next frames.
					SetActive(false);
					StartCoroutine(RepositionBatterNextFrame());
				}

                SetBattingParams(PlayerData.BattingHeight, PlayerData.BattingStance);
				Utilities.AttachObjectToTarget(BaseballBat.transform, BatJoint);

				// The start state is chosen before the state machine Reset near the end of this
				// method.
				_runnerStateMachine.SetStartState(typeof(RunnerStateBatting));
				// Starts the walk-up action through the setter. No prior action is stopped because
				// the setter stops only on null.
				CurrentAction = new UpToBat(this, eDefensePosition.ke_None, RunnerController);

				EnableBat(true);
			}
			else
			{
				EnableBat(false);
				_runnerStateMachine.SetStartState(typeof(RunnerStateLeadOff));
                HasBattingGloves = false;
				// Clears any leftover action through the setter so it is stopped.
				CurrentActionCompleted();
			}
			
			if (RunnerController != null)
				RunnerController.Reset();
			
			if (BatterController != null)
				BatterController.Reset();
			
			_runnerStateMachine.Reset();			
			// Flags are cleared last, after the branches above have read them.
			StatusFlags.ClearAllFlags();
            // Cleared only after the bunting check above has read the previous play's value.
            DeadBallType        = eDeadBallType.None;

            ClearAnimTriggers();

            _newRunnerAtReset = false;
		}

        void ClearAnimTriggers()
        {
            // Clears triggers left set but not consumed in the last play, so they cannot fire in
            // the new one.
            Mecanim.ResetTrigger(OffAnimHelper.IsSwingToRunHash);
            Mecanim.ResetTrigger(OffAnimHelper.IsNoDoubterHRHash);
            Mecanim.ResetTrigger(OffAnimHelper.IsStrikeOutHash);
            Mecanim.ResetTrigger(OffAnimHelper.IsWalkHash);
        }
		/// <summary>
		/// Spreads batter setup over frames: restore culling and swap in the handed animator
		/// controller, then snap to idle, then move to the batter's box. Only then does it allow
		/// LateUpdate and re-hook Execute.
		/// </summary>
		private IEnumerator RepositionBatterNextFrame()
		{
			yield return null;
			Mecanim.Animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
			SetBattingAnimController(ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.BattingRightHanded);
			yield return null;
			OnBatterToIdle(true);
			yield return null;
			SetBattingPosition(ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.BattingRightHanded);

			_animationControllerReady = true;
			SetActive(true);
		}

		public bool OnBatterToIdle(bool forceInstant = false)
		{
            // The idle clip depends on the player's batting height and stance.
            AnimData animData = OffAnimHelper.GetBattingIdleData(PlayerData.BattingHeight, PlayerData.BattingStance);

			// Blend time drops to 0, an instant switch, when forced or when the batter is not in a
			// can-swing, swing, bunt or check-swing state. Those states keep their normal blend
			// into idle.
			if(forceInstant ||
                    !(Mecanim.GetCurrentAnimatorStateInfo(0).tagHash == OffAnimHelper.CanSwingTagHash ||
                    Mecanim.GetCurrentAnimatorStateInfo(0).nameHash == OffAnimHelper.SwingStateHash ||
                    (Mecanim.GetCurrentAnimatorStateInfo(0).nameHash == OffAnimHelper.BuntingIdleStateHash || IsAnimPlaying(OffAnimHelper.BuntExitTagHash)) ||
                    Mecanim.GetCurrentAnimatorStateInfo(0).tagHash == OffAnimHelper.CheckSwingTagHash))
			{
                animData = new AnimData(animData.Hash, animData.IsTransition, 0);
            }

			// The clip is not restarted if the idle state is already playing.
			if (!IsAnimStatePlaying(animData.Hash))
			{
                PlayAnim(animData);
			}

			Mecanim.applyRootMotion = true;

			FacialAnimHelper.UpdateFacialMood(FacialAnimHelper.AnimType.Default, this);

			// Returns true only when the switch was instant. For example, a forceInstant call
			// always yields BlendTime 0 and so returns true.
			return animData.BlendTime == 0;
		}

		public void SetIdleBlendValue(float blendValue)
		{
			Mecanim.SetFloat(OffAnimHelper.IdleTypeHash, blendValue);
		}

		public float GetIdleAnimBlendValue(IdleType idleType)
		{
			return _idleBlendValues[(int)idleType];
		}

        public float GetRandomNormalIdleBlend()
        {
            // Always returns the Stand entry, 1. No random choice is made.
            return _idleBlendValues[(int)IdleType.Stand];
        }

		protected override void OnPlayReset(bool newHalfInning, bool newBatter)
		{
			base.OnPlayReset(newHalfInning, newBatter);
			
			// A runner with an awarded base is moved onto it and finishes its arrival before Reset
			// clears AwardedBaseType.
			if (AwardedBaseType != eBaseType.ke_None)
			{
				CurrentBase = NextBase;
				OnTargetReached();
			}

            // The bat may toggle on Reset for everyone except the current batter staying at the
            // plate. In that case newBatter is false and EnableBat leaves the bat alone.
            EnableBaseballBatOnReset = true;
			if (ManagerSingleton<BallGameModel>.Instance.CurrentBatter != null && this == ManagerSingleton<BallGameModel>.Instance.CurrentBatter)
			{
				EnableBaseballBatOnReset = newBatter;
			}

			// Inactive, batted-in and retired runners keep their state.
			if (ActiveState == eActiveState.Active)
			{
				Reset();
			}

			// A runner who stopped batting loses its BatterController when the next batter comes
			// up. The setter disposes it.
			if (newBatter && !IsBatting)
			{
				BatterController = null;
			}

			UpdateVisibility(ManagerSingleton<CameraManager>.Instance.IsSideCameraActive(eThrowLocation.ke_FirstBase),
			                 ManagerSingleton<CameraManager>.Instance.IsSideCameraActive(eThrowLocation.ke_ThirdBase));

			StealAttempt = false;
			IsStealing = false;
			// Rundown speed loss never carries into the next play.
			_baserunningSpeed = _originalBaseRunningSpeed;
			_runningSpeedPenalty = 0f;
		}

		public void SetRandomIdleAnimTrigger()
		{
			Mecanim.SetTrigger(OffAnimHelper.IsIdleHash);
		}

        public void SetBuntHitAnimTrigger()
        {
            // Sets the SwingToRun flag along with the animator trigger, so IsSwingToRun turns true
            // right away.
            StatusFlags.SetFlag((uint)eStatusFlags.SwingToRun);
            Mecanim.SetTrigger(OffAnimHelper.IsSwingToRunHash);
        }

		private void OnBallDead(eDeadBallType deadBallType)
		{
            // Kept until the end of the next Reset, which reads it to decide the bunting idle
            // transition.
            DeadBallType = deadBallType;
		}

		private void OnPitcherSubstitution(bool forcedSubstitution)
		{
			// Only a voluntary pitching change matters, and only for the active batter.
			if(!forcedSubstitution && IsBatting && ActiveState == eActiveState.Active)
			{
				bool wasBattingRight = WasBattingRight();

				// If the new pitcher changes which side the batter hits from, for example a switch
				// hitter moving from the right to the left box, the model rebuilds the batter.
				if(ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.BattingRightHanded != wasBattingRight)
				{
					ManagerSingleton<BallGameModel>.Instance.RecreateBatter();
				}
			}
		}

		protected override void SetAttachedItems(bool isSubstitution = false)
		{
            // The bat is attached to the handed joint and its scale is reset to 1 after
            // reparenting.
            Utilities.AttachObjectToTarget(BaseballBat.transform, BatJoint);
            Utilities.CallOnChildren<Renderer>(BaseballBat.transform, SetEquipmentRenderQueueOnMaterials);
			BaseballBat.transform.localScale = Vector3.one;

			// Helmets are created only when an at-bat exists, because the helmet model depends on
			// its handedness.
			if(ManagerSingleton<BallGameModel>.Instance.CurrentAtBat != null)
            {
                CreateHelmet(isSubstitution);
			}

            SetShaderOnBodyMaterials(ManagerSingleton<PlayerFactory>.Instance.BattingViewShader);
		}

        void CreateHelmet(bool isSubstitution = false)
        {
            int helmetModelIndex = ManagerSingleton<PlayerFactory>.Instance.GetBatterHelmetModelIndex(ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.BattingRightHanded);
            // A helmet is instantiated only when the handed model index changed.
            if (ShouldInstantiateHelmet(helmetModelIndex))
            {
                SetHelmet((GameObject)Instantiate(ManagerSingleton<PlayerFactory>.Instance.GetBatterHelmetModel(ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.BattingRightHanded)), helmetModelIndex);
            }

            // A substitution always ends with a newly instantiated helmet, since by this point the
            // stored index already matches. SetHelmet destroys the one it replaces.
            if (isSubstitution && !ShouldInstantiateHelmet(helmetModelIndex))
            {
                SetHelmet((GameObject)Instantiate(ManagerSingleton<PlayerFactory>.Instance.GetBatterHelmetModel(ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.BattingRightHanded)), helmetModelIndex);
            }

            // Tints every helmet renderer material whose name matches kHelmetMaterialName with the
            // uniform's helmet color.
            Utilities.CallOnChildren<Renderer>(Helmet.transform, (r) =>
            {
                SetHelmetColor(r, kHelmetMaterialName, UniformInfo.BattingHelmetColor);
            });
        }

		public override void Execute(float deltaTime)
		{
			base.Execute(deltaTime);
						
			// During a home run sequence, network observation, or time on the bench, nothing after
			// the base update runs, including the state machine.
			if (ManagerSingleton<BallGameModel>.Instance.IsHomeRunSequencePlaying)
			{
				return;
			}
			
			if (IsNetworkObserver)
			{
				return;
			}

			if (IsOnBench)
			{
				return;
			}

			if(!ReturnToDugout)
			{
				// A batting runner relies on BatterController having been created in
				// OnActivateNewRunnerBarrier.
				if (IsBatting)
				{
					BatterController.Execute(deltaTime);
				}
				else
				{
					RunnerController.Execute(deltaTime);
				}
			}

			// The state machine still runs while returning to the dugout, even though the
			// controllers are skipped.
			_runnerStateMachine.Execute(deltaTime);

			if (_setPlayerTextureAfterSubstitution)
			{
				_setPlayerTextureAfterSubstitution = false;
				SetPlayerNameTexture(ManagerSingleton<BallGameModel>.Instance.GetCurrentBatterEntry(),
				                     ManagerSingleton<BallGameModel>.Instance.OffenseUniform,
				                     ManagerSingleton<BallGameModel>.Instance.GetOffenseSide());
			}
		}

		public void ForceIdle()
		{
			// Clearing first stops the running action before queued events are processed.
			CurrentAction = null;
			_eventReceiver.ReceiveEvents();

			// With a live ball the runner walks back onto its current base. With a dead ball it
			// idles in place.
			if(ManagerSingleton<BallGameModel>.Instance.DeadBallType == eDeadBallType.None)
			{
				CurrentAction = new RunToTarget(this, WalkSpeed, CurrentBase.GetXZPosition(), RunnerController, CurrentAction_OnFinished);
				_runnerStateMachine.ChangeState(typeof(RunnerStateRun));
			}
			else
			{
				_runnerStateMachine.ChangeState(typeof(RunnerStateIdle));
			}
		}

		public void ClearActionFlags()
		{
			// Clears only these four flags. Running, Sliding, Tagging and the others are cleared
			// by their own code paths.
			StatusFlags.ClearFlag((uint)eStatusFlags.WaitingForCatch);
			StatusFlags.ClearFlag((uint)eStatusFlags.LeadingOff);
			StatusFlags.ClearFlag((uint)eStatusFlags.ReturningToStartBase);
			StatusFlags.ClearFlag((uint)eStatusFlags.Walking);
		}

		/// <summary>
		/// Peer side of Reset's forced setup: adopts the sender's handedness and runs the same
		/// multi-frame repositioning.
		/// </summary>
		[RPC]
		private void RPC_SetupNewBatter(bool battingRightHanded)
		{
			Mecanim.Animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
			Utilities.AttachObjectToTarget(BaseballBat.transform, BatJoint);
			BattingRighHanded = battingRightHanded;
			StartCoroutine(RepositionBatterNextFrame());
		}

		private void SetBattingHandedness(bool battingRightHanded)
		{
			BattingRighHanded = battingRightHanded;
			SetBattingHandednessAnim(battingRightHanded);
		}
		
		private void SetBattingAnimController(bool battingRightHanded)
		{
			BattingRighHanded = battingRightHanded;
			// The handedness is stored first because GetRuntimeAnimationController picks the
			// controller from it.
			Mecanim.runtimeAnimatorController = GetRuntimeAnimationController();
			SetBattingHandedness(BattingRighHanded);
		}
		
		private void SetBattingPosition(bool battingRightHanded)
		{
			BattingRighHanded = battingRightHanded;
			// Places the batter on the model's handed batter's box transform, position and
			// rotation.
			Transform battingTransform = BattingRighHanded
											 ? ManagerSingleton<BallGameModel>.Instance.RightHandedBatterTransform
											 : ManagerSingleton<BallGameModel>.Instance.LeftHandedBatterTransform;
			SetPosition(battingTransform.position);
			GetTransform().rotation = battingTransform.rotation;
		}

		private void BaseballBatSetActive(bool enable)
		{
			if(null != BaseballBat)
			{
				BaseballBat.SetActive(enable);
			}
		}

			
		public void EnableBat(bool enable)
		{
			// Does nothing when bat toggling is suppressed for a continuing batter, or when the
			// bat is already in the requested state, so no redundant RPC is sent.
			if(EnableBaseballBatOnReset)
			{
				if(BaseballBat.activeSelf == enable)
				{
					return;
				}

				SendServerToClientRPC("RPC_EnableBat", RPCMode.Others, enable);

				BaseballBatSetActive(enable);
			}
		}

		[RPC]
		private void RPC_EnableBat(bool enable)
		{
			BaseballBatSetActive(enable);
		}
		
		public bool IsAtLocation(eBaseType location)
		{
			// A walking runner counts as already at its award target. Otherwise the int values of
			// the location and base type are compared.
			if(IsWalking && TargetBase != null)
			{
				return (TargetBase.BaseType == location);
			}
			else
			{
				return ((int)CurrentBase.Type == (int)location);
			}
		}

		public bool IsTargetBaseBlocked()
		{
			if(TargetBase != null)
			{
				bool blocked = !IsTargetedBaseAvailable();

				// Home plate has extra blocks: a sacrifice-mode runner still forced back, or a
				// live fly ball with fewer than two outs outside sacrifice mode. For example, with
				// one out and a fly ball in the air, home counts as blocked.
				if(TargetBase.BaseType == eBaseType.ke_HomePlate) // check for sac flies and triple plays, also  fly balls caught but not played
				{
					bool blockedHomePlate = ManagerSingleton<BallGameModel>.Instance.SacrificeMode && 
											ForcedBaseType != eBaseType.ke_None; // already on 3rd base when catch occurs so blocked

					bool flyOutPossible = ManagerSingleton<BallGameModel>.Instance.IsFlyOutPossible &&
										  !ManagerSingleton<BallGameModel>.Instance.SacrificeMode && // not sac fly
										  ManagerSingleton<BallGameModel>.Instance.Outs < 2; // potential tagging case

					blocked |= blockedHomePlate || flyOutPossible;
				}
				
				return blocked;
			}
			
			return false;
		}

		public bool IsBlockedByRunnerInFront()
		{
			Runner runnerInFront = GetRunnerInFront();
			bool isBlocked = false;

			// A runner in front within 2 units (squared distance 4) blocks this runner.
			isBlocked = runnerInFront != null && 
				(runnerInFront.GetXZPosition() - GetXZPosition()).sqrMagnitude <= 4f;
			return isBlocked;
		}

		public bool IsRunnerInFrontOfRunner()
		{
			Runner runnerInFront = GetRunnerInFront();
			bool isRunnerInFrontHeadingTowardsOurBase = false;
			Base frontActionTarget = null;
			if( runnerInFront != null )
			{
				// A veer target takes precedence over the front runner's plain target.
				frontActionTarget = runnerInFront.VeerTargetBase == null ? runnerInFront.TargetBase : runnerInFront.VeerTargetBase;
			}

			// True when the front runner has no queued advance and is heading to the base one
			// index beyond this runner's TargetBase, but not to home. For example, this runner
			// targets second (1) and the front runner targets third (2). Requires this runner's
			// TargetBase to be set whenever the front runner has a target.
			isRunnerInFrontHeadingTowardsOurBase = runnerInFront != null && 
				// if front runner has a command in the buffer, it is heading to a different base already
				!runnerInFront.RunnerController.HasAdvanceBaseCommand && 
				frontActionTarget != null && 
				((int) frontActionTarget.Type == (int) TargetBase.Type + 1) &&
				// if the front runner is heading HomePlate, then it is not in front of this runner
				frontActionTarget.Type != eThrowLocation.ke_HomePlate;
			
			return isRunnerInFrontHeadingTowardsOurBase;
		}

		public Runner GetRunnerInFront()
		{
			RunnerCollection runnerCollection = ManagerSingleton<BallGameModel>.Instance.RunnerCollection;
			Runner runnerInFront;
			// When heading forward, the runner in front is the next active runner. Any other
			// target, or no target, looks at the previous active runner.
			if(TargetBase == NextBase)
			{
				runnerInFront = runnerCollection.GetNextActiveRunner(this);
			}
			else
			{
				runnerInFront = runnerCollection.GetPreviousActiveRunner(this);
			}
			return runnerInFront;
		}
		
		private bool IsTargetedBaseAvailable()
		{
			foreach (Runner runner in ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ActiveRunners)
			{
				if (runner != this)
				{
					// Another runner standing on our target base makes it unavailable.
					if( (runner.CurrentBase == TargetBase && runner.IsTouchingCurrentBase) )
					{
						//one is idling at our destination base
						return false;
					}

					// When two runners share a target, the one farther away yields, and anyone
					// already sliding in wins. Equal distances leave it available.
					if(runner.TargetBase == TargetBase)
					{
						float distanceToTargetBase = (GetPosition()-TargetBase.GetPosition()).sqrMagnitude;
						float runnerDistanceToTargetBase = (runner.GetPosition()-runner.TargetBase.GetPosition()).sqrMagnitude;

						//two at targetbase, inside, one is closer, or one is sliding
						if ( (runner.IsSliding || runnerDistanceToTargetBase < distanceToTargetBase) )
						{
							return false;
						}
					}
					else if(runner.IsSliding)
					{
						bool targetInWay = runner.TargetBase == TargetBase;
						if(targetInWay)
						{
							return false;
						}
					}
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Called when an action reaches its goal: the steal ends, the action is cleared and
		/// stopped, and the arrival is handled by the running mode.
		/// </summary>
		public void OnTargetReached()
		{
			IsStealing = false;
			CurrentActionCompleted();

			switch (RunningMode)
			{
				// Ordinary arrivals touch TargetBase and then report the runner as standing there.
				case eRunningMode.Walk:
				case eRunningMode.NextBase:
				case eRunningMode.ReturningToPreviousBase:
				case eRunningMode.ApproachBase:
					DispatchBaseTouched(TargetBase);
					DispatchStandingAtCurrentBase();
					break;

				case eRunningMode.Tag:
					DispatchStandingAtCurrentBase();
                    // A tag-up arrival only reports standing. It does not touch a new base before
                    // the state machine transitions.
                    _runnerStateMachine.ExecuteTransitions(64u);
					break;

				case eRunningMode.WaitForCatch:
                    _runnerStateMachine.ExecuteTransitions(128u);
					break;
				
				// Arriving at the dugout needs no base bookkeeping.
				case eRunningMode.Dugout:
					break;
			}
		}

		public void SetLeadoffParams(int leadOff, int urgency)
		{
			// Drives the animator's lead-off and base-urgency integer parameters.
			Mecanim.SetInt(OffAnimHelper.LeadOffHash, leadOff);
			Mecanim.SetInt(OffAnimHelper.BaseUrgencyHash, urgency);
		}

		public void WaitForCatch()
		{
			ClearActionFlags();
			StatusFlags.SetFlag((uint)eStatusFlags.WaitingForCatch);
		}

		public void TagForSacrificeFly()
		{
			ClearActionFlags();
			StatusFlags.SetFlag((uint)eStatusFlags.Tagging);
			// Sends the runner back to StartBase in Tag mode. On arrival, OnTargetReached only
			// reports it standing.
			RunToBase(StartBase, BaserunningSpeed, eRunningMode.Tag);
		}
	
		public void ReturnToPreviousBase()
		{
			// Indices run first=0 to home=3, so only second, third and home have a previous base.
			// From first the index would be -1 and nothing happens. For example, third (2) goes
			// back to second (1).
			int previousBaseIndex = (int)CurrentBase.Type - 1;

			if(previousBaseIndex <= (int)eBaseType.ke_ThirdBase && previousBaseIndex > -1)
			{
				// The CurrentBase setter recomputes NextBase as well, which lands on the same base
				// assigned here.
				NextBase = CurrentBase;
				CurrentBase = ManagerSingleton<BallGameModel>.Instance.Bases[previousBaseIndex];
				ReturnToCurrentBase();
			}
		}

		public void ReturnToCurrentBase()
		{
			Fielder pitcher = ManagerSingleton<BallGameModel>.Instance.FielderCollection.Get(eDefensePosition.ke_Pitcher);

			// A pickoff throw to this runner's base while it leads off makes it taggable and sends
			// it diving back hands-first (feet not used), flagged as sliding.
			if(IsLeadingOff && 
					ManagerSingleton<BallGameModel>.Instance.PickOff &&
					pitcher.Throw.LocationType == BaseTypeExtenstion.GetThrowLocation(CurrentBase.BaseType))
			{
				_taggableForPickoff = true;
				SetLeadoffParams(0, 2);
				TargetBase = null;
				ApproachBase(true, CurrentBase, false);
				StatusFlags.SetFlag((uint)eStatusFlags.Sliding);
			}
			else if(ManagerSingleton<BallGameModel>.Instance.PickOff || IsAnimPlaying(OffAnimHelper.LeadoffIdleTagHash))
			{
				SetLeadoffParams(0, 0);
				TargetBase = null;
				ApproachBase(true, CurrentBase);
			}
			else
			{
				ClearActionFlags();
				StatusFlags.SetFlag((uint)eStatusFlags.ReturningToPreviousBase);
				StatusFlags.SetFlag((uint)eStatusFlags.Running);
			
				// Rundown fatigue: once the turn count reaches the threshold, each reversal adds
				// SpeedPenaltyPerTurn up to SpeedLossMaximum. For example, 0.1 per turn with a 0.3
				// cap gives penalties of 0.1, 0.2, 0.3, 0.3, so a speed of 8 drops to 7.2, 6.4 and
				// then stays at 5.6.
				if(ChangeDirectionCounter >= ManagerSingleton<BallGameModel>.Instance.RunDownContext.TurnsBeforeSpeedLoss)
				{
					_runningSpeedPenalty = Mathf.Min(_runningSpeedPenalty + ManagerSingleton<BallGameModel>.Instance.RunDownContext.SpeedPenaltyPerTurn, 
					                                 ManagerSingleton<BallGameModel>.Instance.RunDownContext.SpeedLossMaximum);
					_baserunningSpeed = _originalBaseRunningSpeed * (1f - _runningSpeedPenalty);
				}
				RunToBase(CurrentBase, BaserunningSpeed, eRunningMode.ReturningToPreviousBase);
			}
		}

		public void RunToNextBase()
		{
			// Leaving after a tag-up ends Tagging, which ClearActionFlags does not clear.
			if(IsTagging)
			{
				StatusFlags.ClearFlag((uint)eStatusFlags.Tagging);
			}

			ClearActionFlags();
			StatusFlags.SetFlag((uint)eStatusFlags.Running);
            _eventReceiver.SendEvent(RunnerEventList.eEvents.Run);

			// Same rundown penalty rule as ReturnToCurrentBase, applied before the speed is read
			// for the run.
			if(ChangeDirectionCounter >= ManagerSingleton<BallGameModel>.Instance.RunDownContext.TurnsBeforeSpeedLoss)
			{
				_runningSpeedPenalty = Mathf.Min(_runningSpeedPenalty + ManagerSingleton<BallGameModel>.Instance.RunDownContext.SpeedPenaltyPerTurn, 
				                                 ManagerSingleton<BallGameModel>.Instance.RunDownContext.SpeedLossMaximum);
				_baserunningSpeed = _originalBaseRunningSpeed * (1f - _runningSpeedPenalty);
			}
			RunToBase(NextBase, BaserunningSpeed, eRunningMode.NextBase);
		}

		public void RunDouble()
		{			
			if(IsTagging)
			{
				StatusFlags.ClearFlag((uint)eStatusFlags.Tagging);
			}
			
			ClearActionFlags();
			StatusFlags.SetFlag((uint)eStatusFlags.Running);
			RunningMode = eRunningMode.NextBase;
			_eventReceiver.SendEvent(RunnerEventList.eEvents.Run);
			
			// This is the index of the base the runner is on, not of NextBase.
			int nextIndex = (int)CurrentBase.Type;
			Base bestVeerBase = null; // the best base to veer to given next base
			
			// From home the veer base is first base itself. Otherwise it is two bases on, capped
			// at third. For example, from first (0) it is 0 + 2 = third, and from second (1) it is
			// 3, which is past third and so falls back to third.
			if (CurrentBase.BaseType == eBaseType.ke_HomePlate)
			{
				bestVeerBase = Bases[(int)eBaseType.ke_FirstBase];
			}
			else
			{
				if (nextIndex + 2 > (int)eBaseType.ke_ThirdBase) // if advancing 2 indices is out of bounds, veer to 3rd by default
					bestVeerBase = Bases[(int)eBaseType.ke_ThirdBase];
				else
				{
					// otherwise, just veer to the next+1 base (like 1st->3rd)
					bestVeerBase = Bases[nextIndex + 2];
				}
			}
			// need to set the targets now, since the action may not process immediately
			TargetBase = NextBase;
			// Cleared here because the veer action bypasses RunToTarget. Clearing touching also
			// resets the base-reached time.
			IsStandingAtCurrentBase = false;
			IsTouchingCurrentBase = false;
			// The new action is assigned without clearing first, so any previous action is not
			// stopped by the setter.
			CurrentAction = new VeerAroundBase(this, BaserunningSpeed, NextBase, bestVeerBase, ManagerSingleton<BallGameModel>.Instance.PlayLocation, RunnerController );
			_eventReceiver.SendEvent(RunnerEventList.eEvents.Run);
		}

		public float GetRandomCasualWalkSpeed(float min = 0.1f, float max = 0.6f)
		{
			// Returns a random speed between min and max, 0.1 to 0.6 by default.
			return UnityEngine.Random.Range(min, max);
		}

		public void WalkToNextBase()
		{
			ClearActionFlags();
			StatusFlags.SetFlag((uint)eStatusFlags.Walking);

			// Recording the award makes the runner untaggable until DispatchBaseTouched reaches
			// that base and clears it.
			AwardedBaseType = NextBase.BaseType;
			RunToBase(NextBase, WalkSpeed, eRunningMode.Walk);
		}

		private void RunToBase(Base target, float speed, eRunningMode mode)
		{
			// Player commands take over from AI control before any new target is set.
			RunnerController.OverrideAi();
			StatusFlags.ClearFlag((uint)eStatusFlags.Sliding);
						
			// Switching to a different base while already in a running animation marks a direction
			// change, which adds time in TimeToBase and vetoes ShouldTriggerApproachBase.
			if(TargetBase != null &&
			   target != TargetBase &&
			   IsAnimPlaying(OffAnimHelper.RunningStateTagHash) &&
               IsRunning)
			{
				StatusFlags.SetFlag((uint)eStatusFlags.ChangingDirection);
			}

			TargetBase = target;
			RunningMode = mode;

			RunToTarget(target.RunnerPosition, speed, mode);
		}
		
		private void RunToTarget(Vector3 position, float speed, eRunningMode mode)
		{
			IsVeering = false;
			// The batter becomes a runner: the pitcher he faced answers for him (earned runs).
			if (IsBatting)
			{
				// Read before IsBatting is cleared just below, so it happens only on the move that
				// turns the batter into a runner.
				ResponsiblePitcher = ManagerSingleton<BallGameModel>.Instance.GetCurrentPitcherEntry();
			}
			IsBatting = false;
			// Leaving the base resets the touch stamp to float.MinValue through the property.
			IsTouchingCurrentBase = false;
			IsStandingAtCurrentBase = false;
			RunningMode = mode;
            CurrentAction = new RunToBase(this, speed, position.ToVector2XZ(), ManagerSingleton<BallGameModel>.Instance.PlayLocation, RunnerController, CurrentAction_OnFinished);
			_eventReceiver.SendEvent(RunnerEventList.eEvents.Run);
		}

		public void StealNextBase()
		{
			ClearActionFlags();
			StatusFlags.SetFlag((uint)eStatusFlags.Running);

            IsVeering = false;
			IsBatting = false;
			IsTouchingCurrentBase = false;
			IsStandingAtCurrentBase = false;
			RunningMode = eRunningMode.NextBase;

			// The steal action handles its own motion toward NextBase. Only the target and flags
			// are set here.
			TargetBase = NextBase;
            CurrentAction = new StealBase(this, BaserunningSpeed, RunnerController, CurrentAction_OnFinished);
		}

        public void ApproachBase(bool pickoff, Base approachingBase, bool useFeetForBaseTag = true)
        {
            RunningMode = eRunningMode.ApproachBase;
            // A veer is stopped through the null assignment, since assigning the new action
            // directly would not call its Stop.
            if (CurrentAction != null && CurrentAction.ActionType == eActionType.VeerAroundBase)
            {
                CurrentAction = null;
            }

            ApproachBaseSetTransforms(useFeetForBaseTag);

            CurrentAction = new ApproachBase(this, approachingBase, pickoff);
		}

        public void ApproachBaseSetTransforms(bool useFeet)
        {
            // Feet-first approaches track the toes. Hand-first dives track the fingers.
            if (useFeet)
            {
				_approachBaseTransforms[0] = _rightToeJoint;
				_approachBaseTransforms[1] = _leftToeJoint;
            }
            else
            {
				_approachBaseTransforms[0] = _rightFingersJoint;
				_approachBaseTransforms[1] = _leftFingersJoint;
            }
        }

		public eApproachUrgency GetApproachBaseUrgency(out float highUrgencyDist, out float medUrgencyDist)
		{
			// Distance is measured from the ball to the runner's action target, flattened to the
			// XZ plane.
			Vector2 xzDelta = ManagerSingleton<BallGameModel>.Instance.Baseball.GetXZPosition() - ActionTarget3().ToVector2XZ();
			float distance = xzDelta.magnitude;
			eThrowLocation throwLocation = ManagerSingleton<BallGameModel>.Instance.ThrowTargetLocation;
			bool fieldingTrigger = false;
			eApproachUrgency urgency = eApproachUrgency.None;
			highUrgencyDist = 0f;
			medUrgencyDist = 0f;

			// A throw to some other base gives Low urgency.
			if (ManagerSingleton<BallGameModel>.Instance.Baseball.IsThrown && 
			    throwLocation.IsBase() && // throw is going to a base
			    throwLocation != TargetBaseLocation) // throw is not going to our target base
			{
				urgency = eApproachUrgency.Low;
			}
			else if (ManagerSingleton<BallGameModel>.Instance.Baseball.IsHit)
			{
				// A batted ball gives Low unless any fielder is within 5 units of it. Then the
				// urgency is left open and the distance windows shrink by 10.
				urgency = eApproachUrgency.Low;
				float fielderDistance = float.MaxValue;
				
				foreach (Fielder fielder in ManagerSingleton<BallGameModel>.Instance.FielderCollection)
				{
					float d = fielder.GetPosition().DistanceTo(ManagerSingleton<BallGameModel>.Instance.Baseball.GetPosition());
					if (d < fielderDistance)
					{
						fielderDistance = d;
					}
				}
				if (fielderDistance < 5f)
				{
					fieldingTrigger = true;
					urgency = eApproachUrgency.None;
				}
			}
			else if (ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.Result == AtBat.AtBatResult.Walk ||
			         ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.Result == AtBat.AtBatResult.HitByPitch)
			{
				urgency = eApproachUrgency.Low;
			}

			// Only open cases are graded by distance. The windows shrink by 10 when a fielder is
			// near the ball, by 5 when the throw target is not a base, and grow by 10 when the
			// throw is aimed at this runner's target.
			if (urgency == eApproachUrgency.None)
			{
				float gap = 0f;
				if (fieldingTrigger)
				{
					gap = 10f;
				}
				else if(!throwLocation.IsBase())
				{
					gap = 5f;
				}

                // the urgency distances are defined as the distance from baseball Target
				highUrgencyDist = ManagerSingleton<BallGameModel>.Instance.AnimationConstants.HighUrgencyDistance - gap;
				medUrgencyDist = ManagerSingleton<BallGameModel>.Instance.AnimationConstants.MedUrgencyDistance - gap;

				if (throwLocation == TargetBaseLocation)
				{
					// correct base, extend urgency window
					highUrgencyDist += 10;
					medUrgencyDist += 10;
				}

				// Example: HighUrgencyDistance 20 and MedUrgencyDistance 40 with a fielder near
				// the ball give windows of 10 and 30, so a ball 8 units away is High.
				if (distance <= highUrgencyDist)
				{
					urgency = eApproachUrgency.High;

                    float slideDist = ManagerSingleton<BallGameModel>.Instance.AnimationConstants.SlideDistance - ManagerSingleton<BallGameModel>.Instance.AnimationConstants.SlideDistanceDelta;
					// Target Base
					Base targetBase = TargetBaseLocation == eThrowLocation.ke_None ? CurrentBase : TargetBase;
					// High is lowered to Medium when the runner is already inside slide range of
					// its base, except for a runner whose CurrentBase is home plate.
					float distToBase = DistanceToBase(targetBase);

					// throw mode and runner isn't close b/c of time, just medium 
					if (distToBase < slideDist && CurrentBase.BaseType != eBaseType.ke_HomePlate)
					{
						urgency = eApproachUrgency.Medium;
					}
				}
				else if (distance <= medUrgencyDist)
				{
					urgency = eApproachUrgency.Medium;
				}
				else
				{
					urgency = eApproachUrgency.Low;
				}
			}

			if(_forceApproachUrgency != eApproachUrgency.None)
			{
				urgency = _forceApproachUrgency;
			}

			return urgency;
		}

		public bool ShouldTriggerApproachBase()
		{
			float recentering = 0;
			float distanceEpsilon = 0;

			// The && binds first. No approach starts while veering toward a base other than
			// NextBase, while blocked, or during a direction change.
			if (IsVeering && VeerTargetBase != NextBase ||
			    IsTargetBaseBlocked() || 
				IsBlockedByRunnerInFront() || 
				IsChangingDirection || 
				IsAnimPlaying(OffAnimHelper.ChangeDirectionTagHash))
			{
				return false;
			}

			float highUrgencyDist, medUrgencyDist;

            // With no target location, the runner approaches the base it stands on.
            Base targetBase = TargetBaseLocation == eThrowLocation.ke_None ? CurrentBase : TargetBase;
			float distance = DistanceToBase(targetBase);

			eApproachUrgency urgency = GetApproachBaseUrgency( out highUrgencyDist, out medUrgencyDist );

			// High urgency uses the slide trigger distance, except from home plate. All other
			// cases use the standing approach distance.
			if (urgency == eApproachUrgency.High && CurrentBase.BaseType != eBaseType.ke_HomePlate)
			{
			    recentering = ManagerSingleton<BallGameModel>.Instance.AnimationConstants.SlideDistance;
                distanceEpsilon = ManagerSingleton<BallGameModel>.Instance.AnimationConstants.SlideDistanceDelta;
			}
			else
			{
				recentering = ManagerSingleton<BallGameModel>.Instance.AnimationConstants.ApproachBaseDistance;
                distanceEpsilon = ManagerSingleton<BallGameModel>.Instance.AnimationConstants.ApproachBaseDistanceDelta;
			}

            // Written even when no approach triggers, so the blend follows the runner in.
            ApproachDistanceBlend = (distance - recentering);
			// Fires only inside the band around the trigger distance. For example, a distance of 3
			// with an epsilon of 0.5 triggers between 2.5 and 3.5 units, exclusive.
			if (distance < recentering + distanceEpsilon && distance > recentering - distanceEpsilon)
			{
				return true;
			}

			return false;
		}

		public bool CanContinueDuringApproach()
		{
			// Because IsApprochingBase includes sliding, the method as a whole returns false
			// exactly when the runner is sliding.
			if (!IsApprochingBase)
			{
				return true;
			}

			if (IsSliding)
			{
				return false;
			}
			return true;
		}

		public float DistanceToBase(Base theBase)
		{
			// Flat XZ distance to the base's center.
			return GetXZPosition().DistanceTo(theBase.GetCenterOfBase().ToVector2XZ());
		}

		public void StartRun()
		{
            _eventReceiver.SendEvent(RunnerEventList.eEvents.Run);
		}

		/// <summary>
		/// Passed to the actions as their finish callback. It clears through the setter, so the
		/// finished action is stopped.
		/// </summary>
		private void CurrentAction_OnFinished()
		{
			CurrentAction = null;
		}

		public void StayAtCurrentBase()
		{
		    ClearActionFlags();
		    TargetBase = null;
		    RemainingTimeToChangeDirection = 0f;
		    RunningMode = eRunningMode.None;
       
            SetIdleBlendValue(2f);
			// No Idle event is sent while the slide flag is set.
			if(!StatusFlags.GetFlag((uint)eStatusFlags.Sliding))
			{
            	_eventReceiver.SendEvent(RunnerEventList.eEvents.Idle);
			}
		}
	#endregion

	#region Private methods
        public void AvoidPitch(float avoidTime, eAvoidPitchType avoidType)
        {
            AvoidPitchType = avoidType;
            AvoidPitchTime = avoidTime;
            // Example: avoidTime 1.5 gives an animation window from 1.4 to 1.6.
            AvoidPitchStartTime = AvoidPitchTime - kPreAvoidPitchAnimationTime;
            AvoidPitchEndTime = AvoidPitchTime + kPostAvoidPitchAnimationTime;
        }

        public void HitByPitch(float contactTime)
        {
			HitByPitchTime = contactTime;
            HitByPitchStartTime = HitByPitchTime - kPreHitByPitchAnimationTime;
        }

        public bool WillAvoidPitch()
        {
            return AvoidPitchType != eAvoidPitchType.None;
        }

		public bool WillBeHitByPitch()
		{
			// PositiveInfinity is the "no hit-by-pitch" marker set by ClearHitByPitch.
			return HitByPitchStartTime != float.PositiveInfinity;
		}

        public void ClearAvoidPitch()
        {
            AvoidPitchType = eAvoidPitchType.None;
        }

        public void ClearHitByPitch()
        {
            HitByPitchStartTime = float.PositiveInfinity;
        }

		private static bool SkipRunnerForForcedOutCount(Runner runner)
		{
			// The batter does not count toward forcing runners ahead of it before a hit or on a
			// foul tip, and runners already forced out do not count either.
			bool shouldSkipRunner = 
				(runner.IsBatting && !ManagerSingleton<BallGameModel>.Instance.WasBallHit) ||
				(runner.IsBatting && ManagerSingleton<BallGameModel>.Instance.IsFoulTip) ||
                (runner.OutReason != eOutType.None && runner.OutReason == eOutType.ForceOut);

			return shouldSkipRunner;
		}
		
		private static int GetForcedOutPlayersBehind(Runner currentRunner)
		{
			// Walks ActiveRunnersReverse until it meets currentRunner, counting the runners passed
			// that are not skipped. If currentRunner is never met, every non-skipped runner is
			// counted.
			GameFramework.ListExtension.Filter<Runner> runners = ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ActiveRunnersReverse;
			int forcedOutPlayersBehind = 0;
			foreach (Runner runner in runners)
			{
                if (runner == currentRunner)
                {
                    break;
                }

                // skip for forced outs
                if (SkipRunnerForForcedOutCount(runner))
                {
                    continue;
                }

                forcedOutPlayersBehind++;
			}
			
			return forcedOutPlayersBehind;
		}
		
		private bool IsForcedToNextBase()
		{
			bool forced = false;
			
			// Inactive runners are never forced.
			if (ActiveState == eActiveState.Active)
			{
				int forcedOutPlayersBehind = GetForcedOutPlayersBehind( this );
				// A runner is forced when more non-skipped runners are behind it than the index of
				// its base (first base is 0), or when it is at home plate on anything but a foul tip
				// or pickoff. For example, a runner on first base with the batter-runner behind it
				// is forced; a runner on second needs two runners behind.
				forced = CurrentBase != null && ((forcedOutPlayersBehind > (int)CurrentBase.Type)
												 || (CurrentBase.Type == eThrowLocation.ke_HomePlate
													 && !ManagerSingleton<BallGameModel>.Instance.IsFoulTip
													 && !ManagerSingleton<BallGameModel>.Instance.DuringPickOffPlay));

			}
			
			return forced;
		}

		public float TimeToBase(Base theBase)
		{
			// A blocked runner is treated as never arriving.
			if (IsBlocked)
			{
				return float.PositiveInfinity;
			}

			// The estimate starts at the current play time, so the result is an absolute play time
			// that can be compared with ball arrival times.
			float time = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;
			eBaseType bt1;

			eBaseType bt2 = theBase.BaseType;
			// A trip counts as forward when the target index is higher, or when either end is home
			// plate, since home has the highest index but is also where a lap starts.
			bool forward = theBase.Type > CurrentBase.Type || theBase.Type == eThrowLocation.ke_HomePlate || CurrentBase.Type == eThrowLocation.ke_HomePlate;
			int offset = forward ? 1 : -1;
			// Forward trips pass NextBase first. Backward trips first return to CurrentBase
			// itself.
			bt1 = forward ? NextBase.BaseType : CurrentBase.BaseType;

			Vector2 previousPosistion = GetXZPosition();
			
			// This can all be simplified, but doing it this way to also take the edges into account
			for (eBaseType bt = bt1; forward ? bt <= bt2 : bt >= bt2; bt = bt + offset)
			{
				Base b = ManagerSingleton<BallGameModel>.Instance.Bases[(int)bt];
				time += (b.RunnerPosition.ToVector2XZ() - previousPosistion).magnitude / BaserunningSpeed;
				previousPosistion = b.RunnerPosition.ToVector2XZ();
			}

			if (IsChangingDirection)
			{
				time += RemainingTimeToChangeDirection;
			}

			// A target other than the first base on the path costs one direction-change animation,
			// 0.7 s.
			if (TargetBase != null)
			{
				if (TargetBase.BaseType != bt1)
				{
					time += kDirectionChangeAnimationDuration;
				}
			}

		    // Arrival counts once the runner is within touch distance, so that stretch is taken
		    // off, and the result is clamped at 0.
		    time -= ManagerSingleton<BallGameModel>.Instance.RunningConstants.TouchBaseDistance / BaserunningSpeed;
            time = Mathf.Max(0f, time);

			return time;
		}

		public Vector2 GetRunningDirection()
		{
			// Unit XZ vector toward the action target, or toward NextBase when there is no action.
			if(CurrentAction != null)
			{
				return (CurrentAction.ActionTarget - GetXZPosition()).normalized;
			}

			return (NextBase.GetPosition().ToVector2XZ() - GetXZPosition()).normalized;
		}

        public float GetRunnerLeadAtBase(Base targetBase, bool forced, float ballArrivalTime)
        {
            float runnerArrivalTime = TimeToBase(targetBase);
            // A positive lead means the runner beats the ball. Tag plays, which are not forced,
            // get MaxPreTagAnimationTime added. For example, ball at 5.0 and runner at 4.6 give
            // 0.4, plus 0.3 of pre-tag time gives 0.7.
            float delta = ballArrivalTime - runnerArrivalTime;

			if (!forced)
			{
				delta += DefAnimHelper.MaxPreTagAnimationTime;
			}

			return delta;
        }

		public float GetRunnerLeadOnSacrificeFly(float catchTime)
		{
			// The runner may leave only at the catch, so its arrival is the catch time plus the
			// straight travel from CurrentBase to NextBase at current speed. kMinTagTime is added
			// on top. For example, ball due at 9.0, catch at 5.0 and 3.0 s of travel give 1.0 +
			// kMinTagTime.
			return NextBase.BallArrivalTime - (catchTime + (NextBase.GetXZPosition() - CurrentBase.GetXZPosition()).magnitude / BaserunningSpeed) + kMinTagTime;
		}

		public float GetRunnerLeadOnTag(TagInfo tagInfo)
		{
			float runnerArrivalTime = TimeToBase(TargetBase);
			// Positive when the tag lands after the runner reaches its TargetBase.
			return tagInfo.Time - runnerArrivalTime;
		}

        // Keep track of the runner-to-baseball lead time
        public float RunnerLeadOnBallForTargetBase { get; private set; }
        /// <summary>
        /// Set in sacrifice mode when DispatchBaseTouched touches StartBase, or recomputed by
        /// UpdateTaggedStartBaseAfterCatch. ForcedBaseType reads it.
        /// </summary>
        public bool TaggedStartBaseAfterCatch { get; private set; }

		private void SendEvent<T>(T ae_Event) where T : struct, IComparable, IConvertible, IFormattable
		{
			_eventReceiver.SendEvent(ae_Event);
		}

        public void OnOutAttemptTriggered(eBaseType baseType)
        {
            Base targetBase = ManagerSingleton<BallGameModel>.Instance.Bases[(int)baseType];
            // Records the lead as a forced play only when the out attempt is at this runner's
            // forced base.
            RunnerLeadOnBallForTargetBase = GetRunnerLeadAtBase(targetBase, ForcedBaseType == baseType, targetBase.BallArrivalTime);
        }

        public void OnOutAttempt(eBaseType throwLocation, eOutType outType)
		{
			_taggableForPickoff = false;

			// Before a hit, the batter is not subject to out attempts.
			if (!ManagerSingleton<BallGameModel>.Instance.WasBallHit && StartBase.Type == eThrowLocation.ke_HomePlate) // ball hit or on base is a precondition for playing defense against batter 
			{
				return;
			}

			// A strikeout is recorded only when the throw went to the base this runner is forced
			// to.
			if (outType == eOutType.StrikeOut)
			{
				if (ForcedBaseType == throwLocation)
				{
					// throw procedure handles the dispatching of record out and the safe dispatching
					// if the play was executed astray
					ManagerSingleton<BallGameModel>.Instance.RecordOut(this, outType);
				}
			}
            else if (ActiveState == eActiveState.BattedIn || IsSafeAtCurrentBase || _runnerAlwaysSafe)
            {
                // runner already arrived base since ball dead and lead positive
                ManagerSingleton<BallGameModel>.Instance.SafeRunner(this, CurrentBase.BaseType);
            }
            else if (ActiveState == eActiveState.Active)
            {
                ManagerSingleton<BallGameModel>.Instance.RecordOut(this, outType);
            }
        }

		public bool HasCrossedRundownThrowLimit()
		{
			float distance = NextBase.GetXZPosition().DistanceTo(CurrentBase.GetXZPosition());
			float distRatio = 0f;
			Base closerBase = null;
			Base fartherBase = null;
			
			if (TargetBase.BaseType == NextBase.BaseType)
			{
				closerBase = CurrentBase;
				fartherBase = NextBase;
				distRatio = ManagerSingleton<BallGameModel>.Instance.RunDownContext.BaseToGainThrowPoint;
			}
			else if (TargetBase.BaseType == CurrentBase.BaseType)
			{
				closerBase = NextBase;
				fartherBase = CurrentBase;
				distRatio = ManagerSingleton<BallGameModel>.Instance.RunDownContext.BaseToLoseThrowPoint;
			}
			
			Vector2 dir = (fartherBase.GetXZPosition() - closerBase.GetXZPosition()).normalized;
			float dist = (1f - distRatio) * distance;
			
			Vector2 targetPoint = closerBase.GetXZPosition() + dir * dist;
			Vector2 runnerToPointDir = targetPoint - GetXZPosition();
            Vector2 runnerToLastBase = GetXZPosition() - closerBase.GetXZPosition();
			// A negative dot product means the runner is past the point, away from the base it
			// left. For example, with bases 27 apart and a ratio of 0.25, the point sits 20.25
			// from that base, so a runner at 22 has crossed it.
			float dotProduct = Vector2.Dot(runnerToPointDir, runnerToLastBase);
			
            if (dotProduct < 0f)
			{
				return true;
			}
			
			return false;
		}

		public void DispatchBaseTouched(Base touchedBase, bool continueRun = false)
		{
			if (touchedBase != null)
			{
				// A base already being touched is not touched again. Only the first contact
				// counts.
				if (IsTouchingCurrentBase)
				{
					return;
				}

				ApproachDistanceBlend = 0;
				
				// Touches count only while the ball is live, or during a hit-by-pitch award walk.
				if (!ManagerSingleton<BallGameModel>.Instance.IsBallDead || ManagerSingleton<BallGameModel>.Instance.DeadBallType == eDeadBallType.HitByPitch)
				{
					// Home plate has the highest index, so a runner scoring from third sets the
					// flag but a batter-runner reaching first does not.
					if (touchedBase.BaseType > CurrentBase.BaseType)
					{
						ManagerSingleton<BallGameModel>.Instance.DidRunnerAdvance = true;
					}
					
					if (IsInRunDown)
					{
						ManagerSingleton<BallGameModel>.Instance.DispatchRunDownEnded(this);
						runDownCoverInfo = null;
					}
					
					CurrentBase = touchedBase;
					// A continuing run heads on to the next base and leaves the runner not
					// touching, so the reached time stays unset.
					if(continueRun)
					{
						TargetBase = NextBase;
					}
					
					IsTouchingCurrentBase = !continueRun;
					
					if (ManagerSingleton<BallGameModel>.Instance.SacrificeMode && touchedBase == StartBase)
					{
						TaggedStartBaseAfterCatch = true;
					}

                    // Reaching the awarded base ends the award, which makes the runner taggable
                    // again.
                    if (touchedBase.BaseType == AwardedBaseType)
                    {
                        AwardedBaseType = eBaseType.ke_None;
                    }
					
					bool batterCameToBase = IsBatter && (RunningMode == eRunningMode.NextBase || RunningMode == eRunningMode.ApproachBase);
					
					// A batter reaching base is reported only on a live ball, so a hit-by-pitch
					// award walk does not report it.
					if (batterCameToBase && !ManagerSingleton<BallGameModel>.Instance.IsBallDead)
					{
						ManagerSingleton<BallGameModel>.Instance.DispatchBatterReachedNewBase((eBaseType)touchedBase.Type);
					}

					OnBaseTouched(this, touchedBase);
				}
			}
		}

		public void DispatchStandingAtCurrentBase()
		{
			IsStandingAtCurrentBase = true;
			OnStandingAtBase(this, CurrentBase);
		}

        public void UpdateTaggedStartBaseAfterCatch()
        {
			// True only while standing on StartBase. ForcedBaseType uses it during sacrifice
			// flies.
			TaggedStartBaseAfterCatch = CurrentBase == StartBase && IsTouchingCurrentBase;
        }

        public override string ToString()
        {
            return base.ToString() + " " + GetInstanceID();
        }

		/// <summary>
		/// This is used by both nerf violations and vicious play. The reason parameter is used 
		/// for bobblehead animations and isn't meant to reflect the true nature of the kind of play that
		/// caused the ejection.
		/// </summary>
		public void GoBackToDugout(Character.eReturnToDugoutReason reason)
		{
			// ReturnToDugout also makes Execute skip both controllers from now on.
			ReturnToDugoutReason = reason;
			ReturnToDugout = true;

            runDownCoverInfo = null;
			IsVeering = false;
			IsBatting = false;
			IsTouchingCurrentBase = false;
			IsStandingAtCurrentBase = false;
			RunningMode = eRunningMode.Dugout;
			// Dugouts is indexed by the runner's team side.
			Vector3 dugoutPosition = ManagerSingleton<BallGameModel>.Instance.Dugouts[TeamSide];
			// Clearing first stops the running action, since the setter stops only on null.
			CurrentAction = null;
			MovingSpeed = WalkSpeed;
            CurrentAction = new RunToTarget(this, WalkSpeed, dugoutPosition.ToVector2XZ(), RunnerController, CurrentAction_OnFinished);
		}

        protected override void UpdateVisibility(bool firstBaseCameraActive, bool thirdBaseCameraActive)
        {
            base.UpdateVisibility(firstBaseCameraActive, thirdBaseCameraActive);
        }

        protected override RuntimeAnimatorController GetRuntimeAnimationController()
        {
            // Index 1 is the right-handed controller and index 0 the left-handed one.
            return _offenseAnimationController[BattingRighHanded ? 1 : 0];
        }

        private bool __hasGloves = false;
        protected override bool HasBattingGloves
        {
            get { return __hasGloves; }
            set
            {
                // Hand colors are rebuilt only on an actual change.
                if (HasBattingGloves != value)
                {
                    __hasGloves = value;
                    UpdateHandColors();
                }
            }
        }

        private void OnNetworkInstantiate(NetworkMessageInfo info)
        {
			// Unity calls this when the object is network-instantiated. It hands the runner to the
			// PlayerFactory.
			ManagerSingleton<PlayerFactory>.Instance.OnNetworkInstanceCreated(this);
        }

        protected override bool StopNetworkSyncWhenInvisible
        {
            get { return false; }
        }

        public override void SerializeNetworkView(BinaryWriter writer)
        {
            base.SerializeNetworkView(writer);

            // ActiveState is 3 bits / 8 states
            // CurrentBase is 3 bits / 8 states
            // Batting is 1 bit
            // Gloves is 1 bit

            // Write ActiveState in the first three bits (Writing in Least Significant Bit order)
            byte num = 0;
            // Example: Active (2), on second (stored as 2), not batting, with gloves. 2 << 3 | 2 =
            // 18, 18 << 1 | 0 = 36, 36 << 1 | 1 = 73. ActiveState ends in bits 5-7, the base in
            // bits 2-4, batting in bit 1 and gloves in bit 0.
            num |= (byte)ActiveState;

            // Write CurrentBase in the next 3 bits (allow for ke_NoneBase in place)
            eBaseType currentBase = CurrentBase != null ? CurrentBase.Type.GetBase() : eBaseType.ke_None;
            num <<= 3;
            // The +1 leaves room for ke_None in the same three bits. Deserialization subtracts 1
            // again.
            num |= (byte)(currentBase + 1);

            // Batting
            num <<= 1;
            num |= (byte)(IsBatting ? 1 : 0);

            // Gloves
            num <<= 1;
            num |= (byte)(HasBattingGloves ? 1 : 0);

            // Written after the base class data, which DeserializeNetworkView and FlushStreamData
            // read first.
            writer.Write(num);
        }

        public override void DeserializeNetworkView(BinaryReader reader, int number)
        {
            base.DeserializeNetworkView(reader, number);
            DeserializeNetworkView(this, reader);
        }

        public static void FlushStreamData(BinaryReader reader)
        {
            Player.FlushStreamData(reader);
            // Reads a runner's record when no runner exists to apply it to, so the stream stays
            // aligned for the objects after it.
            DeserializeNetworkView(null, reader);
        }

        private static void DeserializeNetworkView(Runner runner, BinaryReader reader)
        {
            byte num = reader.ReadByte();

            // Fields come off in reverse write order. Decoding 73: gloves 1, batting 0, base 2 - 1
            // = second, ActiveState 2.
            bool hasBattingGloves = ((num & 1) != 0);
            num >>= 1;

            bool isBatting = ((num & 1) != 0);
            num >>= 1;

            eBaseType runnerCurrentBase = (eBaseType)((num & 7) - 1);
            num >>= 3;

            eActiveState activeState = (eActiveState)(num & 7);
            num >>= 3;

            if (runner != null)
            {
                // Values are applied only when a runner is present. A null runner just consumes
                // the byte.
                runner.HasBattingGloves = hasBattingGloves;
                runner.IsBatting = isBatting;
                runner.CurrentBase = runnerCurrentBase != eBaseType.ke_None ? runner.Bases[(int)runnerCurrentBase] : null;
                // Applied last. An Inactive value benches the runner and parks it off the field.
                runner.ActiveState = activeState;
            }
        }

		public override eStateSyncedObjectType StateSyncedObjectType
		{
			get { return eStateSyncedObjectType.Runner; }
		}

		/// <summary>
		/// The player number for the synced runner. This value is set when the runner is created and wraps around
		/// when it has reached the amount of runners that can be on the field.
		/// </summary>
        public override int StateSyncedObjectNumber
		{
			// Shares the Awake counter, so values wrap within 0 to 7.
			get { return _runnerIndex; }
		}

		public override int StateSyncSkipPerUpdate
		{
			get { return 0; }
		}

        protected override void OnCameraModeChanged(CameraMode cameraMode)
        {
            base.OnCameraModeChanged(cameraMode);
            UpdateVisibility(cameraMode);
        }

        private void UpdateVisibility(CameraMode cameraMode)
        {
            // Rendering is switched on whatever the camera mode is.
            Utilities.EnableRender(transform, true);
        }

        public void DropBat(int dropId)
        {
            // Peers receive RPC_DropBat, which drops with variant 0.
            SendServerToClientRPC("RPC_DropBat", RPCMode.Others);
            ManagerSingleton<BallGameModel>.Instance.DropBat(this, dropId);
        }

        private void SetHelmetColor(Renderer renderer, string materialName, Color color)
        {
            // Reading renderer.materials creates per-renderer instances. Each is recorded by
            // instance id, so repeated calls overwrite entries rather than add duplicates.
            foreach (Material material in renderer.materials)
            {
                // The body mesh uses multiple material references however, only the first is used so, add each found material reference to the
                // destroy list since they are instanced and not sharedmaterials.
                _materialsToDestroy[material.GetInstanceID()] = material;

                if (material.name == materialName)
                {
                    material.color = color;
                    // The color is set both through the material color property and the "_Color"
                    // shader property.
                    material.SetColor("_Color", color);
                }
            }
        }

        public void OnBallHit(eHitType hitType)
        {
            // A batted ball ends any steal attempt.
            if (StealAttempt)
            {
                StealAttempt = false;
            }
        }

		[RPC]
		private void RPC_DropBat()
		{
			DropBat(0);
		}
	#endregion

	#region nested classes
        /// <summary>
        /// Members index _idleBlendValues, so there must be one entry per member.
        /// </summary>
        public enum IdleType
        {
            ReadyToRun,
            Stand
        }

		public enum eAvoidPitchType : int
		{
			None,
			Front,
			Behind
		};

		public enum eOverrunContinueState
		{
			Left,
			Turning,
			Right
		}

		/// <summary>
		/// Count is a sentinel after the real modes.
		/// </summary>
		public enum eRunningMode
		{
			None,
			Walk,
			NextBase,
			Tag,
			ReturningToPreviousBase,
			WaitForCatch,
			Dugout,
			ApproachBase,
			
			Count
		}

		public enum eApproachUrgency
		{
			/// <summary>
			/// None (-1) means no urgency was chosen yet. In _forceApproachUrgency it means no
			/// override.
			/// </summary>
			None = -1,
			Low = 0,
			Medium,
			High,
			Count
		}

		/// <summary>
		/// Each member's ordinal is passed to Flags as a uint. Reordering or inserting members
		/// changes which flag every caller reads.
		/// </summary>
		public enum eStatusFlags
		{
			Idle,
			Swinging,
			Walking,
			Running,
			Sliding,
			LeadingOff,
			Tagging,
			ReturningToStartBase,
			ReturningToPreviousBase,
			WaitingForCatch,
            ChangingDirection,
            SwingToRun,
            LookForBall,
            LookingAtBall,
            LookingBackAtBall,
            BatSwing,
            InSlidingCorrection,
		}

		/// <summary>
		/// Serialized in three bits, so values must stay within 0 to 7.
		/// </summary>
		public enum eActiveState
		{
			Invalid,
			Inactive,
			Active,
			BattedIn,
			Retired
		}

		public delegate void ActiveStateChanged();

        /// <summary>
        /// A non-null instance marks the runner as in a rundown, recording the two bases it is
        /// caught between and the fielder tagging it.
        /// </summary>
        public class RunDownCoverInfo
        {
            public RunDownCoverInfo(eBaseType startBase, eBaseType nextBase)
            {
                StartBase = startBase;
                NextBase = nextBase;
            }

            public Fielder TaggingFielder { get; set; }
            public eBaseType StartBase { get; private set; }
            public eBaseType NextBase { get; private set; }
        }

	#endregion
	
		#region Network

		/// <summary>
		/// Shared by all runners. Awake hands it out and wraps it back to 0 at 8.
		/// </summary>
		private static int _nextRunnerIndex = 0;
		
		private int _runnerIndex;

		#endregion

		public virtual void SetActive(bool active)
		{
			// Deactivating unhooks Execute and moves the runner to (0, 0, -1000).
			if(active == false)
			{
				_executer.OnLogic -= Execute;
				SetPosition(new Vector3(0, 0, -1000));
			}
			else
			{
				// Removing before adding guarantees Execute is hooked only once, however often
				// this is called.
				_executer.OnLogic -= Execute;
				_executer.OnLogic += Execute;
			}
		}
	}
}
