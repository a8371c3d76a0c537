/*
 * Tracks the users of a play session and carries their save data from profile retrieval through to
 * a single ready signal. After Reset installs a fresh profile collection and an AI user,
 * RetrieveProfiles asks the collection for profiles. When they arrive, either each local profile
 * gets its own options save (the main one also game progress and rosters), or, for a shared
 * collection, all local profiles share one set built from the first profile. Options loads come
 * first, the game progress load starts from an options completion, and EnqueueSavingRequest then
 * chains first-time saves one at a time through the save-done handlers. IsReady becomes true and
 * OnReady fires only when both queues are empty and no load is pending.
 */
using GameFramework.Profile;
using GameFramework.SaveGame;
using Game;
using Game.SaveGame;
using System;
using System.Collections.Generic;
using UnityEngine;
using GameFramework;

namespace Game
{
    public class Session : IDisposable
    {
        /// <summary>
        /// Each value is cast to int as a SaveObject slot (Options 0, GameProgress 1, Rosters 2),
        /// so reordering the members moves data to other slots.
        /// </summary>
        public enum SaveSlot
        {
            Options,
            GameProgress,
            Rosters,
            Exhibition,
            Franchise,
            Postseason,
        };

        public delegate void Ready();
        /// <summary>
        /// Every event starts with an empty handler, so raising one with no subscribers needs no
        /// null check.
        /// </summary>
        public event Ready OnReady = () => { };
        public event Action<User, bool> OnNewAddUser = (a, b) => { };
        public event Action OnSessionEnded = () => { };
        public event Action OnSessionEndedDuringSignIn = () => { };
        public event Action OnStorageSelectionFailure = () => { };

        /// <summary>
        /// Mathf.Max of 512 and 5,242,880 bytes, which is the larger of the options and progression
        /// sizes below.
        /// </summary>
        public static readonly int kFileMaxSize = Mathf.Max(512, 1024 * 1024 * 5);
        const int _kOptionFileSize = 512;
        public const int _kProgressionFileSize = 1024 * 1024 * 5;
        public const int _kRostersFileSize = 1024 * 1024 * 3;
        public const ulong kMinDiskSpace = 712704;

        /// <summary>
        /// Saving requires the full version to be unlocked. This is checked on every read and also
        /// fed to RetrieveProfiles and IsSaveGameEnabled.
        /// </summary>
        public static bool IsSaveAllowed
        {
            get { return Singleton<GameContentAcessibilityManager>.Instance.IsContentUnlocked(eUnlockableContentType.FullVersion); }
        }

        public List<User> Users { get; private set; }

        private bool __isReady;

        /// <summary>
        /// Each queue holds the users whose first options save, or first game progress save, is
        /// still pending; the head of each queue is the user whose save is in flight.
        /// EnqueueSavingRequest replaces both queues.
        /// </summary>
        private Queue<User> optionSaveOperationQueue = new Queue<User>();
        private Queue<User> gameProgressSaveOperationQueue = new Queue<User>();

        /// <summary>
        /// Subscribes to main-user changes before calling Reset. Because __isReady already starts
        /// false, the IsReady = false inside Reset changes nothing and does not attach the handler
        /// a second time.
        /// </summary>
        public Session()
        {
            MultiplayerManager.onMainUserChangeRequired += OnMainUserChangeRequired;
            Reset();
            RosterUpdateTask.OnResult += OnRosterUpdateResult;
        }

