using System;
using GameFramework;

namespace Game
{
	// Description: This task will download a file containing the version of the roster file residing
	//		on the web server and will be used to validate if the one on disk should be updated.
	public class DownloadVersionFileTask : DownloadFileTask
	{
		/// <summary>
		/// The URL is the server base plus Version.rtcheck, for example server type qa gives
		/// .../rbiball-client-bundles-qa/Android/Version.rtcheck.
		/// </summary>
		public DownloadVersionFileTask( eRosterServerType serverType, Action<FileDownloaderResult> resultCallback, Action<DownloadFileTask> startDownloadWatch, Action onDownloadEnd ) : base( serverType.GetUrl( ManagerSingleton<GlobalData>.Instance.RosterUpdateSettings.RosterServer ) + "Version.rtcheck", resultCallback, startDownloadWatch, onDownloadEnd )
		{
		}
	}
}
