/*
 * Downloads a URL with Unity's WWW and turns the finished request into a FileDownloaderResult.
 * DoStart opens the request, and DoExecute polls it each tick and sets the result once it is done.
 * Cancel aborts an unfinished request, so the next DoExecute reports Cancelled.
 */
namespace GameFramework
{
    public class FileDownloaderTask : BaseFileDownloaderTask
    {
        private UnityEngine.WWW _downloader = null;

        public FileDownloaderTask(FileDownloaderRequest request)
            : base(request)
        {
        }

        protected override void DoStart()
        {
            base.DoStart();

            _downloader = new UnityEngine.WWW(Request.Url);
        }

        protected override Status DoExecute(float deltaTime)
        {
            base.DoExecute(deltaTime);

            Status taskStatus = Status.Running;

            // With no live request, the task reports Cancelled with no data and fails.
            if (_downloader == null)
            {
                _result = new FileDownloaderResult(Request.Url, null, 0, FileDownloaderResult.ErrorCode.Cancelled);
                taskStatus = Status.Failed;
            }
            else if (_downloader.isDone)
            {
                // Success needs both an empty error and at least one byte, so a clean but empty
                // response counts as Failure.
                FileDownloaderResult.ErrorCode errorCode = (string.IsNullOrEmpty(_downloader.error) == true && _downloader.bytes.Length > 0) ? FileDownloaderResult.ErrorCode.Success : FileDownloaderResult.ErrorCode.Failure;
                byte[] data = (errorCode == FileDownloaderResult.ErrorCode.Success) ? _downloader.bytes : null;

                _result = new FileDownloaderResult(Request.Url, data, (data == null) ? 0 : data.Length, errorCode);
                taskStatus = (errorCode == FileDownloaderResult.ErrorCode.Success) ? Status.Succeeded : Status.Failed;
                _downloader = null;
            }

            return taskStatus;
        }

        public override void Cancel()
        {
            // A request that has already finished is left alone, so calling Cancel after
            // completion does not change the result.
            if (_downloader != null && _downloader.isDone == false)
            {
                _downloader.Dispose();
                _downloader = null;
            }
        }
    }
}
