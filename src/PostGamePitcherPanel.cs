/*
 * Fills a post-game panel for the winning, losing or saving pitcher of the last game on one team
 * side. PopulateData reads the stored game statistics and hides a save panel when there is nothing
 * to show. It then picks the pitcher and record line for this side and looks up the pitcher's
 * roster to load the name and head picture. Home-side non-save panels are mirrored horizontally
 * before they are filled.
 */
using UnityEngine;
using Game;

	public class PostGamePitcherPanel : MonoBehaviour
	{
		public void PopulateData()
		{
			GameStatistic gameStatistic = ManagerSingleton<GlobalData>.Instance.LastGameStatistics;
			eTeam team = gameStatistic.GetTeam(_teamSide);
			if(_isSavePitcher)
			{
				// A save panel is only shown when a save pitcher was recorded (an id other than
				// -1) and this panel's side won; otherwise it deactivates itself and nothing else
				// is filled.
				if(gameStatistic.SavePitcherId == -1 || gameStatistic.GetWinningTeamSide() != _teamSide) 
				{
					gameObject.SetActive(false);
					return;
				}
			}

			// The team enum value indexes the team colour table directly.
			UITeamColor teamColor = ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[(int)team];
			_teamColorSprite.color = teamColor.Tint3Color;

			// Every panel shows the starting-pitcher short name as its position, whatever the
			// pitcher's role.
			_position.text = RBITeamPositionExt.GetPositionShortName(eRBITeamPosition.StartingPitcher);

			//
			// Set pitcher ID & result
			//
			string winStat = string.Empty;
			string loseStat = string.Empty;
			string saveStat = string.Empty;
			gameStatistic.GetPitcherRecords(out winStat, out loseStat, out saveStat);

			if(_teamSide == TeamSide.Home && !_isSavePitcher)
			{
				// Home team side flips their panel horizontally.  Until we have two
				// sets of pitcher panels, this is a piecemeal way of initializing it.
				FlipPanelHorizontally();
			}

			int pitcherId;
			int numStrikeOuts = 0;
			int teamSideNum;

			// A non-save panel on the winning side shows the win, and any panel on the losing side
			// shows the loss. Everything else, including a save panel, shows the save pitcher,
			// whose stats are looked up under the winning side rather than this panel's side.
			if (gameStatistic.GetWinningTeamSide() == _teamSide && !_isSavePitcher) 
			{
				pitcherId = gameStatistic.WinPitcherId;
				_resultText.text = UILocalization.kPitcherWin;
				_statValue.text = winStat;

				numStrikeOuts = ManagerSingleton<GlobalData>.Instance.GameSetup.GetPlayerStatRecord(_teamSide, pitcherId).StrikeOutsThrown;
				teamSideNum = (int)_teamSide;
			}
			else if (gameStatistic.GetLosingTeamSide() == _teamSide)
			{
				pitcherId = gameStatistic.LosePitcherId;
				_resultText.text = UILocalization.kPitcherLoss;
				_statValue.text = loseStat;

				numStrikeOuts = ManagerSingleton<GlobalData>.Instance.GameSetup.GetPlayerStatRecord(_teamSide, pitcherId).StrikeOutsThrown;
				teamSideNum = (int)_teamSide;
			}
			else
			{
				pitcherId = gameStatistic.SavePitcherId;
				_resultText.text = UILocalization.kPitcherSave;
				_statValue.text = saveStat;

				TeamSide alsoWinningTeamSide = gameStatistic.GetWinningTeamSide();
				numStrikeOuts = ManagerSingleton<GlobalData>.Instance.GameSetup.GetPlayerStatRecord(alsoWinningTeamSide, pitcherId).StrikeOutsThrown;
				teamSideNum = (int)alsoWinningTeamSide;
			}

			// With win-loss records enabled, the label names saves or win-loss and the value keeps
			// the record string chosen above; otherwise strike-outs replace both label and value.
			if (gameStatistic.ShowWinLossRecords())
			{
				if (_isSavePitcher)
				{
					_statLabel.text = UILocalization.kPlayerStatsSaves;
				}
				else
				{
					_statLabel.text = UILocalization.kSeasonHubPitcherWinLoss;
				}
			}
			else
			{
				_statLabel.text = UILocalization.kPlayerStatsStrikeOut;
				_statValue.text = numStrikeOuts.ToString();
			}

			// teamSideNum indexes the lineup cards, so the roster type, and with it the player
			// list and head picture, follow the side whose pitcher was chosen.
			eRosterType teamRoster = gameStatistic.LineupCards[teamSideNum].RosterType;
			PlayerData pitcherData = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(teamRoster).GetPlayer(pitcherId);
			_pitcherHeadImage.mainTexture = ManagerSingleton<TeamAssets>.Instance.GetPlayerPicture(pitcherData.Id, 
				teamRoster, TeamAssets.ePlayerHeadSize.Large);

			// Initial plus last name; an empty first name would throw on the index.
			_name.text = pitcherData.FirstName[0] + ". " + pitcherData.LastName;
		}

		private void FlipPanelHorizontally()
		{
			// A 180-degree turn about Y mirrors the whole panel, so each label and the head image
			// then get an x scale of -1 to read normally again.
			transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
			
			//Flip pitcher image
			_pitcherHeadImage.transform.localScale = new Vector3(-1f, _pitcherHeadImage.transform.localScale.y, _pitcherHeadImage.transform.localScale.z);
			
			//Flip label x-axis and alignment
			_name.transform.localScale = new Vector3(-1f, _name.transform.localScale.y, _name.transform.localScale.z);
			_name.alignment = NGUIText.Alignment.Right;
			
			_statLabel.transform.localScale = new Vector3(-1f, _statLabel.transform.localScale.y, _statLabel.transform.localScale.z);
			
			_statValue.transform.localScale = new Vector3(-1f, _statValue.transform.localScale.y, _statValue.transform.localScale.z);
			
			_position.transform.localScale = new Vector3(-1f, _position.transform.localScale.y, _position.transform.localScale.z);
			
			_resultText.transform.localScale = new Vector3(-1f, _resultText.transform.localScale.y, _resultText.transform.localScale.z);
			
			//Adjust pitcher panel position
			transform.localPosition = new Vector3(transform.localPosition.x + _teamColorSprite.width, transform.localPosition.y, transform.localPosition.z);
		}

		
		#region MonoBehaviour Messages
		private void OnDisable()
		{
			
		}
		#endregion
		
		#region Private Member Data
		[SerializeField]
		private UILabel _statLabel;
		
		[SerializeField]
		private UILabel _statValue;
		
		[SerializeField]
		private UILabel _position;
		
		[SerializeField]
		private UILabel _name;
		
		[SerializeField]
		private TeamSide _teamSide;
		
		/// <summary>
		/// Tinted with the team colour; its width also sets how far a flipped panel is shifted
		/// along x.
		/// </summary>
		[SerializeField]
		private UISprite _teamColorSprite;
		
		[SerializeField]
		private UITexture _pitcherHeadImage;
		
		[SerializeField]
		private UISprite _resultBacking;
		
		[SerializeField]
		private UILabel _resultText;

		/// <summary>
		/// Marks this panel as the save slot, which changes its visibility rule, pitcher choice and
		/// stat label, and exempts it from flipping.
		/// </summary>
		[SerializeField]
		private bool _isSavePitcher;
		#endregion
	}
