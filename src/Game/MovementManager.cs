/*
 * Drives one agent's running. Each UpdateMovement measures the signed angle between the agent's
 * facing and its move direction and hands it to TurnManager. Only when no turn is in progress and
 * a running animation plays does it change speed and move the agent. Speed climbs toward MoveSpeed
 * at the fielder run acceleration. With a Target set and the agent inside braking distance, it
 * falls at the run deceleration and the agent is snapped onto the target at the end. The kinematic
 * helpers use the same constants to predict how long reaching a point takes. SetPlayer must come
 * before UpdateMovement or FuturePos, which dereference the agent.
 */
using UnityEngine;
using GameFramework;

namespace Game
{
	public class MovementManager
	{
		public TurnManager TurnManager { get; private set; }
		public Vector2? Target { get; set; }
		public bool DisableDecel { get; set; }

		public float MoveSpeed {
			get { return _moveSpeed; }
			set { _moveSpeed = value; }
		}
		public float ActualMoveSpeed
		{
			get { return _actualSpeed; }
		}
		public float MaxMoveSpeed
		{
			get { return _maxSpeed; }
			set { _maxSpeed = value; }
		}
		public Vector3 MoveDirection
		{
			get { return _moveDirection; }
			set { _moveDirection = value; }
		}

		private RBIAgent _agent = null;

		private float _moveSpeed = 0;
		private float _targetSpeed;
		private float _actualSpeed = 0;
		private float _maxSpeed = 0;

		private Vector3 _moveDirection;
		private Vector3 _lastMoveDirection;

		/// <summary>
		/// Within this XZ distance of Target the agent is snapped onto it. It is also added as a
		/// margin to DecelerateDistance.
		/// </summary>
		private float _stopDistance = 0.3f;

		// INITIALIZATION:
		public MovementManager()
		{
			TurnManager = new TurnManager(this);
		}

		// PROPERTIES
		public bool IsMoving
		{
			// A requested or actual speed above a small epsilon both count, so an agent still
			// braking after MoveSpeed was set to 0 is moving.
			get { return _moveSpeed > 0.001f || _actualSpeed > 0.001f; }
		}

		// PUBLIC METHODS:
		public void SetPlayer(RBIAgent agent)
		{
			_agent = agent;
		}

		public void UpdateMovement(float deltaTime)
		{
			float turnAngle = 0;
			if (_agent.MoveDirection != Vector3.zero)
			{
				turnAngle = Vector3.Angle(_agent.GetTransform_Forward(), _agent.MoveDirection);

            Vector3 cross = Vector3.Cross(_agent.GetTransform_Forward(), _agent.MoveDirection);
            int direction = 1;
            // Vector3.Angle is unsigned, so the cross product's y picks the side: a direction to
            // the left of forward gives negative y in Unity, so 30 degrees becomes -30.
            if (cross.y < 0f)
            {
               direction = -1;
            }

            turnAngle *= direction;
			}

			bool turning = TurnManager.UpdateTurns(_agent, turnAngle, deltaTime);
		
			// While turning, speed and position are left alone; only the last non-zero direction
			// is remembered.
			if (turning)
			{
				if (_moveDirection != Vector3.zero)
				{
					_lastMoveDirection = _moveDirection;
				}
			}
         else if (_agent.IsAnimPlaying(CommonAnimHelper.RunningStateTagHash))
         {
            UpdateForwardMovement(deltaTime);
            UpdateAnimations();
         }
		}


