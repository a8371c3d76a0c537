namespace Game
{
    /// <summary>
    /// One run crossing the plate: who scored, when (play time) and the pitcher charged with it.
    /// </summary>
    public class RunInfo
    {
        public RunInfo(Runner runner, float scoreTime, LineupCard.PitcherEntry responsiblePitcher)
        {
            Runner = runner;
            ScoreTime = scoreTime;
            ResponsiblePitcher = responsiblePitcher;
        }

        public Runner Runner { get; private set; }

        public float ScoreTime { get; private set; }

        public LineupCard.PitcherEntry ResponsiblePitcher { get; private set; }
    }
}
