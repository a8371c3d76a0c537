/*
 * Runs a pitcher's delivery. In subscribes to animation events and ball hits, faces home plate,
 * plays the pitch animation with root motion and dispatches pitch-started. Out reverses this and
 * lowers stamina. The throw animation event dispatches ball-pitched and sets the time scale. A hit
 * ball outside an extreme foul, or the animator reaching post-pitch idle, moves the pitcher to
 * idle.
 */
using GameFramework;

using UnityEngine;

namespace Game
{
	public class FielderStatePitch : FielderState
	{
	    #region Private Members
	    private bool _isPitching;
	    #endregion

	    #region Reader/Writer Properties
	    public bool IsPitching
	    {
	        get { return _isPitching; }
	    }
	    #endregion

		public override bool In()
	    {
	        base.In();

	        _isPitching = true;

	        _fielder.AnimationEventDispatcher.OnThrowballAnimEvent += OnThrowballAnimEvent;
	        _fielder.AnimationEventDispatcher.OnThrowSwitchHandsAnimEvent += OnThrowSwitchHands;

	        ManagerSingleton<BallGameModel>.Instance.OnBallHit += OnBallHit;
	        Vector3 homePlateFieldingPos = ManagerSingleton<BallGameModel>.Instance.Bases[(int)eBaseType.ke_HomePlate].FieldingPosition;
	        // Faces horizontally toward the home plate fielding position, taken from Bases indexed
	        // by base type.
	        _fielder.FaceDirection_XZ(homePlateFieldingPos - _fielder.GetPosition());
	        _fielder.PlayAnim(DefAnimHelper.AnimType.Pitch);

	        _fielder.Mecanim.applyRootMotion = true;
	        _fielder.PitchStarted = true;

	        ManagerSingleton<BallGameModel>.Instance.DispatchPitchStarted();
	        return true;
	    }
		
		public override bool Execute()
	    {
			bool executeDone = base.Execute();

	        // A transition found here ends the tick before the post-pitch idle check runs.
	        if (GetSM().ExecuteTransitions(UtilsHelper.GetBitMask<FielderStateFlags>(FielderStateFlags.Idle)))
	            return true;
	        // The next animator state carries the post-pitch idle tag once the delivery starts
	        // blending out. During a steal the idle animation is also forced.
	        if (_fielder.Mecanim.GetNextAnimatorStateInfo(0).tagHash == DefAnimHelper.PostPitchIdleTagHash)
	        {
	            if(ManagerSingleton<BallGameModel>.Instance.StealAttemptOngoing)
	            {
	                _fielder.PlayAnim(DefAnimHelper.AnimType.IdleState);
	            }
	            GetSM().ChangeState(typeof(FielderStateIdle));
	        }

			return executeDone;
		}
		
		public override void Out()
	    {
	        _isPitching = false;

	        // Stamina drops on every exit from this state, whether the pitch finished or was cut
	        // short by a hit.
	        _fielder.DecreaseStamina();

			base.Out();

	        _fielder.Mecanim.applyRootMotion = false;
			
			_fielder.AnimationEventDispatcher.OnThrowballAnimEvent -= OnThrowballAnimEvent;
	        _fielder.AnimationEventDispatcher.OnThrowSwitchHandsAnimEvent -= OnThrowSwitchHands;

	        ManagerSingleton<BallGameModel>.Instance.OnBallHit -= OnBallHit;
	    }
		
	    private void OnBallHit( eHitType hitType, CatchInfo catchInfo, eDefensePosition bestCatcher )
		{
	        if (!ManagerSingleton<BallGameModel>.Instance.IsExtremeFoul)
	        {
	            GetSM().ChangeState(typeof(FielderStateIdle));
	            _fielder.PlayAnim(DefAnimHelper.AnimType.IdleState);
	        }
	        else
	        {
	            // On an extreme foul the pitcher stays in this state and only starts watching the
	            // ball.
	            _fielder.IsLookingAtBall = true;
	        }
		}

	    private void OnThrowballAnimEvent( AnimationEvent animEvent )
		{
	        ManagerSingleton<BallGameModel>.Instance.DispatchBallPitched();
	        // The difficulty's TimeScale is applied first, then replaced by SlowPitch when
	        // SlowPitch lies strictly between 0 and 1. TimeScale 1 with SlowPitch 0.6 gives 0.6;
	        // with SlowPitch 1 it stays 1.
	        UnityEngine.Time.timeScale = ManagerSingleton<BallGameModel>.Instance.DifficultyContext.TimeScale;
	        if (ManagerSingleton<BallGameModel>.Instance.DifficultyContext.SlowPitch > 0f && ManagerSingleton<BallGameModel>.Instance.DifficultyContext.SlowPitch < 1f)
	            UnityEngine.Time.timeScale = ManagerSingleton<BallGameModel>.Instance.DifficultyContext.SlowPitch;
	    }
	    #region AnimationEvent
	    private void OnThrowSwitchHands(AnimationEvent animationEvent)
	    {
	        if (!_fielder.HasBall) return;
	        if (!Baseball.IsAttachedToThrowJoint()) Baseball.AttachToOwner(true);
	        else Debug.LogWarning("Ignoring OnThrowSwitchHands because it is already in your hand");
	    }
	    #endregion
	}
}
