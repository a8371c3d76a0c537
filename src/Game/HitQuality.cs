/*
 * Rates hit quality from Bad at 0 to Good at 2, with Count at 3.
 */
namespace Game
{
    public enum HitQuality
    {
        Bad,
        Okay,
        Good,
        Count
    }
}
