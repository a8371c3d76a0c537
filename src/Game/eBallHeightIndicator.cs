/*
 * Ball height indicator options: Off 0, Classic 1, Static 2.
 */
namespace Game
{
    public enum eBallHeightIndicator
    {
        Off,
        Classic,
        Static
    }
}
