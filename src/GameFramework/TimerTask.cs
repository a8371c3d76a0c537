using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// Runs until its duration in seconds has passed. By default the time is the sum of the
    /// deltaTime values passed to Execute; with realTime it is the real time since the first
    /// Execute, unaffected by the time scale.
    /// </summary>
    public class TimerTask : Task
    {
        private float _duration;
        private bool _realTime;
        private float _elapsed;
        private float _startRealTime;

        public TimerTask(float duration, bool realTime = false)
        {
            _duration = duration;
            _realTime = realTime;
        }

        protected override void DoStart()
        {
            base.DoStart();

            _elapsed = 0.0f;
            _startRealTime = Time.realtimeSinceStartup;
        }

        protected override Status DoExecute(float deltaTime)
        {
            base.DoExecute(deltaTime);

            if (_realTime)
            {
                _elapsed = Time.realtimeSinceStartup - _startRealTime;
            }
            else
            {
                _elapsed += deltaTime;
            }

            return (_elapsed >= _duration) ? Status.Succeeded : Status.Running;
        }
    }
}
