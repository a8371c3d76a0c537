/*
 * Encodes each balls-strikes count as one value, from Zero_Zero at 0 to Three_Two at 11, with
 * Count at 12.
 */
namespace Game
{
    public enum BattingCount
    {
        Zero_Zero,
        Zero_One,
        Zero_Two,
        One_Zero,
        One_One,
        One_Two,
        Two_Zero,
        Two_One,
        Two_Two,
        Three_Zero,
        Three_One,
        Three_Two,
        Count
    }
}