        public bool IsReady
        {
            get
            {
                return __isReady;
            }
            // Acts only when the value changes. Becoming ready hides the saving and leaderboard
            // icons, raises OnReady and stops listening for main-user changes. Going back to not
            // ready, as Reset does after a ready session, listens again, so the handler stays
            // attached only while the session is not ready.
            private set
            {
                if (__isReady != value)
                {
                    __isReady = value;
                    if (__isReady)
                    {
                        IndependantMenuView independantMenuView = GameObject.FindGameObjectWithTag(Tags.UIIndependantMenu).GetComponentInChildren<IndependantMenuView>();
                        independantMenuView.RequestSavingIcon(false);
                        independantMenuView.ShowFetchingLeaderboardIcon(false);
                        OnReady();
                        MultiplayerManager.onMainUserChangeRequired -= OnMainUserChangeRequired;
                    }
                    else
                    {
                        MultiplayerManager.onMainUserChangeRequired += OnMainUserChangeRequired;
                    }
                }
            }
        }
        public IProfileCollection ProfileCollection { get; private set; }
        bool _profilesRequested;
        bool _loadingGameProgress;
        int _optionsToLoadCount;
        SaveObject<GameProgress, Game.Version> _saveGameProgress;
        GameFramework.Device _mainUserDevice = GameFramework.Device.Ai;

        public bool IsIdle
        {
            // Reports idle unconditionally.
            get { return true; }
        }

        GameProgress GameProgress
        {
            get { return MainUser.GameProgress; }
        }

        string GameProgressFilename
        {
            get { return SaveGame.Filenames.GetFilename<GameProgress>(); }
        }

        string OptionsFilename
        {
            get { return SaveGame.Filenames.GetFilename<Options>(); }
        }

        string RostersFilename
        {
            get { return SaveGame.Filenames.GetFilename<RosterCollection>(); }
        }

        public User MainUser { get; private set; }

        public GameFramework.Device StartingDevice
        {
            get;
            set;
        }

        public bool RosterUpdateChecked
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the session to its pre-profile state. Users are disposed before the list is
        /// replaced so their load callbacks are unhooked first. The old profile collection is
        /// unhooked and disposed before a new one is created, so callbacks from old objects cannot
        /// reach this session. The AI user added here is the only user until profiles are
        /// retrieved.
        /// </summary>
        public void Reset()
        {
            IsReady = false;
            DisposeUsers();
            Users = new List<User>();
            MainUser = null;
            StartingDevice = GameFramework.Device.Invalid;
            _profilesRequested = false;
            DisposeProfileCollection();
            ProfileCollection = ProfileCollectionFactory.Create("RBIBaseball", 1527808);
            _optionsToLoadCount = 0;
            _mainUserDevice = GameFramework.Device.Ai;
            AddAiUser();
            RosterUpdateChecked = false;
        }

        public void Dispose()
        {
            DisposeUsers();
            DisposeProfileCollection();
            RosterUpdateTask.OnResult -= OnRosterUpdateResult;
        }

        /// <summary>
        /// Forwards the tick to the profile collection first, then to each user in list order.
        /// </summary>
        public void Execute()
        {
            ProfileCollection.Execute();
            foreach (User user in Users)
            {
                user.Execute();
            }
        }

        /// <summary>
        /// The device is recorded on every call, but profiles are requested and handlers attached
        /// only once per Reset. A second call before Reset only changes which device later counts
        /// as the main user.
        /// </summary>
        public void RetrieveProfiles(GameFramework.Device mainDevice)
        {
            _mainUserDevice = mainDevice;
            if (!_profilesRequested)
            {
                _profilesRequested = true;
                ProfileCollection.OnReady += OnProfilesLoaded;
                ProfileCollection.OnSignOut += OnProfileSignOut;
                ProfileCollection.OnProfileRemoved += OnProfileRemoved;
                ProfileCollection.OnSignIn += OnProfileSignIn;
                ProfileCollection.OnStorageSelectionFailure += OnSessionStorageSelectionFailure;
                ProfileCollection.RetrieveProfiles(mainDevice, IsSaveAllowed);
            }
        }

        /// <summary>
        /// Linear search by device; returns the first match, or null when none matches.
        /// </summary>
        public User FindUser(GameFramework.Device device)
        {
            for (int i = 0; i < Users.Count; ++i)
            {
                User user = Users[i];
                if (user.Device == device)
                {
                    return user;
                }
            }
            return null;
        }

