/*
 * Runs a roster update as a chain of child tasks, each added to the sequence by the previous
 * task's callback: check for a local roster file, load it, validate it, then add an
 * UpdateLocalRosterTask with the reason for the update. A missing file, a failed read, a failed
 * validation or a wrong format version skips the remaining local steps and goes straight to the
 * update with the matching reason. Only a valid archive in the current format is kept, so that its
 * version can be sent with the update. The update's outcome goes out through the static OnResult
 * event.
 */
using UnityEngine;
using GameFramework;
using System;
using System.Collections.Generic;

namespace Game
{
    public class RosterUpdateTask : TaskSequence
    {
        public const string kRosterName = "UpdatedRoster";
        public const string kRosterExtension = "archive";
        public const string kRosterFileName = kRosterName + "." + kRosterExtension;
        public const string kVersionFileName = "Version.rtcheck";
        /// <summary>
        /// -1 marks that no valid local archive was kept, and OnRosterUpdateComplete treats a
        /// roster version equal to it as an invalid roster.
        /// </summary>
        public const int kInvalidLocalRosterVersion = -1;
        public static readonly string kRosterUpdateDirectory = Application.persistentDataPath + '/';
        
        bool _requireUserPermission;
        
        bool _localRosterExists;
        Archive _localRosterArchive;
        int _localRosterDeviceID;

        IRosterUpdateListener _rosterUpdateListener;

        public RosterUpdateTask( IRosterUpdateListener downloadWatcher, bool requireUserPermission ) : this( requireUserPermission )
        {
            _rosterUpdateListener = downloadWatcher;
        }

        /// <summary>
        /// The sequence starts with only the local check in it, and every later step is added by a
        /// callback.
        /// </summary>
        private RosterUpdateTask( bool requireUserPermision ) : base( new List< Task >(), /* deferChildStart = */true )
        {
            _requireUserPermission = requireUserPermision;
            // -1 means no local roster was found, and UpdateLocalRoster then sends 0 as the online
            // version.
            _localRosterDeviceID = -1;

            _tasks.Add( new CheckLocalRosterTask( OnLocalRosterCheckComplete ) );
        }

        public delegate void OnRosterResultHandler( eRosterUpdateResult result, eRosterUpdateError error, bool isRosterValid, int deviceId, int rosterVersion, int downloadedRosterSizeKB );
        public static event OnRosterResultHandler OnResult = delegate {};

        static eRosterServerType GetRosterServerType()
        {
            // ALL Dev version could use any roster server
            return Singleton< GameContentAcessibilityManager >.Instance.GetRosterServerType();
        }

        private void OnLocalRosterCheckComplete( bool localRosterExists, int deviceID )
        {
            _localRosterExists = localRosterExists;

            if( localRosterExists )
            {
                _localRosterDeviceID = deviceID;
                _tasks.Add( new LoadLocalRosterTask( _localRosterDeviceID, OnLocalRosterLoaded ) );
            }
            else
            {
                UpdateLocalRoster( eRosterUpdateReason.NoLocalRoster );
            }
        }

        private void OnLocalRosterLoaded( GlobalStorage.ReadResult result )
        {
            if( result.Suceeded )
            {
                _tasks.Add( new ValidateRosterTask( result.Buffer, result.Length, OnLocalRosterValidationComplete ) );
            }
            else
            {
                UpdateLocalRoster( eRosterUpdateReason.CorruptedLocalRoster );
            }
        }

        private void OnLocalRosterValidationComplete( bool valid, Archive roster )
        {
            // An archive that passes validation is still replaced when its format version differs
            // from the one in the global settings. For example, an archive in format 3 checked
            // against expected format 4 goes to the update as InvalidLocalRosterFormat.
            int expectedFormatVersion = ManagerSingleton< GlobalData >.Instance.RosterUpdateSettings.RosterFormatVersion;

            if( valid )
            {
                if( roster.FormatVersion == expectedFormatVersion )
                {
                    // Only this branch keeps the archive, so only this path sends a real local
                    // version to the update.
                    _localRosterArchive = roster;
                    UpdateLocalRoster( eRosterUpdateReason.CheckForNewRoster );
                }
                else
                {
                    UpdateLocalRoster( eRosterUpdateReason.InvalidLocalRosterFormat );
                }
            }
            else
            {
                UpdateLocalRoster( eRosterUpdateReason.CorruptedLocalRoster );
            }
        }

        private void UpdateLocalRoster( eRosterUpdateReason reason )
        {
            int formatVersion = ManagerSingleton< GlobalData >.Instance.RosterUpdateSettings.RosterFormatVersion;
            // Without a kept archive the local version is -1. The online version is the local
            // device ID, or 0 when no file was found: device ID 7 gives 7, and the default -1
            // gives 0.
            int localRosterVersion = _localRosterArchive == null ? kInvalidLocalRosterVersion : _localRosterArchive.Version;
            int onlineRosterVersion = _localRosterDeviceID == -1 ? 0 : _localRosterDeviceID;
            _tasks.Add( new UpdateLocalRosterTask( reason,
                    GetRosterServerType(),
                    _localRosterExists,
                    localRosterVersion,
                    formatVersion,
                    _requireUserPermission,
                    onlineRosterVersion,
                    OnRosterUpdateComplete,
                    _rosterUpdateListener ) );
        }

        private void OnRosterUpdateComplete( eRosterUpdateResult result, eRosterUpdateError error, int deviceID, int rosterVersion, int downloaderRosterSizeKB )
        {
            // Validity depends only on the version, so any value other than -1 counts as a valid
            // roster.
            bool rosterIsValid = (rosterVersion != kInvalidLocalRosterVersion);
            OnResult( result, error, rosterIsValid, deviceID, rosterVersion, downloaderRosterSizeKB );
        }
    }
}
