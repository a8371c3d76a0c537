/*
 * Handles the networked side of the ball game model. It allocates and hands out network view IDs,
 * and it receives RPCs that replay changes to the score, lineup cards, player stats and pitcher
 * decisions. It also packs a few game fields into one 32-bit integer for state sync. Outgoing
 * calls go through SendServerToClientRPC and SendRPC, which drop them unless the game is
 * multiplayer and connected. Awake puts the view in group 1, which OnSetNetworkViewIDBarrier later
 * turns back on for sending. The file also builds the end-of-game statistics, looks up AI
 * difficulty values and checks event registrations outside a game.
 */
using System.IO;
using UnityEngine;
using GameFramework;
using Game.SaveGame;
using Game.Leaderboard;

using Debug = GameFramework.debug.Log;
using GameFramework.debug;

namespace Game
{
	public partial class BallGameModel : ManagerSingleton<BallGameModel>, IStateSyncedObject
	{
        /// <summary>
        /// The only cheat flag here with a public setter; the other two are read-only from outside.
        /// </summary>
        public bool NoAIFielderReactionCheat
        {
            get { return _noAIFielderReactionCheat; }
            set { _noAIFielderReactionCheat = value; }
        }

        public bool ShowPitcherSubDebugInfo { get { return _showPitcherSubDebugInfo; } }

        public bool AlwaysErrorCheat { get { return _alwaysErrorCheat; } }

        /// <summary>
        /// The base Awake runs first, then the view joins group 1 and the model registers for state
        /// sync. From then on SerializeNetworkView and DeserializeNetworkView can be called through
        /// the sync view.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // Group 1 is the group that OnSetNetworkViewIDBarrier turns on with
            // Network.SetSendingEnabled(1, true), so this view's traffic depends on that call.
            networkView.group = 1;
            ManagerSingleton<MultiplayerManager>.Instance.StateSyncNetworkView.AddStateSyncedObject(this);
        }

        /// <summary>
        /// Only BallGameModel can set this. It chooses the branch in GenerateNetworkViewIDs and
        /// limits who forwards RPCs in SendServerToClientRPC and FillLastGameStatistics.
        /// </summary>
        public bool IsNetworkObserver { get; private set; }

		/// <summary>
		/// Does nothing unless the game is multiplayer and connected. The allocated IDs reach every
		/// peer, including the sender, through a single RPC sent with RPCMode.All.
		/// </summary>
		private void GenerateNetworkViewIDs()
		{
			if (IsMultiplayer && MultiplayerManager.IsConnected)
			{
				// An observer allocates one ID and sends it through RPC_SetIntputSyncViewID. It
				// does not allocate the full set.
				if (IsNetworkObserver)
				{
					var gameNVID = Network.AllocateViewID();
					ManagerSingleton<MultiplayerManager>.Instance.SendRPC(
						"RPC_SetIntputSyncViewID",
						RPCMode.All,
						gameNVID
					);
				}
				else
				{
					// A non-observer allocates four IDs. They go out in a fixed argument order:
					// game, input sync, ball input sync, ball object sync. The receiving RPC must
					// read them in that same order.
					var gameNVID = Network.AllocateViewID();
					var inputSyncNVID = Network.AllocateViewID();
					var ballInputSyncNVID = Network.AllocateViewID();
					var ballObjSyncNVID = Network.AllocateViewID();

					ManagerSingleton<MultiplayerManager>.Instance.SendRPC(
						"RPC_SetNetworkViewIDs",
						RPCMode.All,
						gameNVID,
						inputSyncNVID,
						ballInputSyncNVID,
						ballObjSyncNVID
					);
				}
			}
		}

        public void SetNetworkViewID(NetworkViewID viewID)
        {
            SetNetworkViewID(viewID, MultiplayerManager.BarrierId.SetGameViewID);
        }        

        public void UnsetNetworkViewID()
        {
            SetNetworkViewID(NetworkViewID.unassigned, MultiplayerManager.BarrierId.UnsetGameViewID);
        }

