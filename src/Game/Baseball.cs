/*
 * Runs the ball through each play: pitching, hitting, throwing, catching and dropping each install
 * a new BaseballTrajectory, and a BaseballStateMachine advances the ball on every logic tick
 * through Execute, which an IExecute source calls once Init has subscribed it. On the
 * authoritative side the ball listens for play-reset, dead-ball and camera events, updates its
 * height-based mesh scale, fence state, shadow and landing indicator, and pushes changes to peers
 * through RPCs and a binary snapshot. On a network observer it only eases toward the latest
 * snapshot position. Init must run before Execute or Dispose, and OnPlayReset returns the per-play
 * state to its starting values.
 */
using System;
using System.IO;
using UnityEngine;
using GameFramework.debug;

namespace Game
{
	[RequireComponent(typeof(BaseballStateMachine))]
	[RequireComponent(typeof(Sellaria_EventReceiver))]
	public class Baseball : Sellaria_GameObject, IDisposable, IStateSyncedObject, ISimulationObject
	{
		#region Interface

		public enum BallState
		{
			None  = 0,
			Hit = 1,
			Thrown = 2,
			Caught = 3,
			Pitched = 4,
			HitBatter = 5,
		}

		/// <summary>
		/// Raised from the PitchData setter on every assignment, including the null assigned by
		/// PitchReset; the empty default delegate keeps the invocation from throwing when nobody is
		/// subscribed.
		/// </summary>
		public event PitchDataChange OnPitchDataChange = delegate {};
		public delegate void PitchDataChange();
		
		public enum eThrowTargetType
		{
			None,
			Base,
			Fielder,
		}

		public BallConstants Constants
		{
			get {return _constants;}
		}
		
		public float TargetBallHeight
		{
			get {return _targetBallHeight;}
		}

		[DebugMenuInspect("No name", "No Category")]
		public BallState CurrentState
		{
			private set {_currentState = value;}
			get {return _currentState;}
		}

		[DebugMenuInspect("No name", "No Category")]
		bool IsPitched
		{
			get {return CurrentState == BallState.Pitched;}
		}

		[DebugMenuInspect("No name", "No Category")]
		public bool IsHit
		{
			get {return CurrentState == BallState.Hit;}
		}

		[DebugMenuInspect("No name", "No Category")]
		public bool IsCaught
		{
			get {return CurrentState == BallState.Caught;}
		}

		[DebugMenuInspect("No name", "No Category")]
		public bool IsThrown
		{
			get {return CurrentState == BallState.Thrown;}
		}

		[DebugMenuInspect("No name", "No Category")]
		public int CatchCount {get; private set;}

		public Transform VisualTransform
		{
			get {return _visualTransform;}
		}

		public GameObject Mesh
		{
			get {return _mesh;}
		}

		GameObject Indicator
		{
			get {return _indicator;}
		}

		public bool AlwaysHitHomeRun
		{
			get {return _alwaysHitHomeRun;}
			set {_alwaysHitHomeRun = value;}
		}

		public bool HasMissedThrowTarget
		{
			get {return _hasMissedThrowTarget;}
		}
		
		public BaseballTrajectory Trajectory
		{
			// Replacing a trajectory first silences the fly-ball sound, so assigning null (in
			// Catch, AttachToOwner, OnPlayReset and Dispose) also stops it. The sound restarts
			// only when the new trajectory belongs to a Hit ball whose peak reaches the sound's
			// MinHeight, so callers must set CurrentState before they assign the trajectory.
			private set
			{
				if (Trajectory != null)
				{
					ManagerSingleton<AudioScripts>.Instance.GameplayFlyBall.Stop(0.0f);
				}
				_trajectory = value;
				if (Trajectory != null && CurrentState == BallState.Hit && Trajectory.GetMaxHeight() >= ManagerSingleton<AudioScripts>.Instance.GameplayFlyBall.MinHeight)
				{
					ManagerSingleton<AudioScripts>.Instance.GameplayFlyBall.Play();
				}
			}
			get {return _trajectory;}
		}
		
		public bool Hittable
		{
			// True only while the ball is pitched, PitchData is present and the pitch is not a
			// DropBall. Every other state, and a missing PitchData, yields false.
			get
			{
				bool result = false;
				if (PitchData != null && IsPitched)
				{
					result = !PitchData.DropBall;
				}
				return result;
			}
		}

		public bool IsFoulTipPossible
		{
			private set { _isFoulTipPossible = value; }
			// The stored flag is masked by the bounce detector: once the ball has fallen in play,
			// a foul tip is no longer possible, whatever DetectPossibleFoulTip last stored.
			get { return _isFoulTipPossible && !BounceDetector.FellInPlay; }
		}

		public bool IsFoulTip
		{
			private set { _isFoulTip = value; }
			get {return _isFoulTip;}
		}

		public Vector3 PitchVelocity {get; private set;}
		
		public Vector3 PitchRight
		{
			get 
			{
				return ManagerSingleton<BallGameModel>.Instance.StrikeZoneCollider.transform.right;
			}
		}
		
		public Vector3 PitchReleasePoint {get; private set;}
		
		public float PitchRubberRatio {get; private set;}

		public BaseballBounceDetector BounceDetector {get; private set;}
			
		public PitchData PitchData
		{
			get
			{
				return _pitchData;
			}
			set
			{
				_pitchData = value;
				if (OnPitchDataChange != null) 
				{
					OnPitchDataChange();
				}
			}
		}

		public eThrowTargetType ThrowTargetType { get; private set; }
		public Vector3 ThrowTarget { get; private set; }
			
		public BaseballWobble WobbleEffect {get; private set;}

		public float FoulDetectionRadius {get; private set;}
				
		public float BattingViewRadius {get; private set;}
		
		public bool EnteredStrikeZone {get; private set;}
		
		public float LateralSpeed {get; set;}

		public eFoulTrigger FoulTrigger {get; private set;}
		
		public float FoulIntersectionTime {get; private set;}
			
		public bool IsReadyToEndPlay 
		{
			// Never true while the ball is pitched. Otherwise the play can end once the ball is
			// caught or dead, or, in Ranked mode only, as soon as it is thrown.
			get
			{
				return CurrentState != BallState.Pitched &&
				(
					CurrentState == BallState.Caught ||
					ManagerSingleton<BallGameModel>.Instance.IsBallDead ||
					(CurrentState == BallState.Thrown && ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked)
				);
			}
		}

