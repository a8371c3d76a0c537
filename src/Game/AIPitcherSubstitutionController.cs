/*
 * Decides when a computer-controlled defense replaces its pitcher and which pitcher comes in, then
 * announces the choice through BallGameModel.DispatchOnAiPitcherSelect. After each play reset,
 * restored game or non-forced substitution, the controller rebinds to the current AI pitcher's
 * OnReadyToSwitch event. That event runs ShouldSubstitutePitcher, and a yes goes to
 * ComputePitcherWhichWillSubstitute, while a forced request skips the checks and goes straight to
 * selection. Selection prefers the closer late in a save situation and otherwise filters the
 * available pitchers by stamina and rotation slot. CurrentAtBat.WasAIPitcherSubMade limits
 * unforced substitutions to one per at-bat, and Dispose must be called to drop every subscription.
 */
using UnityEngine;
using System.Collections.Generic;
using GameFramework;
using GameFramework.debug;

namespace Game
{
	public class AIPitcherSubstitutionController
	{
		/// <summary>
		/// When true, OnReadyToSwitch ignores the pitcher entirely; a non-forced substitution
		/// clears it.
		/// </summary>
		private bool _ignorePlayResetUntilPitcherSubstitution;
		/// <summary>
		/// The single pitcher controller whose OnReadyToSwitch is subscribed; ListenToPitcher swaps
		/// it and Dispose unsubscribes from it.
		/// </summary>
		private AiPitcherController _lastListenedPitcherController = null;

		/// <summary>
		/// Registers for the model's events; the handlers stay attached until Dispose removes them.
		/// </summary>
		public AIPitcherSubstitutionController()
		{
			ManagerSingleton<BallGameModel>.Instance.OnPlayReset += OnPlayReset;
			ManagerSingleton<BallGameModel>.Instance.OnRestoreInProgressGame += OnRestoreInProgressGame;
			ManagerSingleton<BallGameModel>.Instance.OnPitcherSubstitution += OnPitcherSubstitution;
			ManagerSingleton<BallGameModel>.Instance.OnForceAIPitcherSelect += OnForceAIPitcherSelect;
			_ignorePlayResetUntilPitcherSubstitution = false;
		}

		/// <summary>
		/// Inning 8 is what the debug messages call the 9th, and the test uses &gt;= so extra
		/// innings count too; from there a save situation sends the choice toward the closer.
		/// forcedSub is passed down so a forced request still yields a pitcher when no better
		/// choice exists.
		/// </summary>
		private void ComputePitcherWhichWillSubstitute(bool forcedSub)
		{
			if(ManagerSingleton<BallGameModel>.Instance.Inning >= 8 &&
				IsSaveSituation())
			{
				PlayerData closerPitcher = ManagerSingleton<BallGameModel>.Instance.GetDefenseLineup().GetCloserPitcher();
				if(closerPitcher != null)
				{
					// SubForCloserPitcher reads the closer again and can still fall back to a
					// relief pitcher when the closer is tired.
					SubForCloserPitcher(forcedSub);
				}
				else //no closer, bring in last resort pitcher
				{
					SubForReliefPitcher(forcedSub);
				}
			}
			else //reguler relief pitcher
			{
				SubForReliefPitcher(forcedSub);
			}
		}

		/// <summary>
		/// Removes the same four handlers the constructor added plus the pitcher subscription, so
		/// the controller receives no further callbacks.
		/// </summary>
		public void Dispose()
		{
			ManagerSingleton<BallGameModel>.Instance.OnPlayReset -= OnPlayReset;
			ManagerSingleton<BallGameModel>.Instance.OnRestoreInProgressGame -= OnRestoreInProgressGame;
			ManagerSingleton<BallGameModel>.Instance.OnPitcherSubstitution -= OnPitcherSubstitution;
			ManagerSingleton<BallGameModel>.Instance.OnForceAIPitcherSelect -= OnForceAIPitcherSelect;

			if(_lastListenedPitcherController != null)
			{
				_lastListenedPitcherController.OnReadyToSwitch -= OnReadyToSwitch;
			}
		}

		/// <summary>
		/// A forced request bypasses ShouldSubstitutePitcher and the one-per-at-bat guard in
		/// OnReadyToSwitch.
		/// </summary>
		private void OnForceAIPitcherSelect()
		{
			ComputePitcherWhichWillSubstitute(true);
		}

		/// <summary>
		/// Forced substitutions are ignored here; only a normal one clears the ignore flag and
		/// rebinds to the pitcher who just entered.
		/// </summary>
		private void OnPitcherSubstitution(bool forcedSubstitution)
		{
			if(forcedSubstitution == false)
			{
				_ignorePlayResetUntilPitcherSubstitution = false;
				ListenToPitcher();
			}
		}
		
