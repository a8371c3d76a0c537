using GFAsyncLib;

namespace GameFramework
{
    /// <summary>
    /// Wraps a Task as an async task. The owner steps it with Execute; it stays eReady while the
    /// task runs and becomes eDone or eFailed with the task's end.
    /// </summary>
    public class TaskToAsyncTaskAdapter : GFAsyncTask
    {
        private readonly Task _task;

        public TaskToAsyncTaskAdapter(GFAsyncTaskMgr aAsyncTaskMgr, Task aTask) : base(aAsyncTaskMgr, Status.eReady)
        {
            _task = aTask;
        }

        public void Execute(float aDeltaTime)
        {
            if (IsDone)
            {
                return;
            }

            Task.Status status = _task.Execute(aDeltaTime);
            if (status == Task.Status.Succeeded)
            {
                SetDone();
            }
            else if (status == Task.Status.Failed)
            {
                SetFailed();
            }
        }
    }
}