        /// <summary>
        /// Sets the view ID at once. When connected, sending on group 1 resumes only when the
        /// barrier for the given id calls back. When offline, the callback runs right away with
        /// null. Both set and unset pass through this method, so sending is turned on again in
        /// either case.
        /// </summary>
        private void SetNetworkViewID(NetworkViewID viewID, MultiplayerManager.BarrierId barrierId)
        {
            networkView.viewID = viewID;

            if (MultiplayerManager.IsConnected)
            {
                MultiplayerManager.NewBarrier(barrierId, OnSetNetworkViewIDBarrier, null);
            }
            else
            {
                OnSetNetworkViewIDBarrier(null);
            }
        }

        private void OnSetNetworkViewIDBarrier(object data)
        {
            // Turns sending back on for network group 1, the group Awake put this view in.
            Network.SetSendingEnabled(1, true);
        }

		// RPCs that update Score object
		[RPC]
		private void RPC_Score_AddRunsToInning(int runs, int inning, int teamSide)
		{
			// The inning arrives as an int and is cast to uint, so a negative value wraps; for
			// example, -1 becomes 4294967295. The int team side is cast straight to TeamSide.
			Score.AddRunsToInning(runs, (uint)inning, (TeamSide)teamSide);
		}
		
		[RPC]
		private void RPC_Score_AddHit(int teamSide)
		{
			Score.AddHit((TeamSide)teamSide);
		}
		
		[RPC]
		private void RPC_Score_AddHits(uint numHits, int teamSide)
		{
			Score.AddHits(numHits, (TeamSide)teamSide);
		}
		
		[RPC]
		private void RPC_Score_AddError(int teamSide)
		{
			Score.AddError((TeamSide)teamSide);
		}
		
		[RPC]
		private void RPC_Score_AddErrors(uint numErrors, int teamSide)
		{
			Score.AddErrors(numErrors, (TeamSide)teamSide);
		}
		
		// RPCs that update LineupCard object
		[RPC]
		private void RPC_LineupCard_IncreaseBattingStat(int playerId, int stat, int qty, int teamSide)
		{
			// A teamSide of 1 picks the away lineup card. Any other value, including 0 or a value
			// out of range, picks the home card.
			LineupCard lineup = (teamSide == 1) ? this.AwayLineupCard : this.HomeLineupCard;
			// The stat int is cast to BattingResults.CumulativeStats, so the sender's enum order
			// must match this side's order.
			LineupCard.BatterEntry batterEntry = lineup.GetBatterEntryByPlayerId(playerId);
			lineup.IncreaseBattingStat(batterEntry, (BattingResults.CumulativeStats)stat, qty);
		}
		
		[RPC]
		private void RPC_LineupCard_IncreasePitchingStat(int playerId, int stat, int qty, int teamSide)
		{
			LineupCard lineup = (teamSide == 1) ? this.AwayLineupCard : this.HomeLineupCard;
			LineupCard.PitcherEntry pitcherEntry = lineup.GetPitcherEntryByPlayerId(playerId);
			// Same team-side rule as the batting RPC, but the entry is looked up as a pitcher and
			// the stat is cast to PitchingResults.CumulativeStats.
			lineup.IncreasePitchingStat(pitcherEntry, (PitchingResults.CumulativeStats)stat, qty);
		}
		
		[RPC]
		private void RPC_LineupCard_IncreaseFieldingStat(int playerId, int stat, int qty, int teamSide)
		{
			LineupCard lineup = (teamSide == 1) ? this.AwayLineupCard : this.HomeLineupCard;
			LineupCard.PlayerEntry playerEntry = lineup.GetPlayerEntryByPlayerId(playerId);
			lineup.IncreaseFieldingStat(playerEntry, (FieldingResults.CumulativeStats)stat, qty);
		}