        #region Helper Methods
        /// <summary>
        /// Unhooks the options and game progress load callbacks before disposing each user, so a
        /// load that finishes later cannot call back into this session.
        /// </summary>
        void DisposeUsers()
        {
            if (Users != null)
            {
                foreach (User user in Users)
                {
                    if (user.SaveFileOptions != null)
                    {
                        user.SaveFileOptions.OnLoadDone -= OnLoadDoneOptions;
                    }
                    if (user.SaveFileGameProgress != null)
                    {
                        user.SaveFileGameProgress.OnLoadDone -= OnLoadDoneGameProgress;                        
                    }
                    user.Dispose();
                }
            }
        }

        void DisposeProfileCollection()
        {
            if (ProfileCollection != null)
            {
                ProfileCollection.OnReady -= OnProfilesLoaded;
                ProfileCollection.OnSignOut -= OnProfileSignOut;
                ProfileCollection.OnProfileRemoved -= OnProfileRemoved;
                ProfileCollection.OnSignIn -= OnProfileSignIn;
                ProfileCollection.OnStorageSelectionFailure -= OnSessionStorageSelectionFailure;
                ProfileCollection.Dispose();
                ProfileCollection = null;
            }
        }
        #endregion

        #region GameData
        /// <summary>
        /// Unsubscribes first so save data is set up once per request. A SharedProfileCollection
        /// takes the shared path; any other collection gives each profile its own save data.
        /// </summary>
        void OnProfilesLoaded()
        {
            ProfileCollection.OnReady -= OnProfilesLoaded;
            if (ProfileCollection is SharedProfileCollection)
            {
                RetrieveSharedSaveData();
            }
            else
            {
                RetrieveSaveData();
            }
        }

        /// <summary>
        /// Clears the pending-load state, sets up every profile, then calls EnqueueSavingRequest.
        /// That call returns at once while an options load is still pending. With saving disabled
        /// everywhere nothing is pending, so readiness is checked immediately.
        /// </summary>
        void RetrieveSaveData()
        {
            _loadingGameProgress = false;
            _optionsToLoadCount = 0;
            _saveGameProgress = null;
            for (int i = 0; i < ProfileCollection.Count; ++i)
            {
                RetrieveProfileSaveData(ProfileCollection[i]);
            }
            EnqueueSavingRequest();
        }

        /// <summary>
        /// If several main users are added, the last one becomes MainUser. OnNewAddUser fires after
        /// the user is in Users and MainUser has been set.
        /// </summary>
        User AddUser(GameFramework.Profile.IProfile profile, bool isMainUser,
            SaveObject<Options, Game.Version> saveOptions,
            SaveObject<GameProgress, Game.Version> saveGameProgress, SaveObject<RosterCollection, Game.Version> saveRosters)
        {
            User user = new User(profile, isMainUser, saveOptions, saveGameProgress, saveRosters);
            Users.Add(user);
            if (isMainUser)
            {
                MainUser = user;
            }
            OnNewAddUser(user, isMainUser);
            return user;
        }

        /// <summary>
        /// The AI user has no profile and no save objects; its fielding control is set to
        /// automatic.
        /// </summary>
        void AddAiUser ()
        {
            User user = AddUser(null, false, null, null, null);
            user.Options.FieldingControlType = eFielderControlType.Automatic;
        }

