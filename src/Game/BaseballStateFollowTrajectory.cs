/*
 * Moves a ball along its current trajectory on each update by sampling the trajectory at the
 * simulation's play time, clamped so the ball never samples before the trajectory starts. On entry
 * it resets the spinner and, for a hit ball, asks the infield fly detector whether the rule can
 * apply, storing Maybe or No. Each Execute evaluates transitions first, then sets the position,
 * runs bounce detection over the interval since the previous sample, rechecks the infield fly call
 * and advances the spinner.
 */
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Baseball State
	/// Ball is following Trajectory.
	/// Processes trajectory position calculation and updates scene object accordingly
	/// </summary>
	[RequireComponent( typeof( BaseballStateMachine ) )]
	public class BaseballStateFollowTrajectory : State
	{
		private Baseball _baseball;
		/// <summary>
		/// Time sampled on the previous Execute, paired with the new time so bounce detection
		/// covers only the interval just travelled.
		/// </summary>
		private float _previousTime;

		public void Awake()
		{
			_baseball = ( GetSM() as BaseballStateMachine ).Baseball;
		}

		public override bool In()
		{
			bool retValue = base.In();

			_baseball.BallSpinner.Reset();

			if ( _baseball.IsHit )
			{
				bool infieldFlyRuleApplies = _infieldFlyDetector.InfieldFlyRuleApplies( ManagerSingleton<BallGameModel>.Instance );
				_infieldFlyCall = infieldFlyRuleApplies ? InfieldFlyDetector.eInfieldFlyCall.Maybe : InfieldFlyDetector.eInfieldFlyCall.No;
			}

			if ( _baseball.Trajectory != null )
			{
				// Starting from the trajectory's start time keeps the first bounce interval from
				// reaching back before launch.
				_previousTime = _baseball.Trajectory.StartTime;
			}

			return retValue;
		}

		public override bool Execute()
		{
			bool retValue = base.Execute();

			// A fired transition returns at once, so this state does not move the ball after
			// leaving.
			if ( GetSM().ExecuteTransitions() )
			{
				return true;
			}

			// Example: play time 1.2 and start time 1.5 give 1.5, so the ball holds at the launch
			// point until the trajectory begins.
			float newTime = Mathf.Max ( ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime, _baseball.Trajectory.StartTime);
			// Clamped the same way so the interval handed to the bounce detector never begins
			// before the trajectory.
			_previousTime = Mathf.Max( _previousTime, _baseball.Trajectory.StartTime );

			_baseball.SetPosition( _baseball.Trajectory.GetPosition( newTime ) );
			_baseball.BounceDetector.Execute( _previousTime, newTime );

			InfieldFlyRuleCheck();

			_baseball.BallSpinner.Execute( newTime );
			// Stored last so the next interval begins where this one ended.
			_previousTime = newTime;

			return retValue;
		}

		private void InfieldFlyRuleCheck()
		{
			// Once the call turns Yes or No this condition fails, so the rule is dispatched at
			// most once until In resets the call.
			if ( _baseball.IsHit && 
				ManagerSingleton<BallGameModel>.Instance.IsBallDead == false && 
				ManagerSingleton<BallGameModel>.Instance.IsFoulTipOrPossibleFoulTip == false && 
				_infieldFlyCall == InfieldFlyDetector.eInfieldFlyCall.Maybe )
			{
				_infieldFlyCall = _infieldFlyDetector.CheckInfieldFlyCall( ManagerSingleton<BallGameModel>.Instance, ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime );
				if ( _infieldFlyCall == InfieldFlyDetector.eInfieldFlyCall.Yes )
				{
					ManagerSingleton<BallGameModel>.Instance.DispatchInfieldFlyRule();
				}
			}
		}

		[SerializeField]
		private InfieldFlyDetector _infieldFlyDetector;
		private bool	_infieldFlyRuleApplies;
		private InfieldFlyDetector.eInfieldFlyCall	_infieldFlyCall;
	}
}
