/*
 * AllStar reuses NormalDivisionCount's value 3, so the two names compare equal.
 */
namespace Game
{
    public enum eDivision
    {
        None = -1,
        East,
        Central,
        West,
        NormalDivisionCount,
        AllStar = NormalDivisionCount
    }
}
