/*
 * Holds the match state of a baseball game model: read-only accessors over configured contexts and
 * constants, live play flags, predicates derived from them such as sacrifice fly or valid pause
 * timing, listener registration, a game clock, and the Setup routine that starts a new or resumed
 * game. Five networked values (CurrentPitcherHasFacedOneBatter, StealAttemptOngoing,
 * DuringPickOffPlay, WasBallPitched, HitType) send an RPC to the other peers and then store the
 * value, and only when it changes; their RPC_ handlers pass received values back through the same
 * setters. Setup creates Score and the official scorer that IsScoreTied reads, resets the play
 * flags, and restores inning, outs, batter indexes, uniforms and score from the saved record when
 * a game is being continued. StartTimer, StopTimer and ResetTimer drive the elapsed-time strings,
 * and StartTimer reads the resume flag that Setup sets.
 */
using GameFramework;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Game
{
	public partial class BallGameModel : ManagerSingleton<BallGameModel>, IStateSyncedObject
	{
		/// <summary>
		/// Setup clears the backing flag at the start of every game.
		/// </summary>
		public bool IsForceWinEnabled
		{
			get
			{
				return _isForceWinEnabled;
			}
		}

		public FenceSimpleCollisionDetection fenceCollisionSystem { get; set; }

		/// <summary>
		/// DefaultValue is metadata for designers and serializers and does not initialize anything,
		/// so the auto-property holds the enum's zero value until assigned; Setup moves it to
		/// Instantiation.
		/// </summary>
		[DefaultValue(eBallGameState.Uninitialized)]
		public eBallGameState State { get; set; }

		public FieldDimensionConstants FieldDimensionConstants
		{
			get
			{
				return _fieldDimensionConstants;
			}
		}

		public BatConstants BatConstants
		{
			get
			{
				return _batConstants;
			}
		}

		public BallPhysicsContext BallPhysicsContext
		{
			get
			{
				return _ballPhysicsContext;
			}
		}

		public BallPhysicsContext ThrownBallPhysicsContext
		{
			get
			{
				return _thrownBallPhysicsContext;
			}
		}

		public CatchEditorContext CatchEditorContext
		{
			get
			{
				return _catchEditorContext;
			}
		}

		public BaseRoundingContext BaseRoundingContext
		{
			get
			{
				return _baseRoundingContext;
			}
		}

		public RunDownContext RunDownContext
		{
			get
			{
				return _runDownContext;
			}
		}

		public DefensivePlaybookContext DefensivePlaybookContext
		{
			get
			{
				return _defensivePlaybook;
			}
		}

		public DefensiveShiftingContext DefensiveShifting
		{
			get
			{
				return _defensiveShifting;
			}
		}

		public DifficultyContext DifficultyContext
		{
			get
			{
				return _difficultyContext;
			}
		}

		public RunningConstants RunningConstants
		{
			get
			{
				return _runningConstants;
			}
		}

		public FielderConstants FielderConstants
		{
			get
			{
				return _fielderConstants;
			}
		}

		public AnimationConstants AnimationConstants
		{
			get
			{
				return _animationConstants;
			}
		}

		public AttributeEditorContext AttributeContext
		{
			get
			{
				return _attributeContext;
			}
		}

		public BattingInputContext BattingInputContexts
		{
			get
			{
				return _battingInputContext;
			}
		}

		public RankModeConstants RankConstants
		{
			get
			{
				return _rankModeConstants;
			}
		}

		public SwingContext SwingContext
		{
			get
			{
				return _swingContext;
			}
		}

		public float PrePitchIdleTime
		{
			get
			{
				return _prePitchIdleTime;
			}
		}

		public float PostPlayIdleTime
		{
			get
			{
				return _postPlayIdleTime;
			}
		}

		/// <summary>
		/// Ranked games take the online delay from RankConstants, and every other mode uses the
		/// locally configured delay, so ranked play keeps a separate tuning.
		/// </summary>
		public float NoRunnersOnResetDelay
		{
			get
			{
				return (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Ranked) ? this._noRunnersOnResetDelay : RankConstants.NoRunnersOnResetDelayOnline;
			}
		}

		/// <summary>
		/// Same mode split as NoRunnersOnResetDelay: ranked games use
		/// RankConstants.RunnersOnResetDelayOnline, and other modes use the local field.
		/// </summary>
		public float RunnersOnResetDelay
		{
			get
			{
				return (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Ranked) ? this._runnersOnResetDelay : RankConstants.RunnersOnResetDelayOnline;
			}
		}

		public float BattingModeResetDelay
		{
			get
			{
				return _battingModeResetDelay;
			}
		}

		public float BattingModeResetDelayNoDoubter
		{
			get
			{
				return _battingModeResetDelayNoDoubter;
			}
		}

		public bool IsNoDoubter
		{
			get
			{
				return _isNoDoubter;
			}
		}

		public float BattingModeResetDelayHomeRun
		{
			get
			{
				return _battingModeResetDelayHomeRun;
			}
		}

		public float BattingModeResetDelayWalk
		{
			get
			{
				return _battingModeResetDelayWalk;
			}
		}

		public float BattingModeResetDelayOut
		{
			get
			{
				return _battingModeResetDelayOut;
			}
		}

		public Transform[] DefenseDefaultPositions
		{
			get
			{
				return _defenseDefaultPositions;
			}
		}

		public Transform[] DefensePositionsWithRunnerOn
		{
			get
			{
				return _defensePositionsWithRunnerOn;
			}
		}

		/// <summary>
		/// The enum value is used directly as the array index, so the configured array needs one
		/// entry for each eCoverType value passed in, or the lookup throws
		/// IndexOutOfRangeException.
		/// </summary>
		public float GetCoverDistance(eCoverType coverPos)
		{
			return _coverDistanceFromBase[(int)coverPos];
		}

		public Transform LeftHandedBatterTransform
		{
			get
			{
				return this._leftHandedBatterPosition;
			}
		}

		public Transform RightHandedBatterTransform
		{
			get
			{
				return this._rightHandedBatterPosition;
			}
		}

		/// <summary>
		/// Reads the anchor Transform's world position each time, so moving that object changes the
		/// result of later reads.
		/// </summary>
		public Vector3 CutoffAnchor
		{
			get
			{
				return _cutoffAnchor.position;
			}
		}

		public ThrowLocation PitchOutLocation
		{
			get
			{
				return _pitchOutLocation;
			}
		}

		public ThrowLocation CutoffLocation
		{
			get
			{
				return _cutoffLocation;
			}
		}

		public float CutoffDistance
		{
			get
			{
				return _cutoffDistance;
			}
		}

		public PositionStatsList PositionStatsList
		{
			get
			{
				return _positionStatsList;
			}
		}

		/// <summary>
		/// Delegates to the extreme-foul detector, whose flags Setup resets when a game starts.
		/// </summary>
		public bool IsExtremeFoul
		{
			get
			{
				return _extremeFoulDetector.PlayIsExtremeFoul;
			}
		}

		public eForfeitType ForfeitType
		{
			get
			{
				return _forfeitType;
			}
		}

		/// <summary>
		/// Setup sets this to -1, which marks that no winning pitcher has been recorded yet; the
		/// same holds for LosePitcherId.
		/// </summary>
		public int WinPitcherId
		{
			get
			{
				return _winPitcherId;
			}
			set
			{
				_winPitcherId = value;
			}
		}

		public int LosePitcherId
		{
			get
			{
				return _losePitcherId;
			}
			set
			{
				_losePitcherId = value;
			}
		}

		public int SavePitcherId
		{
			get
			{
				return _savePitcherId;
			}
			set
			{
				_savePitcherId = value;
			}
		}

		/// <summary>
		/// Starts at 0 for a new game, or at the saved batter index when Setup resumes a game in
		/// progress.
		/// </summary>
		private int HomeTeamCurrentBatterIndex
		{
			get
			{
				return this._homeTeamCurrentBatterIndex;
			}
			set
			{
				this._homeTeamCurrentBatterIndex = value;
			}
		}

		private int AwayTeamCurrentBatterIndex
		{
			get
			{
				return this._awayTeamCurrentBatterIndex;
			}
			set
			{
				this._awayTeamCurrentBatterIndex = value;
			}
		}

		public eThrowLocation ThrowTargetLocation
		{
			get
			{
				return _throwTargetLocation;
			}
		}

		public int CurrentHomeRunTotal
		{
			get
			{
				return _currentHomeRunTotal;
			}
			set
			{
				_currentHomeRunTotal = value;
			}
		}

		/// <summary>
		/// One slot per team, indexed by the side currently on defense, so the same property reads
		/// and writes a different team's pitcher after the half-inning changes.
		/// </summary>
		public bool CurrentPitcherHasFacedOneBatter
		{
			get
			{
				return this._pitcherHasFacedOneBatter[(int)this.GetDefenseSide()];
			}
			private set
			{
				// The RPC is sent and the slot written only on a real change, so assigning the
				// current value again causes no network traffic.
				if (value != this.CurrentPitcherHasFacedOneBatter)
				{
					this.SendServerToClientRPC("RPC_SetCurrentPitcherHasFacedOneBatter", RPCMode.Others, new object[]
					{
						value
					});
					this._pitcherHasFacedOneBatter[(int)this.GetDefenseSide()] = value;
				}
			}
		}

		/// <summary>
		/// A received value goes through the property setter, so it lands in the slot of whichever
		/// side this peer currently sees on defense.
		/// </summary>
		[RPC]
		private void RPC_SetCurrentPitcherHasFacedOneBatter(bool b)
		{
			this.CurrentPitcherHasFacedOneBatter = b;
		}

		public eGameOverType GameOverType { get; set; }

		public bool IsGameOver
		{
			get
			{
				return this.GameOverType != eGameOverType.GameIsNotOver;
			}
		}

		public eDeadBallType DeadBallType
		{
			get
			{
				return this._deadBallType;
			}
			private set
			{
				this._deadBallType = value;
			}
		}

		public bool IsScoreTied
		{
			get
			{
				return this._officialScorer.IsScoreTied;
			}
		}

		public LineupCard MainUserLineupCard
		{
			get
			{
				// Compares user references as objects, so this is an identity test and not an
				// overloaded equality. Any main user who is not the home user, including one who
				// is neither, gets the away card.
				TeamSide teamSide = ((object)ManagerSingleton<GlobalData>.Instance.Session.MainUser != (object)ManagerSingleton<GlobalData>.Instance.GameSetup.GetUser(TeamSide.Home)) ? TeamSide.Away : TeamSide.Home;
				return (teamSide != TeamSide.Home) ? this.AwayLineupCard : this.HomeLineupCard;
			}
		}

		public LineupCard HomeLineupCard
		{
			get
			{
				return ManagerSingleton<GlobalData>.Instance.GameSetup.GetLineupCard(TeamSide.Home);
			}
		}

		public LineupCard AwayLineupCard
		{
			get
			{
				return ManagerSingleton<GlobalData>.Instance.GameSetup.GetLineupCard(TeamSide.Away);
			}
		}

		public ConsoleAchievementTracker ConsoleAchievementTracker { get; private set; }

		public XboLiveStatsTracker XboLiveStatsTracker { get; set; }

		public GameScore Score { get; private set; }

		public AtBat CurrentAtBat { get; private set; }

		/// <summary>
		/// Starts at 0 in a new game, or at the saved inning when Setup continues one.
		/// </summary>
		public uint Inning { get; private set; }

		public InningSide InningSide { get; private set; }

		public bool IsLastInning
		{
			get
			{
				// True only when Inning equals NbInnings exactly. With NbInnings 9, inning 9 gives
				// true, and inning 10 in extra innings gives false.
				return (long)(ulong)this.Inning == (long)this.GlobalData.GameSetup.NbInnings;
			}
		}

		public bool SetupNewHalfInning { get; private set; }

		public bool ForcedPitcherSub
		{
			get
			{
				return this._forcedPitcherSub;
			}
		}

		private bool SetupNewBatter { get; set; }

		public int Outs { get; private set; }

		public int OutsRemainingInHalfInning
		{
			get
			{
				// Assumes three outs per half-inning: with Outs at 2 this gives 1. Outs above 3
				// would give a negative number.
				return 3 - this.Outs;
			}
		}

		public bool FieldingMode { get; private set; }

		public bool StealAttemptOngoing
		{
			get
			{
				return this.__stealAttemptOngoing;
			}
			private set
			{
				if (value != this.StealAttemptOngoing)
				{
					this.SendServerToClientRPC("RPC_SetStealAttemptOngoing", RPCMode.Others, new object[]
					{
						value
					});
					this.__stealAttemptOngoing = value;
				}
			}
		}

		/// <summary>
		/// False in four states (Destruction, Reset, Uninitialized, Outro); every other state lets
		/// the fielder, runner and umpire dispatchers run.
		/// </summary>
		public bool DispatchersShouldRun
		{
			get
			{
				return this.State != eBallGameState.Destruction && this.State != eBallGameState.Reset && this.State != eBallGameState.Uninitialized && this.State != eBallGameState.Outro;
			}
		}

		public bool IsHomeRunSequencePlaying
		{
			get
			{
				return this._isHomeRunSequencePlaying;
			}
			set
			{
				this._isHomeRunSequencePlaying = value;
			}
		}

		[RPC]
		private void RPC_SetStealAttemptOngoing(bool b)
		{
			this.StealAttemptOngoing = b;
		}

		public bool PickOff { get; private set; }

		public bool DuringPickOffPlay
		{
			get
			{
				return this.__duringPickOffPlay;
			}
			private set
			{
				if (value != this.DuringPickOffPlay)
				{
					this.SendServerToClientRPC("RPC_SetDuringPickOffPlay", RPCMode.Others, new object[]
					{
						value
					});
					this.__duringPickOffPlay = value;
				}
			}
		}

		[RPC]
		private void RPC_SetDuringPickOffPlay(bool b)
		{
			this.DuringPickOffPlay = b;
		}

		public bool InfieldFlyCalled { get; private set; }

		public bool WasBallPitched
		{
			get
			{
				return this.__wasBallPitched;
			}
			private set
			{
				if (value != this.WasBallPitched)
				{
					this.SendServerToClientRPC("RPC_SetWasBallPitched", RPCMode.Others, new object[]
					{
						value
					});
					this.__wasBallPitched = value;
				}
			}
		}

		[RPC]
		private void RPC_SetWasBallPitched(bool b)
		{
			this.WasBallPitched = b;
		}

		public bool WasPitchCaught { get; private set; }

		public bool IsSubstitutionButtonPressAllowed { get; set; }

		public bool ShowInfoTip
		{
			get
			{
				return _showInfoTip;
			}
		}

		/// <summary>
		/// The getter also refuses pausing in Demo mode and while the home-run sequence plays,
		/// whatever the stored flag says.
		/// </summary>
		public bool IsPauseButtonPressAllowed
		{
			get
			{
				return this.__isPauseButtonPressAllowed && ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Demo && !this._isHomeRunSequencePlaying;
			}
			set
			{
				// The HUD is shown only the stored flag, so the button can stay visible while the
				// getter returns false during a demo or a home-run sequence. The HUD update is
				// skipped when no HUD view exists.
				this.__isPauseButtonPressAllowed = value;
				if (UIScreenFactory.HUDMenuViewInstance != null)
				{
					UIScreenFactory.HUDMenuViewInstance.SetPauseButtonVisibility(this.__isPauseButtonPressAllowed);
				}
			}
		}

		public bool WasBallTouchedByFielder { get; private set; }

		public eHitType HitType
		{
			get
			{
				return this.__hitType;
			}
			private set
			{
				if (value != this.HitType)
				{
					// The enum is sent as an int, and RPC_SetHitType casts it back on the
					// receiving side.
					this.SendServerToClientRPC("RPC_SetHitType", RPCMode.Others, new object[]
					{
						(int)value
					});
					this.__hitType = value;
				}
			}
		}

		[RPC]
		private void RPC_SetHitType(int b)
		{
			this.HitType = (eHitType)b;
		}

		/// <summary>
		/// Any hit type other than None counts, bunts included.
		/// </summary>
		public bool WasBallHit
		{
			get
			{
				return this.HitType != eHitType.None;
			}
		}

		public bool WasBallBunted
		{
			get
			{
				return this.HitType == eHitType.Bunt;
			}
		}

		public bool IsFoulTipPossible
		{
			get
			{
				return this.Baseball.IsFoulTipPossible;
			}
		}

		public bool IsFoulTip
		{
			get
			{
				return this.Baseball.IsFoulTip;
			}
		}

		public bool IsFoulTipOrPossibleFoulTip
		{
			get
			{
				return this.Baseball.IsFoulTipPossible || this.Baseball.IsFoulTip;
			}
		}

		public bool IsBallDead
		{
			get
			{
				return this.DeadBallType != eDeadBallType.None;
			}
		}

		public bool IsBallFoul
		{
			get
			{
				return this.DeadBallType == eDeadBallType.Foul;
			}
		}

		public bool IsBallHomeRun
		{
			get
			{
				return this.DeadBallType == eDeadBallType.HomeRun;
			}
		}

		/// <summary>
		/// Substitutions are allowed only during Play between pitches: no pick-off play, no pitch
		/// thrown yet, no steal attempt, and a batter in place.
		/// </summary>
		public bool IsValidSubstitutionTiming
		{
			get
			{
				return this.State == eBallGameState.Play && !this.DuringPickOffPlay && !this.WasBallPitched && !this.StealAttemptOngoing && this.CurrentBatter != null;
			}
		}

		public bool IsValidPauseTiming
		{
			get
			{
				// Also true for Uninitialized and Destruction, and while a hit ball is in play
				// with the camera out of Bat mode. Because of short-circuiting, Baseball is read
				// only when every earlier clause is false.
				return this.State == eBallGameState.Uninitialized || this.State == eBallGameState.Destruction || (this.State == eBallGameState.Play && !this.DuringPickOffPlay && !this.WasBallPitched && !this.StealAttemptOngoing && this.CurrentBatter != null) || (this.Baseball.IsHit && ManagerSingleton<CameraManager>.Instance.CurrentMode != CameraMode.Bat);
			}
		}

		public List<ISimulationObject> SimulationObjects
		{
			get
			{
				return this._simulationObjects;
			}
		}

		public UniformInfo DefenseUniform
		{
			get
			{
				// In the top half the home team fields, so defense wears the home uniform; in the
				// bottom half defense wears the away uniform, and OffenseUniform is the mirror of
				// this.
				return (this.InningSide != InningSide.Top) ? this._awayUniform : this._homeUniform;
			}
		}

		public UniformInfo OffenseUniform
		{
			get
			{
				return (this.InningSide != InningSide.Top) ? this._homeUniform : this._awayUniform;
			}
		}

		public bool IsFlyOutPossible
		{
			get
			{
				// Needs a hit that has not fallen in play, at most one catch, and no foul tip or
				// possible foul tip. With CatchCount 1 this and SacrificeMode are both true.
				return this.WasBallHit && !this.Baseball.BounceDetector.FellInPlay && this.Baseball.CatchCount <= 1 && !this.IsFoulTipOrPossibleFoulTip;
			}
		}

		public bool SacrificeMode
		{
			get
			{
				return this.WasBallHit && !this.Baseball.BounceDetector.FellInPlay && this.Baseball.CatchCount >= 1 && !this.IsFoulTipOrPossibleFoulTip;
			}
		}

		public bool SacrificeFly
		{
			get
			{
				// Counts active, batted-in and retired runners minus one. For example, 1 active, 1
				// batted in and 0 retired give 1, which satisfies the runnerCount test below
				// together with fewer than two outs and at least one batted-in runner.
				uint runnerCount = (uint)(this.RunnerCollection.ActiveRunners.Count + this.RunnerCollection.BattedInRunners.Count + this.RunnerCollection.RetiredRunners.Count - 1);
				return this.WasBallHit && !this.Baseball.BounceDetector.FellInPlay && !this.IsFoulTipOrPossibleFoulTip && this.Baseball.CatchCount >= 1 && this.Outs < 2 && runnerCount >= 1u && this.RunnerCollection.BattedInRunners.Count >= 1;
			}
		}

		public bool DidRunnerAdvance
		{
			get
			{
				return this._didRunnerAdvance;
			}
			set
			{
				this._didRunnerAdvance = value;
			}
		}

		public bool SacrificeBunt
		{
			get
			{
				uint runnerCount = (uint)(this.RunnerCollection.ActiveRunners.Count + this.RunnerCollection.BattedInRunners.Count + this.RunnerCollection.RetiredRunners.Count - 1);
				// Relies on DidRunnerAdvance, which this property does not set, so it must already
				// be set for the play before this is read.
				return this.WasBallBunted && !this.IsFoulTipOrPossibleFoulTip && runnerCount >= 1u && this.DidRunnerAdvance && this.Outs < 2;
			}
		}

		public bool WasFieldersChoice
		{
			get
			{
				return this._wasFieldersChoice;
			}
			set
			{
				this._wasFieldersChoice = value;
			}
		}

		private bool IsNewAtBatRequired
		{
			get
			{
				// True when there is no at-bat yet, the current one is complete, or a new
				// half-inning is pending. After Setup for a new game, SetupNewHalfInning makes
				// this true.
				return this.CurrentAtBat == null || this.CurrentAtBat.IsAtBatComplete() || this.SetupNewHalfInning;
			}
		}

		public BaseballBatDrop DroppedBat { get; private set; }

		public Baseball Baseball { get; private set; }

		public Base[] Bases { get; private set; }

		public BatterBoxes BatterBoxes { get; private set; }

		public eDefensePosition PlayLocation { get; set; }

		public eDefensePosition BestCatcherPosition { get; set; }

		public Fielder FirstPassBestCatcher { get; private set; }

		public Fielder BestCatcher { get; private set; }

		public RunnerCollection RunnerCollection { get; private set; }

		public FielderCollection FielderCollection { get; private set; }

		public UmpireCollection UmpireCollection { get; private set; }

		public bool AlwaysPitchStraight
		{
			get
			{
				return this._alwaysPitchStraight;
			}
			private set
			{
				this._alwaysPitchStraight = value;
			}
		}

		public bool BatterDontMove
		{
			get
			{
				return this._batterDontMove;
			}
			private set
			{
				this._batterDontMove = value;
			}
		}

		public bool BatterAlwaysHitTheBall
		{
			get
			{
				return this._batterAlwaysHitTheBall;
			}
			private set
			{
				this._batterAlwaysHitTheBall = value;
			}
		}

		public Runner CurrentBatter
		{
			get
			{
				Runner runner = this.RunnerCollection.ActiveRunners.Last();
				// The last active runner is the current batter only when it is flagged as a
				// batter. Otherwise this returns null, for example between at-bats or before the
				// new batter's activation barrier completes (Last() gives null when none is active).
				return (!(runner != null) || !runner.IsBatter) ? null : runner;
			}
		}

		public FielderDispatcher FielderDispatcher { get; private set; }

		public RunnerDispatcher RunnerDispatcher { get; private set; }

		public UmpireDispatcher UmpireDispatcher { get; private set; }

		public AIPitcherConstants AiPitcherConstants
		{
			get
			{
				return this._aiPitcherConstants;
			}
		}

		public AIBatterConstants AIBatterConstants
		{
			get
			{
				return this._aiBatterConstants;
			}
		}

		private GlobalData GlobalData
		{
			get
			{
				return ManagerSingleton<GlobalData>.Instance;
			}
		}

		private bool IsMultiplayer
		{
			get
			{
				return ManagerSingleton<GlobalData>.Instance.GameSetup.IsMultiplayer;
			}
		}

		public bool IsMultiplayerAborted { get; private set; }

		public bool InUnsetup { get; private set; }

		public bool IsDummy
		{
			get
			{
				// True for an online, connected network observer, unless the game ended by a
				// disconnection forfeit.
				return this._forfeitType != BallGameModel.eForfeitType.Disconnected && MultiplayerManager.IsOnlineGame && MultiplayerManager.IsConnected && this.IsNetworkObserver;
			}
		}

		public bool PlayActive
		{
			get
			{
				return this.State == eBallGameState.Play;
			}
		}

		public void AddStrikeCountDelegate(BallGameModel.StrikeCountDelegate strikeCountDelegate)
		{
			// Delegate.Combine appends to the invocation list, so adding the same handler twice
			// makes it run twice until it is removed twice; Remove takes off the last matching
			// entry. The same applies to the pitched and thrown lists below.
			_strikeCountDelegate = (BallGameModel.StrikeCountDelegate)Delegate.Combine(_strikeCountDelegate, strikeCountDelegate);
		}

		public void RemoveStrikeCountDelegate(BallGameModel.StrikeCountDelegate strikeCountDelegate)
		{
			_strikeCountDelegate = (BallGameModel.StrikeCountDelegate)Delegate.Remove(_strikeCountDelegate, strikeCountDelegate);
		}

		public void AddOnBallPitched(BallGameModel.OnBallPitched onBallPitched)
		{
			_onBallPitched = (BallGameModel.OnBallPitched)Delegate.Combine(_onBallPitched, onBallPitched);
		}

		public void RemoveOnBallPitched(BallGameModel.OnBallPitched onBallPitched)
		{
			_onBallPitched = (BallGameModel.OnBallPitched)Delegate.Remove(_onBallPitched, onBallPitched);
		}

		public void AddOnBallThrown(BallGameModel.OnBallThrown onBallThrown)
		{
			_onBallThrown = (BallGameModel.OnBallThrown)Delegate.Combine(_onBallThrown, onBallThrown);
		}

		public void RemoveOnBallThrown(BallGameModel.OnBallThrown onBallThrown)
		{
			_onBallThrown = (BallGameModel.OnBallThrown)Delegate.Remove(_onBallThrown, onBallThrown);
		}

		public void AddOnCameraModeChanged()
		{
			// Setup calls this, so each Setup needs a matching RemoveOnCameraModeChanged to keep a
			// single subscription. Removal works with a new delegate instance because delegates
			// compare equal by target and method.
			ManagerSingleton<CameraManager>.Instance.OnCameraModeChanged += new CameraManager.CameraModeChanged(this.OnCameraModeChanged);
		}

		public void RemoveOnCameraModeChanged()
		{
			ManagerSingleton<CameraManager>.Instance.OnCameraModeChanged -= new CameraManager.CameraModeChanged(this.OnCameraModeChanged);
		}

		/// <summary>
		/// While the timer runs, the end time is -1 after ResetTimer and the live clock is used;
		/// after StopTimer the stored end time freezes the result. For example, start 100 and now
		/// 4000 give 3900 seconds.
		/// </summary>
		private float GetElapsedTimeInSeconds()
		{
			float time = (this._gameEndTime <= 0f) ? Time.time : this._gameEndTime;
			return time - this._gameStartTime;
		}

		public string GetElapsedHour()
		{
			float seconds = this.GetElapsedTimeInSeconds();
			// Whole hours, truncated and not padded: 3900 seconds gives "1".
			return ((int)(seconds / 3600f)).ToString();
		}

		public string GetElapsedMinutes()
		{
			float seconds = this.GetElapsedTimeInSeconds();
			float minutes = seconds / 60f;
			// Minutes past the hour, zero-padded to two digits: 3900 seconds is 65 minutes, and 65
			// % 60 gives "05".
			return ((int)minutes % 60).ToString().PadLeft(2, '0');
		}

		public void StartTimer()
		{
			// ResetTimer sets the end time to -1 first, so GetElapsedTimeInSeconds follows the
			// live clock again.
			this.ResetTimer();
			this._gameStartTime = Time.time;
			this._timerIsStarted = true;
			// A resumed game moves the start back by the saved duration so the elapsed time
			// includes earlier play. For example, Time.time 50 and a saved 1200 give a start of
			// -1150, which reads as 1200 seconds at that moment.
			if (this._isContinuingGameInProgress)
			{
				this._gameStartTime -= this._gameInProgress.GameDuration;
			}
		}

		/// <summary>
		/// Sends itself to the other peers before stopping locally, so every peer fixes its end
		/// time and its elapsed display stops growing.
		/// </summary>
		[RPC]
		public void StopTimer()
		{
			this.SendServerToClientRPC("StopTimer", RPCMode.Others, new object[0]);
			this._gameEndTime = Time.time;
			this._timerIsStarted = true;
		}

		public void ResetTimer()
		{
			this._gameStartTime = -1f;
			this._gameEndTime = -1f;
		}

		/// <summary>
		/// Dugout positions are keyed by bench type.
		/// </summary>
		public void RegisterDugout(Bench dugout)
		{
			this.Dugouts[dugout.Type] = dugout.GetPosition();
		}

		/// <summary>
		/// Unregistering stores Vector3.zero rather than deleting the key, so later lookups still
		/// find an entry for that type.
		/// </summary>
		public void UnregisterDugout(Bench dugout)
		{
			this.Dugouts[dugout.Type] = Vector3.zero;
		}

		/// <summary>
		/// The simulation is paused first, so nothing simulates while the game state below is being
		/// rebuilt.
		/// </summary>
		public void Setup()
		{
			ManagerSingleton<SimulationManager>.Instance.SetPause(true);
			this._winPitcherId = -1;
			this._losePitcherId = -1;
			this._isHomeRunSequencePlaying = false;
			this.IsMultiplayerAborted = false;
			this.InUnsetup = false;
			this._isNoDoubter = false;
			// Assigned through the networked setter, so other peers receive an RPC if the flag was
			// previously true.
			this.StealAttemptOngoing = false;
			this._extremeFoulDetector.ResetFlags();
			this.HasBallTouchedGround = false;
			this._onEndPlay = null;
			// When the setup barrier completes, OnSetupBarrier generates the network view IDs.
			MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.Setup, new Action<object>(this.OnSetupBarrier), null);
			this.State = eBallGameState.Instantiation;
			GameSetup gameSetup = this.GlobalData.GameSetup;
			this._gameInProgress = new GameInProgress();
			this._gameInProgress.HomeTeamInfo.Initialize(gameSetup.GetTeam(TeamSide.Home), gameSetup.GetRosterType(TeamSide.Home), ManagerSingleton<GlobalData>.Instance.RosterSize, ManagerSingleton<GlobalData>.Instance.GameSetup.AwayTeamPitcherHandedness, ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(gameSetup.GetTeam(TeamSide.Home)).UsesDH);
			this._gameInProgress.AwayTeamInfo.Initialize(gameSetup.GetTeam(TeamSide.Away), gameSetup.GetRosterType(TeamSide.Away), ManagerSingleton<GlobalData>.Instance.RosterSize, ManagerSingleton<GlobalData>.Instance.GameSetup.HomeTeamPitcherHandedness, ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(gameSetup.GetTeam(TeamSide.Home)).UsesDH);
			this._isContinuingGameInProgress = false;
			// For a resumed game, the saved record is copied in, then used to restore both lineups
			// and to push the saved player stats into the setup's team stats.
			if (gameSetup.IsContinuingGameInProgress)
			{
				this._isContinuingGameInProgress = true;
				this._gameInProgress.CopyDataFrom(ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveGameInProgress);
				this.HomeLineupCard.RestoreForGameInProgress(ref this._gameInProgress.HomeTeamInfo);
				this.AwayLineupCard.RestoreForGameInProgress(ref this._gameInProgress.AwayTeamInfo);
				TeamPlayerStats homeStats = gameSetup.GetTeamPlayerStats(TeamSide.Home);
				TeamPlayerStats awayStats = gameSetup.GetTeamPlayerStats(TeamSide.Away);
				homeStats.UpdatePlayerStats(this._gameInProgress.HomeTeamInfo.PlayerStats, false);
				awayStats.UpdatePlayerStats(this._gameInProgress.AwayTeamInfo.PlayerStats, false);
			}
			eTeam homeTeam = gameSetup.GetTeam(TeamSide.Home);
			eTeam awayTeam = gameSetup.GetTeam(TeamSide.Away);
			this._executor = ManagerSingleton<SimulationManager>.Instance;
			this.HomeTeamCurrentBatterIndex = ((!gameSetup.IsContinuingGameInProgress) ? 0 : this._gameInProgress.HomeTeamInfo.BatterIndex);
			this.AwayTeamCurrentBatterIndex = ((!gameSetup.IsContinuingGameInProgress) ? 0 : this._gameInProgress.AwayTeamInfo.BatterIndex);
			this.alreadyFilled = false;
			this.DeadBallType = eDeadBallType.None;
			this.HitType = eHitType.None;
			// Slot 0 takes the home record and slot 1 the away record; a new game starts both
			// false.
			this._pitcherHasFacedOneBatter[0] = ((!gameSetup.IsContinuingGameInProgress) ? false : this._gameInProgress.HomeTeamInfo.PitcherFacedOneBatter);
			this._pitcherHasFacedOneBatter[1] = ((!gameSetup.IsContinuingGameInProgress) ? false : this._gameInProgress.AwayTeamInfo.PitcherFacedOneBatter);
			MLBTeamInfo homeMLBTeamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(homeTeam);
			MLBTeamInfo awayMLBTeamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(awayTeam);
			eUniform homeUniformId = gameSetup.GetUniform(TeamSide.Home);
			// A resumed game keeps its saved uniform, while a new game writes the chosen uniform
			// into the record so that it is kept with the game in progress.
			if (gameSetup.IsContinuingGameInProgress)
			{
				homeUniformId = this._gameInProgress.HomeTeamInfo.Uniform;
			}
			else
			{
				this._gameInProgress.HomeTeamInfo.Uniform = homeUniformId;
			}
			this._homeUniform.Id = homeUniformId;
			this._homeUniform.TextInfo = ManagerSingleton<SimulationDataManager>.Instance.GetMLBUniformTextInfo(homeUniformId);
			this._homeUniform.FullBodyTexture = homeMLBTeamInfo.LoadFullBody(homeUniformId);
			this._homeUniform.TeamColor = homeMLBTeamInfo.Color;
			this._homeUniform.BattingGloveColor = homeMLBTeamInfo.BattingGloveColor;
			this._homeUniform.BattingHelmetColor = homeMLBTeamInfo.BattingHelmetColor;
			eUniform awayUniformId = gameSetup.GetUniform(TeamSide.Away);
			if (gameSetup.IsContinuingGameInProgress)
			{
				awayUniformId = this._gameInProgress.AwayTeamInfo.Uniform;
			}
			else
			{
				this._gameInProgress.AwayTeamInfo.Uniform = awayUniformId;
			}
			this._awayUniform.Id = awayUniformId;
			this._awayUniform.TextInfo = ManagerSingleton<SimulationDataManager>.Instance.GetMLBUniformTextInfo(awayUniformId);
			this._awayUniform.FullBodyTexture = awayMLBTeamInfo.LoadFullBody(awayUniformId);
			this._awayUniform.TeamColor = awayMLBTeamInfo.Color;
			this._awayUniform.BattingGloveColor = awayMLBTeamInfo.BattingGloveColor;
			this._awayUniform.BattingHelmetColor = awayMLBTeamInfo.BattingHelmetColor;
			// A new game starts at inning 0, and the cheat inning is kept one ahead of Inning.
			this.Inning = ((!gameSetup.IsContinuingGameInProgress) ? 0u : this._gameInProgress.InningInfo.CurrentInning);
			this._currentInningCheat = this.Inning + 1u;
			this.InningSide = ((!gameSetup.IsContinuingGameInProgress) ? global::Game.InningSide.Top : this._gameInProgress.InningInfo.CurrentInningSide);
			// Only a new game asks for a new half-inning, which makes IsNewAtBatRequired true; a
			// resumed game picks up mid-inning with its saved outs.
			this.SetupNewHalfInning = !gameSetup.IsContinuingGameInProgress;
			this.Outs = ((!gameSetup.IsContinuingGameInProgress) ? 0 : this._gameInProgress.InningInfo.Outs);
			// A saved game that was already over, or that was stored with three or more outs, is
			// flagged so that its current play is ended at once.
			if (gameSetup.IsContinuingGameInProgress && (this._gameInProgress.IsGameOver || this._gameInProgress.InningInfo.Outs >= 3))
			{
				this._gameInProgressForceEndPlay = true;
			}
			else
			{
				this._gameInProgressForceEndPlay = false;
			}
			this.IsSubstitutionButtonPressAllowed = true;
			// Going through the property also hides the HUD pause button if a HUD exists.
			this.IsPauseButtonPressAllowed = false;
			this.Score = new GameScore();
			this.CurrentAtBat = null;
			this.PickOff = false;
			this.DuringPickOffPlay = false;
			this.FieldingMode = true;
			this._isForceWinEnabled = false;
			this.GameOverType = BallGameModel.eGameOverType.GameIsNotOver;
			this._forfeitType = BallGameModel.eForfeitType.NotForfeit;
			this._forfeitTeam = TeamSide.None;
			this.IsNetworkObserver = (ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserOffense().Device == Device.LocalUserCount);
			// The scorer takes the Score created just above, so this order must be kept.
			this._officialScorer = new OfficialScorer(this, this.Score);
			this.PlayLocation = eDefensePosition.ke_None;
			this.BestCatcherPosition = eDefensePosition.ke_None;
			this.BestCatcher = null;
			this.FirstPassBestCatcher = null;
			// Trackers are created only outside trial mode and Demo mode; otherwise these
			// properties keep whatever value they already held.
			if (!Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode && ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Demo)
			{
				this.ConsoleAchievementTracker = new ConsoleAchievementTracker();
				this.XboLiveStatsTracker = new XboLiveStatsTracker();
			}
			this._simulationObjects = new List<ISimulationObject>();
			FoulDetector.FindFoulPoles();
			// Credits one game played to each of the first nine lineup slots of both teams.
			for (TeamSide team = TeamSide.Home; team <= TeamSide.Away; team++)
			{
				LineupCard lineupCard = ManagerSingleton<GlobalData>.Instance.GameSetup.GetLineupCard(team);
				for (int batterIndex = 0; batterIndex < 9; batterIndex++)
				{
					LineupCard.BatterEntry batterEntry = lineupCard.GetCurrentBatterEntry(batterIndex);
					gameSetup.SetGameStat(team, batterEntry.PlayerData.Id, PlayerStats.eStats.BatterGames, 1);
				}
			}
			this.ResetTimer();
			// Score is new and empty here, so the saved runs by inning, hits and errors are added
			// from zero, along with the pitcher result data and the saved pitcher indexes.
			if (gameSetup.IsContinuingGameInProgress)
			{
				gameSetup.HomeTeamPitcherIndex = this._gameInProgress.HomeTeamInfo.PitcherIndex;
				gameSetup.AwayTeamPitcherIndex = this._gameInProgress.AwayTeamInfo.PitcherIndex;
				for (uint i = 0u; i < (uint)this._gameInProgress.HomeTeamInfo.TeamScoreData.InningRuns.Count; i++)
				{
					this.Score.AddRunsToInning(this._gameInProgress.HomeTeamInfo.TeamScoreData.InningRuns[(int)i], i, TeamSide.Home);
				}
				for (uint j = 0u; j < (uint)this._gameInProgress.AwayTeamInfo.TeamScoreData.InningRuns.Count; j++)
				{
					this.Score.AddRunsToInning(this._gameInProgress.AwayTeamInfo.TeamScoreData.InningRuns[(int)j], j, TeamSide.Away);
				}
				this.Score.AddHits(this._gameInProgress.HomeTeamInfo.TeamScoreData.TotalHits, TeamSide.Home);
				this.Score.AddHits(this._gameInProgress.AwayTeamInfo.TeamScoreData.TotalHits, TeamSide.Away);
				this.Score.AddErrors(this._gameInProgress.HomeTeamInfo.TeamScoreData.TotalErrors, TeamSide.Home);
				this.Score.AddErrors(this._gameInProgress.AwayTeamInfo.TeamScoreData.TotalErrors, TeamSide.Away);
				this._officialScorer.RestorePitcherResultData(ref this._gameInProgress.ResultInfo);
			}
			// The home team's DH rule decides for both teams. Without a DH, each starting pitcher
			// is also credited with a batter game because he bats.
			bool isDH = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(gameSetup.GetTeam(TeamSide.Home)).UsesDH;
			LineupCard.PitcherEntry home = this.HomeLineupCard.GetCurrentPitcherEntry();
			gameSetup.SetGameStat(TeamSide.Home, home.PlayerData.Id, PlayerStats.eStats.GamesStarted, 1);
			if (!isDH)
			{
				gameSetup.SetGameStat(TeamSide.Home, home.PlayerData.Id, PlayerStats.eStats.BatterGames, 1);
			}
			LineupCard.PitcherEntry away = this.AwayLineupCard.GetCurrentPitcherEntry();
			gameSetup.SetGameStat(TeamSide.Away, away.PlayerData.Id, PlayerStats.eStats.GamesStarted, 1);
			if (!isDH)
			{
				gameSetup.SetGameStat(TeamSide.Away, away.PlayerData.Id, PlayerStats.eStats.BatterGames, 1);
			}
			// The defense user's fielding option turns on either assisted or automatic fielding.
			this.DispatchAssistedFielding(ManagerSingleton<GlobalData>.Instance.Session.FindUser(gameSetup.GetUserDefense().Device).Options.FieldingControlType == eFielderControlType.Assisted);
			this.DispatchAutomaticFielding(ManagerSingleton<GlobalData>.Instance.Session.FindUser(gameSetup.GetUserDefense().Device).Options.FieldingControlType == eFielderControlType.Automatic);
			this.SetFieldLogos(homeTeam, awayTeam);
			this.HandleObjectsCreation(true, true, false);
			Runner.ResetRunnerIndex();
			// GameObject.Find searches the loaded scene by name and gives null if no object has
			// that name.
			this.pitchersMound = GameObject.Find("PitchersMound");
			this.AddOnCameraModeChanged();
		}

		/// <summary>
		/// Runs the full Setup and then starts the screen wipe after a 2-second delay; the optional
		/// callback is handed to the wipe.
		/// </summary>
		public void PlayIntroAnim(Action callback = null)
		{
			this.Setup();
			this._usingScreenWipeForIntro = true;
			ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(2f, BladeScreenWipe.eWipeState.Outro, callback);
		}

		/// <summary>
		/// Barrier callback registered by Setup; its argument is ignored.
		/// </summary>
		private void OnSetupBarrier(object o)
		{
			this.GenerateNetworkViewIDs();
		}
	}
}
