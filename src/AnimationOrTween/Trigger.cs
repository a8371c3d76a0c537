/*
 * Lists the trigger values, numbered 0 to 13 in declaration order. OnHover, OnPress, OnActivate
 * and OnSelect each also have a True and a False variant.
 */
namespace AnimationOrTween
{
    /// <summary>
    /// Notification sent by tweener's "notification" method.
    /// </summary>

    public enum Trigger
    {
        OnClick,
        OnHover,
        OnPress,
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse
    }
}
