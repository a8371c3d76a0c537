namespace Game
{
    /// <summary>
    /// One plate appearance: who bats against whom, the count, and how it ended.
    /// </summary>
    public class AtBat
    {
        public enum AtBatResult
        {
            None,
            StrikeOut,
            Walk,
            HitByPitch,
            BallInPlay
        }

        private const uint _kStrikesForOut = 3;
        private const uint _kBallsForWalk = 4;

        public PlayerData Batter { get; set; }
        public PlayerData Pitcher { get; set; }
        public uint Balls { get; set; }
        public uint Strikes { get; set; }
        public AtBatResult Result { get; private set; }

        /// <summary>
        /// True once the first pitch of the at-bat has a result.
        /// </summary>
        public bool Started { get; private set; }
        public bool IsPinchHitter { get; set; }
        public bool WasAIPitcherSubMade { get; set; }

        public AtBat(PlayerData batter, PlayerData pitcher)
        {
            Batter = batter;
            Pitcher = pitcher;
            Result = AtBatResult.None;
        }

        /// <summary>
        /// Right-handed batters bat right, left-handed ones left, and switch hitters from the side
        /// opposite the pitcher's throwing arm.
        /// </summary>
        public bool BattingRightHanded
        {
            get
            {
                switch (Batter.BatSide)
                {
                    case eHandedness.Left:
                        return false;
                    case eHandedness.Switch:
                        return Pitcher == null || Pitcher.ThrowSide == eHandedness.Left;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// Counts one pitch. A third strike is a strikeout, a fourth ball a walk; a foul counts as
        /// a strike only before two strikes.
        /// </summary>
        public void ApplyPlayResult(PlayResult playResult)
        {
            Started = true;
            switch (playResult)
            {
                case PlayResult.Strike:
                    Strikes++;
                    if (Strikes >= _kStrikesForOut)
                    {
                        Result = AtBatResult.StrikeOut;
                    }
                    break;
                case PlayResult.Foul:
                    if (Strikes < _kStrikesForOut - 1)
                    {
                        Strikes++;
                    }
                    break;
                case PlayResult.Ball:
                    Balls++;
                    if (Balls >= _kBallsForWalk)
                    {
                        Result = AtBatResult.Walk;
                    }
                    break;
                case PlayResult.BallInPlay:
                    Result = AtBatResult.BallInPlay;
                    break;
                case PlayResult.HitByPitch:
                    Result = AtBatResult.HitByPitch;
                    break;
            }
        }

        public bool IsAtBatComplete()
        {
            return Result != AtBatResult.None;
        }

        public void ClearResult()
        {
            Result = AtBatResult.None;
        }
    }
}
