/*
 * Builds one BaseConsoleAchievement for each achievement defined in the XML achievement file that
 * the main user has not yet earned and that fits the current game mode, second player and roster
 * size. Game events arrive through the base tracker's overrides. After the base handling, each
 * event is passed to every remaining validator in list order. Validators call back into
 * ConsoleAchievementReached, which starts the platform award only when the user's profile allows
 * trophies. Progress itself lives in the main user's ConsoleAchievement data, which the validators
 * share.
 */
namespace Game
{
	using UnityEngine;
	using System.Collections.Generic;
	using System.Xml.Serialization;
	using System.IO;

	using System;
	using System.Xml;

	using GameFramework;

	public class ConsoleAchievementTracker : BaseAchievementTracker
	{
		private const string _kConsoleAchievementTypeName = "Game.ConsoleAchievement";

		/// <summary>
		/// Validators are added only in the constructor and never removed. Reached validators stay
		/// in the list but ignore further events.
		/// </summary>
		protected List<BaseConsoleAchievement> _remainingAchievements = new List<BaseConsoleAchievement>();
		protected ConsoleAchievement _consoleAchievement { get { return _mainUser.GameProgress.ConsoleAchievement; } }

		public ConsoleAchievementTracker()
		{
			List<AchievementData.Achievement> achievementList;

			LoadAchievementList(out achievementList);

			// Index i links the user's progress slot to the loaded entry, so the XML list must
			// hold at least AchievementsNumber entries.
			for (int i = 0; i < ManagerSingleton<GlobalData>.Instance.AchievementsNumber; i++)
			{
				//Only add the achievement if the user has not earned it yet, but meets the validity conditions
				if (_mainUser.GameProgress.ConsoleAchievement.Achievements[i] < achievementList[i].Threshold && CanAddAchievement(achievementList[i]))
				{
					// Passing this, the entry and i to Activator selects the three-argument
					// BaseConsoleAchievement constructor.
					_remainingAchievements.Add((BaseConsoleAchievement)Activator.CreateInstance(typeof(BaseConsoleAchievement), this, achievementList[i], i));
				}
			}
		}

		public override void Dispose() { base.Dispose(); }

		//Called when an achievement reached its threshold
		public void ConsoleAchievementReached(BaseConsoleAchievement achievementValidator)
		{
			// XboLegacyAchievement returns true for BaseConsoleAchievement, so for those
			// validators only the profile flag decides.
			if (_mainUser.Profile.CanUnlockTrophies && achievementValidator.XboLegacyAchievement)
			{
				ManagerSingleton<Achievement>.Instance.StartAwardAchievement(achievementValidator.AchievementIndex);
			}
		}

		public void UpdateAchievement(BaseConsoleAchievement achievementValidator, float amount)
		{
			if( _mainUser.Profile.CanUnlockTrophies && achievementValidator.XboLegacyAchievement) {
				string indice = achievementValidator.GetType().ToString().Replace(_kConsoleAchievementTypeName, string.Empty);
				int indiceInt = int.Parse(indice);
			}
		}

		public void UpdateAchievement(BaseConsoleAchievement achievementValidator, int amount)
		{
			if (_mainUser.Profile.CanUnlockTrophies && achievementValidator.XboLegacyAchievement)
			{
				string indice = achievementValidator.GetType().ToString().Replace(_kConsoleAchievementTypeName, string.Empty);
				int indiceInt = int.Parse(indice);
			}
		}

		//Reset the achievements that are in span time of season of game length specifically, but not those reached and showed yet.
		//Will be called in Menu State for AI only.
		public void ResetAchievementsIfNeeded()
		{
			_remainingAchievements.ForEach((validator)=> { validator.ResetIfNeeded(); });
		}

