/*
 * Five batted-ball kinds from SlowGroundBall at 0 to Popup at 4, with Count at 5.
 */
namespace Game
{
    public enum eExportedHitTypes
    {
        SlowGroundBall,
        FastGroundBall,
        LineDrive,
        FlyBall,
        Popup,
        Count
    }
}
