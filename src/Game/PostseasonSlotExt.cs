/*
 * Reports whether a postseason slot is either of the two wild-card slots.
 */
namespace Game
{
    public static class PostseasonSlotExt
    {
        public static bool IsWildCardSlot(this ePostseasonSlot slot)
        {
            return slot == ePostseasonSlot.WildCard1 || slot == ePostseasonSlot.WildCard2;
        }
    }
}
