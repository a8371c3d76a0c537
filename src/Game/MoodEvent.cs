/*
 * Lists play events, with None at 0 as the default.
 */
namespace Game
{
    public enum MoodEvent
    {
        None,
        NormalFielding,
        OverTheFence,
        ScoreARun,
        StolenBase,
        JumpingOrDivingCatch,
        BaseHit,
        Out
    }
}
