/*
 * Fills one list entry with a substitute player's name, picture, team colour, handedness, position
 * and a stats line, and dims the entry when the player is not available. SetData stores the data
 * and runs SetVisual, which picks batter or pitcher stats by game mode and postseason level.
 * SetVisual then resets the entry to its unfocused look and applies the status through
 * SetPlayerStatus. The Selected setter also reruns SetPlayerStatus, which reads Data, so SetData
 * must have run first. Focus is shown by swapping backgrounds and the frame colour, driven by the
 * shared focus controller's events or by OnClick and ForceUnfocus.
 */
using System;
using UnityEngine;

namespace Game
{
	public class UIPlayerSubstitutionRenderer : UIRenderer<PlayerSubstitutionData>
	{
		#region Inspector
		[SerializeField]
		Color _selectedColor;

		[SerializeField]
		UISprite _unselectedBG;
		
		[SerializeField]
		UISprite _playerSubFrame;

		[SerializeField]
		UITexture _playerTexture;
		
		[SerializeField]
		UISprite _playerTextureBackground;

		[SerializeField]
		UILabel _playerName;

		[SerializeField]
		UILabel _playerHand;

		[SerializeField]
		UILabel _playerPosition;
		
		[SerializeField]
		UISprite _playerPositionBackground;

		[SerializeField]
		UILabel _pitcherStatsLabel;

		[SerializeField]
		UILabel _batterStatsLabel;
		
		[SerializeField]
		RbiStatBar _pitcherStamina;
		
		[SerializeField]
		GameObject _playerStatusPanel;

		[SerializeField]
		UISprite _playerStatusBackground;

		[SerializeField]
		Color _playerStatusUsedColor;

		[SerializeField]
		UILabel _playerStatusLabel;

		[SerializeField]
		UISprite _selectionButtonBackground;

		[SerializeField]
		GameObject _pitcherSection;

		[SerializeField]
		GameObject _batterSection;

		[SerializeField]
		UISprite _playerNameBacking;

		[SerializeField]
		GameObject _alphaObjects;

		/// <summary>
		/// Alpha for _alphaObjects: full for an available player, reduced for any other state.
		/// </summary>
		protected static readonly float _kFullAlpha = 1.0f;
		protected static readonly float _kLowAlpha = 0.6f;

		/// <summary>
		/// Stamina that fills the bar's whole base width; a pitcher whose max stamina is 66 gets a
		/// bar two thirds as wide.
		/// </summary>
		protected static readonly float _kMaxStamina = 99f;

		protected static readonly string _kselectionButtonAtlas = "UI_Prompts_XBONE";	

		#endregion Inspector

		#region Public Properties

		public PlayerSubstitutionData Data { get; protected set; }

		private bool _isSelected = false;

		public bool Selected
		{
			get { return _isSelected; }
			set 
			{ 
				_isSelected = value;
				SetPlayerStatus();
			}
		}

		#endregion Public Properties

		#region Unity Overrides

		void Awake()
		{
			// Every entry hears every focus change, but the handlers compare the event's object
			// with this one, so only the entry involved updates.
			UIScreenViewMgr.Instance.FocusController.OnFocusEvent += OnFocusEvent;
			UIScreenViewMgr.Instance.FocusController.OnUnfocusEvent += OnUnfocusEvent;
		}

		void OnDestroy()
		{
			// Unsubscribing keeps the controller from invoking handlers of a destroyed entry.
			UIScreenViewMgr.Instance.FocusController.OnFocusEvent -= OnFocusEvent;
			UIScreenViewMgr.Instance.FocusController.OnUnfocusEvent -= OnUnfocusEvent;
		}

		#endregion Unity Overrides

		#region Renderer Overrides

		/// <summary>
		/// obj must not be null, because SetVisual and SetPlayerStatus dereference it at once.
		/// </summary>
		public override void SetData (PlayerSubstitutionData obj)
		{
			Data = obj;

			SetVisual();
		}

		#endregion Renderer Overrides

