namespace Game
{
    /// <summary>
    /// Receives the state being entered.
    /// </summary>
    public delegate void OnBallGameStateChange(eBallGameState newState); 

	/// <summary>
	/// Defines a state machine interface, to control the game flow. (see: eBallGameState)
	/// </summary>
	public interface IBallGameStateMachine
    {
        /// <summary>
        /// Read-only, so the current state cannot be set through this interface.
        /// </summary>
        eBallGameState State { get; }
    }
}
