using System;

namespace GFContextLib
{
    /// <summary>
    /// When a component's Run is called, by the state of its context.
    /// </summary>
    [Flags]
    public enum GFContextRunScope
    {
        eRunWhenEntering = 1,
        eRunWhenEntered = 2,
        eRunWhenLeaving = 4,
        eRunWhenActive = eRunWhenEntering | eRunWhenEntered | eRunWhenLeaving
    }
}
