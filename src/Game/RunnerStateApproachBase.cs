/*
 * Drives a runner's final approach to a base. In picks an urgency, slide type and target-base
 * animator parameters, then hands movement to root motion. Execute waits until exit is allowed and
 * then checks the Idle, Run and ReturnToDugout transitions. While running it nudges the runner
 * toward the action target by any pending approach-distance blend, and it switches to idle once
 * the animator heads back into a running state. Out undoes the flags, root motion and event
 * subscription that In set up.
 */
using UnityEngine;

namespace Game
{
    public class RunnerStateApproachBase:RunnerState
    {
        private float _highUrgencyDist;
        private float _medUrgencyDist;
        private bool _canExit;
        private float _blendTime;
        private float _blendTotal;
        /// <summary>
        /// The time in seconds over which a pending ApproachDistanceBlend is spread.
        /// </summary>
        private readonly float TotalBlendTime = 0.5f;

        protected override void Awake()
        {
            base.Awake();
        }                     

        public override bool In()
        {
            // This subscription is paired with the unsubscribe in Out, so base-touch animation
            // events are handled only while this state is active.
            Runner.AnimationEventDispatcher.OnTouchBaseAnimEvent += OnTouchBase;

            Runner.SetIdleBlendValue(2.0f);            
            _blendTotal = 0f;
            _blendTime = 0;
            _canExit = false;
            Runner.StateApproachBaseStatus.CurrentStateStatus = eStateStatus.Entering;

            Runner.SetRunningAnimationSpeed(Runner.MaxMovingSpeed);

            // The out parameters fill the urgency distance fields, and the urgency value then
            // selects which approach animations are used.
            Runner.eApproachUrgency urgency = Runner.GetApproachBaseUrgency(out _highUrgencyDist, out _medUrgencyDist);
            eThrowLocation targetBaseLocation = Runner.TargetBaseLocation;
            Runner.Mecanim.SetInt(OffAnimHelper.BaseUrgencyHash, (int)urgency);
            Runner.Mecanim.SetInt(OffAnimHelper.BaseIntHash, (int)targetBaseLocation + 1); //+1 to offset ke_None;
            bool returnToBase = Runner.CurrentBase == Runner.TargetBase;
            Runner.Mecanim.SetBool(OffAnimHelper.ReturnToBaseHash, returnToBase);


            //Support Path - replays medium urgency with different animations per angle
            if (urgency == Runner.eApproachUrgency.Medium)
            {
                Runner.SetRandomAnimParam("StretchStepForBase");
            }

            else if (urgency == Runner.eApproachUrgency.High)
            {
                
                if (returnToBase || targetBaseLocation != eThrowLocation.ke_None)
                {
                    // A random value of 0.5 or less picks slide type 0 and calls
                    // ApproachBaseSetTransforms(true). A higher value picks type 1 and passes
                    // false. Forcing f to 0 when the forced base type matches the next base always
                    // gives type 0.
                    float f = Random.value;

                    if (Runner.ForcedBaseType == Runner.NextBase.BaseType)
                    {
                        f = 0;
                    }

                    Runner.Mecanim.SetInt(OffAnimHelper.SlideTypeHash, f <= 0.5f ? 0 : 1);

                    Runner.StatusFlags.SetFlag((uint)Runner.eStatusFlags.InSlidingCorrection);
                    Runner.ApproachBaseSetTransforms(f <= 0.5f ? true : false);
                }                
            }
          
            Runner.PlayAnim(OffAnimHelper.AnimType.ApproachBase);
            // Root motion moves the runner for as long as the approach animation plays. Out
            // switches it off again.
            Runner.Mecanim.applyRootMotion = true;


            return true;
        }

        public override bool Execute()
        {
            Runner.StateApproachBaseStatus.CurrentStateStatus = eStateStatus.Running;

            // Exit is allowed when the overrun continues to the right, when continuing is allowed,
            // when there is no current action, or when the current action is not an approach. Once
            // _canExit is set it stays set until the next In.
            if (Runner.OverrunContinueState == Runner.eOverrunContinueState.Right ||
                Runner.CanContinueDuringApproach() ||
                (Runner.CurrentAction == null ||
                (Runner.CurrentAction != null && !(Runner.CurrentAction.ActionType == eActionType.ApproachBase))))
            {
                //Not allowed to exit the state until the animation has ended if you're sliding back to base after returning to the dugout.
                if (Runner.ReturnToDugout == false || Runner.IsSliding == false)
                {
                    _canExit = true;
                }                               
            }

            //Check transitions
            if (_canExit && GetSM().ExecuteTransitions( (uint)(RunnerStateMachine.eTransitions.Idle  | 
                                                               RunnerStateMachine.eTransitions.Run   |
                                                               RunnerStateMachine.eTransitions.ReturnToDugout)))
                return true;


            //Interpolate to blend distance (when base is moved this adjusts the position provided it's not too far)
            if (Runner.ApproachDistanceBlend > 0)
            {
                // The blend is spread evenly over TotalBlendTime. With a blend of 1.0 and a
                // deltaTime of 0.1, each frame moves 0.2. On the fifth frame the timer reaches
                // 0.5, the leftover (1.0 minus the running total) is added so the full distance is
                // covered, and the blend is zeroed.
                _blendTime += Time.deltaTime;

                float delta = Runner.ApproachDistanceBlend * Time.deltaTime / TotalBlendTime;
                _blendTotal += delta;

                if (_blendTime >= TotalBlendTime)
                {
                    _blendTime = TotalBlendTime;
                    delta += Runner.ApproachDistanceBlend - _blendTotal;
                    Runner.ApproachDistanceBlend = 0f;
                }

                Runner.MoveToward(Runner.ActionTarget3(), delta);
            }


            //are we transitioning back into running?
            if (Runner.Mecanim.GetNextAnimatorStateInfo(0).tagHash == CommonAnimHelper.RunningStateTagHash)
            {
                Runner.StatusFlags.ClearFlag((uint)Runner.eStatusFlags.InSlidingCorrection);
                Runner.StateApproachBaseStatus.CurrentAnimationStatus = eAnimationStatus.Finished;
                if (GetSM().ChangeState(typeof(RunnerStateIdle)))
                    return true;
            }                 
            

            return base.Execute();
        }

        public override void Out()
        {
            Runner.StateApproachBaseStatus.CurrentStateStatus = eStateStatus.Exiting;            
            Runner.Mecanim.applyRootMotion = false;
            _canExit = true;
            _blendTime = 0;
            Runner.StatusFlags.ClearFlag((uint)Runner.eStatusFlags.InSlidingCorrection);
            Runner.AnimationEventDispatcher.OnTouchBaseAnimEvent -= OnTouchBase;            

            // A veering runner is cut straight to locomotion with a zero-length crossfade, and the
            // approach trigger is reset so it does not fire again later.
            if (Runner.IsVeering)
            {
                Runner.Mecanim.Crossfade(OffAnimHelper.LocomotionStateHash, 0, 0);
                Runner.Mecanim.ResetTrigger(OffAnimHelper.IsApproachBaseHash);
            }                    
        }

        private void OnTouchBase( AnimationEvent animEvent )
        {
            Runner.DispatchBaseTouched(Runner.TargetBase, false);
        }
    }
}
