using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The state of a simulated game: inning, half, outs, score, errors, the runners on base, both
    /// lineup cards and the per-game player stats. It moves the game along as SimEngine reports
    /// each at-bat, handles runners (advances, steals, double plays), pitcher changes, and at the
    /// end credits the win, loss and save. Innings count from 1.
    /// </summary>
    public class SimScoreboard
    {
        private const int _kOutsPerInning = 3;
        private const int _kRegulationInnings = 9;
        private const int _kBaseCount = 3;

        /// <summary>
        /// A player in this game: his data and his stat record for the game.
        /// </summary>
        public class SimPlayerInfo
        {
            public PlayerData _playerData;
            public PlayerStats _stats;

            public SimPlayerInfo(PlayerData playerData, PlayerStats stats)
            {
                _playerData = playerData;
                _stats = stats;
            }
        }

        private SimDataContext _simData;
        private eTeam[] _teams = new eTeam[2];
        private int[] _scores = new int[2];
        private int[] _errors = new int[2];
        private int[] _batterIndex = new int[2];
        private SimPlayerInfo[] _bases = new SimPlayerInfo[_kBaseCount];
        private eRosterType _rosterType;

        // Pitchers in line for the decision: those pitching when the leading team last took the
        // lead.
        private LineupCard.PitcherEntry _winCandidate;
        private LineupCard.PitcherEntry _lossCandidate;

        public SimScoreboard(SimDataContext simData)
        {
            _simData = simData;
            LineupCards = new LineupCard[2];
            TeamPlayerGameStats = new TeamPlayerStats[2];
            HomePitcherList = new List<PlayerData>();
            AwayPitcherList = new List<PlayerData>();
        }

        public LineupCard[] LineupCards { get; private set; }
        public TeamPlayerStats[] TeamPlayerGameStats { get; private set; }

        /// <summary>
        /// Each team's pitchers in roster order: the rotation first, then the closer and bullpen.
        /// </summary>
        public List<PlayerData> HomePitcherList { get; private set; }
        public List<PlayerData> AwayPitcherList { get; private set; }

        public int Inning { get; private set; }
        public InningSide InningSide { get; private set; }
        public int Outs { get; set; }
        public int HitsThisInning { get; set; }
        public int AtBatsThisInning { get; set; }
        public bool GameIsOver { get; private set; }

        /// <summary>
        /// Stamina a pitch costs on average with the roster size in use.
        /// </summary>
        public float AvgPitchStaminaCost { get; private set; }

        public int HomeScore { get { return _scores[(int)TeamSide.Home]; } }
        public int AwayScore { get { return _scores[(int)TeamSide.Away]; } }
        public int HomeErrors { get { return _errors[(int)TeamSide.Home]; } }
        public int AwayErrors { get { return _errors[(int)TeamSide.Away]; } }

        public void PrepareForGame(eTeam homeTeam, eTeam awayTeam)
        {
            _teams[(int)TeamSide.Home] = homeTeam;
            _teams[(int)TeamSide.Away] = awayTeam;
            for (int i = 0; i < 2; ++i)
            {
                _scores[i] = 0;
                _errors[i] = 0;
                _batterIndex[i] = 0;
                LineupCards[i] = null;
                TeamPlayerGameStats[i] = null;
            }
            ClearBases(false);
            HomePitcherList.Clear();
            AwayPitcherList.Clear();

            Inning = 1;
            InningSide = InningSide.Top;
            Outs = 0;
            HitsThisInning = 0;
            AtBatsThisInning = 0;
            GameIsOver = false;
            _winCandidate = null;
            _lossCandidate = null;
            AvgPitchStaminaCost = PitcherSubstitutionUtility.GetAvergePitchCost(ManagerSingleton<GlobalData>.Instance.RosterSize);
        }

        public void PreparePitchers(eRosterType rosterType, TeamSide side)
        {
            _rosterType = rosterType;
            RBITeam team = ManagerSingleton<SimulationDataManager>.Instance.GetRBITeam(_teams[(int)side], rosterType);
            List<RBITeam.PitcherInfo> pitchers = ManagerSingleton<GlobalData>.Instance.RosterSize == 16 ? team.ClassicPitcherList : team.FullPitcherList;
            RBIPlayerList players = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType);

            List<PlayerData> list = side == TeamSide.Home ? HomePitcherList : AwayPitcherList;
            list.Clear();
            foreach (RBITeam.PitcherInfo pitcher in pitchers)
            {
                list.Add(players.GetPlayer(pitcher.PlayerId));
            }
        }

        public TeamSide GetOffenseSide()
        {
            return InningSide == InningSide.Top ? TeamSide.Away : TeamSide.Home;
        }

        public TeamSide GetDefenseSide()
        {
            return GetOffenseSide().OtherSide();
        }

        public SimPlayerInfo GetCurrentBatter()
        {
            TeamSide offense = GetOffenseSide();
            LineupCard.BatterEntry entry = LineupCards[(int)offense].GetCurrentBatterEntry(_batterIndex[(int)offense]);
            return Info(offense, entry.PlayerData);
        }

        public SimPlayerInfo GetCurrentPitcher()
        {
            TeamSide defense = GetDefenseSide();
            return Info(defense, LineupCards[(int)defense].GetCurrentPitcherData());
        }

        public void AdvanceToNextBatter()
        {
            TeamSide offense = GetOffenseSide();
            _batterIndex[(int)offense] = (_batterIndex[(int)offense] + 1) % LineupCard.kBattingSlotCount;
        }

        public int NumRunnersOnBase()
        {
            int count = 0;
            foreach (SimPlayerInfo runner in _bases)
            {
                if (runner != null)
                {
                    count++;
                }
            }
            return count;
        }

        public bool AreRunnersOnBase()
        {
            return NumRunnersOnBase() > 0;
        }

        /// <summary>
        /// Moves every runner ahead by bases, and the batter too when he reaches. Runners passing
        /// home score; a run batted in is credited only when recordHit is set (not on an error).
        /// A recorded hit by a batter who reaches counts toward the inning's hits.
        /// </summary>
        public void ProcessHit(int bases, bool batterAdvances, bool recordHit)
        {
            SimPlayerInfo batter = GetCurrentBatter();
            int runs = 0;
            for (int b = _kBaseCount - 1; b >= 0; --b)
            {
                SimPlayerInfo runner = _bases[b];
                if (runner == null)
                {
                    continue;
                }
                _bases[b] = null;
                int target = b + bases;
                if (target >= _kBaseCount)
                {
                    ScoreRunner(runner);
                    runs++;
                }
                else
                {
                    _bases[target] = runner;
                }
            }

            if (batterAdvances && bases > 0)
            {
                if (bases > _kBaseCount)
                {
                    ScoreRunner(batter);
                    runs++;
                }
                else
                {
                    _bases[bases - 1] = batter;
                }
                if (recordHit)
                {
                    HitsThisInning++;
                }
            }

            if (recordHit)
            {
                batter._stats.RunsBattedIn += runs;
            }
        }

        /// <summary>
        /// Empties the bases. With scoreAll set (a home run) every runner and the batter score;
        /// the batter's own run and his pitcher's charge for it are left to the caller.
        /// </summary>
        public void ClearBases(bool scoreAll)
        {
            for (int b = 0; b < _kBaseCount; ++b)
            {
                if (scoreAll && _bases[b] != null)
                {
                    ScoreRunner(_bases[b]);
                }
                _bases[b] = null;
            }

            if (scoreAll)
            {
                AddRuns(GetOffenseSide(), 1);
            }
        }

        /// <summary>
        /// The runner forced at second is out: the one on first, else the lead runner.
        /// </summary>
        public void RemoveRunnerForDoublePlay()
        {
            if (_bases[0] != null)
            {
                _bases[0] = null;
                return;
            }
            for (int b = _kBaseCount - 1; b >= 0; --b)
            {
                if (_bases[b] != null)
                {
                    _bases[b] = null;
                    return;
                }
            }
        }

        public void RecordError()
        {
            _errors[(int)GetDefenseSide()]++;
        }

        /// <summary>
        /// A runner on first with second open may try to steal: the better his stealing attribute,
        /// the likelier he goes, and his speed against the catcher's arm decides whether he is
        /// safe. Caught, he is out.
        /// </summary>
        public void StealBaseCheck()
        {
            SimPlayerInfo runner = _bases[0];
            if (runner == null || _bases[1] != null || Outs >= _kOutsPerInning)
            {
                return;
            }

            float stealing = runner._playerData.BattingStats.StealingAttribute;
            if (UnityEngine.Random.Range(0f, 100f) >= stealing / 5f)
            {
                return;
            }

            float speed = runner._playerData.BattingStats.GetStat(eStats.Speed);
            LineupCard.PlayerEntry catcher = LineupCards[(int)GetDefenseSide()].GetCurrentFielderEntry(eDefensePosition.ke_Catcher);
            float arm = (catcher != null && catcher.PlayerData.FieldingStats != null) ? catcher.PlayerData.FieldingStats.FieldingThrowPower : 50f;
            float successChance = Mathf.Clamp(0.7f + (speed - arm) / 200f, 0.3f, 0.95f);

            _bases[0] = null;
            if (UnityEngine.Random.value < successChance)
            {
                _bases[1] = runner;
                runner._stats.StolenBases += 1;
            }
            else
            {
                runner._stats.CaughtStealing += 1;
                Outs += 1;
                GetCurrentPitcher()._stats.OutsRecorded += 1;
            }

            if (_simData.DisplayGameState)
            {
                SimEngine.SimLog += "@@@ Steal attempt by " + runner._playerData.LastName + (_bases[1] == runner ? ": safe" : ": out") + "\n";
            }
        }

        /// <summary>
        /// After a ball in play won by the batter, runners may take an extra base on their speed;
        /// with fewer than two outs a runner on third may also score. Runs count as batted in
        /// when no error was made.
        /// </summary>
        public void RunnerAdvanceCheck(bool creditRunsBattedIn)
        {
            if (Outs >= _kOutsPerInning)
            {
                return;
            }

            SimPlayerInfo batter = GetCurrentBatter();
            for (int b = _kBaseCount - 1; b >= 0; --b)
            {
                SimPlayerInfo runner = _bases[b];
                if (runner == null || runner._playerData.Id == batter._playerData.Id)
                {
                    continue;
                }

                float speed = runner._playerData.BattingStats.GetStat(eStats.Speed);
                if (UnityEngine.Random.Range(0f, 100f) >= speed / 2.5f)
                {
                    continue;
                }

                if (b == _kBaseCount - 1)
                {
                    _bases[b] = null;
                    ScoreRunner(runner);
                    if (creditRunsBattedIn)
                    {
                        batter._stats.RunsBattedIn += 1;
                    }
                }
                else if (_bases[b + 1] == null)
                {
                    _bases[b] = null;
                    _bases[b + 1] = runner;
                }
            }
        }

        /// <summary>
        /// Three outs end the half; so does the home team taking the lead in the last half of the
        /// ninth or later.
        /// </summary>
        public bool IsInningOver()
        {
            if (Outs >= _kOutsPerInning)
            {
                return true;
            }
            return InningSide == InningSide.Bottom && Inning >= _kRegulationInnings && HomeScore > AwayScore;
        }

        /// <summary>
        /// Ends the half inning. The game is over after the top of the ninth or later with the home
        /// team ahead, or after the bottom of the ninth or later without a tie.
        /// </summary>
        public void ChangeSides()
        {
            if (Inning >= _kRegulationInnings)
            {
                if ((InningSide == InningSide.Top && HomeScore > AwayScore) || (InningSide == InningSide.Bottom && HomeScore != AwayScore))
                {
                    GameIsOver = true;
                }
            }

            if (InningSide == InningSide.Top)
            {
                InningSide = InningSide.Bottom;
            }
            else
            {
                InningSide = InningSide.Top;
                Inning++;
            }

            Outs = 0;
            HitsThisInning = 0;
            AtBatsThisInning = 0;
            ClearBases(false);
        }

        /// <summary>
        /// The closer comes in at the start of the ninth or later to protect a lead of one to three
        /// runs, if he is still in the bullpen.
        /// </summary>
        public bool ShouldSubForCloser()
        {
            if (Inning < _kRegulationInnings || Outs != 0 || AtBatsThisInning != 0 || AreRunnersOnBase())
            {
                return false;
            }

            TeamSide defense = GetDefenseSide();
            int lead = _scores[(int)defense] - _scores[(int)defense.OtherSide()];
            return lead > 0 && lead <= 3 && LineupCards[(int)defense].GetCloserPitcher() != null;
        }

        public void SubInCloser()
        {
            TeamSide defense = GetDefenseSide();
            LineupCards[(int)defense].ReplacePitcher(LineupCards[(int)defense].GetCloserPitcher(), _teams[(int)defense]);
        }

        /// <summary>
        /// A tired pitcher may be taken out, depending on his stamina and the runs he has allowed;
        /// the reliever is chosen as the AI does it in a played game. Returns whether a change was
        /// made.
        /// </summary>
        public bool PitcherStaminaSubCheck()
        {
            TeamSide defense = GetDefenseSide();
            LineupCard lineup = LineupCards[(int)defense];
            TeamPlayerStats teamStats = TeamPlayerGameStats[(int)defense];
            SimPlayerInfo pitcher = GetCurrentPitcher();

            if (!PitcherSubstitutionUtility.ShouldPitcherSubstituteBasedOnRAT(pitcher._stats.SavedStamina, pitcher._stats.MaxStamina, pitcher._stats.RunsAgainst))
            {
                return false;
            }

            List<RBITeam.PitcherInfo> available = lineup.GetAvailablePitchers();
            if (available.Count == 0)
            {
                return false;
            }

            int deficit = _scores[(int)defense.OtherSide()] - _scores[(int)defense];
            int inningIndex = Inning - 1;
            int inningsLeft = _kRegulationInnings - inningIndex;

            List<RBITeam.PitcherInfo> withStamina = PitcherSubstitutionUtility.FilterPitchersByStaminaThreshold(available, lineup, teamStats);
            List<RBITeam.PitcherInfo> bullpen = PitcherSubstitutionUtility.FilterPitchersByPredicate(available, p => p.RotationPosition == -1);
            if (ManagerSingleton<GlobalData>.Instance.RosterSize == 16)
            {
                bullpen = withStamina;
            }

            PlayerData reliever = null;
            if (withStamina.Count == 0)
            {
                if (bullpen.Count > 0)
                {
                    reliever = PitcherSubstitutionUtility.SelectFinalPitcher(bullpen, teamStats, _rosterType, inningsLeft, deficit, true);
                }
            }
            else
            {
                if (ManagerSingleton<GlobalData>.Instance.RosterSize == 25)
                {
                    withStamina = PitcherSubstitutionUtility.FilterPitchersByPredicate(withStamina, p => p.RotationPosition == -1);
                }
                if (withStamina.Count > 0)
                {
                    reliever = PitcherSubstitutionUtility.SelectSubstitutePitcher(withStamina, bullpen, defense, _rosterType, teamStats, deficit, inningIndex, true);
                }
            }

            if (reliever == null)
            {
                return false;
            }

            lineup.ReplacePitcher(reliever, _teams[(int)defense]);
            return true;
        }

        /// <summary>
        /// Credits the decisions: the win to the winning team's pitcher of record when it last
        /// took the lead, the loss to the pitcher who gave that lead up, and a save to the winning
        /// team's last pitcher when he is someone else and the margin is three runs or fewer.
        /// </summary>
        public void SetPostGameStats()
        {
            if (HomeScore == AwayScore)
            {
                return;
            }

            TeamSide winner = HomeScore > AwayScore ? TeamSide.Home : TeamSide.Away;
            LineupCard.PitcherEntry win = _winCandidate ?? LineupCards[(int)winner].UsedPitchers[0];
            LineupCard.PitcherEntry loss = _lossCandidate ?? LineupCards[(int)winner.OtherSide()].UsedPitchers[0];

            Stats(winner, win).Wins += 1;
            Stats(winner.OtherSide(), loss).Losses += 1;

            LineupCard.PitcherEntry last = LineupCards[(int)winner].GetCurrentPitcherEntry();
            if (last != win && Mathf.Abs(HomeScore - AwayScore) <= 3)
            {
                Stats(winner, last).Saves += 1;
            }
        }

        public void PrintCurrentGameState()
        {
            if (_simData.DisplayGameState)
            {
                SimEngine.SimLog += "@@@ " + InningSide + " " + Inning + " Outs: " + Outs +
                    " Bases: " + (_bases[0] != null ? "1" : "-") + (_bases[1] != null ? "2" : "-") + (_bases[2] != null ? "3" : "-") +
                    " Score: " + AwayScore + "-" + HomeScore + "\n";
            }
        }

        private SimPlayerInfo Info(TeamSide side, PlayerData player)
        {
            return new SimPlayerInfo(player, TeamPlayerGameStats[(int)side].GetPlayerStatsRecord(player.Id));
        }

        private PlayerStats Stats(TeamSide side, LineupCard.PitcherEntry entry)
        {
            return TeamPlayerGameStats[(int)side].GetPlayerStatsRecord(entry.PlayerData.Id);
        }

        /// <summary>
        /// A runner crossing the plate: his run, his team's run and a run charged to the pitcher.
        /// </summary>
        private void ScoreRunner(SimPlayerInfo runner)
        {
            runner._stats.Runs += 1;
            SimPlayerInfo pitcher = GetCurrentPitcher();
            pitcher._stats.RunsAgainst += 1;
            pitcher._stats.EarnedRuns += 1;
            AddRuns(GetOffenseSide(), 1);
        }

        private void AddRuns(TeamSide side, int runs)
        {
            bool wasLeading = _scores[(int)side] > _scores[(int)side.OtherSide()];
            _scores[(int)side] += runs;
            if (!wasLeading && _scores[(int)side] > _scores[(int)side.OtherSide()])
            {
                _winCandidate = LineupCards[(int)side].GetCurrentPitcherEntry();
                _lossCandidate = LineupCards[(int)side.OtherSide()].GetCurrentPitcherEntry();
            }
        }
    }
}
