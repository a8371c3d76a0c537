/*
 * Focus cycles through these four states, and a finished leave resets it to unfocused.
 */
namespace GFContextLib
{
    public enum GFContextFocusStatus
    {
        eUnfocused,
        eFocusing,
        eFocused,
        eUnfocusing
    }
}
