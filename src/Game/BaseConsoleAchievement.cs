/*
 * Tracks progress on one console achievement during a game by keeping a counter in the main user's
 * ConsoleAchievement.Achievements array at this object's index. The constructor copies the
 * achievement's type, span time and threshold, and keeps only the condition fields that type uses.
 * The tracker forwards game events to the On* handlers. Each handler does nothing once the stored
 * value has reached the threshold; otherwise it checks its type's condition, raises the counter
 * and asks the tracker to award the achievement. The half-inning, outro and ResetIfNeeded paths
 * reset inning, game and season counters.
 */
namespace Game
{
	using System.Collections.Generic;

	public class BaseConsoleAchievement
	{
		////////
		//Data declaration
		private ConsoleAchievementTracker _achievementTracker;
		/// <summary>
		/// Position in both the progress array and the loaded achievement list, and the index the
		/// tracker passes on when awarding.
		/// </summary>
		private int _achievementIndex;
		private AchievementData.AchievementType _achievementType;
		private AchievementData.AchievementSpanTime _achievementSpanTime;

		//Play A Game
		private AchievementData.PlayGameCondition.MustWin _achievementMustWin;
		private bool _mustBeCompleteWin;
		private bool _mustBeMercy;

		//Strike Out
		private bool _isStrikeOutSide;
		private bool _isSamePlayer;
		/// <summary>
		/// Strikeouts of opposing batters in the current half inning. It is used only when
		/// _isStrikeOutSide is set, and OnHalfInningChanged clears it.
		/// </summary>
		private int _strikeOutCount;

		//Stealing bases
		private List<Runner> _stealingRunners;
		private int _achievementThreshold;
		/// <summary>
		/// Season progress read when this object is built, so ResetIfNeeded can roll a season
		/// counter back to its value at the start of the game.
		/// </summary>
		private int _achievementThresholdBeforeGame;
		////////

		////////
		//Event binding

		public event System.Action<int> OnConsoleAchievementReached = (a) => { };

		public BaseConsoleAchievement(ConsoleAchievementTracker achievementTracker, AchievementData.Achievement achievement, int achievementIndex)
		{
			_achievementTracker = achievementTracker;
			_achievementIndex = achievementIndex;
			_achievementType = achievement.Type;

			_achievementThreshold = achievement.Threshold;
			_achievementSpanTime = achievement.SpanTime;
			_strikeOutCount = 0;

			// Only season-span achievements keep a starting value; inning and game spans restart
			// from zero instead.
			if(_achievementSpanTime == AchievementData.AchievementSpanTime.Season)
			{
				_achievementThresholdBeforeGame = _consoleAchievement.Achievements[_achievementIndex];
			}
			
			switch(_achievementType)
			{
				case AchievementData.AchievementType.PlayAGame:

					_achievementMustWin = achievement.GameCondition.WinCondition;
					_mustBeCompleteWin = achievement.GameCondition.Complete;
					_mustBeMercy = achievement.GameCondition.Mercy;
					break;

				case AchievementData.AchievementType.StrikeOut:
					_isStrikeOutSide = achievement.StrikeOutSide;
					break;

				case AchievementData.AchievementType.StealBase:
					//For alive stealing bases, since it needs to know if it's stolen or not, and would need a ref.
					_stealingRunners = new List<Runner>();
					break;

				case AchievementData.AchievementType.RBI:
					_isSamePlayer = achievement.SamePlayer;
					break;
			}
		}

		//MUST Override for new Achievements, the accessor is used to check if the achievement is from Xbox and not stats
		public virtual bool XboLegacyAchievement { get { return true; } }

		public int AchievementIndex { get { return _achievementIndex; } }

		////////
		//Class members
		private BallGameModel _model { get { return ManagerSingleton<BallGameModel>.Instance; } }
		private GameSetup _gameSetup { get { return ManagerSingleton<GlobalData>.Instance.GameSetup; } }
		private User _mainUser { get { return ManagerSingleton<GlobalData>.Instance.Session.MainUser; } }

