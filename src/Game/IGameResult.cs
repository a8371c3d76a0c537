namespace Game
{
    /// <summary>
    /// This interface is used for storing results of the game during the game session.
    /// It just stores the last game result, and has no information about games which have been already played.
    /// But it can be used for checking which team was the winner in the last played game
    /// </summary>
    public interface IGameResult
    {
        /// <summary>
        /// Gets the winning team side.
        /// </summary>
        /// <value>The winning team side.</value>
        TeamSide WinningSide { get; }
    }
}
