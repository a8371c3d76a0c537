/*
 * Runner state machine. Transitions are bit flags, and CreateTransitions registers which flags
 * each state may check. CheckAndExecuteTransition maps a single flag to its check method, which
 * calls ChangeState when its condition holds. Most checks read Runner fields or the simulation
 * play time, but Run depends on events that Execute drains from the event receiver before the base
 * update. Network observers skip the whole update.
 */
using UnityEngine;
namespace Game
{
	public class RunnerStateMachine : StateMachine
	{
        public enum eTransitions
        {
            Bat = 1 << 0,
            Swing = 1 << 1,
            AvoidPitch = 1 << 2,
            HitByPitch = 1 << 3,
            Run = 1 << 4,
            ApproachBase = 1 << 5,
            Tag = 1 << 6,
            WaitForCatch = 1 << 7,
            Idle = 1 << 8,
            ReturnToDugout = 1 << 9,

            /// <summary>
            /// All is not handled in CheckAndExecuteTransition's switch, so passing it there
            /// returns false.
            /// </summary>
            All = 0xffff
        }

        private Sellaria_EventReceiver _eventReceiver;
        private Runner             _runner;

        public RunnerStateMachine()
		{

		}

        public Runner Runner
        {
            get { return _runner; }
        }

		protected override void Awake()
		{
            // Both components are looked up on the same GameObject before base.Awake runs.
            _eventReceiver = gameObject.GetComponent<Sellaria_EventReceiver>();
            _runner        = gameObject.GetComponent<Runner>();
			base.Awake();
		}

        public override void Execute(float deltaTime) 
        {
            // An observer neither drains its events nor runs any state, so its states stay where
            // they were.
            if (Runner.IsNetworkObserver)
            {
                return;
            }
            
            // Events are received before the base update so that CheckRun can see this frame's Run
            // event.
            _eventReceiver.ReceiveEvents();

            base.Execute(deltaTime);
        }


        protected override void CreateTransitions()
        {
            SetTransitions<RunnerStateBatting>(new int[] { (int)eTransitions.Swing, (int)eTransitions.Run, (int)eTransitions.AvoidPitch, (int)eTransitions.HitByPitch, (int)eTransitions.ReturnToDugout });
            SetTransitions<RunnerStateAvoidPitch>(new int[] { (int)eTransitions.Run });
            SetTransitions<RunnerStateHitByPitch>(new int[] { (int)eTransitions.Run });
            SetTransitions<RunnerStateIdle>(new int[] { (int)eTransitions.Run, (int)eTransitions.ReturnToDugout });
            SetTransitions<RunnerStateLeadOff>(new int[] { (int)eTransitions.Run, (int)eTransitions.ReturnToDugout });
            SetTransitions<RunnerStateRun>(new int[] { (int)eTransitions.Run, (int)eTransitions.ApproachBase, (int)eTransitions.Idle, (int)eTransitions.ReturnToDugout });
            SetTransitions<RunnerStateApproachBase>(new int[] { (int)eTransitions.Idle });
            SetTransitions<RunnerStateSwing>(new int[] { (int)eTransitions.Run, (int)eTransitions.Bat, (int)eTransitions.AvoidPitch, (int)eTransitions.HitByPitch, (int)eTransitions.ReturnToDugout });
            SetTransitions<RunnerStateTag>(new int[] { (int)eTransitions.Run });
            SetTransitions<RunnerStateWaitForCatch>(new int[] { (int)eTransitions.Run, (int)eTransitions.ReturnToDugout });
            SetTransitions<RunnerStateReturnToBench>(new int[] { (int)eTransitions.Idle });
        }

        public override bool CheckAndExecuteTransition(int au16_TransitionID)
        {
            // The switch matches single flags only. A combined value such as Run | Idle matches no
            // case and returns false.
            eTransitions transition = (eTransitions)au16_TransitionID;
            switch(transition)
            {
                case eTransitions.Bat:               { return CheckAndExecuteTransition_Bat();              }
                case eTransitions.Swing:             { return CheckAndExecuteTransition_Swing();            }
                case eTransitions.AvoidPitch:        { return CheckAndExecuteTransition_AvoidPitch();       }
                case eTransitions.HitByPitch:        { return CheckAndExecuteTransition_HitByPitch();       }
                case eTransitions.Run:               { return CheckAndExecuteTransition_Run();              }
                case eTransitions.ApproachBase:      { return CheckAndExecuteTransition_ApproachBase();     }
                case eTransitions.Tag:               { return CheckAndExecuteTransition_Tag();              }
                case eTransitions.WaitForCatch:      { return CheckAndExecuteTransition_WaitForCatch();     }
                case eTransitions.Idle:              { return CheckAndExecuteTransition_Idle();             }
                case eTransitions.ReturnToDugout:    { return CheckAndExecuteTransition_ReturnToDugout();   }
            }

            return false;
        }

