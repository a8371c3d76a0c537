namespace AnimationOrTween
{
    /// <summary>
    /// What direction should the tween animate in?
    /// </summary>

    public enum Direction
    {
        /// <summary>
        /// Values are signed, so Reverse and Forward are negations of each other and Toggle is 0.
        /// </summary>
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
}
