/*
 * Decides whether to offer a rate-the-app popup after a game and records the answer in the main
 * user's saved options. ShowIfNeeded returns early unless IsSupportedDevice is true, then checks
 * the stored RateMyAppStatus. A popup not yet shown appears after a win. A delayed one appears
 * after a win once more than a day has passed since the delay was chosen. Show subscribes
 * OnPopupFeedback and requests the generic popup context, and the finalizer removes that
 * subscription.
 */
using System;
using GameFramework;
using UnityEngine;

namespace Game
{
	public class RateMyAppPopup
	{
		public enum RateMyAppStatus
		{
			NotShownYet,
			Delayed,
			Done
		};

		private GFContextLib.GFContext _ownerContext;
		private PopupFeedbackComponent _popupFeedbackComponent;

		/// <summary>
		/// This guard is per instance: after the first answer is handled, further RateMyApp
		/// feedback is ignored.
		/// </summary>
		private bool _feedbackProcessed;

		/// <summary>
		/// 1440 minutes is 24 hours. It is compared with the minutes elapsed since the stored UTC
		/// timestamp.
		/// </summary>
		private readonly int kMinuteCountBetweenRateMyAppPopup = 1440;

		public RateMyAppPopup(GFContextLib.GFContext ownerContext, PopupFeedbackComponent popupFeedbackComponent)
		{
			_ownerContext = ownerContext;
			_popupFeedbackComponent = popupFeedbackComponent;
		}

		~RateMyAppPopup()
		{
			_popupFeedbackComponent.onTransitionCompleted -= OnPopupFeedback;
		}

		private bool IsSupportedDevice()
		{
			return false;
		}

		private void Show()
		{
			_popupFeedbackComponent.onTransitionCompleted += OnPopupFeedback;
			GFContextLib.GFContextMgr.ContextTransition contextTransitionData = _ownerContext.ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition((uint)PopupFlowContextMgr.ContextUid.eGenericPopupContext, (uint)eFrontEndContextState.RATE_MY_APP_POPUP, _ownerContext.UserData, true);
			_popupFeedbackComponent.RunTransition(contextTransitionData, PopupTransitionMap.ePopupTransition.RateMyApp);
		}

		private bool LastGameWasWin()
		{
			GameStatistic lastGameSave = ManagerSingleton <GlobalData>.Instance.LastGameStatistics;

			bool gameOneIsWon = false;
			bool wasPlayed = false;

			if (lastGameSave != null)
			{
				BallGameModel.eGameOverType gameOverType = lastGameSave.GetGameOverType();

				// Forfeits and quits count as unplayed, so they never count as a win.
				wasPlayed = (gameOverType != BallGameModel.eGameOverType.ForfeitEnding && gameOverType != BallGameModel.eGameOverType.QuitGame);
			}
			
			if (wasPlayed)
			{
				TeamSide winningTeam = lastGameSave.GetWinningTeamSide();
				User winner = ManagerSingleton<GlobalData>.Instance.GameSetup.GetUser(winningTeam);
				if (winner != null)
				{
					// The win counts only if the winning side belongs to the main user; a side
					// with no user yields false.
					gameOneIsWon = winner.IsMainUser;
				}
			}

			return gameOneIsWon;
		}

		public void ShowIfNeeded()
		{
			if (!IsSupportedDevice())
				return;

			RateMyAppStatus status = ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RateMyAppStatus;

			switch (status)
			{
				case RateMyAppStatus.NotShownYet:
					{
						if (LastGameWasWin())
							Show();
					}
					break;
				case RateMyAppStatus.Delayed:
					{
						// The binary value is written by the Choice3 branch from a UTC time, and
						// the current time is also UTC. For example, a delay set 25 hours ago
						// gives 1500 minutes, which exceeds 1440.
						DateTime lastPopup = DateTime.FromBinary(ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RateMyAppTimerBinary);
						TimeSpan delta = DateTime.Now.ToUniversalTime() - lastPopup;
						if (delta.TotalMinutes > kMinuteCountBetweenRateMyAppPopup && LastGameWasWin())
							Show();
					}
					break;
			}
		}

		private void OnPopupFeedback(PopupTransitionMap.ePopupTransition transitionId, PopupButtonData popupData, Device device)
		{
			if (transitionId == PopupTransitionMap.ePopupTransition.RateMyApp)
			{
				if (_feedbackProcessed == false)
				{
					switch (popupData.Type)
					{
						case PopupButtonData.eButtonType.PositiveAnswer:
							{
								// We nevers show the popup again
								ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RateMyAppStatus = RateMyAppStatus.Done;

								Application.OpenURL("https://play.google.com/store/apps/details?id=APP_ID_PLACEHOLDER");
							}
							break;
						case PopupButtonData.eButtonType.NegativeAnswer:
							{
								// We nevers show the popup again
								ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RateMyAppStatus = RateMyAppStatus.Done;
							}
							break;
						case PopupButtonData.eButtonType.Choice3:
							{
								// The delay time is stored as UTC binary so that ShowIfNeeded can
								// measure the elapsed minutes later.
								ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RateMyAppStatus = RateMyAppStatus.Delayed;
								ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RateMyAppTimerBinary = DateTime.Now.ToUniversalTime().ToBinary();
							}
							break;
					}
					
					// Options are saved after any RateMyApp answer. Unmatched button types leave
					// the status unchanged but still mark the feedback as handled.
					ManagerSingleton<GlobalData>.Instance.Session.MainUser.SaveOptionsData();
					// Avoid processing the feedback twice
					_feedbackProcessed = true;
				}
			}
		}
	}
}
