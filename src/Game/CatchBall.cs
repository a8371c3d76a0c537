/*
 * Runs a fielder's attempt to catch a batted ball, once per frame, under AI or user control. Both
 * paths re-read the fielder's catch plan, aim at its catch position and call Execute_Impl. From
 * there CheckCatchPossibilities either starts the catch animation (CheckCatchSuccess) or detects a
 * miss (CheckCatchFailed). Once triggerCatch is set, a timer runs up to the animation delay, and
 * ForceBallCaught then rolls for an error, ending with the ball in hand or a failed catch. For
 * user fielders, TakeOverUser can hand control to the AI just before the catch.
 * CheckActionFinished stops the action on _ballIsInHand or _failedCatch.
 */
using UnityEngine;
using GameFramework;

namespace Game
{
    public class CatchBall : AbstractBallCaughtAction
    {
		private const float kDistanceAwayFromFence = 2.0f;

		/// <summary>
		/// Set when an error is rolled or the ball is judged missed. It stops further catch checks
		/// in Execute_Impl and lets CheckActionFinished stop the action.
		/// </summary>
		private bool _failedCatch;
		/// <summary>
		/// Re-read from Fielder.Catch at the start of each execute step and written back to the
		/// fielder in TriggerCatch. It is protected so Support can set its CatchPosition.
		/// </summary>
		protected CatchInfo _catchInfo;
		/// <summary>
		/// Set only by the successful branch of CheckForErrorsOnBallCaught. After that, both
		/// execute paths skip all catch logic.
		/// </summary>
		private bool _ballIsInHand;

		/// <summary>
		/// Makes the error roll and the caught or failed dispatch in CheckForErrorsOnBallCaught
		/// happen at most once per action.
		/// </summary>
		private bool _errorChecked;
		/// <summary>
		/// True while this action has dispatched a forced AI takeover of a user-controlled fielder.
		/// </summary>
		private bool _forceAIControll;

		/// <summary>
		/// Set when the catch animation is started. From then on no new catch is triggered and
		/// _animationTimer counts up.
		/// </summary>
		public bool triggerCatch;

		/// <summary>
		/// Seconds since TriggerCatch. The ball is taken once this reaches the catch animation
		/// delay.
		/// </summary>
		private float _animationTimer;
		/// <summary>
		/// Seconds since control was taken from the user. Past TakeControlFromUser the catch is
		/// forced, and past 1.5 times that a release is dispatched.
		/// </summary>
		private float _takeAwayUserControllTimer;

		/// <summary>
		/// Max reaching and jumping catch heights are loaded lazily on first use. A value at or
		/// below zero means not loaded yet.
		/// </summary>
		private float _maxHighCatch;
		private float _maxJumpCatch;
		/// <summary>
		/// Run speed captured when the catch triggers. It sets the animation delay and, when above
		/// 1, selects the running error chance.
		/// </summary>
		private int	runSpeedDuringCatch;

		/// <summary>
		/// If the fielder already holds the ball, the fielder is idled and nothing else is set up.
		/// Otherwise the constructor resets the catch status, releases any forced AI control and
		/// aims at the planned catch position at full speed. forceChase overrides the planned catch
		/// type with Chasing.
		/// </summary>
		public CatchBall(Fielder fielder, System.Action onFinishedCallback, System.Action onBallCaughtByFielder, System.Action onBallCaughtByOther, bool forceChase = false)
			: base(fielder, onFinishedCallback, onBallCaughtByFielder, onBallCaughtByOther)
		{
			if (fielder.HasBall)
			{
				Fielder.ForceIdle();
				return;
			}

			Fielder.StateCatchBallStatus.Reset();

			ManagerSingleton<BallGameModel>.Instance.DispatchReleaseAIControll(Fielder);

			_catchInfo = fielder.Catch;

			triggerCatch = false;

			_failedCatch = false;
			_errorChecked = false;
			_ballIsInHand = false;

			ActionTarget = _catchInfo.CatchPosition.ToVector2XZ();

			Fielder.MovingSpeed = Fielder.MaxMovingSpeed;

			if (forceChase)
			{
				_catchInfo.CatchType = eCatchType.Chasing;
			}
		}

		public override eActionType ActionType
		{
			get { return eActionType.CatchBall; }
		}