		private void UpdateForwardMovement(float deltaTime)
		{
			if (_moveDirection != Vector3.zero)
			{
				// Keeps the last non-zero direction so braking can continue along it after
				// MoveDirection is cleared.
				_lastMoveDirection = _moveDirection;
			}

			if (_actualSpeed > 0.001f || _moveSpeed > 0.001f)
			{
            float decelDist = DecelerateDistance(_actualSpeed);
				// With no Target, the braking-to-target and snap branches below are skipped,
				// because both also check Target.HasValue.
				float distToTarget = Target.HasValue ? _agent.GetXZPosition().DistanceTo(Target.Value) : decelDist;
				Vector3 direction = MoveDirection;
				bool decel = false;

				// BEFORE MOVING, WE NEED TO COMPUTE SPEED. THIS ACCOUNTS FOR DECEL TO TARGET. THIS NEEDS TO BE DONE BEFORE MOVING BECAUSE THEREFORE VALUE WILL BE USED TO ADJUST FINAL POSITION SO THAT TARGET IS EXACT

				if (_actualSpeed <= _moveSpeed)
				{
               // For example, deceleration 10 and speed 6 give decelDist 36/20 + 0.3 = 2.1, so
               // braking starts once the target is 2.1 or closer. The nonzero-speed check lets an
               // agent at rest start accelerating even when it is already close.
               if (Target.HasValue && distToTarget <= decelDist && _actualSpeed != 0 && !DisableDecel)
					{
						_targetSpeed = 0;
						decel = true;
					}
					else
					{
						_targetSpeed = _moveSpeed;
                  // E.g. acceleration 8 at deltaTime 0.02 adds 0.16 per tick, never past
                  // MoveSpeed.
                  _actualSpeed = Mathf.Min(_actualSpeed + ManagerSingleton<BallGameModel>.Instance.FielderConstants.FielderRunAcceleration*deltaTime, _targetSpeed);
					}
				}
				else if (_actualSpeed > _moveSpeed)
				{
					// Lowering MoveSpeed below the current speed brakes toward zero each tick
					// until the speed reaches MoveSpeed or less; then the accelerate branch takes
					// over again.
					_targetSpeed = 0;
					decel = true;
				}

				if (decel)
				{
               bool autoControl = true;
					// A fielder under player control (AiMode false) never takes the instant stop;
					// with DisableDecel set, only AI fielders and non-fielders stop dead.
					if(_agent.IsFielder && !(_agent as Fielder).FielderController.AiMode)
					{
                  autoControl = false;
					}
               if (DisableDecel && autoControl)
					{
                  _actualSpeed = 0;
					}
					else
					{
						if( _targetSpeed == 0)
						{
							// Braking to zero follows the last non-zero direction, so the agent
							// keeps sliding even if MoveDirection was cleared.
							direction = _lastMoveDirection;
						}
						if (_targetSpeed < _actualSpeed)
						{
							_actualSpeed = Mathf.Max(_actualSpeed - ManagerSingleton<BallGameModel>.Instance.FielderConstants.FielderRunDeceleration*deltaTime, _targetSpeed);
							// Snaps tiny leftover speeds to 0 so IsMoving turns false.
							if (_actualSpeed <= 0.001f)
							{
								_actualSpeed = 0;
							}
						}
					}
				}

				Vector3 displacement = direction * _actualSpeed * deltaTime;

				// Against the fence the agent is not displaced but is still turned to face the
				// direction.
				if (!_agent.IsCollidingWithTheFence)
				{
					_agent.MoveToward(_agent.GetPosition() + displacement, displacement.magnitude);
				}
				_agent.FaceDirection_XZ(direction);

				if (distToTarget <= _stopDistance)
				{
					if (Target.HasValue)
					{
						_actualSpeed = 0;
						if (!_agent.IsCollidingWithTheFence)
						{
							_agent.SetPosition_XZ(Target.Value);
						}
					}
				}
			}
		}

		public void Stop()
		{
			if(TurnManager != null)
			{
				TurnManager.Reset();
			}
			_actualSpeed = 0;
		}

      public void StopAndUpdateAnimations()
      {
         Stop();
         UpdateAnimations();
      }

		public float AccelerateTime( float currentSpeed)
		{
         // E.g. max speed 8, current 2 and acceleration 4 give 1.5 s; AccelerateDistance then
         // gives (64 - 4) / 8 = 7.5.
         return (_maxSpeed - currentSpeed) / ManagerSingleton<BallGameModel>.Instance.FielderConstants.FielderRunAcceleration;
		}

		public float AccelerateDistance(float currentSpeed)
		{
         return (_maxSpeed*_maxSpeed - currentSpeed*currentSpeed)/(2.0f*ManagerSingleton<BallGameModel>.Instance.FielderConstants.FielderRunAcceleration);
		}

