/*
 * Holds the player's settings as plain fields and int-backed enum properties, and writes and reads
 * them through ISerializable under one-letter keys. GetObjectData and the deserialization
 * constructor must stay in step: each handles the same fifteen keys with matching types. Fields
 * neither of them handles, such as the resolution selection, window mode and gamma, keep their
 * initializer values after a load, because field initializers run before the constructor body. A
 * load also pushes the stored CPU difficulty into the live BallGameModel, which assigning
 * CpuDifficulty does not do.
 */
using System;
using System.Runtime.Serialization;
using Game;

namespace Game.SaveGame
{
    [Serializable]
    public class Options : ISerializable
    {
        /// <summary>
        /// These defaults apply to a new Options and to any field a load does not read; the int
        /// fields are read back as enums through the properties below.
        /// </summary>
        private int _ballHeightIndicator = 1;
        private int _cpuDifficulty = 1;
        private int _favoriteTeam = 24;
        private int _baseRunningType;

        private int _rosterType;
        public bool IsDay = true;

        private int _mobileControlType;
        public bool HasChoosenMobileInputType;
        private int _rateMyAppStatus;
        public long RateMyAppTimerBinary;

        private int _fieldingControlScheme;
        private int _fieldingControlType = 1;

        private int _resolutionSelection;
        private int _windowMode;
        public float GammaCorrectionValue = 0.5f;
        public float MusicVolumeValue = 1.0f;
        public float SfxVolumeValue = 1.0f;
        public float VoiceVolumeValue = 1.0f;
        
        /// <summary>
        /// These are the names values are stored under. Changing one makes that value unreadable
        /// from streams written before the change. Two keys must never share a string, because
        /// AddValue throws on a duplicate name.
        /// </summary>
        private const string _kFieldingControlTypeKey = "a";
        private const string _kBaseRunningTypeKey = "b";
        private const string _kIsFlyBallIndicatorOnKey = "c";
        private const string _kCpuDifficultyKey = "d";
        private const string _kFavoriteTeamKey = "e";
        private const string _kRosterTypeKey = "f";
        private const string _kMusicVolumeKey = "g";
        private const string _kSfxVolumeKey = "h";
        private const string _kVoiceVolumeKey = "m";
        private const string _kTimeOfDay = "n";
        private const string _kFieldingControlSchemeKey = "o";
        private const string _kResolutionWitdh = "p";
        private const string _kResolutionHeigh = "q";
        private const string _kWindowModeKey = "r";
        private const string _kGammaCorrectionKey = "s";
        private const string _kMobileControlTypeKey = "i";
        private const string _kHasChoosenMobileInputTypeKey = "j";
        private const string _kRateMyAppStatusKey = "k";
        private const string _kRateMyAppGameCountKey = "l";
        private const string _kRateMyAppGameTimerKey = "t";

        /// <summary>
        /// Leaves every field at its initializer value.
        /// </summary>
        public Options() : base()
        {
            
        }

        /// <summary>
        /// Deserialization constructor the formatter calls instead of the default one. Each Get
        /// call throws SerializationException when its key is absent, so a stream missing any of
        /// these fifteen keys fails the whole load rather than falling back to defaults.
        /// </summary>
        public Options(SerializationInfo info, StreamingContext context)
        {
            _fieldingControlScheme = info.GetInt32(_kFieldingControlSchemeKey);
            _fieldingControlType = info.GetInt32(_kFieldingControlTypeKey);
            _baseRunningType = info.GetInt32(_kBaseRunningTypeKey);
            _ballHeightIndicator = info.GetInt32(_kIsFlyBallIndicatorOnKey);
            _cpuDifficulty = info.GetInt32(_kCpuDifficultyKey);
            // Copies the loaded difficulty into the shared model at load time only. Later changes
            // through CpuDifficulty do not reach the model, so a runtime difficulty change has to
            // update both.
            ManagerSingleton<BallGameModel>.Instance.DifficultyContext.Difficulty = _cpuDifficulty;

            _favoriteTeam = info.GetInt32(_kFavoriteTeamKey);
            _rosterType = info.GetInt32(_kRosterTypeKey);
            // GetValue returns an object that the cast then unboxes, so the type argument and the
            // cast must agree with what GetObjectData wrote: float for the volumes, int and long
            // for the other values.
            MusicVolumeValue = (float)info.GetValue(_kMusicVolumeKey, typeof(float));
            SfxVolumeValue = (float)info.GetValue(_kSfxVolumeKey, typeof(float));
            VoiceVolumeValue = (float)info.GetValue(_kVoiceVolumeKey, typeof(float));
            IsDay = info.GetBoolean(_kTimeOfDay);
            _mobileControlType = (int)info.GetValue(_kMobileControlTypeKey, typeof(int));
            HasChoosenMobileInputType = info.GetBoolean(_kHasChoosenMobileInputTypeKey);
            _rateMyAppStatus = (int) info.GetValue(_kRateMyAppStatusKey, typeof(int));
            RateMyAppTimerBinary = (long) info.GetValue(_kRateMyAppGameTimerKey, typeof(long));
        }

