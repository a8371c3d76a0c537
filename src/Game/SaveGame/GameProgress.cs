/*
 * Holds the save-game progress record and maps save data types to file names. GameProgress owns
 * one Exhibition, Franchise, standalone Postseason and ConsoleAchievement, plus two onboarding
 * counters, the active roster name and a popup flag, and writes them all through ISerializable
 * under one-letter keys. Several accessors choose among the three modes by reading the current
 * game mode from GlobalData, so their answers change whenever that setting changes.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization;
using GameFramework;

namespace Game.SaveGame
{
    public static class Filenames
    {
        /// <summary>
        /// Compares the type argument against three known types; any other type gets the name
        /// unknown.
        /// </summary>
        public static string GetFilename<DataType>()
        {
            string filename = "unknown";
            if( typeof(DataType) == typeof(Options) )
            {
                filename = "options";
            }
            else if( typeof(DataType) == typeof(GameProgress) )
			{
                filename = "rbi";
            }
			else if( typeof(DataType) == typeof(RosterCollection) )
			{
				filename = "rosters";
			}

            return filename;
        }
	}

    [Serializable]
    public class GameProgress : ISerializable
    {
        /// <summary>
        /// These keys are the names stored in saved data; GetObjectData and the deserializing
        /// constructor must use the same key for each field, and changing one stops existing saves
        /// from loading that field.
        /// </summary>
        const string _kFranchiseKey = "a";
        const string _kPostseasonKey = "b";
        const string _kConsoleAchievementKey = "c";
        const string _kOnboardingCompletion = "d";
        const string _kOnboardingModernCompletion = "e";
        const string _kActiveRosterNameKey = "f";
        const string _kExhibitionKey = "g";
		const string _kHasAutosavePopupBeenShownKey = "h";

		bool _hasAutosavePopupBeenShown;
        string _activeRosterName;
		ConsoleAchievement _consoleAchievement;
		Postseason _standalonePostseason;
        readonly Franchise _franchise;
		readonly Exhibition _exhibition;
		/// <summary>
		/// Fresh progress: every mode object is created and both onboarding counters start at zero,
		/// while the roster name stays null and the popup flag false.
		/// </summary>
		public GameProgress()
		{
			_exhibition = new Exhibition();
			_franchise = new Franchise();
			_standalonePostseason = new Postseason( eSeasonKind.StandAlonePostSeason );
			_consoleAchievement = new ConsoleAchievement();
			OnboardingCompletion = 0;
			OnboardingModernCompletion = 0;
		}
        /// <summary>
        /// Reads every key that GetObjectData writes; SerializationInfo throws
        /// SerializationException for a missing name, so data lacking any entry, such as the popup
        /// flag, fails to load. The as casts leave a field null if the stored value has another
        /// type.
        /// </summary>
        public GameProgress( SerializationInfo info, StreamingContext context ) // constructor required by ISerializable
        {
            _exhibition = info.GetValue( _kExhibitionKey, typeof( Exhibition ) ) as Exhibition;
            _franchise = info.GetValue( _kFranchiseKey, typeof( Franchise ) ) as Franchise;
			_standalonePostseason = info.GetValue( _kPostseasonKey, typeof( Postseason ) ) as Postseason;
			_consoleAchievement = info.GetValue( _kConsoleAchievementKey, typeof( ConsoleAchievement ) ) as ConsoleAchievement;
            OnboardingCompletion = info.GetInt64( _kOnboardingCompletion );
            OnboardingModernCompletion = info.GetInt64( _kOnboardingModernCompletion );
            _activeRosterName = info.GetValue( _kActiveRosterNameKey, typeof( string ) ) as string;
			_hasAutosavePopupBeenShown = info.GetBoolean( _kHasAutosavePopupBeenShownKey );
        }

		public bool HasAutosavePopupBeenShown
		{
			get{ return _hasAutosavePopupBeenShown; }
			set{ _hasAutosavePopupBeenShown = value; }
		}
		
		public String ActiveRosterName
        {
            get
            {
                return _activeRosterName;
            }
			private set
            {
                _activeRosterName = value;
            }
        }
        
        public ConsoleAchievement ConsoleAchievement
        {
            get
            {
                return _consoleAchievement;
            }
        }

        public Postseason StandalonePostseason
        {
            get
            {
                return _standalonePostseason;
            }
        }

        /// <summary>
        /// Picks the autosave holder of the current GlobalData game mode, or null for any mode
        /// other than the three.
        /// </summary>
        public AutosaveGameType ActiveAutosaveGame
        {
            get
            {
                eGameMode gameMode = ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode;

                if( gameMode == eGameMode.Exhibition )
                {
                    return Exhibition;
                }
                else if( gameMode == eGameMode.Franchise )
                {
                    return Franchise;
                }
                else if( gameMode == eGameMode.Postseason )
                {
                    return StandalonePostseason;
                }

                return null;
            }
        }
        public Franchise Franchise
        {
            get
            {
                return _franchise;
            }
        }

		public Exhibition Exhibition
        {
            get
            {
                return _exhibition;
            }
        }

        public ISeason ActiveSeason
        {
            get
			{
				return GetActiveSeason();
			}
        }
        
		public Postseason ActivePostseason
        {
            get
			{
				return GetActivePostseason();
            }
        }
        
		/// <summary>
		/// Prefers the active postseason and otherwise falls back to the franchise's current
		/// season.
		/// </summary>
		public ISeason GetActiveSeason( bool forPreviousGame = false )
		{
			Postseason playoff = GetActivePostseason( forPreviousGame );
			return playoff != null ? (ISeason) playoff : Franchise.CurrentSeason;
		}
        
		/// <summary>
		/// Standalone postseason mode always wins. Otherwise the franchise postseason counts only
		/// after the current season is completed, and with forPreviousGame it also needs at least
		/// one postseason game played. Example: season completed, zero postseason games,
		/// forPreviousGame true gives null, so GetActiveSeason returns the franchise's current
		/// season. This franchise check also runs in exhibition mode.
		/// </summary>
		public Postseason GetActivePostseason( bool forPreviousGame = false )
		{
			if( ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Postseason )
                return StandalonePostseason;
            		
			bool alreadyPlayedGame = !forPreviousGame || Franchise.CurrentSeason.Postseason.GamesPlayed > 0;
			if( Franchise.CurrentSeason.Completed && alreadyPlayedGame )
				return Franchise.CurrentSeason.Postseason;
           
			return null;
		}

        /// <summary>
        /// _exhibition is assigned only in the constructors, so this is false only when
        /// deserialization yielded null.
        /// </summary>
        public bool PreviousExhibitionGameExist
        {
            get
            {
                return _exhibition != null;
            }
        }

		/// <summary>
		/// Same mode dispatch as ActiveAutosaveGame, returning that mode's game in progress, or
		/// null for any other mode.
		/// </summary>
		public GameInProgress ActiveGameInProgress
        {
            get
            {
                if( ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Franchise )
                {
                    return Franchise.GameInProgress;
                }
                else if( ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Postseason )
                {
                    return StandalonePostseason.GameInProgress;
                }
                else if( ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Exhibition )
                {
                    return Exhibition.GameInProgress;
                }
                else
                    return null;
            }
        }

        void SetHasAutosave( AutosaveGameType gameType, bool hasAutosave )
        {
            gameType.UpdateSaveTime( hasAutosave );
        }

        /// <summary>
        /// Passes true to the autosave holder of the given mode and false to the other two; a mode
        /// outside the three passes false to all of them.
        /// </summary>
        public void UpdateAutosaveTime( eGameMode mode )
        {
            SetHasAutosave( Exhibition, mode == eGameMode.Exhibition );
            SetHasAutosave( Franchise, mode == eGameMode.Franchise );
            SetHasAutosave( StandalonePostseason, mode == eGameMode.Postseason );
        }
        //
        // ISerializable implementation
        //
        public void GetObjectData( SerializationInfo info, StreamingContext context ) // ISerializable method
        {
            info.AddValue( _kExhibitionKey, _exhibition, typeof( Exhibition ) );
            info.AddValue( _kFranchiseKey, _franchise, typeof( Franchise ) );
            info.AddValue( _kPostseasonKey, _standalonePostseason, typeof( Postseason ) );
            info.AddValue( _kConsoleAchievementKey, _consoleAchievement, typeof( ConsoleAchievement ) );
            info.AddValue( _kOnboardingCompletion, OnboardingCompletion );
            info.AddValue( _kOnboardingModernCompletion, OnboardingModernCompletion );
            info.AddValue( _kActiveRosterNameKey, _activeRosterName, typeof( string ) );
			info.AddValue( _kHasAutosavePopupBeenShownKey, _hasAutosavePopupBeenShown );
		}

        /// <summary>
        /// Written with AddValue and read back with GetInt64, so both must stay 64-bit to match the
        /// stored data.
        /// </summary>
        public long OnboardingCompletion;
        public long OnboardingModernCompletion;

        /// <summary>
        /// Builds the mode label, a newline, then that mode's game-in-progress summary; any other
        /// mode gives an empty string.
        /// </summary>
        public string GetGameInfoString( eGameMode gameMode )
        {
		    string gameInfo = string.Empty;
            switch( gameMode )
            {
			    case eGameMode.Exhibition:
				    gameInfo = UILocalization.kExhibitionLabel + System.Environment.NewLine + Exhibition.GameInProgress.GetGameInfoString();
				    break;

			    case eGameMode.Franchise:
                    gameInfo = UILocalization.kFranchiseLabel + System.Environment.NewLine + Franchise.GameInProgress.GetGameInfoString();
				    break;

			    case eGameMode.Postseason:
				    gameInfo = UILocalization.kFullPostSeasonLabel + System.Environment.NewLine + StandalonePostseason.GameInProgress.GetGameInfoString();
				    break;
            }

		    return gameInfo;
        }

        /// <summary>
        /// The only way to change ActiveRosterName from outside, since its setter is private.
        /// </summary>
        public void SetActiveRosterName( string name )
		{
            ActiveRosterName = name;
		}
	}
}
