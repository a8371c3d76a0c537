/*
 * Maps the reason for a roster update to the confirmation popup shown to the player, and
 * recognises those popups afterwards.
 */
using Game;

namespace Game
{
	public static class PopupTransitionExt
	{
		public static bool IsRosterUpdatePermissionPopup(
			this PopupTransitionMap.ePopupTransition transitionID)
		{
			return transitionID == PopupTransitionMap.ePopupTransition.AskRosterUpdate ||
				transitionID == PopupTransitionMap.ePopupTransition.AskRosterUpdateOnline ||
				transitionID == PopupTransitionMap.ePopupTransition.AskRosterUpdateCorrupted ||
				transitionID == PopupTransitionMap.ePopupTransition.AskRosterUpdateInvalid;
		}

		/// <summary>
		/// No local roster and a check for a new roster share one prompt, whose online variant is
		/// chosen by the flag; corrupted and invalid-format rosters ignore the flag. Any other
		/// reason yields None, so callers can test for it before opening a popup.
		/// </summary>
		public static PopupTransitionMap.ePopupTransition GetRosterUpdatePermissionPopup(
			eRosterUpdateReason reason, bool online)
		{
			switch (reason)
			{
			case eRosterUpdateReason.NoLocalRoster:
			case eRosterUpdateReason.CheckForNewRoster:
				return online
					? PopupTransitionMap.ePopupTransition.AskRosterUpdateOnline
					: PopupTransitionMap.ePopupTransition.AskRosterUpdate;
			case eRosterUpdateReason.CorruptedLocalRoster:
				return PopupTransitionMap.ePopupTransition.AskRosterUpdateCorrupted;
			case eRosterUpdateReason.InvalidLocalRosterFormat:
				return PopupTransitionMap.ePopupTransition.AskRosterUpdateInvalid;
			default:
				return PopupTransitionMap.ePopupTransition.None;
			}
		}
	}
}
