/*
 * Events a scroll list raises: focus changes, selection and scrolling either way.
 */
namespace Game
{
    public enum eScrollListEvents
    {
        ItemFocused,
        ItemUnfocused,
        ItemSelected,
        ScrollingNext,
        ScrollingPrev,
        Index
    }
}
