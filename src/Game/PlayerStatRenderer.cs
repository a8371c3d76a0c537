/*
 * Renders one row of a player stats list: the position, an abbreviated name and a run of stat
 * labels, filled each time SetData is called. Whether the labels show pitching or batting values
 * is read from the shared PlayerStatsViewInstance. Clicking the row asks that view to focus on
 * this row's rank.
 */
using UnityEngine;

namespace Game {
	public class PlayerStatRenderer : UIRenderer<PlayerStatData> {
		#region Variables - Private & Protected

		[SerializeField]
		private UILabel _position = null;
		[SerializeField]
		private UILabel _playerName = null;
		[SerializeField]
		private GameObject _highlight = null;
		[SerializeField]
		private UILabel[] _stat = new UILabel[15];

		#endregion Variables - Private & Protected
		#region Public Accessors

		public PlayerStatData Data { get; protected set; }

		public override void SetData(PlayerStatData obj) {
			Data = obj;
			SetVisual();
		}
		#endregion Public Accessors
		#region Private Methods

		/// <summary>
		/// Sets Player Stat Data.
		/// </summary>
		private void SetVisual() {
			_position.text = Data.Position.GetPositionShortName();
			// Builds the first initial plus the last name, so "Jane" and "Doe" give "J. Doe". The
			// first name must be non-empty.
			_playerName.text = Data.PlayerFirstName[0] + ". " + Data.PlayerLastName;

			for (int x = 0; x < _stat.Length; x++)
			{
				if (UIScreenFactory.PlayerStatsViewInstance.ShowPitchingStats) {
					// Label index x is cast to the screen-stat enum, so the labels must be in the
					// same order as the enum.
					_stat[x].text = Data.GetPitchingStats((PlayerStatData.PitchingScreenStats)x);
				}
				else {
					_stat[x].text = Data.GetBattingStats((PlayerStatData.BattingScreenStats)x);
				}
			}
		}

		#endregion Private Methods
		#region Public Methods 

		//Highlight function.
		public void SetHighlighted(bool isHighlighted) {
			_highlight.SetActive(isHighlighted);
		}

		//Get focus of Player stats window.
		public void OnClick() {
			UIScreenFactory.PlayerStatsViewInstance.SetPlayerStatsFocus(Data.RankNumber);
		}
		#endregion Public Methods 
	}
}
