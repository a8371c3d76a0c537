/*
 * The two sides of team selection; Count (2) is the number of sides.
 */
namespace Game
{
    public enum eTeamSelectSide
    {
        Left,
        Right,
        Count
    }
}