        /// <summary>
        /// Non-local profiles get a user without save objects. A local profile with saving enabled
        /// (profile flag plus full version) gets an options object, counted in _optionsToLoadCount;
        /// if it is the main user it also gets game progress and roster objects. The counter is
        /// raised and the user added before Load, so a load that completes at once finds the user
        /// in place and a non-zero counter to decrement.
        /// </summary>
        void RetrieveProfileSaveData(GameFramework.Profile.IProfile profile)
        {            
            bool isMainUser = profile.Device == _mainUserDevice;

            if (!profile.IsLocalProfile)
            {
                AddUser(profile, isMainUser, null, null, null);
            }
            else
            {
                bool isSaveGameEnabled = IsSaveGameEnabled(profile);

                SaveObject <GameProgress, Game.Version> saveGameProgress = null;
                SaveObject<RosterCollection, Game.Version> saveRosters = null;
                if (isMainUser && isSaveGameEnabled)
                {
                    _loadingGameProgress = true;
                    _saveGameProgress = new SaveObject<GameProgress, Game.Version>(ManagerSingleton<GlobalData>.Instance.SaveVersion, GameProgressFilename, (int)SaveSlot.GameProgress,
                        "RBIBaseball", UILocalization.kSaveDataTitle,
                        UILocalization.kSaveDataProgressSubTitle,
                        profile, null);

                    // _saveGameProgress keeps the single progress object; its load is started from
                    // OnLoadDoneOptions, not here.
                    saveGameProgress = _saveGameProgress;

                    saveRosters = new SaveObject<RosterCollection, Game.Version>(ManagerSingleton<GlobalData>.Instance.SaveVersion, RostersFilename, (int)SaveSlot.Rosters, 
                        "RBIBaseball", UILocalization.kSaveDataTitle,
                        UILocalization.kSaveDataRostersSubTitle,
                         profile, null);
                }

                SaveObject<Options, Game.Version> saveOptions = null;
                if (isSaveGameEnabled)
                {
                    //Options are initialized from there with adequate default values, if the save is not accessible, not existing or corrupted.
                    saveOptions = new SaveObject<Options, Game.Version>(ManagerSingleton<GlobalData>.Instance.SaveVersion, OptionsFilename, (int)SaveSlot.Options,
                        "RBIBaseball", UILocalization.kSaveDataTitle,
                        UILocalization.kSaveDataSettingsSubTitle,
                        profile, null);

                    saveOptions.OnLoadDone += OnLoadDoneOptions;
                    _optionsToLoadCount++;
                }

                AddUser(profile, isMainUser, saveOptions, saveGameProgress, saveRosters);

                if (isSaveGameEnabled)
                {
                    saveOptions.Load();
                }
            }
        }

        /// <summary>
        /// If saving is enabled for the first profile, one set of save objects is built from it and
        /// shared by every local profile. Each local profile is added as main user, so MainUser
        /// ends up as the last local profile in the collection. Non-local profiles get no save
        /// objects.
        /// </summary>
        void RetrieveSharedSaveData()
        {
            _loadingGameProgress = false;            
            SharedProfileCollection profileCollection = ProfileCollection as SharedProfileCollection;

            SaveObject<Options, Game.Version> saveOptions = null;
            SaveObject<RosterCollection, Game.Version> saveRosters = null;
            _saveGameProgress = null;
            if (IsSaveGameEnabled(ProfileCollection[0]))
            {
                _loadingGameProgress = true;
                _saveGameProgress = new SaveObject<GameProgress, Game.Version>(ManagerSingleton<GlobalData>.Instance.SaveVersion, GameProgressFilename, (int)SaveSlot.GameProgress,
                    "RBIBaseball", UILocalization.kSaveDataTitle,
                    UILocalization.kSaveDataProgressSubTitle,
                    profileCollection[0], null);

                saveOptions = new SaveObject<Options, Game.Version>(ManagerSingleton<GlobalData>.Instance.SaveVersion, OptionsFilename, (int)SaveSlot.Options,
                    "RBIBaseball", UILocalization.kSaveDataTitle,
                    UILocalization.kSaveDataSettingsSubTitle,
                    profileCollection[0], null);
                saveOptions.OnLoadDone += OnLoadDoneOptions;
                saveOptions.Load();

                saveRosters = new SaveObject<RosterCollection, Game.Version>(ManagerSingleton<GlobalData>.Instance.SaveVersion, RostersFilename, (int)SaveSlot.Rosters, 
                    "RBIBaseball", UILocalization.kSaveDataTitle,
                    UILocalization.kSaveDataRostersSubTitle,
                        profileCollection[0], null);

                _optionsToLoadCount++;
            }

            for (int i = 0; i < ProfileCollection.Count; i++)
            {
                GameFramework.Profile.IProfile profile = ProfileCollection[i];
                if (!profile.IsLocalProfile)
                {
                    AddUser(profile, false, null, null, null);
                }
                else
                {
                    AddUser(profile, true, saveOptions, _saveGameProgress, saveRosters);
                }
            }
            EnqueueSavingRequest();
        }

