/*
 * Base for game modes whose in-progress game is autosaved. EnableAutosave makes this instance the
 * single active one, binds a save object to the main user's profile and subscribes Autosave to the
 * ball game model's autosave event. Saves and loads then run asynchronously: Execute pumps the
 * save object while a pending flag is set, and the done handlers clear that flag, update the state
 * and fire a one-shot callback. Only the save time and the has-autosave flag go through
 * ISerializable; the game progress itself travels through the save object.
 */
using GameFramework.Profile;
using GameFramework.SaveGame;
using System.Runtime.Serialization;
using System;


namespace Game
{
    public abstract class AutosaveGameType : ISerializable
    {
        /// <summary>
        /// Derived classes add their own keys to the same SerializationInfo, so they must not reuse
        /// the names added here, since AddValue rejects a duplicate name.
        /// </summary>
        private const string _kGameInProgressSaveTimeKey = "y";
        private const string _kHasGameInProgressKey = "z";
        private const string _kGameInProgressKey = "a";

        public static int kFileSize = 20000;

        public DateTime SaveTime { get { return _saveTime; } }
        public bool HasAutoSave { get { return _hasAutoSave; } private set { _hasAutoSave = value; } }

        /// <summary>
        /// False when nothing is loaded, or when the stored progress was saved with isValid false.
        /// </summary>
        public bool HasGameInProgress { get { return _gameInProgress != null && _gameInProgress.IsDataValid; } }
        public GameInProgress GameInProgress { get { return _gameInProgress; } }
        /// <summary>
        /// Both team properties dereference the current progress, so they need a loaded or saved
        /// GameInProgress and fail after DisableAutosave clears it.
        /// </summary>
        public eTeam HomeTeam { get { return _gameInProgress.HomeTeamInfo.Team; } }
        public eTeam AwayTeam { get { return _gameInProgress.AwayTeamInfo.Team; } }

        private DateTime _saveTime;
        private bool _hasAutoSave;

        public abstract eGameMode GameMode { get; }
        public abstract string AutosaveFileName { get; }
        public abstract Session.SaveSlot AutosaveSaveSlot { get; }

        public abstract void Clear();
        public abstract void PrepareGame(bool continueGame);

        public AutosaveGameType()
        {
        }

        /// <summary>
        /// Deserialization constructor that restores only what GetObjectData writes; the progress
        /// object stays null until EnableAutosave and a load.
        /// </summary>
        public AutosaveGameType(SerializationInfo info, StreamingContext context)
        {
            _saveTime = info.GetDateTime(_kGameInProgressSaveTimeKey);
            HasAutoSave = info.GetBoolean(_kHasGameInProgressKey);
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(_kGameInProgressSaveTimeKey, _saveTime);
            info.AddValue(_kHasGameInProgressKey, HasAutoSave);
        }

        ~AutosaveGameType()
        {
            DisableAutosave();
        }

        /// <summary>
        /// The _enabled guard keeps repeated calls from subscribing the handlers twice.
        /// </summary>
        public void EnableAutosave()
        {
            if(!_enabled)
            {
                // Only one instance autosaves at a time, so the previously enabled one is fully
                // disabled first.
                if (EnabledAutosave != null)
                {
                    EnabledAutosave.DisableAutosave();
                }

                Session session = ManagerSingleton<GlobalData>.Instance.Session;

                EnabledAutosave = this;
                _user = ManagerSingleton<GlobalData>.Instance.Session.MainUser;
                _userProfile = _user.Profile;

                // The save object is built once per enable cycle, since DisableAutosave drops it;
                // it is tied to this mode's file name and slot and to the main user's profile.
                if (_saveGameInProgress == null)
                {
                    _saveGameInProgress = new SaveObject<GameInProgress, Version>(ManagerSingleton<GlobalData>.Instance.SaveVersion, AutosaveFileName, (int)AutosaveSaveSlot, "RBIBaseball", UILocalization.kSaveDataTitle, UILocalization.kSaveDataSettingsSubTitle, _userProfile);
                }
                _saveGameInProgress.OnSaveDone += new Action<Operation.eResult, object>(OnSaveDoneGameProgress);
                _saveGameInProgress.OnLoadDone += new Action<GameInProgress, Operation.eResult, object>(OnLoadDoneGameProgress);

                // From here on, each autosave the ball game model raises is routed into
                // SaveGameProgress.
                ManagerSingleton<BallGameModel>.Instance.OnAutosaveTriggered += Autosave;
                _enabled = true;
            }
        }

        public void DisableAutosave()
        {
            // Reverses EnableAutosave; removing freshly created delegates works because delegate
            // removal matches by target and method.
            if (_enabled)
            {
                ManagerSingleton<BallGameModel>.Instance.OnAutosaveTriggered -= Autosave;
                _saveGameInProgress.OnSaveDone -= new Action<Operation.eResult, object>(OnSaveDoneGameProgress);
                _saveGameInProgress.OnLoadDone -= new Action<GameInProgress, Operation.eResult, object>(OnLoadDoneGameProgress);
                EnabledAutosave = null;
                _enabled = false;
                // With the save object and progress dropped, HomeTeam and AwayTeam can't be read
                // until the next enable and load.
                _userProfile = null;
                _saveGameInProgress = null;
                _gameInProgress = null;
            }
        }