		// RPCs that update game stats
		[RPC]
		private void RPC_Stats_IncreaseGameStat(int playerId, int stat, int qty, int teamSide)
		{
			// This adds qty to the player's stat record in GameSetup, while RPC_Stats_SetGameStat
			// below replaces the value. Here the team side is cast straight to TeamSide, not
			// compared with 1 as in the lineup RPCs.
			ManagerSingleton<GlobalData>.Instance.GameSetup.GetPlayerStatRecord((TeamSide)teamSide, playerId).
				UpdatePlayerStat((PlayerStats.eStats)stat, qty);
		}

		[RPC]
		private void RPC_Stats_SetGameStat(int playerId, int stat, int qty, int teamSide)
		{
			ManagerSingleton<GlobalData>.Instance.GameSetup.GetPlayerStatRecord((TeamSide)teamSide, playerId)
				.SetPlayerStat((PlayerStats.eStats)stat, qty);
		}

        /// <summary>
        /// Packs five fields into one int, low bits first: away batter index in bits 0-4, home
        /// batter index in bits 5-9, DeadBallType+1 in bits 10-12, State in bits 13-17, and the
        /// client-sync flag in bit 18. Each value must fit its width (0-31, 0-31, 0-7, 0-31). For
        /// example, flag set, State 3, DeadBallType 2, home 4, away 7 packs to 289927.
        /// </summary>
        public void SerializeNetworkView(BinaryWriter writer)
        {
            int value = 0;

            value |= (_waitForClientSync ? 1 : 0);
            value <<= 5;
            value |= (int)State;
            value <<= 3;
            // The +1 shifts DeadBallType so that a value of -1 encodes as 0 within the 3-bit
            // field.
            value |= (int)DeadBallType + 1;
            value <<= 5;
            value |= HomeTeamCurrentBatterIndex;
            value <<= 5;
            value |= AwayTeamCurrentBatterIndex;

            writer.Write(value);
        }

        /// <summary>
        /// Unpacks the fields in the reverse order of SerializeNetworkView. Tracing 289927: &amp;31
        /// gives away 7; &gt;&gt;5 and &amp;31 give home 4; &gt;&gt;5 and &amp;7 give 3, so
        /// DeadBallType is 2; &gt;&gt;3 and &amp;31 give State 3; &gt;&gt;5 and &amp;1 give the
        /// flag 1.
        /// </summary>
        public void DeserializeNetworkView(BinaryReader reader, int number)
        {
            int value = reader.ReadInt32();

            // A packet in which every field encodes as zero is ignored completely, so none of the
            // fields are updated.
            if (value == 0)
            {
                return;
            }
            
            AwayTeamCurrentBatterIndex = value & 31;
            value >>= 5;
            HomeTeamCurrentBatterIndex = value & 31;
            value >>= 5;
            DeadBallType = (eDeadBallType)((value & 7) - 1);
            value >>= 3;
            eBallGameState newState = (eBallGameState)(value & 31);
            // An Uninitialized state from the sender is applied only while the local state is also
            // Uninitialized. This stops a sender that has not started yet from resetting a running
            // local game.
            if (newState != eBallGameState.Uninitialized || State == eBallGameState.Uninitialized)
            {
                State = newState;
            }
            else
            {
                Debug.Network("Host is still Uninitialized!");
            }
            value >>= 5;
            bool waitForClientSync = (value & 1) == 1;
            value >>= 1;

            // The acknowledgement RPC goes out once and then the next flagged packet resets
            // _syncPacketRPCSent. So while the flag stays set, RPC_ClientReceivedSyncPacket is
            // sent on every other packet.
            if (waitForClientSync && !_syncPacketRPCSent)
            {
                SendRPC("RPC_ClientReceivedSyncPacket", RPCMode.Others);
                _syncPacketRPCSent = true;
            }
            else
            {
                _syncPacketRPCSent = false;
            }
        }
        
