using GameFramework;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The start screen over the stadium: once the stadium's intro (or its open doors) has played,
    /// the "press start" prompt can be shown; a select or start press on it continues with the
    /// pressing device.
    /// </summary>
    public class StartMenuView : UIScreenView
    {
        protected StartMenuVariables _menuVariables;

        private bool _isStartButtonActive;

        public StartMenuView(UIScreenID uiScreenId, Object prefab, GameObject destObj)
            : base(uiScreenId, prefab, destObj)
        {
        }

        /// <summary>
        /// True once the stadium has finished its intro or opened its doors.
        /// </summary>
        public bool IsAnimationComplete { get; private set; }

        /// <summary>
        /// Set when a saved game is being continued from this screen.
        /// </summary>
        public bool ContinuingGame { get; set; }

        public override void Show()
        {
            base.Show();
            IsAnimationComplete = false;
            ContinuingGame = false;
            SetStartButtonActive(false);
            SetFullScreenCurtain(true);

            ManagerSingleton<FrontEndSceneManager>.Instance.On3dSceneAnimationFinished += On3dSceneAnimationFinished;
            AddInputSelectListener(OnSelectInput);
            AddInputGenericListener(OnGenericInput);
            UIScreenViewMgr.Instance.FocusController.Activate();
            OnEntered();
        }

        public override void Hide()
        {
            ManagerSingleton<FrontEndSceneManager>.Instance.On3dSceneAnimationFinished -= On3dSceneAnimationFinished;
            RemoveInputSelectListener();
            RemoveInputGenericListener();
            UIScreenViewMgr.Instance.FocusController.Deactivate();
            base.Hide();
            OnLeft();
        }

        public void SetStartButtonActive(bool isActive)
        {
            _isStartButtonActive = isActive;
            _menuVariables.StartButton.SetActive(isActive);
        }

        public void SetFullScreenCurtain(bool isVisible)
        {
            _menuVariables.FullScreenCurtain.SetActive(isVisible);
        }

        protected override void ResolveAssets()
        {
            _menuVariables = uiObject.GetComponent<StartMenuVariables>();
        }

        public override void Destroy()
        {
            _menuVariables = null;
            base.Destroy();
        }

        /// <summary>
        /// Back on the start screen means nothing.
        /// </summary>
        protected override void OnSpeechBackEvent()
        {
        }

        private void On3dSceneAnimationFinished(FrontEndSceneManager.eAnimationList clip)
        {
            switch (clip)
            {
                case FrontEndSceneManager.eAnimationList.Intro:
                    IsAnimationComplete = true;
                    DispatchEvent(UIEventID.eStadiumIntroFinished, this);
                    break;
                case FrontEndSceneManager.eAnimationList.DoorsOpen:
                    IsAnimationComplete = true;
                    break;
                case FrontEndSceneManager.eAnimationList.CameraBack:
                    DispatchEvent(UIEventID.eStartMenuCameraBackAnimComplete, this);
                    break;
            }
        }

        private void OnSelectInput(bool isDown, Device device)
        {
            if (isDown)
            {
                OnStartPressed(device);
            }
        }

        private void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, Device device)
        {
            if (isDown && input == UIFocusController.GenericInputs.Start)
            {
                OnStartPressed(device);
            }
        }

        private void OnStartPressed(Device device)
        {
            if (_isStartButtonActive)
            {
                OnContinueSelected(device);
            }
        }
    }
}
