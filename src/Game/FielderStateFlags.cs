namespace Game
{
    /// <summary>
    /// The fielder transitions by bit number: a mask built from these values selects the
    /// matching FielderStateMachine.eTransitions (Locomotion is Run, 1 &lt;&lt; 0, and so on).
    /// Bits 2 and 3 are transitions the machine does not take.
    /// </summary>
    public enum FielderStateFlags
    {
        Locomotion = 0,
        CatchBall = 1,
        CatchBallDiving = 2,
        Resting = 3,
        Tag = 4,
        ThrowBall = 5,
        Pitch = 6,
        Idle = 7,
        PickOff = 8,
        PitchSet = 9
    }
}
