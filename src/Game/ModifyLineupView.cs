/*
 * Runs the lineup screen's lifecycle around a ModifyLineupVariables component resolved from the
 * screen object. Show subscribes to its animation events and, for a connected ranked host, starts
 * the countdown. Focus and input listeners are turned on only when the Intro clip finishes. Hide
 * completes only in the Outro finish handler, which unsubscribes, calls the base Hide and then
 * OnLeft. The screen advances either from a Start press when both sides are ready or through the
 * barrier that SetSideReadyForOnlineOpponent registers; both paths set _goingIntoGame so that Hide
 * closes the screen wipe before the outro.
 */
using GameFramework;
using GameFramework.debug;
using System;

namespace Game
{
    public class ModifyLineupView : UIScreenView
    {
        private ModifyLineupVariables _menuVariables;
        /// <summary>
        /// Set when leaving toward the game, which makes Hide wait for the screen wipe before
        /// clearing prompts and playing the outro. Show resets it.
        /// </summary>
        private bool _goingIntoGame = false;

        public ModifyLineupView(UIScreenID uiScreenId, UnityEngine.Object prefab, UnityEngine.GameObject destObj) : base(uiScreenId, prefab, destObj)
        {
        }

        protected override void Init()
        {
            base.Init();
        }

        public override void Show()
        {
            base.Show();
            SetCommonBackgroundVisibility(true);

            OnEntered();

            _goingIntoGame = false;
            // Each Show adds one subscription and the Outro handler removes it, so Show and a
            // completed Hide must alternate to avoid handling each clip twice.
            _menuVariables.OnAnimationFinished += OnAnimationFinished;

            // Only the host of a connected ranked game runs the countdown; other peers display the
            // values passed to SetRankedTimerValue.
            if (MultiplayerManager.IsConnected && MultiplayerManager.IsRankedGame && MultiplayerManager.IsHost)
            {
                _menuVariables.OnTimerElapsed += OnRankedTimerElapsed;
                StartRankedTimer();
            }
        }

        public override void Hide()
        {
            RemoveInputBackListener();
            RemoveInputSelectListener();

            UIScreenViewMgr.Instance.FocusController.Deactivate();

            if (_goingIntoGame)
            {
                // The wipe callback runs the same steps as the else branch, but only after the
                // wipe has closed, which starts with no delay.
                ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(0f, BladeScreenWipe.eWipeState.Closed, delegate
                {
                    ManagerSingleton<PromptsManager>.Instance.Clear();
                    
                    PlayAnimation(_menuVariables.AnimationController, (int)ModifyLineupVariables.eAnimationList.Outro);
                });
            }
            else
            {
                ManagerSingleton<PromptsManager>.Instance.Clear();
                
                PlayAnimation(_menuVariables.AnimationController, (int)ModifyLineupVariables.eAnimationList.Outro);
            }
        }

        protected override void ResolveAssets()
        {
            // Every other method here uses this component, so it must be resolved before any of
            // them runs.
            _menuVariables = uiObject.GetComponent<ModifyLineupVariables>();
        }

        void OnBackInput(bool isDown, Device device)
        {
            // Back leaves the screen only when the device's side consumes the press;
            // OnBackSelected is then called with a null argument.
            if (isDown && _menuVariables.OnBackInput (device)) {
                OnBackSelected (null, true);
            }
        }

        void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, Device device)
        {
            if (isDown)
            {
                // The side sees the input before the readiness check below, so anything it changes
                // on this press is already counted.
                _menuVariables.OnGenericInput(input, device);

                if (input == UIFocusController.GenericInputs.Start)
                {
                    if (_menuVariables.ReadyToAdvance)
                    {
                        _goingIntoGame = true;
                        OnContinueSelected(null);
                    }
                }
            }
        }

        public override void Destroy()
        {
            // Reset runs before the component is destroyed and the field is nulled. Any later call
            // into this view would then throw on the null field.
            base.Reset();

            _menuVariables.Destroy();
            _menuVariables = null;
            
            base.Destroy();
        }

        public void SaveLineupsForGame()
        {
            _menuVariables.SaveLineupsForGame();
        }