        /// <summary>
        /// Unhooks itself and loads the active roster only when progress saving is still enabled
        /// for the main user. Either way it clears the loading flag and retries
        /// EnqueueSavingRequest.
        /// </summary>
        void OnLoadDoneGameProgress(GameProgress newObj, Operation.eResult result, object userData)
        {
            if (_saveGameProgress != null && MainUser != null && IsSaveGameEnabled(MainUser.Profile))
            {
                _saveGameProgress.OnLoadDone -= OnLoadDoneGameProgress;
                ManagerSingleton<SimulationDataManager>.Instance.LoadActiveRoster(null);
            }
            _loadingGameProgress = false;
            EnqueueSavingRequest();
        }

        /// <summary>
        /// Runs when an options load finishes, whatever the result. If a progress object exists and
        /// the main user may save, the progress load starts here, so game progress is loaded only
        /// after options.
        /// </summary>
        void OnLoadDoneOptions(Options newObj, Operation.eResult result, object userData)
        {
            _optionsToLoadCount--;
            if (_saveGameProgress != null && IsSaveGameEnabled(MainUser.Profile))
            {
                _saveGameProgress.OnLoadDone += OnLoadDoneGameProgress;
                _saveGameProgress.Load();
            }
            EnqueueSavingRequest();
        }

        void OnSessionStorageSelectionFailure()
        {
        }

        /// <summary>
        /// Removes every user whose profile is that exact reference; the AI user, whose profile is
        /// null, stays for any non-null profile.
        /// </summary>
        void OnProfileRemoved(IProfile profile)
        {
            Users.RemoveAll((User u) => { return u.Profile == profile; });
        }

        /// <summary>
        /// This handler is attached only while the session is not ready (see IsReady), so it can
        /// end only a sign-in still in progress.
        /// </summary>
        public void OnMainUserChangeRequired()
        {
            OnSessionEndedDuringSignIn();
        }

        public void OnProfileSignOut(GameFramework.Profile.IProfile profile)
        {
            
        }

        public void OnProfileSignIn(GameFramework.Profile.IProfile profile)
        {            
        }

        /// <summary>
        /// Runs after each load completion and goes on only once no load is pending. It rebuilds
        /// both queues from the profiles, queuing users with saving enabled whose options or
        /// progress file was never saved, and starts the first options save; the save-done handlers
        /// start each next one. Example: users A and B both needing both saves give queues [A,B]
        /// and [A,B]. A's options save runs, then B's, then A's progress save, then B's. After that
        /// both queues are empty and IsReady is set.
        /// </summary>
        void EnqueueSavingRequest()
        {
            //wait the end of the loading process, 
            if (_loadingGameProgress || _optionsToLoadCount != 0)
            {
                return;
            }
            optionSaveOperationQueue = new Queue<User>();
            gameProgressSaveOperationQueue = new Queue<User>();
            bool hasDoneASavingRequest = false;
            for (int i = 0; i < ProfileCollection.Count; ++i)
            {
                GameFramework.Profile.IProfile profile = ProfileCollection[i];
                // FindUser looks users up by device, so each profile's user must already be in
                // Users; both retrieval paths add one user per profile before reaching this point.
                User user = FindUser(profile.Device);

                if (user.Profile.IsSaveEnabled && user.SaveFileOptions != null && user.optionFileNeverSaved)
                {
                    optionSaveOperationQueue.Enqueue(user);
                    if (!hasDoneASavingRequest)
                    {
                        hasDoneASavingRequest = true;
                        user.SaveFileOptions.OnSaveDone += OnSaveDoneOption;
                        user.SaveOptionsData();
                    }
                }

                if (user.Profile.IsSaveEnabled && user.SaveFileGameProgress != null && user.gameProgressFileNeverSaved)
                {
                    gameProgressSaveOperationQueue.Enqueue(user);
                    if (!hasDoneASavingRequest)
                    {
                        user.SaveFileGameProgress.OnSaveDone += OnSaveDoneGameProgress;
                        user.SaveGameProgressData();
                    }
                }
            }
            CheckAndDispatchOnReady();
        }

