namespace GameFramework
{
    /// <summary>
    /// Fetches the file with WWW started on the main thread. DoExecute, on the main thread, polls
    /// the WWW and publishes the result once it is done.
    /// </summary>
    public class FileLoaderTask : BaseFileLoaderTask
    {
        private UnityEngine.WWW _unpackerWWW = null;

        public FileLoaderTask(FileLoaderRequest request)
            : base(request)
        {
            // A null result means the load is still running. DoExecute reports Running until
            // it is assigned.
            _result = null;
        }

        protected override void DoStart()
        {
            base.DoStart();

            _unpackerWWW = new UnityEngine.WWW(Request.File);
        }


        protected override Status DoExecute(float deltaTime)
        {
            base.DoExecute(deltaTime);

            Status taskStatus = Status.Running;

            if (_result == null && _unpackerWWW != null && _unpackerWWW.isDone)
            {
                DoWorkAsync(this, null);
            }

            // _result is assigned as the last step, so a non-null value means the load is
            // finished.
            if (_result != null)
            {
                taskStatus = (_result.Error == FileLoaderResult.ErrorCode.Success) ? Status.Succeeded : Status.Failed;
            }

            return taskStatus;
        }


        /// <summary>
        /// Runs on the main thread once the WWW is done, then publishes the
        /// outcome in a single assignment.
        /// </summary>
        void DoWorkAsync(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            byte[] data = null;
            FileLoaderResult.ErrorCode errorCode = FileLoaderResult.ErrorCode.Failure;
            
            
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
