/*
 * Presents the choose-pitcher screen on top of ChoosePitcherVariables, which it finds on the UI
 * object in ResolveAssets. Display does the real showing, because Show is empty. In a connected
 * ranked game only the host starts the countdown. Input listeners are attached only when the Intro
 * animation finishes, and the Outro finishing performs the actual hide. After each generic input,
 * opponent selection or timer expiry the view checks whether both sides are ready, and if so
 * continues. The remaining members forward online opponent actions and roster sync to the
 * variables, then dispatch UI events once both rosters are synced or initialized.
 */
using UnityEngine;
using System;
using GameFramework;



namespace Game
{
    public class ChoosePitcherView : UIScreenView
    {
		/////////////////////////
		// Public Functions /////
		/////////////////////////

        public ChoosePitcherView(UIScreenID uiScreenId, UnityEngine.Object prefab, GameObject destObj) 
            : base(uiScreenId, prefab, destObj)
        {
        }

		public bool GoingIntoGame
		{
			get { return _goingIntoGame; }
			set { _goingIntoGame = value; }
		}

		protected override void Init()
		{
			base.Init();
		}

	    /// <summary>
	    /// Left empty so the base show happens only through Display.
	    /// </summary>
	    public override void Show()
	    {
	    }

		public void Display()
		{
			base.Show();
			SetCommonBackgroundVisibility(true);
			OnEntered();
			_goingIntoGame = false;

			// Only the host runs the countdown; other players only show values passed to
			// SetRankedTimerValue.
			if(MultiplayerManager.IsConnected && MultiplayerManager.IsRankedGame && MultiplayerManager.IsHost)
			{
				_menuVariables.OnTimerElapsed += OnRankedTimerElapsed;
				StartRankedTimer();
			}
			// This subscription is removed when the Outro finishes, so each Display adds exactly
			// one handler.
			_menuVariables.OnAnimationFinished += OnAnimationFinished;
		}

	    public override void Hide()
	    {
			RemoveInputBackListener();
			RemoveInputSelectListener();
			RemoveInputGenericListener();
			UIScreenViewMgr.Instance.FocusController.Deactivate();

			// When entering the game, the Outro waits until the screen wipe has closed. The base
			// hide and OnLeft run later, in the Outro handler.
			if (_goingIntoGame)
			{
				ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(0f, BladeScreenWipe.eWipeState.Closed, ()=>
				{
					PlayAnimation(_menuVariables.AnimationController, (int)ChoosePitcherVariables.eAnimationList.Outro);        // Outro
				});
			}
			else
			{
            	PlayAnimation(_menuVariables.AnimationController, (int)ChoosePitcherVariables.eAnimationList.Outro);        // Outro
			}
	    }

		protected override void ResolveAssets()
		{
			_menuVariables = uiObject.GetComponent<ChoosePitcherVariables>();
		}
		
		private void OnBackInput(bool isDown, Device device)
		{
			// Acts only on key-down, and only when the pressing device's side accepts the back
			// press.
			if (isDown && _menuVariables.OnBackInput(device))
			{
				OnBackSelected(null, true);
			}
		}

		public void OnDialogCancelled()
		{
			_menuVariables.OnDialogCancelled();
		}

		private void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, Device device)
		{
			if (isDown)
			{
				_menuVariables.OnGenericInput(input, device);
				// Readiness is checked after every press, so the press that readies the second
				// side advances the screen.
				if (_menuVariables.ReadyToAdvance)
				{
                    GameFramework.debug.Log.Network("OnGenericInput->OnContinueSelected()");
					OnContinueSelected(null);
				}
			}
		}

		// animation events
		private void OnAnimationFinished(ChoosePitcherVariables.eAnimationList clip)
		{
			switch (clip)
			{
			case ChoosePitcherVariables.eAnimationList.Outro:
				_menuVariables.OnAnimationFinished -= OnAnimationFinished;
				base.Hide();
				OnLeft();
				break;

			case ChoosePitcherVariables.eAnimationList.Intro:
				// Input is attached only after the Intro, so presses during the animation are
				// ignored. An AI opponent is marked ready straight away because it never sends
				// input.
				UIScreenViewMgr.Instance.FocusController.Activate();
				AddInputBackListener(OnBackInput);
				AddInputGenericListener(OnGenericInput);
				_menuVariables.RightVariables.EnableScrollListInput();

    			if (_menuVariables.RightVariables.SideDevice == Device.Ai)
    			{
    				_menuVariables.RightVariables.SetSideReady();
    			}
				break;
			}
		}

		public override void Destroy()
		{
			// The variables are torn down before the base destroy, so their timer and swipe
			// subscriptions are released while the UI object still exists.
			base.Reset();
			_menuVariables.Destroy();
			_menuVariables = null;

			base.Destroy();
		}

