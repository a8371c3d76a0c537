/*
 * Moves a fielder each tick through the movement manager, plays an entry animation once, and looks
 * at the ball unless a fielder error is still running. Tag, diving-catch and locomotion
 * transitions are tried first, and a throw only once the fielder has stopped. A stopped fielder
 * without the ball faces the baseball; a moving one has its idle blend zeroed.
 */
using GameFramework;

using UnityEngine;

namespace Game
{
	public class FielderStateRun : FielderState
	{
		#region SerializeField
		[SerializeField]
		private float _sharpTurnThreshold = 140;
		#endregion

		#region Private Attributes
		private float _blendStartY;
		private float _blendTime = 0.5f;
		private bool _playIntroAnim = true;
		#endregion

		public override bool In()
	    {
	        base.In();

			// Looking at the ball starts only once the error end time is not later than the
			// current play time; Execute repeats this check each tick.
			if( _fielder.ErrorEndTime <= ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime )
			{
				_fielder.IsLookingAtBall = true;
			}

			_playIntroAnim = true;
			_blendStartY = _fielder.GetPosition().y;

			return false;
		}
		
	    public override bool Execute()
	    {
	        bool executeDone = base.Execute();

			if( _fielder.ErrorEndTime <= ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime )
			{
				_fielder.IsLookingAtBall = true;
			}

	        if (GetSM().ExecuteTransitions(UtilsHelper.GetBitMask<FielderStateFlags>(FielderStateFlags.Tag, FielderStateFlags.CatchBallDiving, FielderStateFlags.Locomotion)))
	            return true;

	        if (!_fielder.IsMoving)
	        {
	            if (GetSM().ExecuteTransitions(UtilsHelper.GetBitMask<FielderStateFlags>(FielderStateFlags.ThrowBall)))
	                return true;
	        }

	        if (_playIntroAnim)
	        {
	            _playIntroAnim = false;
	            // A catcher still settled in the crouch with no animator transition under way gets
	            // up first. Otherwise a fielder without the ball enters locomotion unless it is
	            // already playing.
	            if (_fielder.DefensivePosition == eDefensePosition.ke_Catcher &&
	                _fielder.Mecanim.GetCurrentAnimatorStateInfo(0).nameHash == DefAnimHelper.CatcherIdleStateHash &&
	                _fielder.Mecanim.GetNextAnimatorStateInfo(0).nameHash == 0)
	            {
	                _fielder.PlayAnim(DefAnimHelper.AnimType.CatcherGetUp);
	            }
	            else if (!_fielder.HasBall && !_fielder.IsAnimStatePlaying(DefAnimHelper.LocomotionStateHash))
	            {
					_fielder.PlayAnim(DefAnimHelper.AnimType.LocomotionState);
	            }
	        }

	        _fielder.MovementManager.UpdateMovement( GetSM().DeltaTime );

	        if (!_fielder.IsMoving)
	        {
	            if (!_fielder.HasBall)
	            {
					_fielder.MoveDirection = Vector3.zero;
					_fielder.FaceDirection_XZ( ManagerSingleton<BallGameModel>.Instance.Baseball.GetPosition() - _fielder.GetPosition() );
	            }
	        }
			else
			{
				_fielder.SetIdleBlendValue( 0f, true );
			}

			if( _fielder.BlendYToZero )
			{
				// Lowers the height linearly from the Y recorded in In so it reaches 0 in about
				// _blendTime seconds. From Y 1 with 0.5 s, each 1/60 s frame subtracts about
				// 0.033.
				float blendYValue = _blendStartY * Time.deltaTime / _blendTime;
				float height = _fielder.GetPosition().y - blendYValue;

				if( height <= 0 )
				{
					height = 0;
					_fielder.BlendYToZero = false;
				}

				_fielder.SetPosition( new Vector3( _fielder.GetPosition().x, height, _fielder.GetPosition().z ) );
			}

	        return executeDone;
	    }
		
		public override void Out()
	    {
			_fielder.IsLookingAtBall = false;

	        base.Out();
	    }
	}
}
