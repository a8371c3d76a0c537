namespace Game
{
    /// <summary>
    /// Kind of a stored stat (StatPair). Counting stats are shared by batting and pitching lines: G, H, R,
    /// BB, SO and HR read for a pitcher are the games pitched, hits, runs, walks, strikeouts and home
    /// runs allowed.
    /// </summary>
    public enum eStats
    {
        // Batting
        G,
        AB,
        R,
        H,
        Doubles,
        Triples,
        HR,
        RBI,
        BB,
        SO,
        SB,
        CS,
        Avg,
        OBP,
        OPS,
        // Pitching
        W,
        L,
        GS,
        SV,
        IP,
        ER,
        ERA,
        WHIP,
        BAA,
        // Batter ratings
        Contact,
        Pwr_Pull,
        Pwr_Center,
        Pwr_Opp,
        Speed,
        Stealing,
        ZSwing,
        OSwing,
        AvgVertLaunchAngle,
        // Fielder ratings
        Arm,
        Fielding,
        // Pitcher ratings
        Pitch_Fast,
        Pitch_Medium,
        Pitch_Slow,
        SpeedDiff,
        Curve,
        Sink,
        Stamina,
        StrikeZoneProb
    }
}
