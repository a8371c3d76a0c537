/*
 * Renders one roster entry in a list. SetData stores the roster, fills its name label and marks
 * the current roster, and shows the saved download date for the downloaded roster.
 */
using UnityEngine;
using Game;

namespace Game
{
	public class RosterDataRenderer : UIRenderer<RosterData>
	{
		public RosterData Data{ get; protected set; }
		public UILabel RosterName{ get { return _rosterName; } }
		public UISprite Background{ get { return _background; } }
		#region Public Methods
		public override void SetData(RosterData obj)
		{
			Data = obj;
			// An empty name leaves the label blank; the name must not be null, since its length is
			// read.
			if(Data.RosterName.Length > 0)
			{
				_rosterName.text = Data.RosterName;
				if(Data.CurrentRoster)
				{
					_rosterName.text += "  (" + UILocalization.kRosterCurrentName + ")";
				}
			}
			else
			{
				_rosterName.text = string.Empty;
			}

			_date.text = string.Empty;
			_time.text = string.Empty;

			if(Data.RosterName == UILocalization.kDownloadedRosterName)
			{
				// Only the downloaded roster gets a date, read from player preferences and written
				// into the time label; the date label is always left empty.
				string downloadDate = PlayerPrefs.GetString("RosterDownloadDate", string.Empty);
				if(!string.IsNullOrEmpty(downloadDate))
				{
					_time.text = downloadDate;
				}
			}
		}

		public void UpdateBackground()
		{
			// Passes the label text, including any current-roster suffix, to the roster list view.
			UIScreenFactory.ManageRosterListViewInstance.UpdateBackground(_rosterName.text);
		}
		#endregion

		 #region Serialized Fields
		[SerializeField] private UILabel _rosterName;
		[SerializeField] private UILabel _time;
		[SerializeField] private UILabel _date;
		[SerializeField] private UISprite _background;
		#endregion
	}
}