		/// <summary>
		/// The main user counts as Home only when it is the home user of the current setup; in any
		/// other case, including a main user on neither side, this yields Away.
		/// </summary>
		private TeamSide _teamSide { get { return _mainUser == ManagerSingleton<GlobalData>.Instance.GameSetup.GetUser(TeamSide.Home) ? TeamSide.Home : TeamSide.Away; } }
		private TeamSide _opposingTeamSide { get { return _teamSide == TeamSide.Home ? TeamSide.Away : TeamSide.Home; } }
		private ConsoleAchievement _consoleAchievement { get { return _mainUser.GameProgress.ConsoleAchievement; } }

		////////

		////////
		//Private functionality

		private bool IsAchievementReached()
		{
			// Every handler checks this first, so once the stored value meets the threshold the
			// object stops changing it. Example: with threshold 3 and stored value 3 the
			// achievement is reached, and a later event adds nothing.
			return _consoleAchievement.Achievements[_achievementIndex] >= _achievementThreshold;
		}

		/// <summary>
		/// Clears progress for inning and game spans that were not completed; season progress and
		/// reached achievements are left as they are.
		/// </summary>
		private void ResetIfInningOrGameLengthAchievement()
		{
			if(!IsAchievementReached() && (_achievementSpanTime == AchievementData.AchievementSpanTime.Inning || _achievementSpanTime == AchievementData.AchievementSpanTime.Game))
			{
				_consoleAchievement.Achievements[_achievementIndex] = 0;
			}
		}

		public void ResetIfNeeded()
		{
			//Failsafe for AI path
			if (!IsAchievementReached())
			{
				// Season counters go back to the value captured at construction, dropping anything
				// added since then; inning and game counters drop to zero.
				if (_achievementSpanTime == AchievementData.AchievementSpanTime.Season)
				{
					_consoleAchievement.Achievements[_achievementIndex] = _achievementThresholdBeforeGame;
				}
				else
				{
					ResetIfInningOrGameLengthAchievement();
				}
			}
		}

		private void UnlockAchievementIfReached()
		{
			if(IsAchievementReached())
			{
				_achievementTracker.ConsoleAchievementReached(this);
			}
		}
		////////
		
		////////
		//Event voting system. Default to set values.

		public void OnBattingStatUpdate(LineupCard.BatterEntry batterEntry, BattingResults.CumulativeStats stat, int qty)
		{
			if (!IsAchievementReached())
			{
				if(_achievementType == AchievementData.AchievementType.RBI)
				{
					//Check for offense side, since all players are validated
					if(_model.GetOffenseSide() == _teamSide && stat == BattingResults.CumulativeStats.RunBattedIn)
					{
						//Third check for same player.
						if(!_isSamePlayer)
						{
							// Without the same-player option, every run batted in by the user's
							// offense adds to one running total.
							_consoleAchievement.Achievements[_achievementIndex] += qty;
							UnlockAchievementIfReached();
						}
						else
						{
							// Same-player mode needs one batter's total: this game's stat record,
							// plus qty, plus the batter's record for the current season.
							eTeam team = ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(_model.GetOffenseSide());
							if(team.IsAllStar()) {
								//Update current team, we use the team of BatterEntry
								team = batterEntry.PlayerData.Team;
							}

							// Example: 2 RBIs recorded this game, qty 1 and 97 in the season give
							// 100. Against a threshold of 100 the counter is set to the threshold,
							// so the check below unlocks the achievement.
							int cumulatedRBI = ManagerSingleton<GlobalData>.Instance.GameSetup.GetPlayerStatRecord(_model.GetOffenseSide(), batterEntry.PlayerData.Id).RunsBattedIn + qty;
                            cumulatedRBI += ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.GetTeamPlayerStatsForTeam(team).GetPlayerStatsRecord(batterEntry.PlayerData.Id).RunsBattedIn;

							if(cumulatedRBI >= _achievementThreshold)
							{
								// Writing the threshold rather than the sum makes
								// IsAchievementReached true exactly at this point.
								_consoleAchievement.Achievements[_achievementIndex] = _achievementThreshold;
								UnlockAchievementIfReached();
							}
						}
					}
				}
				else if(_achievementType == AchievementData.AchievementType.StealBase)
				{
					//Stealing achievement with multiple possible bases stolen
					if(_model.GetOffenseSide() == _teamSide && stat == BattingResults.CumulativeStats.StolenBase)
					{
						// Each stolen-base update for the user's offense counts once, whatever qty
						// holds.
						_consoleAchievement.Achievements[_achievementIndex] ++;
						UnlockAchievementIfReached();
					}
				}
			}
		}

