namespace AnimationOrTween
{
    /// <summary>
    /// Whether this tween should disable or remain active when the tweening is complete.
    /// </summary>

    public enum DisableCondition
    {
        /// <summary>
        /// The values match Direction, so a direction can be compared against its disable
        /// condition.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
}
