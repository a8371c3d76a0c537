/*
 * Holds one team's per-player stat records for one roster type, built from a roster by
 * InitLineupStats and saved and loaded through ISerializable. InitLineupStats sizes the array and
 * lays the records out as fielders, then pitchers, then optional reserves, taking pitcher stamina
 * from SimulationDataManager. GetPlayerStatsRecord finds a record by player id, and
 * UpdatePlayerStats uses it to merge another team record into this one player by player, either
 * adding or overwriting.
 */
using System.Runtime.Serialization;

namespace Game
{
    [System.Serializable]
    public class TeamPlayerStats : ISerializable 
    {
        #region Const
        /// <summary>
        /// Keys for SerializationInfo; each player record is stored under _kPlayerStats with its
        /// array index appended, so every index gets its own key.
        /// </summary>
        private const string _kTeamId = "a";
        private const string _kRosterSize = "b";
        private const string _kPlayerStats = "c";
        private const string _kRosterType = "d";
        #endregion
        //-------------------------------------------------------------------------
        #region Private
        private eRosterType _rosterType;
        /// <summary>
        /// Slots can stay null where fielder ids of -1 leave gaps, so every reader checks each slot
        /// for null.
        /// </summary>
        private PlayerStats[] _playerStatsRecords;
        private eTeam _teamId;
        /// <summary>
        /// Length of _playerStatsRecords; serialization, deserialization and lookup loop up to this
        /// count rather than the array length.
        /// </summary>
        private int _rosterSize;
        #endregion
        //-------------------------------------------------------------------------
        #region Public
        /// <summary>
        /// Initializes a new instance of the <see cref="Game.TeamPlayerStats"/> class.
        /// </summary>
        public TeamPlayerStats() 
        {
            _teamId = eTeam.None;  // unintialized
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="Game.TeamPlayerStats"/> class.
        /// </summary>
        /// <param name="info">Info.</param>
        /// <param name="context">Context.</param>
        public TeamPlayerStats(SerializationInfo info, StreamingContext context) 
        {
            // The enums are stored as ints and cast back, so renumbering eTeam or eRosterType
            // changes what saved data loads as.
            _teamId = (eTeam)info.GetInt32(_kTeamId);
            _rosterType = (eRosterType)info.GetInt32(_kRosterType);
            _rosterSize = info.GetInt32(_kRosterSize);
            // The array is rebuilt from the stored size, reading one indexed key per slot, so the
            // size must match the number of records written.
            _playerStatsRecords = new PlayerStats[_rosterSize];
            for( int i = 0; i < _rosterSize; i ++ )
            {
                _playerStatsRecords[i] = (PlayerStats)info.GetValue( _kPlayerStats + i, typeof(PlayerStats) );
            }
        }

        //-------------------------------------------------------------------------
        public eRosterType RosterType
        {
            get { return _rosterType; }
            set { _rosterType = value; }
        }
        //-------------------------------------------------------------------------
        public PlayerStats[] PlayerStatRecords
        {
            get { return _playerStatsRecords; }
        }

        //-------------------------------------------------------------------------
        public eTeam TeamId
        {
            get { return _teamId; }
        }

        //-------------------------------------------------------------------------
        public int RosterSize
        {
            get { return _rosterSize; }
        }

        //-------------------------------------------------------------------------
        #endregion
        //-------------------------------------------------------------------------

        //--------------------------------------------------------------
        public void InitLineupStats( eTeam team, RBITeam.RosterData teamRoster, eRosterType rosterType, bool usingDH )
        {
            _teamId = team;
            _rosterType = rosterType;
            // Without a DH one fielder slot is left out of the count: with 10 fielders, 8 pitchers
            // and no DH the array holds 9 + 8 = 17 records plus any reserves.
            int fieldersToCountSize = teamRoster.Fielders.Count;
            if( !usingDH )
            {
                fieldersToCountSize = fieldersToCountSize - 1;
            }
            _rosterSize = fieldersToCountSize + teamRoster.Pitchers.Count;
            if( teamRoster.Reserves != null )
            {
                _rosterSize += teamRoster.Reserves.Count;  // reserves are optional on 1st practice mode screen
            }
            _playerStatsRecords = new PlayerStats[ _rosterSize ];
            int indexOffSetCorrection = 0;  // when we detect a none(-1) ignore the index # 
            for( int i = 0; i < teamRoster.Fielders.Count; i ++ )  // load the fielders
            {
                int playerId = teamRoster.Fielders[i].PlayerId;
                if( playerId != -1 )
                {
                    _playerStatsRecords[i + indexOffSetCorrection] = new PlayerStats();
                    _playerStatsRecords[i + indexOffSetCorrection].InitRecord( playerId, 0.0f );
                }
                else
                {
                    // Each -1 fielder id pulls the following fielders back one index, so with one
                    // -1 among 10 fielders the nine real fielders fill indices 0 to 8.
                    indexOffSetCorrection -= 1;
                }
            }
            // Pitchers start at the counted fielder size, whatever number of fielder records was
            // actually written.
            int arrayIndexOffset = fieldersToCountSize;
            for( int i = arrayIndexOffset; i < (arrayIndexOffset + teamRoster.Pitchers.Count); i ++ )  // load the pitchers
            {
                _playerStatsRecords[i] = new PlayerStats();
                int PId = teamRoster.Pitchers[i - arrayIndexOffset].PlayerId;
                // Pitcher stamina comes from the simulation data for this roster type; a player
                // whose PitchingStats is null starts with 0.
                PitchingStats PS = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList( _rosterType ).GetPlayer( PId ).PitchingStats;
                float curStamina = 0.0f;
                if( PS != null )
                {
                    curStamina = PS.Stamina;
                }
                _playerStatsRecords[i].InitRecord( PId, curStamina );
            }
            if( teamRoster.Reserves != null )
            {
                // Reserves follow straight after the pitchers.
                arrayIndexOffset += teamRoster.Pitchers.Count;
                for( int i = arrayIndexOffset; i < (arrayIndexOffset + teamRoster.Reserves.Count); i ++ )  // load the reserves
                {
                    _playerStatsRecords[i ] = new PlayerStats();
                    int reserveId = teamRoster.Reserves[ (i - arrayIndexOffset) ];
                    float reserveMaxStamina = 0.0f;
                    PlayerData playerData = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList( _rosterType ).GetPlayer( reserveId );
                    // Only reserves whose natural position is a pitcher get a stamina value; the
                    // rest start at 0.
                    if( playerData.NaturalPosition.IsPitcher() )
                    {
                        reserveMaxStamina = playerData.PitchingStats.Stamina;
                    }
                    _playerStatsRecords[i].InitRecord( reserveId, reserveMaxStamina );
                }
            }
        }

        // ------------------------------------------------------------------------
        /// <summary>
        /// Writes the current class data into the serialization info.
        /// </summary>
        /// <param name="info">Info.</param>
        /// <param name="context">Context.</param>
        public void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            info.AddValue( _kTeamId, (int)_teamId );
            info.AddValue( _kRosterType, (int)_rosterType );
            info.AddValue( _kRosterSize, _rosterSize );
            for( int i = 0; i < _rosterSize; i ++ )
            {
                // Each record goes under its own indexed key with its declared type, mirroring the
                // indexed GetValue calls in the deserializing constructor.
                info.AddValue( _kPlayerStats + i, _playerStatsRecords[i], typeof(PlayerStats) );
            }
        }

