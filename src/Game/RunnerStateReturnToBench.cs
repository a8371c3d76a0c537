/*
 * Walks a runner back to its team's dugout. A struck-out batter plays a strikeout clip chosen by
 * dugout side, handedness, swing, outs and whether the half inning is over, driven by root motion.
 * When a running animation begins, root motion stops and the runner is moved toward the dugout at
 * walk speed. A runner put out plays the out animation, and anyone else uses casual locomotion. In
 * both of those cases _casualWalkAnim stays set, so root motion moves them and only the speed and
 * facing are updated. When the runner is within 0.5 units of the dugout on the XZ plane, IsOnBench
 * is set.
 */
using UnityEngine;
using GameFramework;
namespace Game
{
    public class RunnerStateReturnToBench : RunnerState 
    {
        private Vector3 _dugOutPosition;
        private bool _strikeOutAnim = false;     
        private bool _casualWalkAnim = false;
        private float _casualWalkSpeed = 0.4f;
        public override bool In()
        {
            bool returnValue = base.In();

            _strikeOutAnim = false;
            _casualWalkAnim = false;
            // The dugout position is picked by team side.
            _dugOutPosition = ManagerSingleton<BallGameModel>.Instance.Dugouts[Runner.TeamSide];

            if (Runner.IsBatter && ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.Result == AtBat.AtBatResult.StrikeOut)
            {
                int right = 0; // also the default
                Vector3 offsetVector = new Vector3(1, 0, 1);
                // The y value of the cross product decides the side. With the runner at the
                // origin, a is (1,0,1). With the dugout at (10,0,0), y = 1*10 - 1*0 = 10, which is
                // positive, so right becomes 1. A left-handed batter then flips it to 0.
                Vector3 vC = Vector3.Cross(Runner.GetPosition() + offsetVector, _dugOutPosition);                

                if (vC.y > 0)
                {
                    right = 1;
                }

                if (!ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.BattingRightHanded)
                {
                    right = right == 0 ? 1 : 0;
                }

                Runner.Mecanim.SetInt(OffAnimHelper.OutCountHash, ManagerSingleton<BallGameModel>.Instance.Outs);
                Runner.Mecanim.SetInt(OffAnimHelper.DugOutSideHash, right);

                // The clip name is built from parts. A swinging strikeout that ends the half
                // inning, toward dugout side 1, gives
                // "StrikeOut.Batter_SwingingStrikeOut_3rd_Dugout1".
                string baseClipName = "StrikeOut.Batter_";

                if (Runner.IsAnimStatePlaying(OffAnimHelper.SwingStateHash))
                {
                    baseClipName += "Swinging";
                }

                baseClipName                     += "StrikeOut";
                if( ManagerSingleton<BallGameModel>.Instance.IsHalfInningOver() )
                {
                    baseClipName += "_3rd";
                }
                baseClipName                     += "_Dugout" + right.ToString();

                Runner.SetRandomAnimParam( baseClipName );
                Runner.PlayAnim(OffAnimHelper.AnimType.StrikeOut);

                Runner.Mecanim.applyRootMotion = true;
                _strikeOutAnim = true;

                Runner.MovingSpeed = Runner.WalkSpeed;
                Runner.SetRunningAnimationSpeed(Runner.MovingSpeed);
            }
            else if (Runner.ReturnToDugoutReason == Character.eReturnToDugoutReason.Out)
            {
                Runner.PlayAnim(OffAnimHelper.AnimType.RunnerOut);

                // A runner who was moving walks off at a random casual speed between 0.10 and 0.6.
                // A stopped runner gets a speed of zero.
                if (Runner.MovingSpeed != 0.0)
                {
                    _casualWalkSpeed = Runner.GetRandomCasualWalkSpeed(0.10f, 0.6f);
                    Runner.SetRunningAnimationSpeedDirect(_casualWalkSpeed);
                }
                else
                {
                    Runner.SetRunningAnimationSpeedDirect(0.0f);                    
                }

                Runner.Mecanim.applyRootMotion = true;        
                _casualWalkAnim = true;
            }
            else
            {
                //Set into Casual Locomotion State
                if (!Runner.IsAnimStatePlaying(OffAnimHelper.CasualLocoStateHash))
                {
                    Runner.PlayAnim(OffAnimHelper.AnimType.CasualLocomotionState);
                }

                _casualWalkSpeed = Runner.GetRandomCasualWalkSpeed(0.10f, 0.6f);
                Runner.SetRunningAnimationSpeedDirect(_casualWalkSpeed);

                Runner.Mecanim.applyRootMotion = true;
                _casualWalkAnim = true;

                UpdateDirection();
            }

            return returnValue;
        }

        public override bool Execute()
        {
            // The base update runs before the transitions, and its result is returned even when a
            // transition fires.
            bool value = base.Execute();

            if (GetSM().ExecuteTransitions())
            {
                return value;
            }

            if(_strikeOutAnim)
            {
                UpdateStrikeOutAnim();
            }
            else if( _casualWalkAnim)
            {
                UpdateCasualWalkAnim();
            }

            float dist = Vector2.Distance(Vector3Ext.ToVector2XZ(_dugOutPosition), Vector3Ext.ToVector2XZ(Runner.GetPosition()));
           
           
            // Manual movement only happens once neither root-motion mode is active and a
            // running-tagged animation plays. The 0.001 distance guard stops MoveToward from being
            // called once the runner is at the dugout.
            if (!IsRootMotionControlled() && Runner.IsAnimPlaying( OffAnimHelper.RunningStateTagHash))
            {
                UpdateDirection();

                if (Runner.gameObject.activeInHierarchy && dist > 0.001f)
                {
                    Runner.MoveToward(_dugOutPosition, Runner.WalkSpeed * GetSM().DeltaTime);
                }                
            }

            // IsOnBench is set again on every frame within 0.5 units, and it is never cleared in
            // this state.
            if (dist <= 0.5f)
            {
                Runner.IsOnBench = true;
            }                   

            return value;
        }

        public override void Out()
        {
            base.Out();

            Runner.SetRunningAnimationSpeed(0f);
            //Make sure that Locomotion doesn't interfere 
            Runner.Mecanim.applyRootMotion = false;
        }

        private bool IsRootMotionControlled()
        {
            return _strikeOutAnim || _casualWalkAnim;
        }

        private void UpdateCasualWalkAnim()
        {
            //Set into Casual Locomotion State
            if (Runner.IsAnimStatePlaying(OffAnimHelper.CasualLocoStateHash))
            {
                // The speed and facing are refreshed only while the casual locomotion state plays,
                // so the out animation keeps its own motion until it hands over to that state.
                Runner.SetRunningAnimationSpeedDirect(_casualWalkSpeed);
                UpdateDirection();                
            }
        }

        private void UpdateStrikeOutAnim()
        {
            if (Runner.IsAnimPlaying(OffAnimHelper.RunningStateTagHash))
            {
                StopRootMotionControlled();
            }
        }

        /// <summary>
        /// This turns off strikeout root motion so that Execute's manual walk toward the dugout
        /// takes over.
        /// </summary>
        private void StopRootMotionControlled()
        {
            _strikeOutAnim = false;
            Runner.Mecanim.applyRootMotion = false;
            Runner.ClearCurrentAnim();
        }

        private void UpdateDirection()
        {
            Runner.FaceDirection_XZ(_dugOutPosition - Runner.GetPosition());
        }
    }

}
