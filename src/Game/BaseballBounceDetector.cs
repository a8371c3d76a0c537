using UnityEngine;

namespace Game
{
	/// <summary>
	/// Tracks ground bounces, fence events and baseline crossings on the ball's current trajectory,
	/// and dispatches fell-in-play, foul, home run and ground-rule double to the model.
	/// </summary>
	public class BaseballBounceDetector 
	{
		private BallGameModel _model;
		private float _fellInPlayTime;
		private bool _fellInPlayFreezed;	//Used to avoid calling OnBallFellInPlay more than once.
		
		public bool FellInPlay {get;private set;}		//True if the ball fell in play in this at bat. E.g. a fair hit.
		/// <summary>
		/// Before the ball lands this gives the predicted first bounce, but only while that bounce
		/// is inside the field and nothing has frozen the result. After a catch or a ball over the
		/// fence it is infinity.
		/// </summary>
		public float FellInPlayTime
		{ 
			get {
				if (_model.WasBallHit)
				{
					if (FellInPlay)
					{	//If the ball already fell in play, this is the value.
						return _fellInPlayTime; 
					}
					else if (!_fellInPlayFreezed)
					{	
						if (Baseball.Trajectory.FirstBounceTime < Baseball.Trajectory.OutsideTime)
						{	//This is the time of the next bounce, which is the estimated time it will fall into play.
							return Baseball.Trajectory.FirstBounceTime;	
						}
					}
				}
				return float.PositiveInfinity;				
			}
		} 	//time it fell in play. Inf if it's not in play
		
		private BaseballTrajectory _previousTrajectory;
		private float _nextBounceTime;
		private int _nextFenceEventIndex;
		
		public BaseballBounceDetector(BallGameModel model)
		{
			_model = model;
			Reset();
		}
		
		///<summary>
		/// Resets EVERYTHING, even the time it fell in play.
		///</summary>
		public void Reset()
		{
			FellInPlay = false;
			_fellInPlayTime = float.PositiveInfinity;
			_fellInPlayFreezed = false;
			_previousTrajectory = null;
			
			ResetTrajectory();			
		}
		
		private void ResetTrajectory()
		{
			// Negative infinity tells Execute to fetch the next bounce time again on its next
			// call.
			_nextBounceTime = float.NegativeInfinity;
			_nextFenceEventIndex = 0;
		}

		/// <summary>
		/// Call once per frame with the previous and current clock times. A new trajectory object
		/// (for example after a bounce or a throw) restarts the bounce and fence tracking.
		/// </summary>
		public void Execute(float previousTime,float currentTime)
		{
			//Check if a new trajectory has been created.
			if (Baseball.Trajectory != _previousTrajectory)
			{
				ResetTrajectory();
			}
			
			if (float.IsNegativeInfinity(_nextBounceTime))
			{
				_nextBounceTime = Baseball.Trajectory.GetNextBounceTime(previousTime);
				
				if (_model.WasBallHit && !FellInPlay)
				{	//only set the fell in play time if this is in play. if foul as well, or while it's not yet in play, this will be replaced later on.
					// This is only a provisional value. OnBallTouchedField overwrites it when the
					// ball really lands, and only the first landing counts.
					_fellInPlayTime = _nextBounceTime;
				}
			}

			// Fence events are consumed in order. The index only moves forward once an event has
			// been handled.
			var fenceEvent = Baseball.Trajectory.GetFenceEvent(_nextFenceEventIndex);
			
			//A bounce event at the ground.
			if (currentTime >= _nextBounceTime)
			{
				//check if the bounce was against the outfield fence
				if (fenceEvent != null && _nextBounceTime == fenceEvent.Time)
				{
					OnFenceBounce();
					++_nextFenceEventIndex;
				}
				else
				{
					OnGroundBounce(currentTime);
				}
				
				//Refresh the value of the next bounce only if there is a trajectory
				//(It might be a ball we just started post-bounce, which has calculated it's next bounce already.)
				if (Baseball.Trajectory != null)
				{
					// The bounce handlers may have swapped in a new trajectory, so the next bounce
					// is read from whatever trajectory is current now.
					_nextBounceTime = Baseball.Trajectory.GetNextBounceTime(currentTime);
				}
			}
			
			//Ball over outfield fence if the fence is in the sky
			if (fenceEvent != null && currentTime >= fenceEvent.Time && !fenceEvent.Collide)
			{
				OnOverFence();
				++_nextFenceEventIndex;
			}
						
			//check if the ball crossed a baseline
			BaseLineCrossingCheck(previousTime, currentTime);
			
			_previousTrajectory = Baseball.Trajectory;
		}
		
