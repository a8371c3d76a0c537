/*
 * Fills a player side panel from a PlayerData record: team logo, portrait, name, number and
 * position, then either the pitching or the batting stat labels, then the vital-stats block for
 * the chosen list side. UpdateAndRedraw does all of this in one pass. The team used for the logo
 * and the season stats is the override, unless that team is an All-Star team, in which case the
 * player's own team is used. Stats come from the active season's records in Franchise and
 * Postseason modes and from the player data in other modes. DisplayTeamLogo swaps only the team
 * texture.
 */
using System;
using UnityEngine;

namespace Game {
	public class PlayerInfoPanelSidePanelVariables : MonoBehaviour {
		#region Variables - Protected and Private
		[SerializeField]
		private UITexture _playerPicture = null;
		[SerializeField]
		private UITexture _teamPicture = null;

		// player info
		[SerializeField]
		private UILabel _firstName = null;
		[SerializeField]
		private UILabel _lastName = null;
		[SerializeField]
		private UILabel _playerNumber = null;
		[SerializeField]
		private UILabel _playerPosition = null;

		// pitching player stats
		[SerializeField]
		private UILabel _earnedRunAverageValue = null;
		[SerializeField]
		private UILabel _strikeOutsValue = null;
		[SerializeField]
		private UILabel _whipValue = null;

		// batting player stats
		[SerializeField]
		private UILabel _battingAverageValue = null;
		[SerializeField]
		private UILabel _homeRunsValue = null;
		[SerializeField]
		private UILabel _runsBattedInValue = null;
		[SerializeField]
		private UILabel _stolenBasesValue = null;

		[SerializeField]
		private GameObject _playerInfo = null;
		[SerializeField]
		private GameObject _playerStats = null;
		[SerializeField]
		private GameObject _pitcherStats = null;

		/// <summary>
		/// Two alternative vital-stats layouts. Only the one matching the list side passed to
		/// UpdateAndRedraw is filled, and each must carry a
		/// PlayerInfoPanelJustifiedVitalStatsVariables component.
		/// </summary>
		[SerializeField]
		private GameObject _leftJustifiedVitalStats = null;
		[SerializeField]
		private GameObject _rightJustifiedVitalStats = null;
		#endregion Variables - Protected and Private
		#region public Accessors

		public GameObject PlayerInfo {
			get { return this._playerInfo; }
		}

		#endregion public Accessors
		#region public Methods

		public void UpdateAndRedraw(PlayerData playerData, eRosterType rosterType, eListSide listSide, eStatType statType, eTeam teamOverride) {
			// update screen visuals
			eTeam adjustedTeam = teamOverride;
			if (adjustedTeam.IsAllStar()) {
				adjustedTeam = playerData.Team;
			}
			CYVERATeamInfo teamInfo = SimulationDataManager.Instance.GetCYVERATeamInfo(adjustedTeam);
			// The abbreviation is upper-cased to build the resource path, so an abbreviation of
			// "abc" loads HighResTeamIcons/ABC.
			string resourceLoadLocation = "HighResTeamIcons/" + teamInfo.Abbreviation.ToUpper();
			_teamPicture.mainTexture = Resources.Load<Texture>(resourceLoadLocation);
			string playerPicturePath = TeamAssets.GetUpdatedPlayerPicturePath(playerData.Id, rosterType, false, TeamAssets.ePlayerHeadSize.Large);
			_playerPicture.mainTexture = TeamAssets.Instance.GetPlayerPicture(playerData.Id, rosterType, TeamAssets.ePlayerHeadSize.Large);
			_firstName.text = playerData.FirstName;
			_lastName.text = playerData.LastName;
			_playerNumber.text = playerData.Number.ToString();
			_playerPosition.text = playerData.NaturalPosition.GetPositionShortName().ToString();

			// The natural position picks the default. A Pitching stat type forces the pitcher
			// block and a Batting stat type forces the batter block, so a shortstop shown with
			// eStatType.Pitching gets ERA, strikeouts and WHIP. Any other stat type keeps the
			// default.
			bool showPitchingStats = playerData.NaturalPosition.IsPitcher();

			if (statType == eStatType.Pitching) {
				showPitchingStats = true;
			} else if (statType == eStatType.Batting) {
				showPitchingStats = false;
			}

			// Exactly one of the two stat groups is active, and only that group's labels are
			// written below, so the hidden group may still hold values from an earlier player.
			_playerStats.SetActive(!showPitchingStats);
			_pitcherStats.SetActive(showPitchingStats);

			// GameProgress.FranchiseData does not exist in exhibition, spring training, or spectator
			switch (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode) {
				case eGameMode.Franchise:
				case eGameMode.Postseason: {
						// franchise mode
						// retrieve stats from player stats record
						TeamPlayerStats teamStats = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason.GetTeamPlayerStatsForTeam(adjustedTeam);
						// Stats are looked up under the adjusted team, so an All-Star override
						// reads the record kept for the player's own team.
						PlayerStats playerStats = teamStats.GetPlayerStatsRecord(playerData.Id);
						if (showPitchingStats) {
							_earnedRunAverageValue.text = playerStats.GetERAasString();
							_strikeOutsValue.text = playerStats.StrikeOutsThrown.ToString();
							_whipValue.text = playerStats.GetWHIPasString();
						} else {
							_battingAverageValue.text = playerStats.GetAVGasString();
							_homeRunsValue.text = playerStats.HomeRuns.ToString();
							_runsBattedInValue.text = playerStats.RunsBattedIn.ToString();
							_stolenBasesValue.text = playerStats.StolenBases.ToString();
						}
						break;
					}
				default:
					// this is spring training, exhibition, or spectator mode.
					// retrieve stats from player data
					if (showPitchingStats) {
						// "0.00" rounds to two decimals, so 3.456 becomes "3.46".
						_earnedRunAverageValue.text = playerData.PitchingStats.GetStat(eStats.ERA, true).ToString("0.00");
						_strikeOutsValue.text = playerData.PitchingStats.GetStat(eStats.SO, true).ToString();
						_whipValue.text = playerData.PitchingStats.GetStat(eStats.WHIP, true).ToString("0.00");
					} else {
						// "#.000" drops the leading zero, so 0.275 shows as ".275" and zero shows
						// as ".000".
						_battingAverageValue.text = playerData.BattingStats.GetStat(eStats.Avg, true).ToString("#.000");
						_homeRunsValue.text = playerData.BattingStats.GetStat(eStats.HR, true).ToString();
						_runsBattedInValue.text = playerData.BattingStats.GetStat(eStats.RBI, true).ToString();
						_stolenBasesValue.text = playerData.BattingStats.GetStat(eStats.SB, true).ToString();
					}
					break;
			}
			PlayerInfoPanelJustifiedVitalStatsVariables justifiedVitalStats;
			// Any side other than Left uses the right-justified layout.
			if (listSide == eListSide.Left) {
				justifiedVitalStats = _leftJustifiedVitalStats.GetComponent<PlayerInfoPanelJustifiedVitalStatsVariables>();
			} else {
				justifiedVitalStats = _rightJustifiedVitalStats.GetComponent<PlayerInfoPanelJustifiedVitalStatsVariables>();
			}

			justifiedVitalStats.UpdateWithPlayerData(playerData);
		}

		public void DisplayTeamLogo(string teamAbbreviation) {
			string resourceLoadLocation = "HighResTeamIcons/";
			resourceLoadLocation += teamAbbreviation;
			this._teamPicture.mainTexture = Resources.Load<Texture2D>(resourceLoadLocation);
		}

		#endregion public Methods
	}
}
