using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Game.SaveGame;
using GameFramework;
using GameFramework.Profile;
using GameFramework.SaveGame;

namespace Game
{
    /// <summary>
    /// A player of the session: the profile and device driving it, its options and game
    /// progress, and the save objects that store them. The AI user has no profile and no save
    /// objects. Options and progress start as defaults and are replaced by what the save objects
    /// load.
    /// </summary>
    public class User : IDisposable
    {
        public User(IProfile profile, bool isMainUser, SaveObject<Options, Version> saveOptions, SaveObject<GameProgress, Version> saveGameProgress, SaveObject<RosterCollection, Version> saveRosters)
        {
            Profile = profile;
            IsMainUser = isMainUser;
            SaveFileOptions = saveOptions;
            SaveFileGameProgress = saveGameProgress;
            SaveFileRosters = saveRosters;

            _options = new Options();
            _gameProgress = new GameProgress();
            _rosters = new RosterCollection();

            if (SaveFileOptions != null)
            {
                SaveFileOptions.OnSaveDone += OnOptionsSaved;
            }
            if (SaveFileGameProgress != null)
            {
                SaveFileGameProgress.OnSaveDone += OnGameProgressSaved;
            }
        }

        private Options _options;
        private GameProgress _gameProgress;
        private RosterCollection _rosters;

        public IProfile Profile { get; private set; }

        public bool IsMainUser { get; private set; }

        /// <summary>
        /// The profile's device; the AI user, without a profile, is Device.Ai.
        /// </summary>
        public Device Device
        {
            get { return (Profile != null) ? Profile.Device : Device.Ai; }
        }

        /// <summary>
        /// What the save object loaded, or the defaults while nothing is loaded.
        /// </summary>
        public Options Options
        {
            get { return (SaveFileOptions != null && SaveFileOptions.Data != null) ? SaveFileOptions.Data : _options; }
        }

        public GameProgress GameProgress
        {
            get { return (SaveFileGameProgress != null && SaveFileGameProgress.Data != null) ? SaveFileGameProgress.Data : _gameProgress; }
        }

        public RosterCollection Rosters
        {
            get { return (SaveFileRosters != null && SaveFileRosters.Data != null) ? SaveFileRosters.Data : _rosters; }
        }

        public SaveObject<Options, Version> SaveFileOptions { get; private set; }

        public SaveObject<GameProgress, Version> SaveFileGameProgress { get; private set; }

        public SaveObject<RosterCollection, Version> SaveFileRosters { get; private set; }

        /// <summary>
        /// True while no load or save has found or written the options file.
        /// </summary>
        public bool optionFileNeverSaved
        {
            get { return SaveFileOptions == null || SaveFileOptions.HasFile == false; }
        }

        public bool gameProgressFileNeverSaved
        {
            get { return SaveFileGameProgress == null || SaveFileGameProgress.HasFile == false; }
        }

        /// <summary>
        /// True from a save request until its save object reports back.
        /// </summary>
        public bool IsSavingUserData
        {
            get { return _savingOptions || _savingGameProgress; }
        }

        private bool _savingOptions;
        private bool _savingGameProgress;

        public void SaveOptionsData()
        {
            if (SaveFileOptions != null)
            {
                _savingOptions = true;
                SaveFileOptions.Save(Options);
            }
        }

        public void SaveGameProgressData()
        {
            if (SaveFileGameProgress != null)
            {
                _savingGameProgress = true;
                SaveFileGameProgress.Save(GameProgress);
            }
        }

        /// <summary>
        /// Advances the pending loads and saves, the modes' autosaves included; shared save objects
        /// are advanced once per user.
        /// </summary>
        public void Execute()
        {
            if (SaveFileOptions != null)
            {
                SaveFileOptions.Execute();
            }
            if (SaveFileGameProgress != null)
            {
                SaveFileGameProgress.Execute();
            }
            if (SaveFileRosters != null)
            {
                SaveFileRosters.Execute();
            }
            // The games in progress that the modes save and load on their own.
            GameProgress.Exhibition.Execute();
            GameProgress.Franchise.Execute();
            GameProgress.StandalonePostseason.Execute();
        }

        /// <summary>
        /// True while one more roster, of the average size of those saved, still fits in the
        /// rosters file (Session._kRostersFileSize).
        /// </summary>
        public bool CanCreateNewRoster
        {
            get
            {
                int count = Rosters.UserRosters.Count;
                if (count == 0)
                {
                    return true;
                }
                long size = GetSerializedSize(Rosters);
                return size + size / count <= Session._kRostersFileSize;
            }
        }

