/*
 * Queues file read requests and runs them one at a time, in arrival order, through FileReaderTask.
 * BaseFileReaderTask holds the request and the result that a subclass fills in. Execute steps the
 * active task and passes its Result to the request's callback when it stops running. It then
 * starts the next request.
 */
using System.Collections.Generic;

namespace GameFramework
{
	public abstract class BaseFileReaderTask : Task, System.IDisposable
	{
		public BaseFileReaderTask(FileReaderRequest request)
		{
		    Request = request;
		}

	    public FileReaderRequest Request { get; private set; }
		protected FileReaderResult _result;
		public FileReaderResult Result
		{
			get
			{
				return _result;
			}
		}

		public virtual void Dispose()
		{
		}
	}

	public class FileReader : System.IDisposable
	{
        /// <summary>
        /// Length sentinel meaning read from Offset to the end of the file, less the four-byte hash
        /// prefix when validating.
        /// </summary>
        public const int kReadCompleteFileLenght = -1;

	    private Queue<FileReaderRequest> _pendingRequest = null;
		private BaseFileReaderTask _activeTask = null;

		public FileReader()
		{
			_pendingRequest = new Queue<FileReaderRequest>();
			_activeTask = null;
		}

		public void Dispose()
		{
			if (_activeTask != null)
			{
				_activeTask.Dispose();
			}
		}

		public void Read(string file, bool validate, System.Action<FileReaderResult> onFileLoaded, int offset = 0, int length = kReadCompleteFileLenght)
		{
            _pendingRequest.Enqueue(new FileReaderRequest(file, offset, length, validate, onFileLoaded));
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
				_activeTask = new FileReaderTask(_pendingRequest.Dequeue());
			}
		}
	}
}
