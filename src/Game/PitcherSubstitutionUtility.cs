/*
 * Chooses a relief pitcher through a chain of list filters and scoring passes, driven by tunables
 * read from the SimDataContext and AttributeContext singletons. SelectSubstitutePitcher is the
 * entry point. Early in the game, or when the run deficit exceeds the innings left, it keeps
 * pitchers whose saved stamina covers the remaining innings and then picks by aggregate. When none
 * qualify it falls back to SelectFinalPitcher over all relievers; otherwise it picks the highest
 * aggregate directly. Stamina is compared as a SavedStamina/MaxStamina percentage in most places,
 * but as raw SavedStamina in FilterPitchersByStaminaToFinishGame.
 * ShouldPitcherSubstituteBasedOnRAT separately rolls whether to substitute at all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public static class PitcherSubstitutionUtility
    {
		/// <summary>
		/// Builds a new list in input order and leaves the input list unchanged.
		/// </summary>
		public static List<RBITeam.PitcherInfo> FilterPitchersByPredicate(List<RBITeam.PitcherInfo> pitchers, Func<RBITeam.PitcherInfo, bool> predicate)
		{
      List<RBITeam.PitcherInfo> filteredPitchers = new List<RBITeam.PitcherInfo>();
      for(int i = 0; i < pitchers.Count; i ++)
      {
        if (predicate(pitchers[i]))
        {
          filteredPitchers.Add(pitchers[i]);
        }
      }
			return filteredPitchers;
		}

		/// <summary>
		/// Keeps every pitcher tied at the highest stamina percentage. Example: 80, 90, 90 adds the
		/// first, clears it for the 90, then appends the second 90, giving two pitchers.
		/// highestStamina starts at 0, so a list where every pitcher is at 0% returns empty.
		/// </summary>
		public static List<RBITeam.PitcherInfo> SelectPitchersWithHighestStaminaPercentage(List<RBITeam.PitcherInfo> pitchers, TeamPlayerStats teamStats)
		{
			List<RBITeam.PitcherInfo> newPitchers = new List<RBITeam.PitcherInfo>();
			PlayerStats stats;
			float highestStamina = 0;
			for(int i = 0; i < pitchers.Count; i ++)
			{
				stats = GetPlayerTeamStats(teamStats, pitchers[i].PlayerId);
				float stamina = (stats.SavedStamina / stats.MaxStamina) * 100;
				if(stamina > highestStamina)
				{
					highestStamina = stamina;
					newPitchers.Clear();
					newPitchers.Add(pitchers[i]);
				}
				else if(stamina == highestStamina)
					newPitchers.Add(pitchers[i]);
			}
			return newPitchers;
		}
		
		/// <summary>
		/// Thresholds are tried in list order, and each pass appends every bullpen pitcher strictly
		/// above that threshold. The list is not cleared between passes. Example: thresholds [80,
		/// 50] and pitchers at 90% and 60%: pass 80 adds the 90% pitcher (count 1, so it
		/// continues), and pass 50 adds both, giving three entries and stopping. A null or empty
		/// threshold list returns an empty list.
		/// </summary>
		public static List<RBITeam.PitcherInfo> FilterPitchersByStaminaThreshold(List<RBITeam.PitcherInfo> pitchersToFilter, LineupCard lineupCard, TeamPlayerStats teamStats)
		{
      AttributeEditorContext attributeSettings = ManagerSingleton<BallGameModel>.Instance.AttributeContext;
			PlayerStats stats;
			List<RBITeam.PitcherInfo> bullpenPitchers = lineupCard.GetAvailablePitchers();
			List<float> staminaFilterThresholds = ManagerSingleton<GlobalData>.Instance.SimDataContext.StaminaFilterThresholds;

			List<RBITeam.PitcherInfo> newPitchers = new List<RBITeam.PitcherInfo>();
			if(staminaFilterThresholds != null && staminaFilterThresholds.Count > 0)
			{
				for(int i = 0; i < staminaFilterThresholds.Count; i ++)
				{
					for(int j = 0; j < bullpenPitchers.Count; j ++)
					{
						stats = GetPlayerTeamStats(teamStats, bullpenPitchers[j].PlayerId);
						if(((stats.SavedStamina / stats.MaxStamina) * 100f) > staminaFilterThresholds[i])
							newPitchers.Add(bullpenPitchers[j]);
					}
					if(newPitchers.Count > 1)
					{
						PrintPitcherSubDebugInfo("Found pitchers with stamina greater than " + staminaFilterThresholds[i] + "%");
						break;
					}
					else
						PrintPitcherSubDebugInfo("Could not find pitchers with stamina greater than " + staminaFilterThresholds[i] + "%");
				}
			}
			return newPitchers;
		}
		
		/// <summary>
		/// The highest stamina percentage wins, and ties go to the higher aggregate; on a full tie
		/// the earlier pitcher stays selected. teamStats is read directly rather than through
		/// GetPlayerTeamStats, so it must be non-null here.
		/// </summary>
		public static PlayerData SelectPitcherByStaminaAndAggregate(List<RBITeam.PitcherInfo> pitchers, TeamPlayerStats teamStats, eRosterType rosterType, bool isSimulation = false)
		{
			PlayerData player = null;
			float stamina = 0;
			float highestStamina = 0;
			int aggregate = 0;
			int highestAggregate = 0;
			PlayerStats stats;
      string pitcherList = string.Empty;

			for(int i = 0; i < pitchers.Count; i ++)
			{
				stats = teamStats.GetPlayerStatsRecord(pitchers[i].PlayerId);
				stamina = stats.SavedStamina / stats.MaxStamina * 100;
				PlayerData tempPlayer = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(pitchers[i].PlayerId);
				aggregate = CalculatePitcherAggregate(tempPlayer, isSimulation);
        // The descriptive line per pitcher is built only when the debug flag is on; otherwise
        // pitcherList stays empty in the final log.
        if(ManagerSingleton<BallGameModel>.Instance.ShowPitcherSubDebugInfo)
          pitcherList += "    Pitcher " + tempPlayer.FirstName + " " + tempPlayer.LastName + " (ID: " + pitchers[i].PlayerId + ") and rotation position: " + pitchers[i].RotationPosition + " Stamina %: " + stats.SavedStamina / stats.MaxStamina * 100 + " Agg: " + aggregate + "\n";
				if(stamina > highestStamina)
				{
					player = tempPlayer;
					highestStamina = stamina;
					highestAggregate = aggregate;
				}
				else if(stamina == highestStamina)
				{
					if(aggregate > highestAggregate)
					{
						player = tempPlayer;
						highestStamina = stamina;
						highestAggregate = aggregate;
					}
				}
			}
			PrintPitcherSubDebugInfo("The following is the list of filtered pitchers which were considered for substitution:\n" + pitcherList + "\nSelected pitcher is: " + player.FirstName + " " + player.LastName + " (ID: " + player.Id);
			return player;
		}
		
		/// <summary>
		/// Reads pitchers[0] before the loop, so the list must be non-empty. Seeding
		/// possibleAggregate with the first pitcher's own score means it always passes the first
		/// comparison, so player is set for any non-empty list.
		/// </summary>
		public static PlayerData SelectPitcherByAggregate(List<RBITeam.PitcherInfo> pitchers, TeamPlayerStats teamStats, eRosterType rosterType, bool best, bool isSimulation = false)
		{
			PlayerData player = null;
			PlayerStats stats;
      string pitcherList = string.Empty;
      PlayerData temp = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(pitchers[0].PlayerId);
      int aggregate = 0;
      int possibleAggregate = CalculatePitcherAggregate(temp, isSimulation);

			for(int i = 0; i < pitchers.Count; i ++)
			{
				stats = GetPlayerTeamStats(teamStats, pitchers[i].PlayerId);
				temp = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(pitchers[i].PlayerId);
				aggregate = CalculatePitcherAggregate(temp, isSimulation);
        if(ManagerSingleton<BallGameModel>.Instance.ShowPitcherSubDebugInfo)
          pitcherList += "    Pitcher " + temp.FirstName + " " + temp.LastName + " (ID: " + pitchers[i].PlayerId + ") and rotation position: " + pitchers[i].RotationPosition + " Stamina %: " + stats.SavedStamina / stats.MaxStamina * 100 + " Agg: " + aggregate + "\n";
				// Because of >= and <=, the later pitcher wins a tie. Example with best true and
				// aggregates 50, 70, 70: the seed is 50, the first pitcher is picked, then the
				// second, then the third.
				if(best == true)
				{
					if(aggregate >= possibleAggregate)
					{
						player = temp;
						possibleAggregate = aggregate;
					}
				}
				else
				{
					if(aggregate <= possibleAggregate)
					{
						player = temp;
						possibleAggregate = aggregate;
					}
				}
			}
			if(player != null)
				PrintPitcherSubDebugInfo("The following is the list of filtered pitchers which were considered for substitution:\n" + pitcherList + "\nSelected pitcher is: " + player.FirstName + " " + player.LastName + " (ID: " + player.Id);
			else
				PrintPitcherSubDebugInfo("SelectPitcherByAggregate was unable to select a pitcher. Pitcher list size was: " + pitchers.Count);
			return player;
		}
		
		public static PlayerData SelectSubstitutePitcher(List<RBITeam.PitcherInfo> filteredPitchers, List<RBITeam.PitcherInfo> allReliefPitchers, TeamSide pitchingSide, eRosterType rosterType, TeamPlayerStats pitchingTeamStats, int defensiveRunsDeficit, int currentInning, bool isSimulation = false)
		{
			PlayerData player;

			// Counts from a nine-inning game, so extra innings give a negative value: in inning 10
			// it is -1, and a deficit of 0 already exceeds it.
			int inningsRemaining = 9 - currentInning;
			if (currentInning < ManagerSingleton<GlobalData>.Instance.SimDataContext.PitcherSubInningsRemainingCheck || defensiveRunsDeficit > inningsRemaining)
			{
				PrintPitcherSubDebugInfo("Doing \"Enough Stamina To Finish Game\" filter");
				filteredPitchers = FilterPitchersByStaminaToFinishGame(filteredPitchers, pitchingTeamStats, currentInning);

				// Three outcomes: exactly one pitcher can finish and is taken directly, several
				// are ranked by aggregate, and none sends selection to SelectFinalPitcher over all
				// relievers.
				if(filteredPitchers.Count == 1)
				{
					player = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(filteredPitchers[0].PlayerId);
					PrintPitcherSubDebugInfo("Only pitcher " + player.FirstName + " " + player.LastName + " (ID: " + player.Id + ") has enough stamina");
				}
				else if(filteredPitchers.Count > 1)
				{
					// When the deficit is at least PitcherSubLosingRunsMultiplier times the
					// innings left, the lowest aggregate is chosen instead of the highest.
					// Example: with a multiplier of 2, 3 innings left and a deficit of 6, it picks
					// the lowest.
					if(defensiveRunsDeficit >= ManagerSingleton<GlobalData>.Instance.SimDataContext.PitcherSubLosingRunsMultiplier * inningsRemaining)
						player = PitcherSubstitutionUtility.SelectPitcherByAggregate(filteredPitchers, pitchingTeamStats, rosterType, false, isSimulation);
					else
						player = PitcherSubstitutionUtility.SelectPitcherByAggregate(filteredPitchers, pitchingTeamStats, rosterType, true, isSimulation);
				}
				else
					player = SelectFinalPitcher(allReliefPitchers, pitchingTeamStats, rosterType, inningsRemaining, defensiveRunsDeficit, isSimulation);
			}
			else
				player = PitcherSubstitutionUtility.SelectPitcherByAggregate(filteredPitchers, pitchingTeamStats, rosterType, true, isSimulation);

			return player;
		}
		
		/// <summary>
		/// Narrows to the highest stamina percentage, then breaks ties by aggregate with the same
		/// losing-margin rule as SelectSubstitutePitcher.
		/// </summary>
		public static PlayerData SelectFinalPitcher(List<RBITeam.PitcherInfo> pitchers, TeamPlayerStats teamStats, eRosterType rosterType, int inningsRemaining, int defensiveRunsDeficit, bool isSimulation = false)
		{
			PlayerData player;
			PrintPitcherSubDebugInfo("Doing \"Highest Stamina Percentage\" filter");
			pitchers = SelectPitchersWithHighestStaminaPercentage(pitchers, teamStats);

			if(pitchers.Count > 1)
			{
				if(defensiveRunsDeficit >= ManagerSingleton<GlobalData>.Instance.SimDataContext.PitcherSubLosingRunsMultiplier * inningsRemaining)
					player = PitcherSubstitutionUtility.SelectPitcherByAggregate(pitchers, teamStats, rosterType, false, isSimulation);
				else
					player = PitcherSubstitutionUtility.SelectPitcherByAggregate(pitchers, teamStats, rosterType, true, isSimulation);
			}
			else
			{
				// Reached with zero or one pitcher; with zero, for example when every reliever is
				// at 0% stamina, indexing [0] throws ArgumentOutOfRangeException.
				player = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(pitchers[0].PlayerId);
				PrintPitcherSubDebugInfo("Pitcher " + player.FirstName + " " + player.LastName + " (ID: " + player.Id + ") had highest stamina %");
			}
			return player;
		}

		/// <summary>
		/// In a live game the score is the weighted pitch attributes times
		/// SubPitcherSelectionAggregateWeight, plus raw SavedStamina times
		/// SubPitcherSelectionStaminaWeight. SubPitcherSameHandedBonus is added when the current
		/// batter's BatSide equals the pitcher's ThrowSide. In simulation only the weighted
		/// attributes count.
		/// </summary>
		private static int CalculatePitcherAggregate(PlayerData pitcherData, bool isSimulation)
		{
      SimDataContext simSettings = ManagerSingleton<GlobalData>.Instance.SimDataContext;

      AttributeEditorContext attributeSettings = ManagerSingleton<BallGameModel>.Instance.AttributeContext;
			if(isSimulation == false)
			{
				TeamSide defSide = ManagerSingleton<BallGameModel>.Instance.GetDefenseSide();
				LineupCard currentLineup = ManagerSingleton<BallGameModel>.Instance.GetOffenseLineup();
				// The batter index comes from the side opposite the defense, which matches the
				// offense lineup read above.
				eHandedness offenseHandedness = currentLineup.GetCurrentBatterEntry(ManagerSingleton<BallGameModel>.Instance.GetTeamBatterIndex(defSide.OtherSide())).PlayerData.BatSide;
				float aggregate = (((pitcherData.PitchingStats.SpeedDiff * simSettings.PitcherSpeedDiffAggregatePercent) + (pitcherData.PitchingStats.Curve * simSettings.PitcherCurveAggregatePercent) + (pitcherData.PitchingStats.Sink * simSettings.PitcherSinkAggregatePercent) + (pitcherData.PitchingStats.GetPitchAverageSpeed(PitchSpeedType.Fast) * simSettings.PitcherFastAggregatePercent)));
				// Stamina here comes from GameSetup's stats for the defending side, not from the
				// teamStats the callers pass.
				float stamina = ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeamPlayerStats(defSide).GetPlayerStatsRecord(pitcherData.Id).SavedStamina;
				float total = aggregate * attributeSettings.SubPitcherSelectionAggregateWeight + stamina * attributeSettings.SubPitcherSelectionStaminaWeight;
				if(offenseHandedness == pitcherData.ThrowSide)
					total += attributeSettings.SubPitcherSameHandedBonus;
				// The cast truncates toward zero, so a total of 57.9 scores 57, and two pitchers
				// that close can tie.
				return (int)total;
			}
			else
				return (int)((pitcherData.PitchingStats.SpeedDiff * simSettings.PitcherSpeedDiffAggregatePercent) + (pitcherData.PitchingStats.Curve * simSettings.PitcherCurveAggregatePercent) + (pitcherData.PitchingStats.Sink * simSettings.PitcherSinkAggregatePercent) + (pitcherData.PitchingStats.GetPitchAverageSpeed(PitchSpeedType.Fast) * simSettings.PitcherFastAggregatePercent));
		}

		/// <summary>
		/// A null teamStats falls back to the active season's stats for the player's own team.
		/// </summary>
		private static PlayerStats GetPlayerTeamStats(TeamPlayerStats teamStats, int playerId)
		{
			TeamPlayerStats currentTeamStats = teamStats;
			if(currentTeamStats == null)
			{
				ISeason season = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;

				PlayerData player = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(season.RosterType).GetPlayer(playerId);
				currentTeamStats = season.GetTeamPlayerStatsForTeam(player.Team);
			}
			return currentTeamStats.GetPlayerStatsRecord(playerId);
		}
		
		// Filter based on total estimated stamina cost over remaining innings per pitcher.
		public static List<RBITeam.PitcherInfo> FilterPitchersByStaminaToFinishGame(List<RBITeam.PitcherInfo> pitcherList, TeamPlayerStats teamStats, int currentInning)
		{
			// Cost to finish, counting the current inning. Example: inning 7, 15 average pitches
			// per inning and an average cost of 2 give 15 × 2 × 3 = 90, checked with >= against
			// raw SavedStamina.
			float threshold = ManagerSingleton<GlobalData>.Instance.SimDataContext.AvgPitchesPerInning * GetAvergePitchCost(ManagerSingleton<GlobalData>.Instance.RosterSize) * ((9 - currentInning) + 1);
			List<RBITeam.PitcherInfo> goodPitcherList = new List<RBITeam.PitcherInfo>();
			for(int i = 0; i < pitcherList.Count; i ++)
			{
				PlayerStats stats = GetPlayerTeamStats(teamStats, pitcherList[i].PlayerId);
				if(stats.SavedStamina >= threshold)
					goodPitcherList.Add(pitcherList[i]);
			}
			return goodPitcherList;
		}
		
		/// <summary>
		/// First selects a runs-allowed bracket, then applies an early gate using only the last
		/// StaminaSubThresholds entry: stamina above that cutoff returns false without a roll.
		/// Otherwise the first entry in list order whose cutoff covers the current stamina sets the
		/// chance, and a roll decides. An empty StaminaSubThresholds list makes index -1 and the
		/// read throws.
		/// </summary>
		public static bool ShouldPitcherSubstituteBasedOnRAT(float currentStamina, float maxStamina, int runsAllowed)
		{
      SimDataContext simSettings = ManagerSingleton<GlobalData>.Instance.SimDataContext;
			float chance = 0;
			int index = simSettings.StaminaSubThresholds.Count - 1;
      RunsAllowedThreshold runs = new RunsAllowedThreshold() { RunsAllowed = 0, ProbabilityMultiplier = 1, StaminaMultiplier = 1 };
			
			List<RunsAllowedThreshold> runsAllowedThresholds = ManagerSingleton<GlobalData>.Instance.SimDataContext.RunsAllowedThresholds;
			// There is no break, so the last entry with RunsAllowed at or below runsAllowed is
			// kept. Example: thresholds 0, 3 and 5 with 4 runs allowed select the 3 entry; if none
			// qualify, the defaults of 1 apply.
			for(int i = 0; i < runsAllowedThresholds.Count; i ++)
			{
				if(runsAllowed >= runsAllowedThresholds[i].RunsAllowed)
					runs = runsAllowedThresholds[i];
			}

			if(runs != null)
			{
				float staminaToSub = maxStamina * ((simSettings.StaminaSubThresholds[index].StaminaPercentOfMax * runs.StaminaMultiplier)/100);
				if(currentStamina <= staminaToSub)
				{
					for(int i = 0; i < simSettings.StaminaSubThresholds.Count; i ++)
					{
						staminaToSub = maxStamina * ((simSettings.StaminaSubThresholds[i].StaminaPercentOfMax * runs.StaminaMultiplier)/100);
						if(currentStamina <= staminaToSub)
						{
							chance = (simSettings.StaminaSubThresholds[i].SubPercentChance) * runs.ProbabilityMultiplier;
							index = i;
              break;
						}
					}
					// The integer overload excludes 100, giving 0..99, so a chance of 25 returns
					// true for 26 of the 100 outcomes and a chance of 0 still returns true when
					// the roll is 0.
					int rand = UnityEngine.Random.Range(0, 100);
					if(chance >= rand)
						return true;
          return false;
				}
        return false;
			}
			else
			{
				Debug.LogError("ERROR: No Runs Agaisnt Threshold match in the RATS algorithm. Most likely due to a designer tweakable having invalid or unsorted data");
				return false;
			}
		}
		
		/// <summary>
		/// A roster size of 16 uses the Classic costs and any other size uses the Full costs; the
		/// result is their plain mean, so costs of 3, 2 and 1 give 2.
		/// </summary>
		public static float GetAvergePitchCost(int RosterSize)
		{
			float averageCost = 0f;
			float totalCost = 0f;

			if(RosterSize == 16)
			{
				totalCost = ManagerSingleton<PitchCalculator>.Instance.PitchConstants.StaminaCostFastClassic + ManagerSingleton<PitchCalculator>.Instance.PitchConstants.StaminaCostMediumClassic + ManagerSingleton<PitchCalculator>.Instance.PitchConstants.StaminaCostSlowClassic;
			}
			else
			{
				totalCost = ManagerSingleton<PitchCalculator>.Instance.PitchConstants.StaminaCostFastFull + ManagerSingleton<PitchCalculator>.Instance.PitchConstants.StaminaCostMediumFull + ManagerSingleton<PitchCalculator>.Instance.PitchConstants.StaminaCostSlowFull;
			}

			averageCost = totalCost / 3f;
			return averageCost;
		}

    /// <summary>
    /// Logs only when the debug flag is on and a HUD menu view instance exists.
    /// </summary>
    public static void PrintPitcherSubDebugInfo(string debugInfo)
    {
      if(ManagerSingleton<BallGameModel>.Instance.ShowPitcherSubDebugInfo && UIScreenFactory.HUDMenuViewInstance != null)
        Debug.Log("[PITCHER DEBUG INFO]: " + debugInfo);
    }

    public static void UpdatePitcherSubDebugInfo(string debugInfo)
    {
    }
  }
}
