/*
 * Fills one row of a post-game pitching box score. SetData writes a pitcher's name and this game's
 * figures against into NGUI labels through write-only properties, turning counts into text.
 * Innings pitched and ERA arrive already formatted as strings from the stats object.
 */
using UnityEngine;
using Game;

namespace Game
{
	public class PostGamePitchingStatsRow : MonoBehaviour
	{
		#region Properties
		public string PlayerInfo
		{ 
			set 
			{
				_playerInfoLabel.text = value;
			}
		}
		
		public string InningsPitched
		{ 
			set 
			{
				_inningsPitchedLabel.text = value;
			}
		}
		
		public int Hits
		{ 
			set 
			{
				_hitsLabel.text = value.ToString();
			}
		}
		
		public int Runs
		{ 
			set 
			{
				_runsLabel.text = value.ToString();
			}
		}
		
		public int EarnedRuns
		{
			set 
			{
				_earnedRunsLabel.text = value.ToString();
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
		
		public int HomeRuns
		{ 
			set 
			{
				_homeRunsLabel.text = value.ToString();
			}
		}
		
		public string ERA
		{ 
			set 
			{
				_eraLabel.text = value;
			}
		}
		#endregion
		
		#region Public Methods
		public void SetData(PlayerData playerData, PlayerStats gameStats, PlayerStats savedStats, bool useAltBack)
		{
			if(useAltBack)
			{
				_altBacking.gameObject.SetActive(true);
			}
			else
			{
				_altBacking.gameObject.SetActive(false);
			}
			
			// Initial plus last name; the first name must be non-empty because its first character
			// is read by index.
			PlayerInfo = playerData.FirstName[0] + ". " + playerData.LastName;

			InningsPitched = gameStats.GetInningsPitchedAsString();
			Hits = gameStats.HitsAgainst;
			Runs = gameStats.RunsAgainst;
			EarnedRuns = gameStats.EarnedRuns;
			Walks = gameStats.WalksAgainst;
			StrikeOuts = gameStats.StrikeOutsThrown;
			HomeRuns = gameStats.HomeRunsAgainst;
			
			// ERA prefers the saved stats and falls back to this game's stats, so a missing saved
			// record still produces a value instead of a blank label.
			if(savedStats != null)
			{
				ERA = savedStats.GetERAasString();
			}
			else
			{
				ERA = gameStats.GetERAasString();
			}
		}
		#endregion
		
		#region Serialized Data
		/// <summary>
		/// Alternate backing, toggled by SetData's useAltBack flag.
		/// </summary>
		[SerializeField] private UISprite _altBacking;
		[SerializeField] private UILabel _playerInfoLabel;
		[SerializeField] private UILabel _inningsPitchedLabel;
		[SerializeField] private UILabel _hitsLabel;
		[SerializeField] private UILabel _runsLabel;
		[SerializeField] private UILabel _earnedRunsLabel;
		[SerializeField] private UILabel _walksLabel;
		[SerializeField] private UILabel _strikeOutsLabel;
		[SerializeField] private UILabel _homeRunsLabel;
		[SerializeField] private UILabel _eraLabel;
		#endregion
	}
}
