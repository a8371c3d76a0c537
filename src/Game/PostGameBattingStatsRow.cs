/*
 * Fills one row of a post-game batting box score. SetData takes a player's record and this game's
 * totals and writes each into its NGUI label through write-only properties that turn integers into
 * text. The batting average comes from the saved stats when they are supplied; otherwise it is
 * computed from this game's hits and at-bats. Pinch hitters have their position and name labels
 * pushed right by a serialized indent.
 */
using UnityEngine;
using Game;

namespace Game
{
	public class PostGameBattingStatsRow : MonoBehaviour
	{
		#region Properties
		public string PlayerPosition
		{ 
			set 
			{
				_playerPositionLabel.text = value;
			}
		}
		
		public string PlayerInfo
		{ 
			set 
			{
				_playerInfoLabel.text = value;
			}
		}
		
		public int AtBats
		{ 
			set 
			{
				_atBatsLabel.text = value.ToString();
			}
		}
		
		public int Runs
		{ 
			set 
			{
				_runsLabel.text = value.ToString();
			}
		}
		
		public int Hits
		{ 
			set 
			{
				_hitsLabel.text = value.ToString();
			}
		}
		
		public int Doubles
		{ 
			set 
			{
				_doublesLabel.text = value.ToString();
			}
		}
		
		public int Triples
		{ 
			set 
			{
				_triplesLabel.text = value.ToString();
			}
		}
		
		public int HomeRuns
		{ 
			set 
			{
				_homeRunsLabel.text = value.ToString();
			}
		}
		
		public int RBIs
		{ 
			set 
			{
				_rbiLabel.text = value.ToString();
			}
		}
		
		public int Walks
		{ 
			set 
			{
				_walksLabel.text = value.ToString();
			}
		}
		
		public int StrikeOuts
		{ 
			set 
			{
				_strikeOutsLabel.text = value.ToString();
			}
		}
		
		public int StolenBases
		{ 
			set 
			{
				_stolenBasesLabel.text = value.ToString();
			}
		}
		
		public string Average
		{ 
			set 
			{
				_avgLabel.text = value;
			}
		}
		#endregion
		
		#region Public Methods
		public void SetData(PlayerData playerData, string position, PlayerStats gameStats, PlayerStats savedStats, bool useAltBack)
		{
			if(useAltBack)
			{
				_altBacking.gameObject.SetActive(true);
			}
			else
			{
				_altBacking.gameObject.SetActive(false);
			}
			
			if(position == "PH")
			{
				// The indent is added to the labels' current positions rather than assigned, and
				// the name label's width shrinks by the same amount to make room for the shift.
				_playerPositionLabel.transform.localPosition += new Vector3(_pinchHitterIndentSize, 0.0f, 0.0f);
				_playerInfoLabel.transform.localPosition += new Vector3(_pinchHitterIndentSize, 0.0f, 0.0f);
				
				_playerInfoLabel.width -= _pinchHitterIndentSize;
			}
			
			PlayerPosition = position;
			// Builds an initial, a period and a space, then the last name; reading the first
			// character by index throws on an empty first name. Counting stats below always come
			// from gameStats; only the average uses savedStats.
			PlayerInfo = playerData.FirstName[0] + ". " + playerData.LastName;

			AtBats = gameStats.AtBats;
			Runs = gameStats.Runs;
			Hits = gameStats.Hits;
			Doubles = gameStats.Doubles;
			Triples = gameStats.Triples;
			HomeRuns = gameStats.HomeRuns;
			RBIs = gameStats.RunsBattedIn;
			Walks = gameStats.Walks;
			StrikeOuts = gameStats.StrikeOuts;
			StolenBases = gameStats.StolenBases;
			
			if(savedStats != null)
			{
				Average = savedStats.GetAVGasString();
			}
			else
			{
				// This case shouldn't happen
				if(gameStats.AtBats == 0)
				{
					// Zero at-bats would make the float division below produce NaN, so a fixed
					// zero average is written instead.
					Average = ".000";
				}
				else
				{
					float avg = (float)gameStats.Hits / (float)gameStats.AtBats;
					// The "#.000" pattern drops the leading zero below one: 3 hits in 8 at-bats
					// gives 0.375, shown as ".375".
					Average = avg.ToString("#.000");						
				}
			}

		}
		#endregion
		
		#region Private Member Data
		
		/// <summary>
		/// Alternate row backing, shown or hidden on each call by SetData's useAltBack flag.
		/// </summary>
		[SerializeField] private UISprite _altBacking;
		[SerializeField] private UILabel _playerPositionLabel;
		[SerializeField] private UILabel _playerInfoLabel;
		[SerializeField] private UILabel _atBatsLabel;
		[SerializeField] private UILabel _runsLabel;
		[SerializeField] private UILabel _hitsLabel;
		[SerializeField] private UILabel _doublesLabel;
		[SerializeField] private UILabel _triplesLabel;
		[SerializeField] private UILabel _homeRunsLabel;
		[SerializeField] private UILabel _rbiLabel;
		[SerializeField] private UILabel _walksLabel;
		[SerializeField] private UILabel _strikeOutsLabel;
		[SerializeField] private UILabel _stolenBasesLabel;
		[SerializeField] private UILabel _avgLabel;
		[SerializeField] private int _pinchHitterIndentSize;
		#endregion
	}
}
