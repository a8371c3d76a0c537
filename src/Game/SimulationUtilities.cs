/*
 * Debug-menu page of commands that advance the main user's franchise season or active postseason
 * without playing: each game is either run through the sim engine or given a fixed 2–1 or 1–2
 * score. Single-game handlers use the regular season when the mode is Franchise and the current
 * season is not completed, and the postseason otherwise. Every handler ends with
 * OnSimulationFinished, which invalidates the in-progress game data, saves progress and calls the
 * redraw callback passed to the constructor. Bulk commands loop single-game methods and rely on
 * SimToNextGame advancing the season so the loop condition changes.
 */
using UnityEngine;
using GameFramework.debug;
using GameFramework.debug.control;
using System;
using System.Collections.Generic;

namespace Game
{
	public class SimulationUtilities : DebuggableComponent 
	{
		/// <summary>
		/// Supplied by the owner and called after every command so the view shows the new results.
		/// </summary>
		System.Action _redrawView;
		public SimulationUtilities(System.Action redrawView) 
		{ 
			_redrawView = redrawView;
		}

		enum eSimResult
		{
			ForceWin,
			ForceLose,
			Simulate,
			Count
		}

		void SimAllRegularSeasonMatchesExcept (eSimResult simResult = eSimResult.ForceWin, int gamesToLeaveUnfinished = 0, bool stopBeforeAllStar = false)
        {
            Season currentSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason;
            List<GameSchedule> schedule = currentSeason.UserSchedule;
            // Stops once games played reach the schedule length minus gamesToLeaveUnfinished; for
            // example with 162 scheduled games and 1 to leave, it stops after 161 games.
            while (schedule.Count - gamesToLeaveUnfinished > currentSeason.GamesPlayed)
            {
                GameSchedule gameSchedule = schedule[currentSeason.GamesPlayed];
                // With stopBeforeAllStar, returns while the all-star game is next, leaving it
                // unplayed.
                if(gameSchedule.IsAllStarGame && stopBeforeAllStar){ return; }

                SimulateRegularSeasonMatch(simResult);
            }
        }

        void SimulateRegularSeasonMatch(eSimResult simResult = eSimResult.ForceWin, int gamesToLeaveUnfinished = 0)
        {
            Season currentSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason;
            List<GameSchedule> schedule = currentSeason.UserSchedule;
            // Returns early only when GamesPlayed is greater than the schedule count minus
            // gamesToLeaveUnfinished.
            if (schedule.Count - gamesToLeaveUnfinished < currentSeason.GamesPlayed)
            { 
                return; 
            }
            GameSchedule gameSchedule = schedule[currentSeason.GamesPlayed];
            // Forced results depend on this side: 2–1 is given when the user is home and forced to
            // win or away and forced to lose, so the first score goes with the home side.
            TeamSide side = gameSchedule.GetPlayerSide(currentSeason.CurrentUserTeam);
            
            if (simResult == eSimResult.Simulate)
            {
                // All-star games skip the sim engine and always receive a fixed 2–1 result.
                if(!gameSchedule.HomeTeam.IsAllStar())
                {
                    LWGameScore score = ManagerSingleton<GlobalData>.Instance.GameSetup.SimGameEngine.SimulateAiGame(gameSchedule.HomeTeam, gameSchedule.AwayTeam, currentSeason.RosterType);

                    // Each result is applied twice, once to the season and once to the franchise,
                    // in every branch below.
                    currentSeason.ApplyUserGameResult(score, -1, -1, -1);
                    ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.ApplyUserGameResult(score);
                }
                else
                {
                    currentSeason.ApplyUserGameResult(new LWGameScore(2, 1), -1, -1, -1);
                    ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.ApplyUserGameResult(new LWGameScore(2, 1));
                    
                }
            }
            else if 
            (
                (side == TeamSide.Home && simResult == eSimResult.ForceWin) ||
                (side == TeamSide.Away && simResult == eSimResult.ForceLose)
            )
            {
                currentSeason.ApplyUserGameResult(new LWGameScore(2, 1), -1, -1, -1);
                ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.ApplyUserGameResult(new LWGameScore(2, 1));
            }
            else
            {
                currentSeason.ApplyUserGameResult(new LWGameScore(1, 2), -1, -1, -1);
                ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.ApplyUserGameResult(new LWGameScore(1, 2));
            }
            // Advancing after the result is what moves GamesPlayed forward for the callers' loops.
            currentSeason.SimToNextGame();
        }

        void WinAllPostSeasonGamesExceptLast()
        { 
            // Ends only once IsLastPostSeasonGame is true; each forced win advances the series
            // through SimToNextGame.
            while (!IsLastPostSeasonGame())
            {
                SimPostSeasonMatch(eSimResult.ForceWin);
            }
        }

		/// <summary>
		/// True only when the user's series is the World Series and its games played reach
		/// WinsNeeded() - 1; for example, if WinsNeeded() returns 4, this is true once 3 games have
		/// been played.
		/// </summary>
		bool IsLastPostSeasonGame()
		{
			Postseason season = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActivePostseason;
			if (season.GetUserSeries().Level != ePostseasonLevel.WorldSeries)
            {
                return false;
            }
			if (season.GetUserSeries().GamesPlayed < season.GetUserSeries().Level.WinsNeeded() - 1)
            {
                return false;
            }
			return true;
        }

