/*
 * Deletes the local roster archive from the storage device with the given ID. DoStart begins the
 * asynchronous delete, each DoExecute pumps the deleter and returns the stored status, and the
 * completion callback sets Succeeded or Failed from the result and disposes the deleter.
 */
using GameFramework;

namespace Game
{
	public class DeleteLocalRosterTask : Task
	{
		int _deviceID;
		GlobalStorage.Deleter _deleter;
		Task.Status _status;


		public DeleteLocalRosterTask( int deviceID )
		{
			_deviceID = deviceID;
		}

		protected override void DoStart()
		{
			base.DoStart();

			_status = Status.Running;

			_deleter = new GlobalStorage.Deleter();
			_deleter.Delete( "UpdatedRoster.archive", _deviceID, OnDeleteComplete );
		}

		protected override Task.Status DoExecute( float deltaTime )
		{
			base.DoExecute( deltaTime );

			_deleter.Execute( deltaTime );

			return _status;
		}

		void OnDeleteComplete( GlobalStorage.DeleteResult result ) 
		{
			// populate data
			_status = result.Suceeded ? Status.Succeeded : Status.Failed;

			// cleanup
			_deleter.Dispose();
		}
	}
}
