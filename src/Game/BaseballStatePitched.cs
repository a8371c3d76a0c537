using UnityEngine;

using GameFramework;

namespace Game
{
	/// <summary>
	/// Baseball State
	/// Ball Sate - Pitched
	/// Calculates the ball position and handles the bounces.
	/// Pitched ball follows the following physical process:
	/// Yt = 1.0m - height from ground the pitcher releases the ball
	/// V, m / s - average speed of the ball during the trajactory(to peak and down)
	/// Vx = V - horizontal component of the ball speed
	/// 
	/// Vy = a * t - vertical componet of the ball speed
	/// Y = Yt + a * t2 / 2 - vertical
	/// position
	/// X = Vx * t - horizontal
	/// position
	/// Vy = 0
	/// T = V / a; // peak time
	/// t = 0
	/// 
	/// Yt = 0; // since bounce
	/// Vy = 0; // since bounce
	/// t = 2 * T; // after the peak time
	/// 
	/// </summary>
	[RequireComponent( typeof( BaseballStateMachine ) )]
	public class BaseballStatePitched : State
	{
		private Runner _batter;
		private float _lastLateralSpeed;
		private float _lastDownwardSpeed;
		private float _ballTimeDropCounter;
		private bool _hitByPitchTested;
		private float _pitchStartTime;
		private static readonly float kContactCheckDelay = Mathf.Max( 0.1f, 0.1f );
		private BallController _ballController;
		private Baseball _baseball;

		public override bool In()
		{
			_baseball = ManagerSingleton<BallGameModel>.Instance.Baseball;
			_batter = ManagerSingleton<BallGameModel>.Instance.CurrentBatter;
			_pitchStartTime = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;

			_lastLateralSpeed = 0.0f;
			_lastDownwardSpeed = 0.0f;
			_hitByPitchTested = false;
			_ballTimeDropCounter = 0.0f;

			_baseball.BallSpinner.Reset();
			_baseball.InitiatePitchingVelocity();
			// The controller is made per pitch and disposed in Out, so every In must be matched by
			// Out.
			_ballController = ControllerFactory.CreateBallController( _baseball, ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserDefense().Device );
			_ballController.InitiatePitching();

			// Apply wobble
			_baseball.WobbleEffect.Start( _baseball.PitchRight, _baseball.PitchData.WobbleAmplitude, _baseball.PitchData.WobbleFrequency, ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime );

			// Check for drop curve
			if ( _baseball.PitchData.DropBall )
			{
				// Drop start time is counted from pitch start, matched against the drop counter in
				// Execute.
				float dropPitchStartTime = ManagerSingleton<PitchCalculator>.Instance.CalculateDropPitchStartTime( _baseball.GetPosition(), _baseball.PitchVelocity );
				_baseball.PitchData.StartDropTime = dropPitchStartTime;
			}
			return true;
		}

		public override bool Execute()
		{
			if ( GetSM().ExecuteTransitions() )
			{
				return true;
			}

			if ( _batter == null )
			{
				_batter = ManagerSingleton<BallGameModel>.Instance.CurrentBatter;
			}

			float timeElapsed = GetSM().DeltaTime;

			_ballController.Update( timeElapsed );
			_baseball.BallSpinner.ExecutePitch();

			Vector3 delta;

			// Calculate the movement based on last lateral velocity and current acceleration
			float lateral_acceleration = _baseball.LateralAcceleration * timeElapsed;
			// Lateral step uses the average speed over the frame, (v + a*dt/2)*dt, then the speed
			// grows by a*dt.
			float lateral_speed = ( _lastLateralSpeed + ( 0.5f * lateral_acceleration ) ) * timeElapsed;
			_lastLateralSpeed += lateral_acceleration;

			delta = ( _baseball.PitchVelocity * timeElapsed ) + ( lateral_speed * _baseball.PitchRight );

			if ( ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPractice && ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPracticeForcePitchLateralSpeed )
				_baseball.LateralSpeed = ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPracticePitchLateralSpeed;
			else
			{
				_baseball.LateralSpeed = _lastLateralSpeed;
				ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPracticePitchLateralSpeed = _baseball.LateralSpeed;
			}

			if ( _baseball.PitchData.DropBall )
			{
				_ballTimeDropCounter += timeElapsed;
				if ( _ballTimeDropCounter >= _baseball.PitchData.StartDropTime )
				{
					// Dump forward speed
					float forwardSlowdownCoefficient = ManagerSingleton<PitchCalculator>.Instance.PitchConstants.DropPitchForwardSlowdownCoefficient;
					// Once the drop starts, forward travel is slowed and replaces the normal step
					// for the rest of the pitch.
					delta = ( _baseball.PitchVelocity * forwardSlowdownCoefficient * timeElapsed ) + ( lateral_speed * _baseball.PitchRight );

					// Add downside acceleration
					float downward_acceleration = ManagerSingleton<PitchCalculator>.Instance.PitchConstants.DropPitchDownwardAcceleration * timeElapsed;
					float downardSpeed = ( _lastDownwardSpeed + ( 0.5f * downward_acceleration ) ) * timeElapsed;
					_lastDownwardSpeed += downward_acceleration;

					// Downward acceleration is applied along the ball's up axis, so it must be
					// negative to pull down.
					delta += downardSpeed * _baseball.transform.up;
				}
			}

			Vector3 previousPosition = _baseball.GetPosition();

			Vector3 newPosition = previousPosition + delta;

			// Any step that reaches the ground is clamped to height zero and the drop speed is
			// flipped and scaled by restitution.
			if ( newPosition.y <= 0f )
			{
				_baseball.PlayBounceFX();
				// Bounce volume grows with the square of the drop speed; speed 10 plays at 1.
				ManagerSingleton<AudioScripts>.Instance.GameplayBallBounceGround.Play( _lastDownwardSpeed * _lastDownwardSpeed * 0.01f );

				_lastDownwardSpeed = -_lastDownwardSpeed * ManagerSingleton<PitchCalculator>.Instance.PitchConstants.DropPitchRestitutionCoeficient;
				newPosition.y = 0.0f;
			}

			_baseball.SetPosition( newPosition );

			// Passing ball path will help us see if the ball actually got to the strike zone
			_baseball.CheckStrikeZoneCollision( previousPosition, newPosition );

			HandleHitByPitch( delta.normalized, previousPosition );

			return base.Execute();
		}

