/*
 * Five uniform kinds, valued from Home at 0 to Retro at 4.
 */
namespace Game
{
    public enum StandardUniformTypes
    {
        Home,
        Away,
        Alt,
        Alt2,
        Retro
    }
}
