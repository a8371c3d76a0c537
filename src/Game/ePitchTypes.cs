/*
 * Defines pitch speed and pitch type enums, each with None at -1 and a trailing Count equal to the
 * number of its real values.
 */
namespace Game
{
    public enum PitchSpeedType
    {
        None = -1,
        Slow,
        Medium,
        Fast,
        Count
    }

    public enum PitchType
    {
        None = -1,
        Fastball,
        Changeup,
        Curveball,
        Cutter,
        Slider,
        Splitter,
        Knuckleball,
        Count
    }
}
