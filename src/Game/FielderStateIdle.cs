/*
 * Keeps an idle fielder still and varies its idle pose through a blend value on the fielder. In
 * picks an initial blend from position and situation, and Execute reapplies it until the animator
 * reports it. After a randomised delay, Execute lerps toward a target blend over _timeToBlend
 * seconds. An extreme foul makes the fielder watch the ball and schedules a blend between 2 and 3.
 * While a hit ball is live, a fielder without it turns to face it.
 */
using GameFramework;

using System;
using UnityEngine;

namespace Game
{
	public class FielderStateIdle : FielderState
	{
		private readonly float _firstShortStopIdleBlendValue;
		private readonly float _secondShortStopIdleBlendValue = 0.8f;
		private readonly float _timeToBlend = 2f;

		private float _timeToUpdateIdleAnim;
		private float _currentTimeToUpdateIdleAnim;

		private bool _startBlendingIdle;
		private bool _initialIdleBlendFactorSet;
		private float _currentInterpolationTime;
		private float _idleBlendFactorToReach;

		private float _initialIdleBlendFactor;
		private float _currentIdleBlendValue;

		private bool _hasUpdatedIdleForExtremeFoul;
		private bool _extremeFoulIdle;

	    public override bool In()
	    {
	        base.In();

			_fielder.MovementManager.Stop();
			_fielder.MovingSpeed = 0;
			_fielder.SetRunningAnimationSpeed( 0 );

	        // By default no blend change is scheduled. Only a fielder holding the ball, or any
	        // fielder after a hit, gets a timer, and not during an extreme foul, which Execute
	        // schedules itself.
	        _timeToUpdateIdleAnim = float.MaxValue;

			_extremeFoulIdle = ManagerSingleton<BallGameModel>.Instance.IsExtremeFoul;
			// Starting true on an extreme foul stops Execute from rescheduling. It is false only
			// when the foul begins after entry.
			_hasUpdatedIdleForExtremeFoul = ManagerSingleton<BallGameModel>.Instance.IsExtremeFoul;

	        if(_fielder.HasBall || ManagerSingleton<BallGameModel>.Instance.WasBallHit)
	        {
				if( !_extremeFoulIdle )
				{
					_timeToUpdateIdleAnim = _fielder.FielderConstants.IdleAnimationUpdateTime + UnityEngine.Random.Range( 0f, _fielder.FielderConstants.IdleAnimationUpdateTimeRandMax );
				}
	        }

			if( !_extremeFoulIdle )
			{
				_startBlendingIdle = false;
				_idleBlendFactorToReach = 0;
				_currentTimeToUpdateIdleAnim = 0;
				_currentInterpolationTime = 0;
				_currentIdleBlendValue = 0;
			
				// A fresh initial blend is picked only while the flag is false. That is the case
				// on first entry and after Out saw a hit or an extreme foul; otherwise the
				// previous idle pose is kept.
				if( !_initialIdleBlendFactorSet )
				{
					_initialIdleBlendFactor = GetIdleBlendFactor();
					SetIdleBlendValue( _initialIdleBlendFactor );
				}
			}
			else
			{
				_initialIdleBlendFactorSet = true;
			}
			
	        return false;
	    }