		private Baseball Baseball
		{
			get { return ManagerSingleton<BallGameModel>.Instance.Baseball; }
		}

		#region AI
		protected override void OnBallCaughtByOther()
		{
			base.OnBallCaughtByOther();
		}

		/// <summary>
		/// Shared per-frame step for both control modes, skipped once the ball is caught or the
		/// catch failed. Outside the stop zone, speed is pinned to the maximum.
		/// </summary>
		private void Execute_Impl(float deltaTime)
		{
			if (!_failedCatch && !_ballIsInHand)
			{
				if (!IsInStopZone)
				{
					Fielder.MovingSpeed = Fielder.MaxMovingSpeed;
				}

				CheckCatchPossibilities(deltaTime);
			}
		}

		protected override void ExecuteAI_Impl(float deltaTime)
		{
			ForceToActionTarget = !Fielder.Mecanim.applyRootMotion;

			base.ExecuteAI_Impl(deltaTime);

			_catchInfo = Fielder.Catch;
			// The action can finish once the ball is caught, the catch failed, the plan was
			// cleared or the ball has no trajectory. Otherwise the target follows the catch
			// position, which the chase update may have moved.
			if (_ballIsInHand || _failedCatch || _catchInfo.CatchType == eCatchType.None || ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory == null)
			{
				CheckActionFinished();
			}
			else
			{
				ActionTarget = _catchInfo.CatchPosition.ToVector2XZ();
			}

			if (!_ballIsInHand)
			{
				Execute_Impl(deltaTime);
			}
		}
		#endregion

		#region User
		/// <summary>
		/// Uses the same finish test as the AI path, but without base movement, because the user
		/// steers. Before the shared step, TakeOverUser may force AI control, though not once the
		/// catch has triggered or control is already forced.
		/// </summary>
		protected override void ExecuteUser_Impl(float deltaTime)
		{
			_catchInfo = Fielder.Catch;
			if (_ballIsInHand || _failedCatch || _catchInfo.CatchType == eCatchType.None || ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory == null)
			{
				CheckActionFinished();
			}
			else
			{
				ActionTarget = _catchInfo.CatchPosition.ToVector2XZ();
			}

			if (!_ballIsInHand)
			{
				if (ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory != null &&
					_catchInfo.CatchType != eCatchType.None && !triggerCatch &&
					!_forceAIControll)
				{

					TakeOverUser();

				}

				CheckIsInStopZone();
				Execute_Impl(deltaTime);
			}
		}
		#endregion

		/// <summary>
		/// Runs the error check first, so _ballIsInHand here means the catch succeeded. On success,
		/// unless a catch recovery or loaded locomotion animation is already playing, it plays
		/// loaded locomotion, attaches the ball if needed and marks the catch animation finished
		/// with the state running. It can be reached on several frames; the _errorChecked guard and
		/// the animation test keep it from repeating.
		/// </summary>
		public void ForceBallCaught()
		{
			CheckForErrorsOnBallCaught();

			bool alreadyPlayingCatchRecoveryAnimation = Fielder.IsAnimPlaying(DefAnimHelper.CatchRootMotionHash) || 
														Fielder.IsAnimPlaying(DefAnimHelper.LoadedLocomotionStateHash);

			if (_ballIsInHand && !alreadyPlayingCatchRecoveryAnimation)
			{

				Fielder.PlayAnim(DefAnimHelper.AnimType.LoadedLocomotionState);

				if (!Baseball.IsAttachedToThrowJoint())
				{
					// this catch was not explicit.  Attach the ball and call it caught
					Baseball.AttachToOwner(true);
				}

				Fielder.StateCatchBallStatus.CurrentAnimationStatus = eAnimationStatus.Finished;
				Fielder.StateCatchBallStatus.CurrentStateStatus = eStateStatus.Running;
			}
		}

