/*
 * Downloads one URL into the shared RosterWorkBuffer and hands the FileDownloaderResult to the
 * result callback. DoStart creates the downloader, passes this task, which exposes Cancel, to the
 * start listener, then starts the download; DoExecute pumps the downloader each frame. The
 * completion handler releases the buffer, marks the task Succeeded and disposes the downloader
 * before calling back, so errors and cancellation reach callers only through the result, never
 * through the task status.
 */
using System;
using GameFramework;

namespace Game
{
	public class DownloadFileTask : Task
	{
		public Task.Status Status { get; private set; }
		String _url;
		Action<FileDownloaderResult> _resultCallback;
		Action<DownloadFileTask> _onDownloadStart;
		Action _onDownloadEnd;
		FileDownloader _fileDownloader;

		public DownloadFileTask( String url, Action<FileDownloaderResult> resultCallback, Action<DownloadFileTask> startDownloadWatch, Action onDownloadEnd )
		{
			_url = url;
			_resultCallback = resultCallback;
			_onDownloadStart = startDownloadWatch;
			_onDownloadEnd = onDownloadEnd;
		}

		protected override void DoStart()
		{
			base.DoStart();
			Status = Status.Running;
			_fileDownloader = new FileDownloader();

			if( _onDownloadStart != null )
			{
				_onDownloadStart( this );
			}

			_fileDownloader.Download( _url, Singleton<RosterWorkBuffer>.Instance.Buffer, OnFileDownloaded );
		}

		protected override Task.Status DoExecute( float deltaTime )
		{
			base.DoExecute( deltaTime );

			_fileDownloader.Execute( deltaTime );

			if( Status != Task.Status.Running )
			{
				if( _onDownloadEnd != null )
				{
					_onDownloadEnd();
				}
			}

			return Status;
		}

		void OnFileDownloaded( FileDownloaderResult result )
		{
			Singleton<RosterWorkBuffer>.Instance.ReleaseBuffer();
			Status = Task.Status.Succeeded;
			_fileDownloader.Dispose();
			_resultCallback( result );
		}

		public void Cancel()
		{
			_fileDownloader.CancelCurrentTask();
		}
	}
}
