/*
 * Two sides, with Left as 0 and Right as 1, and no None value.
 */
namespace Game
{
    public enum eListSide
    {
        Left,
        Right
    }
}