        /// <summary>
        /// Reads and discards exactly one Int32, the same width SerializeNetworkView writes. This
        /// keeps the reader aligned when this object's record has to be skipped.
        /// </summary>
        public static void FlushStreamData(BinaryReader reader)
        {
            reader.ReadInt32();
        }

        /// <summary>
        /// Always true, so the model asks for state sync on every pass.
        /// </summary>
        public bool StateSyncRequired
        {
            get { return true; }
        }

        public eStateSyncedObjectType StateSyncedObjectType
        {
            get { return eStateSyncedObjectType.BallGameModel; }
        }

        /// <summary>
        /// These constants identify the single BallGameModel record (number 0) and ask for no
        /// skipped updates between syncs.
        /// </summary>
        public int StateSyncedObjectNumber
        {
            get { return 0; }
        }

        public int StateSyncSkipPerUpdate
        {
            get { return 0; }
        }

        // Game Statistics
        [RPC]
        public void FillLastGameStatistics()
        {
            // alreadyFilled is set before anything else runs, so a second call on this instance
            // returns at once, whether it comes locally or through the RPC.
            if (alreadyFilled) //Shouldn't Happen, Just to be safe anyway.
            {
                return;
            }
            
            alreadyFilled = true;
            // A multiplayer non-observer repeats the call on the other peers through the RPC path,
            // so every peer builds its own statistics record.
            if (IsMultiplayer && !IsNetworkObserver)
            {
                SendRPC("FillLastGameStatistics", RPCMode.Others);
            }

            GameSetup gameSetup = ManagerSingleton<GlobalData>.Instance.GameSetup;
            // A new GameStatistic replaces the previous one in GlobalData. The local gameStats
            // then refers to the stored object, so the assignments below fill in the global
            // record.
            ManagerSingleton<GlobalData>.Instance.LastGameStatistics = new GameStatistic();
            GameStatistic gameStats = ManagerSingleton<GlobalData>.Instance.LastGameStatistics;

            // The game-over type and the winning side are filled in only when offline or when this
            // peer is not an observer. A connected observer leaves them at their defaults.
            if (!MultiplayerManager.IsConnected || !IsNetworkObserver)
            {
                gameStats.SetGameOverType(GameOverType);
                gameStats.SetWinningTeamSide(this.GetWinningTeam());
            }

            gameStats.HomeTeam = gameSetup.GetTeam(TeamSide.Home);
            gameStats.AwayTeam = gameSetup.GetTeam(TeamSide.Away);
            gameStats.Score = Score;
            gameStats.WinPitcherId = _winPitcherId;
            gameStats.LosePitcherId = _losePitcherId;
            gameStats.SavePitcherId = _savePitcherId;

            // The run totals are passed home first, then away. The postseason checks below use
            // this result to decide elimination.
            IGameResult gameResult = new LWGameScore(gameStats.Score.GetTotalTeamRuns(TeamSide.Home), 
                                                   gameStats.Score.GetTotalTeamRuns(TeamSide.Away));
            
                // Postseason Elimination
            switch (gameSetup.GameMode)
            {
                // In Franchise mode the elimination check runs only if the current season's
                // postseason is initialized. Otherwise the flag is false.
                case eGameMode.Franchise:
                {
                    GameProgress gameProgress = GlobalData.Session.MainUser.GameProgress;
                    Postseason postseason = gameProgress.Franchise.CurrentSeason.Postseason;
                    gameStats.UserEliminatedFromPostseason = (postseason.Initialized && postseason.GameResultWillEliminateUser(gameResult));
                    break;
                }
                // The standalone postseason check has no Initialized guard. Every other game mode
                // sets the flag to false.
                case eGameMode.Postseason:
                {
                    GameProgress gameProgress = GlobalData.Session.MainUser.GameProgress;
                    Postseason postseason = gameProgress.StandalonePostseason;
                    gameStats.UserEliminatedFromPostseason = postseason.GameResultWillEliminateUser(gameResult);
                    break;
                }
                default:
                {
                    gameStats.UserEliminatedFromPostseason = false;
                    break;
                }
            }

            // Index 0 holds the home lineup card and index 1 the away card. This order is the
            // reverse of the teamSide == 1 away rule used in the lineup RPCs.
            gameStats.LineupCards = new LineupCard[2];
            gameStats.LineupCards[0] = this.HomeLineupCard;
            gameStats.LineupCards[1] = this.AwayLineupCard;

            // The leaderboard stats are recorded only after the statistics record is fully filled
            // in.
            Leaderboard.Leaderboard.RecordStats();
        }

