namespace GameFramework
{
    /// <summary>
    /// Fetches the file with WWW on a BackgroundWorker thread. DoExecute, on the main thread, only
    /// polls for the result.
    /// </summary>
    public class FileLoaderTask : BaseFileLoaderTask
    {
        private System.ComponentModel.BackgroundWorker _backgroundWorker = null;

        public FileLoaderTask(FileLoaderRequest request)
            : base(request)
        {
            // A null result means the load is still running. DoExecute reports Running until the
            // worker assigns it.
            _result = null;
        }

        protected override void DoStart()
        {
            base.DoStart();

            _backgroundWorker = new System.ComponentModel.BackgroundWorker();
            _backgroundWorker.DoWork += DoWorkAsync;
            _backgroundWorker.RunWorkerAsync();
        }


        protected override Status DoExecute(float deltaTime)
        {
            base.DoExecute(deltaTime);

            Status taskStatus = Status.Running;

            // The worker assigns _result as its last step, so a non-null value means the load is
            // finished.
            if (_result != null)
            {
                taskStatus = (_result.Error == FileLoaderResult.ErrorCode.Success) ? Status.Succeeded : Status.Failed;
            }

            return taskStatus;
        }


        /// <summary>
        /// Runs on the worker thread. Waits in a loop until the WWW is done, then publishes the
        /// outcome in a single assignment.
        /// </summary>
        void DoWorkAsync(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            byte[] data = null;
            FileLoaderResult.ErrorCode errorCode = FileLoaderResult.ErrorCode.Failure;

            UnityEngine.WWW _unpackerWWW = new UnityEngine.WWW(Request.File);

            while (_unpackerWWW.isDone == false);
            
            
            // On error, data stays null and the result stays Failure.
            if(string.IsNullOrEmpty(_unpackerWWW.error) == false)
            {
                UnityEngine.Debug.Log("Error unpacking :" + Request.File);
            }
            else
            {
                errorCode = FileLoaderResult.ErrorCode.Success;
                data = _unpackerWWW.bytes;
            }
            
            
            _result = new FileLoaderResult(Request.File, data, errorCode);
        }
    }
}