        /// <summary>
        /// Records the active roster on the game progress and saves it, so the next start loads it.
        /// </summary>
        public void SetActiveRosterName(string name)
        {
            GameProgress.SetActiveRosterName(name);
            SaveGameProgressData();
        }

        /// <summary>
        /// The first of "Roster 1", "Roster 2", ... that no saved roster uses.
        /// </summary>
        public string GetUniqueRosterName()
        {
            for (int number = 1; ; ++number)
            {
                string name = UILocalization.kRoster + " " + number;
                if (FindRoster(name) == null)
                {
                    return name;
                }
            }
        }

        /// <summary>
        /// Stores the current team list as the named roster, replacing a roster of that name, and
        /// saves the rosters; callback runs once the save has ended.
        /// </summary>
        public void SaveCurrentTeamListAsRoster(string name, eRosterType rosterType, Action callback)
        {
            RBIRoster roster = ManagerSingleton<SimulationDataManager>.Instance.CreateRosterFromCurrentTeamList(name, rosterType);
            RBIRoster existing = FindRoster(name);
            if (existing != null)
            {
                Rosters.UserRosters[Rosters.UserRosters.IndexOf(existing)] = roster;
            }
            else
            {
                Rosters.UserRosters.Add(roster);
            }
            Rosters.LoadRosterNames();
            SaveRosters(callback);
        }

        /// <summary>
        /// Removes the named roster and saves the rosters; callback runs once the save has ended.
        /// </summary>
        public void DeleteRoster(string name, Action callback)
        {
            RBIRoster existing = FindRoster(name);
            if (existing != null)
            {
                Rosters.UserRosters.Remove(existing);
                Rosters.LoadRosterNames();
            }
            SaveRosters(callback);
        }

        /// <summary>
        /// Reads the rosters file again; callback runs once it has been read.
        /// </summary>
        public void ReloadRosters(Action callback)
        {
            LoadRosters(callback);
        }

        /// <summary>
        /// Reads the rosters file again so the named roster, the active one, is current;
        /// callback runs once it has been read.
        /// </summary>
        public void LoadRoster(string name, Action callback)
        {
            LoadRosters(callback);
        }

        /// <summary>
        /// The original rosters are active: the game progress, which records the active roster,
        /// is saved.
        /// </summary>
        public void LoadDefaultRoster()
        {
            SaveGameProgressData();
        }

        /// <summary>
        /// The downloaded rosters are active: the game progress, which records the active roster,
        /// is saved.
        /// </summary>
        public void LoadCurrentRoster()
        {
            SaveGameProgressData();
        }

        private RBIRoster FindRoster(string name)
        {
            return Rosters.UserRosters.Find(roster => roster.Name == name);
        }

        private void SaveRosters(Action callback)
        {
            if (SaveFileRosters == null)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }

            Action<Operation.eResult, object> onSaved = null;
            onSaved = (result, userData) =>
            {
                SaveFileRosters.OnSaveDone -= onSaved;
                if (callback != null)
                {
                    callback();
                }
            };
            SaveFileRosters.OnSaveDone += onSaved;
            SaveFileRosters.Save(Rosters);
        }

        private void LoadRosters(Action callback)
        {
            if (SaveFileRosters == null)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }

            Action<RosterCollection, Operation.eResult, object> onLoaded = null;
            onLoaded = (rosters, result, userData) =>
            {
                SaveFileRosters.OnLoadDone -= onLoaded;
                rosters.LoadRosterNames();
                if (callback != null)
                {
                    callback();
                }
            };
            SaveFileRosters.OnLoadDone += onLoaded;
            SaveFileRosters.Load();
        }

        private static long GetSerializedSize(object obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, obj);
                return stream.Length;
            }
        }

        public void Dispose()
        {
            if (SaveFileOptions != null)
            {
                SaveFileOptions.OnSaveDone -= OnOptionsSaved;
            }
            if (SaveFileGameProgress != null)
            {
                SaveFileGameProgress.OnSaveDone -= OnGameProgressSaved;
            }
        }

        private void OnOptionsSaved(Operation.eResult result, object userData)
        {
            _savingOptions = false;
        }

        private void OnGameProgressSaved(Operation.eResult result, object userData)
        {
            _savingGameProgress = false;
        }
    }
}
