/*
 * Runs the roster update as a growing task sequence: it starts with one connection check, and each
 * step's callback appends the next task, so the chain stops by appending nothing and reporting a
 * result. The order is connection check, version file download, optional permission prompt, roster
 * download, validation, optional delete of the old archive, write, and bundle load. Each outcome
 * goes to the result callback together with the device ID, the final roster version and the
 * downloaded size in KB.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace Game
{
	// Description: This is the task that will update the roster on disk with the one on the web server.
	//		Status should always be Succeeded at the end regardless of the results, the results will be conveyed to the calling task with the result callback.
	public class UpdateLocalRosterTask : TaskSequence
	{
		bool _localRosterExists;
		int _localRosterVersion;
		int _serverRosterVersion;
		/// <summary>
		/// Starts at the local version, becomes -1 after a failed write and the server version
		/// after a successful bundle load; callers receive this value.
		/// </summary>
		int _finalRosterVersion;
		int _localRosterFormatVersion;
		bool _requireUserPermission;
		int _localRosterDeviceID;
		int _downloadedRosterSizeKB;
		Action<eRosterUpdateResult, eRosterUpdateError, int, int, int> _resultCallback;
		IRosterUpdateListener _rosterUpdateListener;
		eRosterServerType _serverType;
		eRosterUpdateReason _reason;

		public UpdateLocalRosterTask( eRosterUpdateReason reason, eRosterServerType serverType, bool localRosterExists, int localRosterVersion, int localRosterFormatVersion, bool requireUserPermission, int deviceID, Action<eRosterUpdateResult, eRosterUpdateError, int, int, int> resultCallback, IRosterUpdateListener rosterUpdateListener ) : base( new List<Task>(), true )
		{
			_reason = reason;
			_serverType = serverType;
			_localRosterExists = localRosterExists;
			_localRosterVersion = localRosterVersion;
			_localRosterFormatVersion = localRosterFormatVersion;
			// Stays -1 until a validated version file sets it.
			_serverRosterVersion = -1;
			_requireUserPermission = requireUserPermission;
			_localRosterDeviceID = deviceID;
			_resultCallback = resultCallback;
			_rosterUpdateListener = rosterUpdateListener;
			_finalRosterVersion = _localRosterVersion;
			_downloadedRosterSizeKB = 0;

			_tasks.Add( new CheckDeviceInternetConnectionTask( OnDeviceConnectionTestComplete ) );
		}

		void OnDeviceConnectionTestComplete( bool connected )
		{
			if( connected )
			{
				OnPingServerComplete( true ); // bypassing the ping, just assume if there's a connection, the server is reachable.
			}
			else
			{
				DispatchError( eRosterUpdateError.NoInternetConnection );
			}
		}

		/// <summary>
		/// Queues the version file download, wiring the listener's verification start and end
		/// handlers only when a listener exists.
		/// </summary>
		void OnPingServerComplete( bool couldReachServer )
		{
			if( couldReachServer )
			{
				Action<DownloadFileTask> startWatch = null;
				Action endWatch = null;
				if( _rosterUpdateListener != null )
				{
					startWatch = _rosterUpdateListener.OnVersionVerificationStart;
					endWatch = _rosterUpdateListener.OnDownloadTaskEnd;
				}

				_tasks.Add( new DownloadVersionFileTask( _serverType, OnVersionFileDownloadComplete, startWatch, endWatch ) ); //startWatch will tell the update manager that the file is downloading
			}
			else
			{
				DispatchError( eRosterUpdateError.RosterServerOffline );
			}
		}

		void OnVersionFileDownloadComplete( FileDownloaderResult result )
		{
			switch( result.Error )
			{
			case FileDownloaderResult.ErrorCode.Success:
				{
					// Version file layout read here: bytes 0 to 3 hold a checksum over everything
					// after them, bytes 4 to 7 the server roster version and bytes 8 to 11 its
					// format version. For a 12-byte file, the hash covers bytes 4 through 11,
					// eight bytes.
					byte[] buffer = result.Data;
					int length = result.Length;
					int savedVersionFileChecksum = BitConverter.ToInt32( buffer, 0 );
					int computedVersionFileChecksum = GameFramework.Hash.Jenkins96.ComputeHash( buffer, 4, length - 4 );
					
					if( computedVersionFileChecksum == savedVersionFileChecksum ) // version file validated
					{
						int serverRosterVersion = BitConverter.ToInt32( buffer, 4 );
						int serverRosterFormatVersion = BitConverter.ToInt32( buffer, 8 );
						_serverRosterVersion = serverRosterVersion;

						// The version match is tested before the format, so equal versions report
						// NoUpdateNeeded even when the formats differ.
						if( serverRosterVersion == _localRosterVersion ) // no update needed, roster version is the same
						{
							DispatchResult( eRosterUpdateResult.NoUpdateNeeded, eRosterUpdateError.None );
						}
						else if( serverRosterFormatVersion != _localRosterFormatVersion ) // the roster format changed, incompatibility
						{
							DispatchResult( eRosterUpdateResult.IncompatibleRoster, eRosterUpdateError.None );
						}
						else
						{
							if( _requireUserPermission ) // show confirm window to manually start the update process
							{
								// This branch calls the listener without a null check, so a
								// listener must be supplied whenever user permission is required.
								_tasks.Add( new AskUpdatePermissionTask( _reason, OnUpdatePermissionResult, _rosterUpdateListener.AskPermissionRosterUpdate ) );
							}
							else // no need to ask for permission, start the downloadin process directly
							{
								Action<DownloadFileTask> startWatch = null;
								Action endWatch = null;
								if( _rosterUpdateListener != null )
								{
									startWatch = _rosterUpdateListener.OnRosterDownloadStart;
									endWatch = _rosterUpdateListener.OnDownloadTaskEnd;
								}

								_tasks.Add( new DownloadRosterFileTask( _serverType, _serverRosterVersion, OnRosterFileDownloadComplete, startWatch, endWatch ) ); // startWatch will tell the update manager that the file is downloading
							}
						}
					}
					else // version file failed checksum test
					{
						DispatchError( eRosterUpdateError.VersionFileInvalid );
					}
				}
				break;
			case FileDownloaderResult.ErrorCode.Cancelled:
				{
					DispatchResult( eRosterUpdateResult.DownloadCancelled, eRosterUpdateError.None );
				}
				break;
			case FileDownloaderResult.ErrorCode.Failure:
				{
					DispatchError( eRosterUpdateError.VersionFileDownloadFailed );
				}
				break;
			}
		}

		void OnUpdatePermissionResult( bool updateAccepted )
		{
			if( updateAccepted ) // user wants roster update, proceed to download
			{
				// Uses the listener directly, as the permission request that leads here already
				// did.
				_tasks.Add( new DownloadRosterFileTask( _serverType, _serverRosterVersion, OnRosterFileDownloadComplete, _rosterUpdateListener.OnRosterDownloadStart, _rosterUpdateListener.OnDownloadTaskEnd ) );
			}
			else // user doesn't want roster update for now, exiting
			{
				DispatchResult( eRosterUpdateResult.UserRefusedUpdate, eRosterUpdateError.None );
			}
		}

		void OnRosterFileDownloadComplete( FileDownloaderResult result )
		{
			switch( result.Error )
			{
			case FileDownloaderResult.ErrorCode.Success:
				{
					_tasks.Add( new ValidateRosterTask( result.Data, result.Length, OnRosterFileValidationComplete ) ); // the returned archive is a reference, not a copy
				}
				break;
			case FileDownloaderResult.ErrorCode.Cancelled:
				{
					DispatchResult( eRosterUpdateResult.DownloadCancelled, eRosterUpdateError.None );
				}
				break;
			case FileDownloaderResult.ErrorCode.Failure:
				{
					DispatchError( eRosterUpdateError.RosterFileDownloadFailed );
				}
				break;
			}
		}

		void OnRosterFileValidationComplete( bool valid, Archive rosterArchive )
		{
			if( valid )
			{
				// Rounds up to whole kilobytes: 1025 bytes gives (1025 + 1023) / 1024 = 2.
				_downloadedRosterSizeKB = ( rosterArchive.Length + 1023 ) / 1024;

				if( _localRosterExists )
				{
					// Queued before the write, so the old archive is removed before the new one is
					// stored on the same device ID.
					_tasks.Add( new DeleteLocalRosterTask( _localRosterDeviceID ) );
				}

				_tasks.Add( new WriteLocalRosterTask( rosterArchive, _localRosterDeviceID, OnRosterWriteComplete ) );
			}
			else
			{
				DispatchError( eRosterUpdateError.RosterFileInvalid );
			}
		}

		void OnRosterWriteComplete( GlobalStorage.WriteResult result )
		{
			// The device the write reports is kept even on failure and is passed on to the result
			// callback.
			_localRosterDeviceID = result.DeviceID;
			if( result.Suceeded ) // succeeded
			{
				_tasks.Add( new RosterBundleLoadTask( BundleUtils.GetUpdatedRosterTeamInfo(), OnUpdateRosterComplete ) );
			}
			else // didnt' succeed
			{
				// Reports -1 instead of the old local version when the write fails.
				_finalRosterVersion = -1;
				if( result.Error == GlobalStorage.BaseStorageResult.eError.DiskIsFull )
				{
					DispatchError( eRosterUpdateError.RosterWriteDiskIsFull );
				}
				else if( result.Error == GlobalStorage.BaseStorageResult.eError.NoDeviceSelected )
				{
					DispatchError( eRosterUpdateError.RosterWriteNoDeviceSelected );
				}
				else
				{
					DispatchError( eRosterUpdateError.RosterWriteOtherError );
				}
			}
		}

		void OnUpdateRosterComplete()
		{
			// The new version is committed only here, after the bundle load finishes, alongside
			// the download date stored in PlayerPrefs.
			_finalRosterVersion = _serverRosterVersion;
			PlayerPrefs.SetString( "RosterDownloadDate", RosterUtils.GetCurrentDateString() );
			ManagerSingleton<SimulationDataManager>.Instance.UpdateUpdatedTeamList();

			DispatchResult( eRosterUpdateResult.RosterUpdated, eRosterUpdateError.None );
		}

		/// <summary>
		/// Each outcome path ends here; nothing is appended to the sequence afterwards, so the
		/// update stops.
		/// </summary>
		void DispatchResult( eRosterUpdateResult resultType, eRosterUpdateError errorType = eRosterUpdateError.None )
		{
			if( _resultCallback != null )
			{
				_resultCallback( resultType, errorType, _localRosterDeviceID, _finalRosterVersion, _downloadedRosterSizeKB );
			}
		}

		void DispatchError( eRosterUpdateError errorType )
		{
			DispatchResult( eRosterUpdateResult.Error, errorType );
		}
	}
}
