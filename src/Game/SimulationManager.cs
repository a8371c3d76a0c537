using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Drives the on-field play: advances the play clock every frame unless paused and raises the
    /// update phases (pre-logic, logic, bat logic, camera, pre-render) in that order. It also holds
    /// the random numbers the play uses.
    /// </summary>
    public class SimulationManager : ManagerSingleton<SimulationManager>, IExecute
    {
        public delegate void OnBatExecute();

        /// <summary>
        /// NextGlobalFloat draws from the seeded stream that both sides of an online game share;
        /// NextFloat draws from a local stream for effects that need not match.
        /// </summary>
        public class RandomNumberGenerator
        {
            private System.Random _global;
            private System.Random _local;

            public RandomNumberGenerator(int globalSeed)
            {
                _global = new System.Random(globalSeed);
                _local = new System.Random();
            }

            public float NextGlobalFloat()
            {
                return (float)_global.NextDouble();
            }

            public float NextFloat()
            {
                return (float)_local.NextDouble();
            }
        }

        private float _currentPlayTime;
        private bool _isPausedFromGame;
        private bool _isPausedFromUser;
        private RandomNumberGenerator _randomGenerator = new RandomNumberGenerator(Environment.TickCount);

        public event OnExecute OnPreLogic;
        public event OnExecute OnLogic;
        public event OnBatExecute OnBatLogic;
        public event OnExecute OnCamera;
        public event OnExecute OnPreRender;
        public event Action<bool, bool> OnPauseChanged;

        /// <summary>
        /// Seconds of play elapsed since the last ResetTime; it stands still while paused.
        /// </summary>
        public float CurrentPlayTime
        {
            get { return _currentPlayTime; }
        }

        public RandomNumberGenerator RandomGenerator
        {
            get { return _randomGenerator; }
        }

        public bool IsPaused
        {
            get { return _isPausedFromGame || _isPausedFromUser; }
        }

        /// <summary>
        /// True while the user's pause menu holds the game.
        /// </summary>
        public bool IsPausedFromUser
        {
            get { return _isPausedFromUser; }
        }

        public void SetPause(bool pause)
        {
            bool wasPaused = IsPaused;
            _isPausedFromGame = pause;
            RaisePauseChanged(wasPaused, false);
        }

        public void SetPauseMenu(bool pause)
        {
            bool wasPaused = IsPaused;
            _isPausedFromUser = pause;
            RaisePauseChanged(wasPaused, true);
        }

        public void ResetTime()
        {
            _currentPlayTime = 0f;
        }

        /// <summary>
        /// A uniform value between min and max drawn from the shared stream.
        /// </summary>
        public float RandomBetweenLimits(float min, float max)
        {
            return min + (max - min) * _randomGenerator.NextGlobalFloat();
        }

        /// <summary>
        /// Logs every handler that is registered more than maxRegistration times on one phase, the
        /// sign of a subscriber that never unsubscribes.
        /// </summary>
        public void ValidateRegistration(int maxRegistration)
        {
            CheckRegistration("OnPreLogic", OnPreLogic, maxRegistration);
            CheckRegistration("OnLogic", OnLogic, maxRegistration);
            CheckRegistration("OnBatLogic", OnBatLogic, maxRegistration);
            CheckRegistration("OnCamera", OnCamera, maxRegistration);
            CheckRegistration("OnPreRender", OnPreRender, maxRegistration);
            CheckRegistration("OnPauseChanged", OnPauseChanged, maxRegistration);
        }

        protected override void Update()
        {
            if (IsPaused)
            {
                return;
            }

            float deltaTime = Time.deltaTime;
            _currentPlayTime += deltaTime;

            if (OnPreLogic != null)
            {
                OnPreLogic(deltaTime);
            }
            if (OnLogic != null)
            {
                OnLogic(deltaTime);
            }
            if (OnBatLogic != null)
            {
                OnBatLogic();
            }
        }

        protected virtual void LateUpdate()
        {
            if (IsPaused)
            {
                return;
            }

            float deltaTime = Time.deltaTime;
            if (OnCamera != null)
            {
                OnCamera(deltaTime);
            }
            if (OnPreRender != null)
            {
                OnPreRender(deltaTime);
            }
        }

        private void RaisePauseChanged(bool wasPaused, bool fromPauseMenu)
        {
            if (wasPaused != IsPaused && OnPauseChanged != null)
            {
                OnPauseChanged(IsPaused, fromPauseMenu);
            }
        }

        private static void CheckRegistration(string phase, Delegate handlers, int maxRegistration)
        {
            if (handlers == null)
            {
                return;
            }

            Dictionary<string, int> counts = new Dictionary<string, int>();
            foreach (Delegate handler in handlers.GetInvocationList())
            {
                string key = (handler.Target != null ? handler.Target.GetHashCode().ToString() : "static") + "." + handler.Method.Name;
                int count;
                counts.TryGetValue(key, out count);
                counts[key] = count + 1;
                if (count + 1 == maxRegistration + 1)
                {
                    Debug.LogWarning(phase + ": " + handler.Method.Name + " is registered more than " + maxRegistration + " times");
                }
            }
        }
    }
}
