/*
 * Tears down a ball game, resets game state between plays, and saves and restores an in-progress
 * game. Teardown runs in three stages. Unsetup starts the _Unsetup coroutine, which pauses the
 * simulation and waits for the client to sync. It then runs UnsetupBarrier through a multiplayer
 * barrier, or directly when the barrier is skipped. UnsetupBarrier disposes and nulls owned
 * objects and hands off to UnsetupCoroutine, which waits for IsDestroying to clear before raising
 * OnUnsetupCompleted. ResetPlay and RestoreInProgressGame run on the server and end with an RPC
 * whose client handlers join the same barrier. RPC_ClientReceivedSyncPacket clears the shared
 * _waitForClientSync flag that these coroutines poll.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.debug;

namespace Game
{
    public partial class BallGameModel : ManagerSingleton<BallGameModel>,
        IStateSyncedObject
    {
        /// <summary>
        /// InUnsetup is set before the coroutine starts, so it is already true in the same frame,
        /// even though the teardown itself spreads over several frames.
        /// </summary>
        public void Unsetup()
        {
            // Kick off unsetup coroutine
            InUnsetup = true;
            StartCoroutine(_Unsetup());
        }

        /// <summary>
        /// Teardown order is: leave any running reset, mark Destruction, pause, wait for client
        /// sync, run the unsetup barrier, then drop the batter controller and the camera-mode
        /// handler.
        /// </summary>
        public IEnumerator _Unsetup()
        {
            // give state sync one last bite from the apple
            if (!IsDummy)
            {
                // A reset that is still in progress is allowed to finish before State is
                // overwritten with Destruction. Dummy models skip both the wait and the state
                // change.
                while (State == eBallGameState.Reset)
                {
                    yield return 0;
                }

                State = eBallGameState.Destruction;
            }

            // The simulation is paused before any runner or controller is torn down, so nothing
            // steps while objects disappear.
            ManagerSingleton<SimulationManager>.Instance.SetPause(true);

            // true is the same argument ResetPlay passes when a new half-inning is being set up.
            RunnerDispatcher.CleanupRunners(true);

            // Network observers skip the wait, and so does any game with SkipBarrier set. The loop
            // also ends if the connection drops or SkipBarrier turns true mid-wait, so a lost peer
            // cannot stall teardown.
            if (!IsNetworkObserver && !ManagerSingleton<MultiplayerManager>.Instance.SkipBarrier)
            {
                _waitForClientSync = true;
                while (_waitForClientSync && (MultiplayerManager.IsConnected && !ManagerSingleton<MultiplayerManager>.Instance.SkipBarrier))
                    yield return 0;
            }

            // With a barrier, UnsetupBarrier runs as the barrier's callback, possibly frames
            // later. Without one, it runs right here and finishes before the lines below.
            if (!ManagerSingleton<MultiplayerManager>.Instance.SkipBarrier)
            {
                MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.Unsetup, UnsetupBarrier, null);
            }
            else
            {
                UnsetupBarrier(null);
            }

            if (_aiBatterSubstitutionController != null)
            {
                // The batter substitution controller is disposed here unless UnsetupBarrier has
                // already disposed and nulled it.
                _aiBatterSubstitutionController.Dispose();
                _aiBatterSubstitutionController = null;
            }

            // This line runs right after the barrier is created, so it can come before
            // UnsetupBarrier has run.
            RemoveOnCameraModeChanged();
        }

        /// <summary>
        /// Disposes and nulls every helper object the game owns, puts inning, score and batting
        /// state back to start-of-game values, and clears both sync network views. The waiting that
        /// remains is handed to UnsetupCoroutine.
        /// </summary>
        void UnsetupBarrier(object o)
        {
            // Destruction of the game objects starts here. UnsetupCoroutine waits for IsDestroying
            // to clear before it finishes.
            HandleObjectsDestruction(true, false);
            // There is no null check, so an official scorer must exist. This callback therefore
            // has to run once per setup.
            _officialScorer.Dispose();
            _officialScorer = null;

            // The stats and achievement trackers are optional, so each is disposed only when
            // present.
            if (XboLiveStatsTracker != null)
            {
                XboLiveStatsTracker.Dispose();
                XboLiveStatsTracker = null;
            }

            if (ConsoleAchievementTracker != null)
            {
                ConsoleAchievementTracker.Dispose();
                ConsoleAchievementTracker = null;
            }

            if (_aiPitcherSubstitutionController != null)
            {
                _aiPitcherSubstitutionController.Dispose();
                _aiPitcherSubstitutionController = null;
            }

            // Between this and _Unsetup, the controller is disposed exactly once. On the direct
            // path this call runs first and nulls the field, so _Unsetup finds null. On a delayed
            // barrier _Unsetup has already disposed and nulled it, so this check finds null.
            if (_aiBatterSubstitutionController != null)
            {
                _aiBatterSubstitutionController.Dispose();
            }
            _aiBatterSubstitutionController = null;

            // The three dispatchers and three collections are disposed without null checks, so all
            // six must still exist when this runs.
            RunnerDispatcher.Dispose();
            RunnerDispatcher = null;
            FielderDispatcher.Dispose();
            FielderDispatcher = null;
            UmpireDispatcher.Dispose();
            UmpireDispatcher = null;

            RunnerCollection.Dispose();
            RunnerCollection = null;
            FielderCollection.Dispose();
            FielderCollection = null;
            UmpireCollection.Dispose();
            UmpireCollection = null;

            _homeUniform.Clear();
            _awayUniform.Clear();

            // Both batting orders go back to the first slot.
            HomeTeamCurrentBatterIndex = 0;
            AwayTeamCurrentBatterIndex = 0;

            _waitForClientSync = false;
            _syncPacketRPCSent = false;

            Inning = 0;
            _currentInningCheat = Inning + 1;  // adding 1 because we want the top 1 to show up

            // Puts the game back at the top of a half-inning that still needs setting up, with no
            // outs.
            InningSide = Game.InningSide.Top;
            SetupNewHalfInning = true;
            Outs = 0;
            Score = null;
            CurrentAtBat = null;
            PickOff = false;
            DuringPickOffPlay = false;
            FieldingMode = true;

            // A new empty list replaces the old one, so any holder of the previous list keeps its
            // contents.
            _simulationObjects = new List<ISimulationObject>();

            BatterBoxes = null;
            // Both the state-sync and the input-sync network views are cleared, so no stale synced
            // objects carry into the next game.
            ManagerSingleton<MultiplayerManager>.Instance.StateSyncNetworkView.ClearNetworkView();
            ManagerSingleton<MultiplayerManager>.Instance.InputSyncNetworkView.ClearNetworkView();

            // The last stage is a coroutine because it has to wait across frames for destruction
            // to end.
            StartCoroutine(UnsetupCoroutine());
        }

        IEnumerator UnsetupCoroutine()
        {
            while (IsDestroying)    // wait until controllers etc have destroyed themselves
                yield return 0;

            // The lineup and team-selection data are cleared only after the in-game objects are
            // gone. OnUnsetupCompleted then marks the end of teardown.
            ManagerSingleton<GlobalData>.Instance.GameSetup.ClearLineUp();
            ManagerSingleton<GlobalData>.Instance.GameSetup.ResetTeamSelectionData();

            OnUnsetupCompleted();
        }

        /// <summary>
        /// The enum value is cast to an int and used directly as the array index. The array
        /// therefore needs one transform per eDefensePosition value, in enum order.
        /// </summary>
        public Transform GetDefenseTransformWithRunnerOn(eDefensePosition defensePosition)
        {
            return _defensePositionsWithRunnerOn[(int)defensePosition];
        }

        /// <summary>
        /// Keeps the AI substitution controllers in step with which side the AI plays. If the
        /// offense device is Ai, a batter controller is created when missing and an existing one is
        /// kept, so its state lasts across plays. If the offense is not Ai, any existing controller
        /// is disposed and the field is nulled. Defense and the pitcher controller follow the same
        /// rule.
        /// </summary>
        private void ResetSubstitutionControllers()
        {
            if (ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserOffense().Device == Device.Ai)
            {
                if (_aiBatterSubstitutionController == null)
                {
                    _aiBatterSubstitutionController = new AIBatterSubstitionController();
                }
            }
            else
            {
                if (_aiBatterSubstitutionController != null)
                {
                    _aiBatterSubstitutionController.Dispose();
                }
                
                _aiBatterSubstitutionController = null;
            }

            if (ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserDefense().Device == Device.Ai)
            {
                if (_aiPitcherSubstitutionController == null)
                {
                    _aiPitcherSubstitutionController = new AIPitcherSubstitutionController();
                }
            }
            else
            {
                if (_aiPitcherSubstitutionController != null)
                {
                    _aiPitcherSubstitutionController.Dispose();
                }
                
                _aiPitcherSubstitutionController = null;
            }
        }

        /// <summary>
        /// Forwards to the OnAnimationReset event.
        /// </summary>
        public void ResetAnimations()
        {
            OnAnimationReset();
        }

        /// <summary>
        /// Client-side counterpart of ResetPlay. The half-inning, new-batter and home-run decisions
        /// come from the server instead of being computed here. InitNextAtBat runs locally, and the
        /// client joins the same ResetPlay barrier with the same data.
        /// </summary>
        [RPC]
        private void RPC_ResetPlay(bool rpc_NewHalfInning, bool rpc_NewBatter, bool rpc_IsHomeRun)
        {
            ManagerSingleton<SimulationManager>.Instance.SetPause(true);
            State = eBallGameState.Reset;
            SetupNewBatter = rpc_NewBatter;
            SetupNewHalfInning = rpc_NewHalfInning;

            if (SetupNewBatter)
                InitNextAtBat();

            MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.ResetPlay, OnResetPlayBarrier, new ResetPlayBarrierData(SetupNewHalfInning, SetupNewBatter));

            // Only on a home run is the simulation unpaused here, once the outro wipe finishes
            // after a 2-second delay. Otherwise it stays paused as far as this method goes.
            if (rpc_IsHomeRun)
            {
                ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(2f, BladeScreenWipe.eWipeState.Outro, () =>
                {
                    ManagerSingleton<SimulationManager>.Instance.SetPause(false);
                    _isHomeRunSequencePlaying = false;
                    IsSubstitutionButtonPressAllowed = true;
                });
            }
            else
                IsSubstitutionButtonPressAllowed = true;
        }

        /// <summary>
        /// Client-side counterpart of RestoreInProgressGame. It mirrors the server's new-batter and
        /// half-inning flags and joins the RestoreGameInProgress barrier with no data.
        /// </summary>
        [RPC]
        private void RPC_RestoreInProgressGame(bool rpc_NewHalfInning, bool rpc_NewBatter)
        {
            ManagerSingleton<SimulationManager>.Instance.SetPause(true);

            State = eBallGameState.RestoreInProgressGame;
            SetupNewBatter = rpc_NewBatter;
            SetupNewHalfInning = rpc_NewHalfInning;

            if (SetupNewBatter)
                InitNextAtBat();

            MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.RestoreGameInProgress, OnRestoreGameInProgressBarrier, null);
        }

        /// <summary>
        /// Ends the client-sync wait loops in _Unsetup, ResetPlay and RestoreInProgressGame.
        /// </summary>
        [RPC]
        private void RPC_ClientReceivedSyncPacket()
        {
            _waitForClientSync = false;
        }

        /// <summary>
        /// Resets game state between plays on the server. The order matters: pause and mark Reset;
        /// clear per-play flags; update the substitution controllers; make sure a pitcher exists;
        /// clean up runners; decide on a new batter. Only then does it wait for client sync, send
        /// the reset to clients, open the barrier, save progress, and play the wipe.
        /// </summary>
        public IEnumerator ResetPlay()
        {
            ManagerSingleton<SimulationManager>.Instance.SetPause(true);
            State = eBallGameState.Reset;
            // reset some variables
            PickOff = false;
            DuringPickOffPlay = false;
            WasBallPitched = false;
            ResetSubstitutionControllers();

            // if there's no starting pitcher, we need to wait until the player hops into the pitching interface and selects one
            if (GetCurrentPitcherEntry() == null)
            {
                yield return StartCoroutine(WaitForForcedPitcherSub());
            }

            // The per-play out count is zeroed only after a pitcher is in place.
            _currentPlayOutCount = 0;

            DeadBallType = eDeadBallType.None;
            HitType = eHitType.None;
            StealAttemptOngoing = false;
            WasPitchCaught = false;
            WasBallTouchedByFielder = false;
            InfieldFlyCalled = false;
            WasFieldersChoice = false;
            DidRunnerAdvance = false;

            _currentHomeRunTotal = 0;

            // Runners are cleaned up differently when a new half-inning starts, because
            // SetupNewHalfInning is passed straight through.
            RunnerDispatcher.CleanupRunners(SetupNewHalfInning);
            // The pitcher's facial mood goes back to default for the next play.
            FacialAnimHelper.UpdateFacialMood(FacialAnimHelper.AnimType.Default, FielderCollection.Find(f => f.DefensivePosition == eDefensePosition.ke_Pitcher));

            // InitNextAtBat runs before the RPC, so the server's new at-bat exists before clients
            // are told to build theirs.
            SetupNewBatter = IsNewAtBatRequired;

            if (SetupNewBatter)
                InitNextAtBat();

            // The flag is set before the loop, and RPC_ClientReceivedSyncPacket clears it. When
            // not connected, the loop ends at once.
            _waitForClientSync = true;

            while (_waitForClientSync && MultiplayerManager.IsConnected)
                yield return 0;

            // Baseball.IsHomeRun is sent so that clients take the same home-run wipe branch as the
            // server.
            SendServerToClientRPC("RPC_ResetPlay", RPCMode.Others, SetupNewHalfInning, SetupNewBatter, Baseball.IsHomeRun);

            MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.ResetPlay, OnResetPlayBarrier, new ResetPlayBarrierData(SetupNewHalfInning, SetupNewBatter));

            // Only Exhibition, Franchise and Postseason games refresh the in-progress snapshot and
            // autosave at each reset. Other modes keep the previous snapshot.
            if (GlobalData.GameSetup.GameMode == eGameMode.Exhibition ||
                GlobalData.GameSetup.GameMode == eGameMode.Franchise ||
                GlobalData.GameSetup.GameMode == eGameMode.Postseason)
            {
                UpdateDataForGameInProgress();
                DispatchTriggerAutosave(null, true);
            }

            // Same home-run handling as in RPC_ResetPlay. Here the server unpauses after its own
            // wipe.
            if (Baseball.IsHomeRun)
            {
                
                ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(2f, BladeScreenWipe.eWipeState.Outro, () =>
                {
                    ManagerSingleton<SimulationManager>.Instance.SetPause(false);
                    _isHomeRunSequencePlaying = false;
                    IsSubstitutionButtonPressAllowed = true;
                });
            }
            else
                IsSubstitutionButtonPressAllowed = true;

        }

        /// <summary>
        /// Sets _forcedPitcherSub, switches the camera to Bat mode with -1f, and runs an outro wipe
        /// with no delay whose callback raises OnNeedToForcePitcherSelect. It then checks at the
        /// end of every frame until a pitcher entry exists, and waits one more second.
        /// </summary>
        private IEnumerator WaitForForcedPitcherSub()
        {
            _forcedPitcherSub = true;
            ManagerSingleton<CameraManager>.Instance.ChangeMode(CameraMode.Bat, -1f);

            ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(0f, BladeScreenWipe.eWipeState.Outro, () =>
            {
                OnNeedToForcePitcherSelect();
            });

            while (GetCurrentPitcherEntry() == null)
                yield return new WaitForEndOfFrame();

            // wait a bit before this so that the teams dont blindly fight.
            yield return new WaitForSeconds(1f);
        }

        /// <summary>
        /// Copies the _gameInProgress snapshot into the main user's active game progress. The
        /// snapshot is only as fresh as the last UpdateDataForGameInProgress call, which ResetPlay
        /// makes only in Exhibition, Franchise and Postseason modes.
        /// </summary>
        public void CacheGameInProgress()
        {
            GameSetup gameSetup = GlobalData.GameSetup;
            GameInProgress gip = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveGameInProgress;

            // As written, the home team info gets the away lineup's current pitcher handedness,
            // and the away team info gets the home lineup's.
            eHandedness defenseStartingPitcherHandedness = HomeLineupCard.GetCurrentPitcherEntry().PlayerData.ThrowSide;
            eHandedness offenseStartingPitcherHandedness = AwayLineupCard.GetCurrentPitcherEntry().PlayerData.ThrowSide;

            gip.HomeTeamInfo.Initialize(
                gameSetup.GetTeam(TeamSide.Home),
                gameSetup.GetRosterType(TeamSide.Home),
                ManagerSingleton<GlobalData>.Instance.RosterSize,
                offenseStartingPitcherHandedness,
                ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(
                    gameSetup.GetTeam(TeamSide.Home)
                ).UsesDH
            );
            gip.AwayTeamInfo.Initialize(
                gameSetup.GetTeam(TeamSide.Away),
                gameSetup.GetRosterType(TeamSide.Away),
                ManagerSingleton<GlobalData>.Instance.RosterSize,
                defenseStartingPitcherHandedness,
                ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(
                    gameSetup.GetTeam(TeamSide.Home)
                ).UsesDH
            );

            // IsDataValid is set only after the copy, so the stored game is marked valid once its
            // data is in place.
            gip.Clear();
            gip.CopyDataFrom(_gameInProgress);
            gip.IsDataValid = true;
        }

        /// <summary>
        /// Rebuilds the whole snapshot from live game state. Clear comes first because the lists
        /// below are appended to; without it, each reset would add duplicate entries.
        /// </summary>
        private void UpdateDataForGameInProgress()
        {
            _gameInProgress.Clear();

            _gameInProgress.HomeTeamInfo.Team = ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(TeamSide.Home);
            _gameInProgress.AwayTeamInfo.Team = ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(TeamSide.Away);

            _gameInProgress.HomeTeamInfo.Uniform = _homeUniform.Id;
            _gameInProgress.AwayTeamInfo.Uniform = _awayUniform.Id;

            _gameInProgress.HomeTeamInfo.BatterIndex = GetTeamBatterIndex(TeamSide.Home);
            _gameInProgress.AwayTeamInfo.BatterIndex = GetTeamBatterIndex(TeamSide.Away);

            _gameInProgress.HomeTeamInfo.PitcherIndex = ManagerSingleton<GlobalData>.Instance.GameSetup.HomeTeamPitcherIndex;
            _gameInProgress.AwayTeamInfo.PitcherIndex = ManagerSingleton<GlobalData>.Instance.GameSetup.AwayTeamPitcherIndex;

            // Index 0 of _pitcherHasFacedOneBatter is the home team and index 1 is the away team.
            _gameInProgress.HomeTeamInfo.PitcherFacedOneBatter = _pitcherHasFacedOneBatter[0];
            _gameInProgress.AwayTeamInfo.PitcherFacedOneBatter = _pitcherHasFacedOneBatter[1];

            _gameInProgress.HomeTeamInfo.TeamScoreData.TotalErrors = Score.GetTotalErrors(TeamSide.Home);
            _gameInProgress.HomeTeamInfo.TeamScoreData.TotalHits = Score.GetTotalHits(TeamSide.Home);
            _gameInProgress.HomeTeamInfo.TeamScoreData.TotalRuns = Score.GetTotalTeamRuns(TeamSide.Home);
            // Per-inning runs are appended in inning order, one entry per element of the detailed
            // runs list.
            List<int> homeInningRuns = Score.GetDetailedTeamRuns(TeamSide.Home);

            for (int inning = 0; inning < homeInningRuns.Count; ++inning)
            {
                _gameInProgress.HomeTeamInfo.TeamScoreData.InningRuns.Add(homeInningRuns[inning]);
            }

            _gameInProgress.AwayTeamInfo.TeamScoreData.TotalErrors = Score.GetTotalErrors(TeamSide.Away);
            _gameInProgress.AwayTeamInfo.TeamScoreData.TotalHits = Score.GetTotalHits(TeamSide.Away);
            _gameInProgress.AwayTeamInfo.TeamScoreData.TotalRuns = Score.GetTotalTeamRuns(TeamSide.Away);
            List<int> awayInningRuns = Score.GetDetailedTeamRuns(TeamSide.Away);

            for (int inning = 0; inning < awayInningRuns.Count; ++inning)
            {
                _gameInProgress.AwayTeamInfo.TeamScoreData.InningRuns.Add(awayInningRuns[inning]);
            }

            // The first nine roster fielders are stored as the batting lineup. Both rosters need
            // at least nine fielders.
            for (int i = 0; i < 9; ++i)
            {
                _gameInProgress.HomeTeamInfo.BattingLineup[i] = HomeLineupCard.TeamRosterData.Fielders[i];
                _gameInProgress.AwayTeamInfo.BattingLineup[i] = AwayLineupCard.TeamRosterData.Fielders[i];
            }

            // The two-level structure is kept: entry [i][j] on the card is appended to the
            // snapshot's UsedBatters[i]. The snapshot therefore needs at least as many inner lists
            // as the card has. Stats are carried by raising a new results object by each listed
            // count. When a batter has no results, the snapshot entry's stats are left unset.
            for (int i = 0; i < HomeLineupCard.UsedBatters.Count; ++i)
            {
                for (int j = 0; j < HomeLineupCard.UsedBatters[i].Count; ++j)
                {
                    GameInProgress.UsedBatterInfo ubi = new GameInProgress.UsedBatterInfo();
                    ubi.Id = HomeLineupCard.UsedBatters[i][j].PlayerData.Id;

                    if (!ReferenceEquals(HomeLineupCard.UsedBatters[i][j].BattingResults, null))
                    {
                        ubi.BattingStats = new BattingResults();
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.AtBat, HomeLineupCard.UsedBatters[i][j].BattingResults.AtBats);
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.Hit, HomeLineupCard.UsedBatters[i][j].BattingResults.Hits);
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.Double, HomeLineupCard.UsedBatters[i][j].BattingResults.Doubles);
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.Triple, HomeLineupCard.UsedBatters[i][j].BattingResults.Triples);
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.Homerun, HomeLineupCard.UsedBatters[i][j].BattingResults.Homeruns);
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.Run, HomeLineupCard.UsedBatters[i][j].BattingResults.Runs);
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.RunBattedIn, HomeLineupCard.UsedBatters[i][j].BattingResults.RunsBattedIn);
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.StrikeOut, HomeLineupCard.UsedBatters[i][j].BattingResults.StrikeOuts);
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.Walk, HomeLineupCard.UsedBatters[i][j].BattingResults.Walks);
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.HitByPitch, HomeLineupCard.UsedBatters[i][j].BattingResults.HitByPitch);
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.StolenBase, HomeLineupCard.UsedBatters[i][j].BattingResults.StolenBases);
                    }

                    if (!ReferenceEquals(HomeLineupCard.UsedBatters[i][j].FieldingResults, null))
                    {
                        ubi.FieldingStats = new FieldingResults();
                        ubi.FieldingStats.IncreaseStat(FieldingResults.CumulativeStats.Error, HomeLineupCard.UsedBatters[i][j].FieldingResults.Errors);
                    }

                    _gameInProgress.HomeTeamInfo.UsedBatters[i].Add(ubi);
                }
            }

            // Away batters follow the same copy rules as home batters above.
            for (int i = 0; i < AwayLineupCard.UsedBatters.Count; ++i)
            {
                for (int j = 0; j < AwayLineupCard.UsedBatters[i].Count; ++j)
                {
                    GameInProgress.UsedBatterInfo ubi = new GameInProgress.UsedBatterInfo();
                    ubi.Id = AwayLineupCard.UsedBatters[i][j].PlayerData.Id;

                    if (!ReferenceEquals(AwayLineupCard.UsedBatters[i][j].BattingResults, null))
                    {
                        ubi.BattingStats = new BattingResults();
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.AtBat, AwayLineupCard.UsedBatters[i][j].BattingResults.AtBats);
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.Hit, AwayLineupCard.UsedBatters[i][j].BattingResults.Hits);
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.Double, AwayLineupCard.UsedBatters[i][j].BattingResults.Doubles);
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.Triple, AwayLineupCard.UsedBatters[i][j].BattingResults.Triples);
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.Homerun, AwayLineupCard.UsedBatters[i][j].BattingResults.Homeruns);
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.Run, AwayLineupCard.UsedBatters[i][j].BattingResults.Runs);
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.RunBattedIn, AwayLineupCard.UsedBatters[i][j].BattingResults.RunsBattedIn);
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.StrikeOut, AwayLineupCard.UsedBatters[i][j].BattingResults.StrikeOuts);
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.Walk, AwayLineupCard.UsedBatters[i][j].BattingResults.Walks);
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.HitByPitch, AwayLineupCard.UsedBatters[i][j].BattingResults.HitByPitch);
                        ubi.BattingStats.IncreaseStat(BattingResults.CumulativeStats.StolenBase, AwayLineupCard.UsedBatters[i][j].BattingResults.StolenBases);
                    }

                    if (!ReferenceEquals(AwayLineupCard.UsedBatters[i][j].FieldingResults, null))
                    {
                        ubi.FieldingStats = new FieldingResults();
                        ubi.FieldingStats.IncreaseStat(FieldingResults.CumulativeStats.Error, AwayLineupCard.UsedBatters[i][j].FieldingResults.Errors);
                    }

                    _gameInProgress.AwayTeamInfo.UsedBatters[i].Add(ubi);
                }
            }

            // Bench players are stored by Id only.
            for (int i = 0; i < HomeLineupCard.Bench.Count; ++i)
            {
                _gameInProgress.HomeTeamInfo.Bench.Add(HomeLineupCard.Bench[i].Id);
            }

            for (int i = 0; i < AwayLineupCard.Bench.Count; ++i)
            {
                _gameInProgress.AwayTeamInfo.Bench.Add(AwayLineupCard.Bench[i].Id);
            }

            // For each used pitcher the snapshot stores the Id, the listed pitching counts,
            // errors, and current stamina. Results that are null are left unset, as with batters.
            for (int i = 0; i < HomeLineupCard.UsedPitchers.Count; ++i)
            {
                GameInProgress.UsedPitcherInfo upi = new GameInProgress.UsedPitcherInfo();
                upi.Id = HomeLineupCard.UsedPitchers[i].PlayerData.Id;

                if (!ReferenceEquals(HomeLineupCard.UsedPitchers[i].PitchingResults, null))
                {
                    upi.PitchingStats = new PitchingResults();
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.Out, HomeLineupCard.UsedPitchers[i].PitchingResults.Outs);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.Win, HomeLineupCard.UsedPitchers[i].PitchingResults.Wins);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.Loss, HomeLineupCard.UsedPitchers[i].PitchingResults.Losses);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.BlownSave, HomeLineupCard.UsedPitchers[i].PitchingResults.BlownSaves);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.Save, HomeLineupCard.UsedPitchers[i].PitchingResults.Saves);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.Run, HomeLineupCard.UsedPitchers[i].PitchingResults.Runs);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.EarnedRun, HomeLineupCard.UsedPitchers[i].PitchingResults.EarnedRuns);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.Hit, HomeLineupCard.UsedPitchers[i].PitchingResults.Hits);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.Double, HomeLineupCard.UsedPitchers[i].PitchingResults.Doubles);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.Triple, HomeLineupCard.UsedPitchers[i].PitchingResults.Triples);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.Homerun, HomeLineupCard.UsedPitchers[i].PitchingResults.Homeruns);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.StrikeOut, HomeLineupCard.UsedPitchers[i].PitchingResults.StrikeOuts);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.Walk, HomeLineupCard.UsedPitchers[i].PitchingResults.Walks);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.HitByPitch, HomeLineupCard.UsedPitchers[i].PitchingResults.HitByPitch);
                }

                if (!ReferenceEquals(HomeLineupCard.UsedPitchers[i].FieldingResults, null))
                {
                    upi.FieldingStats = new FieldingResults();
                    upi.FieldingStats.IncreaseStat(FieldingResults.CumulativeStats.Error, HomeLineupCard.UsedPitchers[i].FieldingResults.Errors);
                }

                // The pitcher's current in-game stamina is saved alongside the stats.
                upi.SavedStamina = HomeLineupCard.UsedPitchers[i].GameData.Stamina;
                _gameInProgress.HomeTeamInfo.UsedPitchers.Add(upi);
            }

            for (int i = 0; i < AwayLineupCard.UsedPitchers.Count; ++i)
            {
                GameInProgress.UsedPitcherInfo upi = new GameInProgress.UsedPitcherInfo();
                upi.Id = AwayLineupCard.UsedPitchers[i].PlayerData.Id;

                if (!ReferenceEquals(AwayLineupCard.UsedPitchers[i].PitchingResults, null))
                {
                    upi.PitchingStats = new PitchingResults();
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.Out, AwayLineupCard.UsedPitchers[i].PitchingResults.Outs);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.Win, AwayLineupCard.UsedPitchers[i].PitchingResults.Wins);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.Loss, AwayLineupCard.UsedPitchers[i].PitchingResults.Losses);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.BlownSave, AwayLineupCard.UsedPitchers[i].PitchingResults.BlownSaves);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.Save, AwayLineupCard.UsedPitchers[i].PitchingResults.Saves);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.Run, AwayLineupCard.UsedPitchers[i].PitchingResults.Runs);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.EarnedRun, AwayLineupCard.UsedPitchers[i].PitchingResults.EarnedRuns);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.Hit, AwayLineupCard.UsedPitchers[i].PitchingResults.Hits);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.Double, AwayLineupCard.UsedPitchers[i].PitchingResults.Doubles);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.Triple, AwayLineupCard.UsedPitchers[i].PitchingResults.Triples);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.Homerun, AwayLineupCard.UsedPitchers[i].PitchingResults.Homeruns);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.StrikeOut, AwayLineupCard.UsedPitchers[i].PitchingResults.StrikeOuts);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.Walk, AwayLineupCard.UsedPitchers[i].PitchingResults.Walks);
                    upi.PitchingStats.IncreaseStat(PitchingResults.CumulativeStats.HitByPitch, AwayLineupCard.UsedPitchers[i].PitchingResults.HitByPitch);
                }

                if (!ReferenceEquals(AwayLineupCard.UsedPitchers[i].FieldingResults, null))
                {
                    upi.FieldingStats = new FieldingResults();
                    upi.FieldingStats.IncreaseStat(FieldingResults.CumulativeStats.Error, AwayLineupCard.UsedPitchers[i].FieldingResults.Errors);
                }

                upi.SavedStamina = AwayLineupCard.UsedPitchers[i].GameData.Stamina;
                _gameInProgress.AwayTeamInfo.UsedPitchers.Add(upi);
            }

            // Bullpen entries are stored by PlayerId.
            for (int i = 0; i < HomeLineupCard.Bullpen.Count; ++i)
            {
                _gameInProgress.HomeTeamInfo.Bullpen.Add(HomeLineupCard.Bullpen[i].PlayerId);
            }

            for (int i = 0; i < AwayLineupCard.Bullpen.Count; ++i)
            {
                _gameInProgress.AwayTeamInfo.Bullpen.Add(AwayLineupCard.Bullpen[i].PlayerId);
            }

            // UsedPitchers[0] is the first used pitcher, so each lineup needs at least one used
            // pitcher here.
            _gameInProgress.HomeTeamInfo.PitcherHandedness = HomeLineupCard.UsedPitchers[0].PlayerData.ThrowSide;
            _gameInProgress.AwayTeamInfo.PitcherHandedness = AwayLineupCard.UsedPitchers[0].PlayerData.ThrowSide;

            TeamPlayerStats homeTeamPlayerStats = ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeamPlayerStats(TeamSide.Home);
            TeamPlayerStats awayTeamPlayerStats = ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeamPlayerStats(TeamSide.Away);

            _gameInProgress.HomeTeamInfo.PlayerStats.UpdatePlayerStats(homeTeamPlayerStats, true);
            _gameInProgress.AwayTeamInfo.PlayerStats.UpdatePlayerStats(awayTeamPlayerStats, true);

            _gameInProgress.InningInfo.CurrentInning = Inning;
            _gameInProgress.InningInfo.CurrentInningSide = InningSide;
            _gameInProgress.InningInfo.Outs = Outs;

            // Only runners on base are saved, not the batter. Each entry holds the player id,
            // current base and responsible pitcher id.
            foreach (Runner runner in RunnerCollection.ActiveRunnersWithoutBatter)
            {
                _gameInProgress.InningInfo.RunnersOnBase.Add(new GameInProgress.RunnerOnBase(runner.LineupEntry.PlayerData.Id, runner.CurrentBase.BaseType, runner.ResponsiblePitcher.PlayerData.Id));
            }

            _gameInProgress.AtBatInfo.AtBatBalls = ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.Balls;
            _gameInProgress.AtBatInfo.AtBatStrikes = ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.Strikes;

            _gameInProgress.ResultInfo.WinningPitcherId = ManagerSingleton<BallGameModel>.Instance._officialScorer.WinningPitcherId;
            _gameInProgress.ResultInfo.LosingPitcherId = ManagerSingleton<BallGameModel>.Instance._officialScorer.LosingPitcherId;

            // Two entries are copied, one per team side.
            for (int i = 0; i < 2; ++i)
            {
                _gameInProgress.ResultInfo.PitchersInitialLead[i] = ManagerSingleton<BallGameModel>.Instance._officialScorer.CurrentPitchersInitialLead[i];
                _gameInProgress.ResultInfo.PitchersInitialBaserunnerCount[i] = ManagerSingleton<BallGameModel>.Instance._officialScorer.CurrentPitchersInitialBaserunnerCount[i];
            }

            // Elapsed game time in seconds, measured with Time.time from _gameStartTime.
            _gameInProgress.GameDuration = Time.time - _gameStartTime;
        }

        /// <summary>
        /// Server-side rebuild of a saved game, shaped like ResetPlay. Runners are cleaned up with
        /// false and there is no home-run wipe or autosave. A missing pitcher raises
        /// OnNeedToForcePitcherSelect directly, without the camera change or wipe.
        /// </summary>
        public IEnumerator RestoreInProgressGame()
        {
            ManagerSingleton<SimulationManager>.Instance.SetPause(true);
            State = eBallGameState.RestoreInProgressGame;

            PickOff = false;
            DuringPickOffPlay = false;
            WasBallPitched = false;
            ResetSubstitutionControllers();

            // Polls once per frame until a pitcher entry exists, then waits one more second before
            // going on.
            if (GetCurrentPitcherEntry() == null)
            {
                OnNeedToForcePitcherSelect();

                while (GetCurrentPitcherEntry() == null)
                    yield return new WaitForEndOfFrame();

                yield return new WaitForSeconds(1f);
            }

            _currentPlayOutCount = 0;

            DeadBallType = eDeadBallType.None;
            HitType = eHitType.None;
            StealAttemptOngoing = false;
            WasPitchCaught = false;
            WasBallTouchedByFielder = false;
            InfieldFlyCalled = false;
            WasFieldersChoice = false;
            DidRunnerAdvance = false;

            RunnerDispatcher.CleanupRunners(false);

            SetupNewBatter = IsNewAtBatRequired;

            if (SetupNewBatter)
                InitNextAtBat();

            // The saved ball and strike count is applied after InitNextAtBat, so a newly set up
            // at-bat does not lose the restored count.
            CurrentAtBat.Balls = _gameInProgress.AtBatInfo.AtBatBalls;
            CurrentAtBat.Strikes = _gameInProgress.AtBatInfo.AtBatStrikes;

            // Same client-sync wait as in ResetPlay. It ends on RPC_ClientReceivedSyncPacket or on
            // disconnect.
            _waitForClientSync = true;
            while (_waitForClientSync && MultiplayerManager.IsConnected)
                yield return 0;

            // Clients get the new-batter and half-inning flags, then the server opens the
            // RestoreGameInProgress barrier that their RPC handler also joins.
            SendServerToClientRPC("RPC_RestoreInProgressGame", RPCMode.Others, SetupNewHalfInning, SetupNewBatter);
            MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.RestoreGameInProgress, OnRestoreGameInProgressBarrier, null);
        }
    }
}
