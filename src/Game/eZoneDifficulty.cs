/*
 * Two zone difficulty levels, Easy (0) and Hard (1).
 */
namespace Game
{
    public enum eZoneDifficulty
    {
        Easy,
        Hard
    }
}
