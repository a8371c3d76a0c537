namespace Game
{
    public enum eHandedness
    {
        /// <summary>
        /// None is -1, so a default-initialized value reads as Left, not missing.
        /// </summary>
        None = -1, //!< missing handedness data.
        Left,
        Right,
        Switch
    }
}
