/*
 * A context moves from left through entering, entered and leaving back to left.
 */
namespace GFContextLib
{
    public enum GFContextEnterStatus
    {
        eLeft,
        eEntering,
        eEntered,
        eLeaving
    }
}
