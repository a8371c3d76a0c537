/*
 * Queues write requests and performs them one at a time, in arrival order, through FileWriterTask.
 * Each Execute call steps the active task and hands its Result to the request's callback when it
 * stops running. It then starts the next queued request. Dispose disposes only the active task.
 */
using System.Collections.Generic;

namespace GameFramework
{
	public class BaseFileWriterTask : Task, System.IDisposable
	{
		/// <summary>
		/// These are compared with the low 16 bits of the HRESULT of an exception caught while
		/// writing; either match yields DiskIsFullError.
		/// </summary>
		public const int kDiskFullErrorCode = 112;
		public const int kNotEnoughSpaceOnDiskErrorCode = 39;

		public BaseFileWriterTask(FileWriterRequest request)
		{
		    Request = request;
		    // The result is NoResult until the task sets it.
		    _result = FileWriterResult.NoResult;
		}

	    public FileWriterRequest Request { get; private set; }

		protected FileWriterResult _result;
		public FileWriterResult Result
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

	public class FileWriter : System.IDisposable
	{
		private Queue<FileWriterRequest> _pendingRequest = null;
		private BaseFileWriterTask _activeTask = null;

		public FileWriter()
		{
			_pendingRequest = new Queue<FileWriterRequest>();
			_activeTask = null;
		}

		public void Dispose()
		{
			if (_activeTask != null)
			{
				_activeTask.Dispose();
			}
		}

		public void Write(string file, byte[] buffer, int offset, int length, System.Action<FileWriterResult> onFileWritten)
		{
			_pendingRequest.Enqueue(new FileWriterRequest(file, buffer, offset, length, onFileWritten));
		}

		public void Execute(float deltaTime)
		{
			if (_activeTask != null)
			{
				var taskStatus = _activeTask.Execute(deltaTime);
				if (taskStatus != Task.Status.Running)
				{
                    _activeTask.Request.OnFileWritten(_activeTask.Result);
					_activeTask = null;
				}
			}

			if (_activeTask == null && _pendingRequest.Count > 0)
			{
				_activeTask = new FileWriterTask(_pendingRequest.Dequeue());
			}
		}
	}
}