		public void OnPitchingStatUpdate(PitchingResults.CumulativeStats stat)
		{
			//If the achievement already reached skip
			if(!IsAchievementReached() && _achievementType == AchievementData.AchievementType.HitByPitch && _model.GetDefenseSide() == _teamSide && stat == PitchingResults.CumulativeStats.HitByPitch)
			{
				// Counts hit-by-pitch stats recorded while the user's side is fielding.
				_consoleAchievement.Achievements[_achievementIndex] ++;
				UnlockAchievementIfReached();
			}
		}

		public void OnOffenseEvent(eOffenseEvent offenseEvent, uint runnersOnBase)
		{
			if (!IsAchievementReached())
			{
				if (_achievementType == AchievementData.AchievementType.GrandSlam)
				{
					// A home run by the user's offense with three or more runners on base counts
					// as a grand slam.
					if (offenseEvent == eOffenseEvent.HomeRun && _model.GetOffenseSide() == _teamSide && runnersOnBase >= 3)
					{
						_consoleAchievement.Achievements[_achievementIndex] += 1;
						UnlockAchievementIfReached();
					}
				}
				else if (_achievementType == AchievementData.AchievementType.HomeRun)
				{
					if(offenseEvent == eOffenseEvent.HomeRun && _model.GetOffenseSide() == _teamSide)
					{
						_consoleAchievement.Achievements[_achievementIndex] += 1;
						UnlockAchievementIfReached();
					}
				}
			}
		}

		public void OnGameOver(TeamSide teamSide)
		{
			if (!IsAchievementReached())
			{
				switch (_achievementType)
				{
					case AchievementData.AchievementType.PlayAGame:

						// The side passed in must equal the user's side for MustWin.Yes and must
						// differ from it for No; DoesNotMatter accepts either side.
						if(_achievementMustWin == AchievementData.PlayGameCondition.MustWin.DoesNotMatter
                            || (_achievementMustWin == AchievementData.PlayGameCondition.MustWin.Yes && teamSide == _teamSide)
							|| (_achievementMustWin == AchievementData.PlayGameCondition.MustWin.No && teamSide != _teamSide))
						{
							//In a complete win, a single pitcher must pitch all 9 innings
							if (_mustBeCompleteWin)
							{
								// A complete win needs a normal ending, a nine-inning setup and
								// exactly one pitcher used in the user's lineup.
								if (_model.GameOverType == BallGameModel.eGameOverType.NormalEnding && _gameSetup.NbInnings == 9 && _gameSetup.GetLineupCard(_teamSide).UsedPitchers.Count == 1)
								{
									_consoleAchievement.Achievements[_achievementIndex] += 1;
									UnlockAchievementIfReached();
								}
							}

							//In a mercy win, the win condition will be updated when the mercy is triggered.
							else if(_mustBeMercy)
							{
								if(_model.GameOverType == BallGameModel.eGameOverType.MercyEnding)
								{
									_consoleAchievement.Achievements[_achievementIndex] += 1;
									UnlockAchievementIfReached();
								}
							}

							//No condition greater than win or lose
							else
							{
								_consoleAchievement.Achievements[_achievementIndex] += 1;
								UnlockAchievementIfReached();
							}
						}

						break;

					case AchievementData.AchievementType.WinAllStarGame:

						if(teamSide == _teamSide && _gameSetup.GetTeam(teamSide).IsAllStar())
						{
							_consoleAchievement.Achievements[_achievementIndex] += 1;
							UnlockAchievementIfReached();
						}
						break;

					case AchievementData.AchievementType.WalkOffHomeRun:
						//One must have a home field advantage
						if(teamSide == _teamSide && _teamSide == TeamSide.Home && _model.GameOverType == BallGameModel.eGameOverType.NormalEnding && _model.IsBallHomeRun)
						{
							// Counts only when the user is Home, the side passed in is the user's,
							// the game ended normally and the last ball was a home run.
							_consoleAchievement.Achievements[_achievementIndex] += 1;
							UnlockAchievementIfReached();
						}
						break;

                    //This is highly unlikely to used by a calendar path as the user will play on its own stadium, the AI will pick a random one instead.
					case AchievementData.AchievementType.PlayInAllStadiums:

						// Each stadium sets one bit, and masking with 31 keeps the shift within an
						// int. Example: stadium value 5 ORs in 1 << 5 = 32, and playing the same
						// stadium again changes nothing. The home team's stadium is used whichever
						// side the user is on.
						_consoleAchievement.Achievements[_achievementIndex] |= 1 << ((int)ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(_gameSetup.GetTeam(TeamSide.Home)).Stadium & 31);
						UnlockAchievementIfReached();
						break;

				}
			}
		}

