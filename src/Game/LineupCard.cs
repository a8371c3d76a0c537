/*
 * Tracks one team's part in a single game as a set of lists: a history of batters per batting
 * slot, the pitchers in the order used, and what is left on the bench and in the bullpen. The
 * constructor builds the starting state from a roster snapshot. ReplaceBatter and ReplacePitcher
 * append entries and draw down bench and bullpen, and the getters read the last entry of each list
 * as the player now in the game. Stat increments update an entry's results and raise events, and
 * RestoreForGameInProgress rewrites the lists from saved data.
 */
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// One team's card for one game: the nine batting slots with everyone who has filled each
    /// slot, the pitchers used in order, and the bench and bullpen still available. The last entry
    /// of a slot (or of UsedPitchers) is the one currently in the game.
    /// </summary>
    public class LineupCard
    {
        public const int kBattingSlotCount = 9;

        /// <summary>
        /// Listeners get the entry, the stat and the amount after the entry's results have already
        /// been increased.
        /// </summary>
        public delegate void BattingStatUpdate(BatterEntry batterEntry, BattingResults.CumulativeStats stat, int qty);
        public delegate void PitchingStatUpdate(PitcherEntry pitcherEntry, PitchingResults.CumulativeStats stat, int qty);

        /// <summary>
        /// A player taking part in this game, with the results gathered while in it.
        /// </summary>
        public class PlayerEntry
        {
            public PlayerData PlayerData { get; private set; }
            public GamePlayerData GameData { get; private set; }
            /// <summary>
            /// Settable so that a restored game can swap in the fielding totals saved with it.
            /// </summary>
            public FieldingResults FieldingResults { get; set; }

            public PlayerEntry(PlayerData playerData, GamePlayerData gameData)
            {
                PlayerData = playerData;
                GameData = gameData;
                FieldingResults = new FieldingResults();
            }
        }

        public class BatterEntry : PlayerEntry
        {
            public BattingResults BattingResults { get; set; }

            /// <summary>
            /// True until the batter's first plate appearance in this game is over.
            /// </summary>
            public bool FirstAtBat { get; set; }

            public BatterEntry(PlayerData playerData, GamePlayerData gameData)
                : base(playerData, gameData)
            {
                BattingResults = new BattingResults();
                FirstAtBat = true;
            }
        }

        public class PitcherEntry : PlayerEntry
        {
            public PitchingResults PitchingResults { get; set; }

            public PitcherEntry(PlayerData playerData, GamePlayerData gameData)
                : base(playerData, gameData)
            {
                PitchingResults = new PitchingResults();
            }
        }

        private eRosterType _rosterType;
        private RBITeam.RosterData _rosterData;
        private TeamSide _side;
        private bool _useDesignatedHitter;

        /// <summary>
        /// _fieldPositions and _usedBatters are parallel: index i of each is batting slot i. Only
        /// the constructor grows them, so they always hold the same count, at most nine.
        /// </summary>
        private List<eRBITeamPosition> _fieldPositions = new List<eRBITeamPosition>();
        /// <summary>
        /// Each inner list is a slot's history. Only the pitcher's slot can be empty, and only
        /// until a pitcher is placed in it.
        /// </summary>
        private List<List<BatterEntry>> _usedBatters = new List<List<BatterEntry>>();
        private List<PitcherEntry> _usedPitchers = new List<PitcherEntry>();
        private List<PlayerData> _bench = new List<PlayerData>();
        /// <summary>
        /// Keeps the constructor's full bench list; nothing else in the class changes it, while
        /// _bench shrinks as players come in.
        /// </summary>
        private List<PlayerData> _allBenchPlayers = new List<PlayerData>();
        private List<RBITeam.PitcherInfo> _bullpen = new List<RBITeam.PitcherInfo>();
        /// <summary>
        /// Holds PlayerData for every roster pitcher and is what IsPitcher checks against; _bullpen
        /// holds copied PitcherInfo and shrinks.
        /// </summary>
        private List<PlayerData> _allPitchers = new List<PlayerData>();
        /// <summary>
        /// Stays -1 when no fielder entry carried the pitcher placeholder id, otherwise the index
        /// of that slot.
        /// </summary>
        private int _pitcherBattingSlot = -1;
        private bool _lastPitcherRemoved;

        public event BattingStatUpdate OnBattingStatUpdate;
        public event PitchingStatUpdate OnPitchingStatUpdate;

        /// <summary>
        /// Builds the card from the roster snapshot: the first nine fielders by batting order are
        /// the starters, later fielders the bench. The slot of the no-DH pitcher (player id
        /// RBITeam.kPitcherBatterEntryId) stays empty until ReplacePitcher names the starter.
        /// </summary>
        public LineupCard(bool useDH, eRosterType rosterType, RBITeam.RosterData rosterData, TeamSide side)
        {
            _useDesignatedHitter = useDH;
            _rosterType = rosterType;
            _rosterData = rosterData;
            _side = side;

            RBIPlayerList players = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType);

            // Sorting a copy leaves the roster's own Fielders list in its given order.
            List<RBITeam.LineupEntry> fielders = new List<RBITeam.LineupEntry>(rosterData.Fielders);
            // Orders by LineupPosition, so entries with positions 3, 1, 2 fill slots in the order
            // 1, 2, 3. List.Sort is not stable, so entries with equal positions may land in either
            // order.
            fielders.Sort((x, y) => x.LineupPosition.CompareTo(y.LineupPosition));
            for (int i = 0; i < fielders.Count; ++i)
            {
                RBITeam.LineupEntry entry = fielders[i];
                // With fewer than nine fielders there are only as many slots; six fielders give
                // six slots, and GetCurrentBattersInBattingOrder then returns six players.
                if (_usedBatters.Count < kBattingSlotCount)
                {
                    _fieldPositions.Add(entry.RbiPosition);
                    List<BatterEntry> slot = new List<BatterEntry>();
                    // The placeholder gets a slot and a field position but no batter.
                    if (entry.PlayerId == RBITeam.kPitcherBatterEntryId)
                    {
                        _pitcherBattingSlot = _usedBatters.Count;
                    }
                    else
                    {
                        slot.Add(NewBatter(players.GetPlayer(entry.PlayerId)));
                    }
                    _usedBatters.Add(slot);
                }
                else if (entry.PlayerId != RBITeam.kPitcherBatterEntryId)
                {
                    PlayerData benchPlayer = players.GetPlayer(entry.PlayerId);
                    _bench.Add(benchPlayer);
                    _allBenchPlayers.Add(benchPlayer);
                }
            }

            // Both lists keep roster order, so Bullpen and AllPitchers match index for index until
            // the first pitcher leaves the bullpen.
            for (int i = 0; i < rosterData.Pitchers.Count; ++i)
            {
                _bullpen.Add(new RBITeam.PitcherInfo(rosterData.Pitchers[i]));
                _allPitchers.Add(players.GetPlayer(rosterData.Pitchers[i].PlayerId));
            }
        }

        public eRosterType RosterType
        {
            get { return _rosterType; }
        }

        public RBITeam.RosterData TeamRosterData
        {
            get { return _rosterData; }
        }

        public bool UseDesignatedHitter
        {
            get { return _useDesignatedHitter; }
            set { _useDesignatedHitter = value; }
        }

        /// <summary>
        /// Field position of each batting slot.
        /// </summary>
        public List<eRBITeamPosition> FieldPositions
        {
            get { return _fieldPositions; }
        }

        /// <summary>
        /// These getters hand out the live lists, so a caller that edits them changes the card
        /// itself; GetAvailablePitchers and GetAvailableBatters return copies instead.
        /// </summary>
        public List<List<BatterEntry>> UsedBatters
        {
            get { return _usedBatters; }
        }

        public List<PitcherEntry> UsedPitchers
        {
            get { return _usedPitchers; }
        }

        /// <summary>
        /// Bench players not yet used in this game.
        /// </summary>
        public List<PlayerData> Bench
        {
            get { return _bench; }
        }

        public List<PlayerData> AllBenchPlayers
        {
            get { return _allBenchPlayers; }
        }

        /// <summary>
        /// Pitchers not yet used in this game, in roster order.
        /// </summary>
        public List<RBITeam.PitcherInfo> Bullpen
        {
            get { return _bullpen; }
        }

        /// <summary>
        /// Every pitcher of the roster in roster order, used or not.
        /// </summary>
        public List<PlayerData> AllPitchers
        {
            get { return _allPitchers; }
        }

        /// <summary>
        /// True when the last pitcher change took out a pitcher with no stamina left, so the change
        /// was forced.
        /// </summary>
        public bool LastPitcherRemoved
        {
            get { return _lastPitcherRemoved; }
        }

        public List<RBITeam.PitcherInfo> GetAvailablePitchers()
        {
            return new List<RBITeam.PitcherInfo>(_bullpen);
        }

        public List<PlayerData> GetAvailableBatters()
        {
            return new List<PlayerData>(_bench);
        }

        /// <summary>
        /// Batters who have left the game: every slot entry before the current one.
        /// </summary>
        public List<PlayerData> GetSubbedBatters()
        {
            List<PlayerData> result = new List<PlayerData>();
            foreach (List<BatterEntry> slot in _usedBatters)
            {
                // Stopping at Count - 1 skips the current entry: a slot holding A, B, C gives A
                // and B. Roster pitchers are skipped, which drops the pitchers ReplacePitcher
                // stacks into the pitcher's slot; GetSubbedPitchers reports those.
                for (int i = 0; i < slot.Count - 1; ++i)
                {
                    if (!IsPitcher(slot[i].PlayerData))
                    {
                        result.Add(slot[i].PlayerData);
                    }
                }
            }
            return result;
        }

        public List<PlayerData> GetSubbedPitchers()
        {
            List<PlayerData> result = new List<PlayerData>();
            // Every pitcher before the last has left the game; with zero or one pitcher used the
            // list is empty.
            for (int i = 0; i < _usedPitchers.Count - 1; ++i)
            {
                result.Add(_usedPitchers[i].PlayerData);
            }
            return result;
        }

        public List<PlayerData> GetCurrentBattersInBattingOrder()
        {
            List<PlayerData> result = new List<PlayerData>();
            for (int i = 0; i < _usedBatters.Count; ++i)
            {
                // An empty pitcher slot yields null, so the list keeps one element per slot and
                // its indexes match the batting order.
                BatterEntry entry = GetCurrentBatterEntry(i);
                result.Add(entry != null ? entry.PlayerData : null);
            }
            return result;
        }

        public BatterEntry GetCurrentBatterEntry(int index)
        {
            // An index outside the slots throws; an empty slot gives null.
            List<BatterEntry> slot = _usedBatters[index];
            return slot.Count > 0 ? slot[slot.Count - 1] : null;
        }

        public PitcherEntry GetCurrentPitcherEntry()
        {
            // Null until the first ReplacePitcher, or a restore that brings saved pitchers.
            return _usedPitchers.Count > 0 ? _usedPitchers[_usedPitchers.Count - 1] : null;
        }

        public PlayerData GetCurrentPitcherData()
        {
            PitcherEntry entry = GetCurrentPitcherEntry();
            return entry != null ? entry.PlayerData : null;
        }

        /// <summary>
        /// The roster's closer while still in the bullpen, otherwise null.
        /// </summary>
        public PlayerData GetCloserPitcher()
        {
            foreach (RBITeam.PitcherInfo info in _bullpen)
            {
                // Only pitchers still in the bullpen are searched, so once the closer has been
                // used this returns null. The PlayerData is looked up again from the player list
                // of the card's roster type.
                if (info.RotationPosition == RBITeam.kCloserPitcherRotationPosition)
                {
                    return ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(_rosterType).GetPlayer(info.PlayerId);
                }
            }
            return null;
        }

        /// <summary>
        /// The player now at a field position: the current pitcher on the mound, otherwise the
        /// current batter of the slot holding that position.
        /// </summary>
        public PlayerEntry GetCurrentFielderEntry(eDefensePosition position)
        {
            // The mound is answered from the pitcher list, never from the slots, even when a
            // slot's position maps to the pitcher.
            if (position == eDefensePosition.ke_Pitcher)
            {
                return GetCurrentPitcherEntry();
            }

            // The first slot whose position maps to the request wins. The result is null when no
            // slot maps, such as for ke_None, or when the matching slot is empty.
            for (int i = 0; i < _fieldPositions.Count; ++i)
            {
                if (ToDefensePosition(_fieldPositions[i]) == position)
                {
                    return GetCurrentBatterEntry(i);
                }
            }
            return null;
        }

        public BatterEntry GetBatterEntryByPlayerId(int playerId)
        {
            foreach (List<BatterEntry> slot in _usedBatters)
            {
                // Each slot is searched from its newest entry back, but slots are visited in
                // batting order, so a match in an earlier slot wins over one in a later slot.
                for (int i = slot.Count - 1; i >= 0; --i)
                {
                    if (slot[i].PlayerData.Id == playerId)
                    {
                        return slot[i];
                    }
                }
            }
            return null;
        }

        public PitcherEntry GetPitcherEntryByPlayerId(int playerId)
        {
            // Searched newest first, so if a pitcher was used twice the later entry is returned.
            for (int i = _usedPitchers.Count - 1; i >= 0; --i)
            {
                if (_usedPitchers[i].PlayerData.Id == playerId)
                {
                    return _usedPitchers[i];
                }
            }
            return null;
        }

        public PlayerEntry GetPlayerEntryByPlayerId(int playerId)
        {
            // Pitchers come first because a pitcher batting without the DH has both a PitcherEntry
            // and a BatterEntry; this returns the PitcherEntry.
            PitcherEntry pitcher = GetPitcherEntryByPlayerId(playerId);
            if (pitcher != null)
            {
                return pitcher;
            }
            return GetBatterEntryByPlayerId(playerId);
        }

        /// <summary>
        /// Puts a bench player into a batting slot; he keeps the slot's field position.
        /// </summary>
        public void ReplaceBatter(int index, PlayerData newBatter)
        {
            // Removes every bench player with that id, and the player is added to the slot even
            // when he was not on the bench. The new entry starts with empty results and FirstAtBat
            // set.
            _bench.RemoveAll(p => p.Id == newBatter.Id);
            _usedBatters[index].Add(NewBatter(newBatter));
        }

        /// <summary>
        /// Sends a pitcher to the mound; without the DH he also takes the pitcher's batting slot.
        /// </summary>
        public void ReplacePitcher(PlayerData newPitcher, eTeam team)
        {
            PitcherEntry previous = GetCurrentPitcherEntry();
            // Read before the new entry is added, so it looks at the outgoing pitcher; a stamina
            // of zero or below sets it, and the first pitcher of a game always leaves it false.
            _lastPitcherRemoved = previous != null && previous.GameData != null && previous.GameData.Stamina <= 0f;

            // Removed by id; a pitcher not in the bullpen is still sent to the mound.
            _bullpen.RemoveAll(p => p.PlayerId == newPitcher.Id);
            PitcherEntry entry = new PitcherEntry(newPitcher, new GamePlayerData(newPitcher, true, team));
            _usedPitchers.Add(entry);

            if (!_useDesignatedHitter && _pitcherBattingSlot >= 0)
            {
                // The batter entry shares the pitcher entry's GameData object, so in-game state
                // such as stamina is the same through either entry.
                _usedBatters[_pitcherBattingSlot].Add(new BatterEntry(newPitcher, entry.GameData));
            }
        }

        public void IncreaseBattingStat(BatterEntry batterEntry, BattingResults.CumulativeStats stat, int qty)
        {
            // A null entry is ignored and no event fires, so callers can pass the result of a
            // lookup that found no one.
            if (batterEntry == null)
            {
                return;
            }
            batterEntry.BattingResults.IncreaseStat(stat, qty);
            if (OnBattingStatUpdate != null)
            {
                OnBattingStatUpdate(batterEntry, stat, qty);
            }
        }

        /// <summary>
        /// Mirrors IncreaseBattingStat: results are increased first, then OnPitchingStatUpdate
        /// fires with the same stat and amount.
        /// </summary>
        public void IncreasePitchingStat(PitcherEntry pitcherEntry, PitchingResults.CumulativeStats stat, int qty)
        {
            if (pitcherEntry == null)
            {
                return;
            }
            pitcherEntry.PitchingResults.IncreaseStat(stat, qty);
            if (OnPitchingStatUpdate != null)
            {
                OnPitchingStatUpdate(pitcherEntry, stat, qty);
            }
        }

        public void IncreaseFieldingStat(PlayerEntry playerEntry, FieldingResults.CumulativeStats stat, int qty)
        {
            if (playerEntry == null)
            {
                return;
            }
            // Fielding updates raise no event.
            playerEntry.FieldingResults.IncreaseStat(stat, qty);
        }

        /// <summary>
        /// Rebuilds the used batters, bench, pitchers and bullpen from a saved game in progress.
        /// </summary>
        public void RestoreForGameInProgress(ref GameInProgress.TeamData teamData)
        {
            RBIPlayerList players = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(_rosterType);

            // Only slots present both in the card and in the save are restored; a saved slot with
            // no entries leaves the constructor's slot as it was.
            for (int i = 0; i < _usedBatters.Count && i < teamData.UsedBatters.Length; ++i)
            {
                if (teamData.UsedBatters[i].Count == 0)
                {
                    continue;
                }
                // The slot's history is replaced wholesale by fresh entries, and every restored
                // batter has FirstAtBat cleared, including one who had not yet batted.
                _usedBatters[i].Clear();
                foreach (GameInProgress.UsedBatterInfo info in teamData.UsedBatters[i])
                {
                    // Each restored batter gets its own GameData, so a pitcher in the pitcher's
                    // slot no longer shares it with his PitcherEntry as ReplacePitcher set up.
                    BatterEntry entry = NewBatter(players.GetPlayer(info.Id));
                    entry.FirstAtBat = false;
                    // Null saved stats keep the new entry's empty results.
                    if (info.BattingStats != null)
                    {
                        entry.BattingResults = info.BattingStats;
                    }
                    if (info.FieldingStats != null)
                    {
                        entry.FieldingResults = info.FieldingStats;
                    }
                    _usedBatters[i].Add(entry);
                }
            }

            // The bench is rebuilt from the saved ids in their saved order; AllBenchPlayers keeps
            // the constructor's list.
            _bench.Clear();
            foreach (int id in teamData.Bench)
            {
                _bench.Add(players.GetPlayer(id));
            }

            _usedPitchers.Clear();
            foreach (GameInProgress.UsedPitcherInfo info in teamData.UsedPitchers)
            {
                PlayerData pitcher = players.GetPlayer(info.Id);
                PitcherEntry entry = new PitcherEntry(pitcher, new GamePlayerData(pitcher, false, teamData.Team));
                // The saved stamina overwrites whatever the new GamePlayerData started with.
                entry.GameData.Stamina = info.SavedStamina;
                if (info.PitchingStats != null)
                {
                    entry.PitchingResults = info.PitchingStats;
                }
                if (info.FieldingStats != null)
                {
                    entry.FieldingResults = info.FieldingStats;
                }
                _usedPitchers.Add(entry);
            }

            List<int> bullpen = teamData.Bullpen;
            // The bullpen is filtered, not rebuilt: a roster pitcher stays only if the saved list
            // holds his id, so saved ids that are not on the roster add nothing and roster order
            // is kept.
            _bullpen.RemoveAll(p => !bullpen.Contains(p.PlayerId));
        }

        private static BatterEntry NewBatter(PlayerData player)
        {
            // Each batter gets a new GamePlayerData built with the player's own team, whereas
            // ReplacePitcher passes the team it is given.
            return new BatterEntry(player, new GamePlayerData(player, false, player.Team));
        }

        private bool IsPitcher(PlayerData player)
        {
            // Matches by Id against every roster pitcher, used or not.
            foreach (PlayerData pitcher in _allPitchers)
            {
                if (pitcher.Id == player.Id)
                {
                    return true;
                }
            }
            return false;
        }

        private static eDefensePosition ToDefensePosition(eRBITeamPosition position)
        {
            // Both pitcher positions map to the mound; any value not listed gives ke_None, which
            // GetCurrentFielderEntry can then never match.
            switch (position)
            {
                case eRBITeamPosition.StartingPitcher:
                case eRBITeamPosition.ReliefPitcher:
                    return eDefensePosition.ke_Pitcher;
                case eRBITeamPosition.Catcher:
                    return eDefensePosition.ke_Catcher;
                case eRBITeamPosition.FirstBase:
                    return eDefensePosition.ke_FirstBase;
                case eRBITeamPosition.SecondBase:
                    return eDefensePosition.ke_SecondBase;
                case eRBITeamPosition.ThirdBase:
                    return eDefensePosition.ke_ThirdBase;
                case eRBITeamPosition.Shortstop:
                    return eDefensePosition.ke_Shortstop;
                case eRBITeamPosition.LeftField:
                    return eDefensePosition.ke_LeftField;
                case eRBITeamPosition.CenterField:
                    return eDefensePosition.ke_CenterField;
                case eRBITeamPosition.RightField:
                    return eDefensePosition.ke_RightField;
                default:
                    return eDefensePosition.ke_None;
            }
        }
    }
}
