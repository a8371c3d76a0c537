/*
 * Holds the configuration of one ballgame before and during play: the two teams, each side's
 * roster type, DH and alumni flags, uniforms, users, lineup cards and per-game player stats, plus
 * a large set of batting-practice overrides. Per-side data lives in two-element arrays indexed by
 * casting TeamSide or PlayingUser to int. SetTeam, SetUser and the roster data must be filled
 * before InitLineup builds the lineup cards and stat tables. Day/night, the mercy rule and the
 * fly-ball indicator are not stored here; GameMode decides which of the main user's options or
 * progress records in GlobalData holds them. PrepareGame drives the whole sequence when resuming a
 * saved game in progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class GameSetup
    {
        /// <summary>
        /// The constructor assigns this to NbInnings; PrepareGame later overwrites it with the
        /// caller's innings count.
        /// </summary>
        public const int kDefaultNbInnings = 9;

        /// <summary>
        /// Defaults for the left and right team-select slots. ResetTeamSelectionData replaces the
        /// left one with the main user's favorite team but keeps the right default.
        /// </summary>
        private const eTeam kDefaultP1Team = eTeam.SanFrancisco;
        private const eTeam kDefaultP2Team = eTeam.KansasCity;

        /// <summary>
        /// Per-PlayingUser pair used for automatic pitches: a running count read by
        /// GetUserAutomaticPitchNumber and a flag for whether the previous pitch counted. SetUser
        /// creates a fresh instance, so the counts restart whenever a user is assigned.
        /// </summary>
        private class AntiCheatData
        {
            public int nbOfOffense = 0;
            public bool offenseOnLastPitch = false;

            public AntiCheatData()
            {
                // The field initializers already give these values; calling resetData here keeps
                // construction and reset identical.
                resetData();
            }

            public void resetData()
            {
                nbOfOffense = 0;
                offenseOnLastPitch = false;
            }
        }

        /// <summary>
        /// Indexed by (int)PlayingUser. Entries stay null until SetUser runs for that slot, so the
        /// automatic-pitch accessors throw NullReferenceException if used before then.
        /// </summary>
        private AntiCheatData[] _automaticPitchData;

        /// <summary>
        /// Teams shown on the team-select screen, kept apart from _teams, which SetTeam fills for
        /// the actual game.
        /// </summary>
        public eTeam TeamSelectLeftTeam;
        public eTeam TeamSelectRightTeam;

        public int OpponentSkillRating { get; set; }
        public bool _isInGame { get; set; }

        /// <summary>
        /// Each per-side array below has two slots indexed by (int)TeamSide. _playingUsers is
        /// instead indexed by (int)PlayingUser, so the same User can sit at different indexes in
        /// _users and _playingUsers.
        /// </summary>
        private eTeam[] _teams;
        private bool[] _useDH;
        private bool[] _useAlumniIfAvailable;
        private eRosterType[] _rosterTypes;
        private LineupCard[] _lineupCards;
        private eUniform[] _uniforms;
        private User[] _users;
        private User[] _playingUsers;
        private TeamPlayerStats[] _teamPlayerGameStats;
        /// <summary>
        /// Created once in the constructor and exposed read-only through SimGameEngine.
        /// </summary>
        private SimEngine _simEngine;

        /// <summary>
        /// GetMercyRule and SetMercyRule use this flag only for Ranked, Friendly, Demo and unlisted
        /// modes. They reach it through the GameSetup held by GlobalData.
        /// </summary>
        private bool _isMercyRuleOn = true;

        private eGameMode _gameMode;
        public SimEngine SimGameEngine { get { return _simEngine; } }
        public eGameMode GameMode { get { return _gameMode; } set { _gameMode = value; } }
        public int NbInnings { get; set; }
        public bool IsMercyRuleOn { get { return _isMercyRuleOn; } set { _isMercyRuleOn = value; } }

        /// <summary>
        /// Set only by PrepareGame from its continueGame argument and cleared by
        /// ResetIsContinuingGameInProgress; the public property has no setter.
        /// </summary>
        private bool _isContinuingGameInProgress;
        public bool IsContinuingGameInProgress { get { return _isContinuingGameInProgress; } }

        // Batting Practice
        private bool _battingPractice;
        /// <summary>
        /// Each Force flag pairs with the value field after it. This class only stores the pairs
        /// and applies none of them itself.
        /// </summary>
        private bool _battingPracticeForceCurrentBatter;
        private eBattingPracticeOutMode _battingPracticeOutMode;
        private bool _battingPracticeForceHitQuality;
        private HitQuality _battingPracticeHitQuality;
        private bool _battingPracticeForceHitType;
        private eHitType _battingPracticeHitType;
        private bool _battingPracticeForceHitVelocity;
        private Vector3 _battingPracticeHitVelocity;
        private float _battingPracticeHorizontalAngle; 
        private float _battingPracticeVerticalAngle; 
        private eBattingPracticeAISwingDecision _battingPracticeAISwingState;
        private int _battingPracticeBatterIndex;
        private bool _battingPracticeForcePitchLateralSpeed;
        private bool _battingPracticeForcePitchType;
        private eAiPitchType _battingPracticePitchType;
        private float _battingPracticePitchLateralSpeed;
        /// <summary>
        /// Starts true in the constructor, as does _battingPracticeForceCurrentBatter; the other
        /// Force flags keep their default of false.
        /// </summary>
        private bool _battingPracticeForceIgnorePitchStaminaCost;
        private float _battingPracticePitcherStamina;
        private eBaseType _battingPracticeNewRunnerBase;

        
        public bool BattingPractice { get { return _battingPractice; } set { _battingPractice = value; } }
        public bool BattingPracticeForceCurrentBatter { get { return _battingPracticeForceCurrentBatter; } set { _battingPracticeForceCurrentBatter = value; } }
        public eBattingPracticeOutMode BattingPracticeOutMode { get { return _battingPracticeOutMode; } set { _battingPracticeOutMode = value; } }
        public bool BattingPracticeForceHitQuality { get { return _battingPracticeForceHitQuality; } set { _battingPracticeForceHitQuality = value; } }
        public HitQuality BattingPracticeHitQuality { get { return _battingPracticeHitQuality; } set { _battingPracticeHitQuality = value; } }
        public bool BattingPracticeForceHitType { get { return _battingPracticeForceHitType; } set { _battingPracticeForceHitType = value; } }
        public eHitType BattingPracticeHitType { get { return _battingPracticeHitType; } set { _battingPracticeHitType = value; } }
        public bool BattingPracticeForceHitVelocity { get { return _battingPracticeForceHitVelocity; } set { _battingPracticeForceHitVelocity = value; } }
        public Vector3 BattingPracticeHitVelocity { get { return _battingPracticeHitVelocity; } set { _battingPracticeHitVelocity = value; } }
        public float BattingPracticeHorizontalAngle { get { return _battingPracticeHorizontalAngle; } set { _battingPracticeHorizontalAngle = value; } }
        public float BattingPracticeVerticalAngle { get { return _battingPracticeVerticalAngle; } set { _battingPracticeVerticalAngle = value; } }
        public eBattingPracticeAISwingDecision BattingPracticeAISwingState { get { return _battingPracticeAISwingState; } set { _battingPracticeAISwingState = value; } }
        public int BattingPracticeBatterIndex { get { return _battingPracticeBatterIndex; } set { _battingPracticeBatterIndex = value; } }
        public bool BattingPracticeForcePitchLateralSpeed { get { return _battingPracticeForcePitchLateralSpeed; } set { _battingPracticeForcePitchLateralSpeed = value; } }
        public bool BattingPracticeForcePitchType { get { return _battingPracticeForcePitchType; } set { _battingPracticeForcePitchType = value; } }
        public eAiPitchType BattingPracticePitchType { get { return _battingPracticePitchType; } set { _battingPracticePitchType = value; } }
        public float BattingPracticePitchLateralSpeed { get { return _battingPracticePitchLateralSpeed; } set { _battingPracticePitchLateralSpeed = value; } }
        public bool BattingPracticeForceIgnorePitchStaminaCost { get { return _battingPracticeForceIgnorePitchStaminaCost; } set { _battingPracticeForceIgnorePitchStaminaCost = value; } }
        public float BattingPracticePitcherStamina { get { return _battingPracticePitcherStamina; } set { _battingPracticePitcherStamina = value; } }
        public eBaseType BattingPracticeNewRunnerBase { get { return _battingPracticeNewRunnerBase; } set { _battingPracticeNewRunnerBase = value; } }

        /// <summary>
        /// Plain storage. GetStartingPitcherIndex computes an index but does not write these
        /// fields.
        /// </summary>
        private int _homeTeamPitcherIndex;
        public int HomeTeamPitcherIndex { get { return _homeTeamPitcherIndex; } set { _homeTeamPitcherIndex = value; } }

        private int _awayTeamPitcherIndex;
        public int AwayTeamPitcherIndex { get { return _awayTeamPitcherIndex; } set { _awayTeamPitcherIndex = value; } }

        /// <summary>
        /// Stays None until set. PrepareGame copies these from the saved game, and each side's
        /// roster is then fetched with the opposing pitcher's handedness.
        /// </summary>
        private eHandedness _homeTeamPitcherHandedness = eHandedness.None;
        public eHandedness HomeTeamPitcherHandedness { get { return _homeTeamPitcherHandedness; } set { _homeTeamPitcherHandedness = value; } }

        private eHandedness _awayTeamPitcherHandedness = eHandedness.None;
        public eHandedness AwayTeamPitcherHandedness { get { return _awayTeamPitcherHandedness; } set { _awayTeamPitcherHandedness = value; } }

        /// <summary>
        /// Read by GetTeamRosterData and InitLineup. They must be assigned before InitLineup, which
        /// passes them to LineupCard and TeamPlayerStats.
        /// </summary>
        private RBITeam.RosterData _homeTeamRosterData;
        private RBITeam.RosterData _awayTeamRosterData;

        public RBITeam.RosterData HomeTeamRosterData { get { return _homeTeamRosterData; } set { _homeTeamRosterData = value; } }
        public RBITeam.RosterData AwayTeamRosterData { get { return _awayTeamRosterData; } set { _awayTeamRosterData = value; } }

        /// <summary>
        /// Snapshot slots filled by SaveBattingPracticeValues and copied back by
        /// RestoreBattingPracticeValues. The angles, swing state, batter index, runner base and all
        /// Force flags are not part of the snapshot.
        /// </summary>
        private HitQuality _savedBattingPracticeHitQuality;
        private eHitType _savedBattingPracticeHitType;
        private Vector3 _savedBattingPracticeHitVelocity;
        private eAiPitchType _savedBattingPracticePitchType;
        private float _savedBattingPracticePitchLateralSpeed;
        private float _savedBattingPracticePitcherStamina;

        public GameSetup()
        {
            // Only the arrays are allocated here. The User, LineupCard and TeamPlayerStats entries
            // stay null until SetUser and InitLineup fill them, and the enum arrays hold their
            // type's zero value until SetTeam and SetUniform run.
            _teams = new eTeam[2];
            TeamSelectLeftTeam = kDefaultP1Team;
            TeamSelectRightTeam = kDefaultP2Team;
            _useDH = new bool[2];
            _useAlumniIfAvailable = new bool[2];
            _rosterTypes = new eRosterType[2];
            _lineupCards = new LineupCard[2];
            _uniforms = new eUniform[2];
            _users = new User[2];
            _playingUsers = new User[2];
            _automaticPitchData = new AntiCheatData[2];
            _teamPlayerGameStats = new TeamPlayerStats[2];
            _simEngine = new SimEngine();

            _battingPractice = false;
            _battingPracticeForceCurrentBatter = true;
            _battingPracticeOutMode = eBattingPracticeOutMode.DefaultOutMode;
            _battingPracticeHitVelocity = new Vector3(0f, 0f, 0f);
            _battingPracticeHorizontalAngle = 0f;
            _battingPracticeVerticalAngle = 0f;
            _battingPracticeBatterIndex = 0;
            _battingPracticeAISwingState = eBattingPracticeAISwingDecision.AlwaysSwing;
            _battingPracticeNewRunnerBase = eBaseType.ke_None;
            _battingPracticeForceIgnorePitchStaminaCost = true;

            GameMode = eGameMode.None;
            NbInnings = kDefaultNbInnings;
        }

        /// <summary>
        /// Only clears the flag; PrepareGame is the only place that sets it.
        /// </summary>
        public void ResetIsContinuingGameInProgress()
        {
            _isContinuingGameInProgress = false;
        }

        /// <summary>
        /// Rotation sizes used by GetStartingPitcherIndex. The classic size applies when
        /// GlobalData.RosterSize is 16, and the full size applies for any other roster size.
        /// </summary>
        public static readonly int _kNumPitchersInClassicRotation = 3;
        public static readonly int _kNumPitchersInFullRotation = 5;

        private bool _defaultToDownloadRoster = false;

        /// <summary>
        /// True only for Friendly and Ranked. Demo is not counted here, even though the mode
        /// switches below group it with them.
        /// </summary>
        public bool IsMultiplayer { get { return (GameMode == eGameMode.Friendly || GameMode == eGameMode.Ranked); } }

        /// <summary>
        /// Saves the batting practice values for different states.
        /// </summary>
        public void SaveBattingPracticeValues()
        {
            // Captures exactly six live values. Calling RestoreBattingPracticeValues before any
            // save writes back the default values of these snapshot fields.
            _savedBattingPracticeHitVelocity = _battingPracticeHitVelocity;
            _savedBattingPracticePitchType = _battingPracticePitchType;
            _savedBattingPracticePitchLateralSpeed = _battingPracticePitchLateralSpeed;
            _savedBattingPracticePitcherStamina = _battingPracticePitcherStamina;
            _savedBattingPracticeHitQuality = _battingPracticeHitQuality;
            _savedBattingPracticeHitType = _battingPracticeHitType;
        }

        /// <summary>
        /// Overwrites the same six live values with the last snapshot and leaves the Force flags
        /// unchanged.
        /// </summary>
        public void RestoreBattingPracticeValues()
        {
            _battingPracticeHitVelocity = _savedBattingPracticeHitVelocity;
            _battingPracticePitchType = _savedBattingPracticePitchType;
            _battingPracticePitchLateralSpeed = _savedBattingPracticePitchLateralSpeed;
            _battingPracticePitcherStamina = _savedBattingPracticePitcherStamina;
            _battingPracticeHitQuality = _savedBattingPracticeHitQuality;
            _battingPracticeHitType = _savedBattingPracticeHitType;
        }

        /// <summary>
        /// Builds a newline-separated text dump of the snapshot, not of the live values. The
        /// velocity is printed with six decimal places per component through
        /// Vector3.ToString(format).
        /// </summary>
        public string GetSavedBattingPracticeValuesMsg()
        {
            string msg;

            msg = "Pitch Type: " + _savedBattingPracticePitchType +
                  "\nPitch LateralSpeed: " + _savedBattingPracticePitchLateralSpeed +
                  "\nPitcher Stamina: " + _savedBattingPracticePitcherStamina +
                  "\nHit Quality: " + _savedBattingPracticeHitQuality +
                  "\nHit Type: " + _savedBattingPracticeHitType +
                  "\nHit Velocity: " +_savedBattingPracticeHitVelocity.ToString("0.000000");

            return msg;
        }

        /// <summary>
        /// Drops both lineup cards, so GetLineupCard returns null until InitLineup runs again. The
        /// per-side stat tables are left as they are.
        /// </summary>
        public void ClearLineUp()
        {
            for (int i = 0; i < 2; i++)
            {
                _lineupCards[i] = null;
            }
        }

        public void ResetTeamSelectionData()
        {
            // Needs GlobalData's Session and its MainUser to exist.
            TeamSelectLeftTeam = ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.FavoriteTeam;
            TeamSelectRightTeam = kDefaultP2Team;
        }

        public eTeam GetTeam(TeamSide side)
        {
            return _teams[(int)side];
        }

        /// <summary>
        /// Maps the playing user to a side through GetTeamSide, then reads the team stored for that
        /// side.
        /// </summary>
        public eTeam GetTeamFromPlayingUser(PlayingUser playingUser)
        {
            TeamSide side = GetTeamSide(playingUser);
            return _teams[(int)side];
        }

        public LineupCard GetLineupCard(TeamSide side)
        {
            return _lineupCards[(int)side];
        }

        public TeamPlayerStats GetTeamPlayerStats(TeamSide side)
        {
            return _teamPlayerGameStats[(int)side];
        }
        
        public PlayerStats GetPlayerStatRecord(TeamSide side, int playerId)
        {
            return _teamPlayerGameStats[(int)side].GetPlayerStatsRecord(playerId);
        }

        /// <summary>
        /// Sends the change to the other peers first, then applies it locally. The RPC arguments
        /// are ordered playerId, stat, qty, side. InitLineup must have created the stats table for
        /// that side.
        /// </summary>
        public void IncreaseGameStat(TeamSide side, int playerId, PlayerStats.eStats stat, int qty = 1)
        {
            ManagerSingleton<BallGameModel>.Instance.SendServerToClientRPC("RPC_Stats_IncreaseGameStat", RPCMode.Others, playerId, (int)stat, qty, (int)side);
            _teamPlayerGameStats[(int)side].GetPlayerStatsRecord(playerId).UpdatePlayerStat(stat, qty);
        }

        /// <summary>
        /// Same order of steps as IncreaseGameStat, but it replaces the stat with qty instead of
        /// adding qty to it.
        /// </summary>
        public void SetGameStat(TeamSide side, int playerId, PlayerStats.eStats stat, int qty)
        {
            ManagerSingleton<BallGameModel>.Instance.SendServerToClientRPC("RPC_Stats_SetGameStat", RPCMode.Others, playerId, (int)stat, qty, (int)side);
            _teamPlayerGameStats[(int)side].GetPlayerStatsRecord(playerId).SetPlayerStat(stat, qty);
        }

        /// <summary>
        /// Only records the choice. Nothing is built until the roster data is set and InitLineup
        /// runs.
        /// </summary>
        public void SetTeam(TeamSide side, eTeam team, eRosterType rosterType, bool useDH, bool useAlumniIfAvailable)
        {
            _teams[(int)side] = team;
            _rosterTypes[(int)side] = rosterType;
            _useDH[(int)side] = useDH;
            _useAlumniIfAvailable[(int)side] = useAlumniIfAvailable;
        }

        /// <summary>
        /// Exhibition, Ranked, Friendly and Demo store the flag in the main user's options;
        /// Franchise and Postseason store it on the active season. Any other mode stores nothing.
        /// </summary>
        public void SetDayTime(bool dayGame)
        {
            switch (GameMode)
            {
                case eGameMode.Exhibition:
                case eGameMode.Ranked:
                case eGameMode.Friendly:
                case eGameMode.Demo:
                    ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.IsDay = dayGame;
                    break;
                case eGameMode.Franchise:
                case eGameMode.Postseason:
                    ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason.IsDayGame = dayGame;
                    break;
            }
        }
        /// <summary>
        /// Reads from the same place SetDayTime writes for each mode; unlisted modes read the
        /// options flag.
        /// </summary>
        public bool GetDayTime()
        {
            switch (GameMode)
            {
                case eGameMode.Exhibition:
                case eGameMode.Ranked:
                case eGameMode.Friendly:
                case eGameMode.Demo:
                    return ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.IsDay;
                case eGameMode.Franchise:
                case eGameMode.Postseason:
                    return ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason.IsDayGame;
                default:
                    return ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.IsDay;
            }
        }

        /// <summary>
        /// Each mode keeps its own mercy flag. Exhibition, Franchise and Postseason keep it in the
        /// main user's progress records, while Ranked, Friendly and Demo keep it on the GameSetup
        /// held by GlobalData. Other modes store nothing.
        /// </summary>
        public void SetMercyRule(bool isOn)
        {
            switch (GameMode)
            {
                case eGameMode.Exhibition:
                    ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Exhibition.IsMercy = isOn;
                    break;
                case eGameMode.Ranked:
                case eGameMode.Friendly:
                case eGameMode.Demo:
                    ManagerSingleton<GlobalData>.Instance.GameSetup.IsMercyRuleOn = isOn;
                    break;
                case eGameMode.Franchise:
                    ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.IsMercy = isOn;
                    break;
                case eGameMode.Postseason:
                    ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.IsMercy = isOn;
                    break;
            }
        }
        /// <summary>
        /// Unlisted modes read the flag on the GameSetup held by GlobalData, which starts true.
        /// </summary>
        public bool GetMercyRule()
        {
            switch (GameMode)
            {
                case eGameMode.Exhibition:
                    return ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Exhibition.IsMercy;
                case eGameMode.Ranked:
                case eGameMode.Friendly:
                case eGameMode.Demo:
                    return ManagerSingleton<GlobalData>.Instance.GameSetup.IsMercyRuleOn;
                case eGameMode.Franchise:
                    return ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.IsMercy;
                case eGameMode.Postseason:
                    return ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.IsMercy;
                default:
                    return ManagerSingleton<GlobalData>.Instance.GameSetup.IsMercyRuleOn;
            }
        }

        public eUniform GetUniform(TeamSide side)
        {
            return _uniforms[(int)side];
        }

        public void SetUniform(TeamSide side, eUniform uniform)
        {
            _uniforms[(int)side] = uniform;
        }

        public User GetUser(TeamSide side)
        {
            return _users[(int)side];
        }

        /// <summary>
        /// Overload keyed by PlayingUser rather than TeamSide; it reads _playingUsers, not _users.
        /// </summary>
        public User GetUser(PlayingUser playingUser)
        {
            return _playingUsers[(int)playingUser];
        }

        /// <summary>
        /// Compares with == against the home user. Any user not stored as home, including a null
        /// slot, yields Away. If both sides held the same User, both players would map to Home.
        /// </summary>
        public TeamSide GetTeamSide(PlayingUser playingUser)
        { 
            User user = _playingUsers[(int)playingUser];
            return (_users[(int)TeamSide.Home] == user) ? TeamSide.Home : TeamSide.Away;
        }

        /// <summary>
        /// Asks BallGameModel for the defending side, turns it into a playing user, then turns that
        /// back into a side through GetTeamSide.
        /// </summary>
        public TeamSide GetDefenseTeamSide()
        {
            return GetTeamSide(GetPlayingUserDefense());
        }

        public TeamSide GetOffenseTeamSide()
        {
            return GetTeamSide(GetPlayingUserOffense());
        }

        /// <summary>
        /// Invalid is reported as Original, so callers never see Invalid here. IsRosterTypeInvalid
        /// checks the raw array instead.
        /// </summary>
        public eRosterType GetRosterType(TeamSide side)
        {
            eRosterType type = _rosterTypes[(int)side];
            if (type == eRosterType.Invalid)
                type = eRosterType.Original;

            return type;
        }

        /// <summary>
        /// Writes the same User into both maps so that side lookups and playing-user lookups agree.
        /// It also replaces that playing user's automatic-pitch data with fresh zeroed counts.
        /// </summary>
        public void SetUser(TeamSide side, PlayingUser playingUser, User user)
        {
            _users[(int)side] = user;
            _playingUsers[(int)playingUser] = user;
            _automaticPitchData[(int)playingUser] = new AntiCheatData();
        }

        public User GetUserDefense()
        {
            return GetUser(ManagerSingleton<BallGameModel>.Instance.GetDefenseSide());
        }

        public User GetUserOffense()
        {
            return GetUser(ManagerSingleton<BallGameModel>.Instance.GetOffenseSide());
        }

        /// <summary>
        /// Any defending user other than Player1's, including null, is reported as Player2.
        /// </summary>
        public PlayingUser GetPlayingUserDefense()
        {
            return (GetUserDefense() == GetUser(PlayingUser.Player1) ? PlayingUser.Player1 : PlayingUser.Player2);
        }

        public PlayingUser GetPlayingUserOffense()
        {
            return (GetUserOffense() == GetUser(PlayingUser.Player1) ? PlayingUser.Player1 : PlayingUser.Player2);
        }

        /// <summary>
        /// SetUser must already have run for the given playing user before this and the three
        /// accessors below are used.
        /// </summary>
        public int GetUserAutomaticPitchNumber(PlayingUser playingUser)
        {
            return _automaticPitchData[(int)playingUser].nbOfOffense;
        }

        public void IncrementAutomaticPitchOffense(PlayingUser playingUser)
        {
            _automaticPitchData[(int)playingUser].nbOfOffense++;
        }

        public bool GetOffenseOnLastPitch(PlayingUser playingUser)
        {
            return _automaticPitchData[(int)playingUser].offenseOnLastPitch;
        }

        public void SetOffenseOnLastPitch(PlayingUser playingUser, bool offenseOnlastPitch)
        {
            _automaticPitchData[(int)playingUser].offenseOnLastPitch = offenseOnlastPitch;
        }

        /// <summary>
        /// Returns 0 for all-star teams and for any mode other than Exhibition, Franchise and
        /// Postseason.
        /// </summary>
        public int GetStartingPitcherIndex(eTeam team, bool isAITeam = false)
        {
            int pitcherIndex = 0;
            int rosterSize = ManagerSingleton<GlobalData>.Instance.RosterSize;
            
            if (!eTeamExtension.IsAllStar(team))
            {
                switch (GameMode)
                {
                    case eGameMode.Exhibition:
                        if (!isAITeam)
                        {
                            pitcherIndex = 0;
                        }
                        else
                        {
                            // A human team in Exhibition always starts pitcher 0. An AI team gets
                            // a random index whose range comes from the rotation size chosen here:
                            // 3 for a 16-player roster, otherwise 5.
                            int kMaxStartingPitcher = (rosterSize == 16) ? _kNumPitchersInClassicRotation : _kNumPitchersInFullRotation;
                            pitcherIndex = UnityEngine.Random.Range(0, (kMaxStartingPitcher - 1));
                        }
                        break;
                    case eGameMode.Franchise:
                        // The rotation follows games played: the team's regular-season games, plus
                        // its postseason games once the season is completed. With a full rotation
                        // of 5, 12 games played gives 12 % 5 = 2, which is the third starter.
                        int gamePlayedCount = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.GetWinLossRecord(team).GamesPlayed;

                        if (ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.Completed)
                        {
                            gamePlayedCount += ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.Postseason.GetTotalGamesPlayed(team);
                        }

                        if (rosterSize == 16)
                        {
                            pitcherIndex = gamePlayedCount % _kNumPitchersInClassicRotation;
                        }
                        else
                        {
                            pitcherIndex = gamePlayedCount % _kNumPitchersInFullRotation;
                        }
                        break;
                    case eGameMode.Postseason:
                        // The standalone postseason rotates by the team's postseason games only.
                        // With a 16-player roster and 4 games played, 4 % 3 = 1.
                        int totalGamesPlayedPostSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.GetTotalGamesPlayed(team);

                        if (rosterSize == 16)
                        {
                            pitcherIndex = totalGamesPlayedPostSeason % _kNumPitchersInClassicRotation;
                        }
                        else
                        {
                            pitcherIndex = totalGamesPlayedPostSeason % _kNumPitchersInFullRotation;
                        }
                        break;
                }
            }

            return pitcherIndex;
        }

        /// <summary>
        /// Handedness and roster data use the separate home and away fields, not the two-element
        /// arrays.
        /// </summary>
        public eHandedness GetPitcherHandedness(TeamSide side)
        {
            return side == TeamSide.Home ? _homeTeamPitcherHandedness : _awayTeamPitcherHandedness;
        }

        public RBITeam.RosterData GetTeamRosterData(TeamSide side)
        {
            return side == TeamSide.Home ? _homeTeamRosterData : _awayTeamRosterData;
        }

        /// <summary>
        /// Builds a LineupCard and a fresh TeamPlayerStats for each side from SetTeam's choices and
        /// the stored roster data. Running it again discards any stats recorded so far. SetTeam and
        /// the roster data for both sides must be set first.
        /// </summary>
        public void InitLineup()
        {
            for (int i = 0; i < 2; i++)
            {
                RBITeam.RosterData rosterData = GetTeamRosterData((TeamSide)i);
                _lineupCards[i] = new LineupCard(_useDH[i], _rosterTypes[i], rosterData, (TeamSide)i);

                _teamPlayerGameStats[i] = new TeamPlayerStats();
                _teamPlayerGameStats[i].InitLineupStats(_teams[i], rosterData, _rosterTypes[i], _useDH[i]);
            }
        }

        /// <summary>
        /// Checks the raw stored types, unlike GetRosterType, which maps Invalid to Original.
        /// </summary>
        public bool IsRosterTypeInvalid()
        {
            return _rosterTypes[0] == eRosterType.Invalid || _rosterTypes[1] == eRosterType.Invalid;
        }

        /// <summary>
        /// Any value other than Left yields the right-hand team.
        /// </summary>
        public eTeam GetTeamSelectTeamFromSide(eTeamSelectSide side)
        {
            if (side == eTeamSelectSide.Left)
            {
                return TeamSelectLeftTeam;
            }

            return TeamSelectRightTeam;
        }

        /// <summary>
        /// Always sets the innings, the AI side's uniform and the continue flag. Only when
        /// continueGame is true does it also fill teams, users, pitcher handedness, roster data,
        /// the user's uniform and the lineups from the saved game in progress.
        /// </summary>
        public void PrepareGame(eTeam homeTeam, eTeam awayTeam, bool isUserHome, int nbrInnings, bool continueGame)
        {
            // Get the user team
            eTeam userTeam = isUserHome ? homeTeam : awayTeam;
            eTeam aiTeam = isUserHome ? awayTeam : homeTeam;

            // Fill the other team data structure for the correct format
            CYVERATeamInfo teamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(userTeam);
            string logoPath = UIConfig.TeamLogoPrefixPath + teamInfo.Abbreviation + UIConfig.TeamSmallLogoSuffixPath;
            List<UniformSelectionData> uniformData = eTeamExtension.GetUniformMenuData(userTeam, ManagerSingleton<SimulationDataManager>.Instance.UniformsBank);
            TeamData otherTeam = new TeamData(0, userTeam, teamInfo, logoPath, uniformData, false);

            //// Store data in the global object
            NbInnings = nbrInnings;
            TeamSide userSide = isUserHome ? TeamSide.Home : TeamSide.Away;
            TeamSide aiSide = TeamSideExt.OtherSide(userSide);

            CYVERATeamInfo aiTeamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(aiTeam);
            // The AI team's home or away uniform is chosen by which side it plays.
            SetUniform(aiSide, aiSide == TeamSide.Home ? aiTeamInfo.HomeUniform : aiTeamInfo.AwayUniform);
            
            _isContinuingGameInProgress = continueGame;
            
            // If we have GameInProgress, we will populate games setup. This will default to home team.
            if (continueGame)
            {
                // Both teams use the roster type from the user's options and the home team's DH
                // setting. The alumni flag is true only for the user's side.
                eRosterType rosterType = ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RosterType;
                bool useDH = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(homeTeam).UsesDH;
                
                SetTeam(TeamSide.Home, homeTeam, rosterType, useDH, userSide == TeamSide.Home ? true : false);
                SetTeam(TeamSide.Away, awayTeam, rosterType, useDH, userSide == TeamSide.Away ? true : false);

                // Player1 is bound to the main user's device and Player2 to the AI user, each on
                // its side. This also resets both automatic-pitch counters.
                SetUser(userSide, PlayingUser.Player1, ManagerSingleton<GlobalData>.Instance.Session.FindUser(ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device));
                SetUser(aiSide, PlayingUser.Player2, ManagerSingleton<GlobalData>.Instance.Session.FindUser(GameFramework.Device.Ai));

                GameInProgress gameInProgress = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveGameInProgress;

                // Written and then read through the GameSetup held by GlobalData. Each side's
                // roster below is requested with the opposing pitcher's handedness, so these
                // values must be set first.
                ManagerSingleton<GlobalData>.Instance.GameSetup.HomeTeamPitcherHandedness = gameInProgress.HomeTeamInfo.PitcherHandedness;
                ManagerSingleton<GlobalData>.Instance.GameSetup.AwayTeamPitcherHandedness = gameInProgress.AwayTeamInfo.PitcherHandedness;

                RBITeam rbiTeam = ManagerSingleton<SimulationDataManager>.Instance.GetRBITeam(GetTeam(TeamSide.Home), GetRosterType(TeamSide.Home));
                RBITeam.RosterData rosterData = rbiTeam.GetRosterData(useDH, ManagerSingleton<GlobalData>.Instance.GameSetup.AwayTeamPitcherHandedness, ManagerSingleton<GlobalData>.Instance.RosterSize);
                HomeTeamRosterData = rosterData;

                rbiTeam = ManagerSingleton<SimulationDataManager>.Instance.GetRBITeam(GetTeam(TeamSide.Away), GetRosterType(TeamSide.Away));
                rosterData = rbiTeam.GetRosterData(useDH, ManagerSingleton<GlobalData>.Instance.GameSetup.HomeTeamPitcherHandedness, ManagerSingleton<GlobalData>.Instance.RosterSize);
                AwayTeamRosterData = rosterData;

                // This will fill out the user and AI's uniform attributes appropriately.
                eUniform uniform;
                // The AI uniform was set earlier; here the user's side takes the uniform saved in
                // the game in progress.
                if (userSide == TeamSide.Home)
                {
                    uniform = gameInProgress.HomeTeamInfo.Uniform;
                }
                else
                {
                    uniform = gameInProgress.AwayTeamInfo.Uniform;
                }
                SetUniform(userSide, uniform);
                // Runs last because it reads the teams, roster types, DH flags and roster data set
                // above.
                InitLineup();
            }
        }

        public string OpponentGamerTag = string.Empty;

        public bool DefaultToDownloadRoster
        {
            get { return _defaultToDownloadRoster; }
            set { _defaultToDownloadRoster = value; }
        }

        /// <summary>
        /// Backed by a field that starts true; the setter lets callers turn the startup
        /// roster-download check off.
        /// </summary>
        public bool DoStartupDownloadRosterCheck { get { return _doStartupDownloadRosterCheck; } set { _doStartupDownloadRosterCheck = value; } }

        private bool _doStartupDownloadRosterCheck = true;

        public string RosterDownloadCompletePoupupString { get; set; }

        public bool IsFriendlyLobbyCreator { get; set; }

        public bool HostFlyBallIndicatorSetting { get; set; }
        /// <summary>
        /// Ranked, Friendly and Demo always show the indicator. Exhibition, Franchise and
        /// Postseason follow the user's ball-height option, and any other mode returns false.
        /// </summary>
        public bool IsFlyBallIndicatorOn
        {
            get
            {
                bool showFlyball = false;

                switch (GameMode)
                {
                    case eGameMode.Ranked:
                    case eGameMode.Friendly:
                    case eGameMode.Demo:
                        showFlyball = true;
                        break;

                    case eGameMode.Exhibition:
                    case eGameMode.Franchise:
                    case eGameMode.Postseason:
                         showFlyball = IsFlyBallIndicatorOn_Options;
                         break;

                    default:
                        break;
                }

                return showFlyball;
            }
        }

        /// <summary>
        /// Returns false when the session or its main user is missing; otherwise it returns true
        /// for any ball-height setting except Off.
        /// </summary>
        private bool IsFlyBallIndicatorOn_Options
        {
            get
            {
                bool showFlyball = false;

                Session session = ManagerSingleton<GlobalData>.Instance.Session;

                if (session != null)
                {
                    User mainUser = session.MainUser;

                    if (mainUser != null)
                    {
                        showFlyball = mainUser.Options.BallHeightIndicator != eBallHeightIndicator.Off;
                    }
                }

                return showFlyball;
            }
        }

    }
}
