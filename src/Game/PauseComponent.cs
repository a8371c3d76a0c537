using GameFramework;
using GFAsyncLib;
using GFContextLib;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// In-game pause: a local Start press, a pause or substitution attempt sent by the other
    /// player, or a constraint on the application (focus lost, resources taken) opens the pause
    /// menu flow. A constrained pause asked for while pausing is not allowed is remembered and
    /// replayed when the next play starts.
    /// </summary>
    public class PauseComponent : GFContextComponent
    {
        /// <summary>
        /// Set when a constrained pause came while pausing was not allowed.
        /// </summary>
        public static bool WasConstrainedWhenUnpauseable { get; set; }

        private static PauseComponent _activeComponent;
        private static bool _pauseStateEffectOn;

        private UIScreenView _listenedView;

        /// <summary>
        /// Set when this component opened the pause menu flow; the game resumes once that flow has
        /// been entered and has ended again.
        /// </summary>
        private bool _pauseFlowRequested;
        private bool _pauseFlowEntered;

        public PauseComponent()
            : base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenEntered)
        {
        }

        /// <summary>
        /// Pauses for a constraint on the application, or remembers it when pausing is not allowed.
        /// </summary>
        public static void OnConstrainedPause()
        {
            if (_activeComponent == null)
            {
                return;
            }

            if (!ManagerSingleton<BallGameModel>.Instance.IsPauseButtonPressAllowed)
            {
                WasConstrainedWhenUnpauseable = true;
                return;
            }

            Device device = ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device;
            _activeComponent.PauseFromLocalUser(device);
        }

        /// <summary>
        /// The application lost its focus.
        /// </summary>
        public static void OnFocusPauseAttempt()
        {
            OnConstrainedPause();
        }

        /// <summary>
        /// Turns the look of the paused game on or off: the game camera is blurred while a pause
        /// screen is over it.
        /// </summary>
        public static void togglePauseStateEffect()
        {
            _pauseStateEffectOn = !_pauseStateEffectOn;

            Camera camera = Camera.main;
            if (camera != null)
            {
                DepthOfField34 blur = camera.GetComponent<DepthOfField34>();
                if (blur != null)
                {
                    blur.enabled = _pauseStateEffectOn;
                }
            }
        }

        protected override GFAsyncTask Enter(uint aActionTask)
        {
            _activeComponent = this;
            _pauseFlowRequested = false;
            _pauseFlowEntered = false;
            WasConstrainedWhenUnpauseable = false;
            return base.Enter(aActionTask);
        }

        protected override GFAsyncTask Leave(uint aActionTask)
        {
            if (_listenedView != null)
            {
                _listenedView.OnUIScreenViewEvent -= OnUICallback;
                _listenedView = null;
            }
            if (_activeComponent == this)
            {
                _activeComponent = null;
            }
            WasConstrainedWhenUnpauseable = false;
            return base.Leave(aActionTask);
        }

        protected override void Run(float aDeltaTime)
        {
            base.Run(aDeltaTime);

            // The HUD screen is made by the menu component; its events are followed once it exists.
            if (_listenedView == null && UIScreenFactory.HUDMenuViewInstance != null)
            {
                _listenedView = UIScreenFactory.HUDMenuViewInstance;
                _listenedView.OnUIScreenViewEvent += OnUICallback;
            }

            // A pause flow opened elsewhere (idle detection) also resumes the game when it ends.
            if (!_pauseFlowRequested && IsPauseMenuFlowOpen)
            {
                _pauseFlowRequested = true;
            }

            if (_pauseFlowRequested)
            {
                if (IsPauseMenuFlowOpen)
                {
                    _pauseFlowEntered = true;
                }
                else if (_pauseFlowEntered)
                {
                    _pauseFlowRequested = false;
                    _pauseFlowEntered = false;
                    ManagerSingleton<SimulationManager>.Instance.SetPause(false);
                }
                return;
            }

            GameSetup gameSetup = ManagerSingleton<GlobalData>.Instance.GameSetup;
            for (int side = 0; side < 2; ++side)
            {
                Device device = gameSetup.GetUser((TeamSide)side).Device;
                if (device.IsLocalUser() && UIFocusController.GetButtonDown(UIFocusController.GenericInputs.Start, device))
                {
                    OnPauseAttempt(device);
                    break;
                }
            }
        }

        private void OnUICallback(UIEventID eventId, object obj)
        {
            switch (eventId)
            {
                case UIEventID.ePauseAttempt:
                    OnPauseAttempt(ToDevice(obj));
                    break;

                case UIEventID.eForcePause:
                    OpenPauseMenu(ToDevice(obj), true);
                    break;

                case UIEventID.eOpenPauseMenu:
                {
                    object[] data = (object[])obj;
                    OpenPauseMenu(ToDevice(data[0]), (bool)data[1]);
                    break;
                }

                case UIEventID.eSubstitutionAttempt:
                    OnSubstitutionAttempt(ToDevice(obj));
                    break;

                case UIEventID.eOpenPlayerSubstitution:
                {
                    object[] data = (object[])obj;
                    OpenPlayerSubstitution(ToDevice(data[0]), (bool)data[2]);
                    break;
                }
            }
        }

        /// <summary>
        /// Devices come boxed as Device from this machine and as int from the network.
        /// </summary>
        private static Device ToDevice(object obj)
        {
            return obj is int ? (Device)(int)obj : (Device)obj;
        }

        private bool IsPauseMenuFlowOpen
        {
            get { return ContextSystem.GetContextMgr<PauseMenuFlowContextMgr>().CurrentContextUid != 0; }
        }

        private void OnPauseAttempt(Device device)
        {
            if (ManagerSingleton<BallGameModel>.Instance.IsPauseButtonPressAllowed && !IsPauseMenuFlowOpen)
            {
                PauseFromLocalUser(device);
            }
        }

        /// <summary>
        /// Opens the pause menu as its pauser, and on the other player's side as the waiting player.
        /// </summary>
        private void PauseFromLocalUser(Device device)
        {
            if (_pauseFlowRequested || IsPauseMenuFlowOpen)
            {
                return;
            }

            if (MultiplayerManager.IsConnected)
            {
                ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_PauseComponent_OpenPauseMenu", RPCMode.Others, (int)device, false);
            }
            OpenPauseMenu(device, true);
        }

        private void OpenPauseMenu(Device device, bool isPauser)
        {
            if (_pauseFlowRequested || IsPauseMenuFlowOpen)
            {
                return;
            }

            ManagerSingleton<SimulationManager>.Instance.SetPause(true);
            _pauseFlowRequested = true;
            ManagerSingleton<BallGameModel>.Instance.IsPauseButtonPressAllowed = false;
            PauseMenuView.IsPauser = isPauser;
            ContextSystem.GetContextMgr<PauseMenuFlowContextMgr>().RequestContextTransition((uint)PauseMenuFlowContextMgr.ContextUid.ePauseMenuContext, 0, device);
        }

        private void OnSubstitutionAttempt(Device device)
        {
            BallGameModel model = ManagerSingleton<BallGameModel>.Instance;
            if (!model.IsSubstitutionButtonPressAllowed || !model.IsValidSubstitutionTiming || IsPauseMenuFlowOpen)
            {
                return;
            }

            bool pitcherSelection = device == ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserDefense().Device;
            if (MultiplayerManager.IsConnected)
            {
                ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_PauseComponent_OpenPlayerSubstitutionMenu", RPCMode.Others, (int)device, false, pitcherSelection);
            }
            OpenPlayerSubstitution(device, pitcherSelection);
        }

        private void OpenPlayerSubstitution(Device device, bool pitcherSelection)
        {
            if (_pauseFlowRequested || IsPauseMenuFlowOpen)
            {
                return;
            }

            ManagerSingleton<SimulationManager>.Instance.SetPause(true);
            _pauseFlowRequested = true;
            PauseMenuFlowContextMgr.ContextUid target = pitcherSelection
                ? PauseMenuFlowContextMgr.ContextUid.ePitcherSelectContext
                : PauseMenuFlowContextMgr.ContextUid.eBatterSelectContext;
            ContextSystem.GetContextMgr<PauseMenuFlowContextMgr>().RequestContextTransition((uint)target, 0, new object[] { device, null });
        }
    }
}
