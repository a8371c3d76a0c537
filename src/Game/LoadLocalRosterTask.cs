/*
 * Reads the local roster archive from the given storage device into the shared RosterWorkBuffer.
 * DoStart issues the read, and each DoExecute pumps the reader and returns the stored status. The
 * completion handler sets Succeeded or Failed, releases the buffer, forwards the raw ReadResult to
 * the callback and then disposes the reader.
 */
using System;
using GameFramework;

namespace Game
{
	public class LoadLocalRosterTask : Task
	{
		int _deviceID;
		Task.Status _status;
		GlobalStorage.Reader _reader;
		Action<GlobalStorage.ReadResult> _resultCallback;

		public LoadLocalRosterTask( int deviceID, Action<GlobalStorage.ReadResult> resultCallback )
		{
			_deviceID = deviceID;
			_resultCallback = resultCallback;
		}

		protected override void DoStart()
		{
			base.DoStart();

			_status = Status.Running;

			_reader = new GlobalStorage.Reader();
			_reader.Read( "UpdatedRoster.archive", 0, -1, Singleton<RosterWorkBuffer>.Instance.Buffer, _deviceID, OnFileLoaded );
		}

		protected override Task.Status DoExecute( float deltaTime )
		{
			base.DoExecute( deltaTime );

			_reader.Execute( deltaTime );

			return _status;
		}

		void OnFileLoaded( GlobalStorage.ReadResult result ) 
		{
			// populate data
			if( result.Suceeded )
			{
				_status = Status.Succeeded;
			}
			else
			{
				_status = Status.Failed;
			}

			Singleton<RosterWorkBuffer>.Instance.ReleaseBuffer();

			if( _resultCallback != null )
			{
				_resultCallback( result );
			}

			// cleanup
			_reader.Dispose();
		}
	}
}
