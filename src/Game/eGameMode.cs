/*
 * Game modes with None at 0, then Exhibition at 1 to Demo at 6.
 */
namespace Game
{
    public enum eGameMode
    {
        None,
        Exhibition,
        Franchise,
        Postseason,
        Ranked,
        Friendly,
        Demo,
    }
}
