namespace GameFramework
{
    /// <summary>
    /// Calls its delegate on every Execute until its duration in seconds has passed, then
    /// succeeds.
    /// </summary>
    public class TimedDelegateTask : Task
    {
        private float _duration;
        private System.Action _action;
        private float _elapsed;

        public TimedDelegateTask(float duration, System.Action action)
        {
            _duration = duration;
            _action = action;
        }

        protected override Status DoExecute(float deltaTime)
        {
            base.DoExecute(deltaTime);

            if (_action != null)
            {
                _action();
            }

            _elapsed += deltaTime;
            return (_elapsed >= _duration) ? Status.Succeeded : Status.Running;
        }
    }
}