        private void OnAnimationFinished(ModifyLineupVariables.eAnimationList clip)
        {
            switch (clip)
            {
                case ModifyLineupVariables.eAnimationList.Outro:
                {
                    _menuVariables.OnAnimationFinished -= OnAnimationFinished;
                    
                    // Called only after the outro has finished, so the screen stays up while the
                    // clip plays.
                    base.Hide();
                    
                    OnLeft();
                    
                    break;
                }
                case ModifyLineupVariables.eAnimationList.Intro:
                {
                    // Focus and input listeners are added only here, so no input is handled while
                    // the intro is playing.
                    UIScreenViewMgr.Instance.FocusController.Activate();
                    
                    AddInputBackListener(OnBackInput);
                    AddInputGenericListener(OnGenericInput);
                    
                    _menuVariables.LeftVariables.EnableScrollLists();
                    _menuVariables.RightVariables.EnableScrollLists();

                    // If we are playing versus ai, set the ai as ready for lineups
                    if (_menuVariables.RightVariables.SideDevice == Device.Ai)
                    {
                        _menuVariables.RightVariables.SetSideReady();
                    }
                    
                    break;
                }
            }
        }

        public void StartRankedTimer()
        {
            _menuVariables.StartRankedTimer();
        }

        public void StopRankedTimer()
        {
            _menuVariables.StopRankedTimer();
        }

        public void SetRankedTimerValue(int secondsRemaining)
        {
            // Also makes the timer visible, because the visibility setup inside StartRankedTimer
            // runs only where that method was called.
            _menuVariables.SetRankedTimerVisibility(true);
            _menuVariables.SetRankedTimerValue(secondsRemaining);
        }

        public void OnRankedTimerElapsed()
        {
            // Only closes popups. ModifyLineupVariables forces the left side ready right after
            // raising this event.
            DispatchEvent(UIEventID.eClosePopups, this);
        }

        public void OnRankedTimerFinished()
        {
            Log.Network("OnRankedTimerFinished");

            DispatchEvent(UIEventID.eClosePopups, this);

            // Forces the local left side ready, the same step a countdown performs itself when it
            // reaches zero.
            _menuVariables.ForceSideReady();    
        }

        public void DisplayPopupSessionTerminated(bool terminatedByHost)
        {
            // The popup is dispatched whether or not a connection exists. When connected, the
            // disconnection status is set before teardown starts.
            DispatchEvent(UIEventID.eOnlineWarningPopup, this);

            if(MultiplayerManager.IsConnected)
            {
                ManagerSingleton<GlobalData>.Instance.DisconnectionStatus = GlobalData.eDisconnectionStatus.RequestedByHost;
                ManagerSingleton<MultiplayerManager>.Instance.StartDestroyConnection();
            }
        }

        public void AdvanceAfterBarrier(System.Object obj)
        {
            // The barrier object is not read; this takes the same path as a Start press when both
            // sides are ready.
            _goingIntoGame = true;
            OnContinueSelected(null);
        }

        #region Online Opponent Logic

        public void ScrollBenchForOnlineOpponent(int direction)
        {
            _menuVariables.ScrollBenchForOnlineOpponent(direction);
        }

        public void FocusItemForOnlineOpponent(int highlightedIndex)
        {
            _menuVariables.FocusItemForOnlineOpponent(highlightedIndex);
        }

        public void SelectItemForOnlineOpponent()
        {
            _menuVariables.SelectItemForOnlineOpponent();
        }

        public void FieldingSwapForOnlineOpponent()
        {
            _menuVariables.FieldingSwapForOnlineOpponent();
        }

        public void HandleBackPressForOnlineOpponent()
        {
            _menuVariables.HandleBackPressForOnlineOpponent();
        }

        public void SetSideReadyForOnlineOpponent()
        {
            _menuVariables.SetSideReadyForOnlineOpponent();

            // The right side is marked ready before the barrier is registered, with
            // AdvanceAfterBarrier as its callback and no extra data.
            MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.ModifyLineupReadyToAdvance, AdvanceAfterBarrier, null);
        }

        #endregion
    }
}
