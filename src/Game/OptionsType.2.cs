namespace Game
{
    public enum OptionsType
    {
        /// <summary>
        /// Count equals 2.
        /// </summary>
        MainMenuOptions,
        PauseMenuOptions,
        Count
    }
}