		//The outro happens once within a game
		public void OnOutroStarted()
		{
			if (!IsAchievementReached())
			{
				// Reads the user's current postseason series; the checks below act only when it is
				// a completed World Series.
				PostseasonSeries userSeries = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.Postseason.GetUserSeries();
				//At one postseason series (only user one obviously)
				if (userSeries.Level == ePostseasonLevel.WorldSeries && userSeries.IsComplete)
				{
					if (_achievementType == AchievementData.AchievementType.WinWorldSeries)
					{
						if (userSeries.Winner == _gameSetup.GetTeam(_teamSide))
						{
							_consoleAchievement.Achievements[_achievementIndex] += 1;
							UnlockAchievementIfReached();
						}
					}

					else if (_achievementType == AchievementData.AchievementType.SweepPostSeason)
					{
						PostseasonSeries series;
						List<PostseasonSeries> allTeamSeries = new List<PostseasonSeries>();
						eTeam currentTeam = _gameSetup.GetTeam(_teamSide);
						bool sweepPostSeason = true;
						userSeries.GetAllTeamSeries(currentTeam, allTeamSeries);

						//loop all user team series in the postseason tree
						for (int i = 0; i < allTeamSeries.Count; i++)
						{
							series = allTeamSeries[i];
							//if selected one of postseason rounds did not win all games
							if (series.GetWins(currentTeam) != series.GamesPlayed)
							{
								sweepPostSeason = false;
								break;
							}
						}

						if (sweepPostSeason)
						{
							_consoleAchievement.Achievements[_achievementIndex] += 1;
							UnlockAchievementIfReached();
						}
					}

					// After a finished World Series, season-span counters that were not reached
					// restart at zero.
					if (!IsAchievementReached() && _achievementSpanTime == AchievementData.AchievementSpanTime.Season)
					{
						_consoleAchievement.Achievements[_achievementIndex] = 0;
					}
				}

				// Runs on every outro, so unreached inning and game counters never carry into the
				// next game.
				ResetIfInningOrGameLengthAchievement();
			}
		}

		public void OnHalfInningChanged()
		{
			//If the achievement already reached skip
			if(!IsAchievementReached())
			{
				//Reset Inning Achievement
				if(_achievementSpanTime == AchievementData.AchievementSpanTime.Inning)
				{
					// Inning counters start over at each half inning. The strikeout count below is
					// cleared here too, whatever the span.
					_consoleAchievement.Achievements[_achievementIndex] = 0;
				}
				_strikeOutCount = 0;
			}
		}

		public void OnBallCaught(Fielder receiver, CatchInfo catchInfo)
		{
		}

		public void OnOut(Runner runner, eOutType outType, int playOutCount)
		{
			if (!IsAchievementReached())
			{
				if(_achievementType == AchievementData.AchievementType.StrikeOut)
				{
					//Only if it's a strike out against the player
					if(outType == eOutType.StrikeOut && runner.TeamSide == _opposingTeamSide)
					{
						// Without the side option, every strikeout of an opposing batter counts.
						// With it, only the third strikeout in the same half inning adds one, and
						// a fourth adds nothing.
						if(!_isStrikeOutSide)
						{
							_consoleAchievement.Achievements[_achievementIndex] += 1;
							UnlockAchievementIfReached();
						}
						else
						{
							_strikeOutCount++;

							if(_strikeOutCount == 3)
							{
								_consoleAchievement.Achievements[_achievementIndex] += 1;
								UnlockAchievementIfReached();
							}
						}
					}
				}
			}
		}

		public void OnSeasonAchievementReached()
		{
		}

		//Default implementation empty
		public void OnBallHit(eHitType HitType)
		{
		}
		public void OnRunScored()
		{
		}

		public void OnBallThrownAttempt(Fielder thrower, Fielder receiver, eThrowType throwType, bool willBeReceived, float catchTime)
		{
		}

		////////
	}
}
