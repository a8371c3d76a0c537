/*
 * Receives roster update callbacks: a permission request answered through a bool callback, the
 * start of a download or version check, and the end of the task.
 */
using System;

namespace Game
{
    public interface IRosterUpdateListener
    {          
        void AskPermissionRosterUpdate( eRosterUpdateReason reason, Action<bool> userResponseCallback); 

        void OnRosterDownloadStart( DownloadFileTask downloadTask );            

        void OnVersionVerificationStart( DownloadFileTask downloadTask );

        void OnDownloadTaskEnd();  
    }
}
