namespace Game
{
    /// <summary>
    /// Interface defining required methods for some specific game part.
    /// Like for example AtBat processor, or inning processor.
    /// </summary>
    public interface ISimulationObject
    {
        /// <summary>
        /// The play ends only when this reports true.
        /// </summary>
        bool IsReadyToEndPlay { get; }
    }
}
