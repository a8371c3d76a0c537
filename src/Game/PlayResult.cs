/*
 * Five outcomes of one pitch, valued 0 to 4 with Strike first.
 */
namespace Game
{
    public enum PlayResult
    {
        Strike,
        Foul,
        Ball,
        BallInPlay,
        HitByPitch
    }
}
