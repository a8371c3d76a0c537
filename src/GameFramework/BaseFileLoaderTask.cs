namespace GameFramework
{
    /// <summary>
    /// Base for load tasks. Result stays null until a subclass assigns _result.
    /// </summary>
    public abstract class BaseFileLoaderTask : Task, System.IDisposable
    {
        public BaseFileLoaderTask(FileLoaderRequest request)
        {
            Request = request;
        }

        public FileLoaderRequest Request { get; private set; }

        protected FileLoaderResult _result;
        public FileLoaderResult Result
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
}
