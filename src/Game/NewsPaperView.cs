/*
 * Builds the post-game newspaper screen and handles its entry and exit. Show starts the intro
 * animation and sets a continue prompt. It then fills the headline and subtitle from the game
 * mode, the winner and the state of the user's postseason series, adds the winning team's 3D logo,
 * and fills a box score and a stat table for each side. Every method reads _menuVariables, so
 * ResolveAssets must have run first, and Destroy undoes its event subscription. When the intro
 * ends, OnAnimationFinished turns on focus and select input. Hide plays the outro, and only when
 * the outro ends does the base hide and OnLeft run.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace Game
{
    public class NewsPaperView : UIScreenView
    {
        /// <summary>
        /// Holds every label, animator and picture this view writes to. ResolveAssets sets it and
        /// Destroy sets it back to null.
        /// </summary>
        protected NewsPaperVariables _menuVariables;
        /// <summary>
        /// OnSelectInput only acts while this is true. Show sets it to true every time it runs.
        /// </summary>
        public bool CanContinue;

        /// <summary>
        /// Show uses one of these per side in TeamInformationRows, indexed by (int)TeamSide. Scores
        /// needs at least 12 labels: indexes 0 to 8 are inning columns, and 9, 10 and 11 are the
        /// totals. Stats is indexed by NewsPaperStats.
        /// </summary>
        [Serializable]
        public class NewsPaperTeamRow
        {
            public List<UILabel> TeamNames;
            public List<UILabel> Scores;
            public List<UILabel> Stats;
        }

        /// <summary>
        /// Each member's position is the index into NewsPaperTeamRow.Stats where Show writes the
        /// matching value, so reordering members moves values between columns. Count is never
        /// written to.
        /// </summary>
        private enum NewsPaperStats
        {
            AB,
            H,
            TwoB,
            ThreeB,
            HR,
            SO,
            BB,
            SB,
            AVG,
            Count
        }

        public NewsPaperView(UIScreenID uiScreenId, UnityEngine.Object prefab, GameObject destObj) : base(uiScreenId, prefab, destObj)
        {
        }

        protected override void Reset()
        {
            base.Reset();
        }

        /// <summary>
        /// Nothing in this method reads the outcome of earlier steps beyond _menuVariables. If no
        /// intro animator is set, OnAnimationFinished(Intro) runs during PlayScreenAnimation,
        /// before OnEntered and before any label is filled.
        /// </summary>
        public override void Show()
        {
            base.Show();

            // Pauses the "Crowd" audio category while the paper is up. Nothing in this class
            // resumes it.
            AudioController.PauseCategory("Crowd", 1f);

            // animate in the newspaper, the selection box will be interactable after the animation is complete
            PlayScreenAnimation(NewsPaperVariables.eAnimationControllerType.FrontPanel, NewsPaperVariables.eAnimationList.Intro);
            OnEntered();

            // clear fields
            _menuVariables.GameDate.text = string.Empty;

            // populate fields based on results from last game

            eGameMode gameMode = ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode;
            // Because the flag is forced to true just before the check, CreatePromptBar is always
            // called here, and CreatePromptBar itself skips Demo.
            CanContinue = true;
            if (this.CanContinue)
            {
                this.CreatePromptBar(gameMode);
            }

            if (gameMode != eGameMode.Demo)
            {
                if (gameMode == eGameMode.Franchise)
                {
                    // In Franchise, the date label stays empty unless the season is still running
                    // and the test below passes.
                    Season currentSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason;

                    if (!currentSeason.Completed)
                    {
                        // The date shows when the user is not qualified, when the user series
                        // level has the enum value 0, or when the series is a Division Series with
                        // no games played and the user team is not a wild card. Short-circuiting
                        // means GetUserSeries is never called when the user is not qualified.
                        if (!currentSeason.Postseason.IsUserQualified || currentSeason.Postseason.GetUserSeries().Level == 0 || (currentSeason.Postseason.GetUserSeries().Level == ePostseasonLevel.DivisionSeries && currentSeason.Postseason.GetUserSeries().GamesPlayed == 0 && !currentSeason.Postseason.IsWildCardTeam(currentSeason.CurrentUserTeam)))
                        {
                            List<GameSchedule> userSchedule = currentSeason.UserSchedule;
                            // Indexes the user schedule by games played minus one. For example,
                            // GamesPlayed = 12 reads entry 11, the twelfth game. GamesPlayed must
                            // be at least 1, or the index is -1 and the list throws.
                            DateTime date = userSchedule[currentSeason.GamesPlayed - 1].Date;
                            _menuVariables.GameDate.text = String.Format(UILocalization.kNewsPaperDateFormat, date.Month, date.Day, date.Year);
                        }
                    }
                }
            }

            // Take all necessary values from our GameStatistics and update accordingly
            GameStatistic gameStatistics = ManagerSingleton<GlobalData>.Instance.LastGameStatistics;
            // Only the Ranked and Friendly branch reads this flag.
            bool gameEndedInForfeit = gameStatistics.GetGameOverType() == BallGameModel.eGameOverType.ForfeitEnding;
            TeamSide winningTeamSide = gameStatistics.GetWinningTeamSide();

            // The winning side decides both teams, so a home win gives winner = HomeTeam and loser
            // = AwayTeam, and an away win gives the reverse.
            eTeam winningTeam = (winningTeamSide == TeamSide.Home) ? gameStatistics.HomeTeam : gameStatistics.AwayTeam;
            eTeam losingTeam = (winningTeamSide == TeamSide.Home) ? gameStatistics.AwayTeam : gameStatistics.HomeTeam;

            CYVERATeamInfo winningTeamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(winningTeam);
            CYVERATeamInfo losingTeamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(losingTeam);

            string winningTeamNewspaperName = winningTeamInfo.NewsPaperName.ToUpper();
            string losingTeamNewspaperName = losingTeamInfo.NewsPaperName.ToUpper();

            // True only when the user set up on the winning side is the main user. The Franchise
            // and Postseason branch picks its wording from this value.
            bool userHasWon = ManagerSingleton<GlobalData>.Instance.GameSetup.GetUser(winningTeamSide).IsMainUser;

            // Game time comes from the live BallGameModel, not from LastGameStatistics.
            _menuVariables.GameDuration.text = String.Format(UILocalization.kNewsPaperGameTimeFormat, ManagerSingleton<BallGameModel>.Instance.GetElapsedHour(), ManagerSingleton<BallGameModel>.Instance.GetElapsedMinutes());

            // Each case writes both NewsTitle and NewsSubTitle. Modes with no case leave whatever
            // text the labels already had.
            switch (gameMode)
            {
                case eGameMode.Demo:
                    {
                        // Demo always uses the player-winner wording, whichever side won. The two
                        // numbers are the winner's runs followed by the loser's runs.
                        _menuVariables.NewsTitle.text = String.Format(UILocalization.kNewsPaperPlayerWinnerFormat, winningTeamNewspaperName);
                        _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperAILoserFormat, losingTeamNewspaperName, gameStatistics.Score.GetTotalTeamRuns(winningTeamSide), gameStatistics.Score.GetTotalTeamRuns(winningTeamSide.OtherSide()));
                    }
                    break;

                case eGameMode.Exhibition:
                    {
                        // A trial-mode exhibition is worded exactly like Demo.
                        if (Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode)
                        {
                            _menuVariables.NewsTitle.text = String.Format(UILocalization.kNewsPaperPlayerWinnerFormat, winningTeamNewspaperName);
                            _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperAILoserFormat, losingTeamNewspaperName, gameStatistics.Score.GetTotalTeamRuns(winningTeamSide), gameStatistics.Score.GetTotalTeamRuns(winningTeamSide.OtherSide()));
                        }
                        else
                        {
                            // A full exhibition decides between win and loss wording by whether
                            // the winning side's device is Ai. It does not check which user is the
                            // main one.
                            if (ManagerSingleton<GlobalData>.Instance.GameSetup.GetUser(winningTeamSide).Device != Device.Ai)
                            {
                                _menuVariables.NewsTitle.text = String.Format(UILocalization.kNewsPaperPlayerWinnerFormat, winningTeamNewspaperName);
                                _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperAILoserFormat, losingTeamNewspaperName, gameStatistics.Score.GetTotalTeamRuns(winningTeamSide), gameStatistics.Score.GetTotalTeamRuns(winningTeamSide.OtherSide()));
                            }
                            else
                            {
                                _menuVariables.NewsTitle.text = String.Format(UILocalization.kNewsPaperPlayerLoserFormat, losingTeamNewspaperName);
                                _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperAIWinnerFormat, winningTeamNewspaperName, gameStatistics.Score.GetTotalTeamRuns(winningTeamSide), gameStatistics.Score.GetTotalTeamRuns(winningTeamSide.OtherSide()));
                            }
                        }
                    }
                    break;

                case eGameMode.Postseason:
                case eGameMode.Franchise:
                    // Both modes share the logic below. A standalone Postseason counts as
                    // completed, so flag is false there and only the series tests decide.
                    bool isFranchiseCompleted;
                    Postseason franchisePostseason;
                    if (gameMode == eGameMode.Franchise)
                    {
                        Season currentSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason;
                        isFranchiseCompleted = currentSeason.Completed;
                        franchisePostseason = currentSeason.Postseason;
                    }
                    else
                    {
                        isFranchiseCompleted = true;
                        franchisePostseason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason;
                    }
                    // True only for a Franchise game while the season is not completed.
                    bool flag = !isFranchiseCompleted && gameMode == eGameMode.Franchise;
                    // The plain win/loss headline is used here. That happens when flag is set,
                    // when there is no user series, when a Division Series has 0 games played,
                    // when a Wild Card Series has 1 or fewer games played, or when the user is not
                    // qualified. The null check comes before any Level or GamesPlayed read.
                    if ((flag || franchisePostseason.GetUserSeries() == null || (franchisePostseason.GetUserSeries().Level == ePostseasonLevel.DivisionSeries && franchisePostseason.GetUserSeries().GamesPlayed == 0) || (franchisePostseason.GetUserSeries().Level == ePostseasonLevel.WildCardSeries && franchisePostseason.GetUserSeries().GamesPlayed <= 1)) || (!franchisePostseason.IsUserQualified))
                    {
                        // NEWSPAPER SCREEN TEXT

                        if (userHasWon)
                        {
                            _menuVariables.NewsTitle.text = String.Format(UILocalization.kNewsPaperPlayerWinnerFormat, winningTeamNewspaperName);
                            _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperAILoserFormat, losingTeamNewspaperName, gameStatistics.Score.GetTotalTeamRuns(winningTeamSide), gameStatistics.Score.GetTotalTeamRuns(winningTeamSide.OtherSide()));
                        }
                        else
                        {
                            _menuVariables.NewsTitle.text = String.Format(UILocalization.kNewsPaperPlayerLoserFormat, losingTeamNewspaperName);
                            _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperAIWinnerFormat, winningTeamNewspaperName, gameStatistics.Score.GetTotalTeamRuns(winningTeamSide),
                                gameStatistics.Score.GetTotalTeamRuns(winningTeamSide.OtherSide()));
                        }

                        // In a Franchise, an all-star winning team replaces the subtitle. A user
                        // win gets a fixed line. A user loss gets a line built from the American
                        // or National prefix chosen by the winning team's league.
                        if (gameMode == eGameMode.Franchise && winningTeam.IsAllStar())
                        {
                            if (userHasWon)
                            {
                                _menuVariables.NewsSubTitle.text = UILocalization.kNewsPaperAllStarGameSubtitle;
                            }
                            else
                            {
                                _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperAllStarGameLossSubTitle, winningTeam.GetLeague() == eLeague.American ? UILocalization.kSeasonStandingAmericanDivisionPrefix : UILocalization.kSeasonStandingNationalDivisionPrefix);
                            }
                        }
                    }
                    else
                    {
                        // When the user series has 0 games played, the level used is the enum
                        // value just below the series level. For example, ChampionshipSeries with
                        // 0 games gives DivisionSeries. That level then differs from the series
                        // level at the check below and takes the series-won branch.
                        ePostseasonLevel ePostseasonLevel = (franchisePostseason.GetUserSeries().GamesPlayed == 0) ? franchisePostseason.GetUserSeries().Level - 1 : franchisePostseason.GetUserSeries().Level;
                        eLeague leagueAlt = franchisePostseason.GetUserSeries().League;
                        string text;
                        // Picks the series name. Division and Championship levels get the AL
                        // string for the American league and the NL string for any other league.
                        // Every other level gets the World Series string.
                        if (ePostseasonLevel == ePostseasonLevel.DivisionSeries)
                        {
                            if (leagueAlt == eLeague.American)
                            {
                                text = UILocalization.kNewsPaperALDS;
                            }
                            else
                            {
                                text = UILocalization.kNewsPaperNLDS;
                            }
                        }
                        else if (ePostseasonLevel == ePostseasonLevel.ChampionshipSeries)
                        {
                            if (leagueAlt == eLeague.American)
                            {
                                text = UILocalization.kNewsPaperALCS;
                            }
                            else
                            {
                                text = UILocalization.kNewsPaperNLCS;
                            }
                        }
                        else
                        {
                            text = UILocalization.kNewsPaperWorldSeries;
                        }

                        // flag2 is true when the user won and the winner is the series'
                        // HomeFieldAdvantageTeam, or when the user lost and the winner is the
                        // series' OtherTeam. It only decides which side's win count lands in wins
                        // and which in wins2.
                        bool flag2 = (userHasWon && winningTeam == franchisePostseason.GetUserSeries().HomeFieldAdvantageTeam) || (!userHasWon && winningTeam == franchisePostseason.GetUserSeries().OtherTeam);
                        ePostseasonSeriesSide winningSide = (flag2 ? ePostseasonSeriesSide.HomeFieldAdvantageTeam : ePostseasonSeriesSide.OtherTeam);
                        ePostseasonSeriesSide losingSide = (flag2 ? ePostseasonSeriesSide.OtherTeam : ePostseasonSeriesSide.HomeFieldAdvantageTeam);
                        int wins = franchisePostseason.GetUserSeries().GetWins(winningSide);
                        int wins2 = franchisePostseason.GetUserSeries().GetWins(losingSide);
                        // When the level matches, the series is still in progress and gets lead,
                        // trail or tied text. Otherwise the series-won text is written in the else
                        // branch.
                        if (ePostseasonLevel == franchisePostseason.GetUserSeries().Level)
                        {
                            switch (ePostseasonLevel)
                            {
                                case ePostseasonLevel.DivisionSeries:
                                case ePostseasonLevel.ChampionshipSeries:
                                    // The user won, so the losing team is named. For example, wins
                                    // = 2 and wins2 = 3 gives the trail format with (loser, 3, 2,
                                    // name). wins = 3 and wins2 = 1 gives the lead format with
                                    // (loser, 3, 1, name).
                                    if (userHasWon)
                                    {
                                        _menuVariables.NewsTitle.text = String.Format(UILocalization.kNewsPaperPlayerWinnerFormat, winningTeamNewspaperName);
                                        if (wins < wins2)
                                        {
                                            _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperSeriesTrailFormat, new object[]
                                            {
                                                losingTeamNewspaperName,
                                                wins2,
                                                wins,
                                                text
                                            });
                                        }
                                        else if (wins > wins2)
                                        {
                                            _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperSeriesLeadFormat, new object[]
                                            {
                                                losingTeamNewspaperName,
                                                wins,
                                                wins2,
                                                text
                                            });
                                        }
                                        else
                                        {
                                            _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperSeriesTiedFormat, new object[]
                                            {
                                                losingTeamNewspaperName,
                                                wins,
                                                wins2,
                                                text
                                            });
                                        }
                                    }
                                    else
                                    {
                                        // The user lost, so the elimination flag from the last
                                        // game's statistics is checked first. Otherwise the same
                                        // comparisons pick trail, lead or tied, naming the winning
                                        // team and always passing wins2 before wins.
                                        _menuVariables.NewsTitle.text = String.Format(UILocalization.kNewsPaperPlayerLoserFormat, losingTeamNewspaperName);
                                        if (ManagerSingleton<GlobalData>.Instance.LastGameStatistics.UserEliminatedFromPostseason)
                                        {
                                            _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperPlayerSeriesEliminationFormat, winningTeamNewspaperName, text);
                                        }
                                        else if (wins < wins2)
                                        {
                                            _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperSeriesTrailFormat, new object[]
                                            {
                                                winningTeamNewspaperName,
                                                wins2,
                                                wins,
                                                text
                                            });
                                        }
                                        else if (wins > wins2)
                                        {
                                            _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperSeriesLeadFormat, new object[]
                                            {
                                                winningTeamNewspaperName,
                                                wins2,
                                                wins,
                                                text
                                            });
                                        }
                                        else
                                        {
                                            _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperSeriesTiedFormat, new object[]
                                            {
                                                winningTeamNewspaperName,
                                                wins2,
                                                wins,
                                                text
                                            });
                                        }
                                    }
                                    break;

                                case ePostseasonLevel.WorldSeries:
                                    if (userHasWon)
                                    {
                                        _menuVariables.NewsTitle.text = String.Format(UILocalization.kNewsPaperPlayerWinnerFormat, winningTeamNewspaperName);
                                        // A completed World Series with a user win shows a fixed
                                        // title-win line before any lead or trail comparison.
                                        if (franchisePostseason.GetUserSeries().IsComplete)
                                        {
                                            _menuVariables.NewsSubTitle.text = UILocalization.kNewsPaperPlayerWorldSeriesWin;
                                        }
                                        else if (wins < wins2)
                                        {
                                            _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperSeriesTrailFormat, new object[]
                                            {
                                                losingTeamNewspaperName,
                                                wins2,
                                                wins,
                                                text
                                            });
                                        }
                                        else if (wins > wins2)
                                        {
                                            _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperSeriesLeadFormat, new object[]
                                            {
                                                losingTeamNewspaperName,
                                                wins,
                                                wins2,
                                                text
                                            });
                                        }
                                        else
                                        {
                                            _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperSeriesTiedFormat, new object[]
                                            {
                                                losingTeamNewspaperName,
                                                wins,
                                                wins2,
                                                text
                                            });
                                        }
                                    }
                                    else
                                    {
                                        _menuVariables.NewsTitle.text = String.Format(UILocalization.kNewsPaperPlayerLoserFormat, losingTeamNewspaperName);
                                        // This mirrors the Division and Championship loss path:
                                        // elimination first, then trail, lead or tied with the
                                        // winning team named and wins2 passed before wins.
                                        if (ManagerSingleton<GlobalData>.Instance.LastGameStatistics.UserEliminatedFromPostseason)
                                        {
                                            _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperPlayerSeriesEliminationFormat, winningTeamNewspaperName, text);
                                        }
                                        else if (wins < wins2)
                                        {
                                            _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperSeriesTrailFormat, new object[]
                                            {
                                                winningTeamNewspaperName,
                                                wins2,
                                                wins,
                                                text
                                            });
                                        }
                                        else if (wins > wins2)
                                        {
                                            _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperSeriesLeadFormat, new object[]
                                            {
                                                winningTeamNewspaperName,
                                                wins2,
                                                wins,
                                                text
                                            });
                                        }
                                        else
                                        {
                                            _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperSeriesTiedFormat, new object[]
                                            {
                                                winningTeamNewspaperName,
                                                wins2,
                                                wins,
                                                text
                                            });
                                        }
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // This branch always uses the player-winner headline. Only the
                            // subtitle depends on the level worked out above.
                            _menuVariables.NewsTitle.text = String.Format(UILocalization.kNewsPaperPlayerWinnerFormat, winningTeamNewspaperName);
                            if (ePostseasonLevel == ePostseasonLevel.WildCardSeries)
                            {
                                // This call passes only the loser's name, unlike the other uses of
                                // this format, which also pass both run totals.
                                _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperAILoserFormat, losingTeamNewspaperName);
                            }
                            else if (ePostseasonLevel == ePostseasonLevel.DivisionSeries)
                            {
                                int seriesNumberFromTeam;
                                // Finds which of the user series' two child series contains the
                                // winning team. It tests ChildSeries1 on both sides and otherwise
                                // falls back to ChildSeries2. Its Id selects the series whose
                                // games played appear in the subtitle.
                                if (franchisePostseason.GetUserSeries().ChildSeries1.HomeFieldAdvantageTeam == winningTeam || franchisePostseason.GetUserSeries().ChildSeries1.OtherTeam == winningTeam)
                                {
                                    seriesNumberFromTeam = franchisePostseason.GetUserSeries().ChildSeries1.Id;
                                }
                                else
                                {
                                    seriesNumberFromTeam = franchisePostseason.GetUserSeries().ChildSeries2.Id;
                                }
                                _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperPlayerSeriesWinFormat, losingTeamNewspaperName, franchisePostseason.GetSeries(franchisePostseason.GetUserSeries().League, ePostseasonLevel, seriesNumberFromTeam).GamesPlayed);
                            }
                            else if (ePostseasonLevel == ePostseasonLevel.ChampionshipSeries)
                            {
                                // For a Championship Series, the series is looked up with number 0
                                // in the league of CurrentUserTeam, not of the user series.
                                _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperPlayerSeriesWinFormat, losingTeamNewspaperName, franchisePostseason.GetSeries(franchisePostseason.CurrentUserTeam.GetLeague(), ePostseasonLevel, 0).GamesPlayed);
                            }
                            else
                            {
                                _menuVariables.NewsSubTitle.text = UILocalization.kNewsPaperPlayerWorldSeriesWin;
                            }
                        }
                    }
                    break;

                case eGameMode.Ranked:
                case eGameMode.Friendly:

                    // local multiplayer / quickgame
                    if (gameMode == eGameMode.Friendly && ManagerSingleton<GlobalData>.Instance.LastGameStatistics.GetForfeitType() == BallGameModel.eForfeitType.Disconnected)
                    {
                        // No arguments are passed, so the format string is used as it stands.
                        _menuVariables.NewsTitle.text = string.Format(UILocalization.kNewspaper_Header_NoWinner);
                        _menuVariables.NewsSubTitle.text = string.Format(UILocalization.kNewspaper_Sub_NoWinner, winningTeamNewspaperName, losingTeamNewspaperName);
                    }
                    // local multiplayer / quickgame
                    else if (ManagerSingleton<GlobalData>.Instance.GameSetup.GetUser(winningTeamSide).Device == ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device)
                    {
                        // NEWSPAPER SCREEN TEXT
                        _menuVariables.NewsTitle.text = string.Format(UILocalization.kNewsPaperPlayerWinnerFormat, winningTeamNewspaperName);

                        // A forfeit win replaces the score line with a line naming the losing team
                        // as the one that forfeited.
                        if (gameEndedInForfeit)
                        {
                            _menuVariables.NewsSubTitle.text = string.Format(UILocalization.kNewspaper_Sub_OpponentForfeit, losingTeamNewspaperName);
                        }
                        else
                        {
                            _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperAILoserFormat, losingTeamNewspaperName, gameStatistics.Score.GetTotalTeamRuns(winningTeamSide), gameStatistics.Score.GetTotalTeamRuns(winningTeamSide.OtherSide()));
                        }
                    }
                    else
                    {
                        // NEWSPAPER SCREEN TEXT
                        _menuVariables.NewsTitle.text = String.Format(UILocalization.kNewsPaperPlayerLoserFormat, losingTeamNewspaperName);

                        // A disconnect forfeit reaching this point (a Ranked game, since a
                        // Friendly disconnect was handled above) overwrites the loser headline
                        // with the no-winner text. Any other forfeit names the winner in the
                        // forfeit line.
                        if (gameEndedInForfeit)
                        {
                            if (ManagerSingleton<GlobalData>.Instance.LastGameStatistics.GetForfeitType() == BallGameModel.eForfeitType.Disconnected)
                            {
                                _menuVariables.NewsTitle.text = string.Format(UILocalization.kNewspaper_Header_NoWinner);
                                _menuVariables.NewsSubTitle.text = string.Format(UILocalization.kNewspaper_Sub_NoWinner, winningTeamNewspaperName, losingTeamNewspaperName);
                            }
                            else
                            {
                                _menuVariables.NewsSubTitle.text = string.Format(UILocalization.kNewspaper_Sub_Forfeit, winningTeamNewspaperName);
                            }
                        }
                        else
                        {
                            _menuVariables.NewsSubTitle.text = String.Format(UILocalization.kNewsPaperAIWinnerFormat, winningTeamNewspaperName, gameStatistics.Score.GetTotalTeamRuns(winningTeamSide), gameStatistics.Score.GetTotalTeamRuns(winningTeamSide.OtherSide()));
                        }
                    }

                    break;
            }

            // Indexes the team asset array by the eTeam value cast to int, so that enum must match
            // the array order. The logo is added only when both the prefab and BottomPicture
            // exist.
            GameObject gameObject = ManagerSingleton<TeamAssets>.Instance.Teams[(int)winningTeam].Logo3D;
            if (gameObject != null)
            {
                if (_menuVariables.BottomPicture != null)
                {
                    // Creates the logo as a child of BottomPicture and hands the new object to
                    // AddOwnedObject.
                    GameObject dynamicAsset = NGUITools.AddChild(_menuVariables.BottomPicture, gameObject);
                    AddOwnedObject(dynamicAsset);
                }
            }

            // Team stats
            CYVERATeamInfo[] cyveraTeamInfo = (winningTeamSide == TeamSide.Home) ? new CYVERATeamInfo[] { winningTeamInfo, losingTeamInfo } : new CYVERATeamInfo[] { losingTeamInfo, winningTeamInfo };

            // The info array is built home first, and arrays are indexed by (int)teamSide, so Home
            // must be 0 and the next side 1. InningNumbers is shared by both rows, so the second
            // pass leaves the final header values.
            for (TeamSide teamSide = TeamSide.Home; teamSide < TeamSide.Count; teamSide++)
            {
                // The opposite side. Strikeouts and walks in this row are read from that side's
                // pitching result, because those are the ones its pitchers recorded against this
                // team.
                TeamSide teamSide1 = teamSide == TeamSide.Home ? TeamSide.Away : TeamSide.Home;

                // Every name label in the row gets the same abbreviation.
                foreach (UILabel label in _menuVariables.TeamInformationRows[(int)teamSide].TeamNames)
                {
                    label.text = cyveraTeamInfo[(int)teamSide].Abbreviation;
                }

                List<int> runsPerInning = gameStatistics.Score.GetDetailedTeamRuns(teamSide);

                // Determine where on the table the innings start
                var padding = runsPerInning.Count > 9 ? runsPerInning.Count - 9 + 1 : 1;
                // The table has nine inning columns, and padding is the first inning shown. With 9
                // or fewer innings, padding = 1 and the offset is 0. With 12 innings, padding = 12
                // - 9 + 1 = 4 and the offset is 3, so columns 0 to 8 show innings 4 to 12.
                var scoreDisplayOffset = padding - 1;
                // Fill in the left-place scorings based on the runs per inning and the padding
                for (int inningNumberForBoxScore = padding, i = 0; inningNumberForBoxScore < runsPerInning.Count + 1; inningNumberForBoxScore++, i++)
                {
                    // The column is inning minus padding, and the runs index is inning minus 1.
                    // For example, inning 4 with padding 4 writes Scores[0] from runsPerInning[3].
                    // With fewer than nine innings, the unused columns and header labels keep
                    // their earlier text.
                    _menuVariables.TeamInformationRows[(int)teamSide].Scores[inningNumberForBoxScore - padding].text = runsPerInning[inningNumberForBoxScore - padding + scoreDisplayOffset].ToString();
                    _menuVariables.InningNumbers[i].text = inningNumberForBoxScore.ToString();
                }

                // Fill in the total runs
                _menuVariables.TeamInformationRows[(int)teamSide].Scores[9].text = gameStatistics.Score.GetTotalTeamRuns(teamSide).ToString();
                _menuVariables.TeamInformationRows[(int)teamSide].Scores[10].text = gameStatistics.Score.GetTotalHits(teamSide).ToString();
                _menuVariables.TeamInformationRows[(int)teamSide].Scores[11].text = gameStatistics.Score.GetTotalErrors(teamSide).ToString();

                // Fill in the team stats
                _menuVariables.TeamInformationRows[(int)teamSide].Stats[(int)NewsPaperStats.AB].text = gameStatistics.GetBattingResult(teamSide).AtBats.ToString();
                _menuVariables.TeamInformationRows[(int)teamSide].Stats[(int)NewsPaperStats.H].text = gameStatistics.GetBattingResult(teamSide).Hits.ToString();
                _menuVariables.TeamInformationRows[(int)teamSide].Stats[(int)NewsPaperStats.TwoB].text = gameStatistics.GetBattingResult(teamSide).Doubles.ToString();
                _menuVariables.TeamInformationRows[(int)teamSide].Stats[(int)NewsPaperStats.ThreeB].text = gameStatistics.GetBattingResult(teamSide).Triples.ToString();
                _menuVariables.TeamInformationRows[(int)teamSide].Stats[(int)NewsPaperStats.HR].text = gameStatistics.GetBattingResult(teamSide).Homeruns.ToString();
                _menuVariables.TeamInformationRows[(int)teamSide].Stats[(int)NewsPaperStats.SO].text = gameStatistics.GetPitchingResult(teamSide1).StrikeOuts.ToString();
                _menuVariables.TeamInformationRows[(int)teamSide].Stats[(int)NewsPaperStats.BB].text = gameStatistics.GetPitchingResult(teamSide1).Walks.ToString();
                _menuVariables.TeamInformationRows[(int)teamSide].Stats[(int)NewsPaperStats.SB].text = gameStatistics.GetBattingResult(teamSide).StolenBases.ToString();
                // An average of exactly 1.0 uses the "F" fixed-point format, which gives 1.00 with
                // two default decimal digits. Any other value uses the custom ".000" format, so
                // 0.25 becomes .250 and 0 becomes .000.
                string avgFormat = (gameStatistics.GetBattingResult(teamSide).BattingAverage == 1.0f ? "F" : ".000");
                _menuVariables.TeamInformationRows[(int)teamSide].Stats[(int)NewsPaperStats.AVG].text = gameStatistics.GetBattingResult(teamSide).BattingAverage.ToString(avgFormat);
            }
        }

        /// <summary>
        /// The view is not hidden yet. base.Hide and OnLeft wait for the outro to finish in
        /// OnAnimationFinished. Focus and prompts are cleared right away.
        /// </summary>
        public override void Hide()
        {
            // In a Friendly game, only a non-guest removes the select listener. Every other mode
            // always removes it.
            if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Friendly)
            {
                if(!MultiplayerManager.IsGuest)
                {
                    RemoveInputSelectListener();
                }
            }
            else
            {
                RemoveInputSelectListener();
            }

            UIScreenViewMgr.Instance.FocusController.Deactivate();

            PlayScreenAnimation(NewsPaperVariables.eAnimationControllerType.FrontPanel, NewsPaperVariables.eAnimationList.Outro);
            ManagerSingleton<PromptsManager>.Instance.Clear();
        }

        /// <summary>
        /// Plays the clip when the animator array has a non-null entry at that index. Otherwise it
        /// calls OnAnimationFinished at once, so intro and outro side effects still happen with no
        /// animator. For example, a missing Outro controller hides the view and calls OnLeft inside
        /// Hide.
        /// </summary>
        private void PlayScreenAnimation(NewsPaperVariables.eAnimationControllerType controllerType, NewsPaperVariables.eAnimationList animationType)
        {
            int controllerId = (int)controllerType;
            int animationId = (int)animationType;

            if (_menuVariables.AnimationController != null && _menuVariables.AnimationController.Length > controllerId && _menuVariables.AnimationController[controllerId] != null)
            {
                PlayAnimation(_menuVariables.AnimationController[controllerId], animationId);
            }
            else
            {
                OnAnimationFinished(animationType);
            }
        }

        /// <summary>
        /// Subscribed to _menuVariables.OnAnimationFinished in ResolveAssets and also called
        /// directly by PlayScreenAnimation. Clips other than Intro and Outro do nothing.
        /// </summary>
        private void OnAnimationFinished(NewsPaperVariables.eAnimationList clip)
        {
            switch (clip)
            {
                case NewsPaperVariables.eAnimationList.Intro:
                    // Input is only accepted after the intro ends: focus turns on, OnSelectInput
                    // is registered, and the intro-complete event is sent.
                    UIScreenViewMgr.Instance.FocusController.Activate();
                    AddInputSelectListener(OnSelectInput);
                    DispatchEvent(UIEventID.eNewsPaperIntroCompleted, this);
                    break;

                case NewsPaperVariables.eAnimationList.Outro:
                    // Returns the panel to its Initial clip before the base hide and OnLeft, so
                    // the next Show starts from that pose.
                    PlayScreenAnimation(NewsPaperVariables.eAnimationControllerType.FrontPanel, NewsPaperVariables.eAnimationList.Initial);
                    // start transition back to franchise or postseason
                    base.Hide();
                    OnLeft();
                    break;
            }
        }

        // bottom screen prompt bar
        public void CreatePromptBar(eGameMode gameMode)
        {
            // Demo gets no prompt. Every other mode gets a single A-button continue prompt, which
            // replaces what the prompts manager held.
            if(gameMode != eGameMode.Demo)
            {
                List<ButtonPrompt> buttonPrompts;
                buttonPrompts = new List<ButtonPrompt>();
                buttonPrompts.Add(new ButtonPrompt(PromptType.eA_Button, UILocalization.kNewsPaperContinue));
                ManagerSingleton<PromptsManager>.Instance.Set(buttonPrompts, true);
            }
        }

        public void RemoveAllPrompts()
        {
            // Clears every prompt in the shared manager, not only the one this view added.
            ManagerSingleton<PromptsManager>.Instance.Clear();
        }

        protected override void ResolveAssets()
        {
            // Must run before Show, Hide or Destroy, since all of them dereference _menuVariables.
            // Each call adds one more subscription.
            _menuVariables = uiObject.GetComponent<NewsPaperVariables>();
            _menuVariables.OnAnimationFinished += OnAnimationFinished;

            // Description Text
            _menuVariables.Runs.text = UILocalization.kNewsPaperR;
            // The Hits and Hits2 labels both take the same localized string, one in the box score
            // header and one in the stat table header.
            _menuVariables.Hits.text = UILocalization.kNewsPaperH;
            _menuVariables.Errors.text = UILocalization.kNewsPaperE;
            _menuVariables.AB.text = UILocalization.kNewsPaperAB;
            _menuVariables.Hits2.text = UILocalization.kNewsPaperH;
            _menuVariables.Doubles.text = UILocalization.kNewsPaper2B;
            _menuVariables.Triples.text = UILocalization.kNewsPaper3B;
            _menuVariables.HomeRuns.text = UILocalization.kNewsPaperHr;
            _menuVariables.StrikeOuts.text = UILocalization.kNewsPaperSo;
            _menuVariables.Walks.text = UILocalization.kNewsPaperBB;
            _menuVariables.StolenBases.text = UILocalization.kNewsPaperSb;
            _menuVariables.RBIDaily.text = UILocalization.kRBIDaily;
            _menuVariables.Final.text = UILocalization.kNewsPaperFinal;
            _menuVariables.StatsPoweredBy.text = UILocalization.kStatsPoweredBy;
            _menuVariables.AVG.text = UILocalization.kBatterStatsAvg;

            Transform newsPaperFrontPanel = uiObject.transform.FindChild("NewsPaperFrontPanel");
        }

        private void OnSelectInput(bool isDown, Device device)
        {
            // Only a press (isDown) from PrimaryDevice counts, and only while CanContinue is set.
            // Releases and other devices are ignored.
            if (CanContinue && device == PrimaryDevice && isDown)
            {
                HandleSelection();
            }
        }

        public void HandleSelection()
        {
            // Plays the select sound and continues. It is also public, so it can be called
            // directly without the checks in OnSelectInput.
            PlaySoundEvent(UISound.SoundType.eSelect);
            OnContinueSelected();
        }

        public void OnlineContinue()
        {
            // Performs the same steps as HandleSelection. It is a separate public entry that skips
            // the CanContinue, device and press checks.
            PlaySoundEvent(UISound.SoundType.eSelect);
            OnContinueSelected();
        }

        public override void Destroy()
        {
            // Unsubscribes before clearing the reference. After this, any call that touches
            // _menuVariables throws.
            _menuVariables.OnAnimationFinished -= OnAnimationFinished;
            _menuVariables = null;
            base.Destroy();
        }

        private string GetMonth(int monthNumber)
        {
            // Maps 1 to 12 onto the localized month names by switching on monthNumber - 1. For
            // example, 3 matches case 2 and returns March. Any other value returns an empty
            // string.
            switch (monthNumber - 1)
            {
                case 0:
                    return UILocalization.kNewsPaperMonthJanuary;
                case 1:
                    return UILocalization.kNewsPaperMonthFebruary;
                case 2:
                    return UILocalization.kNewsPaperMonthMarch;
                case 3:
                    return UILocalization.kNewsPaperMonthApril;
                case 4:
                    return UILocalization.kNewsPaperMonthMay;
                case 5:
                    return UILocalization.kNewsPaperMonthJune;
                case 6:
                    return UILocalization.kNewsPaperMonthJuly;
                case 7:
                    return UILocalization.kNewsPaperMonthAugust;
                case 8:
                    return UILocalization.kNewsPaperMonthSeptember;
                case 9:
                    return UILocalization.kNewsPaperMonthOctober;
                case 10:
                    return UILocalization.kNewsPaperMonthNovember;
                case 11:
                    return UILocalization.kNewsPaperMonthDecember;
                default:
                    return string.Empty;
            }
        }
    }
}
