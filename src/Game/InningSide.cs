/*
 * None is -1, so Top is 0, Bottom is 1 and Count is 2.
 */
namespace Game
{
    public enum InningSide
    {
        None = -1,
        Top,
        Bottom,
        Count
    }
}