		GameObject Shadow
		{
			get { return _shadow; }
		}
		
		public bool IsGroundRuleDouble
		{
			// A fair ball that bounces inside the field and then ends outside it counts as a
			// ground rule double; a fair ball that never bounces inside counts as a home run. Both
			// are false without a trajectory or once a foul trigger is set.
			get { return Trajectory != null && FoulTrigger == eFoulTrigger.None && Trajectory.BounceInside && Trajectory.TerminateOutside; }
		}
		
		public bool IsHomeRun
		{
			get { return Trajectory != null && FoulTrigger == eFoulTrigger.None && !Trajectory.BounceInside; }
		}

		public static float kIndicatorHeight = 0.07f;

		/// <summary>
		/// Sampled from the trajectory at the simulation's current play time, so a ball held by a
		/// fielder, which has no trajectory, reads as zero velocity.
		/// </summary>
		public Vector3 Velocity
		{
			get
			{
				if (Trajectory == null) 
				{
					return Vector3.zero;
				}
				return Trajectory.GetTangentialVelocity(ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime);
			}
		}
		
		public bool Stopped
		{
			get
			{
				// A squared speed of at most 0.0001 means a speed of at most 0.01 per second, for
				// example 0.009 counts as stopped and 0.011 does not.
				return Velocity.sqrMagnitude <= 0.0001f;
			}	
		}

		#endregion

		#region Init

		/// <summary>
		/// Puts the state machine into its initial state before any tick, and subscribes to pause
		/// changes so the fly-ball sound and gameplay volume follow the pause menu. OnDestroy
		/// removes that subscription.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			
			CurrentState = BallState.None;

			_stateMachine = GetComponent<BaseballStateMachine>();
			_stateMachine.SetStartState(typeof(BaseballStateInitial));
			_stateMachine.StartStateMachine();

			_eventReceiver = GetComponent<Sellaria_EventReceiver>();
			ManagerSingleton<SimulationManager>.Instance.OnPauseChanged += OnPauseChanged;
		}

		protected override void OnDestroy()
		{
			// The IsValid checks keep teardown from touching managers that may already be gone.
			if (ManagerSingleton<PlayerFactory>.IsValid())
				ManagerSingleton<PlayerFactory>.Instance.OnInstanceDestroyed(this);

			if (ManagerSingleton<SimulationManager>.IsValid())
				ManagerSingleton<SimulationManager>.Instance.OnPauseChanged -= OnPauseChanged;

			base.OnDestroy();
		}

		/// <summary>
		/// Pausing pauses the fly-ball sound and mutes the Gameplay category. Resuming restores the
		/// user's SFX volume, or full volume when the session, main user or options are missing.
		/// While the ball is a home run the category volume is left as it is.
		/// </summary>
		public void OnPauseChanged(bool pause, bool comeFromPauseMenu)
		{
			var gameMusicVolume = 0f;
			if (pause)
			{
				ManagerSingleton<AudioScripts>.Instance.GameplayFlyBall.Pause();
				gameMusicVolume = 0f;
			}
			else
			{
				ManagerSingleton<AudioScripts>.Instance.GameplayFlyBall.Resume();

				if (ManagerSingleton<GlobalData>.Instance.Session != null &&
					ManagerSingleton<GlobalData>.Instance.Session.MainUser != null &&
					ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options != null)
					gameMusicVolume = ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.SfxVolumeValue;
				else
					gameMusicVolume = 1f;
			}

			if (!ManagerSingleton<BallGameModel>.Instance.IsBallHomeRun)
				AudioController.SetCategoryVolume("Gameplay", gameMusicVolume);
		}

		/// <summary>
		/// Must run before Execute or Dispose, and _indicator and _shadow must be assigned. Only
		/// the authoritative side records base scales, derives radii and subscribes to game events,
		/// so an observer has no BounceDetector. For example, a mesh lossy scale of 0.08 with the
		/// default fielding scale of 2 gives a foul detection radius of 0.08 and a batting view
		/// radius of 0.04.
		/// </summary>
		public void Init(IExecute executer)
		{
			_executer = executer;
			_executer.OnLogic += Execute;

			WobbleEffect = new BaseballWobble(this);

			_initialIndicatorRotation = Indicator.transform.rotation;
			_initialShadowRotation = _shadow.transform.rotation;
			
			if (!IsNetworkObserver)
			{
				_initialScale = GetTransform_Scale();
				_shadowInitialScale = _shadow.transform.localScale;
				_initialMeshScale = _mesh.transform.localScale;
				FoulDetectionRadius = _mesh.transform.lossyScale.x * _fieldingScale * 0.5f;
				BattingViewRadius = _mesh.transform.lossyScale.x * 0.5f;
				BounceDetector = new BaseballBounceDetector(ManagerSingleton<BallGameModel>.Instance);
				
				ManagerSingleton<BallGameModel>.Instance.OnPlayReset += OnPlayReset;
				ManagerSingleton<BallGameModel>.Instance.OnRestoreInProgressGame += OnRestoreInProgressGame;
				ManagerSingleton<BallGameModel>.Instance.OnBallDead += OnBallDead;
				ManagerSingleton<CameraManager>.Instance.OnCameraModeChanged += OnCameraModeChanged;
			}

			// Seeds the cached availability from the prefab's indicator state, so UpdateIndicator
			// sends an RPC only when availability really changes.
			_isIndicatorAvailable = Indicator.activeSelf;

			ManagerSingleton<MultiplayerManager>.Instance.StateSyncNetworkView.AddStateSyncedObject(this);
		}

		/// <summary>
		/// Mirrors Init, unsubscribing exactly the events that Init subscribed for the non-observer
		/// case. Clearing Trajectory through its setter also stops the fly-ball sound. Calling it
		/// without a prior Init dereferences a null executer.
		/// </summary>
		public void Dispose()
		{
			if (!IsNetworkObserver)
			{
				if (ManagerSingleton<CameraManager>.IsValid())
				{
					ManagerSingleton<CameraManager>.Instance.OnCameraModeChanged -= OnCameraModeChanged;
				}
				if (ManagerSingleton<BallGameModel>.IsValid())
				{
					ManagerSingleton<BallGameModel>.Instance.OnPlayReset -= OnPlayReset;
					ManagerSingleton<BallGameModel>.Instance.OnRestoreInProgressGame -= OnRestoreInProgressGame;
					ManagerSingleton<BallGameModel>.Instance.OnBallDead -= OnBallDead;
				}

				BounceDetector = null;
			}
			
			WobbleEffect = null;
			
			_executer.OnLogic -= Execute;
			_executer = null;

			Trajectory = null;

			if (ManagerSingleton<MultiplayerManager>.IsValid())
			{
				ManagerSingleton<MultiplayerManager>.Instance.StateSyncNetworkView.RemoveStateSyncedObject(this);
			}
		}
		
