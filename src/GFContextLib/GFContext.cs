using System.Collections.Generic;
using GFAsyncLib;

namespace GFContextLib
{
    /// <summary>
    /// A screen or state of the game made of components. Its manager enters it, runs it each frame
    /// and leaves it; the system focuses and unfocuses it. Each action starts the components' tasks
    /// in the order set with AddContextComponentDependency and finishes when all of them are done.
    /// </summary>
    public class GFContext
    {
        /// <summary>
        /// One action under way: which task of which component has started and with what task.
        /// </summary>
        private class ActionRun
        {
            private readonly GFContext _context;
            private readonly Dictionary<GFContextComponent, GFAsyncTask[]> _tasks = new Dictionary<GFContextComponent, GFAsyncTask[]>();

            public ActionRun(GFContext aContext, GFContextAction aAction)
            {
                _context = aContext;
                Action = aAction;
                foreach (GFContextComponent component in aContext._components)
                {
                    _tasks.Add(component, new GFAsyncTask[component.GetTaskCount(aAction)]);
                }
            }

            public GFContextAction Action { get; private set; }

            public bool IsDone { get; private set; }

            /// <summary>
            /// Starts every task whose dependencies have finished, again and again until nothing
            /// more can start, so tasks that finish at once chain within the frame.
            /// </summary>
            public void Update()
            {
                bool started = true;
                while (started)
                {
                    started = false;
                    foreach (GFContextComponent component in _context._components)
                    {
                        if (!ComponentsBeforeFinished(component))
                        {
                            continue;
                        }
                        GFAsyncTask[] tasks = _tasks[component];
                        for (uint i = 0; i < tasks.Length; ++i)
                        {
                            if (tasks[i] == null && component.TaskCanStart(Action, i, task => IsTaskFinished(component, task)))
                            {
                                tasks[i] = component.StartTask(Action, i) ?? _context.AsyncTaskMgr.DoneInstance;
                                started = true;
                            }
                        }
                    }
                }

                IsDone = true;
                foreach (GFContextComponent component in _context._components)
                {
                    if (!IsComponentFinished(component))
                    {
                        IsDone = false;
                    }
                }
            }

            private bool ComponentsBeforeFinished(GFContextComponent aComponent)
            {
                foreach (KeyValuePair<GFContextAction, KeyValuePair<GFContextComponent, GFContextComponent>> dependency in _context._componentDependencies)
                {
                    if (dependency.Key == Action && dependency.Value.Value == aComponent && !IsComponentFinished(dependency.Value.Key))
                    {
                        return false;
                    }
                }
                return true;
            }

            private bool IsComponentFinished(GFContextComponent aComponent)
            {
                GFAsyncTask[] tasks;
                if (!_tasks.TryGetValue(aComponent, out tasks))
                {
                    return true;
                }
                for (uint i = 0; i < tasks.Length; ++i)
                {
                    if (!IsTaskFinished(aComponent, i))
                    {
                        return false;
                    }
                }
                return true;
            }

            private bool IsTaskFinished(GFContextComponent aComponent, uint aTask)
            {
                GFAsyncTask[] tasks = _tasks[aComponent];
                return aTask >= tasks.Length || (tasks[aTask] != null && tasks[aTask].IsDone);
            }
        }

        private readonly List<GFContextComponent> _components = new List<GFContextComponent>();
        private readonly List<KeyValuePair<GFContextAction, KeyValuePair<GFContextComponent, GFContextComponent>>> _componentDependencies =
            new List<KeyValuePair<GFContextAction, KeyValuePair<GFContextComponent, GFContextComponent>>>();
        private readonly HashSet<uint> _tags = new HashSet<uint>();
        private ActionRun _actionRun;
        // The context left for this one, and the one this context is left for.
        private GFContext _previousContext;
        private GFContext _nextContext;

        public GFContext(GFAsyncTaskMgr aAsyncTaskMgr)
        {
            AsyncTaskMgr = aAsyncTaskMgr;
            EnterStatus = GFContextEnterStatus.eLeft;
            FocusStatus = GFContextFocusStatus.eUnfocused;
        }

        public GFAsyncTaskMgr AsyncTaskMgr { get; private set; }

        public GFContextMgr ContextMgr { get; internal set; }

        public GFContextSystem ContextSystem
        {
            get { return ContextMgr.ContextSystem; }
        }

        public uint Uid { get; internal set; }

        /// <summary>
        /// The data passed with the transition that entered this context.
        /// </summary>
        public object UserData { get; internal set; }

        /// <summary>
        /// The transition id passed with the transition that entered this context.
        /// </summary>
        public uint TransitionId { get; internal set; }

        public GFContextEnterStatus EnterStatus { get; private set; }

