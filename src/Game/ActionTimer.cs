using System;

namespace Game
{
    /// <summary>
    /// Runs an action once a delay has passed after Start; ticked with Execute.
    /// </summary>
    public class ActionTimer
    {
        private readonly float _delay;
        private readonly Action _action;
        private float _elapsed;
        private bool _isRunning;

        public ActionTimer(float delay, Action action)
        {
            _delay = delay;
            _action = action;
        }

        /// <summary>
        /// True once the delay has passed and the action has run.
        /// </summary>
        public bool IsFinished { get; private set; }

        public void Start()
        {
            _elapsed = 0.0f;
            _isRunning = true;
            IsFinished = false;
        }

        /// <summary>
        /// A timer that was not started does nothing.
        /// </summary>
        public void Execute(float deltaTime)
        {
            if (!_isRunning)
            {
                return;
            }

            _elapsed += deltaTime;
            if (_elapsed >= _delay)
            {
                _isRunning = false;
                IsFinished = true;

                if (_action != null)
                {
                    _action();
                }
            }
        }
    }
}
