namespace Game.Networking
{
    /// <summary>
    /// The skill rating scale of ranked online games: every player starts at kInitialSR and
    /// ratings stay within kMinSR and kMaxSR.
    /// </summary>
    public static class SkillRatingCalculator
    {
        public const int kMinSR = 0;
        public const int kMaxSR = 3000;
        public const int kInitialSR = 1500;
    }
}