        //-------------------------------------------------------------------------
        public PlayerStats GetPlayerStatsRecord( int playerId )
        {
            for( int i = 0; i < _rosterSize; i ++ )
            {
                // Null slots are skipped; the first record with a matching id wins.
                if( _playerStatsRecords[i] != null && _playerStatsRecords[i].Id == playerId )
                {
                    return( _playerStatsRecords[i] );
                }
            }
            // A missing id yields a new record with id -1 that is not stored in the array, so any
            // change made to it is lost.
            return( new PlayerStats() );  // player hasn't been added yet
        }

        //--------------------------------------------------------------
        public void UpdatePlayerStats( TeamPlayerStats gameStats, bool overwriteStats = false )
        {
            // Iterates the other team's whole array, so that array must not be null; null entries
            // are skipped.
            foreach( PlayerStats pGS in gameStats.PlayerStatRecords )
            {
                if( pGS != null )
                {
                    if( overwriteStats )
                    {
                        // Overwrites the matching record's counters with the incoming values
                        // instead of adding them.
                        GetPlayerStatsRecord( pGS.Id ).SetPlayerStats( pGS );  // force totals to this prevents issues if you practice game and simulate it
                    }
                    else
                    {
                        // Adds one game's counters to the matching record. For an id not found in
                        // this team, the lookup returns a fresh record with id -1, whose id check
                        // in UpdatePlayerStats fails for any other id, so nothing is added.
                        GetPlayerStatsRecord( pGS.Id ).UpdatePlayerStats( pGS );
                    }
                }
            }
        }
    }
}