        void SimPostSeasonMatch(eSimResult simResult = eSimResult.ForceWin)
        {
			Postseason postSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActivePostseason;
			PostseasonSeries series = postSeason.GetUserSeries ();
			if (simResult == eSimResult.Simulate)
			{
				// Teams are looked up by the series' games played, so they are the home and away
				// sides of the next game.
				LWGameScore score = ManagerSingleton<GlobalData>.Instance.GameSetup.SimGameEngine.SimulateAiGame(series.GetTeam(TeamSide.Home, series.GamesPlayed), series.GetTeam(TeamSide.Away, series.GamesPlayed), postSeason.RosterType);
				
				// The result passed is whether the simulated home side won.
				postSeason.ApplyUserGameResult(new GameResult(score.WinningSide == TeamSide.Home), -1, -1, -1);
				postSeason.SimToNextGame();
			}
			else
			{
				// True when the series exists, the user is not eliminated and the user's team is
				// home in this game; forcing a win passes this home-won flag and forcing a loss
				// passes its negation.
				bool simWon = series != null && !postSeason.IsUserEliminated && series.GetTeam(TeamSide.Home, series.GamesPlayed) == postSeason.CurrentUserTeam;
				if (simResult == eSimResult.ForceWin)
				{
					postSeason.ApplyUserGameResult(new GameResult(simWon), -1, -1, -1);
				}
				else
				{
					postSeason.ApplyUserGameResult(new GameResult(!simWon), -1, -1, -1);
				}
				postSeason.SimToNextGame();
			}
        }

		void OnSimulationFinished()
		{
			// The stored in-progress game is marked invalid before saving, so the save records it
			// as invalid.
			ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveGameInProgress.IsDataValid = false;
			ManagerSingleton<GlobalData>.Instance.Session.MainUser.SaveGameProgressData();

			_redrawView();
		}

		[DebugMenuInvoke ("Sim next")]
		void SimNextGame ()
		{
			Season season = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason;
			eGameMode gameMode = ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode;
			if (gameMode == eGameMode.Franchise && !season.Completed)
			{
                SimulateRegularSeasonMatch(eSimResult.Simulate);
            }
			else
			{
				SimPostSeasonMatch (eSimResult.Simulate);
			}
			OnSimulationFinished ();
        }

		[DebugMenuInvoke ("Sim All Except Last Reg Season")]
		void SimAllExceptLastRegSeason ()
		{
            SimAllRegularSeasonMatchesExcept(eSimResult.Simulate, 1);
            OnSimulationFinished();
		}

		[DebugMenuInvoke ("Win All Except World Series")]
		void WinAllExceptWorldSeries ()
		{
			// Outside Franchise mode the regular season is skipped and only the postseason is
			// advanced.
			if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Franchise)
			{
				SimAllRegularSeasonMatchesExcept(eSimResult.ForceWin);
			}
			WinAllPostSeasonGamesExceptLast ();
			OnSimulationFinished ();
        }

		[DebugMenuInvoke ("Win Next")]
		void WinNextGame ()
		{
			Season season = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason;
			eGameMode gameMode = ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode;
			if (gameMode == eGameMode.Franchise && !season.Completed)
			{
                SimulateRegularSeasonMatch(eSimResult.ForceWin);
            }
			else
			{
				SimPostSeasonMatch (eSimResult.ForceWin);
			}
            OnSimulationFinished();
		}

		[DebugMenuInvoke ("Lose Next")]
		void LoseNextGame ()
		{
			Season season = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason;
			eGameMode gameMode = ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode;
			if (gameMode == eGameMode.Franchise && !season.Completed)
			{
                SimulateRegularSeasonMatch(eSimResult.ForceLose);
            }
			else
			{
				SimPostSeasonMatch (eSimResult.ForceLose);
			}
            OnSimulationFinished();
		}

        [DebugMenuInvoke("Win Until AllStar")]
        void WinUntilAllStarGame()
        {
            // Forces wins, leaves no games unfinished and stops with the all-star game next.
            SimAllRegularSeasonMatchesExcept(eSimResult.ForceWin, 0, true);
            OnSimulationFinished();
        }

        [DebugMenuInvoke("Win All Except Last Reg Season")]
        void WinAllExceptLastRegSeason()
        {
            SimAllRegularSeasonMatchesExcept(eSimResult.ForceWin, 1);
            OnSimulationFinished();
	    }
        
		[DebugMenuInvoke("Lose All Except Last Reg Season")]
		void LooseAllExceptLastRegSeason()
		{
            SimAllRegularSeasonMatchesExcept(eSimResult.ForceLose, 1);
            OnSimulationFinished();
        }

        /// <summary>
        /// Title of the debug page these commands appear under.
        /// </summary>
        protected override string GetDebugPageName ()
		{
			return "Simulation";
		}
	}
}
