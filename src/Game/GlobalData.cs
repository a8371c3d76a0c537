/*
 * Holds game-wide state in a singleton that survives scene loads: version data, roster size,
 * session, game setup and flags tracking multiplayer invites and connections. Awake clears the
 * flags and subscribes to boot-time invite acceptance. Start creates the Session and GameSetup,
 * and Update runs Session.Execute each frame, so Session is null until Start has run.
 * StartIngameMultiplayerListening and StopIngameMultiplayerListening subscribe and unsubscribe the
 * in-game callbacks. Those callbacks only set flags and the barrier skip, which other code polls.
 */
using System;
using UnityEngine;
using GameFramework.debug;
using GameFramework.debug.control;

namespace Game
{

public class GlobalData : ManagerSingleton<GlobalData>
{	
	public const string BuildVersion = "DEPRECATED"; 
	
	public const int kClassicRosterSize = 16;
	public const int kFullRosterSize = 25;

	public static RuntimePlatform Platform;

	/// <summary>
	/// Backs RosterSize in modes other than franchise, postseason and exhibition; starts at the
	/// full 25-player size.
	/// </summary>
	int _exhibitionRosterSize = kFullRosterSize;
	
	/// <summary>
	/// Routes reads and writes by game mode: franchise and postseason use the active season's
	/// value, exhibition uses the exhibition progress, and any other mode uses the local field.
	/// Needs GameSetup and Session, so use it only after Start.
	/// </summary>
	public int RosterSize
	{
		get
		{
			if (GameSetup.GameMode == eGameMode.Franchise || GameSetup.GameMode == eGameMode.Postseason)
				return Session.MainUser.GameProgress.ActiveSeason.RosterSize;
			else if (GameSetup.GameMode == eGameMode.Exhibition)
				return Session.MainUser.GameProgress.Exhibition.RosterSize;
			else
				return _exhibitionRosterSize;
		}
		set
		{
			if (GameSetup.GameMode == eGameMode.Franchise || GameSetup.GameMode == eGameMode.Postseason)
				Session.MainUser.GameProgress.ActiveSeason.RosterSize = value;
			else if (GameSetup.GameMode == eGameMode.Exhibition)
				Session.MainUser.GameProgress.Exhibition.RosterSize = value;
			else
				_exhibitionRosterSize = value;
		}
	}

	[SerializeField]
	RosterUpdateSettings _rosterUpdateSettings;

	[SerializeField]
	GameRevision _gameRevisionInfo;

	[SerializeField]
	Version _saveVersion;

	[SerializeField]
	int _gameVersion;

	[SerializeField]
	BootVideos			_bootVideos;

	public RosterUpdateSettings RosterUpdateSettings
	{ get { return _rosterUpdateSettings; } }

	public GameRevision GameRevisionInfo
	{ get { return _gameRevisionInfo; } }

	public Version SaveVersion
	{ get{ return _saveVersion; } }

	public int GameVersion
	{ get{ return _gameVersion; } }

	public BootVideos BootVideos
	{ get { return _bootVideos; } }

	[SerializeField]
	SimDataContext _simDataContext;
	public int kTempPlayerCount = 10;

	// Control checking if video is playing
	public bool IsVideoPlaying;

	// True if we ever played the intro sequence of the game
	public bool HasPlayedIntroSequence = false;
    
    public bool ModifiedRoster = false;
    
    //Necessary to keep the team selection after a search
    public eTeam userTeam;
	
	public SimDataContext SimDataContext
	{
		get
		{
			return _simDataContext;
		}
	}
	
	Session _session;
	
	public Session Session
	{
		get
		{
			return _session;
		}
	}
	
	bool _shouldCreateSeasonData = false;
	
	public bool ShouldCreateSeasonData
	{
		get
		{
			return _shouldCreateSeasonData;
		}
		set
		{
			_shouldCreateSeasonData = value;
		}
	}

	bool _shouldCreatePostSeasonData = false;

	public bool ShouldCreatePostSeasonData
	{
		get
		{
			return _shouldCreatePostSeasonData;
		}
		set
		{
			_shouldCreatePostSeasonData = value;
		}
	}

	GameSetup _gameSetup;
	
	public GameSetup GameSetup
	{
		get
		{
			return _gameSetup;
		}
	}

	[NonSerialized]
	public bool AllStarAmericanTeamLocked;
	[NonSerialized]
	public bool AllStarNationalTeamLocked;
		
	public bool IsAllUniformUnlocked = false;

	[NonSerialized]
	public GameStatistic LastGameStatistics = new GameStatistic();