		private void OnPlayReset(bool newHalfInning, bool newBatter)
		{
			ListenToPitcher();
		}
		
		private void OnRestoreInProgressGame()
		{
			ListenToPitcher();
		}
		
		/// <summary>
		/// Detaching before attaching keeps exactly one OnReadyToSwitch subscription, so repeated
		/// play resets never stack handlers. The cast yields null when the pitcher's controller is
		/// not an AiPitcherController, and then nothing is listened to until the next rebind.
		/// </summary>
		private void ListenToPitcher()
		{
			if(_lastListenedPitcherController != null)
			{
				_lastListenedPitcherController.OnReadyToSwitch -= OnReadyToSwitch;
			}
			
			_lastListenedPitcherController = ManagerSingleton<BallGameModel>.Instance.GetFielder(eDefensePosition.ke_Pitcher).PitcherController as AiPitcherController;
			
			if(_lastListenedPitcherController != null)
			{
				_lastListenedPitcherController.OnReadyToSwitch += OnReadyToSwitch;
			}
		}
		
		private void OnReadyToSwitch()
		{
			// WasAIPitcherSubMade is set by every successful selection below, so once a pitcher is
			// chosen no further unforced change happens in the same at-bat.
			if(_ignorePlayResetUntilPitcherSubstitution == true ||
				ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.WasAIPitcherSubMade == true)
			{
				return;
			}
			
			if(ShouldSubstitutePitcher() == true)
			{
				ComputePitcherWhichWillSubstitute(false);
			}
		}

		/// <summary>
		/// Chooses a relief pitcher from the available ones. When no choice is found, a forced
		/// request still dispatches the first available pitcher; an unforced one dispatches
		/// nothing.
		/// </summary>
		private void SubForReliefPitcher(bool forcedSub)
		{
			LineupCard defenseLineup = ManagerSingleton<BallGameModel>.Instance.GetDefenseLineup();
			AttributeEditorContext context = ManagerSingleton<BallGameModel>.Instance.AttributeContext;
			TeamSide defenseSide = ManagerSingleton<BallGameModel>.Instance.GetDefenseSide();
			
			int offenseScore = ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(defenseSide.OtherSide());
			int defenseScore = ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(defenseSide);
			// Positive when the defense trails: offense 5, defense 2 gives 3.
			int scoreDifference = offenseScore - defenseScore;
			int inning = (int)ManagerSingleton<BallGameModel>.Instance.Inning;
			// Clamped to at least 1, so inning 8 and any later inning both give 1.
			int inningsLeft = 9 - inning;
			if(inningsLeft < 1)
				inningsLeft = 1;
			
			// Stays null for an All-Star team in franchise or postseason mode.
			TeamPlayerStats teamStats = null;
			if(ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Franchise ||
				ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Postseason)
			{
				ISeason season = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;
				eTeam team = ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(defenseSide);
				if(team.IsAllStar() == false)
					teamStats = season.GetTeamPlayerStatsForTeam(team);
			}
			else
			{
				teamStats = ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeamPlayerStats(defenseSide);
			}

			PlayerData pitcherForSub = null;

			//first we will grab all pitchers
			List<RBITeam.PitcherInfo> availPitchers = defenseLineup.GetAvailablePitchers();
			//then we will reduce that list down to all the pitchers that can substitute
			List<RBITeam.PitcherInfo> pitchersWithEnoughStamina = PitcherSubstitutionUtility.FilterPitchersByStaminaThreshold(availPitchers, 
				defenseLineup, teamStats);
			// A RotationPosition of -1 marks a pitcher outside the rotation. This list is built
			// from every available pitcher, not just those with enough stamina.
			List<RBITeam.PitcherInfo> pitchersWithoutRotationPosition = PitcherSubstitutionUtility.FilterPitchersByPredicate(availPitchers, 
				delegate(RBITeam.PitcherInfo a) {
					return a.RotationPosition == -1;
				});

			// With a 16-player roster the rotation filter is dropped and the fallback list becomes
			// the stamina-filtered list.
			if(ManagerSingleton<GlobalData>.Instance.RosterSize == 16)
				pitchersWithoutRotationPosition = pitchersWithEnoughStamina;

			// No pitcher passes the stamina filter, so the best is taken from the non-rotation
			// fallback list instead.
			if(pitchersWithEnoughStamina.Count == 0)
			{
				pitcherForSub = PitcherSubstitutionUtility.SelectFinalPitcher(pitchersWithoutRotationPosition, teamStats, 
					defenseLineup.RosterType, inningsLeft, scoreDifference, false);

				if(pitcherForSub != null)
				{
					PitcherSubstitutionUtility.PrintPitcherSubDebugInfo("There was no pitcher in our list that met the stamina requirements " 
						+ "to be eligable for substitution, pitcher with id: "+pitcherForSub.Id+" is the best pitcher for substituion");
				}
				else
				{
					PitcherSubstitutionUtility.PrintPitcherSubDebugInfo("No valid pitcher for substitution");
				}
			}
			else
			{
				
				// With a 25-player roster, pitchers holding a rotation slot are removed even if
				// rested; if that empties the list, no pitcher is chosen here.
				if(ManagerSingleton<GlobalData>.Instance.RosterSize == 25)
					pitchersWithEnoughStamina = PitcherSubstitutionUtility.FilterPitchersByPredicate(pitchersWithEnoughStamina, 
						delegate(RBITeam.PitcherInfo a) {
							return a.RotationPosition == -1;
						});
					
				
				if(pitchersWithEnoughStamina.Count > 0)
				{
					pitcherForSub = PitcherSubstitutionUtility.SelectSubstitutePitcher(pitchersWithEnoughStamina, pitchersWithoutRotationPosition, 
					                              defenseSide, defenseLineup.RosterType, teamStats, scoreDifference, inning, false);
				}
			}
			
			// Marking the at-bat before dispatching keeps OnReadyToSwitch from starting a second
			// substitution.
			if(pitcherForSub != null)
			{
				ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.WasAIPitcherSubMade = true;
				ManagerSingleton<BallGameModel>.Instance.DispatchOnAiPitcherSelect(pitcherForSub);
			}
			else if(forcedSub)
			{
				ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.WasAIPitcherSubMade = true;
				
				//if we can't find a suitable pitcher select the awesome one
				PlayerListStats playerStats =  ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(defenseLineup.RosterType);
				// Takes the first entry of GetAvailablePitchers and looks up its PlayerData by id
				// in the roster type's player list.
				PlayerData pitcherToUse = playerStats.GetPlayer(defenseLineup.GetAvailablePitchers()[0].PlayerId);
				
				ManagerSingleton<BallGameModel>.Instance.DispatchOnAiPitcherSelect(pitcherToUse);
			}
		}

