namespace Game
{
    /// <summary>
    /// Sets the field up for the next play. The server runs the model's ResetPlay (observers get
    /// it by RPC); ResetCompleted is sent once the model reports the play reset.
    /// </summary>
    public class BallGameStateReset : BallGameState
    {
        public BallGameStateReset()
        {
        }

        public override eBallGameState Type
        {
            get
            {
                return eBallGameState.Reset;
            }
        }

        public override bool In()
        {
            bool returnValue = base.In();

            Model.OnPlayReset += OnPlayReset;

            if (!Model.IsNetworkObserver)
            {
                Model.StartCoroutine(Model.ResetPlay());
            }

            return returnValue;
        }

        public override void Out()
        {
            base.Out();
            Model.OnPlayReset -= OnPlayReset;
        }

        private void OnPlayReset(bool newHalfInning, bool newBatter)
        {
            SendEvent(BallGameEventList.eEvents.ResetCompleted);
        }
    }
}
