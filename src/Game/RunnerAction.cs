namespace Game {
    public class RunnerAction : ActionBase {
        // This is necessary to hide the base class Agent, otherwise there is a casting error
        protected new Runner Runner {
            get { return (Runner)Agent; }
        }

        /// <summary>
        /// Set once by the constructor and read-only to everything else; the base class receives
        /// the runner as its agent.
        /// </summary>
        public RunnerController RunnerController { get; private set; }

        public RunnerAction(Runner runner, eDefensePosition playLocation, RunnerController runnerController, System.Action onFinishedCallback)
            : base(runner, onFinishedCallback, playLocation, null) {
            RunnerController = runnerController;
        }
    }
}