		[RPC]
		private void RPC_ChangeWinningPitcher(int winningPitcherSide, int winningPitcherId, int losingPitcherId, int savingPitcherId)
		{
			// The winning and saving pitchers are looked up on the winning side's lineup. The
			// losing pitcher is looked up on the opposite side, through OtherSide().
			LineupCard.PitcherEntry winningPitcherEntry = GetLineup((TeamSide)winningPitcherSide).GetPitcherEntryByPlayerId(winningPitcherId);
			LineupCard.PitcherEntry losingPitcherEntry = GetLineup(((TeamSide)winningPitcherSide).OtherSide()).GetPitcherEntryByPlayerId(losingPitcherId);
			// A savingPitcherId of -1 means there is no save, and null is passed to the official
			// scorer.
			LineupCard.PitcherEntry savingPitcherEntry = (savingPitcherId == -1) ? null : GetLineup((TeamSide)winningPitcherSide).GetPitcherEntryByPlayerId(savingPitcherId);

			_officialScorer.ChangeWinningPitcher((TeamSide)winningPitcherSide, winningPitcherEntry, losingPitcherEntry, savingPitcherEntry);
		}

		/// <summary>
		/// Only a multiplayer non-observer sends these RPCs. On every other peer the call does
		/// nothing.
		/// </summary>
		public void SendServerToClientRPC(string name, RPCMode mode, params object[] args)
		{
			if (this.IsMultiplayer && !this.IsNetworkObserver)
			{
				this.SendRPC(name, mode, args);
			}
		}

        /// <summary>
        /// When not connected, the call is dropped silently. Otherwise RPCManager sends it through
        /// this model's network view, tagged as eRPCType.BallGameModel.
        /// </summary>
        public void SendRPC(string name, RPCMode mode, params object[] args)
		{
            if (MultiplayerManager.IsConnected)
            {
                ManagerSingleton<RPCManager>.Instance.SendRPC(this.networkView, eRPCType.BallGameModel, name, mode, args);
            }
		}