	    public override bool Execute()
	    {
	        bool executeDone = base.Execute();

			// An extreme foul that starts while idling is detected here, then scheduled exactly
			// once by the block below.
			if( !_extremeFoulIdle && ManagerSingleton<BallGameModel>.Instance.IsExtremeFoul )
			{
				_extremeFoulIdle = true;
				_hasUpdatedIdleForExtremeFoul = false;
			}

			if( _extremeFoulIdle && !_hasUpdatedIdleForExtremeFoul )
			{
				_hasUpdatedIdleForExtremeFoul = true;
				_timeToUpdateIdleAnim = UnityEngine.Random.Range( 0f, _fielder.FielderConstants.IdleAnimationUpdateTimeRandMax );
				_currentTimeToUpdateIdleAnim = 0f;
				_fielder.IsLookingAtBall = true;
			}

			if( !_initialIdleBlendFactorSet )
			{
				float currentIdleBlendValue = _fielder.GetCurrentIdleBlendValue();

				if( _initialIdleBlendFactor == currentIdleBlendValue )
				{
					_initialIdleBlendFactorSet = true;
				}
				else if( _initialIdleBlendFactor != currentIdleBlendValue )
				{
					// if there is a transition, the blend might overide our value, so we assign it till it match
					SetIdleBlendValue( _initialIdleBlendFactor );
					
					if( currentIdleBlendValue == _initialIdleBlendFactor )
					{
						_initialIdleBlendFactorSet = true;
					}
				}
			}

			_currentTimeToUpdateIdleAnim += UnityEngine.Time.deltaTime;
			
			// When the delay elapses a target is drawn. A target of 0 cancels the blend, and
			// because the timer was just reset, the fielder waits another full delay.
			if (!_startBlendingIdle && _currentTimeToUpdateIdleAnim >= _timeToUpdateIdleAnim)
			{
				_currentTimeToUpdateIdleAnim = 0;
				_currentInterpolationTime = 0;
				_startBlendingIdle = true;
				_idleBlendFactorToReach = GetTargetIdleBlendFactor();

				// Special case, if the randomized value goes back to 0, just wait for another sequence
				if( _idleBlendFactorToReach == 0 )
				{
					_startBlendingIdle = false;
				}
			}

			// Interpolation factor
			if( _startBlendingIdle )
			{
				float blendValue = 0f;
				_currentInterpolationTime += UnityEngine.Time.deltaTime;

				if( _currentInterpolationTime >= _timeToBlend )
	            {
	                _startBlendingIdle = false;
	                // Finishing a blend unschedules further changes, so only an extreme foul can
	                // start another one in this entry.
	                _timeToUpdateIdleAnim = Mathf.Infinity;
	                blendValue = _idleBlendFactorToReach;
	            }
				else
				{
					// SetIdleBlendValue updates _currentIdleBlendValue every tick, so each step
					// lerps from the latest value rather than the start. From 0 toward 1, the
					// value is 0.25 at 0.5 s, and at 1.0 s Lerp(0.25, 1, 0.5) gives 0.625.
					blendValue = UnityEngine.Mathf.Lerp( _currentIdleBlendValue, _idleBlendFactorToReach, UnityEngine.Mathf.Clamp01( _currentInterpolationTime / _timeToBlend ) );
				}

				SetIdleBlendValue( blendValue );
			}

			// FaceTarget
			if(ManagerSingleton<BallGameModel>.Instance.State == eBallGameState.Play
				&& ManagerSingleton<BallGameModel>.Instance.Baseball != null
				&& ManagerSingleton<BallGameModel>.Instance.WasBallHit
				&& !_fielder.HasBall
				&& !_extremeFoulIdle )
			{
				_fielder.FaceTarget( ManagerSingleton<BallGameModel>.Instance.Baseball );
			}

	        if (GetSM().ExecuteTransitions(UtilsHelper.GetBitMask<FielderStateFlags>(FielderStateFlags.Locomotion, FielderStateFlags.Idle,
	                FielderStateFlags.CatchBall, FielderStateFlags.Tag, FielderStateFlags.CatchBallDiving)))
	            return true;

	        return executeDone;
	    }

	    public override void Out()
	    {
			base.Out();

			// Decides for the next entry: after a hit or an extreme foul the flag is cleared, so
			// In picks a new initial blend.
			_initialIdleBlendFactorSet = !ManagerSingleton<BallGameModel>.Instance.WasBallHit && !_extremeFoulIdle;
		}

		#region Functions
		/// <summary>
		/// Target blend: 2–3 on an extreme foul, 1 with the ball, 0 for infielders, 2–3 for others
		/// with no action, otherwise 0. A 0 makes Execute skip blending.
		/// </summary>
		private float GetTargetIdleBlendFactor()
			{ 
			// If extremefoul
			if( _extremeFoulIdle )
			{
				return _idleBlendFactorToReach = UnityEngine.Random.Range( 2f, 3f );
			}

			// if has the ball
			if( _fielder.HasBall )
			{
				return _idleBlendFactorToReach = 1f;
	        }

			// if is an infielder
	        if (_fielder.IsInfielder())
	        {
				return 0f;
	        }

			// if the action is none, then this is the one 
			if( _fielder.CurrentAction == null )
			{
				return _idleBlendFactorToReach = UnityEngine.Random.Range( 2f, 3f );
			}

			// In any other case
			return 0f;
		}
			
		/// <summary>
		/// Initial blend: 0 with the ball or after a hit unless an extreme foul, 1.5–2 for
		/// outfielders, one of two stored values for second base or shortstop, otherwise 0–1.
		/// </summary>
		private float GetIdleBlendFactor()
		{
			// if has the ball, don't blend
			if( _fielder.HasBall || ManagerSingleton<BallGameModel>.Instance.WasBallHit )
			{
				if( !_extremeFoulIdle )
				{
					return 0;
				}
			}

			if (_fielder.IsOutfielder())
	        {
	            return UnityEngine.Random.Range(1.5f, 2f);
	        }
			
			if( _fielder.DefensivePosition == eDefensePosition.ke_SecondBase )
			{
				// The integer overload of Random.Range excludes its maximum, so this is an even
				// pick between 0 and 1.
				return UnityEngine.Random.Range( 0, 2 ) == 0 ? _firstShortStopIdleBlendValue : _secondShortStopIdleBlendValue;
			}

			if( _fielder.DefensivePosition == eDefensePosition.ke_Shortstop )
			{
				// The shortstop takes the second value when the second baseman's current blend is
				// below 0.5, and the first value otherwise.
				bool isSecondBasemanStanding = ManagerSingleton<BallGameModel>.Instance.FielderCollection.Get( eDefensePosition.ke_SecondBase ).GetCurrentIdleBlendValue() < 0.5f;
	            return isSecondBasemanStanding ? _secondShortStopIdleBlendValue : _firstShortStopIdleBlendValue;
			}

			return UnityEngine.Random.Range( 0f, 1f );
		}

		public void SetIdleBlendValue( float blendValue )
		{
			_fielder.SetIdleBlendValue( blendValue, true );
			_currentIdleBlendValue = blendValue;
		}
		#endregion
	}
}
