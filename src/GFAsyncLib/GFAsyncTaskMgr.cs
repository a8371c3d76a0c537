using System.Collections.Generic;

namespace GFAsyncLib
{
    /// <summary>
    /// Steps every unfinished task once a frame and holds the shared done and failed instances.
    /// </summary>
    public class GFAsyncTaskMgr
    {
        private readonly List<GFAsyncTask> _tasks = new List<GFAsyncTask>();

        public GFAsyncTaskMgr()
        {
            DoneInstance = new GFAsyncTask(this, GFAsyncTask.Status.eDone);
            FailedInstance = new GFAsyncTask(this, GFAsyncTask.Status.eFailed);
        }

        /// <summary>
        /// A task that is already done, for actions that finish at once.
        /// </summary>
        public GFAsyncTask DoneInstance { get; private set; }

        /// <summary>
        /// A task that has already failed.
        /// </summary>
        public GFAsyncTask FailedInstance { get; private set; }

        internal void Add(GFAsyncTask aTask)
        {
            _tasks.Add(aTask);
        }

        public void Update(float aDeltaTime)
        {
            // Tasks added while stepping are stepped from the next frame on.
            GFAsyncTask[] tasks = _tasks.ToArray();
            foreach (GFAsyncTask task in tasks)
            {
                if (!task.IsDone)
                {
                    task.Update(aDeltaTime);
                }
            }
            _tasks.RemoveAll(task => task.IsDone);
        }
    }
}
