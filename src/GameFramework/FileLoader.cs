/*
 * Runs file load requests one at a time, in the order they arrive. Load only queues a request.
 * Each Execute call advances the active FileLoaderTask and hands its result to the request's
 * callback once it stops running. It then starts the next queued request, which is first executed
 * on the following call.
 */
using System.Collections.Generic;

namespace GameFramework
{
    public class FileLoader : System.IDisposable
    {
        private Queue<FileLoaderRequest> _pendingRequest = null;
        private BaseFileLoaderTask _activeTask = null;

        public FileLoader()
        {
            _pendingRequest = new Queue<FileLoaderRequest>();
            _activeTask = null;
        }

        public void Dispose()
        {
            // Only the active task is disposed; requests still in the queue are kept and their
            // callbacks are never invoked.
            if (_activeTask != null)
            {
                _activeTask.Dispose();
            }
        }
        
        public void Load(string file, System.Action<FileLoaderResult> onFileLoaded)
        {
            _pendingRequest.Enqueue(new FileLoaderRequest(file, onFileLoaded));
        }

        public void Execute(float deltaTime)
        {
            if (_activeTask != null)
            {
                var taskStatus = _activeTask.Execute(deltaTime);
                if (taskStatus != Task.Status.Running)
                {
                    _activeTask.Request.OnFileLoaded(_activeTask.Result);
                    _activeTask = null;
                }
            }

            if (_activeTask == null && _pendingRequest.Count > 0)
            {
                _activeTask = new FileLoaderTask(_pendingRequest.Dequeue());
            }
        }
    }
}
