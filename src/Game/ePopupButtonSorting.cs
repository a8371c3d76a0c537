/*
 * Button layout direction; Vertical is 0, the default value.
 */
namespace Game
{
    public enum ePopupButtonSorting
    {
        Vertical,
        Horizontal
    }
}
