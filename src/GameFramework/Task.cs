namespace GameFramework
{
    /// <summary>
    /// A unit of work advanced by its owner: each Execute call runs DoStart once on the first call,
    /// then DoExecute. Once it reports Succeeded or Failed the task has ended, and further Execute
    /// calls return that status without running it again.
    /// </summary>
    public class Task
    {
        public enum Status
        {
            None,
            Running,
            Succeeded,
            Failed,
        }

        private bool _started;
        private Status _endStatus = Status.None;

        public Status Execute(float deltaTime)
        {
            if (_endStatus != Status.None)
            {
                return _endStatus;
            }

            Start();

            Status status = DoExecute(deltaTime);
            if (status == Status.Succeeded || status == Status.Failed)
            {
                _endStatus = status;
            }
            return status;
        }

        /// <summary>
        /// Runs DoStart if it has not run yet; Execute calls it on its first call.
        /// </summary>
        internal void Start()
        {
            if (_started == false)
            {
                _started = true;
                DoStart();
            }
        }

        protected virtual void DoStart()
        {
        }

        protected virtual Status DoExecute(float deltaTime)
        {
            return Status.Succeeded;
        }
    }
}
