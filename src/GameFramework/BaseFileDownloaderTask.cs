namespace GameFramework
{
    /// <summary>
    /// Base for download tasks. Result stays null until a subclass assigns _result.
    /// </summary>
    public abstract class BaseFileDownloaderTask : Task, System.IDisposable
    {
        public BaseFileDownloaderTask(FileDownloaderRequest request)
        {
            Request = request;
        }

        public FileDownloaderRequest Request { get; private set; }

        protected FileDownloaderResult _result;
        public FileDownloaderResult Result
        {
            get
            {
                return _result;
            }
        }

        /// <summary>
        /// Stops the download; the next Execute then reports the outcome.
        /// </summary>
        public virtual void Cancel()
        {
        }

        public virtual void Dispose()
        {
            Cancel();
        }
    }
}
