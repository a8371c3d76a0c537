/*
 * Drives a fielder through a catch, tracked in the fielder's StateCatchBallStatus. In starts the
 * catch animation and subscribes to animation events and the model's catch-failed event; Out
 * unsubscribes and resets. The state status moves from Entering to Running. The animation status
 * becomes CanTransition when the hands switch for a throw, and Finished when the catch ends.
 * Execute leaves for locomotion, throw, idle or a diving catch once the action is gone, the catch
 * was interrupted or failed, a throw may start, or the animation is done.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
	public class FielderStateCatchBall : FielderState
	{
		[SerializeField]
		private CatchErrorConstants _catchErrorConstants;

		private bool _catchInterrupted;
		private bool _isCatchError;
		private CatchInfo _catchInfo;

		private DefAnimHelper.AnimType catchAnim;
		private Vector3 _runningDir;

		private CatchErrorConstants CatchErrorConstants
		{
			get { return _catchErrorConstants; }
		}

	    public override bool In()
	    {
	        base.In();

	        _catchInfo = _fielder.Catch;
	        // Root motion stays off until the CatchRootMotion animation is actually playing;
	        // Execute turns it on then.
	        _fielder.Mecanim.applyRootMotion = false;

	        _fielder.SetCatch(_catchInfo.CatchHeight, _catchInfo.CatchSide, _catchInfo.CatchType);

	        _catchInfo.CatchStarted = true;

	        // start the host animation
	        if (_fielder.StateCatchBallStatus.CurrentStateStatus == eStateStatus.None)
	        {
	            // Only a status still at None starts the catch animation, so entering while a
	            // catch is already tracked does not restart it.
	            _fielder.StateCatchBallStatus.CurrentStateStatus = eStateStatus.Entering;
	            _fielder.StateCatchBallStatus.CurrentAnimationStatus = eAnimationStatus.Started;

	            _fielder.PlayAnim(DefAnimHelper.AnimType.Catch);
	        }

	        _fielder.AnimationEventDispatcher.OnCatchBallAnimEvent += OnAnimCatchBall;
			_fielder.AnimationEventDispatcher.OnThrowSwitchHandsAnimEvent += OnThrowSwitchHands;

			ManagerSingleton<BallGameModel>.Instance.OnCatchFailed += OnCatchFailed;

	        return true;
	    }

	    public override bool Execute()
	    {
	        // We wait until being inside the catch animation to start the State
	        if (_fielder.StateCatchBallStatus.CurrentStateStatus == eStateStatus.Entering)
	        {
	            _fielder.StateCatchBallStatus.CurrentStateStatus = eStateStatus.Running;
	        }

	        // Before the animation transition, we activate the root motion
	        if(_fielder.IsAnimPlaying(DefAnimHelper.CatchRootMotionHash))
	        {
	            // Root motion drives the catch animation except near the fence, where it stays
	            // off.
	            _fielder.Mecanim.applyRootMotion = !_fielder.IsNearTheFence;
	        }

	        // When the CatchRootMotion animation is played and the "transitionning" CanTransition is true, we wait for the animation to end
	        if (_fielder.StateCatchBallStatus.CurrentAnimationStatus == eAnimationStatus.CanTransition 
	            && _fielder.IsAnimPlaying(DefAnimHelper.CatchRootMotionHash))
	        {
	            // Wait until we start to transition from CatchRootMotion to Running
	            if (_fielder.Mecanim.GetNextAnimatorStateInfo(0).tagHash != DefAnimHelper.CatchRootMotionHash &&
	                _fielder.StateCatchBallStatus.CurrentStateStatus == eStateStatus.Running)
	            {
	                // The next animator state no longer carrying the CatchRootMotion tag means the
	                // blend out has begun. The animation is marked Finished then, but only once
	                // Execute has moved the status to Running.
	                _fielder.StateCatchBallStatus.CurrentAnimationStatus = eAnimationStatus.Finished;
	            }
	        }

	        bool executeDone = base.Execute();

	        // Because && binds tighter than ||, the last clause reads Finished or (tagging and not
	        // blending into the catch). A pending ThrowBall action may leave as soon as
	        // CanTransition is set.
	        if (_fielder.CurrentAction == null || _catchInterrupted || _isCatchError ||
	            (_fielder.StateCatchBallStatus.CurrentAnimationStatus == eAnimationStatus.CanTransition && _fielder.CurrentAction.ActionType == eActionType.ThrowBall) || 
	            (_fielder.StateCatchBallStatus.CurrentAnimationStatus == eAnimationStatus.Finished || _fielder.IsTagging && !IsTransitioningToCatch()))
	        {
	            if (GetSM().ExecuteTransitions(UtilsHelper.GetBitMask<FielderStateFlags>(FielderStateFlags.Locomotion, FielderStateFlags.ThrowBall, FielderStateFlags.Idle, FielderStateFlags.CatchBallDiving)))
	                return true;
	        }

	        return executeDone;
	    }

	    public override void Out()
	    {
	        _fielder.AnimationEventDispatcher.OnCatchBallAnimEvent -= OnAnimCatchBall;
			_fielder.AnimationEventDispatcher.OnThrowSwitchHandsAnimEvent -= OnThrowSwitchHands;

			ManagerSingleton<BallGameModel>.Instance.OnCatchFailed -= OnCatchFailed;

			// Only a running catch is forced to Finished and Exiting. A state left before Execute
			// ever ran keeps its Entering status.
			if (_fielder.StateCatchBallStatus.CurrentStateStatus == eStateStatus.Running)
	        {
	            _fielder.StateCatchBallStatus.CurrentAnimationStatus = eAnimationStatus.Finished;
	            _fielder.StateCatchBallStatus.CurrentStateStatus = eStateStatus.Exiting;
	        }

	        _fielder.IsLookingAtBall = false;
	        _catchInfo = null;
	        _catchInterrupted = false;
	        _isCatchError = false;

	        _fielder.Mecanim.applyRootMotion = false;
	        _fielder.MovementManager.DisableDecel = false;
			_fielder.MovingSpeed = 0f;

	        _fielder.Mecanim.ResetTrigger(DefAnimHelper.IsCatchHash);

	        base.Out();
	    }

	    private bool IsTransitioningToCatch()
	    {
	        // Reads layer 0's next state, so this is true only while a transition into a
	        // CatchRootMotion-tagged state is under way.
	        return _fielder.Mecanim.GetNextAnimatorStateInfo(0).tagHash == DefAnimHelper.CatchRootMotionHash;
	    }

	    private void EndCatch()
	    {
	        // Set first so later OnCatchFailed and OnAnimCatchBall calls ignore this catch, and so
	        // Execute leaves on its next tick.
	        _catchInterrupted = true;

	        if (_fielder.StateCatchBallStatus.CurrentStateStatus == eStateStatus.Running)
	        {
	            _fielder.StateCatchBallStatus.CurrentAnimationStatus = eAnimationStatus.Finished;
	        }
	        
	        if (_fielder.HasBall)
	        {
	            _fielder.Mecanim.SetBool(DefAnimHelper.bHasBallHash, true);
	        }

	        _fielder.ClearCurrentAnim();
	    }

	    public void OnCatchFailed(bool isError, Fielder failedCatcher)
	    {
	        // The failure event is raised for any fielder, so it is matched by defensive position.
	        // A catch already interrupted is not ended twice.
	        if (_fielder.DefensivePosition == failedCatcher.DefensivePosition && !_catchInterrupted)
	        {
	            _isCatchError = true;
	            EndCatch();
	        }
	    }
	    
		private void OnAnimCatchBall( AnimationEvent animationEvent )
	    {
	        if (!_isCatchError && !_catchInterrupted)
	        {
	            // At the animation's catch moment the fielder runs its own error check, skipped
	            // once the catch has failed or been interrupted.
	            _fielder.CheckForErrorsOnBallCaughtByAnim();
	        }
	    }

	    private void OnThrowSwitchHands(AnimationEvent animationEvent)
	    {
	        if (!_fielder.HasBall)
	        {
	            // Without the ball no hand switch can happen, so a running catch is marked
	            // Finished to let Execute leave.
	            Debug.LogWarning(this + " -> AnimationEvent " + animationEvent.stringParameter + " -> not the baseball owner! (error maybe ?)");
	            if (_fielder.StateCatchBallStatus.CurrentStateStatus == eStateStatus.Running)
	            {
	                _fielder.StateCatchBallStatus.CurrentAnimationStatus = eAnimationStatus.Finished;
	            }
	            return;
	        }
	        if (!Baseball.IsAttachedToThrowJoint()) Baseball.AttachToOwner(true);
	        else Debug.LogWarning("Ignoring OnThrowSwitchHands because it is already in your hand");
	        // CanTransition is what lets Execute hand over to a ThrowBall action before the catch
	        // animation ends.
	        if (_fielder.StateCatchBallStatus.CurrentStateStatus == eStateStatus.Running)
	        {
	            // we allow to the fielder to transition between CatchBallState to ThrowBallState
	            _fielder.StateCatchBallStatus.CurrentAnimationStatus = eAnimationStatus.CanTransition;
	        }
	    }
	}
}
