/*
 * None is -1, so the five catch types take 0 to 4 and Count is 5.
 */
namespace Game
{
    public enum eCatchType
    {
        None = -1,
        Standing,
        Reaching,
        Diving,
        Jumping,
        Chasing,
        Count
    }
}
