/*
 * Handles the lineup-editing screen shown before a game and, for online games, watches the
 * connection while it is open. Enter clears the disconnection flags and subscribes to view events
 * and popup feedback, and Leave sets _isLeaving before removing both subscriptions. Run reacts to
 * the first lost connection it sees after entry: it opens a popup for an unplanned loss, or resets
 * the disconnection type when a disconnection was requested. Back in an online game asks for
 * confirmation; on Confirm an RPC is sent and DelayDisconnection tears the connection down a frame
 * later before returning to the main menu. Back offline returns to the mode's pitcher selection,
 * and Continue saves the lineups and moves to in-game setup.
 */
namespace Game
{

	using GameFramework;
	using GFContextLib;
	using GFAsyncLib;

	public class ModifyLineupComponent : MultiplayerManagerCallbackListenerComponent
	{
		private GameFlowContextMgr.ContextUid _prevContext;
		/// <summary>
		/// Records the first detected connection loss, so Run handles it only once per entry.
		/// </summary>
		private bool _hasDisconnected;
		/// <summary>
		/// Set at the start of Leave so Run stops checking the connection while the context is
		/// shutting down.
		/// </summary>
		private bool _isLeaving;

		public ModifyLineupComponent(GameFlowContextMgr.ContextUid prevContext)
			: base(new ActionTaskCount(createCount:0, disposeCount:0, enterCount:1, leaveCount:1, runCount:0, renderCount:0),
				   GFContextRunScope.eRunWhenActive)
		{
			_prevContext = prevContext;
		}

		protected override GFAsyncTask Enter(uint aActionTask)
		{
			_hasDisconnected = false;
			_isLeaving = false;

			UIScreenFactory.ModifyLineupViewInstance.OnUIScreenViewEvent += OnUICallback;
			((ModifyLineupContext)Context).PopupUserFeedbackComponent.onTransitionCompleted += OnPopupFeedback;

			base.Enter(aActionTask);
			
			return (AsyncTaskMgr.DoneInstance);
		}

		protected override GFAsyncTask Leave(uint aActionTask)
		{
			_isLeaving = true;

			UIScreenFactory.ModifyLineupViewInstance.OnUIScreenViewEvent -= OnUICallback;
			((ModifyLineupContext)Context).PopupUserFeedbackComponent.onTransitionCompleted -= OnPopupFeedback;
			
			base.Leave(aActionTask);

			return (AsyncTaskMgr.DoneInstance);
		}

		protected override void Run(float aDeltaTime)
		{
			// Checks only online games that have lost their connection, and only once until the
			// next Enter resets _hasDisconnected.
			if (!_isLeaving && MultiplayerManager.IsOnlineGame && !MultiplayerManager.IsConnected && !_hasDisconnected)
			{
				_hasDisconnected = true;

				// None means nobody asked for this disconnection, so a popup is shown. Any other
				// status was set on purpose, for example by StopFriendlyConnection, and is only
				// reset.
				if (ManagerSingleton<GlobalData>.Instance.DisconnectionStatus == GlobalData.eDisconnectionStatus.None)
				{
					HandleDisconnection();
				}
				else
				{
					ManagerSingleton<GlobalData>.Instance.ResetDisconnectionType();
				}
			}

			base.Run(aDeltaTime);
		}

		/// <summary>
		/// Handles the automatic disconnection
		/// </summary>
		void HandleDisconnection()
		{
			// Any popup already open is closed before the disconnection popup is shown.
			ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextEnd();
			
			// network
			if (!Core.IsUserSignedIn((uint)GetDevice(), true))
			{
				if (Core.IsUserSignedIn((uint)GetDevice(), false))
				{
					DisplayPopUp(PopupTransitionMap.ePopupTransition.NoInternet, Device.Invalid);
				}
				else
				{
					DisplayPopUp(PopupTransitionMap.ePopupTransition.NeedAccesToOnlineService, Device.Invalid);
				}
			}
			else if (_prevContext == GameFlowContextMgr.ContextUid.eFriendlyModeContext)
			{
				DisplayPopUp(PopupTransitionMap.ePopupTransition.FriendlyDualDisconnectionTeamSelect, Device.Invalid);
			}
			else
			{
				DisplayPopUp(PopupTransitionMap.ePopupTransition.RankedDisconnectionInFrontEnd, Device.Invalid);
			}
		}

