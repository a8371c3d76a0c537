/*
 * Two genders valued 0 and 1, with Count at 2.
 */
namespace Game
{
    public enum Gender
    {
        Male,
        Female,
        Count
    }
}
