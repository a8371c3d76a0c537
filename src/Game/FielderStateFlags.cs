namespace Game
{
    /// <summary>
    /// What a fielder state asks for, by the bit of the FielderStateMachine.eTransitions it tries:
    /// Locomotion is Run (bit 0); CatchBall and CatchBallDiving are both the CatchBall transition
    /// (bit 1, the catch state picks the dive itself), so a running fielder can catch; Tag and
    /// ThrowBall are their own (bits 4, 5). The pitcher in his set asks Idle, Locomotion and Resting
    /// and must be able to pitch, but has no action until the pitch (so the Idle transition would
    /// take him out of his set at once): Idle is the Pitch transition (bit 6), which the other
    /// states that ask Idle take only on a pitch event. Resting is bit 3, which the machine does
    /// not take: the pitcher in his set stays there. The other names are the transitions' own bits.
    /// </summary>
    public enum FielderStateFlags
    {
        Locomotion = 0,
        CatchBall = 1,
        CatchBallDiving = 1,
        Resting = 3,
        Tag = 4,
        ThrowBall = 5,
        Idle = 6,
        Pitch = 6,
        PickOff = 8,
        PitchSet = 9
    }
}