		protected void OnPopupFeedback(PopupTransitionMap.ePopupTransition transitionId, PopupButtonData popupData, Device device)
		{
			switch (transitionId)
			{
				case PopupTransitionMap.ePopupTransition.GuestQuitFriendlySession:
				case PopupTransitionMap.ePopupTransition.QuitRankedSession:
				{
					// Only Confirm acts, and only while still connected; any other button just
					// closes the popup.
					if (popupData.Type == PopupButtonData.eButtonType.Confirm)
					{
						if (MultiplayerManager.IsConnected)
						{
							if(MultiplayerManager.IsOnlineGame && MultiplayerManager.IsConnected)
							{
								string handler = "RPC_ModifyLineup_DisplayPopupSessionTerminated";
								ManagerSingleton<MultiplayerManager>.Instance.SendRPC(handler, UnityEngine.RPCMode.Others, transitionId == PopupTransitionMap.ePopupTransition.HostCloseFriendlySession);
							}
							// The RPC is sent in this frame. DelayDisconnection stops the
							// connection and changes context a frame later, recording whether this
							// side is the host.
							ManagerSingleton<GlobalData>.Instance.StartCoroutine(DelayDisconnection(device, MultiplayerManager.IsHost));
						}
					}
				}
				break;

				case PopupTransitionMap.ePopupTransition.CouldntRetrieveSR:
				case PopupTransitionMap.ePopupTransition.RankedDisconnectionInFrontEnd:
				case PopupTransitionMap.ePopupTransition.FriendlyDualDisconnectionTeamSelect:
				case PopupTransitionMap.ePopupTransition.FriendlySessionQuittedByGuest:
				case PopupTransitionMap.ePopupTransition.FriendlySessionClosedByHost:
				{
					// These popups only inform the user. Confirm returns to the main menu.
					if (popupData.Type == PopupButtonData.eButtonType.Confirm)
					{
						ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eMainMenuContext, 0, device, true);
					}
				}
				break;
			}
		}

