/*
 * Moves the baseball between its states. Each Execute first takes in queued events from the event
 * receiver, then lets the base state machine run the transition checks listed for the current
 * state in CreateTransitions. Those checks arrive through CheckAndExecuteTransition as integer
 * IDs. Pitched, hit and thrown depend on received events, while caught depends on whether the ball
 * has an owner.
 */
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(Sellaria_EventReceiver))]
	[RequireComponent(typeof(Baseball))]
    public class BaseballStateMachine : StateMachine
	{
        public enum eTransitions
		{
			ke_Dead = 0,
			ke_Pitched,
			ke_Hit,
			ke_Thrown,
            ke_Caught,
		}
		
		private Baseball mo_Baseball;
		public Baseball Baseball { get { return mo_Baseball; } }
		
        private Sellaria_EventReceiver mo_EventReceiver = null;
		
        protected override void Awake()
        {
            mo_Baseball = GetComponent<Baseball>();
            //Processing user events ...
            mo_EventReceiver = GetComponent<Sellaria_EventReceiver>();
            // ... before processing state transitions 
            base.Awake();
        }
		
		public override void Execute(float deltaTime)
		{
			// Events are taken in before base.Execute, so the transition checks in this same call
			// already see events queued since the previous call.
			mo_EventReceiver.ReceiveEvents();						
			base.Execute(deltaTime);
		}
		
        protected override void CreateTransitions()
		{		
			// Each state lists the transition IDs it checks while active. For example, a pitched
			// ball can leave only by ke_Caught or ke_Hit, and a caught ball only by ke_Thrown or
			// ke_Pitched.
			SetTransitions<BaseballStateInitial>(new int[]{(int)eTransitions.ke_Caught});
			SetTransitions<BaseballStateFollowTrajectory>(new int[]{(int)eTransitions.ke_Caught});
			SetTransitions<BaseballStatePitched>(new int[]{(int)eTransitions.ke_Caught, (int)eTransitions.ke_Hit});
			SetTransitions<BaseballStateCaught>(new int[]{(int)eTransitions.ke_Thrown, (int)eTransitions.ke_Pitched});
		}

        //boolean methods ...
        public override bool CheckAndExecuteTransition(int au16_TransitionID)
        {
            // Any ID without a case here, such as ke_Dead, falls to default and returns false, so
            // the state does not change.
            switch((eTransitions)au16_TransitionID)
            {
                case eTransitions.ke_Pitched:
                    return CheckAndExecuteTransition_Pitched();
				case eTransitions.ke_Hit:
					return CheckAndExecuteTransition_Hit();
                case eTransitions.ke_Caught:
                    return CheckAndExecuteTransition_Caught();
				case eTransitions.ke_Thrown:
                    return CheckAndExecuteTransition_Thrown();

                default:
                    return false;
            }
        }
		
		public bool CheckPitched()
        {
			return mo_EventReceiver.CheckEvent<BaseballEventList.eEvents>(BaseballEventList.eEvents.ke_Pitched);
        }

        public bool CheckAndExecuteTransition_Pitched()
        {
            if (CheckPitched())
            {
                return ChangeState(typeof(BaseballStatePitched));
            }
            return false;
        }
		
		public bool CheckHit()
        {
			return mo_EventReceiver.CheckEvent<BaseballEventList.eEvents>(BaseballEventList.eEvents.ke_Hit);
        }

        public bool CheckAndExecuteTransition_Hit()
        {
            if (CheckHit())
            {
                return ChangeState(typeof(BaseballStateFollowTrajectory));
            }
            return false;
        }
		
		public bool CheckCaught()
        {
			// Caught uses no event: any non-null Owner counts, so this stays true for as long as
			// the ball is held.
			return mo_Baseball.Owner != null;
        }
		
		public bool CheckAndExecuteTransition_Caught()
        {
			if (CheckCaught ())
			{
				return ChangeState(typeof(BaseballStateCaught));
			}
            return false;
        }

        public bool CheckThrown()
        {
			return mo_EventReceiver.CheckEvent<BaseballEventList.eEvents>(BaseballEventList.eEvents.ke_Thrown);
        }
		
		public bool CheckAndExecuteTransition_Thrown()
        {
            if (CheckThrown())
            {
                // Hit and Thrown both lead to BaseballStateFollowTrajectory; only the triggering
                // event differs.
                return ChangeState(typeof(BaseballStateFollowTrajectory));
            }
            return false;
        }	
	}
}
