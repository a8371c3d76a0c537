/*
 * Simulates a whole baseball game between two teams one at-bat at a time and writes the resulting
 * player stats into the current franchise season or the standalone postseason. SimulateAiGame
 * prepares the hit table and scoreboard, sets up pitchers, then builds lineups with InitLineups,
 * which reads the scoreboard's pitcher lists. Each pass of its loop checks for a pitching change,
 * adds power and speed weight modifiers to the hit table, and resolves a result from the batter's
 * and pitcher's aggregate ratings. It then updates the scoreboard and both players' stats, drains
 * pitcher stamina, and either changes sides or moves to the next batter. Hit-table modifiers build
 * up during an at-bat and are cleared after each check and at each change of sides, while the
 * static SimLog gathers debug text for the whole game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game {
  public class SimEngine {
    /// <summary>
    /// Static, so every SimEngine instance shares it; SimulateAiGame empties it at the start of
    /// each game, and it reaches the Unity console only when ShowDebugSimInfo is on.
    /// </summary>
    public static String SimLog = String.Empty;

    /// <summary>
    /// Copied from SimDataContext at the start of each game. When true, configured numbers replace
    /// player ratings for hit checks, power, speed and pitcher stamina.
    /// </summary>
    private bool _useDebugStats;

    private SimDataContext _simData;
    private SimEngineHitTable _hitTable;
    private SimScoreboard _scoreboard;

    /// <summary>
    /// Count comes right after the twelve real results, so its value is 12. Invalid (-1) marks an
    /// at-bat that produced no result, for example when the inning ended during the steal check.
    /// </summary>
    public enum HitResultType {
      Single, Double, Triple, HomeRun,
      FoulOut, FlyOut, LineOut, DoublePlay, TriplePlay, Walk, StrikeOut, Out,
      Count, Invalid = -1
    }

    public enum HitCheckCategories {
      HitInfoNoRunners, HitInfoWithRunners,
      Count
    }

    /// <summary>
    /// Power and speed boosts add the same weight to all three qualities, and the late-inning
    /// pitcher change lowers only Poor and Okay.
    /// </summary>
    public enum HitQualityTypes {
      Poor, Okay, Good,
      Count
    }

    public enum HitCheckWinner {
      Pitcher, Batter,
      Count
    }

    /// <summary>
    /// The same SimDataContext instance is handed to the scoreboard, so tuning values are read from
    /// one place during a game.
    /// </summary>
    public SimEngine() {
      _simData = ManagerSingleton<GlobalData>.Instance.SimDataContext;
      _hitTable = new SimEngineHitTable();
      _scoreboard = new SimScoreboard(_simData);
    }

    /// <summary>
    /// Runs one complete game and returns the final score, home first. Along the way it replaces
    /// the scoreboard's lineup cards and game stats and merges those stats into saved progress.
    /// </summary>
    public LWGameScore SimulateAiGame(eTeam homeTeam, eTeam awayTeam, eRosterType rosterType) {
      System.Diagnostics.Stopwatch simEngineGameWatch = System.Diagnostics.Stopwatch.StartNew();

      // Clears the text left by the previous game so the log describes only this one.
      SimLog = String.Empty;

      //Use this instead of the global so that we don't need to parse the debug variables when running a sim game
      _useDebugStats = _simData.UseDebugStats;
      
      // Both per-game resets must run before pitchers and lineups are set up, because later steps
      // read and write the scoreboard they reset.
      _hitTable.PrepareForGame(_simData);
      _scoreboard.PrepareForGame(homeTeam, awayTeam);

      if (_simData.ShowDebugSimInfo) {
        SimLog += "========================== START OF SIMULATION ==========================\n";
        SimLog += "@@@ Home: " + ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(homeTeam).Abbreviation +
          " Away: " + ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(awayTeam).Abbreviation + "\n";

        // The stopwatch is restarted here so its timing starts with the simulation log. It is
        // stopped under DisplaySimGameResults.
        simEngineGameWatch.Restart();
      }

      {
        _scoreboard.PreparePitchers(rosterType, TeamSide.Home);
        _scoreboard.PreparePitchers(rosterType, TeamSide.Away);

        // InitLineups also copies each player's saved stamina into the new game records, so the
        // stamina log below shows carried-over values.
        InitLineups(homeTeam, awayTeam);
      }

      //Log the starting stamina for pitchers
      if (_simData.DisplaySimPitcherSubInfo) {
        LineupCard homeLineup = _scoreboard.LineupCards[(int)TeamSide.Home];
        // The last entry of UsedPitchers is the pitcher currently in the game. At this point that
        // is the starter placed by InitLineups.
        PlayerData homePitcherData = homeLineup.UsedPitchers[homeLineup.UsedPitchers.Count - 1].PlayerData;
        SimLog += "@@@ Home pitcher starting stamina: " + _scoreboard.TeamPlayerGameStats[(int)TeamSide.Home].GetPlayerStatsRecord(homePitcherData.Id).SavedStamina + "\n";

        LineupCard awayLineup = _scoreboard.LineupCards[(int)TeamSide.Away];
        PlayerData awayPitcherData = awayLineup.UsedPitchers[awayLineup.UsedPitchers.Count - 1].PlayerData;
        SimLog += "@@@ Away pitcher starting stamina: " + _scoreboard.TeamPlayerGameStats[(int)TeamSide.Away].GetPlayerStatsRecord(awayPitcherData.Id).SavedStamina + "\n";
      }
      
      bool simGameOver = false;
      while (!simGameOver) {
        if (_simData.DisplayGameState) {
          SimLog += "=== BEGIN AT BAT ===\n";
        }

        SimScoreboard.SimPlayerInfo batter = _scoreboard.GetCurrentBatter();
        SimScoreboard.SimPlayerInfo pitcher = _scoreboard.GetCurrentPitcher();
        
        bool pitcherHasBeenSubbed = false;

        // The closer check runs first, and a closer substitution skips the stamina check for this
        // at-bat.
        if (_scoreboard.ShouldSubForCloser()) {
          if (_simData.DisplaySimPitcherSubInfo) {
            SimLog += "@@@ Subbing in the closer\n";
          }

          _scoreboard.SubInCloser();
          pitcherHasBeenSubbed = true;
        }

        //Check stamina
        if (!pitcherHasBeenSubbed) {
          // Only the last entry of StaminaSubThresholds is used here, and the list must not be
          // empty or the index -1 throws. With MaxStamina 200 and a last threshold of 25 percent,
          // checkVal is 50, so a saved stamina of 48 triggers the substitution check.
          int staminaSubThresholdsCount = _simData.StaminaSubThresholds.Count;
          float checkVal = 0f;
          if (_useDebugStats) {
            checkVal = _simData.PitcherStaminaStat * (_simData.StaminaSubThresholds[staminaSubThresholdsCount - 1].StaminaPercentOfMax / 100f);
          } else {
            checkVal = pitcher._stats.MaxStamina * (_simData.StaminaSubThresholds[staminaSubThresholdsCount - 1].StaminaPercentOfMax / 100f);
          }

          if (_simData.DisplaySimPitcherSubInfo) {
            SimLog += "@@@ Pitcher stamina check: checkVal: " + checkVal + " pitcherStamina: " + pitcher._stats.SavedStamina + "\n";
          }
          
          if (pitcher._stats.SavedStamina <= checkVal) {
            // Reaching the threshold does not guarantee a change. PitcherStaminaSubCheck reports
            // whether a new pitcher actually came in.
            pitcherHasBeenSubbed = _scoreboard.PitcherStaminaSubCheck();
            
            if (_simData.DisplaySimPitcherSubInfo) {
              SimLog += "@@@ Pitcher stamina sub result: " + pitcherHasBeenSubbed + "\n";
            }
          }
        }
        
        //Check if a pitcher has been subbed out.
        //If so, set up the new pitcher.
        if (pitcherHasBeenSubbed) {
          // The local reference still points at the old pitcher until it is read again. Without
          // this, the hit check and stamina loss below would apply to the pitcher who left.
          pitcher = _scoreboard.GetCurrentPitcher();
          // Assigned rather than incremented, so a pitcher counts as appearing in the game at most
          // once.
          pitcher._stats.PitcherGames = 1;

          // DH use is taken from the home team for both sides, as in InitLineups. Without a DH the
          // new pitcher also bats, so he is credited a batter game.
          bool usesDH = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(homeTeam).UsesDH;
          if (!usesDH) {
            pitcher._stats.BatterGames = 1;
          }
          if (_useDebugStats) {
            pitcher._stats.SavedStamina = _simData.PitcherStaminaStat;
          }

          if (_simData.DisplaySimPitcherSubInfo) {
            List<LineupCard.PitcherEntry> usedPitchers = _scoreboard.LineupCards[(int)_scoreboard.GetDefenseSide()].UsedPitchers;
            string pitcherType;
            if (usedPitchers.Count == 2) {
              pitcherType = "Starter";
            }
            else {
              pitcherType = "Reliever";
            }
            SimLog += "@@@ " + pitcherType + " subbed at " + _scoreboard.InningSide + " of the " + _scoreboard.Inning + " - " + pitcher._playerData.FirstName + " " + pitcher._playerData.LastName + ". Starting stamina is: " + pitcher._stats.SavedStamina + "\n";
          }
        }

        //-------------- Determine the batter result -----------------
        HitResultType hitResult = HitResultType.Invalid;
        bool hitCheckPlayed = false;
        // Once the inning has reached its hit cap, the at-bat is forced to an out. The steal
        // check, weight modifiers and hit check are all skipped, and hitCheckPlayed stays false,
        // so runners do not advance afterwards.
        if (_scoreboard.HitsThisInning >= _simData.MaxHitsPerInning) {
          hitResult = HitResultType.Out;

          if (_simData.DisplaySimHitResultInfo) {
            SimLog += "@@@ Forced hitResult to out (" +
                      "Num hits this inning: " + _scoreboard.HitsThisInning + 
                      " max hits per inning checkVal: " + _simData.MaxHitsPerInning + ")\n";
          }
        }
        else {
          // The steal check runs before the hit check and can end the inning. In that case
          // hitResult stays Invalid and no batter result is recorded.
          _scoreboard.StealBaseCheck();

          if (!_scoreboard.IsInningOver()) {
            if (_simData.DisplaySimHitResultInfo) {
              SimLog += "@@@ Hit check players - Batter: " + batter._playerData.FirstName + " " + batter._playerData.LastName +
                          " Pitcher: " + pitcher._playerData.FirstName + " " + pitcher._playerData.LastName + "\n";
            }

            // Walks do not add to AtBatsThisInning, so they do not count toward this threshold.
            if (_scoreboard.AtBatsThisInning >= _simData.AtBatsBeforeWeightChange) {
              if (_simData.DisplaySimHitResultInfo) {
                SimLog += "@@@ Modified pitcher poor/okay weights by: " + -_simData.PitcherWeightChange + 
                  " (AB's this inning: " + _scoreboard.AtBatsThisInning +
                  " AB's before change: " + _simData.AtBatsBeforeWeightChange + ")\n";
              }
              
              // These modifiers are added with false as the first argument, whereas the power and
              // speed boosts use true. After each check only ClearWeightModifiers(true, false)
              // runs, and ClearWeightModifiers(true, true) runs when sides change.
              _hitTable.AddQualityWeightModifier(false, HitQualityTypes.Poor, -_simData.PitcherWeightChange);
              _hitTable.AddQualityWeightModifier(false, HitQualityTypes.Okay, -_simData.PitcherWeightChange);
            }

            //Apply batter power boost modifiers
            DetermineBatterPowerModifiers();
            //Apply batter speed boost modifiers
            DetermineBatterSpeedModifiers();

            int batterHitCheckNum = 0;
            int pitcherHitCheckNum = 0;
            if (_useDebugStats) {
              batterHitCheckNum = _simData.BatterHitCheckStat;
              pitcherHitCheckNum = _simData.PitcherHitCheckStat;
            }
            else {
              // Weighted sum of the three power directions and contact, truncated toward zero.
              // With ratings 60, 70, 50 and 80 and every weight at 0.25, the sum is 65. A sum of
              // 64.9 would give 64.
              batterHitCheckNum = (int)(batter._playerData.BattingStats.GetStat(eStats.Pwr_Pull, true) * _simData.BatterPullAggregatePercent +
                                        batter._playerData.BattingStats.GetStat(eStats.Pwr_Center, true) * _simData.BatterCenterAggregatePercent +
                                        batter._playerData.BattingStats.GetStat(eStats.Pwr_Opp, true) * _simData.BatterOppositeAggregatePercent +
                                        batter._playerData.BattingStats.GetStat(eStats.Contact, true) * _simData.BatterContactAggregatePercent);

              // The pitcher's number is built the same way from speed difference, curve, sink and
              // average fastball speed.
              pitcherHitCheckNum = (int)(pitcher._playerData.PitchingStats.SpeedDiff * _simData.PitcherSpeedDiffAggregatePercent +
                                         pitcher._playerData.PitchingStats.Curve * _simData.PitcherCurveAggregatePercent +
                                         pitcher._playerData.PitchingStats.Sink * _simData.PitcherSinkAggregatePercent +
                                         pitcher._playerData.PitchingStats.GetPitchAverageSpeed(PitchSpeedType.Fast) * _simData.PitcherFastAggregatePercent);
            }

            if (_simData.DisplaySimHitResultInfo) {
              SimLog += "@@@ Hit check numbers - Batter: " + batterHitCheckNum + " Pitcher: " + pitcherHitCheckNum + "\n";
            }

            // The result depends on both aggregates and on whether runners are on base. The table
            // also records whether the batter won, which the runner-advance step reads later.
            hitResult = _hitTable.GetHitResult(batterHitCheckNum, pitcherHitCheckNum, _scoreboard.AreRunnersOnBase());
            hitCheckPlayed = true;
            // Clears the per-at-bat boosts so the next batter's power and speed modifiers start
            // fresh.
            _hitTable.ClearWeightModifiers(true, false);
          }
        }
        
        //If we actually produced a result, deal with it here
        bool batterBeatPitcher = true;
        // Rolled on every pass, whatever the result. Only singles, doubles, triples and the later
        // runner-advance step use the outcome.
        bool isHitAnError = DidErrorOccur();
        switch (hitResult) {
          //No result this at bat, so the pitcher loses no stamina
          case HitResultType.Invalid:
            batterBeatPitcher = false;
            break;
          case HitResultType.Single:
          {
            // On an error the batter still reaches base and is charged an at-bat, but he gets no
            // hit, and the error is recorded instead.
            _scoreboard.ProcessHit(GetNumBasesToAdvance(HitResultType.Single), true, !isHitAnError);
            _scoreboard.AtBatsThisInning += 1;
            batter._stats.AtBats += 1;
            pitcher._stats.AtBatsAgainst += 1;

            if (!isHitAnError) {
              batter._stats.Hits += 1;
              pitcher._stats.HitsAgainst += 1;
            }
            else {
              _scoreboard.RecordError();
            }
            break;
          }
          case HitResultType.Double:
          {
            // A double on an error is processed as two single-base moves. The second call passes
            // false twice, as the inline comments describe. The batter still gets a hit below, but
            // no double.
            if (!isHitAnError) {
              _scoreboard.ProcessHit(GetNumBasesToAdvance(HitResultType.Double), true, true);
              batter._stats.Doubles += 1;
            }
            else {
              //Process it for the batter as base hit new base, and extra base hit for base before
              _scoreboard.ProcessHit(GetNumBasesToAdvance(HitResultType.Single), true, true);
              //Process it for the extra base hit and don't record a hit
              _scoreboard.ProcessHit(GetNumBasesToAdvance(HitResultType.Single), false, false);

              _scoreboard.RecordError();
            }

            _scoreboard.AtBatsThisInning += 1;
            batter._stats.AtBats += 1;
            batter._stats.Hits += 1;
            pitcher._stats.AtBatsAgainst += 1;
            pitcher._stats.HitsAgainst += 1;
            break;
          }
          case HitResultType.Triple:
          {
            if (!isHitAnError) {
              // A triple on an error becomes a single-base move followed by a two-base move, and
              // the batter is not credited a triple.
              _scoreboard.ProcessHit(GetNumBasesToAdvance(HitResultType.Triple), true, true);
              batter._stats.Triples += 1;
            }
            else {
              //Process it for the batter as base hit new base, and extra base hit for base before
              _scoreboard.ProcessHit(GetNumBasesToAdvance(HitResultType.Single), true, true);
              //Process it for the extra base hit and don't record a hit
              _scoreboard.ProcessHit(GetNumBasesToAdvance(HitResultType.Double), false, false);
              
              _scoreboard.RecordError();
            }

            _scoreboard.AtBatsThisInning += 1;
            batter._stats.AtBats += 1;
            batter._stats.Hits += 1;
            pitcher._stats.AtBatsAgainst += 1;
            pitcher._stats.HitsAgainst += 1;
            break;
          }
          case HitResultType.HomeRun:
          {
            // Every runner on base plus the batter scores. With two on, runsScored is 3 and the
            // batter gets 3 RBIs.
            int runsScored = _scoreboard.NumRunnersOnBase() + 1;
            _scoreboard.ClearBases(true);

            batter._stats.RunsBattedIn += runsScored;
            batter._stats.Runs += 1;
            pitcher._stats.EarnedRuns += 1;
            pitcher._stats.RunsAgainst += 1;
            _scoreboard.AtBatsThisInning += 1;
            batter._stats.AtBats += 1;
            batter._stats.Hits += 1;
            batter._stats.HomeRuns += 1;
            pitcher._stats.AtBatsAgainst += 1;
            pitcher._stats.HitsAgainst += 1;
            pitcher._stats.HomeRunsAgainst += 1;
            break;
          }
          case HitResultType.FoulOut:
          case HitResultType.FlyOut:
          case HitResultType.LineOut:
          case HitResultType.Out:
          {
            // Each of these results adds one out and moves no runners.
            _scoreboard.Outs += 1;
            _scoreboard.AtBatsThisInning += 1;
            batter._stats.AtBats += 1;
            pitcher._stats.AtBatsAgainst += 1;
            pitcher._stats.OutsRecorded += 1;
            break;
          }
          case HitResultType.DoublePlay: {
            _scoreboard.AtBatsThisInning += 1;
            batter._stats.AtBats += 1;
            pitcher._stats.AtBatsAgainst += 1;
            int numRunnersOnBase = _scoreboard.NumRunnersOnBase();

            // The inning ends when there are two outs already, or one out with a runner on. For
            // example, one out with a runner on first credits the pitcher 3 - 1 = 2 outs and sets
            // Outs to 3.
            if (_scoreboard.Outs == 2 || (_scoreboard.Outs == 1 && numRunnersOnBase > 0) ) {
              pitcher._stats.OutsRecorded += (3 - _scoreboard.Outs);
              _scoreboard.Outs = 3;
            }
            else if (numRunnersOnBase > 0) {
              // With no outs, both the batter and a runner are put out. A lone runner is removed
              // by ClearBases(false), and with more runners RemoveRunnerForDoublePlay removes one.
              _scoreboard.Outs += 2;
              pitcher._stats.OutsRecorded += 2;
              if (numRunnersOnBase == 1) {
                _scoreboard.ClearBases(false);
              }
              else {
                _scoreboard.RemoveRunnerForDoublePlay();
              }
            }
            else {
              // With the bases empty only the batter can be out, so a double play becomes a single
              // out. This also happens with two outs already, through the first branch.
              _scoreboard.Outs += 1;
              pitcher._stats.OutsRecorded += 1;
            }
            break;
          }
          case HitResultType.TriplePlay: {
            _scoreboard.AtBatsThisInning += 1;
            batter._stats.AtBats += 1;
            pitcher._stats.AtBatsAgainst += 1;
            int numRunnersOnBase = _scoreboard.NumRunnersOnBase();

            // The outs available are the runners plus the batter. With no outs and two runners
            // that makes 3, so the inning ends. With no outs and one runner, Outs becomes 2 and
            // the bases are cleared.
            if ((numRunnersOnBase + _scoreboard.Outs + 1) >= 3) {
              pitcher._stats.OutsRecorded += (3 - _scoreboard.Outs);
              _scoreboard.Outs = 3;
            }
            else {
              pitcher._stats.OutsRecorded += (1 + numRunnersOnBase);
              _scoreboard.Outs += (1 + numRunnersOnBase);
              _scoreboard.ClearBases(false);
            }
            break;
          }
          case HitResultType.Walk: {
            // A walk forces a one-base advance. It does not count as an at-bat for the batter, the
            // pitcher or the inning tally.
            _scoreboard.ProcessHit(GetNumBasesToAdvance(HitResultType.Walk), true, true);
            batter._stats.Walks += 1;
            pitcher._stats.WalksAgainst += 1;
            break;
          }
          case HitResultType.StrikeOut:
            _scoreboard.Outs += 1;
            _scoreboard.AtBatsThisInning += 1;
            batter._stats.AtBats += 1;
            batter._stats.StrikeOuts += 1;
            pitcher._stats.AtBatsAgainst += 1;
            pitcher._stats.StrikeOutsThrown += 1;
            pitcher._stats.OutsRecorded += 1;
            break;
          // Only Count can reach this case. Because batterBeatPitcher stays true, the pitcher
          // still loses stamina.
          default:
            if (_simData.DisplaySimHitResultInfo) {
              SimLog += "@@@ Unhandled hit result type: " + hitResult + "\n";
            }
            break;
        }

        //Apply stamina loss to the new actual pitcher
        if (batterBeatPitcher) {
          // Stamina is clamped at zero so later threshold checks never see a negative value.
          pitcher._stats.SavedStamina = Mathf.Max(pitcher._stats.SavedStamina - GetStaminaLoss(), 0f);

          if (_simData.DisplaySimPitcherSubInfo) {
            SimLog += "@@@ Stamina loss - Pitcher: " + pitcher._playerData.FirstName + " " + pitcher._playerData.LastName + " Updated Stamina: " + pitcher._stats.SavedStamina + "\n";
          }
        }
        //Change sides at the end of the inning
        if (_scoreboard.IsInningOver()) {
          // ChangeSides runs before GameIsOver is read, so whether the game is over is decided
          // after the half-inning switch.
          _scoreboard.ChangeSides();

          if (_scoreboard.GameIsOver) {
            simGameOver = true;
            break;
          }
          else {
            // At the change of sides every hit-table modifier is cleared, including the
            // late-inning pitcher weight changes.
            _hitTable.ClearWeightModifiers(true, true);
          }
        }
        else {
          _scoreboard.PrintCurrentGameState();

          //Advance runners if the batter won the check and put the ball in play
          if (hitCheckPlayed && _hitTable.BatterWonLastCheck && hitResult != HitResultType.StrikeOut && hitResult != HitResultType.Walk) {
            _scoreboard.RunnerAdvanceCheck(!isHitAnError);
          }
          
          // The batting order advances only while the inning continues. When the inning ends, the
          // loop goes to ChangeSides instead.
          _scoreboard.AdvanceToNextBatter();
        }
      }//while game is not over

      // Runs before the stamina reset and the season or postseason merge below, so both of those
      // see the finished game stats.
      _scoreboard.SetPostGameStats();

      //Hack to set the pitcher stamina to max if were in a 16 man roster game
      if (ManagerSingleton<GlobalData>.Instance.RosterSize == 16) {
        // Runs over both teams' records, skipping empty slots, and sets each saved stamina back to
        // its maximum before the stats are merged.
        for (int i = 0; i < 2; ++i) {
          for (int j = 0; j < _scoreboard.TeamPlayerGameStats[i].PlayerStatRecords.Length; ++j) {
            if (_scoreboard.TeamPlayerGameStats[i].PlayerStatRecords[j] != null) {
              _scoreboard.TeamPlayerGameStats[i].PlayerStatRecords[j].SavedStamina = _scoreboard.TeamPlayerGameStats[i].PlayerStatRecords[j].MaxStamina;
            }
          }
        }
      }

      //Save the info to a season if one exists
      if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Franchise) {
        ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.UpdateStatsFromGame(homeTeam, _scoreboard.TeamPlayerGameStats[(int)TeamSide.Home]);
        ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.UpdateStatsFromGame(awayTeam, _scoreboard.TeamPlayerGameStats[(int)TeamSide.Away]);
      }
      else {
        ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.GetPlayoffTeamPlayerStatsForTeam(homeTeam).UpdatePlayerStats(_scoreboard.TeamPlayerGameStats[(int)TeamSide.Home], false);
        ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.GetPlayoffTeamPlayerStatsForTeam(awayTeam).UpdatePlayerStats(_scoreboard.TeamPlayerGameStats[(int)TeamSide.Away], false);
      }

      //Stop the timer and print out the score and player stats to the log
      if (_simData.DisplaySimGameResults) {
        // When ShowDebugSimInfo was on, the elapsed time counts from the restart above. Otherwise
        // it counts from the start of this method.
        simEngineGameWatch.Stop();
        SimLog += "@@@ Game took: " + simEngineGameWatch.ElapsedMilliseconds + " / " + simEngineGameWatch.ElapsedTicks + "\n";
        simEngineGameWatch.Reset();
        
        SimLog += "@@@ Game Over: " + _scoreboard.AwayScore + " (E: " + _scoreboard.AwayErrors + ") (Away) - " + _scoreboard.HomeScore + " (E: " + _scoreboard.HomeErrors + ") (Home) (Inning: " + _scoreboard.Inning + ")\n";
        SimLog += "@@@ Home Batters:\n";
        // Nine batting slots per side. Each slot reports whoever holds it at the end of the game.
        for (int i = 0; i < 9; ++i) {
          LineupCard.BatterEntry batterData = _scoreboard.LineupCards[(int)TeamSide.Home].GetCurrentBatterEntry(i);
          PlayerStats stats = _scoreboard.TeamPlayerGameStats[(int)TeamSide.Home].GetPlayerStatsRecord(batterData.PlayerData.Id);

          SimLog += batterData.PlayerData.FirstName + " " + batterData.PlayerData.LastName + 
                      ":\tG: " + stats.BatterGames +
                      "\tAB: " + stats.AtBats + 
                      "\tH: " + stats.Hits + 
                      "\tR: " + stats.Runs +
                      "\tRBI: " + stats.RunsBattedIn + 
                      "\tAVG: " + stats.GetAVG() + 
                      "\tSO: " + stats.StrikeOuts + 
                      "\tBB: " + stats.Walks + 
                      "\tD: " + stats.Doubles + 
                      "\tT: " + stats.Triples + 
                      "\tHR: " + stats.HomeRuns + 
                      "\tSB: " + stats.StolenBases +
                      "\tCS: " + stats.CaughtStealing + 
                      "\n";
        }

        SimLog += "@@@ Away Batters:\n";
        for (int i = 0; i < 9; ++i) {
          LineupCard.BatterEntry batterData = _scoreboard.LineupCards[(int)TeamSide.Away].GetCurrentBatterEntry(i);
          PlayerStats stats = _scoreboard.TeamPlayerGameStats[(int)TeamSide.Away].GetPlayerStatsRecord(batterData.PlayerData.Id);

          SimLog += batterData.PlayerData.FirstName + " " + batterData.PlayerData.LastName + 
                      ":\tG: " + stats.BatterGames +
                      "\tAB: " + stats.AtBats + 
                      "\tH: " + stats.Hits + 
                      "\tR: " + stats.Runs +
                      "\tRBI: " + stats.RunsBattedIn + 
                      "\tAVG: " + stats.GetAVG() + 
                      "\tSO: " + stats.StrikeOuts + 
                      "\tBB: " + stats.Walks + 
                      "\tD: " + stats.Doubles + 
                      "\tT: " + stats.Triples + 
                      "\tHR: " + stats.HomeRuns + 
                      "\tSB: " + stats.StolenBases +
                      "\tCS: " + stats.CaughtStealing + 
                      "\n";
        }

        SimLog += "@@@ Home Pitchers:\n";
        List<LineupCard.PitcherEntry> pitcherEntryList = _scoreboard.LineupCards[(int)TeamSide.Home].UsedPitchers;
        for (int i = 0; i < pitcherEntryList.Count; ++i) {
          PlayerStats stats = _scoreboard.TeamPlayerGameStats[(int)TeamSide.Home].GetPlayerStatsRecord(pitcherEntryList[i].PlayerData.Id);

          SimLog += pitcherEntryList[i].PlayerData.FirstName + " " + pitcherEntryList[i].PlayerData.LastName + 
                      ":\tG: " + stats.PitcherGames + 
                      "\tGS: " + stats.GamesStarted +
                      "\tW: " + stats.Wins + 
                      "\tL: " + stats.Losses + 
                      "\tSV: " + stats.Saves + 
                      "\tIP: " + stats.GetInningsPitched() +
                      "\tAB: " + stats.AtBatsAgainst + 
                      "\tH:" + stats.HitsAgainst + 
                      "\tR:" + stats.RunsAgainst + 
                      "\tK: " + stats.StrikeOutsThrown + 
                      "\tBB: " + stats.WalksAgainst + 
                      "\tHR: " + stats.HomeRunsAgainst +
                      "\tStam: " + stats.SavedStamina + "/" + stats.MaxStamina +
                      "\n";
        }

        SimLog += "@@@ Away Pitchers:\n";
        pitcherEntryList.Clear();
        pitcherEntryList = _scoreboard.LineupCards[(int)TeamSide.Away].UsedPitchers;
        for (int i = 0; i < pitcherEntryList.Count; ++i) {
          PlayerStats stats = _scoreboard.TeamPlayerGameStats[(int)TeamSide.Away].GetPlayerStatsRecord(pitcherEntryList[i].PlayerData.Id);
          
          SimLog += pitcherEntryList[i].PlayerData.FirstName + " " + pitcherEntryList[i].PlayerData.LastName + 
                      ":\tG: " + stats.PitcherGames + 
                      "\tGS: " + stats.GamesStarted +
                      "\tW: " + stats.Wins + 
                      "\tL: " + stats.Losses + 
                      "\tSV: " + stats.Saves + 
                      "\tIP: " + stats.GetInningsPitched() +
                      "\tAB: " + stats.AtBatsAgainst + 
                      "\tH:" + stats.HitsAgainst + 
                      "\tR:" + stats.RunsAgainst + 
                      "\tK: " + stats.StrikeOutsThrown + 
                      "\tBB: " + stats.WalksAgainst + 
                      "\tHR: " + stats.HomeRunsAgainst +
                      "\tStam: " + stats.SavedStamina + "/" + stats.MaxStamina +
                      "\n";
        }
      }

      // The closing banner is added only here, and the log is printed only when debug info is
      // enabled.
      if (_simData.ShowDebugSimInfo && SimLog.Length > 0) {
        SimLog += "========================== END OF SIMULATION =================================\n";
        UnityEngine.Debug.Log(SimLog);
      }

      return new LWGameScore(_scoreboard.HomeScore, _scoreboard.AwayScore);
    }

    /// <summary>
    /// Converts a result into the number of bases the batter moves: walk and single 1, double 2,
    /// triple 3, home run 4. Every other result gives 0.
    /// </summary>
    public int GetNumBasesToAdvance(HitResultType hitType) {
      int nBases = 0;
      switch (hitType) {
        case HitResultType.Walk:
        case HitResultType.Single: {
          nBases = 1;
          break;
        }
        case HitResultType.Double: {
          nBases = 2;
          break;
        }
        case HitResultType.Triple: {
          nBases = 3;
          break;
        }
        case HitResultType.HomeRun: {
          nBases = 4;
          break;
        }
      }

      return nBases;
    }

    public float GetStaminaLoss() {
      // UnityEngine.Random.Range with int arguments excludes the maximum, so a range of 15 to 20
      // yields 15 through 19. With an average cost of 0.5 and 18 pitches, the loss is 9.
      int pitchesThrown = UnityEngine.Random.Range(_simData.MinAvgPitchCount, _simData.MaxAvgPitchCount);
      
      if (_simData.DisplaySimPitcherSubInfo) {
        SimLog += "@@@ Stamina loss - Pitches: " + pitchesThrown + " avgCost: " + _scoreboard.AvgPitchStaminaCost + " Total Loss: " + _scoreboard.AvgPitchStaminaCost * pitchesThrown + "\n";
      }
      return _scoreboard.AvgPitchStaminaCost * pitchesThrown;
    }
    
    /// <summary>
    /// Adds double and home-run weight for the current batter based only on center power. Tiers are
    /// tested in order 1, 2, 3 and the first one met wins, so the thresholds must fall from 1 to 3.
    /// With thresholds 80, 60 and 40, a power of 65 gets the tier-2 boosts, and anything under 40
    /// gets none.
    /// </summary>
    public void DetermineBatterPowerModifiers() {
      int batterPowerStat = 0;
      if (_useDebugStats) {
        batterPowerStat = _simData.BatterPowerStat;
      }
      else {
        SimScoreboard.SimPlayerInfo batter = _scoreboard.GetCurrentBatter();
        batterPowerStat = (int)(batter._playerData.BattingStats.GetStat(eStats.Pwr_Center, true));
      }
      
      int doubleBoost = 0;
      int hrBoost = 0;
      if (batterPowerStat >= _simData.BatterPowerThreshold1) {
        doubleBoost = _simData.BatterPowerDoubleBoost1;
        hrBoost = _simData.BatterPowerHRBoost1;
      }
      else if (batterPowerStat >= _simData.BatterPowerThreshold2) {
        doubleBoost = _simData.BatterPowerDoubleBoost2;
        hrBoost = _simData.BatterPowerHRBoost2;
      }
      else if (batterPowerStat >= _simData.BatterPowerThreshold3) {
        doubleBoost = _simData.BatterPowerDoubleBoost3;
        hrBoost = _simData.BatterPowerHRBoost3;
      }
      
      if (_simData.DisplaySimHitResultInfo) {
        SimLog += "@@@ Batter power boost modifiers. Power is: " + batterPowerStat + " doubleBoost " + doubleBoost + " HRBoost: " + hrBoost + "\n";
      }

      // The same boost goes to all three hit qualities, and a zero boost adds nothing. These
      // modifiers last only until the post-check clear.
      if (doubleBoost != 0) {
        _hitTable.AddResultWeightModifier(true, HitQualityTypes.Poor, HitResultType.Double, doubleBoost);
        _hitTable.AddResultWeightModifier(true, HitQualityTypes.Okay, HitResultType.Double, doubleBoost);
        _hitTable.AddResultWeightModifier(true, HitQualityTypes.Good, HitResultType.Double, doubleBoost);
      }
      
      if (hrBoost != 0) {
        _hitTable.AddResultWeightModifier(true, HitQualityTypes.Poor, HitResultType.HomeRun, hrBoost);
        _hitTable.AddResultWeightModifier(true, HitQualityTypes.Okay, HitResultType.HomeRun, hrBoost);
        _hitTable.AddResultWeightModifier(true, HitQualityTypes.Good, HitResultType.HomeRun, hrBoost);
      }
    }

    private bool DidErrorOccur() {
      // Range(0, 100) returns 0 through 99, and a roll at or below the chance counts as an error.
      // A chance of 10 matches 11 of the 100 rolls, and a chance of 99 or more always matches.
      bool isError = (_simData.ErrorChancePercent >= UnityEngine.Random.Range(0, 100));
      if (_simData.DisplaySimHitResultInfo) {
        SimLog += "@@@ Error check - chance: " + _simData.ErrorChancePercent + " result: " + isError + "\n";
      }
      return isError;
    }
    
    /// <summary>
    /// Works like the power method but reads the speed rating and boosts doubles and triples. The
    /// first tier met wins, and below threshold 3 nothing is added.
    /// </summary>
    public void DetermineBatterSpeedModifiers() {
      int batterSpeedStat = 0;
      if (_useDebugStats) {
        batterSpeedStat = _simData.BatterSpeedStat;
      }
      else {
        SimScoreboard.SimPlayerInfo batter = _scoreboard.GetCurrentBatter();
        batterSpeedStat = (int)(batter._playerData.BattingStats.GetStat(eStats.Speed, true));
      }
      
      int doubleBoost = 0;
      int tripleBoost = 0;
      if (batterSpeedStat >= _simData.BatterSpeedThreshold1) {
        doubleBoost = _simData.BatterSpeedDoubleBoost1;
        tripleBoost = _simData.BatterSpeedTripleBoost1;
      }
      else if (batterSpeedStat >= _simData.BatterSpeedThreshold2) {
        doubleBoost = _simData.BatterSpeedDoubleBoost2;
        tripleBoost = _simData.BatterSpeedTripleBoost2;
      }
      else if (batterSpeedStat >= _simData.BatterSpeedThreshold3) {
        doubleBoost = _simData.BatterSpeedDoubleBoost3;
        tripleBoost = _simData.BatterSpeedTripleBoost3;
      }
      
      if (_simData.DisplaySimHitResultInfo) {
        SimLog += "@@@ Batter speed boost modifiers. Speed is: " + batterSpeedStat + " doubleBoost " + doubleBoost + " TripleBoost: " + tripleBoost + "\n";
      }
      
      if (doubleBoost != 0) {
        _hitTable.AddResultWeightModifier(true, HitQualityTypes.Poor, HitResultType.Double, doubleBoost);
        _hitTable.AddResultWeightModifier(true, HitQualityTypes.Okay, HitResultType.Double, doubleBoost);
        _hitTable.AddResultWeightModifier(true, HitQualityTypes.Good, HitResultType.Double, doubleBoost);
      }
      
      if (tripleBoost != 0) {
        _hitTable.AddResultWeightModifier(true, HitQualityTypes.Poor, HitResultType.Triple, tripleBoost);
        _hitTable.AddResultWeightModifier(true, HitQualityTypes.Okay, HitResultType.Triple, tripleBoost);
        _hitTable.AddResultWeightModifier(true, HitQualityTypes.Good, HitResultType.Triple, tripleBoost);
      }
    }

    /// <summary>
    /// Builds both lineup cards and fresh game stats. It then copies each player's saved stamina
    /// from persistent progress and marks who started. The roster type here comes from the main
    /// user's options.
    /// </summary>
    public void InitLineups(eTeam homeTeam, eTeam awayTeam) {
      bool usesDH = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(homeTeam).UsesDH;
      
      eTeam[] teams = new eTeam[] { homeTeam, awayTeam };
      // Index 0 holds the home starter and index 1 the away starter, matching the order of teams.
      PlayerData[] pitchers = new PlayerData[] {
        _scoreboard.HomePitcherList[ManagerSingleton<GlobalData>.Instance.GameSetup.GetStartingPitcherIndex(homeTeam, false)],
        _scoreboard.AwayPitcherList[ManagerSingleton<GlobalData>.Instance.GameSetup.GetStartingPitcherIndex(awayTeam, false)]
      };
      for (int i = 0; i < 2; ++i) {
        RBITeam team = ManagerSingleton<SimulationDataManager>.Instance.GetRBITeam(teams[i], ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RosterType);
        // The roster depends on which hand the opposing starter throws with. Here pitchers[1 - i]
        // is the opposing team's starter.
        RBITeam.RosterData teamRosterData = team.GetRosterData(usesDH, pitchers[1 - i].ThrowSide, ManagerSingleton<GlobalData>.Instance.RosterSize);

        _scoreboard.LineupCards[i] = new LineupCard(usesDH, ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RosterType, teamRosterData, (TeamSide)i);
        _scoreboard.LineupCards[i].ReplacePitcher(pitchers[i], teams[i]);
        _scoreboard.TeamPlayerGameStats[i] = new TeamPlayerStats();
        _scoreboard.TeamPlayerGameStats[i].InitLineupStats(teams[i], teamRosterData, ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RosterType, usesDH);
        
        //We need to grab saved stamina for our players
        TeamPlayerStats teamStats = null;
        if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Franchise) {
          teamStats = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.GetTeamPlayerStatsForTeam(teams[i]);
        }
        else {
          teamStats = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.GetPlayoffTeamPlayerStatsForTeam(teams[i]);
        }

        // Each game record starts with the stamina saved from earlier games, so fatigue carries
        // over between simulated games.
        for (int j = 0; j < _scoreboard.TeamPlayerGameStats[i].PlayerStatRecords.Length; ++j) {
          PlayerStats gameRecord = _scoreboard.TeamPlayerGameStats[i].PlayerStatRecords[j];
          gameRecord.SavedStamina = teamStats.GetPlayerStatsRecord(gameRecord.Id).SavedStamina;
        }
      }
      
      // This second pass runs after both cards exist. It credits the nine starting batters and the
      // starting pitcher with a game.
      for (TeamSide th = TeamSide.Home; (int)th < 2; th++) {
        LineupCard lc = _scoreboard.LineupCards[(int)th];
        //tally batter games
        for (int j = 0; j < 9; ++j) {
          LineupCard.BatterEntry be = lc.GetCurrentBatterEntry(j);
          _scoreboard.TeamPlayerGameStats[(int)th].GetPlayerStatsRecord(be.PlayerData.Id).BatterGames = 1;
        }

        //tally pitcher game
        PlayerStats ps = _scoreboard.TeamPlayerGameStats[(int)th].GetPlayerStatsRecord(pitchers[(int)th].Id);
        ps.PitcherGames = 1;
        ps.GamesStarted = 1;

        // Debug stamina is applied after the saved value was copied, so it overrides what was
        // carried over for the starter.
        if (_useDebugStats) {
          ps.SavedStamina = _simData.PitcherStaminaStat;
        }
      }
    }
  }
}
