/*
 * Runs one play of a ball game from start to end and then moves on to the next batter, the next
 * half inning or the end of the game. Most steps are sent to networked peers with
 * SendServerToClientRPC and then run locally. StartPlay opens a play once the screen wipe
 * finishes, and CheckPlayEnd reports when the play may end. EndPlay(action) either ends the play
 * at once or starts a delayed home run sequence that ExecuteHomeRunSequenceTasks advances on each
 * SimulationManager OnLogic tick. EndPlay() then scores the play, advances the batting order and
 * closes the half inning or the game. Lineup and side helpers and debug-menu cheats share the same
 * model state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GameFramework.debug;

using GameFramework;

namespace Game
{
	public partial class BallGameModel : ManagerSingleton<BallGameModel>, IStateSyncedObject
	{
		/// <summary>
		/// Forwards the call to the other peers first and then runs the same body locally.
		/// SetupNewHalfInning picks the path: a new half inning unpauses the simulation, and an
		/// ordinary play does not.
		/// </summary>
		[RPC]
		public void StartPlay()
		{
			SendServerToClientRPC("StartPlay", RPCMode.Others);

			// The guard keeps a play that starts while the timer is already running from starting
			// it again.
			if(!_timerIsStarted)
			{
				StartTimer();
			}

			// Handles multiplayer both sides starting the play
			if (SetupNewHalfInning)
			{
				// A forced pitcher substitution skips the bat camera and the wipe outro and
				// unpauses at once. It clears _forcedPitcherSub, so the next half inning goes
				// through the wipe again.
				if (!_forcedPitcherSub)
				{
					ManagerSingleton<CameraManager>.Instance.ChangeMode(CameraMode.Bat);

					// Unpausing and allowing input wait for the wipe callback, so the player can't
					// pause or substitute while the wipe is still opening.
					ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(0f, BladeScreenWipe.eWipeState.Outro, () =>
					{
						SetupNewHalfInning = false;
						ManagerSingleton<SimulationManager>.Instance.SetPause(false);
						IsSubstitutionButtonPressAllowed = true;
						ManagerSingleton<BallGameModel>.Instance.IsPauseButtonPressAllowed = true;

						OnPlayStarted.Invoke();

						GameFramework.debug.Log.MB("Reset Play finished. Was Constrained When Unpauseable: " + PauseComponent.WasConstrainedWhenUnpauseable);

						// A pause asked for while pausing wasn't allowed is applied now. The flag
						// is cleared before OnConstrainedPause so that pause is applied only once.
						if (PauseComponent.WasConstrainedWhenUnpauseable)
						{
							PauseComponent.WasConstrainedWhenUnpauseable = false;
							PauseComponent.OnConstrainedPause();
						}
					});
				}
				else
				{
					SetupNewHalfInning = false;
					ManagerSingleton<SimulationManager>.Instance.SetPause(false);
					IsSubstitutionButtonPressAllowed = true;
					ManagerSingleton<BallGameModel>.Instance.IsPauseButtonPressAllowed = true;

					OnPlayStarted.Invoke();
					_forcedPitcherSub = false;

					GameFramework.debug.Log.MB("Reset Play finished. Was Constrained When Unpauseable: " + PauseComponent.WasConstrainedWhenUnpauseable);

					if (PauseComponent.WasConstrainedWhenUnpauseable)
					{
						PauseComponent.WasConstrainedWhenUnpauseable = false;
						PauseComponent.OnConstrainedPause();
					}
				}
			}
			else
			{
				// For a play inside the same half inning, only the pause button is enabled;
				// substitution and the simulation pause are left as they are.
				ManagerSingleton<BallGameModel>.Instance.IsPauseButtonPressAllowed = true;
				ManagerSingleton<CameraManager>.Instance.ChangeMode(CameraMode.Bat);

				OnPlayStarted.Invoke();

				GameFramework.debug.Log.MB("Reset Play finished. Was Constrained When Unpauseable: " + PauseComponent.WasConstrainedWhenUnpauseable);

				if (PauseComponent.WasConstrainedWhenUnpauseable)
				{
					PauseComponent.WasConstrainedWhenUnpauseable = false;
					PauseComponent.OnConstrainedPause();
				}
			}
		}

		/// <summary>
		/// ScoreboardTransitionOutComplete becomes true only after the wipe reaches Closed, not
		/// when this method is called.
		/// </summary>
		public void DispatchScoreboardTransitionOutComplete()
		{
			ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(0f, BladeScreenWipe.eWipeState.Closed, () =>
			{
				ScoreboardTransitionOutComplete = true;
			});
		}

		[RPC]
		public void TransitionOutScoreboard()
		{
			SendServerToClientRPC("TransitionOutScoreboard", RPCMode.Others);

			UIScreenFactory.HUDMenuViewInstance.PlayScreenAnimation(HUDVariables.eAnimationControllerType.MidInningScoreboard, HUDVariables.eAnimationList.MidInningScoreboardOutro);
		}

		/// <summary>
		/// Returns true at the first active runner at the base; with no active runners it returns
		/// false.
		/// </summary>
		public bool IsRunnerAtLocation(eBaseType baseType)
		{
			bool result = false;
			foreach (Runner runner in RunnerCollection.ActiveRunners)
			{
				if (runner.IsAtLocation(baseType))
				{
					result = true;
					break;
				}
			}

			return result;
		}

		public bool CheckPlayEnd()
		{
			// The force-end flag is used up when it is read, so it ends exactly one play.
			if (_gameInProgressForceEndPlay)
			{
				_gameInProgressForceEndPlay = false;
				return true;
			}

			// While the extreme foul detector isn't ready, the play never ends, whatever the other
			// checks say.
			if (!_extremeFoulDetector.ReadyToEndPlay)
			{
				return false;
			}

			bool isCatchInProgress = false;
			// A foul ball skips the runner and simulation object checks and falls straight to the
			// final cheat check.
			if (!IsBallFoul)
			{
				// end play if there's no runner and no catch in progress
				if (RunnerCollection != null && RunnerCollection.ActiveRunners.Count == 0 && Baseball.Owner == null)
				{
					isCatchInProgress = true;
				}

				// check the simulation objects when there's no catch in progress
				if (!isCatchInProgress)
				{
					// Any one object that isn't ready keeps the play going; an empty list counts
					// as ready.
					for (int i = 0; i < _simulationObjects.Count; ++i)
					{
						ISimulationObject simObject = _simulationObjects[i];
						if (!simObject.IsReadyToEndPlay)
						{
							return false;
						}
					}
				}
			}

			// The infinite fielding cheat keeps every play from ending here, even after all other
			// checks pass.
			return !_infiniteFieldingCheat;
		}

		public void EndPlay(System.Action onEndPlay)
		{
			// already set to end - leave data intact
			if (_onEndPlay != null)
			{
				return;
			}

			_onEndPlay = onEndPlay;

			eGameOverType gameOverType = GetGameOverType();
			// play ending sequence if homerun
			if (Baseball.IsHomeRun && gameOverType == eGameOverType.GameIsNotOver)
			{
				// The null check stops a second subscription to OnLogic while a sequence is
				// already running.
				if (_homeRunSequenceTasks == null)
				{
					ManagerSingleton<SimulationManager>.Instance.OnLogic += ExecuteHomeRunSequenceTasks;
					_homeRunSequenceTasks = new TaskSequence(
						new TimerTask(_playHomeRunSequenceDelay, true),
						new DelegateTask(() =>
						{
							DispatchPlayHomeRunSequence();
						})
					);
				}
			}
			else if (!Baseball.IsHomeRun)
			{
				// play right away
				EndPlayAndClearCallback();
			}
		}

		/// <summary>
		/// A home run delays the end of the game with the same timed sequence as EndPlay. Otherwise
		/// the game-over type is checked at once.
		/// </summary>
		public void EndGame()
		{
			// play ending sequence if homerun
			if (Baseball.IsHomeRun)
			{
				if (_homeRunSequenceTasks == null)
				{
					ManagerSingleton<SimulationManager>.Instance.OnLogic += ExecuteHomeRunSequenceTasks;
					_homeRunSequenceTasks = new TaskSequence(
						new TimerTask(_playHomeRunSequenceDelay, true),
						new DelegateTask(() =>
						{
							DispatchPlayHomeRunSequence();
						})
					);
				}
			}
			else
			{
				FinallyEndGame();
			}
		}

		public void FinallyEndGame()
		{
			// Checks the game-over type again, so nothing happens when the game isn't actually
			// over.
			eGameOverType gameOverType = GetGameOverType();
			if (gameOverType != eGameOverType.GameIsNotOver)
			{
				EndGame(gameOverType);
			}
		}

		/// <summary>
		/// The callback is cleared only after it returns, so an EndPlay(action) call made from
		/// inside the callback is ignored.
		/// </summary>
		public void EndPlayAndClearCallback()
		{
			EndPlay();

			if (_onEndPlay != null)
			{
				_onEndPlay();
				_onEndPlay = null;
			}
		}

		public void ExecuteHomeRunSequenceTasks(float deltaTime)
		{
			if (_homeRunSequenceTasks != null)
			{
				Task.Status homeRunSequenceStatus = _homeRunSequenceTasks.Execute(deltaTime);
				// While the sequence is still running, it is ticked again on the next OnLogic
				// call. On success it is dropped and unsubscribed, so a later home run can build a
				// new one.
				if (homeRunSequenceStatus == Task.Status.Succeeded)
				{
					_homeRunSequenceTasks = null;
					ManagerSingleton<SimulationManager>.Instance.OnLogic -= ExecuteHomeRunSequenceTasks;
				}
			}
		}

		public void EndPlay()
		{
			bool isCompleteAtBat = true;

			// The foul detector flags are reset first, so the next CheckPlayEnd starts from a
			// fresh state.
			_extremeFoulDetector.ResetFlags();

			if (CurrentAtBat != null)
			{
				_officialScorer.HandlePlayScoring();
			}

			eGameOverType gameOverType = GetGameOverType();
			// When the game is over, the method returns before the batting order moves and
			// _isNoDoubter is cleared.
			if (gameOverType != eGameOverType.GameIsNotOver)
			{
				Score.AddRunsToInning(0, Inning, GetOffenseSide());
				EndGame();
				return;
			}
			// batting complete
			else if (CurrentAtBat != null && CurrentAtBat.IsAtBatComplete())
			{
				GetCurrentBatterEntry().FirstAtBat = false;

				// isCompleteAtBat is true here, so this is true only when batting practice forces
				// the current batter. In that case the index stays put, as GetTeamBatterIndex
				// returns the fixed practice index.
				bool battingPractice = ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPractice &&
										ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPracticeForceCurrentBatter == isCompleteAtBat;

				// bug fix for the odd batter player object creation
				if (!battingPractice)
				{
					// next batter
					if (InningSide == InningSide.Top)
					{
						++AwayTeamCurrentBatterIndex;
						// The batting order wraps after nine: index 8 becomes 9 and then resets to
						// 0.
						if (AwayTeamCurrentBatterIndex == 9)
						{
							AwayTeamCurrentBatterIndex = 0;
						}
					}
					else
					{
						++HomeTeamCurrentBatterIndex;
						if (HomeTeamCurrentBatterIndex == 9)
						{
							HomeTeamCurrentBatterIndex = 0;
						}
					}
				}

				CurrentPitcherHasFacedOneBatter = true;

			}

			// end of half inning
			if (IsHalfInningOver())
			{
				CurrentPitcherHasFacedOneBatter = true;
				EndHalfInning();
			}

			// Peers get the same home-run-and-half-inning-not-over condition that picks the local
			// branch below.
			SendServerToClientRPC("RPC_ResetWipe", RPCMode.Others, (Baseball.IsHomeRun && !IsHalfInningOver()));

			// Network observers skip the local wipe and unpause.
			if (!IsNetworkObserver)
			{
				// ending sequence if homerun
				if (Baseball.IsHomeRun && !IsHalfInningOver())
				{
					// After a home run, the wipe closes before the simulation unpauses and the
					// pause button comes back.
					ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(0f, BladeScreenWipe.eWipeState.Closed, () =>
					{
						ManagerSingleton<SimulationManager>.Instance.SetPause(false);
						ManagerSingleton<BallGameModel>.Instance.IsPauseButtonPressAllowed = true;
					});
				}
				else
				{
					ManagerSingleton<BallGameModel>.Instance.IsPauseButtonPressAllowed = true;
				}
			}

			// Cleared only on the path where the game goes on.
			_isNoDoubter = false;
		}

		public void DropBat(Runner runner, int dropId)
		{
			DroppedBat.Drop(runner.BaseballBat.transform, dropId);
		}

		/// <summary>
		/// Sends the reset to peers and then resets the dropped bat locally.
		/// </summary>
		public void ResetDropBat()
		{
			SendServerToClientRPC("RPC_ResetDropBat", RPCMode.Others);
			DroppedBat.Reset();
		}

		[RPC]
		void RPC_ResetWipe(bool doWipeReset)
		{
			if (doWipeReset)
			{
				ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(0f, BladeScreenWipe.eWipeState.Closed, () =>
				{
					ManagerSingleton<SimulationManager>.Instance.SetPause(false);
					ManagerSingleton<BallGameModel>.Instance.IsPauseButtonPressAllowed = true;
				});
			}
			else
			{
				ManagerSingleton<BallGameModel>.Instance.IsPauseButtonPressAllowed = true;
			}
		}

		[RPC]
		void RPC_ResetDropBat()
		{
			ResetDropBat();
		}

		[RPC]
		private void RPC_ChangeHalfInning()
		{
			SetupNewHalfInning = true;
			ChangeHalfInning();
		}

		public void ChangeHalfInning()
		{
			SendServerToClientRPC("RPC_ChangeHalfInning", RPCMode.Others);

			// Top becomes Bottom in the same inning. Bottom becomes Top and advances Inning, for
			// example Inning 2 bottom becomes Inning 3 top.
			if (InningSide == InningSide.Top)
			{
				InningSide = InningSide.Bottom;
			}
			else
			{
				InningSide = InningSide.Top;
				++Inning;
			}
			// set cheat version of inning count here
			_currentInningCheat = Inning + 1;

			Outs = 0;

			OnHalfInningChanged();
		}

		/// <summary>
		/// Meant to run as a coroutine: it waits one second and then shows the batting or pitching
		/// input, except in Demo mode.
		/// </summary>
		private IEnumerator DelayShowHud()
		{
			yield return new WaitForSeconds(1.0f);

			if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Demo)
			{
				UIScreenFactory.HUDMenuViewInstance.SetBattingOrPitchingMobileInputVisibility(true);
			}
		}

		[RPC]
		void EndHalfInning()
		{
			SendServerToClientRPC("EndHalfInning", RPCMode.Others);

			// Adds zero runs to the finished half inning for the side that was batting.
			Score.AddRunsToInning(0, Inning, GetOffenseSide());

			// mark the need to swap players
			SetupNewHalfInning = true;

			if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Demo)
			{
				UIScreenFactory.HUDMenuViewInstance.SetBattingOrPitchingMobileInputVisibility(false);

				UIScreenFactory.HUDMenuViewInstance.SetLeftSideCameraVisibility(false);
				UIScreenFactory.HUDMenuViewInstance.SetRightSideCameraVisibility(false);
			}

			OnHalfInningOver();
		}

		public void TriggerScreenWipeOnClient()
		{
			SendServerToClientRPC("RPC_TriggerScreenWipeOnClient", RPCMode.Others);
		}

		[RPC]
		void RPC_TriggerScreenWipeOnClient()
		{
			// Substitution is disabled before the wipe and enabled again only by StartPlay's new
			// half inning path.
			IsSubstitutionButtonPressAllowed = false;

			ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(0f, BladeScreenWipe.eWipeState.Closed, () =>
			{
				// With the wipe closed, every fielder, runner and umpire is moved 100 units down
				// on y. The wipe then opens on the mid-inning scoreboard intro.
				ManagerSingleton<BallGameModel>.Instance.FielderCollection.ForEach(x => { x.SetPosition(new Vector3(x.GetPosition().x, x.GetPosition().y - 100 , x.GetPosition().z)); });
				ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ForEach(x => { x.SetPosition(new Vector3(x.GetPosition().x, x.GetPosition().y - 100, x.GetPosition().z)); });
				ManagerSingleton<BallGameModel>.Instance.UmpireCollection.ForEach(x => { x.SetPosition(new Vector3(x.GetPosition().x, x.GetPosition().y - 100, x.GetPosition().z)); });
				ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(0f, BladeScreenWipe.eWipeState.Outro, () =>
				{
					UIScreenFactory.HUDMenuViewInstance.PlayScreenAnimation(HUDVariables.eAnimationControllerType.MidInningScoreboard, HUDVariables.eAnimationList.MidInningScoreboardIntro);
				});
			});
		}

		[RPC]
		void SetEndGameType(int endGameType)
		{
			// The sender passes the enum as an int; this casts it back.
			GameOverType = (eGameOverType)endGameType;
		}

		/// <summary>
		/// In connected multiplayer, only the non-observer sets the game-over type and sends it to
		/// peers, which set theirs through SetEndGameType. Offline, it is set directly.
		/// </summary>
		private void EndGame(eGameOverType gameEndType)
		{
			IsPauseButtonPressAllowed = false;
			if (IsMultiplayer && MultiplayerManager.IsConnected)
			{
				if (!IsNetworkObserver)
				{
					GameOverType = gameEndType;
					SendServerToClientRPC("SetEndGameType", RPCMode.Others, (int)gameEndType);
				}
			}
			else
			{
				GameOverType = gameEndType;
			}

			ManagerSingleton<SimulationManager>.Instance.SetPause(false);

			bool updateProgress = true;
			TeamSide wonSide = GetWinningTeam();
			if (GlobalData.GameSetup.GameMode == eGameMode.Exhibition ||
				GlobalData.GameSetup.GameMode == eGameMode.Franchise ||
				GlobalData.GameSetup.GameMode == eGameMode.Postseason)
			{
				AutosaveGameType activeAutosaveGame = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveAutosaveGame;
				// When the autosave already says the game is over, progress isn't recorded again.
				// The later block sets that flag for this game.
				if (activeAutosaveGame != null && activeAutosaveGame.GameInProgress.IsGameOver)
				{
					updateProgress = false;
				}
			}

			_officialScorer.OnGameOver(gameEndType, wonSide, updateProgress);
			FillLastGameStatistics();
			// Progress is recorded only for a real winner, so None and Count are skipped.
			if (updateProgress && wonSide != TeamSide.None && wonSide != TeamSide.Count)
			{
				_officialScorer.RecordProgress();
			}
			SyncScoreboard();

			// The winner is worked out locally and sent to peers as ints.
			OnGameOver(GetWinningTeam(), _forfeitType);
			SendServerToClientRPC("DoOnGameOver", RPCMode.Others, (int)GetWinningTeam(), (int)_forfeitType);

			// when game is settle, stop the timer
			StopTimer();

			if (GlobalData.GameSetup.GameMode == eGameMode.Exhibition ||
				GlobalData.GameSetup.GameMode == eGameMode.Franchise ||
				GlobalData.GameSetup.GameMode == eGameMode.Postseason)
			{
				AutosaveGameType activeAutosaveGame = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveAutosaveGame;
				if (activeAutosaveGame != null)
				{
					activeAutosaveGame.GameInProgress.IsGameOver = true;
					UpdateDataForGameInProgress();
					DispatchTriggerAutosave();
				}
			}

			UIScreenFactory.HUDMenuViewInstance.SetBattingOrPitchingMobileInputVisibility(false);

			UIScreenFactory.HUDMenuViewInstance.SetLeftSideCameraVisibility(false);
			UIScreenFactory.HUDMenuViewInstance.SetRightSideCameraVisibility(false);
		}

		[RPC]
		void SyncScoreboard()
		{
			SendServerToClientRPC("SyncScoreboard", RPCMode.Others);
			OnSyncScoreboard();
		}

		[RPC]
		void DoOnGameOver(int winningSide, int forfeitType)
		{
			OnGameOver((TeamSide)winningSide, (eForfeitType)forfeitType);
		}

		/// <summary>
		/// Uses raw casts with 0 for home and 1 for away, the same mapping as GetOffenseSide. A
		/// forfeit by home gives 1. Otherwise home wins only with strictly more runs, so a 3–3 tie
		/// gives 1. Returns None before game over.
		/// </summary>
		TeamSide GetWinningTeam()
		{
			return IsGameOver ? (GameOverType == eGameOverType.ForfeitEnding ? (TeamSide)(_forfeitTeam == TeamSide.Home ? 1 : 0) : (TeamSide)(Score.GetTotalTeamRuns(TeamSide.Home) > Score.GetTotalTeamRuns(TeamSide.Away) ? 0 : 1)) : TeamSide.None;
		}

		[RPC]
		public void DispatchLeaveGame()
		{
			SendServerToClientRPC("DispatchLeaveGame", RPCMode.Others);
			OnLeaveGame();
		}

		[RPC]
		public void RPC_HudView_ShowEndOfGameScoreboard()
		{
			// Same wipe as the mid-inning transition: players and umpires are moved 100 units down
			// while closed. This one also turns off pause, switches to the scoreboard camera,
			// plays the win outro music and opens on the end-of-game scoreboard.
			ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(0f, BladeScreenWipe.eWipeState.Closed, () =>
			{
				ManagerSingleton<BallGameModel>.Instance.FielderCollection.ForEach(x => { x.SetPosition(new Vector3(x.GetPosition().x, x.GetPosition().y - 100, x.GetPosition().z)); });
				ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ForEach(x => { x.SetPosition(new Vector3(x.GetPosition().x, x.GetPosition().y - 100, x.GetPosition().z)); });
				ManagerSingleton<BallGameModel>.Instance.UmpireCollection.ForEach(x => { x.SetPosition(new Vector3(x.GetPosition().x, x.GetPosition().y - 100, x.GetPosition().z)); });
				ManagerSingleton<BallGameModel>.Instance.IsPauseButtonPressAllowed = false;

				ManagerSingleton<CameraManager>.Instance.ChangeMode(CameraMode.Scoreboard);
				ManagerSingleton<AudioScripts>.Instance.MusicGameOutroWin.Play();

				ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(0f, BladeScreenWipe.eWipeState.Outro, () =>
				{
					UIScreenFactory.HUDMenuViewInstance.PlayScreenAnimation(HUDVariables.eAnimationControllerType.MidInningScoreboard, HUDVariables.eAnimationList.EndOfGameScoreboardIntro);
				});
			});
		}

		/// <summary>
		/// Multiplayer leaves the game instead of raising the single-player finished event.
		/// </summary>
		public void DispatchGameFinished()
		{
			if (IsMultiplayer)
			{
				OnLeaveGame();
			}
			else
			{
				OnGameFinished();
			}
		}

		/// <summary>
		/// Returns null when there is no offense lineup. The batter index comes from
		/// GetTeamBatterIndex, so the batting practice override applies here too.
		/// </summary>
		public LineupCard.BatterEntry GetCurrentBatterEntry()
		{
			LineupCard.BatterEntry result = null;

			LineupCard offenseLineup = GetOffenseLineup();
			if (offenseLineup != null)
			{
				result = offenseLineup.GetCurrentBatterEntry(GetTeamBatterIndex(GetOffenseSide()));
			}

			return result;
		}

		public LineupCard.PitcherEntry GetCurrentPitcherEntry()
		{
			LineupCard.PitcherEntry result = null;

			LineupCard defenseLineup = GetDefenseLineup();
			if (defenseLineup != null)
			{
				result = defenseLineup.GetCurrentPitcherEntry();
			}

			return result;
		}

		/// <summary>
		/// Returns null when there is no batter entry.
		/// </summary>
		public PlayerData GetCurrentBatter()
		{
			PlayerData result = null;

			LineupCard.BatterEntry batterEntry = GetCurrentBatterEntry();
			if (batterEntry != null)
			{
				result = batterEntry.PlayerData;
			}

			return result;
		}

		/// <summary>
		/// Returns null when there is no pitcher entry.
		/// </summary>
		public PlayerData GetCurrentPitcher()
		{
			PlayerData result = null;

			LineupCard.PitcherEntry pitcherEntry = GetCurrentPitcherEntry();
			if (pitcherEntry != null)
			{
				result = pitcherEntry.PlayerData;
			}

			return result;
		}

		[RPC]
		void RPC_ReplaceBatter(int playerDataID)
		{
			// The id is looked up in the roster of the side batting on this peer.
			eRosterType rosterType = ManagerSingleton<GlobalData>.Instance.GameSetup.GetRosterType(GetOffenseSide());
			ReplaceBatter(ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(playerDataID));
		}

		/// <summary>
		/// Needs an offense lineup and a CurrentAtBat. It replaces the lineup slot at the current
		/// batter index, marks the at bat as a pinch hitter and then rebuilds the batter object.
		/// </summary>
		public void ReplaceBatter(PlayerData replacementBatter)
		{
			// Sends the player Id; the receiver finds the player in the roster of the offense
			// side.
			SendServerToClientRPC("RPC_ReplaceBatter", RPCMode.Others, replacementBatter.Id);

			int teamBatterIndex = GetTeamBatterIndex(GetOffenseSide());
			LineupCard offenseLineup = GetOffenseLineup();
			offenseLineup.ReplaceBatter(teamBatterIndex, replacementBatter);

			// Update the at bat so we can reference the replacement batter
			CurrentAtBat.Batter = replacementBatter;
			CurrentAtBat.IsPinchHitter = true;

			OnBatterSubstitution();

			// The stadium scoreboard is looked up each time; when none is in the scene, only an
			// error is logged.
			StadiumScoreboard scoreboard = GameObject.FindObjectOfType<StadiumScoreboard>();
			if (scoreboard != null)
			{
				scoreboard.UpdatePanels();
			}
			else
			{
				Debug.LogError("[*] BallGameModel.DoPinchHitterSwap() ::: scoreboard is null");
			}

			RecreateBatter();
		}

		public void RecreateBatter()
		{
			// The old batter is deactivated and taken out of the runner dispatcher as inactive
			// before the objects are rebuilt.
			CurrentBatter.SetActive(false);
			RunnerDispatcher.RemoveRunner(CurrentBatter, Runner.eActiveState.Inactive);

			HandleObjectsDestruction();
			// IsCreating is set before creation starts, so FinishNewBatter waits for this creation
			// pass to finish.
			IsCreating = true;
			// True for newBatter in this moment, to avoid Batter force recreateBatter (second time)
			// only cased when player force more than one sub-batter changed in one pitch
			HandleObjectsCreation(false, false, true);
			StartCoroutine(FinishNewBatter());
		}

		/// <summary>
		/// Yields once per frame until IsCreating is false, then resets the runner dispatcher for
		/// the new batter.
		/// </summary>
		private IEnumerator FinishNewBatter()
		{
			while (IsCreating)
			{
				yield return null;
			}

			RunnerDispatcher.OnPlayReset(false, true);
		}

		[RPC]
		void RPC_ReplacePitcher(int playerDataID)
		{
			// The id is looked up in the roster of the side fielding on this peer.
			eRosterType rosterType = ManagerSingleton<GlobalData>.Instance.GameSetup.GetRosterType(GetDefenseSide());
			ReplacePitcher(ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(playerDataID));
		}

		public void ReplacePitcher(PlayerData replacementPitcher)
		{
			// No current pitcher entry means this is the first pitcher set for the lineup.
			bool firstPitcherReplacement = GetCurrentPitcherEntry() == null;

			// Sends the RPC only when IsNetworkObserver and firstPitcherReplacement differ. A
			// later replacement is therefore sent by an observer, and the first pitcher by a
			// non-observer.
			if ((IsNetworkObserver && !firstPitcherReplacement) || (firstPitcherReplacement && !IsNetworkObserver))
			{
				SendRPC("RPC_ReplacePitcher", RPCMode.Others, replacementPitcher.Id);
			}

			LineupCard defenseLineup = GetDefenseLineup();
			defenseLineup.ReplacePitcher(replacementPitcher, ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(GetDefenseSide()));

			// The at bat's pitcher is updated only for a replacement, not for the first pitcher.
			if (!firstPitcherReplacement)
			{
				CurrentAtBat.Pitcher = replacementPitcher;
			}

			OnPitcherSubstitution(firstPitcherReplacement);

			// Reset for the new pitcher; EndPlay sets it true again after a completed at bat or a
			// half-inning end.
			CurrentPitcherHasFacedOneBatter = false;
		}

		public LineupCard GetDefenseLineup()
		{
			// Top of the inning: home fields and away bats; bottom swaps them.
			return InningSide == InningSide.Top ? HomeLineupCard : AwayLineupCard;
		}

		public LineupCard GetOffenseLineup()
		{
			return InningSide == InningSide.Top ? AwayLineupCard : HomeLineupCard;
		}

		public LineupCard GetLineup(TeamSide side)
		{
			// Any side other than Home or Away, such as None, gives null.
			switch (side)
			{
				case TeamSide.Home: return HomeLineupCard;
				case TeamSide.Away: return AwayLineupCard;
				default: return null;
			}
		}

		public TeamSide GetOffenseSide()
		{
			return (TeamSide)(InningSide == InningSide.Top ? 1 : 0);
		}

		public TeamSide GetDefenseSide()
		{
			return (TeamSide)(InningSide == InningSide.Top ? 0 : 1);
		}

		public bool IsHomeTeamPitching()
		{
			return GetDefenseSide() == TeamSide.Home;
		}

		public int GetTeamBatterIndex(TeamSide teamSide)
		{
			// Batting practice with a forced batter always returns the configured index, whatever
			// the team side.
			if (ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPractice == true &&
				ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPracticeForceCurrentBatter == true)
			{
				return ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPracticeBatterIndex;
			}

			return teamSide == TeamSide.Home ? HomeTeamCurrentBatterIndex : AwayTeamCurrentBatterIndex;
		}
			
		public void DebugForceBatterOut()
		{
			CurrentAtBat.ApplyPlayResult(PlayResult.BallInPlay);
			OnOut(CurrentBatter, eOutType.StrikeOut, Outs);
		}

		/// <summary>
		/// Returns fielders ordered from closest to farthest from where the ball's trajectory
		/// leaves the field, measured on the XZ ground plane.
		/// </summary>
		private List<Fielder> GetOrderedFieldersDistanceFromFence(FielderCollection availableFielders)
		{
			// get point on the ground where the ball will go past the outfield
			Vector2 landingPosition = Baseball.Trajectory.GetPosition(Baseball.Trajectory.OutsideTime).ToVector2XZ();

			// get distance between each fielder and landing position
			List<Pair<Fielder, float>> distancesFromLanding = new List<Pair<Fielder, float>>();
			foreach (Fielder fielder in availableFielders)
			{
				// Squared distance gives the same order as real distance without a square root.
				distancesFromLanding.Add(new Pair<Fielder, float>(fielder, (fielder.GetPosition().ToVector2XZ() - landingPosition).sqrMagnitude));
			}

			// order from closest to furthest
			distancesFromLanding.Sort(delegate (Pair<Fielder, float> f1, Pair<Fielder, float> f2)
			{
				return f1.Second.CompareTo(f2.Second);
			});

			// put into output
			List<Fielder> result = new List<Fielder>();
			distancesFromLanding.ForEach(p => result.Add(p.First));

			return result;
		}

		#region debug

		[DebugMenuInvoke("Toggle Fielder Info Tips")]
		private void ToggleInfoTips()
		{
			_showInfoTip = !_showInfoTip;
			foreach (Fielder fielder in FielderCollection)
			{
				fielder.ToggleInfoTip(_showInfoTip);
			}
		}

		[DebugMenuInvoke("Inc number outs")]
		private void IncNumberOutsCheat()
		{
			// Stops at two outs, so this cheat alone never ends a half inning.
			if (Outs < 2)
			{
				Outs++;
			}
		}

		[DebugMenuInvoke("Dec number outs")]
		private void DecNumberOutsCheat()
		{
			if (Outs > 0)
			{
				Outs--;
			}
		}

		[DebugMenuInvoke("End half inning")]
		private void EndHalfInningCheat()
		{
			// Sets three outs and then reports a strikeout, sending the out through the normal
			// OnOut handling.
			Outs = 3;
			CurrentAtBat.ApplyPlayResult(PlayResult.BallInPlay);
			OnOut(CurrentBatter, eOutType.StrikeOut, Outs);
		}

		[DebugMenuInvoke("Runner walk")]
		private void BaseOnBallCheat()
		{
			Fielder pitcher = FielderCollection.Get(eDefensePosition.ke_Pitcher);
			pitcher.SetIdle();
			// fake pitches until bb is issued
			while (CurrentAtBat.Balls < 4)
			{
				CurrentAtBat.ApplyPlayResult(PlayResult.Ball);
			}
			DispatchOffenseEvent(eOffenseEvent.Walk);
			pitcher.Reset();
		}

		[DebugMenuInvoke("Home team wins")]
		private void HomeTeamWins()
		{
			// The in-progress save is marked invalid before forcing the result.
			ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveGameInProgress.IsDataValid = false;
			_isForceWinEnabled = true;
			// Adds the away total plus one to home's current inning, so home ends strictly ahead.
			// For example, home 2 and away 4 adds 5, giving 7 to 4.
			Score.AddRunsToInning(Score.GetTotalTeamRuns(TeamSide.Away) + 1, Inning, TeamSide.Home);
			EndGame(eGameOverType.MercyEnding);
		}

		[DebugMenuInvoke("Away team wins")]
		private void AwayTeamWins()
		{
			ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveGameInProgress.IsDataValid = false;
			_isForceWinEnabled = true;
			// Adds the home total plus one to away, so GetWinningTeam's home-must-lead test fails
			// and away is the winner.
			Score.AddRunsToInning(Score.GetTotalTeamRuns(TeamSide.Home) + 1, Inning, TeamSide.Away);
			EndGame(eGameOverType.MercyEnding);
		}

		[DebugMenuInvoke("HomeRun Cutscene")]
		private void HomeRunCutscene()
		{
		}

		[DebugMenuInvoke("Toggle Fielding Always Error")]
		private void ToggleAlwaysError()
		{
			_alwaysErrorCheat = !_alwaysErrorCheat;
		}

		[DebugMenuInvoke("Toggle Infinite Fielding")]
		private void ToggleInfiniteFielding()
		{
			_infiniteFieldingCheat = !_infiniteFieldingCheat;
		}

		[DebugMenuInvoke("Toggle No End Half Inning")]
		private void ToggleNoEndHalfInning()
		{
			_noEndHalfInnind = !_noEndHalfInnind;
		}

		[DebugMenuInvoke("adding 1 run to away team")]
		private void AddOneRunAwayTeam()
		{
			Score.AddRunsToInning(1, Inning, TeamSide.Away);
			UIScreenFactory.HUDMenuViewInstance.SetTeamRunScore((uint)Score.GetTotalTeamRuns(TeamSide.Away), false);
		}

		[DebugMenuInvoke("adding 1 run to local team")]
		private void AddOneRunLocalTeam()
		{
			Score.AddRunsToInning(1, Inning, TeamSide.Home);
			UIScreenFactory.HUDMenuViewInstance.SetTeamRunScore((uint)Score.GetTotalTeamRuns(TeamSide.Home), true);
		}

		[DebugMenuInvoke("Batter don't move")]
		private void ToggleBatterDontMove()
		{
			BatterDontMove = !BatterDontMove;
		}

		[DebugMenuInvoke("Always pitch straight")]
		private void ToggleAlwaysPitchStraight()
		{
			AlwaysPitchStraight = !AlwaysPitchStraight;
		}

		[DebugMenuInvoke("Always hit homerun")]
		private void ToggleAlwaysHitHomeRun()
		{
			Baseball.AlwaysHitHomeRun = !Baseball.AlwaysHitHomeRun;
		}

		[DebugMenuInvoke("Always throw strikes")]
		private void ToggleAlwaysThrowStrikes()
		{
			AlwaysThrowStrikes = !AlwaysThrowStrikes;
		}

		[DebugMenuInvoke("IncrementInning")]
		private void IncrementInning()
		{
			// Moves only the inning number, leaving the half side and outs unchanged.
			++Inning;
			// set cheat version of inning count here
			_currentInningCheat = Inning + 1;
			UIScreenFactory.HUDMenuViewInstance.SetInningCount(Inning + 1, InningSide == InningSide.Top);
		}

		[DebugMenuInvoke("Toggle No AI Fielder Reaction")]
		private void ToggleNoAIFielderReaction()
		{
			_noAIFielderReactionCheat = !_noAIFielderReactionCheat;
		}

		[DebugMenuInvoke("Trigger Ai Substitution")]
		private void TriggerAiSubstitution()
		{
			// use whichever system is in control
			if (_aiPitcherSubstitutionController != null)
			{
				// detect once more to make sure substitution is valid
				DispatchOnForceAIPitcherSelect();
			}
			else if (_aiBatterSubstitutionController != null)
			{
				_aiBatterSubstitutionController.ForceSubstitution = true;
				DispatchAiBatterReadyToListen();
			}
		}
			
		#endregion
	}
}