        private void OnSaveDoneGameProgress(Operation.eResult result, object userData)
        {
            // Clearing the flag stops Execute from pumping the save object once this save has
            // finished.
            _isSavingUserData = false;
            switch (result)
            {
                case Operation.eResult.Success:
                    break;
                case Operation.eResult.NotEnoughMemory:
                    break;
                // A removed device turns off saving for the profile, so later SaveGameProgress
                // calls return at once.
                case Operation.eResult.DeviceRemoved:
                    _userProfile.IsSaveEnabled = false;
                    Core.MessageBox(UILocalization.kWarningStorageDevice, UILocalization.kNoStorageDevice);
                    break;
                default:
                    break;
            }

            // The callback passed to SaveGameProgress runs once per completed save and is then
            // cleared.
            if(_saveCallback != null)
            {
                _saveCallback();
                _saveCallback = null;
            }
        }

        /// <summary>
        /// Has no effect unless autosave is enabled and a load or save is pending; callers invoke
        /// it repeatedly to advance that operation.
        /// </summary>
        public void Execute()
        {
            if (_enabled)
            {
                if (_isLoadingUserData || _isSavingUserData)
                {
                    _saveGameInProgress.Execute();
                }
            }
        }

        private void OnLoadDoneGameProgress(GameInProgress newObj, Operation.eResult result, object userData)
        {
            _isLoadingUserData = false;
            switch (result)
            {
                case Operation.eResult.Success:
                    // Only a successful load replaces the current progress; results not listed
                    // below leave it unchanged.
                    _gameInProgress = newObj;
                    break;
                // Unreadable or missing data falls back to an empty GameInProgress with
                // HasAutoSave false, rather than keeping the old progress.
                case Operation.eResult.InvalidUserBuffer:
                    ResetGameInProgress();
                    break;
                case Operation.eResult.InvalidName:
                    ResetGameInProgress();
                    break;
                case Operation.eResult.Corrupted:
                    Core.MessageBox(UILocalization.kDataCorrupted_Title, UILocalization.kDataCorrupted_Message);
                    ResetGameInProgress();
                    break;
                // This result also turns off saving for the profile, which then drops the save
                // object below.
                case Operation.eResult.NotEnoughMemory:
                    Core.MessageBox(UILocalization.kErrorTitle, UILocalization.kWarningNotSaveDataOwner);
                    _userProfile.IsSaveEnabled = false;
                    ResetGameInProgress();
                    break;
                case Operation.eResult.AccessDenied:
                    Core.MessageBox(UILocalization.kErrorTitle, UILocalization.kNotEnoughSpaceCantSave);
                    ResetGameInProgress();
                    break;
                default:
                    break;
            }

            // With saving off, the save object is discarded, so LoadGameProgress and
            // SaveGameProgress stop using it.
            if (!_userProfile.IsSaveEnabled)
                _saveGameInProgress = null;

            // Only this failure re-runs the session's ready check.
            if (result == Operation.eResult.NotEnoughMemory)
            {
                ManagerSingleton<GlobalData>.Instance.Session.CheckAndDispatchOnReady();
            }

            if (_loadCallback != null)
            {
                _loadCallback();
                _loadCallback = null;
            }
        }

        /// <summary>
        /// Leaves a new, empty progress object so team lookups still have an object to read, while
        /// HasAutoSave reports no save.
        /// </summary>
        public void ResetGameInProgress()
        {
            HasAutoSave = false;
            _gameInProgress = new GameInProgress();
        }

        /// <summary>
        /// Handler for the ball game model's autosave event; it forwards its arguments unchanged,
        /// so the same enable and profile checks apply.
        /// </summary>
        public void Autosave(GameInProgress progress, Action callback, bool isValid = true)
        {
            SaveGameProgress(progress, callback, isValid);
        }

        /// <summary>
        /// Does nothing when disabled or when the save object was dropped, and the callback then
        /// never runs.
        /// </summary>
        public void LoadGameProgress(Action callback)
        {
            if (_enabled && _saveGameInProgress != null)
            {
                _isLoadingUserData = true;
                _loadCallback = callback;
                _saveGameInProgress.Load();
            }
        }

        /// <summary>
        /// When false, only the flag changes; the save time and the progress validity keep their
        /// previous values.
        /// </summary>
        public void UpdateSaveTime(bool hasAutosave)
        {
            HasAutoSave = hasAutosave;
            if (hasAutosave)
            {
                if (_gameInProgress != null)
                {
                    _gameInProgress.IsDataValid = hasAutosave;
                }
                _saveTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Returns early, without calling back, when autosave is disabled or the profile has saving
        /// turned off.
        /// </summary>
        public void SaveGameProgress(GameInProgress progress, Action callback, bool isValid = true)
        {
            if (!_enabled || !_userProfile.IsSaveEnabled)
            {
                return;
            }

            _isSavingUserData = true;
            if (_saveGameInProgress != null)
            {
                // The flag, the timestamp and IsDataValid all follow isValid, so saving with false
                // records progress that HasGameInProgress will treat as absent.
                HasAutoSave = isValid;
                _saveTime = DateTime.Now;
                _saveCallback = callback;
                _gameInProgress = progress;
                if (_gameInProgress != null)
                {
                    _gameInProgress.IsDataValid = isValid;
                }
                _saveGameInProgress.Save(_gameInProgress);
            }
        }

        private User _user;
        private IProfile _userProfile;
        private bool _isSavingUserData;
        private bool _isLoadingUserData;
        /// <summary>
        /// Static so that enabling one mode can find and disable whichever mode was enabled before.
        /// </summary>
        private static AutosaveGameType EnabledAutosave;
        private SaveObject<GameInProgress, Version> _saveGameInProgress;
        /// <summary>
        /// Kept out of serialization; the progress is persisted only through the save object.
        /// </summary>
        [NonSerialized]
        private GameInProgress _gameInProgress;

        private bool _enabled = false;
        private Action _loadCallback;
        private Action _saveCallback;
    }
}
