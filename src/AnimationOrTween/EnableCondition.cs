namespace AnimationOrTween
{
    /// <summary>
    /// What to do if the tween is disabled when play is requested.
    /// </summary>

    public enum EnableCondition
    {
        /// <summary>
        /// Values are explicit, so reordering does not change stored integers.
        /// </summary>
        DoNothing = 0,
        EnableThenPlay = 1,
        IgnoreDisabledState = 2
    }
}
