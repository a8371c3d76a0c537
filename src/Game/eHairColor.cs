/*
 * Six hair colors from Blonde at 0 to Gray at 5, with Count at 6.
 */
namespace Game
{
    public enum eHairColor
    {
        Blonde,
        Red,
        LightBrown,
        DarkBrown,
        Black,
        Gray,
        Count
    }
}
