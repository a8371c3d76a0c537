namespace GFContextLib
{
    /// <summary>
    /// The actions a context runs on its components, in the order of ActionTaskCount's counts.
    /// </summary>
    public enum GFContextAction
    {
        eCreate,
        eDispose,
        eEnter,
        eLeave,
        eFocus,
        eUnfocus
    }
}
