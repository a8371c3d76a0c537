/*
 * Seven hair types from Bald at 0 to PonytailBraids at 6, with Count at 7.
 */
namespace Game
{
    public enum eHairType
    {
        Bald,
        Short,
        Medium,
        LongStraight,
        LongBraids,
        PonytailStraight,
        PonytailBraids,
        Count
    }
}
