/*
 * Keeps the official score of a game from the events of a BallGameModel and from calls by its
 * owner. The constructor subscribes to the model's ball-hit, out and play-reset events. OnBallHit
 * remembers the batter's runner and RecordError marks the play; ScoreRuns and HandlePlayScoring
 * read both before HandlePlayScoring or a play reset clears them. Each statistic goes to the
 * lineup card, to the other peer through an RPC, and, where it has a counterpart, to the game's
 * player statistics in GameSetup. Pitcher changes are tracked with the lead and runners at entry,
 * which OnGameOver uses to pick a save before RecordProgress hands the result to the season or
 * postseason progress.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Keeps the official record of the game: runs, hits and errors on the scoreboard, the
    /// players' batting, pitching and fielding lines (on the lineup cards, and the game's player
    /// statistics that the HUD, the season and the post-game screens read), and the pitchers of
    /// record (win, loss, save). Every change is mirrored to the other peer through the model's RPCs.
    /// </summary>
    public class OfficialScorer : System.IDisposable
    {
        /// <summary>
        /// Pitcher ID meaning no pitcher. It is used when a side has no current pitcher or no
        /// pitcher of record, and it is the start value of the tracked IDs.
        /// </summary>
        private const int kNoPitcher = -1;
        /// <summary>
        /// Largest entry lead that makes a save situation on its own; see OnGameOver.
        /// </summary>
        private const int kMaxSaveLead = 3;

        // The game's per-player statistics (GameSetup's PlayerStats) that each lineup card stat
        // also goes to: by BattingResults.CumulativeStats, and the pitching stats that have one.
        private static readonly PlayerStats.eStats[] kBattingGameStats =
        {
            PlayerStats.eStats.AtBats, PlayerStats.eStats.Hits, PlayerStats.eStats.Doubles, PlayerStats.eStats.Triples,
            PlayerStats.eStats.HomeRuns, PlayerStats.eStats.Runs, PlayerStats.eStats.RunsBattedIn, PlayerStats.eStats.StrikeOuts,
            PlayerStats.eStats.Walks, PlayerStats.eStats.HitByPitch, PlayerStats.eStats.StolenBases
        };
        /// <summary>
        /// Pitching stats missing from this map, such as HitByPitch, Double and Triple, reach only
        /// the lineup card and the other peer.
        /// </summary>
        private static readonly Dictionary<PitchingResults.CumulativeStats, PlayerStats.eStats> kPitchingGameStats = new Dictionary<PitchingResults.CumulativeStats, PlayerStats.eStats>
        {
            { PitchingResults.CumulativeStats.Out, PlayerStats.eStats.OutsRecorded },
            { PitchingResults.CumulativeStats.Win, PlayerStats.eStats.Wins },
            { PitchingResults.CumulativeStats.Loss, PlayerStats.eStats.Losses },
            { PitchingResults.CumulativeStats.Save, PlayerStats.eStats.Saves },
            { PitchingResults.CumulativeStats.Run, PlayerStats.eStats.RunsAgainst },
            { PitchingResults.CumulativeStats.EarnedRun, PlayerStats.eStats.EarnedRuns },
            { PitchingResults.CumulativeStats.Hit, PlayerStats.eStats.HitsAgainst },
            { PitchingResults.CumulativeStats.Homerun, PlayerStats.eStats.HomeRunsAgainst },
            { PitchingResults.CumulativeStats.StrikeOut, PlayerStats.eStats.StrikeOutsThrown },
            { PitchingResults.CumulativeStats.Walk, PlayerStats.eStats.WalksAgainst },
        };

        /// <summary>
        /// The model supplies the sides, lineups, current batter and pitcher, and the RPC channel;
        /// Dispose releases it and the scoreboard.
        /// </summary>
        private BallGameModel _model;
        private GameScore _score;

        /// <summary>
        /// These three arrays are indexed by (int)TeamSide, 0 and 1, and UpdateCurrentPitchers
        /// refreshes them whenever a side's current pitcher ID changes.
        /// </summary>
        private readonly int[] _currentPitchersInitialLead = new int[2];
        private readonly int[] _currentPitchersInitialBaserunnerCount = new int[2];
        /// <summary>
        /// Starting at kNoPitcher makes the first UpdateCurrentPitchers call treat both starters as
        /// new and record their entry situation.
        /// </summary>
        private readonly int[] _currentPitcherIds = new int[] { kNoPitcher, kNoPitcher };

        // The batter of the play being scored and whether an error was made on it.
        private Runner _batterRunner;
        /// <summary>
        /// Set by RecordError and cleared by HandlePlayScoring and OnPlayReset. While it is set,
        /// runs scored are unearned, the batter gets no RBI, and a ball in play is not a hit.
        /// </summary>
        private bool _errorOnPlay;

        public OfficialScorer(BallGameModel model, GameScore score)
        {
            _model = model;
            _score = score;
            // Both pitchers of record start as none until a go-ahead run, ChangeWinningPitcher or
            // a restore sets them.
            WinningPitcherId = kNoPitcher;
            LosingPitcherId = kNoPitcher;

            // The handlers stay attached to the model until Dispose removes them.
            _model.OnBallHit += OnBallHit;
            _model.OnOut += OnOut;
            _model.OnPlayReset += OnPlayReset;
        }

        /// <summary>
        /// Player ID of the pitcher of record for the win, or kNoPitcher when there is none; each
        /// go-ahead run in ScoreRuns moves it.
        /// </summary>
        public int WinningPitcherId { get; private set; }

        public int LosingPitcherId { get; private set; }

        /// <summary>
        /// By TeamSide: the lead of that team when its current pitcher came in.
        /// </summary>
        public int[] CurrentPitchersInitialLead
        {
            // The array itself is returned, so a caller sees later changes, and any write to it
            // changes what OnGameOver reads.
            get { return _currentPitchersInitialLead; }
        }

        /// <summary>
        /// By TeamSide: the runners on base when that team's current pitcher came in.
        /// </summary>
        public int[] CurrentPitchersInitialBaserunnerCount
        {
            get { return _currentPitchersInitialBaserunnerCount; }
        }

        public bool IsScoreTied
        {
            // Compares the total runs of both sides; for example, 4-4 is tied.
            get { return _score.GetTotalTeamRuns(TeamSide.Home) == _score.GetTotalTeamRuns(TeamSide.Away); }
        }

        public void Dispose()
        {
            // The null check lets a second Dispose pass without touching the model.
            if (_model != null)
            {
                _model.OnBallHit -= OnBallHit;
                _model.OnOut -= OnOut;
                _model.OnPlayReset -= OnPlayReset;
            }

            // After this the scorer holds no model or score, so no other member may be called.
            _model = null;
            _score = null;
        }

        /// <summary>
        /// Puts the runs on the scoreboard, credits each runner with a run and the batter with
        /// the RBIs, charges the responsible pitchers, and moves the win and loss to the pitchers
        /// of record when the lead changes hands.
        /// </summary>
        public void ScoreRuns(List<RunInfo> runs)
        {
            // A null or empty list changes nothing, not even the pitcher tracking.
            if (runs == null || runs.Count == 0)
            {
                return;
            }

            // Pitcher changes are noted before any run counts, so a new pitcher's entry lead is
            // the score before these runs.
            UpdateCurrentPitchers();

            TeamSide offense = _model.GetOffenseSide();
            TeamSide defense = _model.GetDefenseSide();
            LineupCard offenseLineup = _model.GetLineup(offense);
            LineupCard defenseLineup = _model.GetLineup(defense);

            // Runs are added one at a time so the go-ahead test sees the lead after each run.
            // Trailing 2-3 with two runs, the first ties the game (lead 0) and the second makes
            // the lead 1, so the second is the go-ahead run.
            foreach (RunInfo run in runs)
            {
                bool wasLeading = GetLead(offense) > 0;

                _score.AddRunsToInning(1, _model.Inning, offense);
                // The peer gets the run count, the inning and the side as ints.
                _model.SendServerToClientRPC("RPC_Score_AddRunsToInning", RPCMode.Others, 1, (int)_model.Inning, (int)offense);

                // A runner that is null or has no batter entry still scores on the board but earns
                // no run stat.
                LineupCard.BatterEntry scorer = run.Runner != null ? run.Runner.LineupEntry as LineupCard.BatterEntry : null;
                if (scorer != null)
                {
                    IncreaseBattingStat(offenseLineup, offense, scorer, BattingResults.CumulativeStats.Run);
                }

                // The run is charged to the pitcher the RunInfo names, not to a pitcher looked up
                // as the defense's current one.
                LineupCard.PitcherEntry pitcher = run.ResponsiblePitcher;
                if (pitcher != null)
                {
                    IncreasePitchingStat(defenseLineup, defense, pitcher, PitchingResults.CumulativeStats.Run);
                    // An error recorded earlier in the same play makes every run of this call
                    // unearned.
                    if (!_errorOnPlay)
                    {
                        IncreasePitchingStat(defenseLineup, defense, pitcher, PitchingResults.CumulativeStats.EarnedRun);
                    }
                }

                // The go-ahead run: the offense's pitcher becomes the pitcher of record for the
                // win, the pitcher charged with the run for the loss.
                if (!wasLeading && GetLead(offense) > 0)
                {
                    LineupCard.PitcherEntry offensePitcher = offenseLineup.GetCurrentPitcherEntry();
                    // kNoPitcher when the offense has no current pitcher; a later go-ahead run by
                    // either side replaces both IDs.
                    WinningPitcherId = offensePitcher != null ? offensePitcher.PlayerData.Id : kNoPitcher;
                    LosingPitcherId = pitcher != null ? pitcher.PlayerData.Id : kNoPitcher;
                }
            }

            // The current batter gets one RBI per run in the list, including runs with no credited
            // scorer; for example, three runs give three RBIs. He gets none when the play had an
            // error.
            LineupCard.BatterEntry batter = _model.GetCurrentBatterEntry();
            if (batter != null && !_errorOnPlay)
            {
                IncreaseBattingStat(offenseLineup, offense, batter, BattingResults.CumulativeStats.RunBattedIn, runs.Count);
            }
        }

        /// <summary>
        /// Charges an error to the fielder and to his team on the scoreboard.
        /// </summary>
        public void RecordError(LineupCard.PlayerEntry fielderEntry)
        {
            TeamSide defense = _model.GetDefenseSide();
            // The flag lasts until HandlePlayScoring or a play reset, so it only affects scoring
            // calls made after it in the same play.
            _errorOnPlay = true;

            // The team error counts even when no fielder is given.
            _score.AddError(defense);
            _model.SendServerToClientRPC("RPC_Score_AddError", RPCMode.Others, (int)defense);

            if (fielderEntry != null)
            {
                LineupCard defenseLineup = _model.GetLineup(defense);
                defenseLineup.IncreaseFieldingStat(fielderEntry, FieldingResults.CumulativeStats.Error, 1);
                // RPC arguments: player ID, stat as int, quantity, side as int.
                _model.SendServerToClientRPC("RPC_LineupCard_IncreaseFieldingStat", RPCMode.Others, fielderEntry.PlayerData.Id, (int)FieldingResults.CumulativeStats.Error, 1, (int)defense);
            }
        }

        /// <summary>
        /// Scores the play that just ended: the at-bat's result (strikeout, walk, hit by pitch)
        /// or, for a ball in play, a hit when the batter reached base cleanly.
        /// </summary>
        public void HandlePlayScoring()
        {
            // Pitcher changes are noted first, as in ScoreRuns.
            UpdateCurrentPitchers();

            AtBat atBat = _model.CurrentAtBat;
            TeamSide offense = _model.GetOffenseSide();
            TeamSide defense = _model.GetDefenseSide();
            LineupCard offenseLineup = _model.GetLineup(offense);
            LineupCard defenseLineup = _model.GetLineup(defense);
            LineupCard.BatterEntry batter = _model.GetCurrentBatterEntry();
            // Strikeouts, walks, hit batters and hits go to the defense's current pitcher, unlike
            // runs, which go to the pitcher the RunInfo names.
            LineupCard.PitcherEntry pitcher = defenseLineup.GetCurrentPitcherEntry();

            // Without an at-bat, a finished at-bat or a batter, nothing is scored, but the play
            // state below is still cleared.
            if (atBat != null && atBat.IsAtBatComplete() && batter != null)
            {
                switch (atBat.Result)
                {
                    // A strikeout counts as an at-bat; the walks and hit batters below do not.
                    case AtBat.AtBatResult.StrikeOut:
                        IncreaseBattingStat(offenseLineup, offense, batter, BattingResults.CumulativeStats.AtBat);
                        IncreaseBattingStat(offenseLineup, offense, batter, BattingResults.CumulativeStats.StrikeOut);
                        IncreasePitchingStat(defenseLineup, defense, pitcher, PitchingResults.CumulativeStats.StrikeOut);
                        break;
                    case AtBat.AtBatResult.Walk:
                        IncreaseBattingStat(offenseLineup, offense, batter, BattingResults.CumulativeStats.Walk);
                        IncreasePitchingStat(defenseLineup, defense, pitcher, PitchingResults.CumulativeStats.Walk);
                        break;
                    case AtBat.AtBatResult.HitByPitch:
                        IncreaseBattingStat(offenseLineup, offense, batter, BattingResults.CumulativeStats.HitByPitch);
                        IncreasePitchingStat(defenseLineup, defense, pitcher, PitchingResults.CumulativeStats.HitByPitch);
                        break;
                    // Any other result is scored as a ball in play.
                    default:
                        ScoreBallInPlay(offenseLineup, defenseLineup, offense, defense, batter, pitcher);
                        break;
                }
            }

            // Clearing here keeps this play's batter runner and error from reaching the next play.
            _batterRunner = null;
            _errorOnPlay = false;
        }

        /// <summary>
        /// Credits the pitchers of record once the game is over (not again for a saved game that
        /// was already counted).
        /// </summary>
        public void OnGameOver(BallGameModel.eGameOverType gameOverType, TeamSide winningSide, bool updateProgress)
        {
            // Pitchers are credited only when the game updates progress and Home or Away won;
            // otherwise nothing changes.
            if (!updateProgress || winningSide == TeamSide.None || winningSide == TeamSide.Count)
            {
                return;
            }

            LineupCard winners = _model.GetLineup(winningSide);
            LineupCard losers = _model.GetLineup(winningSide.OtherSide());

            // The pitchers of record are looked up by their IDs on each side's lineup.
            // IncreasePitchingStat skips a null entry, so a missing one gets no decision.
            LineupCard.PitcherEntry winning = winners.GetPitcherEntryByPlayerId(WinningPitcherId);
            LineupCard.PitcherEntry losing = losers.GetPitcherEntryByPlayerId(LosingPitcherId);

            // The pitcher finishing the game saves it when he came in protecting a small lead.
            LineupCard.PitcherEntry finishing = winners.GetCurrentPitcherEntry();
            int side = (int)winningSide;
            // A save situation needs the finishing pitcher to have entered with a lead of at most
            // kMaxSaveLead, or at most the runners then on base plus two. Entering up 4 with 2 on
            // gives 4 <= 4, a save situation; up 5 with 2 on does not; a tie or a deficit never
            // does. The runner count is only recorded when that side was on defense at the entry.
            bool saveSituation = _currentPitchersInitialLead[side] > 0 &&
                                 (_currentPitchersInitialLead[side] <= kMaxSaveLead || _currentPitchersInitialLead[side] <= _currentPitchersInitialBaserunnerCount[side] + 2);
            // The winning pitcher cannot also take the save.
            LineupCard.PitcherEntry saving = (finishing != null && finishing != winning && saveSituation) ? finishing : null;

            // This also sets the model's save pitcher ID, which RecordProgress reads.
            ChangeWinningPitcher(winningSide, winning, losing, saving);

            // Win, loss and save are counted after the pitchers of record are set; a null entry is
            // skipped.
            IncreasePitchingStat(winners, winningSide, winning, PitchingResults.CumulativeStats.Win);
            IncreasePitchingStat(losers, winningSide.OtherSide(), losing, PitchingResults.CumulativeStats.Loss);
            IncreasePitchingStat(winners, winningSide, saving, PitchingResults.CumulativeStats.Save);
        }

        /// <summary>
        /// A season or postseason game's result and its players' lines go to the user's progress,
        /// as the simulated games' do (after the game's statistics, whose postseason elimination
        /// check reads the series as it was before this game).
        /// </summary>
        public void RecordProgress()
        {
            GameSetup gameSetup = ManagerSingleton<GlobalData>.Instance.GameSetup;
            SaveGame.GameProgress progress = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress;
            // LWGameScore takes the home runs first, then the away runs.
            LWGameScore score = new LWGameScore(_score.GetTotalTeamRuns(TeamSide.Home), _score.GetTotalTeamRuns(TeamSide.Away));
            eTeam homeTeam = gameSetup.GetTeam(TeamSide.Home);
            eTeam awayTeam = gameSetup.GetTeam(TeamSide.Away);
            // Game modes other than Franchise and Postseason record nothing here.
            switch (gameSetup.GameMode)
            {
                case eGameMode.Franchise:
                    Season season = progress.Franchise.CurrentSeason;
                    // Both teams' game statistics go into the season before the result is applied.
                    season.UpdateStatsFromGame(homeTeam, gameSetup.GetTeamPlayerStats(TeamSide.Home));
                    season.UpdateStatsFromGame(awayTeam, gameSetup.GetTeamPlayerStats(TeamSide.Away));
                    // The win and loss IDs come from this scorer; the save ID comes from the
                    // model, as set by ChangeWinningPitcher.
                    season.ApplyUserGameResult(score, WinningPitcherId, LosingPitcherId, _model.SavePitcherId);
                    progress.Franchise.ApplyUserGameResult(score);
                    break;
                case eGameMode.Postseason:
                    progress.StandalonePostseason.GetPlayoffTeamPlayerStatsForTeam(homeTeam).UpdatePlayerStats(gameSetup.GetTeamPlayerStats(TeamSide.Home), false);
                    progress.StandalonePostseason.GetPlayoffTeamPlayerStatsForTeam(awayTeam).UpdatePlayerStats(gameSetup.GetTeamPlayerStats(TeamSide.Away), false);
                    // GameResult is built from whether the home side won.
                    progress.StandalonePostseason.ApplyUserGameResult(new GameResult(score.WinningSide == TeamSide.Home), WinningPitcherId, LosingPitcherId, _model.SavePitcherId);
                    break;
            }
        }

        /// <summary>
        /// Sets the pitchers of record, here and on the model (also how a client receives the
        /// server's choice); the save is credited in OnGameOver.
        /// </summary>
        public void ChangeWinningPitcher(TeamSide winningSide, LineupCard.PitcherEntry winning, LineupCard.PitcherEntry losing, LineupCard.PitcherEntry saving)
        {
            // A null entry becomes kNoPitcher.
            WinningPitcherId = winning != null ? winning.PlayerData.Id : kNoPitcher;
            LosingPitcherId = losing != null ? losing.PlayerData.Id : kNoPitcher;
            _model.WinPitcherId = WinningPitcherId;
            _model.LosePitcherId = LosingPitcherId;
            // The save ID is kept only on the model.
            _model.SavePitcherId = saving != null ? saving.PlayerData.Id : kNoPitcher;
        }

        /// <summary>
        /// Takes back the pitchers of record of a saved game in progress.
        /// </summary>
        public void RestorePitcherResultData(ref GameInProgress.PitcherResultData resultData)
        {
            // Only the values are restored; no statistic is credited again.
            WinningPitcherId = resultData.WinningPitcherId;
            LosingPitcherId = resultData.LosingPitcherId;

            // Values are copied into the existing arrays, so references handed out by the
            // properties stay current.
            for (int i = 0; i < 2; ++i)
            {
                _currentPitchersInitialLead[i] = resultData.PitchersInitialLead[i];
                _currentPitchersInitialBaserunnerCount[i] = resultData.PitchersInitialBaserunnerCount[i];
            }

            // Current pitcher IDs come from the lineups, which must already be restored.
            // UpdateCurrentPitchers then sees no change and keeps the restored entry leads and
            // runner counts.
            for (int i = 0; i < 2; ++i)
            {
                LineupCard.PitcherEntry pitcher = _model.GetLineup((TeamSide)i).GetCurrentPitcherEntry();
                _currentPitcherIds[i] = pitcher != null ? pitcher.PlayerData.Id : kNoPitcher;
            }
        }

        private void ScoreBallInPlay(LineupCard offenseLineup, LineupCard defenseLineup, TeamSide offense, TeamSide defense, LineupCard.BatterEntry batter, LineupCard.PitcherEntry pitcher)
        {
            // No ball was put in play this play (OnBallHit did not set the runner, or a reset
            // cleared it), so no at-bat is counted.
            if (_batterRunner == null)
            {
                return;
            }

            // The at-bat counts whether or not the batter reaches safely.
            IncreaseBattingStat(offenseLineup, offense, batter, BattingResults.CumulativeStats.AtBat);

            // The batter reached safely when his runner is still active on base or has batted in.
            bool reachedSafely = _batterRunner.ActiveState == Runner.eActiveState.Active || _batterRunner.ActiveState == Runner.eActiveState.BattedIn;
            // An out, an error on the play or a fielder's choice gives no hit.
            if (!reachedSafely || _errorOnPlay || _model.WasFieldersChoice)
            {
                return;
            }

            _score.AddHit(offense);
            _model.SendServerToClientRPC("RPC_Score_AddHit", RPCMode.Others, (int)offense);
            IncreaseBattingStat(offenseLineup, offense, batter, BattingResults.CumulativeStats.Hit);
            IncreasePitchingStat(defenseLineup, defense, pitcher, PitchingResults.CumulativeStats.Hit);

            // The base reached is home plate when the batter has batted in or the ball is a home
            // run. Otherwise it is his current base, or first base when he has none.
            eBaseType reached = _batterRunner.ActiveState == Runner.eActiveState.BattedIn || _model.IsBallHomeRun
                ? eBaseType.ke_HomePlate
                : (_batterRunner.CurrentBase != null ? _batterRunner.CurrentBase.BaseType : eBaseType.ke_FirstBase);

            // First base has no case, so a single counts only as a hit.
            switch (reached)
            {
                case eBaseType.ke_SecondBase:
                    IncreaseBattingStat(offenseLineup, offense, batter, BattingResults.CumulativeStats.Double);
                    IncreasePitchingStat(defenseLineup, defense, pitcher, PitchingResults.CumulativeStats.Double);
                    break;
                case eBaseType.ke_ThirdBase:
                    IncreaseBattingStat(offenseLineup, offense, batter, BattingResults.CumulativeStats.Triple);
                    IncreasePitchingStat(defenseLineup, defense, pitcher, PitchingResults.CumulativeStats.Triple);
                    break;
                case eBaseType.ke_HomePlate:
                    IncreaseBattingStat(offenseLineup, offense, batter, BattingResults.CumulativeStats.Homerun);
                    IncreasePitchingStat(defenseLineup, defense, pitcher, PitchingResults.CumulativeStats.Homerun);
                    break;
            }
        }

        /// <summary>
        /// Notes the lead and the runners on base each time a team brings in a new pitcher.
        /// </summary>
        private void UpdateCurrentPitchers()
        {
            for (int i = 0; i < 2; ++i)
            {
                TeamSide side = (TeamSide)i;
                LineupCard.PitcherEntry pitcher = _model.GetLineup(side).GetCurrentPitcherEntry();
                int pitcherId = pitcher != null ? pitcher.PlayerData.Id : kNoPitcher;

                // A change is found by player ID, so a reliever is recorded once, on the first
                // call after he enters.
                if (pitcherId != _currentPitcherIds[i])
                {
                    _currentPitcherIds[i] = pitcherId;
                    // The lead is from that side's view and is negative when it trails.
                    _currentPitchersInitialLead[i] = GetLead(side);
                    // Runners on base, not counting the batter, are counted only for the side now
                    // on defense; the other side's new pitcher gets 0.
                    _currentPitchersInitialBaserunnerCount[i] = side == _model.GetDefenseSide() && _model.RunnerCollection != null
                        ? _model.RunnerCollection.ActiveRunnersWithoutBatter.Count
                        : 0;
                }
            }
        }

        private int GetLead(TeamSide side)
        {
            // From the side's view: at 5-3 the leader gets 2 and the other side -2.
            return _score.GetTotalTeamRuns(side) - _score.GetTotalTeamRuns(side.OtherSide());
        }

        private void OnBallHit(eHitType hitType, CatchInfo catchInfo, eDefensePosition bestCatcher)
        {
            // Remembers the batter's runner when a ball is put in play, whatever the hit type or
            // catch.
            _batterRunner = _model.CurrentBatter;
        }

        private void OnOut(Runner runner, eOutType outType, int playOutCount)
        {
            TeamSide defense = _model.GetDefenseSide();
            LineupCard defenseLineup = _model.GetLineup(defense);
            // Each out event credits one out to the defense's current pitcher, whatever the
            // runner, out type or play out count.
            IncreasePitchingStat(defenseLineup, defense, defenseLineup.GetCurrentPitcherEntry(), PitchingResults.CumulativeStats.Out);
        }

        private void OnPlayReset(bool newHalfInning, bool newBatter)
        {
            // A reset drops the play's error flag and batter runner, as HandlePlayScoring does.
            _errorOnPlay = false;
            _batterRunner = null;
        }

        private void IncreaseBattingStat(LineupCard lineup, TeamSide side, LineupCard.BatterEntry batter, BattingResults.CumulativeStats stat, int qty = 1)
        {
            // A null batter or a zero quantity changes nothing anywhere.
            if (batter == null || qty == 0)
            {
                return;
            }

            lineup.IncreaseBattingStat(batter, stat, qty);
            _model.SendServerToClientRPC("RPC_LineupCard_IncreaseBattingStat", RPCMode.Others, batter.PlayerData.Id, (int)stat, qty, (int)side);
            // kBattingGameStats is indexed by the stat's numeric value, so its order must follow
            // BattingResults.CumulativeStats.
            ManagerSingleton<GlobalData>.Instance.GameSetup.IncreaseGameStat(side, batter.PlayerData.Id, kBattingGameStats[(int)stat], qty);
        }

        private void IncreasePitchingStat(LineupCard lineup, TeamSide side, LineupCard.PitcherEntry pitcher, PitchingResults.CumulativeStats stat)
        {
            // A null pitcher changes nothing anywhere.
            if (pitcher == null)
            {
                return;
            }

            // Pitching stats are raised by one per call.
            lineup.IncreasePitchingStat(pitcher, stat, 1);
            _model.SendServerToClientRPC("RPC_LineupCard_IncreasePitchingStat", RPCMode.Others, pitcher.PlayerData.Id, (int)stat, 1, (int)side);
            PlayerStats.eStats gameStat;
            // Stats missing from kPitchingGameStats stop at the lineup card and the RPC.
            if (kPitchingGameStats.TryGetValue(stat, out gameStat))
            {
                ManagerSingleton<GlobalData>.Instance.GameSetup.IncreaseGameStat(side, pitcher.PlayerData.Id, gameStat);
            }
        }
    }
}
