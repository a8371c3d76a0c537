/*
 * Owns the game's cameras, created from one container prefab, and switches the main camera between
 * modes and the first-base and third-base side cameras on and off. Init builds the camera list and
 * records each camera's index by its name. Once the ball game model reports setup complete,
 * Execute runs on each simulation camera tick: it alternates the side cameras and runs any delayed
 * mode change that ChangeMode queued. On a networked game only the host changes cameras; its mode
 * and side-camera flags are packed into one byte per state sync and applied on observers through
 * DeserializeNetworkView, which skips the host-only checks. The same network view carries HUD RPCs
 * from the host to observer clients, and a debug section moves the main camera onto fielders or
 * swaps in a free camera.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace Game
{
    /// <summary>
    /// Manage the Cameras
    /// </summary>
    public class CameraManager : ManagerSingleton<CameraManager>, System.IDisposable, IStateSyncedObject
    {
        public enum CameraInstance
        {
            Main, FirstBase, ThirdBase, Cutscene, HomeRunSequence, FreeCam
        }

        /// <summary>
        /// Returns the serialized constants asset, which supplies the default delays that
        /// ChangeMode uses.
        /// </summary>
        public CameraConstants CameraConstants
        {
            get { return _cameraConstants; }
        }

        /// <summary>
        /// Reads through to the main camera component, so it only works after Init has found a
        /// camera named "MainCamera".
        /// </summary>
        public CameraMode CurrentMode
        {
            get { return _mainCameraComponent.CurrentMode; }
        }
       
        public delegate void CameraModeChanged(CameraMode mode);
        /// <summary>
        /// Both events start with an empty delegate, so DoChangeMode and
        /// SetSideCameraActiveInternal can raise them without a null check.
        /// </summary>
        public event CameraModeChanged OnCameraModeChanged = delegate { };
            
        /// <summary>
        /// Raised with the enabled state of both side cameras, after either one actually changes.
        /// </summary>
        public delegate void SideCameraChange(bool firstBaseCameraActive, bool thirdBaseCameraActive); 
        public event SideCameraChange OnSideCameraChange = delegate { };  

        /// <summary>
        /// Filled once in Init, and the index fields below point into it. An index stays 0 if no
        /// camera with the expected name exists, so it then refers to the first camera found.
        /// </summary>
        private Camera[] _cameraList;
        private uint _mainCameraIndex;
        private uint _firstBaseCameraIndex;
        private uint _thirdBaseCameraIndex;
        private uint _cutsceneCameraIndex;
        private uint _freeCameraIndex;
        private MainCamera _mainCameraComponent;

        /// <summary>
        /// Set through SetSideCameraActiveInternal. Execute alternates the side cameras only while
        /// both flags are true.
        /// </summary>
        [SerializeField]
        private bool _firstBaseCameraEnable = false;
        [SerializeField]
        private bool _thirdBaseCameraEnable = false;        
        
        [SerializeField]
        private GameObject _cameraContainerPrefab;
        [SerializeField]
        private CameraConstants _cameraConstants;

        /// <summary>
        /// The pending delayed mode change built by ChangeMode. Execute advances it and drops it
        /// once it succeeds, and ChangeMode replaces or clears it.
        /// </summary>
        private GameFramework.Task task;

        /// <summary>
        /// When false, Execute leaves the side cameras as they are instead of alternating them.
        /// </summary>
        private bool PiPrenderToggle = true;
        /// <summary>
        /// Static, so the alternation phase is shared by all instances and survives the manager
        /// being recreated.
        /// </summary>
        private static bool kAlternateCameraToggle = false;

        /// <summary>
        /// Read from the game setup on each access; only SendServerToClientRPC uses it.
        /// </summary>
        private bool IsMultiplayer
        {
            get { return ManagerSingleton<GlobalData>.Instance.GameSetup.IsMultiplayer; }
        }

        /// <summary>
        /// Every camera is enabled first, then each named side, cutscene and free camera is
        /// disabled. That leaves the main camera, and any camera with another name, enabled.
        /// Subscribing to OnSetupCompleted here defers the per-tick and game-event hooks until
        /// setup is done.
        /// </summary>
        protected override void Init()
        {
            ManagerSingleton<BallGameModel>.Instance.OnSetupCompleted += OnSetupCompleted;
            // The children are found under the new instance, so the array order, and with it every
            // stored index, follows the prefab hierarchy.
            _cameraList = ((GameObject)Object.Instantiate(_cameraContainerPrefab)).GetComponentsInChildren<Camera>();
            for (uint i = 0; i < _cameraList.Length; i++)
            {
                _cameraList[i].enabled = true;
                if (_cameraList[i].name == "MainCamera")
                {
                    _mainCameraIndex = i;
                    _mainCameraComponent = _cameraList[i].GetComponent<MainCamera>();
                }
                else if (_cameraList[i].name == "FirstBaseCamera")
                {
                    _cameraList[i].enabled = false;
                    _firstBaseCameraIndex = i;
                }
                else if (_cameraList[i].name == "ThirdBaseCamera")
                {
                    _cameraList[i].enabled = false;
                    _thirdBaseCameraIndex = i;
                }
                else if (_cameraList[i].name == "CutsceneCamera")
                {
                    _cameraList[i].enabled = false;
                    _cutsceneCameraIndex = i;
                }
                else if (_cameraList[i].name == "FreeCam")
                {
                    _cameraList[i].enabled = false;
                    _freeCameraIndex = i;
                }
            }
        }

        /// <summary>
        /// Returns the internal array itself, so a caller that changes its elements changes the
        /// manager's list.
        /// </summary>
        public Camera[] GetAllCameras()
        {
            return _cameraList;
        }

        /// <summary>
        /// Undoes the subscriptions made by Init and OnSetupCompleted, and stops the main camera
        /// component.
        /// </summary>
        public void Dispose()
        {

            ManagerSingleton<BallGameModel>.Instance.OnFieldingModeEnabled -= this.OnFieldingModeEnabled;
            ManagerSingleton<BallGameModel>.Instance.OnOutroStarted -= this.OnOutroStarted;
            ManagerSingleton<BallGameModel>.Instance.OnSetupCompleted -= this.OnSetupCompleted;
            ManagerSingleton<SimulationManager>.Instance.OnCamera -= this.Execute;
            _mainCameraComponent.enabled = false;
        }

        /// <summary>
        /// Hooks Execute to the simulation's camera tick, so delayed mode changes and side-camera
        /// alternation run only after setup has completed.
        /// </summary>
        private void OnSetupCompleted()
        {
            ManagerSingleton<SimulationManager>.Instance.OnCamera += this.Execute;
            ManagerSingleton<BallGameModel>.Instance.OnFieldingModeEnabled += OnFieldingModeEnabled;
            ManagerSingleton<BallGameModel>.Instance.OnOutroStarted += OnOutroStarted;
        }

        //MonoBehaviour methods
        protected override void DoDestroy()
        {
            // Each unsubscription is guarded by IsValid for its singleton. The manager is also
            // removed from the state-sync network view it joined in Awake.
            if (ManagerSingleton<BallGameModel>.IsValid())
            {
                ManagerSingleton<BallGameModel>.Instance.OnFieldingModeEnabled -= this.OnFieldingModeEnabled;
                ManagerSingleton<BallGameModel>.Instance.OnOutroStarted -= this.OnOutroStarted;
                ManagerSingleton<BallGameModel>.Instance.OnSetupCompleted -= this.OnSetupCompleted;
            }
            if (ManagerSingleton<SimulationManager>.IsValid())
            {
                ManagerSingleton<SimulationManager>.Instance.OnCamera -= this.Execute;
            }
            if (ManagerSingleton<MultiplayerManager>.IsValid())
            {
                ManagerSingleton<MultiplayerManager>.Instance.StateSyncNetworkView.RemoveStateSyncedObject(this);
            }
            base.DoDestroy();
        }

        /// <summary>
        /// Flips whether Execute alternates the side cameras; while off, both keep their current
        /// enabled state.
        /// </summary>
        public void togglePiPAlernate()
        {
            PiPrenderToggle = !PiPrenderToggle;
        }

        //For Simulation Execution
        public void Execute(float deltaTime)
        {
            // With both side cameras on and alternation on, only one renders per tick. If the
            // shared flag is false, first base is disabled and third base enabled, and the next
            // tick swaps them.
            if (_firstBaseCameraEnable && _thirdBaseCameraEnable && PiPrenderToggle)
            {
                _cameraList[_firstBaseCameraIndex].enabled = kAlternateCameraToggle;
                _cameraList[_thirdBaseCameraIndex].enabled = !kAlternateCameraToggle;
                kAlternateCameraToggle = !kAlternateCameraToggle;
            }

            // A task that reports any status other than Succeeded is kept and executed again on
            // the next tick.
            if (task != null)
            {
                GameFramework.Task.Status status = task.Execute(deltaTime);
                if (status == GameFramework.Task.Status.Succeeded)
                    task = null;
            }

        }

        /// <summary>
        /// Maps an instance name to its stored index. HomeRunSequence has no case, so it keeps
        /// index 0 and returns the first camera in the list.
        /// </summary>
        public Camera GetCamera(CameraInstance camera)
        {
            uint index = 0;
            switch (camera)
            {
                case CameraInstance.Main:
                    index = _mainCameraIndex;
                    break;
                case CameraInstance.FirstBase:
                    index = _firstBaseCameraIndex;
                    break;
                case CameraInstance.ThirdBase:
                    index = _thirdBaseCameraIndex;
                    break;
                case CameraInstance.Cutscene:
                    index = _cutsceneCameraIndex;
                    break;
                case CameraInstance.FreeCam:
                    index = _freeCameraIndex;
                    break;
            }

            return _cameraList[index];
        }

        /// <summary>
        /// A forceDelay of -1 means use the configured delay for the Bat/Fielding direction.
        /// Transitions other than Bat to Fielding or Fielding to Bat always switch immediately, and
        /// asking for the current mode only drops any pending delayed change.
        /// </summary>
        public void ChangeMode(CameraMode mode, float forceDelay = -1f) {
            // Only host changes/modifies the camera.
            if (IsNetworkObserver && MultiplayerManager.IsConnected) {
                return;
            }
            float delay = 0f;
            CameraMode oldmode = _mainCameraComponent.CurrentMode;
            // The old mode is read from the main camera, which does not yet reflect a pending
            // change. For example, Bat to Fielding with forceDelay 0.5 queues a 0.5 second
            // TimerTask followed by DoChangeMode. Calling again with the same arguments before it
            // fires discards that task and restarts the 0.5 second wait.
            task = null;
			if (oldmode != mode)
			{
                if (oldmode == CameraMode.Bat && mode == CameraMode.Fielding) {
										// Any value other than exactly -1 overrides the configured
										// delay, including 0, which makes the switch immediate.
										if (forceDelay != -1f){
											delay = forceDelay;
										}
                    else{
                       delay = CameraConstants.BattingToFieldingDelay;
                    }
				}
                else if (oldmode == CameraMode.Fielding && mode == CameraMode.Bat) {
									if (forceDelay != -1f){
										delay = forceDelay;
									}
                    else {
                        delay = CameraConstants.FieldingToBattingDelay;
                    }
                }
    
				// A delay of 0 switches right away. Otherwise the sequence waits inside Execute,
				// so the change only lands while Execute is hooked to the simulation tick.
				if (delay == 0.0f) {
					DoChangeMode(mode);
				}
				else {
					task = new GameFramework.TaskSequence(
						new GameFramework.TimerTask(delay),
						new GameFramework.DelegateTask(() => DoChangeMode(mode)));
				}
			}
        }

        /// <summary>
        /// Connected observers ignore this public entry; they receive side-camera state through
        /// DeserializeNetworkView instead.
        /// </summary>
        public void SetSideCameraActive(eThrowLocation aBase, bool isActive) {
            // Only host changes/modifies the camera.
            if (IsNetworkObserver && MultiplayerManager.IsConnected) {
                return;
            }
            SetSideCameraActiveInternal(aBase, isActive);
        }

        /// <summary>
        /// Make sure that since a player can turn these off through the menu,
        /// observers don't have their cameras off.
        /// </summary>
         private void SetSideCameraActiveInternal(eThrowLocation aBase, bool isActive) {
            bool activeChanged = false;
            
            // Both cameras are read so the event can report the full pair, even when only one base
            // is being set.
            Camera firstBaseCamera = _cameraList[_firstBaseCameraIndex];
            Camera thirdBaseCamera = _cameraList[_thirdBaseCameraIndex];
            
            if (aBase == eThrowLocation.ke_FirstBase) {
              // The state and the event only change when the camera or its flag really differs, so
              // repeated calls do not raise OnSideCameraChange again. Any throw location other
              // than first or third base is ignored.
              if (firstBaseCamera.enabled != isActive || _firstBaseCameraEnable != isActive) {
                 GameFramework.debug.Log.Network("Setting firstBaseCamera.enabled = " + isActive);
                _firstBaseCameraEnable = isActive;
                firstBaseCamera.enabled = isActive;
                activeChanged = true;
              }
            }
            else if (aBase == eThrowLocation.ke_ThirdBase) {
              if (thirdBaseCamera.enabled != isActive || _thirdBaseCameraEnable != isActive) {
                 GameFramework.debug.Log.Network("Setting thirdBaseCamera.enabled = " + isActive);
                _thirdBaseCameraEnable = isActive;
                thirdBaseCamera.enabled = isActive;
                activeChanged = true;
              }
            }

            if (activeChanged) {
              OnSideCameraChange(firstBaseCamera.enabled, thirdBaseCamera.enabled);
            }
        }

        /// <summary>
        /// Reads the cameras' enabled flags, not the _firstBaseCameraEnable fields. While Execute
        /// is alternating, it therefore reports the side that is currently rendering. Any other
        /// throw location returns false.
        /// </summary>
        public bool IsSideCameraActive(eThrowLocation aBase) {
            bool active = false;
            if (aBase == eThrowLocation.ke_FirstBase) {
                active = _cameraList[_firstBaseCameraIndex].enabled;
            }
            else if (aBase == eThrowLocation.ke_ThirdBase) {
                active = _cameraList[_thirdBaseCameraIndex].enabled;
            }
            return active;
        }

        public void StopFollowing() {
            _mainCameraComponent.StopFollowing();
        }

        /// <summary>
        /// On any out end side cameras
        /// </summary>
        private void OnOutroStarted()
        {
            // Goes through the public entry, so on a connected observer these calls do nothing.
            SetSideCameraActive(eThrowLocation.ke_FirstBase, false);
            SetSideCameraActive(eThrowLocation.ke_ThirdBase, false);
        }

         /// <summary>
         /// Applies the mode with no host check and no delay, and raises OnCameraModeChanged on
         /// every call. It is used by the delayed task, by the immediate path of ChangeMode and by
         /// observers applying synced state.
         /// </summary>
         private void DoChangeMode(CameraMode mode) {
            GameFramework.debug.Log.Network("CameraManager.DoChangeMode(" + mode + ")");
            _mainCameraComponent.ChangeMode(mode);
            OnCameraModeChanged(mode);
        }

        /// <summary>
        /// The delay from the game event is passed through as forceDelay, so -1 selects the
        /// configured delay for the direction.
        /// </summary>
        private void OnFieldingModeEnabled(bool enabled, float delay)
        {
            // Only host changes/modifies the camera, and
            // For observers, disabling fielding means TIVO is on and change
            // shouldn't happen.
            if (IsNetworkObserver && MultiplayerManager.IsConnected) {
                return;
            }
            if (enabled)
            {
                ChangeMode(CameraMode.Fielding, delay);
            }
            else 
            {
                ChangeMode(CameraMode.Bat, delay);
            }
        }

        #region StateSynced Implementation
        #region Monobehaviour Routines
        /// <summary>
        /// Puts the network view in group 2, the group whose sending OnSetNetworkViewIDBarrier
        /// later turns on, and registers this manager for state sync.
        /// </summary>
        protected override void Awake() 
        {
            base.Awake();
            networkView.group = 2;
            ManagerSingleton<MultiplayerManager>.Instance.StateSyncNetworkView.AddStateSyncedObject(this);
        }
        #endregion

        // Since the StateSyncedObject isn't a component, check this manually.
        public bool IsNetworkObserver {
            // Read from the ball game model on each access. Every host-only check in this class
            // pairs it with MultiplayerManager.IsConnected.
            get { return ManagerSingleton<BallGameModel>.Instance.IsNetworkObserver; }
        }

        /// <summary>
        /// Assigning and clearing the view ID both go through the shared overload, each with its
        /// own barrier ID.
        /// </summary>
        public void SetNetworkViewID(NetworkViewID viewID) {
            SetNetworkViewID(viewID, MultiplayerManager.BarrierId.SetCameraViewID);
        }

        public void UnsetNetworkViewID() {
            SetNetworkViewID(NetworkViewID.unassigned, MultiplayerManager.BarrierId.UnsetCameraViewID);
        }

        /// <summary>
        /// On a connected game, sending on group 2 is enabled only after the barrier is reached.
        /// Offline, the callback runs at once with null data.
        /// </summary>
        private void SetNetworkViewID(NetworkViewID viewID, MultiplayerManager.BarrierId barrierId) {
            networkView.viewID = viewID;
            if (MultiplayerManager.IsConnected) 
            {
                // this is a game state change. Just advance to next barrier.
                MultiplayerManager.NewBarrier(
                    barrierId, OnSetNetworkViewIDBarrier);
            } 
            else
            {
                OnSetNetworkViewIDBarrier(null);
            }
        }

        /// <summary>
        /// Ignores its data and only turns on sending for group 2, the group set in Awake.
        /// </summary>
        private void OnSetNetworkViewIDBarrier(object data) {
            Network.SetSendingEnabled(2, true);
        }

        // These two constants mask the lowest bit of the settings after shifting
        private const byte OTHER_THIRD_BASE_MODE_ACTIVE = 0x01;
        private const byte OTHER_FIRST_BASE_MODE_ACTIVE = 0x01;

        /// <summary>
        /// Packs the state into one byte: mode, then first base, then third base, from high bits to
        /// low. For example, a mode whose value is 2, with first base on and third base off: 2
        /// shifts to 4, OR 1 gives 5, 5 shifts to 10, and OR 0 leaves 10, binary 1010.
        /// </summary>
        public void SerializeNetworkView(BinaryWriter writer) {
            byte settings = 0;
            settings |= (byte) CurrentMode;
            settings <<= 1;
            // The side-camera bits come from the cameras' enabled flags at the moment of writing,
            // so they follow Execute's alternation when both are on.
            settings |= (byte) (IsSideCameraActive(eThrowLocation.ke_FirstBase) ? 1 : 0);
            settings <<= 1;
            settings |= (byte) (IsSideCameraActive(eThrowLocation.ke_ThirdBase) ? 1 : 0);
            writer.Write(settings);
        }

        // Call the static version
        public void DeserializeNetworkView(BinaryReader reader, int number) {
            // Applies the incoming byte to this instance through the shared static reader.
            DeserializeNetworkView(this, reader);
        }

        public static void FlushStreamData(BinaryReader reader) {
            // Reads one camera record with a null target and discards it, which keeps the reader
            // aligned for the data that follows.
            DeserializeNetworkView(null, reader);
        }

        // A ball can be skipped, but the camera has to be a special case:
        // If a submode for camera is deemed to be important, split up
        // the stream data so it isn't sent as often, and it can be skipped...
        private static void DeserializeNetworkView(CameraManager cameraManager, BinaryReader reader) {
            // Unpacks in the reverse order of SerializeNetworkView: the lowest bit is third base,
            // the next is first base, then three bits of mode. Tracing the byte 10: 10 AND 1 is 0,
            // so third base is off. Shifted to 5, AND 1 is 1, so first base is on. Shifted to 2,
            // AND 7 gives mode value 2. Only mode values 0 to 7 survive this round trip.
            byte settings = reader.ReadByte();
            bool isThirdBaseCameraActive = ((settings & OTHER_THIRD_BASE_MODE_ACTIVE) != 0x00);
            settings >>= 1;
            bool isFirstBaseCameraActive = ((settings & OTHER_FIRST_BASE_MODE_ACTIVE) != 0x00);
            settings >>= 1;
            CameraMode mode = (CameraMode) (settings & 0x07);
            settings >>= 3;	// the camera mode takes three bits.
            
            // The whole byte has been consumed before this check, so a null target only skips
            // applying it.
            if (cameraManager != null) {
                // The mode is applied directly, without delay, and only when it differs, so an
                // unchanged mode raises no OnCameraModeChanged. The side cameras go through the
                // internal setter, which raises OnSideCameraChange only on a real change.
                if (cameraManager.CurrentMode != mode) {
                    cameraManager.DoChangeMode(mode);
                }
                cameraManager.SetSideCameraActiveInternal(eThrowLocation.ke_FirstBase, isFirstBaseCameraActive);
                cameraManager.SetSideCameraActiveInternal(eThrowLocation.ke_ThirdBase, isThirdBaseCameraActive);
            }
        }
        
        #region IStateSyncedObject
        /// <summary>
        /// Always requests state sync, as the only camera object, numbered 0, and reports 0 for the
        /// skip count.
        /// </summary>
        public bool StateSyncRequired {
            get { return true; }
        }
        
        public eStateSyncedObjectType StateSyncedObjectType {
            get { return eStateSyncedObjectType.Camera; }
        }
        
        public int StateSyncedObjectNumber {
            get { return 0; }
        }

        public int StateSyncSkipPerUpdate {
            get { return 0; }
        }
        #endregion
        #endregion

        #region RPCManager To Observer Clients.
        public void SendServerToClientRPC(string name, RPCMode mode, params object[] args) {
            // Sends only in a connected multiplayer session where this side is not an observer. In
            // every other case the call is dropped without error.
            if (MultiplayerManager.IsConnected && IsMultiplayer && !IsNetworkObserver) {
                ManagerSingleton<RPCManager>.Instance.SendRPC(networkView, 
                    eRPCType.Camera, 
                    name, 
                    mode, 
                    args);
            }
        }

        /// <summary>
        /// Each HUD RPC below does nothing when no HUD menu view exists. Otherwise it forwards its
        /// arguments, casting ints back to the enum or unsigned types the HUD expects.
        /// </summary>
        [RPC]
        private void RPC_HUDView_UpdateRunnerTrackers(int palyerDataId) {
            if (UIScreenFactory.HUDMenuViewInstance != null) {
                // Only the first runner whose player data Id matches is updated; with no match the
                // HUD is left unchanged.
                List<Runner> runners = ManagerSingleton<BallGameModel>.Instance.RunnerCollection.Runners;

                // Find the runner with the desired palyerDataId and stop.
                for (int i = 0; i < runners.Count; ++i) {
                     if (runners[i].PlayerData.Id == palyerDataId) {
                        UIScreenFactory.HUDMenuViewInstance.UpdateRunnerTrackers(runners[i]);
                        break;
                     }
                }
            }
        }

        [RPC]
        private void RPC_HUDView_SetScorePanelState(int state) {
            if (UIScreenFactory.HUDMenuViewInstance != null) {
                UIScreenFactory.HUDMenuViewInstance.SetScorePanelState((HUDVariables.eScorePanelState)state);
            }
        }

        [RPC]
        private void RPC_HUDView_ToggleFocusedHudElements(bool leftVisible, bool rightVisible) {
            if (UIScreenFactory.HUDMenuViewInstance != null) {
                UIScreenFactory.HUDMenuViewInstance.ToggleFocusedHudElements(leftVisible, rightVisible);
            }
        }

        [RPC]
        private void RPC_HUDView_SetBatterBallScore(int ballScore) {
            if (UIScreenFactory.HUDMenuViewInstance != null) {
                UIScreenFactory.HUDMenuViewInstance.SetBatterBallScore((uint)ballScore);
            }
        }

        [RPC]
        private void RPC_HUDView_SetBatterStrikeScore(int strikeScore) {
            if (UIScreenFactory.HUDMenuViewInstance != null) {
                UIScreenFactory.HUDMenuViewInstance.SetBatterStrikeScore((uint)strikeScore);
            }
        }

        [RPC]
        private void RPC_HUDView_SetTeamRunScore(int teamScore, bool isHomeTeam) {
            if (UIScreenFactory.HUDMenuViewInstance != null) {
                UIScreenFactory.HUDMenuViewInstance.SetTeamRunScore((uint)teamScore, isHomeTeam);
            }
        }

        [RPC]
        private void RPC_HUDView_SetUpdaterTeamRunScore(int teamScore, bool isHomeTeam, bool justHitHomeRun) {
            if (UIScreenFactory.HUDMenuViewInstance != null) {
                UIScreenFactory.HUDMenuViewInstance.SetUpdaterTeamRunScore((uint)teamScore, isHomeTeam, justHitHomeRun);
            }
        }

        [RPC]
        private void RPC_HUDView_SetUpdaterAllTeamRunScore() {
            if (UIScreenFactory.HUDMenuViewInstance != null) {
                UIScreenFactory.HUDMenuViewInstance.SetUpdaterAllTeamRunScore();
            }
        }

        [RPC]
        private void RPC_HUDView_SetScorePanelVisibility(bool isVisible) {
            if (UIScreenFactory.HUDMenuViewInstance != null) {
                UIScreenFactory.HUDMenuViewInstance.SetScorePanelVisibility(isVisible);
            }
        }

        [RPC]
        private void RPC_HUDView_SetInningCount(int teamScore, bool isHomeTeam) {
            if (UIScreenFactory.HUDMenuViewInstance != null) {
                UIScreenFactory.HUDMenuViewInstance.SetInningCount((uint)teamScore, isHomeTeam);
            }
        }

        [RPC]
        private void RPC_HUDView_SetPitchSpeed(string speed, int speedMessage) {
            if (UIScreenFactory.HUDMenuViewInstance != null) {
                UIScreenFactory.HUDMenuViewInstance.SetPitchSpeed(speed, (UILocalization.LocalizedMessage) speedMessage);
            }
        }

        [RPC]
        private void RPC_HUDView_SetOutCount(int count) {
            if (UIScreenFactory.HUDMenuViewInstance != null) {
                UIScreenFactory.HUDMenuViewInstance.SetOutCount(count);
            }
        }

        [RPC]
        private void RPC_HUDView_SetScoreUpdaterVisibility(bool isVisible, bool justHitHomeRun) {
            if (UIScreenFactory.HUDMenuViewInstance != null) {
                UIScreenFactory.HUDMenuViewInstance.SetScoreUpdaterVisibility(isVisible, justHitHomeRun);
            }
        }
        
        /// <summary>
        /// lineNum picks the GameEventLine that receives the message, the same line number that
        /// RPC_HUDView_SetGameEventVisibility takes.
        /// </summary>
        [RPC]
        private void RPC_HUDView_SetGameEventMessage(string prefix, int gameEventMessage, int lineNum) {
            if (UIScreenFactory.HUDMenuViewInstance != null) {
                UIScreenFactory.HUDMenuViewInstance.SetGameEventMessage(prefix, (UILocalization.LocalizedMessage)gameEventMessage, (GameEventLine) lineNum);
            }
        }
        
        [RPC]
        private void RPC_HUDView_SetGameEventVisibility(bool isVisible, int lineNum, bool withAnimation) {
            if (UIScreenFactory.HUDMenuViewInstance != null) {
                UIScreenFactory.HUDMenuViewInstance.SetGameEventVisibility(isVisible, (GameEventLine) lineNum, withAnimation);
            }   
        }

        [RPC]
        private void RPC_HUDView_SetOnlineGameEventMessage(int gameEventMessage, int teamSideTag) {
            if (UIScreenFactory.HUDMenuViewInstance != null) {
                UIScreenFactory.HUDMenuViewInstance.SetOnlineGameEventMessage((UILocalization.LocalizedMessage)gameEventMessage, (TeamSide)teamSideTag);
            }
        }

        [RPC]
        private void RPC_HUDView_SetOnlineGameEventVisibility(bool isVisible) {
            if (UIScreenFactory.HUDMenuViewInstance != null) {
                UIScreenFactory.HUDMenuViewInstance.SetOnlineGameEventVisibility(isVisible);
            }
        }

        [RPC]
        private void RPC_HUDView_ResetFocusedFielder() {
            if (UIScreenFactory.HUDMenuViewInstance != null) {
                UIScreenFactory.HUDMenuViewInstance.SetFocusedFielder(null);
            }
        }
        #endregion

        #region DebugCode

        /// <summary>
        /// Debug menu state: whether the fielder is viewed from behind, which defensive position is
        /// shown, and whether the free camera is active.
        /// </summary>
        [GameFramework.debug.DebugMenuInspect("No name", "No Category")]
        private bool _isShowingBack = true;

        [GameFramework.debug.DebugMenuInspect("No name", "No Category")]
        private eDefensePosition _currentPlayer = eDefensePosition.ke_None;

        [GameFramework.debug.DebugMenuInspect("No name", "No Category")]
        private bool _isFreeCam = false;


        /// <summary>
        /// Flips the FoulBallLinesRenderer on the main camera's object, looked up with GetComponent
        /// on each call.
        /// </summary>
        [GameFramework.debug.DebugMenuInvoke("Toggle foul lines")]
        private void Toggle()
        {
            FoulBallLinesRenderer renderComponent = _mainCameraComponent.gameObject.GetComponent<FoulBallLinesRenderer>();
            renderComponent.enabled = !renderComponent.enabled;
        }
        
        [GameFramework.debug.DebugMenuInvoke("Move camera On players")]
        private void SetCameraOnNextPlayer()
        {
            // Steps to the next defensive position by enum value. PlaceCameraOnPlayer resets to
            // ke_None once the value leaves the range 0 to 8.
            _currentPlayer++;
            PlaceCameraOnPlayer();
        }

        /// <summary>
        /// For positions 0 to 8, places the main camera directly through its transform. Any other
        /// value resets to ke_None and returns to Bat mode with a forced delay of 0, which switches
        /// at once unless the mode is already Bat.
        /// </summary>
        private void PlaceCameraOnPlayer(){
            Camera cam = ManagerSingleton<CameraManager>.Instance.GetCamera(CameraManager.CameraInstance.Main);
            
            if ((int)_currentPlayer < 9 && (int)_currentPlayer > -1) {
                
                Vector3 playerPosition = ManagerSingleton<BallGameModel>.Instance.GetFielder(_currentPlayer).GetPosition();
                Vector3 playerForward = ManagerSingleton<BallGameModel>.Instance.GetFielder(_currentPlayer).GetTransform().forward;
                Vector3 playerRotation = ManagerSingleton<BallGameModel>.Instance.GetFielder(_currentPlayer).GetRotation().eulerAngles;

                // Back view: 4 units behind the fielder along its forward direction in the
                // horizontal plane, 4 units up, pitched 35 degrees down. For a fielder at the
                // origin facing +z, the camera sits at (0, 4, -4).
                if (_isShowingBack) {
                    cam.GetComponent<MainCamera>().transform.position = new Vector3(playerPosition.x - (4.0f * playerForward.x), 
                                                                                playerPosition.y + 4.0f, 
                                                                                playerPosition.z - (4.0f * playerForward.z));
                    cam.GetComponent<MainCamera>().transform.rotation = Quaternion.Euler(playerRotation.x + 35.0f, playerRotation.y, playerRotation.z);
                }
                else {
                    // Front view: 2 units ahead and turned 180 degrees to face the fielder,
                    // pitched 5 degrees down. Position 0 uses a height of 2; every other position
                    // uses 1.5.
                    if((int)_currentPlayer == 0){
                        cam.GetComponent<MainCamera>().transform.position = new Vector3(playerPosition.x + (2.0f * playerForward.x), 
                                                                                    playerPosition.y + 2.0f, 
                                                                                    playerPosition.z + (2.0f * playerForward.z));
                    }else{
                        cam.GetComponent<MainCamera>().transform.position = new Vector3(playerPosition.x + (2.0f * playerForward.x), 
                                                                                    playerPosition.y + 1.5f, 
                                                                                    playerPosition.z + (2.0f * playerForward.z));
                    }
                    cam.GetComponent<MainCamera>().transform.rotation = Quaternion.Euler(playerRotation.x + 5.0f, playerRotation.y + 180.0f, playerRotation.z);
                }
            }
            else {
                _currentPlayer = eDefensePosition.ke_None;
                ManagerSingleton<CameraManager>.Instance.ChangeMode(CameraMode.Bat, 0.0f);
            }
        }

        [GameFramework.debug.DebugMenuInvoke("Switch view side of players")]
        private void switchPlayerSide() {
            // Switches between back and front view and reapplies it to the current position.
            _isShowingBack = !_isShowingBack;
            PlaceCameraOnPlayer();
        }

        [GameFramework.debug.DebugMenuInvoke("FreeCam Mode")]
        private void FreeCamera() {
            SwitchFreeCam();
        }

        [GameFramework.debug.DebugMenuInvoke("Pause/Resume")]
        private void PauseGameForCamera() {
            // Toggles the simulation pause through SetPauseMenu, based on the current IsPaused
            // value.
            ManagerSingleton<SimulationManager>.Instance.SetPauseMenu(!ManagerSingleton<SimulationManager>.Instance.IsPaused);
        }

        /// <summary>
        /// With the flag false, the main camera is disabled and both the free camera and its
        /// FreeCamera script are enabled; the next call reverses this. The flag flips only after
        /// the assignments, so they use its old value.
        /// </summary>
        private void SwitchFreeCam() {
            Camera mainCamera = _cameraList[_mainCameraIndex];
            Camera freecameraComponent = _cameraList[_freeCameraIndex];
            FreeCamera freeCameraScriptComponent = freecameraComponent.GetComponent<FreeCamera>();

            mainCamera.enabled = _isFreeCam;
            freecameraComponent.enabled = freeCameraScriptComponent.enabled = !_isFreeCam;
            _isFreeCam = !_isFreeCam;
        }
        #endregion
    }
}
