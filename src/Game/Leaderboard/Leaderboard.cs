/*
 * Adds the local player's results from the last game to their online leaderboard totals.
 * RecordStats picks the team side and returns early for trial mode, non-main users, guests and
 * parental restriction, then starts coroutines on the GlobalData manager. Ranked games fetch the
 * player's Wins board entry, OnStatsRetrieved merges this game into it and recomputes rates, and
 * RecordStats(stats, user) uploads the result. Each network task is polled once per frame until
 * Execute stops returning None, then disposed.
 */
using System.Collections;
using UnityEngine;
using GameFramework;
using Game;

namespace Game.Leaderboard
{
    public class Leaderboard
    {
        // Must be at least 6 years old to track your stats
        public const int kMinimalAgeRequirement = 6;
        /// <summary>
        /// The minimum of wins plus losses before rate stats are published; below it
        /// OnStatsRetrieved replaces the rates with infinities.
        /// </summary>
        public const int minNumberOfPlayForAvg = 10;

        public static void RecordStats()
        {
            //Trial mode we don't record
            if (Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode) return;

            GameSetup gameSetup = ManagerSingleton<GlobalData>.Instance.GameSetup;
            TeamSide teamSide;
            if (gameSetup.GameMode == eGameMode.Ranked)
            {
                bool humanIsHome = gameSetup.GetUser(TeamSide.Away).Device == GameFramework.Device.LocalUserCount;   // let's not rely on away always being local user

                // Ranked games record Home when the Away user's device equals LocalUserCount, and
                // Away otherwise.
                teamSide = humanIsHome ? TeamSide.Home : TeamSide.Away;
            }
            else
            {
                // Other modes record only games against the AI: with no AI side it returns,
                // otherwise the side opposite the AI is used; if both are AI, Away is recorded.
                bool isHomeAi = gameSetup.GetUser(TeamSide.Home).Device == GameFramework.Device.Ai;
                bool isAwayAi = gameSetup.GetUser(TeamSide.Away).Device == GameFramework.Device.Ai;
                if (isAwayAi == false && isHomeAi == false) return;

                teamSide = isHomeAi ? TeamSide.Away : TeamSide.Home;
            }      

            User user = gameSetup.GetUser(teamSide);

            if (user.IsMainUser == false)
            {
                return;
            }

            if (user.Profile.IsGuest == true)
            {
                return;
            }

            if (Core.IsRestrictedByParentalControl(kMinimalAgeRequirement))
            {
                Core.MessageBox(UILocalization.kOnlineDisabledTitle, UILocalization.kOnlineDisabledParentalControls);
                return;
            }

            if (gameSetup.GameMode == eGameMode.Ranked)
            {
                ManagerSingleton<GlobalData>.Instance.StartCoroutine(RecordHeroStatsThenRetrieveStats(teamSide, user));
            }
            else
            {
                ManagerSingleton<GlobalData>.Instance.StartCoroutine(RecordHeroStats(user, teamSide));
            }
        }

        /// <summary>
        /// Yielding the first coroutine makes the retrieve step start only after the hero step has
        /// finished.
        /// </summary>
        public static IEnumerator RecordHeroStatsThenRetrieveStats(TeamSide teamSide, User user)
        {
            yield return ManagerSingleton<GlobalData>.Instance.StartCoroutine(RecordHeroStats(user, teamSide));
            yield return ManagerSingleton<GlobalData>.Instance.StartCoroutine(RetrieveStats(teamSide, user));
        }

        /// <summary>
        /// Uploads the given stats unchanged, skipping the retrieve-and-merge path.
        /// </summary>
        public static void RecordInitialStats(LeaderboardData stats, User user)
        {
            
            ManagerSingleton<GlobalData>.Instance.StartCoroutine(RecordStats(stats, user));
        }

        //this retrieves the Wins player stats so we can update them
        static IEnumerator RetrieveStats(TeamSide teamSide, User user)
        {
            // Nothing is retrieved for a signed-out user; the parental check runs again right
            // before the network request.
            if (Core.IsUserSignedIn((uint)user.Device, true) == true)
            {

                if (Core.IsRestrictedByParentalControl(kMinimalAgeRequirement))
                {
                    Core.MessageBox(UILocalization.kOnlineDisabledTitle, UILocalization.kOnlineDisabledParentalControls);
                    yield break;
                }

                LeaderboardData playerStats = new LeaderboardData();
                RetrieveUserStatsTask task = new RetrieveUserStatsTask((uint)user.Device, LeaderboardData.eBoardId.Wins);
                // Yielding 0 waits one frame, so the task advances by one frame's time per call
                // until it leaves None.
                while (task.Execute(Time.deltaTime) == Task.Status.None)
                    yield return 0;

                if (task.Status != Task.Status.Succeeded)
                {
                    if (Core.IsUserSignedIn((uint)user.Device, true)) Core.MessageBox(UILocalization.kErrorTitle, UILocalization.kWarningServiceUnavailable);
                    else Core.MessageBox(UILocalization.kSignedOut_Title, UILocalization.kSignedOut_NoLeaderboards);
                }
                else
                {
                    playerStats = task.Stats;
                }

                // The status is copied before Dispose so it can still be checked after the task is
                // released.
                Task.Status status = task.Status;
                task.Dispose();
                task = null;

                if (status == Task.Status.Succeeded)
                    OnStatsRetrieved(playerStats, teamSide, user);
            }
        }