		#region Private Methods
		private void SetVisual()
		{			
			if (_playerName != null)
			{
				// Builds the initial, a dot and the last name in upper case; first name Jane and
				// last name Doe show as J. DOE.
				_playerName.text = (Data.Data.FirstName.Substring(0,1) + ". " + Data.Data.LastName).ToUpper();
			}

			if (_playerTexture != null)
			{
				_playerTexture.mainTexture = ManagerSingleton<TeamAssets>.Instance.GetPlayerPicture(this.Data.Data.Id, Data.RosterType, TeamAssets.ePlayerHeadSize.Small);
			}

			if (_playerTextureBackground != null)
			{				
				// The picture backing and the name backing both take the colour of the player's
				// current team.
				_playerTextureBackground.color = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(Data.CurrentTeam).Color; 
			}
			
			if (_playerNameBacking != null)
			{				
				_playerNameBacking.color = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(Data.CurrentTeam).Color; 
			}

			if (_playerHand != null)
			{
				// Batters show their batting side and pitchers their throwing side; a value
				// outside the three cases leaves handResult null, and the label gets null text.
				eHandedness hand = Data.IsBatter ? Data.Data.BatSide : Data.Data.ThrowSide;
				
				string handResult = null;
				
				switch (hand)
				{
				case eHandedness.Left:
					handResult = UILocalization.kPlayerLeftHand;
					break;
				case eHandedness.Right:
					handResult = UILocalization.kPlayerRightHand;
					break;
				case eHandedness.Switch:
					handResult = UILocalization.kPlayerSwitchHand;
					break;
				}
				
				_playerHand.text = handResult;
			}

			if (_playerPosition != null)
			{
				// Batters show the short name of their natural position; pitchers show a single
				// pitcher initial.
				_playerPosition.text = Data.IsBatter ? RBITeamPositionExt.GetPositionShortName(Data.Data.NaturalPosition) : UILocalization.kPitcherInitial;
			}

			// Each branch turns on only its own stats section, so the layout follows the player
			// type.
			if (Data.IsBatter)
			{
				_batterSection.SetActive(true);
				_pitcherSection.SetActive(false);

				if (_batterStatsLabel != null)
				{
					PlayerStats stats;
					string averageNum, homeRunNum, stolenBaseNum;
					
					// this overrides what the player data initially has, so you can override stats
					bool ForceOverrideInitialStats = true;
					
					int playerId = Data.Data.Id;
					
					TeamSide offenseSide = ManagerSingleton<BallGameModel>.Instance.GetOffenseSide();
					
					// Every path through this switch assigns all three strings before they fill
					// kBatterStatsFormat.
					switch(ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode)
					{
					case eGameMode.Exhibition:
					default:
						
						// Exhibition and unlisted modes use the player's base batting stats; the
						// format "#.000" drops the leading zero, so 0.3 shows as .300.
						averageNum = Data.Data.BattingStats.GetStat(eStats.Avg, true).ToString("#.000");	         
						homeRunNum = Data.Data.BattingStats.GetStat(eStats.HR, true).ToString();			            
						stolenBaseNum = Data.Data.BattingStats.GetStat(eStats.SB, true).ToString();
						
						break;
						
					case eGameMode.Franchise:
						
						PlayerStats record;
						// Franchise stats are keyed by the player's current team, but an All-Star
						// team is swapped for the player's own team and its record is shown
						// unmerged.
						eTeam teamId6 = Data.CurrentTeam;
						
						if (teamId6.IsAllStar())
						{
							ForceOverrideInitialStats = false;
							teamId6 = Data.Data.Team;
						}
						
						// After the regular season ends, playoff stats are read once the user has
						// reached the division series; an earlier level shows the regular-season
						// record unmerged. Before the season ends, the regular-season record is
						// merged with this game's stats.
						if (ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.Completed)
						{
							ePostseasonLevel series = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.Postseason.GetUserSeries().Level;
							if (series >= ePostseasonLevel.DivisionSeries)
							{
								record = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.Postseason.GetPlayoffTeamPlayerStatsForTeam(teamId6).GetPlayerStatsRecord(playerId);
							}
							else
							{
								ForceOverrideInitialStats = false;
								record = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.GetTeamPlayerStatsForTeam(teamId6).GetPlayerStatsRecord(playerId);
							}
						}
						else
						{
							record = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.GetTeamPlayerStatsForTeam(teamId6).GetPlayerStatsRecord(playerId);	
						}
						
						if(ForceOverrideInitialStats)
						{
							// Starts a fresh record with the stored max stamina, then updates it
							// with the stored record and with this game's record for the player on
							// the offense side, so both feed the numbers shown.
							stats = new PlayerStats();
							stats.InitRecord(playerId, record.MaxStamina);
							stats.UpdatePlayerStats(record, false);
							stats.UpdatePlayerStats(ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeamPlayerStats(offenseSide).GetPlayerStatsRecord(playerId), false);
						}
						else
						{
							stats = record;
						}
						
						averageNum = stats.GetAVGasString();
						homeRunNum = stats.HomeRuns.ToString();
						stolenBaseNum = stats.StolenBases.ToString();
						
						break;
						
					case eGameMode.Postseason:
						
						PlayerStats postseasonRecord = null;
						// Postseason mode keys the team on the offense side of the game setup, and
						// swaps an All-Star team for the player's own team.
						eTeam teamId = ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(offenseSide);
						
						if (teamId.IsAllStar())
						{
							teamId = Data.Data.Team;
						}
						
						ePostseasonLevel series1 = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.GetUserSeries().Level;
						// Below the division series no playoff record is read and postseasonRecord
						// stays null, so the else path shows base batting stats; the merge runs
						// only when the record was fetched.
						if (series1 >= ePostseasonLevel.DivisionSeries)
						{
							postseasonRecord = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.GetPlayoffTeamPlayerStatsForTeam(teamId).GetPlayerStatsRecord(playerId);
						}
						else
						{
							ForceOverrideInitialStats = false;
						}
						
						// we have to merge stats for the postseason since the stats don't carry over in the mode
						if (ForceOverrideInitialStats)
						{	
							stats = new PlayerStats();
							stats.InitRecord(playerId, postseasonRecord.MaxStamina);
							stats.UpdatePlayerStats(postseasonRecord, false);
							stats.UpdatePlayerStats(ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeamPlayerStats(offenseSide).GetPlayerStatsRecord(playerId), false);
							
							averageNum = stats.GetAVGasString();
							homeRunNum = stats.HomeRuns.ToString();
							stolenBaseNum = stats.StolenBases.ToString();
						}
						else
						{
							averageNum = Data.Data.BattingStats.GetStat(eStats.Avg, true).ToString("#.000");    
							homeRunNum = Data.Data.BattingStats.GetStat(eStats.HR, true).ToString();             
							stolenBaseNum = Data.Data.BattingStats.GetStat(eStats.SB, true).ToString();
						}
						
						break;
					}
					
					// Average, home runs and stolen bases fill the format in that order before
					// upper-casing and bolding.
					_batterStatsLabel.text = UILabelExtensions.ToUpperAndBold(string.Format(UILocalization.kBatterStatsFormat, averageNum, homeRunNum, stolenBaseNum));
				}
			}
			else
			{
				GameSetup gameSetup = ManagerSingleton<GlobalData>.Instance.GameSetup;
				PlayerData player = Data.Data;
				int playerId = player.Id;

				PlayerStats stats;
				string eraNum, savesNum, soNum;
				
				// this overrides what the player data initially has, so you can override stats
				bool ForceOverrideInitialStats = true;

				// Pitchers are on the defense side, so the team, roster type and game-setup stats
				// are looked up for that side.
				TeamSide defense = ManagerSingleton<BallGameModel>.Instance.GetDefenseSide();

				eRosterType rosterType = ManagerSingleton<GlobalData>.Instance.GameSetup.GetRosterType(defense);
				Texture2D playerPic = ManagerSingleton<TeamAssets>.Instance.GetPlayerPicture(playerId, rosterType, TeamAssets.ePlayerHeadSize.Small);
				eTeam team = gameSetup.GetTeam(defense);

				switch(gameSetup.GameMode)
				{
				case eGameMode.Exhibition:
				default:
					
					// The format "0.00" keeps a leading digit, so an ERA of 3.456 shows as 3.46;
					// strikeouts are cast to int, so 150.0 shows as 150.
					eraNum = player.PitchingStats.GetStat(eStats.ERA, true).ToString("0.00");
					soNum = ((int)player.PitchingStats.GetStat(eStats.SO, true)).ToString();
					savesNum = player.PitchingStats.GetStat(eStats.SV, true).ToString();
					break; 

				case eGameMode.Franchise:

					PlayerStats record;
					eTeam teamId6 = team;

					// Same rules as the batter franchise path, keyed on the defense team instead
					// of the player's current team.
					if (teamId6.IsAllStar())
					{
						ForceOverrideInitialStats = false;
						teamId6 = player.Team;
					}

					if (ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.Completed)
					{
						ePostseasonLevel series = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.Postseason.GetUserSeries().Level;
						if (series >= ePostseasonLevel.DivisionSeries)
						{
							record = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.Postseason.GetPlayoffTeamPlayerStatsForTeam(teamId6).GetPlayerStatsRecord(playerId);
						}
						else
						{
							ForceOverrideInitialStats = false;
							record = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.GetTeamPlayerStatsForTeam(teamId6).GetPlayerStatsRecord(playerId);
						}
					}
					else
					{
						record = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.GetTeamPlayerStatsForTeam(teamId6).GetPlayerStatsRecord(playerId);	
					}

					if(ForceOverrideInitialStats)
					{
						stats = new PlayerStats();
						stats.InitRecord(playerId, record.MaxStamina);
						stats.UpdatePlayerStats(record, false);
						stats.UpdatePlayerStats(gameSetup.GetTeamPlayerStats(defense).GetPlayerStatsRecord(playerId), false);
					}
					else
					{
						stats = record;
					}
					
					eraNum = stats.GetERAasString();
					soNum = stats.StrikeOutsThrown.ToString();
					savesNum = stats.Saves.ToString();
					
					break;
					
				case eGameMode.Postseason:
					
					PlayerStats postseasonRecord  = null;
					
					ePostseasonLevel series1 = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.GetUserSeries().Level;
					// Unlike the batter path, no All-Star swap is made here; the playoff record is
					// keyed on the defense team as set up for the game.
					if (series1 >= ePostseasonLevel.DivisionSeries)
					{
						postseasonRecord = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.GetPlayoffTeamPlayerStatsForTeam(team).GetPlayerStatsRecord(playerId);
					}
					else
					{
						ForceOverrideInitialStats = false;
					}
					
					if (ForceOverrideInitialStats)
					{
						stats = new PlayerStats();
						stats.InitRecord(playerId, postseasonRecord.MaxStamina);
						stats.UpdatePlayerStats(postseasonRecord, false);
						stats.UpdatePlayerStats(gameSetup.GetTeamPlayerStats(defense).GetPlayerStatsRecord(playerId), false);
						
						eraNum = stats.GetERAasString();
						soNum = stats.StrikeOutsThrown.ToString();
						savesNum = stats.Saves.ToString();
					}
					else
					{
						eraNum = player.PitchingStats.GetStat(eStats.ERA, true).ToString("0.00");
						soNum = ((int)player.PitchingStats.GetStat(eStats.SO, true)).ToString();
						savesNum = player.PitchingStats.GetStat(eStats.SV, true).ToString();
						
					}
					break;	
				}
			
				
				// Hide Batter Section.
				_batterSection.SetActive(false);
				_pitcherSection.SetActive(true);
				
				if (_pitcherStatsLabel != null)
				{
					// Starting pitchers show strikeouts with the SO caption; every other position
					// shows saves with the SV caption.
					_pitcherStatsLabel.text = UILabelExtensions.ToUpperAndBold(string.Format(UILocalization.kPitcherStatsFormat,
					                                                                         eraNum,
					                                                                         Data.Data.NaturalPosition == eRBITeamPosition.StartingPitcher ? UILocalization.kPitcherStatsSo : UILocalization.kPitcherStatsSv,
					                                                                  		 Data.Data.NaturalPosition == eRBITeamPosition.StartingPitcher ? soNum : savesNum));
				}

				
				if (_pitcherStamina != null)
				{
					// The stamina bar shows only for available pitchers and is hidden for any
					// other state.
					if (Data.State == PlayerSubstitutionData.ePlayerState.Available)
					{
						_pitcherStamina.gameObject.SetActive(true);

						float maxStamina;
						float currStamina;

						// A pitcher already on this game's lineup card uses the live in-game
						// stamina; otherwise the saved stamina from stats is used.
						LineupCard.PitcherEntry pitcherEntry = gameSetup.GetLineupCard(defense).GetPitcherEntryByPlayerId(Data.Data.Id);
						if (pitcherEntry != null)
						{
							maxStamina = pitcherEntry.GameData.MaxStamina;
							currStamina = pitcherEntry.GameData.Stamina;
						}
						else
						{
							eTeam tempTeam = team;
							if (tempTeam.IsAllStar())
							{
								tempTeam = player.Team;
							}

							// get player data from the end of the last game
							if(gameSetup.GameMode == eGameMode.Franchise || gameSetup.GameMode == eGameMode.Postseason)
							{
								ISeason currentSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;
								PlayerStats statsAtEndOfLastGame = currentSeason.GetTeamPlayerStatsForTeam(tempTeam).GetPlayerStatsRecord(Data.Data.Id);
								maxStamina = statsAtEndOfLastGame.MaxStamina;
								currStamina = statsAtEndOfLastGame.SavedStamina;
							}
							else
							{
								PlayerStats playerStats = gameSetup.GetTeamPlayerStats(defense).GetPlayerStatsRecord(Data.Data.Id);
								maxStamina = playerStats.MaxStamina;
								currStamina = playerStats.SavedStamina;
							}
						}

						// Width scales max stamina against 99: base width 200 and max 66 give
						// (int)(200 * 0.667) = 133. The fill is the current share, so 33 of 66
						// gives 0.5.
						_pitcherStamina.SetWidth((int)(_pitcherStamina.BaseWidth * (maxStamina / _kMaxStamina)));
						_pitcherStamina.StatProgressBar.value = currStamina / maxStamina;
					}
					else
					{
						_pitcherStamina.gameObject.SetActive(false);
					}
				}
			}
			
			// Every SetData resets the entry to its unfocused look; a later focus event or OnClick
			// restores the highlight.
			_unselectedBG.gameObject.SetActive(true);
			_selectionButtonBackground.gameObject.SetActive(false);
			_playerSubFrame.color = Color.white;
			
			// Then set the player status
			SetPlayerStatus();
		}
						
