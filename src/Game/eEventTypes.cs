namespace Game
{
    /// <summary>
    /// Transition masks a runner state asks its state machine to try: Base covers the ways a run
    /// ends at a base (approach, stop, leave for the dugout), RunnerTag the restart after tagging up
    /// or waiting for a catch.
    /// </summary>
    public enum eEventTypes
    {
        Base = (int)(RunnerStateMachine.eTransitions.ApproachBase | RunnerStateMachine.eTransitions.Idle | RunnerStateMachine.eTransitions.ReturnToDugout),
        RunnerTag = (int)RunnerStateMachine.eTransitions.Run
    }
}
