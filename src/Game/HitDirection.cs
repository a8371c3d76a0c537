/*
 * Three hit directions valued 0 to 2, with Left first.
 */
namespace Game
{
    public enum HitDirection
    {
        Left,
        Middle,
        Right
    }
}