		System.Collections.IEnumerator DelayDisconnection(Device device, bool isHost)
		{
			GameFramework.debug.Log.Network("ModifyLineupComponent.DelayDisconnection");
			
			// Yielding 0 makes the coroutine resume on the next frame.
			yield return 0;

			// The status records which side asked to disconnect, so Run sees a value other than
			// None and resets it instead of showing a popup.
			GlobalData.eDisconnectionStatus disconnectionStatus = isHost ? GlobalData.eDisconnectionStatus.RequestedByHost : GlobalData.eDisconnectionStatus.RequestedByGuest;
			StopFriendlyConnection(disconnectionStatus);
			ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eMainMenuContext, 0, device, true);
		}

		private void StopFriendlyConnection(GlobalData.eDisconnectionStatus status)
		{
			GameFramework.debug.Log.Network("StopFriendlyConnection");
			
			// The status is only written, and the teardown only started, while the connection is
			// still up.
			if (MultiplayerManager.IsConnected)
			{
				ManagerSingleton<GlobalData>.Instance.DisconnectionStatus = status;
				ManagerSingleton<MultiplayerManager>.Instance.StartDestroyConnection();
			}
		}
		
		void OnUICallback(UIEventID eventId, object obj)
		{
			UIScreenView view = obj as UIScreenView;

			// Every handled event needs the view's primary device, so an event whose payload is
			// not a UIScreenView is ignored.
			if (view == null)
				return;

			Device device = view.PrimaryDevice;

			switch(eventId)
			{
				case UIEventID.eNavBack:
				{
					if (MultiplayerManager.IsOnlineGame)
					{	
						// Online, Back opens a quit confirmation instead of leaving. Friendly
						// games use the guest-quit popup and all others use the ranked-quit popup,
						// and OnPopupFeedback handles the answer.
						PopupTransitionMap.ePopupTransition transition = _prevContext == GameFlowContextMgr.ContextUid.eFriendlyModeContext ?	PopupTransitionMap.ePopupTransition.GuestQuitFriendlySession : PopupTransitionMap.ePopupTransition.QuitRankedSession;
						
						GFContextMgr.ContextTransition t = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition((uint)PopupFlowContextMgr.ContextUid.eGenericPopupContext, (uint)transition, Context.UserData, true);
						((ModifyLineupContext)Context).PopupUserFeedbackComponent.RunTransition(t, transition);
					}
					else
					{
						// The handler is removed before the transition, so later view events are
						// not handled by this component.
						UIScreenFactory.ModifyLineupViewInstance.OnUIScreenViewEvent -= OnUICallback;

						// Both a mode context and its pitcher-selection context lead back to that
						// mode's pitcher selection. Exhibition maps to exhibition pitcher
						// selection.
						switch (_prevContext)
						{
							case GameFlowContextMgr.ContextUid.eSeasonModeContext:
							case GameFlowContextMgr.ContextUid.eSeasonChoosePitcherContext:
							{
								ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eSeasonChoosePitcherContext, 0, device, true);
								break;
							}
							case GameFlowContextMgr.ContextUid.eStandAlonePostSeasonChoosePitcherContext:
							case GameFlowContextMgr.ContextUid.eStandAlonePostSeasonModeContext:
							{
								ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eStandAlonePostSeasonChoosePitcherContext, 0, device, true);
								break;
							}
							case GameFlowContextMgr.ContextUid.eNewFranchiseModeContext:
							case GameFlowContextMgr.ContextUid.eFranchiseChoosePitcherContext:
							{
								ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eFranchiseChoosePitcherContext, 0, device, true);
								break;
							}
							case GameFlowContextMgr.ContextUid.eExhibitionModeContext:
							{
								ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eExhibitionChoosePitcherContext, 0, device, true);
								break;
							}
							default:
								break;
						}
					}
					break;
				}
				case UIEventID.eNavContinue:
				{
					if (_prevContext == GameFlowContextMgr.ContextUid.eFriendlyModeContext ||
					    _prevContext == GameFlowContextMgr.ContextUid.eRankedModeContext)
					{
						// The ranked timer is stopped only for friendly and ranked online play.
						UIScreenFactory.ModifyLineupViewInstance.StopRankedTimer();
					}
					
					UIScreenFactory.ModifyLineupViewInstance.OnUIScreenViewEvent -= OnUICallback;					
					// The lineups are saved from the view before GameSetup initialises its lineup
					// from them.
					UIScreenFactory.ModifyLineupViewInstance.SaveLineupsForGame();
					
					ManagerSingleton<GlobalData>.Instance.GameSetup.InitLineup();
					UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eStartGame, true);
				
					ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eInGameSetupContext, 0, device, true);
					break;
				}
				case UIEventID.eOnlineWarningPopup:
				{
					// Shows that the opponent left. Friendly games use the guest-quit message and
					// all others use the ranked opponent-quit message.
					PopupTransitionMap.ePopupTransition transition = _prevContext == GameFlowContextMgr.ContextUid.eFriendlyModeContext ? PopupTransitionMap.ePopupTransition.FriendlySessionQuittedByGuest : PopupTransitionMap.ePopupTransition.RankedSessionQuittedByOpponent;
					
					GFContextMgr.ContextTransition t = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition((uint)PopupFlowContextMgr.ContextUid.eGenericPopupContext, (uint)transition, null, true);
					((ModifyLineupContext)Context).PopupUserFeedbackComponent.RunTransition(t, transition);
					break;
				}
				case UIEventID.eClosePopups:
				{
					ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextEnd();					
					break;
				}
			}
		}

		protected override Device GetDevice()
		{
			// This device is used for the sign-in checks in HandleDisconnection.
			return UIScreenFactory.ModifyLineupViewInstance.PrimaryDevice;
		}
	}
}
