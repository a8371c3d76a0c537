using UnityEngine;
using System;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// List of Stats to correlate with RBIRosterPlayerData by ID
    /// </summary>
    public class RBIPlayerStatsList : ScriptableObject
    {
        /// <summary>
        /// Dictionary index value when no Batting Stats exist for a Pitcher who hasn't had at bats yet
        /// </summary>
        public const int kGenericPitcherBattingStatsId = 999999;
        
        /// <summary>
        /// Versioning information
        /// </summary>
        [SerializeField]
        private string _version = null;
        [SerializeField]
        private string _version_PY = null;
        
        /// <summary>
        /// List containing all the batting statistics
        /// </summary>
        [SerializeField]
        private List<BattingStats> BattingStatsList = new List<BattingStats>();

        /// <summary>
        /// List containing all the pitching statistics
        /// </summary>
        [SerializeField]
        private List<PitchingStats> PitchingStatsList = new List<PitchingStats>();

        /// <summary>
        /// List containing all the fielding statistics
        /// </summary>
        [SerializeField]
        private List<FieldingStats> FieldingStatsList = new List<FieldingStats>();

        // Dictionaries to allow for easy searching
        private Dictionary<int, BattingStats> _battingStatsDict = new Dictionary<int, BattingStats>();
        /// <summary>
        /// Filled by the Add methods and rebuilt from the serialized lists by Init, which must run
        /// after the asset loads because Unity does not serialize dictionaries.
        /// </summary>
        private Dictionary<int, PitchingStats> _pitchingStatsDict = new Dictionary<int, PitchingStats>();
        private Dictionary<int, FieldingStats> _fieldingStatsDict = new Dictionary<int, FieldingStats>();

        public string Version
        {
            set
            {
                _version = value;
            }
        }

        public string Version_PY
        {
            set
            {
                _version_PY = value;
            }
        }

        /// <summary>
        /// Clears only the serialized lists; the lookup dictionaries keep their old entries until
        /// Init rebuilds them.
        /// </summary>
        public void Clear()
        {
            BattingStatsList = new List<BattingStats>();
            PitchingStatsList = new List<PitchingStats>();
            FieldingStatsList = new List<FieldingStats>();
        }

        /// <summary>
        /// Adds or replaces by Id, so a repeated Id overwrites the earlier entry in both the list
        /// and the dictionary rather than adding a duplicate. Null input is ignored.
        /// </summary>
        public void AddBattingStats(BattingStats stats)
        {
            if (stats != null)
            {
                int preExistingPlayerIndex = BattingStatsList.FindIndex(p => p.Id == stats.Id);

                // if no existing index for the player, add this new baseline player object
                if (preExistingPlayerIndex == -1)
                {
                    BattingStatsList.Add(stats);
                }
                else   // if the player already exists, update the new stats var to this entry (easier for iOS)
                {
                    BattingStatsList[preExistingPlayerIndex] = stats;
                }

                _battingStatsDict[stats.Id] = stats;
            }
        }

        public void AddPitchingStats(PitchingStats stats)
        {
            if (stats != null)
            {
                int preExistingPlayerIndex = PitchingStatsList.FindIndex(p => p.Id == stats.Id);

                // if no existing index for the player, add this new baseline player object
                if (preExistingPlayerIndex == -1)
                {
                    PitchingStatsList.Add(stats);
                }
                else   // if the player already exists, update the new stats var to this entry (easier for iOS)
                {
                    PitchingStatsList[preExistingPlayerIndex] = stats;
                }

                _pitchingStatsDict[stats.Id] = stats;
            }
        }

        public void AddFieldingStats(FieldingStats stats)
        {
            if (stats != null)
            {
                int preExistingPlayerIndex = FieldingStatsList.FindIndex(p => p.Id == stats.Id);

                // if no existing index for the player, add this new baseline player object
                if (preExistingPlayerIndex == -1)
                {
                    FieldingStatsList.Add(stats);
                }
                else   // if the player already exists, update the new stats var to this entry (easier for iOS)
                {
                    FieldingStatsList[preExistingPlayerIndex] = stats;
                }

                _fieldingStatsDict[stats.Id] = stats;
            }
        }

        /// <summary>
        /// Rebuilds each dictionary from its list. If a list holds the same Id twice, the later
        /// entry wins.
        /// </summary>
        public void Init()
        {
            _battingStatsDict = new Dictionary<int, BattingStats>();
            foreach (BattingStats batterStats in BattingStatsList)
            {
                _battingStatsDict[batterStats.Id] = batterStats;
            }
            _pitchingStatsDict = new Dictionary<int, PitchingStats>();
            foreach (PitchingStats pitcherStats in PitchingStatsList)
            {
                _pitchingStatsDict[pitcherStats.Id] = pitcherStats;
            }
            _fieldingStatsDict = new Dictionary<int, FieldingStats>();
            foreach (FieldingStats fieldStats in FieldingStatsList)
            {
                _fieldingStatsDict[fieldStats.Id] = fieldStats;
            }
        }

        /// <summary>
        /// A pitcher with no entry gets the generic pitcher batting entry; otherwise throws
        /// KeyNotFoundException for an unknown id.
        /// </summary>
        public BattingStats GetBattingStats(int playerId, eRBITeamPosition position)
        {
            if (position.IsPitcher() && !_battingStatsDict.ContainsKey(playerId))
            {
                return _battingStatsDict[kGenericPitcherBattingStatsId];
            }
            return _battingStatsDict[playerId];
        }

        /// <summary>
        /// Returns null for non-pitchers without a lookup; for a pitcher, an unknown id throws.
        /// </summary>
        public PitchingStats GetPitchingStats(int playerId, eRBITeamPosition position)
        {
            if (position.IsPitcher())
            {
                return _pitchingStatsDict[playerId];
            }

            return null;
        }

        /// <summary>
        /// Throws KeyNotFoundException when the id has no fielding entry.
        /// </summary>
        public FieldingStats GetFieldingStats(int playerId)
        {
            return _fieldingStatsDict[playerId];
        }
    }
}
