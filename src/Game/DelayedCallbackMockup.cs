/*
 * Fires a callback once after a delay: each OnLogic tick subtracts deltaTime, and at zero or below
 * it unsubscribes, calls OnDoneCB and clears it. Dispose unsubscribes early so the callback never
 * fires.
 */
namespace Game
{
    public class DelayedCallbackMockup : System.IDisposable
    {
        public delegate void OnDone();

        public OnDone OnDoneCB;
        float _delay;
        IExecute _executer;

        public DelayedCallbackMockup(float delay, OnDone callback) 
        {
            _executer = ManagerSingleton<SimulationManager>.Instance;
            _executer.OnLogic += OnExecute;
            _delay = delay;
            OnDoneCB += callback;
        }

        public void OnExecute(float deltaTime)
        {
            _delay -= deltaTime;
            if(_delay <= 0.0f)
            {
                _executer.OnLogic -= OnExecute;
                OnDoneCB();
                OnDoneCB = null;
            }
        }

        public void Dispose()
        {
            _executer.OnLogic -= OnExecute;
            _executer = null;
        }
    }
}
