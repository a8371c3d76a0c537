/*
 * Coordinates a two-player online session over Unity's legacy Network API. It hosts, matches,
 * joins and tears down connections, relays UI and game events between peers through many [RPC]
 * handlers, and holds multi-step setup behind barriers that wait for the peer. Each public Host,
 * Stop or Start method runs a coroutine that first steps through TerminateHostingProcess. That
 * routine waits for the Matching, Server and Client objects to go idle, ends them, waits again,
 * then disposes them. Update drives the barrier table, Core and whichever connection exists every
 * frame. Unity network callbacks set the static flags IsOnlineGame, IsConnected and
 * HasSentUnansweredInvite, Cleanup clears them, and an accepted invite runs a roster check before
 * any join.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameFramework.debug;
using GameFramework.debug.control;

using Game;

using Game.Networking;

using GameFramework;


using debug = GameFramework.debug;

/// <summary>
/// Singleton class that handle Unity Network features.
/// </summary>
public class MultiplayerManager : ManagerSingleton<MultiplayerManager>, IRosterUpdateListener
{
	/// <summary>
	/// Passed with _proxyPort to Server.Init when hosting; both are serialized, so inspector values
	/// take the place of these defaults.
	/// </summary>
	[SerializeField]
	private ushort _unityPort = 25000;

	[SerializeField]
	private ushort _proxyPort = 27000;

	/// <summary>
	/// Network-instantiated by the host in OnPlayerConnected; the object later handed to
	/// SetManagerNV is what the disconnect handlers destroy.
	/// </summary>
	[SerializeField]
	private MultiplayerManagerNV _multiplayerManagerNVPrefab;

	/// <summary>
	/// Put in group StateSync in Awake; its view ID is set from RPC_SetNetworkViewIDs and cleared
	/// in Cleanup, each through its own barrier id.
	/// </summary>
	[SerializeField]
	private StateSyncNetworkView _stateSyncNetworkView;

	[SerializeField]
	private StateSyncNetworkView _inputSyncNetworkView;

	/// <summary>
	/// Receives the peer's controller device from RPC_SyncClientServerControllerData.
	/// </summary>
	[SerializeField]
	private NetworkInput _networkInput;

	/// <summary>
	/// Reset to 0 whenever DisposingConnections drops the host or guest connection.
	/// </summary>
	public ulong ConnectedSteamID;

	public bool ConciderJoinAsRank;

	/// <summary>
	/// Lets only one teardown run at a time; a second TerminateHostingProcess yields until the
	/// first one clears this flag.
	/// </summary>
	private bool _processingStopCoroutine;

	/// <summary>
	/// Set while JoinSessionCoroutine is past its wait loop; a concurrent join waits for it to
	/// drop, and KillJoiningProcess clears it.
	/// </summary>
	private bool _processingJoin;

	/// <summary>
	/// Raised when an accepted invite heads toward a join; lowered on connect, on join or connect
	/// failure, and when the roster check fails.
	/// </summary>
	private bool _inviteInProcess;

	/// <summary>
	/// Copy of _barriers.Count refreshed at the start of each Update so the debug page can show it.
	/// </summary>
	public int BarriersCount;

	private uint _totalSent;
	private uint _totalRecv;
	private uint _lastTotalSent;
	private uint _lastTotalRecv;
	private float _perSecSent;
	private float _perSecRecv;
	private float _time;

	/// <summary>
	/// Values are used as Unity network group numbers in Network.SetSendingEnabled; every member
	/// but Default is switched off in Start and DisableSending.
	/// </summary>
	public enum Group
	{
		Default = 0,

		// Unity build-in is going from 0 to 6 only...
		Game = 1,

		Camera = 2,

		Audio = 3,
		
		StateSync = 4,
		
		InputSync = 5,
	}

	/// <summary>
	/// Class that handle things that need to be executed after a set of events happen.
	/// i.e. Once all players have created the game object.
	/// </summary>
	protected class Barrier
	{
		/// <summary>
		/// Fires at most once per barrier, with _onCompleteData as its argument; Dispatch sets
		/// IsComplete right after, so later Update calls return early.
		/// </summary>
		public event Action<object> Complete;

		/// <summary>
		/// After this time, the barrier will be automatically ignored _onComplete won't be dispatched
		/// </summary>
		private const float ExpireDelta = 30f;

		/// <summary>
		/// Sent to the peer as an int, so both sides must use the same BarrierId values; Setup is
		/// 1000 and each later member counts up by one, e.g. SetCameraViewID is 1003.
		/// </summary>
		public BarrierId id;
		public bool IsComplete {get; private set;}
		public bool IsPeerReady {get; private set;}
		public bool HasExpired {get; private set;}

		/// <summary>
		/// Creation time in UnityEngine.Time.time seconds; the 30-second expiry is measured from
		/// here.
		/// </summary>
		public float Time;

		private object _onCompleteData;

		public Barrier(BarrierId id, Action<object> onComplete, object onCompleteData)
		{
			this.Complete   += onComplete;
			this._onCompleteData = onCompleteData;
			this.Time      = UnityEngine.Time.time;
			this.id        =	id;
			// Offline there is no peer to wait for, so the barrier counts as ready and dispatches
			// on its first Update.
			IsPeerReady = !IsOnlineGame;
			// Announces this barrier to the peer at once; the peer's RPC_Barrier_OnPeerIsReady
			// either marks its own matching barrier ready or stores a placeholder if it has not
			// created one yet.
			SendRpc();
		}

		public void OnPeerIsReady()
		{
			IsPeerReady = true;
		}

		public void Update()
		{
			// Once completed or expired the barrier does nothing more, and UpdateBarriers removes
			// it on the next frame.
			if (IsComplete || HasExpired)
				return;

			// Expiry is only flagged here and the method goes on, so a barrier whose peer turns
			// ready on the same frame it passes 30 seconds still dispatches below.
			if(UnityEngine.Time.time - Time > ExpireDelta)
			{
				HasExpired = true;
			}

			// Also dispatches when no peer is connected or SkipBarrier is on, so a lost connection
			// releases every waiting barrier on its next Update.
			if (IsPeerReady || IsConnected == false || MultiplayerManager.Instance.SkipBarrier)
			{
				Dispatch();
			}
		}

		protected void Dispatch()
		{
			Complete(_onCompleteData);
			IsComplete = true;
		}

		protected void SendRpc()
		{
			// No RPC goes out offline, while disconnected or with SkipBarrier set; in each of
			// those cases Update releases the barrier locally.
			if(IsOnlineGame && IsConnected && !MultiplayerManager.Instance.SkipBarrier)
			{
				Instance.SendRPC("RPC_Barrier_OnPeerIsReady", RPCMode.Others, (int)id);
			}
		}
	}

	/// <summary>
	/// An enum of barriers to make sure that messages are received in the right order, but not only.
	/// </summary>
	public enum BarrierId
	{
		Setup = 1000,
		SetGameViewID,
		UnsetGameViewID,
		SetCameraViewID,
		UnsetCameraViewID,
		InitializationTaskIn,
		InitializationTaskOut,
		DestroyTask,
		CreateInstances,
		DestroyInstances,
		ObjectsCreated,
		ActivateNewRunner,
		OnBatterSubstitution,
		OnFielderSubstitution,
		ResetPlay,
		ResetReady,
		OnPlayReset,
		Unsetup,
		HandleObjectsDestruction,
		InitializeMenu,
		InitializeMenuInput,
		ShowMenu,
		HideMenu,
		SetAudioViewID,
		RestoreGameInProgress,
		RestoreGameInProgressReady,
		OnGameInProgressRestored,
		UnsetAudioViewID,
		SetStateSyncID,
		UnsetStateSyncID,
		SetInputSyncID,
		UnsetInputSyncID,
		ModifyLineupReadyToAdvance,
		TeamSelectSyncRoster,
		ChoosePitcherSyncRoster,
	}

	public event Action<int, int, bool> onOffenseEventUpdate = delegate {};

	public event Action onFriendClosePauseMenu = delegate {};

	/// <summary>
	/// Event notification to transit from the pause menu to the player substitution screen.
	/// The bool value specifies whether or not the pitcher selection screen should be shown.
	/// </summary>
	public event Action<bool> onFriendTransitFromPauseToPlayerSubstitution = delegate {};

	public event Action onOpponentQuitGame = delegate {};

	public event Action<int> onRankedOpponentTimerUpdate = delegate {};

	public event Action onRankedOpponentTimerOver = delegate {};
	
	/// <summary>
	/// Maps each barrier id to its pending barrier, or to null when the peer's ready RPC arrived
	/// before the local NewBarrier call.
	/// </summary>
	protected Dictionary<BarrierId, Barrier> _barriers = new Dictionary<BarrierId, Barrier>();

	bool _skipBarrier = false;

	/// <summary>
	/// When true, barriers neither send their ready RPC nor wait for the peer.
	/// </summary>
	public bool SkipBarrier
	{
		get
		{
			return _skipBarrier;
		}

		set
		{
			_skipBarrier = value;
		}
	}

	public static void NewBarrier(BarrierId id, Action<object> onComplete, object onCompleteData = null)
	{
		Dictionary<BarrierId, Barrier> barriers = Instance._barriers;

		// An existing entry is either a null placeholder left by RPC_Barrier_OnPeerIsReady or an
		// older barrier with this id; either way the new barrier is marked ready and replaces it.
		// Example: the peer reaches ObjectsCreated first, the table stores null, then the local
		// NewBarrier creates a ready barrier that fires on the next Update.
		if(barriers.ContainsKey(id))
		{
			Barrier barrier = new Barrier(id, onComplete, onCompleteData);
			barrier.OnPeerIsReady();
			barriers[id] = barrier;
		}
		else
		{
			barriers[id] = new Barrier(id, onComplete, onCompleteData);
		}
	}

	/// <summary>
	/// Removing the id also drops any placeholder, so a later peer RPC for it only inserts a new
	/// null entry.
	/// </summary>
	public void CancelBarrier(BarrierId id)
	{
		_barriers.Remove(id);
	}

	/// <summary>
	/// Invoked by the peer's Barrier.SendRpc with the barrier id cast to int.
	/// </summary>
	[RPC]
	private void RPC_Barrier_OnPeerIsReady(int barrierId)
	{
		if (_barriers.ContainsKey((BarrierId)barrierId))
		{
			_barriers[(BarrierId)barrierId].OnPeerIsReady();
		}
		else
		{
			// The peer is ahead: a null placeholder tells NewBarrier that the peer is already
			// ready.
			_barriers[(BarrierId)barrierId] = null;
		}
	}

	private void UpdateBarriers()
	{
		if (_barriers.Count == 0)
		{
			return;
		}

		// Keys are copied because removing from a Dictionary while enumerating it throws.
		List<BarrierId> keys = new List<BarrierId>(_barriers.Keys);

		foreach (BarrierId key in keys)
		{
			Barrier barrier = _barriers[key];

			// Placeholders stay until NewBarrier replaces them or CancelBarrier removes them.
			if (barrier == null)
			{
				continue;
			}

			// State is checked before Update, so a barrier that completes this frame is removed on
			// the next one.
			if (barrier.IsComplete || barrier.HasExpired)
			{
				_barriers.Remove(key);
			}
			else
			{
				barrier.Update();
			}
		}
	}

	#region Attributes

	#region Getters
	
	public StateSyncNetworkView StateSyncNetworkView
	{
		get
		{
			return _stateSyncNetworkView;
		}
	}
	
	public StateSyncNetworkView InputSyncNetworkView
	{
		get
		{
			return _inputSyncNetworkView;
		}
	}
	
	public NetworkInput NetworkInput
	{
		get
		{
			return _networkInput;
		}
	}
	
	/// <summary>
	/// True if connected to another player in the network.
	/// </summary>
	static public bool IsOnlineGame { get; private set; }

	/// <summary>
	/// True if network host ( the other is a client )
	/// </summary>
	static public bool HasSentUnansweredInvite { get; private set; }

	/// <summary>
	/// True if another player is connected to the network.
	/// </summary>
	static public bool IsConnected { get; private set; }

	/// <summary>
	/// True if the connection is for a ranked game.
	/// </summary>
	static public bool IsRankedGame
	{
		get
		{
			// The host side is checked first; a peer that is neither host nor guest, or has no
			// connection object yet, reports unranked.
			if (IsHost && HostConnection != null)
			{
				return HostConnection.Ranked;
			}
            
			if (IsGuest && GuestConnection != null)
			{
				return GuestConnection.Ranked;
			}

			return false;
		}
	}

	/// <summary>
	/// True if I am the host of the network.
	/// </summary>
	static public bool IsHost
	{
		get
		{
			// Read straight from Unity's Network.isServer, independent of HostConnection.
			return Network.isServer;
		}
	}

	/// <summary>
	/// True if I am the client and joined the network.
	/// </summary>
	static public bool IsGuest
	{
		get
		{
			return Network.isClient;
		}
	}

	/// <summary>
	/// True if I am either the host or the client and someone is connected.
	/// </summary>
	static public bool HasConnection
	{
		get
		{
			// True as soon as a Server or Client object exists, which Host creates before any peer
			// joins, and until DisposingConnections or OnHostFailed clears it.
			return HostConnection != null || GuestConnection != null;
		}
	}

	/// <summary>
	/// Network host connection class instance.
	/// </summary>
	static private Server HostConnection { get; set; }

	/// <summary>
	/// Network client connection class instance.
	/// </summary>
	static private Client GuestConnection { get; set; }
	
	/// <summary>
	/// Instance of matching making node.
	/// </summary>
	private static Matching _matching = null;
	
	/// <summary>
	/// Instance of matching making node.
	/// </summary>
	private static Matching matching
	{
		get
		{
			return _matching;
		}
		set
		{
			_matching = value;
		}
	}
	
	static public bool IsMainUserSignedInOnline { get; private set; }
	
	static public bool AutoJoin { get; set; }
	
	static public bool CanJoin { get; set; }
	
	static public bool PendingInvite = false;

	/// <summary>
	/// Falls back to 0 when GlobalData is not valid; the value goes to Server.Init and to Matching.
	/// </summary>
	private static int GameVersion { get { return ManagerSingleton<GlobalData>.IsValid() ? ManagerSingleton<GlobalData>.Instance.GameVersion : 0; } }

	/// <summary>
	/// Convenience method to get current roster version
	/// </summary>
	/// <value>The current roster version</value>
	private static int RosterVersion { get { return ManagerSingleton<GlobalData>.IsValid() ? Singleton<GameContentAcessibilityManager>.Instance.RosterVersion : 0; } }
	#endregion // Getters
	#endregion // end :: Attributes

	public bool IsProcessingJoin
	{
		get
		{
			return _processingJoin;
		}
	}

	public bool IsInviteInProcess
	{
		get
		{
			return  _inviteInProcess;
		}
	}

	/// <summary>
	/// Skill rating passed to Server.Init when hosting; shown on the debug page.
	/// </summary>
	[DebugMenuInspect("No name", "No Category")]
	private uint _mainPlayerSR;

	public uint MainPlayerSR
	{
		get
		{
			return _mainPlayerSR;
		}

		set
		{
			_mainPlayerSR = value;
		}
	}

	/// <summary>
	/// Unity's initialization.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		// Keeps the manager across scene loads, so its connections and static flags persist
		// through the match.
		DontDestroyOnLoad(this);

		// -1 means no main user; CheckForMainUserSignedInOnline skips polling until OnAddNewUser
		// sets a real device.
		MainUserDevice = -1;
		
		AutoJoin = true;
		_processingJoin = false;
		_inviteInProcess = false;
		HasSentUnansweredInvite = false;
		
		hasUpdatedRoster = false;
		doneWithRosterChecks = false;
		
		// Gives the two sync views their own groups so DisableSending can switch their traffic off
		// separately.
		StateSyncNetworkView.SetGroup(Group.StateSync);
		InputSyncNetworkView.SetGroup(Group.InputSync);

		ClearInviteUserIndex();
		
		// Session events are hooked only if a session already exists at Awake; DoDestroy unhooks
		// them under the same check.
		if (ManagerSingleton<GlobalData>.IsValid() && ManagerSingleton<GlobalData>.Instance.Session != null)
		{
			ManagerSingleton<GlobalData>.Instance.Session.OnNewAddUser += OnAddNewUser;
			ManagerSingleton<GlobalData>.Instance.Session.OnSessionEnded += OnSessionEnded;
		}

		if (ManagerSingleton<DebugMenu>.IsValid())
		{
			ManagerSingleton<DebugMenu>.Instance.Add(new ObjectPage("Network", MultiplayerManager.Instance));
		}
		
		Init();
	}

	private void Init()
	{
	}

	private void OnApplicationQuit()
	{
		// Both quit and destroy route here, so DoDestroy can run twice; the -= unsubscriptions
		// have no effect on the second pass.
		DoDestroy();
	}

	private void OnDestroy()
	{
		DoDestroy();
	}
	
	protected override void DoDestroy()
	{
		if (ManagerSingleton<GlobalData>.IsValid() && ManagerSingleton<GlobalData>.Instance.Session != null)
		{
			ManagerSingleton<GlobalData>.Instance.Session.OnNewAddUser -= OnAddNewUser;
			ManagerSingleton<GlobalData>.Instance.Session.OnSessionEnded -= OnSessionEnded;
		}
		
		Core.OnInviteAccepted -= OnInviteAccepted;
		
		RosterUpdateTask.OnResult -= HandleRosterUpdateTaskOnResult;

		Core.Destroy();
		
		base.DoDestroy();
	}

	private void Start()
	{
		// Every non-default group starts with sending off, and nothing in this class turns sending
		// back on.
		Network.SetSendingEnabled( ( int ) Group.StateSync, false );
		Network.SetSendingEnabled( ( int ) Group.InputSync, false );
		Network.SetSendingEnabled( ( int ) Group.Audio, false );
		Network.SetSendingEnabled( ( int ) Group.Camera, false );
		Network.SetSendingEnabled( ( int ) Group.Game, false );

		// Hooked before Core.Initialize so the invite handler is in place once Core starts.
		Core.OnInviteAccepted += OnInviteAccepted;

		Core.Initialize();
		
		// StateSync is switched off once more after Core.Initialize.
		Network.SetSendingEnabled( ( int ) Group.StateSync, false );
		
		RosterUpdateTask.OnResult += HandleRosterUpdateTaskOnResult;
	}

	private void Update()
	{
		// Debug
		BarriersCount = _barriers.Count;

		// Barriers run first each frame, then Core, then whichever connection exists; each
		// existing connection also reports multiplayer as in use.
		UpdateBarriers();
		
		Core.Update();

		if (HostConnection != null)
		{
			HostConnection.Update();
			Core.NotifyMultiplayerInUse();
		}
		if (GuestConnection != null)
		{
			GuestConnection.Update();
			Core.NotifyMultiplayerInUse();
		}
		
		// Polled every frame, but it acts only when the sign-in state changes.
		CheckForMainUserSignedInOnline();
	}
	
	/// <summary>
	/// Set by HandleRosterUpdateTaskOnResult: hasUpdatedRoster only for NoUpdateNeeded or
	/// RosterUpdated, doneWithRosterChecks for any result.
	/// </summary>
	private bool hasUpdatedRoster;
	private bool doneWithRosterChecks;
	
	private IEnumerator RunRosterUpdateTask(Action onFinishCallback)
	{
		// Expects an object tagged UIIndependantMenu with an IndependantMenuView child; the saving
		// icon and its loading label stay up while the task runs.
		IndependantMenuView mv = GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
		mv.RequestSavingIcon(true);
		
		LoadingIcon loadingIcon = mv.SavingIcon.GetComponentInChildren<LoadingIcon>();
		loadingIcon.ShowLoadingLabel = true;
		
		// Reset before the task starts so a result from an earlier run cannot end the wait below.
		hasUpdatedRoster = false;
		doneWithRosterChecks = false;
		
		RosterUpdateTask t = new RosterUpdateTask(this, true);
		
		Task.Status status = Task.Status.Running;
		// Drives the task by hand, one Execute per frame with that frame's deltaTime, until it
		// reports anything but Running.
		while(status == Task.Status.Running)
		{
			status = t.Execute(Time.deltaTime);
			yield return null; // wait for task to complete
		}
		
		loadingIcon.ShowLoadingLabel = false;
		
		mv.RequestSavingIcon(false);
		
		// The task leaving Running is not enough: this waits for the OnResult handler to report,
		// and waits indefinitely if it never does.
		while(!doneWithRosterChecks)
			yield return null;
		
		if(onFinishCallback != null)
			onFinishCallback();
	}

	/// <summary>
	/// Called by the roster task when a download begins; shows the downloading popup.
	/// </summary>
	public void OnRosterDownloadStart(DownloadFileTask downloadTask)
	{
		DisplayPopUp( PopupTransitionMap.ePopupTransition.RosterDownloading );
	}

	public void OnVersionVerificationStart(DownloadFileTask downloadTask)
	{
	}

	public void OnDownloadTaskEnd()
	{
	}
	
	// See : RosterUpdateTask.OnRosterResultHandler
	private void HandleRosterUpdateTaskOnResult(eRosterUpdateResult result, eRosterUpdateError error, bool isRosterValid, int deviceId, int rosterVersion, int downloadedRosterSizeKB)
	{
		doneWithRosterChecks = true;
		
		// Only the two success results set hasUpdatedRoster, so RosterUpdateCallback goes on with
		// the invite for those and abandons it for the rest.
		switch(result)
		{
		case eRosterUpdateResult.NoUpdateNeeded:
		{
			hasUpdatedRoster = true;
			break;
		}

		case eRosterUpdateResult.RosterUpdated:
		{
			hasUpdatedRoster = true;
			
			DisplayPopUp( PopupTransitionMap.ePopupTransition.RosterUpdated );
			break;
		}

		case eRosterUpdateResult.IncompatibleRoster:
		{
			DisplayPopUp( PopupTransitionMap.ePopupTransition.RosterUpdateFailed );
			break;
		}

		case eRosterUpdateResult.DownloadCancelled:
		{
			DisplayPopUp( PopupTransitionMap.ePopupTransition.CancelRosterDownload );
			break;
		}

		case eRosterUpdateResult.Error:
		{
			// A server-offline error gets its own popup; every other error shows the generic
			// failure popup.
			if(error == eRosterUpdateError.RosterServerOffline)
			{
				DisplayPopUp( PopupTransitionMap.ePopupTransition.RosterServerOffline );
			}
			else
			{
				DisplayPopUp( PopupTransitionMap.ePopupTransition.RosterUpdateFailed );
			}
			break;
		}
		}
	}

	/// <summary>
	/// To Display pop ups ( like roster downloading ) only used before starting multiplayer
	/// </summary>
	/// <param name="transition"></param>
	protected void DisplayPopUp(PopupTransitionMap.ePopupTransition transition)
	{
		// Popups raised here always carry Device.Invalid as their device.
		if (OnDisplayPopup != null)
		{
			OnDisplayPopup(transition, Device.Invalid);
		}
	}

	/// <summary>
	/// This function will check which input device the local user is using and send that info to the connected user
	/// </summary>
	public void SyncControllerInput(Device device)
	{
		// Sends the local device as an int; SendRPC drops the message while not connected.
		int localDevice = (int)device;
		debug.Log.Network("MultiplayerManager.SyncControllerInput: Sending Controller Data to Connected User, Sending Local Controller: " + device);
		SendRPC("RPC_SyncClientServerControllerData", RPCMode.Others, localDevice);
	}

	/// <summary>
	/// Recieves controller input info from connected user -> used to send rumble
	/// </summary>
	[RPC]
	public void RPC_SyncClientServerControllerData(int deviceId)
	{
		debug.Log.Network("MultiplayerManager.RPC_SyncClientServerControllerData: Recieved Controller Data from Conneted user, user is using device: " + (Device)deviceId);
		_networkInput.SetInputNamesForNetworkUser((int)deviceId);
	}

	public void StartRankedMatch(uint userIndex, uint minSr, uint maxSr)
	{
		debug.Log.Network("StartRankedMatch");

		// Runs as a coroutine so the teardown of any existing session can span frames.
		StartCoroutine(StartRankedMatchCoroutine(userIndex, minSr, maxSr));
	}

	private IEnumerator StartRankedMatchCoroutine(uint userIndex, uint minSr, uint maxSr)
	{
		debug.Log.Network("StartRankedMatchCoroutine");

		// Stepping TerminateHostingProcess by hand and yielding its Current runs the teardown
		// inside this coroutine, so the Matching is created only after every old connection has
		// been disposed.
		IEnumerator process;
		process = TerminateHostingProcess(true);

		while (process.MoveNext())
		{
			yield return process.Current;
		}

		// Teardown has just set the previous Matching to null, so only this one exists.
		matching = new Matching(userIndex,
		                        minSr,
		                        maxSr,
		                        GameVersion, RosterVersion);
	}

	public void StopFriendlyMatch()
	{
		debug.Log.Network("StopFriendlyMatch");

		StartCoroutine(StopFriendlyMatchCoroutine());
	}

	/// <summary>
	/// Like StopRankedMatchCoroutine, this only runs the full teardown and does nothing after it.
	/// </summary>
	private IEnumerator StopFriendlyMatchCoroutine()
	{
		debug.Log.Network("StopFriendlyMatchCoroutine");

		IEnumerator process;
		process = TerminateHostingProcess(true);
		
		while (process.MoveNext())
		{
			yield return process.Current;
		}
	}

	public void StopRankedMatch()
	{
		debug.Log.Network("StopRankedMatch");

		StartCoroutine(StopRankedMatchCoroutine());
	}

	private IEnumerator StopRankedMatchCoroutine()
	{
		debug.Log.Network("StopRankedMatchCoroutine");

		IEnumerator process;
		process = TerminateHostingProcess(true);
		
		while (process.MoveNext())
		{
			yield return process.Current;
		}
	}

	public void HostFriendlyMatch()
	{
		debug.Log.Network("HostFriendlyMatch");

		StartCoroutine(HostFriendlyMatchCoroutine());
	}

	private IEnumerator HostFriendlyMatchCoroutine()
	{
		debug.Log.Network("HostFriendlyMatchCoroutine");
		
		IEnumerator process;
		// The old session is torn down first; Host would otherwise return early while a
		// HostConnection still exists.
		process = TerminateHostingProcess(true);
		
		while (process.MoveNext())
		{
			yield return process.Current;
		}
		
		// With no main user registered, MainUserDevice is -1 and this cast passes 4294967295 as
		// the user index.
		Host((uint)MainUserDevice, false, 0);
	}

	public void HostRankedMatch(uint sr)
	{
		debug.Log.Network("HostRankedMatch");
		
		StartCoroutine(HostRankedMatchCoroutine(sr));
	}
	
	private IEnumerator HostRankedMatchCoroutine(uint sr)
	{
		debug.Log.Network("HostRankedMatchCoroutine");
		
		IEnumerator process;
		process = TerminateHostingProcess(true);
		
		while (process.MoveNext())
		{
			yield return process.Current;
		}

		Host((uint)MainUserDevice, true, sr);
	}

	public void StartDestroyConnection()
	{
		debug.Log.Network("MultiplayerManager.StartDestroyConnection");

		// The teardown is started and not awaited; callers that must act after it use the draining
		// pattern of the coroutines above.
		StartCoroutine(TerminateHostingProcess(true));
	}

	private IEnumerator TerminateHostingProcess(bool leaveParty = true)
	{
		debug.Log.Network("TerminateHostingProcess");
		
		// A second call spins here until the first has disposed its connections.
		while (_processingStopCoroutine)
		{
			yield return 0;
		}

		_processingStopCoroutine = true;

		// Lets in-flight matching or connection work settle before End is called.
		while ((matching != null && !matching.IsIdle()) ||
		       (HostConnection != null && !HostConnection.IsIdle()) ||
		       (GuestConnection != null && !GuestConnection.IsIdle()))
		{
			yield return 0;
		}

		EndingConnections(leaveParty);
		
		// Waits for idle a second time after End, so Dispose only runs once each object reports
		// idle again.
		while ((matching != null && !matching.IsIdle()) ||
		       (HostConnection != null && !HostConnection.IsIdle()) ||
		       (GuestConnection != null && !GuestConnection.IsIdle()))
		{
			yield return 0;
		}
		
		DisposingConnections();
		// Cleared last, so a waiting teardown proceeds only after every connection object is null.
		_processingStopCoroutine = false;
	}

	private void Host(uint userIndex, bool ranked, uint sr)
	{
		debug.Log.Network("Host");

		// One host at a time: a repeated call is ignored until the existing Server is disposed.
		if (HostConnection != null)
		{
			return;
		}

		HostConnection = new Server();
		// With the default inspector values the Unity port is 25000 and the proxy port 27000.
		HostConnection.Init(_unityPort,
		                    _proxyPort,
		                    userIndex, ranked, MainPlayerSR,
		                    GameVersion, RosterVersion);
	}

	private void EndingConnections(bool leaveParty = true)
	{
		debug.Log.Network("EndingConnections");
		if (matching != null)
		{
			matching.End();
		}

		if (HostConnection != null)
		{
			HostConnection.End();
		}
		
		if (GuestConnection != null)
		{
			GuestConnection.End();
		}
		
		// Cleanup resets the flags and view IDs before the Unity connection is dropped.
		Cleanup();
		
		Network.Disconnect();
	}
	
	private void DisposingConnections()
	{
		debug.Log.Network("DisposingConnections");
		if (matching != null)
		{
			// Each object is disposed and nulled, which is what HasConnection and Host check.
			matching.Dispose();
			matching = null;
		}
		
		if (HostConnection != null)
		{
			debug.Log.Network("Disposing of HostConnection");
			HostConnection.Dispose();
			HostConnection = null;
			ConnectedSteamID = 0ul;
			debug.Log.Network("Finished");
		}
		
		if (GuestConnection != null)
		{
			debug.Log.Network("Disposing of GuestConnection");
			GuestConnection.Dispose();
			GuestConnection = null;
			ConnectedSteamID = 0ul;
			debug.Log.Network("Finished");
		}
		
		debug.Log.Network("Disabling Sending");
		// Sending is switched off again, although Cleanup already did so inside EndingConnections.
		DisableSending();
	}

	/// <summary>
	/// Event notification.
	/// </summary>
	public void DispatchOnFailedToJoin(ConnectionError errorCode)
	{
		debug.Log.Network("DispatchOnFailedToJoin errorCode = " + errorCode);

		// Cleared before notifying so listeners see no invite in progress.
		_inviteInProcess = false;

		onFailedToJoin(errorCode);
	}

	public void OnFailedToMatch(int errorCode)
	{
		debug.Log.Network("MultiplayerManager.OnFailedToMatch: " + errorCode);
		
		// A matchmaking failure tears the whole session down, including any Server or Client.
		StartDestroyConnection();
	}

	#region Network callbacks

	/// <summary>
	/// Unity message sent after this peer starts a server; HasSentUnansweredInvite stays true until
	/// OnPlayerConnected clears it.
	/// </summary>
	private void OnServerInitialized()
	{
		debug.Log.Network("OnServerInitialized");
		HasSentUnansweredInvite = true;
		IsOnlineGame = true;
		onServerInitialized();
	}

	/// <summary>
	/// Event notification to jump on the host's session if available.
	/// </summary>
	public void JoinSession()
	{
		debug.Log.Network("MultiplayerManager.JoinSession()");

		// Ignored unless CanJoin is set and the game is not in trial mode; the coroutine clears
		// CanJoin, so a repeated call does nothing until it is set again.
		if (CanJoin && !Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode)
		{
			StartCoroutine(JoinSessionCoroutine());
		}
	}
	
	private IEnumerator JoinSessionCoroutine()
	{
		CanJoin = false;

		// Only one join proceeds at a time.
		while (_processingJoin)
		{
			yield return 0;
		}

		_processingJoin = true;
		
		IEnumerator process;
		process = TerminateHostingProcess(true);
		
		while (process.MoveNext())
		{
			yield return process.Current;
		}

		// Blocks until GlobalData has a session that reports IsReady; there is no timeout.
		while (ManagerSingleton<GlobalData>.Instance.Session == null ||
		       !ManagerSingleton<GlobalData>.Instance.Session.IsReady)
		{
			yield return 0;
		}

		Device deviceFromInvitation = Device.Invalid;
		ClearInviteUserIndex();

		// Check if multiplayer is available
		if (!Core.IsMultiplayerAllowed(deviceFromInvitation))
		{
			// On refusal CanJoin is restored so the player can try again; on success it stays
			// false.
			_processingJoin = false;
			CanJoin = true;
			yield break;
		}
		
		_processingJoin = false;
	}

	public bool IsMainUserChangeRequired()
	{
        // Always returns false, and onMainUserChangeRequired is never raised in this class.
        bool required = false;
		
		return required;
	}

	public void ClearInviteUserIndex()
	{
	}


	// callback area
	void RosterUpdateCallback()
	{
		// hasUpdatedRoster comes from the roster task result; without a successful check the
		// invite is dropped and joining is reopened.
		if( hasUpdatedRoster == true )	
		{
			CompleteCommonOnInviteAcceptedFlow();
		}
		else
		{
			_inviteInProcess = false;
			
			CanJoin = true;
		}
	}

	private void CompleteCommonOnInviteAcceptedFlow()
	{
		// If the content accessibility manager is not valid, the join is abandoned, but
		// onInviteAccepted still fires below.
		if( Singleton<GameContentAcessibilityManager>.IsValid() == true )
		{
			// In trial mode nothing is changed here, so _inviteInProcess and CanJoin keep their
			// current values.
			if( Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode == false )
			{
				if (AutoJoin )
				{
					// If the version or parental-control check fails, no join starts and
					// _inviteInProcess is left as it was.
					if( Core.IsVersionUpdated() == true && Core.IsRestrictedByParentalControl(6) == false )
					{
						_inviteInProcess = true;
						
						StartCoroutine(JoinSessionCoroutine());
					}
				}
				else
				{
					_inviteInProcess = true;
					
					CanJoin = true; // this will trigger the upsell flow

				}
			}
		}
		else
		{
			_inviteInProcess = false;
			
			CanJoin = true;
		}
		
		// Raised on every path, whether or not a join was started.
		onInviteAccepted();
	}

	public void CommonOnInviteAcceptedFlow()
	{
		// Sets the string shown after a successful download before the roster task runs.
		ManagerSingleton<GlobalData>.Instance.GameSetup.RosterDownloadCompletePoupupString = UILocalization.kRosterUpdateResultRosterUpdated;
		
		// The coroutine runs on the SimulationDataManager object, so its lifetime follows that
		// object rather than this one.
		ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(RunRosterUpdateTask(RosterUpdateCallback));
	}
	#endregion


	/// <summary>
	/// one the message has been accepted deal with version
	/// </summary>
	public void OnInviteAccepted()
	{

		//call back for when an invite is accepted
		
		
		ManagerSingleton<GlobalData>.Instance.GameSetup.IsFriendlyLobbyCreator = false;
		
		StartCoroutine(OnInviteAcceptedEnum());
	}
	
	private IEnumerator OnInviteAcceptedEnum()
	{
		// WARNING : This is a dirty fix to makes sure that the lobby Session got flushed on other side of the network (HOST).
		// * The host need to have close its lobby before the client can effectively join the other game.
		yield return new WaitForSeconds(1f);
		
		// The roster check starts only after that delay, and the join follows from
		// RosterUpdateCallback.
		CommonOnInviteAcceptedFlow();
	}

	private void KillJoiningProcess()
	{
		debug.Log.Network("KillJoiningProcess");
		
		// Clearing _processingJoin lets a coroutine that is waiting in JoinSessionCoroutine
		// proceed.
		StopCoroutine("JoinSessionCoroutine");
		
		_processingJoin = false;
	}

	public void AskPermissionRosterUpdate(eRosterUpdateReason reason, Action<bool> userResponseCallback)
	{
		OnAskPermissionRosterUpdate(reason, userResponseCallback);
	}

	/// <summary>
	/// Unity message on the server when a client connects.
	/// </summary>
	private void OnPlayerConnected(NetworkPlayer player)
	{
		debug.Log.Network("Player connected from " + player.ipAddress + ":" + player.port);
		
		// A client that arrives with no host, or while the host is terminating, is refused by
		// disconnecting from the network.
		if (HostConnection == null || HostConnection.IsTerminating)
		{
			Network.Disconnect();
			return;
		}
		
		HasSentUnansweredInvite = false;
		IsOnlineGame = true;
		IsConnected = true;
	
		// Every group starts the session with sending off.
		DisableSending();
		
		// Instantiate sync managers
		Network.Instantiate(_multiplayerManagerNVPrefab, Vector3.zero, Quaternion.identity, 0);
		
		// The networked manager object instantiated just above uses group 0, which DisableSending
		// leaves on; the Server starts only after that object exists.
		HostConnection.Start();
		onPlayerConnected();
	}
	
	public void SetManagerNV(GameObject instance)
	{
		debug.Log.Network("SetManagerNV");
		// This stored instance, not the prefab, is what the disconnect handlers destroy.
		_multiplayerManagerNVPrefabInstance = instance;
	}
	
	// called automatically only on the host and for other players only. Otherwise Disconnect does it.
	void OnPlayerDisconnected(NetworkPlayer player)
	{
		debug.Log.Network("OnPlayerDisconnected " + this);	

		// IsConnected works as a once-only guard: the first disconnect callback clears it and
		// later ones return early.
		if (!IsConnected)
		{
			return;
		}

		IsConnected = false;

		StartDestroyConnection();
		// Clears the buffered RPCs sent by the player who left.
		Network.RemoveRPCs(player);
		
		if (_multiplayerManagerNVPrefabInstance != null)
		{
			Network.Destroy(_multiplayerManagerNVPrefabInstance);
		}
		
		onDisconnected();
	}

	void OnConnectedToServer()
	{
		debug.Log.Network("OnConnectedToServer " + this);
		HasSentUnansweredInvite = false;
		IsOnlineGame = true;
		IsConnected = true;
		// Reaching the server ends the invite flow.
		_inviteInProcess = false;

		DisableSending();

		GuestConnection.Start();
		onConnectedToServer();
	}
	
	// Client only!
	private void OnDisconnectedFromServer(NetworkDisconnection info)
	{
		debug.Log.Network("OnDisconnectedFromServer info = " + info);
		
		// Same once-only guard as OnPlayerDisconnected.
		if (!IsConnected)
		{
			return;
		}
		
		IsConnected = false;
		StartDestroyConnection();
		
		if (_multiplayerManagerNVPrefabInstance != null)
		{
			Network.Destroy(_multiplayerManagerNVPrefabInstance);
		}
		
		onDisconnected();
	}
	
	// Client only!
	private void OnFailedToConnect(NetworkConnectionError e)
	{
		debug.Log.Network("OnFailedToConnect " + this);
		_inviteInProcess = false;
		IsConnected = false;
		StartDestroyConnection();

		// Unity's error is converted to the game's ConnectionError before listeners see it.
		onFailedToConnect(e.AsGameConnectionError());
	}

	#region Debug Menu
	//--------------------------------------------------------------------
	// Debug Menu
	//--------------------------------------------------------------------

	[DebugMenuInvoke("Join")]
	private void DebugMenuJoin()
	{
	}

	[DebugMenuInvoke("Host")]
	private void DebugMenuHost()
	{
		Debug.Log("Debug Host");
		HostFriendlyMatch();
	}

	[DebugMenuInvoke("Ranked Match")]
	private void DebugMenuRankedMatch()
	{
		// Uses user index 0 and the full SR range from SkillRatingCalculator.
		StartRankedMatch(0, (uint)SkillRatingCalculator.kMinSR, (uint)SkillRatingCalculator.kMaxSR);
	}

	[DebugMenuInvoke("Set SR to Default")]
	private void DebugMenuSetDefaultSR()
	{
		MainPlayerSR = (uint)SkillRatingCalculator.kInitialSR;
	}

    [DebugMenuInvoke("Show opponent gamer card")]
    private void ShowOpponentGamerCard()
    {
        ShowGamerCard(Device.UnityInputDevice1);
    }

	[DebugMenuInvoke("Toggle enable RPCs")]
	private void ToggleEnableRPCs()
	{
		ManagerSingleton<RPCManager>.Instance.Enabled = !ManagerSingleton<RPCManager>.Instance.Enabled;
		// The inspected flag mirrors RPCManager's state so the debug page shows it.
		_RPCsEnabled = ManagerSingleton<RPCManager>.Instance.Enabled;
	}

	[DebugMenuInspect("No name", "No Category")]
	private bool _RPCsEnabled = true;
	//--------------------------------------------------------------------
	// Debug Menu
	//--------------------------------------------------------------------
	#endregion

	public void ShowGamerCard(Device device)
	{
	}

	[RPC]
	void RPC_SetNetworkViewIDs(NetworkViewID gameViewID, NetworkViewID cameraViewID, NetworkViewID audioViewID, NetworkViewID stateSyncViewID)
	{
		// Each view ID is applied only if its owner singleton exists; the state sync view is
		// always set, through the SetStateSyncID barrier.
		if (BallGameModel.IsValid())
		{
			BallGameModel.Instance.SetNetworkViewID(gameViewID);
		}

		if (CameraManager.IsValid())
		{
			CameraManager.Instance.SetNetworkViewID(cameraViewID);
		}

		if (AudioScripts.IsValid())
		{
			AudioScripts.Instance.SetNetworkViewID(audioViewID);
		}

		StateSyncNetworkView.SetNetworkViewID(stateSyncViewID, BarrierId.SetStateSyncID);
	}

	[RPC]
	void RPC_SetIntputSyncViewID(NetworkViewID inputSyncViewID)
	{
		InputSyncNetworkView.SetNetworkViewID(inputSyncViewID, BarrierId.SetInputSyncID);
	}
	
	[RPC]
    void RPC_SetHostFlyBallIndicatorSetting(bool flyBallIndicatorOn) //indicator setting is initially synced via PlayerOption and the client's flyball indicator should be updated when changed //when the host change the setting, directly update client's game setup
	{
		// Overwrites the game setup value directly whenever the host changes the setting.
		ManagerSingleton<GlobalData>.Instance.GameSetup.HostFlyBallIndicatorSetting = flyBallIndicatorOn;
	}

	/// <summary>
	/// Default group 0 is left untouched.
	/// </summary>
	private void DisableSending()
	{
		debug.Log.Network("DisableSending");
		Network.SetSendingEnabled( ( int ) Group.Game, false );
		Network.SetSendingEnabled( ( int ) Group.Camera, false );
		Network.SetSendingEnabled( ( int ) Group.Audio, false );
		Network.SetSendingEnabled( ( int ) Group.StateSync, false );
		Network.SetSendingEnabled( ( int ) Group.InputSync, false );
	}

	private void Cleanup()
	{
		debug.Log.Network("Cleanup");
		DisableSending();
		// Clearing IsConnected makes SendRPC drop later sends and releases pending barriers on
		// their next Update.
		IsConnected = false;
		HasSentUnansweredInvite = false;

		if (BallGameModel.IsValid())
		{
			BallGameModel.Instance.UnsetNetworkViewID();
		}

		if (CameraManager.IsValid())
		{
			CameraManager.Instance.UnsetNetworkViewID();
		}

		if (AudioScripts.IsValid())
		{
			AudioScripts.Instance.UnsetNetworkViewID();
		}

		// Unassigning goes through the Unset barrier ids, mirroring how RPC_SetNetworkViewIDs
		// assigns them.
		StateSyncNetworkView.SetNetworkViewID(NetworkViewID.unassigned, BarrierId.UnsetStateSyncID);
		InputSyncNetworkView.SetNetworkViewID(NetworkViewID.unassigned, BarrierId.UnsetInputSyncID);

		// This manager's own NetworkView also loses its ID.
		networkView.viewID = NetworkViewID.unassigned;
	}

	public void ResetOnlineGameFlag()
	{
		debug.Log.Network("ResetOnlineGameFlag");
		IsOnlineGame = false;
	}

	private void OnAddNewUser(User user, bool isMainUser)
	{
		debug.Log.Network("OnAddNewUser");

		if (isMainUser)
		{
			// Only the main user's device is kept; it feeds hosting and the sign-in poll.
			MainUserDevice = (int)user.Device;
		}
	}

	private void OnSessionEnded()
	{
		debug.Log.Network("OnSessionEnded");
		IsOnlineGame = false;
		// -1 stops the sign-in poll until another main user is added.
		MainUserDevice = -1;
	}

	public void OnInviteSent()
	{
		debug.Log.Network("OnInviteSent");
		IsOnlineGame = true;
	}

	private void CheckForMainUserSignedInOnline()
	{
		// IsMainUserSignedInOnline starts false, so the first frame a signed-in main user is seen
		// raises the event with true; signing out starts the teardown before the event fires.
		if (MainUserDevice != -1)
		{
			bool signedIn = Core.IsUserSignedIn((uint)MainUserDevice, true);

			if (signedIn != IsMainUserSignedInOnline)
			{
				IsMainUserSignedInOnline = signedIn;

				if (!IsMainUserSignedInOnline)
				{
					StartDestroyConnection();
				}

				OnMainUserSignedInOnline(signedIn);
			}
		}
	}

	private void ShowGameInviteUI()
	{
		debug.Log.Network("ShowGameInviteUI");
		Debug.LogError("ShowGameInviteUI");
	}

	public void OnHostSucceeded()
	{
		debug.Log.Network("OnHostSucceeded");

		// The invite UI is shown only for friendly games.
		if (!HostConnection.Ranked)
		{
			ShowGameInviteUI();
		}

		onHostConnected();
	}

	public void OnHostFailed(int errorCode)
	{
		debug.Log.Network("OnHostFailed");

		// A failed host is disposed directly, without the teardown coroutine, so Host can be
		// called again.
		if (HostConnection != null)
		{
			HostConnection.Dispose();
			HostConnection = null;
		}

		onHostFailed();
	}

	public void SendRPC(string name, RPCMode mode, params object[] args)
	{
		debug.Log.Network("SendRPC: " + name);

		// Every outgoing RPC from this class, barriers included, passes through here and is
		// dropped while IsConnected is false.
		if (IsConnected)
		{
			ManagerSingleton<RPCManager>.Instance.SendRPC(networkView, eRPCType.MultiplayerManager, name, mode, args);
		}
	}

	public void SetHostTerminating()
	{
		debug.Log.Network("MultiplayerManager.SetHostTerminating()");

		if (HostConnection != null)
		{
			debug.Log.Network("HostConnection.IsTerminating = true");
			// From now on OnPlayerConnected refuses any new connection.
			HostConnection.IsTerminating = true;
		}
	}

	private int MainUserDevice { get; set; }

	/// <summary>
	/// Instantiated Network Views
	/// </summary>
	private GameObject _multiplayerManagerNVPrefabInstance = null;

	/// <summary>
	/// Shared by the ChoosePitcher RPCs: when the view is absent the message is logged and dropped.
	/// </summary>
	private bool ValidateChoosePitcherViewInstance()
	{
		if (UIScreenFactory.ChoosePitcherViewInstance == null)
		{
			debug.Log.Network("ChoosePitcherViewInstance is null!");
			return false;
		}

		return true;
	}
	
	[RPC]
	private void RPC_ChoosePitcher_ItemSelected(bool forceDefault)
	{
		debug.Log.Network("RPC_ChoosePitcher_ItemSelected called with forceDefault = " + forceDefault);
		if (ValidateChoosePitcherViewInstance() == false) return;
		
		UIScreenFactory.ChoosePitcherViewInstance.OnlineOpponentItemSelected(forceDefault);
	}
	
	[RPC]
	private void RPC_ChoosePitcher_ScrollNext()
	{
		debug.Log.Network("RPC_ChoosePitcher_ScrollNext called");
		if (ValidateChoosePitcherViewInstance() == false) return;
		
		UIScreenFactory.ChoosePitcherViewInstance.OnlineOpponentScrollNext();
	}
	
	[RPC]
	private void RPC_ChoosePitcher_ScrollPrev()
	{
		debug.Log.Network("RPC_ChoosePitcher_ScrollPrev called");
		if (ValidateChoosePitcherViewInstance() == false) return;
		
		UIScreenFactory.ChoosePitcherViewInstance.OnlineOpponentScrollPrev();
	}
	
	[RPC]
	private void RPC_ChoosePitcher_ItemFocused(int highlightedIndex)
	{
		debug.Log.Network("RPC_ChoosePitcher_ItemFocused called with parameters (" + highlightedIndex + ")");
		
		if (ValidateChoosePitcherViewInstance() == false) return;
		
		UIScreenFactory.ChoosePitcherViewInstance.OnlineOpponentItemFocused(highlightedIndex);
	}
	
	[RPC]
	private void RPC_ChoosePitcher_BackPressed()
	{
		debug.Log.Network("RPC_ChoosePitcher_BackPressed called");
		
		if (ValidateChoosePitcherViewInstance() == false) return;
		
		UIScreenFactory.ChoosePitcherViewInstance.OnlineOpponentBackPressed();
	}
	
	[RPC]
	private void RPC_ChoosePitcher_UpdateRankedTimer(int secondsRemaining)
	{
		debug.Log.Network("RPC_ChoosePitcher_UpdateRankedTimer called with parameters (" + secondsRemaining + ")");
		
		if (ValidateChoosePitcherViewInstance() == false) return;
		
		UIScreenFactory.ChoosePitcherViewInstance.SetRankedTimerValue(secondsRemaining);
	}
	
	[RPC]
	private void RPC_ChoosePitcher_RankedTimerFinished()
	{
		debug.Log.Network("RPC_ChoosePitcher_RankedTimerFinished called");
		if (ValidateChoosePitcherViewInstance() == false) return;
		
		UIScreenFactory.ChoosePitcherViewInstance.OnRankedTimerFinished();
	}
	
	[RPC]
	private void RPC_ChoosePitcher_UpdateOpponentRosterData(string positions, string playerIds)
	{
		debug.Log.Network("RPC_ChoosePitcher_UpdateOpponentRosterData called with (" + positions + ", " + playerIds + ")");
		
		if (ValidateChoosePitcherViewInstance() == false) return;
		
		UIScreenFactory.ChoosePitcherViewInstance.UpdateOpponentRosterData(positions, playerIds);
	}
	
	[RPC]
	private void RPC_ChoosePitcher_DisplayPopupSessionTerminated(bool terminatedByHost)
	{
		debug.Log.Network("RPC_ChoosePitcher_DisplayPopupSessionTerminated called with terminatedByHost = " + terminatedByHost);
		
		if (ValidateChoosePitcherViewInstance() == false) return;
		
		UIScreenFactory.ChoosePitcherViewInstance.DisplayPopupSessionTerminated(terminatedByHost);
	}
	
	/// <summary>
	///  To recieve the Message From RPC_ChoosePitcher_UpdateOpponentRosterData().
	/// </summary>
	[RPC]
	private void RPC_ChoosePitcherRostersInited()
	{
		debug.Log.Network("RPC_ChoosePitcherRostersInited called");
		
		if (ValidateChoosePitcherViewInstance() == false) return;
		
		UIScreenFactory.ChoosePitcherViewInstance.OpponentRostersInited();
	}
	
	[RPC]
	private void RPC_Loading_SetOpponentGamerTag(int opponentPlayingUserId, string name)
	{
		debug.Log.UI ("RPC_Loading_SetOpponentGamerTag call");
		
		// Till confirmed gamer pic is no longer in use just send null.
		Texture2D gamerpic = null;
		
		// The opponent id arrives as an int and is cast to PlayingUser; the picture passed is
		// always null.
		UIScreenFactory.LoadingViewInstance.SetPlayerGamerTag((PlayingUser)opponentPlayingUserId, name, gamerpic);
	}
	
	/// <summary>
	/// Shared by the ModifyLineup RPCs, which drop their message when the view is absent.
	/// </summary>
	private bool ValidateModifyLineupViewInstance()
	{
		if (UIScreenFactory.ModifyLineupViewInstance == null)
		{
			debug.Log.Network("ModifyLineupViewInstance is null!");
			return false;
		}
		
		return true;
	}
	
	[RPC]
	private void RPC_ModifyLineup_ItemSelected()
	{
		debug.Log.Network("RPC_ModifyLineup_ItemSelected called");
		if (ValidateModifyLineupViewInstance() == false) return;
		
		UIScreenFactory.ModifyLineupViewInstance.SelectItemForOnlineOpponent();
	}
	
	[RPC]
	private void RPC_ModifyLineup_FieldingSwap()
	{
		debug.Log.Network("RPC_ModifyLineup_FieldingSwap called");
		if (ValidateModifyLineupViewInstance() == false) return;
		
		UIScreenFactory.ModifyLineupViewInstance.FieldingSwapForOnlineOpponent();
	}
	
	[RPC]
	private void RPC_ModifyLineup_ScrollBench(int direction)
	{
		debug.Log.Network("RPC_ModifyLineup_ScrollBench called with parameters (" + direction + ")");
		if (ValidateModifyLineupViewInstance() == false) return;
		
		UIScreenFactory.ModifyLineupViewInstance.ScrollBenchForOnlineOpponent(direction);
	}
	
	[RPC]
	private void RPC_ModifyLineup_ItemFocused(int highlightedIndex)
	{
		debug.Log.Network("RPC_ModifyLineup_ItemFocused called with parameters (" + highlightedIndex + ")");
		
		if (ValidateModifyLineupViewInstance() == false) return;
		
		UIScreenFactory.ModifyLineupViewInstance.FocusItemForOnlineOpponent(highlightedIndex);
	}
	
	[RPC]
	private void RPC_ModifyLineup_BackPressed()
	{
		debug.Log.Network("RPC_ModifyLineup_BackPressed called");
		
		if (ValidateModifyLineupViewInstance() == false) return;
		
		UIScreenFactory.ModifyLineupViewInstance.HandleBackPressForOnlineOpponent();
	}
	
	[RPC]
	private void RPC_ModifyLineup_SetSideReady()
	{
		debug.Log.Network("RPC_ModifyLineup_SetSideReady called");
		
		if (ValidateModifyLineupViewInstance() == false) return;
		
		UIScreenFactory.ModifyLineupViewInstance.SetSideReadyForOnlineOpponent();
	}
	
	[RPC]
	private void RPC_ModifyLineup_UpdateRankedTimer(int secondsRemaining)
	{
		debug.Log.Network("RPC_ModifyLineup_UpdateRankedTimer called");
		
		if (ValidateModifyLineupViewInstance() == false) return;
		
		UIScreenFactory.ModifyLineupViewInstance.SetRankedTimerValue(secondsRemaining);
	}
	
	[RPC]
	private void RPC_ModifyLineup_RankedTimerFinished()
	{
		debug.Log.Network("RPC_ModifyLineup_RankedTimerFinished called");
		
		if (ValidateModifyLineupViewInstance() == false) return;
		
		UIScreenFactory.ModifyLineupViewInstance.OnRankedTimerFinished();
	}
	
	[RPC]
	private void RPC_ModifyLineup_DisplayPopupSessionTerminated(bool terminatedByHost)
	{
		debug.Log.Network("RPC_ModifyLineup_DisplayPopupSessionTerminated called with terminatedByHost = " + terminatedByHost);
		
		if (ValidateModifyLineupViewInstance() == false) return;
		
		UIScreenFactory.ModifyLineupViewInstance.DisplayPopupSessionTerminated(terminatedByHost);
	}
	
	[RPC]
	private void RPC_Option_SetFriendOpponentFielderMode(int fielderMode)
	{
		debug.Log.UI ("RPC_Option_SetFriendOpponentFielderMode call");
		// Applies the opponent's fielding mode to the user at Device.LocalUserCount, the same slot
		// the substitution and statistics handlers pass for the opponent.
		ManagerSingleton<GlobalData>.Instance.Session.FindUser(Device.LocalUserCount).Options.FieldingControlType = (eFielderControlType)fielderMode;
	}
	
	[RPC]
	private void RPC_PlayerSubstitution_SetFriendlyOpponentFocus(int playerId)
	{
		debug.Log.UI ("RPC_PlayerSubstitution_SetFriendlyOpponentFocus");
		UIScreenFactory.PlayerSubstitutionViewInstance.SetFriendlyOpponentFocus(Device.LocalUserCount, playerId);
	}
	
	[RPC]
	private void RPC_PlayerSubstitution_SetFriendlyOpponentSelection(int playerId)
	{
		debug.Log.UI ("RPC_PlayerSubstitution_SetFriendlyOpponentSelection");
		UIScreenFactory.PlayerSubstitutionViewInstance.SetFriendlyOpponentSelection(Device.LocalUserCount, playerId);
	}
	
	[RPC]
	private void RPC_PlayerSubstitution_CloseFriendlyOpponentPlayerSubstitutionMenu()
	{
		debug.Log.UI ("RPC_PlayerSubstitution_CloseFriendlyOpponentPlayerSubstitutionMenu");
		UIScreenFactory.PlayerSubstitutionViewInstance.CloseFriendlyOpponentPlayerSubstitutionMenu(Device.LocalUserCount);
	}
	
	[RPC]
	private void RPC_PlayerSubstitution_OpponentLeft()
	{
		// The substitution screen and the pause menu raise the same onOpponentQuitGame event.
		onOpponentQuitGame();
	}
	
	#region RPCs
	/// <summary>
	/// Shared by the TeamSelection RPCs, which drop their message when the view is absent.
	/// </summary>
	private bool ValidateTeamSelectionViewInstance()
	{
		if (UIScreenFactory.TeamSelectionViewInstance == null)
		{
			debug.Log.Network("TeamSelectionViewInstance is null!");
			return false;
		}
		
		return true;
	}
	
	[RPC]
	private void RPC_TeamSelection_SetFriendOpponentInningChange(int inningCount)
	{
		debug.Log.Network("RPC_TeamSelection_SetFriendOpponentInningChange called with inningCount = " + inningCount);
		if (ValidateTeamSelectionViewInstance() == false) return;
		
		UIScreenFactory.TeamSelectionViewInstance._SetFriendOpponentInningChange(inningCount);
	}
	
	[RPC]
	private void RPC_TeamSelection_SetFriendOpponentTeamSideChange(bool isFriendHome, bool isInitialCall)
	{
		debug.Log.Network("RPC_TeamSelection_SetFriendOpponentTeamSideChange called with isFriendHome = " + isFriendHome);
		if (ValidateTeamSelectionViewInstance() == false) return;
		
		UIScreenFactory.TeamSelectionViewInstance._SetFriendOpponentTeamSideChange(isFriendHome, isInitialCall);
	}
	
	[RPC]
	private void RPC_TeamSelection_SetFriendRosterType(int rosterType)
	{
		debug.Log.Network("RPC_TeamSelection_SetFriendRosterType called with rosterType = " + rosterType);
		if (ValidateTeamSelectionViewInstance() == false) return;
		
		UIScreenFactory.TeamSelectionViewInstance._SetFriendRosterType(rosterType);
	}
	
	[RPC]
	private void RPC_TeamSelection_SetFriendOpponentState(int newPlayerStateId, bool animate)
	{
		// The cast only serves the log; the view receives the raw int.
		debug.Log.Network("RPC_TeamSelection_SetFriendOpponentState called: new state = " + (TeamSelectionView.PlayerState)newPlayerStateId);
		if (ValidateTeamSelectionViewInstance() == false) return;
		
		UIScreenFactory.TeamSelectionViewInstance._SetFriendOpponentState(newPlayerStateId, animate);
	}
	
	[RPC]
	private void RPC_TeamSelection_InitFriendOpponentTeamSide(int teamId)
	{
		debug.Log.Network("RPC_TeamSelection_InitFriendOpponentTeamSide called with teamId = " + teamId);
		if (ValidateTeamSelectionViewInstance() == false) return;
		
		UIScreenFactory.TeamSelectionViewInstance._InitFriendOpponentTeamSide(teamId);
	}
	
	[RPC]
	private void RPC_TeamSelection_SetFriendOpponentTeamFocus(int teamId)
	{
		debug.Log.Network("RPC_TeamSelection_SetFriendOpponentTeamFocus called with teamId = " + teamId);
		if (ValidateTeamSelectionViewInstance() == false) return;
		
		UIScreenFactory.TeamSelectionViewInstance._SetFriendOpponentTeamFocus(teamId);
	}
	
	[RPC]
	private void RPC_TeamSelection_SetFriendOpponentTeamSelection(int teamId)
	{
		debug.Log.Network("RPC_TeamSelection_SetFriendOpponentTeamSelection called with teamId = " + teamId);
		if (ValidateTeamSelectionViewInstance() == false) return;
		
		UIScreenFactory.TeamSelectionViewInstance._SetFriendOpponentTeamSelection(teamId);
	}
	
	[RPC]
	private void RPC_TeamSelection_SetFriendOpponentUniformSelection(int uniformId)
	{
		debug.Log.Network("RPC_TeamSelection_SetFriendOpponentUniformSelection called with uniformId = " + uniformId);
		if (ValidateTeamSelectionViewInstance() == false) return;
		
		UIScreenFactory.TeamSelectionViewInstance._SetFriendOpponentUniformSelection(uniformId);
	}
	
	[RPC]
	private void RPC_TeamSelection_SetRankedOpponentTeamSelection(int teamId, string name, int uniformIndex)
	{
		debug.Log.Network("RPC_TeamSelection_SetRankedOpponentTeamSelection called");
		if (ValidateTeamSelectionViewInstance() == false) return;
		
		UIScreenFactory.TeamSelectionViewInstance._SetRankedOpponentTeamSelection(teamId, name, uniformIndex);
	}
	
	[RPC]
	private void RPC_TeamSelection_DisplayPopupFriendlySessionTerminated(bool terminatedByHost)
	{
		debug.Log.Network("RPC_TeamSelection_DisplayPopupFriendlySessionTerminated called with terminatedByHost = " + terminatedByHost);
		if (ValidateTeamSelectionViewInstance() == false) return;
		
		UIScreenFactory.TeamSelectionViewInstance._DisplayPopupFriendlySessionTerminated(terminatedByHost);
	}
	
	[RPC]
	private void RPC_TeamSelection_SetFriendOpponentGamerTag(string name)
	{
		debug.Log.Network("RPC_TeamSelection_SetFriendOpponentGamerTag called with name = " + name);
		if (ValidateTeamSelectionViewInstance() == false) return;
		
		UIScreenFactory.TeamSelectionViewInstance._SetFriendOpponentGamerTag(name);
	}
	
	[RPC]
	private void RPC_TeamSelection_ReadyToSync_Remote()
	{
		debug.Log.Network("RPC_TeamSelection_ReadyToSync_Remote called");
		if (ValidateTeamSelectionViewInstance() == false) return;
		
		UIScreenFactory.TeamSelectionViewInstance._ReadyToSyncRemote();
	}
	
	[RPC]
	private void RPC_TeamSelection_ReadyToSync_Ack()
	{
		debug.Log.Network("RPC_TeamSelection_ReadyToSync_Ack called");
		if (ValidateTeamSelectionViewInstance() == false) return;
		
		UIScreenFactory.TeamSelectionViewInstance._ReadyToSyncAck();
	}
	
	[RPC]
	private void RPC_TeamSelection_UpdateGameOptions(int rosterSize, int numInnings, bool useMercyRule, bool isDayGame)
	{
		debug.Log.Network("RPC_TeamSelection_UpdateGameOptions called with rosterSize = " + rosterSize + ", numInnings = " + numInnings + ", useMercyRule = " + useMercyRule + ", isDayGame = " + isDayGame);
		if (ValidateTeamSelectionViewInstance() == false) return;
		
		UIScreenFactory.TeamSelectionViewInstance._UpdateFriendlyGameSettings(rosterSize, numInnings, useMercyRule, isDayGame);
	}
	
	[RPC]
	private void RPC_TeamSelection_UpdateOpponentPitchers(int team, string pitcherList)
	{
		// The team arrives as an int and is cast to eTeam for both the log and the view.
		debug.Log.Network("RPC_TeamSelection_UpdateOpponentPitchers called with team = " + (eTeam)team + ", pitcherList = " + pitcherList);
		if (ValidateTeamSelectionViewInstance() == false) return;
		
		UIScreenFactory.TeamSelectionViewInstance._UpdateOpponentPitchers((eTeam)team, pitcherList);
	}
	
	#endregion
	
	// This code corresponds to both : 60012 and 60001
	static public event Action onInviteAccepted = delegate {};
	
	static public event Action<bool> OnMainUserSignedInOnline = delegate {};
	
	static public event Action onMainUserChangeRequired = delegate {};
	
	static public event Action<PopupTransitionMap.ePopupTransition, Device> OnDisplayPopup = delegate {};
	
	static public event Action<eRosterUpdateReason, Action<bool>> OnAskPermissionRosterUpdate = delegate {};
	
	static public event Action<bool> RosterUpdateResponseCallback = delegate {}; // Response for OnAskPermissionRosterUpdate
	
	/// <summary>
	/// Raised from OnFailedToConnect with the converted error.
	/// </summary>
	static public event Action<ConnectionError> onFailedToConnect = delegate {};
	
	//60012
	public event Action<ConnectionError> onFailedToJoin = delegate {};

	//60001
	public event Action onServerInitialized = delegate {};
	public event Action onConnectedToServer = delegate {};
	public event Action onPlayerConnected = delegate {};
	public event Action onDisconnected = delegate {};
	public event Action onHostConnected = delegate {};
	public event Action onHostFailed = delegate {};
	
	
	[RPC]
	private void OnOffenseEventUpdate(int offenseEvent, int runnersOnBase, bool hasBatterSwung)
	{
		onOffenseEventUpdate(offenseEvent, runnersOnBase, hasBatterSwung);
	}
	
	[RPC]
	private void RPC_PauseComponent_OpenPlayerSubstitutionMenu(int device, bool isLocalSubstitution, bool pitcherSelection)
	{
		// Arguments reach the UI as an object array in this order: device, local flag, pitcher
		// flag.
		UIScreenViewMgr.Instance.DispatchEvent(UIEventID.eOpenPlayerSubstitution, new object[] { device, isLocalSubstitution, pitcherSelection });
	}
	
	[RPC]
	private void RPC_PauseComponent_OpenPauseMenu(int device, bool isLocalPause)
	{
		UIScreenViewMgr.Instance.DispatchEvent(UIEventID.eOpenPauseMenu, new object[] { device, isLocalPause });
	}
	
	[RPC]
	private void RPC_OnPauseAttempt(int device)
	{
		UIScreenViewMgr.Instance.DispatchEvent(UIEventID.ePauseAttempt, device);
	}

	[RPC]
	private void RPC_OnForcePause(int device)
	{
		UIScreenViewMgr.Instance.DispatchEvent(UIEventID.eForcePause, device);
	}
	
	[RPC]
	private void RPC_OnSubstitutionAttempt(int device)
	{
		UIScreenViewMgr.Instance.DispatchEvent(UIEventID.eSubstitutionAttempt, device);
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		// Only losing focus triggers a pause attempt; regaining focus does nothing here.
		if (!focusStatus)
		{
			PauseComponent.OnFocusPauseAttempt();
		}
	}
	
	[RPC]
	private void RPC_PauseMenuComponent_ClosePauseMenu()
	{
		onFriendClosePauseMenu();
	}
	
	[RPC]
	private void RPC_PauseMenuComponent_OpponentLeft()
	{
		onOpponentQuitGame();
	}
	
	[RPC]
	private void RPC_PauseMenuComponent_OpenPlayerSubstitution(bool pitcherSelection)
	{
		onFriendTransitFromPauseToPlayerSubstitution(pitcherSelection);
	}

	[RPC]
	private void RPC_IndependantMenu_UpdateRankedOpponentTimer(int seconds)
	{
		onRankedOpponentTimerUpdate(seconds);
	}

	[RPC]
	private void RPC_IndependantMenu_RankedOpponentTimerOver()
	{
		onRankedOpponentTimerOver();
	}
	
	[RPC]
	private void RPC_GameStatistic_SetGameOverType(int gameOverType, int forfeitType)
	{
		// Both ints are cast to BallGameModel enums and recorded against the Device.LocalUserCount
		// slot.
		ManagerSingleton<GlobalData>.Instance.LastGameStatistics.SetGameOverType((BallGameModel.eGameOverType)gameOverType, (BallGameModel.eForfeitType)forfeitType, Device.LocalUserCount);
	}

	[RPC]
	private void RPC_GameStatistic_SetWinningTeamSide(int winningTeam)
	{
		ManagerSingleton<GlobalData>.Instance.LastGameStatistics.SetWinningTeamSide((TeamSide)winningTeam, Device.LocalUserCount);
	}
}
