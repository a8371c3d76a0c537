/*
 * Intro state. On entry it dispatches the intro-started event and, outside demo mode, tells the
 * model it has finished initializing. It then sends IntroCompleted at once, so the Reset or
 * RestoreInProgressGame checks can move the machine on.
 */
namespace Game
{
    public class BallGameStateIntro : BallGameState
    {
        public BallGameStateIntro()
        {
        }

        public override eBallGameState Type
        {
            get
            {
                return eBallGameState.Intro;
            }
        }

        public override bool In()
        {
            bool returnValue = base.In();

            Model.DispatchIntroStarted();

            if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Demo)
            {
                Model.FinishedInitializing();
            }

            SendEvent( BallGameEventList.eEvents.IntroCompleted );

            return returnValue;
        }
    }
}