		public void OnCatch()
		{
			//Just make sure the ball is not foul, so CatchBall and FoulBall are not both true.
			_fellInPlayFreezed = true;
		}
		
		private void OnGroundBounce(float currentTime)
		{
			//Check that the ball is in fair territory.
			if( IsBallInsideField(currentTime) )
			{
				if (OnBallTouchedField())
				{
					Baseball.PlayBounceFX();
				}
				
				Baseball.CheckMissedThrowTarget();
				ManagerSingleton<AudioScripts>.Instance.GameplayBallBounceGround.Play (Baseball.Trajectory == null ? 1 : Baseball.Trajectory.GetBounceHeight(currentTime));
			}
		}
		
		private void OnFenceBounce()
		{
			OnBallTouchedField();
			
			ManagerSingleton<AudioScripts>.Instance.GameplayBallBounceFence.Play (Baseball.Velocity.magnitude);
			ManagerSingleton<AudioScripts>.Instance.GameplayFlyBall.Stop(0);
		}

		private void OnOverFence()
		{
			// The ball has left the field, so no later bounce may set FellInPlay.
			_fellInPlayFreezed = true;	//dont bother.
			
			if (Baseball.IsHit)
			{
				//Detect a foul ball or the ball over the fence.
				if(Baseball.IsHomeRun)
				{					
					_model.DispatchHomeRun();
				}
				else if (Baseball.IsGroundRuleDouble)
				{
					_model.DispatchGroundRuleDouble();
				}
				else if (!_model.IsBallFoul && Baseball.FoulTrigger == eFoulTrigger.TouchGroundFenceOrOutOfPlay)
				{
					//This method checks fair/foul too. So we can call it if our foul trigger is an out of play ball.
					_model.DispatchFoulBall();
				}
			}
		}
		
		private bool OnBallTouchedField()
		{
			// True only on the first touch after a reset. Later touches return false, which skips
			// the bounce FX.
			bool firstTime = !_fellInPlayFreezed;
			
			if (firstTime) 
			{
				//for first time that the ball touches the ground or the outfield fence.
				if (Baseball.IsHit) 
				{
					FellInPlay = true;
					_fellInPlayTime = _nextBounceTime;
				}
				
				//from now on, dont bother.
				_fellInPlayFreezed = true;	
			}
			
			//DispatchBallFellInPlay or DispatchFoulBall. 
			//We dont want to dispatch the events if the ball has been caught or isn't a hit, or the game is already over.
			if (Baseball.IsHit && !_model.IsBallDead)
			{
				if (Baseball.FoulTrigger == eFoulTrigger.TouchGroundFenceOrOutOfPlay)
				{
					// With this trigger, every touch by a live hit ball dispatches a foul, not
					// only the first one.
					_model.DispatchFoulBall();
				}
				else if (firstTime)
				{
					_model.DispatchBallFellInPlay();
				}
			}
			
			return firstTime;
		}
		
		private void BaseLineCrossingCheck(float previousTime, float currentTime)
		{
			//Do the check if the ball is in trajectory.
			if(Baseball.IsHit && !_model.IsBallDead && !Baseball.IsCaught)
			{
				//Only check for crossing baselines
				if(Baseball.FoulTrigger == eFoulTrigger.CrossFirstBaseLine 
				|| Baseball.FoulTrigger == eFoulTrigger.CrossThirdBaseLine)
				{
					//We don't have to worry about the bounces/trajectory switching because at present we don't worry about the topspin at all.
					if(Baseball.FoulIntersectionTime > previousTime
					&& Baseball.FoulIntersectionTime <= currentTime
					&& Baseball.Trajectory.FirstBounceTime <= currentTime)
					{
						_model.DispatchFoulBall();
					}
				}
			}
		}
		
		private bool IsBallInsideField(float time) 
		{
			return time < Baseball.Trajectory.OutsideTime;
		}
		
		private Baseball Baseball	
		{
			get { return _model.Baseball; }
		}

	}
}