		#endregion
		#region Execute

		/// <summary>
		/// Cuts the fly-ball sound at the first bounce. Execute calls it only when a trajectory
		/// exists, which this method relies on.
		/// </summary>
		private void UpdateFlySound()
		{
			if (ManagerSingleton<AudioScripts>.Instance.GameplayFlyBall.Playing && ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime >= Trajectory.FirstBounceTime)
			{
				ManagerSingleton<AudioScripts>.Instance.GameplayFlyBall.Stop(0.0f);
			}
		}

		/// <summary>
		/// Fixes the static indicator target once per play. If the best catcher is predicted to
		/// catch before the first bounce, the catch time and XZ position are used; otherwise the
		/// first bounce time and position. The flag it sets stops further recomputation until
		/// OnPlayReset clears it.
		/// </summary>
		private void UpdateIndicatorForBestCatcher()
		{
			Fielder bestCatcher = ManagerSingleton<BallGameModel>.Instance.BestCatcher;
			if (bestCatcher != null && Trajectory != null)
			{
				_staticIndicatorSetForBestCatcher = true;
				if (bestCatcher.Catch.CatchType != eCatchType.None && bestCatcher.Catch.CatchTime < Trajectory.FirstBounceTime)
				{
					_staticIndicatorTime = bestCatcher.Catch.CatchTime;
					_staticIndicatorPosition = bestCatcher.Catch.CatchPosition.ToVector2XZ();
				}
				else
				{
					_staticIndicatorTime = Trajectory.FirstBounceTime;
					Vector3 pos = Trajectory.GetPosition(_staticIndicatorTime);
					_staticIndicatorPosition = pos.ToVector2XZ();
				}
			}
		}

		/// <summary>
		/// Nothing runs after game over. The authoritative side ticks the state machine and
		/// refreshes scale and fence state; an observer instead moves toward the last synced
		/// position. Shadow, indicator and wobble then update on both sides.
		/// </summary>
		public void Execute(float deltaTime)
		{
			if (ManagerSingleton<BallGameModel>.Instance.IsGameOver)
				return;

			if (!IsNetworkObserver)
			{
				if (Trajectory != null)
				{
					Trajectory.DebugDraw();
					UpdateFlySound();
				}

				_stateMachine.Execute(deltaTime);
				UpdateHeightScale();
				UpdateFence();
			}
			else
			{
				// The fraction grows by nine per second, so interpolation reaches the synced
				// position after about 0.11 s; for example, a 0.05 s frame moves 45% of the way.
				// Vector3.Lerp clamps any fraction past 1.
				_syncFraction += deltaTime * 9f;
				var newPosition = Vector3.Lerp(_syncPreviousPosition, _syncLatestPosition, _syncFraction);
				SetPosition(newPosition);
			}

			UpdateShadow();
			UpdateIndicator();

			WobbleEffect.Execute(ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime);
		}

		/// <summary>
		/// Flags a thrown ball once it has passed its target in the horizontal plane: the
		/// target-to-ball vector then points opposite the target-to-release vector, making their
		/// dot product negative. For example, with release at (0,0), target at (10,0) and ball at
		/// (10.1,0), the dot product is negative and the miss is dispatched once, since the flag
		/// blocks repeats until a new throw, catch or reset clears it.
		/// </summary>
		public void CheckMissedThrowTarget()
		{
			if (IsThrown && Trajectory != null && !_hasMissedThrowTarget)
			{
				Vector3 startPos = Trajectory.GetPosition(Trajectory.StartTime);
				Vector3 ballPos = GetPosition();
				
				Vector2 targetToRelease = ThrowTarget.ToVector2XZ() - startPos.ToVector2XZ();
				Vector2 targetToBall = ThrowTarget.ToVector2XZ() - ballPos.ToVector2XZ();
				
				const float epsilonToTarget = 0.2f;
				Vector2 targetToBallPlusOffset = targetToBall + targetToBall.normalized * epsilonToTarget;
				
				const float debugDuration = 0f;
				DebugExt.DrawPoint(targetToBallPlusOffset, 0.5f, Color.red, debugDuration);
				DebugExt.DrawPoint(targetToRelease, 0.5f, Color.magenta, debugDuration);
				
				if (Vector2.Dot(targetToRelease, targetToBallPlusOffset) < 0)
				{
					_hasMissedThrowTarget = true;
					ManagerSingleton<BallGameModel>.Instance.DispatchThrownBallMissedTarget();
				}
			}
		}

		/// <summary>
		/// Enlarges the mesh with height above a threshold and caps the factor. For instance, with
		/// a threshold of 2, a growth of 0.1 per metre and a cap of 3, a ball at 7 m gets a factor
		/// of 1.5; below the threshold it stays at 1.
		/// </summary>
		public void UpdateHeightScale()
		{
			float currentBallHeight = transform.position.y - Constants.HeightStartScale;
			float scaleFactor = Mathf.Min(Constants.MaxHeightScaleFactor, 1f + Mathf.Max(0f, currentBallHeight) * Constants.ScalePerMeter);
			_mesh.transform.localScale = _initialMeshScale * scaleFactor;
		}

		void UpdateShadow()
		{
			if (Shadow.activeSelf)
			{
				Shadow.transform.position = GetGroundPosition();
				Shadow.transform.rotation = _initialShadowRotation;
			}
		}

		void UpdateFence()
		{
			if (Trajectory != null && Trajectory.LastFenceEvent != null)
			{
				// The ball is outside once play time has reached the last fence event and that
				// event was not a collision. Changing Outside goes through its setter, which only
				// acts on a real change.
				Outside = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime >= Trajectory.LastFenceEvent.Time && !Trajectory.LastFenceEvent.Collide;
			}
		}
	   
		/// <summary>
		/// Applied on observers: availability is stored as sent, but the indicator is shown only
		/// when the local game setup also has the fly-ball indicator turned on.
		/// </summary>
		[RPC]
		void RPC_SetIndicatorAvailability(bool active)
		{
			bool showIndicator = ManagerSingleton<GlobalData>.Instance.GameSetup.IsFlyBallIndicatorOn;
			bool visible = active && showIndicator;
			_isIndicatorAvailable = active;
			Indicator.SetActive(visible);
		}

