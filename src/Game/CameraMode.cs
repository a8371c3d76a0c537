/*
 * None is -1, so Fielding takes value 0 and the default is Fielding.
 */
namespace Game
{
    public enum CameraMode
    {
        None = -1,
        Fielding,
        Bat,
        Scoreboard,
        FreeCam,
        PitcherSelect,
        NoDoubter,
        PostNoDoubter,
        HomeRunSequence
    }
}
