/*
 * Base class for the ball game states. Each state reaches the model, the executer and the event
 * receiver by casting its owning machine to BallGameStateMachine. On entry it records its own Type
 * as the model's current state before the base entry logic runs.
 */
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(BallGameStateMachine))]
    public abstract class BallGameState : State
    {
        protected BallGameState()
        {
        }

        protected BallGameModel Model
        {
            get
            {
                // If the owning machine is not a BallGameStateMachine, the as-cast yields null and
                // this access throws.
                return ((GetSM() as BallGameStateMachine).Model);
            }
        }

        protected IExecute Executer
        {
            get
            {
                return ((GetSM() as BallGameStateMachine).Executer);
            }
        }

        public abstract eBallGameState Type { get; }

        protected void SendEvent(BallGameEventList.eEvents ballGameEvent)
        {
            (GetSM() as BallGameStateMachine).EventReceiver.SendEvent(ballGameEvent);
        }

        public override bool In()
        {
            ManagerSingleton<BallGameModel>.Instance.State =  Type;
            return base.In();
        }
    }
}
