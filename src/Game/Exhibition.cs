/*
 * Exhibition game mode built on the autosave base. It stores the user's team, roster type and
 * size, mercy setting, inning count and an optional saved roster, and serializes them alongside
 * the base fields. Before play it restores or builds the roster and hands the teams and innings to
 * the global game setup.
 */
using Game;
using System;
using System.Runtime.Serialization;

namespace Game
{
    [Serializable]
    public class Exhibition : AutosaveGameType
    {
        /// <summary>
        /// These keys go into the same SerializationInfo as the base's keys, so they must stay
        /// distinct from those.
        /// </summary>
        private const string _kUserTeamTypeKey = "a";
        private const string _kRosterKey = "b";
        private const string _kMercyTypeKey = "c";
        private const string _kNumInningKey = "d";
        private const string _kRosterTypeKey = "e";
        private const string _kRosterSize = "f";

        public static readonly int kCurrentYear = 2015;

        public override string AutosaveFileName { get { return "exhibition"; } }
        public override Session.SaveSlot AutosaveSaveSlot { get { return Session.SaveSlot.Exhibition; } }
        public override eGameMode GameMode { get { return eGameMode.Exhibition; } }

        public bool UserIsHome { get { return _userIsHome; } }

        /// <summary>
        /// Compares against the home team of the current progress, so that progress must be
        /// present.
        /// </summary>
        public bool IsUserHometeam { get { return UserTeam == HomeTeam; } }

        public eTeam UserTeam { get { return (eTeam)_userTeam; } private set { _userTeam = (int)value; } }

        public bool IsMercy { get { return _isMercy; } set { _isMercy = value; } }

        public int RosterSize { get; set; }

        public eRosterType RosterType { get { return (eRosterType)_rosterType; } private set { _rosterType = (int)value; } }

        public int NumberOfInnings { get { return _numberOfInnings; } set { _numberOfInnings = value; } }

        private bool _userIsHome;
        private int _userTeam;
        private bool _isMercy;
        public Game.SaveGame.RBIRoster ActiveRoster;
        private int _rosterType;
        private int _numberOfInnings;

        /// <summary>
        /// Takes the inning count from the current global game setup rather than from a parameter.
        /// </summary>
        public void Setup(eTeam userTeam, eRosterType rosterType, int rosterSize)
        {
            UserTeam = userTeam;
            RosterType = rosterType;
            RosterSize = rosterSize;
            GameSetup gameSetup = ManagerSingleton<GlobalData>.Instance.GameSetup;
            _numberOfInnings = gameSetup.NbInnings;
        }

        /// <summary>
        /// Defaults are an invalid roster type, 25 players, 9 innings, no user team and mercy on.
        /// </summary>
        public override void Clear()
        {
            RosterType = eRosterType.Invalid;
            RosterSize = 25;
            _numberOfInnings = 9;
            UserTeam = eTeam.None;
            IsMercy = true;
        }

        public Exhibition()
        {
            ActiveRoster = null;

            Clear();
        }

        /// <summary>
        /// Clear is not called here, so every value comes from the stored data, and the roster may
        /// come back null.
        /// </summary>
        public Exhibition(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            _userTeam = info.GetInt32(_kUserTeamTypeKey);
            _isMercy = info.GetBoolean(_kMercyTypeKey);
            ActiveRoster = info.GetValue(_kRosterKey, typeof(Game.SaveGame.RBIRoster)) as Game.SaveGame.RBIRoster;
            _rosterType = info.GetInt32(_kRosterTypeKey);
            RosterSize = info.GetInt32(_kRosterSize);
            _numberOfInnings = info.GetInt32(_kNumInningKey);
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue(_kUserTeamTypeKey, _userTeam);
            info.AddValue(_kMercyTypeKey, _isMercy);
            info.AddValue(_kRosterKey, ActiveRoster, typeof(Game.SaveGame.RBIRoster));
            info.AddValue(_kRosterTypeKey, _rosterType);
            info.AddValue(_kRosterSize, RosterSize);
            info.AddValue(_kNumInningKey, _numberOfInnings);
        }

        /// <summary>
        /// Without a saved roster, or when createNew is true, a fresh roster is built from the
        /// current team list using the user's roster type option. Otherwise the saved roster type
        /// is pushed into the user's options and its team list into the simulation data.
        /// </summary>
        public void LoadSavedRoster(bool createNew = false)
        {
            if (ActiveRoster == null || createNew)
            {
                ActiveRoster = ManagerSingleton<SimulationDataManager>.Instance.CreateRosterFromCurrentTeamList(ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode.ToString(), ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RosterType);
            }
            else
            {
                ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RosterType = RosterType;
                ManagerSingleton<SimulationDataManager>.Instance.SetRBITeamList(ActiveRoster.TeamList, RosterType);
            }
        }

        /// <summary>
        /// HomeTeam and AwayTeam read the current progress, so a progress object must be loaded or
        /// saved first.
        /// </summary>
        public override void PrepareGame(bool continueGame)
        {
            GameSetup gameSetup = ManagerSingleton<GlobalData>.Instance.GameSetup;
            LoadSavedRoster();
            gameSetup.PrepareGame(HomeTeam, AwayTeam, IsUserHometeam, NumberOfInnings, continueGame);
        }
    }
}