		/// <summary>
		/// Non-static settings are always ready. The static setting waits until the best-catcher
		/// target has been fixed and the ball has actually been hit.
		/// </summary>
		bool IsStaticIndicatorReadyToBeShown()
		{
			eBallHeightIndicator indicatorSetting = eBallHeightIndicator.Classic; // In case versus/friendly we force dynamic indicator

			if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Ranked && ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Friendly)
				indicatorSetting = ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.BallHeightIndicator;

			// Need best catcher set plus to wait for user to hit the ball
			return indicatorSetting != eBallHeightIndicator.Static || (_staticIndicatorSetForBestCatcher && ManagerSingleton<BallGameModel>.Instance.WasBallHit);
		}

		/// <summary>
		/// Only the authoritative side decides availability: a hit ball that has not been caught
		/// yet, and ready by IsStaticIndicatorReadyToBeShown. Visibility also needs a setting
		/// ordered above Off. Peers are told only when availability flips, and the indicator is
		/// then toggled locally.
		/// </summary>
		void UpdateIndicator()
		{
			eBallHeightIndicator indicatorSetting = eBallHeightIndicator.Classic;

			if (!IsNetworkObserver)
			{
				if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Ranked && ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Friendly)
					indicatorSetting = ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.BallHeightIndicator;

				if (indicatorSetting == eBallHeightIndicator.Static && !_staticIndicatorSetForBestCatcher)
				{
					UpdateIndicatorForBestCatcher();
				}

				bool isIndicatorAvailable = IsHit && CatchCount == 0 && IsStaticIndicatorReadyToBeShown();
				bool visible = isIndicatorAvailable && ((int)indicatorSetting > (int)eBallHeightIndicator.Off);

				if (_isIndicatorAvailable != isIndicatorAvailable)
				{
					SendServerToClientRPC("RPC_SetIndicatorAvailability", RPCMode.Others, isIndicatorAvailable);
					_isIndicatorAvailable = isIndicatorAvailable;
					Indicator.SetActive(visible);
				}
			}

			if (_isIndicatorAvailable)
			{
				Vector3 indicatorPosition = GetGroundPosition();
				// Until the predicted catch or bounce time, a static indicator stays pinned at
				// that spot, or at the fence crossing when the fence comes before the first
				// bounce, and is lowered to indicator height.
				if (indicatorSetting == eBallHeightIndicator.Static && ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime <= _staticIndicatorTime)
				{
					indicatorPosition = _staticIndicatorPosition.ToVector3XZ();
					if (Trajectory.FirstFenceTime < Trajectory.FirstBounceTime)
						indicatorPosition = Trajectory.GetPosition(Trajectory.FirstFenceTime);
					indicatorPosition.y = kIndicatorHeight;
				}

				Indicator.transform.position = indicatorPosition;

				Indicator.transform.rotation = _initialIndicatorRotation;

				// The indicator grows with the ball's height above it but never shrinks below the
				// minimum. With the defaults, a ball at 10 m gives (10 − 0.07) × 2 ≈ 19.9, while a
				// ball at 2 m gives 3.86 and is raised to 6.
				float posScale = Math.Max(_indicatorMinimalScale, ((GetPosition().y - indicatorPosition.y) * _indicatorScaleByHeight));

				Indicator.transform.localScale = new Vector3(posScale, posScale, 1);
			}
		}

		/// <summary>
		/// Projects the ball straight down to the fixed indicator height. The shadow and the
		/// dynamic indicator both use this point.
		/// </summary>
		public Vector3 GetGroundPosition()
		{
			Vector3 position = GetPosition();
			position.y = kIndicatorHeight;
			return position;
		}

		void OnCameraModeChanged(CameraMode mode)
		{
			SetScale(mode == CameraMode.Fielding);

			UpdateShader();
		}

		/// <summary>
		/// In fielding view the ball is enlarged by _fieldingScale, and the shadow by
		/// _shadowFieldingScale divided by that factor; with both defaults at 2, the shadow keeps
		/// its base scale. A thrown ball's shadow is further divided by the camera's fielding view
		/// scale, which is why Throw sets CurrentState before it calls this.
		/// </summary>
		void SetScale(bool fielding)
		{
			GetTransform().localScale = fielding ? _initialScale * _fieldingScale : _initialScale;
			_shadow.transform.localScale = fielding ? _shadowInitialScale * (_shadowFieldingScale / _fieldingScale) : _shadowInitialScale;
			
			if (CurrentState == BallState.Thrown)
				_shadow.transform.localScale = _shadow.transform.localScale / ManagerSingleton<CameraManager>.Instance.CameraConstants.FieldingViewScale;
		}

		protected void SetShaderOnMaterials(Renderer renderer, Shader shader)
		{
			// Assigning to sharedMaterials changes the material assets themselves, so every
			// renderer using the same materials receives the new shader.
			Material[] materials = renderer.sharedMaterials;
			foreach (Material m in materials)
			{
				m.shader = shader;
			}
		}


		#endregion
		#region Hit

		/// <summary>
		/// Returns every per-play value to its start: the ball is detached, handed back to the
		/// pitcher and parked far below the field, the trajectory and fly sound are cleared, pitch
		/// data is dropped, and the catch count and foul, throw-target and static-indicator state
		/// are reset.
		/// </summary>
		void OnPlayReset(bool newHalfInning, bool newBatter)
		{
			transform.parent = null;

			Owner = ManagerSingleton<BallGameModel>.Instance.GetFielder(eDefensePosition.ke_Pitcher);
			FoulTrigger = eFoulTrigger.None;
			_stateMachine.Reset();
			CurrentState = BallState.None;
			Trajectory = null;
			SetPosition(_resetPosition);
			BounceDetector.Reset();
			CatchCount = 0;
			IsFoulTipPossible = false;
			IsFoulTip = false;
			LandingSide = FieldSide.None;
			_hasMissedThrowTarget = false;
			ThrowTargetType = eThrowTargetType.None;
			ThrowTarget = Vector3.zero;
			PitchReset();
			ManagerSingleton<AudioScripts>.Instance.GameplayFlyBall.Stop(0.0f);
			Outside = false;
			ShadowSetActive(false);
			_staticIndicatorSetForBestCatcher = false;
		}

		void OnRestoreInProgressGame()
		{
			OnPlayReset(false, false);
		}

		/// <summary>
		/// A non-zero inspector cheat velocity replaces the bat velocity, and the home-run switch
		/// overrides both with (30,30,30), a speed of about 52. The state becomes Hit before the
		/// trajectory is assigned so the setter can start the fly-ball sound. The foul trigger and
		/// its intersection time are computed once here from that trajectory.
		/// </summary>
		public void Hit(Vector3 velocity, Vector3 offsetVelocity, eHitType hitType)
		{
			if (_batVelocityCheat.sqrMagnitude != 0)
			{
				velocity = _batVelocityCheat;
			}

			if (AlwaysHitHomeRun)
			{
				velocity = new Vector3(30, 30, 30);
			}

			this.SendEvent(BaseballEventList.eEvents.ke_Hit);
			CurrentState = BallState.Hit;
			const bool kCanCollideWithFences = true;
			Trajectory = new BaseballTrajectory(GetPosition(), velocity, ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime, Physics.gravity.y, Constants, kCanCollideWithFences, false, Constants.GetMaxCatchHeight(eCatchZoneType.Jump), false, offsetVelocity);
			float foulIntersectionTime;
			FoulTrigger = FoulDetector.GetFoulTrigger(Trajectory, FoulDetectionRadius, offsetVelocity, velocity, GetPosition(), Constants, kCanCollideWithFences, out foulIntersectionTime);
			FoulIntersectionTime = foulIntersectionTime;
			BounceDetector.Reset();
			
			ManagerSingleton<BallGameModel>.Instance.DispatchBallHit(hitType);
		}

		[RPC]
		void RPC_Baseball_SetFirstBounceAndEndPos(Vector3 firstBounce, Vector3 endPosition)
		{
			NetworkFirstBounce = firstBounce;
			NetworkEndPosition = endPosition;
		}

		/// <summary>
		/// Any dead ball ends the chance of a foul tip. Only a hit-by-pitch makes the ball bounce
		/// off the batter.
		/// </summary>
		void OnBallDead(eDeadBallType deadBallType)
		{
			IsFoulTipPossible = false;

			if (deadBallType == eDeadBallType.HitByPitch)
			{
				OnHitBatter(ManagerSingleton<BallGameModel>.Instance.CurrentBatter.Swung);
			}
		}

		/// <summary>
		/// Sends the ball horizontally toward the batter at _hitByPitchBounceSpeed, with no
		/// vertical component, so with the default of 5 it rolls at 5 per second. Observers receive
		/// the first bounce and end position so they can place the ball without simulating it.
		/// </summary>
		void OnHitBatter(bool batterSwung)
		{
			Vector2 towardsBatter = (ManagerSingleton<BallGameModel>.Instance.CurrentBatter.GetPosition() - GetPosition()).ToVector2XZ();
			Trajectory = new BaseballTrajectory(GetPosition(),
				(towardsBatter.normalized * _hitByPitchBounceSpeed).ToVector3XZ(),
				ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime,
				Physics.gravity.y,
				Constants,
				false,
				true,
				float.PositiveInfinity,
				false);
			
			this.SendEvent(BaseballEventList.eEvents.ke_Hit);
			CurrentState = BallState.HitBatter;
			BounceDetector.Reset();
			SendServerToClientRPC("RPC_Baseball_SetFirstBounceAndEndPos", RPCMode.Others, Trajectory.GetPosition(Trajectory.FirstBounceTime), Trajectory.GetEndPosition());
		}

		public void OnDropped(Fielder fielder)
		{
			// Picks a random horizontal direction with a slight upward component: a sphere point
			// of (0.6,−0.8,0) becomes (0.6,0.1,0), normalized to about (0.986,0.164,0). The speed
			// is drawn between 0.3 and 0.5 by default.
			Vector3 droppedDirection = UnityEngine.Random.onUnitSphere.WithY(0.1f).normalized;
			
			float droppedSpeed = ManagerSingleton<SimulationManager>.Instance.RandomBetweenLimits(_catchDroppedSpeedMin, _catchDroppedSpeedMax);
			SetScale(true);
			IsFoulTipPossible = false;
			Trajectory = new BaseballTrajectory(GetPosition(),
				droppedDirection * droppedSpeed,
				ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime,
				Physics.gravity.y,
				Constants,
				true,
				true,
				float.PositiveInfinity,
				true);
			SendServerToClientRPC("RPC_Baseball_SetFirstBounceAndEndPos", RPCMode.Others, Trajectory.GetPosition(Trajectory.FirstBounceTime), Trajectory.GetEndPosition());
		}

		#endregion
		#region Throw

		[RPC]
		void RPC_Throw(Vector3 origin, Vector3 velocity, float startTime)
		{
			Owner = null;
		}

		/// <summary>
		/// Peers are notified before local state changes. CurrentState must be Thrown before
		/// SetScale so the shadow gets the thrown-ball reduction. A new throw also clears any
		/// earlier missed-target flag, so CheckMissedThrowTarget can fire again for this throw.
		/// </summary>
		public void Throw(Vector3 origin, Vector3 velocity, Vector3 target, float startTime, eThrowTargetType targetType)
		{
			SendServerToClientRPC("RPC_Throw", RPCMode.Others, origin, velocity, startTime);
			CurrentState = BallState.Thrown;
			transform.parent = null;
			SetScale(ManagerSingleton<BallGameModel>.Instance.FieldingMode);
			Owner = null;
			Trajectory = new BaseballTrajectory(origin, velocity, startTime, Physics.gravity.y, Constants, false, false, Constants.GetMaxCatchHeight(eCatchZoneType.Normal), false, Vector3.zero, true);
			_hasMissedThrowTarget = false;
			ThrowTarget = target;
			ThrowTargetType = targetType;
			this.SendEvent(BaseballEventList.eEvents.ke_Thrown);
			SendServerToClientRPC("RPC_Baseball_SetFirstBounceAndEndPos", RPCMode.Others, Trajectory.GetPosition(Trajectory.FirstBounceTime), Trajectory.GetEndPosition());
		}

		#endregion
		#region Pitch
		
		/// <summary>
		/// Needs PitchData and the rubber ratio stored by Pitch. The release point is the ball's
		/// current position, and it aims at a target on the field chosen by that ratio, raised to
		/// _targetBallHeight (1 m by default), at the pitch data's speed.
		/// </summary>
		public void InitiatePitchingVelocity()
		{
			Vector3 target = BallController.GetTargetForRubberRatio(PitchRubberRatio).ToVector3XZ().WithY(TargetBallHeight);
			PitchReleasePoint = GetPosition();
			Vector3 pitchDirection = (target-PitchReleasePoint).normalized;
			PitchVelocity = pitchDirection * this.PitchData.Speed;
		}

		[RPC]
		void RPC_Pitch(float rubberRatio)
		{
			Owner = null;
		}

		/// <summary>
		/// Only records pitch state and raises the pitched event. The flight velocity comes from
		/// InitiatePitchingVelocity.
		/// </summary>
		public void Pitch(float rubberRatio)
		{
			SendServerToClientRPC("RPC_Pitch", RPCMode.Others, rubberRatio);

			ThrowTargetType = eThrowTargetType.Fielder;
			CurrentState = BallState.Pitched;
			EnteredStrikeZone = false;
			Owner = null;
			PitchRubberRatio = rubberRatio;
			this.SendEvent(BaseballEventList.eEvents.ke_Pitched);
		}

		#endregion
		#region Trajectory

		#endregion
		#region Catch

		[RPC]
		void RPC_Catch(int catcherPosition, float catchTime)
		{
			// The catcher arrives as the integer value of its defensive position and is mapped
			// back to the fielder here.
			Owner = ManagerSingleton<BallGameModel>.Instance.FielderCollection.Get((eDefensePosition)catcherPosition);
		}

		/// <summary>
		/// Clearing the trajectory stops the fly-ball sound. The increased catch count hides the
		/// indicator and rules out a foul tip for the rest of the play, and the scale returns to
		/// batting view.
		/// </summary>
		public void Catch(Fielder catcher, float catchTime)
		{
			_hasMissedThrowTarget = false;
			SendServerToClientRPC("RPC_Catch", RPCMode.Others, (int)catcher.DefensivePosition, catchTime);
			Owner = catcher;
			Trajectory = null;
			++CatchCount;
			CurrentState = BallState.Caught;
			SetScale(false);
			ManagerSingleton<AudioScripts>.Instance.GameplayFlyBall.Stop(0.0f);
			BounceDetector.OnCatch();
		}

		/// <summary>
		/// Fires at most once per play, since IsFoulTip stays set until OnPlayReset. It needs the
		/// catcher, no bounce in play, no earlier catch, and a possibility that
		/// DetectPossibleFoulTip has flagged.
		/// </summary>
		public void DetectFoulTip(Fielder ballCatcher)
		{
			if (!IsFoulTip && ballCatcher.IsCatcher() && !BounceDetector.FellInPlay && CatchCount == 0 && IsFoulTipPossible)
			{
				IsFoulTip = true;
				ManagerSingleton<BallGameModel>.Instance.DispatchFoulTip();
			}
		}
		
		/// <summary>
		/// Recomputed on every call and false by default. It is set only for a hit ball that the
		/// catcher is predicted to catch within the threshold; for example, a trajectory starting
		/// at 10.0 s with a catch at 10.9 s gives 0.9 s, within the default 1.2 s.
		/// </summary>
		public void DetectPossibleFoulTip(Fielder bestCatcher)
		{
			bool possibleFoulTip = false;
			if (IsHit && Trajectory != null && bestCatcher != null && bestCatcher.IsCatcher())
			{
				if (bestCatcher.Catch.CatchType != eCatchType.None)
				{
					float timeFromBatToCatch = bestCatcher.Catch.CatchTime - Trajectory.StartTime;
					if (timeFromBatToCatch <= _foulTipThresholdTimeInSec)
					{
						possibleFoulTip = true;
					}
				}
			}
			IsFoulTipPossible = possibleFoulTip;
		}

		public void CancelFoulTrigger()
		{
			FoulTrigger = eFoulTrigger.None;
		}

		[RPC]
		void RPC_ShadowSetActive(bool active)
		{
			Shadow.SetActive(active);
		}

		/// <summary>
		/// Only the authoritative side changes the shadow and tells peers; observers follow through
		/// RPC_ShadowSetActive. The shadow is not turned on while the ball is practically at ground
		/// level, below 0.001 in height.
		/// </summary>
		void ShadowSetActive(bool active)
		{
			if (Shadow.activeSelf != active && !IsNetworkObserver)
			{
				if (active && GetPosition().y < 0.001f)
				{
					return;
				}
				SendServerToClientRPC("RPC_ShadowSetActive", RPCMode.Others, active);
				Shadow.SetActive(active);
			}
		}

		
		#endregion
		#region Owner

		public Fielder Owner
		{
			get { return _owner; }
			// UpdateShader runs only when the owner really changes, so reassigning the same
			// fielder does nothing.
			private set
			{
				if (value != _owner)
				{
					_owner = value;
					UpdateShader();
				}
			}
		}
		
		/// <summary>
		/// Requires an owner; a ball with no owner throws here.
		/// </summary>
		public bool IsAttachedToThrowJoint()
		{
			return GetTransform().parent == Owner.ThrowJoint;
		}

		/// <summary>
		/// Requires an owner. The trajectory is cleared so the ball follows the fielder's joint
		/// instead of a flight path, and its local rotation is zeroed to match the joint.
		/// </summary>
		public void AttachToOwner(bool attachToThrowJoint)
		{
			Trajectory = null;
			ShadowSetActive(false);
			Utilities.AttachObjectToTarget(GetTransform(), attachToThrowJoint ? Owner.ThrowJoint : Owner.CatchJoint);
			GetTransform().localEulerAngles = Vector3.zero;
		}
		
		[RPC]
		void RPC_ReleaseFromOwner()
		{
			ReleaseFromOwner();
		}
		
		/// <summary>
		/// The world position is saved before detaching and restored afterwards, so the ball stays
		/// where the hand left it. When an observer runs this through the RPC,
		/// SendServerToClientRPC sends nothing, so the call does not bounce back.
		/// </summary>
		public void ReleaseFromOwner()
		{
			SendServerToClientRPC("RPC_ReleaseFromOwner", RPCMode.Others);
			Vector3 pos = GetPosition();
			Utilities.AttachObjectToTarget(GetTransform(), null);
			SetPosition(pos);
			ShadowSetActive(true);
		}
		
		#endregion
		#region Wobble

		[RPC]
		void RPC_StartWobble(Vector3 direction, float amplitude, float frequency, float currentTime)
		{
			WobbleEffect.Start(direction, amplitude, frequency, currentTime);
		}

		[RPC]
		void RPC_StopWobble()
		{
			WobbleEffect.Stop();
		}
		
		#endregion
		#region Event

		public void SendEvent<T>(T ae_Event) where T : struct, IConvertible, IComparable, IFormattable
		{
			_eventReceiver.SendEvent(ae_Event);
		}

		#endregion
		#region PitchData
		
		/// <summary>
		/// Sweeps a capsule of batting-view radius between the previous and current ball positions
		/// against the StrikeZone layer, so a fast pitch cannot skip the zone between frames. Once
		/// set, the flag stays true until the next pitch or reset. It needs PitchData.
		/// </summary>
		public void CheckStrikeZoneCollision(Vector3 ballPosition, Vector3 ballPreviousPosition)
		{
			if (!PitchData.DropBall && !EnteredStrikeZone)
			{
				EnteredStrikeZone = Physics.CheckCapsule(ballPreviousPosition, ballPosition, BattingViewRadius, 1 << LayerMask.NameToLayer("StrikeZone"));
			}
		}

		public void PlayBounceFX()
		{}
				
		#endregion
		#region Pitch Curve
		
		void PitchReset()
		{
			EnteredStrikeZone = false;
			PitchData = null;
		}

		/// <summary>
		/// A negative lateral direction curves toward the glove of a left-handed pitcher, a
		/// positive one toward that of a right-handed pitcher. Zero never counts.
		/// </summary>
		public bool CurvesTowardPitcherGlove(float lateralDirection)
		{
			return (lateralDirection < 0 && !PitchData.PitcherRightHanded) || (lateralDirection > 0 && PitchData.PitcherRightHanded);
		}
		
		/// <summary>
		/// Compares the side the ball has drifted to, taken from the sign of the cross product of
		/// release-to-current and the pitch direction, with the side given by the lateral
		/// direction. Zero lateral direction always returns false.
		/// </summary>
		public bool CurvesTowardOriginalPitchAxis(float lateralDirection)
		{
			if (lateralDirection == 0)
			{
				return false;
			}
			
			Vector2 releaseXZ = PitchReleasePoint.ToVector2XZ();
			Vector2 currentXZ = GetXZPosition();
			Vector2 pitchDirXZ = PitchVelocity.ToVector2XZ();
			
			var releaseToCurrent = currentXZ - releaseXZ;
			bool curvesRight = releaseToCurrent.Cross(pitchDirXZ) < 0;
			bool curvesLeft = lateralDirection < 0;
			return curvesRight == curvesLeft;
		}

		/// <summary>
		/// True when the horizontal start velocity of the stored trajectory is more than 50 degrees
		/// from the (1,1) direction; without a trajectory it is false.
		/// </summary>
		public bool TrajectoryIsConsiderFoul()
		{
			if (_trajectory != null)
			{
				float angle = Vector2.Angle(new Vector3(1, 1), _trajectory.StartHorizontalVelocity);

				if (Mathf.Abs(angle) > kAngleToConsiderFarFoul)
				{
					return true;
				}
			}

			return false;
		}
		#endregion
		#region NetworkObserver
		
		public bool IsNetworkObserver
		{
			get { return ManagerSingleton<BallGameModel>.Instance.IsNetworkObserver; }
		}
		
		void OnNetworkInstantiate(NetworkMessageInfo info)
		{
			ManagerSingleton<PlayerFactory>.Instance.OnNetworkInstanceCreated<Baseball>(this);
		}

		/// <summary>
		/// The field order here must match DeserializeNetworkView exactly: position, bat velocity,
		/// mesh rotation, three scales packed into shorts with their own maxima, and the outside
		/// flag.
		/// </summary>
		public void SerializeNetworkView(BinaryWriter writer)
		{
			SerializeUtilities.SerializeCompressedVector3(writer, GetPosition(), kMaxBallDistance);
			SerializeUtilities.SerializeCompressedVector3(writer, LastBatVelocity, kMaxBallVelocity);
			SerializeUtilities.SerializeCompressedQuaternion(writer, _mesh.transform.rotation);
			writer.Write(FloatCompression.FloatToShort(GetTransform().localScale.x, kMaxBallScale));
			writer.Write(FloatCompression.FloatToShort(_mesh.transform.localScale.x, kMaxBallMeshScale));
			writer.Write(FloatCompression.FloatToShort(Shadow.transform.localScale.x, kMaxShadowScale));
			writer.Write(_outside);
		}

		public void DeserializeNetworkView(BinaryReader reader, int number)
		{
			DeserializeNetworkView(this, reader);
		}


		/// <summary>
		/// Reads one snapshot and throws it away, keeping the stream aligned when no ball is there
		/// to receive it.
		/// </summary>
		public static void FlushStreamData(BinaryReader reader)
		{
			DeserializeNetworkView(null, reader);
		}

		private static void DeserializeNetworkView(Baseball baseball, BinaryReader reader)
		{
			Vector3 serializedPosition = SerializeUtilities.DeserializeCompressedVector3(reader, kMaxBallDistance);
			Vector3 serializedVelocity = SerializeUtilities.DeserializeCompressedVector3(reader, kMaxBallVelocity);
			Quaternion serializedRotation = SerializeUtilities.DeserializeCompressedQuaternion(reader);
			short serializedScale = reader.ReadInt16();
			float scale = FloatCompression.ShortToFloat(serializedScale, kMaxBallScale);
			short serializedMeshScale = reader.ReadInt16();
			float meshScale =  FloatCompression.ShortToFloat(serializedMeshScale, kMaxBallMeshScale);
			short serializedShadowScale = reader.ReadInt16();
			float shadowScale = FloatCompression.ShortToFloat(serializedShadowScale, kMaxShadowScale);
			bool serializedOutside = reader.ReadBoolean();

			if (baseball != null)
			{
				baseball._syncLatestPosition = serializedPosition;

				// A jump of more than 10 m (squared distance over 100) snaps the ball to the new
				// position. Smaller changes restart interpolation from where the ball is now.
				Vector3 diff = serializedPosition - baseball.GetPosition();
				if (diff.sqrMagnitude > 100f)
				{
					baseball._syncPreviousPosition = serializedPosition;
				}
				else
				{
					baseball._syncPreviousPosition = baseball.GetPosition();
				}

				baseball._syncFraction = 0f;
				baseball.GetTransform().localScale = new Vector3(scale, scale, scale);
				baseball._lastBatVelocity = serializedVelocity;				
							
				Transform meshTransform = baseball._mesh.transform;
				meshTransform.rotation = serializedRotation;

				meshTransform.localScale = new Vector3(meshScale, meshScale, meshScale);
				Transform shadowTransform = baseball.Shadow.transform;
				shadowTransform.localScale = new Vector3(shadowScale, shadowScale, 1);
				baseball.Outside = serializedOutside;
			}
		}

		public bool StateSyncRequired
		{
			get { return true; }
		}

		public eStateSyncedObjectType StateSyncedObjectType
		{
			get { return eStateSyncedObjectType.Baseball; }
		}

		public int StateSyncedObjectNumber
		{
			get { return 0; }
		}

		public int StateSyncSkipPerUpdate
		{
			get { return 0; }
		}
		

		#endregion

		#region Properties
		
		private const float kMovingEpsilon = 0.01f;
		public Vector3 NetworkFirstBounce { get; private set; }
		public Vector3 NetworkEndPosition { get; private set; }
		
		public Vector3 LastBatVelocity
		{
			get { return _lastBatVelocity; }
		}

		public FieldSide LandingSide
		{
			get { return _landingSide; }
			set { _landingSide = value; }
		}
		
		public BallSpinner BallSpinner
		{
			get { return _ballSpinner; }
		}
		
		/// <summary>
		/// UpdateShader runs only when the value really changes.
		/// </summary>
		public bool Outside
		{
			get { return _outside; }
			set
			{
				if (Outside != value)
				{
					_outside = value;
					UpdateShader();
				}
			}
		}

		bool IsMultiplayer
		{
			get { return ManagerSingleton<GlobalData>.Instance.GameSetup.IsMultiplayer; }
		}

		void UpdateShader()
		{
		}

		[RPC]
		void RPC_UpdateShader(bool fieldingShader)
		{
			SetShaderOnMaterials(Mesh.renderer, fieldingShader ? _fieldingViewShader : _battingViewShader);
		}

		public float LateralAcceleration { get; set; }

		private bool _outside = false;

		#endregion
		#region SerializedData
		[SerializeField] private BallConstants _constants;	
		[SerializeField] private Vector3 _batVelocityCheat;
		[SerializeField] private Vector3 _lastBatVelocity;
		[SerializeField] private FieldSide _landingSide;
		#endregion

		#region PrivateData
		private BallState _currentState;
		private Vector3 _initialScale;
		private Vector3 _shadowInitialScale;
		
		bool _staticIndicatorSetForBestCatcher = false;
		float _staticIndicatorTime;
		Vector2 _staticIndicatorPosition;

		[SerializeField] private Shader _battingViewShader;
		[SerializeField] private Shader _fieldingViewShader;

		[SerializeField] private Transform _visualTransform;
		[SerializeField] private GameObject _mesh;
		Vector3 _initialMeshScale;
		[SerializeField] private GameObject _shadow;
		Quaternion _initialShadowRotation;
		[SerializeField] private GameObject _indicator;
		
		Quaternion _initialIndicatorRotation;

		[SerializeField] private float _targetBallHeight = 1.0f;
		
		/// <summary>
		/// Speed of the bounce off a batter hit by a pitch.
		/// </summary>
		[SerializeField] private float _hitByPitchBounceSpeed = 5.0f;
		/// <summary>
		/// Range for the random speed of a ball a fielder has dropped.
		/// </summary>
		[SerializeField] private float _catchDroppedSpeedMin = 0.3f;
		[SerializeField] private float _catchDroppedSpeedMax = 0.5f;
		
		[SerializeField] private float _fieldingScale = 2.0f;
		[SerializeField] private float _shadowFieldingScale = 2.0f;
		
		/// <summary>
		/// Lower bound and height multiplier for the landing indicator's scale in UpdateIndicator.
		/// </summary>
		[SerializeField] private float _indicatorMinimalScale = 6.0f;
		[SerializeField] private float _indicatorScaleByHeight = 2.0f;

		[SerializeField] private ParticleSystem _bounceParticle;

		private bool _alwaysHitHomeRun;
		private bool _hasMissedThrowTarget;
		
		private const float kMaxCatchHeight = 2.0f;
		
		private const float kAngleToConsiderFarFoul = 50f;

		private const float _syncThreshold = 10f;
		private const short kMaxBallDistance = 256;
		private const short kMaxBallScale = 8;
		private const short kMaxBallMeshScale = 16;
		private const short kMaxIndicatorScale = 128;
		private const short kMaxShadowScale = 16;
		private const short kMaxBallVelocity = 256;

		private bool _isFoulTipPossible;
		private bool _isFoulTip;
		
		/// <summary>
		/// Position where OnPlayReset parks the ball between plays, far below the field.
		/// </summary>
		private static readonly Vector3 _resetPosition = new Vector3(0, -500, 0);
		
		/// <summary>
		/// Interpolation progress from _syncPreviousPosition to _syncLatestPosition on observers.
		/// Each snapshot resets it to 0, and Execute advances it.
		/// </summary>
		private float _syncFraction;
		Vector3 _syncPreviousPosition = Vector3.zero;
		Vector3 _syncLatestPosition = Vector3.zero;
		
		private BaseballTrajectory _trajectory;
		private BaseballStateMachine _stateMachine;
		private Sellaria_EventReceiver _eventReceiver;
		[DebugMenuInspect("No name", "No Category")]
		private PitchData _pitchData;
		private IExecute _executer;
		private Fielder _owner;
		private bool _isIndicatorAvailable;
		
		private BallSpinner _ballSpinner = new BallSpinner();

		/// <summary>
		/// Longest time from bat to predicted catcher catch that still allows a foul tip.
		/// </summary>
		[SerializeField] private float _foulTipThresholdTimeInSec = 1.2f;
		#endregion 
		#region Multiplayer

		/// <summary>
		/// If this is not server - and should be synchronized to server 
		/// </summary>
		public void SendServerToClientRPC(string name, RPCMode mode, params object[] args)
		{
			// Sends nothing in single player, on an observer or while disconnected, so gameplay
			// code can call it unconditionally.
			if (IsMultiplayer && !IsNetworkObserver && MultiplayerManager.IsConnected)
				ManagerSingleton<RPCManager>.Instance.SendRPC(networkView, eRPCType.Baseball, name, mode, args);
		}


		#endregion
	}
}
