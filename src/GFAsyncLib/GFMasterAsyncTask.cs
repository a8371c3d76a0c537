namespace GFAsyncLib
{
    /// <summary>
    /// A task finished by its owner through TerminateTask.
    /// </summary>
    public class GFMasterAsyncTask : GFAsyncTask
    {
        public GFMasterAsyncTask(GFAsyncTaskMgr aAsyncTaskMgr) : base(aAsyncTaskMgr, Status.eActive)
        {
        }

        public void TerminateTask(bool aSucceeded = true)
        {
            if (aSucceeded)
            {
                SetDone();
            }
            else
            {
                SetFailed();
            }
        }
    }
}
