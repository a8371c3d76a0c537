using System.Collections.Generic;
using GameFramework;

namespace Game
{
    /// <summary>
    /// What the last finished game leaves behind for the screens that follow it: teams, score,
    /// how it ended, the decisions and both lineup cards with every player's results.
    /// </summary>
    public class GameStatistic
    {
        private BallGameModel.eGameOverType _gameOverType;
        private BallGameModel.eForfeitType _forfeitType = BallGameModel.eForfeitType.NotForfeit;
        private TeamSide _winningTeamSide = TeamSide.None;

        // What the other side of an online game reported, by the slot of the user it belongs to.
        private Dictionary<Device, BallGameModel.eGameOverType> _reportedGameOverTypes = new Dictionary<Device, BallGameModel.eGameOverType>();
        private Dictionary<Device, BallGameModel.eForfeitType> _reportedForfeitTypes = new Dictionary<Device, BallGameModel.eForfeitType>();
        private Dictionary<Device, TeamSide> _reportedWinningTeamSides = new Dictionary<Device, TeamSide>();

        public eTeam HomeTeam { get; set; }
        public eTeam AwayTeam { get; set; }
        public GameScore Score { get; set; }
        public int WinPitcherId { get; set; }
        public int LosePitcherId { get; set; }
        public int SavePitcherId { get; set; }
        public bool UserEliminatedFromPostseason { get; set; }

        /// <summary>
        /// Index 0 holds the home card, index 1 the away card.
        /// </summary>
        public LineupCard[] LineupCards { get; set; }

        public GameStatistic()
        {
            HomeTeam = eTeam.None;
            AwayTeam = eTeam.None;
            WinPitcherId = -1;
            LosePitcherId = -1;
            SavePitcherId = -1;
        }

        public eTeam GetTeam(TeamSide side)
        {
            return side == TeamSide.Home ? HomeTeam : AwayTeam;
        }

        /// <summary>
        /// Also keeps how the game was forfeited, if it was.
        /// </summary>
        public void SetGameOverType(BallGameModel.eGameOverType gameOverType)
        {
            _gameOverType = gameOverType;
            if (ManagerSingleton<BallGameModel>.IsValid())
            {
                _forfeitType = ManagerSingleton<BallGameModel>.Instance.ForfeitType;
            }
        }

        /// <summary>
        /// Records how the game ended as the given user's side reported it.
        /// </summary>
        public void SetGameOverType(BallGameModel.eGameOverType gameOverType, BallGameModel.eForfeitType forfeitType, Device device)
        {
            _reportedGameOverTypes[device] = gameOverType;
            _reportedForfeitTypes[device] = forfeitType;
        }

        public BallGameModel.eGameOverType GetGameOverType()
        {
            return _gameOverType;
        }

        public BallGameModel.eForfeitType GetForfeitType()
        {
            return _forfeitType;
        }

        public void SetWinningTeamSide(TeamSide side)
        {
            _winningTeamSide = side;
        }

        /// <summary>
        /// Records the winner as the given user's side reported it.
        /// </summary>
        public void SetWinningTeamSide(TeamSide side, Device device)
        {
            _reportedWinningTeamSides[device] = side;
        }

        public TeamSide GetWinningTeamSide()
        {
            return _winningTeamSide;
        }

        public TeamSide GetLosingTeamSide()
        {
            return _winningTeamSide == TeamSide.None ? TeamSide.None : _winningTeamSide.OtherSide();
        }

        /// <summary>
        /// The team's batting totals: every batter who came to the plate.
        /// </summary>
        public BattingResults GetBattingResult(TeamSide side)
        {
            BattingResults total = new BattingResults();
            if (LineupCards != null && LineupCards[(int)side] != null)
            {
                foreach (List<LineupCard.BatterEntry> slot in LineupCards[(int)side].UsedBatters)
                {
                    foreach (LineupCard.BatterEntry batter in slot)
                    {
                        total.Add(batter.BattingResults);
                    }
                }
            }
            return total;
        }

        /// <summary>
        /// The team's pitching totals: every pitcher who took the mound.
        /// </summary>
        public PitchingResults GetPitchingResult(TeamSide side)
        {
            PitchingResults total = new PitchingResults();
            if (LineupCards != null && LineupCards[(int)side] != null)
            {
                foreach (LineupCard.PitcherEntry pitcher in LineupCards[(int)side].UsedPitchers)
                {
                    total.Add(pitcher.PitchingResults);
                }
            }
            return total;
        }

        /// <summary>
        /// Season records show only where the game belongs to a season or postseason.
        /// </summary>
        public bool ShowWinLossRecords()
        {
            eGameMode mode = ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode;
            return mode == eGameMode.Franchise || mode == eGameMode.Postseason;
        }

        /// <summary>
        /// The winning and losing pitchers' records as "W-L" and the saving pitcher's saves, from
        /// the season stats when the game belongs to one, otherwise this game's decisions alone.
        /// </summary>
        public void GetPitcherRecords(out string winStat, out string loseStat, out string saveStat)
        {
            winStat = string.Empty;
            loseStat = string.Empty;
            saveStat = string.Empty;

            TeamSide winningSide = GetWinningTeamSide();
            if (winningSide == TeamSide.None)
            {
                return;
            }

            PlayerStats win = SeasonRecord(winningSide, WinPitcherId);
            PlayerStats lose = SeasonRecord(winningSide.OtherSide(), LosePitcherId);
            PlayerStats save = SavePitcherId == -1 ? null : SeasonRecord(winningSide, SavePitcherId);

            winStat = win != null ? win.Wins + "-" + win.Losses : "1-0";
            loseStat = lose != null ? lose.Wins + "-" + lose.Losses : "0-1";
            if (SavePitcherId != -1)
            {
                saveStat = save != null ? save.Saves.ToString() : "1";
            }
        }

        /// <summary>
        /// The player's record in the season or postseason the game belongs to, or null.
        /// </summary>
        public PlayerStats SeasonRecord(TeamSide side, int playerId)
        {
            if (playerId == -1 || !ShowWinLossRecords())
            {
                return null;
            }

            ISeason season = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;
            if (season == null)
            {
                return null;
            }

            eTeam team = GetTeam(side);
            if (team.IsAllStar() && LineupCards != null)
            {
                team = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(LineupCards[(int)side].RosterType).GetPlayer(playerId).Team;
            }

            TeamPlayerStats stats = season.GetTeamPlayerStatsForTeam(team);
            return stats != null ? stats.GetPlayerStatsRecord(playerId) : null;
        }
    }
}
