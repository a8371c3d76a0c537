/*
 * None is 0 and ten styles follow at 1 to 10, so Count is 11.
 */
namespace Game
{
    public enum eFacialHairType
    {
        None,
        ThinMoustache,
        ThickMoustache,
        Thin,
        Thicker,
        Chinstrap,
        ThinGoatee,
        ThickGoateee,
        SoulPatch,
        NoMoustacheThickGoatee,
        NoMoustacheThinGoatee,
        Count
    }
}
