using GameFramework;
using GFAsyncLib;

namespace Game
{
	/// <summary>
	/// Stays active until RosterUpdateEnded is called. Nothing in this class finishes it on its
	/// own.
	/// </summary>
	public class WaitForRosterUpdateTask : GFAsyncTask {

		public enum PendingAction
		{
			NoAction = 0,
			SignedOut = 1,
			SignedOutInternet = 2,
			OnInviteAccept = 3,
			OnPlayerConnected = 4,
			OnFailedToConnect = 5,
			OnConnectedToSomeone = 6,
			Disconnection = 7,
			ReceivedMessage = 8
		}

		// Description: Simply waits for a RosterUpdateEnded call to signal that the roster has been updated.
		public WaitForRosterUpdateTask( GFAsyncTaskMgr asyncTaskMgr ) : base( asyncTaskMgr, GFAsyncTask.Status.eActive )
		{
		}

		public void RosterUpdateEnded()
		{
			SetDone();
		}
	}
}