		/// <summary>
		/// Brings in the closer only when his saved stamina, scaled by 100 to a percentage, is
		/// strictly above SubPitcherMinStaminaPercent; otherwise hands off to SubForReliefPitcher.
		/// With no closer, only a forced request falls back to a relief pitcher.
		/// </summary>
		void SubForCloserPitcher(bool forcedSub)
		{
			PlayerData closerPitcher = ManagerSingleton<BallGameModel>.Instance.GetDefenseLineup().GetCloserPitcher();
			
			if(closerPitcher != null)
			{
				TeamPlayerStats teamStat = ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeamPlayerStats(ManagerSingleton<BallGameModel>.Instance.GetDefenseSide());
				PlayerStats closerStats = teamStat.GetPlayerStatsRecord(closerPitcher.Id);

				float percentStaminaLeft = ((closerStats.SavedStamina/closerStats.MaxStamina) * 100.0f);

				if(percentStaminaLeft > ManagerSingleton<BallGameModel>.Instance.AttributeContext.SubPitcherMinStaminaPercent)
				{					
					ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.WasAIPitcherSubMade = true;
					ManagerSingleton<BallGameModel>.Instance.DispatchOnAiPitcherSelect(closerPitcher);	
				}
				else
				{
					//if closer's energy is low select based off ERA
					SubForReliefPitcher(forcedSub);
				}
			}
			else if(forcedSub)
			{
				SubForReliefPitcher(forcedSub);	
			}
		}

