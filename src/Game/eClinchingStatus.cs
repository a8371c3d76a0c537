/*
 * Division is 0, and None sits at 3, just before Eliminated at 4.
 */
namespace Game
{
    public enum eClinchingStatus
    {
        Division = 0,
        WildCard,
        DivisionOrWildCard,
        None,
        Eliminated
    };
}
