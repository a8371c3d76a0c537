/*
 * None is -1, so FourSeamFastBall is 0 and Count, 10, is the number of pitch types.
 */
namespace Game
{
    public enum eAiPitchType
    {
        None = -1,
        FourSeamFastBall,
        TwoSeamFastBall,
        Cutter,
        Changeup,
        Slider,
        Curveball,
        Sinker,
        SlowKnuckleball,
        MediumKnuckleball,
        Splitter,
        Count
    }
}