		/// <summary>
		/// Returns whether the current pitcher should leave, checked at a 0-0 count only. Order
		/// matters: a starter's no-hitter with a lead and a starter's shutout in the 9th keep him
		/// in before the save-situation check runs, and only after all three does the stamina and
		/// earned-run test in PitcherSubstitutionUtility decide.
		/// </summary>
		private bool ShouldSubstitutePitcher()
		{
			//This is the normal check, we dont fired substitution requires during a pitch
			if(ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.Balls != 0 ||
				ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.Strikes != 0)
			{
				return false;
			}
			
			LineupCard defenseLineup = ManagerSingleton<BallGameModel>.Instance.GetDefenseLineup();
		
			// The first used pitcher is the starter; starter below holds whoever pitches now, so
			// isStillStaring is true only while the two ids match.
			LineupCard.PitcherEntry starterEntry = defenseLineup.UsedPitchers[0];
			Fielder starter = ManagerSingleton<BallGameModel>.Instance.GetFielder(eDefensePosition.ke_Pitcher);
			
			bool isStillStaring = starter.PlayerData.Id == starterEntry.PlayerData.Id;
			TeamSide defensiveTeamSide = ManagerSingleton<BallGameModel>.Instance.GetDefenseSide();
			
			PlayerStats starterStats = ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeamPlayerStats(defensiveTeamSide).GetPlayerStatsRecord(starter.PlayerData.Id);

			//if you are throwing a no hitter leave the pitcher in
			if(isStillStaring == true && starterStats.HitsAgainst == 0 && 
				(ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(defensiveTeamSide) - ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(defensiveTeamSide.OtherSide())) > 0 )
			{
				PitcherSubstitutionUtility.UpdatePitcherSubDebugInfo("Starter is working on a no-hitter");
				return false;
			}
			else if(isStillStaring == true && ManagerSingleton<BallGameModel>.Instance.Inning == 8 && 
				ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(defensiveTeamSide.OtherSide()) == 0)
			{
				PitcherSubstitutionUtility.UpdatePitcherSubDebugInfo("Starter has a shutout in the 9th");
				return false;
			}
			else if(ManagerSingleton<BallGameModel>.Instance.Inning == 8 && IsSaveSituation() == true)
			{
				//in the 9th, go for the closer
				if(defenseLineup.GetCloserPitcher() != null)
				{
					PitcherSubstitutionUtility.UpdatePitcherSubDebugInfo("9th and SAVE SITUATION\nTime to bring in the closer");
					return true;
				}
				else
				{
					//if we don't have a closer
					int closerPlayerId = -1;
					// Without an assigned closer, looks in the roster for the pitcher holding the
					// closer rotation slot; closerPlayerId stays -1 when none does.
					for(int i=0; i<defenseLineup.TeamRosterData.Pitchers.Count; ++i)
					{
						if( defenseLineup.TeamRosterData.Pitchers[i].RotationPosition == RBITeam.kCloserPitcherRotationPosition)
						{
							closerPlayerId = defenseLineup.TeamRosterData.Pitchers[i].PlayerId;
							break;
						}
					}
					
					// If that pitcher is already on the mound he stays; otherwise a change is
					// requested.
					if(closerPlayerId == starter.PlayerData.Id )
					{
						PitcherSubstitutionUtility.UpdatePitcherSubDebugInfo("9th and SAVE SITUATION\nCloser currently pitching");
						return false;
					}
					else
					{
						PitcherSubstitutionUtility.UpdatePitcherSubDebugInfo("9th and SAVE SITUATION\nCloser not available");
						return true;
					}
					
				}
			}

			// Earned runs charged to the current pitcher, passed along with his current and
			// maximum stamina.
			int earnedRuns = ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeamPlayerStats(ManagerSingleton<GlobalData>.Instance.GameSetup.GetDefenseTeamSide()).GetPlayerStatsRecord(starter.PlayerData.Id).EarnedRuns;

			return PitcherSubstitutionUtility.ShouldPitcherSubstituteBasedOnRAT(starter.GamePlayerData.Stamina, 
				starterStats.MaxStamina, earnedRuns);
		}

		
		/// <summary>
		/// A lead counts as a save situation when there are no outs and it is at most 3, or else
		/// when it is at most the number of active runners plus 1. With a lead of 3, one out and
		/// two runners, 3 &lt;= 3 gives true; a lead of 2 with one out and empty bases gives false.
		/// A tied or trailing defense is never in a save situation.
		/// </summary>
		private bool IsSaveSituation()
		{
			bool isSaveSituation = false;
			
			TeamSide defenseSide = ManagerSingleton<BallGameModel>.Instance.GetDefenseSide();
			int defenseScore = ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(defenseSide);
			int scoreDifference = defenseScore - ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(defenseSide.OtherSide());
			
			//If a pitching team is ahead with the tying run on the on deck, at the plate or on base, then save situation
			if (scoreDifference > 0)
			{
				//With no outs a lead of up to 3 runs is a save situation
				if(ManagerSingleton<BallGameModel>.Instance.Outs == 0 && scoreDifference <= 3)
				{
					isSaveSituation = true;
				}
				else
				{
					//If the score difference is less than the number of runners on base + 2
					if(scoreDifference <= (ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ActiveRunners.Count + 1))
					{
						isSaveSituation = true;
					}
				}
			}
			
			return isSaveSituation;
		}
	}
}
