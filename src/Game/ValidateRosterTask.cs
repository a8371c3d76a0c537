/*
 * Checks a downloaded roster buffer on execute: it parses the buffer as an Archive, then verifies
 * each contained file against the 4-byte checksum stored just before its data. The outcome and, on
 * success, the archive go to the callback, and the task always returns Succeeded.
 */
using System;
using GameFramework;

namespace Game
{
	public class ValidateRosterTask : Task
	{
		private byte[] _roster;
		private int _rosterLength;
		private Action<bool, Archive> _resultCallback;

		public ValidateRosterTask( byte[] roster, int rosterLength, Action<bool, Archive> resultCallback )
		{
			_roster = roster;
			_rosterLength = rosterLength;
			_resultCallback = resultCallback;
		}

		protected override Task.Status DoExecute( float deltaTime )
		{
			base.DoExecute( deltaTime );

			Archive receivedRosterArchive;
			Archive.ErrorCode result = Archive.Create( _roster, 0, _rosterLength, out receivedRosterArchive ); // create the roster from the downloaded buffer

			if( result == Archive.ErrorCode.Success ) // test succeeded
			{
				for( int i = 0; i < receivedRosterArchive.FileCount; ++i ) // check file integrity
				{
					// test for integrity
					Archive.FileInfo fileInfo = receivedRosterArchive.GetFileInfo( i );
					// Bounds check before reading: an entry at offset 90 with length 8 in a
					// 100-byte buffer needs 90 + 4 + 8 = 102 bytes, so it fails.
					if( fileInfo.Offset >= receivedRosterArchive.Buffer.Length || fileInfo.Offset + 4 + fileInfo.Length > receivedRosterArchive.Buffer.Length ) // the file's checksum, then its bytes
					{
						DispatchResult( false, null );
						return Status.Succeeded;
					}

					int savedChecksum = BitConverter.ToInt32( receivedRosterArchive.Buffer, fileInfo.Offset );
					// The Jenkins96 hash from GameFramework covers the file's bytes, starting
					// right after the stored checksum.
					int computedChecksum = GameFramework.Hash.Jenkins96.ComputeHash( receivedRosterArchive.Buffer, fileInfo.Offset + 4, fileInfo.Length );
					if( savedChecksum != computedChecksum )
					{
						DispatchResult( false, null );
						return Status.Succeeded;
					}
				}

				DispatchResult( true, receivedRosterArchive );
			}
			else
			{
				DispatchResult( false, null );
			}

			return Status.Succeeded;
		}

		void DispatchResult( bool success, Archive archive )
		{
			if( _resultCallback != null )
			{
				_resultCallback( success, archive );
			}
		}
	}
}
