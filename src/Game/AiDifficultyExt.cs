namespace Game
{
    public static class AiDifficultyExt
    {
        /// <summary>
        /// The batting difficulty of a CPU difficulty; an AI batter gets the Ai variant, three
        /// values further on.
        /// </summary>
        public static BattingDifficulty ToBattingDifficulty(this eAiDifficulty difficulty, bool isAi)
        {
            return (BattingDifficulty)((int)difficulty + (isAi ? (int)BattingDifficulty.AiEasy : 0));
        }
    }
}
