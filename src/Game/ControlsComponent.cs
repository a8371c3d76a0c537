/*
 * Runs the controls screen. On Enter it subscribes to the controls view and starts the view for
 * the Device stored in Context.UserData. The Back event starts a back transition. When the screen
 * was not opened from the main menu, Enter and Leave each toggle the pause effect once, so leaving
 * undoes what entering did. ControlsDebugMenu is a debug page with actions that change
 * GlobalData.Platform.
 */
using UnityEngine;

using GameFramework;
using GFAsyncLib;


using GameFramework.debug;
using GameFramework.debug.control;

namespace Game
{
    public class  ControlsComponent : MultiplayerManagerCallbackListenerComponent
    {
        /// <summary>
        /// Holds a ControlsDebugMenu whose redraw callback does nothing.
        /// </summary>
        private DebuggableComponent _debugMenu = new ControlsDebugMenu(() => { });

        bool _fromMainMenu = false;

        public ControlsComponent(bool fromMainMenus) :
            base(new GFContextLib.GFContextComponent.ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextLib.GFContextRunScope.eRunWhenEntered)
        {
            _fromMainMenu = fromMainMenus;
        }

        protected override GFAsyncTask Enter(uint aActionTask)
        {
            UIScreenFactory.ControlsViewInstance.OnUIScreenViewEvent += OnUICallback;
            // Enter and Leave test the same flag, so the toggle calls always come in pairs.
            if (!_fromMainMenu)
            {
                PauseComponent.togglePauseStateEffect();
            }
            base.Enter(aActionTask);
            // Context.UserData must hold a Device, because it is cast directly. This runs after
            // the base Enter.
            UIScreenFactory.ControlsViewInstance.InitScreen((Device)Context.UserData);
            return AsyncTaskMgr.DoneInstance;
        }

        protected override GFAsyncTask Leave(uint aActionTask)
        {
            UIScreenFactory.ControlsViewInstance.OnUIScreenViewEvent -= OnUICallback;
            if (!_fromMainMenu)
            {
                PauseComponent.togglePauseStateEffect();
            }

            base.Leave(aActionTask);
            return AsyncTaskMgr.DoneInstance;
        }

        void OnUICallback(UIEventID eventId, object obj)
        {
            switch (eventId)
            {
                case UIEventID.eNavBack:
                {
                    // obj is expected to be the view that raised the event. Its PrimaryDevice is
                    // passed to the back transition.
                    UIScreenView uiScreenView = obj as UIScreenView;
                    Device device = uiScreenView.PrimaryDevice;
                    // Unsubscribes before requesting the transition so that further Back events
                    // are not handled again. Leave also unsubscribes.
                    UIScreenFactory.ControlsViewInstance.OnUIScreenViewEvent -= OnUICallback;
                    ContextMgr.RequestContextBackTransition(0, 0, device);
                    break;
                }
                default:
                    break;
            }
        }

        protected override Device GetDevice()
        {
            return UIScreenFactory.ControlsViewInstance.PrimaryDevice;
        }
    }

    /// <summary>
    /// Each DebugMenuInvoke entry overwrites GlobalData.Platform. The PC entry sets WindowsEditor.
    /// </summary>
    public class ControlsDebugMenu : DebuggableComponent
    {
        private System.Action _redrawView;

        public ControlsDebugMenu(System.Action redrawView)
        {
            _redrawView = redrawView;
        }

        [DebugMenuInvoke("Set Platform PS4")]
        private void SetPlatformPS4()
        {
            GlobalData.Platform = RuntimePlatform.PS4;
        }

        [DebugMenuInvoke("Set Platform XBox One")]
        private void SetPlatformXBoxOne()
        {
            GlobalData.Platform = RuntimePlatform.XboxOne;
        }

        [DebugMenuInvoke("Set Platform PC")]
        private void SetPlatformPC()
        {
            GlobalData.Platform = RuntimePlatform.WindowsEditor;
        }

        protected override string GetDebugPageName()
        {
            return "Controls";
        }
    }
}
