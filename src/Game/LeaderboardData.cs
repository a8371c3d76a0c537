/*
 * Holds one leaderboard row as plain public fields that callers fill in and read directly. The
 * class computes nothing itself, so rates such as WinPer, AVG, SluggingPer, ERA and Whip are
 * stored as given and are not worked out from the counts beside them. Print is its only behaviour
 * and turns the row into a single log line.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// One player's entry on the online leaderboards: rank, tag, favourite team, record and the
    /// batting and pitching totals the boards sort by.
    /// </summary>
    public class LeaderboardData
    {
        /// <summary>
        /// The boards kept online, one per sortable stat.
        /// </summary>
        public enum eBoardId
        {
            Wins,
            WinPer,
            Avg,
            Slugging,
            Era,
            Whip
        }

        public uint Rank;
        public string GamerTag;
        public int FavTeam;
        public int SkillRating;

        public long Wins;
        public long Losses;
        public double WinPer;
        public long WinStreak;

        public long Runs;
        public long Hits;
        public long Doubles;
        public long Triples;
        public long HomeRuns;
        public long Walks;
        public long StolenBases;
        public long CaughtStealing;
        public long AtBats;
        public long HitsByPitch;
        public long SacFly;
        public double AVG;
        public double SluggingPer;

        public long EarnedRuns;
        public long Strikeouts;
        public long Outs;
        public long HitsAgainst;
        public long WalksAgainst;
        public double InningsPitched;
        public double ERA;
        public double Whip;

        public LeaderboardData()
        {
        }

        /// <summary>
        /// Logs the entry.
        /// </summary>
        public void Print()
        {
            // Rates use fixed decimals: a WinPer of 0.5 prints as 0.500 and an ERA of 3.456 as
            // 3.46. The format follows the current culture, so the decimal mark may be a comma.
            // HitsByPitch, SacFly, HitsAgainst, WalksAgainst and InningsPitched are not printed.
            Debug.Log("Leaderboard entry #" + Rank + " " + GamerTag + " team " + FavTeam + " SR " + SkillRating +
                " W-L " + Wins + "-" + Losses + " (" + WinPer.ToString("0.000") + ", streak " + WinStreak + ")" +
                " R " + Runs + " H " + Hits + " 2B " + Doubles + " 3B " + Triples + " HR " + HomeRuns + " BB " + Walks +
                " SB " + StolenBases + " CS " + CaughtStealing + " AB " + AtBats + " AVG " + AVG.ToString("0.000") +
                " SLG " + SluggingPer.ToString("0.000") + " ER " + EarnedRuns + " K " + Strikeouts + " Outs " + Outs +
                " ERA " + ERA.ToString("0.00") + " WHIP " + Whip.ToString("0.00"));
        }
    }
}