        public GFContextFocusStatus FocusStatus { get; private set; }

        public void AddContextComponent(GFContextComponent aComponent)
        {
            _components.Add(aComponent);
            aComponent.AddToContext(this);
        }

        /// <summary>
        /// For the action, aAfter starts its tasks only once aBefore has finished all of its own.
        /// </summary>
        public void AddContextComponentDependency(GFContextAction aAction, GFContextComponent aBefore, GFContextComponent aAfter)
        {
            _componentDependencies.Add(new KeyValuePair<GFContextAction, KeyValuePair<GFContextComponent, GFContextComponent>>(
                aAction, new KeyValuePair<GFContextComponent, GFContextComponent>(aBefore, aAfter)));
        }

        public void AddTag(uint aTag)
        {
            _tags.Add(aTag);
        }

        public bool HasTag(uint aTag)
        {
            return _tags.Contains(aTag);
        }

        /// <summary>
        /// True when this context carries the tag and the context it was entered from does not.
        /// </summary>
        public bool IsEnteringTagGroup(uint aTag)
        {
            return HasTag(aTag) && (_previousContext == null || !_previousContext.HasTag(aTag));
        }

        /// <summary>
        /// True when this context carries the tag and the context it is left for does not.
        /// </summary>
        public bool IsLeavingTagGroup(uint aTag)
        {
            return HasTag(aTag) && (_nextContext == null || !_nextContext.HasTag(aTag));
        }

        /// <summary>
        /// No action is under way, so the context may be left or its focus changed.
        /// </summary>
        internal bool IsIdle
        {
            get { return _actionRun == null; }
        }

        internal void BeginEnter(GFContext aPreviousContext, bool aFocused)
        {
            _previousContext = aPreviousContext;
            _nextContext = null;
            EnterStatus = GFContextEnterStatus.eEntering;
            // A context entered on top is focusing from its first frame; its focus tasks run
            // once it has entered.
            FocusStatus = aFocused ? GFContextFocusStatus.eFocusing : GFContextFocusStatus.eUnfocused;
            _actionRun = new ActionRun(this, GFContextAction.eEnter);
        }

        internal void BeginLeave(GFContext aNextContext)
        {
            _nextContext = aNextContext;
            EnterStatus = GFContextEnterStatus.eLeaving;
            _actionRun = new ActionRun(this, GFContextAction.eLeave);
        }

        /// <summary>
        /// Moves focus toward the wanted state; only an entered context with no action under way
        /// runs its focus or unfocus tasks.
        /// </summary>
        internal void UpdateFocus(bool aFocused)
        {
            if (EnterStatus == GFContextEnterStatus.eEntering && _actionRun != null)
            {
                FocusStatus = aFocused ? GFContextFocusStatus.eFocusing : GFContextFocusStatus.eUnfocused;
                return;
            }
            if (EnterStatus != GFContextEnterStatus.eEntered || _actionRun != null)
            {
                return;
            }
            if (aFocused && FocusStatus != GFContextFocusStatus.eFocused)
            {
                FocusStatus = GFContextFocusStatus.eFocusing;
                _actionRun = new ActionRun(this, GFContextAction.eFocus);
                Step();
            }
            else if (!aFocused && FocusStatus != GFContextFocusStatus.eUnfocused)
            {
                FocusStatus = GFContextFocusStatus.eUnfocusing;
                _actionRun = new ActionRun(this, GFContextAction.eUnfocus);
                Step();
            }
        }

        /// <summary>
        /// Advances the action under way, then runs the components whose scope matches.
        /// </summary>
        internal void Update(float aDeltaTime)
        {
            Step();
            if (EnterStatus != GFContextEnterStatus.eLeft)
            {
                GFContextEnterStatus status = EnterStatus;
                foreach (GFContextComponent component in _components.ToArray())
                {
                    component.RunIfInScope(status, aDeltaTime);
                }
            }
        }

        private void Step()
        {
            if (_actionRun == null)
            {
                return;
            }
            _actionRun.Update();
            if (!_actionRun.IsDone)
            {
                return;
            }

            GFContextAction action = _actionRun.Action;
            _actionRun = null;
            switch (action)
            {
                case GFContextAction.eEnter:
                    EnterStatus = GFContextEnterStatus.eEntered;
                    break;
                case GFContextAction.eLeave:
                    EnterStatus = GFContextEnterStatus.eLeft;
                    FocusStatus = GFContextFocusStatus.eUnfocused;
                    break;
                case GFContextAction.eFocus:
                    FocusStatus = GFContextFocusStatus.eFocused;
                    break;
                case GFContextAction.eUnfocus:
                    FocusStatus = GFContextFocusStatus.eUnfocused;
                    break;
            }
        }
    }
}
