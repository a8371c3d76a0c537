/*
 * Three batting heights from High at 0 to Low at 2, with Count at 3.
 */
namespace Game
{
    public enum eBattingHeight
    {
        High,
        Middle,
        Low,
        Count
    }
}