		/// <summary>
		/// Parses the text of the achievement asset into SerializedAchievements; achievementList
		/// stays null when deserialization returns null.
		/// </summary>
		private void LoadAchievementList(out List<AchievementData.Achievement> achievementList)
		{
			achievementList = null;

			var serializer = new XmlSerializer(typeof(AchievementData.SerializedAchievements));
			var reader = new XmlTextReader(new StringReader(ManagerSingleton<Achievement>.Instance.AchievementFile.text));
			// With a null resolver, the reader does not fetch external resources that the XML
			// refers to.
			reader.XmlResolver = null;
				
			AchievementData.SerializedAchievements serializedAchievements = (AchievementData.SerializedAchievements)serializer.Deserialize(reader);

			if(serializedAchievements != null) {
				achievementList = serializedAchievements._achievements;
			}
		}

		private bool CanAddAchievement(AchievementData.Achievement achievement)
		{
			// An IntMode of -1 accepts the achievement in any mode. Otherwise the mode flags below
			// are tried in order, and the first one that matches the current mode sets isValid.
			bool isValid = achievement.IntMode == -1;

			eGameMode gameMode = ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode;
			// Player 2 on an AI device marks a game against the computer.
			bool aiMode = ManagerSingleton<GlobalData>.Instance.GameSetup.GetUser(PlayingUser.Player2).Device == GameFramework.Device.Ai;


			// Example: the game is Franchise and Mode holds Exhibition and Seasons. The Exhibition
			// test leaves isValid false, then the Seasons test sets it to true.
			if (!isValid && ((achievement.Mode & AchievementData.AchievementMode.Exhibition) == AchievementData.AchievementMode.Exhibition))
			{
				isValid = gameMode == eGameMode.Exhibition;
			}
			if (!isValid && ((achievement.Mode & AchievementData.AchievementMode.Seasons) == AchievementData.AchievementMode.Seasons))
			{
				isValid = gameMode == eGameMode.Franchise;
			}
			if (!isValid && ((achievement.Mode & AchievementData.AchievementMode.StandAlonePostSeason) == AchievementData.AchievementMode.StandAlonePostSeason))
			{
				isValid = gameMode == eGameMode.Postseason;
			}
			if (!isValid && ((achievement.Mode & AchievementData.AchievementMode.OnlineRanked) == AchievementData.AchievementMode.OnlineRanked))
			{
				isValid = gameMode == eGameMode.Ranked;
			}
			if (!isValid && ((achievement.Mode & AchievementData.AchievementMode.OnlineFriendly) == AchievementData.AchievementMode.OnlineFriendly))
			{
				isValid = gameMode == eGameMode.Friendly;
			}
			//Modes : Local MP includes all other modes, namely Franchise (excluded earlier), Exhibition, PostSeason
			if (!isValid && ((achievement.Mode & AchievementData.AchievementMode.LocalMultiplayer) == AchievementData.AchievementMode.LocalMultiplayer))
			{
				// LocalMultiplayer accepts any offline mode, as long as player 2 is not AI.
				isValid = gameMode != eGameMode.Ranked && gameMode != eGameMode.Friendly && !aiMode;
			}

			//Second player check
			//If fails, the achievement is not valid at all, no need to check the rest.

			if (isValid)
			{
				// Any accepts every setup; AIOrOnlineRanked needs an AI player 2 or a ranked game;
				// Human needs player 2 not to be AI.
				isValid = (achievement.SecondPlayer == AchievementData.SecondPlayer.Any)
					//One of both must be AI, meaning not Human (AI includes online Ranked for XBO purpose)
					|| ((achievement.SecondPlayer == AchievementData.SecondPlayer.AIOrOnlineRanked && (aiMode || gameMode == eGameMode.Ranked)))
					//Two people playing locally, meaning not Ai and not online Ranked
					|| (achievement.SecondPlayer == AchievementData.SecondPlayer.Human && !aiMode);
			}

			//Third Play a Game for pitching
			if (isValid && achievement.Type == AchievementData.AchievementType.PlayAGame)
			{
				// Unless it is DoesNotMatter, the integer value of the target roster size must
				// equal the global roster size.
				isValid = achievement.GameCondition.TargetRosterSize == AchievementData.PlayGameCondition.RosterSize.DoesNotMatter || (((int)achievement.GameCondition.TargetRosterSize) == ManagerSingleton<GlobalData>.Instance.RosterSize);
			}

			return isValid;
		}

