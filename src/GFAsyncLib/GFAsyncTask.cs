namespace GFAsyncLib
{
    /// <summary>
    /// A piece of work that completes over frames. It starts in the given status and ends in eDone
    /// or eFailed; the context system waits on these to finish entering, leaving and focusing.
    /// </summary>
    public class GFAsyncTask
    {
        public enum Status
        {
            eReady,
            eActive,
            eDone,
            eFailed
        }

        protected GFAsyncTaskMgr _asyncTaskMgr;
        private Status _status;

        public GFAsyncTask(GFAsyncTaskMgr aAsyncTaskMgr, Status aStatus)
        {
            _asyncTaskMgr = aAsyncTaskMgr;
            _status = aStatus;
            if (aAsyncTaskMgr != null && !IsDone)
            {
                aAsyncTaskMgr.Add(this);
            }
        }

        public Status TaskStatus
        {
            get { return _status; }
        }

        /// <summary>
        /// True once the task has finished, whether it succeeded or failed.
        /// </summary>
        public bool IsDone
        {
            get { return _status == Status.eDone || _status == Status.eFailed; }
        }

        protected void SetDone()
        {
            _status = Status.eDone;
        }

        protected void SetFailed()
        {
            _status = Status.eFailed;
        }

        /// <summary>
        /// Called by the task manager once a frame while the task is not done.
        /// </summary>
        protected internal virtual void Update(float aDeltaTime)
        {
        }
    }
}
