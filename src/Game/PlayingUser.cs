/*
 * Invalid is -1, so Player1 is 0 and Count is 2.
 */
namespace Game
{
    public enum PlayingUser
    {
        Invalid = -1,
        Player1,
        Player2,
        Count
    }
}