	/// <summary>
	/// Clears the invite and season-creation flags before subscribing, so a boot-time invite
	/// acceptance is recorded by OnInviteAcceptedOnBoot; DontDestroyOnLoad keeps this instance
	/// across scene loads.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		Platform = Application.platform;

		//
		// legacy code - need to distinguish between outgame boot and postgame invite
		//
		_hasReceivedOutgameInvite = false;
		_isListeningMultiplayer = false;
		_shouldCreateSeasonData = false;
		_shouldCreatePostSeasonData = false;
		MultiplayerManager.onInviteAccepted += OnInviteAcceptedOnBoot;
		
		DontDestroyOnLoad(this);
	}

	void OnNativeBootInvite(uint userIndex)
	{
	}

	void Start()
	{
		_session = new Session();
		_gameSetup = new GameSetup();
		CreateNetworkDisconnectionDebugMenu();
    }

	// fired only by boot
	void OnInviteAcceptedOnBoot()
	{		
		_hasReceivedOutgameInvite = true;
	}

	bool _hasReceivedOutgameInvite = false;
	
	/// <summary>
	/// Reading this also unsubscribes the boot-time handler, so after the first read later invite
	/// acceptances no longer set the flag; only ResetOutgameInviteFlag clears it.
	/// </summary>
	public bool HasReceivedOutgameInvite
	{
		get
		{
			MultiplayerManager.onInviteAccepted -= OnInviteAcceptedOnBoot;
			return _hasReceivedOutgameInvite;
		}
	}

	//
	// xbox boot invite support
	//
	public void ResetXboxBootInviteInformation()
	{
	}
	
	//
	// In game multiplayer invite and connection notifying part
	//
	bool _isListeningMultiplayer = false;
	
	/// <summary>
	/// The listening guard keeps repeated calls from subscribing the handlers twice. Flags are
	/// cleared before subscribing; automatic joining is then turned off and the disconnection
	/// status reset.
	/// </summary>
	public void StartIngameMultiplayerListening()
	{
		if (_isListeningMultiplayer)
			return;
		
		_isListeningMultiplayer = true;

		ResetIngameMultiplayerFlags();

		// Subscribe
		MultiplayerManager.onInviteAccepted += OnInviteAcceptedInGame;
		ManagerSingleton<MultiplayerManager>.Instance.onConnectedToServer += OnConnectedToServerInGame;
		ManagerSingleton<MultiplayerManager>.Instance.onPlayerConnected += OnPlayerConnectedInGame;
		ManagerSingleton<MultiplayerManager>.Instance.onFailedToJoin += OnFailedToJoinInGame;
		MultiplayerManager.onFailedToConnect += OnFailedToConnectInGame;

		MultiplayerManager.AutoJoin = false;

		ResetDisconnectionType();
	}

	/// <summary>
	/// Runs whether or not listening is active. It clears the barrier skip, unsubscribes the same
	/// five handlers, restores automatic joining and resets the disconnection status, but leaves
	/// the in-game flags set.
	/// </summary>
	public void StopIngameMultiplayerListening()
	{
		_isListeningMultiplayer = false;
		ManagerSingleton<MultiplayerManager>.Instance.SkipBarrier = false;

		// Unsubscribe
		MultiplayerManager.onInviteAccepted -= OnInviteAcceptedInGame;
		ManagerSingleton<MultiplayerManager>.Instance.onConnectedToServer -= OnConnectedToServerInGame;
		ManagerSingleton<MultiplayerManager>.Instance.onPlayerConnected -= OnPlayerConnectedInGame;
		ManagerSingleton<MultiplayerManager>.Instance.onFailedToJoin -= OnFailedToJoinInGame;
		MultiplayerManager.onFailedToConnect -= OnFailedToConnectInGame;

		MultiplayerManager.AutoJoin = true;

		ResetDisconnectionType();
	}

	/// <summary>
	/// Clears all four flags so that only events after this call are reported.
	/// </summary>
	public void ResetIngameMultiplayerFlags()
	{
		_inviteWasAcceptedWhileInGame = false;
		_connectedToServerWhileInGame = false;
		_aPlayerConnectedWhileInGame = false;
		_connectionFailedWhileInGame = false;
	}
	
	//
	// Callbacks
	//

	bool _inviteWasAcceptedWhileInGame = false;
	
	public bool InviteWasAcceptedWhileInGame
	{
		get
		{
			return _inviteWasAcceptedWhileInGame;
		}
	}
	
	bool _connectedToServerWhileInGame = false;
	
