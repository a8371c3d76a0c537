/*
 * Asks global storage, through a finder, whether the roster archive file exists, and passes that
 * answer and the device ID it found to the callback. DoStart must run first because it creates the
 * finder that DoExecute ticks each frame, and the task reports Running until the search callback
 * sets Succeeded.
 */
using UnityEngine;
using System;
using GameFramework;

namespace Game
{
    public class CheckLocalRosterTask : Task
    {
        GlobalStorage.Finder _finder;
        Action< bool, int > _resultCallback;
        Task.Status _status;

        public CheckLocalRosterTask( Action< bool, int > resultCallback )
        {
            _resultCallback = resultCallback;
        }

        protected override void DoStart()
        {
            _status = Task.Status.Running;

            _finder = new GlobalStorage.Finder();
            _finder.Find( RosterUpdateTask.kRosterFileName, OnSearchComplete );
        }

        protected override Task.Status DoExecute( float deltaTime )
        {
            base.DoExecute( deltaTime );

            _finder.Execute( deltaTime );

            return _status;
        }

        private void OnSearchComplete( GlobalStorage.FindResult result )
        {
            if( _resultCallback != null )
            {
                _resultCallback( result.FileExists, result.DeviceID );
            }

            // Once the status is set here, the next DoExecute returns Succeeded and the owning
            // sequence can move on.
            _status = Task.Status.Succeeded;
            _finder.Dispose();
        }
    }
}