      public float DecelerateDistance(float currentSpeed)
		{
      // Includes the stop margin, so even at zero speed the result is 0.3.
      return ((currentSpeed * currentSpeed) / (2.0f * ManagerSingleton<BallGameModel>.Instance.FielderConstants.FielderRunDeceleration)) + _stopDistance;
		}

		public float DecelerateTime(float currentSpeed)
		{
         return currentSpeed / ManagerSingleton<BallGameModel>.Instance.FielderConstants.FielderRunDeceleration;
		}

      /// <summary>
      /// Running time assumes the fielder arrives at full speed. Standing time has it accelerate,
      /// cruise, then brake to a stop on the point. Cruising uses the fielder's fielding speed,
      /// while the ramp distances use _maxSpeed.
      /// </summary>
      public void TimeToCoverDistance(Fielder fielder, float distance, Vector3 ballPos,  out float runningCatchTime, out float standingCatchTime)
		{
			// computation is different for a running catch and a standing catch

			if (distance == 0.0f)
			{
				// Zero distance returns both times as 0 before any constant is read.
				standingCatchTime = 0.0f;
				runningCatchTime = 0.0f;
				return;
			}

			FielderConstants constants = ManagerSingleton<BallGameModel>.Instance.FielderConstants;
         float speed = fielder.GetFieldingSpeed();
			float accDist = AccelerateDistance(_actualSpeed);
			float decDist = DecelerateDistance(_actualSpeed);
			float a = constants.FielderRunAcceleration;
			float d = constants.FielderRunDeceleration;

			// RUNNING COMPUTATION

			if (accDist <= distance)
			{
				runningCatchTime = AccelerateTime(_actualSpeed) + (distance-AccelerateDistance(_actualSpeed))/speed;
			}
			else
			{
				// The distance is too short to reach max speed, so arrival speed is sqrt(v² + 2ad)
				// and time is distance over average speed. E.g. v 0, a 4, distance 2 gives speed 4
				// and 4 / 4 = 1 s.
				float accSpeed = Mathf.Abs(Mathf.Sqrt(_actualSpeed * _actualSpeed + 2.0f * a * distance));
				runningCatchTime = (2.0f * distance) / (_actualSpeed + accSpeed);
			}

			// STANDING COMPUTATION

			if ((accDist + DecelerateDistance(_maxSpeed)) <= distance)
			{
				standingCatchTime = AccelerateTime(_actualSpeed) + DecelerateTime(_maxSpeed) + (distance-(AccelerateDistance(_actualSpeed)+DecelerateDistance(_maxSpeed)))/speed;
			}
			else
			{
				// Finds the point where accelerating stops and braking starts. E.g. v 0, a 4, d 4,
				// distance 4 gives 32/16 = 2, a peak speed of 4, 1 s up plus 1 s down = 2 s.
				float possibleDistance = ((2.0f*d*distance) - _actualSpeed * _actualSpeed) / (2.0f*(a+d));
				float accSpeed = Mathf.Abs(Mathf.Sqrt(_actualSpeed*_actualSpeed + 2.0f * a * possibleDistance));
				float accTime = (accSpeed - _actualSpeed) / a;
				float decTime = accSpeed / d;
				standingCatchTime = accTime + decTime;
			}
		}

      public Vector3 FuturePos(Vector3 fielderPos, Vector3 moveTo, float deltaTime)
      {
         // Predicts one tick of travel with the current direction and actual speed, and lets the
         // agent adjust it through GetMoveDisplacement.
         var displacement = MoveDirection * _actualSpeed * deltaTime;
         var expectedDisplacement = _agent.GetMoveDisplacement(fielderPos + displacement, displacement.magnitude);
         return fielderPos + expectedDisplacement;
      }

		// PRIVATE METHODS:
		private void UpdateAnimations()
		{
			// The animation speed follows the actual speed, not the requested MoveSpeed.
			_agent.SetRunningAnimationSpeed(_actualSpeed);
		}
	}
}
