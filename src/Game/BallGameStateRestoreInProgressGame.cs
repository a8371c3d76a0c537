namespace Game
{
    /// <summary>
    /// Puts a saved game in progress back on the field; RestoreInProgressGameCompleted is sent
    /// once the model reports the game restored.
    /// </summary>
    public class BallGameStateRestoreInProgressGame : BallGameState
    {
        public BallGameStateRestoreInProgressGame()
        {
        }

        public override eBallGameState Type
        {
            get
            {
                return eBallGameState.RestoreInProgressGame;
            }
        }

        public override bool In()
        {
            bool returnValue = base.In();

            Model.OnRestoreInProgressGame += OnRestoreInProgressGame;

            if (!Model.IsNetworkObserver)
            {
                Model.StartCoroutine(Model.RestoreInProgressGame());
            }

            return returnValue;
        }

        public override void Out()
        {
            base.Out();
            Model.OnRestoreInProgressGame -= OnRestoreInProgressGame;
        }

        private void OnRestoreInProgressGame()
        {
            SendEvent(BallGameEventList.eEvents.RestoreInProgressGameCompleted);
        }
    }
}
