/*
 * Holds one player's batting, pitching and stamina counters, turns them into rate statistics such
 * as ERA, WHIP, OBP, OPS and batting average, and reads and writes them through ISerializable
 * under short string keys. A record normally starts with InitRecord, which sets the id, zeroes
 * every counter and sets both stamina values; the parameterless constructor alone leaves the id at
 * -1. Counters then change one at a time through UpdatePlayerStat (adding) or SetPlayerStat
 * (overwriting). They can also change in bulk from another record through UpdatePlayerStats
 * (adding) and SetPlayerStats (copying), which act only when the ids match unless adding is
 * forced. The Get methods only read the counters, so they can be called in any order and as often
 * as needed.
 */
using System.Runtime.Serialization;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Because the class implements ISerializable, the formatter calls GetObjectData to write it
    /// and the (SerializationInfo, StreamingContext) constructor to read it back; those two must
    /// agree on the key and type of every field.
    /// </summary>
    [System.Serializable]
    public class PlayerStats : ISerializable 
    {
        //-------------------------------------------------------------------------
        public enum eStats  // used in practice mode
        {
            /// <summary>
            /// Each member selects exactly one field in the switches of UpdatePlayerStat and
            /// SetPlayerStat, so a new member needs a case in both, or it falls to the default case
            /// there and changes nothing.
            /// </summary>
            BatterGames,
            AtBats,
            Runs,
            Hits,
            RunsBattedIn,
            Doubles,
            Triples,
            HomeRuns,
            StrikeOuts,
            StolenBases,
            CaughtStealing,
            Walks,
            HitByPitch,
            SacFly,
            PitcherGames,
            GamesStarted,
            OutsRecorded,
            StrikeOutsThrown,
            HitsAgainst,
            HomeRunsAgainst,
            RunsAgainst,
            AtBatsAgainst,
            WalksAgainst,
            EarnedRuns,
            Wins,
            Losses,
            Saves,
            /// <summary>
            /// The last two members are the only ones backed by float fields; the int quantity
            /// passed with them is widened to float.
            /// </summary>
            SavedStamina,
            MaxStamina,
        }

        //-------------------------------------------------------------------------
        #region Const
        private const string _kId = "a";
        /// <summary>
        /// Each constant is the key for one field in SerializationInfo, used by both the
        /// deserializing constructor and GetObjectData. Changing a value means saved data no longer
        /// loads, because GetInt32 throws when its key is missing, and every key must differ from
        /// every other key in this record.
        /// </summary>
        private const string _kRuns = "b";
        private const string _kHomeRuns = "c";
        private const string _kStrikeOuts = "d";
        private const string _kOutsRecorded = "e";
        private const string _kStrikeOutsThrown = "f";
        private const string _kHomeRunsAgainst = "g";
        private const string _kRunsBattedIn = "h";
        private const string _kDoubles = "i";
        private const string _kTriples = "j";
        private const string _kStolenBases = "k";
        private const string _kCaughtStealing = "l";
        private const string _kWalks = "m";
        private const string _kHitByPitch = "n";
        private const string _kRunsAgainst = "o";
        private const string _kWalksAgainst = "p";
        private const string _kEarnedRuns = "q";
        private const string _kHits = "r";
        private const string _kHitsAgainst = "s";
        private const string _kSacFly = "t";
        private const string _kAtBat = "u";
        private const string _kAtBatAgainst = "v";
        private const string _kWins = "w";
        private const string _kLosses = "x";
        private const string _kSaves = "y";
        private const string _kBatterGames = "z";
        /// <summary>
        /// Keys from here on are two letters long; they only need to stay distinct from every other
        /// key in this record.
        /// </summary>
        private const string _kPitcherGames = "aa";
        private const string _kGamesStarted = "bb";
        private const string _kSavedStamina = "cc";
        private const string _kMaxStamina = "dd";
        #endregion
        //-------------------------------------------------------------------------
        #region Private
        private int _id;
        /// <summary>
        /// Batting counters: plain totals that InitRecord zeroes, UpdatePlayerStats adds to and
        /// SetPlayerStats overwrites.
        /// </summary>
        private int _batterGames;
        private int _atBats;
        private int _runs;
        private int _hits;
        private int _runsBattedIn;
        private int _doubles;
        private int _triples;
        private int _homeRuns;
        private int _strikeOuts;
        private int _stolenBases;
        private int _caughtStealing;
        private int _walks;
        private int _hitByPitch;
        private int _sacFly;
        /// <summary>
        /// Pitching counters. _outsRecorded is kept in outs, not innings, and is divided by 3 to
        /// get innings in ERA, WHIP and the innings-pitched getters.
        /// </summary>
        private int _pitcherGames;
        private int _gamesStarted;
        private int _outsRecorded;
        private int _strikeOutsThrown;
        private int _hitsAgainst;
        private int _homeRunsAgainst;
        private int _runsAgainst;
        private int _atBatsAgainst;
        private int _walksAgainst;
        private int _earnedRuns;
        private int _wins;
        private int _losses;
        private int _saves;
        /// <summary>
        /// Current stamina. When another record is merged in through UpdatePlayerStats or copied
        /// through SetPlayerStats, this value is replaced, not summed.
        /// </summary>
        private float _savedStamina;
        /// <summary>
        /// Stamina ceiling, set by InitRecord and changed afterwards only through the MaxStamina
        /// property or the eStats.MaxStamina cases; the bulk merge and copy methods leave it as it
        /// is.
        /// </summary>
        private float _maxStamina;
        #endregion
        //-------------------------------------------------------------------------
        #region Public
        /// <summary>
        /// Initializes a new instance of the <see cref="Game.PlayerStats"/> class.
        /// </summary>
        public PlayerStats() 
        {
            // The other fields keep their default of zero, so every rate getter returns 0 on such
            // a record.
            _id = -1;  // so we can tell a record was created without an ID, UI can skip it
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="Game.PlayerStats"/> class from data.
        /// </summary>
        /// <param name="info">Info.</param>
        /// <param name="context">Context.</param>
        public PlayerStats(SerializationInfo info, StreamingContext context) 
        {
            // Every key must be present in info, because GetInt32 and GetSingle throw a
            // SerializationException when a name is missing, so data lacking any of these keys
            // cannot be read here.
            _id = info.GetInt32(_kId);
            _batterGames = info.GetInt32(_kBatterGames);
            _atBats = info.GetInt32(_kAtBat);
            _runs = info.GetInt32(_kRuns);
            _hits = info.GetInt32(_kHits);
            _runsBattedIn = info.GetInt32(_kRunsBattedIn);
            _doubles = info.GetInt32(_kDoubles);
            _triples = info.GetInt32(_kTriples);
            _homeRuns = info.GetInt32(_kHomeRuns);
            _strikeOuts = info.GetInt32(_kStrikeOuts);
            _stolenBases = info.GetInt32(_kStolenBases);
            _caughtStealing = info.GetInt32(_kCaughtStealing);
            _walks = info.GetInt32(_kWalks);
            _hitByPitch = info.GetInt32(_kHitByPitch);
            _sacFly = info.GetInt32(_kSacFly);
            _pitcherGames = info.GetInt32(_kPitcherGames);
            _gamesStarted = info.GetInt32(_kGamesStarted);
            _outsRecorded = info.GetInt32(_kOutsRecorded);
            _strikeOutsThrown = info.GetInt32(_kStrikeOutsThrown);
            _hitsAgainst = info.GetInt32(_kHitsAgainst);
            _homeRunsAgainst = info.GetInt32(_kHomeRunsAgainst);
            _runsAgainst = info.GetInt32(_kRunsAgainst);
            _atBatsAgainst = info.GetInt32(_kAtBatAgainst);
            _walksAgainst = info.GetInt32(_kWalksAgainst);
            _earnedRuns = info.GetInt32(_kEarnedRuns);
            _wins = info.GetInt32(_kWins);
            _losses = info.GetInt32(_kLosses);
            _saves = info.GetInt32(_kSaves);
            // The two stamina values are read with GetSingle because GetObjectData writes them as
            // float.
            _savedStamina = info.GetSingle(_kSavedStamina);
            _maxStamina = info.GetSingle(_kMaxStamina);
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// Gets the player identifier.
        /// </summary>
        public int Id
        {
            // Read-only. The id changes only through InitRecord or deserialization, and it is the
            // value UpdatePlayerStats and SetPlayerStats compare before touching any counter.
            get { return _id; }
        }

        //-------------------------------------------------------------------------
        public int BatterGames
        {
            get { return _batterGames; }
            set { _batterGames = value; }
        }

        //-------------------------------------------------------------------------
        public int AtBats
        {
            get { return _atBats; }
            set { _atBats = value; }
        }

        //-------------------------------------------------------------------------
        public int Runs
        {
            get { return _runs; }
            set { _runs = value; }
        }

        //-------------------------------------------------------------------------
        public int Hits
        {
            get { return _hits; }
            set { _hits = value; }
        }

        //-------------------------------------------------------------------------
        public int RunsBattedIn
        {
            get { return _runsBattedIn; }
            set { _runsBattedIn = value; }
        }

        //-------------------------------------------------------------------------
        public int Doubles
        {
            get { return _doubles; }
            set { _doubles = value; }
        }

        //-------------------------------------------------------------------------
        public int Triples
        {
            get { return _triples; }
            set { _triples = value; }
        }

        //-------------------------------------------------------------------------
        public int HomeRuns
        {
            get { return _homeRuns; }
            set { _homeRuns = value; }
        }

        //-------------------------------------------------------------------------
        public int StrikeOuts
        {
            get { return _strikeOuts; }
            set { _strikeOuts = value; }
        }

        //-------------------------------------------------------------------------
        public int StolenBases
        {
            get { return _stolenBases; }
            set { _stolenBases = value; }
        }

        //-------------------------------------------------------------------------
        public int CaughtStealing
        {
            get { return _caughtStealing; }
            set { _caughtStealing = value; }
        }

        //-------------------------------------------------------------------------
        public int Walks
        {
            get { return _walks; }
            set { _walks = value; }
        }

        //-------------------------------------------------------------------------
        public int HitByPitch
        {
            get { return _hitByPitch; }
            set { _hitByPitch = value; }
        }

        //-------------------------------------------------------------------------
        public int SacFly
        {
            get { return _sacFly; }
            set { _sacFly = value; }
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the pitcher games.
        /// </summary>
        /// <value>The pitcher games.</value>
        public int PitcherGames
        {
            get { return _pitcherGames; }
            set { _pitcherGames = value; }
        }

        //-------------------------------------------------------------------------
        public int GamesStarted
        {
            get { return _gamesStarted; }
            set { _gamesStarted = value; }
        }

        //-------------------------------------------------------------------------
        public int OutsRecorded
        {
            // Counted in outs: three outs make one inning in every rate getter below.
            get { return _outsRecorded; }
            set { _outsRecorded = value; }
        }

        //-------------------------------------------------------------------------
        public int StrikeOutsThrown
        {
            get { return _strikeOutsThrown; }
            set { _strikeOutsThrown = value; }
        }

        //-------------------------------------------------------------------------
        public int HitsAgainst
        {
            get { return _hitsAgainst; }
            set { _hitsAgainst = value; }
        }

        //-------------------------------------------------------------------------
        public int HomeRunsAgainst
        {
            get { return _homeRunsAgainst; }
            set { _homeRunsAgainst = value; }
        }

        //-------------------------------------------------------------------------
        public int RunsAgainst
        {
            get { return _runsAgainst; }
            set { _runsAgainst = value; }
        }

        //-------------------------------------------------------------------------
        public int AtBatsAgainst
        {
            get { return _atBatsAgainst; }
            set { _atBatsAgainst = value; }
        }

        //-------------------------------------------------------------------------
        public int WalksAgainst
        {
            get { return _walksAgainst; }
            set { _walksAgainst = value; }
        }

        //-------------------------------------------------------------------------
        public int EarnedRuns
        {
            get { return _earnedRuns; }
            set { _earnedRuns = value; }
        }

        //-------------------------------------------------------------------------
        public int Wins
        {
            get { return _wins; }
            set { _wins = value; }
        }

        //-------------------------------------------------------------------------
        public int Losses
        {
            get { return _losses; }
            set { _losses = value; }
        }

        //-------------------------------------------------------------------------
        public int Saves
        {
            get { return _saves; }
            set { _saves = value; }
        }

        //-------------------------------------------------------------------------
        public float SavedStamina
        {
            get { return _savedStamina; }
            set { _savedStamina = value; }
        }

        //-------------------------------------------------------------------------
        public float MaxStamina
        {
            get { return _maxStamina; }
            set { _maxStamina = value; }
        }
        //-------------------------------------------------------------------------
        /// <summary>
        /// Gets the earned run average.
        /// </summary>
        /// <returns>The ERA.</returns>
        public float GetERA()
        {
            // With no outs there are no innings to divide by, so any earned run gives positive
            // infinity and none gives 0.
            if( _outsRecorded == 0 )
            {
                if( _earnedRuns > 0 )
                {
                    return float.PositiveInfinity;
                }
                else
                {
                    return 0.0f;
                }
            }
            else
            {
                // Innings are outs divided by 3 in float, so partial innings count. For example 3
                // earned runs over 27 outs is 3 / 9 * 9 = 3.0, and 2 earned runs over 10 outs is 2
                // / 3.333 * 9 = 5.4.
                return( (_earnedRuns) / ((float)_outsRecorded / 3.0f) ) * 9.0f;  // ERA in terms of innings pitched
            }
        }

        //-------------------------------------------------------------------------
        public string GetERAasString()
        {
            // Same test as the infinity branch of GetERA, caught here so the text is INF instead
            // of the formatting of float.PositiveInfinity.
            if( _outsRecorded == 0 && _earnedRuns > 0 )
            {
                return( "INF" );  // avoid 0 divide since no outs recorded, use INF symbol instead
            }
            else  // standard calc which allows a 0 ERA result
            {
                // Zero outs with zero earned runs also comes here; GetERA returns 0 for it, which
                // prints as 0.00, and 5.4 prints as 5.40.
                return( GetERA().ToString("0.00") );  // 2 decimal pts
            }
        }

        //-------------------------------------------------------------------------
        public float GetInningsPitched()
        {
            // The division is done on ints before the result becomes a float, so the fraction is
            // dropped: 10 outs give 3, not 3.333.
            return( _outsRecorded / 3 );
        }

        //-------------------------------------------------------------------------
        public string GetInningsPitchedAsString()
        {
            // Baseball notation, where the digit after the point counts leftover outs, not tenths:
            // 10 outs give 3 full innings and 1 out, shown as 3.1, and 0 outs give 0.0.
            string result = (_outsRecorded / 3).ToString() + "." + ((_outsRecorded % 3)).ToString();
            return( result );
        }

        //-------------------------------------------------------------------------
        public float GetPitchingAvg()
        {
            // No at-bats against returns 0 instead of dividing by zero.
            if( _atBatsAgainst == 0 )
            {
                return( 0.0f );
            }
            // Both operands are cast, so the division is done in float: 25 hits over 100 at-bats
            // gives 0.25.
            return( (float)_hitsAgainst / (float)_atBatsAgainst );
        }

        //-------------------------------------------------------------------------
        public string GetPitchingAvgAsString()
        {
            // The # placeholder drops the leading zero, so 0.25 prints as .250 and 0 prints as
            // .000, while a value of 1 prints as 1.000.
            return( GetPitchingAvg().ToString("#.000") );
        }

        //-------------------------------------------------------------------------
        public float GetWHIP()
        {
            // Hits plus walks allowed; it decides the infinity case and is the numerator of the
            // ratio.
            int WHcombined = ( _hitsAgainst + _walksAgainst );
            if( _outsRecorded == 0 )
            {
                if( WHcombined > 0 )
                {
                    return float.PositiveInfinity;
                }
                else
                {
                    return 0.0f;
                }
            }
            else
			{
				// Divides by innings as outs / 3 in float: 5 hits and 2 walks over 21 outs gives 7
				// / 7 = 1.0.
				return( (float)WHcombined ) / ((float)_outsRecorded / 3.0f);
            }
        }

        //-------------------------------------------------------------------------
        public string GetWHIPasString()
        {
            // Recomputed so the case where GetWHIP would return infinity can be caught and printed
            // as INF.
            int WHcombined = ( _hitsAgainst + _walksAgainst );
            if( _outsRecorded == 0 && WHcombined > 0 )
            {
                return( "INF" );  // avoid 0 divide since no outs recorded, use INF symbol instead
            }
            else  // standard calc which allows a 0 result
            {
                // Zero outs with no hits and no walks reaches this branch and prints 0.00.
                return( GetWHIP().ToString("0.00") );  // 2 decimal pts
            }
        }

        //-------------------------------------------------------------------------
        public float GetOBP()
        {
            // Sacrifice flies count in the denominator but not in the numerator, so they lower the
            // result.
            int denominator = ( _atBats + _walks + _hitByPitch + _sacFly );
            if( denominator == 0 )
            {
                return( 0.0f );
            }
            // For example 30 hits, 10 walks and 2 hit-by-pitch over 100 at-bats, 10 walks, 2
            // hit-by-pitch and 3 sacrifice flies gives 42 / 115, about 0.365.
            return( (float)( _hits + _walks + _hitByPitch ) / (float)denominator );
        }

        //-------------------------------------------------------------------------
        public string GetOBPasString()
        {
            return( GetOBP().ToString("#.000") );
        }

        //-------------------------------------------------------------------------
        /// <remarks>
        /// calc doubles and triples as 2 and 3 times normal hit value
        /// </remarks>
        public float GetOPS()
        {
            // Checked on at-bats only because they are the slugging divisor; GetOBP guards its own
            // denominator.
            if( _atBats == 0 )
            {
                return( 0.0f );
            }
            // Singles: hits minus every extra-base hit. This holds only if _hits already includes
            // doubles, triples and home runs; otherwise the count can go negative.
            float _normalHitTotal = (float)( _hits - _doubles - _triples - _homeRuns );
            float _extraBasesHits = (float)( (_doubles * 2.0f) + (_triples * 3.0f) + (_homeRuns * 4.0f ) );  // home runs count as 4 bases
            // OBP plus total bases per at-bat. With 100 at-bats and 30 hits, of which 5 are
            // doubles, 1 a triple and 4 home runs, singles are 20 and total bases 20 + 10 + 3 + 16
            // = 49, so the result is OBP + 0.49.
            return( GetOBP() + ( ( _normalHitTotal + _extraBasesHits  ) / (float)_atBats ) );
        }

        //-------------------------------------------------------------------------
        public string GetOPSasString()
        {
            // OPS can pass 1, in which case the integer part is printed, as in 1.235; below 1 the
            // leading zero is dropped.
            return( GetOPS().ToString("#.000") );
        }
        //-------------------------------------------------------------------------
        public float GetAVG()
        {
            if( _atBats == 0 )
            {
                return( 0.0f );
            }
            // Hits over at-bats in float; the zero check above keeps 0 at-bats from dividing by
            // zero.
            return( (float)_hits / (float)_atBats );
        }

        //-------------------------------------------------------------------------
        public string GetAVGasString()
        {
            // Same three-decimal format without a leading zero as the other averages.
            return( GetAVG().ToString("#.000") );
        }

        //-------------------------------------------------------------------------
        #endregion
        //-------------------------------------------------------------------------

        //-------------------------------------------------------------------------
        #region Stat Mangement
        /// <summary>
        /// Initializes the record.
        /// Resets any existing stats and sets the player id and stamina
        /// </summary>
        /// <param name="playerId">Player identifier.</param>
        public void InitRecord( int playerId, float maxStamina )
        {
            // Every counter is reset, so calling this on a used record discards its history;
            // InitLineupStats calls it on each new record with the player's id.
            _id = playerId;
            _batterGames = 0;
            _atBats = 0;
            _runs = 0;
            _hits = 0;
            _runsBattedIn = 0;
            _doubles = 0;
            _triples = 0;
            _homeRuns = 0;
            _strikeOuts = 0;
            _stolenBases = 0;
            _caughtStealing = 0;
            _walks = 0;
            _hitByPitch = 0;
            _sacFly = 0;
            _pitcherGames = 0;
            _gamesStarted = 0;
            _outsRecorded = 0;
            _strikeOutsThrown = 0;
            _hitsAgainst = 0;
            _homeRunsAgainst = 0;
            _runsAgainst = 0;
            _atBatsAgainst = 0;
            _walksAgainst = 0;
            _earnedRuns = 0;
            _wins = 0;
            _losses = 0;
            _saves = 0;
            // Both stamina values start at the given maximum; InitLineupStats passes 0 for
            // fielders and for reserves who are not pitchers.
            _savedStamina = maxStamina;
            _maxStamina = maxStamina;
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// Updates the player stats.
        /// </summary>
        /// <param name="statsFromGame">Stats from game.</param>
        /// <param name="forceTotal">If set to <c>true</c> force total.</param>
        public void UpdatePlayerStats( PlayerStats statsFromGame, bool forceTotal = false )
        {
            // Adds only when the other record has the same id, unless forceTotal is set, in which
            // case any record is added in, including one with id -1 or another player's id; the id
            // itself is never changed here.
            if( statsFromGame.Id == _id || forceTotal )
            {
                // Every counting stat is summed, so passing the same game record twice counts it
                // twice; in the default unchecked context int addition wraps past int.MaxValue
                // without an error.
                _batterGames += statsFromGame._batterGames;
                _atBats += statsFromGame._atBats;
                _runs += statsFromGame._runs;
                _hits += statsFromGame._hits;
                _runsBattedIn += statsFromGame._runsBattedIn;
                _doubles += statsFromGame._doubles;
                _triples += statsFromGame._triples;
                _homeRuns += statsFromGame._homeRuns;
                _strikeOuts += statsFromGame._strikeOuts;
                _stolenBases += statsFromGame._stolenBases;
                _caughtStealing += statsFromGame._caughtStealing;
                _walks += statsFromGame._walks;
                _hitByPitch += statsFromGame._hitByPitch;
                _sacFly += statsFromGame._sacFly;
                _pitcherGames += statsFromGame._pitcherGames;
                _gamesStarted += statsFromGame._gamesStarted;
                _outsRecorded += statsFromGame._outsRecorded;
                _strikeOutsThrown += statsFromGame._strikeOutsThrown;
                _hitsAgainst += statsFromGame._hitsAgainst;
                _homeRunsAgainst += statsFromGame._homeRunsAgainst;
                _runsAgainst += statsFromGame._runsAgainst;
                _atBatsAgainst += statsFromGame._atBatsAgainst;
                _walksAgainst += statsFromGame._walksAgainst;
                _earnedRuns += statsFromGame._earnedRuns;
                _wins += statsFromGame._wins;
                _losses += statsFromGame._losses;
                _saves += statsFromGame._saves;
                // Stamina is replaced with the incoming value, not summed, and _maxStamina is not
                // touched.
                _savedStamina = statsFromGame._savedStamina;
            }
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// Sets the player stats.
        /// </summary>
        /// <param name="statsFromGame">Stats from game.</param>
        public void SetPlayerStats( PlayerStats statsFromGame )
        {
            // Copies only when the ids match; with no force flag, a record with a different id is
            // ignored without any signal.
            if( statsFromGame.Id == _id )
            {
                // Every counter is overwritten, not added, so this suits an incoming record that
                // already holds running totals rather than one game's increments.
                _batterGames = statsFromGame._batterGames;
                _atBats = statsFromGame._atBats;
                _runs = statsFromGame._runs;
                _hits = statsFromGame._hits;
                _runsBattedIn = statsFromGame._runsBattedIn;
                _doubles = statsFromGame._doubles;
                _triples = statsFromGame._triples;
                _homeRuns = statsFromGame._homeRuns;
                _strikeOuts = statsFromGame._strikeOuts;
                _stolenBases = statsFromGame._stolenBases;
                _caughtStealing = statsFromGame._caughtStealing;
                _walks = statsFromGame._walks;
                _hitByPitch = statsFromGame._hitByPitch;
                _sacFly = statsFromGame._sacFly;
                _pitcherGames = statsFromGame._pitcherGames;
                _gamesStarted = statsFromGame._gamesStarted;
                _outsRecorded = statsFromGame._outsRecorded;
                _strikeOutsThrown = statsFromGame._strikeOutsThrown;
                _hitsAgainst = statsFromGame._hitsAgainst;
                _homeRunsAgainst = statsFromGame._homeRunsAgainst;
                _runsAgainst = statsFromGame._runsAgainst;
                _atBatsAgainst = statsFromGame._atBatsAgainst;
                _walksAgainst = statsFromGame._walksAgainst;
                _earnedRuns = statsFromGame._earnedRuns;
                _wins = statsFromGame._wins;
                _losses = statsFromGame._losses;
                _saves = statsFromGame._saves;
                // As in UpdatePlayerStats, the id and _maxStamina keep their current values.
                _savedStamina = statsFromGame._savedStamina;
            }
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// Update a particular stat. Param is stat from the enum list.
        /// </summary>
        public void UpdatePlayerStat( PlayerStats.eStats stat, int qty = 1 )
        {
            // qty defaults to 1 for counting a single event; a negative qty subtracts. An enum
            // value not listed below reaches the default case and does nothing.
            switch( stat )
            {
                case PlayerStats.eStats.BatterGames :
                    _batterGames += qty;
                    break;
                case PlayerStats.eStats.AtBats :
                    _atBats += qty;
                    break;
                case PlayerStats.eStats.Runs :
                    _runs += qty;
                    break;
                case PlayerStats.eStats.Hits :
                    _hits += qty;
                    break;
                case PlayerStats.eStats.RunsBattedIn :
                    _runsBattedIn += qty;
                    break;
                case PlayerStats.eStats.Doubles :
                    _doubles += qty;
                    break;
                case PlayerStats.eStats.Triples :
                    _triples += qty;
                    break;
                case PlayerStats.eStats.HomeRuns :
                    _homeRuns += qty;
                    break;
                case PlayerStats.eStats.StrikeOuts :
                    _strikeOuts += qty;
                    break;
                case PlayerStats.eStats.StolenBases :
                    _stolenBases += qty;
                    break;
                case PlayerStats.eStats.CaughtStealing :
                    _caughtStealing += qty;
                    break;
                case PlayerStats.eStats.Walks :
                    _walks += qty;
                    break;
                case PlayerStats.eStats.HitByPitch :
                    _hitByPitch += qty;
                    break;
                case PlayerStats.eStats.SacFly :
                    _sacFly += qty;
                    break;
                case PlayerStats.eStats.PitcherGames :
                    _pitcherGames += qty;
                    break;
                case PlayerStats.eStats.GamesStarted :
                    _gamesStarted += qty;
                    break;
                case PlayerStats.eStats.OutsRecorded :
                    _outsRecorded += qty;
                    break;
                case PlayerStats.eStats.StrikeOutsThrown :
                    _strikeOutsThrown += qty;
                    break;
                case PlayerStats.eStats.HitsAgainst :
                    _hitsAgainst += qty;
                    break;
                case PlayerStats.eStats.HomeRunsAgainst :
                    _homeRunsAgainst += qty;
                    break;
                case PlayerStats.eStats.RunsAgainst :
                    _runsAgainst += qty;
                    break;
                case PlayerStats.eStats.AtBatsAgainst :
                    _atBatsAgainst += qty;
                    break;
                case PlayerStats.eStats.WalksAgainst :
                    _walksAgainst += qty;
                    break;
                case PlayerStats.eStats.EarnedRuns :
                    _earnedRuns += qty;
                    break;
                case PlayerStats.eStats.Wins :
                    _wins += qty;
                    break;
                case PlayerStats.eStats.Losses :
                    _losses += qty;
                    break;
                case PlayerStats.eStats.Saves :
                    _saves += qty;
                    break;
                case PlayerStats.eStats.SavedStamina :
                    // The int qty is converted to float and added, so stamina moves only in whole
                    // units through this call.
                    _savedStamina += qty;
                    break;
                case PlayerStats.eStats.MaxStamina :
                    _maxStamina += qty;
                    break;
                default :
                    break;
            }
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// Used by simulation engine to record events.
        /// </summary>
        public void SetPlayerStat( PlayerStats.eStats stat, int qty )
        {
            // Overwrites one counter with qty instead of adding to it; unlisted enum values fall
            // to the default case and change nothing.
            switch( stat )
            {
                case PlayerStats.eStats.BatterGames :
                    _batterGames = qty;
                    break;
                case PlayerStats.eStats.AtBats :
                    _atBats = qty;
                    break;
                case PlayerStats.eStats.Runs :
                    _runs = qty;
                    break;
                case PlayerStats.eStats.Hits :
                    _hits = qty;
                    break;
                case PlayerStats.eStats.RunsBattedIn :
                    _runsBattedIn = qty;
                    break;
                case PlayerStats.eStats.Doubles :
                    _doubles = qty;
                    break;
                case PlayerStats.eStats.Triples :
                    _triples = qty;
                    break;
                case PlayerStats.eStats.HomeRuns :
                    _homeRuns = qty;
                    break;
                case PlayerStats.eStats.StrikeOuts :
                    _strikeOuts = qty;
                    break;
                case PlayerStats.eStats.StolenBases :
                    _stolenBases = qty;
                    break;
                case PlayerStats.eStats.CaughtStealing :
                    _caughtStealing = qty;
                    break;
                case PlayerStats.eStats.Walks :
                    _walks = qty;
                    break;
                case PlayerStats.eStats.HitByPitch :
                    _hitByPitch = qty;
                    break;
                case PlayerStats.eStats.SacFly :
                    _sacFly = qty;
                    break;
                case PlayerStats.eStats.PitcherGames :
                    _pitcherGames = qty;
                    break;
                case PlayerStats.eStats.GamesStarted :
                    _gamesStarted = qty;
                    break;
                case PlayerStats.eStats.OutsRecorded :
                    _outsRecorded = qty;
                    break;
                case PlayerStats.eStats.StrikeOutsThrown :
                    _strikeOutsThrown = qty;
                    break;
                case PlayerStats.eStats.HitsAgainst :
                    _hitsAgainst = qty;
                    break;
                case PlayerStats.eStats.HomeRunsAgainst :
                    _homeRunsAgainst = qty;
                    break;
                case PlayerStats.eStats.RunsAgainst :
                    _runsAgainst = qty;
                    break;
                case PlayerStats.eStats.AtBatsAgainst :
                    _atBatsAgainst = qty;
                    break;
                case PlayerStats.eStats.WalksAgainst :
                    _walksAgainst = qty;
                    break;
                case PlayerStats.eStats.EarnedRuns :
                    _earnedRuns = qty;
                    break;
                case PlayerStats.eStats.Wins :
                    _wins = qty;
                    break;
                case PlayerStats.eStats.Losses :
                    _losses = qty;
                    break;
                case PlayerStats.eStats.Saves :
                    _saves = qty;
                    break;
                case PlayerStats.eStats.SavedStamina :
                    // Set from an int, so a fractional stamina cannot be set through this path;
                    // the SavedStamina and MaxStamina properties take a float.
                    _savedStamina = qty;
                    break;
                case PlayerStats.eStats.MaxStamina :
                    _maxStamina = qty;
                    break;
                default :
                    break;
            }
        }
        //-------------------------------------------------------------------------
        #endregion
        //-------------------------------------------------------------------------

        #region System.Runtime.Serialization.ISerializable
        //-------------------------------------------------------------------------
        /// <summary>
        /// Writes the current class data into the serialization info.
        /// </summary>
        /// <param name="info">Info.</param>
        /// <param name="context">Context.</param>
        public void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            // Writes the same keys the deserializing constructor reads: the int fields as Int32
            // and the stamina fields as Single, matching its GetInt32 and GetSingle calls.
            info.AddValue( _kId, _id );
            info.AddValue( _kBatterGames, _batterGames );
            info.AddValue( _kAtBat, _atBats );
            info.AddValue( _kRuns, _runs );
            info.AddValue( _kHits, _hits );
            info.AddValue( _kRunsBattedIn, _runsBattedIn );
            info.AddValue( _kDoubles, _doubles );
            info.AddValue( _kTriples, _triples );
            info.AddValue( _kHomeRuns, _homeRuns );
            info.AddValue( _kStrikeOuts, _strikeOuts );
            info.AddValue( _kStolenBases, _stolenBases );
            info.AddValue( _kCaughtStealing, _caughtStealing );
            info.AddValue( _kWalks, _walks );
            info.AddValue( _kHitByPitch, _hitByPitch );
            info.AddValue( _kSacFly, _sacFly );
            info.AddValue( _kPitcherGames, _pitcherGames );
            info.AddValue( _kGamesStarted, _gamesStarted );
            info.AddValue( _kOutsRecorded, _outsRecorded );
            info.AddValue( _kStrikeOutsThrown, _strikeOutsThrown );
            info.AddValue( _kHitsAgainst, _hitsAgainst );
            info.AddValue( _kHomeRunsAgainst, _homeRunsAgainst );
            info.AddValue( _kRunsAgainst, _runsAgainst );
            info.AddValue( _kAtBatAgainst, _atBatsAgainst );
            info.AddValue( _kWalksAgainst, _walksAgainst );
            info.AddValue( _kEarnedRuns, _earnedRuns );
            info.AddValue( _kWins, _wins );
            info.AddValue( _kLosses, _losses );
            info.AddValue( _kSaves, _saves );
            info.AddValue( _kSavedStamina, _savedStamina );
            info.AddValue( _kMaxStamina, _maxStamina );
        }
        //-------------------------------------------------------------------------
        #endregion
    }
}
