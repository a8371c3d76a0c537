using System;
using GameFramework;

namespace Game
{
	// Description: This task will download the roster from the web server as 1 file containing all the roster files.
	public class DownloadRosterFileTask : DownloadFileTask
	{
		/// <summary>
		/// The URL is the server base plus the archive name, for example server type live gives
		/// .../rbiball-client-bundles-live/Android/UpdatedRoster.archive.
		/// </summary>
		public DownloadRosterFileTask( eRosterServerType serverType, int rosterVersion, Action<FileDownloaderResult> resultCallback, Action<DownloadFileTask> startDownloadWatch, Action onDownloadEnd ) : base( serverType.GetUrl( ManagerSingleton<GlobalData>.Instance.RosterUpdateSettings.RosterServer ) + RosterServerTypeExt.GetRosterFileNameOnServer(rosterVersion), resultCallback, startDownloadWatch, onDownloadEnd )
		{
		}
	}
}
