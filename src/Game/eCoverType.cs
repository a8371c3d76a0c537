/*
 * None is -1, so Closest is 0 through Tagging at 3.
 */
namespace Game
{
    public enum eCoverType
    {
        None = -1,
        Closest,
        Furtest,
        OnBase,
        Tagging
    }
}