		/// <summary>
		/// Runs only once per action and only while no one owns the ball; the catch info is reset
		/// on both branches; the error's type is read before the reset, and the caught event is
		/// sent before it.
		/// </summary>
		public void CheckForErrorsOnBallCaught()
		{
			// scope prevent from being checked multiple times
			if (!_errorChecked && Baseball.Owner == null)
			{
				_errorChecked = true;

				// only generate an error if there is a trajectory and a catch was possible
				if (ShouldMakeError())
				{
					// From here the execute paths skip catch checks, and CheckActionFinished stops
					// the action on the next frame.
					_failedCatch = true;

					ManagerSingleton<AudioScripts>.Instance.Error.Play();

					bool isStatisticalError = _catchInfo.CatchType.AllowsStatisticalError();
					Fielder.Catch.Reset();
					_catchInfo.Reset();
					_forceAIControll = false;

					ManagerSingleton<BallGameModel>.Instance.DispatchReleaseAIControll(Fielder);
					ManagerSingleton<BallGameModel>.Instance.DispatchCatchFailed(Fielder, true, isStatisticalError);
				}
				else
				{
					_ballIsInHand = true;
					_forceAIControll = false;

					ManagerSingleton<BallGameModel>.Instance.DispatchReleaseAIControll(Fielder);
					ManagerSingleton<BallGameModel>.Instance.DispatchBallCaught(Fielder, _catchInfo.CatchTime);
					Fielder.Catch.Reset();
					_catchInfo.Reset();
				}
			}
		}

		/// <summary>
		/// Recomputes the catch plan as a manual swap. For a valid non-chasing catch, control is
		/// forced when the time left until the catch lies strictly between the animation delay and
		/// the delay plus TakeControlFromUser. For example, with a delay of 0.5 and
		/// TakeControlFromUser of 0.3, control is taken while the catch is 0.5 to 0.8 s away, and
		/// the timer restarts. In other cases a forced control is released.
		/// </summary>
		private void TakeOverUser()
		{
			CatchCalculator.ComputeDistanceCatches(Fielder, ManagerSingleton<BallGameModel>.Instance.Baseball, eFielderDispatchType.ManualSwap);
			_catchInfo = Fielder.Catch;

			if (_catchInfo.CatchType != eCatchType.None && 
				_catchInfo.CatchType != eCatchType.Chasing && 
				CatchCalculator.IsAValidCatch(_catchInfo.RunningCatch, _catchInfo.CatchType, _catchInfo.CatchHeight, _catchInfo.CatchSide))
			{
				float timeUntilCatchHappens = _catchInfo.CatchTime - ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;
				// Running catches look up the delay with run speed 2, others with 0.
				float animationPlayTime = Fielder.FielderConstants.GetCatchAnimationDelay(_catchInfo.CatchType, _catchInfo.RunningCatch ? 2 : 0);

				if (timeUntilCatchHappens > animationPlayTime && timeUntilCatchHappens < (animationPlayTime + Fielder.FielderConstants.TakeControlFromUser) && !_forceAIControll)
				{
					_forceAIControll = true;
					ManagerSingleton<BallGameModel>.Instance.DispatchForceAIControll(Fielder);

					_takeAwayUserControllTimer = 0.0f;
				}
				else if (_forceAIControll)
				{
					_forceAIControll = false;
					ManagerSingleton<BallGameModel>.Instance.DispatchReleaseAIControll(Fielder);
				}
			}
			else if (_forceAIControll)
			{
				_forceAIControll = false;
				ManagerSingleton<BallGameModel>.Instance.DispatchReleaseAIControll(Fielder);
			}
		}

		/// <summary>
		/// Runs up to three steps per frame: take the ball once the triggered animation has run
		/// long enough, time out a forced takeover, and, while a plan and trajectory exist, test
		/// for success or failure. Both timers advance by Time.deltaTime, not by the deltaTime
		/// argument.
		/// </summary>
		private void CheckCatchPossibilities(float deltaTime)
		{
			if (triggerCatch && !_ballIsInHand)
			{
				CatchInfo ci = _catchInfo;

				// The delay uses runSpeedDuringCatch from trigger time, not the current speed, and
				// the ball is not taken if the fielder already has it.
				if (_animationTimer >= Fielder.FielderConstants.GetCatchAnimationDelay(ci.CatchType, runSpeedDuringCatch) &&
					!Fielder.HasBall)
				{
					ForceBallCaught();
				}

				_animationTimer += Time.deltaTime;
			}

			if (_forceAIControll)
			{
				// For example, with TakeControlFromUser of 0.4, the release is dispatched once the
				// timer passes 0.6 s.
				if (_takeAwayUserControllTimer > (Fielder.FielderConstants.TakeControlFromUser * 1.5f))
				{
					ManagerSingleton<BallGameModel>.Instance.DispatchReleaseAIControll(Fielder);
				}

				_takeAwayUserControllTimer += Time.deltaTime;
			}

			if (_catchInfo.CatchType != eCatchType.None && ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory != null)
			{
				CheckCatchSuccess(deltaTime);

				CheckCatchFailed(deltaTime);

				float currentTime = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;

				// Catch Trajectory Update
				float firstBounceTime = ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory.FirstBounceTime;

				// After the first bounce, a chasing catch re-aims at the ball's current ground
				// position. This happens only if the ball never reaches a fence (infinite fence
				// time) or has already collided with one.
				if (currentTime > firstBounceTime && _catchInfo.CatchType == eCatchType.Chasing)
				{
					float firstFenceTime = ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory.FirstFenceTime;

					if (float.IsPositiveInfinity(firstFenceTime) ||
						(currentTime > firstFenceTime && ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory.FirstFenceEvent != null &&
						ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory.FirstFenceEvent.Collide))
					{
						_catchInfo.CatchPosition = ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory.GetPosition(currentTime).WithY(0.0f);
					}
				}
			}
		}

