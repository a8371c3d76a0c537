/*
 * Tracks total and home wins and losses, derives away splits, games played and win percentage, and
 * serializes its four stored counts under short keys. Records order by win percentage, then wins,
 * then fewer losses. Static helpers compute games behind and elimination numbers, and break exact
 * record ties in favor of the user's team and then by reversed team order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Game
{
    /// <summary>
    /// A record of wins and losses
    /// </summary>
    [Serializable()]
    public class WinLossRecord : ISerializable, IComparable<WinLossRecord>
    {
        #region Data

        /// <summary>
        /// These keys are written into serialized data, so renaming one stops records saved under
        /// the old key from loading.
        /// </summary>
        private const string _kWinsKey = "a";
        private const string _kLossesKey = "b";
        private const string _kHomeWins = "c";
        private const string _kHomeLosses = "d";

        #endregion

        public static float GetGamesBehind(WinLossRecord leadingRecord, WinLossRecord trailingRecord)
        {
            // A 50-30 leader and a 45-35 trailer give ((50-30)-(45-35))/2 = 5 games behind.
            return ((leadingRecord.Wins - leadingRecord.Losses) - (trailingRecord.Wins - trailingRecord.Losses)) / 2f;
        }

        public static int GetEliminationNumber(WinLossRecord leadingRecord, WinLossRecord trailingRecord, int seasonLength)
        {
            // In a 162-game season, a leader with 95 wins and a trailer with 60 losses give
            // 163-60-95 = 8.
            return seasonLength + 1 - trailingRecord.Losses - leadingRecord.Wins;
        }

        public static int Compare(KeyValuePair<eTeam, WinLossRecord> teamRecordPair,
                                  KeyValuePair<eTeam, WinLossRecord> otherTeamRecordPair,
                                  eTeam userTeam)
        {
            int compareResult = teamRecordPair.Value.CompareTo(otherTeamRecordPair.Value);
            if (compareResult != 0)
                return compareResult;

            // prioritize user team
            if (teamRecordPair.Key == userTeam && otherTeamRecordPair.Key != userTeam)
                return 1;
            if (teamRecordPair.Key != userTeam && otherTeamRecordPair.Key == userTeam)
                return -1;

            // Negated so that teams with lower enum values compare as greater.
            return -teamRecordPair.Key.CompareTo(otherTeamRecordPair.Key);
        }
        

        #region Properties

        public int Wins { get; set; }
        public int Losses { get; set; }

        public int HomeWins { get; set; }
        public int HomeLosses { get; set; }

        /// <summary>
        /// Derived from the totals, so Wins and Losses must already include home games.
        /// </summary>
        public int AwayWins { get { return Wins - HomeWins; } }
        public int AwayLosses { get { return Losses - HomeLosses; } }

        public int GamesPlayed { get { return Wins + Losses; } }

        public float WinPercentage
        {
            get
            {
                // With no games, 0/0 would give NaN, so an empty record reports 0 instead.
                if (GamesPlayed == 0)
                {
                    return 0.0f;
                }
                return (float) Wins/(float) GamesPlayed;
            }
        }

        #endregion

        #region Public



        public WinLossRecord()
        {
            Wins = 0;
            Losses = 0;
        }

        public WinLossRecord(SerializationInfo info, StreamingContext context)
        {
            Wins = info.GetInt32(_kWinsKey);
            Losses = info.GetInt32(_kLossesKey);

            HomeWins = info.GetInt32(_kHomeWins);
            HomeLosses = info.GetInt32(_kHomeLosses);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(_kWinsKey, Wins);
            info.AddValue(_kLossesKey, Losses);
            info.AddValue(_kHomeWins, HomeWins);
            info.AddValue(_kHomeLosses, HomeLosses);
        }

        public int CompareTo(WinLossRecord otherRecord)
        {
            int winPercentage = WinPercentage.CompareTo(otherRecord.WinPercentage);
            if (winPercentage != 0) return winPercentage;

            int wins = Wins.CompareTo(otherRecord.Wins);
            if (wins != 0) return wins;

            // 1-1 and 2-2 tie at .500, so the 2-2 record ranks higher on wins; equal wins then
            // favor the record with fewer losses.
            return -Losses.CompareTo(otherRecord.Losses);
        }

        /// <summary>
        /// Orders by games behind the given leader, so here the record further back compares as
        /// greater, the reverse direction of the one-argument CompareTo.
        /// </summary>
        public int CompareTo(WinLossRecord otherRecord, WinLossRecord leaderRecord)
        {
            float myGamesBehind = GetGamesBehind(leaderRecord, this);
            float otherGamesBehind = GetGamesBehind(leaderRecord, otherRecord);

            return myGamesBehind.CompareTo(otherGamesBehind);
        }

        #endregion
    }
}
