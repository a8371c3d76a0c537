namespace GFAsyncLib
{
    /// <summary>
    /// Finishes once the given number of seconds has passed.
    /// </summary>
    public class AsyncDelayedTask : GFAsyncTask
    {
        private float _timeLeft;

        public AsyncDelayedTask(float aDelay, GFAsyncTaskMgr aAsyncTaskMgr) : base(aAsyncTaskMgr, Status.eActive)
        {
            _timeLeft = aDelay;
        }

        protected internal override void Update(float aDeltaTime)
        {
            _timeLeft -= aDeltaTime;
            if (_timeLeft <= 0f)
            {
                SetDone();
            }
        }
    }
}