		/// <summary>
		/// Predicts the ball and fielder positions at now plus the catch animation delay, and again
		/// half a frame later. For each sample it derives ground distance, height class, catch type
		/// and side. The first sample that is valid, below both height caps and inside the catch
		/// radius triggers the catch, but only if its type matches the plan or the plan is Chasing.
		/// A takeover held past TakeControlFromUser triggers the catch unconditionally, using the
		/// first sample.
		/// </summary>
		protected void CheckCatchSuccess(float deltaTime)
		{
			// if they are in an error recover, don't re-catch the ball
			if (Fielder.ErrorEndTime > ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime)
			{
				return;
			}

			eCatchType catchType = _catchInfo.CatchType;
			float currentTime = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;

			int fielderRunSpeed = Fielder.GetiRunningSpeed();
			float catchAnimationTime = Fielder.FielderConstants.GetCatchAnimationDelay(catchType, fielderRunSpeed);

			Vector3 ballPosition = ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory.GetPosition(currentTime + catchAnimationTime);
			Vector3 futureBallPosition = ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory.GetPosition(currentTime + catchAnimationTime + Time.deltaTime / 2.0f);
			Vector3 fielderPosition = Fielder.GetPosition();

			// Check for the actual catch time
			float catchRadius = Fielder.FielderConstants.GetCatchRadius(catchType);

			Vector3 fielderFuturePos = Fielder.MovementManager.FuturePos(fielderPosition, ballPosition, catchAnimationTime);
			Vector3 fielderFuturePos2 = Fielder.MovementManager.FuturePos(fielderPosition, futureBallPosition, catchAnimationTime + (Time.deltaTime / 2.0f));

			float distance = Vector2.Distance(fielderFuturePos.ToVector2XZ(), ballPosition.ToVector2XZ());
			float distance2 = Vector2.Distance(fielderFuturePos2.ToVector2XZ(), futureBallPosition.ToVector2XZ());

			Fielder.CatchHeight catchHeight = Fielder.GetCatchHeight(ballPosition.y);
			Fielder.CatchHeight catchHeight2 = Fielder.GetCatchHeight(futureBallPosition.y);

			eCatchType runType = ManagerSingleton<BallGameModel>.Instance.FielderConstants.GetCatchType(distance, catchHeight, false);
			eCatchType runType2 = ManagerSingleton<BallGameModel>.Instance.FielderConstants.GetCatchType(distance2, catchHeight2, false);

			Fielder.CatchSide catchSide = Fielder.GetCatchSide(ballPosition, fielderFuturePos);
			Fielder.CatchSide catchSide2 = Fielder.GetCatchSide(futureBallPosition, fielderFuturePos2);

			// Loaded on first call only, and kept in fields for the rest of the action.
			if (_maxHighCatch <= 0.0f)
			{
				_maxHighCatch = Fielder.FielderConstants.GetMaxCatchHeight(Fielder.CatchHeight.Reaching);
			}

			if (_maxJumpCatch <= 0.0f)
			{
				_maxJumpCatch = Fielder.FielderConstants.GetMaxCatchHeight(Fielder.CatchHeight.Jump);
			}

			// Running Catch & Status
			if (!triggerCatch &&
				CatchCalculator.IsAValidCatch(fielderRunSpeed != 0, runType, catchHeight, catchSide) &&
				ballPosition.y < _maxJumpCatch &&
				distance < catchRadius &&
				ballPosition.y < _maxHighCatch)
			{
				if (runType == catchType || catchType == eCatchType.Chasing)
				{
					runSpeedDuringCatch = fielderRunSpeed;
					triggerCatch = true;

					TriggerCatch(fielderFuturePos, ballPosition);
				}
			}
			else if (!triggerCatch &&
					 CatchCalculator.IsAValidCatch(fielderRunSpeed != 0, runType2, catchHeight, catchSide2) &&
					 futureBallPosition.y < _maxJumpCatch &&
			         distance2 < catchRadius &&
					 ballPosition.y < _maxHighCatch)
			{
				if (runType2 == catchType || catchType == eCatchType.Chasing)
				{
					runSpeedDuringCatch = fielderRunSpeed;
					triggerCatch = true;

					TriggerCatch(fielderFuturePos2, futureBallPosition);
				}
			}
			else if (!triggerCatch && _forceAIControll && _takeAwayUserControllTimer > Fielder.FielderConstants.TakeControlFromUser)
			{
				runSpeedDuringCatch = fielderRunSpeed;
				triggerCatch = true;

				TriggerCatch(fielderFuturePos, ballPosition);
			}
		}

