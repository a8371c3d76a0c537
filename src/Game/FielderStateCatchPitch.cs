/*
 * Holds the catcher in the crouch facing the pitcher while a pitch is awaited. During a steal
 * attempt whose at-bat did not end in a walk or hit-by-pitch, holding the ball or a hit ball
 * triggers the get-up animation. Idle, tag and locomotion transitions are tried every tick.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
	public class FielderStateCatchPitch : FielderState
	{
	    public override bool In()
	    {
	        base.In();

	        _fielder.SetRunningAnimationSpeed(0);
	        _fielder.PlayAnim(DefAnimHelper.AnimType.CatcherIdleState);
	        // Faces along the horizontal vector from the catcher to the pitcher.
	        _fielder.FaceDirection_XZ(ManagerSingleton<BallGameModel>.Instance.GetFielder(eDefensePosition.ke_Pitcher).GetPosition() - _fielder.GetPosition());

	        return true;
	    }

	    public override bool Execute()
	    {
	        bool executeDone = base.Execute();

	        if(ManagerSingleton<BallGameModel>.Instance.StealAttemptOngoing && ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.Result != AtBat.AtBatResult.Walk && ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.Result != AtBat.AtBatResult.HitByPitch)
	        {
	            if (_fielder.HasBall || ManagerSingleton<BallGameModel>.Instance.WasBallHit)
	            {
	                _fielder.PlayAnim(DefAnimHelper.AnimType.CatcherGetUp);
	                if (_fielder.HasBall)
	                {
	                    _fielder.Mecanim.SetBool(DefAnimHelper.bHasBallHash, true);
	                }

	                // Marks the catch status Exiting and Finished, the same end values
	                // FielderStateCatchBall uses, so anything reading StateCatchBallStatus sees
	                // the catch as over.
	                _fielder.StateCatchBallStatus.CurrentStateStatus = eStateStatus.Exiting;
	                _fielder.StateCatchBallStatus.CurrentAnimationStatus = eAnimationStatus.Finished;
	            }
	        }

	        if (GetSM().ExecuteTransitions(UtilsHelper.GetBitMask<FielderStateFlags>(FielderStateFlags.Idle, FielderStateFlags.Tag, FielderStateFlags.Locomotion)))
	            return true;

	        return executeDone;
	    }

	    public override void Out()
	    {
	        if (_fielder.HasBall)
	        {
	            ManagerSingleton<BallGameModel>.Instance.Baseball.AttachToOwner(true);
	        }
	    }
	}
}