        /// <summary>
        /// Each enum property stores its value as an int and casts it back on read. The cast does
        /// no range check, so an int with no matching member comes back unchanged as an unnamed
        /// enum value.
        /// </summary>
        public eFielderControlScheme FieldingControlScheme
        {
            get
            {
                return (eFielderControlScheme)_fieldingControlScheme;
            }
            set
            {
                _fieldingControlScheme = (int)value;
            }
        }

        public eFielderControlType FieldingControlType
        {
            get
            {
                return (eFielderControlType)_fieldingControlType;
            }
            set
            {
                _fieldingControlType = (int)value;
            }
        }

        public eBaseRunningType BaseRunningType
        {
            get
            {
                return (eBaseRunningType)_baseRunningType;
            }
            set
            {
                _baseRunningType = (int)value;
            }
        }

        public eBallHeightIndicator BallHeightIndicator
        {
            get
            {
                return (eBallHeightIndicator)_ballHeightIndicator;
            }
            set
            {
                _ballHeightIndicator = (int)value;
            }
        }

        public eAiDifficulty CpuDifficulty
        {
            get
            {
                return (eAiDifficulty)_cpuDifficulty;
            }
            set
            {
                _cpuDifficulty = (int)value;
            }
        }

        public eTeam FavoriteTeam
        {
            get
            {
                return (eTeam)_favoriteTeam;
            }
            set
            {
                _favoriteTeam = (int)value;
            }
        }

        public eRosterType RosterType
        {
            get
            {
                return (eRosterType)_rosterType;
            }
            set
            {
                _rosterType = (int)value;
            }
        }

        public eMobileControlType MobileControlType
        {
            get
            {
                return (eMobileControlType)_mobileControlType;
            }
            set
            {
                _mobileControlType = (int)value;
            }
        }

        /// <summary>
        /// Plain int, not an enum; nothing here checks it against a list of resolutions.
        /// </summary>
        public int ResolutionSelection
        {
            get
            {
                return _resolutionSelection;
            }
            set
            {
                _resolutionSelection = value;
            }
        }

        public eWindowMode WindowMode
        {
            get
            {
                return (eWindowMode)_windowMode;
            }
            set
            {
                _windowMode = (int)value;
            }
        }

        public RateMyAppPopup.RateMyAppStatus RateMyAppStatus
        {
            get
            {
                return (RateMyAppPopup.RateMyAppStatus)_rateMyAppStatus;
            }
            set
            {
                _rateMyAppStatus = (int)value;
            }
        }

        private bool IsMultiplayer
        {
            get { return ManagerSingleton<GlobalData>.Instance.GameSetup.IsMultiplayer; }
        }

        /// <summary>
        /// Writes the raw int fields rather than the enum properties, so the stream holds only
        /// Int32, Boolean, Single and Int64 values under the same fifteen keys the constructor
        /// reads.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(_kFieldingControlSchemeKey, _fieldingControlScheme);
            info.AddValue(_kFieldingControlTypeKey, _fieldingControlType);
            info.AddValue(_kBaseRunningTypeKey, _baseRunningType);
            info.AddValue(_kIsFlyBallIndicatorOnKey, _ballHeightIndicator);
            info.AddValue(_kCpuDifficultyKey, _cpuDifficulty);
            info.AddValue(_kFavoriteTeamKey, _favoriteTeam);
            info.AddValue(_kRosterTypeKey, _rosterType);
            info.AddValue(_kMusicVolumeKey, MusicVolumeValue);
            info.AddValue(_kSfxVolumeKey, SfxVolumeValue);
            info.AddValue(_kVoiceVolumeKey, VoiceVolumeValue);
            info.AddValue(_kTimeOfDay, IsDay);
            info.AddValue(_kMobileControlTypeKey, _mobileControlType);
            info.AddValue(_kHasChoosenMobileInputTypeKey, HasChoosenMobileInputType);
            info.AddValue(_kRateMyAppStatusKey, _rateMyAppStatus);
            info.AddValue(_kRateMyAppGameTimerKey, RateMyAppTimerBinary);
        }
    }
}