	public bool ConnectedToServerWhileInGame
	{
		get
		{
			return _connectedToServerWhileInGame;
		}
	}

	bool _aPlayerConnectedWhileInGame = false;
	
	public bool PlayerConnectedWhileInGame
	{
		get
		{
			return _aPlayerConnectedWhileInGame;
		}
	}

	bool _connectionFailedWhileInGame = false;
	
	public bool ConnectionFailedWhileInGame
	{
		get
		{
			return _connectionFailedWhileInGame;
		}
	}

	public void OnInviteAcceptedInGame()
	{
		_inviteWasAcceptedWhileInGame = true;
	}
	
	/// <summary>
	/// The flag is set regardless, but the barrier skip only while listening.
	/// </summary>
	public void OnConnectedToServerInGame()
	{
		_connectedToServerWhileInGame = true;
		// Skip barrier if this is either an invitee, or the host in Custom mode, who has started the connection
		if (_isListeningMultiplayer)
		{
			ManagerSingleton<MultiplayerManager>.Instance.SkipBarrier = true;
		}
	}

	/// <summary>
	/// Join failures and connect failures set the same flag, and the error code is discarded.
	/// </summary>
	public void OnFailedToJoinInGame(ConnectionError errorCode)
	{
		_connectionFailedWhileInGame = true;
	}
	
	/// <summary>
	/// Unlike a server connection, a player connecting skips the barrier only when the game is not
	/// ranked.
	/// </summary>
	public void OnPlayerConnectedInGame()
	{
		_aPlayerConnectedWhileInGame = true;
		// Skip barrier if this is the host in Ranked mode, who accepted the invitation (it does not matter if another player connects)
		if (_isListeningMultiplayer && MultiplayerManager.IsRankedGame == false)
		{
			ManagerSingleton<MultiplayerManager>.Instance.SkipBarrier = true;
		}
	}

	public void OnFailedToConnectInGame(ConnectionError errorCode)
	{
		_connectionFailedWhileInGame = true;
	}

	//
	// Backend helpers
	// 

	public void ResetOutgameInviteFlag()
	{
		_hasReceivedOutgameInvite = false;
	}

	/// <summary>
	/// Records why a connection ended; starting and stopping listening both reset it to None.
	/// </summary>
	public enum eDisconnectionStatus
	{
		None = 0,
		RequestedByHost,
		RequestedByGuest,
		CancelConnection,
		RequestedByUserInRanked,
		RequestedByUserInFriendly,
		BetweenGameOverAndNewsPaper,
		NormalGameOver,
		InviteAccepted,
	}

	public eDisconnectionStatus DisconnectionStatus = eDisconnectionStatus.None;
	
	public void ResetDisconnectionType()
	{
		DisconnectionStatus = eDisconnectionStatus.None;
	}

	//
	// FRAMEWORK
	//

	#region MonoBehaviour
	void Update()
	{
		// Session is created in Start, and Unity runs Start before an enabled component's first
		// Update, so it exists here.
		Session.Execute();
	}
	#endregion
	
	#region DebugMenu

	/// <summary>
	/// Each debug entry acts only while connected, tearing down the connection for friendly games
	/// or stopping a ranked match.
	/// </summary>
	[DebugMenuInvoke("Friendly")]
	void DebugMenuFriendly()
	{
		if (MultiplayerManager.IsConnected)
			ManagerSingleton<MultiplayerManager>.Instance.StartDestroyConnection();
	}

	[DebugMenuInvoke("Ranked")]
	void DebugMenuRanked()
	{
		if (MultiplayerManager.IsConnected)
			ManagerSingleton<MultiplayerManager>.Instance.StopRankedMatch();
	}

	/// <summary>
	/// Registers this object as a debug-menu page titled Network Disconnection.
	/// </summary>
	void CreateNetworkDisconnectionDebugMenu()
	{
		ManagerSingleton<DebugMenu>.Instance.Add(
			new ObjectPage("Network Disconnection", this));
	}
	#endregion

	public bool IsDLCUnlocked
	{
		get;
		private set;
	}

	[SerializeField]
	[HideInInspector]
	int _achievementsNumber;

	public int AchievementsNumber
	{ get{ return _achievementsNumber; } }

	#region ClassSkybox
	/// <summary>
	/// Wraps a string list in a serializable class; the getter returns the list itself, not a copy.
	/// </summary>
	[Serializable]
	class SkyboxList
	{
		[SerializeField]
		private System.Collections.Generic.List<string> _list;

		public System.Collections.Generic.List<string> List
		{
			get
			{
				return _list;
			}
		}
	}
	#endregion
}

}