		public override void Out()
		{
			base.Out();

			if ( _baseball != null )
				_baseball.WobbleEffect.Stop();

			if ( _ballController != null )
				_ballController.Dispose();

			_ballController = null;
			_batter = null;
			_baseball = null;
		}

		private void HandleHitByPitch( Vector3 ballDirection, Vector3 ballPreviousPosition )
		{
			// In batting practice with no batter or ball, no hit-by-pitch test runs.
			if ( ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPractice && ( _batter == null || _baseball == null ) )
			{
				return;
			}

			if ( _hitByPitchTested == false )
			{
				Vector3 batterPosition = _batter.GetPosition();
				Vector3 ballPosition = _baseball.GetPosition();

				// Knowing where the ball direction points, we should reject the cases of
				// the ball going away from batter (before, all cases would be rejected
				// if the ball went away from striking zero (0,0)).
				// And to calculate if the ball will hit/dodge the batter, we have to consider lastupdate time, 
				// because we have just started a new frame and dont know yet whether the ball will hit/dodge the batter.
				Vector3 ballToBatterVector = batterPosition - ballPosition;
				Vector2 ballToBatterVector2D = ballToBatterVector.ToVector2XZ();

				Vector3 desiredVelocity = _baseball.PitchVelocity;

				bool willHitBatter = Vector2.Dot( ballToBatterVector2D, desiredVelocity.ToVector2XZ() ) > 0;

				// Time until the ball reaches the batter along the pitch line; made negative when
				// the batter is behind the ball.
				float ballTimeAfterCollisionStart = Vector3.Project( ballToBatterVector, desiredVelocity ).magnitude / desiredVelocity.magnitude;
				if ( !willHitBatter )
				{
					ballTimeAfterCollisionStart *= -1.0f;
				}

				// The test runs only within 0.1 s of contact, or after passing, and then only once
				// per pitch.
				if ( ballTimeAfterCollisionStart <= kContactCheckDelay )
				{
					Ray ray = new Ray( ballPreviousPosition, ballDirection );
					RaycastHit raycastHit;
					// do raycast
					if ( Physics.Raycast( ray, out raycastHit, 10.0f, 1 << LayerMask.NameToLayer( Layers.kHitByPitch ) ) )
					{
						_batter.HitByPitch( ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime + ballTimeAfterCollisionStart );
					}
					else if ( Physics.Raycast( ray, out raycastHit, 10.0f, 1 << LayerMask.NameToLayer( Layers.kAvoidPitch ) ) )
					{
						// hit zone below or above -> right, avoid left
						Vector2 hit2d = ( raycastHit.point - ballPosition ).ToVector2XZ();
						// The cross sign gives which side of the ball's path the zone lies;
						// left-handed batters mirror it.
						bool zoneRight = ballToBatterVector2D.Cross( hit2d ) < 0f;// zone is positioned right to the ball direction, avoid left
						if ( !_batter.BattingRighHanded )
						{
							zoneRight = !zoneRight;
						}
						Runner.eAvoidPitchType avoidPitchType = zoneRight ? Runner.eAvoidPitchType.Behind : Runner.eAvoidPitchType.Front;
						_batter.AvoidPitch( ballTimeAfterCollisionStart, avoidPitchType );
					}

					_hitByPitchTested = true;
				}
			}
		}
	}
}