        static void OnStatsRetrieved(LeaderboardData stats, TeamSide teamSide, User user)
        {
            GameStatistic gameStatistic = ManagerSingleton<GlobalData>.Instance.LastGameStatistics;
            TeamPlayerStats gameTeamPlayerStats = ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeamPlayerStats(teamSide);

            PlayerStats gameStats = new PlayerStats();
            // A fresh accumulator for this game only, filled from every player record of the
            // chosen side.
            gameStats.InitRecord(5, 7f);
            for (int i = 0; i < gameTeamPlayerStats.PlayerStatRecords.Length; ++i)
            {
                gameStats.UpdatePlayerStats(gameTeamPlayerStats.PlayerStatRecords[i], true);
            }

            //Settings
            stats.FavTeam = (int)ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.FavoriteTeam;

            //PitchingStats
            int numWins = gameStatistic.GetPitchingResult(teamSide).Wins;
            int numLosses = gameStatistic.GetPitchingResult(teamSide).Losses;

            // Each game adds at most one win and one loss. Example: 12 wins, 8 losses, then a win
            // gives 13 wins and WinPer 13/21 ≈ 0.619.
            stats.Wins += Mathf.Min(numWins, 1);
            stats.Losses += Mathf.Min(numLosses, 1);
            stats.WinPer = (stats.Wins + stats.Losses == 0) ? 0 : (double)stats.Wins / (double)(stats.Wins + stats.Losses);

            // The streak grows first and resets only when losses exceed wins, so a game with
            // neither still extends it.
            stats.WinStreak++;

            if (numLosses > numWins)
            {
                stats.WinStreak = 0;
            }


            // Each counter is added to the stored total and the total written back into gameStats,
            // so gameStats holds the accumulated totals when its getters compute innings, AVG, ERA
            // and WHIP below.
            stats.Runs += gameStats.Runs;
            gameStats.Runs = (int)stats.Runs;

            stats.Hits += gameStats.Hits;
            gameStats.Hits = (int)stats.Hits;

            stats.Doubles += gameStats.Doubles;
            gameStats.Doubles = (int)stats.Doubles;

            stats.Triples += gameStats.Triples;
            gameStats.Triples = (int)stats.Triples;

            stats.HomeRuns += gameStats.HomeRuns;
            gameStats.HomeRuns = (int)stats.HomeRuns;

            stats.Walks += gameStats.Walks;
            gameStats.Walks = (int)stats.Walks;

            stats.StolenBases += gameStats.StolenBases;
            gameStats.StolenBases = (int)stats.StolenBases;

            stats.CaughtStealing += gameStats.CaughtStealing;
            gameStats.CaughtStealing = (int)stats.CaughtStealing;

            stats.AtBats += gameStats.AtBats;
            gameStats.AtBats = (int)stats.AtBats;

            stats.EarnedRuns += gameStats.EarnedRuns;
            gameStats.EarnedRuns = (int)stats.EarnedRuns;

            stats.Strikeouts += gameStats.StrikeOutsThrown;
            gameStats.StrikeOutsThrown = (int)stats.Strikeouts;

            stats.Outs += gameStats.OutsRecorded;
            gameStats.OutsRecorded = (int)stats.Outs;

            stats.HitsAgainst += gameStats.HitsAgainst;
            gameStats.HitsAgainst = (int)stats.HitsAgainst;

            stats.WalksAgainst += gameStats.WalksAgainst;
            gameStats.WalksAgainst = (int)stats.WalksAgainst;

            stats.HitsByPitch += gameStats.HitByPitch;
            gameStats.HitByPitch = (int)stats.HitsByPitch;

            stats.SacFly += gameStats.SacFly;
            gameStats.SacFly = (int)stats.SacFly;

            stats.InningsPitched = gameStats.GetInningsPitched();

            stats.AVG = gameStats.GetAVG();
            stats.ERA = gameStats.GetERA();
            // SluggingPer is total bases over at-bats.
            stats.SluggingPer = (stats.AtBats == 0) ? 0 : (double)(stats.Hits + stats.Doubles + 2 * stats.Triples + 3 * stats.HomeRuns) / (double)stats.AtBats;
            stats.Whip = gameStats.GetWHIP();

            // With fewer than ten decided games the rates are replaced: WinPer, AVG and
            // SluggingPer become negative infinity, ERA and WHIP positive infinity.
            if (stats.Wins + stats.Losses < minNumberOfPlayForAvg)
            {
                stats.WinPer = double.NegativeInfinity;
                stats.AVG = double.NegativeInfinity;
                stats.SluggingPer = double.NegativeInfinity;
                stats.ERA = double.PositiveInfinity;
                stats.Whip = double.PositiveInfinity;
            }

            ManagerSingleton<GlobalData>.Instance.StartCoroutine(RecordStats(stats, user));
        }

        /// <summary>
        /// On failure a signed-out user is told leaderboards are unavailable, and anyone else gets
        /// a service warning; the task is disposed either way.
        /// </summary>
        static IEnumerator RecordStats(LeaderboardData stats, User user)
        {
            RecordStatsTask task = new RecordStatsTask((uint)user.Device, stats);
            while (task.Execute(Time.deltaTime) == Task.Status.None)
                yield return 0;

            if (task.Status != Task.Status.Succeeded)
            {
                if (Core.IsUserSignedIn((uint)user.Device, true)) Core.MessageBox(UILocalization.kErrorTitle, UILocalization.kWarningServiceUnavailable);
                else Core.MessageBox(UILocalization.kSignedOut_Title, UILocalization.kSignedOut_NoLeaderboards);
            }

            task.Dispose();
            task = null;
        }

        static IEnumerator RecordHeroStats(User user, TeamSide teamSide)
        {
            yield break;
            
        }



    }
}
