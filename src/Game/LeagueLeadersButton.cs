/*
 * Sends a button's click to the shared league leaders view. League and position buttons step
 * forward or back with an increase or decrease sound. Any other id is converted to a sort column,
 * which is then applied and focused. Each button's action is fixed by its serialized id, and all
 * of them act on the single view instance held by UIScreenFactory.
 */
using UnityEngine;
using Game;

namespace Game
{
	class LeagueLeadersButton : MonoBehaviour
	{
		[SerializeField] private LeagueLeaderButtonsActions buttonId;

		private void OnClick()
		{
			switch( buttonId )
			{
				// ChangeLeague takes a signed step: +1 for next and -1 for previous. Positions use
				// separate next and previous methods instead.
				case LeagueLeaderButtonsActions.NextLeague:
					UISound.Play( UISound.SoundType.eSelect, UISound.SoundEvent.eIncrease, true );
					UIScreenFactory.LeagueLeadersViewInstance.ChangeLeague( 1 );
					break;
				case LeagueLeaderButtonsActions.PreviousLeague:
					UISound.Play( UISound.SoundType.eSelect, UISound.SoundEvent.eDecrease, true );
					UIScreenFactory.LeagueLeadersViewInstance.ChangeLeague( -1 );
					break;
				case LeagueLeaderButtonsActions.NextPosition:
					UISound.Play( UISound.SoundType.eSelect, UISound.SoundEvent.eIncrease, true );
					UIScreenFactory.LeagueLeadersViewInstance.GetNextPosition();
					break;
				case LeagueLeaderButtonsActions.PreviousPosition:
					UISound.Play( UISound.SoundType.eSelect, UISound.SoundEvent.eDecrease, true );
					UIScreenFactory.LeagueLeadersViewInstance.GetPreviousPosition();
					break;
				// Any id not matched above is treated as a sort button. An id with no sort mapping
				// becomes eSortingStat.Count, and that value is still passed to the view.
				default:
					UISound.Play( UISound.SoundType.eSelect, UISound.SoundEvent.eGeneric, true );
					LeagueLeadersView.eSortingStat sort = ConvertButtonToSort( buttonId );
					UIScreenFactory.LeagueLeadersViewInstance.UpdateSortColumn( sort );
					// The sort column is updated first, then focus is set, both with the same
					// converted stat.
					UIScreenFactory.LeagueLeadersViewInstance.SetColumnFocus( sort );
					break;
			}
		}

		/// <summary>
		/// Maps the sort buttons in order onto Stat1 through Stat15. For example, SortHR becomes
		/// Stat7 and SortOPS becomes Stat15. Anything else falls through to Count.
		/// </summary>
		private LeagueLeadersView.eSortingStat ConvertButtonToSort( LeagueLeaderButtonsActions buttonId )
		{
			switch( buttonId )
			{
				case LeagueLeaderButtonsActions.SortGames:
					return LeagueLeadersView.eSortingStat.Stat1;
				case LeagueLeaderButtonsActions.SortAtBat:
					return LeagueLeadersView.eSortingStat.Stat2;
				case LeagueLeaderButtonsActions.SortRuns:
					return LeagueLeadersView.eSortingStat.Stat3;
				case LeagueLeaderButtonsActions.SortHits:
					return LeagueLeadersView.eSortingStat.Stat4;
				case LeagueLeaderButtonsActions.SortDoubles:
					return LeagueLeadersView.eSortingStat.Stat5;
				case LeagueLeaderButtonsActions.SortTriples:
					return LeagueLeadersView.eSortingStat.Stat6;
				case LeagueLeaderButtonsActions.SortHR:
					return LeagueLeadersView.eSortingStat.Stat7;
				case LeagueLeaderButtonsActions.SortRBI:
					return LeagueLeadersView.eSortingStat.Stat8;
				case LeagueLeaderButtonsActions.SortBB:
					return LeagueLeadersView.eSortingStat.Stat9;
				case LeagueLeaderButtonsActions.SortSO:
					return LeagueLeadersView.eSortingStat.Stat10;
				case LeagueLeaderButtonsActions.SortSB:
					return LeagueLeadersView.eSortingStat.Stat11;
				case LeagueLeaderButtonsActions.SortCS:
					return LeagueLeadersView.eSortingStat.Stat12;
				case LeagueLeaderButtonsActions.SortAVG:
					return LeagueLeadersView.eSortingStat.Stat13;
				case LeagueLeaderButtonsActions.SortOBP:
					return LeagueLeadersView.eSortingStat.Stat14;
				case LeagueLeaderButtonsActions.SortOPS:
					return LeagueLeadersView.eSortingStat.Stat15;
				default:
					return LeagueLeadersView.eSortingStat.Count;
			}
		}
	}
}