		/// <summary>
		/// Runs only before a catch triggers, before any failure, and when no throw is planned. The
		/// ball counts as missed after CatchTime when it is farther from home on the ground than
		/// the fielder's distance from home plus the catch radius. For example, a fielder 30 m out
		/// with a 1.5 m radius misses once the ball is beyond 31.5 m. The ball must also be a
		/// non-chasing catch for the best catcher.
		/// </summary>
		protected void CheckCatchFailed(float deltaTime)
		{
			// Failed Catch
			if (!triggerCatch && !_failedCatch && _catchInfo.ThrowType == eThrowType.None)
			{
				float currentTime = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;
				Vector3 ballPosition = ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory.GetPosition(currentTime);
				Vector2 ballPositionXZ = ballPosition.ToVector2XZ();
				Vector2 home = ManagerSingleton<BallGameModel>.Instance.Bases[3].GetXZPosition();

				float catchRadius = Fielder.FielderConstants.GetCatchRadius(_catchInfo.CatchType);
				float maxDistance = Vector2.Distance(Fielder.GetXZPosition(), home) + catchRadius;

				bool ballMissed = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime >= _catchInfo.CatchTime &&
								  Vector2.Distance(ballPositionXZ, home) > maxDistance &&
								  _catchInfo.CatchType != eCatchType.Chasing && 
								  ManagerSingleton<BallGameModel>.Instance.BestCatcher.DefensivePosition == Fielder.DefensivePosition &&
								  !triggerCatch;

				float ballTangentialSpeed = ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory.GetTangentialVelocity(currentTime).magnitude;
				// This distance is the ball's 3D distance from the world origin, not from home.
				bool hardHurdleForInfielderToContinue = ballPosition.magnitude > ManagerSingleton<BallGameModel>.Instance.FielderConstants.InfieldMissedCatchDistanceThreshold &&
														ballTangentialSpeed > ManagerSingleton<BallGameModel>.Instance.FielderConstants.InfieldMissedCatchBallSpeedThreshold;

				// ball is too far away from the catcher to allow the infielder to try a miss
				// ball is moving too fast to allow the infielder to try a miss

				if (Fielder.IsOutfielder())
				{
					// Outfielders fail outright on a miss.
					if (ballMissed && _catchInfo.CatchType != eCatchType.Chasing)
					{
						_failedCatch = true;
						Fielder.Catch.Reset();
						_catchInfo.Reset();
						_forceAIControll = false;

						ManagerSingleton<BallGameModel>.Instance.DispatchReleaseAIControll(Fielder);
						ManagerSingleton<BallGameModel>.Instance.DispatchCatchFailed(Fielder, false, false);
					}
				}
				else
				{
					// Infielders fail only once the ball has touched ground, has not been caught
					// yet, and is both far and fast. Otherwise a miss turns the plan into a chase
					// ending at the trajectory's end time, without releasing control.
					if (hardHurdleForInfielderToContinue && ManagerSingleton<BallGameModel>.Instance.Baseball.CatchCount < 1 && ManagerSingleton<BallGameModel>.Instance.HasBallTouchedGround)
					{ // only the live ball resets the infielder ball chasing
						_failedCatch = true;
						Fielder.Catch.Reset();
						_catchInfo.Reset();
						_forceAIControll = false;

						ManagerSingleton<BallGameModel>.Instance.DispatchReleaseAIControll(Fielder);
						ManagerSingleton<BallGameModel>.Instance.DispatchCatchFailed(Fielder, false, false);
					}
					else if (ballMissed && _catchInfo.CatchType != eCatchType.Chasing)
					{
						_catchInfo.CatchType = eCatchType.Chasing;
						_catchInfo.CatchTime = ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory.EndTime;
					}
				}
			}
		}

