/*
 * Drives the postseason bracket screen. ResolveAssets stores the PostSeasonVariables component
 * from the instantiated prefab, and every later method reads it. Show subscribes to that
 * component's animation event. Hide starts the outro clip, so a normal exit finishes in
 * OnAnimationFinished when the Outro event arrives; when _forceContextEnd is set, Hide leaves at
 * once instead. DrawMatchUp passes each bracket series through FillDataWithMatchUp, which calls
 * FillGOWithTeamData once per team slot, and then fills the World Series panel directly.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace Game
{
	public class PostSeasonView : UIScreenView
	{
		protected PostSeasonVariables _menuVariables;

		protected bool _nextMatchIsHome;

		/// <summary>
		/// When true, Hide skips the outro clip and calls base.Hide and OnLeft immediately.
		/// </summary>
		protected bool _forceContextEnd;

		public PostSeasonView(UIScreenID uiScreenId, UnityEngine.Object prefab, GameObject destObj)
			: base(uiScreenId, prefab, destObj)
		{
		}

		protected override void ResolveAssets()
		{
			_menuVariables = uiObject.GetComponent<PostSeasonVariables>();

			_menuVariables.Title.text = UILocalization.kPostSeasonTitle;

			Transform frontPanel = uiObject.transform.FindChild("PostSeasonFrontPanel");

			// A single B-button "back" prompt is set here, and SetInfo sets the same prompt again.
			List<ButtonPrompt> buttons = new List<ButtonPrompt>()
			{
				new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack)
			};
			ManagerSingleton<PromptsManager>.Instance.Set(buttons);
		}

		public override void Show()
		{
			base.Show();

			SetCommonBackgroundVisibility(true);

			OnEntered();

			UIScreenViewMgr.Instance.FocusController.Activate();

			// Removed again in OnAnimationFinished once the Outro event arrives.
			_menuVariables.OnAnimationFinished += OnAnimationFinished;

			AddInputBackListener(OnBackInput);
		}

		public override void Hide()
		{
			// Input, focus and prompts are released before either branch runs, so they are already
			// gone while the outro plays.
			RemoveInputBackListener();

			UIScreenViewMgr.Instance.FocusController.Deactivate();

			ManagerSingleton<PromptsManager>.Instance.Clear();
			
			if (!_forceContextEnd)
			{
				// The argument 2 matches the Outro value of eAnimationList. base.Hide and OnLeft
				// run later, when an Outro event reaches OnAnimationFinished.
				PlayAnimation(_menuVariables.AnimationController, 2);
			}
			else
			{
				base.Hide();
			
				OnLeft();
			}
		}

		private void OnBackInput(bool isDown, GameFramework.Device device)
		{
			// Only a press (isDown) from the primary device counts as back; releases and other
			// devices are ignored.
			if (isDown && device == PrimaryDevice)
			{
				OnBackSelected(null);
			}
		}

		public override void Destroy()
		{
			_menuVariables = null;

			base.Destroy();
		}

		public void DrawMatchUp(Postseason _currentPostseason)
		{
			// Series are looked up by league, level and index. The World Series uses eLeague.None,
			// and each league's two division series use indices 0 and 1.
			PostseasonSeries WS = _currentPostseason.GetSeries(eLeague.None,			ePostseasonLevel.WorldSeries,       0);
			PostseasonSeries ALCS = _currentPostseason.GetSeries(eLeague.American,		ePostseasonLevel.ChampionshipSeries, 0);
			PostseasonSeries NLCS = _currentPostseason.GetSeries(eLeague.National,		ePostseasonLevel.ChampionshipSeries, 0);
			PostseasonSeries ALDS1 = _currentPostseason.GetSeries(eLeague.American,	ePostseasonLevel.DivisionSeries,    0);
			PostseasonSeries ALDS2 = _currentPostseason.GetSeries(eLeague.American,		ePostseasonLevel.DivisionSeries,    1);
			PostseasonSeries NLDS1 = _currentPostseason.GetSeries(eLeague.National,		ePostseasonLevel.DivisionSeries,    0);
			PostseasonSeries NLDS2 = _currentPostseason.GetSeries(eLeague.National,		ePostseasonLevel.DivisionSeries,    1);
			PostseasonSeries ALWC = _currentPostseason.GetSeries(eLeague.American,		ePostseasonLevel.WildCardSeries,    0);
			PostseasonSeries NLWC = _currentPostseason.GetSeries(eLeague.National,     	ePostseasonLevel.WildCardSeries,    0);

			// Each series fills one pair of bracket slots, with the first slot showing team 1 and
			// the second showing team 2.
			FillDataWithMatchUp(_menuVariables.AWCTeam1, _menuVariables.AWCTeam2, ALWC);

			FillDataWithMatchUp(_menuVariables.ALDS1Team1, _menuVariables.ALDS1Team2, ALDS1);
			FillDataWithMatchUp(_menuVariables.ALDS2Team1, _menuVariables.ALDS2Team2, ALDS2);

			FillDataWithMatchUp(_menuVariables.ALCSTeam1, _menuVariables.ALCSTeam2, ALCS);

			FillDataWithMatchUp(_menuVariables.NWCTeam1, _menuVariables.NWCTeam2, NLWC);

			FillDataWithMatchUp(_menuVariables.NLDS1Team1, _menuVariables.NLDS1Team2, NLDS1);
			FillDataWithMatchUp(_menuVariables.NLDS2Team1, _menuVariables.NLDS2Team2, NLDS2);

			FillDataWithMatchUp(_menuVariables.NLCSTeam1, _menuVariables.NLCSTeam2, NLCS);

			// The World Series labels are cleared first, so text from an earlier draw does not
			// linger when the series is uninitialized or unplayed.
			_menuVariables.WSTeamName1.text = string.Empty;
			_menuVariables.WSTeamName2.text = string.Empty;

			_menuVariables.WSTeamScore1.text = string.Empty;
			_menuVariables.WSTeamScore2.text = string.Empty;

			eTeam ALTeamId = eTeam.None;
			eTeam NLTeamId = eTeam.None;

			// The first child series feeds the AL side and the second feeds the NL side. Until a
			// child series completes, its team ID stays eTeam.None.
			if (WS.ChildSeries1.IsComplete)
			{
				_menuVariables.ALNoTeam.gameObject.SetActive(false);
				_menuVariables.ALTeam.gameObject.SetActive(true);

				_menuVariables.VSEmpty.gameObject.SetActive(false);
				_menuVariables.VS.gameObject.SetActive(true);

				ALTeamId = WS.ChildSeries1.Winner;

				CYVERATeamInfo ALTeamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(ALTeamId);

				// The logo and colour tables are indexed by the team ID cast to int.
				_menuVariables.ALTeamIcon.mainTexture = ManagerSingleton<UITextureManager>.Instance.TeamLogoTextures[(int)ALTeamInfo.Id];
				_menuVariables.ALTeamColor.color = ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[(int)ALTeamInfo.Id].PrimaryColor;

				_menuVariables.ALTeamCity.text = ALTeamInfo.City.ToUpper();
				_menuVariables.ALTeamName.text = ALTeamInfo.Name.ToUpper();
			}
			if (WS.ChildSeries2.IsComplete)
			{
				_menuVariables.NLNoTeam.gameObject.SetActive(false);
				_menuVariables.NLTeam.gameObject.SetActive(true);

				_menuVariables.VSEmpty.gameObject.SetActive(false);
				_menuVariables.VS.gameObject.SetActive(true);

				NLTeamId = WS.ChildSeries2.Winner;

				CYVERATeamInfo NLTeamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(NLTeamId);

				_menuVariables.NLTeamIcon.mainTexture = ManagerSingleton<UITextureManager>.Instance.TeamLogoTextures[(int)NLTeamInfo.Id];
				_menuVariables.NLTeamColor.color = ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[(int)NLTeamInfo.Id].PrimaryColor;

				_menuVariables.NLTeamCity.text = NLTeamInfo.City.ToUpper();
				_menuVariables.NLTeamName.text = NLTeamInfo.Name.ToUpper();
			}

			if (WS.Initialized)
			{
				_menuVariables.VSEmpty.SetActive(false);
				_menuVariables.VS.SetActive(true);

				// Wins are stored per side, as the home-field team or the other team, and this
				// flag maps them onto the AL-left and NL-right labels. For example, if the NL team
				// holds home-field advantage, the flag is false and WSTeamScore1 shows the
				// OtherTeam wins.
				bool alTeamIsFirst = (WS.HomeFieldAdvantageTeam == ALTeamId);

				if (WS.GamesPlayed != 0)
				{
					_menuVariables.WSTeamName1.text = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(ALTeamId).Abbreviation.ToUpper();
					_menuVariables.WSTeamName2.text = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(NLTeamId).Abbreviation.ToUpper();


					_menuVariables.WSTeamScore1.text = WS.GetWins(alTeamIsFirst ? ePostseasonSeriesSide.HomeFieldAdvantageTeam : ePostseasonSeriesSide.OtherTeam).ToString();
					_menuVariables.WSTeamScore2.text = WS.GetWins(alTeamIsFirst ? ePostseasonSeriesSide.OtherTeam : ePostseasonSeriesSide.HomeFieldAdvantageTeam).ToString();
				}
				else
				{
					_menuVariables.WSTeamName1.text = string.Empty;
					_menuVariables.WSTeamName2.text = string.Empty;

					_menuVariables.WSTeamScore1.text = string.Empty;
					_menuVariables.WSTeamScore2.text = string.Empty;
				}
				
				// The game number shows "-" when the user did not qualify or has been eliminated.
				// It shows the games played when the user's series is a completed World Series.
				// Otherwise it shows the next game, so 3 games played displays game 4.
				if (!_currentPostseason.IsUserQualified || _currentPostseason.IsUserEliminated)
				{
					_menuVariables.WorldSeriesGameNumber.text = "-";
				}
				else if (_currentPostseason.GetUserSeries().Level == ePostseasonLevel.WorldSeries && _currentPostseason.GetUserSeries().IsComplete)
				{
					_menuVariables.WorldSeriesGameNumber.text = String.Format(UILocalization.kPostSeasonGameNumberFormat, _currentPostseason.GetUserSeries().GamesPlayed.ToString());
				}
				else
				{
					_menuVariables.WorldSeriesGameNumber.text = String.Format(UILocalization.kPostSeasonGameNumberFormat, (_currentPostseason.GetUserSeries().GamesPlayed + 1).ToString());
				}

				// A finished World Series replaces the game number with "-" and shows the win icon
				// on the winner's side.
				if (WS.IsComplete)
				{
					if (WS.Winner == ALTeamId)
					{
						_menuVariables.WorldSeriesGameNumber.text = "-";
						_menuVariables.ALWinIcon.gameObject.SetActive(true);
					}
					else if (WS.Winner == NLTeamId)
					{
						_menuVariables.WorldSeriesGameNumber.text = "-";
						_menuVariables.NLWinIcon.gameObject.SetActive(true);
					}
				}
			}
			else
			{
				// An uninitialized World Series shows the empty VS graphic and a blank game
				// number.
				_menuVariables.VSEmpty.SetActive(true);
				_menuVariables.VS.SetActive(false);

				_menuVariables.WorldSeriesGameNumber.text = string.Empty;
			}
		}

		/// <summary>
		/// A slot takes the winner of its feeder child series when one exists, and otherwise the
		/// series' own seeded team. Team 1 falls back to the home-field team and team 2 to the
		/// other team.
		/// </summary>
		private void FillDataWithMatchUp(GameObject team1GO, GameObject team2GO, PostseasonSeries matchUpData)
		{
			eTeam team1 = eTeam.None;
			eTeam team2 = eTeam.None;

			team1 = matchUpData.ChildSeries1 != null 
				? matchUpData.ChildSeries1.Winner
				: matchUpData.HomeFieldAdvantageTeam;
			
			team2 = matchUpData.ChildSeries2 != null 
				? matchUpData.ChildSeries2.Winner 
				: matchUpData.OtherTeam;

			if (team1 != eTeam.None)
			{
				// Each team's wins are read from the side it occupies. gameIsPlayed stays false
				// until the series has a game, so the score label is not written before then.
				FillGOWithTeamData(team1GO, matchUpData.GamesPlayed != 0, ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(team1), matchUpData.GetWins((matchUpData.HomeFieldAdvantageTeam == team1) ? ePostseasonSeriesSide.HomeFieldAdvantageTeam : ePostseasonSeriesSide.OtherTeam));
			}
			else
			{
				// A null team info selects the placeholder branch of FillGOWithTeamData.
				FillGOWithTeamData(team1GO, false, null, 0);
			}

			if (team2 != eTeam.None)
			{
				FillGOWithTeamData(team2GO, matchUpData.GamesPlayed != 0, ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(team2), matchUpData.GetWins((matchUpData.HomeFieldAdvantageTeam == team2) ? ePostseasonSeriesSide.HomeFieldAdvantageTeam : ePostseasonSeriesSide.OtherTeam));
			}
			else
			{
				FillGOWithTeamData(team2GO, false, null, 0);
			}
		}

		private void FillGOWithTeamData(GameObject teamGO, bool gameIsPlayed, CYVERATeamInfo teamInfo, int score)
		{
			// All five child names must exist under the slot, because GetComponent is called on
			// each lookup result. The null checks that follow only cover a child that lacks the
			// component.
			UISprite iconBG = teamGO.transform.FindChild("BGIcon").GetComponent<UISprite>();
			UISprite noIcon = teamGO.transform.FindChild("NoTeamIcon").GetComponent<UISprite>();
			UITexture icon = teamGO.transform.FindChild("TeamIcon").GetComponent<UITexture>();
			UILabel teamname = teamGO.transform.FindChild("TeamName").GetComponent<UILabel>();
			UILabel teamscore = teamGO.transform.FindChild("TeamScore").GetComponent<UILabel>();

			if (teamInfo != null)
			{
				if (teamname != null) teamname.text = teamInfo.Abbreviation;
				// Before the first game, the score label keeps whatever text it already had.
				if (gameIsPlayed && teamscore != null) teamscore.text = score.ToString();
				if (iconBG != null) iconBG.color = ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[(int)teamInfo.Id].PrimaryColor;	
				if (icon != null)
				{
					icon.gameObject.SetActive(true);
					icon.mainTexture = ManagerSingleton<UITextureManager>.Instance.TeamLogoTextures[(int)teamInfo.Id];
				}
				if (noIcon != null) { noIcon.gameObject.SetActive(false); }
			}
			else
			{
				// The placeholder shows "-" as the name, a gray background, a hidden logo and the
				// visible no-team icon.
				if (teamname != null) teamname.text = "-";
				if (gameIsPlayed && teamscore != null) teamscore.text = "-";
				if (iconBG != null) iconBG.color = Color.gray;
				if (icon != null) { icon.gameObject.SetActive(false); }
				if (noIcon != null) { noIcon.gameObject.SetActive(true); }
			}
		}

		public void SetInfo(bool isHome)
		{
			// The prompts are cleared and then set to the same single back prompt used by
			// ResolveAssets.
			ManagerSingleton<PromptsManager>.Instance.Clear();

			List<ButtonPrompt> buttons = new List<ButtonPrompt>()
			{
				new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack)
			};
			ManagerSingleton<PromptsManager>.Instance.Set(buttons);

			// Stores the argument for this view and for subclasses.
			_nextMatchIsHome = isHome;
		}

		private void OnAnimationFinished(PostSeasonVariables.eAnimationList clip)
		{
			// Only Outro is handled; Idle and Intro events are ignored.
			switch (clip)
			{
				case PostSeasonVariables.eAnimationList.Outro:
				{
					// Unsubscribing before leaving means that later events from the same component
					// no longer reach this view.
					_menuVariables.OnAnimationFinished -= OnAnimationFinished;

					base.Hide();
					
					OnLeft();
				}
				break;
			}
		}
	}
}
