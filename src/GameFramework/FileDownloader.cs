using System.Collections.Generic;

namespace GameFramework
{
    /// <summary>
    /// Runs queued downloads one at a time, in the order Download was called. Requests advance
    /// only when Execute is called.
    /// </summary>
    public class FileDownloader : System.IDisposable
    {
        private Queue<FileDownloaderRequest> _pendingRequest = null;
        private BaseFileDownloaderTask _activeTask = null;

        public FileDownloader()
        {
            _pendingRequest = new Queue<FileDownloaderRequest>();
            _activeTask = null;
        }

        /// <summary>
        /// Only the active task is disposed. Requests still queued never get their callbacks.
        /// </summary>
        public void Dispose()
        {
            if (_activeTask != null)
            {
                _activeTask.Dispose();
            }
        }

        public void Download(string url, byte[] buffer, System.Action<FileDownloaderResult> onFileDownloaded)
        {
            _pendingRequest.Enqueue(new FileDownloaderRequest(url, buffer, onFileDownloaded));
        }

        /// <summary>
        /// Cancels the running download; its callback gets a Cancelled result on the next Execute.
        /// </summary>
        public void CancelCurrentTask()
        {
            if (_activeTask != null)
            {
                _activeTask.Cancel();
            }
        }

        /// <summary>
        /// Call once per frame. A task that ends has its callback run, then the next request is
        /// dequeued and started in the same call.
        /// </summary>
        public void Execute(float deltaTime)
        {
            if (_activeTask == null && _pendingRequest.Count > 0)
            {
                _activeTask = new FileDownloaderTask(_pendingRequest.Dequeue());
            }

            if (_activeTask != null)
            {
                BaseFileDownloaderTask task = _activeTask;
                var taskStatus = task.Execute(deltaTime);
                if (taskStatus != Task.Status.Running)
                {
                    _activeTask = null;
                    task.Request.OnFileDownloaded(task.Result);
                }
            }
        }
    }
}