		private string GetBatterAverageString(float value)
		{
			//I hate this but it is what production wants.
			return GameFramework.Math.FloatExt.AreEqual(value, 1f, 0.0001f) ? "1.00" : value.ToString(".000");
		}

		private void SetPlayerStatus()
		{
			// For an unavailable player, both stats labels are hidden and the status panel shows
			// the used colour and text; both labels are toggled whatever the player type.
			if (Data.State != PlayerSubstitutionData.ePlayerState.Available)
			{				
				_batterStatsLabel.gameObject.SetActive(false);
				_playerStatusPanel.SetActive(true);				
				
				_pitcherStatsLabel.gameObject.SetActive(false);
				_playerStatusBackground.color = _playerStatusUsedColor;
				_playerStatusLabel.text = UILocalization.kPlayerUsed;
			}
			else
			{
				_playerStatusPanel.SetActive(false);
				_batterStatsLabel.gameObject.SetActive(true);
				
				_pitcherStatsLabel.gameObject.SetActive(true);
			}

			// The alpha component is fetched on each call; unavailable players draw at 0.6 alpha,
			// available ones at 1.0.
			UIObjectAlpha alphaObject = _alphaObjects.GetComponent<UIObjectAlpha>();
			alphaObject.Alpha = (Data.State == PlayerSubstitutionData.ePlayerState.Available) ? _kFullAlpha : _kLowAlpha;
		}			


