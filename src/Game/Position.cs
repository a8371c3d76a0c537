/*
 * Lineup and roster position helpers: short labels for batting-order slots and roster roles, plus
 * rules for which roster role starts, fields or pitches, and which lineup slot it fills depending
 * on whether a designated hitter is used.
 */
using UnityEngine;

namespace Game
{
    public static class eOffensePositionExt
    {
        /// <summary>
        /// The shared pitcher-or-DH slot is labelled DH when the designated hitter is in use and P
        /// otherwise; unknown values give an empty string.
        /// </summary>
        public static string GetPositionShortName(this eOffensePosition teamPosition, bool useDh)
        {
            switch (teamPosition)
            {
                case eOffensePosition.PitcherOrDH:
                    {
                        if (useDh)
                            return "DH";
                        return "P";
                    }
                case eOffensePosition.Catcher:
                    return "C";
                case eOffensePosition.FirstBase:
                    return "1B";
                case eOffensePosition.SecondBase:
                    return "2B";
                case eOffensePosition.ThirdBase:
                    return "3B";
                case eOffensePosition.Shortstop:
                    return "SS";
                case eOffensePosition.LeftField:
                    return "LF";
                case eOffensePosition.CenterField:
                    return "CF";
                case eOffensePosition.RightField:
                    return "RF";
                default:
                    break;
            }

            return string.Empty;
        }
    }

    public static class RBITeamPositionExt
    {
        /// <summary>
        /// Maps a roster role to the lineup slot it fills at the start of a game. With useDH true,
        /// a starting pitcher gets None and the designated hitter gets PitcherOrDH; with useDH
        /// false the two swap, so exactly one of them takes that slot. Generic outfielders and
        /// bench players never start in a slot.
        /// </summary>
        public static eOffensePosition GetStartingOffensivePosition(this eRBITeamPosition teamPosition, bool useDH)
        {
            switch (teamPosition)
            {
                case eRBITeamPosition.StartingPitcher:
                case eRBITeamPosition.ReliefPitcher:
                    {
                        return useDH ? eOffensePosition.None : eOffensePosition.PitcherOrDH;
                    }
                case eRBITeamPosition.OutFielder:
                case eRBITeamPosition.BenchPlayer:
                    {
                        return eOffensePosition.None;
                    }
                case eRBITeamPosition.DesignatedHitter:
                    {
                        return useDH ? eOffensePosition.PitcherOrDH : eOffensePosition.None;
                    }
                case eRBITeamPosition.Catcher:
                    {
                        return eOffensePosition.Catcher;
                    }
                case eRBITeamPosition.FirstBase:
                    {
                        return eOffensePosition.FirstBase;
                    }
                case eRBITeamPosition.SecondBase:
                    {
                        return eOffensePosition.SecondBase;
                    }
                case eRBITeamPosition.ThirdBase:
                    {
                        return eOffensePosition.ThirdBase;
                    }
                case eRBITeamPosition.Shortstop:
                    {
                        return eOffensePosition.Shortstop;
                    }
                case eRBITeamPosition.LeftField:
                    {
                        return eOffensePosition.LeftField;
                    }
                case eRBITeamPosition.CenterField:
                    {
                        return eOffensePosition.CenterField;
                    }
                case eRBITeamPosition.RightField:
                    {
                        return eOffensePosition.RightField;
                    }
                default:
                    break;
            }

            return eOffensePosition.None;
        }

        /// <summary>
        /// Works by exclusion: pitchers, the designated hitter and bench players return false, and
        /// every other value returns true, including the generic outfielder role.
        /// </summary>
        public static bool IsFielder(this eRBITeamPosition teamPosition)
        {
            switch (teamPosition)
            {
                case eRBITeamPosition.StartingPitcher:
                case eRBITeamPosition.ReliefPitcher:
                case eRBITeamPosition.DesignatedHitter:
                case eRBITeamPosition.BenchPlayer:
                    return false;
                default:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Covers both starting and relief pitchers.
        /// </summary>
        public static bool IsPitcher(this eRBITeamPosition teamPosition)
        {
            return teamPosition == eRBITeamPosition.StartingPitcher || teamPosition == eRBITeamPosition.ReliefPitcher;
        }

        /// <summary>
        /// Unlike IsFielder, this treats the generic outfielder role as a non-starter, and the
        /// designated hitter starts only when useDH is true. Example: DesignatedHitter with useDH
        /// false returns false, and GetStartingOffensivePosition gives it None in that case too.
        /// </summary>
        public static bool IsStarter(this eRBITeamPosition teamPosition, bool useDH)
        {
            switch (teamPosition)
            {
                case eRBITeamPosition.StartingPitcher:
                case eRBITeamPosition.ReliefPitcher:
                case eRBITeamPosition.BenchPlayer:
                case eRBITeamPosition.OutFielder:
                    {
                        return false;
                    }
                case eRBITeamPosition.DesignatedHitter:
                    {
                        return useDH;
                    }
                case eRBITeamPosition.Catcher:
                case eRBITeamPosition.FirstBase:
                case eRBITeamPosition.SecondBase:
                case eRBITeamPosition.ThirdBase:
                case eRBITeamPosition.Shortstop:
                case eRBITeamPosition.LeftField:
                case eRBITeamPosition.CenterField:
                case eRBITeamPosition.RightField:
                    {
                        return true;
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// Both pitcher roles share P and the generic outfielder gets OF; bench players and unknown
        /// values get an empty string.
        /// </summary>
        public static string GetPositionShortName(this eRBITeamPosition teamPosition)
        {
            switch (teamPosition)
            {
                case eRBITeamPosition.StartingPitcher:
                case eRBITeamPosition.ReliefPitcher:
                    return "P";
                case eRBITeamPosition.BenchPlayer:
                    return string.Empty;
                case eRBITeamPosition.DesignatedHitter:
                    return "DH";
                case eRBITeamPosition.Catcher:
                    return "C";
                case eRBITeamPosition.FirstBase:
                    return "1B";
                case eRBITeamPosition.SecondBase:
                    return "2B";
                case eRBITeamPosition.ThirdBase:
                    return "3B";
                case eRBITeamPosition.Shortstop:
                    return "SS";
                case eRBITeamPosition.LeftField:
                    return "LF";
                case eRBITeamPosition.CenterField:
                    return "CF";
                case eRBITeamPosition.RightField:
                    return "RF";
                case eRBITeamPosition.OutFielder:
                    return "OF";
                default:
                    break;
            }

            return string.Empty;
        }
    }
}
