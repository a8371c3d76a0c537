/*
 * Keeps per-game batting and pitching results as lists of pairs, each pairing a player id with its
 * result, in fixed slots, and saves them through ISerializable. A new instance fills every slot
 * with a placeholder under id -1. SetPlayerResults then overwrites slots in lineup order, and
 * GetObjectData writes each entry with its index appended to a key letter. Loading reads a fixed
 * slot count for the save versions it knows, then runs Migrate when the save version differs from
 * the current one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Game
{
    [Serializable]
    public class GameStats : ISerializable
    {
        private const string _kBattingPlayerIdKey = "a";
        private const string _kBattingResultsKey = "b";

        private const string _kPitchingPlayerIdKey = "c";
        private const string _kPitchingResultsKey = "d";

        /// <summary>
        /// List of results with the player id as the key.
        /// </summary>
        public List<KeyValuePair<int, BattingResults>> BattingResults = new List<KeyValuePair<int, BattingResults>>();

		/// <summary>
		/// List of results with the player id as the key.
		/// </summary>
		public List<KeyValuePair<int, PitchingResults>> PitchingResults = new List<KeyValuePair<int, PitchingResults>>();

        /// <summary>
        /// Maximum number of batting result entries.
        /// </summary>
        private const int _kMaxBatterResultsCount = 25; // 9 starters + 15 relievers + 1 home team position

		/// <summary>
		/// Maximum number of pitching result entries.
		/// </summary>
		private const int _kMaxPitchingResultsCount = 4; // 4 possible pitchers per team

        public GameStats()
        {
            // Pre-filling 25 batting slots and 4 pitching slots lets SetPlayerResults assign by
            // index; slots it does not reach keep id -1.
            for (int i = 0; i < _kMaxBatterResultsCount; ++i)
            {
                BattingResults.Add(new KeyValuePair<int, BattingResults>(-1, new BattingResults()));
            }

			for (int i = 0; i < _kMaxPitchingResultsCount; ++i)
			{
				PitchingResults.Add(new KeyValuePair<int, PitchingResults>(-1, new PitchingResults()));
			}
        }

        public GameStats(SerializationInfo info, StreamingContext context)
        {
            // The streaming context must carry the save file's Version; any other object makes
            // this cast throw.
            Version saveFileVersion = (Version)context.Context;

            Version currentVersion = ManagerSingleton<GlobalData>.Instance.SaveVersion;

            // Only versions 12 and 13 read stored entries. Any other version leaves both lists
            // empty, because this constructor skips the placeholder fill.
            switch (saveFileVersion.Number)
            {
                case 12:
                case 13:
                    {
                        Deserialize(info, _kMaxBatterResultsCount, _kMaxPitchingResultsCount);
                    }
                    break;
                default:
                    break;
            }

            if (saveFileVersion.Number != currentVersion.Number)
            {
                Migrate(saveFileVersion.Number, currentVersion.Number);
            }
        }

        private void Deserialize(SerializationInfo info, int maxBattingresultCount, int maxPitchingResultCount)
        {
            // Entries are appended, so the counts passed in must equal how many were written. A
            // save with fewer keys makes GetInt32 or GetValue throw.
            for (int i = 0; i < maxBattingresultCount; ++i)
            {
                BattingResults.Add(new KeyValuePair<int, BattingResults>(info.GetInt32(_kBattingPlayerIdKey + i), (BattingResults)info.GetValue(_kBattingResultsKey + i, typeof(BattingResults))));
            }

			for (int i = 0; i < maxPitchingResultCount; ++i)
			{
				PitchingResults.Add(new KeyValuePair<int, PitchingResults>(info.GetInt32(_kPitchingPlayerIdKey + i), (PitchingResults)info.GetValue(_kPitchingResultsKey + i, typeof(PitchingResults))));
			}
        }

        private void Migrate(int saveFileVersionNumber, int currentVersionNumber)
        {
            // Only the version pair 10 and 11 changes anything; every other mismatch leaves the
            // lists as they were read.
            if (saveFileVersionNumber == 10 && currentVersionNumber == 11)
            {
                // Strip the extra bat entries created in error
                BattingResults.RemoveRange(18, BattingResults.Count - 18);

				// Add the pitching results
				PitchingResults.Add(new KeyValuePair<int, PitchingResults>(-1, new PitchingResults()));
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Key suffixes follow list order, so batting entry 3 is saved as "a3" and "b3", which
            // is what Deserialize reads back.
            int index = 0;
            foreach (KeyValuePair<int, BattingResults> batterResult in BattingResults)
            {
                info.AddValue(_kBattingPlayerIdKey + index, batterResult.Key);
                info.AddValue(_kBattingResultsKey + index, batterResult.Value);
                index += 1;
            }

			int indexPitching = 0;
			foreach (KeyValuePair<int, PitchingResults> pitcherResult in PitchingResults)
			{
				info.AddValue(_kPitchingPlayerIdKey + indexPitching, pitcherResult.Key);
				info.AddValue(_kPitchingResultsKey + indexPitching, pitcherResult.Value);
				indexPitching += 1;
			}
        }

        public void SetPlayerResults(LineupCard lineupCard)
        {
            // Batters from each inner list of UsedBatters are flattened into consecutive slots.
            // More than 25 batters or more than 4 pitchers runs past the list and throws
            // ArgumentOutOfRangeException, and fewer leave the trailing slots unchanged.
            int batterIndex = 0;
            
            foreach (List<LineupCard.BatterEntry> batterList in lineupCard.UsedBatters)
            {
                foreach (LineupCard.BatterEntry batter in batterList)
                {
                    BattingResults[batterIndex] = new KeyValuePair<int, BattingResults>(batter.PlayerData.Id, batter.BattingResults);
                    batterIndex += 1;
                }
            }

			int pitcherIndex = 0;

			foreach (LineupCard.PitcherEntry pitcher in lineupCard.UsedPitchers)
			{
				PitchingResults[pitcherIndex] = new KeyValuePair<int, PitchingResults>(pitcher.PlayerData.Id, pitcher.PitchingResults);
				pitcherIndex += 1;
			}
        }

        /// <summary>
        /// Returns the list of results, with the selected type
        /// </summary>
        public List<KeyValuePair<int, T>> GetResult<T>() where T : SimulationResults<T>
        {
            // Any T other than BattingResults receives the pitching list, and the as cast yields
            // null when T is not PitchingResults either.
            return typeof(T) == typeof(BattingResults) ? BattingResults as List<KeyValuePair<int, T>> : PitchingResults as List<KeyValuePair<int, T>>;
        }
    }
}
