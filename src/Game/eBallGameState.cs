/*
 * Game flow states, valued in declaration order from Uninitialized at 0 to Over at 10.
 */
namespace Game
{
    public enum eBallGameState
    {
        Uninitialized,
        Play,
        Instantiation,
        Intro,
        Outro,
        BetweenHalfInning,
        BetweenInning,
        Reset,
        RestoreInProgressGame,
        Destruction,
        Over
    }
}