        /// <summary>
        /// Ready requires both save queues to be empty and no progress or options load to be
        /// outstanding. Calling this again after readiness does nothing, because the setter ignores
        /// an unchanged value.
        /// </summary>
        public void CheckAndDispatchOnReady()
        {
            if (gameProgressSaveOperationQueue.Count == 0 && optionSaveOperationQueue.Count == 0 && !_loadingGameProgress && _optionsToLoadCount == 0)
            {
                IsReady = true;
            }
        }

        /// <summary>
        /// Dequeues the user whose options save just finished and unhooks it. It then starts the
        /// next options save or, once every options save is done, the first progress save. The
        /// result is not checked, so a failed save still advances the queue.
        /// </summary>
        void OnSaveDoneOption(Operation.eResult result, object context)
        {
            User userToRemove = optionSaveOperationQueue.Dequeue();
            if (userToRemove.SaveFileOptions != null)
            {
                userToRemove.SaveFileOptions.OnSaveDone -= OnSaveDoneOption;
            }

            // continue by saving the next user 
            if (optionSaveOperationQueue.Count >= 1) //there is a next one
            {
                User nextUser = optionSaveOperationQueue.Peek();
                if (nextUser.SaveFileOptions != null)
                {
                    nextUser.SaveFileOptions.OnSaveDone += OnSaveDoneOption;
                }
                else
                {
                    optionSaveOperationQueue.Dequeue();
                }

                nextUser.SaveOptionsData();
            }
            //if no additionnal option to save, proceed with the first game progress to save
            else if (gameProgressSaveOperationQueue.Count >= 1)
            {
                User user = gameProgressSaveOperationQueue.Peek();
                if (user.SaveFileGameProgress != null)
                {
                    user.SaveFileGameProgress.OnSaveDone += OnSaveDoneGameProgress;
                }
                else
                {
                    gameProgressSaveOperationQueue.Dequeue();
                }
                user.SaveGameProgressData(); 
            }
            CheckAndDispatchOnReady();
        }

        /// <summary>
        /// Returns early on an empty queue, since Queue.Dequeue would throw. Otherwise it dequeues
        /// the finished user, starts the next progress save and checks readiness.
        /// </summary>
        void OnSaveDoneGameProgress(Operation.eResult result, object context)
        {
            if (gameProgressSaveOperationQueue == null || gameProgressSaveOperationQueue.Count == 0)
            {
                return;
            }

            User userToRemove = gameProgressSaveOperationQueue.Dequeue();
            if (userToRemove.SaveFileGameProgress != null)
            {
                userToRemove.SaveFileGameProgress.OnSaveDone -= OnSaveDoneGameProgress;
            }

            // continue by saving the next user 
            if (gameProgressSaveOperationQueue.Count >= 1) //there is a next one
            {
                User nextUser = gameProgressSaveOperationQueue.Peek();
                if (nextUser.SaveFileGameProgress != null)
                {
                    nextUser.SaveFileGameProgress.OnSaveDone += OnSaveDoneGameProgress;
                }
                else
                {
                    gameProgressSaveOperationQueue.Dequeue();
                }

                nextUser.SaveGameProgressData();
            }
            CheckAndDispatchOnReady();
        }

        /// <summary>
        /// Both the profile's own save flag and the full-version unlock must hold.
        /// </summary>
        bool IsSaveGameEnabled(GameFramework.Profile.IProfile profile)
        {
            return profile.IsSaveEnabled && IsSaveAllowed;
        }
        #endregion

        #region RosterUpdate
        /// <summary>
        /// Only records that a roster update result arrived; the result values are ignored. Reset
        /// clears the flag again.
        /// </summary>
        private void OnRosterUpdateResult(eRosterUpdateResult result,  eRosterUpdateError error, bool validUpdatedRoster, int deviceID, int rosterVersion, int downloadedRosterSizeKB)
        {
            RosterUpdateChecked = true;
        }
        #endregion
    }
}
