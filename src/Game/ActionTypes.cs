/*
 * Lists four action kinds, numbered 0 to 3 in declaration order.
 */
namespace Game
{
    public enum ActionTypes
    {
        MoveTo,
        Cover,
        Cutoff,
        Support
    }
}