		public void SetFocusedPlayer(ManageRostersRenderer focusedPlayer)
		{
			// The previous selection is unselected only if it is a different renderer, so
			// refocusing the same player keeps its highlight.
			if (SelectedPlayer != null && SelectedPlayer != focusedPlayer)
			{
				SelectedPlayer.SetUnselected();
			}

			focusedPlayer.SetHighlighted();

			SelectedPlayer = focusedPlayer;

			// play sound
			UISound.Play(UISound.SoundType.eHighlight, UISound.SoundEvent.eGeneric, true);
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
			_menuVariables.SetRankedTimerVisibility(true);
			_menuVariables.SetRankedTimerValue(secondsRemaining);
		}

		public void OnRankedTimerElapsed()
		{
			// close the attribute bubble, if displayed.
			DispatchEvent(UIEventID.eClosePopups, this);

			// The local side was already forced ready by the variables before this event fired, so
			// only the opponent's readiness can still hold the screen.
			if(_menuVariables.ReadyToAdvance)
			{
                GameFramework.debug.Log.Network("OnRankedTimerElapsed->OnContinueSelected()");
				OnContinueSelected(null);
			}
        }

        public void OnRankedTimerFinished()
        {
            GameFramework.debug.Log.Network("OnRankedTimerFinished");
            // close the attribute bubble, if displayed.
            DispatchEvent(UIEventID.eClosePopups, this);
 
            // Unlike OnRankedTimerElapsed, this forces the local side ready itself before checking
            // readiness.
            _menuVariables.ForceSideReady();

            if (_menuVariables.ReadyToAdvance)
            {
                GameFramework.debug.Log.Network("OnRankedTimerFinished->OnContinueSelected()");
                OnContinueSelected(null);
            }
        }

		public void UpdateOpponentRosterData(string positions, string playerIds)
		{
			_menuVariables.UpdateOpponentRosterData(positions, playerIds);
			// A barrier is created after the opponent data is stored; eOnlineRostersSynced is
			// dispatched when it completes.
			MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.ChoosePitcherSyncRoster, OnOnlineRostersSynced);
		}

		public void DisplayPopupSessionTerminated(bool terminatedByHost)
		{
			DispatchEvent(UIEventID.eOnlineWarningPopup, this);
			// The disconnection status is set and the connection torn down only if a session is
			// still connected; the warning popup is dispatched either way.
			if(MultiplayerManager.IsConnected)
			{
				GlobalData.Instance.DisconnectionStatus = GlobalData.eDisconnectionStatus.RequestedByHost;
				MultiplayerManager.Instance.StartDestroyConnection();
			}
		}

		private void OnOnlineRostersSynced(System.Object obj)
		{
			DispatchEvent(UIEventID.eOnlineRostersSynced, this);
		}

		public void OnlineOpponentItemSelected(bool forceDefault)
		{
			_menuVariables.OnlineOpponentItemSelected(forceDefault);
			if (_menuVariables.ReadyToAdvance)
			{
				GameFramework.debug.Log.Network("OnlineOpponentItemSelected->OnContinueSelected()");
				OnContinueSelected(null);
			}
		}

		public void OnlineOpponentScrollNext()
		{
			_menuVariables.OnlineOpponentScrollNext();
		}

		public void OnlineOpponentScrollPrev()
		{
			_menuVariables.OnlineOpponentScrollPrev();
		}

		public void OnlineOpponentItemFocused(int highlightedIndex)
		{
			_menuVariables.OnlineOpponentItemFocused(highlightedIndex);
		}

		public void OnlineOpponentBackPressed()
		{
			_menuVariables.OnlineOpponentBackPressed();
		}

		public void SendRosterToOpponent(bool useDH)
		{
			_menuVariables.SendRosterToOpponent(useDH);
		}

		public void SetLocalRosterInited()
		{
			_menuVariables.SetLocalRosterInited();
		}

		public void OpponentRostersInited()
		{
			_menuVariables.SetOpponentRosterInited();
			// The initialized event fires only once both the local and opponent rosters are marked
			// initialized, whichever arrives last.
			if (_menuVariables.AreAllRostersInited())
			{
				DispatchEvent(UIEventID.eOnlineRostersInited, this);
			}
		}

		/////////////////////////
		// Private Variables ////
		/////////////////////////

		private ChoosePitcherVariables	_menuVariables;

		/// <summary>
		/// Reset to false on every Display; it must be set before Hide to get the wipe-then-Outro
		/// path.
		/// </summary>
		private bool 						_goingIntoGame;
		public ManageRostersRenderer 	SelectedPlayer;
	}
}
