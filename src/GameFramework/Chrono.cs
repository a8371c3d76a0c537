namespace GameFramework
{
    /// <summary>
    /// A stopwatch advanced by Update with the elapsed seconds; it counts only while started.
    /// </summary>
    public class Chrono
    {
        private float _time;
        private bool _running;

        public void Reset()
        {
            _time = 0.0f;
            _running = false;
        }

        public void Start()
        {
            _running = true;
        }

        public void Update(float deltaTime)
        {
            if (_running)
            {
                _time += deltaTime;
            }
        }

        public float GetTime()
        {
            return _time;
        }
    }
}
