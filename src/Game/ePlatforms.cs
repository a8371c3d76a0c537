/*
 * Three platforms numbered from 0, PC first, with no None value.
 */
namespace Game
{
    public enum ePlatforms
    {
        PC,
        PS4,
        XboxOne
    }
}
