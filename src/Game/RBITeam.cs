/*
 * Builds, checks, stores and exchanges a team roster made of pitchers, reserve player ids and
 * eight batting lineups. The lineups are split three ways: by roster size (16 for classic, any
 * other size for full), by designated hitter (AL lists) or none (NL lists), and into two
 * pitcher-hand slots. A team made with the eTeam constructor is filled through AddPitcher,
 * AddActiveFielder and AddReservePlayer, checked with Validate, and finished with PrepareLineups,
 * which adds the pitcher's batting entry and sorts every list. Callers then read copies through
 * GetRosterData or GetCompleteRosterData and write edits back with UpdateRosterData. Lineups and
 * pitcher order also convert to and from comma-separated strings in the OnlineData methods.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using GameFramework.debug;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Each of the four LineupObj groups holds two lineups. Index 0 and index 1 line up with the
    /// LeftHanded and RightHanded slots of eDatabaseLineupOrder, as mapped in GetCompleteRosterData
    /// and UpdateRosterData.
    /// </summary>
    [System.Serializable]
    public class RBITeam : ISerializable, System.ICloneable
    {

        /// <summary>
        /// One batter in a lineup: a player id, a fielding position and a batting slot. The player
        /// id kPitcherBatterEntryId marks the pitcher's batting entry that PrepareLineups inserts.
        /// </summary>
        [System.Serializable]
        public class LineupEntry : ISerializable, System.ICloneable
        {
            /// <summary>
            /// These key strings are written by GetObjectData and read by the serialization
            /// constructor, so both sides must use the same values or previously stored entries can
            /// no longer be read.
            /// </summary>
            private const string _kRbiPositionKey = "b";
			private const string _kPlayerIdKey = "c";
			private const string _kLineupPositionKey = "d";
			
			[SerializeField]
			public eRBITeamPosition RbiPosition;
			[SerializeField]
			public int PlayerId;
			[SerializeField]
			public int LineupPosition;
			
			/// <summary>
			/// The position is stored as an int and cast back without a range check, so any stored
			/// integer becomes an eRBITeamPosition value.
			/// </summary>
			public LineupEntry(SerializationInfo info, StreamingContext context)
			{
				RbiPosition = (eRBITeamPosition)info.GetInt32(_kRbiPositionKey);
                PlayerId = info.GetInt32(_kPlayerIdKey);
                LineupPosition = info.GetInt32(_kLineupPositionKey);
			}

            public LineupEntry() { }

			public LineupEntry(int playerId, int lineupPos, eRBITeamPosition position)
			{
				PlayerId = playerId;
				RbiPosition = position;
				LineupPosition = lineupPos;
			}
			
			public LineupEntry(LineupEntry otherEntry)
			{
				PlayerId = otherEntry.PlayerId;
				RbiPosition = otherEntry.RbiPosition;
				LineupPosition = otherEntry.LineupPosition;
			}

			/// <summary>
			/// All three fields are value types, so the clone shares no state with the source
			/// entry.
			/// </summary>
			public object Clone()
			{
				return new LineupEntry(PlayerId, LineupPosition, RbiPosition);
			}

			public void GetObjectData(SerializationInfo info, StreamingContext context)
			{
				info.AddValue(_kRbiPositionKey, (int)RbiPosition);
                info.AddValue(_kPlayerIdKey, PlayerId);
                info.AddValue(_kLineupPositionKey, LineupPosition);
			}		
		}

		/// <summary>
		/// Input for one lineup when a fielder is added: the batting order and fielding position.
		/// Within this file it is read only by AddActiveFielder and AddFielderToLineup, and it is
		/// not serialized.
		/// </summary>
		public class LineupData
		{
			public eRBITeamPosition Position;
            public int LineupOrder;
			
			public LineupData(int lineupOrder, eRBITeamPosition position)
			{
                LineupOrder = lineupOrder;
				Position = position;
			}
			
		}

		/// <summary>
		/// One pitcher and a rotation slot. Slots 1 upward are rotation starters,
		/// kCloserPitcherRotationPosition (6) is the closer, and -1 means no slot.
		/// </summary>
		[System.Serializable]
		public class PitcherInfo : ISerializable, System.ICloneable
		{
			private const string _kRotationPositionKey = "a";
			private const string _kPlayerIdKey = "b";
			
			[SerializeField]
			public int RotationPosition;
			[SerializeField]
			public int PlayerId;
			
			public PitcherInfo(SerializationInfo info, StreamingContext context)
			{
				RotationPosition = info.GetInt32(_kRotationPositionKey);
				PlayerId = info.GetInt32(_kPlayerIdKey);
			}

            public PitcherInfo() { }

			public PitcherInfo(int playerId, int rotationPosition)
			{
				PlayerId = playerId;
				RotationPosition = rotationPosition;
			}

			public PitcherInfo(PitcherInfo otherInfo)
			{
				PlayerId = otherInfo.PlayerId;
				RotationPosition = otherInfo.RotationPosition;
			}
			
			public object Clone()
			{
				return new PitcherInfo(PlayerId, RotationPosition);
			}
		
			public void GetObjectData(SerializationInfo info, StreamingContext context)
			{
				info.AddValue(_kRotationPositionKey, RotationPosition);
				info.AddValue(_kPlayerIdKey, PlayerId);
			}		
		}
		
		/// <summary>
		/// A snapshot of one lineup with pitchers and reserves, built from copies. Editing its
		/// lists, including through UpdateLineupFromOnlineData, does not change the RBITeam it came
		/// from.
		/// </summary>
		public class RosterData
		{
			private List<LineupEntry> _fielders; //list of fielders
			private List<PitcherInfo> _pitchers; //list of pitchers
			private List<int> _reserves; //list of reserves, only used for full roster data

			/// <summary>
			/// fielders and pitchers must be non-null. A null reserves list, as passed for classic
			/// rosters, stays null rather than becoming empty.
			/// </summary>
			public RosterData(List<LineupEntry> fielders, List<PitcherInfo> pitchers, List<int> reserves)
			{
				_fielders = new List<LineupEntry>();
				for(int i = 0; i < fielders.Count; i++)
				{
					_fielders.Add(new LineupEntry(fielders[i]));
				}
				
				_pitchers = new List<PitcherInfo>();
				for(int i = 0; i < pitchers.Count; i++)
				{
					_pitchers.Add(new PitcherInfo(pitchers[i]));
				}
				
				if(reserves != null)
				{
					_reserves = new List<int>();
					for (int i = 0; i < reserves.Count; i++)
					{
						_reserves.Add(reserves[i]);
					}
				
				}
				else
				{
					_reserves = null;
				}
			}

            public List<LineupEntry> Fielders
			{
				get { return _fielders; }
			}
			
			public List<PitcherInfo> Pitchers
			{
				get { return _pitchers; }
			}
			
			public List<int> Reserves
			{
				get { return _reserves; }
			}

            /// <summary>
            /// The method appends to the strings the caller passes in. For example, fielders
            /// (position 3, id 17) and (position 5, id 42) added to two empty strings give
            /// positions "3,5" and playerIds "17,42".
            /// </summary>
            public void ConvertLineupToOnlineData(ref string positions, ref string playerIds)
			{
				foreach(LineupEntry entry in _fielders)
				{
					positions += (int)entry.RbiPosition;
					positions += ",";
					playerIds += entry.PlayerId;
					playerIds += ",";
				}

                // TrimEnd removes every trailing comma, including any that already ended the
                // passed-in strings. With no fielders, only those commas are removed.
                char[] delimiterChars = { ',' };

                // Trim off the trailing comma.
				positions = positions.TrimEnd(delimiterChars);
				playerIds = playerIds.TrimEnd(delimiterChars);
			} //converts the teamdata fielders into an esaily parseble string

			/// <summary>
			/// The update is all-or-nothing. A count mismatch or an unparsable entry logs a message
			/// and leaves both the fielders and the reserves unchanged. Both strings must be
			/// non-null, because Split is called on them directly.
			/// </summary>
			public void UpdateLineupFromOnlineData(string positions, string playerIds)
			{
                char[] delimiterChars = { ',' };
                // Splitting an empty string yields one empty element, which fails TryParse later,
                // so empty input leaves the lineup as it was.
                string[] positionStrings = positions.Split(delimiterChars);
                string[] playerIdStrings = playerIds.Split(delimiterChars);
				
				Log.Network("positionStrings.Length = " + positionStrings.Length);
				Log.Network("playerIdStrings.Length = " + playerIdStrings.Length);
				
				if (positionStrings.Length != playerIdStrings.Length)
				{
					Log.Network("Lineup data ignored: position and player id counts differ");
					return;
				}
				
				// Iterate through the strings, creating new fielder objects as we go.
				List<LineupEntry> fielders = new List<LineupEntry>(positionStrings.Length);
				for (int i = 0; i < positionStrings.Length; i++)
				{
                    int playerId;
					int positionValue;
					if (!int.TryParse(playerIdStrings[i], out playerId) || !int.TryParse(positionStrings[i], out positionValue))
					{
						Log.Network("Lineup data ignored: entry " + i + " is not a number");
						return;
					}
					// The batting slot comes from list position rather than from any earlier
					// value. The third id gets LineupPosition 3, so the order of the string is the
					// batting order.
					int lineup = i + 1;
					eRBITeamPosition position = (eRBITeamPosition)positionValue;
					
					fielders.Add(new LineupEntry(playerId, lineup, position));
				}
				
				// Clear the fielders list.
				if(_reserves != null)
				{
					// On success the reserves are emptied, not replaced, since the string format
					// carries none.
					_reserves.Clear();
				}
				// Clearing and refilling in place keeps the same list object, so references
				// obtained from Fielders see the new lineup.
				_fielders.Clear();
				_fielders.AddRange(fielders);
			}
		}
	
		/// <summary>
		/// Holds all four lineups of one roster size at once, indexed by eDatabaseLineupOrder,
		/// together with copies of the pitchers and reserves.
		/// </summary>
		public class CompleteRosterData
		{
			private List<LineupEntry>[] _lineups;
			private List<PitcherInfo> _pitchers; //list of pitchers
			private List<int> _reserves; //list of reserves, only used for full roster data
			
			public CompleteRosterData(List<LineupEntry>[] lineups, List<PitcherInfo> pitchers, List<int> reserves)
			{
                // Exactly four lists are read, so the lineups array must have at least four
                // non-null entries. Every entry is copied, so the source lists stay independent.
                _lineups = new List<LineupEntry>[4];
				for(int i = 0; i < 4; i++)
				{
					_lineups[i] = new List<LineupEntry>();

					for(int j = 0; j < lineups[i].Count; j++)
					{
						_lineups[i].Add(new LineupEntry(lineups[i][j]));
					}
				}
				
				_pitchers = new List<PitcherInfo>();
				for(int i = 0; i < pitchers.Count; i++)
				{
					_pitchers.Add(new PitcherInfo(pitchers[i]));
				}
				
				if(reserves != null)
				{
					_reserves = new List<int>();
					for (int i = 0; i < reserves.Count; i++)
					{
						_reserves.Add(reserves[i]);
					}
				
				}
				else
				{
					_reserves = null;
				}
			}			

			public List<LineupEntry>[] Lineups
			{
				get { return _lineups; }
			}
			
			public List<PitcherInfo> Pitchers
			{
				get { return _pitchers; }
			}
			
			public List<int> Reserves
			{
				get { return _reserves; }
			}
		}

        /// <summary>
        /// Index into CompleteRosterData lineup arrays. Count is the array length used by
        /// GetCompleteRosterData.
        /// </summary>
        public enum eDatabaseLineupOrder
        {
            NL_RightHanded = 0,
            NL_LeftHanded = 1,
            AL_RightHanded = 2,
            AL_LeftHanded = 3,
            Count = 4
        }

        /// <summary>
        /// Wraps a lineup list so lineups can be stored as elements of the team's serialized lists.
        /// </summary>
        [System.Serializable]
        public class LineupObj : ISerializable, System.ICloneable
        {
            private const string _kLineupCountKey = "a";
            private const string _kLineupKey = "b";

            [SerializeField]
            public List<LineupEntry> Lineup = new List<LineupEntry>();

            public LineupObj() { }

            public LineupObj(SerializationInfo info, StreamingContext context)
            {
                Utils.InitializeDeserializedList(ref info, ref Lineup, _kLineupCountKey, _kLineupKey);
            }

            /// <summary>
            /// Deep copy. The clone's list holds new entry objects, so an entry shared between
            /// lineups, such as the pitcher entry from PrepareLineups, becomes separate objects in
            /// each clone.
            /// </summary>
            public object Clone()
            {
                var cloned = new LineupObj();
                cloned.Lineup = Lineup.Select(item => item.Clone() as LineupEntry).ToList();

                return cloned;
            }

            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                Utils.InitializeSerializedList(ref info, ref Lineup, _kLineupCountKey, _kLineupKey);
            }
        }


        /// <summary>
        /// Count and item key pairs for each of the team's seven serialized lists. They are passed
        /// to the Utils helpers in both GetObjectData and the serialization constructor, so the
        /// pairs must match.
        /// </summary>
        private const string _kReservePlayersCountKey = "a";
        private const string _kReservePlayersKey = "b";
        private const string _kClassicPitcherListCountKey = "c";
        private const string _kClassicPitcherListKey = "d";
        private const string _kFullPitcherListCountKey = "e";
        private const string _kFullPitcherListKey = "f";
        private const string _k_NL_Classic_LineupsCountKey = "g";
        private const string _k_NL_Classic_LineupsKey = "h";
        private const string _k_AL_Classic_LineupsCountKey = "i";
        private const string _k_AL_Classic_LineupsKey = "j";
        private const string _k_NL_Full_LineupsCountKey = "k";
        private const string _k_NL_Full_LineupsKey = "l";
        private const string _k_AL_Full_LineupsCountKey = "m";
        private const string _k_AL_Full_LineupsKey = "n";

        [SerializeField]
        private List<int> _reservePlayers;
        [SerializeField]
        private List<PitcherInfo> _classicPitcherList;
        [SerializeField]
        private List<PitcherInfo> _fullPitcherList;
        [SerializeField]
        private List<LineupObj> _NL_Classic_Lineups;
        [SerializeField]
        private List<LineupObj> _AL_Classic_Lineups;
        [SerializeField]
        private List<LineupObj> _NL_Full_Lineups;
        [SerializeField]
        private List<LineupObj> _AL_Full_Lineups;

        /// <summary>
        /// The all-star flag and the four fielder tracking lists are neither serialized nor cloned.
        /// Only the eTeam constructor sets them.
        /// </summary>
        private bool _isAllStarTeam;

        /// <summary>
        /// The fielder lists hold ids accepted by at least one lineup of their kind. The Error
        /// lists hold ids accepted by some but not all four, and Validate rejects the team when an
        /// Error list is non-empty.
        /// </summary>
        private List<int> _classicFielders;
        private List<int> _classicFieldersError;
        private List<int> _fullFielders;
        private List<int> _fullFieldersError;
        
        /// <summary>
        /// Restores only the seven serialized lists. The tracking lists stay null and the all-star
        /// flag stays false, so AddActiveFielder and Validate need an instance built by the eTeam
        /// constructor.
        /// </summary>
        public RBITeam(SerializationInfo info, StreamingContext context)
        {
            Utils.InitializeDeserializedList(ref info, ref _reservePlayers, _kReservePlayersCountKey, _kReservePlayersKey);
            Utils.InitializeDeserializedList(ref info, ref _classicPitcherList, _kClassicPitcherListCountKey, _kClassicPitcherListKey);
            Utils.InitializeDeserializedList(ref info, ref _fullPitcherList, _kFullPitcherListCountKey, _kFullPitcherListKey);
            Utils.InitializeDeserializedList(ref info, ref _NL_Classic_Lineups, _k_NL_Classic_LineupsCountKey, _k_NL_Classic_LineupsKey);
            Utils.InitializeDeserializedList(ref info, ref _AL_Classic_Lineups, _k_AL_Classic_LineupsCountKey, _k_AL_Classic_LineupsKey);
            Utils.InitializeDeserializedList(ref info, ref _NL_Full_Lineups, _k_NL_Full_LineupsCountKey, _k_NL_Full_LineupsKey);
            Utils.InitializeDeserializedList(ref info, ref _AL_Full_Lineups, _k_AL_Full_LineupsCountKey, _k_AL_Full_LineupsKey);
        }

        /// <summary>
        /// Leaves every list null. Clone uses it and then assigns the serialized lists itself.
        /// </summary>
        public RBITeam()
        {

        }

        public RBITeam(eTeam team)
        {
            // True for these two enum values. In this file the flag only lets ValidateFullRoster
            // skip the 25-player total check.
            _isAllStarTeam = team == eTeam.NormalTeamCount || team == eTeam.NL_AllStar;

            _classicFielders = new List<int>();
            _classicFieldersError = new List<int>();
            _fullFielders = new List<int>();
            _fullFieldersError = new List<int>();
            _reservePlayers = new List<int>();
            _classicPitcherList = new List<PitcherInfo>();
            _fullPitcherList = new List<PitcherInfo>();
            _NL_Classic_Lineups = new List<LineupObj>();
            _AL_Classic_Lineups = new List<LineupObj>();
            _NL_Full_Lineups = new List<LineupObj>();
            _AL_Full_Lineups = new List<LineupObj>();

            // Two lineups per group, at indices 0 and 1, which GetRosterData selects by pitcher
            // hand.
            for (int i = 0; i < 2; i++)
            {
                _NL_Classic_Lineups.Add(new LineupObj());
                _AL_Classic_Lineups.Add(new LineupObj());
                _NL_Full_Lineups.Add(new LineupObj());
                _AL_Full_Lineups.Add(new LineupObj());
            }
        }

        public object Clone()
        {
            // The clone comes from the parameterless constructor, so its all-star flag is false
            // and its fielder tracking lists are null. It can be read or serialized, but
            // AddActiveFielder and Validate need the tracking lists.
            var cloned = new RBITeam();

            // Builds a new list holding the same ints.
            cloned._reservePlayers = _reservePlayers.Select(item => item).ToList();
            cloned._classicPitcherList = _classicPitcherList.Select(item => item.Clone() as PitcherInfo).ToList();

            cloned._fullPitcherList = _fullPitcherList.Select(item => item.Clone() as PitcherInfo).ToList();

            cloned._NL_Classic_Lineups = _NL_Classic_Lineups.Select(item => item.Clone() as LineupObj).ToList();
            cloned._AL_Classic_Lineups = _AL_Classic_Lineups.Select(item => item.Clone() as LineupObj).ToList();
            cloned._NL_Full_Lineups = _NL_Full_Lineups.Select(item => item.Clone() as LineupObj).ToList();
            cloned._AL_Full_Lineups = _AL_Full_Lineups.Select(item => item.Clone() as LineupObj).ToList();

            return cloned;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Utils.InitializeSerializedList(ref info, ref _reservePlayers, _kReservePlayersCountKey, _kReservePlayersKey);
            Utils.InitializeSerializedList(ref info, ref _classicPitcherList, _kClassicPitcherListCountKey, _kClassicPitcherListKey);
            Utils.InitializeSerializedList(ref info, ref _fullPitcherList, _kFullPitcherListCountKey, _kFullPitcherListKey);
            Utils.InitializeSerializedList(ref info, ref _NL_Classic_Lineups, _k_NL_Classic_LineupsCountKey, _k_NL_Classic_LineupsKey);
            Utils.InitializeSerializedList(ref info, ref _AL_Classic_Lineups, _k_AL_Classic_LineupsCountKey, _k_AL_Classic_LineupsKey);
            Utils.InitializeSerializedList(ref info, ref _NL_Full_Lineups, _k_NL_Full_LineupsCountKey, _k_NL_Full_LineupsKey);
            Utils.InitializeSerializedList(ref info, ref _AL_Full_Lineups, _k_AL_Full_LineupsCountKey, _k_AL_Full_LineupsKey);
        }

        public List<int> ReservePlayers
        {
            get { return _reservePlayers; }
        }

        public List<PitcherInfo> ClassicPitcherList
        {
            get { return _classicPitcherList; }
        }

        public List<PitcherInfo> FullPitcherList
        {
            get { return _fullPitcherList; }
        }

        /// <summary>
        /// Slot 9 is where the pitcher bats without a designated hitter. A classic roster is 16
        /// players including 4 pitchers, which gives the limit of 16 - 4 = 12 batting orders used
        /// in AddFielderToLineup.
        /// </summary>
        private static readonly int kPitcherDefaultLineupPosition = 9;
        private static readonly int kClassicRosterPitcherCount = 4;
        private static readonly int kMinFullRosterPitcherCount = 7;
        public static readonly int kCloserPitcherRotationPosition = 6;
        public static readonly int kPitcherBatterEntryId = -1;
        public static readonly int kRequiredFielders = 9;

        /// <summary>
        /// Slots 1, 2, 3 and 6 go into both lists, and 4 and 5 only into the full list. For
        /// example, rotation 4 goes to the full list only, while 0 or 7 goes there with slot -1.
        /// The classic list therefore only receives slots 1, 2, 3 and 6 from this method.
        /// </summary>
        public void AddPitcher(int playerId, int rotationPosition)
        {
            switch (rotationPosition)
            {
                case 1:
                case 2:
                case 3:
                case 6:
                    _classicPitcherList.Add(new PitcherInfo(playerId, rotationPosition));
                    _fullPitcherList.Add(new PitcherInfo(playerId, rotationPosition));
                    break;
                case 4:
                case 5:
                    _fullPitcherList.Add(new PitcherInfo(playerId, rotationPosition));
                    break;
                // Any unlisted rotation value is normalised to -1 so SortPitchersByRotation places
                // the pitcher after all slotted ones.
                default:
                    _fullPitcherList.Add(new PitcherInfo(playerId, -1));
                    break;
            }
        }

        /// <summary>
        /// lineupInfo must have at least four entries, read in this order: NL slot 1, NL slot 0, AL
        /// slot 1, AL slot 0. The same four entries are reused for the full lineups.
        /// </summary>
        public void AddActiveFielder(int playerId, List<LineupData> lineupInfo)
        {
            int lineupIndex = 0;
            int lineupCounter = 0;
            // The counter counts how many of the four classic lineups accepted the player.
            lineupCounter = AddFielderToLineup(playerId, lineupInfo[lineupIndex++], _NL_Classic_Lineups[1], true, false) ? lineupCounter + 1 : lineupCounter;
            lineupCounter = AddFielderToLineup(playerId, lineupInfo[lineupIndex++], _NL_Classic_Lineups[0], true, false) ? lineupCounter + 1 : lineupCounter;
            lineupCounter = AddFielderToLineup(playerId, lineupInfo[lineupIndex++], _AL_Classic_Lineups[1], true, true) ? lineupCounter + 1 : lineupCounter;
            lineupCounter = AddFielderToLineup(playerId, lineupInfo[lineupIndex++], _AL_Classic_Lineups[0], true, true) ? lineupCounter + 1 : lineupCounter;

            // For example, if lineupInfo[0] has order 5 and the other three have order 13, only
            // one classic lineup accepts. The player then lands in both _classicFielders and
            // _classicFieldersError, and ValidateClassicRoster fails.
            if (lineupCounter > 0)
            {
                _classicFielders.Add(playerId);
                if (lineupCounter < 4)
                {
                    _classicFieldersError.Add(playerId);
                }
            }

            // Full lineups accept every order, so this counter always reaches 4 and this method
            // never adds to _fullFieldersError.
            lineupCounter = 0;
            lineupIndex = 0;
            lineupCounter = AddFielderToLineup(playerId, lineupInfo[lineupIndex++], _NL_Full_Lineups[1], false, false) ? lineupCounter + 1 : lineupCounter;
            lineupCounter = AddFielderToLineup(playerId, lineupInfo[lineupIndex++], _NL_Full_Lineups[0], false, false) ? lineupCounter + 1 : lineupCounter;
            lineupCounter = AddFielderToLineup(playerId, lineupInfo[lineupIndex++], _AL_Full_Lineups[1], false, true) ? lineupCounter + 1 : lineupCounter;
            lineupCounter = AddFielderToLineup(playerId, lineupInfo[lineupIndex++], _AL_Full_Lineups[0], false, true) ? lineupCounter + 1 : lineupCounter;

            if (lineupCounter > 0)
            {
                _fullFielders.Add(playerId);
                if (lineupCounter < 4)
                {
                    _fullFieldersError.Add(playerId);
                }
            }
        }

        /// <summary>
        /// Adds the player to lineupObj and returns whether it was added. Classic lineups reject
        /// batting orders above 12. Without a designated hitter, orders of 9 or more shift down one
        /// slot.
        /// </summary>
        public bool AddFielderToLineup(int playerId, LineupData lineupData, LineupObj lineupObj, bool isClassic, bool useDH)
        {
            bool retVal = false;
            if (isClassic)
            {
                if (useDH)
                {
                    // 16 - kClassicRosterPitcherCount is 12, so order 13 or higher is rejected and
                    // the method returns false.
                    if (lineupData.LineupOrder <= 16 - kClassicRosterPitcherCount)
                    {
                        lineupObj.Lineup.Add(new LineupEntry(playerId, lineupData.LineupOrder, lineupData.Position));
                        retVal = true;
                    }
                }
                else
                {
                    // Without a designated hitter, orders 9 and above move down one: order 9 is
                    // stored as 10 and order 12 as 13. This frees slot 9 for the pitcher entry
                    // that PrepareLineups adds.
                    int classicLineupPos = lineupData.LineupOrder;
                    if (classicLineupPos >= kPitcherDefaultLineupPosition)
                    {
                        classicLineupPos++;
                    }
                    // The limit is checked against the unshifted order, so order 12 is accepted
                    // and stored as 13.
                    if (lineupData.LineupOrder <= 16 - kClassicRosterPitcherCount)
                    {
                        lineupObj.Lineup.Add(new LineupEntry(playerId, classicLineupPos, lineupData.Position));
                        retVal = true;
                    }
                }
            }
            else
            {
                // Full lineups have no upper limit. The same shift past slot 9 applies only when
                // no designated hitter is used.
                int fullLineupPos = lineupData.LineupOrder;
                if (!useDH && fullLineupPos >= kPitcherDefaultLineupPosition)
                {
                    fullLineupPos++;
                }
                lineupObj.Lineup.Add(new LineupEntry(playerId, fullLineupPos, lineupData.Position));
                retVal = true;
            }
            return retVal;
        }

        public void AddReservePlayer(int playerId)
        {
            _reservePlayers.Add(playerId);
        }

        /// <summary>
        /// The classic roster is checked first, and the full roster is checked only if the classic
        /// one passes.
        /// </summary>
        public bool Validate()
        {
            if (!ValidateClassicRoster())
            {
                return false;
            }
            if (!ValidateFullRoster())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requires no partially accepted fielders, exactly 16 pitchers plus fielders, exactly 4
        /// pitchers, rotation slots 1 through the classic rotation count in order, and the closer
        /// right after them.
        /// </summary>
        private bool ValidateClassicRoster()
        {
            if (_classicFieldersError.Count > 0)
            {
                return false;
            }

            // Reserves are not counted. Pitchers plus fielders must be exactly 16.
            int classicRosterCount = _classicPitcherList.Count + _classicFielders.Count;
            if (classicRosterCount != 16)
            {
                return false;
            }

            if (_classicPitcherList.Count != kClassicRosterPitcherCount)
            {
                return false;
            }

            // The list is read by index, so this passes only when the pitchers are already in
            // rotation order. That holds after PrepareLineups sorts them, or when they were added
            // in order.
            for (int pitchInd = 0; pitchInd < GameSetup._kNumPitchersInClassicRotation; ++pitchInd)
            {
                if (_classicPitcherList[pitchInd].RotationPosition != pitchInd + 1)
                {
                    return false;
                }
            }

            // The entry right after the rotation must hold the closer slot, 6.
            if (_classicPitcherList[GameSetup._kNumPitchersInClassicRotation].RotationPosition != kCloserPitcherRotationPosition)
            {
                return false;
            }

            return true;
        }

        private bool ValidateFullRoster()
        {
            if (_fullFieldersError.Count > 0)
            {
                return false;
            }

            int fullRosterCount = _fullPitcherList.Count + _fullFielders.Count;

            // For example, 9 pitchers and 16 fielders make 25 and pass. Reserves are not counted,
            // and all-star teams skip this check.
            if (!_isAllStarTeam && fullRosterCount != 25)//max count for non all star team
            {
                return false;
            }

            // The full roster needs at least 7 pitchers. The only upper bound is the 25-player
            // total.
            if (_fullPitcherList.Count < kMinFullRosterPitcherCount)
            {
                return false;
            }

            for (int pitchInd = 0; pitchInd < GameSetup._kNumPitchersInFullRotation; ++pitchInd)
            {
                if (_fullPitcherList[pitchInd].RotationPosition != (pitchInd + 1))
                {
                    return false;
                }
            }

            // As in the classic check, the closer must directly follow the last rotation slot, so
            // any -1 pitchers must come after it.
            if (_fullPitcherList[GameSetup._kNumPitchersInFullRotation].RotationPosition != kCloserPitcherRotationPosition)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Call this once after all players are added. Each call adds another pitcher batting entry
        /// to every NL lineup.
        /// </summary>
        public void PrepareLineups()
        {
            // A single entry object is added to all four NL lineups, so a change made to it
            // through one lineup shows in all four. The AL lineups get no pitcher entry.
            LineupEntry pitcherBattingPos = new LineupEntry(kPitcherBatterEntryId, kPitcherDefaultLineupPosition, eRBITeamPosition.StartingPitcher);
            _NL_Classic_Lineups[1].Lineup.Add(pitcherBattingPos);
            _NL_Classic_Lineups[0].Lineup.Add(pitcherBattingPos);
            _NL_Full_Lineups[1].Lineup.Add(pitcherBattingPos);
            _NL_Full_Lineups[0].Lineup.Add(pitcherBattingPos);

            // Sorting by LineupPosition places the pitcher entry at slot 9, between fielder slots
            // 8 and 10 that AddFielderToLineup shifted.
            SortLineupByPosition(_NL_Classic_Lineups[1].Lineup);
            SortLineupByPosition(_NL_Classic_Lineups[0].Lineup);
            SortLineupByPosition(_AL_Classic_Lineups[1].Lineup);
            SortLineupByPosition(_AL_Classic_Lineups[0].Lineup);

            SortLineupByPosition(_NL_Full_Lineups[1].Lineup);
            SortLineupByPosition(_NL_Full_Lineups[0].Lineup);
            SortLineupByPosition(_AL_Full_Lineups[1].Lineup);
            SortLineupByPosition(_AL_Full_Lineups[0].Lineup);

            // Sorting puts the pitcher lists into the order that ValidateClassicRoster and
            // ValidateFullRoster read by index.
            SortPitchersByRotation(_classicPitcherList);
            SortPitchersByRotation(_fullPitcherList);
        }

        private void SortLineupByPosition(List<LineupEntry> lineup)
        {
            lineup.Sort((x, y) => x.LineupPosition.CompareTo(y.LineupPosition));
        }

        /// <summary>
        /// Sorts ascending by rotation slot and places -1 after every numbered slot. For example,
        /// slots 6, -1, 1, 3, 2 become 1, 2, 3, 6, -1.
        /// </summary>
        private void SortPitchersByRotation(List<PitcherInfo> pitchers)
        {
            pitchers.Sort((x, y) =>
                    {
                        if (x.RotationPosition == -1)
                        {
                            return 1;
                        }
                        if (y.RotationPosition == -1)
                        {
                            return -1;
                        }
                        return x.RotationPosition.CompareTo(y.RotationPosition);
                    });
        }

        /// <summary>
        /// Returns a copy of one lineup with its pitchers and reserves. A rosterSize of 16 selects
        /// classic and any other value full. useDH selects the AL lists, and (int)pitcherHand must
        /// be 0 or 1 to index the pair.
        /// </summary>
        public RosterData GetRosterData(bool useDH, eHandedness pitcherHand, int rosterSize)
        {
            List<PitcherInfo> pitchers;
            List<int> reserves;

            List<LineupObj> lineups;
            // Classic rosters carry no reserves, so null is passed and RosterData keeps it null.
            if (rosterSize == 16) //Classic
            {
                if (useDH)
                {
                    lineups = _AL_Classic_Lineups;
                }
                else
                {
                    lineups = _NL_Classic_Lineups;
                }
                pitchers = _classicPitcherList;
                reserves = null;
            }
            else //Full
            {
                if (useDH)
                {
                    lineups = _AL_Full_Lineups;
                }
                else
                {
                    lineups = _NL_Full_Lineups;
                }
                pitchers = _fullPitcherList;
                reserves = _reservePlayers;
            }

            // RosterData copies every entry, so callers cannot change the team's lists or the
            // shared pitcher entry through the result.
            return new RosterData(lineups[(int)pitcherHand].Lineup, pitchers, reserves);
        }

        /// <summary>
        /// Same selection as GetRosterData, but returns all four lineups of one roster size, placed
        /// in the slots named by eDatabaseLineupOrder.
        /// </summary>
        public CompleteRosterData GetCompleteRosterData(int rosterSize)
        {
            List<PitcherInfo> pitchers;
            List<int> reserves;

            // The array has Count (4) slots. Index 0 of each group fills a LeftHanded slot and
            // index 1 a RightHanded slot.
            List<LineupEntry>[] lineups = new List<LineupEntry>[(int)eDatabaseLineupOrder.Count];
            if (rosterSize == 16) //Classic
            {
                lineups[(int)eDatabaseLineupOrder.AL_LeftHanded] = _AL_Classic_Lineups[0].Lineup;
                lineups[(int)eDatabaseLineupOrder.AL_RightHanded] = _AL_Classic_Lineups[1].Lineup;
                lineups[(int)eDatabaseLineupOrder.NL_LeftHanded] = _NL_Classic_Lineups[0].Lineup;
                lineups[(int)eDatabaseLineupOrder.NL_RightHanded] = _NL_Classic_Lineups[1].Lineup;
                pitchers = _classicPitcherList;
                reserves = null;
            }
            else //Full
            {
                lineups[(int)eDatabaseLineupOrder.AL_LeftHanded] = _AL_Full_Lineups[0].Lineup;
                lineups[(int)eDatabaseLineupOrder.AL_RightHanded] = _AL_Full_Lineups[1].Lineup;
                lineups[(int)eDatabaseLineupOrder.NL_LeftHanded] = _NL_Full_Lineups[0].Lineup;
                lineups[(int)eDatabaseLineupOrder.NL_RightHanded] = _NL_Full_Lineups[1].Lineup;
                pitchers = _fullPitcherList;
                reserves = _reservePlayers;
            }

            return new CompleteRosterData(lineups, pitchers, reserves);
        }

        /// <summary>
        /// Replaces the lineups, pitchers and reserves of one roster size with copies from
        /// updatedData. The lists are refilled in place, so references returned by
        /// ClassicPitcherList, FullPitcherList and ReservePlayers see the new contents.
        /// updatedData.Lineups needs four entries, and for a full roster updatedData.Reserves must
        /// be non-null.
        /// </summary>
        public void UpdateRosterData(int rosterSize, CompleteRosterData updatedData)
        {
            List<PitcherInfo> pitchers;
            List<int> reserves;

            if (rosterSize == 16)
            {
                pitchers = _classicPitcherList;
                reserves = null;

                // Entries are copied, so later edits to updatedData do not reach the team.
                _NL_Classic_Lineups[0].Lineup.Clear();
                for (int i = 0; i < updatedData.Lineups[(int)eDatabaseLineupOrder.NL_LeftHanded].Count; ++i)
                {
                    _NL_Classic_Lineups[0].Lineup.Add(new LineupEntry(updatedData.Lineups[(int)eDatabaseLineupOrder.NL_LeftHanded][i]));
                }

                _NL_Classic_Lineups[1].Lineup.Clear();
                for (int i = 0; i < updatedData.Lineups[(int)eDatabaseLineupOrder.NL_RightHanded].Count; ++i)
                {
                    _NL_Classic_Lineups[1].Lineup.Add(new LineupEntry(updatedData.Lineups[(int)eDatabaseLineupOrder.NL_RightHanded][i]));
                }

                _AL_Classic_Lineups[0].Lineup.Clear();
                for (int i = 0; i < updatedData.Lineups[(int)eDatabaseLineupOrder.AL_LeftHanded].Count; ++i)
                {
                    _AL_Classic_Lineups[0].Lineup.Add(new LineupEntry(updatedData.Lineups[(int)eDatabaseLineupOrder.AL_LeftHanded][i]));
                }

                _AL_Classic_Lineups[1].Lineup.Clear();
                for (int i = 0; i < updatedData.Lineups[(int)eDatabaseLineupOrder.AL_RightHanded].Count; ++i)
                {
                    _AL_Classic_Lineups[1].Lineup.Add(new LineupEntry(updatedData.Lineups[(int)eDatabaseLineupOrder.AL_RightHanded][i]));
                }

            }
            else //Normal
            {
                pitchers = _fullPitcherList;
                reserves = _reservePlayers;

                _NL_Full_Lineups[0].Lineup.Clear();
                for (int i = 0; i < updatedData.Lineups[(int)eDatabaseLineupOrder.NL_LeftHanded].Count; ++i)
                {
                    _NL_Full_Lineups[0].Lineup.Add(new LineupEntry(updatedData.Lineups[(int)eDatabaseLineupOrder.NL_LeftHanded][i]));
                }

                _NL_Full_Lineups[1].Lineup.Clear();
                for (int i = 0; i < updatedData.Lineups[(int)eDatabaseLineupOrder.NL_RightHanded].Count; ++i)
                {
                    _NL_Full_Lineups[1].Lineup.Add(new LineupEntry(updatedData.Lineups[(int)eDatabaseLineupOrder.NL_RightHanded][i]));
                }

                _AL_Full_Lineups[0].Lineup.Clear();
                for (int i = 0; i < updatedData.Lineups[(int)eDatabaseLineupOrder.AL_LeftHanded].Count; ++i)
                {
                    _AL_Full_Lineups[0].Lineup.Add(new LineupEntry(updatedData.Lineups[(int)eDatabaseLineupOrder.AL_LeftHanded][i]));
                }

                _AL_Full_Lineups[1].Lineup.Clear();
                for (int i = 0; i < updatedData.Lineups[(int)eDatabaseLineupOrder.AL_RightHanded].Count; ++i)
                {
                    _AL_Full_Lineups[1].Lineup.Add(new LineupEntry(updatedData.Lineups[(int)eDatabaseLineupOrder.AL_RightHanded][i]));
                }
            }

            // Pitchers are taken in the given order, without re-sorting or validation.
            pitchers.Clear();
            for (int i = 0; i < updatedData.Pitchers.Count; ++i)
            {
                pitchers.Add(new PitcherInfo(updatedData.Pitchers[i]));
            }

            // For classic rosters, reserves is null and the team's reserve list is left untouched.
            if (reserves != null)
            {
                reserves.Clear();
                for (int i = 0; i < updatedData.Reserves.Count; ++i)
                {
                    reserves.Add(updatedData.Reserves[i]);
                }
            }
        }

        /// <summary>
        /// Writes only player ids, in list order. Rotation slots are left out because
        /// UpdatePitchersFromOnlineData rebuilds them from that order. The list is chosen by
        /// GlobalData.Instance.RosterSize: 16 selects classic and any other value full.
        /// </summary>
        public string ConvertPitchersToOnlineData()
        {
            List<PitcherInfo> pitcherList;

            if (GlobalData.Instance.RosterSize == 16) //Classic
            {
                pitcherList = ClassicPitcherList;
            }
            else //Full
            {
                pitcherList = FullPitcherList;
            }
            string data = string.Empty;
            foreach (var item in pitcherList)
            {
                data += item.PlayerId;
                data += ",";
            }

            // For example, ids 11, 12 and 13 give "11,12,13", and an empty list gives an empty
            // string.
            char[] delimiterChars = { ',' };
            return data.TrimEnd(delimiterChars);
        }

        /// <summary>
        /// All entries are parsed into a temporary list first. If any entry fails to parse, the
        /// method logs and returns without touching the team, and an empty string fails this way
        /// too.
        /// </summary>
        public void UpdatePitchersFromOnlineData(string pitcherList)
        {
            List<PitcherInfo> pitchers;
            if (GlobalData.Instance.RosterSize == 16) //Classic
            {
                pitchers = ClassicPitcherList;
            }
            else //Full
            {
                pitchers = FullPitcherList;
            }

            char[] delimiterChars = { ',' };
            string[] rotationStrings = pitcherList.Split(delimiterChars);
            List<PitcherInfo> parsedPitchers = new List<PitcherInfo>(rotationStrings.Length);
            // Rotation slots are assigned from list order starting at 1. The pitcher after the
            // rotation becomes the closer, and any later pitcher gets -1.
            int rotationCount = pitchers == ClassicPitcherList ? GameSetup._kNumPitchersInClassicRotation : GameSetup._kNumPitchersInFullRotation;
            // Counts the entries parsed so far, starting at 0. It drives both the slot choice and
            // the index in the log message.
            int rotationPosition = 0;
            foreach (var rotation in rotationStrings)
            {
                int playerId;
                if (!int.TryParse(rotation, out playerId))
                {
                    Log.Network("Pitcher data ignored: entry " + rotationPosition + " is not a number");
                    return;
                }
                // With a rotation count of 3, for example, five ids get slots 1, 2, 3, then 6 for
                // the closer, then -1.
                int slot = rotationPosition < rotationCount ? rotationPosition + 1 : (rotationPosition == rotationCount ? kCloserPitcherRotationPosition : -1);
                parsedPitchers.Add(new PitcherInfo(playerId, slot));
                ++rotationPosition;
            }
            // Refilling in place keeps the list object that ClassicPitcherList or FullPitcherList
            // returns.
            pitchers.Clear();
            pitchers.AddRange(parsedPitchers);
        }
    }
} //namespace Game {
