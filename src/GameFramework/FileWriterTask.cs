/*
 * Writes a request's bytes to a new file on a BackgroundWorker thread while the main thread polls
 * _status. DoStart launches the worker. DoWorkAsync writes the file, maps any exception to a
 * FileWriterResult, and changes _status as its last step.
 */
using System.IO;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System;

namespace GameFramework
{
	public class FileWriterTask : BaseFileWriterTask
	{
		// Async done in the file writer to avoid sync issues on some devices
        private Task.Status _status;
		private BackgroundWorker _backgroundWorker = null;

		public FileWriterTask(FileWriterRequest request)
			: base(request)
		{
		}

		protected override void DoStart()
		{
			base.DoStart();

            _status = Task.Status.Running;

			_backgroundWorker = new BackgroundWorker();
			_backgroundWorker.DoWork += DoWorkAsync;
			_backgroundWorker.RunWorkerAsync();
        }

		protected override Status DoExecute(float deltaTime)
		{
			base.DoExecute(deltaTime);

			return _status;
		}

		void DoWorkAsync(object sender, DoWorkEventArgs e)
		{
		    _result = FileWriterResult.OtherError;
            string file = Request.File;

			try
			{
				// An existing file is never overwritten; in that case the result stays OtherError.
				if (System.IO.FileExt.Exists(file) == false)
				{
					using (FileStream fileStream = System.IO.File.OpenWrite(file))
					{
						fileStream.Write(Request.Buffer, Request.Offset, Request.Length);
						_result = FileWriterResult.Success;
					}
				}
				else
				{

				}
			}
			catch (System.Exception exception)
			{
				int code = Marshal.GetHRForException(exception);
				// Keeps the low 16 bits of the HRESULT, which is where the disk-full constants are
				// matched.
				uint codeMask = (uint)(code & 0xffff);
				if ((codeMask == BaseFileWriterTask.kDiskFullErrorCode) || (codeMask == BaseFileWriterTask.kNotEnoughSpaceOnDiskErrorCode))
				{
					_result = FileWriterResult.DiskIsFullError;
				}
				else
				{
					_result = FileWriterResult.OtherError;
				}
			}

            // Set after _result on every path, so Succeeded only signals completion; the actual
            // outcome is in Result.
            _status = Task.Status.Succeeded;
		}
	}
}
