/*
 * Maps a league division to its postseason slot.
 */
namespace Game
{
    public static class DivisionExt
    {
        public static ePostseasonSlot GetPostseasonSlot(this eDivision division)
        {
            switch (division)
            {
                case eDivision.East:
                    return ePostseasonSlot.EastDivision;
                case eDivision.Central:
                    return ePostseasonSlot.CentralDivision;
                case eDivision.West:
                    return ePostseasonSlot.WestDivision;
                default:
                    break;
            }

            // Any division other than East, Central or West returns Count, a value past the named
            // slots.
            return ePostseasonSlot.Count;
        }
    }
}
