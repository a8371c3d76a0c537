using System;
using GameFramework;

namespace Game
{
	// Description: This task will write the feched roster from the web server into local storage. The result of this write will be returned, and the status of this
	//		task will always be Succeeded. Validation is not part of this task.
	public class WriteLocalRosterTask : Task
	{
		int _deviceID;
		Archive _roster;
		Task.Status _status;
		GlobalStorage.Writer _storageWriter;
		Action<GlobalStorage.WriteResult> _resultCallback;
	
		public WriteLocalRosterTask( Archive roster, int deviceID, Action<GlobalStorage.WriteResult> resultCallback )
		{
			_deviceID = deviceID;
			_roster = roster;
			_resultCallback = resultCallback;
		}

		protected override void DoStart()
		{
			base.DoStart();

			_status = Status.Running;

			_storageWriter = new GlobalStorage.Writer();
			// Only the archive's Length bytes are written, not the whole buffer.
			_storageWriter.Write( "UpdatedRoster.archive", _roster.Buffer, _roster.Length, _deviceID, OnFileWriteComplete );
		}

		protected override Task.Status DoExecute( float deltaTime )
		{
			base.DoExecute( deltaTime );

			_storageWriter.Execute( deltaTime );

			return _status;
		}

		/// <summary>
		/// The callback runs before the status changes. UpdateLocalRosterTask's callback queues its
		/// next task here, so that task exists before the sequence sees this task finish.
		/// </summary>
		void OnFileWriteComplete( GlobalStorage.WriteResult result ) 
		{
			// If there was an error reported in the delegate result parameters, share it with our result callback.
			if( _resultCallback != null )
			{
				_resultCallback( result );
			}

			// We are done, tell TaskSequence we are succeeded, it'll punt to the next step in the sequence.
			_status = Status.Succeeded;
			// The writer is disposed inside its own completion callback, so no more writer calls
			// are made after this point.
			_storageWriter.Dispose();
		}
	}
}
