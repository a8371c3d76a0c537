/*
 * Places a runner at a base and plays lead-off animations while looking at the ball. _onBase keeps
 * its value between entries. The first entry at a base starts the at-base idle and schedules the
 * lead-off after a random 0 to 1 second delay. Re-entering at the same base puts the runner
 * straight out at the lead-off distance, with root motion held off until the animator reaches the
 * lead-off idle. Execute waits for the Run or ReturnToDugout transition, gates root motion by
 * animation tag, and marks the lead-off complete once the lead-off idle plays.
 */
using UnityEngine;
using System.Linq;
using GameFramework;

namespace Game
{
    public class RunnerStateLeadOff : RunnerState
    {
        [SerializeField]
        private float _leadOffDist = 3.48f;

        /// <summary>
        /// Compared on each In to tell a first arrival at a base from a re-entry at the same base.
        /// </summary>
        private eBaseType _onBase = eBaseType.ke_None;
        private float _leadoffAnimCountdown = 0;
        private bool _forceRootMotionOffUntilInLeadoffIdle;

        public override bool In()
        {
            Runner.SetRunningAnimationSpeed(0f);

            Runner.StatusFlags.SetFlag((uint)Runner.eStatusFlags.LookingAtBall);
            Runner.IsLookingAtBall = true;

            bool atNewBase = _onBase != Runner.CurrentBase.BaseType;
            _onBase = Runner.CurrentBase.BaseType;

            Vector3 baseStart = Runner.CurrentBase.GetCenterOfBase();
            Vector3 leadDirection = Runner.NextBase.GetCenterOfBase() - baseStart;
            Vector3 leadStart = baseStart;

            if (atNewBase)
            {
                _leadoffAnimCountdown = Random.Range(0.0f, 1.0f);
                Runner.PlayAnim(OffAnimHelper.AnimType.AtBaseIdleState);
            }
            else
            {
                Runner.SetLeadoffParams(1, 0);
                // A countdown of -1 never passes the 0.001 threshold in Execute, so the delayed
                // SetLeadoffParams call is skipped on this path.
                _leadoffAnimCountdown = -1.0f;
                leadStart += (leadDirection.normalized * _leadOffDist);
                Runner.PlayAnim(OffAnimHelper.AnimType.LeadoffIdleState);
                _forceRootMotionOffUntilInLeadoffIdle = true;
                Runner.Mecanim.applyRootMotion = false;
            }

            Runner.SetPosition(leadStart);

            // First throws if Bases has no base of the previous type, so every base the runner
            // leads off from must have a predecessor in that list.
            Base previousBase = Runner.Bases.First(x => x.BaseType == Runner.CurrentBase.BaseType.PreviousBase());
            Vector3 direction = previousBase.GetPosition() - baseStart;
            Runner.FaceDirection(direction);

            return true;
        }

        public override bool Execute()
        {
            if (GetSM().ExecuteTransitions((uint)(RunnerStateMachine.eTransitions.Run | RunnerStateMachine.eTransitions.ReturnToDugout)))
            {
                return true;
            }

            // Root motion is computed before the force flag is updated, so it stays off on the
            // frame the lead-off idle is reached and can turn on from the next frame.
            Runner.Mecanim.applyRootMotion = !_forceRootMotionOffUntilInLeadoffIdle && Runner.IsAnimPlaying(OffAnimHelper.LeadoffRootMotionTagHash);
            if (_forceRootMotionOffUntilInLeadoffIdle)
            {
                _forceRootMotionOffUntilInLeadoffIdle = (Runner.Mecanim.GetCurrentAnimatorStateInfo(0).nameHash != OffAnimHelper.LeadoffIdleStateHash);
            }

            if (Runner.Mecanim.GetCurrentAnimatorStateInfo(0).nameHash == OffAnimHelper.LeadoffIdleStateHash)
            {
                Runner.IsLeadoffComplete = true;
            }


            // The countdown uses Unity frame time. When it drops to 0.001 or below, the lead-off
            // animation parameters are set once.
            if (_leadoffAnimCountdown > 0.001f)
            {
                _leadoffAnimCountdown -= Time.deltaTime;

                if (_leadoffAnimCountdown <= 0.001f)
                {
                    Runner.SetLeadoffParams(1, 0);
                }
            }

            return base.Execute();
        }

        public override void Out()
        {
            Runner.Mecanim.applyRootMotion = false;
            Runner.IsLookingAtBall = false;
        }
    }
}