		/// <summary>
		/// Releases forced control and fills height and side from the predicted positions.
		/// MakeValidCatch then adjusts the plan for the captured run speed, which is marked started
		/// and written back to the fielder before the animation timer restarts.
		/// </summary>
		private void TriggerCatch(Vector3 fielderFuturePos, Vector3 ballFuturePos)
		{
			Baseball ball = ManagerSingleton<BallGameModel>.Instance.Baseball;

			_forceAIControll = false;
			ManagerSingleton<BallGameModel>.Instance.DispatchReleaseAIControll(Fielder);

			float currentTime = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;

			_catchInfo.CatchHeight = Fielder.GetCatchHeight(ballFuturePos.y);
			_catchInfo.CatchSide = Fielder.GetCatchSide(ballFuturePos, fielderFuturePos);

			_catchInfo = CatchCalculator.MakeValidCatch(_catchInfo, runSpeedDuringCatch);

			_catchInfo.CatchStarted = true;
			Fielder.Catch = _catchInfo;

			_animationTimer = 0;
		}

		private void Reset()
		{
			triggerCatch = false;
			_ballIsInHand = false;

			_forceAIControll = false;
		}

		/// <summary>
		/// A caught ball ends the action only when the catch status allows changing action. A
		/// failed catch ends it at once.
		/// </summary>
		protected override void CheckActionFinished()
		{
			if ((_ballIsInHand && Fielder.StateCatchBallStatus.CanChangeAction) || _failedCatch)
			{
				Stop();
			}
		}

		/// <summary>
		/// The cheat flag forces an error, but only when ErrorPossible holds.
		/// </summary>
		private bool ShouldMakeError()
		{
			return ErrorPossible() && (ManagerSingleton<BallGameModel>.Instance.AlwaysErrorCheat || ShouldFailCatch());
		}

		/// <summary>
		/// An error happens only if the catch-type roll exceeds the catch chance (1 minus the error
		/// rate) and a 0 to 99 roll is not below FieldingAbility.
		/// </summary>
		private bool ShouldFailCatch()
		{
			float catchError = ManagerSingleton<BallGameModel>.Instance.CatchEditorContext.GetCatchTypeErrorChance(_catchInfo.CatchType, runSpeedDuringCatch > 1);

			float randomChance = ManagerSingleton<SimulationManager>.Instance.RandomGenerator.NextFloat();
			// For example, with a value of 0.9, only rolls above 0.9 go on. With FieldingAbility
			// 80, a second roll of 80 to 99 then makes the error, so about 2% of catches fail.
			if (randomChance > catchError)
			{
				int rand = Random.Range(0, 100);
				if (rand < Fielder.FieldingAbility)
				{
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Errors need a live, hit ball moving at least MinSpeedForCatchError right now, the
		/// dispatcher allowing errors, and a non-chasing catch, so chasing catches never error.
		/// </summary>
		private bool ErrorPossible()
		{
			float currentTime = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;
			Baseball ball = ManagerSingleton<BallGameModel>.Instance.Baseball;

			bool couldErrorDueToBallSpeed = ball.Trajectory != null && 
											ball.Trajectory.GetTangentialVelocity(currentTime).magnitude >= Fielder.FielderConstants.MinSpeedForCatchError;

			return couldErrorDueToBallSpeed &&
				ManagerSingleton<BallGameModel>.Instance.Baseball.IsHit &&
				ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.CatchErrorAllowed &&
				!ManagerSingleton<BallGameModel>.Instance.IsBallDead &&
				!(_catchInfo.CatchType == eCatchType.Chasing);
		}
    }
}
