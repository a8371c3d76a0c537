/*
 * None is -1, so Home is 0, Away is 1 and Count is 2.
 */
namespace Game
{
    public enum TeamSide
    {
        None = -1,
        Home,
        Away,
        Count
    }
}
