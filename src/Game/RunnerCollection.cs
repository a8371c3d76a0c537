using System;
using System.Collections;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Every runner object of the game, with views by active state. Active runners are kept in
    /// running order: the lead runner first, the batter-runner last.
    /// </summary>
    public class RunnerCollection : IDisposable, IEnumerable<Runner>
    {
        /// <summary>
        /// A read-only view of some of the runners, built when asked for.
        /// </summary>
        public class RunnerList : IEnumerable<Runner>
        {
            private readonly List<Runner> _runners;

            public RunnerList(List<Runner> runners)
            {
                _runners = runners;
            }

            public int Count
            {
                get { return _runners.Count; }
            }

            public Runner this[int index]
            {
                get { return _runners[index]; }
            }

            /// <summary>
            /// The first runner, or null when there is none.
            /// </summary>
            public Runner First()
            {
                return _runners.Count > 0 ? _runners[0] : null;
            }

            /// <summary>
            /// The last runner, or null when there is none.
            /// </summary>
            public Runner Last()
            {
                return _runners.Count > 0 ? _runners[_runners.Count - 1] : null;
            }

            /// <summary>
            /// A copy of the runners, safe to walk while runners change state.
            /// </summary>
            public List<Runner> List()
            {
                return new List<Runner>(_runners);
            }

            public IEnumerator<Runner> GetEnumerator()
            {
                return _runners.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        private IExecute _executor;
        private readonly List<Runner> _runners = new List<Runner>();

        public RunnerCollection(IExecute executor)
        {
            _executor = executor;
        }

        public List<Runner> Runners
        {
            get { return _runners; }
        }

        public RunnerList ActiveRunners
        {
            get
            {
                List<Runner> active = _runners.FindAll(r => r.ActiveState == Runner.eActiveState.Active);
                SortInRunningOrder(active);
                return new RunnerList(active);
            }
        }

        public RunnerList ActiveRunnersReverse
        {
            get
            {
                List<Runner> active = ActiveRunners.List();
                active.Reverse();
                return new RunnerList(active);
            }
        }

        public RunnerList ActiveRunnersWithoutBatter
        {
            get
            {
                List<Runner> active = ActiveRunners.List();
                active.RemoveAll(r => r.IsBatter);
                return new RunnerList(active);
            }
        }

        public RunnerList InactiveRunners
        {
            get { return WithState(Runner.eActiveState.Inactive); }
        }

        public RunnerList BattedInRunners
        {
            get { return WithState(Runner.eActiveState.BattedIn); }
        }

        public RunnerList RetiredRunners
        {
            get { return WithState(Runner.eActiveState.Retired); }
        }

        public void AddRunner(Runner runner)
        {
            if (!_runners.Contains(runner))
            {
                _runners.Add(runner);
                runner.Init(_executor);
            }
        }

        /// <summary>
        /// Takes the runner out of the collection and disposes it; the caller destroys the object.
        /// </summary>
        public void RemoveRunner(Runner runner)
        {
            if (_runners.Remove(runner))
            {
                runner.Dispose();
            }
        }

        /// <summary>
        /// Orders two runners the way ActiveRunners lists them: negative when the first runner is
        /// further along the bases (its start base is later), positive when it is behind.
        /// </summary>
        public int CompareStartBase(Runner runner1, Runner runner2)
        {
            return GetBaseProgress(runner2).CompareTo(GetBaseProgress(runner1));
        }

        /// <summary>
        /// The active runner just ahead of this one, or null for the lead runner.
        /// </summary>
        public Runner GetNextActiveRunner(Runner runner)
        {
            List<Runner> active = ActiveRunners.List();
            int index = active.IndexOf(runner);
            return index > 0 ? active[index - 1] : null;
        }

        /// <summary>
        /// The active runner just behind this one, or null for the last one.
        /// </summary>
        public Runner GetPreviousActiveRunner(Runner runner)
        {
            List<Runner> active = ActiveRunners.List();
            int index = active.IndexOf(runner);
            return index >= 0 && index < active.Count - 1 ? active[index + 1] : null;
        }

        /// <summary>
        /// The active runner standing on the given base, or null.
        /// </summary>
        public Runner GetRunnerAtBase(eBaseType baseType)
        {
            foreach (Runner runner in ActiveRunners)
            {
                if (runner.CurrentBase != null && runner.CurrentBase.BaseType == baseType)
                {
                    return runner;
                }
            }

            return null;
        }

        public void ForEach(Action<Runner> action)
        {
            _runners.ForEach(action);
        }

        public IEnumerator<Runner> GetEnumerator()
        {
            return _runners.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            _executor = null;
        }

        private RunnerList WithState(Runner.eActiveState state)
        {
            return new RunnerList(_runners.FindAll(r => r.ActiveState == state));
        }

        private void SortInRunningOrder(List<Runner> runners)
        {
            // A stable insertion sort keeps runners on the same start base in collection order.
            for (int i = 1; i < runners.Count; i++)
            {
                Runner runner = runners[i];
                int j = i - 1;
                while (j >= 0 && CompareStartBase(runners[j], runner) > 0)
                {
                    runners[j + 1] = runners[j];
                    j--;
                }
                runners[j + 1] = runner;
            }
        }

        /// <summary>
        /// How far along the bases a runner started: the batter (home plate) 0, first base 1,
        /// second 2, third 3; -1 without a start base.
        /// </summary>
        private static int GetBaseProgress(Runner runner)
        {
            if (runner == null || runner.StartBase == null)
            {
                return -1;
            }

            eBaseType startBase = runner.StartBase.BaseType;
            return startBase == eBaseType.ke_HomePlate ? 0 : (int)startBase + 1;
        }
    }
}
