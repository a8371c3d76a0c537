/*
 * Control scheme options: Classic 0, Modern 1, Both 2.
 */
namespace Game
{
    public enum eFielderControlScheme
    {
        Classic = 0,
        Modern,
        Both
    }
}
