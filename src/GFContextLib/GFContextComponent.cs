using System;
using System.Collections;
using System.Collections.Generic;
using GFAsyncLib;

namespace GFContextLib
{
    /// <summary>
    /// A part of a context. For each action (enter, leave, focus, unfocus) the context starts the
    /// component's action tasks by index, in the order set with AddTaskDependency, and waits for the
    /// async task each returns. Run is called every frame while the context's state matches the
    /// run scope.
    /// </summary>
    public class GFContextComponent
    {
        /// <summary>
        /// How many tasks the component runs for each action; the fifth and sixth counts are the
        /// focus and unfocus tasks.
        /// </summary>
        public class ActionTaskCount
        {
            private readonly uint[] _counts;

            public ActionTaskCount(uint createCount, uint disposeCount, uint enterCount, uint leaveCount, uint runCount, uint renderCount)
            {
                _counts = new uint[] { createCount, disposeCount, enterCount, leaveCount, runCount, renderCount };
            }

            public uint Get(GFContextAction aAction)
            {
                return _counts[(int)aAction];
            }
        }

        private readonly ActionTaskCount _taskCount;
        private readonly GFContextRunScope _runScope;
        // Per action: the pairs (task that must finish first, task that waits for it).
        private readonly Dictionary<GFContextAction, List<KeyValuePair<uint, uint>>> _taskDependencies =
            new Dictionary<GFContextAction, List<KeyValuePair<uint, uint>>>();

        public GFContextComponent(ActionTaskCount aTaskCount, GFContextRunScope aRunScope = 0)
        {
            _taskCount = aTaskCount;
            _runScope = aRunScope;
        }

        public GFContext Context { get; private set; }

        public GFContextMgr ContextMgr
        {
            get { return Context.ContextMgr; }
        }

        public GFContextSystem ContextSystem
        {
            get { return Context.ContextSystem; }
        }

        public GFAsyncTaskMgr AsyncTaskMgr
        {
            get { return Context.AsyncTaskMgr; }
        }

        public GFContextFocusStatus FocusStatus
        {
            get { return Context.FocusStatus; }
        }

        public GFContextEnterStatus EnterStatus
        {
            get { return Context.EnterStatus; }
        }

        /// <summary>
        /// Task aAfterTask of the action starts only once aBeforeTask has finished.
        /// </summary>
        protected void AddTaskDependency(GFContextAction aAction, uint aBeforeTask, uint aAfterTask)
        {
            List<KeyValuePair<uint, uint>> dependencies;
            if (!_taskDependencies.TryGetValue(aAction, out dependencies))
            {
                dependencies = new List<KeyValuePair<uint, uint>>();
                _taskDependencies.Add(aAction, dependencies);
            }
            dependencies.Add(new KeyValuePair<uint, uint>(aBeforeTask, aAfterTask));
        }

        /// <summary>
        /// Coroutine: calls aInit, waits frame by frame until aIsLoaded answers true, then calls
        /// aOnLoaded.
        /// </summary>
        protected IEnumerator LoadData(Action aInit, Func<bool> aIsLoaded, Action aOnLoaded)
        {
            if (aInit != null)
            {
                aInit();
            }
            while (aIsLoaded != null && !aIsLoaded())
            {
                yield return null;
            }
            if (aOnLoaded != null)
            {
                aOnLoaded();
            }
        }

        protected virtual void OnAddedToContext()
        {
        }

        protected virtual GFAsyncTask Enter(uint aActionTask)
        {
            return AsyncTaskMgr.DoneInstance;
        }

        protected virtual GFAsyncTask Leave(uint aActionTask)
        {
            return AsyncTaskMgr.DoneInstance;
        }

        protected virtual GFAsyncTask Focus(uint aActionTask)
        {
            return AsyncTaskMgr.DoneInstance;
        }

        protected virtual GFAsyncTask Unfocus(uint aActionTask)
        {
            return AsyncTaskMgr.DoneInstance;
        }

        protected virtual void Run(float aDeltaTime)
        {
        }

        internal void AddToContext(GFContext aContext)
        {
            Context = aContext;
            OnAddedToContext();
        }

        internal uint GetTaskCount(GFContextAction aAction)
        {
            return _taskCount.Get(aAction);
        }

        internal bool TaskCanStart(GFContextAction aAction, uint aTask, Func<uint, bool> aIsTaskFinished)
        {
            List<KeyValuePair<uint, uint>> dependencies;
            if (_taskDependencies.TryGetValue(aAction, out dependencies))
            {
                foreach (KeyValuePair<uint, uint> dependency in dependencies)
                {
                    if (dependency.Value == aTask && !aIsTaskFinished(dependency.Key))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private bool _enterStarted;

        internal GFAsyncTask StartTask(GFContextAction aAction, uint aTask)
        {
            switch (aAction)
            {
                case GFContextAction.eEnter:
                    _enterStarted = true;
                    return Enter(aTask);
                case GFContextAction.eLeave:
                    _enterStarted = false;
                    return Leave(aTask);
                case GFContextAction.eFocus:
                    return Focus(aTask);
                case GFContextAction.eUnfocus:
                    return Unfocus(aTask);
            }
            return AsyncTaskMgr.DoneInstance;
        }

        /// <summary>While its context enters, a component runs once its own entering has begun.</summary>
        internal void RunIfInScope(GFContextEnterStatus aEnterStatus, float aDeltaTime)
        {
            if (aEnterStatus == GFContextEnterStatus.eEntering && !_enterStarted)
            {
                return;
            }
            GFContextRunScope scope = 0;
            switch (aEnterStatus)
            {
                case GFContextEnterStatus.eEntering:
                    scope = GFContextRunScope.eRunWhenEntering;
                    break;
                case GFContextEnterStatus.eEntered:
                    scope = GFContextRunScope.eRunWhenEntered;
                    break;
                case GFContextEnterStatus.eLeaving:
                    scope = GFContextRunScope.eRunWhenLeaving;
                    break;
            }
            if ((_runScope & scope) != 0)
            {
                Run(aDeltaTime);
            }
        }
    }
}
