using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Game.SaveGame;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Holds the game's data: every club's information and colours, the players, the rosters of
    /// each roster type and the season schedule. The shipped rosters come from the text asset
    /// Resources/Rosters/OriginalRosters (its header describes the format); they are read on first
    /// use. RBITeamList keeps the shipped rosters and RBITeamListUpdated the latest ones; the team
    /// lists in use (one per roster type) are copies, so editing them leaves those two intact.
    /// User rosters and saved games put their own lists in use.
    /// </summary>
    public class SimulationDataManager : ManagerSingleton<SimulationDataManager>
    {
        private const string _kOriginalRostersAsset = "Rosters/OriginalRosters";
        /// <summary>
        /// The asset of the downloaded roster's team info bundle (BundleUtils.GetUpdatedRosterTeamInfo).
        /// </summary>
        private const string _kUpdatedRostersAsset = "CurrentTeamInfo";
        private const int _kUniformsPerTeam = 5;

        [SerializeField]
        private UniformTexturesBank _uniformsBank;

        private bool _loaded;
        private CYVERATeamInfo[] _teamInfos;
        private TeamColorsContext _teamColors;
        private RBITeamList _originalTeamList;
        private RBITeamList _updatedTeamList;
        private RBIPlayerList _originalPlayers;
        private RBIPlayerList _currentPlayers;
        private Dictionary<eRosterType, List<RBITeam>> _teamLists = new Dictionary<eRosterType, List<RBITeam>>();
        private Dictionary<eUniform, MLBUniformTextInfo> _uniformTextInfos = new Dictionary<eUniform, MLBUniformTextInfo>();
        private CYVERASchedule _schedule = new CYVERASchedule();

        protected override void Init()
        {
            EnsureLoaded();
        }

        public TeamColorsContext TeamColors
        {
            get
            {
                EnsureLoaded();
                return _teamColors;
            }
        }

        public UniformTexturesBank UniformsBank
        {
            get
            {
                if (_uniformsBank == null)
                {
                    _uniformsBank = gameObject.AddComponent<UniformTexturesBank>();
                }
                return _uniformsBank;
            }
        }

        public CYVERASchedule CYVERASchedule
        {
            get { return _schedule; }
        }

        /// <summary>
        /// The shipped rosters.
        /// </summary>
        public RBITeamList RBITeamList
        {
            get
            {
                EnsureLoaded();
                return _originalTeamList;
            }
        }

        /// <summary>
        /// The latest rosters: the downloaded ones when there are, otherwise a copy of the shipped
        /// ones.
        /// </summary>
        public RBITeamList RBITeamListUpdated
        {
            get
            {
                EnsureLoaded();
                return _updatedTeamList;
            }
        }

        public CYVERATeamInfo GetCYVERATeamInfo(eTeam team)
        {
            EnsureLoaded();
            return _teamInfos[(int)team];
        }

        public MLBTeamInfo GetMLBTeamInfo(eTeam team)
        {
            return GetCYVERATeamInfo(team);
        }

        public MLBUniformTextInfo GetMLBUniformTextInfo(eUniform uniform)
        {
            MLBUniformTextInfo info;
            if (!_uniformTextInfos.TryGetValue(uniform, out info))
            {
                info = new MLBUniformTextInfo();
                info.Id = uniform;
                _uniformTextInfos[uniform] = info;
            }
            return info;
        }

        public RBIPlayerList GetPlayerList(eRosterType rosterType)
        {
            EnsureLoaded();
            return rosterType == eRosterType.Current ? _currentPlayers : _originalPlayers;
        }

        /// <summary>
        /// The team as it stands in the team list in use for the roster type.
        /// </summary>
        public RBITeam GetRBITeam(eTeam team, eRosterType rosterType)
        {
            EnsureLoaded();
            return _teamLists[rosterType][(int)team];
        }

        /// <summary>
        /// Reads the shipped rosters if that has not happened yet.
        /// </summary>
        public void InitRosters()
        {
            EnsureLoaded();
        }

        /// <summary>
        /// Makes a saved game's team list the one in use for its roster type.
        /// </summary>
        public void SetRBITeamList(List<RBITeam> teamList, eRosterType rosterType)
        {
            EnsureLoaded();
            _teamLists[rosterType] = teamList;
        }

        /// <summary>
        /// A named roster holding a copy of the team list in use for the roster type.
        /// </summary>
        public RBIRoster CreateRosterFromCurrentTeamList(string name, eRosterType rosterType)
        {
            EnsureLoaded();
            return new RBIRoster(name, CloneTeams(_teamLists[rosterType]));
        }

        public void SetOriginalTeamList()
        {
            EnsureLoaded();
            _teamLists[eRosterType.Original] = CloneTeams(_originalTeamList.RBITeams);
        }

        public void SetUpdatedTeamList()
        {
            EnsureLoaded();
            _teamLists[eRosterType.Current] = CloneTeams(_updatedTeamList.RBITeams);
        }

        /// <summary>
        /// Uses the main user's active saved roster as the current team list.
        /// </summary>
        public void SetLoadedRosterAsTeamList()
        {
            EnsureLoaded();
            RBIRoster roster = FindActiveUserRoster();
            if (roster != null)
            {
                _teamLists[eRosterType.Current] = CloneTeams(roster.TeamList);
            }
        }

        /// <summary>
        /// Refreshes the updated team list from the latest rosters and reapplies it when the
        /// downloaded roster is the active one. The latest rosters are the downloaded ones once the
        /// roster archive's team info bundle is loaded (its text holds the rosters in the shipped
        /// rosters' format), otherwise the shipped ones.
        /// </summary>
        public void UpdateUpdatedTeamList()
        {
            EnsureLoaded();
            TextAsset downloaded;
            if (ManagerSingleton<ResourceStreamer>.Instance.TryGetAsset(_kUpdatedRostersAsset, out downloaded))
            {
                // A downloaded roster is on the device, from start-up or from a download since.
                RosterUtils.HasDownloadableRoster = true;
                RosterFileReader reader = new RosterFileReader();
                reader.Read(downloaded.text);
                _updatedTeamList.RBITeams = reader.Teams;
                _currentPlayers = reader.Players;
            }
            else
            {
                _updatedTeamList.RBITeams = CloneTeams(_originalTeamList.RBITeams);
            }
            if (ActiveRosterName() == UILocalization.kDownloadedRosterName)
            {
                SetUpdatedTeamList();
            }
        }

        public void UpdateDownloadedRosters()
        {
            UpdateUpdatedTeamList();
        }

        /// <summary>
        /// Puts the main user's active roster in use: the shipped one when none is chosen, the
        /// downloaded one, or a saved one by name. Calls back when done.
        /// </summary>
        public void LoadActiveRoster(Action callback)
        {
            EnsureLoaded();
            string name = ActiveRosterName();
            SetOriginalTeamList();
            if (name == null || name == UILocalization.kDownloadedRosterName)
            {
                SetUpdatedTeamList();
            }
            else
            {
                SetLoadedRosterAsTeamList();
            }

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Puts the active roster in use and sets the main user's roster type to match.
        /// </summary>
        public void LoadAndSetActiveRoster()
        {
            LoadActiveRoster(null);
            User user = MainUser();
            if (user != null)
            {
                user.Options.RosterType = ActiveRosterName() == null ? eRosterType.Original : eRosterType.Current;
            }
        }

        private static User MainUser()
        {
            Session session = ManagerSingleton<GlobalData>.Instance.Session;
            return session != null ? session.MainUser : null;
        }

        private static string ActiveRosterName()
        {
            User user = MainUser();
            return (user != null && user.GameProgress != null) ? user.GameProgress.ActiveRosterName : null;
        }

        private static RBIRoster FindActiveUserRoster()
        {
            User user = MainUser();
            string name = ActiveRosterName();
            if (user == null || user.Rosters == null || name == null)
            {
                return null;
            }
            return user.Rosters.UserRosters.Find(roster => roster.Name == name);
        }

        private static List<RBITeam> CloneTeams(List<RBITeam> teams)
        {
            List<RBITeam> result = new List<RBITeam>(teams.Count);
            foreach (RBITeam team in teams)
            {
                result.Add((RBITeam)team.Clone());
            }
            return result;
        }

        #region Roster file

        private void EnsureLoaded()
        {
            if (_loaded)
            {
                return;
            }
            _loaded = true;

            TextAsset asset = Resources.Load<TextAsset>(_kOriginalRostersAsset);
            RosterFileReader reader = new RosterFileReader();
            reader.Read(asset.text);

            _teamInfos = reader.TeamInfos;
            _originalPlayers = reader.Players;
            _currentPlayers = reader.Players;

            _originalTeamList = ScriptableObject.CreateInstance<RBITeamList>();
            _originalTeamList.RBITeams = reader.Teams;
            _updatedTeamList = ScriptableObject.CreateInstance<RBITeamList>();
            _updatedTeamList.RBITeams = CloneTeams(reader.Teams);

            _teamLists[eRosterType.Original] = CloneTeams(_originalTeamList.RBITeams);
            _teamLists[eRosterType.Current] = CloneTeams(_updatedTeamList.RBITeams);

            _teamColors = ScriptableObject.CreateInstance<TeamColorsContext>();
            _teamColors.TeamColors = reader.Colors;
        }

        /// <summary>
        /// Reads the roster text: '#' lines are comments, '@' lines name the columns of the B
        /// (batting), H (pitching) and F (fielding) lines, P lines describe players, and each T line
        /// opens a team whose L (lineup), S (pitching staff) and X (reserve) lines follow it.
        /// </summary>
        private class RosterFileReader
        {
            public CYVERATeamInfo[] TeamInfos = new CYVERATeamInfo[(int)eTeam.Count];
            public List<UITeamColor> Colors = new List<UITeamColor>();
            public List<RBITeam> Teams = new List<RBITeam>();
            public RBIPlayerList Players = new RBIPlayerList();

            private Dictionary<string, string[]> _columns = new Dictionary<string, string[]>();
            private RBITeam[] _teams = new RBITeam[(int)eTeam.Count];
            private RBITeam _currentTeam;
            private eTeam _currentTeamId = eTeam.None;

            public void Read(string text)
            {
                for (int i = 0; i < (int)eTeam.Count; ++i)
                {
                    Colors.Add(new UITeamColor(i));
                }

                foreach (string rawLine in text.Split('\n'))
                {
                    string line = rawLine.Trim();
                    if (line.Length == 0 || line[0] == '#')
                    {
                        continue;
                    }

                    string[] fields = line.Split('|');
                    switch (fields[0])
                    {
                        case "@B":
                        case "@H":
                        case "@F":
                            _columns[fields[0].Substring(1)] = fields;
                            break;
                        case "P":
                            ReadPlayer(fields);
                            break;
                        case "B":
                            Players.GetPlayer(Int(fields[1])).BattingStats = ReadBatting(fields);
                            break;
                        case "H":
                            Players.GetPlayer(Int(fields[1])).PitchingStats = ReadPitching(fields);
                            break;
                        case "F":
                            Players.GetPlayer(Int(fields[1])).FieldingStats = ReadFielding(fields);
                            break;
                        case "T":
                            FinishTeam();
                            ReadTeam(fields);
                            break;
                        case "L":
                            ReadLineup(fields);
                            break;
                        case "S":
                            _currentTeam.AddPitcher(Int(fields[1]), Int(fields[2]));
                            break;
                        case "X":
                            _currentTeam.AddReservePlayer(Int(fields[1]));
                            break;
                        default:
                            Debug.LogWarning("Rosters: unknown line " + line);
                            break;
                    }
                }
                FinishTeam();

                Teams.AddRange(_teams);
            }

            private void ReadTeam(string[] f)
            {
                _currentTeamId = ParseEnum<eTeam>(f[1]);
                _currentTeam = new RBITeam(_currentTeamId);

                CYVERATeamInfo info = new CYVERATeamInfo();
                info.Id = _currentTeamId;
                info.City = f[2];
                info.Name = f[3];
                info.Abbreviation = f[4];
                info.League = ParseEnum<eLeague>(f[5]);
                info.Division = ParseEnum<eDivision>(f[6]);
                info.UsesDH = f[7] == "1";
                info.Stadium = ParseEnum<eTeam>(f[8]);
                info.StadiumName = f[9];
                info.NewsPaperName = f[10];

                Color primary = Hex(f[11]);
                Color secondary = Hex(f[12]);
                info.Color = primary;
                info.BattingGloveColor = secondary;
                info.BattingHelmetColor = primary;

                if (_currentTeamId.IsAllStar())
                {
                    info.HomeUniform = _currentTeamId == eTeam.AL_AllStar ? eUniform.AL_AllStar : eUniform.NL_AllStar;
                    info.AwayUniform = info.HomeUniform;
                }
                else
                {
                    int first = (int)_currentTeamId * _kUniformsPerTeam;
                    info.HomeUniform = (eUniform)(first + (int)eUniformType.Home);
                    info.AwayUniform = (eUniform)(first + (int)eUniformType.Away);
                    info.AlternateUniforms.Add((eUniform)(first + (int)eUniformType.Alternate01));
                    info.AlternateUniforms.Add((eUniform)(first + (int)eUniformType.Alternate02));
                    info.AlternateUniforms.Add((eUniform)(first + (int)eUniformType.Retro));
                }
                TeamInfos[(int)_currentTeamId] = info;

                UITeamColor colors = Colors[(int)_currentTeamId];
                colors.PrimaryColor = primary;
                colors.SecondaryColor = secondary;
                colors.Tint1Color = Color.Lerp(primary, Color.black, 0.35f);
                colors.Tint2Color = Color.Lerp(primary, secondary, 0.5f);
                colors.Tint3Color = Color.Lerp(primary, Color.white, 0.15f);
            }

            private void FinishTeam()
            {
                if (_currentTeam == null)
                {
                    return;
                }
                _currentTeam.PrepareLineups();
                if (!_currentTeam.Validate())
                {
                    Debug.LogError("Rosters: the roster of " + _currentTeamId + " is not valid");
                }
                _teams[(int)_currentTeamId] = _currentTeam;
                _currentTeam = null;
            }

            /// <summary>
            /// L|id|NL order|NL position|AL order|AL position; the same lineup serves against
            /// right- and left-handed pitchers.
            /// </summary>
            private void ReadLineup(string[] f)
            {
                RBITeam.LineupData nl = new RBITeam.LineupData(Int(f[2]), ParseEnum<eRBITeamPosition>(f[3]));
                RBITeam.LineupData al = new RBITeam.LineupData(Int(f[4]), ParseEnum<eRBITeamPosition>(f[5]));
                _currentTeam.AddActiveFielder(Int(f[1]), new List<RBITeam.LineupData> { nl, nl, al, al });
            }

            private void ReadPlayer(string[] f)
            {
                PlayerData player = new PlayerData();
                player.Id = Int(f[1]);
                player.FirstName = f[2];
                player.LastName = f[3];
                player.Team = ParseEnum<eTeam>(f[4]);
                player.NaturalPosition = ParseEnum<eRBITeamPosition>(f[5]);
                player.Number = Int(f[6]);
                player.BatSide = ParseEnum<eHandedness>(f[7]);
                player.ThrowSide = ParseEnum<eHandedness>(f[8]);
                player.Height = Int(f[9]);
                player.Weight = Int(f[10]);
                player.BirthCity = f[11];
                player.BirthState = f[12];
                player.BirthCountry = f[13];

                string[] looks = f[14].Split(',');
                player.SkinTone = (eSkinTone)Int(looks[0]);
                player.HairType = (eHairType)Int(looks[1]);
                player.HairColor = (eHairColor)Int(looks[2]);
                player.FacialHairType = (eFacialHairType)Int(looks[3]);
                player.BodySize = Int(looks[4]);
                player.BattingHeight = (eBattingHeight)Int(looks[5]);
                player.BattingStance = (eBattingStance)Int(looks[6]);
                player.PitchingArmSlot = (ePitchingArmSlot)Int(looks[7]);
                player.PitchingWindup = (ePitchingWindup)Int(looks[8]);

                // Every player has pitching and fielding attributes; the H and F lines fill them in.
                player.PitchingStats = NewStats<PitchingStats>(player.Id, new List<StatPair>());
                player.FieldingStats = NewStats<FieldingStats>(player.Id, new List<StatPair>());
                Players.AddPlayer(player);
            }

            private BattingStats ReadBatting(string[] f)
            {
                List<StatPair> stats;
                float[] hitTypes;
                ReadColumns("B", f, out stats, out hitTypes);
                BattingStats result = NewStats<BattingStats>(Int(f[1]), stats);
                SetField(result, typeof(BattingStats), "_hitTypeProbabilities", hitTypes);
                return result;
            }

            private PitchingStats ReadPitching(string[] f)
            {
                List<StatPair> stats;
                float[] hitTypes;
                ReadColumns("H", f, out stats, out hitTypes);
                PitchingStats result = NewStats<PitchingStats>(Int(f[1]), stats);
                SetField(result, typeof(PitchingStats), "_hitTypeProbabilities", hitTypes);

                string[] columns = _columns["H"];
                int[] pitchTypes = new int[(int)eAiPitchType.Count];
                for (int i = 2; i < f.Length; ++i)
                {
                    string column = columns[i - 1];
                    eAiPitchType pitchType;
                    if (Enum.TryParse(column, out pitchType))
                    {
                        pitchTypes[(int)pitchType] = Int(f[i]);
                    }
                    else if (column == "Upper")
                    {
                        SetField(result, typeof(PitchingStats), "_pitchTypeProbabilityUpper", Int(f[i]));
                    }
                    else if (column == "SideArm")
                    {
                        SetField(result, typeof(PitchingStats), "_isSideArmPitcher", f[i] == "1");
                    }
                    else if (column == "Knuckle")
                    {
                        SetField(result, typeof(PitchingStats), "_isKnuckleballPitcher", f[i] == "1");
                    }
                }
                SetField(result, typeof(PitchingStats), "_pitchTypeProbabilities", pitchTypes);
                return result;
            }

            private FieldingStats ReadFielding(string[] f)
            {
                List<StatPair> stats;
                float[] hitTypes;
                ReadColumns("F", f, out stats, out hitTypes);
                return NewStats<FieldingStats>(Int(f[1]), stats);
            }

            /// <summary>
            /// Columns named after an eStats value become stats; columns named after an eHitType
            /// value become the hit type probabilities. Other columns are left to the caller.
            /// </summary>
            private void ReadColumns(string kind, string[] f, out List<StatPair> stats, out float[] hitTypes)
            {
                string[] columns = _columns[kind];
                stats = new List<StatPair>();
                hitTypes = new float[(int)eHitType.Bunt + 1];
                for (int i = 2; i < f.Length; ++i)
                {
                    string column = columns[i - 1];
                    eStats stat;
                    eHitType hitType;
                    if (Enum.TryParse(column, out stat))
                    {
                        stats.Add(new StatPair(stat, Float(f[i])));
                    }
                    else if (Enum.TryParse(column, out hitType))
                    {
                        hitTypes[(int)hitType] = Float(f[i]);
                    }
                }
            }

            /// <summary>
            /// The stats classes keep their values in serialized private fields, as the engine's
            /// asset loading fills them; they are filled the same way here.
            /// </summary>
            private static T NewStats<T>(int id, List<StatPair> stats) where T : BaseStats, new()
            {
                T result = new T();
                result.Id = id;
                SetField(result, typeof(BaseStats), "_statsList", stats);
                SetField(result, typeof(BaseStats), "_statsList_PreviousYear", new List<StatPair>(stats));
                return result;
            }

            private static void SetField(object target, Type type, string name, object value)
            {
                type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
            }

            private static int Int(string value)
            {
                return int.Parse(value, CultureInfo.InvariantCulture);
            }

            private static float Float(string value)
            {
                return float.Parse(value, CultureInfo.InvariantCulture);
            }

            private static T ParseEnum<T>(string value) where T : struct
            {
                return (T)System.Enum.Parse(typeof(T), value);
            }

            private static Color Hex(string value)
            {
                int rgb = int.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f, 1f);
            }
        }

        #endregion
    }
}