		#region Achievements controlled by the local player
		/// <summary>
		/// Each override in this region runs the base tracker first, then forwards the event to
		/// every remaining validator, passing only the arguments the validator handler takes.
		/// </summary>
		protected override void OnBattingStatUpdate(LineupCard.BatterEntry batterEntry, BattingResults.CumulativeStats stat, int qty)
		{
			base.OnBattingStatUpdate(batterEntry, stat, qty);

			_remainingAchievements.ForEach((validator) =>
			{
				validator.OnBattingStatUpdate(batterEntry, stat, qty);
			});
		}

		protected override void OnPitchingStatUpdate(LineupCard.PitcherEntry pitcherEntry, PitchingResults.CumulativeStats stat, int qty)
		{
			base.OnPitchingStatUpdate(pitcherEntry, stat, qty);

			_remainingAchievements.ForEach((validator) =>
			{
				validator.OnPitchingStatUpdate(stat);
			});
		}

		protected override void OnOffenseEvent(eOffenseEvent offenseEvent, Runner runner, uint runnersOnBase)
		{
			base.OnOffenseEvent(offenseEvent, runner, runnersOnBase);

			_remainingAchievements.ForEach((validator) =>
			{
				validator.OnOffenseEvent(offenseEvent, runnersOnBase);
			});
		}

		protected override void OnOut(Runner runner, eOutType outType, int playOutCount)
		{
			base.OnOut(runner, outType, playOutCount);

			_remainingAchievements.ForEach((validator) =>
			{
				validator.OnOut(runner, outType, playOutCount);
			});
		}

		protected override void OnGameOver(TeamSide teamSide)
		{
			base.OnGameOver(teamSide);

			_remainingAchievements.ForEach((validator) =>
			{
				validator.OnGameOver(teamSide);
			});
		}

		/// <summary>
		/// The team argument is not passed on; validators receive this event with no data.
		/// </summary>
		protected override void OnSeasonAchievementReached(eTeam team)
		{
			base.OnSeasonAchievementReached(team);

			_remainingAchievements.ForEach((validator) =>
			{
				validator.OnSeasonAchievementReached();
			});
		}

		protected override void OnRunScored(int qty)
		{
			base.OnRunScored(qty);

			_remainingAchievements.ForEach((validator) =>
			{
				validator.OnRunScored();
			});
		}

		protected override void OnBallHit(eHitType hitType, CatchInfo catchInfo, eDefensePosition bestCatcher)
		{
			base.OnBallHit(hitType, catchInfo, bestCatcher);

			_remainingAchievements.ForEach((validator) =>
			{
				validator.OnBallHit(hitType);
			});
		}

		protected override void OnBallThrownAttempt(Fielder thrower, Fielder receiver, eThrowType throwType, bool willBeReceived, float catchTime)
		{
			base.OnBallThrownAttempt(thrower, receiver, throwType, willBeReceived, catchTime);

			_remainingAchievements.ForEach((validator) =>
			{
				validator.OnBallThrownAttempt(thrower, receiver, throwType, willBeReceived, catchTime);
			});
		}

		protected override void OnOutroStarted()
		{

			base.OnOutroStarted();

			_remainingAchievements.ForEach((validator) =>
			{
				validator.OnOutroStarted();
			});
		}

		protected override void OnHalfInningChanged()
		{
			base.OnHalfInningChanged();

			_remainingAchievements.ForEach((validator) =>
			{
				validator.OnHalfInningChanged();
			});
		}

		protected override void OnBallCaught(Fielder receiver, CatchInfo catchInfo)
		{
			base.OnBallCaught(receiver, catchInfo);

			_remainingAchievements.ForEach((validator) =>
			{
				validator.OnBallCaught(receiver, catchInfo);
			});
		}
		#endregion
	}
}
