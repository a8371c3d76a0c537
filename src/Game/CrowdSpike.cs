namespace Game
{
    /// <summary>
    /// A burst of crowd noise: how much of the remaining loudness it adds, how long it lasts
    /// (seconds of the audio clock) and when it started.
    /// </summary>
    public class CrowdSpike
    {
        public float crowdSpikeValue;
        public float crowdSpikeLifetime;
        public double crowdSpikeTimestamp;
    }
}
