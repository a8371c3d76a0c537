namespace Game
{
    /// <summary>
    /// Interface is used to hold references to ScreenUI object.
    /// Each UI screen should have different implementation of this interface, in order to expose to the external environment required methods.
    /// </summary>
    interface IUIScreenView
    {
        #region Public methods
        /// <summary>
        /// Shows screen to the user.
        /// </summary>
        void Show();

        /// <summary>
        /// Hides screen to the user.
        /// </summary>
        void Hide();

        /// <summary>
        /// Notifies the screen it was focused by user.
        /// </summary>
        void Focus();

        /// <summary>
        /// Notifies the screen it is unfocused by the user.
        /// </summary>
        void Unfocus();

        /// <summary>
        /// Destroys the screen.
        /// </summary>
        void Destroy();

        #endregion
    }
}
