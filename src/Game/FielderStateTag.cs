/*
 * Plays a fielder's tag on the runner in the fielder's TagInfo. In sets the tag height and running
 * speed on the animator, faces the tag position and picks the normal or interrupt variant of the
 * absorb or regular tag. Execute moves running and absorb tags toward the target until the tag
 * time, then calls the target's out attempt, resets the tag and jogs out. Once the tag is done it
 * leaves for locomotion or idle.
 */
using GameFramework;

using UnityEngine;

namespace Game
{
	public class FielderStateTag : FielderState
	{
		#region SerializeField
		[SerializeField]
		private bool _pauseOnOutAttempt;
		#endregion

	    #region Private Attributes
	    private TagInfo _tagInfo;
	    private bool _tagDone;
		/// <summary>
		/// Animator running speed read in In. A value of 2 selects the faster approach speed; other
		/// values select jogging.
		/// </summary>
		private int _iRunningSpeed;

	    private readonly float RunningTagMovingSpeed = 5f;
	    private readonly float JoggingTagMovingSpeed = 3f;
	    #endregion

	    public override bool In()
	    {
	        base.In();

	        _tagInfo = _fielder.Tag;
	        _tagDone = false;

	        SetParams( _tagInfo.Height );
			_fielder.FaceDirection_XZ( (_tagInfo.TagPosition - _fielder.GetXZPosition()).ToVector3XZ() );
			_iRunningSpeed = _fielder.GetiRunningSpeed();

			// The running animState got a delay before starting so if we do a "tag" transition, don't play the "interrupt" animation
			AnimatorStateInfo stateInfo = _fielder.Mecanim.GetCurrentAnimatorStateInfo(0);
			// Counts as interrupting when standing still but already blending into loaded
			// locomotion, or when moving but not yet in that state.
			bool isInterruptAnim = (_iRunningSpeed == 0 && _fielder.Mecanim.GetNextAnimatorStateInfo(0).nameHash == DefAnimHelper.LoadedLocomotionStateHash) || (_iRunningSpeed > 0 && stateInfo.nameHash != DefAnimHelper.LoadedLocomotionStateHash);

	        // This can avoid the Bug that was happening when tagging opponent while he was receiving the ball
	        if (!isInterruptAnim && stateInfo.tagHash == DefAnimHelper.CatchRootMotionHash)
	        {
	            // We analyze the transition to see if, we are transitionning to locomotion or not
	            var transitionList = ManagerSingleton<PlayerFactory>.Instance.DefAnimControllerCache.GetState(stateInfo.nameHash).Transitions;
	            float currentTime = stateInfo.normalizedTime;
	            for (int i = 0; i < transitionList.Count; ++i)
	            {
	                ControllerTreeCache.TransitionCache transition = transitionList[i];
	                // Any transition with an exit time, where -1 marks none, that the catch
	                // animation's normalized time has passed counts as interrupting.
	                if (transition.ExitTime != -1 && currentTime > transition.ExitTime)
	                {
	                    isInterruptAnim = true;
	                }
	            }
	        }

			if( _tagInfo.Type == eTagType.Absorb )
			{
				if( isInterruptAnim )
				{
					_fielder.PlayAnim( DefAnimHelper.AnimType.TagAbsorbInterrupt );
				}
				else
				{
					_fielder.PlayAnim( DefAnimHelper.AnimType.TagAbsorb );
				}
			}
			else
			{
				if( isInterruptAnim )
				{
					_fielder.PlayAnim( DefAnimHelper.AnimType.TagInterrupt );
				}
				else
				{
					_fielder.PlayAnim( DefAnimHelper.AnimType.Tag );
				}
			}

	        bool executeDone = true;

	        return executeDone;
	    }
		
		public override bool Execute()
	    {
	        bool executeDone = base.Execute();

	        float currentTime = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;

	        if (!_tagDone)
	        {
	            DebugTools.DrawCircle(_fielder.GetXZPosition().ToVector3XZ().WithY(1.0f), TagCalculator.GetTagRadius(_fielder, _tagInfo.Target, eTagType.None), 30, Color.red);

	            if(_tagInfo.Type == eTagType.Running || _tagInfo.Type == eTagType.Absorb)
	            {
	                float runSpeed = (_iRunningSpeed == 2) ? RunningTagMovingSpeed : JoggingTagMovingSpeed;
	                Vector3 forward = _tagInfo.Target.GetPosition() - _fielder.GetPosition();
	                // Movement scales with the full distance to the target, so each frame closes a
	                // fixed fraction of the gap. At 2 m, speed 3 and 1/60 s, the fielder moves 0.1
	                // m.
	                Vector3 tagMovement = forward * runSpeed * Time.deltaTime;

	                _fielder.MoveToward( _fielder.GetPosition() + tagMovement, tagMovement.magnitude );
	                _fielder.FaceDirection_XZ(forward);
	            }

	            // The tag resolves by comparing play time with TagInfo.Time, not on an animation
	            // event.
	            if (currentTime >= _tagInfo.Time)
	            {
	                _tagInfo.Target.OnOutAttempt(eBaseType.ke_None, eOutType.TagOut);
	                
	                _fielder.ResetTag();

	                _tagDone = true;

	                _fielder.Mecanim.applyRootMotion = true;
	                _fielder.MovingSpeed = JoggingTagMovingSpeed;
	                _fielder.SetRunningAnimationSpeedDirect(0.4f);
	            }
	        }
	        else
	        {
	            // If the animator is heading into a running-tagged state, the fielder is set idle
	            // instead of trying transitions.
	            if (_fielder.Mecanim.GetNextAnimatorStateInfo(0).tagHash == CommonAnimHelper.RunningStateTagHash)
	            {
	                _fielder.SetIdle();
	            }
	            else if (GetSM().ExecuteTransitions(UtilsHelper.GetBitMask<FielderStateFlags>(FielderStateFlags.Locomotion, FielderStateFlags.Idle)))
	                return true;
	                
	        }
	        return executeDone;
	    }
		
		public override void Out()
	    {
	        _fielder.Mecanim.applyRootMotion = false;
			_fielder.MovingSpeed = 0;
		}

	    #region Methods
	    public void SetParams( eTagHeight height )
	    {
	        _fielder.Mecanim.SetInt( DefAnimHelper.TagHeightHash, (int)height );

	        // The fielder's move speed, cast to int for the animator's running speed parameter.
	        int runningSpeed = (int)_fielder.MoveSpeedToAnimRunSpeed();

	        _fielder.Mecanim.SetInt( CommonAnimHelper.iRunningSpeedHash, runningSpeed );
	    }
	    #endregion
	}
}
