using System;
using System.Collections;
using System.Collections.Generic;
using GameFramework;

namespace Game
{
    /// <summary>
    /// Every runner object of the game, with views by active state. Active runners are listed in
    /// running order: the lead runner first, the batter-runner last.
    /// </summary>
    public class RunnerCollection : IDisposable, IEnumerable<Runner>
    {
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

        /// <summary>
        /// The runners on the field, lead runner first (live view).
        /// </summary>
        public ListExtension.Filter<Runner> ActiveRunners
        {
            get { return new ListExtension.Filter<Runner>(InRunningOrder(false), r => r.ActiveState == Runner.eActiveState.Active); }
        }

        /// <summary>
        /// The runners on the field, batter-runner first (live view).
        /// </summary>
        public ListExtension.Filter<Runner> ActiveRunnersReverse
        {
            get { return new ListExtension.Filter<Runner>(InRunningOrder(true), r => r.ActiveState == Runner.eActiveState.Active); }
        }

        public ListExtension.Filter<Runner> ActiveRunnersWithoutBatter
        {
            get { return new ListExtension.Filter<Runner>(InRunningOrder(false), r => r.ActiveState == Runner.eActiveState.Active && !r.IsBatter); }
        }

        public ListExtension.Filter<Runner> InactiveRunners
        {
            get { return WithState(Runner.eActiveState.Inactive); }
        }

        public ListExtension.Filter<Runner> BattedInRunners
        {
            get { return WithState(Runner.eActiveState.BattedIn); }
        }

        public ListExtension.Filter<Runner> RetiredRunners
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

        private ListExtension.Filter<Runner> WithState(Runner.eActiveState state)
        {
            return new ListExtension.Filter<Runner>(_runners, r => r.ActiveState == state);
        }

        /// <summary>
        /// A sorted copy of the runners, taken each time it is walked.
        /// </summary>
        private IEnumerable<Runner> InRunningOrder(bool reverse)
        {
            List<Runner> runners = new List<Runner>(_runners);
            SortInRunningOrder(runners);
            if (reverse)
            {
                runners.Reverse();
            }

            foreach (Runner runner in runners)
            {
                yield return runner;
            }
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