		/// <summary>
		/// Focused look: selection background on, unselected background off, frame tinted with the
		/// inspector colour. OnUnfocusEvent undoes exactly these three changes.
		/// </summary>
		private void OnFocusEvent(GameObject go, GameFramework.Device device)
		{
			if (go == gameObject)
			{
				_unselectedBG.gameObject.SetActive(false);
				_selectionButtonBackground.gameObject.SetActive(true);
				_playerSubFrame.color = _selectedColor;
			}

		}

		private void OnUnfocusEvent(GameObject go, GameFramework.Device device)
		{
			if (go == gameObject)
			{
				_unselectedBG.gameObject.SetActive(true);
				_selectionButtonBackground.gameObject.SetActive(false);
				_playerSubFrame.color = Color.white;
			}
		}

		/// <summary>
		/// Applies the focused look directly, passing Device.Invalid in place of a device, then
		/// reports this entry to the substitution view as the focused one.
		/// </summary>
		public void OnClick()
		{
			OnFocusEvent(gameObject, GameFramework.Device.Invalid);
			
			UIScreenFactory.PlayerSubstitutionViewInstance.SetFocusedPlayer(this);
		}


		/// <summary>
		/// Reverts the focused look without going through a focus controller event.
		/// </summary>
		public void ForceUnfocus()
		{
			OnUnfocusEvent(gameObject, GameFramework.Device.Invalid);
		}


		

		#endregion Private Methods
	}
}