        public bool CheckSwinging()
        {
            // Bunting counts as swinging, so a bunting batter takes the Swing transition and fails
            // CheckBat.
            return _runner.BattingState == BattingState.Bunting || _runner.BattingState == BattingState.Swinging;
        }
        
        public bool CheckAndExecuteTransition_Swing()
        {
            if (CheckSwinging())
            {
                return ChangeState<RunnerStateSwing>();
            }
            return false;
        }
        
        public bool CheckAndExecuteTransition_Bat()
        {
            if( CheckBat() )
            {
                return ChangeState< RunnerStateBatting >();
            }
            return false;
        }

        public bool CheckBat()
        {
            // Because CheckSwinging is excluded, Bat and Swing can never both be true at the same
            // time.
            return Runner.IsBatting && !CheckSwinging();
        }

        public bool CheckAvoidPitch()
        {
            // This requires both a set avoid type and a reached start time. A type of None blocks
            // the transition whatever the time.
            return _runner.AvoidPitchType != Runner.eAvoidPitchType.None && ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime >= _runner.AvoidPitchStartTime;
        }

        public bool CheckAndExecuteTransition_AvoidPitch()
        {
            if( CheckAvoidPitch() )
            {
                return ChangeState< RunnerStateAvoidPitch >();
            }
            return false;
        }

        public bool CheckHitByPitch()
        {
            // Only the start time is compared here, so this passes as soon as play time reaches
            // HitByPitchStartTime.
            return ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime >= _runner.HitByPitchStartTime;    
        }

        public bool CheckAndExecuteTransition_HitByPitch()
        {
            if( CheckHitByPitch() )
            {
                return ChangeState< RunnerStateHitByPitch >();
            }
            return false;
        }

        public bool CheckRun()
        {
            return _eventReceiver.CheckEvent<RunnerEventList.eEvents>( RunnerEventList.eEvents.Run );
        }

        public bool CheckAndExecuteTransition_Run()
        {
            if( CheckRun() )
            {
                return ChangeState( typeof( RunnerStateRun ) );
            }
            return false;
        }

        public bool CheckApproachBase()
        {
            // Both the running mode and the current action type must be ApproachBase. A null
            // action fails the check.
            return _runner.RunningMode == Runner.eRunningMode.ApproachBase && 
                   _runner.CurrentAction != null && _runner.CurrentAction.ActionType == eActionType.ApproachBase;
        }

        public bool CheckAndExecuteTransition_ApproachBase()
        {
            if( CheckApproachBase() )
            {
                return ChangeState( typeof( RunnerStateApproachBase ) );
            }
            return false;
        }

        public bool CheckTag()
        {
            return _runner.RunningMode == Runner.eRunningMode.Tag;
        }

        public bool CheckAndExecuteTransition_Tag()
        {
            if(CheckTag())
            {
                return ChangeState( typeof( RunnerStateTag ) );
            }
            return false;
        }

        public bool CheckWaitForCatch()
        {
            return _runner.RunningMode == Runner.eRunningMode.WaitForCatch;
        }

        public bool CheckAndExecuteTransition_WaitForCatch()
        {
            if(CheckWaitForCatch())
            {
                return ChangeState( typeof( RunnerStateWaitForCatch ) );
            }
            return false;
        }
        
        public bool CheckIdle()
        {
            // No current action means the runner is idle.
            return _runner.CurrentAction == null;
        }

        public bool CheckAndExecuteTransition_Idle()
        {
            if(CheckIdle())
            {
                return ChangeState( typeof( RunnerStateIdle ) );
            }
            return false;
        }

        public bool CheckAndExecuteTransition_ReturnToDugout()
        {
            if(_runner.ReturnToDugout)
            {
                return ChangeState( typeof( RunnerStateReturnToBench ) );
            }
            return false;
        }
    }
}