        /// <summary>
        /// Returns 1.0f when there is no main user or when the type matches no case below.
        /// Otherwise it looks up the difficulty data for the chosen difficulty and for who controls
        /// the relevant side.
        /// </summary>
        public float GetAiDifficultyValue(eDifficultyConstantType difficultyType)
        {
            User curUser = GlobalData.Session.MainUser;

            User defenseUser = ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserDefense();
            User offenseUser = ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserOffense();

            // A side counts as CPU only when its user's device is Device.Ai; any other device
            // counts as Human.
            eTeamControl defenseControl = defenseUser.Device == Device.Ai ? eTeamControl.CPU : eTeamControl.Human;
            eTeamControl offenseControl = offenseUser.Device == Device.Ai ? eTeamControl.CPU : eTeamControl.Human;

            if (curUser != null)
            {
                eAiDifficulty curDifficulty = eAiDifficulty.Medium;

                // Ranked games always use Medium. Other modes read the CPU difficulty option of
                // the session user found by the main user's device.
                if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked)
                {
                    curDifficulty = eAiDifficulty.Medium;
                }
                else
                {
                    curDifficulty = this.GlobalData.Session.FindUser(curUser.Device).Options.CpuDifficulty;
                }

                switch (difficultyType)
                {
                    // Pitching, fielding, throwing, zone and pitch-selection values use the
                    // defense side's control. Baserunning, swing, close-play, aggressiveness and
                    // positioning values use the offense side's control.
                    case eDifficultyConstantType.ePitcherReactionDelay:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, defenseControl).PitcherReactionDelay;
                    case eDifficultyConstantType.eGlobalAiFieldingReactionDelayFactor:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, defenseControl).GlobalAiFieldingReactionDelay;
                    case eDifficultyConstantType.eGlobalAiDivingCatchFactor:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, defenseControl).GlobalAiDivingCatchFactor;
                    case eDifficultyConstantType.eGlobalAiFieldingSpeedFactor:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, defenseControl).GlobalAiFieldingSpeedFactor;
                    case eDifficultyConstantType.eGlobalAiThrowingSpeedFactor:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, defenseControl).GlobalAiThrowingSpeedFactor;
                    case eDifficultyConstantType.eGlobalAiBaserunningReactionDelay:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, offenseControl).GlobalAiBaserunningReactionDelay;
                    case eDifficultyConstantType.eGlobalAiBaserunningSpeedFactor:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, offenseControl).GlobalAiRunningSpeedFactor;
                    case eDifficultyConstantType.eClosePlaySafeLimit:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, offenseControl).ClosePlaySafeLimit;
                    case eDifficultyConstantType.eClosePlayOutLimit:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, offenseControl).ClosePlayOutLimit;
                    case eDifficultyConstantType.eAggressiveness:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, offenseControl).Aggressiveness;
                    case eDifficultyConstantType.eGlobalAiZoneFactor:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, defenseControl).GlobalAiZoneFactor;
                    case eDifficultyConstantType.eGlobalAiZSwingFactor:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, offenseControl).GlobalAiZSwingFactor;
                    case eDifficultyConstantType.eGlobalAiOSwingFactor:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, offenseControl).GlobalAiOSwingFactor;
                    case eDifficultyConstantType.eGlobalAiSpeedOffBatFactor:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, offenseControl).GlobalAiSpeedOffBatFactor;
                    case eDifficultyConstantType.ePositioningOffsetStandardDeviation:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, offenseControl).PositioningOffsetStandardDeviation;

                    case eDifficultyConstantType.eSwingTimingOffsetStandardDeviation:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, offenseControl).SwingTimingOffsetStandardDeviation;
                    case eDifficultyConstantType.eRunnerStealJumpTimeQuickFactor:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, offenseControl).StealJumpWindowQuick;
                    case eDifficultyConstantType.eRunnerStealJumpTimeSlowFactor:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, offenseControl).StealJumpWindowSlow;

                    case eDifficultyConstantType.ePitchToOppositeSidePourcentage:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, defenseControl).PitchToOppositeSidePourcentage;
                    case eDifficultyConstantType.ePitchGlobalHardPourcentage:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, defenseControl).PitchGlobalHardPourcentage;

                    case eDifficultyConstantType.ePitcherStatsDividerToGetPourcentage:
                        return _difficultyConstants.GetCurrentDifficultyData(curDifficulty, defenseControl).PitcherStatsDividerToGetPourcentage;
                }
            }
            
            return 1.0f;
        }

        /// <summary>
        /// Passes each event and internal delegate's invocation list to DebugUtilities with an
        /// expected count of 1. Each check is tagged with a text label.
        /// </summary>
        public void ValidateOutOfGame()
        {
            DebugUtilities.ValidateDelegateRegistrationCount(OnFocusedFielderChanged.GetInvocationList(), 1, "OnFocusedFielderChanged");
            DebugUtilities.ValidateDelegateRegistrationCount(OnHalfInningOver.GetInvocationList(), 1, "OnHalfInningOver");
            DebugUtilities.ValidateDelegateRegistrationCount(OnHalfInningChanged.GetInvocationList(), 1, "OnHalfInningChanged");
            DebugUtilities.ValidateDelegateRegistrationCount(OnGameOver.GetInvocationList(), 1, "OnGameOver");
            DebugUtilities.ValidateDelegateRegistrationCount(OnPlayReset.GetInvocationList(), 1, "OnPlayReset");
            DebugUtilities.ValidateDelegateRegistrationCount(OnIntroStarted.GetInvocationList(), 1, "OnIntroStarted");
            DebugUtilities.ValidateDelegateRegistrationCount(OnOutroStarted.GetInvocationList(), 1, "OnOutroStarted");
            DebugUtilities.ValidateDelegateRegistrationCount(OnOutroDone.GetInvocationList(), 1, "OnOutroDone");
            DebugUtilities.ValidateDelegateRegistrationCount(OnPlayStarted.GetInvocationList(), 1, "OnPlayStarted");
            DebugUtilities.ValidateDelegateRegistrationCount(OnLeaveGame.GetInvocationList(), 1, "OnLeaveGame");
            DebugUtilities.ValidateDelegateRegistrationCount(OnOut.GetInvocationList(), 1, "OnOut");
            DebugUtilities.ValidateDelegateRegistrationCount(OnCatchFailed.GetInvocationList(), 1, "OnCatchFailed");
            // This check is reported under the label "OnRunnerReachedBase", not under the field
            // name OnRunnerTouchedBase.
            DebugUtilities.ValidateDelegateRegistrationCount(OnRunnerTouchedBase.GetInvocationList(), 1, "OnRunnerReachedBase");
            DebugUtilities.ValidateDelegateRegistrationCount(OnBetweenHalfInningStarted.GetInvocationList(), 1, "OnBetweenHalfInningStarted");
            DebugUtilities.ValidateDelegateRegistrationCount(OnConsoleAchievementReached.GetInvocationList(), 1, "OnConsoleAchievementReached");
            DebugUtilities.ValidateDelegateRegistrationCount(OnSafeCall.GetInvocationList(), 1, "OnSafeCall");
            DebugUtilities.ValidateDelegateRegistrationCount(OnRunScored.GetInvocationList(), 1, "OnRunScored");
            DebugUtilities.ValidateDelegateRegistrationCount(OnStealAttempt.GetInvocationList(), 1, "OnStealAttempt");
            DebugUtilities.ValidateDelegateRegistrationCount(OnPitchMotionStarted.GetInvocationList(), 1, "OnPitchMotionStarted");

            DebugUtilities.ValidateDelegateRegistrationCount(OnPickOffIntent.GetInvocationList(), 1, "OnPickOffIntent");
            DebugUtilities.ValidateDelegateRegistrationCount(OnPickOffPerformed.GetInvocationList(), 1, "OnPickOffPerformed");

            DebugUtilities.ValidateDelegateRegistrationCount(OnBallDead.GetInvocationList(), 1, "OnBallDead");
            DebugUtilities.ValidateDelegateRegistrationCount(OnFoulTip.GetInvocationList(), 1, "OnFoulTip");
            DebugUtilities.ValidateDelegateRegistrationCount(OnBallHit.GetInvocationList(), 1, "OnBallHit");
            DebugUtilities.ValidateDelegateRegistrationCount(OnBallFellInPlay.GetInvocationList(), 1, "OnBallFellInPlay");
            DebugUtilities.ValidateDelegateRegistrationCount(OnBallThrownAttempt.GetInvocationList(), 1, "OnBallThrownAttempt");
            DebugUtilities.ValidateDelegateRegistrationCount(OnBasesBallArrivelTimes.GetInvocationList(), 1, "OnBasesBallArrivelTimes");
            DebugUtilities.ValidateDelegateRegistrationCount(OnBallCaught.GetInvocationList(), 1, "OnBallCaught");
            DebugUtilities.ValidateDelegateRegistrationCount(OnBallCatchEnded.GetInvocationList(), 1, "OnBallCatchEnded");

            DebugUtilities.ValidateDelegateRegistrationCount(OnRunToNextBase.GetInvocationList(), 1, "OnRunToNextBase");
            DebugUtilities.ValidateDelegateRegistrationCount(OnReturnToPreviousBase.GetInvocationList(), 1, "OnReturnToPreviousBase");

            DebugUtilities.ValidateDelegateRegistrationCount(OnPitchCaught.GetInvocationList(), 1, "OnPitchCaught");
            DebugUtilities.ValidateDelegateRegistrationCount(OnPitchResult.GetInvocationList(), 1, "OnPitchResult");
            DebugUtilities.ValidateDelegateRegistrationCount(OnOffenseEvent.GetInvocationList(), 1, "OnOffenseEvent");
            DebugUtilities.ValidateDelegateRegistrationCount(OnCutsceneEvent.GetInvocationList(), 1, "OnCutsceneEvent");
            DebugUtilities.ValidateDelegateRegistrationCount(OnForceAIControll.GetInvocationList(), 1, "OnForceAIControll");
            DebugUtilities.ValidateDelegateRegistrationCount(OnReleaseAIControll.GetInvocationList(), 1, "OnReleaseAIControll");

            DebugUtilities.ValidateDelegateRegistrationCount(OnSetAssistedFielding.GetInvocationList(), 1, "OnSetAssistedFielding");
            DebugUtilities.ValidateDelegateRegistrationCount(OnSetAutomaticFielding.GetInvocationList(), 1, "OnSetAutomaticFielding");

            DebugUtilities.ValidateDelegateRegistrationCount(OnPitch.GetInvocationList(), 1, "OnPitch");
            DebugUtilities.ValidateDelegateRegistrationCount(OnFieldingModeEnabled.GetInvocationList(), 1, "OnFieldingModeEnabled");

            DebugUtilities.ValidateDelegateRegistrationCount(OnPitcherSubstitution.GetInvocationList(), 1, "OnPitcherSubstitution");
            DebugUtilities.ValidateDelegateRegistrationCount(OnBatterSubstitution.GetInvocationList(), 1, "OnBatterSubstitution");

            DebugUtilities.ValidateDelegateRegistrationCount(OnSetupCompleted.GetInvocationList(), 1, "OnSetupCompleted");
            DebugUtilities.ValidateDelegateRegistrationCount(OnNeedToForcePitcherSelect.GetInvocationList(), 1, "OnNeedToForcePitcherSelect");
            DebugUtilities.ValidateDelegateRegistrationCount(OnForceAIPitcherSelect.GetInvocationList(), 1, "OnForceAIPitcherSelect");
            DebugUtilities.ValidateDelegateRegistrationCount(OnAiPitcherSelect.GetInvocationList(), 1, "OnAiPitcherSelect");
            DebugUtilities.ValidateDelegateRegistrationCount(OnAiBatterSelect.GetInvocationList(), 1, "OnAiBatterSelect");
            DebugUtilities.ValidateDelegateRegistrationCount(OnAiBatterReadyToListen.GetInvocationList(), 1, "OnAiBatterReadyToListen");
            DebugUtilities.ValidateDelegateRegistrationCount(OnUnsetupCompleted.GetInvocationList(), 1, "OnUnsetupCompleted");

            // The last checks cover private delegate fields and OnPitchStarted. The labels match
            // their field names.
            DebugUtilities.ValidateDelegateRegistrationCount(_strikeCountDelegate.GetInvocationList(), 1, "_strikeCountDelegate");
            DebugUtilities.ValidateDelegateRegistrationCount(_onBallPitched.GetInvocationList(), 1, "_onBallPitched");
            DebugUtilities.ValidateDelegateRegistrationCount(_onBallThrown.GetInvocationList(), 1, "_onBallThrown");

			DebugUtilities.ValidateDelegateRegistrationCount(OnPitchStarted.GetInvocationList(), 1, "OnPitchStarted");
        }
	}
}
