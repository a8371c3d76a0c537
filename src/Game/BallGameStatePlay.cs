namespace Game
{
    /// <summary>
    /// A play is live: it starts the play on entry and, once the model says the play can end,
    /// ends it (scoring, next batter) and reports PlayCompleted.
    /// </summary>
    public class BallGameStatePlay : BallGameState
    {
        private bool _isEndingPlay;

        public BallGameStatePlay()
        {
        }

        public override eBallGameState Type
        {
            get
            {
                return eBallGameState.Play;
            }
        }

        public override bool In()
        {
            bool returnValue = base.In();

            _isEndingPlay = false;

            // Observers get the start of the play from the server's StartPlay RPC.
            if (!Model.IsNetworkObserver)
            {
                Model.StartPlay();
            }

            return returnValue;
        }

        public override bool Execute()
        {
            bool returnValue = base.Execute();

            if (!_isEndingPlay && Model.CheckPlayEnd())
            {
                _isEndingPlay = true;

                // Observers get the outcome of the play from the server's RPCs.
                if (Model.IsNetworkObserver)
                {
                    OnPlayEnded();
                }
                else
                {
                    Model.EndPlay(OnPlayEnded);
                }
            }

            return returnValue;
        }

        public override void Out()
        {
            base.Out();
            _isEndingPlay = false;
        }

        private void OnPlayEnded()
        {
            SendEvent(BallGameEventList.eEvents.PlayCompleted);
        }
    }
}
